/*
 * Holds the filter values for a scheduling query and hands itself to SchedulingController to run
 * it. Each filter is a pair: a static property registered through P<SchedulingCriteria>, and an
 * instance accessor that reads and writes the value with GetProperty and SetProperty. Values
 * therefore live in the framework's property store, not in private fields. The product filter is
 * the one reference pair: an id property plus an Item entity property bound to it. When the query
 * runs, Fetch resolves SchedulingController from the service container and passes this whole
 * object, so the controller sees every filter that was set and returns the resulting EntityList.
 */
namespace CYVIVO.MES.ProductionSchedulings
{
    using CYVIVO.Domain;
    using CYVIVO.Items;
    using CYVIVO.ManagedProperty;
    using CYVIVO.ObjectModel;
    using System;
    using System.Linq.Expressions;

    /// <summary>
    /// 排产单查询。
    /// </summary> 
    [Serializable]
    [CYVIVO.ObjectModel.LabelAttribute("排产查询")]
    [QueryEntity]
    public class SchedulingCriteria : CYVIVO.Domain.Criteria
    {
        /// <summary>
        /// 排产单查询。
        /// </summary> 
        public SchedulingCriteria()
        {
            // The summary flag is written at construction, so every new criteria object starts
            // with IsGrassilkSum false until a caller turns it on.
            IsGrassilkSum = false;
        } 

        /// <summary>
        /// 值为 <see cref="P:No" /> 的查询实例属性定义。
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("排产单号")]
        public static readonly CYVIVO.Domain.Property<string> NoProperty = P<SchedulingCriteria>.Register(e => e.No);
        /// <summary>
        /// 获取或设置 排产单号。
        /// </summary> 
        [CYVIVO.ObjectModel.LabelAttribute("排产单号")]
        public string No
        {
            // Reads the order number stored under NoProperty. Each getter and its setter must name
            // the same registered property, or a value written through the setter would not be
            // read back.
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// 值为 <see cref="P:Process" /> 的查询实例属性定义。
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("工序")]
        public static readonly CYVIVO.Domain.Property<SchedulingProcess?> ProcessProperty = P<SchedulingCriteria>.Register(e => e.Process);
        /// <summary>
        /// 获取或设置 工序。
        /// </summary> 
        [CYVIVO.ObjectModel.LabelAttribute("工序")]
        public SchedulingProcess? Process
        {
            // Process is a nullable enum, so null tells "no process chosen" apart from every real
            // SchedulingProcess value.
            get { return GetProperty(ProcessProperty); }
            set { SetProperty(ProcessProperty, value); }
        }

        /// <summary>
        /// 值为 <see cref="P:MesProcess" /> 的查询实例属性定义。
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("工序")]
        public static readonly CYVIVO.Domain.Property<string> MesProcessProperty = P<SchedulingCriteria>.Register(e => e.MesProcess);
        /// <summary>
        /// 获取或设置 工序。
        /// </summary> 
        [CYVIVO.ObjectModel.LabelAttribute("工序")]
        public string MesProcess
        {
            // MesProcess holds the process as free text under its own property, apart from the
            // enum-typed Process even though both carry the same label. Setting one leaves the
            // other unchanged.
            get { return GetProperty(MesProcessProperty); }
            set { SetProperty(MesProcessProperty, value); }
        }

        /// <summary>
        /// 值为 <see cref="P:IsNotShowProcess" /> 的查询实例属性定义。
        /// </summary>
        public static readonly CYVIVO.Domain.Property<bool> IsNotShowProcessProperty = P<SchedulingCriteria>.Register(e => e.IsNotShowProcess);
        /// <summary>
        /// 获取或设置。
        /// </summary> 
        public bool IsNotShowProcess
        {
            // IsNotShowProcess is the one filter here with no label attribute. It is a plain bool
            // stored under IsNotShowProcessProperty.
            get { return GetProperty(IsNotShowProcessProperty); }
            set { SetProperty(IsNotShowProcessProperty, value); }
        }

        /// <summary>
        /// 值为 <see cref="P:ContractNo" /> 的查询实例属性定义。
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("合同号")]
        public static readonly CYVIVO.Domain.Property<string> ContractNoProperty = P<SchedulingCriteria>.Register(e => e.ContractNo);
        /// <summary>
        /// 获取或设置 合同号。
        /// </summary> 
        [CYVIVO.ObjectModel.LabelAttribute("合同号")]
        public string ContractNo
        {
            // Contract number text filter, kept under ContractNoProperty.
            get { return GetProperty(ContractNoProperty); }
            set { SetProperty(ContractNoProperty, value); }
        }

        /// <summary>
        /// 值为 <see cref="P:CustName" /> 的查询实例属性定义。
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("客户简称")]
        public static readonly CYVIVO.Domain.Property<string> CustNameProperty = P<SchedulingCriteria>.Register(e => e.CustName);
        /// <summary>
        /// 获取或设置 客户简称。
        /// </summary> 
        [CYVIVO.ObjectModel.LabelAttribute("客户简称")]
        public string CustName
        {
            // Customer short-name text filter, kept under CustNameProperty.
            get { return GetProperty(CustNameProperty); }
            set { SetProperty(CustNameProperty, value); }
        }

        /// <summary>
        /// 值为 <see cref="P:OrderNo" /> 的查询实例属性定义。
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("生产订单")]
        public static readonly CYVIVO.Domain.Property<string> OrderNoProperty = P<SchedulingCriteria>.Register(e => e.OrderNo);
        /// <summary>
        /// 获取或设置 生产订单。
        /// </summary> 
        [CYVIVO.ObjectModel.LabelAttribute("生产订单")]
        public string OrderNo
        {
            // Production order number text filter, separate from the plain number held in No.
            get { return GetProperty(OrderNoProperty); }
            set { SetProperty(OrderNoProperty, value); }
        }

        /// <summary>
        /// 值为 <see cref="P:ItemId" /> 的查询实例引用编号属性定义。
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("产品编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<SchedulingCriteria>.RegisterRefId(e => e.ItemId);

        /// <summary>
        /// 值为 <see cref="P:Item" /> 的查询实例引用关系属性定义。
        /// </summary>
        public static readonly CYVIVO.Domain.RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<SchedulingCriteria>.RegisterRef(e => e.Item, ItemIdProperty);

        /// <summary>
        /// 获取或设置 产品编码。
        /// </summary> 
        [CYVIVO.ObjectModel.LabelAttribute("产品编码")]
        public double? ItemId
        {
            // The cast to nullable double runs on every read, matching the property type.
            get { return (double?)GetRefId(ItemIdProperty); }
            // The setter takes a nullable id, so writing null clears the product reference.
            // ItemProperty was registered against ItemIdProperty, so the Item accessor below works
            // on this same key.
            set { SetRefId(ItemIdProperty, value); }
        }
        /// <summary>
        /// 获取或设置目标属性 产品编码 的当前值对应的引用实体。
        /// </summary> 

        [CYVIVO.ObjectModel.LabelAttribute("产品编码")]
        public CYVIVO.Items.Item Item
        {
            // Resolves the Item entity for the id held under ItemIdProperty, the key that
            // ItemProperty was registered with.
            get { return GetRefEntity(ItemProperty); }
            // Setting an Item goes through the same reference pair, so ItemId and Item always
            // describe one product reference, not two separate filters.
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 值为 <see cref="P:BillState" /> 的查询实例属性定义。
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("状态")]
        public static readonly CYVIVO.Domain.Property<string> BillStateProperty = P<SchedulingCriteria>.Register(e => e.BillState);
        /// <summary>
        /// 获取或设置 状态。
        /// </summary> 
        [CYVIVO.ObjectModel.LabelAttribute("状态")]
        public string BillState
        {
            // BillState is free text, distinct from the typed, nullable State filter below.
            get { return GetProperty(BillStateProperty); }
            set { SetProperty(BillStateProperty, value); }
        }

        /// <summary>
        /// 值为 <see cref="P:State" /> 的查询实例属性定义。
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("数据状态")]
        public static readonly CYVIVO.Domain.Property<SchedulingState?> StateProperty = P<SchedulingCriteria>.Register(e => e.State);
        /// <summary>
        /// 获取或设置 数据状态。
        /// </summary> 
        [CYVIVO.ObjectModel.LabelAttribute("数据状态")]
        public SchedulingState? State
        {
            // Nullable SchedulingState: null means no data state has been picked, apart from any
            // real enum value.
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// 值为 <see cref="P:Machine" /> 的查询实例属性定义。
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("机台")]
        public static readonly CYVIVO.Domain.Property<string> MachineProperty = P<SchedulingCriteria>.Register(e => e.Machine);
        /// <summary>
        /// 获取或设置 机台。
        /// </summary> 
        [CYVIVO.ObjectModel.LabelAttribute("机台")]
        public string Machine
        {
            // Machine text filter, kept under MachineProperty.
            get { return GetProperty(MachineProperty); }
            set { SetProperty(MachineProperty, value); }
        }

        /// <summary>
        /// 值为 <see cref="P:NanjingRemark" /> 的查询实例属性定义。
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("加捻工单号")]
        public static readonly CYVIVO.Domain.Property<string> NanjingRemarkProperty = P<SchedulingCriteria>.Register(e => e.NanjingRemark);
        /// <summary>
        /// 获取或设置 加捻工单号。
        /// </summary> 
        [CYVIVO.ObjectModel.LabelAttribute("加捻工单号")]
        public string NanjingRemark
        {
            // Carries the same label as TwistingOrderNo but is stored under its own
            // NanjingRemarkProperty, so the two values stay independent.
            get { return GetProperty(NanjingRemarkProperty); }
            set { SetProperty(NanjingRemarkProperty, value); }
        }

        /// <summary>
        /// 获取或设置 工厂。
        /// </summary> 
        [CYVIVO.ObjectModel.LabelAttribute("工厂")]
        public static readonly CYVIVO.Domain.Property<CYVIVO.Core.Enums.FactoryEnum?> FactoryProperty = P<SchedulingCriteria>.Register(e => e.Factory);
        /// <summary>
        /// 获取或设置 工厂。
        /// </summary> 
        [CYVIVO.ObjectModel.LabelAttribute("工厂")]
        public CYVIVO.Core.Enums.FactoryEnum? Factory
        {
            // Nullable FactoryEnum, so an unset factory is null rather than the enum's first
            // value.
            get { return GetProperty(FactoryProperty); }
            set { SetProperty(FactoryProperty, value); }
        }

        /// <summary>
        /// 值为 <see cref="P:ReqFactory" /> 的查询实例属性定义。
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("需求工厂")]
        public static readonly CYVIVO.Domain.Property<CYVIVO.Core.Enums.FactoryEnum?> ReqFactoryProperty = P<SchedulingCriteria>.Register(e => e.ReqFactory);
        /// <summary>
        /// 获取或设置 需求工厂。
        /// </summary> 
        [CYVIVO.ObjectModel.LabelAttribute("需求工厂")]
        public CYVIVO.Core.Enums.FactoryEnum? ReqFactory
        {
            // ReqFactory uses the same enum type as Factory but its own property, so the producing
            // and requesting factories are set separately.
            get { return GetProperty(ReqFactoryProperty); }
            set { SetProperty(ReqFactoryProperty, value); }
        }

        /// <summary>
        /// 值为 <see cref="P:StartPlanDate" /> 的查询实例属性定义。
        /// </summary> 
		[CYVIVO.ObjectModel.LabelAttribute("计划开始日期")]
		public static readonly CYVIVO.Domain.Property<CYVIVO.ObjectModel.DateRange> StartPlanDateProperty = P<SchedulingCriteria>.Register(e => e.StartPlanDate);
        /// <summary>
        /// 获取或设置 计划开始日期。
        /// </summary> 
        [CYVIVO.ObjectModel.LabelAttribute("计划开始日期")]
        public CYVIVO.ObjectModel.DateRange StartPlanDate
        {
            // StartPlanDate holds a DateRange rather than a single date, so the planned start can
            // be bounded on both sides.
            get { return GetProperty(StartPlanDateProperty); }
            set { SetProperty(StartPlanDateProperty, value); }
        }

        /// <summary>
        /// 值为 <see cref="P:EndPlanDate" /> 的查询实例属性定义。
        /// </summary> 
		[CYVIVO.ObjectModel.LabelAttribute("计划结束日期")]
		public static readonly CYVIVO.Domain.Property<CYVIVO.ObjectModel.DateRange> EndPlanDateProperty = P<SchedulingCriteria>.Register(e => e.EndPlanDate);
        /// <summary>
        /// 获取或设置 计划结束日期。
        /// </summary> 
        [CYVIVO.ObjectModel.LabelAttribute("计划结束日期")]
        public CYVIVO.ObjectModel.DateRange EndPlanDate
        {
            // Kept as a separate range, so the planned start and the planned end can each be
            // narrowed on their own.
            get { return GetProperty(EndPlanDateProperty); }
            set { SetProperty(EndPlanDateProperty, value); }
        }

        /// <summary>
        /// 获取或设置属性 是否排产汇总。
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("是否排产汇总")]
        public static readonly CYVIVO.Domain.Property<bool> IsGrassilkSumProperty = P<SchedulingCriteria>.Register(e => e.IsGrassilkSum);
        /// <summary>
        /// 获取或设置属性 是否排产汇总。
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("是否排产汇总")]
        public bool IsGrassilkSum
        {
            // Stored under IsGrassilkSumProperty. The constructor has already set it to false.
            get { return GetProperty(IsGrassilkSumProperty); }
            set { SetProperty(IsGrassilkSumProperty, value); }
        }
        /// <summary>
        /// Flag for links to a colour-masterbatch scheduling, per its label. As a non-nullable bool
        /// it has no third "either" state, unlike the nullable enum filters.
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("已关联色母排产")]
        public static readonly CYVIVO.Domain.Property<bool> IsColorMasterbatchProperty = P<SchedulingCriteria>.Register(e => e.IsColorMasterbatch);
        [CYVIVO.ObjectModel.LabelAttribute("已关联色母排产")]
        public bool IsColorMasterbatch
        {
            // Reads the colour-masterbatch flag from its registered property.
            get { return GetProperty(IsColorMasterbatchProperty); }
            set { SetProperty(IsColorMasterbatchProperty, value); }
        }
        /// <summary>
        /// Flag for links to a masterbatch scheduling. It is a plain bool, like the
        /// colour-masterbatch flag.
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("已关联母粒排产")]
        public static readonly CYVIVO.Domain.Property<bool> IsMasterbatchProperty = P<SchedulingCriteria>.Register(e => e.IsMasterbatch);
        [CYVIVO.ObjectModel.LabelAttribute("已关联母粒排产")]
        public bool IsMasterbatch
        {
            get { return GetProperty(IsMasterbatchProperty); }
            set { SetProperty(IsMasterbatchProperty, value); }
        }
        /// <summary>
        /// Flag for links to a KDK heat-setting scheduling, stored under IsKdkschedulingProperty.
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("已关联KDK热定型排产")]
        public static readonly CYVIVO.Domain.Property<bool> IsKdkschedulingProperty = P<SchedulingCriteria>.Register(e => e.IsKdkscheduling);
        [CYVIVO.ObjectModel.LabelAttribute("已关联KDK热定型排产")]
        public bool IsKdkscheduling
        {
            get { return GetProperty(IsKdkschedulingProperty); }
            set { SetProperty(IsKdkschedulingProperty, value); }
        }
        /// <summary>
        /// Flag for links to a twisting scheduling, the last of the four link flags.
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("已关联加捻排产")]
        public static readonly CYVIVO.Domain.Property<bool> IsTwistingProperty = P<SchedulingCriteria>.Register(e => e.IsTwisting);
        [CYVIVO.ObjectModel.LabelAttribute("已关联加捻排产")]
        public bool IsTwisting
        {
            get { return GetProperty(IsTwistingProperty); }
            set { SetProperty(IsTwistingProperty, value); }
        }
        /// <summary>
        /// 值为 <see cref="P:OrderState" /> 的查询实例属性定义。
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("工单状态")]
        public static readonly CYVIVO.Domain.Property<string> OrderStateProperty = P<SchedulingCriteria>.Register(e => e.OrderState);
        /// <summary>
        /// 获取或设置 工单状态
        /// </summary> 
        [CYVIVO.ObjectModel.LabelAttribute("工单状态")]
        public string OrderState
        {
            // Work order state as free text, separate from both BillState and State.
            get { return GetProperty(OrderStateProperty); }
            set { SetProperty(OrderStateProperty, value); }
        }

        /// <summary>
        /// 值为 <see cref="P:ItemName" /> 的查询实例属性定义。
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("物料名称")]
        public static readonly CYVIVO.Domain.Property<string> ItemNameProperty = P<SchedulingCriteria>.Register(e => e.ItemName);
        /// <summary>
        /// 获取或设置 物料名称
        /// </summary> 
        [CYVIVO.ObjectModel.LabelAttribute("物料名称")]
        public string ItemName
        {
            // Item name as text, alongside the ItemId reference rather than replacing it.
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// 值为 <see cref="P:ProductModel" /> 的查询实例属性定义。
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("型号")]
        public static readonly CYVIVO.Domain.Property<string> PrductModelProperty = P<SchedulingCriteria>.Register(e => e.ProductModel);
        /// <summary>
        /// 获取或设置 型号
        /// </summary> 
        [CYVIVO.ObjectModel.LabelAttribute("型号")]
        public string ProductModel
        {
            // The registered property is named PrductModelProperty, so both accessors of
            // ProductModel must use that exact field.
            get { return GetProperty(PrductModelProperty); }
            set { SetProperty(PrductModelProperty, value); }
        }

        /// <summary>
        /// 值为 <see cref="P:PreparationDate" /> 的查询实例属性定义。
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("制单日期")]
        public static readonly CYVIVO.Domain.Property<DateRange> PreparationDateProperty = P<SchedulingCriteria>.Register(e => e.PreparationDate);
        /// <summary>
        /// 获取或设置 制单日期
        /// </summary> 
        [CYVIVO.ObjectModel.LabelAttribute("制单日期")]
        public DateRange PreparationDate
        {
            // Preparation date as a DateRange, so a query can bound when the document was made,
            // the same way as the two plan-date ranges.
            get { return GetProperty(PreparationDateProperty); }
            set { SetProperty(PreparationDateProperty, value); }
        }
        /// <summary>
        /// 值为 <see cref="P:TwistingOrderNo" /> 的查询实例属性定义。
        /// </summary>
        [CYVIVO.ObjectModel.LabelAttribute("加捻工单号")]
        public static readonly CYVIVO.Domain.Property<string> TwistingOrderNoProperty = P<SchedulingCriteria>.Register(e => e.TwistingOrderNo);
        /// <summary>
        /// 获取或设置 加捻工单号
        /// </summary> 
        [CYVIVO.ObjectModel.LabelAttribute("加捻工单号")]
        public string TwistingOrderNo
        {
            // Same label as NanjingRemark, but stored under its own TwistingOrderNoProperty.
            get { return GetProperty(TwistingOrderNoProperty); }
            set { SetProperty(TwistingOrderNoProperty, value); }
        }
        /// <summary>
        /// Override that the Criteria base calls to produce the query result. It returns whatever
        /// list the controller builds.
        /// </summary>
        protected override EntityList Fetch()
        {
            // Resolves the controller from AppRuntime's service container on each call and passes
            // this criteria object itself, so every filter set on it reaches GetSchedulings.
            return AppRuntime.Service.Resolve<SchedulingController>().GetSchedulings(this);
        }
    }
}
