/*
 * Reports no pullout standard for any model: the result is a new empty list, even for null input.
 */
using CYVIVO.Core.Interfases.Datas;
using CYVIVO.EventMessages.QMS.InspectionStandards.Models;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.QMS.InspectionStandards
{
    internal class DefaultIIPulloutStandard : IPulloutStandard
    {
        public List<PulloutModel> GetIsPulloutStandardExist(List<string> models)
        {
            return new List<PulloutModel>();
        }
    }
}
