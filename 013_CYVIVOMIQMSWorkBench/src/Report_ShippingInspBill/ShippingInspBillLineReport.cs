/*
 * Shipping-inspection line report. It maps QualifyRateLineReport's counts, rate and resource link
 * to QUARATE_LINE_REPORT under discriminator OQC_SHIP_INSP_BILL, with phantoms enabled.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MI.QMS.WorkBench.Report_ShippingInspBill
{
    #region ShippingInspBillLineReport
    [RootEntity,Serializable,Label("成品检验线体分析报表")]
    public class ShippingInspBillLineReport : QualifyRateLineReport
    {
    }

    internal class ShippingInspBillLineReportConfig : EntityConfig<ShippingInspBillLineReport>
    {
        protected override void ConfigMeta() {
            Meta.MapTable("QUARATE_LINE_REPORT").MapAllProperties();
            // GetShippingInspBillLineReport reads these rows back sorted by Rate.
            Meta.EnableDiscriminator("OQC_SHIP_INSP_BILL");
            Meta.EnablePhantoms();
        }
    }
    #endregion
}
