/*
 * Holds the filters of the production-schedule report, and each filter is stored through a
 * property registered on a static field. UpdateQuerySentences treats the text filters (factory,
 * workshop, resource, product, item, and order or plan numbers) as substrings and ignores them
 * when empty. The two ids narrow results by exact match, DeliveryType picks which date
 * DeliveryRange bounds, and PlanStatus picks one status. ColList gives each instance its own
 * default list of report column labels.
 */
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.APS.Scheduling.ProduceScheduleReports.Enums;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.Resources.ProcessTechTypes;
using System;
using System.Collections.Generic;

namespace CYVIVO.APS.Scheduling.ProduceScheduleReports
{
    /// <summary>
    /// 生产排期报表查询
    /// 实体类文件
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label( Name = "生产排期报表查询" )]
    public class ProduceScheduleReportCriteria : Criteria
    {
        #region 实体属性

        #region LableList
        /// <summary>
        /// LableList
        /// </summary>
        public List<string> ColList { get; set; } = new List<string> { "生产资源", "工厂", "车间", "销售订单", "生产订单",
                                                                        "制程工艺单", "计划单号", "制程工艺", "制程工艺类型", "产品编码", "产品名称", "产品扩展属性",
                                                                        "物料编码","物料名称", "物料扩展属性", "客户编码", "客户名称", "制程路线", "关键事件流程", "工艺定额", "客户交期",
                                                                        "工厂交期", "计划开始时间", "计划结束时间","前工序计划开始时间", "前工序计划结束时间", "后工序计划开始时间", "后工序计划结束时间",
                                                                        "计划偏差天数", "计划状态", "订单数量", "计划数量", "已完成数", "未完成数", "产前事件完成日期",
                                                                        "制程工艺单齐料日期", "计划齐料日期", "生产周期（小时）", "转款时间（秒）", "运输时间（秒）", "分组"};
        #endregion

        #region 工厂
        /// <summary>
        /// 工厂
        /// </summary>
        [Label(Name = "工厂")]
        public static readonly Property<string> FactoryProperty = P<ProduceScheduleReportCriteria>.Register(e => e.Factory);
        /// <summary>
        /// 工厂
        /// </summary>
        public string Factory
        {
            // Matched against the factory code or name; a non-empty value also drops resources
            // that have no factory.
            get { return GetProperty(FactoryProperty); }
            set { this.SetProperty(FactoryProperty, value); }
        }
        #endregion

        #region 车间
        /// <summary>
        /// 车间
        /// </summary>
        [Label(Name = "车间")]
        public static readonly Property<string> WorkShopProperty = P<ProduceScheduleReportCriteria>.Register(e => e.WorkShop);
        /// <summary>
        /// 车间
        /// </summary>
        public string WorkShop
        {
            // Same matching as Factory, applied to the resource's workshop; both may be set
            // together, each through its own join.
            get { return GetProperty(WorkShopProperty); }
            set { this.SetProperty(WorkShopProperty, value); }
        }
        #endregion

        #region 生产资源
        /// <summary>
        /// 生产资源
        /// </summary>
        [Label(Name = "生产资源")]
        public static readonly Property<string> WipResourceProperty = P<ProduceScheduleReportCriteria>.Register(e => e.WipResource);
        /// <summary>
        /// 生产资源
        /// </summary>
        public string WipResource
        {
            // Matched against the production resource's own code or name, with no extra join.
            get { return GetProperty(WipResourceProperty); }
            set { this.SetProperty(WipResourceProperty, value); }
        }
        #endregion

        #region 产品
        /// <summary>
        /// 产品
        /// </summary>
        [Label(Name = "产品")]
        public static readonly Property<string> ProductProperty = P<ProduceScheduleReportCriteria>.Register(e => e.Product);
        /// <summary>
        /// 产品
        /// </summary>
        public string Product
        {
            // Compared with the item linked from the production order through ItemId, whereas Item
            // below uses the process tech order's item.
            get { return GetProperty(ProductProperty); }
            set { this.SetProperty(ProductProperty, value); }
        }
        #endregion

        #region 物料
        /// <summary>
        /// 物料
        /// </summary>
        [Label(Name = "物料")]
        public static readonly Property<string> ItemProperty = P<ProduceScheduleReportCriteria>.Register(e => e.Item);
        /// <summary>
        /// 物料
        /// </summary>
        public string Item
        {
            // Compared by code or name with the item the process tech order references through
            // ProcessTechItemId.
            get { return GetProperty(ItemProperty); }
            set { this.SetProperty(ItemProperty, value); }
        }
        #endregion

        #region 销售订单
        /// <summary>
        /// 销售订单
        /// </summary>
        [Label(Name = "销售订单")]
        public static readonly Property<string> SaleOrderNoProperty = P<ProduceScheduleReportCriteria>.Register(e => e.SaleOrderNo);
        /// <summary>
        /// 销售订单
        /// </summary>
        public string SaleOrderNo
        {
            // Matched as a substring of the production order's SaleNo.
            get { return GetProperty(SaleOrderNoProperty); }
            set { this.SetProperty(SaleOrderNoProperty, value); }
        }
        #endregion

        #region 生产订单
        /// <summary>
        /// 生产订单
        /// </summary>
        [Label(Name = "生产订单")]
        public static readonly Property<string> ProductOrderCodeProperty = P<ProduceScheduleReportCriteria>.Register(e => e.ProductOrderCode);
        /// <summary>
        /// 生产订单
        /// </summary>
        public string ProductOrderCode
        {
            // Matched as a substring of the production order's Code.
            get { return GetProperty(ProductOrderCodeProperty); }
            set { this.SetProperty(ProductOrderCodeProperty, value); }
        }
        #endregion

        #region 计划单号
        /// <summary>
        /// 计划单号
        /// </summary>
        [Label(Name = "计划单号")]
        public static readonly Property<string> PlanNoProperty = P<ProduceScheduleReportCriteria>.Register(e => e.PlanNo);
        /// <summary>
        /// 计划单号
        /// </summary>
        public string PlanNo
        {
            // Matched as a substring of the plan task's PlanNo.
            get { return GetProperty(PlanNoProperty); }
            set { this.SetProperty(PlanNoProperty, value); }
        }
        #endregion

        #region 制程工艺单
        /// <summary>
        /// 制程工艺单
        /// </summary>
        [Label(Name = "制程工艺单")]
        public static readonly Property<string> ProcessTechOrderCodeProperty = P<ProduceScheduleReportCriteria>.Register(e => e.ProcessTechOrderCode);
        /// <summary>
        /// ProcessTechOrderCode
        /// </summary>
        public string ProcessTechOrderCode
        {
            // Matched as a substring of the process tech order's Code.
            get { return GetProperty(ProcessTechOrderCodeProperty); }
            set { this.SetProperty(ProcessTechOrderCodeProperty, value); }
        }
        #endregion

        #region 制程工艺
        /// <summary>
        /// 制程工艺
        /// </summary>
        [Label(Name = "制程工艺")]
        public static readonly IRefIdProperty ProcessTechIdProperty = P<ProduceScheduleReportCriteria>
            .RegisterRefId<double>(e => e.ProcessTechId, ReferenceType.Normal);
        /// <summary>
        /// 制程工艺
        /// </summary>
        public double? ProcessTechId
        {
            // Null means no process tech filter; any value must equal the order's ProcessTechId
            // exactly. The id is held as a nullable reference id, so the getter casts the stored
            // value back to double?; a process tech with id 12 is kept only if the order holds 12.
            get { return (double?)GetRefNullableId(ProcessTechIdProperty); }
            set { this.SetRefNullableId(ProcessTechIdProperty, value); }
        }

        /// <summary>
        /// Entity counterpart of ProcessTechIdProperty. It is registered against that id property,
        /// so the referenced ProcessTech and the id the query filters on form one reference.
        /// </summary>
        public static readonly RefEntityProperty<ProcessTech> ProcessTechProperty = P<ProduceScheduleReportCriteria>
            .RegisterRef(e => e.ProcessTech, ProcessTechIdProperty);
        /// <summary>
        /// 制程工艺
        /// </summary>
        public ProcessTech ProcessTech
        {
            // UpdateQuerySentences filters on ProcessTechId, not on this entity.
            get { return GetRefEntity(ProcessTechProperty); }
            set { this.SetRefEntity(ProcessTechProperty, value); }
        }
        #endregion

        #region 制程工艺类型
        /// <summary>
        /// 制程工艺类型
        /// </summary>
        [Label(Name = "制程工艺类型")]
        public static readonly IRefIdProperty ProcessTechTypeIdProperty = P<ProduceScheduleReportCriteria>
            .RegisterRefId<double>(e => e.ProcessTechTypeId, ReferenceType.Normal);
        /// <summary>
        /// 制程工艺类型
        /// </summary>
        public double? ProcessTechTypeId
        {
            // Null means any type; otherwise the type must equal the ProcessTechTypeId of the
            // order's process tech.
            get { return (double?)GetRefNullableId(ProcessTechTypeIdProperty); }
            set { this.SetRefNullableId(ProcessTechTypeIdProperty, value); }
        }

        /// <summary>
        /// Entity counterpart of ProcessTechTypeIdProperty, tied to it in the same way as
        /// ProcessTechProperty.
        /// </summary>
        public static readonly RefEntityProperty<ProcessTechType> ProcessTechTypeProperty = P<ProduceScheduleReportCriteria>
            .RegisterRef(e => e.ProcessTechType, ProcessTechTypeIdProperty);
        /// <summary>
        /// 制程工艺类型
        /// </summary>
        public ProcessTechType ProcessTechType
        {
            get { return GetRefEntity(ProcessTechTypeProperty); }
            set { this.SetRefEntity(ProcessTechTypeProperty, value); }
        }
        #endregion

        #region 交期类型
        /// <summary>
        /// 交期类型
        /// </summary>
        [Label(Name = "交期类型")]
        public static readonly Property<DeliveryType> DeliveryTypeProperty = P<ProduceScheduleReportCriteria>.Register(e => e.DeliveryType);
        /// <summary>
        /// 交期类型
        /// </summary>
        public DeliveryType DeliveryType
        {
            // Chooses which date DeliveryRange is compared with: plan start and end by overlap, or
            // the order's required or promised delivery by an inclusive range. It has no effect
            // when DeliveryRange is null.
            get { return GetProperty(DeliveryTypeProperty); }
            set { this.SetProperty(DeliveryTypeProperty, value); }
        }
        #endregion

        #region 范围
        /// <summary>
        /// 范围
        /// </summary>
        [Label(Name = "范围")]
        public static readonly Property<DateRange> DeliveryRangeProperty = P<ProduceScheduleReportCriteria>.Register(e => e.DeliveryRange);
        /// <summary>
        /// 范围
        /// </summary>
        public DateRange DeliveryRange
        {
            // Null disables date filtering. Otherwise BeginValue and EndValue are each optional,
            // so setting one bound alone gives an open-ended range.
            get { return GetProperty(DeliveryRangeProperty); }
            set { this.SetProperty(DeliveryRangeProperty, value); }
        }
        #endregion

        #region 计划状态
        /// <summary>
        /// 计划状态
        /// </summary>
        [Label(Name = "计划状态")]
        public static readonly Property<TaskPlanStatus?> PlanStatusProperty = P<ProduceScheduleReportCriteria>.Register(e => e.PlanStatus);
        /// <summary>
        /// 计划状态
        /// </summary>
        public TaskPlanStatus? PlanStatus
        {
            // Null returns every plan except cancelled ones; a value returns only plans with that
            // status.
            get { return GetProperty(PlanStatusProperty); }
            set { this.SetProperty(PlanStatusProperty, value); }
        }
        #endregion

        #region 显示维度
        /// <summary>
        /// 显示维度
        /// </summary>
        [Label(Name = "显示维度")]
        public static readonly Property<DisplayDimension> DisplayDimensionProperty = P<ProduceScheduleReportCriteria>.Register(e => e.DisplayDimension);
        /// <summary>
        /// 显示维度
        /// </summary>
        public DisplayDimension DisplayDimension
        {
            get { return GetProperty(DisplayDimensionProperty); }
            set { this.SetProperty(DisplayDimensionProperty, value); }
        }
        #endregion
        #endregion
    }
}
