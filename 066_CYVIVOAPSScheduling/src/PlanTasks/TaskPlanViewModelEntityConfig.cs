/*
 * Maps TaskPlanViewModel onto a view that combines ProductOrder rows (alias "T") with
 * TaskPlanEntity_Temp rows (alias "B") matched on the item id column, with tenant filtering
 * ignored, and marks it as a non-tree entity.
 */
using CYVIVO.APS.ProductionOrders;
using CYVIVO.APS.ProcessTechs;
using CYVIVO.APS.Scheduling.PlanTasks;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.APS.Scheduling.PlanTasks
{
    internal class TaskPlanViewModelEntityConfig : EntityConfig<TaskPlanViewModel>
    {
        protected override void ConfigMeta()
        {
            // Uses the mapped database column name, not the property name, so both aliased sides
            // of the match refer to the same column.
            var itemId = RepositoryFactory.Find<ProductOrder>().EntityMeta.Property(ProductOrder.ItemIdProperty).ColumnMeta.ColumnName;
            Meta.MapView(() => {
                return RF.Find<ProductOrder>().Query.Alias("T").UnionAll<TaskPlanEntity_Temp>(RF.Find<TaskPlanEntity_Temp>().Query.Alias("B"), SelectUnion.NotAll, x => x.Field("T", itemId) == x.Field("B", itemId)).IgnoreTenant(true);
            }).MapAllProperties();
            Meta.IsTreeEntity = false;
        }
    }
}
