/*
 * Deletes selected print templates through the base list delete, but rejects the whole selection
 * when any selected template is in the Enable state.
 */
using System;
using System.Linq;
using CYVIVO.MetaModel.View;
using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Services;
using CYVIVO.Wpf.Command;

namespace CYVIVO.Wpf.Common.Prints.Commands {
    /// <summary>
    /// 删除
    /// </summary>
    [Command(ImageName = CommandIcons.DeleteEntity, Label = "删除", ToolTip = "删除选中行数据", Gestures = "Delete", Location = CommandLocation.ContextMenu, GroupType = CommandGroupType.CRUD)]
    public class DeleteTemplateCommand : ListDeleteCommand
    {
        public override void Execute(ListLogicalView view)
        {
            var  printTemplates =  view.SelectedEntities.OfType<PrintTemplate>().Where(p => p.State == State.Enable).ToList();
            if (printTemplates.Count==0)
            {
                base.Execute(view);
                return;
            }
            // For example, if two of three selected templates are enabled, nothing is deleted and
            // the exception lists both file names joined by semicolons.
            var files = printTemplates.Select(p => p.FileName).ToList();
            throw new ValidationException("状态[{0}]才可删除！！！\n模板：{1}".L10nFormat(State.New.ToLabel(), string.Join(";", files)));
        }
    }
}
