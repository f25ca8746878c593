/*
 * Data access for bias results, using only the operations inherited from BaseDao.
 */
using CYVIVO.Core.Common.Dao;
using CYVIVO.Domain;
using CYVIVO.Common;

namespace CYVIVO.MSA.DeviationAnalysis
{
    public class DeviationAnalysisResultDao : BaseDao<DeviationAnalysisResult>
    {
    }
}
