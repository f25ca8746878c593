/*
 * Blocks deletion of a Transaction while any shipping order refers to it through TransactionId,
 * and names the transaction's code and 发运单管理 in the error message.
 */
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Strategy;
using CYVIVO.Inventory.Transactions;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;


namespace CYVIVO.WMS.Shipment.Shipment
{
    /// <summary> 单据小类删除发运单管理引用验证规则 </summary>
    [ DisplayName( "单据小类删除发运单管理引用验证规则" )]
    [ Description( "单据小类被发运单管理引用不允许删除" ) ]
    public class TransactionReferenceShippingOrderRule : NoReferencedRule<Transaction>
    {
        /// <summary> 初始化 <see cref="TransactionReferenceShippingOrderRule"/> 类型的新实例。 </summary>
        public TransactionReferenceShippingOrderRule()
        {
            // The shipping order property scanned for references to the transaction being deleted.
            Properties.Add( ShippingOrderBase.TransactionIdProperty );
       
            MessageBuilder = ( o, e ) =>
            {
                // The builder receives the transaction being deleted as o, and its Code fills the
                // first placeholder.
                var transaction = o as Transaction;
                return "单据小类[{0}]已经被[{1}]引用，不能删除".L10nFormat( transaction.Code , "发运单管理" );
            };
        }
    }
}
