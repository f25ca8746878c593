/*
 * Stores one net-demand material rule: four boolean switches for whether stock, in-process
 * quantity, loss rate and safety stock are considered, an optional product and an optional item
 * (both Item references held by nullable double ids), name properties that follow each reference,
 * and an optional demand type. Every value lives in a managed property registered through
 * P<DemandMaterial> and is read and written through the framework helpers, not backing fields.
 * DemandMaterialConfig maps the properties to one table, and the three Nulll rules check how
 * DemandType, Product and Item may be combined.
 */
using System;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.APS.Common.MrpDatas;
using CYVIVO.APS.Kitting.DemandMaterials.Services;

namespace CYVIVO.APS.Kitting.DemandMaterials
{
    /// <summary>
    /// Root entity whose list queries are described by DemandMaterialCriteria, the type named in
    /// ConditionQueryType.
    /// </summary>
    [Serializable]
    [ConditionQueryType(typeof(DemandMaterialCriteria))]
    [CYVIVO.ObjectModel.LabelAttribute("净需求物料规则")]
    [RootEntity]
    public class DemandMaterial : DataEntity
    {
		[CYVIVO.ObjectModel.LabelAttribute("考虑库存")]
        public static readonly Property<bool> IsConsiderStockProperty = P<DemandMaterial>.Register(e => e.IsConsiderStock);

        /// <summary>
        /// 考虑库存
        /// </summary>
        public bool IsConsiderStock
        {
            get { return GetProperty(IsConsiderStockProperty); }
            set { SetProperty(IsConsiderStockProperty, value); }
        }

		[CYVIVO.ObjectModel.LabelAttribute("考虑在制")]
        public static readonly Property<bool> IsConsiderInProcessProperty = P<DemandMaterial>.Register(e => e.IsConsiderInProcess);

        /// <summary>
        /// 考虑在制
        /// </summary>
        public bool IsConsiderInProcess
        {
            get { return GetProperty(IsConsiderInProcessProperty); }
            set { SetProperty(IsConsiderInProcessProperty, value); }
        }

		[CYVIVO.ObjectModel.LabelAttribute("考虑损耗率")]
        public static readonly Property<bool> IsConsiderLossRateProperty = P<DemandMaterial>.Register(e => e.IsConsiderLossRate);

        /// <summary>
        /// 考虑损耗率
        /// </summary>
        public bool IsConsiderLossRate
        {
            get { return GetProperty(IsConsiderLossRateProperty); }
            set { SetProperty(IsConsiderLossRateProperty, value); }
        }

		[CYVIVO.ObjectModel.LabelAttribute("考虑安全库存")]
        public static readonly Property<bool> IsConsiderSafeStockProperty = P<DemandMaterial>.Register(e => e.IsConsiderSafeStock);

        /// <summary>
        /// 考虑安全库存
        /// </summary>
        public bool IsConsiderSafeStock
        {
            get { return GetProperty(IsConsiderSafeStockProperty); }
            set { SetProperty(IsConsiderSafeStockProperty, value); }
        }

        /// <summary>
        /// Id side of the product reference; ProductProperty below is registered against this id
        /// property, pairing the two.
        /// </summary>
        public static readonly IRefIdProperty ProductIdProperty = P<DemandMaterial>.RegisterRefId(e => e.ProductId, ReferenceType.Normal);

        /// <summary>
        /// 产品ID
        /// </summary>

        public double? ProductId
        {
            // Ids in this model are doubles; the nullable value lets the product stay unset, which
            // DemandMateriaDemandTypeProductNulllRule accepts only when DemandType has a value.
            get
            {return (double?)GetRefNullableId(ProductIdProperty);}
            set
            {SetRefNullableId(ProductIdProperty, value);}
        }

        /// <summary>
        /// The product is an Item, the same entity type as the Item reference below; only the
        /// property that holds it tells the two roles apart.
        /// </summary>
        public static readonly RefEntityProperty<Item> ProductProperty = P<DemandMaterial>.RegisterRef(e => e.Product, ProductIdProperty);

        /// <summary>
        /// 产品
        /// </summary>
        public Item Product
        {
            get
            {return GetRefEntity(ProductProperty);}
            set
            {SetRefEntity(ProductProperty, value);}
        }

        [MaxLength(240)]
		[CYVIVO.ObjectModel.LabelAttribute("产品名称")]
        public static readonly Property<string> ProductNameProperty = P<DemandMaterial>.RegisterView(e => e.ProductName, p => p.Product.Name);

        /// <summary>
        /// 产品名称
        /// </summary>
        public string ProductName
        {
            get { return GetProperty(ProductNameProperty); }
            set { SetProperty(ProductNameProperty, value); }
        }

        /// <summary>
        /// Id side of the item reference, paired with ItemProperty the same way ProductId pairs
        /// with Product.
        /// </summary>
        public static readonly IRefIdProperty ItemIdProperty = P<DemandMaterial>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);

        /// <summary>
        /// 物料ID
        /// </summary>

        public double? ItemId
        {
            get
            {return (double?)GetRefNullableId(ItemIdProperty);}
            set
            {SetRefNullableId(ItemIdProperty, value);}
        }

        public static readonly RefEntityProperty<Item> ItemProperty = P<DemandMaterial>.RegisterRef(e => e.Item, ItemIdProperty);

        /// <summary>
        /// 物料
        /// </summary>
        public Item Item
        {
            get
            {return GetRefEntity(ItemProperty);}
            set
            {SetRefEntity(ItemProperty, value);}
        }

        [MaxLength(240)]
		[CYVIVO.ObjectModel.LabelAttribute("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<DemandMaterial>.RegisterView(e => e.ItemName, p => p.Item.Name);

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

		[CYVIVO.ObjectModel.LabelAttribute("需求类型")]
        public static readonly Property<DemandType?> DemandTypeProperty = P<DemandMaterial>.Register(e => e.DemandType);

        /// <summary>
        /// 需求类型
        /// </summary>
        public DemandType? DemandType
        {
            get { return GetProperty(DemandTypeProperty); }
            set { SetProperty(DemandTypeProperty, value); }
        }
    }

    internal class DemandMaterialConfig : EntityConfig<DemandMaterial>
    {
        protected override void ConfigMeta()
        {

			// MapAllProperties maps every registered property onto APS_DEMAND_MATERIAL, so a
			// property added to the entity is mapped without being listed here.
			Meta.MapTable("APS_DEMAND_MATERIAL").MapAllProperties();

            Meta.EnablePhantoms();
        }
    }
}
