/*
 * Builds the SQL filter fragments that narrow an ASN list query. Each Create…QuerySql method
 * appends a correlated EXISTS clause to a shared StringBuilder, and prefixes it with AND only when
 * the builder already holds text. The GetItemSql helpers build the item clauses that
 * CreateItemQuerySql chooses between. Table and column names are read from entity metadata, and
 * every subquery refers back to the outer query through the caller-supplied table name, so the
 * outer SELECT must expose a table under exactly that name. String filter values go through
 * EscapeSqlValue before they are inlined, and numeric values are inlined as they are. The class
 * also reads the ASN import setting and publishes serial-number updates as an event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using CYVIVO.Common;
using CYVIVO.Core.Common.Service;
using CYVIVO.CSM;
using CYVIVO.Domain;
using CYVIVO.EventMessages.Receipt;
using CYVIVO.Inventory;
using CYVIVO.Items;
using CYVIVO.LES;
using CYVIVO.MES;
using CYVIVO.Packages;
using CYVIVO.Rbac;
using CYVIVO.WMS;
using CYVIVO.WMS.Shipment;
using CYVIVO.WMS.Warehouses;
using CYVIVO.Common.Configs;
using CYVIVO.WMS.Receipt.Configs;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// WmsAsn
    /// </summary>
    public partial class AsnService : DomainService
    {
        /// <summary>
        /// 创建料号查询sql
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="asnTable"></param>
        /// <param name="itemCode"></param>
        /// <param name="itemManagerName"></param>
        /// <param name="itemName"></param>
        /// <param name="itemSpecificationModel"></param>
        public virtual void CreateItemQuerySql(StringBuilder sb, string asnTable, string itemCode, string itemManagerName, string itemName = null, string itemSpecificationModel = null)
        {
            //料号实体
            var itemEntity = (CYVIVO.MetaModel.EntityMeta<Item>)Domain.RepositoryFactory.Find<Item>().EntityMeta;
            //采购单详情实体
            var asnDetailEntity = (CYVIVO.MetaModel.EntityMeta<CustAsnDetail>)Domain.RepositoryFactory.Find<CustAsnDetail>().EntityMeta;
            //采购单交货实体
            var asnDeliveryDtlEntity = (CYVIVO.MetaModel.EntityMeta<CustAsnDeliveryDetail>)Domain.RepositoryFactory.Find<CustAsnDeliveryDetail>().EntityMeta;
            //主表实例
            var asnEntity = (CYVIVO.MetaModel.EntityMeta<CustAsn>)Domain.RepositoryFactory.Find<CustAsn>().EntityMeta;
            //责任人表实体
            var employeeEntity = (CYVIVO.MetaModel.EntityMeta<Resources.Employees.Employee>)Domain.RepositoryFactory.Find<Resources.Employees.Employee>().EntityMeta;

            //采购单表列名
            var asnIdColumnName = asnEntity.Property(p => p.Id).ColumnMeta.ColumnName;

            //采购单详情表名
            var asnDetailTable = asnDetailEntity.TableMeta.TableName;
            //采购单详情-采购单ID列名
            var asnDetailAsnId = asnDetailEntity.Property(p => p.AsnId).ColumnMeta.ColumnName;
            //采购单详情-料号ID列名
            var asnDetailItemId = asnDetailEntity.Property(p => p.ItemId).ColumnMeta.ColumnName;


            //采购单交货表名
            var asnDeliveryDtlTable = asnDeliveryDtlEntity.TableMeta.TableName;
            //采购单交货-采购单ID列名
            var asnDeliveryDtlAsnId = asnDeliveryDtlEntity.Property(p => p.AsnId).ColumnMeta.ColumnName;
            //采购单交货-料号ID列名
            var asnDeliveryDtlItemId = asnDeliveryDtlEntity.Property(p => p.ItemId).ColumnMeta.ColumnName;

            //料号表名
            var itemTable = itemEntity.TableMeta.TableName;
            //料号表物料ID列名
            var itemIdColumnName = itemEntity.Property(p => p.Id).ColumnMeta.ColumnName;
            //料号表料号列名
            var itemCodeColumnName = itemEntity.Property(Item.CodeProperty).ColumnMeta.ColumnName;
            //料号表物料名称
            var itemNameColumnName = itemEntity.Property(Item.NameProperty).ColumnMeta.ColumnName;
            //料号表料品规格型号
            var itemSpecificationModelColumnName =
                itemEntity.Property(Item.SpecificationModelProperty).ColumnMeta.ColumnName;

            //料品是否虚拟料
            var isPhantom = asnDetailEntity.Property(PhantomEntityExtension.IS_PHANTOMProperty).ColumnMeta.ColumnName;

            // Picks a builder by which of code, name and specification are non-empty: all three go
            // to GetItemSql3, any two go to GetItemSql2, and a single one goes to GetItemSql1. For
            // example, itemCode "A%", itemName empty and itemSpecificationModel "M1" falls to the
            // third branch, which matches the code column and the specification column together.
            // When all three are empty, no item clause is added and the builder is left untouched.
            // Each helper returns the same builder it was given, so the reassignment keeps
            // pointing at the caller's instance.
            if (itemCode.IsNotEmpty() && itemName.IsNotEmpty() && itemSpecificationModel.IsNotEmpty())
                sb = GetItemSql3(sb, asnDetailTable, itemTable, asnDetailItemId, itemIdColumnName, asnTable,
                    asnIdColumnName, asnDetailAsnId, isPhantom, asnDeliveryDtlTable, asnDeliveryDtlItemId,
                    asnDeliveryDtlAsnId,
                    itemCodeColumnName, itemCode, itemNameColumnName, itemName, itemSpecificationModelColumnName,
                    itemSpecificationModel);
            else if (itemCode.IsNotEmpty() && itemName.IsNotEmpty() && itemSpecificationModel.IsNullOrEmpty())
                sb = GetItemSql2(sb, asnDetailTable, itemTable, asnDetailItemId, itemIdColumnName, asnTable,
                    asnIdColumnName, asnDetailAsnId, isPhantom, asnDeliveryDtlTable, asnDeliveryDtlItemId,
                    asnDeliveryDtlAsnId,
                    itemCodeColumnName, itemCode, itemNameColumnName, itemName);
            else if (itemCode.IsNotEmpty() && itemName.IsNullOrEmpty() && itemSpecificationModel.IsNotEmpty())
                sb = GetItemSql2(sb, asnDetailTable, itemTable, asnDetailItemId, itemIdColumnName, asnTable,
                    asnIdColumnName, asnDetailAsnId, isPhantom, asnDeliveryDtlTable, asnDeliveryDtlItemId,
                    asnDeliveryDtlAsnId,
                    itemCodeColumnName, itemCode, itemSpecificationModelColumnName, itemSpecificationModel);
            else if (itemCode.IsNullOrEmpty() && itemName.IsNotEmpty() && itemSpecificationModel.IsNotEmpty())
                sb = GetItemSql2(sb, asnDetailTable, itemTable, asnDetailItemId, itemIdColumnName, asnTable,
                    asnIdColumnName, asnDetailAsnId, isPhantom, asnDeliveryDtlTable, asnDeliveryDtlItemId,
                    asnDeliveryDtlAsnId,
                    itemNameColumnName, itemName, itemSpecificationModelColumnName, itemSpecificationModel);
            else if (itemCode.IsNotEmpty())
                sb = GetItemSql1(sb, asnDetailTable, itemTable, asnDetailItemId, itemIdColumnName, asnTable,
                    asnIdColumnName, asnDetailAsnId, isPhantom, asnDeliveryDtlTable, asnDeliveryDtlItemId,
                    asnDeliveryDtlAsnId, itemCodeColumnName, itemCode);
            else if (itemName.IsNotEmpty())
                sb = GetItemSql1(sb, asnDetailTable, itemTable, asnDetailItemId, itemIdColumnName, asnTable,
                    asnIdColumnName, asnDetailAsnId, isPhantom, asnDeliveryDtlTable, asnDeliveryDtlItemId,
                    asnDeliveryDtlAsnId, itemNameColumnName, itemName);
            else if (itemSpecificationModel.IsNotEmpty())
                sb = GetItemSql1(sb, asnDetailTable, itemTable, asnDetailItemId, itemIdColumnName, asnTable,
                    asnIdColumnName, asnDetailAsnId, isPhantom, asnDeliveryDtlTable, asnDeliveryDtlItemId,
                    asnDeliveryDtlAsnId, itemSpecificationModelColumnName, itemSpecificationModel);

            // The manager filter is independent of the item branches above. When both are given,
            // the two clauses are ANDed together, so an ASN must satisfy both.
            if (itemManagerName.IsNotEmpty())
            {
                //料号表负责人ID列名
                var itemManagerIdColumnName = itemEntity.Property(Item.ItemManagerIdProperty).ColumnMeta.ColumnName;
                //责任人表
                var employeeTable = employeeEntity.TableMeta.TableName;
                //责任人表ID列名
                var employeeId = employeeEntity.Property(p => p.Id).ColumnMeta.ColumnName;
                //责任人表名字列名
                var employeeName = employeeEntity.Property(Resources.Employees.Employee.NameProperty).ColumnMeta.ColumnName;

                // An empty builder means this is the first condition, and a leading AND would make
                // the fragment invalid.
                if (sb.Length > 0)
                {
                    sb.Append(" AND ");
                }

                // The EXISTS is wrapped in an outer parenthesis that is closed after the subquery
                // text. This keeps the whole manager condition a single term inside the caller's
                // AND chain.
                sb.Append(" (EXISTS (");
                //料号表负责人字段
                var Sql = $@"SELECT 1
                              FROM {asnDetailTable} P1
                             INNER JOIN {itemTable} P2 ON P1.{asnDetailItemId} = P2.{itemIdColumnName}
                             INNER JOIN {employeeTable} P3 ON P3.{employeeId} = P2.{itemManagerIdColumnName}
                             WHERE P3.{employeeName} LIKE '{"%" + EscapeSqlValue(itemManagerName) + "%"}' AND {asnTable}.{asnIdColumnName} = P1.{asnDetailAsnId} AND P1.{isPhantom} = '0'
                             UNION
                             SELECT 1
                             FROM {asnDeliveryDtlTable} P1
                             INNER JOIN {itemTable} P2 ON P1.{asnDeliveryDtlItemId} = P2.{itemIdColumnName}
                             INNER JOIN {employeeTable} P3 ON P3.{employeeId} = P2.{itemManagerIdColumnName}
                             WHERE P3.{employeeName} LIKE '{"%" + EscapeSqlValue(itemManagerName) + "%"}' AND {asnTable}.{asnIdColumnName} = P1.{asnDeliveryDtlAsnId} AND P1.{isPhantom} = '0'";
                // Unlike the item filters, the manager name is wrapped in % on both sides, so it
                // matches as a substring. For example, "ab" becomes LIKE '%ab%'. The UNION makes
                // the EXISTS true when either a demand detail row or a delivery detail row of this
                // ASN carries a non-phantom item whose manager's name matches.
                sb.Append(Sql);

                // Closes both the EXISTS and the surrounding parenthesis that was opened before
                // the subquery.
                sb.Append(" )) ");
            }
        }

        /// <summary>
        /// 获取物料查询
        /// </summary>
        /// <param name="sb"></param>
        /// <returns></returns>
        public virtual StringBuilder GetItemSql1(StringBuilder sb, string asnDetailTable, string itemTable,
            string asnDetailItemId,
            string itemIdColumnName, string asnTable, string asnId, string asnDetailAsnId, string isPhantom,
            string asnDeliveryDtlTable, string asnDeliveryDtlItemId, string asnDeliveryDtlAsnId,
            string propertyColumnName, string propertyValue)
        {
            // Produces "(EXISTS(detail match) OR EXISTS(delivery match))". An ASN passes when
            // either its demand details or its delivery details contain a non-phantom item whose
            // column matches the value.
            if (sb.Length > 0)
                sb.Append(" AND ");
            sb.Append(" (EXISTS (");
            // The value is used in LIKE exactly as given, with no % added. Without wildcards it
            // acts as an exact match, and any % or _ the caller includes acts as a wildcard.
            var sql1 = $@"SELECT 1
                              FROM {asnDetailTable} T1
                             INNER JOIN {itemTable} T2
                                ON T1.{asnDetailItemId} = T2.{itemIdColumnName}
                             WHERE T2.{propertyColumnName} LIKE '{EscapeSqlValue(propertyValue)}'
                               AND {asnTable}.{asnId} = T1.{asnDetailAsnId}
                               AND T1.{isPhantom} = '0'";
            sb.Append(sql1);
            // Closes only the first EXISTS. The outer parenthesis stays open until after the
            // second subquery, so the OR is contained in it.
            sb.Append(" ) ");

            // The builder always holds text at this point, so OR is always placed between the two
            // EXISTS tests.
            if (sb.Length > 0)
                sb.Append(" OR ");
            sb.Append(" EXISTS (");
            // Uses the same match against the delivery-detail table. The asnTable.asnId
            // correlation ties this subquery to the current outer row.
            var sql2 = $@"SELECT 1
                              FROM {asnDeliveryDtlTable} X1
                             INNER JOIN {itemTable} T2
                                ON X1.{asnDeliveryDtlItemId} = T2.{itemIdColumnName}
                             WHERE T2.{propertyColumnName} LIKE '{EscapeSqlValue(propertyValue)}'
                               AND {asnTable}.{asnId} = X1.{asnDeliveryDtlAsnId}
                               AND X1.{isPhantom} = '0'";
            sb.Append(sql2);
            // Closes the second EXISTS and the outer parenthesis, leaving the OR pair as one term
            // for any AND that follows.
            sb.Append(" )) ");
            // Returns the builder it was given, which now ends with the appended clause.
            return sb;
        }

        /// <summary>
        /// 两个条件有值
        /// </summary>
        /// <param name="sb"></param>
        /// <returns></returns>
        public virtual StringBuilder GetItemSql2(StringBuilder sb, string asnDetailTable, string itemTable,
            string asnDetailItemId,
            string itemIdColumnName, string asnTable, string asnId, string asnDetailAsnId, string isPhantom,
            string asnDeliveryDtlTable, string asnDeliveryDtlItemId, string asnDeliveryDtlAsnId,
            string propertyColumnName1, string propertyValue1, string propertyColumnName2, string propertyValue2)
        {
            // Same shape as GetItemSql1, but both column/value pairs must match on the same item
            // row. CreateItemQuerySql passes whichever two of code, name and specification are
            // non-empty.
            if (sb.Length > 0)
                sb.Append(" AND ");
            sb.Append(" (EXISTS (");
            // Both LIKE tests apply to the same T2 row, so the two properties must match one item,
            // not two different items of the ASN.
            var sql1 = $@"SELECT 1
                              FROM {asnDetailTable} T1
                             INNER JOIN {itemTable} T2
                                ON T1.{asnDetailItemId} = T2.{itemIdColumnName}
                             WHERE T2.{propertyColumnName1} LIKE '{EscapeSqlValue(propertyValue1)}'
                               AND T2.{propertyColumnName2} LIKE '{EscapeSqlValue(propertyValue2)}'
                               AND {asnTable}.{asnId} = T1.{asnDetailAsnId}
                               AND T1.{isPhantom} = '0'";
            sb.Append(sql1);
            sb.Append(" ) ");

            if (sb.Length > 0)
                sb.Append(" OR ");
            sb.Append(" EXISTS (");
            var sql2 = $@"SELECT 1
                              FROM {asnDeliveryDtlTable} X1
                             INNER JOIN {itemTable} T2
                                ON X1.{asnDeliveryDtlItemId} = T2.{itemIdColumnName}
                             WHERE T2.{propertyColumnName1} LIKE '{EscapeSqlValue(propertyValue1)}'
                               AND T2.{propertyColumnName2} LIKE '{EscapeSqlValue(propertyValue2)}'
                               AND {asnTable}.{asnId} = X1.{asnDeliveryDtlAsnId}
                               AND X1.{isPhantom} = '0'";
            sb.Append(sql2);
            sb.Append(" )) ");
            return sb;
        }

        /// <summary>
        /// 都有值
        /// </summary>
        /// <param name="sb"></param>
        /// <returns></returns>
        public virtual StringBuilder GetItemSql3(StringBuilder sb, string asnDetailTable, string itemTable,
            string asnDetailItemId, string itemIdColumnName, string asnTable,
            string asnId, string asnDetailAsnId, string isPhantom, string asnDeliveryDtlTable, string asnDeliveryDtlItemId,
            string asnDeliveryDtlAsnId, string propertyColumnName1, string propertyValue1, string propertyColumnName2,
            string propertyValue2, string propertyColumnName3, string propertyValue3)
        {
            if (sb.Length > 0)
                sb.Append(" AND ");
            sb.Append(" (EXISTS (");
            // All three LIKE tests apply to the same item row, in each of the two subqueries.
            var sql1 = $@"SELECT 1
                              FROM {asnDetailTable} T1
                             INNER JOIN {itemTable} T2
                                ON T1.{asnDetailItemId} = T2.{itemIdColumnName}
                             WHERE T2.{propertyColumnName1} LIKE '{EscapeSqlValue(propertyValue1)}'
                               AND T2.{propertyColumnName2} LIKE '{EscapeSqlValue(propertyValue2)}'
                               AND T2.{propertyColumnName3} LIKE '{EscapeSqlValue(propertyValue3)}'
                               AND {asnTable}.{asnId} = T1.{asnDetailAsnId}
                               AND T1.{isPhantom} = '0'";
            sb.Append(sql1);
            sb.Append(" ) ");

            // The builder always holds text here, so the OR between the two EXISTS clauses is
            // always added.
            if (sb.Length > 0)
                sb.Append(" OR ");
            sb.Append(" EXISTS (");
            var sql2 = $@"SELECT 1
                              FROM {asnDeliveryDtlTable} X1
                             INNER JOIN {itemTable} T2
                                ON X1.{asnDeliveryDtlItemId} = T2.{itemIdColumnName}
                             WHERE T2.{propertyColumnName1} LIKE '{EscapeSqlValue(propertyValue1)}'
                               AND T2.{propertyColumnName2} LIKE '{EscapeSqlValue(propertyValue2)}'
                               AND T2.{propertyColumnName3} LIKE '{EscapeSqlValue(propertyValue3)}'
                               AND {asnTable}.{asnId} = X1.{asnDeliveryDtlAsnId}
                               AND X1.{isPhantom} = '0'";
            sb.Append(sql2);
            sb.Append(" )) ");
            return sb;
        }

        /// <summary>
        /// 创建来源仓/目标查询sql
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="asnTable"></param>
        /// <param name="SourceErpWarehouseId"></param>
        /// <param name="ToErpWarehouseId"></param>
        public virtual void CreateWarehouseQuerySql(StringBuilder sb, string asnTable,
            double? SourceErpWarehouseId, double? ToErpWarehouseId)
        {
            //出货交货明细
            var asnDeliveryDetailEntity = (CYVIVO.MetaModel.EntityMeta<AsnDeliveryDetail>)Domain.RepositoryFactory.Find<AsnDeliveryDetail>().EntityMeta;
            //出货通知单
            var asnEntity = (CYVIVO.MetaModel.EntityMeta<Asn>)Domain.RepositoryFactory.Find<Asn>().EntityMeta;
            // Name of the Asn table. It is aliased T1 in the subquery below and correlated to the
            // caller's outer table through the Asn Id column name.
            var asnTable1 = asnEntity.TableMeta.TableName;

            //出货需求明细
            var asnDetailEntity = (CYVIVO.MetaModel.EntityMeta<AsnDetail>)Domain.RepositoryFactory.Find<AsnDetail>().EntityMeta;
            // Name of the demand-detail table, which becomes T2 in the subquery.
            var asnTable2 = asnDetailEntity.TableMeta.TableName;
            var asnIdColumnName1 = asnEntity.Property(p => p.Id).ColumnMeta.ColumnName;
            // Name of the delivery-detail table. It becomes T3, despite the variable name.
            var asnDetailTable = asnDeliveryDetailEntity.TableMeta.TableName;
            var asnDetailAsnId = asnDeliveryDetailEntity.Property(p => p.AsnId).ColumnMeta.ColumnName;
            var asnIdColumnName2 = asnDetailEntity.Property(p => p.AsnId).ColumnMeta.ColumnName;

            // The phantom column name is read from the delivery-detail metadata and is also
            // applied to T2, so both tables are expected to share that column name.
            var isPhantom = asnDeliveryDetailEntity.Property(PhantomEntityExtension.IS_PHANTOMProperty).ColumnMeta.ColumnName;

            // Nothing is appended when neither warehouse is given, so a call with two nulls leaves
            // the builder unchanged.
            if (SourceErpWarehouseId.HasValue || ToErpWarehouseId.HasValue)
            {
                var sourceErpWarehouseIdColumnName =
                    asnDetailEntity.Property(p => p.SourceErpWarehouseId).ColumnMeta.ColumnName;
                var toErpWarehouseIdColumnName =
                    asnDetailEntity.Property(p => p.ToErpWarehouseId).ColumnMeta.ColumnName;

                var S_sourceErpWarehouseIdColumnName =
                    asnDeliveryDetailEntity.Property(p => p.SourceErpWarehouseId).ColumnMeta.ColumnName;
                var S_toErpWarehouseIdColumnName =
                    asnDeliveryDetailEntity.Property(p => p.ToErpWarehouseId).ColumnMeta.ColumnName;


                // Unlike the item clauses, this EXISTS is not wrapped in an extra parenthesis. The
                // OR inside the warehouse tests is parenthesised on its own line instead.
                if (sb.Length > 0)
                    sb.Append(" AND ");
                sb.Append(" EXISTS (");
                // The LEFT JOINs keep the Asn row even when it has no detail rows of one kind. The
                // warehouse tests below may therefore be satisfied by either a demand detail (T2)
                // or a delivery detail (T3).
                var sql1 = $@"SELECT 1
                              FROM {asnTable1} T1
                              LEFT JOIN {asnTable2} T2 ON T2.{asnIdColumnName2} = T1.{asnIdColumnName1} AND T2.{isPhantom} = '0'
                              LEFT JOIN {asnDetailTable} T3 ON T3.{asnDetailAsnId} = T1.{asnIdColumnName1} AND T3.{isPhantom} = '0'
                             WHERE {asnTable}.{asnIdColumnName1} = T1.{asnIdColumnName1}";
                sb.Append(sql1);

                if (SourceErpWarehouseId.HasValue)
                {
                    // The nullable double is interpolated directly as a number. For example,
                    // SourceErpWarehouseId 5 appends " AND (T2.col = 5 OR T3.col = 5)".
                    var sql2 =
                        $@" AND (T2.{sourceErpWarehouseIdColumnName} = {SourceErpWarehouseId} OR T3.{S_sourceErpWarehouseIdColumnName} = {SourceErpWarehouseId})";
                    sb.Append(sql2);
                }

                if (ToErpWarehouseId.HasValue)
                {
                    // When both ids are given, both ANDed tests must hold within the same joined
                    // row combination of T2 and T3.
                    var sql3 =
                        $@" AND (T2.{toErpWarehouseIdColumnName} = {ToErpWarehouseId} OR T3.{S_toErpWarehouseIdColumnName} = {ToErpWarehouseId})";
                    sb.Append(sql3);
                }

                // Closes the EXISTS that was opened above.
                sb.Append(" ) ");
            }
        }

        /// <summary>
        /// 创建出货明细单号查询sql
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="asnTable"></param>
        /// <param name="dtlErpNo"></param>
        public virtual void CreateDetailQuerySql(StringBuilder sb, string asnTable, string dtlErpNo)
        {
            //出货单
            var asnEntity = (CYVIVO.MetaModel.EntityMeta<Asn>)Domain.RepositoryFactory.Find<Asn>().EntityMeta;
            //出货单表名
            var asnTableName = asnEntity.TableMeta.TableName;

            //出货明细
            var asnDtlEntity = (CYVIVO.MetaModel.EntityMeta<AsnDetail>)Domain.RepositoryFactory.Find<AsnDetail>().EntityMeta;
            //出货明细表名
            var asnDtlTable = asnDtlEntity.TableMeta.TableName;

            // Asn Id column name. It is also used as the correlation column on the caller's outer
            // table.
            var asnIdColumnName1 = asnEntity.Property(p => p.Id).ColumnMeta.ColumnName;
            var asnIdColumnName2 = asnDtlEntity.Property(p => p.AsnId).ColumnMeta.ColumnName;
            var isPhantom = asnDtlEntity.Property(PhantomEntityExtension.IS_PHANTOMProperty).ColumnMeta.ColumnName;

            // An empty or null bill number adds no clause.
            if (dtlErpNo.IsNotEmpty())
            {
                var billno = asnDtlEntity.Property(p => p.ErpBillNo).ColumnMeta.ColumnName;

                if (sb.Length > 0)
                    sb.Append(" AND ");
                sb.Append(" EXISTS (");
                // The phantom test here compares against an unquoted 0, whereas the other
                // subqueries in this class use '0'.
                var Sql = $@"SELECT 1
                              FROM {asnDtlTable} T1
                             WHERE {asnTable}.{asnIdColumnName1} = T1.{asnIdColumnName2} and T1.{isPhantom} = 0";
                sb.Append(Sql);

                if (dtlErpNo.IsNotEmpty())
                {
                    // The bill number is matched with LIKE as given. The caller supplies any
                    // wildcards, and single quotes are doubled by EscapeSqlValue.
                    var Sql1 = $@" AND (T1.{billno} like '{EscapeSqlValue(dtlErpNo)}')";
                    sb.Append(Sql1);
                }


                sb.Append(" ) ");
            }
        }

        /// <summary>
        /// 创建序列化查询sql
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="asnTable"></param>
        /// <param name="isCreateSn"></param>
        public virtual void CreateIsCreateSnQuerySql(StringBuilder sb, string asnTable, IsCreateSn isCreateSn)
        {
            // Unlike the other builders, this one always appends a clause, whatever the value of
            // isCreateSn.
            var asnDetailEntity = (CYVIVO.MetaModel.EntityMeta<AsnDetail>)Domain.RepositoryFactory.Find<AsnDetail>().EntityMeta;
            var asnSnEntity = (CYVIVO.MetaModel.EntityMeta<AsnSn>)Domain.RepositoryFactory.Find<AsnSn>().EntityMeta;
            var asnEntity = (CYVIVO.MetaModel.EntityMeta<Asn>)Domain.RepositoryFactory.Find<Asn>().EntityMeta;

            var asnIdColumnName = asnEntity.Property(p => p.Id).ColumnMeta.ColumnName;
            var asnDetailTable = asnDetailEntity.TableMeta.TableName;
            var asnSnTable = asnSnEntity.TableMeta.TableName;
            var asnDetailId = asnDetailEntity.Property(p => p.Id).ColumnMeta.ColumnName;
            var asnDetailColumnName = asnDetailEntity.Property(p => p.AsnId).ColumnMeta.ColumnName;
            var asnSnAsnId = asnSnEntity.Property(p => p.AsnId).ColumnMeta.ColumnName;
            var asnSnAsnDetailId = asnSnEntity.Property(p => p.AsnDetailId).ColumnMeta.ColumnName;
            var isPhantom = asnDetailEntity.Property(PhantomEntityExtension.IS_PHANTOMProperty).ColumnMeta.ColumnName;

            // Joins with AND only when earlier conditions were already appended.
            if (sb.Length > 0)
                sb.Append(" AND ");
            sb.Append(" EXISTS (");
            // IsCreateSn.True selects ASNs that have serial rows. Any other value takes the else
            // branch, which selects ASNs that have a detail without one.
            if (isCreateSn == IsCreateSn.True)
            {
                // The WHERE tests on T2 discard detail rows that have no serial row, so this LEFT
                // JOIN acts as an inner join. It matches an ASN that has at least one non-phantom
                // detail with a non-phantom serial row belonging to the same ASN.
                var Sql = $@"SELECT 1
                              FROM {asnDetailTable} T1
                              LEFT JOIN {asnSnTable} T2 ON T2.{asnSnAsnDetailId} = T1.{asnDetailId}
                              WHERE {asnTable}.{asnIdColumnName} = T1.{asnDetailColumnName} AND {asnTable}.{asnIdColumnName} = T2.{asnSnAsnId}
                              AND T1.{isPhantom} = '0' AND T2.{isPhantom} = '0'";
                sb.Append(Sql);
                sb.Append(" ) ");
            }
            else
            {
                // Anti-join: the serial conditions sit in the ON clause, so unmatched details keep
                // a null T2. The IS NULL test then keeps only non-phantom details with no serial
                // row for this ASN.
                var Sql = $@"SELECT 1
                              FROM {asnDetailTable} T1
                              LEFT JOIN {asnSnTable} T2 ON T2.{asnSnAsnDetailId} = T1.{asnDetailId} AND {asnTable}.{asnIdColumnName} = T2.{asnSnAsnId} AND T2.{isPhantom} = '0'
                              WHERE {asnTable}.{asnIdColumnName} = T1.{asnDetailColumnName}
                              AND T1.{isPhantom} = '0' AND T2.{asnSnAsnDetailId} IS NULL";
                sb.Append(Sql);
                sb.Append(" ) ");
            }
        }

        /// <summary>
        /// 创建采购单明细查询sql
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="asnTable"></param>
        /// <param name="SourceErpWarehouseId"></param>
        /// <param name="ToErpWarehouseId"></param>
        public virtual void CreateAsnDetailWarehouseQuerySql(StringBuilder sb, string asnTable,
            double? SourceErpWarehouseId, double? ToErpWarehouseId)
        {
            //采购需求明细
            var asnDetailEntity = (CYVIVO.MetaModel.EntityMeta<AsnDetail>)Domain.RepositoryFactory.Find<AsnDetail>().EntityMeta;
            //采购单
            var asnEntity = (CYVIVO.MetaModel.EntityMeta<CustAsn>)Domain.RepositoryFactory.Find<CustAsn>().EntityMeta;

            // The Id column name comes from the CustAsn metadata and is applied to the caller's
            // table name, which is assumed to use that column name.
            var asnIdColumnName = asnEntity.Property(p => p.Id).ColumnMeta.ColumnName;

            var asnDetailTable = asnDetailEntity.TableMeta.TableName;
            var asnDetailAsnId = asnDetailEntity.Property(p => p.AsnId).ColumnMeta.ColumnName;
            var isPhantom = asnDetailEntity.Property(PhantomEntityExtension.IS_PHANTOMProperty).ColumnMeta.ColumnName;

            // Appends nothing when both warehouse ids are null.
            if (SourceErpWarehouseId.HasValue || ToErpWarehouseId.HasValue)
            {
                var sourceErpWarehouseIdColumnName =
                    asnDetailEntity.Property(p => p.SourceErpWarehouseId).ColumnMeta.ColumnName;
                var toErpWarehouseIdColumnName =
                    asnDetailEntity.Property(p => p.ToErpWarehouseId).ColumnMeta.ColumnName;

                if (sb.Length > 0)
                    sb.Append(" AND ");
                sb.Append(" EXISTS (");
                // Only the demand-detail table is searched here. Delivery details are not
                // consulted, unlike CreateWarehouseQuerySql.
                var Sql = $@"SELECT 1
                              FROM {asnDetailTable} T1                            
                             WHERE {asnTable}.{asnIdColumnName} = T1.{asnDetailAsnId}
                               AND T1.{isPhantom} = '0'";
                sb.Append(Sql);

                if (SourceErpWarehouseId.HasValue)
                {
                    // Each id that has a value adds an equality test on the same detail row. When
                    // both are given, one detail must carry both warehouses.
                    var Sql1 = $@" AND T1.{sourceErpWarehouseIdColumnName} = {SourceErpWarehouseId}";
                    sb.Append(Sql1);
                }

                if (ToErpWarehouseId.HasValue)
                {
                    var Sql1 = $@" AND T1.{toErpWarehouseIdColumnName} = {ToErpWarehouseId}";
                    sb.Append(Sql1);
                }

                sb.Append(" ) ");
            }
        }

        public virtual void CreatePurchaserOrderQuerySql(StringBuilder sb, string asnTAbel, string poNo)
        {
        }

        /// <summary>
        /// 获取ASN接收单是否从预出库导入
        /// </summary>
        /// <returns>是否开启</returns>
        public virtual bool GetAsnIsImportConfig()
        {
            // Reads the receipt configuration registered for the Asn type and returns its import
            // flag.
            var asnIsEnabelConfig = ConfigService.GetConfig<AsnIsEnabelConfigValue>(new AsnIsEnabelConfig(), typeof(Asn));
            return asnIsEnabelConfig.AsnIsImportRule;
        }

        /// <summary>
        /// 过账更新MES序列号信息
        /// </summary>
        /// <param name="asnSns"></param>
        /// <param name="asnList"></param>
        public virtual void ProcessUpdateMesSnInfo(List<AsnSn> asnSns, List<Asn> asnList)
        {
            // A null or empty serial list publishes nothing.
            if (asnSns == null || asnSns.Count == 0)
            {
            }
            else
            {
                var mesSnInfos = new List<UpdateMesSnInfo>();
                asnSns.ForEach(p =>
                {
                    // Looks up the owning Asn by id. When none matches, the requirement number and
                    // id in the message are null, and the entry is still sent.
                    var asn = asnList.FirstOrDefault(q => q.Id == p.AsnId);
                    // Builds one message entry per serial row, carrying its serial number, item
                    // and quantity along with the Asn's requirement number and id.
                    mesSnInfos.Add(new UpdateMesSnInfo() { RequireNo = asn?.RequireNo,RequireId = asn?.RequireId,Sn = p.SN,ItemId = p.ItemId,Qty = p.Qty });
                });
                // All entries are published together as a single List event, not one event per
                // serial row.
                EventBus.Publish<List<UpdateMesSnInfo>>(mesSnInfos);
            }     
          
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSqlValue(string value)
        {
            // Doubles each single quote so a value stays inside its SQL string literal. For
            // example, a'b becomes a''b. Null is returned as null, and % and _ pass through
            // unchanged, so they still act as LIKE wildcards.
            return value?.Replace("'", "''");
        }
    }
}
