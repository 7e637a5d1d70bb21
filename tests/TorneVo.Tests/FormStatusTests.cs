/*
 * Drives a real FormStatus through its UI path without a serial port. Each test builds and shows a
 * fresh form, which runs the constructor's empty update and Load's RecStat enable. The test then
 * feeds ASCII text through PortReceived or the Demo button and reads the tile texts and colours
 * back. Dispose closes the form so its static subscriptions are dropped before the next test.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using TorneVo;
using Xunit;

// ObjData, RecStat and conn hold static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class FormStatusTests : IDisposable
{
    /// <summary>
    /// A null port name opens nothing, so the timer never reads and only PortReceived supplies
    /// bytes.
    /// </summary>
    FormStatus form = new FormStatus(null);

    public FormStatusTests()
    {
        form.Show();
    }

    public void Dispose()
    {
        form.Close();
    }

    static string[] Tiles(FlowLayoutPanel panel)
    {
        return panel.Controls.Cast<Control>().Select(c => c.Text).ToArray();
    }

    void Port(string text)
    {
        byte[] b = Encoding.ASCII.GetBytes(text);
        form.PortReceived(b, b.Length);
    }

    [Fact]
    public void StartShowsEmptyState()
    {
        Assert.Equal("Нет данных", form.textInfo.Text);
        Assert.Equal(new[] { " раздел 1\r\n-", " зона 1\r\nв норме", " зона 2\r\nв норме", " зона 3\r\nв норме", " зона 4\r\nв норме" }, Tiles(form.panelPartZone));
        // Four output tiles show even with no data.
        Assert.Equal(4, form.panelOut.Controls.Count);
        Assert.Empty(form.panelRf.Controls);
    }

    [Fact]
    public void FrameFromPortFillsInfoAndTiles()
    {
        // The leading 'xx' lies outside the braces and is dropped; the frame between the braces
        // fills the window.
        Port("xx{vers=2128v12.01,dv_12v=13.8,PartStat=04,ZoneInPart1=0300000000000000,ZoneStat=0200000000000000,fout=03,sout=01,rflevel1=0040}");

        Assert.StartsWith("Версия: 2128v12.01\r\nНапряжение питания=13.8В\r\n", form.textInfo.Text);
        Assert.Equal(new[] { " раздел 1\r\nНа охране", " зона 1\r\nв норме", " зона 2\r\nнарушена" }, Tiles(form.panelPartZone));
        Assert.Equal(System.Drawing.Color.LightSalmon, form.panelPartZone.Controls[0].BackColor);
        Assert.Equal("Выход 1\r\nсирена\r\nвключен", Tiles(form.panelOut)[0]);
        Assert.Equal(new[] { "зона 2\r\n64%" }, Tiles(form.panelRf));
    }

    [Fact]
    public void DemoFillsSampleData()
    {
        form.buttonDemo.PerformClick();

        Assert.StartsWith("Версия: 8704v09.01.04\r\n", form.textInfo.Text);
        Assert.Equal(" раздел 1\r\nНа охране", Tiles(form.panelPartZone)[0]);
        Assert.Equal(" зона 2\r\nтревога", Tiles(form.panelPartZone)[2]);
        Assert.Equal(29, form.panelOut.Controls.Count);
        Assert.Equal("зона 5\r\n37%", Tiles(form.panelRf)[0]);
    }

    [Fact]
    public void PortBytesGoToConnWhileAnAnswerIsAwaited()
    {
        // While conn waits at stage 3, the whole frame goes to conn. ans turns 1 only once
        // 'OK\r\n' is complete across two chunks, and the info text stays on the empty state.
        conn.WaitAns(3);
        Port("{vers=2128v12.01}O");
        Assert.Equal(0, conn.ans);
        Port("K\r\n");
        Assert.Equal(1, conn.ans);
        Assert.Equal("Нет данных", form.textInfo.Text);
    }
}
