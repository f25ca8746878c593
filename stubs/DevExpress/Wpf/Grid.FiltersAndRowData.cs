// Stand-in for DevExpress WPF grid views and columns (DevExpress.Xpf.Grid, not served): the double click on a view that
// 113's print-template picker handles (the WPF DataGrid's), the column filter options and the column header property
// that 113's catalog lookup sets, and a cell's row data that its editor reads. No DevExpress grid behaviour is rebuilt.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DevExpress.Xpf.Grid
{
    public abstract partial class DataViewBase
    {
        /// <summary>A double click on the view: the grid's.</summary>
        public event MouseButtonEventHandler MouseDoubleClick
        {
            add => this.Grid.MouseDoubleClick += value;
            remove => this.Grid.MouseDoubleClick -= value;
        }
    }

    public partial class TableView
    {
        /// <summary>Whether the row of column filters is shown (the stand-in has none).</summary>
        public bool ShowAutoFilterRow { get; set; }
    }

    /// <summary>How a column's filter text matches.</summary>
    public enum AutoFilterCondition
    {
        Default,
        Like,
        Equals,
        Contains,
    }

    public partial class GridColumn
    {
        /// <summary>How the column's filter text matches.</summary>
        public AutoFilterCondition AutoFilterCondition { get; set; }
    }

    /// <summary>The base of the columns: the header property (the DataGrid column's).</summary>
    public abstract class BaseColumn
    {
        public static readonly DependencyProperty HeaderProperty = DataGridColumn.HeaderProperty;
    }

    /// <summary>The data of a row.</summary>
    public class RowData
    {
        /// <summary>The row's object.</summary>
        public object Row { get; set; }
    }

    /// <summary>The data of a cell being edited: its row's.</summary>
    public class EditGridCellData
    {
        public RowData RowData { get; set; }
    }
}
