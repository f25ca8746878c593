/*
 * Turns assignment sort rules into SeqCondition entries for subclasses that sort data by
 * expression, copying each rule's order type and property code and keeping the rules' sequence.
 */
using System.Collections.Generic;
using CYVIVO.APS.Common.Expressions;
using CYVIVO.APS.MRP.DemandAnalysis.Base;
using CYVIVO.APS.MRP.DemandAssignPrograms;

namespace CYVIVO.APS.MRP.DemandAnalysis.Impl
{
    public class ExpressionSorting
    {
        /// <summary>
        /// 自定義排序
        /// </summary>
        protected virtual List<SeqCondition> CreateOrderExp(List<AssignSort> sortRuleList)
        {
            var result = new List<SeqCondition>();
            foreach (var assignSort in sortRuleList)
            {
                var seqCondition = new SeqCondition
                {
                    Order = assignSort.OrderByType,
                    Property = assignSort.PropertyCode
                };
                result.Add(seqCondition);
            }
            return result;
        }
    }
}
