/*
 * IQC batch report: a time-keyed qualified-rate row mapped to IQCBILL_REPORT under discriminator
 * IQC_BILL with phantoms enabled. ShippingInspBillReport maps the same table under another value.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;

namespace CYVIVO.MI.QMS.WorkBench.Report_IqcBill
{
    [RootEntity, Serializable]
    [Label("来料检验报表")]
    public class IqcBillReport : QualifyRateTimeReport
    {
    }

    internal class IqcBillReportConfig : EntityConfig<IqcBillReport>
    {
        protected override void ConfigMeta() {
            Meta.MapTable("IQCBILL_REPORT").MapAllProperties();
            Meta.EnableDiscriminator("IQC_BILL");
            Meta.EnablePhantoms();
        }
    }
}
