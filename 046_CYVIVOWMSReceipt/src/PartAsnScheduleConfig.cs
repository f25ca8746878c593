/*
 * Maps the semi-finished ASN schedule onto the ASN_SCHEDULE table and enables phantoms. It sets
 * column lengths of 4000 for delivery address and cancel reason and 480 for the two company names.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 半成品入库ASN预约信息配置
    /// </summary>
    internal class PartAsnScheduleConfig : EntityConfig<PartAsnSchedule>
    {	
        protected override void ConfigMeta()
		{
			Meta.MapTable("ASN_SCHEDULE").MapAllProperties();
			Meta.Property(BaseAsnSchedule.WhDeliveryAddressProperty).ColumnMeta.HasLength(4000);
			Meta.Property(BaseAsnSchedule.WhCompanyProperty).ColumnMeta.HasLength(480);
			Meta.Property(BaseAsnSchedule.DeliveryCompanyProperty).ColumnMeta.HasLength(480);
			Meta.Property(BaseAsnSchedule.CancelReasonProperty).ColumnMeta.HasLength(4000);
            this.Meta.EnablePhantoms();
		}
    }
}
