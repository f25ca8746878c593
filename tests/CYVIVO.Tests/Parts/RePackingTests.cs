/*
 * Tests packing code: the on-hand stock lookups and the packing requirement bill controller. The
 * constructor migrates the stock, storage area, requirement bill, tail box, plan, shipping and
 * label tables before each test. Each test saves items, bills, boxes or labels under a fresh key,
 * calls one controller method and reads the saved rows back. Covered are the area and project
 * filters of the stock lookups, how adding order lines and deleting requirement items change tail
 * boxes, weights and plans, and scanning a serial number into a box whose requirement holds two
 * rows of one item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Items;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Packages.Packages;
using CYVIVO.ShipPlan;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Shipment;
using CYVIVO.WMS.Shipment.InterPackingPlans;
using CYVIVO.WMS.Shipment.PackingRequireBills;
using CYVIVO.WMS.Shipment.PackingRequireBills.Datas;
using CYVIVO.WMS.Shipment.PackingRequireBills.ViewModels;
using CYVIVO.WMS.Shipment.TailBoxs;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 053 的装箱：库存查询按库区、项目号取数；装箱需求单增加成品、删除需求明细时尾箱数量、箱重量与尾箱计划；挪物料扫描同物料同BOM多行的纸箱
    /// </summary>
    [Collection("DataTests")]
    public class RePackingTests
    {
        private readonly string _key = Guid.NewGuid().ToString("N").Substring(0, 8);

        public RePackingTests()
        {
            PartTables.Migrate(typeof(LotLpnOnhand), typeof(StorageArea), typeof(PackingRequireBill), typeof(PackingRequireDetail), typeof(RequireDetailItem),
                typeof(PackingDeliveryDetail), typeof(TailBox), typeof(InterPackingPlan), typeof(ShippingNoticePlan), typeof(ShippingOrder),
                typeof(ShippingOrderSn), typeof(PackingRequireBoxDetail), typeof(PackingRequireBoxDetailLabel), typeof(PackingLabel), typeof(PackingUnit));
        }

        /// <summary>
        /// The unit and item codes carry the key plus a suffix, so a second item in the same test
        /// needs a different suffix.
        /// </summary>
        private Item NewItem(string suffix = "")
        {
            var unit = new Unit { Code = "U" + _key + suffix, Name = "pcs", Precision = 0 };
            RF.Save(unit);
            var item = new Item { Code = "I" + _key + suffix, Name = "I" + _key + suffix, UnitId = unit.Id, Type = ItemType.RawMaterial };
            RF.Save(item);
            return item;
        }

        /// <summary>
        /// Every on-hand row is in warehouse 7 with lot code equal to the key, storer S1 and 5
        /// available; only item, area and project number vary.
        /// </summary>
        private LotLpnOnhand Onhand(double itemId, double areaId, string projectNo) => new LotLpnOnhand
        {
            WarehouseId = 7, StorageAreaId = areaId, StorageLocationId = 70, ItemId = itemId, LotCode = _key, Lpn = "L" + _key,
            StorerCode = "S1", ProjectNo = projectNo, TaskNo = "*", State = OnhandState.Normal, Qty = 5, AvailableQty = 5
        };

        [Fact]
        public void Stock_lookups_keep_to_the_asked_area_and_take_project_stock_when_no_project_is_asked()
        {
            var item = NewItem();
            var area = new StorageArea { Code = "A" + _key, Name = "A" + _key, WarehouseId = 7 };
            RF.Save(area);
            RF.Save(Onhand(item.Id, area.Id, "*"));
            // The second row sits at area.Id + 1, an area id with no saved area, and carries a
            // project number.
            RF.Save(Onhand(item.Id, area.Id + 1, "P" + _key));
            var ctl = AppRuntime.Service.Resolve<OnHandController>();

            // 同仓库另一库区的库存不在该库区之列
            var inArea = ctl.GetOnHandLpn(7, item.Id, area.Id, null, null, _key, isIgnoreItemExtProp: true);
            // Asking for the saved area returns just its row, not the one in the other area of the
            // same warehouse.
            Assert.Equal(area.Id, Assert.Single(inArea).StorageAreaId);

            // 只给货主、不给项目号：项目库存也要取到
            Assert.Equal(2, ctl.GetLotLpnOnhands(new List<double> { item.Id }, new List<double> { 7 }, "S1", "", "").Count);
        }

        [Fact]
        public void Adding_order_lines_to_a_packed_tail_box_raises_its_total_and_unpacked_counts_but_keeps_its_packed_count()
        {
            var item = NewItem();
            var bill = new PackingRequireBill { No = "PRB" + _key, InterPackingPlanNo = "IPP" + _key, PackingState = PackingState.Create };
            RF.Save(bill);
            // Before: Qty 0, FullQty 10, PackQty 10, NotPackQty 0, matched to the bill by plan
            // number, item and BOM.
            var tail = new TailBox { No = "TB" + _key, InterPackingPlanNo = bill.InterPackingPlanNo, ItemId = item.Id, BomNumber = "B1", Qty = 0, FullQty = 10, PackQty = 10, NotPackQty = 0 };
            RF.Save(tail);

            AppRuntime.Service.Resolve<PackingRequireBillController>().AddItemBySoDetails(bill.Id, new List<SelectDeliveryDetailViewModel>
            {
                new SelectDeliveryDetailViewModel { ShippingOrderId = -1, SoDetailId = -1, ItemId = item.Id, BomNumber = "B1", ExpectQty = 4 }
            });

            var saved = RF.GetById<TailBox>(tail.Id);
            // After adding 4: Qty 4, FullQty 10 + 4 = 14, PackQty still 10, NotPackQty 0 + 4 = 4.
            Assert.Equal((4m, 14m, 10m, 4m), (saved.Qty, saved.FullQty, saved.PackQty, saved.NotPackQty));
        }

        [Fact]
        public void Deleting_requirement_items_of_two_boxes_lightens_each_box_and_a_new_tail_box_takes_the_plan_of_its_own_item()
        {
            var item = NewItem();
            var other = NewItem("O");
            var planNo = "IPP" + _key;
            var notice = new ShippingNoticePlan { No = "SNP" + _key, ItemId = item.Id, FBomIdFNumber = "B1" };
            var otherNotice = new ShippingNoticePlan { No = "SNP" + _key + "O", ItemId = other.Id, FBomIdFNumber = "B1" };
            RF.Save(notice);
            RF.Save(otherNotice);
            // Both plans share one plan number and differ by the notice, and thus the item, they
            // point to.
            var plan = new InterPackingPlan { No = planNo, ShippingNoticePlanId = notice.Id, Qty = 5 };
            var otherPlan = new InterPackingPlan { No = planNo, ShippingNoticePlanId = otherNotice.Id, Qty = 5 };
            // The other item's plan is saved first, so the new tail box must be matched to its
            // plan by item, not by plan number or save order.
            RF.Save(otherPlan);
            RF.Save(plan);
            // 已有的尾箱是另一物料的
            RF.Save(new TailBox { No = "TB" + _key, InterPackingPlanNo = planNo, InterPackingPlanId = otherPlan.Id, ItemId = other.Id, BomNumber = "B1", FullQty = 1, PackQty = 1 });

            // The bill weighs 30, the sum of box weights 10 and 20, and each box's single item row
            // weighs as much as its box.
            var bill = new PackingRequireBill { No = "PRB" + _key, InterPackingPlanNo = planNo, PackingState = PackingState.Create, Weight = 30 };
            var box1 = new PackingRequireDetail { BoxDefinition = "1", BoxQty = 1, StartAt = 1, EndAt = 1, Weight = 10 };
            box1.DetailList.Add(new RequireDetailItem { ItemId = item.Id, BomNumber = "B1", Qty = 2, BoxQty = 2, Weight = 10 });
            var box2 = new PackingRequireDetail { BoxDefinition = "2", BoxQty = 1, StartAt = 2, EndAt = 2, Weight = 20 };
            box2.DetailList.Add(new RequireDetailItem { ItemId = item.Id, BomNumber = "B1", Qty = 3, BoxQty = 3, Weight = 20 });
            bill.DetailList.Add(box1);
            bill.DetailList.Add(box2);
            RF.Save(bill);

            // Both item rows are deleted in one call, one from each box.
            AppRuntime.Service.Resolve<PackingRequireBillController>().DeleteRequireDetailItems(new List<double> { box1.DetailList[0].Id, box2.DetailList[0].Id });

            // Every weight drops to 0: the bill from 30, the first box from 10 and the second from
            // 20.
            Assert.Equal((0m, 0m, 0m), (RF.GetById<PackingRequireBill>(bill.Id).Weight.Value, RF.GetById<PackingRequireDetail>(box1.Id).Weight, RF.GetById<PackingRequireDetail>(box2.Id).Weight));
            // Exactly one tail box must exist for this item under the plan number, one created by
            // the delete.
            var newTail = RF.Query<TailBox>().Where(p => p.InterPackingPlanNo == planNo && p.ItemId == item.Id).ToList().Single();
            // The new tail box expects NotPackQty 5 and the id of the plan whose notice carries
            // this item.
            Assert.Equal((5m, plan.Id), (newTail.NotPackQty, newTail.InterPackingPlanId.Value));
        }

        [Fact]
        public void A_box_whose_requirement_holds_two_rows_of_one_item_and_bom_can_be_scanned_for_moving()
        {
            var item = NewItem();
            var unit = new PackingUnit { Code = "PU" + _key, Name = "主单位" };
            RF.Save(unit);
            var sn = "SN" + _key;
            RF.Save(new PackingLabel { No = sn, ItemId = item.Id, Qty = 1, PackingTypeId = unit.Id });
            var so = new ShippingOrder { No = "SO" + _key, ShippingWareHouseId = 7 };
            RF.Save(so);
            // The shipping order's serial row ties the label's serial number to the order and the
            // item.
            var soSn = new ShippingOrderSn { SN = sn, Qty = 1, ShippingOrderId = so.Id, ItemId = item.Id };
            RF.Save(soSn);
            var bill = new PackingRequireBill { No = "PRB" + _key, PackingState = PackingState.Binding };
            var dtl = new PackingRequireDetail { BoxDefinition = "1", BoxQty = 1, StartAt = 1, EndAt = 1 };
            dtl.DetailList.Add(new RequireDetailItem { ItemId = item.Id, Qty = 2, BoxQty = 2 });
            // Two requirement rows of the same item with no BOM, quantities 2 and 3, which the
            // scan must handle as one item.
            dtl.DetailList.Add(new RequireDetailItem { ItemId = item.Id, Qty = 3, BoxQty = 3 });
            bill.DetailList.Add(dtl);
            RF.Save(bill);
            var box = new PackingRequireBoxDetail { No = "BX" + _key, PackingRequireBillId = bill.Id, PackingRequireDetailId = dtl.Id, BoxIndex = 1, BoxState = BoxState.Using };
            RF.Save(box);
            // This link puts the serial row into the box, which is in Using state at index 1.
            RF.Save(new PackingRequireBoxDetailLabel { PackingRequireBoxDetailId = box.Id, ShippingOrderSnId = soSn.Id });
            var carton = new ScanCartonNoData { BoxId = box.Id, RequireDetailId = dtl.Id, BoxNo = box.No, BillId = bill.Id };
            var ctl = AppRuntime.Service.Resolve<PackingRequireBillController>();

            Assert.Equal(soSn.Id, ctl.MoveItemScanSn(carton, sn, false, true).Id);
            // Called again with an explicit null fifth argument, which gives the same serial row
            // as leaving it out.
            Assert.Equal(soSn.Id, ctl.MoveItemScanSn(carton, sn, false, true, null).Id);
        }
    }
}
