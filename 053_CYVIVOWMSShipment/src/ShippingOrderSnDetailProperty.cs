/*
 * Attaches a list of ShippingOrderSn entities to ShippingOrder as an extension property named
 * "ShippingOrderSn", read and written through the static helpers here. A nested config excludes it
 * from column mapping, so the list is not saved as a field of the shipping order's table.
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
    ///  扩展发运单扩展属性，关联发运单序列号的扩展属性
    /// </summary>
    [CompiledPropertyDeclarer]
    public class ShippingOrderSnDetailProperty
    {
        /// <summary>
        /// 发运单序列号扩展
        /// </summary>
        public static readonly ListProperty<EntityList<ShippingOrderSn>> ShippingOrderSnProperty
            = P<ShippingOrder>.RegisterExtensionList<EntityList<ShippingOrderSn>>("ShippingOrderSn", typeof(ShippingOrderSnDetailProperty));

        #region 属性

        /// <summary>
        /// 发运单序列号扩展
        /// </summary>
        public static EntityList<ShippingOrderSn> GetShippingOrderSn(ShippingOrder me)
        {
            // The shipping order is passed in explicitly because the list is registered as an
            // extension, not declared as a member of ShippingOrder.
            return me.GetProperty<EntityList<ShippingOrderSn>>(ShippingOrderSnProperty);
        }

        public static void SetShippingOrderSn(ShippingOrder me, EntityList<ShippingOrderSn> value)
        {
            // Raised with the SetMethod change source, matching the other setters in this module.
            me.SetProperty(ShippingOrderSnProperty, value, ManagedPropertyChangedSource.SetMethod);
        }
        #endregion

        /// <summary>
        /// Configured on ShippingOrder, since that is the entity the list is attached to.
        /// </summary>
        internal class ShippingOrderSnDetailPropertyConfig : EntityConfig<ShippingOrder>
        {
            protected override void ConfigMeta()
            {
                //don't map extension property for any type!
                //排除扩展属性
                Meta.Property(ShippingOrderSnDetailProperty.ShippingOrderSnProperty).DontMapColumn();
            }
        }
    }
}
