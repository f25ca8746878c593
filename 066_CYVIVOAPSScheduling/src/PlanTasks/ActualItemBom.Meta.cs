/*
 * Defines a read-only view for ActualItemBomViewModel that gives, for each process tech order and
 * item, the largest required quantity among plan task detail BOM rows. The query goes from the BOM
 * row to its plan task detail, then to the process tech order and the item, groups the rows, and
 * maps the result onto the entity's properties.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using System;
using System.Linq;
using CYVIVO.ObjectModel;
namespace CYVIVO.APS.Scheduling.PlanTasks
{
    internal class ActualItemBomViewModelEntityConfig : EntityConfig<ActualItemBomViewModel>
    {
        protected override void ConfigMeta()
        {
            // Grouping by item, order and source type merges repeats. For example, two BOM rows
            // for item 7 under order 3 with RequireQty 5 and 8 become one row with 8.
            Func<IQuery> _func = () =>             
             DB.Query<PlanTaskDetailBom>("pt1")
               .Join<PlanTaskDetail>("pt2", (a, b) => a.PlanTaskDetailId == b.Id)
               .Join<PlanTaskDetail, APS.ProcessTechOrders.ProcessTechOrder>("pt3", (c, d) => c.ProcessTechTaskId == d.Id)
               .Join<Item>("pt4", (m, n) => m.ItemId == n.Id)
               .GroupBy((pt1, pt2, pt3, pt4) => new { Item_Id = pt1.ItemId, Process_Tech_Order_Id = pt3.Id, Item_Source_Type = pt4.ItemSourceType })
               .Select((pt1, pt2, pt3, pt4) =>
                   new
                   {
                       Id = pt3.Id,
                       Item_Id = pt1.ItemId,
                       Require_Qty = pt1.RequireQty.MAX(),
                       Process_Tech_Order_Id = pt3.Id,
                       Item_Source_Type = pt4.ItemSourceType
                   }
                 ).ToQuery();
            Meta.MapView(_func).MapAllProperties();

            Meta.IsTreeEntity = false;
        }
    }
}
