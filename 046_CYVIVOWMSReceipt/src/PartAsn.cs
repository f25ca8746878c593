/*
 * Defines the root entity for a semi-finished goods receipt, searchable through PartAsnCriteria.
 * It owns four child lists, fetched through GetLazyList: receipt details, pallets, appointments
 * and delivery details. It also carries two bool flags, HasDetail and HasDelivery, which
 * PartAsnConfig excludes from columns.
 */
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using System;
using CYVIVO.ObjectModel;
using CYVIVO.Services;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 半成品入库
    /// </summary>
    [ConditionQueryType(typeof(PartAsnCriteria)), RootEntity,Serializable]
    [ObjectModel.LabelAttribute("半成品入库"), DisplayMember("No")]	
    public class PartAsn : BaseAsn
	{	
		#region 构造方法
		/// <summary>
		/// 构造方法
		/// </summary>
		public PartAsn()
		{
		}
		#endregion		

		#region 收货明细
		/// <summary> 
		/// 收货明细 
		/// </summary>
		[ObjectModel.LabelAttribute("收货明细")]
        public static readonly ListProperty<EntityList<PartAsnDetail>> AsnDetailListProperty = P<PartAsn>.RegisterList<EntityList<PartAsnDetail>>(e => e.AsnDetailList);
        /// <summary>
        /// 收货明细 
        /// </summary>
        public EntityList<PartAsnDetail> AsnDetailList
		{
            // Fetched through GetLazyList on AsnDetailListProperty.
            get { return GetLazyList<EntityList<PartAsnDetail>>(AsnDetailListProperty); }
		}

		#endregion

		#region 码盘明细
		/// <summary> 
		/// 码盘明细 
		/// </summary>
		[ObjectModel.LabelAttribute("码盘明细")]
        public static readonly ListProperty<EntityList<PartAsnDisk>> AsnDiskListProperty = P<PartAsn>.RegisterList<EntityList<PartAsnDisk>>(e => e.AsnDiskList);
        /// <summary>
        /// 码盘明细 
        /// </summary>
        public EntityList<PartAsnDisk> AsnDiskList
		{
            // Pallet rows come through GetLazyList in the same way.
            get { return GetLazyList<EntityList<PartAsnDisk>>(AsnDiskListProperty); }
		}
        #endregion


        #region ASN预约
        /// <summary> 
        /// ASN预约 
        /// </summary>
        public static readonly ListProperty<EntityList<PartAsnSchedule>> AsnScheduleListProperty = P<PartAsn>.RegisterList<EntityList<PartAsnSchedule>>(e => e.AsnScheduleList);
        /// <summary>
        /// ASN预约 
        /// </summary>
        public EntityList<PartAsnSchedule> AsnScheduleList
        {
            // Appointment rows come through GetLazyList in the same way.
            get { return GetLazyList<EntityList<PartAsnSchedule>>(AsnScheduleListProperty); }
        }

        #endregion

        #region ASN送货明细
        /// <summary> 
        /// ASN送货明细 
        /// </summary>
        public static readonly ListProperty<EntityList<PartAsnDeliveryDetail>> AsnDeliveryDetailListProperty = P<PartAsn>.RegisterList<EntityList<PartAsnDeliveryDetail>>(e => e.AsnDeliveryDetailList);
        /// <summary>
        /// ASN送货明细 
        /// </summary>
        public EntityList<PartAsnDeliveryDetail> AsnDeliveryDetailList
        {
            // Delivery-detail rows come through GetLazyList in the same way.
            get { return GetLazyList<EntityList<PartAsnDeliveryDetail>>(AsnDeliveryDetailListProperty); }
        }

        #endregion

        #region 收货明细
        /// <summary>
        /// 收货明细OuterAsnPda界面使用,现场实收,UserView.
        /// </summary>
        public static readonly Property<bool> HasDetailProperty = P<PartAsn>.Register(e => e.HasDetail);

        /// <summary>
        /// 收货明细OuterAsnPda界面使用,现场实收,UserView.
        /// </summary>
        public bool HasDetail
        {
            // A plain registered value with no backing column.
            get { return GetProperty(HasDetailProperty); }
            // Set by code that fills the receipt view. It is not persisted.
            set { SetProperty(HasDetailProperty, value); }
        }
        #endregion

        #region 收货明细
        /// <summary>
        /// 收货明细OuterAsnPda界面使用,现场实收送货单,UserView.
        /// </summary>
        public static readonly Property<bool> HasDeliveryProperty = P<PartAsn>.Register(e => e.HasDelivery);

        /// <summary>
        /// 收货明细OuterAsnPda界面使用,现场实收送货单,UserView.
        /// </summary>
        public bool HasDelivery
        {
            // A plain registered value. PartAsnConfig gives it no column.
            get { return GetProperty(HasDeliveryProperty); }
            // Like HasDetail, it holds only in memory for the entity.
            set { SetProperty(HasDeliveryProperty, value); }
        }
        #endregion
    }
}
