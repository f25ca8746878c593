/*
 * Deletion-reference rule for Transaction records that checks InventoryAllocate.TransactionId.
 */
using System.ComponentModel;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Transactions;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.INV.Allocate
{
    /// <summary>
    /// 单据小类被引用验证规则
    /// </summary>
    [DisplayName("单据小类删除库存调拨引用验证规则")]
    [Description("单据小类被库存调拨引用不允许删除")]
    public class TransactionReferenceInventoryAllocateRule : NoReferencedRule<Transaction>
    {
        public TransactionReferenceInventoryAllocateRule()
        {
            Properties.Add(InventoryAllocate.TransactionIdProperty);
            // {0} receives the transaction's Code and {1} the localized allocation label, the same
            // pattern as the Reason rule.
            MessageBuilder = (o, e) => { var entity = o as Transaction; return "单据小类[{0}]已经被[{1}]引用，不能删除".L10nFormat(entity.Code, "库存调拨".L10n()); };
        }
    }
}
