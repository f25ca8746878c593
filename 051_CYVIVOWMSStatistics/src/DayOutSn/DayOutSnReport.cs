/*
 * Lists serial numbers shipped out on shipping orders, as an entity backed by a database view
 * rather than its own table. The nested config class builds that view from ShippingOrderSn rows
 * left-joined to their ShippingOrder and ShippingOrderDetail, and maps the entity's properties
 * onto the projected columns. Stored properties (warehouse, item, order and detail ids, SN,
 * quantity, extension property name) come straight from that projection. View properties follow
 * the item, order and detail references to show codes, names, types and dates. Filtering uses
 * DayOutSnReportCriteria through the ConditionQueryType attribute.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.Serialization;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Common;

using CYVIVO.Core.Enums;
using CYVIVO.Items;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Shipment;




namespace CYVIVO.WMS.Statistics.DayOutSn
{
    /// <summary>
    /// Entity&lt;double&gt; gives the report a double id, and the view fills it from the serial
    /// row's id, so each report row stands for one ShippingOrderSn row.
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(DayOutSnReportCriteria))]
    [Label("出库序列号报表")]
    [DisplayMember("Id")]
    public class DayOutSnReport : Entity<double>
    {
        internal class DayOutSnReportConfig : EntityConfig<DayOutSnReport>
        {
            protected override void ConfigMeta()
            {
            	// The query is passed as a factory, not as a built query. Both joins are left
            	// joins, so every serial row appears even without a matching order or detail. The
            	// Finished state test sits inside the detail join condition, not in a filter. An
            	// unfinished detail therefore does not drop the row; it only leaves that detail's
            	// columns null. For example, a serial on a detail in any other state still shows
            	// its SN and Qty, but Item_Ext_Prop_Name comes back null. Warehouse_Id is taken
            	// from the order's ShippingWareHouseId, not from the serial row.
            	Func<IQuery> dayOutSnReportFunc = ()=>DB.Query<ShippingOrderSn>()
                    .LeftJoin<ShippingOrder>((p,s)=>p.ShippingOrderId==s.Id)
        			.LeftJoin<ShippingOrderDetail>((p, d) => p.ShippingOrderDetailId == d.Id&& d.OrderState==ShippingOrderState.Finished)
                    .Select((p,s, d) => new
        			{
                        id = p.Id,
        				Warehouse_Id=s.ShippingWareHouseId,
        				Item_Id=p.ItemId,
        				Shipping_Order_Id=p.ShippingOrderId,
        				Shipping_Order_Detail_Id=p.ShippingOrderDetailId,
                        SN=p.SN,
                        Qty=p.Qty,
                        Item_Ext_Prop_Name = d.ItemExtPropName,
        			}).ToQuery();
            	
                // The projected column names are the property names split with underscores
                // (Warehouse_Id for WarehouseId, Shipping_Order_Detail_Id for
                // ShippingOrderDetailId). Renaming a property or an anonymous member on only one
                // side breaks that correspondence.
                this.MapView(dayOutSnReportFunc).MapAllProperties();
            }
        }

        /// <summary>
        /// The warehouse id comes from the left-joined order, so it is registered and exposed as
        /// nullable.
        /// </summary>
        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<DayOutSnReport>.RegisterRefId<double>(e => e.WarehouseId); 
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<DayOutSnReport>.RegisterRef(e => e.Warehouse, WarehouseIdProperty); 
        [DataMember]
        public double? WarehouseId
        {
            // The cast to double? keeps a missing warehouse as null instead of forcing a value.
            get { return (double?)this.GetRefNullableId(WarehouseIdProperty); }
            set { this.SetRefNullableId(WarehouseIdProperty, value); }
        }
        public Warehouse Warehouse
        {
            get { return this.GetRefEntity<Warehouse>(WarehouseProperty); }
            set { this.SetRefEntity(WarehouseProperty, value); }
        }


        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<DayOutSnReport>.RegisterRefId<double>(e => e.ItemId); 
        public static readonly RefEntityProperty<Item> ItemProperty = P<DayOutSnReport>.RegisterRef(e => e.Item, ItemIdProperty); 
        [DataMember]
        public double? ItemId
        {
            get { return (double?)this.GetRefNullableId(ItemIdProperty); }
            set { this.SetRefNullableId(ItemIdProperty, value); }
        }
        public Item Item
        {
            get { return this.GetRefEntity<Item>(ItemProperty); }
            set { this.SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// Each view property is resolved through the Item reference path given in its registration
        /// and has only a getter. The report cannot set these values; they follow the referenced
        /// item.
        /// </summary>
        [Label("基本分类")]
        public static readonly Property<ItemType> ItemTypeProperty = P<DayOutSnReport>.RegisterView(e => e.ItemType, p => p.Item.Type);
        public ItemType ItemType
        {
            get { return this.GetProperty(ItemTypeProperty); }
        }
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<DayOutSnReport>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        public string ItemCode
        {
            get { return this.GetProperty(ItemCodeProperty); }
        }
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<DayOutSnReport>.RegisterView(e => e.ItemName, p => p.Item.Name);
        public string ItemName
        {
            get { return this.GetProperty(ItemNameProperty); }
        }
        [Label("规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty = P<DayOutSnReport>.RegisterView(e => e.ItemSpecificationModel, p => p.Item.SpecificationModel);
        public string ItemSpecificationModel
        {
            get { return this.GetProperty(ItemSpecificationModelProperty); }
        }
        [Label("单位")]
        public static readonly Property<string> ItemUnitNameProperty = P<DayOutSnReport>.RegisterView(e => e.ItemUnitName, p => p.Item.Unit.Name);
        public string ItemUnitName
        {
            get { return this.GetProperty(ItemUnitNameProperty); }
        }


        /// <summary>
        /// This is the only reference registered with ReferenceType.Strong; the warehouse, item and
        /// detail references use the default.
        /// </summary>
        [Label("单号")]
        public static readonly IRefIdProperty ShippingOrderIdProperty = P<DayOutSnReport>.RegisterRefId<double>(e => e.ShippingOrderId, ReferenceType.Strong); 
        public static readonly RefEntityProperty<ShippingOrder> ShippingOrderProperty = P<DayOutSnReport>.RegisterRef(e => e.ShippingOrder, ShippingOrderIdProperty); 
        [DataMember]
        public double ShippingOrderId
        {
            // The getter casts to a non-nullable double, unlike WarehouseId and ItemId. It expects
            // every row to carry an order id, which the serial row's own ShippingOrderId supplies.
            get { return (double)this.GetRefId(ShippingOrderIdProperty); }
            set { this.SetRefId(ShippingOrderIdProperty, value); }
        }
        public ShippingOrder ShippingOrder
        {
            get { return this.GetRefEntity<ShippingOrder>(ShippingOrderProperty); }
            set { this.SetRefEntity(ShippingOrderProperty, value); }
        }
        [Label("发运单号")]
        public static readonly Property<string> ShippingOrderNoProperty = P<DayOutSnReport>.RegisterView(e => e.ShippingOrderNo, p => p.ShippingOrder.No);
        public string ShippingOrderNo
        {
            get { return this.GetProperty(ShippingOrderNoProperty); }
        }
        [Label("订单类型")]
        public static readonly Property<OrderType> ShippingOrderOrderTypeProperty = P<DayOutSnReport>.RegisterView(e => e.ShippingOrderOrderType, p => p.ShippingOrder.OrderType);
        public OrderType ShippingOrderOrderType
        {
            get { return this.GetProperty(ShippingOrderOrderTypeProperty); }
        }
        /// <summary>
        /// Reaches through the order's Transaction reference, so its value follows whatever
        /// transaction the order points to.
        /// </summary>
        [Label("单据小类")]
        public static readonly Property<string> ShippingOrderTransactionNameProperty = P<DayOutSnReport>.RegisterView(e => e.ShippingOrderTransactionName, p => p.ShippingOrder.Transaction.Name);
        public string ShippingOrderTransactionName
        {
            get { return this.GetProperty(ShippingOrderTransactionNameProperty); }
        }
        /// <summary>
        /// Supplier, customer and department names are all read through the same ShippingOrder
        /// reference. They depend only on that order, not on the detail line.
        /// </summary>
        [Label("供应商名称")]
        public static readonly Property<string> SupplierNameProperty = P<DayOutSnReport>.RegisterView(e => e.SupplierName, p => p.ShippingOrder.Supplier.Name);
        public string SupplierName
        {
            get { return this.GetProperty(SupplierNameProperty); }
        }
        [Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<DayOutSnReport>.RegisterView(e => e.CustomerName, p => p.ShippingOrder.Customer.Name);
        public string CustomerName
        {
            get { return this.GetProperty(CustomerNameProperty); }
        }
        [Label("部门名称")]
        public static readonly Property<string> EnterpriseNameProperty = P<DayOutSnReport>.RegisterView(e => e.EnterpriseName, p => p.ShippingOrder.Enterprise.Name);
        public string EnterpriseName
        {
            get { return this.GetProperty(EnterpriseNameProperty); }
        }


        [Label("行号")]
        public static readonly IRefIdProperty ShippingOrderDetailIdProperty = P<DayOutSnReport>.RegisterRefId<double>(e => e.ShippingOrderDetailId); 
        /// <summary>
        /// The detail reference uses the serial row's own ShippingOrderDetailId. It is therefore
        /// set even when the Finished condition made the joined detail columns null.
        /// </summary>
        public static readonly RefEntityProperty<ShippingOrderDetail> ShippingOrderDetailProperty = P<DayOutSnReport>.RegisterRef(e => e.ShippingOrderDetail, ShippingOrderDetailIdProperty); 
        [DataMember]
        public double ShippingOrderDetailId
        {
            get { return (double)this.GetRefId(ShippingOrderDetailIdProperty); }
            set { this.SetRefId(ShippingOrderDetailIdProperty, value); }
        }
        public ShippingOrderDetail ShippingOrderDetail
        {
            get { return this.GetRefEntity<ShippingOrderDetail>(ShippingOrderDetailProperty); }
            set { this.SetRefEntity(ShippingOrderDetailProperty, value); }
        }
        [Label("相关单号")]
        public static readonly Property<string> ShippingOrderDetailOrderNoProperty = P<DayOutSnReport>.RegisterView(e => e.ShippingOrderDetailOrderNo, p => p.ShippingOrderDetail.OrderNo);
        public string ShippingOrderDetailOrderNo
        {
            get { return this.GetProperty(ShippingOrderDetailOrderNoProperty); }
        }
        /// <summary>
        /// The shipping date is registered and exposed as a string, taken directly from the
        /// detail's ShippingDate path.
        /// </summary>
        [Label("发货日期")]
        public static readonly Property<string> ShippingOrderDetailShippingDateProperty = P<DayOutSnReport>.RegisterView(e => e.ShippingOrderDetailShippingDate, p => p.ShippingOrderDetail.ShippingDate);
        public string ShippingOrderDetailShippingDate
        {
            get { return this.GetProperty(ShippingOrderDetailShippingDateProperty); }
        }
        /// <summary>
        /// Required, with at most 80 characters; the value comes from the serial row's SN column in
        /// the view.
        /// </summary>
        [Required]
        [Label("SN号")]
        [MaxLength(80)]
        public static readonly Property<string> SNProperty = P<DayOutSnReport>.Register(e => e.SN);
        [DataMember]
        public string SN
        {
            get { return this.GetProperty(SNProperty); }
            set { this.SetProperty(SNProperty, value); }
        }
        /// <summary>
        /// Required decimal quantity copied from the serial row's Qty, not from the detail line.
        /// </summary>
        [Required]
        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<DayOutSnReport>.Register(e => e.Qty);
        [DataMember]
        public decimal Qty
        {
            get { return this.GetProperty(QtyProperty); }
            set { this.SetProperty(QtyProperty, value); }
        }


        /// <summary>
        /// Filled from the detail's ItemExtPropName only when the joined detail is in the Finished
        /// state; otherwise the left join leaves it null.
        /// </summary>
        [Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropNameProperty = P<DayOutSnReport>.Register(e => e.ItemExtPropName);
        public string ItemExtPropName
        {
            get { return this.GetProperty(ItemExtPropNameProperty); }
            set { this.SetProperty(ItemExtPropNameProperty, value); }
        }
    }
}
