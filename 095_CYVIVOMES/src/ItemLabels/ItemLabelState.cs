using CYVIVO.ObjectModel;

namespace CYVIVO.MES.ItemLabels
{
    /// <summary>
    /// 物料标签的生产状态（按 int 与 ItemLabel.LabelStatus 比较）
    /// </summary>
    public enum ItemLabelState
    {
        /// <summary>
        /// 已归档：被（预）裁切拆分、不再使用的标签，同 LabelStatus.Splited
        /// </summary>
        [Label("已归档")]
        Archive = 10,
    }
}
