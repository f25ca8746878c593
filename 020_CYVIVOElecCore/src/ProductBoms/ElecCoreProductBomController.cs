/*
 * Reads product BOMs and flattens them into lists of material rows. GetProductBomDetailByBomId
 * does the main work. It loads a BOM's details and swaps each virtual part for the non-virtual
 * details of that part's default BOM, using the recursive GetVitruItemBom. It then loads deck,
 * property-value and alternative rows for the resulting detail ids in batches of at most 1000, and
 * builds one view-model row per main material plus one per alternative.
 * GetProductBomDetailViewModel and GetProductBomItemByProductId run this expansion over every BOM
 * of a product. GetMainMaterial instead searches the unexpanded details to map an alternative item
 * back to its main material.
 */
using CYVIVO.Domain;
using CYVIVO.Elec.Core.Enums;
using CYVIVO.Items;
using CYVIVO.Resources;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.Elec.Core.ProductBoms
{
	/// <summary>
	/// The virtual query methods share no state; each call reads what it needs through Query and
	/// RF.
	/// </summary>
	public class ElecCoreProductBomController : DomainController
	{
		///<summary>取得主料</summary>
		public virtual Item GetMainMaterial(double productId, double itemId, double? segmentId)
		{
			// A product can own several BOMs, and the details of all of them are pooled before
			// searching.
			var productBoms = Query<ProductBom>().Where(p => p.ProductId == productId).ToList();
			if (productBoms.Count == 0) return null;
			var productBomDetails = new List<ProductBomDetail>();
			foreach (var item in productBoms)
			{
				var list = GetProductBomDetailList(item.Id, segmentId);
				productBomDetails.AddRange(list);
			}
			var productBomDetailIds = productBomDetails.Select(s => s.Id).ToList();
			var productBomDetailAlternativeList = GetProductBomDetailAlternativeList(productBomDetailIds);
			// Only alternatives are searched, so an itemId used only as a main material returns
			// null. If the item substitutes for several details, the first matching alternative
			// wins.
			var altItem = productBomDetailAlternativeList.FirstOrDefault(t => t.ItemId == itemId);
			if (altItem != null)
			{
				// The alternative's BomDetailId points at the detail whose main item is returned.
				var bomDetail = productBomDetails.FirstOrDefault(t => t.Id == altItem.BomDetailId);
				if (bomDetail != null)
				{
					return RF.GetById<Item>(bomDetail.ItemId);
				}
				return null;
			}
			return null;
		}
		///<summary>取得routing元件料號</summary>
		public virtual ProductBomDetailViewModel GetProductBomDetailViewModel(double productId, double itemId, double? segmentId)
		{
			var productBoms = Query<ProductBom>().Where(p => p.ProductId == productId).ToList();
			if (productBoms.Count == 0) return null;
			var productBomDetailViewModels = new List<ProductBomDetailViewModel>();
			foreach (var item in productBoms)
			{
				// With no deck, each detail supplies its own quantity and point. isAlt defaults to
				// true, so alternative rows are searched as well.
				var list = GetProductBomDetailByBomId(item.Id, null, segmentId);
				productBomDetailViewModels.AddRange(list);
			}
			// Each detail's rows come main first, then alternatives, so a match can be an
			// alternative row with IsAltMaterial true. Rows of earlier BOMs are checked before
			// later ones.
			return productBomDetailViewModels.FirstOrDefault(t => t.ItemId == itemId);
		}
		///<summary>取得產品BOM料號列表</summary>
		///<param name="productId">產品ID</param>
		///<param name="keyword">料號或料號品名含關鍵字</param>
		///<param name="deck">工藝面，預設傳主技術面或null，需要合併附屬技術面時要傳null</param>
		///<param name="processSegmentId">工序ID，預設傳null</param>
		///<param name="isAlt">是否需要代用料，預設true</param>
		public virtual EntityList<Item> GetProductBomItemByProductId(PagingInfo pageInfo, double productId, string keyword, Deck? deck = null, double? processSegmentId = null, bool isAlt = true)
		{
			List<double> productBomIds = Query<ProductBom>().Where(p => p.ProductId == productId).Select(p => p.Id).ToList();
			if (productBomIds.Count == 0) return new EntityList<Item>();
			var itemIds = new List<double>();
			foreach (var item in productBomIds)
			{
				// Distinct removes duplicates within one BOM only. Duplicates across BOMs do no
				// harm because the ids are used only in the Contains filter below.
				var list = GetProductBomDetailByBomId(item, deck, processSegmentId, isAlt).Select(p => p.ItemId).Distinct();
				itemIds.AddRange(list);
			}
			// Keyword filtering and paging act on the item table, so pageInfo counts distinct
			// items rather than BOM rows.
			var items = Query<Item>().Where(t => itemIds.Contains(t.Id))
				.WhereIf(!string.IsNullOrWhiteSpace(keyword), p => p.Code.Contains(keyword) || p.Name.Contains(keyword))
				.ToList(pageInfo, new EagerLoadOptions().LoadWithViewProperty());
			return items;
		}
		///<summary>取得主BOM及所有虛擬料的非虛擬料</summary>
		public virtual EntityList<ProductBomDetailViewModel> GetProductBomDetailByBomId(double bomId, Deck? deck = null, double? processSegmentId = null, bool isAlt = true)
		{
			var result = new EntityList<ProductBomDetailViewModel>();
			var bomDetails = GetProductBomDetailList(bomId, processSegmentId);
			// An empty BOM returns at once and skips the three batch loads.
			if (!bomDetails.Any()) return new EntityList<ProductBomDetailViewModel>();
			var newBomDetails = new EntityList<ProductBomDetail>();
			// Virtual parts never appear in the output themselves; only their expanded non-virtual
			// descendants do.
			var virtualProductBomDetails = bomDetails.Where(m => m.ItemIsVirtualPart == true).ToList();
			//若為虛擬料，則加下層非虛擬料到清單(重複呼叫)
			var vitruBoms = GetVitruItemBom(virtualProductBomDetails);
			if (vitruBoms.Any()) newBomDetails.AddRange(vitruBoms);
			//若為非虛擬料，則加到目前的新清單
			var productBomDetailss = bomDetails.Where(m => m.ItemIsVirtualPart == false).ToList();
			if (productBomDetailss.Any())
			{
				// Expanded descendants come first in newBomDetails, then this BOM's own
				// non-virtual details, and result keeps that order.
				newBomDetails.AddRange(productBomDetailss);
			}
			//統一處理
			var productBomDetailIds = newBomDetails.Select(s => s.Id).ToList();
			var productBomDecks = GetProductBomDeckList(productBomDetailIds);
			var bomDetailPropertyValues = GetProductBomDetailPropertyValueList(productBomDetailIds);
			var productBomDetailAlternativeList = GetProductBomDetailAlternativeList(productBomDetailIds);
			foreach (var item in newBomDetails)
			{
				string itemPropertyValue = string.Empty;
				var propertyValues = bomDetailPropertyValues.Where(w => w.DetailId == item.Id).ToList();
				if (propertyValues.Any())
				{
					// Joins values per definition name. For example, Red and Blue under Color plus
					// 10 under Size give "Color：Red、Blue；Size：10".
					var grouplist = propertyValues.GroupBy(p => p.Definition.Name).ToList();
					var array = new string[grouplist.Count];
					for (int i = 0; i < grouplist.Count; i++)
					{
						var values = grouplist[i].Select(p => p.Value);
						array[i] = grouplist[i].Key + "：" + string.Join("、", values);
					}
					itemPropertyValue = string.Join("；", array);
				}
				// With no deck, quantity comes from the detail and point from its GetGssp value.
				if (deck == null)
				{
					result.Add(GetProducBomMainBom(item, item.UnitQty, item.GetGssp(), itemPropertyValue));
					if (isAlt)
					{
						result.AddRange(GetProductBomAltList(productBomDetailAlternativeList, item, item.UnitQty, item.GetGssp(), itemPropertyValue));
					}
				}
				else
				{
					// With a deck, a detail that has no ProductBomDeck row for that deck is
					// dropped, alternatives included. A matching row supplies quantity and point.
					var bomDeck = productBomDecks.FirstOrDefault(w => w.ProductBomDetailId == item.Id && w.Deck == deck);
					if (bomDeck != null)
					{
						result.Add(GetProducBomMainBom(item, bomDeck.UnitQty, bomDeck.Point, itemPropertyValue));
						if (isAlt)
						{
							result.AddRange(GetProductBomAltList(productBomDetailAlternativeList, item, bomDeck.UnitQty, bomDeck.Point, itemPropertyValue));
						}
					}
				}
			}
			return result;
		}
		/// <summary>
		/// Expands virtual parts recursively. For each part's item it finds default BOMs whose
		/// ProductId is that item, keeps their non-virtual details and recurses on their virtual
		/// ones. Returned details keep their own UnitQty, and an empty input gives an empty list.
		/// </summary>
		public virtual List<ProductBomDetail> GetVitruItemBom(List<ProductBomDetail> productBomDetails)
		{
			List<ProductBomDetail> productBomDetailsVitrual = new List<ProductBomDetail>();
			var itemIds = productBomDetails.Select(m => m.ItemId).ToList();
			// Only BOMs flagged IsDefault are expanded, so an item with no default BOM contributes
			// nothing.
			var productBoms = itemIds.SplitContains(tempIds => Query<ProductBom>().Where(w => tempIds.Contains(w.ProductId) && w.IsDefault == true).ToList());
			foreach (var productBom in productBoms)
			{
				var productBomDetail = Query<ProductBomDetail>().Where(w => w.ProductBomId == productBom.Id).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
				if (productBomDetail.Any())
				{
					var newBomDetails = new List<ProductBomDetail>();
					// Splits the child details into virtual (true) and non-virtual (false) groups;
					// a missing key means that group is empty.
					var theVirtualParts = productBomDetail.GroupBy(m => m.ItemIsVirtualPart).ToDictionary(p => p.Key, p => p.ToList());
					//若為虛擬料，則加下層非虛擬料到清單(重複呼叫)
					if (theVirtualParts.ContainsKey(true) && theVirtualParts[true] != null && theVirtualParts[true].Any()) newBomDetails.AddRange(theVirtualParts[true]);

					if (theVirtualParts.ContainsKey(false) && theVirtualParts[false] != null && theVirtualParts[false].Any()) productBomDetailsVitrual.AddRange(theVirtualParts[false]);

					if (newBomDetails.Any())
					{
						var temp = GetVitruItemBom(newBomDetails);
						if (temp.Any())
						{
							productBomDetailsVitrual.AddRange(temp);
						}
					}
				}
			}
			return productBomDetailsVitrual;
		}
		/// <summary>
		/// Builds the main-material row: IsAltMaterial is false, MainMaterialCode is empty, and Id
		/// and BomDetailId both hold the detail's id.
		/// </summary>
		private ProductBomDetailViewModel GetProducBomMainBom(ProductBomDetail bomDetail, decimal unitQty, string point,string itemPropertyValue)
		{
			return new ProductBomDetailViewModel
			{
				Id = bomDetail.Id.ToString(),
				ItemId = bomDetail.ItemId,
				ItemCode = bomDetail.ItemCode,
				ItemName = bomDetail.ItemName,
				SpecificationModel = bomDetail.ItemSpecificationModel,
				UnitQty = unitQty,
				Point = point,
				ItemUnitCode = bomDetail.ItemUnitName,
				IsAltMaterial = false,
				MainMaterialCode = "",
				ProcessSegmentId = bomDetail.ProcessSegmentId,
				ProcessSegmentName = bomDetail.ProcessSegmentName,
				IsSplit = bomDetail.IsSplit,
				BomDetailId = bomDetail.Id,
				LossRate = bomDetail.LossRate,
				ItemPropertyValue =itemPropertyValue
			};
		}
		/// <summary>
		/// Builds one row per alternative of bomDetail. Quantity, point, segment, split flag, loss
		/// rate and property text all come from the main detail. MainMaterialCode and BomDetailId
		/// tie each alternative to its main material, while Id is the alternative's own id.
		/// </summary>
		private EntityList<ProductBomDetailViewModel> GetProductBomAltList(EntityList<ProductBomDetailAlternative> alternativeList, ProductBomDetail bomDetail, decimal unitQty, string point, string itemPropertyValue)
		{
			EntityList<ProductBomDetailViewModel> result = new EntityList<ProductBomDetailViewModel>();
			var productBomDetailAlternatives = alternativeList.Where(w => w.BomDetailId == bomDetail.Id).ToList();
			foreach (var item in productBomDetailAlternatives)
			{
				result.Add(new ProductBomDetailViewModel
				{
					Id = item.Id.ToString(),
					ItemId = item.ItemId,
					ItemCode = item.ItemCode,
					ItemName = item.ItemName,
					SpecificationModel = item.ItemSpecificationModel,
					UnitQty = unitQty,
					Point = point,
					ItemUnitCode = item.ItemUnitName,
					IsAltMaterial = true,
					MainMaterialCode = bomDetail.ItemCode,
					ProcessSegmentId = bomDetail.ProcessSegmentId,
					ProcessSegmentName = bomDetail.ProcessSegmentName,
					IsSplit = bomDetail.IsSplit,
					BomDetailId = bomDetail.Id,
					LossRate = bomDetail.LossRate,
					ItemPropertyValue =itemPropertyValue
				});
			};
			return result;
		}

		///<summary>取得產品BomDetail列表</summary>
		public virtual EntityList<ProductBomDetail> GetProductBomDetailList(double bomId, double? processSegmentId)
		{
			var query = Query<ProductBomDetail>().Where(w => w.ProductBomId == bomId);
			if (processSegmentId != null) query.Where(w => w.ProcessSegmentId == processSegmentId);
			return query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
		}
		///<summary>取得產品BomDetail剖位列表</summary>
		public virtual EntityList<ProductBomDeck> GetProductBomDeckList(List<double> detailIds)
		{
			EntityList<ProductBomDeck> entityList = new EntityList<ProductBomDeck>();
			// Queries in chunks of 1000 ids. For example, 2500 ids run three queries covering
			// 0–999, 1000–1999 and 2000–2499; an empty list runs none and returns an empty list.
			for (int i = 0; i < Convert.ToInt32(Math.Ceiling(detailIds.Count / 1000.0)); i++)
			{
				var cList = detailIds.Skip(i * 1000).Take(1000).ToList();
				entityList.AddRange(Query<ProductBomDeck>().Where(w => cList.Contains(w.ProductBomDetailId)).ToList());
			}
			return entityList;
		}
		///<summary>取得產品BomDetail屬性值列表</summary>
		public virtual EntityList<ProductBomDetailPropertyValue> GetProductBomDetailPropertyValueList(List<double> detailIds)
		{
			EntityList<ProductBomDetailPropertyValue> entityList = new EntityList<ProductBomDetailPropertyValue>();
			// Uses the same 1000-id batching as GetProductBomDeckList, keyed on DetailId.
			for (int i = 0; i < Convert.ToInt32(Math.Ceiling(detailIds.Count / 1000.0)); i++)
			{
				var cList = detailIds.Skip(i * 1000).Take(1000).ToList();
				entityList.AddRange(Query<ProductBomDetailPropertyValue>().Where(w => cList.Contains(w.DetailId)).ToList());
			}
			return entityList;
		}
		///<summary>取得產品BomDetail代用料列表</summary>
		public virtual EntityList<ProductBomDetailAlternative> GetProductBomDetailAlternativeList(List<double> detailIds)
		{
			EntityList<ProductBomDetailAlternative> entityList = new EntityList<ProductBomDetailAlternative>();
			// Uses the same batching, keyed on BomDetailId. View properties are loaded so
			// alternative rows carry item code, name, specification and unit.
			for (int i = 0; i < Convert.ToInt32(Math.Ceiling(detailIds.Count / 1000.0)); i++)
			{
				var cList = detailIds.Skip(i * 1000).Take(1000).ToList();
				entityList.AddRange(Query<ProductBomDetailAlternative>().Where(w => cList.Contains(w.BomDetailId)).ToList(null, new EagerLoadOptions().LoadWithViewProperty()));
			}
			return entityList;
		}
	}
}
