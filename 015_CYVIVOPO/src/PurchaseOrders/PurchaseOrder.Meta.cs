/*
 * Declares the purchase order's managed properties and maps them to storage. Each static field
 * registers one value through P<PurchaseOrder>. Register, RegisterRefId and RegisterList create
 * its own values, and RegisterView creates values read through a reference path.
 * PurchaseOrderConfig then maps every registered property onto the PO table.
 */
using System;
using CYVIVO.Common;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using CYVIVO.Inventory.Transactions;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using CYVIVO.Warehouses;
using CYVIVO.MetaModel;
using CYVIVO.Common.Configs;

namespace CYVIVO.PO.PurchaseOrders
{
    /// <summary>
    /// Root aggregate for a purchase order. Each EntityWithConfig attribute attaches a config type
    /// to this entity, so removing one detaches that config from every order.
    /// </summary>
//采购订单编码
//采购订单生成ASN
    [EntityWithConfig(typeof(POKittingConfig))]//采购订单齐套
    [EntityWithConfig(typeof(configs.ASNKittingConfig))]//asn齐套
    [EntityWithConfig(typeof(configs.AsnWhSelectConfig))]//仓库选择
    public partial class PurchaseOrder : DataEntity
    {
        /// <summary>
        /// Required and NotDuplicate make the order number mandatory and unique across orders.
        /// </summary>
        [Required, NotDuplicate, Label("采购订单号")]
        public static readonly Property<string> NoProperty = P<PurchaseOrder>.Register(e => e.No);


        /// <summary>
        /// Nullable, so an order with no receipts yet can hold no quantity rather than zero.
        /// </summary>
        [Label("已收数量(主)")]
        public static readonly Property<decimal?> ReceiveQtyProperty = P<PurchaseOrder>.Register(e => e.ReceiveQty);

        /// <summary>
        /// Child collection of lines; registered as a list, not a scalar column.
        /// </summary>
        [Label("采购订单明细列表")]
        public static readonly ListProperty<EntityList<PurchaseOrderDetail>> PurchaseOrderDetailListProperty = P<PurchaseOrder>.RegisterList(e => e.PurchaseOrderDetailList);


        /// <summary>
        /// Reference key typed as double; LibraryTypeProperty reads through this warehouse
        /// reference.
        /// </summary>
        [Label("收货仓库")]
        public static readonly IRefIdProperty ReceivingWarehouseIdProperty = P<PurchaseOrder>.RegisterRefId<double>(e => e.ReceivingWarehouseId);






        [Label("采购员")]
        public static readonly IRefIdProperty AuditorIdProperty = P<PurchaseOrder>.RegisterRefId<double>(e => e.AuditorId);




        [Label("来源主键")]
        public static readonly Property<string> SourceKeyProperty = P<PurchaseOrder>.Register(e => e.SourceKey);





        /// <summary>
        /// View value taken from the related Auditor's Name, not set directly on the order.
        /// </summary>
        [Label("审核人"), MaxLength(80)]
        public static readonly Property<string> AuditorNameProperty = P<PurchaseOrder>.RegisterView(e => e.AuditorName, p => p.Auditor.Name);



        /// <summary>
        /// View value taken from the related Supplier's Code.
        /// </summary>
        [Label("供应商编码"), MaxLength(80)]
        public static readonly Property<string> SupplierCodeProperty = P<PurchaseOrder>.RegisterView(e => e.SupplierCode, p => p.Supplier.Code);




        [Label("仓库类型")]
        public static readonly Property<LibraryType> LibraryTypeProperty = P<PurchaseOrder>.RegisterView(e => e.LibraryType, p => p.ReceivingWarehouse.LibraryType);
    }

    internal class PurchaseOrderConfig : EntityConfig<PurchaseOrder>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every property registered above, so a new registration is
            // mapped without editing this line.
            Meta.MapTable("PO").MapAllProperties();

            Meta.EnablePhantoms();
        }
    }
}
