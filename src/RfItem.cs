/*
 * Decodes per-zone radio levels from two hex strings in ObjData.dict. One string covers zones 0-31
 * and the other zones 32-63, one byte per zone. RfState fills its 64-entry array in the
 * constructor. getListRfZone turns each zone with a nonzero level into an RfItem, which carries a
 * 1-based display name and a percent text.
 */
using TorneVo;
using System.Collections.Generic;

/// <summary>
/// Состояние РК
/// </summary>
class RfItem
{
    private int ind;
    private int level;
    private string nameRf;
    private string strLevel;
    public int Ind
    {
        get { return this.ind; }
        set { this.ind = value; }
    }
    public int Level
    {
        get { return this.level; }
        set { this.level = value; }
    }
    public string NameRf
    {
        get { return this.nameRf; }
        set { this.nameRf = value; }
    }
    public string StrLevel
    {
        get { return this.strLevel; }
        set { this.strLevel = value; }
    }
    public RfItem(int _ind, int _level) 
    {
        ind = _ind;
        // The name is 1-based, so index 0 becomes "зона 1"; a level of 75 becomes the text "75%".
        nameRf = "зона " + (ind + 1).ToString();
        level = _level;
        strLevel = level.ToString() + "%";
    }
};
class RfState
{
    const int NUMBER_ZONE = 64;

    int[] rfLevel = new int[NUMBER_ZONE];
    string strRfLevel1;
    string strRfLevel2;
    
    public RfState()
    {
        strRfLevel1 = ObjData.dict["rflevel1"];
        strRfLevel2 = ObjData.dict["rflevel2"];
        FillRfState();
    }
    private void FillRfState()
    {
        FillRfState1(0, strRfLevel1);
        FillRfState1(1, strRfLevel2);
    }
    /// <summary>
    /// k selects the half: 0 fills entries 0-31 and 1 fills entries 32-63. The string is cut to 64
    /// hex characters, which is 32 bytes. All 32 bytes are copied whatever Str2Hex returns. After a
    /// bad digit, the bytes decoded before it are kept and the rest stay 0, because str_bt is
    /// freshly allocated.
    /// </summary>
    private void FillRfState1(int k, string s)
    {
        byte[] srcbt = new byte[256];
        byte[] str_bt = new byte[NUMBER_ZONE];
        if (s.Length > NUMBER_ZONE)
        {
            s = s.Substring(0, NUMBER_ZONE);
        }
        int len = Str.StrToByte(ref srcbt, s);
        Str.Str2Hex(ref str_bt, srcbt, 0, len);
        for (int i = 0; i < 32; i++)
        {
            rfLevel[i+k*32] = str_bt[i];
        }
    }
    // создать список зон 
    public  List<RfItem> getListRfZone()
    {
        List<RfItem> list = new List<RfItem>();
        for (int i = 0; i < NUMBER_ZONE; i++)
        {
            // A zero level, which includes any byte that was not decoded, leaves the zone out of
            // the list.
            if (rfLevel[i] != 0)
            {
                RfItem rf = new RfItem(i, rfLevel[i]);
                list.Add(rf);
            }
        }
        return list;
    }
}
