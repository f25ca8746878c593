/*
 * Edits the list of values of a PropertyValueViewModel as one semicolon-separated string.
 * PropertyValueEditor skips the normal binding. It writes the joined values into the text box once
 * when the control is created, and on each lost focus it splits the text and assigns the result
 * back to the model's Values. The view-configuration extensions below select it, or the
 * entity-selection dropdown, for a property.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CYVIVO.Items.ViewModels;
using CYVIVO.MetaModel.View;
using CYVIVO.Wpf.Editors;

namespace CYVIVO.Wpf.Editors
{
    /// <summary>
    /// 属性值（<see cref="PropertyValueViewModel"/>）的取值：以分号分隔显示各个值，编辑后按分号拆分写回取值
    /// </summary>
    public class PropertyValueEditor : PropertyEditor<BaseEditorConfig>
    {
        /// <summary>编辑器的名称（UsePropertyValueEditor）</summary>
        public const string EditorName = "Platform_PropertyValue";

        protected override DependencyProperty BindingProperty() => TextBox.TextProperty;

        protected override FrameworkElement CreateEditingElement()
        {
            // The editor works only when the edited object is a PropertyValueViewModel. Otherwise
            // the text box stays empty and read-only.
            var model = this.Context.CurrentObject as PropertyValueViewModel;
            var textBox = new TextBox { IsReadOnly = this.IsReadOnly || model == null };
            if (model != null)
            {
                // Set once at creation. Later changes to model.Values do not refresh the text.
                textBox.Text = string.Join(";", model.Values);
                // Splits on semicolons, drops empty pieces, then trims. Example: "a; b;;c " gives
                // a, b, c, but "a; ;b" keeps an empty middle entry, because the blank piece is
                // only emptied by the trim that runs after the removal.
                textBox.LostFocus += (s, e) => model.Values = textBox.Text.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(v => v.Trim()).ToList();
            }
            this.SetAutomationElement(textBox);
            return textBox;
        }
    }
}

namespace CYVIVO.Wpf
{
    /// <summary>
    /// 视图配置中为物料属性选编辑器（030 的工单属性值用到的）
    /// </summary>
    public static class PropertyValueEditorExtension
    {
        /// <summary>属性定义：下拉选择物料属性定义</summary>
        public static WPFEntityPropertyViewMeta<T> UseItemPropertyDefinitionEditor<T>(this WPFEntityPropertyViewMeta<T> meta)
            => meta.UseEditor(PlatformEditorNames.EntitySelectionDropDown);

        /// <summary>属性值的取值（<see cref="PropertyValueEditor"/>）</summary>
        public static WPFEntityPropertyViewMeta<T> UsePropertyValueEditor<T>(this WPFEntityPropertyViewMeta<T> meta)
            => meta.UseEditor(PropertyValueEditor.EditorName);
    }
}
