/*
 * Holds the program's global state in static fields: one slot for each form that other code
 * reaches through CV, and one shared instance of each settings class. ProjectVariable keeps
 * project flags and paths. It derives NxbPath and ExecutebleFile from its Arguments array and maps
 * company names onto CompanyMode. FontVariable builds the fonts, brushes, pens and grey colours
 * used for drawing, and creates its pens and brushes in its constructor from its own colour
 * fields. Static initializers run once, the first time CV is used, so all callers share the same
 * settings objects.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Management;
using System.Xml.Serialization;
using System.Xml.Schema;



namespace ZenraNor
{
    /// <summary>
    /// Static registry with no instances; every member is reached as CV.Name, so assigning a field
    /// replaces the object for every reader at once.
    /// </summary>
    public class CV
    {
        /// <summary>
        /// Gate read by frmMouseSurface.OpenMultiTouch: when false, touch registration is skipped
        /// entirely.
        /// </summary>
        public static bool isOpenMultitouch = true;
        
        /// <summary>
        /// Form slots start null and are filled by whatever code creates each form; frmMouseSurface
        /// dereferences s_frmDrawSurface and s_frmFishEyeMenu without a null test, so those must be
        /// assigned before its events fire.
        /// </summary>
        public static frmPrtSC s_frmPrtSC = null;
        public static frmPenService s_frmPenService = null;
        public static frmMinimum s_frmMinimum = null;
        public static frmTrash s_frmTrash = null;
        public static frmFisheyeCollapseMenu s_frmLeftBottomMenu = null;
        public static frmFisheyeCollapseMenu s_frmRightUpMenu = null;
        public static frmFishEyeMenu s_frmFishEyeMenu = null;
        public static frmFishEyeRightMenu s_frmFishEyeRightMenu = null;
        public static frmFishEyeLeftMenu s_frmFishEyeLeftMenu = null;
        public static frmStatusMenu s_frmStatusMenu = null;
        public static frmEffectSurface s_frmEffectSurface = null;
        public static frmWizard s_frmWizard = null;
        public static frmArt s_frmArt = null;
        public static frmWebcam s_frmWebcam = null;
        public static frmRecordRect s_frmRecordRect = null;
        public static frmBackgroundSurface s_frmBackgroundSurface = null;
        public static frmDrawSurfaceBase s_frmDrawSurface = null;
        public static frmSelectionSurface s_frmSelectionSurface = null;
        public static frmMediaSurface s_frmMediaSurface = null;
        public static frmMouseSurface s_frmMouseSurface = null;
        public static frmSpinnerSurface s_frmSpinnerSurface = null;
        public static frmSplashScreen s_frmSplashScreen = null;
        public static frmTextSurface s_frmTextSurface = null;
        public static frmTextBox s_frmTextBox = null;
        public static frmFormatter s_frmFormatter = null;
        public static frmScreenShade s_frmScreenShade = null;
        public static frmVirtualTools s_frmVirtualTools = null;
        public static frmImportPPT s_frmImportPPT = null;
        public static frmConvert s_frmConvert = null;
        public static frmFloatingTool s_frmFloatingTool = null;
        public static frmScreenLoader s_frmPreLoader = null;
        public static frmQuickGroup s_frmQuickGroup = null;
        public static frmPageScreen s_frmPageScreen;
  

        /// <summary>
        /// Settings objects are created by static initializers, so they are non-null unless
        /// reassigned, and every caller sees the same instance.
        /// </summary>
        public static BezierVariable BezierVar = new BezierVariable();
        public static FlickVariable FlickVar = new FlickVariable();
        public static PopupMenuVariable PopupMenuVar = new PopupMenuVariable();
        public static WebcamVariable WebcamVar = new WebcamVariable();
        public static RecorderVariable RecorderVar = new RecorderVariable();
        public static LanguageVariable LanguageVar = new LanguageVariable();
        public static ProjectVariable ProjectVar = new ProjectVariable();
        public static FishEyeVariable FisheyeVar = new FishEyeVariable();
        public static RuntimeVariable RuntimeVar = new RuntimeVariable();

        public static DrawVariable DrawVar = new DrawVariable();

        public static CursorIcon CursorVar = new CursorIcon();
        public static ResourceVariable ResourceVar = new ResourceVariable();
        public static FontVariable FontVar = new FontVariable();

        public static DragVariable DragVar = new DragVariable();


        public static VersionVariable VersionVar = new VersionVariable();
    }

    public class VersionVariable
    {
        /// <summary>
        /// Defaults to true; the two dictionaries below start empty and map a string key to an
        /// on/off flag.
        /// </summary>
        public bool IsAlririo = true;
        public Dictionary<string, bool> VersionMethod_name = new Dictionary<string, bool>()
        {
        };
        public Dictionary<string, bool> VersionMethod_code = new Dictionary<string, bool>()
        {
        };
    }
      

    public class ProjectVariable
    {

        /// <summary>
        /// CompareCompany compares these names case-insensitively, so text meant for this enum must
        /// match a member name exactly apart from case.
        /// </summary>
        public enum CompanyMode
        {
            ObneVex,
            CALTETO,
            MyBoard,
            NXB_Free,
            NXB_Stand,
            NXB_PELBEVIK,
            NXB_PRO,
            NXB_RES,
            ObneVex_Alririo,
            LorroNo,
            SOLRENO
        }
        /// <summary>
        /// ObneVex is the default both here and as the fallback result of CompareCompany.
        /// </summary>
        private CompanyMode m_CompanyType = CompanyMode.ObneVex;
        public CompanyMode CompanyType
        {
            get
            {
                return m_CompanyType;
            }
            set
            {
                m_CompanyType = value;
            }
        }

        /// <summary>
        /// Walks every enum name, lower-cases both sides and parses the name that matches; with no
        /// match the ObneVex default comes back. Example: "nxb_pro" matches NXB_PRO, while "nxb
        /// pro" matches nothing and yields ObneVex. No two members differ only by case, so at most
        /// one name can match even though the loop does not stop early. A null argument throws
        /// NullReferenceException at company.ToLower().
        /// </summary>
        public CompanyMode CompareCompany(string company)
        {
            CompanyMode mode = CompanyMode.ObneVex;
            string[] names = Enum.GetNames(typeof(CompanyMode));
            foreach (string name in names)
            {
                if (name.ToLower().Equals(company.ToLower()))
                {
                    mode = (CompanyMode)Enum.Parse(typeof(CompanyMode), name);
                }
            }
            return mode;
        }

        /// <summary>
        /// Same body as CompareCompany, so for any input both return the same mode.
        /// </summary>
        public CompanyMode CompareCompany2(string company)
        {
            CompanyMode mode = CompanyMode.ObneVex;
            string[] names = Enum.GetNames(typeof(CompanyMode));
            foreach (string name in names)
            {
                if (name.ToLower().Equals(company.ToLower()))
                {
                    mode = (CompanyMode)Enum.Parse(typeof(CompanyMode), name);
                }
            }
            return mode;
        }

        private bool m_IsStandlone = false;
        public bool IsStandlone
        {
            get
            {
                return m_IsStandlone;
            }
            set
            {
                m_IsStandlone = value;
            }
        }

        private bool m_IsFullScreen = false;
        public bool IsFullScreen
        {
            get
            {
                return m_IsFullScreen;
            }
            set
            {
                m_IsFullScreen = value;
            }
        }

        private CDoc m_DocumentObject;
        public CDoc DocumentObject
        {
            get
            {
                return m_DocumentObject;
            }
            set
            {
                m_DocumentObject = value;
            }
        }

        public bool IsSlideShow = false;

        private bool m_UsingSlideWhiteboard;
        public bool UsingSlideWhiteboard
        {
            get
            {
                return m_UsingSlideWhiteboard;
            }
            set
            {
                m_UsingSlideWhiteboard = value;
            }
        }


        private bool m_IsZipComplete;
        public bool IsZipComplete
        {
            get
            {
                return m_IsZipComplete;
            }
            set
            {
                m_IsZipComplete = value;
            }
        }

        private bool m_IsLoadProject;
        public bool IsLoadProject
        {
            get
            {
                return m_IsLoadProject;
            }
            set
            {
                m_IsLoadProject = value;
            }
        }

        private string m_ObneVexID;
        public string ObneVexID
        {
            get
            {
                return m_ObneVexID;
            }
            set
            {
                m_ObneVexID = value;
            }
        }

        /// <summary>
        /// The public backing field and the IsClose property share storage; writing either one
        /// changes what the other reads.
        /// </summary>
        public bool m_IsClose = false;
        public bool IsClose
        {
            get
            {
                return m_IsClose;
            }
            set
            {
                m_IsClose = value;
            }
        }

        /// <summary>
        /// Element 0 seeds NxbPath on its first read and element 1 is returned by ExecutebleFile;
        /// the setter stores the array reference as given.
        /// </summary>
        private string[] m_Arguments;
        public string[] Arguments
        {
            get
            {
                return m_Arguments;
            }
            set
            {
                m_Arguments = value;
            }
        }

        public bool IsDeleteObneVexTemp = false;

        public bool IsSaveError = false;

        private string m_NxbPath;
        /// <summary>
        /// Lazy fallback: while no path has been set, reading returns Arguments[0] and caches it in
        /// m_NxbPath. Example: Arguments {"a.nxb", "run.exe"} makes NxbPath "a.nxb", and a later
        /// change to Arguments no longer affects it. Setting null reopens the fallback on the next
        /// read. A null or empty Arguments leaves the result null.
        /// </summary>
        public string NxbPath
        {
            get
            {
                if (m_NxbPath == null && Arguments != null && Arguments.Length > 0)
                {
                    m_NxbPath = Arguments[0];
                }
                return m_NxbPath;
            }
            set
            {
                m_NxbPath = value;
            }
        }

        private string m_NxsPath;
        public string NxsPath
        {
            get
            {
                return m_NxsPath;
            }
            set
            {
                m_NxsPath = value;
            }
        }

        /// <summary>
        /// Read-only and recomputed on each read: Arguments[1] when at least two arguments exist,
        /// otherwise null.
        /// </summary>
        public string ExecutebleFile
        {
            get
            {
                if (Arguments != null && Arguments.Length >= 2)
                {
                    return Arguments[1];
                }
                return null;
            }
        }

        /// <summary>
        /// Feature switches: script and exam start on, the remaining ones start off.
        /// </summary>
        public bool UsingScript = true;

        public bool UsingExam = true;

        public bool UsingScriptBuilder = false;

        public bool UsingPageFunc = false;

        public bool UsingIconFunc = false;

        public bool UsingIRSFunc = false;

        public bool UsingGradingHomework = false;

        private string m_ProjectZipPath;
        public string ProjectZipPath
        {
            get
            {
                return m_ProjectZipPath;
            }
            set
            {
                m_ProjectZipPath = value;
            }
        }

        private string m_ProjectAttachedPath;
        public string ProjectAttachedPath
        {
            get
            {
                return m_ProjectAttachedPath;
            }
            set
            {
                m_ProjectAttachedPath = value;
            }
        }

        private string m_ProjectINIFile;
        /// <summary>
        /// Project說明檔
        /// </summary>
        public string ProjectINIFile
        {
            get
            {
                return m_ProjectINIFile;
            }
            set { m_ProjectINIFile = value; }
        }

    }

    public class FontVariable
    {
        /// <summary>
        /// HandWriteFont, NodeFont0 and NodeFont1 are not created here and stay null until other
        /// code assigns them.
        /// </summary>
        public Font HandWriteFont;

        public Font PageFont = new Font("Arial", 14.0f, FontStyle.Bold);

        /// <summary>
        /// If this family is not installed, GDI+ substitutes a default font rather than throwing.
        /// </summary>
        public Font ArtFont = new Font("新細明體", 9.25f);

        public Font Arial18 = new Font("Arial", 18.25f);

        public Font NodeFont0;
        public Font NodeFont1;

        /// <summary>
        /// The three-argument FromArgb sets only red, green and blue, so this brush is fully opaque
        /// (alpha 255).
        /// </summary>
        public SolidBrush TransBrush = new SolidBrush(Color.FromArgb(33, 0, 33));

        /// <summary>
        /// Alpha is rounded up: Math.Ceiling(76.5f) gives 77, about 30 percent of 255, and the next
        /// brush gets Math.Ceiling(127.5f) = 128, about 50 percent.
        /// </summary>
        public SolidBrush Brushes_Black_Alpha75 = new SolidBrush(Color.FromArgb((int)Math.Ceiling(76.5f), Color.Black));

        public SolidBrush Brushes_Black_Alpha128 = new SolidBrush(Color.FromArgb((int)Math.Ceiling(127.5f), Color.Black));

        public Font QuickItemFont = new Font("Arial", 10.25f);

        /// <summary>
        /// Opaque greys named after their shared channel value, so c153 is RGB(153,153,153);
        /// MyImageButton keeps its own static copies of c245 to c92 rather than reading these.
        /// </summary>
        public Color c153 = Color.FromArgb(153, 153, 153);
        public Color c245 = Color.FromArgb(245, 245, 245);
        public Color c230 = Color.FromArgb(230, 230, 230);
        public Color c206 = Color.FromArgb(206, 206, 206);
        public Color c92 = Color.FromArgb(92, 92, 92);
        public Color cheader = Color.FromArgb(68, 100, 172);

        /// <summary>
        /// Left unassigned here because a C# field initializer cannot read another instance field;
        /// the constructor builds them from the colour fields.
        /// </summary>
        public Pen p92;
        public Pen p153;
        public Pen p206;

        public SolidBrush b230;
        public SolidBrush bheader;

        /// <summary>
        /// Runs after all field initializers, so c92, c153, c206, c230 and cheader already hold
        /// their values; each new FontVariable gets its own pens and brushes.
        /// </summary>
        public FontVariable()
        {
            p92 = new Pen(c92);
            p153 = new Pen(c153);
            p206 = new Pen(c206);

            b230 = new SolidBrush(c230);
            bheader = new SolidBrush(cheader);
        }

    }

   

  
}
