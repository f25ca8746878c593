/*
 * Root entity for a purchase receipt ASN, queried through PurAsnCriteria and displayed by its No.
 * It owns four child lists, read through GetLazyList: receipt details, disk records, schedules and
 * delivery details. It also carries two unmapped flags and the purchase order number.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 采购入库
    /// </summary>
    [RootEntity]
    [ConditionQueryType(typeof(PurAsnCriteria))]
    [DisplayMember(nameof(BaseAsn.No))]
    [Label("采购入库")]
	[Serializable]
    public class PurAsn : BaseAsn
	{
        /// <summary>
        /// 收货明细
        /// </summary>
        [Label("收货明细")]
        public static readonly ListProperty<EntityList<PurAsnDetail>> AsnDetailListProperty = P<PurAsn>.RegisterList(e => e.AsnDetailList);

        /// <summary>
        /// 收货明细
        /// </summary>
        public EntityList<PurAsnDetail> AsnDetailList
        {
            // Has no setter, so the list instance is obtained only through GetLazyList.
            get { return GetLazyList(AsnDetailListProperty); }
        }

        /// <summary>
        /// 码盘明细
        /// </summary>
        [Label("码盘明细")]
        public static readonly ListProperty<EntityList<PurAsnDisk>> AsnDiskListProperty = P<PurAsn>.RegisterList(e => e.AsnDiskList);

        /// <summary>
        /// 码盘明细
        /// </summary>
        public EntityList<PurAsnDisk> AsnDiskList
        {
            get { return GetLazyList(AsnDiskListProperty); }
        }

        #region 预约及物流

        /// <summary>
        /// ASN预约信息
        /// </summary>
        public static readonly ListProperty<EntityList<PurAsnSchedule>> AsnScheduleListProperty = P<PurAsn>.RegisterList(e => e.AsnScheduleList);

		/// <summary>
		/// ASN预约信息
		/// </summary>
		public EntityList<PurAsnSchedule> AsnScheduleList
		{
			// The schedule and delivery lists follow the same getter-only pattern as the detail
			// list.
			get { return GetLazyList(AsnScheduleListProperty); }
		}

        /// <summary>
        /// ASN物流明细
        /// </summary>
        public static readonly ListProperty<EntityList<PurAsnDeliveryDetail>> AsnDeliveryDetailListProperty = P<PurAsn>.RegisterList(e => e.AsnDeliveryDetailList);

        /// <summary>
        /// ASN物流明细
        /// </summary>
        public EntityList<PurAsnDeliveryDetail> AsnDeliveryDetailList
        {
            get { return GetLazyList(AsnDeliveryDetailListProperty); }
        }
        #endregion
        /// <summary>
        /// 是否有收货明细
        /// 用于在引用唯一码时判断是否已经引用，不然可能会引用两次
        /// </summary>
        public static readonly Property<bool> HasDetailProperty = P<PurAsn>.Register(e => e.HasDetail);

        /// <summary>
        /// PurAsnConfig gives this flag no column, so its value lives only on this object and is
        /// not saved.
        /// </summary>
        public bool HasDetail
        {
            get { return GetProperty(HasDetailProperty); }
            set { SetProperty(HasDetailProperty, value); }
        }

        /// <summary>
		/// 是否有物流明细
		/// 用于在维护物流明细时判断是否已经维护，不然可能会维护两次
		/// </summary>
		public static readonly Property<bool> HasDeliveryProperty = P<PurAsn>.Register(e => e.HasDelivery);

		/// <summary>
		/// Like HasDetail, PurAsnConfig excludes it from the table, so it is a marker on this
		/// object only.
		/// </summary>
		public bool HasDelivery
		{
			get { return GetProperty(HasDeliveryProperty); }
			set { SetProperty(HasDeliveryProperty, value); }
		}

		/// <summary>
		/// 采购订单号
		/// </summary>
		[Label("采购订单号")]
		public static readonly Property<string> PoNoProperty = P<PurAsn>.Register(e => e.PoNo);
		/// <summary>
		/// Purchase order number of the receipt, mapped to the Asn table like the other properties.
		/// </summary>
		public string PoNo
		{
			get { return GetProperty(PoNoProperty); }
			set { SetProperty(PoNoProperty, value); }
		}

	}
}
