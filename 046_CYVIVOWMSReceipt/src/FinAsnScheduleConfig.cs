/*
 * Maps FinAsnSchedule to the ASN_SCHEDULE table with all properties, then sets column lengths:
 * 4000 characters for the delivery address and cancel reason, and 480 for the two company names.
 */
using SFC=CYVIVO.Common;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;


namespace CYVIVO.WMS.Receipt
{
    class FinAsnScheduleConfig : EntityConfig<FinAsnSchedule>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("ASN_SCHEDULE").MapAllProperties();

            Meta.Property(BaseAsnSchedule.WhDeliveryAddressProperty).ColumnMeta.HasLength(4000);
            Meta.Property(FinAsnSchedule.WhCompanyProperty).ColumnMeta.HasLength(480);
            Meta.Property(FinAsnSchedule.DeliveryCompanyProperty).ColumnMeta.HasLength(480);
            Meta.Property(FinAsnSchedule.CancelReasonProperty).ColumnMeta.HasLength(4000);

            Meta.EnablePhantoms();
        }
    }
}
