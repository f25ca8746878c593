/*
 * Supplies replacement text for the DevExpress WPF scheduler's interface strings by overriding the
 * single lookup method of SchedulerControlLocalizer. The scheduler asks its localizer for a string
 * by SchedulerControlStringId. The override maps a fixed set of ids to Chinese literals, passes
 * each literal through the L10N extension, and returns whatever that call yields. Ids with no case
 * here go back to the base localizer, so they keep the library's own text. The class holds no
 * state, so the result for an id depends only on the id and on what L10N returns.
 */
using System;
#region Using Directives

using DevExpress.Xpf.Ribbon;
using DevExpress.Xpf.Scheduler;

#endregion

namespace CYVIVO.Dev.Localization
{
    /// <summary>
    /// Declares no fields or constructor of its own. All of its behavior is the override below, and
    /// everything else is inherited from SchedulerControlLocalizer. It only takes effect once the
    /// scheduler is set up to use an instance of it in place of the default localizer.
    /// </summary>
    public class XpfScheduleLocalizer : SchedulerControlLocalizer
    {
        /// <summary>
        /// Resolves one id in a single switch. A matched id returns the result of calling L10N on
        /// its literal, and any other id falls through to the base method. For example,
        /// SchedulerControlStringId.OK yields L10N applied to its literal. An id with no case here
        /// returns exactly what the base localizer gives for it.
        /// </summary>
        public override string GetLocalizedString(SchedulerControlStringId id)
        {
            // Case order carries no meaning because every branch returns at once. C# allows each
            // case label only once per switch, so adding a second label for an id that is already
            // listed is a compile error rather than a silent override.
            switch (id)
            {
                // Each case builds its result from its literal on every call and nothing is cached
                // here, so repeated requests for the same id call L10N again.
                case SchedulerControlStringId.Cancel:
                    return "取消".L10N();
                case SchedulerControlStringId.Delete:
                    return "删除".L10N();
                case SchedulerControlStringId.AllReminderDismiss:
                    return "解除".L10N();
                case SchedulerControlStringId.AllRemindersDismiss:
                    return "解除所有".L10N();
                case SchedulerControlStringId.DayViewNextPage:
                    return "下一个".L10N();
                case SchedulerControlStringId.OK:
                    return "确定".L10N();
                case SchedulerControlStringId.ReminderOpenItem:
                    return "打开项".L10N();
                case SchedulerControlStringId.DayViewPreviousPage:
                    return "上一页".L10N();
                case SchedulerControlStringId.Recurrency:
                    return "循环".L10N();
                case SchedulerControlStringId.Redo:
                    return "重做".L10N();
                case SchedulerControlStringId.Save:
                    return "保存".L10N();
                case SchedulerControlStringId.ReminderSnoozeItem:
                    return "重新提醒".L10N();
                case SchedulerControlStringId.Undo:
                    return "撤消".L10N();
                case SchedulerControlStringId.DeleteSeriesOccurrence:
                    return "删除循环事件".L10N();
                case SchedulerControlStringId.GotoToday:
                    return "转到今天".L10N();
                // The PageCategory ids and the RibbonPage ids further down map to identical
                // literals for grouping, views navigation and views selection. A wording change
                // meant to reach both must therefore be made in both places.
                case SchedulerControlStringId.PageCategoryAppointments:
                    return "约会".L10N();
                case SchedulerControlStringId.PageCategoryOptions:
                    return "选项".L10N();
                case SchedulerControlStringId.PageCategoryArrange:
                    return "排列".L10N();
                case SchedulerControlStringId.PageCategoryGroupBy:
                    return "分组依据".L10N();
                case SchedulerControlStringId.PageCategoryLayout:
                    return "布局".L10N();
                case SchedulerControlStringId.PageCategoryViewsNavigation:
                    return "视图导航".L10N();
                case SchedulerControlStringId.PageCategoryViewsSelector:
                    return "视图选择".L10N();
                case SchedulerControlStringId.OpenSeriesOccurrence:
                    return "打开循环事件".L10N();
                // Shares its literal with PageCategoryAppointments above, but the two ids are
                // independent cases, so each one has to be edited separately.
                case SchedulerControlStringId.BackstageAppointmentsPage:
                    return "约会".L10N();
                case SchedulerControlStringId.BackstageFilePage:
                    return "文件".L10N();
                case SchedulerControlStringId.RibbonPageGroupBy:
                    return "分组依据".L10N();
                case SchedulerControlStringId.RibbonPageHome:
                    return "主页".L10N();
                case SchedulerControlStringId.RibbonPageView:
                    return "视图".L10N();
                case SchedulerControlStringId.RibbonPageViewsNavigation:
                    return "视图导航".L10N();
                case SchedulerControlStringId.RibbonPageViewsSelector:
                    return "视图选择".L10N();
                case SchedulerControlStringId.PrintSetupForm:
                    return "打印设置".L10N();
                case SchedulerControlStringId.PageCategoryTimeline:
                    return "时间轴".L10N();
                // These five EditRecurrenceSeriesRangeControl ids return Latin-script literals
                // that spell out their own id wording, some with a trailing (s), instead of
                // Chinese text. They still go through L10N, so the text shown is whatever that
                // call returns for these literals.
                case SchedulerControlStringId.EditRecurrenceSeriesRangeControlOnTheEditableTextEditableTextofEditableText:
                    return "OntheEditableTextEditableTextofEditableText".L10N();
                case SchedulerControlStringId.EditRecurrenceSeriesRangeControlDayEditableTextofeveryEditableTextmonth:
                    return "DayEditableTextofeveryEditableTextmonth(s)".L10N();
                case SchedulerControlStringId.EditRecurrenceSeriesRangeControlOnEditableTextEditableText:
                    return "OnEditableTextEditableText".L10N();
                case SchedulerControlStringId.EditRecurrenceSeriesRangeControlTheEditableTextEditableTextofeveryEditableTextmonth:
                    return "TheEditableTextEditableTextofeveryEditableTextmonth(s)".L10N();
                case SchedulerControlStringId.EditRecurrenceSeriesRangeControlRecureveryEditableTextweek:
                    return "RecureveryEditableTextweek(s)".L10N();
                case SchedulerControlStringId.UseDaylightSavingTimeString:
                    return "调整夏令时".L10N();
                case SchedulerControlStringId.AllDayEvent:
                    return "全天事件".L10N();
                case SchedulerControlStringId.AvailableResources:
                    return "可用资源".L10N();
                case SchedulerControlStringId.ReminderSnoozeForm:
                    return "选择重新提醒时间".L10N();
                case SchedulerControlStringId.CurrentTime:
                    return "当前时间".L10N();
                // The EditRecurrence ids below map to short literals of one or a few characters.
                // EditRecurrenceEveryMonthDaily and EditRecurrenceOccursEvery return the same
                // literal, and so do EditYearRecurrenceYearlyBeginningYear and
                // EditYearRecurrenceYearlyBeginningYear2.
                case SchedulerControlStringId.EditRecurrenceEndByDate:
                    return "日期".L10N();
                case SchedulerControlStringId.EditRecurrenceEvery:
                    return "第".L10N();
                case SchedulerControlStringId.EditRecurrenceDaily:
                    return "按天".L10N();
                case SchedulerControlStringId.EditRecurrenceWeekly:
                    return "按周".L10N();
                case SchedulerControlStringId.EditRecurrenceDay:
                    return "天".L10N();
                case SchedulerControlStringId.MessageFormDeleteSeriesOccurrence:
                    return "从消息中删除循环事件".L10N();
                case SchedulerControlStringId.Description:
                    return "描述".L10N();
                case SchedulerControlStringId.MessageFormOpenSeriesOccurrence:
                    return "从消息中编辑循环事件".L10N();
                case SchedulerControlStringId.EditRecurrenceSeriesControlAt:
                    return "在循环".L10N();
                // EditRecurrenceSeriesControlEndByDate and EndsTo share one literal, which differs
                // from the one for EditRecurrenceEndByDate above. Because each is its own case,
                // the three end-date ids can be reworded independently.
                case SchedulerControlStringId.EditRecurrenceSeriesControlEndByDate:
                    return "结束日期".L10N();
                case SchedulerControlStringId.EndsTo:
                    return "结束日期".L10N();
                case SchedulerControlStringId.EndsAt:
                    return "结束时间".L10N();
                case SchedulerControlStringId.EditRecurrenceEveryMonthDaily:
                    return "每".L10N();
                case SchedulerControlStringId.EditRecurrenceEveryMonthWeekly:
                    return "EveryEditableTextday(s):".L10N();
                case SchedulerControlStringId.EditRecurrenceEveryMonthDaily2:
                    return "每个工作日".L10N();
                case SchedulerControlStringId.Label:
                    return "标签".L10N();
                case SchedulerControlStringId.Location:
                    return "地点".L10N();
                case SchedulerControlStringId.EditRecurrenceMonth:
                    return "个月".L10N();
                case SchedulerControlStringId.EditRecurrenceNoEndDate:
                    return "不结束".L10N();
                case SchedulerControlStringId.EditRecurrenceOccurrences:
                    return "次后结束".L10N();
                case SchedulerControlStringId.EditRecurrenceSeriesControlDay:
                    return "的".L10N();
                case SchedulerControlStringId.EditRecurrenceDaysFromNumber:
                    return "天/每".L10N();
                case SchedulerControlStringId.EditYearRecurrenceYearlyBeginningYear2:
                    return "每年".L10N();
                case SchedulerControlStringId.EditYearRecurrenceYearlyBeginningYear:
                    return "每年".L10N();
                // The file filter, an extension pattern in parentheses, sits inside the literal
                // passed to L10N rather than being appended afterwards, so it is part of the value
                // that call receives.
                case SchedulerControlStringId.BackstageOpenScheduleForm:
                    return "打开报表模版(*.schrepx)".L10N();
                case SchedulerControlStringId.BackstagePrintForm:
                    return "预览".L10N();
                case SchedulerControlStringId.PrintSetupFormFormatGroup:
                    return "格式".L10N();
                case SchedulerControlStringId.PrintSetupFormResourceGroup:
                    return "资源".L10N();
                case SchedulerControlStringId.BackstageCustomCollectionsPrintForm:
                    return "使用自定义集合打印".L10N();
                case SchedulerControlStringId.EditRecurrenceRangeOfRecurrence:
                    return "重复范围".L10N();
                case SchedulerControlStringId.EditYearRecurrenceYearlyMonthNumber:
                    return "重复间隔为".L10N();
                case SchedulerControlStringId.BackstageOpenScheduleFormResults:
                    return "循环".L10N();
                case SchedulerControlStringId.EditRecurrenceControlYearlyOn:
                    return "重复模式".L10N();
                case SchedulerControlStringId.DeleteRecurringAppointmentFormText:
                    return "删除循环".L10N();
                case SchedulerControlStringId.DeleteSeriesText:
                    return "删除系列".L10N();
                case SchedulerControlStringId.EditRecurringAppointmentFormText:
                    return "编辑循环".L10N();
                case SchedulerControlStringId.OpenRecurringAppointmentFormText:
                    return "编辑系列".L10N();
                case SchedulerControlStringId.ReminderAlertEventCaption:
                    return "提醒".L10N();
                // Resource and PrintSetupFormResourceGroup share one literal.
                // SchedulerSetUpTimeZoneCaption and ReminderSnoozeFormTimeZoneLabel share another,
                // and so do BackstageSchedulerOptions and PageCategoryOptions.
                case SchedulerControlStringId.Resource:
                    return "资源".L10N();
                case SchedulerControlStringId.AllResourcesAreBusy:
                    return "资源种类".L10N();
                case SchedulerControlStringId.ResourcesPrintForm:
                    return "打印资源".L10N();
                case SchedulerControlStringId.ReminderAlertShow:
                    return "显示".L10N();
                case SchedulerControlStringId.ReminderAlertShowTimeAs:
                    return "显示时间为".L10N();
                case SchedulerControlStringId.GroupBoxStartEditableTextAt:
                    return "开始".L10N();
                case SchedulerControlStringId.StartsTo:
                    return "开始日期".L10N();
                case SchedulerControlStringId.StartsAt:
                    return "开始时间".L10N();
                case SchedulerControlStringId.FeedBackProperties:
                    return "主题".L10N();
                case SchedulerControlStringId.EditRecurrenceOccursEvery:
                    return "每".L10N();
                case SchedulerControlStringId.SchedulerSetUpTimeZoneCaption:
                    return "时区".L10N();
                case SchedulerControlStringId.EditRecurrenceEndsDayOfTheWeek:
                    return "周后的".L10N();
                case SchedulerControlStringId.BackstageSchedulerOptions:
                    return "选项".L10N();
                case SchedulerControlStringId.OpenToolTipTimeZoneLabelSave:
                    return "保存并关闭".L10N();
                case SchedulerControlStringId.ReminderSnoozeFormTimeZoneLabel:
                    return "时区".L10N();
                // AssignmentListPage and ActionsGroupText, the last explicit case, return the same
                // literal.
                case SchedulerControlStringId.AssignmentListPage:
                    return "行动".L10N();
                case SchedulerControlStringId.CommonPage:
                    return "常见".L10N();
                case SchedulerControlStringId.TimeScalePage:
                    return "时间刻度".L10N();
                case SchedulerControlStringId.IntervalCount:
                    return "间隔计数".L10N();
                case SchedulerControlStringId.CalendarViewCheckButtonText:
                    return "日历工具".L10N();
                case SchedulerControlStringId.IntervalCountChangerText:
                    return "更改间隔计数".L10N();
                case SchedulerControlStringId.EditRecurrenceSeriesRangeControlEndAfterNumberofOccurrencesEditableText:
                    return "后出现可编辑文本的结束︰".L10N();
                case SchedulerControlStringId.ActionsGroupText:
                    return "行动".L10N();
                // Every id without a case above is resolved by the base localizer. Its text is
                // returned unchanged, without an L10N call, so these strings stay in the library's
                // default wording.
                default:
                    return base.GetLocalizedString(id);
            }
        }
    }
}
