namespace CYVIVO.ERPInterface.K3.Common.Data.ErpInfoDatas.ShippingOrder
{
    /// <summary>
    /// 调拨申请
    /// </summary>
    public class TransRequestInfo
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
        /// 单据类型编码
        /// </summary>
        public string FTRANSTYPE { get; set; }
        /// <summary>
        /// 调拨申请日期
        /// </summary>
        public string FDate { get; set; }
        /// <summary>
        /// 修改日期
        /// </summary>
        public string FModifyDate { get; set; }
        /// <summary>
        /// 审核日期
        /// </summary>
        public string FApproveDate { get; set; }
        /// <summary>
        /// 申请调出仓库
        /// </summary>
        public string FStockId__FNumber { get; set; }
        /// <summary>
        /// 申请调入仓库 
        /// </summary>
        public string FStockInId__FNumber { get; set; }
        /// <summary>
        /// 调拨申请备注
        /// </summary>
        public string FRemarks { get; set; }
        /// <summary>
        /// 调拨申请单行内码
        /// </summary>
        public string FEntity_FEntryID { get; set; }
        /// <summary>
        /// 单据分录序号
        /// </summary>
        public string FEntity_FSeq { get; set; }
        /// <summary>
        /// 物料编码
        /// </summary>
        public string FMATERIALID__FNumber { get; set; }
        /// <summary>
        /// 申请调拨基本数量
        /// </summary>
        public string FQty { get; set; }
        /// <summary>
        /// 申请调出库存组织
        /// </summary>
        public string FStockOrgId__FNumber { get; set; }
        /// <summary>
        /// 申请调拨入库存组织
        /// </summary>
        public string FStockOrgInId__FNumber { get; set; }
        /// <summary>
        /// 批号
        /// </summary>
        public string FLot__FNumber { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string FNote { get; set; }
        /// <summary>
        /// Custom field kept under its raw name; it stays null when the source leaves it out.
        /// </summary>
        public string F_evtatro_cus { get; set; }
        /// <summary>
        /// BOM编码
        /// </summary>
        public string FBomId__FNumber { get; set; }
        /// <summary>
        /// 生产日期
        /// </summary>
        public string FProduceDate { get; set; }
        /// <summary>
        /// 失效日期
        /// </summary>
        public string FExpiryDate { get; set; }
    }
}
