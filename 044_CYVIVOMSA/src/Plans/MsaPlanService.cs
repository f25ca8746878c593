using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.Equipments.Configs;
using CYVIVO.Core.Common.Service;
using CYVIVO.Common.Configs;
using CYVIVO.Data;
using CYVIVO.Domain.Validation;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core.Common;
using CYVIVO.MSA.StabilityAnalysis;
using CYVIVO.Domain;
using CYVIVO.MSA.DeviationAnalysis;
using CYVIVO.Common.Catalogs;
using CYVIVO.Equipments.EquipModels;
using EquipModel = CYVIVO.Equipments.EquipModels.EquipModel;
using CYVIVO.Data.Transaction;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System;
using CYVIVO.MSA.Common;
using System.Linq.Expressions;
using CYVIVO.MSA.LinearAnalysis;
using CYVIVO.MSA.GrrAnalysis;
using CommonConfigs = CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.EMS.Equipments.Models;

namespace CYVIVO.MSA.Plans
{
    public class MsaPlanService : DomainService
    {
        private readonly MsaPlanDao _msaPlanDao;
        /// <summary>
        /// The generate services build one bill per period date in GeneratePlan. The matching bill
        /// DAOs save those bills and query them again in GetMsaAnalysisBill and SaveMsaPlan.
        /// </summary>
        private readonly StabilityAnalysisGenerateService _stabilityAnalysisGenerateService;
        private readonly DeviationAnalysisGenerateService _deviationAnalysisGenerateService;
        private readonly StabilityAnalysisBillDao _stabilityAnalysisBillDao;
        private readonly DeviationAnalysisBillDao _deviationAnalysisBillDao;
        private readonly PlanVerifierDao _planVerifierDao;
        private readonly LinearAnalysisGenerateService _linearAnalysisGenerateService;
        private readonly LinearAnalysisBillDao _linearAnalysisBillDao;

        private readonly GrrAnalysisGenerateService _grrAnalysisGenerateService;
        private readonly GrrAnalysisBillDao _grrAnalysisBillDao;

        /// <summary>
        /// Receives the plan DAO, the verifier DAO, and the per-dimension bill DAOs and generate
        /// services, ten in all, and stores each one unchanged.
        /// </summary>
        public MsaPlanService(
           MsaPlanDao msaPlanDao, StabilityAnalysisGenerateService stabilityAnalysisGenerateService,
           DeviationAnalysisGenerateService deviationAnalysisGenerateService, StabilityAnalysisBillDao stabilityAnalysisBillDao,
           DeviationAnalysisBillDao deviationAnalysisBillDao, PlanVerifierDao planVerifierDao,
           LinearAnalysisGenerateService linearAnalysisGenerateService, LinearAnalysisBillDao linearAnalysisBillDao,
           GrrAnalysisGenerateService grrAnalysisGenerateService, GrrAnalysisBillDao grrAnalysisBillDao
        )
        {
            _msaPlanDao = msaPlanDao;
            _stabilityAnalysisGenerateService = stabilityAnalysisGenerateService;
            _deviationAnalysisGenerateService = deviationAnalysisGenerateService;
            _stabilityAnalysisBillDao = stabilityAnalysisBillDao;
            _deviationAnalysisBillDao = deviationAnalysisBillDao;
            _planVerifierDao = planVerifierDao;
            _linearAnalysisGenerateService = linearAnalysisGenerateService;
            _linearAnalysisBillDao = linearAnalysisBillDao;
            _grrAnalysisGenerateService = grrAnalysisGenerateService;
            _grrAnalysisBillDao = grrAnalysisBillDao;
        }

        /// <summary>
        /// 获取计划编码
        /// </summary>
        /// <returns></returns>
        public virtual string GetMsaPlanCode()
        {
            // The number rule is looked up by the MsaPlan type. A missing config, or a config
            // without BacodeRule, stops here with a ValidationException and no code is generated.
            CommonConfigs.NoConfigValue numberRuleConfig = ConfigService.GetConfig(new CommonConfigs.NoConfig(), typeof(MsaPlan));
            if (numberRuleConfig == null || numberRuleConfig.BacodeRule == null)
                throw new ValidationException("未找到类别号编码生成规则,请检查规则配置".L10N());
            // Requests exactly one segment from the rule and returns the first one, or null if the
            // controller returns none.
            return AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(numberRuleConfig.BacodeRule, 1, null).FirstOrDefault();
        }

        /// <summary>
        /// 获取分析维度列表
        /// </summary>
        /// <param name="msaType"></param>
        /// <returns></returns>
        public virtual List<AnalysisDimension> GetAnalysisDimensionType(int msaType)
        {
            List<AnalysisDimension> result = new List<AnalysisDimension>();
            // Only 0 selects the measuring-system dimensions; every other value, negatives
            // included, takes the attribute-system branch and yields just Consistency.
            // GeneratePlan rejects Consistency with a ValidationException, and GetMsaAnalysisBill
            // returns an empty list for it.
            if (msaType == 0)
            {//测量系统
                result.Add(AnalysisDimension.Stability);
                result.Add(AnalysisDimension.Deviation);
                result.Add(AnalysisDimension.Linear);
                result.Add(AnalysisDimension.Grr);
            }
            else
            {//属性系统
                result.Add(AnalysisDimension.Consistency);
            }
            return result;
        }

        /// <summary>
        /// 获取测量设备台账列表
        /// 器具分类为计量器具
        /// </summary>
        /// <param name="pagingInfo"></param>
        /// <param name="keyword"></param>
        /// <returns></returns>
        public virtual EntityList<EquipAccount> GetMeasuringEquipAccount(PagingInfo pagingInfo, string keyword)
        {
            EquipModelEquipmentCategoryConfigValue eqmtCategoryConfig = ConfigService.GetConfig(new EquipModelEquipmentCategoryConfig(), typeof(EquipModel));
            // Despite its name, id holds the Catalog entity fetched by the configured metering id,
            // and that entity is what gets passed to the DAO together with the paging and keyword.
            var id = Domain.RF.GetById<Catalog>(eqmtCategoryConfig.EquipmentMeteringIds);
            return _msaPlanDao.GetMeasuringEquipAccount(id, pagingInfo, keyword);
        }

        /// <summary>
        /// 获取评价人数
        /// </summary>
        /// <param name="id">msa计划Id</param>
        /// <returns>评价人数</returns>
        public virtual int GetJudgeQty(double id)
        {
            // Passes the plan id straight to the verifier DAO; no plan lookup or existence check
            // happens here.
            return _planVerifierDao.GetJudgeQty(id);
        }


        /// <summary>
        /// 验证生成计划
        /// </summary>
        /// <param name="msaPlan"></param>
        private void ValidationGeneratePlan(MsaPlan msaPlan)
        {
            // Verifiers are looked up through the DAO by plan id rather than read from
            // msaPlan.VerifierList, so this check depends on what the DAO returns for that id.
            var planVerifierList = _planVerifierDao.FindMany(c => c.MsaPlanId == msaPlan.Id, null, null);
            if (planVerifierList.IsNullOrEmpty())
                throw new ValidationException("评价人不能为空！".L10N());
        }

        /// <summary>
        /// 生成计划的方法，检查计划是否有错误，如果没有错误
        /// 就根据生成时间和计划周期拆分时间，然后生成分析单据
        /// </summary>
        /// <param name="msaPlan"></param>
        public virtual void GeneratePlan(MsaPlan msaPlan)
        {
            // Validation runs first, so a plan without verifiers fails before any bill is built.
            ValidationGeneratePlan(msaPlan);

            EntityList<StabilityAnalysisBill> stabilityAnalysisBillList = new EntityList<StabilityAnalysisBill>();
            EntityList<DeviationAnalysisBill> deviationAnalysisBillList = new EntityList<DeviationAnalysisBill>();
            EntityList<LinearAnalysisBill> linearAnalysisBillList = new EntityList<LinearAnalysisBill>();
            EntityList<GrrAnalysisBill> grrAnalysisBillList = new EntityList<GrrAnalysisBill>();

            // Child data is loaded onto the plan before VerifierList is counted. The count must
            // equal JudgeQty exactly; for example, three listed verifiers against a JudgeQty of 2
            // throws.
            msaPlan.GetAllChildData<MsaPlan, PlanVerifier>(false);
            if (msaPlan.VerifierList.Count != msaPlan.JudgeQty)
                throw new ValidationException("评价人数和评级人列表数据不一致".L10N());
            //按照生成时间和计划时间拆分单据
            List<DateTime> periodTimeList = SplitDateRange(msaPlan.PlanStartTime, msaPlan.PlanEndTime, msaPlan.MsaPlanPeriodType.Value, msaPlan.Period);

            // MsaPlanPeriodType.Value above throws InvalidOperationException when the period type
            // is unset. Every path through SplitDateRange that returns normally adds at least one
            // date before returning.
            if (periodTimeList.IsNullOrEmpty())
            {
                throw new ValidationException("计划周期设置不对，请检查！".L10N());
            }

            //分析维度如果是稳定性，循环时间列表，进行稳定性生成
            if (msaPlan.AnalysisDimension == AnalysisDimension.Stability)
            {
                // Exactly one branch runs, so only one of the four bill lists is filled. Each date
                // becomes one bill; for example, three period dates give three stability bills.
                periodTimeList.ForEach(date =>
                {
                    stabilityAnalysisBillList.Add(_stabilityAnalysisGenerateService.GenerateSingle(msaPlan, date));
                });
            }
            else if (msaPlan.AnalysisDimension == AnalysisDimension.Deviation)
            {
                periodTimeList.ForEach(date =>
                {
                    deviationAnalysisBillList.Add(_deviationAnalysisGenerateService.GenerateSingle(msaPlan, date));
                });
            }
            else if (msaPlan.AnalysisDimension == AnalysisDimension.Linear)
            {
                periodTimeList.ForEach(date =>
                {
                    linearAnalysisBillList.Add(_linearAnalysisGenerateService.GenerateSingle(msaPlan, date));
                });
            }
            else if (msaPlan.AnalysisDimension == AnalysisDimension.Grr)
            {
                periodTimeList.ForEach(date =>
                {
                    grrAnalysisBillList.Add(_grrAnalysisGenerateService.GenerateSingle(msaPlan, date));
                });
            }
            else
            {
                // Any other dimension, such as Consistency, throws here, before the plan flag is
                // set or anything is saved.
                throw new ValidationException("待开发".L10N());
            }

            // The flag is set on the in-memory plan before the transaction, so the plan save below
            // stores it. SaveMsaPlan reads it to decide whether to sync open bills.
            msaPlan.IsPlanGenerated = true;

            using (var transactionScope =
                DbAccesserFactory.TransactionScope("QMS", IsolationLevel.Unspecified))
            {
                // The plan and its bills are saved inside the same QMS scope, and Complete is
                // reached only after every save returns. Empty lists are skipped, so only the
                // filled dimension's DAO is called.
                _msaPlanDao.Save(msaPlan);
                //保存稳偏重复性单据
                if (deviationAnalysisBillList.IsNotEmpty()) _deviationAnalysisBillDao.Save(deviationAnalysisBillList);
                //保存稳定性分析的单据
                if (stabilityAnalysisBillList.IsNotEmpty()) _stabilityAnalysisBillDao.Save(stabilityAnalysisBillList);

                //保存线性化单据
                if (linearAnalysisBillList.IsNotEmpty()) _linearAnalysisBillDao.Save(linearAnalysisBillList);

                if (grrAnalysisBillList.IsNotEmpty())
                    _grrAnalysisBillDao.Save(grrAnalysisBillList);

                transactionScope.Complete();
            }
        }

        /// <summary>
        /// 将生成时间段按照周期类型拆分
        /// </summary>
        /// <returns></returns>
        private List<DateTime> SplitDateRange(DateTime beginDate, DateTime? endDate, MsaPlanPeriodType periodType, int period)
        {
            // Returns the start date of each period to generate. Single ignores endDate and yields
            // only beginDate; Day steps forward by period days. Week, Month and Year first group
            // every day of the range by a calendar key, then step through the groups period at a
            // time.
            List<DateTime> result = new List<DateTime>();

            //如果生成时间跨度是单次，结果集里面就只有开始时间
            if (periodType == MsaPlanPeriodType.Single)
            {
                result.Add(beginDate);
            }
            else
            {
                //否则，需要按照时间/星期/月/年，进行分组，同时也要考虑周期的间距
                // 进行时间段的拆分
                if (periodType == MsaPlanPeriodType.Day)
                {
                    if (!endDate.HasValue)
                        throw new ValidationException("计划结束时间不能为空".L10N());
                    //同为天则直接按照分段周期数划分
                    bool beforeEnd = true;
                    // Day mode always adds beginDate first, then stops once the next step reaches
                    // or passes endDate, so endDate itself is never added. Example: the 1st to the
                    // 10th with period 3 gives the 1st, 4th and 7th; the step to the 10th equals
                    // endDate and ends the loop. Comparisons include the time of day.
                    DateTime tempDate = beginDate;
                    while (beforeEnd)
                    {
                        result.Add(tempDate);
                        tempDate = tempDate.AddDays(period);
                        if (tempDate == endDate.Value)
                            beforeEnd = false;

                        if (tempDate > endDate.Value)
                            beforeEnd = false;
                    }
                }
                else //如果间隔类型为周、月、年,先按照当天拆分
                {
                    if (!endDate.HasValue)
                        throw new ValidationException("计划结束时间不能为空".L10N());

                    List<PeriodData> dayList = new List<PeriodData>();
                    GregorianCalendar gc = new GregorianCalendar(GregorianCalendarTypes.Localized);
                    // Walks every day from beginDate to endDate inclusive. The Exists checks keep
                    // only the first day seen for each key, so each group's Value is its earliest
                    // date inside the range. The first group therefore starts at beginDate itself,
                    // not at the start of its calendar period.
                    for (DateTime tempDate = beginDate; tempDate <= endDate; tempDate = tempDate.AddDays(1))
                    {
                        int weekOfYear = 0;
                        if (periodType == MsaPlanPeriodType.Week)
                        {
                            // Weeks start on Monday, and under CalendarWeekRule.FirstDay week 1
                            // begins on 1 January. A Monday-based week that crosses the new year
                            // therefore gets two keys, one per year, and each key can yield a
                            // date.
                            weekOfYear = gc.GetWeekOfYear(tempDate, CalendarWeekRule.FirstDay, DayOfWeek.Monday);
                            string yearAndWeek = tempDate.Year + "-" + weekOfYear;
                            if (!dayList.Exists(c => c.Key == yearAndWeek))
                            {
                                dayList.Add(new PeriodData() { Key = yearAndWeek, Value = tempDate });
                            }
                        }
                        else if (periodType == MsaPlanPeriodType.Month)
                        {
                            // Months are keyed as year-month. For example, a range from 15 March
                            // to 10 May gives keys for March, April and May, with values 15 March,
                            // 1 April and 1 May.
                            string yearAndMonth = tempDate.ToString("yyyy-MM");
                            if (!dayList.Exists(c => c.Key == yearAndMonth))
                            {
                                dayList.Add(new PeriodData() { Key = yearAndMonth, Value = tempDate });
                            }
                        }
                        else if (periodType == MsaPlanPeriodType.Year)
                        {
                            // One key per calendar year: the first value is beginDate and any
                            // later values are 1 January.
                            var year = tempDate.Year.ToString();

                            if (!dayList.Exists(c => c.Key == year.ToString()))
                            {
                                dayList.Add(new PeriodData() { Key = year.ToString(), Value = tempDate });
                            }
                        }
                    }
                    //从dayList集合里面的第一个开始循环，循环的时候，条件是index小于数组的长度
                    var periodData = dayList.First();
                    // dayList is empty when beginDate is after endDate, and First above then
                    // throws InvalidOperationException. Each pass adds the current group's date
                    // and jumps period groups ahead, stopping once the index reaches or passes the
                    // group count. Example: five monthly groups with period 2 visit indexes 0, 2
                    // and 4; the next index, 6, exceeds 5 and the loop ends.
                    while (true)
                    {
                        result.Add(periodData.Value);
                        // The position is found again by key on each pass; keys are unique in
                        // dayList, so this is the index of the current group.
                        var index = dayList.FindIndex(c => c.Key == periodData.Key);
                        index += period;
                        if (index == dayList.Count)
                            break;
                        if (index > dayList.Count) break;
                        periodData = dayList[index];
                    }
                }
            }

            return result;
        }

        public virtual EntityList<MsaAnalysisBillBase> GetMsaAnalysisBill(double msaPlanId, PagingInfo pagingInfo, IList<OrderInfo> sortInfo)
        {
            EntityList<MsaAnalysisBillBase> result = new EntityList<MsaAnalysisBillBase>();
            var msaPlan = _msaPlanDao.GetById(msaPlanId);
            // An unknown plan id yields an empty list rather than an exception, and so does any
            // dimension without a branch below, such as Consistency.
            if (msaPlan == null)
                return result;

            if (msaPlan.AnalysisDimension == AnalysisDimension.Stability)
            {
                // Each bill DAO returns its bills typed as MsaAnalysisBillBase, so one return type
                // covers all dimensions. Sorting and paging are passed through unchanged.
                result = _stabilityAnalysisBillDao.GetBaseList(msaPlan.Id, sortInfo, pagingInfo);
            }
            else if (msaPlan.AnalysisDimension == AnalysisDimension.Deviation)
            {
                result = _deviationAnalysisBillDao.GetBaseList(msaPlan.Id, sortInfo, pagingInfo);
            }
            else if (msaPlan.AnalysisDimension == AnalysisDimension.Linear)
            {
                result = _linearAnalysisBillDao.GetBaseList(msaPlan.Id, sortInfo, pagingInfo);
            }
            else if (msaPlan.AnalysisDimension == AnalysisDimension.Grr)
            {
                result = _grrAnalysisBillDao.GetBaseList(msaPlan.Id, sortInfo, pagingInfo);
            }

            return result;
        }

        public virtual MsaPlan SaveMsaPlan(MsaPlan msaPlan)
        {
            // The lists start empty, so when the plan has not been generated the transaction below
            // saves only the plan.
            EntityList<StabilityAnalysisBill> stabilityAnalysisBillList = new EntityList<StabilityAnalysisBill>();
            EntityList<DeviationAnalysisBill> deviationAnalysisBillList = new EntityList<DeviationAnalysisBill>();
            EntityList<LinearAnalysisBill> linearAnalysisBillList = new EntityList<LinearAnalysisBill>();
            EntityList<GrrAnalysisBill> grrAnalysisBillList = new EntityList<GrrAnalysisBill>();

            //如果计划生成过，就会将修改的计划的数据同步到这个计划对应的所有单据里面
            if (msaPlan.IsPlanGenerated)
            {
                //稳定性
                if (msaPlan.AnalysisDimension == AnalysisDimension.Stability)
                {
                    stabilityAnalysisBillList = _stabilityAnalysisBillDao.FindMany(c => c.MsaPlanId == msaPlan.Id
                    && (c.AnalysisStatus == AnalysisStatus.Doing || c.AnalysisStatus == AnalysisStatus.ToDo), null, null);
                    if (stabilityAnalysisBillList.IsNotEmpty())
                        stabilityAnalysisBillList.ForEach(c =>
                        {
                            c.MsaConstId = msaPlan.MsaConstId;
                            c.MsaJudgeRuleId = msaPlan.MsaJudgeRuleId;
                            c.RefValue = Convert.ToDouble(msaPlan.ReferenceValue);
                            c.Precision = msaPlan.Precision;
                        });
                }
                else if (msaPlan.AnalysisDimension == AnalysisDimension.Deviation)
                {
                    deviationAnalysisBillList = _deviationAnalysisBillDao.FindMany(c => c.MsaPlanId == msaPlan.Id
                    && (c.AnalysisStatus == AnalysisStatus.Doing || c.AnalysisStatus == AnalysisStatus.ToDo), null, null);
                    if (deviationAnalysisBillList.IsNotEmpty())
                        deviationAnalysisBillList.ForEach(c =>
                        {
                            c.MsaConstId = msaPlan.MsaConstId;
                            c.MsaJudgeRuleId = msaPlan.MsaJudgeRuleId;
                            c.SampleName = msaPlan.SampleName;
                            c.RefValue = Convert.ToDouble(msaPlan.ReferenceValue);
                            c.LimitUpper = msaPlan.LimitUpper;
                            c.LimitSpecifica = msaPlan.LimitSpecifica;
                            c.LimitLower = msaPlan.LimitLower;
                            c.PublicErrand = msaPlan.PublicErrand;
                            c.SampleQty = msaPlan.SampleQty;
                            c.HistogramGroups = msaPlan.HistogramGroups;
                            c.MeasureQty = msaPlan.MeasureQty;
                            // The null check runs inside the per-bill loop, so a plan with no open
                            // bills saves even when TvCalMethod is null. With open bills, the
                            // exception is thrown before the transaction starts and nothing is
                            // saved; the linear branch behaves the same way.
                            c.TvCalMethod = msaPlan.TvCalMethod ?? throw new ValidationException("TV计算方法不能为空".L10N());
                            c.ProcessVariation = msaPlan.ProcessVariation;
                            c.ConfidenceDegree = msaPlan.ConfidenceDegree;
                            c.Precision = msaPlan.Precision;
                        });
                }
                else if (msaPlan.AnalysisDimension == AnalysisDimension.Linear)
                {
                    linearAnalysisBillList = _linearAnalysisBillDao.FindMany(c => c.MsaPlanId == msaPlan.Id
                    && (c.AnalysisStatus == AnalysisStatus.Doing || c.AnalysisStatus == AnalysisStatus.ToDo), null, null);
                    if (linearAnalysisBillList.IsNotEmpty())
                        linearAnalysisBillList.ForEach(c =>
                        {
                            c.SampleName = msaPlan.SampleName;
                            c.SampleQty = msaPlan.SampleQty;
                            c.MeasureQty = msaPlan.MeasureQty;
                            c.ProcessVariation = msaPlan.ProcessVariation;
                            c.ConfidenceDegree = msaPlan.ConfidenceDegree;
                            c.TvCalMethod = msaPlan.TvCalMethod ?? throw new ValidationException("TV计算方法不能为空".L10N());
                            // Linear bills also receive the plan id, person on duty, equipment
                            // account and unit, fields that the stability and deviation branches
                            // leave as they are.
                            c.MsaPlanId = msaPlan.Id;
                            c.PersonOnDutyId = msaPlan.PersonOnDutyId;
                            c.MsaConstId = msaPlan.MsaConstId;
                            c.MsaJudgeRuleId = msaPlan.MsaJudgeRuleId;
                            c.EquipAccountId = msaPlan.EquipAccountId;
                            if (c.AnalysisStatus != AnalysisStatus.Doing) c.AnalysisStatus = AnalysisStatus.ToDo;
                            c.UnitId = msaPlan.UnitId;
                            c.Precision = msaPlan.Precision;
                        });
                }
                else if (msaPlan.AnalysisDimension == AnalysisDimension.Grr)
                {
                    grrAnalysisBillList = _grrAnalysisBillDao.FindMany(c => c.MsaPlanId == msaPlan.Id
                    && (c.AnalysisStatus == AnalysisStatus.Doing || c.AnalysisStatus == AnalysisStatus.ToDo), null, null);
                    if (grrAnalysisBillList.IsNotEmpty())
                        grrAnalysisBillList.ForEach(c =>
                        {
                            c.SampleName = msaPlan.SampleName;
                            c.SampleQty = msaPlan.SampleQty;
                            c.MeasureQty = msaPlan.MeasureQty;
                            c.ProcessVariation = msaPlan.ProcessVariation;
                            // GRR bills take TvCalMethod as it is, null included, and they are the
                            // only bills here that receive JudgeQty.
                            c.TvCalMethod = msaPlan.TvCalMethod;
                            c.MsaPlanId = msaPlan.Id;
                            c.PersonOnDutyId = msaPlan.PersonOnDutyId;
                            c.MsaConstId = msaPlan.MsaConstId;
                            c.MsaJudgeRuleId = msaPlan.MsaJudgeRuleId;
                            c.EquipAccountId = msaPlan.EquipAccountId;
                            if (c.AnalysisStatus != AnalysisStatus.Doing) c.AnalysisStatus = AnalysisStatus.ToDo;
                            c.UnitId = msaPlan.UnitId;
                            c.Precision = msaPlan.Precision;
                            c.JudgeQty = msaPlan.JudgeQty;
                        });
                }
            }

            //保存操作
            using (var transactionScope =
                   DbAccesserFactory.TransactionScope("QMS", IsolationLevel.Unspecified))
            {

                // The plan is saved whether or not it was generated. Each bill list is saved only
                // when the sync above filled it, and all of this runs within one QMS scope that is
                // completed after the last save.
                _msaPlanDao.Save(msaPlan);

                if (stabilityAnalysisBillList.IsNotEmpty())
                    _stabilityAnalysisBillDao.Save(stabilityAnalysisBillList);

                if (deviationAnalysisBillList.IsNotEmpty())
                    _deviationAnalysisBillDao.Save(deviationAnalysisBillList);

                if (linearAnalysisBillList.IsNotEmpty())
                    _linearAnalysisBillDao.Save(linearAnalysisBillList);

                if (grrAnalysisBillList.IsNotEmpty())
                    _grrAnalysisBillDao.Save(grrAnalysisBillList);

                transactionScope.Complete();
            }

            // Returns the same instance that was passed in, after it has been saved.
            return msaPlan;
        }

        public virtual EntityList<MsaPlan> GetMsaPlanList(MsaPlansCriteria criteria)
        {
            // The criteria go straight to the plan DAO without any filtering here.
            return _msaPlanDao.GetMsaPlanList(criteria);
        }
        /// <summary>
        /// 以年为周期取，没有月天周
        /// 以月为周期取，有年月
        /// 以周为周期取，有年月周
        /// 以天为周期取，有年月周天
        /// </summary>
        private class PeriodData
        {
            /// <summary>
            /// Grouping key: year-week for Week, yyyy-MM for Month, or the year alone for Year.
            /// SplitDateRange keeps these keys unique within its list.
            /// </summary>
            public string Key { get; set; }
            /// <summary>
            /// The earliest date within the requested range that carries this key. It becomes a
            /// period start date when the stepping loop lands on it.
            /// </summary>
            public DateTime Value { get; set; }
        }
    }
}
