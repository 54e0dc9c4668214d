using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BX_struct_space;
using MultDigltal_Dll_Space;
using MultDigltal_Dll_Space.MultChDigital;
using Xunit;

/// <summary>
/// The command frames: c0, length low byte first, command, data, then the low byte of the sum of
/// command and data.
/// </summary>
public class FrameTests
{
    readonly MultDigltal_Dll dll = new MultDigltal_Dll();

    static readonly List<_stuPulseCurve> Curves = new List<_stuPulseCurve>
    {
        DeviceTests.Curve("Light1", 10, 5, 30, 2.5), DeviceTests.Curve("TG0", 12, 20)
    };

    [Fact]
    public void CommandFramesCarryLengthDataAndCheck()
    {
        Assert.Equal("c0" + "0500" + "54" + "05" + "01" + "01" + "5B",
            dll.SetTriggerMode(new List<int> { 0, 2 }, eTriggerMode.电平触发, EPloarMode.负逻辑));
        Assert.Equal("c0" + "0300" + "45" + "02" + "47", dll.LianDong_MultChChange(eRunMode.Camera));
        Assert.Equal("c0" + "0500" + "44" + "01" + "03" + "07" + "4F",
            dll.ReadParmfromFlash(eRunMode.Led, 3, "07", eDeviceType.EDEVICETYPE_DUAL));
        Assert.Equal("c0" + "0200" + "42" + "42", dll.ReadSystemParm());
        Assert.Equal("c0" + "0300" + "50" + "01" + "51", dll.SoftTrigEnable(true));
        Assert.Equal("c0" + "0300" + "4B" + "00" + "4B", dll.setAutoFeedBackEnable(false));
    }

    [Fact]
    public void ChannelListsBecomeBitMasks()
    {
        // The lamp mask is 16 bits, low byte first; the mapping mask is one byte.
        Assert.Equal("c0" + "0400" + "4F" + "01" + "02" + "52", dll.LightsLightAll(new List<int> { 0, 9 }));
        Assert.Equal("c0" + "0300" + "53" + "82" + "D5", dll.softwareChannelMapping(new List<int> { 1, 7 }));
        // The switch word is 16 bits too (channels 0 and 9 on).
        List<bool> switches = Enumerable.Range(0, 10).Select(i => i % 9 == 0).ToList();
        Assert.Equal("c0" + "0400" + "56" + "01" + "02" + "59", new Class_MultChDigital().SetSwitch("c0", "V", switches));
    }

    [Fact]
    public void BrightnessCheckByteKeepsTheLowByteOfTheSum()
    {
        string frame = dll.setBright(Enumerable.Repeat(200, 16).ToList());
        Assert.Equal("c0" + "1200" + "47" + string.Concat(Enumerable.Repeat("c8", 16)) + "C7", frame);
    }

    [Fact]
    public void CurvesBecomeDelayAndMaskRecords()
    {
        string trig = "";
        List<string> listD = new List<string>(), listMaskD = new List<string>();
        List<string> listT = new List<string>(), listMaskT = new List<string>();
        dll.ReadExcel(dll.getCurve(Curves, eDeviceType.EDEVICETYPE_DUAL), ref trig, ref listD, ref listMaskD, ref listT, ref listMaskT);

        // Edges at 10, 12, 15, 30, 32 and 32.5 in steps of 0.5: the first delay is the count, each
        // later one the gap less one. Light1 is bit 2, TG0 bit 1.
        Assert.Equal("0", trig);
        Assert.Equal(new[] { "1400", "0300", "0500", "1D00", "0300", "0000", "0000" }, listD);
        Assert.Equal(new[] { "0400", "0200", "0400", "0400", "0200", "0400", "0000" }, listMaskD);
        Assert.Empty(listT);
        Assert.Empty(listMaskT);

        // getCurve2's start cells also hold the group and the shown delay and width.
        List<string> listD2 = new List<string>(), listMaskD2 = new List<string>();
        dll.ReadExcel(dll.getCurve2(Curves, eDeviceType.EDEVICETYPE_DUAL), ref trig, ref listD2, ref listMaskD2, ref listT, ref listMaskT);
        Assert.Equal(listD, listD2);
        Assert.Equal(listMaskD, listMaskD2);
    }

    [Fact]
    public void TableWithoutTimeStepUsesHalfAndNamesTheTriggerChannel()
    {
        List<List<string>> table = new List<List<string>>
        {
            new List<string> { "Group" },
            new List<string> { "Trig3", "", "" }, new List<string> { "Trig3", "", "" },
            new List<string> { "Light0", "1", "2" }, new List<string> { "Light0", "1G0", "0G0" },
        };
        string trig = "";
        List<string> listD = new List<string>(), listMaskD = new List<string>();
        List<string> listT = null, listMaskT = null;
        dll.ReadExcel(table, ref trig, ref listD, ref listMaskD, ref listT, ref listMaskT);

        Assert.Equal("3", trig);
        Assert.Equal(new[] { "0200", "0100", "0000" }, listD);
        Assert.Equal(new[] { "0100", "0100", "0000" }, listMaskD);
    }

    [Fact]
    public void TimingFrameMasksTheRecordsWithItsKeyAndLength()
    {
        string trig = "";
        List<string> listD = new List<string>(), listMaskD = new List<string>();
        List<string> listT = null, listMaskT = null;
        dll.ReadExcel(dll.getCurve(Curves, eDeviceType.EDEVICETYPE_DUAL), ref trig, ref listD, ref listMaskD, ref listT, ref listMaskT);

        string frame = dll.MultChParm(Curves, eDeviceType.EDEVICETYPE_DUAL);
        byte[] b = Enumerable.Range(0, frame.Length / 2)
            .Select(i => byte.Parse(frame.Substring(i * 2, 2), NumberStyles.HexNumber)).ToArray();

        // c0, length, "M", key bytes B and A, the trigger channel, 4 bytes a record, check byte.
        int length = b[1] | b[2] << 8;
        Assert.Equal(new byte[] { 0xC0, 0x4D }, new[] { b[0], b[3] });
        Assert.Equal(b.Length - 3, length);
        Assert.Equal(b.Skip(3).Take(length - 1).Sum(x => x) & 0xFF, b[b.Length - 1]);
        Assert.Equal(0, b[6] ^ b[4] ^ (length & 0xFF));

        // Record n is masked with (key + n) and (length + n), low byte first.
        int key = b[5] << 8 | b[4];
        for (int n = 1; n <= listD.Count; n++)
        {
            int pad = ((key + n) & 0xFFFF) ^ (length + n);
            int at = 7 + (n - 1) * 4;
            Assert.Equal(LowByteFirst(listD[n - 1]), (b[at] | b[at + 1] << 8) ^ pad);
            Assert.Equal(LowByteFirst(listMaskD[n - 1]), (b[at + 2] | b[at + 3] << 8) ^ pad);
        }
    }

    static int LowByteFirst(string hex)
    {
        return int.Parse(hex.Substring(2, 2) + hex.Substring(0, 2), NumberStyles.HexNumber);
    }
}
