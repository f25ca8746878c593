/*
 * Extends the core work order with QMS fields: an actual start date, strong references to
 * workshop, resource and product, a finished quantity and a silk name. It also adds read-only view
 * properties that take the workshop code, the workshop name and the product color through those
 * references. Each field is a registered managed property, and its accessor goes through
 * GetProperty/SetProperty or the reference-id helpers, so values are held in the entity's property
 * store rather than in backing fields. Workshop and resource ids are nullable, while ProductId is
 * read as a plain double. WorkOrderConfig maps every property to table WO and enables phantoms.
 */
using CYVIVO;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.WipResources;
using System;
using System.Linq.Expressions;
using CYVIVO.Senders;
using CYVIVO.ObjectModel;
using CYVIVO.Items;

namespace CYVIVO.QMS.WorkOrders
{
    /// <summary>
    /// 工单
    /// </summary>
    [Serializable]
	[RootEntity]
    [DisplayMember(nameof(No))]
    [Label("工单")]
    [ConditionQueryType(typeof(WorkOrderCriteria))]
    public class WorkOrder : CYVIVO.Core.WorkOrders.WorkOrder
    {
        /// <summary>
        /// 实际生产开始日期
        /// </summary>
        public static readonly Property<DateTime?> ActuStartDateProperty = P<WorkOrder>.Register(e => e.ActuStartDate, new PropertyMetadata<DateTime?> { DateTimePart = DateTimePart.Date });

        /// <summary>
        /// 实际生产开始日期
        /// </summary>
        public DateTime? ActuStartDate
        {
            // The registered metadata sets DateTimePart.Date, marking this as a calendar date
            // rather than a full timestamp.
            get { return GetProperty(ActuStartDateProperty); }
            // Setting the value goes through SetProperty, so the framework's property-change
            // handling sees the new value.
            set { SetProperty(ActuStartDateProperty, value); }
        }

        /// <summary>
        /// 车间ID
        /// </summary>
        [Label("车间")]
        public static readonly IRefIdProperty WorkShopIdProperty = P<WorkOrder>.RegisterRefId<double>(e => e.WorkShopId, ReferenceType.Strong);
        /// <summary>
        /// 车间ID
        /// </summary>
        public double? WorkShopId { get { return (double?)GetRefNullableId(WorkShopIdProperty); } set { SetRefNullableId(WorkShopIdProperty, value); } }
        /// <summary>
        /// 车间
        /// </summary>
        public static readonly RefEntityProperty<Enterprise> WorkShopProperty = P<WorkOrder>.RegisterRef(e => e.WorkShop, WorkShopIdProperty);
        /// <summary>
        /// 车间
        /// </summary>
        public Enterprise WorkShop { get { return GetRefEntity(WorkShopProperty); } set { SetRefEntity(WorkShopProperty, value); } }

        /// <summary>
        /// 资源ID
        /// </summary>
        [Label("资源")]
        public static readonly IRefIdProperty ResourceIdProperty = P<WorkOrder>.RegisterRefId<double>(e => e.ResourceId, ReferenceType.Strong);
        /// <summary>
        /// 资源ID
        /// </summary>
        public double? ResourceId { get { return (double?)GetRefNullableId(ResourceIdProperty); } set { SetRefNullableId(ResourceIdProperty, value); } }
        /// <summary>
        /// 资源
        /// </summary>
        public static readonly RefEntityProperty<WipResource> ResourceProperty = P<WorkOrder>.RegisterRef(e => e.Resource, ResourceIdProperty);
        /// <summary>
        /// 资源
        /// </summary>
        public WipResource Resource { get { return GetRefEntity(ResourceProperty); } set { SetRefEntity(ResourceProperty, value); } }

        /// <summary>
        /// 订单完成数量
        /// </summary>
        public static readonly Property<decimal> FinishQtyProperty = P<WorkOrder>.Register(e => e.FinishQty);

        /// <summary>
        /// 完成数量
        /// </summary>
        public decimal FinishQty { get { return GetProperty(FinishQtyProperty); } set { SetProperty(FinishQtyProperty, value); } }

        /// <summary>
        /// 产品ID
        /// </summary>
        [Label("产品")]
        public static readonly IRefIdProperty ProductIdProperty = P<WorkOrder>.RegisterRefId<double>(e => e.ProductId, ReferenceType.Strong);
        /// <summary>
        /// 产品
        /// </summary>
        public double ProductId { get { return (double)GetRefId(ProductIdProperty); } set { SetRefId(ProductIdProperty, value); } }
        /// <summary>
        /// 关联产品
        /// </summary>
        [Label("产品")]
        public static readonly RefEntityProperty<Item> ProductProperty = P<WorkOrder>.RegisterRef(e => e.Product, ProductIdProperty);
        /// <summary>
        /// 关联产品
        /// </summary>
        public Item Product { get { return GetRefEntity(ProductProperty); } set { SetRefEntity(ProductProperty, value); } }
        
        /// <summary>
        /// 草丝名称
        /// </summary>
        [Label("草丝名称")]
        public static readonly Property<string> SilkNameProperty = P<WorkOrder>.Register(e => e.SilkName);
        /// <summary>
        /// 草丝名称
        /// </summary>
        public string SilkName { get { return GetProperty(SilkNameProperty); } set { SetProperty(SilkNameProperty, value); } }


        /// <summary>
        /// 车间编码
        /// </summary>
        [Label("车间编码")]
        public static readonly Property<string> WorkShopCodeProperty = P<WorkOrder>.RegisterView(e => e.WorkShopCode, p => p.WorkShop.Code);
        /// <summary>
        /// 车间编码
        /// </summary>
        public string WorkShopCode { get { return GetProperty(WorkShopCodeProperty); } }

        /// <summary>
        /// 车间名称
        /// </summary>
        [Label("车间名称")]
        public static readonly Property<string> WorkShopNameProperty = P<WorkOrder>.RegisterView(e => e.WorkShopName, p => p.WorkShop.Name);
        /// <summary>
        /// 车间名称
        /// </summary>
        public string WorkShopName { get { return GetProperty(WorkShopNameProperty); } }


        /// <summary>
        /// 草丝颜色
        /// </summary>
        [Label("草丝颜色")]
        public static readonly Property<string> ProductSilkColorProperty = P<WorkOrder>.RegisterView(e => e.ProductSilkColor, p => p.Product.Color);
        /// <summary>
        /// 草丝颜色
        /// </summary>
        public string ProductSilkColor { get { return GetProperty(ProductSilkColorProperty); } }
    }

    /// <summary>
    /// Holds the metadata configuration for the QMS WorkOrder: table mapping and phantom support.
    /// </summary>
    class WorkOrderConfig : EntityConfig<WorkOrder>
    {
        protected override void ConfigMeta()
        {
            // The entity is stored in table WO, and MapAllProperties maps every registered
            // property, including the base class fields and the ones added here. Renaming a
            // property therefore changes the column it expects.
            Meta.MapTable("WO").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
