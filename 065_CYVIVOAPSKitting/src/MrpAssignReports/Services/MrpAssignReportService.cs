/*
 * Exposes queries and actions over MRP assignment reports, mostly by handing criteria or ids
 * straight to the report DAO and returning its result. MrpAssignExecute looks up a project through
 * the project DAO and runs an MrpTemplate calculation over it. It keeps a heartbeat running during
 * the calculation and writes assign log entries both before and after the run. CallBackDemandInfos
 * collects write-back data for a report and publishes it as one event inside a transaction scope.
 * SaveHistoryReport runs a load, transform and save sequence over the same report DAO. Between
 * calls, the only state kept is the two DAOs given to the constructor.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using CYVIVO.APS.Kitting.AlgorithmTemplates;
using CYVIVO.APS.Kitting.AlgorithmTemplates.CallBackEvents;
using CYVIVO.APS.Kitting.MrpAssignHistoryReports;
using CYVIVO.APS.Kitting.MrpAssignLogs;
using CYVIVO.APS.Kitting.MrpAssignProjects;
using CYVIVO.APS.Kitting.MrpAssignProjects.Daos;
using CYVIVO.APS.Kitting.MrpAssignReports.Daos;
using CYVIVO.APS.Kitting.MrpAssignReports.ViewModels;
using CYVIVO.Core;
using CYVIVO.Core.Common.Service;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;

#endregion

namespace CYVIVO.APS.Kitting.MrpAssignReports.Services
{
    public class MrpAssignReportService : DomainService
    {
        /// <summary>
        /// Both DAOs arrive through the constructor; the report DAO is also passed to
        /// SaveHistoryReportHandle.
        /// </summary>
        protected readonly MrpAssignReportDao _mrpAssignReportDao;
        protected readonly MrpAssignProjectDao _mrpAssignProjectDao;

        public MrpAssignReportService(MrpAssignReportDao mrpAssignReportDao, MrpAssignProjectDao mrpAssignProjectDao)
        {
            _mrpAssignReportDao = mrpAssignReportDao;
            _mrpAssignProjectDao = mrpAssignProjectDao;
        }

        public virtual EntityList QueryDatas(MrpAssignReportCriteria criteria)
        {
            return _mrpAssignReportDao.QueryDatas(criteria);
        }

        public virtual EntityList QueryDemandDatas(MrpAssignDemandCriteria criteria)
        {
            return _mrpAssignReportDao.QueryDemandDatas(criteria);
        }

        /// <summary>
        /// loadWithItem defaults to false and is passed to the DAO unchanged.
        /// </summary>
        public virtual EntityList QuerySupplyDatas(MrpAssignSupplyCriteria criteria, bool loadWithItem = false)
        {
            return _mrpAssignReportDao.QuerySupplyDatas(criteria, loadWithItem);
        }

        public virtual EntityList QueryOverallViewModels(MrpOverallAnalysisViewModelCriteria criteria)
        {
            return _mrpAssignReportDao.QueryOverallViewModels(criteria);
        }

        public virtual EntityList QueryPriorDatas(MrpPriorAssignCriteria criteria)
        {
            return _mrpAssignReportDao.QueryPriorDatas(criteria);
        }

        /// <summary>
        /// The only path to the return statement runs through Analysis, so the returned id always
        /// comes from it. Any exception from the run propagates after the finally block has done
        /// its logging.
        /// </summary>
        public virtual double MrpAssignExecute(double projectId, DateTime deadline, bool syncData)
        {
            var project = _mrpAssignProjectDao.GetMrpAssignProjectById(projectId);
            // A missing project throws a localized validation error before any log entry is
            // written or any heartbeat is started.
            if (project == null)
            {
                throw new ValidationException("请选择需要运算的MRP分配方案".L10N());
            }

            double reportId = 0;
            var mrpTemplate = new MrpTemplate();

            // AssignTime is taken from the template, so the duration computed later is measured
            // from the template's own start instant.
            var assignLog = new MrpAssignLog
            {
                AssignTime = mrpTemplate.AssignTime,
                ProjectType = project.ProjectType.ToLabel(),
                AssignName = project.Name,
                AssignEndTime = deadline.ToLongFormat2()
            };

            try
            {
                // Steps run in sequence: the log and its first detail entry are written, then the
                // heartbeat starts. After that, the project is registered with the deadline and
                // sync flag, data is initialised, and the analysis produces the report id.
                mrpTemplate.LogHandle.CreateAssignLog(assignLog);
                mrpTemplate.LogHandle.CreateAssignLogDetail(MrpAssignLogType.MrpCalculate);
                mrpTemplate.StartUpHeartbeat();
                mrpTemplate.RegisterKittingProject(project, deadline, syncData);
                mrpTemplate.InitData();
                reportId = mrpTemplate.Analysis();
            }
            catch (ValidationException)
            {
                throw;
            }
            finally
            {
                if (mrpTemplate != null)
                {
                    mrpTemplate.StopHeartbeat();
                }

                // This runs whether the calculation succeeded or threw, so a failed run still gets
                // a closing detail entry and a recorded duration.
                mrpTemplate.LogHandle.CreateAssignLogDetail(MrpAssignLogType.MrpCalculate);
                // For example, an AssignTime of 10:00:00 and a current time of 10:02:30 give 150
                // seconds, which is stored as a decimal.
                assignLog.AssignDuration =
                    Convert.ToDecimal((DateTime.Now - mrpTemplate.AssignTime).TotalSeconds);
                // The same log object is passed again, now carrying the duration.
                mrpTemplate.LogHandle.CreateAssignLog(assignLog);
            }

            return reportId;
        }

        public virtual EntityList GetDemandDetailViewModelsByParentId(double parentId, PagingInfo page,
            IList<OrderInfo> sort)
        {
            return _mrpAssignReportDao.GetDemandDetailViewModelsByParentId(parentId, page, sort);
        }

        public virtual EntityList GetSupplyDetailViewModelsByParentId(double parentId, PagingInfo page,
            IList<OrderInfo> sort)
        {
            return _mrpAssignReportDao.GetSupplyDetailViewModelsByParentId(parentId, page, sort);
        }

        public virtual EntityList<MrpSupplyDemandRelation> GetDemandSupplyRelationsByIds(List<double> relationIds)
        {
            return _mrpAssignReportDao.GetDemandSupplyRelationsByIds(relationIds);
        }

        public virtual void DeletePriorsUpdateRelations(List<double> priorIds, List<double> RelationIds)
        {
            _mrpAssignReportDao.DeletePriorsUpdateRelations(priorIds, RelationIds);
        }

        public virtual void UpdateSourceFromAdviceToOrder(List<string> adviceCodes)
        {
            _mrpAssignReportDao.UpdateSourceFromAdviceToOrder(adviceCodes);
        }

        public virtual void CallBackDemandInfos(double reportId)
        {
            // Both lookups run before the transaction scope opens, so only the event publish
            // happens inside it.
            var demandWriteBackInfoList = _mrpAssignReportDao.GetDemandWriteBackInfoByReportId(reportId);
            var demandDetailDatas = _mrpAssignReportDao.GetDemandDetailCallBackInfoByReportId(reportId);
            using (var scope = DbAccesserFactory.TransactionScope(ApsCoreEntityDataProvider.ConnectionStringName,
                IsolationLevel.Unspecified))
            {
                var eventProxy = new DemandCallBackEvent
                {
                    DemandInfoList = demandWriteBackInfoList, DemandDetailInfoList = demandDetailDatas
                };
                AppRuntime.EventBus.Publish(eventProxy);
                // This is reached only if Publish returns without throwing; otherwise the scope is
                // disposed without being completed.
                scope.Complete();
            }
        }

        public virtual EntityList<MrpDemandDetailViewModel> QueryDemandDetailDatas(double reportId, double demandId)
        {
            return _mrpAssignReportDao.QueryDemandDetailDatas(reportId, demandId);
        }

        public virtual EntityList<MrpSupplyDetailViewModel> QuerySupplyDetailDatas(double reportId, double supplyId)
        {
            return _mrpAssignReportDao.QuerySupplyDetailDatas(reportId, supplyId);
        }

        public virtual MrpAssignReport GetReportInfoById(double reportId)
        {
            return _mrpAssignReportDao.GetReportInfoById(reportId);
        }

        public virtual string SaveHistoryReport()
        {
            // The handle's three steps are called in order: load, transform, save. The fixed
            // success message is returned only if none of them throws.
            var saveHistoryReportHandle = new SaveHistoryReportHandle(_mrpAssignReportDao);
            saveHistoryReportHandle.LoadData();
            saveHistoryReportHandle.TransformData();
            saveHistoryReportHandle.SaveData();
            return "保存版本成功!";
        }
    }
}
