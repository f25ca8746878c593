/*
 * Maps the daily first-inspection status report onto the InspStatus_Rate_Report table and adds no
 * members to StatusQualifyRateReport.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.MI.QMS.WorkBench.FirstInspBillBench
{
    [Serializable]
    [RootEntity]
    [Label("每日首检检验情况")]
    public class FirstInspBillStatusReport : StatusQualifyRateReport
    {
    }

    internal class FirstInspBillStatusReportConfig : EntityConfig<FirstInspBillStatusReport>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("InspStatus_Rate_Report")
                .MapAllProperties()
                ;
            // Only rows carrying this discriminator value are loaded as this type.
            Meta.EnableDiscriminator("PQC_FIRST_INSP_BILL");
            Meta.EnablePhantoms();
        }
    }
}
