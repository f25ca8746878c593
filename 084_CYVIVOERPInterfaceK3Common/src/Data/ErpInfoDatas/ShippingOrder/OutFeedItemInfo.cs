/*
 * Carries one record as string properties: header fields, the FEntity_ entry fields, and serial
 * fields (FSerialId, FSerialSubEntity_FSeq, FSerialNo) on the same row. Nothing is parsed or
 * checked here, so dates and quantities reach the consumer as the raw text of the query result.
 */
namespace CYVIVO.ERPInterface.K3.Common.Data.ErpInfoDatas.ShippingOrder
{
    /// <summary>
    /// 生产领料业务单
    /// </summary>
    public class OutFeedItemInfo
    {
        public string FID { get; set; }

        public string FBillNo { get; set; }

        public string FBillType__FNumber { get; set; }
        /// <summary>
        /// 领料日期
        /// </summary>
        public string FDate { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string FDescription { get; set; }

        public string FModifyDate { get; set; }

        public string FApproveDate { get; set; }

        public string FEntity_FEntryID { get; set; }

        public string FEntity_FSeq { get; set; }

        public string FSTOCKID__FNumber { get; set; }

        public string FMATERIALID__FNumber { get; set; }
        /// <summary>
        /// 生产领料
        /// </summary>
        public string FAppQty { get; set; }

        public string FLOT__FNumber { get; set; }

        public string FSUBReqBillNo { get; set; }

        /// <summary>
        /// The three serial fields are stored as they arrive; the class does not relate them to the
        /// entry fields.
        /// </summary>
        public string FSerialId { get; set; }
        public string FSerialSubEntity_FSeq { get; set; }

        public string FSerialNo { get; set; }

    }
}
