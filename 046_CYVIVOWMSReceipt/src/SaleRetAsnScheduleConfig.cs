/*
 * Maps SaleRetAsnSchedule to the ASN_SCHEDULE table, maps all properties, sets column lengths for
 * four inherited text fields, and enables phantoms.
 */
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Receipt {
    internal class SaleRetAsnScheduleConfig : EntityConfig<SaleRetAsnSchedule> {
        protected override void ConfigMeta() {
            Meta.MapTable("ASN_SCHEDULE").MapAllProperties();

            // Address and cancel reason get 4000-length columns, while the two company names get
            // 480.
            Meta.Property(BaseAsnSchedule.WhDeliveryAddressProperty).ColumnMeta.HasLength(4000);
            Meta.Property(BaseAsnSchedule.WhCompanyProperty).ColumnMeta.HasLength(480);
            Meta.Property(BaseAsnSchedule.DeliveryCompanyProperty).ColumnMeta.HasLength(480);
            Meta.Property(BaseAsnSchedule.CancelReasonProperty).ColumnMeta.HasLength(4000);

            Meta.EnablePhantoms();
        }
    }
}
