/*
 * Collects production-order relation rows by walking from a set of order ids either to orders
 * whose next order is already in the set, or to the next orders of those in the set. The two
 * public methods split the ids into batches of at most 1000 and pass each batch to GetOrderList.
 * GetOrderList picks a strategy by database type. Oracle and SQL Server run one recursive CTE. Any
 * other server runs a single-level query repeatedly, one level per round. Both strategies build
 * their SQL from entity metadata and map each reader row by column position into
 * ProductOrderRealtionViewModel. Rows from separate batches are concatenated without removing
 * duplicates.
 */
using CYVIVO;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.ProcessTechRoutes;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.ORM;
using CYVIVO.MetaModel;
using System;
using System.Data;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace CYVIVO.APS.ProductionOrders
{
    /// <summary>
    /// 生产订单关系
    /// </summary>
    public class ProductOrderRelationController : DomainController
    {
        /// <summary>
        /// 获取生产工单上层级联信息
        /// </summary>
        /// <param name="productOrderIds"></param>
        /// <returns></returns>
        public virtual List<ProductOrderRealtionViewModel> GetTopOrderList(List<double> productOrderIds)
        {
            // A null list yields an empty result. An empty list does too, because count is then 0
            // and the loop never runs.
            if (productOrderIds == null)
                return new List<ProductOrderRealtionViewModel>();
            var result = new List<ProductOrderRealtionViewModel>();
            // Number of batches, rounded up: 2500 ids gives Math.Ceiling(2.5) = 3 batches of 1000,
            // 1000 and 500.
            var count = Math.Ceiling(productOrderIds.Count / 1000.0);
            for (int i = 0; i < count; i++)
            {
                //分批处理，防止IN大于1000
                var ids = productOrderIds.Skip(i * 1000).Take(1000).ToList();
                // isTop = true walks toward orders whose next order is already among the rows
                // found.
                result.AddRange(GetOrderList(ids, true));
            }
            return result;
        }
        /// <summary>
        /// 获取生产工单下层级联信息
        /// </summary>
        /// <param name="productOrderIds"></param>
        /// <returns></returns>
        public virtual List<ProductOrderRealtionViewModel> GetBottomOrderList(List<double> productOrderIds)
        {
            // Same null and empty handling and 1000-id batching as GetTopOrderList; only the
            // direction flag differs.
            if (productOrderIds == null)
                return new List<ProductOrderRealtionViewModel>();

            var result = new List<ProductOrderRealtionViewModel>();
            var count = Math.Ceiling(productOrderIds.Count / 1000.0);
            for (int i = 0; i < count; i++)
            {
                //分批处理，防止IN大于1000
                var ids = productOrderIds.Skip(i * 1000).Take(1000).ToList();
                // isTop = false walks toward the next orders of the rows already found.
                result.AddRange(GetOrderList(ids, false));
            }
            return result;
        }

        /// <summary>
        /// Both branches include the input orders' own rows as well as the rows reached in the
        /// chosen direction.
        /// </summary>
        private List<ProductOrderRealtionViewModel> GetOrderList(List<double> orderIds, bool isTop)
        {
            var orderRepo = RepositoryFactory.Find<ProductOrder>();
            var db = ORM.RdbDataProvider.Get(orderRepo).DbSetting;
            // Any server that is neither Oracle nor SQL Server takes the iterative path, whose SQL
            // uses a plain CTE with no recursion.
            if (!db.IsOracleDbServer() && !db.IsSqlserverDbServer())
            {
                return GetOrderListForMySql(orderIds, isTop);
            }
            else
            {
                return GetOrderListForOS(orderIds, isTop);
            }
        }
        /// <summary>
        /// 使用源生SQL获取订单关系
        /// </summary>
        /// <param name="orderIds"></param>
        /// <param name="isTop"></param>
        /// <returns></returns>
        private List<ProductOrderRealtionViewModel> GetOrderListForOS(List<double> orderIds, bool isTop)
        {
            var result = new List<ProductOrderRealtionViewModel>();
            var sql = GetCascadingOrderSql(orderIds, isTop);
            using (IDbAccesser dba = DbAccesserFactory.Create(ApsCoreEntityDataProvider.ConnectionStringName))
            {
                using (IDataReader dr = dba.ExecuteReader(sql))
                {
                    while (dr.Read())
                    {
                        var info = new ProductOrderRealtionViewModel();
                        // Column positions follow the SELECT order in GetCascadingOrderSql: order
                        // id, next order id, first node id, process tech id, code, product
                        // relation, transfer batch, transport time. Changing one requires changing
                        // the other.
                        info.OrderId = Convert.ToDouble(dr[0]);
                        if (dr[1] != null)
                            info.NextOrderId = Convert.ToDouble(dr[1]);
                        if (dr[2] != null)
                            info.FirstNodeId = Convert.ToDouble(dr[2]);
                        if (dr[3] != null)
                            info.FirstProcessTechId = Convert.ToDouble(dr[3]);
                        info.Code = dr[4].ToString();
                        // The stored integer is cast to the nullable ProductRelation enum.
                        if (dr[5] != null)
                            info.ProductRelation = (ProductRelation?)Convert.ToInt32(dr[5]);
                        info.TransferBatch = Convert.ToInt32(dr[6]);
                        info.TransportTime = Convert.ToInt32(dr[7]);
                        result.Add(info);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Builds one recursive query. p1 left-joins each order to its relation rows through the
        /// relation's order-id column, and to the route node given by the relation's first-node id
        /// to take its process tech id. An order without relations still appears once with null
        /// relation columns. p2 starts from the requested orders and keeps adding p1 rows linked by
        /// andSql until no further row matches.
        /// </summary>
        private string GetCascadingOrderSql(List<double> orderIds, bool isTop)
        {
            var orderMeta = RepositoryFactory.Find<ProductOrder>().EntityMeta;
            var orderTable = orderMeta.TableMeta.TableName;
            var relationMeta = RepositoryFactory.Find<ProductOrderRelation>().EntityMeta;
            var relationTable = relationMeta.TableMeta.TableName;
            var routeNodeMeta = RepositoryFactory.Find<ProcessTechRouteNode>().EntityMeta;
            var routeNodeTable = routeNodeMeta.TableMeta.TableName;

            // Column names come from entity metadata, so the SQL follows the mappings. The order
            // id column name is also used as the key of the route node table (t2.{0}).
            var pOrderId = orderMeta.Property(Entity.IdProperty).ColumnMeta.ColumnName;
            var pOrderCode = orderMeta.Property(ProductOrder.CodeProperty).ColumnMeta.ColumnName;
            var pNextOrderId = relationMeta.Property(ProductOrderRelation.RelationProductOrderIdProperty).ColumnMeta.ColumnName;
            var pOrderId1 = relationMeta.Property(ProductOrderRelation.ProductOrderIdProperty).ColumnMeta.ColumnName;
            var pFirstNodeId = relationMeta.Property(ProductOrderRelation.RelRouteNodeIdProperty).ColumnMeta.ColumnName;
            var pFristProcessTechId = routeNodeMeta.Property(ProcessTechRouteNode.ProcessTechIdProperty).ColumnMeta.ColumnName;
            var pProductRelation = relationMeta.Property(ProductOrderRelation.ProductRelationProperty).ColumnMeta.ColumnName;
            var pTransferBatch = relationMeta.Property(ProductOrderRelation.TransferBatchProperty).ColumnMeta.ColumnName;
            var pTransportTime = relationMeta.Property(ProductOrderRelation.TransportTimeProperty).ColumnMeta.ColumnName;

            // Ids are inlined as quoted literals: [5, 7] becomes '5','7'.
            var ids = "'" + string.Join("','", orderIds) + "'";

            var andSql = string.Empty;
            var whereSql = string.Empty;
            // Top: a row a joins when its next order is an order b already in p2, so the walk goes
            // to predecessors. Bottom: a joins when its own id is b's next order, so the walk goes
            // to successors.
            if (isTop)
            {
                andSql = string.Format(" ON (a.{0} = b.{1}) ",pNextOrderId, pOrderId);
            }
            else
            {
                andSql = string.Format(" ON (a.{0} = b.{1}) ", pOrderId, pNextOrderId);
            }
            // DISTINCT removes rows reached along more than one path. whereSql stays empty, so
            // {14} adds nothing.
            var sql = string.Format(@"WITH p1 AS
                                     (SELECT t.{0} ,t1.{1} ,t1.{2} ,t2.{3} ,t.{4} ,t1.{11} ,t1.{12} ,t1.{13}
                                        FROM {5} t
                                        LEFT JOIN {6} t1
                                          ON t.{0} = t1.{8}
                                        LEFT JOIN {7} t2
                                          ON t1.{2} = t2.{0}),
                                    p2({0}, {1}, {2}, {3}, {4}, {11}, {12}, {13}) AS
                                     (SELECT {0} ,{1} ,{2} ,{3} ,{4} ,{11} ,{12} ,{13}
                                        FROM p1 WHERE p1.{0} IN ({9})
                                      UNION ALL
                                      SELECT a.{0} ,a.{1} ,a.{2} ,a.{3} ,a.{4} ,a.{11} ,a.{12} ,a.{13}
                                        FROM p1 a INNER JOIN p2 b
                                      {10})
                                    SELECT DISTINCT * FROM p2 {14}
                                    ", pOrderId, pNextOrderId, pFirstNodeId, pFristProcessTechId, pOrderCode, orderTable, relationTable, routeNodeTable, pOrderId1, ids, andSql, pProductRelation, pTransferBatch, pTransportTime, whereSql);
            return sql;
        }
        /// <summary>
        /// 使用Mysql分批获取订单关系
        /// </summary>
        /// <param name="orderIds"></param>
        /// <param name="isTop"></param>
        /// <returns></returns>
        private List<ProductOrderRealtionViewModel> GetOrderListForMySql(List<double> orderIds, bool isTop)
        {
            // Walks breadth-first, one level per query, on a single accessor. Each reader is
            // disposed before the next query runs on the same accessor.
            var result = new List<ProductOrderRealtionViewModel>();

            using (IDbAccesser dba = DbAccesserFactory.Create(ApsCoreEntityDataProvider.ConnectionStringName))
            {
                var sql = string.Empty;
                //已生产工单需返回自身
                if (isTop)
                {
                    // Passing false selects rows whose own id is in orderIds. This way the top
                    // walk also returns the input orders themselves, as the anchor of the
                    // recursive query does.
                    sql = GetOrderRelationSql(orderIds, false);
                    using (IDataReader dr = dba.ExecuteReader(sql))
                    {
                        result.AddRange(GetProductOrderRealtionViewModel(dr));
                    }
                }

                var orders = new List<double>();
                // Working frontier, filled with a copy of the input ids and replaced after each
                // round.
                orders.AddRange(orderIds);
                //管理源工单和后续工单信息
                while (orders.Count > 0)
                {
                    // Top: selects rows whose next order is in the frontier; their own ids form
                    // the next frontier. Bottom: selects the frontier orders' own rows; their
                    // next-order ids form the next frontier, so the first bottom round returns the
                    // input orders' own rows.
                    sql = GetOrderRelationSql(orders, isTop);
                    using (IDataReader dr = dba.ExecuteReader(sql))
                    {
                        var data = GetProductOrderRealtionViewModel(dr);
                        result.AddRange(data);
                        // The loop ends only when a round returns no rows. Rows are not
                        // de-duplicated across rounds, unlike with the DISTINCT in the recursive
                        // query.
                        if (isTop)
                            orders = data.Select(p => p.OrderId).Distinct().ToList();
                        else
                            orders = data.Select(p => p.NextOrderId).Distinct().ToList();
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Reads every remaining row with the same positional mapping as GetOrderListForOS. Column
        /// order must match the SELECT in GetOrderRelationSql.
        /// </summary>
        private List<ProductOrderRealtionViewModel> GetProductOrderRealtionViewModel(IDataReader dr)
        {
            var result = new List<ProductOrderRealtionViewModel>();
            while (dr.Read())
            {
                var info = new ProductOrderRealtionViewModel();
                info.OrderId = Convert.ToDouble(dr[0]);
                if (dr[1] != null)
                    info.NextOrderId = Convert.ToDouble(dr[1]);
                if (dr[2] != null)
                    info.FirstNodeId = Convert.ToDouble(dr[2]);
                if (dr[3] != null)
                    info.FirstProcessTechId = Convert.ToDouble(dr[3]);
                info.Code = dr[4].ToString();
                if (dr[5] != null)
                    info.ProductRelation = (ProductRelation?)Convert.ToInt32(dr[5]);
                info.TransferBatch = Convert.ToInt32(dr[6]);
                info.TransportTime = Convert.ToInt32(dr[7]);
                result.Add(info);
            }
            return result;
        }
        /// <summary>
        /// Builds a single-level query over the same p1 join as GetCascadingOrderSql, filtered by
        /// next order id (top) or by order id (bottom). The caller repeats it to go further.
        /// </summary>
        private string GetOrderRelationSql(List<double> orderIds, bool isTop)
        {
            var orderMeta = RepositoryFactory.Find<ProductOrder>().EntityMeta;
            var orderTable = orderMeta.TableMeta.TableName;
            var relationMeta = RepositoryFactory.Find<ProductOrderRelation>().EntityMeta;
            var relationTable = relationMeta.TableMeta.TableName;
            var routeNodeMeta = RepositoryFactory.Find<ProcessTechRouteNode>().EntityMeta;
            var routeNodeTable = routeNodeMeta.TableMeta.TableName;

            var pOrderId = orderMeta.Property(Entity.IdProperty).ColumnMeta.ColumnName;
            var pOrderCode = orderMeta.Property(ProductOrder.CodeProperty).ColumnMeta.ColumnName;
            var pNextOrderId = relationMeta.Property(ProductOrderRelation.RelationProductOrderIdProperty).ColumnMeta.ColumnName;
            var pOrderId1 = relationMeta.Property(ProductOrderRelation.ProductOrderIdProperty).ColumnMeta.ColumnName;
            var pFirstNodeId = relationMeta.Property(ProductOrderRelation.RelRouteNodeIdProperty).ColumnMeta.ColumnName;
            var pFristProcessTechId = routeNodeMeta.Property(ProcessTechRouteNode.ProcessTechIdProperty).ColumnMeta.ColumnName;
            var pProductRelation = relationMeta.Property(ProductOrderRelation.ProductRelationProperty).ColumnMeta.ColumnName;
            var pTransferBatch = relationMeta.Property(ProductOrderRelation.TransferBatchProperty).ColumnMeta.ColumnName;
            var pTransportTime = relationMeta.Property(ProductOrderRelation.TransportTimeProperty).ColumnMeta.ColumnName;

            // Same quoted-literal id list; the caller passes the whole frontier in one IN clause.
            var ids = "'" + string.Join("','", orderIds) + "'";

            var whereSql = string.Empty;
            if (isTop)
            {
                // Top filters on the relation's next-order column, so it finds rows that lead into
                // the given orders.
                whereSql = string.Format(" p1.{0} IN ({1})", pNextOrderId, ids);
            }
            else
            {
                // Bottom filters on the order's own id, returning those orders' rows together with
                // their next-order ids.
                whereSql = string.Format(" p1.{0} IN ({1})", pOrderId, ids);
            }
            var sql = string.Format(@"WITH p1 AS
                                     (SELECT t.{0} ,t1.{1} ,t1.{2} ,t2.{3} ,t.{4} ,t1.{9} ,t1.{10} ,t1.{11}
                                        FROM {5} t
                                        LEFT JOIN {6} t1
                                          ON t.{0} = t1.{8}
                                        LEFT JOIN {7} t2
                                          ON t1.{2} = t2.{0})
                                     SELECT {0} ,{1} ,{2} ,{3} ,{4} ,{9} ,{10} ,{11}
                                      FROM p1 WHERE {12}
                                    ", pOrderId, pNextOrderId, pFirstNodeId, pFristProcessTechId, pOrderCode, orderTable, relationTable, routeNodeTable, pOrderId1, pProductRelation, pTransferBatch, pTransportTime, whereSql);
            return sql;
        }
    }
}
