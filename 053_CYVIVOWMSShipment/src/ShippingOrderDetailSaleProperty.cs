/*
 * Adds a list of SaleOutSODetail entities to SaleOutSO as an extension property registered under
 * the name "SaleOutSODetail", with static Get and Set helpers in place of instance accessors. The
 * nested config class keeps the list out of the sale order's database columns, so it lives only on
 * the entity object.
 */
using CYVIVO.Common;

using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Items;
using CYVIVO.WMS.Shipment;
using CYVIVO.WMS;
using CYVIVO.CSM;
using CYVIVO.Packages;
using CYVIVO.WMS.Inspections;
using CYVIVO.EventMessages;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    ///  扩展销售出库单扩展属性，关联销售出库单详情的扩展属性
    /// </summary>
    [CompiledPropertyDeclarer]
    public class ShippingOrderDetailSaleProperty
    {
        /// <summary>
        /// 销售发运单详情扩展
        /// </summary>
        public static readonly ListProperty<EntityList<SaleOutSODetail>> ShippingOrderDetailProperty
            = P<SaleOutSO>.RegisterExtensionList<EntityList<SaleOutSODetail>>("SaleOutSODetail", typeof(ShippingOrderDetailSaleProperty));

        #region 属性

        /// <summary>
        /// 销售发运单详情扩展
        /// </summary>
        public static EntityList<SaleOutSODetail> GetShippingOrderDetail(SaleOutSO me)
        {
            // Reads through the registered extension property, so callers pass the sale order
            // explicitly, as there is no instance property.
            return me.GetProperty<EntityList<SaleOutSODetail>>(ShippingOrderDetailProperty);
        }

        public static void SetShippingOrderDetail(SaleOutSO me, EntityList<SaleOutSODetail> value)
        {
            // Uses the SetMethod change source, the same one the reference setters in the
            // allocation entity use.
            me.SetProperty(ShippingOrderDetailProperty, value, ManagedPropertyChangedSource.SetMethod);
        }
        #endregion

        /// <summary>
        /// Configures SaleOutSO, the entity that carries the list, not this declarer class.
        /// </summary>
        internal class ShippingOrderDetailDetailPropertyConfig : EntityConfig<SaleOutSO>
        {
            protected override void ConfigMeta()
            {
                //don't map extension property for any type!
                //排除扩展属性
                Meta.Property(ShippingOrderDetailSaleProperty.ShippingOrderDetailProperty).DontMapColumn();
            }
        }
    }
}
