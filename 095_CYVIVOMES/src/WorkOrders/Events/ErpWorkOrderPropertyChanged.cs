/*
 * Keeps a work order's dependent lists in step with changes to its properties. A ProductId change
 * clears the BOM lines, then rebuilds the property values and BOM lines from the product BOM. A
 * VersionId change rebuilds the routing processes and hands process BOM work to
 * WorkOrderController. GeneratePropertyValues saves at once, while the BOM, routing and process
 * BOM builders only fill lists on the work order. GenerateProcessBoms spreads BomList over the
 * routing processes.
 */
using System;
using System.ComponentModel;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.Tech.Routings;

namespace CYVIVO.MES.WorkOrders.Events
{
    /// <summary>
    /// 工单属性变更联动：产品变更生成工单属性值与工单物料，工艺路线版本变更生成工单工艺路线与工序物料
    /// </summary>
    public class ErpWorkOrderPropertyChanged : DomainController
    {
        /// <summary>
        /// 工单属性变更事件处理
        /// </summary>
        public virtual void WorkOrderOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a WorkOrder sender with event args is handled; anything else is ignored.
            var workOrder = sender as WorkOrder;
            if (workOrder == null || e == null) return;

            if (e.PropertyName == WorkOrder.ProductIdProperty.Name)
            {
                // The BOM list is cleared before the zero check, so clearing the product leaves
                // the work order with no BOM lines.
                workOrder.BomList.Clear();
                if (workOrder.ProductId == 0) return;
                // One product BOM feeds both the property values and the BOM lines; when none is
                // found, GenerateWorkOrderBoms returns early and the list stays empty.
                var productBom = Resolve<ItemController>().FindProductBom(workOrder.ProductId);
                GeneratePropertyValues(productBom, workOrder);
                GenerateWorkOrderBoms(productBom, workOrder);
            }
            else if (e.PropertyName == WorkOrder.VersionIdProperty.Name)
            {
                // A routing version change clears and rebuilds the routing processes, then
                // WorkOrderController derives the process BOMs from them.
                GenerateRoutingProcesss(workOrder, true, workOrder.RoutingProcessList);
                Resolve<WorkOrderController>().RoutingVersionChangedProcessBom(workOrder);
            }
        }

        /// <summary>
        /// 创建工单属性值：取产品物料的属性值，替换工单原有属性值
        /// </summary>
        public virtual EntityList<WorkOrderPropertyValue> GeneratePropertyValues(ProductBom productBom, WorkOrder workOrder)
        {
            var result = new EntityList<WorkOrderPropertyValue>();
            if (workOrder == null) return result;
            // Without a product BOM, the work order's own ProductId picks the item whose property
            // values are copied.
            var productId = productBom != null ? productBom.ProductId : workOrder.ProductId;
            var itemValues = Query<ItemPropertyValue>().Where(p => p.ItemId == productId).ToList();
            // A new work order gets its Id here so the values saved below can refer to it.
            if (workOrder.Id == 0) workOrder.GenerateId();
            var woId = workOrder.Id;
            var olds = Query<WorkOrderPropertyValue>().Where(p => p.WorkOrderId == woId).ToList();
            // Old values are marked for deletion and saved before the new ones, so the result
            // replaces them rather than adding to them.
            foreach (var old in olds) old.PersistenceStatus = PersistenceStatus.Delete;
            if (olds.Count > 0) RF.Save(olds);
            foreach (var v in itemValues)
            {
                result.Add(new WorkOrderPropertyValue { WorkOrderId = woId, DefinitionId = v.DefinitionId, Value = v.Value });
            }
            // Unlike the BOM and routing builders, this saves straight away instead of only
            // filling a list on the work order.
            if (result.Count > 0) RF.Save(result);
            return result;
        }

        /// <summary>
        /// 创建工单物料：按产品BOM明细生成，单机定额 = 明细用量 / BOM基本数量
        /// </summary>
        public virtual EntityList<WorkOrderBom> GenerateWorkOrderBoms(ProductBom productBom, WorkOrder workOrder)
        {
            // A missing BOM or work order returns the current list, or an empty one, unchanged.
            if (productBom == null || workOrder == null) return workOrder?.BomList ?? new EntityList<WorkOrderBom>();
            foreach (var detail in productBom.DetailList)
            {
                // Example: UnitQty 6 with BasicQty 2 gives SingleQty 3, and PlanQty 100 then gives
                // RequireQty 300; a BasicQty of 0 or less uses UnitQty as is.
                var singleQty = productBom.BasicQty > 0 ? detail.UnitQty / productBom.BasicQty : detail.UnitQty;
                var bom = new WorkOrderBom
                {
                    WorkOrder = workOrder,
                    ItemId = detail.ItemId,
                    SingleQty = singleQty,
                    RequireQty = singleQty * workOrder.PlanQty,
                    LossRate = detail.LossRate,
                };
                bom.GenerateId();
                foreach (var pv in detail.PropertyValueList)
                {
                    var value = new WorkOrderBomPropertyValue { Bom = bom, DefinitionId = pv.DefinitionId, Value = pv.Value };
                    value.GenerateId();
                    bom.PropertyValueList.Add(value);
                }
                // Lines are appended, not replaced; the property-changed handler clears BomList
                // first.
                workOrder.BomList.Add(bom);
            }
            return workOrder.BomList;
        }

        /// <summary>
        /// 创建工艺路线：按工单工艺路线版本的工序生成工单工艺路线工序（含工序收集步骤、不良现象）
        /// </summary>
        /// <param name="isClear">先清空原有工序</param>
        public virtual EntityList<WorkOrderRoutingProcess> GenerateRoutingProcesss(WorkOrder workOrder, bool isClear, EntityList<WorkOrderRoutingProcess> routingProcesses)
        {
            // Clearing comes before the null and version checks, so with isClear set, a work order
            // without a routing version ends up with an empty list.
            if (isClear) routingProcesses.Clear();
            if (workOrder == null || !workOrder.VersionId.HasValue) return routingProcesses;
            var versionId = workOrder.VersionId.Value;
            var rps = Query<RoutingProcess>().Where(p => p.VersionId == versionId).OrderBy(p => p.Index).ToList();
            foreach (var rp in rps)
            {
                // A process that cannot be loaded still yields an entry with only its ids and
                // Index. Name, segment, type, collect steps and defects are copied only when the
                // process is found.
                var process = GetById<CYVIVO.Tech.Processs.Process>(rp.ProcessId);
                var wrp = new WorkOrderRoutingProcess
                {
                    WorkOrder = workOrder,
                    ProcessId = rp.ProcessId,
                    RoutingProcessId = rp.Id,
                    Index = rp.Index,
                };
                wrp.GenerateId();
                if (process != null)
                {
                    wrp.Name = process.Name;
                    wrp.SegmentId = process.SegmentId;
                    if (process.Type.HasValue) wrp.ProcessType = process.Type.Value;
                    foreach (var step in process.CollectStepList)
                        wrp.CollectStepList.Add(new WorkOrderRoutingProcessCollectStep { Process = wrp, Step = step.Step, IsUnbound = step.IsUnbound });
                    foreach (var defect in process.DefectList)
                        wrp.DefectList.Add(new WorkOrderRoutingProcessDefect { Process = wrp, DefectId = defect.DefectId });
                }
                routingProcesses.Add(wrp);
            }
            return routingProcesses;
        }

        /// <summary>
        /// 将工单Bom关联工艺路线：物料配置在某工序(工序物料配置)时挂到该工序，否则挂到第一道工序
        /// </summary>
        public virtual EntityList<WorkOrderProcessBom> GenerateProcessBoms(WorkOrder workOrder)
        {
            workOrder.ProcessBomList.Clear();
            // Only entries with a process are used, in Index order, so processes[0] is the first
            // real process.
            var processes = workOrder.RoutingProcessList.Where(p => p.ProcessId.HasValue).OrderBy(p => p.Index).ToList();
            if (processes.Count == 0) return workOrder.ProcessBomList;
            // One database time stamps the create and update dates of every line.
            var now = RF.Find<WorkOrderProcessBom>().GetDbTime();
            // Each process keeps its own Seq counter, starting at 1.
            var seqs = processes.ToDictionary(p => p, p => 1);
            foreach (var bom in workOrder.BomList)
            {
                // Example: with processes P1 and P2 where P2's BomConfigList lists item X, X goes
                // to P2 with Seq 1 and an unlisted item goes to P1.
                var rProcess = processes.FirstOrDefault(p => p.BomConfigList.Any(b => b.ItemId == bom.ItemId)) ?? processes[0];
                // Item may be null, in which case Unit and ItemUnitName stay null.
                var item = bom.Item;
                var pb = new WorkOrderProcessBom
                {
                    WorkOrder = workOrder,
                    RoutingProcess = rProcess,
                    ProcessId = rProcess.ProcessId,
                    Item = item,
                    Unit = item?.Unit,
                    ItemUnitName = item?.Unit?.Name,
                    SingleQty = bom.SingleQty,
                    Seq = seqs[rProcess]++,
                    CreateDate = now,
                    UpdateDate = now,
                };
                pb.GenerateId();
                foreach (var v in bom.PropertyValueList)
                {
                    var pv = new WorkOrderProcessBomPropertyValue { Value = v.Value, DefinitionId = v.DefinitionId, ProcessBom = pb };
                    pv.GenerateId();
                    pb.PropertyValueList.Add(pv);
                }
                workOrder.ProcessBomList.Add(pb);
            }
            return workOrder.ProcessBomList;
        }
    }
}
