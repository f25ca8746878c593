/*
 * One page of workshop records, plus the inherited total count.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.QMS.ApiModel
{
    [Serializable]
    public class WorkShopInfoList : InfoList
    {
        public List<WorkShopInfo> WorkShopList { get; set; }
    }
}
