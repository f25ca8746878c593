using System;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.ProjectSite;
using CYVIVO.Services;
using CYVIVO.Web.Aide;
using CYVIVO.Packages;
using CYVIVO.Web.Aide.Packages;
using CYVIVO.WMS.Common;
using CYVIVO.Inventory;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 客供入库
    /// </summary>
    [Serializable, RootEntity, DisplayMember("No"), Label("客供入库")]
    public class CustAsn : BaseAsn
    {
        /// <summary>
        /// 收货明细
        /// </summary>
        [Reading(ReadingCategory.AbleUpdate)]
        public static readonly ListProperty<EntityList<CustAsnDetail>> AsnDetailListProperty = P<CustAsn>.RegisterList<EntityList<CustAsnDetail>>(e => e.AsnDetailList);
        /// <summary>
        /// Receipt lines, loaded lazily; updatable when read.
        /// </summary>
        public EntityList<CustAsnDetail> AsnDetailList
        {
            get { return GetLazyList(AsnDetailListProperty); }
        }
        /// <summary>
        /// 码盘明细
        /// </summary>
        [Reading(ReadingCategory.AbleUpdate)]
        public static readonly ListProperty<EntityList<CustAsnDisk>> AsnDiskListProperty = P<CustAsn>.RegisterList<EntityList<CustAsnDisk>>(e => e.AsnDiskList);
        /// <summary>
        /// Pallet records, loaded lazily.
        /// </summary>
        public EntityList<CustAsnDisk> AsnDiskList
        {
            get { return GetLazyList(AsnDiskListProperty); }
        }

        /// <summary>
        /// 备货单明细
        /// </summary>
        [Reading(ReadingCategory.AbleUpdate)]
        public static readonly ListProperty<EntityList<CustAsnSchedule>> AsnScheduleListProperty =
            P<CustAsn>.RegisterList<EntityList<CustAsnSchedule>>(e => e.AsnScheduleList);
        /// <summary>
        /// Appointment schedule rows, loaded lazily.
        /// </summary>
        public EntityList<CustAsnSchedule> AsnScheduleList
        {
            get { return GetLazyList(AsnScheduleListProperty); }
        }

        /// <summary>
        /// 送货明细
        /// </summary>
        [Reading(ReadingCategory.AbleUpdate)]
        public static readonly ListProperty<EntityList<CustAsnDeliveryDetail>> AsnDeliveryDetailListProperty = P<CustAsn>.RegisterList<EntityList<CustAsnDeliveryDetail>>(e => e.AsnDeliveryDetailList);
        /// <summary>
        /// Delivery lines, loaded lazily.
        /// </summary>
        public EntityList<CustAsnDeliveryDetail> AsnDeliveryDetailList
        {
            get { return GetLazyList(AsnDeliveryDetailListProperty); }
        }

        /// <summary>
        /// 是否有收货明细lp
        /// </summary>
        public static readonly Property<bool> HasDetailProperty = P<CustAsn>.Register(e => e.HasDetail);
        /// <summary>
        /// Has-lines flag; CustAsnConfig leaves it unmapped, so it is held only in memory.
        /// </summary>
        public bool HasDetail
        {
            get { return GetProperty(HasDetailProperty); }
            set { SetProperty(HasDetailProperty, value); }
        }
        /// <summary>
        /// 是否有送货明细lp
        /// </summary>
        public static readonly Property<bool> HasDeliveryProperty = P<CustAsn>.Register(e => e.HasDelivery);
        /// <summary>
        /// Has-delivery flag; also unmapped, so it is never saved.
        /// </summary>
        public bool HasDelivery
        {
            get { return GetProperty(HasDeliveryProperty); }
            set { SetProperty(HasDeliveryProperty, value); }
        }
    }
}
