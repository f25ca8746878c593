/*
 * Links a bill category (Function) to a transaction subtype (Transaction) and flags whether bills
 * of that pairing skip ERP upload; the entity is mapped to TRANS_FUNCTION_TRANSACTION. Both ends
 * are required references, and each is exposed as an id plus an entity accessor that share one
 * descriptor.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Inventory.Transactions
{
    /// <summary>
    /// 单据大类下的单据小类：NotUploadErp 的小类的单据不上传ERP
    /// </summary>
    [RootEntity]
    [Serializable]
    [Label("单据事务")]
    public class FunctionTransaction : DataEntity
    {
        #region Property

        /// <summary>
        /// FunctionId is registered with ReferenceType.Normal, unlike InvTransaction.SupplierId,
        /// which uses None.
        /// </summary>
        [Label("单据大类")]
        public static readonly IRefIdProperty FunctionIdProperty = P<FunctionTransaction>.RegisterRefId(e => e.FunctionId, ReferenceType.Normal);
        public double FunctionId
        {
            // The id is cast straight to double, so FunctionId has no null state, unlike
            // InvTransaction.SupplierId.
            get { return (double)GetRefId(FunctionIdProperty); }
            set { SetRefId(FunctionIdProperty, value); }
        }
        public static readonly RefEntityProperty<Function> FunctionProperty = P<FunctionTransaction>.RegisterRef(e => e.Function, FunctionIdProperty);
        public Function Function
        {
            get { return GetRefEntity(FunctionProperty); }
            set { SetRefEntity(FunctionProperty, value); }
        }

        [Label("单据小类")]
        public static readonly IRefIdProperty TransactionIdProperty = P<FunctionTransaction>.RegisterRefId(e => e.TransactionId, ReferenceType.Normal);
        /// <summary>
        /// TransactionId follows the same pattern as FunctionId: the subtype id is a non-nullable
        /// double tied to the Transaction accessor below.
        /// </summary>
        public double TransactionId
        {
            get { return (double)GetRefId(TransactionIdProperty); }
            set { SetRefId(TransactionIdProperty, value); }
        }
        public static readonly RefEntityProperty<Transaction> TransactionProperty = P<FunctionTransaction>.RegisterRef(e => e.Transaction, TransactionIdProperty);
        public Transaction Transaction
        {
            get { return GetRefEntity(TransactionProperty); }
            set { SetRefEntity(TransactionProperty, value); }
        }

        /// <summary>
        /// NotUploadErp is a plain bool stored per category–subtype pair, so the same subtype under
        /// another category can carry a different value.
        /// </summary>
        [Label("不上传ERP")]
        public static readonly Property<bool> NotUploadErpProperty = P<FunctionTransaction>.Register(e => e.NotUploadErp);
        public bool NotUploadErp
        {
            get { return GetProperty(NotUploadErpProperty); }
            set { SetProperty(NotUploadErpProperty, value); }
        }

        #endregion
    }

    internal class FunctionTransactionConfig : EntityConfig<FunctionTransaction>
    {
        protected override void ConfigMeta()
        {
            // This is the same setup as Function: a table mapping plus phantom support.
            Meta.MapTable("TRANS_FUNCTION_TRANSACTION").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
