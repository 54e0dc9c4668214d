/*
 * Reads a tab-separated text file, one row per line, and hands the table to
 * Class_ExcelCal.GetReadRes, which fills the trigger, delay and mask records as it does for a
 * table built in memory. An empty line becomes a row with one empty cell.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace MultDigltal_Dll_Space.ExcelTXTCal
{
    /// <summary>
    /// 从txt读取表格：一行一行，单元格用Tab分隔，与Class_ExcelCal同样计算
    /// </summary>
    class Class_TXTCal
    {
        Class_ExcelCal cls_excelCal = new Class_ExcelCal();

        internal void ReadTXT(string fileName, ref string Trig, ref List<string> listD, ref List<string> listMaskD,
            ref List<string> listT,
            ref List<string> listMaskT)
        {
            List<List<string>> listlist_readRes = File.ReadAllLines(fileName)
                .Select(strLine => strLine.Split('\t').ToList())
                .ToList();

            cls_excelCal.GetReadRes(listlist_readRes,
                ref Trig,
                ref listD,
                ref listMaskD,
                ref listT,
                ref listMaskT);
        }
    }
}
