/*
 * Adds a detail-view command that turns on the enforced password policy for the displayed user
 * security record. For a record that is not New, the change is written through UserController, and
 * the record is then reloaded and copied into the view as saved. A New record only has the flag
 * set locally.
 */
using DevExpress.Xpf.LayoutControl;
using CYVIVO.Domain;
using CYVIVO.Extensions;
using CYVIVO.Metadata;
using CYVIVO.ObjectModel;
using CYVIVO.Rbac.Users;
using CYVIVO.Services;
using CYVIVO.Utilities;
using CYVIVO.Wpf.Command;
using CYVIVO.Wpf.Metadata;
using CYVIVO.Wpf.UIControl; 

namespace CYVIVO.Wpf.Rbac.Security.Commands
{
    [Command(ImageName = "Play", Label = "启用强制密码格式", ToolTip = "启用强制密码格式", GroupType = CommandGroupType.Custom)]
    public class EnableEnforcePwdPolicyCommand : DetailViewCommand
    {
        public override bool CanExecute(DetailLogicalView view)
        {
            var me = view.Current as UserSecurity;
            // The command is disabled when the current item is not a UserSecurity or already has
            // the flag on.
            return me != null && !me.EnforcePwdPolicy;
        }

        public override void Execute(DetailLogicalView view)
        {
            var me = view.Current as UserSecurity;
            me.EnforcePwdPolicy = true;
            if (me.PersistenceStatus != PersistenceStatus.New)
            {
                var ctr = RF.Resolve<UserController>();
                ctr.UpdateEnforcePwdPolicy(me.Id, me.EnforcePwdPolicy);

                var entity = RF.GetById<UserSecurity>(me.Id);
                // Copying the reloaded entity and then calling MarkSaved makes the view show the
                // stored values with no pending edits. NotifyAllPropertiesChanged then refreshes
                // the bindings.
                view.Current.Clone(entity);
                view.Current.MarkSaved();

                view.Current.NotifyAllPropertiesChanged();
            }
        }
    }
}
