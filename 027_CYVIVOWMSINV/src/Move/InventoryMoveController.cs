/*
 * Drives inventory move bills through their lifecycle. It queries and loads bills, details and
 * serial numbers, and validates a bill before saving. Audit re-checks stock, posts an allotment
 * transaction and creates a move task for each detail. Execution posts the source-to-target stock
 * transaction, finishes tasks and updates location locks. Closing either reverses allotments or
 * freezes tasks that still have instructions. Audit, execute and close each run inside a "WMS"
 * transaction scope and reload the bill before checking its state, and batch entry points load
 * bills by id and call the single-bill method for each.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Piles;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Resources.Employees;
using CYVIVO.Threading;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Interfaces;
using CYVIVO.WMS.INV.Move.Configs;
using CYVIVO.WMS.Labels;
using CYVIVO.Warehouses;
using System;
using System.Collections.Generic;
using System.Linq;
using SNSourceType = CYVIVO.Inventory.Task.SourceType;

namespace CYVIVO.WMS.INV.Move
{
    /// <summary>
    /// 库存移动
    /// </summary>
    public class InventoryMoveController : DomainController
    {
        /// <summary>
        /// 按查询条件获取库存移动单
        /// </summary>
        /// <param name="criteria">查询条件</param>
        /// <param name="isAutomated">是否立库移动</param>
        public virtual EntityList<InventoryMove> GetInventoryMoveData(InventoryMoveCriteria criteria, bool isAutomated)
        {
            // The IsAutomated match is the base condition; each criteria field below contributes a
            // condition only when it is set, so an empty criteria object returns every bill with
            // the matching flag.
            var query = Query<InventoryMove>().Where(p => p.IsAutomated == isAutomated);
            if (!string.IsNullOrEmpty(criteria.No))
                query.Where(p => p.No.Contains(criteria.No));
            if (criteria.ReasonId != null)
                query.Where(p => p.ReasonId == criteria.ReasonId);
            if (criteria.WarehouseId != null)
                query.Where(p => p.WarehouseId == criteria.WarehouseId.Value);
            if (criteria.OrderType != null)
                query.Where(p => p.OrderType == criteria.OrderType.Value);
            if (criteria.InvState != null)
                query.Where(p => p.InvState == criteria.InvState.Value);
            if (criteria.CreateById != null)
                query.Where(p => p.CreateBy == criteria.CreateById.Value);
            // Date ranges are inclusive at both ends and either bound may be given alone, so a
            // TransDate with only BeginValue gives an open-ended "on or after" filter.
            if (criteria.TransDate != null && criteria.TransDate.BeginValue != null)
                query.Where(p => p.TransDate >= criteria.TransDate.BeginValue.Value);
            if (criteria.TransDate != null && criteria.TransDate.EndValue != null)
                query.Where(p => p.TransDate <= criteria.TransDate.EndValue.Value);
            if (criteria.CreateDate != null && criteria.CreateDate.BeginValue != null)
                query.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue.Value);
            if (criteria.CreateDate != null && criteria.CreateDate.EndValue != null)
                query.Where(p => p.CreateDate <= criteria.CreateDate.EndValue.Value);
            // 明细物料
            if (criteria.ItemId != null)
                query.Exists<InventoryMoveDetail>((m, d) => d.Where(p => p.InventoryMoveId == m.Id && p.ItemId == criteria.ItemId.Value));
            // Ordering and paging are applied after all conditions, including the item condition
            // above that keeps only bills with at least one detail for that item, so a page holds
            // whole bills rather than detail rows.
            query.OrderBy(criteria.OrderInfoList);
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        #region Entities
        /// <summary>
        /// 根据Id获取库存移动单
        /// </summary>
        /// <param name="id"></param>
        /// <param name="elo"></param>
        /// <returns></returns>
        public virtual InventoryMove GetInventoryMove(double id, EagerLoadOptions elo = null)
        {
            // Returns null when no bill has this id; elo decides which related data is loaded with
            // it.
            var query = this.Query<InventoryMove>().Where(p => p.Id == id);
            return query.FirstOrDefault(elo);
        }

        /// <summary>
        /// 通过单据编号获取库存移动单据
        /// </summary>
        /// <param name="no">单据单号</param>
        /// <returns></returns>
        public virtual InventoryMove GetInventoryMoveByNo(string no)
        {
            // Matches the number exactly, unlike the Contains match in GetInventoryMoveData, and
            // loads view properties with the bill.
            return this.Query<InventoryMove>().Where(p => p.No == no).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 生成单据编码
        /// </summary>
        /// <returns></returns>
        public virtual string GetInventoryMoveNo()
        {
            // The numbering rule is read as a configuration bound to the InventoryMove type; a
            // missing config, or a config without a rule, stops generation with a validation error
            // instead of returning no number.
            InventoryMoveNoConfigValue config = ConfigService.GetConfig(new InventoryMoveNoConfig(), typeof(InventoryMove));
            if (config == null || config.InvMoveNoRule == null)
            {
                throw new ValidationException("未找到库存移动单号生成规则,请检查规则配置".L10N());
            }
            // Requests a segment of one number under the configured rule id and returns its first
            // entry.
            return CYVIVO.AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(config.InvMoveNoRule.Id, 1).FirstOrDefault();
        }

        /// <summary>
        /// 通过Id集合，获取库存移动单集合
        /// </summary>
        /// <param name="idList"></param>
        /// <param name="elo"></param>
        /// <returns></returns>
        public virtual EntityList<InventoryMove> GetInvMoveList(List<double> idList, EagerLoadOptions elo = null)
        {
            // Ids are queried in slices of 1000 per query, with the loop count being the ceiling
            // of Count/1000: 2500 ids run three queries (0-999, 1000-1999, 2000-2499), and an
            // empty list runs none and returns an empty list.
            var entityList = new EntityList<InventoryMove>();
            for (int i = 0; i < Math.Ceiling(idList.Count / 1000.0); i++)
            {
                var query = Query<InventoryMove>().Where(p => idList.Skip(i * 1000).Take(1000).Contains(p.Id));
                entityList.AddRange(query.ToList(null, elo));
            }
            return entityList;
        }

        /// <summary>
        /// 验证库存移动单
        /// </summary>
        /// <param name="inventoryMove"></param>
        public virtual void ValidateInventoryMove(InventoryMove inventoryMove)
        {
            // Checks run from in-memory rules to database-backed ones, and the first failing rule
            // throws a ValidationException, so a bill with several problems reports only the first
            // one reached.
            var invOnhandCtl = CYVIVO.AppRuntime.Service.Resolve<InvOnhandController>();
            var pilectl = CYVIVO.AppRuntime.Service.Resolve<PileController>();
            var detailList = inventoryMove.InventoryMoveDetailList;
            // A bill without details is rejected before any location is inspected.
            if (!detailList.Any())
            {
                throw new ValidationException("库存移动明细必须有".L10N());
            }
            // Every source location must lie in the bill's warehouse; SourceLocation is read on
            // each detail, so the reference has to resolve.
            if (detailList.Any(p => p.SourceLocation.WarehouseId != inventoryMove.WarehouseId))
            {
                throw new ValidationException("明细中存在来源库位与单据仓库不一致!".L10N());
            }
            // With a nullable id, a null TargetLocationId makes this comparison false, so lines
            // with no target id are not listed here and are caught by the TargetLocation null
            // check below; only ids of zero or less are reported by line number.
            if (detailList.Any(p => p.TargetLocationId <= 0))
            {
                var lines = detailList.Where(p => p.TargetLocationId <= 0).Select(p => p.LineNo);
                // Line numbers of all offending lines are joined with commas in one message.
                throw new ValidationException("移动明细行[{0}]目标库位为空".L10nFormat(string.Join(",", lines)));
            }
            if (detailList.Any(p => p.TargetLocation == null))
            {
                throw new ValidationException("目标库位不能空".L10N());
            }
            if (detailList.Any(p => p.TargetLocation.WarehouseId != inventoryMove.WarehouseId))
            {
                throw new ValidationException("明细中存在目标库位与单据仓库不一致!".L10N());
            }
            // Target LPNs that are neither empty nor the literal "*" go to the pile controller for
            // batch validation before any location lookup.
            List<string> lpns = detailList.Where(p => p.TargetLpn.IsNotEmpty() && p.TargetLpn != "*").Select(p => p.TargetLpn).ToList();
            pilectl.ValidateBatchPileData(lpns);
            // All target locations are loaded in one call; by this point every detail has passed
            // the target checks above, which this relies on when reading TargetLocationId.Value.
            var inlocs = CYVIVO.AppRuntime.Service.Resolve<WarehouseController>().GetStorageLocations(detailList.Select(p => p.TargetLocationId.Value).ToList(), new EagerLoadOptions().LoadWithViewProperty());
            // The subset of those locations that the onhand controller reports as empty is keyed
            // by id, so ValidateInvMoveDetails can test emptiness with a dictionary lookup.
            var emptylocs = invOnhandCtl.CheckAndReturnEmptyLocs(inlocs.Select(p => p.Id).ToList()).ToDictionary(p => p.Id);
            ValidateInvMoveDetails(detailList, inlocs, emptylocs);
            // Pairs of target LPN and target location are reduced with LotLpnOnhandComparer and
            // then grouped by LPN; an LPN that still appears more than once after the reduction
            // raises an error naming it.
            var validSnLpnGroup = detailList
                .Where(p => p.TargetLpn.IsNotEmpty() && p.TargetLpn != "*")
                .Select(p => new LotLpnOnhand { Lpn = p.TargetLpn, StorageLocationId = p.TargetLocationId.Value })
                .Distinct(new LotLpnOnhandComparer())
                .GroupBy(p => p.Lpn, (m, f) => new { Lpn = m, Count = f.Count() });
            validSnLpnGroup.ForEach(p => { if (p.Count > 1) throw new ValidationException("LPN[{0}]目标库位多于一个".L10nFormat(p.Lpn)); });
            // Quantities are summed per source LPN across details. For example, two lines on LPN A
            // with AvailableQty 10 and Qty 6 each give AvailableQty 20 and Qty 12, which passes.
            // Lines with Qty 6 and 5 against AvailableQty 4 and 4 give 11 over 8 and throw.
            var onhands = detailList.GroupBy(p => p.SourceLpn,
                (m, f) =>
                {
                    var lotLpnOnhand = new LotLpnOnhand { Lpn = m };
                    lotLpnOnhand.AvailableQty = f.Sum(p => p.AvailableQty);
                    lotLpnOnhand.Qty = f.Sum(p => p.Qty);
                    return lotLpnOnhand;
                });
            foreach (var onhand in onhands)
            {
                if (onhand.Qty > onhand.AvailableQty)
                {
                    throw new ValidationException("LPN[{0}]移动总数[{1}]超出可用数量[{2}]".L10nFormat(onhand.Lpn, onhand.Qty, onhand.AvailableQty));
                }
            }
        }

        /// <summary>
        /// Checks each detail against its preloaded target location in locs, using onhandemptyLoc
        /// as the set of locations known to be empty, and throws on the first rule a detail breaks.
        /// </summary>
        private void ValidateInvMoveDetails(EntityList<InventoryMoveDetail> inventoryMoveDtlList, EntityList<StorageLocation> locs, Dictionary<double, StorageLocation> onhandemptyLoc)
        {
            var invOnhandCtl = CYVIVO.AppRuntime.Service.Resolve<InvOnhandController>();
            inventoryMoveDtlList.ForEach(
                p =>
                {
                    // A target id missing from the preloaded list means the location could not be
                    // loaded, so the detail is rejected.
                    var loc = locs.FirstOrDefault(a => a.Id == p.TargetLocationId);
                    if (loc == null)
                    {
                        throw new ValidationException("目标库位不存在".L10N());
                    }
                    // A target location whose inbound lock is set cannot receive the move.
                    if (loc.IsInLock)
                    {
                        throw new ValidationException("目标库位入库锁已锁".L10N());
                    }
                    // A quantity of zero or less is rejected, and the message names the source LPN
                    // and source location code.
                    if (p.Qty <= 0)
                    {
                        throw new ValidationException("来源LPN[{0}]在来源库位[{1}]移动数量必须大于0".L10nFormat(p.SourceLpn, p.SourceLocation.Code));
                    }
                    // When the target LPN equals the source LPN the whole LPN must move: the
                    // detail Qty has to equal the Qty of its LotLpnOnhand, so onhand 10 with move
                    // 10 passes and move 7 throws. Empty targets and "*" skip this rule.
                    if (!string.IsNullOrEmpty(p.TargetLpn) && p.TargetLpn != "*" && p.SourceLpn == p.TargetLpn && p.LotLpnOnhand.Qty != p.Qty)
                    {
                        throw new ValidationException("来源LPN[{0}]目标LPN与来源LPN一致时，必须整LPN移动".L10nFormat(p.SourceLpn));
                    }
                    // Looks up where the target LPN currently is. If it already exists, is not the
                    // source LPN and is not "*", its location must equal the detail's target
                    // location, so a move cannot add stock to an LPN sitting elsewhere.
                    var lotLpnOnhand = invOnhandCtl.GetLotLpnOnhand(p.TargetLpn, true);
                    if (lotLpnOnhand != null && p.SourceLpn != p.TargetLpn && p.TargetLpn != "*" && lotLpnOnhand.StorageLocationId != p.TargetLocationId)
                    {
                        throw new ValidationException("目标LPN[{0}]所在库位[{1}]与目标库位[{2}]不一致".L10nFormat(p.TargetLpn, lotLpnOnhand.StorageLocation.Code, loc.Code));
                    }
                    //目标库位不允许人工上架, 目标库位要求必须为此库区的上架过渡库位
                    if (!loc.IsAllowManualGrounding)
                    {
                        var storageAreaCtl = CYVIVO.AppRuntime.Service.Resolve<WarehouseController>();
                        // Only the area's configured up-transit location is accepted. When the
                        // area has no operation detail, the null-conditional gives null, which
                        // never equals loc.Id, so the detail is rejected.
                        var detailData = storageAreaCtl.GetStorageAreaOperationDetail(loc.AreaId);
                        //自动化立体仓库，目标库位的库区禁止人工上架
                        //要求目标要位必须为此库区的上架过渡库位
                        if (detailData?.UpTransitLocationId != loc.Id)
                        {
                            throw new ValidationException("移动明细的目标库位所在库区是禁止人工上架的库区，则此目标库位必须是该库区的上架过渡库位！".L10N());
                        }
                    }
                    //配置了能力组的货位库位类型为堆垛机，目标库位必须是空库位
                    if (loc.IsAutomatedStorage && loc.LibraryType == LibraryType.Cargo)
                    {
                        // For automated cargo locations the out, count, backup and frozen flags
                        // must all be false; any one of them set sends control to the else branch
                        // and its error.
                        if (!loc.IsOutLock && !loc.IsCountLock && !loc.IsBackup && !loc.IsFrozen)
                        {
                            // Emptiness comes from the dictionary built in ValidateInventoryMove,
                            // so a location holding onhand stock fails here.
                            if (!onhandemptyLoc.ContainsKey(loc.Id))
                            {
                                throw new ValidationException("目标库位[{0}]不是空库位".L10nFormat(loc.Code));
                            }
                            // All details of this bill that target the location must share one
                            // target LPN: two lines into the same cargo location with LPNs X and Y
                            // throw, while two lines both with X pass.
                            if (inventoryMoveDtlList.Any(f => f.TargetLocationId == loc.Id && f.TargetLpn != p.TargetLpn))
                            {
                                throw new ValidationException("单据中只能有一个目标LPN和目标库位{0}关联".L10nFormat(loc.Code));
                            }
                        }
                        else
                        {
                            throw new ValidationException("库位不满足条件[出库锁=False，盘点锁=False，是否预留=False，是否冻结=False]".L10N());
                        }
                    }
                }
            );
        }
        #endregion

        #region 审核
        /// <summary>
        /// 更新库存移动单的状态
        /// </summary>
        /// <param name="inventoryMove"></param>
        /// <returns></returns>
        public virtual InventoryMove UpdateInventoryMoveState(InventoryMove inventoryMove)
        {
            //如果所有明细状态是创建，则库存移动单状态为创建
            var detail = inventoryMove.InventoryMoveDetailList;
            // Rules are tested in order and the first match wins; an empty detail list satisfies
            // All, so a bill with no details becomes Create.
            if (detail.All(p => p.InvState == InvState.Create))
            {
                inventoryMove.InvState = InvState.Create;
                return inventoryMove;
            }
            //如果所有明细状态是关闭，则库存移动单状态为关闭
            else if (detail.All(p => p.InvState == InvState.Close))
            {
                inventoryMove.InvState = InvState.Close;
                return inventoryMove;
            }
            //如果有审核中的明细，并且审核中的明细都是审核状态，则库存移动单状态为审核
            else if (detail.Where(p => p.InvState != InvState.Close).All(p => p.InvState == InvState.Audit))
            {
                // Reached when the details are neither all Create nor all Close: closed lines are
                // ignored and the rest must all be Audit, so states Audit, Audit, Close give
                // Audit.
                inventoryMove.InvState = InvState.Audit;
                return inventoryMove;
            }
            else
            {
                //如果有执行中的明细，并且数量明细都是执行状态时，则库存移动单状态为完成
                //如果有执行中的明细，并且有两种以上不同的状态时，则库存移动单状态为执行
                //除了关闭状态，其他的取最小的明细状态
                var dtlList = detail.Where(p => p.InvState != InvState.Close).ToList();
                // Closed lines are dropped before taking the highest state and counting distinct
                // states; dtlList cannot be empty here because the all-Close case returned
                // earlier. Max compares the enum's underlying values.
                var maxState = dtlList.Max(p => p.InvState);
                var stateCount = dtlList.Select(p => p.InvState).Distinct().ToList().Count;
                // With Finish as the highest remaining state, a mix such as Audit and Finish gives
                // Executing, and Finish alone gives Finish.
                if (maxState == InvState.Finish && stateCount > 1)
                {
                    inventoryMove.InvState = InvState.Executing;
                    return inventoryMove;
                }
                else if (maxState == InvState.Finish && stateCount == 1)
                {
                    inventoryMove.InvState = InvState.Finish;
                    return inventoryMove;
                }
            }
            // When the highest remaining state is not Finish, no branch assigns, and the bill
            // keeps the state it already had.
            return inventoryMove;
        }

        /// <summary>
        /// 批量审核库存移动单
        /// </summary>
        /// <param name="invMoveIdList"></param>
        public virtual void AuditInvMoves(List<double> invMoveIdList)
        {
            // The whole batch is refused if any bill is already Audit, and the error lists those
            // bill numbers; bills in other states that are not Create are rejected one at a time
            // inside AuditInventoryMove.
            var invMoveList = GetInvMoveList(invMoveIdList);
            if (invMoveList.Any(p => p.InvState == InvState.Audit))
                throw new ValidationException("库存移动单据:{0}已审核,不能再进行审核操作!".L10nFormat(string.Join(",", invMoveList.Where(p => p.InvState == InvState.Audit).Select(p => p.No).ToList())));
            // Bills are audited in list order, each through its own call that opens its own
            // transaction scope.
            invMoveList.ForEach(invMove =>
            {
                AuditInventoryMove(invMove);
            });
        }

        /// <summary>
        /// 库存移动单单明细审核（生成分配）
        /// </summary>
        /// <param name="inventoryMove">主表数据</param>
        /// <returns></returns>
        public virtual InventoryMove AuditInventoryMove(InventoryMove inventoryMove)
        {
            // exitst holds each onhand record by id, so several details drawing on the same onhand
            // share one running available quantity; es records whether any detail overdrew it.
            var ovhCtl = CYVIVO.AppRuntime.Service.Resolve<InvOnhandController>();
            var taskCtl = CYVIVO.AppRuntime.Service.Resolve<TaskController>();
            var traCtl = CYVIVO.AppRuntime.Service.Resolve<InvTransactionController>();
            var exitst = new Dictionary<double, LotLpnOnhand>();
            var es = false;
            // All writes below share this scope, and Complete is reached only when every step
            // succeeds; any exception skips it.
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                // An update on the bill row is issued inside the transaction before the bill is
                // read back, and the reread copy replaces the caller's instance for every check
                // and write that follows.
                DB.Update<InventoryMove>().Where(p => p.Id == inventoryMove.Id).Execute();
                inventoryMove = RF.GetById<InventoryMove>(inventoryMove.Id, null);
                // Only a bill still in Create can be audited, and only its Create details are
                // processed.
                if (inventoryMove.InvState != InvState.Create) throw new ValidationException("库存移动单据不是创建状态，不能进行审核操作!".L10N());
                var details = inventoryMove.InventoryMoveDetailList.Where(p => p.InvState == InvState.Create).ToList();
                foreach (var dtl in details)
                {
                    //1、重新判断库存是否充足，更新可用量
                    var onhand = ovhCtl.GetLotLpnOnhand(dtl.SourceLocationId, dtl.ItemId, dtl.Lot.Code, new InvOptionalParam()
                    {
                        Lpn = dtl.SourceLpn,
                        ProjectNo = dtl.ProjectNo,
                        StorerCode = dtl.StorerCode,
                        TaskNo = dtl.TaskNo,
                        State = dtl.OnhandState,
                        ItemExtProp = dtl.ItemExtProp,
                    });
                    // The onhand is matched on source location, item, lot code and the optional
                    // LPN, project, storer, task, state and extension values carried by the
                    // detail; if nothing matches, the audit stops.
                    if (onhand == null) throw new ValidationException("库存不存在".L10N());
                    //更新中间变量中的可用量
                    if (!exitst.ContainsKey(onhand.Id))
                    {
                        exitst.Add(onhand.Id, onhand);
                    }
                    // Each detail subtracts its Qty from the shared available quantity. With
                    // available 10 and details of 6 and 5, the first leaves 4 and the second
                    // leaves -1, so the second is flagged and es becomes true. The onhand is
                    // stored once per id, so later details see earlier subtractions.
                    exitst[onhand.Id].AvailableQty = exitst[onhand.Id].AvailableQty - dtl.Qty;
                    if (exitst[onhand.Id].AvailableQty < 0)
                    {
                        dtl.Flag = true;
                        es = true;
                    }
                }
                // Every detail is checked before any is changed, so one shortfall rejects the
                // whole bill even when other lines had enough stock.
                if (es) //如果有任何不满足的明细，则直接返回，不创建Task,不改状态
                {
                    throw new ValidationException("库存不足,不能进行审核!".L10N());
                }
                // The employee code of the current identity is looked up once and stamped on every
                // allotment record in the loop.
                var empCode = CYVIVO.AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeCodeById(CYVIVO.AppRuntime.IdentityId);
                //开始处理
                foreach (var dtl in details)
                {
                    //新库存事务处理
                    var dics = new Dictionary<double, StockTrans>();
                    // For each detail: mark it Audit and save it, post a positive allotment on its
                    // source stock, then build a move task whose single StockTrans is keyed by the
                    // detail id.
                    dtl.InvState = InvState.Audit;
                    RepositoryFactory.Save(dtl);
                    //创建库存事务处理数据
                    var dats = new List<CYVIVO.Inventory.TransactionProcessing.InvCollectData>();
                    AddAllotInvCollectData(inventoryMove, dtl, dats, 0, empCode);
                    traCtl.AllotInvTransaction(dats);
                    //生成任务数据
                    var st = new StockTrans()
                    {
                        FromLocationId = dtl.SourceLocationId,
                        FromLpn = dtl.SourceLpn,
                        ToLpn = dtl.TargetLpn,
                        Qty = dtl.Qty
                    };
                    // The target location is copied only when present; a null target leaves
                    // ToLocationId unset on the task's stock movement.
                    if (dtl.TargetLocationId != null)
                    {
                        st.ToLocationId = dtl.TargetLocationId.Value;
                    }
                    dics.Add(dtl.Id, st);
                    //创建任务
                    var taskctldata = CreateTransactionData(inventoryMove, dtl);
                    //数据检查通过，创建任务
                    taskctldata.operationType = CYVIVO.Inventory.Task.OperationType.MoveTask;//执行移动任务，目标库存是分配
                    taskctldata.StockTransList = dics;
                    taskctldata.Item = dtl.Item;
                    taskctldata.Lot = dtl.Lot;
                    // The task's extension values come from the detail's LotLpnOnhand, while the
                    // allotment record above used the detail's own ItemExtProp.
                    taskctldata.ItemExtProp = dtl.LotLpnOnhand.ItemExtProp;
                    taskctldata.ItemExtPropName = dtl.LotLpnOnhand.ItemExtPropName;
                    // The tasks returned by CreateTask are handed to ExecuteTaskAllotRule through
                    // AsyncHelper.InvokeSafe, on a freshly resolved TaskController.
                    var tasks = taskCtl.CreateTask(taskctldata);
                    //执行收货库位分配规则
                    AsyncHelper.InvokeSafe(() => { CYVIVO.AppRuntime.Service.Resolve<TaskController>().ExecuteTaskAllotRule(tasks); });
                }
                //3、修改库存移动单状态
                UpdateInventoryMoveState(inventoryMove);
                //4、保存数据
                RepositoryFactory.Save(inventoryMove);
                // After the bill state is recomputed and saved, the distinct non-empty source LPNs
                // are passed to the pile controller with the bill number and the MoveBill business
                // type.
                var lpns = details.Where(f => f.SourceLpn.IsNotEmpty()).Select(f => f.SourceLpn).Distinct().ToList();
                //5、执行移动后更新堆栈SourceKey跟踪信息
                CYVIVO.AppRuntime.Service.Resolve<PileController>().UpdatePiles(lpns, inventoryMove.No, CYVIVO.Inventory.Commom.BusinessType.MoveBill);
                // Completing the scope happens only after every step above succeeded.
                scope.Complete();
            }
            // Returns the reloaded bill, not the instance passed in.
            return inventoryMove;
        }
        #endregion

        #region 执行
        /// <summary>
        /// 库存移动单批量执行
        /// </summary>
        /// <param name="invMoveIdList"></param>
        public virtual void ExecuteInvMoves(List<double> invMoveIdList)
        {
            // The batch is refused if any bill is already Finish; each bill is then executed with
            // all of its Audit details, no LPN filter and isAutoUnBind false.
            var invMoveList = GetInvMoveList(invMoveIdList);
            if (invMoveList.Any(p => p.InvState == InvState.Finish))
                throw new ValidationException("库存移动单据:{0}已完工,不能再进行执行操作!".L10nFormat(string.Join(",", invMoveList.Where(p => p.InvState == InvState.Finish).Select(p => p.No).ToList())));
            invMoveList.ForEach(invMove =>
            {
                ExecuteInventoryMove(invMove);
            });
        }

        /// <summary>
        /// 库存移动单执行
        /// </summary>
        /// <param name="inventoryMove">库存移动单</param>
        /// <param name="lpns">对LpnList中的数据进行处理</param>
        /// <param name="isAutoUnBind">自动解绑中转条码</param>
        /// <returns></returns>
        public virtual InventoryMove ExecuteInventoryMove(InventoryMove inventoryMove, List<string> lpns = null, bool isAutoUnBind = false)
        {
            // One scope covers the work: the bill is touched and reloaded with details, items,
            // lots and target locations eager-loaded, then filtered, checked and executed.
            using (SingleTransactionScope scope = CYVIVO.Data.DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                DB.Update<InventoryMove>().Where(p => p.Id == inventoryMove.Id).Execute();
                var elo = new EagerLoadOptions();
                elo.LoadWith(InventoryMove.InventoryMoveDetailListProperty);
                elo.LoadWith(InventoryMoveDetail.ItemProperty);
                elo.LoadWith(InventoryMoveDetail.LotProperty);
                elo.LoadWith(InventoryMoveDetail.TargetLocationProperty);
                inventoryMove = RF.GetById<InventoryMove>(inventoryMove.Id, elo);
                // With lpns null, every Audit detail is taken; otherwise only Audit details whose
                // SourceLpn is in lpns, so lpns [A] on a bill with Audit lines for A and B
                // executes only A's line.
                var detailList = inventoryMove.InventoryMoveDetailList.Where(p => (lpns != null && lpns.Contains(p.SourceLpn) || lpns == null) && p.InvState == InvState.Audit).ToList();
                if (detailList.Count == 0)
                {
                    throw new ValidationException("没有存在一个审核状态的明细".L10N());
                }
                // The highest packing codes of the details' serial numbers are collected, and the
                // mix-label rule is checked, before any stock moves.
                var lpncodes = CheckHoldPack(detailList);
                ExecuteInvMoveDetails(inventoryMove, detailList, isAutoUnBind);
                // The PackingCode assignments of those codes are deleted only after the details
                // were executed without error.
                CYVIVO.AppRuntime.Service.Resolve<PackingLabelAssignController>().DeletePackingAssign(lpncodes, WMS.Common.TransType.PackingCode);
                scope.Complete();
                return inventoryMove;
            }
        }

        /// <summary>
        /// Repeats the pile check from ValidateInventoryMove at execution time, over the details
        /// actually being executed, with duplicate target LPNs removed.
        /// </summary>
        private void ValidateMovePileData(List<InventoryMoveDetail> inventoryMoveDtlList)
        {
            var pileCtl = CYVIVO.AppRuntime.Service.Resolve<PileController>();
            var lpns = inventoryMoveDtlList.Where(p => p.TargetLpn.IsNotEmpty() && p.TargetLpn != "*").Select(p => p.TargetLpn).Distinct().ToList();
            //1、检查多趟堆栈是后续任务的来源LPN，是不是都是在这多趟堆栈内。
            pileCtl.ValidateBatchPileData(lpns);
        }

        /// <summary>
        /// 检查序列号是否混包
        /// </summary>
        /// <param name="inventoryMoveDtlList"></param>
        /// <returns></returns>
        public virtual List<string> CheckHoldPack(List<InventoryMoveDetail> inventoryMoveDtlList)
        {
            // Returns the distinct highest-level label numbers for the details' serial numbers;
            // when there are no serial numbers it returns an empty list and checks nothing.
            List<string> result = new List<string>();
            var moveSnList = GetInventoryMoveDtlSns(inventoryMoveDtlList.Select(f => f.Id).ToList());
            if (moveSnList.Count > 0)
            {
                var allSns = moveSnList.Select(f => f.SN).ToList();
                var labels = CYVIVO.AppRuntime.Service.Resolve<PackingLabelExService>().GetHighestLabelBaseDatas(allSns);

                //获取所对应最高级的外部条码
                var packingCodes = labels.Select(p => p.No).Distinct().ToList();
                result.AddRange(packingCodes);

                //判断是否是混合条码
                var haveMixLabel = CYVIVO.AppRuntime.Service.Resolve<PackingLabelExService>().CheckHaveMixLabel(packingCodes);
                // If any of those labels is mixed, every detail must share the first detail's
                // target location and target LPN. A first detail exists here because serial
                // numbers were found for the given detail ids.
                if (haveMixLabel)
                {
                    var detail = inventoryMoveDtlList.FirstOrDefault();
                    if (inventoryMoveDtlList.Any(f => f.TargetLocationId != detail.TargetLocationId || f.TargetLpn != detail.TargetLpn))
                        throw new ValidationException("混包包装库存移动要求明细的目标库位目标LPN相同".L10N());
                }
            }
            return result;
        }
        #endregion

        #region 关闭
        /// <summary>
        /// 批量关闭库存移动单
        /// </summary>
        /// <param name="invMoveIdList"></param>
        public virtual void CloseInvMoves(List<double> invMoveIdList)
        {
            // The batch is refused if any bill is already Close; otherwise each bill is closed in
            // turn.
            var invMoveList = GetInvMoveList(invMoveIdList);
            if (invMoveList.Any(p => p.InvState == InvState.Close))
                throw new ValidationException("库存移动单据:{0}已关闭,不能再进行关闭操作!".L10nFormat(string.Join(",", invMoveList.Where(p => p.InvState == InvState.Close).Select(p => p.No).ToList())));
            invMoveList.ForEach(invMove =>
            {
                CloseInventoryMove(invMove);
            });
        }

        /// <summary>
        /// 关闭单据
        /// </summary>
        /// <param name="inventoryMove"></param>
        /// <returns></returns>
        public virtual InventoryMove CloseInventoryMove(InventoryMove inventoryMove)
        {
            // Every failure is turned into a ValidationException: when the innermost exception is
            // a ValidationException its message is kept, otherwise a generic close-failed message
            // is thrown.
            try
            {
                using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
                {
                    DB.Update<InventoryMove>().Where(p => p.Id == inventoryMove.Id).Execute();
                    inventoryMove = RF.GetById<InventoryMove>(inventoryMove.Id, null);
                    // Closing is allowed only when the reloaded bill is in Audit or Executing.
                    if (inventoryMove.InvState != InvState.Audit && inventoryMove.InvState != InvState.Executing) throw new ValidationException("单据已经不是审核或执行中状态，请刷新后再操作".L10N());
                    //关闭时只处理审核状态的明细
                    var detailList = inventoryMove.InventoryMoveDetailList.Where(p => p.InvState == InvState.Audit && !p.IsClosing).ToList();
                    // Only Audit details not already marked IsClosing go to Close; if none
                    // qualify, the close is refused.
                    if (detailList.Count == 0) throw new ValidationException("没有符合的明细[需要关闭的明细是审核且正在关闭任务=false]".L10N());
                    Close(inventoryMove, detailList);
                    scope.Complete();
                }
                return inventoryMove;
            }
            catch (Exception ex)
            {
                var baseEx = ex.GetBaseException();
                if (baseEx is ValidationException) throw new ValidationException((baseEx as ValidationException).Message);
                throw new ValidationException("关闭失败，请检查数据后再操作!".L10N());
            }
        }

        /// <summary>
        /// 通过ID获取库存移动单
        /// </summary>
        /// <param name="billIdList">库存移动单Id</param>
        /// <param name="elo"></param>
        /// <param name="pagingInfo"></param>
        /// <returns></returns>
        public virtual EntityList<InventoryMove> GetInventoryMoves(List<double> billIdList, EagerLoadOptions elo = null, PagingInfo pagingInfo = null)
        {
            // Details are eager-loaded only when no options are passed, because a supplied elo
            // replaces that default. Unlike GetInvMoveList, all ids go into one Contains
            // condition.
            if (elo == null)
            {
                elo = new EagerLoadOptions();
                elo.LoadWith(InventoryMove.InventoryMoveDetailListProperty);
            }
            var query = Query<InventoryMove>().Where(p => billIdList.Contains(p.Id));
            var result = query.ToList(pagingInfo, elo);
            return result;
        }

        /// <summary>
        /// 根据单号获取库存移动单
        /// </summary>
        /// <param name="billNoList">单号</param>
        /// <param name="elo"></param>
        /// <param name="pagingInfo"></param>
        /// <returns></returns>
        public virtual EntityList<InventoryMove> GetInventoryMoves(List<string> billNoList, EagerLoadOptions elo = null, PagingInfo pagingInfo = null)
        {
            // Uses the same default loading as the id overload, matching on bill numbers instead.
            if (elo == null)
            {
                elo = new EagerLoadOptions();
                elo.LoadWith(InventoryMove.InventoryMoveDetailListProperty);
            }
            var query = Query<InventoryMove>().Where(p => billNoList.Contains(p.No));
            var result = query.ToList(pagingInfo, elo);
            return result;
        }
        #endregion

        #region 生成库存事务数据
        /// <summary>
        /// 生成分配的库存事务数据
        /// </summary>
        /// <param name="invMove">主单数据</param>
        /// <param name="invdtl">明细数据</param>
        /// <param name="datas">要操作的财务列表</param>
        /// <param name="type">0正分配，1反分配</param>
        public virtual void AddAllotInvCollectData(InventoryMove invMove, InventoryMoveDetail invdtl, List<CYVIVO.Inventory.TransactionProcessing.InvCollectData> datas, int type, string empCode)
        {
            CYVIVO.Inventory.TransactionProcessing.InvCollectData data = new CYVIVO.Inventory.TransactionProcessing.InvCollectData();
            // From and to are both the source LPN, location and onhand state, so the record marks
            // quantity at the source rather than moving it. type 0 posts +Qty with
            // InvMove_OnInvMove; any other value posts -Qty with InvMove_OnInvMoveReverse, e.g.
            // Qty 5 gives 5 on audit and -5 on close.
            StockTrans st = new StockTrans
            {
                FromLpn = invdtl.SourceLpn,
                FromLocationId = invdtl.SourceLocationId,
                FromOnhandState = invdtl.OnhandState,
                ToLpn = invdtl.SourceLpn,
                ToLocationId = invdtl.SourceLocationId,
                ToOnhandState = invdtl.OnhandState,
                Qty = type == 0 ? invdtl.Qty : -invdtl.Qty,
            };
            // Bill identity, order type, transaction id and task level come from the bill; storer,
            // project and task numbers come from the detail; empCode is supplied by the caller.
            BaseTransactionData baseData = new BaseTransactionData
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
                TransactionType = type == 0 ? CYVIVO.Inventory.Transactions.TransactionType.InvMove_OnInvMove : CYVIVO.Inventory.Transactions.TransactionType.InvMove_OnInvMoveReverse,
                EmployeeNo = empCode,
                TaskLevel = invMove.TaskLevel
            };
            data.baseTransactionData = baseData;
            data.ItemExtProp = invdtl.ItemExtProp;
            data.ItemExtPropName = invdtl.ItemExtPropName;
            data.item = invdtl.Item;
            data.lot = invdtl.Lot;
            data.stockTrans = st;
            data.isValidateState = false;
            // The record is only appended to datas; the caller posts the list with
            // AllotInvTransaction.
            datas.Add(data);
        }

        /// <summary>
        /// 创建事务数据
        /// </summary>
        /// <param name="inventoryMove"></param>
        /// <param name="dtl"></param>
        /// <returns></returns>
        public virtual CYVIVO.Inventory.TransactionProcessing.BaseTransactionData GetTransData(InventoryMove inventoryMove, InventoryMoveDetail dtl)
        {
            // Builds the header for the execution transaction with type InvMove; the employee code
            // is resolved from the current identity on every call, so ExecuteInvCollect looks it
            // up once per detail.
            CYVIVO.Inventory.TransactionProcessing.BaseTransactionData tranData = new CYVIVO.Inventory.TransactionProcessing.BaseTransactionData
            {
                StorerCode = dtl.StorerCode,
                BillNo = inventoryMove.No,
                BillId = inventoryMove.Id,
                BillDetailNo = dtl.LineNo,
                BillDetailId = dtl.Id,
                ProjectNo = dtl.ProjectNo,
                TaskNo = dtl.TaskNo,
                EmployeeNo = CYVIVO.AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeCodeById(CYVIVO.AppRuntime.IdentityId),
                TransactionType = CYVIVO.Inventory.Transactions.TransactionType.InvMove,
                OrderType = inventoryMove.OrderType,
                TransactionId = inventoryMove.TransactionId
            };
            return tranData;
        }
        #endregion

        #region 执行
        /// <summary>
        /// Runs guards first, then posting, then lock and pile updates; every guard throws before
        /// ExecuteInvCollect, so a rejected run posts no stock transaction.
        /// </summary>
        private void ExecuteInvMoveDetails(InventoryMove inventoryMove, List<InventoryMoveDetail> inventoryMoveDtlList, bool isAutoUnBind = false)
        {
            // As in ValidateInventoryMove, only ids of zero or less are listed; a null id is not
            // listed here, and reading TargetLocationId.Value below throws
            // InvalidOperationException for it.
            if (inventoryMoveDtlList.Any(p => p.TargetLocationId <= 0))
            {
                var lines = inventoryMoveDtlList.Where(p => p.TargetLocationId <= 0).Select(p => p.LineNo);
                throw new ValidationException("移动明细行[{0}]目标库位为空".L10nFormat(string.Join(",", lines)));
            }
            // Details whose close is waiting on instructions cannot be executed.
            if (inventoryMoveDtlList.Any(f => f.IsClosing))
            {
                throw new ValidationException("存在明细正在关闭任务".L10N());
            }
            ValidateMovePileData(inventoryMoveDtlList);
            // Serial numbers are read for the whole bill, not just the selected details;
            // ExecuteInvCollect narrows them per detail.
            var moveSnList = GetInventoryMoveSns(inventoryMove.Id, null);
            var sns = moveSnList.Select(p => p.SN).Distinct().ToList();
            // Unless isAutoUnBind is set, the distinct serial numbers are checked by
            // CheckCollectSns before anything is posted.
            if (!isAutoUnBind)
            {
                CYVIVO.AppRuntime.Service.Resolve<PackingLabelExService>().CheckCollectSns(sns);
            }
            var locIds = new List<double>();
            // Source and target ids are combined so a single call loads every location involved.
            var formLocIds = inventoryMoveDtlList.Select(f => f.SourceLocationId).ToList();
            var toLocIds = inventoryMoveDtlList.Select(f => f.TargetLocationId.Value).ToList();
            locIds.AddRange(formLocIds);
            locIds.AddRange(toLocIds);
            var locs = CYVIVO.AppRuntime.Service.Resolve<WarehouseController>().GetStorageLocations(locIds, new EagerLoadOptions().LoadWithViewProperty());
            // Any loaded source or target location that forbids manual grounding stops execution,
            // even though validation accepts such a target when it is the area's up-transit
            // location.
            if (locs.Any(f => locIds.Contains(f.Id) && f.IsAllowManualGrounding == false))
            {
                throw new ValidationException("执行失败[存在来源或目标库位是禁止人工上架]".L10N());
            }
            // Instructions in Create or Distribute state linked to these details block execution.
            var instructIds = CYVIVO.AppRuntime.Service.Resolve<IInstruct>().GetInstructTaskIds(
                inventoryMove.OrderType, inventoryMove.Id,
                inventoryMoveDtlList.Select(f => f.Id).ToList(),
                new List<WMSStatus> { WMSStatus.Create, WMSStatus.Distribute });
            if (instructIds.Count > 0)
            {
                throw new ValidationException("明细关联的任务下不能有WMS指令状态为“创建、下发”的指令".L10N());
            }
            // Posting happens only after all guards have passed; the lock update and the pile
            // update follow it.
            ExecuteInvCollect(inventoryMove, inventoryMoveDtlList, moveSnList);
            //目标库位锁定
            UpdateLocLock(inventoryMoveDtlList, locs);
            //处理完毕后更新堆栈的SourceKey状态
            var lpns = new List<string>();
            // Distinct non-empty target LPNs, including "*" when present, plus source LPNs that
            // differ from their target, are passed to the pile controller.
            lpns.AddRange(inventoryMoveDtlList.Where(p => p.TargetLpn.IsNotEmpty()).Select(p => p.TargetLpn).Distinct().ToList());
            lpns.AddRange(inventoryMoveDtlList.Where(p => p.SourceLpn.IsNotEmpty() && p.SourceLpn != p.TargetLpn).Select(p => p.SourceLpn).Distinct().ToList());
            CYVIVO.AppRuntime.Service.Resolve<PileController>().UpdatePiles(lpns, inventoryMove.No, CYVIVO.Inventory.Commom.BusinessType.MoveBill);
        }

        /// <summary>
        /// 库存移动明细执行
        /// </summary>
        /// <param name="inventoryMove">库存移动单</param>
        /// <param name="inventoryMoveDtlList">要操作的明细列表</param>
        /// <param name="moveSnList">要操作的序列号列表</param>
        public virtual void ExecuteInvCollect(InventoryMove inventoryMove, List<InventoryMoveDetail> inventoryMoveDtlList, EntityList<InventoryMoveSn> moveSnList)
        {
            var taskCtl = CYVIVO.AppRuntime.Service.Resolve<TaskController>();
            var traCtl = CYVIVO.AppRuntime.Service.Resolve<InvTransactionController>();
            //根据明细生成事务
            var datas = new List<CYVIVO.Inventory.TransactionProcessing.InvCollectData>();
            var finishDatas = new List<TaskFinishData>();
            // Stock data is fetched once for the distinct item ids and keyed by item; a detail
            // whose item has no entry passes null to ValitationSn.
            var items = CYVIVO.AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(inventoryMoveDtlList.Select(p => p.ItemId).Distinct().ToList()).ToDictionary(p => p.ItemId);
            foreach (var dtl in inventoryMoveDtlList)
            {
                var itemsData = items.ContainsKey(dtl.ItemId) ? items[dtl.ItemId] : null;
                // Serial numbers are matched to this detail by both bill id and detail id.
                var sns = moveSnList.Where(p => p.InventoryMoveId == inventoryMove.Id && p.InventoryMoveDetailId == dtl.Id).ToList();
                ValitationSn(inventoryMove, dtl, itemsData, sns);
                CYVIVO.Inventory.TransactionProcessing.InvCollectData data = new CYVIVO.Inventory.TransactionProcessing.InvCollectData();
                // Unlike the audit record, this StockTrans goes from source LPN and location to
                // target LPN and location, keeping the onhand state; TargetLocationId.Value throws
                // if the id is null.
                StockTrans st = new StockTrans
                {
                    FromLpn = dtl.SourceLpn,
                    FromLocationId = dtl.SourceLocationId,
                    FromOnhandState = dtl.OnhandState,
                    ToLpn = dtl.TargetLpn,
                    ToLocationId = dtl.TargetLocationId.Value, //添加时必填，调用接口时；可能为空(规则需要来进行计算),所以此处添加非空判断
                    ToOnhandState = dtl.OnhandState,
                    Qty = dtl.Qty,
                };
                BaseTransactionData baseData = GetTransData(inventoryMove, dtl);
                var empids = new List<double> { CYVIVO.AppRuntime.IdentityId };
                // The task finish entry identifies the task by detail id and credits the current
                // identity as the only employee.
                finishDatas.Add(
                    new CYVIVO.Inventory.Task.TaskFinishData
                    {
                        OrderType = inventoryMove.OrderType,
                        EmployeeIdList = empids,
                        BillDtlId = dtl.Id,
                        TaskSourceId = dtl.Id,
                        LotId = dtl.LotId,
                        StockTrans = st
                    });
                data.baseTransactionData = baseData;
                data.item = dtl.Item;
                data.lot = dtl.Lot;
                data.stockTrans = st;
                // The flags differ from the audit record: isFromAllottedQty and isNotCheckNone are
                // true and the business type is MoveBill.
                data.isFromAllottedQty = true;
                data.isValidateState = false;
                data.ItemExtProp = dtl.ItemExtProp;
                data.ItemExtPropName = dtl.ItemExtPropName;
                data.isNotCheckNone = true;
                data.BusinessType = CYVIVO.Inventory.Commom.BusinessType.MoveBill;
                datas.Add(data);
                // Each detail is marked Finish and saved inside the loop, while finishing tasks
                // and posting transactions run once for the whole list after it.
                dtl.InvState = InvState.Finish;
                RepositoryFactory.Save(dtl);
            }
            // Tasks are finished before the stock transactions are posted.
            if (finishDatas.Count > 0)
            {
                //完工任务
                taskCtl.FinishTask(finishDatas);
            }
            //生成库存事务
            traCtl.InvTransaction(datas);
            // The bill state is recomputed from its own detail list; in ExecuteInventoryMove the
            // executed details are the same instances as that list, so their Finish state is
            // counted.
            UpdateInventoryMoveState(inventoryMove);
            RepositoryFactory.Save(inventoryMove);
        }

        /// <summary>
        /// 根据明细，更新目标库位锁
        /// </summary>
        /// <param name="inventoryMoveDtlList"></param>
        /// <param name="allLocations"></param>
        public virtual void UpdateLocLock(List<InventoryMoveDetail> inventoryMoveDtlList, EntityList<StorageLocation> allLocations)
        {
            var locCtl = CYVIVO.AppRuntime.Service.Resolve<WarehouseController>();
            // Only automated cargo locations among the loaded ones take part; the source and
            // target sets start from the details' source and target ids.
            var sourceLocations = allLocations
                .Where(p => p.IsAutomatedStorage
                    && p.LibraryType == CYVIVO.Warehouses.LibraryType.Cargo
                    && inventoryMoveDtlList.Select(f => f.SourceLocationId).ToList().Contains(p.Id));
            var targetLocations = allLocations.Where(
                p => p.IsAutomatedStorage
                    && p.LibraryType == CYVIVO.Warehouses.LibraryType.Cargo
                    && inventoryMoveDtlList.Select(f => f.TargetLocationId).ToList().Contains(p.Id));
            var sourceTrueLocs = new List<double>();
            sourceTrueLocs.AddRange(sourceLocations.Select(f => f.Id).ToList());
            var targetTrueLocs = new List<double>();
            targetTrueLocs.AddRange(targetLocations.Select(f => f.Id).ToList());
            //最大深度来源库位
            var maxDepthLocs = sourceLocations.Where(f => f.IsMaxDepth == true).Select(f => f.Id).ToList();
            // For a max-depth source, GetStorageLocationsForAuto returns related locations, and
            // the non-max-depth ones among them join the target set; the next step does the
            // reverse for non-max-depth targets. A max-depth source S whose related list holds
            // non-max-depth N puts N in the target set.
            if (maxDepthLocs.Any())
            {
                var trueMaxLocs = locCtl.GetStorageLocationsForAuto(maxDepthLocs);
                targetTrueLocs.AddRange(trueMaxLocs.Where(p => p.IsMaxDepth == false).Select(f => f.Id).ToList());
            }
            var minDepthLocs = targetLocations.Where(f => f.IsMaxDepth == false).Select(f => f.Id).ToList();
            if (minDepthLocs.Any())
            {
                var trueminLocs = locCtl.GetStorageLocationsForAuto(minDepthLocs);
                sourceTrueLocs.AddRange(trueminLocs.Where(p => p.IsMaxDepth == true).Select(f => f.Id).ToList());
            }
            // The source set is passed with isOutLock false and the target set with isInLock
            // false, in that order.
            locCtl.BatchUpdateLocationLock(sourceTrueLocs, isOutLock: false);
            locCtl.BatchUpdateLocationLock(targetTrueLocs, isInLock: false); //解操作
        }

        #endregion

        #region  关闭
        private void Close(InventoryMove inventoryMove, List<InventoryMoveDetail> inventoryMoveDtlList)
        {
            var taskCtl = CYVIVO.AppRuntime.Service.Resolve<TaskController>();
            var instruct = CYVIVO.AppRuntime.Service.Resolve<IInstruct>();
            // Serial numbers are read for the whole bill; a selected detail with any serial number
            // stops the close until they are deleted.
            var moveSnList = GetInventoryMoveSns(inventoryMove.Id, null);
            foreach (var dtl in inventoryMoveDtlList)
            {
                if (moveSnList != null && moveSnList.Any(p => p.InventoryMoveDetailId == dtl.Id))//判断序列号页签是否有数据
                {
                    throw new ValidationException("需要先删除序列号页签的数据才能关闭单据！");
                }
            }
            var allDtls = inventoryMove.InventoryMoveDetailList;
            if (allDtls.Count != inventoryMoveDtlList.Count)
            {
                //正在操作的明细，如果明细下的SourceLpn还存在其他明细关联时，必须一起操作
                var lpns = instruct.CheckLpnHasInstruct(inventoryMoveDtlList.Where(f => f.SourceLpn != "*" && f.SourceLpn.IsNotEmpty()).Select(f => f.SourceLpn).ToList());
                if (lpns.Count > 0)
                {
                    lpns.ForEach(p =>
                    {
                        if (allDtls.Any(f => f.SourceLpn == p
                           && !(inventoryMoveDtlList.Select(a => a.Id).Contains(f.Id))))
                        {
                            throw new ValidationException("单据下的LPN[{0}]所有明细需一起关闭".L10nFormat(p));
                        }
                    });
                }
            }
            //获取有任务的明细
            var hasInstruct = instruct.GetInstructTaskIds(inventoryMove.OrderType, inventoryMove.Id, inventoryMoveDtlList.Select(f => f.Id).ToList()).Distinct().ToList();
            //没有任务的关闭任务
            var noInstructDetails = inventoryMoveDtlList.Where(p => !hasInstruct.Contains(p.Id)).ToList();
            // Ids returned for instructions are matched against detail ids. Lines without any have
            // their tasks closed and are confirmed closed at once, which reverses their allotment.
            if (noInstructDetails.Count > 0)
            {
                taskCtl.CloseTask(inventoryMove.OrderType, noInstructDetails.Select(p => p.Id).ToList());
                ConfirmCloseMoveDtl(inventoryMove, noInstructDetails);
            }
            var hasInstructDetails = inventoryMoveDtlList.Where(p => hasInstruct.Contains(p.Id)).ToList();
            // Lines with instructions are not closed yet. Their tasks are frozen, and they are
            // saved with IsClosing true, so CloseInventoryMove filters them out and
            // ExecuteInvMoveDetails refuses them. The instructions for their distinct source LPNs
            // are then cancelled in the bill's warehouse.
            if (hasInstructDetails.Count > 0)
            {
                //有任务的执行冻结任务，需要做标识
                taskCtl.FrozenTask(inventoryMove.OrderType, hasInstructDetails.Select(p => p.Id).ToList());
                inventoryMoveDtlList.Where(p => hasInstruct.Contains(p.Id)).ForEach(f =>
                {
                    f.IsClosing = true;
                    RepositoryFactory.Save(f);
                });
                var lpns = inventoryMoveDtlList.Where(p => hasInstruct.Contains(p.Id)).Select(p => p.SourceLpn).Distinct().ToList();
                //关闭该单据，调用下IWMS的方法，将对应的指令的来源LPN在下发队列中的移除
                instruct.CancelInstruct(inventoryMove.WarehouseId, lpns); //目前只能取消来源lpn的指令，对于要是有指令in,则下发过后，删除了下发队列，清不掉对于的下发队列
            }
            // The bill is saved last. Its state is recomputed only through ConfirmCloseMoveDtl, so
            // a close that only freezes tasks leaves the bill state unchanged.
            RepositoryFactory.Save(inventoryMove);
        }

        /// <summary>
        /// 确认关闭移动明细
        /// </summary>
        /// <param name="inventoryMove"></param>
        /// <param name="inventoryMoveDtlList">明细列表</param>
        public virtual void ConfirmCloseMoveDtl(InventoryMove inventoryMove, List<InventoryMoveDetail> inventoryMoveDtlList)
        {
            var empCode = CYVIVO.AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeCodeById(CYVIVO.AppRuntime.IdentityId);
            var traCtl = CYVIVO.AppRuntime.Service.Resolve<InvTransactionController>();
            // Audit lines get a negative allotment record that undoes the audit posting; Create
            // lines never had one and are only marked. Each line then has IsClosing cleared, is
            // set to Close and is saved.
            foreach (var dtl in inventoryMoveDtlList)
            {
                //做库存操作,生成分配的反事务记录
                if (dtl.InvState == InvState.Audit)
                {
                    var dtls = new List<CYVIVO.Inventory.TransactionProcessing.InvCollectData>();
                    AddAllotInvCollectData(inventoryMove, dtl, dtls, 1, empCode);
                    traCtl.AllotInvTransaction(dtls);
                }
                dtl.IsClosing = false;
                dtl.InvState = InvState.Close;
                RepositoryFactory.Save(dtl);
                // The Close state is also written onto the matching entries of the bill's own
                // detail list, since the passed details may be other instances, so the state
                // recomputation below sees it.
                inventoryMove.InventoryMoveDetailList.Where(t => t.Id == dtl.Id).ForEach(t => t.InvState = InvState.Close);
            }
            // Only the bill's state field changes here; saving the bill is left to the caller, as
            // Close does.
            UpdateInventoryMoveState(inventoryMove);
        }
        #endregion

        #region 创建任务数据
        /// <summary>
        /// 创建任务数据
        /// </summary>
        /// <param name="inventoryMove"></param>
        /// <param name="inventoryMoveDtl"></param>
        /// <returns></returns>
        public virtual TaskCollectData CreateTransactionData(InventoryMove inventoryMove, InventoryMoveDetail inventoryMoveDtl)
        {
            // Fills only header data: bill and line identities, transaction type InvMove, task
            // level, storer, project, task number, onhand state and release date. The caller adds
            // operation type, stock movements, item and lot.
            TaskCollectData taskCtl = new TaskCollectData();
            taskCtl.BaseTransactionData.OrderType = inventoryMove.OrderType;
            taskCtl.BaseTransactionData.TransactionId = inventoryMove.TransactionId;
            taskCtl.BaseTransactionData.TransactionType = CYVIVO.Inventory.Transactions.TransactionType.InvMove;
            taskCtl.BaseTransactionData.BillId = inventoryMove.Id;
            taskCtl.BaseTransactionData.BillNo = inventoryMove.No;
            taskCtl.BaseTransactionData.BillDetailId = inventoryMoveDtl.Id;
            taskCtl.BaseTransactionData.BillDetailNo = inventoryMoveDtl.LineNo;
            taskCtl.BaseTransactionData.Remark = null;
            taskCtl.BaseTransactionData.TaskLevel = inventoryMove.TaskLevel;
            taskCtl.BaseTransactionData.StorerCode = inventoryMoveDtl.StorerCode;
            taskCtl.BaseTransactionData.ProjectNo = inventoryMoveDtl.ProjectNo;
            taskCtl.BaseTransactionData.TaskNo = inventoryMoveDtl.TaskNo;
            taskCtl.BaseTransactionData.OnhandState = inventoryMoveDtl.OnhandState;
            taskCtl.ReleaseDate = inventoryMove.ReleaseDate;
            // The bill's employee id is added only when the Employee reference is set.
            if (inventoryMove.Employee != null) taskCtl.EmployeeIdList.Add(inventoryMove.EmployeeId.Value);
            return taskCtl;
        }
        #endregion

        #region 获取单据状态
        /// <summary>
        /// 获取某个单据的状态
        /// </summary>
        /// <param name="soId"></param>
        /// <returns></returns>
        public virtual InvState GetState(double soId)
        {
            // Selects only the state column of the bill with this id.
            var query = Query<InventoryMove>().Where(p => p.Id == soId);
            query.Select(p => p.InvState);
            return query.FirstOrDefault<InvState>();
        }
        #endregion

        #region InventoryMoveDetail
        /// <summary>
        /// 通过移动明细Id获取移动明细集合
        /// </summary>
        /// <param name="dtlIdList">移动明细Id集合</param>
        /// <param name="elo"></param>
        /// <returns></returns>
        public virtual EntityList<InventoryMoveDetail> GetInventoryMoveDetails(List<double> dtlIdList, EagerLoadOptions elo = null)
        {
            // Ids are split by SplitContains, and each chunk is loaded with view properties
            // eager-loaded.
            return dtlIdList.SplitContains(ids =>
            {
                return Query<InventoryMoveDetail>()
                .Where(p => ids.Contains(p.Id))
                .ToList(elo: new EagerLoadOptions().LoadWithViewProperty());
            });
        }

        /// <summary>
        /// 批量执行明细
        /// </summary>
        /// <param name="inventoryMoveDetailList">库存移动明细列表</param>
        public virtual void ExecuteInventoryMoveDetail(List<InventoryMoveDetail> inventoryMoveDetailList)
        {
            // The detail rows are touched and reloaded inside one scope, and every reloaded detail
            // must be Audit or nothing runs.
            var selIdList = inventoryMoveDetailList.Select(p => p.Id).ToList();
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                DB.Update<InventoryMoveDetail>().Where(p => selIdList.Contains(p.Id)).Execute();
                var elo = new EagerLoadOptions();
                elo.LoadWith(InventoryMoveDetail.ItemProperty);
                elo.LoadWith(InventoryMoveDetail.LotProperty);
                elo.LoadWith(InventoryMoveDetail.TargetLocationProperty);
                var moveDetailList = GetInventoryMoveDetails(selIdList, elo);
                if (moveDetailList.Any(p => p.InvState != InvState.Audit)) throw new ValidationException("库存移动明细不是审核状态不能进行执行操作".L10N());
                // The mix-label check and the packing-code collection take ids from the caller's
                // list, while execution runs on the reloaded details against the bill of the first
                // one, with serial checks enabled.
                var lpncodes = CheckHoldPack(inventoryMoveDetailList);
                ExecuteInvMoveDetails(moveDetailList.FirstOrDefault().InventoryMove, moveDetailList.ToList(), false);
                CYVIVO.AppRuntime.Service.Resolve<PackingLabelAssignController>().DeletePackingAssign(lpncodes, WMS.Common.TransType.PackingCode);
                scope.Complete();
            }
        }

        /// <summary>
        /// 批量关闭明细
        /// </summary>
        /// <param name="inventoryMoveDetailList">库存移动明细列表</param>
        public virtual void CloseInventoryMoveDetail(List<InventoryMoveDetail> inventoryMoveDetailList)
        {
            // Create and Audit details may be closed. The request is refused only when every
            // detail is already closing; otherwise the ones not closing go to Close with the bill
            // of the caller's first detail.
            var selIdList = inventoryMoveDetailList.Select(p => p.Id).ToList();
            using (SingleTransactionScope scope = CYVIVO.Data.DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                DB.Update<InventoryMoveDetail>().Where(p => selIdList.Contains(p.Id)).Execute();
                var moveDetailList = GetInventoryMoveDetails(selIdList);
                if (moveDetailList.Any(p => p.InvState != InvState.Audit && p.InvState != InvState.Create)) throw new ValidationException("库存移动明细不是创建或审核状态不能进行关闭操作".L10N());
                if (moveDetailList.All(f => f.IsClosing == true))
                {
                    throw new ValidationException("库存移动明细正在关闭任务".L10N());
                }
                Close(inventoryMoveDetailList.First().InventoryMove, moveDetailList.Where(f => f.IsClosing == false).ToList());
                scope.Complete();
            }
        }

        /// <summary>
        /// 通过单据Id和单据行号获取库存移动单明细
        /// </summary>
        /// <param name="billId">单据Id</param>
        /// <param name="lineNo">行号</param>
        /// <returns></returns>
        public virtual InventoryMoveDetail GetInventoryMoveDetail(double billId, string lineNo)
        {
            // Finds one detail by bill id and line number, or null when absent.
            return Query<InventoryMoveDetail>().Where(p => p.InventoryMoveId == billId && p.LineNo == lineNo).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());

        }

        /// <summary>
        /// 通过库存移动单Id获取库存移动单明细
        /// </summary>
        /// <param name="billId">库存移动单Id</param>
        /// <returns></returns>
        public virtual EntityList<InventoryMoveDetail> GetInventoryMoveDetailList(double billId)
        {
            // Returns all details of a bill, with view properties loaded.
            return Query<InventoryMoveDetail>().Where(p => p.InventoryMoveId == billId).ToList(elo: new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 通过库位库存Id集合获取库存移动单明细
        /// </summary>
        /// <param name="onhandIds"></param>
        /// <returns></returns>
        public virtual EntityList<InventoryMoveDetail> GetInventoryMoveDetailListByOnhandIds(List<double> onhandIds)
        {
            // Matches details by onhand id, keeping only those whose bill is in Audit or
            // Executing.
            return Query<InventoryMoveDetail>().Where(p => onhandIds.Contains(p.LotLpnOnhandId) && (p.InventoryMove.InvState == InvState.Audit || p.InventoryMove.InvState == InvState.Executing)).ToList(elo: new EagerLoadOptions().LoadWithViewProperty());
        }
        #endregion

        #region InventoryMoveSn
        /// <summary>
        /// 通过Id集合获取序列号集合
        /// </summary>
        /// <param name="snIdList"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        public virtual EntityList<InventoryMoveSn> GetInventoryMoveSns(List<double> snIdList, Action<IEntityQueryer<InventoryMoveSn>> action = null)
        {
            // Uses the same 1000-id slicing as GetInvMoveList; the optional action gets each
            // slice's query to add conditions, so it runs once per slice.
            EntityList<InventoryMoveSn> entityList = new EntityList<InventoryMoveSn>();
            var elo = new EagerLoadOptions();
            elo.LoadWithViewProperty();
            for (int i = 0; i < Math.Ceiling(snIdList.Count / 1000.0); i++)
            {
                var query = Query<InventoryMoveSn>().Where(o => snIdList.Skip(i * 1000).Take(1000).Contains(o.Id));
                if (action != null)
                    action(query);
                entityList.AddRange(query.ToList(null, elo));
            }
            return entityList;
        }

        /// <summary>
        /// 获取库存移动单序列号
        /// </summary>
        /// <param name="billId"></param>
        /// <param name="pagingInfo"></param>
        /// <returns></returns>
        public virtual EntityList<InventoryMoveSn> GetInventoryMoveSns(double billId, PagingInfo pagingInfo = null)
        {
            // Returns every serial number of a bill, optionally paged.
            return Query<InventoryMoveSn>().Where(p => p.InventoryMoveId == billId).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取库存移动单序列号
        /// </summary>
        /// <param name="sns">序列号集合</param>
        /// <returns></returns>
        public virtual EntityList<InventoryMoveSn> GetInventoryMoveBillSns(double billId, List<string> sns)
        {
            //超过1000行的时候会报错
            return sns.SplitContains(tempSns =>
            {
                // Each chunk of serial numbers is combined with the bill id condition.
                var query = Query<InventoryMoveSn>().Where(p => p.InventoryMoveId == billId);
                query.Where(p => tempSns.Contains(p.SN));
                return query.ToList(elo: new EagerLoadOptions().LoadWithViewProperty());
            });
        }

        /// <summary>
        /// 获取库存移动单明细序列号
        /// </summary>
        /// <param name="dtlId"></param>
        /// <param name="pagingInfo"></param>
        /// <returns></returns>
        public virtual EntityList<InventoryMoveSn> GetInventoryMoveDtlSns(double dtlId, PagingInfo pagingInfo = null)
        {
            // Returns the serial numbers of one detail, optionally paged.
            return Query<InventoryMoveSn>().Where(p => p.InventoryMoveDetailId == dtlId).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取库存移动单明细序列号
        /// </summary>
        /// <param name="dtlIds"></param>
        /// <returns></returns>
        public virtual EntityList<InventoryMoveSn> GetInventoryMoveDtlSns(List<double> dtlIds)
        {
            // Unlike the id-list overload of GetInventoryMoveSns, all detail ids go into one
            // Contains condition here.
            return Query<InventoryMoveSn>().Where(p => dtlIds.Contains(p.InventoryMoveDetailId)).ToList(elo: new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 通过单据id和序列号获取库存移动单明细序列号
        /// </summary>
        /// <param name="billId"></param>
        /// <param name="sn"></param>
        /// <returns></returns>
        public virtual InventoryMoveSn GetInventoryMoveSn(double billId, string sn)
        {
            return Query<InventoryMoveSn>().Where(p => p.InventoryMoveId == billId && p.SN == sn).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 通过单号检查是否是存在序列号数据的移动单
        /// </summary>
        /// <param name="billNo"></param>
        /// <returns></returns>
        public virtual bool CheckMoveSnByNo(string billNo)
        {
            // Serial numbers whose SourceType is BoxToMove do not count; any other serial number
            // on the bill with this number makes the result true.
            var moveSns = Query<InventoryMoveSn>().Where(p => p.InventoryMove.No == billNo && p.SourceType != SNSourceType.BoxToMove).ToList();
            return moveSns.Count() > 0;
        }

        /// <summary>
        /// 序列号删除
        /// </summary>
        /// <param name="snIdList"></param>
        public virtual void DeleteInventoryMoveSn(List<double> snIdList)
        {
            // Every serial number's detail must be Audit; the first one that is not aborts the
            // deletion before anything is saved.
            using (SingleTransactionScope scope = CYVIVO.Data.DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                var moveSnList = GetInventoryMoveSns(snIdList);
                var sns = moveSnList.Select(p => p.SN).ToList();
                moveSnList.ForEach(p =>
                {
                    if (p.InventoryMoveDetail.InvState !=
                        InvState.Audit) throw new ValidationException("明细行【{0}】不是{1}状态，无法删除对应序列号【{2}】".L10nFormat(p.InventoryMoveDetail.LineNo, InvState.Audit.ToLabel(),
                            p.SN));
                    // Rows are only marked for delete here and are saved together after the loop.
                    p.PersistenceStatus = PersistenceStatus.Delete;
                });
                CYVIVO.Domain.RepositoryFactory.Save(moveSnList);

                // The deleted serial numbers are set back to Ready on their labels. Their highest
                // label assignments of type ShipLpnCode are then removed when any serial numbers
                // were deleted.
                CYVIVO.AppRuntime.Service.Resolve<CYVIVO.WMS.Labels.PackingLabelSnService>().UpdatePackingLabelSnState(sns, SNState.Ready);
                //还是需要删除对应的中转条码分配
                if (sns.Any())
                    CYVIVO.AppRuntime.Service.Resolve<PackingLabelAssignController>().DeleteHigestLabelAssigns(
                        sns, WMS.Common.TransType.ShipLpnCode, WMS.Common.TransType.ShipLpnCode);
                scope.Complete();
            }
        }
        #endregion
        #region 验证序列号
        /// <summary>
        /// 序列号验证
        /// </summary>
        /// <param name="dtl"></param>
        /// <param name="lableSns"></param>
        public virtual void ValitationSnOnhand(InventoryMoveDetail dtl, IList<LabelSnLocationData> lableSns)
        { }

        /// <summary>
        /// 序列号验证
        /// </summary>
        /// <param name="dtl"></param>
        /// <param name="lableSns"></param>
        public virtual void ValitationSnOnhand(InventoryMoveDetail dtl, EntityList<PackingLabelSn> lableSns)
        { }
        #endregion
        /// <summary>
        /// 根据库存移动名计算验证序列号
        /// </summary>
        /// <param name="inventoryMove"></param>
        /// <param name="dtl"></param>
        /// <param name="itemStockData"></param>
        /// <param name="snList"></param>
        private void ValitationSn(InventoryMove inventoryMove, InventoryMoveDetail dtl, ItemStockData itemStockData, List<InventoryMoveSn> snList)
        {
            var packingLabelSnService = CYVIVO.AppRuntime.Service.Resolve<PackingLabelSnService>();
            var itemExtCtl = CYVIVO.AppRuntime.Service.Resolve<ItemExtController>();
            // Serial rules apply only when CheckIsLocation accepts the item's stock data;
            // otherwise the detail moves without serial checks.
            if (itemExtCtl.CheckIsLocation(itemStockData))
            {
                // The detail Qty must equal the summed Qty of its serial rows: Qty 3 with rows of
                // 1 and 1 sums to 2 and throws. Automated bills report the source LPN and item;
                // other bills report the line number.
                if (dtl.Qty != snList.Sum(p => p.Qty))
                {
                    if (inventoryMove.IsAutomated)
                    {
                        throw new ValidationException("来源LPN[{0}],物料[{1}]序列号数量与移动数量不一致".L10nFormat(dtl.SourceLpn, dtl.ItemCode));
                    }
                    else
                    {
                        throw new ValidationException("明细行[{0}]序列号数量与行移动数量不一致".L10nFormat(dtl.LineNo));
                    }
                }
                var labelBaseDatas = CYVIVO.AppRuntime.Service.Resolve<PackingLabelExService>()
                     .GetLabelBaseDatas(snList.Select(p => p.SN).ToList());//验证序列号的库存状态
                // Scrapped labels are rejected and listed by label number.
                if (labelBaseDatas.Any(p => p.IsScrapped))//是否是报废的条码
                {
                    var scrapedLabels = labelBaseDatas.Where(p => p.IsScrapped).Select(p => p.No).ToList();
                    throw new ValidationException("存在已报废序列号条码:{0}".L10nFormat(string.Join(",", scrapedLabels)));
                }
                var labelIds = labelBaseDatas.Select(p => p.Id).ToList();
                // The labels' location data goes through the ValitationSnOnhand hook, whose body
                // here is empty, before the state check.
                var labelSnOnhands = packingLabelSnService.GetLabelSnLocationDatasByLabelIds(labelIds);
                ValitationSnOnhand(dtl, labelSnOnhands);
                // Every serial number must be Onhold; the serial numbers in any other state are
                // listed in the error.
                if (labelSnOnhands.Any(p => p.SNState != SNState.Onhold))
                {
                    var unhandedLables = labelSnOnhands.Where(p => p.SNState != SNState.Onhold).Select(p => p.Sn).ToList();
                    throw new ValidationException("存在不是分配状态序列号:{0}".L10nFormat(string.Join(",", unhandedLables)));
                }
                // After all checks pass, the labels are set to Ready and given the detail's target
                // location and target LPN.
                packingLabelSnService.UpdatePackingLabelSns(labelIds, SNState.Ready, null, dtl.TargetLocationId, dtl.TargetLpn, true);
            }
        }

        /// <summary>
        /// 通过移动明细list获取对应得序列号条码
        /// </summary>
        /// <param name="snList"></param>
        /// <param name="dtl"></param>
        /// <returns></returns>
        public virtual List<LabelSnLocationData> GetSnLabelByInvDtl(IList<LabelSnLocationData> snList, InventoryMoveDetail dtl)
        {
            // Keeps entries at the detail's source location with the same lot code, item id and
            // source LPN; entries with a null location are excluded.
            var snOnhandDescList = snList.Where(p => p.StorageLocationId != null && p.StorageLocationId == dtl.SourceLocationId
                                                 && p.Lot == dtl.Lot.Code && p.ItemId == dtl.ItemId &&
                                                 p.Lpn == dtl.SourceLpn).ToList();
            return snOnhandDescList;
        }
    }
}
