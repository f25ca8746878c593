using System;
using CYVIVO.Domain;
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
            var seed = DateTime.Now.Ticks % 100000000 * 10;
            double inOther = seed + 1, inCurrent = seed + 2, free = seed + 3;
            RF.Save(new DocumentCollectionItem { DocumentCollectionId = other.Id, ItemId = inOther });
            RF.Save(new DocumentCollectionItem { DocumentCollectionId = current.Id, ItemId = inCurrent });

            var linked = AppRuntime.Service.Resolve<DocumentCollectionController>().IsItemRefCollection(current.Id, new[] { inOther, inCurrent, free });

            Assert.True(linked[inOther]);
            Assert.False(linked[inCurrent]);
            Assert.False(linked[free]);
        }
    }
}
