/*
 * Describes one material line under a packing requirement detail row. It holds the item, the total
 * quantity and net weight, the per-box quantity and net weight, a BOM version, a battery count,
 * and nullable packed and cancelled quantities. Stored values live in static descriptors that the
 * instance properties read and write through GetProperty and SetProperty. View descriptors read
 * the item's code, name, weight, unit and specification from Item. They read the packing state and
 * barcode flag from the bill two levels up, through PackingRequireDetail.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.Common;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System.Linq.Expressions;

namespace CYVIVO.WMS.Shipment.PackingRequireBills
{
	/// <summary>
	/// A child entity held in the DetailList of its PackingRequireDetail.
	/// </summary>
	[Serializable]
	[ChildEntity]
	[Label("物料清单")]
	public class RequireDetailItem : DataEntity
	{
		#region PropertyDefines
		/// <summary>
		/// The parent reference, with a non-nullable id read through GetRefId. It pairs with
		/// PackingRequireDetail.DetailListProperty.
		/// </summary>
		[Label("需求明细")]
		public static readonly IRefIdProperty PackingRequireDetailIdProperty = P<RequireDetailItem>.RegisterRefId(e => e.PackingRequireDetailId, ReferenceType.Parent);
		public static readonly RefEntityProperty<PackingRequireDetail> PackingRequireDetailProperty = P<RequireDetailItem>.RegisterRef(e => e.PackingRequireDetail, PackingRequireDetailIdProperty);

		/// <summary>
		/// A Normal reference whose id is a non-nullable double, unlike the detail row's carton id,
		/// so it has no null state.
		/// </summary>
		[Label("物料")]
		public static readonly IRefIdProperty ItemIdProperty = P<RequireDetailItem>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
		public static readonly RefEntityProperty<Item> ItemProperty = P<RequireDetailItem>.RegisterRef(e => e.Item, ItemIdProperty);

		/// <summary>
		/// Totals and per-box values are stored side by side, and neither is derived from the other
		/// here. For example, a Qty of 100 with a BoxQty of 20 is not turned into a count of 5
		/// boxes by this class.
		/// </summary>
		[Label("总数量")]
		public static readonly Property<decimal> QtyProperty = P<RequireDetailItem>.Register(e => e.Qty);

		[Label("总净重")]
		public static readonly Property<decimal> WeightProperty = P<RequireDetailItem>.Register(e => e.Weight);

		[Label("每箱数量")]
		public static readonly Property<decimal> BoxQtyProperty = P<RequireDetailItem>.Register(e => e.BoxQty);

		[Label("每箱净重")]
		public static readonly Property<decimal> BoxWeightProperty = P<RequireDetailItem>.Register(e => e.BoxWeight);

		[Label("特殊标记")]
		public static readonly Property<bool> SpecialSignProperty = P<RequireDetailItem>.Register(e => e.SpecialSign);

		/// <summary>
		/// BomNumber is kept as free text.
		/// </summary>
		[Label("BOM版本")]
		public static readonly Property<string> BomNumberProperty = P<RequireDetailItem>.Register(e => e.BomNumber);

		/// <summary>
		/// BatteryQty is an int, while every other quantity in this class is a decimal.
		/// </summary>
		[Label("电池数量")]
		public static readonly Property<int> BatteryQtyProperty = P<RequireDetailItem>.Register(e => e.BatteryQty);

		/// <summary>
		/// PackingQty and CancelQty are nullable, so null stays distinct from zero. Code that adds
		/// them to Qty must handle the null case itself.
		/// </summary>
		[Label("已装箱数量")]
		public static readonly Property<decimal?> PackingQtyProperty = P<RequireDetailItem>.Register(e => e.PackingQty);

		[Label("取消数量")]
		public static readonly Property<decimal?> CancelQtyProperty = P<RequireDetailItem>.Register(e => e.CancelQty);

		[Label("物料编码")]
		public static readonly Property<string> ItemCodeProperty = P<RequireDetailItem>.RegisterView(e => e.ItemCode, p => p.Item.Code);

		[Label("物料名称")]
		public static readonly Property<string> ItemNameProperty = P<RequireDetailItem>.RegisterView(e => e.ItemName, p => p.Item.Name);

		[Label("物料重量")]
		public static readonly Property<decimal?> ItemWeightProperty = P<RequireDetailItem>.RegisterView(e => e.ItemWeight, p => p.Item.Weight);

		/// <summary>
		/// Unit name and code go two hops: Item, then Unit.
		/// </summary>
		[Label("单位")]
		public static readonly Property<string> UnitNameProperty = P<RequireDetailItem>.RegisterView(e => e.UnitName, p => p.Item.Unit.Name);

		[Label("单位编码")]
		public static readonly Property<string> UnitCodeProperty = P<RequireDetailItem>.RegisterView(e => e.UnitCode, p => p.Item.Unit.Code);

		/// <summary>
		/// A three-hop path: detail row, then its bill, then PackingState. Every line under one
		/// bill therefore reports that bill's state.
		/// </summary>
		[Label("装箱状态")]
		public static readonly Property<PackingState> PackingStateProperty = P<RequireDetailItem>.RegisterView(e => e.PackingState, p => p.PackingRequireDetail.PackingRequireBill.PackingState);

		[Label("条码生成")]
		public static readonly Property<bool> IsCreateProperty = P<RequireDetailItem>.RegisterView(e => e.IsCreate, p => p.PackingRequireDetail.PackingRequireBill.IsCreate);

		[Label("规格型号")]
		public static readonly Property<string> SpecificationModelProperty = P<RequireDetailItem>.RegisterView(e => e.SpecificationModel, p => p.Item.SpecificationModel);
		#endregion PropertyDefines

		#region Properties
		public double PackingRequireDetailId
		{
			get
			{
				return GetRefId(PackingRequireDetailIdProperty);
			}
			set { SetRefId(PackingRequireDetailIdProperty, value); }
		}

		public PackingRequireDetail PackingRequireDetail
		{
			get
			{
				return GetRefEntity(PackingRequireDetailProperty);
			}
			set
			{
				SetRefEntity(PackingRequireDetailProperty, value);
			}
		}

		public double ItemId
		{
			get
			{
				return GetRefId(ItemIdProperty);
			}
			set { SetRefId(ItemIdProperty, value); }
		}

		public Item Item
		{
			get
			{
				return GetRefEntity(ItemProperty);
			}
			set
			{
				SetRefEntity(ItemProperty, value);
			}
		}

		public decimal Qty
		{
			get { return GetProperty(QtyProperty); }
			set { SetProperty(QtyProperty, value); }
		}

		public decimal Weight
		{
			get { return GetProperty(WeightProperty); }
			set { SetProperty(WeightProperty, value); }
		}

		public decimal BoxQty
		{
			get { return GetProperty(BoxQtyProperty); }
			set { SetProperty(BoxQtyProperty, value); }
		}

		public decimal BoxWeight
		{
			get { return GetProperty(BoxWeightProperty); }
			set { SetProperty(BoxWeightProperty, value); }
		}

		public bool SpecialSign
		{
			get { return GetProperty(SpecialSignProperty); }
			set { SetProperty(SpecialSignProperty, value); }
		}

		public string BomNumber
		{
			get { return GetProperty(BomNumberProperty); }
			set { SetProperty(BomNumberProperty, value); }
		}

		public int BatteryQty
		{
			get { return GetProperty(BatteryQtyProperty); }
			set { SetProperty(BatteryQtyProperty, value); }
		}

		public decimal? PackingQty
		{
			get { return GetProperty(PackingQtyProperty); }
			set { SetProperty(PackingQtyProperty, value); }
		}

		public decimal? CancelQty
		{
			get { return GetProperty(CancelQtyProperty); }
			set { SetProperty(CancelQtyProperty, value); }
		}

		public string ItemCode
		{
			get { return GetProperty(ItemCodeProperty); }
		}

		public string ItemName
		{
			get { return GetProperty(ItemNameProperty); }
		}

		public decimal? ItemWeight
		{
			get { return GetProperty(ItemWeightProperty); }
		}

		public string UnitName
		{
			get { return GetProperty(UnitNameProperty); }
		}

		public string UnitCode
		{
			get { return GetProperty(UnitCodeProperty); }
		}

		public PackingState PackingState
		{
			get { return GetProperty(PackingStateProperty); }
		}

		public bool IsCreate
		{
			get { return GetProperty(IsCreateProperty); }
		}

		/// <summary>
		/// Getter only. This holds for every view property in this class.
		/// </summary>
		public string SpecificationModel
		{
			get { return GetProperty(SpecificationModelProperty); }
		}
		#endregion Properties
	}

	#region Configuration
	internal class RequireDetailItemConfig : EntityConfig<RequireDetailItem>
	{
		protected override void ConfigMeta()
		{
			// Binds the entity to table PKG_REQ_DTL_ITEM with the same MapAllProperties and
			// EnablePhantoms calls that the detail row's config uses.
			Meta.MapTable("PKG_REQ_DTL_ITEM").MapAllProperties();
			Meta.EnablePhantoms();
		}
	}
	#endregion Configuration
}
