using CYVIVO;
using CYVIVO.Api;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.Items;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.INV.Count;
using CYVIVO.WMS.INV.Interfaces.Datas;
using CYVIVO.WMS.Labels;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Label = CYVIVO.WMS.Common.PackingLabelEx;

namespace CYVIVO.WMS.INV.Interfaces
{
	public partial class InvCountController : DomainController
	{
		/// <summary>
		/// 按任务盘点：获取动态盘点的现有量
		/// </summary>
		/// <param name="warehouseId">仓库Id </param>
		/// <param name="billDtlId">单据明细Id </param>
		/// <returns>返回现有量：Qty </returns>
		[ApiService("按任务盘点：获取动态盘点的现有量")]
		[return: ApiReturn("返回现有量：Qty")]
		public virtual string GetQty([ApiParameter("仓库Id")]double warehouseId, [ApiParameter("单据明细Id")]double billDtlId)
		{
			var qeOnhand = AppRuntime.Service.Resolve<InvOnhandController>();
			StockCountDetail doc = RF.GetById<StockCountDetail>(billDtlId);
			// Every stock dimension is taken from the count line, so only warehouseId comes from
			// the caller. The on-hand value is returned as text.
			return qeOnhand.GetLotLpnOnhand(warehouseId, doc.StorageAreaId, doc.StorageLocationId, doc.ItemId, doc.LotId, doc.StorerCode, doc.Lpn, doc.ProjectNo, doc.TaskNo, doc.OnhandState).ToString();
		}
		/// <summary>
		/// 逐件扫描条码
		/// </summary>
		/// <param name="isSerialNumber">是否序列号</param>
		/// <param name="isLocation">是否序列号</param>
		/// <param name="itemCode">物料</param>
		/// <param name="lotCode">批次</param>
		/// <param name="barCode">条码</param>
		/// <param name="billId">盘点单ID</param>
		/// <param name="billDtlId">盘点明细ID</param>
		/// <returns></returns>
		[ApiService("逐件扫描条码")]
		public virtual List<LpnData> CheckStockCountPackLabel([ApiParameter("是否序列号")]bool isSerialNumber, [ApiParameter("是否序列号")]bool isLocation, [ApiParameter("物料")] string itemCode, [ApiParameter("批次")] string lotCode, [ApiParameter("条码")] string barCode, [ApiParameter("盘点单ID")] double billId, [ApiParameter("盘点明细ID")] double billDtlId)
		{
			List<LpnData> lpnData = new List<LpnData>();
			Label packageLabel = AppRuntime.Service.Resolve<PackingLabelExService>().GetPackingLabel(barCode, true);
			if (packageLabel == null)
				throw new ValidationException("条码:{0}不存在".L10nFormat(barCode));
			if (packageLabel.IsScrapped==true)
				throw new ValidationException("条码:{0}已经报废".L10nFormat(barCode));
			if (packageLabel.Item.Code != itemCode)
				throw new ValidationException("条码:{0}的物料:{1}与操作物料不一致".L10nFormat(packageLabel.No, packageLabel.Item.Code));
			// The lot is compared only when the caller supplies one. An empty lotCode accepts any
			// lot on the label.
			if (!string.IsNullOrEmpty(lotCode))
			if (packageLabel.Lot != lotCode)
				throw new ValidationException("条码:{0}的批次:{1}与操作批次不一致".L10nFormat(packageLabel.No, packageLabel.Lot));
			StockCount bill = RF.GetById<StockCount>(billId);
			StockCountDetail billDtl = RF.GetById<StockCountDetail>(billDtlId);
			// Only the first range is read, because a count sheet has a single range. A sheet with
			// no range would leave range null here.
			StockCountRange range = bill.StockCountRangeList.FirstOrDefault();//一个盘点单只有一个盘点范围
			if (isSerialNumber)
			{
				List<LabelEagerData> list = AppRuntime.Service.Resolve<PackingLabelExService>().GetLowestLabelEagerDatas(packageLabel.No);
				List<double> listLabelIds = list.Select(p => p.Id).ToList();
				List<LabelSnLocationData> snList = AppRuntime.Service.Resolve<PackingLabelSnService>().GetLabelSnLocationDatasByLabelIds(listLabelIds);
				if (snList.Count == 0)
					throw new ValidationException("条码:{0}未存在序列号状态表".L10nFormat(packageLabel.No));
				// Only serials in stock, allocated or outbounded are countable. Any other state
				// fails the whole scan.
				if (snList.Any(p => p.SNState != SNState.Stock && p.SNState != SNState.Allocated && p.SNState != SNState.Outbounded))
					throw new ValidationException("序列号状态不是入库、分配、出库状态".L10N());
				ValidReelIdData(billDtl, snList);

				// Serial location checks apply only when the caller asks for them and the range
				// counts by location. Warehouse, location and LPN must then all equal the count
				// line's values, and all three failures share one message.
				if (isLocation && range.CountDimension == CountDimension.Location)
				{
					if (snList.Any(p => p.WarehouseId != billDtl.WarehouseId))
						throw new ValidationException("序列号与盘点明细的位置信息不一致".L10N());
					if (snList.Any(p => p.StorageLocationId != billDtl.StorageLocationId))
						throw new ValidationException("序列号与盘点明细的位置信息不一致".L10N());
					if (snList.Any(p => p.Lpn != billDtl.Lpn))
						throw new ValidationException("序列号与盘点明细的位置信息不一致".L10N());
				}
				//盘点单基本筛选中:单据界面勾选从扫描到的单件开始动态盘点，则不需要按顺序扫描
				if (range.IsConfirmQty == true)
				{
					//存在序列号
					var list1 = snList.Where(p => p.Sn == packageLabel.No).ToList();
					if (list1.Count == 0)
						throw new ValidationException("条码:{0}未存在序列号状态表".L10nFormat(packageLabel.No));
				}
				else
				{
					if (!string.IsNullOrEmpty(packageLabel.PackageNo))
						throw new ValidationException("条码:{0}有上级条码:{1}".L10nFormat(packageLabel.No, packageLabel.PackageNo));
				}
				// The result holds the lowest-level labels under the scanned barcode, and each
				// entry carries the original scan in ScanNo so the handheld can group them.
				lpnData = list.Select(label => new LpnData()
				{
					Id = label.Id,
					ScanNo = barCode,
					No = label.No,
					Lot = label.Lot,
					Qty = label.Qty,
					ItemId = label.ItemId.Value,
					ItemCode = label.ItemCode,
					ItemName = label.ItemName,
					ItemUnit = label.ItemUnitName,
					ItemExtProp = label.ItemExtProp,
					ItemExtPropName = label.ItemExtPropName,
				}).ToList();
			}
			else
			{
				lpnData.Add(new LpnData()
				{
					Id = packageLabel.Id,
					ScanNo = barCode,
					No = packageLabel.No,
					Lot = packageLabel.Lot,
					Qty = packageLabel.Qty,
					ItemId = packageLabel.ItemId.Value,
					ItemCode = packageLabel.ItemCode,
					ItemName = packageLabel.ItemName,
					ItemUnit = packageLabel.ItemUnitName,
					ItemExtProp = packageLabel.ItemExtProp,
					ItemExtPropName = packageLabel.ItemExtPropName
			});
			}
			return lpnData;
		}

	    /// <summary>
	    /// This is an overridable hook called after the serial state check and before the location
	    /// checks. It does nothing here.
	    /// </summary>
	    public virtual void ValidReelIdData(StockCountDetail billDtl, IList<LabelSnLocationData> snList)
	    {

	    }


		/// <summary>
		/// 按任务盘点：确认任务
		/// </summary>
		/// <param name="data">确认任务信息 </param>
		[ApiService("按任务盘点：确认任务")]
		public virtual void SubmitCountTasks([ApiParameter("确认任务信息")]SubmitCountTaskData data)
		{
            var datas = new List<SubmitCountTaskData> {data };
			if (datas.Count == 0)
				throw new ValidationException("提交信息为空".L10N());
            // The running-state check happens only for an existing task id whose task is found. A
            // missing task passes on to submission.
            if (data.TaskId > 0)
            {
				var taskData = RF.GetById<TaskManagement>(data.TaskId);
				if (taskData != null)
                {
					if (taskData.State != TaskState.Inprocess)
						throw new ValidationException("任务:[{0}]状态不是执行中".L10nFormat(taskData.No));
				}
            }
			if (data.BarcodeList != null && data.BarcodeList.Count > 0)
			{
				// Serials are de-duplicated first, so the existence count is compared against
				// distinct serials. A serial scanned twice does not trip the scrapped check.
				List<string> snList = data.BarcodeList.Select(p => p.Sn).Distinct().ToList();
				int hasSonCount = AppRuntime.Service.Resolve<PackingLabelExService>().CheckHasSonCount(snList);
				if (hasSonCount > 0)
					throw new ValidationException("扫描的序列号存在下级包装".L10N());
				var existsCount = AppRuntime.Service.Resolve<PackingLabelExService>().CheckLabelExists(snList);
				// Any shortfall between labels found and serials sent is reported as scrapped
				// data.
				if (existsCount != snList.Count)
					throw new ValidationException("扫描的序列号存在已报废状态数据".L10N());
				var snDatas = AppRuntime.Service.Resolve<PackingLabelSnService>().GetLabelSnBaseDatas(snList);
				if (snDatas.Any(p => p.SNState != SNState.Stock && p.SNState != SNState.Allocated && p.SNState != SNState.Outbounded))
					throw new ValidationException("扫描的序列号存在不是入库、分配、出库状态的数据".L10N());
				var bill = RF.GetById<StockCount>(data.BillId, new EagerLoadOptions().LoadWithViewProperty());
				// A serial already recorded on the sheet's serial tab cannot be submitted again.
				if (bill.StockCountSnList.Any(p => snList.Contains(p.SN)))
					throw new ValidationException("扫描的序列号在盘点单:[{0}]的序列号页签中有重复".L10nFormat(bill.No));
			}
			SubmitTask(datas);
		}

		private void SubmitTask(List<SubmitCountTaskData> datas)
		{
			var data = datas.FirstOrDefault();
			// A nonzero TaskId updates the existing task. Zero means no task exists, and a count
			// detail line is created from the first entry instead.
			if (data.TaskId != 0)
			{
				UpdateTaskData(datas);
			}
			else
			{
				CreateCountDtlData(data);
			}
		}

		/// <summary>
		/// 按任务盘点：获取盘点单数据
		/// </summary>
		/// <param name="warehouseId">仓库Id </param>
		/// <param name="keyword">查询关键字 </param>
		/// <param name="queryDate">日期 </param>
		/// <param name="pageNumber">页号 </param>
		/// <param name="pageSize">页码 </param>
		/// <returns>返回盘点单集合：List<InvCountData></returns>
		[ApiService("按任务盘点：获取盘点单数据")]
		[return: ApiReturn("返回盘点单集合：List<InvCountData>")]
		public virtual List<InvCountData> GetInvCountDatas([ApiParameter("仓库Id")]double warehouseId, [ApiParameter("查询关键字")]string keyword, [ApiParameter("日期")]string queryDate, [ApiParameter("页号")]int pageNumber, [ApiParameter("页码")]int pageSize)
		{
			return GetInvCounts(warehouseId, keyword, queryDate, pageNumber, pageSize, false);
		}

		/// <summary>
		/// 按任务盘点：获取任务组数据
		/// </summary>
		/// <param name="warehouseId">仓库Id </param>
		/// <param name="billId">单据Id </param>
		/// <param name="taskGroupId">任务组ID</param>
		/// <returns>返回任务组数据：TaskGroupData</returns>
		[ApiService("按任务盘点：获取任务组数据")]
		[return: ApiReturn("返回任务组数据：TaskGroupData")]
		public virtual TaskGroupData GetCountTaskGroupData([ApiParameter("仓库Id")]double warehouseId, [ApiParameter("单据Id")]double billId, [ApiParameter("任务组ID")]double? taskGroupId = null)
		{
			return GetCountTaskData(warehouseId, billId, taskGroupId, false);
		}

		/// <summary>
		/// 按任务盘点：获取任务组数据
		/// </summary>
		/// <param name="warehouseId">仓库Id </param>
		/// <param name="billId">单据Id </param>
		/// <param name="taskGroupId">任务组ID</param>
		/// <returns>返回任务组数据：TaskGroupData</returns>
		[ApiService("按任务盘点：获取任务组数据")]
		[return: ApiReturn("返回任务组数据：TaskGroupData")]
		public virtual TaskGroupData GetCountScanLocData([ApiParameter("单据Id")]double billId, [ApiParameter("任务组Id")]double? taskGroupId,[ApiParameter("是否新增盘盈")] bool isNewAdd, [ApiParameter("仓库ID")]double? warehouseId = null, [ApiParameter("库区ID")]double? areaId = null, [ApiParameter("库位ID")]double? locId = null)
		{
			return GetCountScanLocDataCommon(billId, isNewAdd, warehouseId, areaId, locId, false, taskGroupId);
		}


		private void ValidateScanLocCountWarehouse(Warehouse warehouse, StockCount bill, StockCountRange range)
		{
			if (warehouse == null || warehouse.State == State.Disabled)
			{
				throw new ValidationException("仓库不存在或已禁用!".L10N());
			}

			// Unlike the location check, the warehouse must be listed in the range, and an empty
			// warehouse list rejects every warehouse.
			if (!range.Warehouses.Contains(warehouse.Code))
			{
				throw new ValidationException("仓库:[{0}]不包含在盘点单:[{1}]基本筛选仓库条件下".L10nFormat(warehouse.Code, bill.No));
			}
		}

		private void ValidateScanLocCountLocation(StorageLocation loc, StockCount bill, StockCountRange range)
		{
			if (loc == null || loc.State == State.Disabled)
			{
				throw new ValidationException("库位不存在或已禁用!".L10N());
			}
			// For locations, areas and warehouses, an empty range list means no restriction, and a
			// non-empty list requires the location's code to be in it.
			if (range.Loacations.Any() && !range.Loacations.Contains(loc.Code))
			{
				throw new ValidationException("库位:[{0}]不包含在盘点单:[{1}]基本筛选库位条件下".L10nFormat(loc.Code, bill.No));
			}
			if (range.Areas.Any() && !range.Areas.Contains(loc.AreaCode))
			{
				throw new ValidationException("库位:[{0}]不包含在当前库区下".L10nFormat(loc.Code, bill.No));
			}
			if (range.Warehouses.Any() && !range.Warehouses.Contains(loc.WarehouseCode))
			{
				throw new ValidationException("库位:[{0}]不包含在当前仓库下！".L10nFormat(loc.Code, bill.No));
			}
		}

		/// <summary>
		/// 按任务盘点：获取物料扩展属性数据
		/// </summary>
		/// <param name="itemCode">物料编码 </param>
		/// <returns>返回物料扩展属性数据：List<ExtensionData></returns>
		[ApiService("按任务盘点：获取物料扩展属性数据")]
		[return: ApiReturn("返回物料扩展属性数据：List<ExtensionData>")]
		public virtual List<ExtensionData> GetCountScanItemCodeData([ApiParameter("物料编码")]string itemCode)
		{
			Item item = AppRuntime.Service.Resolve<ItemController>().GetItem(itemCode);
			List<ExtensionData> datas = new List<ExtensionData>();
			// Items without extended properties return an empty list, not null.
			if (item.EnableExtendProperty == true)
			{
				var itemPropertys = AppRuntime.Service.Resolve<ItemController>().GetItemPropertys(item.Id);
				// Properties are grouped by definition name and id, so each ExtensionData lists
				// every value of one property.
				var itemPropertyValues = itemPropertys.GroupBy(p => new { Name = p.DefinitionName, Id = p.DefinitionId }).Distinct().ToList();
				itemPropertyValues.ForEach(p =>
				{
					ExtensionData data = new ExtensionData();
					data.ItemName = item.Name;
					data.name = p.Key.Name;
					data.id = p.Key.Id;
					data.valList = p.Select(q => q.Value).ToList();
					datas.Add(data);
				});
			}
			return datas;
		}

		/// <summary>
		/// 按任务盘点：获取盘点任务
		/// </summary>
		/// <param name="warehouseId">仓库Id </param>
		/// <param name="taskGroupId">任务组Id </param>
		/// <param name="itemCode">物料编码 </param>
		/// <returns>返回待盘点任务：CountTaskData</returns>
		[ApiService("按任务盘点：获取盘点任务")]
		[return: ApiReturn("返回待盘点任务：CountTaskData")]
		public virtual CountTaskData GetCountTaskDataByItemCode([ApiParameter("仓库Id")]double warehouseId, [ApiParameter("任务组Id")]double taskGroupId,[ApiParameter("物料编码")] string itemCode, [ApiParameter("是否复盘")]bool isRecount)
		{
			var taskController = AppRuntime.Service.Resolve<TaskController>();
			var itemCtl= AppRuntime.Service.Resolve<ItemExtController>();
			// CountState is matched against the negation of isRecount. A first count (isRecount
			// false) selects tasks whose CountState is true, and a recount selects those whose
			// CountState is false.
			List<TaskManagement> tasks = taskController.GetTaskManagementData(OperationType.InventoryCount, warehouseId, taskGroupId, null, false, ecs => { ecs.Filter.And(p => p.ItemCode == itemCode); ecs.Filter.And(p => p.CountState == !isRecount); });
			if (tasks.Count == 0)
			{
				throw new ValidationException("查询不到任务数据,请检查输入的数据!".L10N());
			}
			// When several tasks match the item, the one with the lowest Id is returned, so
			// repeated calls return the same task until its state changes.
			TaskManagement task = tasks.OrderBy(p => p.Id).FirstOrDefault();
			StockCount doc = RF.GetById<StockCount>(task.BillId, new EagerLoadOptions().LoadWithViewProperty());
			StockCountDetail docDtl = RF.GetById<StockCountDetail>(task.BillDtlId, new EagerLoadOptions().LoadWithViewProperty());
			ItemStockData itemMaster = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(task.ItemId.Value);
			CountTaskData data = new CountTaskData()
			{
				TaskId = task.Id,
				TaskNo = task.No,
				ItemId = task.ItemId.GetValueOrDefault(),
				ItemCode = task.ItemCode,
				ItemName = task.ItemName,
				SpecificationModel = task.ItemSpecificationModel,
				UnitCode = task.ItemUnitName,
				Qty = task.Qty,
				Lot = task.SuggestLotCode,
				FromAreaCode = task.FromAreaCode,
				FromLocCode = task.SuggestFromLocCode,
				FromLpn = task.SuggestFromLpn,
				ProjectNo = task.ProjectNo,
				StorerCode = task.StorerCode,
				Task_No = task.TaskNo,
				BillId = task.BillId,
				BillDtlId = task.BillDtlId,
				ActualCountQty = task.ActualQty
			};
			StockCountRange rang = doc.StockCountRangeList.FirstOrDefault();
			// A sheet without a range turns off dynamic, blind, forced-scan and confirm-quantity
			// behaviour.
			data.IsDynamicOnhand = rang == null ? false : rang.IsDynamicOnhand;
			data.IsBlindCount = rang == null ? false : rang.IsBlindCount;
			if (rang != null)
			{
				// Blind counting hides the expected quantity from the operator, and this takes
				// precedence over dynamic on-hand.
				if (rang.IsBlindCount)
				{
					data.StrQty = "***";
				}
				else
				{
					if (rang.IsDynamicOnhand)
					{
						// Dynamic on-hand reads the live quantity for the count line's location,
						// lot, LPN and state, rather than the quantity frozen on the task.
						data.StrQty = GetQty(warehouseId, task.BillDtlId);
					}
					else
					{
						data.StrQty = task.Qty.ToString();
					}
				}
			}
			else
			{
				// With no range, the quantity shown is an empty string rather than the task
				// quantity.
				data.StrQty = string.Empty;
			}
			data.IsForceScan = rang == null ? false : rang.IsForceScan;
			data.IsConfirmQty = rang == null ? false : rang.IsConfirmQty;
			data.IsLocation = false;
			data.IsSerialNumber = itemCtl.CheckIsSerialNumber(itemMaster);
			data.IsLocation = itemCtl.CheckIsLocation(itemMaster);
			// A missing on-hand state is sent as 0.
			data.OnhandState = (int)(docDtl.OnhandState == null ? 0 : docDtl.OnhandState.Value);
			data.OnhandStateShow = docDtl.OnhandState.ToLabel();
			data.ItemExtProp = task.ItemExtPropName;
			data.ItemExtPropName = task.ItemExtPropName;
			data.CountTaskNo = docDtl.TaskNo;
			return data;
		}
	}
}
