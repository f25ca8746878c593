/*
 * Shows an entity list in a paging grid whose columns are the properties shown in lists, and keeps
 * the grid's selected row and the view's Current in step in both directions. Setting Data feeds
 * the grid and makes the first entity Current. A selection change flows back into Current, and the
 * reference check in OnCurrentChanged stops that from looping. When no loader is given, data comes
 * from the query view or from the repository's full list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using CYVIVO.Domain;
using CYVIVO.MetaModel.View;
using DevExpress.Xpf.Grid;

namespace CYVIVO.Wpf
{
    /// <summary>
    /// 列表视图：实体列表显示在表格（GridControl）中，列为视图中在列表显示的属性；选中的行是 SelectedEntities，
    /// 当前行是 Current。列表命令（ListViewCommand）在它上面执行。
    /// </summary>
    public class ListLogicalView : LogicalView
    {
        public ListLogicalView(WPFEntityViewMeta meta) : base(meta) { }

        /// <summary>表格</summary>
        public new Controls.PagingGridControl Control => (Controls.PagingGridControl)base.Control;

        /// <summary>视图的数据（实体列表）</summary>
        public new EntityList Data
        {
            // Null when the data is not an EntityList.
            get => base.Data as EntityList;
            set => base.Data = value;
        }

        /// <summary>选中的实体（表格还没有生成时为当前实体）</summary>
        public IList<Entity> SelectedEntities
        {
            get
            {
                // Reading Control creates the grid if it does not exist yet.
                var grid = this.Control;
                var selected = grid.SelectedItems.OfType<Entity>().ToList();
                // With nothing selected, the result holds just Current, or is empty when Current
                // is null.
                if (selected.Count == 0 && this.Current != null) selected.Add(this.Current);
                return selected;
            }
        }

        /// <summary>是否选中了实体</summary>
        public bool HasSelectedEntities => this.SelectedEntities.Count > 0;

        /// <summary>是否可以加入新的实体：视图可编辑，且有数据</summary>
        public virtual bool CanAddItem() => !this.IsReadOnlyView && this.Data != null;

        /// <summary>创建一个新的实体（不加入列表）</summary>
        public virtual Entity CreateNewItem() => (Entity)Activator.CreateInstance(this.EntityType, true);

        protected override FrameworkElement CreateControl()
        {
            // Cells are editable only when the view is not read-only and its edit mode is
            // Directly. Rows are never added or deleted inside the grid itself.
            GridControl grid = new Controls.PagingGridControl
            {
                AutoGenerateColumns = AutoGenerateColumnsMode.None,
                CanUserAddRows = false,
                CanUserDeleteRows = false,
                SelectionUnit = DataGridSelectionUnit.FullRow,
                IsReadOnly = this.IsReadOnlyView || this.Meta.EditMode != EditMode.Directly
            };
            foreach (var property in this.Meta.WPFProperties.Where(p => p.IsShowIn(ShowInWhere.List)))
            {
                // The column binds to XPath when it is set, otherwise to the property name.
                var column = new GridColumn
                {
                    FieldName = property.XPath ?? property.Name,
                    Header = property.Label.L10N(),
                    IsReadOnly = property.IsReadonly
                };
                // GridWidth takes precedence over the list setting's width; with neither, the
                // grid's default width applies.
                var width = property.GridWidth ?? property.ListSetting.Width;
                if (width.HasValue) column.Width = new DataGridLength(width.Value);
                grid.Columns.Add(column);
            }
            // A selected item that is not an Entity sets Current to null.
            grid.SelectionChanged += (s, e) => this.Current = grid.SelectedItem as Entity;
            return grid;
        }

        protected override void OnDataChanged()
        {
            this.Control.ItemsSource = this.Data;
            // New data selects its first entity, or clears Current when the list is null or empty.
            this.Current = this.Data?.OfType<Entity>().FirstOrDefault();
        }

        protected override void OnCurrentChanged()
        {
            // Skips an equal selection, so a change that came from the grid's own SelectionChanged
            // does not reset it.
            if (!ReferenceEquals(this.Control.SelectedItem, this.Current)) this.Control.SelectedItem = this.Current;
        }

        public override void RefreshControl() => this.Control.Items.Refresh();

        /// <summary>
        /// 默认取数：有查询视图时按它查询，否则取实体的全部数据（客户端的仓库是数据门户的代理，在服务器取数）
        /// </summary>
        protected internal override Func<object> DefaultDataLoader()
        {
            // A query view supplies its Query method. Otherwise the entity type is captured, and
            // the loader fetches every entity of that type.
            var query = this.QueryView;
            if (query != null) return query.Query;
            var entityType = this.EntityType;
            return () => RepositoryFactory.Find(entityType).GetAll();
        }
    }
}
