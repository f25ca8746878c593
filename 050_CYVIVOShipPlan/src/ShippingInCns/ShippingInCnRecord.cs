/*
 * Holds one domestic shipping and boxing entry: which sales outbound order and item were shipped,
 * how many, in which packing list and box, by whom and when, and which boxing header and detail
 * the entry belongs to. Each value is kept in a static registered property. The matching CLR
 * property reads and writes through GetProperty/SetProperty, or through the reference helpers, on
 * that registration. These static registrations carry the metadata that the table config and the
 * grouped record view model work from.
 */
using System;
using CYVIVO.Items;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;

namespace CYVIVO.ShipPlan.ShippingInCns
{
    /// <summary>
    /// 国内发货及装箱记录表
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("国内发货及装箱记录")]
    public class ShippingInCnRecord : DataEntity
    {
        #region 属性
        /// <summary>
        /// 销售出库单Id
        /// </summary>
        [Label("销售出库单Id")]
        public static readonly Property<double> ShippingOrderIdProperty = P<ShippingInCnRecord>.Register(e => e.ShippingOrderId);
        /// <summary>
        /// This is a plain double, not a registered reference, so no outbound order entity is
        /// loaded from it. The order number is stored next to it in ShippingOrderNo, and the record
        /// view groups on both.
        /// </summary>
        public double ShippingOrderId
        {
            get { return GetProperty(ShippingOrderIdProperty); }
            set { this.SetProperty(ShippingOrderIdProperty, value); }
        }

        /// <summary>
        /// 销售出库单
        /// </summary>
        [Label("销售出库单号")]
        [MaxLength(50)]
        public static readonly Property<string> ShippingOrderNoProperty = P<ShippingInCnRecord>.Register(e => e.ShippingOrderNo);
        public string ShippingOrderNo
        {
            get { return GetProperty(ShippingOrderNoProperty); }
            set { this.SetProperty(ShippingOrderNoProperty, value); }
        }

        /// <summary>
        /// 物料Id
        /// </summary>
        [Label("物料")]
        public static readonly Property<double> ItemIdProperty = P<ShippingInCnRecord>.Register(e => e.ItemId);
        /// <summary>
        /// Only the item id is stored, with no reference registration, so item code and name are
        /// not reachable from this entity.
        /// </summary>
        public double ItemId
        {
            get { return GetProperty(ItemIdProperty); }
            set { this.SetProperty(ItemIdProperty, value); }
        }

        /// <summary>
        /// 发货数量
        /// </summary>
        [Label("发货数量")]
        public static readonly Property<decimal> ShippingQtyProperty = P<ShippingInCnRecord>.Register(e => e.ShippingQty);
        /// <summary>
        /// Quantity for this single entry. The record view model sums it per group, so entries of 3
        /// and 5 for the same item and box show as 8.
        /// </summary>
        public decimal ShippingQty
        {
            get { return GetProperty(ShippingQtyProperty); }
            set { this.SetProperty(ShippingQtyProperty, value); }
        }

        /// <summary>
        /// 箱单Id
        /// </summary>
        [Label("箱单Id")]
        public static readonly Property<double?> RePackingIdProperty = P<ShippingInCnRecord>.Register(e => e.RePackingId);
        /// <summary>
        /// Nullable, so a record may have no packing list id. The record view groups on
        /// RePackingNo, not on this id.
        /// </summary>
        public double? RePackingId
        {
            get { return GetProperty(RePackingIdProperty); }
            set { this.SetProperty(RePackingIdProperty, value); }
        }

        /// <summary>
        /// 箱单编号
        /// </summary>
        [Label("装箱单号")]
        public static readonly Property<string> RePackingNoProperty = P<ShippingInCnRecord>.Register(e => e.RePackingNo);
        public string RePackingNo
        {
            get { return GetProperty(RePackingNoProperty); }
            set { this.SetProperty(RePackingNoProperty, value); }
        }

        /// <summary>
        /// 纸箱Id
        /// </summary>
        [Label("纸箱Id")]
        public static readonly Property<double?> BoxIdProperty = P<ShippingInCnRecord>.Register(e => e.BoxId);
        /// <summary>
        /// Nullable like RePackingId. BoxId, BoxCode and BoxName are all grouping keys in the
        /// record view, so the same box id with a differing name text gives separate rows.
        /// </summary>
        public double? BoxId
        {
            get { return GetProperty(BoxIdProperty); }
            set { this.SetProperty(BoxIdProperty, value); }
        }

        /// <summary>
        /// 纸箱编码
        /// </summary>
        [Label("纸箱编码")]

        public static readonly Property<string> BoxCodeProperty = P<ShippingInCnRecord>.Register(e => e.BoxCode);
        public string BoxCode
        {
            get { return GetProperty(BoxCodeProperty); }
            set { this.SetProperty(BoxCodeProperty, value); }
        }

        /// <summary>
        /// 纸箱名称
        /// </summary>
        [Label("纸箱名称")]
        [MaxLength(50)]

        public static readonly Property<string> BoxNameProperty = P<ShippingInCnRecord>.Register(e => e.BoxName);
        public string BoxName
        {
            get { return GetProperty(BoxNameProperty); }
            set { this.SetProperty(BoxNameProperty, value); }
        }

        /// <summary>
        /// 发货人Id
        /// </summary>
        [Label("发货人")]
        public static readonly IRefIdProperty EmployeeIdProperty = P<ShippingInCnRecord>.RegisterRefId<double>(e => e.EmployeeId);
        /// <summary>
        /// Registered through RegisterRefId&lt;double&gt; but exposed as double?, so a record may
        /// have no shipper. EmployeeProperty below resolves the Employee through this same id
        /// registration.
        /// </summary>
        public double? EmployeeId
        {
            get { return (double?)GetRefNullableId(EmployeeIdProperty); }
            set { SetRefNullableId(EmployeeIdProperty, value); }
        }

        /// <summary>
        /// 发货人
        /// </summary>
        public static readonly RefEntityProperty<Employee> EmployeeProperty = P<ShippingInCnRecord>.RegisterRef(e => e.Employee, EmployeeIdProperty);
        /// <summary>
        /// RegisterRef ties this reference to EmployeeIdProperty, so the entity and the id describe
        /// one link rather than two independent values.
        /// </summary>
        public Employee Employee
        {
            get { return GetRefEntity(EmployeeProperty); }
            set { SetRefEntity(EmployeeProperty, value); }
        }

        /// <summary>
        /// 发货时间
        /// </summary>
        [Label("发货时间")]
        public static readonly Property<DateTime?> ShippingTimeProperty = P<ShippingInCnRecord>.Register(e => e.ShippingTime);
        public DateTime? ShippingTime
        {
            get { return GetProperty(ShippingTimeProperty); }
            set { this.SetProperty(ShippingTimeProperty, value); }
        }
        #endregion

        #region 导航属性


        /// <summary>
        /// 国内装箱记录主表
        /// </summary>
        [Label("国内装箱主表")]
        public static readonly IRefIdProperty ShippingInCnIdProperty = P<ShippingInCnRecord>.RegisterRefId(e => e.ShippingInCnId, ReferenceType.Strong);
        /// <summary>
        /// 国内装箱记录主表
        /// </summary>
        public static readonly RefEntityProperty<ShippingInCn> ShippingInCnProperty = P<ShippingInCnRecord>.RegisterRef(e => e.ShippingInCn, ShippingInCnIdProperty);
        /// <summary>
        /// Registered with ReferenceType.Strong, unlike the detail link below, which is Weak. The
        /// getter casts the stored id to a non-nullable double.
        /// </summary>
        public double ShippingInCnId
        {
            get { return (double)GetRefId(ShippingInCnIdProperty); }
            set { SetRefId(ShippingInCnIdProperty, value); }
        }
        public ShippingInCn ShippingInCn
        {
            get { return GetRefEntity(ShippingInCnProperty); }
            set { SetRefEntity(ShippingInCnProperty, value); }
        }

        /// <summary>
        /// 装箱清单Id
        /// </summary>
        [Label("装箱清单")]
        public static readonly Property<double> ReItemListIdProperty = P<ShippingInCnRecord>.Register(e => e.ReItemListId);
        /// <summary>
        /// Kept as a plain double property without a reference registration, so no related entity
        /// is loaded through it. The record view does not group on it.
        /// </summary>
        public double ReItemListId
        {
            get { return GetProperty(ReItemListIdProperty); }
            set { this.SetProperty(ReItemListIdProperty, value); }
        }

        /// <summary>
        /// 国内装箱明细Id
        /// </summary>
        [Label("国内装箱明细")]
        public static readonly IRefIdProperty ShippingInCnDetailIdProperty = P<ShippingInCnRecord>.RegisterRefId(e => e.ShippingInCnDetailId, ReferenceType.Weak);
        /// <summary>
        /// 国内装箱明细
        /// </summary>
        public static readonly RefEntityProperty<ShippingInCnDetail> ShippingInCnDetailProperty = P<ShippingInCnRecord>.RegisterRef(e => e.ShippingInCnDetail, ShippingInCnDetailIdProperty);
        /// <summary>
        /// Registered with ReferenceType.Weak. The record view uses this id as a grouping key, so
        /// each view row belongs to one boxing detail.
        /// </summary>
        public double ShippingInCnDetailId
        {
            get { return (double)GetRefId(ShippingInCnDetailIdProperty); }
            set { SetRefId(ShippingInCnDetailIdProperty, value); }
        }
        public ShippingInCnDetail ShippingInCnDetail
        {
            get { return GetRefEntity(ShippingInCnDetailProperty); }
            set { SetRefEntity(ShippingInCnDetailProperty, value); }
        }

        #endregion
    }
}
