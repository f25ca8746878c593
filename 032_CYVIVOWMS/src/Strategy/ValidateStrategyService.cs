/*
 * Chooses a putaway target location by running candidate locations through rule checks and
 * returning the first that passes. ValidateASRSTargetLoc filters by fixed attributes and route
 * reachability. For the equal-split strategies it then hands the survivors to SharingRoutewayLocs,
 * which rotates a Redis list of routeway numbers, orders each routeway's locations with
 * GetInvertedTriangleLocs and lets CheckLocOnhand test paired deep and shallow slots and take a
 * 30-second Redis lock. ValidateTargetLoc instead chains attribute, operation, storage, onhand,
 * lot-attribute and space limits. The public source checks decide whether a rule detail applies,
 * and rejection reasons are logged only when param.IsLog is set.
 */
using CYVIVO.Caches;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Piles;
using CYVIVO.Inventory.Strategy;
using CYVIVO.Inventory.Task;
using TaskOperationType = CYVIVO.Inventory.Task.OperationType;
using CYVIVO.Items;
using CYVIVO.Packages;
using CYVIVO.Packages.Packages;
using CYVIVO.Warehouses;
using CYVIVO.Warehouses.Stations;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Common.Datas;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CYVIVO.Inventory.Commom;

namespace CYVIVO.WMS.Strategy
{
	/// <summary>
	/// The shown members declare no fields and resolve every controller per call from
	/// AppRuntime.Service. The only state that lasts between calls here is in Redis: the per-area
	/// routeway rotation lists and the per-location recommendation locks.
	/// </summary>
	public class ValidateStrategyService : DomainController
	{
		/// <summary>
		/// 验证ASRS目标库位
		/// </summary>
		/// <param name="locList">库区所有库位</param>
		/// <param name="param">上架参数</param>
		/// <returns></returns>
		public virtual StorageLocation ValidateASRSTargetLoc(EntityList<StorageLocation> locList, OnShelvesRuleDetail dtl, Invertory.Strategy.OnShelvesParam param)
		{
			WarehouseController warController = AppRuntime.Service.Resolve<WarehouseController>();

			WareHouseExtController wareHouseController = AppRuntime.Service.Resolve<WareHouseExtController>();

			RouteController routeController = AppRuntime.Service.Resolve<RouteController>();

			// Ids are deduplicated so the ext-data lookup fetches each location once even when
			// locList repeats an entry.
			List<double> locIdList = locList.Select(p => p.Id).Distinct().ToList();

			// Keyed by LocationId for the per-location lookup in the loop. ToDictionary throws if
			// two ext rows share a LocationId.
			Dictionary<double, LocationExtViewData> locExtViewDatDic = wareHouseController.GetLocationExtViewDatas(locIdList).ToDictionary(p => p.LocationId);

			List<double> areaIdList = locList.Select(p => p.AreaId).Distinct().ToList();

			// The area WCS rows carry the LotRequire1..4 settings that CheckLocOnhand applies to
			// deep-slot stock. The dictionary is only used on the equal-split path but is built
			// for every call.
			Dictionary<double, StorageAreaWcs> areaWcsDic = warController.GetStorageAreaWcss(areaIdList).ToDictionary(p => p.StorageAreaId);

			// Routes are loaded once per call and passed to CheckLocRoute for every location,
			// instead of being queried per location.
			var routeList = routeController.GetRoutes(dtl.WarehouseId);

			var fitLocs = new List<StorageLocation>();
			// Candidates keep the order of locList, so for the non-equal-split strategies the
			// order of locList decides which location wins.
			foreach (StorageLocation loc in locList.ToList().Distinct().ToList())
			{
				// When a location has no ext row, TryGetValue leaves locExtViewData null and it is
				// passed on as null.
				locExtViewDatDic.TryGetValue(loc.Id, out LocationExtViewData locExtViewData);

				// The attribute check runs before the route check, so a location that fails both
				// is logged only for its attributes.
				bool isValid = ValidateFixedAttribute(loc, locExtViewData, param);
				if (!isValid)
				{
					continue;
				}
				//路径规则限制验证
				isValid = CheckLocRoute(loc, param, routeList);
				if (!isValid)
				{
					continue;
				}

				fitLocs.Add(loc);

			}
			// Returning early here also means SharingRoutewayLocs always receives a non-empty
			// list, which it relies on when it reads the first location's Area.
			if (!fitLocs.Any())
			{
				return null;
			}


			StorageLocation storageLoc;
			// The three equal-split strategy types go through the Redis routeway rotation in
			// SharingRoutewayLocs. For every other strategy the first fitting location is
			// returned directly.
			if (dtl.Strategy != StrategyType.均分巷道 && dtl.Strategy != StrategyType.均分巷道手持 && dtl.Strategy != StrategyType.均分巷道设备)
			{
				storageLoc = fitLocs.FirstOrDefault();
			}
			else
			{
				// The result may still be null when no routeway in the rotation yields a location
				// whose deep or shallow pairing and Redis lock succeed.
				storageLoc = SharingRoutewayLocs(fitLocs, param, areaWcsDic);
			}
			return storageLoc;
		}

		/// <summary>
		/// Filters to onhands in the same physical slot (row, layer, column) at the given depth.
		/// For example, with a location at row 3, layer 5, column 7 and depth 1, only onhands in
		/// slot (3,5,7) at depth 1 are kept. The result is a lazy query, so it is re-evaluated each
		/// time it is enumerated.
		/// </summary>
		private IEnumerable<LotLpnOnhand> GetLocOnhands(StorageLocation firstRoutewayLoc, EntityList<LotLpnOnhand> deepLocOnhands, int depth)
		{
			var locOnhands = deepLocOnhands.Where(p => p.StorageLocation.RowNo == firstRoutewayLoc.RowNo && p.StorageLocation.LayerNo == firstRoutewayLoc.LayerNo && p.StorageLocation.ColumnNo == firstRoutewayLoc.ColumnNo && p.StorageLocation.Depth == depth);
			return locOnhands;
		}



		/// <summary>
		/// 检查深库位
		/// </summary>
		/// <param name="firstRoutewayLoc"></param>
		/// <param name="deepLocOnhands"></param>
		/// <param name="param"></param>
		/// <returns></returns>
		private bool CheckDeepLocOnhand(StorageLocation firstRoutewayLoc, List<LotLpnOnhand> deepLocOnhands, Invertory.Strategy.OnShelvesParam param, Dictionary<double, StorageAreaWcs> areaWcsDic)
		{
			// Taken before the emptiness test. It is null only when the list is empty, and that
			// case returns immediately. The one caller in this file passes a non-empty list.
			var firstDeepLocOnhand = deepLocOnhands.FirstOrDefault();

			if (!deepLocOnhands.Any())
			{
				return true;
			}
			string infoStr;
			// Several onhands in the deep slot: the number of distinct (ItemId, ItemExtProp) pairs
			// picks the rules. For example, two onhands of item 10 with ext "A" give a count of 1,
			// so the item must also match. Items 10 and 11 give 2, so only owner, project, task
			// and state are compared.
			if (deepLocOnhands.Count > 1)
			{
				var existMultiItem = (from p in deepLocOnhands select new { p.ItemId, p.ItemExtProp }).Distinct().Count();
				if (existMultiItem <= 0) return true;
				if (existMultiItem == 1)
				{
					infoStr = $"对应深库位同“物料+物料扩展属性”托,";

					bool isValid = ValidateItemProperty(param, firstDeepLocOnhand.ItemId, firstDeepLocOnhand.ItemExtProp);
					if (!isValid)
					{
						AddLog(param, firstRoutewayLoc.Code, $"{infoStr}库存默认属性“物料编码、物料扩展属性”不匹配");
						return false;
					}
				}
				else
				{
					infoStr = $"对应深库位混“物料+物料扩展属性”托,";
				}

				// Owner, project, task number and stock state are compared against the first
				// onhand only. In the mixed case the other onhands are not checked on these
				// fields.
				bool isFit = ValidateOtherProperty(param, firstDeepLocOnhand.StorerCode, firstDeepLocOnhand.ProjectNo, firstDeepLocOnhand.TaskNo, firstDeepLocOnhand.State);
				if (!isFit)
				{
					AddLog(param, firstRoutewayLoc.Code, $"{infoStr}默认属性“货主、项目号、任务号、库存状态”不匹配");
					return false;
				}
			}
			else
			{

				// A single onhand in the deep slot accepts only an incoming pallet that is itself
				// a single-onhand pallet.
				if (!param.IsSingleOnhand)
				{
					AddLog(param, firstRoutewayLoc.Code, $"上架托不是单一库存，对应深库位为单一库存托");
					return false;
				}
				else
				{
					//都是混放才会进入这个方法
					infoStr = $"对应深库位是个单一库存托,";
					bool isValid = ValidateItemProperty(param, firstDeepLocOnhand.ItemId, firstDeepLocOnhand.ItemExtProp);
					if (!isValid)
					{
						AddLog(param, firstRoutewayLoc.Code, $"{infoStr}库存默认属性“物料编码、物料扩展属性”不匹配");
						return false;
					}
					isValid = ValidateOtherProperty(param, firstDeepLocOnhand.StorerCode, firstDeepLocOnhand.ProjectNo, firstDeepLocOnhand.TaskNo, firstDeepLocOnhand.State);
					if (!isValid)
					{
						AddLog(param, firstRoutewayLoc.Code, $"{infoStr}库存默认属性“货主、项目号、任务号、库存状态”不匹配");
						return false;
					}

					// Lot requirements apply only when the area has a WCS row. Each of
					// LotRequire1..4 that is set compares the deep-slot lot with param.FromLot
					// through ValidateAreaWcsLimit, and the first mismatch rejects the location.
					if (areaWcsDic.ContainsKey(firstRoutewayLoc.AreaId))
					{
						var areaWcs = areaWcsDic[firstRoutewayLoc.AreaId];

						if (areaWcs.LotRequire1 != null && !ValidateAreaWcsLimit(areaWcs.LotRequire1.Value, firstDeepLocOnhand.Lot, param.FromLot))
						{
							AddLog(param, firstRoutewayLoc.Code, $"对应深库位库存批次要求1不匹配");
							return false;
						}
						if (areaWcs.LotRequire2 != null && !ValidateAreaWcsLimit(areaWcs.LotRequire2.Value, firstDeepLocOnhand.Lot, param.FromLot))
						{
							AddLog(param, firstRoutewayLoc.Code, $"对应深库位库存批次要求2不匹配");
							return false;
						}
						if (areaWcs.LotRequire3 != null && !ValidateAreaWcsLimit(areaWcs.LotRequire3.Value, firstDeepLocOnhand.Lot, param.FromLot))
						{
							AddLog(param, firstRoutewayLoc.Code, $"对应深库位库存批次要求3不匹配");
							return false;
						}
						if (areaWcs.LotRequire4 != null && !ValidateAreaWcsLimit(areaWcs.LotRequire4.Value, firstDeepLocOnhand.Lot, param.FromLot))
						{
							AddLog(param, firstRoutewayLoc.Code, $"对应深库位库存批次要求4不匹配");
							return false;
						}
					}


				}
			}
			return true;
		}
		/// <summary>
		/// 检查深库位在途
		/// </summary>
		/// <param name="firstRoutewayLoc"></param>
		/// <param name="depthLoc">对应进行了切换的深库位</param>
		/// <param name="param"></param>
		/// <param name="areaWcsDic"></param>
		/// <returns></returns>
		private bool CheckDeepLocTask(StorageLocation firstRoutewayLoc, ref StorageLocation depthLoc, Invertory.Strategy.OnShelvesParam param, Dictionary<double, StorageAreaWcs> areaWcsDic)
		{
			// No stock sits in the slot, so the tasks registered for this location stand in for
			// stock that is still on its way. Their item, owner and lot data are checked the same
			// way as stock.
			TaskController taskController = AppRuntime.Service.Resolve<TaskController>();
			var deepLocTasks = taskController.GetTaskManagements(firstRoutewayLoc.Id, 1);

			if (!deepLocTasks.Any())
			{
				return true;
			}
			TaskManagement deepLocTask = deepLocTasks.FirstOrDefault();
			if (deepLocTask == null)
			{
				return true;
			}
			// The caller receives the first task's suggested target through the ref parameter and
			// runs its out-lock and count-lock checks on that location.
			depthLoc = deepLocTask?.SuggestToLoc;

			// Unlike CheckDeepLocOnhand, the branch depends only on the count of distinct item
			// pairs. A single task and several tasks for the same item both take the strict
			// single-item branch below.
			int existMultiItem = (from p in deepLocTasks select new { p.ItemId, p.ItemExtProp }).Distinct().Count();
			if (existMultiItem <= 0) return true;

			string infoStr;
			if (existMultiItem > 1)
			{
				// Mixed in-transit items: only owner, project, task and state of the first task
				// are compared, and no item or lot check follows.
				infoStr = $"对应深库位在途库存混“物料+物料扩展属性”托，深库位任务[{deepLocTask.No}]与";

				bool isFit = ValidateOtherProperty(param, deepLocTask.StorerCode, deepLocTask.ProjectNo, deepLocTask.TaskNo, deepLocTask.OnhandState);
				if (!isFit)
				{
					AddLog(param, firstRoutewayLoc.Code, $"{infoStr}默认属性“货主、项目号、任务号、库存状态”不匹配");
					return false;
				}
			}
			else
			{
				if (!param.IsSingleOnhand)
				{
					AddLog(param, firstRoutewayLoc.Code, $"上架托不是单一库存，对应在途库存为单一库存托");
					return false;
				}
				else
				{
					infoStr = $"对应深库位在途库存同“物料+物料扩展属性”托，深库位任务[{deepLocTask.No}]与";

					bool isValid = ValidateItemProperty(param, deepLocTask.ItemId, deepLocTask.ItemExtProp);
					if (!isValid)
					{
						AddLog(param, firstRoutewayLoc.Code, $"{infoStr}默认属性“物料编码、物料扩展属性”不匹配");
						return false;
					}
					isValid = ValidateOtherProperty(param, deepLocTask.StorerCode, deepLocTask.ProjectNo, deepLocTask.TaskNo,
						deepLocTask.OnhandState);
					if (!isValid)
					{
						AddLog(param, firstRoutewayLoc.Code, $"{infoStr}默认属性“货主、项目号、任务号、库存状态”不匹配");
						return false;
					}

					if (areaWcsDic.ContainsKey(firstRoutewayLoc.AreaId))
					{
						var areaWcs = areaWcsDic[firstRoutewayLoc.AreaId];

						// Lot requirements here compare the task's SuggestLot, not an onhand lot,
						// against the incoming lot.
						if (areaWcs.LotRequire1 != null && !ValidateAreaWcsLimit(areaWcs.LotRequire1.Value, deepLocTask.SuggestLot, param.FromLot))
						{
							AddLog(param, firstRoutewayLoc.Code, $"浅库位库区立库配置“批次要求1”不匹配");
							return false;
						}
						if (areaWcs.LotRequire2 != null && !ValidateAreaWcsLimit(areaWcs.LotRequire2.Value, deepLocTask.SuggestLot, param.FromLot))
						{
							AddLog(param, firstRoutewayLoc.Code, $"浅库位库区立库配置“批次要求2”不匹配");
							return false;
						}
						if (areaWcs.LotRequire3 != null && !ValidateAreaWcsLimit(areaWcs.LotRequire3.Value, deepLocTask.SuggestLot, param.FromLot))
						{
							AddLog(param, firstRoutewayLoc.Code, $"浅库位库区立库配置“批次要求3”不匹配");
							return false;
						}
						if (areaWcs.LotRequire4 != null && !ValidateAreaWcsLimit(areaWcs.LotRequire4.Value, deepLocTask.SuggestLot, param.FromLot))
						{
							AddLog(param, firstRoutewayLoc.Code, $"浅库位库区立库配置“批次要求4”不匹配");
							return false;
						}
					}
				}
			}
			return true;
		}



		/// <summary>
		/// 检查深库位
		/// </summary>
		/// <param name="depthShallowLocOnhands">对应整列深库位的浅库位库存</param>
		/// <param name="param"></param>
		/// <param name="areaWcsDic"></param> 
		/// <returns></returns>
		private bool CheckDeepLocation(StorageLocation firstRoutewayLoc, EntityList<LotLpnOnhand> depthShallowLocOnhands, Invertory.Strategy.OnShelvesParam param, Dictionary<double, StorageAreaWcs> areaWcsDic)
		{
			// Looks one depth deeper than the shallow candidate, in the slot behind it. Sorting by
			// ItemCode makes the choice of the "first" onhand, whose fields decide the checks
			// below, the same on every call.
			var firstShallowLocOnhands = GetLocOnhands(firstRoutewayLoc, depthShallowLocOnhands, firstRoutewayLoc.Depth + 1).OrderBy(p => p.ItemCode).ToList();

			LotLpnOnhand firstDepthShallowOnhand = firstShallowLocOnhands.FirstOrDefault();

			bool isValid = true;
			// Starts as the deep location holding stock. When the slot is empty, CheckDeepLocTask
			// may set it from a task's suggested target, or leave it null.
			StorageLocation depthLoc = firstDepthShallowOnhand?.StorageLocation;
			if (firstShallowLocOnhands.Count >= 1)
			{
				isValid = CheckDeepLocOnhand(firstRoutewayLoc, firstShallowLocOnhands, param, areaWcsDic);
			}
			else
			{
				// Stock and task checks are alternatives: in-transit tasks are only considered
				// when the deep slot holds no stock.
				isValid = CheckDeepLocTask(firstRoutewayLoc, ref depthLoc, param, areaWcsDic);
			}

			// The lock checks run even when the stock or task check already failed, so both
			// reasons can appear in the log. Each lock sets isValid to false on its own.
			if (depthLoc != null)
			{
				if (depthLoc.IsOutLock)
				{
					AddLog(param, firstRoutewayLoc.Code, $"对应深库位出库锁锁定");
					isValid = false;
				}
				if (depthLoc.IsCountLock)
				{
					AddLog(param, firstRoutewayLoc.Code, $"对应深库位盘点锁锁锁定");
					isValid = false;
				}
			}

			return isValid;
		}

		/// <summary>
		/// 巷道规则浅库位验证
		/// </summary>
		/// <param name="routewayLocs">列条件</param>
		/// <param name="param"></param>
		/// <returns>返回Null，都不符合</returns>
		private StorageLocation CheckLocOnhand(List<StorageLocation> routewayLocs, Invertory.Strategy.OnShelvesParam param, Dictionary<double, StorageAreaWcs> areaWcsDic)
		{

			// Scans the candidate locations of one routeway in the order they were given, and
			// returns the first one that passes its deep or shallow test and can be locked in
			// Redis. Returns null if none can.
			Inventory.Onhands.InvOnhandController invOnhandController = AppRuntime.Service.Resolve<Inventory.Onhands.InvOnhandController>();

			StorageLocation fitLoc = null;

			var locIds = routewayLocs.Select(p => p.Id).ToList();

			// StorageLocation is loaded eagerly because GetLocOnhands filters on the onhand's
			// location row, layer, column and depth. Lot is loaded eagerly because the deep-slot
			// lot checks read it.
			EagerLoadOptions options = new EagerLoadOptions();
			options.LoadWith(LotLpnOnhand.StorageLocationProperty);
			options.LoadWith(LotLpnOnhand.LotProperty);

			EntityList<LotLpnOnhand> depthShallowLocOnhands = invOnhandController.GetDepthShallowLocOnhands(locIds, options);

			foreach (StorageLocation firstRoutewayLoc in routewayLocs)
			{
				// A deep candidate whose shallow partner is also a candidate is accepted at once.
				// When the partner is not in the list, the deep slot is accepted only if the
				// partner slot (depth 0) holds no stock, so a pallet is never placed behind
				// occupied stock.
				if (firstRoutewayLoc.Depth > 0)
				{
					StorageLocation firstDepthLoc = routewayLocs.FirstOrDefault(p => p.RowNo == firstRoutewayLoc.RowNo && p.LayerNo == firstRoutewayLoc.LayerNo && p.ColumnNo == firstRoutewayLoc.ColumnNo && p.Depth == 0);
					if (firstDepthLoc != null)
					{
						fitLoc = firstRoutewayLoc;
					}
					else
					{
						var depthShallowLocOnhand = GetLocOnhands(firstRoutewayLoc, depthShallowLocOnhands, 0);
						if (!depthShallowLocOnhand.Any()) fitLoc = firstRoutewayLoc;
						else
						{
							AddLog(param, firstRoutewayLoc.Code, $"深库位[{firstRoutewayLoc.Code}]对应浅库位存在库存");
							continue;
						}
					}
				}
				else
				{

					// A shallow location marked IsMaxDepth has nothing behind it to check. Any
					// other shallow location must be compatible with the stock or the in-transit
					// task in its deep partner.
					if (firstRoutewayLoc.IsMaxDepth)
					{
						fitLoc = firstRoutewayLoc;
					}
					else
					{

						var isFit = CheckDeepLocation(firstRoutewayLoc, depthShallowLocOnhands, param, areaWcsDic);
						if (isFit) fitLoc = firstRoutewayLoc;
					}
				}
				// fitLoc is null at the start of every pass: each non-null assignment either ends
				// the loop with break or is cleared after a failed lock.
				if (fitLoc != null)
				{
					//存在并发的情况，加入redis锁
					if (!AppRuntime.Redis.Lock(fitLoc.Code, out string val, 30))
					{
						fitLoc = null;
						AddLog(param, firstRoutewayLoc.Code, $"库位[{firstRoutewayLoc.Code}]存在redis并发锁，30秒禁止重复推荐");
						continue;
					}
					break;
				}
			}

			return fitLoc;
		}

		/// <summary>
		/// 分配共用巷道
		/// </summary>
		/// <param name="fitLocs"></param>
		/// <param name="param"></param>
		/// <returns></returns>
		private StorageLocation SharingRoutewayLocs(List<StorageLocation> fitLocs, Invertory.Strategy.OnShelvesParam param, Dictionary<double, StorageAreaWcs> areaWcsDic)
		{
			WarehouseController warController = AppRuntime.Service.Resolve<WarehouseController>();
			// The area of the first fit location names the Redis key, so the rotation is kept per
			// warehouse and area. A key looks like "Routeway_{warehouse code}_{area code}".
			var area = fitLocs.FirstOrDefault().Area;
			var key = "Routeway_" + param.Warehouse.Code + "_" + area.Code;
			// The list is seeded only when the key is absent, with routeway numbers pushed in
			// ascending order, e.g. [1,2,3]. Later routeway changes do not reach an existing list.
			if (!AppRuntime.Redis.Exists(key))
			{
				var routeways = warController.GetRouteways(param.Warehouse.Id, area.Id);
				foreach (var routeway in routeways.OrderBy(p => p.RoutewayNumber))
				{
					AppRuntime.Redis.RPush(key, routeway.RoutewayNumber);
				}
			}

			// Rotation: with [1,2,3] this returns 1 and leaves [2,3,1]. A result of zero or less
			// is treated as an empty rotation.
			int routewayNumber = GetNextRoutewayNumber(param, key);
			if (routewayNumber <= 0)
			{
				AddLog(param, $"{key}，巷道为空");
				return null;
			}
			StorageLocation storageLoc = null;
			// Remembers where this search started. The loop stops once the rotation comes back to
			// this number, so each routeway is tried at most once per call.
			int defaultRoutewayNumber = routewayNumber;
			bool exitFlag = false;
			while (!exitFlag)
			{
				// Routeways with no fit location are skipped by rotating again without calling
				// CheckLocOnhand.
				if (fitLocs.Any(p => p.RoutewayId > 0 && p.Routeway?.RoutewayNumber == routewayNumber))
				{
					var matchLocs = fitLocs.Where(p => p.RoutewayId > 0 && p.Routeway.RoutewayNumber == routewayNumber).ToList();
					// The matching locations are non-empty at this point, which
					// GetInvertedTriangleLocs needs because it reads the first location's Area.
					matchLocs = GetInvertedTriangleLocs(matchLocs);
					AddLog(param, $"巷道倒三角后库位：{string.Join(",", matchLocs.Select(p => p.Code))}");

					storageLoc = CheckLocOnhand(matchLocs, param, areaWcsDic);

					if (storageLoc == null)
					{
						routewayNumber = GetNextRoutewayNumber(param, key);
					}

				}
				else
				{
					routewayNumber = GetNextRoutewayNumber(param, key);
				}

				// A deep location was chosen, so its shallow partner in the same routeway should
				// be filled next. The number just rotated to the tail is popped and pushed back to
				// the head. Example: [2,3,1] becomes [1,2,3], so the next call starts at routeway
				// 1 again. A shallow result leaves the rotation advanced, which spreads pallets
				// across routeways.
				if (storageLoc != null && storageLoc.Depth != 0)
				{
					//推荐库位不是浅库位时，把当前巷道放回队首，不切换巷道
					var lostSegments = (AppRuntime.Redis.RPop<int>(key));
					AppRuntime.Redis.LPush(key, lostSegments);
					AddLog(param, $"推荐库位[{storageLoc.Code}]不是浅库位，不切换巷道[{lostSegments}]");
				}

				//找不到库位，则判断巷道是否返回到首巷道，如果巷道已经返回到首巷道则不再继续推荐库位
				if (storageLoc != null || routewayNumber == defaultRoutewayNumber)
				{
					exitFlag = true;
				}
			}
			return storageLoc;
		}

        /// <summary>
        /// Orders one routeway's locations for filling. It reads Area from the first entry, so
        /// callers pass a non-empty list whose locations share that area's GroundingType.
        /// </summary>
        private List<StorageLocation> GetInvertedTriangleLocs(List<StorageLocation> fitLocs)
        {
			List<StorageLocation> result = null;
            var temp = fitLocs.FirstOrDefault();
			if (temp.Area.GroundingType == GroundingType.正三角形)
			{
				// 正三角形 sorts by layer plus column. Example: (layer 1, column 1) has key 2, and
				// (1,2) and (2,1) both have 3, so ThenBy layer puts (1,2) before (2,1). Depth
				// descending puts the deeper slot of a row first.
				result = fitLocs.OrderBy(p => p.LayerNo + p.ColumnNo)
				.ThenBy(p => p.LayerNo).ThenBy(p => p.RowNo).ThenByDescending(p => p.Depth)
				.ToList();
			}
			else
			{
				// Otherwise the sort key is layer minus column. Example: (layer 1, column 5) has
				// key -4 and comes before (layer 1, column 1) with key 0, so low layers at high
				// columns fill first.
				result = fitLocs.OrderBy(p => p.LayerNo - p.ColumnNo)
				.ThenBy(p => p.LayerNo).ThenBy(p => p.RowNo).ThenByDescending(p => p.Depth)
				.ToList();
			}
			return result;
        }

        /// <summary>
        /// 日志记录
        /// </summary>
        /// <param name="param"></param>
        /// <param name="locCode"></param>
        /// <param name="message"></param>
        private void AddLog(Invertory.Strategy.OnShelvesParam param, string locCode, string message)
		{
			// Logging is opt-in per request. Warehouse is read with ?. so a missing warehouse
			// still logs, with an empty code.
			if (param.IsLog)
			{
				AppRuntime.Logger.Info($"上架策略,线程Id:" + Thread.CurrentThread.ManagedThreadId + ",仓库:" + param.Warehouse?.Code +
					",单据:" + param.BillNo + ",库位:" + locCode + ",规则:" + message);
			}
		}

		/// <summary>
		/// 日志记录
		/// </summary>
		/// <param name="param"></param>
		/// <param name="message"></param>
		private void AddLog(Invertory.Strategy.OnShelvesParam param, string message)
		{
			if (param.IsLog)
			{
				AppRuntime.Logger.Info($"上架策略,线程Id:" + Thread.CurrentThread.ManagedThreadId + ",仓库:" + param.Warehouse?.Code +
					",单据:" + param.BillNo + "," + message);
			}
		}

		/// <summary>
		/// 验证来源参数
		/// </summary>
		/// <param name="dtl"></param>
		/// <param name="param"></param>
		/// <returns></returns>
		public virtual bool ValidateSourceParam(OnShelvesRuleDetail dtl, Invertory.Strategy.OnShelvesParam param)
		{
			// Each rule field that is set must match the request, and a null rule field places no
			// constraint. The checks run in a fixed order, and the first mismatch logs its reason
			// and returns false.
			if (dtl.FromLocationId != null && (param.FromLocationId == null || dtl.FromLocationId != param.FromLocationId))
			{
				AddLog(param, $"策略:来源库位不匹配");
				return false;
			}
			//起始逻辑分区
			if (dtl.FromLogicAreaId != null)
			{
				WarehouseController warehouseController = AppRuntime.Service.Resolve<WarehouseController>();

				// Membership is tested by counting locations of the logic area that match the
				// source location id. A count of zero means the source location is outside the
				// area.
				int locCount = warehouseController.GetLogicAreaLocationCout(dtl.FromLogicAreaId.Value, param.FromLocationId.Value);
				if (locCount <= 0)
				{
					AddLog(param, $"策略来源限制:来源逻辑分区不匹配");
					return false;
				}
			}
			//单据大类
			if (dtl.OrderType != null && (param.OrderType == null || dtl.OrderType != param.OrderType))
			{
				AddLog(param, $"策略来源限制:单据大类不匹配");
				return false;
			}
			//来源物料ABC分类
			if (dtl.AbcType != null && param.Item != null && (param.Item.ABCCategory == null || dtl.AbcType.Value != param.Item.ABCCategory.Value))
			{
				AddLog(param, $"策略来源限制:ABC分类不匹配");
				return false;
			}
			//单据种类
			if (dtl.TransactionId != null && (param.Transaction == null || dtl.Transaction.Id != param.Transaction.Id))
			{
				AddLog(param, $"策略来源限制:单据小类不匹配");
				return false;
			}
			//货主                                          
			if (dtl.ShipperId != null && (param.Shipper == null || dtl.ShipperId != param.Shipper.Id))
			{
				AddLog(param, $"策略来源限制:货主不匹配");
				return false;
			}
			//来源物料批次属性1 BeginTime
			if (dtl.FromLotAtt01 != null && !CompareLotValue(dtl.FromLotAtt01.ToString(), dtl.FromLotAtt01Value, param.FromLot))
			{
				AddLog(param, $"策略上架物料批次属性限制:1不匹配");
				return false;
			}
			//来源物料批次属性2 ExpireTime
			if (dtl.FromLotAtt02 != null && !CompareLotValue(dtl.FromLotAtt02.ToString(), dtl.FromLotAtt02Value, param.FromLot))
			{
				AddLog(param, $"策略上架物料批次属性限制:2不匹配");
				return false;
			}
			//来源物料批次属性3 ProduceTime
			if (dtl.FromLotAtt03 != null && !CompareLotValue(dtl.FromLotAtt03.ToString(), dtl.FromLotAtt03Value, param.FromLot))
			{
				AddLog(param, $"策略上架物料批次属性限制:3不匹配");
				return false;
			}
			//来源物料批次属性4  GrnTime
			if (dtl.FromLotAtt04 != null && !CompareLotValue(dtl.FromLotAtt04.ToString(), dtl.FromLotAtt04Value, param.FromLot))
			{
				AddLog(param, $"策略上架物料批次属性限制:4不匹配");
				return false;
			}
			//来源物料的库存分类  
			if (dtl.FromItemCategoryId != null)
			{
				ItemController itemController = AppRuntime.Service.Resolve<ItemController>();
				// Here a positive count from ValidateItemCateCount rejects the rule.
				var cateCount = itemController.ValidateItemCateCount(new List<double> { param.Item.Id }, dtl.FromItemCategoryId.Value);
				if (cateCount > 0)
				{
					AddLog(param, $"策略来源限制:物料的库存分类不匹配");
					return false;
				}
			}
			//储运容器型号
			if (dtl.TrunoverBoxModelId != null)
			{
				// An Lpn of "*" fails the model check without querying the pile.
				if (param.Lpn.Equals("*"))
				{
					AddLog(param, $"策略来源限制:托盘型号不匹配");
					return false;
				}
				PileController pileController = AppRuntime.Service.Resolve<PileController>();
				bool isFit = pileController.ValidatePileModel(param.Lpn, dtl.TrunoverBoxModel.Code);
				if (!isFit)
				{
					AddLog(param, $"策略来源限制:托盘型号不匹配");
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// 验证来源站台
		/// </summary>
		/// <param name="fromStation"></param>
		/// <param name="param"></param>
		/// <returns></returns>
		public virtual bool ValidateFromStation(Station fromStation, Invertory.Strategy.OnShelvesParam param)
		{
			// No configured station, or no source address on the request, means there is nothing
			// to compare, so the check passes.
			if (fromStation == null)
			{
				return true;
			}
			if (param.FromAddr.IsNullOrEmpty())
			{
				return true;
			}

			// Any source address containing "Cell" is rejected without a log entry, before the
			// exact code comparison.
			if (param.FromAddr.IndexOf("Cell") > -1)
			{
				return false;
			}

			if (fromStation.Code != param.FromAddr)
			{
				AddLog(param, $"策略来源站台[{fromStation.Code}]与来源地址[{param.RouteFromAddr}]不一致");
				return false;
			}

			return true;
		}

		/// <summary>
		/// 验证来源逻辑分区
		/// </summary>
		/// <param name="fromLogicArea"></param>
		/// <param name="param"></param>
		/// <returns></returns>
		public virtual bool ValidateFromLogicArea(LogicArea fromLogicArea, Invertory.Strategy.OnShelvesParam param)
		{
			//起始逻辑分区
			WarehouseController warehouseController = AppRuntime.Service.Resolve<WarehouseController>();

			// As with stations, a missing logic area or an empty source address passes.
			if (fromLogicArea == null)
			{
				return true;
			}
			if (param.FromAddr.IsNullOrEmpty())
			{
				return true;
			}
			//起始地址存在库位
			bool exitsLoc = warehouseController.CheckIsExistLoction(param.Warehouse.Code, param.FromAddr);
			if (!exitsLoc)
			{
				return false;
			}

			int locCount = warehouseController.GetLogicAreaLocationCout(fromLogicArea.Id, param.FromLocationId.Value);
			if (locCount <= 0)
			{
				AddLog(param, $"来源地址[{param.RouteFromAddr}]不属于策略来源逻辑分区[{fromLogicArea.Code}]库位");
				return false;
			}
			return true;
		}

		/// <summary>
		/// 验证库位是否存在路径
		/// </summary>
		/// <param name="loc"></param>
		/// <param name="param"></param>
		/// <returns></returns>
		private bool CheckLocRoute(StorageLocation loc, Invertory.Strategy.OnShelvesParam param, EntityList<Route> routes)
		{

			//无来源 直接通过
			if (param.RouteFromAddr.IsNotEmpty())
			{
				// Route checking applies only to addresses containing "Cell", "StationGroup",
				// "Station" or "Entrance". Any other non-empty source address passes without a
				// lookup, while an empty one fails.
				if (param.RouteFromAddr.IndexOf("Cell") < 0 && param.RouteFromAddr.IndexOf("StationGroup") < 0 &&
					param.RouteFromAddr.IndexOf("Station") < 0 && param.RouteFromAddr.IndexOf("Entrance") < 0)
				{
					return true;
				}
			}
			else
			{
				AddLog(param, loc.Code, $"路径验证：来源地址(站台编码、库位对应巷道编码)为空");
				return false;
			}

			//仓库所有的路径列表
			var routeList = routes;

			if (!routeList.Any())
			{
				AddLog(param, loc.Code, $"路径验证：起始仓库[{param.Warehouse.Code}]不存在可用路径");
				return false;
			}

			// Two steps give separate log reasons: first whether any route starts at the source,
			// then whether one of them ends at the candidate's routeway code.
			if (routeList.Any(p => p.SrcAdd == param.RouteFromAddr))
			{
				if (!routeList.Any(p => p.SrcAdd == param.RouteFromAddr && p.DesAdd == loc.Routeway.Code))
				{
					AddLog(param, loc.Code, $"路径验证：起始地址[{param.RouteFromAddr}]-> 终点地址[{loc.Routeway.Code}]不存在可用路径");
					return false;
				}
			}
			else
			{
				AddLog(param, loc.Code, $"路径验证：起始地址[{param.RouteFromAddr}]不存在可用路径");
				return false;
			}
			return true;

		}

		/// <summary>
		/// 验证库位是否存在路径
		/// </summary>
		/// <param name="param"></param>
		/// <param name="targetAddr"></param>
		/// <returns></returns>
		public virtual bool CheckRoute(Invertory.Strategy.OnShelvesParam param, string targetAddr)
		{
			//无来源 直接通过
			if (param.RouteFromAddr.IsNotEmpty())
			{
				// Same address gate as CheckLocRoute, but the route is counted by a query for this
				// source and target pair instead of being searched in a preloaded list.
				if (param.RouteFromAddr.IndexOf("Cell") < 0 && param.RouteFromAddr.IndexOf("StationGroup") < 0 &&
					param.RouteFromAddr.IndexOf("Station") < 0 && param.RouteFromAddr.IndexOf("Entrance") < 0)
				{
					return true;
				}
			}
			else
			{
				AddLog(param, $"路径验证：来源地址(站台编码、库位对应巷道编码)为空");
				return false;
			}

			RouteController routeController = AppRuntime.Service.Resolve<RouteController>();

			int count = routeController.GetRouteCount(param.RouteFromAddr, targetAddr);
			if (count <= 0)
			{
				AddLog(param, targetAddr, $"路径验证：起始地址[{param.RouteFromAddr}]-> 终点地址[{targetAddr}]不存在可用路径");
				return false;
			}

			return true;

		}

		/// <summary>
		/// 验证目标库位
		/// </summary>
		/// <param name="locList">库区所有库位</param>
		/// <param name="param">上架参数</param>
		/// <returns></returns>
		public virtual StorageLocation ValidateTargetLoc(EntityList<StorageLocation> locList, OnShelvesRuleDetail dtl, Invertory.Strategy.OnShelvesParam param)
		{
			// Non-ASRS selection: locations are tried in locList order, and the first one that
			// passes every limit is returned. If none passes, the result is null.
			InvOnhandController invOnhandController = AppRuntime.Service.Resolve<InvOnhandController>();

			WareHouseExtController wareHouseController = AppRuntime.Service.Resolve<WareHouseExtController>();

			List<double> locIdList = locList.Select(p => p.Id).Distinct().ToList();

			Dictionary<double, LocationExtViewData> locExtViewDatDic = wareHouseController.GetLocationExtViewDatas(locIdList).ToDictionary(p => p.LocationId);

			//库区的所有库存
			EntityList<LocationOnhand> storeLocOnhands = invOnhandController.GetLocOnhands(locIdList);

			foreach (StorageLocation loc in locList.ToList().Distinct().ToList())
			{
				var locOnhands = storeLocOnhands.Where(p => p.StorageLocationId == loc.Id).ToList();

				locExtViewDatDic.TryGetValue(loc.Id, out LocationExtViewData locExtViewData);

				//目标库位存在库存对象
				EntityList<LotOnhand> lotOnhands = new EntityList<LotOnhand>();
				//目标库位存在批次属性配置
				if (locExtViewData.IsBanMixedBatch09 || locExtViewData.IsBanMixedBatch10 ||
					dtl.ToLotAtt01 != null || dtl.ToLotAtt02 != null ||
					dtl.ToLotAtt03 != null || dtl.ToLotAtt04 != null)
				{
					EagerLoadOptions options = new EagerLoadOptions();
					options.LoadWith(LotOnhand.LotProperty);
					// Only onhands with AvailableQty above zero count toward lot checks.
					lotOnhands = invOnhandController.GetLotOnhands((query) => query.Where(p =>
						p.StorageLocationId == loc.Id && p.AvailableQty > 0
					), options);
				}

				// The order is cheap checks first. ValidateOnhandLimit and ValidateSpaceLimit,
				// which may query again, run last.
				bool isValid = ValidateFixedAttribute(loc, lotOnhands, locOnhands, locExtViewData, param);
				if (!isValid)
				{
					continue;
				}
				isValid = ValidateOperationLimit(loc, dtl, locExtViewData, param);
				if (!isValid)
				{
					continue;
				}
				isValid = ValidateStorageLimit(loc, dtl, locExtViewData, param);
				if (!isValid)
				{
					continue;
				}
				isValid = ValidateOnhandLimit(loc, locIdList, dtl, locOnhands, param);
				if (!isValid)
				{
					continue;
				}
				isValid = ValidateLotAttLimit(loc, dtl, lotOnhands, param);
				if (!isValid)
				{
					continue;
				}
				isValid = ValidateSpaceLimit(loc, dtl, locOnhands, locExtViewData, param);
				if (!isValid)
				{
					continue;
				}
				return loc;
			}
			return null;
		}

		/// <summary>
		/// 验证库位尺寸
		/// </summary>
		/// <param name="locExtViewData"></param>
		/// <param name="param"></param>
		/// <returns></returns>
		private bool ValidateLocSize(LocationExtViewData locExtViewData, Invertory.Strategy.OnShelvesParam param)
		{
			// A location with no dimensions at all is not size-limited.
			if (locExtViewData.Length == null && locExtViewData.Width == null && locExtViewData.Height == null)
			{
				return true;
			}
			// Location dimensions are multiplied by 100 before comparing with item dimensions. A
			// missing dimension becomes 0. Example: a length of 1.2 becomes 120, which fits an
			// item length of 100 but not 130. When only some location dimensions are set, a
			// missing one rejects any item with a positive size on that axis.
			decimal length = locExtViewData.Length ?? 0m;
			//库位长度转换为CM
			decimal itemLength = param.Item.Length ?? 0m;
			if (length * 100m < itemLength) return false;
			decimal width = locExtViewData.Width ?? 0m;
			//库位宽度转换为CM
			decimal itemWidth = param.Item.Width ?? 0m;
			if (width * 100m < itemWidth) return false;
			decimal height = locExtViewData.Height ?? 0m;
			//库位高度转换为CM
			decimal itemHeight = param.Item.Height ?? 0m;
			if (height * 100 < itemHeight) return false;
			return true;
		}

		/// <summary>
		/// 验证空间限制
		/// </summary>
		/// <param name="limitType"></param>
		/// <param name="locOnhands"></param>
		/// <param name="tasks"></param>
		/// <param name="locExtViewData"></param>
		/// <param name="param"></param>
		/// <returns></returns>
		private bool ValidateLocSpaceLimit(SpaceLimit limitType, List<LocationOnhand> locOnhands, EntityList<TaskManagement> tasks, LocationExtViewData locExtViewData, Invertory.Strategy.OnShelvesParam param)
		{
			// VolumeLimit is multiplied by this factor before the volume comparison.
			int baseMaxNum = 1000000;
			Dictionary<double, ItemPackageRuleDetail> itemMasterUnitDic = new Dictionary<double, ItemPackageRuleDetail>();

			// Master-unit data is fetched only for the weight and volume cases. It covers the
			// items of open tasks, current onhands and the incoming item.
			if (limitType == SpaceLimit.重量 || limitType == SpaceLimit.容积)
			{
				List<double> itemIds = tasks.Select(p => p.Item.Id).Union(locOnhands.Select(p => p.ItemId)).ToList();
				itemIds.Add(param.Item.Id);
				itemIds = itemIds.ToList().Distinct().ToList();

				PackageController packageController = AppRuntime.Service.Resolve<PackageController>();
				itemMasterUnitDic = packageController.GetItemsMasterUnit(itemIds);
			}

			switch (limitType)
			{
				case SpaceLimit.重量:
					{
						if (locExtViewData.WeightLimit == null) return true;
						// With no master-unit data at all, the weight check fails rather than
						// passes.
						if (itemMasterUnitDic.Count == 0) return false;

						//所有任务数量
						decimal? taskWeights = tasks.Sum(p =>
							(p.Qty * itemMasterUnitDic[p.Item.Id]?.Weight) /
							itemMasterUnitDic[p.Item.Id]?.Qty
						);
						//所有库存数量
						decimal? onhandWeights = locOnhands.Sum(p =>
							(p.Qty * itemMasterUnitDic[p.Item.Id]?.Weight) /
							itemMasterUnitDic[p.Item.Id]?.Qty
						);

						decimal? addWeight = (param.Qty * itemMasterUnitDic[param.Item.Id]?.Weight) /
							itemMasterUnitDic[param.Item.Id]?.Qty;

						// Onhand, incoming and in-transit task weights are added. If the incoming
						// item's unit weight is null, the total is null, the comparison is false,
						// and the location passes.
						decimal? weights = onhandWeights + addWeight;
						weights = weights + taskWeights;
						if (weights > locExtViewData.WeightLimit) return false;
					}
					break;
				case SpaceLimit.容积:
					{
						if (locExtViewData.VolumeLimit == null) return true;
						if (itemMasterUnitDic.Count == 0) return false;

						//所有任务数量
						decimal? taskWeights = tasks.Sum(p =>
							(p.Qty * itemMasterUnitDic[p.Item.Id]?.Volume) /
							itemMasterUnitDic[p.Item.Id]?.Qty
						);
						//所有库存数量
						decimal? onhandWeights = locOnhands.Sum(p =>
							(p.Qty * itemMasterUnitDic[p.Item.Id]?.Volume) /
							itemMasterUnitDic[p.Item.Id]?.Qty
						);

						decimal? addWeight = (param.Qty * itemMasterUnitDic[param.Item.Id]?.Volume) /
							itemMasterUnitDic[param.Item.Id]?.Qty;

						decimal? weights = onhandWeights + addWeight;
						weights = weights + taskWeights;
						// Same per-piece formula as weight, using Volume, compared against the
						// scaled VolumeLimit.
						if (weights > (locExtViewData.VolumeLimit * baseMaxNum)) return false;
					}
					break;
				case SpaceLimit.箱数:
					{
						return ValidateBoxOrTrayCount(param, locExtViewData.BoxCountLimit, locOnhands, tasks, PackageUnitType.箱);
					}
				case SpaceLimit.托数:
					{
						return ValidateBoxOrTrayCount(param, locExtViewData.TrayCountLimit, locOnhands, tasks, PackageUnitType.托);
					}
				case SpaceLimit.数量:
					{
						if (locExtViewData.AmountLimit == null)
						{
							return true;
						}
						// The quantity case adds raw piece counts without any unit conversion.
						decimal taskAmount = tasks.Sum(p => p.Qty);
						decimal onhandAmount = locOnhands.Sum(p => p.Qty);
						decimal amount = onhandAmount + param.Qty + taskAmount;
						if (amount > locExtViewData.AmountLimit) return false;
					}
					break;
				case SpaceLimit.库位尺寸:
					{
						return ValidateLocSize(locExtViewData, param);
					}
			}
			return true;
		}

		/// <summary>
		/// Converts quantities into box or pallet counts with the request's package rule, then
		/// compares the total with the limit. A null limit passes.
		/// </summary>
		private bool ValidateBoxOrTrayCount(Invertory.Strategy.OnShelvesParam param, int? limitQty, List<LocationOnhand> locOnhands, EntityList<TaskManagement> tasks, PackageUnitType unitType)
		{
			bool isFit = true;
			if (limitQty == null)
			{
				return isFit;
			}
			// 一托不允许不同物料
			// 需要查物料包装规则
			// 一托物料包装单位的数量
			if (param.ItemPackageRule != null && !param.ItemPackageRule.ItemPackageRuleDetailList.Any(t => t.PackageUnitType == unitType))
			{
				isFit = false;
				return isFit;
			}

			decimal oneTayItemQty = param.ItemPackageRule.ItemPackageRuleDetailList.FirstOrDefault(t => t.PackageUnitType == unitType).Qty;

			// Onhand and task counts are rounded up, the incoming count is not. Example: with 12
			// per unit, 30 onhand becomes ceil(2.5) = 3, 6 incoming adds 0.5, and the total of 3.5
			// fails a limit of 3 but passes 4.
			decimal onhandTrays = Math.Ceiling(locOnhands.Sum(p => p.Qty) / oneTayItemQty);
			decimal taskTrays = Math.Ceiling(tasks.Sum(p => p.Qty) / oneTayItemQty);

			decimal checkQty = onhandTrays + taskTrays + (param.Qty / oneTayItemQty);

			if (checkQty > limitQty)
			{
				isFit = false;
			}
			return isFit;
		}



		/// <summary>
		/// 验证存储属性限制
		/// </summary>
		/// <param name="locExtViewData"></param>
		/// <returns></returns>
		private bool ValidateLocStorageLimit(LocationExtViewData locExtViewData, StorageLimit storageLimit, Invertory.Strategy.OnShelvesParam param)
		{
			// Each StorageLimit value requires the matching location flag. RoHS instead requires
			// the item's grade to equal the location's grade. Values not listed pass.
			ItemExtViewData itemExtViewData = param.ItemExtViewData;
			switch (storageLimit)
			{
				//保税仓标识
				case StorageLimit.保税仓标识:
					if (!locExtViewData.IsBonded) return false;
					break;
				//专储物料
				case StorageLimit.专储物料:
					if (!locExtViewData.IsSpecialItem) return false;
					break;
				//单一SKU储存
				case StorageLimit.单一SKU储存:
					if (!locExtViewData.IsSingleSku) return false;
					break;
				//禁止混放控制
				case StorageLimit.禁止混放控制:
					if (!locExtViewData.IsBanMixed) return false;
					break;
				//湿敏等级
				case StorageLimit.仅限湿敏器件:
					if (!locExtViewData.IsHumSenGrade) return false;
					break;
				//RoHS环保等级
				case StorageLimit.RoHS环保等级:
					if (itemExtViewData.RoHsGradeValue != locExtViewData.RoHsGradeValue) return false;
					break;
				//静电敏等级
				case StorageLimit.仅限静电敏感物料:
					if (!locExtViewData.IsElecSenGrade) return false;
					break;
				case StorageLimit.批属性09混放控制:
					if (!locExtViewData.IsBanMixedBatch09) return false;
					break;

				case StorageLimit.批属性10混放控制:
					if (!locExtViewData.IsBanMixedBatch10) return false;
					break;
			}
			return true;
		}

		/// <summary>
		/// Compares one lot field between the deep-slot lot and the incoming lot. The LotType
		/// chooses the field, and unlisted types match.
		/// </summary>
		private bool ValidateAreaWcsLimit(LotType lotType, Lot targetLot, Lot sourcelot)
		{
			bool isMatch = true;
			switch (lotType)
			{
				case LotType.批次:
					isMatch = targetLot.Code == sourcelot.Code;
					break;
				case LotType.批属性1:
					// Attributes 1, 2, 3 and 12 compare nullable values: both null matches,
					// exactly one null does not, and otherwise the values must be equal.
					isMatch = targetLot.LotAtt01 == null && sourcelot.LotAtt01 == null ? true : targetLot.LotAtt01 != null && sourcelot.LotAtt01 != null ? targetLot.LotAtt01.Value == sourcelot.LotAtt01.Value : false;
					break;
				case LotType.批属性2:
					isMatch = targetLot.LotAtt02 == null && sourcelot.LotAtt02 == null ? true : targetLot.LotAtt02 != null && sourcelot.LotAtt02 != null ? targetLot.LotAtt02.Value == sourcelot.LotAtt02.Value : false;
					break;
				case LotType.批属性3:
					isMatch = targetLot.LotAtt03 == null && sourcelot.LotAtt03 == null ? true : targetLot.LotAtt03 != null && sourcelot.LotAtt03 != null ? targetLot.LotAtt03.Value == sourcelot.LotAtt03.Value : false;
					break;
				case LotType.批属性4:
					// Attributes 4 to 11 are compared directly with ==.
					isMatch = targetLot.LotAtt04 == sourcelot.LotAtt04;
					break;
				case LotType.批属性5:
					isMatch = targetLot.LotAtt05 == sourcelot.LotAtt05;
					break;
				case LotType.批属性6:
					isMatch = targetLot.LotAtt06 == sourcelot.LotAtt06;
					break;
				case LotType.批属性7:
					isMatch = targetLot.LotAtt07 == sourcelot.LotAtt07;
					break;
				case LotType.批属性8:
					isMatch = targetLot.LotAtt08 == sourcelot.LotAtt08;
					break;
				case LotType.批属性9:
					isMatch = targetLot.LotAtt09 == sourcelot.LotAtt09;
					break;
				case LotType.批属性10:
					isMatch = targetLot.LotAtt10 == sourcelot.LotAtt10;
					break;
				case LotType.批属性11:
					isMatch = targetLot.LotAtt11 == sourcelot.LotAtt11;
					break;
				case LotType.批属性12:
					isMatch = targetLot.LotAtt12 == null && sourcelot.LotAtt12 == null ? true : targetLot.LotAtt12 != null && sourcelot.LotAtt12 != null ? targetLot.LotAtt12.Value == sourcelot.LotAtt12.Value : false;
					break;
			}
			return isMatch;

		}

		/// <summary>
		/// 获取巷道号
		/// </summary>
		/// <param name="param"></param>
		/// <param name="key"></param>
		/// <returns></returns>
		private int GetNextRoutewayNumber(Invertory.Strategy.OnShelvesParam param, string key)
		{
			// Pops the head and pushes it to the tail, so the list cycles. With [1,2,3] the calls
			// return 1, 2, 3, 1 and so on. The Redis list is shared by every caller using the same
			// key.
			int routewayNumber = AppRuntime.Redis.LPop<int>(key);
			AppRuntime.Redis.RPush(key, routewayNumber);

			AddLog(param, $"均分巷道：{routewayNumber}");

			return routewayNumber;
		}

		/// <summary>
		/// 验证物料
		/// </summary>
		/// <param name="param"></param>
		/// <param name="itemId"></param>
		/// <param name="itemExtProp"></param>
		/// <returns></returns>
		private bool ValidateItemProperty(Invertory.Strategy.OnShelvesParam param, double? itemId, string itemExtProp)
		{
			bool isValid = true;
			// Both item id and extension property must be equal. A null item id from the stock
			// never equals the request's item id.
			if (param.Item.Id != itemId || param.ItemExtProp != itemExtProp)
			{
				isValid = false;
			}
			return isValid;
		}

		/// <summary>
		/// 验证其他属性
		/// </summary>
		/// <param name="param"></param>
		/// <param name="storerCode">货主编码</param>
		/// <param name="onhandState"></param>
		/// <returns></returns>
		private bool ValidateOtherProperty(Invertory.Strategy.OnShelvesParam param, string storerCode, string projectNo, string taskNo, OnhandState? onhandState)
		{
			// A request without a shipper is compared as "*", so stock stored with owner "*"
			// matches it. Project, task number and state must be equal, and null equals null.
			string shipperCode = param.Shipper == null ? "*" : param.Shipper.Code;
			bool isValid = true;

			if (shipperCode != storerCode || param.ProjectNo != projectNo || param.TaskNo != taskNo)
			{
				isValid = false;
			}
			//如果质检的的库存，不允许再次质检吗？比如此单上架到原库位，或者同库区巷道其他库位都不算混放
			if (param.OnhandState != onhandState)
			{
				isValid = false;
			}
			return isValid;
		}

		/// <summary>
		/// 验证禁止混放控制
		/// </summary>
		/// <param name="param"></param>
		/// <param name="lotOnhands"></param>
		/// <returns></returns>
		private bool ValidateBanMixedBatch(StorageLocation loc, EntityList<LotOnhand> lotOnhands, LocationExtViewData locExtViewData, Invertory.Strategy.OnShelvesParam param)
		{
			//批次属性09禁止混放控制
			if (locExtViewData.IsBanMixedBatch09)
			{
				// Distinct LotAtt09 values among the location's available lots: more than one
				// already breaks the rule, exactly one must equal the incoming lot's value, and
				// none passes.
				var lotAtt09Values = lotOnhands.GroupBy(p => p.Lot.LotAtt09).Select(p => p.Key).ToList();
				if (lotAtt09Values.Count > 1)
				{
					AddLog(param, loc.Code, "固有属性验证:禁止批属性09混放控制");
					return false;
				}
				if (lotAtt09Values.Count == 1)
				{
					if (param.FromLot.LotAtt09 != lotAtt09Values.FirstOrDefault())
					{
						AddLog(param, loc.Code, "固有属性验证:禁止批属性09混放控制");
						return false;
					}
				}
			}
			//批次属性10禁止混放控制
			if (locExtViewData.IsBanMixedBatch10)
			{
				var lotAtt10Values = lotOnhands.GroupBy(p => p.Lot.LotAtt10).Select(p => p.Key).ToList();
				if (lotAtt10Values.Count > 1)
				{
					AddLog(param, loc.Code, "固有属性验证:禁止批属性10混放混放控制");
					return false;
				}
				if (lotAtt10Values.Count == 1)
				{
					if (param.FromLot.LotAtt10 != lotAtt10Values.FirstOrDefault())
					{
						AddLog(param, loc.Code, "固有属性验证:禁止批属性10混放控制");
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// 验证固有属性
		/// </summary>
		/// <param name="param"></param>
		/// <returns></returns>
		private bool ValidateFixedAttribute(StorageLocation loc, LocationExtViewData locExtViewData, Invertory.Strategy.OnShelvesParam param)
		{
			// Checks that need only the location's ext data, not its stock. This is the only check
			// in ValidateASRSTargetLoc that runs before the route check.
			WarehouseController warController = AppRuntime.Service.Resolve<WarehouseController>();
			ItemExtViewData itemExtViewData = param.ItemExtViewData;

			// The location's humidity and temperature range must lie inside the item's range, and
			// a bound the item sets must also be set on the location. Example: an item at 10–30
			// accepts a location at 15–25 but rejects one at 5–25.
			if (itemExtViewData.StorageHumStart != null)
			{
				if (locExtViewData.HumidityLower == null)
				{
					AddLog(param, loc.Code, "固有属性验证:存储湿度下限控制");
					return false;
				}
				if (locExtViewData.HumidityLower < itemExtViewData.StorageHumStart)
				{
					AddLog(param, loc.Code, "固有属性验证:存储湿度下限控制");
					return false;
				}
			}
			if (itemExtViewData.StorageHumEnd != null)
			{
				if (locExtViewData.HumidityUpper == null)
				{
					AddLog(param, loc.Code, "固有属性验证:存储湿度上限控制");
					return false;
				}
				if (locExtViewData.HumidityUpper > itemExtViewData.StorageHumEnd)
				{
					AddLog(param, loc.Code, "固有属性验证:存储湿度上限控制");
					return false;
				}
			}
			if (itemExtViewData.StorageTempStart != null)
			{
				if (locExtViewData.TemperatureLower == null)
				{
					AddLog(param, loc.Code, "固有属性验证:存储温度下限控制");
					return false;
				}
				if (locExtViewData.TemperatureLower < itemExtViewData.StorageTempStart)
				{
					AddLog(param, loc.Code, "固有属性验证:存储温度下限控制");
					return false;
				}
			}
			if (itemExtViewData.StorageTempEnd != null)
			{
				if (locExtViewData.TemperatureUpper == null)
				{
					AddLog(param, loc.Code, "固有属性验证:存储温度上限控制");
					return false;
				}
				if (locExtViewData.TemperatureUpper > itemExtViewData.StorageTempEnd)
				{
					AddLog(param, loc.Code, "固有属性验证:存储温度上限控制");
					return false;
				}
			}
			// A special-item location accepts only items registered to it, tested by a count
			// greater than zero.
			if (locExtViewData.IsSpecialItem)
			{
				int itemCount = warController.GetStorageLocationItemList(loc.Id, param.Item.Id);
				if (itemCount <= 0)
				{
					AddLog(param, loc.Code, "固有属性验证:专储物料库位控制");
					return false;
				}
			}
			// A location without a RoHS grade accepts any item. A location with one requires the
			// same grade on the item.
			if (!locExtViewData.RoHsGradeValue.IsNullOrEmpty() && locExtViewData.RoHsGradeValue != itemExtViewData.RoHsGradeValue)
			{
				AddLog(param, loc.Code, "固有属性验证:RoHS控制");
				return false;
			}
			// Only a flagged location rejects an item that is not flagged. An unflagged location
			// accepts both kinds. The humidity-sensitive check below follows the same rule.
			if (locExtViewData.IsElecSenGrade != itemExtViewData.IsElecSenGrade &&
				locExtViewData.IsElecSenGrade)
			{
				AddLog(param, loc.Code, "固有属性验证:仅限静电敏感物料控制");
				return false;
			}
			if (locExtViewData.IsHumSenGrade != itemExtViewData.IsHumSenGrade &&
				locExtViewData.IsHumSenGrade)
			{
				AddLog(param, loc.Code, "固有属性验证:仅限湿敏器件控制");
				return false;
			}

			return true;
		}

		/// <summary>
		/// 验证固有属性 --库存+策略
		/// </summary>
		/// <param name="param"></param>
		/// <param name="lotOnhands"></param>
		/// <param name="locOnhands"></param>
		/// <returns></returns>
		private bool ValidateFixedAttribute(StorageLocation loc, EntityList<LotOnhand> lotOnhands, List<LocationOnhand> locOnhands, LocationExtViewData locExtViewData, Invertory.Strategy.OnShelvesParam param)
		{
			ItemExtViewData itemExtViewData = param.ItemExtViewData;
			// Runs the ext-data checks first, then the checks that need the location's current
			// stock.
			bool isValid = ValidateFixedAttribute(loc, locExtViewData, param);
			if (!isValid)
			{
				return false;
			}
			// 是否禁止混放
			if (locExtViewData.IsBanMixed)
			{
				// Under IsBanMixed the location may already hold stock of one owner at most, and
				// that owner must equal the incoming shipper code, or "*" when there is no
				// shipper. An empty location passes.
				var storerCodes = locOnhands.GroupBy(p => p.StorerCode).Select(p => p.Key).ToList();
				if (storerCodes.Count > 1)
				{
					AddLog(param, loc.Code, "固有属性验证:禁止混放货主控制");
					return false;
				}
				if (storerCodes.Count == 1)
				{
					//目标库位只存在1种货主的库存，入库货主与所在库位库存的货主一致
					string shipperCode = param.Shipper == null ? "*" : param.Shipper.Code;
					if (shipperCode != storerCodes.FirstOrDefault())
					{
						AddLog(param, loc.Code, "固有属性验证:禁止混放货主控制");
						return false;
					}
				}
			}
			//单一SKU储存
			if (locExtViewData.IsSingleSku)
			{
				var itemIds = locOnhands.GroupBy(p => p.ItemId).Select(p => p.Key).ToList();
				if (itemIds.Count > 1)
				{
					AddLog(param, loc.Code, "固有属性验证:单一SKU储存库位控制");
					return false;
				}
				if (itemIds.Count == 1)
				{
					if (param.Item.Id != itemIds.FirstOrDefault())
					{
						AddLog(param, loc.Code, "固有属性验证:单一SKU储存库位控制");
						return false;
					}
				}
			}

			//禁止混放批次控制
			isValid = ValidateBanMixedBatch(loc, lotOnhands, locExtViewData, param);
			if (!isValid)
			{
				return false;
			}

			//物料单独库位存放标记
			if (itemExtViewData.IsAloneDeposit != null && itemExtViewData.IsAloneDeposit.Value)
			{
				var itemIds = locOnhands.GroupBy(p => p.ItemId).Select(p => p.Key).ToList();
				if (itemIds.Count > 1)
				{
					AddLog(param, loc.Code, "固有属性验证:物料单独库位存放控制");
					return false;
				}
				if (itemIds.Count == 1)
				{
					if ((param.Item.Id != itemIds.FirstOrDefault()))
					{
						AddLog(param, loc.Code, "固有属性验证:物料单独库位存放控制");
						return false;
					}
				}
			}
			else
			{
				// Otherwise, when the location holds exactly one other item, that item's own
				// separate-storage flag is looked up, and if set it blocks the incoming item.
				// Locations that already hold two or more items are not checked here.
				var onHandItemIds = locOnhands.GroupBy(p => p.ItemId).Select(p => p.Key).ToList();
				if (onHandItemIds.Count == 1)
				{
					//需要查询对应物料的物料单独库存标记
					if (param.Item.Id != onHandItemIds.FirstOrDefault())
					{
						var itemExtController = AppRuntime.Service.Resolve<ItemExtController>();
						var onHandItemExt = itemExtController.GetItemStorage(onHandItemIds.FirstOrDefault());
						if (onHandItemExt != null && onHandItemExt.IsAloneDeposit != null && onHandItemExt.IsAloneDeposit.Value)
						{
							AddLog(param, loc.Code, "固有属性验证:物料单独库位存放控制");
							return false;
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// 验证作业限制
		/// </summary>
		/// <returns></returns>
		private bool ValidateOperationLimit(StorageLocation loc, OnShelvesRuleDetail dtl, LocationExtViewData locExtViewData, Invertory.Strategy.OnShelvesParam param)
		{
			// Each rule field that is set must equal the location's value. Empty rule fields place
			// no constraint.
			if (dtl.UpProcessType != null && dtl.UpProcessType.Value != locExtViewData.UpProcess)
			{
				AddLog(param, loc.Code, "目标库位操作限制:上架处理");
				return false;
			}
			if (dtl.PickProcessType != null && dtl.PickProcessType.Value != locExtViewData.PickProcess)
			{
				AddLog(param, loc.Code, "目标库位操作限制:拣货处理");
				return false;
			}
			if (!dtl.LocationType.IsNullOrEmpty() && dtl.LocationType != locExtViewData.Form)
			{
				AddLog(param, loc.Code, "目标库位操作限制:库位形式");
				return false;
			}
			return true;
		}

		/// <summary>
		/// 验证库位存储属性限制
		/// </summary>
		/// <returns></returns>
		private bool ValidateStorageLimit(StorageLocation loc, OnShelvesRuleDetail dtl, LocationExtViewData locExtViewData, Invertory.Strategy.OnShelvesParam param)
		{
			// Up to four storage conditions, checked in slot order, and the first failure rejects
			// the location.
			if (dtl.StorageLimit1 != null && !ValidateLocStorageLimit(locExtViewData, dtl.StorageLimit1.Value, param))
			{
				AddLog(param, loc.Code, "目标库位存储限制：条件1");
				return false;
			}
			if (dtl.StorageLimit2 != null && !ValidateLocStorageLimit(locExtViewData, dtl.StorageLimit2.Value, param))
			{
				AddLog(param, loc.Code, "目标库位存储限制：条件2");
				return false;
			}
			if (dtl.StorageLimit3 != null && !ValidateLocStorageLimit(locExtViewData, dtl.StorageLimit3.Value, param))
			{
				AddLog(param, loc.Code, "目标库位存储限制：条件3");
				return false;
			}
			if (dtl.StorageLimit4 != null && !ValidateLocStorageLimit(locExtViewData, dtl.StorageLimit4.Value, param))
			{
				AddLog(param, loc.Code, "目标库位存储限制：条件4");
				return false;
			}
			return true;
		}

		/// <summary>
		/// 验证库位库存限制
		/// </summary>
		/// <returns></returns>
		private bool ValidateOnhandLimit(StorageLocation loc, List<double> locIdList, OnShelvesRuleDetail dtl, List<LocationOnhand> locOnhands, Invertory.Strategy.OnShelvesParam param)
		{
			InvOnhandController invOnhandController = AppRuntime.Service.Resolve<InvOnhandController>();

			ItemController itemController = AppRuntime.Service.Resolve<ItemController>();

			if (dtl.MaxItemNum != null)
			{
				// Counts distinct items other than the incoming one at this location and adds 1
				// for the incoming item. Example: with a limit of 2, holding A and B gives 3 and
				// fails, while holding A plus the incoming item gives 2 and passes. A location
				// with no other items has no entry and passes.
				var locOhNum = locOnhands.Where(p => p.ItemId != param.Item.Id)
				    .Select(p => new
				    {
				        p.StorageLocationId,
				        p.ItemId
				    }).Distinct().GroupBy(p => (p.StorageLocationId))
				    .Select(p => new
				    {
				        p.Key,
				        Count = p.Count()
				    }).
				    ToDictionary(p => p.Key, p => p.Count);

				if (locOhNum.ContainsKey(loc.Id) && locOhNum[loc.Id] + 1 > dtl.MaxItemNum.Value)
				{
					AddLog(param, loc.Code, $"目标库位库存限制：最大混放品种数");
					return false;
				}
			}
			if (dtl.MaxLotNum != null)
			{
				//根据库位分组
				var lotOhNum = invOnhandController.GetLocLotOnhandCount((query) =>
					query.Where(p => p.LotId != param.FromLot.Id && locIdList.Contains(p.StorageLocationId) && p.AvailableQty > 0)
				);
				if (lotOhNum.ContainsKey(loc.Id) && lotOhNum[loc.Id] + 1 > dtl.MaxLotNum.Value)
				{
					AddLog(param, loc.Code, $"目标库位库存限制：最大混放批次数");
					return false;
				}
			}
			//库位为空
			if (dtl.LocationState != null)
			{
				// 为空 requires no stock at the location. 不为空 requires at least one onhand.
				int count = locOnhands.Count(p => p.StorageLocationId == loc.Id);
				if (count > 0 && dtl.LocationState.Value == LocationState.为空)
				{
					AddLog(param, loc.Code, "目标库位库存限制：空库位库存");
					return false;
				}
				if (count <= 0 && dtl.LocationState.Value == LocationState.不为空)
				{
					AddLog(param, loc.Code, "目标库位库存限制：非库位库存");
					return false;
				}
			}
			//占库位库区最大库位数
			if (dtl.MaxLocNum != null)
			{
				//库区具有的库存对象--同物料同库区
				EntityList<LocationOnhand> onhands = invOnhandController.GetLocOnhands((query) =>
				query.Where(p => p.ItemId == param.Item.Id && p.StorageAreaId == loc.AreaId
				&& p.StorageLocationId != loc.Id));
				//占库区库位数
				int locNum = onhands.GroupBy(p => p.StorageLocationId).Count();
				if (locNum + 1 > dtl.MaxLocNum.Value)
				{
					AddLog(param, loc.Code, "目标库位库存限制：占库区最大库位数");
					return false;
				}
			}
			//库位的库存类别
			if (dtl.ItemCategoryId != null)
			{
				var itemIds = locOnhands.Where(p => p.StorageLocationId == loc.Id).GroupBy(p => p.ItemId).Select(p => p.Key).ToList();

				// As in ValidateSourceParam, a positive category count rejects the location.
				int itemCateCount = itemController.ValidateItemCateCount(itemIds, dtl.ItemCategoryId.Value);
				if (itemCateCount > 0)
				{
					AddLog(param, loc.Code, "目标库位库存限制：库位的库存类别");
					return false;
				}
			}
			//具有的物料库存
			if (dtl.ExistsItemId != null)
			{
				int itemCount = locOnhands.Count(p => p.StorageLocationId == loc.Id && p.ItemId == dtl.ExistsItemId.Value);
				if (itemCount <= 0)
				{
					AddLog(param, loc.Code, "目标库位库存限制：具有的物料库存");
					return false;
				}
			}
			//同物料库存
			if (dtl.IsSameItemOnhand != null)
			{
				// True requires the incoming item to already be at the location. False forbids it.
				if (dtl.IsSameItemOnhand.Value)
				{
					if (!locOnhands.Any(p => p.ItemId == param.Item.Id))
					{
						AddLog(param, loc.Code, "目标库位库存限制：同物料库存");
						return false;
					}
				}
				else
				{
					if (locOnhands.Any(p => p.ItemId == param.Item.Id))
					{
						AddLog(param, loc.Code, "目标库位库存限制：同物料库存");
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// 验证库存批次属性库存
		/// </summary>
		/// <returns></returns>
		private bool ValidateLotAttLimit(StorageLocation loc, OnShelvesRuleDetail dtl, EntityList<LotOnhand> lotOnhands, Invertory.Strategy.OnShelvesParam param)
		{
			bool isValid = true;
			var lots = lotOnhands.Select(p => p.Lot).ToList();
			// Every lot is checked, and each failing lot is logged, but the else-if chain logs
			// only the first failing rule per lot. Any failure rejects the location, and no lots
			// means it passes.
			foreach (Lot lot in lots)
			{
				if (dtl.ToLotAtt01 != null && !CompareLotValue(dtl.ToLotAtt01.ToString(), dtl.ToLotAtt01Value, lot))
				{
					AddLog(param, loc.Code, $"目标库位库存批次属性限制：限制1");
					isValid = false;
				}
				else if (dtl.ToLotAtt02 != null && !CompareLotValue(dtl.ToLotAtt02.ToString(), dtl.ToLotAtt02Value, lot))
				{
					AddLog(param, loc.Code, $"目标库位库存批次属性限制：限制2");
					isValid = false;
				}
				else if (dtl.ToLotAtt03 != null && !CompareLotValue(dtl.ToLotAtt03.ToString(), dtl.ToLotAtt03Value, lot))
				{
					AddLog(param, loc.Code, $"目标库位库存批次属性限制：限制3");
					isValid = false;
				}
				else if (dtl.ToLotAtt04 != null && !CompareLotValue(dtl.ToLotAtt04.ToString(), dtl.ToLotAtt04Value, lot))
				{
					AddLog(param, loc.Code, $"目标库位库存批次属性限制：限制4");
					isValid = false;
				}
			}
			if (!isValid)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// 验证库位空间
		/// </summary>
		/// <returns></returns>
		private bool ValidateSpaceLimit(StorageLocation loc, OnShelvesRuleDetail dtl, List<LocationOnhand> locOnhands, LocationExtViewData locnExtViewData, Invertory.Strategy.OnShelvesParam param)
		{
			//空间限制
			if (dtl.SpaceLimit1 != null || dtl.SpaceLimit2 != null || dtl.SpaceLimit3 != null || dtl.SpaceLimit4 != null)
			{
				//查询库位对应的任务数量
				TaskController taskController = AppRuntime.Service.Resolve<TaskController>();
				EagerLoadOptions options = new EagerLoadOptions();
				// Item is eager-loaded because the weight and volume sums read p.Item.Id.
				options.LoadWith(TaskManagement.ItemProperty);
				EntityList<TaskManagement> tasks = taskController.GetTasks((query) =>
				{
					// Only open tasks (not 完成 or 关闭) of the 入库, 移位入库 and 盘点 types suggested to
					// this location count as space already taken.
					query.Where(p => p.SuggestToLocId == loc.Id);
					query.Where(p => p.State != TaskState.完成 && p.State != TaskState.关闭);
					query.Where(p => p.OperationType == TaskOperationType.入库 || p.OperationType == TaskOperationType.移位入库 || p.OperationType == TaskOperationType.盘点);
				}
				, options);

				if (dtl.SpaceLimit1 != null && !ValidateLocSpaceLimit(dtl.SpaceLimit1.Value, locOnhands, tasks, locnExtViewData, param))
				{
					AddLog(param, loc.Code, "目标库位空间限制：条件1");
					return false;
				}
				if (dtl.SpaceLimit2 != null && !ValidateLocSpaceLimit(dtl.SpaceLimit2.Value, locOnhands, tasks, locnExtViewData, param))
				{
					AddLog(param, loc.Code, "目标库位空间限制：条件2");
					return false;
				}
				if (dtl.SpaceLimit3 != null && !ValidateLocSpaceLimit(dtl.SpaceLimit3.Value, locOnhands, tasks, locnExtViewData, param))
				{
					AddLog(param, loc.Code, "目标库位空间限制：条件3");
					return false;
				}
				if (dtl.SpaceLimit4 != null && !ValidateLocSpaceLimit(dtl.SpaceLimit4.Value, locOnhands, tasks, locnExtViewData, param))
				{
					AddLog(param, loc.Code, "目标库位空间限制：条件4");
					return false;
				}
			}
			return true;
		}


		/// <summary>
		/// 比较批属性
		/// </summary>
		/// <param name="lotName"></param>
		/// <param name="lotValue"></param>
		/// <param name="lot"></param>
		/// <returns></returns>
		private bool CompareLotValue(string lotName, string lotValue, Lot lot)
		{
			// A null lot passes. Otherwise the named property is read by reflection, turned into a
			// string and compared with the configured value. A null property value fails, because
			// Equals with null is false.
			if (lot != null)
			{
				var lotProperty = lot.GetType().GetProperty(lotName);
				string value = lotProperty.GetValue(lot, null)?.ToString();
				//存在对应批属性
				if (!lotValue.Equals(value))
					return false;
			}
			return true;
		}

	}
}
