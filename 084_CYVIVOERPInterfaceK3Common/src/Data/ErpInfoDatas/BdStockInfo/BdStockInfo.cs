namespace CYVIVO.ERPInterface.K3.Common.Data.ErpInfoDatas.BdStockInfo
{
    /// <summary>
    /// 【WMS】仓库基础资料
    /// </summary>
    public class BdStockInfo
    {
        /// <summary>
        /// 主键
        /// </summary>
        public string FStockId { get; set; }
        /// <summary>
        /// 仓库编码
        /// </summary>
        public string FNumber { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string FName { get; set; }
        /// <summary>
        /// 禁用状态
        /// </summary>
        public string FForbidStatus { get; set; }
        /// <summary>
        /// 适用组织内码
        /// </summary>
        public string FUseOrgId { get; set; }
        /// <summary>
        /// 适用组织编码
        /// </summary>
        public string FUseOrgId__FNumber { get; set; }
        /// <summary>
        /// 适用组织名称
        /// </summary>
        public string FUseOrgId__FName { get; set; }
        /// <summary>
        /// 审核状态
        /// </summary>
        public string FDocumentStatus { get; set; }
        /// <summary>
        /// 允许配货
        /// </summary>
        public string FAvailablePicking { get; set; }
    }
}
