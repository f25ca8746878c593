/*
 * Data access for the measured values of a GRR analysis bill, adding a bulk delete of every value
 * row that belongs to one bill.
 */
namespace CYVIVO.MSA.GrrAnalysis
{
    using CYVIVO.Core.Common.Dao;
    using CYVIVO.Domain;

    /// <summary>
    /// 数据通道
    /// </summary>
    public class GrrAnalysisBillValueDao : BaseDao<GrrAnalysisBillValue>
    {
        public virtual void DeleteValues(double billId)
        {
            DB.Delete<GrrAnalysisBillValue>().Where(c => c.GrrAnalysisBillId == billId).Execute();
        }
    }
}
