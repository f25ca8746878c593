/*
 * Serves the queries over SpcAlertRecord: a criteria-driven paged list, stepping to the next or
 * previous alert of the same series by AlertTime, and loading one record's chart data alone. The
 * list clears ChartData on every row it returns. GetChartDatas is then the way to fetch that data
 * for a chosen id.
 */
using CYVIVO.Domain.Validation;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System.Linq.Expressions;
using Newtonsoft.Json;

namespace CYVIVO.SPC.SpcAlerts
{
    public class SpcAlertRecordController : DomainController
    {
        /// <summary>
        /// Applies the caller's criteria and paging, and eager-loads view properties so the
        /// station, input data and chart definition names come back with each row.
        /// </summary>
        public virtual EntityList<SpcAlertRecord> GetSpcAlertRecords(CriteriaQuery query)
        {
            var retdatas = Query<SpcAlertRecord>()
                                    .Where(query.Criteria)
                                    .ToList(query.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            // The ?. skips the loop when the list is null. ChartData is cleared only on the
            // returned entities, and nothing is saved here.
            retdatas?.ForEach(p =>
            {
                p.ChartData = null;
            });
            return retdatas;
        }
        /// <summary>
        /// Finds the earliest later alert in the same series: same station, chart definition, input
        /// data, code, project, data mode and topic. Take alerts at 10:00, 10:05 and 10:10 with the
        /// current one at 10:05: the result is 10:10. An alert with exactly the same AlertTime is
        /// skipped by the strict &gt;. Throws ValidationException when the id is unknown or no
        /// later alert exists.
        /// </summary>
        public virtual SpcAlertRecord GetNextSpcAlertRecord(double curAlertId) 
        {
            var curAlert = RF.GetById<SpcAlertRecord>(curAlertId);
            if (curAlert == null)
                throw new ValidationException("当前预警记录不存在".L10N());
            var queryer = Query<SpcAlertRecord>();
            queryer.Where(p => p.InspectionStationId == curAlert.InspectionStationId);
            queryer.Where(p => p.ControlChartDefinitionId == curAlert.ControlChartDefinitionId);
            queryer.Where(p => p.ManuallyInputDataId == curAlert.ManuallyInputDataId);
            queryer.Where(p => p.Code == curAlert.Code);
            queryer.Where(p => p.Project == curAlert.Project);
            queryer.Where(p => p.GetDataMode == curAlert.GetDataMode);
            queryer.Where(p => p.Topic == curAlert.Topic);
            queryer.Where(p => p.AlertTime > curAlert.AlertTime);
            var alert = queryer.OrderBy(p => p.AlertTime).FirstOrDefault();
            if (alert == null)
                throw new ValidationException("没有下一个预警记录。".L10N());
            return alert;
        }

        /// <summary>
        /// Mirrors GetNextSpcAlertRecord. The strict &lt; with descending order returns the latest
        /// earlier alert, which is 10:00 in that example, and it throws when none exists.
        /// </summary>
        public virtual SpcAlertRecord GetPrevSpcAlertRecord(double curAlertId)
        {
            var curAlert = RF.GetById<SpcAlertRecord>(curAlertId);
            if (curAlert == null)
                throw new ValidationException("当前预警记录不存在".L10N());
            var queryer = Query<SpcAlertRecord>();
            queryer.Where(p => p.InspectionStationId == curAlert.InspectionStationId);
            queryer.Where(p => p.ControlChartDefinitionId == curAlert.ControlChartDefinitionId);
            queryer.Where(p => p.ManuallyInputDataId == curAlert.ManuallyInputDataId);
            queryer.Where(p => p.Code == curAlert.Code);
            queryer.Where(p => p.Project == curAlert.Project);
            queryer.Where(p => p.GetDataMode == curAlert.GetDataMode);
            queryer.Where(p => p.Topic == curAlert.Topic);
            queryer.Where(p => p.AlertTime < curAlert.AlertTime);
            var alert = queryer.OrderByDescending(p => p.AlertTime).FirstOrDefault();
            if (alert == null)
                throw new ValidationException("没有上一个预警记录。".L10N());
            return alert;
        }

        /// <summary>
        /// Selects only the ChartData column for the given id and returns it, or null when no
        /// record has that id.
        /// </summary>
        public virtual string GetChartDatas(double id)
        {
            var queryer = Query<SpcAlertRecord>().Where(p => p.Id == id);
            queryer.Select(p => p.ChartData);
            var datas = queryer.ToList<string>();
            return datas.FirstOrDefault();
        }
    }
}
