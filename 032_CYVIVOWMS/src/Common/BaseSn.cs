/*
 * Defines a child-entity record for one serial number, tying an SN string, its line number, an
 * optional parent barcode, a quantity and a source type to an item. Each stored value is a static
 * Property registered through P<BaseSn>, and the instance properties are thin accessors that read
 * and write it through GetProperty and SetProperty. The item is held two ways: ItemId keeps the
 * key and Item the loaded entity, and both are bound to the one ItemIdProperty. The four item view
 * properties expose values reached through Item and have no setters.
 */
using System;

using CYVIVO;

using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Inventory.Task;
using CYVIVO.Packages;
using CYVIVO.Warehouses;
using CYVIVO.Items;

namespace CYVIVO.WMS.Common
{
	/// <summary>
	/// BaseSn
	/// <para>序列号基类</para>
	/// </summary>
	[Serializable]
	[ChildEntity]
	[Label("序列号基类")]
	public class BaseSn : DataEntity
	{
		#region 行号
		
		/// <summary>
		/// 行号Property
		/// </summary>
		[Required]
		[Label("行号")]
		public static readonly Property<string> LineNoProperty = P<BaseSn>.Register(e => e.LineNo);

		/// <summary>
		/// 行号
		/// </summary>
		public string LineNo
		{
			// LineNo is marked [Required], as are SN and Qty; a row missing any of them fails the
			// Required rule.
			get { return GetProperty(LineNoProperty); }
			set { SetProperty(LineNoProperty, value); }
		}

		#endregion

		#region 上级条码
		
		/// <summary>
		/// 上级条码Property
		/// </summary>
		[Label("上级条码")]
		public static readonly Property<string> PackageNoProperty = P<BaseSn>.Register(e => e.PackageNo);

		/// <summary>
		/// 上级条码
		/// </summary>
		public string PackageNo
		{
			// PackageNo has no [Required], so a serial row may exist without a parent barcode.
			get { return GetProperty(PackageNoProperty); }
			set { SetProperty(PackageNoProperty, value); }
		}

		#endregion

		#region SN
		
		/// <summary>
		/// SNProperty
		/// </summary>
		[Required]
		[Label("SN")]
		public static readonly Property<string> SNProperty = P<BaseSn>.Register(e => e.SN);

		/// <summary>
		/// SN
		/// </summary>
		public string SN
		{
			get { return GetProperty(SNProperty); }
			set { SetProperty(SNProperty, value); }
		}

		#endregion


		#region 数量
		
        /// <summary>
		/// 数量Property
		/// </summary>
		[Required]
		[Label("数量")]
		public static readonly Property<decimal> QtyProperty = P<BaseSn>.Register(e => e.Qty);

		/// <summary>
		/// 数量
		/// </summary>
		public decimal Qty
		{
			// Qty is a required decimal, and nothing here limits its range, so zero, negative or
			// fractional values are not rejected by this class.
			get { return GetProperty(QtyProperty); }
			set { SetProperty(QtyProperty, value); }
		}

		#endregion

		#region 来源
		
		/// <summary>
		/// 来源Property
		/// </summary>
		[Label("来源")]
		public static readonly Property<SourceType> SourceTypeProperty = P<BaseSn>.Register(e => e.SourceType);

		/// <summary>
		/// 来源
		/// </summary>
		public SourceType SourceType
		{
			get { return GetProperty(SourceTypeProperty); }
			set { SetProperty(SourceTypeProperty, value); }
		}

		#endregion

		#region 物料
		
		/// <summary>
		/// 物料Id
		/// </summary>
		public static readonly IRefIdProperty ItemIdProperty = P<BaseSn>.RegisterRefId(e => e.ItemId);

		/// <summary>
		/// 物料
		/// </summary>
		public double ItemId
		{
			// ItemId is stored as a double key, and ItemProperty is registered against
			// ItemIdProperty, so Item and ItemId read and write the same stored reference.
			get { return GetRefId(ItemIdProperty); }
			set { SetRefId(ItemIdProperty, value); }
		}

		/// <summary>
		/// 物料Property
		/// </summary>
		public static readonly RefEntityProperty<Items.Item> ItemProperty = P<BaseSn>.RegisterRef(e => e.Item, ItemIdProperty);
		/// <summary>
		/// 物料
		/// </summary>
		public Items.Item Item
		{
			get { return GetRefEntity(ItemProperty); }
			set { SetRefEntity(ItemProperty, value); }
		}

		/// <summary>
		/// 物料编码Property
		/// </summary>
		[Label("物料编码")]
		public static readonly Property<string> ItemCodeProperty = P<BaseSn>.RegisterView(e => e.ItemCode, p => p.Item.Code);

		/// <summary>
		/// 物料编码
		/// </summary>
		public string ItemCode
		{
			// A read-only view value taken along the path Item.Code; it has no setter, so changing
			// it means changing the referenced Item.
			get { return GetProperty(ItemCodeProperty); }
		}

		/// <summary>
		/// 物料名称Property
		/// </summary>
		[Label("物料名称")]
		public static readonly Property<string> ItemNameProperty = P<BaseSn>.RegisterView(e => e.ItemName, p => p.Item.Name); 


		/// <summary>
		/// 物料名称
		/// </summary>
		public string ItemName
		{
			get { return GetProperty(ItemNameProperty); }
		}

		/// <summary>
		/// 规格型号Property
		/// </summary>
		[Label("规格型号")]
		public static readonly Property<string> ItemSpecificationModelProperty = P<BaseSn>.RegisterView(e => e.ItemSpecificationModel, p => p.Item.SpecificationModel);

		/// <summary>
		/// 规格型号
		/// </summary>
		public string ItemSpecificationModel
		{
			get { return GetProperty(ItemSpecificationModelProperty); }
		}

		/// <summary>
		/// 单位名称Property
		/// </summary>
		[Label("单位名称")]
		public static readonly Property<string> ItemUnitNameProperty = P<BaseSn>.RegisterView(e => e.ItemUnitName, p => p.Item.Unit.Name);

		/// <summary>
		/// 单位名称
		/// </summary>
		public string ItemUnitName
		{
			// Goes two references deep, from Item to its Unit, so a name comes back only when both
			// links are set.
			get { return GetProperty(ItemUnitNameProperty); }
		}

		#endregion
	}
}
