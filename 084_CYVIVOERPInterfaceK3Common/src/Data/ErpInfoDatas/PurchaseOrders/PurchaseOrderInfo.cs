namespace CYVIVO.ERPInterface.K3.Common.Data.ErpInfoDatas.PurchaseOrders
{
    /// <summary>
    /// 【WMS】采购订单信息数据
    /// </summary>
    public  class PurchaseOrderInfo
    {
        /// <summary>
        /// 内码
        /// </summary>
        public string FID { get; set; }
        /// <summary>
        /// 单据编号
        /// </summary>
        public string FBillNo { get; set; }
        /// <summary>
        /// 单据状态
        /// </summary>
        public string FDocumentStatus { get; set; }
        /// <summary>
        /// 供应商代码
        /// </summary>
        public string FSupplierId__FNumber { get; set; }
        /// <summary>
        /// 业务类型
        /// </summary>
        public string FBusinessType { get; set; }
        /// <summary>
        /// 单据类型
        /// </summary>
        public string FBillTypeID__FNumber { get; set; }
        /// <summary>
        /// 修改日期
        /// </summary>
        public string FModifyDate { get; set; }
        /// <summary>
        /// 采购订单内码
        /// </summary>
        public string FPOOrderEntry_FEntryid { get; set; }
        /// <summary>
        /// 行号
        /// </summary>
        public string FPOOrderEntry_FSeq { get; set; }
        /// <summary>
        /// 物料编码
        /// </summary>
        public string FMaterialId__FNumber { get; set; }
        /// <summary>
        /// 采购订单数量
        /// </summary>
        public string FQty { get; set; }
        /// <summary>
        /// 采购单位编码
        /// </summary>
        public string FUnitId__FNumber { get; set; }
        /// <summary>
        /// 交货日期
        /// </summary>
        public string FDeliveryDate { get; set; }
        /// <summary>
        /// 采购员
        /// </summary>
        public string FPurchaserId__FNumber { get; set; }
        /// <summary>
        /// 审核日期
        /// </summary>
        public string FApproveDate { get; set; }
        /// <summary>
        /// 可多收数量
        /// </summary>
        public string FDeliveryMaxQty { get; set; }
        /// <summary>
        /// 已收货数量
        /// </summary>
        public string FreceiveQty { get; set; }
        /// <summary>
        /// 计划关闭状态
        /// </summary>
        public string FMRPCloseStatus { get; set; }
        /// <summary>
        /// 业务关闭状态
        /// </summary>
        public string FCloseStatus { get; set; }
        /// <summary>
        /// 计划终止状态
        /// </summary>
        public string FMRPTERMINATESTATUS { get; set; }
        /// <summary>
        /// 行关闭日期
        /// </summary>
        public string FCloseDate { get; set; }
        /// <summary>
        /// 行终止日期
        /// </summary>
        public string FTerminateDate { get; set; }
        /// <summary>
        /// 是否赠品
        /// </summary>
        public string FGIVEAWAY { get; set; }
        /// <summary>
        /// 源单编号
        /// </summary>
        public string FSRCBILLNO { get; set; }
        /// <summary>
        /// 上游表名
        /// </summary>
        public string FPOOrderEntry_Link_FSTableName { get; set; }
        /// <summary>
        /// 上游行ID
        /// </summary>
        public string FPOOrderEntry_Link_FSId { get; set; }
        /// <summary>
        /// 上游单据内码
        /// </summary>
        public string FPOOrderEntry_Link_FSBillId { get; set; }
    }
}
