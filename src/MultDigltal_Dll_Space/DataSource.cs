/*
 * Holds one channel's light settings and turns them into command frames for the device. Each part
 * is converted with UtilConverter.ASCITOHex, so a frame is hex text of ASCII characters: "$", the
 * command, the data, "*", a check value from UtilConverter.GetCheckNum over the command and data
 * only, then "0D0A". ToOrderString builds the full settings command "00",
 * ToOrderString_softwareTrigger a short command with a caller-given code, and the static
 * ToOrderRead the read command "01".
 */
using System;

namespace MultDigltal_Dll_Space
{
    /// <summary>
    /// 指令参数
    /// </summary>
    class DataSource
    {
        /// <summary>
        /// 是否点灯
        /// </summary>
        public bool SendFlag = false;

        /// <summary>
        /// 频率间隔(uS)
        /// </summary>
        public string period = "";

        /// <summary>
        /// 延时
        /// </summary>
        public string LightTime;

        /// <summary>
        /// 工作模式
        /// </summary>
        public int wordMode;

        /// <summary>
        /// 亮度
        /// </summary>
        public string Bright;

        /// <summary>
        /// 延时
        /// </summary>
        public string lightDelay;

        /// <summary>
        /// 闪烁次数
        /// </summary>
        public string TwinkleTimes;

        /// <summary>
        /// 同步延时
        /// </summary>
        public string synchroDelay;

        /// <summary>
        /// 通道号
        /// </summary>
        public string CHNum;

        /// <summary>
        /// 电平选择
        /// </summary>
        public bool eleCurrentMode = false;

        /// <summary>
        /// 启动写的通道是否使能
        /// </summary>
        public bool chanleIsEnable;

        public DataSource()
        {
        }

        /// <summary>
        /// 生产命令字节(正常)
        /// </summary>
        public string ToOrderString()
        {
            string strFH = "";
            string strCommandCode = "";
            string modeCode = "";
            string channelNum = "";
            string programModel = "";
            string EleCurrent = "";
            string EndTag = "";
            // Already hex text, so it is appended as it stands rather than passed through
            // ASCITOHex.
            string strEndChar = "0D0A";
            string tempLighttime = "";
            string tempLightDelay = "";
            string tempTwinkleTimes = "";
            string tempsynchroDelay = "";
            string tempBrightValue = "";

            #region 包头
            UtilConverter.ASCITOHex("$", out strFH);
            UtilConverter.ASCITOHex("*", out EndTag);
            // The command code "00" is sent as its two characters.
            UtilConverter.ASCITOHex("00", out strCommandCode);
            #endregion

            UtilConverter.ASCITOHex(CHNum, out channelNum);// 通道号

            #region 通道是否使能
            // The channel-enable flag becomes the single character "A" when set and "5" when not.
            if (chanleIsEnable)
            {
                UtilConverter.ASCITOHex("A", out modeCode);

            }
            else
            {
                UtilConverter.ASCITOHex("5", out modeCode);
            }
            #endregion 

            #region 工作模式
            // Only wordMode 1 to 8 sets a model; any other value leaves programModel "", and the
            // field is left out of the frame. The plain assignments in each case are replaced by
            // the out argument that follows.
            switch (wordMode)
            {
                case 1:
                    programModel = "5A";
                    UtilConverter.ASCITOHex("5A", out programModel);
                    break;
                case 2:
                    programModel = "55";
                    UtilConverter.ASCITOHex("55", out programModel);
                    break;
                case 3:
                    programModel = "AA";
                    UtilConverter.ASCITOHex("AA", out programModel);
                    break;
                case 4:
                    programModel = "A5";
                    UtilConverter.ASCITOHex("A5", out programModel);
                    break;
                case 5:
                    programModel = "A0";
                    UtilConverter.ASCITOHex("A0", out programModel);
                    break;
                case 6:
                    programModel = "AF";
                    UtilConverter.ASCITOHex("AF", out programModel);
                    break;
                case 7:
                    programModel = "AB";
                    UtilConverter.ASCITOHex("AB", out programModel);
                    break;
                case 8:
                    programModel = "AC";
                    UtilConverter.ASCITOHex("AC", out programModel);
                    break;
            }
            #endregion

            #region 电平选择
            if (eleCurrentMode)
            {
                UtilConverter.ASCITOHex("AA", out EleCurrent);

            }
            else
            {
                UtilConverter.ASCITOHex("55", out EleCurrent);
            }
            #endregion

            // Each numeric setting goes through IntToHex with width 4 and is then sent as the hex
            // of the resulting characters.
            string strBright = UtilConverter.IntToHex(Bright, 4);
            UtilConverter.ASCITOHex(strBright, out tempBrightValue);

            string strLightTime = UtilConverter.IntToHex(LightTime, 4);
            UtilConverter.ASCITOHex(strLightTime, out tempLighttime);

            string strLightDelayTime = UtilConverter.IntToHex(lightDelay, 4);
            UtilConverter.ASCITOHex(strLightDelayTime, out tempLightDelay);

            string strTwinkleTimes = UtilConverter.IntToHex(TwinkleTimes, 4);
            UtilConverter.ASCITOHex(strTwinkleTimes, out tempTwinkleTimes);

            string strsynchroDelay = UtilConverter.IntToHex(synchroDelay, 4);
            UtilConverter.ASCITOHex(strsynchroDelay, out tempsynchroDelay);

            string strFullDatapack = strFH + strCommandCode + channelNum + modeCode + programModel + EleCurrent + tempBrightValue + tempLighttime + tempLightDelay + tempTwinkleTimes + tempsynchroDelay + EndTag;
            // The check covers the same fields as the frame, but without "$" and "*". The check
            // value and the end characters are placed after the "*".
            string strCheckConect = strCommandCode + channelNum + modeCode + programModel + EleCurrent + tempBrightValue + tempLighttime + tempLightDelay + tempTwinkleTimes + tempsynchroDelay;
            string strCheckNumValue = "";
            UtilConverter.GetCheckNum(strCheckConect, out strCheckNumValue);  //校验
            strFullDatapack = strFullDatapack + strCheckNumValue + strEndChar;// 校验和结束符
            return strFullDatapack;

        }

        /// <summary>
        /// 生产命令字节(软件触发)
        /// </summary>
        /// <param name="cmdIn">命令码</param>
        internal string ToOrderString_softwareTrigger(string cmdIn)
        {
            string strFH = "";
            string strCommandCode = "";
            string modeCode = "";
            string channelNum = "";
            string EndTag = "";
            string strEndChar = "0D0A";

            UtilConverter.ASCITOHex("$", out strFH);
            UtilConverter.ASCITOHex("*", out EndTag);

            // The caller's code takes the place of the fixed "00"; only the command and channel
            // are sent and checked.
            UtilConverter.ASCITOHex(cmdIn, out strCommandCode);  // 命令码
            UtilConverter.ASCITOHex(CHNum, out channelNum);      // 通道号

            #region 通道是否使能
            if (chanleIsEnable)
            {

                UtilConverter.ASCITOHex("A", out modeCode);

            }
            else
            {
                UtilConverter.ASCITOHex("5", out modeCode);
            }
            #endregion
            string strFullDatapack = strFH + strCommandCode + channelNum + EndTag;
            string strCheckConect = strCommandCode + channelNum;
            string strCheckNumValue = "";
            UtilConverter.GetCheckNum(strCheckConect, out strCheckNumValue);  //校验
            strFullDatapack = strFullDatapack + strCheckNumValue + strEndChar;// 校验和结束符
            return strFullDatapack;

        }

        /// <summary>
        /// 生产读取命令
        /// </summary>
        /// <param name="ChanleNum">通道号</param>
        /// <param name="Datapack">数据包</param>
        public static void ToOrderRead(ref string ChanleNum, out string Datapack)
        {
            // Builds the same frame shape as the trigger command, with the fixed code "01".
            // ChanleNum is passed by ref but only read, and any exception leaves Datapack "".
            try
            {
                string strFH, EndTag, strCommandCode;
                string strEndChar = "0D0A"; //结束符
                string tempChanleNum;
                UtilConverter.ASCITOHex(ChanleNum, out tempChanleNum);
                UtilConverter.ASCITOHex("$", out strFH);
                UtilConverter.ASCITOHex("*", out EndTag);
                UtilConverter.ASCITOHex("01", out strCommandCode);
                Datapack = strFH + strCommandCode + tempChanleNum + EndTag;

                string strCheckNumValue;
                string strCheckConect = strCommandCode + tempChanleNum;
                UtilConverter.GetCheckNum(strCheckConect, out strCheckNumValue);  //校验
                Datapack = Datapack + strCheckNumValue + strEndChar;
            }
            catch (Exception)
            {
                Datapack = "";
            }
        }

        /// <summary>
        /// Static, so a single flag is shared by every DataSource.
        /// </summary>
        public static bool isRead = false; //是否已读取
    }
}
