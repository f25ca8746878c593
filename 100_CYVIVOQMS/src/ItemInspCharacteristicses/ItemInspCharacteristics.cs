/*
 * Declares, for each supplier and item pair, which extra inspections apply and the current
 * skip-inspection progress. The supplier state, three flags for periodic, factory and confirmation
 * inspection, and a period type with an interval describe the rule. SkipBatches and
 * InspectDateBegin carry the running progress for skipping by batch or by day. The entity only
 * stores these values; it contains no logic that advances or resets them.
 */
using System;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.ItemInspCharacteristicses
{
    /// <summary>
    /// 物料检验特性：供应商+物料的周期检、工厂检、确认检设置及跳检计数
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("物料检验特性")]
    public class ItemInspCharacteristics : DataEntity
    {
        /// <summary>
        /// Supplier and item ids are non-nullable doubles, so every record carries both.
        /// </summary>
        [Label("供应商")]
        public static readonly IRefIdProperty SupplierIdProperty = P<ItemInspCharacteristics>.RegisterRefId(e => e.SupplierId, ReferenceType.Normal);
        public double SupplierId
        {
            get { return (double)GetRefId(SupplierIdProperty); }
            set { SetRefId(SupplierIdProperty, value); }
        }
        /// <summary>
        /// The Supplier and Item entities are reached through these id properties.
        /// </summary>
        public static readonly RefEntityProperty<Supplier> SupplierProperty = P<ItemInspCharacteristics>.RegisterRef(e => e.Supplier, SupplierIdProperty);
        public Supplier Supplier
        {
            get { return GetRefEntity(SupplierProperty); }
            set { SetRefEntity(SupplierProperty, value); }
        }

        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<ItemInspCharacteristics>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        public double ItemId
        {
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        public static readonly RefEntityProperty<Item> ItemProperty = P<ItemInspCharacteristics>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// SupplierState is a value stored on this record, not a view read through the supplier
        /// reference.
        /// </summary>
        [Label("供方状态")]
        public static readonly Property<State> SupplierStateProperty = P<ItemInspCharacteristics>.Register(e => e.SupplierState);
        public State SupplierState
        {
            get { return GetProperty(SupplierStateProperty); }
            set { SetProperty(SupplierStateProperty, value); }
        }

        /// <summary>
        /// The three inspection flags are independent bools, so any combination may be set.
        /// </summary>
        [Label("物料周期检")]
        public static readonly Property<bool> RecurringInspectionProperty = P<ItemInspCharacteristics>.Register(e => e.RecurringInspection);
        public bool RecurringInspection
        {
            get { return GetProperty(RecurringInspectionProperty); }
            set { SetProperty(RecurringInspectionProperty, value); }
        }

        [Label("工厂检")]
        public static readonly Property<bool> FactoryInspectionProperty = P<ItemInspCharacteristics>.Register(e => e.FactoryInspection);
        public bool FactoryInspection
        {
            get { return GetProperty(FactoryInspectionProperty); }
            set { SetProperty(FactoryInspectionProperty, value); }
        }

        [Label("确认检")]
        public static readonly Property<bool> ConfirmInspectionProperty = P<ItemInspCharacteristics>.Register(e => e.ConfirmInspection);
        public bool ConfirmInspection
        {
            get { return GetProperty(ConfirmInspectionProperty); }
            set { SetProperty(ConfirmInspectionProperty, value); }
        }

        /// <summary>
        /// Period type and interval are both nullable and stored separately, so a record may carry
        /// one without the other.
        /// </summary>
        [Label("周期类型")]
        public static readonly Property<PeriodType?> PeriodTypeProperty = P<ItemInspCharacteristics>.Register(e => e.PeriodType);
        public PeriodType? PeriodType
        {
            get { return GetProperty(PeriodTypeProperty); }
            set { SetProperty(PeriodTypeProperty, value); }
        }

        [Label("间隔周期")]
        public static readonly Property<int?> IntervalPeriodProperty = P<ItemInspCharacteristics>.Register(e => e.IntervalPeriod);
        public int? IntervalPeriod
        {
            get { return GetProperty(IntervalPeriodProperty); }
            set { SetProperty(IntervalPeriodProperty, value); }
        }

        /// <summary>
        /// 按批跳检时已跳过的批数，空表示新周期
        /// </summary>
        [Label("跳检批数")]
        public static readonly Property<int?> SkipBatchesProperty = P<ItemInspCharacteristics>.Register(e => e.SkipBatches);
        /// <summary>
        /// A plain count, for example 2 after two batches have been skipped; null and 0 are
        /// different values here.
        /// </summary>
        public int? SkipBatches
        {
            get { return GetProperty(SkipBatchesProperty); }
            set { SetProperty(SkipBatchesProperty, value); }
        }

        /// <summary>
        /// 按天跳检时本周期的开始日期
        /// </summary>
        [Label("检验开始日期")]
        public static readonly Property<DateTime?> InspectDateBeginProperty = P<ItemInspCharacteristics>.Register(e => e.InspectDateBegin);
        /// <summary>
        /// Stored as a full DateTime. TimeHelper.GetWorkingDays uses only the Date part of a begin
        /// time, so a time part would not change a working-day count taken from it.
        /// </summary>
        public DateTime? InspectDateBegin
        {
            get { return GetProperty(InspectDateBeginProperty); }
            set { SetProperty(InspectDateBeginProperty, value); }
        }
    }
}
