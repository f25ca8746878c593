/*
 * Handles wave plans: looking up plans and codes, saving hand-built plan templates, turning a
 * template plus chosen shipping orders into a new wave plan, querying assign lines, and confirming
 * picks on them. Every write method wraps its work in one "WMS" transaction scope, so nothing is
 * saved unless the scope completes. Picking runs in this order: validate the lines, split short
 * picks into new lines and pick tasks, post allot and inventory transactions, roll picked
 * quantities up to the details and then the plan, finish and create tasks, and finally hand back a
 * deferred allot-rule action.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Data;
using CYVIVO.DataSync;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Rbac;
using CYVIVO.Resources.Employees;
using CYVIVO.Services;
using CYVIVO.Threading;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using Transaction = CYVIVO.Inventory.Transactions.Transaction;
using CommonConfigs = CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Core.Enums;

namespace CYVIVO.WMS.Shipment
{
    public partial class WavePlanController : DomainController
    {
        /// <summary>
        /// Returns the first plan whose Code matches exactly, or null when there is none.
        /// </summary>
        public virtual WavePlan GetWavePlan(string code)
        {
            return Query<WavePlan>().Where(p => p.Code == code).FirstOrDefault();
        }

        /// <summary>
        /// Reads the number-rule config registered for WavePlan and throws a ValidationException
        /// when the config or its BacodeRule is missing. Otherwise it returns the first segment the
        /// rule generates, which is null if the generator yields nothing.
        /// </summary>
        public virtual string GetWavePlanCode()
        {
            var configValue = ConfigService.GetConfig(new CommonConfigs.NoConfig(), typeof(WavePlan));
            if (configValue?.BacodeRule == null)
                throw new ValidationException("未找到波次计划编码生成规则,请检查规则配置".L10N());
            return AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(configValue.BacodeRule.Id).FirstOrDefault();
        }

        /// <summary>
        /// Stores the chosen item ids as one comma-joined string, so [3, 7] becomes "3,7". For
        /// OnlyMe visibility it stamps the current identity as owner, which is what
        /// GetHandWavePlans filters on.
        /// </summary>
        public virtual void SaveHandWavePlan(HandWavePlan handWavePlan, List<double> itemIds)
        {
            using (var scope = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                handWavePlan.SelOrderItems = string.Join(",", itemIds);
                if (handWavePlan.WavePlanCanSee == WavePlanCanSee.OnlyMe)
                    handWavePlan.EmployeeId = AppRuntime.IdentityId;
                RepositoryFactory.Save(handWavePlan);
                scope.Complete();
            }
        }

        /// <summary>
        /// Builds a new wave plan from the template's settings, marked Created, not released and
        /// ManualCreated. The plan gets its code, id and first save before the shipping-order and
        /// detail generation runs, because both calls take the saved plan. The same dictionary is
        /// handed to both calls.
        /// </summary>
        public virtual void SaveWavePlan(HandWavePlan handWavePlan, List<double> soIdList)
        {
            using (var scope = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                var wavePlan = new WavePlan()
                {
                    Code = GetWavePlanCode(),
                    WaveState = WaveState.Created,
                    WarehouseId = handWavePlan.WarehouseId,
                    IsRelease = false,
                    OrderType = handWavePlan.OrderType,
                    SowType = handWavePlan.SowType,
                    SowFineness = handWavePlan.SowFineness,
                    IsAutoAllot = handWavePlan.IsAutoAllot,
                    TurnOverRuleId = handWavePlan.TurnOverRuleId,
                    AssignRuleId = handWavePlan.AssignRuleId,
                    WaveSource = WaveSource.ManualCreated
                };
                // The plan takes the first transaction defined for its order type; when there is
                // none, TransactionId is left unset.
                var transaction = AppRuntime.Service.Resolve<TransactionController>().GetTransactions(wavePlan.OrderType).FirstOrDefault();
                if (transaction != null)
                    wavePlan.TransactionId = transaction.Id;
                wavePlan.GenerateId();
                RepositoryFactory.Save(wavePlan);
                var shippingOrderDetailDict = new Dictionary<double, double>();
                GenetateShippingOrder(wavePlan, soIdList, shippingOrderDetailDict);
                var detailIds = new List<double>();
                var shippingOrders = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrders(soIdList, new EagerLoadOptions().LoadWithViewProperty());
                // Gathers the detail ids of every loaded shipping order, then reloads those
                // details with view properties for GenerateShippingDetail.
                shippingOrders.ForEach(p => detailIds.AddRange(p.ShippingOrderDetailList.Select(q => q.Id).ToList()));
                var shippingOrderDetails = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderDetailList(detailIds, new EagerLoadOptions().LoadWithViewProperty());
                GenerateShippingDetail(wavePlan, shippingOrderDetails, shippingOrderDetailDict);
                scope.Complete();
            }
        }

        public virtual EntityList<HandWavePlan> GetHandWavePlans()
        {
            // A template is visible when it is shared with Everyone, or when it is OnlyMe and
            // owned by the current identity.
            return Query<HandWavePlan>().Where(p => p.WavePlanCanSee == WavePlanCanSee.Everyone || (p.WavePlanCanSee == WavePlanCanSee.OnlyMe && p.EmployeeId == AppRuntime.IdentityId)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual EntityList<HandWavePlan> GetHandWavePlans(List<double> planIds)
        {
            return Query<HandWavePlan>().Where(p => planIds.Contains(p.Id)).ToList();
        }

        public virtual bool CheckHandWavePlanName(string name)
        {
            // True when any template already uses this exact name.
            return Query<HandWavePlan>().Where(p => p.Name == name).Count() > 0;
        }

        public virtual EntityList<WavePlanAssign> GetWavePlanAssigns(List<double> detailIds, PagingInfo pageinfo, IList<OrderInfo> orderInfos)
        {
            return Query<WavePlanAssign>().Where(p => detailIds.Contains(p.WavePlanDetailId)).OrderBy(orderInfos).ToList(pageinfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual EntityList<WavePlanAssign> GetWavePlanAssigns(List<double> detailIds)
        {
            return Query<WavePlanAssign>().Where(p => detailIds.Contains(p.WavePlanDetailId)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual EntityList<WavePlanAssign> GetWavePlanAssigns(double detailId, EagerLoadOptions elo = null)
        {
            // A null elo passes no eager-load options through to the query.
            return Query<WavePlanAssign>().Where(p => p.WavePlanDetailId == detailId).ToList(null, elo);
        }

        public virtual EntityList<WavePlanAssign> GetWavePlanAssigns(double wavePlanId, PagingInfo pageinfo, IList<OrderInfo> orderInfos)
        {
            return Query<WavePlanAssign>().Where(p => p.WavePlanId == wavePlanId).OrderBy(orderInfos).ToList(pageinfo, new EagerLoadOptions().LoadWithViewProperty());
        }
        public virtual EntityList<WavePlanAssign> GetWavePlanAssigns(double planId, List<string> assignIds)
        {
            // Filters by plan and by AssignId strings such as "D3", not by entity ids.
            return Query<WavePlanAssign>().Where(p => p.WavePlanId == planId && assignIds.Contains(p.AssignId)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual EntityList<WavePlanAssign> GetWavePlanAssignList(List<double> idList)
        {
            var eagerLoadOptions = new EagerLoadOptions();
            eagerLoadOptions.LoadWithViewProperty();
            var wavePlanAssigns = new EntityList<WavePlanAssign>();
            // Ids are queried in batches of 1000. For 2500 ids, Ceiling(2.5) = 3 batches cover
            // 0–999, 1000–1999 and 2000–2499; an empty list runs no query and returns an empty
            // list.
            for (var i = 0; i < Math.Ceiling(idList.Count / (double)1000); i++)
            {
                var query = Query<WavePlanAssign>().Where(p => idList.Skip(i * 1000).Take(1000).Contains(p.Id));
                wavePlanAssigns.AddRange(query.ToList(null, eagerLoadOptions));
            }

            return wavePlanAssigns;
        }

        public virtual WavePlanAssign GetWavePlanAssignByAssignId(double planId, string assignId)
        {
            // Matches the AssignId exactly, so "D1" does not match "D10" or "D11".
            return Query<WavePlanAssign>().Where(p => p.WavePlanId == planId && p.AssignId == assignId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// Confirms picking for the selected assign lines in one transaction. It validates them,
        /// splits short picks into new lines and tasks, posts allot and inventory transactions,
        /// then rolls the picked quantities up to the details and the plan. Any exception rolls
        /// back all of it. Returns the allot rule of the new tasks, which the caller starts once
        /// its transaction has committed.
        /// </summary>
        public virtual Action PickingWavePlanAssignData(double wavePlanId, List<double> assignIdList)
        {
            // Set inside the scope, and returned only after the scope has completed.
            Action runAllotRule = null;
            using (var tran = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                // Runs an update over the selected assign rows at the start of the transaction,
                // before they are read and validated.
                DB.Update<WavePlanAssign>().Where(p => assignIdList.Contains(p.Id)).Execute();
                var wavePlan = RF.GetById<WavePlan>(wavePlanId);
                // Only lines of this plan whose Id is in assignIdList are picked; ids that belong
                // to other plans are ignored.
                var wavePlanAssigns = wavePlan.WavePlanAssignList.Where(f => assignIdList.Contains(f.Id)).AsEntityList();
                ValidateWavePlanData(wavePlan, wavePlanAssigns);
                var picker = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
                List<double> employees = new List<double> { AppRuntime.IdentityId };
                var invCollectDataList = new List<InvCollectData>();
                var datas = new List<InvCollectData>();
                // AssignIds are a letter followed by a number, and the number is parsed from index
                // 1, so "D12" gives 12. The maximum is taken over all of the plan's lines, so
                // split lines continue at D13, D14 and so on. A plan with no lines starts at 0, so
                // its first new line is D1.
                var maxAssignId = wavePlan.WavePlanAssignList.Count > 0 ? wavePlan.WavePlanAssignList.Max(c => int.Parse(c.AssignId.Substring(1, c.AssignId.Length - 1))) : 0;
                List<TaskCollectData> taskCollectDataList = new List<TaskCollectData>();

                ValidateWavePlanAssignSnData(wavePlanId, wavePlanAssigns);

                wavePlanAssigns.ForEach(p =>
                {
                    // Picking more than was assigned is rejected for every line.
                    if (p.PickingQty > p.AssignQty) throw new ValidationException("拣货数量:[{0}]不能大于分配数:[{1}]".L10nFormat(p.PickingQty, p.AssignQty));
                    // When the picker chose a different onhand than the assigned one, the picked
                    // quantity may not exceed that onhand's available quantity.
                    if (p.PickingLotLpnOnhandId != null && p.LotLpnOnhandId != p.PickingLotLpnOnhandId.GetValueOrDefault() && p.PickingQty > (p.PickingLotLpnOnhand.AvailableQty)) throw new ValidationException("拣货数量:{0}大于拣货的库存的数:{1}!".L10nFormat(p.PickingQty, (decimal)p.PickingLotLpnOnhand.AvailableQty));

                    // A short pick splits the line. With AssignQty 10 and PickingQty 7, a clone
                    // with AssignQty 3 and the next D number is saved, a pick task is built for
                    // it, and the original line drops to 7 below.
                    if (p.PickingQty < p.AssignQty)
                    {
                        var model = new WavePlanAssign();
                        model.Clone(p);
                        model.PersistenceStatus = PersistenceStatus.New;
                        model.AssignId = "D" + (maxAssignId + 1).ToString().Trim();
                        model.AssignQty = p.AssignQty - p.PickingQty.Value;
                        maxAssignId++;

                        RepositoryFactory.Save(model);
                        taskCollectDataList.Add(CreatePickTask(wavePlan, p.WavePlanDetail, model, picker));
                    }
                    // Every selected line needs a PickingQty, because .Value on a null one throws
                    // and rolls back the whole scope.
                    p.AssignQty = p.PickingQty.Value;
                    // allotState is 0 when the line was picked from a different onhand, 1 when it
                    // was picked from the assigned onhand with a quantity, and null otherwise,
                    // which GetValueOrDefault turns into 0 below.
                    int? allotState = null;
                    if (p.LotLpnOnhandId != p.PickingLotLpnOnhandId)
                    {
                        allotState = 0;
                    }
                    if (p.LotLpnOnhandId == p.PickingLotLpnOnhandId && p.PickingQty != null)
                    {
                        allotState = 1;
                    }

                    // Lines picked from a different onhand (state 0) always add allot data.
                    if (allotState == 1 && p.PickingQty != p.AssignQty || allotState == 0)
                        datas.Add(AddWaveAllotInvCollectData(wavePlan, p.WavePlanDetail, p, picker, allotState.GetValueOrDefault()));

                    // Every line adds one inventory transaction; the flag is true only when the
                    // line was picked from its assigned onhand.
                    invCollectDataList.Add(WavePlanAssignPickingInvTransaction(p.WavePlan, p.WavePlanDetail, p, picker, allotState.GetValueOrDefault() == 1));

                    // These flags are what ValidateWavePlanData checks to reject a second pick of
                    // the same line.
                    p.IsPicking = true;
                    p.PickerId = AppRuntime.IdentityId;
                    p.PickingDate = DateTime.Now;

                });
                // Allot transactions are posted before inventory transactions, each as one batch
                // covering all selected lines.
                AppRuntime.Service.Resolve<InvTransactionController>().AllotInvTransaction(datas);
                AppRuntime.Service.Resolve<InvTransactionController>().InvTransaction(invCollectDataList);

                UpdatePackingLabelByWavePlanAssign(wavePlanAssigns.ToList());
                // Despite the variable name, these are the distinct detail ids touched by the
                // selected lines.
                var wavePlanAssignIds = wavePlanAssigns.Select(p => p.WavePlanDetailId).Distinct().ToList();
                var wavePlanDetails = GetWavePlanDetailDatas(wavePlanAssignIds);
                wavePlanDetails.ForEach(p =>
                {
                    // A detail's picked quantity is recomputed from all picked lines of the plan,
                    // not only this batch. A line picked earlier with 4 plus one picked now with 7
                    // gives 11.
                    var pickQty = wavePlan.WavePlanAssignList.Where(q => q.WavePlanDetailId == p.Id && q.PickingQty > 0 && q.IsPicking).Sum(q => q.PickingQty.Value);
                    p.PickingQty = pickQty;
                    UpdateWavePlanDetailState(p);
                });
                RepositoryFactory.Save(wavePlanDetails);

                // The plan's state is derived from the reloaded details that belong to this plan,
                // and the plan is saved afterwards.
                AppRuntime.Service.Resolve<WavePlanController>().UpdateWavePlanDataState(wavePlan, wavePlanDetails.Where(q=>q.WavePlanId == wavePlan.Id).ToList());
                RepositoryFactory.Save(wavePlan);
                // Finishes the pick tasks of the selected lines on behalf of the current employee.
                FinishPickingTaskByWavePlanAssign(wavePlanAssigns, employees);

                // Sowing plans also create or update sow pool data for each picked line.
                if (wavePlan.OrderType == OrderType.SowingInventory)
                {
                    wavePlanAssigns.ForEach(p =>
                    {
                        CreateAndUpdateForSowPoolData(wavePlan, p);
                    });
                }
                // Tasks for the split remainder lines are created inside the transaction, and the
                // deferred action captures them.
                var tasks =  AppRuntime.Service.Resolve<WavePlanTaskController>().CreateTask(taskCollectDataList);
                // The allot rule runs through AsyncHelper.InvokeSafe, outside the calling flow,
                // once the caller's transaction has committed the new tasks.
                runAllotRule = () => AsyncHelper.InvokeSafe(() =>
                {
                    //执行波次计划任务运行规则
                   AppRuntime.Service.Resolve<TaskController>().ExecuteTaskAllotRule(tasks);
                });

                // If an exception occurs before this line, the scope rolls back every save, split
                // and transaction made above.
                tran.Complete();
            }
            return runAllotRule;
        }

        /// <summary>
        /// Builds the task data for one assign line, keyed by its Id, moving its AssignQty from the
        /// source location and LPN. The target is the line's TargetStorageLocationId with TargetLpn
        /// when set, otherwise the picking location and LPN; a line with neither location set
        /// throws on .Value.
        /// </summary>
        private TaskCollectData CreatePickTask(WavePlan wavePlan, WavePlanDetail detail, WavePlanAssign assign, string employeeNo)
        {
            var baseTransactionData = new BaseTransactionData
            {
                StorerCode = "*",
                BillNo = wavePlan.Code,
                BillId = wavePlan.Id,
                BillDetailId = detail.Id,
                BillDetailNo = detail.LineNo,
                EmployeeNo = employeeNo,
                OrderType = wavePlan.OrderType,
                SowType = wavePlan.SowType,
                SowStationCode = wavePlan.SowStation?.Code,
                TransactionId = wavePlan.TransactionId,
                TransactionType = TransactionType.PickUp,
                TaskLevel = TaskLevel.LineUp
            };
            var taskCollectData = new TaskCollectData
            {
                operationType = OperationType.Pickup,
                Item = assign.Item,
                Lot = assign.Lot,
                StockTransList = { { assign.Id, new StockTrans{FromLpn = assign.Lpn,FromLocationId = assign.SourceStorageLocationId,ToLpn = assign.TargetStorageLocationId.HasValue ? assign.TargetLpn : assign.PickingLpn,ToLocationId = 
                    assign.TargetStorageLocationId.HasValue ? assign.TargetStorageLocationId.Value : assign.PickingStorageLocationId.Value,Qty = assign.AssignQty } } },
                BaseTransactionData = baseTransactionData,
                SecondLineNo = assign.AssignId,
                ItemExtProp = assign.LotLpnOnhand.ItemExtProp,
                ItemExtPropName = assign.ItemExtPropName
            };
            return taskCollectData;
        }

        /// <summary>
        /// Checks run in this order: lines not yet run are listed by LineNo, then lines already
        /// picked, then a missing plan, then a plan in Finish or Close state. The first failure
        /// throws, and every check stops the pick.
        /// </summary>
        private void ValidateWavePlanData(WavePlan wavePlan, EntityList<WavePlanAssign> wavePlanAssigns)
        {
            if (wavePlanAssigns.Any(p => p.IsRun == false)) throw new ValidationException("所选的波次分配明细:{0}还没有运行,不能拣货!".L10nFormat(string.Join(",", wavePlanAssigns.Where(p => p.IsRun == false).Select(p => p.LineNo).ToList())));

            if (wavePlanAssigns.Any(p => p.IsPicking == true)) throw new ValidationException("所选的波次分配明细:{0}已拣货,不能重复拣货!".L10nFormat(string.Join(",", wavePlanAssigns.Where(p => p.IsPicking == true).Select(p => p.LineNo).ToList())));

            if (wavePlan == null)
            {
                throw new ValidationException("波次计划不存在".L10N());
            }
            if (wavePlan.WaveState == WaveState.Finish || wavePlan.WaveState == WaveState.Close)
            {
                throw new ValidationException("波次计划:{0}状态是完工或关闭状态,不能进行拣货!".L10nFormat(wavePlan.Code));
            }
        }

        /// <summary>
        /// Returns early unless at least one item on the selected lines is serial-numbered.
        /// </summary>
        private void ValidateWavePlanAssignSnData(double wavePlanId, EntityList<WavePlanAssign> wavePlanAssigns)
        {
            var itemStockDatas = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(wavePlanAssigns.Select(f => f.ItemId).Distinct().ToList());
            if (!itemStockDatas.Any(f => f.IsSerialNumber == true))
                return;

            // Loads the wave plan SNs for the selected AssignIds, then the labels for those SNs
            // and the label SNs under those labels.
            var wavePlanSns = GetWavePlanSnByWavePlanAssignData(wavePlanId, wavePlanAssigns.Select(f => f.AssignId).ToList());
            var snIds = wavePlanSns.Select(q => q.SN).ToList();
            var labels = AppRuntime.Service.Resolve<PackingLabelExService>().GetLabelBaseDataExts(snIds);

            var highestLabelIds = labels.Select(q => q.Id).ToList();
            var labelSns = AppRuntime.Service.Resolve<PackingLabelSnService>().GetLabelSnBaseDatasByLabelIds(highestLabelIds); ;


            // Top-level labels are looked up by the numbers of the SN labels.
            var highestLabels = AppRuntime.Service.Resolve<PackingLabelExService>().GetHighestLabelBaseDatas(labels.Select(a => a.No).Distinct().ToList());
            var wavePlanSnQty = wavePlanSns.Sum(q => q.Qty);
            var labelQty = highestLabels.Sum(q => q.Qty);
            // When top-level labels exist, their total quantity must equal the SN total; for
            // example, SNs totalling 20 against labels totalling 18 throw.
            if (highestLabels.Count > 0 && labelQty != wavePlanSnQty)
                throw new ValidationException("序列号汇总数量:[{0}]与最上级包装数量:[{1}]不相等".L10nFormat(wavePlanSnQty, labelQty));


            // Each line is checked against its item's stock data, its own SNs, the labels that
            // have a matching label SN, and the label SNs that match its item, lot and ext prop.
            wavePlanAssigns.ForEach(f =>
            {
                var snQty = AppRuntime.Service.Resolve<ItemExtController>().CheckSerialNumberAllotQty(
                    itemStockDatas.FirstOrDefault(q => q.ItemId == f.ItemId),
                    wavePlanSns.Where(q => q.WavePlanAssignId == f.Id).ToList(),
                    labels.Where(a => labelSns.Any(q => q.SerialNumber == a.No && q.ItemId == a.ItemId && q.LotId == a.LotId && q.ItemExtProp == a.ItemExtProp)).ToList(),
                    labelSns.Where(q => q.ItemId == f.ItemId && q.LotId == f.LotId && q.ItemExtProp == f.ItemExtPropName).ToList(), f.LineNo);
            });
        }
    }
}
