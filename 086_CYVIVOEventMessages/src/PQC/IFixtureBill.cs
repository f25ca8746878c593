/*
 * Declares a fixture bill check by contract and production note number, and an update of the
 * solution type.
 */
using CYVIVO.Services;

namespace CYVIVO.EventMessages.PQC
{
    [Service(FallbackType = typeof(DefalitIFixtureBill))]
    public interface IFixtureBill
    {
        bool IsFixtureBill(string contractNo, string productionNoteNo);
        /// <summary>
        /// solutionType is nullable, so an update may carry no process mode.
        /// </summary>
        void UpdateFixtureBillSolutionType(string billNo,string volumeNoSortie,ZENNOTIAProcessMode? solutionType);
    }
}
