/*
 * A DevExpress lookup editor whose popup grid is set up for catalog entries: the stored value is
 * Code and the shown text is Name. Setup runs on the first FindPopupContent call, which replaces
 * the grid's columns with Code, Name and Description columns that filter by substring.
 */
using System.Windows;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.LookUp;
using CYVIVO.MetaModel;
using CYVIVO.Common.Catalogs;

namespace CYVIVO.Wpf.Common.Catalogs
{
    public class CatalogControl : LookUpEdit
    {
        bool isLoad = false;
        protected override void FindPopupContent()
        {
            base.FindPopupContent();
            // The flag limits the column rebuild to the first popup of each control; later popups
            // reuse the configured grid.
            if (!isLoad)
            {
                this.ValueMember = Catalog.CodeProperty.Name;
                this.DisplayMember = Catalog.NameProperty.Name;
                var grid = this.PopupElement as GridControl;
                grid.MaxHeight = 1000;
                grid.Columns.Clear();
                grid.Columns.Add(CreateColumn(Catalog.CodeProperty.Name, "编码"));
                grid.Columns.Add(CreateColumn(Catalog.NameProperty.Name, "名称"));
                grid.Columns.Add(CreateColumn(Catalog.DescriptionProperty.Name, "描述"));
                this.AutoPopulateColumns = false;
                var tableView = grid.View as TableView;
                if (tableView != null)
                {
                    tableView.ShowAutoFilterRow = true;
                }

                isLoad = true;
            }
        }

        private GridColumn CreateColumn(string property, string header)
        {
            GridColumn column = new GridColumn();
            column.FieldName = property;
            column.AutoFilterCondition = AutoFilterCondition.Contains;
            column.SetResourceBinding(DevExpress.Xpf.Grid.BaseColumn.HeaderProperty, header);
            return column;
        }

        public CatalogControl()
        {
            // Clearing the typed text sets the edit value to null rather than keeping the last
            // selection.
            this.AssignNullValueOnClearingEditText = true;
        }
    }
}
