/*
 * Holds one flattened record as plain string properties. Header fields such as FID, FBillNo, FDate
 * and the modify and approve dates sit beside the FEntity_ entry fields, with no parsing or
 * checks, so any consumer has to convert the text itself.
 */
namespace CYVIVO.ERPInterface.K3.Common.Data.ErpInfoDatas.ShippingOrder
{
    public class OtherOutSOInfo
    {
        public string FID { get; set; }

        public string FBillNo { get; set; }

        public string F_evtatro_ywlx__FNumber { get; set; }

        public string FStockOrgId__FNumber { get; set; }

        public string FDeptId__FNumber { get; set; }

        public string FDate { get; set; }

        public string FNote { get; set; }

        public string FModifyDate { get; set; }

        public string FApproveDate { get; set; }

        public string F_evtatro_llry__FNumber { get; set; }

        public string FEntity_FEntryID { get; set; }

        public string FEntity_FSeq { get; set; }

        public string FSTOCKID__FNumber { get; set; }

        public string FMATERIALID__FNumber { get; set; }

        /// <summary>
        /// The quantity is kept as text, so it must be parsed before any arithmetic; an empty or
        /// malformed value will not convert.
        /// </summary>
        public string FQty { get; set; }

        public string FLOT__FNumber { get; set; }
        
        public string FEntryNote { get; set; }
    }

}
