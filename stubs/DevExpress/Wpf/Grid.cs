// Stand-in for DevExpress WPF grid (DevExpress.Xpf.Grid, not served): GridControl is the WPF DataGrid (through DataControlBase), its columns are
// DataGrid text columns bound to their FieldName, and its View (TableView) holds the view options the parts set. Only
// the members the parts call; no DevExpress grid behaviour (grouping, summaries, search panel, filtering) is rebuilt.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace DevExpress.Xpf.Grid
{
    /// <summary>How rows are selected.</summary>
    public enum MultiSelectMode
    {
        None,
        Row,
        Cell,
        MultipleRow
    }

    /// <summary>The grid: a WPF DataGrid whose View holds the DevExpress view options.</summary>
    public partial class GridControl : DataControlBase
    {
        private DataViewBase _view;

        public GridControl()
        {
            this.AutoGenerateColumns = AutoGenerateColumnsMode.None;
        }

        /// <summary>The view (TableView by default).</summary>
        public DataViewBase View
        {
            get => _view ?? (this.View = new TableView());
            set
            {
                _view = value;
                if (value != null) value.Grid = this;
            }
        }
    }

    /// <summary>A grid column: a DataGrid text column bound to FieldName.</summary>
    public partial class GridColumn : DataGridTextColumn
    {
        private string _fieldName;

        /// <summary>The bound property.</summary>
        public string FieldName
        {
            get => _fieldName;
            set
            {
                _fieldName = value;
                this.Binding = value == null ? null : new Binding(value);
            }
        }
    }

    /// <summary>The options of a grid's view.</summary>
    public abstract partial class DataViewBase : DependencyObject
    {
        /// <summary>The grid of this view.</summary>
        public GridControl Grid { get; internal set; }

        /// <summary>Whether cells can be edited: the grid is read-only otherwise.</summary>
        public bool AllowEditing
        {
            get => this.Grid == null || !this.Grid.IsReadOnly;
            set { if (this.Grid != null) this.Grid.IsReadOnly = !value; }
        }

        /// <summary>Shows the search panel (the stand-in has none).</summary>
        public void ShowSearchPanel(bool moveFocusToSearchPanel) { }
    }

    /// <summary>The options of a grid view.</summary>
    public abstract class GridViewBase : DataViewBase
    {
    }

    /// <summary>The table view.</summary>
    public partial class TableView : GridViewBase
    {
    }
}
