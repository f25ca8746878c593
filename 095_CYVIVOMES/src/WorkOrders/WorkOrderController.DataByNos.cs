/*
 * Loads work orders by number through GetWorkOrder and returns them as core WorkOrder objects;
 * null, blank or duplicate numbers are dropped there first.
 */
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.MES.WorkOrders
{
    public partial class WorkOrderController
    {
        /// <summary>
        /// 根据多个工单No获取工单数据（工单号、ERP来源键等基础字段）
        /// </summary>
        /// <param name="nos">工单号</param>
        public virtual List<CYVIVO.Core.WorkOrders.WorkOrder> GetWorkOrderDataByNos(List<string> nos)
        {
            return GetWorkOrder(nos).Cast<CYVIVO.Core.WorkOrders.WorkOrder>().ToList();
        }
    }
}
