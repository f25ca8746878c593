/*
 * Defines the persisted rule that picks a warehouse for a document. A rule holds an order type,
 * five optional conditions (item, customer, supplier, organization, resource), the target
 * warehouse, a priority and a state. Each condition is a nullable id paired with a reference
 * property that resolves the entity, and a null id means the condition does not restrict the
 * match. AssignWarehouseRuleController keeps enabled rules of the requested order type whose set
 * conditions all equal the caller's values, then ranks them by how many conditions are set, then
 * by Priority, then by Id.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Core.Enums;
using CYVIVO.Items;
using CYVIVO.CSM.Customers;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.WipResources;

namespace CYVIVO.Warehouses
{
    /// <summary>
    /// 分配仓库规则：按单据类型与物料、客户、供应商、组织、资源（为空表示不限）决定单据进哪个仓库
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("分配仓库规则")]
    [DisplayMember(nameof(WarehouseCode))]
    public class AssignWarehouseRule : DataEntity
    {
        /// <summary>
        /// 单据类型
        /// </summary>
        [Label("单据类型")]
        public static readonly Property<OrderType> OrderTypeProperty = P<AssignWarehouseRule>.Register(e => e.OrderType);
        public OrderType OrderType
        {
            get { return GetProperty(OrderTypeProperty); }
            set { SetProperty(OrderTypeProperty, value); }
        }

        /// <summary>
        /// 物料
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<AssignWarehouseRule>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        /// <summary>
        /// Nullable. Null leaves the rule open to any item, including a call with no item; a value
        /// restricts the rule to exactly that item id.
        /// </summary>
        public double? ItemId
        {
            get { return (double?)GetRefNullableId(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, value); }
        }
        /// <summary>
        /// The entity reference is registered against ItemIdProperty, so Item and ItemId describe
        /// the same link. The same id-plus-reference pairing repeats for customer, supplier,
        /// organization, resource and warehouse.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<AssignWarehouseRule>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 客户
        /// </summary>
        [Label("客户")]
        public static readonly IRefIdProperty CustomerIdProperty = P<AssignWarehouseRule>.RegisterRefId(e => e.CustomerId, ReferenceType.Normal);
        public double? CustomerId
        {
            get { return (double?)GetRefNullableId(CustomerIdProperty); }
            set { SetRefNullableId(CustomerIdProperty, value); }
        }
        public static readonly RefEntityProperty<Customer> CustomerProperty = P<AssignWarehouseRule>.RegisterRef(e => e.Customer, CustomerIdProperty);
        public Customer Customer
        {
            get { return GetRefEntity(CustomerProperty); }
            set { SetRefEntity(CustomerProperty, value); }
        }

        /// <summary>
        /// 供应商
        /// </summary>
        [Label("供应商")]
        public static readonly IRefIdProperty SupplierIdProperty = P<AssignWarehouseRule>.RegisterRefId(e => e.SupplierId, ReferenceType.Normal);
        public double? SupplierId
        {
            get { return (double?)GetRefNullableId(SupplierIdProperty); }
            set { SetRefNullableId(SupplierIdProperty, value); }
        }
        public static readonly RefEntityProperty<Supplier> SupplierProperty = P<AssignWarehouseRule>.RegisterRef(e => e.Supplier, SupplierIdProperty);
        public Supplier Supplier
        {
            get { return GetRefEntity(SupplierProperty); }
            set { SetRefEntity(SupplierProperty, value); }
        }

        /// <summary>
        /// 组织
        /// </summary>
        [Label("组织")]
        public static readonly IRefIdProperty EnterpriseIdProperty = P<AssignWarehouseRule>.RegisterRefId(e => e.EnterpriseId, ReferenceType.Normal);
        public double? EnterpriseId
        {
            get { return (double?)GetRefNullableId(EnterpriseIdProperty); }
            set { SetRefNullableId(EnterpriseIdProperty, value); }
        }
        public static readonly RefEntityProperty<Enterprise> EnterpriseProperty = P<AssignWarehouseRule>.RegisterRef(e => e.Enterprise, EnterpriseIdProperty);
        public Enterprise Enterprise
        {
            get { return GetRefEntity(EnterpriseProperty); }
            set { SetRefEntity(EnterpriseProperty, value); }
        }

        /// <summary>
        /// 资源
        /// </summary>
        [Label("资源")]
        public static readonly IRefIdProperty ResourceIdProperty = P<AssignWarehouseRule>.RegisterRefId(e => e.ResourceId, ReferenceType.Normal);
        /// <summary>
        /// Matched against the controller's optional resourceId argument, which defaults to null.
        /// When no resource is given, only rules whose ResourceId is null can fit.
        /// </summary>
        public double? ResourceId
        {
            get { return (double?)GetRefNullableId(ResourceIdProperty); }
            set { SetRefNullableId(ResourceIdProperty, value); }
        }
        public static readonly RefEntityProperty<WipResource> ResourceProperty = P<AssignWarehouseRule>.RegisterRef(e => e.Resource, ResourceIdProperty);
        public WipResource Resource
        {
            get { return GetRefEntity(ResourceProperty); }
            set { SetRefEntity(ResourceProperty, value); }
        }

        /// <summary>
        /// 仓库
        /// </summary>
        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<AssignWarehouseRule>.RegisterRefId(e => e.WarehouseId, ReferenceType.Normal);
        /// <summary>
        /// Unlike the condition ids, WarehouseId is a non-nullable double, so every rule names one
        /// warehouse; that warehouse is the answer the rule gives.
        /// </summary>
        public double WarehouseId
        {
            get { return (double)GetRefId(WarehouseIdProperty); }
            set { SetRefId(WarehouseIdProperty, value); }
        }
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<AssignWarehouseRule>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        public Warehouse Warehouse
        {
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        /// <summary>
        /// 仓库编码
        /// </summary>
        [Label("仓库编码")]
        public static readonly Property<string> WarehouseCodeProperty = P<AssignWarehouseRule>.RegisterView(e => e.WarehouseCode, p => p.Warehouse.Code);
        /// <summary>
        /// A view property computed from Warehouse.Code, so it has only a getter. It is also the
        /// display member, so listed rules show the warehouse code.
        /// </summary>
        public string WarehouseCode
        {
            get { return GetProperty(WarehouseCodeProperty); }
        }

        /// <summary>
        /// 优先级
        /// </summary>
        [Label("优先级")]
        public static readonly Property<int> PriorityProperty = P<AssignWarehouseRule>.Register(e => e.Priority);
        /// <summary>
        /// Priority only breaks ties between fitting rules that set the same number of conditions,
        /// and the smaller number wins. Example: rule A sets ItemId 5 with Priority 2, rule B sets
        /// ItemId 5 and CustomerId 7 with Priority 9, and rule C sets nothing with Priority 1. For
        /// item 5 and customer 7, B wins because it sets two conditions. For item 5 and customer 8,
        /// B does not fit, and A (one condition) beats C despite C's smaller priority.
        /// </summary>
        public int Priority
        {
            get { return GetProperty(PriorityProperty); }
            set { SetProperty(PriorityProperty, value); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<State> StateProperty = P<AssignWarehouseRule>.Register(e => e.State);
        /// <summary>
        /// The controller considers only rules whose State is State.Enable; a rule in any other
        /// state stays stored but is left out of matching.
        /// </summary>
        public State State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<AssignWarehouseRule>.Register(e => e.Remark);
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }

    }

    /// <summary>
    /// 分配仓库规则映射到表 WH_ASSIGN_RULE
    /// </summary>
    internal class AssignWarehouseRuleConfig : EntityConfig<AssignWarehouseRule>
    {
        /// <summary>
        /// Maps all registered properties to table WH_ASSIGN_RULE and then enables phantoms for the
        /// entity.
        /// </summary>
        protected override void ConfigMeta()
        {
            Meta.MapTable("WH_ASSIGN_RULE").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
