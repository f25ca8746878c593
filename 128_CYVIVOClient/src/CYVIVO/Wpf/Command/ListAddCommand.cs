/*
 * Adds a new entity to a list view. Directly-edited lists get the new row unsaved. Other lists
 * first edit the entity in a dialog, then add and save it.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel.View;

namespace CYVIVO.Wpf.Command
{
    /// <summary>
    /// 添加：在列表中直接编辑的视图加入一行新的实体；在表单中编辑的视图先在对话框的明细视图中填写，确定后加入并保存
    /// </summary>
    [Command(ImageName = "AddEntity", Label = "添加", ToolTip = "添加数据", Gestures = "Ctrl+N", GroupType = CommandGroupType.Edit)]
    public class ListAddCommand : ListViewCommand
    {
        public override bool CanExecute(ListLogicalView view) => view.CanAddItem();

        public override void Execute(ListLogicalView view)
        {
            // Both paths first create the item and pass it to OnItemCreated.
            var item = this.CreateNewItem();
            this.OnItemCreated(item);
            // In direct edit mode the row stays unsaved until the list is saved.
            if (view.Meta.EditMode == EditMode.Directly)
            {
                view.Data.Add(item);
                view.Current = item;
                return;
            }
            // On cancel the new item is discarded and never added.
            if (!FormDialog.Edit(item, view, this.Label)) return;
            view.Data.Add(item);
            RepositoryFactory.Save(item);
            // Current is set only after the save succeeds.
            view.Current = item;
        }

        /// <summary>新的实体创建之后（在编辑之前）</summary>
        protected virtual void OnItemCreated(Entity entity) { }

        /// <summary>创建新的实体</summary>
        protected virtual Entity CreateNewItem() => this.View.CreateNewItem();
    }
}
