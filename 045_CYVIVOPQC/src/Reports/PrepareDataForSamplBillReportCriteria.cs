/*
 * Holds the filters for the process sampling-inspection pass-rate query: optional item, quality
 * category, workshop, line, work group and process references, plus an inspection date range. Each
 * reference id is nullable, so any filter left unset stays null. The constructor starts the range
 * at the current year and then attaches a change handler, which caps custom ranges at one year by
 * resetting the end and throwing. Fetch passes the whole criteria object to
 * PqcBillReportController, and its GetPrepareDataForSamplBillReportRecord supplies the returned
 * entity list.
 */
using System;
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.Resources.Enterprises;

using CYVIVO.Tech.Processs;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.WipResources;
using CYVIVO.ObjectModel;

namespace CYVIVO.PQC.Reports
{
    /// <summary>
    /// 过程抽检合格率数据准备
    /// </summary>
    [Serializable]
    [QueryEntity, Label("过程抽检合格率")]
    public class PrepareDataForSamplBillReportCriteria : Criteria
    {
        #region Reference Properties

        /// <summary>
        /// 物料
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty =
            RegisterRefId<PrepareDataForSamplBillReportCriteria, double>(e => e.ItemId, ReferenceType.Normal);

        /// <summary>
        /// 物料
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = RegisterRef<PrepareDataForSamplBillReportCriteria, CYVIVO.Items.Item>(e => e.Item, ItemIdProperty);
        /// <summary>
        /// Nullable item filter; null means no item was chosen.
        /// </summary>
        public double? ItemId
        {
            get
            {
                return GetRefNullableId(ItemIdProperty);
            }
            set
            {
                SetRefNullableId(ItemIdProperty, value);
            }
        }
        /// <summary>
        /// Item entity for the filter, registered against ItemIdProperty so it shares the stored
        /// reference with ItemId.
        /// </summary>
        public CYVIVO.Items.Item Item
        {
            get
            {
                return GetRefEntity<CYVIVO.Items.Item>(ItemProperty);
            }
            set
            {
                SetRefEntity(ItemProperty, value);
            }
        }



        /// <summary>
        /// 分类
        /// </summary>
        [Label("质量分类")]
        public static readonly IRefIdProperty ItemCategoryIdProperty =
            RegisterRefId<PrepareDataForSamplBillReportCriteria, double>(e => e.ItemCategoryId, ReferenceType.Normal);

        /// <summary>
        /// 分类
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Items.ItemCategory> ItemCategoryProperty = RegisterRef<PrepareDataForSamplBillReportCriteria, CYVIVO.Items.ItemCategory>(e => e.ItemCategory, ItemCategoryIdProperty);
        /// <summary>
        /// Nullable quality-category filter; its label reads 质量分类 although the summary says only
        /// 分类.
        /// </summary>
        public double? ItemCategoryId
        {
            get
            {
                return GetRefNullableId(ItemCategoryIdProperty);
            }
            set
            {
                SetRefNullableId(ItemCategoryIdProperty, value);
            }
        }
        public CYVIVO.Items.ItemCategory ItemCategory
        {
            get
            {
                return GetRefEntity<CYVIVO.Items.ItemCategory>(ItemCategoryProperty);
            }
            set
            {
                SetRefEntity(ItemCategoryProperty, value);
            }
        }

        /// <summary>
        /// 车间
        /// </summary>
        [Label("车间")]
        public static readonly IRefIdProperty WorkShopIdProperty =
            RegisterRefId<PrepareDataForSamplBillReportCriteria, double>(e => e.WorkShopId, ReferenceType.Normal);
        /// <summary>
        /// 车间
        /// </summary>
        public static readonly RefEntityProperty<Enterprise> WorkShopProperty = RegisterRef<PrepareDataForSamplBillReportCriteria, Enterprise>(e => e.WorkShop, WorkShopIdProperty);
        /// <summary>
        /// Unlike the report entity, where WorkShopId is a plain double, the workshop filter here
        /// is nullable so it can be left open.
        /// </summary>
        public double? WorkShopId
        {
            get
            {
                return GetRefNullableId(WorkShopIdProperty);
            }
            set
            {
                SetRefNullableId(WorkShopIdProperty, value);
            }
        }
        public Enterprise WorkShop
        {
            get
            {
                return GetRefEntity<Enterprise>(WorkShopProperty);
            }
            set
            {
                SetRefEntity(WorkShopProperty, value);
            }
        }

        /// <summary>
        /// 产线
        /// </summary>
        [Label("产线")]
        public static readonly IRefIdProperty LineIdProperty =
            RegisterRefId<PrepareDataForSamplBillReportCriteria, double>(e => e.LineId, ReferenceType.Normal);
        /// <summary>
        /// 产线
        /// </summary>
        public static readonly RefEntityProperty<WipResource> LineProperty = RegisterRef<PrepareDataForSamplBillReportCriteria, WipResource>(e => e.Line, LineIdProperty);
        /// <summary>
        /// Nullable production line filter, matching the non-nullable LineId of the report rows.
        /// </summary>
        public double? LineId
        {
            get
            {
                return GetRefNullableId(LineIdProperty);
            }
            set
            {
                SetRefNullableId(LineIdProperty, value);
            }
        }
        public WipResource Line
        {
            get
            {
                return GetRefEntity<WipResource>(LineProperty);
            }
            set
            {
                SetRefEntity(LineProperty, value);
            }
        }



        /// <summary>
        /// 班组
        /// </summary>
        [Label("班组")]
        public static readonly IRefIdProperty WorkGroupIdProperty =
            RegisterRefId<PrepareDataForSamplBillReportCriteria, double>(e => e.WorkGroupId, ReferenceType.Normal);
        /// <summary>
        /// 班组
        /// </summary>
        public static readonly RefEntityProperty<WorkGroup> WorkGroupProperty = RegisterRef<PrepareDataForSamplBillReportCriteria, WorkGroup>(e => e.WorkGroup, WorkGroupIdProperty);
        /// <summary>
        /// Nullable work group filter; null leaves the work group unrestricted on this object.
        /// </summary>
        public double? WorkGroupId
        {
            get
            {
                return GetRefNullableId(WorkGroupIdProperty);
            }
            set
            {
                SetRefNullableId(WorkGroupIdProperty, value);
            }
        }
        public WorkGroup WorkGroup
        {
            get
            {
                return GetRefEntity<WorkGroup>(WorkGroupProperty);
            }
            set
            {
                SetRefEntity(WorkGroupProperty, value);
            }
        }


        /// <summary>
        /// 工序
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty =
            RegisterRefId<PrepareDataForSamplBillReportCriteria, double>(e => e.ProcessId, ReferenceType.Normal);
        /// <summary>
        /// 工序
        /// </summary>
        public static readonly RefEntityProperty<Process> ProcessProperty = RegisterRef<PrepareDataForSamplBillReportCriteria, Process>(e => e.Process, ProcessIdProperty);
        /// <summary>
        /// Nullable process filter, mirroring the nullable ProcessId of the report entity.
        /// </summary>
        public double? ProcessId
        {
            get
            {
                return GetRefNullableId(ProcessIdProperty);
            }
            set
            {
                SetRefNullableId(ProcessIdProperty, value);
            }
        }
        public Process Process
        {
            get
            {
                return GetRefEntity<Process>(ProcessProperty);
            }
            set
            {
                SetRefEntity(ProcessProperty, value);
            }
        }

       

        #endregion

        /// <summary>
        /// The inspection date filter is a DateRange object, not a pair of dates, so its bounds and
        /// range type change through the object's own properties and change events.
        /// </summary>
        [Label("检验时间")]
        public static readonly Property<DateRange> InspectionDateProperty = P<PrepareDataForSamplBillReportCriteria>.Register<DateRange>(e => e.InspectionDate);
        /// <summary>
        /// The constructor replaces this value and subscribes to it; a DateRange assigned later
        /// through this setter does not get the handler, so its one-year cap is not enforced.
        /// </summary>
        public DateRange InspectionDate
        {
            get
            {
                return GetProperty<DateRange>(InspectionDateProperty);
            }
            set
            {
                SetProperty(InspectionDateProperty, value);
            }
        }


        /// <summary>
        /// Order matters: the range type and allowed types are set before the handler is attached,
        /// so setup never runs the one-year validation.
        /// </summary>
        public PrepareDataForSamplBillReportCriteria()
        {
            InspectionDate = new DateRange();
            // The default CurrentYear type is not Custom, so ValidateValue returns at once for it
            // and the cap only applies once the user picks a custom range.
            InspectionDate.DateRangeType = DateRangeType.CurrentYear;
            // Flags combined with bitwise OR list the range types offered for this filter, from
            // whole years down to single hours.
            InspectionDate.AllowDateRangeType = DateRangeType.ByYear | DateRangeType.ByQuarter | DateRangeType.ByMonth | DateRangeType.ByWeek | DateRangeType.ByDay | DateRangeType.ByHour;
            // Ties the validation to changes made on this particular DateRange instance.
            InspectionDate.PropertyChanged += InspectionDate_PropertyChanged;
        }

        /// <summary>
        /// 当检验日期开始或结束时间值改变时,即时校验检验日期时间范围:
        /// 1. 校验:时间范围最多设置为1年
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InspectionDate_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only changes to the begin or end value start a check; changing DateRangeType by
            // itself does not.
            if (e.PropertyName == DateRange.BeginValueProperty.Name || e.PropertyName == DateRange.EndValueProperty.Name)
            {
                this.ValidateValue(e.PropertyName);
            }
        }

        /// <summary>
        /// Runs only when both bounds are set and the range type is Custom; during initialisation a
        /// bound can still be empty, and then it returns without checking.
        /// </summary>
        private void ValidateValue(string propertyName)
        {
            //初始化的时候还有为空的情况
            if (!this.InspectionDate.BeginValue.HasValue || !this.InspectionDate.EndValue.HasValue || this.InspectionDate.DateRangeType != DateRangeType.Custom)
                return;

            // The check is strict: with the begin at day D, an end exactly one year later passes
            // because begin.AddYears(1) equals the end, while one more day makes begin.AddYears(1)
            // smaller than the end and the range is rejected.
            if ((propertyName == DateRange.DateRangeTypeProperty.Name || propertyName == DateRange.BeginValueProperty.Name || propertyName == DateRange.EndValueProperty.Name)
                && this.InspectionDate.BeginValue.HasValue && this.InspectionDate.EndValue.HasValue && this.InspectionDate.BeginValue.Value.AddYears(1) < this.InspectionDate.EndValue.Value)
            {
                //还原
                this.InspectionDate.EndValue = this.InspectionDate.BeginValue;
                // The end is reset before the throw, so the range is left with a zero span and no
                // longer breaks the cap; the message goes through L10N() before it reaches the
                // caller.
                throw new InvalidOperationException("检验时间范围跨度最大只能是1年".L10N());
            }
        }

        /// <summary>
        /// Fetch hands over the criteria itself, so every filter property above is available to the
        /// controller when the query runs.
        /// </summary>
        protected override EntityList Fetch()
        {
            // Resolves PqcBillReportController from Service on each fetch and returns its result
            // unchanged.
            return Service.Resolve<PqcBillReportController>().GetPrepareDataForSamplBillReportRecord(this);
        }


    }


}
