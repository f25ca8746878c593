/*
 * Loads every improvement measure of one improvement bill by joining each measure to its owning
 * Problem and filtering on that problem's ImprovementId.
 */
using CYVIVO.Domain;
using System.Linq;

namespace CYVIVO.PDCA.Report
{
    public class ImproveMeasuresController : DomainController
    {
        public virtual EntityList<ImproveMeasures> GetImproveMeasuresByBillId(double improvementId)
        {
            return this.Query<ImproveMeasures>().Join<Problem>((m, p) => m.ImproveProblemListId == p.Id).Where<Problem>((m, p) => p.ImprovementId == improvementId).ToList();
        }
    }
}
