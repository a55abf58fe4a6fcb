// 驗證eBoard是否已經註冊
// 檢查方式：
//  1.安裝目錄必須有Register.dll,此檔預設內容為未註冊狀態
//  2.Register.dll主要是記錄通過認證目標機器相關硬體ID
//  3.認證通過後可以正常使用eBoard,反之嚴格控管其功能

using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Management; //Remember to add Reference->COM->Microsoft WMI Scripting.
using System.IO;
using Microsoft.Win32;
using ZenraNor;
using System.Linq;

namespace PriviRix
{
    /// <summary>
    /// Registration record persisted in Register.dll as a Base64-serialized dictionary; the static
    /// m_RegisterDLL holds the copy loaded by DataCheck, which the private check methods read.
    /// </summary>
    [Serializable]
    public class RegisterDLL
    {
        /// <summary>
        /// Must equal keyProject.createPassword of the install key for a loaded file to be
        /// accepted; NewRegisterDLL leaves it empty.
        /// </summary>
        public string KeyIndex = "";
        public string VID = "";
        /// <summary>
        /// Comma-separated list of serials; DataCheck requires a non-empty validSN to be one of its
        /// entries.
        /// </summary>
        public string Key = "";
        /// <summary>
        /// Free text whose part between the first '{' and the first '}' is read by GetParameter as
        /// an ampersand-separated key=value list.
        /// </summary>
        public string memo = "";
        public DateTime StarDate = DateTime.Today;
        public DateTime EndDate = DateTime.Today;
        public bool Register = false;
        private static RegisterDLL m_RegisterDLL = null;
        /// <summary>
        /// Date of the last run that got past the registration and clock checks; a stored value
        /// later than today makes DataCheck reject the record.
        /// </summary>
        public DateTime PreiousStart = DateTime.Today;
        /// <summary>
        /// MD5 hashes of adapter GUIDs and CPU ids captured when the record was created;
        /// PhysicalIDCheck compares the current hardware against them.
        /// </summary>
        public List<string> MACList = new List<string>();
        public List<string> CPUList = new List<string>();
        public static bool ShowResetMesg = false;

        /// <summary>
        /// 取得參數
        /// </summary>
        /// <returns></returns>
        static string GetParameter()
        {
            // Returns the trimmed text after the first '{' up to the first '}', so memo
            // "{usekey=true}" gives "usekey=true"; without '}' the rest of the string after '{' is
            // taken. A null record, an empty memo or no '{' gives an empty string.
            if (m_RegisterDLL == null)
            {
                return "";
            }
            if (string.IsNullOrEmpty(m_RegisterDLL.memo))
            {
                return "";
            }
            int pos = m_RegisterDLL.memo.IndexOf('{');
            if (pos == -1)
            {
                return "";
            }

            int pos2 = m_RegisterDLL.memo.IndexOf('}');
            if (pos2 == -1)
            {
                pos2 = m_RegisterDLL.memo.Length;
            }
            string str = m_RegisterDLL.memo.Substring(pos + 1, pos2 - 1 - pos).Trim();
            return str;
        }

        /// <summary>
        /// 讀取註冊碼相關資料
        /// </summary>
        /// <param name="installDir"></param>
        /// <returns></returns>
        static RegisterDLL LoadRegisterDLL(string installDir, string installKey)
        {
            // An empty directory falls back to the application folder.
            if (installDir == null || installDir == "")
            {
                installDir = Application.StartupPath + "\\";
            }
            string regDLL = installDir + "\\Register.dll";
            RegisterDLL rd = null;
            if (File.Exists(regDLL))
            {
                try
                {
                    string regText = File.ReadAllText(regDLL);
                    // Each required key is cast directly, so a missing key or a wrong type throws
                    // and, like a wrong KeyIndex, ends in the catch below.
                    Dictionary<string, object> dic = (Dictionary<string, object>)Utilities.DeserializeBase64(regText);

                    rd = new RegisterDLL();
                    rd.Key = (string)dic["Key"];
                    rd.KeyIndex = (string)dic["KeyIndex"];
                    rd.VID = (string)dic["VID"];
                    rd.Register = (bool)dic["Register"];
                    rd.StarDate = (DateTime)dic["StarDate"];
                    rd.EndDate = (DateTime)dic["EndDate"];
                    rd.MACList = (List<string>)dic["MACList"];
                    rd.CPUList = (List<string>)dic["CPUList"];
                    rd.PreiousStart = (DateTime)dic["PreiousStart"];
                    if (dic.ContainsKey("Memo"))
                    {
                        rd.memo = (string)dic["Memo"];
                    }

                    // Ties the file to this installation's key; a mismatch throws so the same
                    // catch handles it.
                    if (rd.KeyIndex != keyProject.createPassword(installKey))
                    {
                        throw new Exception("productKey invalid");
                    }
                }
                catch (Exception)
                {
                    // Any read, parse or validation failure replaces the record with a fresh
                    // unregistered one, which NewRegisterDLL also writes over the file.
                    rd = NewRegisterDLL();
                }
            }
            else
            {
                rd = NewRegisterDLL();
            }
            return rd;
        }

        /// <summary>
        /// 重設註冊碼dll
        /// </summary>
        /// <returns></returns>
        protected static RegisterDLL NewRegisterDLL()
        {
            RegisterDLL rd = null;

            rd = new RegisterDLL();
            rd.KeyIndex = "";
            // Hashes every CPU id and adapter GUID so the new record identifies this machine;
            // Register stays false and all dates default to today.
            string[] cpu = Utilities.CPUidList();
            for (int i = 0; i < cpu.Length; i++)
            {
                rd.CPUList.Add(Utilities.MD5(cpu[i]));
            }
            string[] mac = Utilities.getPhysicalAdapterGUID();
            for (int x = 0; x < mac.Length; x++)
            {
                rd.MACList.Add(Utilities.MD5(mac[x]));
            }
            // Writes the fresh record immediately, overwriting any unreadable file.
            SaveRegisterDLL(rd);
            return rd;
        }

        /// <summary>
        /// 將註冊資詔寫到檔案中
        /// </summary>
        /// <param name="m_RegisterDLL"></param>
        protected static void SaveRegisterDLL(RegisterDLL m_RegisterDLL)
        {
            // Uses the same directory lookup and fallback as LoadRegisterDLL and writes the same
            // keys it reads, adding Memo.
            string installDir = ProductCenterInfo.get_InstallDir();
            if (installDir == null || installDir == "")
            {
                installDir = Application.StartupPath + "\\";
            }
            string regDLL = installDir + "\\Register.dll";

            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("KeyIndex", m_RegisterDLL.KeyIndex);
            dic.Add("Key", m_RegisterDLL.Key);
            dic.Add("VID", m_RegisterDLL.VID);
            dic.Add("Register", m_RegisterDLL.Register);
            dic.Add("StarDate", m_RegisterDLL.StarDate);
            dic.Add("EndDate", m_RegisterDLL.EndDate);
            dic.Add("MACList", m_RegisterDLL.MACList);
            dic.Add("CPUList", m_RegisterDLL.CPUList);
            dic.Add("PreiousStart", m_RegisterDLL.PreiousStart);
            dic.Add("Memo", m_RegisterDLL.memo);
            string code = Utilities.SerializeBase64(dic);
            File.WriteAllText(regDLL, code);
        }

        /// <summary>
        /// 檢查使用期間
        /// </summary>
        /// <returns></returns>
        static bool EndDateTimeCheck()
        {
            // Compares year, then month, then day, so the end day itself still passes and the time
            // of day is ignored; an EndDate on day 10 of a month passes on day 10 and fails on day
            // 11.
            bool FailCheck = false;
            DateTime dt = DateTime.Now;
            if (dt.Year > m_RegisterDLL.EndDate.Year)
            {
                FailCheck = true;
            }
            else if (dt.Year == m_RegisterDLL.EndDate.Year)
            {
                if (dt.Month > m_RegisterDLL.EndDate.Month)
                {
                    FailCheck = true;
                }
                else if ((dt.Month == m_RegisterDLL.EndDate.Month) && (dt.Day > m_RegisterDLL.EndDate.Day))
                {
                    FailCheck = true;
                }
            }
            return !FailCheck;
        }

        /// <summary>
        /// 檢查硬體ID
        /// </summary>
        /// <returns></returns>
        static bool PhysicalIDCheck()
        {
            // Succeeds as soon as any stored CPU hash or any stored adapter hash matches the
            // current machine, so one matching component is enough; if both lists are empty the
            // result is false.
            bool FailCheck = false;
            string[] cpu = Utilities.CPUidList();
            foreach (string x in m_RegisterDLL.CPUList)
            {
                foreach (string cp in cpu)
                {
                    if (Utilities.MD5(cp).Equals(x))
                    { return true; }

                }
            }

            string[] mac = Utilities.getPhysicalAdapterGUID();
            foreach (string s in m_RegisterDLL.MACList)
            {
                foreach (string mc in mac)
                {
                    if (Utilities.MD5(mc).Equals(s))
                    { return true; }
                }
            }
            return FailCheck;
        }

        /// <summary>
        /// 第三方廠商設定控制機制
        /// </summary>
        /// <returns></returns>
        static bool keyproPermission()
        {
            // A device is required only when the memo's braces contain usekey=true; an empty memo,
            // empty braces or no usekey entry all pass.
            if (string.IsNullOrEmpty(m_RegisterDLL.memo))
            {
                return true;
            }
            // Line breaks are removed before splitting on '&'.
            string memo = GetParameter().Replace("\n", "").Replace(Environment.NewLine, "");
            if (string.IsNullOrEmpty(memo))
            {
                return true;
            }
            string[] pm = memo.Split('&');
            Dictionary<string, string> data = new Dictionary<string, string>();
            foreach (string s in pm)
            {
                try
                {
                    // Keys and values are lowercased; an entry without '=' or a repeated key
                    // throws and is skipped by the empty catch.
                    string[] pm2 = s.Split('=');
                    data.Add(pm2[0].ToLower(), pm2[1].ToLower());
                }
                catch (Exception)
                {
                }
            }
            if (data.ContainsKey("usekey"))
            {
                // bool.Parse accepts only true or false text; any other value throws out to
                // DataCheck's catch, which returns the exception message.
                if (bool.Parse(data["usekey"].ToString()))
                {
                    return CheckKeyPro();
                }
            }
            return true;
        }

        /// <summary>
        /// 主要檢查機制
        /// </summary>
        /// <returns></returns>
        public static string DataCheck(string validSN)
        {
            // Returns an empty string when all checks pass; otherwise it returns a status word,
            // sometimes followed by a comma and the end date, or an exception message. The checks
            // run in a fixed order (registration flag, backwards clock, expiry, hardware, device,
            // then serial), so the first failure decides the result.
            string installKey = ProductCenterInfo.get_InstallKey();
            try
            {
                m_RegisterDLL = LoadRegisterDLL(ProductCenterInfo.get_InstallDir(), installKey);
                List<string> skey = m_RegisterDLL.Key.Split(',').ToList();
                if (!m_RegisterDLL.Register)
                {
                    return "unregister";
                }
                // On success the stored date moves forward to today and is saved before the expiry
                // and hardware checks, so it is updated even if those fail.
                if (m_RegisterDLL.PreiousStart > DateTime.Today)
                {
                    return "detected illagel," + m_RegisterDLL.EndDate.ToString("yyyy/MM/dd");
                }
                else
                {
                    m_RegisterDLL.PreiousStart = DateTime.Today;
                    SaveRegisterDLL(m_RegisterDLL);
                }
                if (!EndDateTimeCheck())
                {
                    return "expire," + m_RegisterDLL.EndDate.ToString("yyyy/MM/dd");
                }
                if (!PhysicalIDCheck())
                {
                    return "phycical id error";
                }

                if (!keyproPermission())
                {
                    return "nousbkey";
                }

                // An empty validSN skips the serial check.
                if (validSN != "")
                {
                    if (!skey.Contains(validSN))
                    {
                        return "permission";
                    }
                }

                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        //=======================================================
        //檢查Keypro USB鎖
        //=======================================================
        public static bool CheckKeyPro()
        {
            // Returns true only when the device reports the expected serial and its first data
            // byte matches the marker; any failure or exception gives false.
            try
            {
                Dog myKeyPro = new Dog();
                if (myKeyPro.GetSN() == "222097")     //SN這邊填上你的KeyPro SN，你的Dev/Reales會有一個，Midware可以從你的APLP請到一個SN
                {
                    byte[] buffer = myKeyPro.ReadData();
                   
                    if (buffer != null)
                    {

                        // A device whose data is all zero is treated as blank and initialized by
                        // writing a marker byte followed by the ASCII end date at offset 0.
                        if (buffer.Sum(x => x) == 0)
                        {
                            var buf = Encoding.ASCII.GetBytes(m_RegisterDLL.EndDate.ToString("yyyy/MM/dd").ToCharArray());
                            var seed = new byte[buf.Count() + 1];
                            seed[0] = (byte)101;

                            for (int s = 0; s < buf.Count(); s++)
                            {
                                seed[s + 1] = (byte)buf[s];
                            }

                            myKeyPro.WriteData(0, seed);
                        }
                      
                        // Reads again so the check below sees newly written contents as well as
                        // existing ones.
                        buffer = myKeyPro.ReadData();
                        if (buffer[0]==101)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
            }
            catch { }
            return false;
        }
    }

    public partial class Dog
    {
        /// <summary>
        /// Address, length and buffer shared between the public calls and the native read and
        /// write; WriteData and ReadData set DogAddr and DogBytes before each native call.
        /// </summary>
        private uint DogAddr = 0;                           //存取位置
        private uint Retcode = 0;                           //Keypro狗的回值
        private uint DogBytes = 100;
        /// <summary>
        /// Fixed 100-byte buffer; WriteData copies into it at offset add, so add plus the data
        /// length must not exceed 100 or indexing throws.
        /// </summary>
        private byte[] DogData = new byte[100];

        public void WriteData(int add, byte[] data)
        {
            DogAddr = (uint)add;
            // Only data.Length bytes starting at DogAddr are sent to the device.
            DogBytes = (uint)data.Count();

            for (int i = 0; i < data.Count(); i++)
            {
                DogData[add + i] = data[i];
            }

            WriteDog();
        }
        /// <summary>
        /// Always reads all 100 bytes from address 0 and returns a copy; a non-zero return code
        /// gives null.
        /// </summary>
        public byte[] ReadData()
        {
            DogAddr = 0;
            DogBytes = 100;
            ReadDog();
            if (Retcode == (uint)0)
            {
                byte[] DogData = new byte[DogBytes];
                for (int i = 0; i < DogBytes; i++)
                {
                    DogData[i] = (byte)this.DogData[i];
                }
                return DogData;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Pins DogData so the native call can fill it; tries the 64-bit library first and falls
        /// back to the 32-bit one when that call throws.
        /// </summary>
        public unsafe void ReadDog()
        {
            // Copy->DogdData Buffer 內容到dogData, 使用unsafe 需勾選"允許 Unsafe程式碼"。
            fixed (byte* dogData = &DogData[0])
            {
                try
                {
                    Retcode = DogApi64.DogRead(DogBytes, DogAddr, dogData);
                }
                catch
                {
                    Retcode = DogApi32.DogRead(DogBytes, DogAddr, dogData);
                }
            }
        }

        /// <summary>
        /// Uses the same pinning and 64-then-32 fallback as ReadDog, sending DogBytes bytes to
        /// DogAddr.
        /// </summary>
        public unsafe void WriteDog()
        {
            fixed (byte* dogData = &DogData[0])
            {
                try
                {
                    Retcode = DogApi64.DogWrite(DogBytes, DogAddr, dogData);
                }
                catch
                {
                    Retcode = DogApi32.DogWrite(DogBytes, DogAddr, dogData);
                }
            }
        }

        /// <summary>
        /// Both import classes declare the same two entry points from different native DLLs.
        /// </summary>
        internal class DogApi64
        {
            [System.Runtime.InteropServices.DllImport("Win64dll.dll", EntryPoint = "DogRead", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
            internal static extern unsafe uint DogRead(uint idogBytes, uint idogAddr, byte* pdogData);
            [System.Runtime.InteropServices.DllImport("Win64dll.dll", EntryPoint = "DogWrite", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
            internal static extern unsafe uint DogWrite(uint idogBytes, uint idogAddr, byte* pdogData);
        }

        internal class DogApi32
        {
            // function call for read SmartDog
            [System.Runtime.InteropServices.DllImport("Win32dll.dll", EntryPoint = "DogRead", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
            internal static extern unsafe uint DogRead(uint idogBytes, uint idogAddr, byte* pdogData);
            [System.Runtime.InteropServices.DllImport("Win32dll.dll", EntryPoint = "DogWrite", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
            internal static extern unsafe uint DogWrite(uint idogBytes, uint idogAddr, byte* pdogData);
        }
    }
}
