/*
 * Defines a stored record, mapped to its own table, that ties one process tech order to an item
 * and a main material, with a replacement group label and two free-text extension fields. The
 * reference properties each pair an id property with an entity property. Setting either one sets
 * the same link. Read-only view properties pull the production order id from the referenced order,
 * and the item's name, specification model and extension flag from the referenced item, so they
 * track those records rather than being stored here. The config class at the end maps the table
 * and all properties, then enables phantoms on the same metadata.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.Resources;

namespace CYVIVO.APS.ProcessTechOrders
{
	/// <summary>
    /// 制程工艺单组合替代
	/// </summary>
	[Serializable]
	[RootEntity]
	[Label("制程工艺单组合替代")]
	public class OrderCombinationReplate : DataEntity
	{
		#region 属性

        /// <summary>
		/// 替代组
		/// </summary>
		[Label("替代组")]
		public static readonly new Property<string> ReplateGroupProperty = P<OrderCombinationReplate>.Register(e => e.ReplateGroup);
		/// <summary>
		/// 替代组
		/// </summary>
		public String ReplateGroup
		{
			// Plain stored string. The empty-string and null cases are left to the property
			// framework.
			get { return GetProperty(ReplateGroupProperty); }
			set { this.SetProperty(ReplateGroupProperty, value); }
		}
		
        /// <summary>
		/// 组合替代ID
		/// </summary>
		public static readonly IRefIdProperty ProcessTechOrderIdProperty = P<OrderCombinationReplate>.RegisterRefId(e => e.ProcessTechOrderId);
		/// <summary>
		/// 组合替代
		/// </summary>
		public static readonly RefEntityProperty<ProcessTechOrder> ProcessTechOrderProperty = P<OrderCombinationReplate>.RegisterRef(e => e.ProcessTechOrder, ProcessTechOrderIdProperty);

		/// <summary>
		/// 组合替代ID
		/// </summary>
		public double ProcessTechOrderId
		{
			// The raw reference id comes back untyped and is cast to double, matching the double
			// key type used by every reference on this entity.
			get { return (double)GetRefId(ProcessTechOrderIdProperty); }
			// Shares its id property with ProcessTechOrderProperty, which is registered against
			// it. Changing the id here redirects the entity reference below.
			set { SetRefId(ProcessTechOrderIdProperty, value); }
		}

		/// <summary>
		/// 生产订单Id（取自制程工艺单）
		/// </summary>
		[Label("生产订单")]
		public static readonly Property<double> ProductOrderIdProperty = P<OrderCombinationReplate>.RegisterView(e => e.ProductOrderId, p => p.ProcessTechOrder.ProductOrderId);
		/// <summary>
		/// No setter: the value is resolved through ProcessTechOrder.ProductOrderId, so it changes
		/// when the linked order changes.
		/// </summary>
		public double ProductOrderId
		{
			get { return GetProperty(ProductOrderIdProperty); }
		}
		
		/// <summary>
		/// 组合替代
		/// </summary>
		public ProcessTechOrder ProcessTechOrder
		{
			get { return GetRefEntity(ProcessTechOrderProperty); }
			// Goes through the same id/entity pair as ProcessTechOrderId, so assigning an entity
			// also updates that id.
			set { SetRefEntity(ProcessTechOrderProperty, value); }
		}
		
        /// <summary>
		/// 物料编号
		/// </summary>
		[Label("物料编号")]
		public static readonly IRefIdProperty ItemIdProperty = P<OrderCombinationReplate>.RegisterRefId(e => e.ItemId);
		/// <summary>
		/// 物料编号
		/// </summary>
		public static readonly RefEntityProperty<Item> ItemProperty = P<OrderCombinationReplate>.RegisterRef(e => e.Item, ItemIdProperty);

		/// <summary>
		/// 物料编号ID
		/// </summary>
		public double ItemId
		{
			// Cast to double like the other reference ids. Item and MainMaterial use separate id
			// properties, so they may point to different items.
			get { return (double)GetRefId(ItemIdProperty); }
			set { SetRefId(ItemIdProperty, value); }
		}
		
		/// <summary>
		/// 物料编号
		/// </summary>
		public Item Item
		{
			get { return GetRefEntity(ItemProperty); }
			// Sets the link that ItemName, ItemSpecificationModel and ItemEnableExtendProperty
			// read through.
			set { SetRefEntity(ItemProperty, value); }
		}
		
        /// <summary>
		/// 主料编号
		/// </summary>
		[Label("主料编号")]
		public static readonly IRefIdProperty MainMaterialIdProperty = P<OrderCombinationReplate>.RegisterRefId(e => e.MainMaterialId);
		/// <summary>
		/// 主料编号
		/// </summary>
		public static readonly RefEntityProperty<Item> MainMaterialProperty = P<OrderCombinationReplate>.RegisterRef(e => e.MainMaterial, MainMaterialIdProperty);

		/// <summary>
		/// 主料编号ID
		/// </summary>
		public double MainMaterialId
		{
			get { return (double)GetRefId(MainMaterialIdProperty); }
			// Independent of ItemId. Setting the main material never changes the item link.
			set { SetRefId(MainMaterialIdProperty, value); }
		}
		
		/// <summary>
		/// 主料编号
		/// </summary>
		public Item MainMaterial
		{
			get { return GetRefEntity(MainMaterialProperty); }
			set { SetRefEntity(MainMaterialProperty, value); }
		}
		
        /// <summary>
		/// 扩展属性
		/// </summary>
		[Label("扩展属性")]
		public static readonly new Property<string> ItemExtPropProperty = P<OrderCombinationReplate>.Register(e => e.ItemExtProp);
		/// <summary>
		/// 扩展属性
		/// </summary>
		public String ItemExtProp
		{
			get { return GetProperty(ItemExtPropProperty); }
			// Stored on this row, not read through Item, unlike ItemEnableExtendProperty.
			set { this.SetProperty(ItemExtPropProperty, value); }
		}
		
        /// <summary>
		/// 扩展属性值
		/// </summary>
		[Label(" 扩展属性值")]
		public static readonly new Property<string> ItemExtPropNameProperty = P<OrderCombinationReplate>.Register(e => e.ItemExtPropName);
		/// <summary>
		/// 扩展属性值
		/// </summary>
		public String ItemExtPropName
		{
			get { return GetProperty(ItemExtPropNameProperty); }
			// Also a plain stored string, kept beside ItemExtProp.
			set { this.SetProperty(ItemExtPropNameProperty, value); }
		}
		
        /// <summary>
		/// EnableExtendProperty [物料_启用扩展属性]
		/// </summary>
		public static readonly Property<bool> ItemEnableExtendPropertyProperty = P<OrderCombinationReplate>.RegisterView(e => e.ItemEnableExtendProperty, p => p.Item.EnableExtendProperty);
		/// <summary>
		/// EnableExtendProperty [物料_启用扩展属性]
		/// </summary>
		public bool ItemEnableExtendProperty
		{
			// Read through Item.EnableExtendProperty via the view registration rather than from a
			// column of its own.
			get { return GetProperty(ItemEnableExtendPropertyProperty); }
			set { SetProperty(ItemEnableExtendPropertyProperty, value); }
		}
		
        /// <summary>
		/// 物料名称
		/// </summary>
		[Label("物料名称")]
		public static readonly Property<string> ItemNameProperty = P<OrderCombinationReplate>.RegisterView(e => e.ItemName, p => p.Item.Name);
		/// <summary>
		/// 物料名称
		/// </summary>
		public string ItemName
		{
			// Read-only; taken from the linked item's Name.
			get { return GetProperty(ItemNameProperty); }
		}
		
        /// <summary>
		/// 规格型号
		/// </summary>
		[Label("规格型号")]
		public static readonly Property<string> ItemSpecificationModelProperty = P<OrderCombinationReplate>.RegisterView(e => e.ItemSpecificationModel, p => p.Item.SpecificationModel);
		/// <summary>
		/// 规格型号
		/// </summary>
		public string ItemSpecificationModel
		{
			// Read-only; taken from the linked item's SpecificationModel.
			get { return GetProperty(ItemSpecificationModelProperty); }
		}
		
		#endregion 属性
	}
	
	/// <summary>
	/// Registers the table mapping and metadata options for OrderCombinationReplate.
	/// </summary>
	internal class OrderCombinationReplateConfig : EntityConfig<OrderCombinationReplate>
	{
		protected override void ConfigMeta()
		{
			// MapAllProperties maps every property registered on the entity, including the views,
			// to APS_ORDER_COM_REPLATE.
			this.Meta.MapTable("APS_ORDER_COM_REPLATE").MapAllProperties();
            // Runs after mapping so it applies to the metadata just configured.
            EntityMetaPhantomExtension.EnablePhantoms(this.Meta);
		}
	}
}
