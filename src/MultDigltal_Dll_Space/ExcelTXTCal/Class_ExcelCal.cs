using System;
using System.Collections.Generic;

namespace MultDigltal_Dll_Space.ExcelTXTCal
{
    /// <summary>
    /// 把getCurve构建的表格转为下发的延时和通道掩码
    /// </summary>
    class Class_ExcelCal
    {
        /// <summary>
        /// Row 0 is "Group" and the time per count; then pairs of rows, times then levels. The
        /// trigger pair gives Trig; every other pair, in table order, is one bit of the 16-bit
        /// mask (Light i is bit 2i, TG i is bit 2i+1). listD and listMaskD get one record per
        /// edge time, low byte first, closed by a "0000" record. listT and listMaskT are left as
        /// passed.
        /// </summary>
        internal void GetReadRes(List<List<string>> listlist_readRes,
            ref string Trig, ref List<string> listD, ref List<string> listMaskD,
            ref List<string> listT,
            ref List<string> listMaskT)
        {
            //每个计数的时间，没有时用0.5
            double dCoff = 0.5;
            if (listlist_readRes[0].Count > 1)
            {
                dCoff = double.Parse(listlist_readRes[0][1]);
            }

            //各个计数位置上变化的通道
            SortedDictionary<int, int> dic_nMask = new SortedDictionary<int, int>();
            int nBit = 0;
            for (int i = 1; i + 1 < listlist_readRes.Count; i += 2)
            {
                List<string> list_time = listlist_readRes[i];
                int nTrig = Array.IndexOf(class_CurveName.strnameTrig, list_time[0]);
                if (nTrig != -1)
                {
                    Trig = nTrig.ToString();
                    continue;
                }

                for (int j = 1; j < list_time.Count; j++)
                {
                    if (list_time[j] == "")
                    {
                        continue;
                    }
                    //getCurve2的起始值是delay#组数#显示Delay#显示Width，取delay
                    int nCount = (int)Math.Round(double.Parse(list_time[j].Split('#')[0]) / dCoff, MidpointRounding.AwayFromZero);
                    int nMask = 0;
                    dic_nMask.TryGetValue(nCount, out nMask);
                    dic_nMask[nCount] = nMask | (1 << nBit);
                }
                nBit++;
            }

            // The first delay is the count itself; each later one is the gap minus one, as
            // getFalshParm adds (count + 1) steps after the first record.
            int nLast = -1;
            foreach (KeyValuePair<int, int> kv in dic_nMask)
            {
                listD.Add(LowByteFirst(kv.Key - nLast - 1));
                listMaskD.Add(LowByteFirst(kv.Value));
                nLast = kv.Key;
            }
            listD.Add("0000");
            listMaskD.Add("0000");
        }

        /// <summary>
        /// 4位16进制，低字节在前：0x1234得到"3412"
        /// </summary>
        string LowByteFirst(int n)
        {
            string strHex = UtilConverter.Decimal2Hex(n, 4);
            return strHex.Substring(2, 2) + strHex.Substring(0, 2);
        }
    }
}
