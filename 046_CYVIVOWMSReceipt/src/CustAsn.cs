/*
 * Defines the customer-supplied receipt root entity. It is a BaseAsn subtype that is queried
 * through CustAsnCriteria and displayed by its No. It registers four child entity lists as static
 * list properties and exposes each through an accessor. It also exposes two boolean flags that are
 * read and written through the managed property API.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 客供入库
    /// </summary>
    [RootEntity]
    [ConditionQueryType(typeof(CustAsnCriteria))]
    [Serializable]
    [DisplayMember(nameof(No))]
    [Label("客供入库")]
    public partial class CustAsn : BaseAsn
    {
        #region 属性声明
        /// <summary>
        /// Each list is registered once per type, and the lambda only names the accessor. The
        /// accessors have no backing field: GetLazyList reads the list by this static key, so each
        /// property and its accessor must stay paired.
        /// </summary>
        [Label("收货明细")]
        public static readonly ListProperty<EntityList<CustAsnDetail>> AsnDetailListProperty = P<CustAsn>.RegisterList(e => e.AsnDetailList);
        [Label("码盘明细")]
        public static readonly ListProperty<EntityList<CustAsnDisk>> AsnDiskListProperty = P<CustAsn>.RegisterList(e => e.AsnDiskList);
        public static readonly ListProperty<EntityList<CustAsnSchedule>> AsnScheduleListProperty = P<CustAsn>.RegisterList(e => e.AsnScheduleList);

        public static readonly ListProperty<EntityList<CustAsnDeliveryDetail>> AsnDeliveryDetailListProperty = P<CustAsn>.RegisterList(e => e.AsnDeliveryDetailList);
        #endregion
        #region 属性

        /// <summary>
        /// Gets the AsnDiskList of the CustAsn.
        /// </summary>
        public EntityList<CustAsnDisk> AsnDiskList => GetLazyList<EntityList<CustAsnDisk>>(AsnDiskListProperty);

        /// <summary>
        /// Gets the AsnScheduleList of the CustAsn.
        /// </summary>
        public EntityList<CustAsnSchedule> AsnScheduleList => GetLazyList<EntityList<CustAsnSchedule>>(AsnScheduleListProperty);

        /// <summary>
        /// Gets the AsnDeliveryDetailList of the CustAsn.
        /// </summary>
        public EntityList<CustAsnDeliveryDetail> AsnDeliveryDetailList => GetLazyList<EntityList<CustAsnDeliveryDetail>>(AsnDeliveryDetailListProperty);
        /// <summary>
        /// 是否有ASN明细
        /// </summary>
        public bool HasDetail
        {
            // This flag, like HasDelivery, keeps no field of its own. Reads and writes go through
            // GetProperty and SetProperty, keyed by the flag's static property, so the value lives
            // in the entity's property store.
            get { return GetProperty(HasDetailProperty); }
            set { SetProperty(HasDetailProperty, value); }
        }
        /// <summary>
        /// 是否有送货单明细
        /// </summary>
        public bool HasDelivery
        {
            get { return GetProperty(HasDeliveryProperty); }
            set { SetProperty(HasDeliveryProperty, value); }
        }
        #endregion
    }
}
