/*
 * Edits a list entity in a dialog and saves it when confirmed. EditInForm offers a workbench page
 * with a form instead, where the form's own save command does the saving.
 */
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

        /// <summary>
        /// GetEditEntity and OnEditting run before the dialog opens, so subclasses can choose or
        /// prepare the entity.
        /// </summary>
        public override void Execute(ListLogicalView view)
        {
            var entity = this.GetEditEntity();
            this.OnEditting(entity);
            this.Edit(entity);
        }

        /// <summary>编辑实体：在对话框的明细视图中编辑，确定后保存</summary>
        protected virtual void Edit(Entity editEntity)
        {
            // On cancel nothing is saved and the list is not refreshed, although the dialog may
            // already have changed the entity.
            if (!FormDialog.Edit(editEntity, this.View, this.Label)) return;
            // A confirmed edit that changed nothing skips the save but still refreshes the list.
            if (editEntity.IsDirty) RepositoryFactory.Save(editEntity);
            this.View.RefreshControl();
        }

        /// <summary>
        /// 在工作台的一页中以表单（明细视图）编辑实体，由表单的保存命令保存：页显示之前 OnViewShowing，页关闭之后 OnEditViewClosed
        /// </summary>
        protected void EditInForm(Entity editEntity)
        {
            // Captured so the page's closed handler refreshes this list even after View refers to
            // something else.
            var view = this.View;
            var key = ClientRuntime.Workbench.CreateKey(ViewConfig.DetailsViewGroup, editEntity.GetType(), editEntity);
            // The lambda builds the page's UI; the workbench calls it with the page.
            ClientRuntime.Workbench.ShowView(key, page =>
            {
                var ui = new DetailsUITemplate(editEntity.GetType(), ViewConfig.DetailsViewGroup, view.ModuleKey).CreateUI();
                ui.MainView.Data = editEntity;
                page.Title = this.Label.L10N() + " " + ui.MainView.Title.L10N();
                // When the form closes, the hook runs first and then the list refreshes, showing
                // whatever the form saved.
                ui.MainView.Closed += (s, e) =>
                {
                    this.OnEditViewClosed(s, e, ui);
                    view.RefreshControl();
                };
                // Runs after the close handler is attached and before the UI is handed to the
                // page.
                this.OnViewShowing(page, ui);
                return ui;
            });
        }

        /// <summary>表单的页显示之前</summary>
        protected virtual void OnViewShowing(CYVIVO.View.Workbench.IViewContent content, ControlResult ui) { }

        /// <summary>表单的页关闭之后</summary>
        protected virtual void OnEditViewClosed(object sender, System.EventArgs e, ControlResult ui) { }

        /// <summary>打开编辑的对话框之前</summary>
        protected virtual void OnEditting(Entity editEntity) { }

        /// <summary>要编辑的实体（默认是当前实体）</summary>
        protected virtual Entity GetEditEntity() => this.View.Current;
    }
}
