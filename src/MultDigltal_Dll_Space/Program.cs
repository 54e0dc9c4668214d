/*
 * Holds connection, framing and licence settings in static fields, so all code in the assembly
 * reads and writes one shared copy.
 */
namespace MultDigltal_Dll_Space
{
    /// <summary>
    /// 单片机
    /// </summary>
    class Program
    {
        public static string IpPlc = string.Empty;
        public static string Port = string.Empty;
        public static string Header = string.Empty;
        public static string Data = string.Empty;
        public static string CheckMode = string.Empty;

        public static int CheckNum;
        public static string EndByte;
        public static int EndByteSg;
        public static string Send;
        public static int count;
        public static string TempStr;
        /// <summary>
        /// Allocated once and shared through static fields, so every user of these buffers sees the
        /// same 300 bytes.
        /// </summary>
        public static byte[] imbuffer = new byte[300];      //加密之前
        public static byte[] ombuffer = new byte[300];      //加密之后
        public static byte[] TempByte = new byte[300];
        public static string Mac;
        public static bool IsReg = false;
        public static bool Runable = false;
        public static string Licenses;
        public static string OutDate = "2013-12-31";
    }
}
