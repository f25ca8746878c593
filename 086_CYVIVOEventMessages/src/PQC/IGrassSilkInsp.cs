/*
 * Declares grass silk inspection operations: bill updates, bulk inspection creation, allocation
 * creation that returns a list of strings, quantity updates keyed by label string, and label
 * cancellation by id.
 */
using CYVIVO.EventMessages.PQC.Models;
using CYVIVO.Services;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.PQC
{
    [Service(FallbackType = typeof(DefaultGrassSilkInsp))]
    public interface IGrassSilkInsp
    {
        void UpdateGrassSilkBill(GrassSilkInspModel model);

        void CreateGrassSilkInsp(List<GrassSilkInspModel> inspModels);

        List<string> CreateInvAllocates(List<GrassSilkAllocateModel> grassSilkAllocModels);
        void UpdateGrassSilkBillInsp(string label, decimal qty);
        void UpdateGrassSilk(string label, decimal qty);
        void CancelItemLabel(double labelId);
    }
}
