/*
 * Root entity for a sales-return ASN (销售退货), queried through SaleRetAsnCriteria and displayed by
 * its No. It owns four child lists: receipt details, pallet records, appointments and delivery
 * details, each read through GetLazyList. It also adds two boolean flags, HasDetail and
 * HasDelivery, which SaleRetAsnConfig keeps off the table columns.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 销售退货
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(SaleRetAsnCriteria))]
    [Label("销售退货")]
    [DisplayMember("No")]
    public class SaleRetAsn : BaseAsn
    {


        /// <summary>
        /// 收货明细
        /// </summary>
        [Label("收货明细")]
        public static readonly ListProperty<EntityList<SaleRetAsnDetail>> AsnDetailListProperty = P<SaleRetAsn>.RegisterList(e => e.AsnDetailList);

        /// <summary>
        /// 码盘明细
        /// </summary>
        [Label("码盘明细")]
        public static readonly ListProperty<EntityList<SaleRetAsnDisk>> AsnDiskListProperty = P<SaleRetAsn>.RegisterList(e => e.AsnDiskList);


        /// <summary>
        /// ASN预约信息
        /// </summary>
        public static readonly ListProperty<EntityList<SaleRetAsnSchedule>> AsnScheduleListProperty = P<SaleRetAsn>.RegisterList(e => e.AsnScheduleList);

        /// <summary>
        /// 配送信息
        /// </summary>
        public static readonly ListProperty<EntityList<SaleRetAsnDeliveryDetail>> AsnDeliveryDetailListProperty = P<SaleRetAsn>.RegisterList(e => e.AsnDeliveryDetailList);


        /// <summary>
        /// 收货明细
        /// </summary>
        public EntityList<SaleRetAsnDetail> AsnDetailList
        {
            get
            {
                // Read through GetLazyList from AsnDetailListProperty; the same pattern serves the
                // other three lists.
                return this.GetLazyList(AsnDetailListProperty);
            }
        }

        /// <summary>
        /// 码盘明细
        /// </summary>
        public EntityList<SaleRetAsnDisk> AsnDiskList
        {
            get
            {
                return this.GetLazyList(AsnDiskListProperty);
            }
        }

        /// <summary>
        /// ASN预约信息
        /// </summary>
        public EntityList<SaleRetAsnSchedule> AsnScheduleList
        {
            get
            {
                return this.GetLazyList(AsnScheduleListProperty);
            }
        }

        /// <summary>
        /// 配送信息
        /// </summary>
        public EntityList<SaleRetAsnDeliveryDetail> AsnDeliveryDetailList
        {
            get
            {
                return this.GetLazyList(AsnDeliveryDetailListProperty);
            }
        }

        /// <summary>
        /// Plain flag backed by HasDetailProperty; because the config excludes it from the column
        /// mapping, its value is not stored with the ASN row.
        /// </summary>
        public bool HasDetail
        {
            get
            {
                return this.GetProperty(HasDetailProperty);
            }
            set
            {
                this.SetProperty(HasDetailProperty, value);
            }
        }

        /// <summary>
        /// Like HasDetail, this flag is held on the entity only and has no column in the Asn table.
        /// </summary>
        public bool HasDelivery
        {
            get
            {
                return this.GetProperty(HasDeliveryProperty);
            }
            set
            {
                this.SetProperty(HasDeliveryProperty, value);
            }
        }

        /// <summary>
        /// Declared after the accessors that use it; as a static readonly field it is initialized
        /// before any instance can read it.
        /// </summary>
        public static readonly Property<bool> HasDetailProperty = P<SaleRetAsn>.Register(e => e.HasDetail);

        public static readonly Property<bool> HasDeliveryProperty = P<SaleRetAsn>.Register(e => e.HasDelivery);
    }

}
