namespace CYVIVO.EventMessages.Sap
{
    /// <summary>
    /// SAP 推送的来源单据类型（事件的 ResourceType）
    /// </summary>
    public static class ResourceType
    {
        /// <summary>销售退货入库</summary>
        public const int SALERETASN = 1;
    }
}
