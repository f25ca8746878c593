/*
 * Defines a root entity that ties one tracked record, identified by a string ModelId, to an audit
 * trail module. It also holds the operation applied to that record and the signer and signing
 * time. AuditTrailDetail rows reference it, and several can share one. Each of those rows reads
 * its OperationType from here. AuditTrailModuleView lists records of this type.
 * DetailInModuleViewConfig maps it to DTL_IN_MODULE_VIEW.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.MED.Core.AuditTrails
{
    /// <summary>
    /// 数据明细与模块中间表
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("数据明细与模块中间表")]
    public class DetailInModuleView : DataEntity
    {
        #region 属性

        /// <summary>
        /// 模型Id
        /// </summary>
        [Label("模型Id")]
        public static readonly Property<string> ModelIdProperty = P<DetailInModuleView>.Register(e => e.ModelId);

        /// <summary>
        /// 审计追踪模块Id
        /// </summary>
        public static readonly IRefIdProperty AuditTrailModuleViewIdProperty = P<DetailInModuleView>.RegisterRefId(e => e.AuditTrailModuleViewId, ReferenceType.Normal);

        /// <summary>
        /// 审计追踪模块
        /// </summary>
        public static readonly RefEntityProperty<AuditTrailModuleView> AuditTrailModuleViewProperty = P<DetailInModuleView>.RegisterRef(e => e.AuditTrailModuleView, AuditTrailModuleViewIdProperty);

        /// <summary>
        /// 操作类型
        /// </summary>
        [Label("操作类型")]
        public static readonly Property<OperationType> OperationTypeProperty = P<DetailInModuleView>.Register(e => e.OperationType);

        /// <summary>
        /// 签名人
        /// </summary>
        [Label("签名人")]
        public static readonly Property<string> SignByProperty = P<DetailInModuleView>.Register(e => e.SignBy);

        /// <summary>
        /// 签名时间
        /// </summary>
        [Label("签名时间")]
        public static readonly Property<DateTime?> SignDateProperty = P<DetailInModuleView>.Register(e => e.SignDate);

        #endregion

        #region 公开属性

        /// <summary>
        /// 模型Id
        /// </summary>
        public string ModelId
        {
            // ModelId is a plain string with no registered reference, so nothing here resolves it
            // to an entity.
            get { return GetProperty(ModelIdProperty); }
            set { SetProperty(ModelIdProperty, value); }
        }

        /// <summary>
        /// 审计追踪模块Id
        /// </summary>
        public double AuditTrailModuleViewId
        {
            // The module id uses ReferenceType.Normal, so this root entity is not owned by the
            // module even though it appears in that module's DetailInModuleViewList.
            get { return (double)GetRefId(AuditTrailModuleViewIdProperty); }
            set { SetRefId(AuditTrailModuleViewIdProperty, value); }
        }

        /// <summary>
        /// 审计追踪模块
        /// </summary>
        public AuditTrailModuleView AuditTrailModuleView
        {
            // The entity reference is registered against AuditTrailModuleViewIdProperty, so it and
            // the id above describe one link.
            get { return GetRefEntity(AuditTrailModuleViewProperty); }
            set { SetRefEntity(AuditTrailModuleViewProperty, value); }
        }

        /// <summary>
        /// 操作类型
        /// </summary>
        public OperationType OperationType
        {
            // Each AuditTrailDetail linked here exposes this value as its own read-only
            // OperationType, so changing it changes theirs.
            get { return GetProperty(OperationTypeProperty); }
            set { SetProperty(OperationTypeProperty, value); }
        }

        /// <summary>
        /// 签名人
        /// </summary>
        public string SignBy
        {
            // SignBy and SignDate are set separately. Nothing here keeps a signer and a signing
            // time together.
            get { return GetProperty(SignByProperty); }
            set { SetProperty(SignByProperty, value); }
        }

        /// <summary>
        /// 签名时间
        /// </summary>
        public DateTime? SignDate
        {
            // The type is nullable, so a null SignDate stores no signing time.
            get { return GetProperty(SignDateProperty); }
            set { SetProperty(SignDateProperty, value); }
        }
        #endregion
    }
}
