/*
 * Reads and updates shipping orders through the base DAO's `Query()` and `DB.Update` builders. It
 * covers single-value lookups by id or number, batch lookups by number, id or requirement number,
 * and bulk updates that mark print or picking status and increment counters. It also serves a
 * kitting search limited to audited and part-picking orders. `SetQueryCriteriaSql` appends raw SQL
 * `EXISTS` subqueries to a caller-supplied `StringBuilder`, one for each set criterion, joined
 * with `AND`. Each subquery ties detail, item, employee, purchase-order or assignment rows back to
 * the outer order through the query alias. Every free-text value goes through `EscapeSqlValue`
 * before it is embedded in that SQL.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using CYVIVO.Core.Items;
using CYVIVO.Domain;
using CYVIVO.Resources.Employees;
using CYVIVO.Warehouses;
using CYVIVO.ShipPlan.DeliveryPlans;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using ShippingOrderType = CYVIVO.Core.Enums.OrderType;
using ShippingOrderDetailState = CYVIVO.WMS.Shipment.ShippingOrderState;
namespace CYVIVO.WMS.Shipment
{
    public partial class ShippingOrderDao : CYVIVO.Core.Common.Dao.BaseDao<ShippingOrder>
    {
        /// <summary>
        /// 获取出货单是否单件拣货
        /// </summary>
        public virtual bool CheckIsPickByPackage(string soNo)
        {
            // Projects only the flag and takes the first match, so an unknown order number yields
            // false rather than an error.
            return Query().Where(p => p.No == soNo).Select(p => p.IsPickByPackage).FirstOrDefault<bool>();
        }

        /// <summary>
        /// 获取多个出货单中有部份出货的总数
        /// </summary>
        /// <param name="soIds"></param>
        /// <returns></returns>
        public virtual int GetIsPartShipping(List<double> soIds)
        {
            // Counts orders whose id is in the list and are flagged as part shipping; ids not
            // found simply add nothing, and an empty list gives 0.
            return Query().Where(p => soIds.Contains(p.Id) && p.IsPartShipping).Count();
        }

        /// <summary>
        /// 获取出货单状态
        /// </summary>
        /// <param name="soId">出货单Id</param>
        /// <returns>出货单状态</returns>
        public virtual ShippingOrderState GetSoState(double soId)
        {
            var query = Query().Where(p => p.Id == soId);
            query.Select(p => p.OrderState);
            // When no order has this id, the result is the default value of the ShippingOrderState
            // enum, not an exception, so callers cannot tell "missing" from that state by the
            // return alone.
            return query.FirstOrDefault<ShippingOrderState>();
        }

        /// <summary>
        /// 根据ShippingOrderBaseId，获取出货订单
        /// </summary>
        /// <param name="shippingOrderId">出货订单表ID</param>
        /// <returns>出货订单</returns>
        public virtual ShippingOrder GetShippingOrder(double shippingOrderId, EagerLoadOptions elo = null)
        {
            // Returns null when no order matches; `elo` lets the caller choose which related data
            // is loaded with it.
            return Query().Where(p => p.Id == shippingOrderId).FirstOrDefault(elo);
        }

        /// <summary>
        /// 根据出货单号，获取出货订单
        /// </summary>
        /// <param name="soNo">出货单号</param>
        /// <returns>出货订单</returns>
        public virtual ShippingOrder GetShippingOrder(string soNo, EagerLoadOptions elo = null)
        {
            // Order numbers are matched exactly, and the first match is returned, or null if none.
            return Query().Where(p => p.No == soNo).FirstOrDefault(elo);
        }

        /// <summary>
        /// 根据出货单号列表，获取出货订单
        /// </summary>
        /// <param name="noList">出货单号列表</param>
        /// <returns>出货订单</returns>
        public virtual EntityList<ShippingOrder> GetShippingOrders(List<string> noList, EagerLoadOptions elo)
        {
            // The list goes through SplitContains, and each lambda call filters with `Contains` on
            // the chunk of numbers it receives, so the query never depends on the full list being
            // sent in a single `IN` clause.
            return noList.SplitContains(nos => Query().Where(p => nos.Contains(p.No)).ToList(null, elo));
        }

        /// <summary>
        /// 根据出货单Id列表，获取出货订单
        /// </summary>
        /// <param name="shippingOrderIdList">出货单Id列表</param>
        /// <returns>出货订单</returns>
        public virtual EntityList<ShippingOrder> GetShippingOrders(List<double> shippingOrderIdList, EagerLoadOptions elo)
        {
            // Same pattern as the number-based overload, but keyed on the primary key column.
            return shippingOrderIdList.SplitContains(ids => Query().Where(p => ids.Contains(p.Id)).ToList(null, elo));
        }

        /// <summary>
        /// 根据出货单Id列表，获取有拣货明细的出货订单
        /// </summary>
        /// <param name="shippingOrderIdList">出货单Id列表</param>
        /// <returns>出货订单</returns>
        public virtual EntityList<ShippingOrder> GetShippingSuiteOrders(List<double> shippingOrderIdList, EagerLoadOptions elo)
        {
            // Only orders with a detail of picked quantity above zero, not of suite type (or with
            // no type), are returned, each once.
            return shippingOrderIdList.SplitContains(ids => Query()
                .Join<ShippingOrderDetail>((x, y) => x.Id == y.ShippingOrderId && y.PickingQty > 0
                    && (y.ProductType != ProductType.Suite || y.ProductType == null))
                .Where(p => ids.Contains(p.Id))
                .Distinct()
                .ToList(null, elo));
        }

        /// <summary>
        /// 根据需求单号，获取出货订单
        /// </summary>
        /// <param name="reqNos">需求单号</param>
        /// <returns>出货订单</returns>
        public virtual EntityList<ShippingOrder> GetShippingOrderByRequireNos(List<string> reqNos)
        {
            // Duplicates are removed before splitting so that the same requirement number is not
            // sent twice in one `IN` list.
            return reqNos.Distinct().SplitContains(pReqNos =>
            {
                // Only orders created from requirements (plain requirement out or requirement
                // transfer out) are candidates; other order types with a matching SourceNo are
                // ignored.
                var query = Query().Where(p => p.OrderType == ShippingOrderType.RequireOut || p.OrderType == ShippingOrderType.RequireTransferOut);
                // The requirement number is matched against SourceNo, and view properties are
                // always eager-loaded here regardless of caller.
                return query.Where(p => pReqNos.Contains(p.SourceNo)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            });
        }

        /// <summary>
        /// 根据需求单行号，获取出货订单
        /// </summary>
        /// <param name="reqNoLines">需求单行号</param>
        /// <returns>出货订单</returns>
        public virtual EntityList<ShippingOrder> GetShippingOrderByRequireLineNos(List<string> reqNoLines)
        {
            // Each distinct chunk of line numbers is handed to QueryByRequireLineNos, and
            // SplitContains combines the per-chunk results.
            return reqNoLines.Distinct().SplitContains<ShippingOrder, string>(QueryByRequireLineNos);
        }

        /// <summary>
        /// 更新批量更新订单的打印状态
        /// </summary>
        /// <param name="soIds">出货单Id</param>
        public virtual void UpdateSoFinishedPrintStatus(List<double> soIds)
        {
            // The ids are processed through SplitDataExecute with 1000 as its size argument, and
            // one UPDATE statement runs for each group it passes to the lambda.
            soIds.SplitDataExecute(tmpIds =>
            {
                // The counter is incremented inside the UPDATE expression from the stored value,
                // so the orders do not need to be loaded first. For example, a row with
                // FinishedPrintTimes 2 ends at 3 and is marked Printed.
                DB.Update<ShippingOrder>()
              .Set(p => p.FinishedPrintStatus, Shipment.PrintStatus.Printed)
              .Set(p => p.FinishedPrintTimes, s => s.FinishedPrintTimes + 1)
              .Where(p => tmpIds.Contains(p.Id))
              .Execute();
            }, 1000);
        }

        /// <summary>
        /// 更新订单拣货状态
        /// </summary>
        /// <param name="soIds">出货单Id</param>
        public virtual void UpdateSoPickingStatus(List<double> soIds)
        {
            // Mirrors UpdateSoFinishedPrintStatus, but for the picking-list print fields.
            soIds.SplitDataExecute(tmpIds =>
            {
                // PickingStatus takes a PrintStatus value (Printed), and PickingPrintTimes is
                // increased by one in the database for each id in the group.
                DB.Update<ShippingOrder>()
             .Set(p => p.PickingStatus, Shipment.PrintStatus.Printed)
             .Set(p => p.PickingPrintTimes, s => s.PickingPrintTimes + 1)
             .Where(p => tmpIds.Contains(p.Id))
             .Execute();
            }, 1000);
        }

        /// <summary>
        /// 供制造工单备料使用
        /// 获取租户下的已审核，部分拣货状态的出货订单，根据筛选条件查询
        /// </summary>
        /// <returns>出货订单</returns>
        public virtual EntityList<ShippingOrder> GetShippingOrderForKitting(ShippingOrderKittingCriteria criteria)
        {
            // Kitting only sees orders that are Audited or PartPicking; all other states are
            // excluded before any criteria apply.
            var result = Query().Where(p => p.OrderState == ShippingOrderState.Audited || p.OrderState == ShippingOrderState.PartPicking);
            // The warehouse controller receives the query and the shipping-warehouse property, and
            // the query it returns replaces the current one, so later filters build on its result.
            result = AppRuntime.Service.Resolve<WarehouseController>().ExistWarehouseEmplyee(result, ShippingOrder.ShippingWareHouseIdProperty);

            //执行筛选条件
            if (criteria.No.IsNotEmpty())
                result.Where(p => p.No.Contains(criteria.No));
            // Each optional criterion adds a filter only when it has a value; null criteria leave
            // that dimension unfiltered.
            if (criteria.WarehouseId.HasValue)
                result.Where(p => p.ShippingWareHouseId == criteria.WarehouseId);
            if (criteria.EnterpriseId.HasValue)
                result.Where(p => p.EnterpriseId == criteria.EnterpriseId);
            if (criteria.OrderType.HasValue)
                result.Where(p => p.OrderType == criteria.OrderType);
            if (criteria.TransactionId.HasValue)
                result.Where(p => p.TransactionId == criteria.TransactionId);
            // The delivery-date range is inclusive on both ends, and either bound may be set
            // alone.
            if (criteria.DeliveryDate.BeginValue.HasValue)
                result.Where(p => p.DeliveryDate >= criteria.DeliveryDate.BeginValue);
            if (criteria.DeliveryDate.EndValue.HasValue)
                result.Where(p => p.DeliveryDate <= criteria.DeliveryDate.EndValue);

            // Paging comes from the criteria, and view properties are eager-loaded for display.
            return result.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 出货工作台查询
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="query"></param>
        /// <param name="criteria"></param>
        /// <param name="sb"></param>
        private void SetQueryCriteriaSql<T>(IEntityQueryer<T> query, ShippingOrderCriteria criteria, StringBuilder sb) where T : ShippingOrderBase
        {
            // Table and column names are read from entity metadata, so the raw SQL below follows
            // the mapped physical names instead of hard-coding them.
            var erpWarehouseMeta = RepositoryFactory.Find<ErpWarehouse>().EntityMeta;
            var itemMeta = RepositoryFactory.Find<CYVIVO.Items.Item>().EntityMeta;
            var employeeMeta = RepositoryFactory.Find<Employee>().EntityMeta;
            var soMeta = RepositoryFactory.Find<ShippingOrder>().EntityMeta;
            var detailMeta = RepositoryFactory.Find<ShippingOrderDetail>().EntityMeta;

            var erpWarehouseTableName = erpWarehouseMeta.TableMeta.TableName;
            // The outer query's alias is what every EXISTS subquery below uses to correlate with
            // the order row being filtered.
            var tableAlias = query.Alias;
            var soIdName = soMeta.Property(Entity.IdProperty).ColumnMeta.ColumnName;
            var sodetailTableName = detailMeta.TableMeta.TableName;
            var sodetailSoIdName = detailMeta.Property(ShippingOrderDetail.ShippingOrderIdProperty).ColumnMeta.ColumnName;
            // The phantom column name comes from the detail metadata and is reused for the item
            // and assignment tables too. Each subquery requires it to equal '0', so phantom rows
            // never satisfy a filter.
            var sodetailIsPhantom = detailMeta.Property(PhantomEntityExtension.IS_PHANTOMProperty).ColumnMeta.ColumnName;

            //料号
            if (!string.IsNullOrEmpty(criteria.ItemCode) && !string.IsNullOrEmpty(criteria.ItemSpecificationModel))
            {
                var itemTableName = itemMeta.TableMeta.TableName;
                var itemIdName = itemMeta.Property(Entity.IdProperty).ColumnMeta.ColumnName;
                var itemCodeName = itemMeta.Property(Item.CodeProperty).ColumnMeta.ColumnName;
                var itemNameName = itemMeta.Property(Item.NameProperty).ColumnMeta.ColumnName;
                var itemSpecModelName = itemMeta.Property(Item.SpecificationModelProperty).ColumnMeta.ColumnName;

                var detailItemIdName = detailMeta.Property(ShippingOrderDetailBase.ItemIdProperty).ColumnMeta.ColumnName;

                // Every clause is prefixed with AND only when the builder already holds text, so
                // the fragment can start empty or extend an existing condition.
                if (sb.Length > 0)
                {
                    sb.Append(" AND ");
                }
                sb.Append(" EXISTS (");
                // When both item code and specification model are set, the detail's item must
                // match the code pattern on code or name, and must also match the
                // specification-model pattern.
                var sql = string.Format(@"SELECT 1
                              FROM {0} T1
                             INNER JOIN {1} T2
                                ON T1.{2} = T2.{3}
                             WHERE (T2.{4} LIKE '{5}'
                               OR T2.{6} LIKE '{5}')
                               AND T2.{11} LIKE '{12}'
                               AND {7}.{8} = T1.{9}
                               AND T1.{10} = '0'
                               AND T2.{10} = '0'", sodetailTableName, itemTableName, detailItemIdName, itemIdName, itemCodeName, EscapeSqlValue(criteria.ItemCode),
                              itemNameName, tableAlias, soIdName, sodetailSoIdName, sodetailIsPhantom, itemSpecModelName, EscapeSqlValue(criteria.ItemSpecificationModel));
                sb.Append(sql);
                sb.Append(" ) ");
            }
            // This is a separate `if`, not an `else if`. With both item code and specification
            // model set, this code-only EXISTS is appended as well, and the specification-only
            // branch below is skipped.
            if (!string.IsNullOrEmpty(criteria.ItemCode))
            {
                var itemTableName = itemMeta.TableMeta.TableName;
                var itemIdName = itemMeta.Property(Entity.IdProperty).ColumnMeta.ColumnName;
                var itemCodeName = itemMeta.Property(Item.CodeProperty).ColumnMeta.ColumnName;
                var itemNameName = itemMeta.Property(Item.NameProperty).ColumnMeta.ColumnName;

                var detailItemIdName = detailMeta.Property(ShippingOrderDetailBase.ItemIdProperty).ColumnMeta.ColumnName;

                if (sb.Length > 0)
                {
                    sb.Append(" AND ");
                }
                sb.Append(" EXISTS (");
                // Code and name are compared with LIKE against the same escaped value; wildcards
                // are not added, so matching is exact unless the caller's text contains % or _.
                var sql = string.Format(@"SELECT 1
                              FROM {0} T1
                             INNER JOIN {1} T2
                                ON T1.{2} = T2.{3}
                             WHERE (T2.{4} LIKE '{5}'
                               OR T2.{6} LIKE '{5}')
                               AND {7}.{8} = T1.{9}
                               AND T1.{10} = '0'
                               AND T2.{10} = '0'", sodetailTableName, itemTableName, detailItemIdName, itemIdName, itemCodeName, EscapeSqlValue(criteria.ItemCode),
                              itemNameName, tableAlias, soIdName, sodetailSoIdName, sodetailIsPhantom);
                sb.Append(sql);
                sb.Append(" ) ");
            }
            else if (!string.IsNullOrEmpty(criteria.ItemSpecificationModel))
            {
                var itemTableName = itemMeta.TableMeta.TableName;
                var itemIdName = itemMeta.Property(Entity.IdProperty).ColumnMeta.ColumnName;
                var itemSpecModelName = itemMeta.Property(Item.SpecificationModelProperty).ColumnMeta.ColumnName;

                var detailItemIdName = detailMeta.Property(ShippingOrderDetailBase.ItemIdProperty).ColumnMeta.ColumnName;

                if (sb.Length > 0)
                {
                    sb.Append(" AND ");
                }
                sb.Append(" EXISTS (");
                // Reached only when the item code is empty; filters on the specification model of
                // the detail's item alone.
                var sql = string.Format(@"SELECT 1
                              FROM {0} T1
                             INNER JOIN {1} T2
                                ON T1.{2} = T2.{3}
                             WHERE T2.{4} LIKE '{5}'
                               AND {6}.{7} = T1.{8}
                               AND T1.{9} = '0'
                               AND T2.{9} = '0'", sodetailTableName, itemTableName, detailItemIdName, itemIdName, itemSpecModelName, EscapeSqlValue(criteria.ItemSpecificationModel),
                              tableAlias, soIdName, sodetailSoIdName, sodetailIsPhantom);
                sb.Append(sql);
                sb.Append(" ) ");
            }

            //来源单号
            if (!string.IsNullOrEmpty(criteria.OrderNo))
            {
                var orderNoName = detailMeta.Property(ShippingOrderDetailBase.OrderNoProperty).ColumnMeta.ColumnName;

                if (sb.Length > 0)
                {
                    sb.Append(" AND ");
                }
                sb.Append(" EXISTS (");
                // Matches the source order number stored on non-phantom detail rows of this order.
                var sql = string.Format(@"SELECT 1
                              FROM {0} T1                            
                             WHERE T1.{1} LIKE '{2}'
                               AND {3}.{4} = T1.{5}
                               AND T1.{6} = '0'", sodetailTableName, orderNoName, EscapeSqlValue(criteria.OrderNo),
                                  tableAlias, soIdName, sodetailSoIdName, sodetailIsPhantom);
                sb.Append(sql);
                sb.Append(" ) ");
            }

            //采购单
            if (criteria.PurchaseOrderNo.IsNotEmpty())
            {
                var purchaseOrderIdName = detailMeta.Property(ShippingOrderDetailBase.PurchaseOrderIdProperty).ColumnMeta.ColumnName;
                if (sb.Length > 0)
                {
                    sb.Append(" AND ");
                }
                sb.Append(" EXISTS (");
                // Unlike the other clauses, the purchase-order table and its ID, NO and
                // PURCHASE_ORDER_ID columns are written literally rather than read from metadata.
                var sql = $@"SELECT 1
                              FROM {sodetailTableName} T1   
                              INNER JOIN PO 
                              ON T1.PURCHASE_ORDER_ID = PO.ID
                              WHERE PO.NO LIKE '{EscapeSqlValue(criteria.PurchaseOrderNo)}'
                              AND {tableAlias}.{soIdName} = T1.{sodetailSoIdName}
                              AND T1.{sodetailIsPhantom} = '0'";
                sb.Append(sql);
                sb.Append(" ) ");
            }

            //扩展料号
            if (criteria.CrossItems.IsNotEmpty())
            {
                var sOrderDetailItemId = detailMeta.Property(ShippingOrderDetailBase.ItemIdProperty).ColumnMeta.ColumnName;
                var sOrderDetailItemExt = detailMeta.Property(ShippingOrderDetailBase.ItemExtPropNameProperty).ColumnMeta.ColumnName;
                var sOrderDetailTaskNo = detailMeta.Property(ShippingOrderDetailBase.AppointTaskNoProperty).ColumnMeta.ColumnName;
                var sOrderDetailProject = detailMeta.Property(ShippingOrderDetailBase.AppointProjectProperty).ColumnMeta.ColumnName;
                var sOrderDetailOrderState = detailMeta.Property(ShippingOrderDetailBase.OrderStateProperty).ColumnMeta.ColumnName;
                var sOrderDetailExpectQty = detailMeta.Property(ShippingOrderDetailBase.ExpectQtyProperty).ColumnMeta.ColumnName;
                var sOrderDetailAssignQty = detailMeta.Property(ShippingOrderDetailBase.AssignQtyProperty).ColumnMeta.ColumnName;
                var sOrderDetailCancelQty = detailMeta.Property(ShippingOrderDetailBase.CancelQtyProperty).ColumnMeta.ColumnName;


                // The cross-item filter also places a released-orders condition on the entity
                // query itself, separate from the SQL text.
                query.Where(p => p.IsRelease);

                string itemString = string.Empty;
                // CrossItems is a '^'-separated list of entries, each split on the 'Ⅰ' character
                // into item id and extended property name. Every non-empty entry must contain that
                // separator, or indexing tmp[1] throws.
                criteria.CrossItems.Split('^').ForEach(p =>
                {
                    if (p.IsNotEmpty())
                    {
                        var tmp = p.Split('Ⅰ');
                        // A first part that does not parse as a number is written as NULL, and
                        // `column = NULL` is never true in SQL, so that entry matches nothing. For
                        // example, "12Ⅰ" keeps 12, while "abcⅠx" becomes NULL.
                        var itemId = double.TryParse(tmp[0], NumberStyles.Float, CultureInfo.InvariantCulture, out _) ? tmp[0] : "NULL";
                        // An empty property name also matches details whose extended property is
                        // null, so "12Ⅰ" finds item 12 with either an empty or a missing
                        // extension.
                        if (tmp[1] == string.Empty)
                            itemString += $"T1.{sOrderDetailItemId} = {itemId} and (T1.{sOrderDetailItemExt}= '{EscapeSqlValue(tmp[1])}' or T1.{sOrderDetailItemExt} is null) or ";
                        else
                            itemString += $"T1.{sOrderDetailItemId} = {itemId} and T1.{sOrderDetailItemExt}= '{EscapeSqlValue(tmp[1])}' or ";
                    }
                });
                // Strips the trailing " or " (four characters) left by the last entry; this needs
                // at least one non-empty entry, or Remove is given a negative start.
                itemString = itemString.Remove(itemString.Length - 4, 4);

                string names = string.Empty;
                // A value of "*" is treated the same as no value, so project and task are filtered
                // only when a concrete value is given.
                if (criteria.ProjectNo.IsNotEmpty() && criteria.ProjectNo != "*")
                    names += $" and T1.{sOrderDetailProject} = '{EscapeSqlValue(criteria.ProjectNo)}' ";
                if (criteria.TaskNo.IsNotEmpty() && criteria.TaskNo != "*")
                    names += $" and T1.{sOrderDetailTaskNo} = '{EscapeSqlValue(criteria.TaskNo)}' ";

                if (sb.Length > 0)
                {
                    sb.Append(" AND ");
                }
                sb.Append(" EXISTS (");
                // Only detail rows in one of these four states count; their integer values are
                // joined into the `IN` list.
                var stateIds = new List<int>() { (int)ShippingOrderDetailState.Released, (int)ShippingOrderDetailState.AppointPart, (int)ShippingOrderDetailState.AppointExistPart, (int)ShippingOrderDetailState.ReqAnoPart };
                var sql = $@"SELECT 1
                              FROM {sodetailTableName} T1                           
                             WHERE ({itemString}){names}
                               AND {tableAlias}.{soIdName} = T1.{sodetailSoIdName}
                               AND T1.{sodetailIsPhantom} = '0' and T1.{sOrderDetailOrderState} in ({string.Join(",", stateIds)}) and (T1.{sOrderDetailExpectQty}-T1.{sOrderDetailAssignQty}-T1.{sOrderDetailCancelQty} > 0)";
                sb.Append(sql);
                sb.Append(" ) ");
            }

            //料号负责人
            if (!string.IsNullOrEmpty(criteria.ItemManager))
            {
                var employeeTableName = employeeMeta.TableMeta.TableName;

                var employeeIdName = employeeMeta.Property(Entity.IdProperty).ColumnMeta.ColumnName;
                var employeeCodeName = employeeMeta.Property(Employee.CodeProperty).ColumnMeta.ColumnName;
                var employeeNameName = employeeMeta.Property(Employee.NameProperty).ColumnMeta.ColumnName;

                var itemTableName = itemMeta.TableMeta.TableName;
                var itemIdName = itemMeta.Property(Entity.IdProperty).ColumnMeta.ColumnName;
                var itemManagerIdName = itemMeta.Property(CYVIVO.Items.Item.ItemManagerIdProperty).ColumnMeta.ColumnName;

                var detailItemManagerNameName = detailMeta.Property(ShippingOrderDetailBase.ItemManagerNameProperty).ColumnMeta.ColumnName;
                var detailItemIdName = detailMeta.Property(ShippingOrderDetailBase.ItemIdProperty).ColumnMeta.ColumnName;

                if (sb.Length > 0)
                {
                    sb.Append(" AND ");
                }
                sb.Append(" EXISTS (");

                //料号负责人查询方式 根据方案开发要求进行调整
                var sql1 = $@"SELECT 1 
	                            FROM
		                            {sodetailTableName} DTL
	                            WHERE
		                            DTL.{detailItemManagerNameName} LIKE '%{EscapeSqlValue(criteria.ItemManager)}%'
		                            AND {tableAlias}.{soIdName} = DTL.{sodetailSoIdName} 
		                            AND DTL.{sodetailIsPhantom} = '0' ";
                sb.Append(sql1);
                sb.Append(" ) ");
            }

            //仓库
            if (criteria.SourceErpWarehouseId.HasValue || criteria.ToErpWarehouseId.HasValue || criteria.ErpWarehouseId.HasValue)
            {
                var sodetailSourceWHName = detailMeta.Property(ShippingOrderDetailBase.SourceErpWarehouseIdProperty).ColumnMeta.ColumnName;
                var sodetailToWHName = detailMeta.Property(ShippingOrderDetailBase.ToErpWarehouseIdProperty).ColumnMeta.ColumnName;

                if (sb.Length > 0)
                {
                    sb.Append(" AND ");
                }
                sb.Append(" EXISTS (");
                var sql = string.Format(@"SELECT 1
                             FROM {0} T1                            
                            WHERE {1}.{2} = T1.{3}
                              AND T1.{4} = '0'", sodetailTableName,
                                     tableAlias, soIdName, sodetailSoIdName, sodetailIsPhantom);
                sb.Append(sql);

                // The source-warehouse id takes precedence, and ErpWarehouseId is used for the
                // same source column only when no source id is given. For example, source 5 with
                // ErpWarehouseId 7 filters on 5 alone.
                if (criteria.SourceErpWarehouseId.HasValue)
                {
                    // The numeric ids are formatted straight into the SQL without quoting.
                    var sql1 = string.Format(@" AND T1.{0} = {1}", sodetailSourceWHName, criteria.SourceErpWarehouseId);
                    sb.Append(sql1);
                }
                else if (criteria.ErpWarehouseId.HasValue)
                {
                    var sql1 = string.Format(@" AND T1.{0} = {1}", sodetailSourceWHName, criteria.ErpWarehouseId);
                    sb.Append(sql1);
                }
                if (criteria.ToErpWarehouseId.HasValue)
                {
                    var sql1 = string.Format(@" AND T1.{0} = {1}", sodetailToWHName, criteria.ToErpWarehouseId);
                    sb.Append(sql1);
                }
                sb.Append(" ) ");
            }

            //出货工作台
            if (criteria is OutWorkFeedSOCriteria whCriteria)
            {
                //出货仓库
                if (whCriteria.ErpWarehouseName.IsNotEmpty())
                {
                    var sodetailSourceWHName = detailMeta.Property(ShippingOrderDetailBase.SourceErpWarehouseIdProperty).ColumnMeta.ColumnName;
                    var sodetailToWHName = detailMeta.Property(ShippingOrderDetailBase.ToErpWarehouseIdProperty).ColumnMeta.ColumnName;
                    if (sb.Length > 0)
                    {
                        sb.Append(" AND ");
                    }
                    sb.Append(" EXISTS (");
                    var sql = string.Format(@"SELECT 1
                              FROM {0} T1                            
                             WHERE {1}.{2} = T1.{3}
                               AND T1.{4} = '0'", sodetailTableName,
                                     tableAlias, soIdName, sodetailSoIdName, sodetailIsPhantom);
                    sb.Append(sql);
                    // The escaped text is matched with LIKE against either the CODE or NAME column
                    // of the ERP warehouse table, and it is compared with the detail's source
                    // warehouse, not the destination one.
                    var sql1 = string.Format(@" AND T1.{0} IN (SELECT ID FROM {2} WHERE CODE LIKE '{1}' OR NAME LIKE '{1}' )",
                        sodetailSourceWHName, EscapeSqlValue(whCriteria.ErpWarehouseName), erpWarehouseTableName);
                    sb.Append(sql1);
                    sb.Append(" ) ");
                }
            }

            //指派单号
            if (!string.IsNullOrEmpty(criteria.AssignErpNo))
            {
                // Assignment metadata is looked up only when this filter is used, since no other
                // clause needs it.
                var shippingOrderAssignMeta = RepositoryFactory.Find<ShippingOrderAssign>().EntityMeta;
                var assignTableName = shippingOrderAssignMeta.TableMeta.TableName;
                var erpBillNoName = shippingOrderAssignMeta.Property(ShippingOrderAssignBase.ErpBillNoProperty).ColumnMeta.ColumnName;
                var shippingOrderIdName = shippingOrderAssignMeta.Property(ShippingOrderAssign.ShippingOrderIdProperty).ColumnMeta.ColumnName;

                if (sb.Length > 0)
                {
                    sb.Append(" AND ");
                }
                sb.Append(" EXISTS (");
                // Matches orders that have an assignment row whose ERP bill number is LIKE the
                // given value, correlated through the assignment's shipping-order id.
                var sql = $@"SELECT 1
                              FROM {assignTableName} T1                            
                             WHERE T1.{erpBillNoName} LIKE '{EscapeSqlValue(criteria.AssignErpNo)}'
                               AND {tableAlias}.{soIdName} = T1.{shippingOrderIdName}
                               AND T1.{sodetailIsPhantom} = '0'";
                sb.Append(sql);
                sb.Append(" ) ");
            }
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            // Doubles each single quote so that the value stays inside its SQL string literal; for
            // example, O'Neil becomes O''Neil. A null input returns null, which string formatting
            // and interpolation then render as empty text.
            return value?.Replace("'", "''");
        }
    }
}
