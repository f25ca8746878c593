/*
 * Declares the recurring-inspection entities and their search criteria. RecurInspDetail keeps the
 * latest inspection state for each standard detail, and RecurInspDetailRecord adds one row per
 * inspection that points back to its detail through RecurInspDetailId. RecurInspDetailCriteria
 * answers queries by handing itself to RecurInspController.GetRecurDetails. The two Config classes
 * map each entity to its own table with all properties as columns, and only the record table
 * declares an index.
 */
using System;
using CYVIVO.Common;
using CYVIVO.Core.Inspections;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.ItemInspCharacteristicses;

namespace CYVIVO.QMS.RecurInsp
{
    /// <summary>
    /// 定期检验档：每个检验标准明细（按检验环节、供应商或客户）一条，记录最近一次检验及不合格后的连续检验状态。
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(RecurInspDetailCriteria))]
    [Label("定期检验")]
    [DisplayMember("DetailName")]
    public class RecurInspDetail : DataEntity
    {
        /// <summary>
        /// InspNo, BatchNo, InspTime, InspectionResult and InspectorId each hold a single value, so
        /// they can describe only the latest inspection. Earlier inspections exist only as
        /// RecurInspDetailRecord rows.
        /// </summary>
        [Label("最近检验单号")]
        public static readonly Property<string> InspNoProperty = P<RecurInspDetail>.Register(e => e.InspNo);
        public string InspNo
        {
            get { return GetProperty(InspNoProperty); }
            set { SetProperty(InspNoProperty, value); }
        }
        /// <summary>
        /// DetailName is the member named in DisplayMember, so it is the text that stands for this
        /// entity when it is shown.
        /// </summary>
        [Label("检验项目")]
        public static readonly Property<string> DetailNameProperty = P<RecurInspDetail>.Register(e => e.DetailName);
        public string DetailName
        {
            get { return GetProperty(DetailNameProperty); }
            set { SetProperty(DetailNameProperty, value); }
        }
        /// <summary>
        /// Non-nullable, so every row belongs to exactly one inspection stage.
        /// </summary>
        [Label("检验环节")]
        public static readonly Property<InspectionType> InspectionTypeProperty = P<RecurInspDetail>.Register(e => e.InspectionType);
        public InspectionType InspectionType
        {
            get { return GetProperty(InspectionTypeProperty); }
            set { SetProperty(InspectionTypeProperty, value); }
        }
        /// <summary>
        /// StandardDetailId is a plain double with no navigation property. The standard's name and
        /// version sit beside it as text columns on this row.
        /// </summary>
        [Label("检验标准明细")]
        public static readonly Property<double> StandardDetailIdProperty = P<RecurInspDetail>.Register(e => e.StandardDetailId);
        public double StandardDetailId
        {
            get { return GetProperty(StandardDetailIdProperty); }
            set { SetProperty(StandardDetailIdProperty, value); }
        }
        [Label("检验标准")]
        public static readonly Property<string> StandardNameProperty = P<RecurInspDetail>.Register(e => e.StandardName);
        public string StandardName
        {
            get { return GetProperty(StandardNameProperty); }
            set { SetProperty(StandardNameProperty, value); }
        }
        [Label("检验标准版本")]
        public static readonly Property<string> StandardVerProperty = P<RecurInspDetail>.Register(e => e.StandardVer);
        public string StandardVer
        {
            get { return GetProperty(StandardVerProperty); }
            set { SetProperty(StandardVerProperty, value); }
        }
        /// <summary>
        /// Item, supplier and customer ids are all nullable, so a row may carry any of them or
        /// none. This entity has no rule tying them together.
        /// </summary>
        [Label("物料")]
        public static readonly Property<double?> ItemIdProperty = P<RecurInspDetail>.Register(e => e.ItemId);
        public double? ItemId
        {
            get { return GetProperty(ItemIdProperty); }
            set { SetProperty(ItemIdProperty, value); }
        }
        [Label("供应商")]
        public static readonly Property<double?> SupplierIdProperty = P<RecurInspDetail>.Register(e => e.SupplierId);
        public double? SupplierId
        {
            get { return GetProperty(SupplierIdProperty); }
            set { SetProperty(SupplierIdProperty, value); }
        }
        [Label("客户")]
        public static readonly Property<double?> CustomerIdProperty = P<RecurInspDetail>.Register(e => e.CustomerId);
        public double? CustomerId
        {
            get { return GetProperty(CustomerIdProperty); }
            set { SetProperty(CustomerIdProperty, value); }
        }
        /// <summary>
        /// The interval is stored as a PeriodType plus an int Period. Both are non-nullable, so
        /// every row carries some interval.
        /// </summary>
        [Label("间隔类型")]
        public static readonly Property<PeriodType> PeriodTypeProperty = P<RecurInspDetail>.Register(e => e.PeriodType);
        public PeriodType PeriodType
        {
            get { return GetProperty(PeriodTypeProperty); }
            set { SetProperty(PeriodTypeProperty, value); }
        }
        [Label("间隔")]
        public static readonly Property<int> PeriodProperty = P<RecurInspDetail>.Register(e => e.Period);
        public int Period
        {
            get { return GetProperty(PeriodProperty); }
            set { SetProperty(PeriodProperty, value); }
        }
        [Label("最近检验批次")]
        public static readonly Property<string> BatchNoProperty = P<RecurInspDetail>.Register(e => e.BatchNo);
        public string BatchNo
        {
            get { return GetProperty(BatchNoProperty); }
            set { SetProperty(BatchNoProperty, value); }
        }
        /// <summary>
        /// Nullable, so a row that has no inspection yet can leave its time, result and inspector
        /// empty.
        /// </summary>
        [Label("最近检验时间")]
        public static readonly Property<DateTime?> InspTimeProperty = P<RecurInspDetail>.Register(e => e.InspTime);
        public DateTime? InspTime
        {
            get { return GetProperty(InspTimeProperty); }
            set { SetProperty(InspTimeProperty, value); }
        }
        /// <summary>
        /// A plain int kept on the row itself, so the count can be read without counting
        /// RecurInspDetailRecord rows.
        /// </summary>
        [Label("检验次数")]
        public static readonly Property<int> InspCountProperty = P<RecurInspDetail>.Register(e => e.InspCount);
        public int InspCount
        {
            get { return GetProperty(InspCountProperty); }
            set { SetProperty(InspCountProperty, value); }
        }
        /// <summary>
        /// A nullable enum, so an empty result is distinct from every InspectionResult member.
        /// </summary>
        [Label("最近检验结果")]
        public static readonly Property<InspectionResult?> InspectionResultProperty = P<RecurInspDetail>.Register(e => e.InspectionResult);
        public InspectionResult? InspectionResult
        {
            get { return GetProperty(InspectionResultProperty); }
            set { SetProperty(InspectionResultProperty, value); }
        }
        [Label("最近检验人")]
        public static readonly Property<double?> InspectorIdProperty = P<RecurInspDetail>.Register(e => e.InspectorId);
        public double? InspectorId
        {
            get { return GetProperty(InspectorIdProperty); }
            set { SetProperty(InspectorIdProperty, value); }
        }
        /// <summary>
        /// The flag marks that consecutive inspections after a failure are in progress.
        /// LastFailTime is nullable, so it can stay empty on a row that has never failed.
        /// </summary>
        [Label("不合格连续检验中")]
        public static readonly Property<bool> IsFailInspProperty = P<RecurInspDetail>.Register(e => e.IsFailInsp);
        public bool IsFailInsp
        {
            get { return GetProperty(IsFailInspProperty); }
            set { SetProperty(IsFailInspProperty, value); }
        }
        [Label("最近不合格时间")]
        public static readonly Property<DateTime?> LastFailTimeProperty = P<RecurInspDetail>.Register(e => e.LastFailTime);
        public DateTime? LastFailTime
        {
            get { return GetProperty(LastFailTimeProperty); }
            set { SetProperty(LastFailTimeProperty, value); }
        }
    }

    /// <summary>
    /// 定期检验记录：定期检验档每次被检验时写入一条。
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("定期检验记录")]
    public class RecurInspDetailRecord : DataEntity
    {
        /// <summary>
        /// Links the record to its RecurInspDetail by id only. The index declared in
        /// RecurInspDetailRecordConfig serves lookups of all records for one detail.
        /// </summary>
        [Label("定期检验")]
        public static readonly Property<double> RecurInspDetailIdProperty = P<RecurInspDetailRecord>.Register(e => e.RecurInspDetailId);
        public double RecurInspDetailId
        {
            get { return GetProperty(RecurInspDetailIdProperty); }
            set { SetProperty(RecurInspDetailIdProperty, value); }
        }
        [Label("检验单号")]
        public static readonly Property<string> InspNoProperty = P<RecurInspDetailRecord>.Register(e => e.InspNo);
        public string InspNo
        {
            get { return GetProperty(InspNoProperty); }
            set { SetProperty(InspNoProperty, value); }
        }
        /// <summary>
        /// InspTime here, and EmployeeId below, are non-nullable, unlike their counterparts on
        /// RecurInspDetail, so each record must carry a time and an inspector. The result may still
        /// be null.
        /// </summary>
        [Label("检验时间")]
        public static readonly Property<DateTime> InspTimeProperty = P<RecurInspDetailRecord>.Register(e => e.InspTime);
        public DateTime InspTime
        {
            get { return GetProperty(InspTimeProperty); }
            set { SetProperty(InspTimeProperty, value); }
        }
        [Label("检验结果")]
        public static readonly Property<InspectionResult?> InspectionResultProperty = P<RecurInspDetailRecord>.Register(e => e.InspectionResult);
        public InspectionResult? InspectionResult
        {
            get { return GetProperty(InspectionResultProperty); }
            set { SetProperty(InspectionResultProperty, value); }
        }
        /// <summary>
        /// Each record keeps its own PeriodType and Period columns, so the interval written with it
        /// stays on the record even if the detail's interval changes later.
        /// </summary>
        [Label("间隔类型")]
        public static readonly Property<PeriodType> PeriodTypeProperty = P<RecurInspDetailRecord>.Register(e => e.PeriodType);
        public PeriodType PeriodType
        {
            get { return GetProperty(PeriodTypeProperty); }
            set { SetProperty(PeriodTypeProperty, value); }
        }
        [Label("间隔")]
        public static readonly Property<int> PeriodProperty = P<RecurInspDetailRecord>.Register(e => e.Period);
        public int Period
        {
            get { return GetProperty(PeriodProperty); }
            set { SetProperty(PeriodProperty, value); }
        }
        [Label("检验人")]
        public static readonly Property<double> EmployeeIdProperty = P<RecurInspDetailRecord>.Register(e => e.EmployeeId);
        public double EmployeeId
        {
            get { return GetProperty(EmployeeIdProperty); }
            set { SetProperty(EmployeeIdProperty, value); }
        }
        [Label("载入类型")]
        public static readonly Property<RecurLoadType> LoadTypeProperty = P<RecurInspDetailRecord>.Register(e => e.LoadType);
        public RecurLoadType LoadType
        {
            get { return GetProperty(LoadTypeProperty); }
            set { SetProperty(LoadTypeProperty, value); }
        }
    }

    /// <summary>
    /// 定期检验查询条件
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("定期检验查询")]
    public class RecurInspDetailCriteria : Criteria
    {
        /// <summary>
        /// Every filter field is either a string or nullable, so each one can be left unset. The
        /// actual matching happens in GetRecurDetails.
        /// </summary>
        [Label("最近检验单号")]
        public static readonly Property<string> InspNoProperty = P<RecurInspDetailCriteria>.Register(e => e.InspNo);
        public string InspNo
        {
            get { return GetProperty(InspNoProperty); }
            set { SetProperty(InspNoProperty, value); }
        }
        /// <summary>
        /// Nullable counterparts of the entity's non-nullable InspectionType, and below of its
        /// PeriodType, so a search can leave them unselected.
        /// </summary>
        [Label("检验环节")]
        public static readonly Property<InspectionType?> InspectionTypeProperty = P<RecurInspDetailCriteria>.Register(e => e.InspectionType);
        public InspectionType? InspectionType
        {
            get { return GetProperty(InspectionTypeProperty); }
            set { SetProperty(InspectionTypeProperty, value); }
        }
        [Label("检验项目")]
        public static readonly Property<string> DetailNameProperty = P<RecurInspDetailCriteria>.Register(e => e.DetailName);
        public string DetailName
        {
            get { return GetProperty(DetailNameProperty); }
            set { SetProperty(DetailNameProperty, value); }
        }
        [Label("最近检验批次")]
        public static readonly Property<string> BatchNoProperty = P<RecurInspDetailCriteria>.Register(e => e.BatchNo);
        public string BatchNo
        {
            get { return GetProperty(BatchNoProperty); }
            set { SetProperty(BatchNoProperty, value); }
        }
        /// <summary>
        /// The item, supplier and customer filters are nullable ids, matching the nullable ids on
        /// RecurInspDetail.
        /// </summary>
        [Label("物料")]
        public static readonly Property<double?> ItemIdProperty = P<RecurInspDetailCriteria>.Register(e => e.ItemId);
        public double? ItemId
        {
            get { return GetProperty(ItemIdProperty); }
            set { SetProperty(ItemIdProperty, value); }
        }
        [Label("供应商")]
        public static readonly Property<double?> SupplierIdProperty = P<RecurInspDetailCriteria>.Register(e => e.SupplierId);
        public double? SupplierId
        {
            get { return GetProperty(SupplierIdProperty); }
            set { SetProperty(SupplierIdProperty, value); }
        }
        [Label("客户")]
        public static readonly Property<double?> CustomerIdProperty = P<RecurInspDetailCriteria>.Register(e => e.CustomerId);
        public double? CustomerId
        {
            get { return GetProperty(CustomerIdProperty); }
            set { SetProperty(CustomerIdProperty, value); }
        }
        [Label("间隔类型")]
        public static readonly Property<PeriodType?> PeriodTypeProperty = P<RecurInspDetailCriteria>.Register(e => e.PeriodType);
        public PeriodType? PeriodType
        {
            get { return GetProperty(PeriodTypeProperty); }
            set { SetProperty(PeriodTypeProperty, value); }
        }
        [Label("检验人")]
        public static readonly Property<double?> InspectorIdProperty = P<RecurInspDetailCriteria>.Register(e => e.InspectorId);
        public double? InspectorId
        {
            get { return GetProperty(InspectorIdProperty); }
            set { SetProperty(InspectorIdProperty, value); }
        }
        /// <summary>
        /// A single DateRange holds the inspection-time bounds, while the entity's InspTime is one
        /// nullable DateTime.
        /// </summary>
        [Label("检验时间")]
        public static readonly Property<DateRange> InspTimeProperty = P<RecurInspDetailCriteria>.Register(e => e.InspTime);
        public DateRange InspTime
        {
            get { return GetProperty(InspTimeProperty); }
            set { SetProperty(InspTimeProperty, value); }
        }

        /// <summary>
        /// Fetch does no filtering itself. On each call it resolves RecurInspController from
        /// AppRuntime.Service and passes this whole criteria object to GetRecurDetails, whose
        /// EntityList becomes the result.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<RecurInspController>().GetRecurDetails(this);
        }
    }

    /// <summary>
    /// Maps RecurInspDetail to QMS_RECUR_INSP_DETAIL with default column names and enables
    /// phantoms. Unlike the record config, it declares no index.
    /// </summary>
    internal class RecurInspDetailConfig : EntityConfig<RecurInspDetail>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("QMS_RECUR_INSP_DETAIL").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }

    /// <summary>
    /// Phantoms are not enabled for the record table, unlike the detail table.
    /// </summary>
    internal class RecurInspDetailRecordConfig : EntityConfig<RecurInspDetailRecord>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("QMS_RECUR_INSP_RECORD").MapAllProperties();
            // The index on RecurInspDetailId is the only index declared in this file. It serves
            // fetching every record of one detail.
            Meta.Property(RecurInspDetailRecord.RecurInspDetailIdProperty).ColumnMeta.HasIndex();
        }
    }
}
