/*
 * Builds the batch-trace tree of supplies under one demand as a flat list. A cascading SQL query
 * joins the demand, demand detail, supply-demand relation, supply and item tables, and each row
 * becomes an MrpBatchSupplyViewModel. Its Id is the supply id and its TreePId is the supply that
 * the row's demand came from. Oracle and SQL Server run one recursive CTE; other databases run one
 * query per level, feeding each level's supply ids into the next query. Both SQL builders and both
 * row readers rely on the same column order, so select lists and reader indexes must change
 * together. ModifyChildrenForTree runs last, after every row is loaded, and renumbers duplicate
 * ids so each node has a single position in the tree.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.APS.Kitting.MrpAssignReports.ViewModels;
using CYVIVO.Core.Common.Service;
using CYVIVO.Core.Items;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.ORM;
using CYVIVO.MetaModel;

namespace CYVIVO.APS.Kitting.MrpAssignReports.Services
{
    /// <summary>
    /// 用料追溯获取子节点服务
    /// </summary>
    public class MrpGetBatchSupplyChildrenHelper: DomainService
    {
        /// <summary>
        /// 根据父节点ID获取子节点列表以及子节点的下一级
        /// </summary>
        /// <param name="parentId"></param>
        /// <returns></returns>
        public virtual EntityList<MrpBatchSupplyViewModel> GetBatchSupplyChildren(double parentId)
        {
            // The repository is only needed here to reach the provider's DbSetting, which decides
            // which query strategy is used.
            var repository = RepositoryFactory.Find<MrpAssignDemand>();
            var dbSetting = RdbDataProvider.Get(repository).DbSetting;
            EntityList<MrpBatchSupplyViewModel> children = new EntityList<MrpBatchSupplyViewModel>();
            // Oracle and SQL Server both accept the recursive WITH query built by
            // GetCascadingBatchChildrenSql; any other server takes the level-by-level path.
            if (dbSetting.IsOracleDbServer() || dbSetting.IsSqlserverDbServer())
            {
                children = this.GetBatchSupplyChildrenForOS(parentId);
            }
            else
            {
                children = this.GetBatchSupplyChildrenForMySql(parentId);
            }
            
            // One supply can feed several demands, so the same supply id can come back in several
            // rows; the tree needs unique ids, and renumbering needs the complete list.
            this.ModifyChildrenForTree(children);
            return children;
        }

        private void ModifyChildrenForTree(EntityList<MrpBatchSupplyViewModel> children)
        {
            // ids holds every id in use, so new ids can be taken above the current maximum;
            // multipleId maps each repeated id to all rows carrying it.
            var ids = new HashSet<double>();
            var multipleId = new Dictionary<double, List<MrpBatchSupplyViewModel>>();
            // Built from the rows as loaded, before any renumbering, so it maps an original parent
            // id to its original child rows; copies added later are not in it.
            var multipleRecord = children.Where(p => p.TreePId != null).GroupBy(p => p.TreePId.Value).ToDictionary(p => p.Key, p => p.ToList());
            this.GetIdHashSetAndMultipleIds(children, ids, multipleId);

            // Without repeated ids the list is already a valid tree and is left untouched.
            if (!multipleId.Keys.Any())
            {
                return;
            }
            // multipleId can grow inside the loop because CopyNextLevel registers copied children
            // whose ids now repeat, so the loop runs until no repeated id is left.
            while (multipleId.Keys.Any())
            {
                var first = multipleId.First();
                List<MrpBatchSupplyViewModel> nextLevelsToCopy;
                //多改
                if (!multipleRecord.TryGetValue(first.Key, out nextLevelsToCopy))
                {
                    // The first row keeps the original id and the others get fresh ids; with no
                    // children under this id, nothing else has to move.
                    for (int i = 1; i < first.Value.Count; i++)
                    {
                        first.Value[i].Id = this.GetNewId(ids);
                    }
                }
                else
                {
                    // Example: rows 7, 7 and 9 with TreePId 7 give ids {7, 9}; the second 7
                    // becomes 10, and a copy of row 9 is made under parent 10.
                    for (int i = 1; i < first.Value.Count; i++)
                    {
                        var newId = this.GetNewId(ids);
                        first.Value[i].Id = newId;
                        // The copy keeps id 9, so 9 becomes a repeated id, and a later pass
                        // renames that copy to 11; the result is the trees 7→9 and 10→11.
                        this.CopyNextLevel(children, nextLevelsToCopy, multipleId, newId);
                    }
                }
                // The entry is removed only after its copies have been registered, so repeated ids
                // created by this pass are handled in later passes.
                multipleId.Remove(first.Key);
            }
        }

        /// <summary>
        /// A row id enters ids the first time it is seen; on the second sighting, all rows with
        /// that id, including the first, are stored once under that id in MultipleId.
        /// </summary>
        private void GetIdHashSetAndMultipleIds(EntityList<MrpBatchSupplyViewModel> children, HashSet<double> ids, Dictionary<double, List<MrpBatchSupplyViewModel>> MultipleId)
        {
            foreach (var childId in children.Select(p => p.Id))
            {
                if (ids.Contains(childId))
                {
                    if (!MultipleId.ContainsKey(childId))
                    {
                        // The first row in this list is the one that keeps the id, because
                        // ModifyChildrenForTree renames from index 1 onward.
                        MultipleId.Add(childId, children.Where(p => p.Id == childId).ToList());
                    }
                }
                else
                {
                    ids.Add(childId);
                }
            }
        }

        private double GetNewId(HashSet<double> ids)
        {
            // ids is never empty here, since this is only called once a repeated id has been
            // found; taking max + 1 and adding it at once keeps every later call above all earlier
            // ids, for example 9 → 10 → 11.
            double newId = ids.Max() + 1;
            ids.Add(newId);
            return newId;
        }

        /// <summary>
        /// Copies one level of child rows under the renamed parent treePId, so each renamed
        /// duplicate shows the same subtree as the row that kept the id.
        /// </summary>
        private void CopyNextLevel(EntityList<MrpBatchSupplyViewModel> children, List<MrpBatchSupplyViewModel> nextLevelsToCopy, Dictionary<double, List<MrpBatchSupplyViewModel>> multipleId, double treePId)
        {
            var copy = new EntityList<MrpBatchSupplyViewModel>();
            nextLevelsToCopy.ForEach(p =>
            {
                var newRecord = new MrpBatchSupplyViewModel();
                // The copy keeps the child's original id on purpose; this makes the id repeat, so
                // the main loop gives the copy a fresh id and copies that child's own children in
                // turn.
                newRecord.Id = p.Id;
                newRecord.TreePId = treePId;
                newRecord.DemandNo = p.DemandNo;
                newRecord.DemandItemCode = p.DemandItemCode;
                newRecord.DemandItemName = p.DemandItemName;
                newRecord.DemandQty = p.DemandQty;
                newRecord.DemandDate = p.DemandDate;
                newRecord.SupplyNo = p.SupplyNo;
                newRecord.SupplyItemCode = p.SupplyItemCode;
                newRecord.SupplyItemName = p.SupplyItemName;
                newRecord.SupplyTotalQty = p.SupplyTotalQty;
                newRecord.SupplyQty = p.SupplyQty;
                newRecord.RelationDemandQty = p.RelationDemandQty;
                newRecord.SupplyDate = p.SupplyDate;
                newRecord.SupplySourceType = p.SupplySourceType;
                newRecord.AssignBasis = p.AssignBasis;
                copy.Add(newRecord);
                // An existing entry means the id already repeats, and the copy joins the rows
                // waiting for renaming; otherwise the original row p is placed first so that it
                // keeps its id.
                if (multipleId.ContainsKey(p.Id))
                {
                    multipleId[p.Id].Add(newRecord);
                }
                else
                {
                    multipleId.Add(p.Id, new List<MrpBatchSupplyViewModel> { p, newRecord});
                }
            });

            // Copies are appended only after the loop over nextLevelsToCopy, so the list being
            // iterated is not changed while the loop runs.
            children.AddRange(copy);
        }

        #region 批号追溯

        /// <summary>
        /// 使用递归组织本阶段父对子关系结果集，根据结果集以及节点查询参数获取子节点(目前取消条件，查所有)
        /// 递归写法解释：父记录的SupplyId作为子记录的DemandId去查询
        /// </summary>
        /// <param name="parentId"></param>
        /// <returns></returns>
        private EntityList<MrpBatchSupplyViewModel> GetBatchSupplyChildrenForMySql(double parentId)
        {
            // All levels are collected into one flat list; parent links come from TreePId, not
            // from position.
            var children = new EntityList<MrpBatchSupplyViewModel>();
            var cmdText = string.Empty;
            using (IDbAccesser dba = DbAccesserFactory.Create(ApsCoreEntityDataProvider.ConnectionStringName))
            {
                cmdText = string.Empty;
                // The first query selects the rows of the demand parentId itself, and those rows
                // become the top level of the tree.
                cmdText = this.GetCascadingBatchChildrenMySql(parentId);
                //先读初始化值的下一阶层
                EntityList<MrpBatchSupplyViewModel> nexGenViewModels;
                using (IDataReader dr = dba.ExecuteReader(cmdText))
                {
                    // isFirst makes these rows roots with a null TreePId, regardless of the
                    // demand's own source supply.
                    nexGenViewModels = this.GetBatchViewModelsByDr(dr, true);
                    children.AddRange(nexGenViewModels);
                }

                //递归读取子层，直到最后一层，且下一阶层一定在之前层的上面
                while (nexGenViewModels.Count > 0)
                {

                    // The list passed here is never empty, because the loop only runs while the
                    // previous level had rows; an empty list would leave the WHERE clause blank.
                    cmdText = this.GetCascadingBatchChildrenMySql(null, nexGenViewModels.Select(p => p.Id).ToList());
                    using (IDataReader dr = dba.ExecuteReader(cmdText))
                    {
                        // Later levels take TreePId from column 0, the demand's source supply id,
                        // which links each row to a supply row of the level above.
                        nexGenViewModels = this.GetBatchViewModelsByDr(dr, false);
                        children.AddRange(nexGenViewModels);
                    }

                }
            }
            return children;
        }
        /// <summary>
        /// 根据数据集获取批次追溯的视图数据集
        /// </summary>
        /// <param name="dr"></param>
        /// <param name="isFirst"></param>
        /// <returns></returns>
        private EntityList<MrpBatchSupplyViewModel> GetBatchViewModelsByDr(IDataReader dr, bool isFirst)
        {
            // Reads by position, so the indexes must match the select list built by
            // GetCascadingBatchChildrenMySql.
            var viewModels = new EntityList<MrpBatchSupplyViewModel>();
            while (dr.Read())
            {
                var viewModel = new MrpBatchSupplyViewModel();
                // Column 15 is the supply id, so each node in the tree stands for a supply.
                viewModel.Id = Convert.ToDouble(dr[15]);
                if (isFirst)
                {
                    viewModel.TreePId = null;
                }
                else
                {
                    viewModel.TreePId = Convert.ToDouble(dr[0]);
                }
                // GetDemandNo uses columns 1 to 6 to choose the document number that matches the
                // demand source type.
                viewModel.DemandNo = this.GetDemandNo(dr);
                viewModel.DemandItemCode = dr[10].ToString();
                viewModel.DemandItemName = dr[11].ToString();
                viewModel.DemandQty = Convert.ToDecimal(dr[7]);
                viewModel.DemandDate = Convert.ToDateTime(dr[8]);
                if (dr[16] != null) viewModel.SupplyNo = dr[16].ToString();
                viewModel.SupplyItemCode = dr[18].ToString();
                viewModel.SupplyItemName = dr[19].ToString();
                // SupplyTotalQty comes from the supply's available quantity in column 17, while
                // SupplyQty and RelationDemandQty come from the relation row in columns 12 and 13.
                viewModel.SupplyTotalQty = Convert.ToDecimal(dr[17]);
                viewModel.SupplyQty = Convert.ToDecimal(dr[12]);
                viewModel.RelationDemandQty = Convert.ToDecimal(dr[13]);
                viewModel.SupplyDate = Convert.ToDateTime(dr[14]);
                // Column 20 holds the supply source type and is cast straight to the
                // SupplySourceType enum.
                if (dr[20] != null) viewModel.SupplySourceType = (SupplySourceType)Convert.ToInt32(dr[20]);
                viewModel.AssignBasis = dr[21].ToString();
                viewModels.Add(viewModel);
            }
            return viewModels;
        }
        /// <summary>
        /// 获取MySql 级联的追溯SQL
        /// </summary>
        /// <param name="mrpDemandId"></param>
        /// <param name="supplyIds"></param>
        /// <returns></returns>
        private string GetCascadingBatchChildrenMySql(double? mrpDemandId, List<double> supplyIds = null)
        {
            // Table and column names are read from the ORM metadata, so the SQL follows whatever
            // mapping the entities have.
            var amrpDemand = RepositoryFactory.Find<MrpAssignDemand>().EntityMeta;
            var amrpDemandTableName = amrpDemand.TableMeta.TableName;
            var amrpAsssignDemandDetail = RepositoryFactory.Find<MrpAssignDemandDetail>().EntityMeta;
            var amrpAssignDemandDetailTableName = amrpAsssignDemandDetail.TableMeta.TableName;
            var amrpsupplyDemandRelationE = RepositoryFactory.Find<MrpSupplyDemandRelation>().EntityMeta;
            var amrpSupplyDemandRelationTableName = amrpsupplyDemandRelationE.TableMeta.TableName;
            var amrpAssignSqupplyE = RepositoryFactory.Find<MrpAssignSupply>().EntityMeta;
            var amrpAssignSupplyTableName = amrpAssignSqupplyE.TableMeta.TableName;
            var item = RepositoryFactory.Find<CYVIVO.Items.Item>().EntityMeta;
            var itemTableName = item.TableMeta.TableName;

            // Every name below is inserted into the SQL by its position in the format argument
            // list; the placeholder numbers differ from GetCascadingBatchChildrenSql, where the
            // source type and assign basis sit at 37 and 38.
            var demandMtcolumnSupplyId = amrpDemand.Property(MrpAssignDemand.SourceSupplyIdProperty).ColumnMeta.ColumnName;
            var demandMtColumnDemandSourceType = amrpDemand.Property(MrpAssignDemand.DemandSourceTypeProperty).ColumnMeta.ColumnName;
            var demandMtcolumnSc = amrpDemand.Property(MrpAssignDemand.SaleOrderCodeProperty).ColumnMeta.ColumnName;
            var demandMtcolumnPro = amrpDemand.Property(MrpAssignDemand.ProductOrderCodeProperty).ColumnMeta.ColumnName;
            var demandMtcolumnPsc = amrpDemand.Property(MrpAssignDemand.ProcessOrderCodeProperty).ColumnMeta.ColumnName;
            var demandMtcolumnPlanCode = amrpDemand.Property(MrpAssignDemand.PlanCodeProperty).ColumnMeta.ColumnName;
            var demandMtcolumnWonNo = amrpDemand.Property(MrpAssignDemand.WoNoProperty).ColumnMeta.ColumnName;
            var demandMtcolumnDemandQty = amrpDemand.Property(MrpAssignDemand.DemandQtyProperty).ColumnMeta.ColumnName;
            var demandMtcolumnDate = amrpDemand.Property(MrpAssignDemand.RequireDateProperty).ColumnMeta.ColumnName;
            var columnItemId = amrpDemand.Property(MrpAssignDemand.ItemIdProperty).ColumnMeta.ColumnName;
            var demandMtcolumnId = amrpDemand.Property(Entity.IdProperty).ColumnMeta.ColumnName;

            var demandDetailColumnDemandId = amrpAsssignDemandDetail.Property(MrpAssignDemandDetail.MrpAssignDemandIdProperty).ColumnMeta.ColumnName;
            var demandDetailColumnId = amrpAsssignDemandDetail.Property(MrpAssignDemandDetail.IdProperty).ColumnMeta.ColumnName;

            var relColumnSupplyQty = amrpsupplyDemandRelationE.Property(MrpSupplyDemandRelation.SupplyQtyProperty).ColumnMeta.ColumnName;
            var relColumnDemandQty = amrpsupplyDemandRelationE.Property(MrpSupplyDemandRelation.DemandQtyProperty).ColumnMeta.ColumnName;
            var relColumnSupplyDate = amrpsupplyDemandRelationE.Property(MrpSupplyDemandRelation.SupplyDateProperty).ColumnMeta.ColumnName;
            var relColumnAssignBasic = amrpsupplyDemandRelationE.Property(MrpSupplyDemandRelation.AssignBasisProperty).ColumnMeta.ColumnName;
            var relColumnDemandDetailId = amrpsupplyDemandRelationE.Property(MrpSupplyDemandRelation.MrpAssignDemandDetailIdProperty).ColumnMeta.ColumnName;
            var relColumnSupplyId = amrpsupplyDemandRelationE.Property(MrpSupplyDemandRelation.MrpAssignSupplyIdProperty).ColumnMeta.ColumnName;

            var supplyColumnId = amrpAssignSqupplyE.Property(MrpAssignSupply.IdProperty).ColumnMeta.ColumnName;
            var supplyColumnSupplyOrderCode = amrpAssignSqupplyE.Property(MrpAssignSupply.SupplyOrderCodeProperty).ColumnMeta.ColumnName;
            var supplyColumnAvailableQty = amrpAssignSqupplyE.Property(MrpAssignSupply.AvailableQtyProperty).ColumnMeta.ColumnName;
            var supplyColumnSourceType = amrpAssignSqupplyE.Property(MrpAssignSupply.SupplySourceTypeProperty).ColumnMeta.ColumnName;
            var supplyColumnItemId = amrpAssignSqupplyE.Property(MrpAssignSupply.ItemIdProperty).ColumnMeta.ColumnName;

            // The item table is joined twice, once for the demand item and once for the supply
            // item, so the fixed aliases passed as 32 to 36 keep the two code and name columns
            // apart.
            var itemColumnCode = item.Property(Item.CodeProperty).ColumnMeta.ColumnName;
            var itemColumnName = item.Property(Item.NameProperty).ColumnMeta.ColumnName;
            var itemColumnId = item.Property(Item.IdProperty).ColumnMeta.ColumnName;
            var result = string.Empty;
            var itemWhere = string.Empty;
            // The two filters are exclusive: a demand id selects the first level through the
            // demand detail's demand id, and otherwise the supply ids select the demands sourced
            // from them.
            if (mrpDemandId.HasValue)
            {
                var mrpDemandIdStr = mrpDemandId.Value.ToString();
                // In the joins, the detail's demand id column equals the demand's own id, so this
                // matches rows of demand mrpDemandId.
                itemWhere = string.Format(" p1.{0} = {1}", demandDetailColumnDemandId, mrpDemandIdStr);
            }
            else
            {
                if (supplyIds != null && supplyIds.Any())
                {
                    // Example: ids 12 and 15 give '12','15', which is placed inside IN (...).
                    var supplyIdsStr = "'" + string.Join("','", supplyIds) + "'";
                    itemWhere = string.Format(" p1.{0} IN ({1})", demandMtcolumnSupplyId, supplyIdsStr);
                }
            }

                // The select list order sets the reader indexes used in GetBatchViewModelsByDr, so
                // changing the order here means changing those indexes too. The first query is
                // not limited to demands that come from a supply.
                result = string.Format(@"WITH p1 AS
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
                                      demandMtcolumnSupplyId,
                                      demandMtColumnDemandSourceType,
                                      demandMtcolumnSc,
                                      demandMtcolumnPro,
                                      demandMtcolumnPsc,
                                      demandMtcolumnPlanCode,
                                      demandMtcolumnWonNo,
                                      demandMtcolumnDemandQty,
                                      demandMtcolumnDate,
                                      itemColumnCode,
                                      itemColumnName,
                                      relColumnSupplyQty,
                                      relColumnDemandQty,
                                      relColumnSupplyDate,
                                      supplyColumnId,
                                      supplyColumnSupplyOrderCode,
                                      supplyColumnAvailableQty,
                                      amrpDemandTableName,
                                      itemTableName,
                                      amrpAssignDemandDetailTableName,
                                      amrpSupplyDemandRelationTableName,
                                      amrpAssignSupplyTableName,
                                      columnItemId,
                                      itemColumnId,
                                      demandMtcolumnId,
                                      demandDetailColumnDemandId,
                                      demandDetailColumnId,
                                      relColumnDemandDetailId,
                                      relColumnSupplyId,
                                      supplyColumnItemId,
                                      itemWhere,
                                      supplyColumnSourceType,
                                      "DEMAND_ITEM_CODE",
                                      "DEMAND_ITEM_NAME", 
                                      "REL_DEMAND_QTY",
                                      "SUPPLY_ITEM_CODE",
                                      "SUPPLY_ITEM_NAME",
                                      relColumnAssignBasic
                                      );
            // The statement ends with WHERE followed by itemWhere, so it is only valid when one of
            // the two filters was set.
            return result;
        }


        /// <summary>
        /// 使用递归组织本阶段父对子关系结果集，根据结果集以及节点查询参数获取子节点(目前取消条件，查所有)
        /// 递归写法解释：父记录的SupplyId作为子记录的DemandId去查询
        /// </summary>
        /// <param name="parentId"></param>
        /// <returns></returns>
        private EntityList<MrpBatchSupplyViewModel> GetBatchSupplyChildrenForOS(double parentId)
        {
            // Everything comes back from a single recursive query, so one reader pass builds the
            // full list.
            var children = new EntityList<MrpBatchSupplyViewModel>();
            // The SQL is built before the connection is opened, and the one statement covers every
            // level under parentId.
            var cmdText = this.GetCascadingBatchChildrenSql(parentId);
            using (IDbAccesser dba = DbAccesserFactory.Create(ApsCoreEntityDataProvider.ConnectionStringName))
            {
                using(IDataReader dr = dba.ExecuteReader(cmdText))
                {
             
                    // SELECT DISTINCT * returns the p2 columns in the declared order, which is the
                    // same order the MySQL select list uses, so the indexes below match the other
                    // reader.
                    while (dr.Read())
                    {
                        var viewModel = new MrpBatchSupplyViewModel();
                        viewModel.Id = Convert.ToDouble(dr[15]);
                        // A demand without a source supply gives a DBNull in column 0, which maps
                        // to a null parent.
                        viewModel.TreePId = dr.IsDBNull(0) ? default(double?) : Convert.ToDouble(dr[0]);
                        // Column 9 is the demand id taken from the demand detail, and rows of the
                        // requested demand are the anchor rows of the recursion, so they become
                        // roots.
                        if (Convert.ToDouble(dr[9]) == parentId)
                        {
                            viewModel.TreePId = null;
                        }
                        // The remaining fields are mapped exactly as in GetBatchViewModelsByDr, so
                        // a change to one mapping should be made in the other as well.
                        viewModel.DemandNo = this.GetDemandNo(dr);
                        viewModel.DemandItemCode = dr[10].ToString();
                        viewModel.DemandItemName = dr[11].ToString();
                        viewModel.DemandQty = Convert.ToDecimal(dr[7]);
                        viewModel.DemandDate = Convert.ToDateTime(dr[8]);
                        if (dr[16] != null) viewModel.SupplyNo = dr[16].ToString();
                        viewModel.SupplyItemCode = dr[18].ToString();
                        viewModel.SupplyItemName = dr[19].ToString();
                        viewModel.SupplyTotalQty = Convert.ToDecimal(dr[17]);
                        viewModel.SupplyQty = Convert.ToDecimal(dr[12]);
                        viewModel.RelationDemandQty = Convert.ToDecimal(dr[13]);
                        viewModel.SupplyDate = Convert.ToDateTime(dr[14]);
                        if (dr[20] != null) viewModel.SupplySourceType = (SupplySourceType)Convert.ToInt32(dr[20]);
                        viewModel.AssignBasis = dr[21].ToString();
                        children.Add(viewModel);
                    }
                }
            }
            return children;
        }

        /// <summary>
        /// 获取级联批次追溯的SQL
        /// </summary>
        /// <param name="parentId"></param>
        /// <returns></returns>
        private string GetCascadingBatchChildrenSql(double parentId)
        {            
            // Builds one recursive statement: p1 joins all tables once, and p2 walks from the
            // requested demand down through source supplies.
            var amrpDemand = RepositoryFactory.Find<MrpAssignDemand>().EntityMeta;
            var amrpDemandTableName = amrpDemand.TableMeta.TableName;
            var amrpAsssignDemandDetail = RepositoryFactory.Find<MrpAssignDemandDetail>().EntityMeta;
            var amrpAssignDemandDetailTableName = amrpAsssignDemandDetail.TableMeta.TableName;
            var amrpsupplyDemandRelationE = RepositoryFactory.Find<MrpSupplyDemandRelation>().EntityMeta;
            var amrpSupplyDemandRelationTableName = amrpsupplyDemandRelationE.TableMeta.TableName;
            var amrpAssignSqupplyE = RepositoryFactory.Find<MrpAssignSupply>().EntityMeta;
            var amrpAssignSupplyTableName = amrpAssignSqupplyE.TableMeta.TableName;
            var item = RepositoryFactory.Find<CYVIVO.Items.Item>().EntityMeta;
            var itemTableName = item.TableMeta.TableName;

            // The id is written into the SQL text as placeholder 30 rather than passed as a
            // parameter.
            string parentIdStr = parentId.ToString();

            var demandMtcolumnSupplyId = amrpDemand.Property(MrpAssignDemand.SourceSupplyIdProperty).ColumnMeta.ColumnName;
            var demandMtColumnDemandSourceType = amrpDemand.Property(MrpAssignDemand.DemandSourceTypeProperty).ColumnMeta.ColumnName;
            var demandMtcolumnSc = amrpDemand.Property(MrpAssignDemand.SaleOrderCodeProperty).ColumnMeta.ColumnName;
            var demandMtcolumnPro = amrpDemand.Property(MrpAssignDemand.ProductOrderCodeProperty).ColumnMeta.ColumnName;
            var demandMtcolumnPsc = amrpDemand.Property(MrpAssignDemand.ProcessOrderCodeProperty).ColumnMeta.ColumnName;
            var demandMtcolumnPlanCode = amrpDemand.Property(MrpAssignDemand.PlanCodeProperty).ColumnMeta.ColumnName;
            var demandMtcolumnWonNo = amrpDemand.Property(MrpAssignDemand.WoNoProperty).ColumnMeta.ColumnName;
            var demandMtcolumnDemandQty = amrpDemand.Property(MrpAssignDemand.DemandQtyProperty).ColumnMeta.ColumnName;
            var demandMtcolumnDate = amrpDemand.Property(MrpAssignDemand.RequireDateProperty).ColumnMeta.ColumnName;
            var columnItemId = amrpDemand.Property(MrpAssignDemand.ItemIdProperty).ColumnMeta.ColumnName;
            var demandMtcolumnId = amrpDemand.Property(Entity.IdProperty).ColumnMeta.ColumnName;

            var demandDetailColumnDemandId = amrpAsssignDemandDetail.Property(MrpAssignDemandDetail.MrpAssignDemandIdProperty).ColumnMeta.ColumnName;
            var demandDetailColumnId = amrpAsssignDemandDetail.Property(MrpAssignDemandDetail.IdProperty).ColumnMeta.ColumnName;

            var relColumnSupplyQty = amrpsupplyDemandRelationE.Property(MrpSupplyDemandRelation.SupplyQtyProperty).ColumnMeta.ColumnName;
            var relColumnDemandQty = amrpsupplyDemandRelationE.Property(MrpSupplyDemandRelation.DemandQtyProperty).ColumnMeta.ColumnName;
            var relColumnSupplyDate = amrpsupplyDemandRelationE.Property(MrpSupplyDemandRelation.SupplyDateProperty).ColumnMeta.ColumnName;
            var relColumnAssignBasic = amrpsupplyDemandRelationE.Property(MrpSupplyDemandRelation.AssignBasisProperty).ColumnMeta.ColumnName;
            var relColumnDemandDetailId = amrpsupplyDemandRelationE.Property(MrpSupplyDemandRelation.MrpAssignDemandDetailIdProperty).ColumnMeta.ColumnName;
            var relColumnSupplyId = amrpsupplyDemandRelationE.Property(MrpSupplyDemandRelation.MrpAssignSupplyIdProperty).ColumnMeta.ColumnName;

            var supplyColumnId = amrpAssignSqupplyE.Property(MrpAssignSupply.IdProperty).ColumnMeta.ColumnName;
            var supplyColumnSupplyOrderCode = amrpAssignSqupplyE.Property(MrpAssignSupply.SupplyOrderCodeProperty).ColumnMeta.ColumnName;
            var supplyColumnAvailableQty = amrpAssignSqupplyE.Property(MrpAssignSupply.AvailableQtyProperty).ColumnMeta.ColumnName;
            var supplyColumnSourceType = amrpAssignSqupplyE.Property(MrpAssignSupply.SupplySourceTypeProperty).ColumnMeta.ColumnName;
            var supplyColumnItemId = amrpAssignSqupplyE.Property(MrpAssignSupply.ItemIdProperty).ColumnMeta.ColumnName;

            var itemColumnCode = item.Property(Item.CodeProperty).ColumnMeta.ColumnName;
            var itemColumnName = item.Property(Item.NameProperty).ColumnMeta.ColumnName;
            var itemColumnId = item.Property(Item.IdProperty).ColumnMeta.ColumnName;
            var result = string.Empty;

            // itemWhere stays empty and fills placeholder 31 after FROM p2, so the final SELECT
            // has no filter.
            var itemWhere = string.Empty;
                // The anchor of p2 takes the p1 rows of demand parentId; the recursive part adds
                // the p1 rows whose source supply equals a supply already in p2, and DISTINCT
                // drops identical rows reached by more than one path.
                result = string.Format(@"WITH p1 AS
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
                                      demandMtcolumnSupplyId,
                                      demandMtColumnDemandSourceType,
                                      demandMtcolumnSc,
                                      demandMtcolumnPro,
                                      demandMtcolumnPsc,
                                      demandMtcolumnPlanCode,
                                      demandMtcolumnWonNo,
                                      demandMtcolumnDemandQty,
                                      demandMtcolumnDate,
                                      itemColumnCode,
                                      itemColumnName,
                                      relColumnSupplyQty,
                                      relColumnDemandQty,
                                      relColumnSupplyDate,
                                      supplyColumnId,
                                      supplyColumnSupplyOrderCode,
                                      supplyColumnAvailableQty,
                                      amrpDemandTableName,
                                      itemTableName,
                                      amrpAssignDemandDetailTableName,
                                      amrpSupplyDemandRelationTableName,
                                      amrpAssignSupplyTableName,
                                      columnItemId,
                                      itemColumnId,
                                      demandMtcolumnId,
                                      demandDetailColumnDemandId,
                                      demandDetailColumnId,
                                      relColumnDemandDetailId,
                                      relColumnSupplyId,
                                      supplyColumnItemId,
                                      parentIdStr,
                                      itemWhere,
                                      "DEMAND_ITEM_CODE",
                                      "DEMAND_ITEM_NAME",
                                      "REL_DEMAND_QTY",
                                      "SUPPLY_ITEM_CODE",
                                      "SUPPLY_ITEM_NAME",
                                      supplyColumnSourceType,
                                      relColumnAssignBasic);
            return result;
        }

        #endregion

        /// <summary>
        /// 获取需求来源
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>       
        private string GetDemandNo(IDataReader dr)
        {
            // Column 1 holds the demand source type, and it decides which of columns 2 to 6
            // carries the number to show.
            DemandSourceType sourceType;
            try
            {
                // A DBNull or non-numeric value makes Convert.ToInt32 throw, and the catch turns
                // that into an empty number; an integer with no named member still converts and
                // falls through to the default case.
                var demandEnum = Convert.ToInt32(dr[1]);
                sourceType = (DemandSourceType)Enum.ToObject(typeof(DemandSourceType), demandEnum);
            }
            catch
            {
                return string.Empty;
            }
            switch (sourceType)
            {
                // Column 2 is the sale order code.
                case DemandSourceType.SaleOrder:
                    {
                        return dr[2].ToString();
                    }
                // Product orders and product advice both use column 3, the product order code.
                case DemandSourceType.ProductOrder:
                case DemandSourceType.ProductAdvice:
                    {
                        return dr[3].ToString();
                    }
                // Column 4 is the process order code.
                case DemandSourceType.ProcessOrder:
                    {
                        return dr[4].ToString();
                    }
                // Product plans and schedules both use column 5, the plan code.
                case DemandSourceType.ProductPlan:
                case DemandSourceType.ProductSchedule:
                    {
                        return dr[5].ToString();
                    }
                // Stock-plan and minimum-stock demands have no document code, so a localized label
                // is shown instead.
                case DemandSourceType.StockPlan:
                    {
                        return "库存计划".L10N();
                    }
                case DemandSourceType.MinStock:
                    {
                        return "最小库存".L10N();
                    }
                // Column 6 is the work order number.
                case DemandSourceType.WipWo:
                    {
                        return dr[6].ToString();
                    }
                // Source types with no case here, including values outside the enum, show an empty
                // number.
                default:
                    {
                        return string.Empty;
                    }
            }
        }
    }
}
