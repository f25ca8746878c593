/*
 * One page of inspection bills, with the total count inherited from InfoList.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.QMS.ApiModel
{
    [Serializable]
    public class InspBillInfoList : InfoList
    {
        public List<InspBillInfo> InspBillList { get; set; }
    }
}
