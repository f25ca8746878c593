/*
 * Holds the filters for the finished-product pass-rate report: item, quality category, production
 * line and an inspection date range. Loading the criteria calls Fetch, which hands this object to
 * OqcBillReportController.GetOqcBillReportRecord. The constructor creates the date range and
 * subscribes to its changes. A custom range whose end lies more than one year after its start is
 * rejected: the end is reset and an exception is thrown.
 */
using System;
using System.ComponentModel;
using CYVIVO.Core.Common;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.WipResources;
using CYVIVO.Utils;

namespace CYVIVO.OQC.Reports
{
    /// <summary>
    /// 成品检验合格率报表查询条件
    /// </summary>
    [QueryEntity]
    [Label("成品检验合格率报表")]
    [DisplayMember(nameof(Item))]
    [Serializable]
    public class PrepareDataForShipBillReportCriteria : Criteria
    {
        /// <summary>
        /// 物料Id
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<PrepareDataForShipBillReportCriteria>.RegisterRefId(e => e.ItemId);

        /// <summary>
        /// 物料
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<PrepareDataForShipBillReportCriteria>.RegisterRef(e => e.Item, ItemIdProperty);
        
        /// <summary>
        /// 物料工时分类Id
        /// </summary>
        [Label("质量分类")]
        public static readonly IRefIdProperty ItemCategoryIdProperty = P<PrepareDataForShipBillReportCriteria>.RegisterRefId(e => e.ItemCategoryId);

        /// <summary>
        /// 物料工时分类
        /// </summary>
        public static readonly RefEntityProperty<ItemCategory> ItemCategoryProperty = P<PrepareDataForShipBillReportCriteria>.RegisterRef(e => e.ItemCategory, ItemCategoryIdProperty);

        /// <summary>
        /// 产线Id
        /// </summary>
        [Label("产线")]
        public static readonly IRefIdProperty LineIdProperty = P<PrepareDataForShipBillReportCriteria>.RegisterRefId(e => e.LineId);

        /// <summary>
        /// 产线
        /// </summary>
        public static readonly RefEntityProperty<WipResource> LineProperty = P<PrepareDataForShipBillReportCriteria>.RegisterRef(e => e.Line, LineIdProperty);

        /// <summary>
        /// 检验时间
        /// </summary>
        [Label("检验时间")]
        public static readonly Property<DateRange> InspectionDateProperty = P<PrepareDataForShipBillReportCriteria>.Register(e => e.InspectionDate);

        /// <summary>
        /// The range starts as the current month. The listed flags limit which range types may be
        /// chosen, and Custom is the only one that ValidateValue checks.
        /// </summary>
        public PrepareDataForShipBillReportCriteria()
        {
            this.InspectionDate = new DateRange { DateRangeType = DateRangeType.CurrentMonth, AllowDateRangeType = DateRangeType.Current | DateRangeType.LastWeek | DateRangeType.ThisWeek | DateRangeType.LastMonth | DateRangeType.CurrentMonth | DateRangeType.Custom };

            // Only this DateRange instance is watched. A range assigned later through the
            // InspectionDate setter gets no handler, so its dates are not checked.
            this.InspectionDate.PropertyChanged += this.InspectionDate_PropertyChanged;
        }

        /// <summary>
        /// Gets or sets 物料Id
        /// </summary>
        public double? ItemId { get => (double?)GetRefNullableId(ItemIdProperty); set => SetRefNullableId(ItemIdProperty, value); }

        /// <summary>
        /// Gets or sets 物料
        /// </summary>
        public Item Item
        {
            get => GetRefEntity<Item>(ItemProperty);
            set => SetRefEntity(ItemProperty, value);
        }

        /// <summary>
        /// Gets or sets 物料工时分类Id
        /// </summary>
        public double? ItemCategoryId { get => (double?)GetRefNullableId(ItemCategoryIdProperty); set => SetRefNullableId(ItemCategoryIdProperty, value); }

        /// <summary>
        /// Gets or sets 物料工时分类
        /// </summary>
        public ItemCategory ItemCategory
        {
            get => GetRefEntity<ItemCategory>(ItemCategoryProperty);
            set => SetRefEntity(ItemCategoryProperty, value);
        }

        /// <summary>
        /// Gets or sets 产线Id
        /// </summary>
        public double? LineId { get => (double?)GetRefNullableId(LineIdProperty); set => SetRefNullableId(LineIdProperty, value); }

        /// <summary>
        /// Gets or sets 产线
        /// </summary>
        public WipResource Line
        {
            get => GetRefEntity<WipResource>(LineProperty);
            set => SetRefEntity(LineProperty, value);
        }

        /// <summary>
        /// Gets or sets 检验时间
        /// </summary>
        public DateRange InspectionDate
        {
            get
            {
                return this.GetProperty(InspectionDateProperty);
            }

            set
            {
                this.SetProperty(InspectionDateProperty, value);
            }
        }

        /// <summary>
        /// Resolves the controller from the service container on each fetch and passes this object,
        /// whose filters and paging info shape the query.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<OqcBillReportController>().GetOqcBillReportRecord(this);
        }

        /// <summary>
        /// Only changes to BeginValue or EndValue are checked; other DateRange property changes are
        /// ignored here.
        /// </summary>
        private void InspectionDate_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "BeginValue" || e.PropertyName == "EndValue")
            {
                this.ValidateValue(e.PropertyName);
            }
        }

        private void ValidateValue(string propertyName)
        {
            // Nothing is checked until both ends are set and the range type is Custom, so preset
            // ranges such as the current month pass untouched.
            if (!this.InspectionDate.BeginValue.HasValue || !this.InspectionDate.EndValue.HasValue || this.InspectionDate.DateRangeType != DateRangeType.Custom)
            {
                return;
            }

            // The limit is strict. An end exactly one year after the begin passes, but one a day
            // later fails, because begin plus one year is then less than end.
            if ((propertyName == "DateRangeType" || propertyName == "BeginValue" || propertyName == "EndValue") &&
                this.InspectionDate.BeginValue.HasValue && this.InspectionDate.EndValue.HasValue &&
                this.InspectionDate.BeginValue.Value.AddYears(1) < this.InspectionDate.EndValue.Value)
            {
                // Resetting the end to the begin raises EndValue again and re-enters ValidateValue
                // with a zero-length range, which passes. The exception then leaves that reset
                // range in place for the caller.
                this.InspectionDate.EndValue = this.InspectionDate.BeginValue;
                // The message is localized through L10N before it is thrown.
                throw new InvalidOperationException("检验时间范围跨度最大只能是1年".L10N());
            }
        }
    }
}
