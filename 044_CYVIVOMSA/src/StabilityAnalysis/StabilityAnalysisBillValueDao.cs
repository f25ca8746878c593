/*
 * Data access for observation rows. It adds a bulk delete that removes every row of one bill, used
 * before a fresh set is saved.
 */
using System.Linq;
using CYVIVO.Core.Common.Dao;
using CYVIVO.Domain;

namespace CYVIVO.MSA.StabilityAnalysis
{
    public class StabilityAnalysisBillValueDao : BaseDao<StabilityAnalysisBillValue>
    {
        /// <summary>
        /// DeleteValues
        /// </summary>
        /// <param name="billId"></param>
        public virtual void DeleteValues(double billId)
        {
            DB.Delete<StabilityAnalysisBillValue>().Where(c => c.StabilityAnalysisBillId == billId).Execute();
        }
    }
}
