/*
 * Pairs a FormId with a list of Id strings; the list starts null.
 */
using System.Collections.Generic;

namespace CYVIVO.ERPInterface.Common.Datas.ErpInfoDatas.DocumentQueryData
{
    public class DocumentDtlQueryData
    {
        public string FormId { get; set; }
        public List<string> IdList { get; set; }
    }
}
