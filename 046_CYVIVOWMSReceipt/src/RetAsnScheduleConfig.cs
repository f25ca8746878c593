/*
 * Maps RetAsnSchedule to the ASN_SCHEDULE table and widens its text columns: delivery address and
 * cancel reason to 4000 characters, and warehouse and delivery company names to 480.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Receipt
{
    internal class RetAsnScheduleConfig : EntityConfig<RetAsnSchedule>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("ASN_SCHEDULE").MapAllProperties();
            Meta.Property(RetAsnSchedule.WhDeliveryAddressProperty).ColumnMeta.HasLength(4000);
            Meta.Property(RetAsnSchedule.WhCompanyProperty).ColumnMeta.HasLength(480);
            Meta.Property(RetAsnSchedule.DeliveryCompanyProperty).ColumnMeta.HasLength(480);
            Meta.Property(RetAsnSchedule.CancelReasonProperty).ColumnMeta.HasLength(4000);
            this.EnablePhantoms();
        }
    }



}
