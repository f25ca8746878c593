using CYVIVO.Domain;
using CYVIVO.MetaModel.View;

namespace CYVIVO.Wpf.Command
{
    /// <summary>
    /// 编辑：在对话框的明细视图中编辑当前实体，确定后保存（在列表中直接编辑的视图不需要它）
    /// </summary>
    [Command(ImageName = "EditEntity", Label = "编辑", ToolTip = "编辑数据", Gestures = "Ctrl+E", GroupType = CommandGroupType.Edit)]
    public class ListEditCommand : ListViewCommand
    {
        public override bool CanExecute(ListLogicalView view) => view.Current != null && !view.IsReadOnlyView;

        public override void Execute(ListLogicalView view)
        {
            var entity = this.GetEditEntity();
            this.OnEditting(entity);
            if (!FormDialog.Edit(entity, view, this.Label)) return;
            if (entity.IsDirty) RepositoryFactory.Save(entity);
            view.RefreshControl();
        }

        /// <summary>打开编辑的对话框之前</summary>
        protected virtual void OnEditting(Entity editEntity) { }

        /// <summary>要编辑的实体（默认是当前实体）</summary>
        protected virtual Entity GetEditEntity() => this.View.Current;
    }
}
