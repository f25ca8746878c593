using System.Linq;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel.View;
using CYVIVO.View.Workbench;
using DevExpress.Xpf.Grid;

namespace CYVIVO.Wpf.Command
{
    /// <summary>
    /// 选择：子列表（View）的实体引用另一种实体（ToProperty）；在对话框中列出被引用的实体，已引用的先选中，
    /// 确定后选中的实体对应的子实体（新的子实体引用它）放在 SelectedView 中，不再选中的原有子实体记入其删除列表，
    /// 再由 OnAccept 应用到子列表并保存
    /// </summary>
    [Command(ImageName = "PlaylistCheck", Label = "选择", ToolTip = "选择", GroupType = CommandGroupType.Edit)]
    public abstract class LookupCommand : ListViewCommand
    {
        /// <summary>选择的结果：子实体的列表（Data 中是选中的，Data.DeletedList 中是取消选择的原有子实体）</summary>
        public ListLogicalView SelectedView { get; protected set; }

        /// <summary>子实体引用被选实体的属性：默认为子实体第一个不引用父实体的引用属性</summary>
        protected virtual IRefEntityProperty ToProperty => ManagedPropertyRepository.GetProperties(this.View.EntityType)
            .OfType<IRefEntityProperty>().FirstOrDefault(p => !p.RefIdProperty.IsParentReference);

        public override bool CanExecute(ListLogicalView view) => view.Parent?.Current != null && view.CanAddItem();

        public override void Execute(ListLogicalView view)
        {
            var toId = this.ToProperty.RefIdProperty;
            var lookup = AutoUI.ViewFactory.CreateListView(this.ToProperty.RefEntityType, WPFEntityViewMeta.SelectionViewGroup);
            lookup.Control.SelectionMode = MultiSelectMode.MultipleRow;
            var candidates = RepositoryFactory.Find(this.ToProperty.RefEntityType).GetAll();
            lookup.Data = candidates;
            var children = view.Data.OfType<Entity>().ToList();
            foreach (var item in candidates.OfType<Entity>().Where(c => children.Any(p => Equals(p.GetProperty(toId), c.Id))))
            {
                lookup.Control.SelectedItems.Add(item);
            }
            if (ClientRuntime.Workbench.ShowDialog(lookup.Control, w => w.Title = this.Label) != 0) return;

            var picked = lookup.SelectedEntities;
            this.SelectedView = AutoUI.ViewFactory.CreateListView(view.EntityType, WPFEntityViewMeta.SelectionViewGroup);
            var selected = RepositoryFactory.Find(view.EntityType).NewList();
            foreach (var child in children)
            {
                selected.Add(child);
                if (!picked.Any(p => Equals(child.GetProperty(toId), p.Id))) selected.Remove(child);
            }
            foreach (var entity in picked.Where(p => !children.Any(c => Equals(c.GetProperty(toId), p.Id))))
            {
                var child = view.CreateNewItem();
                child.SetProperty(toId, entity.Id);
                selected.Add(child);
            }
            this.SelectedView.Data = selected;
            this.OnAccept();
        }

        /// <summary>应用选择：取消选择的子实体从子列表移除，新的子实体加入子列表，再保存子列表</summary>
        protected virtual void OnAccept()
        {
            foreach (var removed in this.SelectedView.Data.DeletedList.ToList()) this.View.Data.Remove(removed);
            foreach (var child in this.SelectedView.Data.OfType<Entity>().Where(p => !this.View.Data.Contains(p)).ToList()) this.View.Data.Add(child);
            RepositoryFactory.Save(this.View.Data);
            this.View.RefreshControl();
        }
    }
}
