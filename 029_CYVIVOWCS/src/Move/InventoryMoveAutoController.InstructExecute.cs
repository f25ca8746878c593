/*
 * Turns inventory move details into either warehouse-control instructions or direct inventory
 * execution. CreateInstruct groups details whose source is an Entity-library location by source
 * LPN, classifies each target with CheckType, resolves a destination address, checks and caches
 * route availability per address pair, and passes clear routes to HandleInstruct, which creates
 * the instruction and sets in/out locks on locations that are saved once at the end.
 * ExecuteInvMoves and ExecuteInventoryMove reload each document inside a WMS transaction, and
 * Execute checks targets, pending instructions and manual-grounding flags before collecting
 * inventory, updating location locks and updating piles.
 */
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Piles;
using CYVIVO.Warehouses;
using CYVIVO.Warehouses.Stations;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.INV.Move;
using CYVIVO.WMS.Interfaces;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.WMS;

namespace CYVIVO.WCS.Move
{
    /// <summary>
    /// 单据执行控制器
    /// </summary>
    public partial class InventoryMoveAutoController : DomainController
    {
        #region 创建指令

        /// <summary>
        /// Each LPN group yields at most one instruction or one log entry; a group that has no
        /// usable address or route, and whose source location disallows manual grounding, throws.
        /// The throw leaves the loop before the Save at the end, so none of the locks set in memory
        /// by earlier groups are saved.
        /// </summary>
        private void CreateInstruct(InventoryMove inventoryMove, List<InventoryMoveDetail> inventoryMoveDtlList
            , EntityList<StorageLocation> allLocs
            , List<Inventory.Task.TaskManagement> tasks, EntityList<Pile> piles)
        {
            //用来存放去重的路径
            List<RouteData> routes = new List<RouteData>();
            //立库类型
            EntityList<StorageAreaOperation> ops = ResolveService<WarehouseController>()
                .GetStorageAreaOperationsByWhId(inventoryMove.WarehouseId);
            //所有站台组
            EntityList<StationGroup> groupStations = ResolveService<StationController>()
                .GetStationGroups(inventoryMove.WarehouseId, null, new EagerLoadOptions().LoadWithViewProperty());

            //指令优先级
            int pri = 75;
            // Default priority is 75, raised to 95 for Urgent and 85 for Spacial; any other level
            // keeps 75.
            if (inventoryMove.TaskLevel == Inventory.Task.TaskLevel.Urgent)
            { pri = 95; }
            else if (inventoryMove.TaskLevel == Inventory.Task.TaskLevel.Spacial)
            { pri = 85; }
            // Only details whose source is an Entity-library location in allLocs are processed,
            // which also guarantees sourceLoc is found below.
            var entityLocDic = allLocs.Where(p => p.LibraryType == LibraryType.Entity).Select(a => a.Id).ToDictionary(p => p);
            inventoryMoveDtlList.Where(f => entityLocDic.ContainsKey(f.SourceLocationId)).GroupBy(p => p.SourceLpn).
                ForEach(p =>
            {
                // All details under one source LPN must share a single target location, because
                // one instruction moves the whole pile.
                if (p.Select(f => f.TargetLocationId).Distinct().Count() > 1)
                {
                    throw new ValidationException("LPN[{0}]有多个目标库位".L10nFormat(p.Key));
                }
                // The pile is looked up by Code equal to the source LPN; its Model is later
                // matched against station groups' turnover box model.
                var pile = piles.FirstOrDefault(a => a.Code == p.Key);
                if (pile == null)
                {
                    throw new ValidationException("LPN{0}在垛表不存在".L10nFormat(p.Key));
                }
                //此时库存是一样的
                var inv = p.First();
                var sourceLoc = allLocs.FirstOrDefault(a => a.Id == inv.SourceLocationId);
                var targetLoc = allLocs.FirstOrDefault(a => a.Id == inv.TargetLocationId);
                var isAdd = false;
                var fromAddr = sourceLoc.RouteCode;
                var toAddr = string.Empty;
                //任务ID
                var taskIds = tasks.Where(f => p.Select(a => a.Id).Contains(f.TaskSourceId)).Select(f => f.Id).ToList();
                //当前位置类型
                int type = CheckType(targetLoc, ops, inv);
                // Type 1 (up-transit target) picks an Out station group and type 2 (down-transit
                // or non-automated target) picks an In group; if none matches, toAddr becomes null
                // and the not-found branch below applies.
                if (type == 1 || type == 2)
                {
                    // A station group with a matching area is preferred over a catch-all one;
                    // groups with a null StorageAreaId are ordered after those with an area.
                    var station = groupStations.Where(f => f.TurnoverBoxModelCode == pile.Model
                    && ((f.StationGroupType == StationGroupType.Out && type == 1)
                    || (f.StationGroupType == StationGroupType.In && type == 2))
                    && (f.StorageAreaId == targetLoc.AreaId || f.StorageAreaId == null))
                        .OrderBy(a => a.StorageAreaId == null).FirstOrDefault();
                    toAddr = station?.Code;
                }
                else if (type == 3)
                {
                    toAddr = targetLoc.RouteCode;
                }
                else if (type == 4)
                {
                    toAddr = inv.StationGroup;
                }
                // toAddr stays empty only when no station group matched, since type 3 uses the
                // target's route code and type 4 implies a non-empty StationGroup.
                if (toAddr.IsNotEmpty())
                {
                    // routes caches the outcome of each from/to pair for this call, so later
                    // groups with the same pair reuse it without another RouteController query.
                    var route = routes.FirstOrDefault(a => a.FromAddr == fromAddr && a.ToAddr == toAddr);
                    if (route == null)
                    {
                        // Identical addresses count as reachable without a lookup; otherwise at
                        // least one configured route between them is required.
                        if (toAddr == fromAddr
                        || ResolveService<RouteController>().GetRouteCount(fromAddr, toAddr) > 0
                        )
                        {
                            routes.Add(new RouteData()
                            {
                                FromAddr = fromAddr,
                                ToAddr = toAddr,
                                IsClear = true
                            });
                            isAdd = true;
                        }
                        else
                        {
                            // A failed pair is cached too, so later groups with the same pair skip
                            // the query and fall into the not-clear branch.
                            routes.Add(new RouteData()
                            {
                                FromAddr = fromAddr,
                                ToAddr = toAddr,
                                IsClear = false
                            });
                        }
                    }
                    else if (route.IsClear)
                    {
                        isAdd = true;
                    }
                    if (isAdd)
                    {
                        HandleInstruct(inventoryMove, allLocs, sourceLoc, targetLoc, type, p.Key, toAddr, taskIds, pri);
                    }
                    else
                    {
                        // A blocked move is tolerated only if the source location allows manual
                        // grounding: the group is logged and skipped instead of failing the whole
                        // call.
                        if (sourceLoc.IsAllowManualGrounding)
                        {
                            AppRuntime.Logger.Info("立库移动审核：单据{0}垛号{1}路径不通，来源库位允许人工上架，不创建指令。".L10nFormat(inventoryMove.No, p.Key));
                        }
                        else
                        {
                            throw new ValidationException("路径不通[起始地址{0},目的地址{1}]，建议来源库位是禁止人工上架".L10nFormat(fromAddr, toAddr));
                        }
                    }
                }
                else
                {
                    if (sourceLoc.IsAllowManualGrounding)
                    {
                        AppRuntime.Logger.Info("立库移动审核：单据{0}垛号{1}没有找到目标地址，来源库位允许人工上架，不创建指令。".L10nFormat(inventoryMove.No, p.Key));
                    }
                    else
                    {
                        throw new ValidationException("路径不通[起始地址{0},目标库位找不到站台组]，建议来源库位是禁止人工上架".L10nFormat(fromAddr, toAddr));
                    }
                }
            });
            RepositoryFactory.Save(allLocs);
        }


        /// <summary>
        /// Checks run in order and the first match wins. Example: a target that is both an
        /// up-transit and a down-transit location gets 1, and a detail with a StationGroup gets 4
        /// whatever its target.
        /// </summary>
        private int CheckType(StorageLocation tarLoc, EntityList<StorageAreaOperation> ops, InventoryMoveDetail dtl)
        {
            int type = 0;
            if (dtl.StationGroup.IsNotEmpty())
            {
                type = 4;
            }
            else if (ops.Select(f => f.UpTransitLocationId).Contains(tarLoc.Id))
            {
                type = 1;
            }
            else if (ops.Select(f => f.DownTransitLocationId).Contains(tarLoc.Id) || tarLoc.IsAutomatedStorage == false)
            {
                type = 2;
            }
            else if (tarLoc.IsAutomatedStorage && tarLoc.LibraryType == LibraryType.Entity)
            {
                type = 3;
            }
            // Reaching 0 means an automated target that is not an Entity-library location and no
            // transit location of any operation.
            if (type == 0)
            {
                throw new ValidationException("库位属于不存在的情况".L10N());
            }
            return type;
        }

        private void HandleInstruct(InventoryMove inventoryMove, EntityList<StorageLocation> allLocs
            , StorageLocation sourceLoc, StorageLocation targetLoc
            , int type, string lpn, string toAddr, List<double> taskIds, int pri)
        {
            // Type 3 creates an OtherToOther instruction addressed to the target location itself;
            // every other type uses OtherToOuter with the resolved station or group address.
            if (type == 3)
            {
                ResolveService<IInstruct>().CreateInstruct(lpn, sourceLoc.Code, targetLoc, Core.Common.InstructType.OtherToOther, taskIds, pri);
            }
            else
            {
                ResolveService<IInstruct>().CreateInstruct(inventoryMove.WarehouseId, lpn, sourceLoc.Code, toAddr, Core.Common.InstructType.OtherToOuter, taskIds, pri);
            }
            // The source is out-locked both on the passed object and on the allLocs entry with its
            // Id, so the flag is on the instance that CreateInstruct saves.
            sourceLoc.IsOutLock = true;
            allLocs.FirstOrDefault(f => f.Id == sourceLoc.Id).IsOutLock = true;
            // When the source is the max-depth cell, every non-max-depth location in the same row,
            // column and layer is in-locked, so nothing is stored there while the pile leaves.
            if (sourceLoc.IsMaxDepth)
            {
                allLocs.Where(a => a.IsMaxDepth == false && a.RowNo == sourceLoc.RowNo && a.ColumnNo == sourceLoc.ColumnNo && a.LayerNo == sourceLoc.LayerNo)
                    .ForEach(a => a.IsInLock = true);
            }
            //终止库位为实体库，并且目的地址不是站台
            if (targetLoc.LibraryType == LibraryType.Entity && type == 3)
            {
                targetLoc.IsInLock = true;
                // If the target is not max depth, max-depth locations at the same row, column and
                // layer are out-locked for as long as the target is in-locked.
                if (!targetLoc.IsMaxDepth)
                {
                    allLocs.Where(a => a.IsMaxDepth == true && a.RowNo == targetLoc.RowNo && a.ColumnNo == targetLoc.ColumnNo && a.LayerNo == targetLoc.LayerNo)
                    .ForEach(a => a.IsOutLock = true);
                }
            }
        }

        #endregion

        #region 仓库移动执行

        /// <summary>
        /// 批量执行库存移动单据
        /// </summary>
        /// <param name="invMoveIdList"></param>
        public virtual void ExecuteInvMoves(List<double> invMoveIdList)
        {
            var inventoryMoveController = ResolveService<InventoryMoveController>() as InventoryMoveController;
            EntityList<InventoryMove> invMoveList = inventoryMoveController.GetInvMoveList(invMoveIdList, null);

            // The check covers the whole batch first, so one completed document rejects all of
            // them, and the message lists every completed number.
            if (invMoveList.Any(p => p.InvState == InvState.Completed))
                throw new ValidationException("库存移动单据:{0}已完工,不能再进行执行操作!".L10nFormat(string.Join(",",
                    invMoveList.Where(p => p.InvState == InvState.Completed).Select(p => p.No).ToList())));

            invMoveList.ForEach(invMove =>
            {
                ExecuteInventoryMove(invMove);
            });
        }

        /// <summary>
        /// 执行单据
        /// </summary>
        /// <param name="inventoryMove"></param>
        /// <param name="lpns"></param>
        /// <returns></returns>
        public virtual InventoryMove ExecuteInventoryMove(InventoryMove inventoryMove, List<string> lpns = null)
        {
            // Everything below, including Execute, runs in one WMS transaction; scope.Complete is
            // reached only when no validation throws.
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope("WMS"))
            {
                //锁住单据
                DB.Update<InventoryMove>().Where(p => p.Id == inventoryMove.Id).Execute();

                // Details are reloaded with item, lot and target location, replacing the passed
                // instance, so the returned move is the freshly read one.
                EagerLoadOptions el = new EagerLoadOptions();
                el.LoadWith(InventoryMove.InventoryMoveDetailListProperty);
                el.LoadWith(InventoryMoveDetail.ItemProperty);
                el.LoadWith(InventoryMoveDetail.LotProperty);
                el.LoadWith(InventoryMoveDetail.TargetLocationProperty);
                inventoryMove = RF.GetById<InventoryMove>(inventoryMove.Id, el);
                // A null lpns means every source LPN; either way only details in Audited state are
                // executed.
                var inventoryMoveDtlList = inventoryMove.InventoryMoveDetailList.Where(p =>
                    (lpns == null || lpns.Contains(p.SourceLpn)) && p.InvState == InvState.Audited).ToList();

                if (inventoryMoveDtlList.Count == 0)
                    throw new ValidationException("没有存在一个审核状态的明细".L10N());

                // This checks all details of the document, not just the selected ones, so any
                // closing detail blocks execution.
                if (inventoryMove.InventoryMoveDetailList.Any(f => f.IsClosing))
                    throw new ValidationException("存在一个明细正在关闭任务".L10N());

                Execute(inventoryMove, inventoryMoveDtlList);

                scope.Complete();
            }

            return inventoryMove;
        }

        private void Execute(InventoryMove inventoryMove, List<InventoryMoveDetail> inventoryMoveDtlList)
        {
            var invMoveService = ResolveService<InventoryMoveController>() as InventoryMoveController;
            var pileController = ResolveService<PileController>();
            // Every target must be set; the (double) cast on TargetLocationId below relies on this
            // check.
            if (inventoryMoveDtlList.Any(a => a.TargetLocationId == null))
            {
                throw new ValidationException("目标库位必须有值".L10N());
            }
            // Details that still have instructions in Interrupt or Create status cannot be
            // executed here.
            if (ResolveService<IInstruct>().GetInstructTaskIds(inventoryMove.OrderType, inventoryMove.Id, inventoryMoveDtlList.Select(f => f.Id).ToList(),
                new System.Collections.Generic.List<WMSStatus>() { WMSStatus.Interrupt, WMSStatus.Create }).Count > 0)
            {
                throw new ValidationException("明细关联的任务下不能有WMS指令状态为“创建、下发”的指令".L10N());
            }

            List<double> invLocationIds = new List<double>();
            // Sources and targets are fetched in one query; a location that is both source and
            // target appears twice in the id list.
            List<double> orginLocationIds = inventoryMoveDtlList.Select(a => a.SourceLocationId).Distinct().ToList();
            List<double> destLocationIds = inventoryMoveDtlList.Select(a => (double)a.TargetLocationId).Distinct().ToList();
            invLocationIds.AddRange(orginLocationIds);
            invLocationIds.AddRange(destLocationIds);
            var dicFromLocIds = orginLocationIds.ToDictionary(p => p);
            var locs = ResolveService<WarehouseController>().GetStorageLocations(invLocationIds, new EagerLoadOptions().LoadWithViewProperty());
            //如果有来源库位是立库的是禁止人工上架的实体库，代表立库库位的垛
            if (locs.Any(f => dicFromLocIds.ContainsKey(f.Id) && f.LibraryType == LibraryType.Entity && f.IsAllowManualGrounding == false))
            {
                throw new ValidationException("立库的移动操作无法在PC端执行[来源库位不能是禁止人工上架的实体库位]".L10N());
            }
            var dicToLocs = destLocationIds.ToDictionary(p => p);
            if (locs.Any(f => dicToLocs.ContainsKey(f.Id) && f.IsAllowManualGrounding == false))
            {
                throw new ValidationException("立库的移动操作无法在PC端执行[目标库位不能是禁止人工上架的库位]".L10N());
            }
            // Inventory is collected before location locks are updated, both for the same filtered
            // detail list.
            ExecuteInvCollect(inventoryMove, inventoryMoveDtlList);
            invMoveService.UpdateLocLock(inventoryMoveDtlList, locs);

            List<string> lpns = new List<string>();

            // Every distinct target LPN is updated, plus each source LPN that differs from its own
            // row's target. Example: details A→B and C→C give [B, C, A]. Values are distinct only
            // within each part, so one LPN can appear twice.
            lpns.AddRange(inventoryMoveDtlList.Where(p => p.TargetLpn.IsNotEmpty()).Select(p => p.TargetLpn).Distinct().ToList());
            lpns.AddRange(inventoryMoveDtlList.Where(p => p.SourceLpn.IsNotEmpty() && p.SourceLpn != p.TargetLpn).Select(p => p.SourceLpn).Distinct().ToList());

            pileController.UpdatePiles(lpns, inventoryMove.No, BusinessType.This);
        }

        #endregion
    }
}
