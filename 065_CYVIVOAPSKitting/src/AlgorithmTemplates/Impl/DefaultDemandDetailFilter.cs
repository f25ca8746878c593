/*
 * Filters demand details by a list of MrpWhere conditions. ExtensionObject.CreateWhereExp turns
 * them into one predicate expression, which is compiled and applied in memory.
 */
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
    /// 默认需求过滤器
    /// </summary>
    [Serializable]
    public class DefaultDemandDetailFilter : IMrpDemandDetailFilter
    {
        /// <summary>
        /// 取得过滤后的数据
        /// </summary>
        /// <param name="sourceList"></param>
        /// <param name="whereList"></param>
        /// <returns></returns>
        public List<DemandDetailInfo> GetFilteredData(List<DemandDetailInfo> sourceList, List<MrpWhere> whereList)
        {
            // An empty condition list skips building the expression and returns the input list
            // itself.
            if (whereList.Count > 0)
            {
                //表达式过滤条件转换
                var expWhere = ExtensionObject.CreateWhereExp<DemandDetailInfo>(whereList);
                // A null expression means no usable predicate was produced, so the list passes
                // through unfiltered.
                if (expWhere != null)
                {
                    // The expression is compiled again on every call, and the filtered result is a
                    // new list, so the caller's list is left as it was.
                    sourceList = sourceList.Where(expWhere.Compile()).ToList();
                }
            }
            return sourceList;
        }
    }
}
