/*
 * Represents one row of a schedule exception analysis report as a serializable root view model,
 * whose conditional query is bound to ScheduleExceptionReportCriteria by the class attribute. The
 * type holds no logic of its own. Each column is a static Property field registered through
 * P<ScheduleExceptionReport>.Register, with a lambda that names its CLR property. That property's
 * getter and setter only forward to GetProperty and SetProperty with the field. Code that builds
 * the report fills the row: exception kind, plan and conflicting plan, order references, item,
 * quantity, resources, delivery dates, plan and neighbouring process times, deviations and
 * material dates.
 */
using CYVIVO.APS.Scheduling.ScheduleExceptionReports.Enums;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.APS.Scheduling.ScheduleExceptionReports
{
    /// <summary>
    /// 排程异常分析表
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(ScheduleExceptionReportCriteria))]
    [Label("排程异常分析表")]
    public class ScheduleExceptionReport : ViewModel
    {
        /// <summary>
        /// Takes no arguments and assigns nothing, so every column stays unset until the code that
        /// builds the report fills it in.
        /// </summary>
        public ScheduleExceptionReport() { }

        /// <summary>
        /// 异常类型
        /// </summary>
        [Label("异常类型")]
        public static readonly Property<ReportExceptionType> ExceptionTypeProperty = P<ScheduleExceptionReport>.Register(e => e.ExceptionType);
        /// <summary>
        /// Typed as the ReportExceptionType enum, so a row's exception kind is always one of that
        /// enum's members rather than free text that filters would have to match by spelling.
        /// </summary>
        public ReportExceptionType ExceptionType { get => this.GetProperty(ExceptionTypeProperty); set => this.SetProperty(ExceptionTypeProperty, value); }

        /// <summary>
        /// 计划单号
        /// </summary>
        [Label("计划单号")]
        public static readonly Property<string> PlanNoProperty = P<ScheduleExceptionReport>.Register(e => e.PlanNo);
        /// <summary>
        /// The plan this row reports on; ConflictPlanNo below names the second plan when a row
        /// involves one.
        /// </summary>
        public string PlanNo { get => this.GetProperty(PlanNoProperty); set => this.SetProperty(PlanNoProperty, value); }

        /// <summary>
        /// 冲突计划单号
        /// </summary>
        [Label("异常冲突计划单号")]
        public static readonly Property<string> ConflictPlanNoProperty = P<ScheduleExceptionReport>.Register(e => e.ConflictPlanNo);
        /// <summary>
        /// Nothing in this type links this value to PlanNo or requires it, so on rows where no
        /// second plan is involved it simply stays unset.
        /// </summary>
        public string ConflictPlanNo { get => this.GetProperty(ConflictPlanNoProperty); set => this.SetProperty(ConflictPlanNoProperty, value); }

        /// <summary>
        /// 销售订单
        /// </summary>
        [Label("销售订单")]
        public static readonly Property<string> SaleOrderProperty = P<ScheduleExceptionReport>.Register(e => e.SaleOrder);
        /// <summary>
        /// Order references here and in the next two columns are kept as plain number strings, not
        /// entity references, so reaching the order itself needs a separate lookup by this text.
        /// </summary>
        public string SaleOrder { get => this.GetProperty(SaleOrderProperty); set => this.SetProperty(SaleOrderProperty, value); }

        /// <summary>
        /// 生产订单
        /// </summary>
        [Label("生产订单")]
        public static readonly Property<string> ProductOrderProperty = P<ScheduleExceptionReport>.Register(e => e.ProductOrder);
        /// <summary>
        /// Copied in as text like SaleOrder; renaming the order elsewhere does not update rows
        /// already built.
        /// </summary>
        public string ProductOrder { get => this.GetProperty(ProductOrderProperty); set => this.SetProperty(ProductOrderProperty, value); }

        /// <summary>
        /// 制程工艺单
        /// </summary>
        [Label("制程工艺单")]
        public static readonly Property<string> ProcessTechOrderProperty = P<ScheduleExceptionReport>.Register(e => e.ProcessTechOrder);
        /// <summary>
        /// Text reference to the process document, held the same way as the two order columns
        /// above.
        /// </summary>
        public string ProcessTechOrder { get => this.GetProperty(ProcessTechOrderProperty); set => this.SetProperty(ProcessTechOrderProperty, value); }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<ScheduleExceptionReport>.Register(e => e.ItemCode);
        /// <summary>
        /// Item code, name and attribute text are stored side by side in the row, so the report can
        /// show them without reading the item again.
        /// </summary>
        public string ItemCode { get => this.GetProperty(ItemCodeProperty); set => this.SetProperty(ItemCodeProperty, value); }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<ScheduleExceptionReport>.Register(e => e.ItemName);
        /// <summary>
        /// Stored independently of ItemCode; the two are only consistent if the builder fills them
        /// from the same item.
        /// </summary>
        public string ItemName { get => this.GetProperty(ItemNameProperty); set => this.SetProperty(ItemNameProperty, value); }

        /// <summary>
        /// 物料属性
        /// </summary>
        [Label("物料属性")]
        public static readonly Property<string> ItemExtPropNameProperty = P<ScheduleExceptionReport>.Register(e => e.ItemExtPropName);
        /// <summary>
        /// Plain text for the item's extra attribute, with no structure imposed by this type.
        /// </summary>
        public string ItemExtPropName { get => this.GetProperty(ItemExtPropNameProperty); set => this.SetProperty(ItemExtPropNameProperty, value); }

        /// <summary>
        /// 计划数量
        /// </summary>
        [Label("计划数量")]
        public static readonly Property<decimal> PlanQtyProperty = P<ScheduleExceptionReport>.Register(e => e.PlanQty);
        /// <summary>
        /// Decimal, unlike the double deviation columns further down, so quantities keep exact
        /// decimal values such as 12.5 without binary rounding.
        /// </summary>
        public decimal PlanQty { get => this.GetProperty(PlanQtyProperty); set => this.SetProperty(PlanQtyProperty, value); }

        /// <summary>
        /// 工艺定额
        /// </summary>
        [Label("工艺定额")]
        public static readonly Property<string> SamProperty = P<ScheduleExceptionReport>.Register(e => e.Sam);
        /// <summary>
        /// Held as a string, not a number, so any arithmetic on this value needs parsing first, and
        /// rows may carry text that is not numeric.
        /// </summary>
        public string Sam { get => this.GetProperty(SamProperty); set => this.SetProperty(SamProperty, value); }

        /// <summary>
        /// 资源编码
        /// </summary>
        [Label("资源编码")]
        public static readonly Property<string> WipResourceCodeProperty = P<ScheduleExceptionReport>.Register(e => e.WipResourceCode);
        /// <summary>
        /// Resource code and name are separate strings; neither is checked against the other here.
        /// </summary>
        public string WipResourceCode { get => this.GetProperty(WipResourceCodeProperty); set => this.SetProperty(WipResourceCodeProperty, value); }

        /// <summary>
        /// 资源名称
        /// </summary>
        [Label("资源名称")]
        public static readonly Property<string> WipResourceNameProperty = P<ScheduleExceptionReport>.Register(e => e.WipResourceName);
        /// <summary>
        /// Display name paired with WipResourceCode above.
        /// </summary>
        public string WipResourceName { get => this.GetProperty(WipResourceNameProperty); set => this.SetProperty(WipResourceNameProperty, value); }

        /// <summary>
        /// 客户交期
        /// </summary>
        [Label("客户交期")]
        public static readonly Property<string> RequireDeliveryProperty = P<ScheduleExceptionReport>.Register(e => e.RequireDelivery);
        /// <summary>
        /// Delivery dates are strings, while the plan times below are DateTime, so comparing a
        /// delivery with PlanEndTime needs parsing and the text format is whatever the builder
        /// wrote.
        /// </summary>
        public string RequireDelivery { get => this.GetProperty(RequireDeliveryProperty); set => this.SetProperty(RequireDeliveryProperty, value); }

        /// <summary>
        /// 内部交期
        /// </summary>
        [Label("工厂交期")]
        public static readonly Property<string> PromiseDeliveryProperty = P<ScheduleExceptionReport>.Register(e => e.PromiseDelivery);
        /// <summary>
        /// Same string form as RequireDelivery; the label calls it the factory delivery date.
        /// </summary>
        public string PromiseDelivery { get => this.GetProperty(PromiseDeliveryProperty); set => this.SetProperty(PromiseDeliveryProperty, value); }

        /// <summary>
        /// 计划开始时间
        /// </summary>
        [Label("计划开始时间")]
        public static readonly Property<DateTime> PlanBeginTimeProperty = P<ScheduleExceptionReport>.Register(e => e.PlanBeginTime);
        /// <summary>
        /// Non-nullable DateTime, so every row carries a start time value, unlike the nullable
        /// neighbouring process times.
        /// </summary>
        public DateTime PlanBeginTime { get => this.GetProperty(PlanBeginTimeProperty); set => this.SetProperty(PlanBeginTimeProperty, value); }

        /// <summary>
        /// 计划结束时间
        /// </summary>
        [Label("计划结束时间")]
        public static readonly Property<DateTime> PlanEndTimeProperty = P<ScheduleExceptionReport>.Register(e => e.PlanEndTime);
        /// <summary>
        /// Also non-nullable; paired with PlanBeginTime to give the planned span of the row's
        /// operation.
        /// </summary>
        public DateTime PlanEndTime { get => this.GetProperty(PlanEndTimeProperty); set => this.SetProperty(PlanEndTimeProperty, value); }

        /// <summary>
        /// 前工序计划开始时间
        /// </summary>
        [Label("前工序计划开始时间")]
        public static readonly Property<DateTime?> FrontProcessBeginTimeProperty = P<ScheduleExceptionReport>.Register(e => e.FrontProcessBeginTime);
        /// <summary>
        /// Nullable, so a row may have no preceding process time; readers must check HasValue
        /// before use.
        /// </summary>
        public DateTime? FrontProcessBeginTime { get => this.GetProperty(FrontProcessBeginTimeProperty); set => this.SetProperty(FrontProcessBeginTimeProperty, value); }

        /// <summary>
        /// 前工序计划结束时间
        /// </summary>
        [Label("前工序计划结束时间")]
        public static readonly Property<DateTime?> FrontProcessEndTimeProperty = P<ScheduleExceptionReport>.Register(e => e.FrontProcessEndTime);
        /// <summary>
        /// Nullable end of the preceding process, set independently of FrontProcessBeginTime, so
        /// one may be present without the other.
        /// </summary>
        public DateTime? FrontProcessEndTime { get => this.GetProperty(FrontProcessEndTimeProperty); set => this.SetProperty(FrontProcessEndTimeProperty, value); }

        /// <summary>
        /// 后工序计划开始时间
        /// </summary>
        [Label("后工序计划开始时间")]
        public static readonly Property<DateTime?> BehindProcessBeginTimeProperty = P<ScheduleExceptionReport>.Register(e => e.BehindProcessBeginTime);
        /// <summary>
        /// Nullable like the front process columns; a row may carry no following process time.
        /// </summary>
        public DateTime? BehindProcessBeginTime { get => this.GetProperty(BehindProcessBeginTimeProperty); set => this.SetProperty(BehindProcessBeginTimeProperty, value); }

        /// <summary>
        /// 后序计划结束时间
        /// </summary>
        [Label("后工序计划结束时间")]
        public static readonly Property<DateTime?> BehindProcessEndTimeProperty = P<ScheduleExceptionReport>.Register(e => e.BehindProcessEndTime);
        /// <summary>
        /// Nullable end of the following process; check HasValue before comparing it with
        /// PlanBeginTime or PlanEndTime.
        /// </summary>
        public DateTime? BehindProcessEndTime { get => this.GetProperty(BehindProcessEndTimeProperty); set => this.SetProperty(BehindProcessEndTimeProperty, value); }

        /// <summary>
        /// 计划偏差天数
        /// </summary>
        [Label("计划偏差天数")]
        public static readonly Property<double> PlanDelayDayProperty = P<ScheduleExceptionReport>.Register(e => e.PlanDelayDay);
        /// <summary>
        /// Double, so a deviation can hold fractions of a day, for example 1.5.
        /// </summary>
        public double PlanDelayDay { get => this.GetProperty(PlanDelayDayProperty); set => this.SetProperty(PlanDelayDayProperty, value); }

        /// <summary>
        /// 进度偏差数量
        /// </summary>
        [Label("进度偏差数量")]
        public static readonly Property<double> ProgressDelayDayProperty = P<ScheduleExceptionReport>.Register(e => e.ProgressDelayDay);
        /// <summary>
        /// Named in days but labelled as a quantity of progress deviation; the value means whatever
        /// the builder puts in it, stored as a double.
        /// </summary>
        public double ProgressDelayDay { get => this.GetProperty(ProgressDelayDayProperty); set => this.SetProperty(ProgressDelayDayProperty, value); }

        /// <summary>
        /// 齐料日期
        /// </summary>
        [Label("齐料日期")]
        public static readonly Property<DateTime?> RawMaterialDateProperty = P<ScheduleExceptionReport>.Register(e => e.RawMaterialDate);
        /// <summary>
        /// Nullable date, so rows for which no full-material date is known can leave it empty.
        /// </summary>
        public DateTime? RawMaterialDate { get => this.GetProperty(RawMaterialDateProperty); set => this.SetProperty(RawMaterialDateProperty, value); }

        /// <summary>
        /// 关键事件完成期
        /// </summary>
        [Label("关键事件完成期")]
        public static readonly Property<DateTime?> CruxCompleteDateProperty = P<ScheduleExceptionReport>.Register(e => e.CruxCompleteDate);
        /// <summary>
        /// Nullable like RawMaterialDate; both are dates only in type, with no check here against
        /// the plan times.
        /// </summary>
        public DateTime? CruxCompleteDate { get => this.GetProperty(CruxCompleteDateProperty); set => this.SetProperty(CruxCompleteDateProperty, value); }

        /// <summary>
        /// 副资源条码
        /// </summary>
        [Label("副资源条码")]
        public static readonly Property<string> SubResourceBarNameProperty = P<ScheduleExceptionReport>.Register(e => e.SubResourceBarName);
        /// <summary>
        /// Sub-resource barcode text, paired with SubResourceName below and stored separately from
        /// the main resource columns.
        /// </summary>
        public string SubResourceBarName { get => this.GetProperty(SubResourceBarNameProperty); set => this.SetProperty(SubResourceBarNameProperty, value); }

        /// <summary>
        /// 副资源名称
        /// </summary>
        [Label("副资源名称")]
        public static readonly Property<string> SubResourceNameProperty = P<ScheduleExceptionReport>.Register(e => e.SubResourceName);
        /// <summary>
        /// Name text for the sub-resource, filled independently of SubResourceBarName.
        /// </summary>
        public string SubResourceName { get => this.GetProperty(SubResourceNameProperty); set => this.SetProperty(SubResourceNameProperty, value); }
    }
}
