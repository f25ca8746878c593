/*
 * Represents one row of an interface table holding portal ASN appointment data: driver and
 * vehicle, receiving-side and delivering-side contacts, appointment and confirmation times, who
 * booked and who confirmed, the yard zone and a confirmation result. Every field follows one
 * pattern: a static descriptor registered through P<PortalAsnScheduleInf>, plus an instance
 * property whose getter and setter pass that descriptor to the base entity's
 * GetProperty/SetProperty. Because of this pattern the class declares no instance fields, and the
 * values are held through the inherited DownloadBaseEntity members. The one reference, to
 * WarehouseAddress, is registered first as an id property and then as an entity property bound to
 * that id. PortalAsnScheduleInfConfig at the end of the file maps the registered properties to a
 * database table.
 */
using CYVIVO.ERPInterface.Common.InfDataEntitys.Download;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Receipt;
using System;
using CYVIVO.Domain;
using CYVIVO.Warehouses;
using System.Linq.Expressions;


namespace CYVIVO.ZalreFen.InfDataEntitys.Download
{

    /// <summary>
    /// 门户ASN预约信息中间表
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("门户ASN预约信息中间表")]
    public class PortalAsnScheduleInf : DownloadBaseEntity
    {
    	
        

        /// <summary>
        /// 地址类型
        /// </summary>
        [Label("地址类型")]
        public static readonly IRefIdProperty AddressTypeIdProperty = P<PortalAsnScheduleInf>.RegisterRefId<Double>(e => e.AddressTypeId, ReferenceType.ENTITY);
        /// <summary>
        /// Raw key of the referenced WarehouseAddress; null means no address is linked. The key
        /// type is registered as Double, so any id assigned here must fit that type.
        /// </summary>
        public  Double? AddressTypeId
        {
            // The cast turns the id value kept by the base entity back into Double?, giving null
            // when no reference has been set.
            get { return (Double?)GetRefNullableId(AddressTypeIdProperty); }
            // Assigning the id directly links an address without needing a loaded WarehouseAddress
            // object.
            set { SetRefNullableId(AddressTypeIdProperty, value); }
        }
        /// <summary>
        /// RegisterRef receives AddressTypeIdProperty, which must already hold its value. Static
        /// readonly fields initialize in textual order, so this declaration has to stay below the
        /// id property it uses, or it would receive null.
        /// </summary>
        public static readonly RefEntityProperty<WarehouseAddress> AddressTypeProperty = P<PortalAsnScheduleInf>.RegisterRef(e => e.AddressType, AddressTypeIdProperty);
        /// <summary>
        /// Holds a WarehouseAddress object, the entity form of the key kept in AddressTypeId.
        /// </summary>
        public  WarehouseAddress AddressType
        {
            // Resolving the entity is left to the base class through GetRefEntity; this property
            // keeps no copy of its own.
            get { return GetRefEntity(AddressTypeProperty); }
            // The descriptor passed here is the one bound to AddressTypeIdProperty at
            // registration, which ties this setter to the same reference as the id setter.
            set { SetRefEntity(AddressTypeProperty, value); }
        }
        

        /// <summary>
        /// 送货司机
        /// </summary>
        [Label("送货司机")]
        public static readonly Property<String> DriverProperty = P<PortalAsnScheduleInf>.Register(e => e.Driver);
        /// <summary>
        /// Plain strings like this one carry no MaxLength attribute, unlike WhDeliveryAddress and
        /// CancelReason, so their size limit comes from the framework or column defaults rather
        /// than from this class.
        /// </summary>
        public  String Driver
        {
            get { return GetProperty(DriverProperty); }
            set { SetProperty(DriverProperty, value); }
        }
        

        /// <summary>
        /// 司机电话
        /// </summary>
        [Label("司机电话")]
        public static readonly Property<String> PhoneProperty = P<PortalAsnScheduleInf>.Register(e => e.Phone);
        public  String Phone
        {
            get { return GetProperty(PhoneProperty); }
            set { SetProperty(PhoneProperty, value); }
        }
        

        /// <summary>
        /// 车牌号
        /// </summary>
        [Label("车牌号")]
        public static readonly Property<String> CarNoProperty = P<PortalAsnScheduleInf>.Register(e => e.CarNo);
        public  String CarNo
        {
            get { return GetProperty(CarNoProperty); }
            set { SetProperty(CarNoProperty, value); }
        }
        

        /// <summary>
        /// 预约月台
        /// </summary>
        [Label("预约月台")]
        public static readonly Property<String> PlatformProperty = P<PortalAsnScheduleInf>.Register(e => e.Platform);
        public  String Platform
        {
            get { return GetProperty(PlatformProperty); }
            set { SetProperty(PlatformProperty, value); }
        }
        

        /// <summary>
        /// 预约号
        /// </summary>
        [Label("预约号")]
        public static readonly Property<String> SerialNumberProperty = P<PortalAsnScheduleInf>.Register(e => e.SerialNumber);
        /// <summary>
        /// The appointment number is kept as text, so any leading zeros or letters are stored
        /// unchanged.
        /// </summary>
        public  String SerialNumber
        {
            get { return GetProperty(SerialNumberProperty); }
            set { SetProperty(SerialNumberProperty, value); }
        }
        

        /// <summary>
        /// 收货地址
        /// </summary>
        [Label("收货地址")]
        [MaxLength(2000)]
        public static readonly Property<String> WhDeliveryAddressProperty = P<PortalAsnScheduleInf>.Register(e => e.WhDeliveryAddress);
        /// <summary>
        /// One of only two properties in this class with an explicit MaxLength of 2000.
        /// </summary>
        public  String WhDeliveryAddress
        {
            get { return GetProperty(WhDeliveryAddressProperty); }
            set { SetProperty(WhDeliveryAddressProperty, value); }
        }
        

        /// <summary>
        /// 公司名称
        /// </summary>
        [Label("公司名称")]
        public static readonly Property<String> WhCompanyProperty = P<PortalAsnScheduleInf>.Register(e => e.WhCompany);
        /// <summary>
        /// WhCompany and DeliveryCompany share the label 公司名称, and WhContact/DeliveryBy and
        /// WhContactNumber/ContactNumber also share labels. The Wh group sits with the receiving
        /// address, the other group with the delivering party, so code must tell the pairs apart by
        /// property name, since their labels match.
        /// </summary>
        public  String WhCompany
        {
            get { return GetProperty(WhCompanyProperty); }
            set { SetProperty(WhCompanyProperty, value); }
        }
        

        /// <summary>
        /// 联系人
        /// </summary>
        [Label("联系人")]
        public static readonly Property<String> WhContactProperty = P<PortalAsnScheduleInf>.Register(e => e.WhContact);
        public  String WhContact
        {
            get { return GetProperty(WhContactProperty); }
            set { SetProperty(WhContactProperty, value); }
        }
        

        /// <summary>
        /// 联系电话
        /// </summary>
        [Label("联系电话")]
        public static readonly Property<String> WhContactNumberProperty = P<PortalAsnScheduleInf>.Register(e => e.WhContactNumber);
        public  String WhContactNumber
        {
            get { return GetProperty(WhContactNumberProperty); }
            set { SetProperty(WhContactNumberProperty, value); }
        }
        

        /// <summary>
        /// 公司名称 
        /// </summary>
        [Label("公司名称 ")]
        public static readonly Property<String> DeliveryCompanyProperty = P<PortalAsnScheduleInf>.Register(e => e.DeliveryCompany);
        /// <summary>
        /// Delivering-side company; this label and WhCompany's differ only by a trailing space.
        /// </summary>
        public  String DeliveryCompany
        {
            get { return GetProperty(DeliveryCompanyProperty); }
            set { SetProperty(DeliveryCompanyProperty, value); }
        }
        

        /// <summary>
        /// 联系人
        /// </summary>
        [Label("联系人")]
        public static readonly Property<String> DeliveryByProperty = P<PortalAsnScheduleInf>.Register(e => e.DeliveryBy);
        public  String DeliveryBy
        {
            get { return GetProperty(DeliveryByProperty); }
            set { SetProperty(DeliveryByProperty, value); }
        }
        

        /// <summary>
        /// 联系电话
        /// </summary>
        [Label("联系电话")]
        public static readonly Property<String> ContactNumberProperty = P<PortalAsnScheduleInf>.Register(e => e.ContactNumber);
        public  String ContactNumber
        {
            get { return GetProperty(ContactNumberProperty); }
            set { SetProperty(ContactNumberProperty, value); }
        }
        

        /// <summary>
        /// 预约时间
        /// </summary>
        [Label("预约时间")]
        public static readonly Property<DateTime?> AppointmentDateProperty = P<PortalAsnScheduleInf>.Register(e => e.AppointmentDate);
        /// <summary>
        /// AppointmentDate, AppointDate, AppointStartDate and AppointEndDate are four separate
        /// nullable columns. Nothing in this class derives one from another, so whoever fills the
        /// row must set each one it needs.
        /// </summary>
        public  DateTime? AppointmentDate
        {
            get { return GetProperty(AppointmentDateProperty); }
            set { SetProperty(AppointmentDateProperty, value); }
        }
        

        /// <summary>
        /// 取消预约原因
        /// </summary>
        [Label("取消预约原因")]
        [MaxLength(2000)]
        public static readonly Property<String> CancelReasonProperty = P<PortalAsnScheduleInf>.Register(e => e.CancelReason);
        /// <summary>
        /// The second property with MaxLength(2000), allowing a long free-text reason.
        /// </summary>
        public  String CancelReason
        {
            get { return GetProperty(CancelReasonProperty); }
            set { SetProperty(CancelReasonProperty, value); }
        }
        

        /// <summary>
        /// 确认时间
        /// </summary>
        [Label("确认时间")]
        public static readonly Property<DateTime?> ComfirmDateProperty = P<PortalAsnScheduleInf>.Register(e => e.ComfirmDate);
        /// <summary>
        /// Confirmation data is spread over ComfirmDate and the ComfirmById/Code/Name strings;
        /// nothing here requires them to be set together.
        /// </summary>
        public  DateTime? ComfirmDate
        {
            get { return GetProperty(ComfirmDateProperty); }
            set { SetProperty(ComfirmDateProperty, value); }
        }
        

        /// <summary>
        /// 预约人Id
        /// </summary>
        [Label("预约人Id")]
        public static readonly Property<Double?> AppointmentsIdProperty = P<PortalAsnScheduleInf>.Register(e => e.AppointmentsId);
        /// <summary>
        /// AppointmentsId is Double? while ComfirmById below is String, so the two person ids need
        /// a conversion before being copied into or compared with each other.
        /// </summary>
        public  Double? AppointmentsId
        {
            get { return GetProperty(AppointmentsIdProperty); }
            set { SetProperty(AppointmentsIdProperty, value); }
        }
        

        /// <summary>
        /// 预约人编码
        /// </summary>
        [Label("预约人编码")]
        public static readonly Property<String> AppointmentsCodeProperty = P<PortalAsnScheduleInf>.Register(e => e.AppointmentsCode);
        public  String AppointmentsCode
        {
            get { return GetProperty(AppointmentsCodeProperty); }
            set { SetProperty(AppointmentsCodeProperty, value); }
        }
        

        /// <summary>
        /// 预约人名称
        /// </summary>
        [Label("预约人名称")]
        public static readonly Property<String> AppointmentsNameProperty = P<PortalAsnScheduleInf>.Register(e => e.AppointmentsName);
        public  String AppointmentsName
        {
            get { return GetProperty(AppointmentsNameProperty); }
            set { SetProperty(AppointmentsNameProperty, value); }
        }
        

        /// <summary>
        /// 确认人Id
        /// </summary>
        [Label("确认人Id")]
        public static readonly Property<String> ComfirmByIdProperty = P<PortalAsnScheduleInf>.Register(e => e.ComfirmById);
        public  String ComfirmById
        {
            get { return GetProperty(ComfirmByIdProperty); }
            set { SetProperty(ComfirmByIdProperty, value); }
        }
        

        /// <summary>
        /// 确认人编码
        /// </summary>
        [Label("确认人编码")]
        public static readonly Property<String> ComfirmByCodeProperty = P<PortalAsnScheduleInf>.Register(e => e.ComfirmByCode);
        public  String ComfirmByCode
        {
            get { return GetProperty(ComfirmByCodeProperty); }
            set { SetProperty(ComfirmByCodeProperty, value); }
        }
        

        /// <summary>
        /// 确认人名称
        /// </summary>
        [Label("确认人名称")]
        public static readonly Property<String> ComfirmByNameProperty = P<PortalAsnScheduleInf>.Register(e => e.ComfirmByName);
        public  String ComfirmByName
        {
            get { return GetProperty(ComfirmByNameProperty); }
            set { SetProperty(ComfirmByNameProperty, value); }
        }
        

        /// <summary>
        /// 预约确认结果
        /// </summary>
        [Label("预约确认结果")]
        public static readonly Property<AppointConfirmResult?> AppointConfirmResultProperty = P<PortalAsnScheduleInf>.Register(e => e.AppointConfirmResult);
        /// <summary>
        /// Nullable enum; null means no confirmation result has been recorded on this row.
        /// </summary>
        public  AppointConfirmResult? AppointConfirmResult
        {
            get { return GetProperty(AppointConfirmResultProperty); }
            set { SetProperty(AppointConfirmResultProperty, value); }
        }
        

        /// <summary>
        /// 预约地点Id
        /// </summary>
        [Label("预约地点Id")]
        public static readonly Property<Double?> YardZoneIdProperty = P<PortalAsnScheduleInf>.Register(e => e.YardZoneId);
        /// <summary>
        /// Unlike AddressTypeId, this id is registered with plain Register, not RegisterRefId, so
        /// it is only a number with no entity reference. Its code and name are stored alongside it
        /// as text and are not looked up from it.
        /// </summary>
        public  Double? YardZoneId
        {
            get { return GetProperty(YardZoneIdProperty); }
            set { SetProperty(YardZoneIdProperty, value); }
        }
        

        /// <summary>
        /// 预约地点编码
        /// </summary>
        [Label("预约地点编码")]
        public static readonly Property<String> YardZoneCodeProperty = P<PortalAsnScheduleInf>.Register(e => e.YardZoneCode);
        public  String YardZoneCode
        {
            get { return GetProperty(YardZoneCodeProperty); }
            set { SetProperty(YardZoneCodeProperty, value); }
        }
        

        /// <summary>
        /// 预约地点名称
        /// </summary>
        [Label("预约地点名称")]
        public static readonly Property<String> YardZoneNameProperty = P<PortalAsnScheduleInf>.Register(e => e.YardZoneName);
        public  String YardZoneName
        {
            get { return GetProperty(YardZoneNameProperty); }
            set { SetProperty(YardZoneNameProperty, value); }
        }
        

        /// <summary>
        /// 身份证号
        /// </summary>
        [Label("身份证号")]
        public static readonly Property<String> IDNumberProperty = P<PortalAsnScheduleInf>.Register(e => e.IDNumber);
        /// <summary>
        /// Kept as a string, so no numeric conversion can alter or trim the value.
        /// </summary>
        public  String IDNumber
        {
            get { return GetProperty(IDNumberProperty); }
            set { SetProperty(IDNumberProperty, value); }
        }
        

        /// <summary>
        /// 预约日期
        /// </summary>
        [Label("预约日期")]
        public static readonly Property<DateTime?> AppointDateProperty = P<PortalAsnScheduleInf>.Register(e => e.AppointDate);
        public  DateTime? AppointDate
        {
            get { return GetProperty(AppointDateProperty); }
            set { SetProperty(AppointDateProperty, value); }
        }
        

        /// <summary>
        /// 预计占用(H)
        /// </summary>
        [Label("预计占用(H)")]
        public static readonly Property<Double?> UseHoursProperty = P<PortalAsnScheduleInf>.Register(e => e.UseHours);
        /// <summary>
        /// Hours as Double?, so fractional values are representable, for example 1.5 for ninety
        /// minutes. Nothing here checks the value against AppointStartDate and AppointEndDate.
        /// </summary>
        public  Double? UseHours
        {
            get { return GetProperty(UseHoursProperty); }
            set { SetProperty(UseHoursProperty, value); }
        }
        

        /// <summary>
        /// 预约时段
        /// </summary>
        [Label("预约时段")]
        public static readonly Property<String> AppointDockProperty = P<PortalAsnScheduleInf>.Register(e => e.AppointDock);
        /// <summary>
        /// The time slot is stored as text, not as a pair of DateTime values; AppointStartDate and
        /// AppointEndDate hold those separately.
        /// </summary>
        public  String AppointDock
        {
            get { return GetProperty(AppointDockProperty); }
            set { SetProperty(AppointDockProperty, value); }
        }

        /// <summary>
        /// 预约开始时间
        /// </summary>
        [Label("预约开始时间")]
        public static readonly Property<DateTime?> AppointStartDateProperty = P<PortalAsnScheduleInf>.Register(e => e.AppointStartDate);
        public DateTime? AppointStartDate
        {
            get { return GetProperty(AppointStartDateProperty); }
            set { SetProperty(AppointStartDateProperty, value); }
        }

        /// <summary>
        /// 预约结束时间
        /// </summary>
        [Label("预约结束时间")]
        public static readonly Property<DateTime?> AppointEndDateProperty = P<PortalAsnScheduleInf>.Register(e => e.AppointEndDate);
        public DateTime? AppointEndDate
        {
            get { return GetProperty(AppointEndDateProperty); }
            set { SetProperty(AppointEndDateProperty, value); }
        }
    }



    /// <summary>
    /// PortalAsnScheduleInf配置
    /// </summary>
    internal class PortalAsnScheduleInfConfig : EntityConfig<PortalAsnScheduleInf>
    {
        /// <summary>
        /// The config class is internal, so code outside this assembly cannot reference it
        /// directly; the mapping is set up through this ConfigMeta override.
        /// </summary>
        protected override void ConfigMeta()
        {
            // Binds the entity to table PORTAL_INF_ASN_SCHEDULE. MapAllProperties is called
            // instead of listing columns, so the properties registered above are not named again
            // here.
            Meta.MapTable("PORTAL_INF_ASN_SCHEDULE").MapAllProperties();
            // EnablePhantoms is called on the same Meta after the table mapping; the effect of
            // this option is defined by the framework's Meta API.
            Meta.EnablePhantoms();
        }
    }
}
