/*
 * Defines a root entity that ties a work order number to a scheduling record, storing the order
 * number, a nullable SchedulingId reference, an AssociatedId, the process name, a proportion kept
 * both as a decimal and as a string, and a combined-batch flag. Each stored field is a static
 * registered property, and its instance accessor reads and writes through GetProperty/SetProperty
 * rather than a backing field. The remaining properties are registered with RegisterView over
 * paths that go through the Scheduling reference, so their values come from the linked scheduling,
 * its work order or its item. AssociatedPlanConfig maps all of these onto one table.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.ProductionSchedulings
{
    /// <summary>
    /// 关联排产
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("关联排产")]
    public class AssociatedPlan : CYVIVO.Domain.DataEntity
    {
        #region Property
        /// <summary>
        /// 工单号
        /// </summary>
        [Label("工单号")]
        public static readonly Property<String> OrderNoProperty = P<AssociatedPlan>.Register(e => e.OrderNo);

        #region 属性 OrderNo : String

        /// <summary>
        /// 获取或设置 工单号 的值
        /// </summary>
        public String OrderNo
        {
            // Reads through the registered OrderNoProperty, so the value lives in the entity's
            // property store and any metadata attached to that registration applies.
            get { return GetProperty(OrderNoProperty); }
            // Writes through SetProperty, so the change is recorded against OrderNoProperty rather
            // than a plain field.
            set { SetProperty(OrderNoProperty, value); }
        }

        #endregion

        /// <summary>
        /// 排产数据Id
        /// </summary>
        [Label("排产数据Id")]
        public static readonly IRefIdProperty SchedulingIdProperty = P<AssociatedPlan>.RegisterRefId(e => e.SchedulingId, ReferenceType.Normal);

        #region 属性 SchedulingId : double?

        /// <summary>
        /// 获取或设置 排产数据Id 的值
        /// </summary>
        public double? SchedulingId
        {
            // The id from GetRefId is cast to double?, so this reference id can be null when no
            // scheduling is linked.
            get { return (double?)GetRefId(SchedulingIdProperty); }
            // Scheduling below is registered on this same id property, so setting the id changes
            // which scheduling that reference resolves to.
            set { SetRefId(SchedulingIdProperty, value); }
        }

        #endregion

        /// <summary>
        /// Pairs the Scheduling entity with SchedulingIdProperty; every view property further down
        /// reads its value along a path that starts at this reference.
        /// </summary>
        public static readonly RefEntityProperty<SchedulingBase> SchedulingProperty = P<AssociatedPlan>.RegisterRef(e => e.Scheduling, SchedulingIdProperty);

        #region 引用属性 Scheduling : SchedulingBase.

        /// <summary>
        /// 获取或设置 排产数据 引用实体对象 **排产数据Id** 的引用实体对象
        /// </summary>
        public SchedulingBase Scheduling
        {
            // Resolves the SchedulingBase for the current SchedulingId through the reference
            // registration above.
            get { return GetRefEntity(SchedulingProperty); }
            // Assigns through SetRefEntity on the reference that is paired with
            // SchedulingIdProperty.
            set { SetRefEntity(SchedulingProperty, value); }
        }

        #endregion

        /// <summary>
        /// 关联排产Id
        /// </summary>
        [Label("关联排产Id")]
        public static readonly Property<double> AssociatedIdProperty = P<AssociatedPlan>.Register(e => e.AssociatedId);

        #region 属性 AssociatedId : double

        /// <summary>
        /// 获取或设置 关联排产Id 的值
        /// </summary>
        public double AssociatedId
        {
            // AssociatedId is registered with Register, not RegisterRefId, so it is a plain
            // non-nullable number and no entity is resolved from it here.
            get { return GetProperty(AssociatedIdProperty); }
            // Written like any stored field; nothing in this class checks it against SchedulingId.
            set { SetProperty(AssociatedIdProperty, value); }
        }

        #endregion

        /// <summary>
        /// 工序
        /// </summary>
        [Label("工序")]
        public static readonly Property<String> ProcessNameProperty = P<AssociatedPlan>.Register(e => e.ProcessName);

        #region 属性 ProcessName : String

        /// <summary>
        /// 获取或设置 工序 的值
        /// </summary>
        public String ProcessName
        {
            // The process name is stored on this row itself and is not taken from the linked
            // scheduling.
            get { return GetProperty(ProcessNameProperty); }
            set { SetProperty(ProcessNameProperty, value); }
        }

        #endregion

        /// <summary>
        /// 关联占比
        /// </summary>
        [Label("关联占比")]
        public static readonly Property<Decimal> ProportionProperty = P<AssociatedPlan>.Register(e => e.Proportion);

        #region 属性 Proportion : Decimal

        /// <summary>
        /// 获取或设置 关联占比 的值
        /// </summary>
        public Decimal Proportion
        {
            // Stored as a Decimal; nothing in this class computes it or keeps it in step with
            // ProportionValue.
            get { return GetProperty(ProportionProperty); }
            // Setting this does not update ProportionValue, and setting ProportionValue does not
            // update this.
            set { SetProperty(ProportionProperty, value); }
        }

        #endregion

        /// <summary>
        /// 是否合批
        /// </summary>
        [Label("是否合批")]
        public static readonly Property<Boolean> CombinedBatchProperty = P<AssociatedPlan>.Register(e => e.CombinedBatch);

        #region 属性 CombinedBatch : Boolean

        /// <summary>
        /// 获取或设置 是否合批 的值
        /// </summary>
        public Boolean CombinedBatch
        {
            // Non-nullable Boolean, so the flag always reads as true or false.
            get { return GetProperty(CombinedBatchProperty); }
            set { SetProperty(CombinedBatchProperty, value); }
        }

        #endregion

        /// <summary>
        /// 关联占比
        /// </summary>
        [Label("关联占比")]
        public static readonly Property<String> ProportionValueProperty = P<AssociatedPlan>.Register(e => e.ProportionValue);

        #region 属性 ProportionValue : String

        /// <summary>
        /// 获取或设置 关联占比 的值
        /// </summary>
        public String ProportionValue
        {
            // Carries the same label as Proportion but is a separate string property that is read
            // and written on its own.
            get { return GetProperty(ProportionValueProperty); }
            set { SetProperty(ProportionValueProperty, value); }
        }

        #endregion

        /// <summary>
        /// 排产单号
        /// </summary>
        [Label("排产单号")]
        public static readonly Property<String> SchedulingNoProperty = P<AssociatedPlan>.RegisterView(e => e.SchedulingNo, p => p.Scheduling.No);

        #region 属性 SchedulingNo : String
        /// <summary>
        /// 获取 排产单号 的值
        /// </summary>
        public String SchedulingNo
        {
            // View of Scheduling.No; this class gives it no setter, so the number can only change
            // on the scheduling.
            get { return GetProperty(SchedulingNoProperty); }
        }
        #endregion
        /// <summary>
        /// 数量
        /// </summary>
        [Label("数量")]
        public static readonly Property<Decimal> SchedulingQtyProperty = P<AssociatedPlan>.RegisterView(e => e.SchedulingQty, p => p.Scheduling.Qty);

        #region 属性 SchedulingQty : Decimal
        /// <summary>
        /// 获取 数量 的值
        /// </summary>
        public Decimal SchedulingQty
        {
            // View of the linked scheduling's Qty, read-only here.
            get { return GetProperty(SchedulingQtyProperty); }
        }
        #endregion
        /// <summary>
        /// 工单数量
        /// </summary>
        [Label("工单数量")]
        public static readonly Property<Decimal> OrderyQtyProperty = P<AssociatedPlan>.RegisterView(e => e.OrderyQty, p => p.Scheduling.WorkOrder.OrderQty);

        #region 属性 OrderyQty : Decimal
        /// <summary>
        /// 获取 工单数量 的值
        /// </summary>
        public Decimal OrderyQty
        {
            // The path goes two references deep, Scheduling.WorkOrder.OrderQty, so it needs both
            // the scheduling and that scheduling's work order.
            get { return GetProperty(OrderyQtyProperty); }
        }
        #endregion
        /// <summary>
        /// 生产进度
        /// </summary>
        [Label("生产进度")]
        public static readonly Property<String> ProductionProperty = P<AssociatedPlan>.RegisterView(e => e.Production, p => p.Scheduling.Production);

        #region 属性 Production : String
        /// <summary>
        /// 获取 生产进度 的值
        /// </summary>
        public String Production
        {
            // View of the scheduling's Production text, read-only here.
            get { return GetProperty(ProductionProperty); }
        }
        #endregion
        /// <summary>
        /// 已报工数
        /// </summary>
        [Label("已报工数")]
        public static readonly Property<Decimal> ReportingQtyProperty = P<AssociatedPlan>.RegisterView(e => e.ReportingQty, p => p.Scheduling.ReportingQty);

        #region 属性 ReportingQty : Decimal
        /// <summary>
        /// 获取 已报工数 的值
        /// </summary>
        public Decimal ReportingQty
        {
            // View of the scheduling's ReportingQty, read-only here.
            get { return GetProperty(ReportingQtyProperty); }
        }
        #endregion
        /// <summary>
        /// 计划开始日期
        /// </summary>
        [Label("计划开始日期")]
        public static readonly Property<DateTime?> StartPlanDateProperty = P<AssociatedPlan>.RegisterView(e => e.StartPlanDate, p => p.Scheduling.StartPlanDate);

        #region 属性 StartPlanDate : DateTime?
        /// <summary>
        /// 获取 计划开始日期 的值
        /// </summary>
        public DateTime? StartPlanDate
        {
            // Nullable view of the scheduling's planned start date.
            get { return GetProperty(StartPlanDateProperty); }
        }
        #endregion
        /// <summary>
        /// 计划结束日期
        /// </summary>
        [Label("计划结束日期")]
        public static readonly Property<DateTime?> EndPlanDateProperty = P<AssociatedPlan>.RegisterView(e => e.EndPlanDate, p => p.Scheduling.EndPlanDate);

        #region 属性 EndPlanDate : DateTime?
        /// <summary>
        /// 获取 计划结束日期 的值
        /// </summary>
        public DateTime? EndPlanDate
        {
            // Nullable view of the scheduling's planned end date.
            get { return GetProperty(EndPlanDateProperty); }
        }
        #endregion
        /// <summary>
        /// 簇绒开始日期
        /// </summary>
        [Label("簇绒开始日期")]
        public static readonly Property<DateTime?> TuftedStartDateProperty = P<AssociatedPlan>.RegisterView(e => e.TuftedStartDate, p => p.Scheduling.TuftedStartDate);

        #region 属性 TuftedStartDate : DateTime?

        /// <summary>
        /// 获取或设置 簇绒开始日期 的值
        /// </summary>
        public DateTime? TuftedStartDate
        {
            // Registered as a view over Scheduling.TuftedStartDate like the properties above, but
            // unlike those this accessor also exposes a setter.
            get { return GetProperty(TuftedStartDateProperty); }
            // Writes via SetProperty on the same view registration that the getter reads.
            set { SetProperty(TuftedStartDateProperty, value); }
        }

        #endregion
        /// <summary>
        /// 簇绒结束日期
        /// </summary>
        [Label("簇绒结束日期")]
        public static readonly Property<DateTime?> TuftedEndDateProperty = P<AssociatedPlan>.RegisterView(e => e.TuftedEndDate, p => p.Scheduling.TuftedEndDate);

        #region 属性 TuftedEndDate : DateTime?

        /// <summary>
        /// 获取或设置 簇绒结束日期 的值
        /// </summary>
        public DateTime? TuftedEndDate
        {
            // Same view-with-setter shape as TuftedStartDate, over Scheduling.TuftedEndDate.
            get { return GetProperty(TuftedEndDateProperty); }
            // Writes via SetProperty on the view registration TuftedEndDateProperty.
            set { SetProperty(TuftedEndDateProperty, value); }
        }

        #endregion
        /// <summary>
        /// 合同号
        /// </summary>
        [Label("合同号")]
        public static readonly Property<String> ContractNoProperty = P<AssociatedPlan>.RegisterView(e => e.ContractNo, p => p.Scheduling.ContractNo);

        #region 属性 ContractNo : String
        /// <summary>
        /// 获取 合同号 的值
        /// </summary>
        public String ContractNo
        {
            // View of the scheduling's contract number, read-only here.
            get { return GetProperty(ContractNoProperty); }
        }
        #endregion
        /// <summary>
        /// 合同行号
        /// </summary>
        [Label("合同行号")]
        public static readonly Property<String> ContractLineNoProperty = P<AssociatedPlan>.RegisterView(e => e.ContractLineNo, p => p.Scheduling.ContractLineNo);

        #region 属性 ContractLineNo : String
        /// <summary>
        /// 获取 合同行号 的值
        /// </summary>
        public String ContractLineNo
        {
            // View of the scheduling's contract line number, read-only here.
            get { return GetProperty(ContractLineNoProperty); }
        }
        #endregion
        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<String> ItemCodeProperty = P<AssociatedPlan>.RegisterView(e => e.ItemCode, p => p.Scheduling.Item.Code);

        #region 属性 ItemCode : String
        /// <summary>
        /// 获取 物料编码 的值
        /// </summary>
        public String ItemCode
        {
            // Path goes through the scheduling to its Item, so the item code depends on both
            // references.
            get { return GetProperty(ItemCodeProperty); }
        }
        #endregion
        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<String> ItemNameProperty = P<AssociatedPlan>.RegisterView(e => e.ItemName, p => p.Scheduling.Item.Name);

        #region 属性 ItemName : String
        /// <summary>
        /// 获取 物料名称 的值
        /// </summary>
        public String ItemName
        {
            // Item name, taken along the same Scheduling.Item path as ItemCode.
            get { return GetProperty(ItemNameProperty); }
        }
        #endregion
        /// <summary>
        /// 草丝用量
        /// </summary>
        [Label("草丝用量")]
        public static readonly Property<Decimal> GrassSilkQtyProperty = P<AssociatedPlan>.RegisterView(e => e.GrassSilkQty, p => p.Scheduling.GrassSilkQty);

        #region 属性 GrassSilkQty : Decimal
        /// <summary>
        /// 获取 草丝用量 的值
        /// </summary>
        public Decimal GrassSilkQty
        {
            // View of the scheduling's GrassSilkQty, read-only here.
            get { return GetProperty(GrassSilkQtyProperty); }
        }
        #endregion
        #endregion


    }
}
