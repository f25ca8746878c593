/*
 * Manages warehouse replenishment plans through their life cycle. A plan is created with one
 * detail line from a rule, then run: each detail's stock is assigned as assignment rows. The plan
 * is then released into tasks, executed into stock moves that finish those tasks, undone, closed
 * or deleted. Plans, details, assignment rows and serial-number rows are loaded as entities,
 * changed in memory and saved inside a SingleTransactionScope whose Complete is the last step.
 * Detail quantities (AssignQty, FinishQty, UnFinishQty, CloseQty) feed
 * UpdateReplenishPlanDetailState, and detail states feed UpdateReplenishPlanState, so every path
 * changes quantities before recomputing states. Stock effects go to InvTransactionController as
 * allocation corrections (AllotInvTransaction) and as moves (InvTransaction). A plan of
 * OrderType.实物盘点补货 that reaches Finished spawns a follow-up plan starting from the pick-to
 * location.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core.Common;
using CYVIVO.Core.Enums;
using CYVIVO.Core.Warehouses;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Strategy;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Items;
using CYVIVO.LES;
using CYVIVO.Packages;
using CYVIVO.Resources.Employees;
using CYVIVO.Services;
using CYVIVO.Threading;
using CYVIVO.WMS;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Strategy;
using CYVIVO.Warehouses;
using CommonConfigs = CYVIVO.Common.Configs.CommonConfigs;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 补货计划
    /// </summary>
    public class ReplenishPlanController : DomainController
    {
        /// <summary>
        /// 获取流水号
        /// </summary>
        public virtual string GetReplenishPlanCode()
        {
            // Reads the number-rule configuration registered for the ReplenishPlan type; without a
            // configuration or a BacodeRule no plan code can be produced, so the call stops with a
            // validation error before anything is generated.
            CommonConfigs.NoConfigValue config = ConfigService.GetConfig<CommonConfigs.NoConfigValue>(new CommonConfigs.NoConfig(), typeof(ReplenishPlan));
            if (config == null || config.BacodeRule == null) throw new ValidationException("未找到补货计划编码生成规则,请检查规则配置".L10N());

            //获取单号
            NumberRuleController _numberRuleService = AppRuntime.Service.Resolve<NumberRuleController>();
            // Requests a segment of exactly one code from the number rule and takes it; if the
            // generator yields no code, FirstOrDefault gives null and that null is returned to the
            // caller.
            string code = _numberRuleService.GenerateSegment(config.BacodeRule.Id, 1).FirstOrDefault();
            return code;
        }
        /// <summary>
        /// Get ReplenishPlans
        /// </summary>
        public virtual EntityList<ReplenishPlan> GetReplenishPlans(List<double> planIdList)
        {
            // Duplicate ids are dropped first; SplitContains passes the ids to the delegate, which
            // loads every plan whose Id is among the ids it receives, with view properties
            // eager-loaded, and the loaded plans come back as one EntityList. Ids matching no plan
            // simply produce no entity.
            var entities = planIdList.Distinct().SplitContains(delegate (IEnumerable<double> planIds)
            {
                IEntityQueryer<ReplenishPlan> query = Query<ReplenishPlan>().Where(p => planIds.Contains(p.Id));
                return query.ToList<ReplenishPlan>(null, new EagerLoadOptions().LoadWithViewProperty());

            });
            return entities;
        }

        /// <summary>
        /// 删除补货计划数据
        /// </summary>
        public virtual void DeleteReplenishPlanData(List<double> planIdList)
        {
            // Deletion happens inside one scope; Complete is reached only after the save, so a
            // validation error thrown below leaves the scope uncompleted and nothing is saved.
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope())
            {
                EntityList<ReplenishPlan> plans = GetReplenishPlans(planIdList);
                // Only plans still in ReplenishState.Created may be deleted; the message lists the
                // Code of every plan that is not, e.g. plans A in Created and B in Alloted fail
                // with only B named.
                if (plans.Any(p => p.ReplenishState != ReplenishState.Created)) throw new ValidationException("补货计划编码:{0}状态不是创建不能删除!".L10nFormat(string.Join(",", plans.Where(p => p.ReplenishState != ReplenishState.Created).Select(p => p.Code).ToList())));
                // Plans are deleted by marking them PersistenceStatus.Removed and saving through
                // the repository, rather than by a direct delete statement.
                plans.ForEach(p => p.PersistenceStatus = PersistenceStatus.Removed);
                RepositoryFactory.Save(plans);
                scope.Complete();
            }
        }

        /// <summary>
        /// 运行补货计划
        /// </summary>
        public virtual void RunReplenishPlanData(List<double> planIdList)
        {
            // Runs the plans: for each detail, automatic assignment rows are cleared, the
            // assignment strategy is asked for candidate stock covering ConfirmQty minus the
            // manual quantity, AssignOnhand splits that stock into rows, every row of the detail
            // is marked run, and one allocation posting per row is queued. These services are
            // resolved once and reused for every plan and detail.
            InvOnhandController ctl = AppRuntime.Service.Resolve<InvOnhandController>();
            WarehouseController whCtl = AppRuntime.Service.Resolve<WarehouseController>();
            InvTransactionController invTransactionContoller = AppRuntime.Service.Resolve<InvTransactionController>();
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope())
            {
                // Issues an update against the selected plan rows inside the transaction before
                // they are read; release, whole-plan execute, undo and close begin with the same
                // step.
                DB.Update<ReplenishPlan>().Where(p => planIdList.Contains(p.Id)).Execute();

                EntityList<ReplenishPlan> plans = GetReplenishPlans(planIdList);

                // Validation fails the whole run if any plan has no details, any detail has
                // ConfirmQty of zero or less, or any plan is not Created; since a run leaves plans
                // Alloted, running the same plan a second time is rejected here.
                ValidateReplenishPlan(plans);

                // Shared by every plan and detail in this call and passed to both GetAssignOnhands
                // and AssignOnhand; it is keyed by onhand id and holds the quantity assigned so
                // far, so quantities given to earlier details travel with the lookups for later
                // ones.
                Dictionary<double, decimal> assignOnhandDic = new Dictionary<double, decimal>(); //<库存id，当前分配数量>
                // Collects one allocation posting per assignment row of every plan; the whole list
                // is sent in a single AllotInvTransaction call after all plans are processed.
                List<InvCollectData> invCollectDataList = new List<InvCollectData>();
                // Employee code of the current identity, stamped on each posting queued during the
                // run.
                string employeeCode = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);

                //遍历补货计划
                plans.ForEach(p =>
                {
                    //获取拣货位
                    CYVIVO.Warehouses.StorageLocation pickToLocation = whCtl.GetPickToStorageLocation(p.SourceWarehouseId);

                    //手工分配总数量
                    decimal sumDtlQty;
                    //遍历明细
                    p.ReplenishPlanDetailList.ForEach(q =>
                    {
                        //获取补货明细手工分配的数量
                        sumDtlQty = p.ReplenishPlanAssignList.Where(a => a.ReplenishPlanDetailId == q.Id && a.IsManual).Sum(a => a.AssignQty);
                        //检查确认数量和手工分配的数量(两者相等则数量已完全分配，没有可分配数)
                        if (sumDtlQty > q.Qty) throw new ValidationException("补货明细行:{0}手工分配的数量过大！".L10nFormat(q.LineNo));

                        // GetAssignOnhands takes a list, so one parameter is wrapped in a list;
                        // the same first element is read again after the lookup for its
                        // OnhandUseData.
                        List<AssignParam> assignParamList = new List<AssignParam>();

                        //移除自动分配的记录，为了重新分配
                        List<ReplenishPlanAssign> assigns = p.ReplenishPlanAssignList.Where(a => a.ReplenishPlanDetailId == q.Id && !a.IsManual).ToList();
                        // Automatic rows of this detail are removed from the plan's list so they
                        // can be recomputed; manual rows stay, and their total, computed just
                        // above, reduces what remains to be assigned.
                        assigns.ForEach(t => p.ReplenishPlanAssignList.Remove(t));

                        // The requested quantity is ConfirmQty minus the manual total, e.g.
                        // ConfirmQty 10 with manual rows of 4 asks for 6; customer and department
                        // are passed as null, and lot, LPN, location and area appointments come
                        // from the detail.
                        assignParamList.Add(new AssignParam()
                        {
                            ItemId = q.ItemId,
                            WarehouseId = p.SourceWarehouseId,
                            AppointLotId = q.AppointLotId,
                            AppointLpn = q.AppointLpn,
                            AppointStorageLocationId = q.AppointLocationId,
                            AppointStorageAreaId = q.AppointStorageAreaId,
                            TransactionId = p.TransactionId,
                            OrderType = p.OrderType,
                            AssignRuleId = q.AssignRuleId,
                            TurnOverRuleId = q.TurnOverRuleId,
                            CustomerId = null,
                            DepartmentId = null,
                            Qty = (q.ConfirmQty - sumDtlQty),
                            InvItemExtProp = q.ItemExtProp,
                        });

                        //是否可以使用暂存区内的容器中的物料
                        bool? isTempContainer = null;
                        // isTempContainer is true only when stock is taken from the plan's own
                        // warehouse; for cross-warehouse replenishment it stays null rather than
                        // false.
                        if (p.StayWarehouseId == p.SourceWarehouseId)
                            isTempContainer = true;

                        //调用待分配库存量
                        List<LotLpnOnhand> onhands = AppRuntime.Service.Resolve<AssignStrategyController>().GetAssignOnhands(assignParamList, assignOnhandDic, isTempContainer);

                        // isPack is decided after GetAssignOnhands has run: if any OnhandUseData
                        // entry on the parameter is flagged IsPack, AssignOnhand is told to assign
                        // by package.
                        bool isPack = false; //是否已包装

                        //使用的库存是最小库存单位
                        if (assignParamList.FirstOrDefault().OnhandUseData.Any(f => f.IsPack))
                            isPack = true;


                        // Same remainder as the requested quantity; when manual rows already cover
                        // ConfirmQty it is zero, no automatic row is created, and only the manual
                        // rows are posted below.
                        decimal assignQty = q.ConfirmQty - sumDtlQty; //剩余可分配量
                        //根据包装规则数量分配库存
                        if (assignQty > 0)
                        {
                            // Template row handed to AssignOnhand together with the candidate
                            // onhands; every row it returns carries this detail's package rule and
                            // IsManual false.
                            ReplenishPlanAssign assign = new ReplenishPlanAssign();
                            assign.ReplenishPlanId = p.Id;
                            assign.ReplenishPlanDetailId = q.Id;
                            assign.ItemPackageRuleId = q.ItemPackageRuleId;
                            assign.ItemPackageRuleDetailId = q.ItemPackageRuleDetailId;
                            assign.ItemPackageDetailQty = q.ItemPackageRuleDetail.Qty;
                            assign.ItemId = q.ItemId;
                            assign.IsManual = false;

                            // Starts empty and is replaced by the list AssignOnhand returns, which
                            // may hold several rows when the quantity is spread over several
                            // onhands.
                            List<ReplenishPlanAssign> tmpAssignList = new List<ReplenishPlanAssign>();
                            //分配库存
                            tmpAssignList = ctl.AssignOnhand<ReplenishPlanAssign>(tmpAssignList, assign, onhands, assignQty, assignOnhandDic, isPack: isPack);
                            tmpAssignList.ForEach(a =>
                            {
                                // AssignId is "R" followed by one more than the highest numeric
                                // suffix in the plan's list, counting manual rows and rows added
                                // earlier in this loop: R1 and R3 present gives R4, an empty list
                                // gives R1. Every AssignId must be one character followed by
                                // digits, or Int32.Parse throws.
                                int tmp = p.ReplenishPlanAssignList.Count > 0 ? p.ReplenishPlanAssignList.Max(c => Int32.Parse(c.AssignId.Substring(1, c.AssignId.Length - 1))) : 0;
                                a.AssignId = "R" + (tmp + 1).ToString().Trim();
                                // Automatic rows start with actual onhand, location, lot and
                                // quantity equal to the assigned ones; execution later compares
                                // assigned and actual fields to detect substituted stock and short
                                // or over picks.
                                a.ActualLotLpnOnhandId = a.LotLpnOnhandId;
                                a.ActualStorageLocationId = a.ActualLotLpnOnhand.StorageLocationId;
                                a.ActualLotId = a.ActualLotLpnOnhand.LotId;
                                // Target is the detail's storage location; PickToLocationId is the
                                // source warehouse's pick-to location fetched per plan, which
                                // moves of OrderType.实物盘点补货 use instead of the target.
                                a.TargetLocationId = q.StorageLocationId;
                                a.PickToLocationId = pickToLocation.Id;
                                a.IsRun = true;
                                a.OperatorId = AppRuntime.IdentityId;
                                a.RunDateTime = DateTime.Now;
                                a.ActualQty = a.AssignQty;
                                // New rows go into the plan's list, so the posting loop below sees
                                // them together with the manual rows.
                                p.ReplenishPlanAssignList.Add(a);
                            });
                        }

                        // Every row of q is posted here, manual and automatic, and this
                        // runs once per detail.
                        p.ReplenishPlanAssignList.Where(a => a.ReplenishPlanDetailId == q.Id).ToList().ForEach(a =>
                        {
                            // Manual rows take their actual onhand, location, lot and quantity
                            // here from their own LotLpnOnhandId and AssignQty; automatic rows
                            // were given these values when created.
                            if (a.IsManual)
                            {
                                a.ActualLotLpnOnhandId = a.LotLpnOnhandId;
                                a.ActualStorageLocationId = a.ActualLotLpnOnhand.StorageLocationId;
                                a.ActualLotId = a.ActualLotLpnOnhand.LotId;
                                a.ActualQty = a.AssignQty;
                            }
                            a.OperatorId = AppRuntime.IdentityId;
                            a.RunDateTime = DateTime.Now;
                            a.IsRun = true;

                            // Calls the private overload with type 0, which queues +AssignQty
                            // under TransactionType.实物盘点补货完工 with the source location and LPN on
                            // both sides of the StockTrans.
                            invCollectDataList.Add(AddAllotInvCollectData(p, q, a, 0, employeeCode));
                        });

                        //更新明细行上的分配数量
                        q.AssignQty += p.ReplenishPlanAssignList.Where(a => a.ReplenishPlanDetailId == q.Id).Sum(a => a.AssignQty);
                        // UnFinishQty is set equal to AssignQty rather than increased: with
                        // AssignQty starting at 0 and 10 assigned, both fields end at 10.
                        q.UnFinishQty = q.AssignQty;
                        // Every processed detail is marked Alloted whatever quantity AssignOnhand
                        // found, so a detail assigned less than its ConfirmQty is still Alloted.
                        q.ReplenishState = ReplenishState.Alloted;
                    });

                    // With all details Alloted, UpdateReplenishPlanState returns Alloted for the
                    // plan, the state that release and whole-plan close require.
                    p.ReplenishState = UpdateReplenishPlanState(p);
                });
                //更新库存表
                invTransactionContoller.AllotInvTransaction(invCollectDataList);
                // The plans are saved once, after every posting has been sent; Complete follows
                // only if neither the postings nor the save throws.
                RepositoryFactory.Save<ReplenishPlan>(plans);
                scope.Complete();
            }
        }

        /// <summary>
        /// 数据验证
        /// </summary>
        private void ValidateReplenishPlan(EntityList<ReplenishPlan> replenishPlans)
        {
            // Checks run in this order and stop at the first failure: a plan with no details, any
            // detail with ConfirmQty of 0 or less, then any plan not in Created.
            if (replenishPlans.Any(p => !p.ReplenishPlanDetailList.Any()))
            {
                throw new ValidationException("补货计划没有补货明细！".L10N());
            }

            if (replenishPlans.Any(p => p.ReplenishPlanDetailList.Any(f => f.ConfirmQty <= 0)))
            {
                throw new ValidationException("补货明细确认补货数必须大于0！".L10N());
            }
            if (replenishPlans.Any(p => p.ReplenishState != ReplenishState.Created))
            {
                throw new ValidationException("所选补货计划已经更新，请刷新后再运行！".L10N());
            }
        }

        /// <summary>
        /// 计算补货计划状态
        /// </summary>
        public virtual ReplenishState UpdateReplenishPlanState(ReplenishPlan plan)
        {
            // Derives the plan state from detail states in a fixed priority: Closed, Finished,
            // PartFinished, Alloted, Created. Every test after the first ignores Closed details,
            // so closed lines never hold a plan back. An empty detail list satisfies All and
            // yields Closed.
            ReplenishState state = ReplenishState.Created;

            //所有明细均为关闭
            if (plan.ReplenishPlanDetailList.All(p => p.ReplenishState == ReplenishState.Closed))
            {
                state = ReplenishState.Closed;
                return state;
            }
            //所有明细均为完工
            else if (plan.ReplenishPlanDetailList.Where(p => p.ReplenishState != ReplenishState.Closed).All(p => p.ReplenishState == ReplenishState.Finished))
            {
                // Reached when at least one detail is open and every open detail is Finished, e.g.
                // one Closed and one Finished detail give Finished.
                state = ReplenishState.Finished;
                return state;
            }
            //部分明细是完工
            else if (plan.ReplenishPlanDetailList.Where(p => p.ReplenishState != ReplenishState.Closed).Any(p => p.ReplenishState == ReplenishState.Finished) && plan.ReplenishPlanDetailList.Where(p => p.ReplenishState != ReplenishState.Closed).Count() != plan.ReplenishPlanDetailList.Count(p => p.ReplenishState != ReplenishState.Closed && p.ReplenishState != ReplenishState.Finished))
            {
                // Some open details are Finished and others are not, e.g. Finished plus Alloted
                // gives PartFinished.
                state = ReplenishState.PartFinished;
                return state;
            }
            //全部明细都为部分完工
            else if (plan.ReplenishPlanDetailList.Where(p => p.ReplenishState != ReplenishState.Closed).All(p => p.ReplenishState == ReplenishState.PartFinished))
            {
                // Every open detail is PartFinished.
                state = ReplenishState.PartFinished;
                return state;
            }
            //部分明细是部分完工
            else if (plan.ReplenishPlanDetailList.Where(p => p.ReplenishState != ReplenishState.Closed).Any(p => p.ReplenishState == ReplenishState.PartFinished) && plan.ReplenishPlanDetailList.Where(p => p.ReplenishState != ReplenishState.Closed).Count() != plan.ReplenishPlanDetailList.Count(p => p.ReplenishState != ReplenishState.Closed && p.ReplenishState != ReplenishState.PartFinished))
            {
                // Any open PartFinished detail among other states, e.g. PartFinished plus Alloted,
                // gives PartFinished; these tests come before the Alloted ones, so execution
                // progress outranks allocation.
                state = ReplenishState.PartFinished;
                return state;
            }
            //全部明细为已分配
            else if (plan.ReplenishPlanDetailList.Where(p => p.ReplenishState != ReplenishState.Closed).All(p => p.ReplenishState == ReplenishState.Alloted))
            {
                // Every open detail Alloted gives Alloted, the state RunReplenishPlanData
                // produces.
                state = ReplenishState.Alloted;
                return state;
            }
            //部分明细是已分配
            else if (plan.ReplenishPlanDetailList.Where(p => p.ReplenishState != ReplenishState.Closed).Any(p => p.ReplenishState == ReplenishState.Alloted) && plan.ReplenishPlanDetailList.Where(p => p.ReplenishState != ReplenishState.Closed).Count() != plan.ReplenishPlanDetailList.Count(p => p.ReplenishState != ReplenishState.Closed && p.ReplenishState != ReplenishState.Alloted))
            {
                // Alloted mixed with states other than Finished and PartFinished, e.g. Alloted
                // plus Created, gives PartAlloted.
                state = ReplenishState.PartAlloted;
                return state;
            }
            //全部明细是已创建的
            else if (plan.ReplenishPlanDetailList.Where(p => p.ReplenishState != ReplenishState.Closed).All(p => p.ReplenishState == ReplenishState.Created))
            {
                // Every open detail still Created keeps the plan Created.
                state = ReplenishState.Created;
                return state;
            }

            // Any combination not matched above falls back to Created.
            return state;
        }

        /// <summary>
        /// 计算补货明细状态
        /// </summary>
        public virtual ReplenishState UpdateReplenishPlanDetailState(ReplenishPlanDetail detail)
        {
            // Derives a detail's state from its quantities; the tests run in order, the first
            // match wins, and Created is returned when none matches.
            ReplenishState state = ReplenishState.Created;
            //关闭
            if (detail.AssignQty == detail.CloseQty)
            {
                // AssignQty equal to CloseQty marks the line Closed, e.g. 10 assigned and 10
                // closed; a line with AssignQty and CloseQty both 0 also matches here.
                state = ReplenishState.Closed;
                return state;
            }
            //已分配
            else if (detail.AssignQty != detail.CloseQty && detail.FinishQty == 0 && detail.UnFinishQty > 0)
            {
                // Nothing finished and something still open: AssignQty 10, CloseQty 0, FinishQty
                // 0, UnFinishQty 10 gives Alloted.
                state = ReplenishState.Alloted;
                return state;
            }
            //部分完工
            else if (detail.AssignQty != detail.CloseQty && detail.FinishQty > 0 && detail.UnFinishQty != 0)
            {
                // Some quantity finished and some left, e.g. FinishQty 4 with UnFinishQty 6, gives
                // PartFinished.
                state = ReplenishState.PartFinished;
                return state;
            }
            //完工
            else if (detail.AssignQty != detail.CloseQty && detail.FinishQty > 0 && detail.UnFinishQty == 0)
            {
                // Finished and nothing left, e.g. FinishQty 10 with UnFinishQty 0, gives Finished.
                state = ReplenishState.Finished;
                return state;
            }
            //完工---这里是因为虽然我们是在界面执行操作时把数据分配分解到多行记录上，但是总的数量并不是在这里进行分解的，仓储会在执行时把总数量进行分解成多行
            //所以当分配数<>关闭数&&完工数=0&&未完工数=0做完工
            else if (detail.AssignQty != detail.CloseQty && detail.FinishQty == 0 && detail.UnFinishQty == 0)
            {
                // Example: executing a 10-unit line with ActualQty 0 leaves FinishQty 0 and takes
                // UnFinishQty from 10 to 0, and the line still counts as Finished.
                state = ReplenishState.Finished;
                return state;
            }
            // Remaining cases, e.g. FinishQty 0 with a negative UnFinishQty, return Created.
            return state;
        }

        /// <summary>
        /// 释放补货计划
        /// </summary>
        public virtual void ReleaseReplenishPlan(List<double> planIdList)
        {
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope())
            {
                DB.Update<ReplenishPlan>().Where(p => planIdList.Contains(p.Id)).Execute();
                EntityList<ReplenishPlan> plans = GetReplenishPlans(planIdList);
                // Only Alloted plans not yet released may be released; IsRelease makes a second
                // release fail even though the state is still Alloted.
                if (plans.Any(p => p.ReplenishState != ReplenishState.Alloted)) throw new ValidationException("所选补货计划状态不是分配,不能进行释放！".L10N());
                if (plans.Any(p => p.IsRelease)) throw new ValidationException("所选补货计划已释放,不能再进行释放操作！".L10N());

                string assigner = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);

                List<TaskCollectData> taskCollectDataList = new List<TaskCollectData>();

                plans.ForEach(p =>
                {
                    // IsRelease is set in memory and saved with the plans after their tasks are
                    // created.
                    p.IsRelease = true;
                    // Adds one task per assignment row that is not closed, with the current
                    // identity's employee code as the assigner.
                    taskCollectDataList.AddRange(CreateReplenishPlanTask(p, assigner));
                });

                // With no open rows no task is created, yet the plans are still marked released
                // and saved.
                if (taskCollectDataList.Count > 0)
                {
                    var tasks = AppRuntime.Service.Resolve<TaskController>().CreateTask(taskCollectDataList);
                    // Tasks are created synchronously inside the transaction; ExecuteTaskAllotRule
                    // for them is handed to AsyncHelper.InvokeSafe instead of being called
                    // directly.
                    AsyncHelper.InvokeSafe(() => AppRuntime.Service.Resolve<TaskController>().ExecuteTaskAllotRule(tasks));
                }

                RepositoryFactory.Save<ReplenishPlan>(plans);
                scope.Complete();
            }
        }
        /// <summary>
        /// 执行补货计划-整单
        /// </summary>
        public virtual void ExecuteReplenishPlans(List<double> planIdList)
        {
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope())
            {
                DB.Update<ReplenishPlan>().Where(p => planIdList.Contains(p.Id)).Execute();
                EntityList<ReplenishPlan> plans = GetReplenishPlans(planIdList);
                // Whole-plan execution accepts Alloted or PartFinished; a single plan in any other
                // state stops the call before any plan is executed.
                if (plans.Any(p => p.ReplenishState != ReplenishState.Alloted && p.ReplenishState != ReplenishState.PartFinished)) throw new ValidationException("存在补货状态不是分配或部分完工状态数据,不能进行执行操作!".L10N());

                plans.ForEach(p =>
                {
                    // Each plan executes its assignments not yet executed or closed through the
                    // per-assignment path, which opens its own nested scope.
                    this.ExecuteReplenishPlanAssign(p.Id, p.ReplenishPlanAssignList.Where(c => !c.IsExecute && !c.IsClose).Select(c => c.Id).ToList());
                });

                scope.Complete();
            }
        }
        /// <summary>
        /// 取消执行补货计划-整单
        /// </summary>
        public virtual void UnExecuteReplenishPlans(List<double> planIdList)
        {
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope())
            {
                DB.Update<ReplenishPlan>().Where(p => planIdList.Contains(p.Id)).Execute();
                EntityList<ReplenishPlan> plans = GetReplenishPlans(planIdList);
                // Only PartFinished plans can be undone through this path;
                // UnExecuteReplenishPlanAssign repeats the same state check for each plan.
                if (plans.Any(p => p.ReplenishState != ReplenishState.PartFinished)) throw new ValidationException("存在补货状态不是部分完工状态数据,不能进行取消执行!".L10N());

                plans.ForEach(p =>
                {
                    // Every executed row of the plan is undone in one nested call, which opens its
                    // own scope.
                    this.UnExecuteReplenishPlanAssign(p.Id,p.ReplenishPlanAssignList.Where(c => c.IsExecute).Select(c => c.Id).ToList());
                });

                scope.Complete();
            }
        }

        /// <summary>
        /// 关闭补货计划-整单
        /// </summary>
        public virtual void CloseReplenishPlan(List<double> planIdList)
        {
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope())
            {
                DB.Update<ReplenishPlan>().Where(p => planIdList.Contains(p.Id)).Execute();
                EntityList<ReplenishPlan> plans = GetReplenishPlans(planIdList);
                // Closing a whole plan requires Alloted; once a row is executed the plan leaves
                // Alloted and this path rejects it.
                if (plans.Any(p => p.ReplenishState != ReplenishState.Alloted)) throw new ValidationException("存在补货状态不是分配状态数据,不能进行关闭操作!".L10N());

                // Every assignment id of the plan is passed, so CloseAssignsValidation rejects the
                // whole plan if any row is already closed, already executed or not run.
                plans.ForEach(p =>
                {
                    //关闭补货分配明细
                    this.CloseReplenishPlanAssigns(p.Id, p.ReplenishPlanAssignList.Select(c => c.Id).ToList());
                });

                scope.Complete();
            }
        }

        /// <summary>
        /// 创建补货计划任务
        /// </summary>
        private List<TaskCollectData> CreateReplenishPlanTask(ReplenishPlan bill, string employeeNo)
        {
            // Builds one TaskCollectData per assignment row that is not closed; executed rows are
            // not filtered out. The StockTransList entry is keyed by the row's Id, the same value
            // FinishReplenishTask sends as TaskSourceId and CloseConfirmTask and CloseTask receive
            // as ids.
            List<TaskCollectData> taskList = new List<TaskCollectData>();
            bill.ReplenishPlanDetailList.ForEach(q =>
            {
                // One BaseTransactionData per detail is shared by every task built for that
                // detail's rows; StorerCode is set to "*".
                BaseTransactionData data = new BaseTransactionData();
                data.StorerCode = "*";
                data.BillNo = bill.Code;
                data.BillId = bill.Id;
                data.BillDetailId = q.Id;
                data.BillDetailNo = q.LineNo;
                data.EmployeeNo = employeeNo;
                data.Remark = q.Remark;
                data.OrderType = bill.OrderType;
                data.TransactionId = bill.TransactionId;
                data.TransactionType = TransactionType.揀貨到庫存;
                data.TaskLevel = bill.TaskLevel;
                bill.ReplenishPlanAssignList.Where(a => a.ReplenishPlanDetailId == q.Id && !a.IsClose).ForEach(a =>
                {
                    TaskCollectData taskData = new TaskCollectData();
                    taskData.operationType = OperationType.移动;
                    taskData.Item = a.Item;
                    taskData.Lot = a.Lot;
                    StockTrans trans = new StockTrans();
                    trans.FromLpn = a.Lpn;
                    trans.FromLocationId = a.SourceStorageLocationId;
                    trans.ToLpn = a.TargetLpn;
                    trans.ToLocationId = a.TargetLocationId;
                    // The task quantity is AssignQty, not ActualQty.
                    trans.Qty = a.AssignQty;
                    taskData.StockTransList.Add(a.Id, trans);
                    taskData.BaseTransactionData = data;
                    taskData.ItemExtProp = q.ItemExtProp;
                    taskData.ItemExtPropName = q.ItemExtPropName;
                    taskList.Add(taskData);
                });
            });
            return taskList;
        }

        /// <summary>
        /// Creates a plan in Created state with exactly one detail line for itemId at
        /// targetStorageLocationId, Qty and ConfirmQty both replenishQty, and returns the new plan
        /// Id; isApi only chooses ReplenishSource.AutoRule over ManualRule.
        /// </summary>
        public virtual double CreateReplenishPlan(ReplenishRunData runParam, ReplenishRule rule, double itemId, double targetStorageLocationId, decimal replenishQty, bool isApi = false)
        {
            double id = 0;
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope())
            {
                #region 补货计划主数据
                ReplenishPlan replenishPlan = new ReplenishPlan();

                //生成Id
                replenishPlan.GenerateId();
                //生成编码
                replenishPlan.Code = this.GetReplenishPlanCode();
                //定义状态为已创建
                replenishPlan.ReplenishState = ReplenishState.Created;
                //当前仓储
                replenishPlan.StayWarehouseId = rule.WarehouseId;
                //是否调拨补货
                if (runParam.IsEnableReplenByWarehouse)
                {
                    //调拨补货仓库
                    if (!runParam.AllotWarehouseId.HasValue)
                        throw new ValidationException("物料收发控制没有设置调拨补货仓库！".L10N());

                    // With warehouse-to-warehouse replenishment, stock comes from AllotWarehouseId
                    // under runParam.AllotOrderType; a missing AllotWarehouseId stops creation
                    // just above.
                    replenishPlan.SourceWarehouseId = runParam.AllotWarehouseId.Value;
                    replenishPlan.OrderType = runParam.AllotOrderType;
                }
                else
                {
                    // Otherwise source and stay warehouse are the same and the order type is
                    // OrderType.补货, which later makes RunReplenishPlanData set isTempContainer to
                    // true.
                    replenishPlan.SourceWarehouseId = replenishPlan.StayWarehouseId;
                    replenishPlan.OrderType = OrderType.补货;
                }

                //获取单据
                EntityList<Transaction> transactions = AppRuntime.Service.Resolve<TransactionController>().GetTransactions(replenishPlan.OrderType);
                // The plan takes the first transaction subtype of its order type; with none
                // configured, creation stops with the order type's label in the message.
                if (transactions.Count == 0) throw new ValidationException("单据大类[{0}]没有单据小类，请先维护！".L10nFormat(replenishPlan.OrderType.ToLabel()));
                replenishPlan.TransactionId = transactions.FirstOrDefault().Id;
                replenishPlan.IsRelease = false;
                replenishPlan.TaskLevel = TaskLevel.低;
                if (isApi)
                    replenishPlan.ReplenishSource = ReplenishSource.AutoRule;
                else
                    replenishPlan.ReplenishSource = ReplenishSource.ManualRule;
                replenishPlan.ReplenishRuleCode = rule.Code;
                // The header is saved before the detail is built, since the detail carries
                // ReplenishPlanId; both saves belong to the same scope.
                RepositoryFactory.Save(replenishPlan);
                #endregion

                #region 补货计划明细
                ReplenishPlanDetail replenishPlanDetail = new ReplenishPlanDetail();
                // The line number is fixed at "1" because this plan always has a single detail.
                replenishPlanDetail.LineNo = "1"; //明细行号
                replenishPlanDetail.ItemId = itemId;
                replenishPlanDetail.ReplenishPlanId = replenishPlan.Id;
                replenishPlanDetail.StorageLocationId = targetStorageLocationId;
                replenishPlanDetail.Qty = replenishQty;
                replenishPlanDetail.ConfirmQty = replenishQty;

                //获取物料包装规则
                EntityList<ItemPackageRule> itemPackageRules = AppRuntime.Service.Resolve<PackageController>().GetItemPackageRule(itemId, string.Empty);
                // Package rule choice: the rule flagged IsDefault, else the first rule, and in
                // both cases that rule's first detail; an item without any rule aborts, naming the
                // item's code, or null if the item is not found.
                if (itemPackageRules.Count > 0)
                {
                    var itemPackageRule = itemPackageRules.FirstOrDefault(p => p.IsDefault);
                    if (itemPackageRule != null)
                    {
                        replenishPlanDetail.ItemPackageRuleId = itemPackageRule.Id;
                        replenishPlanDetail.ItemPackageRuleDetailId = itemPackageRule.ItemPackageRuleDetailList.FirstOrDefault().Id;
                    }
                    else//没有默认，则选择第一条
                    {
                        replenishPlanDetail.ItemPackageRuleId = itemPackageRules.FirstOrDefault().Id;
                        replenishPlanDetail.ItemPackageRuleDetailId = itemPackageRules.FirstOrDefault().ItemPackageRuleDetailList.FirstOrDefault().Id;
                    }
                }
                else
                {
                    Item item = RF.GetById<Item>(itemId);
                    throw new ValidationException("物料[{0}]没有包装规则，请先维护！".L10nFormat(item?.Code));
                }

                //获取物料产能（产能优先）
                var itemIOLimit = AppRuntime.Service.Resolve<ItemExtController>().GetItemIOLimitData(itemId, replenishPlan.SourceWarehouseId);
                if (itemIOLimit != null && itemIOLimit.TurnOverRuleId != null)
                {
                    replenishPlanDetail.TurnOverRuleId = (double)itemIOLimit.TurnOverRuleId;
                }
                else//物料没有周转规则，但仓库有默认的周转规则
                {
                    var rule1 = AppRuntime.Service.Resolve<RuleController>().GetTurnOverRuleData(null, true);
                    if (rule1 != null)
                    {
                        replenishPlanDetail.TurnOverRuleId = rule1.Id;
                    }
                }
                if (itemIOLimit != null && itemIOLimit.AssignRuleId != null)
                {
                    replenishPlanDetail.AssignRuleId = (double)itemIOLimit.AssignRuleId;
                }
                else//物料没有分配规则，但仓库有默认的分配规则
                {
                    var rule2 = AppRuntime.Service.Resolve<RuleController>().GetAssignRuleData(null, true);
                    if (rule2 != null)
                    {
                        replenishPlanDetail.AssignRuleId = rule2.Id;
                    }
                }
                if (itemIOLimit != null)
                    replenishPlanDetail.ItemIOLimitId = itemIOLimit.Id;
                // A fresh detail has nothing assigned, finished or closed, and UnFinishQty equals
                // Qty.
                replenishPlanDetail.AssignQty = 0;
                replenishPlanDetail.FinishQty = 0;
                replenishPlanDetail.UnFinishQty = replenishPlanDetail.Qty;
                replenishPlanDetail.CloseQty = 0;
                replenishPlanDetail.ItemExtProp = runParam.ItemExtProp;
                replenishPlanDetail.ItemExtPropName = runParam.ItemExtPropName;
                RepositoryFactory.Save<ReplenishPlanDetail>(replenishPlanDetail);
                #endregion

                scope.Complete();
                // The id is read after Complete; an exception anywhere above propagates out of the
                // method.
                id = replenishPlan.Id;
            }
            return id;
        }

        /// <summary>
        /// 执行补货计划-部分行
        /// </summary>
        public virtual void ExecuteReplenishPlanDetails(double billId, List<double> billDtlIdList)
        {
            // Translates detail ids into all assignment ids of those lines, whatever their state;
            // ExecuteReplenishPlanAssign then rejects the call if any of them is closed, executed
            // or not run.
            EntityList<ReplenishPlanAssign> assign = this.GetReplenishPlanAssignDataList(billDtlIdList);
            List<double> billAssignIdList = assign.Select(p => p.Id).ToList();
            this.ExecuteReplenishPlanAssign(billId, billAssignIdList);
        }
        /// <summary>
        /// 取消补货计划-部分行
        /// </summary>
        public virtual void UnExecuteReplenishPlanDetails(double billId, List<double> billDtlIdList)
        {
            // Takes every assignment of the lines, so one row that is not executed makes
            // UnExecuteReplenishPlanAssign reject the whole call.
            EntityList<ReplenishPlanAssign> assign = this.GetReplenishPlanAssignDataList(billDtlIdList);
            List<double> billAssignIdList = assign.Select(p => p.Id).ToList();
            this.UnExecuteReplenishPlanAssign(billId, billAssignIdList);
        }

        /// <summary>
        /// 关闭补货计划-部分行
        /// </summary>
        public virtual void CloseReplenishPlanDetails(double billId, List<double> billDtlIdList)
        {
            // Takes every assignment of the lines; CloseAssignsValidation requires all of them to
            // be run, unexecuted and open, and without SN rows.
            EntityList<ReplenishPlanAssign> assign = this.GetReplenishPlanAssignDataList(billDtlIdList);
            List<double> billAssignIdList = assign.Select(p => p.Id).ToList();
            this.CloseReplenishPlanAssigns(billId, billAssignIdList);
        }

        /// <summary>
        /// 查询补货计划明细
        /// </summary>
        public virtual EntityList<ReplenishPlanDetail> GetReplenishPlanDetails(double planId, string keyword, PagingInfo info)
        {
            //构造查询对象
            IEntityQueryer<ReplenishPlanDetail> query = Query<ReplenishPlanDetail>();
            query.Where(p => p.ReplenishPlanId == planId);
            // Without a keyword all details of the plan are returned; with one, details whose
            // LineNo contains it.
            if (!keyword.IsNullOrEmpty())
                query.Where(p => p.LineNo.Contains(keyword));
            return query.ToList<ReplenishPlanDetail>();
        }

        /// <summary>
        /// 查询补货计划明细
        /// </summary>
        public virtual EntityList<ReplenishPlanDetail> GetReplenishPlanDetails(List<double> planDetailIds)
        {
            //构造查询对象
            IEntityQueryer<ReplenishPlanDetail> query = Query<ReplenishPlanDetail>();
            // The ids are matched against the detail Id.
            query.Where(p => planDetailIds.Contains(p.Id));

            return query.ToList<ReplenishPlanDetail>();
        }

        /// <summary>
        /// 获取补货计划分配明细
        /// </summary>
        public virtual EntityList<ReplenishPlanAssign> GetReplenishPlanAssignList(List<double> idList)
        {
            // Loads assignment rows by their own Id through SplitContains, with view properties
            // eager-loaded; duplicates are not removed first, unlike GetReplenishPlans.
            var entities = idList.SplitContains(delegate (IEnumerable<double> ids)
            {
                IEntityQueryer<ReplenishPlanAssign> query = Query<ReplenishPlanAssign>().Where(p => ids.Contains(p.Id));
                return query.ToList<ReplenishPlanAssign>(null, new EagerLoadOptions().LoadWithViewProperty());

            });
            return entities;
        }

        /// <summary>
        /// 根据补货明细获取补货计划分配明细
        /// </summary>
        public virtual EntityList<ReplenishPlanAssign> GetReplenishPlanAssignDataList(List<double> billDtlIdList)
        {
            // Same loading pattern, matched on ReplenishPlanDetailId, so it returns every
            // assignment row of the given detail lines.
            var entities = billDtlIdList.SplitContains(delegate (IEnumerable<double> dtlIds)
            {
                IEntityQueryer<ReplenishPlanAssign> query = Query<ReplenishPlanAssign>().Where(p => dtlIds.Contains(p.ReplenishPlanDetailId));
                return query.ToList<ReplenishPlanAssign>(null, new EagerLoadOptions().LoadWithViewProperty());

            });
            return entities;
        }

        /// <summary>
        /// 执行补货计划-部分行（此方法含运行[揀貨到庫存]规则任务等操作）
        /// </summary>
        public virtual void ExecuteReplenishPlanAssign(double planId, List<double> assignIdList)
        {
            InvTransactionController invTransactionContoller = AppRuntime.Service.Resolve<InvTransactionController>();
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope())
            {
                // Issues an update on the selected assignment rows inside the transaction before
                // they are read.
                DB.Update<ReplenishPlanAssign>().Where(p => assignIdList.Contains(p.Id)).Execute();
                EntityList<ReplenishPlanAssign> assigns = GetReplenishPlanAssignList(assignIdList);
                // Rejects the whole call if any row is not run, already executed, closed, or has
                // no actual onhand.
                ValidateReplenishPlanAssign(assigns);
                ReplenishPlan plan = RF.GetById<ReplenishPlan>(planId);
                if (plan == null) throw new ValidationException("未找到补货计划!".L10N());
                string employeeNo = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
                List<InvCollectData> invCollectDataList = new List<InvCollectData>();
                // datas collects allocation corrections and invCollectDataList the stock moves;
                // both are filled by HandleReplenishPlanAssign after HandleReplenishPlan has
                // updated detail quantities.
                List<InvCollectData> datas = new List<InvCollectData>();
                //处理补货计划主表及明细的数量及状态
                HandleReplenishPlan(plan, assigns);

                //处理补货分配明细数据相关的相关字段
                HandleReplenishPlanAssign(plan, assigns, employeeNo, invCollectDataList, datas);

                // Corrections are posted before moves; both lists are built only after the
                // over-issue and stock checks in the two handlers, so a failing check throws
                // before any posting.
                invTransactionContoller.AllotInvTransaction(datas);
                invTransactionContoller.InvTransaction(invCollectDataList);
                // Rows are saved with the IsExecute, executor and time fields set by
                // HandleReplenishPlanAssign.
                RepositoryFactory.Save<ReplenishPlanAssign>(assigns);

                // Only the current identity is recorded as the employee finishing the tasks.
                List<double> empList = new List<double>() { AppRuntime.IdentityId };

                //完成任务
                FinishReplenishTask(plan, assigns, empList);

                //更新标签
                UpdatePackingLabel(plan, assigns.ToList(), 0);

                //计算状态
                plan.ReplenishState = UpdateReplenishPlanState(plan);

                // The plan state is recomputed after HandleReplenishPlan has reset each detail
                // state, e.g. every detail Finished gives a Finished plan, which triggers the
                // follow-up plan below for OrderType.实物盘点补货.
                RepositoryFactory.Save(plan);

                //如果是实物盘点补货
                if (plan.ReplenishState == ReplenishState.Finished && plan.OrderType == OrderType.实物盘点补货)
                {
                    //生成实物盘点补货单
                    CreateReplenishPlanInData(plan, assigns, employeeNo);
                }

                scope.Complete();
            }
        }

        /// <summary>
        /// For each detail, checks two over-issue caps, then adds the actual quantities of the
        /// passed rows to FinishQty and subtracts their assigned quantities from UnFinishQty:
        /// assigned 10 and picked 8 gives FinishQty +8 and UnFinishQty -10. Details with no passed
        /// rows change by zero but still get their state recomputed.
        /// </summary>
        private void HandleReplenishPlan(ReplenishPlan plan, EntityList<ReplenishPlanAssign> assigns)
        {
            plan.ReplenishPlanDetailList.ForEach(dtl =>
            {
                //汇总实际数量
                decimal actQty = assigns.Where(a => a.ReplenishPlanDetailId == dtl.Id && a.ActualQty.HasValue).Sum(s => s.ActualQty.Value);

                //获取产能超发参数
                decimal maxUpLimit = 0;
                decimal upLimitMultiple = 0;
                // The IO limit is looked up per detail for the plan's source warehouse; with no
                // record both caps stay 0, so actual plus finished may not exceed ConfirmQty.
                var limit = AppRuntime.Service.Resolve<ItemExtController>().GetItemIOLimitData(dtl.ItemId, plan.SourceWarehouseId);
                if (limit != null)
                {
                    // Example: ConfirmQty 100, FinishQty 20, OutUpLimitMultiple 0.1 and
                    // MaxOutUpLimit 5 give caps of 110 and 105; actual rows summing to 84 reach
                    // 104 and pass, 90 reach 110 and fail the second cap. A null field counts as
                    // 0.
                    maxUpLimit = limit.MaxOutUpLimit ?? 0;
                    upLimitMultiple = limit.OutUpLimitMultiple ?? 0;
                }

                //实际数量大于补货明细-确认补货数的1+超发比例上限
                if (actQty + dtl.FinishQty > dtl.ConfirmQty * (1 + upLimitMultiple)) throw new ValidationException("(实际数量汇总+补货明细完工数):[{0}]大于补货明细确认补货数*(1+超发比例上限):[{1}]".L10nFormat(actQty + dtl.FinishQty, dtl.ConfirmQty * (1 + upLimitMultiple)));

                //实际数量+完工数大于确认补货数+超发量
                if (actQty + dtl.FinishQty > dtl.ConfirmQty + maxUpLimit) throw new ValidationException("实际数量汇总+补货明细完工数:[{0}]大于补货明细的确认补货数+超发数量上限[{1}]".L10nFormat(actQty + dtl.FinishQty, dtl.ConfirmQty + maxUpLimit));

                //当前补货的数量
                decimal currentActQty = assigns.Where(p => p.ReplenishPlanDetailId == dtl.Id && p.ActualQty.HasValue).Sum(p => p.ActualQty.Value);

                //最终分配的数量
                decimal currentAssignQty = assigns.Where(p => p.ReplenishPlanDetailId == dtl.Id).Sum(p => p.AssignQty);

                //修改完工数量
                dtl.FinishQty = dtl.FinishQty + currentActQty;

                //修改未完工数量
                dtl.UnFinishQty = dtl.UnFinishQty - currentAssignQty;

                //更新明细为对应状态 执行分配明细
                dtl.ReplenishState = UpdateReplenishPlanDetailState(dtl);
            });
        }

        /// <summary>
        /// For each row: checks available stock on the actual onhand, validates and moves serial
        /// numbers, classifies the row into a correction type, queues a correction and a move into
        /// the caller's lists, and marks the row executed. Nothing is posted here; the caller sends
        /// both lists.
        /// </summary>
        private void HandleReplenishPlanAssign(ReplenishPlan plan, EntityList<ReplenishPlanAssign> assigns, string picker, List<InvCollectData> invCollectDataList, List<InvCollectData> datas)
        {
            //获取使用到的物料集合
            List<double> itemIds = assigns.Select(p => p.ItemId).Distinct().ToList();
            //获取物料与sn的关系
            Dictionary<double, ItemStockData> itemStockDataDict = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(itemIds).ToDictionary(p => p.ItemId);

            assigns.ForEach(p =>
            {
                // Same onhand but over-picked: only the extra must be available, e.g. assigned 10
                // and actual 12 needs 2 available on that onhand.
                if ((p.LotLpnOnhandId == p.ActualLotLpnOnhandId) && p.ActualLotLpnOnhandId != null && p.ActualQty > p.AssignQty && p.ActualLotLpnOnhand.AvailableQty < p.ActualQty - p.AssignQty)
                {
                    throw new ValidationException("补货分配明细实际库存可用数:{0}小于【实际数量:{1}-分配数量:{2}】".L10nFormat(p.ActualLotLpnOnhand.AvailableQty, p.ActualQty, p.AssignQty));
                }

                // Different onhand: the whole actual quantity must be available there, e.g. actual
                // 8 on another onhand needs 8 available.
                if ((p.LotLpnOnhandId != p.ActualLotLpnOnhandId) && p.ActualLotLpnOnhandId != null && p.ActualLotLpnOnhand.AvailableQty < p.ActualQty)
                {
                    throw new ValidationException("补货分配明细实际库存可用数:{0}小于实际数量:{1}".L10nFormat(p.ActualLotLpnOnhand.AvailableQty, p.ActualQty));
                }

                //sn序列号相关处理
                this.HandleReplenishPlanIsSerialNumber(plan, p, itemStockDataDict);

                // Type codes: 0 short pick on the same onhand, null exact pick with no correction,
                // 1 over-pick, 2 substituted onhand. The last test wins, so a different onhand is
                // always 2 whatever the quantities, and a null ActualQty on the same onhand leaves
                // type null.
                int? type = null;
                //转移
                if (p.LotLpnOnhandId == p.ActualLotLpnOnhandId && p.ActualQty != null && p.ActualQty.Value < p.AssignQty) type = 0;
                //分配
                if (p.LotLpnOnhandId == p.ActualLotLpnOnhandId && p.ActualQty != null && p.ActualQty.Value == p.AssignQty) type = null;
                //回退库存分配
                if (p.LotLpnOnhandId == p.ActualLotLpnOnhandId && p.ActualQty != null && p.ActualQty.Value > p.AssignQty) type = 1;
                //实际库存不同
                if (p.LotLpnOnhandId != p.ActualLotLpnOnhandId) type = 2;

                // The correction is built by the public AddAllotInvCollectData overload, which
                // takes the employee code before the type.
                if (type != null) datas.Add(this.AddAllotInvCollectData(plan, p.ReplenishPlanDetail, p, picker, (int)type));
                // A move is queued only for a positive ActualQty; null or zero compares false and
                // queues nothing.
                if (p.ActualQty > 0) invCollectDataList.Add(this.ReplenishPlanAssignPickingInvTransaction(plan, p.ReplenishPlanDetail, p, picker));

                // Marking the row executed is what later lets UnExecuteReplenishPlanAssign accept
                // it and ValidateReplenishPlanAssign reject it.
                p.IsExecute = true;
                p.ExecutorId = AppRuntime.IdentityId;
                p.ExecuteDateTime = DateTime.Now;
            });
        }

        /// <summary>
        /// sn序列号相关处理
        /// </summary>
        private void HandleReplenishPlanIsSerialNumber(ReplenishPlan plan, ReplenishPlanAssign p, Dictionary<double, ItemStockData> itemStockDataDict)
        {
            //点收中的标签
            PackingLabelSnService labelSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();

            ItemStockData itemStockData;
            // TryGetValue leaves itemStockData null for items without stock data, which skips all
            // serial handling for the row.
            itemStockDataDict.TryGetValue(p.ItemId, out itemStockData);

            // Serial checks apply only to serial-number items, and only when stock crosses
            // warehouses or the item's serials follow the location (SerialModel.序列号跟着仓位走).
            if (itemStockData != null && itemStockData.IsSerialNumber.HasValue && itemStockData.IsSerialNumber.Value && (plan.SourceWarehouseId != plan.StayWarehouseId || itemStockData.SerialModel == SerialModel.序列号跟着仓位走))
            {
                //获取补货计划Sn
                EntityList<ReplenishSn> sns = this.GetReplenishSnByAssignIdList(p.ReplenishPlanId, p.AssignId);
                // SN rows attached to this AssignId must add up exactly to ActualQty, e.g.
                // ActualQty 5 with SN rows totalling 4 fails.
                decimal snQty = sns.Sum(s => s.Qty);
                //这里只需要校验序列号数量即可，分配数量已经在其他系统中进行产能限制
                if (p.ActualQty != snQty) throw new ValidationException("分配ID为:{0}的实际数量:{1}与序列号汇总数量:{2}不一致".L10nFormat(p.AssignId, p.ActualQty, sns.Sum(s => s.Qty)));

                //根据SN获取标签
                List<string> snNos = sns.Select(s => s.SN).Distinct().ToList();
                // Label data found for those SNs must total ActualQty as well; SNs without labels
                // lower the total and fail this check.
                List<LabelBaseData> labelBaseDatas = AppRuntime.Service.Resolve<PackingLabelExService>().GetLabelBaseDatas(snNos, false);
                //由于不是所有的sn都是通过收货而来，有在其他系统创建的sn,那么就会不存在
                decimal labelSnSum = labelBaseDatas.Sum(s => s.Qty);
                if (labelSnSum != p.ActualQty) throw new ValidationException("分配ID为:{0}的实际数量:{1}与序列号标签表汇总数量:{2}不一致".L10nFormat(p.AssignId, p.ActualQty, labelBaseDatas.Sum(s => s.Qty)));

                List<LabelBaseData> highestLabelBaseDatas = AppRuntime.Service.Resolve<PackingLabelExService>().GetHighestLabelBaseDatas(snNos);
                //这里验证序列号的数量是否与序列号所在标签下的最高级的标签数量是否相等
                decimal sum = sns.Sum(s => s.Qty);
                // When highest-level labels exist, their total must equal the SN total, e.g. SNs
                // totalling 5 inside an outer label of 10 fail.
                decimal highSum = highestLabelBaseDatas.Sum(s => s.Qty);
                if (highestLabelBaseDatas.Count > 0 && highSum != sum) throw new ValidationException("序列号汇总数量:[{0}]与最上级包装数量:[{1}]不相等".L10nFormat(sum, highSum));

                List<double> labelIds = labelBaseDatas.Select(s => s.Id).ToList();
                // When no status rows exist for these labels, the remaining state checks and
                // updates are skipped and the method returns.
                List<LabelSnBaseData> labelSnBaseDatas = AppRuntime.Service.Resolve<PackingLabelSnService>().GetLabelSnBaseDatasByLabelIds(labelIds);

                //如果在序列状态表中有数据
                if (!labelSnBaseDatas.Any())
                    return;

                // One status row per label id is expected, and every row must be in SNState.分配.
                if (labelSnBaseDatas.Count != labelIds.Count) throw new ValidationException("序列号不存在序列号状态表中".L10N());
                if (labelSnBaseDatas.Any(s => s.SNState != SNState.分配)) throw new ValidationException("序列号的序列状态不是分配状态".L10N());

                // For other order types the labels move to SNState.入库 in the stay warehouse, with
                // target location and LPN only when serials follow the location. For 实物盘点补货 only
                // location-following serials move, to the pick-to location and LPN, passed by
                // label number.
                if (plan.OrderType != OrderType.实物盘点补货)
                {
                    if (itemStockData.SerialModel == SerialModel.序列号跟着仓位走)
                    {
                        //更新标签状态
                        labelSnService.UpdatePackingLabelSns(labelIds, SNState.入库, plan.StayWarehouseId, p.TargetLocationId, p.TargetLpn, true);
                    }
                    else
                    {
                        //更新标签状态
                        labelSnService.UpdatePackingLabelSns(labelIds, SNState.入库, plan.StayWarehouseId, null, null, true);
                    }
                }
                else
                {
                    if (itemStockData.SerialModel == SerialModel.序列号跟着仓位走)
                    {
                        //更新标签状态
                        labelSnService.UpdatePackingLabelSns(labelBaseDatas.Select(c => c.No).Distinct().ToList(), null, p.PickToLocationId, p.PickToLpn, true);
                    }
                }
            }
        }

        /// <summary>
        /// 验证
        /// </summary>
        private void ValidateReplenishPlanAssign(EntityList<ReplenishPlanAssign> assigns)
        {
            // Applies to every row and throws on the first rule broken: each row must be run, not
            // executed, not closed and have an actual onhand.
            if (assigns.Any(p => !p.IsRun))
            {
                throw new ValidationException("所选的补货分配明细未运行,不能进行执行操作".L10N());
            }
            if (assigns.Any(p => p.IsExecute))
            {
                throw new ValidationException("所选的补货分配明细已执行,不能进行执行操作".L10N());
            }
            if (assigns.Any(p => p.IsClose))
            {
                throw new ValidationException("所选的补货分配明细已关闭,不能进行执行操作".L10N());
            }
            if (assigns.Any(p => p.ActualLotLpnOnhandId == null))
            {
                throw new ValidationException("所选的补货分配明细实际库存为空,不能进行执行操作".L10N());
            }
        }

        /// <summary>
        /// [揀貨到庫存---執行]规则
        /// </summary>
        public virtual void CreateBillTaskForTwoSubmit(ReplenishPlan plan, EntityList<ReplenishPlanAssign> assigns)
        {
            // Looks up the current identity's employee code and builds the follow-up plan and its
            // tasks for the given plan and rows.
            string picker = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
            //创建实物盘点补货单
            CreateReplenishPlanInData(plan, assigns, picker);
        }

        /// <summary>
        /// 添加入库数据
        /// </summary>
        public virtual InvCollectData AddAllotInvCollectData(ReplenishPlan plan, ReplenishPlanDetail detail, ReplenishPlanAssign assign, string employeeNo, int type)
        {
            // The source location and LPN appear on both sides, so this posting changes quantity
            // at the assigned onhand without moving stock; the Qty in the initializer is replaced
            // by the type switch below.
            var trans = new StockTrans()
            {
                FromLpn = assign.Lpn,
                ToLpn = assign.Lpn,
                FromLocationId = assign.SourceStorageLocationId,
                ToLocationId = assign.SourceStorageLocationId,
                FromOnhandState = assign.LotLpnOnhand.State,
                ToOnhandState = assign.LotLpnOnhand.State,
                Qty = -assign.AssignQty,
            };
            // Example with AssignQty 10: type 0 and actual 8 gives -2; type 1 and actual 12 gives
            // +2; type 2 or any other value, such as the 3 passed when closing, gives -10.
            // ActualQty is cast only for types 0 and 1.
            if (type == 0)
                trans.Qty = -(assign.AssignQty - (decimal)assign.ActualQty);
            else if (type == 1)
                trans.Qty = (decimal)assign.ActualQty - assign.AssignQty;
            else
                trans.Qty = -assign.AssignQty;

            //创建库存调整数据
            var tranData = new BaseTransactionData()
            {
                StorerCode = string.Empty,
                BillNo = plan.Code,
                BillId = plan.Id,
                BillDetailNo = detail.LineNo,
                BillDetailId = detail.Id,
                TaskNo = string.Empty,
                ProjectNo = string.Empty,
                OrderType = plan.OrderType,
                TransactionId = plan.TransactionId,
                TransactionType = TransactionType.揀貨到庫存完工,
                EmployeeNo = employeeNo,
                TaskLevel = plan.TaskLevel
            };
            // Transaction type follows the same split: short pick, over-pick, or the plain
            // completion type for every other value.
            if (type == 0)
                tranData.TransactionType = TransactionType.揀貨到庫存完工_未完重;
            else if (type == 1)
                tranData.TransactionType = TransactionType.揀貨到庫存完工_超量;
            else
                tranData.TransactionType = TransactionType.揀貨到庫存完工;

            return new InvCollectData()
            {
                baseTransactionData = tranData,
                ItemExtProp = detail.ItemExtProp,
                ItemExtPropName = detail.ItemExtPropName,
                item = assign.Item,
                lot = assign.Lot,
                stockTrans = trans,
                isValidateState = false,
            };
        }

        /// <summary>
        /// 创建库存调整数据
        /// </summary>
        private InvCollectData AddAllotInvCollectData(ReplenishPlan bill, ReplenishPlanDetail billDtl, ReplenishPlanAssign assign, int type, string empCode)
        {
            // Type 0 posts +AssignQty under 实物盘点补货完工, any other type posts -AssignQty under
            // 实物盘点补货完工取消, with the source location and LPN on both sides; RunReplenishPlanData
            // calls it with type 0.
            StockTrans trans = new StockTrans() { FromLocationId = assign.SourceStorageLocationId, FromLpn = assign.Lpn,FromOnhandState = assign.LotLpnOnhand.State, ToLocationId = assign.SourceStorageLocationId, ToLpn = assign.Lpn, ToOnhandState = assign.LotLpnOnhand.State, Qty = type == 0 ? assign.AssignQty : -assign.AssignQty };
            InvTransactionData inv = new InvTransactionData() { BillNo = bill.Code, BillId = bill.Id, BillDetailNo = billDtl.LineNo, BillDetailId = billDtl.Id, EmployeeNo = empCode, Remark = assign.Remark, OrderType = bill.OrderType, TransactionType = type == 0 ? TransactionType.实物盘点补货完工 : TransactionType.实物盘点补货完工取消, TransactionId = bill.TransactionId };
            InvCollectData data = new InvCollectData()
            {
                item = assign.Item,
                lot = assign.Lot,
                stockTrans = trans,
                baseTransactionData = inv,
                isValidateState = false,
                ItemExtProp = billDtl.ItemExtProp,
                ItemExtPropName = billDtl.ItemExtPropName
            };
            return data;
        }

        /// <summary>
        /// 添加库存信息
        /// 从实际库存捡货到目标库位
        /// </summary>
        /// <param name="replenishPlan">补货计划</param>
        /// <param name="replenishPlanDetail">补货计划明细</param>
        /// <param name="assign">补货分配记录</param>
        /// <param name="employeeNo">操作人</param>
        /// <param name="isFromAllottedQty">是否基于已分配，释放已分配数（重新分配时用到，不用释放目标库位，源库位和已取库位等库位的可用库存）</param>
        public virtual InvCollectData ReplenishPlanAssignPickingInvTransaction(
            ReplenishPlan replenishPlan, ReplenishPlanDetail replenishPlanDetail, ReplenishPlanAssign assign, string employeeNo, bool isFromAllottedQty = true)
        {
            StockTrans stockTrans = new StockTrans();
            // The from side is the stock actually picked: ActualStorageLocationId, falling back to
            // the actual onhand's location; LPN and state come from the actual onhand when its id
            // is set, otherwise from the assigned onhand.
            stockTrans.FromLocationId = assign.ActualStorageLocationId ?? assign.ActualLotLpnOnhand.StorageLocationId;
            stockTrans.FromLpn = assign.ActualLotLpnOnhandId.HasValue ? assign.ActualLotLpnOnhand.Lpn : assign.LotLpnOnhandLPN;
            stockTrans.FromOnhandState = assign.ActualLotLpnOnhandId.HasValue ? assign.ActualLotLpnOnhand.State : assign.LotLpnOnhand.State;
            // For OrderType.实物盘点补货 the move ends at the pick-to location and LPN instead of the
            // detail's target; isToAllottedQty below is true for the same order type.
            stockTrans.ToLocationId = replenishPlan.OrderType != OrderType.实物盘点补货 ? assign.TargetLocationId : assign.PickToLocationId;
            stockTrans.ToLpn = replenishPlan.OrderType != OrderType.实物盘点补货 ? assign.TargetLpn : assign.PickToLpn;
            stockTrans.ToOnhandState = assign.ActualLotLpnOnhandId.HasValue ? assign.ActualLotLpnOnhand.State : assign.LotLpnOnhand.State;
            // A null ActualQty moves 0.
            stockTrans.Qty = assign.ActualQty.HasValue ? assign.ActualQty.Value : 0;

            //生成公共数据
            InvTransactionData inv = new InvTransactionData();
            inv.BillNo = replenishPlan.Code;
            inv.BillId = replenishPlan.Id;
            inv.BillDetailNo = replenishPlanDetail.LineNo;
            inv.BillDetailId = replenishPlanDetail.Id;
            inv.EmployeeNo = employeeNo;
            inv.Remark = assign.Remark;
            inv.OrderType = replenishPlan.OrderType;
            inv.TransactionType = TransactionType.揀貨到庫存;
            inv.TransactionId = replenishPlan.TransactionId;

            InvCollectData data = new InvCollectData();
            data.item = assign.Item;
            // The lot is the actual lot, so a substituted lot is the one moved.
            data.lot = assign.ActualLot;
            data.stockTrans = stockTrans;
            data.baseTransactionData = inv;
            data.isFromAllottedQty = isFromAllottedQty;
            data.isToAllottedQty = (replenishPlan.OrderType == OrderType.实物盘点补货) ? true : false;
            data.isValidateState = false;
            data.ItemExtProp = replenishPlanDetail.ItemExtProp;
            data.ItemExtPropName = replenishPlanDetail.ItemExtPropName;
            return data;
        }


        /// <summary>
        /// 完成单据对应的任务
        /// </summary>
        public virtual void FinishReplenishTask(ReplenishPlan plan, EntityList<ReplenishPlanAssign> assigns, List<double> empList)
        {
            TaskController controller = AppRuntime.Service.Resolve<TaskController>();
            List<TaskFinishData> taskFinishDataList = new List<TaskFinishData>();
            assigns.ForEach(p =>
            {
                // Completion describes the move from the actual onhand's location and LPN to the
                // target location and LPN with ActualQty, for every order type; ActualQty and the
                // actual onhand must be set or this throws.
                StockTrans trans = new StockTrans()
                {
                    FromLocationId = p.ActualLotLpnOnhand.StorageLocationId,
                    FromLpn = p.ActualLotLpnOnhand.Lpn,
                    ToLocationId = p.TargetLocationId,
                    ToLpn = p.TargetLpn,
                    Qty = p.ActualQty.Value
                };

                // TaskSourceId is the assignment row's Id, the key CreateReplenishPlanTask used in
                // StockTransList.
                taskFinishDataList.Add(new TaskFinishData()
                {
                    OrderType = plan.OrderType,
                    EmployeeIdList = empList,
                    BillDtlId = p.ReplenishPlanDetailId,
                    TaskSourceId = p.Id,
                    LotId = p.ActualLotLpnOnhand.LotId,
                    StockTrans = trans
                });
            });
            if (taskFinishDataList.Count > 0) controller.FinishTask(taskFinishDataList);
        }

        /// <summary>
        /// 创建实物盘点补货
        /// </summary>
        /// <param name="plan">简易补货补货计划</param>
        /// <param name="assigns">实际分配</param>
        /// <param name="employeeNo">当前登录人编码</param>
        private void CreateReplenishPlanInData(ReplenishPlan plan, EntityList<ReplenishPlanAssign> assigns, string employeeNo)
        {
            // Builds a second plan of OrderType.实物盘点补货完工入库 that continues from the pick-to
            // location: already Alloted and released, SourceNo set to the finished plan's Code,
            // details and rows copied from the executed rows, then its tasks are created.
            ReplenishPlan replenishPlan = new ReplenishPlan();
            replenishPlan.GenerateId();
            replenishPlan.Code = this.GetReplenishPlanCode();
            replenishPlan.ReplenishState = ReplenishState.Alloted;
            replenishPlan.SourceWarehouseId = plan.SourceWarehouseId;
            replenishPlan.StayWarehouseId = plan.StayWarehouseId;
            replenishPlan.OrderType = OrderType.实物盘点补货完工入库;
            replenishPlan.IsRelease = true;
            replenishPlan.TaskLevel = plan.TaskLevel;
            replenishPlan.ReplenishSource = ReplenishSource.TowReplenish;
            replenishPlan.ReplenishRuleCode = plan.ReplenishRuleCode;
            replenishPlan.SourceNo = plan.Code;

            Transaction transaction = AppRuntime.Service.Resolve<TransactionController>().GetTransactions(replenishPlan.OrderType).FirstOrDefault();
            // The TransactionId stays unset when no subtype exists for the new order type; unlike
            // CreateReplenishPlan, this does not throw.
            if (transaction != null) replenishPlan.TransactionId = transaction.Id;

            // The header is saved before children are created so it exists when details and rows
            // reference its Id.
            RepositoryFactory.Save(replenishPlan);

            //生成补货计划明细以及分配明细
            CreateReplenishPlanDtlAndAssign(plan, replenishPlan, assigns);

            // Saved again after details, rows and SN copies have been added to the plan's lists.
            RepositoryFactory.Save(replenishPlan);
            //生成任务
            List<TaskCollectData> taskList = new List<TaskCollectData>();
            taskList.AddRange(CreateReplenishPlanTask(replenishPlan, employeeNo));

            if (taskList.Count > 0)
            {
                var tasks = AppRuntime.Service.Resolve<TaskController>().CreateTask(taskList);
                // Tasks for the new plan are created synchronously; ExecuteTaskAllotRule for them
                // goes through AsyncHelper.InvokeSafe.
                AsyncHelper.InvokeSafe(() => AppRuntime.Service.Resolve<TaskController>().ExecuteTaskAllotRule(tasks));
            }
        }

        /// <summary>
        /// 生成补货计划明细以及分配明细
        /// </summary>
        private void CreateReplenishPlanDtlAndAssign(ReplenishPlan plan, ReplenishPlan replenishPlan, EntityList<ReplenishPlanAssign> assigns)
        {
            // For each detail of the finished plan, creates one new detail and groups the passed
            // rows with ActualQty other than 0 by item, package rule, actual onhand, pick-to and
            // target location and LPN, container and remark, summing ActualQty. A row with null
            // ActualQty passes the filter and adds nothing to the sum.
            InvOnhandController onhandCtl = AppRuntime.Service.Resolve<InvOnhandController>();

            //生成补货计划明细以及分配明细
            plan.ReplenishPlanDetailList.ForEach(detail =>
            {
                //生成补货计划明细
                ReplenishPlanDetail planDetail = CreateReplenishDetailData(plan, detail);
                //生成补货计划分配
                var query = assigns.Where(p => p.ReplenishPlanDetailId == detail.Id && p.ActualQty != 0)
                    .GroupBy(p => new { p.ReplenishPlanDetailId, p.ItemId, p.ItemPackageRuleId, p.ItemPackageRuleDetailId, p.ActualLotLpnOnhand, p.PickToLocationId, p.PickToLpn, p.TargetLocationId, p.TargetLpn, p.ContainerId, p.Remark })
                    .Select(t => new ReplenishPlanAssign()
                    {
                        ReplenishPlanDetailId = t.Key.ReplenishPlanDetailId,
                        ItemId = t.Key.ItemId,
                        ItemPackageRuleId = t.Key.ItemPackageRuleId,
                        ItemPackageRuleDetailId = t.Key.ItemPackageRuleDetailId,
                        ActualLotLpnOnhand = t.Key.ActualLotLpnOnhand,
                        PickToLocationId = t.Key.PickToLocationId,
                        PickToLpn = t.Key.PickToLpn,
                        TargetLocationId = t.Key.TargetLocationId,
                        TargetLpn = t.Key.TargetLpn,
                        ContainerId = t.Key.ContainerId,
                        Remark = t.Key.Remark,
                        ActualQty = t.Sum(s => s.ActualQty)
                    }).ToList();

                // Maps each new AssignId to the actual onhand id of its group; SN copies below use
                // it to find the new row that replaces an original one.
                Dictionary<string, double> sourceOnhandIds = new Dictionary<string, double>(); //<分配ID，来源库存id>
                query.ForEach(p =>
                {
                    ReplenishPlanAssign assign = new ReplenishPlanAssign();
                    // Numbered as in RunReplenishPlanData over rows already added to the new plan:
                    // R1, R2 and onward, continuing across details.
                    int tmp = replenishPlan.ReplenishPlanAssignList.Count > 0 ? replenishPlan.ReplenishPlanAssignList.Max(c => Int32.Parse(c.AssignId.Substring(1, c.AssignId.Length - 1))) : 0;
                    assign.AssignId = "R" + (tmp + 1).ToString().Trim();
                    sourceOnhandIds[assign.AssignId] = p.ActualLotLpnOnhand.Id;
                    assign.ActualQty = p.ActualQty;
                    assign.ActualLotLpnOnhandId = p.ActualLotLpnOnhand.Id;
                    assign.ItemId = p.ItemId;
                    assign.ItemPackageRuleId = p.ItemPackageRuleId;
                    assign.ItemPackageRuleDetailId = p.ItemPackageRuleDetailId;
                    // The new row's source is the stock now at the pick-to location and LPN with
                    // the same item, lot, storer, project, task, state and item extension
                    // property; the first match is used, and finding none aborts.
                    var onhands = onhandCtl.GetLotLpnOnhands(plan.SourceWarehouseId, null, p.PickToLocationId, p.ItemId, p.ActualLotLpnOnhand.LotId, p.ActualLotLpnOnhand.StorerCode, p.PickToLpn, p.ActualLotLpnOnhand.ProjectNo, p.ActualLotLpnOnhand.TaskNo, true, p.ActualLotLpnOnhand.State, detail.ItemExtProp);
                    if (onhands.Count == 0) throw new ValidationException("查询库存不足!");
                    var onhand = onhands.FirstOrDefault();
                    assign.LotLpnOnhandId = onhand.Id;
                    assign.Lpn = onhand.Lpn;
                    assign.LotId = onhand.LotId;
                    assign.SourceStorageLocationId = onhand.StorageLocationId;
                    // AssignQty and ActualQty both take the group total, e.g. two rows of 3 and 5
                    // on the same onhand become one row of 8.
                    assign.AssignQty = p.ActualQty.HasValue ? p.ActualQty.Value : 0;
                    assign.ActualLotLpnOnhandId = assign.LotLpnOnhandId;
                    assign.ActualQty = p.ActualQty.HasValue ? p.ActualQty.Value : 0;
                    assign.ActualLotId = p.ActualLotLpnOnhand.LotId;
                    assign.PickToLocationId = p.PickToLocationId;
                    assign.PickToLpn = p.PickToLpn;
                    assign.TargetLocationId = p.TargetLocationId;
                    assign.TargetLpn = p.TargetLpn;
                    assign.ContainerId = p.ContainerId;
                    // Rows start run, not executed and not closed, the combination
                    // ExecuteReplenishPlanAssign requires.
                    assign.IsManual = false;
                    assign.IsRun = true;
                    assign.OperatorId = AppRuntime.IdentityId;
                    assign.RunDateTime = DateTime.Now;
                    assign.IsExecute = false;
                    assign.IsClose = false;
                    assign.Remark = p.Remark;
                    assign.ItemExtPropName = p.ItemExtPropName;
                    assign.ItemExtProp = p.ItemExtProp;
                    assign.ReplenishPlanDetailId = planDetail.Id;
                    assign.ReplenishPlanId = replenishPlan.Id;
                    replenishPlan.ReplenishPlanAssignList.Add(assign);
                });

                //处理序列号的复制
                plan.ReplenishSnList
                    .Where(p => p.ReplenishPlanDetailId == detail.Id)
                    .ForEach(p =>
                    {
                        // Each SN row of the old detail is copied with line, item, package, SN and
                        // quantity.
                        ReplenishSn sn = new ReplenishSn();
                        sn.LineNo = p.LineNo;
                        sn.ItemId = p.ItemId;
                        sn.PackageNo = p.PackageNo;
                        sn.SN = p.SN;
                        sn.Qty = p.Qty;

                        //这里是因为同一个库存分配了多次，就会存在分配ID不相同，所以要匹配一下查询分配Id
                        ReplenishPlanAssign tmpAssign = assigns.FirstOrDefault(q => q.AssignId == p.AssignId);
                        // The SN's old AssignId finds its original row; the new row is the one in
                        // the new detail whose mapped source onhand, item, pick-to, target,
                        // container and remark match that original. Without a match the copy keeps
                        // no AssignId.
                        if (tmpAssign != null)
                        {
                            ReplenishPlanAssign item = replenishPlan.ReplenishPlanAssignList.FirstOrDefault(a =>
                                a.ReplenishPlanDetailId == planDetail.Id
                                && sourceOnhandIds.ContainsKey(a.AssignId) && sourceOnhandIds[a.AssignId] == tmpAssign.ActualLotLpnOnhandId
                                && a.ItemId == tmpAssign.ItemId
                                && a.PickToLocationId == tmpAssign.PickToLocationId
                                && a.PickToLpn == tmpAssign.PickToLpn
                                && a.TargetLocationId == tmpAssign.TargetLocationId
                                && a.TargetLpn == tmpAssign.TargetLpn
                                && a.ContainerId == tmpAssign.ContainerId
                                && a.Remark == tmpAssign.Remark
                                );
                            if (item != null)
                                sn.AssignId = item.AssignId;
                        }

                        // The copy belongs to the new detail and plan and is saved with the plan.
                        sn.ReplenishPlanDetailId = planDetail.Id;
                        sn.ReplenishPlanId = replenishPlan.Id;
                        replenishPlan.ReplenishSnList.Add(sn);
                    });
            });
        }

        /// <summary>
        /// 创建入库计划详细信息
        /// </summary>
        private ReplenishPlanDetail CreateReplenishDetailData(ReplenishPlan replenishPlan, ReplenishPlanDetail detail)
        {
            // The new line takes the old line's FinishQty as both AssignQty and UnFinishQty, with
            // nothing finished or closed: an old line finished at 30 becomes an Alloted line with
            // 30 assigned and 30 open.
            ReplenishPlanDetail replenishPlanDetail = new ReplenishPlanDetail();
            replenishPlanDetail.GenerateId();
            replenishPlanDetail.LineNo = detail.LineNo;
            replenishPlanDetail.ReplenishState = ReplenishState.Alloted;
            replenishPlanDetail.ItemId = detail.ItemId;
            replenishPlanDetail.StorageLocationId = detail.StorageLocationId;
            replenishPlanDetail.Qty = detail.Qty;
            replenishPlanDetail.ConfirmQty = detail.ConfirmQty;
            replenishPlanDetail.ItemPackageRuleId = detail.ItemPackageRuleId;
            replenishPlanDetail.ItemPackageRuleDetailId = detail.ItemPackageRuleDetailId;
            replenishPlanDetail.TurnOverRuleId = detail.TurnOverRuleId;
            replenishPlanDetail.AssignRuleId = detail.AssignRuleId;

            decimal actQty = detail.FinishQty;
            replenishPlanDetail.AssignQty = actQty;
            replenishPlanDetail.FinishQty = 0;
            replenishPlanDetail.UnFinishQty = detail.FinishQty;
            replenishPlanDetail.CloseQty = 0;
            replenishPlanDetail.Remark = detail.Remark;
            replenishPlanDetail.ReplenishPlanId = replenishPlan.Id;
            replenishPlanDetail.ItemExtProp = detail.ItemExtProp;
            replenishPlanDetail.ItemExtPropName = detail.ItemExtPropName;
            // The detail is added to the plan's list and saved right away, before its rows are
            // built.
            replenishPlan.ReplenishPlanDetailList.Add(replenishPlanDetail);
            RepositoryFactory.Save<ReplenishPlanDetail>(replenishPlanDetail);
            return replenishPlanDetail;
        }

        /// <summary>
        /// 通过补货计划分配明细提交任务
        /// </summary>
        public virtual void SubmitTaskByReplenishPlanAssign(ReplenishPlan plan, ReplenishPlanAssign assign)
        {
            // Executes a single assignment for a task submission: updates its detail's quantities
            // and state, posts the correction and the move, finishes its task and recomputes the
            // plan state. It opens no transaction, saves neither the row nor the plan, and skips
            // the over-issue caps and serial checks of ExecuteReplenishPlanAssign.
            InvTransactionController invTransactionContoller = AppRuntime.Service.Resolve<InvTransactionController>();
            string employeeNo = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);

            List<double> empList = new List<double>() { AppRuntime.IdentityId };

            List<InvCollectData> invCollectDataList = new List<InvCollectData>();

            plan.ReplenishPlanDetailList.Where(dtl => dtl.Id == assign.ReplenishPlanDetailId).ToList().ForEach(dtl =>
            {
                // Only the detail the assignment belongs to receives this assignment's quantities.
                decimal finishQty = (decimal)assign.ActualQty; //汇总实际数量

                // As in HandleReplenishPlan, FinishQty grows by ActualQty and UnFinishQty shrinks
                // by AssignQty; the ActualQty cast above throws when it is null.
                decimal actQty = assign.AssignQty;//当前补货的数量

                //修改完工数量
                dtl.FinishQty = dtl.FinishQty + finishQty;
                //修改未完工数量
                dtl.UnFinishQty = dtl.UnFinishQty - actQty;
                //更新明细为对应状态
                dtl.ReplenishState = UpdateReplenishPlanDetailState(dtl);
            });

            List<InvCollectData> datas = new List<InvCollectData>();
            // Same classification as HandleReplenishPlanAssign: 0 short, null exact, 1 over, 2
            // other onhand.
            int? type = null;
            //转移
            if (assign.LotLpnOnhandId == assign.ActualLotLpnOnhandId && assign.ActualQty != null && assign.ActualQty.Value < assign.AssignQty) type = 0;
            //分配
            if (assign.LotLpnOnhandId == assign.ActualLotLpnOnhandId && assign.ActualQty != null && assign.ActualQty.Value == assign.AssignQty) type = null;
            //回退库存分配
            if (assign.LotLpnOnhandId == assign.ActualLotLpnOnhandId && assign.ActualQty != null && assign.ActualQty.Value > assign.AssignQty) type = 1;
            //实际库存不同
            if (assign.LotLpnOnhandId != assign.ActualLotLpnOnhandId) type = 2;

            if (type != null) datas.Add(this.AddAllotInvCollectData(plan, assign.ReplenishPlanDetail, assign, employeeNo, (int)type));

            // The move is queued whatever ActualQty is, whereas HandleReplenishPlanAssign queues
            // one only for a positive quantity.
            invCollectDataList.Add(this.ReplenishPlanAssignPickingInvTransaction(plan, assign.ReplenishPlanDetail, assign, employeeNo));
            invTransactionContoller.AllotInvTransaction(datas);
            invTransactionContoller.InvTransaction(invCollectDataList);

            // The single row is wrapped in a list so the shared task-finishing code can be reused.
            this.FinishReplenishTask(plan, new EntityList<ReplenishPlanAssign> { assign }, empList);

            //计算状态
            plan.ReplenishState = AppRuntime.Service.Resolve<ReplenishPlanController>().UpdateReplenishPlanState(plan);

            //如果是实物盘点补货
            if (plan.ReplenishState == ReplenishState.Finished && plan.OrderType == OrderType.实物盘点补货)
            {
                //生成实物盘点补货单
                CreateReplenishPlanInData(plan, new EntityList<ReplenishPlanAssign> { assign }, employeeNo);
            }
        }

        /// <summary>
        /// 取消补货计划-部分行（此方法含运行[揀貨到庫存]规则任务等操作）
        /// </summary>
        public virtual void UnExecuteReplenishPlanAssign(double planId, List<double> assignIdList)
        {
            InvTransactionController invTransactionContoller = AppRuntime.Service.Resolve<InvTransactionController>();
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope())
            {
                DB.Update<ReplenishPlanAssign>().Where(p => assignIdList.Contains(p.Id)).Execute();
                EntityList<ReplenishPlanAssign> assigns = this.GetReplenishPlanAssignList(assignIdList);
                // Every row must be executed, the plan must exist and must be PartFinished, so a
                // plan that reached Finished cannot be undone here.
                if (assigns.Any(p => !p.IsExecute)) throw new ValidationException("所选的补货分配明细未执行,不能进行取消执行操作".L10N());
                ReplenishPlan plan = RF.GetById<ReplenishPlan>(planId);
                if (plan == null) throw new ValidationException("未找到补货计划!".L10N());
                if (plan.ReplenishState != ReplenishState.PartFinished) throw new ValidationException("单据状态不是部分完工状态,不能进行取消执行操作!".L10N());
                List<double> itemIds = assigns.Select(p => p.ItemId).Distinct().ToList();
                // Stock data per item decides which rows need serial checks.
                Dictionary<double, ItemStockData> itemStockDataDic = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(itemIds).ToDictionary(p => p.ItemId);
                List<InvCollectData> datas = new List<InvCollectData>();

                //获取当前登录人
                string picker = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
                assigns.ForEach(assign =>
                {
                    //如果是序列号物料，需要验证sn是否在标签中存在
                    ItemStockData isStockData = itemStockDataDic.ContainsKey(assign.ItemId) ? itemStockDataDic[assign.ItemId] : null;
                    // For serial items whose serials follow the location: SN rows for this detail
                    // and AssignId must sum to ActualQty, every SN must still have a label, SN
                    // states must be 入库 (分配 for 实物盘点补货), and existing lowest-level labels must
                    // total ActualQty.
                    if (isStockData != null && isStockData.IsSerialNumber.HasValue && isStockData.IsSerialNumber.Value && isStockData.SerialModel == SerialModel.序列号跟着仓位走)
                    {
                        List<ReplenishSn> snList = plan.ReplenishSnList.Where(sn => sn.ReplenishPlanDetailId == assign.ReplenishPlanDetailId && sn.AssignId == assign.AssignId).ToList();
                        decimal snSum = snList.Sum(sn => sn.Qty);
                        if (assign.ActualQty.Value != snSum) throw new ValidationException("序列号汇总数量:{0}不等于分配明细ID:{1}的实际数量".L10nFormat(snSum, assign.AssignId, assign.AssignId));
                        List<string> snNoList = snList.Select(p => p.SN).ToList();
                        List<LabelBaseData> labelDatas = AppRuntime.Service.Resolve<PackingLabelExService>().GetLabelBaseDatas(snNoList, false);
                        if (labelDatas.Count != snNoList.Count) throw new ValidationException("序列号存在已经作废数据,不能进行操作!".L10N());
                        List<LabelSnBaseData> labelSns = AppRuntime.Service.Resolve<PackingLabelSnService>().GetLabelSnBaseDatas(snNoList);
                        if (plan.OrderType != OrderType.实物盘点补货)
                        {
                            if (labelSns.Any(p => p.SNState != SNState.入库)) throw new ValidationException("序列号状态存在不是入库状态数据,不能进行操作!".L10N());
                        }
                        else
                        {
                            if (labelSns.Any(p => p.SNState != SNState.分配)) throw new ValidationException("序列号状态存在不是入库状态数据,不能进行操作!".L10N());
                        }

                        List<string> packageNoList = new List<string>();
                        labelDatas.ForEach(l =>
                        {
                            // Gathers the lowest-level label numbers beneath each label found for
                            // the SNs.
                            packageNoList.AddRange(AppRuntime.Service.Resolve<PackingLabelExService>().GetLowestLabelBaseDataExts(l.No).Select(lp => lp.No).Distinct());
                        });

                        List<LabelBaseData> lowestDatas = AppRuntime.Service.Resolve<PackingLabelExService>().GetLabelBaseDatas(packageNoList, false);
                        decimal qty = lowestDatas.Sum(s => s.Qty);
                        if (lowestDatas.Count > 0 && qty != assign.ActualQty.Value) throw new ValidationException("汇总数量:[{0}]与分配明细实际数量:[{1}]不相等".L10nFormat(qty, assign.ActualQty.Value));
                        
                    }
                    //生成回退数据
                    datas.Add(this.CancelExecuteInvTransaction(plan, assign.ReplenishPlanDetail, assign, picker));

                    // After the reverse move is queued, the row is reset to unexecuted and rebased
                    // on what was picked: assigned 10 from onhand A but picked 8 from onhand B
                    // becomes an unexecuted row assigning 8 from B. The casts throw if an actual
                    // field is null.
                    assign.IsExecute = false;
                    assign.ExecutorId = null;
                    assign.ExecuteDateTime = null;
                    assign.LotLpnOnhandId = (double)assign.ActualLotLpnOnhandId;
                    assign.SourceStorageLocationId = (double)assign.ActualStorageLocationId;
                    assign.LotId = (double)assign.ActualLotId;
                    assign.Lpn = assign.ActualLotLpnOnhand.Lpn;
                    assign.AssignQty = (decimal)assign.ActualQty;
                });

                // Rows are saved before the detail quantities are rolled back.
                RepositoryFactory.Save<ReplenishPlanAssign>(assigns);

                //更新补货计划以及补货明细的数据
                plan.ReplenishPlanDetailList.ForEach(dtl =>
                {
                    decimal assignSum = assigns.Where(p => p.ReplenishPlanDetailId == dtl.Id).Sum(q => q.AssignQty);
                    decimal actSum = assigns.Where(p => p.ReplenishPlanDetailId == dtl.Id).Sum(q => (decimal)q.ActualQty);

                    // Trace: a detail with AssignQty 10 executed with actual 8 had FinishQty 8 and
                    // UnFinishQty 0; after undo AssignQty stays 10 + (8 - 8), FinishQty becomes 0
                    // and UnFinishQty 8, which the detail state maps to Alloted.
                    dtl.AssignQty = dtl.AssignQty + (actSum - assignSum);
                    dtl.FinishQty = dtl.FinishQty - actSum;
                    dtl.UnFinishQty = dtl.UnFinishQty + actSum;
                    dtl.ReplenishState = UpdateReplenishPlanDetailState(dtl);
                });

                //更新库存和产生事务
                invTransactionContoller.InvTransaction(datas);

                //关闭已完成的任务
                CloseConfirmTask(plan, assigns.Select(p => p.Id).ToList());

                // After completed tasks for these rows are closed, tasks are rebuilt for every
                // open row of the plan through CreateReplenishPlanTask, not only for the undone
                // rows.
                List<TaskCollectData> taskList = new List<TaskCollectData>();
                taskList.AddRange(CreateReplenishPlanTask(plan, picker));
                if (taskList.Count > 0)
                {
                    var tasks = AppRuntime.Service.Resolve<TaskController>().CreateTask(taskList);
                    AsyncHelper.InvokeSafe(() => AppRuntime.Service.Resolve<TaskController>().ExecuteTaskAllotRule(tasks));
                }

                //更新标签
                UpdatePackingLabel(plan, assigns.ToList(), 1);

                // The plan state follows the rolled-back detail states, e.g. every detail back to
                // Alloted gives Alloted.
                plan.ReplenishState = UpdateReplenishPlanState(plan);
                RepositoryFactory.Save<ReplenishPlan>(plan);
                scope.Complete();
            }
        }

        /// <summary>
        /// 生成反冲事务数据
        /// </summary>
        /// <param name="replenishPlan">补货计划</param>
        /// <param name="replenishPlanDetail">补货计划明细</param>
        /// <param name="assign">补货分配记录</param>
        /// <param name="employeeNo">操作人</param>
        /// <param name="isFromAllottedQty">是否基于已分配，释放已分配数（重新分配时用到，不用释放目标库位，源库位和已取库位等库位的可用库存）</param>
        public virtual InvCollectData CancelExecuteInvTransaction(ReplenishPlan replenishPlan, ReplenishPlanDetail replenishPlanDetail, ReplenishPlanAssign assign, string employeeNo, bool isFromAllottedQty = true)
        {
            StockTrans stockTrans = new StockTrans();
            // Mirror of ReplenishPlanAssignPickingInvTransaction: from the target (pick-to for
            // 实物盘点补货) back to the actual location and LPN with ActualQty, under 揀貨到庫存取消; the casts
            // throw if the actual location or quantity is null.
            stockTrans.FromLocationId = replenishPlan.OrderType != OrderType.实物盘点补货 ? assign.TargetLocationId : assign.PickToLocationId;
            stockTrans.FromLpn = replenishPlan.OrderType != OrderType.实物盘点补货 ? assign.TargetLpn : assign.PickToLpn;
            stockTrans.FromOnhandState = assign.ActualLotLpnOnhandId.HasValue ? assign.ActualLotLpnOnhand.State : assign.LotLpnOnhand.State;
            stockTrans.ToLocationId = (double)assign.ActualStorageLocationId;
            stockTrans.ToLpn = assign.ActualLotLpnOnhand.Lpn;
            stockTrans.ToOnhandState = assign.ActualLotLpnOnhandId.HasValue ? assign.ActualLotLpnOnhand.State : assign.LotLpnOnhand.State;
            stockTrans.Qty = (decimal)assign.ActualQty;

            //生成库存事务
            InvTransactionData inv = new InvTransactionData();
            inv.BillNo = replenishPlan.Code;
            inv.BillId = replenishPlan.Id;
            inv.BillDetailNo = replenishPlanDetail.LineNo;
            inv.BillDetailId = replenishPlanDetail.Id;
            inv.EmployeeNo = employeeNo;
            inv.Remark = assign.Remark;
            inv.OrderType = replenishPlan.OrderType;
            inv.TransactionType = TransactionType.揀貨到庫存取消;
            inv.TransactionId = replenishPlan.TransactionId;

            InvCollectData data = new InvCollectData();
            data.item = assign.Item;
            // The lot comes from the actual onhand, matching the lot moved at execution.
            data.lot = assign.ActualLotLpnOnhand.Lot;
            data.stockTrans = stockTrans;
            data.baseTransactionData = inv;
            data.isFromAllottedQty = isFromAllottedQty;
            data.isToAllottedQty = (replenishPlan.OrderType == OrderType.实物盘点补货) ? true : false;
            data.isValidateState = false;
            data.ItemExtProp = replenishPlanDetail.ItemExtProp;
            data.ItemExtPropName = replenishPlanDetail.ItemExtPropName;
            return data;
        }

        /// <summary>
        /// 删除补货计划分配下分配记录
        /// </summary>
        public virtual void DeleteReplenishPlanAssigns(List<double> ids)
        {
            // Deletes rows directly in batches through SplitDataExecute, with no state check, no
            // stock posting and no task change.
            ids.SplitDataExecute(delegate (List<double> pIds)
            {
                DB.Delete<ReplenishPlanAssign>().Where(p => pIds.Contains(p.Id)).Execute();
            });
        }

        /// <summary>
        /// 关闭已完成的任务
        /// </summary>
        private void CloseConfirmTask(ReplenishPlan plan, List<double> assignIdList)
        {
            TaskController taskController = AppRuntime.Service.Resolve<TaskController>();
            if (assignIdList != null && assignIdList.Count > 0)
            {
                // Batches of at most 999 ids: 2000 ids give 2 full batches plus a remainder of 2,
                // so 3 batches of 999, 999 and 2; exactly 999 ids give one batch.
                int numTimes = assignIdList.Count / 999;

                numTimes = (assignIdList.Count % 999 == 0) ? numTimes : numTimes + 1;

                for (int i = 0; i < numTimes; i++)
                {
                    List<double> subList = assignIdList.Skip(i * 999).Take(999).ToList();
                    // For each batch, tasks of the plan's order type tied to these row ids are set
                    // to 关闭; the first lambda stamps close date and current identity, the second
                    // narrows the update to tasks in state 已完成.
                    taskController.UpdateTaskState(plan.OrderType, subList, TaskState.关闭
                        , (task) =>
                        {
                            task.CloseDate = DateTime.Now;
                            task.CloseById = AppRuntime.IdentityId;
                        }
                        , (query) =>
                        {
                            query.Where(p => p.State == TaskState.已完成);
                        });
                }
            }
        }

        /// <summary>
        /// 更新标签
        /// </summary>
        /// <param name="replenishPlan">补货计划</param>
        /// <param name="assignList">分配明细</param>
        /// <param name="type">回退类型</param>
        public virtual void UpdatePackingLabel(ReplenishPlan replenishPlan, List<ReplenishPlanAssign> assignList, int type)
        {
            //sn序列号相关处理
            PackingLabelSnService labelSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();

            // The three values live outside the loop and are overwritten per row; for 实物盘点补货
            // warehouseId is never assigned and stays null. Execution passes type 0 and undo
            // passes type 1.
            double? storageLocationId = null;
            double? warehouseId = null;
            string lpn = string.Empty;
            assignList.ForEach(p =>
            {
                // Stock data is fetched per row; only serial items whose serials follow the
                // location are handled.
                var stockData = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(p.ItemId);
                if (stockData != null && stockData.IsSerialNumber.HasValue && stockData.IsSerialNumber.Value && stockData.SerialModel == SerialModel.序列号跟着仓位走)
                {
                    var snList = replenishPlan.ReplenishSnList.Where(c => (c.ReplenishPlanId == replenishPlan.Id && c.AssignId == p.AssignId));
                    List<string> snNos = snList.Select(s => s.SN).ToList();
                    if (type == 0)
                    {
                        // After execution, SNs of other order types go to the stay warehouse and
                        // the target location and LPN, with state 入库; for 实物盘点补货 they go to the
                        // pick-to location and LPN with state unchanged.
                        if (replenishPlan.OrderType != OrderType.实物盘点补货)
                        {
                            warehouseId = replenishPlan.StayWarehouseId;
                            storageLocationId = p.TargetLocationId;
                            lpn = p.TargetLpn;
                            AppRuntime.Service.Resolve<PackingLabelSnService>().UpdatePackingLabelSnState(snNos, SNState.入库);
                        }
                        else
                        {
                            storageLocationId = p.PickToLocationId;
                            lpn = p.PickToLpn;
                        }
                    }
                    else if (type == 1)
                    {
                        // After undo, SNs of other order types return to the source warehouse and
                        // the actual onhand's location and LPN, with state back to 分配; for 实物盘点补货
                        // only location and LPN are reset.
                        if (replenishPlan.OrderType != OrderType.实物盘点补货)
                        {
                            warehouseId = replenishPlan.SourceWarehouseId;
                            storageLocationId = p.ActualLotLpnOnhand.StorageLocationId;
                            lpn = p.ActualLotLpnOnhand.Lpn;
                            AppRuntime.Service.Resolve<PackingLabelSnService>().UpdatePackingLabelSnState(snNos, SNState.分配);
                        }
                        else
                        {
                            storageLocationId = p.ActualLotLpnOnhand.StorageLocationId;
                            lpn = p.ActualLotLpnOnhand.Lpn;
                        }
                    }
                    labelSnService.UpdatePackingLabelSns(snNos, warehouseId, storageLocationId, lpn, true);
                }
            });
        }

        /// <summary>
        /// 获取补货计划分配Id
        /// </summary>
        public virtual ReplenishPlanAssign GetReplenishPlanAssign(double planId, string assignId)
        {
            // AssignIds are numbered per plan, so the plan id is part of the match; returns null
            // when no row matches.
            ReplenishPlanAssign assign = Query<ReplenishPlanAssign>().Where(p => p.ReplenishPlanId == planId && p.AssignId == assignId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());

            return assign;
        }

        /// <summary>
        /// 根据补货计划id，补货计划分配Id获取数据
        /// </summary>
        public virtual EntityList<ReplenishPlanAssign> GetReplenishPlanAssigns(double planId, List<string> assignIds)
        {
            // Loads rows by plan and AssignId without eager-loading view properties.
            EntityList<ReplenishPlanAssign> entity = Query<ReplenishPlanAssign>().Where(p => p.ReplenishPlanId == planId && assignIds.Contains(p.AssignId)).ToList();
            return entity;
        }

        /// <summary>
        /// 获取补货计划明细数据
        /// </summary>
        public virtual ReplenishPlanDetail GetReplenishPlanDetailByAssignId(double planId, string assignId)
        {
            // Returns the detail that owns a row with this AssignId that is neither closed nor
            // executed, or null.
            ReplenishPlanDetail detail = Query<ReplenishPlanDetail>().Join<ReplenishPlanAssign>((x, y) => y.ReplenishPlanDetailId == x.Id && y.ReplenishPlanId == planId && y.AssignId == assignId && !y.IsClose && !y.IsExecute).FirstOrDefault();
            return detail;
        }

        /// <summary>
        /// 关闭补货计划-分配明细
        /// </summary>
        public virtual void CloseReplenishPlanAssigns(double replenishPlanId, List<double> assignIdList)
        {
            // Closes assignment rows: releases their allocation, moves their assigned quantity
            // from UnFinishQty to CloseQty, recomputes detail and plan states and closes their
            // tasks. Rows are loaded through the controller resolved from AppRuntime.Service, and
            // validation runs before the transaction opens.
            TaskController controller = AppRuntime.Service.Resolve<TaskController>();
            //补货计划分配明细
            EntityList<ReplenishPlanAssign> assigns = AppRuntime.Service.Resolve<ReplenishPlanController>().GetReplenishPlanAssignList(assignIdList);

            //补货计划
            ReplenishPlan plan = RF.GetById<ReplenishPlan>(replenishPlanId);

            CloseAssignsValidation(assigns, plan);

            using (SingleTransactionScope trace = DbAccesserFactory.TransactionScope())
            {
                List<InvCollectData> datas = new List<InvCollectData>();
                string picker = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);

                assigns.ForEach(p =>
                {
                    p.IsClose = true;
                    p.CloseorId = AppRuntime.IdentityId;
                    p.RunDateTime = DateTime.Now;
                    // ActualQty is forced to 0, and the correction uses type 3, which the public
                    // overload treats like type 2: -AssignQty under 揀貨到庫存完工.
                    p.ActualQty = 0;
                    datas.Add(this.AddAllotInvCollectData(plan, p.ReplenishPlanDetail, p, picker, 3));
                });
                AppRuntime.Service.Resolve<InvTransactionController>().AllotInvTransaction(datas);

                RepositoryFactory.Save<ReplenishPlanAssign>(assigns);

                //更新补货计划以及补货计划明细
                EntityList<ReplenishPlanDetail> dtls = assigns.Select(p => p.ReplenishPlanDetail).AsEntityList();
                dtls.ForEach(p =>
                {
                    // Trace with AssignQty 10 and UnFinishQty 10: closing all 10 gives UnFinishQty
                    // 0 and CloseQty 10, equal to AssignQty, so Closed; closing 4 leaves 6 open
                    // with FinishQty 0, so Alloted.
                    decimal closeQty = assigns.Where(a => a.ReplenishPlanDetailId == p.Id).Sum(q => q.AssignQty);
                    p.UnFinishQty = p.UnFinishQty - closeQty;
                    p.CloseQty = p.CloseQty + closeQty;
                    //获取状态
                    p.ReplenishState = UpdateReplenishPlanDetailState(p);
                });

                RepositoryFactory.Save<ReplenishPlanDetail>(dtls);

                plan.ReplenishState = UpdateReplenishPlanState(plan);

                // If the plan ends Finished as 实物盘点补货, the follow-up plan is built from these
                // closed rows; their ActualQty is 0, so grouping yields no rows and only details
                // carrying the old FinishQty are created.
                RepositoryFactory.Save<ReplenishPlan>(plan);

                //关闭任务
                controller.CloseTask(plan.OrderType, assignIdList);

                //如果是实物盘点补货
                if (plan.ReplenishState == ReplenishState.Finished && plan.OrderType == OrderType.实物盘点补货)
                {
                    //生成实物盘点补货单
                    CreateReplenishPlanInData(plan, assigns, picker);
                }

                trace.Complete();
            }
        }

        /// <summary>
        /// 关闭补货分配明细时，验证
        /// </summary>
        /// <param name="assigns">分配明细</param>
        /// <param name="plan">补货计划</param>
        private void CloseAssignsValidation(EntityList<ReplenishPlanAssign> assigns, ReplenishPlan plan)
        {
            // Checks run in order: rows found, plan found, every row run, unexecuted and open, and
            // no SN rows on their AssignIds.
            if (assigns.Count == 0) throw new ValidationException("查询不到分配明细数据".L10N());
            if (plan == null) throw new ValidationException("补货计划不存在");
            if (assigns.Any(p => (!p.IsRun || p.IsExecute) || p.IsClose))
            {
                throw new ValidationException("存在没运行或已执行或已关闭的分配明细".L10N());
            }

            List<string> assignIds = assigns.Select(p => p.AssignId).ToList();
            // A row whose AssignId already has SN rows on this plan cannot be closed.
            bool isExistSn = AppRuntime.Service.Resolve<ReplenishPlanController>().CheckIsExistSn(plan.Id, assignIds);
            if (isExistSn)
            {
                throw new ValidationException("分配明细分配Id已存在于序列号页签".L10N());
            }
        }

        /// <summary>
        /// Returns the plan's SN rows with view properties, narrowed to one AssignId when it is
        /// given; a null or empty assignId returns every SN row of the plan.
        /// </summary>
        public virtual EntityList<ReplenishSn> GetReplenishSnByAssignIdList(double planId, string assignId)
        {
            EagerLoadOptions options = new EagerLoadOptions();
            IEntityQueryer<ReplenishSn> query = this.Query<ReplenishSn>().Where(p => p.ReplenishPlanId == planId);
            if (!assignId.IsNullOrEmpty())
                query.Where(p => p.AssignId == assignId);
            options.LoadWithViewProperty();
            return query.ToList<ReplenishSn>(null, options);
        }

        /// <summary>
        /// 获取补货计划sn
        /// </summary>
        public virtual EntityList<ReplenishSn> GetReplenishSn(List<double> ids)
        {
            EntityList<ReplenishSn> result = new EntityList<ReplenishSn>();
            // Each batch's results are appended to one list.
            DataProcessEx.SplitDataExecute(ids, (List<double> sons) =>
            {
                result.AddRange(Query<ReplenishSn>().Where(p => sons.Contains(p.Id)).ToList(null, new EagerLoadOptions().LoadWithViewProperty()));
            });
            return result;
        }

        /// <summary>
        /// 获取补货计划sn
        /// </summary>
        public virtual EntityList<ReplenishSn> GetReplenishSnBySns(double planId, List<string> snList)
        {
            // Loads by plan and SN value without eager loading, unlike GetReplenishSn.
            var entitys = snList.SplitContains(delegate (IEnumerable<string> sns)
            {
                IEntityQueryer<ReplenishSn> q = this.Query<ReplenishSn>().Where(p => p.ReplenishPlanId == planId);
                q.Where(p => sns.Contains(p.SN));
                return q.ToList<ReplenishSn>(null);
            });
            return entitys;
        }

        /// <summary>
        /// 删除补货计划sn
        /// </summary>
        public virtual void DeleteReplenishSn(List<double> ids)
        {
            // The state check and the row lookup use the plan of the first loaded SN; that plan
            // must be Alloted or PartFinished.
            PackingLabelSnService labelSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();
            EntityList<ReplenishSn> sns = GetReplenishSn(ids);
            if (sns.Count > 0)
            {
                List<string> errSn = new List<string>();
                //获取补货计划
                ReplenishPlan plan = sns.FirstOrDefault().ReplenishPlan;
                if (plan.ReplenishState != ReplenishState.Alloted && plan.ReplenishState != ReplenishState.PartFinished)
                    throw new ValidationException("单据状态不是[分配、部分完工]不能删除".L10N());
                var assigns = GetReplenishPlanAssigns(plan.Id, sns.Select(p => p.AssignId).ToList());
                // SNs on executed rows are collected and reported together; the others are marked
                // Removed, but nothing is saved when any error exists, since the save comes after
                // the check.
                sns.ForEach(p =>
                {
                    var assign = assigns.FirstOrDefault(f => f.AssignId == p.AssignId);
                    if (assign != null && assign.IsExecute)
                    {
                        errSn.Add(p.SN);
                        return;
                    }
                    p.PersistenceStatus = PersistenceStatus.Removed;
                });
                if (errSn.Count > 0) throw new ValidationException("删除失败,序列号[{0}]对应的分配明细已执行".L10nFormat(string.Join(",", errSn)));
                using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope())
                {
                    RepositoryFactory.Save<ReplenishSn>(sns);
                    // Labels of the deleted SNs go back to 入库 in the same scope as the deletion.
                    labelSnService.UpdatePackingLabelSnState(sns.Select(p => p.SN).ToList(), SNState.入库);
                    scope.Complete();
                }
            }
        }

        /// <summary>
        /// 检查分配Id是否存在序列号表中
        /// </summary>
        private bool CheckIsExistSn(double planId, List<string> assignIds)
        {
            // True when any SN row of the plan carries one of these AssignIds.
            bool result = this.Query<ReplenishSn>().Where(p => assignIds.Contains(p.AssignId) && p.ReplenishPlanId == planId).Count() > 0;
            return result;
        }

        /// <summary>
        /// 获取补货计划基于仓库的补货计划明细
        /// </summary>
        public virtual EntityList<ReplenishPlanDetail> GetReplenishPlanDetailsForRuleRun(double warehouseId)
        {
            // Details of plans staying in the warehouse whose plan is neither Closed nor Finished;
            // detail states are not filtered.
            EntityList<ReplenishPlanDetail> entity = Query<ReplenishPlanDetail>()
                                                    .Join<ReplenishPlan>((x, y) => x.ReplenishPlanId == y.Id
                                                    && y.StayWarehouseId == warehouseId
                                                    && y.ReplenishState != ReplenishState.Closed
                                                    && y.ReplenishState != ReplenishState.Finished
                                                    )
                                                    .ToList<ReplenishPlanDetail>(null, new EagerLoadOptions().LoadWithViewProperty());

            return entity;
        }

        /// <summary>
        /// 从仓储中获取补货计划明细
        /// </summary>
        public virtual EntityList<ReplenishPlanDetailViewModel> GetReplenishPlanDetailViewModels(PlanDetailSelectItemCriteria criteria)
        {
            //从仓储中获取补货计划明细
            IEntityQueryer<ItemIOLimit> query = Query<ItemIOLimit>();
            // Starts from the stay warehouse's item IO limits flagged IsReplenish.
            query.Where(p => p.WarehouseId == criteria.StayWarehouseId && p.IsReplenish);
            // Unless any source is allowed, same-warehouse searches keep limits without warehouse
            // replenishment, and cross-warehouse searches keep those replenishing from the
            // requested source warehouse.
            if (!criteria.AnyReplenishSource)//是否是任何来源
            {
                //是否由其他仓库补货
                if (criteria.StayWarehouseId == criteria.SourceWarehouseId)
                {
                    query.Where(p => p.IsEnableReplenByWarehouse == false);
                }
                else
                {
                    query.Where(p => p.IsEnableReplenByWarehouse == true && p.ReplenishWarehouseId == criteria.SourceWarehouseId);
                }
            }

            // Each item filter adds its own join to Item with an exact match, not a partial one.
            if (!string.IsNullOrWhiteSpace(criteria.ItemCode))
            {
                //物料编号
                query.Join<Item>((x, y) => x.ItemId == y.Id && y.Code == criteria.ItemCode);
            }

            if (!string.IsNullOrWhiteSpace(criteria.ItemName))
            {
                //物料名称
                query.Join<Item>((x, y) => x.ItemId == y.Id && y.Name == criteria.ItemName);
            }

            if (!string.IsNullOrWhiteSpace(criteria.ItemSpec))
            {
                //物料规格
                query.Join<Item>((x, y) => x.ItemId == y.Id && y.SpecificationModel == criteria.ItemSpec);
            }

            if (criteria.ItemType.HasValue)
            {
                //物料类型
                query.Join<Item>((x, y) => x.ItemId == y.Id && y.Type == criteria.ItemType);
            }

            //物料类别
            if (criteria.CategoryType.HasValue && criteria.LevelId.HasValue)
            {
                //物料类别
                query.Join<ItemCategoryRelation>((x, y) => x.ItemId == y.ItemId && y.Type == criteria.CategoryType)
                    //物料类别层
                    .Join<ItemCategoryRelation, ItemCategory>((y, z) => y.ItemCategoryId == z.Id && z.LevelId == criteria.LevelId);
            }
            else if (criteria.CategoryType.HasValue)
            {
                // Category type alone joins the relation of that type; level alone joins relation
                // and category at that level; both together need a relation of that type whose
                // category is at that level.
                query.Join<ItemCategoryRelation>((x, y) => x.ItemId == y.ItemId && y.Type == criteria.CategoryType);
            }
            else if (criteria.LevelId.HasValue)
            {
                query.Join<ItemCategoryRelation>((x, y) => x.ItemId == y.ItemId)
                   //物料类别层
                   .Join<ItemCategoryRelation, ItemCategory>((y, z) => y.ItemCategoryId == z.Id && z.LevelId == criteria.LevelId);
            }

            // The item's fixed picking location must lie in the area and be open (储位开启).
            if (criteria.AreaId.HasValue)
            {
                //物料固定拣货位所在的区域
                query.Join<StorageLocation>((x, y) => x.FiexdPickingLocationId == y.Id && y.AreaId == criteria.AreaId && y.State == StorageLocationState.储位开启);
            }

            // The fixed picking location must belong to the work area, and that location must be
            // open.
            if (criteria.WorkAreaId.HasValue)
            {
                //物料固定拣货位所在的工作区域
                query.Join<WorkAreaLocation>((x, y) => x.FiexdPickingLocationId == y.StorageLocationId && y.WorkAreaId == criteria.WorkAreaId)
                    .Join<WorkAreaLocation, StorageLocation>((y, z) => y.StorageLocationId == z.Id && z.State == StorageLocationState.储位开启);
            }

            if (criteria.FixPickStorageLocationId.HasValue)
            {
                query.Where(p => p.FiexdPickingLocationId == criteria.FixPickStorageLocationId);
            }

            if (criteria.ReplenishBasis.HasValue)
            {
                query.Where(p => p.ReplenishBasis == criteria.ReplenishBasis);
            }

            // Paging applies to the IO limit rows; ReplenishRuleController turns them into view
            // models.
            EntityList<ItemIOLimit> itemIOLimits = query.ToList<ItemIOLimit>(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            return AppRuntime.Service.Resolve<ReplenishRuleController>().GetReplenishPlanDetailViewModels(itemIOLimits);
        }

        /// <summary>
        /// 删除补货计划明细
        /// </summary>
        public virtual void DeleteReplenishPlanDetailData(List<double> planIdList)
        {
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope())
            {
                // The ids are matched against the detail Id; every detail must be Created,
                // otherwise the error lists the LineNo of each one that is not.
                EntityList<ReplenishPlanDetail> planDetails = GetReplenishPlanDetails(planIdList);
                if (planDetails.Any(p => p.ReplenishState != ReplenishState.Created)) throw new ValidationException("补货计划明细行号:{0}状态不是创建不能删除!".L10nFormat(string.Join(",", planDetails.Where(p => p.ReplenishState != ReplenishState.Created).Select(p => p.LineNo).ToList())));
                planDetails.ForEach(p => p.PersistenceStatus = PersistenceStatus.Removed);
                RepositoryFactory.Save<ReplenishPlanDetail>(planDetails);
                scope.Complete();
            }
        }

        /// <summary>
        /// 根据物料产能获取补货计划明细
        /// </summary>
        public virtual ReplenishPlanDetail GetReplenishDtlsByItemIOLimit(double itemIOLimitId)
        {
            // Returns the first detail linked to the IO limit in any state, or null.
            ReplenishPlanDetail dtl = Query<ReplenishPlanDetail>().Where(p => p.ItemIOLimitId == itemIOLimitId).FirstOrDefault();
            return dtl;
        }

    }
}
