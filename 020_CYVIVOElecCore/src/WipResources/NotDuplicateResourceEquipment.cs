/*
 * Validation rule that rejects a second WipResourceEquipment with the same combination of
 * WipResourceId and EquipMap.
 */
namespace CYVIVO.Elec.Core.WipResources
{
    using System.ComponentModel;
    using CYVIVO.Domain;
    using CYVIVO.Domain.Validation;

    [DisplayName("生产资源设备列表非重验证规则")]
    [Description("生产资源设备列表非重验证规则")]
    public class NotDuplicateResourceEquipment : NotDuplicateRule<WipResourceEquipment>
    {
        public NotDuplicateResourceEquipment()
        {
            // 生产资源不重复
            Properties.Add(WipResourceEquipment.WipResourceIdProperty);
            // 设备映射不重复
            Properties.Add(WipResourceEquipment.EquipMapProperty);
            // 自定义报错信息
            MessageBuilder = e =>
            {
                // The builder receives the entity untyped, so it is cast first; the message then
                // reads the resource name through the WipResource reference.
                var re = e as WipResourceEquipment;
                return "生产资源[{0}]已存在设备映射[{1}]".L10nFormat(re.WipResource.Name, re.EquipMap);
            };
        }
    }
}
