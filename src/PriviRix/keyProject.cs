using System;
using ZenraNor;

namespace PriviRix
{
    /// <summary>
    /// 取得金鑰
    /// 取得註冊碼
    /// 建立 Password ， MD5 加密法
    /// </summary>
    public class keyProject
    { 
        /// <summary>
        /// Register.dll 路徑
        /// </summary>
        public static string registerFilePaht;

        /// <summary>
        /// Runs once before first use. Later changes to ProductCenterInfo.InstallDir do not update
        /// the path.
        /// </summary>
        static keyProject()
        { 
            #region 註冊DLL +> DBPath
            registerFilePaht = ProductCenterInfo.get_InstallDir()+@"\" + "Register.dll";
            #endregion

        }

        #region CheckDBPath

        /// <summary>
        /// Returns the Register.dll path fixed by the static constructor.
        /// </summary>
        public static String CheckDBPath()
        {

            return registerFilePaht;
        }
        #endregion

        /// <summary>
        ///  MD5 加密 7次
        /// </summary>
        /// <param name="productkey"></param>
        /// <returns></returns>
        public static string createPassword(String productkey)
        {
            string BSPasswordmd5 = productkey;
            // Seven rounds, each hashing the previous round's output string, so the result is MD5
            // applied seven times to productkey.
            for (int i = 0; i < 7; i++)
            {
                BSPasswordmd5 = Utilities.MD5(BSPasswordmd5);
            }
            return BSPasswordmd5;
        }

    }
}
