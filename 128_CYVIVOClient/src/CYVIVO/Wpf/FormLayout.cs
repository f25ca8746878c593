/*
 * Builds the form that detail and query views show: each visible property becomes a label and an
 * editor placed in a grid. Properties with no detail group come first in one grid, then each
 * non-empty detail group gets its own grid, framed in a group box when it has a label. Create
 * splits the properties and calls CreateGrid once per set. CreateGrid asks the editor factory for
 * each editor and places it with a running row and column cursor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CYVIVO.AutoUI;
using CYVIVO.Domain;
using CYVIVO.MetaModel.View;
using CYVIVO.Wpf.Editors;

namespace CYVIVO.Wpf
{
    /// <summary>
    /// 表单：视图中在明细显示的属性，每个一个标签与编辑器（BlockUIFactory.PropertyEditorFactory 创建），
    /// 按视图的列数排放；明细分组（DeclareGroup）各在一个分组框中。明细视图与查询视图用它生成控件。
    /// </summary>
    internal static class FormLayout
    {
        public static FrameworkElement Create(LogicalView view, IEnumerable<WPFEntityPropertyViewMeta> properties, object current)
        {
            var list = properties.ToList();
            var panel = new StackPanel { Margin = new Thickness(8) };
            // Properties with no detail group form the first grid, using the view's column count.
            // A property whose group is not among the view's DetailGroups lands in no grid.
            var ungrouped = list.Where(p => p.DetailGroup == null).ToList();
            if (ungrouped.Count > 0) panel.Children.Add(CreateGrid(view, ungrouped, view.Meta.DetailColumnsCount, current));
            foreach (var group in view.Meta.DetailGroups)
            {
                var members = list.Where(p => p.DetailGroup == group).ToList();
                if (members.Count == 0) continue;
                // A group's own column count takes precedence over the view's.
                var grid = CreateGrid(view, members, group.DetailColumnCount ?? view.Meta.DetailColumnsCount, current);
                // A group with no label adds its grid directly, without a frame.
                panel.Children.Add(group.GroupLabel.IsNullOrEmpty()
                    ? (UIElement)grid
                    : new GroupBox { Header = group.GroupLabel.L10N(), Content = grid, Margin = new Thickness(0, 4, 0, 4) });
            }
            // The current object becomes the DataContext, so the editors' bindings resolve against
            // it.
            return new ScrollViewer { Content = panel, VerticalScrollBarVisibility = ScrollBarVisibility.Auto, DataContext = current };
        }

        private static Grid CreateGrid(LogicalView view, IList<WPFEntityPropertyViewMeta> properties, int columns, object current)
        {
            // A count of zero or less means 2 columns; any positive count is used as is.
            columns = Math.Max(1, columns <= 0 ? 2 : columns);
            var grid = new Controls.FormPanel();
            if (view.Meta.DetailPadding.HasValue) grid.Margin = new Thickness(view.Meta.DetailPadding.Value);
            // Each form column is a pair of grid columns: an auto-width label column and a
            // star-width editor column, at least 120 wide unless the view sets a minimum. With 2
            // form columns the grid has 4.
            for (int i = 0; i < columns; i++)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star), MinWidth = view.Meta.DetailColumnMinWidth ?? 120, MaxWidth = view.Meta.DetailColumnMaxWidth ?? double.PositiveInfinity });
            }
            int row = 0, column = 0;
            foreach (var property in properties.Where(p => p.IsVisibleFor(current)))
            {
                // The span is clamped to 1..columns, so a span of 5 in a 2-column form takes one
                // full row.
                var span = Math.Min(columns, Math.Max(1, property.DetailColumnsSpan ?? 1));
                // Wraps to a new row when the property does not fit in what is left of the current
                // row.
                if (column + span > columns) { row++; column = 0; }
                while (grid.RowDefinitions.Count <= row) grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var editor = BlockUIFactory.PropertyEditorFactory.Create(property, new EditorContext { CurrentObject = current, View = view });
                (view as DetailLogicalView)?.PropertyEditors.Add(editor);
                var control = editor.Control;
                control.Margin = new Thickness(2, 3, 8, 3);
                control.Focusable = property.Focusable;
                if (property.DetailHeight.HasValue) control.Height = property.DetailHeight.Value;
                var rowSpan = Math.Max(1, property.DetailRowSpan ?? 1);
                if (!property.HideLabelInDetail)
                {
                    var label = new TextBlock { Text = property.Label.L10N(), VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(4, 3, 4, 3), ToolTip = property.FormSetting.HelpInfo };
                    Grid.SetRow(label, row);
                    // Form column c uses grid column 2c for the label and 2c+1 for the editor.
                    // With span 2 at c=0 the editor covers grid columns 1 to 3, including the
                    // label column of the second pair.
                    Grid.SetColumn(label, column * 2);
                    grid.Children.Add(label);
                }
                Grid.SetRow(control, row);
                Grid.SetColumn(control, column * 2 + 1);
                Grid.SetColumnSpan(control, span * 2 - 1);
                Grid.SetRowSpan(control, rowSpan);
                grid.Children.Add(control);
                column += span;
                // A filled row moves the cursor down by the last property's row span, so the rows
                // under a tall editor stay free.
                if (column >= columns) { row += rowSpan; column = 0; }
            }
            return grid;
        }
    }
}
