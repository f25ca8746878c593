/*
 * One sort key: a property path and its direction, read by SeqExpression.OrderConditions.
 */
using CYVIVO.APS.Common.Schedulings;

namespace CYVIVO.APS.Common.Expressions
{
    public class SeqCondition
    {
        public string Property { get; set; }
        public OrderType Order { get; set; }
    }
}
