using System.Collections.Generic;
using System.Linq;
using BX_struct_space;
using MultDigltal_Dll_Space;
using Xunit;

/// <summary>
/// The reply parser that getRecvInfo picks: 50, length low byte first, command, payload, status,
/// check byte. SaveParmInFlash makes it wait for "F" (46).
/// </summary>
public class ReplyTests
{
    readonly MultDigltal_Dll dll = new MultDigltal_Dll();

    public ReplyTests()
    {
        dll.SaveParmInFlash();
    }

    string Recv(string strRecv)
    {
        object ob = null;
        dll.getRecvInfo(strRecv, ref ob);
        return (string)ob;
    }

    [Fact]
    public void ReplyReportsItsStatusAndCheck()
    {
        Assert.Equal("OK-F", Recv("500300460147"));
        Assert.Equal("Error-F", Recv("500300460046"));
        Assert.Equal("返回不正确 校验错误", Recv("500300460148"));
        // The spoiled frame, or one whose length is zero, is dropped: the next reply is read.
        Assert.Equal("OK-F", Recv("500300460147"));
        Assert.Equal("返回不正确 校验错误", Recv("500000" + "5003004601"));
        Assert.Equal("OK-F", Recv("47"));
    }

    [Fact]
    public void ReplyWithoutHeaderIsRefused()
    {
        Assert.Equal("返回不正确：没有包头", Recv("AA0300460147"));
    }

    [Fact]
    public void ReplyIsReadFromItsOwnFrame()
    {
        // Brightness and system replies followed by the start of the next reply.
        dll.ReadLight();
        Assert.Equal("OK-A", Recv("50060041" + "0A141E" + "017E" + "5003"));
        dll.ReadSystemParm();
        Assert.Equal("OK-B", Recv("50090042" + "010500010102" + "014D" + "5003"));

        // A flash reply after a stray byte. Its key's low byte equals its length's (08), so run
        // mode 1, camera mode 1 and trigger channel 2 go unmasked.
        dll.ReadParmfromFlash(eRunMode.Led, 0, "00", eDeviceType.EDEVICETYPE_DUAL);
        Assert.Equal("OK-D", Recv("AA" + "50080044" + "0800" + "010102" + "0151"));
        eRunMode runMode = eRunMode.None;
        int nLedORCamera = 0;
        string strCh_Trig = "";
        List<_stuPulseCurve> read = new List<_stuPulseCurve>();
        dll.setbConnectTCPIP(true);
        dll.GetFlashParm(ref runMode, ref nLedORCamera, ref strCh_Trig, ref read);
        Assert.Equal(new object[] { eRunMode.RM_fix, 1, "02", "Trig2" }, new object[] { runMode, nLedORCamera, strCh_Trig, read.Single().strName });
    }

    [Fact]
    public void ReplySplitOverTwoCallsIsJoined()
    {
        Assert.Equal("", Recv("50030046"));
        Assert.Equal("OK-F", Recv("0147"));
    }
}
