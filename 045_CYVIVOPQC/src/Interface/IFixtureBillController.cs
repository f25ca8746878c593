/*
 * Decides whether goods under a contract and production note may ship, based on the fixture
 * inspection bills and the lawn exception records of that note. It also writes a new solution type
 * onto a fixture bill detail and its parent bill. IsFixtureBill only reads.
 * UpdateFixtureBillSolutionType saves the detail through the repository, then updates the header
 * with a direct update; both writes are stamped with the current identity's id and name.
 */
using CYVIVO.Common.Configs;
using CYVIVO.DataAuth;
using CYVIVO.Domain;
using CYVIVO.EventMessages.PQC;
using CYVIVO.ManagedProperty;
using CYVIVO.PQC.Fixtures;
using CYVIVO.QMS.QualityExceptions.Lawns;
using System.Linq;
using System.Security.Principal;

namespace CYVIVO.PQC.Interface
{
    public class IFixtureBillController : DomainController, IFixtureBill
    {
        /// <summary>
        /// Returns true or throws; it never returns false. If no fixture bill is both NG and
        /// NoAcceptance, the lawn records are never queried and the method returns true.
        /// </summary>
        public bool IsFixtureBill(string contractNo, string productionNoteNo)
        {

            var fixtureBills = Query<FixtureBill>()
                                 .Where(p => p.ContractNo == contractNo && p.ProductionNoteNo == productionNoteNo)
                                 .ToList();
            if (fixtureBills.Any(p => p.InspectionResult == CYVIVO.Common.InspectionResult.InspectionNg && p.SolutionType == EventMessages.ZENNOTIAProcessMode.NoAcceptance))
            {
                var lawnBills = Query<Lawn>().Where(p => p.ProductionNote.ContractNo == contractNo && p.ProductionNote.No == productionNoteNo).ToList();
                // An NG, not-accepted fixture result with no lawn record for the note blocks
                // shipment outright.
                if (lawnBills.Count == 0)
                {
                    throw new Domain.Validation.ValidationException("拔脱力测试不合格，无法发货".L10N());
                }
                // Lawns whose source is MO_Completed are left out; only the remaining lawns are
                // checked for scrapped re-inspections.
                var lawnList = lawnBills.Where(p => p.LawmSource != LawmSource.MO_Completed).ToList();
                // Blocks when any remaining lawn detail was first set to Acceptance or
                // NoAcceptance, then failed re-inspection and was re-solved as Scrap.
                if (lawnList.SelectMany(p => p.LawnDetailList.ToList()).Any(p => (p.SolutionType == EventMessages.ZENNOTIAProcessMode.Acceptance || p.SolutionType == EventMessages.ZENNOTIAProcessMode.NoAcceptance) && p.ReInspectionResult == CYVIVO.Common.InspectionResult.InspectionNg && p.ReSolutionType == EventMessages.ZENNOTIAProcessMode.Scrap))
                {
                    throw new Domain.Validation.ValidationException("拔脱力测试不合格，无法发货".L10N());
                }
            }
            return true;
        }

        public void UpdateFixtureBillSolutionType(string billNo, string volumeNoSortie, EventMessages.ZENNOTIAProcessMode? solutionType)
        {
            // Takes the first detail matching both bill number and volume number; with no match,
            // nothing at all is written.
            var billDtl = Query<FixtureBillDetail>().Where(p => p.FixtureBill.No == billNo && p.VolumeNo == volumeNoSortie).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            if(billDtl != null)
            {
                billDtl.SolutionType = solutionType;
                billDtl.Responsible = AppRuntime.Identity.Id.ToString();
                billDtl.JoinResponsible = AppRuntime.Identity.Name;
                RepositoryFactory.Save(billDtl);
                // The header gets the same solution type and responsible fields as the detail, in
                // a separate statement after the detail save. A null solutionType clears the value
                // on both.
                DB.Update<FixtureBill>().Set(p => p.SolutionType, solutionType)
                                        .Set(p => p.Responsible, AppRuntime.Identity.Id.ToString())
                                        .Set(p => p.JoinResponsible, AppRuntime.Identity.Name)
                                        .Where(p => p.Id == billDtl.FixtureBill.Id)
                                        .Execute();
            }
        }
    }
}
