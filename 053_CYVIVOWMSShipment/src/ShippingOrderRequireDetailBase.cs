/*
 * Defines one stored row of a shipping-order requirement detail. Each row holds an item reference,
 * required, shipped and cancelled quantities, specified project, task, lot and production-batch
 * values, source requirement numbers, and optional links to a purchase-order detail, a delivery
 * detail and a shipping-order detail. Every value is declared as a static descriptor registered
 * through P<ShippingOrderRequireDetailBase>, with a CLR wrapper that reads and writes through the
 * base entity's Get/Set helpers. The class itself declares no instance fields. Read-only view
 * properties project values from the referenced Item and ShippingOrderDetail, and the config class
 * maps everything to the SO_REQUIRE_DTL table.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 发运订单需求明细
    /// </summary>
    [Serializable, RootEntity, Label("发运订单需求明细Base类")]
    public class ShippingOrderRequireDetailBase : BaseBillDetail
    {
        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<ShippingOrderRequireDetailBase>.RegisterRefId(e => e.ItemId, CYVIVO.Domain.ReferenceType.InManager);
        /// <summary>
        /// Stored as a non-nullable double and read back by casting the result of GetRefId. The
        /// optional links further down are double? and use GetRefNullableId and SetRefNullableId
        /// instead.
        /// </summary>
        public double ItemId
        {
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        /// <summary>
        /// Navigation to the Item entity, registered against ItemIdProperty so the entity and
        /// ItemId describe the same reference. The ItemCode, ItemName, ItemSpecificationModel and
        /// ItemUnitName views read through this reference.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<ShippingOrderRequireDetailBase>.RegisterRef(e => e.Item, ItemIdProperty);
        public CYVIVO.Items.Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 需求数
        /// </summary>
        [Label("需求数")]
        public static readonly Property<decimal> RequireQtyProperty = P<ShippingOrderRequireDetailBase>.Register(e => e.RequireQty);
        /// <summary>
        /// The three quantities are independent stored decimals. Nothing in this class derives one
        /// from another or checks their ranges.
        /// </summary>
        public decimal RequireQty
        {
            get { return GetProperty(RequireQtyProperty); }
            set { SetProperty(RequireQtyProperty, value); }
        }
        /// <summary>
        /// 发货数
        /// </summary>
        [Label("发货数")]
        public static readonly Property<decimal> ShippingQtyProperty = P<ShippingOrderRequireDetailBase>.Register(e => e.ShippingQty);
        public decimal ShippingQty
        {
            get { return GetProperty(ShippingQtyProperty); }
            set { SetProperty(ShippingQtyProperty, value); }
        }
        /// <summary>
        /// 取消数
        /// </summary>
        [Label("取消数")]
        public static readonly Property<decimal> CancelQtyProperty = P<ShippingOrderRequireDetailBase>.Register(e => e.CancelQty);
        public decimal CancelQty
        {
            get { return GetProperty(CancelQtyProperty); }
            set { SetProperty(CancelQtyProperty, value); }
        }
        /// <summary>
        /// 发货计划ID
        /// </summary>
        [Label("发货计划ID")]
        public static readonly Property<double?> ShipPlanIdProperty = P<ShippingOrderRequireDetailBase>.Register(e => e.ShipPlanId);
        /// <summary>
        /// A plain nullable value with no entity navigation attached, unlike the ids registered
        /// with RegisterRefId.
        /// </summary>
        public double? ShipPlanId
        {
            get { return GetProperty(ShipPlanIdProperty); }
            set { SetProperty(ShipPlanIdProperty, value); }
        }
        /// <summary>
        /// 项目号
        /// </summary>
        [Label("指定项目号")]
        public static readonly Property<string> AppointProjectProperty = P<ShippingOrderRequireDetailBase>.Register(e => e.AppointProject);
        public string AppointProject
        {
            get { return GetProperty(AppointProjectProperty); }
            set { SetProperty(AppointProjectProperty, value); }
        }
        /// <summary>
        /// 任务号
        /// </summary>
        [Label("指定任务号")]
        public static readonly Property<string> AppointTaskNoProperty = P<ShippingOrderRequireDetailBase>.Register(e => e.AppointTaskNo);
        public string AppointTaskNo
        {
            get { return GetProperty(AppointTaskNoProperty); }
            set { SetProperty(AppointTaskNoProperty, value); }
        }
        /// <summary>
        /// 批次
        /// </summary>
        [Label("指定批次")]
        public static readonly Property<string> LotCodeProperty = P<ShippingOrderRequireDetailBase>.Register(e => e.LotCode);
        public string LotCode
        {
            get { return GetProperty(LotCodeProperty); }
            set { SetProperty(LotCodeProperty, value); }
        }
        /// <summary>
        /// 生产批次
        /// </summary>
        [Label("指定生产批次")]
        public static readonly Property<string> ProductBatchProperty = P<ShippingOrderRequireDetailBase>.Register(e => e.ProductBatch);
        public string ProductBatch
        {
            get { return GetProperty(ProductBatchProperty); }
            set { SetProperty(ProductBatchProperty, value); }
        }
        /// <summary>
        /// 发运需求单号
        /// </summary>
        [Label("发运需求单号")]
        public static readonly Property<string> SoRequireNoProperty = P<ShippingOrderRequireDetailBase>.Register(e => e.SoRequireNo);
        public string SoRequireNo
        {
            get { return GetProperty(SoRequireNoProperty); }
            set { SetProperty(SoRequireNoProperty, value); }
        }
        /// <summary>
        /// 发运需求单明细号
        /// </summary>
        [Label("发运需求单明细号")]
        public static readonly Property<string> SoRequireDtlNoProperty = P<ShippingOrderRequireDetailBase>.Register(e => e.SoRequireDtlNo);
        public string SoRequireDtlNo
        {
            get { return GetProperty(SoRequireDtlNoProperty); }
            set { SetProperty(SoRequireDtlNoProperty, value); }
        }

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        [Label("物料扩展属性"), MaxLength(120)]
        public static readonly Property<string> ItemExtPropProperty = P<ShippingOrderRequireDetailBase>.Register(e => e.ItemExtProp);
        public string ItemExtProp
        {
            get { return this.GetProperty(ItemExtPropProperty); }
            set { this.SetProperty(ItemExtPropProperty, value); }
        }

        /// <summary>
        /// 物料扩展属性名称
        /// </summary>
        [Label("物料扩展属性名称"), MaxLength(500)]
        public static readonly Property<string> ItemExtPropNameProperty = P<ShippingOrderRequireDetailBase>.Register(e => e.ItemExtPropName);
        public string ItemExtPropName
        {
            get { return this.GetProperty(ItemExtPropNameProperty); }
            set { this.SetProperty(ItemExtPropNameProperty, value); }
        }
        /// <summary>
        /// 采购订单行号
        /// </summary>
        [Label("采购订单行号")]

        public static readonly IRefIdProperty PurchaseOrderDetailIdProperty = P<ShippingOrderRequireDetailBase>.RegisterRefId(e => e.PurchaseOrderDetailId, CYVIVO.Domain.ReferenceType.InManager);
        /// <summary>
        /// Optional link: a null id leaves the row without a purchase-order detail. Because the id
        /// is double? rather than double, the nullable id helpers are used here.
        /// </summary>
        public double? PurchaseOrderDetailId
        {
            get { return (double?)GetRefNullableId(PurchaseOrderDetailIdProperty); }
            set { SetRefNullableId(PurchaseOrderDetailIdProperty, value); }
        }

        /// <summary>
        /// Entity side of the purchase-order link, registered against
        /// PurchaseOrderDetailIdProperty. The id and the navigation therefore refer to one
        /// reference.
        /// </summary>
        public static readonly RefEntityProperty<PO.PurchaseOrders.PurchaseOrderDetail> PurchaseOrderDetailProperty = P<ShippingOrderRequireDetailBase>.RegisterRef(e => e.PurchaseOrderDetail, PurchaseOrderDetailIdProperty);
        public PO.PurchaseOrders.PurchaseOrderDetail PurchaseOrderDetail
        {
            get { return GetRefEntity(PurchaseOrderDetailProperty); }
            set { SetRefEntity(PurchaseOrderDetailProperty, value); }
        }

        /// <summary>
        /// 送货明细ID
        /// </summary>
        [Label("送货明细ID")]
        public static readonly Property<double?> AsnDeliveryDetailIdProperty = P<ShippingOrderRequireDetailBase>.Register(e => e.AsnDeliveryDetailId);
        /// <summary>
        /// Kept only as a raw nullable id. No entity navigation is registered for it, so this class
        /// exposes only the number.
        /// </summary>
        public double? AsnDeliveryDetailId
        {
            get { return GetProperty(AsnDeliveryDetailIdProperty); }
            set { SetProperty(AsnDeliveryDetailIdProperty, value); }
        }

        /// <summary>
        /// 发运订单明细ID
        /// </summary>
        [Label("发运订单明细")]
        public static readonly IRefIdProperty ShippingOrderDetailIdProperty = P<ShippingOrderRequireDetailBase>.RegisterRefId(e => e.ShippingOrderDetailId, CYVIVO.Domain.ReferenceType.InManager);
        /// <summary>
        /// Optional link to the shipping-order detail, using the same nullable id pattern as the
        /// purchase-order link. IsNewDetail at the end of the class is read through this reference.
        /// </summary>
        public double? ShippingOrderDetailId
        {
            get { return (double?)GetRefNullableId(ShippingOrderDetailIdProperty); }
            set { SetRefNullableId(ShippingOrderDetailIdProperty, value); }
        }

        /// <summary>
        /// Entity side of the shipping-order link, tied to ShippingOrderDetailIdProperty. The
        /// IsNewDetail view projects through this navigation.
        /// </summary>
        public static readonly RefEntityProperty<ShippingOrderDetail> ShippingOrderDetailProperty = P<ShippingOrderRequireDetailBase>.RegisterRef(e => e.ShippingOrderDetail, ShippingOrderDetailIdProperty);
        public ShippingOrderDetail ShippingOrderDetail
        {
            get { return GetRefEntity(ShippingOrderDetailProperty); }
            set { SetRefEntity(ShippingOrderDetailProperty, value); }
        }

        /// <summary>
        /// 物料编码（只读）
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<ShippingOrderRequireDetailBase>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        /// <summary>
        /// View property: it is registered with RegisterView from p.Item.Code and exposes only a
        /// getter, so its value follows the Item reference and cannot be set on this row. The three
        /// item views below follow the same pattern.
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
        }
        /// <summary>
        /// 物料名称（只读）
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<ShippingOrderRequireDetailBase>.RegisterView(e => e.ItemName, p => p.Item.Name);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }
        /// <summary>
        /// 物料规格型号（只读）
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty = P<ShippingOrderRequireDetailBase>.RegisterView(e => e.ItemSpecificationModel, p => p.Item.SpecificationModel);
        public string ItemSpecificationModel
        {
            get { return GetProperty(ItemSpecificationModelProperty); }
        }
        /// <summary>
        /// 物料主单位（只读）
        /// </summary>
        [Label("主单位")]
        public static readonly Property<string> ItemUnitNameProperty = P<ShippingOrderRequireDetailBase>.RegisterView(e => e.ItemUnitName, p => p.Item.Unit.Name);
        /// <summary>
        /// Goes two references deep, through Item and then through the item's Unit, to reach the
        /// unit name.
        /// </summary>
        public string ItemUnitName
        {
            get { return GetProperty(ItemUnitNameProperty); }
        }

        /// <summary>
        /// 明细是否新增（只读）
        /// </summary>
        [Label("明细是否新增")]
        public static readonly Property<bool?> IsNewDetailProperty = P<ShippingOrderRequireDetailBase>.RegisterView(e => e.IsNewDetail, p => p.ShippingOrderDetail.IsNewDetail);
        /// <summary>
        /// Projected from the linked ShippingOrderDetail, which is an optional reference; the
        /// property is declared as a nullable bool.
        /// </summary>
        public bool? IsNewDetail
        {
            get { return GetProperty(IsNewDetailProperty); }
        }
    }
    /// <summary>
    /// 发运订单需求明细
    /// </summary>
    internal class ShippingOrderRequireDetailBaseConfig : CYVIVO.MetaModel.EntityConfig<ShippingOrderRequireDetailBase>
    {
        /// <summary>
        /// Builds the persistence metadata for the entity. The table mapping runs first, and the
        /// later calls adjust properties that MapAllProperties has already mapped.
        /// </summary>
        protected override void ConfigMeta()
        {

            // Maps the entity to SO_REQUIRE_DTL. Every registered property gets a column,
            // including the quantity, number and reference id properties declared above.
            Meta.MapTable("SO_REQUIRE_DTL").MapAllProperties();
            // Sets the column widths of the two extension-attribute strings to 480 and 2000. These
            // are set separately from the MaxLength(120) and MaxLength(500) attributes on their
            // declarations.
            Meta.Property(ShippingOrderRequireDetailBase.ItemExtPropProperty).ColumnMeta.HasLength(480);
            Meta.Property(ShippingOrderRequireDetailBase.ItemExtPropNameProperty).ColumnMeta.HasLength(2000);
            // Final step of the configuration, applied after the table and column settings.
            Meta.EnablePhantoms();

        }
    }
}
