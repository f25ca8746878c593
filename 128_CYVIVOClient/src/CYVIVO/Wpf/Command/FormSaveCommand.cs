/*
 * Saves the detail view's current entity through the repository, with OnSaving, OnSaved and
 * OnRefresh hooks around the save.
 */
using System;
using CYVIVO.Domain;

namespace CYVIVO.Wpf.Command
{
    /// <summary>
    /// 保存明细视图的当前实体（在服务器保存）
    /// </summary>
    [Command(ImageName = "SaveEntity", Label = "保存", ToolTip = "保存数据", Gestures = "Ctrl+S", GroupType = CommandGroupType.Edit)]
    public class FormSaveCommand : DetailViewCommand
    {
        /// <summary>
        /// Enabled only when the current entity has unsaved changes and the view is editable.
        /// </summary>
        public override bool CanExecute(DetailLogicalView view) => view.Current != null && view.Current.IsDirty && !view.IsReadOnlyView;

        /// <summary>
        /// If Save throws, OnSaved and OnRefresh are skipped, so no success message appears.
        /// </summary>
        public override void Execute(DetailLogicalView view)
        {
            this.OnSaving(view);
            RepositoryFactory.Save(view.Current);
            this.OnSaved(view);
            this.OnRefresh(view);
        }

        /// <summary>验证实体，有不符合的规则时抛出 ValidationException</summary>
        protected virtual void OnValidation(Entity entity)
        {
            var broken = CYVIVO.Domain.Validation.Validator.Validate(entity);
            // The exception message is the text of the broken-rule collection.
            if (broken.Count > 0) throw new CYVIVO.Domain.Validation.ValidationException(broken.ToString());
        }

        /// <summary>保存之前</summary>
        protected virtual void OnSaving(DetailLogicalView view) { }

        /// <summary>保存之后</summary>
        protected virtual void OnSaved(DetailLogicalView view) => ClientRuntime.MessageService.ShowInstantMessage("保存成功".L10N());

        /// <summary>保存之后刷新界面</summary>
        protected virtual void OnRefresh(DetailLogicalView view) => view.RefreshControl();
    }
}
