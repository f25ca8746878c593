/*
 * Holds query criteria for stage record logs and the table mapping of StageRecordLog itself. A new
 * criteria starts with an InspectionDate range set to day precision and an open end. The caller
 * then fills in bill number, inspection type, item, supplier and inspection item name as needed.
 * Fetch hands the whole criteria to StageRecordController.GetStageRecordLogs, resolved from
 * AppRuntime.Service, so the filtering itself happens there. StageRecordLogConfig maps the log
 * entity to QMS_STAGE_REC_LOG, with seven reference id columns marked IgnoreFK and a remark of
 * length 2000.
 */
using System;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.Common;
using CYVIVO.QMS.SamplingPlans;
using CYVIVO.ObjectModel;
using CYVIVO.Items;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Core.Inspections;

namespace CYVIVO.QMS.StageRecords
{
    [Serializable]
    [Label("抽样转移记录查询实体")]
    [QueryEntity]
    public class StageRecordLogCriteria : Criteria
    {
        /// <summary>
        /// InspectionDate is created here, so it is not null on a new instance and callers can set
        /// its bounds without first assigning a DateRange.
        /// </summary>
        public StageRecordLogCriteria() {

            this.InspectionDate = new DateRange();
            // Day precision and the OpenEnd range type are the defaults a fresh query starts with;
            // both can be changed on the range afterwards.
            this.InspectionDate.DateTimePart = DateTimePart.Day;
            this.InspectionDate.DateRangeType = DateRangeType.OpenEnd;
        }


        [Label("检验单号")]
        public static readonly Property<string> BillNoProperty = P<StageRecordLogCriteria>
            .Register(e => e.BillNo);
        /// <summary>
        /// 检验单号
        /// </summary>
        public string BillNo
        {
            get { return GetProperty(BillNoProperty); }
            set { this.SetProperty(BillNoProperty, value); }
        }

        /// <summary>
        /// Nullable, so leaving it unset passes no inspection type to the controller.
        /// </summary>
        [Label("数据来源")]
        public static readonly Property<InspectionType?> InspectionTypeProperty = P<StageRecordLogCriteria>
            .Register(e => e.InspectionType);
        /// <summary>
        /// 数据来源
        /// </summary>
        public InspectionType? InspectionType
        {
            get { return GetProperty(InspectionTypeProperty); }
            set { this.SetProperty(InspectionTypeProperty, value); }
        }

        /// <summary>
        /// The item is picked by id through the Item reference, while ItemName is a separate
        /// free-text string; nothing here keeps the two in agreement.
        /// </summary>
        [Label("物料编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<StageRecordLogCriteria>
            .RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        /// <summary>
        /// 物料
        /// </summary>
        public double? ItemId
        {
            get { return GetRefNullableId(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, value); }
        }
        public static readonly RefEntityProperty<Item> ItemProperty
            = P<StageRecordLogCriteria>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<StageRecordLogCriteria>
            .Register(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { this.SetProperty(ItemNameProperty, value); }
        }


        /// <summary>
        /// Same pattern as the item: SupplierId and Supplier select by reference, and SupplierName
        /// is an independent string.
        /// </summary>
        [Label("供应商")]
        public static readonly IRefIdProperty SupplierIdProperty = P<StageRecordLogCriteria>
            .RegisterRefId(e => e.SupplierId, ReferenceType.Normal);
        /// <summary>
        /// 供应商
        /// </summary>
        public double? SupplierId
        {
            get { return GetRefNullableId(SupplierIdProperty); }
            set { SetRefNullableId(SupplierIdProperty, value); }
        }
        public static readonly RefEntityProperty<Supplier> SupplierProperty
            = P<StageRecordLogCriteria>.RegisterRef(e => e.Supplier, SupplierIdProperty);
        public Supplier Supplier
        {
            get { return GetRefEntity(SupplierProperty); }
            set { SetRefEntity(SupplierProperty, value); }
        }

        [Label("供应商名称")]
        public static readonly Property<string> SupplierNameProperty = P<StageRecordLogCriteria>
            .Register(e => e.SupplierName);
        /// <summary>
        /// 供应商名称
        /// </summary>
        public string SupplierName
        {
            get { return GetProperty(SupplierNameProperty); }
            set { this.SetProperty(SupplierNameProperty, value); }
        }

        [Label("项目名称")]
        public static readonly Property<string> InspectionItemNameProperty = P<StageRecordLogCriteria>
            .Register(e => e.InspectionItemName);
        public string InspectionItemName
        {
            get { return GetProperty(InspectionItemNameProperty); }
            set { this.SetProperty(InspectionItemNameProperty, value); }
        }

        [Label("检验时间")]
        public static readonly Property<DateRange> InspectionDateProperty = P<StageRecordLogCriteria>
            .Register(e => e.InspectionDate);
        /// <summary>
        /// 检验时间
        /// </summary>
        public DateRange InspectionDate
        {
            get { return GetProperty(InspectionDateProperty); }
            set { this.SetProperty(InspectionDateProperty, value); }
        }



        /// <summary>
        /// Each call resolves StageRecordController from AppRuntime.Service again and returns
        /// whatever list GetStageRecordLogs builds from this criteria.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<StageRecordController>().GetStageRecordLogs(this);
        }
    }


    /// <summary>
    /// Configures the StageRecordLog entity itself, not the criteria class above it.
    /// </summary>
    class StageRecordLogConfig : EntityConfig<StageRecordLog>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("QMS_STAGE_REC_LOG").MapAllProperties();
            // Each of the seven reference id columns is marked IgnoreFK, so the log can hold these
            // ids without the mapping declaring them as foreign keys.
            Meta.Property(StageRecordLog.ItemIdProperty).ColumnMeta.IgnoreFK();
            Meta.Property(StageRecordLog.SamplingStepIdProperty).ColumnMeta.IgnoreFK();
            Meta.Property(StageRecordLog.TransferRuleIdProperty).ColumnMeta.IgnoreFK();
            Meta.Property(StageRecordLog.SupplierIdProperty).ColumnMeta.IgnoreFK();
            Meta.Property(StageRecordLog.CustomerIdProperty).ColumnMeta.IgnoreFK();
            Meta.Property(StageRecordLog.TransferRuleDetailIdProperty).ColumnMeta.IgnoreFK();
            Meta.Property(StageRecordLog.CurrentStageIdProperty).ColumnMeta.IgnoreFK();

            // Set after MapAllProperties, so the remark column already exists when its length is
            // raised to 2000.
            Meta.Property(StageRecordLog.RemarkProperty).ColumnMeta.HasLength(2000);

            Meta.EnablePhantoms();
        }
    }

}
