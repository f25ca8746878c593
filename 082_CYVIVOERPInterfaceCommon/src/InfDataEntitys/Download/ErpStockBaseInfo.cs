namespace CYVIVO.ERPInterface.Common.InfDataEntitys.Download
{
    /// <summary>
    /// ERP 库存类单据查询数据的公共字段：单据内码与仓库编码
    /// </summary>
    public class ErpStockBaseInfo
    {
        /// <summary>
        /// 单据内码
        /// </summary>
        public string FID { get; set; }

        /// <summary>
        /// 仓库编码
        /// </summary>
        public string FSTOCKID__FNumber { get; set; }
    }
}
