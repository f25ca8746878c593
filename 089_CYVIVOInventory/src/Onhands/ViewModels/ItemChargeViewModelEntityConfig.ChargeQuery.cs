/*
 * Builds the row source for the pending-charge list: a lot-onhand query joined to item, lot and
 * storage location, projected into named columns.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.Items;
using CYVIVO.Inventory.Commom;
using CYVIVO.Warehouses;

namespace CYVIVO.Inventory.Onhands.ViewModels
{
    internal partial class ItemChargeViewModelEntityConfig
    {
        /// <summary>
        /// 待充电列表：未在充电、有可用量的批次库存（物料、批次、库位）；
        /// 电量列无来源时为空
        /// </summary>
        private static object GetItemChargeQuery()
        {
            // The inner joins drop onhand rows whose item or lot is missing. The left join keeps
            // rows without a location and leaves Location_Name null. Qty is the available
            // quantity, and Product_Batch comes from the lot's LotAtt04.
            return DB.Query<LotOnhand>()
                .Join<Item>((o, i) => o.ItemId == i.Id)
                .Join<Lot>((o, l) => o.LotId == l.Id)
                .LeftJoin<StorageLocation>((o, s) => o.StorageLocationId == s.Id)
                .Where(o => o.IsCharging == false && o.AvailableQty > 0)
                .Select<Item, Lot, StorageLocation>((o, i, l, s) => new
                {
                    Id = o.Id,
                    Item_Id = o.ItemId,
                    Item_Code = i.Code,
                    Item_Name = i.Name,
                    Specification_Model = i.SpecificationModel,
                    Product_Batch = l.LotAtt04,
                    Lot_Code = o.LotCode,
                    Qty = o.AvailableQty,
                    Location_Name = s.Name,
                    Last_Charge_Time = o.LastChargeTime
                })
                .ToQuery();
        }
    }
}
