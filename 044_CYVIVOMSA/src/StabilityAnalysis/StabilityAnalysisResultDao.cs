/*
 * Data access for stability analysis results with only the inherited operations.
 */
using CYVIVO.Core.Common.Dao;

namespace CYVIVO.MSA.StabilityAnalysis
{
    public class StabilityAnalysisResultDao : BaseDao<StabilityAnalysisResult>
    {
    }
}
