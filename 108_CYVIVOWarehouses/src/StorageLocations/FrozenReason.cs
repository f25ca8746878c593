using CYVIVO.ObjectModel;

namespace CYVIVO.Warehouses
{
    /// <summary>
    /// 库位冻结原因
    /// </summary>
    public enum FrozenReason
    {
        /// <summary>
        /// 人工冻结
        /// </summary>
        [Label("人工冻结")]
        Manual = 0,

        /// <summary>
        /// 盘点异常
        /// </summary>
        [Label("盘点异常")]
        StockCheck = 1,

        /// <summary>
        /// 设备异常04（取货位无货）
        /// </summary>
        [Label("设备异常04")]
        Exce04 = 4,

        /// <summary>
        /// 设备异常05（其他设备异常）
        /// </summary>
        [Label("设备异常05")]
        Exce05 = 5,
    }
}
