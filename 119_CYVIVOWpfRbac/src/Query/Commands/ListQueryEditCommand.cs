/*
 * Edit command for saved query records. When the current record was created by a different user it
 * shows a warning and returns; otherwise it runs the base list edit.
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
    [Command(Label = "修改", GroupType = CommandGroupType.CommonEditGroup, ImageName = "EditEntity", Gestures = "Ctrl+Shift+E", Location = CommandLocation.AfterToolBarItemAsButton)]
    public class ListQueryEditCommand : ListEditCommand, IAllowAnonymous
    {
        public override void Execute(ListLogicalView view)
        {
            var entity = view.Current as EntityQuery;
            var curUserId = AppRuntime.Identity.Id;
            // Ownership compares CreateBy with the current identity id; a null current item passes
            // through to the base edit.
            if(entity != null && entity.CreateBy != curUserId)
            {
                ClientRuntime.MessageService.ShowWarning("只能修改自己保存的查询条件！".L10N());
                return;
            }
            base.Execute(view);
        }
    }
}
