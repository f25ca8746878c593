/*
 * Validation rule that flags an EquipAccountUnitItem when another row has the same UnitId and
 * ItemId. Its message is built from the item's name.
 */
using CYVIVO.Core.Items;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using System.ComponentModel;


namespace CYVIVO.EMS.Equipments.Accounts
{
    /// <summary>
    /// [自定义]唯一性验证规则
    /// </summary>
    [DisplayName("单元组成物料验证规则")]
    [Description("单元组成物料物料不能重复")]
    public class NotDuplicateUnitItem : NotDuplicateRule<EquipAccountUnitItem>
    {

        public NotDuplicateUnitItem()
        {
            // Both properties together form the duplicate key, so the same item under a different
            // unit passes.
            Properties.Add(EquipAccountUnitItem.UnitIdProperty);
            Properties.Add(EquipAccountUnitItem.ItemIdProperty);
            MessageBuilder = (e) =>
            {
                var order = e as EquipAccountUnitItem;
                return "已存在物料名称[{0}]的单元组成物料".L10nFormat(order.Item.Name);
            };

        }

    }

}
