// Stand-in for DevExpress WPF grid (DevExpress.Xpf.Grid, not served): conditional formats held by the table view, its
// visible columns, selected rows, focused row and column and row deletion over the WPF DataGrid, the visible row count, row handles mapped to source-list indexes, and the showing-editor event arguments. Only the
// members the parts call; conditional formats are kept, not drawn.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media;

namespace DevExpress.Xpf.Grid
{
    /// <summary>The look a conditional format gives its cells.</summary>
    public class Format
    {
        public Brush Background { get; set; }
        public Brush Foreground { get; set; }
    }

    /// <summary>A conditional format: cells of FieldName (or the whole row) where Expression holds take Format.</summary>
    public class FormatCondition
    {
        public string FieldName { get; set; }
        public bool ApplyToRow { get; set; }
        public string Expression { get; set; }
        public Format Format { get; set; }
        public DevExpress.Xpf.Core.ConditionalFormatting.ConditionRule ValueRule { get; set; }
    }

    /// <summary>The conditional formats of a view.</summary>
    public class FormatConditionCollection : ObservableCollection<FormatCondition>
    {
        public void AddRange(IEnumerable<FormatCondition> conditions)
        {
            foreach (var condition in conditions) this.Add(condition);
        }
    }

    /// <summary>A selected row: its handle (index) and its data.</summary>
    public class GridRowInfo
    {
        public int RowHandle { get; set; }
        public object Row { get; set; }
    }

    public partial class TableView
    {
        public FormatConditionCollection FormatConditions { get; } = new FormatConditionCollection();

        /// <summary>The grid's visible columns, in display order.</summary>
        public IList<GridColumn> VisibleColumns => this.Grid == null ? new List<GridColumn>()
            : this.Grid.Columns.OfType<GridColumn>().Where(c => c.Visibility == System.Windows.Visibility.Visible).OrderBy(c => c.DisplayIndex).ToList();

        /// <summary>The selected rows, in row order.</summary>
        public IList<GridRowInfo> GetSelectedRows() => this.Grid == null ? new List<GridRowInfo>()
            : this.Grid.SelectedItems.Cast<object>().Select(i => new GridRowInfo { Row = i, RowHandle = this.Grid.Items.IndexOf(i) }).OrderBy(r => r.RowHandle).ToList();

        /// <summary>The focused row's handle: the index of the grid's current row.</summary>
        public int FocusedRowHandle
        {
            get => this.Grid == null ? DataControlBase.InvalidRowHandle : this.Grid.Items.IndexOf(this.Grid.CurrentItem);
            set { if (this.Grid != null && value >= 0 && value < this.Grid.Items.Count) this.Grid.CurrentItem = this.Grid.Items[value]; }
        }

        /// <summary>The focused column: the grid's current column.</summary>
        public GridColumn FocusedColumn
        {
            get => this.Grid?.CurrentColumn as GridColumn;
            set { if (this.Grid != null) this.Grid.CurrentColumn = value; }
        }

        /// <summary>Removes the row from the grid's source list.</summary>
        public void DeleteRow(int rowHandle)
        {
            if (this.Grid == null || rowHandle < 0 || rowHandle >= this.Grid.Items.Count) return;
            var item = this.Grid.Items[rowHandle];
            (this.Grid.ItemsSource as System.Collections.IList)?.Remove(item);
        }
    }

    public abstract partial class DataControlBase
    {
        /// <summary>The number of rows shown (the stand-in shows every row).</summary>
        public int VisibleRowCount => this.Items.Count;

        /// <summary>The index in the source list of the row with this handle (rows show in the grid's sort order).</summary>
        public int GetListIndexByRowHandle(int rowHandle) => rowHandle < 0 || rowHandle >= this.Items.Count ? -1
            : (this.ItemsSource as System.Collections.IList)?.IndexOf(this.Items[rowHandle]) ?? rowHandle;

        /// <summary>The handle of the row that shows the source list's item at this index.</summary>
        public int GetRowHandleByListIndex(int listIndex) => this.ItemsSource is System.Collections.IList list && listIndex >= 0 && listIndex < list.Count
            ? this.Items.IndexOf(list[listIndex]) : InvalidRowHandle;
    }

    /// <summary>Arguments of the event raised before a cell editor is shown (Cancel keeps it closed).</summary>
    public class ShowingEditorEventArgs : CancelEventArgs
    {
        public GridColumn Column { get; set; }
        public int RowHandle { get; set; }
    }
}

namespace DevExpress.Xpf.Grid
{
    public partial class GridColumn
    {
        /// <summary>Whether the column is shown.</summary>
        public bool Visible
        {
            get => this.Visibility == System.Windows.Visibility.Visible;
            set => this.Visibility = value ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }
    }
}
