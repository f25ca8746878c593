using System;
using CYVIVO.MetaModel.View;

namespace CYVIVO.Wpf.MES.Editors
{
    /// <summary>
    /// 视图配置中为属性选按钮编辑器：View.Property(p =&gt; p.OnClick).UseButtonEditor(c =&gt; c.Text = "报工")
    /// </summary>
    public static class ButtonEditorExtension
    {
        public static WPFEntityPropertyViewMeta<T> UseButtonEditor<T>(this WPFEntityPropertyViewMeta<T> meta, Action<ButtonEditorConfig> action = null)
        {
            var config = new ButtonEditorConfig();
            action?.Invoke(config);
            return meta.UseEditor(ButtonEditor.EditorName, config);
        }
    }
}
