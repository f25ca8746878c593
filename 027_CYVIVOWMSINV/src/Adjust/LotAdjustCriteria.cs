/*
 * Holds the query filters for lot-attribute adjustment bills: bill number, item, lot, lot code,
 * source bill number, creator, creation date range, approver and approval date range. Each filter
 * is a registered framework property. For a reference filter, an Id property is registered with
 * RegisterRefId, and the entity property is registered against that Id property. Fetch passes the
 * whole object to LotAdjustController.GetLotAdjust and returns its entity list. The constructor
 * prepares both date ranges, so they exist before any caller touches them.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Inventory.Commom;
using CYVIVO.Items;
using CYVIVO.ObjectModel;
using CYVIVO.Rbac;
using CYVIVO.Resources.Employees;
using CYVIVO.Services;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.INV.Adjust
{
    /// <summary>
    /// 批次属性查询对模
    /// </summary>
    [Serializable]
    [QueryEntity,Label("批次属性调整查询")]
    public class LotAdjustCriteria : Criteria
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public LotAdjustCriteria()
        {
            // Both DateRange objects are created before their DateTimePart and DateRangeType are
            // assigned, because the four assignments below go through these properties and would
            // otherwise have nothing to act on.
            CreateDate = new DateRange();
            AuditDate = new DateRange();
            CreateDate.DateTimePart = DateTimePart.Day;
            // The two ranges start in different modes at day precision: the creation date begins
            // as a specified range, while the approval date begins with DateRangeType.None.
            CreateDate.DateRangeType = DateRangeType.SpecifyRange;
            AuditDate.DateTimePart = DateTimePart.Day;
            AuditDate.DateRangeType = DateRangeType.None;
        }

        #region 单号
        /// <summary>
        ///  单号
        /// </summary>
        [Label("单号")]
        public static readonly Domain.Property<string> NoProperty = P<LotAdjustCriteria>.Register(e => e.No);
        /// <summary>
        /// Free-text bill number filter, stored and read through NoProperty like every other value
        /// on this criteria.
        /// </summary>
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }
        #endregion

        #region 物料代码
        /// <summary> 物料Id </summary>
        public static readonly IRefIdProperty ItemIdProperty
            = P<LotAdjustCriteria>.RegisterRefId<double>(e => e.ItemId);

        /// <summary> 物料Id </summary>
        public double? ItemId
        {
            // The ref-Id accessors are used here rather than GetProperty, matching the
            // RegisterRefId registration of ItemIdProperty.
            get { return GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        /// <summary> 物料 </summary>
        public static readonly RefEntityProperty<Item> ItemProperty
            = P<LotAdjustCriteria>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary> 物料 </summary>
        public Item Item
        {
            // The entity reference is registered against ItemIdProperty, so Item and ItemId
            // describe the same reference.
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary> 物料名称 </summary>
        public static readonly Property<string> ItemNameProperty
            = P<LotAdjustCriteria>.RegisterView<string>(e => e.ItemName, p => p.Item.Name);
        /// <summary> 物料名称 </summary>
        public string ItemName
        {
            // ItemName has only a getter, because its value comes from the view registration on
            // Item.Name.
            get { return GetProperty(ItemNameProperty); }
        }
    #endregion

        #region 批次

        /// <summary> 批次Id </summary>
        public static readonly IRefIdProperty LotIdProperty
            = P<LotAdjustCriteria>.RegisterRefId<double>(e => e.LotId);

        /// <summary> 批次Id </summary>
        public double? LotId
        {
            // Lot filter Id, read and written through the same ref-Id accessors as ItemId.
            get { return GetRefId(LotIdProperty); }
            set { SetRefId(LotIdProperty, value); }
        }

        /// <summary> 批次 </summary>
        public static readonly RefEntityProperty<Lot> LotProperty
            = P<LotAdjustCriteria>.RegisterRef(e => e.Lot, LotIdProperty);
        /// <summary> 批次 </summary>
        public Lot Lot
        {
            get { return GetRefEntity(LotProperty); }
            set { SetRefEntity(LotProperty, value); }
        }

        /// <summary>  批次 </summary>
        [Label("批次")]
        public static readonly Domain.Property<string> LotCodeProperty = P<LotAdjustCriteria>.Register(e => e.LotCode);
        /// <summary>
        /// LotCode is a separate text filter kept alongside the Lot reference, and it is registered
        /// as a plain string property.
        /// </summary>
        public string LotCode
        {
            get { return GetProperty(LotCodeProperty); }
            set { SetProperty(LotCodeProperty, value); }
        }
        #endregion

        #region 来源单号
        /// <summary>  来源单号 </summary>
        [Label("来源单号")]
        public static readonly Domain.Property<string> SourceBillNoProperty = P<LotAdjustCriteria>.Register(e => e.SourceBillNo);
        public string SourceBillNo
        {
            // Source bill number is another plain text filter, carried to the controller with the
            // rest of the object.
            get { return GetProperty(SourceBillNoProperty); }
            set { SetProperty(SourceBillNoProperty, value); }
        }
        #endregion

        #region 创建人
        /// <summary> 创建人 </summary>
        [Label("创建人")]
        public static readonly IRefIdProperty CreateByIdProperty
            = P<LotAdjustCriteria>.RegisterRefId<double>(e => e.CreateById);
        /// <summary> 创建人 </summary>
        public double? CreateById
        {
            // Creator Id uses GetRefId/SetRefId, while AuditById below uses the nullable-Id
            // accessor pair, although both are registered with RegisterRefId<double>.
            get { return GetRefId(CreateByIdProperty); }
            set { SetRefId(CreateByIdProperty, value); }
        }

        /// <summary> 创建人 </summary>
        public static readonly RefEntityProperty<Employee> CreateByProperty
            = P<LotAdjustCriteria>.RegisterRef(e => e.CreateBy, CreateByIdProperty);
        public Employee CreateBy
        {
            get { return GetRefEntity(CreateByProperty); }
            set { SetRefEntity(CreateByProperty, value); }
        }
        #endregion

        #region 创建时间

        /// <summary>
        ///   创建时间
        /// </summary>
        [Label("创建时间")]
        public static readonly Domain.Property<DateRange> CreateDateProperty = P<LotAdjustCriteria>.Register(e => e.CreateDate);
        public DateRange CreateDate
        {
            // CreateDate returns the DateRange object held in CreateDateProperty, initially the
            // one built in the constructor.
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }
        #endregion

        #region 审批人
        /// <summary> 审批人 </summary>
        public static readonly IRefIdProperty AuditByIdProperty
            = P<LotAdjustCriteria>.RegisterRefId<double>(e => e.AuditById);
        /// <summary> 审批人 </summary>
        public double? AuditById
        {
            // The approver Id is read and written through the nullable-Id accessors.
            get { return GetRefNullableId(AuditByIdProperty); }
            set { SetRefNullableId(AuditByIdProperty, value); }
        }

        /// <summary> 审批人 </summary>
        public static readonly RefEntityProperty<Employee> AuditByProperty
            = P<LotAdjustCriteria>.RegisterRef(e => e.AuditBy, AuditByIdProperty);
        /// <summary> 审批人 </summary>
        public Employee AuditBy
        {
            get { return GetRefEntity(AuditByProperty); }
            set { SetRefEntity(AuditByProperty, value); }
        }
        #endregion

        #region 审批时间
        /// <summary>
        /// 审批时间
        /// </summary>
        [Label("审批时间")]
        public static readonly Domain.Property<DateRange> AuditDateProperty = P<LotAdjustCriteria>.Register(e => e.AuditDate);
        public DateRange AuditDate
        {
            // AuditDate returns the DateRange held in AuditDateProperty, initially the one the
            // constructor set to DateRangeType.None.
            get { return GetProperty(AuditDateProperty); }
            set { SetProperty(AuditDateProperty, value); }
        }
        #endregion
        /// <summary>
        /// Every filter above reaches the query only through this call. The controller is resolved
        /// from AppRuntime.Service on each fetch and receives this criteria object as a whole.
        /// </summary>
        protected override Domain.EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<LotAdjustController>().GetLotAdjust(this);
        }
    }
}
