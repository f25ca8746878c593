/*
 * Stores one per-item weight setting for base-fabric auxiliary material: a linked item, an
 * optional supplier, a required auxiliary type, a standard weight with maximum and minimum values,
 * and a remark. Each value is held in a registered managed property that is read and written
 * through GetProperty and SetProperty. Each reference entity property is registered against its id
 * property, so the id and the entity describe one link. Three getter-only view properties pull
 * descriptions and the item group name through those links. The config class maps everything to
 * the Bottom_Buckle_Weight table and allows only one record per item.
 */
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel;
using System.Data.Common;
using System.Linq.Expressions;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Services;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Items;
using CYVIVO.Common;
using CYVIVO.Common.ImportHelper;
using System.Data.SqlClient;
using System.ComponentModel.DataAnnotations.Schema;
using CYVIVO.Domain.Validation;
using System.Xml.Serialization;
using CYVIVO.CSM.Suppliers;
using NotMappedAttribute = CYVIVO.Domain.NotMappedAttribute;


namespace CYVIVO.WMS.BottomBuckleWeights
{
    /// <summary>
    /// 底布辅材扣重配置
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label(@"底布辅材扣重配置")]
    public class BottomBuckleWeight : DataEntity
    {
        #region Definition 物料编码

        /// <summary>
        /// Ids are registered as double, so ItemId is exposed as double? and a null id means no
        /// item is linked.
        /// </summary>
        [Label(@"物料编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<BottomBuckleWeight>.RegisterRefId<double>(e => e.ItemId);
        /// <summary>
        /// Registered on top of ItemIdProperty, so the Item getter and setter work through the same
        /// link as ItemId rather than a separate column.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<BottomBuckleWeight>.RegisterRef<CYVIVO.Items.Item>(e => e.Item, ItemIdProperty);
        /// <summary>
        /// This attribute applies to the ItemId property below, not to the static fields above it.
        /// </summary>
        [Aggregation]
        
        	
		/// <summary>
		/// 物料编码
        /// </summary>
        public double? ItemId
        {
            // GetRefNullableId returns the raw stored id, and the cast turns it into double?.
            get { return (double?)GetRefNullableId(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, value);  }
        }
        
        /// <summary>
        /// Marked NotMapped so that only ItemId is persisted; the entity is reached through
        /// ItemProperty, which is registered on the id.
        /// </summary>
        [NotMapped]
        public CYVIVO.Items.Item Item
        {
            get { return GetRefEntity<CYVIVO.Items.Item>(ItemProperty); }
            set { SetRefEntity(ItemProperty, value);  }
        }
        
        #endregion
        #region Definition 规格型号

        [Label(@"规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<BottomBuckleWeight>.Register<string>(e => e.SpecificationModel);
        /// <summary>
        /// 规格型号
        /// </summary>
        public string SpecificationModel
        {
            get { return GetProperty<string>(SpecificationModelProperty); }
            set { this.SetProperty(SpecificationModelProperty, value); }
        }
        #endregion
        #region Definition 单位

        [Label(@"单位")]
        public static readonly Property<string> UnitProperty = P<BottomBuckleWeight>.Register<string>(e => e.Unit);
        /// <summary>
        /// 单位
        /// </summary>
        public string Unit
        {
            get { return GetProperty<string>(UnitProperty); }
            set { this.SetProperty(UnitProperty, value); }
        }
        #endregion
        #region Definition 供应商编码

        /// <summary>
        /// Same id and entity pairing as the item link; no validation rule is declared for the
        /// supplier, so it may stay unset.
        /// </summary>
        [Label(@"供应商编码")]
        public static readonly IRefIdProperty SupplierIdProperty = P<BottomBuckleWeight>.RegisterRefId<double>(e => e.SupplierId);
        public static readonly RefEntityProperty<CYVIVO.CSM.Suppliers.Supplier> SupplierProperty = P<BottomBuckleWeight>.RegisterRef<CYVIVO.CSM.Suppliers.Supplier>(e => e.Supplier, SupplierIdProperty);
        [Aggregation]
        
        	
		/// <summary>
		/// 供应商编码
        /// </summary>
        public double? SupplierId
        {
            get { return (double?)GetRefNullableId(SupplierIdProperty); }
            set { SetRefNullableId(SupplierIdProperty, value);  }
        }
        
        [NotMapped]
        public CYVIVO.CSM.Suppliers.Supplier Supplier
        {
            get { return GetRefEntity<CYVIVO.CSM.Suppliers.Supplier>(SupplierProperty); }
            set { SetRefEntity(SupplierProperty, value);  }
        }
        
        #endregion
        #region Definition 辅料大类

        /// <summary>
        /// AssistType is the only field marked Required here, and the importer throws before saving
        /// when the text is not a known label.
        /// </summary>
        [Required]
        [Label(@"辅料大类")]
        public static readonly Property<AssistTypeEnum?> AssistTypeProperty = P<BottomBuckleWeight>.Register<AssistTypeEnum?>(e => e.AssistType);
        /// <summary>
        /// 辅料大类
        /// </summary>
        public AssistTypeEnum? AssistType
        {
            get { return GetProperty<AssistTypeEnum?>(AssistTypeProperty); }
            set { this.SetProperty(AssistTypeProperty, value); }
        }
        #endregion
        #region Definition 标准重量

        /// <summary>
        /// StandWeight, MaxValue and MinValue are nullable decimals, and the importer assigns them
        /// only when all three parse.
        /// </summary>
        [Label(@"标准重量")]
        public static readonly Property<decimal?> StandWeightProperty = P<BottomBuckleWeight>.Register<decimal?>(e => e.StandWeight);
        /// <summary>
        /// 标准重量
        /// </summary>
        public decimal? StandWeight
        {
            get { return GetProperty<decimal?>(StandWeightProperty); }
            set { this.SetProperty(StandWeightProperty, value); }
        }
        #endregion
        #region Definition 最大值

        [Label(@"最大值")]
        public static readonly Property<decimal?> MaxValueProperty = P<BottomBuckleWeight>.Register<decimal?>(e => e.MaxValue);
        /// <summary>
        /// 最大值
        /// </summary>
        public decimal? MaxValue
        {
            get { return GetProperty<decimal?>(MaxValueProperty); }
            set { this.SetProperty(MaxValueProperty, value); }
        }
        #endregion
        #region Definition 最小值

        [Label(@"最小值")]
        public static readonly Property<decimal?> MinValueProperty = P<BottomBuckleWeight>.Register<decimal?>(e => e.MinValue);
        /// <summary>
        /// 最小值
        /// </summary>
        public decimal? MinValue
        {
            get { return GetProperty<decimal?>(MinValueProperty); }
            set { this.SetProperty(MinValueProperty, value); }
        }
        #endregion
        #region Definition 备注

        [Label(@"备注")]
        public static readonly Property<string> RemarkProperty = P<BottomBuckleWeight>.Register<string>(e => e.Remark);
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return GetProperty<string>(RemarkProperty); }
            set { this.SetProperty(RemarkProperty, value); }
        }
        #endregion
        #region Definition 物料描述

        /// <summary>
        /// View property: it has only a getter, and its value comes from the linked Item's
        /// Description, owned by ItemId according to the View attribute.
        /// </summary>
        [Label(@"物料描述")]
        public static readonly Property<string> ItemDescriptionProperty = P<BottomBuckleWeight>.RegisterView<string>(e => e.ItemDescription, p => p.Item.Description);
        [View("Item",SingleProperty="Description",  Owner="ItemId", Name="Item")]
        public string ItemDescription
        {
            get { return GetProperty<string>(ItemDescriptionProperty); }
        }
        #endregion
        #region Definition 物料组

        /// <summary>
        /// Follows two links, from Item to its ItemGroup, and yields the group's Name.
        /// </summary>
        [Label(@"物料组")]
        public static readonly Property<string> ItemGroupProperty = P<BottomBuckleWeight>.RegisterView<string>(e => e.ItemGroup, p => p.Item.ItemGroup.Name);
        [View("Item.ItemGroup",SingleProperty="Name",  Owner="ItemId", Name="Item.ItemGroup")]
        public string ItemGroup
        {
            get { return GetProperty<string>(ItemGroupProperty); }
        }
        #endregion
        #region Definition 供应商描述

        /// <summary>
        /// Mirrors ItemDescription, but goes through the Supplier link owned by SupplierId.
        /// </summary>
        [Label(@"供应商描述")]
        public static readonly Property<string> SupplierDescriptionProperty = P<BottomBuckleWeight>.RegisterView<string>(e => e.SupplierDescription, p => p.Supplier.Description);
        [View("Supplier",SingleProperty="Description",  Owner="SupplierId", Name="Supplier")]
        public string SupplierDescription
        {
            get { return GetProperty<string>(SupplierDescriptionProperty); }
        }
        #endregion


    }

    #region EntityConfig
    /// <summary>
    /// Holds the storage and rule setup for BottomBuckleWeight: ConfigMeta declares table mapping
    /// and AddValidations declares rules.
    /// </summary>
    internal class BottomBuckleWeightConfig : EntityConfig<BottomBuckleWeight>
    {
        protected override void ConfigMeta()
        {


            // Maps every registered property to the Bottom_Buckle_Weight table before the
            // single-column override below.
            Meta.MapTable("Bottom_Buckle_Weight").MapAllProperties();
            // Sets the Remark column length to 500, the same figure the importer passes for the 备注
            // column.
            Meta.Property(BottomBuckleWeight.RemarkProperty).MapColumn().HasLength(500);
            Meta.EnablePhantoms();





        }
        protected override void AddValidations(IValidationDeclarer rules)
        {
            // ItemId must be set; together with the next rule, this makes the item the record's
            // unique key.
            rules.Add(BottomBuckleWeight.ItemIdProperty, new RequiredRule());
			// NotDuplicateRule over ItemId alone rejects a second record for the same item. For
			// that reason the importer looks up and updates an existing record instead of always
			// adding a new one.
			rules.AddRule( new CYVIVO.Domain.Validation.NotDuplicateRule()
			{
				Properties = {BottomBuckleWeight.ItemIdProperty},
			MessageBuilder = (e) => {return "物料不能重复添加".L10N();}
			});
            // Base rules are added after the item rules.
            base.AddValidations(rules);
        }
    }
    #endregion
}
