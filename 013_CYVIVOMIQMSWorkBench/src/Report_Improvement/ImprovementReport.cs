/*
 * Improvement closure-rate report over time, sharing the IQCBILL_REPORT table with the
 * first-inspection pass-rate report.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.MI.QMS.WorkBench.Report_Improvement
{
    [Serializable]
    [RootEntity]
    [Label("改善关闭率")]
    public class ImprovementReport : QualifyRateTimeReport
    {

    }

    internal class ImprovementReportConfig : EntityConfig<ImprovementReport>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("IQCBILL_REPORT")
                .MapAllProperties()
                ;
            // Only rows carrying this discriminator value are loaded as this type.
            Meta.EnableDiscriminator("PDCA_IMPROVEMENT");
            Meta.EnablePhantoms();
        }
    }
}
