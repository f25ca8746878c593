/*
 * Tests BarcodeController's listing and removal of barcodes for one work order, using a random
 * work order id so only this test's two barcodes match. Sorting by Sn descending and paging to one
 * row must return the "B" barcode. After that barcode is removed by id, the one left must keep its
 * print state and product batch.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using CYVIVO.Barcodes;
using CYVIVO.Domain;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 030 的打印采集调用的条码方法，经 BarcodeController
    /// </summary>
    [Collection("DataTests")]
    public class BarcodeListTests
    {
        public BarcodeListTests()
        {
            // Only the Barcode table is migrated, and this runs again for every test instance.
            PartTables.Migrate(typeof(Barcode));
        }

        [Fact]
        public void The_work_orders_barcodes_come_sorted_and_paged_and_one_is_removed_by_id()
        {
            var woId = (double)new Random().Next(100000, 900000);
            var tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            var a = new Barcode { Sn = "A" + tag, WorkOrderId = woId, Qty = 1, BoxesQty = 1, PrintedState = BarcodeState.Unprinted, ProductBatch = "B1" };
            var b = new Barcode { Sn = "B" + tag, WorkOrderId = woId, Qty = 1 };
            RF.Save(a);
            RF.Save(b);
            var controller = AppRuntime.Service.Resolve<BarcodeController>();
            var last = controller.GetBarcodes(woId, new List<OrderInfo> { new OrderInfo { Property = "Sn", SortOrder = ListSortDirection.Descending, SortIndex = 1 } }, new PagingInfo(1, 1));
            Assert.Single(last);
            Assert.Equal("B" + tag, last[0].Sn);
            controller.RemoveBarcodeById(b.Id);
            var left = controller.GetBarcodes(woId);
            Assert.Single(left);
            // These fields were set only on barcode a, so they show the remaining barcode is the
            // right one and is fully read back.
            Assert.Equal(BarcodeState.Unprinted, left[0].PrintedState);
            Assert.Equal("B1", left[0].ProductBatch);
        }
    }
}
