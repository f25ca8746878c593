/*
 * Defines a child entity that names one module of an audit trail. It holds a Key, limited to 240
 * in AuditTrailModuleViewConfig, and a display Name. It has a parent link to AuditTrail and a
 * lazily obtained list of DetailInModuleView records. AuditTrailDetail reads this Name as its
 * ModuleName.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.MED.Core.AuditTrails
{
    /// <summary>
    /// 审计追踪模块
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("审计追踪模块表")]
    public class AuditTrailModuleView : DataEntity
    {
        #region 属性

        /// <summary>
        /// 模块值
        /// </summary>
        [Label("模块值")]
        public static readonly Property<string> KeyProperty = P<AuditTrailModuleView>.Register(e => e.Key);

        /// <summary>
        /// 模块名称
        /// </summary>
        [Label("模块名称")]
        public static readonly Property<string> NameProperty = P<AuditTrailModuleView>.Register(e => e.Name);

        /// <summary>
        /// 审计追踪Id
        /// </summary>
        public static readonly IRefIdProperty AuditTrailIdProperty = P<AuditTrailModuleView>.RegisterRefId(e => e.AuditTrailId, ReferenceType.Parent);

        /// <summary>
        /// 审计追踪
        /// </summary>
        public static readonly RefEntityProperty<AuditTrail> AuditTrailProperty = P<AuditTrailModuleView>.RegisterRef(e => e.AuditTrail, AuditTrailIdProperty);
        /// <summary>
        /// 数据自动列表
        /// </summary>
        public static readonly ListProperty<EntityList<DetailInModuleView>> DetailInModuleViewListProperty = P<AuditTrailModuleView>.RegisterList(e => e.DetailInModuleViewList);

        #endregion

        #region 公开属性

        /// <summary>
        /// 模块值
        /// </summary>
        public string Key
        {
            // Key is stored under KeyProperty in base-class storage. Its column length is set in
            // AuditTrailModuleViewConfig.
            get { return GetProperty(KeyProperty); }
            set { SetProperty(KeyProperty, value); }
        }

        /// <summary>
        /// 模块名称
        /// </summary>
        public string Name
        {
            // AuditTrailDetail.ModuleName is a view of this value, so renaming a module changes
            // the name every linked detail reports.
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 审计追踪Id
        /// </summary>
        public double AuditTrailId
        {
            // The id is registered with ReferenceType.Parent, which marks AuditTrail as the owner
            // of this child entity. The references in AuditTrailDetail and DetailInModuleView use
            // Normal instead.
            get { return (double)GetRefId(AuditTrailIdProperty); }
            set { SetRefId(AuditTrailIdProperty, value); }
        }

        /// <summary>
        /// 审计追踪
        /// </summary>
        public AuditTrail AuditTrail
        {
            // The entity reference is registered against AuditTrailIdProperty, so setting either
            // one changes the same parent link.
            get { return GetRefEntity(AuditTrailProperty); }
            set { SetRefEntity(AuditTrailProperty, value); }
        }

        /// <summary>
        /// 数据自动列表
        /// </summary>
        public EntityList<DetailInModuleView> DetailInModuleViewList
        {
            // The list comes from GetLazyList and has no setter. Callers change its contents
            // through the returned EntityList.
            get { return GetLazyList(DetailInModuleViewListProperty); }
        }
        #endregion
    }
}
