/*
 * Defines the customer entity stored in CSM_CUSTOMER, with an index on Code. CustomerType marks a
 * row as an ordinary customer, shipper, enterprise, department, employee or VMI supplier. An
 * optional Supplier reference exposes the supplier's code and name as read-only view properties.
 * CustomerCriteria holds the search inputs but does no filtering itself: its Fetch hands the
 * criteria to CustomerController.GetCustomers. CustomerConfig maps all properties, adds the Code
 * index and enables phantoms.
 */
using System;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.CSM.Customers
{
    /// <summary>
    /// 客户（也用作货主：CustomerType 区分普通客户、货主、企业、部门、员工、VMI供应商）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("客户")]
    [DisplayMember(nameof(Name))]
    public class Customer : DataEntity
    {
        #region 属性

        /// <summary>
        /// The controller looks customers up by exact Code equality (GetCustomer,
        /// GetEnableCustomer, GetCustomerTypeCustomers), and CustomerConfig indexes this column;
        /// uniqueness is not enforced in this file.
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<Customer>.Register(e => e.Code);
        /// <summary>
        /// 编码（货主编码同客户编码）
        /// </summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// DisplayMember on the class points at this property, so Name is the text shown for a
        /// customer.
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<Customer>.Register(e => e.Name);
        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// Stored only; no lookup in the controller reads ShortName.
        /// </summary>
        [Label("简称")]
        public static readonly Property<string> ShortNameProperty = P<Customer>.Register(e => e.ShortName);
        /// <summary>
        /// 简称
        /// </summary>
        public string ShortName
        {
            get { return GetProperty(ShortNameProperty); }
            set { SetProperty(ShortNameProperty, value); }
        }

        /// <summary>
        /// Stored as the enum value. Customer and OrdinaryCustomer both equal 0, so either name
        /// stores the same number.
        /// </summary>
        [Label("客户类型")]
        public static readonly Property<CustomerType> CustomerTypeProperty = P<Customer>.Register(e => e.CustomerType);
        /// <summary>
        /// 客户类型
        /// </summary>
        public CustomerType CustomerType
        {
            get { return GetProperty(CustomerTypeProperty); }
            set { SetProperty(CustomerTypeProperty, value); }
        }

        /// <summary>
        /// GetEnableCustomer, GetCustomerList, GetCustomerData and GetCustomerTypeCustomers keep
        /// only State.Enable rows, while GetCustomer(string) and GetCustomerFromName return a
        /// customer whatever its state.
        /// </summary>
        [Label("状态")]
        public static readonly Property<State> StateProperty = P<Customer>.Register(e => e.State);
        /// <summary>
        /// 状态：只有可用的客户参与业务（GetEnableCustomer）
        /// </summary>
        public State State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        [Label("国家")]
        public static readonly Property<string> CountryProperty = P<Customer>.Register(e => e.Country);
        /// <summary>
        /// 国家
        /// </summary>
        public string Country
        {
            get { return GetProperty(CountryProperty); }
            set { SetProperty(CountryProperty, value); }
        }

        [Label("业务员")]
        public static readonly Property<string> SalesmanProperty = P<Customer>.Register(e => e.Salesman);
        /// <summary>
        /// 业务员
        /// </summary>
        public string Salesman
        {
            get { return GetProperty(SalesmanProperty); }
            set { SetProperty(SalesmanProperty, value); }
        }

        /// <summary>
        /// A non-nullable bool, so an unset customer reads as false, meaning not OEM.
        /// </summary>
        [Label("是否OEM")]
        public static readonly Property<bool> OemSituationProperty = P<Customer>.Register(e => e.OemSituation);
        /// <summary>
        /// 是否OEM（收货单打印“是/否”）
        /// </summary>
        public bool OemSituation
        {
            get { return GetProperty(OemSituationProperty); }
            set { SetProperty(OemSituationProperty, value); }
        }

        /// <summary>
        /// 对应的供应商：货主、VMI供应商类型的客户按供应商查找（GetCustomerData）
        /// </summary>
        [Label("供应商")]
        public static readonly IRefIdProperty SupplierIdProperty = P<Customer>.RegisterRefId(e => e.SupplierId, ReferenceType.Normal);
        /// <summary>
        /// Read through GetRefNullableId, so a customer may have no supplier. GetCustomerData turns
        /// a null supplierId argument into a match on SupplierId == null.
        /// </summary>
        public double? SupplierId
        {
            get { return GetRefNullableId(SupplierIdProperty); }
            set { SetRefNullableId(SupplierIdProperty, value); }
        }

        /// <summary>
        /// Navigation bound to SupplierIdProperty; SupplierCode and SupplierName are views through
        /// it.
        /// </summary>
        public static readonly RefEntityProperty<Supplier> SupplierProperty = P<Customer>.RegisterRef(e => e.Supplier, SupplierIdProperty);
        /// <summary>
        /// 供应商
        /// </summary>
        public Supplier Supplier
        {
            get { return GetRefEntity(SupplierProperty); }
            set { SetRefEntity(SupplierProperty, value); }
        }

        /// <summary>
        /// A view over Supplier.Code with no setter, so the value can only come from the referenced
        /// supplier.
        /// </summary>
        [Label("供应商编码")]
        public static readonly Property<string> SupplierCodeProperty = P<Customer>.RegisterView<string>(e => e.SupplierCode, p => p.Supplier.Code);
        /// <summary>
        /// 供应商编码
        /// </summary>
        public string SupplierCode
        {
            get { return GetProperty(SupplierCodeProperty); }
        }

        /// <summary>
        /// A view over Supplier.Name with no setter.
        /// </summary>
        [Label("供应商名称")]
        public static readonly Property<string> SupplierNameProperty = P<Customer>.RegisterView<string>(e => e.SupplierName, p => p.Supplier.Name);
        /// <summary>
        /// 供应商名称
        /// </summary>
        public string SupplierName
        {
            get { return GetProperty(SupplierNameProperty); }
        }

        /// <summary>
        /// Free text stored as given.
        /// </summary>
        [Label("交货要求")]
        public static readonly Property<string> DeliveryReqProperty = P<Customer>.Register(e => e.DeliveryReq);
        /// <summary>
        /// 交货要求（收货单打印）
        /// </summary>
        public string DeliveryReq
        {
            get { return GetProperty(DeliveryReqProperty); }
            set { SetProperty(DeliveryReqProperty, value); }
        }

        /// <summary>
        /// Free text stored as given.
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<Customer>.Register(e => e.Remark);
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }

        #endregion
    }

    /// <summary>
    /// 客户类型
    /// </summary>
    public enum CustomerType
    {
        /// <summary>
        /// 普通客户
        /// </summary>
        [Label("普通客户")]
        OrdinaryCustomer = 0,
        /// <summary>
        /// 客户（同普通客户）
        /// </summary>
        Customer = 0,
        /// <summary>
        /// 货主
        /// </summary>
        [Label("货主")]
        Shipper = 1,
        /// <summary>
        /// 企业
        /// </summary>
        [Label("企业")]
        Enterprise = 2,
        /// <summary>
        /// 部门
        /// </summary>
        [Label("部门")]
        Department = 3,
        /// <summary>
        /// 员工
        /// </summary>
        [Label("员工")]
        Employee = 4,
        /// <summary>
        /// VMI供应商
        /// </summary>
        [Label("VMI供应商")]
        VMI供应商 = 5,
    }

    /// <summary>
    /// 客户查询条件
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("客户查询")]
    public class CustomerCriteria : Criteria<Customer>
    {
        /// <summary>
        /// Applied as a substring match in GetCustomers, not as the exact match used by
        /// GetCustomer.
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<CustomerCriteria>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// Also applied as a substring match in GetCustomers.
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<CustomerCriteria>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// Nullable so that leaving it unset applies no type filter; a value is matched exactly.
        /// </summary>
        [Label("客户类型")]
        public static readonly Property<CustomerType?> CustomerTypeProperty = P<CustomerCriteria>.Register(e => e.CustomerType);
        public CustomerType? CustomerType
        {
            get { return GetProperty(CustomerTypeProperty); }
            set { SetProperty(CustomerTypeProperty, value); }
        }

        /// <summary>
        /// Forwards to the controller, so the filtering, ordering and paging rules live in
        /// CustomerController.GetCustomers.
        /// </summary>
        protected override EntityList Fetch()
        {
            return Resolve<CustomerController>().GetCustomers(this);
        }
    }

    internal class CustomerConfig : EntityConfig<Customer>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every registered Customer property to CSM_CUSTOMER.
            Meta.MapTable("CSM_CUSTOMER").MapAllProperties();
            // Indexes the Code column that the controller's lookups compare by equality or
            // Contains.
            Meta.Property(Customer.CodeProperty).ColumnMeta.HasIndex();
            // Turns on the framework's phantom support for customers.
            Meta.EnablePhantoms();
        }
    }
}
