/*
 * Plain wrapper for a list of inspection standards, without a total count.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.QMS.ApiModel
{
    [Serializable]
    public class InspStandardInfoList
    {
        public List<InspStandardInfo> InspStandardList { get; set; }
    }
}
