// Stand-in for DevExpress WPF grid (DevExpress.Xpf.Grid, not served): the row handles, tree list view and view options
// that the desktop client's lists use. A row handle is the index of a row in the WPF DataGrid; the tree list view is a
// grid view (the stand-in shows the rows flat). Only the members the parts call; no DevExpress grid behaviour is rebuilt.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace DevExpress.Xpf.Grid
{
    /// <summary>The data controls' base (the grid's): a WPF DataGrid, and its constants.</summary>
    public abstract partial class DataControlBase : DataGrid
    {
        /// <summary>The handle of no row.</summary>
        public const int InvalidRowHandle = int.MinValue + 1;

        /// <summary>Row selection: Row and MultipleRow select whole rows, several at once for MultipleRow.</summary>
        public new MultiSelectMode SelectionMode
        {
            get => base.SelectionMode == DataGridSelectionMode.Extended ? MultiSelectMode.MultipleRow : MultiSelectMode.Row;
            set => base.SelectionMode = value == MultiSelectMode.MultipleRow ? DataGridSelectionMode.Extended : DataGridSelectionMode.Single;
        }
    }

    public partial class GridControl
    {
        /// <summary>Whether the handle is a group row's (the stand-in has no group rows).</summary>
        public bool IsGroupRowHandle(int rowHandle) => rowHandle < 0 && rowHandle != DataControlBase.InvalidRowHandle;
    }

    public abstract partial class DataViewBase
    {
        /// <summary>Whether the search panel's close button is shown.</summary>
        public bool ShowSearchPanelCloseButton { get; set; } = true;

        /// <summary>The handle (index) of the row under the mouse, InvalidRowHandle when there is none.</summary>
        public int GetRowHandleByMouseEventArgs(MouseEventArgs e)
        {
            if (this.Grid == null) return DataControlBase.InvalidRowHandle;
            var element = this.Grid.InputHitTest(e.GetPosition(this.Grid)) as DependencyObject;
            while (element != null && !(element is DataGridRow)) element = VisualTreeHelper.GetParent(element);
            return element is DataGridRow row ? row.GetIndex() : DataControlBase.InvalidRowHandle;
        }
    }

    public partial class TableView
    {
        /// <summary>Whether a column of check boxes selects the rows.</summary>
        public bool ShowCheckBoxSelectorColumn { get; set; }
    }

    /// <summary>The tree list view: a grid view whose rows the stand-in shows flat.</summary>
    public partial class TreeListView : GridViewBase
    {
        /// <summary>The property holding a row's key.</summary>
        public string KeyFieldName { get; set; }

        /// <summary>The property holding the key of a row's parent.</summary>
        public string ParentFieldName { get; set; }

        /// <summary>Whether all nodes are expanded when the data loads.</summary>
        public bool AutoExpandAllNodes { get; set; }

        /// <summary>Expands all nodes (the stand-in's rows are always shown).</summary>
        public void ExpandAllNodes() { }
    }
}
