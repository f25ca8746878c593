/*
 * Builds planned critical-event schedules for a batch of process tech orders. The public entry
 * stores the orders, then creates a fresh id generator and a CriticalEventPool loaded with Plan
 * flows for the orders' distinct process tech types. The private steps read that shared state, so
 * they only work after loading. Each order that resolves to a flow gets that flow id written back
 * onto it. It also gets one EventSchedule per non-Producting flow node, linked to its successor
 * schedule.
 */
using CYVIVO.APS.Common.Tools;
using CYVIVO.APS.CriticalEvents;
using CYVIVO.APS.CriticalEvents.Enums;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.Domain;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.ProductionOrders
{
    public class GenerateCriticalEventHandle
    {

        protected CriticalEventPool CriticalEventPool { get;  set; }

        protected List<ProcessTechOrder> ProcessTechOrders { get; set; }

        protected QuickGenerateIdHelper GenerateIdHelper { get; set; }

        /// <summary>
        /// Each call replaces the stored orders and builds a new pool and QuickGenerateIdHelper
        /// instead of reusing those from an earlier call.
        /// </summary>
        public EntityList<EventSchedule> GenerateEventSchedule(List<ProcessTechOrder> processTechOrders)
        {
            ProcessTechOrders = processTechOrders;
            LoadCriticalEventRule();

            var list = GenerateEventSchedule();

            return list;
        }


        /// <summary>
        /// 加载关键事件规则
        /// </summary>
        private void LoadCriticalEventRule()
        {
            GenerateIdHelper = new QuickGenerateIdHelper();

            // Only distinct type ids are passed, so ten orders that share two types load rules for
            // two types.
            var processTechtypes = ProcessTechOrders.Select(p => p.ProcessTech.ProcessTechTypeId).Distinct().ToList();

            CriticalEventPool = new CriticalEventPool();
            CriticalEventPool.Load(processTechtypes, CriticalEventFlowType.Plan);
        }


        private EntityList<EventSchedule> GenerateEventSchedule()
        {
            var list = new EntityList<EventSchedule>();

            foreach (ProcessTechOrder processTechOrder in ProcessTechOrders)
            {
                var flowId = CriticalEventPool.GetCriticalEventFlow(processTechOrder);

                // A flow id of 0 means no flow matched, so the order adds no schedules and keeps
                // its CriticalEventFlowId unchanged.
                if (flowId == 0)
                    continue;

                // This changes the caller's order object, and the change stays visible after the
                // call returns.
                processTechOrder.CriticalEventFlowId = flowId;

                var flowNodes = CriticalEventPool.GetCriticalEventFlowNodes(flowId);

                var flowTechordetionSchedules = GetEventScheduleByProcessTechOrder(processTechOrder, flowNodes);

                list.AddRange(flowTechordetionSchedules);
            }
            return list;
        }

        private List<EventSchedule> GetEventScheduleByProcessTechOrder(ProcessTechOrder processTechOrder, List<CriticalEventFlowNode> criticalEventFlowNodes)
        {
            //临时保存的nextIdDict
            var nextIdDict = new Dictionary<double, double?>();
            var eventsDict = new Dictionary<double, EventSchedule>();
            foreach (var item in criticalEventFlowNodes)
            {
                // Producting nodes get no schedule and are left out of both dictionaries.
                if (item.CriticalNodeType == CriticalNodeType.Producting)
                {
                    continue;
                }

                var eventSchedule = new EventSchedule();
                eventSchedule.Id = GenerateIdHelper.GetNewId<EventSchedule>();
                eventSchedule.ProcessTechOrderId = processTechOrder.Id;
                eventSchedule.ProcessTechOrder = processTechOrder;
                eventSchedule.OffsetTime = item.OffsetTime;
                eventSchedule.CriticalNodeType = item.CriticalNodeType;
                // Value throws InvalidOperationException if a non-Producting node has no critical
                // event id, so every such node must carry one.
                eventSchedule.CriticalEventId = item.CriticalEventId.Value;
                eventSchedule.SerialNumber = item.No;
                eventSchedule.CriticalEventFlowNodeId = item.Id;

                // Both dictionaries are keyed by node id, and Add throws ArgumentException if the
                // nodes contain a duplicate id.
                eventsDict.Add(item.Id, eventSchedule);
                nextIdDict.Add(item.Id, item.NextEventFlowNodeId);
            }

            //根据节点关系填充事件推荐
            foreach (var item in nextIdDict)
            {
                var nextId = item.Value;
                // A link is made only when the successor id is positive and names a kept node. If
                // A points to a Producting node B, which points to C, A gets no next event rather
                // than C.
                if (nextId.HasValue && nextId.Value > 0)
                {
                    if (eventsDict.ContainsKey(nextId.Value))
                    {
                        eventsDict[item.Key].NextCriticalEventId = eventsDict[nextId.Value].Id;
                        eventsDict[item.Key].NextCriticalEvent = eventsDict[nextId.Value];
                    }
                }
            }


            var list = eventsDict.Select(x => x.Value).ToList();
            return list;
        }
    }
}
