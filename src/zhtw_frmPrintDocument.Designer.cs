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
	internal class zhtw_frmPrintDocument
	{
		private static ResourceManager resourceMan;

		private static CultureInfo resourceCulture;

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(zhtw_frmPrintDocument.resourceMan, null))
				{
					ResourceManager temp = new ResourceManager("ZenraNor.zhtw_frmPrintDocument", typeof(zhtw_frmPrintDocument).Assembly);
					zhtw_frmPrintDocument.resourceMan = temp;
				}
				return zhtw_frmPrintDocument.resourceMan;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture
		{
			get
			{
				return zhtw_frmPrintDocument.resourceCulture;
			}
			set
			{
				zhtw_frmPrintDocument.resourceCulture = value;
			}
		}

		internal static Bitmap frmPrintDocument_modeA1
		{
			get
			{
				object obj = zhtw_frmPrintDocument.ResourceManager.GetObject("frmPrintDocument_modeA1", zhtw_frmPrintDocument.resourceCulture);
				return (Bitmap)obj;
			}
		}

		internal static Bitmap frmPrintDocument_modeA2
		{
			get
			{
				object obj = zhtw_frmPrintDocument.ResourceManager.GetObject("frmPrintDocument_modeA2", zhtw_frmPrintDocument.resourceCulture);
				return (Bitmap)obj;
			}
		}

		internal static Bitmap frmPrintDocument_modeB1
		{
			get
			{
				object obj = zhtw_frmPrintDocument.ResourceManager.GetObject("frmPrintDocument_modeB1", zhtw_frmPrintDocument.resourceCulture);
				return (Bitmap)obj;
			}
		}

		internal static Bitmap frmPrintDocument_modeB2
		{
			get
			{
				object obj = zhtw_frmPrintDocument.ResourceManager.GetObject("frmPrintDocument_modeB2", zhtw_frmPrintDocument.resourceCulture);
				return (Bitmap)obj;
			}
		}

		internal static Bitmap frmPrintDocument_modeC1
		{
			get
			{
				object obj = zhtw_frmPrintDocument.ResourceManager.GetObject("frmPrintDocument_modeC1", zhtw_frmPrintDocument.resourceCulture);
				return (Bitmap)obj;
			}
		}

		internal static Bitmap frmPrintDocument_modeC2
		{
			get
			{
				object obj = zhtw_frmPrintDocument.ResourceManager.GetObject("frmPrintDocument_modeC2", zhtw_frmPrintDocument.resourceCulture);
				return (Bitmap)obj;
			}
		}

		internal static Bitmap frmPrintDocument_view
		{
			get
			{
				object obj = zhtw_frmPrintDocument.ResourceManager.GetObject("frmPrintDocument_view", zhtw_frmPrintDocument.resourceCulture);
				return (Bitmap)obj;
			}
		}

		internal static Bitmap frmPrintDocument_view2
		{
			get
			{
				object obj = zhtw_frmPrintDocument.ResourceManager.GetObject("frmPrintDocument_view2", zhtw_frmPrintDocument.resourceCulture);
				return (Bitmap)obj;
			}
		}

		internal zhtw_frmPrintDocument()
		{
		}
	}
}
