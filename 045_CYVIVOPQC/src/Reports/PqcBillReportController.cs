/*
 * Looks up the per-day report-source rows that first, sampling and final inspection bills write
 * into, and serves filtered, paged lists of those rows for the first-inspection and sampling
 * reports. The three GetReportRecord overloads match one row by item, category, workshop, line,
 * work group and inspection date, and add the process only when the bill carries one. The two list
 * methods build a query from whichever criteria fields have values. An item-category filter is
 * first expanded by a recursive SQL query into that category and all its descendants, and the
 * collected ids become a contains condition before paging.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CYVIVO.Core.Common;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.ORM;
using CYVIVO.Items;
using CYVIVO.PQC.FirstInspBills;
using CYVIVO.Services;

namespace CYVIVO.PQC.Reports
{
	public class PqcBillReportController : DomainController
	{

		/// <summary>
		/// 根据首检对象，查询对应的报表待写入记录
		/// </summary>
		/// <param name="bill"></param>
		/// <returns></returns>
		public virtual PrepareDataForFirstBillReport GetReportRecord(FirstInspBill bill, double itemCategoryId, DateTime today)
		{
			// Returns null when no row matches; the date is compared with ==, so the stored value
			// and today must be equal values, including any time part.
			return Query<PrepareDataForFirstBillReport>().Where(p =>p.ItemId== bill.ItemId && p.ItemCategoryId == itemCategoryId
			&&p.WorkShopId==bill.WorkShopId && p.LineId == bill.LineId && p.WorkGroupId == bill.WorkGroupId && p.InspectionDate == today).FirstOrDefault();
		}

		/// <summary>
		/// 根据巡检对象，查询对应的报表待写入记录
		/// </summary>
		/// <param name="bill"></param>
		/// <returns></returns>
		public virtual PrepareDataForSamplBillReport GetReportRecord(PQC.SamplingInspBills.SamplingInspBill bill, double itemCategoryId, DateTime today)
		{
			// With a process on the bill, the match also requires the same ProcessId; without one
			// the process column is left out of the filter, so a row for any process of that item,
			// line and group can come back.
			if (bill.ProcessId.HasValue)
			{
				return Query<PrepareDataForSamplBillReport>().Where(p =>p.ItemId== bill.ItemId && p.ItemCategoryId == itemCategoryId
				&&p.WorkShopId == bill.WorkShopId && p.LineId == bill.LineId && p.ProcessId == bill.ProcessId && p.WorkGroupId == bill.WorkGroupId && p.InspectionDate == today).FirstOrDefault();
			}
			else
			{
				return Query<PrepareDataForSamplBillReport>().Where(p =>p.ItemId== bill.ItemId && p.ItemCategoryId == itemCategoryId
				&& p.WorkShopId == bill.WorkShopId && p.LineId == bill.LineId && p.WorkGroupId == bill.WorkGroupId && p.InspectionDate == today).FirstOrDefault();
			}
		}

		/// <summary>
		/// 根据末件检验对象，查询对应的报表待写入记录
		/// </summary>
		/// <param name="bill"></param>
		/// <returns></returns>
		public virtual PrepareDataForSamplBillReport GetReportRecord(PQC.FinInspBills.FinInspBill bill, double itemCategoryId, DateTime today)
		{
			// Final inspection bills share the sampling report row type and match it the same way:
			// ProcessId is added only when the bill has one, and null is returned when nothing
			// matches.
			if (bill.ProcessId.HasValue)
			{
				return Query<PrepareDataForSamplBillReport>().Where(p => p.ItemId == bill.ItemId && p.ItemCategoryId == itemCategoryId
				&& p.WorkShopId == bill.WorkShopId && p.LineId == bill.LineId && p.ProcessId == bill.ProcessId && p.WorkGroupId == bill.WorkGroupId && p.InspectionDate == today).FirstOrDefault();
			}
			else
			{
				return Query<PrepareDataForSamplBillReport>().Where(p =>p.ItemId== bill.ItemId && p.ItemCategoryId == itemCategoryId
				&& p.WorkShopId == bill.WorkShopId && p.LineId == bill.LineId && p.WorkGroupId == bill.WorkGroupId && p.InspectionDate == today).FirstOrDefault();
			}
		}


		/// <summary>
		/// 从报表数据中查询首件检验报表数据
		/// </summary>
		/// <param name="criteria"></param>
		/// <returns></returns>
		public virtual EntityList<PrepareDataForFirstBillReport> GetPqcBillReportRecord(PrepareDataForFirstBillReportCriteria criteria)
		{
			// A null criteria object is rejected up front because every filter below reads from
			// it.
			if (criteria == null)
				throw new ArgumentNullException("criteria");

			var query = Query<PrepareDataForFirstBillReport>();
			if (criteria.ItemId.HasValue)
				query.Where(p => p.ItemId == criteria.ItemId);
			if (criteria.ItemCategoryId.HasValue)
			{
				var itemCategoryMeta = RepositoryFactory.Find<ItemCategory>().EntityMeta;
				var itemCategoryCondition = new StringBuilder();
				// Seed condition for the recursive query: the item category id column equals the
				// requested category id, formatted straight into the SQL text.
				itemCategoryCondition.Append(" and {0} ={1}".FormatArgs(itemCategoryMeta.Property(Entity.IdProperty).ColumnMeta.ColumnName, criteria.ItemCategoryId));
				List<double> menuIds = new List<double>();
				var dbSetting = RdbDataProvider.Get(RepositoryFactory.Find<PrepareDataForFirstBillReport>()).DbSetting;
				// The CTE header depends on the database: PostgreSQL needs the RECURSIVE keyword
				// for a self-referencing WITH, while the default form names the single id column
				// instead.
				string sql = "with itemcategory_child(id) as";
				if (dbSetting.IsPostgreSqlServer() )
				{
					sql = "with recursive itemcategory_child as";
				}
				// Placeholders are {0} the category table, {1} the parent-id column, {2} the id
				// column and {3} the seed condition. The anchor selects the requested category,
				// and each recursive step adds categories whose parent id is already in the set.
				// For example, category 5 with children 7 and 8, where 7 has child 9, yields 5, 7,
				// 8, 9.
				sql = sql+ @"
 (select {2}
    from {0}
   where 1=1 {3}
  UNION ALL (SELECT a.{2}
              from {0} a
             inner join itemcategory_child b
                on a.{1} = b.{2}))
SELECT * FROM itemcategory_child".FormatArgs(itemCategoryMeta.TableMeta.TableName,
itemCategoryMeta.Property(Entity.TreePIdProperty).ColumnMeta.ColumnName,
itemCategoryMeta.Property(Entity.IdProperty).ColumnMeta.ColumnName,
itemCategoryCondition);
				using (var accesser = DbAccesserFactory.Create(PqcEntityDataProvider.ConnectionStringName))
				{

					using (var reader = accesser.ExecuteReader(sql))
					{
						while (reader.Read())
						{
							// The id column is read as a decimal and converted to double to match
							// the double ids held by the report rows.
							menuIds.Add(reader.GetDecimal(0).ConvertTo<double>());
						}
					}
				}
				// If the category id matched no row the list is empty, and no category condition
				// is added.
				if (menuIds.Count > 0)
				{
					query.Where(ExpressionEx.CreateContainsExpression<PrepareDataForFirstBillReport>(menuIds, "x", "ItemCategoryId")).ToList();
				}
			}

			if (criteria.WorkShopId.HasValue)
				query.Where(p => p.WorkShopId == criteria.WorkShopId);
			if (criteria.WorkGroupId.HasValue)
				query.Where(p => p.WorkGroupId == criteria.WorkGroupId);
			if (criteria.LineId.HasValue)
				query.Where(p => p.LineId == criteria.LineId);
			
			// The two bounds are checked separately so either can be used alone; both comparisons
			// are inclusive.
			if (criteria.InspectionDate.BeginValue.HasValue)
				query.Where(p => p.InspectionDate >= criteria.InspectionDate.BeginValue);
			if (criteria.InspectionDate.EndValue.HasValue)
				query.Where(p => p.InspectionDate <= criteria.InspectionDate.EndValue);
			// Paging comes from the criteria's PagingInfo when the list is materialised.
			return query.ToList(criteria.PagingInfo);
		}


		/// <summary>
		/// 从报表数据中查询巡检报表数据
		/// </summary>
		/// <param name="criteria"></param>
		/// <returns></returns>
		public virtual EntityList<PrepareDataForSamplBillReport> GetPrepareDataForSamplBillReportRecord(PrepareDataForSamplBillReportCriteria criteria)
		{
			if (criteria == null)
				throw new ArgumentNullException("criteria");

			var query = Query<PrepareDataForSamplBillReport>();
			if (criteria.ItemId.HasValue)
				query.Where(p => p.ItemId == criteria.ItemId);
			if (criteria.ItemCategoryId.HasValue)
			{
				// Same category expansion as the first-inspection list: the chosen category and
				// all its descendants are collected, and their ids feed a contains condition on
				// ItemCategoryId.
				var itemCategoryMeta = RepositoryFactory.Find<ItemCategory>().EntityMeta;
				var itemCategoryCondition = new StringBuilder();
				itemCategoryCondition.Append(" and {0} ={1}".FormatArgs(itemCategoryMeta.Property(Entity.IdProperty).ColumnMeta.ColumnName, criteria.ItemCategoryId));

				List<double> menuIds = new List<double>();
				string sql = "with itemcategory_child(id) as";
				var dbSetting = RdbDataProvider.Get(RepositoryFactory.Find<PrepareDataForSamplBillReport>()).DbSetting;
				if (dbSetting.IsPostgreSqlServer())
				{
					sql = "with recursive itemcategory_child as ";
				}
				sql = sql+ @"
 (select {2}
    from {0}
   where 1=1 {3}
  UNION ALL (SELECT a.{2}
              from {0} a
             inner join itemcategory_child b
                on a.{1} = b.{2}))
SELECT * FROM itemcategory_child".FormatArgs(itemCategoryMeta.TableMeta.TableName,
itemCategoryMeta.Property(Entity.TreePIdProperty).ColumnMeta.ColumnName,
itemCategoryMeta.Property(Entity.IdProperty).ColumnMeta.ColumnName,
itemCategoryCondition);
				using (var accesser = DbAccesserFactory.Create(PqcEntityDataProvider.ConnectionStringName))
				{

					using (var reader = accesser.ExecuteReader(sql))
					{
						while (reader.Read())
						{
							menuIds.Add(reader.GetDecimal(0).ConvertTo<double>());
						}
					}
				}
				if (menuIds.Count > 0)
				{
					query.Where(ExpressionEx.CreateContainsExpression<PrepareDataForSamplBillReport>(menuIds, "x", "ItemCategoryId")).ToList();
				}
			}

			if (criteria.WorkShopId.HasValue)
				query.Where(p => p.WorkShopId == criteria.WorkShopId);
			if (criteria.LineId.HasValue)
				query.Where(p => p.LineId == criteria.LineId);
			if (criteria.WorkGroupId.HasValue)
				query.Where(p => p.WorkGroupId == criteria.WorkGroupId);
			// Only the sampling list can be filtered by process; the first-inspection criteria
			// have no process field.
			if (criteria.ProcessId.HasValue)
				query.Where(p => p.ProcessId == criteria.ProcessId);
			if (criteria.InspectionDate.BeginValue.HasValue)
				query.Where(p => p.InspectionDate >= criteria.InspectionDate.BeginValue);
			if (criteria.InspectionDate.EndValue.HasValue)
				query.Where(p => p.InspectionDate <= criteria.InspectionDate.EndValue);
			return query.ToList(criteria.PagingInfo);
		}
	
	}
}
