/*
 * Answers command-permission checks for the signed-in user. An admin passes every check. For other
 * users, a key built from module, scope and command is looked up in a dictionary of that user's
 * PermissionAllow records, which is built on first use. Reset clears the admin flag, the load flag
 * and the dictionary, so the next check queries the role controller again.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using CYVIVO.Rbac.Roles;
using CYVIVO.Security;
using CYVIVO.Services;

namespace CYVIVO.Wpf.Rbac.Security
{
    class PlatformPermissionProvider : PermissionProvider
    {
        /// <summary>
        /// Stays null until the Permissions getter first runs and is set back to null by Reset.
        /// </summary>
        private HybridDictionary permissions;

        private bool IsLoad { get; set; }

        /// <summary>
        /// Builds the dictionary only once per load. The same pass also refreshes IsAdmin from the
        /// controller.
        /// </summary>
        private HybridDictionary Permissions {

            get {
                if (this.permissions == null)
                {
                    this.permissions = new HybridDictionary();
                    var controller = AppRuntime.Service.Resolve<RoleController>();
                    this.IsAdmin = controller.IsAdmin(AppRuntime.Identity.UserId);
                    IEnumerable<PermissionAllow> datas = controller.GetPermissionAllowByUserId(AppRuntime.Identity.UserId);
                    foreach (PermissionAllow item in datas)
                    {
                        // Keys take the form module_scope*operation; for example, module M, scope
                        // S and operation Save give "M_S*Save". HybridDictionary.Add throws if two
                        // records produce the same key.
                        this.permissions.Add(item.ModuleKey + "_" + item.ScopeKey + "*" + item.OperationKey, item);
                    }
                }
                return this.permissions;
            }
        }
       protected override bool HasCommand(string moduleKey, string scopeKey, string commandKey)
        {
            // Asks the controller for the admin flag only on the first call after construction or
            // Reset; after that, the cached value is reused until Reset.
            this.IsAdmin = this.IsLoad ? this.IsAdmin : AppRuntime.Service.Resolve<RoleController>().IsAdmin(AppRuntime.Identity.UserId);
            this.IsLoad = true;
            if (this.IsAdmin) return true;
            if (moduleKey.IsNullOrWhiteSpace()) return false;
            if (moduleKey.Contains("#看板定义."))
            {
                // For dashboard definitions the caller's scopeKey is ignored and replaced by the
                // fixed dashboard module scope string.
                return this.Permissions.Contains(moduleKey + "_CYVIVO.Dashboard.Modules.DashboardModule,CYVIVO.Dashboard*" + commandKey);
            }
            return this.Permissions.Contains(moduleKey + "_" + scopeKey + "*" + commandKey);
        }

        public override void Reset()
        {
            this.IsAdmin = false;
            this.IsLoad = false;
            this.permissions = null;
        }

    }
}
