// Stand-in for DevExpress WPF grid (DevExpress.Xpf.Grid, not served): the table view's focused row and column, its
// editor calls and key, showing-editor and cell-value events, over the WPF DataGrid. Only the members 030's serial-input
// dialog and print screen use; the events are declared for the parts to attach to, key presses come from the grid.
using System.Windows.Controls;
using System.Windows.Input;

namespace DevExpress.Xpf.Grid
{
    /// <summary>How the focus moves in a view.</summary>
    public enum GridViewNavigationStyle
    {
        Row,
        Cell,
        None
    }

    public delegate void ShowingEditorEventHandler(object sender, ShowingEditorEventArgs e);

    /// <summary>Arguments of the event raised after a cell value changed.</summary>
    public class CellValueChangedEventArgs : System.EventArgs
    {
        public GridColumn Column { get; set; }
        public int RowHandle { get; set; }
        public object Row { get; set; }
        public object Value { get; set; }
    }

    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);

    public partial class TableView
    {
        public GridViewNavigationStyle NavigationStyle { get; set; }

        public event ShowingEditorEventHandler ShowingEditor;

        public event CellValueChangedEventHandler CellValueChanged;

        /// <summary>Key presses of the grid.</summary>
        public event KeyEventHandler PreviewKeyDown
        {
            add { if (this.Grid != null) this.Grid.PreviewKeyDown += value; }
            remove { if (this.Grid != null) this.Grid.PreviewKeyDown -= value; }
        }

        /// <summary>Opens the editor of the focused cell.</summary>
        public void ShowEditor() => this.Grid?.BeginEdit();

        /// <summary>Commits the cell being edited.</summary>
        public void CommitEditing() => this.Grid?.CommitEdit(DataGridEditingUnit.Row, true);
    }
}
