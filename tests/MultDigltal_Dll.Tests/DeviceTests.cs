/*
 * Runs the library end to end against stubs/device.py, a Python script acting as the controller,
 * which the fixture starts once per test class on a loopback TCP port and a pseudo-terminal path.
 * Each test gets a fresh MultDigltal_Dll whose three handlers push every result into one blocking
 * queue; Send takes from that queue and skips partial results. The tests cover replies over both
 * links, brightness and system-parameter read-back, curves written and read from flash, a frame
 * with a spoiled check byte, and the log file. Parallel runs are off because the links and the log
 * are shared by the whole library.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using BX_struct_space;
using MultDigltal_Dll_Space;
using Xunit;

// The serial settings, the serial link and the log file are shared by the whole library.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the controller stand-in, stubs/device.py, on 127.0.0.1 and a pseudo-terminal of its own.
/// </summary>
public sealed class DeviceFixture : IDisposable
{
    public readonly int Port;
    public readonly string PtyPath;
    readonly Process process;

    public DeviceFixture()
    {
        // Binding port 0 lets the system choose a free port; the listener is stopped so the script
        // can bind that number itself.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        // Naming the terminal path after the port keeps it distinct from a path made with a
        // different port.
        PtyPath = Path.Combine(Path.GetTempPath(), "device-tty-" + Port);

        string dir = AppDomain.CurrentDomain.BaseDirectory;
        // Climbs parent directories from the test binaries until it finds the stubs folder.
        while (!File.Exists(Path.Combine(dir, "stubs", "device.py")))
        {
            dir = Path.GetDirectoryName(dir.TrimEnd('/'));
        }
        process = Process.Start(new ProcessStartInfo("python3",
            string.Format("\"{0}\" --port {1} --pty \"{2}\"", Path.Combine(dir, "stubs", "device.py"), Port, PtyPath))
        {
            UseShellExecute = false,
            RedirectStandardOutput = true
        });
        // Blocks until the script prints its first line, so no test starts before the script
        // reports it is ready.
        Assert.Equal("device ready", process.StandardOutput.ReadLine());
    }

    public void Dispose()
    {
        // Waits for the exit before deleting the terminal path, so the file is removed after the
        // script has stopped.
        process.Kill();
        process.WaitForExit();
        File.Delete(PtyPath);
    }
}

/// <summary>
/// Each job run end to end against the stand-in, through a MultDigltal_Dll used as a caller would.
/// </summary>
public class DeviceTests : IClassFixture<DeviceFixture>, IDisposable
{
    readonly DeviceFixture device;
    /// <summary>
    /// xUnit builds a new class instance for each test, so every test starts with its own dll and
    /// an empty queue.
    /// </summary>
    readonly MultDigltal_Dll dll = new MultDigltal_Dll();
    /// <summary>
    /// Results are added on the library's receive side and taken on the test thread; the blocking
    /// collection carries them between the two.
    /// </summary>
    readonly BlockingCollection<string> results = new BlockingCollection<string>();

    public DeviceTests(DeviceFixture device)
    {
        this.device = device;
        delegateRecvInfo1 recv1 = (strRecv, strResult) => results.Add(strResult);
        DelegateRecvLight recvLight = (strRecv, strResult) => results.Add(strResult);
        DelegateRecvSystemParm recvSystemParm = (strRecv, strResult) => results.Add(strResult);
        dll.RegistEvent1(ref recv1);
        dll.RegistEvent_Light(ref recvLight);
        dll.RegistEvent_SystemParm(ref recvSystemParm);
    }

    public void Dispose()
    {
        // Closes both links whichever one the test opened; tests that already disconnected call
        // these again.
        dll.UnconnectTCP();
        dll.closeSerialPort();
    }

    /// <summary>
    /// Reads the values in delay/width pairs: Curve("Light1", 10, 5, 30, 2.5) gives the pulses (10,
    /// 5) and (30, 2.5). An odd count of values makes delayWidth[i + 1] throw.
    /// </summary>
    internal static _stuPulseCurve Curve(string name, params double[] delayWidth)
    {
        _stuPulseCurve curve = new _stuPulseCurve(0) { strName = name };
        for (int i = 0; i < delayWidth.Length; i += 2)
        {
            curve.list_stuPulse.Add(new _stuPulse { nDelay = delayWidth[i], nWidth = delayWidth[i + 1] });
        }
        return curve;
    }

    static string Describe(_stuPulseCurve curve)
    {
        // Gives "Light1 10/5 30/2.5" for the curve above, which makes sent and read curves easy to
        // compare as strings.
        return curve.strName + string.Concat(curve.list_stuPulse.Select(p => " " + p.nDelay + "/" + p.nWidth));
    }

    /// <summary>
    /// The values 0, 17, … 255 span the whole byte range, one value per channel.
    /// </summary>
    static readonly List<int> Brights = Enumerable.Range(0, 16).Select(i => i * 17).ToList();

    void Connect()
    {
        Assert.True(dll.connectTCPIP("127.0.0.1", device.Port));
    }

    /// <summary>
    /// Sends a frame and returns the handler's next result, passing over the empty results of a
    /// reply that is still arriving.
    /// </summary>
    string Send(string frame)
    {
        dll.SendData(frame);
        string result;
        // Each skipped partial result starts a new five-second wait, so a reply that arrives in
        // pieces is not cut short.
        while (results.TryTake(out result, 5000))
        {
            if (result != "" && result != "返回不正确 长度不够")
            {
                return result;
            }
        }
        // Returned when nothing comes for five seconds; tests also expect it after a disconnect.
        return "no reply";
    }

    [Fact]
    public void TcpLinkAnswersACommand()
    {
        Connect();
        Assert.Equal("OK-F", Send(dll.SaveParmInFlash()));
        // Connecting again: the first link's receive thread ends without closing the new one.
        Connect();
        // Gives the first link's receive thread time to end before the next frame is sent.
        Thread.Sleep(200);
        Assert.Equal("OK-F", Send(dll.SaveParmInFlash()));
        Assert.True(dll.UnconnectTCP());
        // After UnconnectTCP, the frame produces no result, so Send waits out its timeout.
        Assert.Equal("no reply", Send(dll.SaveParmInFlash()));
    }

    [Fact]
    public void SerialLinkSetsAndReadsBrightness()
    {
        // The "old" entry shows that UpdateSerialPort clears the list before refilling it.
        List<string> ports = new List<string> { "old" };
        dll.UpdateSerialPort(ref ports);
        Assert.DoesNotContain("old", ports);

        Assert.True(dll.openSerialPort(device.PtyPath, "115200", "1", "None", "8"));
        Assert.Equal("OK-G", Send(dll.setBright(Brights)));
        Assert.Equal("OK-A", Send(dll.ReadLight()));
        // The list read back must equal the one sent, in channel order.
        Assert.Equal(Brights, dll.GetReadLight(""));
        Assert.True(dll.closeSerialPort());
    }

    [Fact]
    public void BrightnessIsSetAndReadOverTcp()
    {
        Connect();
        Assert.Equal("OK-G", Send(dll.setBright(Brights)));
        Assert.Equal("OK-A", Send(dll.ReadLight()));
        Assert.Equal(Brights, dll.GetReadLight(""));
    }

    [Fact]
    public void SystemParametersAreReadBack()
    {
        Connect();
        Assert.Equal("OK-E", Send(dll.LianDong_MultChChange(eRunMode.Led)));
        Assert.Equal("OK-T", Send(dll.SetTriggerMode(new List<int> { 0, 2 }, eTriggerMode.电平触发, EPloarMode.正逻辑)));
        Assert.Equal("OK-O", Send(dll.LightsLightAll(new List<int> { 1, 9, 15 })));
        Assert.Equal("OK-B", Send(dll.ReadSystemParm()));

        eRunMode runMode = eRunMode.None;
        List<int> trigSwitch = new List<int>();
        eTriggerMode triggerMode = eTriggerMode.沿触发;
        EPloarMode polar = EPloarMode.负逻辑;
        List<int> lampSwitch = new List<int>();
        dll.GetSystemParm("", ref runMode, ref trigSwitch, ref triggerMode, ref polar, ref lampSwitch);

        // Read-back values use the read variants of the enums (RM_fix, TM_hard, UP), not the ones
        // used for setting. Trigger channels 0 and 2 show as 1 in an 8-entry list; lamps 1, 9 and
        // 15 show as 1 in a 16-entry list.
        Assert.Equal(eRunMode.RM_fix, runMode);
        Assert.Equal(new[] { 1, 0, 1, 0, 0, 0, 0, 0 }, trigSwitch);
        Assert.Equal(eTriggerMode.TM_hard, triggerMode);
        Assert.Equal(EPloarMode.UP, polar);
        Assert.Equal(new[] { 0, 1, 0, 0, 0, 0, 0, 0, 0, 1, 0, 0, 0, 0, 0, 1 }, lampSwitch);
    }

    [Fact]
    public void TimingIsSentAndReadBackFromFlash()
    {
        Connect();
        List<_stuPulseCurve> curves = new List<_stuPulseCurve> { Curve("Light1", 10, 5, 30, 2.5), Curve("TG0", 12, 20) };
        Assert.Equal("OK-M", Send(dll.MultChParm(curves, eDeviceType.EDEVICETYPE_DUAL)));
        Assert.Equal("OK-D", Send(dll.ReadParmfromFlash(eRunMode.Led, 0, "00", eDeviceType.EDEVICETYPE_DUAL)));

        eRunMode runMode = eRunMode.None;
        int nLedORCamera = 0;
        string strCh_Trig = "";
        List<_stuPulseCurve> read = new List<_stuPulseCurve>();
        dll.GetFlashParm(ref runMode, ref nLedORCamera, ref strCh_Trig, ref read);
        Assert.Equal("00", strCh_Trig);
        // The read list holds a Trig0 0/50 curve ahead of the two curves sent.
        Assert.Equal(new[] { "Trig0 0/50", "TG0 12/20", "Light1 10/5 30/2.5" }, read.Select(Describe));

        List<_stuPulseCurve> read2 = new List<_stuPulseCurve>();
        dll.GetFlashParm2(ref read2);
        // GetFlashParm2 must describe the same curves as GetFlashParm.
        Assert.Equal(read.Select(Describe), read2.Select(Describe));

        // Over serial, for a single device (0.1 per count), with the camera mode on.
        Assert.True(dll.UnconnectTCP());
        Assert.True(dll.openSerialPort(device.PtyPath, "115200", "1", "None", "8"));
        Assert.Equal("OK-M", Send(dll.MultChParm(new List<_stuPulseCurve> { Curve("Light0", 5, 10) }, eDeviceType.EDEVICETYPE_SINGLE)));
        Assert.Equal("OK-D", Send(dll.ReadParmfromFlash(eRunMode.Led, 1, "00", eDeviceType.EDEVICETYPE_SINGLE)));
        read = new List<_stuPulseCurve>();
        dll.GetFlashParm(ref runMode, ref nLedORCamera, ref strCh_Trig, ref read);
        // nLedORCamera echoes the 1 passed to ReadParmfromFlash.
        Assert.Equal(1, nLedORCamera);
        Assert.Equal(new[] { "Trig0 0/50", "Light0 5/10" }, read.Select(Describe));
    }

    [Fact]
    public void OtherCommandsAreAnswered()
    {
        Connect();
        // Records are four hex digits, low byte first: "1400" is a delay of 20 counts, "0100" sets
        // mask bit 0, and "0000" closes each list.
        List<string> listD = new List<string> { "1400", "0000" };
        List<string> listMaskD = new List<string> { "0100", "0000" };
        Assert.Equal("OK-F", Send(dll.SaveParmInFlash()));
        Assert.Equal("OK-S", Send(dll.softwareChannelMapping(new List<int> { 2 })));
        Assert.Equal("OK-P", Send(dll.SoftTrigEnable(false)));
        Assert.Equal("OK-M", Send(dll.MultChParm("1", listD, listMaskD)));
        Assert.Equal("OK-C", Send(dll.LianDongMode_cameraParm("1", listD, listMaskD)));
        Assert.Equal("OK-K", Send(dll.setAutoFeedBackEnable(true)));
    }

    [Fact]
    public void FrameWithSpoiledCheckIsRefused()
    {
        Connect();
        string frame = dll.SaveParmInFlash();
        // Replaces the last two hex digits, the check byte, with "00", so the frame must be
        // refused.
        Assert.Equal("Error-F", Send(frame.Substring(0, frame.Length - 2) + "00"));
    }

    [Fact]
    public void LogHoldsSentAndReceivedFrames()
    {
        Connect();
        // Logging is turned on before the frame is sent, so both the send line and the receive
        // line are written.
        dll.LogON(true);
        string frame = dll.setAutoFeedBackEnable(false);
        Assert.Equal("OK-K", Send(frame));
        dll.UnconnectTCP();

        // The log path is relative to the current directory, under log/info.txt.
        string log = File.ReadAllText(Path.Combine(Environment.CurrentDirectory, "log", "info.txt"));
        Assert.Contains("send:  " + frame, log);
        Assert.Contains("tcpIP  recv:500300", log);
    }
}
