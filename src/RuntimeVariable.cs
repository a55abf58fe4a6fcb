/*
 * Holds the application's runtime settings and the per-user language list. Constructing
 * RuntimeVariable reads the registry first, which also sets the UI culture through LanguageInit.
 * It then loads Runtime.ini next to the executable, filling folder paths, recorder options and the
 * flags kept on CV's members. SaveStatus writes the recorder, fish-eye and menu settings back
 * through the same CINI instance. FPS, CompressionQuality and TimeLapse are derived from
 * VideoCustom, VideoQuility and VideoFPS, so they change as soon as any of those are set.
 * LanguageVariable scans the startup folder for satellite resource assemblies and serves strings
 * from the project resources.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using PopupControl;

using System.IO;

using Microsoft.Win32;

using System.Management;

namespace ZenraNor
{
    public class RuntimeVariable
    {
        /// <summary>
        /// Member names are written to and parsed from Runtime.ini as text, so renaming a member
        /// makes saved values fail to parse.
        /// </summary>
        public enum SoundQuilityFlag
        {
            Low,
            Medium,
            High,
            None
        };

        /// <summary>
        /// Member names are stored in Runtime.ini by SaveStatus and read back with Enum.Parse in
        /// LoadStatus. FPS and CompressionQuality branch on them.
        /// </summary>
        public enum VideoQuilityFlag
        {
            Low,
            Medium,
            High
        };

        /// <summary>
        /// Stored by name under Recorder/VideoType, so these names must stay in step with existing
        /// ini files.
        /// </summary>
        public enum VideoTypeFlag
        {
            MSVideo,
            XVID,
            X264,
            FLV
        };

        /// <summary>
        /// Read from HKLM in LoadRegister; obnevex.ini is looked for in this folder.
        /// </summary>
        public string InstallDir;

        public string InstallKey;

        public string InstallLang;

        public string ObneVexINI;

        // data路径
        public string ObneVexData = "C:\\IWB_TEMPDATA1";
        /// <summary>
        /// GetTempPath already ends in a separator, so these paths contain a doubled backslash,
        /// which Windows path handling accepts. TrashPath lies inside SystemTempPath, so
        /// CheckFolder's cleanup of SystemTempPath covers it as well.
        /// </summary>
        public string SystemTempPath = Path.GetTempPath() + "\\_ObneVextemp";
        public string TrashPath = Path.GetTempPath() + "\\_ObneVextemp\\TrashPath";
        // 图片路径
        public string ThumbnailPath = "$InstallDir\\ObneVex\\ZenraNor\\Graphics";
        // 背景图片路径
        public string BackgroundPath = "$InstallDir\\ObneVex\\ZenraNor\\Backgrounds";
        // 印章路径
        public string StampPath = "$InstallDir\\ObneVex\\ZenraNor\\Stamps";
        // 图像功能路径
        public string IconFuncPath = "$InstallDir\\ObneVex\\ZenraNor\\Icons";
        // temp路径
        public string ObneVexTemp = Path.GetPathRoot(System.IO.Path.GetTempPath()) + "IWB_TEMPDATA2\\";

        public string ObneVexVersion = "";

        public string ObneVexVersionTitle = "";

        public string ServerVersion = "";

        public string RegisterStartDate = "";

        public string RegisterEndDate = "";

        private SoundQuilityFlag m_SoundQuility = SoundQuilityFlag.Medium;

        private VideoQuilityFlag m_VideoQuility = VideoQuilityFlag.Medium;

        private VideoTypeFlag m_VideoType = VideoTypeFlag.XVID;

        /// <summary>
        /// The default of 3 matches the FPS that Medium quality yields.
        /// </summary>
        private int m_VideoFPS = 3;

        private bool m_VideoCustom = false;

        private bool m_InitWord = false;

        private bool m_InstallWord = false;

        private bool m_InitPPT = false;

        private bool m_InstallPPT = false;

        private CINI m_RuntimeSetting = null;

        /// <summary>
        /// LoadRegister must run before LoadStatus so the UI culture and install folder are set
        /// before Runtime.ini settings are applied.
        /// </summary>
        public RuntimeVariable()
        {


            System.Console.WriteLine("ObneVexTemp=" + this.ObneVexTemp);
            // This replaces the field initializer, so IconFuncPath always points at the startup
            // folder's Icons.
            this.IconFuncPath = Application.StartupPath + "\\Icons";

            LoadRegister();
            LoadStatus();
        }

        /// <summary>
        /// Returns a new unique folder path under ObneVexData.
        /// </summary>
        public string NewTempFolder()
        {
            // Uniqueness rests entirely on the value from Utilities.NewGuid.
            string sPath = ObneVexData + "\\" + Utilities.NewGuid();
            Utilities.CheckDeleteDirectory(sPath, false);
            return sPath;
        }

        /// <summary>
        /// Points the image folders at the startup folder, makes sure ObneVexData exists, and
        /// empties it. Every subfolder except ObneVexPrinter is deleted. Failures to create or
        /// delete are ignored, so a folder in use is left in place.
        /// </summary>
        public void CheckFolder()
        {
            // These carry a trailing separator, unlike the Graphics path LoadStatus assigns when
            // GraphicsPath is empty.
            ThumbnailPath = Application.StartupPath + "\\Graphics\\";
            StampPath = Application.StartupPath + "\\Stamps\\";

            if (!Directory.Exists(ObneVexData))
            {
                try
                {
                    Directory.CreateDirectory(ObneVexData);
                }
                catch
                {
                }
            }

            // If creating ObneVexData failed above, GetDirectories throws here.
            DirectoryInfo Dir;

            Dir = new DirectoryInfo(ObneVexData);
            
            // 清除temp目录
            foreach (DirectoryInfo temp in Dir.GetDirectories())
            {
                // The name comparison is exact and case-sensitive, so a folder named differently
                // only in case is deleted.
                if (!temp.Name.Equals("ObneVexPrinter"))
                {
                    try
                    {
                        Directory.Delete(temp.FullName, true);
                    }
                    catch
                    {
                    }
                }
            }
            // This runs after the ObneVexData loop, so the system temp folder is cleared even when
            // some data subfolders could not be deleted.
            Utilities.CheckDeleteDirectory(SystemTempPath, true);
        }

        public void SaveLanguage(string lang)
        {

            // The value goes to HKLM, where LoadRegister reads it back on the next start. Writing
            // there can need elevated rights.
            Utilities.WriteRegisterKey("HKLM", @"Software\ObneVex\", "Lang", lang);
        }

        public void LoadRegister()
        {
            InstallDir = Utilities.ReadRegisterKey("HKLM", @"Software\ObneVex\", "InstallDir");

            // Unlike the other keys, the install key is read from the current user's hive.
            InstallKey = Utilities.ReadRegisterKey("HKCU", @"Software\ObneVex\", "InstallKey");


            InstallLang = Utilities.ReadRegisterKey("HKLM", @"Software\ObneVex\", "Lang");
            // A missing Lang value falls back to Traditional Chinese, not to LanguageVariable's
            // en-US default.
            if (InstallLang == null)
                InstallLang = "zh-TW";


            // This sets CurrentUICulture on the calling thread only. A name that is not a valid
            // culture makes the CultureInfo constructor throw.
            CV.LanguageVar.LanguageInit(InstallLang);

            // Version fields stay empty when obnevex.ini is missing from the install folder.
            if (System.IO.File.Exists(InstallDir + "\\obnevex.ini"))
            {
                ObneVexINI = InstallDir + "\\obnevex.ini";
                CINI NXIni = new CINI(ObneVexINI);
                ObneVexVersion = NXIni.ReadValue("TOPen", "version");
                ObneVexVersionTitle = NXIni.ReadValue("TOPen", "versiontitle");
            }
        }

        public void LoadStatus()
        {
            string cINIPath = Application.StartupPath + "\\Runtime.ini";
            // Without Runtime.ini, RuntimeSetting stays null, and the paths and recorder options
            // keep their field initializers.
            if (!File.Exists(cINIPath))
                return;

            RuntimeSetting = new CINI(cINIPath);
            String sTemp;
            #region 控制台設定
            // When the key is absent it is written back as False, so the file gains explicit
            // defaults. A value other than True or False makes Convert.ToBoolean throw.
            sTemp = RuntimeSetting.ReadValue("Setting", "EnableRightMenu", "");
            if (sTemp.Length > 0)
                CV.PopupMenuVar.RightMenuEnable = System.Convert.ToBoolean(sTemp);
            else
                RuntimeSetting.WriteValue("Setting", "EnableRightMenu", "False");

            sTemp = RuntimeSetting.ReadValue("Setting", "FlickEffect", "");
            if (sTemp.Length > 0)
                CV.FlickVar.FlickEffect = System.Convert.ToBoolean(sTemp);
            else
                RuntimeSetting.WriteValue("Setting", "FlickEffect", "False");
            #endregion

            #region NXBAR設定
            // Unlike the keys above, False is passed as the third argument here and nothing is
            // written back.
            sTemp = RuntimeSetting.ReadValue("Setting", "PageFunc", "False");
            if (sTemp.Length > 0)
                CV.ProjectVar.UsingPageFunc = System.Convert.ToBoolean(sTemp);

            sTemp = RuntimeSetting.ReadValue("Setting", "IconFunc", "False");
            if (sTemp.Length > 0)
                CV.ProjectVar.UsingIconFunc = System.Convert.ToBoolean(sTemp);
            #endregion

            #region 桌面圖像設定
            sTemp = RuntimeSetting.ReadValue("Graphics", "GraphicsPath", "");
            if (sTemp.Length > 0)
            {
                // DefaultPath, in any case and with surrounding spaces, or a folder that does not
                // exist leaves ThumbnailPath unchanged, not reset to the startup folder.
                if (!sTemp.ToLower().Trim().Equals("defaultpath"))
                {
                    if (Directory.Exists(sTemp))
                    {
                        ThumbnailPath = sTemp;
                    }
                }
            }
            else
            {
                ThumbnailPath = Application.StartupPath + "\\Graphics";
            }
            #endregion

            #region 背景
            // The bPath flag makes every case except an existing custom folder fall back to the
            // startup Backgrounds folder. This includes DefaultPath and a missing directory.
            bool bPath = false;
            sTemp = RuntimeSetting.ReadValue("Graphics", "BackgroundPath", "");
            if (sTemp.Length > 0)
            {
                if (!sTemp.ToLower().Trim().Equals("defaultpath"))
                {
                    if (Directory.Exists(sTemp))
                    {
                        BackgroundPath = sTemp;
                        bPath = true;
                    }
                }
            }

            if (!bPath)
            {
                BackgroundPath = Application.StartupPath + "\\Backgrounds";
            }
            #endregion

            #region 錄音錄影
            sTemp = RuntimeSetting.ReadValue("Recorder", "SoundQuility", "");
            if (sTemp.Length > 0)
                SoundQuility = (SoundQuilityFlag)Enum.Parse(typeof(SoundQuilityFlag), sTemp);

            sTemp = RuntimeSetting.ReadValue("Recorder", "VideoQuility", "");
            if (sTemp.Length > 0)
                VideoQuility = (VideoQuilityFlag)Enum.Parse(typeof(VideoQuilityFlag), sTemp);

            sTemp = RuntimeSetting.ReadValue("Recorder", "VideoFPS", "");
            // Any integer is accepted here. CompressionQuality and TimeLapse read this value when
            // VideoCustom is true.
            if (sTemp.Length > 0)
                VideoFPS = Convert.ToInt32(sTemp);

            sTemp = RuntimeSetting.ReadValue("Recorder", "VideoType", "");
            if (sTemp.Length > 0)
                VideoType = (VideoTypeFlag)Enum.Parse(typeof(VideoTypeFlag), sTemp);

            sTemp = RuntimeSetting.ReadValue("Recorder", "VideoCustom", "");
            if (sTemp.Length > 0)
                VideoCustom = System.Convert.ToBoolean(sTemp);

            // The webcam and fish-eye objects receive the same CINI instance and read their own
            // sections from it.
            if (CV.WebcamVar != null)
                CV.WebcamVar.LoadConfig(RuntimeSetting);
            #endregion


            #region 魚眼
            if (CV.FisheyeVar != null)
                CV.FisheyeVar.LoadConfig(RuntimeSetting);
            #endregion
        }

        public void SaveStatus()
        {
            #region 錄音錄影
            {
                string cINIPath = Application.StartupPath + "\\Runtime.ini";

                // When the file exists, this reuses the CINI created by LoadStatus. Otherwise an
                // empty file is created so a new CINI can target it.
                if (!File.Exists(cINIPath))
                {
                    StreamWriter sw = new StreamWriter(cINIPath, false, Encoding.Default);
                    sw.Flush();
                    sw.Close();
                    RuntimeSetting = new CINI(cINIPath);
                }

                RuntimeSetting.WriteValue("Recorder", "SoundQuility", SoundQuility.ToString());
                RuntimeSetting.WriteValue("Recorder", "VideoQuility", VideoQuility.ToString());
                RuntimeSetting.WriteValue("Recorder", "VideoFPS", VideoFPS.ToString());
                RuntimeSetting.WriteValue("Recorder", "VideoType", VideoType.ToString());
                RuntimeSetting.WriteValue("Recorder", "VideoCustom", VideoCustom.ToString());

                // The FishEye keys are written here, while LoadStatus hands loading them to
                // CV.FisheyeVar.LoadConfig.
                RuntimeSetting.WriteValue("FishEye", "Style", CV.FisheyeVar.Skin.ToString());
                RuntimeSetting.WriteValue("FishEye", "Size", CV.FisheyeVar.SkinSize.ToString());
                RuntimeSetting.WriteValue("FishEye", "Enable", CV.FisheyeVar.ShowFishEye.ToString());

                RuntimeSetting.WriteValue("Setting", "EnableRightMenu", CV.PopupMenuVar.RightMenuEnable.ToString());
                RuntimeSetting.WriteValue("Setting", "FlickEffect", CV.FlickVar.FlickEffect.ToString());

            }


            #endregion
        }

        public CINI RuntimeSetting
        {
            get
            {
                return m_RuntimeSetting;
            }
            set
            {
                m_RuntimeSetting = value;
            }
        }

        /// <summary>
        /// Custom mode returns VideoFPS unchanged. Otherwise Low, Medium and High map to 1, 3 and
        /// 5.
        /// </summary>
        public int FPS
        {
            get
            {
                int iFPS = 3;
                if (VideoCustom)
                    iFPS = VideoFPS;
                else
                {
                    if (VideoQuility == VideoQuilityFlag.Low)
                        iFPS = 1;
                    if (VideoQuility == VideoQuilityFlag.Medium)
                        iFPS = 3;
                    if (VideoQuility == VideoQuilityFlag.High)
                        iFPS = 5;
                }

                return iFPS;
            }
        }

        /// <summary>
        /// In custom mode the FPS picks a band. For example, 1 or less gives 5000, 2 or 3 gives
        /// 6500, 4 or 5 gives 8000, and 6 or more gives 8500. Otherwise quality alone decides.
        /// 10000 remains only if VideoQuility holds none of the three members.
        /// </summary>
        public int CompressionQuality
        {
            get
            {
                int iIndex = 10000;
                if (VideoCustom)
                {
                    if (VideoFPS <= 1)
                        iIndex = 5000;
                    else if (VideoFPS <= 3)
                        iIndex = 6500;
                    else if (VideoFPS <= 5)
                        iIndex = 8000;
                    else
                        iIndex = 8500;
                }
                else
                {

                    if (VideoQuility == VideoQuilityFlag.Low)
                        iIndex = 5000;
                    if (VideoQuility == VideoQuilityFlag.Medium)
                        iIndex = 6500;
                    if (VideoQuility == VideoQuilityFlag.High)
                        iIndex = 8000;
                }
                return iIndex;
            }
        }

        /// <summary>
        /// This is a constant and does not depend on SoundQuility.
        /// </summary>
        public int SoundSampleRate
        {
            get
            {
                int iIndex = 16384;

                return iIndex;
            }
        }

        /// <summary>
        /// This is the milliseconds per frame, rounded up. FPS 3 gives 1000/3 = 333 with a
        /// remainder of 1, so 334. FPS 5 gives exactly 200, and FPS 1 gives 1000.
        /// </summary>
        public int TimeLapse
        {
            get
            {
                int iIndex = 200;
                int iFPS = FPS;

                iIndex = 1000 / iFPS;

                if ((1000 % iFPS) != 0)
                    iIndex++;
                return iIndex;
            }
        }

        public SoundQuilityFlag SoundQuility
        {
            get
            {
                return m_SoundQuility;
            }
            set
            {
                m_SoundQuility = value;
            }
        }

        public VideoQuilityFlag VideoQuility
        {
            get
            {
                return m_VideoQuility;
            }
            set
            {
                m_VideoQuility = value;
            }
        }

        public VideoTypeFlag VideoType
        {
            get
            {
                return m_VideoType;
            }
            set
            {
                m_VideoType = value;
            }
        }

        public int VideoFPS
        {
            get
            {
                return m_VideoFPS;
            }
            set
            {
                m_VideoFPS = value;
            }
        }

        public bool VideoCustom
        {
            get
            {
                return m_VideoCustom;
            }
            set
            {
                m_VideoCustom = value;
            }
        }

        /// <summary>
        /// The Word check runs once on first read and the result is cached. A value set before that
        /// first read is replaced by the check, since the setter leaves m_InitWord false.
        /// </summary>
        public bool InstallWord
        {
            get
            {
                if (!m_InitWord)
                {
                    m_InitWord = true;
                    m_InstallWord = Utilities.InstallWord() >= 2003;
                }
                return m_InstallWord;
            }
            set
            {
                m_InstallWord = value;
            }
        }

        /// <summary>
        /// This follows the same once-only cached check as InstallWord, using
        /// Utilities.InstallPowerPoint.
        /// </summary>
        public bool InstallPPT
        {
            get
            {
                if (!m_InitPPT)
                {
                    m_InitPPT = true;
                    m_InstallPPT = Utilities.InstallPowerPoint() >= 2003;
                }
                return m_InstallPPT;
            }
            set
            {
                m_InstallPPT = value;
            }
        }
    }

    /// <summary>
    /// nameList and langList are parallel. Index i in one describes the same culture as index i in
    /// the other.
    /// </summary>
    public class LanguageVariable
    {
        private string m_language = "en-US";

        public List<string> nameList;

        public List<string> langList;

        public LanguageVariable()
        {
            nameList = new List<string>();
            langList = new List<string>();
            // Calling FindLanguage again would append a second copy of each entry, since the lists
            // are not cleared.
            FindLanguage();
        }

        public void FindLanguage()
        {
            // en-US is always added first, with no file check, so it is present even when no
            // satellite assemblies exist.
            langList.Add("en-US");
            nameList.Add("United States / English");
            string s1 = null;
            // LanguageList and LangKey are paired by index, so an entry added to one must be added
            // to the other at the same position.
            string[] LanguageList = { "zh-TW", "zh-CN", "fr-FR", "de-DE", "it-IT", "pt-PT", "es-ES", "ru-RU", "uk-UA" };
            string[] LangKey = { 
                                   "Traditional Chinese / 繁體中文" ,
                                   "Simplified Chinese / 简体中文" ,
                                   "Français / French",
                                   "German / Deutsch",
                                   "Italy / Italiano",
                                   "Portuguese / Português",
                                   "Spanish / Español",
                                   "Russian / Русский",
                                   "Ukrainian / Українська)"
                               };
            int i = 0;
            while (i < LanguageList.Length)
            {
                // A culture is offered only when its satellite assembly sits in a subfolder of the
                // startup folder named after the culture.
                s1 = Application.StartupPath + "\\" + LanguageList[i] + "\\IWB.resources.dll";
                if (File.Exists(s1))
                {
                    langList.Add(LanguageList[i]);
                    nameList.Add(LangKey[i]);
                }
                ++i;
            }
            if (langList.Count == 0)
                throw new Exception("No Language File");
        }

        public void SetLanguage(System.Threading.Thread culcture)
        {
        }

        /// <summary>
        /// This returns the same manager that GetString uses.
        /// </summary>
        public System.Resources.ResourceManager LanguageManager
        {
            get
            {
                return ZenraNor.Properties.Resources.ResourceManager;
            }
        }

        /// <summary>
        /// The name is stored before the culture is built, so Language keeps the new value even if
        /// the CultureInfo constructor throws.
        /// </summary>
        public void LanguageInit(String lang)
        {
            Language = lang;
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(Language);
        }

        public string GetString(string name)
        {
            // ResourceManager resolves the name using the current thread's UI culture, which
            // LanguageInit sets. It returns null when no resource has that name.
            return ZenraNor.Properties.Resources.ResourceManager.GetString(name);
        }

        public String Language
        {
            get
            {
                return m_language;
            }
            set
            {
                m_language = value;
            }
        }
    }
}
