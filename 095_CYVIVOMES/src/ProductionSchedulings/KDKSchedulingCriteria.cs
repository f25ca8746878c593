/*
 * Holds the filter values a caller can fill for KDK scheduling queries, and runs the query. Each
 * value is a registered managed property, and Fetch passes the whole object to
 * SchedulingController.GetKDKSchedulings, which builds the result list from it. The constructor
 * sets IsGrassilkSum explicitly; the other values keep their property defaults until a caller sets
 * them. KDKScheduling names this type in its ConditionQueryType attribute, so it is the criteria
 * type tied to that entity.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Core.Enums;
using CYVIVO.Items;

namespace CYVIVO.MES.ProductionSchedulings
{
    [Serializable]
    [QueryEntity]
    [Label("排产查询")]
    public class KDKSchedulingCriteria : Criteria
    {
        public KDKSchedulingCriteria()
        {
            // Every new criteria object starts with IsGrassilkSum false; a caller must set it to
            // true afterwards.
            this.IsGrassilkSum = false;
        }

        #region 属性
        [Label("排产单号")]
        public static readonly Property<string> NoProperty = P<KDKSchedulingCriteria>.Register(e => e.No);
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { this.SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// Process is a nullable SchedulingProcess, so null (nothing chosen) is kept apart from
        /// every enum member; MesProcess below carries the same label but holds a string.
        /// </summary>
        [Label("工序")]
        public static readonly Property<SchedulingProcess?> ProcessProperty = P<KDKSchedulingCriteria>.Register(e => e.Process);
        public SchedulingProcess? Process
        {
            get { return GetProperty(ProcessProperty); }
            set { this.SetProperty(ProcessProperty, value); }
        }

        [Label("工序")]
        public static readonly Property<string> MesProcessProperty = P<KDKSchedulingCriteria>.Register(e => e.MesProcess);
        public string MesProcess
        {
            get { return GetProperty(MesProcessProperty); }
            set { this.SetProperty(MesProcessProperty, value); }
        }   

        /// <summary>
        /// IsNotShowProcess has no Label attribute, unlike the properties around it. It is a
        /// non-nullable bool, so it cannot express "not chosen" the way the nullable enum
        /// properties can.
        /// </summary>
        public static readonly Property<bool> IsNotShowProcessProperty = P<KDKSchedulingCriteria>.Register(e => e.IsNotShowProcess);
        public bool IsNotShowProcess
        {
            get { return GetProperty(IsNotShowProcessProperty); }
            set { SetProperty(IsNotShowProcessProperty, value); }
        }

        /// <summary>
        /// ContractNo, CustName and OrderNo are free-text strings handed to the controller as
        /// entered.
        /// </summary>
        [Label("合同号")]
        public static readonly Property<string> ContractNoProperty = P<KDKSchedulingCriteria>.Register(e => e.ContractNo);
        public string ContractNo
        {
            get { return GetProperty(ContractNoProperty); }
            set { this.SetProperty(ContractNoProperty, value); }
        }

        [Label("客户简称")]
        public static readonly Property<string> CustNameProperty = P<KDKSchedulingCriteria>.Register(e => e.CustName);
        public string CustName
        {
            get { return GetProperty(CustNameProperty); }
            set { this.SetProperty(CustNameProperty, value); }
        }

        [Label("生产订单")]
        public static readonly Property<string> OrderNoProperty = P<KDKSchedulingCriteria>.Register(e => e.OrderNo);
        public string OrderNo
        {
            get { return GetProperty(OrderNoProperty); }
            set { this.SetProperty(OrderNoProperty, value); }
        }

        [Label("产品编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<KDKSchedulingCriteria>.RegisterRefId(e => e.ItemId);
        public double? ItemId
        {
            get
            {
                // The getter casts to double?, so reading ItemId while no product is chosen
                // returns null.
                return (double?)GetRefId(ItemIdProperty);
            }
            set
            {
                SetRefId(ItemIdProperty, value);
            }
        }
        public static readonly RefEntityProperty<Item> ItemProperty = P<KDKSchedulingCriteria>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get
            {
                // GetRefEntity resolves the Item through the id held in ItemIdProperty.
                return GetRefEntity(ItemProperty);
            }
            set
            {
                // SetRefEntity stores the given Item through the same reference, so setting Item
                // and setting ItemId both change one stored reference.
                SetRefEntity(ItemProperty, value);
            }
        }

        [Label("状态")]
        public static readonly Property<string> BillStateProperty = P<KDKSchedulingCriteria>.Register(e => e.BillState);
        public string BillState
        {
            get { return GetProperty(BillStateProperty); }
            set { this.SetProperty(BillStateProperty, value); }
        }

        /// <summary>
        /// State is a nullable SchedulingState and separate from the string BillState above, so the
        /// two can be set independently.
        /// </summary>
        [Label("数据状态")]
        public static readonly Property<SchedulingState?> StateProperty = P<KDKSchedulingCriteria>.Register(e => e.State);
        public SchedulingState? State
        {
            get { return GetProperty(StateProperty); }
            set { this.SetProperty(StateProperty, value); }
        }

        [Label("机台")]
        public static readonly Property<string> MachineProperty = P<KDKSchedulingCriteria>.Register(e => e.Machine);
        public string Machine
        {
            get { return GetProperty(MachineProperty); }
            set { this.SetProperty(MachineProperty, value); }
        }

        [Label("加捻工单号")]
        public static readonly Property<string> NanjingRemarkProperty = P<KDKSchedulingCriteria>.Register(e => e.NanjingRemark);
        /// <summary>
        /// NanjingRemark is a string here; on the schedule entities, the property of the same name
        /// is stored with a length of 2000.
        /// </summary>
        public string NanjingRemark
        {
            get { return GetProperty(NanjingRemarkProperty); }
            set { this.SetProperty(NanjingRemarkProperty, value); }
        }       

        [Label("工厂")]
        public static readonly Property<FactoryEnum?> FactoryProperty = P<KDKSchedulingCriteria>.Register(e => e.Factory);
        /// <summary>
        /// Factory and ReqFactory both use the nullable FactoryEnum, so each can be left null
        /// independently of the other.
        /// </summary>
        public FactoryEnum? Factory
        {
            get { return GetProperty(FactoryProperty); }
            set { this.SetProperty(FactoryProperty, value); }
        }

        [Label("需求工厂")]
        public static readonly Property<FactoryEnum?> ReqFactoryProperty = P<KDKSchedulingCriteria>.Register(e => e.ReqFactory);
        public FactoryEnum? ReqFactory
        {
            get { return GetProperty(ReqFactoryProperty); }
            set { this.SetProperty(ReqFactoryProperty, value); }
        }

        /// <summary>
        /// StartPlanDate and EndPlanDate are DateRange values: one range for the planned start and
        /// one for the planned end, rather than a single span from start to end.
        /// </summary>
        [Label("计划开始日期")]
        public static readonly Property<DateRange> StartPlanDateProperty = P<KDKSchedulingCriteria>.Register(e => e.StartPlanDate);
        public DateRange StartPlanDate
        {
            get { return GetProperty(StartPlanDateProperty); }
            set { this.SetProperty(StartPlanDateProperty, value); }
        }

        [Label("计划结束日期")]
        public static readonly Property<DateRange> EndPlanDateProperty = P<KDKSchedulingCriteria>.Register(e => e.EndPlanDate);
        public DateRange EndPlanDate
        {
            get { return GetProperty(EndPlanDateProperty); }
            set { this.SetProperty(EndPlanDateProperty, value); }
        }

        [Label("是否排产汇总")]
        public static readonly Property<bool> IsGrassilkSumProperty = P<KDKSchedulingCriteria>.Register(e => e.IsGrassilkSum);
        public bool IsGrassilkSum
        {
            get { return GetProperty(IsGrassilkSumProperty); }
            set { SetProperty(IsGrassilkSumProperty, value); }
        }

        /// <summary>
        /// IsColorMasterbatch, IsMasterbatch, IsKdkscheduling and IsTwisting are four independent
        /// bool flags, one for each linked scheduling kind named in their labels.
        /// </summary>
        [Label("已关联色母排产")]
        public static readonly Property<bool> IsColorMasterbatchProperty = P<KDKSchedulingCriteria>.Register(e => e.IsColorMasterbatch);
        public bool IsColorMasterbatch
        {
            get { return GetProperty(IsColorMasterbatchProperty); }
            set { SetProperty(IsColorMasterbatchProperty, value); }
        }

        [Label("已关联母粒排产")]
        public static readonly Property<bool> IsMasterbatchProperty = P<KDKSchedulingCriteria>.Register(e => e.IsMasterbatch);
        public bool IsMasterbatch
        {
            get { return GetProperty(IsMasterbatchProperty); }
            set { SetProperty(IsMasterbatchProperty, value); }
        }

        [Label("已关联KDK热定型排产")]
        public static readonly Property<bool> IsKdkschedulingProperty = P<KDKSchedulingCriteria>.Register(e => e.IsKdkscheduling);
        public bool IsKdkscheduling
        {
            get { return GetProperty(IsKdkschedulingProperty); }
            set { SetProperty(IsKdkschedulingProperty, value); }
        }

        [Label("已关联加捻排产")]
        public static readonly Property<bool> IsTwistingProperty = P<KDKSchedulingCriteria>.Register(e => e.IsTwisting);
        public bool IsTwisting
        {
            get { return GetProperty(IsTwistingProperty); }
            set { SetProperty(IsTwistingProperty, value); }
        }

        /// <summary>
        /// OrderState is a string, separate from the nullable State filter.
        /// </summary>
        [Label("工单状态")]
        public static readonly Property<string> OrderStateProperty = P<KDKSchedulingCriteria>.Register(e => e.OrderState);
        public string OrderState
        {
            get { return GetProperty(OrderStateProperty); }
            set { this.SetProperty(OrderStateProperty, value); }
        }
        #endregion
        /// <summary>
        /// Fetch resolves SchedulingController from AppRuntime.Service on each call and passes this
        /// object, so every property set above reaches the controller; the returned EntityList is
        /// whatever GetKDKSchedulings builds.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<SchedulingController>().GetKDKSchedulings(this);
        }
    }
}
