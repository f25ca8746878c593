/*
 * Child entity that links one transaction subtype to one ERP warehouse. Each link is an id
 * property paired with a RefEntityProperty, so the id and the referenced object are two accessors
 * for the same link. Two read-only view properties expose the linked warehouse's Code and Name,
 * and the config maps the entity onto TRANS_TRANSACTION_IN_STO_ONLY.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Warehouses;

namespace CYVIVO.Inventory.Transactions
{
    /// <summary>
    /// 特殊单据小类，可以配置限制PDA上架仓库
    /// </summary>
    [ChildEntity]
    [Serializable]
    [Label("限制上架仓库")]
    public class TransactionInStorageOnly: DataEntity
    {
        /// <summary>
        /// The parent link uses ReferenceType.Tight, while the warehouse link below uses
        /// ReferenceType.None. Both ids are non-nullable doubles cast from GetRefId.
        /// </summary>
        [Label("单据小类")]
        public static readonly IRefIdProperty TransactionIdProperty = P<TransactionInStorageOnly>.RegisterRefId(e => e.TransactionId, ReferenceType.Tight);
        public double TransactionId
        {
            get { return (double)GetRefId(TransactionIdProperty); }
            set { SetRefId(TransactionIdProperty, value); }
        }

        public static readonly RefEntityProperty<Transaction> TransactionProperty =P<TransactionInStorageOnly>.RegisterRef(e => e.Transaction, TransactionIdProperty);
        public Transaction Transaction
        {
            get { return GetRefEntity(TransactionProperty); }
            set { SetRefEntity(TransactionProperty, value); }
        }


        [Label("ERP子库")]
        public static readonly IRefIdProperty ErpWarehouseIdProperty = P<TransactionInStorageOnly>.RegisterRefId(e => e.ErpWarehouseId, ReferenceType.None);
        public double ErpWarehouseId
        {
            get { return (double)GetRefId(ErpWarehouseIdProperty); }
            set { SetRefId(ErpWarehouseIdProperty, value); }
        }

        /// <summary>
        /// Bound to ErpWarehouseIdProperty, so assigning ErpWarehouse or ErpWarehouseId changes the
        /// same link.
        /// </summary>
        public static readonly RefEntityProperty<ErpWarehouse> ErpWarehouseProperty =P<TransactionInStorageOnly>.RegisterRef(e => e.ErpWarehouse, ErpWarehouseIdProperty);
        public ErpWarehouse ErpWarehouse
        {
            get { return GetRefEntity(ErpWarehouseProperty); }
            set { SetRefEntity(ErpWarehouseProperty, value); }
        }

        /// <summary>
        /// Read-only views over ErpWarehouse.Code and ErpWarehouse.Name, so the row exposes the
        /// linked warehouse's code and name without setters of its own.
        /// </summary>
        [Label("编码")]
        public static readonly Property<String> ErpWarehouseCodeProperty = P<TransactionInStorageOnly>.RegisterView(e => e.ErpWarehouseCode, p=>p.ErpWarehouse.Code);
        public string ErpWarehouseCode { get { return GetProperty(ErpWarehouseCodeProperty); } }

        [Label("名称")]
        public static readonly Property<String> ErpWarehouseNameProperty = P<TransactionInStorageOnly>.RegisterView(e => e.ErpWarehouseName, p=>p.ErpWarehouse.Name);
        public string ErpWarehouseName { get { return GetProperty(ErpWarehouseNameProperty); } }
    }

    internal class TransactionInStorageOnlyConfig : EntityConfig<TransactionInStorageOnly>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps the properties registered above, including both id properties,
            // onto TRANS_TRANSACTION_IN_STO_ONLY.
            Meta.MapTable("TRANS_TRANSACTION_IN_STO_ONLY").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
