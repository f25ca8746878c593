/*
 * Declares the BOM detail child entity, one component line of a ProductBom. It has a parent
 * reference to the BOM registered with ReferenceType.Parent, a required component Item, and
 * optional unit and process-segment references. Read-only view values are pulled through Item and
 * ProcessSegment. Its own stored values are the unit quantity, loss rate, split flag,
 * extension-property texts, remark and a JSON text, and it owns child lists of property values and
 * alternatives. ProductBomDetailConfig maps it to PRODUCT_BOM_DETAIL, and
 * ProductBomController.ValidateSumit checks ItemId and UnitQty before save. ProcessSegment is
 * taken from the resources namespace through a using alias.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using ProcessSegment = CYVIVO.Resources.ProcessSegments.ProcessSegment;

namespace CYVIVO.Items
{
    /// <summary>
    /// 实体类--产品BOM明细（子件）
    /// </summary>
    [ChildEntity]
    [CriteriaQuery]
    [Label("产品BOM明细")]
    [DisplayMember(nameof(ItemCode))]
    [Serializable]
    public class ProductBomDetail : DataEntity
    {
        /// <summary>
        ///  产品BOM Property
        /// </summary>
        [Label("产品BOM")]
        public static readonly IRefIdProperty ProductBomIdProperty = P<ProductBomDetail>.RegisterRefId(e => e.ProductBomId, ReferenceType.Parent);
        /// <summary>
        /// 产品BOM
        /// </summary>
        public static readonly RefEntityProperty<ProductBom> ProductBomProperty = P<ProductBomDetail>.RegisterRef(e => e.ProductBom, ProductBomIdProperty);
        /// <summary>
        /// 产品BOM
        /// </summary>
        public Double ProductBomId
        {
            // Links this row to its header. GetProductBomDetails selects detail rows by this id
            // for a whole set of BOMs.
            get { return GetRefId(ProductBomIdProperty); }
            set { SetRefId(ProductBomIdProperty, value); }
        }
        /// <summary>
        /// 产品BOM
        /// </summary>
        public ProductBom ProductBom
        {
            // Registered on ProductBomIdProperty, so this entity accessor and the id accessor
            // refer to the same parent link.
            get { return GetRefEntity(ProductBomProperty); }
            set { SetRefEntity(ProductBomProperty, value); }
        }

        /// <summary>
        ///  子件物料 Property
        /// </summary>
        [Label("物料")]
        [Required]
        public static readonly IRefIdProperty ItemIdProperty = P<ProductBomDetail>.RegisterRefId(e => e.ItemId);
        /// <summary>
        /// 子件物料
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<ProductBomDetail>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 子件物料
        /// </summary>
        public Double ItemId
        {
            // ValidateSumit throws when this is 0 or less, or when it equals the parent BOM's
            // ProductId, so a product cannot list itself as a component.
            get { return GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        /// <summary>
        /// 子件物料
        /// </summary>
        public Item Item
        {
            // Source of the ItemCode, ItemName, ItemSpecificationModel, ItemUnitName and
            // ItemIsVirtualPart view values below.
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        ///  单位 Property
        /// </summary>
        [Label("单位")]
        public static readonly IRefIdProperty UnitIdProperty = P<ProductBomDetail>.RegisterRefId(e => e.UnitId, ReferenceType.Normal);
        /// <summary>
        /// 单位
        /// </summary>
        public static readonly RefEntityProperty<Unit> UnitProperty = P<ProductBomDetail>.RegisterRef(e => e.Unit, UnitIdProperty);
        /// <summary>
        /// 单位（用量的单位）
        /// </summary>
        public Double? UnitId
        {
            // Nullable, unlike ItemId, so an unset unit reads as null rather than 0. It is read
            // and written through the nullable ref-id accessors.
            get { return GetRefNullableId(UnitIdProperty); }
            set { SetRefNullableId(UnitIdProperty, value); }
        }
        /// <summary>
        /// 单位
        /// </summary>
        public Unit Unit
        {
            // This is the usage unit chosen on the row. ItemUnitName instead reads the unit held
            // on the Item, so the two can differ.
            get { return GetRefEntity(UnitProperty); }
            set { SetRefEntity(UnitProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<String> ItemCodeProperty = P<ProductBomDetail>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        /// <summary>
        /// 物料编码
        /// </summary>
        public String ItemCode
        {
            // A read-only view of Item.Code. ValidateSumit names the row by it in the quantity
            // error, falling back to the id text when it is null.
            get { return GetProperty(ItemCodeProperty); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<String> ItemNameProperty = P<ProductBomDetail>.RegisterView(e => e.ItemName, p => p.Item.Name);
        /// <summary>
        /// 物料名称
        /// </summary>
        public String ItemName
        {
            // Read through Item.Name, with no setter.
            get { return GetProperty(ItemNameProperty); }
        }

        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<String> ItemSpecificationModelProperty = P<ProductBomDetail>.RegisterView(e => e.ItemSpecificationModel, p => p.Item.SpecificationModel);
        /// <summary>
        /// 规格型号
        /// </summary>
        public String ItemSpecificationModel
        {
            // Read through Item.SpecificationModel, with no setter.
            get { return GetProperty(ItemSpecificationModelProperty); }
        }

        /// <summary>
        /// 单位
        /// </summary>
        [Label("单位")]
        public static readonly Property<String> ItemUnitNameProperty = P<ProductBomDetail>.RegisterView(e => e.ItemUnitName, p => p.Item.Unit.Name);
        /// <summary>
        /// 单位
        /// </summary>
        public String ItemUnitName
        {
            // Follows two references, Item and then its Unit, so it shows the item's own unit
            // rather than UnitId on this row.
            get { return GetProperty(ItemUnitNameProperty); }
        }

        /// <summary>
        /// 是否虚拟件
        /// </summary>
        [Label("是否虚拟件")]
        public static readonly Property<bool> ItemIsVirtualPartProperty = P<ProductBomDetail>.RegisterView(e => e.ItemIsVirtualPart, p => p.Item.IsVirtualPart);
        /// <summary>
        /// 是否虚拟件
        /// </summary>
        public bool ItemIsVirtualPart
        {
            // A non-nullable bool read through Item.IsVirtualPart, with no setter.
            get { return GetProperty(ItemIsVirtualPartProperty); }
        }

        /// <summary>
        ///  工段 Property
        /// </summary>
        [Label("工段")]
        public static readonly IRefIdProperty ProcessSegmentIdProperty = P<ProductBomDetail>.RegisterRefId(e => e.ProcessSegmentId);
        /// <summary>
        /// 工段
        /// </summary>
        public static readonly RefEntityProperty<ProcessSegment> ProcessSegmentProperty = P<ProductBomDetail>.RegisterRef(e => e.ProcessSegment, ProcessSegmentIdProperty);
        /// <summary>
        /// 工段
        /// </summary>
        public Double? ProcessSegmentId
        {
            // An optional link; null means no process segment is set on this row.
            get { return GetRefNullableId(ProcessSegmentIdProperty); }
            set { SetRefNullableId(ProcessSegmentIdProperty, value); }
        }
        /// <summary>
        /// 工段
        /// </summary>
        public ProcessSegment ProcessSegment
        {
            // Registered on ProcessSegmentIdProperty, so this entity and the nullable id address
            // the same link.
            get { return GetRefEntity(ProcessSegmentProperty); }
            set { SetRefEntity(ProcessSegmentProperty, value); }
        }

        /// <summary>
        /// 工段
        /// </summary>
        [Label("工段")]
        public static readonly Property<String> ProcessSegmentNameProperty = P<ProductBomDetail>.RegisterView(e => e.ProcessSegmentName, p => p.ProcessSegment.Name);
        /// <summary>
        /// 工段
        /// </summary>
        public String ProcessSegmentName
        {
            // Read through ProcessSegment.Name, with no setter.
            get { return GetProperty(ProcessSegmentNameProperty); }
        }

        /// <summary>
        ///  单位用量 Property
        /// </summary>
        [Label("单位用量")]
        public static readonly Property<decimal> UnitQtyProperty = P<ProductBomDetail>.Register(e => e.UnitQty);
        /// <summary>
        /// 单位用量：每个产品耗用的子件数量
        /// </summary>
        public decimal UnitQty
        {
            // ValidateSumit requires a value above 0, so 0 and negatives are rejected. Being
            // decimal, fractional quantities such as 0.25 stay exact.
            get { return GetProperty(UnitQtyProperty); }
            set { SetProperty(UnitQtyProperty, value); }
        }

        /// <summary>
        ///  损耗率 Property
        /// </summary>
        [Label("损耗率")]
        public static readonly Property<decimal?> LossRateProperty = P<ProductBomDetail>.Register(e => e.LossRate);
        /// <summary>
        /// 损耗率
        /// </summary>
        public decimal? LossRate
        {
            // Nullable, so an unset loss rate stays distinct from a rate of 0.
            get { return GetProperty(LossRateProperty); }
            set { SetProperty(LossRateProperty, value); }
        }

        /// <summary>
        ///  是否拆分 Property
        /// </summary>
        [Label("是否拆分")]
        public static readonly Property<bool?> IsSplitProperty = P<ProductBomDetail>.Register(e => e.IsSplit);
        /// <summary>
        /// 是否拆分
        /// </summary>
        public bool? IsSplit
        {
            // Nullable, so the flag has three states: true, false or unset.
            get { return GetProperty(IsSplitProperty); }
            set { SetProperty(IsSplitProperty, value); }
        }

        /// <summary>
        ///  子件扩展属性 Property
        /// </summary>
        [Label("子件扩展属性")]
        public static readonly Property<String> ItemExtPropProperty = P<ProductBomDetail>.Register(e => e.ItemExtProp);
        /// <summary>
        /// 子件扩展属性（“定义Id:值”以分号连接）
        /// </summary>
        public String ItemExtProp
        {
            // Uses the same layout that GetBomDetailExtProps builds for each detail.
            // ItemExtPropToList turns it into ItemPropertyInfo entries for a given item id.
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }

        /// <summary>
        ///  子件扩展属性名称 Property
        /// </summary>
        [Label("子件扩展属性名称")]
        public static readonly Property<String> ItemExtPropNameProperty = P<ProductBomDetail>.Register(e => e.ItemExtPropName);
        /// <summary>
        /// 子件扩展属性名称（“属性名:值”以分号连接）
        /// </summary>
        public String ItemExtPropName
        {
            // Pairs names with values, matching the second text GetBomDetailExtProps builds.
            // Non-numeric names would be skipped by ItemExtPropToList.
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }

        /// <summary>
        ///  属性值文本 Property
        /// </summary>
        [Label("属性值文本")]
        public static readonly Property<String> PropertyValueStrProperty = P<ProductBomDetail>.Register(e => e.PropertyValueStr);
        /// <summary>
        /// 属性值文本
        /// </summary>
        public String PropertyValueStr
        {
            get { return GetProperty(PropertyValueStrProperty); }
            set { SetProperty(PropertyValueStrProperty, value); }
        }

        /// <summary>
        ///  备注 Property
        /// </summary>
        [Label("备注")]
        public static readonly Property<String> RemarkProperty = P<ProductBomDetail>.Register(e => e.Remark);
        /// <summary>
        /// 备注
        /// </summary>
        public String Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }

        /// <summary>
        ///  属性值Json Property
        /// </summary>
        [Label("属性值")]
        public static readonly Property<String> PropertyValueJsonProperty = P<ProductBomDetail>.Register(e => e.PropertyValueJson);
        /// <summary>
        /// 子件扩展属性值（Json）
        /// </summary>
        public String PropertyValueJson
        {
            // The entity stores this JSON as a plain string and does not parse it.
            get { return GetProperty(PropertyValueJsonProperty); }
            set { SetProperty(PropertyValueJsonProperty, value); }
        }

        /// <summary>
        ///  属性值 Property
        /// </summary>
        [Label("属性值")]
        public static readonly ListProperty<EntityList<ProductBomDetailPropertyValue>> PropertyValueListProperty = P<ProductBomDetail>.RegisterList(e => e.PropertyValueList);
        /// <summary>
        /// 子件扩展属性值
        /// </summary>
        public EntityList<ProductBomDetailPropertyValue> PropertyValueList
        {
            // Getter only. It holds ProductBomDetailPropertyValue rows, the same record type that
            // GetBomDetailExtProps queries by DetailId.
            get { return GetLazyList(PropertyValueListProperty); }
        }

        /// <summary>
        ///  替代料 Property
        /// </summary>
        [Label("替代料")]
        public static readonly ListProperty<EntityList<ProductBomDetailAlternative>> AlternativeListProperty = P<ProductBomDetail>.RegisterList(e => e.AlternativeList);
        /// <summary>
        /// 替代料
        /// </summary>
        public EntityList<ProductBomDetailAlternative> AlternativeList
        {
            // Getter only, so alternatives are changed by editing the returned list rather than by
            // replacing it.
            get { return GetLazyList(AlternativeListProperty); }
        }
    }

    /// <summary>
    /// 产品BOM明细配置
    /// </summary>
    internal class ProductBomDetailConfig : EntityConfig<ProductBomDetail>
    {
        protected override void ConfigMeta()
        {
            // Binds the entity to table PRODUCT_BOM_DETAIL in the same way ProductBomConfig binds
            // the header, with EnablePhantoms applied on the same Meta.
            Meta.MapTable("PRODUCT_BOM_DETAIL").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
