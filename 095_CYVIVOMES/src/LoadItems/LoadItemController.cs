/*
 * Manages material loaded at a work station for a work order, and the key-part unbind logs.
 * Unloading takes a quantity off a LoadItem's remaining Qty and writes an UnloadItem. Reloading
 * sends a normal good unload's Qty back to a matching LoadItem and marks the unload as reloaded,
 * so each unload can be reloaded only once. GetLoadItemViewModelList pairs the work order's BOM
 * lines with the LoadItem rows that GetLoadItemRecordList returns. Every write saves its two
 * entities inside one "MES" transaction scope and calls Complete only after both saves return.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.MES.LoadItems.ViewModels;
using CYVIVO.MES.UnBindLogs;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Packages.ItemLabels;

namespace CYVIVO.MES.LoadItems
{
    /// <summary>
    /// 上料控制器：上料信息与记录，扣料记录与关键件解绑、补料绑定
    /// </summary>
    public class LoadItemController : DomainController
    {
        /// <summary>
        /// SN 的关键件解绑记录；onlyUnbind 为 true 时只取还未绑定补料的记录
        /// </summary>
        public virtual EntityList<UnBindLog> GetUnBindLogBySn(string sn, bool onlyUnbind)
        {
            // The serial number must match exactly; with onlyUnbind false, logs in every state are
            // returned.
            var query = Query<UnBindLog>().Where(p => p.SN == sn);
            if (onlyUnbind) query = query.Where(p => p.UnbindState == UnbindState.Unbind);
            return query.ToList(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 工单下的扣料记录（关键件清单），已解绑的标签除外
        /// </summary>
        public virtual EntityList<LoadItemLog> GetLoadItemLogByWorkOrderId(double workOrderId, List<string> unBindLabels)
        {
            // All logs of the work order are loaded first, and the label exclusion below runs in
            // memory on the loaded list.
            var logs = Query<LoadItemLog>().Where(p => p.WorkOrderId == workOrderId).ToList(new EagerLoadOptions().LoadWithViewProperty());
            // A null unBindLabels keeps every log; otherwise each log whose SourceCode is in the
            // list is dropped, e.g. labels [A] remove the log sourced from A and keep the rest.
            return logs.Where(p => unBindLabels == null || !unBindLabels.Contains(p.SourceCode)).AsEntityList();
        }

        /// <summary>
        /// 物料标签绑定补料：解绑记录加上本次绑定数量（补足时置为已绑定），标签剩余 oldBindingQty、状态为 status
        /// </summary>
        public virtual void BindingKeyItem(ItemLabel label, UnBindLogViewModel unBindLog, LabelStatus status, decimal oldBindingQty, decimal newBindingQty, bool isBinding)
        {
            // Both entities are fetched again by id, so the passed label and view model only
            // supply ids, and only the fields set here change on the stored rows.
            var log = RF.GetById<UnBindLog>(unBindLog.UnBindLogId);
            // The bound quantity accumulates, e.g. BindingQty 2 bound again with 3 becomes 5; the
            // state moves to Binding only when the caller passes isBinding, otherwise it keeps its
            // current value.
            log.BindingQty += newBindingQty;
            if (isBinding) log.UnbindState = UnbindState.Binding;
            var itemLabel = RF.GetById<ItemLabel>(label.Id);
            // The label's remaining quantity is overwritten with oldBindingQty rather than reduced
            // here, so the caller must pass the already computed remainder.
            itemLabel.RemainQty = oldBindingQty;
            itemLabel.LabelStatus = status;
            // Complete is reached only after both saves return, so an exception from either save
            // leaves the scope uncompleted.
            using (var tran = CYVIVO.Data.DbAccesserFactory.TransactionScope("MES"))
            {
                RF.Save(log);
                RF.Save(itemLabel);
                tran.Complete();
            }
        }

        /// <summary>
        /// 正常下料：从上料记录的剩余数量中下料，记一条下料记录
        /// </summary>
        public virtual void UnloadItem(double loadItemId, decimal qty)
        {
            Unload(loadItemId, qty, false);
        }

        /// <summary>
        /// 不良下料：按各不良的数量合计下料，下料记录记为不良
        /// </summary>
        public virtual void UnloadItem(double loadItemId, List<CYVIVO.MES.WIP.DefectData> defects)
        {
            // The unload quantity is the sum of the defect quantities, e.g. defects of 2 and 3
            // unload 5; Sum on a null list throws ArgumentNullException.
            Unload(loadItemId, defects.Sum(p => p.Qty), true);
        }

        private void Unload(double loadItemId, decimal qty, bool isNg)
        {
            // A missing load record stops the unload before any quantity changes.
            var load = RF.GetById<LoadItem>(loadItemId) ?? throw new ValidationException("上料记录不存在".L10N());
            // Unloading exactly the remaining quantity is allowed and leaves Qty at 0, while
            // anything larger is rejected; e.g. remaining 10 and unload 3 leave 7.
            if (qty > load.Qty) throw new ValidationException("下料数量[{0}]大于剩余数量[{1}]".L10nFormat(qty, load.Qty));
            load.Qty -= qty;
            // The unload copies the load's resource, station, item, work order, process and
            // source, so ReloadItem can later find the load by station, item, work order and
            // source id; every new unload starts in state 正常.
            var unload = new UnloadItem
            {
                ResourceId = load.ResourceId, StationId = load.StationId, ItemId = load.ItemId, WorkOrderId = load.WorkOrderId, ProcessId = load.ProcessId,
                SourceType = load.SourceType, SourceCode = load.SourceCode, SourceId = load.SourceId, Qty = qty, IsNg = isNg, State = UnloadState.正常
            };
            using (var tran = CYVIVO.Data.DbAccesserFactory.TransactionScope("MES"))
            {
                RF.Save(load);
                RF.Save(unload);
                tran.Complete();
            }
        }

        /// <summary>
        /// 重新上料：正常状态的良品下料记录的数量回到同一来源的上料记录，下料记录置为重新上料
        /// </summary>
        public virtual void ReloadItem(double unloadItemId)
        {
            var unload = RF.GetById<UnloadItem>(unloadItemId) ?? throw new ValidationException("下料记录不存在".L10N());
            // Defect unloads and unloads already reloaded are refused; reloading sets the state to
            // ReloadItem, so this check blocks a second reload of the same row.
            if (unload.IsNg || unload.State != UnloadState.正常) throw new ValidationException("只有正常状态的良品下料才能重新上料".L10N());
            // The load is found by station, item, work order and source id only, with resource and
            // process not compared; when several rows match, the first one is used.
            var load = Query<LoadItem>().Where(p => p.StationId == unload.StationId && p.ItemId == unload.ItemId && p.WorkOrderId == unload.WorkOrderId && p.SourceId == unload.SourceId)
                .FirstOrDefault() ?? throw new ValidationException("上料记录不存在".L10N());
            // Example: an unload of 3 returned to a load holding 7 brings that load to 10.
            load.Qty += unload.Qty;
            unload.State = UnloadState.ReloadItem;
            using (var tran = CYVIVO.Data.DbAccesserFactory.TransactionScope("MES"))
            {
                RF.Save(load);
                RF.Save(unload);
                tran.Complete();
            }
        }

        /// <summary>
        /// 取工位在工单下的上料信息：工单 BOM 的每个物料（单位用量、需求数、是否序列号管理），
        /// 及本资源、工位、工序已上的数量与剩余数量
        /// </summary>
        public virtual EntityList<LoadItemViewModel> GetLoadItemViewModelList(double resourceId, double stationId, double processId, double workOrderId)
        {
            // Only BOM lines not flagged as deleted are read, and one view-model row is built for
            // each, in query order.
            var boms = Query<WorkOrderBom>().Where(p => p.WorkOrderId == workOrderId && p.IsDelete == false).ToList();
            // Resource, station and process are passed as values, so all three filters apply; item
            // is not filtered here, and the loads are split per BOM item below.
            var loads = GetLoadItemRecordList(workOrderId, resourceId, stationId, processId);
            var result = new EntityList<LoadItemViewModel>();
            foreach (var bom in boms)
            {
                // A BOM item with no loads gets LoadQty, Qty and RemindQty of 0, since Sum over an
                // empty list is 0.
                var itemLoads = loads.Where(l => l.ItemId == bom.ItemId).ToList();
                // Stock data is resolved from the service container once per BOM line; when it
                // returns null, IsSnManage falls back to false.
                var stock = AppRuntime.Service.Resolve<IItemStockData>().GetItemStockDataModel(bom.ItemId);
                // LoadQty sums what was loaded, while Qty and RemindQty both take the same sum of
                // the loads' current remaining Qty, e.g. loads with Qty 4 and 6 give 10 for both.
                result.Add(new LoadItemViewModel
                {
                    WorkOrderId = workOrderId,
                    ItemId = bom.ItemId,
                    ItemCode = bom.Item?.Code,
                    ItemName = bom.Item?.Name,
                    ItemSpecificationModel = bom.Item?.SpecificationModel,
                    UnitUsage = bom.SingleQty,
                    RequireQty = bom.RequireQty,
                    LoadQty = itemLoads.Sum(l => l.LoadQty),
                    Qty = itemLoads.Sum(l => l.Qty),
                    RemindQty = itemLoads.Sum(l => l.Qty),
                    IsSnManage = stock?.IsSnManage ?? false,
                });
            }
            return result;
        }

        /// <summary>
        /// 取工单在资源、工位、工序的上料记录；工位、工序、物料为空时不按它筛选
        /// </summary>
        public virtual EntityList<LoadItem> GetLoadItemRecordList(double workOrderId, double? resourceId, double? stationId, double? processId, double? itemId = null)
        {
            // The work order filter always applies; each nullable argument adds its filter only
            // when it has a value, so passing null for resourceId widens the query to every
            // resource.
            var query = Query<LoadItem>().Where(p => p.WorkOrderId == workOrderId);
            if (resourceId != null) query = query.Where(p => p.ResourceId == resourceId.Value);
            if (stationId != null) query = query.Where(p => p.StationId == stationId.Value);
            if (processId != null) query = query.Where(p => p.ProcessId == processId);
            if (itemId != null) query = query.Where(p => p.ItemId == itemId.Value);
            return query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
