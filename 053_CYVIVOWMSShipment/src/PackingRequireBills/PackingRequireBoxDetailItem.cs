/*
 * Defines one item row inside a packing box: a child entity with double ids whose master is a box
 * detail, and which also points to a requirement detail and an item. It holds total and per-box
 * quantity and net weight, a special-sign flag, and copies of item and unit text such as code,
 * name, unit and BOM version. Apart from the customer, its properties are mapped by name from the
 * view built in its config, so their values come from the joined requirement item, item and unit
 * rows.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Items;
using CYVIVO.Warehouses;
using CYVIVO.Rbac;

namespace CYVIVO.WMS.Shipment.PackingRequireBills
{
	[Serializable]
	[ChildEntity]
	[Label("装箱明细")]
	public partial class PackingRequireBoxDetailItem : Entity<double>
	{
		/// <summary>
		/// Registered with ReferenceType.Master, which makes the box detail this row's owner, in
		/// line with the ChildEntity attribute; the requirement detail and item ids below are plain
		/// references.
		/// </summary>
		[Label("装箱明细")]
		public static readonly IRefIdProperty PackingRequireBoxDetailIdProperty = P<PackingRequireBoxDetailItem>.RegisterRefId<double>(e => e.PackingRequireBoxDetailId, ReferenceType.Master);
		public double PackingRequireBoxDetailId
		{
			get { return GetRefId(PackingRequireBoxDetailIdProperty); }
			set { SetRefId(PackingRequireBoxDetailIdProperty, value); }
		}

		/// <summary>
		/// Resolves the box detail from PackingRequireBoxDetailId; the CustomerId view path walks
		/// through this reference.
		/// </summary>
		public static readonly RefEntityProperty<PackingRequireBoxDetail> PackingRequireBoxDetailProperty = P<PackingRequireBoxDetailItem>.RegisterRef(e => e.PackingRequireBoxDetail, PackingRequireBoxDetailIdProperty);
		public PackingRequireBoxDetail PackingRequireBoxDetail
		{
			get { return GetRefEntity(PackingRequireBoxDetailProperty); }
			set { SetRefEntity(PackingRequireBoxDetailProperty, value); }
		}

		/// <summary>
		/// Links the row to the requirement detail it was packed from; the config view fills it
		/// from the requirement item's own PackingRequireDetailId, and the box detail is joined on
		/// that same key.
		/// </summary>
		[Label("需求明细")]
		public static readonly IRefIdProperty PackingRequireDetailIdProperty = P<PackingRequireBoxDetailItem>.RegisterRefId<double>(e => e.PackingRequireDetailId);
		public double PackingRequireDetailId
		{
			get { return GetRefId(PackingRequireDetailIdProperty); }
			set { SetRefId(PackingRequireDetailIdProperty, value); }
		}

		public static readonly RefEntityProperty<PackingRequireDetail> PackingRequireDetailProperty = P<PackingRequireBoxDetailItem>.RegisterRef(e => e.PackingRequireDetail, PackingRequireDetailIdProperty);
		public PackingRequireDetail PackingRequireDetail
		{
			get { return GetRefEntity(PackingRequireDetailProperty); }
			set { SetRefEntity(PackingRequireDetailProperty, value); }
		}

		[Label("物料")]
		public static readonly IRefIdProperty ItemIdProperty = P<PackingRequireBoxDetailItem>.RegisterRefId<double>(e => e.ItemId);
		public double ItemId
		{
			get { return GetRefId(ItemIdProperty); }
			set { SetRefId(ItemIdProperty, value); }
		}

		public static readonly RefEntityProperty<Item> ItemProperty = P<PackingRequireBoxDetailItem>.RegisterRef(e => e.Item, ItemIdProperty);
		public Item Item
		{
			get { return GetRefEntity(ItemProperty); }
			set { SetRefEntity(ItemProperty, value); }
		}

		/// <summary>
		/// Qty and Weight are totals for the row, while BoxQty and BoxWeight hold per-box figures;
		/// nothing here computes one from the other, so each must be set on its own.
		/// </summary>
		[Label("总数量")]
		public static readonly Property<decimal> QtyProperty = P<PackingRequireBoxDetailItem>.Register(e => e.Qty);
		public decimal Qty
		{
			get { return GetProperty(QtyProperty); }
			set { SetProperty(QtyProperty, value); }
		}

		[Label("总净重")]
		public static readonly Property<decimal> WeightProperty = P<PackingRequireBoxDetailItem>.Register(e => e.Weight);
		public decimal Weight
		{
			get { return GetProperty(WeightProperty); }
			set { SetProperty(WeightProperty, value); }
		}

		[Label("每箱数量")]
		public static readonly Property<decimal> BoxQtyProperty = P<PackingRequireBoxDetailItem>.Register(e => e.BoxQty);
		public decimal BoxQty
		{
			get { return GetProperty(BoxQtyProperty); }
			set { SetProperty(BoxQtyProperty, value); }
		}

		[Label("每箱净重")]
		public static readonly Property<decimal> BoxWeightProperty = P<PackingRequireBoxDetailItem>.Register(e => e.BoxWeight);
		public decimal BoxWeight
		{
			get { return GetProperty(BoxWeightProperty); }
			set { SetProperty(BoxWeightProperty, value); }
		}

		[Label("特殊标记")]
		public static readonly Property<bool> SpecialSignProperty = P<PackingRequireBoxDetailItem>.Register(e => e.SpecialSign);
		public bool SpecialSign
		{
			get { return GetProperty(SpecialSignProperty); }
			set { SetProperty(SpecialSignProperty, value); }
		}

		/// <summary>
		/// View property: its value is read along PackingRequireBoxDetail, then PackingRequireBill,
		/// to the bill's CustomerId, instead of being a column of its own.
		/// </summary>
		[Label("客户")]
		public static readonly Property<double> CustomerIdProperty = P<PackingRequireBoxDetailItem>.RegisterView(e => e.CustomerId, p => p.PackingRequireBoxDetail.PackingRequireBill.CustomerId);
		public double CustomerId
		{
			get { return GetProperty(CustomerIdProperty); }
			// 视图属性：内存中构造的行（如混包汇总行）直接载入值
			set { LoadProperty(CustomerIdProperty, value); }
		}

		/// <summary>
		/// Item code and name are filled from the joined item row in the config view, so they are
		/// copies held on the row rather than values read through the Item reference.
		/// </summary>
		[Label("物料编码")]
		public static readonly Property<string> ItemCodeProperty = P<PackingRequireBoxDetailItem>.Register(e => e.ItemCode);
		public string ItemCode
		{
			get { return GetProperty(ItemCodeProperty); }
			set { SetProperty(ItemCodeProperty, value); }
		}

		[Label("物料名称")]
		public static readonly Property<string> ItemNameProperty = P<PackingRequireBoxDetailItem>.Register(e => e.ItemName);
		public string ItemName
		{
			get { return GetProperty(ItemNameProperty); }
			set { SetProperty(ItemNameProperty, value); }
		}

		/// <summary>
		/// Nullable because the view left-joins the item, so a row without a matching item has no
		/// weight.
		/// </summary>
		[Label("物料重量")]
		public static readonly Property<decimal?> ItemWeightProperty = P<PackingRequireBoxDetailItem>.Register(e => e.ItemWeight);
		public decimal? ItemWeight
		{
			get { return GetProperty(ItemWeightProperty); }
			set { SetProperty(ItemWeightProperty, value); }
		}

		[Label("单位")]
		public static readonly Property<string> UnitNameProperty = P<PackingRequireBoxDetailItem>.Register(e => e.UnitName);
		public string UnitName
		{
			get { return GetProperty(UnitNameProperty); }
			set { SetProperty(UnitNameProperty, value); }
		}

		/// <summary>
		/// Unit name and code come from the unit joined through the item's UnitId.
		/// </summary>
		[Label("单位编码")]
		public static readonly Property<string> UnitCodeProperty = P<PackingRequireBoxDetailItem>.Register(e => e.UnitCode);
		public string UnitCode
		{
			get { return GetProperty(UnitCodeProperty); }
			set { SetProperty(UnitCodeProperty, value); }
		}

		[Label("规格型号")]
		public static readonly Property<string> SpecificationModelProperty = P<PackingRequireBoxDetailItem>.Register(e => e.SpecificationModel);
		public string SpecificationModel
		{
			get { return GetProperty(SpecificationModelProperty); }
			set { SetProperty(SpecificationModelProperty, value); }
		}

		/// <summary>
		/// Taken from the requirement item's BomNumber, not from the item.
		/// </summary>
		[Label("BOM版本")]
		public static readonly Property<string> BomNumberProperty = P<PackingRequireBoxDetailItem>.Register(e => e.BomNumber);
		public string BomNumber
		{
			get { return GetProperty(BomNumberProperty); }
			set { SetProperty(BomNumberProperty, value); }
		}
    }
}
