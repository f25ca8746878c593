using CYVIVO;
using CYVIVO.Api;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.WMS.Shipment.Interfaces;
using CYVIVO.WMS.Shipment.PackingRequireBills.Datas;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.WMS.Shipment.ShippingBoxs;
using CYVIVO.Resources;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using System.Data;
using CYVIVO.Services;

namespace CYVIVO.WMS.Shipment.PackingRequireBills {
	public partial class PackingRequireBillController:DomainController {
		[ApiService("国际装箱（挪物料）：提交")]
		public virtual void SubmitMoveItemDatas(
			  [ApiParameter("原纸箱信息")]ScanCartonNoData cartonNoData,
			  [ApiParameter("目标纸箱信息")]ScanCartonNoData toCartonNoData,
			  [ApiParameter("扫描明细")]List<ScanLabelNoData> labels,
			  [ApiParameter("是否已装箱")]bool isBoxed
			) {
			#region 参数验证
			if(cartonNoData == null)
				throw new ValidationException("原纸箱信息为空，不可提交".L10N());
			if(toCartonNoData == null)
				throw new ValidationException("目标纸箱信息为空，不可提交".L10N());
			if(!(labels.Count() > 0))
				throw new ValidationException("扫描明细为空，不可提交".L10N());
			#endregion

			List<string> labelNos = labels.Select(p => p.Sn).ToList();
			var scanShipOrderSns = this.Query<ShippingOrderSn>().Where(p => labelNos.Contains(p.SN)).ToList(new EagerLoadOptions().LoadWithViewProperty());//扫描纸箱SN
			EntityList<PackingRequireBoxDetailLabel> boxDeatilLabels = new EntityList<PackingRequireBoxDetailLabel>();
			// Not yet boxed, so label rows don't exist yet. New ones are built for the source box
			// and re-pointed to the target box when saved.
			if(!isBoxed) {
				foreach(var item in scanShipOrderSns) {
					PackingRequireBoxDetailLabel label = new PackingRequireBoxDetailLabel()
					{
						PackingRequireBoxDetailId = cartonNoData.BoxId,
						ShippingOrderSnId = item.Id,
					};
					boxDeatilLabels.Add(label);
				}
			} else {
				boxDeatilLabels = this.Query<PackingRequireBoxDetailLabel>().Where(p => p.PackingRequireBoxDetailId == cartonNoData.BoxId && labelNos.Contains(p.ShippingOrderSn.SN)).ToList(new EagerLoadOptions().LoadWithViewProperty());//原纸箱标签记录
			}
			PackingRequireBill rackingRequireBill = this.Query<PackingRequireBill>().Where(p => p.Id == cartonNoData.BillId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());//国际装箱单
			int maxStart;
			// The new box is numbered after the highest StartAt. Example: max 5 gives box 6. Max
			// throws if the bill has no details.
			maxStart = rackingRequireBill.DetailList.Max(p => p.StartAt);
			var souceBoDtl = rackingRequireBill.BoxDetailList.FirstOrDefault(p => p.Id == cartonNoData.BoxId);//原纸箱装箱明细
			var sourceRequireDetailItems = this.Query<RequireDetailItem>().Where(p => p.PackingRequireDetailId == cartonNoData.RequireDetailId).ToList();
			// The key is item id plus BOM number. It must match the item id plus LotAtt08 key
			// built for the scanned groups. A repeated item/BOM pair in the source list makes
			// ToDictionary throw.
			var sourceRequireDetailItemDic = sourceRequireDetailItems.ToDictionary(p => p.ItemId.ToString() + "_" + p.BomNumber);
			var sourceInstallItemQtyDic = new Dictionary<string, decimal>();
			var boxDetailLabelDatas = GetBoxDetailLabelDatas(cartonNoData.BoxId);
			if(boxDetailLabelDatas != null && boxDetailLabelDatas.Count > 0) {
				sourceInstallItemQtyDic = boxDetailLabelDatas
					.GroupBy(p => p.ItemId.ToString() + "_" + p.LotAtt08)
					.ToDictionary(p => p.Key, p => p.Sum(e => e.Qty));
			}
			// Example: item rows with BoxQty 10 and label records totalling 4 leave the source box
			// at 6.
			souceBoDtl.BoxQty = sourceRequireDetailItems.Sum(p => p.BoxQty) - boxDetailLabelDatas.Sum(p => p.Qty);//原纸箱的箱内数量=物料清单的箱内数量-扫描标签数量

			var toReqDtl = rackingRequireBill.DetailList.FirstOrDefault(p => p.Id == toCartonNoData.RequireDetailId);
			var toBoDtl = rackingRequireBill.BoxDetailList.FirstOrDefault(p => p.Id == toCartonNoData.BoxId);
			var toRequireDetailItems = this.Query<RequireDetailItem>().Where(p => p.PackingRequireDetailId == toCartonNoData.RequireDetailId).ToList();
			var toInstallItemQtyDic = new Dictionary<string, decimal>();
			var toBoxDetailLabelDatas = GetBoxDetailLabelDatas(toCartonNoData.BoxId);
			if(toBoxDetailLabelDatas != null && toBoxDetailLabelDatas.Count() > 0) {
				toInstallItemQtyDic = toBoxDetailLabelDatas
					.GroupBy(p => p.ItemId.ToString() + "_" + p.LotAtt08)
					.ToDictionary(p => p.Key, p => p.Sum(e => e.Qty));
			}
			var dtlIds = toRequireDetailItems.Select(t => t.PackingRequireDetailId).Distinct(); //有这个纸箱的装箱单ID
			var requireDetailItems = this.Query<RequireDetailItem>().Where(t => dtlIds.Contains(t.PackingRequireDetailId)).Select(t=>new { Packing_Require_Detail_Id=t.PackingRequireDetailId,Battery_Qty=t.BatteryQty}).ToList();
			if(toBoDtl != null)
				toBoDtl.BoxQty = toRequireDetailItems.Sum(p => p.BoxQty) - toBoxDetailLabelDatas.Sum(p => p.Qty);

			if(toCartonNoData.IsNew) {
				// A null PackingNum counts as 0, so the first added box makes it 1.
				rackingRequireBill.PackingNum = (rackingRequireBill.PackingNum ?? 0) + 1;
				CartonPackSpecification cartonPackSpecification = CYVIVO.Domain.RF.GetById<CartonPackSpecification>(toCartonNoData.CartonId, new EagerLoadOptions().LoadWithViewProperty());//复制的纸箱规格
				toReqDtl = new PackingRequireDetail();
				toReqDtl.GenerateId();
				toReqDtl.PackingRequireBillId = rackingRequireBill.Id;
				toReqDtl.BoxDefinition = (maxStart + 1).ToString();
				toReqDtl.BoxQty = 1;
				toReqDtl.StartAt = maxStart + 1;
				toReqDtl.EndAt = maxStart + 1;
				toReqDtl.CartonPackSpecificationId = cartonPackSpecification.Id;
				toReqDtl.FullBubbleWeight = cartonPackSpecification.BubbleWeight ?? 0;//气泡材料重量（全装)取复制的纸箱的气泡材料重量
				toReqDtl.Weight = 0;//重量
				toReqDtl.IsCreateBox = true;//是否新建纸箱
				toBoDtl = new PackingRequireBoxDetail();
				toBoDtl.GenerateId();
				toBoDtl.BoxIndex = maxStart + 1;//箱号
				toBoDtl.No = toCartonNoData.BoxNo;//纸箱顺序号
				toBoDtl.CartonPackSpecificationId = cartonPackSpecification.Id;
				toBoDtl.BoxState = BoxState.Finish;
				toBoDtl.BoxQty = scanShipOrderSns.Sum(t => t.Qty);
				toBoDtl.PrintCount = 0;
				toBoDtl.PackingRequireBillId = toReqDtl.PackingRequireBillId;
				toBoDtl.PackingRequireDetailId = toReqDtl.Id;
				// The mark is box index over total boxes, e.g. "6/6".
				toBoDtl.MarkNo = toBoDtl.BoxIndex + "/" + rackingRequireBill.PackingNum;//箱唛
				toBoDtl.BatteryQty = requireDetailItems.Where(x => x.PackingRequireDetailId == toReqDtl.Id).Sum(x => x.BatteryQty);//电池数量
			}

			// Quantities are summed per item and LotAtt08. A scanned label with a null Qty throws
			// at Qty.Value.
			labels.GroupBy(p => new { p.ItemId, p.ItemCode, p.LotAtt08 }).ForEach(e => {
				var item_lotAtt08 = e.Key.ItemId.ToString() + "_" + e.Key.LotAtt08;
				var packingQty = 0M;
				sourceInstallItemQtyDic.TryGetValue(item_lotAtt08, out packingQty);
				RequireDetailItem dtlItem;
				if(sourceRequireDetailItemDic.TryGetValue(item_lotAtt08, out dtlItem)) {
					dtlItem.Qty = dtlItem.Qty - e.Sum(t => t.Qty.Value);//扣减物料数量
					dtlItem.BoxQty = dtlItem.BoxQty - e.Sum(t => t.Qty.Value);
					// When the items were not yet boxed and the target is new, the source packed
					// quantity is kept as is instead of reduced.
					bool isNewAdd = !isBoxed && toCartonNoData.IsNew;
					dtlItem.PackingQty = isNewAdd ? packingQty : packingQty - e.Sum(t => t.Qty.Value);//扣减装箱的物料数
					// A source row whose quantity reaches zero or less is deleted.
					if(dtlItem.Qty <= 0) {
						dtlItem.PersistenceStatus = PersistenceStatus.Deleted;//本标签的物料清单被用完,则删除物料清单
					}
				}
				var toIst = toRequireDetailItems.Where(p => p.ItemId == e.Key.ItemId).FirstOrDefault();
				toInstallItemQtyDic.TryGetValue(item_lotAtt08, out packingQty);
				toBoDtl.BoxQty = toCartonNoData.IsNew ? e.Sum(t => t.Qty.Value) : toBoDtl.BoxQty;
				if(toCartonNoData.IsNew || toIst == null) {
					toRequireDetailItems.Add(new RequireDetailItem()
					{
						PackingRequireDetailId = toReqDtl.Id,
						ItemId = e.Key.ItemId,
						Qty = e.Sum(t => t.Qty.Value),
						BoxQty = e.Sum(t => t.Qty.Value),
						BomNumber = e.Key.LotAtt08,
						PackingQty = e.Sum(t => t.Qty.Value),
					});
				} else if(toIst != null) {
					// Target rows are matched by ItemId only, so a different BOM version is
					// rejected. The throw happens before any save, so the in-memory changes above
					// are never persisted.
					if(toIst.BomNumber != e.Key.LotAtt08) {
						throw new ValidationException("扫描标签的物料【{0}】BOM版本与目标纸箱物料清单中的BOM版本不一致！".L10nFormat(e.Key.ItemCode));
					}
					var q = e.Sum(t => t.Qty.Value);
					toIst.Qty += q;
					toIst.BoxQty += q;
					toIst.PackingQty = packingQty + e.Sum(t => t.Qty.Value);
				}
			});
			if(toReqDtl.PersistenceStatus == PersistenceStatus.New) {
				rackingRequireBill.DetailList.Add(toReqDtl);
			}
			if(toBoDtl.PersistenceStatus == PersistenceStatus.New) {
				rackingRequireBill.BoxDetailList.Add(toBoDtl);
			}
			// All() is also true for an empty list, so a source detail with no item rows gets
			// deleted along with its box details.
			if(sourceRequireDetailItems.All(p => p.PersistenceStatus == PersistenceStatus.Deleted)) {
				rackingRequireBill.DetailList.Where(p => p.Id == cartonNoData.RequireDetailId).ForEach(e => e.PersistenceStatus = PersistenceStatus.Deleted);
				rackingRequireBill.BoxDetailList.Where(p => p.PackingRequireDetailId == cartonNoData.RequireDetailId).ForEach(e => e.PersistenceStatus = PersistenceStatus.Deleted);
			}
			// Renumber the surviving details by StartAt and rebuild the box marks. Example:
			// StartAt 1,2,3,4 with 2 deleted and PackingNum 4 gives 1,2,3, PackingNum 3 and marks
			// "1/3", "2/3", "3/3".
			if(rackingRequireBill.DetailList.Any(p => p.PersistenceStatus == PersistenceStatus.Deleted)) {
				var dtlStarts = rackingRequireBill.DetailList.Where(p => p.PersistenceStatus == PersistenceStatus.Deleted).Select(p => p.StartAt).ToList();
				rackingRequireBill.PackingNum = rackingRequireBill.PackingNum - dtlStarts.Count;
				int index = 1;
				rackingRequireBill.DetailList.Where(p => p.PersistenceStatus != PersistenceStatus.Deleted).OrderBy(p => p.StartAt).ForEach(e => {
					e.StartAt = index;
					e.EndAt = index;
					e.BoxDefinition = index.ToString();
					if(toReqDtl.Id == e.Id) {
						toReqDtl.StartAt = e.StartAt;
						toReqDtl.EndAt = e.EndAt;
						toReqDtl.BoxDefinition = e.BoxDefinition;
					}
					rackingRequireBill.BoxDetailList.Where(p => p.PackingRequireDetailId == e.Id).
						ForEach(t => {
							t.BoxIndex = index;
							t.MarkNo = index + "/" + rackingRequireBill.PackingNum;
							if(toBoDtl.Id == t.Id) {
								toBoDtl.BoxIndex = t.BoxIndex;
								toBoDtl.MarkNo = t.MarkNo;
							}
						});
					index++;
				});
			}
			// All saves share one WMS transaction. If any save or the unbind call throws before
			// Complete, nothing here is committed.
			using(SingleTransactionScope scope = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified)) {
				if(toCartonNoData.IsNew) {
					// The new detail and box detail were added to the bill lists so the
					// renumbering pass would cover them. Here they come out of those lists and are
					// saved on their own.
					rackingRequireBill.DetailList.Remove(toReqDtl);
					rackingRequireBill.BoxDetailList.Remove(toBoDtl);
					CYVIVO.Domain.RepositoryFactory.Save(toReqDtl);
					CYVIVO.Domain.RepositoryFactory.Save(toBoDtl);
				}
				CYVIVO.Domain.RepositoryFactory.Save(rackingRequireBill);
				CYVIVO.Domain.RepositoryFactory.Save(sourceRequireDetailItems); //保存原箱物料清单
				CYVIVO.Domain.RepositoryFactory.Save(toRequireDetailItems); //保存目标箱物料清单
				// This runs after toBoDtl is final, so a new target box already has its generated
				// id. When not boxed, the label rows built above for the source box are created
				// here directly under the target box.
				boxDeatilLabels.ForEach(p => p.PackingRequireBoxDetailId = toBoDtl.Id);//原箱内的SN装到目标箱
				CYVIVO.Domain.RepositoryFactory.Save(boxDeatilLabels);//原箱内的SN装到目标箱

				scanShipOrderSns.ForEach(e => {
					e.IsDeliveryPacking = true;
					e.RePackingNo = rackingRequireBill.No;
				});
				CYVIVO.Domain.RepositoryFactory.Save(scanShipOrderSns); //更新箱号到纸箱SN上
				//更新原箱和目标箱的箱内SN
				UpdateRequireItemsBoxState(sourceRequireDetailItems, cartonNoData.BoxId, null);
				UpdateRequireItemsBoxState(toRequireDetailItems, toBoDtl.Id, null);
				var soIds = labels.Select(p => p.Id).Distinct().ToList();
				UpdateSoRePackingState(soIds);//更新销售订单明细行的是否重新装箱
				var labelNos1 = labels.Select(p => p.Sn).ToList();
				var packageNos = labels.Where(p => p.PackageNo.IsNotEmpty()).Select(p => p.Sn).ToList();
				//解绑RF中标签的箱号
				AppRuntime.Service.Resolve<ShipmentController>().UnbindLabels(packageNos, labelNos1);

				scope.Complete();
			}
		}
	}
}
