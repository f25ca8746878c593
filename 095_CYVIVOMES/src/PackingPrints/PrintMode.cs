using CYVIVO.ObjectModel;

namespace CYVIVO.MES.PackingPrints
{
    /// <summary>
    /// 包装号打印方式
    /// </summary>
    public enum PrintMode
    {
        /// <summary>
        /// 满箱时按编码规则生成包装号
        /// </summary>
        [Label("满箱生成")]
        Generate = 0,
        /// <summary>
        /// 提前打印：满箱时取扫入的预打印包装号
        /// </summary>
        [Label("提前打印")]
        InAdvance = 1,
    }
}
