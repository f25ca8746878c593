/*
 * Orders a supply list by MrpSort entries. ExtensionObject.CreateOrderExp builds the sort
 * expressions, and OrderConditions applies them through an IQueryable over the list, producing a
 * new list. With no sort entries, or an empty source, the input list is returned as is. sortList
 * must not be null, since its Count is read first.
 */
using CYVIVO.APS.Common.Expressions;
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
    /// 供给排序 - 测试用
    /// </summary>
    [Serializable]
    public class DefaultSupplySorting : IMrpSupplySorting
    {
       
        public List<SupplyInfo> GetSortedData(List<SupplyInfo> sourceData, List<MrpSort> sortList)
        {
            if (sortList.Count > 0)
            {
                var sorts = ExtensionObject.CreateOrderExp(sortList);
                // The sort expressions are built even when the source is empty, but they are
                // applied only when it has items.
                if (sourceData.Count > 0)
                {
                    sourceData = sourceData.AsQueryable().OrderConditions(sorts).ToList();
                }
            }
            return sourceData;
        }
    }
}
