/*
 * Builds production tasks for molding orders by pairing each unscheduled order with a mould and a
 * mould barcode. GenerateProductTask rebuilds the resource-group map, sorts mould rows into
 * same-mode and special-mode lists, and maps each process type to the moulds mounted on its
 * facilities. It then makes a same-mode pass over all orders, followed by a special-mode pass over
 * those still not generated. The same-mode path needs every item row of a mould group to be
 * covered by orders in exactly proportional quantities. The special-mode path merges small orders,
 * splits large ones and gives the rest one task each; all tasks go into the shared
 * ProductionTaskList, and orders are marked through AnnotationSuccess or AnnotationError.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Common.Facilitys;
using CYVIVO.APS.Common.ResourceGroups;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.Scheduling.PlanTasks;
using CYVIVO.APS.SubResources;

namespace CYVIVO.APS.Simulations.PlanTasks
{
    public class GenMoldingProductTask : BaseGenerateProductTask
    {
        /// 模具项次集合，用于判断工单是否可生产对应模具
        protected Dictionary<double, List<double>> DicMouldId;
         
        /// <summary>
        /// 生产排程生产任务
        /// </summary>
        /// <param name="unPTOrderViewModelList"></param>
        /// <returns></returns>
        public override List<ProductionTask> GenerateProductTask(List<UnProcessTechOrderViewModel> unPTOrderViewModelList)
        {
            // Rebuilt on every call: each resource group id maps to the WIP resource ids of its
            // detail rows, and every later lookup by group goes through this map.
            DicResourceGroup = ResGroupDetailList.GroupBy(p => p.ResourceGroupId).ToDictionary(p => p.Key, p => p.Select(q => q.WipResourceId).ToList());
            // With no mould rows at all no order can get a task, so every order is only annotated
            // with the missing-mould error.
            if (MouldViewModelList != null && MouldViewModelList.Count > 0)
            {
                //判定常/特模
                MouldSort();
                // Joins each mould-to-resource row with its facility and groups by the facility's
                // process type, so each process type id maps to the distinct mould ids mounted on
                // resources of that type; the match methods treat a type absent here as having no
                // usable mould.
                DicMouldId = MouldResourceList.Join(Sim.DicAllFacility.Values.ToList(), p => p.WipResourceId, q => q.ID,
                    (p, q) => new
                    {
                        MouldId = p.MouldId,
                        ProcessTechTypeId = q.ProcessTechTypeId
                    }).GroupBy(p => p.ProcessTechTypeId).ToDictionary(p => p.Key, p => p.Select(q => q.MouldId).Distinct().ToList());

                //常模
                foreach (var order in unPTOrderViewModelList)
                {
                    // Orders no longer NotGenerated, for example those already placed by an
                    // earlier base order's group, are skipped.
                    if (order.GenerateStatus != GenerateStatus.NotGenerated) continue;
                    var result = MatchMouldSameMode(order, unPTOrderViewModelList);
                    // Records whether a same-mode mould row existed for the order's item; order
                    // ids must be unique here, since Dictionary.Add throws on a repeated key.
                    DicOrderList.Add(order.Id, result);
                }

                //特模
                foreach (var order in unPTOrderViewModelList)
                {
                    // The special-mode pass starts only after the whole same-mode pass, so an
                    // order that can complete a same-mode group is taken by that group first.
                    if (order.GenerateStatus != GenerateStatus.NotGenerated) continue;
                    MathMouldSpecialMode(order, unPTOrderViewModelList);
                    if (order.GenerateStatus == GenerateStatus.NotGenerated)
                    {
                        AnnotationError(order, "找不到可用的模具,原因如下：1、物料没有配置对应模具；2、没有维护模具条码".L10N());
                    }

                }
            }
            else
            {
                // A null order list is skipped by the null-conditional call, and the task list is
                // still returned.
                unPTOrderViewModelList?.ForEach(p =>
                {
                    AnnotationError(p, "找不到可用的模具,原因如下：1、物料没有配置对应模具；2、没有维护模具条码".L10N());
                });
            }
            return ProductionTaskList;
        }

        /// <summary>
        /// Groups mould rows by mould and main-item id, orders the groups by row count from largest
        /// to smallest and puts the main-item row first in each group, then splits the rows by
        /// IsSameMode. Because rows are appended in that order, both match methods try moulds with
        /// more item rows first.
        /// </summary>
        protected virtual void MouldSort()
        {
            var ViewModelGroup = MouldViewModelList.GroupBy(p => new { p.MouldId, p.MouldMainItemId })
                .Select(p => new { p.Key.MouldId, p.Key.MouldMainItemId, Count = p.Count(), DetailList = p.OrderByDescending(q => q.IsMainItem).ToList() })
                .OrderByDescending(p => p.Count).ToList();
            ViewModelGroup.ForEach(p => p.DetailList.ForEach(q =>
            {
                if (q.IsSameMode)
                    SameModeMouldList.Add(q);
                else
                    SpecialModeMouldList.Add(q);
            }));
        }

        /// <summary>
        /// Tries to fit the order into a same-mode mould group, where one shot yields several items
        /// in fixed ratios. Returns true as soon as any same-mode row exists for the order's item
        /// on a valid mould, even if no task ends up generated, and false when the order's process
        /// type has no mould.
        /// </summary>
        protected virtual bool MatchMouldSameMode(UnProcessTechOrderViewModel order, List<UnProcessTechOrderViewModel> unPTOrderList)
        {
            bool result = false;
            List<double> validMouldIdList = null;
            if (!DicMouldId.TryGetValue(order.ProcessTechTypeId, out validMouldIdList) || validMouldIdList.Count == 0) return result;
            var mouldList = SameModeMouldList;
            List<double> resIds = null;
            // With resource groups enabled and the order's group known, candidate moulds are
            // limited to those mounted on that group's resources; otherwise, if the order has a
            // factory, to moulds on that factory's facilities; with neither, the full same-mode
            // list is searched.
            if (Sim.Settings.IsResourceGroup && order.ResourceGroupId.HasValue && DicResourceGroup.TryGetValue(order.ResourceGroupId.Value, out resIds))
            {
                var mouldIdList = MouldResourceList.Where(p => resIds.Contains(p.WipResourceId) && validMouldIdList.Contains(p.MouldId)).Select(p => p.MouldId).Distinct().ToList();                
                mouldList = SameModeMouldList.Where(p => mouldIdList.Contains(p.MouldId)).ToList();
            }
            else if (order.FactoryId.HasValue)
            {
                //资源组未启用使用制令单对应工厂判定
                var validateResIds = Sim.DicAllFacility.Values.Where(p => p.FactoryID == order.FactoryId.Value).Select(p => p.ID).ToList();
                var mouldIdList = MouldResourceList.Where(p => validateResIds.Contains(p.WipResourceId) && validMouldIdList.Contains(p.MouldId)).Select(p => p.MouldId).Distinct().ToList();
                mouldList = SameModeMouldList.Where(p => mouldIdList.Contains(p.MouldId)).ToList();
            }

            // Candidate partners are the still-unscheduled orders with the same required delivery
            // as the base order, the base order included.
            List<UnProcessTechOrderViewModel> unGenPTOrderList = unPTOrderList.Where(p => p.RequireDelivery == order.RequireDelivery && p.GenerateStatus == GenerateStatus.NotGenerated).ToList();


            // Each same-mode row for the order's item names one mould group to try, in the order
            // MouldSort gave them.
            foreach (var tempMould in mouldList.Where(p => p.ItemId == order.CaculateItemID && validMouldIdList.Contains(p.MouldId)))
            {
                result = true;
                // Orders marked successful by a previous group in this loop are dropped so they
                // are not used twice.
                unGenPTOrderList.RemoveAll(p => p.GenerateStatus == GenerateStatus.Success);
                var currMList = mouldList.Where(p => p.MouldId == tempMould.MouldId && p.MouldMainItemId == tempMould.MouldMainItemId).ToList();
                var itemIdList = currMList.Select(p => p.ItemId).ToList();

                // A group is skipped unless every item it produces has at least one candidate
                // order.
                if (itemIdList.Any(p => !unGenPTOrderList.Any(q => q.CaculateItemID == p)))
                {
                    continue;
                }

                // Partners must share the base order's factory, and with resource groups enabled
                // also its resource group.
                IEnumerable<UnProcessTechOrderViewModel> canGenPTOrders = unGenPTOrderList.Where(p => itemIdList.Contains(p.CaculateItemID) && p.FactoryId == order.FactoryId);
                if (Sim.Settings.IsResourceGroup)
                {
                    canGenPTOrders = canGenPTOrders.Where(p => p.ResourceGroupId == order.ResourceGroupId);
                }
                var canGenPTOrderList = canGenPTOrders.ToList();
                // Only orders of the base order's process type are kept, so one task never
                // mixes process routes.
                canGenPTOrderList = canGenPTOrderList.Where(p => p.ProcessTechTypeId == order.ProcessTechTypeId).ToList();

                //常模工单项次非主料对应工单对应物料在工单配置中同一条记录
                var excludeOrderIds = canGenPTOrderList
                    .GroupBy(p => p.ProductOrderId)
                    .Where(p => p.Count() > 1)
                    .Select(p => p.Key)
                    .ToList();
                // Every order from a production order that supplies more than one candidate is
                // removed.
                if (excludeOrderIds.Count > 0)
                {
                    canGenPTOrderList.RemoveAll(p => excludeOrderIds.Contains(p.ProductOrderId));
                }

                //常模项次集合完全匹配
                if (canGenPTOrderList.Select(p => p.CaculateItemID).Distinct().Count() == itemIdList.Count)
                {
                    // Reached only when the remaining candidates cover exactly as many distinct
                    // items as the group has rows.
                    var genPTOrderList = canGenPTOrderList;
                    // If the group has no main-item row, nothing is generated for it.
                    var mainItem = currMList.FirstOrDefault(p => p.IsMainItem);
                    if (mainItem != null)
                    {
                        //用量特殊添加验证
                        var perList = genPTOrderList.GroupBy(p => p.CaculateItemID).Select(p => new { ItemId = p.Key, UnArrageQty = p.Sum(q => q.UnArrageQty) }).ToList();
                        // perQty is the number of shots implied by the main item's unscheduled
                        // total, and every item must then need exactly its row quantity times
                        // perQty. Example: main Qty 2 with 200 unscheduled gives perQty 100, so an
                        // attached item with Qty 1 must total exactly 100.
                        var mainWorkOrder = perList.First(p => p.ItemId == mainItem.ItemId);
                        var perQty = mainWorkOrder.UnArrageQty / mainItem.Qty;
                        var mouldWorkOrder = currMList.Select(p => new { ItemId = p.ItemId, RequireQty = p.Qty * perQty }).ToList();
                        // Any item whose summed unscheduled quantity differs from its required
                        // quantity fails the whole group; this exact match is what lets
                        // GenerateSameModeProductTask walk each item's orders without running past
                        // the end of the list.
                        if (perList.Join(mouldWorkOrder, p => p.ItemId, q => q.ItemId, (p, q) => new { UnArrageQty = p.UnArrageQty, RequireQty = q.RequireQty }).Any(p => p.RequireQty != p.UnArrageQty))
                        {
                            var msg = "与模具[{0}]的数量不匹配".L10nFormat(mainItem.MouldName);
                            genPTOrderList.ForEach(p => AnnotationError(p, msg));
                            continue;
                        }

                        // A missing resource group becomes 0 and a missing factory -1, which
                        // HasMoudleSAM treats as no filter.
                        if (!HasMoudleSAM(mainItem.MouldId, mainItem.ItemId, order.ResourceGroupId.GetValueOrDefault(), order.ProcessTechTypeId, order.FactoryId.GetValueOrDefault(-1)))
                        {
                            genPTOrderList.ForEach(p => AnnotationError(p, @"没有可用的工艺定额，原因如下：1、生产资源没有启用；2、没有维护工艺定额；3、没有配置生产资源的编辑可视权限".L10N()));
                            continue;
                        }

                        // Orders are marked successful before the tasks are built; if the mould
                        // has no barcode, GenerateSameModeProductTask then annotates them with an
                        // error.
                        genPTOrderList.ForEach(p => AnnotationSuccess(p));
                        GenerateSameModeProductTask(genPTOrderList, currMList);
                        // Once the base order leaves NotGenerated, the remaining mould groups for
                        // its item are not tried.
                        if (order.GenerateStatus != GenerateStatus.NotGenerated) break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Splits the main item's total across one or more same-mode tasks and, in each task, gives
        /// every item of the group its proportional share, drawn from that item's orders in
        /// descending quantity order.
        /// </summary>
        protected virtual void GenerateSameModeProductTask(List<UnProcessTechOrderViewModel> orderSameModeList, List<MouldViewModel> mouldList)
        {
            var mainItem = mouldList.First(p => p.IsMainItem);

            //生成工单
            //获取可用的条码信息
            var subResBarList = SubResourceBarList.Where(p => p.SubResourceId == mainItem.MouldId).ToList();

            // Without a barcode a task cannot name a mould bar, so all orders in the group get an
            // error and no task is created.
            if (subResBarList.Count == 0)
            {
                var msg = "请维护模具[{0}]对应的条码信息".L10nFormat(mainItem.MouldName);
                orderSameModeList.ForEach(p => AnnotationError(p, msg));
                return;
            }
            var mainItemCode = mainItem.ItemCode;
            var attachItemCode = string.Join(",", mouldList.Where(p => !p.IsMainItem).Select(p => p.ItemCode).ToList());
            var allMainItemQty = orderSameModeList.Where(p => p.CaculateItemID == mainItem.ItemId).Sum(p => p.UnArrageQty);
            var genQty = allMainItemQty;

            // When both limits are on and the total fits within GreaterPTOrderAmout plus
            // LessPTOrderAmout, one task takes everything; otherwise, with the upper limit on,
            // tasks are cut to GreaterPTOrderAmout each.
            if (Sim.Settings.IsLessPTOrderAmount && Sim.Settings.IsGreaterPTOrderAmount && allMainItemQty <= Sim.Settings.GreaterPTOrderAmout + Sim.Settings.LessPTOrderAmout) //不满足小于时合并
            {
                genQty = allMainItemQty;
            }
            else if (Sim.Settings.IsGreaterPTOrderAmount) //不满足大于时进行拆分
            {
                genQty = Sim.Settings.GreaterPTOrderAmout;
            }
            // totalCount is the ceiling of total over chunk size: 250 with chunk 100 gives 2, plus
            // 1 for the remainder of 50, so 3 tasks.
            var totalCount = (int)Math.Floor(allMainItemQty / genQty);
            if (allMainItemQty % genQty != 0)
            {
                totalCount++;
            }
            for (int i = 0; i < totalCount; i++)
            {
                //获取随机条码信息
                var subResBar = GetRandomSubResourceBar(mainItem.MouldId);
                // Main-item quantity not yet given to earlier tasks in this loop.
                var reaminQty = allMainItemQty - i * genQty;
                var itemQty = genQty;
                // With both limits on, a tail that fits within their sum is folded into this task
                // and totalCount is lowered so the loop ends after it. Example: total 220, limits
                // 100 and 30, chunk 100: task 0 gets 100, then 120 remain, which is at most 130,
                // so task 1 gets 120 and no third task is made.
                if (Sim.Settings.IsLessPTOrderAmount && Sim.Settings.IsGreaterPTOrderAmount && reaminQty <= Sim.Settings.GreaterPTOrderAmout + Sim.Settings.LessPTOrderAmout)
                {
                    itemQty = reaminQty;
                    totalCount--;
                }

                // Caps the last task at what remains when the chunks do not divide the total
                // evenly.
                var currQty = (i * genQty + itemQty) > allMainItemQty ? reaminQty : itemQty;

                //生成任务信息、任务明细信息
                var pt = Sim.ProdTaskPool.CreateProductionTask();
                SetProductionTask(pt);
                pt.MouldId = mainItem.MouldId;
                pt.MouldBarId = subResBar.Id;
                pt.MouldMainItemId = mainItem.MouldMainItemId;
                pt.IsSameMode = true;
                pt.MouldBarCode = subResBar.Code;

                pt.MouldCode = mainItem.MouldCode;
                pt.MouldName = mainItem.MouldName;
                pt.MainItemCode = mainItemCode;
                pt.AttachItemCode = attachItemCode;


                // Every row of the group, main item included, produces one or more details in this
                // task.
                for (int j = 0; j < mouldList.Count; j++)
                {
                    var tempItem = mouldList[j];
                    // The same descending sort is redone for each task, so the running offset
                    // below lands on the same orders every time.
                    var tempOrderList = orderSameModeList.Where(p => p.CaculateItemID == tempItem.ItemId).OrderByDescending(p => p.UnArrageQty).ToList();

                    // reaminMouldQty is this item's share of the current task and targetMouldQty
                    // the share already given to earlier tasks, both scaled by row quantity over
                    // main-item quantity.
                    var reaminMouldQty = currQty / mainItem.Qty * tempItem.Qty;
                    var targetMouldQty = (i * genQty) / mainItem.Qty * tempItem.Qty;

                    var orderIndex = 0;
                    // Orders fully used by earlier tasks are skipped by subtracting them from
                    // targetMouldQty, and the first partly used order supplies only its unused
                    // part. Example: main Qty 2, item Qty 1, chunk 100, orders 60 and 40: task 1
                    // has offset 50 and share 50, so order 60 gives 10 and order 40 gives 40.
                    while (reaminMouldQty > 0)
                    {
                        decimal reaminOrderQty = 0;
                        var tempOrder = tempOrderList[orderIndex++];
                        if (targetMouldQty >= tempOrder.UnArrageQty)
                        {
                            targetMouldQty -= tempOrder.UnArrageQty;
                            reaminOrderQty = 0;
                        }
                        else if (targetMouldQty < tempOrder.UnArrageQty)
                        {
                            reaminOrderQty = tempOrder.UnArrageQty - targetMouldQty;
                            targetMouldQty = 0;
                        }
                        // An order already consumed by earlier tasks contributes no detail.
                        if (reaminOrderQty <= 0) continue;
                        // Each detail takes the smaller of the task's remaining share and the
                        // order's unused quantity.
                        var itemUnQty = reaminMouldQty >= reaminOrderQty ? reaminOrderQty : reaminMouldQty;
                        reaminMouldQty = reaminMouldQty - itemUnQty > 0 ? reaminMouldQty - itemUnQty : 0;

                        var detail = new ProductionTaskDetail();
                        SetProductionTaskDetail(detail, tempOrder);
                        
                        detail.ID = GeneratePlanTaskDetailId();                     
                        detail.UnitQTY = Convert.ToDouble(tempItem.Qty);
                        detail.IsMainItem = tempItem.IsMainItem;
                        detail.TaskPlanID = pt.ID;
                        detail.PlanAmount = Convert.ToDouble(itemUnQty);
                        detail.InsertProperties = tempItem.InsertProperties;
                        pt.AddDetail(detail);
                    }
                }
                ProductionTaskList.Add(pt);
            }
        }


        /// <summary>
        /// Finds the first special-mode row for the order's item on a mould valid for its process
        /// type, scoped by resource group or factory as in the same-mode match, then hands every
        /// special-mode row of that mould to MathMouldItem. Returns true whenever such a row is
        /// found, even if the mould has no barcode and only an error is annotated.
        /// </summary>
        protected virtual bool MathMouldSpecialMode(UnProcessTechOrderViewModel order, List<UnProcessTechOrderViewModel> unPTOrderList)
        {
            bool result = false;
            List<double> validMouldIdList = null;
            if (!DicMouldId.TryGetValue(order.ProcessTechTypeId, out validMouldIdList) || validMouldIdList.Count == 0) return result;
            MouldViewModel mould = null;
            List<double> resIds = null;
            if (Sim.Settings.IsResourceGroup && order.ResourceGroupId.HasValue && DicResourceGroup.TryGetValue(order.ResourceGroupId.Value, out resIds))
            {
                var mouldIdList = MouldResourceList.Where(p => resIds.Contains(p.WipResourceId) && validMouldIdList.Contains(p.MouldId)).Select(p => p.MouldId).Distinct().ToList();
                mould = SpecialModeMouldList.FirstOrDefault(p => p.ItemId == order.CaculateItemID && mouldIdList.Contains(p.MouldId));
            }
            else if (order.FactoryId.HasValue && order.FactoryId > 0)
            {
                resIds = Sim.DicAllFacility.Values.Where(p => p.FactoryID == order.FactoryId.Value).Select(p => p.ID).ToList();
                var mouldIdList = MouldResourceList.Where(p => resIds.Contains(p.WipResourceId) && validMouldIdList.Contains(p.MouldId)).Select(p => p.MouldId).Distinct().ToList();
                mould = SpecialModeMouldList.FirstOrDefault(p => p.ItemId == order.CaculateItemID && mouldIdList.Contains(p.MouldId));
            }
            else
            {
                mould = SpecialModeMouldList.FirstOrDefault(p => p.ItemId == order.CaculateItemID && validMouldIdList.Contains(p.MouldId));
            }
            if (mould != null)
            {
                result = true;
                // Checked up front because GetRandomSubResourceBar, used by every later task
                // builder, needs at least one barcode for the mould.
                if (!SubResourceBarList.Any(p => p.SubResourceId == mould.MouldId))
                {
                    AnnotationError(order, @"请维护模具条码信息".L10N());
                    return result;
                }
                //获取所有关联的工单信息
                var tempMouldList = SpecialModeMouldList.Where(p => p.MouldId == mould.MouldId).ToList();
                // The base order is passed on so that its resource group or factory and the
                // optional customer, promised-delivery, specification and quantity settings
                // restrict which orders share this mould.
                MathMouldItem(tempMouldList, unPTOrderList, order);
            }
            return result;
        }

        /// <summary>
        /// 模具项次对应工单分配生成工单
        /// </summary>
        /// <param name="mouldList">模具项次集合</param>
        /// <param name="unPTOrderList">未生产生产任务工单集合</param>
        /// <param name="currOrder">基准制令单信息</param>
        protected virtual void MathMouldItem(List<MouldViewModel> mouldList, List<UnProcessTechOrderViewModel> unPTOrderList, UnProcessTechOrderViewModel currOrder)
        {
            //过滤可用的工单信息
            var itemIdList = mouldList.Select(p => p.ItemId).ToList();
            // Only unscheduled orders for items of this mould are considered; the base order meets
            // every filter below, so it is always among them.
            IEnumerable<UnProcessTechOrderViewModel> newUnPTOrderList = unPTOrderList.Where(p => p.GenerateStatus == GenerateStatus.NotGenerated && itemIdList.Contains(p.CaculateItemID));
            if (Sim.Settings.IsResourceGroup)
            {
                // With resource groups enabled, only the group is compared and the factory filter
                // is not applied.
                newUnPTOrderList = newUnPTOrderList.Where(p => p.ResourceGroupId == currOrder.ResourceGroupId);
            }
            else if (currOrder.FactoryId.HasValue)
            {
                newUnPTOrderList = newUnPTOrderList.Where(p => p.FactoryId == currOrder.FactoryId.Value);
            }
            if (Sim.Settings.IsCustomerSame)
            {
                newUnPTOrderList = newUnPTOrderList.Where(p => p.CustomerId == currOrder.CustomerId);
            }
            if (Sim.Settings.IsPDeliverySame)
            {
                newUnPTOrderList = newUnPTOrderList.Where(p => p.PromiseDelivery == currOrder.PromiseDelivery);
            }
            if (Sim.Settings.IsSpecModelSame)
            {
                newUnPTOrderList = newUnPTOrderList.Where(p => p.SpecificationModel == currOrder.SpecificationModel);
            }
            if (Sim.Settings.IsPlanAmountSame)
            {
                newUnPTOrderList = newUnPTOrderList.Where(p => p.UnArrageQty == currOrder.UnArrageQty);
            }
            // Sorting by item, then by ascending quantity, fixes the order in which the merge,
            // split and per-order stages consume orders.
            var sortUnPTOrderList = newUnPTOrderList.OrderBy(p => p.CaculateItemID).ThenBy(p => p.UnArrageQty).ToList();
            foreach (var order in sortUnPTOrderList)
            {

                // Every candidate is checked against the first row's mould id, and one with no
                // usable standard time gets an error annotation before the list is handed on.
                if (!HasMoudleSAM(mouldList[0].MouldId, order.CaculateItemID, order.ResourceGroupId.GetValueOrDefault(), order.ProcessTechTypeId, order.FactoryId.GetValueOrDefault(-1)))
                {
                    var msg = @"没有可用的工艺定额，原因如下：1、生产资源没有启用；2、没有维护工艺定额；3、没有配置生产资源的编辑可视权限".L10N();
                    AnnotationError(order, msg);
                }
            }
            // The full sorted list is passed on, including orders just annotated with an error;
            // each stage there filters by GenerateStatus.
            GenerateMouldProductTask(sortUnPTOrderList, mouldList);
        }

        /// <summary>
        /// 判定模具工艺定额
        /// </summary>
        /// <param name="mouldId">模具ID</param>
        /// <param name="itemId">物料id</param>
        /// <param name="resGroupId">资源组ID</param>
        /// <param name="processTechTypeId">工艺路由ID</param>
        /// <param name="factoryId">工厂ID</param>
        /// <returns></returns>
        protected virtual bool HasMoudleSAM(double mouldId, double itemId, double resGroupId, double processTechTypeId, double factoryId)
        {
            // Reports whether any facility in scope has a positive mould standard time for this
            // mould, item and process type. With resource groups on and a positive, known group,
            // the scope is the group's facilities of that process type, narrowed to the factory
            // when factoryId is positive; otherwise it is the factory's facilities, or all
            // facilities when factoryId is not positive.
            bool result = false;
            List<double> resIds = null;
            IEnumerable<KeyValuePair<double, Facility>> newFacilitys;
            if (Sim.Settings.IsResourceGroup && resGroupId > 0 && DicResourceGroup.TryGetValue(resGroupId, out resIds))
            {
                newFacilitys = Sim.DicAllFacility.Where(p => resIds.Contains(p.Value.ID) && p.Value.ProcessTechTypeId == processTechTypeId);
                if (factoryId > 0) newFacilitys = newFacilitys.Where(p => p.Value.FactoryID == factoryId);
                resIds = newFacilitys.Select(p => p.Value.ID).ToList();
            }
            else
            {
                // In this branch facilities are not filtered by process type, which only reaches
                // the standard-time lookup.
                if (factoryId > 0) resIds = Sim.DicAllFacility.Where(p => p.Value.FactoryID == factoryId).Select(p => p.Value.ID).ToList();
                else resIds = Sim.DicAllFacility.Select(p => p.Value.ID).ToList();
            }
            // An empty scope yields false; the search stops at the first facility with a positive
            // value.
            foreach (var itemResId in resIds)
            {
                if (Sim.SamPool.GetMouldeSAM(mouldId, itemId, itemResId, processTechTypeId, factoryId, true) > 0)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }
        /// <summary>
        /// 算法生成生产任务
        /// </summary>
        /// <param name="unPTOrderList"></param>
        protected virtual void GenerateMouldProductTask(List<UnProcessTechOrderViewModel> unPTOrderList, List<MouldViewModel> mouldList)
        {
            // Order matters: each stage selects only orders still NotGenerated, so small orders
            // are merged first, large ones split next, and whatever is left gets one task per
            // order.
            MegreGenerateProductTask(unPTOrderList, mouldList);
            SplitGenerateProductTask(unPTOrderList, mouldList);
            GenerateProductTask(unPTOrderList, mouldList);
        }

        /// <summary>
        /// 合单
        /// </summary>
        /// <param name="unPTOrderList"></param>
        /// <param name="mouldList"></param>
        protected virtual void MegreGenerateProductTask(List<UnProcessTechOrderViewModel> unPTOrderList, List<MouldViewModel> mouldList)
        {
            // Merging applies only when the lower limit is on, and takes orders whose unscheduled
            // quantity is at most LessPTOrderAmout.
            if (Sim.Settings.IsLessPTOrderAmount)
            {
                var genUnPTOrderList = unPTOrderList.Where(p => p.GenerateStatus == GenerateStatus.NotGenerated && p.UnArrageQty <= Sim.Settings.LessPTOrderAmout).ToList();
                List<ProductionTaskDetail> detailList = new List<ProductionTaskDetail>();
                decimal tempAmount = 0;
                for (var i = 0; i < genUnPTOrderList.Count; ++i)
                {
                    var order = genUnPTOrderList[i];
                    // Each detail uses the mould row for the order's item, so every item must
                    // appear in mouldList or First throws.
                    var mould = mouldList.First(p => p.ItemId == order.CaculateItemID);

                    var detail = new ProductionTaskDetail();
                    SetProductionTaskDetail(detail, order);
                    
                    detail.ID = GeneratePlanTaskDetailId();                 
                    detail.UnitQTY = Convert.ToDouble(mould.Qty);
                    detail.IsMainItem = false;
                    detail.InsertProperties = mould.InsertProperties;

                    detailList.Add(detail);

                    tempAmount += order.UnArrageQty;
                    // The running total is tested after the order is added, so a merged task can
                    // go above the upper limit. Example: limits 30 and 50, orders 20, 20, 20: the
                    // third makes 60, which is over 50, so one task gets all three details.
                    if (Sim.Settings.IsGreaterPTOrderAmount && tempAmount > Sim.Settings.GreaterPTOrderAmout)
                    {
                        var tempSubResBar = GetRandomSubResourceBar(mouldList[0].MouldId);
                        var pt = Sim.ProdTaskPool.CreateProductionTask();
                        SetProductionTask(pt);
                        pt.MouldId = mouldList[0].MouldId;
                        pt.MouldBarId = tempSubResBar.Id;
                        // Special-mode tasks carry no main item, so MouldMainItemId is 0 and no
                        // detail is a main item.
                        pt.MouldMainItemId = 0;
                        pt.MouldBarCode = tempSubResBar.Code;
                        pt.MouldCode = mouldList[0].MouldCode;
                        pt.MouldName = mouldList[0].MouldName;
                        detailList.ForEach(p =>
                        {
                            p.TaskPlanID = pt.ID;
                            pt.AddDetail(p);
                        });
                        detailList = new List<ProductionTaskDetail>();
                        ProductionTaskList.Add(pt);

                        tempAmount = 0;
                    }
                }
                // What is left after the last flush, or everything when the upper limit is off,
                // becomes one final task.
                if (detailList.Count > 0)
                {
                    var tempSubResBar = GetRandomSubResourceBar(mouldList[0].MouldId);
                    var pt = Sim.ProdTaskPool.CreateProductionTask();
                    SetProductionTask(pt);
                    pt.MouldId = mouldList[0].MouldId;
                    pt.MouldBarId = tempSubResBar.Id;
                    pt.MouldMainItemId = 0;
                    pt.MouldBarCode = tempSubResBar.Code;
                    pt.MouldName = mouldList[0].MouldName;
                    pt.MouldCode = mouldList[0].MouldCode;
                    detailList.ForEach(p =>
                    {
                        p.TaskPlanID = pt.ID;
                        pt.AddDetail(p);
                    });
                    ProductionTaskList.Add(pt);
                }
                // All merged orders are marked successful together once their tasks exist.
                genUnPTOrderList.ForEach(p => AnnotationSuccess(p));
            }
        }

        /// <summary>
        /// Splits each large order into pieces of GreaterPTOrderAmout, one task per piece. With the
        /// lower limit also on, only orders above the sum of both limits are split, and a tail
        /// within that sum stays in the last piece. Example: limits 100 and 30, order 220: first
        /// piece 100, then 120 remain, at most 130, so the second piece is 120. Without the lower
        /// limit, 250 becomes 100, 100 and 50.
        /// </summary>
        protected virtual void SplitGenerateProductTask(List<UnProcessTechOrderViewModel> unPTOrderList, List<MouldViewModel> mouldList)
        {
            if (Sim.Settings.IsGreaterPTOrderAmount)
            {
                List<UnProcessTechOrderViewModel> genUnPTOrderList = null;
                if (Sim.Settings.IsLessPTOrderAmount)
                {
                    genUnPTOrderList = unPTOrderList.Where(p => p.GenerateStatus == GenerateStatus.NotGenerated && p.UnArrageQty > Sim.Settings.GreaterPTOrderAmout + Sim.Settings.LessPTOrderAmout).ToList();
                }
                else
                {
                    genUnPTOrderList = unPTOrderList.Where(p => p.GenerateStatus == GenerateStatus.NotGenerated && p.UnArrageQty > Sim.Settings.GreaterPTOrderAmout).ToList();
                }
                foreach (var order in genUnPTOrderList)
                {
                    var mould = mouldList.First(p => p.ItemId == order.CaculateItemID);
                    var reaminPlanAmount = order.UnArrageQty;
                    //拆分
                    while (reaminPlanAmount > 0)
                    {
                        var itemPlanAmount = reaminPlanAmount >= Sim.Settings.GreaterPTOrderAmout ? Sim.Settings.GreaterPTOrderAmout : reaminPlanAmount;
                        if (Sim.Settings.IsLessPTOrderAmount && reaminPlanAmount <= Sim.Settings.GreaterPTOrderAmout + Sim.Settings.LessPTOrderAmout)
                        {
                            itemPlanAmount = reaminPlanAmount;
                        }

                        // Each piece draws its own random barcode, so pieces of one order can land
                        // on different bars of the same mould.
                        var tempSubResBar = GetRandomSubResourceBar(mouldList[0].MouldId);
                        var tempPT = Sim.ProdTaskPool.CreateProductionTask();
                        SetProductionTask(tempPT);

                        tempPT.MouldId = mouldList[0].MouldId;
                        tempPT.MouldBarId = tempSubResBar.Id;                        
                        tempPT.MouldBarCode = tempSubResBar.Code;
                        tempPT.MouldCode = mouldList[0].MouldCode;
                        tempPT.MouldName = mouldList[0].MouldName;
                        ProductionTaskList.Add(tempPT);
                        reaminPlanAmount = reaminPlanAmount - itemPlanAmount;
                        var detail = new ProductionTaskDetail();
                        SetProductionTaskDetail(detail, order);
                        detail.ID = GeneratePlanTaskDetailId();
                        detail.TaskPlanID = tempPT.ID;
                        detail.PlanAmount = Convert.ToDouble(itemPlanAmount);
                        detail.UnitQTY = Convert.ToDouble(mould.Qty);
                        detail.IsMainItem = false;
                        detail.InsertProperties = mould.InsertProperties;
                        tempPT.AddDetail(detail);

                    }
                }
                genUnPTOrderList.ForEach(p => AnnotationSuccess(p));
            }
        }

        /// <summary>
        /// Gives each order still NotGenerated after merging and splitting its own task with a
        /// single detail, and marks it successful at once.
        /// </summary>
        protected virtual void GenerateProductTask(List<UnProcessTechOrderViewModel> unPTOrderList, List<MouldViewModel> mouldList)
        {
            var newUnPTOrderList = unPTOrderList.Where(p => p.GenerateStatus == GenerateStatus.NotGenerated).ToList();
            for (var i = 0; i < newUnPTOrderList.Count; i++)
            {
                var order = newUnPTOrderList[i];
                var tempSubResBar = GetRandomSubResourceBar(mouldList[0].MouldId);
                var mould = mouldList.First(p => p.ItemId == order.CaculateItemID);
                var tempPT = Sim.ProdTaskPool.CreateProductionTask();
                SetProductionTask(tempPT);
                tempPT.MouldId = mouldList[0].MouldId;
                tempPT.MouldBarId = tempSubResBar.Id;
                tempPT.MouldBarCode = tempSubResBar.Code;
                tempPT.MouldCode = mouldList[0].MouldCode;
                tempPT.MouldName = mouldList[0].MouldName;
                var detail = new ProductionTaskDetail();
                SetProductionTaskDetail(detail, order);

                detail.ID = GeneratePlanTaskDetailId();
                detail.TaskPlanID = tempPT.ID;
                detail.UnitQTY = Convert.ToDouble(mould.Qty);
                detail.IsMainItem = false;
                detail.InsertProperties = mould.InsertProperties;
                tempPT.AddDetail(detail);
                ProductionTaskList.Add(tempPT);
                AnnotationSuccess(order);
            }

        }
        //随机数
        private readonly Random RD = new Random();

        /// <summary>
        /// Returns a value from 1 to 999, since the upper bound of Random.Next is exclusive.
        /// </summary>
        protected virtual int GetRandomNumber()
        {
            return RD.Next(1, 1000);
        }

        /// <summary>
        /// Picks one of the mould's barcodes by taking the random number modulo their count; the
        /// list must not be empty, because a zero count makes the modulo throw.
        /// </summary>
        protected virtual SubResourceBar GetRandomSubResourceBar(double mouldId)
        {
            var tempList = SubResourceBarList.Where(p => p.SubResourceId == mouldId).ToList();
            return tempList[GetRandomNumber() % tempList.Count];
        }

        /// <summary>
        /// 常模工单集合
        /// </summary>
        protected List<MouldViewModel> SameModeMouldList = new List<MouldViewModel>();

        /// <summary>
        /// 特模工单集合
        /// </summary>
        protected List<MouldViewModel> SpecialModeMouldList = new List<MouldViewModel>();

        /// <summary>
        /// 制令单类型与常模标志集合
        /// </summary>
        protected Dictionary<double, bool> DicOrderList = new Dictionary<double, bool>();

        /// <summary>
        /// 资源组集合
        /// </summary>
        Dictionary<double, List<double>> DicResourceGroup = new Dictionary<double, List<double>>();
    }
}
