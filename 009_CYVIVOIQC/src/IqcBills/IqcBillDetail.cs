/*
 * Describes one inspection item line of an incoming inspection bill and how it is stored. It
 * builds on BillDetailBase and adds lazily loaded child lists of test values and defect pictures,
 * a Reinforcing reference back to its IqcBill, an inspection category, and an optional reference
 * to a recurring inspection detail. That detail's period type and period are surfaced as read-only
 * view properties. CheckValueList hands the typed value list to base-class code as an untyped
 * EntityList. The config maps the class to IQC_BILL_DTL, leaves the joined-text properties without
 * columns, widens several text columns and disables phantoms.
 */
using System;
using System.Linq.Expressions;

using CYVIVO.CSM.Common;
using CYVIVO.Defects;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Packages;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.ItemInspCharacteristicses;
using CYVIVO.QMS.RecurInsp;
using CYVIVO.Services;
using CYVIVO.WorkFlow.Base;
using static CYVIVO.QMS.Common.BillDetailBase;
using static CYVIVO.IQC.IqcBills.IqcBillDetail;


namespace CYVIVO.IQC.IqcBills
{
    /// <summary>
    /// 来料检验单明细
    /// </summary>
    [ChildEntity]
    [ConditionQueryType(typeof(IqcBillDetailCriteria))]
    [Serializable, Label("来料检验单明细")]
    [DisplayMember(nameof(InspectItemName))]
    public class IqcBillDetail : BillDetailBase
    {
        /// <summary>
        /// 测试值
        /// </summary>
        [Label("测试值")]
        public static readonly ListProperty<EntityList<IqcValue>> ValueListProperty =
            P<IqcBillDetail>.RegisterList(e => e.ValueList);
        /// <summary>
        /// 测试值
        /// </summary>
        public EntityList<IqcValue> ValueList
        {
            // GetLazyList defers loading the list until it is first read; there is no setter, so
            // values are changed through the list itself.
            get { return GetLazyList(ValueListProperty); }
        }

        /// <summary>
        /// 检验详细值集合
        /// </summary>
        public override EntityList CheckValueList => this.ValueList;

        /// <summary>
        /// 来料检验单ID
        /// </summary>
        [Label("来料检验单")]
        public static readonly IRefIdProperty IqcBillIdProperty =
            P<IqcBillDetail>.RegisterRefId(e => e.IqcBillId, ReferenceType.Reinforcing);
        /// <summary>
        /// 来料检验单ID
        /// </summary>
        public Double IqcBillId
        {
            // Reads 0 while no bill is set yet.
            get { return (double)GetRefId(IqcBillIdProperty); }
            set { SetRefNullableId(IqcBillIdProperty, value); }
        }

        /// <summary>
        /// 来料检验单引用属性
        /// </summary>
        public static readonly RefEntityProperty<IqcBill> IqcBillProperty =
            P<IqcBillDetail>.RegisterRef(e => e.IqcBill, IqcBillIdProperty);
        /// <summary>
        /// 来料检验单属性
        /// </summary>
        public IqcBill IqcBill
        {
            // Resolved through IqcBillIdProperty, so it points to the same bill as IqcBillId.
            get { return GetRefEntity(IqcBillProperty); }
            set { SetRefEntity(IqcBillProperty, value); }
        }

        /// <summary>
        /// 缺陷图片列表
        /// </summary>
        public static readonly ListProperty<EntityList<IqcBillDefectPic>> DefectPicListProperty =
            P<IqcBillDetail>.RegisterList(e => e.DefectPicList);
        /// <summary>
        /// 缺陷图片列表
        /// </summary>
        public EntityList<IqcBillDefectPic> DefectPicList
        {
            // Lazily loaded like ValueList; it holds the IqcBillDefectPic children of this detail.
            get { return GetLazyList(DefectPicListProperty); }
        }

        /// <summary>
        /// 并接检测值
        /// </summary>
        [Label("不合格测量值")]
        public static readonly Property<String> JoinCheckValuessProperty =
            P<IqcBillDetail>.Register(e => e.JoinCheckValues);
        /// <summary>
        /// 并接检测值
        /// </summary>
        public string JoinCheckValues
        {
            // The field is named JoinCheckValuessProperty, and IqcBillDetailConfig refers to it by
            // that name when it excludes it from the mapping, so this value has no column in
            // IQC_BILL_DTL.
            get { return GetProperty(JoinCheckValuessProperty); }
            set { SetProperty(JoinCheckValuessProperty, value); }
        }

        /// <summary>
        /// 项目类别
        /// </summary>
        [Label("项目类别")]
        public static readonly Property<InspectionCategory> InspectionCategoryProperty =
            P<IqcBillDetail>.Register(e => e.InspectionCategory);
        /// <summary>
        /// 项目类别
        /// </summary>
        public InspectionCategory InspectionCategory
        {
            // Non-nullable, so a new detail starts with the enum's default value until one is set.
            get { return GetProperty(InspectionCategoryProperty); }
            set { SetProperty(InspectionCategoryProperty, value); }
        }

        /// <summary>
        /// 周期检项目明细Id
        /// </summary>
        [Label("周期检")]
        public static readonly IRefIdProperty RecurInspDetailIdProperty =
            P<IqcBillDetail>.RegisterRefId(e => e.RecurInspDetailId, ReferenceType.Normal);
        /// <summary>
        /// 周期检项目明细Id
        /// </summary>
        public Double? RecurInspDetailId
        {
            // Nullable id; null leaves the line without a recurring inspection detail.
            get { return (double?)GetRefNullableId(RecurInspDetailIdProperty); }
            set { SetRefNullableId(RecurInspDetailIdProperty, value); }
        }

        /// <summary>
        /// 周期检项目
        /// </summary>
        public static readonly RefEntityProperty<RecurInspDetail> RecurInspDetailProperty =
            P<IqcBillDetail>.RegisterRef(e => e.RecurInspDetail, RecurInspDetailIdProperty);
        /// <summary>
        /// 周期检项目
        /// </summary>
        public RecurInspDetail RecurInspDetail
        {
            // Resolved through RecurInspDetailIdProperty, so it follows RecurInspDetailId.
            get { return GetRefEntity(RecurInspDetailProperty); }
            set { SetRefEntity(RecurInspDetailProperty, value); }
        }

        /// <summary>
        /// 周期类型
        /// </summary>
        [Label("周期类型")]
        public static readonly Property<PeriodType?> RecurPeriodTypeProperty = P<IqcBillDetail>.RegisterView(e => e.RecurPeriodType, p => p.RecurInspDetail.PeriodType);
        /// <summary>
        /// 周期类型
        /// </summary>
        public PeriodType? RecurPeriodType
        {
            // A view property that reflects RecurInspDetail.PeriodType; it has only a getter and
            // cannot be set on the detail line.
            get { return GetProperty(RecurPeriodTypeProperty); }
        }

        /// <summary>
        /// 间隔周期
        /// </summary>
        [Label("间隔周期")]
        public static readonly Property<Int32?> RecurPeriodProperty = P<IqcBillDetail>.RegisterView(e => e.RecurPeriod, p => p.RecurInspDetail.Period);
        /// <summary>
        /// 间隔周期
        /// </summary>
        public Int32? RecurPeriod
        {
            // The same view pattern, reading RecurInspDetail.Period.
            get { return GetProperty(RecurPeriodProperty); }
        }
    }

    /// <summary>
    /// 来料检验单明细配置类
    /// </summary>
    class IqcBillDetailConfig : EntityConfig<IqcBillDetail>
    {
        /// <summary>
        /// 配置元数据
        /// </summary>
        protected override void ConfigMeta()
        {
            // The three excluded properties are named here without qualification because of the
            // using static directives. All three are left without columns, while every other
            // property is mapped.
            this.Meta.MapTable("IQC_BILL_DTL")
                .MapAllPropertiesExcept(JoinDefectCodesProperty, JoinDefectCodeDescriptionsProperty, JoinCheckValuessProperty);
            // These length overrides act on properties that were already mapped by the call above,
            // including ones declared in BillDetailBase.
            this.Meta.Property(DefectDescriptionProperty).ColumnMeta.HasLength(2000);
            this.Meta.Property(RemarkProperty).ColumnMeta.HasLength(400);
            this.Meta.Property(InspectionBasisProperty).ColumnMeta.HasLength(2000);
            this.Meta.Property(TechnicalRequirementsProperty).ColumnMeta.HasLength(2000);

            #region 缺陷代码长度修改
            // At 4000, the defect codes column is the widest one set in this config.
            this.Meta.Property(DefectCodesProperty).ColumnMeta.HasLength(4000);
            #endregion

            // Phantoms are disabled for detail rows, whereas IqcBillDefectPicConfig enables them
            // for defect pictures.
            this.Meta.DisablePhantoms();
        }
    }
}
