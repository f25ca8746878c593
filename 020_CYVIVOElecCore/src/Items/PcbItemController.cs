/*
 * Builds combined-item rate rows for PCB items by joining each PcbItemProperty to its
 * PcbPropertyDetail rows and keeping only the requested item ids.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.Data;
using CYVIVO.Domain;
using CYVIVO.Warehouses;
using CYVIVO.ObjectModel;
using CYVIVO.Core;
using CYVIVO.Core.Common;
using CYVIVO.Services;
using CYVIVO.Localization;
using CYVIVO.Items;
using CYVIVO.Items.Items;
using CYVIVO.Elec.Core.Items;
using CYVIVO.EventMessages.APS.CombinedItems;

namespace CYVIVO.Elec.Core.Items
{
	public class PcbItemController : DomainController, ICombinedItem
	{
		public List<CombinedItemRateInfo> GetCombinedItemRateInfos(List<double> comItemIds)
		{
			// An item whose property has three detail rows yields three rows, each pairing that
			// item's id with one detail's ProductId and its Qty as UnitQty.
			return comItemIds.SplitContains(tmpIds => this.Query<PcbItemProperty>()
				.Join<PcbPropertyDetail>((x, y) => x.Id == y.PcbItemPropertyId)
				.Where(p => tmpIds.Contains(p.ItemId))
				.Select((p, q) => new
				{
					CombinedItemID = p.ItemId,
					ItemId = q.ProductId,
					UnitQty = q.Qty,
				}).ToList<CombinedItemRateInfo>().ToList());
		}
	}
}
