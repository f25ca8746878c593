/*
 * Holds role-permission audit logs: who changed a role's permissions, when, a copy of the role's
 * id, code and name, and a list of detail rows. The controller first builds a header query from
 * the criteria. When any detail filter is set, it queries the detail rows, collects their distinct
 * parent ids and limits the headers to those ids. If no detail row matches, it returns an empty
 * list at once. Ordering, paging and optional eager loading of Details are applied last.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using System.Linq;
using System.Linq.Expressions;

namespace CYVIVO.Rbac.Roles
{
    /// <summary>
    /// 配置权限自动日志
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(AuditPermissionLogCriteria))]
    [Label("角色权限日志")]
    [DisplayMember("RoleCode")]
    public class AuditPermissionLog : DataEntity
    {
        /// <summary>
        /// 操作人
        /// </summary>
        [Label("操作人Id")]
        public static readonly Domain.Property<double> OperationByIdProperty = P<AuditPermissionLog>.Register(e => e.OperationById);

        /// <summary>
        /// 操作人
        /// </summary>
        [Label("操作人")]
        public static readonly Domain.Property<string> OperationByProperty = P<AuditPermissionLog>.Register(e => e.OperationBy);

        /// <summary>
        /// 操作时间
        /// </summary>
        [Label("操作时间")]
        public static readonly Domain.Property<DateTime> OperationTimeProperty = P<AuditPermissionLog>.Register(e => e.OperationTime);
       
        /// <summary>
        /// 角色ID
        /// </summary>
        [Label("角色ID")]
        public static readonly Domain.Property<double> RoleIdProperty = P<AuditPermissionLog>.Register(e => e.RoleId);
        
        /// <summary>
        /// 角色编码
        /// </summary>
        [Label("角色编码")]
        public static readonly Domain.Property<string> RoleCodeProperty = P<AuditPermissionLog>.Register(e => e.RoleCode);
        /// <summary>
        /// 角色名称
        /// </summary>
        [Label("角色名称")]
        public static readonly Domain.Property<string> RoleNameProperty = P<AuditPermissionLog>.Register(e => e.RoleName);

        /// <summary>
        /// 权限明细日志
        /// </summary>
        [Label("权限明细日志")]
        public static readonly ListProperty<EntityList<AuditPermissionDetailLog>> DetailsProperty = P<AuditPermissionLog>.RegisterList(e => e.Details);


        #region auto generated

        /// <summary>
        /// 操作人
        /// </summary>
        public double OperationById
        {
            get { return GetProperty(OperationByIdProperty); }
            set { SetProperty(OperationByIdProperty, value); }
        }

        /// <summary>
        /// 操作人
        /// </summary>
        public string OperationBy
        {
            get { return GetProperty(OperationByProperty); }
            set { SetProperty(OperationByProperty, value); }
        }
        /// <summary>
        /// 操作时间
        /// </summary>
        public DateTime OperationTime
        {
            get { return GetProperty(OperationTimeProperty); }
            set { SetProperty(OperationTimeProperty, value); }
        }
        
        /// <summary>
        /// 角色ID
        /// </summary>
        public double RoleId
        {
            // Stored as a plain value, not a reference to Role, as are RoleCode and RoleName, so
            // the log keeps the values it was written with.
            get { return GetProperty(RoleIdProperty); }
            set { SetProperty(RoleIdProperty, value); }
        }

        /// <summary>
        /// 角色编码
        /// </summary>
        public string RoleCode
        {
            get { return GetProperty(RoleCodeProperty); }
            set { SetProperty(RoleCodeProperty, value); }
        }
        /// <summary>
        /// 角色名称
        /// </summary>
        public string RoleName
        {
            get { return GetProperty(RoleNameProperty); }
            set { SetProperty(RoleNameProperty, value); }
        }

        /// <summary>
        /// 权限明细日志
        /// </summary>
        public EntityList<AuditPermissionDetailLog> Details
        {
            // Lazy: loaded on first access, unless the controller has loaded it eagerly with
            // loadDetails.
            get { return GetLazyList(DetailsProperty); }
        }

        #endregion
    }


    internal class AuditPermissionLogConfig : EntityConfig<AuditPermissionLog>
    {

        #region auto generated

        protected override void ConfigMeta()
        {
            Meta.MapTable("AUDIT_PERM_LOG").MapAllProperties();
            // Same phantom setting as the detail log config.
            Meta.EnablePhantoms();
        }

        #endregion
    }

    public class AuditPermissionLogController : DomainController
    {
        /// <summary>
        /// 按条件查询角色权限日志；明细条件（操作类型、平台、模块、块、命令）匹配任一明细即可
        /// </summary>
        /// <param name="criteria">查询条件</param>
        /// <param name="loadDetails">是否同时加载权限明细</param>
        public virtual EntityList GetAuditPermissionLogs(AuditPermissionLogCriteria criteria, bool loadDetails)
        {
            // Each WhereIf below adds its filter only when its condition is true, so empty
            // criteria return all logs.
            var query = Query<AuditPermissionLog>();
            // Matches by substring; a null, empty or whitespace-only value leaves the filter off.
            query.WhereIf(!string.IsNullOrWhiteSpace(criteria.OperationBy), p => p.OperationBy.Contains(criteria.OperationBy));
            query.WhereIf(!string.IsNullOrWhiteSpace(criteria.RoleCode), p => p.RoleCode.Contains(criteria.RoleCode));
            query.WhereIf(!string.IsNullOrWhiteSpace(criteria.RoleName), p => p.RoleName.Contains(criteria.RoleName));
            // A null OperationTime range leaves both bounds null, so neither time filter applies.
            var begin = criteria.OperationTime?.BeginValue;
            var end = criteria.OperationTime?.EndValue;
            // Both bounds are inclusive, and each applies alone; for example, a begin with no end
            // keeps every log at or after begin.
            query.WhereIf(begin != null, p => p.OperationTime >= begin.Value);
            query.WhereIf(end != null, p => p.OperationTime <= end.Value);
            // Only these five fields need the detail subquery; the header filters above do not.
            if (criteria.AuditType != null || criteria.Platform != null || !string.IsNullOrWhiteSpace(criteria.ModuleLabel)
                || !string.IsNullOrWhiteSpace(criteria.ScopeLabel) || !string.IsNullOrWhiteSpace(criteria.OperationKey))
            {
                // All detail filters go on this one query, so a log qualifies only if a single
                // detail row meets every detail condition, not if the conditions are spread over
                // several rows.
                var details = Query<AuditPermissionDetailLog>();
                details.WhereIf(criteria.AuditType != null, p => p.AuditType == criteria.AuditType.Value);
                details.WhereIf(criteria.Platform != null, p => p.Platform == criteria.Platform.Value);
                details.WhereIf(!string.IsNullOrWhiteSpace(criteria.ModuleLabel), p => p.ModuleLabel.Contains(criteria.ModuleLabel));
                details.WhereIf(!string.IsNullOrWhiteSpace(criteria.ScopeLabel), p => p.ScopeLabel.Contains(criteria.ScopeLabel));
                // An exact match, while the module and scope labels above match by substring.
                details.WhereIf(!string.IsNullOrWhiteSpace(criteria.OperationKey), p => p.OperationKey == criteria.OperationKey);
                // Loads all matching detail rows into memory, then takes distinct parent ids; two
                // matching rows of one log give one id.
                var logIds = details.ToList().Select(p => p.AuditPermissionLogId).Distinct().ToList();
                // With no matching details the result must be empty, so the method returns a new
                // empty list and skips paging and ordering.
                if (logIds.Count == 0) return new EntityList<AuditPermissionLog>();
                // Keeps only headers whose Id is among the collected parent ids, together with the
                // header filters already added.
                query.Where(p => logIds.Contains(p.Id));
            }
            // Ordering comes from the criteria's order list.
            query.OrderBy(criteria.OrderInfoList);
            // A null value leaves Details to load lazily on each log.
            var eager = loadDetails ? new EagerLoadOptions().LoadWith(AuditPermissionLog.DetailsProperty) : null;
            // Applies the criteria's paging and the eager-load options to the final header query.
            return query.ToList<AuditPermissionLog>(criteria.PagingInfo, eager);
        }
    }
}
