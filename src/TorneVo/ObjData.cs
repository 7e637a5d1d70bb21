/*
 * Holds the panel state in a process-wide static dictionary of strings keyed by the names in keyD.
 * It also holds observable lists of part/zone, output and RfItem tiles for display binding. Init
 * or UpdData must run before anything reads dict, because dict starts null and only Init creates
 * it and adds every keyD key with its default text. UpdData resets everything to those defaults
 * and then overwrites only the keys in the incoming list, so a key missing from an update falls
 * back to its default instead of keeping its previous value. Readers such as OutState take their
 * strings straight from dict by key, and UpdStat tells subscribers that new state is ready.
 */
using System.Collections.Generic; 
using System.Collections.ObjectModel;
using System;

namespace TorneVo
{
 class ObjData
 {
  /// <summary>
  /// Every name here becomes a key in dict on Init. The empty string at the end is a key too, and
  /// it is the only key that keeps the 64-character placeholder, because Init overrides all the
  /// others.
  /// </summary>
  private static string[] keyD=        { "ZoneInPart1", "ZoneInPart2", "ZoneInPart3", "ZoneInPart4",
                           "ZoneInPart5","ZoneInPart6","ZoneInPart7","ZoneInPart8",
                           "ZoneInPart9","ZoneInPart10","ZoneInPart11","ZoneInPart12",
                           "ZoneInPart13","ZoneInPart14","ZoneInPart15","ZoneInPart16",
                           "ZoneStat",
                           "ZoneAlarm",
                           "PartStat",
                           "fout",
                           "ftout",
                           "sout",
                           "trbl",
                           "dv_12v",
                           "dv_3v",
                           "dv_gsm1",
                           "dv_gsm2",
                           "tcp",
                           "vers",
                           "temper","indexTemper","rflevel1","rflevel2",
                           "gprsSend","gprsRec",
                           "ZoneBypass",
                           "FireTrbl",
                           "FireWarn",
                           "FireAlarm",
                           "RfTamper",
                           "RfBat",
                           "RfAbsent",
                           "ZoneAbsent",
                           "OutTrbl",
                           ""
                          };
  ///dict - словарь данных; ключ - назначение, значение - строка с данными
  public static Dictionary<string, string> dict;
  public static bool isValid=false;
  public static string StrInfo = "";
  /// для MVC списки из разделов, зон, выходов, РК
  public static ObservableCollection<PartZoneItem> listPartZone;
  public static ObservableCollection<OutItem> listOut;
  public static ObservableCollection<RfItem> listRf;
  /// событие обновления состояния
  public static event EventHandler EventUpdStat;
  /// <summary>
  /// The sender is null because the class is static and has no instance to pass. The null check
  /// avoids a NullReferenceException when nothing has subscribed.
  /// </summary>
  protected static void OnUpdStat(EventArgs e)
  {
   if (EventUpdStat != null) 
   {
    EventUpdStat(null, e);
   }
  }
  public static void Init()
  {
   if (dict == null) 
   {
    dict = new Dictionary<string, string>();
   }
   // Clearing first lets Init be called more than once, since Dictionary.Add throws
   // ArgumentException on a key that is already present. The dictionary instance itself is created
   // only once and then reused.
   dict.Clear();
   for(int i=0;i<keyD.Length;i++)
   {
    dict.Add(keyD[i],"0000000000000000000000000000000000000000000000000000000000000000");
   }
   // Per-key defaults replace the placeholder. Their lengths differ by key (for example PartStat
   // is 32 characters, sout 8, tcp 6) and the dv_ values are empty, so readers cannot assume a
   // fixed width.
   dict["ZoneInPart1"] = "0F00000000000000";
   dict["ZoneInPart2"] = "0000000000000000";
   dict["ZoneInPart3"] = "0000000000000000";
   dict["ZoneInPart4"] = "0000000000000000";
   dict["ZoneInPart5"] = "0000000000000000";
   dict["ZoneInPart6"] = "0000000000000000";
   dict["ZoneInPart7"] = "0000000000000000";
   dict["ZoneInPart8"] = "0000000000000000";
   dict["ZoneInPart9"] = "0000000000000000";
   dict["ZoneInPart10"] = "0000000000000000";
   dict["ZoneInPart11"] = "0000000000000000";
   dict["ZoneInPart12"] = "0000000000000000";
   dict["ZoneInPart13"] = "0000000000000000";
   dict["ZoneInPart14"] = "0000000000000000";
   dict["ZoneInPart15"] = "0000000000000000";
   dict["ZoneInPart16"] = "0000000000000000";
   dict["ZoneStat"] = "0000000000000000";
   dict["ZoneAlarm"] = "0000000000000000";
   dict["PartStat"] = "00000000000000000000000000000000";
   dict["fout"] = "0000000000000000000000000000000000000000000000000000000000000000";
   dict["ftout"] = "0000000000000000";
   dict["sout"] = "00000000";
   dict["trbl"] = "0000000000000000";
   dict["dv_12v"] = "";
   dict["dv_3v"] = "";
   dict["dv_gsm1"] = "";
   dict["dv_gsm2"] = "";
   dict["tcp"] = "000000";
   dict["vers"] = "00000000";
   dict["indexTemper"]="00000000";/// индекс в общем списке 64
   dict["rflevel1"]="0000000000000000000000000000000000000000000000000000000000000000";/// 32 байта
   dict["rflevel2"]="0000000000000000000000000000000000000000000000000000000000000000";
   dict["temper"]="8080808080808080808080808080808080808080808080808080808080808080";
  dict["ZoneBypass"] = "0000000000000000";
  dict["FireTrbl"] = "0000000000000000";
  dict["FireWarn"] = "0000000000000000";
  dict["FireAlarm"] = "0000000000000000";
  dict["RfTamper"] = "0000000000000000";
  dict["RfBat"] = "0000000000000000";
  dict["RfAbsent"] = "0000000000000000";
  dict["ZoneAbsent"] = "0000000000000000";
  dict["OutTrbl"] = "0000000000000000";
  dict["gprsSend"] = "0";
  dict["gprsRec"] = "0";
 }
  /// <summary>
  /// Fills dict the same way as Init, but with non-zero sample contents for every key. UpdData
  /// calls Init, not this method, so this data appears only where DebInit is called directly.
  /// </summary>
  public static void DebInit()
  {
   if (dict == null) 
   {
    dict = new Dictionary<string, string>();
   }
   dict.Clear();
   for(int i=0;i<keyD.Length;i++)
   {
    dict.Add(keyD[i],"0000000000000000000000000000000000000000000000000000000000000000");
   }
   dict["ZoneInPart1"] = "0F00000000000000";
   dict["ZoneInPart2"] = "F000000000000000";
   dict["ZoneInPart3"] = "000F000000000000";
   dict["ZoneInPart4"] = "00F0000000000000";
   dict["ZoneInPart5"] = "00000F0000000000";
   dict["ZoneInPart6"] = "0000F00000000000";
   dict["ZoneInPart7"] = "0000000F00000000";
   dict["ZoneInPart8"] = "000000F000000000";
   dict["ZoneInPart9"] = "000000000F000000";
   dict["ZoneInPart10"] = "00000000F0000000";
   dict["ZoneInPart11"] = "00000000000F0000";
   dict["ZoneInPart12"] = "0000000000F00000";
   dict["ZoneInPart13"] = "0000000000000F00";
   dict["ZoneInPart14"] = "000000000000F000";
   dict["ZoneInPart15"] = "000000000000000F";
   dict["ZoneInPart16"] = "00000000000000F0";
   dict["ZoneStat"] = "0100000000000000";
   dict["ZoneAlarm"] = "0200000000000000";
   dict["PartStat"] = "04010208102040800101010101010101";
   dict["fout"] = "0103041107080000010304040500000001030404050000000103040405000000";
   dict["ftout"] = "0F00000000000000";
   dict["sout"] = "0D000000";
   dict["trbl"] = "0F00000000000000";
   dict["dv_12v"] = "14.1";
   dict["dv_3v"] = "4.0";
   dict["dv_gsm1"] = "18";
   dict["dv_gsm2"] = "15";
   dict["tcp"] = "100260";
   dict["vers"] = "8704v09.01.04";
   dict["temper"]="0F11258080158080800980808080808080808080808080808080808080808080";
   dict["indexTemper"]="00000000";
   dict["rflevel1"]="0000000025410000390000005408000000000000000000000000000000000000";
   dict["rflevel2"]="0017352400000000000000000000000000000000000000000000000000000031";
   dict["gprsSend"]="1025";
   dict["gprsRec"]="34";
  dict["ZoneBypass"] = "1000000000000000";
  dict["FireTrbl"] = "1000000000000000";
  dict["FireWarn"] = "0000000010000000";
  dict["FireAlarm"] = "0000000200000000";
  dict["RfTamper"] = "1000000000000000";
  dict["RfBat"] = "0000010000000000";
  dict["RfAbsent"] = "0000010000000000";
  dict["ZoneAbsent"] = "0000001000000000";
  dict["OutTrbl"] = "0400000000000000";
  dict["gprsSend"] = "1025";
  dict["gprsRec"] = "3";
 }
  /// <summary>
  /// Writes val only if key is already in dict; an unknown key is ignored, so an update cannot add
  /// keys outside keyD. The loop walks a copy d instead of dict, so dict is never written while it
  /// is being enumerated. If Init has never run, dict is null and the first foreach throws
  /// NullReferenceException.
  /// </summary>
  public static void Upd(string key,string val)
  {
   Dictionary<string,string> d=new Dictionary<string, string>();
   foreach (KeyValuePair<string, string> pair in dict)
   {
    d.Add(pair.Key, pair.Value);
   }
   foreach (KeyValuePair<string,string> pair1 in d)
   {
    string k = pair1.Key;
    if (k==key)
    {
     dict[k]=val;
    }
   }
  }
  /// <summary>
  /// Resets dict to the Init defaults, then applies each pair in list order. If the list holds the
  /// same key twice, the later value wins, and keys absent from kv end up at their defaults.
  /// </summary>
  public static void UpdData(List<KeyVal> kv)
  {
   Init();
   for (int i=0;i<kv.Count;i++)
    Upd(kv[i].Key,kv[i].Val);
  }
  /// <summary>
  /// Creates the collection on first use, then clears and refills that same instance each time.
  /// Anything bound to listPartZone keeps one object and sees the change through the collection's
  /// Reset and Add notifications. UpdListOut and UpdListRf follow the same pattern.
  /// </summary>
  public static void UpdListPartZone(List<PartZoneItem> lpz)
  {
   if (listPartZone==null)
   {
    listPartZone = new ObservableCollection<PartZoneItem>();
   }
   listPartZone.Clear();
   for (int i=0;i<lpz.Count;i++)
   {
    listPartZone.Add(lpz[i]);
   }
  }
  public static void UpdListOut(List<OutItem> lout)
  {
   if (listOut==null)
   {
    listOut = new ObservableCollection<OutItem>();
   }
   listOut.Clear();
   for (int i=0;i<lout.Count;i++)
   {
    listOut.Add(lout[i]);
   }
  }
  public static void UpdListRf(List<RfItem> lrf)
  {
   if (listRf==null)
   {
    listRf = new ObservableCollection<RfItem>();
   }
   listRf.Clear();
   for (int i=0;i<lrf.Count;i++)
   {
    listRf.Add(lrf[i]);
   }
  }
  /// <summary>
  /// Only raises EventUpdStat with EventArgs.Empty and does not touch dict or the lists, so they
  /// must already hold the new state when subscribers read them.
  /// </summary>
  public static void UpdStat()
  {
   OnUpdStat(EventArgs.Empty);
  }
  public static void UpdInfo()
  {
  }
 }
}
