/*
 * Adjusts a plan record's default flag before save, with separate handling for insert, update and
 * delete.
 */
using System;
using System.ComponentModel;

using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Items
{
    /// <summary>
    /// 物料保存前需要设置缺省值
    /// </summary>
    [DisplayName("物料保存前需要设置缺省值")]
    [Description("物料保存前需要设置缺省值")]
    public class ItemPlanExSubmitting : OnSubmitting<ItemPlanEx>
    {
        /// <summary>
        /// 保存前执行
        /// </summary>
        /// <param name="entity">计划资源</param>
        /// <param name="e">参数</param>
        protected override void Invoke(ItemPlanEx entity, EntitySubmittingEventArgs e)
        {
            var itemPlanCtrl = AppRuntime.Service.Resolve<ItemPlanExController>();
            if (e.Action == SubmitAction.Insert)
            {
                // A new record becomes the default only when the controller reports no existing
                // route for the same item, extension property and value.
                if (!itemPlanCtrl.HasItemAndExtPropRoute(entity.ItemId, entity.ItemExtProp, entity.ItemExtPropName))
                {
                    entity.IsDefault = true;
                }
            }
            else if (e.Action == SubmitAction.Update)
            {
                var itemPlan = RF.GetById<ItemPlanEx>(entity.Id);
                // Default handling on update runs only when the record moves to another item;
                // itemPlan, fetched by this record's Id, supplies the previous ItemId.
                if (itemPlan.ItemId != entity.ItemId)
                {
                    if (entity.IsDefault)
                    {
                        // Hands the previous item id and this record's id to the controller before
                        // the flag is decided for the new item.
                        itemPlanCtrl.SetDefaultByItemId(itemPlan.ItemId, entity.Id);

                        // A moved default record keeps the flag only if the new item has no route
                        // yet.
                        if ( itemPlanCtrl.HasItemRoute(entity.ItemId) )
                            entity.IsDefault = false;
                    }
                    else
                    {
                        // A moved non-default record becomes the default when the new item has no
                        // route.
                        if (!itemPlanCtrl.HasItemRoute(entity.ItemId))
                            entity.IsDefault = true;
                    }
                }
            }
            else if (e.Action == SubmitAction.Delete)
            { 
                itemPlanCtrl.SetDefaultByItemIdAndExtProp(entity.ItemId, entity.ItemExtProp, entity.ItemExtPropName, entity.Id);
            }
        }
    }
}
