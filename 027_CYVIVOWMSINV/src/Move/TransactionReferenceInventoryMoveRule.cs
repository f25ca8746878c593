/*
 * Blocks deleting a transaction type while an inventory move still refers to it through its
 * transaction id, and reports the type's code.
 */
namespace CYVIVO.WMS.INV.Move 
{
    using CYVIVO.Domain;
    using CYVIVO.Domain.Validation;
    using CYVIVO.WMS.INV;
    using CYVIVO.WMS.INV.Move;
    using CYVIVO.Warehouses;
    using System.ComponentModel;
    using CYVIVO.Inventory;
    using CYVIVO.WorkFlow.Base;
    using CYVIVO.CSM;
    using CYVIVO.Inventory.Transactions;

    [DisplayName("单据小类删除库存移动引用验证规则")]
    [Description("单据小类被库存移动引用不允许删除")]
    public class TransactionReferenceInventoryMoveRule : NoReferencedRule<Transaction>
    {
        public TransactionReferenceInventoryMoveRule()
        {
            // Only the transaction id of inventory moves is listed, so this rule does not check
            // references from other documents.
            Properties.Add(InventoryMoveBase.TransactionIdProperty);
            MessageBuilder = (o, e) =>
            {
                var item = o as Transaction;
                return "单据小类[{0}]已经被[{1}]引用，不能删除".L10nFormat(item.Code,"库存移动");
            };
        }
    }
}
