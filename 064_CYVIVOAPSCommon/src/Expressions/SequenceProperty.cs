/*
 * Sort keys for quantity, customer delivery date and priority, numbered 1 to 3; 0 has no name.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Common.Expressions
{
    public enum SequenceProperty
    {
        [Label("订单数量")]
        Qty = 1,
        [Label("客户交期")]
        RequireDelivery = 2,
        [Label("优先级")]
        Priority = 3
    }
}
