/*
 * Defines the flat view behind PlanTaskDetailBomViewModel: one row per plan task detail BOM row,
 * with its item, the plan task that owns its detail, and that task's WIP resource added. Unlike
 * the grouped view in ActualItemBom.Meta.cs, nothing is aggregated, and the row key is the BOM
 * row's own Id. The aliases are the view model's property names in underscore form, such as
 * Plan_No for PlanNo.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using System;
using System.Linq;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.WipResources;

namespace CYVIVO.APS.Scheduling.PlanTasks
{
    internal class PlanTaskDetailBomViewModelEntityConfig : EntityConfig<PlanTaskDetailBomViewModel>
    {
        protected override void ConfigMeta()
        {
            // Item id, code and name come from the joined item. Quantities, flags and extension
            // fields come straight from the BOM row.
            Func<IQuery> _func = () =>
             DB.Query<PlanTaskDetailBom>("pt1")
            .Join<PlanTaskDetail>("pt2", (a, b) => a.PlanTaskDetailId == b.Id)
            .Join<PlanTaskDetail, PlanTask>("pt3", (c, d) => c.PlanTaskId == d.Id)
            .Join<PlanTask, WipResource>("pt4", (e, f) => e.ResourceId == f.Id)
            .Join<Item>("pt5", (m, n) => m.ItemId == n.Id)
             .Select((pt1, pt2, pt3, pt4, pt5) =>
             new
             {
                 Id = pt1.Id,
               Item_Id= pt5.Id,
               Item_Code= pt5.Code,
               Item_Name= pt5.Name,
               Require_Qty= pt1.RequireQty,
               Matching_Qty= pt1.MatchingQty,
               Matching_Date= pt1.MatchingDate,
               Lack_Qty= pt1.LackQty,
               Unit_Qty= pt1.UnitQty,
               Is_Affect_Kitting= pt1.IsAffectKitting,
               Is_Critical= pt1.IsCritical,
               Plan_Id= pt3.Id,
               Process_Tech_Order_Id= pt2.ProcessTechTaskId,
               Plan_Task_Detail_Id= pt1.PlanTaskDetailId,
               Plan_No= pt3.PlanNo,
               Resource_Code= pt4.Code,
               Resource_Name= pt4.Name,
               Plan_Start_Time= pt3.StartTime,
               Plan_End_Time= pt3.EndTime,
               Process_Tech_Order_Bom_Id= pt1.ProcessTechOrderBomId,
               Item_Ext_Prop= pt1.ItemExtProp,
               Item_Ext_Prop_Name= pt1.ItemExtPropName
             }
             ).ToQuery();
            Meta.MapView(_func).MapAllProperties();
            Meta.IsTreeEntity = false;

        }
    }
}
