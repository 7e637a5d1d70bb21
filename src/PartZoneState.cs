/*
 * Keeps the state of 64 zones and 16 parts, decoded from hex-digit strings read from ObjData.dict.
 * The constructor loads the strings and calls fillDevDataByte, which decodes each one: part
 * membership bitmaps, per-zone flag bitmaps and one status byte per part. The Upd methods decode
 * ASCII hex buffers with Str.Str2Hex and write into the shared arrays, and the fill methods turn a
 * string into such a buffer first. GetParts, GetZones and getListPartZone then read those arrays
 * to build Part, Zone and PartZoneItem objects. The zone mask built here uses the same bit numbers
 * that Zone decodes.
 */
using TorneVo;
using System.Collections.Generic;

class PartZoneState
{
    /// <summary>
    /// One zone bitmap is 64 bits, which is 8 bytes or 16 hex characters; this is where the
    /// 16-character cuts below come from.
    /// </summary>
    const int NUMBER_ZONE = 64;
    const int NUMBER_PART = 16;
    /// <summary>
    /// Indexed [part, zone]; 1 means the zone belongs to the part. Only UpdConfigPart writes it,
    /// and it only ever sets entries.
    /// </summary>
    int[,] zonePresentInPart = new int[NUMBER_PART, NUMBER_ZONE];
    /// <summary>
    /// Each per-zone flag array holds 1 when its bit was set in the decoded string and ZONE_NOT_OK
    /// (0) when it was clear.
    /// </summary>
    int[] zoneStat = new int[NUMBER_ZONE];
    int[] zoneAlarm = new int[NUMBER_ZONE];
    /// <summary>
    /// One whole decoded byte per part, kept as a raw value rather than as bits.
    /// </summary>
    int[] partStat = new int[NUMBER_PART];
    /// <summary>
    /// Set to 1 once any byte of the part's configuration string decodes to a nonzero value;
    /// GetParts lists only these parts.
    /// </summary>
    int[] partPresent = new int[NUMBER_PART];

    int[] zoneFireTrbl = new int[NUMBER_ZONE];
    int[] zoneFireWarn = new int[NUMBER_ZONE];
    int[] zoneFireAlarm = new int[NUMBER_ZONE];
    int[] zoneRfTamp = new int[NUMBER_ZONE];
    int[] zoneRfBat = new int[NUMBER_ZONE];
    int[] zoneRfAbsent = new int[NUMBER_ZONE];
    int[] zoneAbsent = new int[NUMBER_ZONE];
    int[] zoneBypass = new int[NUMBER_ZONE];

    /// <summary>
    /// Source hex strings are kept after the constructor so the parameterless update methods can
    /// decode them again.
    /// </summary>
    string strZoneStat = "";
    string[] strZoneInPart = new string[NUMBER_PART];
    string strZoneBypass = "";
    string strZoneFireTrbl = "";
    string strZoneFireWarn = "";
    string strZoneFireAlarm = "";
    string strZoneRfTamp = "";
    string strZoneRfBat = "";
    string strZoneRfAbsent = "";
    string strZoneAbsent = "";
    string strZoneAlarm;
    string strPartStat;

    /// <summary>
    /// Bit numbers in the mask from GetStatusZoneExt, with the same values as Zone's constants.
    /// Zero also serves as the clear value in every flag array and as bit 0 of the mask.
    /// </summary>
    const int ZONE_NOT_OK = 0;
    const int ZONE_FIRE_TRBL = 1;
    const int ZONE_FIRE_WARN = 2;
    const int ZONE_FIRE_ALARM = 3;
    const int ZONE_RF_TAMPER = 4;
    const int ZONE_RF_BAT = 5;
    const int ZONE_RF_ABSENT = 6;
    const int ZONE_ABSENT = 7;
    const int ZONE_BYPASS = 8;
    const int ZONE_ALARM = 9;
    

    public PartZoneState()
    {
        for (int i = 0; i < NUMBER_PART; i++)
        {
            // Keys are 1-based: part index 0 reads "ZoneInPart1" and index 15 reads
            // "ZoneInPart16".
            string t = "ZoneInPart" + (i + 1).ToString();
            strZoneInPart[i] = ObjData.dict[t];
        }
        strPartStat = ObjData.dict["PartStat"];
        strZoneStat = ObjData.dict["ZoneStat"];
        strZoneAlarm = ObjData.dict["ZoneAlarm"];
        strZoneBypass = ObjData.dict["ZoneBypass"];
        strZoneFireTrbl = ObjData.dict["FireTrbl"];
        strZoneFireWarn = ObjData.dict["FireWarn"];
        strZoneFireAlarm = ObjData.dict["FireAlarm"];
        strZoneRfTamp = ObjData.dict["RfTamper"];
        strZoneRfBat = ObjData.dict["RfBat"];
        strZoneRfAbsent = ObjData.dict["RfAbsent"];
        strZoneAbsent = ObjData.dict["ZoneAbsent"];
        // This call must come after all the strings are loaded, because it decodes them.
        fillDevDataByte();
    }

    // обновить состояние разделов и зон из базы 
    public void fillDevDataByte()
    {
        // Membership is filled first, then the ten per-zone flag arrays, then the part statuses.
        // zoneStat and zoneAlarm are decoded here by FillFromStr, which uses the same bit layout
        // as fillZoneStat and fillZoneAlarm.
        FillConfigPartsFromDb();
        FillFromStr(ref zoneStat, strZoneStat, NUMBER_ZONE);
        FillFromStr(ref zoneAlarm, strZoneAlarm, NUMBER_ZONE);
        FillFromStr(ref zoneBypass, strZoneBypass, NUMBER_ZONE);
        FillFromStr(ref zoneFireTrbl, strZoneFireTrbl, NUMBER_ZONE);
        FillFromStr(ref zoneFireWarn, strZoneFireWarn, NUMBER_ZONE);
        FillFromStr(ref zoneFireAlarm, strZoneFireAlarm, NUMBER_ZONE);
        FillFromStr(ref zoneRfTamp, strZoneRfTamp, NUMBER_ZONE);
        FillFromStr(ref zoneRfBat, strZoneRfBat, NUMBER_ZONE);
        FillFromStr(ref zoneRfAbsent, strZoneRfAbsent, NUMBER_ZONE);
        FillFromStr(ref zoneAbsent, strZoneAbsent, NUMBER_ZONE);
        
        UpdPartStat();
    }

    // обновить закрепленность зон по разделам
    // сначала из таблицы в sect_data,
    // затем можно обновить из буфера (обновленная информация из нового прибора) вызовом UpdConfigPart
    void FillConfigPartsFromDb()
    {
        for (int i = 0; i < NUMBER_PART; i++)
        {
            fillConfigPart(i, strZoneInPart[i]);
        }
    }

    // обновить состояния разделов из таблицы в sect_data
    // можно обновить из буфера (обновленная информация из нового прибора) вызовом UpdPartStat
    void UpdPartStat()
    {
        fillPartStat(strPartStat);
    }

    // обновить состояния зон из таблицы в sect_data
    // можно обновить из буфера (обновленная информация из нового прибора) вызовом UpdZoneStat
    void UpdZoneStat()
    {
        fillZoneStat(strZoneStat);
    }
    // обновить состояния "взят под охрану" из таблицы в sect_data
    // можно обновить из буфера (обновленная информация из нового прибора) вызовом UpdZoneAlarm
    void UpdZoneAlarm()
    {
        fillZoneAlarm(strZoneAlarm);
    }
    // заполнить из буфера 
    public int UpdPartStat(byte[] b, int len_src)
    {
        // Each pair of hex digits in b becomes one part status, in part order, and at most 16 are
        // stored. If any character is not 0-9 or A-F, Str2Hex returns 0 and partStat is left
        // unchanged. Always returns 1. For example "0102" gives partStat[0]=1 and partStat[1]=2.
        int res = 1;
        byte[] str_bt = new byte[NUMBER_PART];
        int ret = Str.Str2Hex(ref str_bt, b, 0, len_src);
        for (int i = 0; i < ret; i++)
        {
            if (i >= NUMBER_PART)
            {
                break;
            }
            partStat[i] = str_bt[i];
        }
        return res;
    }

    // из строки
    public int fillPartStat(string s)
    {
        byte[] b = new byte[NUMBER_ZONE];
        // 32 hex characters decode to 16 bytes, one per part.
        if (s.Length > 32) 
        {
            s = s.Substring(0, 32);
        }
        int len = Str.StrToByte(ref b, s);
        return UpdPartStat(b, len);
    }

    // заполнить из буфера 
    public int UpdZoneStat(byte[] b, int len_src)
    {
        // Decoded byte j, bit i (low bit first) becomes zone j*8+i. For example "0180" decodes to
        // 0x01 and 0x80: zone 0 is set, zones 1-14 are cleared and zone 15 is set. Zones past the
        // decoded bytes keep their old values. Always returns 1.
        int res = 1;
        byte[] str_bt = new byte[NUMBER_ZONE];
        int ret = Str.Str2Hex(ref str_bt, b, 0, len_src);
        for (int j = 0; j < ret; j++)
        {
            int v = str_bt[j];
            for (int i = 0; i < 8; i++)
            {
                int k = 0;
                k = j * 8 + i;
                if (k >= NUMBER_ZONE)
                {
                    break;
                }
                if ((v & (1 << i)) != 0)
                {
                    zoneStat[k] = 1;
                }
                else
                {
                    zoneStat[k] = ZONE_NOT_OK;
                }
            }
        }
        return res;
    }

    /// <summary>
    /// Generic form of the zone-bit decoding, writing into dst for up to max entries. The string is
    /// cut to max/8*2 characters; for max 64 that is 16. An empty string, or one with a bad hex
    /// digit, decodes to zero bytes and leaves dst untouched.
    /// </summary>
    public void FillFromStr(ref int[] dst, string s, int max)
    {
        int k;
        // Sized at four bytes per character, so there is room for multi-byte UTF-8 input before
        // the cut.
        byte[] srcbt = new byte[s.Length * 4];
        byte[] str_bt = new byte[s.Length];
        int max_s = max / 8 * 2;
        if (s.Length > max_s)
        {
            s = s.Substring(0, max_s);
        }
        int len = Str.StrToByte(ref srcbt, s);
        int ret = Str.Str2Hex(ref str_bt, srcbt, 0, len);
        for (int j = 0; j < ret; j++)
        {
            int v = str_bt[j];
            for (int i = 0; i < 8; i++)
            {
                k = j * 8 + i;
                if (k >= max)
                {
                    break;
                }
                if ((v & (1 << i)) != 0)
                {
                    dst[k] = 1;
                }
                else
                {
                    dst[k] = ZONE_NOT_OK;
                }
            }
        }
    }
    // из строки
    public int fillZoneStat(string s)
    {
        byte[] b = new byte[NUMBER_ZONE];
        // 16 characters give 8 bytes, which cover all 64 zones.
        if (s.Length > NUMBER_PART)
        {
            s = s.Substring(0, NUMBER_PART);
        }
        int len = Str.StrToByte(ref b, s);
        return UpdZoneStat(b, len);
    }

    // заполнить из буфера 
    public int UpdZoneAlarm(byte[] b, int len_src)
    {
        // Same decoding as UpdZoneStat, but the result goes into zoneAlarm.
        int res = 1;
        byte[] str_bt = new byte[NUMBER_ZONE];
        int ret = Str.Str2Hex(ref str_bt, b, 0, len_src);
        for (int j = 0; j < ret; j++)
        {
            int v = str_bt[j];
            for (int i = 0; i < 8; i++)
            {
                int k = 0;
                k = j * 8 + i;
                if (k >= NUMBER_ZONE)
                {
                    break;
                }
                if ((v & (1 << i)) != 0)
                {
                    zoneAlarm[k] = 1;
                }
                else
                {
                    zoneAlarm[k] = ZONE_NOT_OK;
                }
            }
        }
        return res;
    }

    // из строки
    public int fillZoneAlarm(string s)
    {
        byte[] b = new byte[NUMBER_ZONE];
        if (s.Length > NUMBER_PART)
        {
            s = s.Substring(0, NUMBER_PART);
        }
        int len = Str.StrToByte(ref b, s);
        return UpdZoneAlarm(b, len);
    }
    
    // закрепленность зон
    // заполнить из буфера
    public int UpdConfigPart(int part, byte[] b, int len_src)
    {
        // Only sets membership bits, so bits from earlier calls are kept: decoding "01" after "02"
        // leaves zones 0 and 1 in the part. Returns 0 if the decoded bytes reach zone 64. In that
        // case zones from earlier bytes are already marked, but partPresent is not updated. A bad
        // hex digit decodes nothing, changes nothing and returns 1.
        int res = 1;
        int part_zone_present = 0;
        byte[] str_bt = new byte[60];
        int ret = Str.Str2Hex(ref str_bt, b, 0, len_src);
        for (int j = 0; j < ret; j++)
        {
            int v = str_bt[j];
            for (int i = 0; i < 8; i++)
            {
                int k;
                k = j * 8 + i;
                if (k >= NUMBER_ZONE)
                {
                    return 0;
                }
                if ((v & (1 << i)) != 0)
                {
                    zonePresentInPart[part, k] = 1;
                }
            }
            // A part counts as present when any decoded byte is nonzero, meaning at least one zone
            // is assigned to it.
            if (v != 0)
            {
                part_zone_present = 1;
            }
        }
        if (part_zone_present != 0)
        {
            partPresent[part] = 1;
        }
        return res;
    }
    // из строки
    public void fillConfigPart(int part, string s)
    { 
        // The 16-character cut keeps decoding within 8 bytes, so UpdConfigPart's 0 result cannot
        // occur from here; its return value is discarded.
        byte[] b = new byte[NUMBER_ZONE];
        if (s.Length > NUMBER_PART)
        {
            s = s.Substring(0, NUMBER_PART);
        }
        int len = Str.StrToByte(ref b, s);
        UpdConfigPart(part, b, len);
    }

    // статус 
    // "в норме", "нарушена", "тревога"
    public int GetStatusZone(int zone)
    {
        // An alarm flag takes priority over a violation flag. The result is an indZoneStatRev
        // value: 2, 1 or 0.
        int stat = 0;
        if (zoneAlarm[zone] != ZONE_NOT_OK)
        {
            stat = (int)Zone.indZoneStatRev.zoneRevAlarm;
        }
        else if (zoneStat[zone] != ZONE_NOT_OK)
        {
            stat = (int)Zone.indZoneStatRev.zoneRevViol;
        }
        else
        {
            stat = (int)Zone.indZoneStatRev.zoneRevReady;
        }
        return stat;
    }
    public int GetStatusPart(int part)
    {
        return partStat[part];
    }
    /// <summary>
    /// Each set flag array contributes the bit at its constant's position. For example, zoneStat=1
    /// together with zoneBypass=1 gives bits 0 and 8, so 0x101 = 257.
    /// </summary>
    public int GetStatusZoneExt(int zone)
    {
        int stat = 0;
        if (zoneStat[zone] != ZONE_NOT_OK)
        {
            stat |= (1 << ZONE_NOT_OK);
        }
        if (zoneFireTrbl[zone] != ZONE_NOT_OK)
        {
            stat |= (1 << ZONE_FIRE_TRBL);
        }
        if (zoneFireWarn[zone] != ZONE_NOT_OK)
        {
            stat |= (1 << ZONE_FIRE_WARN);
        }
        if (zoneFireAlarm[zone] != ZONE_NOT_OK)
        {
            stat |= (1 << ZONE_FIRE_ALARM);
        }
        if (zoneRfTamp[zone] != ZONE_NOT_OK)
        {
            stat |= (1 << ZONE_RF_TAMPER);
        }
        if (zoneRfBat[zone] != ZONE_NOT_OK)
        {
            stat |= (1 << ZONE_RF_BAT);
        }
        if (zoneRfAbsent[zone] != ZONE_NOT_OK)
        {
            stat |= (1 << ZONE_RF_ABSENT);
        }
        if (zoneAbsent[zone] != ZONE_NOT_OK)
        {
            stat |= (1 << ZONE_ABSENT);
        }
        if (zoneBypass[zone] != ZONE_NOT_OK)
        {
            stat |= (1 << ZONE_BYPASS);
        }
        if (zoneAlarm[zone] != ZONE_NOT_OK)
        {
            stat |= (1 << ZONE_ALARM);
        }
        return stat;
    }

    // создать список зон из состояния зон и закрепленности в разделах
    public List<Zone> GetZones(int part)
    {
        // Zones are passed to Zone by their 0-based index, in ascending order, and only when they
        // are assigned to the given part.
        List<Zone> list = new List<Zone>();
        for (int i = 0; i < NUMBER_ZONE; i++)
        {
            if (zonePresentInPart[part, i] != 0)
            {
                Zone zone = new Zone(i, GetStatusZone(i),GetStatusZoneExt(i));
                list.Add(zone);
            }
        }
        return list;
    }

    // создать список объектов состояния разделов и зон
    public List<Part> GetParts()
    {
        List<Part> list = new List<Part>();
        for (int i = 0; i < NUMBER_PART; i++)
        {
            if (partPresent[i] != 0)
            {
                Part part = new Part(i, GetStatusPart(i), GetZones(i));
                list.Add(part);
            }
        }
        return list;
    }
    /// <summary>
    /// Flattens the parts into display rows: each part row is followed directly by the rows for its
    /// zones.
    /// </summary>
    public List<PartZoneItem> getListPartZone()
    {
        List<PartZoneItem> list = new List<PartZoneItem>();
        List<Part> plist = GetParts();
        int n = plist.Count;
        for (int j = 0; j < n; j++)
        {
            Part p = plist[j];
            // The leading 1 marks a part row; zone rows pass 0.
            PartZoneItem pi = new PartZoneItem(1,p.number,"part",p.statPart,p.strStat,"part");
            list.Add(pi);
            int m = p.listZones.Count;
            for (int i = 0; i < m; i++)
            {
                Zone z = p.listZones[i];
                // Zone rows use indStatus and extStrStat, both derived from the extended mask,
                // rather than status or strStat.
                PartZoneItem zi = new PartZoneItem(0,z.number, "zone", z.indStatus, z.extStrStat, "zone");
                list.Add(zi);
            }            
        }
        return list;
    }
}
