using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Receipt.LabelSplits
{
    /// <summary>
    /// 标签拆分状态
    /// </summary>
    public enum LabelSplitState
    {
        /// <summary>
        /// 保存
        /// </summary>
        [Label("保存")]
        Save = 0,

        /// <summary>
        /// 已完成
        /// </summary>
        [Label("已完成")]
        Finish = 1,

        /// <summary>
        /// 取消
        /// </summary>
        [Label("取消")]
        Cancel = 2

    }
}
