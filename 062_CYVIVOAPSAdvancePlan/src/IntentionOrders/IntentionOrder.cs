/*
 * Defines the intention order root entity used in advance planning: an ordered quantity of an item
 * for a customer, with requested and promised delivery dates, planning suggestions, assignment
 * details and a lazily loaded list of IntentionOrderItem children. Each value is declared as a
 * static registered property plus a CLR wrapper that reads and writes through
 * GetProperty/SetProperty, so the framework holds the state rather than backing fields. A
 * reference is split into an id property and an entity property registered against that id.
 * Several read-only view properties project values from the referenced Item. The constructor
 * stamps the creator, the updater and both audit dates.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.APS.ProcessTechRoutes;
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Services;
using CYVIVO.Common.Users;

namespace CYVIVO.APS.AdvancePlan.IntentionOrders
{
    /// <summary>
    /// 意向订单
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [DisplayMember(nameof(Code))]
    [Label("意向订单")]
    public class IntentionOrder : DataEntity
    {
        /// <summary>
        /// Stamps both the create and update audit fields from the current identity and the local
        /// clock; DateTime.Now is read twice, so CreateDate and UpdateDate can differ by a few
        /// ticks.
        /// </summary>
        public IntentionOrder()
        {
            base.CreateBy = AppRuntime.IdentityId;
            base.CreateDate = DateTime.Now;
            base.UpdateBy = AppRuntime.IdentityId;
            base.UpdateDate = DateTime.Now;
        }
        /// <summary>
        /// 订单编号
        /// </summary>
        [Required, NotDuplicate, MaxLength(80)]
        [Label("订单编号")]
        public static readonly Property<string> CodeProperty = P<IntentionOrder>.Register(e => e.Code);
        /// <summary>
        /// The setter itself performs no check; the required, no-duplicate and 80-character rules
        /// come from the attributes declared on CodeProperty.
        /// </summary>
        public string Code
        {
            set
            {
                SetProperty(CodeProperty, value);
            }
            get
            {
                return GetProperty(CodeProperty);
            }
        }

        /// <summary>
        /// 数量
        /// </summary>
        [MinValue(0)]
        [Label("订单数量")]
        public static readonly Property<decimal> QtyProperty = P<IntentionOrder>.Register(e => e.Qty);
        /// <summary>
        /// Ordered quantity; MinValue(0) allows zero but not negative values.
        /// </summary>
        public decimal Qty
        {
            set
            {
                SetProperty(QtyProperty, value);
            }
            get
            {
                return GetProperty(QtyProperty);
            }
        }

        /// <summary>
        /// 净需数量
        /// </summary>
        [MinValue(0)]
        [Label("净需数量")]
        public static readonly Property<decimal?> NetQtyProperty = P<IntentionOrder>.Register(e => e.NetQty);
        /// <summary>
        /// Unlike Qty this is nullable, so it can be left empty; a value that is present carries
        /// the same lower bound of 0.
        /// </summary>
        public decimal? NetQty
        {
            set
            {
                SetProperty(NetQtyProperty, value);
            }
            get
            {
                return GetProperty(NetQtyProperty);
            }
        }

        /// <summary>
        /// 要求交期
        /// </summary>
        [Label("客户交期")]
        public static readonly Property<DateTime> RequireDeliveryProperty = P<IntentionOrder>.Register(e => e.RequireDelivery);
        /// <summary>
        /// Non-nullable, unlike RawMaterialDate and the suggested start and end dates.
        /// </summary>
        public DateTime RequireDelivery
        {
            set
            {
                SetProperty(RequireDeliveryProperty, value);
            }
            get
            {
                return GetProperty(RequireDeliveryProperty);
            }
        }

        /// <summary>
        /// 承诺交期
        /// </summary>
        [Label("工厂交期")]
        public static readonly Property<DateTime> PromiseDeliveryProperty = P<IntentionOrder>.Register(e => e.PromiseDelivery);
        /// <summary>
        /// Factory delivery date, kept separately from RequireDelivery; nothing in this class
        /// relates the two, and DelayDays is not derived from them here.
        /// </summary>
        public DateTime PromiseDelivery
        {
            set
            {
                SetProperty(PromiseDeliveryProperty, value);
            }
            get
            {
                return GetProperty(PromiseDeliveryProperty);
            }
        }

        /// <summary>
        /// 优先级
        /// </summary>
        [MinValue(1), MaxValue(100)]
        [Label("优先级")]
        public static readonly Property<int> PriorityProperty = P<IntentionOrder>.Register(e => e.Priority);
        /// <summary>
        /// The attributes allow 1 to 100 inclusive; 0, the int default, falls below MinValue(1), so
        /// a new order needs a priority set explicitly.
        /// </summary>
        public int Priority
        {
            set
            {
                SetProperty(PriorityProperty, value);
            }
            get
            {
                return GetProperty(PriorityProperty);
            }
        }

        /// <summary>
        /// 销售订单号
        /// </summary>
        [MaxLength(500)]
        [Label("销售订单编号")]
        public static readonly Property<string> SaleNoProperty = P<IntentionOrder>.Register(e => e.SaleNo);
        /// <summary>
        /// Sales order number held as plain text up to 500 characters, not as a reference to
        /// another entity.
        /// </summary>
        public string SaleNo
        {
            set
            {
                SetProperty(SaleNoProperty, value);
            }
            get
            {
                return GetProperty(SaleNoProperty);
            }
        }

        /// <summary>
        /// 原料的预测开始时间
        /// </summary>
        [Label("齐料日期")]
        public static readonly Property<DateTime?> RawMaterialDateProperty = P<IntentionOrder>.Register(e => e.RawMaterialDate);
        /// <summary>
        /// Nullable, so an order can exist without a material-ready date.
        /// </summary>
        public DateTime? RawMaterialDate
        {
            set
            {
                SetProperty(RawMaterialDateProperty, value);
            }
            get
            {
                return GetProperty(RawMaterialDateProperty);
            }
        }

        /// <summary>
        /// 客户ID
        /// </summary>
        [Label("客户")]
        public static readonly IRefIdProperty CustomerIdProperty
        = P<IntentionOrder>.RegisterRefId<double>(e => e.CustomerId, ReferenceType.Association);

        /// <summary>
        /// Optional customer: the id is registered as an association reference and the getter casts
        /// GetRefId's result to double?, so it can return null.
        /// </summary>
        public double? CustomerId
        {
            get
            {
                return (double?)GetRefId(CustomerIdProperty);
            }
            set
            {
                SetRefId(CustomerIdProperty, value);
            }
        }
        /// <summary>
        /// Pairs the Customer entity with CustomerIdProperty; only the id is a plain double, and
        /// the entity is obtained through GetRefEntity.
        /// </summary>
        public static readonly RefEntityProperty<Customer> CustomerProperty
            = P<IntentionOrder>.RegisterRef(e => e.Customer, CustomerIdProperty);

        public Customer Customer
        {
            get
            {
                return GetRefEntity(CustomerProperty);
            }
            set
            {
                SetRefEntity(CustomerProperty, value);
            }
        }

        /// <summary>
        /// 物料id
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty
            = P<IntentionOrder>.RegisterRefId<double>(e => e.ItemId, ReferenceType.Association);

        /// <summary>
        /// Unlike the other references, this id is exposed as a non-nullable double.
        /// </summary>
        public double ItemId
        {
            get
            {
                return (double)GetRefId(ItemIdProperty);
            }
            set
            {
                SetRefId(ItemIdProperty, value);
            }
        }
        /// <summary>
        /// Pairs the Item entity with ItemIdProperty; the ItemCode, ItemName and ProductModelName
        /// views below read through this reference.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty
            = P<IntentionOrder>.RegisterRef(e => e.Item, ItemIdProperty);

        public Item Item
        {
            get
            {
                return GetRefEntity(ItemProperty);
            }
            set
            {
                SetRefEntity(ItemProperty, value);
            }
        }
        /// <summary>
        /// 物料代码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<IntentionOrder>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        /// <summary>
        /// Read-only view projected from Item.Code; it has no setter and changes only through the
        /// linked item.
        /// </summary>
        public string ItemCode
        {
            get
            {
                return GetProperty(ItemCodeProperty);
            }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [MaxLength(240)]
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<IntentionOrder>.RegisterView(e => e.ItemName, p => p.Item.Name);
        /// <summary>
        /// Read-only projection of Item.Name; the MaxLength(240) rule is declared on the view
        /// property.
        /// </summary>
        public string ItemName
        {
            get
            {
                return GetProperty(ItemNameProperty);
            }
        }

        /// <summary>
        /// 产品机型
        /// </summary>
        [Label("产品机型")]
        public static readonly IRefIdProperty ProductModelIdProperty = P<IntentionOrder>.RegisterRefId<double>(x => x.ProductModelId);
        /// <summary>
        /// Optional product model; unlike CustomerId it uses the nullable id accessors
        /// GetRefNullableId/SetRefNullableId, and it is registered without an explicit
        /// ReferenceType.
        /// </summary>
        public double? ProductModelId
        {
            get
            {
                return (double?)GetRefNullableId(ProductModelIdProperty);
            }
            set
            {
                SetRefNullableId(ProductModelIdProperty, value);
            }
        }
        /// <summary>
        /// Pairs the ProductModel entity with ProductModelIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<ProductModel> ProductModelProperty = P<IntentionOrder>.RegisterRef(e => e.ProductModel, ProductModelIdProperty);
        public ProductModel ProductModel
        {
            get
            {
                return GetRefEntity(ProductModelProperty);
            }
            set
            {
                SetRefEntity(ProductModelProperty, value);
            }
        }

        /// <summary>
        /// 产品机型名称
        /// </summary>
        [Label("产品机型名称")]
        public static readonly Property<string> ProductModelNameProperty = P<IntentionOrder>.RegisterView(e => e.ProductModelName, p => p.Item.Model.Name);
        /// <summary>
        /// Projected through Item.Model.Name, so it reflects the linked item's model and does not
        /// read the ProductModelId reference above.
        /// </summary>
        public string ProductModelName
        {
            get
            {
                return GetProperty(ProductModelNameProperty);
            }
        }
        /// <summary>
        /// 订单建议开工日期
        /// </summary>
        [Label("建议开工日期")]
        public static readonly Property<DateTime?> SuggestStartProperty = P<IntentionOrder>.Register(e => e.SuggestStart);
        /// <summary>
        /// Suggested start date; it is nullable like SuggestEnd, and this class enforces no
        /// ordering between the two.
        /// </summary>
        public DateTime? SuggestStart
        {
            set
            {
                SetProperty(SuggestStartProperty, value);
            }
            get
            {
                return GetProperty(SuggestStartProperty);
            }
        }
        /// <summary>
        /// 订单建议完工日期
        /// </summary>
        [Label("建议结束日期")]
        public static readonly Property<DateTime?> SuggestEndProperty = P<IntentionOrder>.Register(e => e.SuggestEnd);
        /// <summary>
        /// Suggested finish date, paired with SuggestStart.
        /// </summary>
        public DateTime? SuggestEnd
        {
            set
            {
                SetProperty(SuggestEndProperty, value);
            }
            get
            {
                return GetProperty(SuggestEndProperty);
            }
        }

        /// <summary>
        /// 制程工艺路线Id
        /// </summary>
        [Label("制程路线")]
        public static readonly IRefIdProperty ProcessTechRouteIdProperty = P<IntentionOrder>.RegisterRefId<double>(x => x.ProcessTechRouteId);
        /// <summary>
        /// Optional process route reference using the nullable id accessors.
        /// </summary>
        public double? ProcessTechRouteId
        {
            get
            {
                return (double?)GetRefNullableId(ProcessTechRouteIdProperty);
            }
            set
            {
                SetRefNullableId(ProcessTechRouteIdProperty, value);
            }
        }
        public static readonly RefEntityProperty<ProcessTechRoute> ProcessTechRouteProperty = P<IntentionOrder>.RegisterRef(e => e.ProcessTechRoute, ProcessTechRouteIdProperty);
        public ProcessTechRoute ProcessTechRoute
        {
            get
            {
                return GetRefEntity(ProcessTechRouteProperty);
            }
            set
            {
                SetRefEntity(ProcessTechRouteProperty, value);
            }
        }
        /// <summary>
        /// 制程工艺路线名称
        /// </summary>
        [Label("制程工艺路线名称")]
        public static readonly Property<string> ProcessTechRouteNameProperty = P<IntentionOrder>.Register(e => e.ProcessTechRouteName);
        /// <summary>
        /// The route name is stored as its own property, not as a view over ProcessTechRoute. It
        /// does not follow the referenced route and has to be written alongside ProcessTechRouteId.
        /// </summary>
        public string ProcessTechRouteName
        {
            get
            {
                return GetProperty(ProcessTechRouteNameProperty);
            }
            set
            {
                SetProperty(ProcessTechRouteNameProperty, value);
            }
        }

        /// <summary>
        /// 工厂id
        /// </summary>
        [Label("指定工厂")]
        public static readonly IRefIdProperty FactoryIdProperty
            = P<IntentionOrder>.RegisterRefId<double>(e => e.FactoryId, ReferenceType.Association);
        /// <summary>
        /// Optional designated factory, held as an association reference to an Enterprise.
        /// </summary>
        public double? FactoryId
        {
            get
            {
                return (double?)GetRefNullableId(FactoryIdProperty);
            }
            set
            {
                SetRefNullableId(FactoryIdProperty, value);
            }
        }
        public static readonly RefEntityProperty<Enterprise> FactoryProperty
            = P<IntentionOrder>.RegisterRef(e => e.Factory, FactoryIdProperty);

        public Enterprise Factory
        {
            get
            {
                return GetRefEntity(FactoryProperty);
            }
            set
            {
                SetRefEntity(FactoryProperty, value);
            }
        }
        /// <summary>
        /// 分配负责人
        /// </summary>
        public static readonly IRefIdProperty AssignUserIdProperty
            = P<IntentionOrder>.RegisterRefId<double>(e => e.AssignUserId, ReferenceType.Association);
        /// <summary>
        /// Optional assigned user; unlike the other assignment fields, it carries no Label
        /// attribute.
        /// </summary>
        public double? AssignUserId
        {
            get
            {
                return (double?)GetRefNullableId(AssignUserIdProperty);
            }
            set
            {
                SetRefNullableId(AssignUserIdProperty, value);
            }
        }
        public static readonly RefEntityProperty<User> AssignUserProperty
            = P<IntentionOrder>.RegisterRef(e => e.AssignUser, AssignUserIdProperty);

        public User AssignUser
        {
            get
            {
                return GetRefEntity(AssignUserProperty);
            }
            set
            {
                SetRefEntity(AssignUserProperty, value);
            }
        }
        /// <summary>
        /// 分配日期
        /// </summary>
        [Label("分配日期")]
        public static readonly Property<DateTime?> AssignDateProperty = P<IntentionOrder>.Register(e => e.AssignDate);
        /// <summary>
        /// The assignment date, basis and result are independent settable fields; nothing here
        /// fills them when AssignUserId changes.
        /// </summary>
        public DateTime? AssignDate
        {
            set
            {
                SetProperty(AssignDateProperty, value);
            }
            get
            {
                return GetProperty(AssignDateProperty);
            }
        }
        /// <summary>
        /// 分配依据
        /// </summary>
        [Label("分配依据")]
        public static readonly Property<string> AssignBasisProperty = P<IntentionOrder>.Register(e => e.AssignBasis);
        public string AssignBasis
        {
            set
            {
                SetProperty(AssignBasisProperty, value);
            }
            get
            {
                return GetProperty(AssignBasisProperty);
            }
        }
        /// <summary>
        /// 分配结果
        /// </summary>
        [Label("分配结果")]
        public static readonly Property<string> AssignResultProperty = P<IntentionOrder>.Register(e => e.AssignResult);
        public string AssignResult
        {
            set
            {
                SetProperty(AssignResultProperty, value);
            }
            get
            {
                return GetProperty(AssignResultProperty);
            }
        }
        /// <summary>
        /// 延误天数
        /// </summary>
        [Label("延误天数")]
        public static readonly Property<double?> DelayDaysProperty = P<IntentionOrder>.Register(e => e.DelayDays);
        /// <summary>
        /// Delay held as a nullable double, so fractional days can be stored; it is a stored value,
        /// not computed from the delivery dates.
        /// </summary>
        public double? DelayDays
        {
            set
            {
                SetProperty(DelayDaysProperty, value);
            }
            get
            {
                return GetProperty(DelayDaysProperty);
            }
        }

        /// <summary>
        /// 订单所属属地
        /// </summary>
        [Label("订单属地")]
        public static readonly Property<string> OrderAreaProperty = P<IntentionOrder>.Register(e => e.OrderArea);
        /// <summary>
        /// Order area held as free text.
        /// </summary>
        public string OrderArea
        {
            set
            {
                SetProperty(OrderAreaProperty, value);
            }
            get
            {
                return GetProperty(OrderAreaProperty);
            }
        }

        /// <summary>
        /// 意向副单列表
        /// </summary>
        [Label("意向制程单")]
        public static readonly ListProperty<EntityList<IntentionOrderItem>> IntentionOrderItemListProperty =
           P<IntentionOrder>.RegisterList(e => e.IntentionOrderItemList);
        /// <summary>
        /// The child IntentionOrderItem list comes through GetLazyList; there is no setter, so
        /// callers change the contents of the returned list.
        /// </summary>
        public EntityList<IntentionOrderItem> IntentionOrderItemList
        {
            get
            {
                return GetLazyList(IntentionOrderItemListProperty);
            }
        }
    }
}
