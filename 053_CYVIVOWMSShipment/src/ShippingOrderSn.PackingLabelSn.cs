/*
 * Adds to ShippingOrderSn an optional, weak reference to a PackingLabelSn: a nullable id property
 * holds the link, and an entity property is registered over that id.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Shipment
{
    public partial class ShippingOrderSn
    {
        /// <summary>
        /// 标签序列号
        /// </summary>
        [Label("标签序列号")]
        public static readonly IRefIdProperty PackingLabelSnIdProperty =
            P<ShippingOrderSn>.RegisterRefId(e => e.PackingLabelSnId, ReferenceType.Weak);
        /// <summary>
        /// Nullable, so a serial row can exist with no label; the stored id is cast to double? on
        /// every read.
        /// </summary>
        public double? PackingLabelSnId
        {
            get { return (double?)GetRefNullableId(PackingLabelSnIdProperty); }
            set { SetRefNullableId(PackingLabelSnIdProperty, value); }
        }

        /// <summary>
        /// Built on PackingLabelSnIdProperty, so this entity and PackingLabelSnId describe one
        /// link.
        /// </summary>
        public static readonly RefEntityProperty<PackingLabelSn> PackingLabelSnProperty =
            P<ShippingOrderSn>.RegisterRef(e => e.PackingLabelSn, PackingLabelSnIdProperty);
        public PackingLabelSn PackingLabelSn
        {
            get { return GetRefEntity(PackingLabelSnProperty); }
            set { SetRefEntity(PackingLabelSnProperty, value); }
        }
    }
}
