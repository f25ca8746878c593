/*
 * Adds the box-level accessors and reference registrations of a packing box detail, which sits
 * under a packing requirement bill as its master, points to a requirement detail and a carton
 * specification, and owns a list of item rows.
 */
using System;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Items;
using CYVIVO.Warehouses;
using CYVIVO.Rbac;
using CYVIVO.WMS.Shipment.ShippingBoxs;

namespace CYVIVO.WMS.Shipment.PackingRequireBills
{
	/// <summary>
	/// 装箱明细表（主表）
	/// </summary>
	public partial class PackingRequireBoxDetail : DataEntity
	{
		/// <summary>
		/// Backed by IndexProperty, so BoxIndex and any code using IndexProperty read and write the
		/// same value.
		/// </summary>
		public int BoxIndex
		{
			get { return GetProperty(IndexProperty); }
			set { SetProperty(IndexProperty, value); }
		}



		/// <summary>
		/// 装箱明细表（主表） 指向 纸箱规格书（CartonPackSpecificationId => Id）
		/// </summary>
		public static readonly RefEntityProperty<CartonPackSpecification> CartonPackSpecificationProperty = P<PackingRequireBoxDetail>.RegisterRef(e => e.CartonPackSpecification, CartonPackSpecificationIdProperty);

		/// <summary>
		/// 包装规格尺寸包材配置Id（即纸箱规格书Id）
		/// </summary>
		public double? UnitWeightId
		{
			// Read-only alias that returns CartonPackSpecificationId unchanged, null included;
			// changing the carton specification id is the only way to change it.
			get { return CartonPackSpecificationId; }
		}



		public int PrintCount
		{
			get { return GetProperty(PrintCountProperty); }
			set { SetProperty(PrintCountProperty, value); }
		}

		public decimal BoxQty
		{
			get { return GetProperty(BoxQtyProperty); }
			set { SetProperty(BoxQtyProperty, value); }
		}

		/// <summary>
		/// 装箱明细表（主表） 装箱需求
		/// </summary>
		public static readonly IRefIdProperty PackingRequireBillIdProperty = P<PackingRequireBoxDetail>.RegisterRefId<double>(e => e.PackingRequireBillId, ReferenceType.Master);

		/// <summary>
		/// 装箱明细表（主表） 指向 装箱需求（PackingRequireBillId => Id）
		/// </summary>
		public static readonly RefEntityProperty<PackingRequireBill> PackingRequireBillProperty = P<PackingRequireBoxDetail>.RegisterRef(e => e.PackingRequireBill, PackingRequireBillIdProperty);


		/// <summary>
		/// 装箱明细表（主表） 指向 需求明细（PackingRequireDetailId => Id）
		/// </summary>
		public static readonly RefEntityProperty<PackingRequireDetail> PackingRequireDetailProperty = P<PackingRequireBoxDetail>.RegisterRef(e => e.PackingRequireDetail, PackingRequireDetailIdProperty);

		/// <summary>
		/// Item rows of this box come from GetLazyList on ItemDetailListProperty; with no setter,
		/// callers edit the returned list instead of replacing it.
		/// </summary>
		public EntityList<PackingRequireBoxDetailItem> ItemDetailList
		{
			get { return GetLazyList(ItemDetailListProperty); }
		}





		public decimal? BubbleWeight
		{
			get { return GetProperty(BubbleWeightProperty); }
			set { SetProperty(BubbleWeightProperty, value); }
		}

		public decimal? Volume
		{
			// Getter only: Volume cannot be assigned through this property.
			get { return GetProperty(VolumeProperty); }
		}

    }
}
