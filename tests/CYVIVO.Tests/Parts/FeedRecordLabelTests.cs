/*
 * Checks that the feed-record controller returns the item label of the most recently added feed
 * detail for a work order and production note pair, and returns null for a note that has no feed
 * record. Each run saves its own labels, checker and ids, so it can share the database with the
 * other tests in the collection.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MES.ProductFeedRecords;
using CYVIVO.Packages.ItemLabels;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 095 工单、生产通知单最近一次投料的物料标签（桌面端 030 小标签打印取锭筒类型时调用）
    /// </summary>
    [Collection("DataTests")]
    public class FeedRecordLabelTests
    {
        public FeedRecordLabelTests()
        {
            // xUnit builds a new instance for each test, so these tables are migrated before every
            // test in the class.
            PartTables.Migrate(typeof(ProductFeedRecord), typeof(FeedRecordDetail), typeof(ItemLabel));
        }

        [Fact]
        public void The_label_of_the_last_feed_of_a_work_order_and_note_is_found()
        {
            var tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            // The random id keeps repeated runs from seeing each other's feed records, and the +1
            // keeps it at least 1.
            var workOrderId = Math.Abs(Guid.NewGuid().GetHashCode()) + 1d;
            var noteId = workOrderId + 1;
            RF.Save(new ItemLabel { Label = "L1" + tag, IngotCylinderType = "旧锭筒" });
            RF.Save(new ItemLabel { Label = "L2" + tag, IngotCylinderType = "新锭筒" });
            var checker = new CYVIVO.Common.Employees.Employee { Code = "E" + tag, Name = "审核人" };
            RF.Save(checker);
            var record = new ProductFeedRecord { WorkOrderId = workOrderId, ProductionNoteId = noteId, ChecktorId = checker.Id };
            record.FeedRecordDetailList.Add(new FeedRecordDetail { LabelNo = "L1" + tag, Qty = 1 });
            record.FeedRecordDetailList.Add(new FeedRecordDetail { LabelNo = "L2" + tag, Qty = 1 });
            RF.Save(record);
            var ctl = AppRuntime.Service.Resolve<ProductFeedRecordController>();

            // L2 was added after L1, so the expected cylinder type is the one on L2's label.
            // Querying noteId + 1 matches no record and yields null.
            Assert.Equal("新锭筒", ctl.GetProductFeedRecordByWoProd(workOrderId, noteId).IngotCylinderType);
            Assert.Null(ctl.GetProductFeedRecordByWoProd(workOrderId, noteId + 1));
        }
    }
}
