/*
 * Lets the user pick the entities a list should hold from all entities of the referenced type.
 * Current members start out selected. After OK, the list entities kept and the new ones
 * referencing newly picked entities go into SelectedView.Data. OnAccept then removes the dropped
 * entities from View.Data, adds the new ones and saves unless the view is edited directly. Without
 * a reference property, the picked entities themselves become the list entries.
 */
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel.View;
using CYVIVO.View.Workbench;
using DevExpress.Xpf.Grid;

namespace CYVIVO.Wpf.Command
{
    /// <summary>
    /// 选择：列表（View）的实体引用另一种实体（ToProperty；没有时选的就是列表类型的实体）；在选择窗口中列出可选的实体，
    /// 已在列表中的先选中，确定后选中的实体对应的列表实体（新的实体引用它）放在 SelectedView 中，不再选中的原有实体记入其删除列表，
    /// 再由 OnAccept 应用到列表（不是在列表中直接编辑的视图立刻保存）
    /// </summary>
    [Command(ImageName = "PlaylistCheck", Label = "选择", ToolTip = "选择", GroupType = CommandGroupType.Edit)]
    public class LookupCommand : ListViewCommand
    {
        /// <summary>选择的结果：列表实体（Data 中是选中的，Data.DeletedList 中是取消选择的原有实体）</summary>
        public ListLogicalView SelectedView { get; protected set; }

        /// <summary>列表实体引用被选实体的属性：默认（或为空时）为第一个不引用父实体的引用属性</summary>
        protected virtual IRefEntityProperty ToProperty => this.DefaultToProperty;

        /// <summary>
        /// Parent references are skipped so that the chosen property points at the entity being
        /// picked, not at the list's owner.
        /// </summary>
        private IRefEntityProperty DefaultToProperty => ManagedPropertyRepository.GetProperties(this.View.EntityType)
            .OfType<IRefEntityProperty>().FirstOrDefault(p => !p.RefIdProperty.IsParentReference);

        public override bool CanExecute(ListLogicalView view) => view.CanAddItem();

        public override void Execute(ListLogicalView view)
        {
            // Covers a ToProperty override that returns null.
            var toProperty = this.ToProperty ?? this.DefaultToProperty;
            var toId = toProperty?.RefIdProperty;
            // With no reference property, the window lists entities of the list's own type.
            var ui = new ListUITemplate(toProperty?.RefEntityType ?? view.EntityType).CreateUI();
            var lookup = (ListLogicalView)ui.MainView;
            // Multiple-row selection lets several entities be picked at once.
            lookup.Control.SelectionMode = MultiSelectMode.MultipleRow;
            // Every entity of the type is loaded as a candidate.
            var candidates = RepositoryFactory.Find(toProperty?.RefEntityType ?? view.EntityType).GetAll();
            lookup.Data = candidates;
            // A result that is not enumerable counts as an empty list.
            var children = (this.LoadSelectedViewDataCore(view.Parent?.Current) as System.Collections.IEnumerable ?? new object[0]).OfType<Entity>().ToList();
            // With toId, a list entity matches a candidate when its reference Id equals the
            // candidate's Id; without it, the two Ids are compared directly.
            bool Refers(Entity child, Entity candidate) => toId == null ? Equals(child.Id, candidate.Id) : Equals(child.GetProperty(toId), candidate.Id);
            // Preselects the candidates that current list entities already refer to.
            foreach (var item in candidates.OfType<Entity>().Where(c => children.Any(p => Refers(p, c))))
            {
                lookup.Control.SelectedItems.Add(item);
            }
            this.OnSelectionViewCreated(ui);
            // Any result other than OK leaves the list and SelectedView unchanged.
            if (ClientRuntime.Workbench.ShowDialog(ui, w => w.Title = this.Label) != UIDialogResult.OK) return;

            var picked = lookup.SelectedEntities;
            this.SelectedView = new ListLogicalView(view.Meta);
            // A new list of the list's entity type holds the result.
            var selected = RepositoryFactory.Find(view.EntityType).NewList();
            foreach (var child in children)
            {
                selected.Add(child);
                // Adding before removing lets the removal count as a deletion from this list;
                // OnAccept reads those from DeletedList.
                if (!picked.Any(p => Refers(child, p))) selected.Remove(child);
            }
            // Only picked entities that no existing list entity refers to become new entries.
            foreach (var entity in picked.Where(p => !children.Any(c => Refers(c, p))))
            {
                // Without a reference property, the picked entity itself is added.
                if (toId == null) { selected.Add(entity); continue; }
                var child = view.CreateNewItem();
                child.SetProperty(toId, entity.Id);
                // SetToPropertyValue can fill in other properties before the entry joins the
                // result.
                selected.Add(this.SetToPropertyValue(child));
            }
            this.SelectedView.Data = selected;
            this.OnAccept();
        }

        /// <summary>已选的实体（选择窗口中先选中的）：默认为列表的数据；<paramref name="parent"/> 是父视图的当前实体</summary>
        protected virtual IDomainComponent LoadSelectedViewDataCore(Entity parent) => this.View.Data;

        /// <summary>新选的实体对应的列表实体（已引用被选实体）加入列表之前，设置它的其它属性</summary>
        protected virtual Entity SetToPropertyValue(Entity entity) => entity;

        /// <summary>选择窗口生成之后（可以设置它的查询、数据）</summary>
        protected virtual void OnSelectionViewCreated(ControlResult ui) { }

        /// <summary>应用选择：取消选择的实体从列表移除，新的实体加入列表；不是在列表中直接编辑的视图再保存列表</summary>
        protected virtual void OnAccept()
        {
            // A snapshot is taken so that View.Data can change during the loop.
            foreach (var removed in this.SelectedView.Data.DeletedList.ToList()) this.View.Data.Remove(removed);
            // Entries already in View.Data are skipped. The snapshot makes the filter use the list
            // as it was before any additions.
            foreach (var child in this.SelectedView.Data.OfType<Entity>().Where(p => !this.View.Data.Contains(p)).ToList()) this.View.Data.Add(child);
            // In direct edit mode these changes stay pending until the list is saved.
            if (this.View.Meta.EditMode != EditMode.Directly) RepositoryFactory.Save(this.View.Data);
            this.View.RefreshControl();
        }
    }
}
