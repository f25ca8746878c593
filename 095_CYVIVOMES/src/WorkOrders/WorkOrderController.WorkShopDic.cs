/*
 * Maps work-order ids to workshop ids. Null or empty input returns an empty dictionary without a
 * query, duplicates are dropped first, and orders that are not found or have no workshop are
 * absent.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.MES.WorkOrders
{
    public partial class WorkOrderController
    {
        /// <summary>
        /// 工单Id → 车间Id 的字典（只含有车间的工单）
        /// </summary>
        /// <param name="woIds">工单Id集合</param>
        public virtual Dictionary<double, double> CreateWorkOrderWorkShopDic(List<double> woIds)
        {
            var ids = (woIds ?? new List<double>()).Distinct().ToList();
            if (ids.Count == 0) return new Dictionary<double, double>();
            return DB.Query<WorkOrder>().Where(p => ids.Contains(p.Id) && p.WorkShopId != null).ToList()
                .ToDictionary(p => p.Id, p => p.WorkShopId.Value);
        }
    }
}
