/*
 * Completes a check-back instruct once a counted pallet reaches a storage location.
 * FinishToLocInstruct reads the first task: if its suggested source and destination locations
 * match, the pallet is back in its original place; otherwise the move is a tidy move, checked
 * first against the expected location. Both paths mark every given task finished at the actual
 * location, unlock that location and a neighbouring-depth location, then call
 * FrozenAbnormalCountLoc. That step stores the return location on the count details and freezes
 * the location if a finished count task shows a quantity difference.
 */
using CYVIVO.Inventory.Task;
using CYVIVO.WMS.INV.Count;
using CYVIVO.Warehouses;
using CYVIVO.Domain.Validation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.WCS.ProcessInstructs.FinishInstructs
{
	public class FinishCheckBack : FinihsInstructStrategy
	{
		/// <summary>
		/// FinishInstructContext finds this class by the name "Finish" plus the enum value's name,
		/// so the class name and this value must stay in step.
		/// </summary>
		protected override OperationType OperationType { get; set; } = OperationType.CheckBack;

		public FinishCheckBack(double warehouseId, string lpn, string actualDestAddr)
			: base(warehouseId, lpn, actualDestAddr)
		{
		}

		/// <summary>
		/// Looks up finished Check tasks, not check-back tasks, for the pallet, limited to billNos;
		/// an empty list matches every finished count task of the pallet.
		/// </summary>
		private void FrozenAbnormalCountLoc(string lpn, List<string> billNos, double frozenLocId, string backLibraryLocCode)
		{
			var taskController = AppRuntime.Service.Resolve<TaskController>();
			var locationController = AppRuntime.Service.Resolve<WarehouseController>();
			var stockCountController = AppRuntime.Service.Resolve<StockCountController>();

			//从任务获取盘点明细数据
			var tasks = taskController.GetTasks(query =>
			{
				if (billNos.Any())
				{
					query.Where(p => p.SuggestFromLpn == lpn && billNos.Contains(p.BillNo));
				}
				else
				{
					query.Where(p => p.SuggestFromLpn == lpn);
				}
				query.Where(p => p.OperationType == OperationType.Check && p.State == TaskState.Finish);
			});
			// Several tasks can share one count detail, so the ids are de-duplicated before the
			// update.
			var countDtlIds = tasks.Select(p => p.BillDtlId).Distinct().ToList();

			//更新盘点明细的回库库位
			stockCountController.UpdateStockCountDtls(query =>
			{
				query.Set(p => p.BackLibraryLoc, backLibraryLocCode);
				query.Where(p => countDtlIds.Contains(p.Id));
			});

			//如果盘点明细存在异常,则冻结盘点库位
			if (tasks.Any(p => p.Qty != p.ActualQty))
			{
				// Any task whose Qty differs from ActualQty, for example 10 expected and 8
				// counted, freezes the location with a stock-check reason and sets its frozen
				// flag.
				locationController.BatchInsertLocFrozenReason(new List<double> { frozenLocId }, FrozenReason.StockCheck, "盘点异常".L10N());
				locationController.UpdateLocIsFrozen(frozenLocId);
			}
		}

		private void LocTidyLpnTask(string lpn, List<TaskManagement> tasks, StorageLocation actualLoc)
		{
			//任务为空，则抛出异常
			if (!tasks.Any())
			{
				throw new ValidationException("垛号[{0}]盘点回库时，查询不到对应任务".L10nFormat(lpn));
			}
			// The list is known to be non-empty here, and only this first task is passed to the
			// location check.
			var task = tasks.FirstOrDefault();
			//判断当前垛码应该移到的库位和实际回库库位是否一致，不一致则报异常库位
			var processCommonController = AppRuntime.Service.Resolve<ProcessCommonController>();
			processCommonController.CheckTransactionLoc(task.FromWarehouseId.Value, lpn, actualLoc,task);
			
			//同一个盘点单的任务一起完成
			//更新任务信息
			var taskController = AppRuntime.Service.Resolve<TaskController>();
			var taskIds = tasks.Select(p => p.Id).Distinct().ToList();
			taskController.UpdateTasks(query =>
			{
				query.Set(p => p.State, TaskState.Finish);
				query.Set(p => p.ActualToLocId, actualLoc.Id);
				query.Set(p => p.ActualToLpn, lpn);
				query.Set(p => p.EndDate, DateTime.Now);
				query.Where(p => taskIds.Contains(p.Id));
			});
			
			//解锁库位和巷道
			var warehouseController = AppRuntime.Service.Resolve<WarehouseController>();
			//解锁库位
			warehouseController.UpdateLocationLock(actualLoc.Id, false);
			//判断是否整体上架,整体上架则解锁巷道
			if (actualLoc.Depth == 0)
			{
				// At depth 0, the location at Depth + 1 with the same routeway, row, layer and
				// column is fully unlocked too.
				warehouseController.UpdateLocationLock(actualLoc.RoutewayId, actualLoc.RowNo, actualLoc.LayerNo,
					actualLoc.ColumnNo,
					actualLoc.Depth + 1, isLock: false);
			}
			var billNos = tasks.Select(p => p.BillNo).Distinct().ToList();
			//异常盘点冻结库位
			FrozenAbnormalCountLoc(lpn, billNos, actualLoc.Id, actualLoc.Code);
		}

		private void OriginalLocLpnTask(string lpn, List<TaskManagement> tasks, StorageLocation actualLoc)
		{
			var taskController = AppRuntime.Service.Resolve<TaskController>();
			var warehouseController = AppRuntime.Service.Resolve<WarehouseController>();
			var stockCountController = AppRuntime.Service.Resolve<StockCountController>();

			//更新任务信息
			var taskIds = tasks.Select(p => p.Id).ToList();
			var taskNos = tasks.Select(p => p.No).ToList();
			var billNos = tasks.Select(p => p.BillNo).Distinct().ToList();
			var billIds = tasks.Select(p => p.BillId).Distinct().ToList();
			// All tasks must belong to one count bill; two distinct BillIds throw, and the message
			// lists the bill numbers.
			if (billIds.Count > 1)
			{
				throw new ValidationException("垛号[{0}]存在多个盘点单[{1}]中".L10nFormat(lpn, string.Join(",", billNos)));
			}
			var stockCounts = stockCountController.GetStockCounts(billIds);
			if (!stockCounts.Any())
			{
				throw new ValidationException("任务[{0}]的单据号不存在盘点单中".L10nFormat(string.Join(",", taskNos)));
			}
			taskController.UpdateTasks(query =>
			{
				query.Set(p => p.State, TaskState.Finish);
				query.Set(p => p.ActualToLocId, actualLoc.Id);
				query.Set(p => p.ActualToLpn, lpn);
				query.Set(p => p.EndDate, DateTime.Now);
				query.Where(p => taskIds.Contains(p.Id));
			});

			//解锁库位和巷道
			//解锁库位
			warehouseController.UpdateLocationLock(actualLoc.Id, false, isLockPick: false);
			//判断是否整体上架,整体上架则解锁巷道
			if (actualLoc.Depth > 0 || actualLoc.IsMaxDepth)
			{
				// When Depth is above 0 or the location is the max-depth one, only the put lock on
				// Depth - 1 is cleared; otherwise Depth + 1 is fully unlocked.
				warehouseController.UpdateLocationLock(actualLoc.RoutewayId, actualLoc.RowNo, actualLoc.LayerNo,
					actualLoc.ColumnNo, actualLoc.Depth - 1, isLockPut: false);
			}
			else
			{
				warehouseController.UpdateLocationLock(actualLoc.RoutewayId, actualLoc.RowNo, actualLoc.LayerNo,
					actualLoc.ColumnNo,
					actualLoc.Depth + 1, isLock: false);
			}

			//异常盘点冻结库位
			FrozenAbnormalCountLoc(lpn, billNos, actualLoc.Id, actualLoc.Code);
		}

		protected override void FinishToLocInstruct(string lpn, List<TaskManagement> tasks, StorageLocation actualLoc)
		{
			//判断源库位和实际回库库位是否一致
			var task = tasks.FirstOrDefault();
			var suggestFromLocId = task.SuggestFromLocId;
			var suggestToLocId = task.SuggestToLocId;

			// The first task alone decides the path for the whole list.
			if (suggestFromLocId == suggestToLocId) //回原始库位
			{
				OriginalLocLpnTask(lpn, tasks, actualLoc);
			}
			else
			{
				//整理行为,任务重新创建
				LocTidyLpnTask(lpn, tasks, actualLoc);
			}
		}

		/// <summary>
		/// Destinations that are not storage locations need no work for a check-back.
		/// </summary>
		protected override void FinishToOtherInstruct(string lpn, List<TaskManagement> tasks, string actualDestAddr)
		{
		}
	}
}
