/*
 * Validation rule for allocation serial rows, keyed on the pair of parent allocation id and serial
 * number, with a fixed localized message; the checking itself is done by the NotDuplicateRule
 * base.
 */
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;

namespace CYVIVO.WMS.INV.Allocate
{
    /// <summary>
    /// 序列号非重验证规则
    /// </summary>
    [DisplayName("序列号非重验证规则")]
    [Description("同一单据下序列号不允许重复")]
    public class InvMoveSnNotDuplicateRule : NotDuplicateRule<InventoryAllocateSn>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public InvMoveSnNotDuplicateRule()
        {
            Properties.Add(InventoryAllocateSn.InventoryAllocateIdProperty);
            Properties.Add(InventoryAllocateSn.SNProperty);
            // The message is fixed text; NotDuplicateSnRule registers the same key pair but names
            // the serial in its message.
            MessageBuilder = e => "同一单据下序列号不允许重复".L10n();
        }
    }
}
