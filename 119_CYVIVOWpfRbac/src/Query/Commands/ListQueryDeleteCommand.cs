/*
 * Delete command for saved query records: it blocks deleting another user's record with a warning
 * and otherwise runs the base list delete.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel.View;
using CYVIVO.Rbac.Query;
using CYVIVO.Security;
using CYVIVO.Wpf.Command;
using CYVIVO.Wpf.Workbench;

namespace CYVIVO.Wpf.Rbac.Query.Commands
{
    [Command(ImageName = "DeleteEntity", Label = "删除", ToolTip = "删除数据", Gestures = "Delete", GroupType = CommandGroupType.CommonEditGroup, Location = CommandLocation.AfterToolBarItemAsButton)]
    public class ListQueryDeleteCommand : ListDeleteCommand, IAllowAnonymous
    {
        public override void Execute(ListLogicalView llview)
        {
            var entity = llview.Current as EntityQuery;
            var curUserId = AppRuntime.Identity.Id;
            // A null or non-EntityQuery current item skips the owner check and goes straight to
            // the base delete.
            if (entity != null && entity.CreateBy != curUserId)
            {
                ClientRuntime.MessageService.ShowWarning("只能删除自己保存的查询条件！".L10N());
                return;
            }
            base.Execute(llview);
        }
    }
}
