/*
 * Builds inventory move bills from LPN onhand records and records the serial numbers being moved.
 * LpnMovesCreateBill rejects empty, allotted or frozen stock and relabelled uninspected LPNs, then
 * passes the bill creation to InvMoveController. LpnCreateMoveSn needs move details already linked
 * to each onhand. For items with no serial model, it marks waiting packing-label serials as in
 * move and adds one move serial row per label through CreateMoveSn.
 */
using CYVIVO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.Domain.Validation;
using CYVIVO.Common;
using CYVIVO.Rbac;
using CYVIVO.EventMessages;
using CYVIVO.CSM;

using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.INV.Move;
using CYVIVO.WMS.INV.Interfaces.Datas;
using CYVIVO.WMS.INV.Interfaces;
using SourceType = CYVIVO.Inventory.Task.SourceType;

namespace CYVIVO.WCS.Move
{
	/// <summary>
	/// 自动搬运，wcs移库调用
	/// </summary>
	public partial class InventoryMoveAutoController:DomainController
	{

		#region 搬运单相关

		/// <summary>
		/// 查询lpn相关库存并处理生成序列号
		/// </summary>
		/// <param name="onhands"></param>
		/// <param name="dtls"></param>
		/// <param name="tarLocId">目标库位id,用来赋值搬运明细目标LPN属性</param>
		/// <param name="targetLpn">目标lpn</param>
		private void LpnCreateMoveSn(EntityList<LotLpnOnhand> onhands, EntityList<InventoryMoveDetail> dtls,double? tarLocId = null,string targetLpn = "")
		{
			var itemMap = AppRuntime.Service.Resolve<ItemExtController>();
			// Only items whose SerialModel is None pass; onhands of other items get no serial
			// rows, and their details keep their targets even when tarLocId is given.
			var stockItems =
				itemMap.GetItemStockData(onhands.Select(_ => _.ItemId).ToList()).Where(_=>_.SerialModel ==  SerialModel.None).Select(_=>_.ItemId).ToList();
				
			onhands.Where(p =>stockItems.Contains(p.ItemId))
				.ForEach(p =>
				{
					var dtl = dtls.FirstOrDefault(f => f.LotLpnOnhandId == p.Id);
					// A missing detail aborts the loop; onhands handled before it stay saved by
					// this method.
					if (dtl == null)
						throw new ValidationException("找不到库存对应的明细[库存Id{0}]".L10nFormat(p.Id));
					
					var packings = AppRuntime.Service.Resolve<PackingLabelExController>().GetLpnPackingLabelSns(p.Id);
					var moveSns = new EntityList<InventoryMoveSn>();
					// Only WaitMove labels are taken; flipping them to InMove means a repeat call
					// on the same LPN finds nothing left to add.
					packings.Where(f=>f.SNState == SNState.WaitMove).ForEach(a =>
					{
						a.SNState = SNState.InMove;
						CreateMoveSn(dtl, moveSns, a);
					});
					
					RepositoryFactory.Save(packings);
					RepositoryFactory.Save(moveSns);
					
					// With no target location the detail is not changed or saved, so targetLpn is
					// ignored.
					if (tarLocId != null)
					{
						dtl.TargetLocationId = tarLocId;
						dtl.TargetLpn = targetLpn;
						RepositoryFactory.Save(dtl);
					}
				});
		}

		private void CreateMoveSn(InventoryMoveDetail dtl, EntityList<InventoryMoveSn> moveSns, PackingLabelSn a)
		{
			InventoryMoveSn moveSn = new InventoryMoveSn();
			moveSn.LineNo =dtl.LineNo;
			moveSn.PackageNo = a.PackingLabelPackageNo;
			moveSn.SN = a.Sn;
			moveSn.Qty = a.Qty;
			moveSn.SourceType = SourceType.InventoryMove;
			moveSn.ItemId = dtl.ItemId;
			moveSn.InventoryMoveId = dtl.InventoryMoveId;
			moveSn.InventoryMoveDetailId = dtl.Id;
			moveSns.Add(moveSn);
		}

		private InventoryMove LpnMovesCreateBill(List<SubmitLpnMoveData> datas, EntityList<LotLpnOnhand> onhands)
		{
			if (onhands.Count == 0)
			{
				throw new ValidationException("LPN库存不存在或不可用".L10N());
			}
			// Example: AllottedQty 0 plus FreezingQty 2 gives 2, so the whole batch is rejected.
			if (onhands.Any( p => p.AllottedQty + p.FreezingQty > 0))
			{
				throw new ValidationException("LPN[{0}]库存已分配或冻结".L10nFormat(datas.FirstOrDefault().SourceLpn));
			}
			
			//不存在质检的库存源lpn和目标lpn必须相等
			if (onhands.Any(p=>p.State == OnhandState.UnQuality))
			{
				var lpns = onhands.Where(p => p.State == OnhandState.UnQuality).Select(p => p.Lpn).Distinct().ToList();
				// Example: uninspected LPN A moved to target A passes; moved to B it fails.
				if (datas.Where(p=>lpns.Contains(p.SourceLpn)).Any(p=>p.SourceLpn != p.TargetLpn))
				{
					throw new ValidationException("未质检库存按LPN移动源LPN必须等于目标LPN".L10N());
				}
			}
			
			// The automated-area flag comes from the first onhand alone.
			return AppRuntime.Service.Resolve<InvMoveController>().CreateBillByOnhands(datas, onhands,onhands.FirstOrDefault().IsAutomatedArea);
		}
		#endregion
		
		
	}
}
