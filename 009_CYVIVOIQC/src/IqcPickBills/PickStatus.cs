using CYVIVO.ObjectModel;

namespace CYVIVO.IQC.IqcPickBills
{
    /// <summary>
    /// Picking-bill status. Values count up from ToPick = 0, so new ones go at the end.
    /// </summary>
    public enum PickStatus
    {
        /// <summary>
        /// 待挑选
        /// </summary>
        [Label("待挑选")]
        ToPick = 0,

        /// <summary>
        /// 挑选中
        /// </summary>
        [Label("挑选中")]
        Picking,

        /// <summary>
        /// 已挑选
        /// </summary>
        [Label("已挑选")]
        Picked,

        /// <summary>
        /// 终止挑选
        /// </summary>
        [Label("终止挑选")]
        StopPicked
    }
}
