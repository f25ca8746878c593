/*
 * Defines the dock appointment root entity and its table mapping. An appointment records when (a
 * date plus start and end times) and where (a yard zone referenced by id). It also records who
 * comes (vehicle, ID number, contact details, company) and for which source document, along with a
 * cancellation flag and reason. DockAppointService generates numbers from a number rule, saves
 * appointments and cancels them by number, setting IsCancel and CancelReason together.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Dock.YardZones;

namespace CYVIVO.Dock.DockAppoints
{
    /// <summary>
    /// 月台预约单
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("月台预约")]
    [DisplayMember(nameof(No))]
    public class DockAppoint : DataEntity
    {
        /// <summary>预约单号</summary>
        [Label("预约单号")]
        public static readonly Property<string> NoProperty = P<DockAppoint>.Register(e => e.No);
        /// <summary>
        /// CancelDockAppointByAsn finds the appointment by matching this value exactly, and with
        /// duplicates only the first match is cancelled. GetDockAppointNo produces such numbers
        /// from the configured number rule.
        /// </summary>
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        /// <summary>预约日期</summary>
        [Label("预约日期")]
        public static readonly Property<DateTime> AppointDateProperty = P<DockAppoint>.Register(e => e.AppointDate);
        /// <summary>
        /// Kept separate from the start and end times below; all three are non-nullable DateTime
        /// values.
        /// </summary>
        public DateTime AppointDate
        {
            get { return GetProperty(AppointDateProperty); }
            set { SetProperty(AppointDateProperty, value); }
        }

        /// <summary>预约开始时间</summary>
        [Label("预约开始时间")]
        public static readonly Property<DateTime> AppointStartDateProperty = P<DockAppoint>.Register(e => e.AppointStartDate);
        public DateTime AppointStartDate
        {
            get { return GetProperty(AppointStartDateProperty); }
            set { SetProperty(AppointStartDateProperty, value); }
        }

        /// <summary>预约结束时间</summary>
        [Label("预约结束时间")]
        public static readonly Property<DateTime> AppointEndDateProperty = P<DockAppoint>.Register(e => e.AppointEndDate);
        public DateTime AppointEndDate
        {
            get { return GetProperty(AppointEndDateProperty); }
            set { SetProperty(AppointEndDateProperty, value); }
        }

        /// <summary>预约类型</summary>
        [Label("预约类型")]
        public static readonly Property<AppointType> AppointTypeProperty = P<DockAppoint>.Register(e => e.AppointType);
        /// <summary>
        /// The AppointType enum defines only DELIVERY (0), so that is the only named value this can
        /// hold.
        /// </summary>
        public AppointType AppointType
        {
            get { return GetProperty(AppointTypeProperty); }
            set { SetProperty(AppointTypeProperty, value); }
        }

        /// <summary>预约地点</summary>
        [Label("预约地点")]
        public static readonly IRefIdProperty YardZoneIdProperty = P<DockAppoint>.RegisterRefId<double>(e => e.YardZoneId);
        /// <summary>
        /// Stores the yard-zone key as a double. The getter unboxes the framework's stored id to
        /// double, and the setter changes the reference through the id.
        /// </summary>
        public double YardZoneId
        {
            get { return (double)GetRefId(YardZoneIdProperty); }
            set { SetRefId(YardZoneIdProperty, value); }
        }
        /// <summary>
        /// Registered against YardZoneIdProperty, so the referenced YardZone is the one identified
        /// by YardZoneId.
        /// </summary>
        public static readonly RefEntityProperty<YardZone> YardZoneProperty = P<DockAppoint>.RegisterRef(e => e.YardZone, YardZoneIdProperty);
        public YardZone YardZone
        {
            get { return GetRefEntity(YardZoneProperty); }
            set { SetRefEntity(YardZoneProperty, value); }
        }

        /// <summary>身份证号</summary>
        [Label("身份证号")]
        public static readonly Property<string> IDNumberProperty = P<DockAppoint>.Register(e => e.IDNumber);
        /// <summary>
        /// Holds an identity-card number as a plain string property, mapped to a column like the
        /// other fields.
        /// </summary>
        public string IDNumber
        {
            get { return GetProperty(IDNumberProperty); }
            set { SetProperty(IDNumberProperty, value); }
        }

        /// <summary>车牌号</summary>
        [Label("车牌号")]
        public static readonly Property<string> CarNumProperty = P<DockAppoint>.Register(e => e.CarNum);
        public string CarNum
        {
            get { return GetProperty(CarNumProperty); }
            set { SetProperty(CarNumProperty, value); }
        }

        /// <summary>联系电话</summary>
        [Label("联系电话")]
        public static readonly Property<string> ContactNumProperty = P<DockAppoint>.Register(e => e.ContactNum);
        public string ContactNum
        {
            get { return GetProperty(ContactNumProperty); }
            set { SetProperty(ContactNumProperty, value); }
        }

        /// <summary>公司名称</summary>
        [Label("公司名称")]
        public static readonly Property<string> CompanyNameProperty = P<DockAppoint>.Register(e => e.CompanyName);
        public string CompanyName
        {
            get { return GetProperty(CompanyNameProperty); }
            set { SetProperty(CompanyNameProperty, value); }
        }

        /// <summary>联系人</summary>
        [Label("联系人")]
        public static readonly Property<string> ContactsProperty = P<DockAppoint>.Register(e => e.Contacts);
        public string Contacts
        {
            get { return GetProperty(ContactsProperty); }
            set { SetProperty(ContactsProperty, value); }
        }

        /// <summary>来源单号</summary>
        [Label("来源单号")]
        public static readonly Property<string> BillNoProperty = P<DockAppoint>.Register(e => e.BillNo);
        /// <summary>
        /// Number of the source document; together with DockSourceType it identifies what the
        /// appointment is for.
        /// </summary>
        public string BillNo
        {
            get { return GetProperty(BillNoProperty); }
            set { SetProperty(BillNoProperty, value); }
        }

        /// <summary>占用时长(小时)</summary>
        [Label("占用时长")]
        public static readonly Property<double> UseHoursProperty = P<DockAppoint>.Register(e => e.UseHours);
        /// <summary>
        /// Occupied duration in hours as a double, so fractions are allowed, such as 1.5 for ninety
        /// minutes. It is stored on its own and is not derived from the start and end times here.
        /// </summary>
        public double UseHours
        {
            get { return GetProperty(UseHoursProperty); }
            set { SetProperty(UseHoursProperty, value); }
        }

        /// <summary>来源类型</summary>
        [Label("来源类型")]
        public static readonly Property<DockSourceType> DockSourceTypeProperty = P<DockAppoint>.Register(e => e.DockSourceType);
        /// <summary>
        /// DockSourceType defines only ASN (0), so for that value BillNo refers to a delivery
        /// document number.
        /// </summary>
        public DockSourceType DockSourceType
        {
            get { return GetProperty(DockSourceTypeProperty); }
            set { SetProperty(DockSourceTypeProperty, value); }
        }

        /// <summary>是否取消</summary>
        [Label("是否取消")]
        public static readonly Property<bool> IsCancelProperty = P<DockAppoint>.Register(e => e.IsCancel);
        /// <summary>
        /// Cancelling sets a flag rather than deleting, so cancelled appointments stay in the
        /// table. CancelDockAppointByAsn sets this and CancelReason together, then saves.
        /// </summary>
        public bool IsCancel
        {
            get { return GetProperty(IsCancelProperty); }
            set { SetProperty(IsCancelProperty, value); }
        }

        /// <summary>取消原因</summary>
        [Label("取消原因")]
        public static readonly Property<string> CancelReasonProperty = P<DockAppoint>.Register(e => e.CancelReason);
        public string CancelReason
        {
            get { return GetProperty(CancelReasonProperty); }
            set { SetProperty(CancelReasonProperty, value); }
        }
    }

    /// <summary>
    /// 月台预约映射到表
    /// </summary>
    internal class DockAppointConfig : EntityConfig<DockAppoint>
    {
        protected override void ConfigMeta()
        {
            // Maps every registered property to a column of the entity's default table.
            Meta.MapTable().MapAllProperties();
        }
    }
}
