/*
 * Holds the filter values for querying the inspection records: number, source number, item and
 * supplier codes and names as free text, an optional inspection type and state, an optional
 * creator reference, and two date ranges. Each value is a managed property kept in the Criteria
 * base's store, and nullable types let a filter stay unset. The constructor gives both date ranges
 * a date-only starting object, so neither is null on a new instance.
 */
using System;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;

namespace CYVIVO.WMS.Inspections
{
    [Serializable]
    [QueryEntity]
    [Label("IQC检验基类查询")]
    public class BaseIqcInspectionCriteria : Criteria
	{

        #region 属性

        /// <summary>
        /// 报检单号
        /// </summary>
        [Label("报检单号")]
        public static readonly Property<string> NoProperty = P<BaseIqcInspectionCriteria>.Register(e => e.No);
        public string No
		{
			get { return GetProperty(NoProperty); }
			set { SetProperty(NoProperty, value); }
		}

        /// <summary>
        /// 来源单号
        /// </summary>
        [Label("来源单号")]
        public static readonly Property<string> SourceNoProperty = P<BaseIqcInspectionCriteria>.Register(e => e.SourceNo);
        /// <summary>
        /// BaseIqcInspection declares no SourceNo or SupplierCode property, so these two filters
        /// are matched against fields outside that class.
        /// </summary>
        public string SourceNo
        {
            get { return GetProperty(SourceNoProperty); }
            set { SetProperty(SourceNoProperty, value); }
        }

        /// <summary>
        /// 检验类型
        /// </summary>
        [Label("检验类型")]
        public static readonly Property<InspectionType?> InspectionTypeProperty = P<BaseIqcInspectionCriteria>.Register(e => e.InspectionType);
        public InspectionType? InspectionType
		{
			get { return GetProperty(InspectionTypeProperty); }
			set { SetProperty(InspectionTypeProperty, value); }
		}

        /// <summary>
        /// 质检状态
        /// </summary>
        [Label("质检状态")]
        public static readonly Property<QuaInspectionState?> QuaInspectionStateProperty = P<BaseIqcInspectionCriteria>.Register(e => e.QuaInspectionState);
        /// <summary>
        /// Nullable, unlike the entity's non-nullable state, so this filter can be left unset.
        /// </summary>
        public QuaInspectionState? QuaInspectionState
        {
            get { return GetProperty(QuaInspectionStateProperty); }
            set { SetProperty(QuaInspectionStateProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<BaseIqcInspectionCriteria>.Register(e => e.ItemCode);
        /// <summary>
        /// A stored string here, not a view as on the entity, so it holds whatever text is entered
        /// for filtering.
        /// </summary>
        public string ItemCode
        {
			get { return GetProperty(ItemCodeProperty); }
			set { SetProperty(ItemCodeProperty, value); }
		}

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<BaseIqcInspectionCriteria>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// 供应商编码
        /// </summary>
        [Label("供应商编码")]
        public static readonly Property<string> SupplierCodeProperty = P<BaseIqcInspectionCriteria>.Register(e => e.SupplierCode);
        public string SupplierCode
		{
			get { return GetProperty(SupplierCodeProperty); }
			set { SetProperty(SupplierCodeProperty, value); }
        }

        /// <summary>
        /// 供应商名称
        /// </summary>
        [Label("供应商名称")]
        public static readonly Property<string> SupplierNameProperty = P<BaseIqcInspectionCriteria>.Register(e => e.SupplierName);
        public string SupplierName
        {
            get { return GetProperty(SupplierNameProperty); }
            set { SetProperty(SupplierNameProperty, value); }
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<BaseIqcInspectionCriteria>.Register<DateRange>(e => e.CreateDate, new PropertyMetadata<DateRange> { DateTimePart = DateTimePart.Date });
        /// <summary>
        /// The registration metadata sets DateTimePart to Date, and the constructor repeats that on
        /// the starting range it assigns.
        /// </summary>
        public DateRange CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }

        /// <summary>
        /// 创建人
        /// </summary>
        [Label("创建人")]
        public static readonly IRefIdProperty CreateByIdProperty = P<BaseIqcInspectionCriteria>.RegisterRefId<double>(e => e.CreateById);
        /// <summary>
        /// Nullable id, so the creator filter can be empty; CreateBy is bound to it through
        /// CreateByProperty.
        /// </summary>
        public double? CreateById
        {
            get { return GetRefNullableId(CreateByIdProperty); }
            set { SetRefNullableId(CreateByIdProperty, value); }
        }
        public static readonly RefEntityProperty<Employee> CreateByProperty = P<BaseIqcInspectionCriteria>.RegisterRef(e => e.CreateBy, CreateByIdProperty);
        public Employee CreateBy
        {
            get { return GetRefEntity(CreateByProperty); }
            set { SetRefEntity(CreateByProperty, value); }
        }
        

        /// <summary>
        /// 检验日期
        /// </summary>
        [Label("检验日期")]
        public static readonly Property<DateRange> AuditDateProperty = P<BaseIqcInspectionCriteria>.Register<DateRange>(e => e.AuditDate, new PropertyMetadata<DateRange> { DateTimePart = DateTimePart.Date });
        /// <summary>
        /// Configured like CreateDate: date-only metadata on the registration and a date-only
        /// starting range from the constructor.
        /// </summary>
        public DateRange AuditDate
        {
            get { return GetProperty(AuditDateProperty); }
            set { SetProperty(AuditDateProperty, value); }
        }

        #endregion
        /// <summary>
        /// Runs on every new instance, so each criteria object starts with both date ranges
        /// present.
        /// </summary>
        public BaseIqcInspectionCriteria()
        {
            QuaInspectionState = QuaInspectionState;
            // Builds a new DateRange here, so a new instance does not share its range object with
            // another; both DateTimePart and DateRangeType are Date.
            CreateDate = new DateRange()
            {
                DateTimePart = DateTimePart.Date,
                DateRangeType = DateRangeType.Date
            };
            // Same date-only setup for the audit date range, also a fresh object per instance.
            AuditDate = new DateRange()
            {
                DateTimePart = DateTimePart.Date,
                DateRangeType = DateRangeType.Date
            };
        }

	}
}
