/*
 * Turns production tasks into one work-order change record for each detail that names a work
 * order. It sends the whole batch to the plan-task release service in a single call and folds the
 * returned messages into one string. Each record copies its task's ID, planned start and end, and
 * resource.
 */
using CYVIVO;
using CYVIVO.APS;
using CYVIVO.APS.Common;
using CYVIVO.APS.Common.Facilitys;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.ProcessTechs;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.APS.Scheduling;
using CYVIVO.APS.Scheduling.DailySchedules;
using CYVIVO.APS.Scheduling.EventWorkOrderSchedules;
using CYVIVO.APS.Scheduling.PlanTasks;
using CYVIVO.APS.SubResources;
using CYVIVO.APS.SubResources.ViewModel;
using CYVIVO.Core.Logs;
using CYVIVO.CSM;
using CYVIVO.Data;
using CYVIVO.EventMessages.APS;
using CYVIVO.EventMessages.APS.PlanTasks;
using CYVIVO.EventMessages.Release;
using CYVIVO.Items;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Simulations
{
    public partial class ProdTaskController : DataController
    {
        public string ModifyWoRelease(List<ProductionTask> productionTasks)
        {
            var lstData = new List<ModifyWoData>();
            foreach (var p in productionTasks)
            {
                foreach (var d in p.Details)
                {
                    // Details with an empty work order produce no record, so a task with three
                    // details where two carry work orders adds two records that share its ID and
                    // times.
                    if (!d.WorkOrder.IsNullOrEmpty())
                    {
                        var data = new ModifyWoData();
                        data.TaskPlanID = p.ID;
                        data.PlanStartTime = p.StartTime;
                        data.PlanEndTime = p.EndTime;
                        data.WorkOrder = d.WorkOrder;
                        data.ResourceId = p.ResourceID;
                        lstData.Add(data);
                    }
                }
            }

            // The release service is resolved at call time from the application runtime container.
            IReadOnlyList<ModifyWoResult> result = AppRuntime.Service.Resolve<CYVIVO.EventMessages.Release.IPlanTaskRelease>().ModifyWoRelease(lstData);

            // After joining, every comma is removed from the combined text, including any commas
            // inside individual messages.
            string message = result.Select(x => x.Message).ItemsToString().Replace(",","");

            return message;
        }

    }
}
