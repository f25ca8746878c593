/*
 * Validates a scanned package label against a stock-count bill and turns it into LPN rows, routes
 * submitted count-task data to an update or a create path, and serves task-group, location and
 * item extension-property lookups for task-based counting. Label scanning reads the bill's first
 * count range, which decides whether locations are compared and whether a child label may be
 * scanned. Serial-number mode expands the label to its lowest-level labels and checks their serial
 * status rows before building one row per label.
 */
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
			// In serial-number mode this list is replaced by one row per lowest-level label;
			// otherwise it holds only the scanned label.
			List<LpnData> lpnData = new List<LpnData>();
			Label packageLabel = AppRuntime.Service.Resolve<PackingLabelExService>().GetPackingLabel(barCode, true);
			if (packageLabel == null)
				throw new ValidationException("条码:{0}不存在".L10nFormat(barCode));
			// Checks run in order: label exists, is not scrapped, item matches, then lot matches.
			if (packageLabel.IsScrapped==true)
				throw new ValidationException("条码:{0}已经报废".L10nFormat(barCode));
			if (packageLabel.Item.Code != itemCode)
				throw new ValidationException("条码:{0}的物料:{1}与操作物料不一致".L10nFormat(packageLabel.No, packageLabel.Item.Code));
			// The inner if is the body of this one, so an empty lotCode skips the lot comparison
			// entirely.
			if (!string.IsNullOrEmpty(lotCode))
			if (packageLabel.Lot != lotCode)
				throw new ValidationException("条码:{0}的批次:{1}与操作批次不一致".L10nFormat(packageLabel.No, packageLabel.Lot));
			StockCount bill = RF.GetById<StockCount>(billId);
			StockCountDetail billDtl = RF.GetById<StockCountDetail>(billDtlId);
			// This single range supplies CountDimension and IsConfirmQty for the serial-number
			// checks below.
			StockCountRange range = bill.StockCountRangeList.FirstOrDefault();//一个盘点单只有一个盘点范围
			if (isSerialNumber)
			{
				// A carton holding three reels expands to three lowest-level labels, and their ids
				// fetch the serial status rows.
				List<LabelEagerData> lowestLabels = AppRuntime.Service.Resolve<PackingLabelExService>().GetLowestLabelEagerDatas(packageLabel.No);
				List<double> listLabelIds = lowestLabels.Select(p => p.Id).ToList();
				List<LabelSnLocationData> snList = AppRuntime.Service.Resolve<PackingLabelSnService>().GetLabelSnLocationDatasByLabelIds(listLabelIds);
				if (snList.Count == 0)
					throw new ValidationException("条码:{0}未存在序列号状态表".L10nFormat(packageLabel.No));
				// One serial in a state other than Stock, Allocated or Outbounded rejects the
				// whole scan.
				if (snList.Any(p => p.SNState != SNState.Stock && p.SNState != SNState.Allocated && p.SNState != SNState.Outbounded))
					throw new ValidationException("序列号状态不是入库、分配、出库状态".L10N());
				// Overridable hook, called before the location comparison so subclasses can add
				// checks on the same serial rows.
				ValidReelIdData(billDtl, snList);

				// Runs only when the caller asks for it and the range counts by location; every
				// serial row must then match the detail's warehouse, storage location and LPN.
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
					var scannedSns = snList.Where(p => p.Sn == packageLabel.No).ToList();
					// With IsConfirmQty set, the scanned barcode itself must be a serial number in
					// the rows, so counting can start from any single piece.
					if (scannedSns.Count == 0)
						throw new ValidationException("条码:{0}未存在序列号状态表".L10nFormat(packageLabel.No));
				}
				else
				{
					// Without IsConfirmQty, only a top-level label is accepted: one with a parent
					// package number is rejected.
					if (!string.IsNullOrEmpty(packageLabel.PackageNo))
						throw new ValidationException("条码:{0}有上级条码:{1}".L10nFormat(packageLabel.No, packageLabel.PackageNo));
				}
				// ScanNo carries the raw scanned barcode on every row, tying expanded labels back
				// to one scan; ItemId.Value throws if a label has no item id.
				lpnData = lowestLabels.Select(label => new LpnData()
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
				// Non-serial mode returns the scanned label as one row with its own quantity,
				// without expanding child labels.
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
	    /// Empty here, so the base controller adds no extra serial checks.
	    /// </summary>
	    public virtual void ValidReelIdData(StockCountDetail billDtl, IList<LabelSnLocationData> snList)
	    {

	    }


		private void SubmitTask(List<SubmitCountTaskData> datas)
		{
			// Only the first element is inspected, so datas must be non-empty; a nonzero TaskId
			// sends the whole list to the update path, a zero TaskId sends only this first element
			// to detail creation.
			var data = datas.FirstOrDefault();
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
			// Delegates to the shared task-data helper with false as the last argument.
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
			// Shares the helper with other callers, passing false and the task group id last;
			// isNewAdd flows through unchanged.
			return GetCountScanLocDataCommon(billId, isNewAdd, warehouseId, areaId, locId, false, taskGroupId);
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
			// Items without extension properties yield an empty list.
			if (item.EnableExtendProperty == true)
			{
				var itemPropertys = AppRuntime.Service.Resolve<ItemController>().GetItemPropertys(item.Id);
				// Grouping by definition name and id gives one entry per property definition.
				var itemPropertyValues = itemPropertys.GroupBy(p => new { Name = p.DefinitionName, Id = p.DefinitionId }).Distinct().ToList();
				itemPropertyValues.ForEach(p =>
				{
					ExtensionData data = new ExtensionData();
					data.ItemName = item.Name;
					data.name = p.Key.Name;
					data.id = p.Key.Id;
					// A definition with value rows "red" and "blue" becomes one entry whose
					// valList holds both values.
					data.valList = p.Select(q => q.Value).ToList();
					datas.Add(data);
				});
			}
			return datas;
		}
	}
}
