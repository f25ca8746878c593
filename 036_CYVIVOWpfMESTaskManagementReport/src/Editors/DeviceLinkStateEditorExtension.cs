using CYVIVO.MetaModel.View;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports
{
    /// <summary>
    /// 视图配置中为属性选仪器连接状态的编辑器
    /// </summary>
    public static class DeviceLinkStateEditorExtension
    {
        /// <summary>仪器连接状态（状态色块与提示）</summary>
        public static WPFEntityPropertyViewMeta<T> UseDeviceLinkStateEditor<T>(this WPFEntityPropertyViewMeta<T> meta)
            => meta.UseEditor(Editors.DeviceLinkStateEditor.EditorName);
    }
}
