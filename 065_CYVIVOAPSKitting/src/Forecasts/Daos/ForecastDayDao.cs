/*
 * Reads and writes ForecastDay rows. Lookups by year and item id return either flat lists or a
 * nested dictionary keyed by year, item id and date. Long id lists go through batching helpers, so
 * each query sees only a subset of ids. Paged methods take a ForecastDayCriteria for filters, sort
 * order and paging. Delete removes rows in the database directly, without loading them first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Data;

using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.Core.Common.Dao;

namespace CYVIVO.APS.Kitting.Forecasts.Daos
{
    public class ForecastDayDao : BaseDao<ForecastDay>
    {
		/// <summary>
		/// Builds a year → item id → forecast date → row map. The lambda runs once per subset of
		/// itemIds, with 1000 passed as the size, and appends to one list. If two rows share year,
		/// item and date, First keeps the earlier one in that list.
		/// </summary>
		public virtual Dictionary<int, Dictionary<double, Dictionary<DateTime, ForecastDay>>> GetForecastDaysDic(List<int> years, List<double> itemIds)
		{
			var result = new EntityList<ForecastDay>();
			itemIds.SplitDataExecute(tmpItemIds =>
			{
				result.AddRange(Query().Where(x => years.Contains(x.Year) && tmpItemIds.Contains(x.ItemId)).ToList());
			}, 1000);

			var query = result.GroupBy(p => p.Year).ToDictionary(p => p.Key, p => p.GroupBy(p2 => p2.ItemId).ToDictionary(p2 => p2.Key, p2 => p2.GroupBy(p3 => p3.ForecastDate).ToDictionary(p3 => p3.Key, p3 => p3.First())));
			return query;
		}
		/// <summary>
		/// Same filter as the dictionary version, but SplitContains gathers the per-subset results
		/// into one flat list.
		/// </summary>
		public virtual EntityList<ForecastDay> GetForecastDays(List<int> years, List<double> itemIds)
		{
			var result = itemIds.SplitContains(tmpItemIds =>
			{
				return Query().Where(x => years.Contains(x.Year) && tmpItemIds.Contains(x.ItemId)).ToList();
			});

			return result;
		}
		public virtual EntityList<ForecastDay> GetForecastDays(int year, double itemId)
		{
			var result = Query().Where(x => x.Year == year && x.ItemId == itemId).ToList();

			return result;
		}

		public virtual EntityList<ForecastDay> GetForecastDayList(ForecastDayCriteria criteria)
        {
			var result = Query();

			if (criteria.BeginYear > 0)
			{
				result.Where(p => p.Year >= criteria.BeginYear);
			}

			if (criteria.EndYear > 0)
			{
				result.Where(p => p.Year <= criteria.EndYear);
			}

			if (criteria.ItemCode.IsNotEmpty())
			{
				result.Where(p => p.Item.Code.Contains(criteria.ItemCode));
			}

			if (criteria.ItemName.IsNotEmpty())
			{
				result.Where(p => p.Item.Name.Contains(criteria.ItemName));
			}

			var entities = result.ToList();

			return entities;

		}

		public virtual EntityList GetForecastDayListByPage(ForecastDayCriteria criteria)
		{
			// Both year bounds are applied unconditionally and inclusively, so a criteria with
			// EndYear 0 matches no row with a positive year.
			var result = Query().Where(p => p.Year >= criteria.BeginYear && p.Year <= criteria.EndYear);

			if (criteria.ItemCode.IsNotEmpty())
			{
				result.Where(p => p.Item.Code.Contains(criteria.ItemCode));
			}

			if (criteria.ItemName.IsNotEmpty())
			{
				result.Where(p => p.Item.Name.Contains(criteria.ItemName));
			}

			// Sorting by the criteria's order list happens before paging, and view properties are
			// eager-loaded with the page.
			var entities = result.OrderBy(criteria.OrderInfoList).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());

			return entities;

		}

		public virtual EntityList GetForecastDaysByPage(ForecastDayCriteria criteria)
        {
			var result = Query();

			if (criteria.ItemCode.IsNotEmpty())
			{
				result.Where(p => p.Item.Code.Contains(criteria.ItemCode));
			}

			if (criteria.ItemName.IsNotEmpty())
			{
				result.Where(p => p.Item.Name.Contains(criteria.ItemName));
			}

			if (criteria.Year.HasValue)
			{
				result.Where(p => p.Year == criteria.Year);
			}

			if (criteria.Month.HasValue)
			{
				result.Where(p => p.Month == criteria.Month);
			}

			if (criteria.ForecastDate.BeginValue.HasValue)
			{
				result.Where(p => p.ForecastDate >= criteria.ForecastDate.BeginValue);
			}

			if (criteria.ForecastDate.EndValue.HasValue)
			{
				result.Where(p => p.ForecastDate <= criteria.ForecastDate.EndValue);
			}

			var entities = result.OrderBy(criteria.OrderInfoList).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());

			return entities;

		}
		/// <summary>
		/// 批量插入新的日预测
		/// </summary>
		public virtual void BatchInsert(EntityList<ForecastDay> list)
		{
			// Null or empty input returns early, so the repository's BatchInsert is never called
			// with nothing to insert.
			if (list == null || list.Count == 0) return;
			RepositoryFactory.BatchInsert(list);
		}

		public virtual void SaveList(EntityList<ForecastDay> list)
		{
			RepositoryFactory.Save(list);
		}

		public virtual void Delete(int year, double itemId)
        {
			// Removes every row for that year and item as one database delete, without loading the
			// entities.
			DB.Delete<ForecastDay>().Where(p => p.Year == year && p.ItemId == itemId).Execute();
		}

		public virtual List<ForecastAlgorithmTemplates.Supplys.ForeSupplyInfo> GetForecastSupplyManagements(DateTime? deadline)
        {
			var result = Query().Where(p => p.Qty > 0);

			if (deadline.HasValue && deadline.HasValue)
			{
				result.Where(p => p.ForecastDate <= deadline.Value);
			}

			// Only rows with positive Qty are projected, and SupplyId and ForecastId both take the
			// row's Id.
			return result.Select(p => new
			{
				SupplyId = p.Id,
				ItemId = p.ItemId,
				ForecastId = p.Id,
				SupplyDate = p.ForecastDate,
				ForecastQty = p.Qty
			}).ToList<ForecastAlgorithmTemplates.Supplys.ForeSupplyInfo>().ToList();
		}
		public virtual EntityList<ForecastRelation> GetForecastRelations()
        {
			// Loads every ForecastRelation row, with no filter.
			return DB.Query<ForecastRelation>().ToList();

		}
		public virtual Dictionary<double, ForecastDay> GetForecastDayIdEntityDic(List<double> ForecastIds = null)
        {
			List<ForecastDay> query = new List<ForecastDay>();
			if (ForecastIds == null)
			{
				// A null id list means every ForecastDay row is loaded, and grouping by Id keeps
				// one entry per id.
				return Query().ToList().GroupBy(p => p.Id).ToDictionary(p => p.Key, p => p.First());
			}
			else
			{
				query.AddRange(ForecastIds.SplitContains(ids =>
				{
					return Query().Where(p => ids.Contains(p.Id)).ToList();
				}));
				// Grouping by Id before ToDictionary stops a row that is returned by more than one
				// subset from throwing a duplicate-key error.
				return query.GroupBy(p => p.Id).ToDictionary(p => p.Key, p => p.First());
			}			
		}

		public virtual bool IsExistsItem(double itemId)
        {
			// Counts the matching rows and reports true when at least one exists for the item.
			return Query().Where(p => p.ItemId == itemId).Count() > 0;
		}
    }
}
