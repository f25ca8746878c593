/*
 * Holds one ASN delivery appointment as a serializable child entity: driver and vehicle details,
 * the receiving and delivering parties, the appointment times and slot, and the confirmation
 * outcome. Every field follows one pattern. A static descriptor is registered once through
 * P<BaseAsnSchedule> and carries the metadata attributes such as Label and MaxLength. A matching
 * instance property reads and writes its value only through the DataEntity accessors keyed by that
 * descriptor. Each reference is a pair: a nullable double id registered with RegisterRefId, and an
 * entity property registered with RegisterRef that names the id descriptor. The class declares no
 * logic of its own, so callers set and read each field directly.
 */
using System;
using CYVIVO.Warehouses;
using CYVIVO.ManagedProperty;

using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Dock.YardZones;
using CYVIVO.Resources.Employees;


namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 送货预约基类
    /// </summary>
    [Serializable]
    [ChildEntityAttribute]
    [Label("ASN预约信息")]
    public class BaseAsnSchedule : DataEntity
    {
        /// <summary>
        /// The id half of the warehouse address reference is registered with
        /// RegisterRefId&lt;double&gt;, which makes the key type double. The RegisterRef call below
        /// is handed this descriptor to bind the two.
        /// </summary>
        [Label("地址类型")]
        public static readonly IRefIdProperty AddressTypeIdProperty = P<BaseAsnSchedule>.RegisterRefId<double>(e => e.AddressTypeId);
        public double? AddressTypeId
        {
            // The cast turns the id returned by GetRefNullableId into the nullable double this
            // property exposes. The setter passes the value, null included, straight to
            // SetRefNullableId.
            get { return (double?)GetRefNullableId(AddressTypeIdProperty); }
            set { SetRefNullableId(AddressTypeIdProperty, value); }
        }
        /// <summary>
        /// This entity descriptor is registered against AddressTypeIdProperty, so AddressType and
        /// AddressTypeId describe the same reference through one id descriptor.
        /// </summary>
        public static readonly RefEntityProperty<WarehouseAddress> AddressTypeProperty = P<BaseAsnSchedule>.RegisterRef(e => e.AddressType, AddressTypeIdProperty);
        public WarehouseAddress AddressType
        {
            get { return GetRefEntity(AddressTypeProperty); }
            set { SetRefEntity(AddressTypeProperty, value); }
        }
        /// <summary>
        /// MaxLength caps Driver, Phone, CarNo, Platform and SerialNumber at 80 characters each.
        /// The attributes sit on the static descriptor, not on the instance property, and new
        /// fields follow the same placement.
        /// </summary>
        [Label("送货司机")]
        [MaxLength(80)]
        public static readonly Property<string> DriverProperty = P<BaseAsnSchedule>.Register(e => e.Driver);
        public string Driver
        {
            get { return GetProperty(DriverProperty); }
            set { SetProperty(DriverProperty, value); }
        }
        [Label("司机电话")]
        [MaxLength(80)]
        public static readonly Property<string> PhoneProperty = P<BaseAsnSchedule>.Register(e => e.Phone);
        public string Phone
        {
            get { return GetProperty(PhoneProperty); }
            set { SetProperty(PhoneProperty, value); }
        }
        [Label("车牌号")]
        [MaxLength(80)]
        public static readonly Property<string> CarNoProperty = P<BaseAsnSchedule>.Register(e => e.CarNo);
        public string CarNo
        {
            get { return GetProperty(CarNoProperty); }
            set { SetProperty(CarNoProperty, value); }
        }
        [Label("预约月台")]
        [MaxLength(80)]
        public static readonly Property<string> PlatformProperty = P<BaseAsnSchedule>.Register(e => e.Platform);
        public string Platform
        {
            get { return GetProperty(PlatformProperty); }
            set { SetProperty(PlatformProperty, value); }
        }
        [Label("预约号")]
        [MaxLength(80)]
        public static readonly Property<string> SerialNumberProperty = P<BaseAsnSchedule>.Register(e => e.SerialNumber);
        public string SerialNumber
        {
            get { return GetProperty(SerialNumberProperty); }
            set { SetProperty(SerialNumberProperty, value); }
        }
        /// <summary>
        /// The receiving address may be up to 2000 characters, the same cap as CancelReason and
        /// wider than any other text field here.
        /// </summary>
        [Label("收货地址")]
        [MaxLength(2000)]
        public static readonly Property<string> WhDeliveryAddressProperty = P<BaseAsnSchedule>.Register(e => e.WhDeliveryAddress);
        public string WhDeliveryAddress
        {
            get { return GetProperty(WhDeliveryAddressProperty); }
            set { SetProperty(WhDeliveryAddressProperty, value); }
        }
        [Label("公司名称")]
        [MaxLength(240)]
        public static readonly Property<string> WhCompanyProperty = P<BaseAsnSchedule>.Register(e => e.WhCompany);
        public string WhCompany
        {
            get { return GetProperty(WhCompanyProperty); }
            set { SetProperty(WhCompanyProperty, value); }
        }
        /// <summary>
        /// WhContact and WhContactNumber declare no MaxLength, unlike the company field just before
        /// them.
        /// </summary>
        [Label("联系人")]
        public static readonly Property<string> WhContactProperty = P<BaseAsnSchedule>.Register(e => e.WhContact);
        public string WhContact
        {
            get { return GetProperty(WhContactProperty); }
            set { SetProperty(WhContactProperty, value); }
        }
        [Label("联系电话")]
        public static readonly Property<string> WhContactNumberProperty = P<BaseAsnSchedule>.Register(e => e.WhContactNumber);
        public string WhContactNumber
        {
            get { return GetProperty(WhContactNumberProperty); }
            set { SetProperty(WhContactNumberProperty, value); }
        }
        /// <summary>
        /// DeliveryCompany, DeliveryBy and ContactNumber mirror the Wh company, contact and phone
        /// fields with matching labels. Screens show both groups alike, and only the property names
        /// tell them apart in code.
        /// </summary>
        [Label("公司名称 ")]
        [MaxLength(240)]
        public static readonly Property<string> DeliveryCompanyProperty = P<BaseAsnSchedule>.Register(e => e.DeliveryCompany);
        public string DeliveryCompany
        {
            get { return GetProperty(DeliveryCompanyProperty); }
            set { SetProperty(DeliveryCompanyProperty, value); }
        }
        [Label("联系人")]
        public static readonly Property<string> DeliveryByProperty = P<BaseAsnSchedule>.Register(e => e.DeliveryBy);
        public string DeliveryBy
        {
            get { return GetProperty(DeliveryByProperty); }
            set { SetProperty(DeliveryByProperty, value); }
        }
        [Label("联系电话")]
        public static readonly Property<string> ContactNumberProperty = P<BaseAsnSchedule>.Register(e => e.ContactNumber);
        public string ContactNumber
        {
            get { return GetProperty(ContactNumberProperty); }
            set { SetProperty(ContactNumberProperty, value); }
        }
        /// 送货时间
        [Label("预约时间")]
        public static readonly Property<DateTime?> AppointmentDateProperty = P<BaseAsnSchedule>.Register(e => e.AppointmentDate);
        /// <summary>
        /// AppointmentDate is separate from AppointDate, AppointStartDate and AppointEndDate
        /// further down. The class ties none of them together, so each must be set on its own.
        /// </summary>
        public DateTime? AppointmentDate
        {
            get { return GetProperty(AppointmentDateProperty); }
            set { SetProperty(AppointmentDateProperty, value); }
        }
        [Label("取消预约原因")]
        [MaxLength(2000)]
        public static readonly Property<string> CancelReasonProperty = P<BaseAsnSchedule>.Register(e => e.CancelReason);
        public string CancelReason
        {
            get { return GetProperty(CancelReasonProperty); }
            set { SetProperty(CancelReasonProperty, value); }
        }
        /// <summary>
        /// ComfirmDate goes with ComfirmBy and AppointConfirmResult below as the confirmation
        /// fields. Nothing in this class fills them, so code that records a confirmation must set
        /// each one.
        /// </summary>
        [Label("确认时间")]
        public static readonly Property<DateTime?> ComfirmDateProperty = P<BaseAsnSchedule>.Register(e => e.ComfirmDate);
        public DateTime? ComfirmDate
        {
            get { return GetProperty(ComfirmDateProperty); }
            set { SetProperty(ComfirmDateProperty, value); }
        }
        [Label("预约人")]
        public static readonly IRefIdProperty AppointmentsIdProperty = P<BaseAsnSchedule>.RegisterRefId<double>(e => e.AppointmentsId);
        /// <summary>
        /// This is the id of the employee who booked the appointment. It uses the same id and
        /// entity pairing as AddressTypeId, with Employee as the referenced type.
        /// </summary>
        public double? AppointmentsId
        {
            get { return (double?)GetRefNullableId(AppointmentsIdProperty); }
            set { SetRefNullableId(AppointmentsIdProperty, value); }
        }
        public static readonly RefEntityProperty<Employee> AppointmentsProperty = P<BaseAsnSchedule>.RegisterRef(e => e.Appointments, AppointmentsIdProperty);
        public Employee Appointments
        {
            get { return GetRefEntity(AppointmentsProperty); }
            set { SetRefEntity(AppointmentsProperty, value); }
        }
        [Label("确认人")]
        public static readonly IRefIdProperty ComfirmByIdProperty = P<BaseAsnSchedule>.RegisterRefId<double>(e => e.ComfirmById);
        /// <summary>
        /// This id of the confirming employee is bound to ComfirmBy below in the same way, and
        /// stays independent of AppointmentsId. The same employee may fill both.
        /// </summary>
        public double? ComfirmById
        {
            get { return (double?)GetRefNullableId(ComfirmByIdProperty); }
            set { SetRefNullableId(ComfirmByIdProperty, value); }
        }
        public static readonly RefEntityProperty<Employee> ComfirmByProperty = P<BaseAsnSchedule>.RegisterRef(e => e.ComfirmBy, ComfirmByIdProperty);
        public Employee ComfirmBy
        {
            get { return GetRefEntity(ComfirmByProperty); }
            set { SetRefEntity(ComfirmByProperty, value); }
        }
        [Label("预约确认结果")]
        public static readonly Property<AppointConfirmResult?> AppointConfirmResultProperty = P<BaseAsnSchedule>.Register(e => e.AppointConfirmResult);
        /// <summary>
        /// The type is a nullable enum, so null is a state of its own, apart from every member of
        /// AppointConfirmResult.
        /// </summary>
        public AppointConfirmResult? AppointConfirmResult
        {
            get { return GetProperty(AppointConfirmResultProperty); }
            set { SetProperty(AppointConfirmResultProperty, value); }
        }
        /// <summary>
        /// 预约地点
        /// </summary>
        [Label("预约地点")]
        public static readonly IRefIdProperty YardZoneIdProperty = P<BaseAsnSchedule>.RegisterRefId<double>(e => e.YardZoneId);
        /// <summary>
        /// This reference points to a YardZone from CYVIVO.Dock.YardZones and follows the same
        /// double-keyed id and entity pairing.
        /// </summary>
        public double? YardZoneId
        {
            get { return (double?)GetRefNullableId(YardZoneIdProperty); }
            set { SetRefNullableId(YardZoneIdProperty, value); }
        }
        public static readonly RefEntityProperty<YardZone> YardZoneProperty = P<BaseAsnSchedule>.RegisterRef(e => e.YardZone, YardZoneIdProperty);
        public YardZone YardZone
        {
            get { return GetRefEntity(YardZoneProperty); }
            set { SetRefEntity(YardZoneProperty, value); }
        }
        /// <summary>
        /// 身份证号
        /// </summary>
        [Label("身份证号")]
        public static readonly Property<string> IDNumberProperty = P<BaseAsnSchedule>.Register(e => e.IDNumber);
        /// <summary>
        /// No MaxLength is declared here, unlike most of the other string fields in the class.
        /// </summary>
        public string IDNumber
        {
            get { return GetProperty(IDNumberProperty); }
            set { SetProperty(IDNumberProperty, value); }
        }
        /// <summary>
        /// 预约日期
        /// </summary>
        [Label("预约日期")]
        public static readonly Property<DateTime?> AppointDateProperty = P<BaseAsnSchedule>.Register(e => e.AppointDate);
        /// <summary>
        /// AppointDate has the same type as AppointStartDate and AppointEndDate, and nothing here
        /// makes it match their day.
        /// </summary>
        public DateTime? AppointDate
        {
            get { return GetProperty(AppointDateProperty); }
            set { SetProperty(AppointDateProperty, value); }
        }
        /// <summary>
        /// 预计占用(H)
        /// </summary>
        [Label("预计占用(H)")]
        public static readonly Property<double?> UseHoursProperty = P<BaseAsnSchedule>.Register(e => e.UseHours);
        /// <summary>
        /// The estimated occupancy is given in hours, per the label. As a nullable double it allows
        /// fractions, so 1.5 means one and a half hours, and null is distinct from 0.
        /// </summary>
        public double? UseHours
        {
            get { return GetProperty(UseHoursProperty); }
            set { SetProperty(UseHoursProperty, value); }
        }
        /// <summary>
        /// 预约时段
        /// </summary>
        [Label("预约时段")]
        public static readonly Property<string> AppointDockProperty = P<BaseAsnSchedule>.Register(e => e.AppointDock);
        /// <summary>
        /// The time slot is stored as free text rather than derived from AppointStartDate and
        /// AppointEndDate. Nothing here keeps the slot and those two times in step.
        /// </summary>
        public string AppointDock
        {
            get { return GetProperty(AppointDockProperty); }
            set { SetProperty(AppointDockProperty, value); }
        }

        /// <summary>
        /// 预约开始时间
        /// </summary>
        [Label("预约开始时间")]
        public static readonly Property<DateTime?> AppointStartDateProperty = P<BaseAsnSchedule>.Register(e => e.AppointStartDate);
        /// <summary>
        /// The start and end times are independent nullable values. The class holds no check that
        /// the start comes before the end, so callers that need that order must enforce it.
        /// </summary>
        public DateTime? AppointStartDate
        {
            get { return GetProperty(AppointStartDateProperty); }
            set { SetProperty(AppointStartDateProperty, value); }
        }
        /// <summary>
        /// 预约结束时间
        /// </summary>
        [Label("预约结束时间")]
        public static readonly Property<DateTime?> AppointEndDateProperty = P<BaseAsnSchedule>.Register(e => e.AppointEndDate);
        /// <summary>
        /// Either bound may be null while the other is set, so code that computes a duration must
        /// handle a missing start or end.
        /// </summary>
        public DateTime? AppointEndDate
        {
            get { return GetProperty(AppointEndDateProperty); }
            set { SetProperty(AppointEndDateProperty, value); }
        }
    }
}
