using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.APS.Kitting.AlgorithmTemplates.Demands
{
    /// <summary>
    /// 物料分配方式
    /// </summary>
    [FlagsAttribute]
    public enum AssignMode
    {
        /// <summary>
        /// 主物料分配
        /// </summary>
        [Label("主物料分配")]
        MainItemAssignProcess = 1,

        /// <summary>
        /// 替代物料分配
        /// </summary>
        [Label("替代物料分配")]
        ReplaceItemAssignProcess = 2,

        /// <summary>
        /// 组合物料分配
        /// </summary>
        [Label("组合物料分配")]
        CombinationItemAssignProcess = 4,

        /// <summary>
        ///生产建议补充
        /// </summary>
        [Label("生产建议补充")]
        ProductSuggestProcess = 8,

        /// <summary>
        ///采购建议补充
        /// </summary>
        [Label("采购建议补充")]
        PurchaseSuggestProcess = 16,

        /// <summary>
        /// 安全库存分配
        /// </summary>
        SafetyStockProcess = 32,

        /// <summary>
        /// 专用号分配
        /// </summary>
        [Label("专用号分配")]
        SpecialItemAssignProcess = 64,

        /// <summary>
        /// 优先分配
        /// </summary>
        [Label("优先分配")]
        PriorAssignProcess = 128,

        /// <summary>
        /// 最小库存分配
        /// </summary>
        [Label("最小库存分配")]
        MinStockProcess = 256,

        /// <summary>
        /// 主物料分配(含偏移)
        /// </summary>
        [Label("主物料分配(含偏移)")]
        MainItemOffsetAssignProcess = 512,

    }
}
