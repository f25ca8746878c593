namespace CYVIVO.ERPInterface.K3.Common.Data.ErpInfoDatas.OutSourceItemBills
{
    /// <summary>
    /// 【WMS】委外用料清单
    /// </summary>
    public  class OutSourceItemBillInfo
    {
        /// <summary>
        /// 内码
        /// </summary>
        public string FID { get; set; }
        /// <summary>
        /// 单据编码
        /// </summary>
        public string FBillNo { get; set; }
        /// <summary>
        /// 单据状态
        /// </summary>
        public string FDocumentStatus { get; set; }
        /// <summary>
        /// 源单编号
        /// </summary>
        public string FSubReqBillNO { get; set; }
        /// <summary>
        /// 源单行号
        /// </summary>
        public string FSubReqEntrySeq { get; set; }
        /// <summary>
        /// 采购订单编号
        /// </summary>
        public string FPurOrderNo { get; set; }
        /// <summary>
        /// 采购订单行号
        /// </summary>
        public string FPurOrderEntrySeq { get; set; }
        /// <summary>
        /// 成品物料编码
        /// </summary>
        public string FMaterialID__FNumber { get; set; }
        /// <summary>
        /// 表头数量
        /// </summary>
        public string FQty { get; set; }
        /// <summary>
        /// BOM编码
        /// </summary>
        public string FBomId__FNumber { get; set; }
        /// <summary>
        /// 供应商编码
        /// </summary>
        public string FSupplierId__FNumber { get; set; }
        /// <summary>
        /// 修改日期
        /// </summary>
        public string FModifyDate { get; set; }
        /// <summary>
        /// 审核日期
        /// </summary>
        public string FApproveDate { get; set; }
        /// <summary>
        /// 物料清单行内码
        /// </summary>
        public string FEntity_FEntryID { get; set; }
        /// <summary>
        /// 仓库编码
        /// </summary>
        public string FStockId__FNumber { get; set; }
        /// <summary>
        /// 物料编码
        /// </summary>
        public string FMaterialId2__FNumber { get; set; }
        /// <summary>
        /// 未领料数量
        /// </summary>
        public string FNoPickedQty { get; set; }
        /// <summary>
        /// 用料数量
        /// </summary>
        public string FNeedQty2 { get; set; }
        /// <summary>
        /// 源单内码
        /// </summary>
        public string FSubReqEntryId { get; set; }
        /// <summary>
        /// 使用比例
        /// </summary>
        public string FUseRate { get; set; }
        /// <summary>
        /// 分子
        /// </summary>
        public string FNumerator { get; set; }
        /// <summary>
        /// 分母
        /// </summary>
        public string FDenominator { get; set; }
        /// <summary>
        /// 发料类型
        /// </summary>
        public string FIssueType { get; set; }
        /// <summary>
        /// 需求日期
        /// </summary>
        public string FNeedDate2 { get; set; }
        /// <summary>
        /// 物料属性
        /// </summary>
        public string FMaterialType { get; set; }
    }
}
