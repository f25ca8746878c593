/*
 * Validates one LPN and then moves its stock, either from a scan with no move bill or as part of
 * an existing move bill. SubmitLpnMovesLiKu is the entry point. It first runs MoveScanLpnLiKuCheck
 * to collect the movable onhand rows, then ValidateLpnMovesLiKuDatas to resolve the target
 * location. Inside a "WMS" transaction it then branches to NoBillMove or HasBillMove. Those
 * branches end in one of three ways: auditing the bill through the automated controller when
 * CheckRoute finds a route, running NormalMoveExecute to finish the move at once, or handing the
 * LPN's box-pick tasks to the WCS employee when the target is a station group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Piles;
using CYVIVO.Inventory.Task;
using CYVIVO.Resources.Employees;
using CYVIVO.Warehouses;
using CYVIVO.Warehouses.Stations;
using CYVIVO.WCS.Instructs;
using CYVIVO.WCS.Interfaces.datas;
using CYVIVO.WMS.Common;

namespace CYVIVO.WCS.Move
{
    /// <summary>
    /// 移动指令相关Controller
    /// </summary>
    public partial class InventoryMoveAutoController : DomainController
    {
        /// <summary>
        /// Returns the onhand rows with AvailableQty &gt; 0 and AllottedQty == 0, and throws on any
        /// inconsistency. When lpnMoveLiKuData is passed in, it is also filled with the bill number
        /// and the routing decision taken from the first move detail.
        /// </summary>
        private EntityList<LotLpnOnhand> MoveScanLpnLiKuCheck(double warehouseId, string lpn, string billNo, WCS.Interfaces.datas.LpnMoveLiKuData lpnMoveLiKuData = null)
        {
            // The LPN is rejected while the WMS instruct service reports an instruct for it in a
            // created or issued state.
            if (AppRuntime.Service.Resolve<WMS.Interfaces.IInstruct>().CheckWmsInstructStatus(lpn))
            {
                throw new ValidationException("LPN:{0}的指令正在执行中[状态是创建或下发]".L10nFormat(lpn));
            }
            var onhandController = AppRuntime.Service.Resolve<InvOnhandController>();
            var uOnhands = onhandController.GetLotLpnOnhands(p => p.Equal(f => f.Lpn, lpn));
            if (uOnhands.Count == 0)
            {
                throw new ValidationException("没有库存[库存需没有被分配或冻结，分配需分配到同一个移动单]".L10N());
            }
            // Counts rows where one onhand line is both partly allotted and partly available; a
            // single such row blocks the move.
            var lpnCount = onhandController.GetLotLpnOnhandCount(p =>
            {
                p.Equal(f => f.Lpn, lpn);
                p.GreaterThan(l => l.AllottedQty, Decimal.Zero);
                p.GreaterThan(l => l.AvailableQty, Decimal.Zero);
            });
            if (lpnCount > 0)
            {
                throw new ValidationException("LPN同时存在库存分配数和可用数大于0的数据".L10N());
            }
            // Any row still in the 预约 state means stock that has not passed quality inspection, so
            // the whole LPN is refused.
            if (uOnhands.Any(f => f.State == OnhandState.预约))
            {
                throw new ValidationException("LPN含有未质检库存".L10N());
            }
            // The freeze checks use only the first row, so all rows of the LPN are taken to share
            // one location, area and warehouse.
            var unit = uOnhands.FirstOrDefault();
            if (unit.StorageLocation.IsFrozen)
            {
                throw new ValidationException("LPN所在库位已冻结".L10N());
            }
            if (unit.StorageArea.IsFrozen)
            {
                throw new ValidationException("LPN所在库区已冻结".L10N());
            }
            if (unit.Warehouse.IsFrozen)
            {
                throw new ValidationException("LPN所在仓库已冻结".L10N());
            }
            // Unallotted stock with a positive available quantity is the set that gets returned,
            // whether or not a move bill is involved.
            var effectOnhands = new EntityList<LotLpnOnhand>();
            uOnhands.Where(p => p.AvailableQty > Decimal.Zero && p.AllottedQty == decimal.Zero).ForEach(effectOnhands.Add);
            // Fully allotted rows (AllottedQty == Qty) are the ones expected to be tied to a move
            // bill. For example, Qty 10 with AllottedQty 10 qualifies, but AllottedQty 6 does not.
            var ids = uOnhands.Where(p => p.AllottedQty == p.Qty).Select(f => f.Id).ToList();
            // With no fully allotted rows there is no bill to check, so the free stock is returned
            // directly.
            if (ids.Count == 0)
            {
                return effectOnhands;
            }
            // An LPN may be entirely free or entirely allotted to a bill, but not a mix of both.
            if (effectOnhands.Count > 0 && ids.Count > 0)
            {
                throw new ValidationException("LPN同时存在库存可用数大于0，而且分配数大于0的数据[不合理]".L10N());
            }
            var moveDtls = AppRuntime.Service.Resolve<WMS.INV.Move.InventoryMoveController>().GetInventoryMoveDetailListByOnhandIds(ids);
            if (moveDtls.Count == 0)
            {
                if (effectOnhands.Count == 0)
                {
                    throw new ValidationException("没有库存[库存需没有被分配或冻结，分配需分配到同一个移动单]".L10N());
                }
                if (!unit.IsAllowManualGrounding)
                {
                    throw new ValidationException("LPN没有被单据分配，则LPN所在库位必须是允许人工上架的库区下的库位".L10N());
                }
                return effectOnhands;
            }
            // The first detail stands for all details; the checks below force the others to match
            // its target location and target LPN.
            var first = moveDtls.FirstOrDefault();
            // A bill number that is not found gives a null Id, which never equals the detail's
            // bill id, so that case also throws.
            if (billNo.IsNotEmpty())
            {
                var bill = AppRuntime
                    .Service.Resolve<WMS.INV.Move.InventoryMoveController>()
                    .GetInventoryMoveByNo(billNo);
                if (bill?.Id != first.InventoryMoveId)
                {
                    throw new ValidationException("LPN绑定的移动明细单据不是{0}".L10nFormat(billNo));
                }
            }
            // Several details for one LPN are allowed only when none is audited or executing and
            // all point to the same target.
            if (moveDtls.Count > 1)
            {
                if (moveDtls.Any(p => p.InvState == WMS.INV.Move.InvState.执行中 || p.InvState == WMS.INV.Move.InvState.审核))
                {
                    throw new ValidationException("LPN有多个审核或执行中的单据".L10N());
                }
                if (moveDtls.Any(p => p.TargetLocationId != first.TargetLocationId || p.TargetLpn != first.TargetLpn))
                {
                    throw new ValidationException("LPN的所有移动明细的目标库位、目标LPN必须一致".L10N());
                }
            }
            // There must be exactly one box-pick task per move detail, found by matching
            // SuggestFromLpn to the LPN. For example, 2 details with 1 task is refused.
            var tasks = AppRuntime.Service.Resolve<TaskController>()
                .GetTaskManagements(OperationType.箱拣, warehouseId, e =>
                    e.Where(p => p.SuggestFromLpn == lpn));
            if (tasks.Count != moveDtls.Count)
            {
                throw new ValidationException("移动明细对应的任务不是释放".L10N());
            }
            // For each fully allotted row, the quantity of its serial numbers in the 保管 state must
            // equal its available quantity. A mismatch throws with the onhand id.
            uOnhands.Where(p => p.AllottedQty == p.Qty).ForEach(p =>
            {
                var ps = AppRuntime.Service.Resolve<PackingLabelExController>().GetLpnPackingLabelSns(p.Id);
                decimal qty = ps.Where(f => f.SNState == SNState.保管).Sum(f => f.Qty);

                if (qty != p.AvailableQty)
                {
                    throw new ValidationException("出库序列号数量{0}≠库存可用数{1}[库存ID{2}]".L10nFormat(qty, p.AvailableQty, p.Id));
                }
            });
            //查询这些库存的物料ID
            var effectiveItems = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(uOnhands.Where(f => f.AllottedQty == decimal.Zero).Select(f => f.ItemId).ToList(), null);
            // Only items whose SerialModel is 有序列号 get the in-stock serial number check below;
            // unserialized items are skipped.
            var stockItems = effectiveItems.Where(f => f.SerialModel == SerialModel.有序列号).Select(f => f.ItemId).ToList();
            uOnhands
                .Where(f => f.AllottedQty == decimal.Zero)
                .Where(f => stockItems.Contains(f.ItemId))
                .ForEach(p =>//检查序列号
                {
                    var ps = AppRuntime.Service.Resolve<PackingLabelExController>().GetLpnPackingLabelSns(p.Id);
                    decimal qty = ps.Where(f => f.SNState == SNState.在库内).Sum(f => f.Qty);

                    if (qty != p.AvailableQty)
                    {
                        throw new ValidationException("入库序列号数量{0}≠库存可用数{1}[库存ID{2}]".L10nFormat(qty, p.AvailableQty, p.Id));
                    }
                });
            // The target goes to a station unless the target location's area allows manual putaway
            // or the tasks already have an instruct. In that case the caller gets the concrete
            // target location code instead.
            if (lpnMoveLiKuData != null)
            {
                lpnMoveLiKuData.BillNo = first.InventoryMoveNo;
                if (first.TargetLocation.Area.IsAllowManualGrounding || AppRuntime.Service.Resolve<InstructController>().CheckHasTaskInstruct(tasks.Select(f => f.Id).ToList()))
                {
                    lpnMoveLiKuData.IsToStation = false;
                    lpnMoveLiKuData.TargetLoc = first.TargetLocation.Code;
                }
                else
                {
                    lpnMoveLiKuData.IsToStation = true;
                }
            }
            return effectOnhands;
        }
        #region  立库对接方法
        /// <summary>
        /// 移动扫描LPN提交立库对接方法
        /// 需要先检查下LPN是否合格，然后处理
        /// </summary>
        /// <returns></returns>
        /// <param name="liKuSubmittData"></param>
        /// <exception cref="ValidationException"></exception>
        public virtual string SubmitLpnMovesLiKu(WCS.Interfaces.datas.LiKuSubmittData liKuSubmittData)
        {
            // A null request is answered with an empty message rather than an error.
            if (liKuSubmittData is null)
            {
                return string.Empty;
            }
            var msg = string.Empty;
            //扫描LPN对接时检查库存
            var onhands = MoveScanLpnLiKuCheck(liKuSubmittData.WarehouseId, liKuSubmittData.Lpn, liKuSubmittData.BillNo);
            //1、验证数据有效性
            var tarLoc = ValidateLpnMovesLiKuDatas(liKuSubmittData);
            // Both the stock check and the target validation run before the transaction is opened,
            // so a failure there writes nothing. Complete is reached only if the chosen branch
            // returns normally; any exception inside rolls the bill creation and updates back.
            using (var tran = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                // An empty bill number means an ad-hoc move: a bill is created for this LPN.
                // Otherwise the named existing bill is used.
                if (liKuSubmittData.BillNo.IsNullOrEmpty())
                {
                    msg = NoBillMove(liKuSubmittData, tarLoc, onhands);
                }
                else
                {
                    msg = HasBillMove(liKuSubmittData, tarLoc, onhands);
                }
                // The returned message is localized here, so the branches return untranslated
                // text.
                tran.Complete();
            }
            return msg.L10N();
        }
        /// <summary>
        /// 验证数据的有效性
        /// </summary>
        /// <param name="liKuSubmittData"></param>
        /// <exception cref="ValidationException"></exception>
        private StorageLocation ValidateLpnMovesLiKuDatas(LiKuSubmittData liKuSubmittData)
        {
            // A warehouse id of zero or below counts as missing.
            if (liKuSubmittData.WarehouseId <= 0)
            {
                throw new ValidationException("仓库不能为空".L10N());
            }
            if (liKuSubmittData.Lpn.IsNullOrEmpty())
            {
                throw new ValidationException("LPN不能为空".L10N());
            }
            // The pile record gives the LPN's current position. Any position code starting with
            // "Station" means the pallet is at a station or station group and cannot be moved from
            // here.
            var pile = AppRuntime.Service.Resolve<PileController>().GetPile(liKuSubmittData.Lpn);

            if (pile.CurLocation.StartsWith("Station"))
            {
                throw new ValidationException("LPN在垛表当前位置是站台或站台组，不能进行LPN移动".L10N());
            }

            // The location stays null when the target is a station group. Later code only uses it
            // on the non-station paths.
            StorageLocation loc = null;
            if (!liKuSubmittData.IsToStation)
            {
                loc = AppRuntime.Service.Resolve<WarehouseController>()
                                                      .GetStorageLocation(liKuSubmittData.WarehouseId, liKuSubmittData.TargetLoc);
                if (liKuSubmittData.TargetLoc.IsNullOrEmpty())
                {
                    throw new ValidationException("目标库位不能为空".L10N());
                }
                // A target location is rejected when it is missing, has the 无效 state, or is
                // frozen.
                if (loc is null || loc.State == State.无效 || loc.IsFrozen)
                {
                    throw new ValidationException("目标库位无效".L10N());
                }
                // Automated storage targets have extra rules: the inbound lock must be off, and
                // the location must hold no onhand rows at all.
                if (loc.IsAutomatedStorage)
                {
                    if (loc.IsInLock)
                    {
                        throw new ValidationException("立库库位入库锁必须是false".L10N());
                    }
                    int count = AppRuntime.Service.Resolve<InvOnhandController>().GetLotLpnOnhandCount(p => p.Equal(f => f.StorageLocationId, loc.Id));
                    if (count > 0)
                    {
                        throw new ValidationException("目标库位不是空库位".L10N());
                    }
                }
            }
            // The location returned here is the one the move branches pass on to NormalMoveExecute
            // and route checks.
            return loc;
        }
        /// <summary>
        /// 无单移动方式
        /// </summary>
        /// <param name="tarLoc"></param>
        /// <param name="onhands"></param>
        private string NoBillMove(LiKuSubmittData liKuSubmittData, StorageLocation tarLoc, EntityList<LotLpnOnhand> onhands)
        {
            // Returns the status message that SubmitLpnMovesLiKu hands back to the caller.
            string result = null;
            // Source and target LPN are the same code, so the pallet keeps its LPN and only
            // changes location.
            var srcCode = liKuSubmittData.Lpn;
            var tarCode = liKuSubmittData.Lpn;
            //1、创建移动单
            var moveParams = new List<WMS.INV.Interfaces.Datas.SubmitLpnMoveData>(){
                new WMS.INV.Interfaces.Datas.SubmitLpnMoveData{
                    SourceLpn = srcCode,
                    TargetLpn = tarCode,
                    TargetLocCode = liKuSubmittData.TargetLoc,
                    WarehouseId = liKuSubmittData.WarehouseId
                    }
            };
            // For a station target, TargetLoc holds a station group code. The bill's target is
            // therefore replaced by a transit location of a storage area.
            if (liKuSubmittData.IsToStation)
            {
                //目标是站台组
                var stationGroup = AppRuntime.Service.Resolve<StationController>()
                                            .GetStationGroupByCode(liKuSubmittData.TargetLoc, liKuSubmittData.WarehouseId);
                if (stationGroup is null)
                {
                    throw new ValidationException("站台组[{0}]不存在".L10nFormat(liKuSubmittData.TargetLoc));
                }
                // The area defaults to the LPN's own storage area and is overridden by the station
                // group's area when that is set.
                double id = onhands.FirstOrDefault().StorageAreaId;
                // An inbound station group routes to the area's up-transit location, and an
                // outbound group to its down-transit location. Any other group type is refused.
                if (stationGroup.StationGroupType == StationGroupType.入库站台)
                {
                    if (stationGroup.StorageAreaId.HasValue)
                    {
                        id = stationGroup.StorageAreaId.Value;
                    }
                    var sao = AppRuntime.Service.Resolve<WarehouseController>().GetStorageAreaOperationDetail(id);
                    moveParams[0].TargetLocCode = sao.UpTransitLocation.Code;
                }
                else if (stationGroup.StationGroupType == StationGroupType.出库站台)
                {
                    if (stationGroup.StorageAreaId.HasValue)
                    {
                        id = stationGroup.StorageAreaId.Value;
                    }
                    var sao = AppRuntime.Service.Resolve<WarehouseController>().GetStorageAreaOperationDetail(id);
                    moveParams[0].TargetLocCode = sao.DownTransitLocation.Code;
                }
                else
                {
                    throw new ValidationException("站台组[{0}]不是入库或出库站台组".L10nFormat(liKuSubmittData.TargetLoc));
                }
            }
            //2、创建移动单
            var bill = LpnMovesCreateBill(moveParams, onhands);

            // The source location comes from the first onhand row; whether it is automated storage
            // decides the handling path.
            var fromLoc = onhands.First().StorageLocation;

            // Stock in automated storage needs device transport, so it takes the device branch.
            // All other stock is moved directly or by task.
            if (fromLoc.IsAutomatedStorage)
            {
                //1）如果来源库位是立库库位，则锁BILL，并呼叫生成任务
                result = NoBillHasDevice(liKuSubmittData, tarLoc, fromLoc, bill, onhands);
            }
            else
            {
                result = NoBillNoDevice(liKuSubmittData, tarLoc, bill, onhands);
            }
            return result;
        }
        /// <summary>
        /// 无单方式，且来源是立库
        /// </summary>
        /// <param name="liKuSubmittData"></param>
        /// <param name="tarLoc"></param>
        /// <param name="fromLoc"></param>
        /// <param name="bill"></param>
        /// <param name="onhands"></param>
        /// <returns></returns>
        private string NoBillHasDevice(LiKuSubmittData liKuSubmittData, StorageLocation tarLoc, StorageLocation fromLoc, WMS.INV.Move.InventoryMove bill, EntityList<LotLpnOnhand> onhands)
        {
            // The automated audit goes through this controller type resolved from the service
            // container, while the plain audit uses the WMS move controller. The route check
            // decides which audit is used.
            var instructController = AppRuntime.Service.Resolve<InventoryMoveAutoController>();
            var moveController = AppRuntime.Service.Resolve<WMS.INV.Move.InventoryMoveController>();
            // Not a station target, so tarLoc is non-null here, because validation returned a
            // location or threw.
            if (!liKuSubmittData.IsToStation)
            {
                //目标不是站台组，目标可能只是立库库位或普通库位
                if (tarLoc.IsAutomatedStorage)
                {
                    //目标是立库库位
                    if (CheckRoute(fromLoc.RouteCode, tarLoc.RouteCode))
                    {
                        //来源和目标都在同一个巷道，要AGV搬运，把单据审核后，生成搬运指令，把任务分别关联到移动明细
                        instructController.AuditInventoryMove(bill);
                        return "提交成功，已呼叫AGV";
                    }
                    // Two automated locations with no route between their route codes fail, and
                    // the whole submit rolls back.
                    throw new ValidationException("提交失败：路径不通[来源库位巷道:{0}，目标库位巷道:{1}]".L10nFormat(fromLoc.RouteNo, tarLoc.RouteNo));
                }
                //目标不是立库库位，怎移动LPN，直接完成
                moveController.AuditInventoryMove(bill);
                // A target outside automated storage needs no device. After the plain audit the
                // move is finished at once: serial numbers are set for the LPN's details and the
                // bill is executed for this LPN.
                NormalMoveExecute(liKuSubmittData, tarLoc, bill, onhands);
                return "提交成功，已完成移动";
            }
            //目标是站台组
            if (CheckRoute(fromLoc.RouteCode, liKuSubmittData.TargetLoc))
            {
                // A station group reachable from the source route is served by device transport,
                // so the bill is audited through the automated controller.
                instructController.AuditInventoryMove(bill);
                return "提交成功，已呼叫AGV";
            }
            // With no route to the station group, the bill is only audited, and the LPN's released
            // box-pick tasks are handed to the WCS employee.
            moveController.AuditInventoryMove(bill);
            UpdateTaskAppoint(liKuSubmittData);
            return "提交成功";
        }
        /// <summary>
        /// 无单方式，且来源不是立库
        /// </summary>
        /// <param name="liKuSubmittData"></param>
        /// <param name="tarLoc"></param>
        /// <param name="bill"></param>
        /// <param name="onhands"></param>
        /// <returns></returns>
        private string NoBillNoDevice(LiKuSubmittData liKuSubmittData, StorageLocation tarLoc, WMS.INV.Move.InventoryMove bill, EntityList<LotLpnOnhand> onhands)
        {
            // Source stock is not in automated storage, so the bill always takes the plain audit
            // here.
            AppRuntime.Service.Resolve<WMS.INV.Move.InventoryMoveController>()
                                               .AuditInventoryMove(bill);
            // A location target is moved immediately; a station target falls through to task
            // assignment.
            if (!liKuSubmittData.IsToStation)
            {
                NormalMoveExecute(liKuSubmittData, tarLoc, bill, onhands);
                return "提交成功，已完成移动";
            }
            UpdateTaskAppoint(liKuSubmittData);
            return "提交成功";
        }
        /// <summary>
        /// 有单方式移动
        /// </summary>
        /// <param name="liKuSubmittData"></param>
        /// <param name="tarLoc"></param>
        /// <param name="onhands"></param>
        /// <exception cref="ValidationException"></exception>
        private string HasBillMove(LiKuSubmittData liKuSubmittData, StorageLocation tarLoc, EntityList<LotLpnOnhand> onhands)
        {
            // Looks the bill up again by number; MoveScanLpnLiKuCheck has already checked that the
            // LPN's details belong to this bill.
            var bill = AppRuntime.Service.Resolve<WMS.INV.Move.InventoryMoveController>()
                                                .GetInventoryMoveByNo(liKuSubmittData.BillNo);
            if (bill is null)
            {
                throw new ValidationException("没找到单据[{0}]".L10nFormat(liKuSubmittData.BillNo));
            }
            // The automated controller is used only when the bill is automated and the target is
            // not a station.
            var instructController = AppRuntime.Service.Resolve<InventoryMoveAutoController>();
            // The scanned target location replaces the target on every detail of this bill whose
            // source LPN is the scanned LPN, and the change is saved before execution.
            if (!liKuSubmittData.IsToStation)//不是目标站台组
            {
                var details = AppRuntime.Service.Resolve<WMS.INV.Move.InventoryMoveController>()
                                                 .GetInventoryMoveDetailList(bill.Id);
                details.Where(p => p.SourceLpn == liKuSubmittData.Lpn)
                       .ForEach(p => p.TargetLocationId = tarLoc.Id);
                RepositoryFactory.Save(details);
                // The automated bill path executes through the automated controller for this LPN
                // only.
                if (bill.IsAutomated)
                {
                    //自动方式，接口提示需要传目标库位
                    instructController.ExecuteInventoryMove(bill, new List<string> { liKuSubmittData.Lpn });
                }
                else
                {
                    // A manual bill finishes like a no-bill move: serial numbers are set first,
                    // then the bill is executed for this LPN.
                    NormalMoveExecute(liKuSubmittData, tarLoc, bill, onhands);
                }
                // The same message is returned whichever execution path was taken.
                return "提交成功，已完成移动";
            }
            // For a station target the bill itself is left unchanged, and only the LPN's tasks are
            // reassigned.
            UpdateTaskAppoint(liKuSubmittData);
            return "提交成功";
        }

        /// <summary>
        /// 把LPN下释放状态的箱拣任务改为预做，并指派给WCS人员
        /// </summary>
        private void UpdateTaskAppoint(LiKuSubmittData liKuSubmittData)
        {
            // Only box-pick tasks for this LPN that are in the 释放 state are affected. Tasks
            // already in other states keep their state and operator.
            var taskController = AppRuntime.Service.Resolve<TaskController>();
            // The same task list drives both updates below: first each state is set to 预做, then
            // each operator is set to the WCS employee.
            var tasks = taskController.GetTaskManagements(OperationType.箱拣, liKuSubmittData.WarehouseId
                            , e =>
                            {
                                e.Where(p => p.SuggestFromLpn == liKuSubmittData.Lpn);
                                e.Where(p => p.State == TaskState.释放);
                            });
            //修改Task任务状态为预做。
            taskController.UpdateTasks(tasks.Select(f => f.Id).ToList(), p => p.Set(f => f.State, TaskState.预做));
            //修改Taskip任务作业人为WCS人员
            var employee = AppRuntime.Service.Resolve<EmployeeController>().GetWcsEmployee();
            // The WCS employee is resolved on each call, and the task ids are taken again from the
            // same list.
            taskController.UpdateTaskOp(tasks.Select(f => f.Id).ToList(), employee.Id);
        }
        /// <summary>
        /// 检查路线状态
        /// </summary>
        /// <param name="fromAddr"></param>
        /// <param name="toAddr"></param>
        /// <returns></returns>
        private bool CheckRoute(string fromAddr, string toAddr)
        {
            // Identical codes count as reachable without a lookup. For example, "R1" to "R1" is
            // true, while "R1" to "R2" is true only if the route controller has at least one route
            // between them.
            if (toAddr == fromAddr || AppRuntime.Service.Resolve<RouteController>().GetRouteCount(fromAddr, toAddr) > 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 无设备的移动方式
        /// </summary>
        /// <param name="liKuSubmittData"></param>
        /// <param name="tarLoc"></param>
        /// <param name="bill"></param>
        /// <param name="onhands"></param>
        private void NormalMoveExecute(LiKuSubmittData liKuSubmittData, StorageLocation tarLoc, WMS.INV.Move.InventoryMove bill, EntityList<LotLpnOnhand> onhands)
        {
            //1.设置lpn对应明细的序列号
            LpnCreateMoveSn(onhands, bill.InventoryMoveDetailList, tarLoc.Id, liKuSubmittData.Lpn);
            //2.移动单据
            AppRuntime.Service.Resolve<WMS.INV.Move.InventoryMoveController>()
                                   .ExecuteInventoryMove(bill, new List<string> { liKuSubmittData.Lpn }, false);
        }
        #endregion
    }
}
