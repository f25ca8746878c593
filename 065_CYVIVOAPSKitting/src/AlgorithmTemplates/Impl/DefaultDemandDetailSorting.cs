/*
 * Orders demand details by a list of MrpSort rules. ExtensionObject.CreateOrderExp turns the rules
 * into sort conditions, and SeqExpression.OrderConditions applies them to the list viewed as a
 * queryable.
 */
using CYVIVO.APS.Common.Expressions;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Attributes;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Demands;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Extensions;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Interfaces;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Supplys;
using CYVIVO.APS.Kitting.KittingProjects;
using CYVIVO.APS.Kitting.MrpAssignProjects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Kitting.AlgorithmTemplates.Impl
{
    /// <summary>
    /// 默认需求明细排序
    /// </summary>
    [Serializable]
    public class DefaultDemandDetailSorting : IMrpDemandDetailSorting
    {
        /// <summary>
        /// 取得排序过后的数据
        /// </summary>
        /// <param name="sourceData"></param>
        /// <param name="sortList"></param>
        /// <returns></returns>
        public List<DemandDetailInfo> GetSortedData(List<DemandDetailInfo> sourceData, List<MrpSort> sortList)
        {
            // No sort rules means the same list instance comes back in its original order.
            if (sortList.Count > 0)
            {
                var seqConditions = ExtensionObject.CreateOrderExp(sortList);
                // The conditions are built before this check, so an empty list still pays for
                // building them but skips the ordering.
                if (sourceData.Count > 0)
                {
                    // ToList turns the ordered query into a new list, so the list originally
                    // passed in keeps its old order.
                    sourceData = SeqExpression.OrderConditions(sourceData.AsQueryable(), seqConditions).ToList();
                }
            }
            return sourceData;
        }
    }
}
