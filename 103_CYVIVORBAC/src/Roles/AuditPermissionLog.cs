using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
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
            // Loaded lazily, so the detail rows are fetched from the database only when first
            // read.
            get { return GetLazyList(DetailsProperty); }
        }

        #endregion
    }


    internal class AuditPermissionLogConfig : EntityConfig<AuditPermissionLog>
    {

        #region auto generated

        protected override void ConfigMeta()
        {
            // Phantoms enabled as on the detail table, so a deleted header keeps matching
            // soft-deleted details.
            Meta.MapTable("AUDIT_PERM_LOG").MapAllProperties();
            Meta.EnablePhantoms();
        }

        #endregion
    }

    /// <summary>
    /// Holds no members yet; queries go through the base controller and AuditPermissionLogCriteria.
    /// </summary>
    public class AuditPermissionLogController : DomainController
    {
    }
}
