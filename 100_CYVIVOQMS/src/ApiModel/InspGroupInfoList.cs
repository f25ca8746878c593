/*
 * Result for a page of inspection groups; it declares its own TotalCount instead of deriving from
 * InfoList.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.QMS.ApiModel
{
    /// <summary>
    /// 质检班组分页Api模型
    /// </summary>
    [Serializable]
    public class InspGroupInfoList
    {
        public List<InspGroup> InspGroupList { get; set; }

        public int TotalCount { get; set; }
    }
}
