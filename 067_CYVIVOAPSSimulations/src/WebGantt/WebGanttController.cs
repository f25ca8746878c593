/*
 * Saves one batch of web Gantt edits inside a single transaction. It deletes records tied to
 * removed tasks, plan codes and details, deleting dependent rows before the PlanTask rows they
 * reference. It then saves the edited plan tasks and refreshes the process-tech order state for
 * both saved and deleted task IDs. The transaction is completed only after all these steps finish,
 * so an exception in any of them leaves the scope without being completed.
 */
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.Kitting.MrpPriorAssigns;
using CYVIVO.APS.Scheduling.DailySchedules;
using CYVIVO.APS.Scheduling.ManualEfficients;
using CYVIVO.APS.Scheduling.PlanTasks;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Simulations.WebGantt
{
    public class WebGanttController : DomainController
    {
        public virtual void SaveWebGanttData(List<string> toDeletailIds, List<string> toDelTaskIds, List<string> delPlanCodeList, EntityList<PlanTask> planTaskList)
        {
            using (var tran = DbAccesserFactory.TransactionScope(ApsCoreEntityDataProvider.ConnectionStringName))
            {
                if (toDelTaskIds.Count > 0)
                {
                    // Each delete filters on the ID subset that SplitDataExecute passes in as
                    // tempDataList, with 1000 given as its size argument.
                    toDelTaskIds.SplitDataExecute(tempDataList =>
                    {
                        DB.Delete<DailySchedule>().Where(p => tempDataList.Contains(p.PlanTaskId)).Execute();
                        DB.Delete<ManualEfficient>().Where(p => tempDataList.Contains(p.PlanTaskId)).Execute();
                        DB.Delete<PlanTaskSubRes>().Where(p => tempDataList.Contains(p.PlanTaskId)).Execute();
                    }, 1000);
                }
                if (delPlanCodeList.Count > 0)
                {
                    delPlanCodeList.SplitDataExecute(tempDataList =>
                    {
                        DB.Delete<MrpPriorAssign>().Where(p => tempDataList.Contains(p.PlanCode)).Execute();
                    }, 1000);
                }
                // Detail BOM rows are removed before their details, so no BOM is left pointing to
                // a deleted detail.
                if (toDeletailIds.Count > 0)
                {
                    toDeletailIds.SplitDataExecute(tempDataList =>
                    {
                        DB.Delete<PlanTaskDetailBom>().Where(p => tempDataList.Contains(p.PlanTaskDetailId)).Execute();
                        DB.Delete<PlanTaskDetail>().Where(p => tempDataList.Contains(p.Id)).Execute();
                    }, 1000);
                }
                // PlanTask rows go last, after the schedules, efficiencies and sub-resources that
                // reference them have been deleted.
                if (toDelTaskIds.Count > 0)
                {
                    toDelTaskIds.SplitDataExecute(tempDataList =>
                    {
                        DB.Delete<PlanTask>().Where(p => tempDataList.Contains(p.Id)).Execute();
                    }, 1000);
                }

                RepositoryFactory.Save(planTaskList);
                if (planTaskList.Count > 0 || toDelTaskIds.Count > 0)
                {
                    // The state update is given the saved task IDs plus the deleted task IDs, so
                    // orders that lost tasks are refreshed as well.
                    var procTechOrIds = planTaskList.Select(p => p.Id).ToList();
                    procTechOrIds.AddRange(toDelTaskIds);
                    AppRuntime.Service.Resolve<PlanTaskController>().UpdateProcessTechOrderState(procTechOrIds);
                }
                tran.Complete();
            }
        }
    }
}
