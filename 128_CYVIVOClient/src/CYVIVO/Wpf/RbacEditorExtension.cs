/*
 * Extension methods that choose an editor for a property in view configuration. Each one builds
 * the editor's config, lets the caller adjust it, then registers it with UseEditor under the
 * editor's name.
 */
using System;
using CYVIVO.MetaModel.View;
using CYVIVO.Wpf.Editors;

namespace CYVIVO.Wpf
{
    /// <summary>
    /// 视图配置中为属性选平台的编辑器（119 用到的）
    /// </summary>
    public static class RbacEditorExtension
    {
        /// <summary>图片（byte[]）：显示图片，单击选择图片文件</summary>
        public static WPFEntityPropertyViewMeta<T> UseImageEditor<T>(this WPFEntityPropertyViewMeta<T> meta, Action<BaseEditorConfig> action = null)
        {
            var config = new BaseEditorConfig();
            // The callback runs before UseEditor, so its changes are part of what gets registered.
            action?.Invoke(config);
            return meta.UseEditor(ImageEditor.EditorName, config);
        }

        /// <summary>勾选（bool 属性，平台的勾选框）</summary>
        public static WPFEntityPropertyViewMeta<T> UseCheckDropDownEditor<T>(this WPFEntityPropertyViewMeta<T> meta, Action<BaseEditorConfig> action = null)
        {
            var config = new BaseEditorConfig();
            action?.Invoke(config);
            // Same pattern, using the platform's Boolean editor.
            return meta.UseEditor(PlatformEditorNames.Boolean, config);
        }

        /// <summary>控件由 <paramref name="createEditor"/> 生成（它自己绑定到属性）</summary>
        public static WPFEntityPropertyViewMeta<T> UseDynamicEditor<T>(this WPFEntityPropertyViewMeta<T> meta, Func<PropertyEditor, System.Windows.FrameworkElement> createEditor)
            => meta.UseEditor(DynamicEditor.EditorName, new DynamicEditorConfig { CreateEditor = createEditor });
    }
}
