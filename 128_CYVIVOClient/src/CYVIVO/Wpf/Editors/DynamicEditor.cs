/*
 * Hands control creation for a property to a function supplied in the view configuration, and that
 * control binds itself to the property. DynamicEditor calls the config's CreateEditor with itself,
 * then applies the read-only state and the automation identity. DisplayPath gives the binding path
 * the generated control should use: the XPath when set, otherwise the property name.
 */
using System;
using System.Windows;
using CYVIVO.MetaModel.View;

namespace CYVIVO.Wpf.Editors
{
    /// <summary>
    /// 由视图配置给出控件的编辑器（UseDynamicEditor）：控件由设置中的函数生成，并由它自己绑定到属性
    /// （绑定路径：<see cref="DynamicEditorExtension.DisplayPath"/>）
    /// </summary>
    public class DynamicEditor : PropertyEditor<DynamicEditorConfig>
    {
        /// <summary>编辑器的名称</summary>
        public const string EditorName = "Platform_Dynamic";

        /// <summary>
        /// A null binding property because the generated control binds itself. CreateEditingElement
        /// never calls ResetBinding.
        /// </summary>
        protected override DependencyProperty BindingProperty() => null;

        protected override FrameworkElement CreateEditingElement()
        {
            // The ?. and ?? together throw in two cases: when no function is configured, and when
            // the function returns null.
            var element = this.Config.CreateEditor?.Invoke(this)
                ?? throw new InvalidOperationException("属性 {0} 的动态编辑器没有生成控件的函数".FormatArgs(this.Meta.Name));
            // Keeps a control that the function already disabled disabled, and also disables it
            // when the property or the view is read-only.
            element.IsEnabled = element.IsEnabled && !this.IsReadOnly;
            this.SetAutomationElement(element);
            return element;
        }
    }

    /// <summary>动态编辑器的设置：生成控件的函数</summary>
    public class DynamicEditorConfig : BaseEditorConfig
    {
        public Func<PropertyEditor, FrameworkElement> CreateEditor { get; set; }
    }

    public static class DynamicEditorExtension
    {
        /// <summary>控件绑定到属性值的路径（XPath 或属性名）</summary>
        public static string DisplayPath(this WPFEntityPropertyViewMeta meta) => meta.XPath ?? meta.Name;
    }
}
