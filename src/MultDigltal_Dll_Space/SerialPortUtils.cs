using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Threading;
using BX_struct_space;

namespace MultDigltal_Dll_Space
{
    /// <summary>
    /// 串口通讯，与BX_TCPIP相同的收发方式。
    /// 接收在后台线程上读取：Mono不会触发SerialPort.DataReceived
    /// </summary>
    static class SerialPortUtils
    {
        private static SerialPort serialPort;

        private static Thread receiveThread;

        //接受数据时引发的委托
        public static delegateRecvInfo1 delegateRecvInfo1; //普通的

        public static DelegateRecvLight delegateRecvLight; //Light

        public static DelegateRecvSystemParm delegateRecvSystemParm; //系统参数

        internal static Class_MyJudgeString cls_myJudgeString = new Class_MyJudgeString();

        /// <summary>
        /// 连接状态
        /// </summary>
        internal static bool bconnect = false;

        /// <summary>
        /// 更新串口列表
        /// </summary>
        public static void UpdateSerialPort(ref List<string> list)
        {
            list.Clear();
            list.AddRange(SerialPort.GetPortNames());
        }

        /// <summary>
        /// 打开串口并开始接收，失败返回false
        /// </summary>
        public static bool InitalSerialPort(string name, int bauValue, int dataBit, Parity checkBit, StopBits stopBit)
        {
            try
            {
                CloseSerialPort();

                serialPort = new SerialPort(name, bauValue, checkBit, dataBit, stopBit);
                // The receive thread wakes up this often to see whether the port was closed.
                serialPort.ReadTimeout = 100;
                serialPort.Open();

                //不停接收串口的消息
                receiveThread = new Thread(ReceiveThread);
                receiveThread.IsBackground = true;
                receiveThread.Start(serialPort);

                bconnect = true;
            }
            catch (Exception)
            {
                bconnect = false;
            }
            return bconnect;
        }

        /// <summary>
        /// 关闭串口
        /// </summary>
        public static bool CloseSerialPort()
        {
            try
            {
                bconnect = false;
                SerialPort port = serialPort;
                serialPort = null;
                // The receive thread ends within its read timeout. It must end before the port is
                // closed: Mono reads the port's file descriptor number, which the system may hand
                // to the next socket or port once it is closed.
                if (receiveThread != null && receiveThread != Thread.CurrentThread)
                {
                    receiveThread.Join();
                }
                receiveThread = null;
                if (port != null)
                {
                    port.Close();
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Data is hex text such as "AA 01". Returns false when the port is not open or the write
        /// fails.
        /// </summary>
        public static bool SendData(string Data)
        {
            try
            {
                byte[] bytesend = BX_TCPIP.getHexData(Data.Trim());
                serialPort.Write(bytesend, 0, bytesend.Length);
                return true;
            }
            catch
            {
                return false;
            }
        }

        //串口接收字节流
        private static void ReceiveThread(object o)
        {
            SerialPort item = o as SerialPort;
            byte[] buffer = new byte[1024];

            while (serialPort == item)
            {
                try
                {
                    int read = item.Read(buffer, 0, buffer.Length);
                    string strRecvOne = BX_TCPIP.toHex(buffer, read);

                    // strOper decides which parser and handler take the data, as in
                    // BX_TCPIP.ReceiveThread.
                    if (cls_myJudgeString.strOper == "A")
                    {
                        delegateRecvLight(strRecvOne, cls_myJudgeString.RecvRightString_Light(strRecvOne));
                    }
                    else if (cls_myJudgeString.strOper == "B")
                    {
                        delegateRecvSystemParm(strRecvOne, cls_myJudgeString.RecvRightString_SystemParm(strRecvOne));
                    }
                    else
                    {
                        delegateRecvInfo1(strRecvOne, cls_myJudgeString.RecvRightString1(strRecvOne));//普通的数据
                    }
                }
                catch (TimeoutException)
                {
                }
                catch (Exception)
                {
                    // Any other exception ends this thread.
                    return;
                }
            }
        }
    }
}
