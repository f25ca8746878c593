/*
 * Maps CustAsnSchedule onto ASN_SCHEDULE with all properties as columns. It then widens the
 * address and cancel-reason columns to 4000 and the two company-name columns to 480, and enables
 * phantoms.
 */
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Receipt
{
    class CustAsnScheduleConfig:EntityConfig<CustAsnSchedule>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("ASN_SCHEDULE").MapAllProperties();
            Meta.Property(BaseAsnSchedule.WhDeliveryAddressProperty).ColumnMeta.HasLength(4000);
            Meta.Property(BaseAsnSchedule.WhCompanyProperty).ColumnMeta.HasLength(480);
            Meta.Property(BaseAsnSchedule.DeliveryCompanyProperty).ColumnMeta.HasLength(480);
            Meta.Property(BaseAsnSchedule.CancelReasonProperty).ColumnMeta.HasLength(4000);
            Meta.EnablePhantoms();
        }
    }
}
