/*
 * Defines a freeze rule that is stored in a table and selected by order type, customer and item.
 * Each rule carries a number of freeze days and a validity period whose label gives it in hours.
 * Customer and item are each stored as a nullable id. Each id is paired with a reference property
 * and with a read-only view property that exposes the referenced name. The config class maps all
 * registered properties to one table and enables phantoms on the entity's meta.
 */
using CYVIVO.APS.Kitting.CapacityFreezeValiditys.Enums;
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.APS.Kitting.CapacityFreezeValiditys
{
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(CapacityFreezeValidityCriteria))]
    [Label("产能冻结时效设置")]
    public class CapacityFreezeValidity : DataEntity
    {
        /// <summary>
        /// 订单类型
        /// </summary>
        [LabelAttribute("订单类型")]
        public static readonly Property<FrozenOrderType?> OrderTypeProperty = P<CapacityFreezeValidity>.Register(e => e.OrderType);
        /// <summary>
        /// A null value means the rule has no order type set.
        /// </summary>
        public FrozenOrderType? OrderType
        {
            get { return GetProperty(OrderTypeProperty); }
            set { SetProperty(OrderTypeProperty, value); }
        }

        /// <summary>
        /// 客户
        /// </summary>
        public static readonly IRefIdProperty CustomerIdProperty = P<CapacityFreezeValidity>.RegisterRefId(e => e.CustomerId);
        /// <summary>
        /// Nullable id of the referenced customer. CustomerProperty is registered against this id,
        /// so both describe the same reference.
        /// </summary>
        public double? CustomerId
        {
            get { return this.GetRefNullableId(CustomerIdProperty); }
            set { this.SetRefNullableId(CustomerIdProperty, value); }
        }

        /// <summary>
        /// Resolves the customer for CustomerIdProperty. CustomerName reads its value through this
        /// reference.
        /// </summary>
        public static readonly RefEntityProperty<Customer> CustomerProperty = P<CapacityFreezeValidity>.RegisterRef(e => e.Customer, CustomerIdProperty);
        public Customer Customer
        {
            get { return this.GetRefEntity(CustomerProperty); }
            set { this.SetRefEntity(CustomerProperty, value); }
        }

        /// <summary>
        /// 物料
        /// </summary>
        public static readonly IRefIdProperty ItemIdProperty = P<CapacityFreezeValidity>.RegisterRefId(e => e.ItemId);
        /// <summary>
        /// Nullable id of the referenced item, which backs ItemProperty and, through it, ItemName.
        /// </summary>
        public double? ItemId
        {
            get { return this.GetRefNullableId(ItemIdProperty); }
            set { this.SetRefNullableId(ItemIdProperty, value); }
        }

        public static readonly RefEntityProperty<Item> ItemProperty = P<CapacityFreezeValidity>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return this.GetRefEntity(ItemProperty); }
            set { this.SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 冻结天数
        /// </summary>
        [LabelAttribute("冻结天数")]
        public static readonly Property<int?> FreezeDayProperty = P<CapacityFreezeValidity>.Register(e => e.FreezeDay);
        /// <summary>
        /// A null value means no day count is set. GetCapacityFreezeValidityList can require this
        /// to be non-null.
        /// </summary>
        public int? FreezeDay
        {
            get { return GetProperty(FreezeDayProperty); }
            set { SetProperty(FreezeDayProperty, value); }
        }

        /// <summary>
        /// 失效时间
        /// </summary>
        [LabelAttribute("失效时间(H)")]
        public static readonly Property<decimal?> TermOfValidityProperty = P<CapacityFreezeValidity>.Register(e => e.TermOfValidity);
        /// <summary>
        /// Stored as decimal, so fractional hours are allowed. A null value means unset, and the
        /// controller's validity flag filters such rows out.
        /// </summary>
        public decimal? TermOfValidity
        {
            get { return GetProperty(TermOfValidityProperty); }
            set { SetProperty(TermOfValidityProperty, value); }
        }

        /// <summary>
        /// 物料名称(虚属性)
        /// </summary>
        [LabelAttribute("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<CapacityFreezeValidity>.RegisterView(e => e.ItemName, p => p.Item.Name);
        /// <summary>
        /// Read-only, with its value taken from Item.Name through RegisterView. QueryDatas requests
        /// view-property loading so that this is filled.
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }

        /// <summary>
        /// 客户名称(虚属性)
        /// </summary>
        [LabelAttribute("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<CapacityFreezeValidity>.RegisterView(e => e.CustomerName, p => p.Customer.Name);
        /// <summary>
        /// Read-only, with its value taken from Customer.Name. Like ItemName, it depends on the
        /// load options used by the query.
        /// </summary>
        public string CustomerName
        {
            get { return GetProperty(CustomerNameProperty); }
        }

    }
    internal class CapacityFreezeValidityConfig : EntityConfig<CapacityFreezeValidity>
    {
        protected override void ConfigMeta() 
        {
            // MapAllProperties includes every registered property, so a newly registered property
            // is mapped to this table too.
            Meta.MapTable("APS_CAPACITY_FRZ_VLDT").MapAllProperties();
            EntityMetaPhantomExtension.EnablePhantoms(Meta);
        }
    }
}
