using CYVIVO.ObjectModel;

namespace CYVIVO.MES.ProductionSchedulings
{
    /// <summary>
    /// 排产工序（按工序分表排产，值存入排产表的 PROCESS 列）
    /// </summary>
    public enum SchedulingProcess
    {
        /// <summary>
        /// 草丝
        /// </summary>
        [Label("草丝")]
        GrassSilk = 0,

        /// <summary>
        /// 加捻
        /// </summary>
        [Label("加捻")]
        Twisting = 1,

        /// <summary>
        /// 簇绒
        /// </summary>
        [Label("簇绒")]
        Tufting = 2,

        /// <summary>
        /// KDK
        /// </summary>
        [Label("KDK")]
        KDK = 3,

        /// <summary>
        /// 母粒
        /// </summary>
        [Label("母粒")]
        Masterbatch = 4,

        /// <summary>
        /// 色母
        /// </summary>
        [Label("色母")]
        ColorMasterbatch = 5,

        /// <summary>
        /// 超市草
        /// </summary>
        [Label("超市草")]
        SupermarketGrass = 6,

        /// <summary>
        /// 环锭纺
        /// </summary>
        [Label("环锭纺")]
        RingSpinning = 7,

        /// <summary>
        /// 背胶
        /// </summary>
        [Label("背胶")]
        AdhesiveBacking = 8,

        /// <summary>
        /// 塑料分料
        /// </summary>
        [Label("塑料分料")]
        PlasticDistributor = 9,

        /// <summary>
        /// PRT底布
        /// </summary>
        [Label("PRT底布")]
        PRTBottom = 10,

        /// <summary>
        /// P料
        /// </summary>
        [Label("P料")]
        PMaterial = 11,

        /// <summary>
        /// 混料
        /// </summary>
        [Label("混料")]
        MixingMaterials = 12,

        /// <summary>
        /// 造粒
        /// </summary>
        [Label("造粒")]
        Granulation = 13,

        /// <summary>
        /// 色浆
        /// </summary>
        [Label("色浆")]
        ColorPaste = 14,
    }
}
