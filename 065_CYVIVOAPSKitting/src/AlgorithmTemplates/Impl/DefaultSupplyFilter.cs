/*
 * Narrows a supply list by MrpWhere conditions. ExtensionObject.CreateWhereExp turns the
 * conditions into one expression, which is compiled and applied with LINQ into a new list. With no
 * conditions, or when no expression is built, the input list is returned unchanged. whereList must
 * not be null, since its Count is read first.
 */
using CYVIVO.APS.Kitting.AlgorithmTemplates.Extensions;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Interfaces;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Supplys;
using CYVIVO.APS.Kitting.MrpAssignProjects;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Kitting.AlgorithmTemplates.Impl
{
    using System;

    /// <summary>
    /// 供给过滤器 - 测试用
    /// </summary>
    [Serializable]
    public class DefaultSupplyFilter : IMrpSupplyFilter
    {
        public List<SupplyInfo> GetFilteredData(List<SupplyInfo> sourceList, List<MrpWhere> whereList)
        {
            if (whereList.Count > 0)
            {
                var filter = ExtensionObject.CreateWhereExp<SupplyInfo>(whereList);
                if (filter != null)
                {
                    // The expression is compiled again on every call.
                    sourceList = sourceList.Where(filter.Compile()).ToList();
                }
            }
            return sourceList;
        }
    }
}
