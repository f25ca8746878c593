/*
 * Defines ShippingOrderMaterial, a child-entity subclass of SaleOutSOMaterial that keeps all
 * inherited properties but registers its own parent link, pointing to ShippingOrder instead of the
 * SaleOutSO order type. Its config maps it to the same SHIPPING_ORDER_MAT_DTL table as the base
 * entity and enables the same Meta features.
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
using CYVIVO.Warehouses.Warehouses;
using CYVIVO.WMS.Shipment.Shipment.SaleOutSO;
using CYVIVO.WMS.Shipment.Shipment;
using CYVIVO.Instances;

namespace CYVIVO.WMS.Shipment.Shipment
{
    /// <summary>
    /// 销售出库单发货明细
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("销售出库单发货明细")]
    public class ShippingOrderMaterial : SaleOutSOMaterial
    {
        /// <summary>
        ///销售出库单 外键
        /// </summary>
        [Label("销售出库单")]
        public static readonly IRefIdProperty ShippingOrderIdProperty = P<ShippingOrderMaterial>.RegisterRefId(e => e.ShippingOrderId, ReferenceType.Parent);

        /// <summary>
        /// Has the same name as the base member, so it hides it: code typed as
        /// ShippingOrderMaterial reads this parent id, while code typed as SaleOutSOMaterial reads
        /// the inherited one.
        /// </summary>
        public double ShippingOrderId { get { return (double)GetRefId(ShippingOrderIdProperty); } set { SetRefId(ShippingOrderIdProperty, value); } }

        public static readonly RefEntityProperty<ShippingOrder> ShippingOrderProperty = P<ShippingOrderMaterial>.RegisterRef(e => e.ShippingOrder, ShippingOrderIdProperty);

        public ShippingOrder ShippingOrder { get { return GetRefEntity(ShippingOrderProperty); } set { SetRefEntity(ShippingOrderProperty, value); } }
    }


    internal class ShippingOrderMaterialConfig : EntityConfig<ShippingOrderMaterial>
    {
        protected override void ConfigMeta()
        {
            // Names the same table as SaleOutSOMaterialConfig, so the base and derived configs
            // both point at SHIPPING_ORDER_MAT_DTL.
            Meta.MapTable("SHIPPING_ORDER_MAT_DTL").MapAllProperties();

            Meta.EnableInvOrg();
            Meta.EnablePhantoms();
        }
    }
}
