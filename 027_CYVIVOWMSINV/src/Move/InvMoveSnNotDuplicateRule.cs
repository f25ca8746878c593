/*
 * Rejects a serial-number row whose move document id and serial number together repeat another
 * row's, and reports a localized message.
 */
namespace CYVIVO.WMS.INV.Move
{
    using CYVIVO.Domain;
    using CYVIVO.WMS.Common;
    using CYVIVO.Domain.Validation;
    using CYVIVO.WMS.INV.Move;
    using System.ComponentModel;

    /// <summary>
    /// 序列号非重验证规则
    /// </summary>
    [DisplayName("序列号非重验证规则")]
    [Description("同一单据下序列号不允许重复")]
    public class InvMoveSnNotDuplicateRule : NotDuplicateRule<InventoryMoveSn>
    {
        /// <summary>
        /// InvMoveSnNotDuplicateRule
        /// </summary>
        public InvMoveSnNotDuplicateRule()
        {
            // The document id makes the check apply per move document; the entity configuration
            // indexes this same pair.
            this.Properties.Add(InventoryMoveSn.InventoryMoveIdProperty);

            this.Properties.Add(BaseSn.SNProperty);

            this.MessageBuilder = e =>
            {
                return "同一单据下序列号不允许重复".L10N();
            };
        }
    }
}
