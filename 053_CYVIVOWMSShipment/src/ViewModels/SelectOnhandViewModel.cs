/*
 * Extends the base on-hand selection view model with fields describing where selected stock goes
 * and which need it serves. These are a target storage location and LPN, a work order requirement,
 * a reservation number and line, and an issued quantity. ConditionQueryType points it at
 * SelectOnhandCritreia, the same criteria type that VirtualWhOutSoDetailSelectViewModel uses.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Warehouses;
using CYVIVO.Inventory.Onhands;
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Shipment.ViewModels
{
	/// <summary>
	/// 选择库存添加
	/// </summary>
    [Serializable]
    [Label("选择库存添加")]
    [ConditionQueryType(typeof(CYVIVO.Inventory.Onhands.SelectOnhandCritreia))]
    [RootEntity]
    public class SelectOnhandViewModel : BaseSelectViewModel
	{
		public SelectOnhandViewModel() : base()
		{
		}

        /// <summary>
        ///目标库位
        /// </summary>
        [Label("目标库位")]
        public static readonly IRefIdProperty ToStorageLocationIdProperty = P<SelectOnhandViewModel>.RegisterRefId(e => e.ToStorageLocationId, ReferenceType.Strong);
        /// <summary>
        /// This is the only nullable reference id in these view models. It is Double? and goes
        /// through GetRefNullableId and SetRefNullableId, so a row can hold no target location even
        /// though the link is registered as ReferenceType.Strong.
        /// </summary>
        public Double? ToStorageLocationId
		{
			get{ return (Double?)GetRefNullableId(ToStorageLocationIdProperty);}
			set{ SetRefNullableId(ToStorageLocationIdProperty,value);}
		}
		
		/// <summary>
		/// Registered with ToStorageLocationIdProperty as its id property, which pairs this entity
		/// with the nullable id above.
		/// </summary>
		public static readonly RefEntityProperty<StorageLocation> ToStorageLocationProperty = P<SelectOnhandViewModel>.RegisterRef(e=>e.ToStorageLocation, ToStorageLocationIdProperty);
        public StorageLocation ToStorageLocation
		{
			get { return GetRefEntity(ToStorageLocationProperty); }
			set { SetRefEntity(ToStorageLocationProperty, value); }
		}
		
		
        /// <summary>
        ///目标LPN
        /// </summary>
        [Label("目标LPN")]
        public static readonly Property<string> ToLpnProperty = P<SelectOnhandViewModel>.Register(e=>e.ToLpn);
        /// <summary>
        /// The target LPN is a plain string with no entity link, unlike the target location.
        /// </summary>
        public string ToLpn
		{
			get { return GetProperty(ToLpnProperty); }
			set { SetProperty(ToLpnProperty, value); }
		}

        [Label("工单需求数")]
        public static readonly Property<decimal?> WoBomQtyProperty = P<SelectOnhandViewModel>.Register(e => e.WoBomQty);
        /// <summary>
        /// Declared as a nullable decimal, so a missing work order requirement can be told apart
        /// from a requirement of 0; IssuedQty below follows the same rule.
        /// </summary>
        public decimal? WoBomQty
        {
            get { return GetProperty(WoBomQtyProperty); }
            set { SetProperty(WoBomQtyProperty, value); }
        }

        [Label("预留单号")]
        public static readonly Property<string> ReservationNoProperty = P<SelectOnhandViewModel>.Register(e => e.ReservationNo);
        public string ReservationNo
        {
            get { return GetProperty(ReservationNoProperty); }
            set { SetProperty(ReservationNoProperty, value); }
        }

        [Label("预留行号")]
        public static readonly Property<string> ReservationLineNoProperty = P<SelectOnhandViewModel>.Register(e => e.ReservationLineNo);
        public string ReservationLineNo
        {
            get { return GetProperty(ReservationLineNoProperty); }
            set { SetProperty(ReservationLineNoProperty, value); }
        }

        [Label("已发数量")]
        public static readonly Property<decimal?> IssuedQtyProperty = P<SelectOnhandViewModel>.Register(e => e.IssuedQty);
        public decimal? IssuedQty
        {
            get { return GetProperty(IssuedQtyProperty); }
            set { SetProperty(IssuedQtyProperty, value); }
        }
	}
}
