/*
 * Inventory transaction controller for allocation, derived from InvTransactionController. Its one
 * override, SaveOptionalData, defers entirely to the base class, so saving optional transaction
 * data behaves exactly as the base does.
 */
using CYVIVO.Domain;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Strategy;
using CYVIVO.Items;
using CYVIVO.Resources;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Warehouses;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Rbac;
using CYVIVO.Packages;
using CYVIVO.WMS.INV.Allocate;

namespace CYVIVO.WMS.INV.Trans
{
    public class AllocateTransactionController : CYVIVO.Inventory.Transactions.InvTransactionController
    {
        public override void SaveOptionalData(CYVIVO.Inventory.TransactionProcessing.BaseTransaction invTransaction, CYVIVO.Inventory.TransactionProcessing.BaseTransactionData baseTransactionData)
        {
            // Passes the transaction and its data through unchanged. No allocation-specific step
            // runs before or after the base call.
            base.SaveOptionalData(invTransaction, baseTransactionData);
        }
    }
}
