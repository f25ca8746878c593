/*
 * Looks up, creates and updates item labels, and adjusts their status and remaining quantity.
 * Reads go through Query<ItemLabel>() with optional joins and eager loading. Single-column changes
 * use DB.Update<ItemLabel>() directly, without loading the entity. Long id or label-number lists
 * are cut into batches of 1000, through SplitContains, SplitDataExecute or explicit Skip/Take
 * loops, and the results are merged. The paged search builds one joined flat projection and lets
 * subclasses add filters through an overridable hook, then fills RequireQty per label from a
 * second batched join. GetItemLabel and GetItemLabelByRelationId serve as building blocks for
 * several other lookups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

using CYVIVO.Api;
using CYVIVO.Core.Common;
using CYVIVO.Core.PublicLabels;
using CYVIVO.Core.StockOrders;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Diagnostics;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.WMS.Inventory;
using CYVIVO.Items;
using CYVIVO.Packages.ItemLabels.Datas;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Services;
using CYVIVO.Warehouses;

namespace CYVIVO.Packages.ItemLabels
{
	/// <summary>
	/// 物料标签控制
	/// </summary>
	public class ItemLabelController : DomainController
	{
		/// <summary>
		/// Bom 集合
		/// </summary>
		[Serializable]
		public class ItemLabelBomData
		{
			/// <summary>
			/// Id 物料标签id
			/// </summary>
			public double Id { get; set; }
			/// <summary>
			/// 物料数
			/// </summary>
			public decimal Qty { get; set; }


		}

		/// <summary>
		/// 根据标签获取物料标签数据
		/// </summary>
		/// <param name="label"></param>
		/// <param name="warehouseId"></param>
		/// <returns></returns>
		[ApiService("根据标签获取物料标签数据")]
		[return: ApiReturn("物料标签数据")]
		public virtual ItemLabelOutput GetByLabelNo([ApiParameter("物料标签")] string label, [ApiParameter("仓库")] double warehouseId)
		{
			// A null or empty label is rejected before any query runs, with a localized message.
			if (label.IsNullOrEmpty())
				throw new ValidationException("请输入或扫描标签!".L10N());

			// Matches by substring, not equality, so a partial scan such as "A12" can hit "XA123";
			// the first row returned is used, with Warehouse and Item loaded so their code and
			// names can be read below without more queries.
			var itemLabel = Query<ItemLabel>()
				.Where(t => t.Label.Contains(label))
				.FirstOrDefault(new EagerLoadOptions().LoadWith(ItemLabel.WarehouseProperty).LoadWith(ItemLabel.ItemProperty))
				?? throw new ValidationException("扫描的标签不存在");

			// Stock is looked up by the label's item code in the warehouse passed by the caller,
			// which may differ from the label's own warehouse shown in the output.
			var onhandData = AppRuntime.Service.Resolve<IGetLotLpnOnhand>().GetOnhandDataByItemCode(warehouseId, itemLabel.Item.Code, 1, 9999999);
			// Zero or negative available quantity counts as no usable stock and stops the scan
			// with an error.
			if (onhandData.AvailableQty <= 0)
				throw new ValidationException("找不到可用的库存数据");

			// Item and warehouse fields come from the label, while quantities and unit come from
			// the on-hand data; WarehouseName is null when no warehouse is linked.
			return new ItemLabelOutput()
			{
				ItemId = itemLabel.ItemId,
				ItemCode = itemLabel.Item.Code,
				ItemName = itemLabel.Item.Name,
				WarehouseCode = itemLabel.WarehouseCode,
				WarehouseName = itemLabel.Warehouse?.Name,
				AvalibleQty = onhandData.AvailableQty,
				StorageQty = onhandData.Qty,
				Unit = onhandData.Unit,
			};
		}

		/// <summary>
		/// 分页查询
		/// </summary>
		/// <param name="warehoseId">仓库ID</param>
		/// <param name="itemId">物料ID</param>
		/// <param name="pageNum">页号</param>
		/// <param name="pageSize">每页数</param>
		/// <returns></returns>
		public virtual EntityList<ItemLabel> GetPagerByItem(double warehoseId, double itemId, int pageNum, int pageSize, EagerLoadOptions eagerLoadOptions = null)
		{
			// Only labels that match this warehouse and item, still have remaining quantity, are
			// in Received status and have no work order qualify.
			var query = Query<ItemLabel>().Where(t => t.WarehouseId == warehoseId)
				.Where(t => t.ItemId == itemId).Where(t => t.RemainQty > 0).Where(t => t.LabelStatus == LabelStatus.Received).Where(t => t.WorkOrderId == null);
			// Page number and size go straight into PagingInfo, and ToList applies them together
			// with the optional eager-load options.
			var pager = new PagingInfo(pageNum, pageSize);
			query.OrderBy(t => t.CreateDate);
			return query.ToList(pager, eagerLoadOptions);
		}

		/// <summary>
		/// 更新物料标签的可用数量（标签拆分触发）
		/// </summary>
		/// <param name="label"></param>
		/// <param name="confirmQty"></param>
		public virtual void UpdateItemLabelRemainQty(string label, decimal confirmQty)
		{
			// An empty label is rejected rather than passed to the update.
			if (string.IsNullOrEmpty(label))
			{
				throw new ValidationException("标签号不能为空!".L10N());
			}
			// Zero is allowed and sets the remaining quantity to nothing left.
			if (confirmQty < 0)
			{
				throw new ValidationException("确认数量不能小于0!".L10N());
			}
			// Overwrites RemainQty with the confirmed amount for every row with exactly this
			// label; unlike BuckleRemainQty it does not subtract.
			DB.Update<ItemLabel>().Set(t => t.RemainQty, confirmQty).Where(t => t.Label == label).Execute();
		}

		/// <summary>
		/// 物料标签查询
		/// </summary>
		/// <param name="criteria"></param>
		/// <returns></returns>
		public virtual EntityList<ItemLabel> GetItemLabels(ItemLabelCriteria criteria)
		{
			// The whole search runs inside a debug trace scope that closes when the using block
			// exits.
			using (DebugTrace.Start("标签查询：".L10N()))
			{
				// Every join is a LEFT JOIN with an alias, so labels without a packing label, work
				// order, factory, location or user still appear, with null joined columns; the two
				// Employee joins resolve the creator and the last updater separately.
				var wq = Query<ItemLabel>().LeftJoin<Item>("item", (e, item) => e.ItemId == item.Id)
					.LeftJoin<PackingLabel>("pack", (a, pack) => a.Label == pack.No)
					.LeftJoin<WorkOrder>("wo", (c, wo) => c.WorkOrderId == wo.Id)
					.LeftJoin<Enterprise>("en", (i, en) => i.FactoryId == en.Id)
					.LeftJoin<Warehouse>("wh", (i, wh) => i.WarehouseId == wh.Id)
					.LeftJoin<StorageLocation>("sl", (i, sl) => i.StorageLocationId == sl.Id)
					.LeftJoin<Employee>("create", (g, create) => g.CreateBy == create.Id)
					.LeftJoin<Employee>("update", (i, update) => i.UpdateBy == update.Id);

				// A filter is added only when its criterion is set, and string criteria are
				// substring matches.
				if (!criteria.Label.IsNullOrEmpty())
					wq.Where(p => p.Label.Contains(criteria.Label));

				// Filters on the joined WorkOrder, so when this criterion is set, labels with no
				// work order drop out.
				if (!criteria.WorkOrderNo.IsNullOrEmpty())
					wq.Where<WorkOrder>((x, y) => y.No.Contains(criteria.WorkOrderNo));

				if (!criteria.ErpWorkOrderNo.IsNullOrEmpty())
					wq.Where<WorkOrder>((x, y) => y.ErpWorkOrderNo.Contains(criteria.ErpWorkOrderNo));

				if (!criteria.ErpWorkOrderLineNo.IsNullOrEmpty())
					wq.Where<WorkOrder>((x, y) => y.ErpWorkOrderLineNo.Contains(criteria.ErpWorkOrderLineNo));

				if (criteria.ItemId.HasValue)
					wq.Where(p => p.ItemId == criteria.ItemId);

				if (!criteria.ItemName.IsNullOrEmpty())
					wq.Where<Item>((x, y) => y.Name.Contains(criteria.ItemName));

				if (criteria.ItemType.HasValue)
				{
					wq.Where(p => p.ItemType == criteria.ItemType);
				}
				if (criteria.LabelStatus.HasValue)
				{
					wq.Where(p => p.LabelStatus == criteria.LabelStatus);
				}
				if (criteria.SourceType.HasValue)
				{
					wq.Where(p => p.SourceType == criteria.SourceType);
				}

				if (!criteria.ProductBatch.IsNullOrEmpty())
					wq.Where<PackingLabel>((x, y) => y.ProductBatch.Contains(criteria.ProductBatch));

				// Both date bounds are inclusive, and either one may be given alone.
				if (criteria.CreateDate.BeginValue.HasValue)
					wq.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue);

				if (criteria.CreateDate.EndValue.HasValue)
					wq.Where(p => p.CreateDate <= criteria.CreateDate.EndValue);

				// Subclasses add their own conditions here, after the built-in filters and before
				// projection and paging.
				MacthExtensionCrieriaCondition(wq, criteria);
				// The lambda takes nine parameters in the same order as the joins above, so adding
				// or reordering a join means changing this list to match. Sorting and paging use
				// the criteria's settings, so only the current page goes on to the BOM step.
				var result = wq.Select<Item, PackingLabel, WorkOrder, Enterprise, Warehouse, StorageLocation, Employee, Employee>((l, item, pack, wo, en, wh, sl, create, update) => new
				{
					Id = l.Id,
					Label = l.Label,
					Item_Code = item.Code,
					Item_Name = item.Name,
					Specification = l.Specification,
					Item_Type = l.ItemType,//标签物料类型
					Label_Status = l.LabelStatus,//物料标签状态
					Source_Type = l.SourceType,//标签类型
					Qty = l.Qty,
					Remain_Qty = l.RemainQty,
					Work_Order_No = wo.No,
					Erp_Work_Order_No = wo.ErpWorkOrderNo,
					Erp_Work_Order_Line_No = wo.ErpWorkOrderLineNo,
					Lot = l.Lot,
					Product_Batch = pack.ProductBatch,
					Factory_Name = en.Name,
					Warehouse_Code = wh.Code,
					Storage_Location_Code = sl.Code,
					Production_Date = pack.ProductionDate,
					Is_Qualified = l.IsQualified,
					Create_By = l.CreateBy,
					CREATE_BY_DISPLAY = create.Name,
					CREATE_USER_CODE = create.Code,
					CREATE_USER_NAME = create.Name,
					Create_Date = l.CreateDate,
					Update_By = l.UpdateBy,
					Update_Date = l.UpdateDate,
					UPDATE_BY_DISPLAY = update.Name,
					UPDATE_USER_CODE = update.Code,
					UPDATE_USER_NAME = update.Name,
					Packing_Label_Id = pack.Id,
					Receive_Date = l.ReceiveDate
				}).OrderBy(criteria.OrderInfoList).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
				// Only this page's ids are used, so the BOM lookup is bounded by the page size.
				var ids = result.Select(p => p.Id).ToList();
				// Ids are handled in chunks of 1000. For each chunk, a second query walks from
				// label to stock order serial, to stock order detail, to work order BOM through
				// ErpKey, to read the BOM required quantity.
				ids.SplitDataExecute(tmp =>
				{
					// Distinct only merges rows equal in both Id and Qty, so a label linked to
					// several BOM rows with different quantities still gives several rows.
					IList<ItemLabelBomData> bomDatas = Query<ItemLabel>()
						.LeftJoin<StockOrderSnEx>((a, b) => b.Id == a.StockOrderSnId)
						.LeftJoin<StockOrderSnEx, StockOrderDetailEx>((b, c) => c.Id == b.StockOrderDetailId)
						.LeftJoin<StockOrderDetailEx, WorkOrderBom>((c, d) => c.ErpKey == d.ErpKey)
						.Where(p => tmp.Contains(p.Id))
						.Select<StockOrderSnEx, StockOrderDetailEx, WorkOrderBom>((label, sn, dtl, bom) => new
						{
							Id = label.Id,
							Qty = bom.RequireQty
						}).Distinct().ToList<ItemLabelBomData>(null);
					foreach (var item in result.Where(p => tmp.Contains(p.Id)))
					{
						// Only the first BOM row found for a label is used, and RequireQty becomes
						// null when there is none.
						var bs = bomDatas.FirstOrDefault(p => p.Id == item.Id);
						item.RequireQty = bs?.Qty;
					}
				}, 1000);
				return result;
			}
		}

		/// <summary>
		/// 物料标签查询(物料ID集合查询)
		/// </summary>
		/// <param name="itemIds"></param>
		/// <returns></returns>
		public virtual EntityList<ItemLabel> GetItemLabels(List<double> itemIds)
		{
			// Returns labels of the given items that have remaining quantity and are not Packed,
			// querying the ids in batches through SplitContains.
			return itemIds.SplitContains(tempIds => Query<ItemLabel>().Where(x => tempIds.Contains(x.ItemId) && x.RemainQty > 0 && x.LabelStatus != LabelStatus.Packed).ToList());
		}

		/// <summary>
		/// Extension hook that GetItemLabels(criteria) calls with the query built so far; the base
		/// body adds nothing.
		/// </summary>
		protected virtual void MacthExtensionCrieriaCondition(IEntityQueryer<ItemLabel> query, ItemLabelCriteria criteria)
		{
		}

		/// <summary>
		/// 检查该物料标签是否存在
		/// </summary>
		/// <param name="barcode"></param>
		/// <returns></returns>
		public virtual bool Exists(string barcode)
		{
			// Null throws. The match on label is exact, and any count above zero means the label
			// exists.
			if (barcode == null) throw new ArgumentNullException(nameof(barcode));
			return Query<ItemLabel>().Where(p => p.Label == barcode).Count() > 0;
		}

		public virtual ItemLabel GetItemLabelForWorkOrderCheck(string label)
		{
			// Null or empty input returns null without a query, unlike Exists, which throws on
			// null.
			if (string.IsNullOrEmpty(label)) return null;
			return Query<ItemLabel>().Where(p => p.Label == label).FirstOrDefault();
		}

		/// <summary>
		/// 获取物料标签
		/// </summary>
		/// <param name="label"></param>
		/// <returns></returns>
		public virtual ItemLabel GetItemLabel(string label)
		{
			// Exact label match with view properties loaded; returns null when nothing is found,
			// which CreateItemLabel relies on to choose between reuse and a new label.
			return Query<ItemLabel>().Where(p => p.Label == label).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
		}

		/// <summary>
		/// 校验并返回标签（处所标识用于提示）
		/// </summary>
		public virtual ItemLabel ValidateAndReturnImpLabel(string label, string sourceCode)
		{
			// sourceCode is used only in the error message, to show where the missing label came
			// from.
			var itemLabel = GetItemLabel(label);
			if (itemLabel == null)
				throw new ValidationException("处所[{0}]：标签[{1}]不存在".L10nFormat(sourceCode, label));
			return itemLabel;
		}

		/// <summary>
		/// 按标签号集合查询
		/// </summary>
		/// <param name="labelList"></param>
		/// <returns></returns>
		public virtual EntityList<ItemLabel> GetItemLabelDatas(List<string> labelList)
		{
			// Label numbers are queried in batches through SplitContains, each batch loaded with
			// view properties, and the batch results are combined.
			return labelList.SplitContains(nos =>
			{
				var query = Query<ItemLabel>().Where(p => nos.Contains(p.Label));
				return query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
			});
		}

		/// <summary>
		/// 按标签号集合查询标签数据
		/// </summary>
		/// <param name="ids"></param>
		/// <returns></returns>
		public virtual List<ItemLabelRemainQtyData> GetItemLabelDatas(List<double> ids)
		{
			// Null or empty input returns an empty list without querying.
			if (ids == null || ids.Count == 0)
			{
				return new List<ItemLabelRemainQtyData>();
			}
			var result = new List<ItemLabelRemainQtyData>();
			// Runs ceil(Count/1000) rounds; for example, 2500 ids give 3 rounds, covering
			// positions 0–999, 1000–1999 and 2000–2499.
			for (int i = 0; i < Math.Ceiling(ids.Count / 1000.00); i++)
			{
				// Each round reads only id, label, remaining quantity and status, not whole
				// entities.
				var query = Query<ItemLabel>().Select(p => new
				{
					Id = p.Id,
					Label = p.Label,
					RemainQty = p.RemainQty,
					LabelStatus = p.LabelStatus,
				}).Where(x => ids.Skip(i * 1000).Take(1000).Contains(x.Id));
				// Rows are mapped into ItemLabelRemainQtyData by the projected member names.
				result.AddRange(query.ToList<ItemLabelRemainQtyData>(null).ToList());
			}
			return result;
		}

		/// <summary>
		/// 根据RelationId（flow_item_id）获取装箱标签
		/// </summary>
		/// <param name="relationId"></param>
		/// <param name="eagerLoad"></param>
		/// <returns></returns>
		public virtual EntityList<ItemLabel> GetItemLabelByRelationId(double relationId, EagerLoadOptions eagerLoad = null)
		{
			// The optional eager-load options are passed straight to ToList.
			return Query<ItemLabel>().Where(f => f.RelationId == relationId).ToList(null, eagerLoad);
		}
		/// <summary>
		/// 根据RelationId（flow_item_id）集合获取装箱标签
		/// </summary>
		/// <param name="relationIds"></param>
		/// <returns></returns>
		public virtual EntityList<ItemLabel> GetItemLabelByRelationId(List<double> relationIds)
		{
			EntityList<ItemLabel> results = new EntityList<ItemLabel>();
			for (int i = 0; i < Math.Ceiling(relationIds.Count / 1000.00); i++)
			{
				// Same batching of 1000 per round; RelationId > 0 excludes labels with no packing
				// relation before the cast value is compared.
				results.AddRange(Query<ItemLabel>().Where(f => f.RelationId > 0 && relationIds.Skip(i * 1000).Take(1000).Contains((double)f.RelationId))
					.ToList(null, new EagerLoadOptions().LoadWithViewProperty()));
			}
			return results;
		}

		public virtual IList<ItemLabelData> GetItemLabelBaseDatas(List<string> nos)
		{
			// Left-joins the packing relation so that each label number comes back with its
			// package number, null when unpacked, and its quantity; the numbers are queried in
			// batches.
			return DataProcessEx.SplitContains(nos, pNos =>
			{
				var query = Query<ItemLabel>();
				query.LeftJoin<PackingRelation>((l, r) => l.RelationId == r.Id);
				query.Select<PackingRelation>((l, r) => new
				{
					No = l.Label,
					PackageNo = r.PackageNo,
					Qty = l.Qty
				});
				query.Where(p => pNos.Contains(p.Label));

				return query.ToList<ItemLabelData>();
			});
		}

		/// <summary>
		/// 创建物料标签
		/// </summary>
		/// <param name="item">物料ID</param>
		/// <param name="qty">数量</param>
		/// <param name="label">物料标签</param>
		/// <param name="itemType">标签物料类型</param>
		/// <param name="labelSource">标签类型</param>
		/// <param name="labelStatus">物料标签状态</param>
		/// <param name="factoryId">所属工厂</param>
		/// <param name="wo">工单ID</param>
		/// <returns></returns>
		public virtual ItemLabel CreateItemLabel(Item item, decimal qty, string label, ItemType itemType, LabelSource labelSource, LabelStatus labelStatus,
			double? factoryId, WorkOrder wo = null, bool isPullItem = false)
		{
			// An existing label with the same number is reused and overwritten, so a second call
			// with the same label updates rather than duplicates.
			var itemLabel = GetItemLabel(label);
			// For a pull item, the existing label's work order id is cleared first, and the work
			// order is set again from wo further down.
			if (itemLabel != null && isPullItem)
			{
				itemLabel.WorkOrderId = null;
			}
			// A new label takes wo as its work order, while an existing non-pull label keeps the
			// one it has.
			if (itemLabel == null)
			{
				itemLabel = new ItemLabel();
				itemLabel.WorkOrder = wo;
			}
			itemLabel.Label = label;
			itemLabel.Qty = qty;
			// RemainQty is reset to the full qty, even for an existing label that had been partly
			// used.
			itemLabel.RemainQty = qty;
			itemLabel.ItemId = item.Id;
			itemLabel.Unit = item.Unit;
			itemLabel.ItemType = itemType;
			itemLabel.SourceType = labelSource;
			// For pull items, wo replaces the work order even when it is null, which leaves the
			// label unbound.
			if (isPullItem)
			{
				itemLabel.WorkOrder = wo;
			}
			itemLabel.FactoryId = factoryId;
			itemLabel.LabelStatus = labelStatus;
			itemLabel.ItemSourceType = item.ItemSourceType;
			itemLabel.Specification = item.SpecificationModel;
			// Persists the new or reused label and returns that same instance.
			RepositoryFactory.Save(itemLabel);
			return itemLabel;
		}

		/// <summary>
		/// 创建物料标签
		/// </summary>
		/// <param name="item">物料ID</param>
		/// <param name="qty">数量</param>
		/// <param name="label">物料标签</param>
		/// <param name="itemType">标签物料类型</param>
		/// <param name="labelSource">标签类型</param>
		/// <param name="labelStatus">物料标签状态</param>
		/// <param name="woId">工单ID</param>
		/// <param name="factoryId">工厂ID</param>
		/// <returns></returns>
		public virtual ItemLabel CreateItemLabel(Item item, decimal qty, string label, ItemType itemType, LabelSource labelSource,
			LabelStatus labelStatus, double woId, double? factoryId)
		{
			// Same reuse-by-label rule as the other overload, but the work order id is always set
			// from woId, replacing any existing binding.
			var itemLabel = GetItemLabel(label);
			if (itemLabel == null) itemLabel = new ItemLabel();
			itemLabel.Label = label;
			itemLabel.Qty = qty;
			itemLabel.RemainQty = qty;
			itemLabel.ItemId = item.Id;
			itemLabel.Unit = item.Unit;
			itemLabel.ItemType = itemType;
			itemLabel.SourceType = labelSource;
			itemLabel.WorkOrderId = woId;
			itemLabel.LabelStatus = labelStatus;
			itemLabel.ItemSourceType = item.ItemSourceType;
			itemLabel.Specification = item.SpecificationModel;
			itemLabel.FactoryId = factoryId;
			RepositoryFactory.Save(itemLabel);
			return itemLabel;
		}

		/// <summary>
		/// 是否标签未被装箱
		/// </summary>
		/// <param name="itemLabel"></param>
		/// <returns></returns>
		public virtual bool IsNotBeDoPacking(ItemLabel itemLabel)
		{
			// A null argument throws; a label counts as not packed only when its Relation is null.
			if (itemLabel == null) throw new ArgumentNullException(nameof(itemLabel));
			if (itemLabel.Relation == null)
				return true;
			else
				return false;
		}
		/// <summary>
		/// 物料标签是否已接收
		/// </summary>
		/// <param name="label">物料标签</param>
		/// <returns></returns>
		public virtual bool IsReceived(string label)
		{
			// Any label with this number whose status is not Withdrawal counts as received, so
			// Packed and other statuses also return true.
			return Query<ItemLabel>().Where(p => p.Label == label && p.LabelStatus != LabelStatus.Withdrawal).Count() > 0;
		}

		/// <summary>
		/// 更新物料标签状态
		/// </summary>
		/// <param name="itemLabelId">物料标签ID</param>
		/// <param name="labelStatus">物料标签</param>
		/// <returns></returns>
		public virtual int UpdateItemLabelState(double itemLabelId, LabelStatus labelStatus)
		{
			// Returns the number of rows updated, which is 0 when no label has this id.
			return DB.Update<ItemLabel>().Set(s => s.LabelStatus, labelStatus).Where(w => w.Id == itemLabelId).Execute();
		}


		/// <summary>
		/// 物料标签可用更新
		/// </summary>
		/// <param name="itemLabelId">物料标签ID</param>
		/// <param name="remainQty">物料标签</param>
		/// <returns></returns>
		public virtual int BuckleRemainQty(double itemLabelId, decimal remainQty)
		{
			// The subtraction is written as a column expression, so it uses the stored value; for
			// example, RemainQty 10 minus 3 gives 7. Returns the number of rows updated.
			return DB.Update<ItemLabel>().Set(s => s.RemainQty, s => s.RemainQty - remainQty).Where(w => w.Id == itemLabelId).Execute();
		}


		/// <summary>
		/// 获取物料标签的属性集
		/// </summary>
		/// <param name="itemLabelId">物料标签ID</param>
		/// <returns></returns>
		public virtual EntityList<LabelPropertyValue> GetLabelPropertyValueList(double itemLabelId)
		{
			// Returns all property values of the label, or an empty list when it has none.
			return Query<LabelPropertyValue>().Where(p => p.ItemLabelId == itemLabelId).ToList();
		}




		/// <summary>
		/// 获取当前标签下的最大子标签序列号
		/// </summary>
		/// <param name="ParentLabel"></param>
		/// <returns></returns>
		public virtual int GetMaxChildeIndex(string ParentLabel, string TailChar = "-")
		{
			var result = Query<ItemLabel>().Where(o => o.OriginalLabel == ParentLabel && o.Label.Contains(ParentLabel + TailChar + "%")).ToList();
			// Returns 0 when no child label is found.
			if (result.Count == 0) return 0;
			// Counts only labels that split into exactly two parts on the first character of
			// TailChar and whose second part parses as an int; with parent "P" and "-", "P-3"
			// gives 3, while "P-3-1" is ignored.
			var tmp = result.Where(O => O.Label.Split(TailChar[0]).Length == 2 && IsNumber(O.Label.Split(TailChar[0])[1])).ToList();
			if (tmp.Count == 0) return 0;
			return tmp.Max(o => GetNumber(o.Label.Split(TailChar[0])[1]));
		}


		/// <summary>
		/// Uses Int32.TryParse defaults, which accept a leading sign and surrounding spaces, so "
		/// 5" counts as a number.
		/// </summary>
		private bool IsNumber(string str)
		{
			int tmp = -1;
			bool isNumber = Int32.TryParse(str, out tmp);
			return isNumber;
		}
		/// <summary>
		/// Called only after IsNumber has passed; on a failed parse TryParse would set tmp to 0
		/// anyway.
		/// </summary>
		private int GetNumber(string str)
		{
			int tmp = -1;
			Int32.TryParse(str, out tmp);
			return tmp;
		}
		/// <summary>
		/// 获取标签属性值
		/// </summary>
		/// <param name="itemLabelIds">物料标签ID</param>
		/// <returns></returns>
		public virtual EntityList<LabelPropertyValue> GetItemLabelPropertyValues(List<double> itemLabelIds)
		{
			// Property values are queried in batches of label ids through SplitContains.
			return itemLabelIds.SplitContains(tempIds =>
			{
				return Query<LabelPropertyValue>().Where(x => tempIds.Contains(x.ItemLabelId)).ToList();
			});
		}

		/// <summary>
		/// 卷号前缀：卷号开头的字母部分（纯数字卷号为空）
		/// </summary>
		/// <param name="volumeNoSortie">卷号</param>
		public virtual string GetPrefix(string volumeNoSortie)
		{
			if (volumeNoSortie.IsNullOrEmpty()) return string.Empty;
			// Anchored at the start: "AB12C" gives "AB", and "12AB" gives an empty string because
			// no letters lead.
			return System.Text.RegularExpressions.Regex.Match(volumeNoSortie, @"^[a-zA-Z]+").Value;
		}

		/// <summary>
		/// 卷序号：卷号中的第一段数字（没有数字时为空）
		/// </summary>
		/// <param name="volumeNoSortie">卷号</param>
		public virtual string GetVolumeSeqNo(string volumeNoSortie)
		{
			if (volumeNoSortie.IsNullOrEmpty()) return string.Empty;
			// Takes the first run of digits anywhere: "AB12C34" gives "12", and a value without
			// digits gives an empty string.
			return System.Text.RegularExpressions.Regex.Match(volumeNoSortie, @"\d+").Value;
		}

		/// <summary>
		/// 按卷号补全物料标签的卷号前缀与卷序号，并写回数据库
		/// </summary>
		/// <param name="itemLabel">物料标签</param>
		public virtual void UpdateItemLabel(ItemLabel itemLabel)
		{
			// Both values are set on the in-memory entity and written to the database; for
			// example, "AB12C" gives Prefix "AB" and VolumeSeqNo "AB12".
			itemLabel.Prefix = GetPrefix(itemLabel.VolumeNoSortie);
			itemLabel.VolumeSeqNo = "{0}{1}".FormatArgs(itemLabel.Prefix, GetVolumeSeqNo(itemLabel.VolumeNoSortie));
			// Only these two columns are updated, by id; other changes on the entity are not saved
			// here.
			DB.Update<ItemLabel>().Set(s => s.Prefix, itemLabel.Prefix).Set(s => s.VolumeSeqNo, itemLabel.VolumeSeqNo)
				.Where(w => w.Id == itemLabel.Id).Execute();
		}

		/// <summary>
		/// 按Id集合取物料标签（含视图属性）
		/// </summary>
		/// <param name="ids">标签Id集合</param>
		public virtual EntityList<ItemLabel> GetItemLabelsByIds(List<double> ids)
		{
			var result = new EntityList<ItemLabel>();
			if (ids == null || ids.Count == 0) return result;
			// Duplicates are removed first, so each id is queried once and repeated input does not
			// return a label twice.
			var distinctIds = ids.Distinct().ToList();
			for (int i = 0; i < Math.Ceiling(distinctIds.Count / 1000.00); i++)
			{
				var part = distinctIds.Skip(i * 1000).Take(1000).ToList();
				// Each batch of up to 1000 ids is loaded with view properties and added to the
				// result.
				result.AddRange(Query<ItemLabel>().Where(p => part.Contains(p.Id)).ToList(null, new EagerLoadOptions().LoadWithViewProperty()));
			}
			return result;
		}

		/// <summary>
		/// 按标签号集合取物料标签（不加载视图属性）
		/// </summary>
		/// <param name="labelNos">标签号集合</param>
		public virtual EntityList<ItemLabel> GetItemLabelsNoView(List<string> labelNos)
		{
			var result = new EntityList<ItemLabel>();
			if (labelNos == null || labelNos.Count == 0) return result;
			// Same dedup and 1000-per-batch loop as GetItemLabelsByIds, but matched on label
			// number and without view properties.
			var distinctNos = labelNos.Distinct().ToList();
			for (int i = 0; i < Math.Ceiling(distinctNos.Count / 1000.00); i++)
			{
				var part = distinctNos.Skip(i * 1000).Take(1000).ToList();
				result.AddRange(Query<ItemLabel>().Where(p => part.Contains(p.Label)).ToList());
			}
			return result;
		}

		/// <summary>
		/// 取某包装（装箱关系）及其各层内包装下装入的全部物料标签
		/// </summary>
		/// <param name="rootRelationId">最外层装箱关系Id</param>
		public virtual EntityList<ItemLabel> GetRootPackingRelationItemLabels(double rootRelationId)
		{
			// relationIds collects every relation found so far, while parentIds holds the level
			// currently being expanded.
			var relationIds = new List<double> { rootRelationId };
			var parentIds = new List<double> { rootRelationId };
			// 逐层向内找子包装（TreePId 指向外一层包装）
			while (parentIds.Count > 0)
			{
				var current = parentIds;
				// Children of the current level are relations whose TreePId is in it. Ids already
				// collected are dropped, which also ends the walk if a relation points back to one
				// already seen.
				var childIds = Query<PackingRelation>().Where(p => p.TreePId != null && current.Contains((double)p.TreePId))
					.ToList().Select(p => p.Id).Where(id => !relationIds.Contains(id)).ToList();
				relationIds.AddRange(childIds);
				// The loop ends once a level yields no new children.
				parentIds = childIds;
			}
			// Returns the labels of the root and all nested relations through the batched
			// relation-id lookup.
			return GetItemLabelByRelationId(relationIds);
		}
	}
}
