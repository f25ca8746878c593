/*
 * Serves cost-center material requisition orders and their detail lines. It lists detail lines
 * with the current available stock of each item, and builds new unsaved order headers whose number
 * comes from a number rule. It also searches orders by optional criteria, looks up packing units
 * and package rules for items, and finds storage locations and lots. Audit and back-audit load an
 * order by id, switch its state between created and audited, and save it. Apart from the database
 * queries, the methods share no state, and none of them needs to be called before another.
 */
using System;
using System.Linq;
using System.Data;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Items;
using CYVIVO.Warehouses;
using CYVIVO.Packages;
using CYVIVO.Packages.Packages;
using CYVIVO.Inventory.Commom;
using CYVIVO.WMS.CostCenterApplys.Configs;
using CYVIVO.WMS.CostCenterApplys.Enums;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Resources.Enterprises;
using CYVIVO.SO;
using CommonConfigs = CYVIVO.Common.Configs.CommonConfigs;
using EnabledStateValue = CYVIVO.Domain.State;

namespace CYVIVO.WMS.CostCenterApplys
{
	/// <summary>
    /// 成本中心领料单 控制器类
    ///</summary>
	public class CostCenterApplyController : DomainController
    {
		#region 成本中心领料单模块 action
		/// <summary>
		/// 获取成本中心领料单明细列表
		/// </summary>
		public virtual EntityList<CostCenterApplyDtl> GetCostCenterApplyDtl(double Id, PagingInfo pagingInfo)
		{
			EntityList<CostCenterApplyDtl> costCenterApplyDtlList = new EntityList<CostCenterApplyDtl>();
			var count = Query<CostCenterApplyDtl>().Where(m => m.CostCenterApplyId == Id).Count();
			// Loads only the page that pagingInfo describes, with view properties eagerly loaded,
			// so the stock lookup below covers just the items on this page.
			costCenterApplyDtlList = Query<CostCenterApplyDtl>().Where(m => m.CostCenterApplyId == Id).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
			//在制品实时库存
			var itemIds = costCenterApplyDtlList.Select(m => m.ItemId).ToList();
			// Groups every on-hand row by item, sums AvailableQty, and keeps the items on this
			// page, so each item id appears once as a dictionary key.
			var dic = Query<LotLpnOnhand>()
				.GroupBy(m => m.ItemId)
				.Select(m => new SumRealTimeStockGroupItem()
				{
					RealTimeStock = m.AvailableQty.SUM(),
					ItemId = m.ItemId
				})
				.Where(m => itemIds.Contains(m.ItemId)).ToList<SumRealTimeStockGroupItem>()
				.ToDictionary(p => p.ItemId, p => p.RealTimeStock);
			costCenterApplyDtlList.ForEach(m =>
		    {
				// An item with on-hand rows of 5 and 3 gets 8, and an item with no on-hand rows
				// gets 0. The value is set in memory only and is not saved.
				m.RealTimeStockQty = dic.TryGetValue(m.ItemId, out var stock) ? stock : 0m;
			});
			return costCenterApplyDtlList;
		}
		/// <summary>
		/// 新增成本中心领料单
		/// </summary>
		public virtual CostCenterApply AddCostCenterApply()
		{
			CostCenterApply costCenterApply = new CostCenterApply();
			// Reads the general numbering config registered for the CostCenterApply type. A null
			// result means nothing is configured, and no number can be generated.
			var configValue = ConfigService.GetConfig<CommonConfigs.NoConfigValue>(new CommonConfigs.NoConfig(), typeof(CostCenterApply));
			if (configValue == null)
			{
				throw new ValidationException("未配置成本中心领料编码配置项,请配置".L10N());
			}
			// Asks the number rule for a single number and uses the first one returned.
			costCenterApply.No = Resolve<NumberRuleController>().GenerateSegment(configValue.BacodeRule.Id, 1).FirstOrDefault();
			// The transaction subtype is found by a fixed code, and the first match is used.
			Transaction transaction = Query<Transaction>().Where(m => m.Code == "成本中心领料").FirstOrDefault();
			if (transaction == null)
			{
				throw new ValidationException("未配置【成本中心领料】单据小类,请配置".L10N());
			}
			costCenterApply.TransactionId = transaction.Id;
			costCenterApply.OrderType = CostCenterOrderType.CostCenterApply;
			costCenterApply.OrderState = CostCenterOrderState.Created;
			// The header is returned unsaved, and the caller decides whether to persist it.
			return costCenterApply;
		}
		/// <summary>
		/// 获取默认包装单位
		/// </summary>
		public virtual PackingUnit GetDefaultPackUnit(Item item)
		{
			// Joins packing units to package rule details and keeps the details whose rule is the
			// item's default rule. It returns the first match, or null when the item has no
			// default rule.
			var packUnit = Query<PackingUnit>().Join<ItemPackageRuleDetail>((a, b) => a.Id == b.PackageUnitId)
				.Where<ItemPackageRuleDetail>((a, b) => b.ItemPackageRule.IsDefault == true && b.ItemPackageRule.ItemId == item.Id)
				.FirstOrDefault();
			return packUnit;
		}
		/// <summary>
		/// 根据包装id获取包装单位
		 /// </summary>
		public virtual EntityList<PackingUnit> GetPacktUnitList(double Id)
		{
			// Id here is a package rule id, not an item id. All units listed in that rule's
			// details are returned.
			var packingUnitList = Query<PackingUnit>().Join<ItemPackageRuleDetail>((a, b) => a.Id == b.PackageUnitId)
				.Where<ItemPackageRuleDetail>((a, b) => b.ItemPackageRule.PackageRuleId == Id).ToList();
			return packingUnitList;
		}
		/// <summary>
		/// 从物料中获取包装
		/// </summary>
		public virtual EntityList<ItemPackageRule> GetItemPackageRule(Item item)
		{
			return Query<ItemPackageRule>().Where(m => m.ItemId == item.Id).ToList();
		}
		/// <summary>
		/// 获取成本中心领料单
		/// </summary>
		public virtual EntityList<CostCenterApply> GetCostCenterApplyList(CostCenterApplyCriteria criteria)
		{
			// Each optional filter below calls Where or Join on this same query object without
			// reassigning it. The final ToList applies paging and eager loading.
			var query = Query<CostCenterApply>();
			if (criteria.NO.IsNotEmpty())
			{
				query.Where(m => m.No == '%' + criteria.NO + '%');
			}
			//关联订单编号
			if (criteria.RelevantOrderNo.IsNotEmpty())
			{
				query.Where(m => m.No == '%' + criteria.RelevantOrderNo + '%');
			}
			//订单状态
			if (criteria.OrderState != null)
			{
				// A null criterion adds no filter, so orders in any state are returned.
				query.Where(m => m.OrderState == criteria.OrderState);
			}
			//选择物料
			if (criteria.ItemId != null)
			{
				// Matches orders through their detail lines, so an order is included when any of
				// its lines uses the chosen item.
				query.Join<CostCenterApplyDtl>((a, b) => a.Id == b.CostCenterApplyId)
					.Where<CostCenterApplyDtl>((a, b) => b.ItemId == criteria.ItemId);
			}
			//仓库
			if (criteria.WarehouseId != null)
			{
				query.Where(m => m.WarehouseId == criteria.WarehouseId);
			}
			//库位
			if (criteria.StorageAreaId != null)
			{
				query.Where(m => m.StorageAreaId == criteria.StorageAreaId);
			}
			//物料批次
			if (criteria.ItemBatch.IsNotEmpty())
			{
				query.Join<CostCenterApplyDtl>((a, b) => a.Id == b.CostCenterApplyId)
					.Join<CostCenterApplyDtl, Lot>((b, c) => b.ItemId == b.ItemId)
					.Where<CostCenterApplyDtl, Lot>((a, b, c) => c.Code == '%' + criteria.ItemBatch + '%');
			}
			//申请人
			if (criteria.EmployeeId != null)
			{
				// The applicant is compared with the order's CreateBy value.
				query.Where(m => m.CreateBy == criteria.EmployeeId);
			}
			//申请日期
			if (criteria.CreateDate.BeginValue.HasValue)
			{
				// The start and end dates are optional and independent, and each bound is
				// inclusive.
				query.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue);
			}
			if (criteria.CreateDate.EndValue.HasValue)
			{
				query.Where(p => p.CreateDate <= criteria.CreateDate.EndValue);
			}
			return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
		}
		/// <summary>
		/// 根据物料获取明细数据
		/// </summary>
		public virtual CostCenterApplyDtl GetDtlItemDataByItemId(double Id)
		{
			// Builds an unsaved detail template with property, packing and stock data for the item
			// whose id is given.
			CostCenterApplyDtl costCenterApplyDtl = new CostCenterApplyDtl();
			ItemPropertyValue itemPropertyValue = Query<ItemPropertyValue>().Where(m => m.ItemId == Id).FirstOrDefault();//序列&批次
			// Only the item's package rule marked as default is used. The value is null when the
			// item has none.
			ItemPackageRule itemPackageRule = Query<ItemPackageRule>().Where(m => m.ItemId == Id && m.IsDefault == true).FirstOrDefault();//包装单位
			costCenterApplyDtl.ItemPropertyValue = itemPropertyValue;
			// Takes the first packing unit flagged as the master unit.
			costCenterApplyDtl.PackingUnit = Query<PackingUnit>().Where(m => m.IsMasterUnit == true).FirstOrDefault();
			costCenterApplyDtl.ItemPackageRule = itemPackageRule;
			//在制品实时库存
			var realTimeStockQty = Convert.ToDecimal(Query<LotLpnOnhand>()
				.Where(m => m.ItemId == Id)
				.Select(m => new
				{
					RealTimeStockQty = m.AvailableQty.SUM()
				})
				.FirstOrDefault<SumRealTimeStockGroupItem>()
				.RealTimeStockQty);
			costCenterApplyDtl.DisplaySurplusQty = realTimeStockQty;
			return costCenterApplyDtl;
		}

		/// <summary>
		/// 获取可用线边仓的库位
		/// </summary>
		public virtual EntityList<StorageLocation> GetEnableStorageLocationDatas(PagingInfo pagingInfo, string keyword)
		{
			// Warehouses are chosen by a fixed category string. If none exist, a validation error
			// is raised instead of returning an empty list.
			var warehouseList = Query<Warehouse>().Where(m => m.Category == "产线线边仓").ToList();
			if (warehouseList.Count() == 0)
			{
				throw new ValidationException("未能找到类型为【产线线边仓】的仓库");
			}
			var warehouses = warehouseList.Select(m => m.Id).ToList();
			// Keeps only enabled, unfrozen locations inside those warehouses. The keyword is
			// matched as a substring of either the code or the name.
			var query = Query<StorageLocation>().Where(p => p.State == EnabledStateValue.Enabled && p.IsFrozen == false);
			query.Where(p => warehouses.Contains(p.WarehouseId));
			if (!keyword.IsNullOrEmpty()) query.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword));
			return query.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
		}
		/// <summary>
		/// 获取领料单
		/// </summary>
		public virtual CostCenterApply GetCostCenterApply()
		{
			CostCenterApply costCenterApply = new CostCenterApply();
			// Uses a requisition-specific config, unlike AddCostCenterApply. Both a number rule id
			// and a transaction id must be present, or a validation error is raised.
			CostCenterApplyNoConfigValue configValue = ConfigService.GetConfig<CostCenterApplyNoConfigValue>(new CostCenterApplyNoConfig(), typeof(CostCenterApply));
			if (configValue == null)
			{
				throw new ValidationException("未配置成本中心领料配置项,请配置".L10N());
			}
			if (!configValue.NumberRuleId.HasValue)
			{
				throw new ValidationException("未配置成品中心领料单号生成配置项，请配置".L10N());
			}
			if (!configValue.TransactionId.HasValue)
			{
				throw new ValidationException("未配置成品中心领料单据小类配置项，请配置".L10N());
			}
			costCenterApply.No = Resolve<NumberRuleController>().GenerateSegment(configValue.NumberRule.Id, 1).FirstOrDefault();
			costCenterApply.OrderState = CostCenterOrderState.Created;
			costCenterApply.Transaction = RF.GetById<Transaction>(configValue.TransactionId);
			// Finds the factory-type enterprise level of the current inventory organization. When
			// no such level exists, levelId is null.
			var levelId = Query<EnterpriseLevel>().Where(m => m.InvOrgId == AppRuntime.InvOrg && m.Type == EnterpriseType.Factory).FirstOrDefault()?.Id;
			costCenterApply.Factory = Query<Enterprise>().Where(m => m.InvOrgId == AppRuntime.InvOrg && m.LevelId == levelId).FirstOrDefault();
			return costCenterApply;
		}
		/// <summary>
		/// 按照单据小类的编码获取单据小类（这里主要是获取成本中心领料）
		/// </summary>
		public virtual EntityList<Transaction> GetTransactions(string keyword)
		{
			var transactionType = Query<Transaction>();
			// The keyword must equal the transaction code exactly; it is not a substring search.
			var pageData = transactionType.Where(m => m.Code == keyword).ToList();
			return pageData;
		}
		/// <summary>
		/// 按条码查找批次
		/// </summary>
		public virtual EntityList<Lot> GetLotFromLpn(PagingInfo pagingInfo, string keyword)
		{
			// The inner join to on-hand rows restricts the result to lots that have on-hand
			// records.
			var query = Query<Lot>().Join<LotLpnOnhand>((a, b) => a.Id == b.LotId);
			if (!keyword.IsNullOrEmpty()) query.Where(p => p.Code.Contains(keyword));
			return query.ToList(pagingInfo);
		}

		/// <summary>
		/// 审核
		/// </summary>
		public virtual void AuditCostCenterApply(double Id)
		{
			// Sets the audited state and saves at once, whatever state the order was in before.
			var Model = RF.GetById<CostCenterApply>(Id);
			Model.OrderState = CostCenterOrderState.Aduited;
			Model.Save();
		}
		/// <summary>
		/// 反审核
		/// </summary>
		public virtual void BackAuditCostCenterApply(double Id)
		{
			// Returns the order to the created state and saves it immediately.
			var Model = RF.GetById<CostCenterApply>(Id);
			Model.OrderState = CostCenterOrderState.Created;
			Model.Save();
		}
		#endregion 成本中心领料单模块 action
	}
	/// <summary>
	/// 根据物料分组计算实时库存的对象
	/// </summary>
	public class SumRealTimeStockGroupItem
	{
		/// <summary>
		/// Holds one result row of the stock sums. The detail list fills RealTimeStock per item,
		/// and the single-item lookup reads RealTimeStockQty.
		/// </summary>
		public double ItemId { get; set; }
		public decimal RealTimeStock { get; set; }
		public decimal RealTimeStockQty { get; set; }
	}
}
