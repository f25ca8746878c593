/*
 * Creates, looks up and completes stock freeze and unfreeze orders (InventoryFrozen headers with
 * InventoryFrozenDetail lines) built from lot/LPN on-hand rows. Orders created straight from
 * on-hand rows are saved already in the Finish state. Orders that are not yet finished go through
 * AuditFrozen, which validates them and, when the FrozenSn config is on, checks their serial
 * numbers. On both paths each detail line becomes one InvCollectData entry from
 * AddAllotInvCollectData, which is posted through InvTransactionController.FrozenInvTransaction,
 * and the lines' LPNs are then passed to PileController. The remaining methods read orders, lines
 * and serial rows, or delete serial rows while moving their label state back.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using System.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Task;
using CYVIVO.Core.Enums;
using CYVIVO.WMS.Common;
using CYVIVO.Warehouses;
using CYVIVO.Inventory.Transactions;
using CYVIVO.WMS.INV.Frozen.Configs;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Piles;
using CYVIVO.WMS.Labels;
using System.Text;
using CYVIVO.EventMessages.Common.Items;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.Threading;
using CYVIVO.EventMessages;

namespace CYVIVO.WMS.INV.Frozen
{
    public partial class InventoryFrozenController : DomainController
    {
        /// <summary>
        /// 按查询条件获取库存冻结单
        /// </summary>
        public virtual EntityList<InventoryFrozen> GetInventoryFrozen(InventoryFrozenCriteria criteria)
        {
            // Where is called without reassigning the result, so each call adds another condition
            // to the same queryer. A criterion that is null or empty leaves its filter off
            // entirely.
            var query = Query<InventoryFrozen>();
            if (!string.IsNullOrEmpty(criteria.No))
                query.Where(p => p.No.Contains(criteria.No));
            if (criteria.OrderType != null)
                query.Where(p => p.OrderType == criteria.OrderType);
            if (criteria.State != null)
                query.Where(p => p.State == criteria.State);
            if (criteria.Warehouse != null)
                query.Where(p => p.WarehouseId == criteria.Warehouse.Id);
            if (criteria.CreateById != null)
                query.Where(p => p.CreateBy == criteria.CreateById.Value);
            // Each date range end is optional and inclusive, so a range with only BeginValue set
            // keeps every order from that moment onward.
            if (criteria.CreateDate != null && criteria.CreateDate.BeginValue != null)
                query.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue.Value);
            if (criteria.CreateDate != null && criteria.CreateDate.EndValue != null)
                query.Where(p => p.CreateDate <= criteria.CreateDate.EndValue.Value);
            if (criteria.TransDate != null && criteria.TransDate.BeginValue != null)
                query.Where(p => p.TransDate >= criteria.TransDate.BeginValue.Value);
            if (criteria.TransDate != null && criteria.TransDate.EndValue != null)
                query.Where(p => p.TransDate <= criteria.TransDate.EndValue.Value);
            // 明细条件：物料、批次、ERP仓库
            if (criteria.Item != null)
                query.Exists<InventoryFrozenDetail>((f, d) => d.Where(p => p.InventoryFrozenId == f.Id && p.ItemId == criteria.Item.Id));
            // Lot codes match by substring, so the criterion "A1" also finds lines with lot
            // "XA12".
            if (!string.IsNullOrEmpty(criteria.LotCode))
                query.Exists<InventoryFrozenDetail>((f, d) => d.Where(p => p.InventoryFrozenId == f.Id && p.LotCode.Contains(criteria.LotCode)));
            // This is a nested Exists: the order needs a detail line whose storage location row
            // carries the chosen ERP warehouse id.
            if (criteria.ErpWarehouse != null)
                query.Exists<InventoryFrozenDetail>((f, d) => d.Where(p => p.InventoryFrozenId == f.Id)
                    .Exists<StorageLocation>((dd, l) => l.Where(x => x.Id == dd.StorageLocationId && x.ErpWarehouseId == criteria.ErpWarehouse.Id)));
            // Sorting is applied before paging, so each page is cut from the ordered result. View
            // properties are eager-loaded for display.
            query.OrderBy(criteria.OrderInfoList);
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 创建库存冻结单(创建库存冻结报告不用)
        /// </summary>
        public virtual string CreateInvFrozen(List<double> onhandIds, double reasonId, decimal qty, OrderType orderType)
        {
            string No = string.Empty;
            //获取预留库存
            EntityList<LotLpnOnhand> onhands = Service.Resolve<InvOnhandController>().GetLotLpnOnhand(onhandIds);
            // An empty lookup result stops here, before any order number is taken or any row is
            // written.
            if (onhands.Count == 0) throw new ValidationException("未找到库存数据，无法进行冻结操作!".L10N());
            // One failing row rejects the whole batch. For example, three rows with available
            // quantities 5, 0 and 2 fail a freeze because of the 0.
            if (orderType == OrderType.库存冻结 && onhands.Any(p => p.AvailableQty <= 0))
            {
                throw new ValidationException("库存可用数必须大于0才能进行冻结!".L10N());
            }
            if (orderType == OrderType.库存解冻 && onhands.Any(p => p.FreezingQty <= 0))
            {
                throw new ValidationException("库存冻结数必须大于0才能进行解冻!".L10N());
            }
            // Saving the order, posting the stock transactions and updating the LPNs all run
            // inside this one WMS scope. Complete is reached only if CreateInventoryFrozenData
            // returns without throwing.
            using (SingleTransactionScope trans = DbAccesserFactory.TransactionScope("WMS"))
            {
                No = CreateInventoryFrozenData(onhands, orderType, reasonId, qty);
                trans.Complete();
            }
            return No;
        }

        /// <summary>
        /// 创建库存冻结单数据
        /// </summary>
        private string CreateInventoryFrozenData(EntityList<LotLpnOnhand> onhands, OrderType orderType, double reasonId, decimal qty)
        {
            // The warehouse is taken from the first on-hand row, and every row goes into this
            // single order under that warehouse. FirstOrDefault cannot return null here because
            // the caller has already rejected an empty list.
            double warehouseId = onhands.FirstOrDefault().WarehouseId;
            InventoryFrozen invFrozen = new InventoryFrozen();
            // The order number is generated before the id. GetFrozenNo throws when no number rule
            // is configured, so a missing rule stops the call before anything is saved.
            invFrozen.No = GetFrozenNo();
            invFrozen.GenerateId();
            invFrozen.OrderType = orderType;
            var trans = Service.Resolve<InventoryFrozenController>().GetTransactions(invFrozen.OrderType);
            // A missing transaction setup for the order type is rejected before the order is
            // saved.
            if (trans == null) throw new ValidationException("库存冻结未维护单据小类!".L10N());
            invFrozen.TransactionId = trans.Id;
            invFrozen.Transaction = trans;
            invFrozen.ReasonId = reasonId;
            invFrozen.TransDate = DateTime.Now;
            invFrozen.WarehouseId = warehouseId;
            invFrozen.SourceType = SourceType.库存冻结;
            // The order is born finished and audited by the current user, so AuditFrozen will
            // later refuse it because of its Finish check.
            invFrozen.State = FrozenState.Finish;
            invFrozen.AuditById = AppRuntime.IdentityId;
            invFrozen.AuditDate = DateTime.Now;
            int lineNo = 1;
            onhands.ForEach(onhand =>
            {
                InventoryFrozenDetail dtl = new InventoryFrozenDetail();
                // The next line number is one more than the highest numeric LineNo, and a
                // non-numeric LineNo counts as 1. For example, existing lines "1" and "2" give
                // Max(2, 3) = 3, so the new line is "3".
                string lineNoOrder = invFrozen.Detail.Count == 0 ? "1" : invFrozen.Detail.Max(p => { if (int.TryParse(p.LineNo, out lineNo)) { return lineNo + 1; } return 1; }).ToString();
                dtl.LineNo = lineNoOrder;
                dtl.State = FrozenState.Finish;
                dtl.ItemId = onhand.ItemId;
                dtl.LotCode = onhand.LotCode;
                dtl.Lot = onhand.Lot;
                dtl.StorageLocation = onhand.StorageLocation;
                dtl.Lpn = onhand.Lpn;
                dtl.AvailableQty = onhand.AvailableQty;
                dtl.FreezingQty = onhand.FreezingQty;
                //冻结、解冻数量：如果是单条记录操作，那么冻结数取输入框的值；如果是多条记录操作，那么冻结数取可用量
                if (orderType == OrderType.库存冻结)
                {
                    // With a single row, the caller's qty is used as the operation quantity. With
                    // several rows, each row is frozen in full. For example, one row with qty 4
                    // gives 4, while three rows each use their own AvailableQty. qty itself is not
                    // compared with AvailableQty here.
                    dtl.OperationQty = onhands.Count == 1 ? qty : onhand.AvailableQty;
                }
                else if (orderType == OrderType.库存解冻)
                {
                    // Unfreezing follows the same rule but falls back to FreezingQty. For example,
                    // two rows with frozen quantities 3 and 7 release 3 and 7.
                    dtl.OperationQty = onhands.Count == 1 ? qty : onhand.FreezingQty;
                }               
                dtl.OnhandState = onhand.State;
                dtl.StorerCode = onhand.StorerCode;
                dtl.ProjectNo = onhand.ProjectNo;
                dtl.TaskNo = onhand.TaskNo;
                dtl.StorageAreaId = onhand.StorageAreaId;
                dtl.LotLpnOnhandId = onhand.Id;
                dtl.ItemExtProp = onhand.ItemExtProp;
                dtl.ItemExtPropName = onhand.ItemExtPropName;
                dtl.InventoryFrozenId = invFrozen.Id;
                invFrozen.Detail.Add(dtl);
            });
            // The order is saved before posting, so the ids and line numbers used as bill
            // references in the transactions refer to stored rows.
            RepositoryFactory.Save(invFrozen);
            //执行库存事务：冻结、解冻库存
            InvTransactionController InvTransCtl = Service.Resolve<InvTransactionController>();
            // The employee code is looked up once and reused for every line's posting.
            var employeeCode = Service.Resolve<Resources.Employees.EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
            // Each detail line is posted separately, as a one-entry list, so the transaction
            // controller sees one call per line.
            invFrozen.Detail.ForEach(item =>
            {
                List<InvCollectData> invCollectDatas = new List<InvCollectData>();
                invCollectDatas = Service.Resolve<InventoryFrozenController>().AddAllotInvCollectData(invFrozen, item, invCollectDatas, employeeCode);
                InvTransCtl.FrozenInvTransaction(invCollectDatas);
            });
            // The LPNs are updated only after all lines have posted, so an exception during
            // posting skips this step.
            UpdateInvFrozenLpn(invFrozen);
            return invFrozen.No;
        }

        /// <summary>
        /// 创建库存冻结明细信息
        /// </summary>
        private void CreateInvFrozenDeatail(InventoryFrozen invFrozen, EntityList<LotLpnOnhand> onhands)
        {
            // Same line-number and copy rules as CreateInventoryFrozenData, but the operation
            // quantity is always the full available quantity (freeze) or the full frozen quantity
            // (unfreeze).
            int lineNo = 1;
            // Only rows from the order's own warehouse are added, which lets the caller pass the
            // full mixed-warehouse list once for each order.
            onhands.Where(p => p.WarehouseId == invFrozen.WarehouseId).ForEach(onhand =>
            {
                InventoryFrozenDetail dtl = new InventoryFrozenDetail();
                string lineNoOrder = invFrozen.Detail.Count == 0 ? "1" : invFrozen.Detail.Max(p => { if (int.TryParse(p.LineNo, out lineNo)) { return lineNo + 1; } return 1; }).ToString();
                dtl.LineNo = lineNoOrder;
                dtl.State = FrozenState.Finish;
                dtl.ItemId = onhand.ItemId;
                dtl.LotCode = onhand.LotCode;
                dtl.Lot = onhand.Lot;
                dtl.StorageLocation = onhand.StorageLocation;
                dtl.Lpn = onhand.Lpn;
                dtl.AvailableQty = onhand.AvailableQty;
                dtl.FreezingQty = onhand.FreezingQty;
                // Only these two order types set OperationQty; any other type leaves it unset.
                if (invFrozen.OrderType == OrderType.库存冻结)
                {
                    dtl.OperationQty = onhand.AvailableQty;
                }
                else if (invFrozen.OrderType == OrderType.库存解冻)
                {
                    dtl.OperationQty = onhand.FreezingQty;
                }
                dtl.OnhandState = onhand.State;
                dtl.StorerCode = onhand.StorerCode;
                dtl.ProjectNo = onhand.ProjectNo;
                dtl.TaskNo = onhand.TaskNo;
                dtl.StorageAreaId = onhand.StorageAreaId;
                dtl.LotLpnOnhandId = onhand.Id;
                dtl.ItemExtProp = onhand.ItemExtProp;
                dtl.ItemExtPropName = onhand.ItemExtPropName;
                dtl.InventoryFrozenId = invFrozen.Id;
                invFrozen.Detail.Add(dtl);
            });
        }

        /// <summary>
        /// 根据预留库存数据创建库存冻结单数据
        /// </summary>
        public virtual void CreateInvFrozenData(EntityList<LotLpnOnhand> onhands, OrderType orderType)
        {           
            // Unlike CreateInvFrozen, there is no empty-list check. An empty list yields no
            // warehouse ids, so no order is created and no error is raised.
            if (orderType == OrderType.库存冻结 && onhands.Any(p => p.AvailableQty <= 0))
            {
                throw new ValidationException("库存可用数必须大于0才能进行冻结!".L10N());
            }
            if (orderType == OrderType.库存解冻 && onhands.Any(p => p.FreezingQty <= 0))
            {
                throw new ValidationException("库存冻结数必须大于0才能进行解冻!".L10N());
            }
            // The reason type starts at the freeze value and is switched only for unfreeze orders.
            // The first reason returned for that type is used.
            ReasonType reasonType = ReasonType.库存冻结;
            if (orderType == OrderType.库存冻结)
            {
                reasonType = ReasonType.库存冻结;
            }
            else if (orderType == OrderType.库存解冻)
            {
                reasonType = ReasonType.库存解冻;
            }
            Reason reason = Service.Resolve<ReasonController>().GetReasons(reasonType).FirstOrDefault();
            if (reason == null)
            {
                throw new ValidationException("未找到冻结、解冻的事务原因!".L10N());
            }
            // The reason and the transaction are resolved once, before the loop, so a missing
            // setup fails before any order is written. This method opens no transaction scope of
            // its own.
            var trans = Service.Resolve<InventoryFrozenController>().GetTransactions(orderType);
            if (trans == null)
            {
                throw new ValidationException("库存冻结未维护单据小类!".L10N());
            }
            //根据仓库新分组，创建冻结单
            var warehouseIds = onhands.Select(p => p.WarehouseId).Distinct().ToList();
            warehouseIds.ForEach(warehouseId =>
            {
                InventoryFrozen invFrozen = new InventoryFrozen();
                // Each warehouse's order takes its own number from the number rule.
                invFrozen.No = GetFrozenNo();
                invFrozen.GenerateId();
                invFrozen.OrderType = orderType;
                invFrozen.TransactionId = trans.Id;
                invFrozen.Transaction = trans;
                invFrozen.ReasonId = reason.Id;
                invFrozen.TransDate = DateTime.Now;
                invFrozen.WarehouseId = warehouseId;
                invFrozen.SourceType = SourceType.库存冻结;
                invFrozen.State = FrozenState.Finish;
                invFrozen.AuditById = AppRuntime.IdentityId;
                invFrozen.AuditDate = DateTime.Now;
                // Lines are filtered to this order's warehouse inside CreateInvFrozenDeatail, and
                // the order is saved before its lines are posted.
                CreateInvFrozenDeatail(invFrozen, onhands);
                RepositoryFactory.Save(invFrozen);
                //执行库存事务：冻结、解冻库存
                InvTransactionController InvTransCtl = Service.Resolve<InvTransactionController>();
                var employeeCode = Service.Resolve<Resources.Employees.EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
                invFrozen.Detail.ForEach(item =>
                {
                    List<InvCollectData> invCollectDatas = new List<InvCollectData>();
                    invCollectDatas = Service.Resolve<InventoryFrozenController>().AddAllotInvCollectData(invFrozen, item, invCollectDatas, employeeCode);
                    InvTransCtl.FrozenInvTransaction(invCollectDatas);
                });
                // LPNs are updated per order, after that order's lines have posted.
                UpdateInvFrozenLpn(invFrozen);
            });
        }

        /// <summary>
        /// Appends a raw EXISTS condition to sb that keeps orders having a non-phantom detail whose
        /// storage location belongs to an ERP warehouse with a matching name. Table and column
        /// names are read from entity metadata rather than written literally.
        /// </summary>
        private void SetQueryCriteriaSql(IEntityQueryer<InventoryFrozen> query, InventoryFrozenCriteria criteria, StringBuilder sb)
        {
            var invFrozenTable = RepositoryFactory.Find<InventoryFrozen>().EntityMeta;
            var detailInvFrozenTable = RepositoryFactory.Find<InventoryFrozenDetail>().EntityMeta;
            var storageLocationTable = RepositoryFactory.Find<StorageLocation>().EntityMeta;
            var erpWarehouseTable = RepositoryFactory.Find<ErpWarehouse>().EntityMeta;

            string detailTable = detailInvFrozenTable.TableMeta.TableName;
            // The alias belongs to the InventoryFrozen query, whatever the variable name says. It
            // is what correlates the subquery to the outer order row.
            string detailTableAlias = query.Alias;
            string storageLocationTableName = storageLocationTable.TableMeta.TableName;
            string erpWarehouseTableName = erpWarehouseTable.TableMeta.TableName;
            string invIdColumnName = invFrozenTable.Property(Domain.Entity.IdProperty).ColumnMeta.ColumnName;
            string invDtlInvColumnName = detailInvFrozenTable.Property(InventoryFrozenDetail.InventoryFrozenIdProperty).ColumnMeta.ColumnName;
            string invDtlSLColumnName = detailInvFrozenTable.Property(InventoryFrozenDetail.StorageLocationIdProperty).ColumnMeta.ColumnName;
            string hlIdColumnName = storageLocationTable.Property(Domain.Entity.IdProperty).ColumnMeta.ColumnName;
            string hlSlIdColumnName = storageLocationTable.Property(StorageLocation.ErpWarehouseIdProperty).ColumnMeta.ColumnName;
            string erpidColumnName = erpWarehouseTable.Property(Domain.Entity.IdProperty).ColumnMeta.ColumnName;
            string erpNameColumnName = erpWarehouseTable.Property(CYVIVO.Warehouses.ErpWarehouse.NameProperty).ColumnMeta.ColumnName;
            string detailIsPhantomCloumnName = detailInvFrozenTable.Property(PhantomEntityExtension.IS_PHANTOMProperty).ColumnMeta.ColumnName;
            //关联仓库表查询
            if (criteria.ErpWarehouseId > 0)
            {
                // The separator is added only when sb already holds conditions, so the fragment
                // can be first or appended to others.
                if (sb.Length > 0) { sb.Append(" AND "); }
                sb.Append(" (EXISTS (");
                // P1 is the detail table, P2 the storage location and P3 the ERP warehouse. The
                // name is wrapped in % for a contains match and its single quotes are doubled for
                // the SQL string literal. A null name becomes '%%', which matches every warehouse
                // name.
                string detailSql = string.Format(@"SELECT 1
                              FROM {0} P1
                             INNER JOIN {1} P2
                                ON P1.{2} = P2.{3}
                             INNER JOIN {4} P3
                                ON P3.{5} = P2.{6}
                             WHERE P3.{7} LIKE '{8}'
                                AND {9}.{10}=P1.{11}
                               AND P1.{12} = '0'",
                               detailTable, storageLocationTableName, invDtlSLColumnName, hlIdColumnName, erpWarehouseTableName, erpidColumnName, hlSlIdColumnName, erpNameColumnName, "%" + (criteria.ErpWarehouse.Name ?? string.Empty).Replace("'", "''") + "%", detailTableAlias, invIdColumnName, invDtlInvColumnName, detailIsPhantomCloumnName);      

                sb.Append(detailSql);
                // The two closing parentheses balance the " (EXISTS (" opened above.
                sb.Append(" ) )");                
            }
        }

        /// <summary>
        /// 根据库存冻结ID查询明细记录列表
        /// </summary>
        public virtual EntityList<InventoryFrozenDetail> GetInventoryFrozenDtls(double fronzenId)
        {
            // All lines of the order are returned, with no paging and with view properties loaded.
            var query = Query<InventoryFrozenDetail>().Where(p => p.InventoryFrozenId == fronzenId);
            return query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 根据库存冻结ID和行号查询明细记录
        /// </summary>
        public virtual InventoryFrozenDetail GetInventoryFrozenDetail(double fronzenId, string lineNo)
        {
            // Returns null when no line matches. LineNo is compared as a string, so "01" does not
            // find line "1".
            return Query<InventoryFrozenDetail>().Where(p => p.InventoryFrozenId == fronzenId && p.LineNo == lineNo).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取库存事务
        /// </summary>
        public virtual Transaction GetTransactions(OrderType orderType)
        {
            // Only the first transaction for the order type is used, and null comes back when none
            // exists. Both creating methods turn that null into a validation error.
            var result = Service.Resolve<CYVIVO.Inventory.Transactions.TransactionController>().GetTransactions(orderType).FirstOrDefault();
            return result;
        }

        /// <summary>
        /// 获取冻结单号
        /// </summary>
        public virtual string GetFrozenNo()
        {
            // The number rule is configured per InventoryFrozen type. A missing config or a
            // missing rule on it is reported as a validation error rather than returned as an
            // empty number.
            NoConfigValue config = ConfigService.GetConfig<NoConfigValue>(new NoConfig(), typeof(InventoryFrozen));
            if (config == null || config.BacodeRule == null)
            {
                throw new ValidationException("未找到冻结单号生成规则,请检查规则配置".L10N());
            }
            // Exactly one number is requested from the rule, and the first of the generated
            // segment is returned.
            var result = Service.Resolve<CYVIVO.Common.NumberRules.NumberRuleController>().GenerateSegment(config.BacodeRule.Id, 1, null).FirstOrDefault();
            return result;
        }

        /// <summary>
        /// 验证库存冻结单数据
        /// </summary>
        public virtual void ValidateFrozen(InventoryFrozen inventoryFrozen)
        {
            InvOnhandController invOnhandCtl = Service.Resolve<InvOnhandController>();
            var dtls = inventoryFrozen.Detail;
            dtls.ForEach(p =>
            {
                //验证LPN是否同时在不同的库位上
                if (!string.IsNullOrEmpty(p.Lpn) && p.Lpn != "*" && p.AvailableQty > 0)
                {
                    // If the on-hand record found for this LPN sits in a different storage
                    // location from the line, the whole order is rejected.
                    var lotLpnOnhand = invOnhandCtl.GetLotLpnOnhand(p.Lpn, true);
                    if (lotLpnOnhand != null)
                    {
                        if (lotLpnOnhand.StorageLocationId != p.StorageLocationId)
                        {
                            throw new ValidationException("[{0}]行的LPN不允许同时在不同的库位中存在".L10nFormat(p.LineNo));
                        }
                    }
                }
                // A freeze quantity must lie in the range greater than 0 up to AvailableQty. For
                // example, with 10 available, 12 or 0 fail and 10 passes. An unfreeze is checked
                // the same way against FreezingQty.
                if (inventoryFrozen.OrderType == OrderType.库存冻结 && (p.OperationQty == null || p.OperationQty <= 0 || p.OperationQty > p.AvailableQty))
                {
                    throw new ValidationException("[{0}]行的需冻结量不正确".L10nFormat(p.LineNo));
                }
                if (inventoryFrozen.OrderType == OrderType.库存解冻 && (p.OperationQty == null || p.OperationQty <= 0 || p.OperationQty > p.FreezingQty))
                {
                    throw new ValidationException("[{0}]行的需解冻量不正确".L10nFormat(p.LineNo));
                }
            });
            // LPN and location pairs are projected into throwaway LotLpnOnhand objects, only so
            // that LotLpnOnhandComparer can de-duplicate them.
            var uncheckDtls = from p in dtls.Where(p => p.Lpn.IsNotEmpty() && p.Lpn != "*")
                              let obj = new LotLpnOnhand { Lpn = p.Lpn, StorageLocationId = p.StorageLocationId }
                              select obj;
            // After de-duplication the pairs are counted per LPN. An LPN that still has more than
            // one entry fails, so several lines for one LPN pass only when the comparer merges
            // their entries.
            var groups = uncheckDtls.Distinct(new LotLpnOnhandComparer()).GroupBy(p => p.Lpn, (m, f) => new { Lpn = m, Count = f.Count() });
            groups.ForEach(p =>
            {
                if (p.Count > 1)
                {
                    throw new ValidationException("[{0}]目标库位多于一个".L10nFormat(p.Lpn));
                }
            });
        }

        /// <summary>
        /// 验证冻结序列号
        /// </summary>
        public virtual void ValidateFrozenSn(InventoryFrozen inventoryFrozen)
        {
            var sns = inventoryFrozen.InventoryFrozenSnList;
            // Serial validation needs at least one imported serial row; an order without any is
            // rejected outright.
            if (!sns.Any()) throw new ValidationException("请先导入序列号".L10N());

            var itemIds = sns.Select(f => f.ItemId).Distinct().ToList();
            //物料库存基础数据
            List<ItemStockBaseData> itemStocks = Service.Resolve<ItemExtController>().GetItemStockBaseDatas(itemIds);
            //获取序列号
            var receiptNos = sns.Select(a => a.SN).ToList();
            // Label records are fetched for every imported serial number at once, and each line
            // group below picks its own records out of this set.
            EntityList<PackingLabelSn> labenSns = Service.Resolve<PackingLabelSnService>().GetPackingLabelSns(receiptNos, new EagerLoadOptions().LoadWithViewProperty());
            if (inventoryFrozen.OrderType == OrderType.库存冻结)
            {
                // Only freeze orders check label state: at least one label must be found, and
                // every found label must be in state 分配. Unfreeze orders skip this state check.
                if (labenSns.Any(f => f.SNState != SNState.分配) || !labenSns.Any()) throw new ValidationException("序列号状态不是分配".L10N());
            }

            // Serial rows are checked per detail line. The item stock settings come from the
            // group's first row, on the basis that a detail line carries one item.
            sns.GroupBy(f => f.InventoryFrozenDetailId).ForEach(p =>
            {
                var stock = itemStocks.FirstOrDefault(a => a.ItemId == p.FirstOrDefault().ItemId);
                var orderQty = p.Sum(a => a.Qty);
                var dtl = inventoryFrozen.Detail.FirstOrDefault(a => a.Id == p.Key);
                // Serial quantities may not exceed the line's operation quantity, and a null
                // operation quantity counts as 0. For example, six serials of qty 1 against
                // OperationQty 5 give 6 > 5 and fail.
                if (orderQty > dtl.OperationQty.GetValueOrDefault()) throw new ValidationException("行号{0}的序列号数量大于明细需要操作数".L10nFormat(p.First().LineNo));
                var orderSns = labenSns.Where(f => p.Select(a => a.SN).Contains(f.Sn));

                if (orderSns.Any(f => f.ItemId != dtl.ItemId || f.ItemExtPropName != dtl.ItemExtPropName))
                {
                    throw new ValidationException("行号{0}的序列号物料、扩展属性跟明细不一致".L10nFormat(p.First().LineNo));
                }
                // The warehouse must always match, but the storage location is compared only when
                // the item's SerialModel is 非关联序列号.
                if (orderSns.Any(f => (f.WarehouseId != inventoryFrozen.WarehouseId) || (stock.SerialModel == SerialModel.非关联序列号 && f.StorageLocationId != dtl.StorageLocationId)))
                {
                    throw new ValidationException("行号{0}的序列号仓库、库位跟明细不一致".L10nFormat(p.First().LineNo));
                }
                // The lot code is always compared, while the LPN is compared only for the 非关联序列号
                // serial model.
                if (orderSns.Any(f => (f.Lot != dtl.Lot.Code || (stock.SerialModel == SerialModel.非关联序列号 && f.Lpn != dtl.Lpn))))
                {
                    throw new ValidationException("行号{0}的序列号批次、LPN跟明细不一致".L10nFormat(p.First().LineNo));
                }
                // Storer, project, task and on-hand state must all equal the line's values, so any
                // single mismatch rejects the line.
                if (orderSns.Any(f => (f.StorerCode != dtl.StorerCode || f.ProjectNo != dtl.ProjectNo || f.TaskNo != dtl.TaskNo) || f.OnhandState != dtl.OnhandState))
                {
                    throw new ValidationException("行号{0}的序列号库存状态、项目号、任务号、货主跟明细不一致".L10nFormat(p.First().LineNo));
                }
            });
        }

        /// <summary>
        /// 审核库存冻结
        /// </summary>
        public virtual void AuditFrozen(double inventoryFrozenId)
        {
            InvTransactionController InvTransCtl = Service.Resolve<InvTransactionController>();
            InventoryFrozen inventoryFrozen = RepositoryFactory.GetById<InventoryFrozen>(inventoryFrozenId);
            // Finished orders are refused, which keeps an order from being posted twice. This
            // includes every order made by the creating methods, since those are saved as Finish.
            if (inventoryFrozen.State == FrozenState.Finish)
            {
                throw new ValidationException("单据状态已经完工,不能进行审核操作!".L10N());
            }
            //验证单据        
            ValidateFrozen(inventoryFrozen);
            // Validation runs before the scope opens, so a rejected order leaves no trace. The
            // serial-number config is read once and reused after saving.
            var isSn = GetIsFrozenSn();
            if(isSn)
            {
                ValidateFrozenSn(inventoryFrozen);
            }
            //获取操作人工号
            var employeeCode = Service.Resolve<Resources.Employees.EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
            // The postings, the state changes, the save, the serial label updates and the LPN
            // update share one WMS scope. Complete is called only after all of them have run
            // without throwing.
            using (SingleTransactionScope tranScope = DbAccesserFactory.TransactionScope("WMS"))
            {
                // Each line is posted on its own and then marked Finish. The header is marked
                // afterwards, once every line has gone through.
                foreach (var dtl in inventoryFrozen.Detail)
                {
                    //执行库存事务：冻结、解冻库存
                    List<InvCollectData> invCollectDatas = new List<InvCollectData>();
                    invCollectDatas = AddAllotInvCollectData(inventoryFrozen, dtl, invCollectDatas, employeeCode);
                    InvTransCtl.FrozenInvTransaction(invCollectDatas);
                    dtl.State = FrozenState.Finish;
                }
                inventoryFrozen.State = FrozenState.Finish;
                inventoryFrozen.AuditById = AppRuntime.IdentityId;
                inventoryFrozen.AuditDate = DateTime.Now;
                //保存数据
                RepositoryFactory.Save(inventoryFrozen);
                // Serial labels change state only when the serial config is on, using the same
                // flag that decided whether the serials were validated.
                if(isSn)
                {
                    var snList = inventoryFrozen.InventoryFrozenSnList.Select(f => f.SN).ToList();
                    SetSnState(inventoryFrozen.OrderType, snList);
                }
                UpdateInvFrozenLpn(inventoryFrozen);
                tranScope.Complete();
            }
            // The order is captured in a local so the background action can use it after this
            // method has returned.
            var frozen = inventoryFrozen;
            //异步上传ERP
            AsyncHelper.InvokeSafe(() =>
            {
                // The ERP upload runs in the background after the scope has been completed, and
                // only when ERP upload is switched on.
                if (Service.Resolve<IErpUpload>().GetErpIsUpLoad())
                {
                    Service.Resolve<InventoryFrozenUploadController>().InventoryFrozenUploadErpToInf(frozen,0);
                };
            }, null);

        }

        /// <summary>
        /// 设置序列号状态
        /// </summary>
        public virtual void SetSnState(OrderType orderType, List<string> sns)
        {
            // Freeze moves the labels to 冻结 and unfreeze moves them back to 在库, each with a
            // matching log entry. Any other order type changes nothing.
            if (orderType == OrderType.库存冻结)
            {
                Service.Resolve<PackingLabelSnService>().UpdatePackingLabelSnState(sns, SNState.冻结);
                Service.Resolve<PackingLabelLogService>().InsertPackingLabelLogs(sns, OperateType.库存冻结, null);
            }
            else if (orderType == OrderType.库存解冻)
            {
                Service.Resolve<PackingLabelSnService>().UpdatePackingLabelSnState(sns, SNState.在库);
                Service.Resolve<PackingLabelLogService>().InsertPackingLabelLogs(sns, OperateType.库存解冻, null);
            }
        }

        /// <summary>
        /// 构建库存事务数据
        /// </summary>
        public virtual List<InvCollectData> AddAllotInvCollectData(InventoryFrozen inventoryFrozen, InventoryFrozenDetail invdtl, List<InvCollectData> datas, string empCode)
        {
            // The source and target LPN, location and on-hand state are identical, so the posting
            // moves no stock. The quantity sign is what separates the two types: an OperationQty
            // of 4 posts 4 for a freeze and -4 otherwise. OperationQty.Value throws if the
            // quantity is null.
            InvCollectData invcollectData = new InvCollectData(); ;
            StockTrans stockTrans = new StockTrans()
            {
                FromLpn = invdtl.Lpn,
                FromLocationId = invdtl.StorageLocationId,
                FromOnhandState = invdtl.OnhandState,
                ToLpn = invdtl.Lpn,
                ToLocationId = invdtl.StorageLocationId,
                ToOnhandState = invdtl.OnhandState,
                Qty = inventoryFrozen.OrderType == OrderType.库存冻结 ? invdtl.OperationQty.Value : (invdtl.OperationQty.Value * -1)
            };

            BaseTransactionData baseTransactionData = new BaseTransactionData()
            {
                StorerCode = invdtl.StorerCode,
                BillNo = inventoryFrozen.No,
                BillId = inventoryFrozen.Id,
                BillDetailNo = invdtl.LineNo,
                BillDetailId = invdtl.Id,
                ProjectNo = invdtl.ProjectNo,
                TaskNo = invdtl.TaskNo,
                OrderType = inventoryFrozen.OrderType,
                TransactionId = inventoryFrozen.TransactionId,
                TransactionType = inventoryFrozen.OrderType == OrderType.库存冻结 ? TransactionType.INV1015 : TransactionType.INV1016,
                EmployeeNo = empCode,
                TaskLevel = TaskLevel.垛级模型
            };
            invcollectData.baseTransactionData = baseTransactionData;
            invcollectData.item = invdtl.Item;
            invcollectData.lot = invdtl.Lot;
            invcollectData.stockTrans = stockTrans;
            // The state check is turned off for this entry, and the entry is appended to the
            // caller's list. The same list instance is returned, which lets callers chain further
            // entries.
            invcollectData.isValidateState = false;
            invcollectData.ItemExtProp = invdtl.ItemExtProp;
            invcollectData.ItemExtPropName = invdtl.ItemExtPropName;
            datas.Add(invcollectData);
            return datas;
        }

        /// <summary>
        /// 根据库存冻结(解冻)ID集合，返回冻结(解冻)记录列表
        /// </summary>
        public virtual EntityList<InventoryFrozen> GetFrozenList(List<double> frozenIdList, EagerLoadOptions elo = null)
        {
            // View properties are always added, whether the caller passed load options or not. A
            // passed options object is changed in place.
            if (elo == null)
            {
                elo = new EagerLoadOptions();
                elo.LoadWithViewProperty();
            }
            else
            {
                elo.LoadWithViewProperty();
            }
            var query = Query<InventoryFrozen>().Where(p => frozenIdList.Contains(p.Id));
            return query.ToList(null, elo);
        }

        /// <summary>
        /// 获取库存冻结(解冻)单状态
        /// </summary>
        public virtual FrozenState GetState(double soId)
        {
            // Only the State column is selected, so the full order is not loaded just to read its
            // state.
            var query = Query<InventoryFrozen>().Where(p => p.Id == soId);
            query.Select(p => p.State);
            return query.FirstOrDefault<FrozenState>();
        }

        /// <summary>
        /// 更新托盘类型的LPN状态为“冻结”
        /// </summary>
        public virtual void UpdateInvFrozenLpn(InventoryFrozen inventoryFrozen)
        {
            // A null order is ignored. The LPN list keeps only distinct, non-empty values, and "*"
            // is not filtered out here.
            if (inventoryFrozen == null) return;
            PileController pileController = Service.Resolve<PileController>();
            List<string> palletLpnList = inventoryFrozen.Detail.Where(p => p.Lpn.IsNotEmpty()).Select(p => p.Lpn).Distinct().ToList();

            // BusinessType.库存冻结 is passed for both freeze and unfreeze orders, together with the
            // order number.
            pileController.UpdatePiles(palletLpnList, inventoryFrozen.No, BusinessType.库存冻结);
        }

        /// <summary>
        /// 获取是否启用序列号
        /// </summary>
        public virtual bool GetIsFrozenSn()
        {
            // When no config is found, this returns false, meaning serial-number handling is off.
            FrozenSnConfigValue frozenSnConfigValue = ConfigService.GetConfig<FrozenSnConfigValue>(new FrozenSnConfig(), typeof(InventoryFrozen));
            return frozenSnConfigValue != null && frozenSnConfigValue.FrozenSn;
        }

        /// <summary>
        /// 获取库存冻结(序列号)
        /// </summary>
        public virtual EntityList<InventoryFrozenSn> GetInventoryFrozenSns(double frozenId)
        {
            // Serial rows are read without eager loading, and the callers use only the SN values.
            var query = Query<InventoryFrozenSn>().Where(p => p.InventoryFrozenId == frozenId);
            return query.ToList();
        }

        /// <summary>
        /// 获取库存冻结(序列号)
        /// </summary>
        public virtual EntityList<InventoryFrozenSn> GetInventoryFrozenSnsByDtl(double dtlId)
        {
            var query = Query<InventoryFrozenSn>().Where(p => p.InventoryFrozenDetailId == dtlId);
            return query.ToList();
        }

        /// <summary>
        /// 删除库存冻结(序列号)
        /// </summary>
        public virtual void DeleteFrozenSn(InventoryFrozen frozen, List<double> froSnIds, List<string> froNos)
        {
            if (frozen == null) return;
            using (SingleTransactionScope trans = DbAccesserFactory.TransactionScope("WMS"))
            {
                // The ids are deleted in chunks sized by the 1000 argument, all within the one
                // scope. The labels in froNos are then moved back: to 在库 for a freeze order and to
                // 冻结 otherwise.
                froSnIds.SplitDataExecute(p =>
                {
                    DB.Delete<InventoryFrozenSn>().Where(a => p.Contains(a.Id)).Execute();
                }, 1000);
                if (frozen.OrderType == OrderType.库存冻结)
                {
                    Service.Resolve<PackingLabelSnService>().UpdatePackingLabelSnState(froNos, SNState.在库);
                }
                else
                {
                    Service.Resolve<PackingLabelSnService>().UpdatePackingLabelSnState(froNos, SNState.冻结);
                }
                trans.Complete();
            }

        }

        /// <summary>
        /// 删除单据全部序列号
        /// </summary>
        public virtual void DeleteBillDeleteSn(InventoryFrozen frozen)
        {
            if (frozen == null) return;
            // Serial numbers are read before the rows are deleted, because the label update below
            // still needs them. With no rows, nothing is opened or changed.
            var sns = GetInventoryFrozenSns(frozen.Id).Select(f => f.SN).ToList();
            if (sns.Count == 0) return;
            using (SingleTransactionScope trans = DbAccesserFactory.TransactionScope("WMS"))
            {
                // Deletes by order id rather than by row id, then reverts the labels that were
                // read just before.
                DB.Delete<InventoryFrozenSn>().Where(a => a.InventoryFrozenId == frozen.Id).Execute();
                if (frozen.OrderType == OrderType.库存冻结)
                {
                    Service.Resolve<PackingLabelSnService>().UpdatePackingLabelSnState(sns, SNState.在库);
                }
                else
                {
                    Service.Resolve<PackingLabelSnService>().UpdatePackingLabelSnState(sns, SNState.冻结);
                }
                trans.Complete();
            }
        }

        /// <summary>
        /// 删除明细全部序列号
        /// </summary>
        public virtual void DeleteDtlDeleteSn(InventoryFrozenDetail dtl)
        {
            if (dtl == null) return;
            // Same pattern as DeleteBillDeleteSn, but limited to one detail line. The order type
            // is read through the line's InventoryFrozen reference.
            var sns = GetInventoryFrozenSnsByDtl(dtl.Id).Select(f => f.SN).ToList();
            if (sns.Count == 0) return;
            using (SingleTransactionScope trans = DbAccesserFactory.TransactionScope("WMS"))
            {
                DB.Delete<InventoryFrozenSn>().Where(a => a.InventoryFrozenDetailId == dtl.Id).Execute();
                if (dtl.InventoryFrozen.OrderType == OrderType.库存冻结)
                {
                    Service.Resolve<PackingLabelSnService>().UpdatePackingLabelSnState(sns, SNState.在库);
                }
                else
                {
                    Service.Resolve<PackingLabelSnService>().UpdatePackingLabelSnState(sns, SNState.冻结);
                }
                trans.Complete();
            }
        }

        /// <summary>
        /// 查询是否有SN的明细
        /// </summary>
        public virtual bool CheckHasSn(List<double> dtlIds)
        {
            // True as soon as any serial row points at any of the given detail ids.
            return Query<InventoryFrozenSn>().Where(p => dtlIds.Contains(p.InventoryFrozenDetailId)).Count() > 0;
        }
    }
}
