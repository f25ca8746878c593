/*
 * Child entity for one reel (its Sn, labelled RID) under an IQC inspection. It records the parent
 * inspection, the enclosing package code, the item, a quantity and a destructive-inspection flag.
 * Every value is held in a registered managed property rather than a field. Each reference is a
 * pair: an id property, and an entity property registered against that id, so the entity resolves
 * through the stored id. AsnIqcInspectionReelIdConfig maps every property to table ASN_IQC_REELID.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Common;
using CYVIVO.Packages;
using CYVIVO.Core.Labels;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Resources.Employees;
using CYVIVO.Warehouses;
using CYVIVO.ManagedProperty;
using CYVIVO.CSM.Customers;
using CYVIVO.ObjectModel;
using CYVIVO.Inventory;
using CYVIVO.Items;

namespace CYVIVO.WMS.Receipt
{
	/// <summary>
	/// Marked ChildEntity, and the inspection reference is registered as ReferenceType.Parent, so
	/// each row sits under one AsnIqcInspection.
	/// </summary>
	[Serializable]
	[ChildEntity]
	[Label("IQC检验ReelId")]
	public class AsnIqcInspectionReelId: DataEntity
	{

		/// <summary>
		/// 属性： Reference对象IQC检验单的Id
		/// </summary>
		[Label("IQC检验单")]
		public static readonly IRefIdProperty AsnIqcInspectionIdProperty = P<AsnIqcInspectionReelId>.RegisterRefId<double>(e => e.AsnIqcInspectionId, ReferenceType.Parent);	

		/// <summary>
		/// 获取和设置 IQC检验单的Id
		/// </summary>
		public double AsnIqcInspectionId 
		{
			// Parent inspection id, held in AsnIqcInspectionIdProperty; the AsnIqcInspection
			// property below is registered against this same id property.
			get{return GetRefId(AsnIqcInspectionIdProperty);}
			set{SetRefId(AsnIqcInspectionIdProperty, value);}	
		}
		
		
		/// <summary>
		/// 属性： Reference对象IQC检验单
		/// </summary>
		public static readonly RefEntityProperty<AsnIqcInspection> AsnIqcInspectionProperty
             = P<AsnIqcInspectionReelId>.RegisterRef(e => e.AsnIqcInspection, AsnIqcInspectionIdProperty);	

		/// <summary>
		/// 获取和设置 IQC检验单
		/// </summary>
		public AsnIqcInspection AsnIqcInspection
		{
			// Resolves the parent inspection through the id in AsnIqcInspectionIdProperty, which
			// RegisterRef bound it to.
			get { return GetRefEntity<AsnIqcInspection>(AsnIqcInspectionProperty);}
			set { SetRefEntity(AsnIqcInspectionProperty, value);}
		}
		
		/// <summary>
		/// 属性： 上级条码
		/// </summary>
		[Label("上级条码")]
		public static readonly Property<string> PackageNoProperty = P<AsnIqcInspectionReelId>.Register(e => e.PackageNo);

		/// <summary>
		/// 获取和设置 上级条码
		/// </summary>	
		public string PackageNo
		{
			// Code of the enclosing package, stored as plain text rather than as a reference.
			get {return GetProperty(PackageNoProperty);}
			set {this.SetProperty(PackageNoProperty, value);}
		}
		
		/// <summary>
		/// 属性： Reference对象物料的Id
		/// </summary>
		public static readonly IRefIdProperty ItemIdProperty = P<AsnIqcInspectionReelId>.RegisterRefId<double>(e => e.ItemId, ReferenceType.Logic);	

		/// <summary>
		/// 获取和设置 物料的Id
		/// </summary>
		public double ItemId 
		{
			// Item id, registered as ReferenceType.Logic rather than Parent like the inspection
			// link.
			get{return GetRefId(ItemIdProperty);}
			set{SetRefId(ItemIdProperty, value);}	
		}
		
		
		/// <summary>
		/// 属性： Reference对象物料
		/// </summary>
		public static readonly RefEntityProperty<Item> ItemProperty
             = P<AsnIqcInspectionReelId>.RegisterRef(e => e.Item, ItemIdProperty);	

		/// <summary>
		/// 获取和设置 物料
		/// </summary>
		public Item Item
		{
			// Resolves the item through the id held in ItemIdProperty.
			get { return GetRefEntity<Item>(ItemProperty);}
			set { SetRefEntity(ItemProperty, value);}
		}
		
		/// <summary>
		/// 属性： 物料编码
		/// </summary>
		[Label("物料编码")]
		public static readonly Property<string> ItemCodeProperty = P<AsnIqcInspectionReelId>.RegisterView(e => e.ItemCode, p => p.Item.Code);

		/// <summary>
		/// 获取和设置 物料编码
		/// </summary>	
		public string ItemCode
		{
			// Registered with RegisterView on the path Item.Code, so the value follows the
			// referenced item's code instead of being a separate stored field.
			get {return GetProperty(ItemCodeProperty);}
			set {this.SetProperty(ItemCodeProperty, value);}
		}
		
		/// <summary>
		/// 属性： RID
		/// </summary>
		[Label("RID")]
		public static readonly Property<string> SnProperty = P<AsnIqcInspectionReelId>.Register(e => e.Sn);

		/// <summary>
		/// 获取和设置 RID
		/// </summary>	
		public string Sn
		{
			// Reel identifier, shown to users under the label RID.
			get {return GetProperty(SnProperty);}
			set {this.SetProperty(SnProperty, value);}
		}
		
		/// <summary>
		/// 属性： 数量
		/// </summary>
		[Label("数量")]
		public static readonly Property<decimal> QtyProperty = P<AsnIqcInspectionReelId>.Register(e => e.Qty);

		/// <summary>
		/// 获取和设置 数量
		/// </summary>	
		public decimal Qty
		{
			// Decimal keeps fractional quantities exact in base ten.
			get {return GetProperty(QtyProperty);}
			set {this.SetProperty(QtyProperty, value);}
		}
		
		/// <summary>
		/// 属性： 是否破坏性检验
		/// </summary>
		[Label("是否破坏性检验")]
		public static readonly Property<bool> IsBrokenInspProperty = P<AsnIqcInspectionReelId>.Register(e => e.IsBrokenInsp);

		/// <summary>
		/// 获取和设置 是否破坏性检验
		/// </summary>	
		public bool IsBrokenInsp
		{
			// True when this reel's inspection is marked destructive; an unset bool reads as
			// false.
			get {return GetProperty(IsBrokenInspProperty);}
			set {SetProperty(IsBrokenInspProperty, value);}
		}
	}
	
	internal class AsnIqcInspectionReelIdConfig : EntityConfig<AsnIqcInspectionReelId>
	{
		protected override void ConfigMeta()
		{
			// MapAllProperties maps every property registered on the entity to table
			// ASN_IQC_REELID.
			Meta.MapTable("ASN_IQC_REELID").MapAllProperties();
			Meta.EnablePhantoms();
		}
	}
}
