/*
 * Maps FinishedAmountViewModel onto a query rather than a table: DailySchedule rows grouped by
 * plan task and process tech order, with Qty summed into Finished_Amount. PlanTaskId is projected
 * twice, once plain and once as Plan_Task_Id, before MapAllProperties.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.APS.Scheduling.DailySchedules.ViewModels
{
    internal class ProductPlanViewModelEntityConfig : EntityConfig<FinishedAmountViewModel>
    {
        protected override void ConfigMeta()
        {
            Meta.MapView(() =>
                            DB.Query<DailySchedule>("dailySchedule")
                            .GroupBy(x => new { x.PlanTaskId, x.ProcessTechOrderId })
                            .Select(g => new
                            {
                                PlanTaskId = g.PlanTaskId,
                                Plan_Task_Id = g.PlanTaskId,
                                Process_Tech_Task_Id = g.ProcessTechOrderId,
                                Finished_Amount = g.Qty.SUM()
                            })
                            .ToQuery()
                            ).MapAllProperties();

            Meta.IsTreeEntity = false;
        }
    }
}
