/*
 * One page of supplier records, plus the inherited total count.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.QMS.ApiModel
{
    [Serializable]
    public class SupplierInfoList : InfoList
    {
        public List<SupplierInfo> SupplierList { get; set; }
    }
}
