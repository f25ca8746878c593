/*
 * Builds an in-memory production-load store for plan simulation and keeps it current as single
 * records change. Load fetches scheduled and unscheduled loading records, process data and
 * per-order daily loading rows through controllers. It spreads each record into daily detail rows
 * in DicDetails, which is keyed by process-tech type, factory, resource group, date and
 * loading-data ID. Each added row also adds its value to DicDetailTotals (per day and detail type)
 * and DicSubResourceTotals (per sub-resource and day). Later Add, Remove, Reset and RollBack calls
 * subtract a record's rows, re-create date slots through InitDetailSpace and add the new rows.
 * Load must run first, because it sets LstFas, the lookup dictionaries and the trees that every
 * other member indexes.
 */
using CYVIVO.APS.AdvancePlan.OrderLoadings;
using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.APS.Common.Calendars;
using CYVIVO.APS.Common.Facilitys;
using CYVIVO.APS.Common.Tools;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.Resources.ProcessTechTypes;
using System;
using System.Collections.Generic;
using System.Linq;
using OperateType = CYVIVO.APS.Common.Schedulings.DBOperateType;

namespace CYVIVO.APS.AdvancePlan.Simulations
{
    /// <summary>
    /// 负荷池（负责存储负荷数据和明细数据，数据库存储在 TPs_LoadingDetail，TPs_APLoading）
    /// </summary>
    public class LoadingPool : DataPool
    {
        /// <summary>
        /// 生产订单负荷数据
        /// </summary>
        public Dictionary<double, APLoadingData> DicPlanData { get; set; } = new Dictionary<double, APLoadingData>();

        /// <summary>
        /// 生产订单员工数据
        /// </summary>
        public Dictionary<double, APLoadingData> DicPoData { get; set; } = new Dictionary<double, APLoadingData>();

        /// <summary>
        /// 构造函数，用于创建负荷池对象。
        /// </summary>
        /// <param name="calendarPool">日历池对象，用于管理和提供日历信息。</param>
        /// <param name="isSchedulingCalculation">是否计划工票模式（计划：true，工票：false）</param>
        /// <param name="isStandardUnitCalculation">是否标准工时模式（标准：true，直接人工：false）true计划时才生效</param>
        public LoadingPool(CalendarPool calendarPool, bool isSchedulingCalculation = true, bool isStandardUnitCalculation = false) : base(calendarPool)
        {
            // The scheduling flag decides which controller queries the Get* loaders call. It also
            // decides whether Load moves scheduled records into DicPoData and whether
            // CreateDataDetail spreads a record by calendar hours or by SAM.
            this.IsSchedulingCalculation = isSchedulingCalculation;
            this.IsStandardUnitCalculation = isStandardUnitCalculation;
            // Created here and recreated in Load, so sub-resource totals start empty on each load.
            // DicDetails and the other totals are rebuilt on every Load.
            this.DicSubResourceTotals = new Dictionary<double, Dictionary<DateTime, double>>();
        }

        /// <summary>
        /// 工艺(工序)
        /// </summary>
        public Dictionary<double, ProcessTech> DicProcessTech { get; set; }

        /// <summary>
        /// 工艺段
        /// </summary>
        public Dictionary<double, ProcessTechType> DicProcessTechType { get; set; }

        /// <summary>
        /// 生产订单出勤数据
        /// </summary>
        public PoSamPool PoSamPool { get; set; } = null;

        /// <summary>
        /// 工厂数据
        /// </summary>
        public List<Facility> LstFas { get; set; }

        /// <summary>
        /// 是否计划工票模式（计划：true，工票：false）
        /// </summary>
        private bool IsSchedulingCalculation { get; set; }

        /// <summary>
        /// 是否标准工时模式（标准：true，直接人工：false）
        /// </summary>
        private bool IsStandardUnitCalculation { get; set; }

        /// <summary>
        /// /本机构/生产工艺组/工厂组/ResourceId//DateTime/LoadingDataId/明细，(本机构生产清单按工艺组/工厂组显示使用,反馈工票展示使用)
        /// </summary>
        protected Dictionary<double, Dictionary<double, Dictionary<double, Dictionary<DateTime, Dictionary<double, PillarItemDetail>>>>> DicDetails { get; set; }

        /// <summary>
        /// 子资源日负荷合计
        /// </summary>
        protected Dictionary<double, Dictionary<DateTime, double>> DicSubResourceTotals { get; set; }


        /// <summary>
        /// 加载池的数据
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <param name="fas"></param>
        public override void Load(DateTime from, DateTime to, IEnumerable<Facility> fas)
        {
            // The base load runs before anything here, so the calendar pool that CreateDataDetail
            // and its helpers read through CalPool is prepared for the same date range.
            base.Load(from, to, fas);
            // Runs before any record is fetched. The fetch helpers call GenerateID on every
            // record, and that ID becomes the key in DicPlanData, DicPoData and the innermost
            // detail dictionaries.
            APLoadingData.ResetID();
            // Kept so that later single-record calls (AddLoadingData, RollBackDetail,
            // ResetDetailData) can find a facility without the argument passed to Load.
            LstFas = fas.ToList();

            //工艺
            var processTechs = AppRuntime.Service.Resolve<ProcessTechBaseController>().GetProcessTechList();
            // ToDictionary throws if two process techs share an Id. GetPoSam falls back to this
            // map when the SAM pool has no value.
            DicProcessTech = processTechs.ToDictionary(x => x.Id);
            //工序
            var processTechTypes = AppRuntime.Service.Resolve<ProcessTechTypeController>().GetProcessTechType();
            DicProcessTechType = processTechTypes.ToDictionary(x => x.Id);

            #region  【出勤计算】
            // Distinct factory IDs drive the SAM pool, the unscheduled-record query and the
            // order-loading query. Scheduled records are queried by facility IDs (resIds) instead.
            var factoryIDs = fas.Select(x => x.FactoryID).Distinct().ToList();
            // A fresh pool on each Load, so GetPoSam only sees SAM values for the factories of the
            // current facility set.
            PoSamPool = new PoSamPool();
            PoSamPool.Load(factoryIDs);
            #endregion

            var resIds = fas.Select(x => x.ID).ToList();
            // Keyed by facility ID, so the plan loop can map a record's ResID to its facility. Two
            // facilities with the same ID make ToDictionary throw.
            var dicFas = fas.ToDictionary(x => x.ID);


            //生产订单负荷数据 
            var planData = GetArrangeLoading(resIds, from, to);

            // Keyed by the generated ID. A duplicate ID in the fetched list makes ToDictionary
            // throw.
            DicPlanData = planData.ToDictionary(x => x.ID);

            //生产订单员工数据
            var poDatas = GetUnArrangeLoading(factoryIDs, from, to);
            // Unscheduled records get their own generated IDs. These must not collide with
            // scheduled IDs, because the merge below adds both into one dictionary.
            DicPoData = poDatas.ToDictionary(x => x.ID);

            // In work-ticket mode every scheduled record moves into DicPoData and DicPlanData is
            // emptied. The plan loop below then does nothing, and all records take the po path
            // that uses SAM and order-loading rows. Add throws if an ID already exists in
            // DicPoData.
            if (IsSchedulingCalculation == false)
            {
                DicPlanData.Values.ForEach(x => DicPoData.Add(x.ID, x));
                DicPlanData.Clear();
            }


       

            // Order-loading rows are the stored per-day loads of each process-tech order. They are
            // fetched by factory and grouped by ProcessTechOrderId so each record can find its own
            // rows.
            var orderLoadings = GetOrderLoadingList(factoryIDs, from, to);
            // The grouped map is consumed as records are handled. The plan loop removes each group
            // it meets, so the po loop can only use rows of orders that no scheduled record
            // claimed.
            var dicOrderLoadings = orderLoadings.GroupBy(x => x.ProcessTechOrderId).ToDictionary(x => x.Key, p => p.ToList());

            #region 【明细与负荷合计初始化】
            // Both trees and the sub-resource totals are recreated on each Load. References to the
            // old dictionaries held elsewhere stop seeing updates.
            DicDetails = new Dictionary<double, Dictionary<double, Dictionary<double, Dictionary<DateTime, Dictionary<double, PillarItemDetail>>>>>();
            // Mirrors DicDetails down to the date level. The last level holds one summed Value per
            // PillarItemType instead of individual rows.
            DicDetailTotals = new Dictionary<double, Dictionary<double, Dictionary<double, Dictionary<DateTime, Dictionary<PillarItemType, double>>>>>();
            DicSubResourceTotals = new Dictionary<double, Dictionary<DateTime, double>>();
            #endregion

            #region 【生产订单负荷数据】
            // Scheduled records are placed first. Their order-loading groups are removed here, so
            // the po loop cannot also place those rows.
            foreach (var loadingData in DicPlanData.Values)
            {
                // Records without start, end or resource, or whose resource is not among the
                // loaded facilities, stay in DicPlanData but get no detail rows and no totals.
                if (!loadingData.Start.HasValue || !loadingData.End.HasValue || !loadingData.ResID.HasValue || !dicFas.ContainsKey(loadingData.ResID.Value))
                    continue;

                var subResIds = new List<double>();
                if (loadingData.IsBottleneck && dicOrderLoadings.ContainsKey(loadingData.ProcessTechOrderId))
                    subResIds = dicOrderLoadings[loadingData.ProcessTechOrderId].Select(x => x.ResourceGroupId).Distinct().ToList();
                if (loadingData.IsBottleneck == false)
                    subResIds.Add(loadingData.ResourceGroupId.GetValueOrDefault());

                // The plan task's sub-resource IDs are passed to InitDetailSpace, so each gets a
                // zero slot in DicSubResourceTotals for every day between Start and End.
                var planSubResIds = loadingData.PlanTaskSubResList.Select(p => p.SubResourceId).ToList();

                //初始化空间
                InitDetailSpace(loadingData.ProcessTechTypeId, loadingData.FacotryId, loadingData.ResourceGroupId.GetValueOrDefault(), planSubResIds, loadingData.Start.Value, loadingData.End.Value);

                // Dropping the group here means a po record with the same ProcessTechOrderId will
                // not find stored rows. It is then spread over its suggested dates instead.
                if (dicOrderLoadings.ContainsKey(loadingData.ProcessTechOrderId))
                    dicOrderLoadings.Remove(loadingData.ProcessTechOrderId);

                //负荷详情创建
                var details = CreateDataDetail(dicFas[loadingData.ResID.Value], loadingData, loadingData.Start.Value, loadingData.End.Value);
                // The computed rows are kept on the record. RollBackDetail restores them later,
                // and AddLoadingData uses their first and last dates as the removal window.
                loadingData.InitLoadingDetail = details;
                foreach (var item in details)
                {
                    // The indexers expect InitDetailSpace to have created the group and date slot,
                    // and a missing key throws KeyNotFoundException. Add throws if this
                    // LoadingDataID already has a row for that date.
                    DicDetails[loadingData.ProcessTechTypeId][loadingData.FacotryId][item.ResourceGroupID][item.Date].Add(item.LoadingDataID, item);
                    // The += needs the detail-type key to exist. InitDetailSpace seeds all five
                    // types at zero when it creates a date, so any of them can be summed.
                    DicDetailTotals[loadingData.ProcessTechTypeId][loadingData.FacotryId][item.ResourceGroupID][item.Date][item.DetailType] += item.Value;
                    // Sub-resource IDs of zero or less are ignored by UpdateSubResourceTotals, so
                    // rows without a sub-resource only count toward the group totals.
                    UpdateSubResourceTotals(item.SubResourceId, item.Date, item.Value);  //资源负荷合计
                }
            }
            #endregion

            #region 【生产订单员工数据】
            foreach (var poData in DicPoData.Values)
            {
                // Unscheduled records are placed by suggested dates. A record missing either date
                // is kept in DicPoData with no detail rows.
                if (!poData.ProcessSuggestStart.HasValue || !poData.ProcessSuggestEnd.HasValue) continue;

                //工厂/资源/负荷数据初始化
                var subResIds = new List<double>();
                // A bottleneck record with stored rows gets slots in every distinct resource group
                // those rows name. For example, rows on groups 7 and 9 give two group branches.
                if (poData.IsBottleneck && dicOrderLoadings.ContainsKey(poData.ProcessTechOrderId))
                    subResIds = dicOrderLoadings[poData.ProcessTechOrderId].Select(x => x.ResourceGroupId).Distinct().ToList();
                // Non-bottleneck records, and bottleneck records with no stored rows, use their
                // own group. A null group becomes 0.
                if (poData.IsBottleneck == false || subResIds.Count == 0)
                    subResIds.Add(poData.ResourceGroupId.GetValueOrDefault());
                // Only the first stored row's sub-resource is used for slot creation. With no rows
                // the ID is 0, and InitDetailSpace still creates a zero-keyed sub-resource slot.
                var subResourceId = 0.0;
                if (dicOrderLoadings.ContainsKey(poData.ProcessTechOrderId))
                {
                    subResourceId = dicOrderLoadings[poData.ProcessTechOrderId].First().SubResourceId;
                }
                // Slots cover every day from suggested start to suggested end, inclusive, in each
                // chosen group.
                subResIds.ForEach(x => { InitDetailSpace(poData.ProcessTechTypeId, poData.FacotryId, x, new List<double>() { subResourceId }, poData.ProcessSuggestStart.Value, poData.ProcessSuggestEnd.Value); });

                // The facility is the first one with the same factory and process-tech type. If
                // none matches, the record gets no rows, and its slots created above stay empty.
                var fa = fas.FirstOrDefault(x => x.FactoryID == poData.FacotryId && x.ProcessTechTypeId == poData.ProcessTechTypeId);

                if (fa != null)
                {
                    List<PillarItemDetail> details = null;
                    // Without stored rows the load is spread over the suggested dates by calendar
                    // hours. With stored rows each stored row becomes one detail row, keeping its
                    // own date and group.
                    if (dicOrderLoadings.ContainsKey(poData.ProcessTechOrderId) == false)
                        details = CreateDataDetail(fa, poData, poData.ProcessSuggestStart.Value, poData.ProcessSuggestEnd.Value);
                    else
                        details = CreateDataDetail(fa, poData, dicOrderLoadings[poData.ProcessTechOrderId]);

                    // The rows are kept on the record, as in the plan loop, for later rollback and
                    // window calculation.
                    poData.InitLoadingDetail = details;
                    foreach (var item in details)
                    {
                        // Stored rows can fall on dates outside the suggested range. So unlike the
                        // plan loop, date slots are created here when missing. The group branch
                        // must already exist.
                        if (!DicDetails[poData.ProcessTechTypeId][poData.FacotryId][item.ResourceGroupID].ContainsKey(item.Date))
                            DicDetails[poData.ProcessTechTypeId][poData.FacotryId][item.ResourceGroupID][item.Date] = new Dictionary<double, PillarItemDetail>();

                        // Add throws if two stored rows of the same order share a date and group,
                        // because both carry the same LoadingDataID.
                        DicDetails[poData.ProcessTechTypeId][poData.FacotryId][item.ResourceGroupID][item.Date].Add(item.LoadingDataID, item);
                        //负荷合计
                        if (!DicDetailTotals[poData.ProcessTechTypeId][poData.FacotryId][item.ResourceGroupID].ContainsKey(item.Date))
                            DicDetailTotals[poData.ProcessTechTypeId][poData.FacotryId][item.ResourceGroupID][item.Date] = new Dictionary<PillarItemType, double>();

                        // A date slot created on the fly just above is empty rather than seeded
                        // with the five types, so the type key is set to zero before summing.
                        if (!DicDetailTotals[poData.ProcessTechTypeId][poData.FacotryId][item.ResourceGroupID][item.Date].ContainsKey(item.DetailType))
                            DicDetailTotals[poData.ProcessTechTypeId][poData.FacotryId][item.ResourceGroupID][item.Date][item.DetailType] = 0;

                        // Totals add the raw row value of every detail type. OutMade is only
                        // filtered out later by the readers that take an inLoadingOutMade flag.
                        DicDetailTotals[poData.ProcessTechTypeId][poData.FacotryId][item.ResourceGroupID][item.Date][item.DetailType] += item.Value;

                        UpdateSubResourceTotals(item.SubResourceId, item.Date, item.Value);  //资源负荷合计
                    }
                }

            }
            #endregion

            // Relations are built once all records of both dictionaries are loaded, so links can
            // join scheduled and unscheduled records.
            UpdateApLoadingRelation();
        }

        /// <summary>
        /// Refreshes the listed production orders in DicPoData. New records are fetched first, old
        /// ones with a matching ProductOrderId are removed along with their detail rows, and the
        /// new ones are added. It relies on LstFas and the trees set by Load. DicPlanData is not
        /// touched.
        /// </summary>
        public void PartialLoad(List<double> poIds)
        {
            var unArrangeData = GetUnArrangeLoading(poIds);
            // ToList takes a snapshot first. RemoveLoadingData deletes from DicPoData, and
            // enumerating its Values while it changes would throw.
            var removePoData = DicPoData.Values.Where(p => poIds.Contains(p.ProductOrderId)).ToList();
            foreach (var po in removePoData)
            {
                RemoveLoadingData(po, true);
            }
            foreach (var po in unArrangeData)
            {
                // Each new record goes through AddLoadingData, which re-creates slots and rows.
                // The fetched records get new generated IDs, so the new entries do not reuse the
                // old keys.
                AddLoadingData(po, true, true);
            }
        }

        /// <summary>
        /// 获取明细数据
        /// </summary>
        /// <param name="cycle"></param>
        /// <param name="processTechTypeId">必须</param>
        /// <param name="factoryId">必须</param>
        /// <param name="resGroupId">生产工艺组id为空时，获取工艺段下的所有生产工艺组数据</param>
        /// <returns></returns>
        public override List<PillarItemDetail> GetData(DateCycle cycle, double processTechTypeId, double factoryId, double? resGroupId)
        {
            // Steps one day at a time from cycle.From to cycle.To, inclusive, and collects the
            // rows of each day that has a slot. Keys are midnight dates, so a cycle.From carrying
            // a time of day never matches any key.
            var result = new List<PillarItemDetail>();

            Dictionary<double, Dictionary<double, Dictionary<DateTime, Dictionary<double, PillarItemDetail>>>> dicProcessTypes;
            Dictionary<double, Dictionary<DateTime, Dictionary<double, PillarItemDetail>>> dicFas;
            Dictionary<DateTime, Dictionary<double, PillarItemDetail>> dicItemDetail;

            // A missing process-tech type or factory gives an empty list rather than an exception.
            if (DicDetails.TryGetValue(processTechTypeId, out dicProcessTypes) && dicProcessTypes.TryGetValue(factoryId, out dicFas))
            {
                if (resGroupId.HasValue)
                {
                    if (dicFas.TryGetValue(resGroupId.Value, out dicItemDetail))
                    {
                        var dt = cycle.From;
                        while (dt <= cycle.To)
                        {
                            if (dicItemDetail.ContainsKey(dt))
                            {
                                result.AddRange(dicItemDetail[dt].Values);
                            }
                            dt = dt.AddDays(1);
                        }
                        return result;
                    }
                }
                else
                {
                    // With no group given, every group of the factory is scanned over the same
                    // range, and the rows are appended group by group.
                    var dt = cycle.From;
                    var keys = dicFas.Keys;
                    foreach (var key in keys)
                    {
                        dt = cycle.From;
                        while (dt <= cycle.To)
                        {
                            if (dicFas[key].ContainsKey(dt))
                            {
                                result.AddRange(dicFas[key][dt].Values);
                            }
                            dt = dt.AddDays(1);
                        }
                    }
                    return result;
                }
            }
            else
                return new List<PillarItemDetail>();

            // Reached only when a group ID is given but that group has no branch.
            return new List<PillarItemDetail>();
        }

        /// <summary>
        /// 获取明细数据
        /// </summary>
        /// <param name="from">明细从</param>
        /// <param name="to">明细到</param>
        /// <param name="processTechTypeId">工艺段id</param>
        /// <param name="factoryId">工厂id</param>
        /// <param name="groupId">生产工艺组id</param>
        /// <returns></returns>
        public List<LoadingDetail> GetData(DateTime from, DateTime to, double processTechTypeId, double factoryId, double? groupId)
        {
            // A null group ID looks up group 0, which is where InitDetailSpace puts records whose
            // ResourceGroupId is null.
            var result = new List<PillarItemDetail>();

            Dictionary<double, Dictionary<double, Dictionary<DateTime, Dictionary<double, PillarItemDetail>>>> dicProcessTypes;
            Dictionary<double, Dictionary<DateTime, Dictionary<double, PillarItemDetail>>> dicFas;
            Dictionary<DateTime, Dictionary<double, PillarItemDetail>> dicItemDetail;
            if (DicDetails.TryGetValue(processTechTypeId, out dicProcessTypes))
                if (dicProcessTypes.TryGetValue(factoryId, out dicFas))
                    if (dicFas.TryGetValue(groupId.GetValueOrDefault(), out dicItemDetail))
                    {
                        var dt = from;
                        while (dt <= to)
                        {
                            if (DicDetails[processTechTypeId][factoryId][groupId.GetValueOrDefault()].ContainsKey(dt))
                                result.AddRange(DicDetails[processTechTypeId][factoryId][groupId.GetValueOrDefault()][dt].Values);
                            dt = dt.AddDays(1);
                        }

                        // Cast throws InvalidCastException if any stored row is not a
                        // LoadingDetail. Every row built by the CreateDataDetail overloads that
                        // create new rows is a LoadingDetail.
                        var loadingDetails = result.Cast<LoadingDetail>().ToList();
                        return loadingDetails;
                    }

            return new List<LoadingDetail>();
        }

        /// <summary>获取负荷数据明细</summary>
        public List<PillarItemDetail> GetData(APLoadingData loadingData)
        {
            // Scans every date of the record's own resource group for its ID. Rows that a
            // bottleneck record placed under other groups are not returned.
            var result = new List<PillarItemDetail>();

            Dictionary<double, Dictionary<double, Dictionary<DateTime, Dictionary<double, PillarItemDetail>>>> dicProcessTypes;
            Dictionary<double, Dictionary<DateTime, Dictionary<double, PillarItemDetail>>> dicFas;
            Dictionary<DateTime, Dictionary<double, PillarItemDetail>> dicItemDetail;
            if (DicDetails.TryGetValue(loadingData.ProcessTechTypeId, out dicProcessTypes))
                if (dicProcessTypes.TryGetValue(loadingData.FacotryId, out dicFas))
                    if (dicFas.TryGetValue(loadingData.ResourceGroupId.GetValueOrDefault(), out dicItemDetail))
                    {
                        foreach (var itemDetailDatetime in dicItemDetail.Keys)
                        {
                            if (dicItemDetail[itemDetailDatetime].ContainsKey(loadingData.ID))
                                result.Add(dicItemDetail[itemDetailDatetime][loadingData.ID]);
                        }
                        return result;
                    }

            return new List<PillarItemDetail>();
        }

        /// <summary>获取负荷数据明细合计</summary>
        public Dictionary<DateTime, double> GetDicDataTotalByDictionary(DateTime from, DateTime to, double processTechTypeId, double factoryId, double? groupId, bool inLoadingOutMade = false)
        {
            // The open-ended sentinels are replaced by one year after and one year before now.
            // Without this, stepping a day past DateTime.MaxValue would throw, and starting at
            // MinValue would loop over thousands of years.
            if (to == DateTime.MaxValue)
            {
                to = DateTime.Now.AddYears(1);
            }
            if (from == DateTime.MinValue)
            {
                from = DateTime.Now.AddYears(-1);
            }
            var dicResult = new Dictionary<DateTime, double>();
            if (DicDetailTotals.ContainsKey(processTechTypeId) && DicDetailTotals[processTechTypeId].ContainsKey(factoryId)
                && DicDetailTotals[processTechTypeId][factoryId].ContainsKey(groupId.GetValueOrDefault()))
            {
                // The range is truncated to midnight at the start and compared inclusively at the
                // end. A 'to' of 5th 10:00 still includes the 5th.
                for (var dt = from.Date; dt <= to; dt = dt.AddDays(1))
                {
                    var dayTotal = 0.0;
                    if (DicDetailTotals[processTechTypeId][factoryId][groupId.GetValueOrDefault()].ContainsKey(dt))
                    {
                        var list = DicDetailTotals[processTechTypeId][factoryId][groupId.GetValueOrDefault()][dt].ToList();
                        foreach (var item in list)
                        {
                            // OutMade totals are left out unless inLoadingOutMade is set. For
                            // example, a day with Plan 5 and OutMade 3 gives 5, or 8 with the
                            // flag.
                            if (!inLoadingOutMade && item.Key == PillarItemType.OutMade)
                                continue;
                            else
                            {
                                dayTotal += item.Value;
                            }
                        }
                        // Only dates that have a totals slot appear in the result. A day with no
                        // slot is absent rather than zero.
                        dicResult.Add(dt, dayTotal);
                    }
                }
            }
            return dicResult;
        }

        /// <summary>
        /// 获取负荷数据明细合计
        /// </summary>
        /// <param name="from">明细从</param>
        /// <param name="to">明细到</param>
        /// <param name="processTechTypeId">工艺段id</param>
        /// <param name="factoryId">工厂id</param>
        /// <param name="groupId">生产工艺组id</param>
        /// <returns></returns>
        public double GetMonthLoadingTotal(DateTime from, DateTime to, double processTechTypeId, double factoryId, double? groupId)
        {
            if (to == DateTime.MaxValue)
            {
                to = DateTime.Now.AddYears(1);
            }
            if (from == DateTime.MinValue)
            {
                from = DateTime.Now.AddYears(-1);
            }
            var total = 0.0;
            if (DicDetails.ContainsKey(processTechTypeId) && DicDetails[processTechTypeId].ContainsKey(factoryId)
                && DicDetails[processTechTypeId][factoryId].ContainsKey(groupId.GetValueOrDefault()))
            {
                // from is truncated to a date so it matches the midnight keys.
                for (var dt = from.Date; dt <= to; dt = dt.AddDays(1))
                {
                    if (DicDetails[processTechTypeId][factoryId][groupId.GetValueOrDefault()].ContainsKey(dt))
                    {
                        // Sums every row of every detail type, OutMade included, unlike the
                        // filtered readers. The range handling matches
                        // GetDicDataTotalByDictionary.
                        total += DicDetails[processTechTypeId][factoryId][groupId.GetValueOrDefault()][dt].Sum(x => x.Value.Value);
                    }
                }
            }
            return total;
        }

        /// <summary>获取负荷数据明细</summary>
        public Dictionary<DateTime, List<PillarItemDetail>> GetDicDataByDictionary(DateTime from, DateTime to, double processTechTypeId, double factoryId, double? groupId, bool inLoadingOutMade = false)
        {
            if (to == DateTime.MaxValue)
            {
                to = DateTime.Now.AddYears(1);
            }
            if (from == DateTime.MinValue)
            {
                from = DateTime.Now.AddYears(-1);
            }
            var dicResult = new Dictionary<DateTime, List<PillarItemDetail>>();
            if (DicDetails.ContainsKey(processTechTypeId) && DicDetails[processTechTypeId].ContainsKey(factoryId)
                && DicDetails[processTechTypeId][factoryId].ContainsKey(groupId.GetValueOrDefault()))
            {
                for (var dt = from.Date; dt <= to; dt = dt.AddDays(1))
                {
                    if (DicDetails[processTechTypeId][factoryId][groupId.GetValueOrDefault()].ContainsKey(dt))
                    {
                        // Works like the totals reader but returns the rows. OutMade rows are
                        // filtered by the same flag, and a day whose rows are all filtered still
                        // appears with an empty list.
                        var list = DicDetails[processTechTypeId][factoryId][groupId.GetValueOrDefault()][dt].ToList();
                        var tempList = new List<PillarItemDetail>();
                        foreach (var item in list)
                        {
                            if (!inLoadingOutMade && item.Value.DetailType == PillarItemType.OutMade)
                                continue;
                            else
                            {
                                tempList.Add(item.Value);
                            }
                        }
                        dicResult.Add(dt, tempList);
                    }
                }
            }
            return dicResult;
        }

        /// <summary>
        /// 回滚负荷详情数据
        /// </summary>
        public virtual void RollBackDetail(APLoadingData loadingData, double? oldFoId)
        {
            // Only records in DicPoData can be rolled back. The facility is matched by factory and
            // process-tech type, and both suggested dates are required even for the import branch.
            if (!DicPoData.ContainsKey(loadingData.ID))
                throw new Domain.Validation.ValidationException("{0}找不到正在加载的数据!".L10nFormat("ID"));

            var fa = LstFas.FirstOrDefault(x => x.FactoryID == loadingData.FacotryId && x.ProcessTechTypeId == loadingData.ProcessTechTypeId);

            if (fa == null) throw new Domain.Validation.ValidationException("Facility non't found!");
            if (!loadingData.ProcessSuggestStart.HasValue || !loadingData.ProcessSuggestEnd.HasValue)
                throw new Domain.Validation.ValidationException("Start or end not specified!");

            // Imported records are removed outright, together with their detail rows, instead of
            // being restored.
            if (loadingData.IsImport)
            {
                RemoveLoadingData(loadingData, true);
            }
            else
            {
                //移除数据
                if (oldFoId.HasValue && oldFoId.Value != loadingData.FacotryId)
                    RemoveDetailData(loadingData.ID, loadingData.ProcessTechTypeId, oldFoId.Value);
                else
                    RemoveDetailData(loadingData.ID, loadingData.ProcessTechTypeId, loadingData.FacotryId);

                // The record's plan-task sub-resources are passed on, so each one gets zero daily
                // slots over the suggested range before the rows are re-added.
                var planSubResIds = loadingData.PlanTaskSubResList.Select(p => p.SubResourceId).ToList();

                //初始化空间
                InitDetailSpace(loadingData.ProcessTechTypeId, loadingData.FacotryId, loadingData.ResourceGroupId.GetValueOrDefault(), planSubResIds, loadingData.ProcessSuggestStart.Value, loadingData.ProcessSuggestEnd.Value);


                //重新增加
                List<PillarItemDetail> detail = null;
                // Rows kept from Load are reused, so the record goes back to the load first
                // computed for it. A record without them is re-spread over its suggested dates.
                if (loadingData.InitLoadingDetail == null || loadingData.InitLoadingDetail.Count == 0)
                    detail = CreateDataDetail(fa, loadingData, loadingData.ProcessSuggestStart.Value, loadingData.ProcessSuggestEnd.Value);
                else
                    detail = loadingData.InitLoadingDetail;
                foreach (var item in detail)
                {
                    // Add would throw on a leftover row. The removal above clears this ID from the
                    // same branch when the factory did not change.
                    DicDetails[loadingData.ProcessTechTypeId][loadingData.FacotryId][item.ResourceGroupID][item.Date].Add(item.LoadingDataID, item);
                    DicDetailTotals[loadingData.ProcessTechTypeId][loadingData.FacotryId][item.ResourceGroupID][item.Date][item.DetailType] += item.Value;
                    UpdateSubResourceTotals(item.SubResourceId, item.Date, item.Value);  //资源负荷合计
                }

                if (detail.Any())
                {
                    // Stored rows are dropped, so a later CreateDataDetail(fa, data) call falls
                    // back to InitLoadingDetail. The restored rows become the record's only
                    // source.
                    if (loadingData.LoadingDetails != null)
                    {
                        loadingData.LoadingDetails.Clear();
                        loadingData.LoadingDetails = null;
                    }
                    // The record takes its factory and group from the first row and its suggested
                    // range from the row dates. For example, rows on the 3rd, 4th and 5th give
                    // start 3rd 00:00 and end 5th 00:00.
                    loadingData.FacotryId = detail.First().FactoryID;
                    loadingData.ResourceGroupId = detail.First().ResourceGroupID;
                    loadingData.ProcessSuggestStart = detail.Min(x => x.Date);
                    loadingData.ProcessSuggestEnd = detail.Max(x => x.Date);
                    loadingData.MarkSaved();
                }
            }
        }

        /// <summary>
        /// 获取anloadingDetail明细
        /// </summary>
        /// <param name="ptorderid">工艺单id</param>
        /// <param name="initDetail">初始化明细数据</param>
        /// <returns>APLoadingDetail</returns>
        public List<APLoadingDetail> GetAPLoadingDetails(double ptorderid, List<PillarItemDetail> initDetail)
        {
            // Builds one stored-row object per detail row for the given process-tech order. Each
            // value is converted from double to decimal, and that conversion throws
            // OverflowException for NaN or infinity.
            List<APLoadingDetail> details = new List<APLoadingDetail>();
            foreach (var item in initDetail)
            {
                APLoadingDetail detail = new APLoadingDetail();
                detail.LoadingDate = item.Date;
                detail.LoadingValue = (decimal)item.Value;
                detail.ProcessTechOrderId = ptorderid;
                detail.ResourceGroupId = item.ResourceGroupID;
                detail.SubResourceId = item.SubResourceId;
                details.Add(detail);
            }
            return details;
        }

        /// <summary>
        /// 更改负荷详情使用
        /// </summary>
        /// <param name="loadingData"></param>
        /// <param name="oldFoId"></param>
        public virtual void ResetDetailData(APLoadingData loadingData, double? oldFoId)
        {
            // Rebuilds one record's rows after its stored rows change. The checks are the same as
            // in RollBackDetail: the record must be in DicPoData, a facility must match by factory
            // and type, and both suggested dates must be set.
            if (!DicPoData.ContainsKey(loadingData.ID))
                throw new Domain.Validation.ValidationException("{0}找不到正在加载的数据!".L10nFormat("ID"));

            var fa = LstFas.FirstOrDefault(x => x.FactoryID == loadingData.FacotryId && x.ProcessTechTypeId == loadingData.ProcessTechTypeId);

            if (fa == null) throw new Domain.Validation.ValidationException("Facility non't found!");
            if (!loadingData.ProcessSuggestStart.HasValue || !loadingData.ProcessSuggestEnd.HasValue)
                throw new Domain.Validation.ValidationException("Start or end not specified!");

            //移除数据
            if (oldFoId.HasValue && oldFoId.Value != loadingData.FacotryId)
                RemoveDetailData(loadingData.ID, loadingData.ProcessTechTypeId, oldFoId.Value);
            else
                RemoveDetailData(loadingData.ID, loadingData.ProcessTechTypeId, loadingData.FacotryId);

            // The record's plan-task sub-resources get zero daily slots over the suggested range,
            // just as in RollBackDetail.
            var planSubResIds = loadingData.PlanTaskSubResList.Select(p => p.SubResourceId).ToList();

            //初始化空间
            InitDetailSpace(loadingData.ProcessTechTypeId, loadingData.FacotryId, loadingData.ResourceGroupId.GetValueOrDefault(), planSubResIds, loadingData.ProcessSuggestStart.Value, loadingData.ProcessSuggestEnd.Value);


            //重新增加
            List<PillarItemDetail> detail = null;
            //如果是空的话需要用建议开始建议结束
            if (loadingData.LoadingDetails == null || loadingData.LoadingDetails.Count == 0)
            {
                // With no stored rows the record is spread over its suggested dates. Otherwise one
                // row is built from each stored row.
                detail = CreateDataDetail(fa, loadingData, loadingData.ProcessSuggestStart.Value, loadingData.ProcessSuggestEnd.Value);
            }
            else
                detail = CreateDataDetail(fa, loadingData);
            foreach (var item in detail)
            {
                // A row is added only if its group and date slot exist. Stored rows that name
                // another group or fall outside the suggested dates are left out of the tree.
                if (DicDetails.ContainsKey(loadingData.ProcessTechTypeId)
                    && DicDetails[loadingData.ProcessTechTypeId].ContainsKey(loadingData.FacotryId)
                    && DicDetails[loadingData.ProcessTechTypeId][loadingData.FacotryId].ContainsKey(item.ResourceGroupID)
                    && DicDetails[loadingData.ProcessTechTypeId][loadingData.FacotryId][item.ResourceGroupID].ContainsKey(item.Date))
                {
                    // Add throws if the ID is already in the slot. The removal above clears it in
                    // the branch of the record's current factory.
                    DicDetails[loadingData.ProcessTechTypeId][loadingData.FacotryId][item.ResourceGroupID][item.Date].Add(item.LoadingDataID, item);

                }
                if (DicDetailTotals.ContainsKey(loadingData.ProcessTechTypeId)
                    && DicDetailTotals[loadingData.ProcessTechTypeId].ContainsKey(loadingData.FacotryId)
                    && DicDetailTotals[loadingData.ProcessTechTypeId][loadingData.FacotryId].ContainsKey(item.ResourceGroupID)
                    && DicDetailTotals[loadingData.ProcessTechTypeId][loadingData.FacotryId][item.ResourceGroupID].ContainsKey(item.Date)
                   && DicDetailTotals[loadingData.ProcessTechTypeId][loadingData.FacotryId][item.ResourceGroupID][item.Date].ContainsKey(item.DetailType))
                {
                    // The totals and sub-resource update run only when the totals slot and type
                    // key exist. These are the slots InitDetailSpace seeds.
                    DicDetailTotals[loadingData.ProcessTechTypeId][loadingData.FacotryId][item.ResourceGroupID][item.Date][item.DetailType] += item.Value;
                    UpdateSubResourceTotals(item.SubResourceId, item.Date, item.Value);  //资源负荷合计
                }

            }
        }

        /// <summary>移除负荷详情数据</summary>
        public virtual void RemoveDetailData(double loadingDataID, double processTechTypeId, double foId, double groupid, DateTime? start, DateTime? end)
        {
            // Removes one record's rows from one group within a date window and subtracts each
            // row's value from the total of its type. Only DicDetails and DicDetailTotals change,
            // and DicSubResourceTotals keeps its values. Nothing happens if either bound is null
            // or the branch is missing.
            Dictionary<double, Dictionary<double, Dictionary<DateTime, Dictionary<double, PillarItemDetail>>>> dicProcessTypes;
            Dictionary<double, Dictionary<DateTime, Dictionary<double, PillarItemDetail>>> dicFas;
            Dictionary<DateTime, Dictionary<double, PillarItemDetail>> dicItemDetail;
            Dictionary<double, PillarItemDetail> detail;
            PillarItemDetail itemDetail;
            if (start.HasValue && end.HasValue && DicDetails.TryGetValue(processTechTypeId, out dicProcessTypes) && dicProcessTypes.TryGetValue(foId, out dicFas) && dicFas.TryGetValue(groupid, out dicItemDetail))
            {
                // Visits every calendar day from start's date to end's date, inclusive. For
                // example, start 3rd 14:00 and end 5th 09:00 visits the 3rd, 4th and 5th at
                // midnight, matching the stored keys.
                for (var i = start.Value.Date; i.Date < end.Value.Date.AddDays(1); i = i.AddDays(1).Date)
                {
                    if (dicItemDetail.TryGetValue(i, out detail) && detail.TryGetValue(loadingDataID, out itemDetail))
                    {
                        // The totals indexer expects a totals slot for every date that has a
                        // detail slot. InitDetailSpace creates both together.
                        DicDetailTotals[processTechTypeId][foId][groupid][i][itemDetail.DetailType] -= itemDetail.Value;
                        detail.Remove(loadingDataID);
                    }
                }
            }
        }

        /// <summary>移除负荷详情数据</summary>
        public virtual void RemoveDetailData(double loadingDataID, double processTechTypeId, double foId)
        {
            // Unbounded removal: every group and every date under the factory is searched for the
            // ID. A missing type or factory branch returns at once.
            if (!DicDetails.ContainsKey(processTechTypeId) || !DicDetails[processTechTypeId].ContainsKey(foId))
                return;

            var item = DicDetails[processTechTypeId][foId];

            foreach (var groupItem in item)  //生产工艺组
            {
                // Only the innermost dictionary is changed during the loops. So enumerating the
                // group and date keys stays valid while rows are removed.
                foreach (var detailDt in groupItem.Value.Keys)  //某一天
                {
                    if (DicDetails[processTechTypeId][foId][groupItem.Key][detailDt].ContainsKey(loadingDataID))
                    {
                        var detail = DicDetails[processTechTypeId][foId][groupItem.Key][detailDt][loadingDataID];
                        if (detail != null)
                        {
                            // Checks the type key first, because date slots created during Load's
                            // po loop may hold only some types.
                            if (DicDetailTotals[processTechTypeId][foId][groupItem.Key][detailDt].ContainsKey(detail.DetailType))
                            {
                                DicDetailTotals[processTechTypeId][foId][groupItem.Key][detailDt][detail.DetailType] -= detail.Value; //合计要扣除
                            }
                        }
                        DicDetails[processTechTypeId][foId][groupItem.Key][detailDt].Remove(loadingDataID); //明细要扣除
                    }
                }
            }
        }

        /// <summary>添加负荷数据</summary>
        public virtual void AddLoadingData(APLoadingData loadingData, bool updateDetail = true, bool initLoadingDetail = true)
        {
            // Prefers a facility matching factory, type and resource group. If none matches, it
            // falls back to factory and type alone, and it throws if neither matches.
            var fa = LstFas.FirstOrDefault(x => x.FactoryID == loadingData.FacotryId && x.ProcessTechTypeId == loadingData.ProcessTechTypeId &&
                 x.GroupID == loadingData.ResourceGroupId);  //匹配拉线

            if (fa == null)
                fa = LstFas.FirstOrDefault(x => x.FactoryID == loadingData.FacotryId && x.ProcessTechTypeId == loadingData.ProcessTechTypeId);

            if (fa == null) throw new Domain.Validation.ValidationException("Facility non't found!");
            if (loadingData.ProcessSuggestStart == null || loadingData.ProcessSuggestEnd == null)
                throw new Domain.Validation.ValidationException("Start or end not specified!");

            // The removal window starts as the suggested dates truncated to midnight and is
            // narrowed or replaced by the record's row dates below.
            DateTime? start = null;
            DateTime? end = null;
            start = loadingData.ProcessSuggestStart.Value.Date;
            end = loadingData.ProcessSuggestEnd.Value.Date;

            // Rows computed at load time set the window first. For example, InitLoadingDetail rows
            // spanning the 2nd to the 6th give start 2nd and end 6th.
            if (loadingData.InitLoadingDetail.IsNotEmpty())
            { //以初始核定时间为准
                start = loadingData.InitLoadingDetail.Min(x => x.Date);
                end = loadingData.InitLoadingDetail.Max(x => x.Date);
            }

            //相对某些场景的动态指派的设备，可能和原来的设备所属的资源组不一致，需要修改。
            if (loadingData.LoadingDetails.IsNotEmpty())
            {
                // Stored rows take priority over InitLoadingDetail for the window.
                start = loadingData.LoadingDetails.Min(x => x.LoadingDate);
                end = loadingData.LoadingDetails.Max(x => x.LoadingDate);
                // Throws if the earliest or latest stored day falls outside the suggested range at
                // day level. Checking only those two dates is enough because every other row date
                // lies between them.
                if (start < loadingData.ProcessSuggestStart.Value.Date || loadingData.ProcessSuggestEnd.Value.Date < start || end < loadingData.ProcessSuggestStart.Value.Date || loadingData.ProcessSuggestEnd.Value.Date < end) throw new Domain.Validation.ValidationException("存在负荷数据不在[建议开始，建议结束]范围内的工艺单，请检查相关逻辑！".L10N());
            }

            //某些场景下，资源组会发生变化（比如相对动态指派的设备，工艺单需要移动到另外一个设备上，那么负荷资源组会发生变化的）
            //取所有细化负荷的资源组
            var groupids = new List<double>();
            // Bottleneck loads remove and initialise every group named in their stored rows. A
            // bottleneck with no rows falls back to its own resource group.
            if (loadingData.IsBottleneck && loadingData.LoadingDetails.IsNotEmpty())
                groupids = loadingData.LoadingDetails.Select(x => x.ResourceGroupId).Distinct().ToList();
            if (loadingData.IsBottleneck == false || groupids.Count == 0)
                groupids.Add(loadingData.ResourceGroupId.GetValueOrDefault());

            // Any existing entry for this ID is removed with its rows in each chosen group within
            // the window. Re-adding the same record therefore does not double its totals. For an
            // ID not yet in DicPoData this call does nothing.
            RemoveLoadingData(loadingData.ID, loadingData.ProcessTechTypeId, loadingData.FacotryId, groupids, start, end);

            //更改/增加负荷池
            DicPoData.Add(loadingData.ID, loadingData);
            if (updateDetail)
            {
                //最新负荷详情创建
                List<PillarItemDetail> details = null;

                var poTechTypeId = loadingData.ProcessTechTypeId;
                var faId = loadingData.FacotryId;

                // Only the first stored row's sub-resource gets slots here. A null or empty
                // LoadingDetails gives 0.
                var subid = 0.0;
                if (loadingData.LoadingDetails != null)
                {
                    subid = loadingData.LoadingDetails.Count > 0 ? loadingData.LoadingDetails.First().SubResourceId : 0;
                }

                //初始化空间【使用精细化生成的groupIds，重新初始化】
                groupids.ForEach(x => { InitDetailSpace(poTechTypeId, faId, x, new List<double>() { subid }, loadingData.ProcessSuggestStart.Value, loadingData.ProcessSuggestEnd.Value); });

                // The null-conditional comparison is true only for a non-null empty list. Such a
                // record is spread over its suggested dates, and the result is written back as its
                // stored rows. A null list goes to the else branch, which returns
                // InitLoadingDetail.
                if (loadingData.LoadingDetails?.Count == 0)
                {
                    details = CreateDataDetail(fa, loadingData, loadingData.ProcessSuggestStart.Value, loadingData.ProcessSuggestEnd.Value);
                    // The written-back rows drop any NaN value, so the record's stored rows can
                    // have fewer days than the tree.
                    loadingData.LoadingDetails = ToAPLoadingDetail(loadingData, details);
                }
                else
                    details = CreateDataDetail(fa, loadingData);


                // Details can be null when both LoadingDetails and InitLoadingDetail are null. The
                // record then stays in DicPoData with no rows.
                if (details != null)
                {
                    foreach (var item in details)
                    {
                        // Skips adding a row whose ID already sits in the slot. The indexers still
                        // expect InitDetailSpace to have made the group and date slot.
                        if (!DicDetails[loadingData.ProcessTechTypeId][loadingData.FacotryId][item.ResourceGroupID][item.Date].ContainsKey(item.LoadingDataID))
                            DicDetails[loadingData.ProcessTechTypeId][loadingData.FacotryId][item.ResourceGroupID][item.Date].Add(item.LoadingDataID, item);

                        DicDetailTotals[loadingData.ProcessTechTypeId][loadingData.FacotryId][item.ResourceGroupID][item.Date][item.DetailType] += item.Value;
                        UpdateSubResourceTotals(item.SubResourceId, item.Date, item.Value);  //资源负荷合计
                    }
                }
            }
        }

        /// <summary>移除负荷数据</summary>
        public virtual void RemoveLoadingData(double loadingId, double poTechTypeId, double foId, List<double> groupids, DateTime? start, DateTime? end, bool updateDetail = true)
        {
            // Does nothing for an ID not in DicPoData, even if rows with that ID are still in the
            // tree.
            if (DicPoData.ContainsKey(loadingId))
            {
                DicPoData.Remove(loadingId);

                if (updateDetail)
                {
                    groupids.ForEach(p =>
                    {
                        RemoveDetailData(loadingId, poTechTypeId, foId, p, start, end);
                    });
                }
            }
        }

        /// <summary>移除负荷数据</summary>
        public virtual void RemoveLoadingData(double loadingDataID, bool updateDetail = true)
        {
            // Looks up the stored record and removes it with an unbounded scan of its factory
            // branch, ignoring groups and dates.
            APLoadingData loadingData;
            if (DicPoData.TryGetValue(loadingDataID, out loadingData))
            {
                RemoveLoadingData(loadingData.ID, loadingData.ProcessTechTypeId, loadingData.FacotryId, updateDetail);
            }
        }

        /// <summary>移除负荷数据</summary>
        public virtual void RemoveLoadingData(APLoadingData loadingData, bool updateDetail = true)
        {
            // A record with no resource group is removed by the unbounded factory scan. Otherwise
            // only the chosen groups and the suggested window are searched.
            if (loadingData.ResourceGroupId.HasValue)
            {
                var groupids = new List<double>();
                // A null or empty LoadingDetails falls back to the load's own resource group.
                if (loadingData.LoadingDetails.IsNotEmpty())
                {
                    groupids.AddRange(loadingData.LoadingDetails.Select(p => p.ResourceGroupId).Distinct().ToList());
                }
                else
                {
                    groupids.Add(loadingData.ResourceGroupId.Value);
                }
                // If either suggested date is null, the entry leaves DicPoData but its rows stay,
                // because the windowed removal needs both bounds.
                RemoveLoadingData(loadingData.ID, loadingData.ProcessTechTypeId, loadingData.FacotryId, groupids, loadingData.ProcessSuggestStart, loadingData.ProcessSuggestEnd, updateDetail);
            }
            else
                RemoveLoadingData(loadingData.ID, loadingData.ProcessTechTypeId, loadingData.FacotryId, updateDetail);
        }

        /// <summary>移除负荷数据</summary>
        public virtual void RemoveLoadingData(double loadingId, double poTechTypeId, double foId, bool updateDetail = true)
        {
            // Unbounded variant: the DicPoData entry is removed first, then every group and date
            // of the factory is searched for the ID.
            if (DicPoData.ContainsKey(loadingId))
            {
                DicPoData.Remove(loadingId);

                if (updateDetail)
                {
                    RemoveDetailData(loadingId, poTechTypeId, foId);
                }
            }
        }

        #region 【protected】
        /// <summary>初始化明细数据空间</summary>
        private void InitDetailSpace(double poTechTypeId, double faId, double groupid, List<double> subResourceIds, DateTime start, DateTime end)
        {
            // Creates any missing branch for type, factory and group in both trees and leaves
            // existing branches and values alone. Indexer-based writes in Load, RollBackDetail and
            // AddLoadingData rely on it having run for the same range.
            if (!DicDetails.ContainsKey(poTechTypeId)) DicDetails[poTechTypeId] = new Dictionary<double, Dictionary<double, Dictionary<DateTime, Dictionary<double, PillarItemDetail>>>>();
            if (!DicDetails[poTechTypeId].ContainsKey(faId)) DicDetails[poTechTypeId][faId] = new Dictionary<double, Dictionary<DateTime, Dictionary<double, PillarItemDetail>>>();
            if (!DicDetails[poTechTypeId][faId].ContainsKey(groupid)) DicDetails[poTechTypeId][faId][groupid] = new Dictionary<DateTime, Dictionary<double, PillarItemDetail>>();

            if (!DicDetailTotals.ContainsKey(poTechTypeId)) DicDetailTotals[poTechTypeId] = new Dictionary<double, Dictionary<double, Dictionary<DateTime, Dictionary<PillarItemType, double>>>>();
            if (!DicDetailTotals[poTechTypeId].ContainsKey(faId)) DicDetailTotals[poTechTypeId][faId] = new Dictionary<double, Dictionary<DateTime, Dictionary<PillarItemType, double>>>();
            if (!DicDetailTotals[poTechTypeId][faId].ContainsKey(groupid)) DicDetailTotals[poTechTypeId][faId][groupid] = new Dictionary<DateTime, Dictionary<PillarItemType, double>>();

            // Any sub-resource ID in the list gets a slot, including 0. This differs from
            // UpdateSubResourceTotals, which ignores IDs of zero or less.
            if (subResourceIds.Count > 0)
            {
                foreach (var resourceid in subResourceIds)
                {
                    if (!DicSubResourceTotals.ContainsKey(resourceid)) DicSubResourceTotals[resourceid] = new Dictionary<DateTime, double>();
                }
            }

            // Covers every day from start's date to end's date, inclusive, at midnight. For
            // example, start 1st 08:00 and end 3rd 17:00 create the 1st, 2nd and 3rd.
            for (var i = start.Date; i.Date < end.Date.AddDays(1); i = i.AddDays(1).Date)
            {
                if (!DicDetails[poTechTypeId][faId][groupid].ContainsKey(i)) DicDetails[poTechTypeId][faId][groupid][i] = new Dictionary<double, PillarItemDetail>();
                if (!DicDetailTotals[poTechTypeId][faId][groupid].ContainsKey(i))
                {
                    DicDetailTotals[poTechTypeId][faId][groupid][i] = new Dictionary<PillarItemType, double>();
                    // Each new date gets all five detail types at zero, so later += on any type
                    // finds its key.
                    DicDetailTotals[poTechTypeId][faId][groupid][i].Add(PillarItemType.PORecord, 0);
                    DicDetailTotals[poTechTypeId][faId][groupid][i].Add(PillarItemType.PO, 0);
                    DicDetailTotals[poTechTypeId][faId][groupid][i].Add(PillarItemType.Plan, 0);
                    DicDetailTotals[poTechTypeId][faId][groupid][i].Add(PillarItemType.OutMade, 0);
                    DicDetailTotals[poTechTypeId][faId][groupid][i].Add(PillarItemType.Reserve, 0);
                }
                if (subResourceIds.Count > 0)
                {
                    foreach (var resourceid in subResourceIds)
                    {
                        if (!DicSubResourceTotals[resourceid].ContainsKey(i)) DicSubResourceTotals[resourceid][i] = 0;
                    }
                }
            }
        }

        /// <summary>
        /// 转为loadingDetail数据
        /// </summary>
        /// <param name="loadingData"></param>
        /// <param name="itemDetails"></param>
        /// <returns></returns>
        private List<APLoadingDetail> ToAPLoadingDetail(APLoadingData loadingData, List<PillarItemDetail> itemDetails)
        {
            // Converts detail rows into stored-row objects for the record's process-tech order,
            // carrying the group, sub-resource, date, value and plan amount.
            var details = new List<APLoadingDetail>();
            foreach (var d in itemDetails)
            {
                // NaN values are skipped because converting NaN to decimal throws
                // OverflowException. One source is GetPoDateLoading when the total and day hours
                // are both zero, giving 0/0.
                if (double.IsNaN(d.Value))   //180QA 【数学函数】计算异常问题
                    continue;

                details.Add(new APLoadingDetail()
                {
                    ProcessTechOrderId = loadingData.ProcessTechOrderId,
                    ResourceGroupId = d.ResourceGroupID,
                    SubResourceId = d.SubResourceId,
                    LoadingDate = d.Date,
                    LoadingValue = (decimal)d.Value,
                    PlanAmount = d.PlanAmount,
                });
            }
            return details;
        }

        /// <summary>更新负荷数据的相关关系</summary>
        public void UpdateApLoadingRelation()
        {
            // Links are built over both dictionaries. Every record passes through
            // GenerateDataPosition, and the relation helpers below read the links it stores on
            // each record.
            var allLoadings = new List<APLoadingData>();
            allLoadings.AddRange(DicPoData.Values);
            allLoadings.AddRange(DicPlanData.Values);
            ApLoadingDataPosition position = new ApLoadingDataPosition();
            position.GenerateDataPosition(allLoadings);
        }

        /// <summary>
        /// 获取紧前工艺单列表
        /// </summary>
        /// <param name="ap"></param>
        /// <returns></returns>
        public List<APLoadingData> GetPreAPLoadingData(APLoadingData ap)
        {
            // Flattens the grouped predecessor lists into one list. A record listed under two keys
            // appears twice.
            return ap.PrepositionRelationOrders.Values.SelectMany(p => p).ToList();
        }

        /// <summary>
        /// 获取所有的前工艺单列表 
        /// </summary>
        /// <param name="ap"></param>
        /// <returns></returns>
        public List<APLoadingData> GetAllPreAPLoadingData(APLoadingData ap)
        {
            // Depth-first walk up the predecessor links: each direct predecessor comes before its
            // own ancestors. A record reachable by two paths appears once per path. The recursion
            // ends only where the links end.
            var posts = new List<APLoadingData>();
            var preSuggOrders = GetPreAPLoadingData(ap);
            foreach (var s in preSuggOrders)
            {
                posts.Add(s);
                posts.AddRange(GetAllPreAPLoadingData(s));
            }
            return posts;
        }

        /// <summary>
        /// 获取紧后工艺单列表
        /// </summary>
        /// <param name="ap"></param>
        /// <returns></returns>
        public List<APLoadingData> GetPostAPLoadingData(APLoadingData ap)
        {
            // Flattens the grouped successor lists in the same way as GetPreAPLoadingData.
            return ap.PostpositionRelationOrders.Values.SelectMany(p => p).ToList();
        }

        /// <summary>
        /// 获取所有的后工艺单列表 
        /// </summary>
        /// <param name="ap"></param>
        /// <returns></returns>
        public List<APLoadingData> GetAllPostAPLoadingData(APLoadingData ap)
        {
            var posts = new List<APLoadingData>();
            var postSuggOrders = GetPostAPLoadingData(ap);
            foreach (var s in postSuggOrders)
            {
                posts.Add(s);
                posts.AddRange(GetAllPostAPLoadingData(s));
            }
            // Same depth-first walk downward, with duplicates removed using APLoadingData's
            // equality. Order follows the first time each record is met.
            return posts.Distinct().ToList();
        }

        /// <summary>
        /// 获取所有的相关工艺单列表  
        /// </summary>
        /// <param name="ap"></param>
        public List<APLoadingData> GetAboutAllAPLoadingData(APLoadingData ap)
        {
            // The start record is added first, so the walk treats it as visited and does not add
            // it again.
            var aps = new List<APLoadingData>();
            aps.Add(ap);
            GetAboutAllAPLoadingData(ap, aps);
            return aps;
        }

        /// <summary>
        /// The list serves as the visited set, so a link back to a visited record is not followed
        /// again. Because the walk goes both ways, it collects everything connected. For example,
        /// with A before B and B before C, starting from C gives C, B, A.
        /// </summary>
        private void GetAboutAllAPLoadingData(APLoadingData ap, List<APLoadingData> aps)
        {
            foreach (var item in GetPreAPLoadingData(ap))
            {
                if (!aps.Contains(item))
                {
                    aps.Add(item);
                    GetAboutAllAPLoadingData(item, aps);
                }
            }
            foreach (var item in GetPostAPLoadingData(ap))
            {
                if (!aps.Contains(item))
                {
                    aps.Add(item);
                    GetAboutAllAPLoadingData(item, aps);
                }
            }
        }

        /// <summary>创建明细数据</summary>
        private List<PillarItemDetail> CreateDataDetail(Facility fa, APLoadingData loadingData)
        {
            // A null record yields an empty list. A null LoadingDetails returns the record's
            // InitLoadingDetail list itself, which may be null.
            List<PillarItemDetail> details = new List<PillarItemDetail>();
            if (loadingData == null)
                return details;

            if (loadingData.LoadingDetails == null)
            {
                return loadingData.InitLoadingDetail;  //装配工艺源里面过来的明细   
            }

            foreach (var item in loadingData.LoadingDetails)
            {
                // One row per stored row. Value and plan amount come from the stored row, while
                // flags, order IDs and the suggested end come from the record. LoadingAmount takes
                // the stored plan amount.
                LoadingDetail ld = new LoadingDetail
                {
                    LoadingAmount = item.PlanAmount,
                    LoadingDataID = loadingData.ID,
                    Amount = loadingData.Amount,
                    PlanAmount = item.PlanAmount,
                    Date = item.LoadingDate,
                    Facility = fa,
                    FactoryID = loadingData.FacotryId,
                    ResourceGroupID = item.ResourceGroupId,
                    IsAuditing = loadingData.ReviewStatus == ReviewStatus.Sent,
                    IsFirmOrder = loadingData.RealStatus == RealStatus.Start,
                    IsPlan = loadingData.IsScheduling,
                    IsLocked = loadingData.IsLocked,
                    POID = loadingData.ProductOrderId,
                    ProcessTechTypeID = loadingData.ProcessTechTypeId,
                    ProcessTechOrdID = loadingData.ProcessTechOrderId,
                    Value = (double)item.LoadingValue,
                    SubResourceId = item.SubResourceId,
                    ProcessSuggestEnd = loadingData.ProcessSuggestEnd,
                };
                // Detail type follows a fixed order: outsourced facility with a scheduled record
                // gives OutMade, then scheduled gives Plan, then review Sent gives PORecord, then
                // RealStatus None gives Reserve, and anything else gives PO. An unscheduled, Sent
                // record is PORecord whatever its RealStatus.
                if (fa.IsOutMade && loadingData.IsScheduling)
                {
                    ld.DetailType = PillarItemType.OutMade;
                }
                else if (loadingData.IsScheduling)
                {
                    ld.DetailType = PillarItemType.Plan;
                }
                else if (loadingData.ReviewStatus == ReviewStatus.Sent)
                {
                    ld.DetailType = PillarItemType.PORecord;
                }
                else if (loadingData.RealStatus == RealStatus.None)
                {
                    ld.DetailType = PillarItemType.Reserve;
                }
                else
                {
                    ld.DetailType = PillarItemType.PO;
                }
                details.Add(ld);
            }

            return details;
        }

        /// <summary>创建明细数据</summary>
        private List<PillarItemDetail> CreateDataDetail(Facility fa, APLoadingData loadingData, List<OrderLoadingInfo> loadings)
        {
            // Builds one row per order-loading row and keeps its ID as OrderLoadingID. Date,
            // group, sub-resource, value and plan amount come from that row.
            List<PillarItemDetail> details = new List<PillarItemDetail>();

            foreach (var item in loadings)
            {
                LoadingDetail detail = new LoadingDetail();
                detail.LoadingDataID = loadingData.ID;
                detail.Amount = loadingData.Amount;
                detail.Date = item.LoadingDate;
                detail.Facility = fa;
                detail.FactoryID = loadingData.FacotryId;
                detail.OrderLoadingID = item.Id;
                detail.ResourceGroupID = item.ResourceGroupId;
                detail.SubResourceId = item.SubResourceId;
                detail.IsAuditing = loadingData.ReviewStatus == ReviewStatus.Sent;
                detail.IsFirmOrder = loadingData.RealStatus == RealStatus.Start;
                detail.IsPlan = loadingData.IsScheduling;
                detail.IsLocked = loadingData.IsLocked;
                detail.POID = loadingData.ProductOrderId;
                detail.ProcessTechTypeID = loadingData.ProcessTechTypeId;
                detail.ProcessTechOrdID = loadingData.ProcessTechOrderId;
                detail.Value = (double)item.LoadingValue;
                detail.PlanAmount = item.PlanAmount;
                detail.ProcessSuggestEnd = loadingData.ProcessSuggestEnd;
                // Detail type uses the same order as the other overloads, so rows from every
                // source are totalled consistently.
                if (fa.IsOutMade && loadingData.IsScheduling)
                {
                    detail.DetailType = PillarItemType.OutMade;
                }
                else if (loadingData.IsScheduling)
                {
                    detail.DetailType = PillarItemType.Plan;
                }
                else if (loadingData.ReviewStatus == ReviewStatus.Sent)
                {
                    detail.DetailType = PillarItemType.PORecord;
                }
                else if (loadingData.RealStatus == RealStatus.None)
                {
                    detail.DetailType = PillarItemType.Reserve;
                }
                else
                {
                    detail.DetailType = PillarItemType.PO;
                }
                details.Add(detail);
            }

            return details;
        }

        /// <summary>创建明细数据</summary>
        private List<PillarItemDetail> CreateDataDetail(Facility fa, APLoadingData loadingData, DateTime start, DateTime end)
        {
            // Spreads a record over each day from start to end. The value comes either from
            // calendar hours (scheduled records in scheduling mode) or from a SAM-based load
            // shared by hours. The plan amount follows each day's share of the working hours.
            List<PillarItemDetail> details = new List<PillarItemDetail>();

            DateTime startTime = start;
            double loadingValue = 0;    //负荷值
            // Total working hours of the facility over the whole window. These are the
            // denominators of both the daily plan share and the SAM spread.
            double innerDayTotalWorkHours = CalPool.CalculateWorkHours(fa.ID, start, end);
            // Rows default to the facility's group, or -1 if the facility has none.
            double groupId = fa.GroupID == null ? -1 : fa.GroupID.Value;    //拉线/资源组id，这个地方直接获取的iff下面，计划状态下说明移动过，取负荷数据的资源组id，反之取工艺单记录的

            // Unscheduled records, and all records in ticket mode, carry a load of Amount × SAM
            // hours per unit. A missing SAM counts as 1 hour. For example, Amount 200 with SAM 0.5
            // gives 100, and the rows use the record's own group instead.
            if (!loadingData.IsScheduling || IsSchedulingCalculation == false)   //日计划或者员工/以工单计划下 在新舟取标准工时/出勤工时+站位系数的 负荷数据，明细数据同样
            {
                var sam = GetPoSam(loadingData);

                //默认是按照单个数量计算总出勤
                loadingValue = (double)(loadingData.Amount * (sam ?? 1));  //乘以总数量

                groupId = loadingData.ResourceGroupId == null ? -1 : loadingData.ResourceGroupId.Value;
            }

            // Loops over each calendar day up to end's date. The first day starts at start's time
            // of day, and later days start at midnight.
            while (startTime.Date < end.Date.AddDays(1))
            {
                var currDateStart = startTime;
                var currDateEnd = startTime.Date.AddDays(1);

                var value = 0.0;
                decimal planCount = 0;
                double workHours = 0;
                // The last day is cut at end, so a window ending 5th 12:00 counts only the morning
                // of the 5th.
                if (currDateEnd > end)
                {
                    currDateEnd = end;
                }
                if (loadingData.IsScheduling && IsSchedulingCalculation == true)
                {
                    // In scheduling mode the value is the day's working hours. It stays 0 when
                    // OrderState is 30.
                    if (loadingData.OrderState != 30)  //未启动才生产明细数据 
                    {
                        value = GetSchedulingDateLoading(fa, startTime, end);
                    }
                }
                else
                {
                    // In the other case the SAM-based load is shared by the day's remaining hours
                    // over the window's total hours.
                    value = GetPoDateLoading(fa, innerDayTotalWorkHours, loadingValue, startTime);
                }
                workHours = CalPool.CalculateWorkHours(fa.ID, currDateStart, currDateEnd);  //当天工时
                // Plan amount is Amount × day hours ÷ total hours. For example, Amount 100, total
                // 16 h and 8 h today give 50. If the total is zero the plan amount stays 0.
                if (innerDayTotalWorkHours > 0) planCount = loadingData.Amount * (decimal)(workHours / innerDayTotalWorkHours);    //计划标准数量=总数量*当天工时占比
                // Days with a zero plan amount are skipped unless this is the last day of the
                // window. So a window with no working hours still yields a row on its final day.
                if (planCount == 0 && startTime.AddDays(1) <= end)
                {
                    startTime = startTime.AddDays(1);
                    continue;
                }

                // Rounded to whole units with decimal Math.Round's default to-even rule, so 2.5
                // becomes 2 and 3.5 becomes 4.
                planCount = Math.Round(planCount, 0);

                LoadingDetail ld = new LoadingDetail
                {
                    LoadingDataID = loadingData.ID,
                    Amount = loadingData.Amount,
                    Date = startTime.Date,
                    Facility = fa,
                    FactoryID = fa.FactoryID,
                    ResourceGroupID = groupId,

                    IsAuditing = loadingData.ReviewStatus == ReviewStatus.Sent,
                    IsFirmOrder = loadingData.RealStatus == RealStatus.Start,
                    IsPlan = loadingData.IsScheduling,
                    IsLocked = loadingData.IsLocked,

                    POID = loadingData.ProductOrderId,
                    ProcessTechTypeID = loadingData.ProcessTechTypeId,
                    ProcessTechOrdID = loadingData.ProcessTechOrderId,

                    Value = value,
                    PlanAmount = planCount,
                    ProcessSuggestEnd = loadingData.ProcessSuggestEnd,
                };
                if (fa.IsOutMade && loadingData.IsScheduling)
                {
                    ld.DetailType = PillarItemType.OutMade;
                }
                else if (loadingData.IsScheduling)
                {
                    ld.DetailType = PillarItemType.Plan;
                }
                else if (loadingData.ReviewStatus == ReviewStatus.Sent)
                {
                    ld.DetailType = PillarItemType.PORecord;
                }
                else if (loadingData.RealStatus == RealStatus.None)
                {
                    ld.DetailType = PillarItemType.Reserve;
                }
                else
                {
                    ld.DetailType = PillarItemType.PO;
                }
                details.Add(ld);


                // The next iteration starts at midnight of the following day.
                startTime = startTime.AddDays(1).Date;
            }

            return details;
        }

        /// <summary>排产计划数据量计算</summary>
        private double GetSchedulingDateLoading(Facility fa, DateTime date, DateTime to)
        {
            // On end's own date the value is the working hours from date up to end. On earlier
            // dates it is the working hours left in that day from date on.
            double value = 0;
            if (date.Date == to.Date)
                value = CalPool.CalculateWorkHours(fa.ID, date, to);
            else
                value = CalPool.CalculateLeftWorkHours(fa.ID, date);
            return value;
        }

        /// <summary>员工数据量计算</summary>
        private double GetPoDateLoading(Facility fa, double totalValue, double totalSam, DateTime date)
        {
            // Returns the load × min(day hours, total hours) ÷ total hours. For example, a load of
            // 100 with 16 h in total and 8 h left today gives 50. With total 0 the day hours are
            // used instead, and if they are also 0 the result is NaN.
            double dayWorkHours = 0;
            dayWorkHours = CalPool.CalculateLeftWorkHours(fa.ID, date);
            if (totalValue == 0) totalValue = dayWorkHours;
            if (totalValue <= dayWorkHours)
                dayWorkHours = totalValue;
            return totalSam * dayWorkHours / totalValue;
        }

        /// <summary>获取POSAM</summary>
        private decimal? GetPoSam(APLoadingData loadingData)
        {
            // Passes the record's factory, group, process tech, model and item to the public
            // lookup.
            return GetPoSam(loadingData.FacotryId, loadingData.ResourceGroupId, loadingData.ProcessTechId, loadingData.productModelId, loadingData.ItemId);
        }

        /// <summary>
        /// 获取计划数量计算的sam/出勤的值
        /// </summary>
        public decimal? GetPoSam(double foId, double? workShopId, double processTechId, double? productModelId, double? itemId)
        {
            // SAM values are held in seconds and divided by 3600 to give hours. For example, 1800
            // gives 0.5. The SAM pool is tried first, then the process tech's own SAM. An unknown
            // process tech gives null, and CreateDataDetail then uses 1 hour per unit.
            var unitUse = 3600; //hour作业单位

            if (PoSamPool != null)
            {
                //1.排产计划数量计算（先计算排产在计算工单）
                var sam = PoSamPool.GetPoSam(foId, workShopId, processTechId, productModelId, itemId);
                if (sam != null)
                    return sam.Value / unitUse;
            }

            if (!DicProcessTech.ContainsKey(processTechId))
            {
                return null;
            }

            var processSam = DicProcessTech[processTechId].SAM;
            var val = processSam / unitUse;

            return val; //以hour作业单位来计算，我们取得都是秒为单位，需要做一次转换
        }



        /// <summary>从数据库获取 排产/生产工单数据</summary>
        protected virtual List<APLoadingData> GetArrangeLoading(List<double> resIds, DateTime startTime, DateTime endTime)
        {
            // Scheduling mode queries arranged schedule loads, and ticket mode queries arranged
            // production-order loads, both by facility ID. Each response string is turned into
            // records by ZipHelper.DeConvert.
            var ctrl = AppRuntime.Service.Resolve<APLoadingController>();
            // Paging helper with a page size of 50000; a page that throws is logged and the
            // error is passed on, so the load stops.
            PageQueryHelper<APLoadingData> helper = new PageQueryHelper<APLoadingData>(50000);
            if (IsSchedulingCalculation)
            {
                helper.GetDataCount = () => { var res = ctrl.GetArrangeLoadingCount(resIds, startTime, endTime); return res; };
                helper.GetDataList = () => { var str = ctrl.GetZipArrangeLoading(resIds, startTime, endTime); var list = ZipHelper.DeConvert<APLoadingData>(str); return list; };
                helper.GetPageDataList = (pageNum, pageSize) =>
                {
                    List<APLoadingData> list = new List<APLoadingData>();
                    try
                    {
                        PagingInfo paging = new PagingInfo() { PageNumber = pageNum, PageSize = pageSize };
                        var str = ctrl.GetZipArrangeLoading(resIds, startTime, endTime, paging);
                        var tempList = ZipHelper.DeConvert<APLoadingData>(str);
                        list.AddRange(tempList);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message);
                        throw;
                    }
                    return list;
                };
            }
            else
            {
                helper.GetDataCount = () => { var res = ctrl.GetArrangePoLoadingCount(resIds, startTime, endTime); return res; };
                helper.GetDataList = () => { var str = ctrl.GetZipArrangePoLoading(resIds, startTime, endTime); var list = ZipHelper.DeConvert<APLoadingData>(str); return list; };
                helper.GetPageDataList = (pageNum, pageSize) =>
                {
                    List<APLoadingData> list = new List<APLoadingData>();
                    try
                    {
                        PagingInfo paging = new PagingInfo() { PageNumber = pageNum, PageSize = pageSize };
                        var str = ctrl.GetZipArrangePoLoading(resIds, startTime, endTime, paging);
                        var tempList = ZipHelper.DeConvert<APLoadingData>(str);
                        list.AddRange(tempList);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message);
                        throw;
                    }
                    return list;
                };
            }
            // Every fetched record gets an ID through GenerateID. Load then uses that ID as the
            // key of DicPlanData and of the detail rows.
            var datas = helper.GetAllDatas();
            datas.ForEach(p => p.GenerateID());
            return datas;
        }


        /// <summary>从数据库获取 延期负荷数据数据</summary>
        protected virtual List<APLoadingData> GetUnArrangeLoading(List<double> factoryIds, DateTime startTime, DateTime endTime)
        {
            // Same paging setup, but unscheduled records are queried by factory ID. The mode again
            // picks between the scheduling and production-order queries.
            var ctrl = AppRuntime.Service.Resolve<APLoadingController>();
            PageQueryHelper<APLoadingData> helper = new PageQueryHelper<APLoadingData>(50000);
            if (IsSchedulingCalculation) //计划员工计算
            {
                helper.GetDataCount = () => { var res = ctrl.GetUnArrangeLoadingCount(factoryIds, startTime, endTime); return res; };
                helper.GetDataList = () => { var str = ctrl.GetZipUnArrangeLoading(factoryIds, startTime, endTime); var list = ZipHelper.DeConvert<APLoadingData>(str); return list; };
                helper.GetPageDataList = (pageNum, pageSize) =>
                {
                    List<APLoadingData> list = new List<APLoadingData>();
                    try
                    {
                        PagingInfo paging = new PagingInfo() { PageNumber = pageNum, PageSize = pageSize };
                        var str = ctrl.GetZipUnArrangeLoading(factoryIds, startTime, endTime, paging);
                        var tempList = ZipHelper.DeConvert<APLoadingData>(str);
                        list.AddRange(tempList);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message);
                        throw;
                    }
                    return list;
                };
            }
            else
            {
                helper.GetDataCount = () => { var res = ctrl.GetUnArrangePoLoadingCount(factoryIds, startTime, endTime); return res; };
                helper.GetDataList = () => { var str = ctrl.GetZipUnArrangePoLoading(factoryIds, startTime, endTime); var list = ZipHelper.DeConvert<APLoadingData>(str); return list; };
                helper.GetPageDataList = (pageNum, pageSize) =>
                {
                    var list = new List<APLoadingData>();
                    try
                    {
                        PagingInfo paging = new PagingInfo() { PageNumber = pageNum, PageSize = pageSize };
                        var str = ctrl.GetZipUnArrangePoLoading(factoryIds, startTime, endTime, paging);
                        var tempList = ZipHelper.DeConvert<APLoadingData>(str);
                        list.AddRange(tempList);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message);
                        throw;
                    }
                    return list;
                };
            }

            var datas = helper.GetAllDatas();
            // IDs are generated here as well, so scheduled and unscheduled records get keys in one
            // ID sequence that Load can merge.
            datas.ForEach(p => p.GenerateID());
            return datas;
        }


        /// <summary>从数据库获取 生产工单员工明细负荷数据</summary>
        protected virtual List<OrderLoadingInfo> GetOrderLoadingList(List<double> faIds, DateTime startTime, DateTime endTime)
        {
            // Order-loading rows are fetched the same way in both modes. No ID is generated for
            // them, because they are grouped by ProcessTechOrderId and keep their own Id.
            var ctrl = AppRuntime.Service.Resolve<OrderLoadingController>();
            PageQueryHelper<OrderLoadingInfo> helper = new PageQueryHelper<OrderLoadingInfo>(50000);
            helper.GetDataCount = () => { var res = ctrl.GetOrderLoadingCount(faIds, startTime, endTime); return res; };
            helper.GetDataList = () => { var str = ctrl.GetZipOrderLoadingList(faIds, startTime, endTime, null); var list = ZipHelper.DeConvert<OrderLoadingInfo>(str); return list; };
            helper.GetPageDataList = (pageNum, pageSize) =>
            {
                var list = new List<OrderLoadingInfo>();
                try
                {
                    PagingInfo paging = new PagingInfo() { PageNumber = pageNum, PageSize = pageSize };
                    var str = ctrl.GetZipOrderLoadingList(faIds, startTime, endTime, paging);
                    var tempList = ZipHelper.DeConvert<OrderLoadingInfo>(str);
                    list.AddRange(tempList);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                    throw;
                }
                return list;
            };

            var datas = helper.GetAllDatas();
            return datas;
        }

        /// <summary>
        /// 根据生产订单数据
        /// </summary>
        public List<APLoadingData> GetUnArrangeLoading(List<double> poIds)
        {
            // Fetches the records for the given production orders in one call without paging,
            // using the same mode choice as the range loaders, and generates an ID for each.
            List<APLoadingData> datas = null;
            if (IsSchedulingCalculation) //计划员工计算
            {
                datas = AppRuntime.Service.Resolve<APLoadingController>().GetUnArrangeLoading(poIds);
                datas.ForEach(p => p.GenerateID());
            }
            else
            {
                datas = AppRuntime.Service.Resolve<APLoadingController>().GetUnArrangePoLoading(poIds);
                datas.ForEach(p => p.GenerateID());
            }
            return datas;
        }

        /// <summary>
        /// Only DicPoData records whose OperateType is not None get MarkSaved. Scheduled records in
        /// DicPlanData are not visited.
        /// </summary>
        public void SaveChangedComplete()
        {
            if (!this.DicPoData.Values.IsNullOrEmpty())
            {
                this.DicPoData.Values.Where(p => p.OperateType != OperateType.None).ForEach(p => p.MarkSaved());
            }
        }

        /// <summary>
        /// 是否已修改
        /// </summary>
        /// <returns></returns>
        public bool HasChanged
        {
            get
            {
                // Reports change only for DicPoData records whose OperateType is not None.
                return this.DicPoData.Values.Any(p => p.OperateType != OperateType.None);
            }
        }

        /// <summary>
        /// 获取占用消耗
        /// </summary>
        /// <returns></returns>
        public virtual Dictionary<double, Dictionary<double, Dictionary<double, Dictionary<DateTime, double>>>> GetOccupyConsumes()
        {
            // Collapses the detail-type level by summing it, giving type, factory, group, date and
            // total. OutMade is included.
            return this.DicDetailTotals.ToDictionary(k1 => k1.Key, k1 => k1.Value.ToDictionary(k2 => k2.Key, k2 => k2.Value.ToDictionary(k3 => k3.Key, k3 => k3.Value.ToDictionary(k4 => k4.Key, k4 => k4.Value.Sum(k5 => k5.Value)))));
        }

        /// <summary>
        /// 获取占用消耗的工时
        /// </summary>
        /// <returns></returns>
        public virtual double GetOccupyConsumeHours(ref DateTime startTime, ref DateTime endTime)
        {
            // Sums every non-zero daily total across all branches and widens the caller's bounds
            // by ref to cover those days. For example, bounds of 5th to 6th with loads on the 3rd
            // and 8th come back as 3rd to 8th.
            double result = 0;
            foreach (var k1 in this.DicDetailTotals)
            {
                foreach (var k2 in k1.Value)
                {
                    foreach (var k3 in k2.Value)
                    {
                        foreach (var k4 in k3.Value)
                        {
                            var value = k4.Value.Sum(p => p.Value);
                            if (value == 0)
                                continue;

                            if (startTime > k4.Key)
                                startTime = k4.Key;
                            if (endTime < k4.Key)
                                endTime = k4.Key;
                            result += value;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>获取资源日期负荷合计(同时最早时间是从界面容器的开始时间与负荷数据的开始时间相比较取最小的值，最晚时间只取用负荷数据取最大的值)</summary>
        public Dictionary<double, Dictionary<DateTime, double>> GetResDateLoading(DateTime startDate)
        {
            // Merges totals across process-tech types and factories by group ID, so the same group
            // ID under two factories is summed into one series. Days before startDate are dropped,
            // there is no upper bound, and days with a zero total still appear.
            Dictionary<DateTime, double> resDateLoadings;
            Dictionary<double, Dictionary<DateTime, double>> dicResDateLoading = new Dictionary<double, Dictionary<DateTime, double>>();
            foreach (var d1 in DicDetailTotals.Values) //工艺段
            {
                foreach (var d2 in d1.Values) //工厂 
                {
                    foreach (var d3 in d2)  //资源组
                    {
                        if (!dicResDateLoading.TryGetValue(d3.Key, out resDateLoadings))
                        {
                            resDateLoadings = new Dictionary<DateTime, double>();
                            dicResDateLoading.Add(d3.Key, resDateLoadings);
                        }
                        foreach (var d4 in d3.Value)
                        {
                            if (d4.Key < startDate) //筛选负荷数据可能小于页面定义的24个月显示周期，此时如果在显示周期外也有负荷数据纳入负荷计算范围的话会造成可能多拉负荷数据问题
                                continue;

                            if (!resDateLoadings.ContainsKey(d4.Key))
                            {
                                resDateLoadings.Add(d4.Key, 0);
                            }
                            if (d4.Value.Any())
                            {
                                resDateLoadings[d4.Key] = resDateLoadings[d4.Key] + d4.Value.Sum(p => p.Value);
                            }
                        }
                    }
                }
            }
            return dicResDateLoading;
        }

        /// <summary>获取子资源日合计负荷</summary>
        public virtual double GetSubResourceLoading(DateTime date, double? subResourceId)
        {
            // A null ID reads key 0. The date must match a stored key exactly, normally midnight,
            // or the result is 0.
            var value = 0.0;
            if (DicSubResourceTotals.ContainsKey(subResourceId.GetValueOrDefault()))
            {
                if (DicSubResourceTotals[subResourceId.GetValueOrDefault()].ContainsKey(date))
                {
                    value = DicSubResourceTotals[subResourceId.GetValueOrDefault()][date];
                }
            }

            return value;
        }

        /// <summary>更新资源合计负荷数据</summary>
        protected void UpdateSubResourceTotals(double subResourceId, DateTime dateTime, double value)
        {
            // Only IDs above zero are recorded. Missing sub-resource and date slots are created on
            // demand, so this works even where InitDetailSpace made no slot.
            if (subResourceId > 0)
            {
                if (!DicSubResourceTotals.ContainsKey(subResourceId))
                {
                    DicSubResourceTotals.Add(subResourceId, new Dictionary<DateTime, double>());
                }
                if (!DicSubResourceTotals[subResourceId].ContainsKey(dateTime))
                {
                    DicSubResourceTotals[subResourceId].Add(dateTime, 0);
                }
                DicSubResourceTotals[subResourceId][dateTime] += value;
            }
        }
        #endregion

    }
}
