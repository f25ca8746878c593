/*
 * Shipping-inspection batch qualified-rate report. It maps the time-keyed row to IQCBILL_REPORT,
 * shared with IqcBillReport, under discriminator OQC_SHIP_INSP_BILL.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MI.QMS.WorkBench.Report_ShippingInspBill
{
    #region ShippingInspBillReport
    [RootEntity,Serializable,Label("成品检验批次合格率报表")]
    public class ShippingInspBillReport : QualifyRateTimeReport
    {
    }

    internal class ShippingInspBillReportConfig : EntityConfig<ShippingInspBillReport>
    {
        protected override void ConfigMeta() {
            Meta.MapTable("IQCBILL_REPORT").MapAllProperties();
            Meta.EnableDiscriminator("OQC_SHIP_INSP_BILL");
            Meta.EnablePhantoms();
        }
    }
    #endregion
}
