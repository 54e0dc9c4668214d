/*
 * Turns serial-port settings entered as text into static values shared across the assembly.
 * TransferData returns true only when all four strings are non-empty. Baud rate and data bits are
 * parsed with int.Parse, which throws on non-numeric text because this method has no catch.
 */
using System.IO.Ports;

namespace MultDigltal_Dll_Space
{
    class SerialPortSource
    {
        /// <summary>
        /// 波特率
        /// </summary>
        // 串口
        public static int BauValue;
        public static int DataBit;
        public static StopBits StopBit;
        public static Parity CheckBit;

        /// <summary>
        /// 获取界面数据
        /// </summary>
        public static bool TransferData(ref string bauValue, ref string stopBitValue, ref string checkBit, ref string dataBit)
        {
            // rest becomes true only through the baud rate; each later empty field can set it
            // false, but none sets it back to true.
            bool rest = false;
            if (bauValue != null && bauValue != "")
            {
                BauValue = int.Parse(bauValue);
                rest = true;
            }
            else
            { rest = false; }
            if (stopBitValue != null && stopBitValue != "")
            {
                // Text that matches no case leaves StopBit at its previous value and does not
                // change rest.
                switch (stopBitValue)
                {
                    case ("None"):
                        StopBit = StopBits.None;
                        break;
                    case ("1"):
                        StopBit = StopBits.One;
                        break;
                    case ("1.5"):
                        StopBit = StopBits.OnePointFive;
                        break;
                    case ("2"):
                        StopBit = StopBits.Two;
                        break;
                }
            }
            else
            { rest = false; }
            if (checkBit != null && checkBit != "")
            {
                // Parity works the same way: unmatched text keeps the previous CheckBit and does
                // not change rest.
                switch (checkBit)
                {
                    case ("None"):
                        CheckBit = Parity.None;
                        break;
                    case ("Even"):
                        CheckBit = Parity.Even;
                        break;
                    case ("Odd"):
                        CheckBit = Parity.Odd;
                        break;
                    case ("Mark"):
                        CheckBit = Parity.Mark;
                        break;
                    case ("Space"):
                        CheckBit = Parity.Space;
                        break;
                }
            }
            else
            { rest = false; }
            if (dataBit != null && dataBit != "")
            {
                DataBit = int.Parse(dataBit);
            }
            else
            { rest = false; }

            return rest;
        }
    }
}
