namespace CYVIVO.ERPInterface.K3.Common.Data.ErpInfoDatas.DeliveryPlanInfos
{
    /// <summary>
    /// Has no document id field, so lines can only be matched by FBillNo together with the order
    /// line id; all values, quantities and dates included, are strings.
    /// </summary>
    public class DeliveryPlanInfo
    {
        /// <summary>
        /// 单据编号
        /// </summary>
        public string FBillNo { get; set; }
        /// <summary>
        /// 销售订单行号
        /// </summary>
        public string FSaleOrderEntry_FSeq { get; set; }
        /// <summary>
        /// 销售订单行内码
        /// </summary>
        public string FSaleOrderEntry_FEntryID { get; set; }
        /// <summary>
        /// 物料(编码)
        /// </summary>
        public string FMaterialId__FNumber { get; set; }
        /// <summary>
        /// 单位(编码)
        /// </summary>
        public string FPriceUnitId__FNumber { get; set; }
        /// <summary>
        /// 订单数量
        /// </summary>
        public string FQty { get; set; }
        /// <summary>
        /// 货期
        /// </summary>
        public string FDeliveryDate { get; set; }
        /// <summary>
        /// 客户(名称)
        /// </summary>
        public string FCustId__FName { get; set; }
        /// <summary>
        /// 出货仓库(编码)
        /// </summary>
        public string FSOStockId__FNumber { get; set; }
        /// <summary>
        /// 审核日期
        /// </summary>
        public string FApproveDate { get; set; }
        /// <summary>
        /// 品号 的FDataValue
        /// </summary>
        public string F_evtatro_PIHAO { get; set; }
        /// <summary>
        /// 预计入库日期
        /// </summary>
        public string F_evtatro_YJRKRQ { get; set; }
        /// <summary>
        /// 生产计划订单
        /// </summary>
        public string F_evtatro_Note_SCAP { get; set; }
        /// <summary>
        /// 修改日期
        /// </summary>
        public string FModifyDate { get; set; }
    }
}
