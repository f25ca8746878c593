/*
 * One page of customers, with the total count inherited from InfoList.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.QMS.ApiModel
{
    [Serializable]
    public class CustomerInfoList : InfoList
    {
        public List<CustomerInfo> CustomerList { get; set; }
    }
}
