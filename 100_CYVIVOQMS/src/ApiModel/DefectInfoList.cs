/*
 * One page of defect records, plus the inherited total count.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.QMS.ApiModel
{
    [Serializable]
    public class DefectInfoList : InfoList
    {
        public List<DefectInfo> DefectList { get; set; }
    }
}
