using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Labels
{
    /// <summary>
    /// 包装标签日志的操作类型：日志的操作类型即 <see cref="OperateType"/>，这里是其取值的名称
    /// </summary>
    public static class PackingLabelOperateType
    {
        /// <summary>
        /// 报废
        /// </summary>
        public const OperateType Scapped = OperateType.Scrapped;
    }
}
