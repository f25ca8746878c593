using CYVIVO.MetaModel.View;

namespace CYVIVO.Wpf.MES
{
    /// <summary>
    /// 视图配置中为属性选 MES 界面的编辑器
    /// </summary>
    public static class EditorExtension
    {
        /// <summary>枚举值排成一行单选</summary>
        public static WPFEntityPropertyViewMeta<T> UseRadioEditor<T>(this WPFEntityPropertyViewMeta<T> meta)
            => meta.UseEditor(Editors.RadioEditor.EditorName);

        /// <summary>工单号（与其他采集界面的工单号同一编辑器）</summary>
        public static WPFEntityPropertyViewMeta<T> UseWorkOrderDetailEditor<T>(this WPFEntityPropertyViewMeta<T> meta)
            => meta.UseEditor("WorkOrderEditor");

        /// <summary>批量拆分数量（批量新增、批量编辑时逐行填写的数量）</summary>
        public static WPFEntityPropertyViewMeta<T> UseBatchSplitQtyEditor<T>(this WPFEntityPropertyViewMeta<T> meta)
            => meta.UseEditor("BatchSplitQtyEditor");
    }
}
