/*
 * Supports WCS pallet handling. It picks a put-away destination for a set of tasks and turns it
 * into an inbound instruct, releases the executing tasks on a pallet, and checks that a pallet's
 * stock, tasks and serial numbers agree. It also builds the stock transfer data used to move
 * inventory. Each movement is an InvCollectData that pairs a StockTrans (from/to location, LPN,
 * state, qty) with a BaseTransactionData. GetInvMoveCollectDatas only appends these to lists the
 * caller owns, while CheckTransactionLoc posts its own through InvTransactionController. Every
 * service is resolved from AppRuntime.Service inside each call, and the class keeps no state of
 * its own.
 */
using CYVIVO.CSM.Customers;
using CYVIVO.Core.Common;
using CYVIVO.Core.Enums;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Invertory.Strategy;
using CYVIVO.Resources.Employees;
using CYVIVO.Warehouses;
using CYVIVO.Warehouses.Stations;
using CYVIVO.WCS.Commom;
using CYVIVO.WCS.Commom.Datas;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.INV.Allocate;
using CYVIVO.WMS.INV.Move;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Strategy;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CYVIVO.WCS.ProcessInstructs
{
    /// <summary>
    /// CYVIVO WCS处理指令 ProcessCommonController
    /// </summary>
    public class ProcessCommonController : DomainController
    {
        /// <summary>
        /// 获取任务的目的储位
        /// </summary>
        /// <param name="tasks"></param>
        /// <param name="startAddr"></param>
        /// <param name="instructData"></param>
        /// <returns></returns>
        public virtual DataEntity GetTaskLoc(List<TaskManagement> tasks, string startAddr, InstructRequestData instructData = null)
        {
            // Only the first task's fields fill the strategy parameter; the other tasks only
            // affect IsSingleOnhand. CreateInInstruct returns before calling this with an empty
            // list.
            OnShelvesController onShelvesController = AppRuntime.Service.Resolve<OnShelvesController>();
            // True for zero or one task, false otherwise; for example, three tasks on one pallet
            // give false.
            bool isSingleOnhand = (tasks.Count <= 1);
            TaskManagement task = tasks.FirstOrDefault();
            // Reading task.OnhandState.Value requires the first task to carry an onhand state, or
            // a nullable-value exception is thrown.
            OnShelvesParam onshelveParam = new OnShelvesParam()
            {
                Warehouse = task.FromWarehouse,
                OrderType = task.OrderType,
                Transaction = task.Transaction,
                Shipper = AppRuntime.Service.Resolve<CustomerController>().GetCustomerFromCode(task.StorerCode),
                Item = task.Item,
                ItemExtProp = task.ItemExtProp,
                ProjectNo = task.ProjectNo,
                TaskNo = task.TaskNo,
                OnhandState = task.OnhandState.Value,
                FromLot = task.SuggestLot,
                Lpn = task.SuggestFromLpn,
                FromLocationId = task.SuggestFromLocId,
                Qty = task.Qty,
                IsLog = true,
                IsLockLoc = true,
                RouteFromAddr = startAddr,
                FromAddr = startAddr,
                BillNo = task.BillNo,
                IsSingleOnhand = isSingleOnhand
            };
            // For stock conversion (库存转换) orders the strategy searches the task's target warehouse
            // instead of its source warehouse.
            if (task.OrderType == OrderType.库存转换)
            {
                onshelveParam.Warehouse = task.ToWarehouse;
            }
            //只有数量有，长宽高重等做比较 设置下
            if (instructData!=null)
            {
                // Each measurement is copied only when the request supplies it, so missing values
                // keep the parameter's defaults.
                if (instructData.Weight.HasValue)
                    onshelveParam.Weight = instructData.Weight.Value;
                if (instructData.Height.HasValue)
                    onshelveParam.Height = instructData.Height.Value;
                if (instructData.Width.HasValue)
                    onshelveParam.Width = instructData.Width.Value;
                if (instructData.Length.HasValue)
                    onshelveParam.Length = instructData.Length.Value;
            }
            // The result can be a StorageLocation, Station or StationGroup, or null;
            // CreateInInstruct handles each of these differently.
            DataEntity taskLoc = onShelvesController.GetResult(onshelveParam);
            return taskLoc;
        }
        /// <summary>
        /// 获取移动单明细行的序列号
        /// </summary>
        /// <param name="snList"></param>
        /// <param name="dtl"></param>
        /// <returns></returns>
        public virtual IList<LabelSnLocationData> GetMoveDtlLabelSns(IList<LabelSnLocationData> snList, InventoryMoveDetail dtl)
        {
            // A serial belongs to the detail only when it sits at the detail's source location and
            // matches item, extension property, lot code, onhand state, project, task number and
            // owner. dtl.Lot must be loaded because its Code is read. No match gives an empty
            // list.
            var selectedSns = snList.Where(p => p.StorageLocationId == dtl.SourceLocationId && p.ItemId == dtl.ItemId && p.ItemExtProp == dtl.ItemExtProp && p.Lot == dtl.Lot.Code && p.OnhandState == dtl.OnhandState
                  && p.ProjectNo == dtl.ProjectNo && p.TaskNo == dtl.TaskNo && p.StorerCode == dtl.StorerCode).ToList();
            return selectedSns;
        }
        /// <summary>
        /// . 获取库存移动集合（交易）数据
        /// </summary>
        /// <param name="move"></param>
        /// <param name="dtl"></param>
        /// <param name="task"></param>
        /// <param name="invCollectDatas"></param>
        /// <param name="taskFinishDataList"></param>
        public virtual void GetInvMoveCollectDatas(InventoryMove move, InventoryMoveDetail dtl, TaskManagement task, List<InvCollectData> invCollectDatas, List<TaskFinishData> taskFinishDataList, bool isFromAllottedQty)
        {
            // The transfer runs from the task's suggested source LPN and location to the detail's
            // target LPN and location, and keeps the detail's onhand state on both sides.
            // SuggestFromLocId and TargetLocationId must have values.
            InventoryMoveController IvtMoveCtrl = AppRuntime.Service.Resolve<InventoryMoveController>();
            StockTrans stockTrans = new StockTrans
            {
                FromLpn = task.SuggestFromLpn,
                FromLocationId = task.SuggestFromLocId.Value,
                FromOnhandState = dtl.OnhandState,
                ToLpn = dtl.TargetLpn,
                ToLocationId = dtl.TargetLocationId.Value,
                ToOnhandState = dtl.OnhandState,
                Qty = dtl.Qty
            };
            //准备交易数据
            BaseTransactionData transactionData = IvtMoveCtrl.GetTransData(dtl.InventoryMove, dtl);

            // Adds one finish record per call, using the detail id as both bill detail and task
            // source, with the current identity as the only employee. It shares the same
            // StockTrans instance as the collect data below.
            taskFinishDataList.Add(new TaskFinishData
            {
                OrderType = move.OrderType,
                EmployeeIdList = new List<double> { AppRuntime.IdentityId },
                BillDtlId = dtl.Id,
                TaskSourceId = dtl.Id,
                LotId = dtl.LotId,
                StockTrans = stockTrans
            });
            // Nothing is posted here; the entry is only appended to invCollectDatas for the caller
            // to post. The source side follows isFromAllottedQty, the target is never treated as
            // allotted, state validation is off, and the business type is 成品装配出.
            InvCollectData invCollectData = new InvCollectData();
            invCollectData.baseTransactionData = transactionData;
            invCollectData.stockTrans = stockTrans;
            invCollectData.item = dtl.Item;
            invCollectData.lot = dtl.Lot;
            invCollectData.isFromAllottedQty = isFromAllottedQty;//是否分配库存  垛码回告是否是分配库存
            invCollectData.isToAllottedQty = false;
            invCollectData.isValidateState = false;
            invCollectData.ItemExtProp = dtl.ItemExtProp;
            invCollectData.ItemExtPropName = dtl.ItemExtPropName;
            invCollectData.isReceive = true;
            invCollectData.BusinessType = BusinessType.成品装配出;
            invCollectDatas.Add(invCollectData);
        }
        /// <summary>
        /// 创建移动单序列号
        /// </summary>
        /// <param name="barcodeList"></param>
        /// <param name="bill"></param>
        /// <param name="dtl"></param>
        public virtual void CreateSn(List<string> barcodeList, InventoryMove bill, InventoryMoveDetail dtl)
        {

            // Label data is fetched for the barcodes and each label becomes one move serial row
            // tied to this bill and detail line, with source type ReturnReceive.
            PackingLabelExService packingLabelService = AppRuntime.Service.Resolve<PackingLabelExService>();
            var labelList = packingLabelService.GetLabelBaseDatas(barcodeList, false);
            var snList = labelList.Select(p => new InventoryMoveSn()
            {
                LineNo = dtl.LineNo,
                PackageNo = p.PackageNo,
                SN = p.No,
                Qty = p.Qty,
                SourceType = SourceType.ReturnReceive,
                ItemId = p.ItemId.Value,
                InventoryMoveId = bill.Id,
                InventoryMoveDetailId = dtl.Id
            }).ToList();
            EntityList<InventoryMoveSn> createSnList = new EntityList<InventoryMoveSn>();
            // Distinct relies on InventoryMoveSn's own equality. The rows are appended to the
            // bill's serial list in memory; this method does not save them.
            createSnList.AddRange(snList.Distinct().ToList());
            bill.InventoryMoveSnList.AddRange(createSnList);
        }
        /// <summary>
        /// 创建入库移单明细序列号
        /// </summary>
        /// <param name="move"></param>
        /// <param name="dtl"></param>
        /// <param name="snList"></param>
        /// <param name="itemStockDic"></param>
        public virtual void CreateMoveDetailSns(InventoryMove move, InventoryMoveDetail dtl, IList<LabelSnLocationData> snList, Dictionary<double, ItemStockData> itemStockDic)
        {
            PackingLabelSnService packingLabelSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();
            ItemExtController itemExtController = AppRuntime.Service.Resolve<ItemExtController>();
            // Only items that CheckIsLocation reports for itemStockDic get serial rows and
            // relocation; for any other item the method returns without changes.
            if (itemExtController.CheckIsLocation(itemStockDic, dtl.ItemId))
            {
                var selectedSns = GetMoveDtlLabelSns(snList, dtl);
                // Every matched serial must be in 入库 state, otherwise the detail line is rejected
                // before any serial row is created.
                if (selectedSns.Any(p => p.SNState != SNState.入库))
                {
                    throw new ValidationException("明细行[{0}]存在不是入库状态序列号".L10nFormat(dtl.LineNo));
                }
                List<string> sns = selectedSns.Select(p => p.Sn).ToList();
                CreateSn(sns, move, dtl);
                // The sum covers all serial rows on the bill for this detail id, including rows
                // added by earlier calls. Detail qty 10 with serials 4+4 passes, while 4+4+4=12
                // throws; a total below the detail qty is accepted.
                decimal snTotalQty = move.InventoryMoveSnList.Where(a => a.InventoryMoveDetailId == dtl.Id).Sum(p => p.Qty);
                if (snTotalQty > dtl.Qty)
                {
                    throw new ValidationException("明细行[{0}]序列号数量与行移动数量不一致".L10nFormat(dtl.LineNo));
                }
                // Moves the matched serials to the detail's target location and target LPN, after
                // the rows have been added and the quantity check has passed.
                packingLabelSnService.UpdatePackingLabelSns(sns, null, dtl.TargetLocationId, dtl.TargetLpn, true, null, false);

            }

        }

        /// <summary>
        /// 校验LPN是否存在符合条件
        /// </summary>
        /// <param name="lpn"></param>
        /// <param name="tasks"></param>
        public virtual void ReleasePickTasks(string lpn, List<TaskManagement> tasks)
        {
            // Only tasks on this LPN that are 执行中 and whose operation is 领取 or 执行 can be released;
            // if there are none, an exception is thrown before any transaction opens.
            TaskController taskContrl = AppRuntime.Service.Resolve<TaskController>();
            //WCS领取
            var workingTasks = tasks.Where(p => p.SuggestFromLpn == lpn && p.State == TaskState.执行中 && (p.OperationType == OperationType.领取  || p.OperationType == OperationType.执行)).ToList();
            if (!workingTasks.Any())
            {
                //找不到执行中的任务 抛出异常
                throw new ValidationException("LPN:[{0}]未找到任务数据".L10nFormat(lpn));
            }
            // The release runs in a WMS transaction scope. Complete is reached only if
            // ReleaseTasks returns, so an exception leaves the scope uncompleted.
            using (var scope = DbAccesserFactory.TransactionScope("WMS",
                 IsolationLevel.Unspecified))
            {
                var billNos = workingTasks.Select(p => p.BillNo).Distinct().ToList();
                List<double> taskIds = new List<double>();
                // When the tasks span several bills, only the first bill's tasks are released.
                // Distinct keeps first-seen order, so bills A,B,A release only A's tasks.
                if (billNos.Count > 1)
                {
                    taskIds.AddRange(workingTasks.Where(p => p.BillNo == billNos.FirstOrDefault()).Select(t => t.Id).ToList());
                }
                else
                {
                    taskIds.AddRange(workingTasks.Select(t => t.Id).ToList());
                }
                taskContrl.ReleaseTasks(taskIds);
                scope.Complete();
            }

        }

        /// <summary>
        /// 校验库存任务汇总 现有量 和任务的数据
        /// </summary>
        /// <param name="lpn"></param>
        /// <param name="onhands"></param>
        /// <param name="tasks"></param>
        public virtual void ValidateLpnOnhand(string lpn, EntityList<LotLpnOnhand> onhands, List<TaskManagement> tasks)
        {
            // Totals are compared across all rows. Onhand 12 against tasks 5+7 passes, and empty
            // inputs give 0=0 and pass. On a mismatch, the message lists the distinct task numbers
            // joined by "|".
            decimal onhandQty = onhands.Sum(t => t.Qty);
            decimal taskQty = tasks.Sum(t => t.Qty);
            var taskNos = tasks.Select(p => p.No).Distinct().ToList();
            if (onhandQty != taskQty)
            {
                throw new ValidationException("垛码:[{0}]库存现有量汇总:[{1}]不等于任务号为:[{2}]的任务数汇总:[{3}]".L10nFormat(lpn,
                    onhandQty, string.Join("|", taskNos), taskQty));
            }

        }
        /// <summary>
        /// 校验库存任务 序列号数量和明细
        /// </summary>
        /// <param name="lpn"></param>
        /// <param name="allotTasks"></param>
        public virtual void ValidateAllocateDtlSns(string lpn, List<TaskManagement> allotTasks)
        {
            ItemExtController itemExtController = AppRuntime.Service.Resolve<ItemExtController>();
                //调拨类型任务
            List<double> itemIds = allotTasks.Where(p => p.ItemId > 0).Select(p => p.ItemId.Value).Distinct().ToList();
            if (!itemIds.Any()) return;
            var itemExts = itemExtController.GetItemStockData(itemIds).ToDictionary(p => p.ItemId);
            if (itemExts == null || !itemExts.Any(p => p.Value.IsSerialNumber.GetValueOrDefault()))
            {
                return;
            }
            InventoryAllocateController allotCtrl = AppRuntime.Service.Resolve<InventoryAllocateController>();
            // Details are loaded by the tasks' source ids and serials by the tasks' bill ids.
            // Serials are then matched to details through InventoryAllocateDetailId.
            List<double> detailsIds = allotTasks.Select(p => p.TaskSourceId).Distinct().ToList();
            EntityList<InventoryAllocateDetail> dtls = allotCtrl.GetInventoryAllocateDetails(detailsIds);
            List<double> billIds = allotTasks.Select(p => p.BillId).Distinct().ToList();
            EntityList<InventoryAllocateSn> snList = allotCtrl.GetInventoryAllocateSnByBillIds(billIds);
            foreach (var dtl in dtls)
            {
                // Details whose item has no stock data or is not serial-managed are skipped rather
                // than rejected.
                if (!itemExts.TryGetValue(dtl.ItemId, out var itemExt))
                {
                    continue; //不存在商品默认不唯一 
                }
                if (!(itemExt.IsSerialNumber ?? false)) continue;
                var selectedSns = snList.Where(p => p.InventoryAllocateDetailId == dtl.Id).ToList();
                decimal snQty = selectedSns.Sum(p => p.Qty);
                // The serial total must equal AssignQty exactly. For example, assigned 5 with
                // serials 2+2 throws.
                if (snQty != dtl.AssignQty)
                {
                    throw new ValidationException("垛号[{0}]关联的调拨任务明细行号[{1}]的调拨数量:[{2}]不等于其序列号的汇总数量:[{3}]".L10nFormat(lpn, dtl.LineNo, dtl.AssignQty, snQty));
                }
            }
        }
        /// <summary>
        /// 拣货和调拨出库校验
        /// </summary>
        /// <param name="lpn"></param>
        /// <param name="tasks"></param>
        public virtual IList<LabelSnLocationData> ValidatePickFinish(string lpn, List<TaskManagement> tasks)
        {
            PackingLabelSnService packingLabelSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();
            // At least one task must be 执行中 with the current identity as the one that took it. The
            // other tasks passed in are not checked.
            if (!tasks.Any(p => p.State == TaskState.执行中 && p.GetById == AppRuntime.IdentityId))
            {
                //找不到执行中的任务 抛出异常
                throw new ValidationException("LPN[{0}]不存在执行中并且任务领取人为WCS的任务".L10nFormat(lpn));
            }
            var snDatas = packingLabelSnService.GetLabelSnLocationDatasByLpn(lpn);
            // Every serial on the LPN must be 入库 or 出库. The full list is returned so the caller
            // can match serials to details.
            var invalidSns = snDatas.Where(p => p.SNState != SNState.入库 && p.SNState != SNState.出库).ToList();
            if (invalidSns.Any())
            {
                throw new ValidationException("LPN:[{0}]位置跟踪管理的序列号的状态不是“入库、出库”之一".L10nFormat(lpn));
            }
            return snDatas;
        }

        /// <summary>
        /// 分配明细序列号
        /// </summary>
        /// <param name="dtlId"></param>
        /// <param name="dtlSns"></param>
        /// <param name="snDtlDic"></param>
        /// <returns></returns>
        public virtual List<LabelSnLocationData> AssignDtlPackingLabelSns(double dtlId, decimal assignQty, IList<LabelSnLocationData> dtlSns, Dictionary<double, double> snDtlDic)
        {

            List<LabelSnLocationData> newDtlSns = new List<LabelSnLocationData>();
            //3.数量与序列号数量一致的行
            //根据序列号+数量 分摊了序列号 
            List<LabelSnLocationData> orderedSns = dtlSns.OrderBy(p => p.Qty).ToList();
            decimal snQty = 0;
            foreach (var p in orderedSns)
            {
                // Trace: assignQty 5 with serial qtys 1,1,3 takes all three (1,2,5) and returns
                // them. With 2,4 it takes both (2,6), the total differs from 5, and an empty list
                // is returned.
                if (snQty >= assignQty) break;
                // Because the list is sorted ascending, once one serial exceeds assignQty every
                // later one does too.
                if (p.Qty > assignQty) break;
                // Dictionary.Add throws if a serial id is already mapped. Entries added here stay
                // in snDtlDic even when the final check returns an empty list.
                snDtlDic.Add(p.Id, dtlId);
                newDtlSns.Add(p);
                snQty += p.Qty;
            }
            return newDtlSns.Sum(p => p.Qty) == assignQty ? newDtlSns : new List<LabelSnLocationData>();
        }


        /// <summary>
        /// 创建入库指令
        /// </summary>
        /// <param name="lpn"></param>
        /// <param name="startAddr"></param>
        /// <param name="tasks"></param>
        public virtual void CreateInInstruct(string lpn, string startAddr, List<TaskManagement> tasks, InstructRequestData instructData = null)
        {
            WcsCommonController wcsCommonController = AppRuntime.Service.Resolve<WcsCommonController>();
            // The destination lookup goes through the container's registered
            // ProcessCommonController rather than this instance.
            ProcessCommonController processCommonController = AppRuntime.Service.Resolve<ProcessCommonController>();
            if (!tasks.Any())
            {
                return;
            }
            var taskIds = tasks.Select(p => p.Id).ToList();
            if (tasks.Any())
            {
                // Every task id is attached to the instruct, while only the first task's data
                // chooses the destination.
                DataEntity location = processCommonController.GetTaskLoc(tasks, startAddr, instructData);
                if (location == null)
                {
                    throw new ValidationException("无法创建指令，指令目的地址不能为空");
                }
                // A storage location produces an SrmIn instruct. A Station or StationGroup
                // produces a Move instruct to its code in its own warehouse. Any other non-null
                // result creates no instruct.
                if (location is StorageLocation)
                {
                    StorageLocation toLoc = location as StorageLocation;
                    wcsCommonController.CreateInstruct(lpn, startAddr, toLoc, InstructType.SrmIn, taskIds);

                }
                else if (location is Station)
                {
                    Station toStation = location as Station;
                    wcsCommonController.CreateInstruct(toStation.WarehouseId, lpn, startAddr, toStation.Code, InstructType.Move, taskIds);

                }
                else if (location is StationGroup)
                {
                    StationGroup toGrp = location as StationGroup;
                    wcsCommonController.CreateInstruct(toGrp.WarehouseId, lpn, startAddr, toGrp.Code, InstructType.Move, taskIds);

                }

            }


        }
        /// <summary>
        /// 上架出库交易的校验
        /// </summary>
        /// <param name="warhouseId"></param>
        /// <param name="lpn"></param>
        /// <param name="toLoc"></param>
        public virtual void CheckTransactionLoc(double warhouseId,string lpn, StorageLocation toLoc ,TaskManagement task)
        {
            InvOnhandController invCtrl = AppRuntime.Service.Resolve<InvOnhandController>();
            ItemExtController itemExtCtrl = AppRuntime.Service.Resolve<ItemExtController>();
            PackingLabelSnService packingLabelSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();
            // Lot data is eager-loaded because each onhand row's Lot is copied into the collect
            // data below.
            var eagerLoad = new EagerLoadOptions();
            eagerLoad.LoadWith(LotLpnOnhand.LotProperty);
            eagerLoad.LoadWithViewProperty();
            List<string> lpns = new List<string> { lpn };
            var onhands = invCtrl.GetLotLpnOnHands(warhouseId, lpns,eagerLoad);
            // The LPN must have onhand rows in this warehouse, and none of them may carry allotted
            // or frozen quantity.
            if (onhands.Count == 0)
            {
                throw new ValidationException("垛号[{0}]库存不存在或不可用".L10nFormat(lpn));
            }
            if (onhands.Any(p => p.AllottedQty + p.FreezingQty > decimal.Zero))
            {
                throw new ValidationException("垛号[{0}]库存已分配或冻结".L10nFormat(lpn));
            }
            var itemExts = itemExtCtrl.GetItemStockData(onhands.Select(p => p.ItemId).Distinct().ToList()).ToDictionary(p => p.ItemId);
            // The serial update runs when any item on the pallet is serial-managed in 正常 mode. It
            // then covers every serial on the LPN in 入库 or 预占 state, moving them to toLoc with an
            // empty LPN argument.
            if (itemExts != null && itemExts.Values.Any(p => p.IsSerialNumber.GetValueOrDefault() && p.SerialModel == SerialModel.正常))
            {
                //序列号 修改状态
                List<SNState> states = new List<SNState> { SNState.入库, SNState.预占 };
                var snDatas = packingLabelSnService.GetLabelSnLocationDatasByLpn(lpn, states);
                List<string> sns = snDatas.Select(p => p.Sn).ToList();
                packingLabelSnService.UpdatePackingLabelSns(sns, null, toLoc.Id, string.Empty, null, null, false);
            }

            List<InvCollectData> invCollectDatas = new List<InvCollectData>();
            // All rows share one transaction header built from the task. Each onhand row becomes a
            // transfer of its full quantity to toLoc, keeping its LPN and state.
            var transactionData = GetTransData(task);
            foreach (var p in onhands)
            {
                StockTrans stockTrans = new StockTrans
                {
                    FromLpn = p.Lpn,
                    FromLocationId = p.StorageLocationId,
                    FromOnhandState = p.State,
                    ToLpn = lpn,
                    ToLocationId = toLoc.Id,
                    ToOnhandState = p.State,
                    Qty = p.Qty
                };
                InvCollectData invCollectData = new InvCollectData();
                invCollectData.item = p.Item;
                invCollectData.lot = p.Lot;
                invCollectData.stockTrans = stockTrans;
                invCollectData.baseTransactionData = transactionData;
                invCollectData.isValidateState = false;
                invCollectData.ItemExtProp = p.ItemExtProp;
                invCollectData.ItemExtPropName = p.ItemExtPropName;
                invCollectData.isNotCheckNone = true;
                invCollectData.IsUpdatePile = false;//不更新垛堆 状态
                invCollectDatas.Add(invCollectData);
            }
            InvTransactionController transCtrl = AppRuntime.Service.Resolve<InvTransactionController>();
            // All rows for the pallet are posted in a single InvTransaction call after the serials
            // have been updated.
            transCtrl.InvTransaction(invCollectDatas);
        }
        /// <summary>
        /// 获取交易数据
        /// </summary>
        /// <param name="task"></param>
        /// <returns></returns>
        BaseTransactionData GetTransData(TaskManagement task)
        {
            // Copies the task's owner, bill, detail, project and task references and fixes the
            // type to 移走. The employee code is looked up from the current identity.
            var transData = new BaseTransactionData
            {
                StorerCode = task.StorerCode,
                BillNo = task.BillNo,
                BillId = task.BillId,
                BillDetailNo = task.BillDtlNo,
                BillDetailId = task.BillDtlId,
                ProjectNo = task.ProjectNo,
                TaskNo = task.TaskNo,
                TransactionType = TransactionType.移走,
                EmployeeNo = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId),
                OrderType = task.OrderType,
                TransactionId = task.TransactionId
            };
            return transData;
        }
    }
}
