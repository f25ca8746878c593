/*
 * Defines the sales order root entity. Every value is a registered managed property, read and
 * written through GetProperty and SetProperty. The customer is held as a reference id paired with
 * a reference entity, and two read-only view properties expose the customer's name and short name
 * through that reference. Detail lines hang off a lazily loaded child list whose entries point
 * back here as their parent. The config class maps all registered properties to the entity's
 * table.
 */
using System;
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.SO.SaleOrders
{
    /// <summary>
    /// 销售订单
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("销售订单")]
    [DisplayMember(nameof(Code))]
    public class SaleOrder : DataEntity
    {
        /// <summary>
        /// Code is the display member, so the order is shown by it. SaleOrderController finds
        /// orders by exact match on this value.
        /// </summary>
        [Label("订单号")]
        public static readonly Property<string> CodeProperty = P<SaleOrder>.Register(e => e.Code);
        /// <summary>
        /// 订单号（合同号）
        /// </summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// Nullable, so an order may carry no requested delivery date.
        /// </summary>
        [Label("客需交货日期")]
        public static readonly Property<DateTime?> RequirementDeliveryDateProperty = P<SaleOrder>.Register(e => e.RequirementDeliveryDate);
        public DateTime? RequirementDeliveryDate
        {
            get { return GetProperty(RequirementDeliveryDateProperty); }
            set { SetProperty(RequirementDeliveryDateProperty, value); }
        }

        [Label("助理")]
        public static readonly Property<string> AssistantProperty = P<SaleOrder>.Register(e => e.Assistant);
        public string Assistant
        {
            get { return GetProperty(AssistantProperty); }
            set { SetProperty(AssistantProperty, value); }
        }

        [Label("分部")]
        public static readonly Property<string> BranchProperty = P<SaleOrder>.Register(e => e.Branch);
        public string Branch
        {
            get { return GetProperty(BranchProperty); }
            set { SetProperty(BranchProperty, value); }
        }

        [Label("分部描述")]
        public static readonly Property<string> BranchDescProperty = P<SaleOrder>.Register(e => e.BranchDesc);
        public string BranchDesc
        {
            get { return GetProperty(BranchDescProperty); }
            set { SetProperty(BranchDescProperty, value); }
        }

        [Label("标签要求")]
        public static readonly Property<string> LabelRemarkProperty = P<SaleOrder>.Register(e => e.LabelRemark);
        public string LabelRemark
        {
            get { return GetProperty(LabelRemarkProperty); }
            set { SetProperty(LabelRemarkProperty, value); }
        }

        [Label("特殊要求")]
        public static readonly Property<string> NoteRemarkProperty = P<SaleOrder>.Register(e => e.NoteRemark);
        public string NoteRemark
        {
            get { return GetProperty(NoteRemarkProperty); }
            set { SetProperty(NoteRemarkProperty, value); }
        }

        /// <summary>
        /// The getter casts the stored reference id to a non-nullable double, so the customer is
        /// treated as a required reference.
        /// </summary>
        [Label("客户")]
        public static readonly IRefIdProperty CustomerIdProperty = P<SaleOrder>.RegisterRefId(e => e.CustomerId);
        public double CustomerId
        {
            get { return (double)GetRefId(CustomerIdProperty); }
            set { SetRefId(CustomerIdProperty, value); }
        }

        /// <summary>
        /// Binds the Customer entity to CustomerIdProperty, so the entity and its id are the two
        /// sides of one reference.
        /// </summary>
        public static readonly RefEntityProperty<Customer> CustomerProperty = P<SaleOrder>.RegisterRef(e => e.Customer, CustomerIdProperty);
        public Customer Customer
        {
            get { return GetRefEntity(CustomerProperty); }
            set { SetRefEntity(CustomerProperty, value); }
        }

        /// <summary>
        /// View property with no setter: its value follows the path Customer.Name.
        /// SaleOrderController loads with view properties whenever it reads this name, so that it
        /// gets filled.
        /// </summary>
        [Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<SaleOrder>.RegisterView(e => e.CustomerName, p => p.Customer.Name);
        public string CustomerName
        {
            get { return GetProperty(CustomerNameProperty); }
        }

        /// <summary>
        /// Same pattern as CustomerName, taken from Customer.ShortName and read-only.
        /// </summary>
        [Label("客户简称")]
        public static readonly Property<string> CustomerShortNameProperty = P<SaleOrder>.RegisterView(e => e.CustomerShortName, p => p.Customer.ShortName);
        public string CustomerShortName
        {
            get { return GetProperty(CustomerShortNameProperty); }
        }

        /// <summary>
        /// Child list of SaleOrderDetail, whose SaleOrderId is registered as a parent reference.
        /// The getter loads the list lazily on first access, not together with the order.
        /// </summary>
        public static readonly ListProperty<EntityList<SaleOrderDetail>> SaleOrderDetailListProperty = P<SaleOrder>.RegisterList(e => e.SaleOrderDetailList);
        /// <summary>
        /// 订单明细
        /// </summary>
        public EntityList<SaleOrderDetail> SaleOrderDetailList
        {
            get { return GetLazyList(SaleOrderDetailListProperty); }
        }
    }

    /// <summary>
    /// Maps SaleOrder to its table and includes every registered property in the mapping.
    /// </summary>
    internal class SaleOrderConfig : EntityConfig<SaleOrder>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable().MapAllProperties();
        }
    }
}
