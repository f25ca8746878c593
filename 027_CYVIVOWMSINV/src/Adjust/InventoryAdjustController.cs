/*
 * Runs inventory adjustment bills through their life cycle: numbering, loading, audit, execution,
 * closing and serial-number upkeep. Audit checks stock, locks the quantity of each negative line,
 * locks automated-storage locations and updates pallets. Execute posts the real stock
 * transactions, rewrites serial numbers and labels, then unlocks those locations. Close releases
 * the audit locks instead. Each state change re-reads the header, checks its state and then saves
 * inside a "WMS" transaction scope, so audit (directly or through the workflow) must come before
 * execute or close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using System.Data;
using System.Text;
using CYVIVO.Core.Common;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.Warehouses;
using CYVIVO.Resources.Employees;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Piles;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Commom;
using CYVIVO.Data.Transaction;
using CYVIVO.Data;
using CYVIVO.WMS.INV.Adjust.Configs;
using CYVIVO.Common.Configs;
using CYVIVO.Services;
using CYVIVO.Common.NumberRules;
using CYVIVO.EventMessages.WorkFlows.WMS;
using CYVIVO.WMS.INV.Adjust.ImportHandles;
using CYVIVO.Inventory;
using CYVIVO.Items;
using StringExtension = System.StringExtension;
using CommonConfigs = CYVIVO.Common.Configs.CommonConfigs;

namespace CYVIVO.WMS.INV.Adjust
{
    /// <summary>
    ///
    /// 库存调整单控制器
    /// </summary>
    public class InventoryAdjustController : DomainController
    {
        /// <summary>
        /// 分页拼接过滤条件
        /// </summary>
        /// <param name="query"></param>
        /// <param name="criteria"></param>
        private void SetQueryCriteriaSql(IEntityQueryer<InventoryAdjust> query, InventoryAdjustCriteria criteria, StringBuilder sb)
        {
            // Table and column names come from entity metadata rather than literals, so the raw
            // SQL below follows any mapping changes.
            var inventoryAdjustMeta = RepositoryFactory.Find<InventoryAdjust>().EntityMeta;
            var detailMeta = RepositoryFactory.Find<InventoryAdjustDetail>().EntityMeta;
            string detailTable = detailMeta.TableMeta.TableName;
            string queryBillTable = query.Alias;
            string queryPk = inventoryAdjustMeta.Property(Entity.IdProperty).ColumnMeta.ColumnName;
            string inventoryAdjustIdProperty = detailMeta.Property(InventoryAdjustDetail.InventoryAdjustIdProperty).ColumnMeta.ColumnName;
            string isPhantomProperty = detailMeta.Property(PhantomEntityExtension.IS_PHANTOMProperty).ColumnMeta.ColumnName;
            // 物料管理员
            var itemMeta = RepositoryFactory.Find<Item>().EntityMeta;
            var employeeMeta = RepositoryFactory.Find<Employee>().EntityMeta;
            string itemTable = itemMeta.TableMeta.TableName;
            string itemPk = itemMeta.Property(Entity.IdProperty).ColumnMeta.ColumnName;
            string detailItemIdProperty = detailMeta.Property(InventoryAdjustDetail.ItemIdProperty).ColumnMeta.ColumnName;
            string itemManagerIdProperty = itemMeta.Property(Item.ItemManagerIdProperty).ColumnMeta.ColumnName;
            string employeeTable = employeeMeta.TableMeta.TableName;
            string employeePk = employeeMeta.Property(Entity.IdProperty).ColumnMeta.ColumnName;
            string employeeNameProperty = employeeMeta.Property(Employee.NameProperty).ColumnMeta.ColumnName;

            // Appends nothing when no manager name is given, so the caller's criteria stay as they
            // are.
            if (StringExtension.IsNotEmpty(criteria.ItemManagerName))
            {
                // An " AND " is added only when earlier criteria exist, so the fragment can also
                // be the first condition.
                if (sb.Length > 0)
                {
                    sb.Append(" AND ");
                }
                sb.Append(" EXISTS (");
                // The subquery links the bill's detail lines to the item's manager employee and
                // correlates on the outer query alias. It keeps only rows whose phantom flag
                // column is '0'. Single quotes in the name are doubled before it is wrapped in %
                // wildcards, so O'Neil becomes LIKE '%O''Neil%'.
                var strExistsSql = string.Format(@"SELECT 1
                              FROM {0} P1
                             INNER JOIN {1} P2
                                ON P1.{2} = P2.{3}
                             INNER JOIN {4} P3
                                ON P3.{5} = P2.{6}
                             WHERE P3.{7} LIKE '{8}'
                               AND {9}.{10} = P1.{11}
                               AND P1.{12} = '0'",
                   detailTable, itemTable, detailItemIdProperty, itemPk,
                   employeeTable, employeePk, itemManagerIdProperty,
                   employeeNameProperty, "%" + criteria.ItemManagerName.Replace("'", "''") + "%",
                   queryBillTable, queryPk, inventoryAdjustIdProperty, isPhantomProperty);
                sb.Append(strExistsSql);
                sb.Append(" ) ");
            }
        }

        /// <summary>
        /// 取得库存调整的单号(单号规则获取)
        /// </summary>
        /// <returns></returns>
        public virtual string GetInventoryAdjustNo()
        {
            // Both number methods read the same numbering config registered for InventoryAdjust
            // and throw a ValidationException when it or its barcode rule is missing.
            var numberRuleController = AppRuntime.Service.Resolve<NumberRuleController>();
            var noConfigValue = ConfigService.GetConfig<CommonConfigs.NoConfigValue>(new CommonConfigs.NoConfig(), typeof(InventoryAdjust));
            if (noConfigValue == null || noConfigValue.BacodeRule == null)
            {
                throw new ValidationException(StringExtension.L10N("未找到库存调整单号生成规则,请检查规则配置"));
            }
            // Asks for a segment of exactly one number and returns the first one, or null if the
            // rule produced none.
            return numberRuleController.GenerateSegment(noConfigValue.BacodeRule.Id, 1).FirstOrDefault();
        }

        /// <summary>
        /// 取得库存调整的单号(单号规则获取)
        /// </summary>
        /// <returns></returns>
        public virtual List<string> GetInventoryAdjustNos(int qty)
        {
            var numberRuleController = AppRuntime.Service.Resolve<NumberRuleController>();
            var noConfigValue = ConfigService.GetConfig<CommonConfigs.NoConfigValue>(new CommonConfigs.NoConfig(), typeof(InventoryAdjust));
            if (noConfigValue == null || noConfigValue.BacodeRule == null)
            {
                throw new ValidationException(StringExtension.L10N("未找到库存调整单号生成规则,请检查规则配置"));
            }
            // Returns qty numbers from one GenerateSegment call, in the order the rule controller
            // yields them.
            return numberRuleController.GenerateSegment(noConfigValue.BacodeRule.Id, qty).ToList();
        }

        /// <summary>
        ///根据id获取库存调整单头数据
        /// </summary>
        /// <param name="invAdjustId">库存调整单头Id</param>
        /// <returns></returns>
        public virtual InventoryAdjust GetInvAdjustData(double invAdjustId)
        {
            // Loads the header with its view properties. Audit, execute and close call this to
            // re-read the stored state instead of trusting the caller's instance.
            return Query<InventoryAdjust>().Where(p => p.Id == invAdjustId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        ///根据单号获取库存调整单头数据
        /// </summary>
        /// <param name="billNo">库存调整单号</param>
        /// <returns></returns>
        public virtual InventoryAdjust GetInvAdjustData(string billNo)
        {
            // Unlike GetInventoryAdjustByNo, this lookup does not eager-load view properties.
            return Query<InventoryAdjust>().Where(p => p.No == billNo).FirstOrDefault();
        }

        /// <summary>
        ///根据选中的ID获取库存调整单头数据集合
        /// </summary>
        /// <param name="idList">单头ID集合</param>
        /// <returns></returns>
        public virtual EntityList<InventoryAdjust> GetInvAdjustList(List<double> idList)
        {
            EntityList<InventoryAdjust> resList = new EntityList<InventoryAdjust>();
            // Splits the ids into batches of 1000 per query. For example, 2500 ids run three
            // queries (0–999, 1000–1999, 2000–2499), and an empty list runs none and returns an
            // empty list.
            for (int i = 0; i < Math.Ceiling(idList.Count / 1000.0); i++)
            {
                var query = Query<InventoryAdjust>().Where(p => idList.Skip(i * 1000).Take(1000).Contains(p.Id));
                resList.AddRange(query.ToList(null, new EagerLoadOptions().LoadWithViewProperty()));
            }
            return resList;
        }

        /// <summary>
        /// 调整前判断是否存单据工作流并执行
        /// </summary>
        /// <param name="idList"></param>
        public virtual void AuditInvAdjusts(List<double> idList)
        {
            var invAdjusts = GetInvAdjustList(idList);
            // The config flag is read through a controller resolved from the service container,
            // not through this instance.
            var isWorkFlow = AppRuntime.Service.Resolve<InventoryAdjustController>().GetInventoryAdjustConfigValue();
            if (isWorkFlow)
            {
                // With workflow on, one workflow run starts per warehouse, using that group's ids
                // and the first bill's warehouse code. The bills are then only marked Auditing;
                // the real audit with stock locks is not done here.
                invAdjusts.GroupBy(p => p.WarehouseId).ForEach(p =>
                {
                    AppRuntime.Service.Resolve<IInvAdjustWorkFlow>().InvAdjustWorkFlowExecute(p.Select(a => a.Id).ToList(), p.First().WarehouseCode);
                });

                invAdjusts.ForEach(a => a.AdjustState = AdjustState.Auditing);
                RepositoryFactory.Save(invAdjusts);
            }
            else
            {
                // Without workflow, each bill is audited right away, each in its own transaction
                // scope inside AuditInvAdjustData.
                invAdjusts.ForEach(invAdjust =>
                {
                    //检查明细的数量库存量是否满足
                    this.AuditInvAdjustData(invAdjust);
                });
            }
        }

        /// <summary>
        /// 审核库存调整单
        /// </summary>
        /// <param name="invAdjust"></param>
        public virtual void AuditInvAdjustData(InventoryAdjust invAdjust)
        {
            var InvTransCtl = AppRuntime.Service.Resolve<InvTransactionController>();
            var warehouseCtl = AppRuntime.Service.Resolve<WarehouseController>();
            PileController pileCtl = AppRuntime.Service.Resolve<PileController>();
            // Only lines still in Create or Auditing are re-read from the database, so lines
            // already audited, finished or closed are left out.
            List<double> idList = invAdjust.InventoryAdjustDetailList.Where(p => p.AdjustState == AdjustState.Create || p.AdjustState == AdjustState.Auditing).Select(p => p.Id).ToList();
            var invAdjustDtlList = this.GetInvAdjustDetailDatas(idList);

            // Validation runs before the scope opens, against the lines' stored values. At that
            // point blank LPN, storer, project and task values have not yet been turned into "*".
            ValidateAdjustData(invAdjust, invAdjustDtlList);

            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope("WMS"))
            {
                List<double> lockLocIds = new List<double>();
                // The employee code is looked up once and stamped on every lock transaction built
                // for this bill.
                var employeeCode = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
                invAdjustDtlList.ForEach(invAdjustDtl =>
                {
                    //1.1 审核时判断批次/LPN/货主/序列号(是否更新为*号)
                    if (StringExtension.IsNullOrEmpty(invAdjustDtl.Lpn))
                    {
                        // A blank dimension is saved as "*" so that later stock lookups and
                        // transactions for the line use the same wildcard key as the audit.
                        invAdjustDtl.Lpn = "*";
                    }
                    if (StringExtension.IsNullOrEmpty(invAdjustDtl.StorerCode))
                    {
                        invAdjustDtl.StorerCode = "*";
                    }
                    if (StringExtension.IsNullOrEmpty(invAdjustDtl.ProjectNo))
                    {
                        invAdjustDtl.ProjectNo = "*";
                    }
                    if (StringExtension.IsNullOrEmpty(invAdjustDtl.TaskNo))
                    {
                        invAdjustDtl.TaskNo = "*";
                    }

                    //2更新单据状态为审核(保存明细/单头数据)
                    #region
                    invAdjustDtl.AdjustState = AdjustState.Audit;
                    // Each line is saved one at a time inside the scope, before its lock
                    // transaction is posted.
                    RepositoryFactory.Save(invAdjustDtl);
                    #endregion

                    //3调减动态数据(锁库存)
                    if (invAdjustDtl.AdjustQty.HasValue && invAdjustDtl.AdjustQty.Value < 0)
                    {
                        var datas = new List<InvCollectData>();
                        AddAllotInvCollectData(invAdjust, invAdjustDtl, datas, 0, employeeCode);
                        InvTransCtl.AllotInvTransaction(datas);
                    }

                    //4.1 保存报损的仓位
                    if (invAdjustDtl.IsAutomatedStorage && invAdjustDtl.LibraryType == LibraryType.AutoLib && !lockLocIds.Contains(invAdjustDtl.StorageLocationId))
                    {
                        lockLocIds.Add(invAdjustDtl.StorageLocationId);
                    }
                });
                //5 修改表头状态
                invAdjust.AdjustState = AdjustState.Audit;
                // The header records the current identity as auditor and the local server time as
                // audit date.
                invAdjust.AuditById = AppRuntime.IdentityId;
                invAdjust.AuditDate = DateTime.Now;
                RepositoryFactory.Save(invAdjust);

                //6 锁仓位
                if (lockLocIds.Any())
                {
                    // Locks all collected automated locations in one batch call after every line
                    // is saved.
                    warehouseCtl.BatchUpdateLocationLock(lockLocIds, true, true);
                }

                //7.1 锁定托盘的LPN
                var lpns = invAdjustDtlList.Where(p => StringExtension.IsNotEmpty(p.Lpn) && p.Lpn != "*").Select(p => p.Lpn).Distinct().ToList();
                if (lpns.Any())
                {
                    pileCtl.UpdatePiles(lpns, invAdjust.No, BusinessType.DiffAdjust);
                }

                // Completing the scope is the last step, reached only after every save and
                // inventory call above has returned without an exception.
                scope.Complete();
            }
        }

        /// <summary>
        /// Checks the bill before audit: header state, line state, available stock for outgoing
        /// lines, location locks and pallet consistency, in that order. The first failure throws.
        /// </summary>
        private void ValidateAdjustData(InventoryAdjust invAdjust, EntityList<InventoryAdjustDetail> invAdjustDtlList)
        {
            //1单头行状态不是创建状态或者审核中状态 则报异常
            var invAdjustData = GetInvAdjustData(invAdjust.Id);
            // A header that can no longer be found skips this state check rather than failing it.
            if (invAdjustData != null && invAdjustData.AdjustState != AdjustState.Create && invAdjustData.AdjustState != AdjustState.Auditing)
            {
                throw new ValidationException(StringExtension.L10nFormat("单号[{0}]的单据状态[{1}]不是创建状态,不能进行审核操作!", invAdjustData.No, invAdjustData.AdjustState.ToLabel()));
            }

            //2明细行状态不是创建状态 则报异常
            if (invAdjustDtlList.Where(p => p.AdjustState != AdjustState.Create && invAdjustData.AdjustState != AdjustState.Auditing).ToList().Count > 0)
            {
                throw new ValidationException(StringExtension.L10N("明细行的行状态不是创建状态,无法进行审核操作!"));
            }

            //3 审核时候校验数量和库存量
            invAdjustDtlList.Where(p => p.AdjustQty < 0).ForEach(p =>
            {
                var onhandParam = new InvOptionalParam()
                {
                    Lpn = p.Lpn,
                    StorerCode = p.StorerCode,
                    ProjectNo = p.ProjectNo,
                    TaskNo = p.TaskNo,
                    State = p.OnhandState,
                    ItemExtProp = p.ItemExtProp
                };

                // The on-hand lookup matches location, item, lot code and the line's LPN, storer,
                // project, task, state and extended property exactly as stored.
                var invOnhand = AppRuntime.Service.Resolve<InvOnhandController>().GetLotLpnOnhand(p.StorageLocationId, p.ItemId, p.Lot.Code, onhandParam);
                if (invOnhand == null)
                {
                    throw new ValidationException(StringExtension.L10nFormat("明细行号[{0}]物料[{1}]、批次[{2}]找不到库存!", p.LineNo, p.Item.Code, p.Lot.Code));
                }

                // The absolute adjustment must fit within the available quantity. For example,
                // AdjustQty -5 against AvailableQty 3 throws, while -3 against 3 passes.
                if ((invAdjust.AdjustState == AdjustState.Create || invAdjust.AdjustState == AdjustState.Auditing) && p.AdjustQty < 0 && Math.Abs((decimal)p.AdjustQty) > invOnhand.AvailableQty)
                {
                    throw new ValidationException(StringExtension.L10nFormat("明细行号[{0}]物料[{1}]的调整数[{2}]不能大于库存可用数[{3}]",
                        p.LineNo, p.Item.Code, Math.Abs((decimal)p.AdjustQty), invOnhand.AvailableQty));
                }
            });

            //4检查仓位是否锁定
            var locIds = invAdjustDtlList.Select(p => p.StorageLocationId).Distinct().ToList();
            // Every distinct location on the bill goes through the warehouse controller's lock
            // check, incoming lines included.
            AppRuntime.Service.Resolve<WarehouseController>().ValidLocationIsLock(locIds);

            //5检查托盘有不同LPN能用的物料
            var lpns = invAdjustDtlList.Where(p => StringExtension.IsNotEmpty(p.Lpn) && p.Lpn != "*").Select(p => p.Lpn).Distinct().ToList();
            // Gathers the real LPNs the same way as the audit, so pallet checks cover exactly the
            // pallets the audit will update.
            AppRuntime.Service.Resolve<PileController>().ValidateBatchPileData(lpns);
        }

        /// <summary>
        /// 执行库存调整动作
        /// </summary>
        /// <param name="idList"></param>
        public virtual void ExecuteInvAdjusts(List<double> idList)
        {
            // Bills are executed one after another, each through its own scope. An exception stops
            // the loop at that bill.
            var invAdjusts = this.GetInvAdjustList(idList);
            invAdjusts.ForEach(invAdjust =>
            {
                this.ExecuteInvAdjustData(invAdjust);
            });
        }

        public virtual void ValitationSnOnhand(InventoryAdjustDetail dtl, List<LabelSnLocationData> lableSns)
        {
        }

        /// <summary>
        /// 校验序列号是否符合标准
        /// </summary>
        /// <param name="invAdjustDtl"></param>
        /// <param name="sns"></param>
        public virtual void ValitationSn(InventoryAdjustDetail invAdjustDtl, List<InventoryAdjustSn> sns, List<LabelSnLocationData> labelSns)
        {
            // A serial-managed line needs at least one serial-number row linked to its detail id.
            if (!sns.Any(p => p.InventoryAdjustDetailId == invAdjustDtl.Id))
                throw new ValidationException(StringExtension.L10nFormat("明细行[{0}]的物料是序列号管理,序列号页签必须有相应数据!", invAdjustDtl.LineNo));
            // The serial rows' quantities must add up to the line's quantity. For example, a line
            // of 3 with serial rows of 1 and 1 sums to 2 and throws, and the message shows both
            // figures.
            if (sns.Where(p => p.InventoryAdjustDetailId == invAdjustDtl.Id).Sum(k => k.AdjustQty) != invAdjustDtl.AdjustQty)
                throw new ValidationException(StringExtension.L10nFormat("明细行[{0}]的调整数量[{1}]与序列号汇总数量[{2}]不一致!", invAdjustDtl.LineNo, invAdjustDtl.AdjustQty, sns.Where(p => p.InventoryAdjustDetailId == invAdjustDtl.Id).Sum(k => k.AdjustQty)));
            // The on-hand serial check runs last, with the label serial records already filtered
            // to this line.
            ValitationSnOnhand(invAdjustDtl, labelSns);
        }

        /// <summary>
        /// 执行时更新序列号的仓位/LPN/状态
        /// </summary>
        /// <param name="invAdjust">单据</param>
        /// <param name="invAdjustDtl">明细</param>
        /// <param name="snIds">序列号ID集合</param>
        public virtual void UpdateSns(InventoryAdjust invAdjust, InventoryAdjustDetail invAdjustDtl, List<double> snIds, ItemStockData itemStock)
        {
            var packingLabelSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();
            var itemExtCtl = AppRuntime.Service.Resolve<ItemExtController>();
            // CheckIsLocation decides whether serials also follow the line's warehouse, location
            // and LPN. Otherwise only their state, storer, on-hand state, project and task are
            // rewritten.
            if (itemExtCtl.CheckIsLocation(itemStock))
            {
                packingLabelSnService.UpdatePackingLabelSns(snIds, query =>
                {
                    query.Set(p => p.WarehouseId, invAdjust.WarehouseId);
                    query.Set(p => p.StorageLocationId, invAdjustDtl.StorageLocationId);
                    query.Set(p => p.Lpn, invAdjustDtl.Lpn);
                    // Both branches put the serials back to SNState.Create and copy the line's
                    // storer, on-hand state, project and task onto them.
                    query.Set(p => p.SNState, SNState.Create);
                    query.Set(p => p.StorerCode, invAdjustDtl.StorerCode);
                    query.Set(p => p.OnhandState, invAdjustDtl.OnhandState);
                    query.Set(p => p.ProjectNo, invAdjustDtl.ProjectNo);
                    query.Set(p => p.TaskNo, invAdjustDtl.TaskNo);
                });
            }
            else
            {
                packingLabelSnService.UpdatePackingLabelSns(snIds, query =>
                {
                    query.Set(p => p.SNState, SNState.Create);
                    query.Set(p => p.StorerCode, invAdjustDtl.StorerCode);
                    query.Set(p => p.OnhandState, invAdjustDtl.OnhandState);
                    query.Set(p => p.ProjectNo, invAdjustDtl.ProjectNo);
                    query.Set(p => p.TaskNo, invAdjustDtl.TaskNo);
                });
            }
        }

        /// <summary>
        ///执行调整单所有的明细数据
        /// </summary>
        /// <param name="invAdjust"></param>
        public virtual void ExecuteInvAdjustData(InventoryAdjust invAdjust)
        {
            var InvTransCtl = AppRuntime.Service.Resolve<InvTransactionController>();
            var itemExtCtl = AppRuntime.Service.Resolve<ItemExtController>();
            PileController pileCtl = AppRuntime.Service.Resolve<PileController>();
            WarehouseController warehouseCtl = AppRuntime.Service.Resolve<WarehouseController>();
            PackingLabelSnService packlabelSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();
            PackingLabelExService packlabelCtl = AppRuntime.Service.Resolve<PackingLabelExService>();
            var invAdjustData = GetInvAdjustData(invAdjust.Id);
            // Only a header that is stored as Audit may be executed. A header that cannot be found
            // is not blocked here.
            if (invAdjustData != null && invAdjustData.AdjustState != AdjustState.Audit)
            {
                throw new ValidationException(StringExtension.L10nFormat("单号[{0}]的单据状态[{1}]不是审核状态,不能进行执行操作!", invAdjustData.No, invAdjustData.AdjustState.ToLabel()));
            }
            // Lines are taken from the caller's loaded header without re-reading them, and only
            // lines in Audit state are executed.
            List<InventoryAdjustDetail> invAdjustDtlList = invAdjust.InventoryAdjustDetailList.Where(p => p.AdjustState == AdjustState.Audit).ToList();
            // All serial rows of the bill and their label location data are loaded once, before
            // the loop, and then filtered per line.
            EntityList<InventoryAdjustSn> sns = GetInventoryAdjustSns(invAdjust.Id);
            List<LabelSnLocationData> packlabelSns = packlabelSnService.GetLabelSnLocationDatas(sns.Select(p => p.No).ToList());
            var itemIds = invAdjustDtlList.Select(p => p.ItemId).ToList();
            // Item stock settings are keyed by item id. A missing entry leaves itemStock null for
            // that line when it is looked up below.
            var itemStockDic = itemExtCtl.GetItemStockData(itemIds).ToDictionary(p => p.ItemId);
            // One timestamp is taken before the loop, so every executed line gets the same
            // execution date.
            var date = DateTime.Now;
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope("WMS"))
            {
                var lockLocIds = new List<double>();
                // Unlike the audit, stock transactions are collected for all lines and posted in
                // one InvTransaction call after the loop.
                var datas = new List<InvCollectData>();
                var empCode = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
                invAdjustDtlList.ForEach(invAdjustDtl =>
                {
                    var snList = sns.Where(p => p.InventoryAdjustId == invAdjust.Id && p.InventoryAdjustDetailId == invAdjustDtl.Id).ToList();
                    // Distinct serial numbers become dictionary keys, so repeated numbers on one
                    // line do not throw and are matched only once.
                    var snDic = snList.Select(t => t.No).Distinct().ToDictionary(p => p);
                    itemStockDic.TryGetValue(invAdjustDtl.ItemId, out var itemStock);
                    //3 更新动态数据
                    if (itemExtCtl.CheckIsSerialNumber(itemStock))
                    {
                        // Keeps only the label serial records whose number appears on this line
                        // before validating and rewriting them.
                        var dtlSns = packlabelSns.Where(p => snDic.ContainsKey(p.Sn)).ToList();
                        ValitationSn(invAdjustDtl, snList, dtlSns);
                        var snIds = dtlSns.Select(p => p.Id).ToList();
                        UpdateSns(invAdjust, invAdjustDtl, snIds, itemStock);
                    }
                    //4 单据状为关闭
                    #region
                    invAdjustDtl.AdjustState = AdjustState.Finish;
                    invAdjustDtl.ExecutorById = AppRuntime.IdentityId;
                    invAdjustDtl.ExecutDate = date;
                    RepositoryFactory.Save(invAdjustDtl);
                    #endregion
                    //5 加动态数据(解锁库存)
                    if (invAdjustDtl.AdjustQty != 0)
                    {
                        AddInvCollectData(invAdjust, invAdjustDtl, datas, empCode);
                    }
                    //6 解锁仓位
                    if (invAdjustDtl.StorageLocation.IsAutomatedStorage && invAdjustDtl.StorageLocation.LibraryType == LibraryType.AutoLib && !lockLocIds.Contains(invAdjustDtl.StorageLocationId))
                    {
                        lockLocIds.Add(invAdjustDtl.StorageLocationId);
                    }
                });
                if (datas.Count > 0)
                {
                    // Posts every line's stock movement in one batch, so lines without a
                    // transaction add nothing.
                    InvTransCtl.InvTransaction(datas);
                }

                //7 单头行状态为执行
                invAdjust.AdjustState = AdjustState.Finish;
                RepositoryFactory.Save(invAdjust);

                //9 更新标签
                UpdateLabels(sns);

                //10.1 解锁仓位
                if (lockLocIds.Any())
                {
                    // Unlocks the automated locations that the audit locked, using false for both
                    // flags.
                    warehouseCtl.BatchUpdateLocationLock(lockLocIds, false, false);
                }

                //11.1 更新托盘的LPN
                var lpns = invAdjustDtlList.Where(p => StringExtension.IsNotEmpty(p.Lpn) && p.Lpn != "*").Select(p => p.Lpn).Distinct().ToList();
                if (lpns.Any())
                {
                    pileCtl.UpdatePiles(lpns, invAdjust.No, BusinessType.DiffAdjust);
                }

                scope.Complete();
            }
        }

        /// <summary>
        /// 调整标签信息
        /// </summary>
        /// <param name="sns"></param>
        public virtual void UpdateLabels(EntityList<InventoryAdjustSn> sns)
        {
            PackingLabelLogService labelLogService = AppRuntime.Service.Resolve<PackingLabelLogService>();
            PackingLabelExService labelExService = AppRuntime.Service.Resolve<PackingLabelExService>();
            PackingLabelExController labelCtl = AppRuntime.Service.Resolve<PackingLabelExController>();
            // Loads the labels whose number matches a serial row's number, passing false as the
            // second argument.
            var sourcePackingLabels = labelExService.GetLabelBaseDatas(sns.Select(p => p.No).ToList(), false);
            var labelLogs = new List<double>();
            sourcePackingLabels.ForEach(p =>
            {
                InventoryAdjustSn ajSn = sns.FirstOrDefault(f => f.No == p.No);
                // The new quantity is the serial row's ConfirmQty, or 0 when it is unset. upQty is
                // the change: a label of 5 confirmed at 3 gives -2, and an unset confirmation
                // gives -5.
                decimal qty = ajSn.ConfirmQty.HasValue ? ajSn.ConfirmQty.Value : 0;
                decimal upQty = qty - p.Qty;
                if (ajSn?.Id > 0)
                    p.Qty = qty;
                // A label left at zero quantity is marked scrapped. Only then is the scrapped flag
                // written, next to the quantity.
                if (p.Qty == 0)
                {
                    p.IsScrapped = true;
                }
                // Only the changed columns are updated, one label per call, under
                // OperateType.Inventory.
                labelExService.UpdatePackingLabels(new List<double>() { p.Id }, query =>
                {
                    if (ajSn?.Id > 0)
                        query.Set(t => t.Qty, p.Qty);
                    if (p.Qty == 0)
                    {
                        query.Set(t => t.IsScrapped, p.IsScrapped);
                    }
                }, OperateType.Inventory);
                //生成标签装载日志
                labelCtl.UpdateUpPackingLabel(p.PackageNo, upQty, labelLogs, OperateType.Inventory);

            });
            if (labelLogs.Any())
                labelLogService.InsertPackingLabelLogs(labelLogs, OperateType.Inventory);
        }

        /// <summary>
        /// 关闭库存调整单
        /// </summary>
        /// <param name="idList"></param>
        public virtual void CloseInvAdjusts(List<double> idList)
        {
            var invAdjusts = this.GetInvAdjustList(idList);
            invAdjusts.ForEach(invAdjust =>
            {
                this.CloseInvAdjustData(invAdjust);
            });
        }

        /// <summary>
        /// 关闭Item下面的明细
        /// </summary>
        /// <param name="invAdjust"></param>
        public virtual void CloseInvAdjustData(InventoryAdjust invAdjust)
        {
            var InvTransCtl = AppRuntime.Service.Resolve<InvTransactionController>();
            var warehouseCtl = AppRuntime.Service.Resolve<WarehouseController>();
            var invAdjustData = GetInvAdjustData(invAdjust.Id);
            // Closing is allowed only from Audit. Bills still in Create or already finished are
            // rejected when their header is found.
            if (invAdjustData != null && invAdjustData.AdjustState != AdjustState.Audit)
            {
                throw new ValidationException(StringExtension.L10nFormat("单号[{0}]的单据状态[{1}]不是审核状态,不能进行关闭操作!", invAdjustData.No, invAdjustData.AdjustState.ToLabel()));
            }
            List<double> idList = invAdjust.InventoryAdjustDetailList.Where(p => p.AdjustState == AdjustState.Create || p.AdjustState == AdjustState.Audit).Select(p => p.Id).ToList();
            var invAdjustDtlList = this.GetInvAdjustDetailDatas(idList);
            // Lines in Create are loaded here only so they can block the close: every line must
            // already be Audit.
            if (invAdjustDtlList.Where(p => p.AdjustState != AdjustState.Audit).ToList().Count > 0)
            {
                throw new ValidationException(StringExtension.L10N("明细行的行状态不是审核状态,无法进行关闭操作!"));
            }
            var sns = GetInventoryAdjustSns(invAdjust.Id);
            // Any serial row on the bill blocks closing until the rows are deleted through
            // InventoryAdjustSnDeleteData.
            if (sns.Count > 0)
            {
                throw new ValidationException(StringExtension.L10N("序列号页签有序列号不能进行关闭操作，请先删除！"));
            }
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope("WMS"))
            {
                var employeeCode = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
                List<double> lockLocIds = new List<double>();
                invAdjustDtlList.ForEach(invAdjustDtl =>
                {
                    //2单据状为关闭
                    #region
                    invAdjustDtl.AdjustState = AdjustState.Close;
                    RepositoryFactory.Save(invAdjustDtl);
                    #endregion

                    //3解锁动态数据(解锁库存)
                    if (invAdjustDtl.AdjustQty.HasValue && invAdjustDtl.AdjustQty.Value < 0 && invAdjust.AdjustState == AdjustState.Audit)
                    {
                        var datas = new List<InvCollectData>();
                        AddAllotInvCollectData(invAdjust, invAdjustDtl, datas, 1, employeeCode);
                        InvTransCtl.AllotInvTransaction(datas);
                    }

                    //4.1 解锁报损的仓位
                    if (invAdjustDtl.IsAutomatedStorage && invAdjustDtl.LibraryType == LibraryType.AutoLib && !lockLocIds.Contains(invAdjustDtl.StorageLocationId))
                    {
                        lockLocIds.Add(invAdjustDtl.StorageLocationId);
                    }
                });
                //7 单头行状态为关闭
                invAdjust.AdjustState = AdjustState.Close;
                RepositoryFactory.Save(invAdjust);

                //10.1 解锁仓位
                if (lockLocIds.Any())
                {
                    warehouseCtl.BatchUpdateLocationLock(lockLocIds, false, false);
                }

                // Header, lines, unlock transactions and location unlocks all complete together in
                // one scope.
                scope.Complete();
            }
        }

        /// <summary>
        /// 加锁的动态数据
        /// </summary>
        /// <param name="invAdjust"></param>
        /// <param name="invdtl"></param>
        /// <param name="datas"></param>
        /// <param name="type">0:审核动作锁定 1:关闭动作解锁</param>
        public virtual void AddAllotInvCollectData(InventoryAdjust invAdjust,
            InventoryAdjustDetail invdtl, List<InvCollectData> datas, int type, string employeeNo)
        {
            var data = new InvCollectData();

            // From and To carry the same LPN, location and on-hand state, so the transaction moves
            // nothing. Its effect comes from the lock or unlock transaction type.
            var pile = new StockTrans()
            {
                FromLpn = invdtl.Lpn,
                FromLocationId = invdtl.StorageLocationId,
                FromOnhandState = invdtl.OnhandState,
                ToLpn = invdtl.Lpn,
                ToLocationId = invdtl.StorageLocationId,
                ToOnhandState = invdtl.OnhandState,
                Qty = (type == 0) ? Math.Abs((decimal)invdtl.AdjustQty) : (decimal)invdtl.AdjustQty
            };

            var baseObj = new BaseTransactionData
            {
                StorerCode = invdtl.StorerCode,
                BillNo = invAdjust.No,
                BillId = invAdjust.Id,
                BillDetailNo = invdtl.LineNo,
                BillDetailId = invdtl.Id,
                ProjectNo = invdtl.ProjectNo,
                TaskNo = invdtl.TaskNo,
                OrderType = invAdjust.OrderType,
                TransactionId = invAdjust.TransactionId.Value,
                TransactionType = (type == 0) ? TransactionType.InvAdjustAllotLock : TransactionType.InvAdjustAllotUnlock,
                EmployeeNo = employeeNo,
                TaskLevel = TaskLevel.OrderLevel
            };
            data.baseTransactionData = baseObj;
            data.item = invdtl.Item;
            data.lot = invdtl.Lot;
            data.stockTrans = pile;
            // State validation is turned off for these lock entries.
            data.isValidateState = false;
            data.ItemExtProp = invdtl.ItemExtProp;
            data.ItemExtPropName = invdtl.ItemExtPropName;
            datas.Add(data);
        }

        /// <summary>
        /// 增加动态数据
        /// </summary>
        /// <param name="invAdjust"></param>
        /// <param name="invdtl"></param>
        /// <param name="datas"></param>
        public virtual void AddInvCollectData(InventoryAdjust invAdjust, InventoryAdjustDetail invdtl, List<InvCollectData> datas, string empCode = null)
        {
            var data = new InvCollectData();
            StockTrans pile = new StockTrans();
            //调整数负减少 正增库存
            if (invdtl.AdjustQty < 0)
            {
                pile.FromLpn = invdtl.Lpn;
                pile.FromLocationId = invdtl.StorageLocationId;
                pile.FromOnhandState = invdtl.OnhandState;
                data.isFromAllottedQty = true;
                data.isToAllottedQty = false;
            }
            else
            {
                pile.ToLpn = invdtl.Lpn;
                pile.ToLocationId = invdtl.StorageLocationId;
                pile.ToOnhandState = invdtl.OnhandState;
                data.isFromAllottedQty = false;
                data.isToAllottedQty = false;
            }
            // The sign only chooses the direction. The quantity is always absolute, so -7 and +7
            // both post 7.
            pile.Qty = Math.Abs((decimal)invdtl.AdjustQty);
            BaseTransactionData baseObj = GetTransData(invAdjust, invdtl, empCode);
            data.baseTransactionData = baseObj;
            data.item = invdtl.Item;
            data.lot = invdtl.Lot;
            data.stockTrans = pile;
            data.isValidateState = false;
            // isNotCheckNone is set on every execution entry.
            data.isNotCheckNone = true;
            // The extended property and its name are copied only when the property is not empty,
            // and left unset otherwise.
            if (StringExtension.IsNotEmpty(invdtl.ItemExtProp))
            {
                data.ItemExtProp = invdtl.ItemExtProp;
                data.ItemExtPropName = invdtl.ItemExtPropName;
            }
            datas.Add(data);
        }
        public virtual BaseTransactionData GetTransData(InventoryAdjust invAdjust, InventoryAdjustDetail invdtl, string empCode)
        {
            // Builds the shared transaction header for execution entries with type InvAdjust. The
            // lock entries build their own header with the allot types instead.
            BaseTransactionData baseObj = new BaseTransactionData()
            {
                StorerCode = invdtl.StorerCode,
                BillNo = invAdjust.No,
                BillId = invAdjust.Id,
                BillDetailNo = invdtl.LineNo,
                BillDetailId = invdtl.Id,
                ProjectNo = invdtl.ProjectNo,
                TaskNo = invdtl.TaskNo,
                OrderType = invAdjust.OrderType,
                TransactionId = invAdjust.TransactionId.Value,
                TransactionType = TransactionType.InvAdjust,
                EmployeeNo = empCode,
                TaskLevel = TaskLevel.OrderLevel
            };
            return baseObj;
        }

        /// <summary>
        ///根据选中的ID获取库存调整单MDL头数据集合
        /// </summary>
        /// <param name="idList">明细ID集合</param>
        /// <returns></returns>
        public virtual EntityList<InventoryAdjustDetail> GetInvAdjustDetailDatas(List<double> idList)
        {
            // The id list goes through SplitContains, and each subset it passes in becomes one
            // eager-loading Contains query.
            return idList.SplitContains(ids => Query<InventoryAdjustDetail>().Where(p => ids.Contains(p.Id)).ToList(null, new EagerLoadOptions().LoadWithViewProperty()));
        }

        /// <summary>
        /// 根据外键获取所有的子明细
        /// </summary>
        /// <param name="invAdjustId">单头ID</param>
        /// <param name="pagingInfo">分页信息</param>
        /// <param name="keyword">关键字</param>
        /// <returns>明细数据集合</returns>
        public virtual EntityList<InventoryAdjustDetail> GetInvAdjustDetailList(double invAdjustId, PagingInfo pagingInfo = null, string keyword = "")
        {
            // Loads one header's lines with view properties, with optional paging.
            var resultEntity = Query<InventoryAdjustDetail>().Where(p => p.InventoryAdjustId == invAdjustId);
            if (StringExtension.IsNotEmpty(keyword))
            {
                resultEntity.Where(p => p.LineNo.Contains(keyword));
            }
            var resultList = resultEntity.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            return resultList;
        }

        public virtual EntityList<InventoryAdjustDetail> GetInvAdjustDetailList(List<double> invAdjustIds)
        {
            // Same pattern as GetInvAdjustDetailDatas, but the ids are matched against header ids,
            // returning all lines of those bills.
            return invAdjustIds.SplitContains(ids => Query<InventoryAdjustDetail>().Where(p => ids.Contains(p.InventoryAdjustId)).ToList(null, new EagerLoadOptions().LoadWithViewProperty()));
        }

        public virtual EntityList<InventoryAdjustDetail> GetInvAdjustDetailList(Action<IEntityQueryer<InventoryAdjustDetail>> queryAction, EagerLoadOptions elo)
        {
            var query = Query<InventoryAdjustDetail>();
            // A null action leaves the query unfiltered, so every detail row is loaded with the
            // given eager-load options.
            queryAction?.Invoke(query);
            return query.ToList(null, elo);
        }

        /// <summary>
        /// 根据外键和行号获取明细
        /// </summary>
        /// <param name="invAdjustId">单头ID</param>
        /// <param name="lineNo">行号</param>
        /// <returns>明细数据</returns>
        public virtual InventoryAdjustDetail GetInvAdjustDetailData(double invAdjustId, string lineNo)
        {
            // Returns null when no line of that header has the line number.
            var dtlData = Query<InventoryAdjustDetail>().Where(p => p.InventoryAdjustId == invAdjustId && p.LineNo == lineNo).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            return dtlData;
        }

        /// <summary>
        /// 获取序列号对象集合
        /// </summary>
        /// <param name="inventoryAdjustId">库存调整主键Id</param>
        /// <param name="pagingInfo">分页信息</param>
        /// <returns></returns>
        public virtual EntityList<InventoryAdjustSn> GetInventoryAdjustSns(double inventoryAdjustId, PagingInfo pagingInfo = null)
        {
            return Query<InventoryAdjustSn>().Where(p => p.InventoryAdjustId == inventoryAdjustId).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取序列号对象集合
        /// </summary>
        /// <param name="ids">序列号Id集合</param>
        /// <returns></returns>
        public virtual EntityList<InventoryAdjustSn> GetInventoryAdjustSns(List<double> ids)
        {
            EntityList<InventoryAdjustSn> result = new EntityList<InventoryAdjustSn>();
            // Queries the ids in batches of 1000 and appends each batch's rows to one result.
            DataProcessEx.SplitDataExecute(ids, sons =>
            {
                result.AddRange(Query<InventoryAdjustSn>().Where(p => sons.Contains(p.Id)).ToList(null, new EagerLoadOptions().LoadWithViewProperty()));
            }, 1000);
            return result;
        }

        public virtual bool CheckExistsInventoryAdjustSns(List<double> ids)
        {
            // The ids are header ids, since they are matched on InventoryAdjustId. An empty list
            // matches no row and returns false.
            return Query<InventoryAdjustSn>().Where(p => ids.Contains(p.InventoryAdjustId)).Count() > 0 ? true : false;
        }

        public virtual void InventoryAdjustSnDeleteData(List<double> snIdList)
        {
            PackingLabelSnService packingLabelSnCtl = AppRuntime.Service.Resolve<PackingLabelSnService>();
            var sns = GetInventoryAdjustSns(snIdList);
            // The state check runs before the empty check, but an empty list makes it pass, and
            // the method then returns without opening a scope.
            if (sns.Any(p => p.DetailState != AdjustState.Create && p.DetailState != AdjustState.Audit))
            {
                throw new ValidationException(StringExtension.L10N("序列号对应的明细状态不是创建或审批！"));
            }
            if (!sns.Any())
            {
                return;
            }
            List<string> snNos = sns.Select(p => p.No).ToList();
            var sourcePackLabelSns = packingLabelSnCtl.GetLabelSnBaseDatas(snNos);
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope("WMS"))
            {
                // Label serials still in POCreated are deleted outright. Their numbers are kept in
                // memory to find and delete the labels created for them.
                AppRuntime.Service.Resolve<PackingLabelSnService>().DeletePackingLabelSns(sourcePackLabelSns.Where(p => p.SNState == SNState.POCreated).Select(a => a.Id).ToList());
                var snOnReceivingList = sourcePackLabelSns.Where(p => p.SNState == SNState.POCreated).Select(p => p.Sn).ToList();
                var snOnReceivingPackLabelList = AppRuntime.Service.Resolve<PackingLabelExService>().GetLabelBaseDatas(snOnReceivingList,false);
                // Serials that were Put go back to Receipt and serials OnReceiving go back to
                // Create, so each label serial leaves the adjustment in a matching earlier state.
                AppRuntime.Service.Resolve<PackingLabelSnService>().UpdatePackingLabelSnState(sourcePackLabelSns.Where(p => p.SNState == SNState.Put).Select(p => p.Id).ToList(), SNState.Receipt);
                AppRuntime.Service.Resolve<PackingLabelSnService>().UpdatePackingLabelSnState(sourcePackLabelSns.Where(p => p.SNState == SNState.OnReceiving).Select(p => p.Id).ToList(), SNState.Create);
                // The adjustment serial rows are marked deleted and removed by the single Save
                // after the label changes.
                sns.ForEach(p => p.PersistenceStatus = PersistenceStatus.Delete);
                AppRuntime.Service.Resolve<PackingLabelExService>().DeletePackingLabels(snOnReceivingPackLabelList.Select(p => p.Id).ToList());
                RepositoryFactory.Save(sns);
                scope.Complete();
            }
        }

        /// <summary>
        /// 获取单提示配置是否启用，默认否
        /// </summary>
        /// <returns></returns>
        public virtual bool GetInventoryAdjustConfigValue()
        {
            var config = ConfigService.GetConfig<AdjustWorkFlowConfigValue>(new AdjustWorkFlowConfig(), typeof(InventoryAdjust));
            // A missing config counts as workflow disabled.
            return config == null ? false : config.EnableWorkFlow;
        }

        /// <summary>
        /// 根据单号获取单据
        /// </summary>
        /// <param name="No"></param>
        /// <returns></returns>
        public virtual InventoryAdjust GetInventoryAdjustByNo(string No)
        {
            // Loads every match with view properties and takes the first, or null when there is
            // none.
            return Query<InventoryAdjust>().Where(p => p.No == No).ToList(null, new EagerLoadOptions().LoadWithViewProperty()).FirstOrDefault();
        }

        /// <summary>
        /// 获取明细数据--根据ID
        /// </summary>
        /// <param name="parentId">库存调整单ID</param>
        /// <returns></returns>
        public virtual EntityList<InventoryAdjustDetail> GetAdjustDetailsByParentId(
            double parentId, PagingInfo pagingInfo)
        {
            var resultList = Query<InventoryAdjustDetail>()
                .Where(w => w.InventoryAdjustId == parentId)
                .ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            return resultList;
        }

        /// <summary>
        /// 获取库存调整单序列号
        /// </summary>
        /// <param name="parentId">库存调整单ID</param>
        /// <returns></returns>
        public virtual string GetInventoryAdjustSn(double parentId)
        {
            var resultList = Query<InventoryAdjustDetail>()
                .Where(w => w.InventoryAdjustId == parentId)
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            // Keys are built by joining item id, lot code and location id as strings, so item 12,
            // lot "A" and location 34 give "12A34". Label serials are grouped by the same pattern.
            List<string> data = resultList.Select(TempN => TempN.ItemId + TempN.LotCode + TempN.StorageLocationId).ToList();
            var ss = AppRuntime.Service.Resolve<PackingLabelSnService>().GetInventoryPackingLabelSns(data).GroupBy(TempN => TempN.ItemId + TempN.Lot + TempN.StorageLocationId).ToDictionary(TempN => TempN.Key, TempN => TempN.ToList());
            DataRow[] rowList = new DataRow[0];
            DataTable dt = new DataTable();
            List<InventorySnViewModel> tempList = new List<InventorySnViewModel>();
            string keys;
            List<PackingLabelSn> li;
            // Each line gets one view row per matching label serial, with quantity "0". Lines with
            // no match add nothing.
            foreach (var item in resultList)
            {
                keys = item.ItemId + item.Lot.Code + item.StorageLocationId;
                if (ss.TryGetValue(keys, out li))
                {
                    foreach (PackingLabelSn d in li)
                    {
                        InventorySnViewModel temp = new InventorySnViewModel();
                        temp.LineNo = item.LineNo;
                        temp.Sn = d.Sn;
                        temp.Qty = "0";
                        tempList.Add(temp);//添加一个新行
                    }
                }
            }
            // The collected rows are handed to the import handler under the header id. "OK" is
            // returned as long as no exception is thrown.
            AppRuntime.Service.Resolve<ImportInventoryAdjustSnHandle>().ProcessBusinessDataHandle(tempList, parentId);
            string b = "OK";
            return b;
        }
    }
}
