/*
 * Reports no model inspection standard: any model list, even null, gets back a new empty list.
 */
using CYVIVO.EventMessages.QMS.InspectionStandards.Models;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.QMS.InspectionStandards
{
    internal class DefaultIModelInspectionStandard : IModelInspectionStandard
    {
        public List<ModelInspStdModel> GetIsModelInspStdExist(List<string> models)
        {
            return new List<ModelInspStdModel>();
        }
    }
}
