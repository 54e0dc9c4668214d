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
    }

    [Fact]
    public void ReplyWithoutHeaderIsRefused()
    {
        Assert.Equal("返回不正确：没有包头", Recv("AA0300460147"));
    }

    [Fact]
    public void ReplySplitOverTwoCallsIsJoined()
    {
        Assert.Equal("", Recv("50030046"));
        Assert.Equal("OK-F", Recv("0147"));
    }
}
