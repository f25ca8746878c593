/*
 * Fetching this criteria calls WorkOrderController.GetWorkOrders(this), so its number, item code,
 * plan-date range and paging drive that query, which is restricted to incoming inspection for the
 * user's groups.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.WorkOrders
{
    /// <summary>
    /// 生产工单查询实体
    /// </summary>
    [Serializable]
    [QueryEntity]
    public class WorkOrderCriteria : CYVIVO.Core.WorkOrders.WorkOrderCriteria
    {
        /// <summary>
        /// 填充数据
        /// </summary>
        /// <returns>EntityList.</returns>
        protected override EntityList Fetch()
        {
            return Resolve<WorkOrderController>().GetWorkOrders(this);
        }
    }
}
