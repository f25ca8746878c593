/*
 * Serves the finished-product inspection report rows stored as PrepareDataForShipBillReport.
 * GetReportRecord looks up the single row for one bill, category and day. GetOqcBillReportRecord
 * turns a PrepareDataForShipBillReportCriteria into a paged query, and
 * PrepareDataForShipBillReportCriteria.Fetch calls it. When a category is given, a recursive SQL
 * query first collects that category and all of its descendants, so rows filed under subcategories
 * match too.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CYVIVO.Core.Common;
using CYVIVO.CSM.Customers;
using CYVIVO.Data;
using CYVIVO.Domain.ORM;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.OQC.ShippingInspBills;
using CYVIVO.Resources.WipResources;
using CYVIVO.Utils;

namespace CYVIVO.OQC.Reports
{
    using System.Data;
    using System.Linq.Expressions;
    using CYVIVO.Common.Catalogs;
    using CYVIVO.Domain;
    using CYVIVO.Items;
    
    /// <summary>
    /// 检验报表Controller
    /// </summary>
    public class OqcBillReportController : DomainController
    {
        /// <summary>
        /// 获取检验合格率检验单数据
        /// </summary>
        /// <param name="bill">检验单</param>
        /// <param name="itemCategoryId">物料类别ID</param>
        /// <param name="today">时间</param>
        /// <param name="customId">客户ID</param>
        /// <returns>返回成品合格率报表</returns>
        public virtual PrepareDataForShipBillReport GetReportRecord(ShippingInspBill bill, double itemCategoryId, DateTime today, double? customId)
        {
            // Item, line and customer come from the bill, while category and date come from the
            // arguments. The date test is plain equality, so today must equal the stored
            // InspectionDate exactly.
            var query = Query<PrepareDataForShipBillReport>().Where(
                p => p.ItemId == bill.ItemId && p.ItemCategoryId == itemCategoryId &&
                     p.LineId == bill.ResourceId && p.InspectionDate == today && p.CustomerId == bill.CustomerId);
            // Returns null when no row matches, so callers must handle a missing record.
            return query.FirstOrDefault();
        }

        /// <summary>
        /// 获取检验报表
        /// </summary>
        /// <param name="criteria">查询条件</param>
        /// <returns>查找出的报表</returns>
        public virtual EntityList<PrepareDataForShipBillReport> GetOqcBillReportRecord(PrepareDataForShipBillReportCriteria criteria)
        {
            if (criteria == null)
            {
                throw new ArgumentNullException(nameof(criteria));
            }

            var query = this.Query<PrepareDataForShipBillReport>();
            if (criteria.ItemId.HasValue)
            {
                query.Where(p => p.ItemId == criteria.ItemId);
            }

            if (criteria.ItemCategoryId.HasValue)
            {
                // The fragment seeds the recursion with the chosen category's id column; for a
                // column named ID and an id of 10 it reads " and ID =10".
                StringBuilder where = new StringBuilder();
                var itemCategoryMeta = RepositoryFactory.Find<ItemCategory>().EntityMeta;

                where.Append(" and {0} ={1}".FormatArgs(itemCategoryMeta.Property(Entity.IdProperty).ColumnMeta.ColumnName, criteria.ItemCategoryId));
                
                var idList = new List<double>();
                var dbSetting = RdbDataProvider.Get(RepositoryFactory.Find<PrepareDataForShipBillReport>()).DbSetting;
                var pSql = "with itemcategory_child(id) as";
                // PostgreSQL needs the RECURSIVE keyword for a self-referencing CTE, while the
                // other branch uses the column-list form.
                if (dbSetting.IsPostgreSqlServer())
                {
                    pSql = "with recursive itemcategory_child as";
                }

                // The anchor selects the chosen category, and the recursive part adds children
                // whose tree parent id equals an id already found. For category 10 with child 11
                // and grandchild 12, the result is 10, 11, 12.
                var sql = pSql +
                          $@"
 (select {itemCategoryMeta.Property(Entity.IdProperty).ColumnMeta.ColumnName}
    from {itemCategoryMeta.TableMeta.TableName}
   where 1=1 {where}
  UNION ALL (SELECT a.{itemCategoryMeta.Property(Entity.IdProperty).ColumnMeta.ColumnName}
              from {itemCategoryMeta.TableMeta.TableName} a
             inner join itemcategory_child b
                on a.{itemCategoryMeta.Property(Entity.TreePIdProperty).ColumnMeta.ColumnName} = b.{itemCategoryMeta.Property(Entity.IdProperty).ColumnMeta.ColumnName}))
SELECT * FROM itemcategory_child";
                
                // The connection is opened with the OQC connection string and disposed once the
                // ids are read.
                using (var db = DbAccesserFactory.Create(OqcEntityDataProvider.ConnectionStringName))
                {
                    using (var reader = db.ExecuteReader(sql))
                    {
                        while (reader.Read())
                        {
                            // The id column is read as a decimal and converted to double to match
                            // the entities' double ids.
                            idList.Add(reader.GetDecimal(0).ConvertTo<double>());
                        }
                    }
                }

                // If the category id matches no row, no category condition is added at all.
                if (idList.Count > 0)
                {
                    query.Where(idList.CreateContainsExpression<PrepareDataForShipBillReport>("x", "ItemCategoryId")).ToList();
                }
            }
            if (criteria.LineId.HasValue)
            {
                query.Where(p => p.LineId == criteria.LineId);
            }

            if (criteria.InspectionDate.BeginValue.HasValue)
            {
                query.Where(p => p.InspectionDate >= criteria.InspectionDate.BeginValue.Value);
            }

            if (criteria.InspectionDate.EndValue.HasValue)
            {
                query.Where(p => p.InspectionDate <= criteria.InspectionDate.EndValue.Value);
            }

            // Paging from the criteria is applied when the list is loaded.
            var list = query.ToList(criteria.PagingInfo);
            return list;
        }
    }
}
