/*
 * Turns unprocessed process-tech orders into production tasks, one ProcessTechId group at a time.
 * Each group goes through five steps in a fixed order: validation, combined-item orders, splitting
 * of large quantities, merging of small ones, and one task per leftover order. Every step after
 * validation picks only orders still at GenerateStatus 未生成 and marks the orders it handles with
 * AnnotationSuccess or AnnotationError, so the order of steps decides which rule claims an order
 * first. New tasks come from Sim.ProdTaskPool and are collected in the inherited
 * ProductionTaskList, which is returned at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Scheduling.PlanTasks;
using System.ComponentModel.DataAnnotations;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.Services;
using CYVIVO.EventMessages.APS.CombinedItems;
using CYVIVO.Caches;
using CYVIVO.APS.Common;
using CYVIVO.Domain.Validation;
using ValidationException = CYVIVO.Domain.Validation.ValidationException;

namespace CYVIVO.APS.Simulations.PlanTasks
{
    /// <summary>
    /// 生成订单到生产任务
    /// </summary>
    public class GenProductTask : BaseGenerateProductTask
    {
        /// <summary>
        /// Tasks from every ProcessTechId group are added to the same inherited ProductionTaskList,
        /// and the method returns that list, not a new one.
        /// </summary>
        public override List<ProductionTask> GenerateProductTask(List<UnProcessTechOrderViewModel> unPTOrderViewModelList)
        {
            //a.按照工艺流程拆分
            var unPTOrderListGroupPTId = unPTOrderViewModelList.GroupBy(p => p.ProcessTechId).ToList();
            List<UnProcessTechOrderViewModel> unPTOrderList;
            List<UnProcessTechOrderViewModel> unItComOrderList;

            foreach (var unPTOrderListItem in unPTOrderListGroupPTId)
            {
                //去除合品的
                unPTOrderList = unPTOrderListItem.ToList();
                // Orders that carry a CombinedOrderCode are left out here;
                // CombinationProductionTask validates them per combined order instead.
                unItComOrderList = unPTOrderList.Where(p => p.GenerateStatus == Scheduling.PlanTasks.GenerateStatus.未生成
                    && string.IsNullOrEmpty(p.CombinedOrderCode)).ToList();

                //校验
                ValidateUnPTOrder(unItComOrderList);

                //合品工单，合单处理
                CombinationProductionTask(unPTOrderList);

                //.拆分工单处理
                SplitProductTask(unPTOrderList);

                //b.合批工单处理
                MegreRuleProductTask(unPTOrderList);

                //C.生成生产任务
                CreateProductTask(unPTOrderList);
            }

            return this.ProductionTaskList;
        }

        /// <summary>
        /// 校验未生成工艺单
        /// </summary>
        /// <param name="validateOrderList"></param>
        protected virtual void ValidateUnPTOrder(List<UnProcessTechOrderViewModel> validateOrderList)
        {
            foreach (var order in validateOrderList)
            {
                // A missing FactoryId is passed as -1. The order passes only if at least one
                // returned quota has SamValue > 0.
                var samList = Sim.SamPool.GetSAM(order.Id, order.CaculateItemID, order.ItemExtPropName, order.TechParamCategory, order.ProcessTechId, order.FactoryId ?? -1, true);

                if (!samList.Any(p => p.SamValue > 0))
                {
                    AnnotationError(order, "没有可用的工艺定额，原因如下：1、生产资源没有启用；2、没有维护工艺定额；3、没有配置生产资源的编辑可视权限".L10N());
                }
            }
        }

        /// <summary>
        /// 合品工单合单处理
        /// </summary>
        protected virtual void CombinationProductionTask(List<UnProcessTechOrderViewModel> unPTOrderList)
        {
            //需要合单的
            var unPTOrderHasComList = unPTOrderList.Where(p => p.GenerateStatus == Scheduling.PlanTasks.GenerateStatus.未生成
                && !string.IsNullOrEmpty(p.CombinedOrderCode)).ToList();

            //合品ID
            var combinedItemIds = unPTOrderHasComList.Where(p => p.CombinedItemId.HasValue)
                .Select(p => p.CombinedItemId.Value).Distinct().ToList();

            // The combined-item service is resolved on every call, and all combined item ids of
            // this group are fetched in one request.
            var combinedItemRateInfos = AppRuntime.Service.Resolve<ICombinedItem>().GetCombinedItemRateInfos(combinedItemIds);

            // Builds a nested lookup from CombinedItemID to (ItemId → UnitQty), which the detail
            // loop below uses to set each component's UnitQTY.
            var combinedItemRateDic = combinedItemRateInfos.GroupBy(p => p.CombinedItemID)
                .ToDictionary(p => p.Key, p => p.ToDictionary(q => q.ItemId, q => q.UnitQty));

            //合品工单按照合单单号，合单处理
            var unptAndComOrderList = unPTOrderHasComList.GroupBy(p => p.CombinedOrderCode).ToList();

            foreach (var itemOrderList in unptAndComOrderList)
            {
                var isCombination = true;
                var unCombOrderList = itemOrderList.ToList();
                // A combined order code with only one order is not treated as a combination. Its
                // CombinedItemId and ComSpecificationModel are cleared, but the resulting task
                // still carries the code and gets IsCombination = false.
                if (unCombOrderList.Count == 1)
                {
                    isCombination = false;
                    unCombOrderList.ForEach(p =>
                    {
                        p.CombinedItemId = null;
                        p.ComSpecificationModel = string.Empty;
                    });
                    //仅校验数据合法性，去除合单条件校验
                    ValidateUnPTOrder(unCombOrderList);
                }
                else
                {
                    ValidateUnPTOrder(unCombOrderList);
                }

                //有没有通过校验的
                if (unCombOrderList.Any(p => p.GenerateStatus != GenerateStatus.未生成))
                {
                    continue;
                }

                var productTask = Sim.ProdTaskPool.CreateProductionTask();
                SetProductionTask(productTask);
                productTask.CombinedOrderCode = itemOrderList.Key;
                productTask.IsCombination = isCombination;

                foreach (var unPTOrder in unCombOrderList)
                {
                    var taskDetail = new ProductionTaskDetail();
                    SetProductionTaskDetail(taskDetail, unPTOrder);
                    taskDetail.ID = GeneratePlanTaskDetailId();
                    taskDetail.IsMainItem = false;
                    taskDetail.TaskPlanID = productTask.ID;

                    productTask.AddDetail(taskDetail);

                    //设定合品的计划量
                    if (isCombination)
                    {
                        // Unit quantity lookup prefers the process-tech item id when it is
                        // positive and falls back to ItemID. If neither key is found, UnitQTY
                        // keeps whatever SetProductionTaskDetail assigned.
                        Dictionary<double, int> itemDicInfo = null;
                        var unitQty = 0;
                        if (combinedItemRateDic.TryGetValue(taskDetail.CombinedItemId, out itemDicInfo))
                        {
                            if (taskDetail.ProcessTechItemId > 0 && itemDicInfo.TryGetValue(taskDetail.ProcessTechItemId, out unitQty))
                            {
                                //工艺编码
                                taskDetail.UnitQTY = unitQty;
                            }
                            else if (itemDicInfo.TryGetValue(taskDetail.ItemID, out unitQty))
                            {
                                //物料
                                taskDetail.UnitQTY = unitQty;
                            }
                        }
                    }
                }

                //设置是否主产品
                if (isCombination)
                {
                    // The detail with the smallest PlanAmount becomes the main item. The group
                    // holds at least two orders here, so FirstOrDefault always finds one.
                    var mainProduct = productTask.Details.OrderBy(p => p.PlanAmount).FirstOrDefault();
                    mainProduct.IsMainItem = true;
                }

                // Only the orders that became a task are marked successful here. Skipped groups
                // keep the state validation gave them.
                unCombOrderList.ForEach(p => AnnotationSuccess(p));
                ProductionTaskList.Add(productTask);
            }
        }

        /// <summary>
        /// 拆分规则
        /// </summary>
        /// <param name="unPTOrderList"></param>
        protected virtual void SplitProductTask(List<UnProcessTechOrderViewModel> unPTOrderList)
        {
            // Splitting runs only when IsGreaterPTOrderAmount is set. With IsLessPTOrderAmount
            // also on, an order is split only if it exceeds the split size plus the merge size, so
            // a small remainder can be absorbed instead of left as a tiny task.
            if (Sim.Settings.IsGreaterPTOrderAmount)
            {
                List<UnProcessTechOrderViewModel> greaterOrderList = null;
                //大于拆分数量
                //拆分规则1：未生成大于  大于拆分数量 + 小于拆分量数
                if (Sim.Settings.IsLessPTOrderAmount)
                {
                    greaterOrderList = unPTOrderList.Where(p => p.GenerateStatus == GenerateStatus.未生成
                        && p.UnArrageQty > Sim.Settings.GreaterPTOrderAmout + Sim.Settings.LessPTOrderAmout).ToList();
                }
                else
                {
                    //拆分规则2：未生成大于  大于拆分数量
                    greaterOrderList = unPTOrderList.Where(p => p.GenerateStatus == GenerateStatus.未生成
                        && p.UnArrageQty > Sim.Settings.GreaterPTOrderAmout).ToList();
                }

                foreach (var greaterOrder in greaterOrderList)
                {
                    //待拆分数量
                    var unArrageQty = greaterOrder.UnArrageQty;
                    // Guard against runaway loops. For example, a quantity of 2,000,000 with a
                    // split size of 100 would need 20,000 tasks and throws instead.
                    if ((unArrageQty / Sim.Settings.GreaterPTOrderAmout) > 10000)
                    {
                        throw new ValidationException("单个工艺单拆分次数超过10000次，请检查数据合法性".L10N());
                    }
                    //循坏拆分
                    while (unArrageQty > 0)
                    {
                        //当前拆分数量
                        var currQty = unArrageQty >= Sim.Settings.GreaterPTOrderAmout ? Sim.Settings.GreaterPTOrderAmout : unArrageQty;
                        //在第二个拆分规则，最后拆分计划量
                        if (Sim.Settings.IsLessPTOrderAmount && unArrageQty <= Sim.Settings.GreaterPTOrderAmout + Sim.Settings.LessPTOrderAmout)
                        {
                            // When merging is enabled, the last piece takes everything left once
                            // the remainder fits within split + merge size. Example: split 100,
                            // merge 30, quantity 320 gives 100, 100, 120. Without merging, the
                            // same order gives 100, 100, 100, 20.
                            currQty = unArrageQty;
                        }
                        //更改待拆分数量
                        unArrageQty -= currQty;

                        // Each piece becomes its own single-detail task whose PlanAmount overrides
                        // the order quantity copied by SetProductionTaskDetail.
                        var productTask = Sim.ProdTaskPool.CreateProductionTask();
                        SetProductionTask(productTask);
                        var taskDetail = new ProductionTaskDetail();
                        SetProductionTaskDetail(taskDetail, greaterOrder);
                        taskDetail.ID = GeneratePlanTaskDetailId();
                        taskDetail.TaskPlanID = productTask.ID;
                        taskDetail.IsMainItem = false;
                        taskDetail.PlanAmount = Convert.ToDouble(currQty);
                        productTask.AddDetail(taskDetail);

                        this.ProductionTaskList.Add(productTask);
                    }
                }

                //保存成功的状态
                greaterOrderList.ForEach(p => AnnotationSuccess(p));
            }
        }

        /// <summary>
        /// 合批规则
        /// </summary>
        /// <param name="unPTOrderList"></param>
        protected virtual void MegreRuleProductTask(List<UnProcessTechOrderViewModel> unPTOrderList)
        {
            //判断合批是否勾选，勾选了才处理
            if (Sim.Settings.IsLessPTOrderAmount)
            {
                //未生成必需要小于等于拆分数量
                var lessOrderList = unPTOrderList.Where(p => p.GenerateStatus == GenerateStatus.未生成
                    && p.UnArrageQty <= Sim.Settings.LessPTOrderAmout).ToList();

                //规则1：相同规格型号合并，规格型号为空，则跳过合并
                if (Sim.Settings.IsSpecModelSame)
                    lessOrderList = lessOrderList.Where(p => !string.IsNullOrEmpty(p.SpecificationModel)).ToList();

                //规则5：选择合批工艺
                if (Sim.Settings.SelectedTechs == null)
                    Sim.Settings.SelectedTechs = "";
                // Only orders whose ProcessTechName exactly matches one comma-separated entry go
                // on to merging. Entries are not trimmed, so a space after a comma keeps that name
                // from matching.
                var lst = Sim.Settings.SelectedTechs.Split(',');
                lessOrderList = lessOrderList.Where(p => lst.Contains(p.ProcessTechName)).ToList();

                // When delivery dates are not part of the grouping, every order gets this same
                // date as its key, so the date stops splitting groups.
                var tempTime = new DateTime(DateTime.Now.Year, 1, 1);

                // 规则2：按照全部订单的promise_delivery字段的年月日精确到天  相同的订单合并
                // 规则3：订单量相加在批量限制数内
                // 规则4：同种规格型号排列到一起去
                var groupMegreOrderList = lessOrderList.GroupBy(p => new
                {
                    //规则2
                    DelTime = Sim.Settings.IsPDeliverySame ? p.PromiseDelivery : (DateTime?)tempTime.Date,
                    //规则4
                    SpecModel = Sim.Settings.IsSpecModelSame ? p.SpecificationModel : string.Empty,
                    CustomerId = Sim.Settings.IsCustomerSame ? p.CustomerId : 0,
                    ResourceGroupId = Sim.Settings.IsResourceGroup ? p.ResourceGroupId ?? 0 : 0,
                    //同种规格类型匹配情况下，超出批量基数，需新增生产任务
                    BaseOrderQty = Sim.Settings.IsPlanAmountSame ? p.UnArrageQty : 0,
                    p.FactoryId
                }).ToList();

                // Orders are grouped by every enabled setting plus FactoryId, so orders from
                // different factories are never merged. With IsPlanAmountSame, only orders with
                // equal UnArrageQty share a group.
                foreach (var megreOrderItemList in groupMegreOrderList)
                {
                    //按单号流水、交期、数量排序后合批
                    MegreProductTask(megreOrderItemList.OrderBy(p =>
                    {
                        // Sorting uses the text after the last '-' of Code, or the whole code if
                        // there is none. This is a string comparison, so "9" sorts after "10".
                        var index = p.Code.LastIndexOf("-");
                        return index == -1 ? p.Code : p.Code.Substring(index + 1, p.Code.Length - index - 1);
                    }).ThenBy(p => p.PromiseDelivery).ThenBy(p => p.UnArrageQty).ToList());
                }
            }
        }

        /// <summary>
        /// 合批生成生产任务
        /// </summary>
        /// <param name="megreOrderList"></param>
        protected virtual void MegreProductTask(List<UnProcessTechOrderViewModel> megreOrderList)
        {
            var allOrderQty = 0M;
            var productionTaskDetailList = new List<ProductionTaskDetail>();
            // The previous result is passed back as lstOld on each lookup, carrying resource
            // priorities from one order to the next within the current batch.
            List<ValueAndPriority> valueAndPriorities = null;
            UnProcessTechOrderViewModel viewModelItem;
            //工单量计算
            for (int i = 0; i < megreOrderList.Count; i++)
            {
                viewModelItem = megreOrderList[i];
                var taskDetail = new ProductionTaskDetail();
                SetProductionTaskDetail(taskDetail, viewModelItem);
                taskDetail.ID = GeneratePlanTaskDetailId();
                taskDetail.IsMainItem = false;

                //有可匹配资源之后才进行生产任务合批
                valueAndPriorities = Sim.GetAvailableFaPriority(viewModelItem.Id, viewModelItem.CaculateItemID, viewModelItem.ItemExtPropName, viewModelItem.TechParamCategory, viewModelItem.ProcessTechId, viewModelItem.FactoryId ?? -1, lstOld: valueAndPriorities);
                // The current batch is closed before adding this order if any of three things
                // holds: the batch already contains the order's ProductOrderId, no available
                // priorities came back, or splitting is on and the quantity gathered so far
                // exceeds the split size. The quantity check runs before the current order is
                // added, so a batch can go past the limit. Example: with a limit of 100,
                // quantities 60, 50 and 30 produce batches [60, 50] and [30].
                if (productionTaskDetailList.Count > 0
                    && (!(!productionTaskDetailList.Select(p => p.ProductOrderID).ToList().Contains(viewModelItem.ProductOrderId)
                    && valueAndPriorities != null && valueAndPriorities.Count > 0)
                    || (Sim.Settings.IsGreaterPTOrderAmount && allOrderQty > Sim.Settings.GreaterPTOrderAmout)))
                {
                    //拆分后统一添加到页面上去
                    allOrderQty = 0;

                    var productTask = Sim.ProdTaskPool.CreateProductionTask();
                    SetProductionTask(productTask);

                    productionTaskDetailList.ForEach(p =>
                    {
                        p.TaskPlanID = productTask.ID;
                        productTask.AddDetail(p);
                    });
                    //新增生产任务，清空合批后的集合
                    productionTaskDetailList = new List<ProductionTaskDetail>();

                    this.ProductionTaskList.Add(productTask);

                    //重新计算可用定额设计器
                    valueAndPriorities = Sim.GetAvailableFaPriority(viewModelItem.Id, viewModelItem.CaculateItemID, viewModelItem.ItemExtPropName, viewModelItem.TechParamCategory, viewModelItem.ProcessTechId, viewModelItem.FactoryId ?? -1, lstOld: null);
                }
                // The total counts only the orders in the open batch, because it was reset to zero
                // when the batch closed.
                allOrderQty += viewModelItem.UnArrageQty;
                productionTaskDetailList.Add(taskDetail);
            }

            // Flushes the last open batch. Without this step, the trailing orders would never
            // become a task.
            if (productionTaskDetailList.Count > 0)
            {
                var productTask = Sim.ProdTaskPool.CreateProductionTask();
                SetProductionTask(productTask);

                productionTaskDetailList.ForEach(p =>
                {
                    p.TaskPlanID = productTask.ID;
                    productTask.AddDetail(p);
                });

                this.ProductionTaskList.Add(productTask);
            }

            //保存成功的状态
            megreOrderList.ForEach(p => AnnotationSuccess(p));
        }

        /// <summary>
        /// 生成任务
        /// </summary>
        /// <param name="unPTOrderList"></param>
        protected virtual void CreateProductTask(List<UnProcessTechOrderViewModel> unPTOrderList)
        {
            // Whatever no earlier rule claimed in this group, including orders that did not fit
            // the merge filters, gets one task per order with the full order quantity.
            var unPTOrders = unPTOrderList.Where(p => p.GenerateStatus == GenerateStatus.未生成).ToList();
            //规则7：其他为未生成工艺单，直接生成生产任务
            foreach (var unPTOrder in unPTOrders)
            {
                var productTask = Sim.ProdTaskPool.CreateProductionTask();
                SetProductionTask(productTask);
                var taskDetail = new ProductionTaskDetail();
                SetProductionTaskDetail(taskDetail, unPTOrder);
                taskDetail.ID = GeneratePlanTaskDetailId();
                taskDetail.TaskPlanID = productTask.ID;
                taskDetail.IsMainItem = false;
                productTask.AddDetail(taskDetail);

                this.ProductionTaskList.Add(productTask);

                AnnotationSuccess(unPTOrder);
            }
        }
    }
}
