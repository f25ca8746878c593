/*
 * Holds the filter values for a warehouse query and runs that query. Text filters, a creation-time
 * DateRange and a nullable business type are registered as managed properties and accessed through
 * GetProperty and SetProperty. Machine and item are references: each is a nullable double id
 * paired with an entity property registered against that id. Fetch resolves WarehouseController
 * from the application's service container, passes the whole criteria object to QueryData, and
 * returns the resulting list.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.PQC.GrassSilkBills;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Services;
using CYVIVO.Items;
using CYVIVO.Resources.WipResources;

namespace CYVIVO.PQC.GrassSilkBills
{

    /// <summary>
    /// 提仓返检检查询实体
    /// </summary>
    [QueryEntity]
    [Serializable, LabelAttribute("提仓返检检查询实体")]
    public class WarehouseCriteria : Criteria
    {
       
		#region 静态属性

        /// <summary>
        /// 合同号字段
        /// </summary>
        [Label("合同号")]
        public static readonly Property<string> ContractNoProperty = P<WarehouseCriteria>.Register(e => e.ContractNo);

        /// <summary>
        /// 通知单号字段
        /// </summary>
        [Label("通知单号")]
        public static readonly Property<string> ProductionNoteNoProperty = P<WarehouseCriteria>.Register(e => e.ProductionNoteNo);

        /// <summary>
        /// 工序字段
        /// </summary>
        [Label("工序")]
        public static readonly Property<string> ProcessCodeProperty = P<WarehouseCriteria>.Register(e => e.ProcessCode);

        /// <summary>
        /// 色母号字段
        /// </summary>
        [Label("色母号")]
        public static readonly Property<string> ColorMasterBatchProperty = P<WarehouseCriteria>.Register(e => e.ColorMasterBatch);

        /// <summary>
        /// 批次字段
        /// </summary>
        [Label("批次")]
        public static readonly Property<string> LotProperty = P<WarehouseCriteria>.Register(e => e.Lot);

        /// <summary>
        /// 机台号字段
        /// </summary>
        [Label("机台号")]
        public static readonly IRefIdProperty MachineIdProperty
            = P<WarehouseCriteria>.RegisterRefId<Double>(e => e.MachineId);

        /// <summary>
        /// Has the same label as MachineIdProperty and is registered against it, so the WipResource
        /// entity and MachineId describe one machine reference.
        /// </summary>
        [Label("机台号")]
        public static readonly RefEntityProperty<WipResource> MachineProperty
            = P<WarehouseCriteria>.RegisterRef<WipResource>(e => e.Machine, MachineIdProperty);

        /// <summary>
        /// 混批流水号字段
        /// </summary>
        [Label("混批流水号")]
        public static readonly Property<string> MixedBatchNoProperty = P<WarehouseCriteria>.Register(e => e.MixedBatchNo);

        /// <summary>
        /// 创建时间字段
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<WarehouseCriteria>.Register(e => e.CreateDate);

        /// <summary>
        /// 业务类型字段
        /// </summary>
        [Label("业务类型")]
        public static readonly Property<ItemLabelBusinessType?> BusinessTypeProperty = P<WarehouseCriteria>.Register(e => e.BusinessType);

        /// <summary>
        /// 物料字段
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty
            = P<WarehouseCriteria>.RegisterRefId<Double>(e => e.ItemId);
        /// <summary>
        /// Entity side of the item reference, keyed on ItemIdProperty. Unlike MachineProperty, it
        /// carries no Label attribute of its own.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty
            = P<WarehouseCriteria>.RegisterRef<Item>(e => e.Item, ItemIdProperty);

        #endregion

        #region 属性

        /// <summary>
        /// 合同号属性
        /// </summary>
        public string ContractNo
        {
            // Gets and sets go through the base class's property store keyed by
            // ContractNoProperty; there is no backing field. The other text filters below work the
            // same way.
            get { return GetProperty(ContractNoProperty); }
            set { SetProperty(ContractNoProperty, value); }
        }

        /// <summary>
        /// 通知单号属性
        /// </summary>
        public string ProductionNoteNo
        {
            get { return GetProperty(ProductionNoteNoProperty); }
            set { SetProperty(ProductionNoteNoProperty, value); }
        }

        /// <summary>
        /// 工序属性
        /// </summary>
        public string ProcessCode
        {
            get { return GetProperty(ProcessCodeProperty); }
            set { SetProperty(ProcessCodeProperty, value); }
        }

        /// <summary>
        /// 色母号属性
        /// </summary>
        public string ColorMasterBatch
        {
            get { return GetProperty(ColorMasterBatchProperty); }
            set { SetProperty(ColorMasterBatchProperty, value); }
        }

        /// <summary>
        /// 批次属性
        /// </summary>
        public string Lot
        {
            get { return GetProperty(LotProperty); }
            set { SetProperty(LotProperty, value); }
        }

        /// <summary>
        /// 机台号属性
        /// </summary>
        public double? MachineId
        {
            // Id side of the machine reference; it is null when no machine is set.
            get { return GetRefNullableId(MachineIdProperty); }
            set { SetRefNullableId(MachineIdProperty, value); }
        }
        public WipResource Machine
        {
            // Reads the same reference as MachineId, returned as the WipResource entity through
            // MachineProperty.
            get { return GetRefEntity(MachineProperty); }
            set { SetRefEntity(MachineProperty, value); }
        }

        /// <summary>
        /// 混批流水号属性
        /// </summary>
        public string MixedBatchNo
        {
            get { return GetProperty(MixedBatchNoProperty); }
            set { SetProperty(MixedBatchNoProperty, value); }
        }

        /// <summary>
        /// 创建时间属性
        /// </summary>
        public DateRange CreateDate
        {
            // A DateRange rather than a single date, so the creation-time filter can cover a span
            // of dates.
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }

        /// <summary>
        /// 业务类型属性
        /// </summary>
        public ItemLabelBusinessType? BusinessType
        {
            // A nullable enum, so the criteria can hold no business type at all.
            get { return GetProperty(BusinessTypeProperty); }
            set { SetProperty(BusinessTypeProperty, value); }
        }

        /// <summary>
        /// 物料属性
        /// </summary>
        public double? ItemId
        {
            // Id side of the item reference. Item below reads the same reference through
            // ItemProperty.
            get { return GetRefNullableId(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, value); }
        }
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

		#endregion

		#region 构造函数

        /// <summary>
        /// 构造一个新对象
        /// </summary>
        public WarehouseCriteria()
        {
        }

        #endregion

        #region 查询列表

        /// <summary>
        /// 查询列表
        /// </summary>
        protected override EntityList Fetch()
        {
            // Resolves WarehouseController on each call and hands over this object itself, so
            // QueryData receives every filter held here, including Label. Its EntityList is
            // returned directly.
            return AppRuntime.Service.Resolve<WarehouseController>().QueryData(this);
        }


        #endregion

        /// <summary>
        /// 标签号字段
        /// </summary>
        [Label("标签号")]
        public static readonly Property<string> LabelProperty = P<WarehouseCriteria>.Register(e => e.Label);
        /// <summary>
        /// 标签号属性
        /// </summary>
        public string Label
        {
            // Declared after Fetch but registered like the other text filters, so it travels with
            // this object into QueryData as well.
            get { return GetProperty(LabelProperty); }
            set { SetProperty(LabelProperty, value); }
        }

    }
}
