/*
 * Runs after an Item is inserted or updated and saves its stock data. If none is attached and the
 * controller reports no existing row, it builds a new record linked to the item, using the default
 * batch program when one is returned.
 */
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ObjectModel;
using System.ComponentModel;

namespace CYVIVO.WMS.Common
{
    [DisplayName("物料保存后需要保存库存资料")]
    [Description("物料保存后需要保存库存资料")]
    class ItemStockDataSubmitted : OnSubmitted<Item>
    {
        protected override void Invoke(Item entity, EntitySubmittedEventArgs e)
        {
            // Deletes and other actions fall through untouched.
            if (e.Action == SubmitAction.Insert || e.Action == SubmitAction.Update)
            {
                var stockData = entity.GetProperty(ItemStockDataDetailProperty.ItemStockDataProperty);
                if (stockData == null)
                {
                    //保存时如果已经有数据就直接返回
                    if (AppRuntime.Service.Resolve<ItemExtController>().GetItemStockDataCount(entity.Id) > 0) return;
                    stockData = new ItemStockData()
                    {
                        Item = entity,
                        ItemId = entity.Id
                    };
                    ItemBatchProgram itemBatchProgram = AppRuntime.Service.Resolve<ItemExtController>().GetItemBatchProgram();
                    if (itemBatchProgram != null)
                    {
                        stockData.ItemBatchProgramId = itemBatchProgram.Id;
                    }
                }

                // Records marked Unchanged are not written. ItemId is reassigned from the saved
                // Item before the save.
                if (stockData.PersistenceStatus != PersistenceStatus.Unchanged)
                {
                    // An Id of 0 is taken as never stored, so the record is forced to New and
                    // inserted.
                    if (stockData.Id == 0)
                        stockData.PersistenceStatus = PersistenceStatus.New;
                    stockData.ItemId = entity.Id;
                    RepositoryFactory.Save(stockData);
                    stockData.MarkSaved();
                }
            }

        }
    }
}
