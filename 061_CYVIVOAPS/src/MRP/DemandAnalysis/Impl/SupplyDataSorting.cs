/*
 * Orders MRP supply records by a list of sort rules. CreateOrderExp from the ExpressionSorting
 * base turns the rules into SeqCondition values, and OrderConditions applies them to the supply
 * list as a queryable. Only SupplyData elements of the input appear in the result.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.APS.Common;
using CYVIVO.APS.Common.MrpDatas;
using CYVIVO.APS.Common.Expressions;
using CYVIVO.Services;
using CYVIVO.APS.MRP.DemandAnalysis.Base;
using CYVIVO.APS.MRP.DemandAssignPrograms;

namespace CYVIVO.APS.MRP.DemandAnalysis.Impl
{
    /// <summary>
    /// 供应数据排序
    /// </summary>
    [Service(FallbackType = typeof(SupplyDataSorting), ServiceLifeStyle = ServiceLifeStyle.Singleton)]
    public class SupplyDataSorting : ExpressionSorting, IDataSorting
    {
        #region 命令执行

        /// <summary>
        /// 获取排序数据
        /// </summary>
        /// <param name="sourceData"></param>
        /// <param name="sortList"></param>
        /// <returns></returns>
        public List<BaseData> GetSortedData(List<BaseData> sourceData, List<AssignSort> sortList)
        {
            List<BaseData> resultList = new List<BaseData>();

            List<SupplyData> productList = sourceData.OfType<SupplyData>().ToList();   //转换为供应数据

            // With no sort rules, supply records keep their input order.
            if (sortList.Count > 0)
            {
                List<SeqCondition> conditionList = CreateOrderExp(sortList); //动态创建方法

                // An empty supply list skips the ordering call and the result stays empty.
                if (productList.Count > 0)
                    resultList.AddRange(productList.AsQueryable()
                    .OrderConditions<SupplyData>(conditionList)
                    .ToList());
            }
            else
            {
                resultList.AddRange(productList); //无排序规则，直接返回原始数据
            }

            return resultList;
        }

        #endregion
    }
}
