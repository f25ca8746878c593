/*
 * Builds the view behind PrcoessPlanViewModel. It joins each plan task to its details and each
 * detail to its process tech order, then projects the task id, the order id, and the task's start
 * and end times.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.MetaModel;
using System;
using System.Linq;

namespace CYVIVO.APS.Scheduling.PlanTasks
{
    internal class PrcoessPlanViewModelEntityConfig : EntityConfig<PrcoessPlanViewModel>
    {
        protected override void ConfigMeta()
        {
            Func<IQuery> _func = () =>
            DB.Query<PlanTask>("zz1")
            .Join<PlanTaskDetail>("zz2", (a, b) => a.Id == b.PlanTaskId)
            .Join<PlanTaskDetail, APS.ProcessTechOrders.ProcessTechOrder>("zz3", (c, d) => c.ProcessTechTaskId == d.Id)
            .Select(
                (zz1, zz3) =>
                new
                {
                    Id=zz1.Id , 
                    Process_Tech_Order_Id = zz3.Id,
                      Start_Time=zz1.StartTime, 
                    End_Time=zz1.EndTime, 
                }
            ).ToQuery();
            // Aliases such as Start_Time match StartTime on the view model.
            Meta.MapView(_func).MapAllProperties();

            Meta.IsTreeEntity = false;
        }
    }
}
