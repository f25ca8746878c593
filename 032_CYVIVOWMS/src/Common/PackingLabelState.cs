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
    }
}
