/*
 * Serves ShiftWorkingHour entries in four ways: a filtered, paged list for the criteria object; a
 * save that recomputes report-based hours and headcounts before persisting; an audit that marks
 * entries as audited, recomputing some first; and a single lookup by names. Report hours come from
 * the IGrassSilkWorkHours service resolved through AppRuntime.Service. Which service method is
 * called depends on the process code and, in the save path, on AppRuntime.InvOrg. Save and audit
 * derive fields the same way: non-report hours are total minus report hours, report headcount is
 * report hours over shift length rounded up, and non-report headcount is the total minus that.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Tech.Processs;
using CYVIVO.EventMessages.MES.GrassSilkWorkHours;
using CYVIVO.Resources.Employees;
using CYVIVO.ZENNOTIA.BaseData.Enums;

namespace CYVIVO.MES.ShiftWorkingHours
{
    /// <summary>
    /// 领班工时录入
    /// </summary>
    public class ShiftWorkingHourController : DomainController
    {

        /// <summary>
        /// 获取列表方法
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<ShiftWorkingHour> GetShiftWorkingHourList(ShiftWorkingHourCriteria criteria)
        {
            // The result of each Where below is not reassigned, so the filters rely on the query
            // being narrowed in place. Each filter is added only when its criterion is set, and
            // the results are then ordered and paged by the criteria and loaded with view
            // properties.
            var query = this.Query<ShiftWorkingHour>();
            // A null ProcessId compares false with > 0, so both null and 0 mean no process filter.
            if (criteria.ProcessId > 0)
            {
                query.Where(e => e.ProcessId == criteria.ProcessId);
            }
            // The begin and end bounds are inclusive and independent, so a range with only one end
            // set filters only that side.
            if (criteria.ShiftDate != null && criteria.ShiftDate.BeginValue.HasValue) query.Where(p => p.ShiftDate >= criteria.ShiftDate.BeginValue.Value);
            if (criteria.ShiftDate != null && criteria.ShiftDate.EndValue.HasValue) query.Where(p => p.ShiftDate <= criteria.ShiftDate.EndValue.Value);
            if (criteria.Shift != null)
                query.Where(e => e.Shift == criteria.Shift);
            return query.OrderBy(criteria.OrderInfoList).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());

        }

        /// <summary>
        /// 保存领班工时录入
        /// </summary>
        public virtual void SaveShiftWorkingHour(EntityList<ShiftWorkingHour> entityList)
        {

            // These checks run over the whole list before any entry is changed, so one invalid
            // entry rejects the batch and nothing is recalculated or saved.
            if (entityList.Any(p => p.Process == null)) throw new ValidationException("[工序]不能为空".L10N());
            if (entityList.Any(p => p.ShiftDate == null)) throw new ValidationException("[日期]不能为空".L10N());
            if (entityList.Any(p => p.WorkGroup == null)) throw new ValidationException("[班组]不能为空".L10N());

            // The WS process is looked up once before the loop; its id is used below to add WS
            // hours to entries whose process code is LS.
            var process = this.Query<Process>().Where(p => p.Code == "WS").FirstOrDefault();

            foreach (var e in entityList)
            {
                // CR, BJ and FSZL take report hours from GetReportHours for the work group, with a
                // fixed 12-hour divisor. Every other code uses the direct-working lookup, whose
                // divisor depends on the weekday.
                switch (e.Process.Code)
                {
                    case "CR":
                    case "BJ":
                    case "FSZL":
                        //计算报工工时
                        decimal? reportHours = AppRuntime.Service.Resolve<IGrassSilkWorkHours>().GetReportHours(e.ProcessId, e.ShiftDate, Convert.ToDouble(e.WorkGroupId));
                        // GetValueOrDefault stores 0 when the service returns null, so
                        // NoneWorkingHour then equals the full total.
                        e.ReportWorkingHour = reportHours.GetValueOrDefault();
                        //非报工工时=总工时-报工工时
                        e.NoneWorkingHour = e.TotalWorkingHour - e.ReportWorkingHour;
                        //人数=报工工时/12H
                        e.ReportEmpNum = Math.Ceiling(e.ReportWorkingHour / 12);
                        //非报工人数=总人数-报工人数
                        e.NoneEmpNum = e.TotalEmpNum - e.ReportEmpNum;
                        break;

                    default:
                        // Sunday shifts count as 8 hours: 40 reported hours give ceil(40 / 8) = 5
                        // people on a Sunday, but ceil(40 / 12) = 4 on other days.
                        bool isSunday = e.ShiftDate.DayOfWeek == DayOfWeek.Sunday;
                        decimal? totalHour = null;
                        //计算工时
                        if (AppRuntime.InvOrg == 1610)
                            totalHour = AppRuntime.Service.Resolve<IGrassSilkWorkHours>().GetGrassSilkHourRirectWorking(e.ProcessId, e.ShiftDate, e.Shift, e.WorkGroup.Name);//清徐厂特殊处理
                        else
                            totalHour = AppRuntime.Service.Resolve<IGrassSilkWorkHours>().GetShGrassSilkHourRirectWorking(e.ProcessId, e.ShiftDate, e.Shift);//上海厂特殊处理
                        // For LS, the WS process's hours for the same date and shift are added on
                        // top, plus the same work group name when InvOrg is 1610. Adding Decimal?
                        // values yields null if either side is null, and the GetValueOrDefault
                        // below then turns that into 0.
                        if (e.Process.Code == "LS")
                        {
                            if (AppRuntime.InvOrg == 1610)
                            {
                                totalHour = totalHour + AppRuntime.Service.Resolve<IGrassSilkWorkHours>().GetGrassSilkHourRirectWorking(process.Id, e.ShiftDate, e.Shift, e.WorkGroup.Name);
                            }
                            else
                            {
                                totalHour = totalHour + AppRuntime.Service.Resolve<IGrassSilkWorkHours>().GetShGrassSilkHourRirectWorking(process.Id, e.ShiftDate, e.Shift);
                            }
                        }
                        //报工工时
                        e.ReportWorkingHour = totalHour.GetValueOrDefault();
                        //非报工工时=总工时-报工工时
                        e.NoneWorkingHour = e.TotalWorkingHour - e.ReportWorkingHour;
                        //人数=报工工时/班次时长
                        if (isSunday)
                            e.ReportEmpNum = Math.Ceiling(e.ReportWorkingHour / 8);     //周日按8小时
                        else
                            e.ReportEmpNum = Math.Ceiling(e.ReportWorkingHour / 12);//周一至周六按12小时
                        //非报工人数=总人数-报工人数
                        e.NoneEmpNum = e.TotalEmpNum - e.ReportEmpNum;
                        break;
                }
            }
            // The whole list is saved in one call after every entry has been recalculated.
            RepositoryFactory.Save(entityList);
        }

        //审核
        public virtual void AuditShiftWorkingHour(List<double> ids, bool isCheck)
        {
            // Database time, not local time, is read once and stamped as UpdateDate on every
            // audited entry.
            var serverTime = RepositoryFactory.Find<ShiftWorkingHour>().GetDbTime();
            // With isCheck false, nothing is loaded, changed or saved.
            if (isCheck)
            {
                // Ids with no matching row are skipped without error.
                var entitis = this.Query<ShiftWorkingHour>().Where(p => ids.Contains(p.Id)).ToList();
                foreach (var e in entitis)
                {
                    switch (e.Process.Code)
                    {
                        case "CR":
                        case "BJ":
                        case "FSZL":
                            //计算报工工时
                            decimal? reportHours = AppRuntime.Service.Resolve<IGrassSilkWorkHours>().GetReportHours(e.ProcessId, e.ShiftDate, Convert.ToDouble(e.WorkGroupId));
                            e.ReportWorkingHour = reportHours.GetValueOrDefault();
                            //非报工工时=总工时-报工工时
                            e.NoneWorkingHour = e.TotalWorkingHour - e.ReportWorkingHour;
                            //人数=报工工时/12H
                            e.ReportEmpNum = Math.Ceiling(e.ReportWorkingHour / 12);
                            //非报工人数=总人数-报工人数
                            e.NoneEmpNum = e.TotalEmpNum - e.ReportEmpNum;
                            break;

                        // Other processes keep the figures computed when they were saved; only CR,
                        // BJ and FSZL are refreshed from GetReportHours at audit time.
                        default:
                            break;
                    }
                    e.State = ShiftWorkingHourState.Audit;
                    e.UpdateDate = serverTime;
                }
                RepositoryFactory.Save(entitis);
            }
        }

        /// <summary>
        /// 取出领班工时
        /// </summary>
        /// <param name="processName"></param>
        /// <param name="dateTime"></param>
        /// <param name="workShift"></param>
        /// <param name="workGroupName"></param>
        /// <returns></returns>
        public virtual ShiftWorkingHour GetShiftWorkingHour(string processName, string dateTime, WorkShift workShift, string workGroupName)
        {
            var Query = this.Query<ShiftWorkingHour>();
            // Matches on process and work group names rather than ids, and the parsed dateTime
            // must equal the stored ShiftDate exactly, including any time part; an unparsable
            // string makes DateTime.Parse throw. Paging 1 by 1 returns at most one row, and null
            // when none matches.
            var entity =
                Query.Where(p => p.Process.Name == processName && p.ShiftDate == DateTime.Parse(dateTime) && p.Shift == workShift&& p.WorkGroup.Name == workGroupName).ToList(new PagingInfo(1, 1), new EagerLoadOptions().LoadWithViewProperty()).FirstOrDefault();
            return entity;
        }
    }
}
