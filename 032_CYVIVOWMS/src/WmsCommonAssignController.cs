/*
 * Decides where each LPN in an assignment goes and then creates conveyance instructions for it.
 * HandleConfirmAssignPickingStation and HandleSerialModelIsLocation set ToStation and IsPick on a
 * ConfirmAssignLpnData: either an outbound station for the whole LPN (via GetLpnOutSation) or a
 * picking station (via GetConfirmAssignLpnPickToStation). Picking choices rely on three
 * dictionaries that the caller owns and passes into every call. hasPickStationDict maps bill
 * number to station, so one bill stays on one station. pickStationDict holds per-station task
 * counts. sortPickStationDict records the stations already handed out in the current round. Once
 * ToStation is set for a batch, HandleAssignLpnInstruct checks routes, creates one instruction per
 * LPN, moves tasks to CallPending and locks the source locations.
 */
using CYVIVO.WMS.Interfaces;
using CYVIVO.WMS.Common;
using CYVIVO.Domain;
using CYVIVO.Inventory.Task;
using CYVIVO.WMS.Labels;
using CYVIVO.Services;
using CYVIVO.Warehouses;
using CYVIVO.Domain.Validation;
using CYVIVO.Warehouses.Stations;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;
using CYVIVO.Core.Common;
using Newtonsoft.Json;



namespace CYVIVO.WMS
{
    public class WmsCommonAssignController : DomainController
    {
        /// <summary>
        /// 处理拣选站台组数据
        /// </summary>
        public virtual void HandleConfirmAssignPickingStation(ConfirmAssignLpnData confirmLpnData, EntityList<StationGroup> stationGroups, bool isAllowManualGrounding, Dictionary<string, string> hasPickStationDict, Dictionary<string, int> pickStationDict, Dictionary<string, int> sortPickStationDict)
        {
         
            // Only picking-station groups of the LPN's warehouse whose turnover box model matches
            // the LPN are candidates.
            var pStationGroups = stationGroups.Where(p => p.StationGroupType == StationGroupType.PickingStation && p.WarehouseId == confirmLpnData.WarehouseId && p.TurnoverBoxModelCode == confirmLpnData.Model).ToList();

            // An earlier LPN of the same bill already has a picking station, so this LPN reuses it
            // and no load balancing takes place.
            if (hasPickStationDict != null && hasPickStationDict.ContainsKey(confirmLpnData.BillNo))
            {
                confirmLpnData.ToStation = hasPickStationDict[confirmLpnData.BillNo];
                confirmLpnData.IsPick = true;
            }
            else
            {
                confirmLpnData.ToStation = GetConfirmAssignLpnPickToStation(confirmLpnData.Lpn, confirmLpnData.StorageAreaId, isAllowManualGrounding, pStationGroups, hasPickStationDict, pickStationDict, sortPickStationDict);

                // An empty result only comes back when manual grounding is allowed. In that case
                // IsPick and the dictionaries are left untouched.
                if (confirmLpnData.ToStation.IsNullOrEmpty())
                    return;  //未找到拣选台

                confirmLpnData.IsPick = true;

                // Recording the bill here makes every later LPN of this bill take the branch
                // above.
                if (hasPickStationDict != null && !hasPickStationDict.ContainsKey(confirmLpnData.BillNo))
                    hasPickStationDict.Add(confirmLpnData.BillNo, confirmLpnData.ToStation);

                // Marks the station as used in the current rotation round. Only the key is ever
                // read; the 0 value carries nothing.
                if (sortPickStationDict != null && !sortPickStationDict.ContainsKey(confirmLpnData.ToStation))
                    sortPickStationDict.Add(confirmLpnData.ToStation, 0);
            }

        }
        /// <summary>
        /// 获取拣选站台
        /// </summary>
        /// <param name="stationGroups"></param>
        /// <param name="storageAreaId"></param>
        /// <param name="isAllowManualGrounding"></param>
        /// <returns></returns>
        public virtual  List<Station> GetPickingStations(List<StationGroup> stationGroups, double storageAreaId,bool isAllowManualGrounding)
        {
            
            //先获取拣选站台
            var stations = new List<Station>();
            // With no groups and manual grounding allowed, the method goes on and returns an empty
            // list instead of throwing.
            if (!stationGroups.Any() && !isAllowManualGrounding)
                throw new ValidationException(StringExtension.L10N("未找到拣选站台组数据"));

            // A group bound to the LPN's storage area wins outright. Groups without an area are
            // pooled only when no such group exists.
            var pStationGroup = stationGroups.FirstOrDefault(t => t.StorageAreaId == storageAreaId);

            if (pStationGroup != null)
            {
                stations.AddRange(pStationGroup.StationGroupLineList.Select(q => q.Station).ToList());
            }
            else
            {
                stations.AddRange(stationGroups.Where(p => !p.StorageAreaId.HasValue).SelectMany(p => p.StationGroupLineList.Select(q => q.Station).ToList()).ToList());
            }

            // The same check runs on the collected stations, because the chosen groups may have no
            // lines.
            if (!stations.Any() && !isAllowManualGrounding)
                throw new ValidationException(StringExtension.L10N("未找到拣选站台组数据"));
            return stations;
        }
        /// <summary>
        /// 获取指定站台
        /// </summary>
        /// <param name="lpn">LPN</param>
        /// <param name="storageAreaId">仓储区标识</param>
        /// <param name="isAllowManualGrounding"></param>
        /// <param name="pickingStationGroups">拣选站台组</param>
        /// <param name="hasPickStationDict"></param>
        /// <param name="pickStationDict"></param>
        /// <param name="sortPickStationDict"></param>
        /// <returns>站台编码</returns>
        public virtual string GetConfirmAssignLpnPickToStation(string lpn, double storageAreaId, bool isAllowManualGrounding, List<StationGroup> pickingStationGroups, Dictionary<string, string> hasPickStationDict, Dictionary<string, int> pickStationDict, Dictionary<string, int> sortPickStationDict)
        {
            // Task counts from this controller drive the choice of the least-loaded station.
            var taskCtl = AppRuntime.Service.Resolve<TaskController>();
            //获取拣选站台
            string toStation = string.Empty;
            var stations = GetPickingStations(pickingStationGroups, storageAreaId, isAllowManualGrounding);
            //如果站台只有一个则取第一个
            if (stations.Count == 1)
            {
                // A single candidate is returned directly, without reading or recording anything
                // in the dictionaries.
                toStation = stations.FirstOrDefault().Code;
                return toStation;
            }
            //进行排序
            if (pickStationDict.Count == sortPickStationDict.Count)
                sortPickStationDict.Clear();
            //记录站台和任务数
            if (pickStationDict.Count == 0)
            {
                // Counts are gathered only on the first call with an empty pickStationDict. Later
                // calls reuse these numbers and do not query again.
                stations.ForEach(t =>
                {
                    var productTask = taskCtl.GetTaskManagementsForSuggestToStation(t.Code);
                    if (!pickStationDict.ContainsKey(t.Code))
                        pickStationDict.Add(t.Code, productTask);
                });
                if (pickStationDict.Count > 0)
                {
                    // On a tie, the first station in dictionary enumeration order with the minimum
                    // count is taken.
                    var minPickCt = pickStationDict.Min(t => t.Value);
                    toStation = pickStationDict.FirstOrDefault(t => t.Value == minPickCt).Key;
                }
            }
            else
            {
                // Picks the lowest-count station not yet used this round. Example: counts
                // {A:3,B:5,C:1} with used {C} → A. If nothing remains, the default pair's Key is
                // null and the check below handles it.
                toStation = pickStationDict.Where(t => !sortPickStationDict.ContainsKey(t.Key)).OrderBy(t => t.Value).FirstOrDefault().Key;
            }
            // Empty is returned instead of thrown only when manual grounding is allowed.
            if (toStation.IsNullOrEmpty() && !isAllowManualGrounding)
                throw new ValidationException(StringExtension.L10nFormat("LPN:[{0}]未找到拣选站台", lpn));
            return toStation;
        }
        /// <summary>
        /// 获取出库站台
        /// </summary>
        /// <param name="station"></param>
        /// <param name="storageAreaId"></param>
        /// <param name="outStationGroups"></param>
        /// <param name="model"></param>
        /// <param name="isAllowManualGrounding"></param>
        /// <returns></returns>
        public virtual  string GetLpnOutSation(Station station, double storageAreaId, List<StationGroup> outStationGroups, string model, bool isAllowManualGrounding)
        {
            string toStation = string.Empty;
            // A station the caller already resolved takes precedence over any group lookup.
            if (station != null)
            {
                toStation = station.Code;
            }
            else
            {
                var noPstationGroup = outStationGroups.Where(t => t.TurnoverBoxModelCode == model).ToList();
                // Among groups of the LPN's box model, one bound to the storage area is preferred.
                // The group's own Code becomes the target.
                var areaStationGroup = noPstationGroup.FirstOrDefault(t => t.StorageAreaId == storageAreaId);
                if (areaStationGroup != null)
                {
                    toStation = areaStationGroup.Code;
                }
                else
                {
                    // Falls back to a group with no storage area. The result is null if none
                    // exists.
                    toStation = noPstationGroup.FirstOrDefault(t => !t.StorageAreaId.HasValue)?.Code;
                }
            }
            if (toStation.IsNullOrEmpty() && !isAllowManualGrounding)
                throw new ValidationException(StringExtension.L10N("未找到出库站台或出库站台组"));
            return toStation;
        }


        public virtual void HandleSerialModelIsLocation(Station station, EntityList<StationGroup> stationGroups, FullLpnData fullLpnData, ConfirmAssignLpnData confirmLpnData, Dictionary<string, string> hasPickStationDict, bool isAllowManualGrounding, Dictionary<string, int> pickStationDict, Dictionary<string, int> sortPickStationDict, bool isLocation)
        {
            // noPstationGroup here holds the warehouse's in-station groups, which serve as
            // whole-LPN outbound targets. pStationGroups holds the picking candidates, filtered as
            // in HandleConfirmAssignPickingStation.
            var packingLabelSnServices = AppRuntime.Service.Resolve<PackingLabelSnService>();
            var noPstationGroup = stationGroups.Where(p => p.WarehouseId == confirmLpnData.WarehouseId && p.StationGroupType == StationGroupType.InStation).ToList();
            var pStationGroups = stationGroups.Where(p => p.StationGroupType == StationGroupType.PickingStation && p.WarehouseId == confirmLpnData.WarehouseId && p.TurnoverBoxModelCode == confirmLpnData.Model).ToList();

            List<SNState> snComplete = new List<SNState>() { SNState.InStorage };
            // Loads the LPN's serials whose state is InStorage, together with their quantities.
            IList<LabelSnLocationData> labelSnLocation = packingLabelSnServices.GetLabelSnLocationDatasByLpn(confirmLpnData.Lpn, snComplete);

            // If the LPN's serial quantity differs from the in-storage serial total, the LPN is
            // routed to picking even when the caller passed isLocation true. Example: SerQty 10
            // against a sum of 8 → picking.
            if (fullLpnData != null && fullLpnData.SerQty != labelSnLocation.Sum(t => t.Qty))
                isLocation = false;

            // Same picking-station flow as HandleConfirmAssignPickingStation, including the shared
            // dictionary updates.
            if (!isLocation)
            {
                if (hasPickStationDict != null && hasPickStationDict.ContainsKey(confirmLpnData.BillNo))
                {
                    confirmLpnData.ToStation = hasPickStationDict[confirmLpnData.BillNo];
                    confirmLpnData.IsPick = true;
                }
                else
                {
                    confirmLpnData.ToStation = GetConfirmAssignLpnPickToStation(confirmLpnData.Lpn, confirmLpnData.StorageAreaId, isAllowManualGrounding, pStationGroups, hasPickStationDict, pickStationDict, sortPickStationDict);
                    if (confirmLpnData.ToStation.IsNullOrEmpty())
                        return;  //未找到拣选台
                    confirmLpnData.IsPick = true;

                    if (hasPickStationDict != null && !hasPickStationDict.ContainsKey(confirmLpnData.BillNo))
                        hasPickStationDict.Add(confirmLpnData.BillNo, confirmLpnData.ToStation);

                    if (sortPickStationDict != null && !sortPickStationDict.ContainsKey(confirmLpnData.ToStation))
                        sortPickStationDict.Add(confirmLpnData.ToStation, 0);
                }
            }
            else
            {
                // Several requested quantities can only leave without picking if each one is made
                // up of whole serials.
                if (fullLpnData != null && fullLpnData.Qtys.Count > 1)
                {
                    // Smallest serials come first, so the greedy check in GetLpnIsFullAssign
                    // consumes them in ascending order.
                    var snQty = labelSnLocation.OrderBy(t => t.Qty).Select(t => new AssignLpnSnData { Sn = t.Sn, Qty = t.Qty }).ToList();
                    var list = fullLpnData.Qtys;
                    GetLpnIsFullAssign(snQty, list, station, noPstationGroup, pStationGroups, confirmLpnData, hasPickStationDict, isAllowManualGrounding, pickStationDict, sortPickStationDict);
                }
                else
                {
                    // A single requested quantity sends the whole LPN to an outbound station.
                    confirmLpnData.ToStation = GetLpnOutSation(station, confirmLpnData.StorageAreaId, noPstationGroup, confirmLpnData.Model, isAllowManualGrounding);
                    confirmLpnData.IsPick = false;
                }
            }
        }
        /// <summary>
        /// Greedy check of whether each requested quantity can be filled from whole serials. If so,
        /// the LPN goes to an outbound station; otherwise it goes to picking. hasDicts holds the
        /// serials already consumed; only its keys are read.
        /// </summary>
        private void GetLpnIsFullAssign(List<AssignLpnSnData> snQtys, List<decimal> qtys, Station station, List<StationGroup> outStationGroup, List<StationGroup> pickStationGroups, ConfirmAssignLpnData confirmLpnData, Dictionary<string, string> hasPickStationDict, bool isAllowManualGrounding, Dictionary<string, int> pickStationDict, Dictionary<string, int> sortPickStationDict)
        {
            bool isWhole = true;
            Dictionary<string, decimal> hasDicts = new Dictionary<string, decimal>();
            foreach (var qty in qtys)
            {
                var baseQty = qty;
                foreach (var sn in snQtys)
                {
                    // Skips serials already used by an earlier quantity, and every serial once the
                    // current quantity reaches zero.
                    if (baseQty == 0 || hasDicts.ContainsKey(sn.Sn)) continue;
                    // A serial larger than the remaining demand would have to be split, so the LPN
                    // needs picking. Example: qtys [4], serials [3,3] → 4−3=1, then 3>1 → not
                    // whole. Demand still left after the serials run out does not by itself clear
                    // isWhole.
                    if (baseQty < sn.Qty)
                    {
                        isWhole = false;
                        break;
                    }
                    else
                    {
                        // Example: qtys [5,3], serials [2,3,3] → 5−2−3=0 and the third serial is
                        // skipped. Then 3−3=0 with the last serial, so the whole LPN goes out.
                        baseQty = baseQty - sn.Qty;
                        if (!hasDicts.ContainsKey(sn.Sn))
                        {
                            hasDicts.Add(sn.Sn, baseQty);
                        }
                    }
                }
                if (!isWhole) break;
            }
            if (isWhole)
            {
                confirmLpnData.ToStation = GetLpnOutSation(station, confirmLpnData.StorageAreaId, outStationGroup, confirmLpnData.Model, isAllowManualGrounding);
                confirmLpnData.IsPick = false;
            }
            else
            {
                // Same picking-station flow as the other two handlers.
                if (hasPickStationDict != null && hasPickStationDict.ContainsKey(confirmLpnData.BillNo))
                {
                    confirmLpnData.ToStation = hasPickStationDict[confirmLpnData.BillNo];
                    confirmLpnData.IsPick = true;
                }
                else
                {
                    confirmLpnData.ToStation = GetConfirmAssignLpnPickToStation(confirmLpnData.Lpn, confirmLpnData.StorageAreaId, isAllowManualGrounding, pickStationGroups, hasPickStationDict, pickStationDict, sortPickStationDict);
                    if (confirmLpnData.ToStation.IsNullOrEmpty())
                        return;  //未找到拣选台
                    confirmLpnData.IsPick = true;
                    if (hasPickStationDict != null && !hasPickStationDict.ContainsKey(confirmLpnData.BillNo))
                        hasPickStationDict.Add(confirmLpnData.BillNo, confirmLpnData.ToStation);

                    if (sortPickStationDict != null && !sortPickStationDict.ContainsKey(confirmLpnData.ToStation))
                        sortPickStationDict.Add(confirmLpnData.ToStation, 0);
                }
            }

        }
        /// <summary>
        ///  创建指令
        /// </summary>
        /// <param name="tasks"></param>
        /// <param name="assignLpnDatas"></param>
        public virtual  Dictionary<string, string> HandleAssignLpnInstruct(EntityList<TaskManagement> tasks, List<ConfirmAssignLpnData> assignLpnDatas)
        {
            var wareAppSv = AppRuntime.Service.Resolve<WarehouseController>();
            var instruct = AppRuntime.Service.Resolve<IInstruct>();
            var taskCtl = AppRuntime.Service.Resolve<TaskController>();

            // Only open tasks (New or Processing) that have a source location are considered.
            // Their locations are loaded in one call and keyed by Id.
            var suggestFromLocIds = tasks.Where(p => (p.State == TaskState.New || p.State == TaskState.Processing) && p.SuggestFromLocId.HasValue).Select(p => p.SuggestFromLocId.Value).Distinct().ToList();
            var locDict = wareAppSv.GetStorageLocations(suggestFromLocIds, new EagerLoadOptions().LoadWithViewProperty()).ToDictionary(p => p.Id);
            List<double> locIds = new List<double>();
            Dictionary<string, string> hasLpnInstruct = new Dictionary<string, string>();

            // Higher priority is handled first, then the assigned location code. This order
            // decides which entry creates the instruction when an LPN appears more than once.
            foreach (var lpnData in assignLpnDatas.OrderByDescending(p => p.Priority).ThenBy(p => p.AssignLoc))
            {
                // Selects the open tasks of this LPN whose suggested station, warehouse and source
                // location all match the assignment.
                var locTasks = tasks.Where(p => p.SuggestToStation == lpnData.ToStation && p.SuggestFromLpn == lpnData.Lpn && p.FromWarehouseId == lpnData.WarehouseId && p.SuggestFromLocId == lpnData.AssignLocId && (p.State == TaskState.New || p.State == TaskState.Processing)).ToList();

                locDict.TryGetValue(lpnData.AssignLocId, out var loc);

                // The location is found only if some open task referenced it, so an assignment
                // without such a task throws here.
                if (loc == null)
                    throw new CYVIVO.Domain.Validation.ValidationException(StringExtension.L10nFormat("库位:[{0}]不存在", lpnData.AssignLoc));
                // The returned list holds Ids of the tasks that have a working route, and it is
                // passed unchanged to CreateInstruct.
                var midLocIds = GetInstructTask(locTasks, lpnData, loc);
                // For a location that allows manual grounding, a missing route is tolerated and
                // simply no instruction is created.
                if (!midLocIds.Any() && !loc.IsAllowManualGrounding)
                    throw new CYVIVO.Domain.Validation.ValidationException(StringExtension.L10nFormat("LPN[{0}]下起始地址:[{1}]到目标地址:[{2}]路径不通，无法创建指令!", lpnData.Lpn, lpnData.AssignLoc, lpnData.ToStation));

                // Only one instruction is created per LPN. Later entries for the same LPN are
                // skipped, and their locations are not locked.
                if (midLocIds.Any() && !hasLpnInstruct.ContainsKey(lpnData.Lpn))
                {
                    instruct.CreateInstruct(lpnData.WarehouseId, lpnData.Lpn, lpnData.AssignLoc, lpnData.ToStation, InstructType.TaskByLpn, midLocIds, lpnData.Priority);
                    hasLpnInstruct.Add(lpnData.Lpn, lpnData.ToStation);
                    locIds.Add(lpnData.AssignLocId);
                }
            }
            //更新已创建指令的任务状态
            var taskIds = tasks.Where(p => p.State == TaskState.New && hasLpnInstruct.ContainsKey(p.SuggestFromLpn)).ToList();
            var uptaskIds = taskIds.Select(a => a.Id).Distinct().ToList();

            if (uptaskIds.Any())
            {
                taskCtl.UpdateWcsTasks(uptaskIds, query =>
                query.Set(p => p.State, TaskState.CallPending)
                .Set(p => p.BeginDate, DateTime.Now)
                .Where(p => p.State == TaskState.New || p.State == TaskState.Processing||p.State== TaskState.CallPending || p.State == TaskState.Waiting));
            }
            // Locks the source locations of the created instructions. The returned map of LPN to
            // station tells the caller which LPNs were dispatched.
            if (locIds.Any())
                UpdateAssignLocationLock(locIds, true);

            return hasLpnInstruct;

        }
        private List<double> GetInstructTask(List<TaskManagement> locTasks, ConfirmAssignLpnData assignLpnData, StorageLocation loc)
        {
            var appSv = AppRuntime.Service.Resolve<RouteController>();
            List<double> locIds = new List<double>();
            Dictionary<double, string> locDict = new Dictionary<double, string>();
            foreach (var tsk in locTasks)
            {
                // Once a source location has a proven route to the station, further tasks from it
                // are accepted without another route query.
                if (tsk.SuggestFromLocId != null && locDict.ContainsKey(tsk.SuggestFromLocId.Value))
                {
                    locIds.Add(tsk.Id);
                }
                else
                {
                    // A location with no roadway is logged and ends the scan, returning whatever
                    // has been collected. All tasks share this one location, so the first task
                    // yields an empty list.
                    if (loc.RoutewayId <= 0)
                    {
                        AppRuntime.Logger.Info(string.Format(StringExtension.L10nFormat("LPN:[{0}]下的立库库位[{1}]未维护巷道", assignLpnData.Lpn, loc.Code)));

                        return locIds;
                    }

                    // A positive route count between the location's route code and the target
                    // station counts as a usable path.
                    var count = appSv.GetRouteCount(loc.RouteCode, assignLpnData.ToStation);
                    if (count > 0)
                    {
                        // The value is non-null here because the caller selected these tasks by
                        // matching SuggestFromLocId against the assigned location.
                        locDict.Add(tsk.SuggestFromLocId.Value, assignLpnData.ToStation);
                        locIds.Add(tsk.Id);
                    }
                    else
                    {
                        // A task without a route is only logged and left out, and the next task
                        // from the same location queries the route again.
                        AppRuntime.Logger.Info(string.Format("LPN[{0}]下起始地址:[{1}]到目标地址:[{2}]路径不通，无法创建指令", assignLpnData.Lpn, loc.RouteCode, assignLpnData.ToStation));
                    }
                }
            }
            return locIds;
        }
        /// <summary>
        /// 更新指令锁库位状态
        /// </summary>
        /// <param name="locIds"></param>
        private void UpdateAssignLocationLock(List<double> locIds, bool isLock)
        {
            // Passes the lock flag to the warehouse controller for all the given locations in one
            // call.
            var warehouseController = AppRuntime.Service.Resolve<WarehouseController>();
            warehouseController.UpdateIsAutoMatedLocationOutLock(locIds, isLock);
        }
    }
}
