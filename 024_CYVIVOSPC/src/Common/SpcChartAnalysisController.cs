/*
 * Exposes chart analysis as an overridable controller call that builds a fresh helper from the
 * query on each call and returns its result.
 */
using CYVIVO.SPC.Common.SpcChartHelper;
using CYVIVO.Domain;

namespace CYVIVO.SPC.Common
{
    public class SpcChartAnalysisController : DomainController
    {
        public virtual SpcChartViewInfo AnalysisSpcChart(SpcQueryInfo queryInfo)
        {
            SpcChartAnalyseHelper chartHelper = new SpcChartAnalyseHelper(queryInfo);
            return chartHelper.Analysis();
        }
    }
}
