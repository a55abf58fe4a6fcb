using System.Runtime.InteropServices;

namespace PriviRix
{
    public partial class Dog
    {
        /// <summary>
        /// The serial number of the KeyPro dongle, as its library reports it. Without the
        /// dongle's library the call throws, and CheckKeyPro then answers false.
        /// </summary>
        public string GetSN()
        {
            uint serialNumber = 0;
            try
            {
                Retcode = DogSNApi64.GetCurrentNo(ref serialNumber);
            }
            catch (System.BadImageFormatException)
            {
                Retcode = DogSNApi32.GetCurrentNo(ref serialNumber);
            }
            if (Retcode != 0)
            {
                return "";
            }
            return serialNumber.ToString();
        }

        internal class DogSNApi64
        {
            [DllImport("Win64dll.dll", EntryPoint = "GetCurrentNo")]
            internal static extern uint GetCurrentNo(ref uint serialNumber);
        }

        internal class DogSNApi32
        {
            [DllImport("Win32dll.dll", EntryPoint = "GetCurrentNo")]
            internal static extern uint GetCurrentNo(ref uint serialNumber);
        }
    }
}
