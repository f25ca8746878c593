/*
 * Builds capacity-based scheduling suggestions for one work item across candidate resource groups.
 * CalculatedResourceGroup buckets the groups by GroupValue. For each bucket, GetResGroupCapacity
 * gathers SAM, daily capacity, existing loading and quota limits into one ResGroupCapacity.
 * GetDeviationDateByResGroupCapacity then walks the days forward or backward and fills each day
 * group by group through CalAPLoadingDetail, which applies sub-resource, peak-cut and quota
 * limits, until the quantity is placed or the days run out. A leftover may be forced onto a
 * boundary day, CreateSuggestViewModel turns the day fragments into a SuggestViewModel, and
 * ChooseResourceGroupByEfficiency ranks such suggestions; pools, temporary loading and peak-cut
 * totals all come from the shared AssignHelper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.AdvancePlan.AssignProjects;
using CYVIVO.APS.AdvancePlan.Simulations.AssignHelpers;
using CYVIVO.APS.AdvancePlan.Simulations.Assign.Data;
using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.APS.Common.AdvancePlans.Enums;
using CYVIVO.APS.Common.Expressions;
using CYVIVO.APS.Common.ResourceGroups;
using CYVIVO.Resources.ProcessTechTypes;

namespace CYVIVO.APS.AdvancePlan.Simulations.Assign
{
    /// <summary>
    /// 分配组的详细信息
    /// </summary>
    public class ResourceGroupWorker
    {
        /// <summary>
        /// Keeps the shared helper and the execution options that every later calculation reads.
        /// AssignDirection starts as FromLeft, while the calculation methods below take their
        /// direction as an argument instead.
        /// </summary>
        public ResourceGroupWorker(AssignHelper assignHelper, ExecutionOptionModel executionOption)
        {
            AssignHelper = assignHelper;
            AssignDirection = AssignDirection.FromLeft;
            ExecutionOption = executionOption;
        }
        /// <summary>
        /// 作业执行方式
        /// </summary>
        public ExecutionOptionModel ExecutionOption { get; set; }
        /// <summary>
        /// 当前执行的环境帮助类
        /// </summary>
        public AssignHelper AssignHelper { get; set; }

        public AssignDirection AssignDirection { get; set; }

        /// <summary>
        /// 根据时间获取产能可供
        /// Key:分配组ID,后边是这个分配组的详细数据
        /// </summary>
        /// <param name="resourceGroups"></param>
        /// <param name="assignData"></param>
        /// <param name="assignItem"></param>
        /// <param name="direction">方向</param>
        public Dictionary<string, SuggestViewModel> CalculatedResourceGroup(List<ResourceGroup> resourceGroups, AssignData assignData, AssignItemData assignItem, AssignDirection direction)
        {
            // Missing inputs give an empty dictionary rather than an exception, so callers can
            // always enumerate the result.
            if (resourceGroups == null || assignData == null || assignItem == null)
                return new Dictionary<string, SuggestViewModel>();
            var resourceGroupDates = new Dictionary<string, SuggestViewModel>();

            // Both calculated window edges are required: CompleteTimeByExecutionOption and the
            // suggestion builders read them with .Value, and the suggestion flags compare fragment
            // dates against them.
            if (!assignItem.CalculatedLeftDateTime.HasValue || !assignItem.CalculatedRightDateTime.HasValue)
            {
                return resourceGroupDates;
            }

            // Groups lacking a GroupValue are bucketed under their Name. This writes back into the
            // caller's ResourceGroup objects, so the fallback value stays on them after the call.
            resourceGroups.ForEach(x =>
            {
                if (x.GroupValue.IsNullOrEmpty()) x.GroupValue = x.Name;
            });

            //获取Value的值
            var resGroupValues = resourceGroups.GroupBy(x => x.GroupValue).ToDictionary(x => x.Key, y => new ResGroupValue()
            {
                ResValue = y.Key,
                ResourceGroups = y.ToDictionary(i => i.Id, u => u)
            });

            // Each bucket holds the groups that share a GroupValue, keyed by Id; ToDictionary
            // throws if one bucket contains two groups with the same Id. Buckets are evaluated
            // independently and each yields exactly one suggestion.
            foreach (var resGroupValueKey in resGroupValues.Keys)
            {
                // Each bucket starts from the item's own calculated window. DateTime is a value
                // type passed by value to GetResGroupCapacity, so the window changes made there do
                // not leak into the next bucket.
                var esttime = assignItem.CalculatedLeftDateTime.Value;
                var lettime = assignItem.CalculatedRightDateTime.Value;

                var resGroupCapacity = GetResGroupCapacity(resGroupValues[resGroupValueKey], esttime, lettime, assignData, assignItem, direction);

                // isMandatoryAssign receives the force-assign outcome, not the resource's
                // mandatory flag: it becomes true only when a leftover quantity was forced onto a
                // boundary day.
                var isMandatoryAssign = false;
                var validateMessage = string.Empty;
                //获取制约产能不足的情况（根据提供的可供算出偏移时间），重要的方法
                var dateFragments = GetDeviationDateByResGroupCapacity(assignData, assignItem, assignItem.ProcessTechOrderId, resGroupCapacity, direction, out isMandatoryAssign, out validateMessage);

                //构建一个行数据
                var suggestValue = CreateSuggestViewModel(dateFragments, resGroupCapacity, assignData, assignItem,
                    isMandatoryAssign, resourceGroups);

                // GroupBy keys are distinct, so every bucket's suggestion is added; the result is
                // keyed by GroupValue, not by group Id.
                if (!(resourceGroupDates.ContainsKey(resGroupValueKey)))
                    resourceGroupDates.Add(resGroupValueKey, suggestValue);
            }
            return resourceGroupDates;
        }

        /// <summary>
        /// 将各种需要的数据放到内存
        /// </summary>
        /// <param name="resGroupValue"></param>
        /// <param name="esttime"></param>
        /// <param name="lettime"></param>
        /// <param name="assignData"></param>
        /// <param name="assignItem"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        private ResGroupCapacity GetResGroupCapacity(ResGroupValue resGroupValue, DateTime esttime, DateTime lettime,
            AssignData assignData, AssignItemData assignItem, AssignDirection direction)
        {
            // These ids are read once, so every group in the bucket is evaluated against the same
            // technology, model, item, customer and quantity.
            double _tecId = assignItem.ProcessTechId;
            double? _modelId = assignData.ModelId;
            double _itemId = assignData.ItemId;
            double _processTechTypeId = assignItem.ProcessTechTypeId;
            decimal _amount = assignItem.Amount;
            double? _customerId = assignData.CustomerId;

            ResGroupCapacity resGroupCapacity = new ResGroupCapacity();

            // Amount is the quantity still to place; GetDeviationDateByResGroupCapacity starts its
            // countdown from this value.
            resGroupCapacity.Amount = _amount;
            foreach (var resourceGroup in resGroupValue.ResourceGroups.Values)
            {
                // Groups without a priority rank at 100. ResPriority is later sorted ascending, so
                // smaller numbers are tried first on each day. A group is registered here even
                // when the SAM check below skips it.
                var _priority = 100;
                if (resourceGroup.Priority.HasValue) _priority = resourceGroup.Priority.Value;
                resGroupCapacity.ResPriority.Add(resourceGroup.Id, _priority);
                //1.先计算每个资源对于SAM值,不含副资源限制
                var SamValue = AssignHelper.Pool.LoadingPool.GetPoSam(resourceGroup.EnterpriseId, resourceGroup.Id, _tecId,_modelId, _itemId);
                // Groups with no positive SAM get no SAM, hours, capacity or loading entries. They
                // remain in ResPriority, but with no capacity entry their daily surplus can never
                // be positive, so they receive no quantity.
                if (SamValue == null || SamValue <= 0)          //如果分配的是副资源，解决用户分配副资源 SAMvalue = null 的 bug
                {
                    continue;
                }

                // From here on, each step runs only for groups with a valid SAM.
                // ProcessTechTypeId, the mandatory flag and FactoryId are overwritten per group,
                // so the last such group decides them for the whole bucket. Total hours are SAM
                // times quantity: a SAM of 0.5 for 200 units gives 100 hours.
                resGroupCapacity.ResSam.Add(resourceGroup.Id, SamValue.Value);
                resGroupCapacity.ResTotalhours.Add(resourceGroup.Id, SamValue.Value * _amount);

                //2.加入分配组的工艺类型ID
                resGroupCapacity.ProcessTechTypeId = resourceGroup.ProcessTechTypeId;

                //3. 完成时间判断
                resGroupCapacity.MandatoryAssign = CompleteTimeByExecutionOption(ref esttime, ref lettime, direction, resourceGroup, assignData, assignItem);

                // esttime and lettime were just adjusted by ref in CompleteTimeByExecutionOption.
                // This group's capacity and loading queries below use that adjusted window, and
                // the adjustment carries over to the next group in the bucket.
                resGroupCapacity.FactoryId = resourceGroup.EnterpriseId;
                //4.加载资源的日产能
                var dataCapacityDetail = GetCapacityDetails(esttime, lettime, _processTechTypeId, resourceGroup);

                // Only non-empty day maps are stored, so a DataCapacityDetails entry means the
                // group has at least one capacity day. The union of these day keys forms the
                // calendar walked during assignment.
                if (dataCapacityDetail.IsNotEmpty())
                    resGroupCapacity.DataCapacityDetails.Add(resourceGroup.Id, dataCapacityDetail);

                //5.计算每条线体的日别负荷
                var dataLoadingDetail = AssignHelper.Pool.LoadingPool.GetDicDataTotalByDictionary(esttime, lettime,
                    _processTechTypeId, resourceGroup.EnterpriseId, resourceGroup.Id,AssignHelper.Property.ApSetting.InLoadingOutMade);

                // Existing loading hours per day for the same window; a day missing here counts as
                // zero load during assignment.
                if (dataLoadingDetail.IsNotEmpty())
                    resGroupCapacity.DataLoadingDetails.Add(resourceGroup.Id, dataLoadingDetail);

                CapacityLimit capacityLimit = null;
                //6. 计算产能配额（SAM产能有么有比一天要求的产能低）
                var capacityQuota = AssignHelper.Pool.CapacityQuotaPool.GetCapacityQuota(resourceGroup.EnterpriseId,
               resourceGroup.Id, _tecId, _customerId, _itemId);

                // A quota is stored only when the pool returns one. Its upper daily hours later
                // cap each day's share, and its lower daily hours decide when a small remainder is
                // merged into an existing day instead.
                if (capacityQuota != null)
                {
                    capacityLimit = new CapacityLimit();
                    capacityLimit.LoadDailyLowerHours = capacityQuota.LoadDailyLowerHours;
                    capacityLimit.LoadDailyUpperHours = capacityQuota.LoadDailyUpperHours;
                    resGroupCapacity.ResCapacityLimits.Add(resourceGroup.Id, capacityLimit);
                }
            }

            return resGroupCapacity;
        }

        /// <summary>
        /// 获得产能日别详细
        /// </summary>
        /// <param name="esttime"></param>
        /// <param name="lettime"></param>
        /// <param name="processTechTypeId"></param>
        /// <param name="resourceGroup"></param>
        /// <returns></returns>
        private Dictionary<DateTime, List<CapacityDetail>> GetCapacityDetails(DateTime esttime,
            DateTime lettime, double processTechTypeId, ResourceGroup resourceGroup)
        {
            // Delegates to the capacity pool and passes the ApSetting flags InCapacityOutMade and
            // InCapacityOT, which shape the returned per-day capacity map.
            return AssignHelper.Pool.CapacityPool.GetDicDataByDictionary(esttime, lettime,
                processTechTypeId, resourceGroup.EnterpriseId, resourceGroup.Id,AssignHelper.Property.ApSetting.InCapacityOutMade,AssignHelper.Property.ApSetting.InCapacityOT);
        }

        /// <summary>
        /// 作业执行方式工作日
        /// </summary>
        /// <param name="esttime"></param>
        /// <param name="lettime"></param>
        /// <param name="direction"></param>
        /// <param name="resourceGroup"></param>
        /// <param name="assignData"></param>
        /// <param name="assignItem"></param>
        public bool CompleteTimeByExecutionOption(ref DateTime esttime, ref DateTime lettime, AssignDirection direction, ResourceGroup resourceGroup, AssignData assignData, AssignItemData assignItem)
        {
            //完成工作日为true则需要偏差,相对的就是要求的工作日项目
            var isMandatoryAssign = false;

            //1. 工作日方式=END最晚+正分配，右边界为最大值
            if (direction == AssignDirection.FromLeft && ExecutionOption.LatestMode == AssignMode.END)
            {
                // The checks run in sequence and later matches overwrite earlier ones. For
                // FromLeft only lettime moves, and the last matching FromLeft branch sets it.
                // Example: AssignEndMode FACTORY_OFFDAY together with LatestMode FACTORY ends with
                // lettime equal to CalculatedRightDateTime minus the offset, and a false flag.
                lettime = AssignHelper.Property.RightDateTime;
            }
            //1. 工作日方式=END最后+正分配，右边界为最大值
            if (direction == AssignDirection.FromLeft && ExecutionOption.AssignEndMode == AssignMode.END)
            {
                // DateTime.MaxValue leaves the right edge open, so capacity and loading are
                // fetched without an upper date limit.
                lettime = DateTime.MaxValue;
            }
            // 2. 工作日方式=交货+正分配，左边界为工单的出货日期(包含工单工作日偏差为偏差工作日)
            if (direction == AssignDirection.FromLeft && ExecutionOption.AssignEndMode == AssignMode.FACTORY_OFFDAY)
            {
                //工单的出货-单据偏差
                lettime = AssignHelper.Property.RightDateTime;

                //完工时间加偏差天数
                if (assignData.OffsetDays.ContainsKey(resourceGroup.EnterpriseId))
                {
                    // Offsets are kept per factory (EnterpriseId). An offset of 2 moves the edge
                    // two days earlier; factories without an entry keep the unshifted edge.
                    lettime = lettime.AddDays(-(double)assignData.OffsetDays[resourceGroup.EnterpriseId]);
                }
                // True marks the timing as a hard requirement. GetDeviationDateByResGroupCapacity
                // then allows a leftover quantity to be forced onto a boundary day.
                isMandatoryAssign = true;
            }

            //2. 工作日方式=交货最晚+正分配，左边界为工单的出货日期(包含工单工作日偏差为偏差工作日)
            if (direction == AssignDirection.FromLeft && ExecutionOption.LatestMode == AssignMode.FACTORY_OFFDAY)
            {
                //排程分派的工单出货-单据偏差
                lettime = assignItem.CalculatedRightDateTime.Value;
                //完工时间加偏差天数
                if (assignData.OffsetDays.ContainsKey(resourceGroup.EnterpriseId))
                {
                    // Same offset rule as above, but applied to the item's own calculated right
                    // edge instead of the global RightDateTime.
                    lettime = lettime.AddDays(-(double)assignData.OffsetDays[resourceGroup.EnterpriseId]);
                }
                isMandatoryAssign = true;
            }

            // 3. 工作日方式=交货+正分配，左边界为工单的出货日期
            if (direction == AssignDirection.FromLeft && ExecutionOption.AssignEndMode == AssignMode.FACTORY)
            {
                //工单的出货-单据偏差
                lettime = AssignHelper.Property.RightDateTime;
                //完工时间加偏差天数
                if (assignData.OffsetDays.ContainsKey(resourceGroup.EnterpriseId))
                {
                    lettime = lettime.AddDays(-(double)assignData.OffsetDays[resourceGroup.EnterpriseId]);
                }
                // The FACTORY modes shift the edge exactly as the FACTORY_OFFDAY modes do but
                // clear the flag, so a shortage is reported rather than forced.
                isMandatoryAssign = false;
            }

            //4. 工作日方式=交货最晚+正分配，左边界为工单的出货日期
            if (direction == AssignDirection.FromLeft && ExecutionOption.LatestMode == AssignMode.FACTORY)
            {
                //排程分派的工单出货-单据偏差
                lettime = assignItem.CalculatedRightDateTime.Value;
                //完工时间加偏差天数
                if (assignData.OffsetDays.ContainsKey(resourceGroup.EnterpriseId))
                {
                    lettime = lettime.AddDays(-(double)assignData.OffsetDays[resourceGroup.EnterpriseId]);
                }
                isMandatoryAssign = false;
            }



            //5. 工作日方式=START倒排分配、工作日方式=START倒排最早分配，左边界为最小值
            if (direction == AssignDirection.FormRight && ExecutionOption.EarliestMode == AssignMode.START)
            {
                // For FormRight only esttime moves. These branches mirror the FromLeft ones but
                // apply no OffsetDays shift.
                esttime = AssignHelper.Property.LeftDateTime;
            }
            //5. 工作日方式=START最早倒排分配、，左边界为最小值
            if (direction == AssignDirection.FormRight && ExecutionOption.AssignStartMode == AssignMode.START)
            {
                // DateTime.MinValue leaves the left edge open.
                esttime = DateTime.MinValue;
            }
            //6. 工作日方式=交货国+倒排分配，左边界为工单的交货日期加偏差
            if (direction == AssignDirection.FormRight && ExecutionOption.AssignStartMode == AssignMode.FACTORY_OFFDAY)
            {
                esttime = AssignHelper.Property.LeftDateTime;
                isMandatoryAssign = true;
            }
            //6. 工作日方式=交货最早+倒排分配，左边界为工单的交货日期加偏差
            if (direction == AssignDirection.FormRight && ExecutionOption.EarliestMode == AssignMode.FACTORY_OFFDAY)
            {
                //排程分派的工单交货
                esttime = assignItem.CalculatedLeftDateTime.Value;
                // Starts from the item's calculated left edge rather than the global LeftDateTime
                // and, like the FACTORY_OFFDAY start mode, marks the timing mandatory.
                isMandatoryAssign = true;
            }


            //7. 工作日方式=最早+倒排分配，左边界为工单的交货日期加偏差
            if (direction == AssignDirection.FormRight && ExecutionOption.EarliestMode == AssignMode.FACTORY)
            {
                //排程分派的工单交货
                esttime = assignItem.CalculatedLeftDateTime.Value;

                isMandatoryAssign = false;
            }
            //7. 工作日方式=交货国+倒排分配，左边界为工单的交货日期加偏差
            if (direction == AssignDirection.FormRight && ExecutionOption.AssignStartMode == AssignMode.FACTORY)
            {
                esttime = AssignHelper.Property.LeftDateTime;

                // This branch is checked last, so when AssignStartMode is FACTORY it overrides any
                // esttime chosen above and clears the flag.
                isMandatoryAssign = false;
            }
            // When no branch matches, both edges keep their incoming values and false is returned.
            return isMandatoryAssign;
        }

        /// <summary>
        /// 构建行数据(批量分配)
        /// </summary>
        /// <param name="capacityDetails"></param>
        /// <param name="dateFragments"></param>
        /// <param name="resourceGroup"></param>
        /// <param name="assignData"></param>
        /// <param name="assignItem"></param>
        /// <param name="totalhours"></param>
        /// <param name="isMandatoryAssign"></param>
        /// <param name="resourceGroups"></param>
        /// <returns></returns>
        public SuggestViewModel CreateSuggestViewModel(Dictionary<DateTime, List<CapacityDetail>> capacityDetails, List<APLoadingDetail> dateFragments, ResourceGroup resourceGroup,
            AssignData assignData, AssignItemData assignItem, decimal totalhours, bool isMandatoryAssign, List<ResourceGroup> resourceGroups)
        {
            var resourceGroupSuggestValue = new SuggestViewModel();

            // The checks run in order and a later failure overwrites the message. This overload
            // measures the shortage in hours, comparing the fragments' summed LoadingValue with
            // totalhours.
            if (capacityDetails.Count == 0) { resourceGroupSuggestValue.ErrorMessage = "日期范围内没有产能或副资源产能不足".L10N(); }

            if (dateFragments.Sum(x => x.LoadingValue) < totalhours) { resourceGroupSuggestValue.ErrorMessage = "日期范围内没有足够产能或副资源产能不足".L10N(); }

            // The date flags are set only for a successful result. A first fragment day before the
            // item's left edge sets IgnoreEarliestMode, and one before the global left edge sets
            // IgnoreAssignStartMode. The last day is checked the same way against the right edges.
            if (resourceGroupSuggestValue.ErrorMessage.IsNullOrEmpty())
            {
                var minDate = dateFragments.Min(x => x.LoadingDate);
                if (minDate < assignItem.CalculatedLeftDateTime.Value) { resourceGroupSuggestValue.IgnoreEarliestMode = true; }
                if (minDate < AssignHelper.Property.LeftDateTime) { resourceGroupSuggestValue.IgnoreAssignStartMode = true; }
                var maxDate = dateFragments.Max(x => x.LoadingDate);
                if (maxDate > assignItem.CalculatedRightDateTime.Value) { resourceGroupSuggestValue.IgnoreLatestMode = true; }
                if (maxDate > AssignHelper.Property.RightDateTime) { resourceGroupSuggestValue.IgnoreAssignEndMode = true; }
                if (isMandatoryAssign) { resourceGroupSuggestValue.MandatoryAssign = true; }
            }

            resourceGroupSuggestValue.LoadingDetails = dateFragments;
            resourceGroupSuggestValue.IsTurnAround = assignData.IsTurnAround;
            resourceGroupSuggestValue.ResourceGroupId = resourceGroup.Id;
            resourceGroupSuggestValue.ResourceGroupName = resourceGroup.Name;

            // When the given group's Id is not positive, the name is replaced by the names of the
            // groups that received fragments, passed through the Concat extension with ";".
            if (resourceGroupSuggestValue.ResourceGroupId <= 0)
            {
                var groups = dateFragments.Select(x => x.ResourceGroupId).Distinct().ToList();
                resourceGroupSuggestValue.ResourceGroupName = resourceGroups.Where(x => groups.Contains(x.Id)).Select(x => x.Name).Concat(";");
            }

            resourceGroupSuggestValue.FactoryId = resourceGroup.EnterpriseId;
            //判断推荐值(是否正的，最早，最后，是否受益人大于0)
            resourceGroupSuggestValue.SetSuggestValue();
            return resourceGroupSuggestValue;
        }

        /// <summary>
        /// 构建行数据(单笔分配)
        /// </summary>
        /// <param name="dateFragments"></param>
        /// <param name="resGroupCapacity"></param>
        /// <param name="assignData"></param>
        /// <param name="assignItem"></param>
        /// <param name="isMandatoryAssign"></param>
        /// <param name="resourceGroups"></param>
        /// <returns></returns>
        public SuggestViewModel CreateSuggestViewModel(List<APLoadingDetail> dateFragments, ResGroupCapacity resGroupCapacity,
            AssignData assignData, AssignItemData assignItem, bool isMandatoryAssign, List<ResourceGroup> resourceGroups)
        {
            var resourceGroupSuggestValue = new SuggestViewModel();

            // There are three failure checks, and the last one that fails sets the message: no
            // group had any capacity day, no fragment was produced, or the planned quantity across
            // fragments is below the item amount. A forced remainder counts as planned.
            if (resGroupCapacity.DataCapacityDetails.Count == 0) { resourceGroupSuggestValue.ErrorMessage = "日期范围内没有产能或副资源产能不足".L10N(); }

            if (dateFragments.Count == 0) { resourceGroupSuggestValue.ErrorMessage = "日期范围内没有足够产能或副资源产能不足".L10N(); }

            if (dateFragments.Sum(x => x.PlanAmount) < assignItem.Amount) { resourceGroupSuggestValue.ErrorMessage = "日期范围内没有足够产能或副资源产能不足".L10N(); }

            // Same window flags as the batch overload, here applied to fragments that may come
            // from several groups.
            if (resourceGroupSuggestValue.ErrorMessage.IsNullOrEmpty())
            {
                var minDate = dateFragments.Min(x => x.LoadingDate);
                if (minDate < assignItem.CalculatedLeftDateTime.Value) { resourceGroupSuggestValue.IgnoreEarliestMode = true; }
                if (minDate < AssignHelper.Property.LeftDateTime) { resourceGroupSuggestValue.IgnoreAssignStartMode = true; }
                var maxDate = dateFragments.Max(x => x.LoadingDate);
                if (maxDate > assignItem.CalculatedRightDateTime.Value) { resourceGroupSuggestValue.IgnoreLatestMode = true; }
                if (maxDate > AssignHelper.Property.RightDateTime) { resourceGroupSuggestValue.IgnoreAssignEndMode = true; }
                if (isMandatoryAssign) { resourceGroupSuggestValue.MandatoryAssign = true; }
            }


            resourceGroupSuggestValue.LoadingDetails = dateFragments;

            // The factory comes from the assignment data, or 0 when unset, rather than from any
            // one group.
            resourceGroupSuggestValue.FactoryId = assignData.AssignFactoryId ?? 0;
            resourceGroupSuggestValue.IsTurnAround = assignData.IsTurnAround;
            // The suggestion may span several groups. The list holds each distinct group that
            // received a fragment, and the Id is that of the first fragment, or 0 when there are
            // no fragments.
            resourceGroupSuggestValue.ResourceGroupList = dateFragments.Select(x => x.ResourceGroupId).Distinct().ToList();
            resourceGroupSuggestValue.ResourceGroupId = dateFragments.Select(x => x.ResourceGroupId).FirstOrDefault();

            // A combined name is built only for multi-group results; for a single group,
            // ResourceGroupName is not assigned here.
            if (resourceGroupSuggestValue.ResourceGroupList.Count > 1)
            {
                resourceGroupSuggestValue.ResourceGroupName = resourceGroups.Where(x => resourceGroupSuggestValue.ResourceGroupList.Contains(x.Id)).Select(x => x.Name).Concat(";");
            }

            resourceGroupSuggestValue.SetSuggestValue();

            return resourceGroupSuggestValue;
        }



        /// <summary>
        /// 根据推荐顺序获取一个行的推荐值(资源组)
        /// </summary>
        /// <param name="resourceGroupDates"></param>
        /// <param name="direction"></param>
        public SuggestViewModel ChooseResourceGroupByEfficiency(Dictionary<string, SuggestViewModel> resourceGroupDates, AssignDirection direction)
        {
            // Suggestions with any error message are dropped. If none remain, FirstOrDefault below
            // yields a default pair whose Value is null, so null is returned.
            if (resourceGroupDates.Count > 0)
            {
                resourceGroupDates = resourceGroupDates.Where(x => x.Value.ErrorMessage.IsNullOrEmpty())
                    .ToDictionary(x => x.Key, y => y.Value);
            }
            SuggestViewModel result = null;
            //倒排取开始时间晚的,正排取结束时间早的
            if (direction == AssignDirection.FormRight)
            {
                // Ranking order: non-mandatory before mandatory and non-turnaround before
                // turnaround, since false sorts before true. Next, for FormRight the latest
                // LeftDateTime comes first, and for FromLeft the earliest RightDateTime. The
                // fewest TotalHours breaks any remaining tie.
                result = resourceGroupDates.OrderBy(x => x.Value.MandatoryAssign).ThenBy(x => x.Value.IsTurnAround).ThenByDescending(x => x.Value.LeftDateTime).ThenBy(x => x.Value.TotalHours).FirstOrDefault().Value;
            }
            if (direction == AssignDirection.FromLeft)
            {
                result = resourceGroupDates.OrderBy(x => x.Value.MandatoryAssign).ThenBy(x => x.Value.IsTurnAround).ThenBy(x => x.Value.RightDateTime).ThenBy(x => x.Value.TotalHours).FirstOrDefault().Value;
            }
            // Any other direction value leaves the result null.
            return result;
        }

        /// <summary>
        /// 获取详细的产能行情(非副资源)
        /// </summary>
        /// <param name="assign"></param>
        /// <param name="assignItem"></param>
        /// <param name="processTechOrderId"></param>
        /// <param name="resGroupCapacity"></param>
        /// <param name="direction"></param>
        /// <param name="validateMessage"></param>
        /// <param name="isForceAssign"></param>
        /// <returns></returns>
        private List<APLoadingDetail> GetDeviationDateByResGroupCapacity(AssignData assign, AssignItemData assignItem,
            double processTechOrderId, ResGroupCapacity resGroupCapacity, AssignDirection direction, out bool isForceAssign, out string validateMessage)
        {
            // Process types missing from the pool default to WITHOUT_MODEL, which selects the
            // strategy-based sub-resource lookup.
            AlgorithmMarking algorithmMarking = AlgorithmMarking.WITHOUT_MODEL;
            if (AssignHelper.Pool.LoadingPool.DicProcessTechType.ContainsKey(assignItem.ProcessTechTypeId))
                algorithmMarking = AssignHelper.Pool.LoadingPool.DicProcessTechType[assignItem.ProcessTechTypeId].AlgorithmMarking;

            // This is the flag CompleteTimeByExecutionOption returned for the last group evaluated
            // in the bucket; it alone decides whether FixDateFragmentsWhenForceAssign may place a
            // leftover.
            var canForeAssign = resGroupCapacity.MandatoryAssign;         //表示时间是严格要求和配套（例如 工作日要求，产品与模治具等。。。）

            isForceAssign = false;
            validateMessage = string.Empty;
            //1.定义一个变量存放数据
            var dateFragments = new List<APLoadingDetail>();

            //2. 组合所有的工作时间到一个集合
            var dateTimes = resGroupCapacity.DataCapacityDetails.SelectMany(x => x.Value.Keys).Distinct().ToList();

            // The calendar is the union of capacity days across all groups. FromLeft walks it
            // oldest first and FormRight newest first, so fragments cluster toward the start or
            // the end of the window.
            if (direction == AssignDirection.FromLeft) dateTimes = dateTimes.OrderBy(x => x).ToList();
            if (direction == AssignDirection.FormRight) dateTimes = dateTimes.OrderByDescending(x => x).ToList();   
            // _amount is the quantity still unplaced; CalAPLoadingDetail decrements it through ref
            // as fragments are added.
            var _amount = resGroupCapacity.Amount;
            decimal availabilityResultQty = 1;

            // Groups are sorted by ascending priority value; OrderBy is stable, so ties keep
            // ResPriority's enumeration order.
            var resQtys = resGroupCapacity.ResPriority.OrderBy(x => x.Value).Select(x => x.Key).ToList();

            foreach (var resGroup in resQtys)
            {
                // With peak cut on, the helper builds month loading totals for each group before
                // any day is evaluated.
                if (AssignHelper.Collection.IsPeakCut()) //消峰只针对成型的
                    AssignHelper.BuildMonthLoadingTotal(resGroupCapacity.ProcessTechTypeId, resGroupCapacity.FactoryId, resGroup);
            }

            // Days form the outer loop and groups the inner one, so each day is filled across
            // groups in priority order before moving on. dayid is passed by ref so the peak-cut
            // step can skip ahead to the next month.
            for (var dayid = 0; dayid < dateTimes.Count; dayid++)
            {
                var dt = dateTimes[dayid];
                for (var groupIndex = 0; groupIndex < resQtys.Count; groupIndex++)
                {
                    var resourceGroupId = resQtys[groupIndex];
                    //副资源ID开始为0D
                    var subResourceId = 0D;
                    // True means the work is finished: either the remaining amount reached zero or
                    // the lower-quota rule merged the remainder into an existing fragment. The
                    // force-assign step is then skipped and isForceAssign stays false.
                    if (CalAPLoadingDetail(resourceGroupId, ref subResourceId, dateFragments, assign, assignItem, algorithmMarking, 
                        resGroupCapacity, dt, out availabilityResultQty, ref dayid, dateTimes, ref _amount, processTechOrderId, direction))
                    {
                        //退出安排
                        return dateFragments;
                    }
                }
            }
            //.判断是否需要强制分配
            dateFragments = FixDateFragmentsWhenForceAssign(dateTimes, canForeAssign, ref isForceAssign, direction, dateFragments, _amount, processTechOrderId,resGroupCapacity.ResSam);
            // Reaching this point means the walk used every day without finishing. The call above
            // forced any remainder onto a boundary day only when the timing was mandatory;
            // otherwise the shortfall remains and the single-row suggestion reports it.
            return dateFragments;
        }

        /// <summary>
        /// 根据资源组获得详细的推荐值
        /// </summary>
        /// <param name="resourceGroupId"></param>
        /// <param name="subResourceId">副资源ID</param>
        /// <param name="dateFragments"></param>
        /// <param name="assign"></param>
        /// <param name="assignItem"></param>
        /// <param name="algorithmMarking"></param>
        /// <param name="resGroupCapacity"></param>
        /// <param name="dt"></param>
        /// <param name="availabilityResultQty"></param>
        /// <param name="dayid"></param>
        /// <param name="dateTimes"></param>
        /// <param name="_amount"></param>
        /// <param name="processTechOrderId"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        private bool CalAPLoadingDetail(double resourceGroupId, ref double subResourceId, List<APLoadingDetail> dateFragments, AssignData assign,
            AssignItemData assignItem, AlgorithmMarking algorithmMarking, ResGroupCapacity resGroupCapacity,
            DateTime dt, out decimal availabilityResultQty, ref int dayid, List<DateTime> dateTimes, ref decimal _amount
            , double processTechOrderId, AssignDirection direction)
        {

            // availabilityResultQty starts at 1 and is changed only by the WITH_MODEL path of
            // GetSubResourceId.
            availabilityResultQty = decimal.One;
            var isOutMade = AssignHelper.Pool.CapacityPool.CapacityGroupSetPool.ResourceGroupIsOutMade(resourceGroupId);
            // A sub-resource is looked up only under the mould-constraint option and only for
            // groups not flagged by ResourceGroupIsOutMade. Otherwise subResourceId stays 0 and no
            // sub-resource cap applies.
            if (ExecutionOption.IsMouldConstraint && !isOutMade)
            {
                subResourceId = GetSubResourceId(assign.ItemId, assignItem.ProcessTechId, resourceGroupId, algorithmMarking, resGroupCapacity, dt, out availabilityResultQty);
            }

            var capacityValue = 0d;
            //当资源不存在这个日期的日产能时它会等于0（就不需要去分配这个日期）
            if (resGroupCapacity.DataCapacityDetails.ContainsKey(resourceGroupId) && resGroupCapacity.DataCapacityDetails[resourceGroupId].ContainsKey(dt))
            {
                // Only NORMAL, PLAN_OUT and ALTERNATIVE details contribute: the negated condition
                // keeps NORMAL or PLAN_OUT, and ALTERNATIVE is added explicitly. A group or day
                // with no entry stays at 0.
                capacityValue = resGroupCapacity.DataCapacityDetails[resourceGroupId][dt].Where(x => !(x.DetailType != PillarItemType.NORMAL && x.DetailType != PillarItemType.PLAN_OUT) || x.DetailType == PillarItemType.ALTERNATIVE).Sum(x => x.AvailabilityResult);
            }
            //当资源不存在这个日期的负载的往往是直接等于0
            var loadingValue = 0d;
            // Existing load for this group and day, or 0 when absent.
            if (resGroupCapacity.DataLoadingDetails.ContainsKey(resourceGroupId) && resGroupCapacity.DataLoadingDetails[resourceGroupId].ContainsKey(dt))
                loadingValue = resGroupCapacity.DataLoadingDetails[resourceGroupId][dt];


            // With peak cut, the capacity may be scaled by the month's ratio, or set to -1 once
            // the month has reached its peak line, which makes the surplus negative.
            if (AssignHelper.Collection.IsPeakCut())
            {
                capacityValue = GetPeakEliminateCapacityValue(capacityValue, dateFragments, dt, ref dayid, dateTimes);
            }

            var tempLoadingDay = GetTempLoadingDetailDay(dt);
            // Free hours are capacity minus existing load minus hours already held in the
            // temporary selection on that exact date, summed over all groups. Example: 8 − 3 − 1 =
            // 4.
            var surplusCapacity = capacityValue - loadingValue - tempLoadingDay;

            // The sub-resource's own free amount caps the group's surplus: its available capacity
            // minus its loading on the date part of the day, minus its temporary loading. With no
            // mould capacity record the available value is -1, so nothing is assigned.
            if (subResourceId != 0)
            {
                double resSurplus = 0;
                double resLoading = 0;

                var resSurplusNormal = GetSubResourceSurplusAvailableCapacity(subResourceId);//副资源余数
                resLoading = AssignHelper.Pool.LoadingPool.GetSubResourceLoading(dt.Date, subResourceId);  //副资源负载
                var resSurplusTemp = GetTempLoadingDetailDay(dt, subResourceId);           //副资源缓存负载
                resSurplus = resSurplusNormal - resLoading - resSurplusTemp;
                if (surplusCapacity > resSurplus)
                {
                    surplusCapacity = resSurplus;
                }
            }

            if (surplusCapacity > 0)
            {
                // SAM falls back to 0 for groups without one. Such groups never reach this branch,
                // because their surplus cannot be positive.
                var sam = resGroupCapacity.ResSam.ContainsKey(resourceGroupId)
                    ? resGroupCapacity.ResSam[resourceGroupId]
                    : 0;

                // The upper daily quota may shrink the surplus (see ComputeSurplusCapacity);
                // _amount * sam is the number of hours still needed.
                surplusCapacity = ComputeSurplusCapacity(resGroupCapacity.ResCapacityLimits.ContainsKey(resourceGroupId) ? resGroupCapacity.ResCapacityLimits[resourceGroupId] : null, surplusCapacity, _amount * sam);

                //计算实际正排的数值 量除以SAM整数
                var _qty = Math.Floor((decimal)surplusCapacity / sam);
                // Only whole units are placed. Four free hours at a SAM of 0.75 give floor(5.33) =
                // 5 units, which are then capped at the remaining amount: 5 units against 3
                // remaining yields 3.
                var _tempQty = _qty;
                if (_qty > _amount && (_amount > 0)) _tempQty = _amount;

                // A zero quantity, meaning the surplus is smaller than one SAM, adds no fragment
                // but still reaches the quota check below.
                if (_tempQty > 0)
                {
                    // Each fragment records one group, one day and the sub-resource used.
                    // LoadingValue is units times SAM, for example 5 × 0.75 = 3.75 hours.
                    var dateFragment = new APLoadingDetail();
                    dateFragment.ProcessTechOrderId = processTechOrderId;
                    var tempValue = _tempQty * sam;
                    dateFragment.PlanAmount = _tempQty;
                    dateFragment.LoadingDate = dt;
                    dateFragment.LoadingValue = tempValue;
                    dateFragment.ResourceGroupId = resourceGroupId;
                    dateFragment.SubResourceId = subResourceId;
                    dateFragments.Add(dateFragment);

                    //既然占用就要减去要分配的值
                    _amount = _amount - _tempQty;
                    //判断分配工单数量为0 的时候跳出循环。。。
                    if (_amount <= 0) return true;
                }

                //2.产能配额下限的处理
                if (resGroupCapacity.ResCapacityLimits.ContainsKey(resourceGroupId))
                {
                    // With a daily lower quota, a remainder whose hours fall below it is merged
                    // into an existing fragment instead of being scheduled on another day, and
                    // true stops the walk. The caller's _amount is not reduced by this merge.
                    var isTempQty = FixDateFragmentsWhenQuotaLower(dateFragments,
                        resGroupCapacity.ResCapacityLimits[resourceGroupId], _amount, direction, sam);

                    if (isTempQty)
                    {
                        return true;
                    }
                }
            }
            // False lets the walk continue with the next group on this day, and then with the next
            // day.
            return false;
        }

        /// <summary>
        /// 得到副资源可供数据
        /// </summary>
        /// <param name="subResourceId"></param>
        /// <returns></returns>
        private double GetSubResourceSurplusAvailableCapacity(double subResourceId)
        {
            var mouldCapacityInfo = AssignHelper.Pool.MoldCapacityPool.GetDicMoldCapacity(subResourceId);
            if (mouldCapacityInfo == null)
            {
                // -1 marks a sub-resource with no mould capacity record. Subtracting loading keeps
                // the value negative, so such a sub-resource never offers free capacity.
                return -1D;
            }

            return (double)mouldCapacityInfo.AvailableCapacity;
        }

        /// <summary>
        /// 得到副资源数据
        /// </summary>
        /// <param name="itemId"></param>
        /// <param name="processTechId"></param>
        /// <param name="resGroupId"></param>
        /// <param name="algorithmMarking"></param>
        /// <param name="resGroupCapacity"></param>
        /// <param name="dt"></param>
        /// <param name="availabilityResultQty"></param>
        /// <returns></returns>
        private double GetSubResourceId(double itemId, double processTechId, double resGroupId, AlgorithmMarking algorithmMarking, ResGroupCapacity resGroupCapacity, DateTime dt, out decimal availabilityResultQty)
        {
            // 0 means no sub-resource; CalAPLoadingDetail skips the sub-resource cap in that case.
            double subResourceId = 0D;
            availabilityResultQty = decimal.One;
            if (algorithmMarking == AlgorithmMarking.WITHOUT_MODEL)
            {
                //带副资源策略我们需要筛选根据模具策略筛选
                CYVIVO.APS.SubResStrategys.SubResStrategy subResStrategy = null;
                // WITHOUT_MODEL uses a strategy matched on item, process tech and group; when none
                // is found, no sub-resource is used.
                subResStrategy = AssignHelper.Pool.MoldCapacityPool.GetSubResStrategy(itemId, processTechId, resGroupId);

                if (subResStrategy != null)
                {
                    var dic = new Dictionary<double, double>();
                    //按副资源使用类型分组
                    var subResourceTypeGroups = subResStrategy.SubResStrategyDtlList.GroupBy(x => x.SubResourceTypeId).ToDictionary(x => x.Key);
                    //每组取优先度值最小的副资源，记录其剩余可供数量
                    foreach (var subResourceTypeGroup in subResourceTypeGroups)
                    {
                        // The lowest Priority value within each sub-resource type wins. First
                        // cannot fail here, because GroupBy never yields an empty group.
                        var subResStrategyDtl = subResourceTypeGroup.Value.OrderBy(p => p.Priority).First();
                        var subResourceMinUsedCapacity = GetSubResourceSurplusAvailableCapacity(subResStrategyDtl.SubResourceId);
                        var subResMouldLoading = AssignHelper.Pool.LoadingPool.GetSubResourceLoading(dt.Date, subResStrategyDtl.SubResourceId);
                        // Free amount is available capacity minus loading on that date; a missing
                        // capacity record starts from -1.
                        var subResourceSurplusCapacity = subResourceMinUsedCapacity - subResMouldLoading;
                        // Add throws if the same sub-resource is the pick of two different types.
                        dic.Add(subResStrategyDtl.SubResourceId, subResourceSurplusCapacity);
                    }
                    // The pick with the smallest free amount is chosen: picks with 5 and 2 free
                    // give the one with 2. An empty strategy detail list yields 0.
                    subResourceId = dic.OrderBy(d => d.Value).Select(d => d.Key).FirstOrDefault();
                }
            }
            else if (algorithmMarking == AlgorithmMarking.WITH_MODEL)
            {
                //WITH_MODEL 按照产品找副资源  系统产品和副资源的比例
                if (AssignHelper.Pool.MoldCapacityPool.DicItemSubResource.ContainsKey(itemId)
                    && AssignHelper.Pool.MoldCapacityPool.DicItemSubResource[itemId].Count > 0)
                {
                    // WITH_MODEL takes the first sub-resource listed for the item and returns its
                    // mapped value through availabilityResultQty.
                    subResourceId =
                        AssignHelper.Pool.MoldCapacityPool.DicItemSubResource[itemId].First().Key;
                    availabilityResultQty =
                        AssignHelper.Pool.MoldCapacityPool.DicItemSubResource[itemId][subResourceId];
                }
            }
            return subResourceId;
        }

        /// <summary>
        /// 消峰功能 计算出正确的值
        /// </summary>
        /// <param name="capacityValue"></param>
        /// <param name="dateFragments"></param>
        /// <param name="dt"></param>
        /// <param name="index"></param>
        /// <param name="dateTimes"></param>
        /// <returns></returns>
        private double GetPeakEliminateCapacityValue(double capacityValue, List<APLoadingDetail> dateFragments, DateTime dt, ref int index, List<DateTime> dateTimes)
        {
            //1.判断是否有消峰信息表中超过消峰值，超过消峰值则可用产能为-1，未超过消峰值按比例计算产能
            var yearAndMonth = (dt.Year) + dt.Month * 0.01;
            // Months are keyed as year plus month/100, so month 3 of year Y becomes Y + 0.03;
            // PeakInfos and MonthLoadingTotals share this key. Any exception inside is rethrown as
            // a ValidationException that carries only the message.
            try
            {
                if (AssignHelper.Collection.PeakInfos.ContainsKey(yearAndMonth))
                {
                    // Month load is the sum of three parts: the temporary selection for that
                    // month, the fragments already placed in that month during this walk, and the
                    // prebuilt month total.
                    var tempLoadingValue = GetTempTotalLoadingValue(dateFragments, dt);

                    if (AssignHelper.Collection.MonthLoadingTotals.ContainsKey(yearAndMonth))
                        tempLoadingValue += AssignHelper.Collection.MonthLoadingTotals[yearAndMonth];
                    //精度的问题
                    tempLoadingValue = Math.Round(tempLoadingValue, 2);

                    var peakLineValue = (double)AssignHelper.Collection.PeakInfos[yearAndMonth].NewLoadingValue;
                    // Both sides are rounded to 2 decimals before the comparison, so tiny
                    // floating-point differences such as 99.999999 against 100 count as reaching
                    // the line.
                    peakLineValue = Math.Round(peakLineValue, 2);

                    if (tempLoadingValue >= peakLineValue)
                    {
                        //计算月份
                        var year = dt.Year;
                        var month = dt.Month;
                        // December rolls into January of the next year: month is set to 0 here,
                        // and the +1 below produces 1.
                        if (month == 12)
                        {
                            year += 1;
                            month = 00;
                        }
                        var nextMonth = new DateTime(year, month + 1, 1);
                        // Finds the first calendar day on or after the first of next month. index
                        // is set one position before it because the caller's loop increments
                        // dayid. When that position is 0 or not found (-1), index is left
                        // unchanged.
                        var startIndex = dateTimes.FindIndex(x => x >= nextMonth);
                        if (startIndex > 0) index = startIndex - 1;
                        // A capacity of -1 makes the surplus negative, so this group gets nothing
                        // on this day.
                        return -1;
                    }
                    else
                    {
                        //控制量
                        if (AssignHelper.Property.AssignDistributionType == DistributionType.STD_LOADING)
                        {
                            // Under STD_LOADING the day's capacity is scaled by the month's ratio,
                            // for example 0.8 × 10 hours = 8 hours. Other distribution types keep
                            // the raw capacity.
                            capacityValue = (double)AssignHelper.Collection.PeakInfos[yearAndMonth].RatioValue * capacityValue;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new CYVIVO.Domain.Validation.ValidationException(e.Message);
            }
            return capacityValue;
        }

        /// <summary>
        /// 当前选中数据里这天的数据总和(仅checkBox选中的)
        /// </summary>
        /// <param name="data">日期</param>
        /// <returns></returns>
        public double GetTempLoadingDetailDay(DateTime data)
        {
            double sum = 0;
            if (AssignHelper.Collection.TempLoadingDetails != null && AssignHelper.Collection.TempLoadingDetails.Count > 0)
            {
                // Dates are compared with ==, so a detail counts only when its LoadingDate equals
                // the value exactly, time part included. Details of every group and sub-resource
                // are summed together.
                var list = AssignHelper.Collection.TempLoadingDetails.Where(x => x.LoadingDate == data).ToList();
                if (list != null && list.Count > 0)
                {
                    var value = list.Sum(x => x.LoadingValue);
                    // A non-positive sum is treated as 0, so negative temporary entries never add
                    // capacity back.
                    if (value > 0)
                    {
                        sum += (double)value;
                    }
                }
            }
            return sum;
        }

        /// <summary>
        /// Same as the single-date overload, but counts only the temporary details recorded against
        /// the given sub-resource.
        /// </summary>
        public double GetTempLoadingDetailDay(DateTime date, double subResourceId)
        {
            double sum = 0;
            if (AssignHelper.Collection.TempLoadingDetails != null && AssignHelper.Collection.TempLoadingDetails.Count > 0)
            {
                var list = AssignHelper.Collection.TempLoadingDetails.Where(x => x.LoadingDate == date && x.SubResourceId == subResourceId).ToList();
                if (list != null && list.Count > 0)
                {
                    var value = list.Sum(x => x.LoadingValue);
                    if (value > 0)
                    {
                        sum += (double)value;
                    }
                }
            }

            return sum;
        }

        /// <summary>
        /// 获取当前选中数据里这月的数据总和
        /// </summary>
        /// <param name="data">月份</param>
        /// <returns></returns>
        public double GetTempLoadingDetail(DateTime data)
        {
            double sum = 0;
            if (AssignHelper.Collection.TempLoadingDetails != null && AssignHelper.Collection.TempLoadingDetails.Count > 0)
            {
                // Matches on month number only, so temporary details in the same month of other
                // years are included too.
                var list = AssignHelper.Collection.TempLoadingDetails.Where(x => x.LoadingDate.Month == data.Month).ToList();
                if (list != null && list.Count > 0)
                {
                    var value = list.Sum(x => x.LoadingValue);
                    if (value > 0)
                    {
                        sum += (double)value;
                    }
                }
            }

            return sum;
        }

        /// <summary>
        /// 总临时量：当前选中数据里该月的数据已安排的 总和+new details对应当月的数据已安排的总和
        /// </summary>
        /// <param name="data">输入月份</param>
        /// <returns></returns>
        public double GetTempTotalLoadingValue(List<APLoadingDetail> details, DateTime data)
        {
            var tempLoadingValue = GetTempLoadingDetail(data);     //历史里月份（这个月份的值）
            double tempLoadingValue2 = 0;             //新数据里相同月份的值

            //另一种情况 可以分配日期详细里已经现有的数据
            if (details.Count > 0)
            {
                var month = data.Month;
                // Fragments from the current walk are also matched by month number only, then
                // added to the temporary month total.
                tempLoadingValue2 = (double)details.Where(x => x.LoadingDate.Month == month).Sum(x => x.LoadingValue);
            }
            return tempLoadingValue + tempLoadingValue2;
        }

        /// <summary>
        /// 强制分配时重新调整分配工单
        /// </summary>
        /// <param name="dateTimes"></param>
        /// <param name="canForceAssign"></param>
        /// <param name="isForceAssign"></param>
        /// <param name="direction"></param>
        /// <param name="dateFragments"></param>
        /// <param name="_qty"></param>
        /// <param name="processTechOrderId"></param>
        /// <param name="sams"></param>
        /// <returns></returns>
        private List<APLoadingDetail> FixDateFragmentsWhenForceAssign(List<DateTime> dateTimes, bool canForceAssign, ref bool isForceAssign
            , AssignDirection direction, List<APLoadingDetail> dateFragments
            , decimal _qty, double processTechOrderId, Dictionary<double, decimal> sams)
        {
            //是否安排，当没有结果的时候，求出
            if (_qty > 0 & canForceAssign)
            {

                //如果有分配成功得值则把剩余数量加到其中一天
                if (dateFragments.Count > 0)
                {
                    // When fragments exist, the remainder is piled onto the boundary fragment in
                    // the walk direction: the latest one for FromLeft, the earliest one for
                    // FormRight.
                    APLoadingDetail resultDetail = null;
                    if (direction == AssignDirection.FormRight)
                    {
                        resultDetail = dateFragments.OrderBy(x => x.LoadingDate).FirstOrDefault();
                    }
                    if (direction == AssignDirection.FromLeft)
                    {
                        resultDetail = dateFragments.OrderByDescending(x => x.LoadingDate).FirstOrDefault();
                    }
                    if (resultDetail != null)
                    {
                        //强制能力不足
                        var resourceGroupId = resultDetail.ResourceGroupId;
                        // The added hours use that fragment's group SAM, so 4 units at a SAM of
                        // 0.5 add 2 hours. Without a SAM entry nothing is added, but the result is
                        // still marked as forced.
                        if (sams.ContainsKey(resourceGroupId))
                        {
                            resultDetail.LoadingValue = resultDetail.LoadingValue + (_qty * sams[resourceGroupId]);
                            resultDetail.PlanAmount = resultDetail.PlanAmount + _qty;
                        }
                        isForceAssign = true;
                        return dateFragments;
                    }
                }
                //没有分配成功过得数值则安排到边界时间
                else if (dateTimes.Count > 0)
                {
                    // With no fragment at all, one is created on the boundary day of the calendar,
                    // date part only. It uses the first SAM entry the dictionary enumerates and
                    // that entry's group.
                    var fragment = new APLoadingDetail();
                    fragment.ProcessTechOrderId = processTechOrderId;
                    if (direction == AssignDirection.FormRight)
                    {
                        fragment.LoadingDate = dateTimes.Min(x => x.Date);
                    }
                    if (direction == AssignDirection.FromLeft)
                    {
                        fragment.LoadingDate = dateTimes.Max(x => x.Date);
                    }
                    // An empty SAM map creates no fragment, yet isForceAssign is still set below.
                    if (sams != null && sams.Count > 0)
                    {
                        var sam = sams.Values.FirstOrDefault();
                        var resourceGroupId = sams.Keys.FirstOrDefault();
                        fragment.LoadingValue = _qty * sam;
                        fragment.PlanAmount = _qty;
                        fragment.ResourceGroupId = resourceGroupId;
                        dateFragments.Add(fragment);
                    }
                }
                isForceAssign = true;
            }
            // When nothing remains or forcing is not allowed, the list is returned unchanged.
            return dateFragments;
        }

        /// <summary>
        /// 产能不足 修正某一天的负荷计算
        /// 剩余工时低于配额下限时，并入最早或最后的一天
        /// </summary>
        /// <param name="dateFragments"></param>
        /// <param name="capacityQuota"></param>
        /// <param name="amount"></param>
        /// <param name="direction"></param>
        /// <param name="sam"></param>
        /// <returns></returns>
        private bool FixDateFragmentsWhenQuotaLower(List<APLoadingDetail> dateFragments, CapacityLimit capacityQuota, decimal amount, AssignDirection direction, decimal sam)
        {
            var flag = false;//代表在当前线体天别需要结束工单

            // Example: 3 units left at a SAM of 0.5 need 1.5 hours. Against a lower quota of 2
            // hours, they are merged into one existing fragment rather than occupying another day.
            var totalhours = sam * amount;//剩余数量所需的总工时

            // Only a positive lower quota triggers this rule; a missing or zero bound leaves the
            // fragments untouched.
            if (capacityQuota != null && capacityQuota.LoadDailyLowerHours.HasValue && capacityQuota.LoadDailyLowerHours.Value > 0)
            {
                //如果低于每天配额下限
                if (totalhours < capacityQuota.LoadDailyLowerHours.Value)
                {
                    APLoadingDetail resultDetail = null;
                    if (direction == AssignDirection.FormRight)
                    {
                        resultDetail = dateFragments.OrderBy(x => x.LoadingDate).FirstOrDefault();
                    }
                    if (direction == AssignDirection.FromLeft)
                    {
                        resultDetail = dateFragments.OrderByDescending(x => x.LoadingDate).FirstOrDefault();
                    }
                    // If no fragment exists yet, there is nothing to merge into, so false is
                    // returned and the walk continues.
                    if (resultDetail != null)
                    {
                        resultDetail.LoadingValue = resultDetail.LoadingValue + totalhours;
                        resultDetail.PlanAmount = resultDetail.PlanAmount + amount;
                        flag = true;
                    }
                }
            }
            return flag;
        }

        /// <summary>
        /// 计算本行可以有的数量
        /// </summary>
        /// <param name="capacityQuota"></param>
        /// <param name="surplusCapacity"></param>
        /// <param name="_totalhours"></param>
        /// <returns></returns>
        private double ComputeSurplusCapacity(CapacityLimit capacityQuota, double surplusCapacity, decimal _totalhours)
        {
            //如果配额能还要高对比产能取最低--每天最大最小值
            if (capacityQuota != null && capacityQuota.LoadDailyUpperHours.HasValue && capacityQuota.LoadDailyUpperHours.Value > 0)
            {
                // The upper quota applies only when it is below the free hours and the hours still
                // needed exceed it. With upper 6, free 10 and needed 20, the result is 6; with
                // needed 4 the result stays 10, and the unit cap in CalAPLoadingDetail then limits
                // the quantity.
                if ((double)capacityQuota.LoadDailyUpperHours.Value < surplusCapacity)
                {
                    if (_totalhours > capacityQuota.LoadDailyUpperHours.Value)
                    {
                        surplusCapacity = (double)capacityQuota.LoadDailyUpperHours.Value;
                    }
                }
            }

            return surplusCapacity;
        }
    }
}
