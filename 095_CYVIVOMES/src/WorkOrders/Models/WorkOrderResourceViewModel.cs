/*
 * View model that pairs a workshop (Enterprise) with a WIP resource. Each reference is registered
 * as a static ID property and an entity property bound to that ID property. The instance accessors
 * read and write through the base class's reference helpers, so each ID and its entity share one
 * registration.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.WipResources;


namespace CYVIVO.MES.WorkOrders.Models
{
    /// <summary>
    /// CYVIVO.MES.WorkOrders.Models.WorkOrderResourceViewModel (CYVIVO.MES.WorkOrders.Models, netstandard2.0)
    /// </summary>
    [Serializable]
    [RootEntity]
    public class WorkOrderResourceViewModel : ViewModel
    {
        /// <summary>
        /// 车间ID
        /// </summary>
        [Label("车间")]
        public static readonly IRefIdProperty WorkShopIdProperty = P<WorkOrderResourceViewModel>.RegisterRefId<double>(e => e.WorkShopId);

        /// <summary>
        /// 车间
        /// </summary>
        [Label("车间")]
        public static readonly RefEntityProperty<Enterprise> WorkShopProperty = P<WorkOrderResourceViewModel>.RegisterRef(e => e.WorkShop, WorkShopIdProperty);
       
        /// <summary>
        /// 车间ID
        /// </summary>
        public Double? WorkShopId
        {
            // The ID is registered as double but exposed as Double?, and it is read through the
            // nullable getter so an unset workshop can come back as null.
            get { return GetRefNullableId(WorkShopIdProperty); }
            set { SetRefNullableId(WorkShopIdProperty, value); }
        }

        /// <summary>
        /// 车间
        /// </summary>
        public Enterprise WorkShop
        {
            // WorkShopProperty was registered against WorkShopIdProperty, so this entity resolves
            // from the same workshop ID that the WorkShopId accessor stores.
            get { return GetRefEntity(WorkShopProperty); }
            set { SetRefEntity(WorkShopProperty, value); }
        }
        
        /// <summary>
        /// 资源ID
        /// </summary>
        [Label("资源")]
        public static readonly IRefIdProperty ResourceIdProperty = P<WorkOrderResourceViewModel>.RegisterRefId<double>(e => e.ResourceId);

        /// <summary>
        /// 资源
        /// </summary>
        [Label("资源")]
        public static readonly RefEntityProperty<WipResource> ResourceProperty = P<WorkOrderResourceViewModel>.RegisterRef(e => e.Resource, ResourceIdProperty);
       
        /// <summary>
        /// 资源ID
        /// </summary>
        public Double? ResourceId
        {
            // This works the same way as WorkShopId: it is registered as double, exposed as
            // nullable and read through the nullable getter.
            get { return GetRefNullableId(ResourceIdProperty); }
            set { SetRefNullableId(ResourceIdProperty, value); }
        }

        /// <summary>
        /// 资源
        /// </summary>
        public WipResource Resource
        {
            // ResourceProperty is tied to ResourceIdProperty, so setting ResourceId or Resource
            // affects the same reference.
            get { return GetRefEntity(ResourceProperty); }
            set { SetRefEntity(ResourceProperty, value); }
        }
    }
}
