/*
 * Declares the shipping notice root entity and its table mapping, plus a constants class holding
 * one catalog-type string. Every field follows one pattern: a static descriptor is registered
 * through P<ShippingNotice> with a lambda naming the instance property. That property's getter and
 * setter pass the descriptor to GetProperty/SetProperty, GetRefId/SetRefId or
 * GetRefEntity/SetRefEntity, so the descriptor, not a backing field, keys the stored value. Detail
 * lines hang off the notice through a list property, and ShippingNoticeConfig maps the entity to
 * table SHIPPING_NOTICE.
 */
using System;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.EventMessages;
using CYVIVO.Warehouses;
using CYVIVO.Inventory;
using CYVIVO.Common;
using CYVIVO.Resources;
using CYVIVO.ShipPlan.ShippingNotices;
using CYVIVO.Items;
using CYVIVO.CSM.Customers;

namespace CYVIVO.ShipPlan.ShippingNoticePlans
{
    /// <summary>
    /// 发货通知实体变量常定义类
    /// </summary>
    public class ShippingNoticePlanConsts
    {
        /// <summary>
        /// 虚拟的类型
        /// </summary>
        public const string VirtualCatalogType = "VIRTUAL_ITEM";

    }


    /// <summary>
    /// RootEntity puts the notice at the top of its aggregate, with ShippingNoticeDetail below it
    /// as a ChildEntity. Condition queries on notices are declared to use ShippingNoticeCriteria.
    /// </summary>
    [Serializable]
    [RootEntity, Label("发货通知")]
    [ConditionQueryType(typeof(ShippingNoticeCriteria))]
    public class ShippingNotice : DataEntity
    {
        #region 属性
        /// <summary>
        /// Required is the only rule set on the notice number here; it is a free string with no
        /// length limit declared.
        /// </summary>
        [Required, Label("发货通知单编号")]
        public static readonly Property<string> ErpNoticeNoProperty = P<ShippingNotice>.Register(e => e.ErpNoticeNo);
        public string ErpNoticeNo
        {
            get { return GetProperty(ErpNoticeNoProperty); }
            set { SetProperty(ErpNoticeNoProperty, value); }
        }

        [Label("销售部门")]
        public static readonly Property<string> SalesDepartmentProperty = P<ShippingNotice>.Register(e => e.SalesDepartment);
        public string SalesDepartment
        {
            get { return GetProperty(SalesDepartmentProperty); }
            set { SetProperty(SalesDepartmentProperty, value); }
        }

        /// <summary>
        /// The consignee is held through one link with two accessors: this double id, and
        /// CustomerProperty below. CustomerProperty is registered with this same id descriptor, so
        /// both accessors address the same reference.
        /// </summary>
        [Label("收货人")]
        public static readonly IRefIdProperty CustomerIdProperty = P<ShippingNotice>.RegisterRefId<double>(e => e.CustomerId);
        /// <summary>
        /// 收货人Id
        /// </summary>
        public double CustomerId
        {
            get { return GetRefId(CustomerIdProperty); }
            set { SetRefId(CustomerIdProperty, value); }
        }

        public static readonly RefEntityProperty<Customer> CustomerProperty = P<ShippingNotice>.RegisterRef(e => e.Customer, CustomerIdProperty);
        /// <summary>
        /// 收货人
        /// </summary>
        public Customer Customer
        {
            get { return GetRefEntity(CustomerProperty); }
            set { SetRefEntity(CustomerProperty, value); }
        }

        [Label("地址")]
        public static readonly Property<string> AddressProperty = P<ShippingNotice>.Register(e => e.Address);
        /// <summary>
        /// 地址
        /// </summary>
        public string Address
        {
            get { return GetProperty(AddressProperty); }
            set { SetProperty(AddressProperty, value); }
        }

        /// <summary>
        /// The 500-character MaxLength on the property stands apart from the database column, which
        /// ShippingNoticeConfig sizes at 1000.
        /// </summary>
        [Label("备注"), MaxLength(500)]
        public static readonly Property<string> RemarkProperty = P<ShippingNotice>.Register(e => e.Remark);
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }

        [Label("发货状态")]
        public static readonly Property<ShippingState> ShippingStateProperty = P<ShippingNotice>.Register(e => e.ShippingState);
        /// <summary>
        /// 发货状态
        /// </summary>
        public ShippingState ShippingState
        {
            get { return GetProperty(ShippingStateProperty); }
            set { SetProperty(ShippingStateProperty, value); }
        }

        [Label("齐套状态")]
        public static readonly Property<CompleteState> CompleteStateProperty = P<ShippingNotice>.Register(e => e.CompleteState);
        /// <summary>
        /// 齐套状态
        /// </summary>
        public CompleteState CompleteState
        {
            get { return GetProperty(CompleteStateProperty); }
            set { SetProperty(CompleteStateProperty, value); }
        }

        /// <summary>
        /// The list has a getter only, so callers add or remove ShippingNoticeDetail items on the
        /// list GetLazyList returns and cannot replace the list itself.
        /// </summary>
        public static readonly ListProperty<EntityList<ShippingNoticeDetail>> ShippingNoticeDetailListProperty = P<ShippingNotice>.RegisterList(e => e.ShippingNoticeDetailList);
        public EntityList<ShippingNoticeDetail> ShippingNoticeDetailList
        {
            get { return GetLazyList(ShippingNoticeDetailListProperty); }
        }

        /// <summary>
        /// This is a view with no setter: its value is read through the Customer reference as
        /// Customer.Name. To change it, change CustomerId or the referenced customer's name.
        /// </summary>
        [Label("客户")]
        public static readonly Property<string> CustomerNameProperty = P<ShippingNotice>
        .RegisterView(e => e.CustomerName, p => p.Customer.Name);
        public string CustomerName
        {
            get
            {
                return GetProperty(CustomerNameProperty);
            }
        }
        #endregion
    }

    internal class ShippingNoticeConfig : EntityConfig<ShippingNotice>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("SHIPPING_NOTICE").MapAllProperties();
            // This line comes after MapAllProperties, which maps Remark along with every other
            // property; it then sets that column's length to 1000.
            Meta.Property(ShippingNotice.RemarkProperty).ColumnMeta.HasLength(1000);
            Meta.EnablePhantoms();
        }
    }
}
