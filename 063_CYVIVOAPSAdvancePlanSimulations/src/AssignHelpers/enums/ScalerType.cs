/*
 * Six named values, numbered 0 to 5 by declaration order, with no display labels attached.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.AdvancePlan.Simulations.AssignHelpers.enums
{
    public enum ScalerType
    {
        GetDeviationDateByCapacityDetails,
        RunAssignProject,
        GetDicDataTotalByDictionary,
        GetDicDataByDictionary,
        loadingDetailsSum,
        loadingDetailsSumdic
    }
}
