/*
 * A serializable carrier for a process tech order's suggested start and end, resource group and
 * lock flag.
 */
using System;

namespace CYVIVO.APS.ProcessTechOrders.ViewModels
{
    [Serializable]
    public class ApProcessTechOrderInfo
    {
        public double Id { get; set; }
        public DateTime? SuggestStart { get; set; }
        public DateTime? SuggestEnd { get; set; }
        public double? ResourceGroupId { get; set; }
        public bool IsLocked { get; set; }
    }
}
