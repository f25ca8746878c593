/*
 * Runs after an Item is submitted and, on insert or update, saves the item's ItemStorage. It uses
 * the record attached through the extension property or, when none is attached and the item has no
 * stored records, creates one. The record is written only when its status is not Unchanged, with
 * ItemId set to the item's id.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.WMS.Common;
using CYVIVO.Items;
using System.ComponentModel;

namespace CYVIVO.WMS.Common
{
    [DisplayName("物料保存后需要保存仓储资料")]
    [Description("物料保存后需要保存仓储资料")]
    internal class ItemStorageSubmitted : OnSubmitted<Item>
    {
        protected override void Invoke(Item entity, EntitySubmittedEventArgs e)
        {
            if (e.Action == SubmitAction.Insert || e.Action == SubmitAction.Update)
            {
                var itemStorage = entity.GetProperty(ItemStorageDetailProperty.ItemStorageProperty);//获取物料仓储资料实体
                if (itemStorage == null)
                {
                    var itemStorageCount = AppRuntime.Service.Resolve<ItemExtController>().GetItemStorageCount(entity.Id);
                    if (itemStorageCount > 0)
                    {
                        // An item that already has stored storage records keeps them, and no new
                        // one is created.
                        return;
                    }

                    itemStorage = new ItemStorage() { Item = entity, ItemId = entity.Id };
                }
                if (itemStorage.PersistenceStatus != PersistenceStatus.Unchanged)
                {
                    if (itemStorage.Id == 0)
                    {
                        // An Id of 0 means the record has not been stored yet, so it is marked New
                        // to be inserted.
                        itemStorage.PersistenceStatus = PersistenceStatus.New;
                    }
                    itemStorage.ItemId = entity.Id;
                    RepositoryFactory.Save(itemStorage);
                    itemStorage.MarkSaved();
                }


            }

        }
    }
}
