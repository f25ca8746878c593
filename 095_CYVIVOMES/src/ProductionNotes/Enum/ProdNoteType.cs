using CYVIVO.ObjectModel;

namespace CYVIVO.MES.ProductionNotes.Enum
{
    /// <summary>
    /// 生产通知单类型
    /// </summary>
    public enum ProdNoteType
    {
        /// <summary>
        /// 草丝
        /// </summary>
        [Label("草丝")]
        Silk = 0,

        /// <summary>
        /// 草坪车间
        /// </summary>
        [Label("草坪车间")]
        LawnWorkShop = 1,

        /// <summary>
        /// 草坪工厂
        /// </summary>
        [Label("草坪工厂")]
        LawnFactory = 2,

        /// <summary>
        /// 生产通知单
        /// </summary>
        [Label("生产通知单")]
        ProductionNote = 3,

        /// <summary>
        /// SUN
        /// </summary>
        [Label("SUN")]
        SUN = 4,

        /// <summary>
        /// LUW
        /// </summary>
        [Label("LUW")]
        LUW = 5,

        /// <summary>
        /// LUW背胶
        /// </summary>
        [Label("LUW背胶")]
        LUW_BACK_GLUE = 6,

        /// <summary>
        /// 卷
        /// </summary>
        [Label("卷")]
        Volumn = 7,

        [Label("返工")]
        ReWork = 8,

        // 调用方使用的别名
        SilkPN = Silk,
        草丝 = Silk,
        Fact = LawnFactory,
        工艺卷 = Volumn,
    }
}
