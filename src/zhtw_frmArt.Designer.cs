using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace ZenraNor
{
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), DebuggerNonUserCode]
	internal class zhtw_frmArt
	{
		private static ResourceManager resourceMan;

		private static CultureInfo resourceCulture;

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(zhtw_frmArt.resourceMan, null))
				{
					ResourceManager temp = new ResourceManager("ZenraNor.zhtw_frmArt", typeof(zhtw_frmArt).Assembly);
					zhtw_frmArt.resourceMan = temp;
				}
				return zhtw_frmArt.resourceMan;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture
		{
			get
			{
				return zhtw_frmArt.resourceCulture;
			}
			set
			{
				zhtw_frmArt.resourceCulture = value;
			}
		}

		internal static Bitmap bottom
		{
			get
			{
				object obj = zhtw_frmArt.ResourceManager.GetObject("bottom", zhtw_frmArt.resourceCulture);
				return (Bitmap)obj;
			}
		}

		internal static Bitmap bottom_abc
		{
			get
			{
				object obj = zhtw_frmArt.ResourceManager.GetObject("bottom_abc", zhtw_frmArt.resourceCulture);
				return (Bitmap)obj;
			}
		}

		internal static Bitmap bottom_center
		{
			get
			{
				object obj = zhtw_frmArt.ResourceManager.GetObject("bottom_center", zhtw_frmArt.resourceCulture);
				return (Bitmap)obj;
			}
		}

		internal static Bitmap bottom_left
		{
			get
			{
				object obj = zhtw_frmArt.ResourceManager.GetObject("bottom_left", zhtw_frmArt.resourceCulture);
				return (Bitmap)obj;
			}
		}

		internal static Bitmap bottom_right
		{
			get
			{
				object obj = zhtw_frmArt.ResourceManager.GetObject("bottom_right", zhtw_frmArt.resourceCulture);
				return (Bitmap)obj;
			}
		}

		internal static Bitmap btnProject0
		{
			get
			{
				object obj = zhtw_frmArt.ResourceManager.GetObject("btnProject0", zhtw_frmArt.resourceCulture);
				return (Bitmap)obj;
			}
		}

		internal static Bitmap btnProject1
		{
			get
			{
				object obj = zhtw_frmArt.ResourceManager.GetObject("btnProject1", zhtw_frmArt.resourceCulture);
				return (Bitmap)obj;
			}
		}

		internal static Bitmap close0
		{
			get
			{
				object obj = zhtw_frmArt.ResourceManager.GetObject("close0", zhtw_frmArt.resourceCulture);
				return (Bitmap)obj;
			}
		}

		internal static Bitmap close1
		{
			get
			{
				object obj = zhtw_frmArt.ResourceManager.GetObject("close1", zhtw_frmArt.resourceCulture);
				return (Bitmap)obj;
			}
		}

		internal static Bitmap close2
		{
			get
			{
				object obj = zhtw_frmArt.ResourceManager.GetObject("close2", zhtw_frmArt.resourceCulture);
				return (Bitmap)obj;
			}
		}

		internal static Bitmap header
		{
			get
			{
				object obj = zhtw_frmArt.ResourceManager.GetObject("header", zhtw_frmArt.resourceCulture);
				return (Bitmap)obj;
			}
		}

		internal static Bitmap header_top_center
		{
			get
			{
				object obj = zhtw_frmArt.ResourceManager.GetObject("header_top_center", zhtw_frmArt.resourceCulture);
				return (Bitmap)obj;
			}
		}

		internal static Bitmap header_top_left
		{
			get
			{
				object obj = zhtw_frmArt.ResourceManager.GetObject("header_top_left", zhtw_frmArt.resourceCulture);
				return (Bitmap)obj;
			}
		}

		internal static Bitmap header_top_right
		{
			get
			{
				object obj = zhtw_frmArt.ResourceManager.GetObject("header_top_right", zhtw_frmArt.resourceCulture);
				return (Bitmap)obj;
			}
		}

		internal static Bitmap Mount
		{
			get
			{
				object obj = zhtw_frmArt.ResourceManager.GetObject("Mount", zhtw_frmArt.resourceCulture);
				return (Bitmap)obj;
			}
		}

		internal static Bitmap search
		{
			get
			{
				object obj = zhtw_frmArt.ResourceManager.GetObject("search", zhtw_frmArt.resourceCulture);
				return (Bitmap)obj;
			}
		}

		internal static Bitmap search_left
		{
			get
			{
				object obj = zhtw_frmArt.ResourceManager.GetObject("search_left", zhtw_frmArt.resourceCulture);
				return (Bitmap)obj;
			}
		}

		internal static Bitmap search_right
		{
			get
			{
				object obj = zhtw_frmArt.ResourceManager.GetObject("search_right", zhtw_frmArt.resourceCulture);
				return (Bitmap)obj;
			}
		}

		internal static Bitmap search1
		{
			get
			{
				object obj = zhtw_frmArt.ResourceManager.GetObject("search1", zhtw_frmArt.resourceCulture);
				return (Bitmap)obj;
			}
		}

		internal static Bitmap tabLocal0
		{
			get
			{
				object obj = zhtw_frmArt.ResourceManager.GetObject("tabLocal0", zhtw_frmArt.resourceCulture);
				return (Bitmap)obj;
			}
		}

		internal static Bitmap tabLocal1
		{
			get
			{
				object obj = zhtw_frmArt.ResourceManager.GetObject("tabLocal1", zhtw_frmArt.resourceCulture);
				return (Bitmap)obj;
			}
		}

		internal static Bitmap UnMount
		{
			get
			{
				object obj = zhtw_frmArt.ResourceManager.GetObject("UnMount", zhtw_frmArt.resourceCulture);
				return (Bitmap)obj;
			}
		}

		internal zhtw_frmArt()
		{
		}
	}
}
