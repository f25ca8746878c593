/*
 * Declares a lookup that takes a list of model strings and returns PulloutModel entries in a
 * single call.
 */
using CYVIVO.EventMessages.QMS.InspectionStandards.Models;
using CYVIVO.Services;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.QMS.InspectionStandards
{
    [Service(FallbackType = typeof(DefaultIIPulloutStandard))]
    public interface IPulloutStandard
    {
        List<PulloutModel> GetIsPulloutStandardExist(List<string> models);
    }
}
