namespace CYVIVO.DONeed
{
    /// <summary>
    /// WMS 投料系对接
    /// </summary>
    public static class DONeedWmsLPS
    {
        /// <summary>
        /// 投料系执行方式
        /// </summary>
        public enum LPSExecutionType
        {
            /// <summary>
            /// 正常（首次）
            /// </summary>
            NormalFirst = 0,
        }
    }

    /// <summary>
    /// 投料系重做方式
    /// </summary>
    public enum LPSRedoType
    {
        /// <summary>
        /// 首次
        /// </summary>
        First = 0,
    }
}
