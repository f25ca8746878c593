/*
 * Defines the audit trail record as a root data entity and maps it onto the AUDIT_TRAIL table.
 * Each column is registered once as a static Property descriptor. The instance accessors read and
 * write their values only through GetProperty and SetProperty with that descriptor, and none of
 * them has a backing field. A child list of AuditTrailModuleView records hangs off the entity. The
 * internal config class maps every registered property to a column and sets explicit lengths on
 * two string columns.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.MED.Core.AuditTrails
{
    /// <summary>
    /// 审计追踪信息
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("审计追踪表")]
    public class AuditTrail : DataEntity
    {
        #region 属性定义

        /// <summary>
        /// 功能模块
        /// </summary>
        [Label("功能模块")]
        public static readonly Property<string> ModuleLabelProperty = P<AuditTrail>.Register(e => e.ModuleLabel);

        /// <summary>
        /// 功能模块值
        /// </summary>
        [Label("功能模块值")]
        public static readonly Property<string> ModuleKeyProperty = P<AuditTrail>.Register(e => e.ModuleKey);

        /// <summary>
        /// 操作命令
        /// </summary>
        [Label("操作命令")]
        public static readonly Property<string> OperationKeyProperty = P<AuditTrail>.Register(e => e.OperationKey);

        /// <summary>
        /// 操作内容
        /// </summary>
        [Label("操作内容")]
        public static readonly Property<string> ContentProperty = P<AuditTrail>.Register(e => e.Content);

        /// <summary>
        /// 记录时间
        /// </summary>
        [Label("记录时间")]
        public static readonly Property<DateTime> OperationDateProperty = P<AuditTrail>.Register(e => e.OperationDate);

        /// <summary>
        /// 操作人
        /// </summary>
        [Label("操作人")]
        public static readonly Property<string> OperaterProperty = P<AuditTrail>.Register(e => e.Operater);

        /// <summary>
        /// 追踪Id
        /// </summary>
        [Label("追踪Id")]
        public static readonly Property<string> TraceIdProperty = P<AuditTrail>.Register(e => e.TraceId);

        /// <summary>
        /// 日志Id
        /// </summary>
        [Label("日志Id")]
        public static readonly Property<long> LogIdProperty = P<AuditTrail>.Register(e => e.LogId);
        #endregion 属性定义

        #region 属性访问
        public string ModuleLabel
        {
            get { return GetProperty(ModuleLabelProperty); }
            set { SetProperty(ModuleLabelProperty, value); }
        }

        public string ModuleKey
        {
            get { return GetProperty(ModuleKeyProperty); }
            set { SetProperty(ModuleKeyProperty, value); }
        }

        public string OperationKey
        {
            get { return GetProperty(OperationKeyProperty); }
            set { SetProperty(OperationKeyProperty, value); }
        }

        public string Content
        {
            get { return GetProperty(ContentProperty); }
            set { SetProperty(ContentProperty, value); }
        }

        public DateTime OperationDate
        {
            get { return GetProperty(OperationDateProperty); }
            set { SetProperty(OperationDateProperty, value); }
        }

        public string Operater
        {
            get { return GetProperty(OperaterProperty); }
            set { SetProperty(OperaterProperty, value); }
        }

        public string TraceId
        {
            get { return GetProperty(TraceIdProperty); }
            set { SetProperty(TraceIdProperty, value); }
        }

        public long LogId
        {
            get { return GetProperty(LogIdProperty); }
            set { SetProperty(LogIdProperty, value); }
        }

        /// <summary>
        /// Registered with RegisterList rather than Register, so this is a list-valued property of
        /// the entity rather than a column value.
        /// </summary>
        public static readonly ListProperty<EntityList<AuditTrailModuleView>> AuditTrailModuleViewListProperty =
            P<AuditTrail>.RegisterList<EntityList<AuditTrailModuleView>>(e => e.AuditTrailModuleViewList);
        /// <summary>
        /// Exposed read-only: there is no setter, and the getter goes through GetLazyList with the
        /// list descriptor above.
        /// </summary>
        public EntityList<AuditTrailModuleView> AuditTrailModuleViewList
        {
            get { return GetLazyList(AuditTrailModuleViewListProperty); }
        }

        #endregion 属性访问

   
    }

    /// <summary>
    /// Supplies the table and column metadata for AuditTrail through its
    /// EntityConfig&lt;AuditTrail&gt; base.
    /// </summary>
    internal class AuditTrailConfig : EntityConfig<AuditTrail>
    {
        protected override void ConfigMeta()
        {
            //映射列和表
            Meta.MapTable("AUDIT_TRAIL").MapAllProperties();
            // Only ModuleKey and Content get an explicit length of 240 here; the other string
            // columns, such as Operater and TraceId, keep whatever MapAllProperties assigns.
            Meta.Property(p => p.ModuleKey).ColumnMeta.HasLength(240);
            Meta.Property(p => p.Content).ColumnMeta.HasLength(240);
            Meta.EnablePhantoms();
        }
    }
}
