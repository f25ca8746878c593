/*
 * Describes a stock-preparation plan as a root data entity. Each public property wraps GetProperty
 * or SetProperty over the static Property field registered above it. The production-line resource
 * is held in two forms: a nullable id, and an entity reference registered against that id.
 * StockPlanConfig supplies only the table mapping, and no validation rules are declared with it.
 */
using System;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.WipResources;
using CYVIVO.ShipPlan;

namespace CYVIVO.LES.StockPlans
{
    /// <summary>
    /// 备料计划：按需求日期、产线资源生成备料单，可生成数量大于零的计划参与自动生成
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("备料计划")]
    public class StockPlan : DataEntity
    {
        [Label("ERP Key")]
        public static readonly Property<string> ErpKeyProperty = P<StockPlan>.Register(e => e.ErpKey);
        /// <summary>
        /// ERP Key
        /// </summary>
        public string ErpKey
        {
            get { return GetProperty(ErpKeyProperty); }
            set { SetProperty(ErpKeyProperty, value); }
        }

        [Label("单据类型")]
        public static readonly Property<OrderType> OrderTypeProperty = P<StockPlan>.Register(e => e.OrderType);
        /// <summary>
        /// 单据类型
        /// </summary>
        public OrderType OrderType
        {
            get { return GetProperty(OrderTypeProperty); }
            set { SetProperty(OrderTypeProperty, value); }
        }

        [Label("来源类型")]
        public static readonly Property<DeliverySourceType> SourceTypeProperty = P<StockPlan>.Register(e => e.SourceType);
        /// <summary>
        /// 来源类型
        /// </summary>
        public DeliverySourceType SourceType
        {
            get { return GetProperty(SourceTypeProperty); }
            set { SetProperty(SourceTypeProperty, value); }
        }

        [Label("状态")]
        public static readonly Property<DeliveryState> StateProperty = P<StockPlan>.Register(e => e.State);
        /// <summary>
        /// 状态
        /// </summary>
        public DeliveryState State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        [Label("需求日期")]
        public static readonly Property<DateTime?> DeliveryDateProperty = P<StockPlan>.Register(e => e.DeliveryDate);
        /// <summary>
        /// 需求日期
        /// </summary>
        public DateTime? DeliveryDate
        {
            get { return GetProperty(DeliveryDateProperty); }
            set { SetProperty(DeliveryDateProperty, value); }
        }

        /// <summary>
        /// Non-nullable decimal; this class declares no check, so zero or negative quantities can
        /// be stored.
        /// </summary>
        [Label("可生成数量")]
        public static readonly Property<decimal> CreateQtyProperty = P<StockPlan>.Register(e => e.CreateQty);
        /// <summary>
        /// 可生成数量
        /// </summary>
        public decimal CreateQty
        {
            get { return GetProperty(CreateQtyProperty); }
            set { SetProperty(CreateQtyProperty, value); }
        }

        /// <summary>
        /// This is the id half of the resource link, registered as a normal reference.
        /// ResourceProperty below is registered against this field, so the id and the entity
        /// describe the same link.
        /// </summary>
        [Label("资源")]
        public static readonly IRefIdProperty ResourceIdProperty = P<StockPlan>.RegisterRefId(e => e.ResourceId, ReferenceType.Normal);
        /// <summary>
        /// 资源（产线）
        /// </summary>
        public double? ResourceId
        {
            // Null means no resource is linked; the value from GetRefNullableId is cast to
            // double?, matching the declared id type.
            get { return (double?)GetRefNullableId(ResourceIdProperty); }
            set { SetRefNullableId(ResourceIdProperty, value); }
        }

        /// <summary>
        /// Registered against ResourceIdProperty, which ties this reference to that id field; keep
        /// the two registrations paired when changing either.
        /// </summary>
        public static readonly RefEntityProperty<WipResource> ResourceProperty = P<StockPlan>.RegisterRef(e => e.Resource, ResourceIdProperty);
        /// <summary>
        /// 资源（产线）
        /// </summary>
        public WipResource Resource
        {
            get { return GetRefEntity(ResourceProperty); }
            set { SetRefEntity(ResourceProperty, value); }
        }
    }

    internal class StockPlanConfig : EntityConfig<StockPlan>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties includes the resource id along with the plain values, so a newly
            // registered property is mapped as well.
            Meta.MapTable().MapAllProperties();
        }
    }
}
