    /*
     * Holds a list of string lists, created empty with each instance.
     */
    using System.Collections.Generic;

    namespace BX_Export2ExcelClass
    {
        class Export2ExcelClass
        {
            internal List<List<string>> listlist_readRes = new List<List<string>>();
        }
    }
