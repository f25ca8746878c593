/*
 * Tests two ESop controllers against freshly migrated tables. DocumentCollectionController reports
 * which items already belong to another collection and finds collections by work order;
 * DisplayPointController filters display points by resource, process and name. Item, resource,
 * process and product ids are plain doubles built from the clock, not saved entities, so only the
 * link rows tie them together. Each test takes codes from its own random key, so several runs can
 * share the database.
 */
using System;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.ESop.Displays;
using CYVIVO.ESop.Documents;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 038 的选择物料命令（LookupItemCommand）问过用户才把已关联到另一个文档集合的物料重新关联：
    /// 085 DocumentCollectionController.IsItemRefCollection 给出每个物料是否已关联到别的集合
    /// </summary>
    [Collection("DataTests")]
    public class ClientMiscPartsTests
    {
        [Fact]
        public void An_item_linked_to_another_document_collection_is_reported_and_others_are_not()
        {
            PartTables.Migrate(typeof(DocumentCollection), typeof(DocumentCollectionItem));
            var key = Guid.NewGuid().ToString("N").Substring(0, 8);
            var current = new DocumentCollection { Code = "A" + key, Name = "集合A" + key };
            var other = new DocumentCollection { Code = "B" + key, Name = "集合B" + key };
            RF.Save(current);
            RF.Save(other);
            // Ticks mod 10^8 times 10 ends in 0, so seed + 1, + 2 and + 3 are distinct ids; ticks
            // ending in 12345678 give seed 123456780 and ids 123456781 to 123456783.
            var seed = DateTime.Now.Ticks % 100000000 * 10;
            double inOther = seed + 1, inCurrent = seed + 2, free = seed + 3;
            RF.Save(new DocumentCollectionItem { DocumentCollectionId = other.Id, ItemId = inOther });
            RF.Save(new DocumentCollectionItem { DocumentCollectionId = current.Id, ItemId = inCurrent });

            // Asks about three items for the current collection; the result is indexed by item id.
            var linked = AppRuntime.Service.Resolve<DocumentCollectionController>().IsItemRefCollection(current.Id, new[] { inOther, inCurrent, free });

            // Linked only to the other collection gives true; linked to the current collection
            // gives false, and an item linked nowhere gives false.
            Assert.True(linked[inOther]);
            Assert.False(linked[inCurrent]);
            Assert.False(linked[free]);
        }

        [Fact]
        public void Display_points_are_found_by_their_resource_and_a_process_they_show()
        {
            PartTables.Migrate(typeof(DisplayPoint), typeof(DisplayPointProcess));
            var key = Guid.NewGuid().ToString("N").Substring(0, 8);
            var seed = DateTime.Now.Ticks % 100000000 * 10;
            double line = seed + 1, otherLine = seed + 2, process = seed + 3;
            var point = new DisplayPoint { Code = "P" + key, Name = "显示点" + key, ResourceId = line };
            // Only the first point lists the process; the second point, on otherLine, lists none.
            point.ProcessList.Add(new DisplayPointProcess { ProcessId = process });
            RF.Save(point);
            RF.Save(new DisplayPoint { Code = "Q" + key, Name = "显示点" + key, ResourceId = otherLine });
            var controller = AppRuntime.Service.Resolve<DisplayPointController>();

            // Both criteria must hold: the right resource with the process returns only the first
            // point, and the other resource with the same process returns nothing.
            Assert.Equal(new[] { point.Id }, controller.GetDisplayPointList(new DisplayPointCriteria { ResourceId = line, ProcessId = process }).Select(p => p.Id));
            Assert.Empty(controller.GetDisplayPointList(new DisplayPointCriteria { ResourceId = otherLine, ProcessId = process }));
            // Searching by the shared name returns both points, whatever their resource.
            Assert.Equal(2, controller.GetDisplayPointList(new DisplayPointCriteria { Name = "显示点" + key }).Count);
        }

        [Fact]
        public void The_document_collections_of_a_work_order_are_those_linked_to_its_product()
        {
            PartTables.Migrate(typeof(DocumentCollection), typeof(DocumentCollectionItem), typeof(CYVIVO.Core.WorkOrders.WorkOrder));
            var key = Guid.NewGuid().ToString("N").Substring(0, 8);
            var seed = DateTime.Now.Ticks % 100000000 * 10;
            double product = seed + 1, otherProduct = seed + 2;
            var linked = new DocumentCollection { Code = "C" + key, Name = "集合C" + key };
            var other = new DocumentCollection { Code = "D" + key, Name = "集合D" + key };
            RF.Save(linked);
            RF.Save(other);
            RF.Save(new DocumentCollectionItem { DocumentCollectionId = linked.Id, ItemId = product });
            RF.Save(new DocumentCollectionItem { DocumentCollectionId = other.Id, ItemId = otherProduct });
            // The work order refers to product, which only collection C is linked to.
            var workOrder = new CYVIVO.Core.WorkOrders.WorkOrder { No = "W" + key, ProductId = product };
            RF.Save(workOrder);

            var found = AppRuntime.Service.Resolve<DocumentCollectionController>().GetDocumentCollections(new DocumentCollectionCriteria { WorkOrderId = workOrder.Id });

            // Only C comes back; D is linked to a different product and must not.
            Assert.Equal(new[] { linked.Id }, found.Select(c => c.Id));
        }
    }
}
