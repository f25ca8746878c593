/*
 * Defines the row entity behind the incoming inspection report and the criteria object used to
 * query it. The row entity adds a supplier reference to the shared PrepareDataForReport fields and
 * is stored in table IQC_BILL_REPORT, with an index on its inspection date column. The criteria
 * carries optional supplier, item and quality category ids, plus a DateRange that starts on the
 * current month. Fetching passes the whole criteria to
 * IqcBillReportController.GetIqcBillReportRecord, which builds the query from these values. The
 * criteria also watches its own date range and throws when a custom range grows past one year; the
 * controller repeats that check at query time.
 */
using CYVIVO.CSM.Suppliers;
using CYVIVO.Common;
using System;
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.IQC.IqcBills;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.Common;
using CYVIVO.Warehouses;

namespace CYVIVO.IQC.Reports
{
    /// <summary>
    /// 为报表提供数据源的表数据实体
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(PrepareDataForIqcBillReportCriteria))]
    [Label("来料检验报表数据来源表")]
    public class PrepareDataForIqcBillReport : PrepareDataForReport
    {
        #region 属性
        #region 供应商
        /// <summary>
        /// 供应商的属性定义。
        /// </summary>
        [Label("供应商")]
        public static readonly IRefIdProperty SupplierIdProperty = P<PrepareDataForIqcBillReport>.RegisterRefId<double>(e => e.SupplierId);
        /// <summary>
        /// 供应商标识。
        /// </summary>
        public double SupplierId
        {
            // The supplier id is a non-nullable double, and GetReportRecord matches it against the
            // bill's SupplierId.
            get { return GetRefId(SupplierIdProperty); }
            set { SetRefId(SupplierIdProperty, value); }
        }
        /// <summary>
        /// 供应商属性定义。
        /// </summary>
        public static readonly RefEntityProperty<Supplier> SupplierProperty = P<PrepareDataForIqcBillReport>.RegisterRef(e => e.Supplier, SupplierIdProperty);
        /// <summary>
        /// 供应商。
        /// </summary>
        public Supplier Supplier
        {
            get { return GetRefEntity(SupplierProperty); }
            set { SetRefEntity(SupplierProperty, value); }
        }
        #endregion
        #endregion
    }

    /// <summary>
    /// “来料检验报表数据来源表”对应的实体元数据配置
    /// </summary>
    internal class PrepareDataForIqcBillReportConfig : EntityConfig<PrepareDataForIqcBillReport>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("IQC_BILL_REPORT").MapAllProperties();
            Meta.EnablePhantoms();
            // InspectionDate is declared on PrepareDataForReport. Both the range filters and the
            // exact-date lookup in IqcBillReportController filter on this column.
            Meta.Property(PrepareDataForReport.InspectionDateProperty).ColumnMeta.HasIndex();
        }
    }

    /// <summary>
    /// 来料检验报表数据的查询条件。
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("来料批次合格率")]
    public class PrepareDataForIqcBillReportCriteria : Criteria
    {
        public PrepareDataForIqcBillReportCriteria()
        {
            // Each criteria creates its own range object, which the handler below is attached to.
            InspectionDate = new DateRange();
            // New criteria default to the current month, and only the range types named in the
            // next call are allowed.
            InspectionDate.DateRangeType = DateRangeType.本月;
            InspectionDate.AllowDateRangeType = DateRangeType.本周.WithDateRangeTypeSet(DateRangeType.今天, DateRangeType.本月, DateRangeType.上月, DateRangeType.本季度, DateRangeType.本年);
            // The handler is attached only to this initial range; a DateRange assigned later
            // through the InspectionDate setter gets no subscription from this code.
            InspectionDate.PropertyChanged += InspectionDate_PropertyChanged;
        }

        #region 属性
        #region 供应商
        /// <summary>
        /// 供应商的属性定义。
        /// </summary>
        [Label("供应商")]
        public static readonly IRefIdProperty SupplierIdProperty = P<PrepareDataForIqcBillReportCriteria>.RegisterRefId(e => e.SupplierId);

        /// <summary>
        /// 供应商。
        /// </summary>
        public double? SupplierId
        {
            // A null id means no supplier was chosen, and the controller then adds no supplier
            // condition.
            get { return GetRefNullableId<double>(SupplierIdProperty); }
            set { SetRefNullableId(SupplierIdProperty, value); }
        }

        /// <summary>
        /// 供应商。
        /// </summary>
        public static readonly RefEntityProperty<Supplier> SupplierProperty = P<PrepareDataForIqcBillReportCriteria>.RegisterRef(e => e.Supplier, SupplierIdProperty);

        /// <summary>
        /// 供应商。
        /// </summary>
        public Supplier Supplier
        {
            get { return GetRefEntity(SupplierProperty); }
            set { SetRefEntity(SupplierProperty, value); }
        }
        #endregion
        #region 物料
        /// <summary>
        /// 物料的属性定义。
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<PrepareDataForIqcBillReportCriteria>.RegisterRefId(e => e.ItemId);
        /// <summary>
        /// 物料标识。
        /// </summary>
        public double? ItemId
        {
            // As with the supplier, a null item id leaves the item unrestricted in the controller.
            get { return GetRefNullableId<double>(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, value); }
        }
        /// <summary>
        /// 物料属性定义。
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<PrepareDataForIqcBillReportCriteria>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 物料。
        /// </summary>
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }
        #endregion
        #region 质量分类
        /// <summary>
        /// 质量分类的属性定义
        /// </summary>
        [Label("质量分类")]
        public static readonly IRefIdProperty ItemCategoryIdProperty = P<PrepareDataForIqcBillReportCriteria>.RegisterRefId(e => e.ItemCategoryId);
        /// <summary>
        /// 质量分类的值
        /// </summary>
        public double? ItemCategoryId
        {
            // When set, the controller expands this id through a recursive query into the category
            // itself plus every descendant category.
            get { return GetRefNullableId<double>(ItemCategoryIdProperty); }
            set { SetRefNullableId(ItemCategoryIdProperty, value); }
        }

        /// <summary>
        /// 质量分类属性定义
        /// </summary>
        public static readonly RefEntityProperty<ItemCategory> ItemCategoryProperty = P<PrepareDataForIqcBillReportCriteria>.RegisterRef(e => e.ItemCategory, ItemCategoryIdProperty);
        /// <summary>
        /// 质量分类
        /// </summary>
        public ItemCategory ItemCategory
        {
            get { return GetRefEntity(ItemCategoryProperty); }
            set { SetRefEntity(ItemCategoryProperty, value); }
        }
        #endregion
        #region 检验日期
        /// <summary>
        /// 检验时间的属性定义。
        /// </summary>
        [Label("检验时间")]
        public static readonly Property<DateRange> InspectionDateProperty = P<PrepareDataForIqcBillReportCriteria>.Register(e => e.InspectionDate);
        /// <summary>
        /// 检验时间。
        /// </summary>
        public DateRange InspectionDate
        {
            get { return GetProperty(InspectionDateProperty); }
            set { SetProperty(InspectionDateProperty, value); }
        }
        #endregion
        #endregion

        /// <summary>
        /// 开始执行查询的方法
        /// </summary>
        /// <returns>返回<see cref="PrepareDataForIqcBillReport" />集合。</returns>
        protected override EntityList Fetch()
        {
            // The controller is resolved on every fetch and receives this criteria whole, so its
            // paging info and date range travel with it.
            return AppRuntime.Service.Resolve<IqcBillReportController>().GetIqcBillReportRecord(this);
        }

        void InspectionDate_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes to the bounds reach the validation. A change of DateRangeType alone is
            // not forwarded, so switching an existing long range to custom is caught only by the
            // controller's own check.
            if (e.PropertyName == "BeginValue" || e.PropertyName == "EndValue")
            {
                ValidateValue(e.PropertyName);
            }
        }

        // 校验数据
        private void ValidateValue(string propertyName)
        {
            // Nothing is checked until both bounds are set and the range is custom; preset types
            // such as the current month are left alone.
            if (!InspectionDate.BeginValue.HasValue || !InspectionDate.EndValue.HasValue || InspectionDate.DateRangeType != DateRangeType.自定义)
                return;

            // This is the same one-year rule as in the controller: a span of exactly one year
            // passes, and anything longer throws.
            if ((propertyName == "DateRangeType" || propertyName == "BeginValue" || propertyName == "EndValue") &&
                InspectionDate.BeginValue.HasValue &&
                InspectionDate.EndValue.HasValue && InspectionDate.BeginValue.Value.AddYears(1) < InspectionDate.EndValue.Value)
            {
                // Setting EndValue here raises PropertyChanged again. With end equal to begin, the
                // nested check finds no excess and returns, and the exception below then reaches
                // whoever changed the bound.
                InspectionDate.EndValue = InspectionDate.BeginValue;
                throw new InvalidOperationException("检验时间范围跨度最大只能是1年".L10N());
            }

        }
    }
}
