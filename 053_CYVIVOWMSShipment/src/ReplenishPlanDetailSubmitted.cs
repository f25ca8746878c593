/*
 * After a replenishment plan detail is submitted, passes its item extended property text to the
 * ItemExtController, keyed by the detail's Id and ItemId with the ReplenishPlanning function type.
 */
using System;
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.WMS.Common;
using CYVIVO.Services;
using CYVIVO.Inventory.Commom;

namespace CYVIVO.WMS.Shipment
{
    [DisplayName("补货计划明细保存后事件")]
    [Description("补货计划明细保存后回写物料扩展属性")]
    public class ReplenishPlanDetailSubmitted : OnSubmitted<ReplenishPlanDetail>
    {
        protected override void Invoke(ReplenishPlanDetail entity, EntitySubmittedEventArgs e)
        {
            // Other submit actions, and details with a null or empty ItemExtProp, make no
            // write-back call.
            if ((e.Action == SubmitAction.Insert || e.Action == SubmitAction.Modify) && !string.IsNullOrEmpty(entity.ItemExtProp))
            {
                var ItemExtController = AppRuntime.Service.Resolve<ItemExtController>();
                ItemExtController.SaveOtherItemExtPropValueData(entity.Id, entity.ItemId, entity.ItemExtProp, FunctionType.ReplenishPlanning);
            }
        }
    }
}
