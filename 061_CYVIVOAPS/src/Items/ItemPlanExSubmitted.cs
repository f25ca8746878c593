using System;
using System.ComponentModel;

using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Items
{
    /// <summary>
    /// 计划资源保存后设置物料制成路线
    /// </summary>
    [DisplayName("计划资源保存后设置物料制成路线")]
    [Description("计划资源保存后设置物料制成路线")]
    public class ItemPlanExSubmitted : OnSubmitted<ItemPlanEx>
    {
        /// <summary>
        /// 保存后执行
        /// </summary>
        /// <param name="entity">计划资料</param>
        /// <param name="e">参数</param>
        protected override void Invoke(ItemPlanEx entity, EntitySubmittedEventArgs e)
        {
            // Only plain records with no extended property drive the item's own route; records
            // with an extended property leave it alone.
            if (entity.ItemExtProp.IsNullOrEmpty())
            { 
                // An Update or an Insert syncs the route only when the record is the default.
                if ((e.Action == SubmitAction.Update || e.Action == SubmitAction.Insert) && entity.IsDefault)
                { 
                    AppRuntime.Service.Resolve<ItemPlanExController>().SetItemProcessTechRoute(entity, entity.ProcessTechRouteId);
                }
                else if(e.Action == SubmitAction.Delete && entity.IsDefault)
                {
                    // Deleting the default plain record clears the item's route instead of leaving
                    // it pointing at a removed record.
                    AppRuntime.Service.Resolve<ItemPlanExController>().SetItemProcessTechRoute(entity, null);
                }
            }
        }
    }
}
