/*
 * Builds device command frames as strings of hex digits, one internal method per command, each
 * returning the finished frame. Most methods lay a frame out as Head, then the length low byte and
 * high byte, the command byte, the data bytes, and a checksum from UtilConverter.GetCheckNum over
 * the summed byte values of command and data. The length counts command, data and checksum but not
 * Head or the length field itself. setelePWM instead writes a fixed length byte followed by a
 * select byte. MultChParm builds a plain frame first and, because bSecret is set, passes it to
 * MultChParm_Secret. That method parses the frame back by fixed offsets and rebuilds it with a
 * random two-byte key mixed into the channel byte and every data group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LogicalCurve.comm;
using System.Windows.Forms;

namespace MultDigltal_Dll_Space.MultChDigital
{
    class Class_MultChDigital
    {
        /// <summary>
        /// Supplies the Decimal2Hex, getHexFromlistCh and Binary2Hex conversions used below. It is
        /// a separate helper from the static UtilConverter, whose Decimal2Hex all the length fields
        /// use.
        /// </summary>
        Class_FormatChange cls_formatChange = new Class_FormatChange();
        /// <summary>
        /// Set to true here and assigned nowhere else in this class, so MultChParm hands every
        /// frame it builds to MultChParm_Secret.
        /// </summary>
        bool bSecret = true;

        /// <summary>
        /// Builds a frame from a trigger channel given as a decimal string and from pairs of data
        /// and mask strings. listMaskD needs at least as many entries as listD, and each entry
        /// needs at least four characters, or Substring throws. The first two characters of each
        /// entry are taken as the low byte and the next two as the high byte, and they are appended
        /// in that same order, with no swapping.
        /// </summary>
        internal string MultChParm(string Head, string Cmd, string strTrigChanl, List<string> listD, List<string> listMaskD)
        {
            //字符串存储消息包数据，（头部信息固定不变）
            StringBuilder sb = new StringBuilder();

            //----------------两位的命令--------
            string Cmds = "";
            // Cmd's ASCII text is converted to hex. The whole result is parsed below as the
            // command value for the checksum and written as the command field.
            UtilConverter.ASCITOHex(Cmd, out Cmds);

            //校验和
            string jiaoYan = "";

            // Counts the bytes between the length field and the checksum as they are added. The
            // checksum byte itself is added only when the length field is formatted.
            int nLength = 0;
            // Running sum of every byte value that goes into the checksum.
            int nNumber = 0;

            //--------长度域--消息包长度的十六进制字符串---------
            string chang = "";

            //------赋值校验-----
            int nType = int.Parse(Cmds, System.Globalization.NumberStyles.HexNumber);
            nNumber += nType;

            // One byte for the command.
            nLength += 1;

            //-----数据域---
            StringBuilder stbData = new StringBuilder();

            //存储数据域
            //trig通道
            string strchl = cls_formatChange.Decimal2Hex(int.Parse(strTrigChanl), 2);
            // The channel is read as decimal, written as hex, then parsed back from that hex form,
            // so the checksum sums exactly the value that is appended.
            int nchl = int.Parse(strchl, System.Globalization.NumberStyles.HexNumber);

            stbData.Append(strchl);
            nNumber += nchl;
            nLength += 1;



            // Each group adds four bytes (data low, data high, mask low, mask high), and all four
            // are summed into the checksum.
            for (int nLoop = 0; nLoop < listD.Count; nLoop++)
            {
                string strD = listD[nLoop];
                string strMask = listMaskD[nLoop];

                string strPortLowD = strD.Substring(0, 2);
                string strPortHighD = strD.Substring(2, 2);

                string strPortLowMask = strMask.Substring(0, 2);
                string strPortHighMask = strMask.Substring(2, 2);

                int nPortLowD = int.Parse(strPortLowD, System.Globalization.NumberStyles.HexNumber);
                int nPortHighD = int.Parse(strPortHighD, System.Globalization.NumberStyles.HexNumber);

                int nPortLowMask = int.Parse(strPortLowMask, System.Globalization.NumberStyles.HexNumber);
                int nPortHighMask = int.Parse(strPortHighMask, System.Globalization.NumberStyles.HexNumber);

                stbData.Append(strPortLowD);
                stbData.Append(strPortHighD);
                stbData.Append(strPortLowMask);
                stbData.Append(strPortHighMask);

                nNumber += nPortLowD;
                nNumber += nPortHighD;

                nNumber += nPortLowMask;
                nNumber += nPortHighMask;

                nLength += 4;
            }

            //校验位

            jiaoYan = UtilConverter.GetCheckNum(nNumber);

            //-----长度域---
            chang = UtilConverter.Decimal2Hex(nLength + 1, 4);
            //长度的高低位
            string gaoWideChang = chang.Substring(0, 2);
            string diWideChang = chang.Substring(2, 2);


            //封包
            sb.Append(Head);
            // The length goes out low byte first. With two groups nLength is 1 + 1 + 8 = 10, plus
            // 1 for the checksum gives 11, "000B", which is written as "0B00".
            sb.Append(diWideChang);
            sb.Append(gaoWideChang);
            sb.Append(Cmds);
            sb.Append(stbData);
            sb.Append(jiaoYan);

            string strR = sb.ToString();

            if (bSecret)
            {
                // When bSecret is true, the whole frame, Head included, goes to
                // MultChParm_Secret, which reads each field where the two-character Head leaves
                // it.
                strR = MultChParm_Secret(strR);
            }

            return strR;


        }
        /// <summary>
        /// Re-frames a finished MultChParm frame with a fresh random key. It reads fixed offsets
        /// from strData, so strData must start with the 2-char Head, then the two length bytes low
        /// first, the command byte, the trigger channel and 4-byte groups, then a 2-char checksum.
        /// </summary>
        string MultChParm_Secret(string strData)
        {
            string strHead = strData.Substring(0, 2);

            // Substring(6, 2) is the command byte. It goes into the checksum and is copied into the
            // output unchanged.
            string strCmd = strData.Substring(6, 2);

            int nLength = 0;
            int nNumber = 0;

            string jiaoYan;

            int nCmd = int.Parse(strCmd, System.Globalization.NumberStyles.HexNumber);
            nNumber = nNumber + nCmd;

            //生成随机密钥
            string strMiyao = System.Guid.NewGuid().ToString().Replace("-", "").Substring(0, 4);

            // strMiyao is the first four hex digits of a new Guid, so each call gets a fresh key.
            // Byte A is its first two digits and byte B its last two.
            string strMiyaoA = strMiyao.Substring(0, 2);
            string strMiyaoB = strMiyao.Substring(2, 2);

            int nMiyaoA = System.Convert.ToInt32(strMiyaoA, 16);
            int nMiyaoB = System.Convert.ToInt32(strMiyaoB, 16);
            // The whole key as one 16-bit value from 0 to 0xFFFF, used as the base of each group's
            // key.
            int nMiyao = System.Convert.ToInt32(strMiyao, 16);


            // Both key bytes are sent in the frame, so both are summed into the checksum.
            nNumber += nMiyaoA;
            nNumber += nMiyaoB;

            string lengthLow = strData.Substring(2, 2);
            string lengthHigh = strData.Substring(4, 2);
            // The incoming length field is low byte first, so its two bytes are swapped back
            // before parsing. For example, "0B00" becomes "000B", which is 11.
            string lengthCode = lengthHigh + lengthLow;

            int nOldLength = System.Convert.ToInt32(lengthCode, 16);

            // Two more bytes for the key, so an 11-byte plain frame becomes 13.
            nLength = nOldLength + 2;

            //计算长度
            string chang = UtilConverter.Decimal2Hex(nLength, 4);
            // Decimal2Hex gives the high byte first. The final frame writes the low byte first.
            string gaoWideChang = chang.Substring(0, 2);
            string diWideChang = chang.Substring(2, 2);


            StringBuilder stbData = new StringBuilder();

            // Substring(8, 2) is the trigger channel. It is masked twice, first with key byte B and
            // then with the low length byte.
            string strchl = strData.Substring(8, 2);
            string strchlMiyaoB = UtilConverter.BCutEncrypt(strchl, strMiyaoB);
            string strchlSecret = UtilConverter.BCutEncrypt(strchlMiyaoB, diWideChang);

            int nchlSecret = System.Convert.ToInt32(strchlSecret, 16);

            nNumber += nchlSecret;


            // Only chars 2..3 of the result are sent, but the whole value goes into the
            // checksum. Checking against the device has to sum it the same way.
            stbData.Append(strchlSecret.Substring(2, 2));


            // Numbers the groups from 1, so each group gets its own pair of keys.
            int nUseTime = 1;
            // Groups start at char 10, after Head (2), length (4), command (2) and channel (2),
            // and stop before the 2-char checksum. Each pass consumes 8 chars, so the span between
            // must be a multiple of 8 long.
            for (int i = 10; i < strData.Length - 2; )
            {
                string strLowD = strData.Substring(i, 2);
                i = i + 2;
                string strHighD = strData.Substring(i, 2);
                i = i + 2;
                //获取字节
                string strLowMask = strData.Substring(i, 2);
                i = i + 2;
                string strHighMask = strData.Substring(i, 2);
                i = i + 2;


                // Per-group length key. With a new length of 13, the first group uses 14 ("000E")
                // and the second uses 15 ("000F").
                int nLengthKey = nLength + nUseTime;

                // Per-group random key. With a key of 0x1A2B, the first group uses 0x1A2C and the
                // second uses 0x1A2D.
                int nMiyaoKey = nMiyao + nUseTime;


                // PadLeft only widens the string. If nMiyao + nUseTime passes FFFF, strMiyaoKey
                // becomes 5 hex digits.
                string strLengthKey = nLengthKey.ToString("X").PadLeft(4, '0');
                string strMiyaoKey = nMiyaoKey.ToString("X").PadLeft(4, '0');

                //前八位加密
                string strD = strHighD + strLowD;

                // strD is the data word with the high byte first, so it is masked as one 16-bit
                // value. It is masked first with the group's random key, then with the group's
                // length key.
                string strDMiyao = UtilConverter.BCutEncrypt(strD, strMiyaoKey);

                string strDSecret = UtilConverter.BCutEncrypt(strDMiyao, strLengthKey);

                // The masked 4-char result is split back into its high and low bytes.
                string highD = strDSecret.Substring(0, 2);
                string lowD = strDSecret.Substring(2, 2);

                //后八位加密
                string strMask = strHighMask + strLowMask;

                // The mask word goes through the same two steps, with the same two keys, as the
                // data word.
                string strMaskMiyao = UtilConverter.BCutEncrypt(strMask, strMiyaoKey);


                string strMaskSecret = UtilConverter.BCutEncrypt(strMaskMiyao, strLengthKey);

                string highmask = strMaskSecret.Substring(0, 2);
                string lowmask = strMaskSecret.Substring(2, 2);




                // Each masked word goes out low byte first, the data word before the mask word.
                // The receiver expects this byte order inside each encrypted group.
                stbData.Append(lowD);
                stbData.Append(highD);
                stbData.Append(lowmask);
                stbData.Append(highmask);


                // The four bytes are summed into the checksum one by one, in the form they are
                // sent.
                int nHighD = System.Convert.ToInt32(highD, 16);
                int nLowD = System.Convert.ToInt32(lowD, 16);
                int nHighMask = System.Convert.ToInt32(highmask, 16);
                int nLowMask = System.Convert.ToInt32(lowmask, 16);

                nNumber += nHighD;
                nNumber += nLowD;
                nNumber += nHighMask;
                nNumber += nLowMask;


                nUseTime = nUseTime + 1;

            }


            //计算校验码
            jiaoYan = UtilConverter.GetCheckNum(nNumber);


            // The checksum is computed fresh over command, key bytes, channel and groups. The old
            // checksum at the end of strData is dropped.
            StringBuilder sbFinal = new StringBuilder();

            // strHead is the first two chars of strData, so an encrypted frame keeps its Head.
            sbFinal.Append(strHead);
            sbFinal.Append(diWideChang);
            sbFinal.Append(gaoWideChang);
            sbFinal.Append(strCmd);
            // Key byte B is written before byte A, directly after the command.
            sbFinal.Append(strMiyaoB);
            sbFinal.Append(strMiyaoA);
            sbFinal.Append(stbData.ToString());
            sbFinal.Append(jiaoYan);


            string strFinal = sbFinal.ToString();

            return strFinal;
        }



        /// <summary>
        /// 设置数值界面集合光源
        /// </summary>
        /// <param name="Head"></param>
        /// <param name="Cmd"></param>
        /// <param name="eRunModeIn"></param>
        /// <returns></returns>
        internal string LianDong_MultChChange(string Head, string Cmd, BX_struct_space.eRunMode eRunModeIn)
        {
            //字符串存储消息包数据，（头部信息固定不变）
            StringBuilder sb = new StringBuilder();

            //----------------两位的命令--------
            string strCmd = "";
            UtilConverter.ASCITOHex(Cmd, out strCmd);


            //校验和
            string strCheckNum = "";
            //------帧长度-----
            string frame_Long = "";
            //------数据域-----
            string stbData = "";

            // Length 3: the command, one mode byte and the checksum.
            int nLength = 3;
            int nNumber = 0;

            //--------长度域---------
            frame_Long = UtilConverter.Decimal2Hex(nLength, 4);
            //长度的高低位
            string gaoWideChang = frame_Long.Substring(0, 2);
            string diWideChang = frame_Long.Substring(2, 2);

            //存储数据域
            int nSetData = 0;
            // Led maps to 1, None to 0 and Camera to 2. Any other value leaves nSetData at 0.
            if (eRunModeIn == BX_struct_space.eRunMode.Led)
                nSetData = 1;
            else if (eRunModeIn == BX_struct_space.eRunMode.None)
                nSetData = 0;
            else if (eRunModeIn == BX_struct_space.eRunMode.Camera)
                nSetData = 2;

            stbData = UtilConverter.Decimal2Hex(nSetData, 2);

            //------赋值校验-----//
            int nType = int.Parse(strCmd, System.Globalization.NumberStyles.HexNumber);
            // The checksum adds the integer value of the eRunModeIn enum to the command byte.
            // nSetData, the byte actually appended, is not part of this sum.
            nNumber = nType + (int)eRunModeIn;

            strCheckNum = UtilConverter.GetCheckNum(nNumber);

            sb.Append(Head);
            sb.Append(diWideChang);
            sb.Append(gaoWideChang);
            sb.Append(strCmd);
            sb.Append(stbData);
            sb.Append(strCheckNum);

            return sb.ToString();
        }


        /// <summary>
        /// 单双电平触发
        /// </summary>
        internal string SetTriggerMode(string Head, string Cmd, List<int> list_nCh, BX_struct_space.eTriggerMode eTriggerMode, BX_struct_space.EPloarMode eTriggerPolar)
        {
            StringBuilder sb = new StringBuilder();
            string strCmd = "";
            UtilConverter.ASCITOHex(Cmd, out strCmd);
            string strCheckNum = "";
            string frame_Long = "";
            string strTriggerIn = "";
            string strTrigModeIn = "";
            string strTrigPolarIn = "";
            // Length 5: the command, three data bytes (channel byte, trigger mode, polarity) and
            // the checksum.
            int nLength = 5;
            int nNumber = 0;


            frame_Long = UtilConverter.Decimal2Hex(nLength, 4);
            string gaoWide = frame_Long.Substring(0, 2);
            string diWide = frame_Long.Substring(2, 2);
            // The channel list is turned by getHexFromlistCh into a bit string of width 8, then
            // into two hex digits, which is one byte.
            string strList_nCh = cls_formatChange.getHexFromlistCh(list_nCh, 8);
            strTriggerIn = cls_formatChange.Binary2Hex(strList_nCh, 2);

            int nModeTrigger = 0;
            // 沿触发 gives 0 and 电平触发 gives 1. Any other value stays 0.
            if (eTriggerMode == BX_struct_space.eTriggerMode.沿触发)
                nModeTrigger = 0;
            else if (eTriggerMode == BX_struct_space.eTriggerMode.电平触发)
                nModeTrigger = 1;
            strTrigModeIn = UtilConverter.Decimal2Hex(nModeTrigger, 2);

            int nModePolar = 0;
            // 正逻辑 gives 0 and 负逻辑 gives 1. Any other value stays 0.
            if (eTriggerPolar == BX_struct_space.EPloarMode.正逻辑)
                nModePolar = 0;
            else if (eTriggerPolar == BX_struct_space.EPloarMode.负逻辑)
                nModePolar = 1;
            strTrigPolarIn = UtilConverter.Decimal2Hex(nModePolar, 2);

            // Each field is parsed back from its hex form, so the checksum sums exactly what is
            // appended.
            int nCmd = int.Parse(strCmd, System.Globalization.NumberStyles.HexNumber);
            int nData = int.Parse(strTriggerIn, System.Globalization.NumberStyles.HexNumber);
            int nTrigMode = int.Parse(strTrigModeIn, System.Globalization.NumberStyles.HexNumber);
            int nPorlar = int.Parse(strTrigPolarIn, System.Globalization.NumberStyles.HexNumber);

            nNumber = nCmd + nData + nTrigMode + nPorlar;
            strCheckNum = UtilConverter.GetCheckNum(nNumber);

            sb.Append(Head);
            sb.Append(diWide);
            sb.Append(gaoWide);
            sb.Append(strCmd);
            sb.Append(strTriggerIn);
            sb.Append(strTrigModeIn);
            sb.Append(strTrigPolarIn);
            sb.Append(strCheckNum);
            return sb.ToString();

        }

        /// <summary>
        /// 写参数到FLASH
        /// </summary>
        /// <param name="Head"></param>
        /// <param name="Cmd"></param>
        /// <returns></returns>
        internal string SaveParmInFlash(string Head, string Cmd)
        {
            StringBuilder sb = new StringBuilder();
            string strCmd = "";
            UtilConverter.ASCITOHex(Cmd, out strCmd);
            string strCheckNum = "";
            // Length 2: only the command and the checksum, with no data bytes.
            int nLength = 2;
            int nNumber = 0;
            string frame_Long = "";

            frame_Long = UtilConverter.Decimal2Hex(nLength, 4);
            string gaoWide = frame_Long.Substring(0, 2);
            string diWide = frame_Long.Substring(2, 2);

            int nCmd = int.Parse(strCmd, System.Globalization.NumberStyles.HexNumber);
            nNumber = nCmd;
            strCheckNum = UtilConverter.GetCheckNum(nNumber);


            sb.Append(Head);
            sb.Append(diWide);
            sb.Append(gaoWide);
            sb.Append(strCmd);
            sb.Append(strCheckNum);
            return sb.ToString();
        }

        /// <summary>
        /// 读取FLASH中参数
        /// </summary>
        internal string ReadParmfromFlash(string Head, string Cmd, BX_struct_space.eRunMode eRunMode, int nLedORCamera, string strCh_Trig)
        {
            StringBuilder sb = new StringBuilder();
            string strCmd = "";
            UtilConverter.ASCITOHex(Cmd, out strCmd);

            string strCheckNum = "";
            // Length 5: the command, three data bytes and the checksum.
            int nLength = 5;
            int nNumber = 0;
            string frame_Long = "";



            frame_Long = UtilConverter.Decimal2Hex(nLength, 4);
            string gaoWide = frame_Long.Substring(0, 2);
            string diWide = frame_Long.Substring(2, 2);

            int nCmd = int.Parse(strCmd, System.Globalization.NumberStyles.HexNumber);
            // strCh_Trig is appended unchanged and parsed as hex for the checksum. It must be
            // exactly two hex digits for the frame to match its stated length.
            int nTrigCh = int.Parse(strCh_Trig, System.Globalization.NumberStyles.HexNumber);
            int nLedCmera = 0;
            // Only Led gives 1. None, and every other mode, gives 0.
            if (eRunMode == BX_struct_space.eRunMode.Led)
                nLedCmera = 1;
            else if (eRunMode == BX_struct_space.eRunMode.None)
                nLedCmera = 0;
            string strLedCmera = UtilConverter.Decimal2Hex(nLedCmera, 2);
            // nLedORCamera is summed as its int value but written as two hex digits, so it must
            // lie in 0..255 for the sum to match the byte sent.
            string strnLedORCamera = UtilConverter.Decimal2Hex(nLedORCamera, 2);


            nNumber = nCmd + nLedCmera + nLedORCamera + nTrigCh;
            strCheckNum = UtilConverter.GetCheckNum(nNumber);


            sb.Append(Head);
            sb.Append(diWide);
            sb.Append(gaoWide);
            sb.Append(strCmd);
            sb.Append(strLedCmera);
            sb.Append(strnLedORCamera);
            sb.Append(strCh_Trig);
            sb.Append(strCheckNum);
            return sb.ToString();
        }

        /// <summary>
        /// 点亮/熄灭所有通道
        /// </summary>
        internal string LightsLightAll(string Head, string Cmd, List<int> list_nChannel)
        {
            StringBuilder sb = new StringBuilder();
            string strCmd = "";
            UtilConverter.ASCITOHex(Cmd, out strCmd);
            string strCheckNum = "";
            string frame_Long = "";
            // Length 4: the command, a 16-bit channel word and the checksum.
            int nLength = 4;
            int nNumber = 0;


            frame_Long = UtilConverter.Decimal2Hex(nLength, 4);
            string gaoWide = frame_Long.Substring(0, 2);
            string diWide = frame_Long.Substring(2, 2);

            // The channel list becomes a bit string of width 16, then four hex digits. The first
            // two digits are taken as diHigh8Bit and the last two as diLow8Bit.
            string strChangeFromint16 = cls_formatChange.getHexFromlistCh(list_nChannel, 16);
            string strTransformData = cls_formatChange.Binary2Hex(strChangeFromint16, 4);

            string diHigh8Bit = strTransformData.Substring(0, 2);
            string diLow8Bit = strTransformData.Substring(2, 2);

            int nCmd = int.Parse(strCmd, System.Globalization.NumberStyles.HexNumber);
            int nLow8Bit = int.Parse(diLow8Bit, System.Globalization.NumberStyles.HexNumber);
            int nHigh8Bit = int.Parse(diHigh8Bit, System.Globalization.NumberStyles.HexNumber);

            nNumber = nCmd + nLow8Bit + nHigh8Bit;

            strCheckNum = UtilConverter.GetCheckNum(nNumber);


            sb.Append(Head);
            sb.Append(diWide);
            sb.Append(gaoWide);
            sb.Append(strCmd);
            // The last two digits are written before the first two, so the word goes out low byte
            // first.
            sb.Append(diLow8Bit);
            sb.Append(diHigh8Bit);
            sb.Append(strCheckNum);
            return sb.ToString();

        }

        /// <summary>
        /// 8路亮度设置
        /// </summary>
        /// <param name="Head"></param>
        /// <param name="Cmd"></param>
        /// <returns></returns>
        internal string setBright(string Head, string Cmd, List<int> list_nBrightIn)
        {
            StringBuilder sb = new StringBuilder();
            string strCmd = "";
            UtilConverter.ASCITOHex(Cmd, out strCmd);
            string strCheckNum = "";


            string frame_Long = "";
            // Length is fixed at 18, which leaves room for 16 one-byte values beside the command
            // and checksum. It does not follow list_nBrightIn.Count.
            int nLength = 18;
            int nNumber = 0;

            frame_Long = UtilConverter.Decimal2Hex(nLength, 4);
            string gaoWide = frame_Long.Substring(0, 2);
            string diWide = frame_Long.Substring(2, 2);

            int nCmd = int.Parse(strCmd, System.Globalization.NumberStyles.HexNumber);
            nNumber = nNumber + nCmd;

            StringBuilder strstBright = new StringBuilder();



            for (int i = 0; i < list_nBrightIn.Count; i++)
            {
                string strBrightIn = cls_formatChange.Decimal2Hex(list_nBrightIn[i], 2);
                strstBright.Append(strBrightIn);
                // The raw int is summed, so it matches the two hex digits appended only when the
                // value lies in 0..255.
                nNumber = nNumber + (list_nBrightIn[i]);
            }


            strCheckNum = UtilConverter.GetCheckNum(nNumber);


            sb.Append(Head);
            sb.Append(diWide);
            sb.Append(gaoWide);
            sb.Append(strCmd);
            sb.Append(strstBright);
            sb.Append(strCheckNum);
            return sb.ToString();

        }

        /// <summary>
        /// 光源映射
        /// </summary>
        internal string softwareChannelMapping(string Head, string Cmd, List<int> list_nChannelIn)
        {
            StringBuilder sb = new StringBuilder();
            string strCmd = "";
            UtilConverter.ASCITOHex(Cmd, out strCmd);
            string strCheckStrChannelMapping = "";
            string strCheckNum = "";

            string frame_Long = "";
            // Length 3: the command, one mapping byte made from an 8-wide channel bit string, and
            // the checksum.
            int nLength = 3;
            int nNumber = 0;
            
            frame_Long = UtilConverter.Decimal2Hex(nLength, 4);
            string gaoWide = frame_Long.Substring(0, 2);
            string diWide = frame_Long.Substring(2, 2);

            string strList_nChannelIn = cls_formatChange.getHexFromlistCh(list_nChannelIn, 8);
            strCheckStrChannelMapping = cls_formatChange.Binary2Hex(strList_nChannelIn, 2);
            int nCmd = int.Parse(strCmd, System.Globalization.NumberStyles.HexNumber);
            int nCheckStrChannelMapping = int.Parse(strCheckStrChannelMapping, System.Globalization.NumberStyles.HexNumber);
            

            nNumber = nCmd + nCheckStrChannelMapping;
            strCheckNum = UtilConverter.GetCheckNum(nNumber);


            sb.Append(Head);
            sb.Append(diWide);
            sb.Append(gaoWide);
            sb.Append(strCmd);
            sb.Append(strCheckStrChannelMapping);
            sb.Append(strCheckNum);
            return sb.ToString();

        }

        /// <summary>
        /// 软件触发信号使能
        /// </summary>
        internal string SoftTrigEnable(string Head, string Cmd, bool benable)
        {
            StringBuilder sb = new StringBuilder();
            string strCmd = "";
            UtilConverter.ASCITOHex(Cmd, out strCmd);
            string strCheckNum = "";
            string strTrigBenable = "";
            string frame_Long = "";
            int nLength = 3;
            int nNumber = 0;


            frame_Long = UtilConverter.Decimal2Hex(nLength, 4);
            string gaoWide = frame_Long.Substring(0, 2);
            string diWide = frame_Long.Substring(2, 2);
            // The flag becomes one data byte, 01 or 00, and that same value is added to the
            // checksum.
            if (benable)
            {
                strTrigBenable = "01";
            }
            else
            {
                strTrigBenable = "00";
            }

            int nCmd = int.Parse(strCmd, System.Globalization.NumberStyles.HexNumber);
            int nTrigBenable = int.Parse(strTrigBenable, System.Globalization.NumberStyles.HexNumber);



            nNumber = nCmd + nTrigBenable;

            strCheckNum = UtilConverter.GetCheckNum(nNumber);


            sb.Append(Head);
            sb.Append(diWide);
            sb.Append(gaoWide);
            sb.Append(strCmd);
            sb.Append(strTrigBenable);
            sb.Append(strCheckNum);
            return sb.ToString();
        }

        /// <summary>
        /// Builds the same three-byte frame shape as SoftTrigEnable: the command, 01 or 00 for
        /// bEnable, and the checksum.
        /// </summary>
        internal string setAutoFeedBackEnable(string Head, string Cmd, bool bEnable)
        {
            StringBuilder sb = new StringBuilder();
            string strCmd = "";
            UtilConverter.ASCITOHex(Cmd, out strCmd);
            string strCheckNum = "";
            string strContorlAuto = "";

            
            string frame_Long = "";
            int nLength = 3;
            int nNumber = 0;


            frame_Long = UtilConverter.Decimal2Hex(nLength, 4);
            string gaoWide = frame_Long.Substring(0, 2);
            string diWide = frame_Long.Substring(2, 2);
            if (bEnable)
            {
                strContorlAuto = "01";
            }
            else
            {
                strContorlAuto = "00";
            }

            int nCmd = int.Parse(strCmd, System.Globalization.NumberStyles.HexNumber);
            int nContorlAuotomatic = int.Parse(strContorlAuto, System.Globalization.NumberStyles.HexNumber);

            nNumber = nCmd + nContorlAuotomatic;


            strCheckNum = UtilConverter.GetCheckNum(nNumber);


            sb.Append(Head);
            sb.Append(diWide);
            sb.Append(gaoWide);
            sb.Append(strCmd);
            sb.Append(strContorlAuto);
            sb.Append(strCheckNum);
            return sb.ToString();
        }

        /// <summary>
        /// 读取光源状态
        /// </summary>
        internal string ReadLight(string Head, string Cmd)
        {
            // Builds the same frame shape as SaveParmInFlash (command and checksum only, length
            // 2); only Cmd differs.
            StringBuilder sb = new StringBuilder();
            string strCmd = "";
            UtilConverter.ASCITOHex(Cmd, out strCmd);
            string strCheckNum = "";
            string frame_Long = "";//长度域
            int nLength = 2;
            int nNumber = 0;


            frame_Long = UtilConverter.Decimal2Hex(nLength, 4);
            string gaoWide = frame_Long.Substring(0, 2);
            string diWide = frame_Long.Substring(2, 2);

            int nCmd = int.Parse(strCmd, System.Globalization.NumberStyles.HexNumber);

            nNumber = nCmd;


            strCheckNum = UtilConverter.GetCheckNum(nNumber);


            sb.Append(Head);
            sb.Append(diWide);
            sb.Append(gaoWide);
            sb.Append(strCmd);
            sb.Append(strCheckNum);
            return sb.ToString();
        }

        /// <summary>
        /// 开关设置
        /// </summary>
        /// <param name="Head"></param>
        /// <param name="Cmd"></param>
        /// <returns></returns>
        internal string SetSwitch(string Head, string Cmd, List<bool> list_bSwitchIn)
        {
            StringBuilder sb = new StringBuilder();
            string strCmd = "";
            UtilConverter.ASCITOHex(Cmd, out strCmd);
            string strCheckNum = "";
            string strSwitch = "";
            string frame_Long = "";
            // The length counts the command, a 16-bit switch word and the checksum.
            int nLength = 4;
            int nNumber = 0;
            StringBuilder stcchSwitchon = new StringBuilder();
            string strchSwitchon;
            

            frame_Long = UtilConverter.Decimal2Hex(nLength, 4);
            string gaoWide = frame_Long.Substring(0, 2);
            string diWide = frame_Long.Substring(2, 2);

            // Walks the list from the end, so the last switch becomes the first character of the
            // bit string and entry 0 becomes the last. Each entry adds exactly one '1' or '0'.
            for (int i = list_bSwitchIn.Count - 1;  i >= 0; i--)
            {
                if (list_bSwitchIn[i])
                {
                    stcchSwitchon.Append(1);
                }
                else if (false == list_bSwitchIn[i])
                {
                    stcchSwitchon.Append(0);
                }
            }
            
            strchSwitchon = stcchSwitchon.ToString();
            // The switch state is sent as 4 hex digits, two data bytes.
            strSwitch = cls_formatChange.Binary2Hex(strchSwitchon, 4);
            

            int nCmd = int.Parse(strCmd, System.Globalization.NumberStyles.HexNumber);
            int nSwitch = int.Parse(strSwitch, System.Globalization.NumberStyles.HexNumber);


            // Both bytes of the switch word go into the checksum.
            nNumber = nCmd + (nSwitch >> 8) + (nSwitch & 0xFF);
            strCheckNum = UtilConverter.GetCheckNum(nNumber);


            sb.Append(Head);
            sb.Append(diWide);
            sb.Append(gaoWide);
            sb.Append(strCmd);
            // Digits 2..3 are written before digits 0..1, so the switch word goes out low byte
            // first.
            sb.Append(strSwitch.Substring(2, 2));
            sb.Append(strSwitch.Substring(0, 2));
            sb.Append(strCheckNum);
            return sb.ToString();
        }


        /// <summary>
        /// 设置电子调焦
        /// </summary>
        internal string setelePWM(string Head, string Cmd, List<int> list_nEleIn, List<int> list_nElePerIn)
        {
            StringBuilder sb = new StringBuilder();

            string strCmd = "";
            // The length is fixed at 0x42, and only its low byte, "42", is written, followed by
            // the select byte "00" where the high length byte would normally go.
            string strChooseValue = "00";//电子调焦选择延时/占空比值
            string frame_Long = "42";//长度域
            int nNumber = 0;
            UtilConverter.ASCITOHex(Cmd, out strCmd);
            int nCmd = int.Parse(strCmd, System.Globalization.NumberStyles.HexNumber);
            nNumber = nNumber + nCmd;

            StringBuilder sbtemp = new StringBuilder();

            // list_nElePerIn must be at least as long as list_nEleIn. Each 16-bit value is sent
            // low byte first, the per value before the ele value.
            for (int i = 0; i < list_nEleIn.Count; i++)
            {
                // Each value becomes four hex digits, high byte first. For example, 300 gives
                // "012C", which is split into high 01 and low 2C and written as "2C01".
                string strEleIn = UtilConverter.Decimal2Hex(list_nEleIn[i], 4);
                string highWideints = strEleIn.Substring(0, 2);
                string lowWideints = strEleIn.Substring(2, 2);

                string strElePerIn = UtilConverter.Decimal2Hex(list_nElePerIn[i], 4);
                string highWideElePerInt = strElePerIn.Substring(0, 2);
                string lowWideElePerInt = strElePerIn.Substring(2, 2);

                sbtemp.Append(lowWideElePerInt);
                sbtemp.Append(highWideElePerInt);
                sbtemp.Append(lowWideints);
                sbtemp.Append(highWideints);

                int nlowWideElePerInt = int.Parse(lowWideElePerInt, System.Globalization.NumberStyles.HexNumber);
                int nhighWideElePerInt = int.Parse(highWideElePerInt, System.Globalization.NumberStyles.HexNumber);
                int nlowWideints = int.Parse(lowWideints, System.Globalization.NumberStyles.HexNumber);
                int nhighWideints = int.Parse(highWideints, System.Globalization.NumberStyles.HexNumber);


                nNumber = nNumber + nlowWideElePerInt;
                nNumber = nNumber + nhighWideElePerInt;
                nNumber = nNumber + nlowWideints;
                nNumber = nNumber + nhighWideints;


            }

            // Eight groups of four zero bytes follow the real values. They are not summed, and as
            // zeros they would leave the checksum unchanged anyway.
            for (int i = 0; i < 8; i++)
            {
                sbtemp.Append("00");
                sbtemp.Append("00");
                sbtemp.Append("00");
                sbtemp.Append("00");
            }

            // With eight entries, the frame carries 32 value bytes and 32 zero bytes. Adding the
            // command and checksum gives 66, which equals the fixed length 0x42.
            string strCheckNum = UtilConverter.GetCheckNum(nNumber);

            sb.Append(Head);
            sb.Append(frame_Long);
            sb.Append(strChooseValue);
            sb.Append(strCmd);
            sb.Append(sbtemp.ToString());
            sb.Append(strCheckNum);
            return sb.ToString();
        }

    }
}
