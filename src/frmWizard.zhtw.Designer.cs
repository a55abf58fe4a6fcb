namespace ZenraNor
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class zhtw_frmWizard
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal zhtw_frmWizard() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ZenraNor.zhtw_frmWizard", typeof(zhtw_frmWizard).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   覆寫目前執行緒的 CurrentUICulture 屬性，對象是
        ///   使用這個強類型的資源類別的所有資源查閱。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   查詢類似 (位元圖) 的 System.Drawing.Bitmap 型別的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap abcdefgh {
            get {
                object obj = ResourceManager.GetObject("abcdefgh", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (位元圖) 的 System.Drawing.Bitmap 型別的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap bk {
            get {
                object obj = ResourceManager.GetObject("bk", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查詢類似 (位元圖) 的 System.Drawing.Bitmap 型別的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap bkline {
            get {
                object obj = ResourceManager.GetObject("bkline", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (位元圖) 的 System.Drawing.Bitmap 型別的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap btn_bk {
            get {
                object obj = ResourceManager.GetObject("btn_bk", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查詢類似 (位元圖) 的 System.Drawing.Bitmap 型別的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap btn_close {
            get {
                object obj = ResourceManager.GetObject("btn_close", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (位元圖) 的 System.Drawing.Bitmap 型別的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap btn_default1 {
            get {
                object obj = ResourceManager.GetObject("btn_default1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查詢類似 (位元圖) 的 System.Drawing.Bitmap 型別的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap btn_default2 {
            get {
                object obj = ResourceManager.GetObject("btn_default2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查詢類似 (位元圖) 的 System.Drawing.Bitmap 型別的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap btn_email {
            get {
                object obj = ResourceManager.GetObject("btn_email", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (位元圖) 的 System.Drawing.Bitmap 型別的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap btn_getstudent {
            get {
                object obj = ResourceManager.GetObject("btn_getstudent", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (位元圖) 的 System.Drawing.Bitmap 型別的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap btn_html {
            get {
                object obj = ResourceManager.GetObject("btn_html", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (位元圖) 的 System.Drawing.Bitmap 型別的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap btn_pdf {
            get {
                object obj = ResourceManager.GetObject("btn_pdf", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (位元圖) 的 System.Drawing.Bitmap 型別的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap btn_png {
            get {
                object obj = ResourceManager.GetObject("btn_png", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (位元圖) 的 System.Drawing.Bitmap 型別的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap btn_ppt {
            get {
                object obj = ResourceManager.GetObject("btn_ppt", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (位元圖) 的 System.Drawing.Bitmap 型別的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap btn_print {
            get {
                object obj = ResourceManager.GetObject("btn_print", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (位元圖) 的 System.Drawing.Bitmap 型別的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap desktopshare {
            get {
                object obj = ResourceManager.GetObject("desktopshare", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (位元圖) 的 System.Drawing.Bitmap 型別的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap ObneVex_Logo {
            get {
                object obj = ResourceManager.GetObject("ObneVex_Logo", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (位元圖) 的 System.Drawing.Bitmap 型別的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap paint {
            get {
                object obj = ResourceManager.GetObject("paint", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (位元圖) 的 System.Drawing.Bitmap 型別的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap PanelStyle {
            get {
                object obj = ResourceManager.GetObject("PanelStyle", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (位元圖) 的 System.Drawing.Bitmap 型別的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap PDFMode {
            get {
                object obj = ResourceManager.GetObject("PDFMode", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (位元圖) 的 System.Drawing.Bitmap 型別的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap PowerPoint {
            get {
                object obj = ResourceManager.GetObject("PowerPoint", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (位元圖) 的 System.Drawing.Bitmap 型別的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap RecordSetting {
            get {
                object obj = ResourceManager.GetObject("RecordSetting", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (位元圖) 的 System.Drawing.Bitmap 型別的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap tab_aboutus0 {
            get {
                object obj = ResourceManager.GetObject("tab_aboutus0", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查詢類似 (位元圖) 的 System.Drawing.Bitmap 型別的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap tab_aboutus1 {
            get {
                object obj = ResourceManager.GetObject("tab_aboutus1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查詢類似 (位元圖) 的 System.Drawing.Bitmap 型別的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap tab_close0 {
            get {
                object obj = ResourceManager.GetObject("tab_close0", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查詢類似 (位元圖) 的 System.Drawing.Bitmap 型別的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap tab_close1 {
            get {
                object obj = ResourceManager.GetObject("tab_close1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查詢類似 (位元圖) 的 System.Drawing.Bitmap 型別的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap tab_folderline {
            get {
                object obj = ResourceManager.GetObject("tab_folderline", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (位元圖) 的 System.Drawing.Bitmap 型別的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap tab_printer0 {
            get {
                object obj = ResourceManager.GetObject("tab_printer0", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查詢類似 (位元圖) 的 System.Drawing.Bitmap 型別的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap tab_printer1 {
            get {
                object obj = ResourceManager.GetObject("tab_printer1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查詢類似 (位元圖) 的 System.Drawing.Bitmap 型別的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap tab_service0 {
            get {
                object obj = ResourceManager.GetObject("tab_service0", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查詢類似 (位元圖) 的 System.Drawing.Bitmap 型別的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap tab_service1 {
            get {
                object obj = ResourceManager.GetObject("tab_service1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查詢類似 (位元圖) 的 System.Drawing.Bitmap 型別的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap tab_settingeffect0 {
            get {
                object obj = ResourceManager.GetObject("tab_settingeffect0", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查詢類似 (位元圖) 的 System.Drawing.Bitmap 型別的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap tab_settingeffect1 {
            get {
                object obj = ResourceManager.GetObject("tab_settingeffect1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (位元圖) 的 System.Drawing.Bitmap 型別的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap tab_settinglang {
            get {
                object obj = ResourceManager.GetObject("tab_settinglang", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查詢類似 (位元圖) 的 System.Drawing.Bitmap 型別的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap tab_settingmedia0 {
            get {
                object obj = ResourceManager.GetObject("tab_settingmedia0", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (位元圖) 的 System.Drawing.Bitmap 型別的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap tab_settingmedia1 {
            get {
                object obj = ResourceManager.GetObject("tab_settingmedia1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 (位元圖) 的 System.Drawing.Bitmap 型別的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap tab_settingusb {
            get {
                object obj = ResourceManager.GetObject("tab_settingusb", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查詢類似 (位元圖) 的 System.Drawing.Bitmap 型別的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap tab_system0 {
            get {
                object obj = ResourceManager.GetObject("tab_system0", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查詢類似 (位元圖) 的 System.Drawing.Bitmap 型別的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap tab_system1 {
            get {
                object obj = ResourceManager.GetObject("tab_system1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查詢類似 (位元圖) 的 System.Drawing.Bitmap 型別的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap tab_tools0 {
            get {
                object obj = ResourceManager.GetObject("tab_tools0", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查詢類似 (位元圖) 的 System.Drawing.Bitmap 型別的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap tab_tools1 {
            get {
                object obj = ResourceManager.GetObject("tab_tools1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
