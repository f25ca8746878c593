/*
 * Holds the filters for a repair-rate query as managed properties. The reference filters are a
 * product family and a work order, each kept as a nullable id plus a linked navigation property.
 * The other filters are machine model text and date ranges for planned start, actual start and
 * repair date. Fetch hands the whole criteria object to
 * RepairRateController.GetRepairRateViewModels and returns the entity list it produces.
 */
using System;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.ManagedProperty;
using CYVIVO.Items;

namespace CYVIVO.MES.WorkOrders.Models
{
    /// <summary>
    ///生产维修率视图模型查询实体
    /// </summary>
    [LabelAttribute("生产维修率视图模型查询实体")]
    [QueryEntityAttribute]
    [Serializable]
    public class RepairRateViewModelCriteria : Criteria
    {
        /// <summary>
        /// 产品族标识
        /// </summary>
        [LabelAttribute("产品族")]
        public static readonly IRefIdProperty ProductFamilyIdProperty = P<RepairRateViewModelCriteria>.RegisterRefId<double>(e => e.ProductFamilyId, ReferenceType.Normal);

        /// <summary>
        /// 产品族标识
        /// </summary>
        public double? ProductFamilyId
        {
            // The id is a nullable double and is null while no product family is set.
            get { return GetRefNullableId(ProductFamilyIdProperty); }
            set { SetRefNullableId(ProductFamilyIdProperty, value); }
        }

        /// <summary>
        /// 产品族导航属性
        /// </summary>
        public static readonly RefEntityProperty<ProductFamily> ProductFamilyProperty = P<RepairRateViewModelCriteria>.RegisterRef(e => e.ProductFamily, ProductFamilyIdProperty);

        /// <summary>
        /// 产品族导航属性
        /// </summary>
        public ProductFamily ProductFamily
        {
            // RegisterRef links this navigation property to ProductFamilyIdProperty, so both
            // describe the same reference.
            get { return GetRefEntity(ProductFamilyProperty); }
            set { SetRefEntity(ProductFamilyProperty, value); }
        }

        /// <summary>
        /// 机器型号
        /// </summary>
        [LabelAttribute("机器型号")]
        public static readonly Property<string> UdiModelProperty = P<RepairRateViewModelCriteria>.Register(_ => _.UdiModel);

        /// <summary>
        /// 机器型号
        /// </summary>
        public string UdiModel
        {
            // A plain string filter that stays null until a model is entered.
            get { return GetProperty(UdiModelProperty); }
            set { SetProperty(UdiModelProperty, value); }
        }

        /// <summary>
        /// 生产订单标识
        /// </summary>
        [LabelAttribute("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<RepairRateViewModelCriteria>.RegisterRefId<double>(e => e.WorkOrderId, ReferenceType.Normal);

        /// <summary>
        /// 生产订单标识
        /// </summary>
        public double? WorkOrderId
        {
            // The work order reference is also a nullable double id, null while no work order is
            // chosen.
            get { return GetRefNullableId(WorkOrderIdProperty); }
            set { SetRefNullableId(WorkOrderIdProperty, value); }
        }

        /// <summary>
        /// 生产订单导航属性
        /// </summary>
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<RepairRateViewModelCriteria>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);

        /// <summary>
        /// 生产订单导航属性
        /// </summary>
        public WorkOrder WorkOrder
        {
            // RegisterRef links this navigation property to WorkOrderIdProperty, in the same way
            // as the product family pair.
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }

        /// <summary>
        /// 计划开工时间
        /// </summary>
        [LabelAttribute("计划开工时间")]
        public static readonly Property<DateRange> PlanStartProperty = P<RepairRateViewModelCriteria>.Register(_ => _.PlanStart);

        /// <summary>
        /// 计划开工时间
        /// </summary>
        public DateRange PlanStart
        {
            // A DateRange holding the bounds for the planned start filter.
            get { return GetProperty(PlanStartProperty); }
            set { SetProperty(PlanStartProperty, value); }
        }

        /// <summary>
        /// 实际开工时间
        /// </summary>
        [LabelAttribute("实际开工时间")]
        public static readonly Property<DateRange> ActualStartProperty = P<RepairRateViewModelCriteria>.Register(_ => _.ActualStart);

        /// <summary>
        /// 实际开工时间
        /// </summary>
        public DateRange ActualStart
        {
            // A DateRange holding the bounds for the actual start filter.
            get { return GetProperty(ActualStartProperty); }
            set { SetProperty(ActualStartProperty, value); }
        }

        /// <summary>
        /// 维修日期
        /// </summary>
        [LabelAttribute("维修日期")]
        public static readonly Property<DateRange> RrRepairProperty = P<RepairRateViewModelCriteria>.Register(_ => _.RrRepair);

        /// <summary>
        /// 维修日期
        /// </summary>
        public DateRange RrRepair
        {
            // A DateRange holding the bounds for the repair date filter.
            get { return GetProperty(RrRepairProperty); }
            set { SetProperty(RrRepairProperty, value); }
        }

        /// <summary>
        /// 加载生产维修率数据
        /// </summary>
        protected override EntityList Fetch()
        {
            // The controller is resolved from AppRuntime.Service on each fetch. It receives this
            // object itself, so every filter value set above reaches it.
            return AppRuntime.Service.Resolve<RepairRateController>().GetRepairRateViewModels(this);
        }


    }
}
