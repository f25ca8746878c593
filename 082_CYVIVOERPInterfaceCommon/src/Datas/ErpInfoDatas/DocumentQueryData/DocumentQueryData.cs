/*
 * Pairs a FormId with the string-to-string dictionary IdNoDic, which starts null.
 */
using System.Collections.Generic;

namespace CYVIVO.ERPInterface.Common.Datas.ErpInfoDatas.DocumentQueryData
{
    public class DocumentQueryData
    {
        public string FormId { get; set; }
        public Dictionary<string,string> IdNoDic { get; set; }
    }
}
