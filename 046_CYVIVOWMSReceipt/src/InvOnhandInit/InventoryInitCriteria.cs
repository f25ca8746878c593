/*
 * Holds the filter values for looking up inventory initialization records and runs that lookup.
 * Each filter is a static registered property. The instance accessors read and write it through
 * GetProperty and SetProperty, so the framework stores the value rather than a field on the class.
 * The material manager filter is a pair: a nullable numeric id, and the Employee reference
 * registered against that id property. Fetch hands the whole criteria object to
 * InventoryInitController, resolved from AppRuntime.Service, and returns the entity list it
 * builds.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel.DataAnnotations;

namespace CYVIVO.WMS.Receipt.InvOnhandInit
{
    /// <summary>
    /// 库存数据初始化查询条件。
    /// </summary>
    [Serializable]
    [QueryEntity]
    public class InventoryInitCriteria : Criteria
    {
        /// <summary>
        /// 物料
        /// </summary>
        [Label("物料")]
        public static readonly Property<string> ItemProperty = P<InventoryInitCriteria>.Register(e => e.Item);

        /// <summary>
        /// Free-text material filter, stored under ItemProperty with no extra metadata.
        /// </summary>
        public string Item
        {
            get { return GetProperty(ItemProperty); }
            set { SetProperty(ItemProperty, value); }
        }

        /// <summary>
        /// ASN单号
        /// </summary>
        [Label("入库单号")]
        public static readonly Property<string> AsnNoProperty = P<InventoryInitCriteria>.Register(e => e.AsnNo);

        public string AsnNo
        {
            get { return GetProperty(AsnNoProperty); }
            set { SetProperty(AsnNoProperty, value); }
        }

        /// <summary>
        /// 仓库
        /// </summary>
        [Label("仓库")]
        public static readonly Property<string> WarehouseCodeProperty = P<InventoryInitCriteria>.Register(e => e.WarehouseCode);

        public string WarehouseCode
        {
            get { return GetProperty(WarehouseCodeProperty); }
            set { SetProperty(WarehouseCodeProperty, value); }
        }

        /// <summary>
        /// 库位
        /// </summary>
        [Label("库位")]
        public static readonly Property<string> LocationCodeProperty = P<InventoryInitCriteria>.Register(e => e.LocationCode);
        public string LocationCode
        {
            get { return GetProperty(LocationCodeProperty); }
            set { SetProperty(LocationCodeProperty, value); }
        }

        /// <summary>
        /// 批次
        /// </summary>
        [Label("批次")]
        public static readonly Property<string> LotCodeProperty = P<InventoryInitCriteria>.Register(e => e.LotCode);

        public string LotCode
        {
            get { return GetProperty(LotCodeProperty); }
            set { SetProperty(LotCodeProperty, value); }
        }

        /// <summary>
        /// 是否初始化
        /// </summary>
        [Label("是否初始化")]
        public static readonly Property<bool?> IsInitProperty = P<InventoryInitCriteria>.Register(e => e.IsInit);

        /// <summary>
        /// Nullable, so the filter has three states (true, false and unset) instead of the two a
        /// plain bool would give.
        /// </summary>
        public bool? IsInit
        {
            get { return GetProperty(IsInitProperty); }
            set { SetProperty(IsInitProperty, value); }
        }

        /// <summary>
        /// 创建日期
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<InventoryInitCriteria>.Register(e => e.CreateDate, new PropertyMetadata<DateRange>
        {
            DateTimePart = DateTimePart.Date,
        });

        /// <summary>
        /// The range's metadata sets DateTimePart.Date, so the creation-time filter works on the
        /// date part only.
        /// </summary>
        public DateRange CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }
        /// <summary>
        /// 物料负责人Id
        /// </summary>
        [Label("物料负责人")]
        public static readonly IRefIdProperty ItemManagerIdProperty = P<InventoryInitCriteria>.RegisterRefId<double>(e => e.ItemManagerId);

        /// <summary>
        /// 物料负责人
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Resources.Employees.Employee> ItemManagerProperty = P<InventoryInitCriteria>.RegisterRef<CYVIVO.Resources.Employees.Employee>(e => e.ItemManager, ItemManagerIdProperty);

        /// <summary>
        /// Reads and writes the id through the ref-id property as a nullable double, matching
        /// RegisterRefId&lt;double&gt;; null stands for no id.
        /// </summary>
        public double? ItemManagerId
        {
            get { return GetRefNullableId(ItemManagerIdProperty); }
            set { SetRefNullableId(ItemManagerIdProperty, value); }
        }


        /// <summary>
        /// Backed by ItemManagerProperty, which is registered against ItemManagerIdProperty, so
        /// this entity and ItemManagerId describe the same reference.
        /// </summary>
        public CYVIVO.Resources.Employees.Employee ItemManager
        {
            get { return GetRefEntity(ItemManagerProperty); }
            set { SetRefEntity(ItemManagerProperty, value); }
        }

        /// <summary>
        /// 条码。
        /// </summary>
        [Label("条码")]
        public static readonly Property<string> SnNoProperty = P<InventoryInitCriteria>.Register(e => e.SnNo);
        
        /// <summary>
        /// Barcode filter, stored like the other string filters under its own registered property.
        /// </summary>
        public string SnNo
        {
            get { return GetProperty(SnNoProperty); }
            set { SetProperty(SnNoProperty, value); }
        }

        /// <summary>
        /// Overrides the base query step. It resolves the controller at call time and passes this
        /// instance, with every filter currently set on it, to GetInventoryInits.
        /// </summary>
        protected override CYVIVO.Domain.EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<InventoryInitController>().GetInventoryInits(this);
        }
    }
}
