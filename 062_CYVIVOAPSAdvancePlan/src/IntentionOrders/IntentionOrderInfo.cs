/*
 * Pairs a production order id with its process tech orders; the constructor starts the list empty
 * so that orders can be added without a null check.
 */
using CYVIVO.APS.ProcessTechOrders;
using System.Collections.Generic;

namespace CYVIVO.APS.AdvancePlan.IntentionOrders
{
    public class IntentionOrderInfo
    {
        public IntentionOrderInfo()
        {
            ProcessTechOrderList = new List<ProcessTechOrder>();
        }
        public double ProductOrderId { get; set; }
        public List<ProcessTechOrder> ProcessTechOrderList { get; set; }
    }
}
