/*
 * Declares the arrival plan root entity, which holds a plan number, state flags, plate, contact
 * details, planned and actual times, two weighbridge readings and a list of detail rows. Each
 * value is registered as a static Property and stored in the framework's property store, and the
 * CLR properties only forward to GetProperty and SetProperty. The class attributes bind the entity
 * to two config types, name ArrivalPlanCriteria as its condition query type and show No as its
 * display text. ArrivalPlanConfig then maps all of these registered properties onto the
 * Arrival_Plan table.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Receipt.ArrivalPlans.Configs;
using System;
using System.ComponentModel;

namespace CYVIVO.WMS.Receipt.ArrivalPlans
{
    [Serializable]
    [RootEntity]
    [EntityWithConfig(typeof(ArrivalPlanNoConfig))]
    [EntityWithConfig(typeof(WeighBridgeShareConfig))]
    [Label("到货计划")]
    [ConditionQueryType(typeof(ArrivalPlanCriteria))]
    [DisplayMember(nameof(No))]
    public class ArrivalPlan : DataEntity
    {
        /// <summary>
        /// 计划单号
        /// </summary>
        [Label("计划单号")]
        [Required]
        [NotDuplicate]
        [MaxLength(80)]
        public static readonly Property<string> NoProperty = P<ArrivalPlan>.Register(e => e.No);
        /// <summary>
        /// The plan number carries Required, NotDuplicate and MaxLength(80) on its registration, so
        /// it must be present, distinct from other plans and at most 80 characters long; it is also
        /// the entity's display member.
        /// </summary>
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }
        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<ArrivalState> ArrivalStateProperty = P<ArrivalPlan>.Register(e => e.ArrivalState);
        /// <summary>
        /// ArrivalState and CarState further down are enums that carry no DefaultValue attribute,
        /// unlike the two flags that follow.
        /// </summary>
        public ArrivalState ArrivalState
        {
            get { return GetProperty(ArrivalStateProperty); }
            set { SetProperty(ArrivalStateProperty, value); }
        }
        /// <summary>
        /// 是否放行
        /// </summary>
        [Label("是否放行")]
        [DefaultValue(false)]
        public static readonly Property<bool?> IsLetPassProperty = P<ArrivalPlan>.Register(e => e.IsLetPass);
        /// <summary>
        /// Although the declared default is false, the type is bool?, so null remains a possible
        /// value and callers should not treat null as false.
        /// </summary>
        public bool? IsLetPass
        {
            get { return GetProperty(IsLetPassProperty); }
            set { SetProperty(IsLetPassProperty, value); }
        }
        /// <summary>
        /// 有无计划
        /// </summary>
        [Label("有无计划")]
        [DefaultValue(false)]
        public static readonly Property<bool?> IsPlanProperty = P<ArrivalPlan>.Register(e => e.IsPlan);
        /// <summary>
        /// IsPlan follows the same pattern as IsLetPass: a nullable flag whose declared default is
        /// false.
        /// </summary>
        public bool? IsPlan
        {
            get { return GetProperty(IsPlanProperty); }
            set { SetProperty(IsPlanProperty, value); }
        }
        /// <summary>
        /// 车辆状态
        /// </summary>
        [Label("车辆状态")]
        public static readonly Property<CarState> CarStateProperty = P<ArrivalPlan>.Register(e => e.CarState);
        public CarState CarState
        {
            get { return GetProperty(CarStateProperty); }
            set { SetProperty(CarStateProperty, value); }
        }
        /// <summary>
        /// 车牌号
        /// </summary>
        [Label("车牌号")]
        [Required]
        public static readonly Property<string> CarNumberProperty = P<ArrivalPlan>.Register(e => e.CarNumber);
        /// <summary>
        /// Required plate number. It is stored as plain text here, and nothing in this entity links
        /// it to CarLog rows that also carry a plate.
        /// </summary>
        public string CarNumber
        {
            get { return GetProperty(CarNumberProperty); }
            set { SetProperty(CarNumberProperty, value); }
        }
        /// <summary>
        /// 预计到厂时间
        /// </summary>
        [Label("预计到厂时间")]
        [Required]
        public static readonly Property<DateTime> PlanArrivalDateProperty = P<ArrivalPlan>.Register(e => e.PlanArrivalDate);
        /// <summary>
        /// This is the only date marked Required, and it is a non-nullable DateTime. The actual
        /// arrival time, departure time and customer ship date are nullable, so they can stay
        /// unset.
        /// </summary>
        public DateTime PlanArrivalDate
        {
            get { return GetProperty(PlanArrivalDateProperty); }
            set { SetProperty(PlanArrivalDateProperty, value); }
        }
        /// <summary>
        /// 实际到厂时间
        /// </summary>
        [Label("实际到厂时间")]
        public static readonly Property<DateTime?> ArrivalDateProperty = P<ArrivalPlan>.Register(e => e.ArrivalDate);
        public DateTime? ArrivalDate
        {
            get { return GetProperty(ArrivalDateProperty); }
            set { SetProperty(ArrivalDateProperty, value); }
        }
        /// <summary>
        /// 离厂时间
        /// </summary>
        [Label("离厂时间")]
        public static readonly Property<DateTime?> DepartureTimeProperty = P<ArrivalPlan>.Register(e => e.DepartureTime);
        public DateTime? DepartureTime
        {
            get { return GetProperty(DepartureTimeProperty); }
            set { SetProperty(DepartureTimeProperty, value); }
        }
        /// <summary>
        /// 过毛重量
        /// </summary>
        [Label("过毛重量")]
        public static readonly Property<decimal?> EnteringWeightProperty = P<ArrivalPlan>.Register(e => e.EnteringWeight);
        /// <summary>
        /// Both weighbridge readings are nullable decimals, and the entity does not derive a
        /// difference between them. For example, readings of 30.5 and 12.0 still leave any net
        /// figure of 18.5 to be computed by the caller.
        /// </summary>
        public decimal? EnteringWeight
        {
            get { return GetProperty(EnteringWeightProperty); }
            set { SetProperty(EnteringWeightProperty, value); }
        }
        /// <summary>
        /// 过皮重量
        /// </summary>
        [Label("过皮重量")]
        public static readonly Property<decimal?> LeavingWeightProperty = P<ArrivalPlan>.Register(e => e.LeavingWeight);
        public decimal? LeavingWeight
        {
            get { return GetProperty(LeavingWeightProperty); }
            set { SetProperty(LeavingWeightProperty, value); }
        }
        /// <summary>
        /// 联系人
        /// </summary>
        [Label("联系人")]
        [Required]
        public static readonly Property<string> ContactsProperty = P<ArrivalPlan>.Register(e => e.Contacts);
        /// <summary>
        /// Contact name and phone number are both Required, but neither registration constrains
        /// length or format.
        /// </summary>
        public string Contacts
        {
            get { return GetProperty(ContactsProperty); }
            set { SetProperty(ContactsProperty, value); }
        }
        /// <summary>
        /// 联系电话
        /// </summary>
        [Label("联系电话")]
        [Required]
        public static readonly Property<string> ContactsNumberProperty = P<ArrivalPlan>.Register(e => e.ContactsNumber);
        public string ContactsNumber
        {
            get { return GetProperty(ContactsNumberProperty); }
            set { SetProperty(ContactsNumberProperty, value); }
        }
        /// <summary>
        /// 客户发货时间
        /// </summary>
        [Label("客户发货时间")]
        public static readonly Property<DateTime?> CustomerShipDateProperty = P<ArrivalPlan>.Register(e => e.CustomerShipDate);
        public DateTime? CustomerShipDate
        {
            get { return GetProperty(CustomerShipDateProperty); }
            set { SetProperty(CustomerShipDateProperty, value); }
        }
        /// <summary>
        /// 到货计划明细
        /// </summary>
        [Label("到货计划明细")]
        public static readonly ListProperty<EntityList<ArrivalPlanDetail>> ArrivalPlanDetailListProperty = P<ArrivalPlan>.RegisterList(e => e.ArrivalPlanDetailList);
        /// <summary>
        /// This property has no setter. The list comes from GetLazyList, so detail rows are loaded
        /// on first read instead of together with the plan, and callers change the details by
        /// editing the returned list.
        /// </summary>
        public EntityList<ArrivalPlanDetail> ArrivalPlanDetailList
        {
            get { return GetLazyList(ArrivalPlanDetailListProperty); }
        }
    }
}
