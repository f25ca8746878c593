/*
 * Holds the search fields for a production plan query and hands itself to a controller to get the
 * matching list. Each field is a public property backed by a static Domain.Property registered
 * through P<PlanManageViewModelCriteria>.Register, so values live in the base class's property
 * store rather than in fields of this class. The filter is made of seven string codes, a nullable
 * TaskPlanStatus and three DateRange values. Fetch passes the whole object to
 * PlanManageViewModelController, which reads the fields from this instance, so they need to be set
 * before Fetch runs.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.APS.Common.Schedulings;
using System;

namespace CYVIVO.APS.Simulations.PlanManageViewModels
{
    /// <summary>
    /// 生产计划查询的搜索实体
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("生产计划查询")]
    public class PlanManageViewModelCriteria : Domain.Criteria
    {
        /// <summary>
        /// 计划单号
        /// </summary>
        [Label("计划单号")]
        public static readonly Domain.Property<string> PlanNoProperty = P<PlanManageViewModelCriteria>.Register(e => e.PlanNo);
        /// <summary>
        /// 计划单号
        /// </summary>
        public string PlanNo
        {
            // Reads the value from the base class store, keyed by the static PlanNoProperty; the
            // class declares no backing field of its own.
            get { return GetProperty(PlanNoProperty); }
            // Hands the value to SetProperty exactly as given, so no trimming or checking happens
            // here, and null is passed along unchanged.
            set { SetProperty(PlanNoProperty, value); }
        }

        /// <summary>
        /// 生产订单编号
        /// </summary>
        [Label("生产订单编号")]
        public static readonly Domain.Property<string> ProductOrderCodeProperty = P<PlanManageViewModelCriteria>.Register(e => e.ProductOrderCode);
        /// <summary>
        /// 生产订单编号
        /// </summary>
        public string ProductOrderCode
        {
            // The getter and setter must name the property registered for this same member;
            // pairing them with another field's property would mix up the stored values.
            get { return GetProperty(ProductOrderCodeProperty); }
            set { SetProperty(ProductOrderCodeProperty, value); }
        }

        /// <summary>
        /// 制程单编号
        /// </summary>
        [Label("制程单编号")]
        public static readonly Domain.Property<string> ProcessTechOrderCodeProperty = P<PlanManageViewModelCriteria>.Register(e => e.ProcessTechOrderCode);
        /// <summary>
        /// 制程单编号
        /// </summary>
        public string ProcessTechOrderCode
        {
            // Uses the same store pattern as the other string codes and is read by the controller
            // only through this instance.
            get { return GetProperty(ProcessTechOrderCodeProperty); }
            set { SetProperty(ProcessTechOrderCodeProperty, value); }
        }

        /// <summary>
        /// 资源编码
        /// </summary>
        [Label("资源编码")]
        public static readonly Domain.Property<string> ResourceCodeProperty = P<PlanManageViewModelCriteria>.Register(e => e.ResourceCode);
        /// <summary>
        /// 资源编码
        /// </summary>
        public string ResourceCode
        {
            // Reads the stored ResourceCode value through ResourceCodeProperty.
            get { return GetProperty(ResourceCodeProperty); }
            set { SetProperty(ResourceCodeProperty, value); }
        }

        /// <summary>
        /// 客户编码
        /// </summary>
        [Label("客户编码")]
        public static readonly Domain.Property<string> CustomerCodeProperty = P<PlanManageViewModelCriteria>.Register(e => e.CustomerCode);
        /// <summary>
        /// 客户编码
        /// </summary>
        public string CustomerCode
        {
            // Reads the stored CustomerCode value through CustomerCodeProperty.
            get { return GetProperty(CustomerCodeProperty); }
            set { SetProperty(CustomerCodeProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Domain.Property<string> ItemCodeProperty = P<PlanManageViewModelCriteria>.Register(e => e.ItemCode);
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            // Reads the stored ItemCode value through ItemCodeProperty.
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 制程编码
        /// </summary>
        [Label("制程编码")]
        public static readonly Domain.Property<string> TechCodeProperty = P<PlanManageViewModelCriteria>.Register(e => e.TechCode);
        /// <summary>
        /// 制程编码
        /// </summary>
        public string TechCode
        {
            // Reads the stored TechCode value through TechCodeProperty.
            get { return GetProperty(TechCodeProperty); }
            set { SetProperty(TechCodeProperty, value); }
        }

        /// <summary>
        /// 计划状态
        /// </summary>
        [Label("计划状态")]
        public static readonly Domain.Property<TaskPlanStatus?> StatusProperty = P<PlanManageViewModelCriteria>.Register(e => e.Status);
        /// <summary>
        /// 计划状态
        /// </summary>
        public TaskPlanStatus? Status
        {
            // Typed as a nullable TaskPlanStatus, so unlike a plain enum it can hold no value at
            // all.
            get { return GetProperty(StatusProperty); }
            // Stores null or one TaskPlanStatus value under StatusProperty.
            set { SetProperty(StatusProperty, value); }
        }

        /// <summary>
        /// 计划时间
        /// </summary>
        [Label("计划时间")]
        public static readonly Domain.Property<DateRange> PlanTimeProperty = P<PlanManageViewModelCriteria>.Register(e => e.PlanTime);
        /// <summary>
        /// 计划时间
        /// </summary>
        public DateRange PlanTime
        {
            // Holds a DateRange object rather than a single date; reading it returns whatever
            // range was last stored.
            get { return GetProperty(PlanTimeProperty); }
            set { SetProperty(PlanTimeProperty, value); }
        }

        /// <summary>
        /// 客户交期范围
        /// </summary>
        [Label("客户交期")]
        public static readonly Domain.Property<DateRange> RequireDeliveryProperty = P<PlanManageViewModelCriteria>.Register(e => e.RequireDelivery);
        /// <summary>
        /// 客户交期范围
        /// </summary>
        public DateRange RequireDelivery
        {
            // Read as the customer delivery date range.
            get { return GetProperty(RequireDeliveryProperty); }
            set { SetProperty(RequireDeliveryProperty, value); }
        }

        /// <summary>
        /// 工厂交期范围
        /// </summary>
        [Label("工厂交期")]
        public static readonly Domain.Property<DateRange> PromiseDeliveryProperty = P<PlanManageViewModelCriteria>.Register(e => e.PromiseDelivery);
        /// <summary>
        /// 工厂交期范围
        /// </summary>
        public DateRange PromiseDelivery
        {
            // Read as the factory delivery date range, kept apart from RequireDelivery.
            get { return GetProperty(PromiseDeliveryProperty); }
            set { SetProperty(PromiseDeliveryProperty, value); }
        }


        /// <summary>
        /// 抓取数据
        /// </summary>
        /// <returns></returns>
        protected override Domain.EntityList Fetch()
        {
            // Resolves the controller from AppRuntime.Service on every call and passes this
            // criteria object; the EntityList it returns becomes Fetch's result without further
            // filtering here.
            return AppRuntime.Service.Resolve<PlanManageViewModelController>().GetPlanManageViewModelList(this);
        }

    }
}
