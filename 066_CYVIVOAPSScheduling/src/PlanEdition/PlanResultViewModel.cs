/*
 * Holds one scheduled plan row as a display view model in which every value is stored as a string.
 * There are two ways to build it. The parameterless constructor sets only the change type. The
 * other copies and formats values from a PlanResult and takes the change type from its caller.
 * Each value lives in a managed property that is registered once as a static field and read and
 * written through GetProperty and SetProperty, so the base ViewModel holds the state rather than
 * private fields.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.APS.Scheduling.PlanEdition
{
    /// <summary>
    /// 计划结果
    /// </summary>
    [Serializable, RootEntity, EntityWithConfigAttribute(typeof(PlanResultDistinguishColorConfig))]
    [Label("计划结果")]
    public class PlanResultViewModel : CYVIVO.Domain.ViewModel
    {
        /// <summary>
        /// Used when there is no source plan result. Only ChangeType gets a value here; every other
        /// property keeps whatever the managed property store returns for an unset string.
        /// </summary>
        public PlanResultViewModel()
        {
            // Only this constructor supplies this default change type. The PlanResult constructor
            // does not chain to this one, so it never applies this text.
            ChangeType = "无变化".L10N();
        }

        /// <summary>
        /// Requires a non-null planResult, because its members are read without a check and a null
        /// argument throws NullReferenceException at the first read. Thirteen properties are not
        /// touched here: CustomerCode, PromiseDelivery, ItemCode, Qty, UnitQty, IsLocked,
        /// Description, IsSameMode, IsProgressComplete, ProductOrderState, PlanTaskId,
        /// PlanTaskDetailId and ChangeItem. Callers must set them afterwards if they are needed.
        /// </summary>
        public PlanResultViewModel(PlanResult planResult, string changeType)
        {
            // The caller's changeType is stored as given, with no null or empty check. Like every
            // assignment below, it goes through the property setter and so through SetProperty
            // with the FromApplicationLogic source.
            ChangeType = changeType;
            // The order code, tech order code and route are assigned without conversion or null
            // replacement, so an empty or null source value stays the same here.
            ProductionOrderCode = planResult.ProductionOrderCode; ;
            ProcessTechOrderCode = planResult.ProcessTechOrderCode; ;
            ProcessTechRoute = planResult.ProcessTechRoute; ;
            // Priority and PlanAmount use plain ToString with no format string, so they keep all
            // the digits the source prints, unlike Duration, Eff and SAM.
            Priority = planResult.Priority.ToString(); ;
            PlanAmount = planResult.PlanAmount.ToString(); ;
            // The f2 format rounds to exactly two decimals: a duration of 3.14159 becomes "3.14"
            // and 2 becomes "2.00". The decimal separator comes from the current culture, so the
            // same value can print differently on another machine.
            Duration = planResult.Duration.ToString("f2"); ;
            // Eff and SAM follow the same two-decimal rule; an efficiency of 0.8765 is shown as
            // "0.88", so the extra precision is lost in this view model.
            Eff = planResult.Eff.ToString("f2");
            SaleNo = planResult.SaleNo;
            SAM = planResult.SAM.ToString("f2");
            // The start, end, material and delivery times are turned into text with the
            // parameterless ToString, so their layout follows the current culture. The typed
            // values are not kept anywhere in this class.
            StartTime = planResult.StartTime.ToString();
            EndTime = planResult.EndTime.ToString();
            RawMaterialDate = planResult.RawMaterialDate.ToString();
            RequireDelivery = planResult.RequireDelivery.ToString();
            ResourceCode = planResult.ResourceCode;
            // Status is the only value converted with ToLabel rather than ToString, so it holds
            // whatever text ToLabel gives for the status and not the raw value.
            Status = planResult.Status.ToLabel();
            // Transfer batch and transport time are unformatted, like Priority and PlanAmount.
            TransferBatch = planResult.TransferBatch.ToString();
            TransportTime = planResult.TransportTime.ToString();
        }

        #region 属性

        /// <summary>
        /// 生产订单编码
        /// </summary>
        [Label("生产订单编码")]
        public static readonly CYVIVO.Domain.Property<string> ProductionOrderCodeProperty = P<PlanResultViewModel>.Register(e => e.ProductionOrderCode);
        /// <summary>
        /// Every property in this region follows the same pattern. A public accessor wraps a static
        /// Property registered through P&lt;PlanResultViewModel&gt;.Register, with a lambda that
        /// names the accessor.
        /// </summary>
        public string ProductionOrderCode
        {
            // Reads from the base class store, keyed by the static field; no value is cached in
            // the instance.
            get { return GetProperty(ProductionOrderCodeProperty); }
            // Every setter in this class passes FromApplicationLogic as the change source,
            // including the assignments made in the constructors.
            set { this.SetProperty(ProductionOrderCodeProperty, value, ManagedPropertyChangedSource.FromApplicationLogic); }
        }

        /// <summary>
        /// 制程工艺单编码
        /// </summary>
        [Label("制程工艺单编码")]
        public static readonly CYVIVO.Domain.Property<string> ProcessTechOrderCodeProperty = P<PlanResultViewModel>.Register(e => e.ProcessTechOrderCode);
        public string ProcessTechOrderCode
        {
            get { return GetProperty(ProcessTechOrderCodeProperty); }
            set { this.SetProperty(ProcessTechOrderCodeProperty, value, ManagedPropertyChangedSource.FromApplicationLogic); }
        }

        /// <summary>
        /// 制程工艺路线
        /// </summary>
        [Label("制程工艺路线")]
        public static readonly CYVIVO.Domain.Property<string> ProcessTechRouteProperty = P<PlanResultViewModel>.Register(e => e.ProcessTechRoute);
        public string ProcessTechRoute
        {
            get { return GetProperty(ProcessTechRouteProperty); }
            set { this.SetProperty(ProcessTechRouteProperty, value, ManagedPropertyChangedSource.FromApplicationLogic); }
        }

        /// <summary>
        /// 销售订单号
        /// </summary>
        [Label("销售订单号")]
        public static readonly CYVIVO.Domain.Property<string> SaleNoProperty = P<PlanResultViewModel>.Register(e => e.SaleNo);
        public string SaleNo
        {
            get { return GetProperty(SaleNoProperty); }
            set { this.SetProperty(SaleNoProperty, value, ManagedPropertyChangedSource.FromApplicationLogic); }
        }

        /// <summary>
        ///  客户编码
        /// </summary>
        [Label("客户编码")]
        public static readonly CYVIVO.Domain.Property<string> CustomerCodeProperty = P<PlanResultViewModel>.Register(e => e.CustomerCode);
        /// <summary>
        /// Not filled by the PlanResult constructor; set it separately when the customer code must
        /// be shown.
        /// </summary>
        public string CustomerCode
        {
            get { return GetProperty(CustomerCodeProperty); }
            set { this.SetProperty(CustomerCodeProperty, value, ManagedPropertyChangedSource.FromApplicationLogic); }
        }

        /// <summary>
        /// 客户交期
        /// </summary>
        [Label("客户交期")]
        public static readonly CYVIVO.Domain.Property<string> RequireDeliveryProperty = P<PlanResultViewModel>.Register(e => e.RequireDelivery);
        /// <summary>
        /// Filled from planResult.RequireDelivery through plain ToString, so its date layout
        /// depends on the current culture.
        /// </summary>
        public string RequireDelivery
        {
            get { return GetProperty(RequireDeliveryProperty); }
            set { this.SetProperty(RequireDeliveryProperty, value, ManagedPropertyChangedSource.FromApplicationLogic); }
        }

        /// <summary>
        /// 工厂交期
        /// </summary>
        [Label("工厂交期")]
        public static readonly CYVIVO.Domain.Property<string> PromiseDeliveryProperty = P<PlanResultViewModel>.Register(e => e.PromiseDelivery);
        /// <summary>
        /// Unlike RequireDelivery, this delivery value is never copied from the plan result and
        /// stays unset unless a caller assigns it.
        /// </summary>
        public string PromiseDelivery
        {
            get { return GetProperty(PromiseDeliveryProperty); }
            set { this.SetProperty(PromiseDeliveryProperty, value, ManagedPropertyChangedSource.FromApplicationLogic); }
        }

        /// <summary>
        /// 优先级
        /// </summary>
        [Label("优先级")]
        public static readonly CYVIVO.Domain.Property<string> PriorityProperty = P<PlanResultViewModel>.Register(e => e.Priority);
        /// <summary>
        /// Holds unformatted text, so sorting or comparing this column orders text and not numbers:
        /// "10" sorts before "9".
        /// </summary>
        public string Priority
        {
            get { return GetProperty(PriorityProperty); }
            set { this.SetProperty(PriorityProperty, value, ManagedPropertyChangedSource.FromApplicationLogic); }
        }

        /// <summary>
        /// 齐料日期
        /// </summary>
        [Label("齐料日期")]
        public static readonly CYVIVO.Domain.Property<string> RawMaterialDateProperty = P<PlanResultViewModel>.Register(e => e.RawMaterialDate);
        /// <summary>
        /// Set from the plan result's material date text; nothing parses it back, so changing it
        /// here has no effect on any typed date.
        /// </summary>
        public string RawMaterialDate
        {
            get { return GetProperty(RawMaterialDateProperty); }
            set { this.SetProperty(RawMaterialDateProperty, value, ManagedPropertyChangedSource.FromApplicationLogic); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly CYVIVO.Domain.Property<string> ItemCodeProperty = P<PlanResultViewModel>.Register(e => e.ItemCode);
        /// <summary>
        /// Not filled by the PlanResult constructor.
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { this.SetProperty(ItemCodeProperty, value, ManagedPropertyChangedSource.FromApplicationLogic); }
        }

        /// <summary>
        ///  订单数量
        /// </summary>
        [Label("订单数量")]
        public static readonly CYVIVO.Domain.Property<string> QtyProperty = P<PlanResultViewModel>.Register(e => e.Qty);
        /// <summary>
        /// Separate from PlanAmount: the constructor fills PlanAmount but leaves this quantity
        /// unset.
        /// </summary>
        public string Qty
        {
            get { return GetProperty(QtyProperty); }
            set { this.SetProperty(QtyProperty, value, ManagedPropertyChangedSource.FromApplicationLogic); }
        }

        /// <summary>
        /// 转运批量
        /// </summary>
        [Label("转运批量")]
        public static readonly CYVIVO.Domain.Property<string> TransferBatchProperty = P<PlanResultViewModel>.Register(e => e.TransferBatch);
        /// <summary>
        /// Filled by the constructor with the unformatted text of the source transfer batch.
        /// </summary>
        public string TransferBatch
        {
            get { return GetProperty(TransferBatchProperty); }
            set { this.SetProperty(TransferBatchProperty, value, ManagedPropertyChangedSource.FromApplicationLogic); }
        }

        /// <summary>
        /// 运输时间
        /// </summary>
        [Label("运输时间")]
        public static readonly CYVIVO.Domain.Property<string> TransportTimeProperty = P<PlanResultViewModel>.Register(e => e.TransportTime);
        public string TransportTime
        {
            get { return GetProperty(TransportTimeProperty); }
            set { this.SetProperty(TransportTimeProperty, value, ManagedPropertyChangedSource.FromApplicationLogic); }
        }

        /// <summary>
        /// 生产资源编码
        /// </summary>
        [Label("生产资源编码")]
        public static readonly CYVIVO.Domain.Property<string> ResourceCodeProperty = P<PlanResultViewModel>.Register(e => e.ResourceCode);
        /// <summary>
        /// Copied from the plan result without conversion.
        /// </summary>
        public string ResourceCode
        {
            get { return GetProperty(ResourceCodeProperty); }
            set { this.SetProperty(ResourceCodeProperty, value, ManagedPropertyChangedSource.FromApplicationLogic); }
        }

        /// <summary>
        ///  计划数量
        /// </summary>
        [Label("计划数量")]
        public static readonly CYVIVO.Domain.Property<string> PlanAmountProperty = P<PlanResultViewModel>.Register(e => e.PlanAmount);
        /// <summary>
        /// Stored as text, so numeric totals over rows need parsing first, and text ordering puts
        /// "100" before "20".
        /// </summary>
        public string PlanAmount
        {
            get { return GetProperty(PlanAmountProperty); }
            set { this.SetProperty(PlanAmountProperty, value, ManagedPropertyChangedSource.FromApplicationLogic); }
        }

        /// <summary>
        /// 工艺定额
        /// </summary>
        [Label("工艺定额")]
        public static readonly CYVIVO.Domain.Property<string> SAMProperty = P<PlanResultViewModel>.Register(e => e.SAM);
        /// <summary>
        /// Always has two decimals when built from a PlanResult, for example "1.50"; values
        /// assigned later keep whatever text the caller gives.
        /// </summary>
        public string SAM
        {
            get { return GetProperty(SAMProperty); }
            set { this.SetProperty(SAMProperty, value, ManagedPropertyChangedSource.FromApplicationLogic); }
        }

        /// <summary>
        /// 效率
        /// </summary>
        [Label("效率")]
        public static readonly CYVIVO.Domain.Property<string> EffProperty = P<PlanResultViewModel>.Register(e => e.Eff);
        /// <summary>
        /// Built with the f2 format, so an efficiency stored as a fraction such as 0.9 shows as
        /// "0.90" and not as a percentage.
        /// </summary>
        public string Eff
        {
            get { return GetProperty(EffProperty); }
            set { this.SetProperty(EffProperty, value, ManagedPropertyChangedSource.FromApplicationLogic); }
        }

        /// <summary>
        /// 单位用量
        /// </summary>
        [Label("单位用量")]
        public static readonly CYVIVO.Domain.Property<string> UnitQtyProperty = P<PlanResultViewModel>.Register(e => e.UnitQty);
        /// <summary>
        /// Not filled by the PlanResult constructor.
        /// </summary>
        public string UnitQty
        {
            get { return GetProperty(UnitQtyProperty); }
            set { this.SetProperty(UnitQtyProperty, value, ManagedPropertyChangedSource.FromApplicationLogic); }
        }

        /// <summary>
        ///  计划开始时间
        /// </summary>
        [Label("计划开始时间")]
        public static readonly CYVIVO.Domain.Property<string> StartTimeProperty = P<PlanResultViewModel>.Register(e => e.StartTime);
        /// <summary>
        /// Holds culture-formatted date text from the constructor; ordering these strings is text
        /// ordering and does not always match time order.
        /// </summary>
        public string StartTime
        {
            get { return GetProperty(StartTimeProperty); }
            set { this.SetProperty(StartTimeProperty, value, ManagedPropertyChangedSource.FromApplicationLogic); }
        }

        /// <summary>
        ///  计划结束时间
        /// </summary>
        [Label("计划结束时间")]
        public static readonly CYVIVO.Domain.Property<string> EndTimeProperty = P<PlanResultViewModel>.Register(e => e.EndTime);
        public string EndTime
        {
            get { return GetProperty(EndTimeProperty); }
            set { this.SetProperty(EndTimeProperty, value, ManagedPropertyChangedSource.FromApplicationLogic); }
        }

        /// <summary>
        ///  生产周期
        /// </summary>
        [Label("生产周期")]
        public static readonly CYVIVO.Domain.Property<string> DurationProperty = P<PlanResultViewModel>.Register(e => e.Duration);
        /// <summary>
        /// Two-decimal text of the source duration, rounded by the f2 format.
        /// </summary>
        public string Duration
        {
            get { return GetProperty(DurationProperty); }
            set { this.SetProperty(DurationProperty, value, ManagedPropertyChangedSource.FromApplicationLogic); }
        }

        /// <summary>
        /// 是否锁定
        /// </summary>
        [Label("是否锁定")]
        public static readonly CYVIVO.Domain.Property<string> IsLockedProperty = P<PlanResultViewModel>.Register(e => e.IsLocked);
        /// <summary>
        /// A flag kept as a string, not a bool, so any text a caller writes is stored unchecked;
        /// the constructor leaves it unset.
        /// </summary>
        public string IsLocked
        {
            get { return GetProperty(IsLockedProperty); }
            set { this.SetProperty(IsLockedProperty, value, ManagedPropertyChangedSource.FromApplicationLogic); }
        }

        /// <summary>
        /// 描述
        /// </summary>
        [Label("描述")]
        public static readonly CYVIVO.Domain.Property<string> DescriptionProperty = P<PlanResultViewModel>.Register(e => e.Description);
        /// <summary>
        /// Free text that neither constructor sets.
        /// </summary>
        public string Description
        {
            get { return GetProperty(DescriptionProperty); }
            set { this.SetProperty(DescriptionProperty, value, ManagedPropertyChangedSource.FromApplicationLogic); }
        }

        /// <summary>
        /// 是否共模
        /// </summary>
        [Label("是否共模")]
        public static readonly CYVIVO.Domain.Property<string> IsSameModeProperty = P<PlanResultViewModel>.Register(e => e.IsSameMode);
        /// <summary>
        /// Another flag stored as a string and left unset by both constructors.
        /// </summary>
        public string IsSameMode
        {
            get { return GetProperty(IsSameModeProperty); }
            set { this.SetProperty(IsSameModeProperty, value, ManagedPropertyChangedSource.FromApplicationLogic); }
        }

        /// <summary>
        /// 是否完成
        /// </summary>
        [Label("是否完成")]
        public static readonly CYVIVO.Domain.Property<string> IsProgressCompleteProperty = P<PlanResultViewModel>.Register(e => e.IsProgressComplete);
        /// <summary>
        /// Stored as a string like the other flags; neither constructor fills it.
        /// </summary>
        public string IsProgressComplete
        {
            get { return GetProperty(IsProgressCompleteProperty); }
            set { this.SetProperty(IsProgressCompleteProperty, value, ManagedPropertyChangedSource.FromApplicationLogic); }
        }


        /// <summary>
        /// 计划状态
        /// </summary>
        [Label("计划状态")]
        public static readonly CYVIVO.Domain.Property<string> StatusProperty = P<PlanResultViewModel>.Register(e => e.Status);
        /// <summary>
        /// Holds ToLabel text when built from a PlanResult, so code comparing it must compare
        /// against that label text and not the status value.
        /// </summary>
        public string Status
        {
            get { return GetProperty(StatusProperty); }
            set { this.SetProperty(StatusProperty, value, ManagedPropertyChangedSource.FromApplicationLogic); }
        }


        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly CYVIVO.Domain.Property<string> ProductOrderStateProperty = P<PlanResultViewModel>.Register(e => e.ProductOrderState);
        /// <summary>
        /// Separate from Status: the constructor fills Status but never this one.
        /// </summary>
        public string ProductOrderState
        {
            get { return GetProperty(ProductOrderStateProperty); }
            set { this.SetProperty(ProductOrderStateProperty, value, ManagedPropertyChangedSource.FromApplicationLogic); }
        }

        /// <summary>
        /// 计划ID
        /// </summary>
        [Label("计划ID")]
        public static readonly CYVIVO.Domain.Property<string> PlanTaskIdProperty = P<PlanResultViewModel>.Register(e => e.PlanTaskId);
        /// <summary>
        /// The identifier is kept as a string and is not copied from the plan result, so rows built
        /// by the PlanResult constructor carry no plan ID unless a caller sets one.
        /// </summary>
        public string PlanTaskId
        {
            get { return GetProperty(PlanTaskIdProperty); }
            set { this.SetProperty(PlanTaskIdProperty, value, ManagedPropertyChangedSource.FromApplicationLogic); }
        }


        /// <summary>
        ///  计划明细ID
        /// </summary>
        [Label("计划明细ID")]
        public static readonly CYVIVO.Domain.Property<string> PlanTaskDetailIdProperty = P<PlanResultViewModel>.Register(e => e.PlanTaskDetailId);
        /// <summary>
        /// Like PlanTaskId, this is left unset by both constructors.
        /// </summary>
        public string PlanTaskDetailId
        {
            get { return GetProperty(PlanTaskDetailIdProperty); }
            set { this.SetProperty(PlanTaskDetailIdProperty, value, ManagedPropertyChangedSource.FromApplicationLogic); }
        }

        /// <summary>
        ///  变动项
        /// </summary>
        [Label("变动项")]
        public static readonly CYVIVO.Domain.Property<string> ChangeItemProperty = P<PlanResultViewModel>.Register(e => e.ChangeItem);
        /// <summary>
        /// Neither constructor sets this; only ChangeType receives change information at
        /// construction.
        /// </summary>
        public string ChangeItem
        {
            get { return GetProperty(ChangeItemProperty); }
            set { this.SetProperty(ChangeItemProperty, value, ManagedPropertyChangedSource.FromApplicationLogic); }
        }


        /// <summary>
        ///  变动类型
        /// </summary>
        [Label("变动类型")]
        public static readonly CYVIVO.Domain.Property<string> ChangeTypeProperty = P<PlanResultViewModel>.Register(e => e.ChangeType);
        /// <summary>
        /// The only property that both constructors set: the parameterless one stores the localized
        /// default text, and the other stores the caller's argument unchanged, null included.
        /// </summary>
        public string ChangeType
        {
            get { return GetProperty(ChangeTypeProperty); }
            set { this.SetProperty(ChangeTypeProperty, value, ManagedPropertyChangedSource.FromApplicationLogic); }
        }
        #endregion
    }
}
