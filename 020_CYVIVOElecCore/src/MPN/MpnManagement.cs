/*
 * Defines the MPN record that links a manufacturer part number to an item and a supplier, stored
 * in the MPN_MANAGEMENT table. Item and supplier are held as reference ids with matching entity
 * references. Five read-only view properties expose the referenced item's code, name and
 * specification and the supplier's code and name. NpmNotDuplicateRule keys uniqueness on supplier
 * plus MPN, and the config maps every registered property to a column and calls EnablePhantoms on
 * the entity metadata.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Core;
using CYVIVO.Core.Common;
using CYVIVO.Services;
using CYVIVO.Localization;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Elec.Core;

namespace CYVIVO.Elec.Core.MPN
{
	[RootEntity]
	[ConditionQueryType(typeof(MpnManagementCriteria))]
	[Label("MPN管理")]
	[Serializable]
	public class MpnManagement : DataEntity
	{
		/// <summary>
		/// Marked required, so a record fails validation without an MPN value.
		/// </summary>
		[Label("MPN")]
		[Required]
		public static readonly Property<string> MpnProperty = P<MpnManagement>.Register(e => e.Mpn);
		public string Mpn
		{
			get { return GetProperty(MpnProperty); }
			set { this.SetProperty(MpnProperty, value); }
		}

		/// <summary>
		/// ItemId and SupplierId are Normal references, not Parent links, so a record stands as its
		/// own root rather than as a child of Item or Supplier.
		/// </summary>
		[Label("物料")]
		public static readonly IRefIdProperty ItemIdProperty = P<MpnManagement>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
		public double ItemId
		{
			get { return (double)GetRefId(ItemIdProperty); }
			set { SetRefId(ItemIdProperty, value); }
		}
		public static readonly RefEntityProperty<Item> ItemProperty = P<MpnManagement>.RegisterRef(e => e.Item, ItemIdProperty);
		public Item Item
		{
			get { return GetRefEntity(ItemProperty); }
			set { SetRefEntity(ItemProperty, value); }
		}

		[Label("供应商")]
		public static readonly IRefIdProperty SupplierIdProperty = P<MpnManagement>.RegisterRefId(e => e.SupplierId, ReferenceType.Normal);
		public double SupplierId
		{
			get { return (double)GetRefId(SupplierIdProperty); }
			set { SetRefId(SupplierIdProperty, value); }
		}
		public static readonly RefEntityProperty<Supplier> SupplierProperty = P<MpnManagement>.RegisterRef(e => e.Supplier, SupplierIdProperty);
		public Supplier Supplier
		{
			get { return GetRefEntity(SupplierProperty); }
			set { SetRefEntity(SupplierProperty, value); }
		}

		/// <summary>
		/// View properties have no setter. Their values come through the Item or Supplier reference
		/// path and are filled by loading with view properties, as the controller's queries
		/// request.
		/// </summary>
		[Label("物料编码")]
		public static readonly Property<string> ItemCodeProperty = P<MpnManagement>.RegisterView(e => e.ItemCode, p => p.Item.Code);
		public string ItemCode
		{
			get { return GetProperty(ItemCodeProperty); }
		}

		[Label("物料名称")]
		public static readonly Property<string> ItemNameProperty = P<MpnManagement>.RegisterView(e => e.ItemName, p => p.Item.Name);
		public string ItemName
		{
			get { return GetProperty(ItemNameProperty); }
		}
		
		[Label("规格型号")]
		public static readonly Property<string> SpecificationModelProperty = P<MpnManagement>.RegisterView(e => e.SpecificationModel, p => p.Item.SpecificationModel);
		public string SpecificationModel
		{
			get { return GetProperty(SpecificationModelProperty); }
		}

		[Label("供应商编码")]
		public static readonly Property<string> SupplierCodeProperty = P<MpnManagement>.RegisterView(e => e.SupplierCode, p => p.Supplier.Code);
		public string SupplierCode
		{
			get { return GetProperty(SupplierCodeProperty); }
		}

		[Label("供应商名称")]
		public static readonly Property<string> SupplierNameProperty = P<MpnManagement>.RegisterView(e => e.SupplierName, p => p.Supplier.Name);
		public string SupplierName
		{
			get { return GetProperty(SupplierNameProperty); }
		}
	}
	internal class MpnManagementConfig : EntityConfig<MpnManagement>
	{
		protected override void ConfigMeta()
		{
			this.Meta.MapTable("MPN_MANAGEMENT").MapAllProperties();
			EntityMetaPhantomExtension.EnablePhantoms(this.Meta);

		}
	}


	/// <summary>
	/// Uniqueness is checked on the pair SupplierId and Mpn. MPN ABC under supplier 1 and again
	/// under supplier 2 is accepted, while a second ABC under supplier 1 is rejected with the
	/// localized message.
	/// </summary>
	[DisplayName("相同供应商下不允许MPN重复")]
	[Description("相同供应商下不允许MPN重复")]
	public class NpmNotDuplicateRule : NotDuplicateRule<MpnManagement>
	{
		public NpmNotDuplicateRule()
		{
			Properties.Add(MpnManagement.SupplierIdProperty);
			Properties.Add(MpnManagement.MpnProperty);
			MessageBuilder = e => "相同供应商下不允许MPN重复。".L10N();
		}
	}
}
