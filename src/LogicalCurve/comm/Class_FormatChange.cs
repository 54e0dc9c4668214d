    /*
     * Converts integers and binary text into zero-padded binary or hexadecimal strings, and builds
     * a 0/1 mask string from a list of channel indexes. Each method stands alone and keeps no
     * state.
     */
    using System;
    using System.Collections.Generic;
    using BX_struct_space;
    namespace LogicalCurve.comm
    {
        /// <summary>
        /// 主界面的参数的转换管理
        /// </summary>
        class Class_FormatChange
        {
            #region 十进制转二进制

            /// <summary>
            /// 10进制转二进制字符串
            /// </summary>
            /// <param name="d">转换参数</param>
            /// <param name="resLength">结果的长度</param>
            /// <returns></returns>
            public string Decimal2Binary(int d, int resLength)
            {

                // For a negative d this gives the 32-bit two's complement form, so 32 digits.
                string strTemp = Convert.ToString(d, 2);
                // PadLeft only widens, so a longer result comes back untruncated. Example: d=5 and
                // resLength=8 give "00000101".
                return strTemp.PadLeft(resLength, '0');
            }
            #endregion 十进制转二进制

            #region 十进制和16进制的转换

            internal string Decimal2Hex(int d, int resLength)
            {
                // Hex digits come out in lower case here, unlike Binary2Hex.
                string strTemp = Convert.ToString(d, 16);
                return strTemp.PadLeft(resLength, '0');
            }
            #endregion 十进制和16进制的转换


            #region 二进制和16进制的转换

            /// <summary>
            /// 二进制字符串转为大写的16进制字符串
            /// </summary>
            internal string Binary2Hex(string b, int resLength)
            {
                // Throws when b holds anything but 0 and 1, or more than 32 digits. Example:
                // "1111" gives "F".
                string strTemp = string.Format("{0:X}", Convert.ToInt32(b, 2));
                return strTemp.PadLeft(resLength, '0');
            }
            #endregion 二进制和16进制的转换

           

            #region 通道转成0-1定义数组和16进制数据

            /// <summary>
            /// 获取通道的0-1标定字符串
            /// </summary>
            /// <param name="list_nCh">通道标号列表</param>
            /// <param name="totalChNum">总通道数</param>
            /// <returns></returns>
            internal string getHexFromlistCh(List<int> list_nCh, int totalChNum)
            {
                string strtemp = "0".PadLeft(totalChNum, '0');
                char[] cArray;
                cArray = strtemp.ToCharArray();
                for (int i = 0; i < list_nCh.Count;i++)
                {
                    // Channel 0 is the rightmost character. Example: channels {0,2} with
                    // totalChNum 4 give "0101". An index at or above totalChNum, or a negative
                    // one, throws IndexOutOfRangeException.
                    cArray[strtemp.Length - 1 - list_nCh[i]] = '1';
                }
                strtemp = new string(cArray);
                return strtemp;

            }

            #endregion 通道转成0-1定义数组和16进制数据

        }
    }
