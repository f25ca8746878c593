// Stand-in for DevExpress WPF grid drag-and-drop (the grid's drag-drop managers, not served): GridDragDropManager and
// TreeListDragDropManager (DevExpress.Xpf.Grid) are behaviours of a grid holding the options and events that the menu
// screen's drag behaviours set and handle, with their event arguments in DevExpress.Xpf.Grid.DragDrop; the tree list's
// nodes and drop targets. The stand-in starts no drag itself: no DevExpress drag-drop behaviour is rebuilt.
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Mvvm.UI.Interactivity;

namespace DevExpress.Xpf.Grid
{
    /// <summary>Where dragged rows are dropped.</summary>
    public enum DropTargetType
    {
        None,
        InsertRowsBefore,
        InsertRowsAfter,
        InsertRowsIntoNode,
        Unknown,
        // the names the tree list's drop events use for the same places
        BeforeTargetRow = InsertRowsBefore,
        AfterTargetRow = InsertRowsAfter,
        Center = InsertRowsIntoNode,
    }

    /// <summary>A node of a tree list: its row's object and handle.</summary>
    public class TreeListNode
    {
        public TreeListNode(object content, int rowHandle)
        {
            this.Content = content;
            this.RowHandle = rowHandle;
        }

        /// <summary>The row's object.</summary>
        public object Content { get; }

        /// <summary>The row's handle.</summary>
        public int RowHandle { get; }
    }

    public partial class TreeListView
    {
        /// <summary>Expands the node of the row (the stand-in's rows are always shown): brings the row into view.</summary>
        public void ExpandNode(int rowHandle)
        {
            if (this.Grid != null && rowHandle >= 0 && rowHandle < this.Grid.Items.Count) this.Grid.ScrollIntoView(this.Grid.Items[rowHandle]);
        }
    }

    /// <summary>The drag-drop manager of a table grid.</summary>
    public class GridDragDropManager : DragDrop.DragDropManagerBase
    {
    }

    /// <summary>The drag-drop manager of a tree list grid.</summary>
    public class TreeListDragDropManager : DragDrop.DragDropManagerBase
    {
        /// <summary>Raised while rows are dragged over the tree list.</summary>
        public event DragDrop.TreeListDragOverEventHandler DragOver;

        /// <summary>Raised when rows are dropped, before they are moved.</summary>
        public event DragDrop.TreeListDropEventHandler Drop;

        /// <summary>Raised after dropped rows are moved.</summary>
        public event DragDrop.TreeListDroppedEventHandler Dropped;
    }
}

namespace DevExpress.Xpf.Grid.DragDrop
{
    /// <summary>A grid's drag-drop manager: the options of dragging rows from and dropping rows on the grid.</summary>
    public abstract class DragDropManagerBase : Behavior
    {
        public bool AllowDrag { get; set; }

        public bool AllowDrop { get; set; }

        public bool AllowScrolling { get; set; }

        /// <summary>The template of the element shown while dragging.</summary>
        public DataTemplate DragElementTemplate { get; set; }
    }

    public delegate void TreeListDragOverEventHandler(object sender, TreeListDragOverEventArgs e);

    public delegate void TreeListDropEventHandler(object sender, TreeListDropEventArgs e);

    public delegate void TreeListDroppedEventHandler(object sender, TreeListDroppedEventArgs e);

    /// <summary>Rows dropped on a tree list: the dragged rows, the node they are dropped at and where.</summary>
    public class TreeListDropEventArgs : RoutedEventArgs
    {
        public IList DraggedRows { get; set; } = new ArrayList();

        public TreeListNode TargetNode { get; set; }

        public DropTargetType DropTargetType { get; set; }

        /// <summary>The grid the rows are dragged from.</summary>
        public Control SourceControl { get; set; }
    }

    /// <summary>Rows dragged over a tree list: AllowDrop says whether they may be dropped there.</summary>
    public class TreeListDragOverEventArgs : TreeListDropEventArgs
    {
        public bool AllowDrop { get; set; }
    }

    /// <summary>Rows dropped on a tree list, after they are moved.</summary>
    public class TreeListDroppedEventArgs : TreeListDropEventArgs
    {
    }
}
