using System;
using System.Runtime.InteropServices;

namespace PriviRix
{
 /// <summary>
 /// Reads per-product registry values, and the company name exported by Info.dll in the install
 /// folder.
 /// </summary>
 internal class ProductCenterInfo
 {
  #region public decl
  public static string  productName           = "ObneVex";
  public static string  registerName         = "ObneVex";
  /// <summary>
  /// get_ProductName returns this member's enum name, so renaming an enum member changes the
  /// product name string.
  /// </summary>
  private static CompanyMode m_CompanyType = CompanyMode.ObneVex;//default
  #endregion

  public enum CompanyMode
  {
   ObneVex,
   CALTETO
  };

  #region LoadLibrary
  /// <summary>
  /// LPStr marshals the names as ANSI, which GetProcAddress requires for export names.
  /// </summary>
  [DllImport("kernel32.dll")]
  private static extern IntPtr LoadLibrary(
    [MarshalAs(UnmanagedType.LPStr)]string lpLibFileName);

  [DllImport("kernel32.dll")]
  private static extern IntPtr GetProcAddress(
    IntPtr hModule, [MarshalAs(UnmanagedType.LPStr)]string lpProcName);

  [DllImport("kernel32.dll")]
  private static extern bool FreeLibrary(IntPtr hModule);
  #endregion

  /// <summary>
  /// Get the install directory associate with the product
  /// </summary>
  /// <returns></returns>
  public static string get_InstallDir()
  {
   string InstallDir = string.Empty;
   //Find in normal OS
   InstallDir = ZenraNor.Utilities.ReadRegisterKey("HKLM"
    , @"Software\" + registerName , "InstallDir");
   // Wow6432Node is tried only when the first read returns null, so an empty string counts as
   // found. The key path is built from registerName.
   if (InstallDir == null)
   {
    //Find in 64bit OS
    InstallDir = ZenraNor.Utilities.ReadRegisterKey("HKLM"
     , @"SOFTWARE\Wow6432Node\" + registerName , "InstallDir");
   }
   return InstallDir;
  }

  /// <summary>
  /// Get the install string associate with the product
  /// </summary>
  /// <returns></returns>
  public static string get_InstallStr()
  {
   string InstallDir = string.Empty;
   //Find in normal OS
   InstallDir = ZenraNor.Utilities.ReadRegisterKey("HKCU"
    , @"Software\" + registerName, "InstallStr");
   // Same null-only fallback, but under HKCU. Of these getters, only InstallDir and Lang read
   // HKLM.
   if (InstallDir == null)
   {
    //Find in 64bit OS
    InstallDir = ZenraNor.Utilities.ReadRegisterKey("HKCU"
     ,@"SOFTWARE\Wow6432Node\" +registerName, "InstallStr");
   }
   return InstallDir;
  }

  /// <summary>
  /// Get the install key associate with the product
  /// </summary>
  /// <returns></returns>
  public static string get_InstallKey()
  {
   string InstallDir = string.Empty;
   //Find in normal OS
   InstallDir = ZenraNor.Utilities.ReadRegisterKey("HKCU"
    , @"Software\" + registerName, "InstallKey");
   if (InstallDir == null)
   {
    //Find in 64bit OS
    InstallDir = ZenraNor.Utilities.ReadRegisterKey("HKCU"
     , @"SOFTWARE\Wow6432Node\" +registerName, "InstallKey");
   }
   return InstallDir;
  }

  /// <summary>
  /// Get the install mail associate with the product
  /// </summary>
  /// <returns></returns>
  public static string get_InstallMail()
  {
   string InstallDir = string.Empty;
   //Find in normal OS
   InstallDir = ZenraNor.Utilities.ReadRegisterKey("HKCU"
    , @"Software\" + registerName, "InstallMail");
   if (InstallDir == null)
   {
    //Find in 64bit OS
    InstallDir = ZenraNor.Utilities.ReadRegisterKey("HKCU"
     , @"SOFTWARE\Wow6432Node\" +registerName, "InstallMail");
   }
   return InstallDir;
  }

  /// <summary>
  /// Get the install user name associate with the product
  /// </summary>
  /// <returns></returns>
  public static string get_InstallUserName()
  {
   string InstallDir = string.Empty;
   //Find in normal OS
   InstallDir = ZenraNor.Utilities.ReadRegisterKey("HKCU"
    , @"Software\" +registerName, "InstallUserName");
   if (InstallDir == null)
   {
    //Find in 64bit OS
    InstallDir = ZenraNor.Utilities.ReadRegisterKey("HKCU"
     , @"SOFTWARE\Wow6432Node\" + registerName, "InstallUserName");
   }
   return InstallDir;
  }

  /// <summary>
  /// Get the Global Language associate with the product
  /// </summary>
  /// <returns></returns>
  public static string get_globalLang()
  {
   string globalLangRet = string.Empty;
   //Find in normal OS
   globalLangRet = ZenraNor.Utilities.ReadRegisterKey("HKLM"
    , @"Software\" + registerName, "Lang");
   if (globalLangRet == null)
   {
    //Find in 64bit OS
    globalLangRet = ZenraNor.Utilities.ReadRegisterKey("HKLM"
     , @"SOFTWARE\Wow6432Node\" + registerName, "Lang");
   }
   return globalLangRet;
  }

  #region Get Product name
  public static string get_ProductName()
  {
   return m_CompanyType.ToString();
  }
  public static string checkProductName(string str)
  {
   if (get_ProductName().Equals(""))
   {
    return str;
   }
   else
   {
    return str;
   }
  }
  #endregion

  #region Property
  /// <summary>
  /// Get or set the type of the company.
  /// This affects almost all relevant product information such as product names.
  /// </summary>
  public CompanyMode CompanyType
  {
   // This instance property wraps the static field, so setting it on any instance changes the mode
   // for every caller.
   get { return m_CompanyType; }
   set { m_CompanyType = value; }
  }
  #endregion

  /// <summary>
  /// 比較OEN名稱顯示不同預設名稱.
  /// </summary>
  /// <param name="company"></param>
  /// <returns></returns>
  public static CompanyMode CompareCompany(string company)
  {
   // The match is case-insensitive, so "calteto" gives CALTETO. An unmatched or empty name keeps
   // the first member, and a null name throws at ToLower.
   CompanyMode mode = CompanyMode.ObneVex;
   string[] companyNames = Enum.GetNames(typeof(CompanyMode));
   foreach (string name in companyNames)
   {
    if (name.ToLower().Equals(company.ToLower()))
    {
     mode = (CompanyMode)Enum.Parse(typeof(CompanyMode), name, false);
    }
   }
   return mode;
  }

  /// <summary>
  /// Loads the given DLL and returns a handle to it.
  /// </summary>
  /// <param name="dll"></param>
  /// <returns></returns>
  private static IntPtr LoadLib(string dll)
  {
   IntPtr instance = LoadLibrary(dll);
   return instance;
  }

  /// <summary>
  /// Returns a delegate for a particular function in the DLL. The DLL is
  /// specified using the DLL handle that is returned by the LoadLib
  /// function.
  /// </summary>
  /// <param name="instance"></param>
  /// <param name="functionname"></param>
  /// <param name="t"></param>
  /// <returns></returns>
  private static Delegate GetAddress(IntPtr instance, string functionname, Type t)
  {
   IntPtr fp = GetProcAddress(instance, functionname);
   // Returns null when the export is missing. CompanyName then throws on the call and returns "".
   if (fp == IntPtr.Zero)
    return null;
   else
    return Marshal.GetDelegateForFunctionPointer(fp, t);
  }

  /// <summary>
  /// Frees up the memory used loading the DLL.
  /// </summary>
  /// <param name="instance"></param>
  private static void FreeLib(IntPtr instance)
  {
   FreeLibrary(instance);
  }

  /// <summary>
  /// Returns the company name from the product's info dll
  /// </summary>
  /// <returns></returns>
  public static string CompanyName()
  {
   string s = "";
   IntPtr hmod = IntPtr.Zero;

   // If get_InstallDir returns null, string concatenation leaves the path as just "\Info.dll".
   string dllpath = ProductCenterInfo.get_InstallDir() + "\\Info.dll";
   try
   {
    hmod = LoadLib(dllpath);

    CompanyNameDelegate CompanyNameFunc = (CompanyNameDelegate)
     GetAddress(hmod, "CompanyName", typeof(CompanyNameDelegate));
    // The name is copied into a managed string here, before the finally block unloads the DLL that
    // owns the pointed-to memory.
    s = Marshal.PtrToStringAnsi(CompanyNameFunc());
   }
   catch
   {
   }
   finally
   {
    // Runs even when loading failed, so FreeLibrary can receive IntPtr.Zero. Its result is
    // ignored.
    FreeLib(hmod);
   }
   return s;
  }


  /// <summary>
  /// Extracts CompanyName from the product's info dll.
  /// </summary>
  /// <returns></returns>
  private delegate IntPtr CompanyNameDelegate();

 }
}
