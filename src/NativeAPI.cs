/*
 * Wraps native libraries in two ways. One library is bound statically to merge a video file and an
 * audio file into an AVI, reporting progress through a callback. Three others are loaded at run
 * time by path: LoadLib maps the DLL, GetAddress finds an export by name and wraps it in a
 * delegate whose signature must match, and FreeLib unloads the module in a finally block. Any
 * exception while loading or calling is swallowed, so callers only see a default result of -1 or
 * an empty string.
 */
using System;
using System.Runtime.InteropServices;

namespace ZenraNor
{
    /// <summary>
    /// 取得 Product Center 的 API
    /// </summary>
    public class NativeAPI
    {
        #region 呼叫DLL
        /// <summary>
        /// 呼叫DLL
        /// </summary>
        /// <param name="lpLibFileName"></param>
        /// <returns></returns>
        [DllImport("kernel32.dll")]
        static extern IntPtr LoadLibrary([MarshalAs(UnmanagedType.LPStr)]string lpLibFileName);

        [DllImport("kernel32.dll")]
        static extern IntPtr GetProcAddress(IntPtr hModule, [MarshalAs(UnmanagedType.LPStr)]string lpProcName);
        
        [DllImport("kernel32.dll")]
        static extern bool FreeLibrary(IntPtr hModule);
      
        #endregion

        #region 使用 MergeAVI.dll
        /// <summary>
        /// 合併AVI檔案
        /// </summary>
        /// <param name="input_video_path"></param>
        /// <param name="input_audio_path"></param>
        /// <param name="output_avi_path"></param>
        /// <param name="fps"></param>
        /// <param name="recompress_audio"></param>
        /// <param name="callback"></param>
        /// <returns></returns>
        [DllImport("MergeAVI.dll", CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int Merge_Video_And_Sound_File(
            [MarshalAs(UnmanagedType.LPWStr)]
         string input_video_path,
            [MarshalAs(UnmanagedType.LPWStr)]
         string input_audio_path,
            [MarshalAs(UnmanagedType.LPWStr)]
         string output_avi_path,
            int fps,
            bool recompress_audio,
            AVISAVECALLBACK callback);


        /// <summary>
        /// Delegate function for AVISaveCallback.
        /// </summary>
        /// <param name="iProgress">Recommended percentage of completion
        /// ranging from 0 to 100.</param>
        /// <returns>Return zero to cancel the operation.
        /// The operation should not be interrupted if zero is returned.</returns>
        public delegate bool AVISAVECALLBACK(int iProgress);
        #endregion

        #region  註冊 Register
        /// <summary>
        /// 取得公司名稱
        /// </summary>
        delegate IntPtr CompanyNameDelegate();

        #region 判斷是否有註冊
        /// <summary>
        /// Signature of the exported ObneVex function: it takes no arguments and returns an int.
        /// </summary>
        delegate int ObneVexDelegate();
        #endregion
        #endregion

        #region Add KS Resource 
        private delegate IntPtr PwdDelegate();
        #endregion

        #region API
        /// <summary>
        /// 載入DLL
        /// </summary>
        /// <param name="dll"></param>
        /// <returns></returns>
        static IntPtr LoadLib(string dll)
        {
            IntPtr hModule = LoadLibrary(dll);
            return hModule;
        }
        /// <summary>
        /// 取得函式
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="functionname"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        static Delegate GetAddress(IntPtr instance, string functionname, Type t)
        {
            IntPtr pfunction = GetProcAddress(instance, functionname);
           // A missing export yields null rather than throwing. The caller then invokes a null
           // delegate, and the resulting NullReferenceException is caught by the caller's catch
           // block.
           if (pfunction == IntPtr.Zero)
            {
                return null;
            }
            // The delegate type t must match the native signature and calling convention. The
            // returned delegate is only usable while the module stays loaded.
            return Marshal.GetDelegateForFunctionPointer(pfunction, t);
        }
        /// <summary>
        /// 釋放API
        /// </summary>
        /// <param name="instance"></param>
        static void FreeLib(IntPtr instance)
        {
            FreeLibrary(instance);
        }
        #endregion
        #region ObneVex

        /// <summary>
        /// ObneVex DLL
        /// </summary>
        /// <returns>0 : 系統內沒有任何註冊資訊</returns>
        public static int ObneVex()
        {
            // Stays -1 when the DLL or export cannot be used or the call throws; otherwise it
            // holds the native return value.
            int result = -1;

            IntPtr instance=IntPtr.Zero;
            // The DLL is expected in the application's startup folder.
            string dll = System.Windows.Forms.Application.StartupPath + @"\" + "ObneVexDLL.dll";
            try
            {
                instance = LoadLib(dll);
                ObneVexDelegate mmObneVexDelegate = (ObneVexDelegate)GetAddress(instance, "ObneVex", typeof(ObneVexDelegate));
                result = mmObneVexDelegate();
            }
            catch
            {
                
            }
            finally
            {//釋放連結
                try
                {
                    // Runs even when loading failed, in which case instance may still be
                    // IntPtr.Zero. Any exception from the release is ignored, so the result is
                    // still returned.
                    FreeLib(instance);
                }
                catch { }
            }
            return result;  
        }
        #endregion

        /// <summary>
        /// 取得公司名稱
        /// </summary>
        /// <returns></returns>
        public static string CompanyName()
        {
            string result = "";
            IntPtr instance = IntPtr.Zero;
            // Defaults to the ProductCenter folder under the install directory. When the project
            // runs standalone, the DLL is read from the executable's folder instead.
            string dll = CV.RuntimeVar.InstallDir + @"\ProductCenter\Info.dll";
            if (CV.ProjectVar.IsStandlone)
            {
                dll = System.Windows.Forms.Application.StartupPath + @"\Info.dll";
            }
            try
            {
                instance = LoadLib(dll);
                CompanyNameDelegate mmCompanyNameDelegate = (CompanyNameDelegate)GetAddress(instance, "CompanyName", typeof(CompanyNameDelegate));
                // The export returns a pointer to an ANSI string, which is copied into a managed
                // string before the library is freed.
                result = Marshal.PtrToStringAnsi(mmCompanyNameDelegate());
            }
            catch { }
            finally
            {//釋放連結
                try { FreeLib(instance); }
                catch { }
            }
            return result;
        }

     
        public static  string Pwd()
        {
            string result = "";
            IntPtr instance = IntPtr.Zero;
            string dll = System.Windows.Forms.Application.StartupPath + @"\" + "Viewer.dll";
            try
            {
                instance = LoadLib(dll);
                // The Pwd export has the same shape as CompanyName (no arguments, returns a
                // pointer to an ANSI string), so the same delegate type is reused.
                CompanyNameDelegate mCompanyNameDelegate = (CompanyNameDelegate)GetAddress(instance, "Pwd", typeof(CompanyNameDelegate));
                 result = Marshal.PtrToStringAnsi(mCompanyNameDelegate());
            }
            catch
            {
                
            }
            finally
            {//釋放連結
                try
                {
                    FreeLib(instance);
                }
                catch { }
            }
            return result;
        }
    }
}
