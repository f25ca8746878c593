/*
 * Serializable pair of a code and the Id of a following order.
 */
using System;
using CYVIVO.ManagedProperty;

namespace CYVIVO.APS.ProductionOrders.ViewModels
{
    [Serializable]
    public class RelationInfo
    {
        public string Code { get; set; }
        public double NextOrderId {get; set;}
    }
}
