using CYVIVO.ObjectModel;


namespace CYVIVO.Warehouses.BtCmdPrints
{
    /// <summary>
    /// The numeric values are set explicitly; keep them unchanged if they are stored or shared with
    /// printing.
    /// </summary>
    public enum LabelType
    {
        /// <summary>
        /// 库存标签
        /// </summary>
        [Label("库存标签")]
        InvLabel = 0,

        /// <summary>
        /// 生产退料标签
        /// </summary>
        [Label("生产退料标签")]
        RetLabel = 1,

        /// <summary>
        /// 生产领料标签
        /// </summary>
        [Label("生产领料标签")]
        PickLabel = 2,

        /// <summary>
        ///成品装箱标签
        /// </summary>
        [Label("成品装箱标签")]
        FinLabel = 3,
        /// <summary>
        /// 实验记录分类号
        /// </summary>
        [Label("实验记录分类号")]
        EquipmentLabel = 4,
        // 调用方使用的值
        /// <summary>同 FinLabel</summary>
        成品装箱标签 = FinLabel,
    }
}
