/*
 * Edits a flags enum as a row of checkboxes. A ListBox in Multiple selection mode lists every
 * nonzero enum value, and each item is templated as a CheckBox bound to its IsSelected. The
 * property binds to the ListBox's Tag, and two handlers keep Tag and the selection in step. A Tag
 * change re-derives the checks by bit test; a selection change ORs the checked values into a new
 * enum value written to Tag. A shared syncing flag stops each handler from reacting to changes
 * made by the other.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using CYVIVO.MetaModel.View;
using CYVIVO.Reflection;
using CYVIVO.Utils;
using CYVIVO.Wpf.Editors;

namespace CYVIVO.Wpf.Common.Editors
{
    /// <summary>
    /// 多选枚举（位标志）：枚举的每个值一个勾选框，勾选的值按位合并为属性的值
    /// </summary>
    public class MulEnumEditor : PropertyEditor<EditorConfig>
    {
        /// <summary>控件的 Tag 绑定属性的值，勾选与它同步</summary>
        protected override DependencyProperty BindingProperty() => FrameworkElement.TagProperty;

        protected override FrameworkElement CreateEditingElement()
        {
            this.RaisePropertyChangeEvents = true;
            var type = TypeHelper.IgnoreNullable(this.Meta.PropertyType);
            var check = new FrameworkElementFactory(typeof(CheckBox));
            check.SetValue(FrameworkElement.MarginProperty, new Thickness(0, 0, 12, 0));
            check.SetBinding(CheckBox.IsCheckedProperty, new Binding("IsSelected") { Mode = BindingMode.TwoWay, RelativeSource = RelativeSource.TemplatedParent });
            check.SetBinding(ContentControl.ContentProperty, new Binding($"{nameof(ListBoxItem.Content)}.{nameof(EnumViewModel.TranslatedLabel)}") { RelativeSource = RelativeSource.TemplatedParent });
            var listBox = new ListBox
            {
                BorderThickness = new Thickness(0),
                Background = null,
                SelectionMode = SelectionMode.Multiple,
                ItemsSource = EnumViewModel.GetByEnumType(type).Where(p => Convert.ToInt64(p.EnumValue) != 0).ToList(),
                ItemsPanel = new ItemsPanelTemplate(new FrameworkElementFactory(typeof(WrapPanel))),
                ItemContainerStyle = new Style(typeof(ListBoxItem)) { Setters = { new Setter(ListBoxItem.TemplateProperty, new ControlTemplate(typeof(ListBoxItem)) { VisualTree = check }) } },
            };
            // Set while either direction is being applied, so the Tag watcher and SelectionChanged
            // do not feed back into each other.
            var syncing = false;
            Action select = () =>
            {
                syncing = true;
                // A null Tag counts as 0, which leaves every box unchecked.
                var value = listBox.Tag == null ? 0 : Convert.ToInt64(listBox.Tag);
                // Clearing and re-adding raise SelectionChanged, but syncing is true here, so Tag
                // is not rewritten from a half-built selection.
                listBox.SelectedItems.Clear();
                foreach (EnumViewModel item in listBox.ItemsSource)
                    if ((value & Convert.ToInt64(item.EnumValue)) == Convert.ToInt64(item.EnumValue)) listBox.SelectedItems.Add(item);
                syncing = false;
            };
            // DependencyPropertyDescriptor reports every Tag change, including values pushed in by
            // the binding, so external changes update the checks.
            DependencyPropertyDescriptor.FromProperty(FrameworkElement.TagProperty, typeof(ListBox)).AddValueChanged(listBox, (s, e) => { if (!syncing) select(); });
            listBox.SelectionChanged += (s, e) =>
            {
                if (syncing) return;
                syncing = true;
                // ORs the checked values starting from 0, then converts back to the property's
                // enum type with Enum.ToObject. Checking 1 and 4 writes 5; checking nothing writes
                // the zero value.
                listBox.Tag = Enum.ToObject(type, listBox.SelectedItems.Cast<EnumViewModel>().Aggregate(0L, (v, p) => v | Convert.ToInt64(p.EnumValue)));
                syncing = false;
            };
            this.ResetBinding(listBox);
            // Runs once after the binding is attached, so the checks match Tag as it stands then,
            // including a null Tag.
            select();
            this.SetAutomationElement(listBox);
            return listBox;
        }
    }
}
