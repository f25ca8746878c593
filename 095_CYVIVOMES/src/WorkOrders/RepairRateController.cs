/*
 * Computes whole-machine repair rates at three drill-down levels, all from per-work-order repair
 * counts returned by the resolved IDispatch service. GetRepairRateViewModels validates date
 * criteria, loads work orders, groups them by product family and records each group's work order
 * ids. GetRepairRate4ModelViewModelV2 takes one such row and regroups its orders by the product's
 * UdiModel, again recording ids. GetRepairRate4WorkOrderViewModel takes one model row and returns
 * a row per work order. Each level divides repair counts by total production, rounds the ratios to
 * two-decimal percentages, and pages in memory while reporting the unpaged row count.
 */
using System;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.MES.WorkOrders.Models;
using CYVIVO.Common;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Items;

namespace CYVIVO.MES.WorkOrders
{
    /// <summary>
    /// Holds no fields of its own: every method queries through the inherited Query&lt;T&gt; and
    /// keeps all intermediate state in local lists.
    /// </summary>
    public class RepairRateController : DomainController
    {
        /// <summary>
        /// 查询看板——以型号维度看整机返修率
        /// </summary>
        public virtual EntityList<RepairRateViewModel> GetRepairRateViewModels(RepairRateViewModelCriteria criteria)
        {
            // Holds one row per product family name; rows are found by a linear scan, so they stay
            // in the order their families are first met in the work order list.
            var viewModels = new EntityList<RepairRateViewModel>();

            // T指令数量
            var workOrders = Query<WorkOrder>().Where(s => s.Type != WorkOrderType.RmaWork && (s.ErpState == ErpState.SHOULDBE || s.ErpState == null));

            if (criteria.ProductFamilyId > 0)
            {
                // Loads the matching items into memory first and keeps only their ids as a list,
                // which the ProductId test then checks against.
                var itemIds = Query<Item>().Where(s => s.ProductFamilyId == criteria.ProductFamilyId).ToList().Select(s => s.Id).ToList();
                workOrders.Where(s => itemIds.Contains(s.ProductId));
            }

            if (criteria.UdiModel.IsNotEmpty())
            {
                var itemIds = Query<Item>().Where(s => s.UdiModel == criteria.UdiModel).ToList().Select(s => s.Id).ToList();
                workOrders.Where(s => itemIds.Contains(s.ProductId));
            }

            if (criteria.WorkOrderId > 0)
            {
                workOrders.Where(s => s.Id == criteria.WorkOrderId);
            }
            // Each date range may span at most one year, checked only for a Date-type range with
            // both ends set; a range ending exactly one year after its start passes, and one
            // ending a day later throws.
            if (criteria.PlanStart.DateRangeType == ObjectModel.DateRangeType.Date && criteria.PlanStart.BeginValue.HasValue && criteria.PlanStart.EndValue.HasValue && criteria.PlanStart.BeginValue.Value.AddYears(1) < criteria.PlanStart.EndValue.Value)
            {
                throw new Domain.Validation.ValidationException("计划开工时间范围最大跨度只能是1年".L10N());
            }
            if (criteria.ActualStart.DateRangeType == ObjectModel.DateRangeType.Date && criteria.ActualStart.BeginValue.HasValue && criteria.ActualStart.EndValue.HasValue && criteria.ActualStart.BeginValue.Value.AddYears(1) < criteria.ActualStart.EndValue.Value)
            {
                throw new Domain.Validation.ValidationException("实际开工时间范围最大跨度只能是1年".L10N());
            }
            if (criteria.RrRepair.DateRangeType == ObjectModel.DateRangeType.Date && criteria.RrRepair.BeginValue.HasValue && criteria.RrRepair.EndValue.HasValue && criteria.RrRepair.BeginValue.Value.AddYears(1) < criteria.RrRepair.EndValue.Value)
            {
                throw new Domain.Validation.ValidationException("维修日期时间范围最大跨度只能是1年".L10N());
            }

            // At least one of the six bounds must be given, so a query open on all dates is
            // rejected before any work orders are loaded.
            if (criteria.PlanStart.BeginValue == null && criteria.PlanStart.EndValue == null && criteria.ActualStart.BeginValue == null && criteria.ActualStart.EndValue == null && criteria.RrRepair.BeginValue == null && criteria.RrRepair.EndValue == null)
            {
                throw new Domain.Validation.ValidationException("日期时间范围不能全部为空，请选择".L10N());
            }
            if (criteria.PlanStart.BeginValue != null)
            {
                workOrders.Where(p => p.PlanBeginDate >= criteria.PlanStart.BeginValue);
            }
            if (criteria.PlanStart.EndValue != null)
            {
                workOrders.Where(p => p.PlanBeginDate <= criteria.PlanStart.EndValue);
            }
            if (criteria.ActualStart.BeginValue != null)
            {
                workOrders.Where(p => p.ActuStartDate >= criteria.ActualStart.BeginValue);
            }
            if (criteria.ActualStart.EndValue != null)
            {
                workOrders.Where(p => p.ActuStartDate <= criteria.ActualStart.EndValue);
            }
            if (criteria.RrRepair.BeginValue != null)
            {
                workOrders.Where(p => p.PlanBeginDate >= criteria.RrRepair.BeginValue);
            }
            if (criteria.RrRepair.EndValue != null)
            {
                workOrders.Where(p => p.PlanBeginDate <= criteria.RrRepair.EndValue);
            }

            // Loads each work order with its Product and that product's ProductFamily, both of
            // which the grouping loop reads for every row.
            var lo = new EagerLoadOptions();
            lo.LoadWith(WorkOrder.ProductProperty);
            lo.LoadWith(Item.ProductFamilyProperty);
            var workOrderList = workOrders.ToList(eagerLoad: lo);
            var workIds = workOrderList.ToList().Select(p => p.Id).ToList();

            // Repair counts for all loaded ids come back in one call, and each entry is read by
            // position: index 0 for debugging, 1 for aging and 2 for inspection. Work orders with
            // no entry add production but no repairs.
            var countDict = AppRuntime.Service.Resolve<EventMessages.Release.IDispatch>().GetRepairCount(workIds,true);

            foreach (var wo in workOrderList)//列表
            {
                // Work orders without a product or family are dropped entirely: they add nothing
                // to the totals, and their ids are not recorded for the drill-down.
                if (wo.Product != null && wo.Product.ProductFamily != null)
                {
                    var productFamily = wo.Product.ProductFamily?.Name;

                    // 找到model，没有生成
                    var vm = viewModels.FirstOrDefault(s => s.ProductFamily == productFamily);
                    if (vm == null)
                    {
                        vm = new RepairRateViewModel();
                        vm.ProductFamily = productFamily;
                        vm.ProductFamilyCode = wo.Product.ProductFamily.Code;
                        viewModels.Add(vm);
                    }

                    // 加上当前wo下的总量
                    vm.TotalProduction += (int)wo.PlanQty;
                    //加上 调试，老化，检验不合数量
                    if (countDict!=null && countDict.ContainsKey(wo.Id))
                    {
                        // The completion count adds the order's RepairQty only when the dispatch
                        // returned counts for that order.
                        var repairCounts = countDict[wo.Id];
                        vm.DebugRepairCount += (int)repairCounts[0];

                        vm.AgingRepairCount += (int)repairCounts[1];

                        vm.InspectionRepairCount += (int)repairCounts[2];

                        //完修率
                        vm.CompletionRepairCount +=(int) wo.RepairQty;
                    }
                    //调试、老化、检验不合格率%，完修率
                    vm.FinalAssemblyDebugPercentage = (double)vm.DebugRepairCount / (double)vm.TotalProduction;
                    // The ratios are rebuilt after every work order from running sums, so only the
                    // values after the last one count. For example, PlanQty 100 and 50 with debug
                    // counts 3 and 0 give 3 / 150 = 0.02. A zero total gives NaN or infinity from
                    // the double division rather than an exception.
                    vm.FinalAssemblyStabilityTestPercentage = (double)vm.AgingRepairCount / (double)vm.TotalProduction;
                    vm.FinalAssemblyInspectionPercentage = (double)vm.InspectionRepairCount / (double)vm.TotalProduction;
                    vm.CompletionRepairRate = (double)vm.CompletionRepairCount / (double)vm.TotalProduction;
                    //计算各个维修率
                    vm.TotalRepairRatePercentage = (double)(vm.DebugRepairCount + vm.AgingRepairCount + vm.InspectionRepairCount) / (double)vm.TotalProduction;
                    
                    // Overwritten on every pass, so the row ends up with the family Id of the last
                    // work order grouped into it.
                    vm.ProductFamilyId = wo.Product.ProductFamily.Id;
                    // The criteria's UdiModel and WorkOrderId travel on the row, so the model and
                    // work-order levels can apply them again when this row is drilled into.
                    vm.UdiModel = criteria.UdiModel;
                    vm.WorkOrderId = criteria.WorkOrderId;
                    // GetRepairRate4ModelViewModelV2 reads these ids back through GetWoIds, so a
                    // work order not added here cannot appear at the lower levels.
                    vm.AddWoId(wo.Id);
                }
            }
            foreach (var vm in viewModels)
            {
                // Turns each ratio into a percentage with two decimals, e.g. 0.0234567 becomes
                // 2.35; Math.Round by default rounds exact halves to the even digit.
                vm.FinalAssemblyDebugPercentage = Math.Round(vm.FinalAssemblyDebugPercentage * 100, 2);
                vm.FinalAssemblyStabilityTestPercentage = Math.Round(vm.FinalAssemblyStabilityTestPercentage * 100, 2);
                vm.FinalAssemblyInspectionPercentage = Math.Round(vm.FinalAssemblyInspectionPercentage * 100, 2);
                vm.CompletionRepairRate = Math.Round(vm.CompletionRepairRate * 100, 2);
                vm.TotalRepairRatePercentage = Math.Round(vm.TotalRepairRatePercentage * 100, 2);
            }
            // Paging runs in memory on the grouped rows with 1-based page numbers: page 2 of size
            // 10 skips 10 rows and takes the next 10.
            var PagingInfo = criteria.PagingInfo;
            var skip = (PagingInfo.PageNumber - 1) * (PagingInfo.PageSize);
            var queryTakenum = PagingInfo.PageSize;

            // Every row carries the same UdiModel from the criteria, so this descending sort
            // compares equal keys and, being stable, keeps families in the order they were first
            // met.
            var pageViewModels = viewModels.OrderByDescending(s => s.UdiModel)?.Skip(skip).Take(queryTakenum).ToList();
            var pagedResult = pageViewModels.AsEntityList();
            //两种情况（forms列表和lx列表）
            var TotalCount = viewModels.Count();
            pagedResult.SetTotalCount(TotalCount);
            return pagedResult;
        }
        /// <summary>
        /// 查询看板damo2——以二级型号维度看整机返修率
        /// </summary>
        public virtual EntityList<RepairRate4ModelViewModel> GetRepairRate4ModelViewModelV2(RepairRateViewModel vms, PagingInfo PagingInfo)
        {
            // Holds one row per UdiModel value of the product, found by linear scan like the
            // family level.
            var viewModels = new EntityList<RepairRate4ModelViewModel>();
            // These ids come from the family row built by GetRepairRateViewModels, so this level
            // sees only orders that passed that method's checks and had a product family.
            var woIds = vms.GetWoIds();
            var lo = new EagerLoadOptions();
            lo.LoadWith(WorkOrder.ProductProperty);
            lo.LoadWith(Item.ModelProperty);
            var workOrders = Query<WorkOrder>().Where(s => woIds.Contains(s.Id)).ToList(null, lo);

            // When a UdiModel was carried down, the work orders are loaded again, restricted to
            // items with that model, and this list replaces the unrestricted one loaded above.
            if (vms.UdiModel.IsNotEmpty())
            {
                var itemIds = Query<Item>().Where(s => s.UdiModel == vms.UdiModel).ToList().Select(s => s.Id).ToList();
                workOrders = Query<WorkOrder>().Where(s => woIds.Contains(s.Id) && itemIds.Contains(s.ProductId)).ToList(null, lo);
            }

            var workIds = workOrders.ToList().Select(p => p.Id).ToList();

            var countDict = AppRuntime.Service.Resolve<EventMessages.Release.IDispatch>().GetRepairCount(workIds, true);

            foreach (var wo in workOrders.ToList())//列表
            {
                // Products with an empty UdiModel are skipped, so their work orders reach neither
                // this level's rows nor the work-order level.
                var model = wo.Product.UdiModel;
                if (model.IsNotEmpty())
                {
                    // 找到model，没有生成
                    var vm = viewModels.FirstOrDefault(s => s.ModelName == model);
                    if (vm == null)
                    {
                        vm = new RepairRate4ModelViewModel();
                        vm.ModelName = model;
                        vm.ProductModel = wo.Product.Name;
                        viewModels.Add(vm);
                    }

                    // 加上当前wo下的总量
                    vm.TotalProduction += (int)wo.OrderQty;
                    //加上 调试，老化，检验不合数量
                    if (countDict != null && countDict.ContainsKey(wo.Id))
                    {
                        // Production at this level is summed from OrderQty, while the family level
                        // sums PlanQty, so the two levels can show different totals for the same
                        // work orders.
                        vm.DebugRepairCount += (int)countDict[wo.Id][0];

                        vm.AgingRepairCount += (int)countDict[wo.Id][1];

                        vm.InspectionRepairCount += (int)countDict[wo.Id][2];

                        //完修率
                        vm.CompletionRepairCount += (int)wo.RepairQty;
                    }
                   
                    //调试、老化、检验不合格率%，完修率
                    vm.FinalAssemblyDebugRate = (double)vm.DebugRepairCount / (double)vm.TotalProduction;
                    // As at the family level, the rates are rebuilt after each work order from
                    // running sums; this level computes no total repair rate.
                    vm.StabilityTestRate = (double)vm.AgingRepairCount / (double)vm.TotalProduction;
                    vm.FinalAssemblyInspectionRate = (double)vm.InspectionRepairCount / (double)vm.TotalProduction;
                    vm.CompletionRepairRate = (double)vm.CompletionRepairCount / (double)vm.TotalProduction;
                    // WorkOrderId is passed down unchanged, so GetRepairRate4WorkOrderViewModel
                    // can narrow the list to that single order.
                    vm.WorkOrderId = vms.WorkOrderId;
                    vm.AddWoId(wo.Id);
                }
            }
            foreach (var vm in viewModels)
            {
                // Same conversion to two-decimal percentages as at the family level.
                vm.FinalAssemblyDebugRate = Math.Round(vm.FinalAssemblyDebugRate * 100, 2);
                vm.StabilityTestRate = Math.Round(vm.StabilityTestRate * 100, 2);
                vm.CompletionRepairRate = Math.Round(vm.CompletionRepairRate * 100, 2);
                vm.FinalAssemblyInspectionRate = Math.Round(vm.FinalAssemblyInspectionRate * 100, 2);
            }

            var paging = PagingInfo;
            var skip = (paging.PageNumber - 1) * (paging.PageSize);
            var queryTakenum = paging.PageSize;
            // Rows are sorted by ModelName descending and then paged, and the total count is taken
            // before paging.
            var pageViewModels = viewModels.OrderByDescending(s => s.ModelName)?.Skip(skip).Take(queryTakenum).ToList();
            var pagedResult = pageViewModels.AsEntityList();
            //两种情况（forms列表和lx列表）
            var TotalCount = viewModels.Count();
            pagedResult.SetTotalCount(TotalCount);
            return pagedResult;
        }
        /// <summary>
        /// 查询看板damo2——以T指令维度看整机返修率
        /// </summary>
        public virtual EntityList<RepairRate4WorkOrderViewModel> GetRepairRate4WorkOrderViewModel(RepairRate4ModelViewModel viewModle, PagingInfo PagingInfo)
        {
            //模型是t指令的下拉选项
            var viewModels = new EntityList<RepairRate4WorkOrderViewModel>();

            // These ids come from the model row filled by GetRepairRate4ModelViewModelV2.
            var workIds = viewModle.GetWoIds();
            var lo = new EagerLoadOptions();
            lo.LoadWith(WorkOrder.ProductProperty);
            lo.LoadWith(Item.ProductFamilyProperty);
            lo.LoadWithViewProperty();
            var workOrders = Query<WorkOrder>().Where(s => workIds.Contains(s.Id)).ToList(null, lo);
            //筛选t指令
            if (viewModle.WorkOrderId > 0)
            {
                // A positive WorkOrderId reloads the list restricted to that one order, but only
                // if it is among the row's ids; otherwise the list comes back empty.
                workOrders = Query<WorkOrder>().Where(s => workIds.Contains(s.Id) && s.Id == viewModle.WorkOrderId).ToList(null, lo);
            }

            var newworkIds = workOrders.ToList().Select(p => p.Id).ToList();

            // Counts are fetched for every listed order, although only the current page is turned
            // into rows.
            var countDict = AppRuntime.Service.Resolve<EventMessages.Release.IDispatch>().GetRepairCount(newworkIds, true);
            var paging = PagingInfo;
            var skip = (paging.PageNumber - 1) * (paging.PageSize);
            var queryTakenum = paging.PageSize;

            // Unlike the grouping levels, this level pages the work orders themselves: the total
            // comes from the full list, and only the page, sorted by No descending, is converted.
            var TotalCount = workOrders.Count();

            var pageWorkOrders = workOrders.ToList().OrderByDescending(s => s.No)?.Skip(skip).Take(queryTakenum).ToList();

            foreach (var wo in pageWorkOrders)//列表
            {
                var vm = new RepairRate4WorkOrderViewModel();
                vm.WorkOrder = wo.No;
                vm.TotalProduction = (int)wo.OrderQty;
                vm.ProductCode = wo.ProductCode;
                vm.ProductName = wo.ProductName;
                vm.Spec = wo.SpecificationModel;
                // The stage rates and the completion rate are set only when the dispatch returned
                // counts for the order; otherwise they keep the view model's initial values.
                if (countDict != null && countDict.ContainsKey(wo.Id))
                {
                    vm.DebugRepairCount += (int)countDict[wo.Id][0];
                    //调试不合格率%
                    vm.FinalAssemblyDebugPercentage = (double)vm.DebugRepairCount / (double)vm.TotalProduction;

                    vm.AgingRepairCount += (int)countDict[wo.Id][1];
                    //老化不合格率%
                    vm.FinalAssemblyStabilityTestPercentage = (double)vm.AgingRepairCount / (double)vm.TotalProduction;

                    vm.InspectionRepairCount += (int)countDict[wo.Id][2];
                    //检验不合格率%
                    vm.FinalAssemblyInspectionPercentage = (double)vm.InspectionRepairCount / (double)vm.TotalProduction;

                    //完修率
                    vm.CompletionRepairCount += (int)wo.RepairQty;
                    vm.CompletionRepairRate = (double)vm.CompletionRepairCount / (double)vm.TotalProduction;
                }
                // The total rate is computed for every row and sums the three stage counts over
                // OrderQty, e.g. 2 + 1 + 0 over 40 gives 0.075.
                vm.TotalRepairRatePercentage = (double)(vm.DebugRepairCount + vm.AgingRepairCount + vm.InspectionRepairCount) / (double)vm.TotalProduction;

                viewModels.Add(vm);
            }

           

            foreach (var vm in viewModels)
            {
                vm.FinalAssemblyDebugPercentage = Math.Round(vm.FinalAssemblyDebugPercentage * 100, 2);
                // Each rounded percentage also gets a text form with a percent sign in the current
                // culture's number format, e.g. 0.075 becomes 7.5 and "7.5%".
                vm.FinalAssemblyDebugPercentageStr = vm.FinalAssemblyDebugPercentage + "%";
                vm.FinalAssemblyStabilityTestPercentage = Math.Round(vm.FinalAssemblyStabilityTestPercentage * 100, 2);
                vm.FinalAssemblyStabilityTestPercentageStr = vm.FinalAssemblyStabilityTestPercentage + "%";
                vm.FinalAssemblyInspectionPercentage = Math.Round(vm.FinalAssemblyInspectionPercentage * 100, 2);
                vm.FinalAssemblyInspectionPercentageStr = vm.FinalAssemblyInspectionPercentage + "%";
                vm.CompletionRepairRate = Math.Round(vm.CompletionRepairRate * 100, 2);
                vm.CompletionRepairRateStr = vm.CompletionRepairRate + "%";
                vm.TotalRepairRatePercentage = Math.Round(vm.TotalRepairRatePercentage * 100, 2);
                vm.TotalRepairRatePercentageStr = vm.TotalRepairRatePercentage + "%";
            }
            // The rows already form one page, so the total set on the result is the unpaged order
            // count taken before Skip and Take.
            var pagedResult = viewModels.AsEntityList();
            //两种情况（forms列表和lx列表）
            pagedResult.SetTotalCount(TotalCount);
            return pagedResult;
        }

    }
}
