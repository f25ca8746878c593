/*
 * ValidProprietorship accepts labels of the asset-source enum. For any other text it returns false
 * and sets tip to the list of allowed labels; 借用 is not among them.
 */
using CYVIVO.Equipments.EquipAccounts;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 081 设备台账导入的资产来源列：只收资产来源枚举的标签（同一值的别名只列一次），其他内容给出可选的标签
    /// </summary>
    public class EquipAccountImportTests
    {
        [Fact]
        public void The_source_column_takes_the_enum_labels_and_names_them_for_other_text()
        {
            var handle = new ImportEquipAccountHandle();

            Assert.True(handle.ValidProprietorship("自有", out var tip, null));
            Assert.True(handle.ValidProprietorship("租赁", out tip, null));
            Assert.False(handle.ValidProprietorship("借用", out tip, null));
            Assert.Equal("只能选择自有、租赁、客供、外部、未知", tip);
        }
    }
}
