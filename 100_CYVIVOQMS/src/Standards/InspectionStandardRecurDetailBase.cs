/*
 * Extends the inspection standard detail with recurring-inspection settings: an integer interval,
 * a period type, an inspection category and an optional link to a recurring-inspection detail.
 * Period and PeriodType are separate nullable properties with no rule tying them, so a row may
 * hold one without the other. The recurring-inspection link uses the same id-plus-reference pair
 * that the base class uses for sampling step and process. Construction adds nothing here; the base
 * constructor still sets the effective start time.
 */
using System;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.ItemInspCharacteristicses;
using CYVIVO.QMS.Processes;
using CYVIVO.QMS.RecurInsp;
using CYVIVO.QMS.SamplingPlans;
using CYVIVO.Warehouses;

namespace CYVIVO.QMS.Standards
{
    /// <summary>
    /// InspectionStandardRecurDetail 质量标准-周期检
    /// </summary>
    [RootEntity]
    [Serializable]
    public class InspectionStandardRecurDetailBase : InspectionStandardDetailBase
    {
        /// <summary>
        /// 间隔周期
        /// </summary>
        [LabelAttribute("间隔周期")]
        public static readonly Property<int?> PeriodProperty = P<InspectionStandardRecurDetailBase>.Register(e => e.Period);
        /// <summary>
        /// 间隔周期
        /// </summary>
        public int? Period
        {
            get
            {
                // Null means no interval has been set for this row.
                return GetProperty(PeriodProperty);
            }
            set
            {
                // This class adds no range check, so zero or negative intervals are passed on as
                // given.
                SetProperty(PeriodProperty, value);
            }
        }

        /// <summary>
        /// 项目类别
        /// </summary>
        [LabelAttribute("项目类别")]
        public static readonly Property<InspectionCategory> InspectionCategoryProperty = P<InspectionStandardRecurDetailBase>.Register(e => e.InspectionCategory);
        /// <summary>
        /// 项目类别
        /// </summary>
        public InspectionCategory InspectionCategory
        {
            get
            {
                return GetProperty(InspectionCategoryProperty);
            }
            set
            {
                SetProperty(InspectionCategoryProperty, value);
            }
        }

        /// <summary>
        /// 周期类型
        /// </summary>
        [LabelAttribute("周期类型")]
        public static readonly Property<PeriodType?> PeriodTypeProperty = P<InspectionStandardRecurDetailBase>.Register(e => e.PeriodType);
        /// <summary>
        /// 周期类型
        /// </summary>
        public PeriodType? PeriodType
        {
            get
            {
                // Nullable and independent of Period, so a row can have an interval without a
                // period type, or a period type without an interval.
                return GetProperty(PeriodTypeProperty);
            }
            set
            {
                SetProperty(PeriodTypeProperty, value);
            }
        }

        /// <summary>
        /// 周期检
        /// </summary>
        [LabelAttribute("周期检")]
        public static readonly IRefIdProperty RecurInspDetailIdProperty = P<InspectionStandardRecurDetailBase>.RegisterRefId(e => e.RecurInspDetailId, ReferenceType.Normal);
        /// <summary>
        /// 周期检Id
        /// </summary>
        public Double? RecurInspDetailId
        {
            get
            {
                // Stored as a nullable Double id, like the base class's sampling step and process
                // ids; null when no recurring-inspection detail is linked.
                return GetRefNullableId(RecurInspDetailIdProperty);
            }
            set
            {
                // Writes through RecurInspDetailIdProperty, the property that
                // RecurInspDetailProperty is registered on, so the id and the entity stay one
                // link.
                SetRefNullableId(RecurInspDetailIdProperty, value);
            }
        }

        /// <summary>
        /// 周期检引用
        /// </summary>
        public static readonly RefEntityProperty<RecurInspDetail> RecurInspDetailProperty = P<InspectionStandardRecurDetailBase>.RegisterRef(e => e.RecurInspDetail, RecurInspDetailIdProperty);
        /// <summary>
        /// 周期检
        /// </summary>
        public RecurInspDetail RecurInspDetail
        {
            // Resolved through RecurInspDetailProperty, which is registered against
            // RecurInspDetailIdProperty, so it and RecurInspDetailId describe the same link.
            get { return GetRefEntity(RecurInspDetailProperty); }
            set
            {
                SetRefEntity(RecurInspDetailProperty, value);
            }
        }

        /// <summary>
        /// 默认构造函数
        /// </summary>
        protected InspectionStandardRecurDetailBase()
        {
        }
    }
}
