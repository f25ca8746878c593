/*
 * Saves all pending changes in a list view's data through the repository, with OnSaving, DoSave
 * and OnSaved hooks.
 */
using System;
using CYVIVO.Domain;

namespace CYVIVO.Wpf.Command
{
    /// <summary>
    /// 保存列表中修改、添加、删除的实体（客户端的仓库是数据门户的代理：实体在服务器保存）
    /// </summary>
    [Command(ImageName = "SaveEntity", Label = "保存", ToolTip = "保存数据", Gestures = "Ctrl+S", GroupType = CommandGroupType.Edit)]
    public class ListSaveCommand : ListViewCommand
    {
        /// <summary>
        /// Enabled only when the list has unsaved changes.
        /// </summary>
        public override bool CanExecute(ListLogicalView view) => view.Data != null && view.Data.IsDirty;

        public override void Execute(ListLogicalView view)
        {
            // If DoSave throws, OnSaved and the success message are skipped.
            this.OnSaving(view);
            this.DoSave(view.Data);
            this.OnSaved(view);
            ClientRuntime.MessageService.ShowInstantMessage("保存成功".L10N());
        }

        /// <summary>保存之前</summary>
        protected virtual void OnSaving(ListLogicalView view) { }

        /// <summary>保存</summary>
        protected virtual void DoSave(EntityList data) => RepositoryFactory.Save(data);

        /// <summary>保存之后</summary>
        protected virtual void OnSaved(ListLogicalView view) => view.RefreshControl();
    }
}
