/*
 * Defines the finished-goods ASN root entity. It owns four child lists: receiving details, pallet
 * records, appointment records and delivery details, each read through GetLazyList. Searches go
 * through FinAsnCriteria, as named in the ConditionQueryType attribute. HasDetail and HasDelivery
 * are plain settable flags that FinAsnConfig keeps out of the table mapping, so they exist only on
 * the loaded entity.
 */
using System;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Services;
using CYVIVO.WMS.Common;
using CYVIVO.Packages;
using CYVIVO.LES;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 入库通知单
    /// </summary>
    [Serializable, RootEntity, DisplayMember("No"), ConditionQueryType(typeof(FinAsnCriteria)), Label("成品入库")]
    public class FinAsn : BaseAsn
    {
        /// <summary>
        /// 收货明细
        /// </summary>
        [Label("收货明细")]
        public static readonly ListProperty<EntityList<FinAsnDetail>> AsnDetailListProperty = P<FinAsn>.RegisterList<EntityList<FinAsnDetail>>(e => e.AsnDetailList);
        public EntityList<FinAsnDetail> AsnDetailList
        {
            get { return GetLazyList(AsnDetailListProperty); }
        }
        /// <summary>
        /// 码盘明细
        /// </summary>
        [Label("码盘明细")]
        public static readonly ListProperty<EntityList<FinAsnDisk>> AsnDiskListProperty = P<FinAsn>.RegisterList<EntityList<FinAsnDisk>>(e => e.AsnDiskList);
        public EntityList<FinAsnDisk> AsnDiskList
        {
            get { return GetLazyList(AsnDiskListProperty); }
        }

        /// <summary>
        /// 备货单明细
        /// </summary>
        public static readonly ListProperty<EntityList<FinAsnSchedule>> AsnScheduleListProperty =
            P<FinAsn>.RegisterList<EntityList<FinAsnSchedule>>(e => e.AsnScheduleList);
        /// <summary>
        /// Holds FinAsnSchedule records, whose AsnId is registered as a Master reference back to
        /// this ASN.
        /// </summary>
        public EntityList<FinAsnSchedule> AsnScheduleList
        {
            get { return GetLazyList(AsnScheduleListProperty); }
        }

        /// <summary>
        /// 送货明细
        /// </summary>
        public static readonly ListProperty<EntityList<FinAsnDeliveryDetail>> AsnDeliveryDetailListProperty = P<FinAsn>.RegisterList<EntityList<FinAsnDeliveryDetail>>(e => e.AsnDeliveryDetailList);
        public EntityList<FinAsnDeliveryDetail> AsnDeliveryDetailList
        {
            get { return GetLazyList(AsnDeliveryDetailListProperty); }
        }

        /// <summary>
        /// 是否有收货明细lp
        /// </summary>
        public static readonly Property<bool> HasDetailProperty = P<FinAsn>.Register(e => e.HasDetail);
        /// <summary>
        /// Has no column, so its value is set in memory by other code and is not written to the Asn
        /// table on save; HasDelivery below is handled the same way.
        /// </summary>
        public bool HasDetail
        {
            get { return GetProperty(HasDetailProperty); }
            set { SetProperty(HasDetailProperty, value); }
        }
        /// <summary>
        /// 是否有送货明细lp
        /// </summary>
        public static readonly Property<bool> HasDeliveryProperty = P<FinAsn>.Register(e => e.HasDelivery);
        public bool HasDelivery
        {
            get { return GetProperty(HasDeliveryProperty); }
            set { SetProperty(HasDeliveryProperty, value); }
        }
    }
}
