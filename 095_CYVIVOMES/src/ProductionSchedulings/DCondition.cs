using CYVIVO.ObjectModel;

namespace CYVIVO.MES.ProductionSchedulings
{
    /// <summary>
    /// 损耗条件比较方式
    /// </summary>
    public enum DCondition
    {
        /// <summary>
        /// 等于
        /// </summary>
        [Label("等于")]
        Eequal = 0,

        /// <summary>
        /// 大于
        /// </summary>
        [Label("大于")]
        Greater = 1,

        /// <summary>
        /// 大于等于
        /// </summary>
        [Label("大于等于")]
        GreaterEequal = 2,

        /// <summary>
        /// 小于
        /// </summary>
        [Label("小于")]
        Less = 3,

        /// <summary>
        /// 小于等于
        /// </summary>
        [Label("小于等于")]
        LessEequal = 4,
    }
}
