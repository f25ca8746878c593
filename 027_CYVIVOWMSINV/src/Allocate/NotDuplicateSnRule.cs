/*
 * Duplicate-serial rule for allocation serial rows, keyed on the parent allocation id plus the
 * serial number; its message names the serial that repeats.
 */
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;

namespace CYVIVO.WMS.INV.Allocate
{
    /// <summary>
    /// 调拨单序列号不允许重复验证
    /// </summary>
    [DisplayName("调拨单序列号不重复验证")]
    [Description("调拨单序列号不允许重复")]
    public class NotDuplicateSnRule : NotDuplicateRule<InventoryAllocateSn>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public NotDuplicateSnRule()
        {
            Properties.Add(InventoryAllocateSn.InventoryAllocateIdProperty);
            Properties.Add(InventoryAllocateSn.SNProperty);
            // The validated object is cast to InventoryAllocateSn so that its SN can be placed
            // into {0} of the localized message.
            MessageBuilder = e => { var entity = e as InventoryAllocateSn; return "该调拨单已存在序列号[{0}]，不允许重复".L10nFormat(entity.SN); };
        }
    }
}
