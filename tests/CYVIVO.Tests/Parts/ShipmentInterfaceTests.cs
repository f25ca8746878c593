/*
 * Tests of the shipment controller's picking, delivery and staging helpers, and of the
 * miscellaneous-delivery upload parameter. The constructor migrates the shipping, label, stock and
 * transaction tables and sets a principal (1, 1, "tester") so saves have a current user. Each test
 * builds orders in memory or saves them with keyed codes, then calls one controller method. It
 * then checks either the data it passed in, which some methods change in place, or what the method
 * returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.DataPortal;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Items;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Inspections;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Shipment;
using CYVIVO.WMS.Shipment.Interfaces;
using CYVIVO.WMS.Shipment.Interfaces.Data;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 053 的发货接口：人工拣货按扫描标签分摊库存行拣货数；按单发货列出已质检合格的明细；配件备货每条明细一行，提交时在库标签可拣、已出库标签拒绝
    /// </summary>
    [Collection("DataTests")]
    public class ShipmentInterfaceTests
    {
        /// <summary>
        /// Random suffix that keeps codes unique per test instance.
        /// </summary>
        private readonly string _key = Guid.NewGuid().ToString("N").Substring(0, 8);

        public ShipmentInterfaceTests()
        {
            PartTables.Migrate(typeof(ShippingOrder), typeof(ShippingOrderDetail), typeof(ShippingOrderAssign), typeof(Item), typeof(PackingLabelEx), typeof(PackingLabelSn), typeof(ItemStockData), typeof(Transaction));
            AppRuntime.Principal = new DataPortalPrincipal(1, 1, "tester");
        }

        private Item NewItem()
        {
            // The unit is saved first because the item refers to its Id.
            var unit = new Unit { Code = "U" + _key, Name = "U" + _key, Precision = 0 };
            RF.Save(unit);
            var item = new Item { Code = "I" + _key, Name = "I" + _key, UnitId = unit.Id, Type = ItemType.RawMaterial };
            RF.Save(item);
            return item;
        }

        [Fact]
        public void A_manual_pick_splits_the_scanned_quantity_between_the_matching_onhand_rows()
        {
            // Two scanned labels of 3 and 5 at location L1, lot LOT, pallet P1. Each is paired
            // with an onhand row whose Id equals its quantity, all under detail 1.
            var data = new SubmitMunualPickData { SoDtlId = 1 };
            foreach (var qty in new[] { 3m, 5m })
            {
                data.Sns.Add(new SubmitScanLabelData { No = "SN" + qty, LocCode = "L1", SoDtlId = 1, Lot = "LOT", Lpn = "P1", Qty = qty });
                data.Onhands.Add(new SubmitOnhandData { Id = (double)qty, SoDtlId = 1, PickingQty = qty, SourceLocCode = "L1", Lot = "LOT", SourceLpn = "P1" });
            }

            // The method rewrites the onhand rows inside the passed data, so the result is read
            // back from them.
            AppRuntime.Service.Resolve<ShipmentController>().UnanimousOnhandQty(new List<SubmitMunualPickData> { data });

            // Each onhand row gets its matching label's amount: 3 and 5, 8 in total.
            Assert.Equal(new[] { 3m, 5m }, data.Onhands.Select(p => p.PickingQty).ToArray());
        }

        [Fact]
        public void Delivery_by_order_lists_picked_lines_that_passed_inspection_and_hides_pending_ones()
        {
            var item = NewItem();
            var so = new ShippingOrder { No = "SO" + _key, ShippingWareHouseId = 7, OrderState = ShippingOrderState.Picking };
            so.ShippingOrderDetailList.Add(new ShippingOrderDetail { LineNo = "1", ItemId = item.Id, ExpectQty = 5, PickingQty = 5, OrderState = ShippingOrderState.Picking, QuaInspectionState = QuaInspectionState.Inspected, InspectionResult = InspectionResult.Fit });
            so.ShippingOrderDetailList.Add(new ShippingOrderDetail { LineNo = "2", ItemId = item.Id, ExpectQty = 5, PickingQty = 5, OrderState = ShippingOrderState.Picking, QuaInspectionState = QuaInspectionState.Waiting });
            RF.Save(so);

            var lines = AppRuntime.Service.Resolve<ShipmentController>().GetDeliveryDetailDatas(so.Id);

            Assert.Equal("1", Assert.Single(lines).LineNo);
        }

        [Fact]
        public void Spare_part_staging_shows_every_line_of_an_item_that_repeats()
        {
            var item = NewItem();
            var so = new ShippingOrder { No = "SP" + _key, ShippingWareHouseId = 7, OrderState = ShippingOrderState.Assign };
            // Two lines of the same item, with 4 and 6 assigned.
            so.ShippingOrderDetailList.Add(new ShippingOrderDetail { LineNo = "1", ItemId = item.Id, ExpectQty = 4, AssignQty = 4, OrderState = ShippingOrderState.Assign });
            so.ShippingOrderDetailList.Add(new ShippingOrderDetail { LineNo = "2", ItemId = item.Id, ExpectQty = 6, AssignQty = 6, OrderState = ShippingOrderState.Assign });
            RF.Save(so);
            // Reloaded so the details carry saved Ids before assigns are linked to them.
            var saved = RF.GetById<ShippingOrder>(so.Id);
            // One confirmed assign per detail, with the line's assigned quantity.
            saved.ShippingOrderDetailList.ForEach(d => saved.ShippingOrderAssignList.Add(new ShippingOrderAssign { ShippingOrderDetailId = d.Id, ItemId = item.Id, AssignId = "D" + d.LineNo, AssignQty = d.AssignQty, IsConfirm = true }));
            var result = new SparePartsStockModel();

            // result is passed by ref and filled by the controller; the stock data list is empty.
            AppRuntime.Service.Resolve<ShipmentController>().GetSparePartsStockDtlExtData(saved, saved.ShippingOrderDetailList, new EntityList<ItemStockData>(), ref result);

            Assert.Equal(new[] { 4m, 6m }, result.Details.OrderBy(p => p.ExpectQty).Select(p => p.AssignQty).ToArray());
        }

        [Fact]
        public void A_spare_part_pick_takes_labels_in_storage_and_refuses_shipped_ones()
        {
            // Saves a label and its serial in the given state, then builds a pick for detail 1
            // that names it. The state value and key in the label number keep the two calls'
            // labels apart.
            Func<SNState, List<SparePartModelPickModel>> pick = state =>
            {
                var label = new PackingLabelEx { No = "L" + (int)state + "-" + _key, ItemId = 1, Qty = 2 };
                RF.Save(label);
                RF.Save(new PackingLabelSn { Sn = label.No, PackingLabelId = label.Id, ItemId = 1, SNState = state, Qty = 2, WarehouseId = 7 });
                var data = new SparePartModelPickModel { SoId = 1, SoDtlId = 1 };
                data.Onhands.Add(new SubmitSparePartOnhandData { SoDtlId = 1, PickingQty = 2, SourceLocCode = "L1", TargetLocCode = "T1", TargetLpn = "*" });
                data.SubmitLabels.Add(new SubmitSparePartLabelData { LabelNo = label.No, SoDtlId = 1 });
                return new List<SparePartModelPickModel> { data };
            };
            var ctl = AppRuntime.Service.Resolve<ShipmentController>();

            // An in-storage label must pass validation without throwing.
            ctl.ValidateBeforePick(pick(SNState.InStorage));
            // The same pick with an out-of-storage serial must raise a ValidationException.
            Assert.Throws<ValidationException>(() => ctl.ValidateBeforePick(pick(SNState.OutStorage)));
        }

        [Fact]
        public void Saving_a_misc_delivery_entry_sends_the_serials_of_every_pick_under_it()
        {
            var item = NewItem();
            // Reuses the item's stock data if the controller finds it, else a new row; serial
            // management is switched on before saving.
            var stock = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(item.Id) ?? new ItemStockData { ItemId = item.Id };
            stock.IsSnManage = true;
            RF.Save(stock);
            var transaction = new Transaction { Code = "T" + _key, Name = "T" + _key };
            RF.Save(transaction);
            var so = new ShippingOrder { No = "MD" + _key, TransactionId = transaction.Id };
            // Picks D1 and D2 of one item, each shipping 1 and holding one serial made from its
            // assign id and the key.
            var picks = new[] { "D1", "D2" }.Select(id => new ShippingOrderAssign { AssignId = id, ItemId = item.Id, ShippingQty = 1 }).ToList();
            var sns = picks.ToDictionary(a => a.AssignId, a => new List<ShippingOrderSn> { new ShippingOrderSn { AssignId = a.AssignId, SN = a.AssignId + _key } });

            // Both picks sit under the single key "1", so they form one entry whose serial
            // sub-entries must list both serials in pick order.
            var param = AppRuntime.Service.Resolve<ShippingOrderUploadController>().SaveMisDeliveryUpLoadParam(so, new Dictionary<string, List<ShippingOrderAssign>> { { "1", picks } }, sns);

            Assert.Equal(new[] { "D1" + _key, "D2" + _key }, param.Model.FEntity.Single().FSerialSubEntity.Select(s => s.FSerialNo).ToArray());
        }
    }
}
