/*
 * Maps the first-inspection line report onto the LINEQTY_RATE_REPORT table and adds no members to
 * LineQtyRateReport.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.MI.QMS.WorkBench.FirstInspBillBench
{
    [Serializable]
    [RootEntity]
    [Label("首检线体分析报表")]
    public class FirstInspBillLineReport : LineQtyRateReport
    {
    }

    internal class FirstInspBillLineReportConfig : EntityConfig<FirstInspBillLineReport>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("LINEQTY_RATE_REPORT")
                .MapAllProperties()
                ;
            // Only rows carrying this discriminator value are loaded as this type.
            Meta.EnableDiscriminator("PQC_FIRST_INSP_BILL");
            Meta.EnablePhantoms();
        }
    }
}
