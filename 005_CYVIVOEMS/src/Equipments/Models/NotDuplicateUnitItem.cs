/*
 * Rejects a BOM item row when another row under the same unit composition already has the same
 * material item.
 */
using System.ComponentModel;
using CYVIVO.Domain.Validation;

namespace CYVIVO.EMS.Equipments.Models
{
    /// <summary>
    /// 设备型号维护-设备型号-单元组成物料验证规则
    /// </summary>
    [DisplayName("单元组成物料验证规则")]
    [Description("单元组成物料物料不能重复")]
    public class NotDuplicateUnitItem : NotDuplicateRule<EquipModelUnitItem>
    {
        public NotDuplicateUnitItem()
        {
            this.Properties.Add(EquipModelUnitItem.UnitIdProperty);
            this.Properties.Add(EquipModelUnitItem.ItemIdProperty);
            // The message reads the name through Item, so that reference has to resolve whenever a
            // duplicate is reported.
            this.MessageBuilder = (e) =>
            {
                EquipModelUnitItem item = e as EquipModelUnitItem;
                return "已存在物料名称[{0}]的单元组成物料".L10nFormat(item.Item.Name);
            };
        }
    }
}
