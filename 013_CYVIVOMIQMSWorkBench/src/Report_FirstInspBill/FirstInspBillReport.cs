/*
 * First-inspection pass-rate report over time, stored in IQCBILL_REPORT. That table also holds the
 * improvement report; the PQC_FIRST_INSP_BILL discriminator keeps the two apart.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.MI.QMS.WorkBench.Report_FirstInspBill
{
    [Serializable]
    [RootEntity]
    [Label("首检直通率")]
    public class FirstInspBillReport : QualifyRateTimeReport
    {

    }

    /// <summary>
    /// FirstInspBillReportConfig
    /// </summary>
    internal class FirstInspBillReportConfig : EntityConfig<FirstInspBillReport>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("IQCBILL_REPORT")
                .MapAllProperties()
                ;
            // Only rows carrying this discriminator value are loaded as this type.
            Meta.EnableDiscriminator("PQC_FIRST_INSP_BILL");
            Meta.EnablePhantoms();
        }
    }
}
