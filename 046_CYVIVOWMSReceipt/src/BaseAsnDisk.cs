/*
 * Defines the ASN disk entity, a child entity that holds one LPN's quantities, its item, three
 * storage-location references and its receive and grounding flags. Each public property is a thin
 * wrapper over a static property descriptor. Stored values are read and written through
 * GetProperty/SetProperty. Each reference is an id descriptor plus an entity descriptor registered
 * against that id. Properties registered with RegisterView have only getters and take their values
 * from the referenced Item or advised StorageLocation. The class itself runs no validation or
 * calculation; rules such as Required and MaxLength are declared as attributes on the descriptors.
 */
using System;
using C = System.Collections;
using CYVIVO.ObjectModel;
using CYVIVO.WMS;
using CYVIVO;
using CYVIVO.Warehouses;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.Items;
 


namespace CYVIVO.WMS.Receipt
{
	/// <summary>
	/// ASN码盘信息 
	/// </summary>
	[ChildEntity, Serializable, CYVIVO.ObjectModel.Label("ASN码盘信息")]
	public class BaseAsnDisk : DataEntity
	{
		#region Property 属性

		/// <summary>
		/// LPN属性
		/// </summary>
		[Required, CYVIVO.ObjectModel.Label("LPN"), MaxLength(80)]
		public static readonly Property<String> LpnProperty = P<BaseAsnDisk>.Register(e => e.Lpn);
		/// <summary>
		/// LPN
		/// </summary>
		public String Lpn
		{
			// The value lives in the entity's property store, keyed by LpnProperty, rather than in
			// a backing field; every stored property below works the same way.
			get { return GetProperty(LpnProperty); }
			set { SetProperty(LpnProperty, value); }
		}

		/// <summary>
		/// 数量(主)属性
		/// </summary>
		[CYVIVO.ObjectModel.Label("数量(主)")]
		public static readonly Property<Decimal> QtyProperty = P<BaseAsnDisk>.Register(e => e.Qty);
		/// <summary>
		/// 数量(主)
		/// </summary>
		public Decimal Qty
		{
			// Qty is a non-nullable decimal with no Required attribute, so an unset quantity reads
			// as the type's default rather than null.
			get { return GetProperty(QtyProperty); }
			set { SetProperty(QtyProperty, value); }
		}

		/// <summary>
		/// 物料属性
		/// </summary>
		[CYVIVO.ObjectModel.Label("物料")]
		public static readonly IRefIdProperty ItemIdProperty = P<BaseAsnDisk>.RegisterRefId<double>(e => e.ItemId);
		/// <summary>
		/// The Item reference is registered against ItemIdProperty, which pairs the navigation
		/// below with the id exposed by ItemId.
		/// </summary>
		public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<BaseAsnDisk>.RegisterRef<CYVIVO.Items.Item>(e => e.Item, ItemIdProperty);

		public double ItemId
		{
			// GetRefId's result is unboxed through object to double. Unboxing needs the boxed
			// value to be exactly a double, and this id is not nullable, unlike the three location
			// ids.
			get { return (double)(object)GetRefId(ItemIdProperty); }
			set { SetRefId(ItemIdProperty, value); }
		}

		public CYVIVO.Items.Item Item
		{
			// Returns the Item entity for ItemId; the ItemCode, ItemName, specification,
			// extend-property and unit-name views further down are all read through this
			// reference.
			get { return GetRefEntity(ItemProperty); }
			set { SetRefEntity(ItemProperty, value); }
		}

		/// <summary>
		/// 收货库位属性
		/// </summary>
		[CYVIVO.ObjectModel.Label("收货库位")]
		public static readonly IRefIdProperty AdviseStorageLocationIdProperty = P<BaseAsnDisk>.RegisterRefId<double>(e => e.AdviseStorageLocationId);
		public static readonly RefEntityProperty<CYVIVO.Warehouses.StorageLocation> AdviseStorageLocationProperty = P<BaseAsnDisk>.RegisterRef<CYVIVO.Warehouses.StorageLocation>(e => e.AdviseStorageLocation, AdviseStorageLocationIdProperty);

		public double? AdviseStorageLocationId
		{
			// Location ids are nullable. A null returned by GetRefNullableId unboxes to a null
			// double?, so a disk can carry no advised location.
			get { return (double?)(object)GetRefNullableId(AdviseStorageLocationIdProperty); }
			set { SetRefNullableId(AdviseStorageLocationIdProperty, value); }
		}

		public CYVIVO.Warehouses.StorageLocation AdviseStorageLocation
		{
			// The AdviseStorageLocationCode and AdviseStorageLocationIsTemporary views below are
			// derived from this reference only, not from the planned or grounding location.
			get { return GetRefEntity(AdviseStorageLocationProperty); }
			set { SetRefEntity(AdviseStorageLocationProperty, value); }
		}

		/// <summary>
		/// 计划库位属性
		/// </summary>
		[CYVIVO.ObjectModel.Label("计划库位")]
		public static readonly IRefIdProperty PlanStorageLocationIdProperty = P<BaseAsnDisk>.RegisterRefId<double>(e => e.PlanStorageLocationId);
		/// <summary>
		/// The planned location follows the same id-plus-entity pattern as the advised location,
		/// with its own independent nullable id.
		/// </summary>
		public static readonly RefEntityProperty<CYVIVO.Warehouses.StorageLocation> PlanStorageLocationProperty = P<BaseAsnDisk>.RegisterRef<CYVIVO.Warehouses.StorageLocation>(e => e.PlanStorageLocation, PlanStorageLocationIdProperty);

		public double? PlanStorageLocationId
		{
			get { return (double?)(object)GetRefNullableId(PlanStorageLocationIdProperty); }
			set { SetRefNullableId(PlanStorageLocationIdProperty, value); }
		}

		public CYVIVO.Warehouses.StorageLocation PlanStorageLocation
		{
			get { return GetRefEntity(PlanStorageLocationProperty); }
			set { SetRefEntity(PlanStorageLocationProperty, value); }
		}
		/// <summary>
		/// 上架库位属性
		/// </summary>
		[CYVIVO.ObjectModel.Label("上架库位")]
		public static readonly IRefIdProperty GroundingStorageLocationIdProperty = P<BaseAsnDisk>.RegisterRefId<double>(e => e.GroundingStorageLocationId);
		/// <summary>
		/// The grounding location is a third independent reference, so a disk can hold different
		/// advised, planned and grounding locations at once.
		/// </summary>
		public static readonly RefEntityProperty<CYVIVO.Warehouses.StorageLocation> GroundingStorageLocationProperty = P<BaseAsnDisk>.RegisterRef<CYVIVO.Warehouses.StorageLocation>(e => e.GroundingStorageLocation, GroundingStorageLocationIdProperty);

		public double? GroundingStorageLocationId
		{
			get { return (double?)(object)GetRefNullableId(GroundingStorageLocationIdProperty); }
			set { SetRefNullableId(GroundingStorageLocationIdProperty, value); }
		}

		public CYVIVO.Warehouses.StorageLocation GroundingStorageLocation
		{
			get { return GetRefEntity(GroundingStorageLocationProperty); }
			set { SetRefEntity(GroundingStorageLocationProperty, value); }
		}

		/// <summary>
		/// 是否收货属性
		/// </summary>
		[CYVIVO.ObjectModel.Label("是否收货")]
		public static readonly Property<bool> IsReceiveProperty = P<BaseAsnDisk>.Register(e => e.IsReceive);
		/// <summary>
		/// 是否收货
		/// </summary>
		public bool IsReceive
		{
			// IsReceive, IsSelfBuildGroundingTask and IsGrounding are separate booleans; nothing
			// in this class keeps them consistent with each other or with ReceiveQty.
			get { return GetProperty(IsReceiveProperty); }
			set { SetProperty(IsReceiveProperty, value); }
		}

		/// <summary>
		/// 自建上架任务属性
		/// </summary>
		[CYVIVO.ObjectModel.Label("自建上架任务")]
		public static readonly Property<bool> IsSelfBuildGroundingTaskProperty = P<BaseAsnDisk>.Register(e => e.IsSelfBuildGroundingTask);
		/// <summary>
		/// 自建上架任务
		/// </summary>
		public bool IsSelfBuildGroundingTask
		{
			get { return GetProperty(IsSelfBuildGroundingTaskProperty); }
			set { SetProperty(IsSelfBuildGroundingTaskProperty, value); }
		}

		/// <summary>
		/// 是否上架属性
		/// </summary>
		[CYVIVO.ObjectModel.Label("是否上架")]
		public static readonly Property<bool> IsGroundingProperty = P<BaseAsnDisk>.Register(e => e.IsGrounding);
		/// <summary>
		/// 是否上架
		/// </summary>
		public bool IsGrounding
		{
			get { return GetProperty(IsGroundingProperty); }
			set { SetProperty(IsGroundingProperty, value); }
		}

		/// <summary>
		/// 物料扩展属性属性
		/// </summary>
		[CYVIVO.ObjectModel.Label("物料扩展属性")]
		public static readonly Property<string> ItemExtPropNameProperty = P<BaseAsnDisk>.Register(e => e.ItemExtPropName);
		/// <summary>
		/// 物料扩展属性
		/// </summary>
		public string ItemExtPropName
		{
			// Unlike Lpn, this string carries no Required or MaxLength attribute on the entity.
			get { return GetProperty(ItemExtPropNameProperty); }
			set { SetProperty(ItemExtPropNameProperty, value); }
		}



		/// <summary>
		/// 上架LPN属性
		/// </summary>
		[CYVIVO.ObjectModel.Label("上架LPN")]
		public static readonly Property<String> GroudingLpnProperty = P<BaseAsnDisk>.Register(e => e.GroudingLpn);
		/// <summary>
		/// 上架LPN
		/// </summary>
		public String GroudingLpn
		{
			// GroudingLpn is stored apart from Lpn, so the LPN recorded for grounding can differ
			// from the disk's own LPN.
			get { return GetProperty(GroudingLpnProperty); }
			set { SetProperty(GroudingLpnProperty, value); }
		}

		/// <summary>
		/// 收货数量(主)属性
		/// </summary>
		[CYVIVO.ObjectModel.Label("收货数量(主)")]
		public static readonly Property<Decimal?> ReceiveQtyProperty = P<BaseAsnDisk>.Register(e => e.ReceiveQty);
		/// <summary>
		/// 收货数量(主)
		/// </summary>
		public Decimal? ReceiveQty
		{
			// ReceiveQty is nullable, unlike Qty, so "not set" (null) stays distinct from a
			// received quantity of 0; comparisons with Qty must handle null.
			get { return GetProperty(ReceiveQtyProperty); }
			set { SetProperty(ReceiveQtyProperty, value); }
		}

		/// <summary>
		/// 物料编码属性
		/// </summary>
		[CYVIVO.ObjectModel.Label("物料编码")]
		public static readonly Property<String> ItemCodeProperty = P<BaseAsnDisk>.RegisterView(e => e.ItemCode,p => p.Item.Code);
		/// <summary>
		/// 物料编码
		/// </summary>
		public String ItemCode
		{
			// RegisterView maps ItemCode to Item.Code, and the property has no setter, so it is
			// read-only on this entity.
			get { return GetProperty(ItemCodeProperty); }
		}

		/// <summary>
		/// 物料名称属性
		/// </summary>
		[CYVIVO.ObjectModel.Label("物料名称")]
		public static readonly Property<String> ItemNameProperty = P<BaseAsnDisk>.RegisterView(e => e.ItemName, p => p.Item.Name);
		/// <summary>
		/// 物料名称
		/// </summary>
		public String ItemName
		{
			get { return GetProperty(ItemNameProperty); }
		}

		/// <summary>
		/// 规格型号属性
		/// </summary>
		[CYVIVO.ObjectModel.Label("规格型号")]
		public static readonly Property<String> ItemSpecificationModelProperty = P<BaseAsnDisk>.RegisterView(e => e.ItemSpecificationModel, p => p.Item.SpecificationModel);
		/// <summary>
		/// 规格型号
		/// </summary>
		public String ItemSpecificationModel
		{
			get { return GetProperty(ItemSpecificationModelProperty); }
		}

		/// <summary>
		/// 物料启用扩展属性属性
		/// </summary>
		[CYVIVO.ObjectModel.Label("物料启用扩展属性")]
		public static readonly Property<bool> ItemEnableExtendPropertyProperty = P<BaseAsnDisk>.RegisterView(e => e.ItemEnableExtendProperty, p => p.Item.EnableExtendProperty);
		/// <summary>
		/// 物料启用扩展属性
		/// </summary>
		public bool ItemEnableExtendProperty
		{
			get { return GetProperty(ItemEnableExtendPropertyProperty); }
		}


		/// <summary>
		/// 单位属性
		/// </summary>
		[CYVIVO.ObjectModel.Label("单位")]
		public static readonly Property<String> ItemUnitNameProperty = P<BaseAsnDisk>.RegisterView(e => e.ItemUnitName, p => p.Item.Unit.Name);
		/// <summary>
		/// 单位
		/// </summary>
		public String ItemUnitName
		{
			// This view follows two references, Item and then its Unit, to reach the unit name.
			get { return GetProperty(ItemUnitNameProperty); }
		}
		/// <summary>
		/// 收货库位编码属性
		/// </summary>
		[CYVIVO.ObjectModel.Label("收货库位编码")]
		public static readonly Property<String> AdviseStorageLocationCodeProperty = P<BaseAsnDisk>.RegisterView(e => e.AdviseStorageLocationCode, p => p.AdviseStorageLocation.Code);
		/// <summary>
		/// 收货库位编码
		/// </summary>
		public String AdviseStorageLocationCode
		{
			get { return GetProperty(AdviseStorageLocationCodeProperty); }
		}

		/// <summary>
		/// 是否收货暂存属性
		/// </summary>
		[CYVIVO.ObjectModel.Label("是否收货暂存")]
		public static readonly Property<bool> AdviseStorageLocationIsTemporaryProperty = P<BaseAsnDisk>.RegisterView(e => e.AdviseStorageLocationIsTemporary, p => p.AdviseStorageLocation.IsTemporary);
		/// <summary>
		/// 是否收货暂存
		/// </summary>
		public bool AdviseStorageLocationIsTemporary
		{
			// Read from the advised location's IsTemporary flag and exposed as a plain bool
			// through a getter only.
			get { return GetProperty(AdviseStorageLocationIsTemporaryProperty); }
		}

		/// <summary>
		/// 单位(采)属性
		/// </summary>
		[CYVIVO.ObjectModel.Label("单位(采)"), MaxLength(80)]
		public static readonly Property<String> PurchaseUnitProperty = P<BaseAsnDisk>.Register(e => e.PurchaseUnit);
		/// <summary>
		/// 单位(采)
		/// </summary>
		public String PurchaseUnit
		{
			// PurchaseUnit is a stored string of at most 80 characters. It is independent of
			// ItemUnitName, which is read from the item's unit, so the two can differ.
			get { return GetProperty(PurchaseUnitProperty); }
			set { SetProperty(PurchaseUnitProperty, value); }
		}

		/// <summary>
		/// 数量(采)属性
		/// </summary>
		[CYVIVO.ObjectModel.Label("数量(采)"), MaxLength(80)]
		public static readonly Property<Decimal?> PurchaseQtyProperty = P<BaseAsnDisk>.Register(e => e.PurchaseQty);
		/// <summary>
		/// 数量(采)
		/// </summary>
		public Decimal? PurchaseQty
		{
			// PurchaseQty is nullable and goes with PurchaseUnit, just as Qty goes with the item's
			// own unit; nothing here converts between the two quantities.
			get { return GetProperty(PurchaseQtyProperty); }
			set { SetProperty(PurchaseQtyProperty, value); }
		}
		#endregion

	}
}
