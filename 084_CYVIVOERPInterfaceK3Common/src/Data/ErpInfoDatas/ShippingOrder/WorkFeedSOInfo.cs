using CYVIVO.ERPInterface.Common.InfDataEntitys.Download;

namespace CYVIVO.ERPInterface.K3.Common.Data.ErpInfoDatas.ShippingOrder
{
    /// <summary>
    /// 【WMS】工作处理
    /// </summary>
    public class WorkFeedSOInfo
    {
        /// <summary>
        /// 单据内码
        /// </summary>
        public string FID { get; set; }
        /// <summary>
        /// 单据编号
        /// </summary>
        public string FBillNo { get; set; }
        /// <summary>
        /// 单据类型编号
        /// </summary>
        public string FBillType__FNumber { get; set; }
        /// <summary>
        /// 单据日期
        /// </summary>
        public string FDate { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string FDescription { get; set; }
        /// <summary>
        /// 修改日期
        /// </summary>
        public string FModifyDate { get; set; }
        /// <summary>
        /// 审核日期
        /// </summary>
        public string FApproveDate { get; set; }
        /// <summary>
        /// 分录行ID
        /// </summary>
        public string FEntity_FEntryID { get; set; }
        /// <summary>
        /// 单据分录序号
        /// </summary>
        public string FEntity_FSeq { get; set; }

        /// <summary>
        /// 补料仓库编码
        /// </summary>
        public string FSTOCKID__FNumber { get; set; }
        /// <summary>
        /// 补料物料编码
        /// </summary>
        public string FMATERIALID__FNumber { get; set; }

        /// <summary>
        /// 接收数量
        /// </summary>
        public string FAppQty { get; set; }
        /// <summary>
        /// 车间
        /// </summary>
        public string FEntryWorkShopId__FNumber { get; set; }

        /// <summary>
        /// 源单编号
        /// </summary>
        public string FMoBillNo { get; set; }
        /// <summary>
        /// 源单行号
        /// </summary>
        public string FMoEntrySeq { get; set; }
        /// <summary>
        /// 源单分录内码
        /// </summary>
        public string FMoEntryId { get; set; }

        /// <summary>
        /// 补料原因
        /// </summary>
        public string FFeedReasonId__FDATAVALUE { get; set; }
        /// <summary>
        /// 分录备注
        /// </summary>
        public string FEntrtyDescription { get; set; }
    }
}
