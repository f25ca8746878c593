/*
 * Builds a paged stock summary per item for one warehouse. Lot and LPN onhand rows are filtered by
 * warehouse and keyword, and the distinct item ids from those rows are paged through the item
 * query. Each returned item is then aggregated from its matching rows. Serial-number counts for
 * the same ids and keyword come from the packing label service. The result is an empty list when
 * no onhand rows match.
 */
namespace CYVIVO.WMS.Interfaces
{
    using System.Collections.Generic;
    using System.Linq;
    using CYVIVO.Api;
    using CYVIVO.Domain;
    using CYVIVO.Inventory.Onhands;
    using CYVIVO.Items;
    using CYVIVO.WMS.Interfaces.Datas;
    using CYVIVO.WMS.Labels;

    public class IFItemOnhandController : DomainController
    {
        [ApiService("获取物料库存汇总查询数据")]
        [return: ApiReturn("返回物料库存汇总数据集合：List<ItemOnhandListData>")]
        public virtual List<ItemOnhandListData> GetItemOnhandListDatas([ApiParameter("仓库Id")]double warehouseId, [ApiParameter("查询关键字")] string keyword, [ApiParameter("页号")]int pageNumber, [ApiParameter("页码")]int pageSize)
        {
            List<ItemOnhandListData> result = new List<ItemOnhandListData>();

            // 物料库存LOT和Lpn信息记录信息过滤
            EntityList<LotLpnOnhand> lotLpnOnhandList = AppRuntime.Service.Resolve<InvOnhandController>().GetLotLpnOnhandDatas(warehouseId, keyword);
            // Returning here avoids querying items and serial counts with an empty id list.
            if (lotLpnOnhandList.Count() == 0)
                return result;

            PagingInfo pagingInfo = new PagingInfo();
            pagingInfo.PageNumber = pageNumber;
            pagingInfo.PageSize = pageSize;
            // Paging applies to these distinct items, not to onhand rows, so each page holds up to
            // pageSize items with all of their rows.
            List<double> itemIds = lotLpnOnhandList.Select(p => p.ItemId).Distinct().ToList();
            EntityList<Item> itemList = AppRuntime.Service.Resolve<ItemController>().GetItemDataList(itemIds, pagingInfo);
            var itemCountDic = AppRuntime.Service.Resolve<PackingLabelSnService>().GetPackingLabelSnByItemOnhandList(itemIds, keyword);

            // 按物料主键归合
            itemList.ForEach(p =>
            {
                // Finds p itself, because p is taken from the same itemList.
                var item = itemList.FirstOrDefault(s => s.Id == p.Id);
                var lotList = lotLpnOnhandList.Where(s => s.ItemId == p.Id).ToList();

                ItemOnhandListData itemData = new ItemOnhandListData()
                {
                    ItemCode = item.Code,
                    ItemName = item.Name,
                    ItemSpecificationModel = item.SpecificationModel,
                    ItemUnitName = item.Unit?.Name,
                    AbcType = item.ABCCategory.ToLabel(),
                    Qty = lotList.Sum(s => s.Qty),
                    AvailableQty = lotList.Sum(s => s.AvailableQty),
                    AllottedQty = lotList.Sum(s => s.AllottedQty),
                    FreezingQty = lotList.Sum(s => s.FreezingQty),
                    LotCount = lotList.Select(s => s.LotId).Distinct().Count(),
                    LpnCount = lotList.Select(s => s.Lpn).Distinct().Count(),
                };
                // Items without an entry in the serial count dictionary keep the default SnCount.
                if (itemCountDic.TryGetValue(p.Id, out var snCount))
                {
                    itemData.SnCount = snCount.SnCount;
                }

                result.Add(itemData);
            });

            return result;
        }
    }
}
