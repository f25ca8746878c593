/*
 * Holds a customer name, a double-typed customer id and an integer fail quantity, with no
 * behaviour.
 */
using System;

namespace CYVIVO.QMS.ApiModel.DataAnalysis
{
    /// <summary>
    /// 客户不良数
    /// </summary>

    [Serializable]
    public class InspBillCustomer
    {
        public string CustomerName { get; set; }
        public double CustomerId { get; set; }
        public int FailQty { get; set; }
    }
}
