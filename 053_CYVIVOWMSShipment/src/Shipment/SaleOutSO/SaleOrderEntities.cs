/*
 * Defines the sale order entity stored in the SALE_ORDER table. Each record carries the order
 * number, the order-level ERP key, the line number and line key, customer, item, quantity, dates
 * and ERP status. Every value sits behind a static Property registration, and the instance
 * accessor reads and writes through GetProperty/SetProperty with that registration. Customer and
 * Item are reference pairs: an id property plus an entity property registered on that id.
 * SaleOrderEntityConfig maps all registered properties to the table and then turns on two Meta
 * features.
 */
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.Instances.Enums;
using CYVIVO.Items;
using CYVIVO.Items.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Packages;
using CYVIVO.Rbac;
using System;
using CYVIVO.Common;
using CYVIVO.Inventory;
using CYVIVO.Warehouses;
using CYVIVO.EventMessages;
using CYVIVO.Warehouses.Warehouses;
using CYVIVO.WMS.Shipment.Shipment;
using CYVIVO.Instances;

namespace CYVIVO.WMS.Shipment.Shipment.SaleOutSO
{
    /// <summary>
    /// 销售订单
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("销售订单")]
    [CriteriaQuery]
    public class SaleOrder : DataEntity
    {
        #region 属性

        /// <summary>
        /// 销售订单号
        /// </summary>
        [Label("销售订单号")]
        public static readonly Property<string> NoProperty = P<SaleOrder>.Register(e => e.No);
        /// <summary>
        /// The lambda passed to Register names this accessor, and the value is kept under
        /// NoProperty rather than in a field; every scalar below follows the same pattern.
        /// </summary>
        public string No { get { return GetProperty(NoProperty); } set { SetProperty(NoProperty, value); } }

        /// <summary>
        /// 销售订单ERP内码
        /// </summary>
        [Label("销售订单ERP内码")]
        public static readonly Property<string> ErpKeyProperty = P<SaleOrder>.Register(e => e.ErpKey);
        /// <summary>
        /// Order-level ERP key, separate from the line-level LineErpKey further down.
        /// </summary>
        public string ErpKey { get { return GetProperty(ErpKeyProperty); } set { SetProperty(ErpKeyProperty, value); } }

        /// <summary>
        /// ERP订单行号
        /// </summary>
        [Label("销售订单行号")]
        public static readonly Property<string> LineNoProperty = P<SaleOrder>.Register(e => e.LineNo);
        public string LineNo { get { return GetProperty(LineNoProperty); } set { SetProperty(LineNoProperty, value); } }

        /// <summary>
        /// ERP订单行ID
        /// </summary>
        [Label("销售订单行内码")]
        public static readonly Property<string> LineErpKeyProperty = P<SaleOrder>.Register(e => e.LineErpKey);
        public string LineErpKey { get { return GetProperty(LineErpKeyProperty); } set { SetProperty(LineErpKeyProperty, value); } }

        /// <summary>
        /// 客户
        /// </summary>
        [Label("客户")]
        public static readonly IRefIdProperty CustomerIdProperty = P<SaleOrder>.RegisterRefId(e => e.CustomerId);
        /// <summary>
        /// The getter casts to double?, so a sale order may carry no customer, and this then reads
        /// null.
        /// </summary>
        public double? CustomerId { get { return (double?)GetRefNullableId(CustomerIdProperty); } set { SetRefNullableId(CustomerIdProperty, value); } }

        /// <summary>
        /// Registered on CustomerIdProperty, so Customer is the entity form of the id above.
        /// </summary>
        public static readonly RefEntityProperty<Customer> CustomerProperty = P<SaleOrder>.RegisterRef(e => e.Customer, CustomerIdProperty);
        public Customer Customer { get { return GetRefEntity(CustomerProperty); } set { SetRefEntity(CustomerProperty, value); } }

        /// <summary>
        /// 销售物料
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<SaleOrder>.RegisterRefId(e => e.ItemId);
        /// <summary>
        /// Unlike CustomerId, the getter casts to a plain double, so the item reference is treated
        /// as required rather than optional.
        /// </summary>
        public double ItemId { get { return (double)GetRefId(ItemIdProperty); } set { SetRefId(ItemIdProperty, value); } }

        public static readonly RefEntityProperty<Item> ItemProperty = P<SaleOrder>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item { get { return GetRefEntity(ItemProperty); } set { SetRefEntity(ItemProperty, value); } }

        /// <summary>
        /// 销售数量
        /// </summary>
        [Label("销售数量")]
        public static readonly Property<decimal> QtyProperty = P<SaleOrder>.Register(e => e.Qty);
        /// <summary>
        /// Decimal, so fractional quantities are held exactly.
        /// </summary>
        public decimal Qty { get { return GetProperty(QtyProperty); } set { SetProperty(QtyProperty, value); } }

        /// <summary>
        /// 业务员
        /// </summary>
        [Label("业务员")]
        public static readonly Property<String> BusinessNameProperty = P<SaleOrder>.Register(e => e.BusinessName);
        public string BusinessName { get { return GetProperty(BusinessNameProperty); } set { SetProperty(BusinessNameProperty, value); } }

        /// <summary>
        /// PI号
        /// </summary>
        [Label("PI号")]
        public static readonly Property<string> PiProperty = P<SaleOrder>.Register(e => e.Pi);
        public string Pi { get { return GetProperty(PiProperty); } set { SetProperty(PiProperty, value); } }

        /// <summary>
        /// 销售订单的单据日期
        /// </summary>
        [Label("单据日期")]
        public static readonly Property<DateTime> OrderDateProperty = P<SaleOrder>.Register(e => e.OrderDate);
        public DateTime OrderDate { get { return GetProperty(OrderDateProperty); } set { SetProperty(OrderDateProperty, value); } }

        /// <summary>
        /// 销售订单的审核日期
        /// </summary>
        [Label("审核日期")]
        public static readonly Property<DateTime?> ApproveDateProperty = P<SaleOrder>.Register(e => e.ApproveDate);
        /// <summary>
        /// OrderDate above is a non-nullable DateTime while this one is nullable, so an order
        /// without an approval can have no approval date.
        /// </summary>
        public DateTime? ApproveDate { get { return GetProperty(ApproveDateProperty); } set { SetProperty(ApproveDateProperty, value); } }

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<ErpBillStatus> StateProperty = P<SaleOrder>.Register(e => e.State);
        public ErpBillStatus State { get { return GetProperty(StateProperty); } set { SetProperty(StateProperty, value); } }

        /// <summary>
        /// 销售区域
        /// </summary>
        [Label("销售区域")]
        public static readonly Property<SaleAreaType?> SaleAreaProperty = P<SaleOrder>.
              RegisterView(e => e.SaleArea, p => p.Item.SaleArea);
        /// <summary>
        /// Read-only: it is registered with RegisterView over p.Item.SaleArea, so the value comes
        /// from the linked item and there is no setter to change it on the order.
        /// </summary>
        public SaleAreaType? SaleArea { get { return GetProperty(SaleAreaProperty); } }

        #endregion
    }

    public class SaleOrderEntityConfig : EntityConfig<SaleOrder>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps each registered property, so a new Property registration on
            // SaleOrder joins the SALE_ORDER mapping without further config here.
            Meta.MapTable("SALE_ORDER").MapAllProperties();

            // EnableInvOrg and EnablePhantoms are chained on the same Meta after the table
            // mapping, the same pair the material entity configs use.
            Meta.EnableInvOrg();
            Meta.EnablePhantoms();
        }
    }
}
