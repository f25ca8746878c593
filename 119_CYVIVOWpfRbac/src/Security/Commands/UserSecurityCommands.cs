/*
 * Provides six detail-view commands, in enable/disable pairs, that switch three password-rule
 * flags on the UserSecurity shown in a detail view: password change at next login, enforced
 * password expiration and enforced password format. Each CanExecute looks at the current flag, so
 * for a given record only the command that would change it is offered. Each Execute first sets the
 * flag on the in-memory entity. For a record that already exists in storage, it then writes just
 * that flag through UserController by Id, reloads the record, copies it into the view's entity,
 * marks it saved and raises change notifications for all properties.
 */
using CYVIVO.Common.Platform;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Rbac.Menus;
using CYVIVO.Rbac.Roles;
using CYVIVO.Rbac.Security;
using CYVIVO.Rbac.Users;
using CYVIVO.Services;
using CYVIVO.Wpf.Command;
using CYVIVO.Wpf.Common;

namespace CYVIVO.Wpf.Rbac.Security.Commands
{
    [Command(ImageName = ("Cancel"), Label = "禁用下次登录修改密码", ToolTip = "禁用下次登录修改密码", GroupType = 16)]
    public class DisableChangePwdNextTimeCommand : DetailViewCommand
    {
        /// <summary>
        /// Offered only while the user has never logged in (LoginCount is 0) and the flag is set; a
        /// user with LoginCount 2 never sees this command, whatever the flag.
        /// </summary>
        public override bool CanExecute(DetailLogicalView view)
        {
            return view.Current is UserSecurity current && current.LoginCount == 0 && current.ChangePwdNextTime;
        }
        public override void Execute(DetailLogicalView view)
        {
            // The cast relies on CanExecute having confirmed the type; for any other entity
            // current is null and the next line throws.
            var current = view.Current as UserSecurity;
            current.ChangePwdNextTime = false;
            // For a record still marked New no controller call is made, and the flag change
            // remains only on the in-memory entity.
            if (current.PersistenceStatus != PersistenceStatus.New)
            {
                // Only this one flag is sent, addressed by Id. The call comes before the reload,
                // so the reloaded record already carries the new value.
                AppRuntime.Service.Resolve<UserController>().UpdateChangePwdNextTime(current.Id, current.ChangePwdNextTime);
                // Copies the freshly loaded record into the view's entity. MarkSaved then clears
                // the changed state left by the local assignment above, and
                // NotifyAllPropertiesChanged refreshes every bound field.
                view.Current.Clone(RF.GetById<UserSecurity>(current.Id));
                view.Current.MarkSaved();
                view.Current.NotifyAllPropertiesChanged();
            }
        }
    }

    [Command(ImageName = ("Play"), Label = "启用下次登录修改密码", ToolTip = "启用下次登录修改密码", GroupType = 16)]
    public class EnableChangePwdNextTimeCommand : DetailViewCommand
    {
        public override bool CanExecute(DetailLogicalView view)
        {
            // Mirror of the disable case, with the same LoginCount 0 requirement but the flag must
            // be cleared, so exactly one of the two commands is available for a user who has not
            // logged in.
            return view.Current is UserSecurity current && current.LoginCount == 0 && !current.ChangePwdNextTime;
        }
        public override void Execute(DetailLogicalView view)
        {
            var current = view.Current as UserSecurity;
            current.ChangePwdNextTime = true;
            if (current.PersistenceStatus != PersistenceStatus.New)
            {
                AppRuntime.Service.Resolve<UserController>().UpdateChangePwdNextTime(current.Id, current.ChangePwdNextTime);
                view.Current.Clone(RF.GetById<UserSecurity>(current.Id));
                view.Current.MarkSaved();
                view.Current.NotifyAllPropertiesChanged();
            }
        }
    }

    [Command(ImageName = ("Cancel"), Label = "禁用强制密码过期", ToolTip = "禁用强制密码过期", GroupType = 16)]
    public class DisableEnforcePwdExpiration : DetailViewCommand
    {
        public override bool CanExecute(DetailLogicalView view)
        {
            // Unlike the next-login pair, the expiration commands ignore LoginCount and depend
            // only on the current flag value.
            return view.Current is UserSecurity current && current.EnforcePwdExpiration;
        }
        public override void Execute(DetailLogicalView view)
        {
            var current = view.Current as UserSecurity;
            current.EnforcePwdExpiration = false;
            if (current.PersistenceStatus != PersistenceStatus.New)
            {
                AppRuntime.Service.Resolve<UserController>().UpdateEnforcePwdExpiration(current.Id, current.EnforcePwdExpiration);
                view.Current.Clone(RF.GetById<UserSecurity>(current.Id));
                view.Current.MarkSaved();
                view.Current.NotifyAllPropertiesChanged();
            }
        }
    }

    [Command(ImageName = ("Play"), Label = "启用强制密码过期", ToolTip = "启用强制密码过期", GroupType = 16)]
    public class EnableEnforcePwdExpirationCommand : DetailViewCommand
    {
        public override bool CanExecute(DetailLogicalView view)
        {
            return view.Current is UserSecurity current && !current.EnforcePwdExpiration;
        }
        public override void Execute(DetailLogicalView view)
        {
            var current = view.Current as UserSecurity;
            current.EnforcePwdExpiration = true;
            if (current.PersistenceStatus != PersistenceStatus.New)
            {
                AppRuntime.Service.Resolve<UserController>().UpdateEnforcePwdExpiration(current.Id, current.EnforcePwdExpiration);
                view.Current.Clone(RF.GetById<UserSecurity>(current.Id));
                view.Current.MarkSaved();
                view.Current.NotifyAllPropertiesChanged();
            }
        }
    }


    [Command(ImageName = ("Cancel"), Label = "禁用强制密码格式", ToolTip = "禁用强制密码格式", GroupType = 16)]
    public class DisableEnforcePwdPolicyCommand : DetailViewCommand
    {
        public override bool CanExecute(DetailLogicalView view)
        {
            // The password-format pair follows the same rule: disable is offered when the flag is
            // true, enable when it is false.
            return view.Current is UserSecurity current && current.EnforcePwdPolicy;
        }
        public override void Execute(DetailLogicalView view)
        {
            var current = view.Current as UserSecurity;
            current.EnforcePwdPolicy = false;
            if (current.PersistenceStatus != PersistenceStatus.New)
            {
                AppRuntime.Service.Resolve<UserController>().UpdateEnforcePwdPolicy(current.Id, current.EnforcePwdPolicy);
                view.Current.Clone(RF.GetById<UserSecurity>(current.Id));
                view.Current.MarkSaved();
                view.Current.NotifyAllPropertiesChanged();
            }
        }
    }

    [Command(ImageName = ("Play"), Label = "启用强制密码格式", ToolTip = "启用强制密码格式", GroupType = 16)]
    public class EnableEnforcePwdPolicyCommand : DetailViewCommand
    {
        public override bool CanExecute(DetailLogicalView view)
        {
            return view.Current is UserSecurity current && !current.EnforcePwdPolicy;
        }
        public override void Execute(DetailLogicalView view)
        {
            var current = view.Current as UserSecurity;
            current.EnforcePwdPolicy = true;
            if (current.PersistenceStatus != PersistenceStatus.New)
            {
                AppRuntime.Service.Resolve<UserController>().UpdateEnforcePwdPolicy(current.Id, current.EnforcePwdPolicy);
                view.Current.Clone(RF.GetById<UserSecurity>(current.Id));
                view.Current.MarkSaved();
                view.Current.NotifyAllPropertiesChanged();
            }
        }
    }

}
