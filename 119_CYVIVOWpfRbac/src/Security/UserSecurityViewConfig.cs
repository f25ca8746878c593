/*
 * Configures the detail view for UserSecurity by attaching the unlock and password-rule commands
 * and showing every security field read-only, so those values change only through the commands.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Rbac.Users;
using CYVIVO.Services;

namespace CYVIVO.Wpf.Rbac.Security
{
    [CompiledPropertyDeclarer]
    class UserSecurityViewConfig : WPFViewConfig<UserSecurity>
    {
        /// <summary>
        /// Read-only extension property, computed by IsLocked and registered with
        /// UnlockTimeProperty as its dependency.
        /// </summary>
        [Label("是否锁定")]
        public static readonly Property<bool> IsLockedProperty = P<UserSecurity>.RegisterExtensionReadOnly<bool>(nameof(IsLocked), typeof(UserSecurityViewConfig), IsLocked, UserSecurity.UnlockTimeProperty);
        /// <summary>
        /// A UserId of 0 returns false without asking the controller; any other id defers to
        /// UserController.IsLocked.
        /// </summary>
        public static bool IsLocked(UserSecurity me) => me.UserId != 0 && AppRuntime.Service.Resolve<UserController>().IsLocked(me.UserId);

        protected override void ConfigDetailsView()
        {
            View.UseCommands(typeof(Commands.UnlockUserCommand));
            View.UseCommands(typeof(Commands.EnableEnforcePwdPolicyCommand));
            View.UseCommands(typeof(Commands.DisableEnforcePwdPolicyCommand));
            View.UseCommands(typeof(Commands.EnableEnforcePwdExpirationCommand));
            View.UseCommands(typeof(Commands.DisableEnforcePwdExpiration));
            View.UseCommands(typeof(Commands.EnableChangePwdNextTimeCommand));
            View.UseCommands(typeof(Commands.DisableChangePwdNextTimeCommand));

            // Every field is read-only, so the three password flags change only through the
            // commands above, which also write them to storage.
            View.Property(IsLockedProperty).Readonly();
            View.Property(v => v.UnlockTime).Readonly();
            View.Property(v => v.FailedPwdTimes).Readonly();
            View.Property(v => v.PwdDueTime).Readonly();
            View.Property(v => v.EnforcePwdPolicy).Readonly();
            View.Property(v => v.EnforcePwdExpiration).Readonly();
            View.Property(v => v.ChangePwdNextTime).Readonly();
            View.Property(v => v.LastLoginTime).Readonly();
        }
    }
}
