/*
 * Declares PMaterialInsp creation and a boolean existence check for item inspection standard
 * details, each taking one PMaterialInspModel.
 */
using CYVIVO.EventMessages.PQC.Models;
using CYVIVO.Services;

namespace CYVIVO.EventMessages.PQC
{
    [Service(FallbackType = typeof(DefaultPMaterialInsp))]
    public interface IPMaterialInsp
    {
        void CreatePMaterialInsp(PMaterialInspModel inspModel);
        bool ExistItemInspectionStandardDetails(PMaterialInspModel inspModel);
    }
}
