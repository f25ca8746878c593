/*
 * Holds one part of the stock count controller: saving a count scheme from a count range, reading
 * whether the stock enable standard config is on, adding an item-manager-name filter to the SQL
 * conditions of a stock count query, and running a bulk update on count detail rows. The methods
 * keep no shared state between calls. Each one works through RepositoryFactory, ConfigService or
 * DB on its own. The filter method adds to a condition string the caller builds up, so conditions
 * already in the builder come before its clause.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using CYVIVO;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Piles;
using CYVIVO.Inventory.Strategy;
using CYVIVO.Inventory.Task;
using CYVIVO.MetaModel;
using CYVIVO.Inventory.Commom;
using CYVIVO.Resources.Employees;
using CYVIVO.Warehouses.Stations;
using CYVIVO.Warehouses.Warehouses;
using CYVIVO.Items;

namespace CYVIVO.WMS.INV.Count
{
    public partial class StockCountController : DomainController
    {
        #region 盘点范围
        /// <summary>
        /// 保存盘点方案
        /// </summary>
        /// <param name="scheme"></param>
        /// <param name="range"></param>
        /// <param name="countTaskLevel"></param>
        /// <param name="OperatorId"></param>
        public virtual void SaveCountScheme(StockCountScheme scheme, StockCountRange range, TaskLevel? countTaskLevel, double? OperatorId)
        {

            // A scheme cannot be saved without a range, because every filter field below is copied
            // from it.
            if (range == null)
                throw new ValidationException("盘点范围未维护，无法保存盘点方案".L10N());


            // Each range setting is copied onto the scheme, so the saved scheme keeps its own copy
            // of the range filters.
            scheme.ErpWarehouses = range.ErpWarehouses;
            scheme.WarehousesIds = range.WarehousesIds;
            scheme.Warehouses = range.Warehouses;
            scheme.Areas = range.Areas;
            scheme.AreaIds = range.AreaIds;
            scheme.Loacations = range.Loacations;
            scheme.LocationIds = range.LocationIds;
            scheme.IsContainEmptyLoc = range.IsContainEmptyLoc;
            scheme.ItemCategorys = range.ItemCategorys;
            scheme.Items = range.Items;
            scheme.Shippers = range.Shippers;
            scheme.ProjectNos = range.ProjectNos;
            scheme.CountDimension = range.CountDimension;
            scheme.AccountDateType = range.AccountDateType; ;
            // The date window is always cleared, whatever the range holds, so a saved scheme
            // carries no begin or end date.
            scheme.BeginDate = null;
            scheme.EndDate = null;
            // Task level and operator come from the caller, not from the range, and may be null.
            scheme.TaskLevel = countTaskLevel;
            scheme.OperatorId = OperatorId;
            scheme.IsContainZeroOnhand = range.IsContainZeroOnhand;
            scheme.RandomRecordes = range.RandomRecordes;
            scheme.IsDynamicOnhand = range.IsDynamicOnhand;
            scheme.IsBlindCount = range.IsBlindCount;
            scheme.AbcType = range.AbcType;
            scheme.ConsumeMode = range.ConsumeMode;
            scheme.IsConfirmQty = range.IsConfirmQty;
            scheme.TaskGroupType = range.TaskGroupType;
            scheme.IsForceScan = range.IsForceScan;
            // A single save persists the scheme with every copied field.
            RepositoryFactory.Save(scheme);
        }

        #endregion 盘点范围

        #region 参数启用配置
        public virtual bool GetStockEnableStandardConfig()
        {
            // The config is looked up under the StockCount type. Only its IsEnable flag is
            // returned.
            var config = ConfigService.GetConfig(new StockEnableStandardConfig(), typeof(StockCount));
            return config.IsEnable;
        }
        #endregion

        #region 获取盘点单
        /// <summary>
        /// 二开查询条件拼接
        /// </summary>
        /// <param name="query">查询条件</param>
        /// <param name="criteria">查询筛选条件</param>
        /// <param name="sb">待拼接的条件语句</param>
        private void SetQueryCriteriaSql(IEntityQueryer<StockCount> query, StockCountCriteria criteria, StringBuilder sb)
        {
            #region 变量
            // Table and column names come from entity metadata rather than literals, so the SQL
            // follows the mapped schema.
            var stockCountMeta = RepositoryFactory.Find<StockCount>().EntityMeta;
            var stockCountDetailMeta = RepositoryFactory.Find<StockCountDetail>().EntityMeta;
            var stockCountDetailTableName = stockCountDetailMeta.TableMeta.TableName;
            // The outer query's alias lets the EXISTS subquery below refer to the count row being
            // filtered.
            var stockCountDetailAlias = query.Alias;
            //盘点单主表ID列名
            var stockCountIdCloumnName = stockCountMeta.Property(Entity.IdProperty).ColumnMeta.ColumnName;
            //明细与主表关联列名
            var detailLinkColumnName = stockCountDetailMeta.Property(StockCountDetail.StockCountIdProperty).ColumnMeta.ColumnName;
            //是否删除列名
            var isPhantomColumnName = stockCountDetailMeta.Property(PhantomEntityExtension.IS_PHANTOMProperty).ColumnMeta.ColumnName;
            var itemMeta = RepositoryFactory.Find<Item>().EntityMeta;
            var employeeMeta = RepositoryFactory.Find<Employee>().EntityMeta;
            var itemTabelName = itemMeta.TableMeta.TableName;
            var itemIdCloumnName = itemMeta.Property(Entity.IdProperty).ColumnMeta.ColumnName;
            var detailItemIdName = stockCountDetailMeta.Property(StockCountDetail.ItemIdProperty).ColumnMeta.ColumnName;
            var itemManagerNameColumnName = itemMeta.Property(Item.ItemManagerIdProperty).ColumnMeta.ColumnName;
            var employeeTabelName = employeeMeta.TableMeta.TableName;
            var employeeIdCloumnName = employeeMeta.Property(Entity.IdProperty).ColumnMeta.ColumnName;
            var employeeNameCloumnName = employeeMeta.Property(Employee.NameProperty).ColumnMeta.ColumnName;
            #endregion
            // The clause is added only when a manager name was entered. Otherwise the builder is
            // left unchanged.
            if (criteria.ItemManagerName.IsNotEmpty())
            {
                // AND is needed only when earlier conditions exist. With an empty builder the
                // clause starts the condition on its own.
                if (sb.Length > 0)
                {
                    sb.Append(" AND ");
                }
                sb.Append(" EXISTS (");
                // Each single quote is doubled so a quote in the name stays inside the quoted LIKE
                // literal.
                var itemManagerName = criteria.ItemManagerName.Replace("'", "''");
                // A count matches when at least one non-deleted detail line (phantom flag '0') has
                // an item whose manager's name contains the text. For example, "Li" matches a
                // manager named "Wang Li".
                var whereSql = $@"SELECT 1
                              FROM {stockCountDetailTableName} P1
                             INNER JOIN {itemTabelName} P2
                                ON P1.{detailItemIdName} = P2.{itemIdCloumnName}
                             INNER JOIN {employeeTabelName} P3
                                ON P3.{employeeIdCloumnName} = P2.{itemManagerNameColumnName}
                             WHERE P3.{employeeNameCloumnName} LIKE '{"%" + itemManagerName + "%"}'
                               AND {stockCountDetailAlias}.{stockCountIdCloumnName} = P1.{detailLinkColumnName}
                               AND P1.{isPhantomColumnName} = '0'";
                // The subquery is written inside the EXISTS parenthesis, which the next append
                // closes.
                sb.Append(whereSql);
                sb.Append(" ) ");

            }

        }

        #endregion

        #region 保存


        /// <summary>
        /// 更新盘点单行
        /// </summary>
        public virtual void UpdateStockCountDtls(Action<IEntityUpdate<StockCountDetail>> queryAction)
        {
            // The caller's action adds the set and where parts to this updater before it runs.
            var updater = DB.Update<StockCountDetail>();
            // With a null action, Execute runs on an updater that has no added conditions.
            if (queryAction != null)
                queryAction(updater);
            // The update runs as a single database statement when Execute is called.
            updater.Execute();
        }

        #endregion
    }
}
