/*
 * Looks up work orders by number and returns, for each one found, the property values attached to
 * it with each value's definition id and name. It runs two queries, first the work orders and then
 * all their property values with definitions eager-loaded, and groups the values per order in
 * memory.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.MES.WorkOrders;

namespace CYVIVO.MES.WorkOrders
{
    /// <summary>
    /// 工单物料扩展属性查询：取工单与属性值关系上维护的属性
    /// </summary>
    public class WoItemPropertyController : DomainController, IWoItemProperty
    {
        /// <summary>
        /// 按工单号获取工单的物料扩展属性，每个找到的工单一条
        /// </summary>
        public virtual List<WoItemPropertyData> GetWoItemPropertyDatas(List<string> woNos)
        {
            var rst = new List<WoItemPropertyData>();
            if (woNos == null || woNos.Count == 0) return rst;
            // Duplicates are dropped first; e.g. ["A","A","B"] with only A in the table gives one
            // entry, for A, and unknown numbers are skipped without error.
            var nos = woNos.Distinct().ToList();
            var wos = Query<WorkOrder>().Where(p => nos.Contains(p.No)).ToList();
            if (wos.Count == 0) return rst;
            var woIds = wos.Select(p => p.Id).ToList();
            // Definition is eager-loaded in this one query because the loop reads
            // p.Definition?.Name for every value.
            var values = Query<WorkOrderPropertyValue>().Where(p => woIds.Contains(p.WorkOrderId))
                .ToList(null, new EagerLoadOptions().LoadWith(WorkOrderPropertyValue.DefinitionProperty));
            foreach (var wo in wos)
            {
                // Result order follows the queried work orders, not the input list; an order with
                // no values still gets an entry with an empty list.
                rst.Add(new WoItemPropertyData
                {
                    WorkOrderNo = wo.No,
                    ItemPropertyDatas = values.Where(p => p.WorkOrderId == wo.Id).Select(p => new ItemPropertyData
                    {
                        DefinitionId = p.DefinitionId,
                        DefinitionName = p.Definition?.Name,
                        DefinitionValue = p.Value
                    }).ToList()
                });
            }
            return rst;
        }
    }
}
