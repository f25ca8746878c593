/*
 * Deletes all observation rows of one bias bill in a single statement keyed on the parent bill id.
 */
using System.Linq;
using CYVIVO.Core.Common.Dao;
using CYVIVO.Domain;
using CYVIVO.Common;

namespace CYVIVO.MSA.DeviationAnalysis
{
    public class DeviationAnalysisBillValueDao : BaseDao<DeviationAnalysisBillValue>
    {
        public virtual void DeleteValues(double billId)
        {
            DB.Delete<DeviationAnalysisBillValue>().Where(c => c.DeviationAnalysisBillId == billId).Execute();
        }
    }
}
