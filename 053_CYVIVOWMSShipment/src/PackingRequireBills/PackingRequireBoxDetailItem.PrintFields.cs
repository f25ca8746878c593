/*
 * Adds three stored fields to the box detail item: English name, English specification and packed
 * quantity. Each is kept in its registered Property and read and written through GetProperty and
 * SetProperty, while CustomerSpecifications is a plain auto-property held only on the object.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment.PackingRequireBills
{
	public partial class PackingRequireBoxDetailItem
	{
		[Label("英文名称")]
		public static readonly Property<string> EnNameProperty = P<PackingRequireBoxDetailItem>.Register(e => e.EnName);
		public string EnName
		{
			get { return GetProperty(EnNameProperty); }
			set { SetProperty(EnNameProperty, value); }
		}

		[Label("英文规格")]
		public static readonly Property<string> EnSpecificationProperty = P<PackingRequireBoxDetailItem>.Register(e => e.EnSpecification);
		public string EnSpecification
		{
			get { return GetProperty(EnSpecificationProperty); }
			set { SetProperty(EnSpecificationProperty, value); }
		}

		[Label("已装箱数量")]
		public static readonly Property<decimal?> PackingQtyProperty = P<PackingRequireBoxDetailItem>.Register(e => e.PackingQty);
		/// <summary>
		/// Nullable, so an item with no packed quantity set reads null rather than zero.
		/// </summary>
		public decimal? PackingQty
		{
			get { return GetProperty(PackingQtyProperty); }
			set { SetProperty(PackingQtyProperty, value); }
		}

		/// <summary>
		/// 客户规格（打印用，不映射到列）
		/// </summary>
		public string CustomerSpecifications { get; set; }
	}
}
