/*
 * Builds the batch data used around production notes: one method lists lot-level stock for a
 * note's BOM materials, one reads saved batch rows, and one fills display fields on a note. The
 * first method follows a fixed chain: the note's SilkWOProdNote link gives a work order, its BOM
 * lines give item ids, and those are narrowed to items in three item groups. Stock rows for those
 * items come from the configured warehouse and are grouped by item and lot. If any step finds
 * nothing, the chain stops early and returns an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Inventory.Onhands;
using CYVIVO.MES.ProductionNotes.Configs;
using CYVIVO.Items.ItemGroups;
using CYVIVO.MES.ProductionNotes.ProductNoteBatchs;
using CYVIVO.Items;

namespace CYVIVO.MES.ProductionNotes
{
    /// <summary>
    /// 生产通知单
    /// </summary> 
    public partial class ProductionNoteController : DomainController
    {
        /// <summary>
        /// 创建备料通知单时查询的备料信息
        /// </summary>
        /// <param name="productNoteId"></param>
        /// <returns></returns>
        public virtual EntityList<ProductNoteBatch> GetProductNoteBatches(double productNoteId)
        {
            // The config gives the WarehouseId, and optionally the StorageLocationId, that scope
            // the on-hand query below.
            var config = AppRuntime.Service.Resolve<ProductNoteBatchController>().GetProductNoteBatchConfig<SilkWOProdNote>();
            EntityList<ProductNoteBatch> productNoteBatchs = new EntityList<ProductNoteBatch>();
            var EntityList_LotLpnOnhand = new EntityList<LotLpnOnhand>();
            var eagerLoadOptions = new EagerLoadOptions().LoadWithViewProperty();
            var productionNote = Query<ProductionNote>().Where(p => p.Id == productNoteId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            // The work order is reached only through the SilkWOProdNote link for this note; when
            // there is no link, or its WorkOrderId is not positive, the method returns an empty
            // list.
            var workOrder = Query<SilkWOProdNote>().Where(p => p.ProductionNoteId == productNoteId).FirstOrDefault(eagerLoadOptions);
            if (workOrder != null && workOrder.WorkOrderId > 0)
            {
                double workOrderId = workOrder.WorkOrderId;
                // Full BOM lines are kept because RequireQty is summed per item later; an item on
                // several BOM lines appears several times in ItemIdlist.
                var bomList = Query<WorkOrderBom>().Where(p => p.WorkOrderId == workOrderId).ToList();
                var ItemIdlist = bomList.Select(p => p.ItemId).ToList();
                if (ItemIdlist.Count > 0)
                {
                    // Only BOM items whose item group code is one of the three listed codes
                    // survive; items with a null ItemGroupId are dropped by the first condition.
                    var itemList = Query<Item>().Join<ItemGroup>((x, y) => (x.ItemGroupId != null && x.ItemGroupId == y.Id) &&
                       (ItemIdlist.Contains(x.Id) &&
                      (y.Code == "S000004" || y.Code == "S000005" || y.Code == "YF00025")))
                       .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
                    if (itemList.Count > 0)
                    {
                        // Keyed by item id so the grouping loop can fetch code, name, model and
                        // unit for each stock group.
                        Dictionary<double, Item> itemIdModel = itemList.ToDictionary(p => p.Id);
                        List<double> silkItemIdList = itemList.Select(p => p.Id).Distinct().ToList();
                        if (silkItemIdList.Count > 0)
                        {
                            // Ids are queried in chunks of 1000, so the pass count is the id count
                            // divided by 1000, rounded up; for 2500 ids that gives 3 passes of
                            // 1000, 1000 and 500 ids, with every pass appended to one list.
                            for (int i = 0; i < Math.Ceiling(silkItemIdList.Count / 1000.0); i++)
                            {
                                var LotLpnOnhandList = Query<LotLpnOnhand>().Where(x => silkItemIdList.Skip(i * 1000).Take(1000).Contains(x.ItemId)).Where(p => p.WarehouseId == config.WarehouseId);
                                // The storage location filter is added only when the config has
                                // one; otherwise every location in the warehouse counts.
                                LotLpnOnhandList = LotLpnOnhandList.WhereIf(config.StorageLocationId != null, p => p.StorageLocationId == config.StorageLocationId);
                                var EntityList_Tmp_LotLpnOnhand = LotLpnOnhandList.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
                                if (EntityList_Tmp_LotLpnOnhand.Count > 0)
                                {
                                    EntityList_LotLpnOnhand.AddRange(EntityList_Tmp_LotLpnOnhand);
                                }
                            }

                            if (EntityList_LotLpnOnhand.Count > 0)
                            {
                                // Grouping on item and lot code merges all on-hand rows of one
                                // lot, for example several LPNs or locations, into a single batch
                                // row.
                                var Model_Lot = EntityList_LotLpnOnhand.GroupBy(p => new { p.ItemId, p.LotCode });
                                foreach (var item in Model_Lot)
                                {
                                    double ItemId = item.Key.ItemId;
                                    string Lot = item.Key.LotCode;
                                    if (itemIdModel.ContainsKey(ItemId))
                                    {
                                        var mItem = itemIdModel[ItemId];
                                        ProductNoteBatch productNoteBatch = new ProductNoteBatch();
                                        productNoteBatch.ProductionNoteId = productNoteId;
                                        productNoteBatch.Item = mItem;
                                        productNoteBatch.ItemCode = mItem?.Code;
                                        productNoteBatch.ItemName = mItem?.Name;
                                        productNoteBatch.SilkModel = mItem?.SpecificationModel;
                                        // The sum covers every BOM line of the item, so each lot
                                        // row of that item repeats the item's total requirement;
                                        // BOM lines of 5 and 3 give 8 on every lot row.
                                        productNoteBatch.RequireQty = bomList.Where(p => p.ItemId == ItemId).ToList().Sum(x => x.RequireQty);
                                        productNoteBatch.Lot = Lot;
                                        // Qty totals AvailableQty and AssignQty totals AllottedQty
                                        // over the group; rows with 10 and 4 available give a Qty
                                        // of 14.
                                        productNoteBatch.Qty = item.ToList().Sum(p => p.AvailableQty);
                                        productNoteBatch.AssignQty = item.ToList().Sum(p => p.AllottedQty);
                                        productNoteBatch.UnitName = mItem.UnitName;
                                        productNoteBatchs.Add(productNoteBatch);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return productNoteBatchs;
        }

        /// <summary>
        /// 备料通知单出库批次的查询
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<ProductNoteBatch> GetProductNoteBatches(double sourceId, List<string> itemCodes, List<string> prodBatchs)
        {
            // A stored batch matches only when it belongs to sourceId, its item's code is in
            // itemCodes, and its ProductBatch is in prodBatchs.
            return Query<ProductNoteBatch>().Where(p => p.ProductionNoteId == sourceId && itemCodes.Contains(p.Item.Code) && prodBatchs.Contains(p.ProductBatch)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }
        /// <summary>
        /// Loads the note and copies the work order number and the product code, name and model
        /// from its linked work order; these fields stay null when there is no link, and the method
        /// returns null when the note is not found.
        /// </summary>
        public virtual ProductionNote GetProductionNoteSaleOutGrassData(double id)
        {
            var productNote = Query<ProductionNote>().Where(p => p.Id == id).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            var workOrder = Query<SilkWOProdNote>().Where(p => p.ProductionNoteId == id).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            if (productNote != null)
            {
                productNote.WorkOrderNo = workOrder?.WorkOrder?.No;
                productNote.ProductCode = workOrder?.WorkOrder?.Product?.Code;
                productNote.ProductName = workOrder?.WorkOrder?.Product?.Name;
                productNote.ProductModel = workOrder?.WorkOrder?.Product?.SpecificationModel;
            }
            return productNote;
        }
    }
}
