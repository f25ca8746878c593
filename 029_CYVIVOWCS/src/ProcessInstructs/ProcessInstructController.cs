/*
 * Manages pallet (LPN) instructs exchanged with the WCS. It creates instructs for put-away,
 * picking, allocation gathering and ASN receipts, finishes them when a pallet arrives, applies
 * cancel results per pile business type, and moves allotted stock off picking locations to
 * down-transit locations. The public CreateInstruct(warehouseId, lpn, startAddr, instructData)
 * finds the pallet's tasks by source LPN, then by target LPN, and finally falls back to the ASN,
 * then routes to a private builder. The builders turn onhand rows into TaskCollectData, create
 * tasks through TaskController and pass the task ids to WcsCommonController.CreateInstruct. The
 * two other CreateInstruct overloads update tasks and locks and then call CreateInstructBase,
 * which saves the instruct with its task links and sends it through IWcsRequest. Collaborating
 * controllers are resolved from AppRuntime.Service inside each method, and the class keeps no
 * fields of its own.
 */
using CYVIVO.WCS.Instructs;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.WCS.ProcessInstructs.CreateInstructs;
using CYVIVO.WCS.ProcessInstructs.FinishInstructs;
using CYVIVO.Warehouses;
using CYVIVO.Inventory.Task;
using CYVIVO.Warehouses.Stations;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Transactions;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Receipt;
using CYVIVO.WMS.Shipment;
using CYVIVO.WMS.INV.Allocate;
using CYVIVO.Resources.Employees;
using CYVIVO.WCS.Commom;
using CYVIVO.Domain;
using CYVIVO.Data;
using CYVIVO.WCS.Commom.Datas;
using CYVIVO.Inventory.Piles;
using CYVIVO.Core.Common;
using CYVIVO.Core.Enums;
using CYVIVO.WMS.Labels;
using CYVIVO.Domain.Validation;

namespace CYVIVO.WCS.ProcessInstructs
{
    /// <summary>
    ///     参数维护-应用控制器
    /// </summary>
    public class ProcessInstructController : DomainController
    {
        #region  创建指令
        /// <summary>
        /// Starts an instruct toward a target given as a plain address string. Rejects an empty
        /// taskIds list before anything is written. It then moves the listed tasks to Doing with
        /// SuggestToStation set to targetAddr and BeginDate stamped. After that, CreateInstructBase
        /// validates the pile, saves the instruct and sends it. Only tasks that are currently
        /// Executable, Accept or Doing are updated. Ids in any other state are left unchanged, but
        /// CreateInstructBase still links them to the new instruct.
        /// </summary>
        public virtual void CreateInstruct(double warehouseId, string lpn, string startAddr, string targetAddr, InstructType instructType, List<double> taskIds, int priority = 0)
        {
            if (!taskIds.Any())
            {
                throw new ValidationException("垛号[{0}]不存在任务，不允许创建上架指令".L10nFormat(lpn));
            }
            var taskCtl = AppRuntime.Service.Resolve<TaskController>();
            taskCtl.UpdateWcsTasks(taskIds, p =>
            {
                p.Set(t => t.SuggestToStation, targetAddr)

                 .Set(t => t.State, TaskState.Doing)
                 .Set(t => t.BeginDate, DateTime.Now)
                 .Where(t => t.State == TaskState.Executable || t.State == TaskState.Accept || t.State == TaskState.Doing);
            });

            CreateInstructBase(warehouseId, lpn, startAddr, targetAddr, instructType, taskIds, priority);
        }


        /// <summary>
        /// Starts an instruct toward a StorageLocation object. Both null checks run before any lock
        /// is taken. The target location is locked first, and when it sits at Depth 0 in a cell
        /// that goes deeper, the next slot is locked as well. Only then are the tasks pointed at
        /// the location. CreateInstructBase then sends the instruct using the location's warehouse
        /// and code as the destination, with the default priority.
        /// </summary>
        public virtual void CreateInstruct(string lpn, string startAddr, StorageLocation targeLoc, InstructType instructType, List<double> taskIds, int priority = 0)
        {

            if (!taskIds.Any())
            {
                throw new ValidationException("垛号[{0}]不存在任务，不允许创建上架指令".L10nFormat(lpn));
            }

            if (targeLoc == null)
            {
                throw new ValidationException("垛号[{0}]创建上架指令时，库位对象为空异常".L10nFormat(lpn));
            }
            var warehouseCtl = AppRuntime.Service.Resolve<WarehouseController>();
            var taskCtl = AppRuntime.Service.Resolve<TaskController>();
            warehouseCtl.UpdateLocationLock(targeLoc.Id, true, null, null);

            // Example: a target at Depth 0 in a cell whose slots go deeper also locks the Depth 1
            // slot with the same routeway, row, layer and column. A target with IsMaxDepth set, or
            // any target above Depth 0, locks nothing extra.
            if (targeLoc.Depth == 0 && !targeLoc.IsMaxDepth)
            {
                warehouseCtl.UpdateLocationLock(targeLoc.RoutewayId, targeLoc.RowNo, targeLoc.LayerNo, targeLoc.ColumnNo, targeLoc.Depth + 1, null, true);
            }
            // Besides moving the tasks to Doing, this records the target location id and sets
            // SuggestToLpn to the pallet barcode. The state filter here also admits Execute, which
            // the string-target overload does not.
            taskCtl.UpdateWcsTasks(taskIds, query =>
            {
                // ActualFromStation is written only for start addresses that do not begin with
                // "Cell". ValidatePile uses the same "Cell" marker for location codes, so a start
                // given as a location code leaves the task's from-station as it was.
                if (!startAddr.StartsWith("Cell"))
                    query.Set(p => p.ActualFromStation, startAddr);
                query.Set(p => p.SuggestToLocId, targeLoc.Id)
                  .Set(p => p.State, TaskState.Doing)
                  .Set(p => p.BeginDate, DateTime.Now)
                  .Set(p => p.SuggestToLpn, lpn)
                  .Where(p => p.State == TaskState.Execute || p.State == TaskState.Executable || p.State == TaskState.Doing || p.State == TaskState.Accept);
            });

            // targeLoc.Code becomes the destination, so ValidatePile resolves it again as a
            // storage location and runs the route check against its routeway.
            CreateInstructBase(targeLoc.WarehouseId, lpn, startAddr, targeLoc.Code, instructType, taskIds);
        }

        /// <summary>
        /// Entry point when the WCS asks for an instruct for a pallet at startAddr. The pile's
        /// comma-separated BillNo selects the tasks. The branch taken depends on which lookup finds
        /// tasks, on the tasks' operation and order types, and on the pile's BusinessType. Only the
        /// paths that reach the end of the method store startAddr as the pile's current location;
        /// the three early returns skip that update.
        /// </summary>
        public virtual void CreateInstruct(double warehouseId, string lpn, string startAddr, InstructRequestData instructData = null)
        {
            var taskctl = AppRuntime.Service.Resolve<TaskController>();
            var pileCtl = AppRuntime.Service.Resolve<PileController>();
            // "*" counts as an empty barcode. Both checks run before any pile or task lookup.
            if (lpn.IsNullOrEmpty() || lpn == "*") throw new ValidationException("无法创建指令，指令垛条码不能为空".L10N());
            if (startAddr.IsNullOrEmpty()) throw new ValidationException("无法创建指令，指令起始地址不能为空".L10N());
            var pile = pileCtl.GetPile(lpn);
            if (pile == null)
            {
                throw new ValidationException("垛号[{0}]不存在".L10nFormat(lpn));
            }
            if (pile.BillNo.IsNullOrEmpty())
            {
                throw new ValidationException("无法创建指令，垛号:[{0}]对应的单据号为空".L10nFormat(lpn));
            }
            // Sets the location only on the loaded object. The stored pile is updated by
            // UpdatePile at the end of the method.
            pile.CurLocation = startAddr;
            // Example: BillNo "A,B" gives ["A","B"]. Tasks from either bill match the Contains
            // filters below, while the ASN fallback uses only billNos[0], here "A".
            var billNos = pile.BillNo.Split(',');//垛表中单据号是逗号拼接

            // 先按入库作业查询任务
            var opts = new EagerLoadOptions();
            // SuggestFromLoc is eager-loaded because HandleLpnPickTaskDatas reads
            // tasks[0].SuggestFromLoc to release that location when the pallet has no stock left.
            opts.LoadWith(TaskManagement.SuggestFromLocProperty);
            var tasks = taskctl.GetTasks(query => query.Where(p => p.SuggestFromLpn == lpn && billNos.Contains(p.BillNo)), opts);
            // When no task names this pallet as SuggestFromLpn, the second lookup matches it as
            // ActualToLpn instead, with the same bill filter and eager loading.
            if (!tasks.Any())
            {
                // 入库作业查询任务为空时，用出库或配货作业查询任务
                var soTasks = taskctl.GetTasks(query => query.Where(p => p.ActualToLpn == lpn && billNos.Contains(p.BillNo)), opts);
                // Only when both lookups come back empty does the ASN path run. It builds its own
                // put-away tasks and instruct from the first bill number and returns without
                // updating the pile location.
                if (!soTasks.Any())
                {
                    // 仍然为空时，查询小车作业（目前小车帮忙回库时，只能是ASN单据下的小车任务）
                    CreateAsnPutOnTaskAndInstruct(billNos[0], lpn, startAddr, warehouseId, instructData);
                    return;
                }

                // A cancelled 拣选 task on a pile of business type 出库 sends the pallet to
                // CreatePickOutInstruct. That method builds new 集货 tasks from the shipping order
                // instead of reusing these tasks.
                if (soTasks.Any(p => p.OperationType == CYVIVO.Inventory.Task.OperationType.拣选 && p.State == TaskState.Cancel) && pile.BusinessType == BusinessType.出库)
                {
                    CreatePickOutInstruct(lpn, startAddr, pile);
                    return;
                }

                // 调拨集货 tasks under 直接调拨 or 两步调拨 orders on a 配货 pile go to
                // CreateAllotPickOutInstruct. This happens only when every task from the second
                // lookup has a FromWarehouseId equal to the requesting warehouse; a single
                // mismatch rejects the request.
                if (soTasks.Any(p => p.OperationType == CYVIVO.Inventory.Task.OperationType.调拨集货 && (p.OrderType == OrderType.直接调拨 || p.OrderType == OrderType.两步调拨)) && pile.BusinessType == BusinessType.配货)
                {
                    if (soTasks.Any(p => p.FromWarehouseId != warehouseId))
                    {
                        throw new ValidationException("垛号[{0}]请求仓库[{1}]与任务来源仓库不一致".L10nFormat(lpn, warehouseId));
                    }
                    CreateAllotPickOutInstruct(lpn, startAddr, pile, billNos[0]);
                    return;
                }
                // Any other second-lookup result continues down the common path as if the first
                // lookup had found it.
                tasks = soTasks;
            }

            // All tasks must share one operation type, because a single type decides between the
            // pick handler and the CreateInstructContext path. For example, one 拣选 task and one 上架
            // task on the same pallet are rejected together.
            if (tasks.Select(p => p.OperationType).Distinct().Count() > 1)
            {
                throw new ValidationException("无法创建指令，垛号:[{0}]存在多种操作类型的任务".L10nFormat(lpn));
            }
            // Both conditions must hold. Pick-type tasks on a pile of any other business type take
            // the CreateInstructContext path below instead.
            if (tasks.Any(p => p.OperationType == CYVIVO.Inventory.Task.OperationType.拣选 || p.OperationType == CYVIVO.Inventory.Task.OperationType.调拨集货) && (pile.BusinessType == BusinessType.出库 || pile.BusinessType == BusinessType.配货))//排除盘点出库及盘点回库情况
            {
                var pickTasks = tasks.Where(p => p.OperationType == CYVIVO.Inventory.Task.OperationType.拣选 || p.OperationType == CYVIVO.Inventory.Task.OperationType.调拨集货).ToList();
                HandleLpnPickTaskDatas(lpn, startAddr, pickTasks, pile, warehouseId);
            }
            else
            {
                // tasks is non-empty here because an empty second lookup already returned. The
                // check above guarantees a single operation type, so the first task's type stands
                // for all of them.
                var operationType = tasks.FirstOrDefault().OperationType;
                // The context is built from that operation type, the warehouse, the pallet, its
                // start address and the pile. It then receives the full task list together with
                // the optional instructData.
                var context = new CreateInstructContext(operationType, warehouseId, lpn, startAddr, pile);
                context.CreateInstruct(tasks.ToList(), instructData);
            }
            // 因为WCS会直接操作库存，因此垛表中的库位也需要及时更改
            pileCtl.UpdatePile(lpn, query =>
            {
                // This runs only after the branch above has created its instruct. A throw in any
                // branch therefore leaves the stored pile location unchanged.
                query.Set(p => p.CurLocation, startAddr);
            });
        }

        #endregion

        #region 更新指令锁定状态
        /// <summary>
        /// 更新库位锁定状态
        /// </summary>
        /// <param name="locIds">库位IDs</param>
        /// <param name="isLock">是否锁定</param>
        public virtual void UpdateLpnLocationLock(List<double> locIds, bool isLock)
        {
            // Thin wrapper over WarehouseController.UpdateIsAutoMatedLocationOutLock. The cancel
            // handlers and ReleaseLocDatas call it with false to release the locations they
            // collected.
            var warehouseCtl = AppRuntime.Service.Resolve<WarehouseController>();
            warehouseCtl.UpdateIsAutoMatedLocationOutLock(locIds, isLock);
        }
        #endregion

        #region 到达目的地址并完成指令
        /// <summary>
        /// 到达目的地址并完成指令
        /// </summary>
        /// <param name="warehouseId"></param>
        /// <param name="lpn"></param>
        /// <param name="actualDestAddr"></param>
        public virtual void FinishInstruct(double warehouseId, string lpn, string actualDestAddr)
        {
            var instructCtl = AppRuntime.Service.Resolve<InstructController>();
            // Only an instruct in WMSStatus.Execute for this pallet counts. ValidateInstruct
            // rejects a missing instruct, and also rejects an arrival address that differs from an
            // ActualDestAddr already recorded.
            var instruct = instructCtl.GetInstructOperate(lpn, CYVIVO.WMS.WMSStatus.Execute);
            ValidateInstruct(instruct, lpn, actualDestAddr);

            var opts = new EagerLoadOptions();
            opts.LoadWith(TaskManagement.SuggestFromLocProperty);
            opts.LoadWith(TaskManagement.SuggestToLocProperty);
            // Tasks must be Doing and linked to an instruct in Execute. Both the source and target
            // location properties are eager-loaded before the list is handed to the finish
            // context.
            var tasks = instructCtl.GetLpnInstructTasks(lpn, CYVIVO.WMS.WMSStatus.Execute, TaskState.Doing, opts);
            if (!tasks.Any())
            {
                throw new ValidationException("垛号[{0}]不存在执行中且指令为下发状态的任务".L10nFormat(lpn));
            }
            // The first task's operation type builds the FinishInstructContext, which then
            // receives the instruct id and every loaded task.
            var operationType = tasks.FirstOrDefault().OperationType;

            var context = new FinishInstructContext(operationType, warehouseId, lpn, actualDestAddr);
            context.FinishInstruct(instruct.Id, tasks.ToList());
        }
        #endregion

        #region 取消指令
        /// <summary>
        /// Applies a batch of WCS cancel results. reqLpns selects the piles. Pallets in successLpns
        /// get their instructs set to Cancel and their tasks finished by the handlers, while
        /// pallets in unSuccessLpns get their Picking tasks put back to Doing. Each handler
        /// receives both full lists and matches LPNs against them itself.
        /// </summary>
        public virtual void CancelWmsInstructData(List<string> reqLpns, List<string> successLpns, List<string> unSuccessLpns)
        {
            var pileCtl = AppRuntime.Service.Resolve<PileController>();
            var pileDatas = pileCtl.GetPiles(reqLpns);
            // Piles without a BusinessType are dropped and get no handling. Example: piles of
            // types 出库, 出库 and 移库 yield two groups, each handled once with all of its piles.
            var bizTypes = pileDatas.Where(p => p.BusinessType.HasValue).Select(p => p.BusinessType).Distinct().ToList();

            //处理每一种类型垛的取消指令情况
            bizTypes.ForEach(type =>
            {
                var typePileDatas = pileDatas.Where(p => p.BusinessType == type).ToList();
                switch (type.Value)
                {
                    // 盘点回库 piles are accepted but nothing changes for them. Types not listed in
                    // the switch are skipped in the same way.
                    case BusinessType.盘点回库:
                        break;
                    case BusinessType.出库:
                        HandleCancelOutWHData(typePileDatas, successLpns, unSuccessLpns);
                        break;
                    case BusinessType.移库:
                        HandleCancelMoveData(typePileDatas, successLpns, unSuccessLpns);
                        break;
                    case BusinessType.配货:
                        HandleCancelAllocateData(typePileDatas, successLpns, unSuccessLpns);
                        break;
                    case BusinessType.盘点:
                        HandleCancelStockCountData(typePileDatas, successLpns, unSuccessLpns);
                        break;

                }
            });
        }
        #endregion

        #region 释放站台或下架过渡的库位
        /// <summary>
        /// 释放站台或下架过渡的库位
        /// </summary>
        /// <param name="warehouseId">仓库</param>
        /// <param name="lpns">垛号集合</param>
        public virtual void FreeCellDatas(double? warehouseId, List<string> lpns)
        {
            var taskCtl = AppRuntime.Service.Resolve<TaskController>();
            var onhandCtl = AppRuntime.Service.Resolve<InvOnhandController>();
            var pileCtl = AppRuntime.Service.Resolve<PileController>();
            var pileDatas = pileCtl.GetPiles(lpns);
            // Bill numbers are used as stored on the piles. If there are no piles, and so no bill
            // numbers, the call ends without changes.
            var billNos = pileDatas.Select(p => p.BillNo).Distinct().ToList();
            //1、判断出库任务全部释放，才允许处理站台
            if (!billNos.Any()) return;
            // Only Doing 分配 tasks for these pallets and bills are considered. If there are none,
            // the station is left as it is.
            var outTasks = taskCtl.GetTaskManagementByLpns(lpns, query => query.Where(p => billNos.Contains(p.BillNo)
                                                                                     && p.State == TaskState.Doing
                                                                                     && p.OperationType == CYVIVO.Inventory.Task.OperationType.分配));
            if (!outTasks.Any()) return;
            // Every such task must have been claimed by the current identity, that is, GetById
            // equal to AppRuntime.IdentityId. One task claimed by anyone else rejects the whole
            // batch.
            if (outTasks.Any(p => p.State != TaskState.Doing || p.GetById != AppRuntime.IdentityId))
            {
                throw new ValidationException("LPN:[{0}]状态存在不是执行中或者任务领取人不是WCS".L10nFormat(string.Join(",", lpns)));
            }

            //检查垛对应的 库存
            var onhands = onhandCtl.GetLotLpnOnHands(lpns);
            // Each stock row must be fully allotted, for example Qty 8 with AllottedQty 8. A
            // single row with Qty 8 and AllottedQty 5 rejects every LPN in the call.
            if (onhands.Any(p => p.Qty != p.AllottedQty))
            {
                throw new ValidationException("LPN:[{0}]对应的所有库存不是处于分配状态".L10nFormat(string.Join(",", lpns)));
            }
            // All checks have passed. ReleaseLocDatas now moves the allotted stock, the assigns
            // and the tasks to down-transit locations.
            ReleaseLocDatas(lpns, outTasks, onhands);
        }


        #endregion

        #region Private Member
        /// <summary>
        /// 验证垛数据
        /// </summary>
        /// <param name="lpn"></param>
        /// <param name="startAddr"></param>
        /// <param name="targetAddr"></param>
        private void ValidatePile(string lpn, string startAddr, string targetAddr)
        {
            if (lpn.IsNullOrEmpty())
            {
                throw new ValidationException("垛号不能为空".L10N());
            }
            var pileCtl = AppRuntime.Service.Resolve<PileController>();
            var routeCtl = AppRuntime.Service.Resolve<RouteController>();
            var instructCtl = AppRuntime.Service.Resolve<InstructController>();
            var warehouseCtl = AppRuntime.Service.Resolve<WarehouseController>();

            var pile = pileCtl.GetPile(lpn);
            if (pile == null)
            {
                throw new ValidationException("垛号[{0}]不存在".L10nFormat(lpn));
            }
            // Only piles in state 在库 may receive a new instruct.
            if (pile.PileState != PileState.在库)
            {
                throw new ValidationException("垛[{0}]在垛表中的状态为使用中，物料状态为在库".L10nFormat(lpn));
            }
            // The comparison runs only when a target is given. It rejects an instruct whose target
            // is the address the pile already records as its current location.
            if (targetAddr.IsNotEmpty() && pile.CurLocation == targetAddr)
            {
                throw new ValidationException("垛[{0}]的当前地址不能与目标库位或目标站台相同".L10nFormat(lpn));
            }
            var instructs = instructCtl.GetInstructOperates(pile.Code);
            // A pile may have only one open instruct whose destination contains "Cell". Any such
            // instruct not yet Finish or Cancel blocks a new one, whatever the new destination is.
            if (instructs.Any(p => p.DestinationAddr.Contains("Cell") && p.WmsStatus != CYVIVO.WMS.WMSStatus.Finish && p.WmsStatus != CYVIVO.WMS.WMSStatus.Cancel))
            {
                throw new ValidationException("垛[{0}]不能存在目的地址为库位的创建或执行中状态的指令".L10nFormat(lpn));
            }


            var opts = new EagerLoadOptions();
            opts.LoadWith(StorageLocation.RoutewayProperty);
            //验证站台和库位的路径是否允许
            var locs = warehouseCtl.GetStorageLocations(new List<string> { startAddr, targetAddr }, opts);
            // Both addresses are looked up as location codes, and a station code simply finds no
            // location. If neither address is a location, no route check is made.
            if (locs.Any())
            {
                // Each side starts as the raw address and is replaced by its routeway code when it
                // resolves to a location, so CheckRoute may compare a station code with a routeway
                // code. Example: start station S1 and a target location in routeway R2 give
                // CheckRoute("S1", "R2").
                var startAddrArea = startAddr;
                var targetAddrArea = targetAddr;
                var startLoc = locs.FirstOrDefault(p => p.Code == startAddr);
                if (startLoc != null)
                {
                    // The location was matched by equal code, so this checks that the address
                    // itself contains "Cell". A matching location whose code lacks it is rejected
                    // rather than routed.
                    if (!(startLoc.Code.IndexOf("Cell") >= 0))
                    {
                        throw new ValidationException("起始地址[{0}]编码不符合立库编码定义".L10nFormat(startAddr));
                    }
                    if (startLoc.Routeway == null)
                    {
                        throw new ValidationException("起始地址[{0}]巷道不存在".L10nFormat(startAddr));
                    }
                    startAddrArea = startLoc.Routeway.Code;
                }
                var targeLoc = locs.FirstOrDefault(p => p.Code == targetAddr);
                if (targeLoc != null)
                {
                    if (!(targeLoc.Code.IndexOf("Cell") >= 0))
                    {
                        throw new ValidationException("目的地址[{0}]编码不符合立库编码定义".L10nFormat(targetAddr));
                    }
                    if (targeLoc.Routeway == null)
                    {
                        throw new ValidationException("目的地址[{0}]巷道不存在".L10nFormat(targetAddr));
                    }
                    targetAddrArea = targeLoc.Routeway.Code;
                }
                routeCtl.CheckRoute(startAddrArea, targetAddrArea);
            }
        }

        /// <summary>
        /// 创建指令
        /// </summary>
        /// <param name="lpn"></param>
        /// <param name="startAddr"></param>
        /// <param name="targetAddr"></param>
        /// <param name="instructType"></param>
        /// <param name="taskIds"></param>
        /// <param name="priority"></param>
        private void CreateInstructBase(double warehouseId, string lpn, string startAddr, string targetAddr, InstructType instructType, List<double> taskIds = null, int priority = 0)
        {
            // These checks are needed here because neither CreateInstruct overload that calls this
            // method checks the barcode or the addresses itself.
            if (lpn.IsNullOrEmpty() || lpn == "*") throw new ValidationException("无法创建指令，指令垛条码不能为空".L10N());
            if (startAddr.IsNullOrEmpty()) throw new ValidationException("无法创建指令，指令起始地址不能为空".L10N());
            if (targetAddr.IsNullOrEmpty()) throw new ValidationException("无法创建指令，指令目的地址不能为空".L10N());
            // ValidatePile runs before anything is built or saved, so a rejected pile leaves no
            // instruct or link rows behind.
            ValidatePile(lpn, startAddr, targetAddr);

            // WmsStatus starts at Execute, the status that FinishInstruct later looks for.
            // InstructType is stored as the enum's name string, and that same string is sent as
            // Type in the message below.
            var instruct = new InstructOperate
            {
                PalletBarcode = lpn,
                StartAddr = startAddr,
                CurrentAddr = startAddr,
                DestinationAddr = targetAddr,
                Priority = priority,
                IsWcsSelf = false,
                InstructType = instructType.ToString(),
                WarehouseId = warehouseId,
                WmsStatus = CYVIVO.WMS.WMSStatus.Execute,

            };
            // The id is generated before saving so that each TaskInstruct link below can reference
            // it.
            instruct.GenerateId();
            #region 生成指令
            var taskInstructs = new EntityList<TaskInstruct>();
            // One TaskInstruct is created per task id, duplicates included. Both callers call
            // taskIds.Any() first, which already fails on a null list.
            taskIds.ForEach(p =>
            {
                var taskInstruct = new TaskInstruct();
                taskInstruct.TaskManagementId = p;
                taskInstruct.InstructOperateId = instruct.Id;
                taskInstructs.Add(taskInstruct);
            });

            // The instruct is saved before its links, and both are saved before the message goes
            // to the WCS.
            RF.Save(instruct);
            RF.Save(taskInstructs);

            var wcsInstrruct = new CYVIVO.EventMessages.WCS.InstructData();
            // Because of the null-conditional access, the message carries a null warehouse code
            // when no warehouse has this id.
            wcsInstrruct.WarehouseCode = RF.GetById<CYVIVO.Warehouses.Warehouse>(warehouseId)?.Code;
            wcsInstrruct.Instructs = new List<CYVIVO.EventMessages.WCS.InstructDetailData>();
            //创建指令
            var instructDetail = new CYVIVO.EventMessages.WCS.InstructDetailData
            {
                Barcode = instruct.PalletBarcode,
                Priority = instruct.Priority,
                Type = instruct.InstructType,
                Start_Addr = instruct.StartAddr,
                Dest_Addr = instruct.DestinationAddr,
            };
            // The message carries exactly one instruct detail, copied from the saved instruct's
            // barcode, priority, type and addresses.
            wcsInstrruct.Instructs.Add(instructDetail);
            //发送WCS
            AppRuntime.Service.Resolve<CYVIVO.EventMessages.WCS.IWcsRequest>().SendInstruct(wcsInstrruct);
            #endregion
        }

        /// <summary>
        /// 创建拣选出库指令
        /// </summary>
        /// <param name="lpn"></param>
        /// <param name="startAddr"></param>
        /// <param name="pile"></param>
        private void CreatePickOutInstruct(string lpn, string startAddr, Pile pile)
        {

            // pile.BillNo is passed whole to the shipping order lookup, without the comma split
            // used in CreateInstruct.
            string billNo = pile.BillNo;
            var shippingOrderCtl = AppRuntime.Service.Resolve<ShippingOrderService>();

            //1.需要出库的发运单
            var shippingOrder = shippingOrderCtl.GetShippingOrder(billNo);
            if (shippingOrder == null)
            {
                throw new ValidationException("无法创建指令，根据垛号{0}在垛表中的单据号{1}查询发运单号时异常".FormatWith(lpn, billNo));
            }
            var soAssignList = shippingOrder.ShippingOrderAssignList;
            // A shipping order without assign rows is rejected, although those rows are not read
            // any further here.
            if (soAssignList.Count < 1)
            {
                throw new ValidationException("无法创建指令，根据垛号{0}在垛表中的单据号{1}无法查询到发运单分配明细".FormatWith(lpn, billNo));
            }
            //2.垛对应的出库库存
            var onhandCtl = AppRuntime.Service.Resolve<InvOnhandController>();
            var lotLpnOnhands = onhandCtl.GetLotLpnOnhands(lpn, true);
            // The allotment check runs only when the pallet has stock rows. With none, the method
            // goes on, and CreatePickOutTaskAndInstruct falls back to the pile details. Example:
            // AllottedQty summing to 10 against Qty summing to 12 throws.
            if (lotLpnOnhands.Count > 0)
            {
                var assrignQty = lotLpnOnhands.Sum(p => p.AllottedQty);
                var qty = lotLpnOnhands.Sum(p => p.Qty);
                if (assrignQty != qty)
                {
                    throw new ValidationException("LPN:[{0}]下的库存分配数不等于库存现有量".L10nFormat(lpn));
                }
            }
            //3.站台组
            string station = shippingOrder.Station?.Code;
            // The target station comes from the shipping order. When it is unset, an outbound
            // station group of the shipping warehouse for the pile's model is used instead.
            if (string.IsNullOrEmpty(station))
            {
                //拣选任务中的建议目标站为空时，需要路线分配到站台
                //3.2 订单下发时，站台已分配的数据为空异常 - 需要手动路线分配处理相关的零头垛
                //3.1 获取发运仓库下的站台组
                var stnGroupCtl = AppRuntime.Service.Resolve<StationController>();
                var stationGroups = stnGroupCtl.GetStationGroups(shippingOrder.ShippingWareHouseId, pile.Model, StationGroupType.出库);
                if (!stationGroups.Any())
                {
                    throw new ValidationException("根据仓库{0}、托盘型号{1}查询不到出库类型的站台组".FormatWith(shippingOrder.ShippingWareHouse.Code, pile.Model));
                }
                // Only the first group is taken, so the order returned by GetStationGroups decides
                // which group is used.
                station = stationGroups[0].Code;
            }
            CreatePickOutTaskAndInstruct(lpn, shippingOrder, lotLpnOnhands, pile, startAddr, station);
        }

        //根据垛创建任务和指令
        private void CreatePickOutTaskAndInstruct(string lpn, ShippingOrder so, EntityList<LotLpnOnhand> onhands, Pile pile, string startAddr, string targetAddr)
        {
            var taskCtl = AppRuntime.Service.Resolve<TaskController>();
            var wcsCommCtl = AppRuntime.Service.Resolve<WcsCommonController>();
            var taskDatas = new List<TaskCollectData>();
            // Creates one 集货 task per stock row. Each row's StockTrans keeps the same location on
            // both sides and moves the quantity from the row's LPN to lpn. It is stored under key
            // 0 in a one-entry dictionary.
            foreach (var onhand in onhands)
            {
                var stockTranses = new Dictionary<double, StockTrans>();

                var stockTrans = new StockTrans
                {
                    FromLpn = onhand.Lpn,
                    FromLocationId = onhand.StorageLocationId,
                    FromOnhandState = onhand.State,
                    ToLpn = lpn,
                    ToLocationId = onhand.StorageLocationId,
                    ToOnhandState = onhand.State,
                    Qty = onhand.Qty,
                }; stockTranses.Add(0, stockTrans);
                //任务相关
                var taskColldata = new TaskCollectData();
                taskColldata.BaseTransactionData.OrderType = so.OrderType;
                taskColldata.BaseTransactionData.TransactionId = so.TransactionId;
                taskColldata.BaseTransactionData.TransactionType = TransactionType.下架;
                taskColldata.BaseTransactionData.BillId = so.Id;
                taskColldata.BaseTransactionData.BillNo = so.No;
                taskColldata.BaseTransactionData.TaskLevel = TaskLevel.高;
                taskColldata.BaseTransactionData.StorerCode = onhand.StorerCode;
                taskColldata.BaseTransactionData.ProjectNo = onhand.ProjectNo;
                taskColldata.BaseTransactionData.TaskNo = onhand.TaskNo;
                taskColldata.BaseTransactionData.OnhandState = onhand.State;
                taskColldata.BaseTransactionData.Remark = "集货LPN[{0}]从拣选站台移走".FormatWith(lpn);

                taskColldata.operationType = CYVIVO.Inventory.Task.OperationType.集货;
                taskColldata.StockTransList = stockTranses;
                taskColldata.SuggestFromStation = startAddr;
                taskColldata.ActualFromStation = startAddr;
                // The station is written as ActualToStaion here, whereas the allocation variant
                // writes SuggestToStation.
                taskColldata.ActualToStaion = targetAddr;
                // The task is pre-assigned to the current identity through both EmployeeIdList and
                // GetById.
                taskColldata.EmployeeIdList.Add(AppRuntime.IdentityId);
                taskColldata.GetById = AppRuntime.IdentityId;
                taskColldata.Item = onhand.Item;
                taskColldata.Lot = onhand.Lot;
                taskColldata.ItemExtProp = onhand.ItemExtProp;
                taskColldata.ItemExtPropName = onhand.ItemExtPropName;
                taskDatas.Add(taskColldata);
            }
            //垛表中的数据与库位不一致（一般情况是根据垛表中集货时，垛表中库位与库存LPN中的库位移动导致不一致的时候）
            if (taskDatas.Count < 1)
            {
                // Pile details are grouped by item, ext prop, lot, project, task number, onhand
                // state and storer, and each group becomes one task. Its quantity is the group sum
                // and its location comes from the first row. Example: two rows of the same item
                // and lot with Qty 3 and Qty 4 give one task with Qty 7.
                pile.PileDetailList.GroupBy(p => new { p.ItemId, p.ItemExtProp, p.LotId, p.ProjectNo, p.TaskNo, p.OnhandState, p.StorerCode }).ForEach(p =>
               {
                   var stockTranses = new Dictionary<double, StockTrans>();
                   var pileDetail = p.First();
                   var stockTrans = new StockTrans();
                   stockTrans.ToLpn = lpn;
                   stockTrans.FromLpn = lpn;
                   if (pileDetail.StorageLocationId.HasValue)
                   {
                       stockTrans.FromLocationId = pileDetail.StorageLocationId.Value;
                       stockTrans.ToLocationId = pileDetail.StorageLocationId.Value;
                   }
                   stockTrans.Qty = p.Sum(a => a.Qty);
                   stockTranses.Add(0, stockTrans);
                   var taskColldata = new TaskCollectData();
                   // Without a location id the transfer has no location, so the shipping warehouse
                   // is set as both the from and the to warehouse instead.
                   if (!pileDetail.StorageLocationId.HasValue)
                   {
                       taskColldata.FromWarehouseId = so.ShippingWareHouseId;
                       taskColldata.ToWarehouseId = so.ShippingWareHouseId;
                   }

                   taskColldata.BaseTransactionData.OrderType = so.OrderType;
                   taskColldata.BaseTransactionData.TransactionId = so.TransactionId;
                   taskColldata.BaseTransactionData.TransactionType = TransactionType.下架;
                   taskColldata.BaseTransactionData.BillId = so.Id;
                   taskColldata.BaseTransactionData.BillNo = so.No;
                   taskColldata.BaseTransactionData.BillDetailId = 0;
                   taskColldata.BaseTransactionData.BillDetailNo = "*";
                   taskColldata.BaseTransactionData.Remark = null;
                   taskColldata.BaseTransactionData.TaskLevel = TaskLevel.中;
                   taskColldata.BaseTransactionData.StorerCode = pileDetail.StorerCode;
                   taskColldata.BaseTransactionData.ProjectNo = pileDetail.ProjectNo;
                   taskColldata.BaseTransactionData.TaskNo = pileDetail.TaskNo;
                   taskColldata.BaseTransactionData.OnhandState = pileDetail.OnhandState;
                   taskColldata.ReleaseDate = DateTime.Now;
                   taskColldata.SuggestFromStation = startAddr;
                   taskColldata.ActualFromStation = startAddr;
                   taskColldata.ActualToStaion = targetAddr;
                   taskColldata.operationType = CYVIVO.Inventory.Task.OperationType.集货;
                   taskColldata.EmployeeIdList.Add(AppRuntime.IdentityId);
                   taskColldata.GetById = AppRuntime.IdentityId;
                   taskColldata.StockTransList = stockTranses;
                   taskColldata.Item = pileDetail.Item;
                   taskColldata.Lot = pileDetail.Lot;
                   taskColldata.ItemExtProp = pileDetail.ItemExtProp;
                   taskColldata.ItemExtPropName = pileDetail.ItemExtPropName;
                   taskDatas.Add(taskColldata);
               });
            }

            // When neither stock rows nor pile details produce a task, nothing is created and no
            // error is raised.
            if (taskDatas.Any())
            {
                //问题是有可能当前垛口上有多个任务，都要生成出库指令，允许创建多个任务，且将垛口上的垛都下到拣选站台，需要拆分指令
                var tasks = taskCtl.CreateTask(taskDatas);
                // Every created task id goes into the single pick instruct toward targetAddr, in
                // the shipping warehouse.
                var taskIds = tasks.Select(p => p.Id).ToList();
                //一个垛的拣货指令需要增加拣货站，拣货的目标站台会发生变化
                wcsCommCtl.CreateInstruct(so.ShippingWareHouseId, lpn, startAddr, targetAddr, InstructType.拣选, taskIds);
            }
        }

        /// <summary>
        /// 创建调拨集货式的出库中
        /// </summary>
        /// <param name="lpn"></param>
        /// <param name="startAddr"></param>
        /// <param name="pile"></param>
        /// <param name="strBillNo"></param>
        private void CreateAllotPickOutInstruct(string lpn, string startAddr, Pile pile, string strBillNo)
        {
            //1.库存调拨单
            var iaCtl = AppRuntime.Service.Resolve<InventoryAllocateController>();
            // strBillNo is the first entry of the pile's split BillNo, passed in by
            // CreateInstruct.
            var invallocate = iaCtl.GetInventoryAllocateByNo(strBillNo);
            if (invallocate == null)
            {
                throw new ValidationException("无法创建指令，根据垛号{0}在垛表中的单据号{1}查询不到库存调拨单信息".FormatWith(lpn, strBillNo));
            }
            // 调拨入库 allocations are rejected outright. For 直接调拨 and 两步调拨, the pallet must also
            // appear as a TargetLpn in the allocation details.
            if (invallocate.OrderType == OrderType.调拨入库)
            {
                throw new ValidationException("无法创建指令，调拨单据号{0}下的操作类型为：调拨入库。请求指令的LPN为：{1}".FormatWith(strBillNo, lpn));
            }
            if (invallocate.OrderType == OrderType.直接调拨 || invallocate.OrderType == OrderType.两步调拨)
            {
                if (!invallocate.InventoryAllocateDetailList.Any(p => p.TargetLpn == lpn))
                {
                    throw new ValidationException("无法创建指令，在调拨单据号{0}下的分配明细中的目标LPN查询不到该{1}LPN的明细（直接调拨、两步）"
                        .FormatWith(strBillNo, lpn));
                }
            }
            var onhandCtl = AppRuntime.Service.Resolve<InvOnhandController>();
            var lotLpnOnhands = onhandCtl.GetLotLpnOnhands(lpn, true);
            // Unlike the shipping-order variant, a pallet without stock rows is rejected here, so
            // there is no pile-detail fallback.
            if (lotLpnOnhands.Count == 0)
            {
                throw new ValidationException("垛号[{0}]库存不存在或不可用".L10nFormat(lpn));
            }
            // The full-allotment check applies only to 两步调拨 orders. 直接调拨 pallets reach task
            // creation without it.
            if (invallocate.OrderType == OrderType.两步调拨)
            {
                var assrignQty = lotLpnOnhands.Sum(p => p.AllottedQty);
                var qty = lotLpnOnhands.Sum(p => p.Qty);
                if (assrignQty != qty)
                {
                    throw new ValidationException("LPN:[{0}]下的库存分配数不等于库存现有量".L10nFormat(lpn));
                }
            }
            //2.站台组
            string station = string.Empty;
            if (invallocate.Station != null)
            {
                station = invallocate.Station.Code;
            }
            // The fallback station is the first outbound station group for the allocation's source
            // warehouse and the pile's model.
            if (string.IsNullOrEmpty(station))
            {
                //拣选任务中的建议目标站为空时，需要路线分配到站台
                //3.2 订单下发时，站台已分配的数据为空异常 - 需要手动路线分配处理相关的零头垛
                //3.1 获取发运仓库下的站台组
                var stnGroupCtl = AppRuntime.Service.Resolve<StationController>();
                var stationGroups = stnGroupCtl.GetStationGroups(invallocate.SourceWHId, pile.Model, StationGroupType.出库);
                if (!stationGroups.Any())
                {
                    throw new ValidationException("根据仓库{0}、托盘型号{1}查询不到出库类型的站台组".FormatWith(invallocate.SourceWHName, pile.Model));
                }
                station = stationGroups[0].Code;
            }
            CreateAllotPickOutTaskAndInstruct(lpn, invallocate, lotLpnOnhands, startAddr, station);
        }

        //根据垛创建调拨集货式任务和指令
        private void CreateAllotPickOutTaskAndInstruct(string lpn, InventoryAllocate invallocate, EntityList<LotLpnOnhand> onhands, string startAddr, string targetAddr)
        {
            var taskCtl = AppRuntime.Service.Resolve<TaskController>();
            var wcsCommCtl = AppRuntime.Service.Resolve<WcsCommonController>();
            var taskDatas = new List<TaskCollectData>();
            // For each stock row, the transfer starts at the allocation's PickToId and ends at the
            // row's own location, so the two sides can differ. The target station is only
            // suggested, and no employee list is filled.
            foreach (var onhand in onhands)
            {
                var stockTranses = new Dictionary<double, StockTrans>();

                var stockTrans = new StockTrans
                {
                    FromLpn = onhand.Lpn,
                    FromLocationId = invallocate.PickToId,
                    FromOnhandState = onhand.State,
                    ToLpn = lpn,
                    ToLocationId = onhand.StorageLocationId,
                    ToOnhandState = onhand.State,
                    Qty = onhand.Qty,
                };
                stockTranses.Add(0, stockTrans);
                //任务相关
                var taskColldata = new TaskCollectData();
                taskColldata.BaseTransactionData.OrderType = invallocate.OrderType;
                taskColldata.BaseTransactionData.TransactionId = invallocate.TransactionId;
                taskColldata.BaseTransactionData.TransactionType = TransactionType.下架;
                taskColldata.BaseTransactionData.BillId = invallocate.Id;
                taskColldata.BaseTransactionData.BillNo = invallocate.No;
                taskColldata.BaseTransactionData.TaskLevel = TaskLevel.高;
                taskColldata.BaseTransactionData.StorerCode = onhand.StorerCode;
                taskColldata.BaseTransactionData.ProjectNo = onhand.ProjectNo;
                taskColldata.BaseTransactionData.TaskNo = onhand.TaskNo;
                taskColldata.BaseTransactionData.OnhandState = onhand.State;
                taskColldata.BaseTransactionData.Remark = "调拨集货LPN[{0}]从拣选站台移走".FormatWith(lpn);
                taskColldata.operationType = CYVIVO.Inventory.Task.OperationType.集货;
                taskColldata.GetById = AppRuntime.IdentityId;
                taskColldata.StockTransList = stockTranses;
                taskColldata.Lot = onhand.Lot;
                taskColldata.Item = onhand.Item;
                taskColldata.SuggestFromStation = startAddr;
                taskColldata.ActualFromStation = startAddr;
                taskColldata.SuggestToStation = targetAddr;
                taskColldata.ItemExtProp = onhand.ItemExtProp;
                taskColldata.ItemExtPropName = onhand.ItemExtPropName;
                taskDatas.Add(taskColldata);
            }

            if (taskDatas.Any())
            {
                //问题是有可能当前垛口上有多个任务，都要生成出库指令，允许创建多个任务，且将垛口上的垛都下到拣选站台，需要拆分指令
                var tasks = taskCtl.CreateTask(taskDatas);
                // The instruct is created in the allocation's SourceWHId, not in the warehouse id
                // of the original request.
                var taskIds = tasks.Select(p => p.Id).ToList();
                //一个垛的拣货指令需要增加拣货站，拣货的目标站台会发生变化
                wcsCommCtl.CreateInstruct(invallocate.SourceWHId, lpn, startAddr, targetAddr, InstructType.拣选, taskIds);
            }
        }



        /// <summary>
        /// 根据拣货任务创建指令
        /// </summary>
        /// <param name="lpn"></param>
        /// <param name="startAddr"></param>
        /// <param name="task"></param>
        /// <param name="pile"></param>
        private void HandleLpnPickTaskDatas(string lpn, string startAddr, List<TaskManagement> tasks, Pile pile, double warehouseId)
        {
            var onhandCtl = AppRuntime.Service.Resolve<InvOnhandController>();
            // Three outcomes are checked in order: no stock rows, some allotted quantity, or all
            // stock free. The empty case must come first because All() on an empty list is true.
            // Example: rows with Qty 5 and AvailableQty 5 go back to the original location, but a
            // row with Qty 5, AvailableQty 3 and nothing allotted matches no branch, so nothing
            // happens.
            var lotLpnOnhands = onhandCtl.GetLotLpnOnhands(lpn, true);
            //做一次关闭任务
            if (!lotLpnOnhands.Any() && tasks.Any())
            {
                //出库任务生成，生成了下架过渡库位，但LPN没有用上下架过渡库位
                //根据停止时工厂确认出库：上层是出库指令没下达就关闭的任务给WCS才会做LPN的‘关闭’请求
                //此时里面的小车还没有取过垛，因此不需要取消LPN对应的库存分配，但需要扣除任务的分配库位释放已分配数量
                var loc = tasks[0].SuggestFromLoc;

                var warehouseCtl = AppRuntime.Service.Resolve<WarehouseController>();
                // Only the first task's source location is released. Its SuggestFromLoc was
                // eager-loaded by CreateInstruct, and false is passed in the third argument
                // position.
                warehouseCtl.UpdateLocationLock(loc.Id, null, false);

                // For a slot deeper than 0, the slot one step nearer in the same routeway, row,
                // layer and column is released too. Example: a source at Depth 2 also releases
                // Depth 1, while Depth 0 releases only itself.
                if (loc.Depth > 0)
                {
                    warehouseCtl.UpdateLocationLock(loc.RoutewayId, loc.RowNo, loc.LayerNo, loc.ColumnNo, loc.Depth - 1, false);
                }
                //任务表不用更新
            }
            else if (lotLpnOnhands.Any(p => p.AllottedQty > 0))
            {
                //1.存在已分配份额库存，则返回回原库位 
                HandleHasAllottedQtyOnhand(lpn, startAddr, tasks, pile, warehouseId);
            }
            else if (lotLpnOnhands.All(p => p.Qty == p.AvailableQty && p.AvailableQty > 0))
            {
                //2.若出库任务全部关闭，剩下有拣选的盘点任务，则无需要回库
                CreatePickBackLocInstruct(lpn, tasks.FirstOrDefault(), lotLpnOnhands, startAddr, pile.BillNo);

            }
        }
        /// <summary>
        /// 存在已分配份额库存时，判断是否都拣货完毕，确认去其他拣货站台还是返回回原库位
        /// </summary>
        /// <param name="lpn"></param>
        /// <param name="startAddr"></param>
        /// <param name="task"></param>
        /// <param name="pile"></param>
        private void HandleHasAllottedQtyOnhand(string lpn, string startAddr, List<TaskManagement> tasks, Pile pile, double warehouseId)
        {
            var taskCtl = AppRuntime.Service.Resolve<TaskController>();
            var wcsCommCtl = AppRuntime.Service.Resolve<WcsCommonController>();
            // Pile bill numbers are split so each one can be matched. First, only this pallet's
            // tasks routed to the current station are examined.
            string[] billNo = pile.BillNo.Split(',');
            var filterTasks = tasks.Where(p => p.SuggestFromLpn == lpn
              && p.SuggestToStation == startAddr
              && billNo.Contains(p.BillNo)).ToList();
            if (filterTasks.Any(p => p.State == TaskState.Execute || p.State == TaskState.Executable || p.State == TaskState.Accept || p.State == TaskState.Doing))
            {
                //如果還存在 執行中的任務，表示拣货还没完毕，不能处理
                if (filterTasks.Any(p => p.State == TaskState.Execute || p.State == TaskState.Executable || p.State == TaskState.Accept))
                {
                    throw new ValidationException("当前站台:[{0}]未拣货完毕".L10nFormat(startAddr));
                }
                // All active tasks at this station are Doing at this point. When they span several
                // bills, only the first bill in order of appearance is released, and the rest stay
                // Doing for a later request. Example: Doing tasks for bills X, X and Y release the
                // two X tasks.
                var tmpFilterTasks = filterTasks.Where(p => p.State == TaskState.Doing).ToList();
                List<string> billNos = tmpFilterTasks.Select(p => p.BillNo).Distinct().ToList();
                var taskIds = new List<double>();
                if (billNos.Count > 1)
                {
                    taskIds.AddRange(tmpFilterTasks.Where(p => p.BillNo == billNos.FirstOrDefault()).Select(t => t.Id).ToList());
                }
                else
                {
                    taskIds.AddRange(tmpFilterTasks.Select(t => t.Id).ToList());
                }

                //释放任务  （任务强分配逻辑在release方法中执行）
                taskCtl.ReleaseTasks(taskIds);
            }
            else
            {
                //存在多箱拆拣货任务，下发多个指令
                var taskSources = tasks
                   .Where(p => p.SuggestFromLpn == lpn && billNo.Contains(p.BillNo) && p.State == TaskState.Doing).ToList();
                //已拣货完，还有其余的箱子需要拣货，创建指令到其他拣货站台（一个站台可能有2个及以上的单子需要拣货，创建一次指令，这样都创建指令，会造成重复创建的指令）
                if (taskSources != null && taskSources.Any())
                {
                    // This branch is reached when no task at this station is still active. The
                    // pallet's remaining Doing tasks, wherever they are routed, decide the next
                    // station. Distinct non-empty suggested stations are kept in order of
                    // appearance, and only the first gets an instruct. Example: stations S2, S2
                    // and S3 send one instruct to S2 carrying two task ids, and S3 waits for a
                    // later request.
                    var nextStation = taskSources.Where(a => a.SuggestToStation.Length > 0)
                                      .Select(p => p.SuggestToStation).Distinct().ToList();
                    if (nextStation == null || nextStation.Count < 1 || string.IsNullOrEmpty(nextStation[0]))
                    {
                        throw new ValidationException("当前站台:[{0}]拣货完毕时，检查到还有拣选任务，需要创建去其他拣货站台指令时异常，查询到对应的任务中的建议目标站为空异常，垛号为:[{1}]"
                            .L10nFormat(startAddr, lpn));
                    }
                    //获取当前垛要去下一个相同的流向的所有任务，合并生成拣货指令（小车分配的时候，会过滤不同流向的垛，因此同一个流向的垛，可以进行合并）
                    var filterTaskSource = taskSources.Where(p => p.SuggestToStation == nextStation[0]);
                    var taskIds = filterTaskSource.Select(t => t.Id).Distinct().ToList();
                    wcsCommCtl.CreateInstruct(warehouseId, lpn, startAddr, nextStation[0], InstructType.拣选, taskIds);
                }
                else
                {
                    throw new ValidationException("当前站台:[{0}]拣货完毕时，检查到还有拣选任务，需要创建去其他拣货站台指令时异常，根据垛表中的单据号查询不到执行中的任务，垛号为:[{1}]"
                        .L10nFormat(startAddr, lpn));
                }
            }
        }

        /// <summary>
        /// 创建单改指回原库位的指令
        /// </summary>
        /// <param name="lpn">垛号</param>
        /// <param name="task">任务</param>
        /// <param name="onhands">库存对象</param>
        /// <param name="startAddr">站台</param>
        /// <param name="billNo">拣选任务单据号</param>
        private void CreatePickBackLocInstruct(string lpn, TaskManagement task, EntityList<LotLpnOnhand> onhands, string startAddr, string billNo)
        {
            var taskCtl = AppRuntime.Service.Resolve<TaskController>();
            var wcsCommCtl = AppRuntime.Service.Resolve<WcsCommonController>();
            var taskDatas = new List<TaskCollectData>();
            // Creates one 回原库位拣货 task per stock row. Each is a same-location transfer to lpn, all
            // under the given bill number with BillId 0 and transaction type 单改指.
            foreach (var onhand in onhands)
            {
                var stockTranses = new Dictionary<double, StockTrans>();
                var stockTrans = new StockTrans
                {
                    FromLpn = onhand.Lpn,
                    FromLocationId = onhand.StorageLocationId,
                    FromOnhandState = onhand.State,
                    ToLpn = lpn,
                    ToLocationId = onhand.StorageLocationId,
                    ToOnhandState = onhand.State,
                    Qty = onhand.Qty,
                };
                stockTranses.Add(0, stockTrans);
                //任务相关
                var taskColldata = new TaskCollectData();
                taskColldata.BaseTransactionData.OrderType = task.OrderType;
                // The transaction id comes from the first pick task and must be set, because
                // reading Value on a null TransactionId throws InvalidOperationException.
                taskColldata.BaseTransactionData.TransactionId = task.TransactionId.Value;
                taskColldata.BaseTransactionData.TransactionType = TransactionType.单改指;
                taskColldata.BaseTransactionData.BillId = 0;
                taskColldata.BaseTransactionData.BillNo = billNo;
                taskColldata.BaseTransactionData.TaskLevel = TaskLevel.中;
                taskColldata.BaseTransactionData.StorerCode = onhand.StorerCode;
                taskColldata.BaseTransactionData.ProjectNo = onhand.ProjectNo;
                taskColldata.BaseTransactionData.TaskNo = onhand.TaskNo;
                taskColldata.BaseTransactionData.OnhandState = onhand.State;
                taskColldata.BaseTransactionData.Remark = "单据号:[{0}]按原库位拣货回库".FormatWith(billNo);
                taskColldata.operationType = CYVIVO.Inventory.Task.OperationType.回原库位拣货;
                taskColldata.StockTransList = stockTranses;
                taskColldata.Item = onhand.Item;
                taskColldata.Lot = onhand.Lot;
                taskColldata.ItemExtProp = onhand.ItemExtProp;
                taskColldata.ItemExtPropName = onhand.ItemExtPropName;
                taskDatas.Add(taskColldata);
            }

            if (taskDatas.Any())
            {
                var tasks = taskCtl.CreateTask(taskDatas);
                var taskIds = tasks.Select(p => p.Id).ToList();
                // The destination is the first stock row's StorageLocation, so the instruct takes
                // every row's tasks back to where that first row is stored.
                wcsCommCtl.CreateInstruct(lpn, startAddr, onhands.FirstOrDefault().StorageLocation, InstructType.上架,
                    taskIds);
            }
        }

        /// <summary>
        /// 释放需要释放的库位数据
        /// </summary>
        /// <param name="lpns">垛集合</param>
        /// <param name="tasks">任务集合</param>
        /// <param name="onhands">库存集合</param>
        private void ReleaseLocDatas(List<string> lpns, EntityList<TaskManagement> tasks, EntityList<LotLpnOnhand> onhands)
        {
            #region 变量
            var itemCtl = AppRuntime.Service.Resolve<CYVIVO.WMS.Common.ItemExtController>();
            var wareCtl = AppRuntime.Service.Resolve<WarehouseController>();
            var plabelCtl = AppRuntime.Service.Resolve<PackingLabelSnService>();
            var stockCtl = AppRuntime.Service.Resolve<InvTransactionController>();


            // Every task must carry an ItemId, because Value is read on each one.
            var itemIds = tasks.Select(p => p.ItemId.Value).Distinct().ToList();
            //获取物料特性
            var itemAllStockDatas = itemCtl.GetItemStockData(itemIds);
            var itemAllStockDic = itemAllStockDatas.ToDictionary(p => p.ItemId);



            //获取任务源表ID，更新任务指示，获得关联领料、销售单据的信息
            var shinrOrderAssignTaskIds = tasks.Select(p => p.TaskSourceId).Distinct().ToList();
            var pickOpts = new EagerLoadOptions();
            pickOpts.LoadWith(ShippingOrderAssign.LotLpnOnhandProperty);
            // A task's TaskSourceId holds its shipping order assign id, as
            // HandleShippingOrderAssignData also relies on. Assigns are loaded with their
            // LotLpnOnhand because FreeCellInvCollectData reads its state, storer, task number and
            // project number.
            var onhandAssigns = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderAssignByIds(shinrOrderAssignTaskIds, pickOpts);
            //存储集合
            var locIds = onhands.Select(p => p.StorageAreaId).Distinct().ToList();
            // Despite its name, locIds holds storage area ids, which key areaOperationDict.
            // areaLocationDic maps each stock location to the area of its first stock row, for the
            // SN remapping below.
            var areaLocationDic = onhands.GroupBy(p => p.StorageLocationId).ToDictionary(p => p.Key, p => p.First().StorageAreaId);
            var areaOperationDict = wareCtl.GetStorageAreaOperations(locIds).ToDictionary(p => p.StorageAreaId);

            //SN查询，后续会有转移
            var sns = new List<LabelSnLocationData>();
            #endregion
            #region 处理释放sn数据
            // SN locations are loaded only when at least one item is serial-numbered with model
            // 出库扫描. Otherwise sns stays empty and the SN step inside the transaction changes
            // nothing.
            if (itemAllStockDic.Any(p => p.Value != null && p.Value.IsSerialNumber == true && p.Value.SerialModel == SerialModel.出库扫描))
            {
                sns.AddRange(plabelCtl.GetLabelSnLocationDatasByLpns(lpns));
            }
            #endregion
            #region 处理库存相关的值
            var invCollectDataList = new List<CYVIVO.Inventory.TransactionProcessing.InvCollectData>();
            var locIds1 = new List<double>();
            // All writes below share one WMS transaction scope. Complete is called last, so it is
            // reached only if every step before it ran without throwing.
            using (var tran = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                // HandleShippingOrderAssignData only changes objects in memory and fills
                // invCollectDataList and locIds1. The stock transaction and the saves that follow
                // are what persist those changes.
                HandleShippingOrderAssignData(lpns, onhandAssigns, tasks, areaOperationDict, invCollectDataList, locIds1);
                if (invCollectDataList.Any())
                {
                    stockCtl.InvTransaction(invCollectDataList);
                }
                RF.Save(onhandAssigns);
                RF.Save(tasks);
                #region 处理sn
                sns.ForEach(sn =>
                {
                    // An SN at a known stock location moves to its area's down-transit location,
                    // and SNs elsewhere keep their location. The indexer throws
                    // KeyNotFoundException if that area has no operation entry.
                    if (sn.StorageLocationId.HasValue && areaLocationDic.TryGetValue(sn.StorageLocationId.Value, out double areaId))
                    {
                        sn.StorageLocationId = areaOperationDict[areaId]?.DownTransitLocationId;
                    }
                });

                UpdateLabelSns(sns);
                #endregion
                // locIds1 holds the assigns' former picking locations. They are released last,
                // still inside the transaction.
                if (locIds1.Any())
                {
                    UpdateLpnLocationLock(locIds1, false);
                }
                tran.Complete();
            }
            #endregion
        }

        /// <summary>
        /// 更新唯一码位置（下架巷道）
        /// </summary>
        private void UpdateLabelSns(IList<LabelSnLocationData> labelSns)
        {
            if (labelSns == null || !labelSns.Any())
            {
                return;
            }
            var labelSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();
            //获得库位分组集合(库区),再循环按分组更新唯一码,应该就是先出库下架过渡巷道再拣货下架到站台巷道
            var groupLocations = labelSns.Where(p => p.StorageLocationId.HasValue && p.StorageLocationId > 0)
                .GroupBy(p => p.StorageLocationId.Value)
                .Select(p => new { Key = p.Key, Details = p.ToList() });
            // Only SNs with a location id above 0 are updated, with one UpdatePackingLabelSns call
            // per location. Example: SNs at locations 7, 7 and 9 give two calls, one carrying two
            // ids and one carrying one.
            foreach (var item in groupLocations)
            {
                var plabelIds = item.Details.Select(p => p.Id).ToList();
                labelSnService.UpdatePackingLabelSns(plabelIds, query =>
                {
                    query.Set(p => p.StorageLocationId, item.Key);
                });
            }
        }
        /// <summary>
        /// 释放分配任务，并将库存数据由分配转为待移动
        /// </summary>
        /// <param name="lpns">垛号集合</param>
        /// <param name="shippingOrderAssigns">发运单分配任务</param>
        /// <param name="tasks">本地任务</param>
        /// <param name="areaOperationDict">库区作业配置</param>
        /// <param name="invCollectDataList">库存数据收集</param>
        /// <param name="locIds">释放库位集合</param>
        private void HandleShippingOrderAssignData(List<string> lpns, EntityList<ShippingOrderAssign> shippingOrderAssigns, EntityList<TaskManagement> tasks, Dictionary<double, StorageAreaOperation> areaOperationDict, List<CYVIVO.Inventory.TransactionProcessing.InvCollectData> invCollectDataList, List<double> locIds)
        {
            // The current employee's code, or null if no employee is found, is stamped on every
            // stock transaction built here.
            var employee = GetById<Employee>(AppRuntime.IdentityId);
            // Only assigns whose Lpn is among the requested pallets are touched. Other assigns of
            // the same orders stay as they are.
            shippingOrderAssigns.Where(p => lpns.Contains(p.Lpn)).ForEach(assign =>
            {
                areaOperationDict.TryGetValue(assign.StorageAreaId, out StorageAreaOperation areaOperation);
                // The assign's storage area must have a down-transit location configured.
                // Otherwise the release throws before the transaction completes.
                if (areaOperation == null || !areaOperation.DownTransitLocationId.HasValue)
                {
                    throw new CYVIVO.Domain.Validation.ValidationException(
                              "订单分配明细ID:[{0}]分配库位:[{1}]对应的库区未维护下架过渡库位"
                                  .L10nFormat(assign.AssignerId, assign.SourceStorageLocation.Code));
                }

                //1.更新库存
                invCollectDataList.Add(FreeCellInvCollectData(
                assign.ShippingOrder, 
                assign.ShippingOrderDetail, 
                assign, 
                employee?.Code, 
                areaOperation.DownTransitLocationId.Value));

                //2.更新发运单分配任务实体的 分配库位 及 拣选库位 --实现将拣选库位上的LPN释放，移动到该发运单中需要作业的分拣口处
                assign.SourceStorageLocationId = areaOperation.DownTransitLocationId.Value;
                // SourceStorageLocationId was read by FreeCellInvCollectData just above, while it
                // still held the old location, so the stock moves from there to the down-transit
                // location. Likewise, the old picking location is recorded here before it is
                // overwritten, so that ReleaseLocDatas can release it.
                if (assign.PickingStorageLocationId.HasValue) locIds.Add(assign.PickingStorageLocationId.Value);
                // When the picking area and the storage area match, the same down-transit location
                // is reused. Otherwise the picking area must have its own down-transit location
                // configured.
                if (assign.PickingAreaId == assign.StorageAreaId)
                {
                    assign.PickingStorageLocationId = areaOperation.DownTransitLocationId.Value;
                }
                else
                {
                    areaOperationDict.TryGetValue(assign.PickingAreaId, out StorageAreaOperation pickAreaOperation);
                    if (pickAreaOperation == null || !pickAreaOperation.DownTransitLocationId.HasValue)
                    {
                        throw new ValidationException("订单分配明细ID:[{0}]拣货库位:[{1}]对应的库区未维护下架过渡库位".L10nFormat(assign.AssignerId, assign.PickingStorageLocation.Code));

                    }
                    else
                    {
                        assign.PickingStorageLocationId = pickAreaOperation.DownTransitLocationId.Value;
                    }
                }
                //3.任务管理
                tasks.Where(t => t.TaskSourceId == assign.Id && t.FromAreaId.HasValue).ForEach(task =>
                {
                    // Each task of this assign with a FromAreaId gets the down-transit location of
                    // its own area. An area other than the assign's storage area must be present
                    // in areaOperationDict, or the indexer throws.
                    task.SuggestFromLocId = task.FromAreaId == assign.StorageAreaId
                                    ? areaOperation.DownTransitLocationId : areaOperationDict[task.FromAreaId.Value]?.DownTransitLocationId;

                });
            });
        }

        /// <summary>
        /// Builds one stock transaction that moves the assign's full AssignQty on the same LPN from
        /// SourceStorageLocationId to toLocId, keeping the onhand state unchanged. It is billed
        /// against the shipping order detail as a 拣货 transaction.
        /// </summary>
        private CYVIVO.Inventory.TransactionProcessing.InvCollectData FreeCellInvCollectData(ShippingOrder shippingOrder, ShippingOrderDetail shippingOrderDetail, ShippingOrderAssign assign, string employeeNo, double toLocId)
        {
            var invCollectData = new CYVIVO.Inventory.TransactionProcessing.InvCollectData();
            var stockTrans = new CYVIVO.Inventory.Transactions.StockTrans
            {
                FromLpn = assign.Lpn,
                FromLocationId = assign.SourceStorageLocationId,
                FromOnhandState = assign.LotLpnOnhand.State,
                ToLpn = assign.Lpn,
                ToLocationId = toLocId,
                ToOnhandState = assign.LotLpnOnhand.State,
                Qty = assign.AssignQty

            };
            var baseTransaction = new CYVIVO.Inventory.TransactionProcessing.BaseTransactionData
            {
                StorerCode = assign.LotLpnOnhand.StorerCode,
                BillNo = shippingOrder.No,
                BillId = shippingOrder.Id,
                BillDetailNo = shippingOrderDetail.LineNo,
                BillDetailId = shippingOrderDetail.Id,
                TaskNo = assign.LotLpnOnhand.TaskNo,
                ProjectNo = assign.LotLpnOnhand.ProjectNo,
                OrderType = shippingOrder.OrderType,
                TransactionId = shippingOrder.TransactionId,
                TransactionType = CYVIVO.Inventory.Transactions.TransactionType.拣货,
                EmployeeNo = employeeNo,
                SupplierId = shippingOrder.SupplierId,
                CustomerId = shippingOrder.CustomerId,
                EnterpriseId = shippingOrder.EnterpriseId
               ,


            };
            // Purchase fields are filled only for 采购出库 orders. ConvertFigre stays 0 when the
            // detail has no PurchaseOrderDetailId.
            if (shippingOrder.OrderType == OrderType.采购出库)
            {
                baseTransaction.PurchaseQty = shippingOrderDetail.PurchasePickingQty;
                baseTransaction.PurchaseUnit = shippingOrderDetail.PurchaseUnit;
                baseTransaction.ConvertFigre = shippingOrderDetail.PurchaseOrderDetailId.HasValue
                                               ? shippingOrderDetail.ConvertFigre
                                               : 0;
            }
            invCollectData.baseTransactionData = baseTransaction;
            invCollectData.ItemExtProp = shippingOrderDetail.ItemExtProp;
            invCollectData.ItemExtPropName = shippingOrderDetail.ItemExtPropName;
            invCollectData.item = assign.Item;
            invCollectData.lot = assign.Lot;
            invCollectData.stockTrans = stockTrans;
            invCollectData.isValidateState = false;
            invCollectData.isFromAllottedQty = true;
            invCollectData.isToAllottedQty = true;
            invCollectData.IsUpdatePile = false;//WCS会直接对数据库进行写入，此处不用更新垛数据
            return invCollectData;
        }


        /// <summary>
        /// 处理销售单、领料单取消类型的取消指令
        /// </summary>
        /// <param name="pileDatas">垛数据</param>
        /// <param name="successLpns">成功lpn</param>
        /// <param name="unSuccessLpns">不成功lpn</param>
        private void HandleCancelOutWHData(List<Pile> pileDatas, List<string> successLpns, List<string> unSuccessLpns)
        {
            var employeeCode = AppRuntime.Service.Resolve<CYVIVO.Resources.Employees.EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
            var soCtl = AppRuntime.Service.Resolve<ShippingOrderController>();
            var taskCtl = AppRuntime.Service.Resolve<TaskController>();
            var instructCtl = AppRuntime.Service.Resolve<InstructController>();
            var billNos = pileDatas.Select(p => p.BillNo).Distinct().ToList();
            if (!billNos.Any())
            {
                throw new ValidationException("根据LPN查询垛表中的单据号无法查询到发运单号");
            }
            // Bill numbers are joined and split again so that comma-joined pile values become
            // single numbers. Example: piles holding "A,B" and "C" give ["A,B","C"], then "A,B,C",
            // then ["A","B","C"].
            var concatBillNo = string.Join(",", billNos);
            billNos = concatBillNo.Split(',').ToList();
            var shippingOrders = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrders(billNos);
            var executeAssignIds = new List<double>();
            var closeDtid = new List<double>();
            var unLockLocIds = new List<double>();

            var pInvCollectDataList = new List<CYVIVO.Inventory.TransactionProcessing.InvCollectData>();

            shippingOrders.ForEach(bill =>
            {
                bill.ShippingOrderDetailList.ForEach(k =>
                {
                    // Only assigns still flagged IsUnconfirmAssigning are handled. The flag is
                    // cleared for pallets in either list, while assigns of other pallets keep it.
                    bill.ShippingOrderAssignList.Where(p => p.ShippingOrderDetailId == k.Id && p.IsUnconfirmAssigning).ForEach(a =>
                    {
                        if (unSuccessLpns.Contains(a.Lpn))
                        {
                            a.IsUnconfirmAssigning = false;
                            // A failed cancel keeps its allocation. The assign id is remembered so
                            // that its Picking tasks can be returned to Doing below.
                            executeAssignIds.Add(a.Id);
                        }
                        // A successful cancel releases the allocation. The detail and source
                        // location are recorded, and AddSoCollectData receives the assign while it
                        // is still intact. Only after that are the confirmation and picking fields
                        // cleared.
                        if (successLpns.Contains(a.Lpn))
                        {
                            a.IsUnconfirmAssigning = false;
                            if (!closeDtid.Contains(a.ShippingOrderDetailId))
                            {
                                closeDtid.Add(a.ShippingOrderDetailId);
                            }
                            if (!unLockLocIds.Contains(a.SourceStorageLocationId))
                            {
                                unLockLocIds.Add(a.SourceStorageLocationId);
                            }
                            //取消指令（出库）时，没有分配库位指定，则需要释放库存
                            pInvCollectDataList.Add(soCtl.AddSoCollectData(bill, k, a, 1, employeeCode));
                            a.IsConfirm = false;
                            a.AssignerId = null;
                            a.AssignDate = null;
                            a.PickingQty = null;
                            a.PickingStorageLocationId = null;
                            a.PickingLpn = string.Empty;
                            a.PickingLotId = null;
                            a.PickingLotLpnOnhandId = null;
                            // The detail's assigned quantities drop by the assign's share.
                            // Example: a detail AssignQty of 10 with an assign of 4 leaves 6. A
                            // null or non-positive PurchaseAssignQty subtracts 0.
                            k.AssignQty -= a.AssignQty;
                            k.PurchaseAssignQty -= a.PurchaseAssignQty > 0 ? a.PurchaseAssignQty ?? 0 : 0;
                        }
                    });
                    // Detail state is recomputed once per detail, after all of its assigns have
                    // been processed.
                    AppRuntime.Service.Resolve<ShippingOrderService>().UpdateSoDtlState(k);
                }
                   );
            });
            var iavc = AppRuntime.Service.Resolve<CYVIVO.Inventory.Transactions.InvTransactionController>();
            // Inventory is released for all bills in one call. Order states are recomputed and the
            // orders saved only after that.
            iavc.AllotInvTransaction(pInvCollectDataList);
            AppRuntime.Service.Resolve<ShippingOrderService>().UpdateShippingOrderState(shippingOrders.ToList());
            RF.Save(shippingOrders);
            //回退已拣货中任务为任务状态为执行中
            if (executeAssignIds.Any())
            {
                // Reverts only 分配 and 拣选 tasks still in Picking whose TaskSourceId is a failed
                // assign and whose bill is among the split bills. They are reclaimed by the
                // current identity with a fresh BeginDate.
                taskCtl.UpdateTasks(query =>
                {
                    query.Set(p => p.State, TaskState.Doing)
                         .Set(p => p.BeginDate, DateTime.Now)
                          .Set(p => p.GetById, AppRuntime.IdentityId)
                        .Where(p => (p.OperationType == CYVIVO.Inventory.Task.OperationType.分配 || p.OperationType == CYVIVO.Inventory.Task.OperationType.拣选)
                        && p.State == TaskState.Picking && executeAssignIds.Contains(p.TaskSourceId) && billNos.Contains(p.BillNo));
                });
            }
            //出库任务每次都关闭
            if (closeDtid.Any())
            {
                // Closing matches tasks by BillDtlId, so every Picking 分配 or 拣选 task of a released
                // detail is finished, not only the task of the cancelled assign.
                taskCtl.UpdateTasks(query =>
                {
                    query.Set(p => p.State, TaskState.Finsh)
                         .Set(p => p.CloseDate, DateTime.Now)
                          .Set(p => p.CloseById, AppRuntime.IdentityId)
                        .Where(p => (p.OperationType == CYVIVO.Inventory.Task.OperationType.分配 || p.OperationType == CYVIVO.Inventory.Task.OperationType.拣选)
                        && p.State == TaskState.Picking && closeDtid.Contains(p.BillDtlId) && billNos.Contains(p.BillNo));
                });


            }
            // Instructs are cancelled only for successful LPNs. Failed ones keep their instruct
            // status.
            if (successLpns.Any())
            {
                instructCtl.UpdateLpnInstructWmsStatus(successLpns, CYVIVO.WMS.WMSStatus.Cancel);
            }
            if (unLockLocIds.Any())
            {
                // Source locations of released assigns are freed through the same out-lock update
                // that ReleaseLocDatas uses.
                UpdateLpnLocationLock(unLockLocIds, false);
            }
        }

        /// <summary>
        /// 处理移库计划取消类型的取消指令
        /// </summary>
        /// <param name="pileDatas">垛数据</param>
        /// <param name="successLpns">成功lpn</param>
        /// <param name="unSuccessLpns">不成功lpn</param>
        private void HandleCancelMoveData(List<Pile> pileDatas, List<string> successLpns, List<string> unSuccessLpns)
        {
            // Move orders are looked up by the pile bill numbers as stored, without the comma join
            // and split of the shipping and allocation handlers.
            var billNos = pileDatas.Select(f => f.BillNo).Distinct().ToList();
            var moveCtl = AppRuntime.Service.Resolve<CYVIVO.WMS.INV.Move.InventoryMoveController>();
            var taskCtl = AppRuntime.Service.Resolve<TaskController>();
            var instructCtl = AppRuntime.Service.Resolve<InstructController>();
            var warehourseCtl = AppRuntime.Service.Resolve<WarehouseController>();
            var moveOrders = moveCtl.GetInventoryMoves(billNos);
            List<double> locIds = new List<double>();
            List<double> targetLocIds = new List<double>();
            moveOrders.ForEach(p =>
          {
              // For failed LPNs, the move details are reopened by clearing IsClosing. Their tasks
              // are then fetched by order type and detail ids and run once more through
              // ExcuteTasks.
              if (unSuccessLpns.Any())
              {
                  //未确认释放
                  p.InventoryMoveDetailList.Where(f => unSuccessLpns.Contains(f.SourceLpn)).ForEach(f => f.IsClosing = false);
                  var idtl = p.InventoryMoveDetailList.Where(f => unSuccessLpns.Contains(f.SourceLpn))
                      .Select(f => f.Id).ToList();
                  if (idtl.Count > 0)
                  {
                      var tasks = taskCtl.GetTaskManagements(p.OrderType, idtl);
                      //执行一次任务
                      taskCtl.ExcuteTasks(tasks, true, "", true);
                  }
              }
              if (successLpns.Any())
              {
                  // Only successful details already marked IsClosing are closed. A successful LPN
                  // whose detail is not closing is left untouched.
                  var finishInvMoveDetails = p.InventoryMoveDetailList.Where(f => successLpns.Contains(f.SourceLpn) && f.IsClosing).ToList();
                  //问题2：任务未完结，配置的规则也不是“完成”任务的时候才改的待移动
                  //释放机制掉换到执行中的时候
                  taskCtl.CloseTask(p.OrderType, finishInvMoveDetails.Select(f => f.Id).ToList());

                  // Tasks are closed before the move details are confirmed closed. Each order is
                  // saved once, after both lists have been handled.
                  moveCtl.ConfirmCloseMoveDtl(p, finishInvMoveDetails);

                  locIds.AddRange(finishInvMoveDetails.Select(f => f.SourceLocationId).ToList());
                  targetLocIds.AddRange(finishInvMoveDetails.Where(f => f.TargetLocationId.HasValue).Select(f => f.TargetLocationId.Value).ToList());
              }
              RF.Save(p);
          });
            // Lock release runs only when at least one detail was closed. Target locations are
            // then handled only if they are automated 立库 locations.
            if (locIds.Count > 0)
            {
                locIds = locIds.Distinct().ToList();
                targetLocIds = targetLocIds.Distinct().ToList();
                UpdateLpnLocationLock(locIds, false);
                var targets = warehourseCtl.GetStorageLocationsForAuto(targetLocIds);

                var updateInLockFalse = new List<double>();
                var updateOutLockFalse = new List<double>();
                targets.Where(f => targetLocIds.Contains(f.Id) && f.LibraryType == LibraryType.立库 && f.IsAutomatedStorage).ForEach(p =>
                {
                    // A target slot loses its in-lock.
                    p.IsInLock = false;
                    updateInLockFalse.Add(p.Id);
                    if (!p.IsMaxDepth)
                    {
                        // For a target that is not the deepest slot, the deepest slot of the same
                        // area, row, column and layer is looked for only among the fetched
                        // targets. If found, it goes to the out-lock release list.
                        updateOutLockFalse.AddRange(targets.Where(f => f.AreaId == p.AreaId && f.RowNo == p.RowNo && f.ColumnNo == p.ColumnNo && f.LayerNo == p.LayerNo && f.IsMaxDepth).Select(f => f.Id).ToList());
                    }

                });
                warehourseCtl.BatchUpdateLocationLock(updateInLockFalse, false);

                warehourseCtl.BatchUpdateLocationLock(updateOutLockFalse, null, false);
            }
            if (successLpns.Any())
            {
                instructCtl.UpdateLpnInstructWmsStatus(successLpns, CYVIVO.WMS.WMSStatus.Cancel);
            }
        }

        /// <summary>
        /// 处理库存调拨单取消类型的取消指令
        /// </summary>
        /// <param name="pileDatas">垛数据</param>
        /// <param name="successLpns">成功lpn</param>
        /// <param name="unSuccessLpns">不成功lpn</param>
        private void HandleCancelAllocateData(List<Pile> pileDatas, List<string> successLpns, List<string> unSuccessLpns)
        {
            var employeeCode = AppRuntime.Service.Resolve<CYVIVO.Resources.Employees.EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
            var iaCtl = AppRuntime.Service.Resolve<InventoryAllocateController>();
            var taskCtl = AppRuntime.Service.Resolve<TaskController>();
            var instructCtl = AppRuntime.Service.Resolve<InstructController>();
            var billNos = pileDatas.Select(p => p.BillNo).Distinct().ToList();
            if (billNos.Count < 1)
            {
                throw new ValidationException("根据LPN查询垛表中的单据号无法查询到库存调拨单");
            }
            // Uses the same join-and-split step as the shipping order handler, so a pile holding
            // "A,B" fetches both allocations.
            var concatBillNo = string.Join(",", billNos);
            billNos = concatBillNo.Split(',').ToList();
            var invAllocates = iaCtl.GetInventoryAllocates(billNos);
            var executeDtid = new List<double>();
            var closeDtid = new List<double>();
            var unLockLocIds = new List<double>();
            invAllocates.ForEach(invallocate =>
            {
                // Requirement ids and inventory records are collected per allocation, and the
                // inventory transaction runs once per allocation.
                var closeRequirementId = new List<double>();
                var pInvCollectDataList = new List<CYVIVO.Inventory.TransactionProcessing.InvCollectData>();
                invallocate.InventoryAllocateDetailList.Where(a => a.IsUnconfirmAssigning).ForEach(p =>
                {
                    //此处不应该修改IsConfirm的值，因为确认分配后的流程，可能来自直接调拨比较特别，需要做订单释放，利用了此处的IsConfirm==false
                    //表示，IsUnconfirmAssigning状态只有在处理指令指示立即下单的拣货指示任务的时候有用；拣货指示的时候会阻止用户做库存调拨释放;
                    //如果执行中下发的拣货指示被取消，仍然不能释放库存调拨订单，这也是暂时不做处理的原因
                    p.IsUnconfirmAssigning = false;

                    //未确认释放
                    if (unSuccessLpns.Contains(p.Lpn))
                    {
                        // Each id is added once even if a detail is seen again. These ids are
                        // later matched against task TaskSourceId.
                        if (!executeDtid.Contains(p.Id))
                        {
                            executeDtid.Add(p.Id);
                        }
                    }
                    if (successLpns.Contains(p.Lpn))
                    {
                        if (!closeDtid.Contains(p.Id))
                        {
                            closeDtid.Add(p.Id);
                        }
                        if (!unLockLocIds.Contains(p.SourceStorageLocationId))
                        {
                            unLockLocIds.Add(p.SourceStorageLocationId);
                        }
                        if (p.RequirementId.HasValue && !closeRequirementId.Contains(p.RequirementId.Value))
                        {
                            closeRequirementId.Add(p.RequirementId.Value);
                        }
                        p.Flag = false;//立即下单的指令任务，flag=true;库存解冻之前的任务会反复删除幽灵LPN
                        // A released detail returns to 配货中 before its inventory release record is
                        // built by AddAllotInvCollectData.
                        p.AllocateState = AllocateState.配货中;
                        pInvCollectDataList.Add(iaCtl.AddAllotInvCollectData(invallocate, p, 1, employeeCode));
                    }
                });
                var iavc = AppRuntime.Service.Resolve<CYVIVO.WMS.INV.Trans.AllocateTransactionController>();
                iavc.AllotInvTransaction(pInvCollectDataList);
                //需求
                if (invallocate.RequirementList.Count > 0)
                {
                    // Only requirements touched by a released detail and not already 已关闭 are
                    // recomputed. AllottedQty becomes the sum of AssignQty over that requirement's
                    // details in 已配货 or 已质检 that were not just released. Example: details of 4
                    // (已配货) and 6 (已质检) plus a released one of 5 give 10.
                    invallocate.RequirementList.Where(p => closeRequirementId.Contains(p.Id) && p.AllocateState != CYVIVO.WMS.INV.Allocate.AllocateState.已关闭).ForEach(require =>
                    {
                        //汇总作业数
                        var invallocateDetails = invallocate.InventoryAllocateDetailList.Where(p => (p.AllocateState == AllocateState.已配货
                        || p.AllocateState == AllocateState.已质检) && p.RequirementId == require.Id && !closeDtid.Contains(p.Id)).ToList();
                        var requireQty = invallocateDetails.Sum(c => c.AssignQty);
                        require.AllottedQty = requireQty;
                        iaCtl.UpdateRequirementState(require);
                    });
                }
                //更新明细作业状态
                invallocate.AllocateState = iaCtl.UpdateInvAllocateState(invallocate);
                // Allocation state is derived after the detail and requirement changes and then
                // saved. Pack-based allocations also have their packing-label assignments for this
                // bill deleted.
                RF.Save(invallocate);
                if (invallocate.IsAssignByPack)
                {
                    var plabelAssignCtl = AppRuntime.Service.Resolve<PackingLabelAssignController>();
                    plabelAssignCtl.DeletePackingAssign(new List<string> { invallocate.No }, typeof(InventoryAllocate).FullName, TransType.配货);
                }
            });
            //回退已拣货中任务为任务状态为执行中
            if (executeDtid.Any())
            {
                // Both task updates match on TaskSourceId and cover 配货 and 调拨集货 tasks in Picking.
                // Tasks of failed LPNs return to Doing, and tasks of successful ones are finished.
                taskCtl.UpdateTasks(query =>
                {
                    query.Set(p => p.State, TaskState.Doing)
                        .Set(p => p.BeginDate, DateTime.Now)
                        .Set(p => p.GetById, AppRuntime.IdentityId)
                        .Where(p => (p.OperationType == CYVIVO.Inventory.Task.OperationType.配货 || p.OperationType == CYVIVO.Inventory.Task.OperationType.调拨集货)
                        && p.State == TaskState.Picking && executeDtid.Contains(p.TaskSourceId) && billNos.Contains(p.BillNo));
                });
            }
            if (closeDtid.Any())
            {
                taskCtl.UpdateTasks(query =>
                {
                    query.Set(p => p.State, TaskState.Finsh)
                         .Set(p => p.CloseDate, DateTime.Now)
                         .Set(p => p.CloseById, AppRuntime.IdentityId)
                        .Where(p => (p.OperationType == CYVIVO.Inventory.Task.OperationType.配货 || p.OperationType == CYVIVO.Inventory.Task.OperationType.调拨集货)
                        && p.State == TaskState.Picking && closeDtid.Contains(p.TaskSourceId) && billNos.Contains(p.BillNo));
                });
            }
            if (successLpns.Any())
            {
                instructCtl.UpdateLpnInstructWmsStatus(successLpns, CYVIVO.WMS.WMSStatus.Cancel);
            }

            if (unLockLocIds.Any())
            {
                UpdateLpnLocationLock(unLockLocIds, false);
            }
        }

        /// <summary>
        /// 处理盘点计划取消类型的取消指令
        /// </summary>
        /// <param name="pileDatas">垛数据</param>
        /// <param name="successLpns">成功lpn</param>
        /// <param name="unSuccessLpns">不成功lpn</param>
        private void HandleCancelStockCountData(List<Pile> pileDatas, List<string> successLpns, List<string> unSuccessLpns)
        {
            var countCtl = AppRuntime.Service.Resolve<CYVIVO.WMS.INV.Count.StockCountController>();
            var taskCtl = AppRuntime.Service.Resolve<CYVIVO.Inventory.Task.TaskController>();
            var warehourseCtl = AppRuntime.Service.Resolve<WarehouseController>();
            var instructCtl = AppRuntime.Service.Resolve<InstructController>();
            var billNos = pileDatas.Select(p => p.BillNo).Distinct().ToList();
            var stockCounts = countCtl.GetStockCounts(billNos);
            var executeDtlIds = new List<double>();
            var closeDtlIds = new List<double>();
            var unLockLocIds = new List<double>();
            // Count details are matched by LPN. Both lists clear IsCloseTask, but only successful
            // details are set to 取消 and have their location queued for release.
            stockCounts.ForEach(bill =>
            {
                //存在盘点复盘时，无库存可出，不需要处理库存，只处理盘点指令和任务
                bill.StockCountDetailList.Where(p => unSuccessLpns.Contains(p.Lpn)).ForEach(dtl =>
                {
                    //未确认释放
                    dtl.IsCloseTask = false;
                    executeDtlIds.Add(dtl.Id);
                });
                bill.StockCountDetailList.Where(p => successLpns.Contains(p.Lpn)).ForEach(dtl =>
                {
                    //盘点需求中，取消的时候若有可出库存，释放库存，通知仓管员确认取消结果
                    dtl.IsCloseTask = false;
                    dtl.State = CYVIVO.WMS.INV.Count.CountState.取消;
                    closeDtlIds.Add(dtl.Id);
                    if (dtl.StorageLocationId.HasValue)
                    {
                        unLockLocIds.Add(dtl.StorageLocationId.Value);
                    }
                });
                // Count state is recomputed per bill, and then all counts are saved together.
                countCtl.UpdateCountState(bill);
            });
            RF.Save(stockCounts);
            if (executeDtlIds.Any())
            {
                // Count tasks are matched by BillDtlId with no state filter. So any 盘点 task of a
                // failed detail returns to Doing, and any task of a successful detail is finished.
                taskCtl.UpdateTasks(query =>
                {
                    query.Set(p => p.State, TaskState.Doing)
                        .Set(p => p.BeginDate, DateTime.Now)
                        .Set(p => p.GetById, AppRuntime.IdentityId)
                        .Where(p => p.OperationType == CYVIVO.Inventory.Task.OperationType.盘点 && executeDtlIds.Contains(p.BillDtlId) && billNos.Contains(p.BillNo));
                });
            }
            if (closeDtlIds.Any())
            {
                taskCtl.UpdateTasks(query =>
                {
                    query.Set(p => p.State, TaskState.Finsh)
                         .Set(p => p.CloseDate, DateTime.Now)
                          .Set(p => p.CloseById, AppRuntime.IdentityId)
                        .Where(p => p.OperationType == CYVIVO.Inventory.Task.OperationType.盘点 && closeDtlIds.Contains(p.BillDtlId) && billNos.Contains(p.BillNo));
                });
            }
            if (successLpns.Any())
            {
                instructCtl.UpdateLpnInstructWmsStatus(successLpns, CYVIVO.WMS.WMSStatus.Cancel);
            }
            if (unLockLocIds.Any())
            {
                // Count locations are released through the fourth lock argument of
                // BatchUpdateLocationLock, not through UpdateLpnLocationLock as in the other
                // handlers.
                warehourseCtl.BatchUpdateLocationLock(unLockLocIds, null, null, false);
            }
        }

        /// <summary>
        /// Fallback for a pallet with no tasks at all. It builds put-away tasks from the ASN's
        /// AsnDiskList rows for this pallet, then sends an instruct to the location, station or
        /// station group chosen by AsnService.GetLocation.
        /// </summary>
        private void CreateAsnPutOnTaskAndInstruct(string billNo, string Lpn, string startAddr, double warehouseId, InstructRequestData instructData = null)
        {
            #region 请求数据
            var asnService = AppRuntime.Service.Resolve<CYVIVO.WMS.Receipt.AsnService>();
            //查询该单据的asn信息
            var opts = new EagerLoadOptions();
            opts.LoadWith(Asn.AsnDetailListProperty);
            opts.LoadWith(Asn.AsnDeliveryDetailListProperty);
            opts.LoadWith(AsnDetail.ItemProperty);
            opts.LoadWithViewProperty();
            // The ASN is loaded with its details, delivery details and items. If no ASN exists for
            // the bill number, the pallet cannot be handled and the request is rejected.
            var asn = AppRuntime.Service.Resolve<AsnService>().GetAsnData(warehouseId, billNo, opts);
            if (asn == null)
            {
                throw new ValidationException("单号:[{0}]不是ASN单，并且根据[{1}]垛号和单据号在任务表中的来源LPN和目标LPN中查询不到任务，无法创建指令！"
                       .L10nFormat(billNo, Lpn));
            }
            var onhandCtl = AppRuntime.Service.Resolve<InvOnhandController>();
            var lotLpnOnhands = onhandCtl.GetLotLpnOnhands(Lpn, true);
            // At least one stock row of the pallet must be in state 待质检.
            if (!lotLpnOnhands.Any(p => p.State == OnhandState.待质检))
            {
                throw new ValidationException("LPN:[{0}]在【批次和LPN库存】中不存在未质检状态的库存".L10nFormat(Lpn));
            }
            // Rows must be received, not yet grounded, and not yet given a self-built put-away
            // task. The last condition is what turns away a second request for the same pallet
            // once the flag below has been saved.
            var lpnAsnDisks = asn.AsnDiskList.Where(f => f.Lpn == Lpn && f.IsReceive && !f.IsGrounding && f.IsSelfBuildGroundingTask == false).ToList();
            if (!lpnAsnDisks.Any())
            {
                throw new ValidationException("LPN:[{0}]查找到对应的ASN单号:[{1}]下的码盘明细中符合条件：【是否收货】=TRUE AND 【自建上架任务】=FALSE AND 【是否上架】=FALSE  的数据不存在，不允许创建任务和指令！"
                    .L10nFormat(Lpn, asn.No));
            }

            #endregion
            #region 创建任务
            var taskDatas = new List<TaskCollectData>();

            // The destination is chosen once, from the first matching row and its detail, and is
            // shared by all rows.
            var result = asnService.GetLocation(asn, lpnAsnDisks[0].AsnDetail, lpnAsnDisks[0], instructData, startAddr, true);
            if (result == null)
            {
                throw new ValidationException("LPN:[{0}]请求指令时，无法创建指令，无法分配出指令目的地址".L10nFormat(Lpn));
            }



            lpnAsnDisks.ForEach(p =>
            {
                //进出进的情况会不刷新码盘表，自建分配就没有确认收货，因此这样会导致创建了多个派车任务
                p.IsSelfBuildGroundingTask = true;
                //指令对应收货明细
                var stockTrans = new Dictionary<double, StockTrans>();
                //创建上架任务
                var taskColldata = asnService.CreateTaskCollectData(asn, p.AsnDetail);
                taskColldata.ItemExtProp = p.AsnDetail.ItemExtProp;
                taskColldata.ItemExtPropName = p.AsnDetail.ItemExtPropName;
                taskColldata.GetById = AppRuntime.IdentityId;
                taskColldata.EmployeeIdList.Add(AppRuntime.IdentityId);
                taskColldata.SuggestFromStation = startAddr;
                taskColldata.ActualFromStation = startAddr;
                taskColldata.FromWarehouseId = warehouseId;
                // FromLocationId reads AdviseStorageLocationId.Value, so every row needs an
                // advised location. A location result sets ToLocationId, while a station or
                // station group result sets SuggestToStation instead and leaves ToLocationId
                // unset.
                var stockTran = new StockTrans
                {
                    FromLocationId = p.AdviseStorageLocationId.Value,
                    FromLpn = p.Lpn,
                    ToLpn = p.Lpn,
                    Qty = p.Qty,
                };

                if (result is StorageLocation)
                {
                    StorageLocation targeLoc = result as StorageLocation;
                    stockTran.ToLocationId = targeLoc.Id;
                }
                else if (result is Station)
                {
                    Station stationInfo = result as Station;
                    taskColldata.SuggestToStation = stationInfo.Code;
                }
                else if (result is StationGroup)
                {
                    StationGroup stationGroupInfo = result as StationGroup;
                    taskColldata.SuggestToStation = stationGroupInfo.Code; 
                }
             
                // StockTrans is keyed by the row id here, unlike the other builders, which use key
                // 0.
                stockTrans.Add(p.Id, stockTran);
                taskColldata.operationType = CYVIVO.Inventory.Task.OperationType.上架;
                taskColldata.StockTransList = stockTrans;
                taskColldata.Lot = AppRuntime.Service.Resolve<CYVIVO.Inventory.Commom.LotController>().GetLot(p.AsnDetail.Lot);
                taskColldata.SecondLineNo = p.Lpn;
                taskDatas.Add(taskColldata);
            });

            if (!taskDatas.Any())
            {
                throw new ValidationException("LPN:[{0}]请求指令时，无法创建任务和指令".L10nFormat(Lpn));
            }
            // The ASN is saved before the tasks are created, which persists the
            // IsSelfBuildGroundingTask flags set above.
            RF.Save(asn);
            var taskCtl=AppRuntime.Service.Resolve<TaskController>();
            var wcsCommonCtl=AppRuntime.Service.Resolve<WcsCommonController>();
            var tasks=taskCtl.CreateTask(taskDatas);
            // Only created tasks whose SuggestFromLpn equals the pallet are linked to the
            // instruct.
            var taskIds = tasks.Where(p => p.SuggestFromLpn == Lpn).Select(p => p.Id).ToList();
            // A location result gets a 上架 instruct through the location overload. Station and
            // station group results get a 拣选 instruct in that target's warehouse. A result of any
            // other type still leaves the tasks created, but no instruct is sent.
            if (result is StorageLocation)
            {
                StorageLocation targeLoc = result as StorageLocation;
                //目标库位
                wcsCommonCtl.CreateInstruct(Lpn, startAddr, targeLoc, InstructType.上架, taskIds);
            }
            else if (result is Station)
            {
                Station stationInfo = result as Station;
                //需要生成一个拆零位的任务
                wcsCommonCtl.CreateInstruct(stationInfo.WarehouseId, Lpn, startAddr, stationInfo.Code, InstructType.拣选, taskIds);
            }
            else if (result is StationGroup)
            {
                StationGroup stationGroupInfo = result as StationGroup;
                //需要生成一个拆零位的任务
                wcsCommonCtl.CreateInstruct(stationGroupInfo.WarehouseId, Lpn, startAddr, stationGroupInfo.Code, InstructType.拣选, taskIds);
            }
            #endregion
        }
        /// <summary>
        /// 验证指令
        /// </summary>
        /// <param name="instruct"></param>
        /// <param name="lpn"></param>
        /// <param name="actualDestAddr"></param>
        private void ValidateInstruct(InstructOperate instruct, string lpn, string actualDestAddr)
        {
            if (instruct == null)
            {
                throw new ValidationException("垛号[{0}]不存在状态为[{1}]的指令".L10nFormat(lpn, CYVIVO.WMS.WMSStatus.Execute.ToLabel()));
            }
            // An empty ActualDestAddr accepts any arrival address. Once it is set, the arrival
            // address must match it exactly.
            if (instruct.ActualDestAddr.IsNotEmpty() && instruct.ActualDestAddr != actualDestAddr)
            {
                throw new ValidationException("垛号[{0}]到达目的地址[{1}]与指令的实际目的地址[{2}]不一致".L10nFormat(lpn, actualDestAddr, instruct.ActualDestAddr));

            }
        }
        #endregion

    }
}
