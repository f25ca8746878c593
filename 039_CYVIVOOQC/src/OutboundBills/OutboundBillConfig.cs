/*
 * Maps OutboundBill to table OQC_OBB_INSP_BILL with all properties mapped, then takes four
 * properties out of column mapping and enables phantoms.
 */
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;


namespace CYVIVO.OQC.OutboundBills
{

    class OutboundBillConfig : EntityConfig<OutboundBill>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("OQC_OBB_INSP_BILL").MapAllProperties();
            // These calls must follow MapAllProperties, which would otherwise give these four
            // properties columns.
            this.Meta.Property(OutboundBill.StitchRateAllProperty).DontMapColumn();
            this.Meta.Property(OutboundBill.GaugeAllProperty).DontMapColumn();
            this.Meta.Property(OutboundBill.ColorAllProperty).DontMapColumn();
            this.Meta.Property(OutboundBill.ItemNameAllProperty).DontMapColumn();
            this.Meta.EnablePhantoms();
        }      
    }

}
