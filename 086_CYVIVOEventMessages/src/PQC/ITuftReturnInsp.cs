/*
 * Declares tuft return inspection operations. Creation works in bulk from GrassSilkInspModel
 * items, the same model the grass silk contract uses; the update changes a quantity by label
 * number.
 */
using CYVIVO.EventMessages.PQC.Models;
using CYVIVO.Services;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.PQC
{
    [Service(FallbackType = typeof(DefaultTuftReturnInsp))]
    public interface ITuftReturnInsp
    {
       void CreateTuftReturnBillInsp(List<GrassSilkInspModel> inspModels);
       void UpdateTuftReturnBillInsp(string labelNo, decimal qty);
    }
}
