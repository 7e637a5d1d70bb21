/*
 * Checks how Dev.UpdDeviceData turns one frame string into ObjData: the key-value dictionary, the
 * StrInfo text, and the partition, zone, output and radio lists. The last class covers the Str
 * helpers. Tests pass inline frames and read the static ObjData afterwards, so each test starts
 * from its own frame rather than from an earlier one.
 */
using System.Linq;
using TorneVo;
using Xunit;

public class DevTests
{
    Dev dev = new Dev();

    [Fact]
    public void EntriesAreSplitCleanedAndUnknownOrMissingKeysIgnored()
    {
        dev.UpdDeviceData("PartStat=04");
        // Quotes and spaces are stripped, and CR LF, LF and comma all separate entries. A key with
        // no '=' gets an empty value, and a key Dev does not know is not stored.
        dev.UpdDeviceData("\"vers\" = \"2128 v12.01\"\r\ndv_12v=13.8\ndv_3v\n,gprsSend=5,nokey=1");

        Assert.Equal("2128v12.01", ObjData.dict["vers"]);
        Assert.Equal("13.8", ObjData.dict["dv_12v"]);
        Assert.Equal("", ObjData.dict["dv_3v"]);
        Assert.Equal("5", ObjData.dict["gprsSend"]);
        Assert.False(ObjData.dict.ContainsKey("nokey"));
        // PartStat is missing from the second frame, so the value from the first does not survive;
        // it reads back as 32 zeros.
        Assert.Equal("00000000000000000000000000000000", ObjData.dict["PartStat"]);
    }

    /// <summary>
    /// A vers of 00001234 reduces the info to 'Нет данных' despite other fields. dv_gsm1=10 shows
    /// as 49%, and an unreadable dv_gsm1 leaves its line out while GSM2 still shows. temper is read
    /// in two-character hex pairs, 0F as 15 and 7F as 127; pairs of 80 give no line, so Temp5 is
    /// followed by Temp15.
    /// </summary>
    [Theory]
    [InlineData("vers=00001234,dv_12v=13.8", "Нет данных")]
    [InlineData("vers=2128v12.01,dv_gsm1=10", "GSM1=49%\r\nGPRS")]
    [InlineData("vers=2128v12.01,dv_3v=4.1,dv_gsm1=x,dv_gsm2=10", "Напряжение батареи=4.1В\r\nGSM2=49%\r\n")]
    [InlineData("vers=2128v12.01,tcp=10011250", "GPRS отправка успешна,IP1\r\nEthernet не подключен\r\nWI-FI отправка успешна,IP1\r\nWI-FI=80%\r\n")]
    [InlineData("vers=2128v12.01,tcp=00600200", "Ethernet отправка успешна,IP2,IP3\r\nWI-FI подключен\r\n")]
    [InlineData("vers=2128v12.01,trbl=05", "Неисправность 220В\r\nНеисправность сирены\r\nGPRS")]
    [InlineData("vers=2128v12.01,temper=0F11257F0380808080808080808009",
        "Temp1 (клемма Т) = 15град\r\nTemp2 (клемма CLK) = 17град\r\nTemp3 (клемма DATA) = 37град\r\nTemp4 = 127град\r\n" +
        "Temp5 (85xx адрес 1) = 3град\r\nTemp15 (8108 адр2 клемма IN3) = 9град\r\nGPRS отпр.=0 байт")]
    public void InfoTextShowsTheFrameValues(string frame, string expected)
    {
        dev.UpdDeviceData(frame);
        Assert.Contains(expected, ObjData.StrInfo);
    }
}

public class PartZoneTests
{
    [Theory]
    [InlineData(0x00, "-")]
    [InlineData(0x41, "Тревога (снят)")]
    [InlineData(0x64, "Тревога (на охране)")]
    [InlineData(0x04, "На охране")]
    [InlineData(0x14, "Частичная охрана")]
    [InlineData(0x94, "Принудительная охрана")]
    [InlineData(0x03, "Задержка на выход")]
    [InlineData(0x09, "Задержка на вход")]
    [InlineData(0x21, "Не готов")]
    [InlineData(0x01, "Готов")]
    public void PartStatusText(int status, string expected)
    {
        // The status byte maps to an index and the index to the text; 0x00 gives '-'.
        Assert.Equal(expected, Part.GetStrStatusPart(Part.GetIndStatusPart(status)));
    }

    [Fact]
    public void ZoneListsFlagsBySeverityAndBypassWinsTheTile()
    {
        // With five bits set, the text lists four flags in severity order and leaves out
        // 'нарушена', while bypass rather than either alarm sets the tile index.
        Zone z = new Zone(0, 0, (1 << 9) | (1 << 8) | (1 << 3) | (1 << 1) | 1);
        Assert.Equal("пожарная тревога\r\nтревога\r\nобход\r\nнеиспр.шлейфа", z.extStrStat);
        Assert.Equal((int)Zone.indZoneStatRev.zoneRevBypass, z.indStatus);

        Assert.Equal("нарушена", new Zone(0, 0, 1).extStrStat);
        Assert.Equal("тампер", new Zone(0, 0, 1 | (1 << 4)).extStrStat);
        Assert.Equal((int)Zone.indZoneStatRev.zoneRevAlarm, new Zone(0, 0, 1 << 9).indStatus);
    }

    [Fact]
    public void ZonesComeFromBitsLowestFirstAndEmptyPartitionsAreLeftOut()
    {
        // Hex bytes are read byte by byte, lowest bit first. ZoneInPart1=0001 sets bit 0 of the
        // second byte, which is zone 9, and ZoneInPart3=80 sets bit 7 of the first, which is zone
        // 8. Partition 2 has no zones and gets no entry.
        new Dev().UpdDeviceData("ZoneInPart1=0001,ZoneInPart3=80,ZoneStat=0001,ZoneAlarm=80");
        Assert.Equal(new[] { " раздел 1", " зона 9", " раздел 3", " зона 8" }, ObjData.listPartZone.Select(p => p.NameZone));
        Assert.Equal(new[] { "-", "нарушена", "-", "тревога" }, ObjData.listPartZone.Select(p => p.StatZone));
    }

    [Fact]
    public void NonHexFieldLeavesTheStateAsItWas()
    {
        // Resets ObjData before the direct FillFromStr calls.
        new Dev().UpdDeviceData("");
        PartZoneState pzs = new PartZoneState();
        int[] stat = { 1, 0, 1 };
        // Lowercase 'f' counts as non-hex, as Str2Hex refusing '1a' below also shows, so the array
        // stays as it was.
        pzs.FillFromStr(ref stat, "0f", 24);
        Assert.Equal(new[] { 1, 0, 1 }, stat);
        pzs.FillFromStr(ref stat, "0G", 24);
        Assert.Equal(new[] { 1, 0, 1 }, stat);
    }
}

public class OutRfTests
{
    [Fact]
    public void OutputsListedToTheLastWithAFunctionAndAtLeastFour()
    {
        // Six fout bytes with a function only in the last give six outputs, while a single byte
        // still gives four.
        new Dev().UpdDeviceData("fout=000000000003");
        Assert.Equal(6, ObjData.listOut.Count);
        Assert.Equal("не задействован\r\nвыключен", ObjData.listOut[0].StrDescrOut);
        new Dev().UpdDeviceData("fout=03");
        Assert.Equal(4, ObjData.listOut.Count);
    }

    [Theory]
    [InlineData(0, 1, 1, "Azure")]
    [InlineData(3, 0, 0, "LightBlue")]
    [InlineData(3, 1, 0, "LightPink")]
    [InlineData(3, 1, 1, "Yellow")]
    public void OutputColours(int function, int state, int fault, string colour)
    {
        Assert.Equal(colour, new OutItem(0, function, state, fault).StatColor.Name);
    }

    [Fact]
    public void RadioZonesWithLevel0AreLeftOutAndRflevel2FillsZones33To64()
    {
        // Each hex pair is a level in percent, 0x40 as 64 and 0x31 as 49, and its position gives
        // the zone. rflevel2's second pair is zone 34 and its 32nd pair is zone 64.
        new Dev().UpdDeviceData("rflevel1=0040,rflevel2=0017000000000000000000000000000000000000000000000000000000000031");
        Assert.Equal(new[] { "зона 2 64%", "зона 34 23%", "зона 64 49%" }, ObjData.listRf.Select(r => r.NameRf + " " + r.StrLevel));
    }
}

public class StrTests
{
    [Fact]
    public void HexDecodingAndDumps()
    {
        byte[] dst = new byte[4];
        // Str2Hex returns the number of bytes written, one per two digits, and accepts uppercase
        // digits only.
        Assert.Equal(2, Str.Str2Hex(ref dst, new byte[] { (byte)'1', (byte)'A', (byte)'F', (byte)'0' }, 0, 4));
        Assert.Equal(new byte[] { 0x1A, 0xF0 }, dst.Take(2));
        Assert.Equal(0, Str.Str2Hex(ref dst, new byte[] { (byte)'1', (byte)'a' }, 0, 2));

        // Printable bytes appear as themselves and others as two hex digits.
        Assert.Equal("A 01  FF ~", Str.ByteToStrD(new byte[] { (byte)'A', 0x01, 0xFF, (byte)'~' }, 4));
        Assert.Equal(" 0x1F  0xA0 ", Str.ByteToStrHex(new byte[] { 0x1F, 0xA0 }, 2));
        Assert.Equal("read1F\r", Str.strdump_read(0x1F));
    }
}
