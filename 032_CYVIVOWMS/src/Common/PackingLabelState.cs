namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// 包装标签序列号的状态：即 <see cref="SNState"/>，这里是其取值的名称
    /// </summary>
    public static class PackingLabelState
    {
        /// <summary>
        /// 在库
        /// </summary>
        public const SNState InStock = SNState.InStock;

        /// <summary>
        /// 已扫描出库（挪料创建出库单时标签随出库单出库）
        /// </summary>
        public const SNState AlreadyScan = SNState.OutStorage;
    }
}
