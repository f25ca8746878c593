/*
 * Builds, without posting, the inventory-transaction inputs for wave-plan assignments. One method
 * describes a pick move from the picking location to the target. The other describes releasing
 * allotted quantity in place when an allotment is cancelled. Each returns an InvCollectData that
 * carries the stock move, the bill and detail references, the item, the lot and the detail's
 * extended properties.
 */
using CYVIVO.Services;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Domain;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Core.Enums;

namespace CYVIVO.WMS.Shipment
{
	public partial class WavePlanController : DomainController
	{
		#region 波次计划分配明细生成库存交易
		/// <summary>
		/// The lot is the picking lot. The onhand state on both sides comes from the picking onhand
		/// when its id is set, and otherwise from the assigned onhand.
		/// </summary>
		public virtual InvCollectData WavePlanAssignPickingInvTransaction(WavePlan wavePlan, WavePlanDetail wavePlanDetail, WavePlanAssign wavePlanAssign, string employeeNo
			,bool isFromAllottedQty= true)
		{
			StockTrans stockTrans = new StockTrans
			{
				FromLocationId = wavePlanAssign.PickingStorageLocationId.Value,
				FromLpn = wavePlanAssign.PickingLpn,
				FromOnhandState = wavePlanAssign.PickingLotLpnOnhandId.HasValue ? wavePlanAssign.PickingLotLpnOnhand.State : wavePlanAssign.LotLpnOnhand.State,
				ToLocationId = wavePlanAssign.TargetStorageLocationId.Value,
				ToLpn = wavePlanAssign.TargetLpn,
				ToOnhandState = wavePlanAssign.PickingLotLpnOnhandId.HasValue ? wavePlanAssign.PickingLotLpnOnhand.State : wavePlanAssign.LotLpnOnhand.State,
				Qty = wavePlanAssign.PickingQty.Value,
			};

			InvTransactionData invTransactionData = new InvTransactionData
			{
				BillNo = wavePlan.Code,
				BillId = wavePlan.Id,
				BillDetailNo = wavePlanDetail.LineNo,
				BillDetailId = wavePlanDetail.Id,
				EmployeeNo = employeeNo,
				Remark = wavePlanAssign.Remark,
				StorerCode = wavePlan.ShipperCode,
				ProjectNo = wavePlanAssign.ProjectNo,
				TaskNo = wavePlanAssign.TaskNo,
				OrderType = wavePlan.OrderType,
				TransactionType = TransactionType.WavePlanAssignPicking,
				TransactionId = wavePlan.TransactionId
			};

			InvCollectData invCollectData = new InvCollectData() { };

			invCollectData.item = wavePlanAssign.Item;
			invCollectData.lot = wavePlanAssign.PickingLot;
			invCollectData.stockTrans = stockTrans;
			invCollectData.baseTransactionData = invTransactionData;  
			invCollectData.isFromAllottedQty = isFromAllottedQty;
			invCollectData.isToAllottedQty = true;
			invCollectData.isValidateState = false;
			invCollectData.ItemExtProp = wavePlanDetail.ItemExtProp;
			invCollectData.ItemExtPropName = wavePlanDetail.ItemExtPropName;
			// State validation is on only for value-added-service and transportation-service
			// waves, which replaces the false set above.
			var isSO = false;
			if (wavePlan.OrderType == OrderType.WavePlanForValueAddedService || wavePlan.OrderType == OrderType.WavePlanForTransportationService)
				isSO = true;
			invCollectData.isValidateState = isSO;

			return invCollectData;
		}

		/// <summary>
		/// Checks the assignment and the plan for null, but not the detail, which is read below.
		/// </summary>
		public virtual InvCollectData AddWaveAllotInvCollectData(WavePlan plan
			,WavePlanDetail detail,WavePlanAssign assign, string employeeNo, int type)
		{
			var invCollect = new InvCollectData();
			if (assign == null)
			{
				throw new CYVIVO.Domain.Validation.ValidationException("没有事务交易数据!".L10N());
			}
			if (plan == null)
			{
				throw new CYVIVO.Domain.Validation.ValidationException("没有波次计划数据!".L10N());
			}

			// The source and destination are the same location and LPN, so only the allotted
			// quantity changes, by a negative amount.
			var stockTrans = new StockTrans
			{
				FromLpn = assign.Lpn,
				FromLocationId = assign.SourceStorageLocationId,
				FromOnhandState = assign.LotLpnOnhand.State,
				ToLpn = assign.Lpn,
				ToLocationId = assign.SourceStorageLocationId,
				ToOnhandState = assign.LotLpnOnhand.State,
				Qty = -assign.AssignQty
			};
			// Type 0 releases the full assigned quantity. Type 1 releases only the unpicked part;
			// for example, assigned 10 and picked 4 gives -6. Any other type keeps -AssignQty from
			// the initializer.
			if (type == 0)
			{
				stockTrans.Qty = -assign.AssignQty;
			}
			else if (type == 1)
			{
				stockTrans.Qty = -(assign.AssignQty - (assign.PickingQty ?? 0));
			}

			var invTransactionData = new BaseTransactionData
			{
				StorerCode = plan.ShipperCode,
				BillNo = plan.Code,
				BillId = plan.Id,
				BillDetailNo = detail.LineNo,
				BillDetailId = detail.Id,
				TaskNo = assign.TaskNo,
				ProjectNo = assign.ProjectNo,
				OrderType = plan.OrderType,
				TransactionId = plan.TransactionId,
				TransactionType = TransactionType.CancelWavePlanAssign,
				EmployeeNo = employeeNo
				
			};
			invCollect.baseTransactionData = invTransactionData;
			invCollect.item = assign.Item;
			invCollect.lot = assign.Lot;
			invCollect.stockTrans = stockTrans;
			invCollect.isValidateState = false;
			invCollect.ItemExtProp = detail.ItemExtProp;
			invCollect.ItemExtPropName = detail.ItemExtPropName;
			invCollect.isFromAllottedQty = true;
			return invCollect;
		}

		#endregion

	}
}
