/*
 * Connects to the controller over TCP or a serial port, chosen by the arguments, then sets 16
 * brightness values and two pulse curves and reads both back. Each frame built by the dll goes
 * through Send, which writes it and then blocks on a shared AutoResetEvent. OnReply sets that
 * event from the receive side once a final result comes in. All three reply delegates route to
 * OnReply, so every reply kind releases the same waiting Send.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BX_struct_space;
using MultDigltal_Dll_Space;

namespace Example
{
    /// <summary>
    /// A caller of MultDigltal_Dll: Example.exe tcp HOST PORT, or Example.exe serial PORTNAME.
    /// It sets 16 brightness values and pulse curves, and reads both back from the controller.
    /// </summary>
    class Program
    {
        static MultDigltal_Dll dll = new MultDigltal_Dll();
        /// <summary>
        /// Starts unset. Each Set releases one WaitOne and then resets itself, so one final reply
        /// releases one Send.
        /// </summary>
        static AutoResetEvent replied = new AutoResetEvent(false);

        /// <summary>
        /// One method serves all three delegate types because they share the (string, string)
        /// signature. Skipping both the empty result and the other partial result keeps Send from
        /// being released before the reply is complete.
        /// </summary>
        static void OnReply(string strRecv, string strResult)
        {
            // An empty result means that the reply is still arriving.
            if (strResult == "" || strResult == "返回不正确 长度不够")
            {
                return;
            }
            Console.WriteLine("reply: " + strResult);
            replied.Set();
        }

        static void Send(string strCmd)
        {
            dll.SendData(strCmd);
            // After 3000 ms without a reply, Send only prints a message and the program goes on to
            // the next step.
            if (!replied.WaitOne(3000))
            {
                Console.WriteLine("no reply");
            }
        }

        static string Describe(List<_stuPulseCurve> list_stuCurve)
        {
            // For the curves built below, this gives "Light1 (10, 5) (30, 2.5), TG0 (12, 20)",
            // with decimals formatted by the current culture.
            return string.Join(", ", list_stuCurve.Select(c =>
                c.strName + string.Concat(c.list_stuPulse.Select(p => string.Format(" ({0}, {1})", p.nDelay, p.nWidth)))));
        }

        static int Main(string[] args)
        {
            // The same method group converts to each delegate type; locals are needed because the
            // register methods take their argument by ref.
            delegateRecvInfo1 recv1 = OnReply;
            DelegateRecvLight recvLight = OnReply;
            DelegateRecvSystemParm recvSystemParm = OnReply;
            dll.RegistEvent1(ref recv1);
            dll.RegistEvent_Light(ref recvLight);
            dll.RegistEvent_SystemParm(ref recvSystemParm);

            bool bopen;
            // int.Parse throws on a port that is not a number, before any link is tried.
            if (args.Length == 3 && args[0] == "tcp")
            {
                bopen = dll.connectTCPIP(args[1], int.Parse(args[2]));
            }
            else if (args.Length == 2 && args[0] == "serial")
            {
                // The serial settings are passed as strings.
                bopen = dll.openSerialPort(args[1], "115200", "1", "None", "8");
            }
            else
            {
                Console.WriteLine("usage: Example.exe tcp HOST PORT | Example.exe serial PORTNAME");
                // Exit codes: 2 for bad arguments, 1 when the link fails, 0 after a full run.
                return 2;
            }
            if (!bopen)
            {
                Console.WriteLine("the link was refused");
                return 1;
            }

            // Gives 0, 10, 20, … 150, one value for each of the 16 channels.
            List<int> list_nBright = Enumerable.Range(0, 16).Select(i => i * 10).ToList();
            Console.WriteLine("brightness sent: " + string.Join(" ", list_nBright));
            Send(dll.setBright(list_nBright));
            Send(dll.ReadLight());
            Console.WriteLine("brightness read: " + string.Join(" ", dll.GetReadLight("")));

            // Without the int constructor, list_stuPulse would be null in the struct and Add would
            // throw.
            _stuPulseCurve light = new _stuPulseCurve(0) { strName = "Light1" };
            light.list_stuPulse.Add(new _stuPulse { nDelay = 10, nWidth = 5 });
            // On a dual device each count is 0.5, so a width of 2.5 is 5 counts.
            light.list_stuPulse.Add(new _stuPulse { nDelay = 30, nWidth = 2.5 });
            _stuPulseCurve tg = new _stuPulseCurve(0) { strName = "TG0" };
            tg.list_stuPulse.Add(new _stuPulse { nDelay = 12, nWidth = 20 });
            List<_stuPulseCurve> list_stuCurve = new List<_stuPulseCurve> { light, tg };
            Console.WriteLine("pulses sent: " + Describe(list_stuCurve));
            Send(dll.MultChParm(list_stuCurve, eDeviceType.EDEVICETYPE_DUAL));
            Send(dll.ReadParmfromFlash(eRunMode.Led, 0, "00", eDeviceType.EDEVICETYPE_DUAL));

            eRunMode runMode = eRunMode.None;
            int nLedORCamera = 0;
            string strCh_Trig = "";
            List<_stuPulseCurve> list_stuCurveR = new List<_stuPulseCurve>();
            dll.GetFlashParm(ref runMode, ref nLedORCamera, ref strCh_Trig, ref list_stuCurveR);
            Console.WriteLine("pulses read: " + Describe(list_stuCurveR));

            // args[0] is known to be "tcp" or "serial" here, because any other value returned
            // earlier.
            if (args[0] == "tcp")
            {
                dll.UnconnectTCP();
            }
            else
            {
                dll.closeSerialPort();
            }
            return 0;
        }
    }
}
