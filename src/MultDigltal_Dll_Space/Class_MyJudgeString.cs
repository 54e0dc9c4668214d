/*
 * Parses hex-text replies from a serial device and turns them into result strings and device
 * parameters. Most readers append incoming text to strRecv. They then look for a frame that starts
 * with the header byte "50", read its little-endian byte count, compare a check byte computed by
 * UtilConverter.GetCheckNum3, and read the status byte just before it. SetstrOper has to be called
 * first, because every reader builds its search pattern or its "OK-"/"Error-" result from strOper.
 * Successful replies fill shared fields: the flash parameters (eRunMode, nLedORCamera, strCh_Trig,
 * list_stuCurveR), the light values (list_nlights) and the system parameters (list_TrigSwitch,
 * list_nLampSwitch).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BX_struct_space;

namespace MultDigltal_Dll_Space
{
    class Class_MyJudgeString
    {
        /// <summary>
        /// Set by getFalshParm from a successful flash-parameter reply: 1 when the decoded field is
        /// "0001", 0 when it is "0000", and otherwise the decoded text read as hex.
        /// </summary>
        public int nLedORCamera;
        /// <summary>
        /// Two characters taken from the decoded trigger field; getFalshParm later parses them as a
        /// decimal channel number that selects the name offset and the trigger name.
        /// </summary>
        public string strCh_Trig;

        /// <summary>
        /// Receive buffer shared by RecvRightString, RecvRightString1 and RecvRightString_Light. It
        /// keeps unparsed text between calls, and each parser trims off the text it consumes.
        /// </summary>
        internal string strRecv = "";
        /// <summary>
        /// Current command, set through SetstrOper. RecvRightString reads it as a string of binary
        /// digits, while the frame parsers convert its characters to hex and search for that.
        /// </summary>
        internal string strOper = "";
        internal string strOperNum = "";
        /// <summary>
        /// The header byte written as two hex characters; the frame parsers take its first
        /// occurrence in the buffer as the frame start.
        /// </summary>
        string strRecvHeader = "50";

        /// <summary>
        /// 判断闪光参数通道数接收字符串
        /// </summary>
        internal bool RecvRightString(string dataReceived)
        {
            // Text from earlier calls stays in the buffer, so a reply split across several reads
            // is still found.
            strRecv += dataReceived;

            // Fewer than seven hex characters cannot hold the acknowledgement searched for
            // below, so wait for more data.
            if (strRecv.Length <= 6)
            {
                return false;
            }

            StringBuilder strbResMessage = new StringBuilder();
            strbResMessage.Append("0E05");
            strbResMessage.Append("50");
            // Example: strOper "101" parses as 5 and becomes "0005"; text that is not binary
            // digits becomes "0000".
            string strOperNum1 = Binary2Hex(strOper, 4); // 16进制命令码   不足4位补0　Binary2Hex将二进制转化为16进制
            strbResMessage.Append(strOperNum1);
            strbResMessage.Append("00");
            // Skips "0E05", so the check byte covers only "50", the command and "00". For command
            // "0005" the XOR is 0x50^0x00^0x05^0x00 = 0x55, and the whole expected reply is
            // "0E055000050055".
            string tempCtrl = strbResMessage.ToString().Substring(4);
            string checkNum = "";
            GetCheckNum2(tempCtrl, out checkNum);
            strbResMessage.Append(checkNum);
            // The expected acknowledgement is seven bytes written as 14 hex characters, and the
            // buffer is cut past all of them.
            int indexHI = strRecv.IndexOf(strbResMessage.ToString());
            if (indexHI != -1)
            {
                // Everything before the match, and the match itself, is dropped, so stale text in
                // front of the reply does not stay in the buffer.
                strRecv = strRecv.Substring(indexHI + strbResMessage.Length);
                return true;
            }
            else
            {
                // A second fixed reply of 12 hex characters also counts as an acknowledgement; the
                // cut below skips exactly those 12 characters.
                indexHI = strRecv.IndexOf("0E04494FFFF9"); //"0E04"+"49"+nresMessageInt+"XX"
                if (indexHI != -1)
                {
                    strRecv = strRecv.Substring(indexHI + 12);
                    return true;
                }
                // When neither reply is found, the whole buffer is kept for the next call.
                return false;
            }
        }

        /// <summary>
        /// Returns "" while a frame is incomplete or after an exception. Otherwise it returns "OK-"
        /// or "Error-" plus the command, or a Chinese error message.
        /// </summary>
        internal string RecvRightString1(string dataReceived)
        {
            string strRecvRes = "";
            strRecv += dataReceived;

            // Passed by ref so that the parser can cut consumed text off the shared buffer.
            strRecvRes = AnalysisRecvString(ref strRecv);
            return strRecvRes;
        }

        /// <summary>
        /// Frame layout in hex characters, counted from the header position n: n..n+1 is the
        /// header, n+2..n+5 is a byte count with the low byte first, and then come count bytes
        /// whose last two are a status byte and a check byte. Example: "50" "0800" gives count 8,
        /// allDataLength 16, and a full frame of 2 + 4 + 16 = 22 characters.
        /// </summary>
        string AnalysisRecvString(ref string strRecv)
        {
            string strRecvRes = "";
            try
            {
                // Fewer than six characters cannot hold the header and the length field yet.
                if (strRecv.Length < 6)
                {
                    return strRecvRes;
                }
                string strOperNum1 = "";
                UtilConverter.ASCITOHex(strOper, out strOperNum1);

                int nindex = strRecv.IndexOf(strRecvHeader);
                if (nindex != -1) //找到了包头
                {
                    // The command code only has to appear somewhere in the buffer; its position is
                    // not checked against the frame.
                    int nindexOper = strRecv.IndexOf(strOperNum1);
                    if (nindexOper != -1) // 找到指令码位置
                    {
                        string tempLength = strRecv.Substring(nindex + 2, 4);//包头后面4位长度
                        string lengthLow = tempLength.Substring(0, 2);
                        string lengthLocationHight = tempLength.Substring(2, 2);
                        // Puts the two bytes in high-first order before parsing: the length field
                        // "1200" becomes "0012", which is 18 bytes or 36 characters.
                        string lengthCode = lengthLocationHight + lengthLow;
                        int allDataLength = System.Convert.ToInt32(lengthCode, 16) * 2;
                        // An incomplete frame changes nothing, and "" is returned so the next read
                        // can complete it.
                        if (nindex + allDataLength + 2 + 4 > strRecv.Length) // 长度不够
                        {
                        }
                        else
                        {
                            // The check covers the length field's successors up to, but not
                            // including, the last byte of the counted payload. A length too short
                            // to hold the check byte fails the check.
                            string checkContent = strRecv.Substring(nindex + 2 + 4, Math.Max(allDataLength - 2, 0));
                            string checkNum = "";
                            UtilConverter.GetCheckNum3(checkContent, out checkNum);
                            // The check byte is the last two characters of the frame, at n + 4 +
                            // allDataLength. For allDataLength 16 that is n + 20, inside a
                            // 22-character frame.
                            if (allDataLength >= 2 && checkNum == strRecv.Substring(nindex + allDataLength + 4, 2))
                            {
                                // The status byte sits just before the check byte. A value other
                                // than "00" or "01" leaves the result "", but the frame is still
                                // removed below.
                                string codeSucerr = strRecv.Substring(nindex + allDataLength + 2 + 4 - 4, 2);
                                if (codeSucerr == "00")// 失败
                                {
                                    strRecvRes = string.Format("Error-{0}", strOper);
                                }
                                else if (codeSucerr == "01")// 成功
                                {
                                    strRecvRes = string.Format("OK-{0}", strOper);
                                    // Only a successful "D" command carries flash parameters. The
                                    // curve list is cleared first because getFalshParm only
                                    // appends to it.
                                    if (strRecvRes == "OK-D")
                                    {
                                        list_stuCurveR.Clear();
                                        // Passes the whole frame, from the header through the
                                        // check byte, which is the layout that getFalshParm's
                                        // offsets count from.
                                        getFalshParm(strRecv.Substring(nindex, allDataLength + 2 + 4), ref eRunMode, ref nLedORCamera, ref strCh_Trig, ref list_stuCurveR);
                                    }
                                }
                                // Keeps only the text after this frame, so a following reply
                                // already in the buffer is parsed on the next call.
                                strRecv = strRecv.Substring(nindex + allDataLength + 2 + 4);
                            }
                            else
                            {
                                strRecvRes = "返回不正确 校验错误";
                                // The spoiled frame is dropped too, so the replies after it can
                                // still be read.
                                strRecv = strRecv.Substring(nindex + allDataLength + 2 + 4);
                            }
                        }

                    }
                    else // 命令码错误，再从这找，用递归
                    {
                        strRecvRes = "返回不正确 命令符不正确";
                        // Drops the two header characters so that the next search finds a later
                        // header.
                        strRecv = strRecv.Substring(nindex + 2);
                        if (strRecv.Length >= 8)
                        {
                            AnalysisRecvString(ref strRecv);
                        }
                    }
                }
                else
                { strRecvRes = "返回不正确：没有包头"; }
            }
            catch (Exception)
            {
            }
            // An exception, such as non-hex text in the length field, returns the result reached
            // so far (usually "") and leaves the buffer as it was at that point.
            return strRecvRes;
        }

        /// <summary>
        /// Decodes a complete flash-parameter frame, given as hex characters, into run mode, camera
        /// mode, trigger channel and pulse curves, all written through the ref parameters. The
        /// three single-byte fields and every delay/width word are passed through
        /// UtilConverter.BCutEncrypt twice, with keys taken from the coefficient and frequency
        /// words. An exception stops decoding and keeps whatever was already written.
        /// </summary>
        void getFalshParm(string strCheckContectIn, ref eRunMode eRunModeIn, ref int nLedORCamera, ref string strCh_Trig, ref List<_stuPulseCurve> list_stuCurveR)
        {
            try
            {
                //0分频系数
                string coefLow = strCheckContectIn.Substring(2, 2);
                // The coefficient is the little-endian word at characters 2 to 5; for example,
                // "1000" gives coefCode "0010", which is 16.
                string coefHigh = strCheckContectIn.Substring(4, 2);
                string coefCode = coefHigh + coefLow;
                int intcoef = Convert.ToInt32(coefCode, 16);
                //1频率值
                string freqLow = strCheckContectIn.Substring(8, 2);
                // The frequency word at characters 8 to 11 is read the same way. Its low byte is
                // the second key for the three single-byte fields below.
                string freqHigh = strCheckContectIn.Substring(10, 2);
                string freqCode = freqHigh + freqLow;
                int intFreq = Convert.ToInt32(freqCode, 16);

                //1运行模式
                string strRunModeSecret = strCheckContectIn.Substring(12, 2);
                string strRunModeHalf = UtilConverter.BCutEncrypt(strRunModeSecret, coefLow);
                string strRunMode = UtilConverter.BCutEncrypt(strRunModeHalf, freqLow);
                // Only these two decoded values change the run mode; any other value leaves the
                // caller's value unchanged.
                if (strRunMode == "0001")
                {
                    eRunModeIn = eRunMode.RM_fix;

                }
                else if (strRunMode == "0000")
                {
                    eRunModeIn = eRunMode.RM_float;
                }
                //2与相机联调模式
                string strLedORCameraSecret = strCheckContectIn.Substring(14, 2);
                string strLedORCameraHalf = UtilConverter.BCutEncrypt(strLedORCameraSecret, coefLow);
                string strLedORCamera = UtilConverter.BCutEncrypt(strLedORCameraHalf, freqLow);
                if (strLedORCamera == "0001")
                {
                    strLedORCamera = "1";
                }
                else if (strLedORCamera == "0000")
                {
                    strLedORCamera = "0";
                }
                // A decoded value other than "0001" or "0000" is parsed as hex as it stands, and
                // throws if it is not hex.
                nLedORCamera = Convert.ToInt32(strLedORCamera, 16);

                //3外触发通道
                string strTrigSecret = strCheckContectIn.Substring(16, 2);
                string strTrigHalf = UtilConverter.BCutEncrypt(strTrigSecret, coefLow);
                string strTrig = UtilConverter.BCutEncrypt(strTrigHalf, freqLow);
                // Keeps characters 2 and 3 of the decoded field; they must be decimal digits for
                // the int.Parse further down.
                strCh_Trig = strTrig.Substring(2, 2);


                int index = 1;
                List<string> strAfterDataList = new List<string>();
                // Each step reads one 8-character group: a delay word, then a width word, each
                // with the low byte first. The bound leaves out the last 4 characters, the status
                // and check bytes, so a frame of 18 + 8n + 4 characters gives exactly n groups.
                for (int i = 18; i < strCheckContectIn.Length - 4; i += 8)
                {
                    // Keys change with each group: with intcoef 16 and index 1 the coefficient key
                    // is 17, written "0011".
                    int nCoefKey = intcoef + index;
                    int nFreqKey = intFreq + index;

                    string strCoefKey = nCoefKey.ToString("X").PadLeft(4, '0');// 4位16进制，不足补0
                    string strFreqKey = nFreqKey.ToString("X").PadLeft(4, '0');// 4位16进制，不足补0

                    string delayLow = strCheckContectIn.Substring(i, 2);
                    string delayHigh = strCheckContectIn.Substring(i + 2, 2);
                    string delaySecret = delayHigh + delayLow;
                    string delayHalf = UtilConverter.BCutEncrypt(delaySecret, strCoefKey);
                    string delay = UtilConverter.BCutEncrypt(delayHalf, strFreqKey);
                    strAfterDataList.Add(delay);
                    string widthLow = strCheckContectIn.Substring(i + 4, 2);
                    string widthHigh = strCheckContectIn.Substring(i + 6, 2);
                    string widthSecret = widthHigh + widthLow;
                    string widthHalf = UtilConverter.BCutEncrypt(widthSecret, strCoefKey);
                    string width = UtilConverter.BCutEncrypt(widthHalf, strFreqKey);
                    strAfterDataList.Add(width);
                    index++;
                }

                List<string> strDelayDataList = new List<string>();
                List<string> strWidthDataList = new List<string>();
                for (int j = 0; j < strAfterDataList.Count; j += 2)
                {
                    // Swaps the two bytes of each decoded word. The later loops swap them back, so
                    // the numbers they parse are the decoded words exactly as returned.
                    string tempZ = strAfterDataList[j].Substring(0, 2);
                    string tempL = strAfterDataList[j].Substring(2, 2);
                    strDelayDataList.Add(tempL + tempZ);
                    tempZ = strAfterDataList[j + 1].Substring(0, 2);
                    tempL = strAfterDataList[j + 1].Substring(2, 2);
                    strWidthDataList.Add(tempL + tempZ);
                }

                List<double> delayDataList = new List<double>();// 0 1 2 3 4 5 6 7
                // The last delay word is not turned into a time, so the last group adds no edge.
                for (int j = 0; j < strDelayDataList.Count - 1; j++)
                {
                    string tempZ = strDelayDataList[j].Substring(0, 2);
                    string tempL = strDelayDataList[j].Substring(2, 2);
                    string strtemp = tempL + tempZ;
                    int inttemp = Convert.ToInt32(strtemp, 16);
                    double dwidth = 0.0;
                    if (j == 0)
                    {
                        dwidth = inttemp * dCoff; // ns时间
                    }
                    else
                    {
                        // Times are cumulative. With dCoff 0.5 and decoded delays 4 then 9, the
                        // first edge is at 4 × 0.5 = 2.0 and the second at (9 + 1) × 0.5 + 2.0 =
                        // 7.0.
                        dwidth = (inttemp + 1) * dCoff;
                    }
                    if (j != 0)
                    {
                        dwidth = dwidth + delayDataList[j - 1];
                    }
                    delayDataList.Add(dwidth);
                }
                List<List<string>> result = new List<List<string>>();
                int trigChanle = int.Parse(strCh_Trig);
                int chanleTemp = 0;
                // Channels 0–3 map to name offsets 0–3, and channels 4–7 to offsets 5–8, skipping
                // index 4. Any other number keeps offset 0.
                switch (trigChanle)
                {
                    case 0:
                        chanleTemp = 0;
                        break;
                    case 1:
                        chanleTemp = 1;
                        break;
                    case 2:
                        chanleTemp = 2;
                        break;
                    case 3:
                        chanleTemp = 3;
                        break;
                    case 4:
                        chanleTemp = 5;
                        break;
                    case 5:
                        chanleTemp = 6;
                        break;
                    case 6:
                        chanleTemp = 7;
                        break;
                    case 7:
                        chanleTemp = 8;
                        break;
                }
                // Builds 32 lists, four for each signal i: Light times at 4i, Light levels at
                // 4i+1, TG times at 4i+2 and TG levels at 4i+3. Each list is headed by the name at
                // index chanleTemp + i, which reaches up to chanleTemp + 7.
                for (int i = 0; i < 8; i++)// 8通道的数据准备
                {
                    List<string> listLTime = new List<string>();
                    List<string> listLLevel = new List<string>();
                    listLTime.Add(class_CurveName.strnamesL[chanleTemp + i]);
                    listLLevel.Add(class_CurveName.strnamesL[chanleTemp + i]);
                    result.Add(listLTime);
                    result.Add(listLLevel);

                    List<string> listTTime = new List<string>();
                    List<string> listTLevel = new List<string>();
                    listTTime.Add(class_CurveName.strnamesT[chanleTemp + i]);
                    listTLevel.Add(class_CurveName.strnamesT[chanleTemp + i]);
                    result.Add(listTTime);
                    result.Add(listTLevel);
                }
                // Each edge time is applied to every list pair whose bit is set in the width word
                // of the same group.
                for (int j = 0; j < delayDataList.Count; j++)  //一共delayDataList.Count个有数据的通道
                {
                    string maskLow = strWidthDataList[j].Substring(0, 2);
                    string maskHigh = strWidthDataList[j].Substring(2, 2);
                    string maskCode = maskHigh + maskLow;

                    // The width word is a 16-bit channel mask. Bit k set means the k-th pair of
                    // lists in result changes level at this delay: bit 2i is the i-th Light pair
                    // and bit 2i+1 the i-th TG pair, so each of the 16 bits has its pair.
                    string maskBits = Convert.ToString(Convert.ToInt32(maskCode, 16), 2).PadLeft(16, '0');
                    for (int k = 0; k < maskBits.Length; k++)
                    {
                        if (maskBits[15 - k] == '1') // 如果使能该通道就对数据采集
                        {
                            List<string> listTime = result[k * 2];
                            listTime.Add(delayDataList[j].ToString());
                            result[k * 2] = listTime;

                            List<string> listLevel = result[k * 2 + 1];
                            // The level alternates with the list length. The name alone gives
                            // count 1, so the first edge is "1G0", the second "0G0", and the third
                            // "1G0" again.
                            int countnum = listLevel.Count % 2;
                            listLevel.Add(countnum.ToString() + "G0");
                            result[k * 2 + 1] = listLevel;
                        }
                    }
                }
                //使用的系数
                List<string> strXishu = new List<string>();
                strXishu.Add("Group");
                strXishu.Add(this.dCoff.ToString());
                // Inserting at the front shifts every signal list down by three: after the trigger
                // rows below, the time lists sit at odd indices 3, 5, … and the level lists at
                // even ones.
                result.Insert(0, strXishu);

                //触发通道
                List<string> strTrigValueT = new List<string>();
                List<string> strTrigValueL = new List<string>();
                // The trigger is drawn as one fixed edge pair at 0 and 50. Its name is indexed by
                // the raw trigger channel, not by the mapped offset.
                strTrigValueT.Add(class_CurveName.strnameTrig[trigChanle]);
                strTrigValueT.Add("0");
                strTrigValueT.Add("50");
                strTrigValueL.Add(class_CurveName.strnameTrig[trigChanle]);
                strTrigValueL.Add("1G0");
                strTrigValueL.Add("0G0");
                result.Insert(1, strTrigValueT);
                result.Insert(2, strTrigValueL);

                // Starting at 1 with step 2 visits the trigger time list and then every signal's
                // time list; the level lists and the "Group" row are not read here.
                for (int i = 1; i < result.Count; i += 2)
                {
                    // A list holding only its name, or its name and one time, has no complete
                    // pulse and is skipped.
                    if (result[i].Count < 3)
                    {
                        continue;
                    }
                    _stuPulseCurve stu = new _stuPulseCurve(0);
                    stu.strName = result[i][0];
                    for (int j = 1; j + 1 < result[i].Count; j += 2)
                    {
                        _stuPulse stuData = new _stuPulse();
                        // Example: times "2" and "7" give a pulse with delay 2.0 and width 5.0,
                        // both rounded to one decimal.
                        stuData.nDelay = Math.Round(double.Parse(result[i][j]), 1);
                        // Entries are taken in pairs (start, end). A last time without its end
                        // makes no pulse.
                        stuData.nWidth = Math.Round(double.Parse(result[i][j + 1]) - double.Parse(result[i][j]), 1);
                        stu.list_stuPulse.Add(stuData);
                    }
                    list_stuCurveR.Add(stu);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary> 计算异或校验
        /// 1得到数据部分的所有字符的列表
        /// 2进行异或运算：返回字符串
        /// 3转换为16进制字符串
        /// </summary>
        void GetCheckNum2(string checkContent, out string CheckNum)
        {
            try
            {
                List<string> listBytes = new List<string>();
                // Reads two characters at a time, so an odd-length input throws on its last
                // character and the catch yields "". Empty input gives "00".
                for (int x = 0; x < checkContent.Length; x += 2)
                {
                    listBytes.Add(checkContent.Substring(x, 2));
                }
                int nCheck = 0;
                for (int k = 0; k < listBytes.Count; k++)
                {
                    nCheck = nCheck ^ Convert.ToInt32(listBytes[k], 16);
                }
                // Example: "50000500" gives 0x50^0x00^0x05^0x00 = 0x55, which is "55". "X2" keeps
                // a leading zero, so 0x05 becomes "05".
                CheckNum = nCheck.ToString("X2");
            }
            catch (Exception)
            {
                CheckNum = "";
            }
        }

        /// <summary>
        /// 二进制转化十六进制.2：十六进制
        /// </summary>
        string Binary2Hex(string b, int resLength)
        {
            string temp = "";
            try
            {
                // Example: "1010" parses as 10, which is "A", padded to "000A" for resLength 4.
                // Text that is not base 2 throws and leaves temp "", which comes back as resLength
                // zeros. A longer result is not shortened.
                temp = string.Format("{0:X}", Convert.ToInt32(b, 2));
            }
            catch (Exception)
            { }
            return temp.PadLeft(resLength, '0');
        }

        /// <summary>
        /// 单片机操作符号
        /// </summary>
        internal void SetstrOper(string strCMD2)
        {
            // Must run before any Recv method, since all of them build their search pattern or
            // result text from strOper.
            strOper = strCMD2;
            UtilConverter.ASCITOHex(strCMD2, out strOperNum);  // ask转换为16进制
        }
        #region 查询所有LIGHT

        /// <summary>
        /// 判断100路的亮度返回
        /// </summary>
        internal string RecvRightString_Light(string dataReceived)
        {
            string strRes = "";
            // Shares the strRecv buffer with RecvRightString1, so a partial frame left by one
            // query is seen by the next.
            strRecv += dataReceived;
            strRes = AnalysisRecvString_Light(ref strRecv);
            return strRes;
        }

        string AnalysisRecvString_Light(ref string strRecv)
        {
            // The light list is emptied on every call, including calls that only wait for more
            // data, so it holds values only right after a successful parse.
            list_nlights.Clear();
            string strRecvRes = "";
            try
            {
                // Waits for at least 22 characters before parsing.
                if (strRecv.Length < 22)
                {
                    return strRecvRes;
                }
                string strOperNum1 = "";
                UtilConverter.ASCITOHex(strOper, out strOperNum1);

                int nindex = strRecv.IndexOf(strRecvHeader);
                if (nindex != -1) //找到了包头
                {
                    int nindexOper = strRecv.IndexOf(strOperNum1);
                    if (nindexOper != -1) // 找到指令码位置
                    {
                        string tempLength = strRecv.Substring(nindex + 2, 4);//包头后面4位长度
                        string lengthLow = tempLength.Substring(0, 2);
                        string lengthLocationHight = tempLength.Substring(2, 2);
                        string lengthCode = lengthLocationHight + lengthLow;
                        int allDataLength = System.Convert.ToInt32(lengthCode, 16) * 2;
                        if (nindex + allDataLength + 2 + 4 > strRecv.Length) // 长度不够
                        {
                            // Unlike AnalysisRecvString, a short frame is reported here; the
                            // buffer is still kept for the next read.
                            strRecvRes = "返回不正确 长度不够";
                        }
                        else
                        {
                            string checkContent = strRecv.Substring(nindex + 2 + 4, Math.Max(allDataLength - 2, 0));
                            string checkNum = "";
                            UtilConverter.GetCheckNum3(checkContent, out checkNum);
                            if (allDataLength >= 2 && checkNum == strRecv.Substring(nindex + allDataLength + 4, 2))
                            {
                                string codeSucerr = strRecv.Substring(nindex + allDataLength + 2 + 4 - 4, 2);
                                if (codeSucerr == "00")// 失败
                                {
                                    strRecvRes = string.Format("Error-{0}", strOper);
                                }
                                else if (codeSucerr == "01")// 成功
                                {
                                    strRecvRes = string.Format("OK-{0}", strOper);
                                    // Light values start after the first payload byte and stop
                                    // before the status byte, which is allDataLength − 6
                                    // characters. Example: a count of 103 bytes gives 206
                                    // characters, and 100 one-byte values from 0 to 255.
                                    string strLights = strRecv.Substring(nindex + 2 + 4 + 2, allDataLength - 4 - 2);
                                    for (int i = 0; i < strLights.Length; i += 2)
                                    {
                                        string strLight = strLights.Substring(i , 2);// 内部
                                        int nLight = System.Convert.ToInt32(strLight, 16);
                                        list_nlights.Add(nLight);
                                    }
                                }
                                // Clears the whole buffer, including any text that follows this
                                // frame.
                                strRecv = "";
                            }
                            else
                            {
                                strRecvRes = "返回不正确 校验错误";
                                // The spoiled frame is dropped too, so the replies after it can
                                // still be read.
                                strRecv = strRecv.Substring(nindex + allDataLength + 2 + 4);
                            }
                        }

                    }
                    else // 命令码错误，再从这找，用递归
                    {
                        strRecvRes = "返回不正确 命令符不正确";
                        // Drops the two header characters so that the next search finds a later
                        // header.
                        strRecv = strRecv.Substring(nindex + 2);
                        if (strRecv.Length >= 8)
                        {
                            AnalysisRecvString(ref strRecv);
                        }
                    }
                }
                else
                { strRecvRes = "返回不正确：没有包头"; }
            }
            catch (Exception)
            {
            }
            return strRecvRes;
        }

        #endregion

        /// <summary>
        /// Shared by the flash-parameter and system-parameter decoders; the last successful reply
        /// of either kind sets it.
        /// </summary>
        internal eRunMode eRunMode = eRunMode.RM_float;
        /// <summary>
        /// After a system-parameter reply this holds 8 trigger switches, where index k is bit k of
        /// the switch byte.
        /// </summary>
        internal List<int> list_TrigSwitch = new List<int>();
        internal eTriggerMode eTriggerMode;
        internal EPloarMode eTriggerPolar = EPloarMode.DOWN;
        /// <summary>
        /// After a system-parameter reply this holds 16 lamp switches, where index k is bit k of
        /// the little-endian switch word.
        /// </summary>
        internal List<int> list_nLampSwitch = new List<int>();
        internal List<int> list_nlights = new List<int>();
        #region 查询所有系统参数
        /// <summary>
        /// Parses only the string passed in, whose name hides the strRecv field; nothing is
        /// appended to or kept in the shared buffer.
        /// </summary>
        internal string RecvRightString_SystemParm(string strRecv)
        {
            string strRes = "";
            try
            {
                // Twelve characters is the shortest input that is tried.
                if (strRecv.Length < 12)
                {
                    return strRes;
                }
                string strOperNum1 = "";
                UtilConverter.ASCITOHex(strOper, out strOperNum1);

                int nindex = strRecv.IndexOf(strRecvHeader);
                if (nindex != -1) //找到了包头
                {
                    int nindexOper = strRecv.IndexOf(strOperNum1);
                    if (nindexOper != -1) // 找到指令码位置
                    {
                        string tempLength = strRecv.Substring(nindex + 2, 4);//包头后面4位长度
                        string lengthLow = tempLength.Substring(0, 2);
                        string lengthLocationHight = tempLength.Substring(2, 2);
                        string lengthCode = lengthLocationHight + lengthLow;
                        int allDataLength = System.Convert.ToInt32(lengthCode, 16) * 2;
                        if (nindex + allDataLength + 2 + 4 > strRecv.Length) // 长度不够
                        {
                            strRes = "返回不正确 长度不够";
                        }
                        else
                        {
                            // A byte count of 0 makes this Substring length −2; that throws, and
                            // the catch returns "".
                            string checkContent = strRecv.Substring(nindex + 2 + 4, allDataLength - 2);
                            string checkNum = "";
                            UtilConverter.GetCheckNum3(checkContent, out checkNum);
                            if (checkNum == strRecv.Substring(nindex + allDataLength + 4, 2))
                            {
                                string codeSucerr = strRecv.Substring(nindex + allDataLength + 2 + 4 - 4, 2);
                                if (codeSucerr == "00")// 失败
                                {
                                    strRes = string.Format("Error-{0}", strOper);
                                }
                                else if (codeSucerr == "01")// 成功
                                {
                                    strRes = string.Format("OK-{0}", strOper);
                                    // Payload for GetSystemParm, from after the first payload byte
                                    // up to the status byte. GetSystemParm reads 12 characters of
                                    // it, so a count below 9 bytes throws there and is caught
                                    // here.
                                    string tempstrRecv = strRecv.Substring(nindex + 2 + 4 + 2, allDataLength - 4 - 2);// 这是内部数据

                                    // Cleared first because GetSystemParm only inserts into these
                                    // lists.
                                    list_TrigSwitch.Clear();
                                    list_nLampSwitch.Clear();
                                    GetSystemParm(tempstrRecv, ref eRunMode, ref list_TrigSwitch, ref eTriggerMode, ref eTriggerPolar, ref list_nLampSwitch);// 针对内部数据解析
                                }
                                strRecv = "";
                            }
                            else
                            {
                                strRes = "返回不正确 校验错误";
                            }
                        }

                    }
                    else // 命令码错误，再从这找，用递归
                    {
                        strRes = "返回不正确 命令符不正确";
                        strRecv = strRecv.Substring(nindex + 2);
                        if (strRecv.Length >= 8)
                        {
                            AnalysisRecvString(ref strRecv);
                        }
                    }
                }
                else
                { strRes = "返回不正确：没有包头"; }
            }
            catch (Exception)
            {
            }
            return strRes;
        }

        /// <summary>
        /// Reads six one-byte fields of two hex characters each: run mode, trigger switches,
        /// trigger mode, trigger polarity, and the low and high bytes of the lamp switches. "00"
        /// selects float, soft and UP; any other value selects fix, hard and DOWN. Switch bits are
        /// added to the ref lists without clearing them.
        /// </summary>
        public void GetSystemParm(string strrecvData, ref eRunMode eRunModeIn, ref List<int> list_TrigSwitchIn, ref eTriggerMode eTriggerModeIn, ref EPloarMode eTriggerPolarIn, ref List<int> list_nLampSwitchIn)
        {
            int offset = 0;

            string strRunMode = strrecvData.Substring(offset, 2);
            offset += 2;
            string strTrigSwitch = strrecvData.Substring(offset, 2);
            offset += 2;
            string strTriggerMode = strrecvData.Substring(offset, 2);
            offset += 2;
            string strTriggerPolar = strrecvData.Substring(offset, 2);
            offset += 2;
            string strLampLSwitch = strrecvData.Substring(offset, 2);
            offset += 2;
            string strLampHSwitch = strrecvData.Substring(offset, 2);
            offset += 2;
            // The high byte comes first, so low "01" and high "80" give "8001".
            string strLampSwitch = strLampHSwitch + strLampLSwitch;




            if (strRunMode == "00")
            {
                eRunModeIn = eRunMode.RM_float;
            }
            else
            {
                eRunModeIn = eRunMode.RM_fix;
            }
            string strTrigSwitchBits = Convert.ToString(Convert.ToInt32(strTrigSwitch, 16), 2);
            // Padding gives exactly 8 entries, and inserting each character at the front reverses
            // their order, so list[0] is bit 0. Example: "05" becomes "00000101", which gives
            // [1,0,1,0,0,0,0,0].
            char[] cTrigSwitch = strTrigSwitchBits.PadLeft(8, '0').ToArray();// 反向赋值
            for (int i = 0; i < cTrigSwitch.Length; i++)
            {
                if (cTrigSwitch[i] == '0')
                {
                    list_TrigSwitchIn.Insert(0, 0);
                }
                else
                {
                    list_TrigSwitchIn.Insert(0, 1);
                }
            }

            if (strTriggerMode == "00")
            {
                eTriggerModeIn = eTriggerMode.TM_soft;
            }
            else
            {
                eTriggerModeIn = eTriggerMode.TM_hard;
            }
            if (strTriggerPolar == "00")
            {
                eTriggerPolarIn = EPloarMode.UP;
            }
            else
            {
                eTriggerPolarIn = EPloarMode.DOWN;
            }

            string strLampSwitchBits = Convert.ToString(Convert.ToInt32(strLampSwitch, 16), 2);
            // The same reversal over 16 bits: "8001" gives 1 at index 0 and at index 15, and 0
            // everywhere else.
            char[] cLampSwitch = strLampSwitchBits.PadLeft(16, '0').ToArray();// 反向赋值
            for (int i = 0; i < cLampSwitch.Length; i++)
            {
                if (cLampSwitch[i] == '0')
                {
                    list_nLampSwitchIn.Insert(0, 0);
                }
                else
                {
                    list_nLampSwitchIn.Insert(0, 1);
                }
            }
        }

        #endregion

        /// <summary>
        /// Pulse curves from the last successful "D" reply: the trigger curve first, then one curve
        /// for each signal with at least one complete pulse.
        /// </summary>
        public List<_stuPulseCurve> list_stuCurveR = new List<_stuPulseCurve>(0);
        /// <summary>
        /// Time per delay count. It is multiplied into every edge time and written as the value of
        /// the "Group" row.
        /// </summary>
        public double dCoff = 0.5;
    }
}
