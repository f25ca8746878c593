/*
 * Runs after an EventSchedule is submitted and recomputes CruxCompleteDate on its process tech
 * order. It acts only when the schedule has an effective complete date and its CriticalNodeType is
 * BeforeProducting. The new value is the latest finish date across all of the order's
 * BeforeProducting schedules, fetched from CriticalEventController. The order is then saved. On an
 * edit, the recompute is skipped when the new date is earlier than the stored one.
 */
using CYVIVO.Domain;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace CYVIVO.APS.CriticalEvents
{
    [DisplayName("更新制程工艺单关键事件完成期")]
    [Description("保存事件进度时更新制程工艺单关键事件完成期")]
    public class UpdateProcessTechOrderCruxCmpleDate : OnSubmitted<EventSchedule>
    {
        protected override void Invoke(EventSchedule entity, EntitySubmittedEventArgs e)
        {
            DateTime? date = entity.GetEffectiveCompleteDate();
            // A schedule with no effective date, or one of another node type, leaves the order
            // untouched.
            if (date == null || entity.CriticalNodeType != CriticalNodeType.BeforeProducting) return;
            double techOrderId = entity.ProcessTechOrderId;
            ProcessTechOrders.ProcessTechOrder techOrder = AppRuntime.Service.Resolve<CriticalEventController>().GetProcessTechOrderById(techOrderId);
            // If no order matches the id, nothing happens.
            if (techOrder != null)
            {
                DateTime? cruxCompleteDate = techOrder.CruxCompleteDate;
                // On edit, the order is recalculated when the stored date is still null or the new
                // date reaches or passes it. A date moved earlier leaves the stored maximum unchanged.
                if (e.Action == SubmitAction.Modified)//判断是编辑事件进度列表
                {
                    if (cruxCompleteDate == null || date >= cruxCompleteDate)
                    {
                        DateTime? max = GetCalculateMaxDate(techOrder);
                        techOrder.CruxCompleteDate = max;
                        RepositoryFactory.Save(techOrder);
                    }
                }
                else
                {
                    // Every submit action other than Modified recomputes and saves without
                    // comparing dates.
                    DateTime? max = GetCalculateMaxDate(techOrder);
                    techOrder.CruxCompleteDate = max;
                    RepositoryFactory.Save(techOrder);
                }
            }

        }

        private DateTime? GetCalculateMaxDate(ProcessTechOrders.ProcessTechOrder techOrder)
        {
            // All schedules of the order are fetched again and filtered to BeforeProducting, so
            // other node types never affect the date.
            List<EventSchedule> list = AppRuntime.Service.Resolve<CriticalEventController>().GetEventScheduleList(techOrder.Id).Where(p => p.CriticalNodeType == CriticalNodeType.BeforeProducting).ToList();
            DateTime? date = FindMaxDate(list);
            return date;
        }

        private DateTime? FindMaxDate(List<EventSchedule> lsEventSchedule)
        {
            DateTime? result = null;
            List<DateTime> items = new List<DateTime>();
            if (lsEventSchedule.Count > 0)
            {
                foreach (EventSchedule schedule in lsEventSchedule)
                {
                    // An actual finish date wins over a plan date, and schedules with neither date
                    // are skipped. Example: A has actual day 10 and plan day 12, B has only plan
                    // day 15, and C has neither. Items become [10, 15] and the result is day 15.
                    if (schedule.ActualFinishDate.HasValue)
                    {
                        items.Add(schedule.ActualFinishDate.Value);
                    }
                    else if (schedule.PlanFinishDate.HasValue)
                    {
                        items.Add(schedule.PlanFinishDate.Value);
                    }
                }
            }

            // With no usable dates the result is null, and that null is then written to
            // CruxCompleteDate.
            if (items.Count > 0)
                result = items.Max();
            return result;
        }
    }
}
