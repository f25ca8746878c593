/*
 * Expands scanned box numbers into their contained serials, and deletes packing-requirement
 * details or requirement items while keeping totals and TailBox quantities in step.
 * ReverseOutBoxLabel maps each scanned box to its packing labels, keeps only eligible
 * shipping-order serials, and turns those serials into collecting rows. The two delete methods
 * require every selected row to still be in Created state. They subtract the removed amounts from
 * the parent bill with update expressions and give the removed quantity back to TailBox records
 * per item and BOM version. They run their writes inside a "WMS" transaction scope, and
 * DeletePackingRequireDetails also renumbers the remaining details through
 * ResetPackingRequireDetailIndex.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.Resources;
using CYVIVO.WMS.Shipment.TailBoxs;

namespace CYVIVO.WMS.Shipment.PackingRequireBills
{
	/// <summary>
	///  国际销售装箱要求Controller
	/// </summary>
	public partial class PackingRequireBillController : DomainController
	{
		/// <summary>
		/// 逆向出箱标签
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		public virtual Datas.InterOutCollectData ReverseOutBoxLabel(Datas.InterOutCollectData data)
        {
			// Rows not flagged as boxes are kept unchanged and start the result list; box rows are
			// dropped and replaced below by the serials they contain.
			var packingRequireBills = data.CollectingDataList.Where(p => p.IsOutBox == false).ToList();//正常采集的SN串号，无包装关系
			var OutBoxData = data.CollectingDataList.Where(p => p.IsOutBox == true).ToList();//已经采集箱号
			List<string> OutBoxNos = OutBoxData.Select(p => p.Sn).ToList();//箱号列表

			//查询出箱包装关系
			var packingLabels = Query<CYVIVO.Packages.ItemLabels.PackingLabel>().Where(p => OutBoxNos.Contains(p.PackageNo)).ToList();
			// Groups labels by box number so each scanned box maps to every label row packed
			// inside it.
			var packingLabelDict = packingLabels.GroupBy(p => p.PackageNo).ToDictionary(p => p.Key, s => s.ToList());

			//装箱明细物料串号
			List<string> sns = packingLabels.Select(p => p.No).ToList();
			// SplitContains runs the query once per chunk of the serial list; only serials on
			// order type 70 for the named sales department that are neither collected nor shipped
			// come back.
			var query = sns.SplitContains(nos => Query<ShippingOrderSn>()
					.LeftJoin<ShippingOrder>((a, b) => a.ShippingOrderId == b.Id)
					.Where<ShippingOrder>((a, b) => nos.Contains(a.SN) 
							&& (int)b.OrderType == 70 
							&& a.IsCollect == false 
							&& b.SalesDepartment == "国际销售部" 
							&& a.IsShipment == false
							)
					.ToList(null,new EagerLoadOptions().LoadWithViewProperty()));

			// When one serial matches several shipping-order rows, only the first is kept.
			var querySns = query.GroupBy(p => p.SN)
				.ToDictionary(p => p.Key, s => s.FirstOrDefault());
			foreach (var outBoxLabel in OutBoxData)
			{
				List<CYVIVO.Packages.ItemLabels.PackingLabel> items = null;
				// A box with no packing labels adds nothing, and a label whose serial was filtered
				// out is skipped, so a box can yield fewer rows than it holds.
				if (packingLabelDict.TryGetValue(outBoxLabel.Sn, out items))
				{
					foreach (var item in items)
					{
						ShippingOrderSn skuSn = null;
						if (querySns.TryGetValue(item.No, out skuSn))
						{
							// Identity, item and quantity come from the shipping-order serial,
							// while package number, packing type and package rule come from the
							// label.
							packingRequireBills.Add(new Datas.CollectingData()
							{
								Id = skuSn.Id,
								IsFromOutBox = true,
								ItemId = skuSn.ItemId,
								ItemCode = skuSn.ItemCode,
								ItemName = skuSn.ItemName,
								Qty = skuSn.Qty,
								Sn = skuSn.SN,
								PackageNo = item.PackageNo,
								PackingTypeId = item.PackingTypeId,
								ItemPackageRuleId = item.ItemPackageRuleId,
								UnitCode = skuSn.UnitCode,
								ShippingOrderId = skuSn.ShippingOrderId
							});
						}
					}
				}
			}
			// The passed object is modified in place and also returned.
			data.CollectingDataList = packingRequireBills;
			return data;
		}

		/// <summary>
		/// 删除出箱标签
		/// </summary>
		/// <param name="dtlIds"></param>
		public virtual void DeletePackingRequireDetails(List<double> dtlIds)
        {
			// An empty selection is rejected before any query runs.
			if (dtlIds.Count() <= 0)
            {
				throw new ValidationException(StringExtension.L10N("未选择删除明细!"));
			}
			//出箱标签明细
			var details = dtlIds.SplitContains(ids => Query<PackingRequireDetail>().Where(p => ids.Contains(p.Id)).ToList(null,new EagerLoadOptions().LoadWithViewProperty()));
			// A single detail outside Created state blocks the whole deletion.
			if (details.Any(p => p.PackingState != PackingState.Created))
            {
				throw new ValidationException(StringExtension.L10N("单据状态不为创建，不能删除需求明细!"));
			}
			//需求明细
			var requireDetailItems = dtlIds.SplitContains(ids => Query<RequireDetailItem>().Where(p => ids.Contains(p.PackingRequireDetailId)).ToList(null, new EagerLoadOptions().LoadWithViewProperty()));
			//物料+BOM版本 对应的采集数量
			var itemNumberToQty = requireDetailItems.GroupBy(p => new { p.ItemId, p.BomNumber }).ToDictionary(p => p.Key, s => s.Sum(q => q.Qty));


			//出箱标签
			var bill = RF.GetById<PackingRequireBill>(details[0].PackingRequireBillId);

			// Built from values read now but executed only inside the transaction; for example,
			// deleting details with BoxQty 2 and 3 from a bill with PackingNum 10 sets it to 5,
			// and the weights drop the same way.
			var updateExpr = DB.Update<PackingRequireBill>()
				.Set(p => p.PackingNum, bill.PackingNum - details.Sum(p=>p.BoxQty))
				.Set(p => p.BubbleWeight, bill.BubbleWeight - details.Sum(p => p.FullBubbleWeight))
				.Set(p => p.Weight, bill.Weight - details.Sum(p => p.Weight))
				.Where(p => p.Id == bill.Id);
			//国际装箱计划
			var tailBoxes = Query<CYVIVO.WMS.Shipment.TailBoxs.TailBox>().Where(p => p.InterPackingPlanNo == bill.InterPackingPlanNo).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
			var interPackingPlans = Query<CYVIVO.WMS.Shipment.InterPackingPlans.InterPackingPlan>().Where(p => p.No == bill.InterPackingPlanNo).ToList(null, new EagerLoadOptions().LoadWithViewProperty());

			// All TailBox rows created below share this number: the first existing box's number
			// for the plan, or a newly issued one.
			string tailBoxNo = string.Empty;
			if (tailBoxes.Count() > 0)
			{
				tailBoxNo = tailBoxes[0].No;
			}
			else
			{
				tailBoxNo = AppRuntime.Service.Resolve<TailBoxController>().GetTailBoxNo();
			}
			// Remaining details are read before the deletion so they can be renumbered afterwards.
			var leftDetails = Query<PackingRequireDetail>().Where(p => p.PackingRequireBillId == bill.Id).ToList().Where(p => !dtlIds.Contains(p.Id)).AsEntityList();
			using (var transactionScope = DbAccesserFactory.TransactionScope("WMS"))
			{
				updateExpr.Execute();
				EntityList<CYVIVO.WMS.Shipment.TailBoxs.TailBox> tailBoxesForUpdate = new EntityList<CYVIVO.WMS.Shipment.TailBoxs.TailBox>();
				foreach (var kvp in itemNumberToQty)
				{

					// Matching is by item and BOM version; with Qty 4, PackQty 6 and 3 returned,
					// the box becomes Qty 7, PackQty 3 and NotPackQty +3.
					var tailBox = tailBoxes.FirstOrDefault(p => p.ItemId == kvp.Key.ItemId && p.BomNumber == kvp.Key.BomNumber);
					if (tailBox != null)
					{
						tailBox.Qty += kvp.Value;
						tailBox.PackQty -= kvp.Value;
						tailBox.NotPackQty += kvp.Value;
					}
					else
					{
						var interPackingPlan = interPackingPlans.FirstOrDefault(p => p.ItemId == kvp.Key.ItemId && p.BomNumber == kvp.Key.BomNumber);
						// With no plan row for the item and BOM pair, a validation exception
						// leaves the scope without calling Complete.
						if (interPackingPlan == null)
						{
							var item = RF.GetById<CYVIVO.Items.Item>(kvp.Key.ItemId);
							throw new ValidationException("不存在物料[{0}]+BOM版本[{1}]的国际装箱计划，请检查!".L10nFormat(item.Code, kvp.Key.BomNumber));
						}

						tailBox = new CYVIVO.WMS.Shipment.TailBoxs.TailBox
						{
							No = tailBoxNo,
							Qty = kvp.Value,
							FullQty = kvp.Value,
							NotPackQty = kvp.Value,
							InterPackingPlanNo = bill.InterPackingPlanNo,
							InterPackingPlanId = interPackingPlan.Id,
							PackingRequireBillId = bill.Id,
							ItemId = interPackingPlan.ItemId,
							CustomerId = interPackingPlan.CustomerId,
							BomNumber = interPackingPlan.BomNumber,
							ProductType = interPackingPlan.ProductType
						};
					}
					tailBoxesForUpdate.Add(tailBox);
				}
				// Rows are deleted by marking PersistenceStatus and saving; items are saved before
				// their details.
				requireDetailItems.ForEach(e => e.PersistenceStatus = PersistenceStatus.Deleted);
				details.ForEach(e => e.PersistenceStatus = PersistenceStatus.Deleted);
				RepositoryFactory.Save(requireDetailItems);
				RepositoryFactory.Save(details);
				RepositoryFactory.Save(tailBoxesForUpdate);

				// Renumbering runs after the deletions, inside the same transaction.
				ResetPackingRequireDetailIndex(leftDetails);
				transactionScope.Complete();
			}

		}

		/// <summary>
		/// 删除国际需求明细
		/// </summary>
		/// <param name="dtlIds"></param>
		public virtual void DeleteRequireDetailItems(List<double> dtlIds)
		{
			if (dtlIds.Count() <= 0)
			{
				throw new ValidationException(StringExtension.L10N("未选择删除明细!"));
			}
			//需求明细
			var requireDetailItems = dtlIds.SplitContains(ids => Query<RequireDetailItem>().Where(p => ids.Contains(p.Id)).ToList(null, new EagerLoadOptions().LoadWithViewProperty()));
			// Here the Created check applies to the selected items themselves, not their details.
			if (requireDetailItems.Any(p => p.PackingState != PackingState.Created))
			{
				throw new ValidationException(StringExtension.L10N("单据状态不为创建，不能删除需求明细!"));
			}
			//物料+BOM版本 对应的采集数量
			var itemNumberToQty = requireDetailItems.GroupBy(p => new { p.ItemId, p.BomNumber }).ToDictionary(p => p.Key, s => s.Sum(q => q.Qty));

			//出箱标签
			var dtl = requireDetailItems[0].PackingRequireDetail;
			// The bill is taken from the first item's detail.
			var bill = RF.GetById<PackingRequireBill>(dtl.PackingRequireBillId);

			//删除需求明细后，更新出箱标签的重量
			var updateExpr = DB.Update<PackingRequireBill>()
				.Set(p => p.Weight, bill.Weight - requireDetailItems.Sum(p => p.Weight))
				.Where(p => p.Id == bill.Id);

			//删除需求明细后，更新出箱标签明细的重量
			var updateDtlExprs = requireDetailItems.GroupBy(p => p.PackingRequireDetailId).Select(g =>
			{
				// Each parent detail's weight drops by the summed weight of its deleted items; the
				// new value is fixed now and written inside the transaction.
				var gDtl = g.First().PackingRequireDetail;
				var gWeight = gDtl.Weight - g.Sum(p => p.Weight);
				var gDtlId = gDtl.Id;
				return DB.Update<PackingRequireDetail>()
					.Set(p => p.Weight, gWeight)
					.Where(p => p.Id == gDtlId);
			}).ToList();

			//国际装箱计划
			var tailBoxes = Query<CYVIVO.WMS.Shipment.TailBoxs.TailBox>().Where(p => p.InterPackingPlanNo == bill.InterPackingPlanNo).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
			// The fallback plan id is later used for new boxes whose item and BOM version have no
			// plan row of their own.
			double interPackingPlanId = 0;
			string tailBoxNo = string.Empty;
			if (tailBoxes.Count() > 0)
			{
				// The fallback plan id comes from the first existing leftover box, whatever its
				// item.
				interPackingPlanId = tailBoxes[0].InterPackingPlanId.GetValueOrDefault();
				tailBoxNo = tailBoxes[0].No;
			}
			else
			{
				// With no TailBox yet, the fallback is the first plan carrying the bill's plan
				// number, and a new box number is issued.
				interPackingPlanId = Query<CYVIVO.WMS.Shipment.InterPackingPlans.InterPackingPlan>().Where(p => p.No == bill.InterPackingPlanNo).FirstOrDefault().Id;
				tailBoxNo = AppRuntime.Service.Resolve<TailBoxController>().GetTailBoxNo();
			}
			var interPackingPlan = Query<CYVIVO.WMS.Shipment.InterPackingPlans.InterPackingPlan>().Where(p => p.Id == interPackingPlanId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
			var interPackingPlans = Query<CYVIVO.WMS.Shipment.InterPackingPlans.InterPackingPlan>().Where(p => p.No == bill.InterPackingPlanNo).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
			using (var transactionScope = DbAccesserFactory.TransactionScope("WMS"))
			{
				updateExpr.Execute();
				updateDtlExprs.ForEach(e => e.Execute());
				EntityList<CYVIVO.WMS.Shipment.TailBoxs.TailBox> tailBoxesForUpdate = new EntityList<CYVIVO.WMS.Shipment.TailBoxs.TailBox>();
				foreach (var kvp in itemNumberToQty)
				{
					var tailBox = tailBoxes.FirstOrDefault(p => p.ItemId == kvp.Key.ItemId && p.BomNumber == kvp.Key.BomNumber);
					if (tailBox != null)
					{
						tailBox.Qty += kvp.Value;
						tailBox.PackQty -= kvp.Value;
						tailBox.NotPackQty += kvp.Value;
					}
					else
					{
						// Unlike DeletePackingRequireDetails, a missing item-specific plan falls
						// back to the default plan instead of throwing, and the customer comes
						// from the bill.
						var itemPlan = interPackingPlans.FirstOrDefault(p => p.ItemId == kvp.Key.ItemId && p.BomNumber == kvp.Key.BomNumber) ?? interPackingPlan;
						tailBox = new CYVIVO.WMS.Shipment.TailBoxs.TailBox
						{
							No = tailBoxNo,
							Qty = kvp.Value,
							FullQty = kvp.Value,
							NotPackQty = kvp.Value,
							InterPackingPlanNo = bill.InterPackingPlanNo,
							InterPackingPlanId = itemPlan != null ? itemPlan.Id : interPackingPlanId,
							PackingRequireBillId = bill.Id,
							ItemId = kvp.Key.ItemId,
							CustomerId = bill.CustomerId,
							BomNumber = kvp.Key.BomNumber,
							ProductType = itemPlan?.ProductType
						};
					}
					tailBoxesForUpdate.Add(tailBox);
				}

				// Only the items are deleted; their details stay, so no renumbering is needed.
				requireDetailItems.ForEach(e => e.PersistenceStatus = PersistenceStatus.Deleted);
				RepositoryFactory.Save(requireDetailItems);
				RepositoryFactory.Save(tailBoxesForUpdate);
				transactionScope.Complete();
			}

		}

		/// <summary>
		/// 重置索引
		/// </summary>
		public virtual void ResetPackingRequireDetailIndex(EntityList<PackingRequireDetail> dtls)
        {
			// Numbering starts at 1 in list order, and each detail takes BoxQty consecutive
			// numbers; BoxQty 3 then 2 gives "1-3" and "4-5".
			int startAt = 1;
			foreach (var dtl in dtls)
			{
				dtl.StartAt = startAt;
				dtl.EndAt = dtl.StartAt + dtl.BoxQty - 1;
				if (dtl.BoxQty == 1)
				{
					// A single box is shown as one number rather than a range.
					dtl.BoxDefinition = dtl.StartAt.ToString();
				}
				else
				{
					dtl.BoxDefinition = dtl.StartAt.ToString() + "-" + dtl.EndAt.ToString();
				}
				startAt += dtl.BoxQty;
			}
			// Saves the whole list without opening its own transaction, so it joins any scope the
			// caller holds.
			RepositoryFactory.Save(dtls);
		}

	}
}
