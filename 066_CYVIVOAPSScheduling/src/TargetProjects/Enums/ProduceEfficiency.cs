using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Scheduling.TargetProjects.Enums
{
    /// <summary>
    /// 生产效率
    /// </summary>
    public enum ProduceEfficiency
    {
        /// <summary>
        /// 效率最高【X=效率最高】
        /// </summary>
        [Label("效率最高【X=效率最高】")]
        EffHighest = 00,

        /// <summary>
        /// 效率偏高【效率平均＜X＜效率最高】
        /// </summary>
        [Label("效率偏高【效率平均＜X＜效率最高】")]
        EffHigher = 10,

        /// <summary>
        /// 效率平均【X=效率平均】
        /// </summary>
        [Label("效率平均【X=效率平均】")]
        EffAverage = 20,

        /// <summary>
        /// 效率偏低【效率最低＜X＜效率平均】
        /// </summary>
        [Label("效率偏低【效率最低＜X＜效率平均】")]
        EffLower = 30,

        /// <summary>
        /// 效率最低【X=效率最低】
        /// </summary>
        [Label("效率最低【X=效率最低】")]
        EffLowest = 40,
        Bad = EffHighest,
        Fair = EffLower,
        Good = EffAverage,
        Normal = EffHigher,
        Ugly = EffLowest,
    }
}
