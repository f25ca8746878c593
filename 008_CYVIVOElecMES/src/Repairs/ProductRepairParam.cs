/*
 * Defines the repair parameter record kept per product and customer: limits on repair and wash
 * counts, wash timings, references to the customer and the product item, a lazily loaded list of
 * point-level repair parameters, and read-only product and customer names drawn through those
 * references. Each value lives in a registered managed property, and the CLR properties only
 * forward to the framework's get and set calls. Queries for this entity go through
 * ProductRepairParamCriteria, named in the attribute.
 */
using CYVIVO;
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using System;

namespace CYVIVO.Elec.MES.Repairs
{
    /// <summary>
    /// 产品维修参数
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(ProductRepairParamCriteria))]
    [Label("产品维修参数")]
    public class ProductRepairParam:DataEntity
    {
        #region extend

        /// <summary>
        /// 最大维修次数Property
        /// 维修列表缺陷-》分流工站-》不良描述-》最大维修次数
        /// </summary>
        [Label("最大维修次数")]
        [MinValue(1)]
        public static readonly Property<int?> MaxRepairQtyProperty = P<ProductRepairParam>.Register(e => e.MaxRepairQty);

        /// <summary>
        /// Nullable, so a record may leave the limit unset; MinValue(1) declares a lower bound of 1
        /// on the registered property for values that are set.
        /// </summary>
        public int? MaxRepairQty
        {
            get { return GetProperty(MaxRepairQtyProperty); }
            set { this.SetProperty(MaxRepairQtyProperty, value); }
        }

        /// <summary>
        /// 洗板处理时间Property
        /// </summary>
        [Label("洗板处理时间(分钟)")]
        [MinValue(1)]
        public static readonly Property<int?> WashTimeProperty = P<ProductRepairParam>.Register(e => e.WashTime);

        /// <summary>
        /// Wash handling time in minutes, per the label; like the other limits it is nullable with
        /// a declared minimum of 1.
        /// </summary>
        public int? WashTime
        {
            get { return GetProperty(WashTimeProperty); }
            set { this.SetProperty(WashTimeProperty, value); }
        }

        /// <summary>
        /// 最大洗板次数Property
        /// </summary>
        [Label("最大洗板次数")]
        [MinValue(1)]
        public static readonly Property<int?> MaxWashQtyProperty = P<ProductRepairParam>.Register(e => e.MaxWashQty);

        public int? MaxWashQty
        {
            get { return GetProperty(MaxWashQtyProperty); }
            set { this.SetProperty(MaxWashQtyProperty, value); }
        }

        /// <summary>
        /// 洗板上线时间
        /// </summary>
        [Label("洗板上线时间(分钟)")]
        [MinValue(1)]
        public static readonly Property<int?> WashOnlineTimeProperty = P<ProductRepairParam>.Register(e => e.WashOnlineTime);

        /// <summary>
        /// Also in minutes, per the label, and kept separate from WashTime.
        /// </summary>
        public int? WashOnlineTime
        {
            get { return GetProperty(WashOnlineTimeProperty); }
            set { this.SetProperty(WashOnlineTimeProperty, value); }
        }

        #endregion extend

        #region Reference

        /// <summary>
        /// 客户主键
        /// </summary>
        public static readonly IRefIdProperty CustomerIdProperty = P<ProductRepairParam>.RegisterRefId(e => e.CustomerId, ReferenceType.Default);

        /// <summary>
        /// Key of the customer; the Customer reference below is registered on this id property, so
        /// the two describe one link, and null means no customer is set.
        /// </summary>
        public double? CustomerId
        {
            get { return GetRefNullableId(CustomerIdProperty); }
            set { SetRefNullableId(CustomerIdProperty, value); }
        }

        /// <summary>
        /// 客户
        /// </summary>
        public static readonly RefEntityProperty<Customer> CustomerProperty = P<ProductRepairParam>.RegisterRef(e => e.Customer, CustomerIdProperty);

        public Customer Customer
        {
            get { return GetRefEntity(CustomerProperty); }
            set { SetRefEntity(CustomerProperty, value); }
        }

        /// <summary>
        /// 点位明细
        /// </summary>
        public static readonly ListProperty<EntityList<PointRepairParam>> PointListProperty = P<ProductRepairParam>.RegisterList(e => e.PointList);

        /// <summary>
        /// There is no setter: entries are added to the returned list, which is obtained through
        /// the framework's lazy list loading.
        /// </summary>
        public EntityList<PointRepairParam> PointList
        {
            get { return GetLazyList(PointListProperty); }
        }

        /// <summary>
        /// 产品主键
        /// </summary>
        public static readonly IRefIdProperty ProductIdProperty = P<ProductRepairParam>.RegisterRefId(e => e.ProductId, ReferenceType.Default);

        /// <summary>
        /// Item key of the product; null leaves the product unset, which
        /// ProductRepairParamGeneralRules treats as the general case.
        /// </summary>
        public double? ProductId
        {
            get { return GetRefNullableId(ProductIdProperty); }
            set { SetRefNullableId(ProductIdProperty, value); }
        }

        /// <summary>
        /// 产品
        /// </summary>
        public static readonly RefEntityProperty<Item> ProductProperty = P<ProductRepairParam>.RegisterRef(e => e.Product, ProductIdProperty);

        public Item Product
        {
            get { return GetRefEntity(ProductProperty); }
            set { SetRefEntity(ProductProperty, value); }
        }

        #endregion Reference

        #region Views

        /// <summary>
        /// 产品名称
        /// </summary>
        [Label("产品名称")]
        public static readonly Property<string> ProductNameProperty = P<ProductRepairParam>
            .RegisterView(e => e.ProductName, p => p.Product.Name);

        /// <summary>
        /// Read-only view value taken from Product.Name through the product reference; it has no
        /// setter and follows the referenced item.
        /// </summary>
        public string ProductName
        {
            get { return GetProperty(ProductNameProperty); }
        }

        /// <summary>
        /// 客户名称
        /// </summary>
        [Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<ProductRepairParam>
            .RegisterView(e => e.CustomerName, p => p.Customer.Name);

        /// <summary>
        /// Read-only like ProductName, taken from Customer.Name.
        /// </summary>
        public string CustomerName
        {
            get { return GetProperty(CustomerNameProperty); }
        }

        #endregion Views
    }
}
