/*
 * Holds one flat record of planning data for a product order, plus a second group of
 * Process-prefixed fields, as a serializable root entity whose id type is double. Every property
 * follows one pattern: a static readonly Property<T> descriptor is registered through
 * P<APPoLoadingViewModel>.Register with a lambda naming the property, and the getter and setter
 * pass that descriptor to the base Entity's GetProperty and SetProperty. No instance field holds a
 * value directly, so each value is stored wherever the base class keeps it, keyed by its
 * descriptor. The class has no methods or logic of its own, needs no order of calls, and checks
 * nothing between its values.
 */
using System;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.EventMessages;

namespace CYVIVO.APS.AdvancePlan.Simulations
{
    /// <summary>
    /// Only instance state takes part in serialization. The static descriptor fields below are
    /// shared by every instance, so they are not part of any serialized object.
    /// </summary>
    [Serializable]
    [RootEntity]
    public class APPoLoadingViewModel : Entity<double>
    {
        /// <summary>
        /// The lambda passed to Register names the property this descriptor belongs to, and the
        /// getter and setter must pass this same descriptor. If a block is copied and the
        /// descriptor is not renamed in both accessors, two properties end up reading and writing
        /// one stored value. Ids here are double, matching the Entity&lt;double&gt; base.
        /// </summary>
        public static readonly Property<double> ProductOrderIdProperty = P<APPoLoadingViewModel>.Register(e => e.ProductOrderId);
        public double ProductOrderId
        {
            get => GetProperty(ProductOrderIdProperty);
            set => SetProperty(ProductOrderIdProperty, value);
        }

        public static readonly Property<string> ProductOrderCodeProperty = P<APPoLoadingViewModel>.Register(e => e.ProductOrderCode);
        public string ProductOrderCode
        {
            get => GetProperty(ProductOrderCodeProperty);
            set => SetProperty(ProductOrderCodeProperty, value);
        }

        public static readonly Property<string> SaleNoProperty = P<APPoLoadingViewModel>.Register(e => e.SaleNo);
        public string SaleNo
        {
            get => GetProperty(SaleNoProperty);
            set => SetProperty(SaleNoProperty, value);
        }

        /// <summary>
        /// ItemId is non-nullable while ModelId below is double?, so only the model reference can
        /// be left without a value.
        /// </summary>
        public static readonly Property<double> ItemIdProperty = P<APPoLoadingViewModel>.Register(e => e.ItemId);
        public double ItemId
        {
            get => GetProperty(ItemIdProperty);
            set => SetProperty(ItemIdProperty, value);
        }

        public static readonly Property<double?> ModelIdProperty = P<APPoLoadingViewModel>.Register(e => e.ModelId);
        public double? ModelId
        {
            get => GetProperty(ModelIdProperty);
            set => SetProperty(ModelIdProperty, value);
        }

        /// <summary>
        /// Nullable, so a record can carry no customer. Callers must handle the null case before
        /// using the value.
        /// </summary>
        public static readonly Property<double?> CustomerIdProperty = P<APPoLoadingViewModel>.Register(e => e.CustomerId);
        public double? CustomerId
        {
            get => GetProperty(CustomerIdProperty);
            set => SetProperty(CustomerIdProperty, value);
        }

        /// <summary>
        /// Qty uses decimal rather than double, so quantities such as 0.1 are stored exactly and
        /// sums of them do not pick up binary rounding error.
        /// </summary>
        public static readonly Property<decimal> QtyProperty = P<APPoLoadingViewModel>.Register(e => e.Qty);
        public decimal Qty
        {
            get => GetProperty(QtyProperty);
            set => SetProperty(QtyProperty, value);
        }

        /// <summary>
        /// OrderState holds a ProductOrderState value. It is a separate enum type from
        /// ProcessOrderState further down, so the two cannot be compared or assigned to each other
        /// without a cast.
        /// </summary>
        public static readonly Property<ProductOrderState> OrderStateProperty = P<APPoLoadingViewModel>.Register(e => e.OrderState);
        public ProductOrderState OrderState
        {
            get => GetProperty(OrderStateProperty);
            set => SetProperty(OrderStateProperty, value);
        }

        /// <summary>
        /// SuggestStart and SuggestEnd are both nullable and set independently. Nothing in this
        /// class requires that start precede end, or that both be present together.
        /// </summary>
        public static readonly Property<DateTime?> SuggestStartProperty = P<APPoLoadingViewModel>.Register(e => e.SuggestStart);
        public DateTime? SuggestStart
        {
            get => GetProperty(SuggestStartProperty);
            set => SetProperty(SuggestStartProperty, value);
        }

        public static readonly Property<DateTime?> SuggestEndProperty = P<APPoLoadingViewModel>.Register(e => e.SuggestEnd);
        public DateTime? SuggestEnd
        {
            get => GetProperty(SuggestEndProperty);
            set => SetProperty(SuggestEndProperty, value);
        }

        public static readonly Property<DateTime?> RawMaterialDateProperty = P<APPoLoadingViewModel>.Register(e => e.RawMaterialDate);
        public DateTime? RawMaterialDate
        {
            get => GetProperty(RawMaterialDateProperty);
            set => SetProperty(RawMaterialDateProperty, value);
        }

        /// <summary>
        /// RequireDelivery and PromiseDelivery are non-nullable DateTime, unlike the suggested
        /// dates, so every record carries a value for both.
        /// </summary>
        public static readonly Property<DateTime> RequireDeliveryProperty = P<APPoLoadingViewModel>.Register(e => e.RequireDelivery);
        public DateTime RequireDelivery
        {
            get => GetProperty(RequireDeliveryProperty);
            set => SetProperty(RequireDeliveryProperty, value);
        }

        public static readonly Property<DateTime> PromiseDeliveryProperty = P<APPoLoadingViewModel>.Register(e => e.PromiseDelivery);
        public DateTime PromiseDelivery
        {
            get => GetProperty(PromiseDeliveryProperty);
            set => SetProperty(PromiseDeliveryProperty, value);
        }

        public static readonly Property<int> PriorityProperty = P<APPoLoadingViewModel>.Register(e => e.Priority);
        public int Priority
        {
            get => GetProperty(PriorityProperty);
            set => SetProperty(PriorityProperty, value);
        }

        /// <summary>
        /// AssignBasis is free text. No format or allowed values are enforced here.
        /// </summary>
        public static readonly Property<string> AssignBasisProperty = P<APPoLoadingViewModel>.Register(e => e.AssignBasis);
        public string AssignBasis
        {
            get => GetProperty(AssignBasisProperty);
            set => SetProperty(AssignBasisProperty, value);
        }

        /// <summary>
        /// TopOrderId is nullable and TopOrderCode is a separate string, so the two are stored
        /// independently and can disagree. Nothing here keeps them in step.
        /// </summary>
        public static readonly Property<double?> TopOrderIdProperty = P<APPoLoadingViewModel>.Register(e => e.TopOrderId);
        public double? TopOrderId
        {
            get => GetProperty(TopOrderIdProperty);
            set => SetProperty(TopOrderIdProperty, value);
        }

        public static readonly Property<string> TopOrderCodeProperty = P<APPoLoadingViewModel>.Register(e => e.TopOrderCode);
        public string TopOrderCode
        {
            get => GetProperty(TopOrderCodeProperty);
            set => SetProperty(TopOrderCodeProperty, value);
        }

        /// <summary>
        /// FactoryId and AppointFactoryId are both non-nullable doubles held side by side. This
        /// class does not relate them or require them to match.
        /// </summary>
        public static readonly Property<double> FactoryIdProperty = P<APPoLoadingViewModel>.Register(e => e.FactoryId);
        public double FactoryId
        {
            get => GetProperty(FactoryIdProperty);
            set => SetProperty(FactoryIdProperty, value);
        }

        public static readonly Property<double> AppointFactoryIdProperty = P<APPoLoadingViewModel>.Register(e => e.AppointFactoryId);
        public double AppointFactoryId
        {
            get => GetProperty(AppointFactoryIdProperty);
            set => SetProperty(AppointFactoryIdProperty, value);
        }


        /// <summary>
        /// The property shares its name with its type. C# resolves ReviewStatus.X inside this class
        /// to the enum member when the property has no such member, but qualify the type name if an
        /// ambiguity ever appears. The same applies to RealStatus and ProductRelation below.
        /// </summary>
        public static readonly Property<ReviewStatus> ReviewStatusProperty = P<APPoLoadingViewModel>.Register(e => e.ReviewStatus);
        public ReviewStatus ReviewStatus
        {
            get => GetProperty(ReviewStatusProperty);
            set => SetProperty(ReviewStatusProperty, value);
        }

        public static readonly Property<ProductOrderType> OrderTypeProperty = P<APPoLoadingViewModel>.Register(e => e.OrderType);
        public ProductOrderType OrderType
        {
            get => GetProperty(OrderTypeProperty);
            set => SetProperty(OrderTypeProperty, value);
        }

        public static readonly Property<RealStatus> RealStatusProperty = P<APPoLoadingViewModel>.Register(e => e.RealStatus);
        public RealStatus RealStatus
        {
            get => GetProperty(RealStatusProperty);
            set => SetProperty(RealStatusProperty, value);
        }

        /// <summary>
        /// IsLocked is only stored here. No setter in this class reads it or refuses changes when
        /// it is true.
        /// </summary>
        public static readonly Property<bool> IsLockedProperty = P<APPoLoadingViewModel>.Register(e => e.IsLocked);
        public bool IsLocked
        {
            get => GetProperty(IsLockedProperty);
            set => SetProperty(IsLockedProperty, value);
        }
        public static readonly Property<DateTime?> ArrivalDateProperty = P<APPoLoadingViewModel>.Register(e => e.ArrivalDate);
        public DateTime? ArrivalDate
        {
            get => GetProperty(ArrivalDateProperty);
            set => SetProperty(ArrivalDateProperty, value);
        }

        /// <summary>
        /// The Process-prefixed properties form a second group next to the order fields.
        /// ProcessTechOrderId is non-nullable, while ProcessItemId and ProcessModelId are double?
        /// and can be absent.
        /// </summary>
        public static readonly Property<double> ProcessTechOrderIdProperty = P<APPoLoadingViewModel>.Register(e => e.ProcessTechOrderId);
        public double ProcessTechOrderId
        {
            get => GetProperty(ProcessTechOrderIdProperty);
            set => SetProperty(ProcessTechOrderIdProperty, value);
        }

        public static readonly Property<double?> ProcessItemIdProperty = P<APPoLoadingViewModel>.Register(e => e.ProcessItemId);
        public double? ProcessItemId
        {
            get => GetProperty(ProcessItemIdProperty);
            set => SetProperty(ProcessItemIdProperty, value);
        }

        public static readonly Property<double?> ProcessModelIdProperty = P<APPoLoadingViewModel>.Register(e => e.ProcessModelId);
        public double? ProcessModelId
        {
            get => GetProperty(ProcessModelIdProperty);
            set => SetProperty(ProcessModelIdProperty, value);
        }
        /// <summary>
        /// ProcessTechTypeId and ProcessTechId are non-nullable doubles, like ProcessTechOrderId.
        /// </summary>
        public static readonly Property<double> ProcessTechTypeIdProperty = P<APPoLoadingViewModel>.Register(e => e.ProcessTechTypeId);
        public double ProcessTechTypeId
        {
            get => GetProperty(ProcessTechTypeIdProperty);
            set => SetProperty(ProcessTechTypeIdProperty, value);
        }

        public static readonly Property<double> ProcessTechIdProperty = P<APPoLoadingViewModel>.Register(e => e.ProcessTechId);
        public double ProcessTechId
        {
            get => GetProperty(ProcessTechIdProperty);
            set => SetProperty(ProcessTechIdProperty, value);
        }

        public static readonly Property<string> ProcessTechOrderCodeProperty = P<APPoLoadingViewModel>.Register(e => e.ProcessTechOrderCode);
        public string ProcessTechOrderCode
        {
            get => GetProperty(ProcessTechOrderCodeProperty);
            set => SetProperty(ProcessTechOrderCodeProperty, value);
        }

        /// <summary>
        /// Amount is decimal, like Qty. Nothing here derives one from the other.
        /// </summary>
        public static readonly Property<decimal> AmountProperty = P<APPoLoadingViewModel>.Register(e => e.Amount);
        public decimal Amount
        {
            get => GetProperty(AmountProperty);
            set => SetProperty(AmountProperty, value);
        }
        /// <summary>
        /// ResourceGroupId is nullable, so a record can have no resource group.
        /// </summary>
        public static readonly Property<double?> ResourceGroupIdProperty = P<APPoLoadingViewModel>.Register(e => e.ResourceGroupId);
        public double? ResourceGroupId
        {
            get => GetProperty(ResourceGroupIdProperty);
            set => SetProperty(ResourceGroupIdProperty, value);
        }

        /// <summary>
        /// This state uses ProcessTechOrderState, not the ProductOrderState used by OrderState.
        /// </summary>
        public static readonly Property<ProcessTechOrderState> ProcessOrderStateProperty = P<APPoLoadingViewModel>.Register(e => e.ProcessOrderState);
        public ProcessTechOrderState ProcessOrderState
        {
            get => GetProperty(ProcessOrderStateProperty);
            set => SetProperty(ProcessOrderStateProperty, value);
        }

        /// <summary>
        /// These mirror the order-level SuggestStart, SuggestEnd and RawMaterialDate for the
        /// Process group. Each is nullable and stored independently of its order-level counterpart.
        /// </summary>
        public static readonly Property<DateTime?> ProcessSuggestStartProperty = P<APPoLoadingViewModel>.Register(e => e.ProcessSuggestStart);
        public DateTime? ProcessSuggestStart
        {
            get => GetProperty(ProcessSuggestStartProperty);
            set => SetProperty(ProcessSuggestStartProperty, value);
        }

        public static readonly Property<DateTime?> ProcessSuggestEndProperty = P<APPoLoadingViewModel>.Register(e => e.ProcessSuggestEnd);
        public DateTime? ProcessSuggestEnd
        {
            get => GetProperty(ProcessSuggestEndProperty);
            set => SetProperty(ProcessSuggestEndProperty, value);
        }

        public static readonly Property<DateTime?> ProcessRawMaterialDateProperty = P<APPoLoadingViewModel>.Register(e => e.ProcessRawMaterialDate);
        public DateTime? ProcessRawMaterialDate
        {
            get => GetProperty(ProcessRawMaterialDateProperty);
            set => SetProperty(ProcessRawMaterialDateProperty, value);
        }

        /// <summary>
        /// CruxCompleteDate is a nullable date with no stated relation to the other dates in this
        /// class.
        /// </summary>
        public static readonly Property<DateTime?> CruxCompleteDateProperty = P<APPoLoadingViewModel>.Register(e => e.CruxCompleteDate);
        public DateTime? CruxCompleteDate
        {
            get => GetProperty(CruxCompleteDateProperty);
            set => SetProperty(CruxCompleteDateProperty, value);
        }

        /// <summary>
        /// A nullable id. When null, the record points to no next process tech order id.
        /// </summary>
        public static readonly Property<double?> NextProcessTechOrderIdProperty = P<APPoLoadingViewModel>.Register(e => e.NextProcessTechOrderId);
        public double? NextProcessTechOrderId
        {
            get => GetProperty(NextProcessTechOrderIdProperty);
            set => SetProperty(NextProcessTechOrderIdProperty, value);
        }



        /// <summary>
        /// ProductRelation is a value type wrapped as nullable, so the property can hold "no value"
        /// in addition to each value of that type.
        /// </summary>
        public static readonly Property<ProductRelation?> ProductRelationProperty = P<APPoLoadingViewModel>.Register(e => e.ProductRelation);
        public ProductRelation? ProductRelation
        {
            get => GetProperty(ProductRelationProperty);
            set => SetProperty(ProductRelationProperty, value);
        }


        /// <summary>
        /// NodeNumber is a plain int with no range enforced here.
        /// </summary>
        public static readonly Property<int> NodeNumberProperty = P<APPoLoadingViewModel>.Register(e => e.NodeNumber);
        public int NodeNumber
        {
            get => GetProperty(NodeNumberProperty);
            set => SetProperty(NodeNumberProperty, value);
        }

        /// <summary>
        /// IntervalDays is decimal?, so fractional days such as 1.5 are stored exactly, and null
        /// stands for no interval.
        /// </summary>
        public static readonly Property<decimal?> IntervalDaysProperty = P<APPoLoadingViewModel>.Register(e => e.IntervalDays);
        public decimal? IntervalDays
        {
            get => GetProperty(IntervalDaysProperty);
            set => SetProperty(IntervalDaysProperty, value);
        }

        /// <summary>
        /// A plain bool flag. Nothing in this class sets it from other properties.
        /// </summary>
        public static readonly Property<bool> IsBottleneckProperty = P<APPoLoadingViewModel>.Register(e => e.IsBottleneck);
        public bool IsBottleneck
        {
            get => GetProperty(IsBottleneckProperty);
            set => SetProperty(IsBottleneckProperty, value);
        }
    }
}
