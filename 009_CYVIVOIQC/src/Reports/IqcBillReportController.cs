/*
 * Reads rows of the report source entity PrepareDataForIqcBillReport in two ways. The first is a
 * single-row lookup by one bill's item, a quality category, the bill's supplier and a day. The
 * second is a criteria-driven list query used by the report's criteria object. The list query
 * expands a chosen quality category into that category and all of its descendants with a recursive
 * SQL query on a separate connection. It then checks that a custom date range spans at most one
 * year and returns one page of results.
 */
using CYVIVO.CSM.Suppliers;
using CYVIVO.Common;
using CYVIVO.Core.Common;
using CYVIVO.Data;
using CYVIVO.DataAuth;
using CYVIVO.EventMessages;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using CYVIVO.Domain;
using CYVIVO.Domain.ORM;
using CYVIVO.Domain.Validation;
using CYVIVO.IQC.IqcBills;
using CYVIVO.Items;
using CYVIVO.QMS.Common;
using CYVIVO.Warehouses;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.IQC.Reports
{
    /// <summary>
    /// 报表实体数据的控制器
    /// </summary>
    public class IqcBillReportController : DomainController
    {
        /// <summary>
        /// 依据检验单信息获取报表实体记录。
        /// </summary>
        /// <param name="bill">检验单。</param>
        /// <param name="itemCategoryId">物料质量分类。</param>
        /// <param name="today">当前日期。</param>
        /// <returns>报表实体。</returns>
        public virtual PrepareDataForIqcBillReport GetReportRecord(IqcBill bill, double itemCategoryId, DateTime today)
        {
            // All four keys must match, and InspectionDate is compared with today by equality, so
            // the stored value and today must also agree in their time part.
            var query = Query<PrepareDataForIqcBillReport>().Where(p => p.ItemId == bill.ItemId && p.ItemCategoryId == itemCategoryId &&
                                                    p.SupplierId == bill.SupplierId && p.InspectionDate == today);
            // Returns null when no row matches; when several rows match, the caller gets only the
            // first.
            return query.FirstOrDefault();
        }

        /// <summary>
        /// 依据查询条件查询报表实体记录。
        /// </summary>
        /// <param name="criteria">查询实体。</param>
        /// <returns>报表实体表。</returns>
        public virtual EntityList<PrepareDataForIqcBillReport> GetIqcBillReportRecord(PrepareDataForIqcBillReportCriteria criteria)
        {
            // A null criteria is rejected up front because every branch below reads from it.
            if (criteria == null)
            {
                throw new ArgumentNullException(nameof(criteria));
            }
            var query = Query<PrepareDataForIqcBillReport>();
            if (criteria.SupplierId.HasValue)
                query.Where(p => p.SupplierId == criteria.SupplierId);
            if (criteria.ItemId.HasValue)
                query.Where(p => p.ItemId == criteria.ItemId);
            if (criteria.ItemCategoryId.HasValue)
            {
                #region 获取质量分类下级质量分类，将当前质量分类和下级质量分类连起来
                var qmSql = new StringBuilder();
                var itemCategoryMeta = RepositoryFactory.Find<ItemCategory>().EntityMeta;

                // The anchor condition selects the chosen category by its id column. It starts
                // with "and" because it is appended after "where 1=1" in the template below.
                qmSql.Append(" and {0} ={1}".FormatArgs(itemCategoryMeta.Property(Entity.IdProperty).ColumnMeta.ColumnName, criteria.ItemCategoryId));

                var ItemCategoryIdList = new List<double>();
                var dbSetting = RdbDataProvider.Get(RepositoryFactory.Find<PrepareDataForIqcBillReport>()).DbSetting;
                // The default header names the CTE's column list; on PostgreSQL the header uses
                // the recursive keyword instead.
                var fullSql = "with itemcategory_child(id) as";
                if (dbSetting.IsPostgreSqlServer())
                {
                    fullSql = "with recursive itemcategory_child as";
                }
                // Placeholder 0 is the category table, 1 its tree parent id column, 2 its id
                // column and 3 the anchor condition. The recursive part keeps adding rows whose
                // parent id equals an id already found. For example, choosing category 10, whose
                // children are 11 and 12 and which has 13 under 11, yields 10, 11, 12 and 13.
                var unitSql = fullSql + string.Format(@"
 (select {2}
    from {0}
   where 1=1 {3}
  UNION ALL (SELECT a.{2}
              from {0} a
             inner join itemcategory_child b
                on a.{1} = b.{2}))
SELECT * FROM itemcategory_child", itemCategoryMeta.TableMeta.TableName, itemCategoryMeta.Property(Entity.TreePIdProperty).ColumnMeta.ColumnName, itemCategoryMeta.Property(Entity.IdProperty).ColumnMeta.ColumnName, qmSql);

                // The query runs on its own connection, opened from IqcEntityDataProvider's
                // connection string name. The connection and the reader are both disposed when
                // reading ends.
                using (var conn = DbAccesserFactory.Create(IqcEntityDataProvider.ConnectionStringName))
                using (var reader = conn.ExecuteReader(unitSql))
                {
                    while (reader.Read())
                        ItemCategoryIdList.Add(reader.GetDecimal(0).ConvertTo<double>());
                }

                // If the category id matches no row, the list stays empty and no category
                // restriction is added.
                if (ItemCategoryIdList.Count > 0)
                    query.Where(ExpressionEx.CreateContainsExpression<PrepareDataForIqcBillReport>(ItemCategoryIdList, "x", nameof(PrepareDataForIqcBillReport.ItemCategoryId))).ToList();
                #endregion
            }
            if (criteria.InspectionDate.BeginValue.HasValue)
                query.Where(p => p.InspectionDate >= criteria.InspectionDate.BeginValue);
            if (criteria.InspectionDate.EndValue.HasValue)
                query.Where(p => p.InspectionDate <= criteria.InspectionDate.EndValue);

            // Only custom ranges are checked here. Begin plus one year must not be earlier than
            // end, so a span of exactly one year passes while one year and one day throws. The end
            // is set back to the begin before the exception leaves, so the criteria no longer
            // holds the over-long range.
            if (criteria.InspectionDate.DateRangeType == DateRangeType.自定义 && criteria.InspectionDate.BeginValue.HasValue &&
                criteria.InspectionDate.EndValue.HasValue && criteria.InspectionDate.BeginValue.Value.AddYears(1) < criteria.InspectionDate.EndValue.Value)
            {
                criteria.InspectionDate.EndValue = criteria.InspectionDate.BeginValue;
                throw new InvalidOperationException("检验时间范围最大跨度只能是1年".L10N());
            }
            // Paging comes from the criteria, so the result is one page of the matching rows.
            return query.ToList(criteria.PagingInfo);
        }
    }
}
