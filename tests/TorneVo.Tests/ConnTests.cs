/*
 * Checks conn's handling of programming answers and CheckDevice's name match through conn's static
 * fields. WaitAns picks the stage, RecAnswerProg is fed byte chunks, and each test reads back the
 * fields that stage sets.
 */
using System.Text;
using TorneVo;
using Xunit;

public class ConnTests
{
    static void Answer(string text)
    {
        byte[] b = Encoding.ASCII.GetBytes(text);
        conn.RecAnswerProg(b, b.Length);
    }

    static void Answer(params byte[] b)
    {
        conn.RecAnswerProg(b, b.Length);
    }

    [Fact]
    public void Stage2TakesDeviceNameOnlyFromA36ByteReply()
    {
        conn.strDeviceFact = "";
        conn.WaitAns(2);
        // Chunks accumulate: these 25 bytes plus the next 10 make 35 and leave the name empty. The
        // 36th byte turns the 20 characters after 'ID: ' into the name.
        Answer("ID: 2128        12v12.01 ");
        Answer("0123456789");
        Assert.Equal("", conn.strDeviceFact);
        Answer("A");
        Assert.Equal("2128        12v12.01", conn.strDeviceFact);
    }

    [Fact]
    public void Stage4VersionIs21CharactersOr22WhenByte21IsADigit()
    {
        conn.WaitAns(4);
        Answer("d2128v12.01.05 build ");
        Assert.Equal("d2128v12.01.05 build ", conn.strVers);
        // '7' at byte 21 is a digit, so it joins the version; after the trailing 'OK' line, ans
        // ends at 0.
        Answer("7\r\nOK\r\n");
        Assert.Equal("d2128v12.01.05 build 7", conn.strVers);
        Assert.Equal(0, conn.ans);

        conn.WaitAns(4);
        // Here byte 21 is 'x', so the version keeps 21 characters.
        Answer("d2128v12.01.05 build x");
        Assert.Equal("d2128v12.01.05 build ", conn.strVers);
    }

    [Fact]
    public void StmReadAnswersNackAndEraseNeedsTwoAcks()
    {
        conn.WaitAns(21);
        Answer(0x1f, 0x79);
        Assert.Equal(2, conn.ans);
        Assert.Equal(2, conn.stm_len);
        Assert.Equal(0x1f, conn.stm_buf[0]);

        conn.WaitAns(22);
        // One 0x79 leaves ans at 0; the second sets it to 1.
        Answer(0x79);
        Assert.Equal(0, conn.ans);
        Answer(0x79);
        Assert.Equal(1, conn.ans);
    }
}

public class CheckDeviceTests
{
    [Theory]
    [InlineData("2128        12v12.01", "2128        12", 0)]
    [InlineData("21xx        12v12.01", "2128        12", 0)]
    [InlineData("boot        06      ", "8516        02", 0)]
    [InlineData("2128        12v12.01", "8516        02", 1)]
    public void AcceptsEqualListedBootOrUncheckedNames(string fact, string file, int dg2010)
    {
        conn.strDeviceFact = fact;
        conn.strNameDevice = file;
        conn.dg2010 = dg2010;
        try
        {
            Assert.Equal(1, CheckDevice.CheckDevAndFile());
        }
        finally
        {
            // dg2010 is static, so it is reset even when the assert fails, keeping it from
            // reaching other tests.
            conn.dg2010 = 0;
        }
    }
}
