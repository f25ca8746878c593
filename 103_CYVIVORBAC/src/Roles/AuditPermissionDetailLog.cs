/*
 * Records one line of a role-permission change under an AuditPermissionLog: the audit type, the
 * platform, and a key plus a display label for the module, the scope and the operation. Each row
 * belongs to its parent log through the tight AuditPermissionLogId reference. The log controller
 * searches these rows by type, platform, label and operation key, then uses their parent ids to
 * select whole logs. The config maps the entity to AUDIT_PERM_DTL_LOG and enables phantoms in the
 * same way as the parent log.
 */
using CYVIVO.Common.Platform;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.Rbac.Roles
{
    /// <summary>
    /// Child entity, so rows exist only under an AuditPermissionLog.
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("角色权限明细日志")]
    public class AuditPermissionDetailLog : DataEntity
    {
        #region auto generated
        /// <summary>
        /// 角色权限
        /// </summary>
        [Label("角色权限")]
        public static readonly IRefIdProperty AuditPermissionLogIdProperty = P<AuditPermissionDetailLog>.RegisterRefId(e => e.AuditPermissionLogId, ReferenceType.Tight);

        public static readonly RefEntityProperty<AuditPermissionLog> AuditPermissionLogProperty = P<AuditPermissionDetailLog>.RegisterRef(e => e.AuditPermissionLog, AuditPermissionLogIdProperty);

        /// <summary>
        /// Parent log id as a double; the controller collects the distinct values of this field
        /// from matching rows.
        /// </summary>
        public double AuditPermissionLogId
        {
            get { return GetRefId(AuditPermissionLogIdProperty); }
            set { SetRefId(AuditPermissionLogIdProperty, value); }
        }

        /// <summary>
        /// Goes through the reference registered with AuditPermissionLogIdProperty, so it names the
        /// same parent as AuditPermissionLogId.
        /// </summary>
        public AuditPermissionLog AuditPermissionLog
        {
            get { return GetRefEntity(AuditPermissionLogProperty); }
            set { SetRefEntity(AuditPermissionLogProperty, value); }
        }

        /// <summary>
        /// 操作类型.
        /// </summary>
        [Label("操作类型")]
        public static readonly Domain.Property<AuditType> AuditTypeProperty = P<AuditPermissionDetailLog>.Register(e => e.AuditType);

        /// <summary>
        /// The controller filters on this with exact equality when the criteria give an audit type.
        /// </summary>
        public AuditType AuditType
        {
            get { return GetProperty(AuditTypeProperty); }
            set { SetProperty(AuditTypeProperty, value); }
        }
        /// <summary>
        /// 平台
        /// </summary>
        [Label("平台")]
        public static readonly Domain.Property<Platform> PlatformProperty = P<AuditPermissionDetailLog>.Register(e => e.Platform);

        /// <summary>
        /// The controller filters on this with exact equality when the criteria give a platform.
        /// </summary>
        public Platform Platform
        {
            get { return GetProperty(PlatformProperty); }
            set { SetProperty(PlatformProperty, value); }
        }

        /// <summary>
        /// 模块Key
        /// </summary>
        [Label("模块Key")]
        public static readonly Domain.Property<string> ModuleKeyProperty = P<AuditPermissionDetailLog>.Register(e => e.ModuleKey);

        public string ModuleKey
        {
            get { return GetProperty(ModuleKeyProperty); }
            set { SetProperty(ModuleKeyProperty, value); }
        }
        /// <summary>
        /// 模块名称
        /// </summary>
        [Label("模块名称")]
        public static readonly Domain.Property<string> ModuleLabelProperty = P<AuditPermissionDetailLog>.Register(e => e.ModuleLabel);

        /// <summary>
        /// The controller searches the label by substring, not ModuleKey.
        /// </summary>
        public string ModuleLabel
        {
            get { return GetProperty(ModuleLabelProperty); }
            set { SetProperty(ModuleLabelProperty, value); }
        }

        /// <summary>
        /// 块Key
        /// </summary>
        [Label("块Key")]
        public static readonly Domain.Property<string> ScopeKeyProperty = P<AuditPermissionDetailLog>.Register(e => e.ScopeKey);

        public string ScopeKey
        {
            get { return GetProperty(ScopeKeyProperty); }
            set { SetProperty(ScopeKeyProperty, value); }
        }
        /// <summary>
        /// 块名称
        /// </summary>
        [Label("块名称")]
        public static readonly Domain.Property<string> ScopeLabelProperty = P<AuditPermissionDetailLog>.Register(e => e.ScopeLabel);

        /// <summary>
        /// The controller searches this label by substring, not ScopeKey.
        /// </summary>
        public string ScopeLabel
        {
            get { return GetProperty(ScopeLabelProperty); }
            set { SetProperty(ScopeLabelProperty, value); }
        }

        /// <summary>
        /// 命令Key
        /// </summary>
        [Label("命令Key")]
        public static readonly Domain.Property<string> OperationKeyProperty = P<AuditPermissionDetailLog>.Register(e => e.OperationKey);

        /// <summary>
        /// Unlike the labels, the controller matches the operation key only by exact equality.
        /// </summary>
        public string OperationKey
        {
            get { return GetProperty(OperationKeyProperty); }
            set { SetProperty(OperationKeyProperty, value); }
        }
        #endregion
    }

    internal class AuditPermissionDetailLogConfig : EntityConfig<AuditPermissionDetailLog>
    {
        protected override void ConfigMeta()
        {
             Meta.MapTable("AUDIT_PERM_DTL_LOG").MapAllProperties();
            // Same phantom setting as AuditPermissionLogConfig, so detail rows and their parent
            // log are configured alike.
            Meta.EnablePhantoms();
        }
    }
}
