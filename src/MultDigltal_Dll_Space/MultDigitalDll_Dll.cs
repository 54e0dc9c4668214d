/*
 * Wraps a multi-channel digital light-source controller behind one facade that builds text
 * commands, sends them over either a serial port or a TCP link, and reads back values parsed from
 * the replies. Each command builder picks an opcode from the strCmds table and calls SetCmd, so
 * that both transports' reply parsers know which reply to expect and start from an empty receive
 * buffer. It then asks Class_MultChDigital to format the command string, which the caller passes
 * to SendData. Replies are decoded by each transport's cls_myJudgeString object and surfaced
 * through registered delegates or the Get* readers, which prefer the TCP side. Pulse curves can
 * also be flattened into a spreadsheet-style table by getCurve, parsed back into channel lists by
 * the Excel calculator and turned into an M command, while a small XML helper loads a stored
 * coefficient.
 */
using BX_struct_space;
using BX_Export2ExcelClass;
using MultDigltal_Dll_Space.ExcelTXTCal;
using MultDigltal_Dll_Space.MultChDigital;
using System;
using System.Collections.Generic;

namespace MultDigltal_Dll_Space
{
    /// <summary>
    /// Holds the two link flags, one instance of each helper and the opcode table. The serial side
    /// is reached through static members of SerialPortUtils and SerialPortSource, so that state is
    /// shared by every instance of this class. The TCP object, by contrast, belongs to this
    /// instance alone.
    /// </summary>
    public class MultDigltal_Dll
    {
        #region 串口
        /// <summary>
        /// 串口属性
        /// 获取串口是否打开
        /// </summary>

        private bool bopenPort = false;

        /// <summary>
        /// 获取TCGIP是否连接
        /// </summary>
        private bool bconnectTCP = false;

        #endregion

        /// <summary>
        /// 网口TCPIP连接

        /// 
        /// 网口属性
        /// 获取TCGIP是否连接
        /// </summary>
        private BX_TCPIP tcpIP = new BX_TCPIP();

        //设置控制类
        private Class_MultChDigital cls_multChDigital = new Class_MultChDigital();
        //输出类
        private BX_Export2ExcelClass.Export2ExcelClass Export2excel = new BX_Export2ExcelClass.Export2ExcelClass();

        //excel表格计算电压电流类
        private Class_ExcelCal cls_excelCal = new Class_ExcelCal();

        //txt路径计算电压电流类
        private Class_TXTCal cls_TxtCal = new Class_TXTCal();

        //xml文件读取保存类
        private Class_ReadSaveXML cls_readsaveXML = new Class_ReadSaveXML();
        //设置控制命令
        private string[,] strCmds ={
                {"M","H"},//设置通道,设置参数
                {"L","R"},//联动模式LED控制参数
                {"C","U"},//联动模式相机控制参数
                {"E","Y"},//联动方式下设置电源模式
                {"T","J"},//设置触发参数
                {"S","W"},//软件通道映射
                {"P","C"},//软件触发开关
                {"O","T"},//对通道开关灯
                {"G","M"},//设置所有通道亮度
                {"F","E"},//保存参数到FLASH
                {"D","S"},//从Flash读取参数,没有保存时读取曲线计算参数
                {"K","O"},//主动反馈开关 0:被动模式,初始默认被动模式，收到查询指令后返回数据,1:主动模式,发送对应电压电流后持续返回电压电流值
                {"A","F"},//读取亮度
                {"B","D"},//读取触发参数
                {"V","V"},//设置通道脉冲宽度比例系数
                {"Q","Q"} //增加电子式光圈
                };
        //协议版本号
        private int nVersion = 0;
        /// <summary>
        /// All setup happens in field initializers; nothing is connected until openSerialPort or
        /// connectTCPIP succeeds.
        /// </summary>
        public MultDigltal_Dll()
        {

        }

        #region "串口"
        /// <summary>
        /// 更新串口列表
        /// </summary>
        /// <param name="list"></param>
        public void UpdateSerialPort(ref List<string> list)
        {
            // Delegates entirely to SerialPortUtils; whatever it adds to or assigns to list is
            // what the caller sees afterwards.
            SerialPortUtils.UpdateSerialPort(ref list);
        }

        /// <summary>
        /// 开启串口
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool openSerialPort(string name, string bauValue, string stopBit, string checkBit, string dataBit)
        {
            // Converts the four text settings into typed values stored on SerialPortSource, which
            // the open call below reads. Because they are passed by ref, the caller's strings may
            // also be rewritten.
            SerialPortSource.TransferData(ref bauValue, ref stopBit, ref checkBit, ref dataBit);


            // A null or empty port name skips the open attempt. The method then returns bopenPort
            // unchanged, which is still true if an earlier open succeeded.
            if (name != null && name != "")
            {
                if (SerialPortUtils.InitalSerialPort(name,
                    SerialPortSource.BauValue,
                    SerialPortSource.DataBit,
                    SerialPortSource.CheckBit,
                    SerialPortSource.StopBit))
                {
                    // The flag is set only here and cleared only by closeSerialPort, so a failed
                    // attempt leaves any earlier value in place.
                    bopenPort = true;
                }
            }

            // The result is the flag rather than the open call's own result, so it reflects the
            // state SendData will use.
            return bopenPort;
        }

        /// <summary>
        /// 关闭串口
        /// </summary>
        /// <returns></returns>
        public bool closeSerialPort()
        {
            // The flag is cleared only when the close reports success. After a failed close,
            // SendData keeps routing to the serial port.
            bool brlt = SerialPortUtils.CloseSerialPort();

            if (brlt == true)
            {
                bopenPort = false;
            }

            return brlt;
        }
        #endregion

        #region "TCPIP"

        //网口通讯

        /// <summary>
        /// 连接TCPIP
        /// </summary>
        /// <param name="strTP"></param>
        /// <param name="nport"></param>
        /// <returns></returns>
        public bool connectTCPIP(string strTP, int nport)
        {
            // The port number is handed over as text. The returned success becomes bconnectTCP,
            // which SendData consults only when the serial flag is false.
            bconnectTCP = tcpIP.connectTCP(strTP, nport.ToString());

            return bconnectTCP;

        }

        /// <summary>
        /// 断开连接
        /// </summary>
        /// <returns></returns>
        public bool UnconnectTCP()
        {
            // Always reports true and clears bconnectTCP whatever UnConnect did, so SendData stops
            // using this link afterwards.
            tcpIP.UnConnect();

            bconnectTCP = false;

            return true;

        }
        #endregion

        #region "私有函数"

        /// <summary>
        /// 16进制字符串转为10进制后乘360再除以20000
        /// </summary>
        /// <param name="striCH1_CntIn"></param>
        /// <returns></returns>
        private double getIntFromHex4(string striCH1_CntIn)
        {
            // Parses a hex string as a 32-bit value and scales it to degrees by 360/20000. Strings
            // longer than eight hex digits make Convert.ToInt32 throw OverflowException.
            int nlt;

            //判断是否为负数
            string strGetBit = (Convert.ToInt32(striCH1_CntIn, 16) & Convert.ToInt32("80000000"
                , 16)).ToString("X2");
            //判断为负数
            if (strGetBit == "80000000")
            {
                // Bit 31 is set, so the text is a two's-complement negative. A shorter string such
                // as "FFFF" never reaches here: its bit 31 is clear, so it is read as 65535 rather
                // than -1.
                nlt = HexStringToNegative(striCH1_CntIn);
            }
            else
            {
                nlt = Convert.ToInt32(striCH1_CntIn, 16);
            }

            // Worked example: "00001388" is 5000, and 5000*360/20000 gives 90.0. "FFFFEC78" parses
            // to -5000 and gives -90.0.
            return nlt * 360.0 / 20000.0;
        }

        /// <summary>
        /// 16进制字符串转为10进制后除以1000
        /// </summary>
        /// <param name="striCH1_CntIn"></param>
        /// <returns></returns>
        private double getIntFromHex(string striCH1_CntIn)
        {
            // Same sign handling as getIntFromHex4, but the result is scaled by 1/1000 instead of
            // 360/20000.
            int nlt;

            //判断是否为负数
            string strGetBit = (Convert.ToInt32(striCH1_CntIn, 16) & Convert.ToInt32("80000000"
                , 16)).ToString("X2");
            //判断为负数
            if (strGetBit == "80000000")
            {
                nlt = HexStringToNegative(striCH1_CntIn);
            }
            else
            {
                //不为负数
                nlt = Convert.ToInt32(striCH1_CntIn, 16);
            }

            // Worked example: "0000FDE8" is 65000, giving 65.0. "FFFFFC18" is -1000, giving -1.0.
            return nlt / 1000.0;
        }

        /// <summary>
        /// 16进制负数转换为10进制
        /// </summary>
        /// <param name="strNumber"></param>
        /// <returns></returns>
        private int HexStringToNegative(string strNumber)
        {
            //将16进制转10进制
            int iSourceNumber = Convert.ToInt32(strNumber, 16);
            // Convert.ToInt32 in base 16 already yields the two's-complement value, and taking the
            // complement plus one and then negating returns that same number. For "FFFFFFFF", the
            // parse gives -1, ~(-1)+1 is 1, and the method returns -1.
            int byNumber = ((~iSourceNumber) + 0x1);
            // For "80000000", the parse gives int.MinValue and the increment wraps in the default
            // unchecked context. The method therefore returns int.MinValue.
            return -byNumber;
        }

        #endregion

        /// <summary>
        /// 发送数据
        /// </summary>
        public void SendData(string Data)
        {

            // Serial takes precedence when both flags are set. When neither is set, the data is
            // dropped without any error or return value.
            if (bopenPort == true)
            {
                // The string goes out exactly as given, so callers pass the text returned by one
                // of the command builders.
                SerialPortUtils.SendData(Data);
            }
            else if (bconnectTCP == true)
            {
                tcpIP.sendData(Data);
            }

        }
        #region "通用"

        /// <summary>
        /// 注册返回消息Event
        /// </summary>
        public void RegistEvent1(ref delegateRecvInfo1 recv1)
        {
            // The same delegate is assigned to both transports, so the callback fires whichever
            // link delivers the reply. Assignment with = means a later call replaces the earlier
            // handler.
            SerialPortUtils.delegateRecvInfo1 = recv1;
            tcpIP.delegateRecvInfo1 = recv1;
        }
        /// <summary>
        /// 注册返回光源量的Event
        /// </summary>
        public void RegistEvent_Light(ref DelegateRecvLight recvLight)
        {
            // Like RegistEvent1, hands one delegate to both transports so light readings are
            // reported from either link.
            SerialPortUtils.delegateRecvLight = recvLight;
            tcpIP.delegateRecvLight = recvLight;
        }

        /// <summary>
        /// 注册返回系列参数的Event
        /// </summary>
        public void RegistEvent_SystemParm(ref DelegateRecvSystemParm recvSystemParm)
        {
            // Both transports receive the same system-parameter delegate, assigned rather than
            // added.
            SerialPortUtils.delegateRecvSystemParm = recvSystemParm;
            tcpIP.delegateRecvSystemParm = recvSystemParm;
        }
        #endregion

        #region "多通道数字通道同时存在"

        //设置下发电流的吐字，以及回传指令进行相应的设置

        private void SetCmd(string CmdIn)
        {
            // Stores the opcode in both parsers even though only one link is in use, so a reply is
            // interpreted correctly whichever transport answers. getRecvInfo dispatches on this
            // value, so it has to be set before the command is sent.
            tcpIP.cls_myJudgeString.strOper = CmdIn;
            // Emptying the receive buffer keeps leftover text from an earlier reply from being
            // mixed into the next one.
            tcpIP.cls_myJudgeString.strRecv = "";

            SerialPortUtils.cls_myJudgeString.strOper = CmdIn;
            SerialPortUtils.cls_myJudgeString.strRecv = "";
        }

        /// <summary>
        /// 设置参数
        /// </summary>
        /// /// <param name="strTrigChanl"></param>
        /// <param name="Sec1"></param>
        /// <param name="Effct1"></param>
        /// <returns></returns>
        public string MultChParm(string strTrigChanl, List<string> listD, List<string> listMaskD)
        {
            // Every builder in this class addresses card "c0".
            string strCardAdd = "c0";
            // nVersion is assigned only by its initializer, to 0, so column 0 of strCmds is the
            // one read. Each row index selects a command as annotated on the table, and the column
            // selects the protocol version.
            string strCardOperate = strCmds[0, nVersion];//M

            // Set before formatting, so the reply to this M command falls to the general parser in
            // getRecvInfo, which treats only "A" and "B" specially.
            SetCmd(strCardOperate);

            // The command text is returned, not sent; the caller passes it to SendData.
            string strCmd = cls_multChDigital.MultChParm(strCardAdd,
                strCardOperate,
                strTrigChanl,
                listD, listMaskD);

            return strCmd;
        }

        /// <summary>
        /// 设置模式为联动模式后，控制LED
        /// </summary>
        /// /// <param name="str时间s"></param>
        /// <param name="str效能"></param>
        /// <returns></returns>
        private string LianDongMode_LEDParm(string strTrigChanl, List<string> listD, List<string> listMaskD)
        {
            // Unlike the public builders, this one does not call SetCmd, so the parsers keep
            // whichever opcode was set last. It uses the same formatter as MultChParm with row 1's
            // opcode.
            string strCardAdd = "c0";
            string strCardOperate = strCmds[1, nVersion];//L
            string strCmd = cls_multChDigital.MultChParm(strCardAdd,
                strCardOperate,
                strTrigChanl,
                listD, listMaskD);

            return strCmd;

        }

        /// <summary>
        /// 设置模式为联动模式后，控制相机
        /// </summary>
        /// /// <param name="str时间s"></param>
        /// <param name="str效能"></param>
        /// <returns></returns>
        public string LianDongMode_cameraParm(string strTrigChanl, List<string> listD, List<string> listMaskD)
        {
            string strCardAdd = "c0";
            // Shares the MultChParm formatter and differs only by the row 2 opcode.
            string strCardOperate = strCmds[2, nVersion];//C
            SetCmd(strCardOperate);
            string strCmd = cls_multChDigital.MultChParm(strCardAdd,
                strCardOperate,
                strTrigChanl,
                listD, listMaskD);

            return strCmd;
        }

        /// <summary>
        /// 设置联动方式下控制器通道和外触发通道
        /// </summary>
        /// <param name="cntBackIn"></param>
        /// <returns></returns>
        public string LianDong_MultChChange(eRunMode eRunModeIn)
        {
            string strCardAdd = "c0";
            // Row 3 sets the power mode for linked operation; the run-mode value is formatted by
            // Class_MultChDigital.
            string strCardOperate = strCmds[3, nVersion];
            SetCmd(strCardOperate);
            string strCmd = cls_multChDigital.LianDong_MultChChange(strCardAdd,
                strCardOperate,
                eRunModeIn);

            return strCmd;
        }

        /// <summary>
        /// 设置触发模式和触发极性
        /// </summary>
        /// <param name="list_nCh"></param>
        /// <param name="eTriggerMode"></param>
        /// <param name="eTriggerPolar"></param>
        /// <returns></returns>
        public string SetTriggerMode(List<int> list_nCh, eTriggerMode eTriggerMode,
            EPloarMode eTriggerPolar)
        {
            string strCardAdd = "c0";
            // Row 4 carries trigger mode and polarity for the listed channels.
            string strCardOperate = strCmds[4, nVersion];
            SetCmd(strCardOperate);
            string strCmd = cls_multChDigital.SetTriggerMode(strCardAdd,
                strCardOperate,
                list_nCh,
                eTriggerMode,
                eTriggerPolar);

            return strCmd;
        }

        /// <summary>
        /// 参数存储到Flash里面
        /// </summary>
        /// <param name="cntBackIn"></param>
        /// <returns></returns>
        public string SaveParmInFlash()
        {
            string strCardAdd = "c0";
            // Row 9 saves to flash; the command carries only the card address and opcode.
            string strCardOperate = strCmds[9, nVersion];

            SetCmd(strCardOperate);

            string strCmd = cls_multChDigital.SaveParmInFlash(strCardAdd,
                strCardOperate);

            return strCmd;
        }
        /// <summary>
        /// 参数从Flash里读出
        /// </summary>
        /// <param name="cntBackIn"></param>
        /// <returns></returns>
        public string ReadParmfromFlash(eRunMode eRunMode,
            int nLedORCamera,
            string strCh_Trig,
            eDeviceType eDevicetypeIn)
        {
            string strCardAdd = "c0";
            // Row 10 reads back from flash; the run mode, LED/camera selector and trigger-channel
            // text are passed to the formatter.
            string strCardOperate = strCmds[10, nVersion];

            SetCmd(strCardOperate);

            string strCmd = cls_multChDigital.ReadParmfromFlash(strCardAdd,
                strCardOperate,
                eRunMode,
                nLedORCamera,
                strCh_Trig);

            // The parser's coefficient is chosen by device type: 0.1 for single and 0.5 for
            // anything else. These are the same values getCurve writes into the table header row
            // for single and dual devices.
            if (eDevicetypeIn == eDeviceType.EDEVICETYPE_SINGLE)
            {
                tcpIP.cls_myJudgeString.dCoff = 0.1;

            }
            else
            {
                tcpIP.cls_myJudgeString.dCoff = 0.5;
            }
            // The serial parser copies the TCP parser's coefficient, so both decode flash replies
            // with the same factor.
            SerialPortUtils.cls_myJudgeString.dCoff = tcpIP.cls_myJudgeString.dCoff;
            return strCmd;
        }

        /// <summary>
        /// 设置通道非通道开关
        /// </summary>
        /// <param name="list_nChannel"></param>
        /// <returns></returns>
        public string LightsLightAll(List<int> list_nChannel)
        {
            string strCardAdd = "c0";
            // Row 7 switches the listed channels on or off.
            string strCardOperate = strCmds[7, nVersion];

            SetCmd(strCardOperate);//O6A7

            string strCmd = cls_multChDigital.LightsLightAll(strCardAdd,
                strCardOperate,
                list_nChannel);

            return strCmd;

        }

        /// <summary>
        /// 设置亮度为某值
        /// </summary>
        /// <param name="list_nBright"></param>
        /// <returns></returns>
        public string setBright(List<int> list_nBright)
        {
            string strCardAdd = "c0";
            // Row 8 sets brightness for all channels from the given list.
            string strCardOperate = strCmds[8, nVersion];
            SetCmd(strCardOperate);
            string strCmd = cls_multChDigital.setBright(strCardAdd,
                strCardOperate,
                list_nBright);

            return strCmd;
        }
        /// <summary>
        /// 软件映射通道
        /// </summary>
        /// <param name="cntBackIn"></param>
        /// <returns></returns>
        public string softwareChannelMapping(List<int> list_nChannel)
        {
            string strCardAdd = "c0";
            // Row 5 sets the software channel mapping from the given channel list.
            string strCardOperate = strCmds[5, nVersion];

            SetCmd(strCardOperate);//S6A7

            string strCmd = cls_multChDigital.softwareChannelMapping(strCardAdd,
                strCardOperate,
                list_nChannel);

            return strCmd;
        }

        /// <summary>
        /// Builds the row 15 command, handing both integer lists unchanged to setelePWM. It is
        /// private, so it cannot be reached from outside this class.
        /// </summary>
        private string SetElePWM(List<int> list_nEleIn, List<int> list_nElePerIn)
        {
            string strCardAdd = "c0";
            string strCardOperate = strCmds[15, nVersion];//Q

            SetCmd(strCardOperate);

            string strCmd = cls_multChDigital.setelePWM(strCardAdd,
                strCardOperate,
                list_nEleIn,
                list_nElePerIn);

            return strCmd;
        }

        /// <summary>
        /// Builds the row 14 command from one boolean per entry; also private.
        /// </summary>
        private string SetSwitch(List<bool> list_bSwitchIn)
        {
            string strCardAdd = "c0";
            string strCardOperate = strCmds[14, nVersion];//VV

            SetCmd(strCardOperate);

            string strCmd = cls_multChDigital.SetSwitch(strCardAdd,
                strCardOperate,
                list_bSwitchIn);

            return strCmd;
        }
        /// <summary>
        /// 软件触发开关控制
        /// </summary>
        /// <param name="cntBackIn"></param>
        /// <returns></returns>
        public string SoftTrigEnable(bool benable)
        {
            string strCardAdd = "c0";
            // Row 6 turns software triggering on or off.
            string strCardOperate = strCmds[6, nVersion];

            SetCmd(strCardOperate);

            string strCmd = cls_multChDigital.SoftTrigEnable(strCardAdd, strCardOperate, benable);

            return strCmd;
        }

        /// <summary>
        /// 设置主动反馈
        /// </summary>
        /// /// <param name="cntBackIn"></param>
        /// <returns></returns>
        public string setAutoFeedBackEnable(bool bEnable)
        {
            string strCardAdd = "c0";
            string strCardOperate = strCmds[11, nVersion];//主动反馈开关 0:被动模式,初始默认被动模式，收到查询指令后返回数据,1:主动模式,发送对应电压电流后持续返回电压电流值
            // After this opcode is set, replies to it fall to the general parser in getRecvInfo.
            SetCmd(strCardOperate);
            string strCmd = cls_multChDigital.setAutoFeedBackEnable(strCardAdd,
                strCardOperate,
                bEnable);

            return strCmd;
        }

        /// <summary>
        /// 读取Light
        /// </summary>
        /// /// <param name="cntBackIn"></param>
        /// <returns></returns>
        public string ReadLight()
        {
            string strCardAdd = "c0";
            // With strOper set to "A", getRecvInfo routes the reply to RecvRightString_Light, and
            // GetReadLight then returns the parsed list_nlights.
            string strCardOperate = strCmds[12, nVersion];//读取亮度
            SetCmd(strCardOperate);
            string strCmd = cls_multChDigital.ReadLight(strCardAdd,
                strCardOperate);

            return strCmd;
        }

        /// <summary>
        /// 读取系统参数设置 运行模式 触发通道 触发模式 匹配灯
        /// </summary>
        /// <param name="strCardAdd"></param>
        /// <param name="strCardOperate"></param>
        public string ReadSystemParm()
        {
            string strCardAdd = "c0";
            string strCardOperate = strCmds[13, nVersion];//读取触发参数
            SetCmd(strCardOperate);
            // Formatted by the same ReadLight formatter as ReadLight; only the row 13 opcode
            // differs. Replies go through RecvRightString_SystemParm and are read back with
            // GetSystemParm.
            string strCmd = cls_multChDigital.ReadLight(strCardAdd,
                strCardOperate);
            return strCmd;
        }

        #endregion

        #region "辅助读文件操作"

        /// <summary>
        /// 从excel中读取结果
        /// </summary>
        /// <param name="listlist_readRes"></param>
        /// <param name="Trig"></param>
        /// <param name="listD"></param>
        /// <param name="listMaskD"></param>
        /// <param name="listT"></param>
        /// <param name="listMaskT"></param>
        public void ReadExcel(List<List<String>> listlist_readRes,
            ref string Trig, ref List<string> listD, ref List<string> listMaskD,
            ref List<string> listT,
            ref List<string> listMaskT)
        {
            // Hands the table to Class_ExcelCal, which fills the trigger string and the four
            // lists. They are passed by ref, so the calculator may add to or replace them.
            cls_excelCal.GetReadRes(listlist_readRes,
                ref Trig,
                ref listD,
                ref listMaskD,
                ref listT,
                ref listMaskT);

        }


        /// <summary>
        /// 从txt中读取结果
        /// </summary>
        /// <param name="listlist_readRes"></param>
        /// <param name="Trig"></param>
        /// <param name="listD"></param>
        /// <param name="listMaskD"></param>
        /// <param name="listT"></param>
        /// <param name="listMaskT"></param>
        private void readTXT(string fileName, ref string Trig, ref List<string> listD, ref List<string> listMaskD,
            ref List<string> listT,
            ref List<string> listMaskT)
        {
            //从txt中读取结果
            cls_TxtCal.ReadTXT(fileName,
                ref Trig,
                ref listD,
                ref listMaskD,
                ref listT,
                ref listMaskT);

        }
        #endregion

        #region "获取回传消息"
        /// <summary>
        /// Copies the lights parsed from the latest light reply into a new list, so later parsing
        /// does not change what the caller holds.
        /// </summary>
        public List<int> GetReadLight(string strrecvData)
        {
            List<int> list_nLightRes = new List<int>();
            // Checks the transports' own flags, tcpIP.bconnrect and SerialPortUtils.bconnect,
            // rather than bconnectTCP and bopenPort; setbConnectTCPIP sets both TCP flags
            // together. TCP wins when both are set.
            if (tcpIP.bconnrect == true)
            {
                list_nLightRes.AddRange(tcpIP.cls_myJudgeString.list_nlights);
            }
            else if (SerialPortUtils.bconnect == true)
            {
                list_nLightRes.AddRange(SerialPortUtils.cls_myJudgeString.list_nlights);
            }

            // When neither flag is set, the result is an empty list.
            return list_nLightRes;
        }

        /// <summary>
        /// 获取系统参数
        /// </summary>
        /// <param name="strrecvData"></param>
        /// <param name="eRunModeIn"></param>
        /// <param name="list_TrigSwitchIn"></param>
        /// <param name="eTriggerModeIn"></param>
        /// <param name="eTriggerPolarIn"></param>
        /// <param name="list_nLampSwitchIn"></param>
        public void GetSystemParm(string strrecvData,
            ref eRunMode eRunModeIn,
            ref List<int> list_TrigSwitchIn,
            ref eTriggerMode eTriggerModeIn,
            ref EPloarMode eTriggerPolarIn,
            ref List<int> list_nLampSwitchIn)
        {
            // AddRange appends, so the caller should pass empty lists or the new values follow the
            // old ones. When neither flag is set, every output keeps its incoming value.
            if (tcpIP.bconnrect == true)
            {
                eRunModeIn = tcpIP.cls_myJudgeString.eRunMode;
                list_TrigSwitchIn.AddRange(tcpIP.cls_myJudgeString.list_TrigSwitch);
                eTriggerModeIn = tcpIP.cls_myJudgeString.eTriggerMode;
                eTriggerPolarIn = tcpIP.cls_myJudgeString.eTriggerPolar;
                list_nLampSwitchIn.AddRange(tcpIP.cls_myJudgeString.list_nLampSwitch);
            }
            else if (SerialPortUtils.bconnect == true)
            {
                eRunModeIn = SerialPortUtils.cls_myJudgeString.eRunMode;
                list_TrigSwitchIn.AddRange(SerialPortUtils.cls_myJudgeString.list_TrigSwitch);
                eTriggerModeIn = SerialPortUtils.cls_myJudgeString.eTriggerMode;
                eTriggerPolarIn = SerialPortUtils.cls_myJudgeString.eTriggerPolar;
                list_nLampSwitchIn.AddRange(SerialPortUtils.cls_myJudgeString.list_nLampSwitch);
            }
        }

        /// <summary>
        /// 从flash中读
        /// </summary>
        /// <param name="eRunModeIn"></param>
        /// <param name="nLedORCamera"></param>
        /// <param name="strCh_Trig"></param>
        /// <param name="list_stuCurveR"></param>
        public void GetFlashParm(ref eRunMode eRunModeIn,
            ref int nLedORCamera,
            ref string strCh_Trig,
            ref List<_stuPulseCurve> list_stuCurveR)
        {

            // Scalars are copied, but list_stuCurveR receives the same list instance the parser
            // holds at that moment, not a copy.
            if (tcpIP.bconnrect == true)
            {
                eRunModeIn = tcpIP.cls_myJudgeString.eRunMode;
                nLedORCamera = tcpIP.cls_myJudgeString.nLedORCamera;
                strCh_Trig = tcpIP.cls_myJudgeString.strCh_Trig;
                list_stuCurveR = tcpIP.cls_myJudgeString.list_stuCurveR;
            }
            else if (SerialPortUtils.bconnect == true)
            {
                eRunModeIn = SerialPortUtils.cls_myJudgeString.eRunMode;
                nLedORCamera = SerialPortUtils.cls_myJudgeString.nLedORCamera;
                strCh_Trig = SerialPortUtils.cls_myJudgeString.strCh_Trig;
                list_stuCurveR = SerialPortUtils.cls_myJudgeString.list_stuCurveR;
            }
        }

        /// <summary>
        /// Dispatches a raw reply by the opcode last stored by SetCmd. "A" (ReadLight) goes to the
        /// light parser, "B" (ReadSystemParm) to the system-parameter parser, and anything else to
        /// the general parser. The parser's returned string is boxed into ob.
        /// </summary>
        public void getRecvInfo(string strRecv, ref object ob)
        {
            string strOperateIn = "";
            // Only the TCP-side parser object is consulted here, whichever link received the text.
            if (tcpIP.cls_myJudgeString.strOper == "A")
            {

                strOperateIn = tcpIP.cls_myJudgeString.RecvRightString_Light(strRecv);
            }
            else if (tcpIP.cls_myJudgeString.strOper == "B")
            {

                strOperateIn = tcpIP.cls_myJudgeString.RecvRightString_SystemParm(strRecv);
            }
            else
            {
                strOperateIn = tcpIP.cls_myJudgeString.RecvRightString1(strRecv);
            }

            ob = strOperateIn;

        }
        #endregion

        #region "曲线设置参数"

        /// <summary>
        /// 用于调用方直接控制条纹宽度区间来设置下发网口内容
        /// </summary>
        /// <param name="list_stuCurve"></param>
        /// <param name="eDevice"></param>
        public string MultChParm(List<_stuPulseCurve> list_stuCurve, eDeviceType eDevice)
        {
            //根据曲线转为日志计算
            List<List<string>> listlist_DA_V = getCurve(list_stuCurve, eDevice);

            // Flow: curves become a table through getCurve, the Excel calculator turns the table
            // into channel lists, and those feed the string-based MultChParm, which also sets
            // opcode M.
            List<string> listD = new List<string>();
            List<string> listT = new List<string>();
            List<string> listMaskD = new List<string>();
            List<string> listMaskT = new List<string>();

            string strTrigChanl = "";
            ReadExcel(listlist_DA_V, ref strTrigChanl, ref listD, ref listMaskD, ref listT, ref listMaskT);
            //调用设置电流电压值
            string strcmd = MultChParm(strTrigChanl, listD, listMaskD);

            return strcmd;
        }
        #endregion

        /// <summary>
        /// 构建曲线
        /// </summary>
        /// <param name="list_stuCurveIn"></param>
        /// <param name="eDevice"></param>
        /// <returns></returns>
        public List<List<string>> getCurve(List<_stuPulseCurve> list_stuCurveIn, eDeviceType eDevice)
        {
            //根据曲线转为日志计算
            List<List<string>> listlist_DA_V = new List<List<string>>();

            List<string> list_sample = new List<string>();
            // The header row starts with "Group" and, for known device types, carries the
            // coefficient as its second cell.
            list_sample.Add("Group");//A

            // A single device gets 0.1 and a dual device 0.5. Any other type leaves the header as
            // just "Group".
            if (eDevice == eDeviceType.EDEVICETYPE_SINGLE)
            {
                list_sample.Add("0.1");
            }
            else if (eDevice == eDeviceType.EDEVICETYPE_DUAL)
            {
                list_sample.Add("0.5");
            }
            listlist_DA_V.Add(list_sample);

            bool bFindTrig = false;
            // For each of the 8 trigger names, the first curve with that name contributes two
            // rows. Several trigger channels can each add a pair, but a second curve with the same
            // name is skipped by the break.
            for (int i = 0; i < 8; i++)
            {
                for (int j = 0; j < list_stuCurveIn.Count; j++)
                {
                    if (list_stuCurveIn[j].strName == class_CurveName.strnameTrig[i])
                    {
                        bFindTrig = true;

                        listlist_DA_V.AddRange(get1Curve(list_stuCurveIn[j]));

                        break;
                    }
                }
            }
            //必须有一个曝光通道
            if (bFindTrig == false)
            {
                //通道为空，添加空集合
                _stuPulseCurve _stuCurve = new _stuPulseCurve(0);
                // At least one trigger pair is always present. With none found, an empty pulse
                // curve named after trigger 0 adds two rows with blank start and end cells.
                _stuCurve.strName = class_CurveName.strnameTrig[0];

                listlist_DA_V.AddRange(get1Curve(_stuCurve));
            }
            // For each index 0 to 7, the L curve pair comes before the T curve pair, and missing
            // ones are filled with blank pairs, so this loop always adds 32 rows. Example: one
            // trigger curve and nothing else gives 1 header + 2 trigger + 32 = 35 rows.
            for (int i = 0; i < 8; i++)
            {
                bool bFindL = false;
                for (int j = 0; j < list_stuCurveIn.Count; j++)
                {

                    if (list_stuCurveIn[j].strName == class_CurveName.strnamesL[i])
                    {
                        bFindL = true;
                        listlist_DA_V.AddRange(get1Curve(list_stuCurveIn[j]));

                        break;
                    }
                }
                if (bFindL == false)
                {
                    //通道为空，添加空集合
                    _stuPulseCurve _stuCurve = new _stuPulseCurve(0);
                    _stuCurve.strName = class_CurveName.strnamesL[i];
                    listlist_DA_V.AddRange(get1Curve(_stuCurve));
                }
                bool bFindT = false;
                for (int j = 0; j < list_stuCurveIn.Count; j++)
                {
                    if (list_stuCurveIn[j].strName == class_CurveName.strnamesT[i])
                    {
                        bFindT = true;

                        listlist_DA_V.AddRange(get1Curve(list_stuCurveIn[j]));

                        break;
                    }
                }
                if (bFindT == false)
                {
                    //通道为空，添加空集合
                    _stuPulseCurve _stuCurve = new _stuPulseCurve(0);
                    _stuCurve.strName = class_CurveName.strnamesT[i];

                    listlist_DA_V.AddRange(get1Curve(_stuCurve));
                }
            }

            // Row order matters: the table is read back positionally by ReadExcel, so header,
            // triggers, then alternating L/T pairs must be kept.
            return listlist_DA_V;
        }

        /// <summary>
        /// 构建曲线应用介质
        /// </summary>
        /// <param name="list_stuCurveIn"></param>
        /// <param name="eDevice"></param>
        /// <returns></returns>
        public List<List<string>> getCurve2(List<_stuPulseCurve> list_stuCurveIn,
            eDeviceType eDevice)
        {
            //根据曲线转为日志计算
            List<List<string>> listlist_DA_V = new List<List<string>>();

            List<string> list_sample = new List<string>();
            list_sample.Add("Group");//A

            // Same header rule as getCurve. The whole table layout matches getCurve and differs
            // only in using get1Curve2 for each curve's rows.
            if (eDevice == eDeviceType.EDEVICETYPE_SINGLE)
            {
                list_sample.Add("0.1");
            }
            else if (eDevice == eDeviceType.EDEVICETYPE_DUAL)
            {
                list_sample.Add("0.5");
            }
            listlist_DA_V.Add(list_sample);

            bool bFindTrig = false;
            for (int i = 0; i < 8; i++)
            {
                for (int j = 0; j < list_stuCurveIn.Count; j++)
                {
                    if (list_stuCurveIn[j].strName == class_CurveName.strnameTrig[i])
                    {
                        bFindTrig = true;

                        // get1Curve2 packs group and display values into each start cell, so the
                        // row counts are identical to getCurve's.
                        listlist_DA_V.AddRange(get1Curve2(list_stuCurveIn[j]));

                        break;
                    }
                }
            }
            //必须有一个曝光通道
            if (bFindTrig == false)
            {
                //通道为空，添加空集合
                _stuPulseCurve _stuCurve = new _stuPulseCurve(0);
                _stuCurve.strName = class_CurveName.strnameTrig[0];

                listlist_DA_V.AddRange(get1Curve2(_stuCurve));
            }
            for (int i = 0; i < 8; i++)
            {
                bool bFindL = false;
                for (int j = 0; j < list_stuCurveIn.Count; j++)
                {

                    if (list_stuCurveIn[j].strName == class_CurveName.strnamesL[i])
                    {
                        bFindL = true;

                        listlist_DA_V.AddRange(get1Curve2(list_stuCurveIn[j]));

                        break;
                    }
                }
                if (bFindL == false)
                {
                    //通道为空，添加空集合
                    _stuPulseCurve _stuCurve = new _stuPulseCurve(0);
                    _stuCurve.strName = class_CurveName.strnamesL[i];

                    listlist_DA_V.AddRange(get1Curve2(_stuCurve));
                }

                bool bFindT = false;
                for (int j = 0; j < list_stuCurveIn.Count; j++)
                {
                    if (list_stuCurveIn[j].strName == class_CurveName.strnamesT[i])
                    {
                        bFindT = true;

                        listlist_DA_V.AddRange(get1Curve2(list_stuCurveIn[j]));

                        break;
                    }
                }
                if (bFindT == false)
                {
                    //通道为空，添加空集合
                    _stuPulseCurve _stuCurve = new _stuPulseCurve(0);
                    _stuCurve.strName = class_CurveName.strnamesT[i];

                    listlist_DA_V.AddRange(get1Curve2(_stuCurve));
                }
            }

            return listlist_DA_V;
        }

        /// <summary>
        /// 获取曲线
        /// </summary>
        /// <param name="_stuCurve"></param>
        /// <returns></returns>
        private List<List<string>> get1Curve(_stuPulseCurve _stuCurve)
        {
            // Returns exactly two rows, each beginning with the curve name: a time row and a
            // matching marker row.
            List<List<string>> listlist_DA_V = new List<List<string>>();

            List<string> list_sample = new List<string>();
            List<string> list_sample2 = new List<string>();

            list_sample.Add(_stuCurve.strName);
            list_sample2.Add(_stuCurve.strName);

            // An empty curve still yields two blank cells in each row, so its rows have the same
            // shape as a one-pulse curve.
            if (_stuCurve.list_stuPulse.Count == 0)
            {
                //增加空集合爆光时间为0
                list_sample.Add("");
                list_sample.Add("");

                list_sample2.Add("");
                list_sample2.Add("");
            }
            else
            {
                for (int j = 0; j < _stuCurve.list_stuPulse.Count; j++)
                {
                    // Each pulse adds its start (nDelay) and end (nDelay + nWidth). Example: delay
                    // 100 and width 50 give "100" and "150".
                    list_sample.Add(_stuCurve.list_stuPulse[j].nDelay.ToString());
                    list_sample.Add((_stuCurve.list_stuPulse[j].nDelay + _stuCurve.list_stuPulse[j].nWidth).ToString());

                    // The marker row holds "1G0" under each start and "0G0" under each end,
                    // keeping both rows the same length cell for cell.
                    list_sample2.Add("1G0");
                    list_sample2.Add("0G0");
                }
            }


            listlist_DA_V.Add(list_sample);
            listlist_DA_V.Add(list_sample2);

            return listlist_DA_V;
        }

        /// <summary>
        /// 获取曲线2
        /// 起始值中写入delay、组数、显示Delay和显示Width
        /// </summary>
        /// <param name="_stuCurve"></param>
        /// <returns></returns>
        private List<List<string>> get1Curve2(_stuPulseCurve _stuCurve)
        {
            // Like get1Curve, returns a time row and a marker row, both headed by the curve name.
            List<List<string>> listlist_DA_V = new List<List<string>>();

            List<string> list_sample = new List<string>();
            List<string> list_sample2 = new List<string>();

            list_sample.Add(_stuCurve.strName);
            list_sample2.Add(_stuCurve.strName);

            if (_stuCurve.list_stuPulse.Count == 0)
            {
                //增加空集合爆光时间为0
                list_sample.Add("");
                list_sample.Add("");

                list_sample2.Add("");
                list_sample2.Add("");
            }
            else
            {
                for (int j = 0; j < _stuCurve.list_stuPulse.Count; j++)
                {
                    // The start cell joins four values with '#'. Example: delay 100, group 2,
                    // display delay 10 and display width 5 give "100#2#10#5".
                    string strSample = string.Format("{0}#{1}#{2}#{3}", _stuCurve.list_stuPulse[j].nDelay,
                             _stuCurve.list_stuPulse[j].nGroup,
                              _stuCurve.list_stuPulse[j].nDelay_show,
                               _stuCurve.list_stuPulse[j].nWidth_show);

                    list_sample.Add(strSample);
                    // The end cell stays a plain number, nDelay + nWidth, as in get1Curve, so a
                    // reader can tell start and end cells apart by the '#'.
                    list_sample.Add((_stuCurve.list_stuPulse[j].nDelay + _stuCurve.list_stuPulse[j].nWidth).ToString());

                    list_sample2.Add("1G0");
                    list_sample2.Add("0G0");
                }
            }


            listlist_DA_V.Add(list_sample);
            listlist_DA_V.Add(list_sample2);

            return listlist_DA_V;
        }

        #region 其他设置

        /// <summary>
        /// 设置TCPIP连接标识
        /// </summary>
        /// <param name="bconnectIn"></param>
        public void setbConnectTCPIP(bool bconnectIn)
        {
            // Sets the class flag and the TCP object's flag together, so SendData and the Get*
            // readers agree on which link is active.
            bconnectTCP = bconnectIn;
            this.tcpIP.bconnrect = bconnectIn;
        }

        /// <summary>
        /// 设置Port连接标识
        /// </summary>
        /// <param name="bconnectIn"></param>
        private void setbConnectPort(bool bconnectIn)
        {
            // Serial counterpart of setbConnectTCPIP; it writes the static SerialPortUtils flag,
            // so it affects every instance.
            bopenPort = bconnectIn;
            SerialPortUtils.bconnect = bconnectIn;
        }

        /// <summary>
        /// 设置是否保存Log日志
        /// </summary>
        /// <param name="nlogIn"></param>
        public void LogON(bool nlogIn)
        {
            // The logging switch is passed only to the TCP object.
            tcpIP.SetLogON(nlogIn);
        }

        /// <summary>
        /// 从flash中获取实际曲线参数
        /// </summary>
        /// <param name="list_stuCurveR"></param>
        public void GetFlashParm2(ref List<_stuPulseCurve> list_stuCurveR)
        {

            if (tcpIP.bconnrect == true)
            {
                // Like GetFlashParm, the caller receives the parser's current list instance; with
                // neither flag set, the argument is left as passed.
                list_stuCurveR = tcpIP.cls_myJudgeString.list_stuCurveR;
            }
            else if (SerialPortUtils.bconnect == true)
            {
                list_stuCurveR = SerialPortUtils.cls_myJudgeString.list_stuCurveR;
            }
        }

        /// <summary>
        /// 读取xml设置系数
        /// </summary>
        /// <param name="dcoeff"></param>
        public bool Getcoeff(ref double dcoeff)
        {
            bool bsuc_get = false;

            try
            {
                // dcoeff is taken from the helper's saveMgeClass only when the read reports
                // success.
                bsuc_get = cls_readsaveXML.readXMLAndsetParm();
                if (bsuc_get == true)
                {
                    dcoeff = cls_readsaveXML.saveMgeClass.dcoeff;
                }
            }
            catch (Exception)
            {
                // Any exception while reading reports false and leaves dcoeff as it was passed in.
                bsuc_get = false;
            }

            return bsuc_get;

        }

        /// <summary>
        /// 保存XML
        /// </summary>
        public void saveXML()
        {
            // Unlike Getcoeff, there is no try/catch here, so errors from saving reach the caller.
            cls_readsaveXML.saveXML();


        }
        #endregion
    }

    /// <summary>
    /// Plain settings holder whose field initializers supply default window title, address, empty
    /// port text and coefficient.
    /// </summary>
    public class SaveMangerClass
    {
        public string strWinName = "高精度数字电源";
        public string strIP = "192.168.1.1";
        public string strPort = "";
        /// <summary>
        /// The default 0.5 equals the coefficient that ReadParmfromFlash and getCurve use for
        /// non-single devices.
        /// </summary>
        public double dcoeff = 0.5;
        public SaveMangerClass()
        {

        }
    }

    /// <summary>
    /// Internal class with only an empty constructor and no fields.
    /// </summary>
    class SaveMangerClass2
    {
        public SaveMangerClass2()
        {

        }
    }
}
