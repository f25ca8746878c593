/*
 * Defines the query criteria for silk mixed batch records. Each filter is a property registered
 * through the framework's P<T> registry and read or written through the base class accessors
 * rather than a backing field. Item, Machine and Inspector each appear twice: once as a reference
 * id and once as the referenced entity registered against that id. ProductDate is a date range.
 * Fetch passes the whole criteria object to SilkMixedBatchRecordController.GetList and returns its
 * result.
 */
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Core.Warehouses;
using CYVIVO.Domain;
using CYVIVO.Inventory;
using CYVIVO.Items;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.WipResources;
using System;
using System.Linq.Expressions;

namespace CYVIVO.MES.SilkMixedBatchRecords
{
    /// <summary>
    /// 草丝混批记录 查询实体
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("草丝混批记录 查询实体")]
    public class SilkMixedBatchRecordCriteria : Criteria
    {
        #region 字段
        #region ItemId 物料
        /// <summary>
        /// 物料引用Id
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<SilkMixedBatchRecordCriteria>.RegisterRefId<double>(e => e.ItemId, ReferenceType.Normal);

        /// <summary>
        /// 获取或设置 物料 的引用Id
        /// </summary>
        public double? ItemId
        {
            // Reads the id through GetRefId and casts it to double? to match the property's type.
            get { return (double?)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        #endregion

        /// <summary>
        /// 物料引用属性
        /// </summary>
        [Label("物料")]
        public static readonly RefEntityProperty<Item> ItemProperty = P<SilkMixedBatchRecordCriteria>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 获取或设置 物料
        /// </summary>
        public Item Item
        {
            // Resolves the Item through ItemProperty, which is registered against ItemIdProperty.
            // Static fields initialize in declaration order, so the id property has to stay
            // declared above the reference property that uses it.
            get { return GetRefEntity(ItemProperty); }
            // Setting goes through SetRefEntity on the same registration, not through a separate
            // field, so the entity and ItemId belong to one reference registration.
            set { SetRefEntity(ItemProperty, value); }
        }

        #region ItemSpecificationModel 型号
        /// <summary>
        /// 型号
        /// </summary>
        [Label("型号")]
        public static readonly Property<String> ItemSpecificationModelProperty = P<SilkMixedBatchRecordCriteria>.Register(e => e.ItemSpecificationModel);
        /// <summary>
        /// 获取或设置 型号
        /// </summary>
        public String ItemSpecificationModel
        {
            // The value lives in the framework's property store under
            // ItemSpecificationModelProperty; the same Get/SetProperty pattern backs every plain
            // filter in this class.
            get { return GetProperty(ItemSpecificationModelProperty); }
            set { SetProperty(ItemSpecificationModelProperty, value); }
        }
        #endregion

        #region ProductionBatchNo 生产批次号
        /// <summary>
        /// 生产批次号
        /// </summary>
        [Label("生产批次号")]
        [Required]
        public static readonly Property<String> ProductionBatchNoProperty = P<SilkMixedBatchRecordCriteria>.Register(e => e.ProductionBatchNo);
        /// <summary>
        /// 获取或设置 生产批次号
        /// </summary>
        public String ProductionBatchNo
        {
            // ProductionBatchNoProperty carries the Required attribute, the only filter here
            // marked that way.
            get { return GetProperty(ProductionBatchNoProperty); }
            set { SetProperty(ProductionBatchNoProperty, value); }
        }
        #endregion

        #region LotCode 库存批次
        /// <summary>
        /// 库存批次
        /// </summary>
        [Label("库存批次")]
        public static readonly Property<String> LotCodeProperty = P<SilkMixedBatchRecordCriteria>.Register(e => e.LotCode);
        /// <summary>
        /// 获取或设置 库存批次
        /// </summary>
        public String LotCode
        {
            // Inventory lot code filter, stored under LotCodeProperty.
            get { return GetProperty(LotCodeProperty); }
            set { SetProperty(LotCodeProperty, value); }
        }
        #endregion

        #region ColorMasterBatch 色母号
        /// <summary>
        /// 色母号
        /// </summary>
        [Label("色母号")]
        public static readonly Property<String> ColorMasterBatchProperty = P<SilkMixedBatchRecordCriteria>.Register(e => e.ColorMasterBatch);
        /// <summary>
        /// 获取或设置 色母号
        /// </summary>
        public String ColorMasterBatch
        {
            // Color master batch filter, stored under ColorMasterBatchProperty.
            get { return GetProperty(ColorMasterBatchProperty); }
            set { SetProperty(ColorMasterBatchProperty, value); }
        }
        #endregion

        #region MachineId 机台号
        /// <summary>
        /// 机台号引用Id
        /// </summary>
        [Label("机台号")]
        public static readonly IRefIdProperty MachineIdProperty = P<SilkMixedBatchRecordCriteria>.RegisterRefId<double>(e => e.MachineId, ReferenceType.Normal);

        /// <summary>
        /// 获取或设置 机台号 的引用Id
        /// </summary>
        public double? MachineId
        {
            // Unlike ItemId, the machine id goes through the nullable accessors GetRefNullableId
            // and SetRefNullableId.
            get { return (double?)GetRefNullableId(MachineIdProperty); }
            set { SetRefNullableId(MachineIdProperty, value); }
        }
        #endregion

        /// <summary>
        /// 机台号引用属性
        /// </summary>
        [Label("机台号")]
        public static readonly RefEntityProperty<WipResource> MachineProperty = P<SilkMixedBatchRecordCriteria>.RegisterRef(e => e.Machine, MachineIdProperty);
        /// <summary>
        /// 获取或设置 机台号
        /// </summary>
        public WipResource Machine
        {
            // A WipResource reference registered against MachineIdProperty, declared after it for
            // the same initialization-order reason as Item.
            get { return GetRefEntity(MachineProperty); }
            set { SetRefEntity(MachineProperty, value); }
        }

        #region InspectorId 质检人
        /// <summary>
        /// 质检人引用Id
        /// </summary>
        [Label("质检人")]
        public static readonly IRefIdProperty InspectorIdProperty = P<SilkMixedBatchRecordCriteria>.RegisterRefId<double>(e => e.InspectorId, ReferenceType.Normal);

        /// <summary>
        /// 获取或设置 质检人 的引用Id
        /// </summary>
        public double? InspectorId
        {
            // Uses the nullable ref-id accessors, like MachineId.
            get { return (double?)GetRefNullableId(InspectorIdProperty); }
            set { SetRefNullableId(InspectorIdProperty, value); }
        }
        #endregion

        /// <summary>
        /// 质检人引用属性
        /// </summary>
        public static readonly RefEntityProperty<Employee> InspectorProperty = P<SilkMixedBatchRecordCriteria>.RegisterRef(e => e.Inspector, InspectorIdProperty);
        /// <summary>
        /// 获取或设置 质检人
        /// </summary>
        public Employee Inspector
        {
            // An Employee reference registered against InspectorIdProperty; unlike the other
            // reference properties, its registration carries no Label attribute.
            get { return GetRefEntity(InspectorProperty); }
            set { SetRefEntity(InspectorProperty, value); }
        }

        #region ProductDate 生产日期
        /// <summary>
        /// 生产日期
        /// </summary>
        [Label("生产日期")]
        public static readonly Property<DateRange> ProductDateProperty = P<SilkMixedBatchRecordCriteria>.Register(e => e.ProductDate);
        /// <summary>
        /// 获取或设置 生产日期
        /// </summary>
        public DateRange ProductDate
        {
            // Holds a DateRange, so this filter covers a span of production dates rather than a
            // single day.
            get { return GetProperty(ProductDateProperty); }
            set { SetProperty(ProductDateProperty, value); }
        }
        #endregion
        #endregion

        #region 构造函数
        /// <summary>
        /// Sets nothing, so every filter keeps whatever default its registration provides.
        /// </summary>
        public SilkMixedBatchRecordCriteria()
        {

        }
        #endregion

        #region 方法

        /// <summary>
        /// Overrides the base Criteria query step.
        /// </summary>
        protected override EntityList Fetch()
        {
            // Resolves the controller on each call and hands it this object, so GetList receives
            // every filter set above.
            return AppRuntime.Service.Resolve<SilkMixedBatchRecordController>().GetList(this);
        }

        #endregion
    }
}
