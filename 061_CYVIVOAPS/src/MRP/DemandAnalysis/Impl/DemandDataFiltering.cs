/*
 * Filters a mixed list of analysis data down to the demand records that satisfy a list of
 * assignment conditions. The public method fixes the type to DemandData. The generic method builds
 * one predicate from the conditions through the inherited CreateWhereExp and tests each record
 * with it, keeping matches in input order.
 */
using CYVIVO.APS.Common.MrpDatas;
using CYVIVO.APS.MRP.DemandAnalysis.Impl;
using CYVIVO.APS.MRP.DemandAnalysis.Rules;
using CYVIVO.APS.MRP.DemandAssignPrograms;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace CYVIVO.APS.MRP.DemandAnalysis.Impl
{

    [Service(FallbackType = typeof(DemandDataFiltering), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class DemandDataFiltering : ExpressionFiltering, IDataFiltering
    {
        /// <summary>
        /// 取得指定的供給條件清單篩選後的需求設定清單
        /// </summary>
        public virtual List<BaseData> GetFilteredData(List<BaseData> sourceList, List<AssignWhere> whereList)
        {
            // 先轉換為來源資料
            return this.GetFilteredData<DemandData>(sourceList, whereList);
        }


        /// <summary>
        /// 取得指定的供給條件清單篩選後的需求設定清單
        /// </summary>
        protected virtual List<BaseData> GetFilteredData<T>(List<BaseData> sourceList, List<AssignWhere> whereList) where T: BaseData
        {
            // 過濾出結果
            var result = new List<BaseData>();
            // 過濾出指定的需求來源
            var filterData = sourceList.OfType<T>().ToList();
            // Records of other types are dropped before any condition is checked; an empty
            // condition list returns every DemandData in its original order.
            if (whereList.Count > 0)
            {
                // 過濾出來源表達式
                // ReSharper disable once PossibleNullReferenceException
                Expression<Func<T, bool>> expr = this.CreateWhereExp<T>(whereList);

                // 先過濾再轉型
                result.AddRange((from d in filterData where expr.Compile().Invoke(d) select d).ToList());
            }
            else
            {
                // 沒有需要過濾的條件，直接加入清單
                result.AddRange(filterData);
            }
            return result;
        }


    }
}
