/*
 * Query criteria for checking whether shipping orders are fully kitted from stock. The user fills
 * filter fields: order number, warehouse, production enterprise, order type, transaction subtype,
 * and shipping and delivery date ranges. Fetch then hands the whole object to
 * ShippingOrderService.GetShippingOrderForKitting and returns the list that the service produces.
 * The criteria itself does no filtering. Reference filters are held as nullable ids, so an unset
 * filter stays null rather than becoming zero.
 */
using System;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Rbac;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.MetaModel;
using CYVIVO.Core.Enums;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.Shipment
{
    [Serializable]
    [QueryEntity]
    [Label("发运单库存齐套查询实体")]
    public class ShippingOrderKittingCriteria : Criteria
    {
              
        /// <summary>
        /// 发运单号
        /// </summary>
        [Label("发运单号")]
        public static readonly Property<string> NoProperty = P<ShippingOrderKittingCriteria>.Register(e => e.No);
        /// <summary>
        /// No is a plain string filter. How it is matched against orders is left to the service
        /// that receives this criteria object in Fetch.
        /// </summary>
        public string No
        {
            get { return GetProperty<string>(NoProperty); }
            set { this.SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// 仓库Id
        /// </summary>
        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<ShippingOrderKittingCriteria>.RegisterRefId<double>(e => e.WarehouseId);
        /// <summary>
        /// The Warehouse reference is registered with WarehouseIdProperty as its id, so the entity
        /// and the id describe the same filter value.
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<ShippingOrderKittingCriteria>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        public double? WarehouseId
        {
            // Nullable id accessors: a cleared warehouse filter reads back as null instead of 0,
            // and the same holds for the enterprise and transaction filters below.
            get { return GetRefNullableId(WarehouseIdProperty); }
            set { SetRefNullableId(WarehouseIdProperty, value); }
        }
        public Warehouse Warehouse
        {
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        /// <summary>
        /// 生产部门Id
        /// </summary>
        [Label("生产部门")]
        public static readonly IRefIdProperty EnterpriseIdProperty = P<ShippingOrderKittingCriteria>.RegisterRefId<double>(e => e.EnterpriseId);
        /// <summary>
        /// The Enterprise reference is paired with EnterpriseIdProperty in the same way as the
        /// warehouse pair above.
        /// </summary>
        public static readonly RefEntityProperty<Enterprise> EnterpriseProperty = P<ShippingOrderKittingCriteria>.RegisterRef(e => e.Enterprise, EnterpriseIdProperty);
        public double? EnterpriseId
        {
            get { return GetRefNullableId(EnterpriseIdProperty); }
            set { SetRefNullableId(EnterpriseIdProperty, value); }
        }
        public Enterprise Enterprise
        {
            get { return GetRefEntity(EnterpriseProperty); }
            set { SetRefEntity(EnterpriseProperty, value); }
        }

        /// <summary>
        /// 发运单类型
        /// </summary>
        [Label("订单类型")]
        [Required]
        public static readonly Property<OrderType?> OrderTypeProperty = P<ShippingOrderKittingCriteria>.Register(e => e.OrderType);
        /// <summary>
        /// Required marks the order type as mandatory, while the nullable type lets a fresh
        /// criteria start with no value until one is chosen.
        /// </summary>
        public OrderType? OrderType
        {
            get { return GetProperty<OrderType?>(OrderTypeProperty); }
            set { SetProperty(OrderTypeProperty,value); }
        }

        /// <summary>
        /// 单据小类ID
        /// </summary>
        [Label("单据小类")]
        public static readonly IRefIdProperty TransactionIdProperty = P<ShippingOrderKittingCriteria>.RegisterRefId<double>(e => e.TransactionId);
        /// <summary>
        /// The Transaction reference is registered with TransactionIdProperty as its id, so the
        /// transaction filter can be set either by entity or by id.
        /// </summary>
        public static readonly RefEntityProperty<Transaction> TransactionProperty =
            P<ShippingOrderKittingCriteria>.RegisterRef(e => e.Transaction, TransactionIdProperty);
        public double? TransactionId
        {
            get { return GetRefNullableId(TransactionIdProperty); }
            set { SetRefNullableId(TransactionIdProperty, value); }
        }
        public Transaction Transaction
        {
            get { return GetRefEntity(TransactionProperty); }
            set { SetRefEntity(TransactionProperty, value); }
        }

        /// <summary>
        /// 发货日期
        /// </summary>
        [Label("发货日期")]
        public static readonly Property<DateRange> ShippingDateProperty = P<ShippingOrderKittingCriteria>.Register(e => e.ShippingDate);
        /// <summary>
        /// DateRange holds a span rather than a single date, so shipping date, and delivery date
        /// below, filter by a range.
        /// </summary>
        public DateRange ShippingDate
        {
            get { return GetProperty(ShippingDateProperty); }
            set { SetProperty(ShippingDateProperty, value); }
        }

        /// <summary>
        /// 交货日期
        /// </summary>
        [Label("交货日期")]
        public static readonly Property<DateRange> DeliveryDateProperty = P<ShippingOrderKittingCriteria>.Register(e => e.DeliveryDate);
        public DateRange DeliveryDate
        {
            get { return GetProperty(DeliveryDateProperty); }
            set { SetProperty(DeliveryDateProperty, value); }
        }

        /// <summary>
        /// Resolves ShippingOrderService from the runtime container each time Fetch runs and passes
        /// this criteria object itself, so every filter value set above reaches
        /// GetShippingOrderForKitting. The returned EntityList is handed back unchanged.
        /// </summary>
        protected override EntityList Fetch()
        {
            var so = AppRuntime.Service.Resolve<ShippingOrderService>();
            return so.GetShippingOrderForKitting(this);
        }
    }
}
