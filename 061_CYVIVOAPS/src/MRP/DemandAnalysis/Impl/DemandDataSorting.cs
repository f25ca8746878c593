/*
 * Sorts the demand records in a mixed data list by a list of assignment sort rules. The rules
 * become SeqCondition entries through the inherited CreateOrderExp, and
 * SeqExpression.OrderConditions applies them to the records as a queryable.
 */
using CYVIVO.APS.Common.MrpDatas;
using CYVIVO.APS.MRP.DemandAnalysis.Impl;
using CYVIVO.APS.MRP.DemandAnalysis.Rules;
using CYVIVO.APS.MRP.DemandAssignPrograms;
using CYVIVO.Services;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.APS.Common.Expressions;

namespace CYVIVO.APS.MRP.DemandAnalysis.Impl
{
    /// <summary>
    /// 需求資料排序
    /// </summary>
    [Service(FallbackType = typeof(DemandDataSorting), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class DemandDataSorting : ExpressionSorting, IDataSorting
    {
        /// <summary>
        /// 取得排序後的需求資料
        /// </summary>
        public virtual List<BaseData> GetSortedData(List<BaseData> sourceData, List<AssignSort> sortList)
        {
            // 先轉換為來源資料
            return this.GetSortedData<DemandData>(sourceData, sortList);
        }
        /// <summary>
        /// 取得排序後的資料
        /// </summary>
        protected virtual List<BaseData> GetSortedData<T>(List<BaseData> sourceData, List<AssignSort> sortList) where T: BaseData
        {
            var result = new List<BaseData>();
            // Only DemandData records are kept; records of any other type are left out of the
            // result.
            var filterData = sourceData.OfType<T>().ToList();
            // An empty rule list keeps the records in input order; rules with no records give an
            // empty result.
            if (sortList.Count > 0)
            {
                var orderExps = CreateOrderExp(sortList);
                if (filterData.Count > 0)
                {
                    result.AddRange(SeqExpression.OrderConditions(filterData.AsQueryable(), orderExps).ToList());
                }
            }
            else
            {
                // 沒有需要排序的條件，直接加入清單
                result.AddRange(filterData);
            }
            return result;
        }


    }
}
