/*
 * Applies inventory changes reported from production to warehouse on-hand stock, working on
 * labelled serial numbers and on lot quantities. The entry points can receive serials into a
 * storage location, issue them out, move them between locations, or deduct lot stock. Each one
 * checks the locations, labels and lots it is given. It then groups the serial records by item,
 * extension property, LPN, on-hand state, project, task, storer and lot, and turns each group into
 * an InvCollectData entry. All entries go to InvTransactionController.InvTransaction in one call,
 * and the serial state and label records are updated to match. PDA lookups for FIFO lots and
 * lot/LPN on-hand, and creation of one-quantity label rows per serial, are also exposed here.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Core.Enums;
using CYVIVO.Items;
using CYVIVO.Warehouses;
using CYVIVO.Common;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Common;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.WMS.Inventory;

namespace CYVIVO.WMS
{
	/// <summary>
	/// Holds no fields; every collaborator is resolved from AppRuntime.Service inside each call.
	/// </summary>
	public class IInvOnhandController:ILotLpnOnhand
	{
		#region  库存盘点登记标签
		/// <summary>
		/// OpType 1 and 3 receive the labels into their location, and 0 and 2 issue them out. Type
		/// 1 first overwrites the label quantities and type 2 first deducts from them. All
		/// locations share one transaction, so a validation failure on any location undoes the work
		/// already done for earlier ones.
		/// </summary>
		public void MesUpdateOnhand(MesUpdateOnhandData mesUpdateOnhandData)
		{
			using (SingleTransactionScope trans = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
			{
				if (mesUpdateOnhandData.OpType < 0 || mesUpdateOnhandData.OpType > 3)
				{
					throw new ValidationException("操作类型有误".L10N());
				}

				// Every label must carry a location, because the next line reads
				// StorageLocationId.Value.
				if (mesUpdateOnhandData.LabelDatas.Any(f => !f.StorageLocationId.HasValue)) throw new ValidationException("标签库位不能为空".L10N());

				List<double> locIds = mesUpdateOnhandData.LabelDatas.Select(f => f.StorageLocationId.Value).Distinct().ToList();
				var locs =AppRuntime.Service.Resolve<WarehouseController>().GetStorageLocations(locIds);
				// The ids are distinct, so a shortfall means at least one id has no location; for
				// example, ids {5, 7} returning one location throws.
				if (locs.Count != locIds.Count) throw new ValidationException("库位不存在".L10N());

				List<string> labelNos = mesUpdateOnhandData.LabelDatas.Select(f => f.LabelNo).ToList();
				// An empty LabelDatas passes the location count check (0 equals 0) and is rejected
				// only here.
				if (labelNos.Count == 0) throw new ValidationException("没有传入标签".L10N());

				var labelSns = AppRuntime.Service.Resolve<PackingLabelSnService>().GetPackingLabelSns(labelNos, new EagerLoadOptions().LoadWithViewProperty());
				var lots = AppRuntime.Service.Resolve<LotController>().GetLots(labelSns.Select(a => a.Lot).Distinct().ToList());
				// Serial numbers are used as label numbers to fetch the PackingLabelEx rows, which
				// are matched later by No.
				var gUos = labelSns.Select(a => a.Sn).ToList();
				var packLabels = AppRuntime.Service.Resolve<PackingLabelExService>().GetPackingLabels(gUos);
				locs.ForEach(loc =>
				{
					if (loc.State == State.Disabled) throw new ValidationException("库位[{0}]不可用".L10nFormat(loc.Code));

					// Label numbers sent for this location, de-duplicated so the count can be
					// compared with the serial records found.
					var curLocSns = mesUpdateOnhandData.LabelDatas.Where(f => f.StorageLocationId == loc.Id).Select(f => f.LabelNo).Distinct().ToList();
					var curLabelSns = labelSns.Where(f => curLocSns.Contains(f.Sn)).AsEntityList();
					var curLabels = packLabels.Where(f => curLocSns.Contains(f.No)).AsEntityList();
					// For example, three label numbers for this location but only two serial
					// records found throws here.
					if (curLocSns.Count != curLabelSns.Count) throw new ValidationException("序列号状态表没有找到条码".L10N());

					// LocRecive and LocDelivery read WoId.Value for the bill ids, so a missing
					// work order is stored as 0.
					if (!mesUpdateOnhandData.WoId.HasValue) mesUpdateOnhandData.WoId = 0;

					if (mesUpdateOnhandData.OpType == 1 || mesUpdateOnhandData.OpType == 3)
					{
						// Quantities are adjusted before posting so the group sums in LocRecive
						// and LocDelivery use the new label quantities.
						UpdateSnQty(mesUpdateOnhandData, curLabelSns, curLabels);
						LocRecive(curLabelSns, lots, mesUpdateOnhandData, loc);
					}
					else if (mesUpdateOnhandData.OpType == 0 || mesUpdateOnhandData.OpType == 2)
					{
						// An issue is only allowed from the location where the serial records
						// currently sit.
						if (curLabelSns.Any(f => f.StorageLocationId != loc.Id)) { throw new ValidationException("序列号的库位不是当前库位{0}".L10nFormat(loc.Code)); }
						UpdateSnQty(mesUpdateOnhandData, curLabelSns, curLabels);
						LocDelivery(curLabelSns, lots, mesUpdateOnhandData, loc);
						// Serials in the request that carry a package number are unbound from
						// their package after the issue is posted.
						var unbindingPackLabels = labelSns.Where(f => f.PackingLabelPackageNo.IsNotEmpty()).Select(f => f.Sn).ToList();
						if (unbindingPackLabels.Any()) AppRuntime.Service.Resolve<PackingLabelExService>().UnBindingPackingLabels(unbindingPackLabels);
					}
				});
				trans.Complete();
			}
		}

		/// <summary>
		/// Only OpType 1 and 2 change anything; for 0 and 3 the method returns without saving or
		/// logging.
		/// </summary>
		private void UpdateSnQty(MesUpdateOnhandData mesUpdateOnhandData, EntityList<PackingLabelSn> curLabelSns, EntityList<PackingLabelEx> curLabels)
		{
			if (mesUpdateOnhandData.OpType == 2 || mesUpdateOnhandData.OpType == 1)//倒扣料或正常消耗反转
			{
				List<double> updateIds = new List<double>();
				curLabels.ForEach(f =>
				{
					if (mesUpdateOnhandData.OpType == 2)
					{
						// If a label number appears more than once in the request, only the first
						// entry's quantity is used.
						var updateLabel = mesUpdateOnhandData.LabelDatas.FirstOrDefault(a => a.LabelNo == f.No);
						if (updateLabel != null && updateLabel.Qty > 0)
						{
							// Deduction mode: a label of 10 with 4 reported becomes 6, and with 12
							// reported becomes 0 through the clamp below. The result is copied to
							// the matching serial record.
							f.Qty -= updateLabel.Qty;
							if (f.Qty < 0) f.Qty = 0;
							var curLabelSn = curLabelSns.FirstOrDefault(a => a.Sn == f.No);
							if (curLabelSn != null) curLabelSn.Qty = f.Qty;
							updateIds.Add(f.Id);
						};
					}
					else if (mesUpdateOnhandData.OpType == 1)
					{
						var updateLabel = mesUpdateOnhandData.LabelDatas.FirstOrDefault(a => a.LabelNo == f.No);
						// Overwrite mode: the label and its serial record take the reported
						// quantity, but only when it differs, so unchanged labels are not logged.
						if (updateLabel != null && f.Qty != updateLabel.Qty)//正常消耗反转为上架就更新标签和序列号状态表
						{
							var updateLabelSn = curLabelSns.FirstOrDefault(a => a.Sn == f.No);
							if (updateLabelSn != null) updateLabelSn.Qty = updateLabel.Qty;
							f.Qty = updateLabel.Qty;
							updateIds.Add(f.Id);
						};
					}
				});
				// Both lists are saved even when no row changed; the log receives only the ids
				// that were actually altered.
				RepositoryFactory.Save(curLabelSns);
				RepositoryFactory.Save(curLabels);
				AppRuntime.Service.Resolve<PackingLabelLogService>().InsertPackingLabelLogs(updateIds, OperateType.AdjustQty, mesUpdateOnhandData.OpType == 2 ? "MES倒扣料更新" : "MES下料更新");
			}
		}

		/// <summary>
		/// Posts to-side transactions into loc. OpType 1 posts as a move-order inventory
		/// correction, and any other type reaching here (3) posts as a receipt.
		/// </summary>
		private void LocRecive(EntityList<PackingLabelSn> curLabelSns, EntityList<Lot> lots, MesUpdateOnhandData mesUpdateOnhandData, StorageLocation loc)
		{
			if (curLabelSns.Any(f => f.SNState == SNState.InStorage))
			{
				throw new ValidationException("存在已经是入库的序列号".L10N());
			}

			List<InvCollectData> collectDatas = new List<InvCollectData>();

			// Labels flagged as failed for this location are set to the Analyse state before
			// grouping, so they post into their own on-hand state group.
			var failSns = mesUpdateOnhandData.LabelDatas.Where(a => a.StorageLocationId == loc.Id && a.IsFail).Select(f => f.LabelNo).ToList();
			curLabelSns.Where(a => failSns.Contains(a.Sn)).ForEach(a => a.OnhandState = OnhandState.Analyse);

			// Each group becomes one transaction; for example, three serials sharing every key
			// with quantities 2, 3 and 5 post a single quantity of 10 into loc.
			curLabelSns.GroupBy(p => new { p.ItemId, p.ItemExtPropName, p.Lpn, p.OnhandState, p.ProjectNo, p.TaskNo, p.StorerCode, p.Lot }).ForEach(p =>
			{
				var label = p.First();
				// Left null when no lot with that code was loaded.
				var lot = lots.FirstOrDefault(a => a.Code == label.Lot);
				var baseTransactionData = new BaseTransactionData()
				{
					BillDetailId = mesUpdateOnhandData.WoId.Value,
					BillId = mesUpdateOnhandData.WoId.Value,
					BillDetailNo = "1",
					BillNo = mesUpdateOnhandData.WoNo,
					EmployeeNo = mesUpdateOnhandData.EmpCode,
					EnterpriseId = mesUpdateOnhandData.EnterpriseId,
					ProjectNo = p.Key.ProjectNo,
					TaskNo = p.Key.TaskNo,
					StorerCode = p.Key.StorerCode,
					TransactionType = mesUpdateOnhandData.OpType == 1 ? TransactionType.OutMoveSmoothInventoryCorrection : TransactionType.Receipt,
					OrderType = mesUpdateOnhandData.OpType == 1 ? OrderType.MoveOrderInventoryCorrection : OrderType.InInventoryCorrection,
				};
				var stockTrans = new StockTrans()
				{
					Qty = p.Sum(a => a.Qty),
					ToLocationId = loc.Id,
					ToLpn = p.Key.Lpn,
					ToOnhandState = p.Key.OnhandState,
				};
				var transData = new InvCollectData
				{
					item = label.Item,
					lot = lot,
					stockTrans = stockTrans,
					baseTransactionData = baseTransactionData,
					isReceive = true,
					BusinessType = BusinessType.InventoryCorrection,
					ItemExtProp = label.ItemExtProp,
					ItemExtPropName = label.ItemExtPropName
				};
				collectDatas.Add(transData);
			});
			// Failed serials are written with Analyse state, the location and InStorage. The
			// others are set to InStorage at loc's warehouse and location only after the inventory
			// posting.
			var successSns = curLabelSns.Where(a => !failSns.Contains(a.Sn)).Select(a => a.Sn).ToList();
			AppRuntime.Service.Resolve<PackingLabelSnService>().UpdatePackingLabelSns(failSns, query =>
			{
				query.Set(t => t.OnhandState, OnhandState.Analyse);
				query.Set(t => t.StorageLocationId, loc.Id);
				query.Set(t => t.SNState, SNState.InStorage);
			});
			AppRuntime.Service.Resolve<InvTransactionController>().InvTransaction(collectDatas);
			AppRuntime.Service.Resolve<PackingLabelSnService>().UpdatePackingLabelSns(successSns, loc.WarehouseId, loc.Id, "", SNState.InStorage);

		}
		/// <summary>
		/// Mirrors LocRecive on the from side: OpType 0 posts an inventory correction and 2 a
		/// pre-inventory correction. Afterwards, every label number sent for this location is
		/// marked OutStorage.
		/// </summary>
		private void LocDelivery(EntityList<PackingLabelSn> curLabelSns, EntityList<Lot> lots, MesUpdateOnhandData mesUpdateOnhandData, StorageLocation loc)
		{
			if (curLabelSns.Any(f => f.SNState == SNState.OutStorage))
			{
				throw new ValidationException("存在已经是出库的序列号".L10N());
			}

			List<InvCollectData> collectDatas = new List<InvCollectData>();

			// Taken from the request rather than from the serial records, so duplicates in the
			// request are passed through.
			var labelSns = mesUpdateOnhandData.LabelDatas.Where(f => f.StorageLocationId == loc.Id).Select(f => f.LabelNo).ToList();
			curLabelSns.GroupBy(p => new { p.ItemId, p.ItemExtPropName, p.Lpn, p.OnhandState, p.ProjectNo, p.TaskNo, p.StorerCode, p.Lot }).ForEach(p =>
			{
				var label = p.First();
				var lot = lots.FirstOrDefault(a => a.Code == label.Lot);
				var baseTransactionData = new BaseTransactionData()
				{
					BillDetailId = mesUpdateOnhandData.WoId.Value,
					BillId = mesUpdateOnhandData.WoId.Value,
					BillDetailNo = "1",
					BillNo = mesUpdateOnhandData.WoNo,
					EmployeeNo = mesUpdateOnhandData.EmpCode,
					EnterpriseId = mesUpdateOnhandData.EnterpriseId,
					ProjectNo = p.Key.ProjectNo,
					TaskNo = p.Key.TaskNo,
					StorerCode = p.Key.StorerCode,
					TransactionType = mesUpdateOnhandData.OpType == 0 ? TransactionType.InventoryCorrection : TransactionType.PreInventoryCorrection,
					OrderType = mesUpdateOnhandData.OpType == 0 ? OrderType.InventoryCorrection : OrderType.PreInventoryCorrection,
				};
				var stockTrans = new StockTrans()
				{
					Qty = p.Sum(a => a.Qty),
					FromLocationId = loc.Id,
					FromLpn = p.Key.Lpn,
					FromOnhandState = p.Key.OnhandState,
				};
				var transData = new InvCollectData
				{
					item = label.Item,
					lot = lot,
					stockTrans = stockTrans,
					baseTransactionData = baseTransactionData,
					BusinessType = BusinessType.InventoryCorrection,
					ItemExtProp = label.ItemExtProp,
					ItemExtPropName = label.ItemExtPropName
				};
				collectDatas.Add(transData);
			});
			AppRuntime.Service.Resolve<InvTransactionController>().InvTransaction(collectDatas);
			AppRuntime.Service.Resolve<PackingLabelSnService>().UpdatePackingLabelSnState(labelSns, SNState.OutStorage);
		}


		#endregion

		#region 整容中心发起移库 可用->可用
		/// <summary>
		/// Lookups and checks run before the transaction opens; only the postings and serial
		/// updates are inside it.
		/// </summary>
		public void MesMoveUpdateOnhand(MesMoveUpdateOnhandData mesUpdateOnhandData)
		{
			if (mesUpdateOnhandData.LabelDatas.Any(f => !f.StorageLocationId.HasValue)) throw new ValidationException("标签源库位不能为空".L10N());
			List<double> locIds = mesUpdateOnhandData.LabelDatas.Select(f => f.StorageLocationId.Value).Distinct().ToList();
			var locs = AppRuntime.Service.Resolve<WarehouseController>().GetStorageLocations(locIds);
			if (locs.Count != locIds.Count) throw new ValidationException("来源库位不存在".L10N());

			var targetLoc = mesUpdateOnhandData.TargetStorageLocationId.GetById<StorageLocation>();
			// When the target is not found, the message is formatted with a null code.
			if (targetLoc == null || targetLoc.State != State.Enabled) throw new ValidationException("目标库位[{0}]不可用".L10nFormat(targetLoc?.Code));

			List<string> labelNos = mesUpdateOnhandData.LabelDatas.Select(f => f.LabelNo).ToList();
			if (labelNos.Count == 0) throw new ValidationException("没有传入标签".L10N());

			var labelSns = AppRuntime.Service.Resolve<PackingLabelSnService>().GetPackingLabelSns(labelNos, new EagerLoadOptions().LoadWithViewProperty());
			// Every requested label must have a serial state record, or nothing is moved.
			if (labelSns.Count != labelNos.Count) throw new ValidationException("序列号状态表没有找到条码".L10N());

			var lots = AppRuntime.Service.Resolve<LotController>().GetLots(labelSns.Select(a => a.Lot).Distinct().ToList());
			using (SingleTransactionScope trans = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
			{
				locs.ForEach(fromLoc =>
				{
					// Serials are picked by the location stored on their record, not by the
					// location given in the request.
					var curLabelSns = labelSns.Where(f => f.StorageLocationId == fromLoc.Id).AsEntityList();
					var cuNos = curLabelSns.Select(a => a.Sn).ToList();
					// A serial stored at fromLoc that the request places at another location
					// aborts the move and lists the mismatched label numbers.
					if (mesUpdateOnhandData.LabelDatas.Any(f => cuNos.Contains(f.LabelNo) && f.StorageLocationId != fromLoc.Id))
					{
						var unStorageLocs = mesUpdateOnhandData.LabelDatas.Where(f => cuNos.Contains(f.LabelNo) && f.StorageLocationId != fromLoc.Id).Select(a => a.LabelNo).ToList();
						throw new ValidationException("序列号的库位跟传入的标签当前库位不一致[{0}]".L10nFormat(string.Join(",", unStorageLocs)));
					}
					LocMove(curLabelSns, lots, mesUpdateOnhandData, fromLoc, targetLoc);
				});
				trans.Complete();
			}
		}

		/// <summary>
		/// For each group, posts a paired issue from fromLoc and receipt into tarLoc of the same
		/// summed quantity, both as Production/ProductionOrder. LPN and on-hand state are kept. The
		/// serial records are then relocated to the target.
		/// </summary>
		private void LocMove(EntityList<PackingLabelSn> labelSns, EntityList<Lot> lots, MesUpdateOnhandData mesUpdateOnhandData, StorageLocation fromLoc, StorageLocation tarLoc)
		{
			List<InvCollectData> collectDatas = new List<InvCollectData>();
			var labelSnNos = mesUpdateOnhandData.LabelDatas.Where(f => f.StorageLocationId == fromLoc.Id).Select(f => f.LabelNo).ToList();
			labelSns.GroupBy(p => new { p.ItemId, p.ItemExtPropName, p.Lpn, p.OnhandState, p.ProjectNo, p.TaskNo, p.StorerCode, p.Lot }).ForEach(p =>
			{
				var label = p.First();
				var lot = lots.FirstOrDefault(a => a.Code == label.Lot);
				// Defaults a missing work order to 0 because both bill id fields read WoId.Value.
				if (!mesUpdateOnhandData.WoId.HasValue) mesUpdateOnhandData.WoId = 0;
				var fromBaseTransactionData = new BaseTransactionData()
				{
					BillDetailId = mesUpdateOnhandData.WoId.Value,
					BillId = mesUpdateOnhandData.WoId.Value,
					BillDetailNo = "",
					BillNo = mesUpdateOnhandData.WoNo,
					EmployeeNo = mesUpdateOnhandData.EmpCode,
					EnterpriseId = mesUpdateOnhandData.EnterpriseId,
					ProjectNo = p.Key.ProjectNo,
					TaskNo = p.Key.TaskNo,
					StorerCode = p.Key.StorerCode,
					TransactionType = TransactionType.Production,
					OrderType = OrderType.ProductionOrder,
				};
				var fromStockTrans = new StockTrans()
				{
					Qty = p.Sum(a => a.Qty),
					FromLocationId = fromLoc.Id,
					FromLpn = p.Key.Lpn,
					FromOnhandState = p.Key.OnhandState,
				};
				var fromTransData = new InvCollectData
				{
					item = label.Item,
					lot = lot,
					stockTrans = fromStockTrans,
					baseTransactionData = fromBaseTransactionData,
					BusinessType = BusinessType.InventoryCorrection,
					ItemExtProp = label.ItemExtProp,
					ItemExtPropName = label.ItemExtPropName
				};
				collectDatas.Add(fromTransData);

				var tarBaseTransactionData = new BaseTransactionData()
				{
					BillDetailId = mesUpdateOnhandData.WoId.Value,
					BillId = mesUpdateOnhandData.WoId.Value,
					BillDetailNo = "",
					BillNo = mesUpdateOnhandData.WoNo,
					EmployeeNo = mesUpdateOnhandData.EmpCode,
					EnterpriseId = mesUpdateOnhandData.EnterpriseId,
					ProjectNo = p.Key.ProjectNo,
					TaskNo = p.Key.TaskNo,
					StorerCode = p.Key.StorerCode,
					TransactionType = TransactionType.Production,
					OrderType = OrderType.ProductionOrder
				};
				var tarStockTrans = new StockTrans()
				{
					Qty = p.Sum(a => a.Qty),
					ToLocationId = tarLoc.Id,
					ToLpn = p.Key.Lpn,
					ToOnhandState = p.Key.OnhandState
				};
				var tarTransData = new InvCollectData
				{
					item = label.Item,
					lot = lot,
					stockTrans = tarStockTrans,
					baseTransactionData = tarBaseTransactionData,
					BusinessType = BusinessType.InventoryCorrection,
					ItemExtProp = label.ItemExtProp,
					ItemExtPropName = label.ItemExtPropName
				};
				collectDatas.Add(tarTransData);
			});

			AppRuntime.Service.Resolve<InvTransactionController>().InvTransaction(collectDatas);
			// Uses the label numbers from the request for this source location, not the grouped
			// serial records.
			AppRuntime.Service.Resolve<PackingLabelSnService>().UpdatePackingLabelSns(labelSnNos, tarLoc.WarehouseId, tarLoc.Id, "");
		}
		#endregion

		#region Android PDA 取FIFO库存批次
		/// <summary>
		/// 取发料仓库存最早的批次
		/// </summary>
		/// <param name="warehouseId"></param>
		/// <param name="locId"></param>
		/// <param name="itemId"></param>
		/// <returns>批次编码</returns>
		public string GetFirstLotOnhand(double warehouseId, double locId, double itemId)
		{
			// Delegates entirely to InvOnhandController and returns its lot code unchanged.
			var lot = AppRuntime.Service.Resolve<InvOnhandController>().GetLotOnhandToLotCode(warehouseId, locId, itemId);
			return lot;
		}

		#endregion


		#region 物料抵扣
		/// <summary>
		/// All four types pass validation, but only OpType 2 posts a deduction; for 0, 1 and 3 the
		/// lookups run and the transaction commits with no change.
		/// </summary>
		public void MesDeductItemOnhand(MesDeductItemOnhandData mesDeductItemOnhandData)
		{
			using (SingleTransactionScope trans = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
			{
				if (mesDeductItemOnhandData.OpType < 0 || mesDeductItemOnhandData.OpType > 3)
				{
					throw new ValidationException("操作类型有误".L10N());
				}

				List<double> itemIds = mesDeductItemOnhandData.LotDatas.Select(f => f.ItemId).Distinct().ToList();
				var items = AppRuntime.Service.Resolve<CYVIVO.Items.ItemController>().GetItemList(itemIds);

				List<string> lotCodes = mesDeductItemOnhandData.LotDatas.Select(f => f.LotCode).Distinct().ToList();
				var lots = AppRuntime.Service.Resolve<LotController>().GetLots(lotCodes);
				if (mesDeductItemOnhandData.OpType == 2)
				{
					LocDeductItem(lots, mesDeductItemOnhandData, items);
				}
				trans.Complete();
			}
		}
		/// <summary>
		/// Returns one list per item id, in the order GetLotLpnOnhandsSortByLotAtt01 yields rows
		/// for that item. Items without on-hand rows have no key.
		/// </summary>
		public Dictionary<double, List<LotLpnOnhandData>> GetLotLpnOnhandQty(double warehouseId, double locId, List<double> itemIds)
		{
			var locs = AppRuntime.Service.Resolve<InvOnhandController>().GetLotLpnOnhandsSortByLotAtt01(warehouseId, locId, itemIds);
			var lotOnhands = locs.GroupBy(p => p.ItemId).ToDictionary(p => p.Key, s =>
			   {
				   List<LotLpnOnhandData> datas = new List<LotLpnOnhandData>();
				   s.ToList().ForEach(lot =>
				   {
					   datas.Add(new LotLpnOnhandData
					   {
						   Id = lot.Id,
						   AvailableQty = lot.AvailableQty,
						   ItemId = lot.ItemId,
						   LocationId = lot.StorageLocationId,
						   LotId = lot.LotId,
						   LotCode = lot.LotCode,
						   Lpn = lot.Lpn,
						   WarehouseId = lot.WarehouseId,
						   ItemExtProp = lot.ItemExtProp,
						   ItemExtPropName = lot.ItemExtPropName
					   });
				   });
				   return datas;
			   });
			return lotOnhands;
		}
		/// <summary>
		/// Same grouping and mapping as the single-location overload, over several warehouses and
		/// locations.
		/// </summary>
		public Dictionary<double, List<LotLpnOnhandData>> GetLotLpnOnhandQty(List<double> warehouseIds, List<double> locIds, List<double> itemIds)
		{
			var locs = AppRuntime.Service.Resolve<InvOnhandController>().GetLotLpnOnhandsSortByLotAtt01(warehouseIds, locIds, itemIds);
			var lotOnhands = locs.GroupBy(p => p.ItemId).ToDictionary(p => p.Key, s =>
			{
				List<LotLpnOnhandData> datas = new List<LotLpnOnhandData>();
				s.ToList().ForEach(lot =>
				{
					datas.Add(new LotLpnOnhandData
					{
						Id = lot.Id,
						AvailableQty = lot.AvailableQty,
						ItemId = lot.ItemId,
						LocationId = lot.StorageLocationId,
						LotId = lot.LotId,
						LotCode = lot.LotCode,
						Lpn = lot.Lpn,
						WarehouseId = lot.WarehouseId,
						ItemExtProp = lot.ItemExtProp,
						ItemExtPropName = lot.ItemExtPropName
					});
				});
				return datas;
			});
			return lotOnhands;
		}
		/// <summary>
		/// Request lines with the same lot code, location and item are summed. For example, lot L1,
		/// location 5, item 9 with quantities 2 and 3 issue one quantity of 5. Project, task,
		/// storer and LPN are the "*" wildcard, and stock is taken from the Available state.
		/// </summary>
		private void LocDeductItem(EntityList<Lot> lots, MesDeductItemOnhandData mesUpdateOnhandData, EntityList<Item> items)
		{
			List<InvCollectData> collectDatas = new List<InvCollectData>();
			mesUpdateOnhandData.LotDatas.GroupBy(p => new { p.LotCode, p.StorageLocationId, p.ItemId }).Select(t => new { t.Key.LotCode, LocId = t.Key.StorageLocationId, t.Key.ItemId, Qty = t.Sum(s => s.Qty) }).ForEach(p =>
			{
				var lot = lots.FirstOrDefault(a => a.Code == p.LotCode);
				var item = items.FirstOrDefault(t => t.Id == p.ItemId);
				var baseTransactionData = new BaseTransactionData()
				{
					BillDetailId = mesUpdateOnhandData.BillDtlId.Value,
					BillId = mesUpdateOnhandData.WoId.Value,
					BillDetailNo = mesUpdateOnhandData.BillDetailNo,
					BillNo = mesUpdateOnhandData.WoNo,
					EmployeeNo = mesUpdateOnhandData.EmpCode,
					EnterpriseId = mesUpdateOnhandData.EnterpriseId,
					ProjectNo = "*",
					TaskNo = "*",
					StorerCode = "*",
					TransactionType = TransactionType.PreInventoryCorrection,
					OrderType = OrderType.ProductionOrder,
					TransactionId = mesUpdateOnhandData.TransactionId,
				};
				var stockTrans = new StockTrans()
				{
					Qty = p.Qty,
					FromLocationId = p.LocId,
					FromLpn = "*",
					FromOnhandState = OnhandState.Available,
				};
				var transData = new InvCollectData
				{
					item = item,
					lot = lot,
					stockTrans = stockTrans,
					baseTransactionData = baseTransactionData,
					ItemExtProp = string.Empty,
					ItemExtPropName = string.Empty
				};
				collectDatas.Add(transData);
			});
			AppRuntime.Service.Resolve<InvTransactionController>().InvTransaction(collectDatas);

		}
		#endregion


		#region 创建标签和序列号状态表数据
		/// <summary>
		/// Builds one label per serial from the template label found by number. Each copy has its
		/// own id as RootId, no package, and quantity 1. All copies are saved in one batch, and an
		/// empty list saves nothing.
		/// </summary>
		public void CreateMarkSnPackingLabelEx(string no, List<string> snList)
		{
			PackingLabelEx packingLabelEx = AppRuntime.Service.Resolve<PackingLabelExService>().GetPackingLabel(no);
			EntityList<PackingLabelEx> packLabels = new EntityList<PackingLabelEx>();
			foreach (var sn in snList)
			{
				PackingLabelEx newPackingLabelEx = new PackingLabelEx();
				newPackingLabelEx.Clone(packingLabelEx);
				// Id, RootId, number, package and quantity are set after Clone so they override
				// the values taken from the template.
				newPackingLabelEx.GenerateId();
				newPackingLabelEx.RootId = newPackingLabelEx.Id;
				newPackingLabelEx.No = sn;
				newPackingLabelEx.PackageNo = string.Empty;
				newPackingLabelEx.Qty = 1;
				newPackingLabelEx.PersistenceStatus = PersistenceStatus.Added;
				packLabels.Add(newPackingLabelEx);
			}
			if (packLabels.Count > 0) RepositoryFactory.Save(packLabels);
		}
		/// <summary>
		/// Same as CreateMarkSnPackingLabelEx but without a template, so only the fields set here
		/// are filled.
		/// </summary>
		public void CreateMarkSn(List<string> snList)
		{
			EntityList<PackingLabelEx> packLabels = new EntityList<PackingLabelEx>();
			foreach (var sn in snList)
			{
				PackingLabelEx newPackingLabelEx = new PackingLabelEx();
				newPackingLabelEx.GenerateId();
				newPackingLabelEx.RootId = newPackingLabelEx.Id;
				newPackingLabelEx.No = sn;
				newPackingLabelEx.PackageNo = string.Empty;
				newPackingLabelEx.Qty = 1;
				newPackingLabelEx.PersistenceStatus = PersistenceStatus.Added;
				packLabels.Add(newPackingLabelEx);
			}
			if (packLabels.Count > 0) RepositoryFactory.Save(packLabels);
		}
		#endregion
	}
}
