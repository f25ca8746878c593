/*
 * Lists receipt lines waiting for incoming inspection and carries out putaway submissions for
 * receipt lines. SubmitTask runs inside one "WMS" transaction scope: it validates the lines,
 * checks serial quantities and resolves each target location once into a shared dictionary. For
 * each submitted row it updates serial labels and line counters, then calls TranAndTask, which
 * adds to shared lists of inventory movements and task-finish records. After all lines are done,
 * the tasks are finished, the collected movements are posted and the target pallets are updated.
 * The scope is completed last, so it is reached only if every earlier step returned without
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using InspectionState = CYVIVO.WMS.Inspections.QuaInspectionState;
using CYVIVO;
using CYVIVO.Core.Labels;
using CYVIVO.CSM.Customers;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Piles;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Items;
using CYVIVO.MES;
using CYVIVO.MES.TaskManagement;
using CYVIVO.Packages;
using CYVIVO.PO;
using CYVIVO.Rbac;
using CYVIVO.Resources.Employees;
using CYVIVO.ShipPlan;
using CYVIVO.WMS;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Shipment;

using CYVIVO.Resources.Enterprises;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using CYVIVO.DataSync;
using CYVIVO.WMS.Receipt.Trans;
using CYVIVO.Services;
using SNState = CYVIVO.WMS.Common.SNState;
using OnhandState = CYVIVO.Inventory.Onhands.OnhandState;
namespace CYVIVO.WMS.Receipt.Interfaces{

	public partial class ReceiptController:DomainController{
		/// <summary>
		/// 获取质检记录
		/// </summary>
		public virtual EntityList<AsnIqcInspection> GetNotQuaInspectionData(double warehouseId, string keyword, string deliveryDate,
			int pageNumber, int pageSize, EagerLoadOptions elo)
		{
			// The base filter keeps inspection records that are waiting, are on lines that are not
			// frozen, and belong to receipts in the given warehouse; a null IsToQms is treated the
			// same as false.
			var query = this.Query<AsnIqcInspection>().Join<AsnDetail>((a, b) => a.AsnDetailId == b.Id && !b.IsFrozen).Join<Asn>((a, b) => a.AsnId == b.Id && b.WarehouseId == warehouseId).Where(p => p.QuaInspectionState == InspectionState.待检 && (p.IsToQms == false || p.IsToQms == null));
			// Left joins keep a record even when a related customer, shipper, supplier, enterprise
			// or item is missing; the keyword is matched as a substring against the receipt number
			// and the joined codes and names.
			if (!string.IsNullOrEmpty(keyword))
				query.LeftJoin<Asn, Customer>("c", (a, c) => a.CustomerId == c.Id).LeftJoin<Asn, Customer>("s", (x, s) => x.ShipperId == s.Id).LeftJoin<Asn, Supplier>((c, d) => c.SupplierId == d.Id)
					.LeftJoin<Asn, Enterprise>((e, f) => e.EnterpriseId == f.Id).LeftJoin<Item>((g, h) => g.ItemId == h.Id).Where<Asn, Customer, Customer, Supplier, Enterprise, Item>((a, b, c, s, d, e, f) => b.No.Contains(keyword)
				|| c.Code.Contains(keyword) || c.Name.Contains(keyword) || s.Code.Contains(keyword) || s.Name.Contains(keyword) || d.Code.Contains(keyword) || d.Name.Contains(keyword)
				|| e.Code.Contains(keyword) || e.Name.Contains(keyword) || f.Code.Contains(keyword) || f.Name.Contains(keyword));
			if (!string.IsNullOrEmpty(deliveryDate))
			{
				// An unparsable date throws instead of being ignored.
				if (!DateTime.TryParse(deliveryDate, out DateTime date))
					throw new ValidationException(StringExtension.L10N("日期格式不正确!"));
				// The time part is dropped, so input for day D matches from D 00:00 inclusive to
				// D+1 00:00 exclusive.
				query.Where<Asn>((a, b) => b.DeliveryDate >= date.Date && b.DeliveryDate < date.Date.AddDays(1));
			}
			var pageInfo = new PagingInfo();
			pageInfo.PageNumber = pageNumber;
			pageInfo.PageSize = pageSize;
			// Newest records come first, and view properties are loaded together with the
			// requested eager-load options.
			return query.OrderByDescending(p => p.CreateDate).ToList(pageInfo, elo.LoadWithViewProperty());
		}
		/// <summary>
		/// The line is saved before the receipt state is recomputed from its lines, and the receipt
		/// is saved after it. The purchase order line state is refreshed only when the line has a
		/// positive purchase order detail id.
		/// </summary>
		private void UpdateBill(AsnDetail asnDtl)
		{
			AsnService service = IServiceResolver.Service.Resolve<AsnService>();
			RepositoryFactory.Save(asnDtl);
			service.UpdateAsnState(new List<Asn>() { asnDtl.Asn });
			RepositoryFactory.Save(asnDtl.Asn);
			//更新采购单行状态
			List<double> poDtlIds = new List<double>();
			if (asnDtl.PurchaseOrderDetailId != null && asnDtl.PurchaseOrderDetailId > 0)
				poDtlIds.Add(asnDtl.PurchaseOrderDetailId.Value);
			if (poDtlIds.Count > 0)
				service.UpdatePurchaseOrderState(poDtlIds, new List<double>(), null);
		}

		private void SubmitTask(List<GroundingData> datas)
		{
			WarehouseController warehouseSrv = IServiceResolver.Service.Resolve<WarehouseController>();
			ItemExtController itemExtCtrl = IServiceResolver.Service.Resolve<ItemExtController>();
			PackingLabelSnService packLablSrv = IServiceResolver.Service.Resolve<PackingLabelSnService>();
			List<double> taskIds = datas.Select(p => p.TaskId).Distinct().ToList();
			List<double> billIds = datas.Select(p => p.BillId).Distinct().ToList();
			List<double> billDtlList = datas.Select(p => p.BillDtlId).Distinct().ToList();
			// This caches location ids by location code, so each code is looked up and validated
			// only once per submission.
			Dictionary<string, double> locDic = new Dictionary<string, double>();
			EntityList<TaskManagement> tmgs = IServiceResolver.Service.Resolve<TaskController>().GetTaskManagements(taskIds);

			//当前登陆人
			List<double> empIdList = new List<double>() { AppRuntime.IdentityId };

			using (var trans = DbAccesserFactory.TransactionScope("WMS"))
			{
				DB.Update<AsnDetail>().Where(p => billDtlList.Contains(p.Id)).Execute();
				EntityList<Asn> asns = IServiceResolver.Service.Resolve<AsnService>().GetAsnList(billIds, null);
				List<AsnDetail> asnDtls = asns.SelectMany(p => p.AsnDetailList).Where(p => billDtlList.Contains(p.Id)).ToList();

				//校验入参单据状态
				ValidateSubmitGroundingAsnDtls(asnDtls);

				List<InvCollectData> inInvCollectData = new List<InvCollectData>();
				List<TaskFinishData> taskFinishDataList = new List<TaskFinishData>();

				List<double> itemIds = asnDtls.Select(p => p.ItemId).Distinct().ToList();
				Dictionary<double, ItemStockData> itemStockDatas = itemExtCtrl.GetItemStockData(itemIds).ToDictionary(p => p.ItemId);

				List<SNState> states = new List<SNState>() { SNState.已发货, SNState.已发货待复核 };
				// datas must not be empty, because First throws on an empty list. Only the first
				// row's target pallet is used to fetch labels in the two listed shipping states,
				// and these labels serve every line.
				List<LabelBaseDataExt> PackingLabels = IServiceResolver.Service.Resolve<PackingLabelExService>()
					.GetLabelBaseDataExtsByLpn(datas.First().ToLpn, states, false).ToList();

				foreach (Asn asn in asns)
				{
					//多行同时上架，交易
					List<AsnDetail> _asnDtls = asn.AsnDetailList.Where(p => billDtlList.Contains(p.Id)).ToList();
					foreach (AsnDetail asnDtl in _asnDtls)
					{
						//组织交易数据
						InvTransactionData transDatas = IServiceResolver.Service.Resolve<ReceiptTransactionController>().CreateTransactionData(asnDtl.Asn, asnDtl, null, null);
						transDatas.TransactionType = CYVIVO.Inventory.Transactions.TransactionType.上架;

						//组织批次数据
						itemStockDatas.TryGetValue(asnDtl.ItemId, out ItemStockData itemStockData);
						//上架数据
						List<GroundingData> dtlDatas = datas.Where(p => p.BillDtlId == asnDtl.Id).ToList();

						//校验上架数是否相等
						CheckQty(dtlDatas, asnDtl, itemStockData, PackingLabels);

						//批次
						Lot lot = IServiceResolver.Service.Resolve<LotController>().GetLot(asnDtl.Lot);
						foreach (GroundingData data in dtlDatas)
						{
							//货位信息
							if (!locDic.ContainsKey(data.ToLocCode))
							{
								// An unknown or unusable location code stops the whole submission
								// before anything is committed.
								double? toLocId = warehouseSrv.GetEffectiveLocationId(data.WarehouseId, data.ToLocCode);
								if (toLocId == null)
								{
									throw new ValidationException(StringExtension.L10nFormat("库位不存在或不可用{0}", data.ToLocCode));
								}
								locDic.Add(data.ToLocCode, toLocId.Value);
							}

							//上架任务
							TaskManagement task = tmgs.FirstOrDefault(p => p.Id == data.TaskId);
							// FirstOrDefault can yield null when no loaded task matches the row,
							// and the null is passed to ValidateTask as is.
							IServiceResolver.Service.Resolve<TaskController>().ValidateTask(task);

							if (asnDtl.IsEncodingDisk)
							{
								// Disk-coded lines track putaway per disk sub-record, and the one
								// matched to this task is found through TaskSourceId.
								EntityList<AsnDisk> asnDsks = IServiceResolver.Service.Resolve<AsnService>().GetAsnDiskListData(asnDtl.Id, true);
								AsnDisk asnDsk = asnDsks.FirstOrDefault(p => p.Id == task.TaskSourceId);
								if (itemExtCtrl.CheckIsLocation(itemStockData))
								{
									List<string> sns = PackingLabels.Where(a => a.SourceId == asnDtl.Id).Select(p => p.No).Distinct().ToList();

									//写SN货位
									packLablSrv.UpdatePackingLabelSns(sns, toLocId: locDic[data.ToLocCode], toLpn: data.ToLpn, isGrounding: true);

									//把ASNSN上架货位写到LABEL的序列号中
									IServiceResolver.Service.Resolve<AsnService>().GroudingUpdateAsnSn(sns, asnDtl, task, locDic[data.ToLocCode]);
								}

								//更新已操作数(根据硬盘子项)
								asnDsk.IsGrounding = true;
								asnDsk.GroundingStorageLocationId = locDic[data.ToLocCode];
								asnDsk.GroudingLpn = data.ToLpn;
								asnDtl.GroundingQty += data.Qty;
								// With QualifiedQty 10, GroundingQty 4 and a row of 3,
								// GroundingQty becomes 7 and UnGroundingQty becomes 3; a null
								// QualifiedQty counts as 0, and a negative result is set to 0.
								asnDtl.UnGroundingQty = (asnDtl.QualifiedQty ?? 0) - asnDtl.GroundingQty;
								if (asnDtl.UnGroundingQty < 0) asnDtl.UnGroundingQty = 0;

								IServiceResolver.Service.Resolve<AsnService>().UpdateAsnDetailState(asnDtl, asnDsks.ToList());
								RepositoryFactory.Save(asnDsks);
							}
							else
							{
								//更新已操作数（根据单据明细行）
								asnDtl.GroudingStorageLocationId = locDic[data.ToLocCode];
								asnDtl.GroundingQty += data.Qty;
								// With QualifiedQty 10, GroundingQty 4 and a row of 3,
								// UnGroundingQty becomes 3.
								asnDtl.UnGroundingQty = (asnDtl.QualifiedQty ?? 0) - asnDtl.GroundingQty;

								IServiceResolver.Service.Resolve<AsnService>().UpdateAsnDetailState(asnDtl);
								var asnSn = IServiceResolver.Service.Resolve<AsnService>().GetAsnSn(asnDtl.Id);
								if (itemExtCtrl.CheckIsLocation(itemStockData))
								{
									List<string> sns = asnSn.Select(p => p.SN).ToList();

									//把ASNSN上架货位写到LABEL的序列号中
									var cusRes = IServiceResolver.Service.Resolve<PackingLabelExService>().GetLabelDataByGroundings(sns, asnDtl.ItemId, task.SuggestLot?.Code, task.SuggestFromLocId, task.SuggestFromLpn);
									// The label quantities found for the task's suggested lot,
									// source location and source pallet must add up to exactly
									// this row's quantity.
									if (cusRes.Sum(p => p.Qty) != data.Qty)
										throw new ValidationException(StringExtension.L10nFormat("ASN明细行:{0}的序列号状态数量不等于未上架数量!", asnDtl.LineNo));
									List<string> snCodes = cusRes.Select(p => p.No).Distinct().ToList();

									//写SN货位
									packLablSrv.UpdatePackingLabelSns(snCodes, toLocId: locDic[data.ToLocCode], toLpn: data.ToLpn, isGrounding: true);

									IServiceResolver.Service.Resolve<AsnService>().GroudingUpdateAsnSn(sns, asnDtl);
								}
							}

							// This runs after the line counters change, so TranAndTask sees the
							// reduced UnGroundingQty.
							TranAndTask(data, asnDtl, task, lot, locDic, transDatas, inInvCollectData, taskFinishDataList, empIdList);
						}

						//更新单据信息
						UpdateBill(asnDtl);
					}
				}

				//完成任务
				if (taskFinishDataList.Count > 0)
				{
					// Tasks are finished only when rows were collected.
					IServiceResolver.Service.Resolve<TaskController>().FinishTask(taskFinishDataList);
				}

				//入库交易
				IServiceResolver.Service.Resolve<ReceiptTransactionController>().InvTransaction(inInvCollectData);

				// Every submitted pallet is tagged with the number of the first receipt only.
				UpdateSubmitGroundingLpn(datas, asns.FirstOrDefault());

				trans.Complete();
			}
		}

		/// <summary>
		/// The check throws when none of the requested lines were found, or when any line is
		/// already in the Grounding state.
		/// </summary>
		private void ValidateSubmitGroundingAsnDtls(List<AsnDetail> asnDtls)
		{
			if (asnDtls.Count == 0)
			{
				throw new ValidationException(StringExtension.L10N("未找到单据明细信息"));
			}

			if (asnDtls.Any(p => p.AsnState == AsnState.Grounding))
			{
				throw new ValidationException(StringExtension.L10N("ASN明细不能进行上架操作"));
			}
		}

		private void UpdateSubmitGroundingLpn(List<GroundingData> datas, Asn asn)
		{
			PileController pileCtrl = IServiceResolver.Service.Resolve<PileController>();
			List<string> sourceLpns = datas.Select(p => p.ToLpn).ToList();
			pileCtrl.UpdatePiles(sourceLpns, asn.No, CYVIVO.Inventory.Commom.BusinessType.ASN收货);
		}

		private void CheckQty(List<GroundingData> dtlDatas, AsnDetail asnDtl, ItemStockData itemStockData, List<LabelBaseDataExt> packingLabels)
		{
			// The check applies only to disk-coded items that are serial-tracked per piece. For
			// example, labels for the line adding up to 5 against rows of 3 and 2 passes, while
			// rows of 3 and 1 throw.
			if (asnDtl.IsEncodingDisk && itemStockData != null && itemStockData.IsSerialNumber == true && itemStockData.SerialModel == SerialModel.件)
			{
				var srlQty = packingLabels.Where(a => a.SourceId == asnDtl.Id).Sum(s => s.Qty);
				var dtlQty = dtlDatas.Sum(f => f.Qty);
				if (srlQty != dtlQty) throw new ValidationException(StringExtension.L10nFormat("序列号汇总数量:{0}不等于上架数量:{1}", srlQty, dtlQty));
			}
		}

		private void TranAndTask(GroundingData data, AsnDetail asnDtl, TaskManagement task, Lot lot, Dictionary<string, double> locDic, InvTransactionData transDatas, List<InvCollectData> collectDatas, List<TaskFinishData> taskFinishDataList, List<double> empIdList)
		{
			//库存交易
			AsnService serv = IServiceResolver.Service.Resolve<AsnService>();
			// The same stock state is used on both sides, so the move changes only the location
			// and the pallet. SuggestFromLocId.Value throws when the task has no suggested source
			// location.
			OnhandState onhandState = serv.GetOnhandState(asnDtl.InspectionResult, asnDtl.QuaInspectionProcess);
			// One StockTrans instance is shared by the inventory record and the task-finish
			// record.
			StockTrans stockTrans = new StockTrans()
			{
				FromLocationId = task.SuggestFromLocId.Value,
				FromLpn = task.SuggestFromLpn,
				FromOnhandState = onhandState,
				ToLocationId = locDic[data.ToLocCode],
				ToLpn = data.ToLpn,
				ToOnhandState = onhandState,
				Qty = data.Qty,
			};
			InvCollectData collectData = new InvCollectData
			{
				item = asnDtl.Item,
				lot = lot,
				stockTrans = stockTrans,
				baseTransactionData = transDatas,
				ItemExtProp = asnDtl.ItemExtProp,
				ItemExtPropName = asnDtl.ItemExtPropName,
			};
			collectDatas.Add(collectData);
			taskFinishDataList.Add(new TaskFinishData()
			{
				OrderType = asnDtl.Asn.OrderType,
				EmployeeIdList = empIdList,
				BillDtlId = task.BillDtlId,
				TaskSourceId = task.TaskSourceId,
				LotId = lot.Id,
				StockTrans = stockTrans,
			});
			//上架数量与批次数量不一致，要拆分任务
			if (data.Qty < task.Qty || data.Qty < asnDtl.UnGroundingQty)
			{
				CreateNewTask(task, data.Qty, asnDtl);
			}

			// Delivery detail data is updated only for receipts with delivery enabled.
			if (asnDtl.Asn.IsEnableDelivery)
			{
				IServiceResolver.Service.Resolve<AsnService>().GroupUpdateAsnDeliveryDetailData(asnDtl, data.Qty);
			}
		}

		public virtual EntityList<AsnDetail> GetSampleDesAsnDetails(AsnDetail asnDetail)
		{
			// This matches lines on the same receipt and delivery line that have the same positive
			// SampleDestructQty; the passed line is included if it is stored.
			var query = this.Query<AsnDetail>().Where(s => s.SampleDestructQty == asnDetail.SampleDestructQty
			&& s.AsnId == asnDetail.AsnId
			&& s.DeliveryLineNo == asnDetail.DeliveryLineNo
			&& s.SampleDestructQty > 0
			);

			return query.ToList();
		}

		public virtual decimal ValidationAsnDetailSampleQty(AsnDetail asnDetail, decimal qty)
		{
			// Lines without a positive sample-destruct quantity skip the check and return 0.
			if (asnDetail.SampleDestructQty == null || asnDetail.SampleDestructQty <= 0)
				return 0;
			EntityList<AsnDetail> asnDetails = GetSampleDesAsnDetails(asnDetail);
			var sampleDestructQty = asnDetails.Sum(s => s.UnGroundingQty);
			// For example, UnGroundingQty totalling 12 with qty 5 and a sample of 3 leaves 7, so 7
			// is returned; qty 10 leaves 2, which is below 3, so it throws.
			if (sampleDestructQty - qty < asnDetail.SampleDestructQty)
			{
				throw new ValidationException((String.Format(StringExtension.L10N(@"存在样本破坏数未拆标签，请核对实物！"))));
			}
			return sampleDestructQty - qty;
		}
	}

}
