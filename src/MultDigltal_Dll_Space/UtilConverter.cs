/*
 * Static, stateless hex-string helpers for command frames. They turn characters and integers into
 * uppercase hex, compute a one-byte additive checksum over a hex string, and XOR two hex values to
 * 16 bits.
 */
using System;
using System.Text;

namespace MultDigltal_Dll_Space
{
    /// <summary>
    /// 16进制字符串的转换和校验
    /// </summary>
    static class UtilConverter
    {
        #region 字符和16进制的转换

        /// <summary>
        /// 每个字符的ASCII码转为两位大写16进制："M"得到"4D"，"00"得到"3030"
        /// </summary>
        public static void ASCITOHex(string text, out string hex)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in text)
            {
                sb.Append(((int)c).ToString("X2"));
            }
            hex = sb.ToString();
        }

        /// <summary>
        /// 10进制转大写16进制，左边补0到resLength位：7和4得到"0007"
        /// </summary>
        public static string Decimal2Hex(int d, int resLength)
        {
            // PadLeft only widens: a value that needs more than resLength digits, such as 0x12345
            // with length 4, comes back longer.
            return d.ToString("X").PadLeft(resLength, '0');
        }

        /// <summary>
        /// 10进制字符串转大写16进制，左边补0到resLength位
        /// </summary>
        public static string IntToHex(string strDecimal, int resLength)
        {
            return Decimal2Hex(int.Parse(strDecimal), resLength);
        }
        #endregion 字符和16进制的转换

        #region 校验

        /// <summary>
        /// 校验和取低字节，两位大写16进制
        /// </summary>
        public static string GetCheckNum(int nSum)
        {
            // Only the low byte is kept. Sixteen 0xC8 bytes plus 0x47 sum to 0xCC7, which gives
            // "C7".
            return (nSum & 0xFF).ToString("X2");
        }

        /// <summary>
        /// 16进制字符串中各字节的和，取低字节
        /// </summary>
        public static void GetCheckNum(string strHex, out string strCheck)
        {
            int nSum = 0;
            // Steps two characters at a time, so an odd trailing character is ignored; a pair that
            // is not hex makes Convert.ToInt32 throw FormatException.
            for (int i = 0; i + 1 < strHex.Length; i += 2)
            {
                nSum += Convert.ToInt32(strHex.Substring(i, 2), 16);
            }
            strCheck = GetCheckNum(nSum);
        }

        /// <summary>
        /// 回传包的校验，与GetCheckNum同一规则
        /// </summary>
        public static void GetCheckNum3(string strHex, out string strCheck)
        {
            GetCheckNum(strHex, out strCheck);
        }
        #endregion 校验

        /// <summary>
        /// 两个16进制值异或，保留16位，4位大写16进制："0B"和"0A"得到"0001"。
        /// 用同样的密钥再做一次就还原原值
        /// </summary>
        public static string BCutEncrypt(string a, string b)
        {
            // Masking keeps only the low 16 bits, so "10001" XOR "0" gives "0001".
            int n = (Convert.ToInt32(a, 16) ^ Convert.ToInt32(b, 16)) & 0xFFFF;
            return n.ToString("X4");
        }
    }
}
