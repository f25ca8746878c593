using CYVIVO.ObjectModel;

namespace CYVIVO.MES.ProductionSchedulings
{
    /// <summary>
    /// 损耗计算方式
    /// </summary>
    public enum Way
    {
        /// <summary>
        /// 附加
        /// </summary>
        [Label("附加")]
        Additional = 0,
    }
}
