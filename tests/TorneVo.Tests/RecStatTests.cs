/*
 * Checks how RecStat cuts frames out of chunked input. Receive enables RecStat, collects every
 * EventReceivedMes string, feeds each chunk to Rec, and unsubscribes in finally so the static
 * event drops the handler.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TorneVo;
using Xunit;

public class RecStatTests
{
    static List<string> Receive(params string[] chunks)
    {
        List<string> got = new List<string>();
        EventHandler<RecEventArgs> h = (s, e) => got.Add(e.StrRec);
        RecStat.SetFormStatusEnable();
        RecStat.EventReceivedMes += h;
        try
        {
            foreach (string chunk in chunks)
            {
                byte[] b = Encoding.ASCII.GetBytes(chunk);
                RecStat.Rec(b, b.Length);
            }
        }
        finally
        {
            RecStat.EventReceivedMes -= h;
        }
        return got;
    }

    [Fact]
    public void TwoFramesAreEachReportedOnceInOrder()
    {
        string f1 = "vers=2128v12.01,PartStat=04,ZoneInPart1=0300000000000000,ZoneStat=0100000000000000";
        string f2 = "vers=2128v12.02,PartStat=01,ZoneInPart1=0700000000000000,ZoneStat=0000000000000000";
        Assert.Equal(new[] { f1, f2 }, Receive("{" + f1 + "}", "{" + f2 + "}"));
    }

    [Fact]
    public void SplitFrameIsReportedOnceWhole()
    {
        // The trailing CR LF after the closing brace adds no frame.
        Assert.Equal(new[] { "vers=2128v12.01,PartStat=04" }, Receive("{vers=2128v1", "2.01,PartStat=04}", "\r\n"));
    }

    [Fact]
    public void BytesOutsideAFrameAreDroppedAndEmptyFramesNotReported()
    {
        // 'junk}' has no opening brace and is dropped, and '{}' reports nothing. '{b' and '=2}'
        // join into one frame.
        Assert.Equal(new[] { "a=1", "b=2" }, Receive("junk}", "{}", "x{a=1}{b", "=2}"));
    }
}
