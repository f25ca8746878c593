/*
 * Checks page-level operation permissions by passing the module and operation labels to
 * PermissionService. A separate PermissionProvider subclass answers every operation check with
 * false.
 */
using CYVIVO.Security;


namespace CYVIVO.ReportServerCore.Utils
{
    /// <summary>
    /// 权限管理-页面级权限
    /// </summary>
    public class PermissionMgrHelper
    {
        /// <summary>判断操作的权限</summary>
        /// <param name="moduleKeyLabel">模块关键Label</param>
        /// <param name="operationLabel">操作关键Key</param>
        public static bool HasOperationPermission(string moduleKeyLabel, string operationLabel,string operationName)
        {
            return PermissionService.HasOperation(moduleKeyLabel, operationLabel);
        }
    }

    public class CustomPermissionProvider : PermissionProvider
    {
        protected override bool HasOperation(string pageKey, string operationKey)
        {
            // Denies every page and operation key pair, whatever the input.
            return false;
        }
    }
}
