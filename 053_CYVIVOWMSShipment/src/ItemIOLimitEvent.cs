/*
 * Keeps replenishment item data in step with item I/O limit records. After a record is created,
 * its warehouse, item, extended property and id go to ReplenishRuleController.UpdateReplenishItem.
 * After it is deleted, only the id goes to DelUpdateReplenishItem. Before an update is saved, the
 * stored copy is read and the controller is called only if the extended property changed.
 */
using System;
using System.ComponentModel;
using static CYVIVO.AppRuntime;
using CYVIVO.Domain;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Shipment
{
    [DisplayName("收发控制保存物料扩展属性更新补货适用物料数据")]
    [Description("收发控制保存物料扩展属性更新补货适用物料数据")]
    public class ItemIOLimitSubmitted : OnSubmitted<ItemIOLimit>
    {
        protected override void Invoke(ItemIOLimit entity, EntitySubmittedEventArgs e)
        {
            // Only create and delete are handled here; other submit actions pass through with no
            // controller call.
            if(e.Action == SubmitAction.Create)
            {
                Service.Resolve<ReplenishRuleController>().UpdateReplenishItem(entity.WarehouseId,entity.ItemId,entity.ItemExtProp,entity.Id);
            }
            else if (e.Action == SubmitAction.Delete)
            {
                Service.Resolve<ReplenishRuleController>().DelUpdateReplenishItem(entity.Id);
            }
        }
    }

    [DisplayName("收发控制保存物料扩展属性更新补货适用物料数据")]
    [Description("收发控制保存物料扩展属性更新补货适用物料数据")]
    public class ItemIOLimitSubmitting : OnSubmitting<ItemIOLimit>
    {
        protected override void Invoke(ItemIOLimit entity, EntitySubmittingEventArgs e)
        {
            if (e.Action == SubmitAction.Update)
            {
                // Running before the update is persisted lets the stored record be compared with
                // the incoming entity's values.
                ItemIOLimit oldEntity = RF.GetById<ItemIOLimit>(entity.Id);
                // A missing stored record or an unchanged extended property skips the call, so
                // edits to other fields trigger no replenishment update.
                if(oldEntity != null && oldEntity.ItemExtProp != entity.ItemExtProp)
                {
                    // The trailing true is the only difference from the create call above.
                    Service.Resolve<ReplenishRuleController>().UpdateReplenishItem(entity.WarehouseId, entity.ItemId, entity.ItemExtProp, entity.Id, true);
                }
            }
        }
    }
}
