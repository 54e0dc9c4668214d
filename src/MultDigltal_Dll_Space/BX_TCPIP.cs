    /*
     * Runs a TCP client that sends hex text as raw bytes and turns each received chunk into
     * upper-case hex text, which goes to one of three callbacks. connectTCP checks the address,
     * closes any earlier client, connects synchronously and starts a background receive thread
     * bound to that client. The thread runs the text through the Class_MyJudgeString method that
     * matches cls_myJudgeString.strOper and calls the matching delegate on the receive thread
     * itself. InfoOut_TriggerControl appends timestamped lines to a log file, which connectTCP
     * points at log\info.txt under the current directory.
     */
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Net.Sockets;
    using System.Net;
    using System.Windows.Forms;
    using System.Threading;
    using BX_struct_space;
    namespace MultDigltal_Dll_Space
    {



        /// <summary>
        /// 专用于 触发部分  控制状况文字显示
        /// </summary>
        class InfoOut_TriggerControl
        {
            /// <summary>
            /// Holds the last line to write. Every put method overwrites it and then calls
            /// WriteFile, which appends it.
            /// </summary>
            public string strInfoOut = "";
            /// <summary>
            /// False until the first WriteFile. That call creates or empties the file once per
            /// instance, and later lines are appended.
            /// </summary>
            bool isPath = false;
            internal void putoutCommInfo(string p)
            {
                if (boutputTxt)
                {
                    // The suffix adds "-" and the milliseconds, which the default date-time text
                    // leaves out.
                    strInfoOut = p + "  " + DateTime.Now.ToString() + "-" + DateTime.Now.Millisecond.ToString();
                    WriteFile(strSavePath);
                }
            }

            internal void putoutCommInfo_NoTime(string p)
            {
                if (boutputTxt)
                {
                    strInfoOut = p;
                    WriteFile(strSavePath);
                }
            }
            internal void double_ToString(string p, double d)
            {
                if (boutputTxt)
                {
                    strInfoOut = p + d.ToString() + "  " + DateTime.Now.ToString() + "-" + DateTime.Now.Millisecond.ToString();
                    WriteFile(strSavePath);

                }
            }


            internal void int_ToString(string p, int n)
            {
                if (boutputTxt)
                {
                    strInfoOut = p + n.ToString() + "  " + DateTime.Now.ToString() + "-" + DateTime.Now.Millisecond.ToString();
                    WriteFile(strSavePath);
                }
            }


            internal void list_ToString(List<string> listIn)
            {
                if (boutputTxt)
                {
                    // Needs at least three entries, or ArgumentOutOfRangeException is thrown
                    // before anything is written. Entries past the third are ignored.
                    strInfoOut = listIn[0] + "                " + listIn[1] + "                " + listIn[2] + "\r\n";
                    WriteFile(strSavePath);
                }
            }

            #region 写文件程序

            /// <summary>
            /// 写文件程序
            /// </summary>
            /// <param name="Path"></param>
            internal void WriteFile(string Path)
            {
                if (boutputTxt)
                {
                    try
                    {
                        if (!isPath)
                        {
                            // File.Create replaces any existing file, so each instance starts a
                            // fresh log on its first line.
                            System.IO.FileStream f = System.IO.File.Create(Path);

                            //文件流关闭,文件打开之后一定要记得释放资源,不然下一次访问会异常
                            f.Close();
                            f.Dispose();
                            isPath = true;

                        }
                        // Opens in append mode with UTF-8, and opening and closing for each line
                        // leaves the file free between writes.
                        System.IO.StreamWriter sw = new System.IO.StreamWriter(Path, true, System.Text.Encoding.UTF8);
                        //开始写入
                        sw.WriteLine(strInfoOut);
                        //关闭流
                        sw.Close();
                        sw.Dispose();

                    }
                    catch (Exception e)
                    {
                    }
                }
            }

            public string strSavePath = "";
            public bool boutputTxt = false;
            /// <summary>
            /// Uses the given path as the full file path and creates no directory.
            /// </summary>
            internal void InitInfoOut_TriggerControl(string SavePath, bool isout)
            {
                boutputTxt = isout;
                strSavePath = SavePath;
            }

            internal void InitInfoOut_TriggerControl(string SavePath, string fleName, bool isout)
            {
                if (!System.IO.Directory.Exists(SavePath))
                {
                    System.IO.Directory.CreateDirectory(SavePath);
                }

                boutputTxt = isout;
                // Joins the strings as they are, so fleName must start with a path separator, as
                // "\\info.txt" does in connectTCP.
                strSavePath = SavePath+fleName;
                
            }
            #endregion 

        }



        /// <summary>
        /// 套接字TCP/IP通讯
        /// </summary>
        class BX_TCPIP
        {

            /// <summary>
            /// The current connection. ReceiveThread compares its own client with this reference to
            /// tell whether it is still the active one.
            /// </summary>
            private TcpClient tcpClient;


            //接受数据时引发的委托
            public delegateRecvInfo1 delegateRecvInfo1; //普通的


            /// <summary>
            /// All three delegates run on the receive thread, so WinForms handlers must marshal to
            /// the UI thread themselves. A delegate left unset throws inside the loop, which ends
            /// the thread and the connection.
            /// </summary>
            public DelegateRecvLight delegateRecvLight; //Light

            public DelegateRecvSystemParm delegateRecvSystemParm; //系统参数

            //连接TCPIP
            internal bool connectTCP(string tbxIPIn, string tbxPortIn)
            {
                // Stores the text before it is checked, so these fields keep the last requested
                // address even when parsing fails.
                tbxIP = tbxIPIn;
                tbxPort = tbxPortIn;
                IPAddress address;
                //获得IP地址
                if (!IPAddress.TryParse(tbxIPIn, out address))
                {
                    MessageBox.Show("无效的IP地址");
                    return false;
                }
                // Parsing as ushort limits the port to 0–65535, so text such as "70000" is
                // rejected with the message box.
                ushort port;

                //获得端口
                if (!ushort.TryParse(tbxPortIn, out port))
                {
                    MessageBox.Show("无效的端口号");
                    return false;
                }
                try
                {
                    //IP地址和端口
                    tbxIP = tbxIPIn;
                    tbxPort = tbxPortIn;

                    // A previous client is closed before being replaced, connected or not.
                    if (tcpClient != null)
                    {
                        tcpClient.Close();
                        tcpClient = null;
                    }

                    IPEndPoint point = new IPEndPoint(address, port);

                    // Connect blocks the calling thread until it succeeds or fails. On failure the
                    // catch returns false, and the old client is already closed.
                    tcpClient = new TcpClient();
                    //同步连接,等待完成
                    tcpClient.Connect(point);


                    //不停接收服务器的消息

                    Thread thread = new Thread(ReceiveThread);
                    thread.Priority = ThreadPriority.Highest;
                    thread.IsBackground = true;
                    // The client is passed as the thread argument so the thread keeps its own
                    // reference after tcpClient is replaced.
                    thread.Start(tcpClient);

                    bconnrect = true;

                    //输出对话信息
                    string strLogFilePath = string.Format("{0}\\log", System.Environment.CurrentDirectory);
                    // Every successful connect turns file logging on, overriding an earlier
                    // SetLogON(false).
                    info.InitInfoOut_TriggerControl(strLogFilePath, "\\info.txt", true);

                }
                catch (Exception ex)
                {
                    return false;
                }
                return true;
            }

            //TCPIP接收字节流，客户端
            private void ReceiveThread(object o)
            {

                TcpClient item = o as TcpClient;
                // One read takes at most 1024 bytes, so a longer message reaches the callbacks in
                // pieces.
                byte[] buffer = new byte[1024];
                StringBuilder sb = new StringBuilder(); //用于存储数据

                while (true)
                {
                    try
                    {
                        //将网络流作为输入流
                        NetworkStream stream = item.GetStream();
                        //从网络流中读取数据到缓冲区buffer中
                        int read = stream.Read(buffer, 0, buffer.Length);
                        // Zero bytes read means the peer closed the connection.
                        if (read == 0)
                        {
                            //下线,退出和这个客户端通信的子线程
                            if (item == tcpClient)
                            {
                                UnConnect();
                            }
                            return;
                        }
                        //读取到了字节
                        string strTemp = toHex(buffer, read);
                        // Every branch below clears sb, so no text carries over from one read to
                        // the next and each chunk is judged alone.
                        sb.Append(strTemp);


                        info.putoutCommInfo("tcpIP  recv:" + sb.ToString());

                        // strOper is read for each chunk, so changing it on cls_myJudgeString
                        // switches the handler from the next read on.
                        if (cls_myJudgeString.strOper == "A")
                        {
                            string strRecvOne = sb.ToString();
                            string strResult = cls_myJudgeString.RecvRightString_Light(strRecvOne);
                            sb.Clear();
                            delegateRecvLight(strRecvOne, strResult);

                        }
                        else if (cls_myJudgeString.strOper == "B")
                        {
                            string strRecvOne = sb.ToString();
                            string strResult = cls_myJudgeString.RecvRightString_SystemParm(strRecvOne);
                            sb.Clear();
                            delegateRecvSystemParm(strRecvOne, strResult);
                        }
                        else
                        {
                            
                            string strRecvOne = sb.ToString();
                            string strResult = cls_myJudgeString.RecvRightString1(sb.ToString());
                            sb.Clear();

                            this.delegateRecvInfo1(strRecvOne, strResult);//普通的数据
                        }


                    }
                    catch (Exception e)
                    {
                        // Any exception ends this thread. The connection is closed only while
                        // it is still this thread's client, so a newer connection stays open.
                        if (item == tcpClient)
                        {
                            UnConnect();
                        }
                        return;

                    }


                }

            }



            /// <summary>
            /// Turns file logging for this connection's log instance on or off at any time.
            /// </summary>
            internal void SetLogON(bool nlogIn)
            {
                info.boutputTxt = nlogIn;
            }



            //将字节数组转换为字符串
            //自定义显示为16进制
            public static string toHex(byte[] buffer, int length)
            {
                // Example: bytes 0x0A and 0xFF with length 2 give "0AFF". Bytes past length are
                // ignored.
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < length; i++)
                {
                    sb.Append(buffer[i].ToString("X2"));// 16进制格式显示
                }
                return sb.ToString();

            }

            #region 转换为HexByte
            /// <summary>
            /// Example: "0A 1F" becomes "0A1F" and then {0x0A, 0x1F}. An odd trailing character is
            /// dropped, and a pair that is not hex becomes 0 because TryParse writes 0 on failure.
            /// </summary>
            internal static byte[] getHexData(string strData)
            {
                // Works through the static fields Program.TempStr and Program.TempByte, so the
                // returned array is Program.TempByte itself and the field is reassigned on the
                // next call.
                Program.TempStr = strData;
                Program.TempStr = Program.TempStr.Replace(" ", "");

                string strTemp = string.Empty;
                Program.TempByte = new byte[Program.TempStr.Length / 2];
                for (int i = 0; i < Program.TempStr.Length / 2; i++)
                {
                    strTemp = Program.TempStr.Substring(i * 2, 2);
                    byte.TryParse(strTemp, System.Globalization.NumberStyles.HexNumber, null, out Program.TempByte[i]);
                }
                return Program.TempByte;
            }

            #endregion 转换为HexByte

            #region 取消连接

            internal void UnConnect()
            {

                try
                {
                    // Cleared first, so the flag reads false even if closing throws, for instance
                    // when tcpClient is already null.
                    bconnrect = false;
                    tcpClient.Close();
                    tcpClient = null;
                }
                catch (Exception e)
                {
                }

            }
            #endregion


            string tbxIP = "";
            string tbxPort = "";
            internal string strName = "";

            /// <summary>
            /// Supplies strOper and the three checking methods that ReceiveThread applies to
            /// received text.
            /// </summary>
            internal Class_MyJudgeString cls_myJudgeString = new Class_MyJudgeString();
            
            /// <summary>
            /// 连接状态
            /// </summary>
            internal bool bconnrect = false;
            


            #region 

            /// <summary>
            /// Created once per BX_TCPIP, so its file-creation flag spans this object's whole
            /// lifetime across reconnects, and the log is emptied only on the first line ever
            /// written.
            /// </summary>
            InfoOut_TriggerControl info = new InfoOut_TriggerControl();

            internal bool sendData(string Data)
            {
                try
                {
                    info.putoutCommInfo(string.Format("send:  {0}" ,Data));

                    string strsend = Data.Trim();
                    // Data must be hex text. Example: "AA 55 01" sends three bytes.
                    byte[] bytesend = getHexData(strsend);
                    // With no connection tcpClient is null, and the exception is caught and
                    // returns false. Write errors return false the same way.
                    NetworkStream stream = tcpClient.GetStream();
                    stream.Write(bytesend, 0, bytesend.Length);
                  
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            #endregion 


        }
    }
