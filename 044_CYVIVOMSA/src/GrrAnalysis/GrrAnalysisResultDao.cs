namespace CYVIVO.MSA.GrrAnalysis
{
    using CYVIVO.Core.Common.Dao;
    using CYVIVO.Domain;

    /// <summary>
    ///  GRR分析结果DAO
    /// </summary>
    public class GrrAnalysisResultDao : BaseDao<GrrAnalysisResult>
    {
    }
}
