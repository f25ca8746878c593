namespace CYVIVO.ERPInterface.K3.Common.Data.ErpInfoDatas.ShippingOrder
{
    /// <summary>
    /// 直接调拨
    /// </summary>
    public class TransDirectInfo
    {
        /// <summary>
        /// 业务体ID
        /// </summary>
        public string FID { get; set; }
        /// <summary>
        /// 单据编码
        /// </summary>
        public string FBillNo { get; set; }
        /// <summary>
        /// 业务类型
        /// </summary>
        public string FTransferBizType { get; set; }
        /// <summary>
        /// 调拨申请日期
        /// </summary>
        public string FDate { get; set; }
        /// <summary>
        /// 修改日期
        /// </summary>
        public string FModifyDate { get; set; }
        /// <summary>
        /// 分录ID
        /// </summary>
        public string FBillEntry_FEntryID { get; set; }
        /// <summary>
        /// 单据分录序号
        /// </summary>
        public string FBillEntry_FSeq { get; set; }
        /// <summary>
        /// 物料编码
        /// </summary>
        public string FMATERIALID__FNumber { get; set; }
        /// <summary>
        /// 调出数量
        /// </summary>
        public string FQty { get; set; }
        /// <summary>
        /// 调出库存组织
        /// </summary>
        public string FStockOutOrgId__FNumber { get; set; }
        /// <summary>
        /// 调入库存组织
        /// </summary>
        public string FStockOrgId__FNumber { get; set; }
        /// <summary>
        /// 申请调拨仓库
        /// </summary>
        public string FSrcStockID__FNumber { get; set; }
        /// <summary>
        /// 申请调入仓库
        /// </summary>
        public string FDestStockId__FNumber { get; set; }
    }
}
