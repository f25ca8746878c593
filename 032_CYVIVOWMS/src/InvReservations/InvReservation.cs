/*
 * Defines the inventory reservation root entity: each field is a static managed property
 * registered through P<InvReservation>, and each CLR property only forwards to the base class's
 * GetProperty/SetProperty or reference-id helpers, so no value is held in an ordinary field. Item,
 * Process, StorageLocation and Warehouse are each a pair made of an id property and a reference
 * property built on that id. Item code, name, unit name and item group code are read-only view
 * properties read through the Item reference. InvReservationConfig maps the entity to the
 * WMS_Inv_Res table and then calls EnablePhantoms.
 */
using System;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.Tech.Processs;
using CYVIVO.ObjectModel;
using System.Linq.Expressions;
using CYVIVO.MetaModel;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Warehouses;
using CYVIVO.WMS.InvReservations.Configs;
using CommonConfigs = CYVIVO.Common.Configs.CommonConfigs;

namespace CYVIVO.WMS.InvReservations
{
    /// <summary>
    /// 库存预定表
    /// </summary>
    [Serializable]
    [RootEntity]
    [EntityWithConfig(typeof(CommonConfigs.NoConfig), "库存预定单号配置项", "库存预定单号配置规则")]
    [EntityWithConfig(typeof(StorerCodeConfig), "库存预定货主编码配置项", "库存预定货主编码配置规则")]
    [ConditionQueryType(typeof(InvReservationCriteria))]
    [Label("库存预定")]
    public class InvReservation : DataEntity
    {
        #region 属性

        #region 单号
        /// <summary>
        /// 单号
        /// </summary>
        [Label("单号")]

        public static readonly Property<String> NoProperty = P<InvReservation>.Register(e => e.No);
        /// <summary>
        /// 单号
        /// </summary>
        public String No
        {
            // Reads through the registered NoProperty rather than a backing field, so the value
            // lives in the entity's managed property storage.
            get { return GetProperty(NoProperty); }
            // Writes go through SetProperty so the framework sees the change; no format or
            // uniqueness rule for the number is applied here.
            set { SetProperty(NoProperty, value); }
        }

        #endregion

        #region 货主编码
        /// <summary>
        /// 货主编码
        /// </summary>
        [Label("货主编码")]

        public static readonly Property<String> StorerCodeProperty = P<InvReservation>.Register(e => e.StorerCode);
        /// <summary>
        /// 货主编码
        /// </summary>
        public String StorerCode
        {
            // Uses the same GetProperty pattern as No; the class attribute ties the entity to
            // StorerCodeConfig.
            get { return GetProperty(StorerCodeProperty); }
            set { SetProperty(StorerCodeProperty, value); }
        }

        #endregion
        #region 状态
        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]

        public static readonly Property<StateEnum> StateProperty = P<InvReservation>.Register(e => e.State);
        /// <summary>
        /// 状态
        /// </summary>
        public StateEnum State
        {
            // State is held as a StateEnum value in managed storage, and this class adds no rule
            // about which state changes are allowed.
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        #endregion
        #region 物料Id
        /// <summary>
        /// 物料Id
        /// </summary>
        [Label("物料")]

        public static readonly IRefIdProperty ItemIdProperty = P<InvReservation>.RegisterRefId(e => e.ItemId, ReferenceType.Local);
        /// <summary>
        /// 物料Id
        /// </summary>
        public double ItemId
        {
            // ItemId is non-nullable, unlike the other reference ids in this class, so the getter
            // casts the id straight to double instead of double?.
            get { return (double)GetRefId(ItemIdProperty); }
            // SetRefId stores only the id; the Item reference below is registered on this same
            // ItemIdProperty.
            set { SetRefId(ItemIdProperty, value); }
        }

        #endregion

        /// <summary>
        /// Registered with ItemIdProperty, so the Item reference and ItemId share one id property;
        /// the item view properties further down read through this reference.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<InvReservation>.RegisterRef(e => e.Item, ItemIdProperty);
        public CYVIVO.Items.Item Item
        {
            // Returns the referenced Item through the framework's reference helper instead of a
            // cached field.
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        #region 物料编码
        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        [MaxLength(80)]

        public static readonly Property<String> ItemCodeProperty = P<InvReservation>.RegisterView(e => e.ItemCode,
            p => p.Item.Code);
        /// <summary>
        /// 物料编码
        /// </summary>
        public String ItemCode
        {
            // Read-only view of Item.Code with a maximum length of 80; there is no setter, so the
            // code can only change by changing the referenced item.
            get { return GetProperty(ItemCodeProperty); }
        }

        #endregion

        #region 物料名称
        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        [MaxLength(480)]

        public static readonly Property<String> ItemNameProperty = P<InvReservation>.RegisterView(e => e.ItemName,
            p => p.Item.Name);
        /// <summary>
        /// 物料名称
        /// </summary>
        public String ItemName
        {
            // Read-only view of Item.Name, limited to 480 characters, and it follows whichever
            // item ItemId points at.
            get { return GetProperty(ItemNameProperty); }
        }

        #endregion

        #region 单位
        /// <summary>
        /// 单位
        /// </summary>
        [Label("单位")]

        public static readonly Property<String> UnitNameProperty = P<InvReservation>.RegisterView(e => e.UnitName,
            e => e.Item.Unit.Name);
        /// <summary>
        /// 单位
        /// </summary>
        public String UnitName
        {
            // Goes two references deep, Item then Unit then Name, so the unit name depends on both
            // the item and that item's unit.
            get { return GetProperty(UnitNameProperty); }
        }

        #endregion

        #region 物料组
        /// <summary>
        /// 物料组
        /// </summary>
        [Label("物料组")]

        public static readonly Property<String> ItemGroupCodeProperty = P<InvReservation>.RegisterView(e => e.ItemGroupCode,
            p => p.Item.ItemGroup.Code);
        /// <summary>
        /// 物料组
        /// </summary>
        public String ItemGroupCode
        {
            // Also two references deep: reads the Code of the ItemGroup linked to the Item.
            get { return GetProperty(ItemGroupCodeProperty); }
        }



        #endregion

        #region 可用量
        /// <summary>
        /// 可用量
        /// </summary>
        [Label("库存量")]

        public static readonly Property<Decimal> AvailableQtyProperty = P<InvReservation>.Register(e => e.AvailableQty);
        /// <summary>
        /// 可用量
        /// </summary>
        public Decimal AvailableQty
        {
            // Plain stored decimal; nothing in this class derives it from stock records or
            // compares it with PreQty.
            get { return GetProperty(AvailableQtyProperty); }
            set { SetProperty(AvailableQtyProperty, value); }
        }

        #endregion

        #region 预定数量
        /// <summary>
        /// 预定数量
        /// </summary>
        [Label("预定数量")]

        public static readonly Property<Decimal> PreQtyProperty = P<InvReservation>.Register(e => e.PreQty);
        /// <summary>
        /// 预定数量
        /// </summary>
        public Decimal PreQty
        {
            // Reserved quantity, stored as set; no lower or upper bound is enforced here.
            get { return GetProperty(PreQtyProperty); }
            set { SetProperty(PreQtyProperty, value); }
        }

        #endregion

        #region 已发数量
        /// <summary>
        /// 已发数量
        /// </summary>
        [Label("已发数量")]

        public static readonly Property<Decimal> HasSentQtyProperty = P<InvReservation>.Register(e => e.HasSentQty);
        /// <summary>
        /// 已发数量
        /// </summary>
        public Decimal HasSentQty
        {
            // Quantity already sent, stored as set and not raised automatically by this class.
            get { return GetProperty(HasSentQtyProperty); }
            set { SetProperty(HasSentQtyProperty, value); }
        }

        #endregion

        #region 未发数量
        /// <summary>
        /// 未发数量
        /// </summary>
        [Label("未发数量")]

        public static readonly Property<Decimal> NotSentQtyProperty = P<InvReservation>.Register(e => e.NotSentQty);
        /// <summary>
        /// 未发数量
        /// </summary>
        public Decimal NotSentQty
        {
            // Stored on its own: nothing here keeps NotSentQty equal to PreQty minus HasSentQty,
            // so for example PreQty 10 and HasSentQty 4 give NotSentQty 6 only if a caller writes
            // 6.
            get { return GetProperty(NotSentQtyProperty); }
            set { SetProperty(NotSentQtyProperty, value); }
        }

        #endregion


        #region 批次
        /// <summary>
        /// 批次
        /// </summary>
        [Label("批次")]

        public static readonly Property<String> LotCodeProperty = P<InvReservation>.Register(e => e.LotCode);
        /// <summary>
        /// 批次
        /// </summary>
        public String LotCode
        {
            // Lot code is free text with no length limit declared, unlike ItemCode and ItemName.
            get { return GetProperty(LotCodeProperty); }
            set { SetProperty(LotCodeProperty, value); }
        }

        #endregion

        #region 原销售订单号
        /// <summary>
        /// 原销售订单号
        /// </summary>
        [Label("原销售订单号")]

        public static readonly Property<String> ProjectNoProperty = P<InvReservation>.Register(e => e.ProjectNo);
        /// <summary>
        /// 原销售订单号
        /// </summary>
        public String ProjectNo
        {
            // ProjectNo holds the original sales order number and PreProjectNo holds the reserving
            // sales order number; they are separate string properties.
            get { return GetProperty(ProjectNoProperty); }
            set { SetProperty(ProjectNoProperty, value); }
        }

        #endregion

        #region 预定销售订单号
        /// <summary>
        /// 预定销售订单号
        /// </summary>
        [Label("预定销售订单号")]

        public static readonly Property<String> PreProjectNoProperty = P<InvReservation>.Register(e => e.PreProjectNo);
        /// <summary>
        /// 预定销售订单号
        /// </summary>
        public String PreProjectNo
        {
            // Reserving sales order number, stored independently of ProjectNo with no link
            // enforced between the two.
            get { return GetProperty(PreProjectNoProperty); }
            set { SetProperty(PreProjectNoProperty, value); }
        }

        #endregion

        #region 来源单号
        /// <summary>
        /// 来源单号
        /// </summary>
        [Label("来源单号")]

        public static readonly Property<String> SourceNoProperty = P<InvReservation>.Register(e => e.SourceNo);
        /// <summary>
        /// 来源单号
        /// </summary>
        public String SourceNo
        {
            // Source document number as free text; it is a string, not a reference property.
            get { return GetProperty(SourceNoProperty); }
            set { SetProperty(SourceNoProperty, value); }
        }

        #endregion
        #region 预定工序Id
        /// <summary>
        /// 预定工序Id
        /// </summary>
        [Label("预定工序")]

        public static readonly IRefIdProperty ProcessIdProperty = P<InvReservation>.RegisterRefId(e => e.ProcessId, ReferenceType.Local);
        /// <summary>
        /// 预定工序Id
        /// </summary>
        public double? ProcessId
        {
            // Nullable id, read with GetRefNullableId, so a reservation may have no process and
            // the getter then returns null.
            get { return (double?)GetRefNullableId(ProcessIdProperty); }
            // Accepts null through SetRefNullableId, unlike the non-nullable ItemId setter.
            set { SetRefNullableId(ProcessIdProperty, value); }
        }

        #endregion

        /// <summary>
        /// Gives the reference property the same label as the id property above it.
        /// </summary>
        [Label("预定工序")]
        public static readonly RefEntityProperty<Process> ProcessProperty = P<InvReservation>.RegisterRef(e => e.Process, ProcessIdProperty);
        public Process Process
        {
            // Resolves the Process from ProcessIdProperty; with a null id the property is
            // registered on an optional reference.
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }

        #region 生产通知单号
        /// <summary>
        /// 生产通知单号
        /// </summary>
        [Label("生产通知单号")]

        public static readonly Property<String> ProductionNoteNoProperty = P<InvReservation>.Register(e => e.ProductionNoteNo);
        /// <summary>
        /// 生产通知单号
        /// </summary>
        public String ProductionNoteNo
        {
            // Production notice number kept as plain text beside the Process reference, not
            // derived from it.
            get { return GetProperty(ProductionNoteNoProperty); }
            set { SetProperty(ProductionNoteNoProperty, value); }
        }

        #endregion
        #region 库位Id
        /// <summary>
        /// 库位Id
        /// </summary>
        [Label("库位")]

        public static readonly IRefIdProperty StorageLocationIdProperty = P<InvReservation>.RegisterRefId(e => e.StorageLocationId, ReferenceType.Local);
        /// <summary>
        /// 库位Id
        /// </summary>
        public double? StorageLocationId
        {
            // Storage location is optional, read as double? in the same way as ProcessId.
            get { return (double?)GetRefNullableId(StorageLocationIdProperty); }
            set { SetRefNullableId(StorageLocationIdProperty, value); }
        }

        #endregion

        /// <summary>
        /// Registered on StorageLocationIdProperty, so the location reference and its id share one
        /// id property.
        /// </summary>
        public static readonly RefEntityProperty<StorageLocation> StorageLocationProperty = P<InvReservation>.RegisterRef(e => e.StorageLocation, StorageLocationIdProperty);
        public StorageLocation StorageLocation
        {
            get { return GetRefEntity(StorageLocationProperty); }
            set { SetRefEntity(StorageLocationProperty, value); }
        }
        #region 仓库Id
        /// <summary>
        /// 仓库Id
        /// </summary>
        [Label("仓库")]

        public static readonly IRefIdProperty WarehouseIdProperty = P<InvReservation>.RegisterRefId(e => e.WarehouseId, ReferenceType.Local);
        /// <summary>
        /// 仓库Id
        /// </summary>
        public double? WarehouseId
        {
            // Warehouse id is also nullable, so a reservation can name a warehouse, a location,
            // both or neither.
            get { return (double?)GetRefNullableId(WarehouseIdProperty); }
            set { SetRefNullableId(WarehouseIdProperty, value); }
        }

        #endregion

        /// <summary>
        /// Warehouse reference built on WarehouseIdProperty; this class does not check that the
        /// storage location belongs to this warehouse.
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<InvReservation>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        public Warehouse Warehouse
        {
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        #endregion
    }


    #region create ObjectMeta class 
    /// <summary>
    /// 库存预定配置元数据类
    /// </summary> 
    internal class InvReservationConfig : EntityConfig<InvReservation>
    {
        #region protected method
        /// <summary>
        /// Do config
        /// </summary>
        protected override void ConfigMeta()
        {
            // Maps the entity to table WMS_Inv_Res, and MapAllProperties maps the registered
            // properties in one call instead of mapping them one by one.
            Meta
                .MapTable("WMS_Inv_Res")
                .MapAllProperties();
            // EnablePhantoms is called after the table mapping as a separate step on the same
            // Meta; AddValidations below adds no rules.
            Meta.EnablePhantoms();

        }

        /// <summary>
        /// 添加实体验证
        /// </summary> 
        protected override void AddValidations(IValidationDeclarer rules)
        {
        }
        #endregion
    }

    #endregion

}
