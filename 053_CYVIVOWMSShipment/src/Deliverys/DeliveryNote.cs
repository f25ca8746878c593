/*
 * Holds one delivery note as a root entity: its number and state, shipper and consignee details,
 * pickup and transport data, a long block of foreign-trade and domestic-trade logistics fields,
 * closing and posting data, and four child lists. The class declares no instance fields. Each
 * value has a static descriptor registered through P<DeliveryNote>, and each accessor is a single
 * call that passes that descriptor to GetProperty, SetProperty, the reference-id or
 * reference-entity helpers, or GetLazyList. Rules such as Required, NotDuplicate and MaxLength sit
 * as attributes on the descriptors, not in the accessors, and the class-level attributes name No
 * as the display member, DeliveryNoteCriteria as the condition query type and two WeChat config
 * types. Each reference is split into an id descriptor and an entity descriptor registered against
 * that id, and the read-only name and code properties at the end are view registrations that
 * follow those references.
 */
using CYVIVO.CSM.Customers;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using CYVIVO.Inventory.Task;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.Enterprises;
using CYVIVO.WMS.Common;
using System;

namespace CYVIVO.WMS.Shipment.Deliverys
{
    /// <summary>
    /// 交货单
    /// </summary>
    [Serializable]
    [RootEntity]
    [ObjectModel.DisplayMember(nameof(No))]
    [ConditionQueryType(typeof(DeliveryNoteCriteria))]
    [CYVIVO.Common.Configs.EntityWithConfig(typeof(CYVIVO.WMS.Shipment.Deliverys.Configs.DeliveryNoteWeChatConfig))]
    [CYVIVO.Common.Configs.EntityWithConfig(typeof(CYVIVO.WMS.Shipment.Deliverys.Configs.DeliveryNoteAlertWeChatConfig))]
    [Label("交货单")]
    public class DeliveryNote : DataEntity
    {
        /// <summary>
        /// 单号
        /// </summary>
        [Required]
        [NotDuplicate]
        [MaxLength(80)]
        [Label("单号")]
        public static readonly Property<string> NoProperty = P<DeliveryNote>.Register<string>(e => e.No);

        /// <summary>
        /// 单号
        /// </summary>
        public string No
        {
            // The getter keeps nothing locally and reads the value stored under NoProperty, so
            // Required, NotDuplicate, MaxLength(80) and the class-level DisplayMember(nameof(No))
            // all refer to this one value.
            get { return this.GetProperty(NoProperty); }
            // The setter itself checks nothing, so an empty, duplicate or 81-character number
            // still reaches SetProperty; the only place these rules are declared is the attribute
            // list on NoProperty.
            set { this.SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// 订单状态
        /// </summary>
        [Label("订单状态")]
        public static readonly Property<DeliveryNoteState> OrderStateProperty = P<DeliveryNote>.Register<DeliveryNoteState>(e => e.OrderState);

        /// <summary>
        /// 订单状态
        /// </summary>
        public DeliveryNoteState OrderState
        {
            // The state is typed as the DeliveryNoteState enum and its descriptor carries only a
            // Label, so the enum type is the only limit on what is stored here; nothing in this
            // class moves the state when other fields change.
            get { return this.GetProperty(OrderStateProperty); }
            set { this.SetProperty(OrderStateProperty, value); }
        }

        /// <summary>
        /// 货主编码
        /// </summary>
        [MaxLength(80)]
        [Label("货主编码")]
        public static readonly Property<string> ShipperCodeProperty = P<DeliveryNote>.Register<string>(e => e.ShipperCode);

        /// <summary>
        /// 货主编码
        /// </summary>
        public string ShipperCode
        {
            // The shipper code and the shipper name below are two separate strings, each limited
            // to 80 by its own MaxLength, and neither is tied to a referenced entity, so keeping
            // code and name consistent is up to whoever sets them.
            get { return this.GetProperty(ShipperCodeProperty); }
            set { this.SetProperty(ShipperCodeProperty, value); }
        }

        /// <summary>
        /// 货主名称
        /// </summary>
        [MaxLength(80)]
        [Label("货主名称")]
        public static readonly Property<string> ShipperNameProperty = P<DeliveryNote>.Register<string>(e => e.ShipperName);

        /// <summary>
        /// 货主名称
        /// </summary>
        public string ShipperName
        {
            // The name is stored as plain text rather than looked up from ShipperCode, so renaming
            // a shipper elsewhere does not change notes that already hold the old name.
            get { return this.GetProperty(ShipperNameProperty); }
            set { this.SetProperty(ShipperNameProperty, value); }
        }

        /// <summary>
        /// 交货日期
        /// </summary>
        [Label("交货日期")]
        public static readonly Property<DateTime?> DeliveryDateProperty = P<DeliveryNote>.Register<DateTime?>(e => e.DeliveryDate);

        /// <summary>
        /// 交货日期
        /// </summary>
        public DateTime? DeliveryDate
        {
            // This is a nullable DateTime, so a note can exist with no delivery date; reading
            // .Value on a null here throws InvalidOperationException, so readers check HasValue
            // first.
            get { return this.GetProperty(DeliveryDateProperty); }
            set { this.SetProperty(DeliveryDateProperty, value); }
        }

        /// <summary>
        /// 监装结果
        /// </summary>
        [Label("监装结果")]
        public static readonly Property<string> SupervisionProperty = P<DeliveryNote>.Register<string>(e => e.Supervision);

        /// <summary>
        /// 监装结果
        /// </summary>
        public string Supervision
        {
            // Supervision result, supervisor and supervision time are three independent values,
            // and the two text fields have no MaxLength attribute, unlike the shipper and address
            // fields.
            get { return this.GetProperty(SupervisionProperty); }
            set { this.SetProperty(SupervisionProperty, value); }
        }

        /// <summary>
        /// 监装人
        /// </summary>
        [Label("监装人")]
        public static readonly Property<string> SupervisionPeopleProperty = P<DeliveryNote>.Register<string>(e => e.SupervisionPeople);

        /// <summary>
        /// 监装人
        /// </summary>
        public string SupervisionPeople
        {
            // The supervisor is free text, not an Employee reference like CloseBy or PostPerson,
            // so no id is kept and the name cannot be joined back to an employee record through
            // this property.
            get { return this.GetProperty(SupervisionPeopleProperty); }
            set { this.SetProperty(SupervisionPeopleProperty, value); }
        }

        /// <summary>
        /// 监装时间
        /// </summary>
        [Label("监装时间")]
        public static readonly Property<DateTime?> SupervisionDateProperty = P<DeliveryNote>.Register<DateTime?>(e => e.SupervisionDate);

        /// <summary>
        /// 监装时间
        /// </summary>
        public DateTime? SupervisionDate
        {
            // The supervision time is kept apart from DeliveryDate and the other dates, and
            // nothing in this class compares or orders them.
            get { return this.GetProperty(SupervisionDateProperty); }
            set { this.SetProperty(SupervisionDateProperty, value); }
        }

        /// <summary>
        /// 备注
        /// </summary>
        [MaxLength(2000)]
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<DeliveryNote>.Register<string>(e => e.Remark);

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            // MaxLength(2000) is the widest limit in this class, and it is shared by Remark,
            // CancelReason, Address, CollectRemark and PickUpRemark; for example, 2000 characters
            // fit the declared limit and 2001 exceed it.
            get { return this.GetProperty(RemarkProperty); }
            set { this.SetProperty(RemarkProperty, value); }
        }

        /// <summary>
        /// 是否允许发货
        /// </summary>
        [Label("是否允许发货")]
        public static readonly Property<bool> IsShippingProperty = P<DeliveryNote>.Register<bool>(e => e.IsShipping);

        /// <summary>
        /// 是否允许发货
        /// </summary>
        public bool IsShipping
        {
            // Because the type is bool and not bool?, this flag has no unset third value; it is
            // either true or false, and setting it changes no other field here.
            get { return this.GetProperty(IsShippingProperty); }
            set { this.SetProperty(IsShippingProperty, value); }
        }

        /// <summary>
        /// 取消原因
        /// </summary>
        [MaxLength(2000)]
        [Label("取消原因")]
        public static readonly Property<string> CancelReasonProperty = P<DeliveryNote>.Register<string>(e => e.CancelReason);

        /// <summary>
        /// 取消原因
        /// </summary>
        public string CancelReason
        {
            // Setting the cancel reason only stores text with a 2000-character limit; it does not
            // change OrderState, IsReqCancel, CloseBy or CloseDate, so code that cancels a note
            // has to update those itself.
            get { return this.GetProperty(CancelReasonProperty); }
            set { this.SetProperty(CancelReasonProperty, value); }
        }

        /// <summary>
        /// 供应商
        /// </summary>
        [Label("供应商")]
        public static readonly IRefIdProperty SupplierIdProperty = P<DeliveryNote>.RegisterRefId<double>(e => e.SupplierId);

        /// <summary>
        /// 供应商
        /// </summary>
        public double? SupplierId
        {
            // The id is registered through RegisterRefId<double> but exposed as double?; the
            // result of GetRefNullableId is cast to double?, and null means no supplier is linked.
            get { return (double?)this.GetRefNullableId(SupplierIdProperty); }
            // SupplierProperty below is registered with this id descriptor as its second argument,
            // so this id and the Supplier entity accessor describe the same reference.
            set { this.SetRefNullableId(SupplierIdProperty, value); }
        }

        /// <summary>
        /// 供应商
        /// </summary>
        public static readonly RefEntityProperty<Supplier> SupplierProperty = P<DeliveryNote>.RegisterRef<Supplier>(e => e.Supplier, SupplierIdProperty);

        /// <summary>
        /// 供应商
        /// </summary>
        public Supplier Supplier
        {
            // Returns the Supplier entity for the reference keyed by SupplierIdProperty;
            // SupplierName near the end is a view over this reference's Name, so changing the
            // linked supplier is how that shown name changes.
            get { return this.GetRefEntity(SupplierProperty); }
            set { this.SetRefEntity(SupplierProperty, value); }
        }

        /// <summary>
        /// 客户
        /// </summary>
        [Label("客户")]
        public static readonly IRefIdProperty CustomerIdProperty = P<DeliveryNote>.RegisterRefId<double>(e => e.CustomerId);

        /// <summary>
        /// 客户
        /// </summary>
        public double? CustomerId
        {
            // Works like SupplierId: the id comes back from GetRefNullableId and is cast to
            // double?, and CustomerProperty is registered against this descriptor.
            get { return (double?)this.GetRefNullableId(CustomerIdProperty); }
            set { this.SetRefNullableId(CustomerIdProperty, value); }
        }

        /// <summary>
        /// 客户
        /// </summary>
        public static readonly RefEntityProperty<Customer> CustomerProperty = P<DeliveryNote>.RegisterRef<Customer>(e => e.Customer, CustomerIdProperty);

        /// <summary>
        /// 客户
        /// </summary>
        public Customer Customer
        {
            // Customer and FinalCustomer both point at Customer entities, but through separate id
            // descriptors, so one note can name one customer and a different final customer;
            // CustomerName views this reference.
            get { return this.GetRefEntity(CustomerProperty); }
            set { this.SetRefEntity(CustomerProperty, value); }
        }

        /// <summary>
        /// 优先级类型
        /// </summary>
        [Label("优先级类型")]
        public static readonly Property<PriorityType> PriorityTypeProperty = P<DeliveryNote>.Register<PriorityType>(e => e.PriorityType);

        /// <summary>
        /// 优先级类型
        /// </summary>
        public PriorityType PriorityType
        {
            // The priority is an enum value held under its own descriptor; nothing in this class
            // derives it from the customer, the supplier or the dates.
            get { return this.GetProperty(PriorityTypeProperty); }
            set { this.SetProperty(PriorityTypeProperty, value); }
        }

        /// <summary>
        /// 生产部门
        /// </summary>
        [Label("生产部门")]
        public static readonly IRefIdProperty EnterpriseIdProperty = P<DeliveryNote>.RegisterRefId<double>(e => e.EnterpriseId);

        /// <summary>
        /// 生产部门
        /// </summary>
        public double? EnterpriseId
        {
            // This id keys the Enterprise reference below, and EnterpriseName later views
            // Enterprise.Name through it, so the department name follows whatever id is stored
            // here.
            get { return (double?)this.GetRefNullableId(EnterpriseIdProperty); }
            set { this.SetRefNullableId(EnterpriseIdProperty, value); }
        }

        /// <summary>
        /// 生产部门
        /// </summary>
        public static readonly RefEntityProperty<Enterprise> EnterpriseProperty = P<DeliveryNote>.RegisterRef<Enterprise>(e => e.Enterprise, EnterpriseIdProperty);

        /// <summary>
        /// 生产部门
        /// </summary>
        public Enterprise Enterprise
        {
            // Returns the Enterprise entity for the reference keyed by EnterpriseIdProperty;
            // assigning one goes through SetRefEntity with the same descriptor pair.
            get { return this.GetRefEntity(EnterpriseProperty); }
            set { this.SetRefEntity(EnterpriseProperty, value); }
        }

        /// <summary>
        /// 是否需求取消
        /// </summary>
        [Label("是否需求取消")]
        public static readonly Property<bool> IsReqCancelProperty = P<DeliveryNote>.Register<bool>(e => e.IsReqCancel);

        /// <summary>
        /// 是否需求取消
        /// </summary>
        public bool IsReqCancel
        {
            // This flag is stored apart from CancelReason and OrderState; setting it to true
            // changes nothing else inside this class.
            get { return this.GetProperty(IsReqCancelProperty); }
            set { this.SetProperty(IsReqCancelProperty, value); }
        }

        /// <summary>
        /// 来源
        /// </summary>
        [Label("来源")]
        public static readonly Property<SourceType> SourceTypeProperty = P<DeliveryNote>.Register<SourceType>(e => e.SourceType);

        /// <summary>
        /// 来源
        /// </summary>
        public SourceType SourceType
        {
            // SourceType and SourceNo together record where the note came from, and the enum type
            // limits this half to members of SourceType.
            get { return this.GetProperty(SourceTypeProperty); }
            set { this.SetProperty(SourceTypeProperty, value); }
        }

        /// <summary>
        /// 来源单号
        /// </summary>
        [Label("来源单号")]
        public static readonly Property<string> SourceNoProperty = P<DeliveryNote>.Register<string>(e => e.SourceNo);

        /// <summary>
        /// 来源单号
        /// </summary>
        public string SourceNo
        {
            // SourceNo has no NotDuplicate and no MaxLength, unlike No, so several notes can carry
            // the same source number.
            get { return this.GetProperty(SourceNoProperty); }
            set { this.SetProperty(SourceNoProperty, value); }
        }

        /// <summary>
        /// 关闭人
        /// </summary>
        [Label("关闭人")]
        public static readonly IRefIdProperty CloseByIdProperty = P<DeliveryNote>.RegisterRefId<double>(e => e.CloseById);

        /// <summary>
        /// 关闭人
        /// </summary>
        public double? CloseById
        {
            // The closing person is an Employee reference kept by id; CloseByProperty is
            // registered against this descriptor, so the id and the entity accessor stay one
            // reference.
            get { return (double?)this.GetRefNullableId(CloseByIdProperty); }
            set { this.SetRefNullableId(CloseByIdProperty, value); }
        }

        /// <summary>
        /// 关闭人
        /// </summary>
        public static readonly RefEntityProperty<Employee> CloseByProperty = P<DeliveryNote>.RegisterRef<Employee>(e => e.CloseBy, CloseByIdProperty);

        /// <summary>
        /// 关闭人
        /// </summary>
        public Employee CloseBy
        {
            // Setting CloseBy does not stamp CloseDate or change OrderState here, so code that
            // closes a note has to set each of them.
            get { return this.GetRefEntity(CloseByProperty); }
            set { this.SetRefEntity(CloseByProperty, value); }
        }

        /// <summary>
        /// 关闭时间
        /// </summary>
        [Label("关闭时间")]
        public static readonly Property<DateTime?> CloseDateProperty = P<DeliveryNote>.Register<DateTime?>(e => e.CloseDate);

        /// <summary>
        /// 关闭时间
        /// </summary>
        public DateTime? CloseDate
        {
            // The close time is nullable, so a null here tells an open note from a closed one only
            // if every closing path also sets this date.
            get { return this.GetProperty(CloseDateProperty); }
            set { this.SetProperty(CloseDateProperty, value); }
        }

        /// <summary>
        /// 收货公司
        /// </summary>
        [MaxLength(240)]
        [Label("收货公司")]
        public static readonly Property<string> CollectCompanyProperty = P<DeliveryNote>.Register<string>(e => e.CollectCompany);

        /// <summary>
        /// 收货公司
        /// </summary>
        public string CollectCompany
        {
            // The receiving company allows 240 characters, the same limit as TransportCompany and
            // the widest limit here apart from the 2000-character remarks and address.
            get { return this.GetProperty(CollectCompanyProperty); }
            set { this.SetProperty(CollectCompanyProperty, value); }
        }

        /// <summary>
        /// 收货人
        /// </summary>
        [Label("收货人")]
        public static readonly Property<string> ContactsProperty = P<DeliveryNote>.Register<string>(e => e.Contacts);

        /// <summary>
        /// 收货人
        /// </summary>
        public string Contacts
        {
            // The consignee name has no MaxLength attribute, while the consignee phone number
            // below is limited to 80.
            get { return this.GetProperty(ContactsProperty); }
            set { this.SetProperty(ContactsProperty, value); }
        }

        /// <summary>
        /// 收货联系电话
        /// </summary>
        [MaxLength(80)]
        [Label("收货联系电话")]
        public static readonly Property<string> ContactsNumberProperty = P<DeliveryNote>.Register<string>(e => e.ContactsNumber);

        /// <summary>
        /// 收货联系电话
        /// </summary>
        public string ContactsNumber
        {
            // The phone number is a string of up to 80 characters rather than a number, so leading
            // zeros, plus signs and dashes are kept exactly as entered.
            get { return this.GetProperty(ContactsNumberProperty); }
            set { this.SetProperty(ContactsNumberProperty, value); }
        }

        /// <summary>
        /// 收货地址
        /// </summary>
        [MaxLength(2000)]
        [Label("收货地址")]
        public static readonly Property<string> AddressProperty = P<DeliveryNote>.Register<string>(e => e.Address);

        /// <summary>
        /// 收货地址
        /// </summary>
        public string Address
        {
            // The address allows 2000 characters and is stored on its own; it is not built from
            // Country, Province, City and Area, so those parts and this text can disagree.
            get { return this.GetProperty(AddressProperty); }
            set { this.SetProperty(AddressProperty, value); }
        }

        /// <summary>
        /// 国家
        /// </summary>
        [MaxLength(80)]
        [Label("国家")]
        public static readonly Property<string> CountryProperty = P<DeliveryNote>.Register<string>(e => e.Country);

        /// <summary>
        /// 国家
        /// </summary>
        public string Country
        {
            // Country, province, city and area are four separate 80-character strings with no
            // lookup or reference behind them.
            get { return this.GetProperty(CountryProperty); }
            set { this.SetProperty(CountryProperty, value); }
        }

        /// <summary>
        /// 省
        /// </summary>
        [MaxLength(80)]
        [Label("省")]
        public static readonly Property<string> ProvinceProperty = P<DeliveryNote>.Register<string>(e => e.Province);

        /// <summary>
        /// 省
        /// </summary>
        public string Province
        {
            get { return this.GetProperty(ProvinceProperty); }
            set { this.SetProperty(ProvinceProperty, value); }
        }

        /// <summary>
        /// 市
        /// </summary>
        [MaxLength(80)]
        [Label("市")]
        public static readonly Property<string> CityProperty = P<DeliveryNote>.Register<string>(e => e.City);

        /// <summary>
        /// 市
        /// </summary>
        public string City
        {
            // This consignee city is a different value from DomesticCity further down, and nothing
            // here copies one to the other.
            get { return this.GetProperty(CityProperty); }
            set { this.SetProperty(CityProperty, value); }
        }

        /// <summary>
        /// 区
        /// </summary>
        [MaxLength(80)]
        [Label("区")]
        public static readonly Property<string> AreaProperty = P<DeliveryNote>.Register<string>(e => e.Area);

        /// <summary>
        /// 区
        /// </summary>
        public string Area
        {
            get { return this.GetProperty(AreaProperty); }
            set { this.SetProperty(AreaProperty, value); }
        }

        /// <summary>
        /// 收货备注
        /// </summary>
        [MaxLength(2000)]
        [Label("收货备注")]
        public static readonly Property<string> CollectRemarkProperty = P<DeliveryNote>.Register<string>(e => e.CollectRemark);

        /// <summary>
        /// 收货备注
        /// </summary>
        public string CollectRemark
        {
            // The receiving remark is one of the five 2000-character text fields, kept separate
            // from Remark and PickUpRemark.
            get { return this.GetProperty(CollectRemarkProperty); }
            set { this.SetProperty(CollectRemarkProperty, value); }
        }

        /// <summary>
        /// 运输/快递公司
        /// </summary>
        [MaxLength(240)]
        [Label("运输/快递公司")]
        public static readonly Property<string> TransportCompanyProperty = P<DeliveryNote>.Register<string>(e => e.TransportCompany);

        /// <summary>
        /// 运输/快递公司
        /// </summary>
        public string TransportCompany
        {
            // The carrier name allows 240 characters and the waybill number below allows 80; both
            // are free text with no reference to a carrier entity.
            get { return this.GetProperty(TransportCompanyProperty); }
            set { this.SetProperty(TransportCompanyProperty, value); }
        }

        /// <summary>
        /// 运单/快递号
        /// </summary>
        [MaxLength(80)]
        [Label("运单/快递号")]
        public static readonly Property<string> TransportNoProperty = P<DeliveryNote>.Register<string>(e => e.TransportNo);

        /// <summary>
        /// 运单/快递号
        /// </summary>
        public string TransportNo
        {
            // TransportNo has no NotDuplicate, so the same waybill number can appear on more than
            // one note.
            get { return this.GetProperty(TransportNoProperty); }
            set { this.SetProperty(TransportNoProperty, value); }
        }

        /// <summary>
        /// 提货人
        /// </summary>
        [Label("提货人")]
        public static readonly Property<string> ConnecterProperty = P<DeliveryNote>.Register<string>(e => e.Connecter);

        /// <summary>
        /// 提货人
        /// </summary>
        public string Connecter
        {
            // The pickup person is free text without a MaxLength, while the pickup phone number
            // below is limited to 80 characters.
            get { return this.GetProperty(ConnecterProperty); }
            set { this.SetProperty(ConnecterProperty, value); }
        }

        /// <summary>
        /// 提货联系电话
        /// </summary>
        [MaxLength(80)]
        [Label("提货联系电话")]
        public static readonly Property<string> PickUpNumberProperty = P<DeliveryNote>.Register<string>(e => e.PickUpNumber);

        /// <summary>
        /// 提货联系电话
        /// </summary>
        public string PickUpNumber
        {
            get { return this.GetProperty(PickUpNumberProperty); }
            set { this.SetProperty(PickUpNumberProperty, value); }
        }

        /// <summary>
        /// 提货备注
        /// </summary>
        [MaxLength(2000)]
        [Label("提货备注")]
        public static readonly Property<string> PickUpRemarkProperty = P<DeliveryNote>.Register<string>(e => e.PickUpRemark);

        /// <summary>
        /// 提货备注
        /// </summary>
        public string PickUpRemark
        {
            // The pickup remark has its own 2000-character field, separate from Remark and
            // CollectRemark.
            get { return this.GetProperty(PickUpRemarkProperty); }
            set { this.SetProperty(PickUpRemarkProperty, value); }
        }

        /// <summary>
        /// 需求明细
        /// </summary>
        [Label("需求明细")]
        public static readonly ListProperty<EntityList<DeliveryNoteDetail>> DeliveryNoteDetailListProperty = P<DeliveryNote>.RegisterList<EntityList<DeliveryNoteDetail>>(e => e.DeliveryNoteDetailList);

        /// <summary>
        /// 需求明细
        /// </summary>
        public EntityList<DeliveryNoteDetail> DeliveryNoteDetailList
        {
            // The detail list has only a getter, which returns the list from GetLazyList for this
            // descriptor; callers change its contents and cannot put another list in its place.
            get { return this.GetLazyList(DeliveryNoteDetailListProperty); }
        }

        /// <summary>
        /// 交货单检验异常明细
        /// </summary>
        [Label("交货单检验异常明细")]
        public static readonly ListProperty<EntityList<DeliveryNoteAbnormalSn>> DeliveryNoteAbnormalSnListProperty = P<DeliveryNote>.RegisterList<EntityList<DeliveryNoteAbnormalSn>>(e => e.DeliveryNoteAbnormalSnList);

        /// <summary>
        /// 交货单检验异常明细
        /// </summary>
        public EntityList<DeliveryNoteAbnormalSn> DeliveryNoteAbnormalSnList
        {
            // The abnormal-serial list is read-only in the same way and is registered under its
            // own ListProperty, apart from the detail list.
            get { return this.GetLazyList(DeliveryNoteAbnormalSnListProperty); }
        }

        /// <summary>
        /// 操作日志
        /// </summary>
        [Label("操作日志")]
        public static readonly ListProperty<EntityList<DeliveryNoteLog>> DeliveryNoteLogListProperty = P<DeliveryNote>.RegisterList<EntityList<DeliveryNoteLog>>(e => e.DeliveryNoteLogList);

        /// <summary>
        /// 操作日志
        /// </summary>
        public EntityList<DeliveryNoteLog> DeliveryNoteLogList
        {
            // The operation log is a child list of DeliveryNoteLog; nothing in this class adds
            // entries to it when fields change, so logging happens wherever those changes are
            // made.
            get { return this.GetLazyList(DeliveryNoteLogListProperty); }
        }

        /// <summary>
        /// 装车信息
        /// </summary>
        [Label("装车信息")]
        public static readonly ListProperty<EntityList<EntruckingInfoDetail>> EntruckingInfoDetailProperty = P<DeliveryNote>.RegisterList<EntityList<EntruckingInfoDetail>>(e => e.EntruckingInfoDetail);

        /// <summary>
        /// 装车信息
        /// </summary>
        public EntityList<EntruckingInfoDetail> EntruckingInfoDetail
        {
            // The property name repeats the element type name EntruckingInfoDetail, but the value
            // is a list of those entities, read only through GetLazyList.
            get { return this.GetLazyList(EntruckingInfoDetailProperty); }
        }

        /// <summary>
        /// 过账日期
        /// </summary>
        [Label("过账日期")]
        public static readonly Property<DateTime?> PostingDateProperty = P<DeliveryNote>.Register<DateTime?>(e => e.PostingDate);

        /// <summary>
        /// 过账日期
        /// </summary>
        public DateTime? PostingDate
        {
            // The posting date is nullable and stored apart from PostPerson and PostingInvOrg, so
            // one posting writes three independent values.
            get { return this.GetProperty(PostingDateProperty); }
            set { this.SetProperty(PostingDateProperty, value); }
        }

        /// <summary>
        /// 最终客户
        /// </summary>
        [Label("最终客户")]
        public static readonly IRefIdProperty FinalCustomerIdProperty = P<DeliveryNote>.RegisterRefId<double>(e => e.FinalCustomerId);

        /// <summary>
        /// 最终客户
        /// </summary>
        public double? FinalCustomerId
        {
            // This id is registered the same way as the other reference ids and backs
            // FinalCustomerProperty; its value is cast to double? before it is returned.
            get { return (double?)this.GetRefId(FinalCustomerIdProperty); }
            set { this.SetRefId(FinalCustomerIdProperty, value); }
        }

        /// <summary>
        /// 最终客户
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.CSM.Customers.Customer> FinalCustomerProperty = P<DeliveryNote>.RegisterRef<Customer>(e => e.FinalCustomer, FinalCustomerIdProperty);

        /// <summary>
        /// 最终客户
        /// </summary>
        public Customer FinalCustomer
        {
            // FinalCustomerCode and FinalCustomerName near the end are views through this
            // reference, so they follow whichever final customer is linked here.
            get { return this.GetRefEntity(FinalCustomerProperty); }
            set { this.SetRefEntity(FinalCustomerProperty, value); }
        }

        /// <summary>
        /// 装运点
        /// </summary>
        [Label("装运点")]
        public static readonly Property<string> ShippingPointProperty = P<DeliveryNote>.Register<string>(e => e.ShippingPoint);

        /// <summary>
        /// 装运点
        /// </summary>
        public string ShippingPoint
        {
            // The shipping point is plain text with no length limit and no reference behind it.
            get { return this.GetProperty(ShippingPointProperty); }
            set { this.SetProperty(ShippingPointProperty, value); }
        }

        /// <summary>
        /// 销售组织
        /// </summary>
        [Label("销售组织")]
        public static readonly Property<string> SalesOrganizationProperty = P<DeliveryNote>.Register<string>(e => e.SalesOrganization);

        /// <summary>
        /// 销售组织
        /// </summary>
        public string SalesOrganization
        {
            // The sales organization is kept as text, not as an Enterprise reference like
            // EnterpriseId, so the two cannot be joined through this property.
            get { return this.GetProperty(SalesOrganizationProperty); }
            set { this.SetProperty(SalesOrganizationProperty, value); }
        }

        /// <summary>
        /// 销售业务员
        /// </summary>
        [Label("销售业务员")]
        public static readonly Property<string> AuxiliarySaleProperty = P<DeliveryNote>.Register<string>(e => e.AuxiliarySale);

        /// <summary>
        /// 销售业务员
        /// </summary>
        public string AuxiliarySale
        {
            // The sales representative and the sales assistant below are both free-text names, not
            // Employee references.
            get { return this.GetProperty(AuxiliarySaleProperty); }
            set { this.SetProperty(AuxiliarySaleProperty, value); }
        }

        /// <summary>
        /// 销售助理
        /// </summary>
        [Label("销售助理")]
        public static readonly Property<string> AssistantProperty = P<DeliveryNote>.Register<string>(e => e.Assistant);

        /// <summary>
        /// 销售助理
        /// </summary>
        public string Assistant
        {
            get { return this.GetProperty(AssistantProperty); }
            set { this.SetProperty(AssistantProperty, value); }
        }

        /// <summary>
        /// 内贸统计客户
        /// </summary>
        [Label("内贸统计客户")]
        public static readonly Property<string> DomesticCusProperty = P<DeliveryNote>.Register<string>(e => e.DomesticCus);

        /// <summary>
        /// 内贸统计客户
        /// </summary>
        public string DomesticCus
        {
            // The domestic statistics customer is a string kept apart from the Customer and
            // FinalCustomer references, so it is not checked against either of them.
            get { return this.GetProperty(DomesticCusProperty); }
            set { this.SetProperty(DomesticCusProperty, value); }
        }

        /// <summary>
        /// 外贸提单号
        /// </summary>
        [Label("外贸提单号")]
        public static readonly Property<string> ForeignOrderProperty = P<DeliveryNote>.Register<string>(e => e.ForeignOrder);

        /// <summary>
        /// 外贸提单号
        /// </summary>
        public string ForeignOrder
        {
            // This foreign-trade document number and the shipment number below are free text with
            // no length limit and no duplicate check.
            get { return this.GetProperty(ForeignOrderProperty); }
            set { this.SetProperty(ForeignOrderProperty, value); }
        }

        /// <summary>
        /// 外贸运编号
        /// </summary>
        [Label("外贸运编号")]
        public static readonly Property<string> ForeignShipmentOrderProperty = P<DeliveryNote>.Register<string>(e => e.ForeignShipmentOrder);

        /// <summary>
        /// 外贸运编号
        /// </summary>
        public string ForeignShipmentOrder
        {
            get { return this.GetProperty(ForeignShipmentOrderProperty); }
            set { this.SetProperty(ForeignShipmentOrderProperty, value); }
        }

        /// <summary>
        /// 外贸单证人员
        /// </summary>
        [Label("外贸单证人员")]
        public static readonly Property<string> ForeignPersonnelProperty = P<DeliveryNote>.Register<string>(e => e.ForeignPersonnel);

        /// <summary>
        /// 外贸单证人员
        /// </summary>
        public string ForeignPersonnel
        {
            // The foreign-trade document clerk and the storage and transport clerk below are
            // free-text names, like the sales staff fields.
            get { return this.GetProperty(ForeignPersonnelProperty); }
            set { this.SetProperty(ForeignPersonnelProperty, value); }
        }

        /// <summary>
        /// 外贸储运人员
        /// </summary>
        [Label("外贸储运人员")]
        public static readonly Property<string> ForeignStoragePersonnelProperty = P<DeliveryNote>.Register<string>(e => e.ForeignStoragePersonnel);

        /// <summary>
        /// 外贸储运人员
        /// </summary>
        public string ForeignStoragePersonnel
        {
            get { return this.GetProperty(ForeignStoragePersonnelProperty); }
            set { this.SetProperty(ForeignStoragePersonnelProperty, value); }
        }

        /// <summary>
        /// 外贸投信保
        /// </summary>
        [Label("外贸投信保")]
        public static readonly Property<string> ForeignCreditProperty = P<DeliveryNote>.Register<string>(e => e.ForeignCredit);

        /// <summary>
        /// 外贸投信保
        /// </summary>
        public string ForeignCredit
        {
            // This is stored as a string with no fixed set of values, so any wording is accepted.
            get { return this.GetProperty(ForeignCreditProperty); }
            set { this.SetProperty(ForeignCreditProperty, value); }
        }

        /// <summary>
        /// 外贸折TEU
        /// </summary>
        [Label("外贸折TEU")]
        public static readonly Property<string> ForeignTEUProperty = P<DeliveryNote>.Register<string>(e => e.ForeignTEU);

        /// <summary>
        /// 外贸折TEU
        /// </summary>
        public string ForeignTEU
        {
            // The TEU figure is stored as a string, so adding two notes' values needs parsing
            // first, since "1.5" + "2" as strings gives "1.52", not 3.5.
            get { return this.GetProperty(ForeignTEUProperty); }
            set { this.SetProperty(ForeignTEUProperty, value); }
        }

        /// <summary>
        /// 外贸总体积
        /// </summary>
        [Label("外贸总体积")]
        public static readonly Property<string> ForeignVolumeProperty = P<DeliveryNote>.Register<string>(e => e.ForeignVolume);

        /// <summary>
        /// 外贸总体积
        /// </summary>
        public string ForeignVolume
        {
            // The total volume is also a string, so sorting or filtering by it compares text, and
            // "10" sorts before "9".
            get { return this.GetProperty(ForeignVolumeProperty); }
            set { this.SetProperty(ForeignVolumeProperty, value); }
        }

        /// <summary>
        /// 外贸FOB货代
        /// </summary>
        [Label("外贸FOB货代")]
        public static readonly Property<string> ForeignFOBProperty = P<DeliveryNote>.Register<string>(e => e.ForeignFOB);

        /// <summary>
        /// 外贸FOB货代
        /// </summary>
        public string ForeignFOB
        {
            get { return this.GetProperty(ForeignFOBProperty); }
            set { this.SetProperty(ForeignFOBProperty, value); }
        }

        /// <summary>
        /// 外贸厂区
        /// </summary>
        [Label("外贸厂区")]
        public static readonly Property<string> ForeignFactoryProperty = P<DeliveryNote>.Register<string>(e => e.ForeignFactory);

        /// <summary>
        /// 外贸厂区
        /// </summary>
        public string ForeignFactory
        {
            get { return this.GetProperty(ForeignFactoryProperty); }
            set { this.SetProperty(ForeignFactoryProperty, value); }
        }

        /// <summary>
        /// 外贸分箱明细
        /// </summary>
        [Label("外贸分箱明细")]
        public static readonly Property<string> ForeignContainerProperty = P<DeliveryNote>.Register<string>(e => e.ForeignContainer);

        /// <summary>
        /// 外贸分箱明细
        /// </summary>
        public string ForeignContainer
        {
            // The container split detail is one free-text field with no MaxLength; it is not a
            // child list like the four entity lists above.
            get { return this.GetProperty(ForeignContainerProperty); }
            set { this.SetProperty(ForeignContainerProperty, value); }
        }

        /// <summary>
        /// 外贸保管货代
        /// </summary>
        [Label("外贸保管货代")]
        public static readonly Property<string> ForeignCustodyProperty = P<DeliveryNote>.Register<string>(e => e.ForeignCustody);

        /// <summary>
        /// 外贸保管货代
        /// </summary>
        public string ForeignCustody
        {
            get { return this.GetProperty(ForeignCustodyProperty); }
            set { this.SetProperty(ForeignCustodyProperty, value); }
        }

        /// <summary>
        /// 外贸船公司
        /// </summary>
        [Label("外贸船公司")]
        public static readonly Property<string> ForeignShipProperty = P<DeliveryNote>.Register<string>(e => e.ForeignShip);

        /// <summary>
        /// 外贸船公司
        /// </summary>
        public string ForeignShip
        {
            get { return this.GetProperty(ForeignShipProperty); }
            set { this.SetProperty(ForeignShipProperty, value); }
        }

        /// <summary>
        /// 外贸车队
        /// </summary>
        [Label("外贸车队")]
        public static readonly Property<string> ForeignFleetProperty = P<DeliveryNote>.Register<string>(e => e.ForeignFleet);

        /// <summary>
        /// 外贸车队
        /// </summary>
        public string ForeignFleet
        {
            get { return this.GetProperty(ForeignFleetProperty); }
            set { this.SetProperty(ForeignFleetProperty, value); }
        }

        /// <summary>
        /// 外贸货柜类型
        /// </summary>
        [Label("外贸货柜类型")]
        public static readonly Property<string> ForeignContainerTypeProperty = P<DeliveryNote>.Register<string>(e => e.ForeignContainerType);

        /// <summary>
        /// 外贸货柜类型
        /// </summary>
        public string ForeignContainerType
        {
            // Container type, count and remark are three strings stored side by side, with no
            // check that the count matches the type.
            get { return this.GetProperty(ForeignContainerTypeProperty); }
            set { this.SetProperty(ForeignContainerTypeProperty, value); }
        }

        /// <summary>
        /// 外贸货柜数量
        /// </summary>
        [Label("外贸货柜数量")]
        public static readonly Property<string> ForeignContainerQtyProperty = P<DeliveryNote>.Register<string>(e => e.ForeignContainerQty);

        /// <summary>
        /// 外贸货柜数量
        /// </summary>
        public string ForeignContainerQty
        {
            // The container count is text, so "2" + "3" joins to "23"; parse it to an integer
            // before doing any arithmetic.
            get { return this.GetProperty(ForeignContainerQtyProperty); }
            set { this.SetProperty(ForeignContainerQtyProperty, value); }
        }

        /// <summary>
        /// 外贸货柜备注
        /// </summary>
        [Label("外贸货柜备注")]
        public static readonly Property<string> ForeignContainerDesProperty = P<DeliveryNote>.Register<string>(e => e.ForeignContainerDes);

        /// <summary>
        /// 外贸货柜备注
        /// </summary>
        public string ForeignContainerDes
        {
            get { return this.GetProperty(ForeignContainerDesProperty); }
            set { this.SetProperty(ForeignContainerDesProperty, value); }
        }

        /// <summary>
        /// 外贸起运港
        /// </summary>
        [Label("外贸起运港")]
        public static readonly Property<string> ForeignRiseProperty = P<DeliveryNote>.Register<string>(e => e.ForeignRise);

        /// <summary>
        /// 外贸起运港
        /// </summary>
        public string ForeignRise
        {
            // The port of loading and the destination port below are free text and are not
            // compared with ForeignCountry or Country.
            get { return this.GetProperty(ForeignRiseProperty); }
            set { this.SetProperty(ForeignRiseProperty, value); }
        }

        /// <summary>
        /// 外贸目的港
        /// </summary>
        [Label("外贸目的港")]
        public static readonly Property<string> ForeignPurposeProperty = P<DeliveryNote>.Register<string>(e => e.ForeignPurpose);

        /// <summary>
        /// 外贸目的港
        /// </summary>
        public string ForeignPurpose
        {
            get { return this.GetProperty(ForeignPurposeProperty); }
            set { this.SetProperty(ForeignPurposeProperty, value); }
        }

        /// <summary>
        /// 外贸轻车或重车
        /// </summary>
        [Label("外贸轻车或重车")]
        public static readonly Property<string> ForeignLightProperty = P<DeliveryNote>.Register<string>(e => e.ForeignLight);

        /// <summary>
        /// 外贸轻车或重车
        /// </summary>
        public string ForeignLight
        {
            // This holds free text, so no fixed list of allowed values is enforced here.
            get { return this.GetProperty(ForeignLightProperty); }
            set { this.SetProperty(ForeignLightProperty, value); }
        }

        /// <summary>
        /// 外贸目的国
        /// </summary>
        [Label("外贸目的国")]
        public static readonly Property<string> ForeignCountryProperty = P<DeliveryNote>.Register<string>(e => e.ForeignCountry);

        /// <summary>
        /// 外贸目的国
        /// </summary>
        public string ForeignCountry
        {
            get { return this.GetProperty(ForeignCountryProperty); }
            set { this.SetProperty(ForeignCountryProperty, value); }
        }

        /// <summary>
        /// 外贸离港日
        /// </summary>
        [Label("外贸离港日")]
        public static readonly Property<DateTime?> ForeignDepartureProperty = P<DeliveryNote>.Register<DateTime?>(e => e.ForeignDeparture);

        /// <summary>
        /// 外贸离港日
        /// </summary>
        public DateTime? ForeignDeparture
        {
            // Departure, container-loading and arrival dates are three independent nullable
            // values, and nothing here requires loading before departure or departure before
            // arrival.
            get { return this.GetProperty(ForeignDepartureProperty); }
            set { this.SetProperty(ForeignDepartureProperty, value); }
        }

        /// <summary>
        /// 外贸装柜日期
        /// </summary>
        [Label("外贸装柜日期")]
        public static readonly Property<DateTime?> ForeignContainerDateProperty = P<DeliveryNote>.Register<DateTime?>(e => e.ForeignContainerDate);

        /// <summary>
        /// 外贸装柜日期
        /// </summary>
        public DateTime? ForeignContainerDate
        {
            get { return this.GetProperty(ForeignContainerDateProperty); }
            set { this.SetProperty(ForeignContainerDateProperty, value); }
        }

        /// <summary>
        /// 外贸到港日
        /// </summary>
        [Label("外贸到港日")]
        public static readonly Property<DateTime?> ForeignArrivalDateProperty = P<DeliveryNote>.Register<DateTime?>(e => e.ForeignArrivalDate);

        /// <summary>
        /// 外贸到港日
        /// </summary>
        public DateTime? ForeignArrivalDate
        {
            // A null arrival date means no date is recorded; it is not defaulted from
            // ForeignDeparture.
            get { return this.GetProperty(ForeignArrivalDateProperty); }
            set { this.SetProperty(ForeignArrivalDateProperty, value); }
        }

        /// <summary>
        /// 外贸手册号
        /// </summary>
        [Label("外贸手册号")]
        public static readonly Property<string> ForeignManualProperty = P<DeliveryNote>.Register<string>(e => e.ForeignManual);

        /// <summary>
        /// 外贸手册号
        /// </summary>
        public string ForeignManual
        {
            // The handbook number and the vessel and voyage field below are free text with no
            // length limit.
            get { return this.GetProperty(ForeignManualProperty); }
            set { this.SetProperty(ForeignManualProperty, value); }
        }

        /// <summary>
        /// 外贸船名航次
        /// </summary>
        [Label("外贸船名航次")]
        public static readonly Property<string> ForeignShipsNameProperty = P<DeliveryNote>.Register<string>(e => e.ForeignShipsName);

        /// <summary>
        /// 外贸船名航次
        /// </summary>
        public string ForeignShipsName
        {
            get { return this.GetProperty(ForeignShipsNameProperty); }
            set { this.SetProperty(ForeignShipsNameProperty, value); }
        }

        /// <summary>
        /// 内贸随货文件要求
        /// </summary>
        [Label("内贸随货文件要求")]
        public static readonly Property<string> DomesticFileProperty = P<DeliveryNote>.Register<string>(e => e.DomesticFile);

        /// <summary>
        /// 内贸随货文件要求
        /// </summary>
        public string DomesticFile
        {
            // This is a free-text field with no MaxLength.
            get { return this.GetProperty(DomesticFileProperty); }
            set { this.SetProperty(DomesticFileProperty, value); }
        }

        /// <summary>
        /// 内贸运输方式
        /// </summary>
        [Label("内贸运输方式")]
        public static readonly Property<string> DomesticTransportProperty = P<DeliveryNote>.Register<string>(e => e.DomesticTransport);

        /// <summary>
        /// 内贸运输方式
        /// </summary>
        public string DomesticTransport
        {
            // The domestic transport mode is a string, not an enum like PriorityType, so any
            // wording is accepted.
            get { return this.GetProperty(DomesticTransportProperty); }
            set { this.SetProperty(DomesticTransportProperty, value); }
        }

        /// <summary>
        /// 内贸目的城市
        /// </summary>
        [Label("内贸目的城市")]
        public static readonly Property<string> DomesticCityProperty = P<DeliveryNote>.Register<string>(e => e.DomesticCity);

        /// <summary>
        /// 内贸目的城市
        /// </summary>
        public string DomesticCity
        {
            // The domestic destination city and district are stored apart from the consignee City
            // and Area, and the two pairs can differ.
            get { return this.GetProperty(DomesticCityProperty); }
            set { this.SetProperty(DomesticCityProperty, value); }
        }

        /// <summary>
        /// 内贸目的县区
        /// </summary>
        [Label("内贸目的县区")]
        public static readonly Property<string> DomesticAreaProperty = P<DeliveryNote>.Register<string>(e => e.DomesticArea);

        /// <summary>
        /// 内贸目的县区
        /// </summary>
        public string DomesticArea
        {
            get { return this.GetProperty(DomesticAreaProperty); }
            set { this.SetProperty(DomesticAreaProperty, value); }
        }

        /// <summary>
        /// 内贸货运公司
        /// </summary>
        [Label("内贸货运公司")]
        public static readonly Property<string> DomesticCompanyProperty = P<DeliveryNote>.Register<string>(e => e.DomesticCompany);

        /// <summary>
        /// 内贸货运公司
        /// </summary>
        public string DomesticCompany
        {
            // The domestic freight company is stored apart from TransportCompany, and neither
            // value fills in the other.
            get { return this.GetProperty(DomesticCompanyProperty); }
            set { this.SetProperty(DomesticCompanyProperty, value); }
        }

        /// <summary>
        /// 内贸司机电话
        /// </summary>
        [Label("内贸司机电话")]
        public static readonly Property<string> DomesticDriverProperty = P<DeliveryNote>.Register<string>(e => e.DomesticDriver);

        /// <summary>
        /// 内贸司机电话
        /// </summary>
        public string DomesticDriver
        {
            // The label describes a driver phone, and the value is a string with no length limit,
            // so formatting characters are kept as entered.
            get { return this.GetProperty(DomesticDriverProperty); }
            set { this.SetProperty(DomesticDriverProperty, value); }
        }

        /// <summary>
        /// 内贸车辆到厂日期
        /// </summary>
        [Label("内贸车辆到厂日期")]
        public static readonly Property<DateTime?> DomesticVehicleDateProperty = P<DeliveryNote>.Register<DateTime?>(e => e.DomesticVehicleDate);

        /// <summary>
        /// 内贸车辆到厂日期
        /// </summary>
        public DateTime? DomesticVehicleDate
        {
            // The vehicle arrival date and the delivered date below are nullable and independent;
            // their order is not checked here.
            get { return this.GetProperty(DomesticVehicleDateProperty); }
            set { this.SetProperty(DomesticVehicleDateProperty, value); }
        }

        /// <summary>
        /// 内贸到货日期
        /// </summary>
        [Label("内贸到货日期")]
        public static readonly Property<DateTime?> DomesticArrivalDateProperty = P<DeliveryNote>.Register<DateTime?>(e => e.DomesticArrivalDate);

        /// <summary>
        /// 内贸到货日期
        /// </summary>
        public DateTime? DomesticArrivalDate
        {
            get { return this.GetProperty(DomesticArrivalDateProperty); }
            set { this.SetProperty(DomesticArrivalDateProperty, value); }
        }

        /// <summary>
        /// 内贸里程数
        /// </summary>
        [Label("内贸里程数")]
        public static readonly Property<decimal> DomesticMileageQtyProperty = P<DeliveryNote>.Register<decimal>(e => e.DomesticMileageQty);

        /// <summary>
        /// 内贸里程数
        /// </summary>
        public decimal DomesticMileageQty
        {
            // The mileage is a non-nullable decimal, so 0 and "not recorded" look the same;
            // decimal keeps values such as 125.5 exactly, with no binary rounding.
            get { return this.GetProperty(DomesticMileageQtyProperty); }
            set { this.SetProperty(DomesticMileageQtyProperty, value); }
        }

        /// <summary>
        /// 内贸车牌号
        /// </summary>
        [Label("内贸车牌号")]
        public static readonly Property<string> DomesticLicenseProperty = P<DeliveryNote>.Register<string>(e => e.DomesticLicense);

        /// <summary>
        /// 内贸车牌号
        /// </summary>
        public string DomesticLicense
        {
            // The plate number is free text without a MaxLength or duplicate check.
            get { return this.GetProperty(DomesticLicenseProperty); }
            set { this.SetProperty(DomesticLicenseProperty, value); }
        }

        /// <summary>
        /// 内贸车型1
        /// </summary>
        [Label("内贸车型1")]
        public static readonly Property<string> DomesticVehicle1Property = P<DeliveryNote>.Register<string>(e => e.DomesticVehicle1);

        /// <summary>
        /// 内贸车型1
        /// </summary>
        public string DomesticVehicle1
        {
            // Vehicle type 1 and 2 are two separate strings; the second one being set does not
            // require the first.
            get { return this.GetProperty(DomesticVehicle1Property); }
            set { this.SetProperty(DomesticVehicle1Property, value); }
        }

        /// <summary>
        /// 内贸车型2
        /// </summary>
        [Label("内贸车型2")]
        public static readonly Property<string> DomesticVehicle2Property = P<DeliveryNote>.Register<string>(e => e.DomesticVehicle2);

        /// <summary>
        /// 内贸车型2
        /// </summary>
        public string DomesticVehicle2
        {
            get { return this.GetProperty(DomesticVehicle2Property); }
            set { this.SetProperty(DomesticVehicle2Property, value); }
        }

        /// <summary>
        /// 物流信息备注
        /// </summary>
        [Label("物流信息备注")]
        public static readonly Property<string> LogisticsRemarkProperty = P<DeliveryNote>.Register<string>(e => e.LogisticsRemark);

        /// <summary>
        /// 物流信息备注
        /// </summary>
        public string LogisticsRemark
        {
            // The logistics remark has no MaxLength, unlike the five remark and address fields
            // limited to 2000.
            get { return this.GetProperty(LogisticsRemarkProperty); }
            set { this.SetProperty(LogisticsRemarkProperty, value); }
        }

        /// <summary>
        /// 过账库存组织
        /// </summary>
        [Label("过账库存组织")]
        public static readonly Property<string> PostingInvOrgProperty = P<DeliveryNote>.Register<string>(e => e.PostingInvOrg);

        /// <summary>
        /// 过账库存组织
        /// </summary>
        public string PostingInvOrg
        {
            // The posting inventory organization is text set next to PostingDate and PostPerson,
            // not a reference to an organization entity.
            get { return this.GetProperty(PostingInvOrgProperty); }
            set { this.SetProperty(PostingInvOrgProperty, value); }
        }

        /// <summary>
        /// 部门名称
        /// </summary>
        [Label("部门名称")]
        public static readonly Property<string> EnterpriseNameProperty = P<DeliveryNote>.RegisterView<string>(e => e.EnterpriseName, p => p.Enterprise.Name);

        /// <summary>
        /// 部门名称
        /// </summary>
        public string EnterpriseName
        {
            // There is no setter because the value comes from the view registration p =>
            // p.Enterprise.Name; to change it, change EnterpriseId or Enterprise.
            get { return this.GetProperty(EnterpriseNameProperty); }
        }

        /// <summary>
        /// 客户名称
        /// </summary>
        [Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<DeliveryNote>.RegisterView<string>(e => e.CustomerName, p => p.Customer.Name);

        /// <summary>
        /// 客户名称
        /// </summary>
        public string CustomerName
        {
            // Read through the view p => p.Customer.Name, so it follows CustomerId and never comes
            // from FinalCustomer.
            get { return this.GetProperty(CustomerNameProperty); }
        }

        /// <summary>
        /// 最终客户编码
        /// </summary>
        [Label("最终客户编码")]
        public static readonly Property<string> FinalCustomerCodeProperty = P<DeliveryNote>.RegisterView<string>(e => e.FinalCustomerCode, p => p.FinalCustomer.Code);

        /// <summary>
        /// 最终客户编码
        /// </summary>
        public string FinalCustomerCode
        {
            // The final customer code is a view over FinalCustomer.Code, the only view here that
            // reads a Code rather than a Name.
            get { return this.GetProperty(FinalCustomerCodeProperty); }
        }

        /// <summary>
        /// 最终客户名称
        /// </summary>
        [Label("最终客户名称")]
        public static readonly Property<string> FinalCustomerNameProperty = P<DeliveryNote>.RegisterView<string>(e => e.FinalCustomerName, p => p.FinalCustomer.Name);

        /// <summary>
        /// 最终客户名称
        /// </summary>
        public string FinalCustomerName
        {
            // Read-only, and taken from FinalCustomer.Name; a note whose Customer and
            // FinalCustomer differ shows two different names here and in CustomerName.
            get { return this.GetProperty(FinalCustomerNameProperty); }
        }

        /// <summary>
        /// 供应商名称
        /// </summary>
        [Label("供应商名称")]
        public static readonly Property<string> SupplierNameProperty = P<DeliveryNote>.RegisterView<string>(e => e.SupplierName,p=>p.Supplier.Name);

        /// <summary>
        /// 供应商名称
        /// </summary>
        public string SupplierName
        {
            // The supplier name is a view over Supplier.Name through SupplierId, so there is
            // nothing to assign on the note itself.
            get { return this.GetProperty(SupplierNameProperty); }
        }

        /// <summary>
        /// 过账人
        /// </summary>
        [Label("过账人")]
        public static readonly IRefIdProperty PostPersonIdProperty = P<DeliveryNote>.RegisterRefId<double>(e => e.PostPersonId);

        /// <summary>
        /// 过账人
        /// </summary>
        public double? PostPersonId
        {
            // The posting person's id follows the same pattern as CloseById: the result of
            // GetRefNullableId is cast to double?, and PostPersonProperty is registered against
            // this descriptor.
            get { return (double?)this.GetRefNullableId(PostPersonIdProperty); }
            set { this.SetRefNullableId(PostPersonIdProperty, value); }
        }

        /// <summary>
        /// 过账人
        /// </summary>
        public static readonly RefEntityProperty<Employee> PostPersonProperty = P<DeliveryNote>.RegisterRef<Employee>(e => e.PostPerson, PostPersonIdProperty);

        /// <summary>
        /// 过账人
        /// </summary>
        public Employee PostPerson
        {
            // Setting PostPerson does not fill PostingDate or PostingInvOrg, so code that posts a
            // note sets each of those separately.
            get { return this.GetRefEntity(PostPersonProperty); }
            set { this.SetRefEntity(PostPersonProperty, value); }
        }
    }
}
