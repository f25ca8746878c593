/*
 * Stores one upload rule row, a pairing of an order type with a transaction type, as a persisted
 * root entity. Both values are read and written through their registered property descriptors, so
 * the entity framework tracks them. The config class below maps every registered property of the
 * entity to table columns.
 */
using System;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Inventory.Transactions;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.ERPInterface.Common.UploadTransactionRules
{
    /// <summary>
    /// 上传事务规则明细：哪种单据类型与事务类型的库存事务写入上传中间表并上传ERP（每行一对）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("上传事务规则明细")]
    public class UploadTransactionRuleDtl : DataEntity
    {
        /// <summary>
        /// 单据类型
        /// </summary>
        [Label("单据类型")]
        public static readonly Property<OrderType> OrderTypeProperty = P<UploadTransactionRuleDtl>.Register(e => e.OrderType);
        public OrderType OrderType { get => GetProperty(OrderTypeProperty); set => SetProperty(OrderTypeProperty, value); }

        /// <summary>
        /// 事务类型
        /// </summary>
        [Label("事务类型")]
        public static readonly Property<TransactionType> TransactionTypeProperty = P<UploadTransactionRuleDtl>.Register(e => e.TransactionType);
        public TransactionType TransactionType { get => GetProperty(TransactionTypeProperty); set => SetProperty(TransactionTypeProperty, value); }
    }

    internal class UploadTransactionRuleDtlConfig : EntityConfig<UploadTransactionRuleDtl>
    {
        protected override void ConfigMeta()
        {
            // MapTable is given no name here, and MapAllProperties maps both registered
            // properties. A property registered later is mapped by this same line without editing
            // it.
            Meta.MapTable().MapAllProperties();
        }
    }
}
