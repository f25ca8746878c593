/*
 * Describes one inspection line of a shipping inspection bill and how it is stored. It builds on
 * BillDetailBase and points to its parent ShippingInspBill through a Parent-type reference. It
 * owns two lazily loaded child lists, the measured values and the defect pictures, and may link to
 * a recurring-inspection detail. ShippingInspBillDetailConfig maps it to the
 * OQC_SHIP_INSP_BILL_DTL table, leaves three join-string properties out of that mapping, and sets
 * the length of several text columns.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using System.Linq.Expressions;
using CYVIVO.ManagedProperty;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.ItemInspCharacteristicses;
using CYVIVO.QMS.RecurInsp;

namespace CYVIVO.OQC.ShippingInspBills
{
    [Serializable]
    [CYVIVO.MetaModel.ConditionQueryType(typeof(ShippingInspBillDetailCriteria))]
    [ChildEntity]
    [DisplayMember("InspectItemName")]
    [Label("成品检验单明细")]
    public partial class ShippingInspBillDetail : BillDetailBase
    {
        #region 属性
        /// <summary>
        /// 检验测试值
        /// </summary>
        [Label("检验测试值")]
        public static readonly ListProperty<EntityList<ShippingInspVal>> ValueListProperty = P<ShippingInspBillDetail>.RegisterList<EntityList<ShippingInspVal>>(e => e.ValueList);

        /// <summary>
        /// 检验测试值
        /// </summary>
        public EntityList<ShippingInspVal> ValueList
        {
            // GetLazyList loads the child rows the first time the list is read. There is no
            // setter, so callers add or remove items in the returned list in place.
            get { return GetLazyList(ValueListProperty); }
        }

        /// <summary>
        /// Returns the same lazy ValueList typed as the base EntityList, so code that reads
        /// CheckValueList through BillDetailBase gets these ShippingInspVal records.
        /// </summary>
        public override Domain.EntityList CheckValueList
        {
            get
            {
                return ValueList;
            }
        }

        /// <summary>
        /// 单据明细Id
        /// </summary>
        [Label("单据明细")]
        public static readonly IRefIdProperty ShippingInspBillIdProperty = P<ShippingInspBillDetail>.RegisterRefId<double>(e => e.ShippingInspBillId, ReferenceType.Parent);

        /// <summary>
        /// 单据明细
        /// </summary>
        public static readonly RefEntityProperty<ShippingInspBill> ShippingInspBillProperty = P<ShippingInspBillDetail>.RegisterRef<ShippingInspBill>(e => e.ShippingInspBill, ShippingInspBillIdProperty);

        /// <summary>
        /// 单据明细Id
        /// </summary>
        public double ShippingInspBillId
        {
            // Non-nullable and registered with ReferenceType.Parent, so every detail belongs to
            // exactly one parent bill.
            get { return GetRefId(ShippingInspBillIdProperty); }
            set { SetRefId(ShippingInspBillIdProperty, value); }
        }

        /// <summary>
        /// 单据明细
        /// </summary>
        public ShippingInspBill ShippingInspBill
        {
            // Shares ShippingInspBillIdProperty with ShippingInspBillId, so setting the parent
            // entity also sets its id.
            get { return GetRefEntity(ShippingInspBillProperty); }
            set { SetRefEntity(ShippingInspBillProperty, value); }
        }

        /// <summary>
        /// 检验不合格照片
        /// </summary>
        public static readonly ListProperty<EntityList<ShipInspDefectPic>> DefectPicListProperty = P<ShippingInspBillDetail>.RegisterList<EntityList<ShipInspDefectPic>>(e => e.DefectPicList);

        /// <summary>
        /// 检验不合格照片
        /// </summary>
        public EntityList<ShipInspDefectPic> DefectPicList
        {
            // Lazily loaded on first read, like ValueList, and has no setter.
            get { return GetLazyList(DefectPicListProperty); }
        }

        /// <summary>
        /// 不合格测量值
        /// </summary>
        [Label("不合格测量值")]
        public static readonly Property<string> JoinCheckValuessProperty = P<ShippingInspBillDetail>.Register<string>(e => e.JoinCheckValues);

        /// <summary>
        /// 不合格测量值
        /// </summary>
        public string JoinCheckValues
        {
            // The config leaves this property out of the table mapping, so the value exists only
            // in memory and is not saved with the row.
            get { return GetProperty(JoinCheckValuessProperty); }
            set { SetProperty(JoinCheckValuessProperty, value); }
        }

        /// <summary>
        /// 间隔周期
        /// </summary>
        [Label("间隔周期")]
        public static readonly Property<int?> PeriodProperty = P<ShippingInspBillDetail>.Register<int?>(e => e.Period);

        /// <summary>
        /// 间隔周期
        /// </summary>
        public int? Period
        {
            // Nullable, so a detail with no interval keeps null here rather than zero.
            get { return GetProperty(PeriodProperty); }
            set { SetProperty(PeriodProperty, value); }
        }

        /// <summary>
        /// 项目类别
        /// </summary>
        [Label("项目类别")]
        public static readonly Property<InspectionCategory> InspectionCategoryProperty = P<ShippingInspBillDetail>.Register<InspectionCategory>(e => e.InspectionCategory);

        /// <summary>
        /// 项目类别
        /// </summary>
        public InspectionCategory InspectionCategory
        {
            // Non-nullable enum, so a new detail starts with the enum's default value until it is
            // assigned.
            get { return GetProperty(InspectionCategoryProperty); }
            set { SetProperty(InspectionCategoryProperty, value); }
        }

        /// <summary>
        /// 周期类型
        /// </summary>
        [Label("周期类型")]
        public static readonly Property<PeriodType?> PeriodTypeProperty = P<ShippingInspBillDetail>.Register<PeriodType?>(e => e.PeriodType);

        /// <summary>
        /// 周期类型
        /// </summary>
        public PeriodType? PeriodType
        {
            // Nullable; it pairs with Period to state the interval unit, and both may be null.
            get { return GetProperty(PeriodTypeProperty); }
            set { SetProperty(PeriodTypeProperty, value); }
        }

        /// <summary>
        /// 周期检Id
        /// </summary>
        [Label("周期检")]
        public static readonly IRefIdProperty RecurInspDetailIdProperty = P<ShippingInspBillDetail>.RegisterRefId<double>(e => e.RecurInspDetailId);

        /// <summary>
        /// 周期检
        /// </summary>
        public static readonly RefEntityProperty<RecurInspDetail> RecurInspDetailProperty = P<ShippingInspBillDetail>.RegisterRef<RecurInspDetail>(e => e.RecurInspDetail, RecurInspDetailIdProperty);

        /// <summary>
        /// 周期检Id
        /// </summary>
        public double? RecurInspDetailId
        {
            // Nullable because a detail does not have to come from a recurring inspection.
            get { return GetRefNullableId(RecurInspDetailIdProperty); }
            set { SetRefNullableId(RecurInspDetailIdProperty, value); }
        }

        /// <summary>
        /// 周期检
        /// </summary>
        public RecurInspDetail RecurInspDetail
        {
            get { return GetRefEntity(RecurInspDetailProperty); }
            set { SetRefEntity(RecurInspDetailProperty, value); }
        }

        #endregion

    }

    internal partial class ShippingInspBillDetailConfig : EntityConfig<ShippingInspBillDetail>
    {
        /// <summary>
        /// Runs once per entity type when the framework builds the metadata; column and mapping
        /// rules for the detail table are set here.
        /// </summary>
        protected override void ConfigMeta()
        {
            // Every property is mapped to a column automatically, except JoinDefectCodes,
            // JoinDefectCodeDescriptions and JoinCheckValues. Any new property is therefore
            // persisted unless it is added to this list.
            Meta.MapTable("OQC_SHIP_INSP_BILL_DTL")
                .MapAllPropertiesExcept(BillDetailBase.JoinDefectCodesProperty,BillDetailBase.JoinDefectCodeDescriptionsProperty, ShippingInspBillDetail.JoinCheckValuessProperty);
            // The length overrides widen or limit specific text columns. DefectCodes gets 4000,
            // the widest; Remark gets 400.
            Meta.Property(e => e.DefectDescription).ColumnMeta.HasLength(2000);
            Meta.Property(e => e.Remark).ColumnMeta.HasLength(400);
            Meta.Property(e => e.InspectionBasis).ColumnMeta.HasLength(2000);
            Meta.Property(e => e.TechnicalRequirements).ColumnMeta.HasLength(2000);
            Meta.Property(e => e.DefectCodes).ColumnMeta.HasLength(4000);
            // Turns off the framework's phantom handling for this entity.
            Meta.DisablePhantoms();
        }
    }
}
