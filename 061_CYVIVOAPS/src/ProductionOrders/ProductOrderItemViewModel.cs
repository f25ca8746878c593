/*
 * Exposes production orders joined with their item as one flat entity keyed by a double.
 * ProductOrderItemViewModel declares one registered property per column.
 * ProductOrderItemViewModelEntityConfig maps that entity onto a query that joins ProductOrder to
 * Item. The query projects the order's delivery, scheduling, assignment and status fields plus the
 * item's code, name and model id. ProductOrderRealtionViewModel is a separate plain class that
 * links one order to the next with transfer figures; it is not an entity and has no mapping here.
 */
namespace CYVIVO.APS.ProductionOrders
{
    using CYVIVO.APS.Common.AdvancePlans;
    using CYVIVO.APS.Common.Schedulings;
    using CYVIVO.Domain;
    using CYVIVO.Domain.Query;
    using CYVIVO.Items;
    using CYVIVO.MetaModel;
    using System;
    using System.Linq;

    /// <summary>
    /// Marked as a root entity so the framework can query it by itself rather than only as a child
    /// of another entity. Its rows come from the view query built in
    /// ProductOrderItemViewModelEntityConfig, not from a table of its own. Adding a property here
    /// also needs a matching projected column in that query.
    /// </summary>
    [Serializable]
    [RootEntity]
    public class ProductOrderItemViewModel : Entity<double>
    {
        /// <summary>
        /// Each value lives in the property store behind a static Property field registered through
        /// P&lt;T&gt;.Register. The getter and setter go through GetProperty and SetProperty
        /// instead of a backing field, so the framework can track and map every value.
        /// </summary>
        public static readonly Property<string> CodeProperty = P<ProductOrderItemViewModel>.Register(e => e.Code);
        public string Code
        {
            get => GetProperty(CodeProperty);
            set => SetProperty(CodeProperty, value);
        }

        public static readonly Property<decimal> QtyProperty = P<ProductOrderItemViewModel>.Register(e => e.Qty);
        public decimal Qty
        {
            get => GetProperty(QtyProperty);
            set => SetProperty(QtyProperty, value);
        }

        /// <summary>
        /// RequireDelivery and PromiseDelivery are non-nullable, unlike the other dates here, so a
        /// missing value reads as DateTime.MinValue rather than null.
        /// </summary>
        public static readonly Property<DateTime> RequireDeliveryProperty = P<ProductOrderItemViewModel>.Register(e => e.RequireDelivery);
        public DateTime RequireDelivery
        {
            get => GetProperty(RequireDeliveryProperty);
            set => SetProperty(RequireDeliveryProperty, value);
        }

        public static readonly Property<DateTime> PromiseDeliveryProperty = P<ProductOrderItemViewModel>.Register(e => e.PromiseDelivery);
        public DateTime PromiseDelivery
        {
            get => GetProperty(PromiseDeliveryProperty);
            set => SetProperty(PromiseDeliveryProperty, value);
        }

        public static readonly Property<int> PriorityProperty = P<ProductOrderItemViewModel>.Register(e => e.Priority);
        public int Priority
        {
            get => GetProperty(PriorityProperty);
            set => SetProperty(PriorityProperty, value);
        }

        public static readonly Property<string> SaleNoProperty = P<ProductOrderItemViewModel>.Register(e => e.SaleNo);
        public string SaleNo
        {
            get => GetProperty(SaleNoProperty);
            set => SetProperty(SaleNoProperty, value);
        }

        /// <summary>
        /// A nullable date; null means the order row carries no raw material date.
        /// </summary>
        public static readonly Property<DateTime?> RawMaterialDateProperty = P<ProductOrderItemViewModel>.Register(e => e.RawMaterialDate);
        public DateTime? RawMaterialDate
        {
            get => GetProperty(RawMaterialDateProperty);
            set => SetProperty(RawMaterialDateProperty, value);
        }

        public static readonly Property<string> RelevantCodeProperty = P<ProductOrderItemViewModel>.Register(e => e.RelevantCode);
        public string RelevantCode
        {
            get => GetProperty(RelevantCodeProperty);
            set => SetProperty(RelevantCodeProperty, value);
        }

        public static readonly Property<ProductOrderState> OrderStateProperty = P<ProductOrderItemViewModel>.Register(e => e.OrderState);
        public ProductOrderState OrderState
        {
            get => GetProperty(OrderStateProperty);
            set => SetProperty(OrderStateProperty, value);
        }

        /// <summary>
        /// Nullable, so an order with no customer maps to null rather than to zero.
        /// </summary>
        public static readonly Property<double?> CustomerIdProperty = P<ProductOrderItemViewModel>.Register(e => e.CustomerId);
        public double? CustomerId
        {
            get => GetProperty(CustomerIdProperty);
            set => SetProperty(CustomerIdProperty, value);
        }

        public static readonly Property<DataSource> DataSourceProperty = P<ProductOrderItemViewModel>.Register(e => e.DataSource);
        public DataSource DataSource
        {
            get => GetProperty(DataSourceProperty);
            set => SetProperty(DataSourceProperty, value);
        }

        /// <summary>
        /// ItemId is the order's own column and is also the join key against Item.Id in the view
        /// query.
        /// </summary>
        public static readonly Property<double> ItemIdProperty = P<ProductOrderItemViewModel>.Register(e => e.ItemId);
        public double ItemId
        {
            get => GetProperty(ItemIdProperty);
            set => SetProperty(ItemIdProperty, value);
        }

        /// <summary>
        /// ModelId, ItemCode and ItemName are the only values taken from the joined Item row; every
        /// other property comes from the ProductOrder row.
        /// </summary>
        public static readonly Property<double> ModelIdProperty = P<ProductOrderItemViewModel>.Register(e => e.ModelId);
        public double ModelId
        {
            get => GetProperty(ModelIdProperty);
            set => SetProperty(ModelIdProperty, value);
        }

        public static readonly Property<string> ItemCodeProperty = P<ProductOrderItemViewModel>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get => GetProperty(ItemCodeProperty);
            set => SetProperty(ItemCodeProperty, value);
        }

        public static readonly Property<string> ItemNameProperty = P<ProductOrderItemViewModel>.Register(e => e.ItemName);
        public string ItemName
        {
            get => GetProperty(ItemNameProperty);
            set => SetProperty(ItemNameProperty, value);
        }

        /// <summary>
        /// SuggestStart and SuggestEnd stay null until the order has a suggested schedule.
        /// </summary>
        public static readonly Property<DateTime?> SuggestStartProperty = P<ProductOrderItemViewModel>.Register(e => e.SuggestStart);
        public DateTime? SuggestStart
        {
            get => GetProperty(SuggestStartProperty);
            set => SetProperty(SuggestStartProperty, value);
        }

        public static readonly Property<DateTime?> SuggestEndProperty = P<ProductOrderItemViewModel>.Register(e => e.SuggestEnd);
        public DateTime? SuggestEnd
        {
            get => GetProperty(SuggestEndProperty);
            set => SetProperty(SuggestEndProperty, value);
        }

        public static readonly Property<double?> ProcessTechRouteIdProperty = P<ProductOrderItemViewModel>.Register(e => e.ProcessTechRouteId);
        public double? ProcessTechRouteId
        {
            get => GetProperty(ProcessTechRouteIdProperty);
            set => SetProperty(ProcessTechRouteIdProperty, value);
        }

        public static readonly Property<string> ProcessTechRouteNameProperty = P<ProductOrderItemViewModel>.Register(e => e.ProcessTechRouteName);
        public string ProcessTechRouteName
        {
            get => GetProperty(ProcessTechRouteNameProperty);
            set => SetProperty(ProcessTechRouteNameProperty, value);
        }

        /// <summary>
        /// SplitProductOrderId and MergeProductOrderId are nullable references to other production
        /// orders, and ChangeType records which kind of change applies.
        /// </summary>
        public static readonly Property<double?> SplitProductOrderIdProperty = P<ProductOrderItemViewModel>.Register(e => e.SplitProductOrderId);
        public double? SplitProductOrderId
        {
            get => GetProperty(SplitProductOrderIdProperty);
            set => SetProperty(SplitProductOrderIdProperty, value);
        }

        public static readonly Property<double?> MergeProductOrderIdProperty = P<ProductOrderItemViewModel>.Register(e => e.MergeProductOrderId);
        public double? MergeProductOrderId
        {
            get => GetProperty(MergeProductOrderIdProperty);
            set => SetProperty(MergeProductOrderIdProperty, value);
        }

        public static readonly Property<OrderChangeType> ChangeTypeProperty = P<ProductOrderItemViewModel>.Register(e => e.ChangeType);
        public OrderChangeType ChangeType
        {
            get => GetProperty(ChangeTypeProperty);
            set => SetProperty(ChangeTypeProperty, value);
        }

        /// <summary>
        /// Nullable; null when the order carries no top order id.
        /// </summary>
        public static readonly Property<double?> TopOrderIdProperty = P<ProductOrderItemViewModel>.Register(e => e.TopOrderId);
        public double? TopOrderId
        {
            get => GetProperty(TopOrderIdProperty);
            set => SetProperty(TopOrderIdProperty, value);
        }

        /// <summary>
        /// FactoryId and AppointFactoryId are kept as two separate nullable columns, and either can
        /// be null on its own.
        /// </summary>
        public static readonly Property<double?> FactoryIdProperty = P<ProductOrderItemViewModel>.Register(e => e.FactoryId);
        public double? FactoryId
        {
            get => GetProperty(FactoryIdProperty);
            set => SetProperty(FactoryIdProperty, value);
        }


        public static readonly Property<double?> AppointFactoryIdProperty = P<ProductOrderItemViewModel>.Register(e => e.AppointFactoryId);
        public double? AppointFactoryId
        {
            get => GetProperty(AppointFactoryIdProperty);
            set => SetProperty(AppointFactoryIdProperty, value);
        }

        public static readonly Property<ProductOrderType?> OrderTypeProperty = P<ProductOrderItemViewModel>.Register(e => e.OrderType);
        public ProductOrderType? OrderType
        {
            get => GetProperty(OrderTypeProperty);
            set => SetProperty(OrderTypeProperty, value);
        }

        public static readonly Property<string> BottleneckPlanNoProperty = P<ProductOrderItemViewModel>.Register(e => e.BottleneckPlanNo);
        public string BottleneckPlanNo
        {
            get => GetProperty(BottleneckPlanNoProperty);
            set => SetProperty(BottleneckPlanNoProperty, value);
        }

        /// <summary>
        /// ReviewStatus and RealStatus are two separate status enums copied straight from the order
        /// row.
        /// </summary>
        public static readonly Property<ReviewStatus> ReviewStatusProperty = P<ProductOrderItemViewModel>.Register(e => e.ReviewStatus);
        public ReviewStatus ReviewStatus
        {
            get => GetProperty(ReviewStatusProperty);
            set => SetProperty(ReviewStatusProperty, value);
        }

        public static readonly Property<RealStatus> RealStatusProperty = P<ProductOrderItemViewModel>.Register(e => e.RealStatus);
        public RealStatus RealStatus
        {
            get => GetProperty(RealStatusProperty);
            set => SetProperty(RealStatusProperty, value);
        }

        /// <summary>
        /// AssignUserId, AssignDate and AssignBasis are three independent nullable values copied
        /// from the order.
        /// </summary>
        public static readonly Property<double?> AssignUserIdProperty = P<ProductOrderItemViewModel>.Register(e => e.AssignUserId);
        public double? AssignUserId
        {
            get => GetProperty(AssignUserIdProperty);
            set => SetProperty(AssignUserIdProperty, value);
        }

        public static readonly Property<DateTime?> AssignDateProperty = P<ProductOrderItemViewModel>.Register(e => e.AssignDate);
        public DateTime? AssignDate
        {
            get => GetProperty(AssignDateProperty);
            set => SetProperty(AssignDateProperty, value);
        }

        public static readonly Property<string> AssignBasisProperty = P<ProductOrderItemViewModel>.Register(e => e.AssignBasis);
        public string AssignBasis
        {
            get => GetProperty(AssignBasisProperty);
            set => SetProperty(AssignBasisProperty, value);
        }

        /// <summary>
        /// Copied from the order's IsLocked column; a plain bool, so it is never null.
        /// </summary>
        public static readonly Property<bool> IsLockedProperty = P<ProductOrderItemViewModel>.Register(e => e.IsLocked);
        public bool IsLocked
        {
            get => GetProperty(IsLockedProperty);
            set => SetProperty(IsLockedProperty, value);
        }

        public static readonly Property<string> OrderGroupProperty = P<ProductOrderItemViewModel>.Register(e => e.OrderGroup);
        public string OrderGroup
        {
            get => GetProperty(OrderGroupProperty);
            set => SetProperty(OrderGroupProperty, value);
        }

        public static readonly Property<DateTime?> ArrivalDateProperty = P<ProductOrderItemViewModel>.Register(e => e.ArrivalDate);
        public DateTime? ArrivalDate
        {
            get => GetProperty(ArrivalDateProperty);
            set => SetProperty(ArrivalDateProperty, value);
        }
    }

    /// <summary>
    /// Supplies the metadata for ProductOrderItemViewModel. The entity is mapped to a query view
    /// rather than to a table.
    /// </summary>
    class ProductOrderItemViewModelEntityConfig : EntityConfig<ProductOrderItemViewModel>
    {
        protected override void ConfigMeta()
        {
            // The query is wrapped in a Func, so it is built each time the framework invokes it
            // rather than once here. ProductOrder is aliased a1 and Item is aliased a2, and rows
            // are paired where the order's ItemId equals the item's Id. Each projected alias is
            // the underscore-separated spelling of a view model property, for example
            // Require_Delivery for RequireDelivery. Keep the two spellings in step when a column
            // is added or renamed.
            Func<IQuery> mainQuery = () => DB.Query<ProductOrder>("a1")
                .Join<Item>("a2",
                    (g, h) => g.ItemId == h.Id)
               .Select<Item>((pt1, pt2) => new
               {
                   pt1.Id,
                   pt1.Code,
                   pt1.Qty,
                   Require_Delivery = pt1.RequireDelivery,
                   Promise_Delivery = pt1.PromiseDelivery,
                   pt1.Priority,
                   Sale_No = pt1.SaleNo,
                   Raw_Material_Date = pt1.RawMaterialDate,
                   Relevant_Code = pt1.RelevantCode,
                   Order_State = pt1.OrderState,
                   Customer_Id = pt1.CustomerId,
                   Data_Source = pt1.DataSource,
                   Item_Id = pt1.ItemId,
                   Model_Id = pt2.ModelId,
                   Item_Code = pt2.Code,
                   Item_Name = pt2.Name,
                   Suggest_Start = pt1.SuggestStart,
                   Suggest_End = pt1.SuggestEnd,

                   Process_Tech_Route_Id = pt1.ProcessTechRouteId,
                   Process_Tech_Route_Name = pt1.ProcessTechRouteName,
                   Split_Product_Order_Id = pt1.SplitProductOrderId,
                   Merge_Product_Order_Id = pt1.MergeProductOrderId,
                   Change_Type = pt1.ChangeType,
                   Top_Order_Id = pt1.TopOrderId,
                   Factory_Id = pt1.FactoryId,
                   Appoint_Factory_Id = pt1.AppointFactoryId,

                   Order_Type = pt1.OrderType,
                   Bottleneck_Plan_No = pt1.BottleneckPlanNo,
                   Review_Status = pt1.ReviewStatus,
                   Real_Status = pt1.RealStatus,
                   Assign_User_Id = pt1.AssignUserId,
                   Assign_Date = pt1.AssignDate,
                   Assign_Basis = pt1.AssignBasis,
                   Is_Locked = pt1.IsLocked,
                   Arrival_Date = pt1.ArrivalDate,
                   Order_Group = pt1.OrderGroup
               }).ToQuery();

            // Maps the view model onto the query above and then maps every registered property to
            // the projected columns. Because of this, a property with no matching column in the
            // Select, or a column with no matching property, breaks the correspondence.
            this.Meta.MapView(mainQuery).MapAllProperties();

            // Explicitly marks the entity as a flat list with no parent and child tree structure.
            Meta.IsTreeEntity = false;
        }
    }

    /// <summary>
    /// A plain serializable class with auto-properties and no registered properties. It describes
    /// one link from an order to a following order.
    /// </summary>
    [Serializable]
    public class ProductOrderRealtionViewModel
    {
        /// <summary>
        /// OrderId is the source order and NextOrderId is the order it links to. Both are doubles,
        /// matching the entity key type used above.
        /// </summary>
        public double OrderId { get; set; }
        public double NextOrderId { get; set; }
        public double FirstNodeId { get; set; }
        public double FirstProcessTechId { get; set; }
        public string Code { get; set; }
        public int TransferBatch { get; set; }
        public int TransportTime { get; set; }

        /// <summary>
        /// Nullable, so a link can exist without a ProductRelation value set.
        /// </summary>
        public ProductRelation? ProductRelation { get; set; }

    }

}
