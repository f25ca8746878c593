/*
 * Defines a stored root entity that records one changed field in an audit trail: its code and
 * name, its old and new values as strings, and a flag saying whether they differ. It links by id
 * to an AuditTrail, an AuditTrailModuleView and a DetailInModuleView. OperationType and ModuleName
 * have no stored value here and no setter. They are registered as views that read through the
 * DetailInModuleView and AuditTrailModuleView references. Each static Property field is registered
 * once for the type. Each instance accessor then reads or writes through the base class using that
 * field. AuditTrailDetailConfig maps the entity to AUDIT_TRAIL_DTL.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.MED.Core.AuditTrails
{
    /// <summary>
    /// 审计追踪明细
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("审计追踪明细表")]
    public class AuditTrailDetail : DataEntity
    {
        #region 属性

        /// <summary>
        /// 编码
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<AuditTrailDetail>.Register(e => e.Code);

        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<AuditTrailDetail>.Register(e => e.Name);

        /// <summary>
        /// 旧值
        /// </summary>
        [Label("旧值")]
        public static readonly Property<string> OldValueProperty = P<AuditTrailDetail>.Register(e => e.OldValue);

        /// <summary>
        /// 新值
        /// </summary>
        [Label("新值")]
        public static readonly Property<string> NewValueProperty = P<AuditTrailDetail>.Register(e => e.NewValue);

        /// <summary>
        /// 审计追踪Id
        /// </summary>
        public static readonly IRefIdProperty AuditTrailIdProperty = P<AuditTrailDetail>.RegisterRefId(e => e.AuditTrailId, ReferenceType.Normal);

        /// <summary>
        /// 审计追踪
        /// </summary>
        public static readonly RefEntityProperty<AuditTrail> AuditTrailProperty = P<AuditTrailDetail>.RegisterRef(e => e.AuditTrail, AuditTrailIdProperty);

        /// <summary>
        /// 审计追踪模块Id
        /// </summary>
        public static readonly IRefIdProperty AuditTrailModuleViewIdProperty = P<AuditTrailDetail>.RegisterRefId(e => e.AuditTrailModuleViewId, ReferenceType.Normal);

        /// <summary>
        /// 审计追踪模块
        /// </summary>
        public static readonly RefEntityProperty<AuditTrailModuleView> AuditTrailModuleViewProperty = P<AuditTrailDetail>.RegisterRef(e => e.AuditTrailModuleView, AuditTrailModuleViewIdProperty);

        /// <summary>
        /// 数据明细与模块中间表Id
        /// </summary>
        public static readonly IRefIdProperty DetailInModuleViewIdProperty = P<AuditTrailDetail>.RegisterRefId(e => e.DetailInModuleViewId, ReferenceType.Normal);

        /// <summary>
        /// 数据明细与模块中间表
        /// </summary>
        public static readonly RefEntityProperty<DetailInModuleView> DetailInModuleViewProperty = P<AuditTrailDetail>.RegisterRef(e => e.DetailInModuleView, DetailInModuleViewIdProperty);

        /// <summary>
        /// 操作类型
        /// </summary>
        [Label("操作类型")]
        public static readonly Property<OperationType> OperationTypeProperty = P<AuditTrailDetail>.RegisterView(e => e.OperationType, p => p.DetailInModuleView.OperationType);

        /// <summary>
        /// 是否差异数据
        /// </summary>
        [Label("差异数据")]
        public static readonly Property<bool> IsDifferentProperty = P<AuditTrailDetail>.Register(e => e.IsDifferent);

        /// <summary>
        /// 模块名称
        /// </summary>
        [Label("模块名称")]
        public static readonly Property<string> ModuleNameProperty = P<AuditTrailDetail>.RegisterView(e => e.ModuleName, p => p.AuditTrailModuleView.Name);

        #endregion

        #region 公开属性

        /// <summary>
        /// 编码
        /// </summary>
        public string Code
        {
            // The value is kept in the base class's property storage under CodeProperty; this
            // class has no backing field.
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 旧值
        /// </summary>
        public string OldValue
        {
            // OldValue has a 1000-length column in AuditTrailDetailConfig, so longer text needs to
            // fit that limit before saving.
            get { return GetProperty(OldValueProperty); }
            set { SetProperty(OldValueProperty, value); }
        }

        /// <summary>
        /// 新值
        /// </summary>
        public string NewValue
        {
            get { return GetProperty(NewValueProperty); }
            set { SetProperty(NewValueProperty, value); }
        }

        /// <summary>
        /// 审计追踪Id
        /// </summary>
        public double AuditTrailId
        {
            // The id is returned by casting what GetRefId yields to double. AuditTrailProperty is
            // registered against AuditTrailIdProperty, so this id and the AuditTrail entity
            // describe one link.
            get { return (double)GetRefId(AuditTrailIdProperty); }
            set { SetRefId(AuditTrailIdProperty, value); }
        }

        /// <summary>
        /// 审计追踪
        /// </summary>
        public AuditTrail AuditTrail
        {
            // Setting the entity goes through the same registration that pairs it with
            // AuditTrailIdProperty, so it changes the link that AuditTrailId reports.
            get { return GetRefEntity(AuditTrailProperty); }
            set { SetRefEntity(AuditTrailProperty, value); }
        }

        /// <summary>
        /// 审计追踪模块Id
        /// </summary>
        public double AuditTrailModuleViewId
        {
            get { return (double)GetRefId(AuditTrailModuleViewIdProperty); }
            set { SetRefId(AuditTrailModuleViewIdProperty, value); }
        }

        /// <summary>
        /// 审计追踪模块
        /// </summary>
        public AuditTrailModuleView AuditTrailModuleView
        {
            // ModuleName is registered as a view of AuditTrailModuleView.Name. Relinking this
            // reference therefore changes what ModuleName returns.
            get { return GetRefEntity(AuditTrailModuleViewProperty); }
            set { SetRefEntity(AuditTrailModuleViewProperty, value); }
        }

        /// <summary>
        /// 数据明细与模块中间表Id
        /// </summary>
        public double DetailInModuleViewId
        {
            get { return (double)GetRefId(DetailInModuleViewIdProperty); }
            set { SetRefId(DetailInModuleViewIdProperty, value); }
        }

        /// <summary>
        /// 数据明细与模块中间表
        /// </summary>
        public DetailInModuleView DetailInModuleView
        {
            // OperationType is a view of this record's OperationType. Any detail linked to the
            // same DetailInModuleView reports the same operation.
            get { return GetRefEntity(DetailInModuleViewProperty); }
            set { SetRefEntity(DetailInModuleViewProperty, value); }
        }

        /// <summary>
        /// 操作类型
        /// </summary>
        public OperationType OperationType
        {
            // This property is read only. To change it, set OperationType on the linked
            // DetailInModuleView or link a different one.
            get { return GetProperty(OperationTypeProperty); }
        }

        /// <summary>
        /// 是否差异数据
        /// </summary>
        public bool IsDifferent
        {
            // AuditTrailDetailConfig gives IsDifferent no column, so the flag is never saved or
            // loaded and holds only what code sets in memory.
            get { return GetProperty(IsDifferentProperty); }
            set { SetProperty(IsDifferentProperty, value); }
        }

        /// <summary>
        /// 模块名称
        /// </summary>
        public string ModuleName
        {
            // The value comes from the linked AuditTrailModuleView's Name through the view
            // registration. It has no setter of its own.
            get { return GetProperty(ModuleNameProperty); }
        }
        #endregion
    }
}
