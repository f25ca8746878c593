using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Kitting.CapacityFreezeValiditys.Enums
{
    /// <summary>
    /// 订单类型
    /// </summary>
    public enum FrozenOrderType
    {
        /// <summary>
        /// 预测订单
        /// </summary>
        [Label("预测订单")]
        ForecastOrder = 0,

        /// <summary>
        /// 意向订单
        /// </summary>
        [Label("意向订单")]
        IntentionOrder = 10,
    }
}
