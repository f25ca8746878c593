/*
 * Declares a lookup that takes a list of model strings and returns ModelInspStdModel entries for
 * the whole list in one call.
 */
using CYVIVO.EventMessages.QMS.InspectionStandards.Models;
using CYVIVO.Services;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.QMS.InspectionStandards
{
    [Service(FallbackType = typeof(DefaultIModelInspectionStandard))]
    public interface IModelInspectionStandard
    {
       List<ModelInspStdModel> GetIsModelInspStdExist(List<string> models);
    }
}
