namespace CYVIVO.EventMessages.MES.ProductReport
{
    /// <summary>
    /// 报工类型（WoReportedModel.PrimaryName 的取值）
    /// </summary>
    public static class ProductReportType
    {
        /// <summary>
        /// 投产（排程投产数量）
        /// </summary>
        public const int Producted = 0;

        /// <summary>
        /// 检验（背毛良品/NG）
        /// </summary>
        public const int Inspected = 1;
    }
}
