/*
 * Manually assigns packages to an InventoryAllocate bill and cancels such assignments.
 * ManualAssignAllocate gets the stock view of the chosen packages and narrows lot/LPN on-hand rows
 * with GetAssignOnhands. It then validates and assigns through ManualAssign, and in one WMS
 * transaction closes tasks, posts stock transactions, saves the bill and records the package
 * assignments. ValidateManualCancel checks the packages to be cancelled against stock, their
 * assignment state and the bill's assigned quantities. ManualCancelAssign then releases quantity
 * from the bill's detail lines and only fills the caller's lists, without saving anything itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Data;
using CYVIVO.Domain.Validation;
using CYVIVO.Data.Transaction;
using System.Transactions;
using CYVIVO.Services;
using System.IO;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Items;
using CYVIVO.Packages;
using CYVIVO.WMS.Warehouses;
using CYVIVO.WorkFlow;
using CYVIVO.WMS.WorkFlow;
using CYVIVO.LES;
using CYVIVO.Inventory.Onhands;
using CYVIVO.WMS.Common;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.WMS.Common.Datas;
using CYVIVO.Warehouses;
using CYVIVO.Resources.Employees;

// 分配
namespace CYVIVO.WMS.INV.Allocate
{
	public partial class InventoryAllocateController : DomainController
	{
		#region 手工分配

		/// <summary>
		/// 包装明细取得可用库存
		/// </summary>
		/// <param name="bill"></param>
		/// <param name="assignDtlIds"></param>
		/// <param name="pkgOnhands"></param>
		/// <returns></returns>
		private EntityList<LotLpnOnhand> GetAssignOnhands(InventoryAllocate bill, List<double> assignDtlIds, List<PackingOnhandView> pkgOnhands)
		{
			var invOnhand = Service.Resolve<InvOnhandController>();
			EntityList<LotLpnOnhand> lpnOnhands;
			// When requirement ids are given, the query filters come from those requirement lines;
			// otherwise they come from the packages' own stock rows.
			if (assignDtlIds.Any())
			{
				// Ids not found on the bill are ignored; if none match, every filter list below is
				// empty.
				var assignDtls = bill.RequirementList.Where(p => assignDtlIds.Contains(p.Id)).ToList();
				//sku独立出来与其它属性做笛卡尔积能节省sql执行的时间
				var itemIds = assignDtls.Select(p => p.ItemId).Distinct().ToList();
				// Storage area, appointed location and lot ids are kept only when greater than
				// zero and are cast to double for the query.
				var storageLocationIds = assignDtls.Where(p => p.StorageAreaId > 0)
				                               .Select(p => (double) p.StorageAreaId.Value).Distinct().ToList();
				var locationIds = assignDtls.Where(p => p.AppointLocationId > 0)
				                            .Select(p => (double) p.AppointLocationId.Value).Distinct().ToList();
				var lotIds = assignDtls.Where(p => p.LotId > 0).Select(p => (double) p.LotId.Value).Distinct().ToList();
				// Blank project and task numbers become "*", so a requirement without them still
				// adds a value to the filter instead of being dropped.
				var projectNos = assignDtls.Select(p => p.Project.IsNullOrEmpty() ? "*" : p.Project).Distinct().ToList();
				var taskNos = assignDtls.Select(p => p.AppointTaskNo.IsNullOrEmpty()
					                      ? "*"
					                      : p.AppointTaskNo).Distinct().ToList();
				var extPropValues = assignDtls.Where(p => !p.ItemExtProp.IsNullOrEmpty()).Select(p => p.ItemExtProp)
				                              .Distinct().ToList();
				var lpns = assignDtls.Where(p => p.AppointLpn.IsNotEmpty()).Select(p => p.AppointLpn).Distinct().ToList();
				// The list holds only the bill's ShipperCode.
				var statuses = new List<string>() {bill.ShipperCode};

				// Storage area ids go in the fourth slot and appointed location ids in the fifth;
				// no lot codes are given, so the last argument is null.
				lpnOnhands = invOnhand.GetLotLpnOnhands(bill.SourceWHId, itemIds, statuses, storageLocationIds, locationIds, lpns, lotIds,
					projectNos, taskNos, extPropValues, null);
			}
			else
			{
				// Every value is taken as it is on the package rows, with no "*" substitution and
				// no filtering except for blank extended properties.
				var skuIds = pkgOnhands.Select(p => p.ItemId).Distinct().ToList();
				var storageLocationIds = pkgOnhands.Select(p => p.StorageLocationId).Distinct().ToList();
				var lots = pkgOnhands.Select(p => p.Lot).Distinct().ToList();
				var prjs = pkgOnhands.Select(p => p.ProjectNo).Distinct().ToList();
				var taskNos = pkgOnhands.Select(p => p.TaskNo).Distinct().ToList();
				var extPropValues = pkgOnhands.Where(p => !p.ItemExtProp.IsNullOrEmpty()).Select(p => p.ItemExtProp).Distinct()
				                              .ToList();
				var lpns = pkgOnhands.Select(p => p.Lpn).Distinct().ToList();
				var statuses = new List<string>() {bill.ShipperCode};

				// No storage-area or lot-id filter is used; the packages' storage locations take
				// the slot used by appointed locations above, and lot codes go last.
				lpnOnhands = invOnhand.GetLotLpnOnhands(bill.SourceWHId, skuIds, statuses, new List<double>(), storageLocationIds,
					lpns, new List<double>(), prjs, taskNos, extPropValues, lots);
			}
			return lpnOnhands;
		}

		/// <summary>
		/// 订单分配
		/// </summary>
		/// <param name="bill"></param>
		/// <param name="assignDtlIds"></param>
		/// <param name="assignPkgNos"></param>
		/// <returns></returns>
		public virtual InventoryAllocate ManualAssignAllocate(InventoryAllocate bill, List<double> assignDtlIds, List<string> assignPkgNos)
		{
			var pkgHelpC = Service.Resolve<PackingLabelExController>();
			var assignC = Service.Resolve<PackingLabelAssignController>();
			var state = Service.Resolve<TaskController>();
			var invTransC = Service.Resolve<InvTransactionController>();

			// An empty package selection is rejected before any lookup is made.
			if (!assignPkgNos.Any())
				throw new ValidationException("选择分配包装号不能为空".L10N());

			var pkgOnhands = pkgHelpC.GetPackingOnhandView(assignPkgNos);
			// pkgOnhands is used both to pick the on-hand filters and, later, for validation and
			// assignment.
			var lpnOnhands = GetAssignOnhands(bill, assignDtlIds, pkgOnhands);
			List<double> delTasks = new List<double>();
			//状态校验
			ValidateManualAssign(assignPkgNos, pkgOnhands, lpnOnhands);
			// ManualAssign runs outside the transaction and fills this list and delTasks; the list
			// then gets more entries inside the transaction before it is posted.
			List<InvCollectData> invCollectDataList = new List<InvCollectData>();
			//执行分配
			ManualAssign(bill, assignDtlIds, assignPkgNos, pkgOnhands, lpnOnhands, invCollectDataList, delTasks);

			// The staging location of the target warehouse is read once, and its Code becomes the
			// target location of every package assignment.
			var stageLoc = Service.Resolve<WarehouseController>().GetStageStorageLocation(bill.TargetWHId);
			using(var st = DbAccesserFactory.TransactionScope("WMS")) 
			{
				// Tasks are closed only when ManualAssign collected any task ids.
				if (delTasks.Any())
				{
					//删除任务池储位相关的任务
					state.CloseTask(bill.OrderType, delTasks);
				}
				if (bill.InventoryAllocateDetailList.Count > 0)
				{
					var assignList = new List<InventoryAllocateDetail>();
					// For a demand allocation only lines still in Create are posted; otherwise
					// UnAssign and Released lines are posted too.
					if (bill.IsDemandAllocate == true)
						assignList = bill.InventoryAllocateDetailList
						                 .Where(p => p.AllocateState == AllocateState.Create).ToList();
					else
						assignList = bill.InventoryAllocateDetailList.Where(p => p.AllocateState == AllocateState.Create || p.AllocateState == AllocateState.UnAssign
						                                         || p.AllocateState == AllocateState.Released).ToList();
					// The current user's employee code is stamped on every record added below.
					var employeeCode = Service.Resolve<EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
					assignList.ForEach(p =>
					{
						// Each selected line becomes an INSERT record in the same list that
						// ManualAssign filled.
						invCollectDataList.Add(AddAllotInvCollectData(bill, p, (int)BaseTransactionDataState.INSERT,employeeCode));
						if (p.AllocateState == AllocateState.ArchAssign || p.AllocateState == AllocateState.ArchPartAssign ||
						    p.AllocateState == AllocateState.IArchAssign || p.AllocateState == AllocateState.IArchPartAssign)
						{
							p.AllocateState = p.AllocateState == AllocateState.ArchAssign
								||p.AllocateState == AllocateState.IArchAssign ? AllocateState.Assign : AllocateState.PartAssign;
						}
					});
				}
				if (bill.RequirementList.Count > 0)
				{
					// Only requirements whose allotted quantity equals the required quantity
					// become Assign; partly allotted ones keep their state.
					bill.RequirementList.Where(p => p.RequireQty == p.AllottedQty).ForEach(p =>
					{
						p.AllocateState =AllocateState.Assign;
					});
				}
				// The bill state is recomputed after the line states above have been set.
				bill.AllocateState = UpdateInvAllocateState(bill);
				
				// All collected records are posted together before the bill is saved.
				invTransC.AllotInvTransaction(invCollectDataList);
				RepositoryFactory.Save(bill);
				var datas = new List<PackAssignData>();
				// Each selected package number gets one assignment record, whether or not
				// ManualAssign changed anything for it.
				assignPkgNos.ForEach(p =>
				{
					datas.Add(new PackAssignData()
					{
						PackageNo = p,
						TargetStorageLocation = stageLoc.Code
					});
				});
				assignC.CreatePackingAssign(datas, TransType.PackingAssign);
				// Complete is the last step, so it is reached only after the task closing,
				// posting, saving and assignment creation have all succeeded.
				st.Complete();
			}
			return bill;
		}
	
		#endregion

		#region 取消分配

		/// <summary>
		/// Throws a ValidationException at the first failed rule; it changes neither the bill nor
		/// the packages.
		/// </summary>
		public virtual void ValidateManualCancel(InventoryAllocate bill,List<string> cancelPkgNos, List<PackingOnhandView> pkgOnhands)
		{
			var assignC = Service.Resolve<PackingLabelAssignController>();
			// The stock and assignment-state checks run only when stock rows were found; with no
			// rows, only the final detail-line check can fail.
			if (pkgOnhands.Any())
			{
				if (cancelPkgNos.Any(p => !pkgOnhands.Select(t => t.PackageNo).Contains(p)))
				{
					var excpPkgnos = cancelPkgNos.Where(p => !pkgOnhands.Select(t => t.PackageNo).Contains(p)).ToList();
					throw new ValidationException("包装[{0}]不存在库存中".FormatArgs(string.Join(",", excpPkgnos)));
				}
				// A package with no assignment record does not fail this check; only records whose
				// state is not Assign do.
				var pkgAssigns=assignC.GetPackingLabelAssigns(cancelPkgNos);
				if(pkgAssigns.Any(p => cancelPkgNos.Contains(p.PackageNo) && p.PackageState != PackageState.Assign))
				{
					var excpPkgnos = pkgAssigns.Where(p => cancelPkgNos.Contains(p.PackageNo)&& p.PackageState !=  PackageState.Assign).Select(p => p.PackageNo).Distinct().ToList();
					throw new ValidationException("包装[{0}]不是预分配，无法取消".L10nFormat(string.Join(",", excpPkgnos)));
				}
			}
			// Stock rows of the cancelled packages are summed per stock key and negated, so a
			// group holding 5 and 3 units gets Qty -8.
			var pkgQtys = pkgOnhands.Where(p => cancelPkgNos.Contains(p.PackageNo)).GroupBy(p =>
										 new
										 {

											 p.WarehouseId,
											 p.StorageLocationId,
											 p.ItemId,
											 p.Lot,
											 p.Lpn,
											 p.ItemExtPropName,
											 p.StorerCode,
											 p.ProjectNo,
											 p.TaskNo,
											 p.OnhandState
										 }).Select(p => new
										 {
											 p.Key.WarehouseId,
											 p.Key.StorageLocationId,
											 p.Key.ItemId,
											 p.Key.Lot,
											 p.Key.Lpn,
											 p.Key.ItemExtPropName,
											 p.Key.StorerCode,
											 p.Key.ProjectNo,
											 p.Key.TaskNo,
											 p.Key.OnhandState,
											 Qty = p.Sum(t => t.Qty) * -1
										 }).ToList();
			pkgQtys.ForEach(p =>
			{
				// A detail line matches when every key field is equal; a null project, shipper or
				// task on the line also matches a group whose value is "*".
				var requireList = bill.InventoryAllocateDetailList.Where(q => p.WarehouseId == q.SourceWhId
																										  && p.Lot == q.LotCode
																										  && p.Lpn == q.Lpn
																										  && (p.ProjectNo == q.Project || q.Project == null && p.ProjectNo == "*")
																										  && (p.StorerCode == q.ShipperCode || q.ShipperCode == null && (p.StorerCode == "*"))
																										  && (p.TaskNo == q.TaskNo || q.TaskNo == null && p.TaskNo == "*")
																										  && p.ItemId == q.ItemId
																										  && p.StorageLocationId == q.FromStorageLocationId
																										  && p.ItemExtPropName ==q.ItemExtPropName).ToList();
				// With Qty -8 and matching lines assigned 4 and 3, 8 is more than 7 and the cancel
				// is rejected.
				if (Math.Abs(p.Qty) > requireList.Sum(a => a.AssignQty))
					throw new ValidationException("取消预分配包装汇总值[{0}]大于订单分配明细的分配数汇总值[{1}]".L10nFormat(p.Qty,requireList.Sum(a => a.AssignQty)));
			});

			// This check runs after the quantity loop, so it is reached only when that loop did
			// not already throw.
			if (!bill.InventoryAllocateDetailList.Any() && cancelPkgNos.Any())
				throw new ValidationException("没有可取消分配的分配明细".L10N());
		}

		/// <summary>
		/// 取消分配
		/// </summary>
		/// <param name="bill"></param>
		/// <param name="assignDtlIds"></param>
		/// <param name="cancelPkgNos"></param>
		/// <param name="pkgOnhands"></param>
		/// <param name="invCollectDataList"></param>
		/// <returns></returns>
		public virtual void ManualCancelAssign(InventoryAllocate bill, List<double> assignDtlIds, List<string> cancelPkgNos,
		                                       List<PackingOnhandView> pkgOnhands, List<InvCollectData> invCollectDataList, List<double> updateSoAssignIds)
		{
			// The bill's detail lines and requirements are changed in place; collect records,
			// touched line ids and under-allotted requirement ids are appended to the caller's
			// lists.
			var assignDtls = bill.RequirementList;
			//针对同一包装可能分配在多个需求单上，一条条处理
			var assignList = bill.InventoryAllocateDetailList;
			// All rows in pkgOnhands are grouped, not only those listed in cancelPkgNos; sorting
			// by the negated sum handles the largest group first.
			var pkgQtys = pkgOnhands.GroupBy(p => new
										 {
											 p.WarehouseId,
											 p.StorageLocationId,
											 p.ItemId,
											 p.Lot,
											 p.Lpn,
											 p.ItemExtPropName,
											 p.StorerCode,
											 p.ProjectNo,
											 p.TaskNo,
											 p.OnhandState,
										 }).Select(p => new
										 {
											 p.Key.WarehouseId,
											 p.Key.StorageLocationId,
											 p.Key.ItemId,
											 p.Key.Lot,
											 p.Key.Lpn,
											 p.Key.ItemExtPropName,
											 p.Key.StorerCode,
											 p.Key.ProjectNo,
											 p.Key.TaskNo,
											 p.Key.OnhandState,
											 Qty = p.Sum(t => t.Qty * -1)
										 }).OrderBy(o => o.Qty).ToList();
			var employeeCode = Service.Resolve<EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
			// Only groups with positive stock are released.
			pkgQtys.Where(p => p.Qty < 0).ForEach(p =>
			{
				// Lines with the smallest assigned quantity are released first.
				var assigns = assignList.Where(o => p.WarehouseId == o.SourceWhId
												 && p.Lot == o.LotCode
												 && p.Lpn == o.Lpn
												 && ( p.ProjectNo == o.Project || o.Project == null && p.ProjectNo == "*")
												 && (p.StorerCode == o.ShipperCode || o.ShipperCode == null && (p.StorerCode == "*"))
												 && (p.TaskNo == o.TaskNo || o.TaskNo == null && p.TaskNo == "*")
												 && p.ItemId == o.ItemId
												 && p.StorageLocationId == o.FromStorageLocationId
												 && p.ItemExtPropName ==o.ItemExtPropName).OrderBy(o => o.AssignQty).ToList();
				// Example: relQty 8 against lines of 3 and 6 empties the first line (record -3, 5
				// left) and takes 5 from the second, leaving it 1, then stops.
				var relQty = Math.Abs(p.Qty);
				foreach (var t in assigns)
				{
					var requireDtl = assignDtls.FirstOrDefault(d => d.Id == t.RequirementId);
					var invCollectData = AddAllotInvCollectData(bill, t, (int) BaseTransactionDataState.INSERT,
						employeeCode);
					// Each record is built from the line and turned into a CancelAssign record
					// with a negative quantity.
					invCollectData.baseTransactionData.TransactionType = TransactionType.CancelAssign;
					if (relQty <= t.AssignQty)
					{
						t.AssignQty -= relQty;
						invCollectData.stockTrans.Qty = -relQty;
						if (requireDtl != null) requireDtl.AllottedQty -= relQty;
						// The line goes back to Create even when part of its quantity is still
						// assigned.
						t.AllocateState = AllocateState.Create;
						relQty = 0;
					}
					else
					{
						// Whatever is left after the last matching line is not carried over to
						// other groups.
						relQty = relQty - t.AssignQty;
						invCollectData.stockTrans.Qty = -t.AssignQty;
						if (requireDtl != null) requireDtl.AllottedQty -= t.AssignQty;
						t.AllocateState = AllocateState.Create;
						t.AssignQty = 0;
					}

					// Lines that had nothing left to release produce no record but are still added
					// to updateSoAssignIds.
					if (invCollectData.stockTrans.Qty != 0)
						invCollectDataList.Add(invCollectData);
					updateSoAssignIds.Add(t.Id);
					// A requirement that is now under-allotted is added to assignDtlIds once, even
					// if several lines point to it.
					if (requireDtl != null &&requireDtl.AllottedQty < requireDtl.RequireQty)
					if (!assignDtlIds.Any(a => a == requireDtl.Id)) assignDtlIds.Add(requireDtl.Id);
					if (relQty == 0) break;
				}
			});
		}
		#endregion
	}
}
