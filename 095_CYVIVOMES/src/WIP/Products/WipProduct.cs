/*
 * Defines the work-in-process product root entity and maps it to the WIP_PRODUCT table. Its unique
 * code, work order reference, current version Id and state are each backed by a registered managed
 * property rather than a field. The work order appears twice: once as a key and once as an entity.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Core.WorkOrders;

namespace CYVIVO.MES.WIP.Products
{
    /// <summary>
    /// 在制品：产品唯一号、所属工单、当前版本与状态
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("在制品")]
    public class WipProduct : DataEntity
    {
        [Label("产品唯一号")]
        public static readonly Property<string> PuidProperty = P<WipProduct>.Register(e => e.Puid);
        /// <summary>
        /// 产品唯一号
        /// </summary>
        public string Puid
        {
            get { return GetProperty(PuidProperty); }
            set { SetProperty(PuidProperty, value); }
        }

        /// <summary>
        /// WorkOrderProperty is registered against this Id property, so both describe the same work
        /// order reference, one as the key and one as the entity.
        /// </summary>
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<WipProduct>.RegisterRefId(e => e.WorkOrderId, ReferenceType.Normal);
        /// <summary>
        /// 工单Id
        /// </summary>
        public double? WorkOrderId
        {
            // GetRefId returns an object, which is cast to double? here.
            get { return (double?)GetRefId(WorkOrderIdProperty); }
            set { SetRefId(WorkOrderIdProperty, value); }
        }
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<WipProduct>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        /// <summary>
        /// 工单
        /// </summary>
        public WorkOrder WorkOrder
        {
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }

        /// <summary>
        /// CurrentVersionId is registered as a plain value, not a reference, so unlike WorkOrderId
        /// it has no entity property to load.
        /// </summary>
        [Label("当前版本")]
        public static readonly Property<double?> CurrentVersionIdProperty = P<WipProduct>.Register(e => e.CurrentVersionId);
        /// <summary>
        /// 当前版本
        /// </summary>
        public double? CurrentVersionId
        {
            get { return GetProperty(CurrentVersionIdProperty); }
            set { SetProperty(CurrentVersionIdProperty, value); }
        }

        [Label("状态")]
        public static readonly Property<WipProductState> StateProperty = P<WipProduct>.Register(e => e.State);
        /// <summary>
        /// 状态
        /// </summary>
        public WipProductState State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }
    }

    internal class WipProductConfig : EntityConfig<WipProduct>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("WIP_PRODUCT").MapAllProperties();
        }
    }
}
