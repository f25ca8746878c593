/*
 * Works out per-day working time, load percentages and planned quantities for production tasks in
 * a simulation, and decides whether two tasks may be merged. GetDailyLoading asks the calendar
 * pool for each day's working duration between a task's start and end. GetFacilityDailyLoading
 * adds these durations up over all of a facility's tasks and turns them into a percentage of each
 * day's available time. GetDailyPlanQty spreads each active detail's standard plan amount over the
 * same days. GetEffBySchedule finds a provisional end time from the task's daily schedules before
 * fetching output data, and CanMergeTasks and CheckMergeTaskStatus hold the merge rules.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.Resources.ProcessTechTypes;

using CYVIVO.APS.Common;
using CYVIVO.APS.Common.Facilitys;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.Scheduling.DailySchedules;

namespace CYVIVO.APS.Simulations
{
    public partial class ProdTaskController : DataController
    {
        /// <summary>
        /// 获取任务班产产出数据
        /// key:调度日
        /// value:任务排班依任务时间切割后的时间段产量数据
        /// </summary>
        /// <param name="vp"></param>
        /// <returns></returns>
        public virtual Dictionary<double, double> GetEffBySchedule(ProductionTask vp)
        {
            var simulation = Sim;
            // If the task's resource is not in the facility map, an empty result is returned and
            // no schedule lookup happens.
            var fa = simulation.DicAllFacility.ContainsKey(vp.ResourceID) ? simulation.DicAllFacility[vp.ResourceID] : null;
            if (fa == null) return new Dictionary<double, double>();
            //任务开始到 今日新换算的结束时间
            //复产或中断中 的实际加模时间
            double notDoDuration = GetNotDoDurationOnFacility(vp, fa.ID);
            // 计算完第一部分之后，再从任务排程开始往后数这个时间，得到一个暂时的结束时间；
            var dailySchedules = Service.Resolve<DailyScheduleController>().GetDailyScheduleList(new List<string> { vp.ID });
            // The task must have at least one daily schedule, because Max on an empty sequence
            // throws.
            DateTime dailyScheduleEnd = dailySchedules.Max(x => x.ProductionDate);//计算结束时间使用的最大的 排班日
            //如果排班日大于计算日,按照计算日
            DateTime dailyScheduleNow = simulation.DateNow > dailyScheduleEnd.Date ? simulation.DateNow : simulation.DateNow.AddDays(1);
            if (vp.ProductionStartTime < dailyScheduleNow)
                notDoDuration += simulation.CalPool.CalculateWorkHours(fa.ID, vp.ProductionStartTime, dailyScheduleNow, false);
            // A non-positive duration becomes 0.1, so the offset end time still lies after the
            // production start.
            if (notDoDuration <= 0) notDoDuration = 0.1;
            DateTime endTime = simulation.CalPool.CalculateOffsetDateTime(fa.ID, vp.ProductionStartTime, notDoDuration, false);
            // The efficiency window runs from StartTime, not ProductionStartTime, up to the
            // derived end time.
            Dictionary<double, double> data = GetEffOnFacility(vp, vp.StartTime, endTime, fa);
            return data;
        }

        /// <summary>
        /// Gives each detail its share of the total load SAM × PlanAmount; for example, loads of 30
        /// and 10 give 0.75 and 0.25.
        /// </summary>
        Dictionary<string, double> GetDetailLoadingPercent(List<ProductionTaskDetail> details)
        {
            Dictionary<string, double> detailPercent = new Dictionary<string, double>();
            double sumLoad = details.Sum(x => x.SAM * x.PlanAmount);
            foreach (var d in details)
            {
                var dLoad = d.SAM * d.PlanAmount;
                detailPercent[d.ID] = dLoad / sumLoad;
            }
            return detailPercent;
        }

        /// <summary>
        /// 计算资源每日负荷
        /// </summary>
        public Dictionary<DateTime, double> GetFacilityDailyLoading(double faId)
        {
            var result = new Dictionary<DateTime, double>();
            // Every task assigned to this facility contributes hours to the per-date totals.
            var tasks = Sim.ProdTaskPool.GetResourceProductionTask(faId).ToList();

            foreach (var task in tasks)
            {
                // An executing task adds only its days before DateNow, so today and later days are
                // left out for it.
                bool isSkipToday = task.Status == TaskPlanStatus.Executing;
                var taskData = GetDailyLoading(task);
                foreach (var d in taskData)
                {
                    if (isSkipToday && d.Key >= Sim.DateNow) continue;

                    if (!result.ContainsKey(d.Key)) result[d.Key] = d.Value;
                    else result[d.Key] += d.Value;
                }
            }
            // The entries are copied to a list first, because changing dictionary values while
            // enumerating the dictionary itself would throw.
            var rrr = result.ToList();
            foreach (var x in rrr)
            {
                // Hours become a percentage of the day's calendar duration: 6 loaded hours on an
                // 8-hour day give 75. Days with no calendar time are set to 0.
                double sumC = Sim.CalPool.GetDayDuration(faId, x.Key, false);
                if (sumC == 0) result[x.Key] = 0;
                else
                    result[x.Key] = (result[x.Key] / sumC) * 100;
            }
            return result;
        }

        /// <summary>
        /// 生产任务的班负荷
        /// </summary>
        /// <param name="vp"></param>
        /// <param name="prevVp">拆分场景下一个组里的第一个对象</param>
        /// <returns></returns>
        public Dictionary<DateTime, double> GetDailyLoading(ProductionTask vp, ProductionTask prevVp = null)
        {
            // A production start that differs from the start marks a mould change, so counting
            // begins at production start.
            bool isMould = vp.ProductionStartTime != vp.StartTime;
            DateTime startDateTime = vp.StartTime;
            if (isMould) startDateTime = vp.ProductionStartTime; //上磨具后 有更改模时间
            var dataDurationByDate = Sim.CalPool.GetDailyDuration(vp.ResourceID, startDateTime, vp.EndTime);
            // The keys are snapshotted so that values can be overwritten inside the loop.
            var schedule = dataDurationByDate.Keys.ToList();
            //负数音视为0的时长
            foreach (var date in schedule)
            {
                double duration = dataDurationByDate[date];
                if (duration < 0)
                {
                    // Negative daily durations are clamped to zero so they cannot reduce totals.
                    duration = 0;
                }
                dataDurationByDate[date] = duration * 1;
            }
            return dataDurationByDate;
        }
        /// <summary>
        /// Returns detail ID → date → quantity, splitting each detail's StdPlanAmount in proportion
        /// to the daily working hours.
        /// </summary>
        public Dictionary<string,Dictionary<DateTime, double>> GetDailyPlanQty( ProductionTask task, ProductionTask prevVp = null) {
            if (task == null) return new Dictionary<string, Dictionary<DateTime, double>>();

            var dailyLoading = Sim.ProdTaskController.GetDailyLoading(task, prevVp);
            if (dailyLoading==null|| dailyLoading.Count <= 0) return new Dictionary<string, Dictionary<DateTime, double>>();
            var sumManHour = dailyLoading.Sum(p=>p.Value);
            var endDateTime = dailyLoading.Max(p => p.Key);
            // A zero total becomes 1 to avoid dividing by zero; then the earlier days round to 0
            // and the last day takes the whole amount.
            sumManHour = sumManHour == 0 ? 1 : sumManHour;
            var result = new Dictionary<string, Dictionary<DateTime, double>>();
            foreach (var detail in task.ActiveDetails)
            {
                result[detail.ID]= new Dictionary<DateTime, double>();
                var dealCount = 0d;
                foreach (var item in dailyLoading)
                {
                   var dQty =  0d;
                    //保证得出来的数量的 合等于总计划量
                    if (item.Key==endDateTime)
                    {
                        // The latest date gets whatever the earlier days left over, so a detail's
                        // quantities add up to StdPlanAmount. Example: hours 3, 3, 2 and an amount
                        // of 10 give Round(3.75)=4, then 4, then 10−8=2.
                        dQty = detail.StdPlanAmount - dealCount;
                    }
                    else
                    {
                        // Math.Round uses round-half-to-even by default, so 2.5 becomes 2.
                        dQty = Math.Round((item.Value / sumManHour) * detail.StdPlanAmount);
                        dealCount = dealCount + dQty;
                    }
                    result[detail.ID][item.Key] = dQty;
                }
            }
            return result;
        }
        /// <summary>
        /// 检查两个任务是否可以合并
        /// </summary>
        /// <param name="source">被合并任务</param>
        /// <param name="target">合并目标任务</param>
        /// <returns></returns>
        public virtual bool CanMergeTasks(ProductionTask source, ProductionTask target)
        {
            // No merge is allowed while the simulation is in a virtual state.
            if (Sim.IsVirtualState) return false;
            // Tasks are rejected if they are the same task, read-only, completed, combination
            // tasks, or differ in process tech type or assigned factory.
            if (
                source == target ||
                target.IsReadonly ||
                target.Status == TaskPlanStatus.Completed ||
                source.IsReadonly ||
                source.Status == TaskPlanStatus.Completed ||
                target.ProcessTechTypeId != source.ProcessTechTypeId ||
                target.AssignFactoryID != source.AssignFactoryID ||
                target.IsCombination ||
                source.IsCombination
                )
                return false;

            //计算物料需要匹配 如果是正负责钢对线型总任务的合并,不用匹配物料,验证订单必须相同。
            //订单要同 模具
            if (source.AlgorithmMarking == AlgorithmMarking.Combin &&
                (target.ProcessTechOrderIds.ItemsToString(",") != source.ProcessTechOrderIds.ItemsToString(",") ||
                target.MouldCode != source.MouldCode))
            {
                return false;
            }

            // The source's substitute-resource strategy on the target's resource must match the
            // target's: both the same positive ID, or both absent.
            var firstDetail = source.CaculateDetails.FirstOrDefault();
            if (firstDetail != null)
            {
                double strategyId = Sim.SubResPool.GetSubResStrategyId(firstDetail.CaculateItemID, firstDetail.ProcessTechID, target.ResourceID);
                if (strategyId > 0 && strategyId != target.SubResStrategysId
                    || strategyId == 0 && target.SubResStrategysId > 0)
                    return false;//合并走替代物料 多一条流程顺序和一条计算明细才符合逻辑上组批
            }
            // If the two tasks share a top-level order, they must also share at least one process
            // tech order ID.
            if (target.ActiveDetails.Select(p => p.TopOrderId).Intersect(
                source.ActiveDetails.Select(p => p.TopOrderId)).Any())
            {
                //订单条目 可能会合并到同一条流程
                if (!target.ProcessTechOrderIds.Intersect(source.ProcessTechOrderIds).Any())
                    return false;
            }

            return true;
        }
        protected virtual void CheckMergeTaskStatus(ProductionTask task)
        {
            // This is stricter than CanMergeTasks: a task must be unlocked, in Plan status and not
            // a combination task, or a ValidationException is thrown.
            if (task.IsLocked) throw new ValidationException(StringExtension.FormatArgs("计划[{0}]已锁定,不能合并".L10N(), task.Code));
            if (task.Status != TaskPlanStatus.Plan) throw new ValidationException(StringExtension.FormatArgs("计划[{0}]状态为[{1}],不能合并".L10N(), task.Code, task.Status.ToLabel()));
            if (task.IsCombination) throw new ValidationException("计划[{0}]为组合订单,不能合并".L10nFormat(task.Code));
        }
    }
}
