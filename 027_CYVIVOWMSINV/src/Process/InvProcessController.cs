/*
 * Manages in-warehouse processing orders: querying them, building their input requirements,
 * assigning stock to input lines, saving input and output lines, running a processing run, and
 * moving orders through audit, finish and close. Input and output lines are grouped by ProcessLot,
 * one lot per run. A line's ProcessFinish flag marks it as already consumed or produced, and most
 * execution-time queries and checks skip finished lines. A typical sequence is AfterSaveProcess,
 * AuditInventoryProcess, AssignOnhand or SaveSelectOnhandDatas to add input lines,
 * GetOutputDetailByExecutes and SaveOutputDtls to prepare outputs, then ExecuteProcess.
 * ExecuteProcess runs in one WMS transaction: it draws down input stock, adds output stock, writes
 * inventory transactions, updates serial numbers, labels and pallet piles, and advances the order
 * state. Methods that change input quantities then call UpdateRequireQty, so each requirement's
 * ActualQty is rebuilt from the input lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Data;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Onhands.Datas;
using CYVIVO.WMS.INV.Process.Datas;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Piles;
using CYVIVO.Common;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Commom;
using CYVIVO.Packages.Boxs;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Recheck;
using CYVIVO.Resources;
using CYVIVO.WMS.Common.Datas;
using CYVIVO.WMS.Strategy;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Labels;
using CYVIVO.Resources.Employees;
using CYVIVO.Common.NumberRules;
using CYVIVO.Inventory.Strategy;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Transactions;
using CYVIVO.WMS.Common;
using CYVIVO.Items;
using CYVIVO.Common.Configs;
using CommonConfigs = CYVIVO.Common.Configs.CommonConfigs;
using static System.StringExtension;
using static CYVIVO.AppRuntime;

namespace CYVIVO.WMS.INV.Process
{
    public partial class InvProcessController : DomainController
    {
        /// <summary>
        /// 库内加工单查询
        /// </summary>
        [QueryEntity(typeof(InvProcessMdl))]
        public virtual EntityList<InventoryProcess> GetInventoryProcessData(InventoryProcessCriteria criteria)
        {
            // The query is built step by step. Each Where below only narrows it, so every supplied
            // criterion is combined with AND and an empty criteria object returns all orders that
            // pass the warehouse condition.
            var query = this.Query<InventoryProcess>("A0");
            // Hands the query and the JobWhId property to
            // WarehouseController.ExistWarehouseTypeEmplyee, which adds its own condition on that
            // property before any criteria filter is applied.
            Service.Resolve<WarehouseController>().ExistWarehouseTypeEmplyee(query, InventoryProcess.JobWhIdProperty);
            if (criteria.No.IsNotEmpty())
            {
                // The order number matches as a substring, so a criterion of "12" matches every
                // number that contains "12".
                query.Where(p => p.No.Contains(criteria.No));
            }
            if (criteria.ProcessType.HasValue)
            {
                query.Where(p => p.ProcessType == criteria.ProcessType);
            }
            if (criteria.ShipperCode.IsNotEmpty())
            {
                query.Where(p => p.ShipperCode == criteria.ShipperCode);
            }

            if (criteria.ProcessState.HasValue)
            {
                query.Where(p => p.ProcessState == criteria.ProcessState);
            }

            if (criteria.Item.IsNotEmpty())
            {
                // One text box searches two columns: a row matches when the item code or the item
                // name contains the text.
                query.Where(p => p.Item.Code.Contains(criteria.Item) || p.Item.Name.Contains(criteria.Item));
            }

            if (criteria.CreateDate.BeginValue.HasValue)
            {
                // The create-date range is inclusive at both ends, and either end may be left
                // open.
                query.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue.Value);
            }

            if (criteria.CreateDate.EndValue.HasValue)
            {
                query.Where(p => p.CreateDate <= criteria.CreateDate.EndValue.Value);
            }
            if (criteria.FilterType == FilterType.NoFinish)
            {
                // NoFinish hides orders in Close or Finish state. Any other FilterType value adds
                // no condition.
                query.Where(p => p.ProcessState != ProcessState.Close && p.ProcessState != ProcessState.Finish);
            }
            if (criteria.LocationCode.IsNotEmpty())
            {
                query.Where(p => p.ProcessLocation.Code == criteria.LocationCode);
            }
            EagerLoadOptions option = new EagerLoadOptions();
            option.LoadWithViewProperty();
            // Paging comes from the criteria, and view properties are eager-loaded so the grid can
            // show display fields without further queries.
            return query.ToList(criteria.PagingInfo, option);
        }

        /// <summary>
        /// 获取库内加工号
        /// </summary>
        public virtual string GetInventoryProcessNo()
        {
            // The numbering config is looked up with InventoryProcess as the key type. A missing
            // config or a config without a barcode rule throws instead of returning null.
            var noConfig = ConfigService.GetConfig<CommonConfigs.NoConfigValue>(new CommonConfigs.NoConfig(), typeof(InventoryProcess));
            if (noConfig == null || noConfig.BacodeRule == null)
                throw new ValidationException(L10N("未找到库内加工号生成规则,请检查规则配置"));

            // Only the first generated segment is used. If the generator yields nothing,
            // FirstOrDefault makes the result null.
            return Service.Resolve<NumberRuleController>().GenerateSegment(noConfig.BacodeRule.Id).FirstOrDefault();
        }

        /// <summary>
        /// 根据ID获取库内加工单
        /// </summary>
        public virtual EntityList<InventoryProcess> GetInventoryProcesses(List<double> processIds, EagerLoadOptions eagerLoadOptions = null)
        {
            // The id list goes to SplitContains, and the lambda runs the id-list Contains query
            // for each subset of ids that SplitContains passes in.
            return processIds.SplitContains(ids =>
              {
                  var query = this.Query<InventoryProcess>().Where(p => ids.Contains(p.Id));
                  return query.ToList(eagerLoadOptions: eagerLoadOptions);
              });
        }

        /// <summary>
        /// 根据方案ID获取单据
        /// </summary>
        public virtual EntityList<InventoryProcess> GetInventoryProcesses(double processSchemeId, EagerLoadOptions eagerLoadOptions = null)
        {
            // Returns every order created from the given processing scheme, in any state.
            var query = this.Query<InventoryProcess>().Where(p => p.ProcessSchemeId == processSchemeId);
            return query.ToList(eagerLoadOptions: eagerLoadOptions);
        }

        /// <summary>
        /// 检查库位上是否已经有执行中库内加工单
        /// </summary>
        public virtual bool CheckLocation(double locationId)
        {
            // Counts orders on the location whose state is past Create and is neither Finish nor
            // Close. The method returns true only when that count is greater than one.
            return this.Query<InventoryProcess>().Where(p => p.ProcessLocationId == locationId
              && p.ProcessState != ProcessState.Create && p.ProcessState != ProcessState.Finish && p.ProcessState != ProcessState.Close).Count() > 1;
        }

        /// <summary>
        /// 获取投入需求列表
        /// </summary>
        public virtual EntityList<InputRequirement> GetInputRequirements(double processId)
        {
            // Returns the order's requirement rows without eager loading, so view-only properties
            // are not filled.
            return this.Query<InputRequirement>().Where(p => p.InventoryProcessId == processId).ToList();
        }

        /// <summary>
        /// 删除投入需求清单
        /// </summary>
        public virtual void DeleteRequireList(double processId)
        {
            // Hard-deletes every requirement row of the order in one statement, with no per-entity
            // hooks.
            DB.Delete<InputRequirement>().Where(p => p.InventoryProcessId == processId).Execute();
        }

        /// <summary>
        /// 将投入需求数量置为0
        /// </summary>
        public virtual void UpdateRequireToZero(double processId)
        {
            // Keeps the rows but zeroes Qty. AfterSaveProcess and SetRequireData treat any
            // zero-Qty requirement as a signal to recompute quantities from PlanQty.
            DB.Update<InputRequirement>()
              .Where(p => p.InventoryProcessId == processId)
              .Set(p => p.Qty, default(decimal)).Execute();
        }

        /// <summary>
        /// 获取没有完成的投入序列号
        /// </summary>
        public virtual EntityList<InputSn> GetNotFinishInputSns(List<double> processIds)
        {
            var query = this.Query<InputSn>();
            // Filters on the input detail's ProcessFinish flag, so only SNs attached to lines not
            // yet consumed are returned. CloseProcess, FinishProcess and AssignOnhand rely on this
            // set.
            query.Where(f => !f.InputDetail.ProcessFinish && processIds.Contains(f.InventoryProcessId));
            return query.ToList(eagerLoadOptions: new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取产出序列号
        /// </summary>
        public virtual EntityList<OutputSn> GetOutputSnByExecutes(double processId, PagingInfo pagingInfo)
        {
            var query = this.Query<OutputSn>();
            // The join keeps only SNs whose output detail is still unfinished, which limits the
            // list to the current run.
            query.Join<OutputDetail>((x, y) => x.OutputDetailId == y.Id && !y.ProcessFinish);
            query.Where(p => p.InventoryProcessId == processId);
            return query.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取投入序列号
        /// </summary>
        public virtual EntityList<InputSn> GetInputSnByExecutes(double processId, PagingInfo pagingInfo)
        {
            var query = this.Query<InputSn>();
            // Same join as the output SN query, but against input details: SNs of lines already
            // consumed are left out.
            query.Join<InputDetail>((x, y) => x.InputDetailId == y.Id && !y.ProcessFinish);
            query.Where(p => p.InventoryProcessId == processId);
            return query.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取投入明细
        /// </summary>
        public virtual EntityList<InputDetail> GetInputDetails(double processId, PagingInfo pagingInfo = null)
        {
            // Returns all input lines of the order, finished or not, across every processing lot.
            // UpdateRequireQty sums over this full set.
            var query = this.Query<InputDetail>().Where(p => p.InventoryProcessId == processId);
            var result = query.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            return result;
        }

        /// <summary>
        /// 获取投入明细
        /// </summary>
        public virtual EntityList<InputDetail> GetInputDetails(List<double> ids)
        {
            // Lookup by primary keys only, with no eager loading. Ids that do not exist are simply
            // absent from the result.
            var query = this.Query<InputDetail>().Where(p => ids.Contains(p.Id));
            return query.ToList();
        }

        /// <summary>
        /// 获取投入明细
        /// </summary>
        public virtual EntityList<InputDetail> GetInputDetailByExecutes(double id, PagingInfo pagingInfo = null)
        {
            // Unfinished lines only, so the list covers just the run in progress.
            var query = this.Query<InputDetail>().Where(p => p.InventoryProcessId == id && !p.ProcessFinish);
            return query.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取产出明细
        /// </summary>
        public virtual EntityList<OutputDetail> GetOutputDetails(double id)
        {
            var query = this.Query<OutputDetail>().Where(p => p.InventoryProcessId == id);
            return query.ToList(eagerLoadOptions: new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 需求清单选择库存
        /// </summary>
        public virtual EntityList<BaseSelectViewModel> GetSelectOnhandViewModels(InvProcessSelectOnhandCritreia critreia)
        {
            // Starts with an empty list so that no matching stock returns an empty, non-null
            // result.
            var hashMode = new EntityList<BaseSelectViewModel>();
            // The stock query takes the criteria, including paging, and each returned lot/LPN
            // onhand becomes one selectable row below.
            var onhandLpns = GetLotLpnOnhandsByInvProcess(critreia);
            if (!onhandLpns.Any())
            {
                return hashMode;
            }
            foreach (var onhand in onhandLpns)
            {
                hashMode.Add(new BaseSelectViewModel()
                {
                    //库存可用
                    AvailableQty = onhand.AvailableQty,
                    // 物料ID
                    ItemId = onhand.ItemId,
                    ItemCode = onhand.ItemCode,
                    ItemName = onhand.ItemName,
                    ItemExtProp = onhand.ItemExtProp,
                    ItemExtPropName = onhand.ItemExtPropName,
                    ItemUnitName = onhand.ItemUnit,
                    StorageLocationId = onhand.StorageLocationId,
                    LocCode = onhand.StorageLocationCode,
                    Lpn = onhand.Lpn,
                    LotId = onhand.LotId,
                    LotCode = onhand.LotCode,
                    OnhandState = onhand.State,
                    StorerCode = onhand.StorerCode,

                    ProjectNo = onhand.ProjectNo,
                    TaskNo = onhand.TaskNo,

                    LotAtt01 = onhand.LotAtt01,
                    LotAtt02 = onhand.LotAtt02,
                    LotAtt03 = onhand.LotAtt03,
                    LotAtt04 = onhand.LotAtt04,
                    LotAtt05 = onhand.LotAtt05,

                    // 库存数
                    Qty = onhand.Qty,
                    AllottedQty = onhand.AllottedQty,
                    FreezingQty = onhand.FreezingQty,

                    CreateBy = onhand.CreateByName,
                    CreateDate = onhand.CreateDate,
                    UpdateBy = onhand.UpdateByName,
                    UpdateDate = onhand.UpdateDate,
                    OnhandId = onhand.Id
                });
            }
            // With paging, TotalCount holds the count over all pages. Without paging it stays 0,
            // so the page's own Count is used instead.
            hashMode.SetTotalCount(onhandLpns.TotalCount > 0 ? onhandLpns.TotalCount : onhandLpns.Count);
            return hashMode;
        }

        /// <summary>
        /// 获取单据投入明细
        /// </summary>
        public virtual InputDetail GetInventoryProcessInputDetail(double billId, string lineNo)
        {
            // Line numbers are strings and are unique only within one order, so both the order id
            // and the line number are matched. Returns null if no line matches.
            return Query<InputDetail>().Where(p => p.InventoryProcessId == billId && p.LineNo == lineNo).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取单据投入序列号信息
        /// </summary>
        public virtual EntityList<InputSn> GetInventoryProcessInputSns(double billId, List<string> sns)
        {
            // The SN list is passed to SplitContains, and each subset it passes in is queried
            // within the given order.
            return sns.SplitContains(tempSns =>
              {
                  var query = this.Query<InputSn>().Where(p => p.InventoryProcessId == billId);
                  query.Where(p => tempSns.Contains(p.Sn));
                  return query.ToList(eagerLoadOptions: new EagerLoadOptions().LoadWithViewProperty());
              });
        }

        /// <summary>
        /// 获取单据产出明细
        /// </summary>
        public virtual OutputDetail GetInventoryProcessOutputDetail(double billId, string lineNo)
        {
            // Output counterpart of the input-line lookup: both order id and line number must
            // match, and null means no line.
            return Query<OutputDetail>().Where(p => p.InventoryProcessId == billId && p.LineNo == lineNo).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        #region 操作相关方法

        /// <summary>
        /// 修改投入需求实际数量
        /// </summary>
        private void UpdateRequireQty(double invProcessId)
        {
            // Recomputes ActualQty from scratch on every call. For each requirement it sums
            // InputQty over all input lines with the same item and extended-property name, across
            // every lot. Example: lines of 4 and 6 for the same item give ActualQty 10.
            var inputDtls = GetInputDetails(invProcessId);
            var requires = GetInputRequirements(invProcessId);
            requires.ForEach(p =>
            {
                var qty = inputDtls.Where(f => f.ItemId == p.ItemId && f.ItemExtPropName == p.ItemExtPropName).Sum(a => a.InputQty);
                p.ActualQty = qty;
            });
            // Saves every requirement of the order, including those whose ActualQty did not
            // change.
            RepositoryFactory.Save(requires);
        }

        #region 审核

        /// <summary>
        /// 库内加工单审核后操作
        /// </summary>
        public virtual void AfterSaveProcess(InventoryProcess processe)
        {
            var requirements = new EntityList<InputRequirement>();
            // Both default rules are looked up by the same fixed name. Their ids are stamped on
            // every new requirement, so a missing rule throws before anything is built.
            var assignRule = Service.Resolve<RuleController>().GetAssignRuleData("默认标准规则", true);
            var turnOverRule = Service.Resolve<RuleController>().GetTurnOverRuleData("默认标准规则", true);
            if (assignRule == null)
                throw new ValidationException(L10N("没有默认分配规则"));
            if (turnOverRule == null)
                throw new ValidationException(L10N("没有默认周转规则"));
            // Group orders take their requirements from the processing scheme, with one row per
            // scheme detail. Other order types get one requirement for the order's own item from
            // SetRequireData.
            if (processe.ProcessType == ProcessType.Group)
            {
                var schemDtls = Service.Resolve<ProcessSchemeController>().GetProcessSchemeDetails(processe.ProcessSchemeId.Value);

                // On the first save, one requirement is built per scheme detail, numbered from 1.
                // Qty is PlanQty times the detail's OutPut. Example: PlanQty 10 and OutPut 2.5
                // give Qty 25 and Rate 2.5.
                if (processe.InputRequirementList.Count == 0)
                {
                    int lineNo = 1;
                    schemDtls.ForEach(f =>
                    {
                        var requireData = new InputRequirement()
                        {
                            Qty = processe.PlanQty * f.OutPut,
                            InventoryProcessId = processe.Id,
                            ItemId = f.ItemId,
                            ItemExtPropName = f.ItemExtPropName,
                            ItemExtProp = f.ItemExtProp,
                            LineNo = lineNo.ToString(),
                            AssignRuleId = assignRule.Id,
                            TurnOverRuleId = turnOverRule.Id,
                            Rate = f.OutPut
                        };
                        lineNo++;
                        requirements.Add(requireData);

                    });

                }
                else if (processe.InputRequirementList.Any(f => f.Qty == 0))
                {
                    // Existing requirements are reworked only when at least one has Qty 0. If none
                    // has Qty 0, the branch below returns and nothing is saved. Rows whose item
                    // and extended property no longer appear in the scheme are marked for removal.
                    requirements = processe.InputRequirementList;
                    requirements.ForEach(f =>
                    {
                        if (!schemDtls.Any(a => a.ItemId == f.ItemId && a.ItemExtPropName == f.ItemExtPropName))
                        {
                            f.PersistenceStatus = PersistenceStatus.Remove;
                        }
                    });
                    int lineNo = 1;
                    // Renumbering happens only when something was removed. Survivors are ordered
                    // by creation date, then by old line number, and renumbered 1..n so no gaps
                    // remain.
                    if (requirements.Any(f => f.PersistenceStatus == PersistenceStatus.Remove))
                    {
                        requirements.Where(f => f.PersistenceStatus != PersistenceStatus.Remove).OrderBy(f => f.CreateDate).ThenBy(a => a.LineNo).ForEach(f =>
                        {
                            f.LineNo = lineNo.ToString();
                            lineNo++;
                        });
                    }

                    // Numbering for new rows starts after the surviving rows and advances once per
                    // scheme detail, whether or not that detail matched an existing row.
                    lineNo = requirements.Count(f => f.PersistenceStatus != PersistenceStatus.Remove) + 1;
                    schemDtls.ForEach(f =>
                    {
                        // A scheme detail that already has a requirement only gets its Qty
                        // refreshed to PlanQty times OutPut. A detail with no requirement gets a
                        // new row that carries the default rules.
                        var requireData = requirements.FirstOrDefault(a => a.ItemId == f.ItemId && a.ItemExtPropName == f.ItemExtPropName);
                        if (requireData == null)
                        {
                            requireData = new InputRequirement()
                            {
                                Qty = processe.PlanQty * f.OutPut,
                                InventoryProcessId = processe.Id,
                                ItemId = f.ItemId,
                                ItemExtPropName = f.ItemExtPropName,
                                ItemExtProp = f.ItemExtProp,
                                LineNo = lineNo.ToString(),
                                AssignRuleId = assignRule.Id,
                                TurnOverRuleId = turnOverRule.Id,
                                Rate = f.OutPut
                            };

                            requirements.Add(requireData);
                        }
                        else
                        {
                            requireData.Qty = processe.PlanQty * f.OutPut;
                        }
                        lineNo++;
                    });

                }
                else return;

            }
            else
            {
                // An empty result means there was nothing to create or refresh, and the method
                // returns without saving.
                var tempRequires = SetRequireData(processe, assignRule.Id, turnOverRule.Id);
                if (tempRequires == null || tempRequires.Count == 0) return;
                requirements = tempRequires;
            }
            // Saves added, updated and removal-marked rows together, so removals apply in the same
            // save.
            RepositoryFactory.Save(requirements);
        }

        private EntityList<InputRequirement> SetRequireData(InventoryProcess processe, double assignRuleId, double turnOverRuleId)
        {
            var requirements = new EntityList<InputRequirement>();
            // For a non-Group order with no requirements, a single requirement for the order's
            // item is created with Rate 1 and Qty equal to PlanQty.
            if (processe.InputRequirementList.Count == 0)
            {
                var requireData = new InputRequirement()
                {
                    Qty = processe.PlanQty,
                    InventoryProcessId = processe.Id,
                    ItemId = processe.ItemId,
                    ItemExtPropName = processe.ItemExtPropName,
                    ItemExtProp = processe.ItemExtProp,
                    LineNo = "1",
                    AssignRuleId = assignRuleId,
                    TurnOverRuleId = turnOverRuleId,
                    Rate = 1
                };
                requirements.Add(requireData);
            }
            else if (processe.InputRequirementList.Any(f => f.Qty == 0))
            {
                // If any existing requirement has Qty 0, every requirement is reset to PlanQty,
                // not only the zero ones.
                requirements = processe.InputRequirementList;
                requirements.ForEach(f => f.Qty = processe.PlanQty);
            }
            else return new EntityList<InputRequirement>();
            // An empty list tells AfterSaveProcess that nothing needs saving.
            return requirements;
        }

        /// <summary>
        /// 加工
        /// </summary>
        public virtual void ExecuteProcess(double processId, int processLot, bool isFinish)
        {
            // Runs one processing lot. All checks come before the transaction, so a failed check
            // changes nothing.
            var invProcess = RF.GetById<InventoryProcess>(processId);
            if (invProcess == null)
            {
                throw new ValidationException(L10N("单据不存在"));
            }
            // Finished or closed orders are rejected, and so is a processing location that is
            // frozen or disabled.
            if (invProcess.ProcessState == ProcessState.Finish || invProcess.ProcessState == ProcessState.Close)
                throw new ValidationException(L10N("单据已完工或已关闭"));
            if (invProcess.ProcessLocation.IsFrozen || invProcess.ProcessLocation.State == State.Disabled)
                throw new ValidationException(L10N("加工库位已冻结或禁用"));

            // Only unfinished output lines of the requested lot take part. At least one must
            // exist, each must carry an actual quantity, and at least one quantity must be
            // positive.
            var outPuts = invProcess.OutputDetailList.Where(f => !f.ProcessFinish && f.ProcessLot == processLot).ToList();
            if (!outPuts.Any()) throw new ValidationException(L10nFormat("没有找到产出明细,加工批次{0}", processLot));
            if (outPuts.Any(f => !f.AvailableQty.HasValue))
                throw new ValidationException(L10N("产出实际数量必须有值"));
            if (!outPuts.Any(f => f.AvailableQty > 0))
                throw new ValidationException(L10N("产出实际数量必须大于0"));
            // Zero-quantity input lines of the lot are marked for removal. They are deleted when
            // the order is saved inside the transaction, and only positive lines are consumed.
            invProcess.InputDetailList.Where(f => !f.ProcessFinish && f.ProcessLot == processLot && f.InputQty == 0).ForEach(f => f.PersistenceStatus = PersistenceStatus.Remove);
            var inPuts = invProcess.InputDetailList.Where(f => !f.ProcessFinish && f.ProcessLot == processLot && f.InputQty > 0).ToList();
            if (!inPuts.Any()) throw new ValidationException(L10nFormat("没有投入明细，加工批次{0}", processLot));
            // Item ids from both sides are collected so that one stock-data call tells which items
            // are serial-numbered.
            var itemIds = outPuts.Select(a => a.ItemId).ToList();
            itemIds.AddRange(inPuts.Select(a => a.ItemId).ToList());
            //根据ItemId 获取对应的物料库存信息
            var itemStocks = Service.Resolve<ItemExtController>().GetItemStockData(itemIds);
            var serItemIds = itemStocks.Where(f => f.IsSerialNumber.GetValueOrDefault()).Select(f => f.ItemId).ToList();
            var inputSns = invProcess.InputSnList;
            // For serial items the SN quantities attached to an input line must add up exactly to
            // its InputQty. Example: InputQty 5 with SNs of quantity 1+1+1 fails with 3.
            inPuts.Where(f => serItemIds.Contains(f.ItemId)).ForEach(f =>
            {
                var qty = inputSns.Where(a => a.InputDetailId == f.Id).Sum(a => a.Qty);
                if (qty != f.InputQty)
                    throw new ValidationException(L10nFormat("[行号{0}]投入明细的投入数{1}不等于投入序列号数量{2}", f.LineNo, f.InputQty, qty));
            });
            var outPutSns = invProcess.OutputSnList;
            // The same exact-match rule applies to serial output lines, using AvailableQty as the
            // actual produced quantity.
            outPuts.Where(f => serItemIds.Contains(f.ItemId)).ForEach(f =>
            {
                var qty = outPutSns.Where(a => a.OutputDetailId == f.Id).Sum(a => a.Qty);
                if (qty != f.AvailableQty)
                    throw new ValidationException(L10nFormat("[行号{0}]产出明细的实际数{1}不等于产出序列号数量{2}", f.LineNo, f.AvailableQty, qty));
            });
            // Onhand rows are reloaded so each line is checked against current availability, not
            // the AvailableQty stored when the line was created. A missing onhand row also fails.
            var indetailIds = inPuts.Select(f => f.LotLpnOnhandId).ToList();
            var onhands = Service.Resolve<InvOnhandController>().GetLotLpnOnhands(indetailIds, new EagerLoadOptions().LoadWithViewProperty());
            inPuts.ForEach(f =>
            {
                var lpnDB = onhands.FirstOrDefault(a => a.Id == f.LotLpnOnhandId);
                if (lpnDB == null || f.InputQty > lpnDB.AvailableQty)
                {

                    throw new ValidationException(L10nFormat("行号{0}投入数量{1}大于库存可用数{2}", f.LineNo, f.InputQty, lpnDB?.AvailableQty));
                }
            });

            // Every SN attached to the lot's input lines, serial item or not, must currently be
            // Assigned. A count mismatch means at least one is in another state.
            var sns = inputSns.Where(f => inPuts.Select(a => a.Id).Contains(f.InputDetailId)).Select(f => f.Sn).ToList();
            var labelSnCount = Service.Resolve<PackingLabelSnService>().GetLabelSnCount(sns, SNState.Assigned);
            if (labelSnCount != sns.Count)
                throw new ValidationException(L10N("投入序列号状态不是分配"));


            // Output LPNs of "*" or empty count as no pallet. Every other LPN must exist as a pile
            // that is Idle or InUse and that is either at the processing location or has no
            // location.
            var pileLpns = outPuts.Where(f => f.Lpn.IsNotEmpty() && f.Lpn != "*").Select(f => f.Lpn).ToList();
            var piles = Service.Resolve<PileController>().GetPiles(pileLpns);
            if (piles.Count != pileLpns.Count)
                throw new ValidationException(L10N("产出LPN在垛表不存在"));
            if (piles.Any(f => f.PileState != BoxState.Idle && f.PileState != BoxState.InUse))
                throw new ValidationException(L10N("产品LPN在垛表状态不是闲置或使用中"));
            if (piles.Any(f => f.CurLocation.IsNotEmpty() && f.CurLocation != invProcess.ProcessLocation.Code))
                throw new ValidationException(L10N("产品LPN在垛表的位置不是当前加工库位"));
            // An output line needs either an existing lot id or a lot code. SetOutPutDatas creates
            // the lot from the code when no id is present.
            if (outPuts.Any(f => !f.LotId.HasValue && f.LotCode.IsNullOrEmpty()))
                throw new ValidationException(L10N("产出明细没有批次号"));

            using (var transation = DbAccesserFactory.TransactionScope(TransConstant.WMS))
            {
                // The first statement in the transaction is an update on this order's row with no
                // column set, issued before any stock row is touched.
                DB.Update<InventoryProcess>().Where(f => f.Id == invProcess.Id).Execute();

                var user = Service.Resolve<EmployeeController>().GetEmployeeByUserId(AppRuntime.IdentityId);
                //处理投入库存和明细
                SetInputDetailTrans(invProcess, inPuts, user.Code);
                //序列号状态变更为使用
                Service.Resolve<PackingLabelSnService>().UpdatePackingLabelSnState(sns, SNState.Used);
                //投入数量修改后，重新计算投入需求实际数量
                UpdateRequireQty(invProcess.Id);
                //产出库存
                SetOutPutDatas(invProcess, outPuts, user.Code, outPutSns);
                // Group orders advance by the first output line's actual quantity. Other types
                // advance by the total quantity consumed. Example: inputs of 3 and 2 add 5 to
                // ProcessQty.
                if (invProcess.ProcessType == ProcessType.Group)
                {
                    var qty = outPuts.FirstOrDefault().AvailableQty.Value;
                    invProcess.ProcessQty += qty;
                }
                else
                {
                    var qty = inPuts.Sum(f => f.InputQty);
                    invProcess.ProcessQty += qty;

                }
                // Reaching PlanQty moves the order to Processed, or to Finish when the caller
                // asked to finish, which also clears IsProcess. Below PlanQty the order becomes
                // PartProcess.
                if (invProcess.ProcessQty >= invProcess.PlanQty)
                {
                    invProcess.ProcessState = ProcessState.Processed;
                    if (isFinish)
                    {
                        invProcess.ProcessState = ProcessState.Finish;
                        invProcess.IsProcess = false;
                    }
                }
                else
                {
                    invProcess.ProcessState = ProcessState.PartProcess;
                }
                RepositoryFactory.Save(invProcess);
                // Input and output LPNs are handed together to UpdateLpns. Each pallet is then set
                // to in use or idle depending on whether stock remains on it.
                pileLpns.AddRange(inPuts.Select(f => f.Lpn).ToList());
                UpdateLpns(pileLpns, invProcess);
                transation.Complete();

            }
        }

        /// <summary>
        /// 投入明细处理
        /// </summary>
        private void SetInputDetailTrans(InventoryProcess invProcess, List<InputDetail> inputs, string empCode)
        {
            inputs.ForEach(f =>
            {
                // Each onhand row is reloaded by id and checked again inside the transaction. Qty
                // and AvailableQty drop by the same amount.
                var lpnDB = RF.GetById<LotLpnOnhand>(f.LotLpnOnhandId, new EagerLoadOptions().LoadWithViewProperty());
                if (lpnDB.AvailableQty < f.InputQty)
                    throw new ValidationException(L10N("库存可用数不足"));
                lpnDB.AvailableQty = lpnDB.AvailableQty - f.InputQty;
                lpnDB.Qty = lpnDB.Qty - f.InputQty;
                RepositoryFactory.Save(lpnDB);
                // The lot-level and location-level totals are reduced next. ReduceLotOnhand throws
                // if either total row is missing, which rolls back the whole run.
                ReduceLotOnhand(lpnDB, f.InputQty);
                //添加事务处理
                var tranData = SetInvTransaction(invProcess, lpnDB, empCode);
                tranData.FromLpn = lpnDB.Lpn;
                tranData.FromOnhandState = lpnDB.State;
                tranData.Qty = f.InputQty;
                tranData.TransactionType = TransactionType.InvProcessConsume;
                tranData.BillDtlId = f.Id;
                tranData.BillDtlNo = f.LineNo;
                // The finished flag is set on the line held in the order's list, and the order is
                // saved later in ExecuteProcess. A consumed line is then excluded from later runs
                // and queries.
                f.ProcessFinish = true;
                RepositoryFactory.Save(tranData);
            });
        }

        /// <summary>
        /// 设置事务处理基本数据
        /// </summary>
        private InvTransaction SetInvTransaction(InventoryProcess invProcess, LotLpnOnhand onhand, string empCode)
        {
            // Source and target are both the processing location, because stock only changes form
            // in place. Callers then fill LPN, onhand state, quantity, type and detail line.
            var tranData = new InvTransaction();
            tranData.FromWarehouseId = invProcess.ProcessLocation.WarehouseId;
            tranData.FromAreaId = invProcess.ProcessLocation.AreaId;
            tranData.FromLocationId = invProcess.ProcessLocation.Id;
            tranData.ToWarehouseId = invProcess.ProcessLocation.WarehouseId;
            tranData.ToAreaId = invProcess.ProcessLocation.AreaId;
            tranData.ToLocationId = invProcess.ProcessLocation.Id;
            tranData.ItemExtProp = onhand.ItemExtProp;
            tranData.ItemExtPropName = onhand.ItemExtPropName;
            tranData.OrderType = Core.Enums.OrderType.InventoryProcess;
            tranData.SpecialTransMark = SpecialTransMark.UnUploadItem;
            tranData.Item = onhand.Item;
            tranData.ItemCode = onhand.Item.Code;
            tranData.ItemName = onhand.Item.Name;
            tranData.UnitId = onhand.Item.UnitId;
            tranData.StorerCode = onhand.StorerCode;
            tranData.Lot = onhand.Lot;
            tranData.LotCode = onhand.LotCode;
            tranData.TransactionDate = DateTime.Now;
            tranData.UploadFlag = false;
            tranData.BillId = invProcess.Id;
            tranData.BillNo = invProcess.No;
            tranData.ProjectNo = onhand.ProjectNo;
            tranData.TaskNo = onhand.TaskNo;
            tranData.EmployeeNo = empCode;
            return tranData;
        }

        private void SetOutPutDatas(InventoryProcess invProcess, List<OutputDetail> outPuts, string empCode, EntityList<OutputSn> outputSns)
        {
            // Lot codes are collected only for outputs without a lot id. A matching existing lot
            // later forces a newly generated code.
            var invtLotCode = outPuts.Where(a => !a.LotId.HasValue && a.LotCode.IsNotEmpty()).Select(a => a.LotCode).ToList();
            var lots = Service.Resolve<LotController>().GetLots(invtLotCode);
            //获取序列号
            var outLabelSns = Service.Resolve<PackingLabelSnService>().GetPackingLabelSns(outputSns.Select(a => a.Sn).ToList());
            var outdtlIds = outPuts.Select(f => f.Id).ToList();
            // Labels are fetched by output detail ids with source type "InventoryProcess".
            // SetLabelLot and AddPackingLabelSn update and use the same list.
            var outLabels = Service.Resolve<PackingLabelExService>().GetEffectiveLabels(outdtlIds, "InventoryProcess");
            var itemIds = outPuts.Select(f => f.ItemId).ToList();
            // Serial item ids decide which output SNs become label SN rows.
            var serItems = Service.Resolve<ItemExtController>().GetSerialItemStockDatas(itemIds).Select(f => f.ItemId).ToList();
            var outputLabelSns = new EntityList<PackingLabelSn>();
            outPuts.ForEach(f =>
            {
                // Every output line is marked finished and its remaining quantity is reduced,
                // floored at 0. Example: LessQty 4 and actual 6 give 0. A line with actual 0 then
                // stops here and makes no stock or transaction.
                f.ProcessFinish = true;
                f.LessQty -= f.AvailableQty.Value;
                if (f.LessQty < 0)
                {
                    f.LessQty = 0;
                }
                if (f.AvailableQty == 0)
                {
                    return;
                }
                bool isHasLpnOn = false;
                LotLpnOnhand onHand = new LotLpnOnhand();
                // With a known lot, the code first looks for an existing lot/LPN onhand with the
                // same location, item, lot, storer, LPN, project, task, state and extended
                // property, and adds to it.
                if (f.LotId.HasValue)
                {

                    var ons = Service.Resolve<InvOnhandController>().GetLotLpnOnhands(
                       warehouseId: null, areaId: null, loacationId: invProcess.ProcessLocationId, itemId: f.ItemId,
                       lotId: f.LotId.Value, shipperCode: invProcess.ShipperCode, lpn: f.Lpn,
                       projectNo: f.ProjectNo, taskNo: f.TaskNo,
                       isToConsign: false, state: f.OnhandState,
                       itemExtProp: f.ItemExtProp, ext5: "", ext6: "");
                    if (ons.Any())
                    {
                        var on = ons.FirstOrDefault();
                        on.AvailableQty += f.AvailableQty.Value;
                        on.Qty += f.AvailableQty.Value;
                        isHasLpnOn = true;
                        onHand = on;
                        RepositoryFactory.Save(onHand);
                        //添加批次
                        AddLotOnhand(onHand, f.AvailableQty.Value);
                    }
                }
                if (!isHasLpnOn)
                {
                    if (!f.LotId.HasValue)
                    {
                        // If the typed lot code already exists as a lot, a fresh code comes from
                        // the item's batch program. If that code is taken too, the run fails
                        // instead of sharing a lot.
                        if (lots.Any(a => a.Code == f.LotCode))
                        {
                            var itemstock = Service.Resolve<ItemExtController>().GetItemStockData(f.ItemId);
                            var newCode = Service.Resolve<ItemBatchProgramController>().GetBatchCode(itemstock.ItemBatchProgramId.Value, string.Empty, f.Item.Code, string.Empty);
                            var tempLot = Service.Resolve<LotController>().GetLot(newCode);
                            if (tempLot != null)
                            {
                                throw new ValidationException(L10nFormat("新生成的批次号已经被使用，请检查批次方案生成规则[物料{0},批次方案{1}]", f.Item.Code, itemstock.ItemBatchProgram.Code));
                            }
                            f.LotCode = newCode;
                        }
                        // A new lot is created from the output line's attributes. Its id and code
                        // are written back to the line, which the new onhand row then uses.
                        f.Lot = InsertLot(f, invProcess.ShipperCode);
                        f.LotCode = f.Lot.Code;
                        f.LotId = f.Lot.Id;
                    }

                    // A new onhand row is placed at the processing location under the order's
                    // storer. Qty and AvailableQty both equal the produced amount.
                    LotLpnOnhand lpnOn = new LotLpnOnhand()
                    {
                        Item = f.Item,
                        ItemId = f.ItemId,
                        ItemExtPropName = f.ItemExtPropName,
                        ItemExtProp = f.ItemExtProp,
                        LotId = f.LotId.Value,
                        Lot = f.Lot,
                        LotCode = f.LotCode,
                        Lpn = f.Lpn,
                        ProjectNo = f.ProjectNo,
                        Qty = f.AvailableQty.Value,
                        AvailableQty = f.AvailableQty.Value,
                        State = f.OnhandState,
                        StorageAreaId = invProcess.ProcessLocation.AreaId,
                        StorageLocationId = invProcess.ProcessLocationId.Value,
                        StorerCode = invProcess.ShipperCode,
                        WarehouseId = invProcess.ProcessLocation.WarehouseId,
                        TaskNo = f.TaskNo,
                    };

                    onHand = lpnOn;
                    AddLotOnhand(lpnOn, f.AvailableQty.Value);
                    RepositoryFactory.Save(lpnOn);

                }
                // The line records which onhand row received the output, whether that row was
                // reused or newly created.
                f.LotLpnOnhandId = onHand.Id;
                var tranData = SetInvTransaction(invProcess, onHand, empCode);
                tranData.ToLpn = onHand.Lpn;
                tranData.ToOnhandState = onHand.State;
                tranData.Qty = f.AvailableQty.Value;
                tranData.TransactionType = TransactionType.InvProcessPut;
                tranData.BillDtlId = f.Id;
                tranData.BillDtlNo = f.LineNo;
                RepositoryFactory.Save(tranData);

                //库存对应的标签及序列号
                AddPackingLabelSn(onHand, outputSns, f.Id, outLabels, serItems, outputLabelSns);
                //更新成品标签批次信息
                SetLabelLot(onHand, outLabels, f.Id);
            });
            // Label SNs collected across all lines are inserted in one call. Then a log entry is
            // written for every effective label of these outputs.
            RepositoryFactory.Save(outLabelSns);
            Service.Resolve<PackingLabelSnService>().InsertPackingLabelSns(outputLabelSns);
            Service.Resolve<PackingLabelLogService>().InsertPackingLabelLogs(outLabels.Select(a => a.Id).ToList(), OperateType.InventoryProcess);
        }

        /// <summary>
        /// 库存批次
        /// </summary>
        private LotOnhand GetLotOnhand(LotLpnOnhand lpnOnhand)
        {
            // The lot-level total is keyed by location, item, lot code, storer, task and project,
            // the same key used for the location-level lookup below except for the lot code.
            return Service.Resolve<InvOnhandController>().GetLotOnhand(lpnOnhand.StorageLocationId, lpnOnhand.ItemId, lpnOnhand.LotCode,
                new InvOptionalParam() { StorerCode = lpnOnhand.StorerCode, TaskNo = lpnOnhand.TaskNo, ProjectNo = lpnOnhand.ProjectNo });
        }

        /// <summary>
        /// 获取库位库存
        /// </summary>
        private LocationOnhand GetLocationOnhand(LotLpnOnhand lpnOnhand)
        {
            return Service.Resolve<InvOnhandController>().GetLocationOnhand(lpnOnhand.StorageLocationId, lpnOnhand.ItemId,
                new InvOptionalParam() { StorerCode = lpnOnhand.StorerCode, TaskNo = lpnOnhand.TaskNo, ProjectNo = lpnOnhand.ProjectNo });
        }

        /// <summary>
        /// 增加库存批次
        /// </summary>
        private void AddLotOnhand(LotLpnOnhand lpnOnhand, decimal qty)
        {
            // Adds to the lot-level total, or creates it if missing. The location-level total is
            // then handled the same way, so both aggregates follow each LPN-level change.
            var lotOnhand = GetLotOnhand(lpnOnhand);
            if (lotOnhand == null)
            {
                LotOnhand tempLotOn = new LotOnhand()
                {
                    LotId = lpnOnhand.LotId,
                    LotCode = lpnOnhand.LotCode,
                    StorageLocationId = lpnOnhand.StorageLocationId,
                    ProjectNo = lpnOnhand.ProjectNo,
                    TaskNo = lpnOnhand.TaskNo,
                    Qty = qty,
                    AvailableQty = lpnOnhand.AvailableQty,
                    ItemId = lpnOnhand.ItemId,
                    StorerCode = lpnOnhand.StorerCode,
                    WarehouseId = lpnOnhand.WarehouseId,
                    StorageAreaId = lpnOnhand.StorageAreaId
                };
                RepositoryFactory.Save(tempLotOn);
            }
            else
            {
                lotOnhand.AvailableQty += qty;
                lotOnhand.Qty += qty;
                RepositoryFactory.Save(lotOnhand);
            }

            //库位库存
            var locOnhand = GetLocationOnhand(lpnOnhand);
            if (locOnhand == null)
            {
                LocationOnhand tempLocOn = new LocationOnhand()
                {
                    StorageLocationId = lpnOnhand.StorageLocationId,
                    ProjectNo = lpnOnhand.ProjectNo,
                    TaskNo = lpnOnhand.TaskNo,
                    Qty = qty,
                    AvailableQty = lpnOnhand.AvailableQty,
                    ItemId = lpnOnhand.ItemId,
                    StorerCode = lpnOnhand.StorerCode,
                    WarehouseId = lpnOnhand.WarehouseId,
                    StorageAreaId = lpnOnhand.StorageAreaId
                };
                RepositoryFactory.Save(tempLocOn);
            }
            else
            {
                locOnhand.AvailableQty += qty;
                locOnhand.Qty += qty;
                RepositoryFactory.Save(locOnhand);
            }
        }

        /// <summary>
        /// 减少库存批次
        /// </summary>
        private void ReduceLotOnhand(LotLpnOnhand lpnOnhand, decimal qty)
        {

            // Mirror of AddLotOnhand for consumption. Both aggregate rows must already exist,
            // otherwise a ValidationException aborts the transaction.
            var lotOnhand = GetLotOnhand(lpnOnhand);
            if (lotOnhand != null)
            {
                lotOnhand.AvailableQty -= qty;
                lotOnhand.Qty -= qty;
                RepositoryFactory.Save(lotOnhand);
            }
            else
            {
                throw new ValidationException(L10N("没有批次库存数据"));
            }

            //库位库存
            var locOnhand = GetLocationOnhand(lpnOnhand);
            if (locOnhand != null)
            {
                locOnhand.AvailableQty -= qty;
                locOnhand.Qty -= qty;
                RepositoryFactory.Save(locOnhand);
            }
            else
            {
                throw new ValidationException(L10N("没有库位库存数据"));
            }
        }

        /// <summary>
        /// 增加成品标签序列号
        /// </summary>
        private void AddPackingLabelSn(LotLpnOnhand lpnOnhand, EntityList<OutputSn> outputSns, double outDtlId, EntityList<PackingLabelEx> outLabels, List<double> serItems, EntityList<PackingLabelSn> packingLabelSns)
        {
            // Each output SN of this line must match an effective label by label number. A missing
            // label throws.
            var labelSns = outputSns.Where(a => a.OutputDetailId == outDtlId).ToList();
            labelSns.ForEach(a =>
            {
                var label = outLabels.FirstOrDefault(b => b.No == a.Sn);
                if (label == null)
                    throw new ValidationException(L10nFormat("标签不存在{0}", a.Sn));
                // Only serial items get a label SN row. It starts as Unused at the onhand's
                // location, LPN and state.
                if (serItems.Contains(a.ItemId))
                {
                    var labelSn = new PackingLabelSn()
                    {
                        PackingLabelId = label.Id,
                        ItemId = a.ItemId,
                        Sn = a.Sn,
                        Lpn = lpnOnhand.Lpn,
                        OnhandState = lpnOnhand.State,
                        ProjectNo = lpnOnhand.ProjectNo,
                        SNState = SNState.Unused,
                        StorageLocationId = lpnOnhand.StorageLocationId,
                        StorerCode = lpnOnhand.StorerCode,
                        TaskNo = lpnOnhand.TaskNo,
                        WarehouseId = lpnOnhand.WarehouseId,
                        ItemExtProp = lpnOnhand.ItemExtProp,
                        ItemExtPropName = lpnOnhand.ItemExtPropName
                    };
                    packingLabelSns.Add(labelSn);
                }
            });
        }

        private void SetLabelLot(LotLpnOnhand lpnOnhand, EntityList<PackingLabelEx> outLabels, double outDtlId)
        {
            // Copies lot code, the twelve lot attributes and the extended property onto every
            // label sourced from this output line. This relies on the onhand's Lot being loaded.
            outLabels.Where(f => f.SourceId == outDtlId).ForEach(label =>
            {
                label.Lot = lpnOnhand.LotCode;
                label.ProductionDate = lpnOnhand.Lot.LotAtt01;
                label.InvalidDate = lpnOnhand.Lot.LotAtt02;
                label.CollectTime = lpnOnhand.Lot.LotAtt03;
                label.ProductBatch = lpnOnhand.Lot.LotAtt04;
                label.LotAtt05 = lpnOnhand.Lot.LotAtt05;
                label.LotAtt06 = lpnOnhand.Lot.LotAtt06;
                label.LotAtt07 = lpnOnhand.Lot.LotAtt07;
                label.LotAtt08 = lpnOnhand.Lot.LotAtt08;
                label.LotAtt09 = lpnOnhand.Lot.LotAtt09;
                label.LotAtt10 = lpnOnhand.Lot.LotAtt10;
                label.LotAtt11 = lpnOnhand.Lot.LotAtt11;
                label.LotAtt12 = lpnOnhand.Lot.LotAtt12;
                label.ItemExtProp = lpnOnhand.ItemExtProp;
                label.ItemExtPropName = lpnOnhand.ItemExtPropName;
                RepositoryFactory.Save(label);
            });
        }

        /// <summary>
        /// 插入批次
        /// </summary>
        private CYVIVO.Inventory.Commom.Lot InsertLot(OutputDetail outDtl, string storerCode)
        {
            // Lot quantity is the produced quantity, and the lot is saved at once so its id can be
            // assigned to the output line.
            CYVIVO.Inventory.Commom.Lot lot = new CYVIVO.Inventory.Commom.Lot();
            lot.Code = outDtl.LotCode;
            lot.Qty = outDtl.AvailableQty.Value;
            lot.ItemId = outDtl.ItemId;
            lot.ItemExtPropName = outDtl.ItemExtPropName;
            lot.LotAtt01 = outDtl.LotAtt01;
            lot.LotAtt02 = outDtl.LotAtt02;
            lot.LotAtt03 = outDtl.LotAtt03;
            lot.LotAtt04 = outDtl.LotAtt04;
            lot.LotAtt05 = outDtl.LotAtt05;
            lot.LotAtt06 = outDtl.LotAtt06;
            lot.LotAtt07 = outDtl.LotAtt07;
            lot.LotAtt08 = outDtl.LotAtt08;
            lot.LotAtt09 = outDtl.LotAtt09;
            lot.LotAtt10 = outDtl.LotAtt10;
            lot.LotAtt11 = outDtl.LotAtt11;
            lot.LotAtt12 = outDtl.LotAtt12;
            lot.ItemExtProp = outDtl.ItemExtProp;
            lot.StorerCode = storerCode;
            RepositoryFactory.Save(lot);
            return lot;
        }

        /// <summary>
        /// 更新托盘信息
        /// </summary>
        private void UpdateLpns(List<string> lpns, InventoryProcess invProcess)
        {
            // LPNs that still carry stock after the run are set to InUse at the processing
            // location for this order. Emptied LPNs go back to Idle with order, business type and
            // item state cleared.
            var useLpns = Service.Resolve<InvOnhandController>().GetLotLpnOnhandByLpns(lpns);
            var notuseLpns = lpns.Where(a => !useLpns.Contains(a)).ToList();
            var piles = Service.Resolve<PileController>().GetPiles(lpns);
            piles.Where(f => useLpns.Contains(f.Code)).ForEach(f =>
            {
                f.PileState = BoxState.InUse;
                f.BillNo = invProcess.No;
                f.BusinessType = BusinessType.InvProcess;
                f.CurLocation = invProcess.ProcessLocation.Code;
                f.ItemState = CYVIVO.Inventory.Piles.ItemState.IN;
            });
            piles.Where(f => notuseLpns.Contains(f.Code)).ForEach(f =>
            {
                f.PileState = BoxState.Idle;
                f.BillNo = "";
                f.BusinessType = null;
                f.ItemState = null;
            });
            RepositoryFactory.Save(piles);
            // Separate pile logs are written for the occupied set and the emptied set, each with
            // its own state and business type.
            Service.Resolve<PileController>().CreatePileLogs(piles.Where(f => useLpns.Contains(f.Code)).ToList(), PileOpType.ReceiveImport, BoxState.InUse, CYVIVO.Inventory.Piles.ItemState.IN, new CYVIVO.Inventory.Piles.Data.PileData() { BillNo = invProcess.No, CurLocation = invProcess.ProcessLocation.Code }, BusinessType.InvProcess);
            Service.Resolve<PileController>().CreatePileLogs(piles.Where(f => notuseLpns.Contains(f.Code)).ToList(), PileOpType.ReceiveImport, BoxState.Idle, CYVIVO.Inventory.Piles.ItemState.Unloading, new CYVIVO.Inventory.Piles.Data.PileData() { BillNo = invProcess.No, CurLocation = invProcess.ProcessLocation.Code }, BusinessType.InvProcessRe);

        }
        #endregion

        /// <summary>
        /// 审核
        /// </summary>
        public virtual void AuditInventoryProcess(List<double> processIdList)
        {
            var processOrders = GetInventoryProcesses(processIdList);

            // Audit is all-or-nothing: if any listed order is not in Create state, none is
            // audited.
            if (processOrders.Any(a => a.ProcessState != ProcessState.Create))
                throw new ValidationException(L10N("单据的状态不是[创建]，不能审核"));

            var invProcesss = GetInventoryProcesses(processIdList);
            invProcesss.ForEach(p =>
            {
                p.ProcessState = ProcessState.Audit;
            });
            RepositoryFactory.Save(invProcesss);
        }

        /// <summary>
        /// 关闭
        /// </summary>
        public virtual void CloseProcess(List<double> processIds)
        {

            using (var tran = DbAccesserFactory.TransactionScope(TransConstant.WMS))
            {
                // Only orders in Audit state are closed. Others in the list are skipped silently,
                // and the same state condition is repeated in the bulk update.
                var closeIds = GetInventoryProcesses(processIds).Where(f => f.ProcessState == ProcessState.Audit).Select(f => f.Id).ToList();
                DB.Update<InventoryProcess>()
                    .Where(f => processIds.Contains(f.Id) && f.ProcessState == ProcessState.Audit)
                    .Set(f => f.ProcessState, ProcessState.Close)
                    .Set(f => f.IsProcess, false)
                    .Set(f => f.CloseById, AppRuntime.IdentityId)
                    .Set(f => f.CloseTime, DateTime.Now)
                    .Set(f => f.UpdateBy, AppRuntime.IdentityId)
                    .Set(f => f.UpdateDate, DateTime.Now).Execute();
                // SNs on unconsumed input lines of the closed orders are released with
                // isFromDelete false: labels and assignments are restored and SN state goes back
                // to Unused, but the input SN rows stay.
                var notFinishInputSns = GetNotFinishInputSns(closeIds);
                if (notFinishInputSns.Count > 0)
                    DeleteInputSn(notFinishInputSns.Select(a => a.Id).ToList(), false);
                tran.Complete();
            }
        }

        /// <summary>
        /// 完工
        /// </summary>
        public virtual void FinishProcess(List<double> processIds)
        {
            using (var tran = DbAccesserFactory.TransactionScope(TransConstant.WMS))
            {
                // Only orders that have been processed at least partly can be finished, and others
                // are skipped. Released SNs are handled as in CloseProcess.
                var finishIds = GetInventoryProcesses(processIds).Where(f => f.ProcessState == ProcessState.PartProcess || f.ProcessState == ProcessState.Processed).Select(f => f.Id).ToList();
                DB.Update<InventoryProcess>()
                    .Where(f => processIds.Contains(f.Id) && (f.ProcessState == ProcessState.PartProcess || f.ProcessState == ProcessState.Processed))
                    .Set(f => f.ProcessState, ProcessState.Finish)
                    .Set(f => f.IsProcess, false)
                    .Set(f => f.UpdateBy, AppRuntime.IdentityId)
                    .Set(f => f.UpdateDate, DateTime.Now).Execute();
                var notFinishInputSns = GetNotFinishInputSns(finishIds);
                if (notFinishInputSns.Count > 0)
                    DeleteInputSn(notFinishInputSns.Select(a => a.Id).ToList(), false);
                tran.Complete();
            }
        }

        /// <summary>
        /// 根据投入计算产出量
        /// </summary>
        public virtual List<OutputQtyData> InputAcutQty(double processId)
        {
            var rst = new List<OutputQtyData>();
            var invProcess = RF.GetById<InventoryProcess>(processId);
            using (var tran = DbAccesserFactory.TransactionScope(TransConstant.WMS))
            {
                // Computes the output quantity implied by the current unfinished inputs and
                // returns it. The AvailableQty values set on output lines here are not saved by
                // this method.
                var inputDetails = invProcess.InputDetailList.Where(f => !f.ProcessFinish);
                var lockIds = inputDetails.Select(f => f.Id).ToList();
                // Issues an update with no column set on the unfinished input lines, before the
                // output lines are read.
                DB.Update<InputDetail>().Where(p => lockIds.Contains(p.Id)).Execute();

                decimal rstOutQty = default(decimal);
                // Output lines come from GetOutputDetailByExecutes with isFromAct true, which may
                // add unsaved new lines but skips batch attribute setup.
                var outDetails = GetOutputDetailByExecutes(processId, true);
                if (outDetails == null || !outDetails.Any())
                {
                    throw new ValidationException(L10N("产出明细不存在"));
                }
                // Every requirement must be covered by at least one unfinished input line with the
                // same item and extended property, otherwise the calculation throws.
                invProcess.InputRequirementList.ForEach(p =>
                {
                    var inPuts = inputDetails.Where(f => f.ItemId == p.ItemId && f.ItemExtPropName == p.ItemExtPropName).ToList();
                    if (inPuts.Count == 0)
                    {
                        throw new ValidationException(L10nFormat("当前投入明细缺少[物料{0}，物料扩展属性{1}]", p.Item.Code, p.ItemExtPropName));
                    }
                    var inQty = inPuts.Sum(a => a.InputQty);
                    if (invProcess.ProcessType == ProcessType.Group)
                    {
                        // For Group orders each requirement gives input divided by Rate, and the
                        // smallest result wins. Example: A with input 10 and Rate 2 gives 5, B
                        // with input 1 and Rate 0.5 gives 2, so the output is 2.
                        if (p.Rate <= 0) throw new ValidationException(L10N("投入需求记录的单耗数据有误"));
                        var outQty = inQty / p.Rate;
                        if (rstOutQty > outQty|| rstOutQty==default(decimal))
                            rstOutQty = outQty;
                    }
                    else if (invProcess.ProcessType == ProcessType.Dismantle)
                    {
                        var schemeDtls = Service.Resolve<ProcessSchemeController>().GetProcessSchemeDetails(invProcess.ProcessSchemeId.Value);
                        // Dismantle orders set each scheme item's output to input times the scheme
                        // OutPut. Example: input 4 and OutPut 2.5 give 10. Each scheme item must
                        // have an output line.
                        schemeDtls.ForEach(f =>
                       {
                           var outDetail = outDetails.FirstOrDefault(a => a.ItemId == f.ItemId && a.ItemExtPropName == f.ItemExtPropName);
                           if (outDetail == null)
                               throw new ValidationException(L10nFormat("产出明细清单没有方案对应的记录[物料{0},物料扩展属性{1}]", f.Item.Code, f.ItemExtPropName));
                           outDetail.AvailableQty = inQty * f.OutPut;
                           rst.Add(new OutputQtyData() { ItemId = outDetail.ItemId, Qty = outDetail.AvailableQty.Value, ItemExtPropName = outDetail.ItemExtPropName });
                       });
                    }
                    else
                    {
                        // For the remaining types the output equals the input. With several
                        // requirements, the last one processed decides.
                        rstOutQty = inQty;
                    }
                });
                // Group and transform types report a single figure, written to the first output
                // line only.
                if (invProcess.ProcessType == ProcessType.Group || invProcess.ProcessType == ProcessType.TransformLot || invProcess.ProcessType == ProcessType.TransformItem)
                {
                    var outDetail = outDetails.FirstOrDefault();
                    if (outDetail != null)
                    {
                        outDetail.AvailableQty = rstOutQty;
                        rst.Add(new OutputQtyData() { ItemId = outDetail.ItemId, Qty = outDetail.AvailableQty.Value, ItemExtPropName = outDetail.ItemExtPropName });
                    }
                }

                return rst;
            }
        }

        /// <summary>
        /// 执行明细
        /// </summary>
        public virtual EntityList<OutputDetail> GetOutputDetailByExecutes(double id, bool isFromAct = false, PagingInfo pagingInfo = null)
        {
            // Returns the unfinished output lines. When every line is finished, except for
            // TransformItem orders, new unsaved lines are prepared for the next lot.
            var invProcess = RF.GetById<InventoryProcess>(id, new EagerLoadOptions().LoadWithViewProperty());
            var query = this.Query<OutputDetail>().Where(p => p.InventoryProcessId == id);
            var outPuts = query.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            if (invProcess.ProcessType != ProcessType.TransformItem && !outPuts.Any(f => !f.ProcessFinish))
            {
                int lotCount = 1;
                // The next lot number is one past the highest existing ProcessLot, or 1 when none
                // has one.
                if (outPuts.Any(f => f.ProcessLot.HasValue))
                    lotCount = outPuts.Where(f => f.ProcessLot.HasValue).Max(f => f.ProcessLot.Value) + 1;
                if (invProcess.ProcessType == ProcessType.Dismantle)
                {
                    if (!invProcess.ProcessSchemeId.HasValue) return new EntityList<OutputDetail>();
                    var schemeDtls = Service.Resolve<ProcessSchemeController>().GetProcessSchemeDetails(invProcess.ProcessSchemeId.Value);
                    if (schemeDtls.Count > 0)
                    {
                        // Dismantle orders get one line per scheme detail, numbered after the
                        // existing lines. LessQty is the remaining plan times OutPut, floored at
                        // 0. Example: plan 10, processed 4, OutPut 3 gives 18.
                        int lineNo = outPuts.Count + 1;
                        schemeDtls.ForEach(p =>
                        {
                            var outdetail = new OutputDetail()
                            {
                                ProcessLot = lotCount,
                                ItemId = p.ItemId,
                                ItemCode = p.ItemCode,
                                ItemName = p.ItemName,
                                ItemExtPropName = p.ItemExtPropName,
                                ItemExtProp = p.ItemExtProp,
                                ItemSpecificationModel = p.ItemSpecificationModel,
                                InventoryProcessId = invProcess.Id,
                                ProcessType = invProcess.ProcessType,
                                ItemUnit = p.ItemUnitName,
                                LineNo = lineNo.ToString(),
                                PlanQty = invProcess.PlanQty * p.OutPut,
                                LessQty = (invProcess.PlanQty - invProcess.ProcessQty) * p.OutPut,
                                OnhandState = OnhandState.OnhandNormal,
                                StorageLocationCode = invProcess.LocCode,
                                StorerCode = invProcess.ShipperCode,
                                ProjectNo = "*",
                                TaskNo = "*",
                                Lpn = "*",
                                Item = p.Item,
                            };
                            if (outdetail.LessQty < 0)
                                outdetail.LessQty = 0;
                            outPuts.Add(outdetail);
                            lineNo++;
                        });
                    }
                }
                else
                {
                    // Other types get one line for the order's own item, with remaining quantity
                    // PlanQty minus ProcessQty, floored at 0. "*" marks no LPN, project or task.
                    OutputDetail detail = new OutputDetail()
                    {
                        ProcessLot = lotCount,
                        ItemId = invProcess.ItemId,
                        ItemCode = invProcess.ItemCode,
                        ItemName = invProcess.ItemName,
                        ItemExtPropName = invProcess.ItemExtPropName,
                        ItemExtProp = invProcess.ItemExtProp,
                        ItemSpecificationModel = invProcess.ItemSpec,
                        InventoryProcessId = invProcess.Id,
                        ProcessType = invProcess.ProcessType,
                        ItemUnit = invProcess.ItemUnitName,
                        LineNo = (outPuts.Count + 1).ToString(),
                        PlanQty = invProcess.PlanQty,
                        LessQty = invProcess.PlanQty - invProcess.ProcessQty,
                        Lpn = "*",
                        OnhandState = OnhandState.OnhandNormal,
                        StorerCode = invProcess.ShipperCode,
                        ProjectNo = "*",
                        TaskNo = "*",
                        StorageLocationCode = invProcess.LocCode,
                        Item = invProcess.Item
                    };
                    if (detail.LessQty < 0)
                        detail.LessQty = 0;
                    outPuts.Add(detail);
                }
            }
            // Batch attribute rules are attached only for screen callers. InputAcutQty passes true
            // to skip them.
            if (!isFromAct)
                SetLotAttr(outPuts.Where(f => !f.ProcessFinish).AsEntityList());
            return outPuts.Where(f => !f.ProcessFinish).AsEntityList();
        }

        /// <summary>
        /// 设置批次属性
        /// </summary>
        private void SetLotAttr(EntityList<OutputDetail> datas)
        {
            // Stock data and batch-program details are fetched once for all distinct items and
            // then matched per line.
            var itemIds = datas.Select(f => f.ItemId).Distinct().ToList();
            var itemStocks = Service.Resolve<ItemExtController>().GetItemStockData(itemIds);
            var itemBatchDtls = Service.Resolve<ItemBatchProgramController>().GetItemBatchProgramDetails(itemIds);
            datas.ForEach(data =>
            {
                var itemId = data.ItemId;
                var itemStockData = itemStocks.FirstOrDefault(a => a.ItemId == itemId);
                Dictionary<string, InputType> dic = new Dictionary<string, InputType>();
                // Only batch-managed items that have a batch program are touched. Lines for other
                // items keep their attribute settings unchanged.
                if (itemStockData != null && itemStockData.IsBatch.HasValue
                                          && itemStockData.IsBatch.Value && itemStockData.ItemBatchProgramId.HasValue)
                {
                    //加载物料的批次属性
                    data.IsBatch = itemStockData.IsBatch.GetValueOrDefault();
                    var batchs = itemBatchDtls.Where(f => f.ItemBatchProgramId == itemStockData.ItemBatchProgramId.Value).ToList();
                    if (batchs.Count > 0)
                    {
                        data.ShelfLife = itemStockData.ShelfLife.GetValueOrDefault();
                        data.ShelfLifeUnit = itemStockData.ShelfLifeUnit;
                        // Newly created lines default production date to now and expiry to the
                        // date computed from the item's shelf life.
                        if (data.PersistenceStatus == PersistenceStatus.Create)
                        {
                            data.LotAtt01 = DateTime.Now;
                            data.LotAtt02 = Service.Resolve<ItemExtController>().ComputeEndDate(itemStockData, DateTime.Now);
                        }
                        // The dictionary is keyed by program detail code. A duplicate code throws
                        // in Add, and the lookups below need LotAtt01 through LotAtt12 all
                        // present, otherwise the indexer throws KeyNotFoundException.
                        for (int i = 0; i < batchs.Count; i++)
                        {
                            dic.Add(batchs[i].Code, batchs[i].InputType);
                        }
                        data.IsProductDate = dic["LotAtt01"];
                        data.IsInvalidDate = dic["LotAtt02"];
                        data.IsCollectDate = dic["LotAtt03"];
                        data.IsProductBatch = dic["LotAtt04"];
                        data.IsBatchArr05 = dic["LotAtt05"];
                        data.IsBatchArr06 = dic["LotAtt06"];
                        data.IsBatchArr07 = dic["LotAtt07"];
                        data.IsBatchArr08 = dic["LotAtt08"];
                        data.IsBatchArr09 = dic["LotAtt09"];
                        data.IsBatchArr10 = dic["LotAtt10"];
                        data.IsBatchArr11 = dic["LotAtt11"];
                        data.IsBatchArr12 = dic["LotAtt12"];
                    }
                    else
                    {
                        // A batch program with no details disables all twelve lot attribute
                        // inputs.
                        data.IsProductDate = InputType.Disable;
                        data.IsInvalidDate = InputType.Disable;
                        data.IsCollectDate = InputType.Disable;
                        data.IsProductBatch = InputType.Disable;
                        data.IsBatchArr05 = InputType.Disable;
                        data.IsBatchArr06 = InputType.Disable;
                        data.IsBatchArr07 = InputType.Disable;
                        data.IsBatchArr08 = InputType.Disable;
                        data.IsBatchArr09 = InputType.Disable;
                        data.IsBatchArr10 = InputType.Disable;
                        data.IsBatchArr11 = InputType.Disable;
                        data.IsBatchArr12 = InputType.Disable;
                    }

                }

            });
        }
        #endregion

        #region 需求清单操作

        /// <summary>
        /// 按照策略分配库存
        /// </summary>
        public virtual void AssignOnhand(double invProcessId, int processLot, bool isAllowLess)
        {
            // A processing location is required because assignment only takes stock from that
            // location.
            var invProcess = RF.GetById<InventoryProcess>(invProcessId);
            if (invProcess.ProcessLocationId == null || invProcess.ProcessLocationId == 0)
                throw new ValidationException(L10N("加工库位不能为空"));
            // The lot cannot be reassigned while SNs are still attached to its unconsumed input
            // lines.
            var notFinishInputSns = GetNotFinishInputSns(new List<double> { invProcessId });
            if (notFinishInputSns.Any(f => f.ProcessLot == processLot))
                throw new ValidationException(L10N("请先删除投入序列号再重新分配"));
            // The first assignment always uses lot 1, whatever lot was asked for.
            if (!invProcess.InputDetailList.Any())
            {
                processLot = 1;
            }
            else if (processLot == 0)
            {
                // Lot 0 means "start a new lot". That is refused while any line is unfinished, and
                // otherwise the lot becomes the highest existing lot plus 1.
                if (invProcess.InputDetailList.Any(f => !f.ProcessFinish))
                    throw new ValidationException(L10nFormat("当前单据已正在加工,加工批次{0}", invProcess.InputDetailList.FirstOrDefault(f => !f.ProcessFinish)?.ProcessLot));
                var maxProcessLot = invProcess.InputDetailList.Max(f => f.ProcessLot);
                if (!maxProcessLot.HasValue)
                    processLot = 1;
                else processLot = maxProcessLot.Value + 1;
            }
            else
            {
                // For an explicit lot, its unfinished lines are marked for removal and rebuilt by
                // AssignOnhandExecute, so reassigning replaces instead of adding.
                invProcess.InputDetailList.Where(f => !f.ProcessFinish && f.ProcessLot == processLot).ForEach(p => p.PersistenceStatus = PersistenceStatus.Remove);
            }
            AssignOnhandExecute(invProcess, processLot, isAllowLess);
        }

        private void AssignOnhandExecute(InventoryProcess invProcess, int processLot, bool isAllowLess)
        {
            // Finished lines are renumbered 1..n by id, and new lines continue from there.
            int lineNo = 1;
            double warehouseId = invProcess.ProcessLocation.WarehouseId;
            if (invProcess.InputDetailList.Any())
            {
                invProcess.InputDetailList.Where(f => f.ProcessFinish).OrderBy(f => f.Id).ForEach(f =>
                {
                    f.LineNo = lineNo.ToString();
                    lineNo++;
                });
            }
            // The quantity to source is the unprocessed remainder of the plan. For Group orders a
            // positive actual quantity on the lot's current output line takes its place.
            var qty = invProcess.PlanQty - invProcess.ProcessQty;
            if (invProcess.ProcessType == ProcessType.Group)
            {
                var data = invProcess.OutputDetailList.FirstOrDefault(f => !f.ProcessFinish && f.ProcessLot == processLot);
                if (data != null && data.AvailableQty > 0)
                    qty = data.AvailableQty.Value;
            }
            // The same dictionary is passed to every strategy call, so all requirements of this
            // order share it.
            Dictionary<double, decimal> assignOnhandDic = new Dictionary<double, decimal>();
            invProcess.InputRequirementList.ForEach(q =>
            {
                List<AssignParam> addList = new List<AssignParam>();
                // Each requirement needs quantity times Rate. Example: 8 remaining with Rate 2.5
                // needs 20.
                decimal needQty = qty * q.Rate;
                addList.Add(new AssignParam()
                {
                    ItemId = q.ItemId,
                    WarehouseId = warehouseId,
                    AppointStorageLocationId = invProcess.ProcessLocationId,
                    AssignRuleId = q.AssignRuleId,
                    TurnOverRuleId = q.TurnOverRuleId,
                    IsIgnoreItemExtProp = q.IgnoreExtProp,
                    StorerCode = invProcess.ShipperCode,
                    Qty = needQty,
                    InvItemExtProp = q.ItemExtProp
                });

                var invOnhands = Service.Resolve<AssignStrategyController>().GetAssignOnhands(addList, assignOnhandDic, false, isAllowLess);
                // Rows in ToPicking state and rows at other locations are dropped. If nothing is
                // left for a requirement, the whole assignment fails.
                invOnhands = invOnhands.Where(f => f.State != OnhandState.ToPicking && f.StorageLocationId == invProcess.ProcessLocationId).ToList();
                if (!(invOnhands.Count > 0))
                {
                    throw new ValidationException(L10nFormat("物料{0}库位{1}没有库存可进行分配", q.Item.Code, invProcess.ProcessLocation.Code));
                }

                // Stock is taken greedily in strategy order until the need is met. Example: need
                // 15 against rows of 10 and 8 gives input lines of 10 and 5, and the remaining
                // rows are skipped.
                invOnhands.ForEach(p =>
                {
                    if (needQty > 0)
                    {
                        decimal tqty = 0;
                        if (p.AvailableQty >= needQty)
                        {
                            tqty = needQty;
                            needQty = 0;
                        }
                        else
                        {
                            tqty = p.AvailableQty;
                            needQty = needQty - p.AvailableQty;
                        }

                        invProcess.InputDetailList.Add(new InputDetail()
                        {
                            ItemExtPropName = p.ItemExtPropName,
                            ItemExtProp = p.ItemExtProp,
                            ItemId = p.ItemId,
                            LineNo = lineNo.ToString(),
                            LotCode = p.Lot.Code,
                            LotId = p.LotId,
                            Lpn = p.Lpn,
                            OnhandState = p.State,
                            ProjectNo = p.ProjectNo,
                            StorageLocationCode = invProcess.ProcessLocation.Code,
                            StorerCode = p.StorerCode,
                            TaskNo = p.TaskNo,
                            LotLpnOnhandId = p.Id,
                            AvailableQty = p.AvailableQty,
                            ProcessLot = processLot,
                            InputQty = tqty
                        });
                        lineNo++;
                    }
                });

            });
            // Marks the order as being processed and saves the order with its removed and added
            // input lines in one save.
            invProcess.IsProcess = true;
            RepositoryFactory.Save(invProcess);
            //投入数量修改后，重新计算投入需求实际数量
            UpdateRequireQty(invProcess.Id);
        }

        /// <summary>
        /// 插入数据
        /// </summary>
        public virtual void SaveSelectOnhandDatas(double invProcessId, int processLot, List<SelectOnhandViewModel> selectOnhandViewModels)
        {
            // An empty or null selection does nothing, and IsProcess is not set.
            if (selectOnhandViewModels == null || selectOnhandViewModels.Count == 0)
                return;
            using (var tran = DbAccesserFactory.TransactionScope(TransConstant.WMS))
            {
                // Selecting stock marks the order as being processed before the lines are added.
                DB.Update<InventoryProcess>().Set(p => p.IsProcess, true).Where(p => p.Id == invProcessId).Execute();
                var existInputDetails = this.GetInputDetails(invProcessId);

                int lineNo = 1;
                if (existInputDetails.Any())
                {
                    // New lines continue after the highest existing line number, parsed as an
                    // integer, so a non-numeric LineNo throws.
                    lineNo = existInputDetails.Max(f => int.Parse(f.LineNo)) + 1;
                    // Lot 0 means a new lot after the highest existing one. An explicit lot number
                    // is kept as given, and the first selection for an order always uses lot 1.
                    if (processLot == 0)
                    {
                        var maxProcessLot = existInputDetails.Max(f => f.ProcessLot);
                        if (maxProcessLot > 0)
                            processLot = maxProcessLot.Value + 1;
                        else
                            processLot = 1;
                    }
                }
                else
                {
                    processLot = 1;
                }
                EntityList<InputDetail> inputDetails = new EntityList<InputDetail>();
                selectOnhandViewModels.ForEach(p =>
                {
                    // InputQty must have a value. The onhand's current AvailableQty is stored on
                    // the line and later caps manual edits in UpdateInputDetailQty.
                    var detail = new InputDetail()
                    {
                        ItemExtPropName = p.ItemExtPropName,
                        ItemExtProp = p.ItemExtProp,
                        ItemId = p.ItemId,
                        LineNo = lineNo.ToString(),
                        LotCode = p.LotCode,
                        Lpn = p.Lpn,
                        OnhandState = p.OnhandState,
                        ProjectNo = p.ProjectNo,
                        StorageLocationCode = p.LocCode,
                        AvailableQty = p.AvailableQty,
                        StorerCode = p.StorerCode,
                        TaskNo = p.TaskNo,
                        LotLpnOnhandId = p.OnhandId,
                        InputQty = p.InputQty.Value,
                        ProcessLot = processLot,
                        InventoryProcessId = invProcessId,
                        LotId = p.LotId
                    };
                    lineNo++;
                    inputDetails.Add(detail);
                });
                RepositoryFactory.Save(inputDetails);
                //投入数量修改后，重新计算投入需求实际数量
                UpdateRequireQty(invProcessId);
                tran.Complete();
            }
        }

        /// <summary>
        /// 手工保存数据
        /// </summary>
        public virtual void FromSaveData(ProcessFromData billData)
        {
            // Saves the screen's header, input and output edits in one transaction, so a failure
            // in any part rolls back all of them.
            using (var tran = DbAccesserFactory.TransactionScope(TransConstant.WMS))
            {
                // Updates the order row with no column set before the edits.
                DB.Update<InventoryProcess>().Where(f => f.Id == billData.BillId).Execute();
                // Only an existing order (id above 0) gets its processing location replaced by the
                // posted one.
                if (billData.BillId > 0)
                {
                    var invProcess = RF.GetById<InventoryProcess>(billData.BillId);
                    invProcess.ProcessLocationId = billData.LocId;
                    RepositoryFactory.Save(invProcess);
                }
                if (billData.InputDtls.Any())
                {
                    UpdateInputDetailQty(billData.InputDtls);
                }

                if (billData.OutputDtls.Any())
                {
                    SaveOutputDtls(billData.OutputDtls);
                }
                tran.Complete();
            }
        }

        /// <summary>
        /// 修改投入明细实际投入量
        /// </summary>
        public virtual void UpdateInputDetailQty(List<InputData> inputDatas)
        {
            // An input quantity may not exceed the AvailableQty stored on the line when it was
            // created. Ids that no longer exist are skipped.
            var ids = inputDatas.Select(f => f.Id).Distinct().ToList();
            var inputDetails = GetInputDetails(ids);
            inputDetails.ForEach(p =>
            {
                var data = inputDatas.FirstOrDefault(a => a.Id == p.Id);
                if (data != null)
                {
                    if (p.AvailableQty < data.Qty)
                        throw new ValidationException(L10N("投入数量不能大于库存可用数"));
                    p.InputQty = data.Qty;
                }
            });
            // First() throws if none of the posted ids was found. Otherwise the owning order's
            // requirements are recomputed.
            RepositoryFactory.Save(inputDetails);
            //投入数量修改后，重新计算投入需求实际数量
            UpdateRequireQty(inputDetails.First().InventoryProcessId);
        }

        /// <summary>
        /// 修改产出清单数据
        /// </summary>
        public virtual void SaveOutputDtls(List<OutputDetail> outPuts)
        {
            // Outputs whose item uses extended properties must carry a non-empty extended property
            // name.
            if (outPuts == null || outPuts.Count == 0) return;
            if (outPuts.Any(f => f.ItemEnableExtendProperty && f.ItemExtPropName == ""))
                throw new ValidationException(L10N("产出明细需填写物料扩展属性"));
            //以第一条产出明细确定单据和加工批次
            var item = outPuts.First();
            // The first posted row sets the order and lot for the whole call.
            var processData = RF.GetById<InventoryProcess>(item.InventoryProcessId);
            var processLot = item.ProcessLot;
            // Guards against stale screens. For non-Dismantle orders any posted row whose id
            // differs from an existing unfinished line rejects the save. For Dismantle orders a
            // new row that duplicates an existing item and extended property is rejected.
            processData.OutputDetailList.Where(f => f.ProcessLot == processLot && !f.ProcessFinish).ForEach(p =>
            {
                if (processData.ProcessType != ProcessType.Dismantle)
                {
                    if (outPuts.Any(f => f.Id != p.Id))
                        throw new ValidationException(L10nFormat("[加工批次{0}]产出明细已经被更新，请刷新后重新进入", processLot));

                }
                else
                {
                    if (outPuts.Any(f => f.Id == 0 && f.ItemId == p.ItemId && f.ItemExtPropName == p.ItemExtPropName))
                        throw new ValidationException(L10nFormat("[加工批次{0}]产出明细已经被更新，请刷新后重新进入", processLot));
                }
                var outDtl = outPuts.FirstOrDefault(a => a.Id == p.Id);
                if (outDtl != null)
                {
                    p.AvailableQty = outDtl.AvailableQty;
                    p.LotAtt01 = outDtl.LotAtt01;
                    p.LotAtt02 = outDtl.LotAtt02;
                    // LotAtt03 is always set to the save time and is not taken from the posted
                    // row.
                    p.LotAtt03 = DateTime.Now;
                    p.LotAtt04 = outDtl.LotAtt04;
                    p.LotAtt05 = outDtl.LotAtt05;
                    p.LotAtt06 = outDtl.LotAtt06;
                    p.LotAtt07 = outDtl.LotAtt07;
                    p.LotAtt08 = outDtl.LotAtt08;
                    p.LotAtt09 = outDtl.LotAtt09;
                    p.LotAtt10 = outDtl.LotAtt10;
                    p.LotAtt11 = outDtl.LotAtt11;
                    p.LotAtt12 = outDtl.LotAtt12;
                    p.LessQty = outDtl.LessQty;
                    p.LotId = outDtl.LotId;
                    p.LotCode = outDtl.LotCode;
                    p.Lpn = outDtl.Lpn;
                    p.ProjectNo = outDtl.ProjectNo;
                    p.TaskNo = outDtl.TaskNo;
                    p.OnhandState = outDtl.OnhandState;
                    p.ItemId = outDtl.ItemId;
                    p.ItemExtProp = outDtl.ItemExtProp;
                    p.ItemExtPropName = outDtl.ItemExtPropName;
                }
            });
            // Rows with no id, or with no creator, that already name a lot are added to the order
            // as new lines.
            outPuts.Where(f => (f.Id == 0 || f.CreateBy == 0) && f.LotId > 0).ForEach(p =>
            {
                p.PersistenceStatus = PersistenceStatus.Create;
                processData.OutputDetailList.Add(p);
            });

            // New rows without a lot id need a lot code. Batch items get one from their batch
            // program but keep no lot id, so ExecuteProcess later creates the lot.
            if (outPuts.Any(f => (f.Id == 0 || f.CreateBy == 0) && !f.LotId.HasValue))
            {
                var itemIds = outPuts.Where(f => (f.Id == 0 || f.CreateBy == 0)).Select(f => f.ItemId).ToList();
                var itemstocks = Service.Resolve<ItemExtController>().GetItemStockData(itemIds);
                outPuts.Where(f => (f.Id == 0 || f.CreateBy == 0) && !f.LotId.HasValue).ForEach(p =>
                {
                    p.PersistenceStatus = PersistenceStatus.Create;
                    var itemstock = itemstocks.FirstOrDefault(a => a.ItemId == p.ItemId);
                    if (itemstock != null && itemstock.IsBatch.GetValueOrDefault() && itemstock.ItemBatchProgramId.HasValue)
                    {
                        p.LotCode = Service.Resolve<ItemBatchProgramController>().GetBatchCode(itemstock.ItemBatchProgramId.Value, string.Empty, p.ItemCode, string.Empty);
                        p.LotAtt03 = DateTime.Now;
                    }
                    else
                    {
                        // Non-batch items share the "LotDefault" lot, which is created if it does
                        // not exist yet.
                        p.LotCode = "LotDefault";
                        var lot = Service.Resolve<LotController>().GetLot("LotDefault");
                        if (lot == null)
                        {
                            lot = Service.Resolve<LotController>().InsertDefaultLot();
                        }
                        p.LotId = lot.Id;
                    }

                    processData.OutputDetailList.Add(p);
                });
            }
            // One aggregate save persists updated and newly added output lines together.
            RepositoryFactory.Save(processData);

        }

        /// <summary>
        /// 删除产出清单
        /// </summary>
        public virtual void DeleteOutputDetails(List<double> list)
        {
            using (var tran = DbAccesserFactory.TransactionScope(TransConstant.WMS))
            {
                // Only unfinished lines can be deleted. Ids of finished or missing lines are
                // ignored.
                var outDetails = this.Query<OutputDetail>().Where(p => list.Contains(p.Id) && !p.ProcessFinish)
                  .ToList();
                var dtlIds = outDetails.Select(a => a.Id).ToList();
                // Deletion is refused if any of these lines has output SNs attached.
                var count = this.Query<OutputSn>().Where(f => dtlIds.Contains(f.OutputDetailId)).Count();
                if (count > 0) throw new ValidationException(L10N("明细已经导入序列号，不能删除"));

                outDetails.ForEach(f =>
                {
                    f.PersistenceStatus = PersistenceStatus.Remove;
                });
                RepositoryFactory.Save(outDetails);
                tran.Complete();
            }
        }

        /// <summary>
        /// 删除投入清单
        /// </summary>
        public virtual void DeleteInputDetails(double invProcessId, List<double> list)
        {
            using (var tran = DbAccesserFactory.TransactionScope(TransConstant.WMS))
            {
                var inDetails = this.Query<InputDetail>().Where(p => list.Contains(p.Id) && !p.ProcessFinish)
                   .ToList();
                var dtlIds = inDetails.Select(a => a.Id).ToList();
                // Input lines with attached SNs cannot be deleted. After removal the requirements
                // are recomputed from the remaining lines.
                var count = this.Query<InputSn>().Where(f => dtlIds.Contains(f.InputDetailId)).Count();
                if (count > 0) throw new ValidationException(L10N("明细已经导入序列号，不能删除"));
                inDetails.ForEach(f =>
                {
                    f.PersistenceStatus = PersistenceStatus.Remove;
                });
                RepositoryFactory.Save(inDetails);
                //投入数量修改后，重新计算投入需求实际数量
                UpdateRequireQty(invProcessId);
                tran.Complete();
            }
        }

        /// <summary>
        /// 删除序列号
        /// </summary>
        /// <param name="ids">投入序列号主键</param>
        public virtual void DeleteInputSn(List<double> ids, bool isFromDelete = true)
        {
            using (var tran = DbAccesserFactory.TransactionScope(TransConstant.WMS))
            {
                //已经减少过组合数量的组合
                var hasUpdateAssign = new List<string>();
                // Ids are processed through SplitDataExecute. hasUpdateAssign is declared outside
                // the lambda, so a package handled for one subset is skipped for the rest.
                ids.SplitDataExecute(tempSns =>
                {
                    // The SNs' labels are traced to their root labels, and those roots'
                    // assignments and label SNs are loaded.
                    var sns = this.Query<InputSn>().Where(p => tempSns.Contains(p.Id)).Select(f => f.Sn).ToList();
                    var baseSns = Service.Resolve<PackingLabelExService>().GetLabelBaseDatas(sns);
                    var rootIds = baseSns.Select(a => a.RootId).Distinct().ToList();
                    var rootLabels = Service.Resolve<PackingLabelExService>().GetPackingLabelByRootIds(rootIds);
                    var rootNos = rootLabels.Select(f => f.No).ToList();
                    var labelSns = Service.Resolve<PackingLabelSnService>().GetLabelSnBaseDatasByRootIds(rootIds);
                    var labelAssigns = Service.Resolve<PackingLabelAssignController>().GetPackingLabelAssignList(rootNos, new List<string>());
                    var delLabelAssigns = new List<PackingLabelAssign>();
                    var updateLabelAssigns = new List<PackingLabelAssign>();
                    labelAssigns.Where(f => !hasUpdateAssign.Contains(f.PackageNo)).ForEach(f =>
                    {
                        //判断组合内是否有已分配的序列号
                        var rootL = rootLabels.FirstOrDefault(a => a.No == f.PackageNo);
                        var baseL = baseSns.Where(a => a.RootId == rootL.Id).Select(a => a.No).ToList();
                        // For a root with several labels and no Assigned SN among them, an
                        // assignment whose last state was Assigned is reverted to Using with
                        // package state Assigned. Any other such assignment is removed.
                        if (baseL.Count > 1 && !labelSns.Any(a => a.SNState == SNState.Assigned && baseL.Contains(a.Sn)))
                        {
                            if (f.LastState == PackageState.Assigned)
                            {
                                //主件更改状态
                                f.LastState = PackageState.Using;
                                f.PackageState = PackageState.Assigned;
                                updateLabelAssigns.Add(f);
                            }
                            else
                            {
                                f.PersistenceStatus = PersistenceStatus.Remove;
                                delLabelAssigns.Add(f);
                            }
                            hasUpdateAssign.Add(f.PackageNo);
                        }
                        else if (baseL.Count == 1)
                        {
                            // A root that has only one label has its assignment removed outright.
                            f.PersistenceStatus = PersistenceStatus.Remove;
                            delLabelAssigns.Add(f);
                        }
                    });
                    //更新分组关系
                    RepositoryFactory.Save(labelAssigns);
                    //插入日志
                    Service.Resolve<PackingLabelAssignController>().CreateAssignLog(delLabelAssigns, TransType.DelAssigns);
                    Service.Resolve<PackingLabelAssignController>().CreateAssignLog(updateLabelAssigns, TransType.UpdateAssigns);
                    //序列号状态恢复为未使用
                    Service.Resolve<PackingLabelSnService>().UpdatePackingLabelSnState(sns, SNState.Unused);
                    // SNs always return to Unused. The input SN rows themselves are deleted only
                    // when isFromDelete is true, and close and finish pass false.
                    if (isFromDelete)
                        DB.Delete<InputSn>().Where(p => tempSns.Contains(p.Id)).Execute();
                });
                tran.Complete();
            }

        }

        /// <summary>
        /// 删除产出序列号
        /// </summary>
        public virtual void DeleteOutSn(List<double> ids)
        {
            using (var tran = DbAccesserFactory.TransactionScope(TransConstant.WMS))
            {
                ids.SplitDataExecute(tempSns =>
                {
                    // The SN numbers are read before the rows are deleted, because they are needed
                    // for logging and for deleting labels.
                    var sns = this.Query<OutputSn>().Where(p => tempSns.Contains(p.Id)).Select(f => f.Sn).ToList<string>((PagingInfo)null);
                    DB.Delete<OutputSn>().Where(p => tempSns.Contains(p.Id)).Execute();

                    //增加操作记录
                    Service.Resolve<PackingLabelLogService>().InsertPackingLabelLogs(sns, OperateType.InProcessDelete, L10N("库内加工删除"));
                    // Removing an output SN also deletes the labels and label SN rows with that
                    // number, after a log entry has been written.
                    DB.Delete<PackingLabelEx>().Where(p => sns.Contains(p.No)).Execute();
                    DB.Delete<PackingLabelSn>().Where(p => sns.Contains(p.Sn)).Execute();
                });
                tran.Complete();
            }
        }
        #endregion

    }
}
