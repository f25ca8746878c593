/*
 * Declares two operations that create a material inspection bill, each from one MaterialInspModel.
 */
using CYVIVO.EventMessages.PQC.Models;
using CYVIVO.Services;

namespace CYVIVO.EventMessages.PQC
{
    [Service(FallbackType = typeof(DefaultMaterialInspBill))]
    public interface IMaterialInspBill
    {
        void CreateMaterialInspBill(MaterialInspModel inspModels);

        void MesCreateMaterialInsp(MaterialInspModel inspModel);
    }
}
