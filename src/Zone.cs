/*
 * Holds one zone's number, summary status and extended flag mask, and derives display text from
 * them. The constructor expects the status from PartZoneState.GetStatusZone and the mask from
 * GetStatusZoneExt. From these it sets strStat, extStrStat and indStatus. Text comes from
 * arrStrStat, indexed by indZoneStat, whose positions 0-9 match the mask bit numbers.
 * GetStrStatusZone2 lists every set flag, while GetStrStatusZone3 picks one leading condition.
 */
using System.Drawing;
using System.Text;

[System.Serializable]
class Zone
{
    public int number;  // это "1-128" для конфигурации, "индексный номер зоны" полученный от прибора 
    public int status;  // 0 - в норме , 1 - нарушена, 2 - тревога
    public string strStat;
    public int extStat;  // это маска:  0 - не тревожное состояние, >0 - битовая маска 
                         // бит Zone.ZONE_NOT_OK = 0 - зона  пока не зарегистрирована (неисправен шлейф/выносной модуль ) 
                         // бит Zone.ZONE_FIRE_TRBL = 1 - авария пожарной зоны
                         // бит Zone.ZONE_FIRE_WARN = 2 - внимание пожарной зоны
                         // бит Zone.ZONE_FIRE_ALARM = 3 - тревога пожарной зоны
                         // бит Zone.ZONE_RF_TAMPER = 4 - тампер 
                         // бит Zone.ZONE_RF_BAT = 5 - батарея
                         // бит Zone.ZONE_RF_ABSENT = 6 - Потеря связи 
                         // бит Zone.ZONE_ABSENT = 7 - зона не зарегистрирована 
                         // бит Zone.ZONE_BYPASS = 8 - обход 
                         // бит Zone.ZONE_ALARM = 9 - тревога 
    public string extStrStat;
    // для совместимости с уже реализованными формами
    public int indStatus; // 0 - в норме, 1- нарушена, 2 - тревога, 3 - обход
    public Color zoneColor;

    
    /// <summary>
    /// ZONE_OK is compared with the whole mask (no flags), while ZONE_NOT_OK is used as a bit
    /// number, where 1 &lt;&lt; 0 = 1 is the violation bit.
    /// </summary>
    const int ZONE_OK = 0;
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

    // индексы в arrStrStat
    public enum indZoneStat
    {
        zoneViol = 0,
        zoneFireTrbl = 1,
        zoneFireWarn = 2,
        zoneFireAlarm = 3,
        zoneRfTamp = 4,
        zoneRfBat = 5,
        zoneRfAbs = 6,
        zoneAbsent = 7,
        zoneBypass = 8,
        zoneAlarm = 9,
        zoneReady = 10
    }

    // 0 - в норме, 1- нарушена, 2 - тревога, 3 - обход
    public enum indZoneStatRev
    {
        zoneRevReady = 0,
        zoneRevViol = 1,
        zoneRevAlarm = 2,
        zoneRevBypass = 3
    }

    /// <summary>
    /// The order must follow indZoneStat: positions 0-9 line up with the mask bits and position 10
    /// is the text for a zero mask.
    /// </summary>
    string[] arrStrStat = { "нарушена", "неиспр.шлейфа", "внимание", "пожарная тревога", "тампер", "батарея",
        "нет связи", "потеря зоны", "обход", "тревога", "в норме", "", "-"};
    public Zone(int n, int s, int _extStat)
    {
        number = n;
        status = s;
        extStat = _extStat;
        strStat = GetStrStatusZone(s);
        extStrStat = GetStrStatusZone2(extStat);
        indStatus = GetIndStatusZone(extStat);
    }
    /// <summary>
    /// Values 3 and above are mapped to 0, so they get the same text as status 0.
    /// </summary>
    public string GetStrStatusZone(int p)
    {
        string[] zoneToStrStat = { "в норме", "нарушена", "тревога", "-" };
        if (p >= 3)
        {
            p = 0;
        }
        return zoneToStrStat[p];
    }
    /// <summary>
    /// A zero mask gives only the ready text. Otherwise each set flag adds one CRLF-separated line
    /// in a fixed order: fire alarm, alarm, bypass, absent, RF absent, tamper, battery, fire
    /// trouble, fire warning. For example, alarm plus tamper (0x210) gives two lines.
    /// </summary>
    public string GetStrStatusZone2(int stat)
    {
        StringBuilder sb = new StringBuilder();
        if (stat == ZONE_OK)
        {
            sb.Append(arrStrStat[(int)indZoneStat.zoneReady]);
            return sb.ToString();
        }

        if ((stat & (1 << ZONE_FIRE_ALARM)) != 0)
        {
            if (sb.Length != 0)
            {
                sb.Append("\r\n");
            }
            sb.Append(arrStrStat[(int)indZoneStat.zoneFireAlarm]);
        }
        if ((stat & (1 << ZONE_ALARM)) != 0)
        {
            if (sb.Length != 0)
            {
                sb.Append("\r\n");
            }
            sb.Append(arrStrStat[(int)indZoneStat.zoneAlarm]);
        }
        if ((stat & (1 << ZONE_BYPASS)) != 0)
        {
            if (sb.Length != 0)
            {
                sb.Append("\r\n");
            }
            sb.Append(arrStrStat[(int)indZoneStat.zoneBypass]);
        }
        if ((stat & (1 << ZONE_ABSENT)) != 0)
        {
            if (sb.Length != 0)
            {
                sb.Append("\r\n");
            }
            sb.Append(arrStrStat[(int)indZoneStat.zoneAbsent]);
        }
        if ((stat & (1 << ZONE_RF_ABSENT)) != 0)
        {
            if (sb.Length != 0)
            {
                sb.Append("\r\n");
            }
            sb.Append(arrStrStat[(int)indZoneStat.zoneRfAbs]);
        }
        if ((stat & (1 << ZONE_RF_TAMPER)) != 0)
        {
            if (sb.Length != 0)
            {
                sb.Append("\r\n");
            }
            sb.Append(arrStrStat[(int)indZoneStat.zoneRfTamp]);
        }
        if ((stat & (1 << ZONE_RF_BAT)) != 0)
        {
            if (sb.Length != 0)
            {
                sb.Append("\r\n");
            }
            sb.Append(arrStrStat[(int)indZoneStat.zoneRfBat]);
        }
        if ((stat & (1 << ZONE_FIRE_TRBL)) != 0)
        {
            if (sb.Length != 0)
            {
                sb.Append("\r\n");
            }
            sb.Append(arrStrStat[(int)indZoneStat.zoneFireTrbl]);
        }
        if ((stat & (1 << ZONE_FIRE_WARN)) != 0)
        {
            if (sb.Length != 0)
            {
                sb.Append("\r\n");
            }
            sb.Append(arrStrStat[(int)indZoneStat.zoneFireWarn]);
        }
        // The violation text appears only when bit 0 is the sole bit, so mask 0x101 yields just
        // the bypass line.
        if (stat == (1 << ZONE_NOT_OK))
        {
            if (sb.Length != 0)
            {
                sb.Append("\r\n");
            }
            sb.Append(arrStrStat[(int)indZoneStat.zoneViol]);
        }

        return sb.ToString();
    }
    /// <summary>
    /// Picks one leading condition by priority. The two alarm cases add at most one of absent,
    /// tamper or RF absent. Tamper and battery are shown only when no earlier case matched. Bypass
    /// is appended in every case. Mask 257 (bit 0 plus bypass) matches none of the earlier branches
    /// and gives only the bypass text.
    /// </summary>
    public string GetStrStatusZone3(int stat)
    {
        StringBuilder sb = new StringBuilder();
        if (stat == ZONE_OK)
        {
            sb.Append(arrStrStat[(int)indZoneStat.zoneReady]);
        }
        else if (stat == (1 << ZONE_NOT_OK))
        {
            sb.Append(arrStrStat[(int)indZoneStat.zoneViol]);
        }
        else if ((stat & (1 << ZONE_FIRE_ALARM)) != 0)
        {
            sb.Append(arrStrStat[(int)indZoneStat.zoneFireAlarm]);
            if ((stat & (1 << ZONE_ABSENT)) != 0)
            {
                sb.Append("\r\n");
                sb.Append(arrStrStat[(int)indZoneStat.zoneAbsent]);
            }
            else if ((stat & (1 << ZONE_RF_TAMPER)) != 0)
            {
                sb.Append("\r\n");
                sb.Append(arrStrStat[(int)indZoneStat.zoneRfTamp]);
            }
            else if ((stat & (1 << ZONE_RF_ABSENT)) != 0)
            {
                sb.Append("\r\n");
                sb.Append(arrStrStat[(int)indZoneStat.zoneRfAbs]);
            }
        }
        else if ((stat & (1 << ZONE_ALARM)) != 0)
        {
            sb.Append(arrStrStat[(int)indZoneStat.zoneAlarm]);
            if ((stat & (1 << ZONE_ABSENT)) != 0)
            {
                sb.Append("\r\n");
                sb.Append(arrStrStat[(int)indZoneStat.zoneAbsent]);
            }
            else if ((stat & (1 << ZONE_RF_TAMPER)) != 0)
            {
                sb.Append("\r\n");
                sb.Append(arrStrStat[(int)indZoneStat.zoneRfTamp]);
            }
            else if ((stat & (1 << ZONE_RF_ABSENT)) != 0)
            {
                sb.Append("\r\n");
                sb.Append(arrStrStat[(int)indZoneStat.zoneRfAbs]);
            }
        }
        else if ((stat & (1 << ZONE_ABSENT)) != 0)
        {
            sb.Append(arrStrStat[(int)indZoneStat.zoneAbsent]);
        }
        else if ((stat & (1 << ZONE_FIRE_TRBL)) != 0)
        {
            sb.Append(arrStrStat[(int)indZoneStat.zoneFireTrbl]);
        }
        else if ((stat & (1 << ZONE_FIRE_WARN)) != 0)
        {
            sb.Append(arrStrStat[(int)indZoneStat.zoneFireWarn]);
        }
        else if ((stat & (1 << ZONE_RF_ABSENT)) != 0)
        {
            sb.Append(arrStrStat[(int)indZoneStat.zoneRfAbs]);
        }
        else
        {
            if ((stat & (1 << ZONE_RF_TAMPER)) != 0)
            {
                if (sb.Length != 0)
                {
                    sb.Append("\r\n");
                }
                sb.Append(arrStrStat[(int)indZoneStat.zoneRfTamp]);
            }
            if ((stat & (1 << ZONE_RF_BAT)) != 0)
            {
                if (sb.Length != 0)
                {
                    sb.Append("\r\n");
                }
                sb.Append(arrStrStat[(int)indZoneStat.zoneRfBat]);
            }
        }
        if ((stat & (1 << ZONE_BYPASS)) != 0)
        {
            if (sb.Length != 0)
            {
                sb.Append("\r\n");
            }
            sb.Append(arrStrStat[(int)indZoneStat.zoneBypass]);
        }

        return sb.ToString();
    }

    /// <summary>
    /// Collapses the mask to an indZoneStatRev value. Fire alarm or alarm gives 2, and any
    /// remaining listed flag or a lone bit 0 gives 1. Bypass then overrides every case with 3:
    /// 0x300 (bypass plus alarm) yields 3, while 0x204 yields 2.
    /// </summary>
    private int GetIndStatusZone(int stat)
    {
        int zs;
        zs = 0;
        if (stat == ZONE_OK)  // все "хорошо"
        {
            zs = (int)indZoneStatRev.zoneRevReady;
        }
        else if ((stat & (1 << ZONE_FIRE_ALARM)) != 0)
        {
            zs = (int)indZoneStatRev.zoneRevAlarm;
        }
        else if ((stat & (1 << ZONE_ALARM)) != 0)
        {
            zs = (int)indZoneStatRev.zoneRevAlarm;
        }
        else if ((stat & (1 << ZONE_ABSENT)) != 0)
        {
            zs = (int)indZoneStatRev.zoneRevViol;
        }
        else if ((stat & (1 << ZONE_RF_TAMPER)) != 0)
        {
            zs = (int)indZoneStatRev.zoneRevViol;
        }
        else if ((stat & (1 << ZONE_RF_ABSENT)) != 0)
        {
            zs = (int)indZoneStatRev.zoneRevViol;
        }
        else if ((stat & (1 << ZONE_RF_BAT)) != 0)
        {
            zs = (int)indZoneStatRev.zoneRevViol;
        }
        else if ((stat & (1 << ZONE_FIRE_TRBL)) != 0)
        {
            zs = (int)indZoneStatRev.zoneRevViol;
        }
        else if ((stat & (1 << ZONE_FIRE_WARN)) != 0)
        {
            zs = (int)indZoneStatRev.zoneRevViol;
        }
        else if (stat == (1 << ZONE_NOT_OK))
        {
            zs = (int)indZoneStatRev.zoneRevViol;
        }
        if ((stat & (1 << ZONE_BYPASS)) != 0)
        {
            zs = (int)indZoneStatRev.zoneRevBypass;
        }

        return zs;
    }
}
