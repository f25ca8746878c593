/*
 * Wraps a list of DocumentData, which starts empty rather than null.
 */
using System.Collections.Generic;

namespace CYVIVO.ERPInterface.Common.Datas.ErpInfoDatas.DocumentQueryData
{
    public class DocumentApiResult
    {
        public List<DocumentData> DocumentDatas { get; set; }=new List<DocumentData>();   
    }
}
