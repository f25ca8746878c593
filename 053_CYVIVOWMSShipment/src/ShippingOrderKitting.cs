/*
 * Declares a kitting-analysis view of shipping orders. The entity adds no members to
 * ShippingOrderBase and is mapped onto the SHIPPING_ORDER table with widened text columns.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.Resources.Employees;
using CYVIVO.WMS.Receipt;
using System;

namespace CYVIVO.WMS.Shipment
{
    [Serializable]
    [RootEntity]
    [DisplayMember(nameof(No))]
    [Label("发运单齐套分析")]
    [ConditionQueryType(typeof(ShippingOrderKittingCriteria))]
    public class ShippingOrderKitting : ShippingOrderBase
    {
        
    }

    class ShippingOrderKittingConfig : EntityConfig<ShippingOrderKitting>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("SHIPPING_ORDER").MapAllProperties();
            // Sets column lengths for the base class's long text fields: address, cancel reason,
            // transport company and remark.
            Meta.Property(ShippingOrderBase.AddressProperty).ColumnMeta.HasLength(4000);
            Meta.Property(ShippingOrderBase.AddressProperty).ColumnMeta.HasLength(4000);
            Meta.Property(ShippingOrderBase.CancelReasonProperty).ColumnMeta.HasLength(4000);
            Meta.Property(ShippingOrderBase.TransportCompanyProperty).ColumnMeta.HasLength(480);
            Meta.Property(ShippingOrderBase.RemarkProperty).ColumnMeta.HasLength(4000);
            // HasDetail gets no column, so its value is not stored in SHIPPING_ORDER.
            Meta.Property(ShippingOrderBase.HasDetailProperty).DontMapColumn();
            Meta.EnablePhantoms();
        }
    }
}
