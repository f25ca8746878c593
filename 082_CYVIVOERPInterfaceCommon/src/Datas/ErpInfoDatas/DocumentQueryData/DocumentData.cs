/*
 * One entry of DocumentApiResult's list: No, Id, an IsAllow flag and a Remark.
 */
namespace CYVIVO.ERPInterface.Common.Datas.ErpInfoDatas.DocumentQueryData
{
    public class DocumentData
    {
        public string No { get; set; }

        public string Id { get; set; }

        public bool IsAllow { get; set; }

        public string Remark { get; set; }
    }
}
