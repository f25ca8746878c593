/*
 * Defines the cost-center material requisition header as a persisted root entity. It holds a
 * document number, type and state, plus references to a transaction subtype, a warehouse, an
 * optional storage area and an optional factory enterprise. Each reference is declared twice: an
 * id property holding the key, and an entity property registered against that id.
 * CostCenterApplyConfig maps the registered properties to a table when metadata is set up, and
 * condition queries go through CostCenterApplyCriteria.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Inventory.Transactions;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Warehouses;
using CYVIVO.WMS.CostCenterApplys.Enums;

namespace CYVIVO.WMS.CostCenterApplys
{
    /// <summary>
    /// 成本中心领料单
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember("No")]
    [ConditionQueryType(typeof(CostCenterApplyCriteria))]
    [Label("成本中心领料单")]
    public class CostCenterApply : DataEntity
    {
        /// <summary>
        /// 单号
        /// </summary>
        [Label("单号")]
        public static readonly Property<string> NoProperty = P<CostCenterApply>.Register(e => e.No);
        /// <summary>
        /// Used as the entity's display text through the DisplayMember attribute; nothing here
        /// checks it for emptiness or uniqueness.
        /// </summary>
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// 单据类型
        /// </summary>
        [Label("单据类型")]
        public static readonly Property<CostCenterOrderType> OrderTypeProperty = P<CostCenterApply>.Register(e => e.OrderType);
        /// <summary>
        /// Kind of requisition, stored as a CostCenterOrderType enum value.
        /// </summary>
        public CostCenterOrderType OrderType
        {
            get { return GetProperty(OrderTypeProperty); }
            set { SetProperty(OrderTypeProperty, value); }
        }

        /// <summary>
        /// 单据状态
        /// </summary>
        [Label("单据状态")]
        public static readonly Property<CostCenterOrderState> OrderStateProperty = P<CostCenterApply>.Register(e => e.OrderState);
        /// <summary>
        /// Stored as a CostCenterOrderState enum value; this entity enforces no transitions, so any
        /// state can be set directly.
        /// </summary>
        public CostCenterOrderState OrderState
        {
            get { return GetProperty(OrderStateProperty); }
            set { SetProperty(OrderStateProperty, value); }
        }

        /// <summary>
        /// 单据小类
        /// </summary>
        [Label("单据小类")]
        public static readonly IRefIdProperty TransactionIdProperty = P<CostCenterApply>.RegisterRefId(e => e.TransactionId, ReferenceType.Normal);
        /// <summary>
        /// Optional key read through GetRefNullableId and cast to double?, so null means no
        /// transaction subtype is set.
        /// </summary>
        public double? TransactionId
        {
            get { return (double?)GetRefNullableId(TransactionIdProperty); }
            set { SetRefNullableId(TransactionIdProperty, value); }
        }
        /// <summary>
        /// Registered against TransactionIdProperty, so the Transaction entity and TransactionId
        /// are two views of one stored key.
        /// </summary>
        public static readonly RefEntityProperty<Transaction> TransactionProperty = P<CostCenterApply>.RegisterRef(e => e.Transaction, TransactionIdProperty);
        /// <summary>
        /// 单据小类
        /// </summary>
        public Transaction Transaction
        {
            get { return GetRefEntity(TransactionProperty); }
            set { SetRefEntity(TransactionProperty, value); }
        }

        /// <summary>
        /// 仓库
        /// </summary>
        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<CostCenterApply>.RegisterRefId(e => e.WarehouseId, ReferenceType.Normal);
        /// <summary>
        /// Unlike the other references, the warehouse key is read with GetRefId and cast to a
        /// non-nullable double, so this property cannot report a missing warehouse as null.
        /// </summary>
        public double WarehouseId
        {
            get { return (double)GetRefId(WarehouseIdProperty); }
            set { SetRefId(WarehouseIdProperty, value); }
        }
        /// <summary>
        /// Bound to WarehouseIdProperty in the same way the transaction reference is bound to its
        /// id.
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<CostCenterApply>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        /// <summary>
        /// 仓库
        /// </summary>
        public Warehouse Warehouse
        {
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        /// <summary>
        /// 库区
        /// </summary>
        [Label("库区")]
        public static readonly IRefIdProperty StorageAreaIdProperty = P<CostCenterApply>.RegisterRefId(e => e.StorageAreaId, ReferenceType.Normal);
        /// <summary>
        /// Nullable key; null when the requisition names no storage area.
        /// </summary>
        public double? StorageAreaId
        {
            get { return (double?)GetRefNullableId(StorageAreaIdProperty); }
            set { SetRefNullableId(StorageAreaIdProperty, value); }
        }
        public static readonly RefEntityProperty<StorageArea> StorageAreaProperty = P<CostCenterApply>.RegisterRef(e => e.StorageArea, StorageAreaIdProperty);
        /// <summary>
        /// 库区
        /// </summary>
        public StorageArea StorageArea
        {
            get { return GetRefEntity(StorageAreaProperty); }
            set { SetRefEntity(StorageAreaProperty, value); }
        }

        /// <summary>
        /// 工厂
        /// </summary>
        [Label("工厂")]
        public static readonly IRefIdProperty FactoryIdProperty = P<CostCenterApply>.RegisterRefId(e => e.FactoryId, ReferenceType.Normal);
        public double? FactoryId
        {
            get { return (double?)GetRefNullableId(FactoryIdProperty); }
            set { SetRefNullableId(FactoryIdProperty, value); }
        }
        /// <summary>
        /// The factory is typed as an Enterprise, and it is optional through the nullable
        /// FactoryId.
        /// </summary>
        public static readonly RefEntityProperty<Enterprise> FactoryProperty = P<CostCenterApply>.RegisterRef(e => e.Factory, FactoryIdProperty);
        /// <summary>
        /// 工厂
        /// </summary>
        public Enterprise Factory
        {
            get { return GetRefEntity(FactoryProperty); }
            set { SetRefEntity(FactoryProperty, value); }
        }
    }

    internal class CostCenterApplyConfig : EntityConfig<CostCenterApply>
    {
        protected override void ConfigMeta()
        {
            // MapTable gets no name here, so the table name comes from the framework's default
            // rather than an explicit string as in the dashboard entities. Phantoms are not
            // enabled for this entity.
            Meta.MapTable().MapAllProperties();
        }
    }
}
