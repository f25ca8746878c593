/*
 * Holds the filter values for querying audit records of permission changes: operator, a time
 * range, role code and name, audit type, platform, module, scope and operation key. Each value
 * lives in a registered managed property and is read and written through GetProperty and
 * SetProperty, not through a backing field. Fetch hands the whole object to an
 * AuditPermissionLogController resolved from AppRuntime.Service, which builds the result list from
 * these values.
 */
using CYVIVO.Common.Platform;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.Rbac.Roles
{
    [Serializable]
    [QueryEntity]
    public class AuditPermissionLogCriteria : Criteria
    {
        [Label("操作人")]
        public static readonly Property<string> OperationByProperty = P<AuditPermissionLogCriteria>.Register(e => e.OperationBy);
        public string OperationBy
        {
            get { return GetProperty(OperationByProperty); }
            set { SetProperty(OperationByProperty, value); }
        }

        /// <summary>
        /// The time filter is a DateRange rather than a single instant, so one criteria value can
        /// cover a span of operation times.
        /// </summary>
        [Label("操作时间")]
        public static readonly Property<DateRange> OperationTimeProperty = P<AuditPermissionLogCriteria>.Register(e => e.OperationTime);
        public DateRange OperationTime
        {
            get { return GetProperty(OperationTimeProperty); }
            set { SetProperty(OperationTimeProperty, value); }
        }

        [Label("角色编码")]
        public static readonly Property<string> RoleCodeProperty = P<AuditPermissionLogCriteria>.Register(e => e.RoleCode);
        public string RoleCode
        {
            get { return GetProperty(RoleCodeProperty); }
            set { SetProperty(RoleCodeProperty, value); }
        }

        [Label("角色名称")]
        public static readonly Property<string> RoleNameProperty = P<AuditPermissionLogCriteria>.Register(e => e.RoleName);
        public string RoleName
        {
            get { return GetProperty(RoleNameProperty); }
            set { SetProperty(RoleNameProperty, value); }
        }

        /// <summary>
        /// AuditType and Platform are nullable here, so the criteria can hold no value for them;
        /// PermissionAllow declares its Platform as non-nullable.
        /// </summary>
        [Label("操作类型")]
        public static readonly Property<AuditType?> AuditTypeProperty = P<AuditPermissionLogCriteria>.Register(e => e.AuditType);
        public AuditType? AuditType
        {
            get { return GetProperty(AuditTypeProperty); }
            set { SetProperty(AuditTypeProperty, value); }
        }

        [Label("平台")]
        public static readonly Property<Platform?> PlatformProperty = P<AuditPermissionLogCriteria>.Register(e => e.Platform);
        public Platform? Platform
        {
            get { return GetProperty(PlatformProperty); }
            set { SetProperty(PlatformProperty, value); }
        }

        [Label("模块名称")]
        public static readonly Property<string> ModuleLabelProperty = P<AuditPermissionLogCriteria>.Register(e => e.ModuleLabel);
        public string ModuleLabel
        {
            get { return GetProperty(ModuleLabelProperty); }
            set { SetProperty(ModuleLabelProperty, value); }
        }

        [Label("块名称")]
        public static readonly Property<string> ScopeLabelProperty = P<AuditPermissionLogCriteria>.Register(e => e.ScopeLabel);
        public string ScopeLabel
        {
            get { return GetProperty(ScopeLabelProperty); }
            set { SetProperty(ScopeLabelProperty, value); }
        }

        [Label("命令Key")]
        public static readonly Property<string> OperationKeyProperty = P<AuditPermissionLogCriteria>.Register(e => e.OperationKey);
        public string OperationKey
        {
            get { return GetProperty(OperationKeyProperty); }
            set { SetProperty(OperationKeyProperty, value); }
        }

        /// <summary>
        /// Passes this criteria object, with the second argument always false, to
        /// GetAuditPermissionLogs, and returns that call's list unchanged as the query result.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<AuditPermissionLogController>().GetAuditPermissionLogs(this, false);
        }

        /// <summary>
        /// The constructor sets OperationTime to a new DateRange, so a freshly built criteria
        /// returns an object from OperationTime, not null.
        /// </summary>
        public AuditPermissionLogCriteria()
        {
            OperationTime = new DateRange();
        }
    }
}
