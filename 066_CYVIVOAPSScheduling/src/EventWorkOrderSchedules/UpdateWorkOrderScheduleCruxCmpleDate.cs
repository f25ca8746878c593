/*
 * Recalculates a plan task detail's crux completion date after one of its EventWorkOrderSchedule
 * records is submitted. Invoke loads the detail through PlanTaskController and does nothing if
 * none is found. On Save it recalculates only under the date condition below; for any other action
 * it recalculates every time. GetCalculateMaxDate reloads the detail's event schedules, keeps the
 * Crux ones, and FindMaxDate returns the latest date among them, which is then written to the
 * detail and saved through RepositoryFactory.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CYVIVO.APS.CriticalEvents;
using CYVIVO.APS.Scheduling.PlanTasks;
using CYVIVO.Domain;
namespace CYVIVO.APS.Scheduling.EventWorkOrderSchedules
{
    /// <summary>
    /// 更新关键事件完成期
    /// </summary>
    [DisplayName("更新计划明细事件完成期")]
    [Description("保存工单事件进度时更计划明细关键事件完成期")]
    public class UpdateWorkOrderScheduleCruxCmpleDate : OnSubmitted<EventWorkOrderSchedule>
    {
        protected override void Invoke(EventWorkOrderSchedule eventWorkOrderSchedule,
           EntitySubmittedEventArgs e)
        {
            // 获取要保存的EventWorkOrderSchedule完成时间min
            DateTime? effectiveComplateDate = eventWorkOrderSchedule.GetEffectiveCompleteDate();

            // 获取计划明细
            var planTaskDetailId = eventWorkOrderSchedule.PlanTaskDetailId;
            // Looked up by the submitted schedule's PlanTaskDetailId; a null result skips all
            // recalculation.
            var planTaskDetail = AppRuntime.Service.Resolve<PlanTaskController>().GetPlanTaskDetail(planTaskDetailId);

            if (planTaskDetail != null)
            {
                // 判断完成时间是否大于计划表中关键工序完成时间
                var CruxCompleteDate = planTaskDetail.CruxCompleteDate;
                // On save, recalculation happens when the detail has no completion date yet, or
                // when the new effective date reaches it. A null stored date is always recalculated,
                // and a null effective date never compares true.
                if (e.Action == SubmitAction.Save)
                {
                    //要保存的完成时间 >= 计划表中关键工序完成时间 , 则重新查询关键工序完成时间：max（计划完成时间，实际完成时间），修改计划明细表
                    // Example: stored 5 May, effective 7 May, so recalculate. Effective 3 May
                    // leaves 5 May as it is.
                    if (CruxCompleteDate == null || effectiveComplateDate >= CruxCompleteDate)
                    {
                        var maxDate = GetCalculateMaxDate(planTaskDetail);
                        // The new value may be null when no crux schedule carries a date, which
                        // clears the stored date.
                        planTaskDetail.CruxCompleteDate = maxDate;
                        RepositoryFactory.Save(planTaskDetail);
                    }
                }
                else
                {
                    // Every action other than Save takes this branch and recalculates without
                    // comparing dates.
                    var maxDate = GetCalculateMaxDate(planTaskDetail);
                    planTaskDetail.CruxCompleteDate = maxDate;
                    RepositoryFactory.Save(planTaskDetail);
                }
            }
        }

        private DateTime? GetCalculateMaxDate(PlanTaskDetail planTaskDetail)
        {
            //获取关键事件集合
            var eventWorkOrderScheduleList =
                AppRuntime.Service.Resolve<EventWorkOrderScheduleController>().GetEventWorkOrderScheduleList(planTaskDetail.Id);
            // Only Crux node schedules count toward the maximum; the others from the same detail
            // are dropped.
            var eventScheduleList = eventWorkOrderScheduleList.Where(p => p.CriticalNodeType == CriticalNodeType.Crux).ToList();
            //获取集合中计划完成时间和实际完成时间的最大值 
            var maxDate = FindMaxDate(eventScheduleList);
            return maxDate;
        }

        /// <summary>
        /// For each schedule, the actual finish date is used if present, otherwise the plan finish
        /// date, and schedules with neither are skipped. Example: A has actual 3 May and plan 9
        /// May, so 3 May is used; B has only plan 6 May; C has neither. The result is 6 May,
        /// because A's later plan date is ignored once it has an actual date.
        /// </summary>
        private DateTime? FindMaxDate(List<EventWorkOrderSchedule> lsEventWorkOrderSchedule)
        {
            DateTime? Approach = null;
            List<DateTime> ls = new List<DateTime>();
            if (lsEventWorkOrderSchedule.Count > 0)
            {
                foreach (var item in lsEventWorkOrderSchedule)
                {
                    if (item.ActualFinishDate != null) //存在实际完工时间 
                    {
                        ls.Add(item.ActualFinishDate.Value);
                    }
                    else if (item.PlanFinishDate != null)
                    {
                        ls.Add(item.PlanFinishDate.Value);
                    }
                }
            }
            //取集合中的最大时间
            if (ls.Count > 0)
                Approach = ls.Max();
            // Null when the list is empty or no schedule has either date.
            return Approach;
        }
    }
}
