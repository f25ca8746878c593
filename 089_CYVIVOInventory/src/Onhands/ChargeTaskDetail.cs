/*
 * Describes one line of a charge task, tied to its ChargeTask header through a parent reference. A
 * line holds an item, a quantity, a storage location, a lot code with its lot stock record, and
 * sales order and customer text. Editable values are registered managed properties, with an
 * id/entity pair for each reference. Item code, name, specification, item manager name, storage
 * location code and name, and ERP warehouse name are getter-only view properties read by following
 * those references. ChargeTaskDetailEntityConfig maps the properties to the MES_CHARGE_TASK_DTL
 * table and switches on the phantom and inventory-organisation options on the entity's Meta.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Items;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses;
using System;

namespace CYVIVO.Inventory.Onhands
{
    /// <summary>
    ///   充电任务明细
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("明细")]
    public class ChargeTaskDetail : DataEntity
    {
        #region 属性
        /// <summary>
        /// ReferenceType.Parent, unlike the Entity references below, marks ChargeTask as the owning
        /// header of this child row. The ChargeTask entity property is registered on this id, so
        /// both name the same header.
        /// </summary>
        [Label("充电任务单主表")]
        public static readonly IRefIdProperty ChargeTaskIdProperty = P<ChargeTaskDetail>.RegisterRefId(e => e.ChargeTaskId, ReferenceType.Parent);
        /// <summary>
        ///   标识主表<see cref="ChargeTask"/>
        /// </summary>
        public double ChargeTaskId
        {
            get => GetRefId(ChargeTaskIdProperty);
            set => SetRefId(ChargeTaskIdProperty, value);
        }
        public static readonly RefEntityProperty<ChargeTask> ChargeTaskProperty = P<ChargeTaskDetail>.RegisterRef(e => e.ChargeTask, ChargeTaskIdProperty);
        /// <summary>
        ///   充电任务单主表
        /// </summary>
        public ChargeTask ChargeTask
        {
            get => GetRefEntity(ChargeTaskProperty);
            set => SetRefEntity(ChargeTaskProperty, value);
        }

        /// <summary>
        ///   行号
        /// </summary>
        [Label("行号")]
        public static readonly Property<decimal> NumberProperty = P<ChargeTaskDetail>.Register(e => e.Number);
        /// <summary>
        /// Line number within the task, held as a decimal rather than an integer type.
        /// </summary>
        public decimal Number
        {
            get => GetProperty(NumberProperty);
            set => SetProperty(NumberProperty, value);
        }

        /// <summary>
        ///   标识<see cref="Item"/>
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<ChargeTaskDetail>.RegisterRefId(e => e.ItemId, ReferenceType.Entity);
        public double ItemId
        {
            get => GetRefId(ItemIdProperty);
            set => SetRefId(ItemIdProperty, value);
        }
        public static readonly RefEntityProperty<Item> ItemProperty = P<ChargeTaskDetail>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get => GetRefEntity(ItemProperty);
            set => SetRefEntity(ItemProperty, value);
        }

        /// <summary>
        ///   行状态
        /// </summary>
        [Label("行状态")]
        public static readonly Property<ChargeTaskStatus> StatusProperty = P<ChargeTaskDetail>.Register(e => e.Status);
        /// <summary>
        /// Non-nullable here, while the criteria's status is nullable, so every detail row holds
        /// some ChargeTaskStatus value of its own.
        /// </summary>
        public ChargeTaskStatus Status
        {
            get => GetProperty(StatusProperty);
            set => SetProperty(StatusProperty, value);
        }

        /// <summary>
        ///   数量
        /// </summary>
        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<ChargeTaskDetail>.Register(e => e.Qty);
        public decimal Qty
        {
            get => GetProperty(QtyProperty);
            set => SetProperty(QtyProperty, value);
        }

        /// <summary>
        ///   标识<see cref="StorageLocation"/>
        /// </summary>
        [Label("库位")]
        public static readonly IRefIdProperty StorageLocationIdProperty = P<ChargeTaskDetail>.RegisterRefId(e => e.StorageLocationId, ReferenceType.Entity);
        /// <summary>
        /// The storage location and lot stock ids are plain doubles read with GetRefId, so unlike
        /// the criteria's employee ids these references have no null state.
        /// </summary>
        public double StorageLocationId
        {
            get => GetRefId(StorageLocationIdProperty);
            set => SetRefId(StorageLocationIdProperty, value);
        }
        public static readonly RefEntityProperty<StorageLocation> StorageLocationProperty = P<ChargeTaskDetail>.RegisterRef(e => e.StorageLocation, StorageLocationIdProperty);
        public StorageLocation StorageLocation
        {
            get => GetRefEntity(StorageLocationProperty);
            set => SetRefEntity(StorageLocationProperty, value);
        }

        /// <summary>
        ///   <para>生产批次</para>
        /// </summary>
        [Label("生产批次")]
        public static readonly Property<string> ProductBatchProperty = P<ChargeTaskDetail>.Register(e => e.ProductBatch);
        public string ProductBatch
        {
            get => GetProperty(ProductBatchProperty);
            set => SetProperty(ProductBatchProperty, value);
        }

        /// <summary>
        ///   <para>物料批次</para>
        /// </summary>
        [Label("物料批次")]
        public static readonly Property<string> LotCodeProperty = P<ChargeTaskDetail>.Register(e => e.LotCode);
        /// <summary>
        /// LotCode is a stored string of its own beside the LotOnhand reference below, so the lot
        /// text sits on the row rather than being read through that reference.
        /// </summary>
        public string LotCode
        {
            get => GetProperty(LotCodeProperty);
            set => SetProperty(LotCodeProperty, value);
        }

        /// <summary>
        ///   标识<see cref="LotOnhand"/>
        /// </summary>
        [Label("批次库存")]
        public static readonly IRefIdProperty LotOnhandIdProperty = P<ChargeTaskDetail>.RegisterRefId(e => e.LotOnhandId, ReferenceType.Entity);
        public double LotOnhandId
        {
            get => GetRefId(LotOnhandIdProperty);
            set => SetRefId(LotOnhandIdProperty, value);
        }
        public static readonly RefEntityProperty<LotOnhand> LotOnhandProperty = P<ChargeTaskDetail>.RegisterRef(e => e.LotOnhand, LotOnhandIdProperty);
        public LotOnhand LotOnhand
        {
            get => GetRefEntity(LotOnhandProperty);
            set => SetRefEntity(LotOnhandProperty, value);
        }

        /// <summary>
        ///   <para>销售订单号</para>
        /// </summary>
        [Label("销售订单号")]
        public static readonly Property<string> SaleoutNoProperty = P<ChargeTaskDetail>.Register(e => e.SaleoutNo);
        /// <summary>
        /// The sales order number and the customer are plain text properties, not references, so no
        /// entity stands behind them.
        /// </summary>
        public string SaleoutNo
        {
            get => GetProperty(SaleoutNoProperty);
            set => SetProperty(SaleoutNoProperty, value);
        }

        /// <summary>
        ///   <para>客户</para>
        /// </summary>
        [Label("客户")]
        public static readonly Property<string> CustomerProperty = P<ChargeTaskDetail>.Register(e => e.Customer);
        public string Customer
        {
            get => GetProperty(CustomerProperty);
            set => SetProperty(CustomerProperty, value);
        }

        /// <summary>
        ///   <para>物料编码
        ///   <see cref="Item"/></para>
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<ChargeTaskDetail>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        /// <summary>
        /// RegisterView with p =&gt; p.Item.Code makes this a value read through the Item
        /// reference. It has only a getter, so the row offers no way to set it directly; it follows
        /// whichever item ItemId points at.
        /// </summary>
        public string ItemCode => GetProperty(ItemCodeProperty);

        /// <summary>
        ///   物料名称
        ///   <para><see cref="Item"/></para>
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<ChargeTaskDetail>.RegisterView(e => e.ItemName, p => p.Item.Name);
        public string ItemName => GetProperty(ItemNameProperty);

        /// <summary>
        ///   <para>规格型号
        ///   <see cref="Item"/></para>
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<ChargeTaskDetail>.RegisterView(e => e.SpecificationModel, p => p.Item.SpecificationModel);
        public string SpecificationModel => GetProperty(SpecificationModelProperty);

        /// <summary>
        ///   <para>物料负责人
        ///   <see cref="Item.ItemManager"/></para>
        /// </summary>
        [Label("物料负责人")]
        public static readonly Property<string> ItemManagerNameProperty = P<ChargeTaskDetail>.RegisterView(e => e.ItemManagerName, p => p.Item.ItemManager.Name);
        /// <summary>
        /// Follows two references, Item and then its ItemManager, and reads Name. For example, if
        /// ItemId points at item 5 and item 5's ItemManager is employee 12, this returns employee
        /// 12's Name.
        /// </summary>
        public string ItemManagerName => GetProperty(ItemManagerNameProperty);

        /// <summary>
        ///   <para>库位编码
        ///   <see cref="StorageLocation"/></para>
        /// </summary>
        [Label("库位编码")]
        public static readonly Property<string> StorageLocationCodeProperty = P<ChargeTaskDetail>.RegisterView(e => e.StorageLocationCode, p => p.StorageLocation.Code);
        public string StorageLocationCode => GetProperty(StorageLocationCodeProperty);

        /// <summary>
        ///   <para>库位名称
        ///   <see cref="StorageLocation"/></para>
        /// </summary>
        [Label("库位名称")]
        public static readonly Property<string> StorageLocationNameProperty = P<ChargeTaskDetail>.RegisterView(e => e.StorageLocationName, p => p.StorageLocation.Name);
        public string StorageLocationName => GetProperty(StorageLocationNameProperty);

        /// <summary>
        ///   <para>ERP子库
        ///   <see cref="StorageLocation"/></para>
        /// </summary>
        [Label("ERP子库")]
        public static readonly Property<string> ErpWarehouseNameProperty = P<ChargeTaskDetail>.RegisterView(e => e.ErpWarehouseName, p => p.StorageLocation.ErpWarehouse.Name);
        /// <summary>
        /// Also two hops: StorageLocation, then its ErpWarehouse, then that warehouse's Name.
        /// </summary>
        public string ErpWarehouseName => GetProperty(ErpWarehouseNameProperty);
        #endregion 属性

        #region 构造函数
        public ChargeTaskDetail() { }
        #endregion 构造函数
    }

    /// <summary>
    /// Entity configuration for ChargeTaskDetail, declared internal. Its ConfigMeta sets up the
    /// table mapping and options on Meta.
    /// </summary>
    internal class ChargeTaskDetailEntityConfig : EntityConfig<ChargeTaskDetail>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties chains on the table mapping, so the registered properties are
            // mapped for MES_CHARGE_TASK_DTL without naming them one by one.
            Meta.MapTable("MES_CHARGE_TASK_DTL").MapAllProperties();
            Meta.EnablePhantoms();
            Meta.EnableInvOrg();
        }
    }
}
