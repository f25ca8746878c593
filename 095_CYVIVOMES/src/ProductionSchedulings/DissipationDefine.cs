using CYVIVO.ObjectModel;

namespace CYVIVO.MES.ProductionSchedulings
{
    /// <summary>
    /// 损耗计算变量
    /// </summary>
    public enum DissipationDefine
    {
        /// <summary>
        /// 用量
        /// </summary>
        [Label("用量")]
        Dosage = 0,

        /// <summary>
        /// 克重
        /// </summary>
        [Label("克重")]
        GramWeight = 1,

        /// <summary>
        /// 幅宽
        /// </summary>
        [Label("幅宽")]
        WidthOfCloth = 2,

        /// <summary>
        /// 幅宽(5米)
        /// </summary>
        [Label("幅宽(5米)")]
        WidthOfClothFive = 3,

        /// <summary>
        /// 间距
        /// </summary>
        [Label("间距")]
        Space = 4,

        /// <summary>
        /// 平面每
        /// </summary>
        [Label("平面每")]
        FlatEvery = 5,

        /// <summary>
        /// 曲面每
        /// </summary>
        [Label("曲面每")]
        CurvedEvery = 6,
    }
}
