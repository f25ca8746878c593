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
	[Serializable]
	[ChildEntity]
	[Label("装箱明细")]
	public partial class PackingRequireBoxDetail : DataEntity
	{
        /// <summary>
		/// 装箱明细表（主表） 箱编号
		/// </summary>
		[Label("箱编号")]
		public static readonly Property<int> IndexProperty = P<PackingRequireBoxDetail>.Register(e => e.BoxIndex);
		/// <summary>
		/// Box sequence number within the requirement; the separate No holds the box code, so
		/// renumbering boxes leaves No unchanged.
		/// </summary>
		public int BoxIndex
		{
			get { return GetProperty(IndexProperty); }
			set { SetProperty(IndexProperty, value); }
		}

		/// <summary>
		/// 装箱明细表（主表） 箱码号
		/// </summary>
		[Label("箱码号")]
		public static readonly Property<string> NoProperty = P<PackingRequireBoxDetail>.Register(e => e.No);
		public string No
		{
			get { return GetProperty(NoProperty); }
			set { SetProperty(NoProperty, value); }
		}

		/// <summary>
		/// 装箱明细表（主表） 纸箱编码
		/// </summary>
		public static readonly IRefIdProperty CartonPackSpecificationIdProperty = P<PackingRequireBoxDetail>.RegisterRefId<double>(e => e.CartonPackSpecificationId);
		/// <summary>
		/// Nullable, so a box can exist before a carton type is chosen; the carton view columns
		/// below then read as null.
		/// </summary>
		public double? CartonPackSpecificationId
		{
			get { return GetRefNullableId(CartonPackSpecificationIdProperty); }
			set { SetRefNullableId(CartonPackSpecificationIdProperty, value); }
		}

		/// <summary>
		/// 装箱明细表（主表） 指向 纸箱规格书（CartonPackSpecificationId => Id）
		/// </summary>
		public static readonly RefEntityProperty<CartonPackSpecification> CartonPackSpecificationProperty = P<PackingRequireBoxDetail>.RegisterRef(e => e.CartonPackSpecification, CartonPackSpecificationIdProperty);
		public CartonPackSpecification CartonPackSpecification
		{
			get { return GetRefEntity(CartonPackSpecificationProperty); }
			set { SetRefEntity(CartonPackSpecificationProperty, value); }
		}

		/// <summary>
		/// 装箱明细表（主表） 唛头号
		/// </summary>
		[Label("唛头号")]
		public static readonly Property<string> MarkNoProperty = P<PackingRequireBoxDetail>.Register(e => e.MarkNo);
		public string MarkNo
		{
			get { return GetProperty(MarkNoProperty); }
			set { SetProperty(MarkNoProperty, value); }
		}

		/// <summary>
		/// 装箱明细表（主表） 箱状态
		/// </summary>
		[Label("箱状态")]
		public static readonly Property<BoxState> BoxStateProperty = P<PackingRequireBoxDetail>.Register(e => e.BoxState);
		public BoxState BoxState
		{
			get { return GetProperty(BoxStateProperty); }
			set { SetProperty(BoxStateProperty, value); }
		}

		/// <summary>
		/// 装箱明细表（主表） 打印次数
		/// </summary>
		[Label("打印次数")]
		public static readonly Property<int> PrintCountProperty = P<PackingRequireBoxDetail>.Register(e => e.PrintCount);
		/// <summary>
		/// Incremented by printing code elsewhere; kept as a plain int column, so zero means the
		/// label has not been printed through this field.
		/// </summary>
		public int PrintCount
		{
			get { return GetProperty(PrintCountProperty); }
			set { SetProperty(PrintCountProperty, value); }
		}

		/// <summary>
		/// 装箱明细表（主表） 可装箱数
		/// </summary>
		[Label("可装箱数")]
		public static readonly Property<decimal> BoxQtyProperty = P<PackingRequireBoxDetail>.Register(e => e.BoxQty);
		/// <summary>
		/// Not mapped to a column (see the config), so this value is never saved or loaded from the
		/// table and must be filled in by code each time it is needed.
		/// </summary>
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
		/// Master reference: this box is a child of the packing requirement, so it is loaded, saved
		/// and deleted with that bill.
		/// </summary>
		public double PackingRequireBillId
		{
			get { return GetRefId(PackingRequireBillIdProperty); }
			set { SetRefId(PackingRequireBillIdProperty, value); }
		}

		/// <summary>
		/// 装箱明细表（主表） 指向 装箱需求（PackingRequireBillId => Id）
		/// </summary>
		public static readonly RefEntityProperty<PackingRequireBill> PackingRequireBillProperty = P<PackingRequireBoxDetail>.RegisterRef(e => e.PackingRequireBill, PackingRequireBillIdProperty);
		public PackingRequireBill PackingRequireBill
		{
			get { return GetRefEntity(PackingRequireBillProperty); }
			set { SetRefEntity(PackingRequireBillProperty, value); }
		}

		/// <summary>
		/// 装箱明细表（主表） 需求明细
		/// </summary>
		[Label("需求明细")]
		public static readonly IRefIdProperty PackingRequireDetailIdProperty = P<PackingRequireBoxDetail>.RegisterRefId<double>(e => e.PackingRequireDetailId);
		/// <summary>
		/// Non-nullable link to the requirement line; the item view joins on this id, so boxes
		/// sharing it will list the same items.
		/// </summary>
		public double PackingRequireDetailId
		{
			get { return GetRefId(PackingRequireDetailIdProperty); }
			set { SetRefId(PackingRequireDetailIdProperty, value); }
		}

		/// <summary>
		/// 装箱明细表（主表） 指向 需求明细（PackingRequireDetailId => Id）
		/// </summary>
		public static readonly RefEntityProperty<PackingRequireDetail> PackingRequireDetailProperty = P<PackingRequireBoxDetail>.RegisterRef(e => e.PackingRequireDetail, PackingRequireDetailIdProperty);
		public PackingRequireDetail PackingRequireDetail
		{
			get { return GetRefEntity(PackingRequireDetailProperty); }
			set { SetRefEntity(PackingRequireDetailProperty, value); }
		}

		/// <summary>
		/// 字表 装箱明细（主表 => 子表）
		/// </summary>
		public static readonly ListProperty<EntityList<PackingRequireBoxDetailItem>> ItemDetailListProperty = P<PackingRequireBoxDetail>.RegisterList(e => e.ItemDetailList);
		public EntityList<PackingRequireBoxDetailItem> ItemDetailList
		{
			// Lazily loaded on first access, which triggers a query against the item view defined
			// in the item config.
			get { return GetLazyList(ItemDetailListProperty); }
		}

		/// <summary>
		/// 字表 装箱物料标签（主表 => 子表）
		/// </summary>
		public static readonly ListProperty<EntityList<PackingRequireBoxDetailLabel>> LabelDetailListProperty = P<PackingRequireBoxDetail>.RegisterList(e => e.LabelDetailList);
		public EntityList<PackingRequireBoxDetailLabel> LabelDetailList
		{
			get { return GetLazyList(LabelDetailListProperty); }
		}

		/// <summary>
		/// 装箱明细表（主表） 纸箱编号
		/// </summary>
		[Label("纸箱编码")]
		public static readonly Property<string> CartonPackSpecificationCodeProperty = P<PackingRequireBoxDetail>.RegisterView(e => e.CartonPackSpecificationCode, p => p.CartonPackSpecification.Code);
		/// <summary>
		/// View property read through the carton reference; it has no setter and is null while
		/// CartonPackSpecificationId is null.
		/// </summary>
		public string CartonPackSpecificationCode
		{
			get { return GetProperty(CartonPackSpecificationCodeProperty); }
		}

		/// <summary>
		/// 装箱明细表（主表） 纸箱名称
		/// </summary>
		[Label("纸箱名称")]
		public static readonly Property<string> CartonPackSpecificationNameProperty = P<PackingRequireBoxDetail>.RegisterView(e => e.CartonPackSpecificationName, p => p.CartonPackSpecification.Item.Name);
		public string CartonPackSpecificationName
		{
			get { return GetProperty(CartonPackSpecificationNameProperty); }
		}

		/// <summary>
		/// 装箱明细表（主表） 纸箱规格
		/// </summary>
		[Label("纸箱规格")]
		public static readonly Property<string> CartonPackSpecificationModelProperty = P<PackingRequireBoxDetail>.RegisterView(e => e.CartonPackSpecificationModel, p => p.CartonPackSpecification.Item.SpecificationModel);
		public string CartonPackSpecificationModel
		{
			get { return GetProperty(CartonPackSpecificationModelProperty); }
		}

		/// <summary>
		/// 装箱明细表（主表） 泡重
		/// </summary>
		[Label("泡重")]
		public static readonly Property<decimal?> BubbleWeightProperty = P<PackingRequireBoxDetail>.RegisterView(e => e.BubbleWeight, p => p.CartonPackSpecification.Item.BubbleWeight);
		/// <summary>
		/// Comes from the carton item's bubble weight through the view; unlike the other view
		/// properties it also has a setter.
		/// </summary>
		public decimal? BubbleWeight
		{
			get { return GetProperty(BubbleWeightProperty); }
			set { SetProperty(BubbleWeightProperty, value); }
		}

		/// <summary>
		/// 装箱明细表（主表） 体积
		/// </summary>
		[Label("体积")]
		public static readonly Property<decimal?> VolumeProperty = P<PackingRequireBoxDetail>.RegisterView(e => e.Volume, p => p.CartonPackSpecification.Item.Volume);
		/// <summary>
		/// Carton volume read from the carton item; null when no carton is set or the item has no
		/// volume.
		/// </summary>
		public decimal? Volume
		{
			get { return GetProperty(VolumeProperty); }
		}

		/// <summary>
		/// 装箱明细表（主表） 装箱状态
		/// </summary>
		[Label("装箱状态")]
		public static readonly Property<PackingState> PackingStateProperty = P<PackingRequireBoxDetail>.RegisterView(e => e.PackingState, p => p.PackingRequireBill.PackingState);
		/// <summary>
		/// Taken from the parent bill, so every box of one requirement reports the same packing
		/// state.
		/// </summary>
		public PackingState PackingState
		{
			get { return GetProperty(PackingStateProperty); }
		}
    }
}
