/*
 * Defines the outbound material line of a sale outbound order, stored in SHIPPING_ORDER_MAT_DTL.
 * Each record links upward to the outbound order, registered as the parent reference. It also
 * links to the order detail line it belongs to and to an assignment record. It copies item and
 * used-item descriptors such as codes, names, specification, unit, lot, batch and registration
 * number as plain strings. Two read-only view properties, LineNo and AssignId, take their values
 * through the detail and assignment references. SaleOutSOMaterialConfig maps all registered
 * properties to the table and enables the same Meta features as the sale order config.
 */
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.Instances.Enums;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Packages;
using CYVIVO.Rbac;
using System;
using CYVIVO.Common;
using CYVIVO.Inventory;
using CYVIVO.Warehouses;
using CYVIVO.EventMessages;
using CYVIVO.ShipPlan;
using CYVIVO.Warehouses.Warehouses;
using CYVIVO.WMS.Shipment.Shipment;
using CYVIVO.Instances;
using CYVIVO.PO;

namespace CYVIVO.WMS.Shipment.Shipment.SaleOutSO
{
    /// <summary>
    /// 出库明细
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("出库明细")]
    public class SaleOutSOMaterial : DataEntity
    {

        /// <summary>
        ///销售出库单 外键
        /// </summary>
        [Label("销售出库单")]
        public static readonly IRefIdProperty ShippingOrderIdProperty = P<SaleOutSOMaterial>.RegisterRefId(e => e.ShippingOrderId, ReferenceType.Parent);
        /// <summary>
        /// Parent id of this line; it is registered with ReferenceType.Parent, while the detail and
        /// assignment ids below are plain references, and the getter casts to a plain double.
        /// </summary>
        public double ShippingOrderId { get { return (double)GetRefId(ShippingOrderIdProperty); } set { SetRefId(ShippingOrderIdProperty, value); } }

        /// <summary>
        /// Uses the fully qualified CYVIVO.WMS.Shipment.SaleOutSO type because this namespace is
        /// also named SaleOutSO and the short name would be ambiguous.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.WMS.Shipment.SaleOutSO> ShippingOrderProperty = P<SaleOutSOMaterial>.RegisterRef(e => e.ShippingOrder, ShippingOrderIdProperty);

        /// <summary>
        /// Entity form of ShippingOrderId; both accessors go through ShippingOrderProperty, which
        /// is registered on ShippingOrderIdProperty.
        /// </summary>
        public CYVIVO.WMS.Shipment.SaleOutSO ShippingOrder { get { return GetRefEntity(ShippingOrderProperty); } set { SetRefEntity(ShippingOrderProperty, value); } }


        /// <summary>
        ///销售出库单明细 外键
        /// </summary>
        [Label("销售出库单明细")]
        public static readonly IRefIdProperty ShippingOrderDetailIdProperty = P<SaleOutSOMaterial>.RegisterRefId(e => e.ShippingOrderDetailId);
        /// <summary>
        /// Points to the SaleOutSODetail line this material row belongs to and is the path LineNo
        /// reads through; the getter casts to a plain double, so the link is treated as required.
        /// </summary>
        public double ShippingOrderDetailId { get { return (double)GetRefId(ShippingOrderDetailIdProperty); } set { SetRefId(ShippingOrderDetailIdProperty, value); } }

        public static readonly RefEntityProperty<SaleOutSODetail> ShippingOrderDetailProperty = P<SaleOutSOMaterial>.RegisterRef(e => e.ShippingOrderDetail, ShippingOrderDetailIdProperty);

        public SaleOutSODetail ShippingOrderDetail { get { return GetRefEntity(ShippingOrderDetailProperty); } set { SetRefEntity(ShippingOrderDetailProperty, value); } }


        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<SaleOutSOMaterial>.Register(e => e.ItemCode);
        /// <summary>
        /// ItemCode, ItemName and ItemSpecificationModel are plain strings, not a reference to an
        /// item entity, so they hold whatever text was written onto this row.
        /// </summary>
        public string ItemCode { get { return GetProperty(ItemCodeProperty); } set { SetProperty(ItemCodeProperty, value); } }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<SaleOutSOMaterial>.Register(e => e.ItemName);
        public string ItemName { get { return GetProperty(ItemNameProperty); } set { SetProperty(ItemNameProperty, value); } }

        /// <summary>
        /// 物料规格型号
        /// </summary>
        [Label("物料规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty = P<SaleOutSOMaterial>.Register(e => e.ItemSpecificationModel);
        public string ItemSpecificationModel { get { return GetProperty(ItemSpecificationModelProperty); } set { SetProperty(ItemSpecificationModelProperty, value); } }


        /// <summary>
        /// 用料物料编码
        /// </summary>
        [Label("用料物料编码")]
        public static readonly Property<string> UseItemCodeProperty = P<SaleOutSOMaterial>.Register(e => e.UseItemCode);
        /// <summary>
        /// The Use* fields are a second, separate set of item descriptors, labelled as the used
        /// material, kept alongside the ItemCode set above.
        /// </summary>
        public string UseItemCode { get { return GetProperty(UseItemCodeProperty); } set { SetProperty(UseItemCodeProperty, value); } }

        /// <summary>
        /// 用料物料名称
        /// </summary>
        [Label("用料物料名称")]
        public static readonly Property<string> UseItemNameProperty = P<SaleOutSOMaterial>.Register(e => e.UseItemName);
        public string UseItemName { get { return GetProperty(UseItemNameProperty); } set { SetProperty(UseItemNameProperty, value); } }

        /// <summary>
        /// 用料规格型号
        /// </summary>
        [Label("用料规格型号")]
        public static readonly Property<string> UseItemSpecificationModelProperty = P<SaleOutSOMaterial>.Register(e => e.UseItemSpecificationModel);
        public string UseItemSpecificationModel { get { return GetProperty(UseItemSpecificationModelProperty); } set { SetProperty(UseItemSpecificationModelProperty, value); } }

        /// <summary>
        /// 用料单位
        /// </summary>
        [Label("用料单位")]
        public static readonly Property<string> UseUnitProperty = P<SaleOutSOMaterial>.Register(e => e.UseUnit);
        public string UseUnit { get { return GetProperty(UseUnitProperty); } set { SetProperty(UseUnitProperty, value); } }

        /// <summary>
        /// 产品机型
        /// </summary>
        [Label("产品机型")]
        public static readonly Property<string> ProductModelProperty = P<SaleOutSOMaterial>.Register(e => e.ProductModel);
        public string ProductModel { get { return GetProperty(ProductModelProperty); } set { SetProperty(ProductModelProperty, value); } }

        /// <summary>
        /// 机器型号
        /// </summary>
        [Label("机器型号")]
        public static readonly Property<string> UdiModelProperty = P<SaleOutSOMaterial>.Register(e => e.UdiModel);
        public string UdiModel { get { return GetProperty(UdiModelProperty); } set { SetProperty(UdiModelProperty, value); } }

        /// <summary>
        /// 批号
        /// </summary>
        [Label("批号")]
        public static readonly Property<string> LotProperty = P<SaleOutSOMaterial>.Register(e => e.Lot);
        public string Lot { get { return GetProperty(LotProperty); } set { SetProperty(LotProperty, value); } }

        /// <summary>
        /// 生产批次
        /// </summary>
        [Label("生产批次")]
        public static readonly Property<string> ProductBatchProperty = P<SaleOutSOMaterial>.Register(e => e.ProductBatch);
        public string ProductBatch { get { return GetProperty(ProductBatchProperty); } set { SetProperty(ProductBatchProperty, value); } }

        /// <summary>
        /// 注册证号
        /// </summary>
        [Label("注册证号")]
        public static readonly Property<string> RegisterNoProperty = P<SaleOutSOMaterial>.Register(e => e.RegisterNo);
        public string RegisterNo { get { return GetProperty(RegisterNoProperty); } set { SetProperty(RegisterNoProperty, value); } }

        /// <summary>
        /// 注册证失效时间
        /// </summary>
        [Label("注册证失效时间")]
        public static readonly Property<string> UseRegisterExpireProperty = P<SaleOutSOMaterial>.Register(e => e.UseRegisterExpire);
        /// <summary>
        /// Stored as a string, not a DateTime, so the expiry stays in the text form it was written
        /// in and is not handled as a date by this entity.
        /// </summary>
        public string UseRegisterExpire { get { return GetProperty(UseRegisterExpireProperty); } set { SetProperty(UseRegisterExpireProperty, value); } }


        /// <summary>
        /// 出库数量
        /// </summary>
        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<SaleOutSOMaterial>.Register(e => e.Qty);
        /// <summary>
        /// Decimal quantity on this line; the entity itself sets no range on it, so zero or
        /// negative values are not rejected here.
        /// </summary>
        public decimal Qty { get { return GetProperty(QtyProperty); } set { SetProperty(QtyProperty, value); } }

        /// <summary>
        /// 明细行号
        /// </summary>
        [Label("明细行号")]
        public static readonly Property<string> LineNoProperty = P<SaleOutSOMaterial>.
            RegisterView(e => e.LineNo, p => p.ShippingOrderDetail.LineNo);
        /// <summary>
        /// Read-only view through ShippingOrderDetail, so it returns the linked detail's line
        /// number and has no setter; pointing ShippingOrderDetailId at another detail changes what
        /// this returns.
        /// </summary>
        public string LineNo { get { return GetProperty(LineNoProperty); }  }

        /// <summary>
        /// 销售出库单分配明细 外键
        /// </summary>
        [Label("分配明细")]
        public static readonly IRefIdProperty ShippingOrderAssignIdProperty = P<SaleOutSOMaterial>.RegisterRefId(e => e.ShippingOrderAssignId);
        /// <summary>
        /// Link to the assignment record; like the detail id, the getter casts to a plain double.
        /// </summary>
        public double ShippingOrderAssignId { get { return (double)GetRefId(ShippingOrderAssignIdProperty); } set { SetRefId(ShippingOrderAssignIdProperty, value); } }

        public static readonly RefEntityProperty<ShippingOrderAssign> ShippingOrderAssignProperty = P<SaleOutSOMaterial>.RegisterRef(e => e.ShippingOrderAssign, ShippingOrderAssignIdProperty);

        /// <summary>
        /// Entity form of ShippingOrderAssignId and the path that AssignId reads through.
        /// </summary>
        public ShippingOrderAssign ShippingOrderAssign { get { return GetRefEntity(ShippingOrderAssignProperty); } set { SetRefEntity(ShippingOrderAssignProperty, value); } }

        /// <summary>
        /// 分配单ID
        /// </summary>
        [Label("分配行号")]
        public static readonly Property<string> AssignIdProperty = P<SaleOutSOMaterial>.
            RegisterView(e => e.AssignId, p => p.ShippingOrderAssign.AssignId);
        /// <summary>
        /// Read-only view over ShippingOrderAssign.AssignId; it is a string taken from the
        /// assignment, distinct from the numeric ShippingOrderAssignId above.
        /// </summary>
        public string AssignId { get { return GetProperty(AssignIdProperty); }  }

    }

    internal class SaleOutSOMaterialConfig : EntityConfig<SaleOutSOMaterial>
    {
        protected override void ConfigMeta()
        {
            // Same table name as ShippingOrderMaterialConfig for the derived type, so both entity
            // types are mapped onto SHIPPING_ORDER_MAT_DTL.
            Meta.MapTable("SHIPPING_ORDER_MAT_DTL").MapAllProperties();

            // Same two Meta switches as SaleOrderEntityConfig, applied after the mapping.
            Meta.EnableInvOrg();
            Meta.EnablePhantoms();
        }
    }
}
