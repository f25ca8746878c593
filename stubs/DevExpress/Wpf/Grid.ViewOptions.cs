// Stand-in for DevExpress WPF grid (DevExpress.Xpf.Grid, not served): the tree list view and the view options that the
// metadata and alert screens set, as plain properties. No DevExpress tree or search behaviour is rebuilt.
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Grid
{
    /// <summary>How the grid makes its columns.</summary>
    public enum AutoGenerateColumnsMode
    {
        None,
        AddNew,
        KeepOld,
        RemoveOld
    }

    public partial class GridControl
    {
        /// <summary>Whether the grid makes columns from the rows' properties (AddNew, KeepOld, RemoveOld) or not (None).</summary>
        public new AutoGenerateColumnsMode AutoGenerateColumns
        {
            get => base.AutoGenerateColumns ? AutoGenerateColumnsMode.AddNew : AutoGenerateColumnsMode.None;
            set => base.AutoGenerateColumns = value != AutoGenerateColumnsMode.None;
        }

        /// <summary>Whether the loading panel shows (the stand-in shows none).</summary>
        public bool ShowLoadingPanel { get; set; }
    }

    public abstract partial class DataViewBase
    {
        /// <summary>Whether the columns share the grid's width.</summary>
        public bool AutoWidth
        {
            get => this.Grid != null && this.Grid.ColumnWidth.IsStar;
            set { if (this.Grid != null) this.Grid.ColumnWidth = value ? new DataGridLength(1, DataGridLengthUnitType.Star) : DataGridLength.Auto; }
        }

        /// <summary>When the search panel finds (the stand-in has no search panel).</summary>
        public DevExpress.Xpf.Editors.FindMode SearchPanelFindMode { get; set; }

        /// <summary>Whether the search panel's find button is shown.</summary>
        public bool ShowSearchPanelFindButton { get; set; }
    }

    public partial class TableView
    {
        /// <summary>Whether the group panel shows (the stand-in does not group).</summary>
        public bool ShowGroupPanel { get; set; }

        /// <summary>The width of the check box selector column.</summary>
        public double CheckBoxSelectorColumnWidth { get; set; }
    }
}

namespace DevExpress.Xpf.Grid.TreeList
{
}
