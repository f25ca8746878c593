/*
 * Implements scan-based reverse picking of a shipping order through three API services, used in
 * order: load the order, check a scanned label against it, then submit. The first service finds
 * the order in the warehouse and rejects it if every unshipped serial is packed, if no assignment
 * line is picked with shipped quantity below picked quantity, or if such a line's detail is
 * reported for inspection. It returns those reversible lines with their outstanding quantity. The
 * second service checks the label's serial record and its lowest-level labels against the order,
 * then returns per-label item, lot and picking-location data. Submission is handed on unchanged.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Api;
using CYVIVO.Domain.Validation;
using CYVIVO.Rbac;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Inspections;
using CYVIVO.Services;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using System.Transactions;
using CYVIVO.EventMessages.WMS;
using CYVIVO;
using CYVIVO.Items;

#region EventMessage +
using CYVIVO.EventMessages.WMS.Shipment;
#endregion

namespace CYVIVO.WMS.Shipment.Interfaces
{	
	public partial class ShipmentController: DomainController, IShipmentService
	{
		#region 扫描反拣
		/// <summary>
		/// 扫描反拣:获取扫描发运单号数据
		/// </summary>
		/// <param name="warehouseId">仓库Id</param>
		/// <param name="soNo">发运单号</param>
		/// <returns></returns>
		[ApiService("扫描反拣：获取扫描发运单号数据")]
		[return: ApiReturn("返回扫描发运单号数据：UnPickOrderData")]
		public virtual UnPickOrderData GetScanSoUnPickingOrderDatas([ApiParameter("仓库Id")] double warehouseId, [ApiParameter("发运单号")] string soNo)
		{
			var unPickOrder = new UnPickOrderData();
			// The order number is matched with Contains, so a partial number can match and the
			// first order found is used.
			var so = Query<ShippingOrder>().Where(p => p.ShippingWareHouseId == warehouseId && p.No.Contains(soNo)).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
			ValidateShippingOrder(so, soNo);
			// Only unshipped serial rows are tested, and All is true on an empty sequence, so an
			// order with no unshipped serials also stops here.
			if (so.ShippingOrderSnList.Where(t => !t.IsShipment).All(t => (bool) t.IsDeliveryPacking))
			{
				throw new ValidationException(L10nFormat("发运单号:[{0}]所有序列号均已装箱，请解绑后再反拣",soNo));
			}
			if (!(so.ShippingWareHouseId == warehouseId))
			{
				throw new ValidationException(L10nFormat("发运单号:[{0}]仓库与当前登录仓库不一致",soNo));
			}
			// A line is reversible when it is picked and shipped quantity is below picked
			// quantity; comparisons with a null quantity are false, so such lines never qualify.
			if (!so.ShippingOrderAssignList.Any(p => (bool)p.IsPicking && p.ShippingQty < p.PickingQty))
			{
				throw new ValidationException(L10nFormat("发运单号:[{0}]的订单分配明细行不存在是否拣货=True，并且发货数＜拣货数",soNo));
			}
			// Only detail lines behind reversible assignment lines are checked for the reported
			// inspection state.
			var soDtlIds = so.ShippingOrderAssignList.Where(p => (bool)p.IsPicking && p.ShippingQty < p.PickingQty).Select(p => p.ShippingOrderDetailId).Distinct().ToList();
			if (so.ShippingOrderDetailList.Where(p => soDtlIds.Contains(p.Id)).Any(p => p.QuaInspectionState == QuaInspectionState.Reported))
			{
				throw new ValidationException(L10nFormat("发运单号:[{0}]的明细行质检状态不能等于已报检",soNo));
			}
			
			unPickOrder.ShippingOrder = new PickingOrderData();
			unPickOrder.ShippingOrder.No = soNo;
			unPickOrder.ShippingOrder.ShippingOrderId = so.Id;
			// The display name comes from the customer first, then the supplier, then the
			// enterprise; if none has a positive id, Name stays unset.
			if (so.CustomerId > 0)
				unPickOrder.ShippingOrder.Name = so.CustomerName;
			else if (so.SupplierId > 0)
				unPickOrder.ShippingOrder.Name = so.SupplierName;
			else if (so.EnterpriseId > 0)
				unPickOrder.ShippingOrder.Name = so.EnterpriseName;

			so.ShippingOrderAssignList.Where(p => (bool)p.IsPicking && p.ShippingQty < p.PickingQty)
				.ForEach(p => unPickOrder.UnPickSoOrderAssigns.Add(
					new UnPickSoOrderAssignData
					{
						SoAssignId = p.Id,
						AssignId = p.AssignId,
						ItemId = p.ItemId,
						ItemCode = p.ItemCode,
						ItemName = p.ItemName,
						ItemExtProp = p.ItemExtPropName,
						LotCode = p.LotCode,
						PickingLotId = p.PickingLotId ?? 0,
						PickingLotCode = p.PickingLotCode,
						PickingLocId = p.PickingStorageLocationId ?? 0,
						PickingLocCode = p.PickingLocCode,
						UnPickingQty = (p.PickingQty ?? 0) - (p.ShippingQty ?? 0),
					}));

			return unPickOrder;
		}

		/// <summary>
		/// 扫描反拣:获取扫描标签数据
		/// </summary>
		/// <param name="warehouseId">仓库Id</param>
		/// <param name="scanNo">标签条码</param>
		/// <param name="soNo">发运单号</param>
		/// <returns></returns>
		[ApiService("扫描反拣：获取扫描标签数据")]
		[return: ApiReturn("获取扫描标签数据：ScanPickLabelData")]
		public virtual ScanPickLabelData GetScanPickLabelData([ApiParameter("仓库Id")] double warehouseId, [ApiParameter("标签条码")] string scanNo, [ApiParameter("发运单号")] string soNo)
		{
			// The scanned code must exist as an order serial record that is neither shipped nor
			// packed before anything else is loaded.
			var soSn = ServiceResolver.Resolve<ShippingOrderService>().GetShippingOrderSn(scanNo);
			if (soSn == null) throw new ValidationException("标签不存在");
			if (soSn.IsShipment) throw new ValidationException("该物料已经发货");
			if (soSn.IsDeliveryPacking) throw new ValidationException("该物料装箱，请解绑后再反拣");

			var scanLabelData = new ScanPickLabelData();
			var packingLabel = ServiceResolver.Resolve<PackingLabelExService>().GetPackingLabel(scanNo, false, new EagerLoadOptions().LoadWithViewProperty());

			// These are the lowest-level labels under the scanned label, and each becomes one row
			// of the result.
			var labelListData = ServiceResolver.Resolve<PackingLabelExService>().GetLowestLabelBaseDataExts(scanNo);

			var so = ServiceResolver.Resolve<ShippingOrderService>().GetShippingOrder(soNo);
			ValidateShippingOrder(so, soNo);

			var assignEagerLoad = new EagerLoadOptions();
			assignEagerLoad.LoadWith(ShippingOrderAssignBase.PickingLotProperty);
			// PickingLot is eager-loaded because the non-serial check below compares
			// PickingLot.Code.
			var soAssignList = ServiceResolver.Resolve<ShippingOrderService>().GetShippingOrderAssignList(new List<double> { so.Id }, assignEagerLoad);
			var soSnList = ServiceResolver.Resolve<ShippingOrderService>().GetShippingOrderSns(so.Id);

			// If any lowest-level label is serial-tracked, matching is by serial number; otherwise
			// it is by item, extended property and lot.
			if (labelListData.Any(p => p.IsSequence))
			{
				// ToDictionary throws on a duplicate key, so a serial number repeated among the
				// labels or in the order's serial list fails here.
				var labelSnDIc =
					labelListData.Where(p => p.IsSequence).Select(p => p.No).ToDictionary(p => p);
				var soSnDic = soSnList.Select(p => p.SN).ToDictionary(p => p);
				if (labelSnDIc.Keys.Any(p => !soSnDic.ContainsKey(p)))
				{
					throw new ValidationException(L10nFormat("标签条码:[{0}]最下级条码有不存在发运单号:[{1}]的序列号页签的数据", scanNo, soNo));
				}
				ValidateShippingOrderSns(soSnList.ToList(), labelSnDIc, so.No);

				// Assignment ids are taken from all the order's serial rows, not only from the
				// scanned ones, so any unpicked line among them blocks the scan.
				var assignIds = soSnList.Select(p => p.AssignId).Distinct().ToList();
				if (soAssignList.Where(p => assignIds.Contains(p.AssignId)).Any(p => !(bool)p.IsPicking))
				{
					throw new ValidationException(L10nFormat("发运单号:[{0}]的订单分配明细存在未拣货数据",soNo));
				}
				var dtlIds = soAssignList.Where(p => assignIds.Contains(p.AssignId) && (bool)p.IsPicking).Select(p => p.ShippingOrderDetailId).Distinct().ToList();
				if (ServiceResolver.Resolve<ShippingOrderService>().CheckSoDetailInspection(dtlIds))
				{
					throw new ValidationException(L10nFormat("发运单号:[{0}]的明细行质检状态不能等于已报检",soNo));
				}
			}
			else
			{
				// ItemId.Value throws if a lowest-level label has no item id.
				var labelGroup = labelListData.GroupBy(p=> new {ItemId = p.ItemId.Value, ItemExt=p.ItemExtPropName, lot =p.Lot});
				labelGroup.ForEach(label =>
				{
					var assingList = soAssignList.Where(p => p.ItemId == label.Key.ItemId && p.ItemExtPropName == label.Key.ItemExt && p.PickingLot.Code == label.Key.lot)
						.ToList();
					// Each item, extended-property and lot group needs at least one reversible
					// assignment line, otherwise the whole scan is rejected.
					if(!assingList.Any(p=>p.IsPicking && p.ShippingQty < p.PickingQty))
					{
						throw new ValidationException(L10nFormat("发运单号:[{0}]的订单分配明细行不存在是否拣货=True，并且发货数＜拣货数",soNo));
					}
					//判断明细行质检状态；
					var dtlIds = assingList.Where(p => p.IsPicking && p.ShippingQty < p.PickingQty).Select(p => p.ShippingOrderDetailId).Distinct().ToList();
					if (ServiceResolver.Resolve<ShippingOrderService>().CheckSoDetailInspection(dtlIds))
					{
						throw new ValidationException(L10nFormat("发运单号:[{0}]的明细行质检状态不能等于已报检",soNo));
					}
				});
			}
			
			// Header fields fall back to null or 0 when no packing label is found for the code.
			scanLabelData.LabelData.LabelNo = scanNo;
			scanLabelData.LabelData.ItemCode = packingLabel?.ItemCode;
			scanLabelData.LabelData.ItemName = packingLabel?.ItemName;
			scanLabelData.LabelData.ItemId = packingLabel?.ItemId ?? 0;
			scanLabelData.LabelData.LabelQty = packingLabel?.Qty;

			var itemIds = labelListData.Where(a => a.ItemId > 0).Select(a => a.ItemId.Value).Distinct().ToList();
			// Items are loaded once into a dictionary, so the per-label loop below does no further
			// lookups.
			var itemDic = ServiceResolver.Resolve<ItemController>().GetItemList(itemIds).ToDictionary(p => p.Id, p => p);
			labelListData.ForEach(label =>
			{
				var item = itemDic.GetValue(label.ItemId);

				var labelSnData = new LabelSnData();
				labelSnData.Sn = label.No;
				labelSnData.ItemId = label.ItemId ?? 0;
				labelSnData.ItemCode = item?.Code;
				labelSnData.ItemName = item?.Name;
				labelSnData.ItemExtProp = label.ItemExtPropName;
				labelSnData.LotCode = label.Lot;
				labelSnData.Qty = label.Qty;
				labelSnData.IsSerial = label.IsSequence;
				labelSnData.ItemUnitName = item?.UnitName;

				if (soSnList.Any() && label.IsSequence)
				{
					// Serial labels were already checked against the order's serials, so a
					// matching serial row is expected here and supplies the assignment id.
					var soSnData = soSnList.FirstOrDefault(q => q.SN == label.No);
					labelSnData.AssignId = soSnData.AssignId;
					
					// The picking location comes from the first reversible line with that
					// assignment id; it is null if none remains reversible.
					var soAssign = soAssignList.FirstOrDefault(p => p.AssignId == soSnData.AssignId && (bool)p.IsPicking && p.ShippingQty < p.PickingQty);
					labelSnData.PickLocCode = soAssign?.PickingLocCode;
				}
				else
				{
					// Non-serial labels carry no assignment id and take the location of the first
					// reversible line with the same item, extended property and lot code.
					labelSnData.AssignId = string.Empty;
					var soAssign = soAssignList.FirstOrDefault(p => p.ItemId == label.ItemId && p.ItemExtPropName == label.ItemExtPropName && p.PickingLotCode == label.Lot && (bool)p.IsPicking && p.ShippingQty < p.PickingQty);
					labelSnData.PickLocCode = soAssign?.PickingLocCode;
				}
				
				scanLabelData.LabelSnDatas.Add(labelSnData);
			});
			return scanLabelData;
		}

		/// <summary>
		/// 扫描反拣:提交扫描反拣数据
		/// </summary>
		/// <param name="submitData">提交扫描反拣数据</param>
		[ApiService("扫描反拣：提交扫描反拣数据")]
		public virtual void SubmitScanUnPicking([ApiParameter("提交扫描反拣数据")] SubmitScanUnPickData submitData)
		{
			// The whole submission is passed to SubmitScanUnPickingData.
			SubmitScanUnPickingData(submitData);
		}
		#endregion
	}
}
