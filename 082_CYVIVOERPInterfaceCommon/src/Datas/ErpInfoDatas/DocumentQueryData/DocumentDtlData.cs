/*
 * Same shape as DocumentData without No: Id, IsAllow and Remark.
 */
namespace CYVIVO.ERPInterface.Common.Datas.ErpInfoDatas.DocumentQueryData
{
    public class DocumentDtlData
    {
        public string Id { get; set; }

        public bool IsAllow { get; set; }

        public string Remark { get; set; }
    }
}
