/*
 * Gathers hardware identifiers through WMI: adapter IDs and MAC addresses from
 * Win32_NetworkAdapter, and processor IDs from Win32_Processor. Both adapter methods use the same
 * three tiers, each run only if the earlier tiers added nothing. The tiers are adapters whose
 * PhysicalAdapter is TRUE, then adapters with NetConnectionStatus 2, then (only when
 * GetOSInfo.getISWin2000() is true) adapters with a MAC address whose PNPDeviceID has a PCI or USB
 * segment. Exceptions for a single adapter are swallowed so the scan goes on. getExitsMacInfo
 * picks one entry from such a list.
 */
using System;
using System.Collections.Generic;
using System.Management;

namespace PriviRix
{
 internal class GetNetworkAdapter
 {
  #region getGUID

  /// <summary>
  /// 取得實體Adapter GUID
  /// @since Build 2010.06.17
  /// </summary>
  public static string[] getPhysicalAdapterGUID()
  {
   // Entries are gathered here; if a WMI query itself throws, the outer catch returns whatever was
   // collected before it.
   List<string> guidList = new List<string>();
   bool hasGuid = false;
   try
   {
    //取得PhysicalAdapter欄位為True的Network Adapter
    ManagementObjectSearcher mSearcher = new ManagementObjectSearcher("SELECT * FROM Win32_NetworkAdapter");
    // A missing or null property on one adapter throws inside the inner try and only skips that
    // adapter.
    foreach (ManagementObject MO in mSearcher.Get())
    {
     string isPhysicalAdapter = "false";
     string strGUID = "";
     try
     {
      //不同操作系統可能有不同欄位關係
      isPhysicalAdapter = MO["PhysicalAdapter"].ToString();
      // The property is compared as text, upper-cased, so "True" and "TRUE" both match.
      if (isPhysicalAdapter.ToUpper().Equals("TRUE"))
      {
       strGUID = MO["GUID"].ToString();
       if (!strGUID.Equals(""))
       {
        guidList.Add(strGUID);
        hasGuid = true;
       }
      }
     }
     catch
     {
     }
    }

    //取得連接狀態為2的Network Adapter guid
    if (!hasGuid)
    {
     // This tier adds the adapter's PNPDeviceID, not its GUID, for adapters whose
     // NetConnectionStatus reads "2".
     mSearcher = new ManagementObjectSearcher("SELECT * FROM Win32_NetworkAdapter");
     foreach (ManagementObject MO in mSearcher.Get())
     {
      string netConnectionStatus = "false";
      string strGUID = "";
      try
      {
       //不同操作系統可能有不同欄位關係
       netConnectionStatus = MO["NetConnectionStatus"].ToString();
       if (netConnectionStatus.ToUpper().Equals("2"))
       {
        strGUID = MO["PNPDeviceID"].ToString();
        if (!strGUID.Equals(""))
        {
         guidList.Add(strGUID);
         hasGuid = true;
        }
       }
      }
      catch
      {
      }
     }
    }
    //取得PCI or USB 的 Network Adapter guid
    if (!hasGuid && GetOSInfo.getISWin2000())
    {
     // This tier adds the matching segment text itself ("PCI" or "USB"), once per matching
     // segment, not an adapter ID.
     mSearcher = new ManagementObjectSearcher("SELECT * FROM Win32_NetworkAdapter");
     foreach (ManagementObject MO in mSearcher.Get())
     {
      string PNPDeviceID = "false";
      string token = "";
      string MACAddress = "";
      try
      {
       //不同操作系統可能有不同欄位關係
       PNPDeviceID = MO["PNPDeviceID"].ToString();
       try
       {
        // A missing MAC leaves MACAddress empty, so the segment check below skips this adapter
        // instead of abandoning it.
        MACAddress = MO["MACAddress"].ToString();
       }
       catch
       {
       }
       // Splits at backslashes; for example "PCI\X\Y" gives "PCI", "X", "Y", and only the exact
       // segment "PCI" matches.
       string[] tmp = PNPDeviceID.Split(new Char[] { '\\' });
       foreach (string vl in tmp)
       {
        token = vl;
        //MACAddress有包含值才讀取
        if (!MACAddress.Equals(""))
        {
         //是否是PCI或USB
         if (token.Equals("PCI") || token.Equals("USB"))
         {
          guidList.Add(token);
          hasGuid = true;
         }
        }
       }
      }
      catch
      {
      }
     }
    }
   }
   catch
   {
   }
   return guidList.ToArray();
  }
  #endregion

  #region getMacInfo
  /// <summary>
  /// 取得實體Adapter MAC地址
  /// @since Build 2010.05.18
  /// </summary>
  public static string[] getPhysicalAdapterMACList()
  {
   List<string> macList = new List<string>();
   bool hasMac = false;
   try
   {
    //取得PhysicalAdapter欄位為True的Network Adapter
    ManagementObjectSearcher mSearcher = new ManagementObjectSearcher("SELECT * FROM Win32_NetworkAdapter");
    foreach (ManagementObject MO in mSearcher.Get())
    {
     string isPhysicalAdapter = "false";
     string strMac = "";
     try
     {
      //不同操作系統可能有不同欄位關係
      isPhysicalAdapter = MO["PhysicalAdapter"].ToString();
      if (isPhysicalAdapter.ToUpper().Equals("TRUE"))
      {
       // Colons become dashes, so "AA:BB:CC" is stored as "AA-BB-CC"; all three tiers store this
       // form.
       strMac = MO["MACAddress"].ToString().Replace(':', '-');
       if (!strMac.Equals(""))
       {
        macList.Add(strMac);
        hasMac = true;
       }
      }
     }
     catch
     {
     }
    }

    //取得連接狀態為2的Network Adapter MAC
    if (!hasMac)
    {
     mSearcher = new ManagementObjectSearcher("SELECT * FROM Win32_NetworkAdapter");
     foreach (ManagementObject MO in mSearcher.Get())
     {
      string netConnectionStatus = "false";
      string strMac = "";
      try
      {
       //不同操作系統可能有不同欄位關係
       netConnectionStatus = MO["NetConnectionStatus"].ToString();
       if (netConnectionStatus.ToUpper().Equals("2"))
       {
        strMac = MO["MACAddress"].ToString().Replace(':', '-');
        String PNPDeviceID = MO["PNPDeviceID"].ToString();
        if (!strMac.Equals(""))
        {
         macList.Add(strMac);
         hasMac = true;
        }
       }
      }
      catch
      {
      }
     }
    }
    //取得PCI or USB 的 Network Adapter MAC
    if (!hasMac && GetOSInfo.getISWin2000())
    {
     mSearcher = new ManagementObjectSearcher("SELECT * FROM Win32_NetworkAdapter");
     foreach (ManagementObject MO in mSearcher.Get())
     {
      string PNPDeviceID = "false";
      string token = "";
      string MACAddress = "";
      try
      {
       //不同操作系統可能有不同欄位關係
       PNPDeviceID = MO["PNPDeviceID"].ToString();
       try
       {
        MACAddress = MO["MACAddress"].ToString();
       }
       catch
       {
       }
       string[] tmp = PNPDeviceID.Split(new Char[] { '\\' });
       foreach (string vl in tmp)
       {
        token = vl;
        //MACAddress有包含值才讀取
        if (!MACAddress.Equals(""))
        {
         //是否是PCI或USB
         if (token.Equals("PCI") || token.Equals("USB"))
         {
          // The MAC is read again and normalised to dashes, because MACAddress above was kept in
          // raw form for the empty check.
          MACAddress = MO["MACAddress"].ToString().Replace(':', '-');
          macList.Add(MACAddress);
          hasMac = true;
         }
        }
       }
      }
      catch
      {
      }
     }
    }
   }
   catch
   {
   }
   return macList.ToArray();
  }

  /// <summary>
  /// Any exception, including a null ProcessorId, stops the loop and returns the IDs read before
  /// it.
  /// </summary>
  public static string[] CPUidList()
  {
   List<string> CPUidList = new List<string>();
   try
   {
    System.Management.ManagementObjectSearcher query = new System.Management.ManagementObjectSearcher("SELECT * FROM Win32_Processor");
    foreach (System.Management.ManagementObject mo in query.Get())
    {
     CPUidList.Add(mo["ProcessorId"].ToString());
    }
   }
   catch
   {
   }
   return CPUidList.ToArray();
  }
  /// <summary>
  /// Returns currentMac if the list has an equal entry, else the first entry, else String.Empty.
  /// With {"A","B"}: "B" gives "B", "C" gives "A"; an empty list gives String.Empty.
  /// </summary>
  public static String getExitsMacInfo(string[] maclist, string currentMac)
  {
   String exitsMac = String.Empty;
   for (int i = 0; i < maclist.Length; i++)
   {
    if (maclist[i].Equals(currentMac))
    {
     exitsMac = maclist[i];
     break;
    }
   }
   if (exitsMac == String.Empty && maclist.Length > 0)
   {
    exitsMac = maclist[0];
   }
   return exitsMac;
  }
  #endregion

 }

}
