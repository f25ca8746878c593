/*
 * Lists open supply from purchase orders. It selects lines that still have unreceived quantity on
 * orders that are neither closed nor voided, optionally narrowed by receiving warehouse, item and
 * earliest delivery date. The matching lines are loaded, their parent orders are fetched in one
 * call, and each line becomes a PoInfo whose Qty is the unreceived quantity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Common;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.SupplyOnway;

using PurchaseOrderState = CYVIVO.PO.PurchaseOrders.State;

namespace CYVIVO.PO.PurchaseOrders
{
	/// <summary>
	/// 供给 未交数量 订单 的接口实现类
	/// </summary>
	public class SupplyOnwayController : DomainController, ISupplyOnway
	{
		public virtual List<PoInfo> GetPoInfos(List<double> warehouseIds, List<double> itemIds, DateTime? deliveryDate)
		{
			var poInfos = new List<PoInfo>();

			var query = this.Query<PurchaseOrderDetail>();
			// The join keeps only lines with NotReceiveQty above zero, so fully received lines
			// never appear whatever the other filters are.
			var rt = query.Join<PurchaseOrder>((x, y) =>
				x.PurchaseOrderId == y.Id && y.State != PurchaseOrderState.Closed && y.State != PurchaseOrderState.Voided && x.NotReceiveQty > 0);

			//仓库过滤
			if (warehouseIds != null && warehouseIds.Any())
			{
				// A null or empty list means no warehouse filter; when a list is given, orders
				// with no receiving warehouse are dropped.
				rt.Where<PurchaseOrder>((x, y) => y.ReceivingWarehouseId != null && warehouseIds.Contains(y.ReceivingWarehouseId.Value));
			}

			// 物料过滤
			if (itemIds != null && itemIds.Count > 0)
			{
				// Duplicate item ids are removed before the contains expression is built; a null
				// or empty list means no item filter.
				var targetItmes = itemIds.Distinct().ToList();
				var lineFilter = ExpressionEx.CreateContainsExpression<PurchaseOrderDetail>(targetItmes, "y", "ItemId");
				rt.Where(lineFilter);
			}

			//交货日期过滤
			if (deliveryDate != null)
			{
				// The date bound is inclusive: with 2 March given, lines due on 2 March stay and
				// lines due on 1 March are dropped.
				rt.Where(t => t.DeliveryDate >= deliveryDate.Value);
			}

			var poList = rt.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
			var poIds = poList.Select(p => p.PurchaseOrderId).Distinct().ToList();
			// Parent orders are loaded once for the distinct order ids, not once per line.
			var purchaseOrders = AppRuntime.Service.Resolve<PurchaseOrderController>().GetPurchaseOrders(poIds);
			var poDicts = purchaseOrders.ToDictionary(p => p.Id);
			poList.ForEach(p =>
			{
				if (!poDicts.TryGetValue(p.PurchaseOrderId, out var po))
				{
					// One missing order aborts the whole call with a ValidationException, so no
					// partial list is returned.
					throw new ValidationException("采购订单不存在".L10N());
				}

				poInfos.Add(new PoInfo()
				{
					PoNo = p.PurchaseOrderNo,
					PoDtlLineNo = p.LineNo,
					WarehouseId = po.ReceivingWarehouseId,
					PoSourceKey = po.SourceKey,
					SupplierId = po.SupplierId,
					ItemId = p.ItemId,
					ItemExtProp = p.ItemExtProp,
					ItemExtPropName = p.ItemExtPropName,
					DeliveryDate = p.DeliveryDate,
					Qty = p.NotReceiveQty,
					PoDtlSourceKey = p.SourceKey,
				});
			});

			return poInfos;
		}
	}
}
