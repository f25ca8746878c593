/*
 * Confirms a submitted move task and applies it to stock. SubmitInvMoveTask checks the target
 * location, LPN, task owner, chosen stock, serial labels and quantity limits. Inside one "WMS"
 * transaction, HandleMoveInvTaskData rewrites the bill detail, splitting off a remainder line with
 * new tasks when less is moved, and rebalances allocations before the detail is executed. Tasks
 * created in that transaction are gathered in the thread-static _pendingAllotTasks.
 * RunPendingAllotRules drains them after commit and runs their allocation rules in the background.
 * The remaining methods validate a move location and check or relocate item labels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Api;
using CYVIVO.Warehouses;
using CYVIVO.Domain;
using CYVIVO.EventMessages.WMS.Inv;
using CYVIVO.Resources.Employees;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.INV.Interfaces.Datas;
using CYVIVO.WMS.INV.Move;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Services;
using CYVIVO.Threading;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Task;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Inventory.Piles;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Inventory.TransactionProcessing;

namespace CYVIVO.WMS.INV.Interfaces
{
    /// <summary>
    /// 移库移位相关API
    /// </summary>
    public partial class InvMoveController : DomainController, IInvMove
    {
        /// <summary>
        /// Per-thread list of tasks created while a submission's transaction is open; null means
        /// none. Because it is ThreadStatic, requests running on different threads never share it.
        /// </summary>
        [ThreadStatic]
        private static EntityList<TaskManagement> _pendingAllotTasks;

        /// <summary>
        /// 验证：任务详情传递的条码计数器的数据准确性
        /// </summary>
        /// <param name="data">任务详情</param>
        /// <exception cref="ValidationException"></exception>
        private void ValidateMoveTaskLabels(SubmitMoveTaskData data)
        {
            // The checks run in order and stop at the first failure: lowest-level labels, then
            // scanned labels, then serial states, then package assignments.
            PackingLabelExService packingLabelExService = Service.Resolve<PackingLabelExService>();
            //获取最下级
            List<LabelBaseData> labelBaseDatas = packingLabelExService.GetLabelBaseDatas(data.BarcodeList.ToList(), true);
            if (labelBaseDatas.Any(p => p.IsScrapped))
                throw new ValidationException("最下级条码存在已报废数据".L10N());
            // The lowest-level label quantities must add up to the move quantity, e.g. labels of
            // 10, 10 and 10 pass for a quantity of 30 but fail for 25.
            if (labelBaseDatas.Sum(p => p.Qty) != data.Qty)
                throw new ValidationException("最下级条码的汇总数量:[{0}]不等于移动数量:[{1}]".L10nFormat(labelBaseDatas.Sum(p => p.Qty), data.Qty));
            // The number of label records returned must equal the number of submitted barcodes.
            if (labelBaseDatas.Count != data.BarcodeList.Count)
                throw new ValidationException("最下级条码清单不等于前端提交的最下级条码清单".L10N());
            // Scanned numbers are de-duplicated first; any scanned label that still has a parent
            // package rejects the submission.
            int scanNoListExitHasPackageCount = packingLabelExService.CheckHasPackageNoCount(data.ScanNoList.Distinct().ToList());
            if (scanNoListExitHasPackageCount > 0)
                throw new ValidationException("扫描的条码存在上级条码".L10N());
            List<LabelSnBaseData> labelSnBaseDatas = Service.Resolve<PackingLabelSnService>().GetLabelSnBaseDatas(data.BarcodeList.ToList());
            // Fails only when no serial rows are found at all; when rows exist, every one must be
            // InStorage.
            if (!labelSnBaseDatas.Any())
                throw new ValidationException("最下级条码不存在序列号状态表".L10N());
            if (labelSnBaseDatas.Any(p => p.SNState != SNState.InStorage))
                throw new ValidationException("最下级条码存在不是入库状态的序列号".L10N());
            // A scanned label that already has a packing assignment row cannot be moved.
            EntityList<PackingLabelAssign> packingLabelAssignList = Service.Resolve<PackingLabelAssignController>().GetPackingLabelAssigns(data.ScanNoList.Distinct().ToList());
            if (packingLabelAssignList.Any())
                throw new ValidationException("扫描的条码存在包装分配表".L10N());
        }


        [ApiService("按任务移动：确认任务")]
        public virtual void SubmitInvMoveTask([ApiParameter("确认任务信息")] SubmitMoveTaskData data)
        {
            if (data == null)
                throw new ValidationException("提交信息为空".L10N());
            // 1. 校验目标库位
            var warehouseController = Service.Resolve<WarehouseController>();
            warehouseController.ValidateTargetLocationNotNull(data.ToLocCode);
            //校验目标LPN
            var pileController = Service.Resolve<PileController>();
            pileController.ValidatePileData(data.ToLpn);

            // 2.取值：任务、库存明细、货品、实体库位、库存明细库存
            TaskManagement task = RF.GetById<TaskManagement>(data.TaskId, new EagerLoadOptions().LoadWithViewProperty());
            if (task == null)
                throw new ValidationException("任务不存在".L10N());
            // Only the user who claimed the task may confirm it, and only while it is InProgress.
            if (!(task.State == TaskState.InProgress && task.GetById == AppRuntime.IdentityId))
                throw new ValidationException("任务的状态不是执行中或任务领取人不是当前操作用户");
            LotLpnOnhand lotLpnOnhand = RF.GetById<LotLpnOnhand>(data.LotLpnOnhandId, new EagerLoadOptions().LoadWithViewProperty());
            if (lotLpnOnhand == null)
                throw new ValidationException("前端未将库存传递到后端".L10N());
            InventoryMoveController inventoryMoveController = Service.Resolve<InventoryMoveController>();
            PackingLabelSnService packingLabelSnService = Service.Resolve<PackingLabelSnService>();
            ItemStockData itemStockData = Service.Resolve<ItemExtController>().GetItemStockData(lotLpnOnhand.ItemId);
            // The dictionary is created empty here, so the lookup below always runs once. Its
            // entry is read later to pass the location id into the transaction.
            Dictionary<string, StorageLocation> effectiveLocationDirs = new Dictionary<string, StorageLocation>();
            if (!effectiveLocationDirs.ContainsKey(data.ToLocCode))
            {
                // The target is resolved within the task's source warehouse, so a code from
                // another warehouse fails the check on the next line.
                StorageLocation effLoc = warehouseController.GetEffectiveLocation(task.FromWarehouseId.Value, data.ToLocCode, true);
                warehouseController.ValidateTargetLocationNotNull(effLoc, data.ToLocCode);
                effectiveLocationDirs.Add(data.ToLocCode, effLoc);
            }
            bool isPcHasSn = false;
            // Extra serial checks apply only to serial-numbered items whose serial model is
            // AutoGenerate; a null itemStockData skips them.
            if (itemStockData != null && itemStockData.IsSerialNumber.HasValue && itemStockData.IsSerialNumber.Value && itemStockData.SerialModel == SerialModel.AutoGenerate)
            {
                // When both scanned and lowest-level barcodes are submitted, the labels are
                // checked. Otherwise the serial records already stored on the bill detail must
                // back the move.
                if (data.ScanNoList.Any() && data.BarcodeList.Any())
                {
                    ValidateMoveTaskLabels(data);
                }
                else
                {
                    EntityList<InventoryMoveSn> invMoveSnList = inventoryMoveController.GetInventoryMoveDtlSns(task.BillDtlId);
                    // The stored serial quantities must total the move quantity.
                    if (invMoveSnList.Sum(p => p.Qty) != data.Qty)
                        throw new ValidationException("序列号的数量汇总:[{0}]不等于移动数量:[{1}]".L10nFormat(invMoveSnList.Sum(p => p.Qty), data.Qty));
                    List<string> invSns = invMoveSnList.Select(p => p.SN).Distinct().ToList();
                    // The highest-level packages holding those serials must carry the same total,
                    // so no package is moved only in part.
                    List<LabelBaseData> highLabelBaseDatas = Service.Resolve<PackingLabelExService>().GetHighestLabelBaseDatas(invSns);
                    if (highLabelBaseDatas.Sum(p => p.Qty) != invMoveSnList.Sum(p => p.Qty))
                        throw new ValidationException("序列号的数量汇总:[{0}]不等于对应的最高上级包装的数量:[{1}]".L10nFormat(invMoveSnList.Sum(p => p.Qty), highLabelBaseDatas.Sum(p => p.Qty)));
                    List<LabelSnLocationData> labelSnLocationDatas = packingLabelSnService.GetLabelSnLocationDatas(invSns);
                    // Every serial must sit on exactly the submitted stock: same lot, warehouse,
                    // state, storer, project, task number, location and LPN.
                    if (labelSnLocationDatas.Any(p =>
                        p.Lot != lotLpnOnhand.LotCode || p.WarehouseId != lotLpnOnhand.WarehouseId || p.OnhandState != lotLpnOnhand.State ||
                        p.StorerCode != lotLpnOnhand.StorerCode || p.ProjectNo != lotLpnOnhand.ProjectNo || p.TaskNo != lotLpnOnhand.TaskNo ||
                        p.StorageLocationId != lotLpnOnhand.StorageLocationId || p.Lpn != lotLpnOnhand.Lpn
                        ))
                        throw new ValidationException("导入序列号的批次、仓库、库存状态、货主、项目、任务、库位、LPN和来源库存不一致".L10N());
                    // Marks that the serials come from the bill, so HandleMoveInvTaskData skips
                    // creating serials from barcodes.
                    isPcHasSn = true;
                }
            }

            // 3. 取值：原单据对象
            EagerLoadOptions eagerLoadOptions = new EagerLoadOptions();
            // Item, lot and target location are loaded with the details because a split line
            // copies Item and Lot into the new task data.
            eagerLoadOptions.LoadWith(InventoryMove.InventoryMoveDetailListProperty);
            eagerLoadOptions.LoadWith(InventoryMoveDetail.ItemProperty);
            eagerLoadOptions.LoadWith(InventoryMoveDetail.LotProperty);
            eagerLoadOptions.LoadWith(InventoryMoveDetail.TargetLocationProperty);
            InventoryMove invMove = RF.GetById<InventoryMove>(task.BillId, eagerLoadOptions);
            // The task points to exactly one line of its bill via BillDtlId.
            InventoryMoveDetail dtl = invMove.InventoryMoveDetailList.FirstOrDefault(p => p.Id == task.BillDtlId);
            // With different stock, nothing is allocated there yet, so the whole quantity must fit
            // its available quantity. With the same stock, task.Qty is already allocated and only
            // the excess is checked. For example, task 10 and quantity 14 need 4 available; a
            // quantity below the task gives a negative excess and always passes.
            if (data.LotLpnOnhandId != dtl.LotLpnOnhandId)
            {
                //更换库存情况下：线圈数量不能大于来源库存可用数
                if (data.Qty > lotLpnOnhand.AvailableQty)
                    throw new ValidationException("移动数量:[{0}]大于来源库存的可用数:[{1}]".L10nFormat(data.Qty, lotLpnOnhand.AvailableQty));
            }
            else
            {
                //没有更换库存：线圈数量 - 任务数 不能大于库存可用数
                if (data.Qty - task.Qty > lotLpnOnhand.AvailableQty)
                    throw new ValidationException("移动数量 - 任务数:[{0}]大于来源库存的可用数:[{1}]".L10nFormat(data.Qty - task.Qty, lotLpnOnhand.AvailableQty));
            }
            // 5. 执行事务
            _pendingAllotTasks = null;
            // The pending list is cleared just before, so tasks left by an earlier failed call on
            // this thread are not run. Without Complete, for example after an exception, every
            // change in the scope rolls back.
            using (SingleTransactionScope ctx = DbAccesserFactory.TransactionScope("WMS"))
            {
                // The detail must be rewritten and saved before ExecuteInventoryMoveDetail moves
                // stock for that single line.
                HandleMoveInvTaskData(data, task, invMove, dtl, lotLpnOnhand, itemStockData, effectiveLocationDirs[data.ToLocCode].Id, isPcHasSn);
                inventoryMoveController.ExecuteInventoryMoveDetail(new List<InventoryMoveDetail> { dtl });
                ctx.Complete();
            }
            // Runs only after the scope is disposed, so allocation rules never run inside the
            // transaction or after a rollback.
            RunPendingAllotRules();
        }

        /// <summary>
        /// Runs, in the background, the allocation rules of the tasks that HandleMoveInvTaskData
        /// created; called after the caller's transaction has committed.
        /// </summary>
        private void RunPendingAllotRules()
        {
            // The field is read, then cleared, so each batch runs once.
            EntityList<TaskManagement> allotTasks = _pendingAllotTasks;
            _pendingAllotTasks = null;
            if (allotTasks != null)
            {
                // The lambda captures the local list because the field is ThreadStatic; read on
                // the background thread, it would hold that thread's own value.
                AsyncHelper.InvokeSafe((Action)(() =>
                {
                    Service.Resolve<TaskController>().ExecuteTaskAllotRule(allotTasks);
                }), null);
            }
        }

        /// <summary>
        /// Applies the submission to the bill detail in this order: split off any remainder,
        /// rebalance allocation, set quantity and target, update serials, save, post allocation
        /// transactions. newInvSns, when given, moves those serial records to the split line;
        /// SubmitInvMoveTask does not pass it.
        /// </summary>
        private void HandleMoveInvTaskData(SubmitMoveTaskData data, TaskManagement task, InventoryMove invMove, InventoryMoveDetail dtl, LotLpnOnhand lotLpnhand, ItemStockData itemStockData, double toLocId, bool isPcHasSn, EntityList<InventoryMoveSn> newInvSns = null)
        {
            InventoryMoveController inventoryMoveController = Service.Resolve<InventoryMoveController>();
            PackingLabelSnService packingLabelSnService = Service.Resolve<PackingLabelSnService>();
            TaskController taskController = Service.Resolve<TaskController>();
            InvTransactionController invTransactionController = Service.Resolve<InvTransactionController>();
            // Captured before dtl.Qty is overwritten, because the allocation steps below need the
            // old quantity.
            decimal oldQty = dtl.Qty;//旧线圈
            //1. 线圈数量 < 任务数 ：拆分单据行数据
            if (data.Qty < task.Qty)
            {
                InventoryMoveDetail newInvDtl = new InventoryMoveDetail();
                newInvDtl.Clone(dtl);
                // A fresh id keeps the clone from saving over the original row.
                newInvDtl.GenerateId();
                // The next line number is the highest numeric LineNo plus one, e.g. "1", "2", "5"
                // give "6", and an empty list gives "1". A non-numeric LineNo makes int.Parse
                // throw.
                int lineNo = invMove.InventoryMoveDetailList.Count == 0 ? 0 : invMove.InventoryMoveDetailList.Max(p => int.Parse(p.LineNo));
                newInvDtl.LineNo = (lineNo + 1).ToString();
                newInvDtl.Qty = dtl.Qty - data.Qty;
                newInvDtl.InventoryMoveId = invMove.Id;
                invMove.InventoryMoveDetailList.Add(newInvDtl);
                RepositoryFactory.Save(newInvDtl);
                if (newInvSns != null && newInvSns.Any())
                {
                    newInvSns.ForEach(p => p.InventoryMoveDetailId = newInvDtl.Id);
                    RepositoryFactory.Save(newInvSns);
                }
                //构建分配任务的参数
                Dictionary<double, StockTrans> StockTransList = new Dictionary<double, StockTrans>();
                // Describes the remainder's move from its source to its target, keyed by the new
                // line id; a null TargetLocationId throws on .Value.
                StockTrans st = new StockTrans
                {
                    FromLpn = newInvDtl.SourceLpn,
                    FromLocationId = newInvDtl.SourceLocationId,
                    FromOnhandState = newInvDtl.OnhandState,
                    ToLpn = newInvDtl.TargetLpn,
                    ToLocationId = newInvDtl.TargetLocationId.Value,
                    ToOnhandState = newInvDtl.OnhandState,
                    Qty = newInvDtl.Qty,
                };
                StockTransList.Add(newInvDtl.Id, st);
                TaskCollectData taskCollectData = inventoryMoveController.CreateTransactionData(invMove, newInvDtl);
                taskCollectData.operationType = OperationType.Kpl;
                taskCollectData.StockTransList = StockTransList;
                taskCollectData.Item = newInvDtl.Item;
                taskCollectData.Lot = newInvDtl.Lot;
                taskCollectData.ItemExtProp = newInvDtl.ItemExtProp;
                taskCollectData.ItemExtPropName = newInvDtl.ItemExtPropName;
                //1.2创建新任务
                EntityList<TaskManagement> tasks = taskController.CreateTask(taskCollectData);
                // Allocation rules for the new tasks run in the background after the surrounding
                // transaction commits, and do not run inside it.
                (_pendingAllotTasks ??= new EntityList<TaskManagement>()).AddRange(tasks);
            }

            //2. 用户改变了库存
            List<InvCollectData> invCollectDatas = new List<InvCollectData>();
            string empCode = Service.Resolve<EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
            // Switching to another positive stock id first closes the old allocation with -oldQty.
            // That record is built before the source fields below are overwritten, so it still
            // refers to the old stock. The detail then takes the new stock's attributes and
            // allocates the full quantity on it.
            if (dtl.LotLpnOnhandId != data.LotLpnOnhandId && data.LotLpnOnhandId > 0)
            {
                //2.1强制关闭旧库存分配
                invCollectDatas.Add(AddAllotInvCollectData(invMove, dtl, -oldQty, TransactionType.强制关闭分配, empCode));
                //2.2 更新单据的库存
                dtl.LotLpnOnhandId = data.LotLpnOnhandId;
                dtl.LotLpnOnhand = lotLpnhand;
                dtl.SourceLpn = lotLpnhand.Lpn;
                dtl.SourceLocationId = lotLpnhand.StorageLocationId;
                dtl.OnhandState = lotLpnhand.State;
                dtl.LotId = lotLpnhand.LotId;
                dtl.Lot = lotLpnhand.Lot;
                dtl.ItemExtProp = lotLpnhand.ItemExtProp;
                dtl.ItemExtPropName = lotLpnhand.ItemExtPropName;
                dtl.StorerCode = lotLpnhand.StorerCode;
                dtl.ProjectNo = lotLpnhand.ProjectNo;
                dtl.TaskNo = lotLpnhand.TaskNo;
                dtl.Qty = data.Qty;
                //2.3 用新库存进行库存分配
                invCollectDatas.Add(AddAllotInvCollectData(invMove, dtl, dtl.Qty, TransactionType.分配, empCode));

            }
            else if (dtl.LotLpnOnhandId == data.LotLpnOnhandId && data.Qty > oldQty)
            {
                // Same stock with a larger quantity allocates only the difference, e.g. old 10 and
                // new 14 post 4. A smaller or equal quantity changes no allocation here.
                invCollectDatas.Add(AddAllotInvCollectData(invMove, dtl, data.Qty - oldQty, TransactionType.扣减分配, empCode));
            }

            // Applied in every case, after the allocation records that needed the old values.
            dtl.Qty = data.Qty;
            dtl.TargetLocationId = toLocId;
            dtl.TargetLpn = data.ToLpn;
            // Keeps any entry in the loaded list with this id in step with dtl, so saving invMove
            // writes the same quantity.
            invMove.InventoryMoveDetailList.Where(p => p.Id == dtl.Id).ForEach(p => p.Qty = dtl.Qty);

            // Serials are created from barcodes only for serial items with barcodes submitted and
            // only when they did not come from the bill.
            if (itemStockData != null && itemStockData.IsSerialNumber.HasValue && itemStockData.IsSerialNumber.Value && data.BarcodeList.Any() && !isPcHasSn)
            {
                if (itemStockData.SerialModel == SerialModel.AutoGenerate)
                {
                    List<LabelBaseDataExt> serialNumbers = CreateSn(data.BarcodeList, invMove, dtl);
                    // The created serials move to the TransferCar state.
                    packingLabelSnService.UpdatePackingLabelSns(serialNumbers.Select(p => p.Id).ToList(), SNState.TransferCar, null, null, null, false);
                }
            }
            RepositoryFactory.Save(dtl);
            RepositoryFactory.Save(invMove);
            // Posted last, after both saves. The list may be empty when neither stock nor quantity
            // raised an allocation change.
            invTransactionController.AllotInvTransaction(invCollectDatas);
        }


        /// <summary>
        /// Builds one allocation record for a detail. From and To are both the detail's current
        /// source, so it changes allocation on that stock without moving it. The sign of qty and
        /// the type give the direction. It reads the detail's fields at call time.
        /// </summary>
        private InvCollectData AddAllotInvCollectData(InventoryMove invMove, InventoryMoveDetail invdtl, decimal qty, TransactionType type, string empCode)
        {
            InvCollectData invCollectData = new InvCollectData();
            StockTrans st = new StockTrans
            {
                FromLpn = invdtl.SourceLpn,
                FromLocationId = invdtl.SourceLocationId,
                FromOnhandState = invdtl.OnhandState,
                ToLpn = invdtl.SourceLpn,
                ToLocationId = invdtl.SourceLocationId,
                ToOnhandState = invdtl.OnhandState,
                Qty = qty
            };
            BaseTransactionData baseTransactionData = new BaseTransactionData
            {
                StorerCode = invdtl.StorerCode,
                BillNo = invMove.No,
                BillId = invMove.Id,
                BillDetailNo = invdtl.LineNo,
                BillDetailId = invdtl.Id,
                ProjectNo = invdtl.ProjectNo,
                TaskNo = invdtl.TaskNo,
                OrderType = invMove.OrderType,
                TransactionId = invMove.TransactionId,
                TransactionType = type,
                EmployeeNo = empCode,
                TaskLevel = invMove.TaskLevel
            };
            invCollectData.baseTransactionData = baseTransactionData;
            invCollectData.ItemExtProp = invdtl.ItemExtProp;
            invCollectData.ItemExtPropName = invdtl.ItemExtPropName;
            invCollectData.item = invdtl.Item;
            invCollectData.lot = invdtl.Lot;
            invCollectData.stockTrans = st;
            // State validation is turned off for these allocation records.
            invCollectData.isValidateState = false;
            return invCollectData;
        }



        #region 移位录入：验证库位
        /// <summary>
        /// 移位验证库位的有效性
        /// </summary>
        /// <param name="warehouseId">仓库id</param>
        /// <param name="code">库位编码</param>
        /// <returns></returns>
        /// <exception cref="ValidationException"></exception>
        [ApiService("验证库位编码有效性")]
        public virtual StorageLocation CheckInvMoveLoctaion([ApiParameter("仓库Id")] double warehouseId, [ApiParameter("库位编码")] string code, [ApiParameter("检查立库")] bool CheckLiku)
        {
            // Checks run in order: the location exists, is not frozen, is not disabled, allows
            // manual putaway when CheckLiku is set, and is physical when the same-ERP setting is
            // on.
            StorageLocation location = Service.Resolve<WarehouseController>().GetStorageLocation(warehouseId, code);
            if (location == null)
                throw new ValidationException("当前仓库不存在库位:[{0}]，请输入有效库位".L10nFormat(code));
            if (location.IsFrozen)
                throw new ValidationException("库位:[{0}]已冻结，请输入有效库位".L10nFormat(code));
            if (location.State == CYVIVO.Domain.State.Disabled)
                throw new ValidationException("库位:[{0}]已禁用，请输入有效库位".L10nFormat(code));
            if (CheckLiku)
            {
                if (!location.IsAllowManualGrounding)
                {
                    throw new ValidationException("库位:[{0}]所在的库区不允许人工上架，此模块只允许扫描可允许人工上架的库位，请输入有效库位".L10nFormat(code));
                }
            }
            // The setting is read through the resolved IInvMove service, not through this
            // instance.
            if (Service.Resolve<IInvMove>().GetInvMoveIsSameErp())
                if (location.LibraryType != LibraryType.Physical)
                    throw new ValidationException("库位必须为实体库位！".L10N());
            return location;
        }
        #endregion


        public virtual void ValidationItemLabelQty(string no, decimal qty)
        {
            // Only an effective label is checked; an unknown or ineffective label passes without
            // error.
            ItemLabel itemLabel = this.Query<ItemLabel>().Where(p => p.Label == no && p.LabelStatus == LabelStatus.Effect).FirstOrDefault();

            // The whole remaining quantity must be moved, e.g. remaining 20 with qty 15 is
            // rejected until the label is split.
            if (itemLabel != null && itemLabel.RemainQty != qty)
            {
                throw new ValidationException("标签[{0}]数量与剩余数量不一致，请先拆分标签！".L10nFormat(no));
            }
        }

        public virtual void UpdateItemLabelLocation(List<string> noList, double storageLocationId)
        {
            // Labels are relocated only for locations IsLocationLinesideWH accepts; any other
            // location leaves them unchanged.
            if (IsLocationLinesideWH(storageLocationId))
            {
                // A single bulk update sets the location of every label in noList, without loading
                // the labels.
                DB.Update<ItemLabel>().Set(p => p.StorageLocationId, storageLocationId).Where(p => noList.Contains(p.Label)).Execute();
            }
        }           
    }    
}
