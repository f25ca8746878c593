/*
 * Maps the first-inspection defect report onto the shared DEFQTY_RATE_REPORT table and adds no
 * members to DefectQtyRateReport.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.MI.QMS.WorkBench.FirstInspBillBench
{
    [Serializable]
    [RootEntity]
    [Label("首检故障分析报表")]
    public class FirstInspBillDefectReport : DefectQtyRateReport
    {
    }

    internal class FirstInspBillDefectReportConfig : EntityConfig<FirstInspBillDefectReport>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("DEFQTY_RATE_REPORT")
                .MapAllProperties()
                ;
            // Only rows carrying this discriminator value are loaded as this type.
            Meta.EnableDiscriminator("PQC_FIRST_INSP_BILL");
            Meta.EnablePhantoms();
        }
    }
}
