/*
 * Reads and deletes version comparisons and their three kinds of child rows. Comparisons are found
 * by report id. Child rows are found by MrpVersionCompareId, and each optional criteria value that
 * is set adds one more condition. Deletion removes the children first and the root last, all
 * inside one transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using CYVIVO.Core.Common.Dao;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.Data;
using CYVIVO.APS.Kitting.MrpAssignHistoryReports;

namespace CYVIVO.APS.Kitting.MrpVersionCompares
{
	/// <summary>
	/// 版本比较表Dao
	/// </summary>
	public class MrpVersionCompareDao:CompositeDao
	{
		#region 分析版本对比主表

		/// <summary>
		/// 分析版本对比表
		/// </summary>
		/// <param name="hisReportId">历史分析报告单Id</param>
		/// <param name="pageInfo">分页条件</param>
		/// <param name="sortInfos">排序条件</param>
		/// <returns></returns>
		public virtual EntityList<MrpVersionCompare> GetMrpVersionCompares(double hisReportId, PagingInfo pageInfo, List<OrderInfo>sortInfos)
		{
			// The same option to load view properties is used by every query in this class, so the
			// loaded rows come back with their view-property values.
			EagerLoadOptions eagerLoadOptions = new EagerLoadOptions();
			eagerLoadOptions.LoadWithViewProperty();
			// A report can sit on either side of a comparison. For example, hisReportId 5 matches
			// both (Pre 5, Next 7) and (Pre 3, Next 5).
			var queryer = DB.Query<MrpVersionCompare>().Where(p => p.PreReportId == hisReportId || p.NextReportId == hisReportId).OrderBy(sortInfos);			
			// Paging through pageInfo is applied after the sortInfos ordering, so page boundaries
			// follow that sort.
			var entities = queryer.ToList(pageInfo, eagerLoadOptions);
			return entities;
		}

		#endregion

		#region 分析版本对比明细查询

		/// <summary>
		/// 分析版本对比明细查询
		/// </summary>
		/// <param name="criteria">分析对比明细查询条件</param>		
		/// <returns>分析版本对比明细实体</returns>
		public virtual EntityList<MrpVersionCompareDetail> GetMrpVersionCompareDetails(MrpVersionCompareDetailCriteria criteria)
		{
			// Item is joined twice, as a1 for ItemId and as a2 for DemandItemId. The later
			// Where<Item> calls differ only in their lambda parameter name, a1 or a2, and that is
			// how they address the item or the demand item.
			var queryer = DB.Query<MrpVersionCompareDetail>().Join<Item>("a1",(a, a1) => a.ItemId == a1.Id)			                                               
			                                       .Join<Item>("a2",(a, a2) => a.DemandItemId == a2.Id);

			// This condition is always applied. Each later filter is added only when its criteria
			// value is set, so an empty criteria returns every detail row of the comparison.
			queryer.Where(p => p.MrpVersionCompareId == criteria.MrpVersionCompareId);
			// The text filters use Contains, so they match substrings. For example, "SO12" matches
			// "SO123".
			if(StringExtension.IsNotEmpty(criteria.SaleOrderCode))
			{
				queryer.Where(p => p.SaleOrder.Contains(criteria.SaleOrderCode));
			}
			if(StringExtension.IsNotEmpty(criteria.ProductOrderCode))
			{
				queryer.Where(p => p.ProductOrderCode.Contains(criteria.ProductOrderCode));
			}
			if(StringExtension.IsNotEmpty(criteria.ItemCode))
			{
				queryer.Where<Item>((a, a1)=> a1.Code.Contains(criteria.ItemCode));
			}
			if(StringExtension.IsNotEmpty(criteria.ItemName))
			{
				queryer.Where<Item>((a, a1)=> a1.Name.Contains(criteria.ItemName));
			}
			if(StringExtension.IsNotEmpty(criteria.DemandItemCode))
			{
				queryer.Where<Item>((a, a2)=> a2.Code.Contains(criteria.DemandItemCode));
			}
			if(StringExtension.IsNotEmpty(criteria.DemandItemName))
			{
				queryer.Where<Item>((a, a2)=> a2.Name.Contains(criteria.DemandItemName));
			}
			// CompareType is nullable, and null leaves every compare type in the result.
			if (criteria.CompareType.HasValue)
			{
				queryer.Where(p => p.CompareType == criteria.CompareType.Value);
			}
			var eagerOptions = new EagerLoadOptions();
			return queryer.OrderBy(criteria.OrderInfoList)
				.ToList(criteria.PagingInfo,eagerOptions.LoadWithViewProperty());
		}

		#endregion

		#region 订货计划单版本比较

		/// <summary>
		/// 订货计划单版本比较
		/// </summary>
		/// <param name="criteria">分析对比明细查询条件</param>		
		/// <returns>订货计划单版本比较实体</returns>
		public virtual EntityList<ProductAdviceCompare> GetProductAdviceCompares(ProductAdviceCompareCriteria criteria)
		{
			// Product advice rows are limited to one comparison. The sale order, item and compare
			// type filters then behave as they do in the detail query.
			var queryer = DB.Query<ProductAdviceCompare>().Join<Item>((a, b) => a.ItemId == b.Id)
				.Where(p => p.MrpVersionCompareId == criteria.MrpVersionCompareId);
			if(StringExtension.IsNotEmpty(criteria.SaleOrderCode))
			{
				queryer.Where(p => p.SaleOrder.Contains(criteria.SaleOrderCode));
			}
			if(StringExtension.IsNotEmpty(criteria.ItemCode))
			{
				queryer.Where<Item>((a, a1)=> a1.Code.Contains(criteria.ItemCode));
			}
			if(StringExtension.IsNotEmpty(criteria.ItemName))
			{
				queryer.Where<Item>((a, a1)=> a1.Name.Contains(criteria.ItemName));
			}
			if (criteria.CompareType.HasValue)
			{
				queryer.Where(p => p.CompareType == criteria.CompareType.Value);
			}
			var eagerOptions = new EagerLoadOptions();
			return queryer.OrderBy(criteria.OrderInfoList)
				.ToList(criteria.PagingInfo,eagerOptions.LoadWithViewProperty());
		}

		#endregion

		#region 采购单版本比较		

		/// <summary>
		/// 采购单版本比较
		/// </summary>
		/// <param name="criteria">采购单对比明细查询条件</param>		
		/// <returns>采购单版本比较实体</returns>
		public virtual EntityList<PurchaseAdviceCompare> GetPurchaseAdviceCompares(PurchaseAdviceCompareCriteria criteria)
		{
			// This query has the same shape as the product advice query, but it reads purchase
			// advice rows.
			var queryer = DB.Query<PurchaseAdviceCompare>().Join<Item>((a, b) => a.ItemId == b.Id)
				.Where(p => p.MrpVersionCompareId == criteria.MrpVersionCompareId);
			if(StringExtension.IsNotEmpty(criteria.SaleOrderCode))
			{
				queryer.Where(p => p.SaleOrder.Contains(criteria.SaleOrderCode));
			}
			if(StringExtension.IsNotEmpty(criteria.ItemCode))
			{
				queryer.Where<Item>((a, a1)=> a1.Code.Contains(criteria.ItemCode));
			}
			if(StringExtension.IsNotEmpty(criteria.ItemName))
			{
				queryer.Where<Item>((a, a1)=> a1.Name.Contains(criteria.ItemName));
			}
			if (criteria.CompareType.HasValue)
			{
				queryer.Where(p => p.CompareType == criteria.CompareType.Value);
			}
			var eagerOptions = new EagerLoadOptions();
			return queryer.OrderBy(criteria.OrderInfoList)
				.ToList(criteria.PagingInfo,eagerOptions.LoadWithViewProperty());
		}

		#endregion
		
		/// <summary>
		/// 判断是否存在分析版本比较
		/// </summary>
		/// <param name="hisReportId1">分析报告单Id</param>
		/// <param name="hisReportId2">历史分析报告单Id</param>
		/// <returns></returns>
		public virtual bool IsExistsMrpVersionCompare(double hisReportId1,double hisReportId2)
		{
			// The check is symmetric. With ids 5 and 7, it finds both (Pre 5, Next 7) and (Pre 7,
			// Next 5). It also counts any row whose two sides are each one of these ids, such as
			// (5, 5).
			var reportIds = new List<double>{hisReportId1,hisReportId2};
			var count = DB.Query<MrpVersionCompare>().Where(p => reportIds.Contains(p.PreReportId) && reportIds.Contains(p.NextReportId)).Count();
			return count>0;
		}
		/// <summary>
		/// 删除分析对比
		/// </summary>
		/// <param name="versionCompareIds">分析对比Id</param>
		public virtual void DeleteVersionCompare(List<double> versionCompareIds)
		{
			// A null or empty list returns before any transaction is opened.
			if(versionCompareIds.IsNullOrEmpty())
				return;
			// scope.Complete is reached only when all four deletes have run, so a failure in any
			// delete stops the method before the scope is completed.
			using(var scope = DbAccesserFactory.TransactionScope(ApsCoreEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
			{
				// Child rows go first, so that no detail, product advice or purchase advice row is
				// left pointing at a comparison that has already been removed.
				DB.Delete<MrpVersionCompareDetail>().Where(p => versionCompareIds.Contains(p.MrpVersionCompareId)).Execute();
				DB.Delete<ProductAdviceCompare>().Where(p => versionCompareIds.Contains(p.MrpVersionCompareId)).Execute();
				DB.Delete<PurchaseAdviceCompare>().Where(p => versionCompareIds.Contains(p.MrpVersionCompareId)).Execute();
				DB.Delete<MrpVersionCompare>().Where(p => versionCompareIds.Contains(p.Id)).Execute();
				scope.Complete();
			}
		}
	}
}
