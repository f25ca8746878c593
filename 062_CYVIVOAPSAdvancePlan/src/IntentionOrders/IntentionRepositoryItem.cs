/*
 * Serializable holder for an id together with its code, name and remark.
 */
using System;

namespace CYVIVO.APS.AdvancePlan.IntentionOrders
{
    [Serializable]
    public class IntentionRepositoryItem
    {
        public Double Id { get; set; }
        public String Code { get; set; }
        public String Name { get; set; }
        public String Remark { get; set; }
    }
}
