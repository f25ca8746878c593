/*
 * A date-range editor, its config and a registration helper. Building the element creates a
 * DateRange from the config and records it in the owning query view's DateRanges under the
 * property meta. It then shows two DatePickers bound two-way to the range's BeginValue and
 * EndValue. UseDateRangeEditor registers the editor type under its name and then attaches a fresh
 * config.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using CYVIVO.MetaModel.View;
using CYVIVO.ObjectModel;

namespace CYVIVO.Wpf.Editors
{
    /// <summary>
    /// 日期范围编辑器的设置：精度（YearMonthDay 等只比较日期）与初始的范围类型
    /// </summary>
    [Serializable]
    public class DateRangeEditorConfig : BaseEditorConfig
    {
        /// <summary>
        /// Defaults are full DateTime precision and the All range type.
        /// </summary>
        public DateTimePart DateTimePart { get; set; } = DateTimePart.DateTime;

        public DateRangeType DateRangeType { get; set; } = DateRangeType.All;
    }

    /// <summary>
    /// 日期范围（查询视图中的日期属性）：开始与结束两个日期，范围登记在所在的查询视图上，查询时按它筛选
    /// </summary>
    public class DateRangeEditor : PropertyEditor<DateRangeEditorConfig>
    {
        public const string EditorName = "Platform_DateRange";

        /// <summary>编辑的范围</summary>
        public DateRange Range { get; private set; }

        /// <summary>
        /// SelectedDate is reported as the binding property, but the pickers below bind to the
        /// DateRange, not to the entity property.
        /// </summary>
        protected override DependencyProperty BindingProperty() => DatePicker.SelectedDateProperty;

        protected override FrameworkElement CreateEditingElement()
        {
            // A new range is made each time the element is built. Rebuilding replaces the range
            // and overwrites the DateRanges entry for the same meta.
            this.Range = new DateRange(this.Config.DateRangeType) { DateTimePart = this.Config.DateTimePart };
            // Outside a query view, the range is kept only on this editor.
            if (this.Context.View is QueryLogicalView query) query.DateRanges[this.Meta] = this.Range;
            var panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.Add(this.CreatePicker(nameof(DateRange.BeginValue)));
            panel.Children.Add(new TextBlock { Text = "~", Margin = new Thickness(4, 0, 4, 0), VerticalAlignment = VerticalAlignment.Center });
            panel.Children.Add(this.CreatePicker(nameof(DateRange.EndValue)));
            this.SetAutomationElement(panel);
            return panel;
        }

        private DatePicker CreatePicker(string path)
        {
            // The read-only state is read once, when the picker is created, and the picker is
            // disabled rather than made read-only.
            var picker = new DatePicker { IsEnabled = !this.IsReadOnly };
            // The path names a DateRange member, such as BeginValue, and two-way mode writes the
            // picked date back to the range.
            picker.SetBinding(DatePicker.SelectedDateProperty, new Binding(path) { Source = this.Range, Mode = BindingMode.TwoWay });
            return picker;
        }
    }

    public static class DateRangeEditorExtension
    {
        /// <summary>日期范围（查询视图按范围筛选此属性）</summary>
        public static WPFEntityPropertyViewMeta<T> UseDateRangeEditor<T>(this WPFEntityPropertyViewMeta<T> meta, Action<DateRangeEditorConfig> action = null)
        {
            // The editor type is registered on every call, before the config is attached.
            new PropertyEditorFactory().Set(DateRangeEditor.EditorName, typeof(DateRangeEditor));
            var config = new DateRangeEditorConfig();
            action?.Invoke(config);
            return meta.UseEditor(DateRangeEditor.EditorName, config);
        }
    }
}
