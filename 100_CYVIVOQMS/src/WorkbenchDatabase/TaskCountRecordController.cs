/*
 * Reads and refreshes monthly counters for the current identity (AppRuntime.IdentityId), one
 * TaskCountRecord per counter type. The Get methods look up this month's record of one type for
 * that user, take the one with the highest Day, and return its TotalCount, or 0 when none exists
 * yet. The Update methods count matching TaskInfo rows, then either overwrite that record's
 * TotalCount or create a new record stamped with today's date and week. A Get method therefore
 * only reflects the last matching Update call made in the same month. The composite score comes
 * from CalculateScore, which combines three private counts taken from the date text after the
 * marker in each inspection task's Content.
 */
using System;
using System.Linq;
using System.Globalization;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using CYVIVO.WorkBenchCommon.Workbench.Tasks;
using TaskStatus = CYVIVO.WorkBenchCommon.Workbench.Tasks.TaskStatus;


namespace CYVIVO.QMS.WorkbenchDatabase {
	public class TaskCountRecordController : DomainController {

        /// <summary>
        /// 获取个人综合得分
        /// </summary>
        /// <returns>今日统计数量</returns>
        public virtual int GetPersonalColligationScore() {
            // Reads the record last written by UpdatePersonalCompositeScore for this month and
            // returns 0 if that method has not run since the month began.
            int count = 0;
            double userid = AppRuntime.IdentityId;
            // Ordering by Day descending and taking the first entry picks the newest record when
            // several exist. The Update methods reuse the existing record, so its Day stays at the
            // day it was first created.
            var list = Query<TaskCountRecord>().Where(r => r.InspectorId == userid && r.CountRecordType == TaskCountRecordType.PersonalCompositeScore && r.Year == DateTime.Now.Year && r.Month == DateTime.Now.Month).OrderByDescending(p => p.Day).ToList();
            if (list != null && list.Count > 0) {
                count = list[0].TotalCount;
            }
            return count;
        }

        /// <summary>
        /// 获取紧急任务的数量
        /// </summary>
        /// <returns>紧急任务数量</returns>
        public virtual int GetUrgentTasks() {
            // Same lookup as GetPersonalColligationScore, with the UrgentTasks type, which
            // UpdateUrgentTasks keeps current.
            int count = 0;
            double userid = AppRuntime.IdentityId;
            var list = Query<TaskCountRecord>().Where(r => r.InspectorId == userid && r.CountRecordType == TaskCountRecordType.UrgentTasks && r.Year == DateTime.Now.Year && r.Month == DateTime.Now.Month).OrderByDescending(p => p.Day).ToList();
            if (list != null && list.Count > 0) {
                count = list[0].TotalCount;
            }
            return count;
        }

        /// <summary>
        /// 获取待办任务的数量
        /// </summary>
        /// <returns>待办任务数量</returns>
        public virtual int GetWaitingTasks() {
            // Same lookup with the WaitingTasks type, which UpdateWaitingTask writes.
            int count = 0;
            double userid = AppRuntime.IdentityId;
            var list = Query<TaskCountRecord>().Where(r => r.InspectorId == userid && r.CountRecordType == TaskCountRecordType.WaitingTasks && r.Year == DateTime.Now.Year && r.Month == DateTime.Now.Month).OrderByDescending(p => p.Day).ToList();
            if (list != null && list.Count > 0) {
                count = list[0].TotalCount;
            }
            return count;
        }

        /// <summary>
        /// 获取超时任务的数量
        /// </summary>
        /// <returns>超时任务数量</returns>
        public virtual int GetOvertimeTasks() {
            // Same lookup with the OvertimeTasks type, which UpdateOvertimeTasks writes.
            int count = 0;
            double userid = AppRuntime.IdentityId;
            var list = Query<TaskCountRecord>().Where(r => r.InspectorId == userid && r.CountRecordType == TaskCountRecordType.OvertimeTasks && r.Year == DateTime.Now.Year && r.Month == DateTime.Now.Month).OrderByDescending(p => p.Day).ToList();
            if (list != null && list.Count > 0) {
                count = list[0].TotalCount;
            }
            return count;
        }

        /// <summary>
        /// 获取累计处理任务数量
        /// </summary>
        /// <returns>累计处理任务数量</returns>
        public virtual int GetAcumulativeHandledTasks() {
            // Same lookup with the AcumulativeHandledTasks type, which UpdateHandledTask writes.
            int count = 0;
            double userid = AppRuntime.IdentityId;
            var list = Query<TaskCountRecord>().Where(r => r.InspectorId == userid && r.CountRecordType == TaskCountRecordType.AcumulativeHandledTasks && r.Year == DateTime.Now.Year && r.Month == DateTime.Now.Month).OrderByDescending(p => p.Day).ToList();
            if (list != null && list.Count > 0) {
                count = list[0].TotalCount;
            }
            return count;
        }

        /// <summary>
        /// 缓存更新今日紧急任务数量，紧急任务有：1、优先级为高且状态号数为0的任务
        /// </summary>
        /// <returns>紧急任务数量</returns>
        public virtual int UpdateUrgentTasks() {
            double userid = AppRuntime.IdentityId;
            var list = Query<TaskCountRecord>().Where(r => r.InspectorId == userid && r.CountRecordType == TaskCountRecordType.UrgentTasks && r.Year == DateTime.Now.Year && r.Month == DateTime.Now.Month).OrderByDescending(p => p.Day).ToList();
            // Importance and Status are compared as raw integers, 2 and 0. No date condition
            // applies, so this is a snapshot of all such tasks assigned to the user, not only
            // tasks from today.
            var taskInfoList = Query<TaskInfo>().Where(r => r.AssignToId == userid && (int)r.Importance == 2 && (int)r.Status == 0).ToList();
            int count = 0;
            if (taskInfoList != null) {
                count = taskInfoList.Count();
            }
            // Only TotalCount is overwritten, so Day and Week keep their first values. For
            // example, a record created on the 3rd still has Day 3 after an update on the 20th.
            if (list != null && list.Count > 0) {
                var countRecord = list[0];
                countRecord.TotalCount = count;
                RepositoryFactory.Save(countRecord);
            } else {
                var countRecord = new TaskCountRecord();
                // A new record gets its id here, before any field is set or the record is saved.
                countRecord.GenerateId();
                countRecord.Year = DateTime.Now.Year;
                countRecord.Month = DateTime.Now.Month;
                countRecord.Day = DateTime.Now.Day;
                //获取日期为一年中的第几周函数
                GregorianCalendar gc = new GregorianCalendar();
                // With the FirstDay rule, week 1 starts on January 1 whatever its weekday, and
                // each later Monday opens a new week. If January 1 is a Wednesday, then Monday
                // January 6 is week 2.
                countRecord.Week = gc.GetWeekOfYear(DateTime.Now, CalendarWeekRule.FirstDay, DayOfWeek.Monday);
                countRecord.TotalCount = count;
                countRecord.InspectorId = userid;
                countRecord.CountRecordType = TaskCountRecordType.UrgentTasks;
                RepositoryFactory.Save(countRecord);
            }
            return count;
        }

        /// <summary>
        /// 缓存更新今日超时任务数量，超时任务有：1、超时且状态为未停止的任务
        /// </summary>
        /// <returns>超时任务数量</returns>
        public virtual int UpdateOvertimeTasks() {
            double userid = AppRuntime.IdentityId;
            var list = Query<TaskCountRecord>().Where(r => r.InspectorId == userid && r.CountRecordType == TaskCountRecordType.OvertimeTasks && r.Year == DateTime.Now.Year && r.Month == DateTime.Now.Month).OrderByDescending(p => p.Day).ToList();
            // A task counts as overtime when its status is still 0 and PlanEnd is earlier than the
            // server's current time.
            var taskInfoList = Query<TaskInfo>().Where(r => r.AssignToId == userid && (int)r.Status == 0 && r.PlanEnd < DateTime.Now).ToList();
            int count = 0;
            if (taskInfoList != null) {
                count = taskInfoList.Count();
            }
            if (list != null && list.Count > 0) {
                var countRecord = list[0];
                countRecord.TotalCount = count;
                RepositoryFactory.Save(countRecord);
            } else {
                var countRecord = new TaskCountRecord();
                countRecord.GenerateId();
                countRecord.Year = DateTime.Now.Year;
                countRecord.Month = DateTime.Now.Month;
                countRecord.Day = DateTime.Now.Day;
                //获取日期为一年中的第几周函数
                GregorianCalendar gc = new GregorianCalendar();
                countRecord.Week = gc.GetWeekOfYear(DateTime.Now, CalendarWeekRule.FirstDay, DayOfWeek.Monday);
                countRecord.TotalCount = count;
                countRecord.InspectorId = userid;
                countRecord.CountRecordType = TaskCountRecordType.OvertimeTasks;
                RepositoryFactory.Save(countRecord);
            }
            return count;
        }

        /// <summary>
        /// 缓存更新今日待办任务数量，待办任务有：1、状态为待办的任务
        /// </summary>
        /// <returns>今日统计数量</returns>
        public virtual int UpdateWaitingTask() {
            double userid = AppRuntime.IdentityId;
            var list = Query<TaskCountRecord>().Where(r => r.InspectorId == userid && r.CountRecordType == TaskCountRecordType.WaitingTasks && r.Year == DateTime.Now.Year && r.Month == DateTime.Now.Month).OrderByDescending(p => p.Day).ToList();
            // This uses the same Status 0 filter as UpdateUrgentTasks but has no Importance
            // condition, so every task counted as urgent is also counted here.
            var taskInfoList = Query<TaskInfo>().Where(r => r.AssignToId == userid && (int)r.Status == 0).ToList();
            int count = 0;
            if (taskInfoList != null) {
                count = taskInfoList.Count();
            }
            if (list != null && list.Count > 0) {
                var countRecord = list[0];
                countRecord.TotalCount = count;
                RepositoryFactory.Save(countRecord);
            } else {
                var countRecord = new TaskCountRecord();
                countRecord.GenerateId();
                countRecord.Year = DateTime.Now.Year;
                countRecord.Month = DateTime.Now.Month;
                countRecord.Day = DateTime.Now.Day;
                //获取日期为一年中的第几周函数
                GregorianCalendar gc = new GregorianCalendar();
                countRecord.Week = gc.GetWeekOfYear(DateTime.Now, CalendarWeekRule.FirstDay, DayOfWeek.Monday);
                countRecord.TotalCount = count;
                countRecord.InspectorId = userid;
                countRecord.CountRecordType = TaskCountRecordType.WaitingTasks;
                RepositoryFactory.Save(countRecord);
            }
            return count;
        }

        /// <summary>
        /// 缓存更新累计处理任务，累计处理任务有：1、处理人等于当前ID的已停止的任务
        /// </summary>
        /// <returns>累计处理任务数量</returns>
        public virtual int UpdateHandledTask() {
            // Selects the same record as the Get methods, but FirstOrDefault yields null instead
            // of an empty list when none exists.
            var countRecord = this.Query<TaskCountRecord>().Where(r => r.InspectorId == AppRuntime.IdentityId && r.CountRecordType == TaskCountRecordType.AcumulativeHandledTasks && r.Year == DateTime.Now.Year && r.Month == DateTime.Now.Month).OrderByDescending(p => p.Day).FirstOrDefault();
            // Loads all of the user's Completed or CannotComplete tasks, whatever their date. The
            // month is filtered in memory below, so the query grows with the user's full history.
            var taskList = this.Query<TaskInfo>().Where(p => p.AssignToId == AppRuntime.IdentityId && (p.Status == TaskStatus.Completed || p.Status == TaskStatus.CannotComplete)).ToList();
            var tasks = 0;
            foreach (var task in taskList) {
                // Tasks without an ActualEnd are never counted. A task is counted only when it
                // ended in the current year and month.
                if (task.ActualEnd.HasValue && task.ActualEnd.Value.Year == DateTime.Now.Year && task.ActualEnd.Value.Month == DateTime.Now.Month) {
                    tasks++;
                }
            }
            if (null != countRecord) {
                countRecord.TotalCount = tasks;
                RepositoryFactory.Save(countRecord);
            } else {
                var cr = new TaskCountRecord();
                var gc = new GregorianCalendar();
                cr.GenerateId();
                cr.CountRecordType = TaskCountRecordType.AcumulativeHandledTasks;
                cr.Year = DateTime.Now.Year;
                cr.Month = DateTime.Now.Month;
                cr.Day = DateTime.Now.Day;
                cr.Week = gc.GetWeekOfYear(DateTime.Now, CalendarWeekRule.FirstDay, DayOfWeek.Monday);
                cr.TotalCount = tasks;
                cr.InspectorId = AppRuntime.IdentityId;
                RepositoryFactory.Save(cr);
            }

            return tasks;
        }

        /// <summary>
        /// 计算个人综合得分时，获取个人本月截止到执行天认领的任务数
        /// </summary>
        /// <returns></returns>
        private int GetPersonCurrentMonthFinishedTaskCount() {
            // Selects the user's completed tasks whose type name is "检验任务". Whether a task falls
            // in this month is judged by the date written in Content, not by when it was
            // completed.
            var taskInfoList = this.Query<TaskInfo>().Where(p => p.TaskType.Name == "检验任务" && p.Status == TaskStatus.Completed && p.AssignToId == AppRuntime.IdentityId).ToList();
            int count = 0;
            int index;
            string str;
            DateTime date;
            foreach (var taskInfo in taskInfoList) {
                if (String.IsNullOrEmpty(taskInfo.Content) || String.IsNullOrWhiteSpace(taskInfo.Content)) {
                    continue;
                }
                // The marker must be found at index 1 or later. Content that starts directly with
                // the marker gives index 0 and is skipped, just like content that lacks the marker
                // (-1).
                index = taskInfo.Content.IndexOf("报检时间：");
                if (index < 1) {
                    continue;
                }
                // The marker is five characters long, so the substring starts right after it and
                // keeps everything to the end of Content. For "X报检时间：<date>" the index is 1 and
                // the substring starts at 6, so any text after the date is part of what ConvertTo
                // must turn into a DateTime.
                str = taskInfo.Content.Substring(index + 5);
                if (String.IsNullOrEmpty(str) || String.IsNullOrWhiteSpace(str)) {
                    continue;
                }
                date = str.ConvertTo<DateTime>();
                // Only the year and month of the parsed date matter. Tasks dated in an earlier
                // month, even if completed this month, are left out.
                if (date.Year == DateTime.Now.Year && date.Month == DateTime.Now.Month) {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// 计算个人综合得分时，获取个人本月报检的任务数
        /// </summary>
        /// <returns></returns>
        private int GetPersonCurrentMonthTaskCount() {
            // No status filter applies here, so this counts every inspection task for the user
            // that is dated this month by its Content. It is the denominator for the completion
            // ratio in CalculateScore.
            var taskInfoList = this.Query<TaskInfo>().Where(p => p.TaskType.Name == "检验任务" && p.AssignToId == AppRuntime.IdentityId).ToList();
            int count = 0;
            int index;
            string str;
            DateTime date;
            foreach (var taskInfo in taskInfoList) {
                if (String.IsNullOrEmpty(taskInfo.Content) || String.IsNullOrWhiteSpace(taskInfo.Content)) {
                    continue;
                }
                index = taskInfo.Content.IndexOf("报检时间：");
                if (index < 1) {
                    continue;
                }
                str = taskInfo.Content.Substring(index + 5);
                if (String.IsNullOrEmpty(str) || String.IsNullOrWhiteSpace(str)) {
                    continue;
                }
                date = str.ConvertTo<DateTime>();
                if (date.Year == DateTime.Now.Year && date.Month == DateTime.Now.Month) {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// 计算个人综合得分时，获取个人本月及时处理的任务数
        /// </summary>
        /// <returns></returns>
        private int GetPersonCurrentMonthTimelyFinishedTaskCount() {
            // Uses the same filter as GetPersonCurrentMonthFinishedTaskCount, then drops tasks
            // whose ActualEnd is later than PlanEnd; a task without either time counts as timely.
            var taskInfoList = this.Query<TaskInfo>().Where(p => p.TaskType.Name == "检验任务" && p.Status == TaskStatus.Completed && p.AssignToId == AppRuntime.IdentityId).ToList().Where(p => !(p.ActualEnd > p.PlanEnd)).ToList();
            // The list is the finished set minus the late tasks, so this count never exceeds
            // GetPersonCurrentMonthFinishedTaskCount for the same data.
            int count = 0;
            int index;
            string str;
            DateTime date;
            foreach (var taskInfo in taskInfoList) {
                if (String.IsNullOrEmpty(taskInfo.Content) || String.IsNullOrWhiteSpace(taskInfo.Content)) {
                    continue;
                }
                index = taskInfo.Content.IndexOf("报检时间：");
                if (index < 1) {
                    continue;
                }
                str = taskInfo.Content.Substring(index + 5);
                if (String.IsNullOrEmpty(str) || String.IsNullOrWhiteSpace(str)) {
                    continue;
                }
                date = str.ConvertTo<DateTime>();
                if (date.Year == DateTime.Now.Year && date.Month == DateTime.Now.Month) {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// 计算个人综合得分
        /// </summary>
        /// <returns></returns>
        public virtual int CalculateScore() {
            // Completion is worth up to 50 points: the finished count divided by the count of all
            // dated tasks, times 50. A zero denominator gives 0 instead of a division.
            int finishedCount = this.GetPersonCurrentMonthFinishedTaskCount();
            int taskCount = this.GetPersonCurrentMonthTaskCount();
            double completionScore = taskCount == 0 ? 0 : (double)finishedCount / taskCount * 50;
            int count1 = this.GetPersonCurrentMonthTimelyFinishedTaskCount();
            // Timeliness is worth up to 50 points: the timely count divided by the finished count,
            // times 50. It is also guarded against zero.
            double timelinessScore = finishedCount == 0 ? 0 : (double)count1 / finishedCount * 50;
            // Each half is truncated before the two are added. For example, 7 finished of 9 gives
            // 38.88, truncated to 38, and 5 timely of 7 gives 35.71, truncated to 35, for a score
            // of 73. The total stays between 0 and 100.
            int score = (int)completionScore + (int)timelinessScore;
            return score;
        }

        /// <summary>
        /// 更新个人本月综合得分
        /// </summary>
        /// <returns></returns>
        public virtual int UpdatePersonalCompositeScore() {
            // The score is computed before the record lookup. This query has no ordering, so it
            // relies on there being a single composite-score record for the user in the current
            // month.
            int score = this.CalculateScore();
            var taskCountRecord = this.Query<TaskCountRecord>().Where(p => p.CountRecordType == TaskCountRecordType.PersonalCompositeScore && p.Year == DateTime.Now.Year && p.Month == DateTime.Now.Month && p.InspectorId == AppRuntime.IdentityId).FirstOrDefault();
            if (null != taskCountRecord) {
                taskCountRecord.TotalCount = score;
                RepositoryFactory.Save(taskCountRecord);
            } else {
                // A new record is created only when none exists for this month. After that, later
                // calls in the same month just replace TotalCount.
                taskCountRecord = new TaskCountRecord();
                var gc = new GregorianCalendar();
                taskCountRecord.GenerateId();
                taskCountRecord.CountRecordType = TaskCountRecordType.PersonalCompositeScore;
                taskCountRecord.Year = DateTime.Now.Year;
                taskCountRecord.Month = DateTime.Now.Month;
                taskCountRecord.Day = DateTime.Now.Day;
                taskCountRecord.Week = gc.GetWeekOfYear(DateTime.Now, CalendarWeekRule.FirstDay, DayOfWeek.Monday);
                taskCountRecord.TotalCount = score;
                taskCountRecord.InspectorId = AppRuntime.IdentityId;
                RepositoryFactory.Save(taskCountRecord);
            }
            return score;
        }
    }
}
