/*
 * Builds the supply-relation tree for one historical MRP demand by reading the assignment history
 * tables with handwritten SQL and then reshaping the rows for a tree view. GetSupplyRelations is
 * the entry point: on Oracle or SQL Server it runs a single recursive query, and on any other
 * database it runs one query per level until a level comes back empty. Both paths produce rows
 * where Id is a supply id and TreePId is the supply the row's demand came from.
 * ModifyChildrenForTree then renumbers repeated supply ids and copies their subtrees, so that each
 * row has its own node id. GetDemandNo picks the document number that matches each row's demand
 * source type.
 */
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.Core.Common.Service;
using CYVIVO.Core.Items;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.ORM;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;


namespace CYVIVO.APS.Kitting.MrpAssignHistoryReports
{
    /// <summary>
    /// Takes its repository and database access from DomainService. Every SQL builder here returns
    /// 22 columns in a fixed order, and the readers look them up by position, so changing the
    /// projection means changing the readers too.
    /// </summary>
    public class MrpSupplyRelationHelper : DomainService
    {

        /// <summary>
        /// Turns one level of query results into view models and reads columns by index. Position 0
        /// is the demand's source supply id, 9 is the history demand id, 15 is the supply id and 20
        /// to 21 are the supply type and assign basis. The isFirst flag marks the root level, whose
        /// rows get no parent.
        /// </summary>
        private  EntityList<MrpBatchHisSupplyViewModel> GetBatchViewModelsByDr(IDataReader dr,bool isFirst)
        {
            var EntityList = new EntityList<MrpBatchHisSupplyViewModel>();
            while (dr.Read())
            {
                var model = new MrpBatchHisSupplyViewModel();
                // Tree nodes are keyed by supply id, so the same supply can show up on several
                // rows. ModifyChildrenForTree later makes these ids unique.
                model.Id = Convert.ToDouble(dr[15]);
                // The parent of a non-root row is the supply that produced its demand, which links
                // this level to the Id values of the level before it.
                model.TreePId = isFirst ? default(double?) : Convert.ToDouble(dr[0]);
                model.DemandNo = GetDemandNo(dr);
                model.DemandItemCode = dr[10].ToString();
                model.DemandItemName = dr[11].ToString();
                // DemandQty is the whole demand quantity, and column 7 comes from the demand
                // table.
                model.DemandQty = Convert.ToDecimal(dr[7]);
                model.DemandDate = Convert.ToDateTime(dr[8]);
                // A database null reads as null, so a supply without a number leaves SupplyNo
                // unset.
                if (dr[16] != null) model.SupplyNo = dr[16].ToString();
                model.SupplyItemCode = dr[18].ToString();
                model.SupplyItemName = dr[19].ToString();
                // SupplyTotalQty is the supply's available quantity. SupplyQty and
                // RelationDemandQty are taken from the relation row, which is the share of that
                // supply assigned to this demand.
                model.SupplyTotalQty = Convert.ToDecimal(dr[17]);
                model.SupplyQty = Convert.ToDecimal(dr[12]);
                model.RelationDemandQty = Convert.ToDecimal(dr[13]);
                model.SupplyDate = Convert.ToDateTime(dr[14]);
                // A null supply type in the data leaves SupplySourceType unset.
                if (dr[20] != null) model.SupplySourceType = (SupplySourceType)(Convert.ToInt32(dr[20]));
                model.AssignBasis = dr[21].ToString();
                EntityList.Add(model);
            }
            return EntityList;
        }

        /// <summary>
        /// Builds one level of the non-recursive query. A demand id selects the root level.
        /// Otherwise a list of supply ids selects the demands whose source supply is in that list,
        /// which is the next level down. The column order matches what GetBatchViewModelsByDr
        /// reads.
        /// </summary>
        private string GetCascadingBatchChildrenMySql(double? mrpDemandId, List<double> supplyIds)
        {
            // Table and column names are looked up from entity metadata and not typed in, so the
            // SQL follows the ORM mapping.
            var hisdemand = RepositoryFactory.Find<MrpAssignHistoryDemand>().EntityMeta;
            var hisDemandTable = hisdemand.TableMeta.TableName;
            var hisdemandDetail = RepositoryFactory.Find<MrpAssignHistoryDemandDetail>().EntityMeta;
            var hisdemandDetailTable = hisdemandDetail.TableMeta.TableName;
            var relation = RepositoryFactory.Find<MrpSupplyDemandHistoryRelation>().EntityMeta;
            var relationTable = relation.TableMeta.TableName;
            var supply = RepositoryFactory.Find<MrpAssignHistorySupply>().EntityMeta;
            var supplyTable = supply.TableMeta.TableName;
            var item = RepositoryFactory.Find<CYVIVO.Items.Item>().EntityMeta;
            var itemTable = item.TableMeta.TableName;

            var dsupplyId = hisdemand.Property(MrpAssignHistoryDemand.SourceSupplyIdProperty).ColumnMeta.ColumnName;
            var sourceType = hisdemand.Property(MrpAssignHistoryDemand.DemandSourceTypeProperty).ColumnMeta.ColumnName;
            var scode = hisdemand.Property(MrpAssignHistoryDemand.SaleOrderCodeProperty).ColumnMeta.ColumnName;
            var pcode = hisdemand.Property(MrpAssignHistoryDemand.ProductOrderCodeProperty).ColumnMeta.ColumnName;
            var procode = hisdemand.Property(MrpAssignHistoryDemand.ProcessOrderCodeProperty).ColumnMeta.ColumnName;
            var plancode = hisdemand.Property(MrpAssignHistoryDemand.PlanCodeProperty).ColumnMeta.ColumnName;
            var wipcode = hisdemand.Property(MrpAssignHistoryDemand.WoNoProperty).ColumnMeta.ColumnName;
            var qty = hisdemand.Property(MrpAssignHistoryDemand.DemandQtyProperty).ColumnMeta.ColumnName;
            var time = hisdemand.Property(MrpAssignHistoryDemand.RequireDateProperty).ColumnMeta.ColumnName;
            var demanditemId = hisdemand.Property(MrpAssignHistoryDemand.ItemIdProperty).ColumnMeta.ColumnName;
            var id = hisdemand.Property(Entity.IdProperty).ColumnMeta.ColumnName;

            var hisdemandId = hisdemandDetail.Property(MrpAssignHistoryDemandDetail.HistoryDemandIdProperty).ColumnMeta.ColumnName;
            var hisdemandDetailId = hisdemandDetail.Property(Entity.IdProperty).ColumnMeta.ColumnName;

            var relationSupplyQty = relation.Property(MrpSupplyDemandHistoryRelation.SupplyQtyProperty).ColumnMeta.ColumnName;
            var relationDemandQty = relation.Property(MrpSupplyDemandHistoryRelation.DemandQtyProperty).ColumnMeta.ColumnName;
            var relationDate = relation.Property(MrpSupplyDemandHistoryRelation.SupplyDateProperty).ColumnMeta.ColumnName;
            var relationBasis = relation.Property(MrpSupplyDemandRelation.AssignBasisProperty).ColumnMeta.ColumnName;
            var relationhisdemandDetailId = relation.Property(MrpSupplyDemandHistoryRelation.HistoryDemandDetailIdProperty).ColumnMeta.ColumnName;
            var relationhisSupplyId = relation.Property(MrpSupplyDemandHistoryRelation.HistorySupplyIdProperty).ColumnMeta.ColumnName;

            var hisSupplyId = supply.Property(Entity.IdProperty).ColumnMeta.ColumnName;
            var supplyCode = supply.Property(MrpAssignHistorySupply.SupplyOrderCodeProperty).ColumnMeta.ColumnName;
            var supplyQty = supply.Property(MrpAssignHistorySupply.AvailableQtyProperty).ColumnMeta.ColumnName;
            var supplyType = supply.Property(MrpAssignSupply.SupplySourceTypeProperty).ColumnMeta.ColumnName;
            var supplyItemId = supply.Property(MrpAssignHistorySupply.ItemIdProperty).ColumnMeta.ColumnName;


            var itemCode = item.Property(Item.CodeProperty).ColumnMeta.ColumnName;
            var itemName = item.Property(Item.NameProperty).ColumnMeta.ColumnName;
            var itemId = item.Property(Entity.IdProperty).ColumnMeta.ColumnName;

            // When the demand id is null and the list is null or empty, the filter stays empty and
            // the WHERE clause is left with no condition, so callers must always pass one of the two.
            string strfilter = string.Empty;
            if (mrpDemandId.HasValue)
            {
                // The double is written into the SQL through its default ToString, so a value of
                // 12345 becomes the literal 12345.
                var demandId = mrpDemandId.Value.ToString();
                strfilter = string.Format(" p1.{0} = {1}", hisdemandId, demandId);
            }
            else
            {
                if (supplyIds != null && supplyIds.Any())
                {
                    // The ids are quoted as strings. For example, supplyIds [101, 102] gives
                    // "'101','102'", and the filter becomes " p1.<source supply column> IN
                    // ('101','102')".
                    string strDemandIds = ("'" + string.Join("','", supplyIds) + "'");
                    strfilter = string.Format(" p1.{0} IN ({1})", dsupplyId,strDemandIds);
                }
            }

            // p1 joins each history demand to its item, its detail rows, the relations of those
            // details, the related supply and the supply's item. The outer SELECT fixes the column
            // order and then applies the filter. The literal aliases give the two item-code and
            // item-name pairs distinct names.
            var sql = string.Format(@"WITH p1 AS
                                     (SELECT d.{0} ,d.{1} ,d.{2} ,d.{3} ,d.{4} ,d.{5} ,d.{6} ,d.{7} ,d.{8} , dd.{25},
                                                ditm.{9} as {32} ,ditm.{10} as {33} ,
                                                re.{11} ,re.{12} as {34} ,re.{13} ,
                                                su.{14} ,su.{15} ,su.{16} ,
                                                sitm.{9} as {35} ,SITM.{10} AS {36} ,
                                                su.{31} ,re.{37} 
                                        FROM {17} d
                                        JOIN {18} ditm
                                          ON d.{22} = ditm.{23}
                                        JOIN {19} dd
                                          ON d.{24} = dd.{25}
                                        JOIN {20} re
                                          ON dd.{26} = re.{27}
                                        JOIN {21} su
                                          ON re.{28} = su.{14}
                                        JOIN {18} sitm
                                          ON su.{29} = sitm.{23})
                                     SELECT {0} ,{1} ,{2} ,{3} ,{4} ,{5} ,{6} ,{7} ,{8} ,{25} ,{32} ,{33} ,{11} ,{34} ,{13} ,{14} ,{15} ,{16} ,{35} ,{36} ,{31} ,{37}   
                                      FROM p1 WHERE {30} 
                                     ",
                                  dsupplyId, sourceType, scode, pcode, procode, plancode, wipcode, qty, time, itemCode, itemName, relationSupplyQty, relationDemandQty, relationDate,
                                  hisSupplyId, supplyCode, supplyQty, hisDemandTable, itemTable, hisdemandDetailTable, relationTable, supplyTable,
                                  demanditemId, itemId, id, hisdemandId, hisdemandDetailId, relationhisdemandDetailId, relationhisSupplyId, supplyItemId, strfilter, supplyType, "DEMAND_ITEM_CODE","DEMAND_ITEM_NAME","REL_DEMAND_QTY","SUPPLY_ITEM_CODE","SUPPLY_ITEM_NAME",relationBasis);
            return sql;
        }

        /// <summary>
        /// Walks the tree one level at a time for databases without the recursive path. It starts
        /// from the demand's own relations, then asks for demands sourced from the supplies just
        /// found, and repeats until a query returns nothing. The result lists the levels in the
        /// order they were found.
        /// </summary>
        private EntityList<MrpBatchHisSupplyViewModel> GetBatchSupplyChildrenForMySql(double hisDemandId)
        {
            EntityList<MrpBatchHisSupplyViewModel> vmList= new EntityList<MrpBatchHisSupplyViewModel>();
            
            // A single connection serves every level query. Each reader is disposed before the
            // next query runs on it.
            using (IDbAccesser dba = DbAccesserFactory.Create(ApsCoreEntityDataProvider.ConnectionStringName))
            {
                string sqlStr = string.Empty;
                sqlStr = GetCascadingBatchChildrenMySql(hisDemandId, null);
                EntityList<MrpBatchHisSupplyViewModel> firstLayer;
                using (IDataReader dr = dba.ExecuteReader(sqlStr))
                {
                    // Only the root level gets isFirst true, so only its rows have a null TreePId.
                    firstLayer = GetBatchViewModelsByDr(dr, true);
                    vmList.AddRange(firstLayer);
                }
                while (firstLayer.Count > 0)
                {
                    // The Id values of the current level are the supply ids, and they are passed
                    // in as the source-supply filter for the next level.
                    sqlStr = GetCascadingBatchChildrenMySql(null, firstLayer.Select(p => p.Id).ToList());
                    using (IDataReader dr = dba.ExecuteReader(sqlStr))
                    {
                        firstLayer = GetBatchViewModelsByDr(dr, false);
                        vmList.AddRange(firstLayer);
                    }
                }
            }
            return vmList;
        }


        /// <summary>
        /// Builds one recursive query that returns the whole tree for a history demand. The anchor
        /// part takes p1 rows whose history demand id equals hisDemandId. The recursive part adds
        /// p1 rows whose source supply id matches a supply already in p2. The columns sit in the
        /// same positions as in the level query.
        /// </summary>
        private string GetCascadingBatchChildrenSql(double hisDemandId)
        {
            var hisdemand = RepositoryFactory.Find<MrpAssignHistoryDemand>().EntityMeta;
            var hisDemandTable = hisdemand.TableMeta.TableName;
            var hisdemandDetail = RepositoryFactory.Find<MrpAssignHistoryDemandDetail>().EntityMeta;
            var hisdemandDetailTable = hisdemandDetail.TableMeta.TableName;
            var relation = RepositoryFactory.Find<MrpSupplyDemandHistoryRelation>().EntityMeta;
            var relationTable = relation.TableMeta.TableName;
            var supply = RepositoryFactory.Find<MrpAssignHistorySupply>().EntityMeta;
            var supplyTable = supply.TableMeta.TableName;
            var item = RepositoryFactory.Find<CYVIVO.Items.Item>().EntityMeta;
            var itemTable = item.TableMeta.TableName;
            // The demand id goes into the SQL text as a literal through the double's default
            // ToString, and is not sent as a parameter.
            var hisdemandId1 = hisDemandId.ToString();

            var dsupplyId = hisdemand.Property(MrpAssignHistoryDemand.SourceSupplyIdProperty).ColumnMeta.ColumnName;
            var sourceType = hisdemand.Property(MrpAssignHistoryDemand.DemandSourceTypeProperty).ColumnMeta.ColumnName;
            var scode = hisdemand.Property(MrpAssignHistoryDemand.SaleOrderCodeProperty).ColumnMeta.ColumnName;
            var pcode = hisdemand.Property(MrpAssignHistoryDemand.ProductOrderCodeProperty).ColumnMeta.ColumnName;
            var procode = hisdemand.Property(MrpAssignHistoryDemand.ProcessOrderCodeProperty).ColumnMeta.ColumnName;
            var plancode = hisdemand.Property(MrpAssignHistoryDemand.PlanCodeProperty).ColumnMeta.ColumnName;
            var wipcode = hisdemand.Property(MrpAssignHistoryDemand.WoNoProperty).ColumnMeta.ColumnName;
            var qty = hisdemand.Property(MrpAssignHistoryDemand.DemandQtyProperty).ColumnMeta.ColumnName;
            var time = hisdemand.Property(MrpAssignHistoryDemand.RequireDateProperty).ColumnMeta.ColumnName;
            var demanditemId = hisdemand.Property(MrpAssignHistoryDemand.ItemIdProperty).ColumnMeta.ColumnName;
            var id = hisdemand.Property(Entity.IdProperty).ColumnMeta.ColumnName;

            var hisdemandId = hisdemandDetail.Property(MrpAssignHistoryDemandDetail.HistoryDemandIdProperty).ColumnMeta.ColumnName;
            var hisdemandDetailId = hisdemandDetail.Property(Entity.IdProperty).ColumnMeta.ColumnName;

            var relationSupplyQty = relation.Property(MrpSupplyDemandHistoryRelation.SupplyQtyProperty).ColumnMeta.ColumnName;
            var relationDemandQty = relation.Property(MrpSupplyDemandHistoryRelation.DemandQtyProperty).ColumnMeta.ColumnName;
            var relationDate = relation.Property(MrpSupplyDemandHistoryRelation.SupplyDateProperty).ColumnMeta.ColumnName;
            var relationBasis = relation.Property(MrpSupplyDemandHistoryRelation.AssignBasisProperty).ColumnMeta.ColumnName;
            var relationhisdemandDetailId = relation.Property(MrpSupplyDemandHistoryRelation.HistoryDemandDetailIdProperty).ColumnMeta.ColumnName;
            var relationhisSupplyId = relation.Property(MrpSupplyDemandHistoryRelation.HistorySupplyIdProperty).ColumnMeta.ColumnName;

            var hisSupplyId = supply.Property(Entity.IdProperty).ColumnMeta.ColumnName;
            var supplyCode = supply.Property(MrpAssignHistorySupply.SupplyOrderCodeProperty).ColumnMeta.ColumnName;
            var supplyQty = supply.Property(MrpAssignHistorySupply.AvailableQtyProperty).ColumnMeta.ColumnName;
            var supplyType = supply.Property(MrpAssignHistorySupply.SupplySourceTypeProperty).ColumnMeta.ColumnName;
            var supplyItemId = supply.Property(MrpAssignHistorySupply.ItemIdProperty).ColumnMeta.ColumnName;


            var itemCode = item.Property(Item.CodeProperty).ColumnMeta.ColumnName;
            var itemName = item.Property(Item.NameProperty).ColumnMeta.ColumnName;
            var itemId = item.Property(Entity.IdProperty).ColumnMeta.ColumnName;

            // The filter is always empty here, so nothing follows "FROM p2" in the query.
            string strfilter = string.Empty;
            // The explicit column list on p2 is required for a recursive WITH in Oracle. "a.{0} IS
            // NOT NULL" keeps demands without a source supply out of the recursion. DISTINCT
            // removes identical rows that the recursion can reach along more than one path.
            var sql = string.Format(@"WITH p1 AS
                                     (SELECT d.{0} ,d.{1} ,d.{2} ,d.{3} ,d.{4} ,d.{5} ,d.{6} ,d.{7} ,d.{8} , dd.{25},
                                                ditm.{9} as {32} ,ditm.{10} as {33} ,
                                                re.{11} ,re.{12} as {34} ,re.{13} ,
                                                su.{14} ,su.{15} ,su.{16} ,
                                                sitm.{9} as {35} ,SITM.{10} AS {36} ,
                                                su.{37} ,re.{38} 
                                        FROM {17} d
                                        JOIN {18} ditm
                                          ON d.{22} = ditm.{23}
                                        JOIN {19} dd
                                          ON d.{24} = dd.{25}
                                        JOIN {20} re
                                          ON dd.{26} = re.{27}
                                        JOIN {21} su
                                          ON re.{28} = su.{14}
                                        JOIN {18} sitm
                                          ON su.{29} = sitm.{23}),
                                  p2({0} ,{1} ,{2} ,{3} ,{4} ,{5} ,{6} ,{7} ,{8} ,{25} ,{32} ,{33} ,{11} ,{34} ,{13} ,{14} ,{15} ,{16} ,{35} ,{36} ,{37} ,{38} ) AS
                                     (SELECT {0} ,{1} ,{2} ,{3} ,{4} ,{5} ,{6} ,{7} ,{8} ,{25} ,{32} ,{33} ,{11} ,{34} ,{13} ,{14} ,{15} ,{16} ,{35} ,{36} ,{37} ,{38} 
                                        FROM p1  WHERE p1.{25} = {30}
                                      UNION ALL
                                      SELECT a.{0} ,a.{1} ,a.{2} ,a.{3} ,a.{4} ,a.{5} ,a.{6} ,a.{7} ,a.{8} ,a.{25} ,a.{32} ,a.{33} ,a.{11} ,a.{34} ,
                                                a.{13} ,a.{14} ,a.{15} ,a.{16} ,a.{35} ,a.{36} ,a.{37} ,a.{38}  
                                        FROM p1 a INNER JOIN p2 b ON a.{0} = b.{14} WHERE a.{0} IS NOT NULL  )
                                    SELECT DISTINCT * FROM p2 {31}
                                    ",
                                  dsupplyId, sourceType, scode, pcode, procode, plancode, wipcode, qty, time, itemCode, itemName,
                                  relationSupplyQty, relationDemandQty, relationDate,
                                  hisSupplyId, supplyCode, supplyQty, hisDemandTable, itemTable, hisdemandDetailTable, relationTable, supplyTable,
                                  demanditemId, itemId, id, hisdemandId, hisdemandDetailId,  relationhisdemandDetailId, relationhisSupplyId, supplyItemId, hisdemandId1, strfilter, "DEMAND_ITEM_CODE", "DEMAND_ITEM_NAME", "REL_DEMAND_QTY", "SUPPLY_ITEM_CODE", "SUPPLY_ITEM_NAME", supplyType,relationBasis);
            return sql;
        }


        /// <summary>
        /// Reads the single recursive result set. All levels arrive together, so the root rows are
        /// found by comparing their history demand id with hisDemandId and not by a flag.
        /// </summary>
        private EntityList<MrpBatchHisSupplyViewModel> GetBatchSupplyChildrenForOS(double hisDemandId)
        {
            EntityList<MrpBatchHisSupplyViewModel> vmList = new EntityList<MrpBatchHisSupplyViewModel>();
            var sql = GetCascadingBatchChildrenSql(hisDemandId);
            using (IDbAccesser dba = DbAccesserFactory.Create(ApsCoreEntityDataProvider.ConnectionStringName))
            {
                using (IDataReader dr = dba.ExecuteReader(sql))
                {
                    while (dr.Read())
                    {
                        var model = new MrpBatchHisSupplyViewModel();
                        model.Id = Convert.ToDouble(dr[15]);
                        // A demand with no source supply reads as DBNull in column 0, and that
                        // gives a null parent.
                        model.TreePId = dr.IsDBNull(0) ? default(double?) : Convert.ToDouble(dr[0]);
                        // Root rows have their parent cleared even when their demand does have a
                        // source supply, so the tree starts at the requested demand.
                        if (Convert.ToDouble(dr[9]) == hisDemandId)
                        {
                            model.TreePId = default(double?);
                        }
                        model.DemandNo = GetDemandNo(dr);
                        model.DemandItemCode = dr[10].ToString();
                        model.DemandItemName = dr[11].ToString();
                        model.DemandQty = Convert.ToDecimal(dr[7]);
                        model.DemandDate = Convert.ToDateTime(dr[8]);
                        if (dr[16] != null) model.SupplyNo = dr[16].ToString();
                        model.SupplyItemCode = dr[18].ToString();
                        model.SupplyItemName = dr[19].ToString();
                        model.SupplyTotalQty = Convert.ToDecimal(dr[17]);
                        model.SupplyQty = Convert.ToDecimal(dr[12]);
                        model.RelationDemandQty = Convert.ToDecimal(dr[13]);
                        model.SupplyDate = Convert.ToDateTime(dr[14]);
                        if (dr[20] != null) model.SupplySourceType = (SupplySourceType)(Convert.ToInt32(dr[20]));
                        model.AssignBasis = dr[21].ToString();
                        vmList.Add(model);
                    }
                }
            }
            return vmList;
        }

        /// <summary>
        /// Returns the supply-relation tree rows for one history demand. The rows are flat and
        /// linked by Id and TreePId.
        /// </summary>
        public virtual EntityList<MrpBatchHisSupplyViewModel> GetSupplyRelations(double hisDemandId)
        {
            var db = RdbDataProvider.Get(RepositoryFactory.Find<MrpAssignHistoryDemand>()).DbSetting;
            EntityList<MrpBatchHisSupplyViewModel> children;
            // The database type is read from the settings of the provider that holds
            // MrpAssignHistoryDemand. Oracle and SQL Server use the recursive query, and every
            // other server uses the level-by-level queries.
            if (!db.IsOracleDbServer()&&!db.IsSqlserverDbServer())
            {
                children = GetBatchSupplyChildrenForMySql(hisDemandId);
            }
            else
            {
                children = this.GetBatchSupplyChildrenForOS(hisDemandId);
            }
            // This runs on both paths, because both can return the same supply id on several rows.
            ModifyChildrenForTree(children);
            return children;
        }

        /// <summary>
        /// Gives every row its own Id so the flat list forms a proper tree. For each repeated id,
        /// the first row keeps it and every other row gets a fresh id, and that row's children are
        /// copied under the new id. For example, suppose supply 5 appears twice and has child 7,
        /// and the existing ids are {1,2,5,7}. The second 5 becomes 8. Child 7 is copied with
        /// TreePId 8, which makes 7 a duplicate, so the copy becomes 9. The result is 5→7 and 8→9.
        /// </summary>
        private void ModifyChildrenForTree(EntityList<MrpBatchHisSupplyViewModel> children)
        {
            var ids = new HashSet<double>();
            var multipleId = new Dictionary<double, List<MrpBatchHisSupplyViewModel>>();
            // nextIds is built once from the rows as they came back, grouped by parent id. A
            // copied row keeps the original Id until it is renamed, so its own children are still
            // found under that original key.
            var nextIds = children.Where(p => p.TreePId != null).GroupBy(p => p.TreePId.Value).ToDictionary(p => p.Key, p => p.ToList());
            GetIdHashSetAndMultipleIds( children, ids, multipleId);
            if (!multipleId.Keys.Any())
            {
                return;
            }
            while (multipleId.Keys.Any())
            {
                // Each pass handles one duplicated id. CopyNextLevel can add new groups while the
                // loop runs, so the loop goes on until the dictionary is empty and not over a
                // fixed set of keys.
                var pair = multipleId.First();
                if (!nextIds.TryGetValue(pair.Key, out var nextLevelsToCopy))
                {
                    // The first row in a group keeps the original id. Without children there is
                    // nothing to copy, so the other rows only get new ids.
                    for (int i = 1; i < pair.Value.Count; i++)
                    {
                        pair.Value[i].Id = GetNewId(ids);
                    }
                }
                else
                {
                    for (int i = 1; i < pair.Value.Count; i++)
                    {
                        double newId = GetNewId(ids);
                        pair.Value[i].Id = newId;
                        // Each renamed row needs its own copy of the subtree, so the children are
                        // copied once for every extra occurrence and point at that occurrence's
                        // new id.
                        CopyNextLevel(children, nextLevelsToCopy, multipleId, newId);
                    }
                }

                // The group is removed only after its copies have been registered, which may have
                // added other keys to multipleId.
                multipleId.Remove(pair.Key);
            }
        }

        /// <summary>
        /// Fills ids with each distinct Id. MultipleId gets an entry only for ids seen more than
        /// once, and that entry holds every row with the id in list order. The ContainsKey check
        /// stops a third occurrence from adding the group again.
        /// </summary>
        private void GetIdHashSetAndMultipleIds(EntityList<MrpBatchHisSupplyViewModel> children, HashSet<double> ids, Dictionary<double, List<MrpBatchHisSupplyViewModel>> MultipleId)
        {
            foreach (var childId in children.Select(p => p.Id))
            {
                if (ids.Contains(childId))
                {
                    if (!MultipleId.ContainsKey(childId))
                    {
                        MultipleId.Add(childId, children.Where(p => p.Id == childId).ToList());
                    }
                }
                else
                {
                    ids.Add(childId);
                }
            }
        }


        /// <summary>
        /// Adds one to the largest id in use, so a new id can never clash with a real supply id or
        /// with an id already handed out. The new id goes into the set at once, so the next call
        /// goes higher.
        /// </summary>
        private double GetNewId(HashSet<double> ids)
        {
            // The set is never empty here, because this is only called after a duplicate id was
            // found.
            double newId = ids.Max() + 1;
            ids.Add(newId);
            return newId;
        }

        /// <summary>
        /// Clones the given child rows under a new parent and appends the clones to children once
        /// all of them are built.
        /// </summary>
        private void CopyNextLevel(EntityList<MrpBatchHisSupplyViewModel> children, List<MrpBatchHisSupplyViewModel> nextLevelsToCopy, Dictionary<double, List<MrpBatchHisSupplyViewModel>> multipleId, double treePId)
        {
            var copy = new EntityList<MrpBatchHisSupplyViewModel>();
            nextLevelsToCopy.ForEach(p =>
            {
                var model = new MrpBatchHisSupplyViewModel();
                // The clone keeps the child's original Id on purpose. This makes it a duplicate of
                // that child, so a later pass of ModifyChildrenForTree gives it a new id and
                // copies its own children.
                model.Id = p.Id;
                model.TreePId = treePId;
                model.DemandNo = p.DemandNo;
                model.DemandItemCode = p.DemandItemCode;
                model.DemandItemName = p.DemandItemName;
                model.DemandQty = p.DemandQty;
                model.DemandDate = p.DemandDate;
                model.SupplyNo = p.SupplyNo;
                model.SupplyItemCode = p.SupplyItemCode;
                model.SupplyItemName = p.SupplyItemName;
                model.SupplyTotalQty = p.SupplyTotalQty;
                model.SupplyQty = p.SupplyQty;
                model.RelationDemandQty = p.RelationDemandQty;
                model.SupplyDate = p.SupplyDate;
                model.SupplySourceType = p.SupplySourceType;
                model.AssignBasis = p.AssignBasis;
                copy.Add(model);
                // If the id already has a group, the clone is added to it. Otherwise a group is
                // started with the original first, so the original keeps its id and the clone is
                // renamed.
                if (multipleId.ContainsKey(p.Id))
                {
                    multipleId[p.Id].Add(model);
                }
                else
                {
                    multipleId.Add(p.Id, new List<MrpBatchHisSupplyViewModel>() { p, model });
                }
            });
            children.AddRange(copy);
        }

        /// <summary>
        /// Picks which document number to show for a row, based on the demand source type in column
        /// 1.
        /// </summary>
        private string GetDemandNo(IDataReader dr)
        {
            DemandSourceType sourcetype;
            try
            {
                // A DBNull or non-numeric type throws here, and the method returns an empty string
                // for it.
                int type = Convert.ToInt32(dr[1]);
                // Enum.ToObject accepts numbers that match no member, and such a value falls
                // through to the default case below.
                sourcetype = (DemandSourceType)Enum.ToObject(typeof(DemandSourceType), type);
            }
            catch
            {
                return string.Empty;
            }

            // Each source type reads its own column: 2 is the sales order, 3 is the product order
            // (also used for product advice), 4 is the process order, 5 is the plan code (used for
            // both plan and schedule) and 6 is the work order.
            switch (sourcetype)
            {
                case DemandSourceType.SaleOrder:
                    {
                        return dr[2].ToString();
                    };
                case DemandSourceType.ProductOrder:
                case DemandSourceType.ProductAdvice:
                    {
                        return dr[3].ToString();
                    };
                case DemandSourceType.ProcessOrder:
                    {
                        return dr[4].ToString();
                    };
                case DemandSourceType.ProductPlan:
                case DemandSourceType.ProductSchedule: return dr[5].ToString();
                // Stock plan and minimum stock demands have no document number, so they show a
                // fixed text localized through L10N.
                case DemandSourceType.StockPlan: return "库存计划".L10N();
                case DemandSourceType.MinStock: return "最小库存".L10N();
                case DemandSourceType.WipWo: return dr[6].ToString();
                default: return string.Empty;
            }
        }
    }
}
