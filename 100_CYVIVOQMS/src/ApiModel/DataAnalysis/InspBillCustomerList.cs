/*
 * Serializable wrapper around one list of InspBillCustomer entries; the list stays null until
 * assigned.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.QMS.ApiModel.DataAnalysis
{
    /// <summary>
    /// 客户不良数列表
    /// </summary>
    [Serializable]
    public class InspBillCustomerList
    {
        public List<InspBillCustomer> CustomerList { get; set; }
    }
}
