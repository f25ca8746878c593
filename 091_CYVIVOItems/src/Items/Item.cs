/*
 * Extends the core item entity with this module's fields and maps them onto the ITEM table through
 * ItemConfig below. Most fields come as a pair: a static descriptor registered with P<Item> and an
 * instance accessor that reads and writes through GetProperty and SetProperty, so no C# backing
 * fields exist. A reference is split into an id descriptor and an entity descriptor registered
 * against that id. View properties such as UnitName read a path through a reference and have no
 * setter. ItemPackRuleName instead resolves its rule by hand through RF on each read.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Items.ItemGroups;
using CYVIVO.Items.Items;
using Employee = CYVIVO.Resources.Employees.Employee;
using ErpWarehouse = CYVIVO.Warehouses.ErpWarehouse;

namespace CYVIVO.Items
{
    /// <summary>
    /// 实体类--物料：在核心物料（编码、名称、规格、描述、外部编码）之上加物料模块的属性，同表 ITEM
    /// </summary>
    [RootEntity]
    [CriteriaQuery]
    [Label("物料")]
    [DisplayMember(nameof(Code))]
    [Serializable]
    public class Item : CYVIVO.Core.Items.Item
    {
        #region 基本信息

        /// <summary>
        ///  简称 Property
        /// </summary>
        [Label("简称")]
        public static readonly Property<String> ShortDescriptionProperty = P<Item>.Register(e => e.ShortDescription);
        /// <summary>
        /// 简称
        /// </summary>
        public String ShortDescription
        {
            // The value lives in the framework's store under ShortDescriptionProperty. Reading the
            // accessor and reading by descriptor give the same result.
            get { return GetProperty(ShortDescriptionProperty); }
            // No trimming, length check or null check happens here. Whatever string is assigned,
            // null included, is handed to SetProperty as is.
            set { SetProperty(ShortDescriptionProperty, value); }
        }

        /// <summary>
        ///  英文名称 Property
        /// </summary>
        [Label("英文名称")]
        public static readonly Property<String> EnNameProperty = P<Item>.Register(e => e.EnName);
        /// <summary>
        /// 英文名称
        /// </summary>
        public String EnName
        {
            // Stored as free text beside the inherited name. Nothing in this class fills it from,
            // or compares it with, that name, so both must be maintained separately.
            get { return GetProperty(EnNameProperty); }
            set { SetProperty(EnNameProperty, value); }
        }

        /// <summary>
        ///  英文规格 Property
        /// </summary>
        [Label("英文规格")]
        public static readonly Property<String> EnSpecificationProperty = P<Item>.Register(e => e.EnSpecification);
        /// <summary>
        /// 英文规格
        /// </summary>
        public String EnSpecification
        {
            // Like EnName, this setter applies no format rule. Any string or null is passed
            // straight to SetProperty.
            get { return GetProperty(EnSpecificationProperty); }
            set { SetProperty(EnSpecificationProperty, value); }
        }

        /// <summary>
        ///  英文描述 Property
        /// </summary>
        [Label("英文描述")]
        public static readonly Property<String> EnglishDescriptionProperty = P<Item>.Register(e => e.EnglishDescription);
        /// <summary>
        /// 英文描述
        /// </summary>
        public String EnglishDescription
        {
            // Independent of EnSpecification and EnName. Clearing one of the English fields leaves
            // the other two untouched.
            get { return GetProperty(EnglishDescriptionProperty); }
            set { SetProperty(EnglishDescriptionProperty, value); }
        }

        /// <summary>
        ///  物料类型 Property
        /// </summary>
        [Label("物料类型")]
        public static readonly Property<ItemType> TypeProperty = P<Item>.Register(e => e.Type);
        /// <summary>
        /// 物料类型
        /// </summary>
        public ItemType Type
        {
            // ItemType gives several names one value: Semi and SemiProduct are both 1, and
            // RawMaterial, Material and Material_RawMaterial are all 2. Comparing Type with either
            // alias gives the same result. ProductAndSemi (3) is a value of its own and never
            // equals Product or Semi.
            get { return GetProperty(TypeProperty); }
            // Type is not nullable, unlike ItemSourceType and ClassifySign, so an unknown type
            // cannot be recorded here. The member with value 0 is Product.
            set { SetProperty(TypeProperty, value); }
        }

        /// <summary>
        ///  物料来源 Property
        /// </summary>
        [Label("物料来源")]
        public static readonly Property<ItemSourceType?> ItemSourceTypeProperty = P<Item>.Register(e => e.ItemSourceType);
        /// <summary>
        /// 物料来源
        /// </summary>
        public ItemSourceType? ItemSourceType
        {
            // Null means no source was set. Purchase, Purch, Buy, Procurement and 采购件 all hold 0,
            // so a stored 0 cannot show which name was used. Converting it to text may give any of
            // those names, so compare by value, not by string.
            get { return GetProperty(ItemSourceTypeProperty); }
            // All (99) is accepted like any other member. This setter does not limit the value to
            // the concrete sources 0 to 9.
            set { SetProperty(ItemSourceTypeProperty, value); }
        }

        /// <summary>
        ///  物料条码类型 Property
        /// </summary>
        [Label("物料条码类型")]
        public static readonly Property<ItemLabelType> ItemLabelTypeProperty = P<Item>.Register(e => e.ItemLabelType);
        /// <summary>
        /// 物料条码类型：中外资
        /// </summary>
        public ItemLabelType ItemLabelType
        {
            // Non-nullable, with Domestic at 0 and Foreign at 1. Only these two states can be
            // held, and no unset state exists.
            get { return GetProperty(ItemLabelTypeProperty); }
            set { SetProperty(ItemLabelTypeProperty, value); }
        }

        /// <summary>
        ///  分类标识 Property
        /// </summary>
        [Label("分类标识")]
        public static readonly Property<ClassifySign?> ClassifySignProperty = P<Item>.Register(e => e.ClassifySign);
        /// <summary>
        /// 分类标识（未分类时为空）
        /// </summary>
        public ClassifySign? ClassifySign
        {
            // Returns null for an unclassified item. Code that groups items by this value needs a
            // null branch besides 成品件 (0), 原材料 (1) and 线边仓 (2).
            get { return GetProperty(ClassifySignProperty); }
            set { SetProperty(ClassifySignProperty, value); }
        }

        /// <summary>
        ///  状态 Property
        /// </summary>
        [Label("状态")]
        public static readonly Property<State> StateProperty = P<Item>.Register(e => e.State);
        /// <summary>
        /// 状态
        /// </summary>
        public State State
        {
            // State's type is not declared in this file. This accessor only stores and returns it
            // through StateProperty.
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        /// <summary>
        ///  启用扩展属性 Property
        /// </summary>
        [Label("启用扩展属性")]
        public static readonly Property<bool> EnableExtendPropertyProperty = P<Item>.Register(e => e.EnableExtendProperty);
        /// <summary>
        /// 启用扩展属性：为真时物料按扩展属性值区分库存与批次
        /// </summary>
        public bool EnableExtendProperty
        {
            // This flag and PropertyValueList are stored separately. Setting the flag to false
            // does not empty the list, and the list can be read whatever the flag holds.
            get { return GetProperty(EnableExtendPropertyProperty); }
            set { SetProperty(EnableExtendPropertyProperty, value); }
        }

        /// <summary>
        /// 扩展属性
        /// </summary>
        [Label("扩展属性")]
        public static readonly Property<string> ExtPropProperty = P<Item>.Register(e => e.ExtProp);
        /// <summary>
        /// A plain string with its own descriptor. This class does not build it from
        /// PropertyValueList or from ExtPropName.
        /// </summary>
        public string ExtProp
        {
            get { return GetProperty(ExtPropProperty); }
            set { SetProperty(ExtPropProperty, value); }
        }

        /// <summary>
        /// 扩展属性名称
        /// </summary>
        [Label("扩展属性名称")]
        public static readonly Property<string> ExtPropNameProperty = P<Item>.Register(e => e.ExtPropName);
        /// <summary>
        /// Kept apart from ExtProp. This class does not keep the two in step, so code that changes
        /// one must update the other itself.
        /// </summary>
        public string ExtPropName
        {
            get { return GetProperty(ExtPropNameProperty); }
            set { SetProperty(ExtPropNameProperty, value); }
        }

        /// <summary>
        ///  消耗方式 Property
        /// </summary>
        [Label("消耗方式")]
        public static readonly Property<ConsumeMode> ConsumeModeProperty = P<Item>.Register(e => e.ConsumeMode);
        /// <summary>
        /// 消耗方式
        /// </summary>
        public ConsumeMode ConsumeMode
        {
            // Non-nullable, and Consume is 0. The enum mixes issue modes (Consume, Pull, Push, Bom
            // at 0 to 3) with material kinds (ElectronicMaterial 4, NoElectronMaterial 5). It has
            // no Flags attribute, so an item holds exactly one of these six.
            get { return GetProperty(ConsumeModeProperty); }
            set { SetProperty(ConsumeModeProperty, value); }
        }

        /// <summary>
        ///  ABC分类 Property
        /// </summary>
        [Label("ABC分类")]
        public static readonly Property<AbcType?> ABCCategoryProperty = P<Item>.Register(e => e.ABCCategory);
        /// <summary>
        /// ABC分类
        /// </summary>
        public AbcType? ABCCategory
        {
            // Null when no class is assigned. Otherwise A, B or C is held as 0, 1 or 2, so check
            // for null before treating 0 as class A.
            get { return GetProperty(ABCCategoryProperty); }
            set { SetProperty(ABCCategoryProperty, value); }
        }

        /// <summary>
        ///  MRP控制者 Property
        /// </summary>
        [Label("MRP控制者")]
        public static readonly Property<String> MrpPersonProperty = P<Item>.Register(e => e.MrpPerson);
        /// <summary>
        /// MRP控制者
        /// </summary>
        public String MrpPerson
        {
            // The MRP controller is held as text, not as an Employee reference like ItemManager or
            // PurchasingAgent. No lookup or existence check happens on assignment.
            get { return GetProperty(MrpPersonProperty); }
            set { SetProperty(MrpPersonProperty, value); }
        }

        /// <summary>
        ///  采购类型 Property
        /// </summary>
        [Label("采购类型")]
        public static readonly Property<String> PurchaseTypeProperty = P<Item>.Register(e => e.PurchaseType);
        /// <summary>
        /// 采购类型
        /// </summary>
        public String PurchaseType
        {
            // A free string rather than an enum. Its values are not tied to ItemSourceType
            // members, and this setter checks nothing.
            get { return GetProperty(PurchaseTypeProperty); }
            set { SetProperty(PurchaseTypeProperty, value); }
        }

        /// <summary>
        ///  是否注册 Property
        /// </summary>
        [Label("是否注册")]
        public static readonly Property<bool> IsRegisterProperty = P<Item>.Register(e => e.IsRegister);
        /// <summary>
        /// 是否注册：注册物料收货时须记录供应商批次
        /// </summary>
        public bool IsRegister
        {
            // Non-nullable bool, so false also stands for never set.
            get { return GetProperty(IsRegisterProperty); }
            set { SetProperty(IsRegisterProperty, value); }
        }

        /// <summary>
        /// Registered with ReferenceType.Normal. Only this reference and ProductPrintTemplateId
        /// pass a reference type; every other RegisterRefId call in this class uses the overload
        /// without one.
        /// </summary>
        [Label("产品编码规则")]
        public static readonly IRefIdProperty ProductNumberRuleIdProperty = P<Item>.RegisterRefId(e => e.ProductNumberRuleId, ReferenceType.Normal);
        /// <summary>
        /// The id is nullable, so an item may have no product number rule.
        /// </summary>
        public double? ProductNumberRuleId
        {
            // The result of GetRefNullableId is cast to double? to match the declared type of the
            // property.
            get { return (double?)GetRefNullableId(ProductNumberRuleIdProperty); }
            set { SetRefNullableId(ProductNumberRuleIdProperty, value); }
        }
        /// <summary>
        /// Registered against ProductNumberRuleIdProperty, so ProductNumberRule and
        /// ProductNumberRuleId describe one stored reference, seen as an entity or as its id.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Common.NumberRules.NumberRule> ProductNumberRuleProperty = P<Item>.RegisterRef(e => e.ProductNumberRule, ProductNumberRuleIdProperty);
        /// <summary>
        /// 产品编码规则：打印采集生成产品序列号的规则
        /// </summary>
        public CYVIVO.Common.NumberRules.NumberRule ProductNumberRule
        {
            get { return GetRefEntity(ProductNumberRuleProperty); }
            set { SetRefEntity(ProductNumberRuleProperty, value); }
        }

        /// <summary>
        /// Same pattern as the product number rule: a Normal reference with a nullable id, here
        /// pointing at a PrintTemplate.
        /// </summary>
        [Label("产品标签模板")]
        public static readonly IRefIdProperty ProductPrintTemplateIdProperty = P<Item>.RegisterRefId(e => e.ProductPrintTemplateId, ReferenceType.Normal);
        public double? ProductPrintTemplateId
        {
            // Cast to double? as with ProductNumberRuleId. A null result means no template is
            // assigned.
            get { return (double?)GetRefNullableId(ProductPrintTemplateIdProperty); }
            set { SetRefNullableId(ProductPrintTemplateIdProperty, value); }
        }
        /// <summary>
        /// Tied to ProductPrintTemplateIdProperty, so this entity accessor and
        /// ProductPrintTemplateId share one reference.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Common.Prints.PrintTemplate> ProductPrintTemplateProperty = P<Item>.RegisterRef(e => e.ProductPrintTemplate, ProductPrintTemplateIdProperty);
        /// <summary>
        /// 产品标签模板：打印采集默认的标签模板
        /// </summary>
        public CYVIVO.Common.Prints.PrintTemplate ProductPrintTemplate
        {
            get { return GetRefEntity(ProductPrintTemplateProperty); }
            set { SetRefEntity(ProductPrintTemplateProperty, value); }
        }

        /// <summary>
        ///  是否堆叠 Property
        /// </summary>
        [Label("是否堆叠")]
        public static readonly Property<bool?> IsStackProperty = P<Item>.Register(e => e.IsStack);
        /// <summary>
        /// 是否堆叠
        /// </summary>
        public bool? IsStack
        {
            // bool? keeps three states. Null is distinct from false, and this class does not map
            // one onto the other.
            get { return GetProperty(IsStackProperty); }
            set { SetProperty(IsStackProperty, value); }
        }

        /// <summary>
        ///  最小包装量 Property
        /// </summary>
        [Label("最小包装量")]
        public static readonly Property<decimal?> SPQProperty = P<Item>.Register(e => e.SPQ);
        /// <summary>
        /// 最小包装量
        /// </summary>
        public decimal? SPQ
        {
            // Nullable decimal, so an item without a minimum pack reads null, not 0. Any division
            // by SPQ needs both a null and a zero check first.
            get { return GetProperty(SPQProperty); }
            set { SetProperty(SPQProperty, value); }
        }

        /// <summary>
        ///  UDI型号 Property
        /// </summary>
        [Label("UDI型号")]
        public static readonly Property<String> UdiModelProperty = P<Item>.Register(e => e.UdiModel);
        /// <summary>
        /// UDI型号
        /// </summary>
        public String UdiModel
        {
            // Plain text with no format enforced. It is separate from ItemModel and from the Model
            // reference.
            get { return GetProperty(UdiModelProperty); }
            set { SetProperty(UdiModelProperty, value); }
        }


        /// <summary>
        ///  型号 Property
        /// </summary>
        [Label("型号")]
        public static readonly Property<String> ItemModelProperty = P<Item>.Register(e => e.ItemModel);
        /// <summary>
        /// 型号
        /// </summary>
        public String ItemModel
        {
            // Text, distinct from the Model reference further down, which points at a ProductModel
            // entity. Nothing here ties the two together.
            get { return GetProperty(ItemModelProperty); }
            set { SetProperty(ItemModelProperty, value); }
        }

        /// <summary>
        ///  简化规格 Property
        /// </summary>
        [Label("简化规格")]
        public static readonly Property<String> ShortSpecModelProperty = P<Item>.Register(e => e.ShortSpecModel);
        /// <summary>
        /// 简化规格
        /// </summary>
        public String ShortSpecModel
        {
            // Not derived from the inherited specification. Updating one leaves the other as it
            // was.
            get { return GetProperty(ShortSpecModelProperty); }
            set { SetProperty(ShortSpecModelProperty, value); }
        }

        /// <summary>
        ///  外部名称 Property
        /// </summary>
        [Label("外部名称")]
        public static readonly Property<String> ExternalNameProperty = P<Item>.Register(e => e.ExternalName);
        /// <summary>
        /// 外部名称
        /// </summary>
        public String ExternalName
        {
            // Stored on its own and independent of EnName and ShortDescription.
            get { return GetProperty(ExternalNameProperty); }
            set { SetProperty(ExternalNameProperty, value); }
        }

        /// <summary>
        ///  来源主键 Property
        /// </summary>
        [Label("来源主键")]
        public static readonly Property<String> SourceKeyProperty = P<Item>.Register(e => e.SourceKey);
        /// <summary>
        /// 来源系统中的主键
        /// </summary>
        public String SourceKey
        {
            // A key from another system, held as text. This class does not require it to be set
            // when IsFromSync is true, nor the other way round.
            get { return GetProperty(SourceKeyProperty); }
            set { SetProperty(SourceKeyProperty, value); }
        }

        /// <summary>
        ///  货源属性 Property
        /// </summary>
        [Label("货源属性")]
        public static readonly Property<CYVIVO.Common.SourceType> SourceTypeProperty = P<Item>.Register(e => e.SourceType);
        /// <summary>
        /// 货源属性
        /// </summary>
        public CYVIVO.Common.SourceType SourceType
        {
            // Typed as CYVIVO.Common.SourceType, a different enum from this module's
            // ItemSourceType. The two cannot be compared or assigned to each other without a
            // conversion.
            get { return GetProperty(SourceTypeProperty); }
            set { SetProperty(SourceTypeProperty, value); }
        }

        /// <summary>
        ///  库存精度 Property
        /// </summary>
        [Label("库存精度")]
        public static readonly Property<int?> PrecisionProperty = P<Item>.Register(e => e.Precision);
        /// <summary>
        /// 库存数量保留的小数位数
        /// </summary>
        public int? Precision
        {
            // Stores only a count of decimal places; this class applies no rounding. With a value
            // of 2, a quantity of 3.14159 would be kept as 3.14 by the code that applies it. Null
            // means no precision is set.
            get { return GetProperty(PrecisionProperty); }
            set { SetProperty(PrecisionProperty, value); }
        }

        /// <summary>
        ///  是否虚拟件 Property
        /// </summary>
        [Label("是否虚拟件")]
        public static readonly Property<bool> IsVirtualPartProperty = P<Item>.Register(e => e.IsVirtualPart);
        /// <summary>
        /// 是否虚拟件
        /// </summary>
        public bool IsVirtualPart
        {
            // A stored flag, separate from Type == ItemType.Virtual and ItemSourceType.Virtual.
            // Setting one does not set the others, so the three can disagree.
            get { return GetProperty(IsVirtualPartProperty); }
            set { SetProperty(IsVirtualPartProperty, value); }
        }

        /// <summary>
        ///  是否样品 Property
        /// </summary>
        [Label("是否样品")]
        public static readonly Property<bool?> IsSampleProperty = P<Item>.Register(e => e.IsSample);
        /// <summary>
        /// 是否样品
        /// </summary>
        public bool? IsSample
        {
            // Nullable like IsStack and IsMerge, so null is a third state distinct from false.
            get { return GetProperty(IsSampleProperty); }
            set { SetProperty(IsSampleProperty, value); }
        }

        /// <summary>
        ///  是否合并 Property
        /// </summary>
        [Label("是否合并")]
        public static readonly Property<bool?> IsMergeProperty = P<Item>.Register(e => e.IsMerge);
        /// <summary>
        /// 是否合并
        /// </summary>
        public bool? IsMerge
        {
            // Nullable bool; no default is supplied here.
            get { return GetProperty(IsMergeProperty); }
            set { SetProperty(IsMergeProperty, value); }
        }

        /// <summary>
        ///  是否支持批 Property
        /// </summary>
        [Label("是否支持批")]
        public static readonly Property<bool> IsSupportProperty = P<Item>.Register(e => e.IsSupport);
        /// <summary>
        /// 为真时按工单先分配支持批
        /// </summary>
        public bool IsSupport
        {
            // Non-nullable, so an item that never had the flag set reads false.
            get { return GetProperty(IsSupportProperty); }
            set { SetProperty(IsSupportProperty, value); }
        }

        /// <summary>
        ///  是否错批 Property
        /// </summary>
        [Label("是否错批")]
        public static readonly Property<bool> IsWrongLotProperty = P<Item>.Register(e => e.IsWrongLot);
        /// <summary>
        /// 是否错批
        /// </summary>
        public bool IsWrongLot
        {
            // Stored apart from WrongLotQty. Setting this flag to false does not reset the
            // quantity.
            get { return GetProperty(IsWrongLotProperty); }
            set { SetProperty(IsWrongLotProperty, value); }
        }

        /// <summary>
        ///  错批数量 Property
        /// </summary>
        [Label("错批数量")]
        public static readonly Property<decimal> WrongLotQtyProperty = P<Item>.Register(e => e.WrongLotQty);
        /// <summary>
        /// 错批数量
        /// </summary>
        public decimal WrongLotQty
        {
            // A non-nullable decimal. This setter does not check that it is zero when IsWrongLot
            // is false, or that it is non-negative.
            get { return GetProperty(WrongLotQtyProperty); }
            set { SetProperty(WrongLotQtyProperty, value); }
        }

        /// <summary>
        ///  是否同步 Property
        /// </summary>
        [Label("是否同步")]
        public static readonly Property<bool> IsFromSyncProperty = P<Item>.Register(e => e.IsFromSync);
        /// <summary>
        /// 由外部系统同步而来
        /// </summary>
        public bool IsFromSync
        {
            // Not set by anything in this class. Whatever creates the item decides its value.
            get { return GetProperty(IsFromSyncProperty); }
            set { SetProperty(IsFromSyncProperty, value); }
        }

        /// <summary>
        ///  最小包装容量 Property
        /// </summary>
        [Label("最小包装容量")]
        public static readonly Property<decimal?> MinPackingQtyProperty = P<Item>.Register(e => e.MinPackingQty);
        /// <summary>
        /// 最小包装容量，入库提醒用
        /// </summary>
        public decimal? MinPackingQty
        {
            // Distinct from SPQ, though both are nullable decimals. Nothing here keeps the two
            // equal or checks one against the other.
            get { return GetProperty(MinPackingQtyProperty); }
            set { SetProperty(MinPackingQtyProperty, value); }
        }

        /// <summary>
        ///  包装类型 Property
        /// </summary>
        [Label("包装类型")]
        public static readonly Property<double?> PackingTypeIdProperty = P<Item>.Register(e => e.PackingTypeId);
        /// <summary>
        /// 包装类型
        /// </summary>
        public double? PackingTypeId
        {
            // A plain double?, not a registered reference, so no entity accessor exists. Code that
            // needs the packing type must look it up by this id itself.
            get { return GetProperty(PackingTypeIdProperty); }
            set { SetProperty(PackingTypeIdProperty, value); }
        }

        /// <summary>
        ///  包装规则 Property
        /// </summary>
        [Label("包装规则")]
        public static readonly Property<double?> ItemPackageRuleIdProperty = P<Item>.Register(e => e.ItemPackageRuleId);
        /// <summary>
        /// 包装规则
        /// </summary>
        public double? ItemPackageRuleId
        {
            // Also a plain value rather than a reference. ItemPackRuleName below resolves it by
            // hand.
            get { return GetProperty(ItemPackageRuleIdProperty); }
            set { SetProperty(ItemPackageRuleIdProperty, value); }
        }

        /// <summary>
        /// 包装规则名称
        /// </summary>
        public string ItemPackRuleName
        {
            // Computed on each read, not stored. A null id returns null without a lookup.
            // Otherwise RF.GetById loads the ItemPackageRule with that id, and ?. yields null if
            // none comes back. An id of 5 returns the Name of rule 5. Each read repeats the
            // lookup, so hold the result in a variable when it is used inside a loop.
            get { return ItemPackageRuleId == null ? null : RF.GetById<CYVIVO.Packages.ItemPackageRule>(ItemPackageRuleId.Value)?.Name; }
        }

        /// <summary>
        ///  销售区域 Property
        /// </summary>
        [Label("销售区域")]
        public static readonly Property<SaleAreaType?> SaleAreaProperty = P<Item>.Register(e => e.SaleArea);
        /// <summary>
        /// 销售区域
        /// </summary>
        public SaleAreaType? SaleArea
        {
            // SaleAreaType gives Domestic the aliases EN and 国内, and Export the aliases Abroad,
            // ENGLISH and 国外. A value set through any alias reads back as 0 or 1. Null means no
            // area is set.
            get { return GetProperty(SaleAreaProperty); }
            set { SetProperty(SaleAreaProperty, value); }
        }

        /// <summary>
        ///  品牌 Property
        /// </summary>
        [Label("品牌")]
        public static readonly Property<String> BrandProperty = P<Item>.Register(e => e.Brand);

        /// <summary>
        /// 品牌
        /// </summary>
        public String Brand
        {
            // Free text; no list of brands is checked.
            get { return GetProperty(BrandProperty); }
            set { SetProperty(BrandProperty, value); }
        }

        /// <summary>
        ///  库存等级 Property
        /// </summary>
        [Label("库存等级")]
        public static readonly Property<String> FEvtatroKcdjProperty = P<Item>.Register(e => e.FEvtatroKcdj);
        /// <summary>
        /// 库存等级
        /// </summary>
        public String FEvtatroKcdj
        {
            // Text, so no set of allowed stock grades is enforced by this setter.
            get { return GetProperty(FEvtatroKcdjProperty); }
            set { SetProperty(FEvtatroKcdjProperty, value); }
        }

        /// <summary>
        ///  注册证号 Property
        /// </summary>
        [Label("注册证号")]
        public static readonly Property<String> FEvtatroZczh1Property = P<Item>.Register(e => e.FEvtatroZczh1);
        /// <summary>
        /// 注册证号
        /// </summary>
        public String FEvtatroZczh1
        {
            // Held as entered; this class does not validate the format of the number.
            get { return GetProperty(FEvtatroZczh1Property); }
            set { SetProperty(FEvtatroZczh1Property, value); }
        }

        /// <summary>
        ///  有效期限 Property
        /// </summary>
        [Label("有效期限")]
        public static readonly Property<String> FEvtatroYxqxProperty = P<Item>.Register(e => e.FEvtatroYxqx);
        /// <summary>
        /// 有效期限
        /// </summary>
        public String FEvtatroYxqx
        {
            // The validity period is a string, not a number or a date. Arithmetic on it requires
            // the caller to parse it first.
            get { return GetProperty(FEvtatroYxqxProperty); }
            set { SetProperty(FEvtatroYxqxProperty, value); }
        }

        /// <summary>
        ///  注册证有效期限 Property
        /// </summary>
        [Label("注册证有效期限")]
        public static readonly Property<String> FEvtatroZczyxqxProperty = P<Item>.Register(e => e.FEvtatroZczyxqx);
        /// <summary>
        /// 注册证有效期限
        /// </summary>
        public String FEvtatroZczyxqx
        {
            // Also a string. Comparing two such values as strings orders them character by
            // character, which need not match their order in time.
            get { return GetProperty(FEvtatroZczyxqxProperty); }
            set { SetProperty(FEvtatroZczyxqxProperty, value); }
        }

        /// <summary>
        ///  是否混袋 Property
        /// </summary>
        [Label("是否混袋")]
        public static readonly Property<bool?> FEvtatroSfhdProperty = P<Item>.Register(e => e.FEvtatroSfhd);
        /// <summary>
        /// 是否混袋
        /// </summary>
        public bool? FEvtatroSfhd
        {
            // Nullable bool, so null means the mixed-bag setting was never given.
            get { return GetProperty(FEvtatroSfhdProperty); }
            set { SetProperty(FEvtatroSfhdProperty, value); }
        }

        /// <summary>
        ///  是否要求进货检验 Property
        /// </summary>
        [Label("是否要求进货检验")]
        public static readonly Property<String> FCheckIncomingProperty = P<Item>.Register(e => e.FCheckIncoming);
        /// <summary>
        /// 是否要求进货检验
        /// </summary>
        public String FCheckIncoming
        {
            // Although it answers a yes-or-no question, it is a string, not a bool. Callers must
            // agree on the text used, since this setter accepts any string.
            get { return GetProperty(FCheckIncomingProperty); }
            set { SetProperty(FCheckIncomingProperty, value); }
        }

        /// <summary>
        ///  完工入库超收比例 Property
        /// </summary>
        [Label("完工入库超收比例")]
        public static readonly Property<String> FFinishReceiptOverRateProperty = P<Item>.Register(e => e.FFinishReceiptOverRate);
        /// <summary>
        /// 完工入库超收比例
        /// </summary>
        public String FFinishReceiptOverRate
        {
            // A ratio stored as text. Code computing an over-receipt limit must parse it and
            // handle null or text that is not a number.
            get { return GetProperty(FFinishReceiptOverRateProperty); }
            set { SetProperty(FFinishReceiptOverRateProperty, value); }
        }

        /// <summary>
        ///  生产提前期 Property
        /// </summary>
        [Label("生产提前期")]
        public static readonly Property<int?> ProductLeadDayProperty = P<Item>.Register(e => e.ProductLeadDay);
        /// <summary>
        /// 生产提前期（天）
        /// </summary>
        public int? ProductLeadDay
        {
            // Nullable int in days. Null means no lead time is set, which is not the same as zero
            // days.
            get { return GetProperty(ProductLeadDayProperty); }
            set { SetProperty(ProductLeadDayProperty, value); }
        }

        /// <summary>
        ///  采购提前期 Property
        /// </summary>
        [Label("采购提前期")]
        public static readonly Property<int?> PurchaseLeadTimeProperty = P<Item>.Register(e => e.PurchaseLeadTime);
        /// <summary>
        /// 采购提前期（天）
        /// </summary>
        public int? PurchaseLeadTime
        {
            // Nullable int in days like ProductLeadDay. The two are independent, and neither is
            // derived from the other.
            get { return GetProperty(PurchaseLeadTimeProperty); }
            set { SetProperty(PurchaseLeadTimeProperty, value); }
        }

        /// <summary>
        ///  适用机型 Property
        /// </summary>
        [Label("适用机型")]
        public static readonly Property<String> SuitModelProperty = P<Item>.Register(e => e.SuitModel);
        /// <summary>
        /// 适用机型
        /// </summary>
        public String SuitModel
        {
            // Free text. It is not a reference to ProductModel, so the named models are not
            // checked against any list.
            get { return GetProperty(SuitModelProperty); }
            set { SetProperty(SuitModelProperty, value); }
        }
        #endregion

        #region 引用

        /// <summary>
        ///  单位 Property
        /// </summary>
        [Label("单位")]
        [Required]
        public static readonly IRefIdProperty UnitIdProperty = P<Item>.RegisterRefId(e => e.UnitId);
        /// <summary>
        /// 单位
        /// </summary>
        public static readonly RefEntityProperty<Unit> UnitProperty = P<Item>.RegisterRef(e => e.Unit, UnitIdProperty);
        /// <summary>
        /// 单位
        /// </summary>
        public Double UnitId
        {
            // Unlike the other references, the unit id is a non-nullable Double read with
            // GetRefId. This matches the Required attribute on UnitIdProperty: an item is expected
            // to carry a unit.
            get { return GetRefId(UnitIdProperty); }
            // Assigning the id updates the reference that the Unit accessor also reads, because
            // UnitProperty is registered against UnitIdProperty.
            set { SetRefId(UnitIdProperty, value); }
        }
        /// <summary>
        /// 单位
        /// </summary>
        public Unit Unit
        {
            // The entity side of the same reference, resolved from UnitId by the framework through
            // GetRefEntity.
            get { return GetRefEntity(UnitProperty); }
            set { SetRefEntity(UnitProperty, value); }
        }

        /// <summary>
        /// 单位名称
        /// </summary>
        [Label("单位")]
        public static readonly Property<String> UnitNameProperty = P<Item>.RegisterView(e => e.UnitName, p => p.Unit.Name);
        /// <summary>
        /// 单位名称
        /// </summary>
        public String UnitName
        {
            // Read-only view registered with the path p.Unit.Name, so it follows the referenced
            // unit's name. To change it, change Unit or UnitId.
            get { return GetProperty(UnitNameProperty); }
        }

        /// <summary>
        ///  物料组 Property
        /// </summary>
        [Label("物料组")]
        public static readonly IRefIdProperty ItemGroupIdProperty = P<Item>.RegisterRefId(e => e.ItemGroupId);
        /// <summary>
        /// 物料组
        /// </summary>
        public static readonly RefEntityProperty<ItemGroup> ItemGroupProperty = P<Item>.RegisterRef(e => e.ItemGroup, ItemGroupIdProperty);
        /// <summary>
        /// 物料组
        /// </summary>
        public Double? ItemGroupId
        {
            // Nullable, so an item may belong to no group. ItemGroupName then has no group to read
            // its name from.
            get { return GetRefNullableId(ItemGroupIdProperty); }
            set { SetRefNullableId(ItemGroupIdProperty, value); }
        }
        /// <summary>
        /// 物料组
        /// </summary>
        public ItemGroup ItemGroup
        {
            // Shares ItemGroupIdProperty with ItemGroupId, so setting either accessor changes the
            // same reference.
            get { return GetRefEntity(ItemGroupProperty); }
            set { SetRefEntity(ItemGroupProperty, value); }
        }

        /// <summary>
        ///  产品型号 Property
        /// </summary>
        [Label("产品型号")]
        public static readonly IRefIdProperty ModelIdProperty = P<Item>.RegisterRefId(e => e.ModelId);
        /// <summary>
        /// 产品型号
        /// </summary>
        public static readonly RefEntityProperty<ProductModel> ModelProperty = P<Item>.RegisterRef(e => e.Model, ModelIdProperty);
        /// <summary>
        /// 产品型号
        /// </summary>
        public Double? ModelId
        {
            // Nullable reference to a ProductModel. It is separate from the text field ItemModel.
            get { return GetRefNullableId(ModelIdProperty); }
            set { SetRefNullableId(ModelIdProperty, value); }
        }
        /// <summary>
        /// 产品型号
        /// </summary>
        public ProductModel Model
        {
            // Entity side of ModelIdProperty; GetRefEntity resolves it from the stored id.
            get { return GetRefEntity(ModelProperty); }
            set { SetRefEntity(ModelProperty, value); }
        }

        /// <summary>
        ///  产品族 Property
        /// </summary>
        [Label("产品族")]
        public static readonly IRefIdProperty ProductFamilyIdProperty = P<Item>.RegisterRefId(e => e.ProductFamilyId);
        /// <summary>
        /// 产品族
        /// </summary>
        public static readonly RefEntityProperty<ProductFamily> ProductFamilyProperty = P<Item>.RegisterRef(e => e.ProductFamily, ProductFamilyIdProperty);
        /// <summary>
        /// 产品族
        /// </summary>
        public Double? ProductFamilyId
        {
            // Stored on its own and not derived from Model. This class lets ModelId and
            // ProductFamilyId be set to unrelated values.
            get { return GetRefNullableId(ProductFamilyIdProperty); }
            set { SetRefNullableId(ProductFamilyIdProperty, value); }
        }
        /// <summary>
        /// 产品族
        /// </summary>
        public ProductFamily ProductFamily
        {
            get { return GetRefEntity(ProductFamilyProperty); }
            set { SetRefEntity(ProductFamilyProperty, value); }
        }

        /// <summary>
        ///  物料管理员 Property
        /// </summary>
        [Label("物料管理员")]
        public static readonly IRefIdProperty ItemManagerIdProperty = P<Item>.RegisterRefId(e => e.ItemManagerId);
        /// <summary>
        /// 物料管理员
        /// </summary>
        public static readonly RefEntityProperty<Employee> ItemManagerProperty = P<Item>.RegisterRef(e => e.ItemManager, ItemManagerIdProperty);
        /// <summary>
        /// 物料管理员
        /// </summary>
        public Double? ItemManagerId
        {
            // One of four Employee references, with ItemManager, FEvtatroBasejy, FEvtatroBasecgzx
            // and PurchasingAgent each using its own descriptor. One person can hold several
            // roles, and any role can be left empty.
            get { return GetRefNullableId(ItemManagerIdProperty); }
            set { SetRefNullableId(ItemManagerIdProperty, value); }
        }
        /// <summary>
        /// 物料管理员
        /// </summary>
        public Employee ItemManager
        {
            // Setting the entity goes through ItemManagerProperty, which is tied to
            // ItemManagerIdProperty, so ItemManagerId reflects the change.
            get { return GetRefEntity(ItemManagerProperty); }
            set { SetRefEntity(ItemManagerProperty, value); }
        }

        /// <summary>
        ///  检验负责人 Property
        /// </summary>
        [Label("检验负责人")]
        public static readonly IRefIdProperty FEvtatroBasejyIdProperty = P<Item>.RegisterRefId(e => e.FEvtatroBasejyId);
        /// <summary>
        /// 检验负责人
        /// </summary>
        public static readonly RefEntityProperty<Employee> FEvtatroBasejyProperty = P<Item>.RegisterRef(e => e.FEvtatroBasejy, FEvtatroBasejyIdProperty);
        /// <summary>
        /// 检验负责人
        /// </summary>
        public Double? FEvtatroBasejyId
        {
            // Nullable Employee reference for the inspection owner, independent of ItemManager.
            get { return GetRefNullableId(FEvtatroBasejyIdProperty); }
            set { SetRefNullableId(FEvtatroBasejyIdProperty, value); }
        }
        /// <summary>
        /// 检验负责人
        /// </summary>
        public Employee FEvtatroBasejy
        {
            // Entity side of FEvtatroBasejyIdProperty.
            get { return GetRefEntity(FEvtatroBasejyProperty); }
            set { SetRefEntity(FEvtatroBasejyProperty, value); }
        }

        /// <summary>
        ///  采购执行人 Property
        /// </summary>
        [Label("采购执行人")]
        public static readonly IRefIdProperty FEvtatroBasecgzxIdProperty = P<Item>.RegisterRefId(e => e.FEvtatroBasecgzxId);
        /// <summary>
        /// 采购执行人
        /// </summary>
        public static readonly RefEntityProperty<Employee> FEvtatroBasecgzxProperty = P<Item>.RegisterRef(e => e.FEvtatroBasecgzx, FEvtatroBasecgzxIdProperty);
        /// <summary>
        /// 采购执行人
        /// </summary>
        public Double? FEvtatroBasecgzxId
        {
            // Nullable Employee reference, kept separate from PurchasingAgent although both
            // concern purchasing.
            get { return GetRefNullableId(FEvtatroBasecgzxIdProperty); }
            set { SetRefNullableId(FEvtatroBasecgzxIdProperty, value); }
        }
        /// <summary>
        /// 采购执行人
        /// </summary>
        public Employee FEvtatroBasecgzx
        {
            // Entity side of FEvtatroBasecgzxIdProperty; assigning here changes
            // FEvtatroBasecgzxId.
            get { return GetRefEntity(FEvtatroBasecgzxProperty); }
            set { SetRefEntity(FEvtatroBasecgzxProperty, value); }
        }

        /// <summary>
        /// 物料管理员
        /// </summary>
        [Label("物料管理员")]
        public static readonly Property<String> ItemManagerNameProperty = P<Item>.RegisterView(e => e.ItemManagerName, p => p.ItemManager.Name);
        /// <summary>
        /// 物料管理员
        /// </summary>
        public String ItemManagerName
        {
            // View through p.ItemManager.Name with no setter. It changes only when ItemManager or
            // ItemManagerId does.
            get { return GetProperty(ItemManagerNameProperty); }
        }

        /// <summary>
        ///  采购员 Property
        /// </summary>
        [Label("采购员")]
        public static readonly IRefIdProperty PurchasingAgentIdProperty = P<Item>.RegisterRefId(e => e.PurchasingAgentId);
        /// <summary>
        /// 采购员
        /// </summary>
        public static readonly RefEntityProperty<Employee> PurchasingAgentProperty = P<Item>.RegisterRef(e => e.PurchasingAgent, PurchasingAgentIdProperty);
        /// <summary>
        /// 采购员
        /// </summary>
        public Double? PurchasingAgentId
        {
            // Nullable Employee reference. Unlike MrpPerson, it names an entity rather than
            // holding text.
            get { return GetRefNullableId(PurchasingAgentIdProperty); }
            set { SetRefNullableId(PurchasingAgentIdProperty, value); }
        }
        /// <summary>
        /// 采购员
        /// </summary>
        public Employee PurchasingAgent
        {
            // Entity side of PurchasingAgentIdProperty.
            get { return GetRefEntity(PurchasingAgentProperty); }
            set { SetRefEntity(PurchasingAgentProperty, value); }
        }

        /// <summary>
        ///  ERP子库 Property
        /// </summary>
        [Label("ERP子库")]
        public static readonly IRefIdProperty ItemErpWarehouseIdProperty = P<Item>.RegisterRefId(e => e.ItemErpWarehouseId);
        /// <summary>
        /// ERP子库
        /// </summary>
        public static readonly RefEntityProperty<ErpWarehouse> ItemErpWarehouseProperty = P<Item>.RegisterRef(e => e.ItemErpWarehouse, ItemErpWarehouseIdProperty);
        /// <summary>
        /// ERP子库
        /// </summary>
        public Double? ItemErpWarehouseId
        {
            // ErpWarehouse here is the alias from the using directive for
            // CYVIVO.Warehouses.ErpWarehouse. This reference is separate from WarehouseId, which
            // is a plain value.
            get { return GetRefNullableId(ItemErpWarehouseIdProperty); }
            set { SetRefNullableId(ItemErpWarehouseIdProperty, value); }
        }
        /// <summary>
        /// ERP子库
        /// </summary>
        public ErpWarehouse ItemErpWarehouse
        {
            // Entity side of ItemErpWarehouseIdProperty.
            get { return GetRefEntity(ItemErpWarehouseProperty); }
            set { SetRefEntity(ItemErpWarehouseProperty, value); }
        }

        /// <summary>
        /// ERP子库编码
        /// </summary>
        [Label("ERP子库编码")]
        public static readonly Property<String> ItemErpWarehouseCodeProperty = P<Item>.RegisterView(e => e.ItemErpWarehouseCode, p => p.ItemErpWarehouse.Code);
        /// <summary>
        /// ERP子库编码
        /// </summary>
        public String ItemErpWarehouseCode
        {
            // View through p.ItemErpWarehouse.Code and read-only. It follows whatever ERP
            // sub-warehouse is referenced.
            get { return GetProperty(ItemErpWarehouseCodeProperty); }
        }

        /// <summary>
        /// 物料组
        /// </summary>
        [Label("物料组")]
        public static readonly Property<String> ItemGroupNameProperty = P<Item>.RegisterView(e => e.ItemGroupName, p => p.ItemGroup.Name);
        /// <summary>
        /// 物料组
        /// </summary>
        public String ItemGroupName
        {
            // View through p.ItemGroup.Name. It has no value to show when ItemGroupId is null.
            get { return GetProperty(ItemGroupNameProperty); }
        }

        /// <summary>
        /// 单位编码
        /// </summary>
        [Label("单位编码")]
        public static readonly Property<String> UnitCodeProperty = P<Item>.RegisterView(e => e.UnitCode, p => p.Unit.Code);
        /// <summary>
        /// 单位编码
        /// </summary>
        public String UnitCode
        {
            // Pairs with UnitName: both are views through the Unit reference, this one returning
            // Code and that one Name.
            get { return GetProperty(UnitCodeProperty); }
        }

        /// <summary>
        ///  默认仓库 Property
        /// </summary>
        [Label("默认仓库")]
        public static readonly Property<double?> WarehouseIdProperty = P<Item>.Register(e => e.WarehouseId);
        /// <summary>
        /// 默认仓库
        /// </summary>
        public double? WarehouseId
        {
            // Unlike ItemErpWarehouseId, this is a plain double? with no entity accessor. No
            // warehouse entity can be reached from it through this class.
            get { return GetProperty(WarehouseIdProperty); }
            set { SetProperty(WarehouseIdProperty, value); }
        }


        /// <summary>
        ///  扩展属性值 Property
        /// </summary>
        [Label("扩展属性值")]
        public static readonly ListProperty<EntityList<ItemPropertyValue>> PropertyValueListProperty = P<Item>.RegisterList(e => e.PropertyValueList);
        /// <summary>
        /// 扩展属性值（启用扩展属性的物料的可选属性值）
        /// </summary>
        public EntityList<ItemPropertyValue> PropertyValueList
        {
            // Returned through GetLazyList, and there is no setter. Callers edit the returned
            // EntityList in place instead of assigning a new list.
            get { return GetLazyList(PropertyValueListProperty); }
        }
        #endregion

        #region 物理属性

        /// <summary>
        ///  重量 Property
        /// </summary>
        [Label("重量")]
        public static readonly Property<decimal?> WeightProperty = P<Item>.Register(e => e.Weight);
        /// <summary>
        /// 重量
        /// </summary>
        public decimal? Weight
        {
            // Nullable decimal with no unit stated here. It is kept apart from BubbleWeight and
            // from the text GramWeight.
            get { return GetProperty(WeightProperty); }
            set { SetProperty(WeightProperty, value); }
        }

        /// <summary>
        ///  气泡重量 Property
        /// </summary>
        [Label("气泡重量")]
        public static readonly Property<decimal?> BubbleWeightProperty = P<Item>.Register(e => e.BubbleWeight);
        /// <summary>
        /// 气泡重量
        /// </summary>
        public decimal? BubbleWeight
        {
            // Stored separately from Weight. Nothing here computes one from the other or from the
            // dimensions.
            get { return GetProperty(BubbleWeightProperty); }
            set { SetProperty(BubbleWeightProperty, value); }
        }

        /// <summary>
        ///  体积 Property
        /// </summary>
        [Label("体积")]
        public static readonly Property<decimal?> VolumeProperty = P<Item>.Register(e => e.Volume);
        /// <summary>
        /// 体积
        /// </summary>
        public decimal? Volume
        {
            // Stored, not computed. For dimensions 2, 3 and 4, Volume stays whatever was last
            // assigned; it is not set to 24.
            get { return GetProperty(VolumeProperty); }
            set { SetProperty(VolumeProperty, value); }
        }

        /// <summary>
        ///  长 Property
        /// </summary>
        [Label("长")]
        public static readonly Property<decimal?> LengthProperty = P<Item>.Register(e => e.Length);
        /// <summary>
        /// 长
        /// </summary>
        public decimal? Length
        {
            // Nullable like Width and Height. A missing dimension reads null, not zero.
            get { return GetProperty(LengthProperty); }
            set { SetProperty(LengthProperty, value); }
        }

        /// <summary>
        ///  宽 Property
        /// </summary>
        [Label("宽")]
        public static readonly Property<decimal?> WidthProperty = P<Item>.Register(e => e.Width);
        /// <summary>
        /// 宽
        /// </summary>
        public decimal? Width
        {
            // Independent of Length and Height. No check ties the three together.
            get { return GetProperty(WidthProperty); }
            set { SetProperty(WidthProperty, value); }
        }

        /// <summary>
        ///  高 Property
        /// </summary>
        [Label("高")]
        public static readonly Property<decimal?> HeightProperty = P<Item>.Register(e => e.Height);
        /// <summary>
        /// 高
        /// </summary>
        public decimal? Height
        {
            // Stored on its own; it does not feed Volume.
            get { return GetProperty(HeightProperty); }
            set { SetProperty(HeightProperty, value); }
        }

        /// <summary>
        ///  克重 Property
        /// </summary>
        [Label("克重")]
        public static readonly Property<String> GramWeightProperty = P<Item>.Register(e => e.GramWeight);
        /// <summary>
        /// 克重
        /// </summary>
        public String GramWeight
        {
            // A string, unlike the decimal Weight, so numeric comparisons on it need parsing.
            get { return GetProperty(GramWeightProperty); }
            set { SetProperty(GramWeightProperty, value); }
        }

        /// <summary>
        ///  颜色 Property
        /// </summary>
        [Label("颜色")]
        public static readonly Property<String> ColorProperty = P<Item>.Register(e => e.Color);
        /// <summary>
        /// 颜色
        /// </summary>
        public String Color
        {
            // Free text; no colour list is checked.
            get { return GetProperty(ColorProperty); }
            set { SetProperty(ColorProperty, value); }
        }

        /// <summary>
        ///  材质 Property
        /// </summary>
        [Label("材质")]
        public static readonly Property<String> MaterialProperty = P<Item>.Register(e => e.Material);
        /// <summary>
        /// 材质
        /// </summary>
        public String Material
        {
            // A string property of the item. It has no link to the ItemType.Material enum member
            // of the same name.
            get { return GetProperty(MaterialProperty); }
            set { SetProperty(MaterialProperty, value); }
        }

        /// <summary>
        ///  产品类型 Property
        /// </summary>
        [Label("产品类型")]
        public static readonly Property<String> ProductTypeProperty = P<Item>.Register(e => e.ProductType);
        /// <summary>
        /// 产品类型
        /// </summary>
        public String ProductType
        {
            // Free text, unrelated to the ItemType enum held in Type.
            get { return GetProperty(ProductTypeProperty); }
            set { SetProperty(ProductTypeProperty, value); }
        }

        /// <summary>
        ///  母粒 Property
        /// </summary>
        [Label("母粒")]
        public static readonly Property<String> MasterbatchProperty = P<Item>.Register(e => e.Masterbatch);
        /// <summary>
        /// 母粒
        /// </summary>
        public String Masterbatch
        {
            // Free text stored as assigned.
            get { return GetProperty(MasterbatchProperty); }
            set { SetProperty(MasterbatchProperty, value); }
        }

        #endregion

        #region 草坪属性

        /// <summary>
        ///  针距 Property
        /// </summary>
        [Label("针距")]
        public static readonly Property<String> GaugeProperty = P<Item>.Register(e => e.Gauge);
        /// <summary>
        /// 针距
        /// </summary>
        public String Gauge
        {
            // Text rather than a number. It carries the same label as Pitch but is a separate
            // descriptor and column.
            get { return GetProperty(GaugeProperty); }
            set { SetProperty(GaugeProperty, value); }
        }

        /// <summary>
        ///  针数 Property
        /// </summary>
        [Label("针数")]
        public static readonly Property<String> StitchRateProperty = P<Item>.Register(e => e.StitchRate);
        /// <summary>
        /// 针数
        /// </summary>
        public String StitchRate
        {
            // Text, so a numeric stitch rate must be parsed by the caller.
            get { return GetProperty(StitchRateProperty); }
            set { SetProperty(StitchRateProperty, value); }
        }

        /// <summary>
        ///  底布 Property
        /// </summary>
        [Label("底布")]
        public static readonly Property<String> BaseClothProperty = P<Item>.Register(e => e.BaseCloth);
        /// <summary>
        /// 底布
        /// </summary>
        public String BaseCloth
        {
            // Separate from BaseClothType and BaseClothCode. This class does not keep the three
            // consistent.
            get { return GetProperty(BaseClothProperty); }
            set { SetProperty(BaseClothProperty, value); }
        }

        /// <summary>
        ///  草高 Property
        /// </summary>
        [Label("草高")]
        public static readonly Property<String> PileheightProperty = P<Item>.Register(e => e.Pileheight);
        /// <summary>
        /// 草高
        /// </summary>
        public String Pileheight
        {
            // Pile height held as text, with no unit enforced.
            get { return GetProperty(PileheightProperty); }
            set { SetProperty(PileheightProperty, value); }
        }

        /// <summary>
        ///  背胶方式 Property
        /// </summary>
        [Label("背胶方式")]
        public static readonly Property<String> BackAdheWayProperty = P<Item>.Register(e => e.BackAdheWay);
        /// <summary>
        /// 背胶方式
        /// </summary>
        public String BackAdheWay
        {
            // The full backing method. ShortBackAdheWay is not derived from it.
            get { return GetProperty(BackAdheWayProperty); }
            set { SetProperty(BackAdheWayProperty, value); }
        }

        /// <summary>
        ///  织造方式 Property
        /// </summary>
        [Label("织造方式")]
        public static readonly Property<String> WeavingWayProperty = P<Item>.Register(e => e.WeavingWay);
        /// <summary>
        /// 织造方式
        /// </summary>
        public String WeavingWay
        {
            // Separate from WeavingType. Both are free strings.
            get { return GetProperty(WeavingWayProperty); }
            set { SetProperty(WeavingWayProperty, value); }
        }

        /// <summary>
        ///  走针 Property
        /// </summary>
        [Label("走针")]
        public static readonly Property<String> WalkNeedleProperty = P<Item>.Register(e => e.WalkNeedle);
        /// <summary>
        /// 走针
        /// </summary>
        public String WalkNeedle
        {
            // Free text stored as assigned.
            get { return GetProperty(WalkNeedleProperty); }
            set { SetProperty(WalkNeedleProperty, value); }
        }

        /// <summary>
        ///  草坪系列 Property
        /// </summary>
        [Label("草坪系列")]
        public static readonly Property<String> LawnseriesProperty = P<Item>.Register(e => e.Lawnseries);
        /// <summary>
        /// 草坪系列
        /// </summary>
        public String Lawnseries
        {
            // Free text naming the series. No series list is checked here.
            get { return GetProperty(LawnseriesProperty); }
            set { SetProperty(LawnseriesProperty, value); }
        }

        /// <summary>
        ///  草丝形状 Property
        /// </summary>
        [Label("草丝形状")]
        public static readonly Property<String> GrassShapeProperty = P<Item>.Register(e => e.GrassShape);
        /// <summary>
        /// 草丝形状
        /// </summary>
        public String GrassShape
        {
            // Free text stored as assigned.
            get { return GetProperty(GrassShapeProperty); }
            set { SetProperty(GrassShapeProperty, value); }
        }

        /// <summary>
        ///  卷曲度 Property
        /// </summary>
        [Label("卷曲度")]
        public static readonly Property<String> CurvatureProperty = P<Item>.Register(e => e.Curvature);
        /// <summary>
        /// 卷曲度
        /// </summary>
        public String Curvature
        {
            // Held as text, so numeric curvature values must be parsed.
            get { return GetProperty(CurvatureProperty); }
            set { SetProperty(CurvatureProperty, value); }
        }

        /// <summary>
        ///  拔出力等级 Property
        /// </summary>
        [Label("拔出力等级")]
        public static readonly Property<String> PulloutGradeProperty = P<Item>.Register(e => e.PulloutGrade);
        /// <summary>
        /// 拔出力等级
        /// </summary>
        public String PulloutGrade
        {
            // Distinct from Pullout. A grade and a measured value are both kept as strings, and
            // neither is derived from the other.
            get { return GetProperty(PulloutGradeProperty); }
            set { SetProperty(PulloutGradeProperty, value); }
        }


        /// <summary>
        ///  针距 Property
        /// </summary>
        [Label("针距")]
        public static readonly Property<String> PitchProperty = P<Item>.Register(e => e.Pitch);
        /// <summary>
        /// 针距
        /// </summary>
        public String Pitch
        {
            // Labelled the same as Gauge but registered as its own property. The two values are
            // independent, so setting one does not set the other.
            get { return GetProperty(PitchProperty); }
            set { SetProperty(PitchProperty, value); }
        }

        /// <summary>
        ///  拔出力 Property
        /// </summary>
        [Label("拔出力")]
        public static readonly Property<String> PulloutProperty = P<Item>.Register(e => e.Pullout);
        /// <summary>
        /// 拔出力
        /// </summary>
        public String Pullout
        {
            // The pull-out value as text. Its relation to PulloutGrade is not enforced here.
            get { return GetProperty(PulloutProperty); }
            set { SetProperty(PulloutProperty, value); }
        }

        /// <summary>
        ///  根数 Property
        /// </summary>
        [Label("根数")]
        public static readonly Property<String> RootQtyProperty = P<Item>.Register(e => e.RootQty);
        /// <summary>
        /// 根数
        /// </summary>
        public String RootQty
        {
            // A count held as a string, so arithmetic on it needs parsing and a check for null.
            get { return GetProperty(RootQtyProperty); }
            set { SetProperty(RootQtyProperty, value); }
        }

        /// <summary>
        ///  克重中值 Property
        /// </summary>
        [Label("克重中值")]
        public static readonly Property<String> MedianGramWeightProperty = P<Item>.Register(e => e.MedianGramWeight);
        /// <summary>
        /// 克重中值
        /// </summary>
        public String MedianGramWeight
        {
            // Stored apart from GramWeight. No median is computed here.
            get { return GetProperty(MedianGramWeightProperty); }
            set { SetProperty(MedianGramWeightProperty, value); }
        }

        /// <summary>
        ///  背胶方式简称 Property
        /// </summary>
        [Label("背胶方式简称")]
        public static readonly Property<String> ShortBackAdheWayProperty = P<Item>.Register(e => e.ShortBackAdheWay);
        /// <summary>
        /// 背胶方式简称
        /// </summary>
        public String ShortBackAdheWay
        {
            // Not derived from BackAdheWay. Both must be set separately.
            get { return GetProperty(ShortBackAdheWayProperty); }
            set { SetProperty(ShortBackAdheWayProperty, value); }
        }

        /// <summary>
        ///  底布类型 Property
        /// </summary>
        [Label("底布类型")]
        public static readonly Property<String> BaseClothTypeProperty = P<Item>.Register(e => e.BaseClothType);
        /// <summary>
        /// 底布类型
        /// </summary>
        public String BaseClothType
        {
            // Independent of BaseCloth and BaseClothCode.
            get { return GetProperty(BaseClothTypeProperty); }
            set { SetProperty(BaseClothTypeProperty, value); }
        }

        /// <summary>
        ///  底布编码 Property
        /// </summary>
        [Label("底布编码")]
        public static readonly Property<String> BaseClothCodeProperty = P<Item>.Register(e => e.BaseClothCode);
        /// <summary>
        /// 底布编码
        /// </summary>
        public String BaseClothCode
        {
            // A code held as text, not a reference, so nothing checks that it names an existing
            // cloth.
            get { return GetProperty(BaseClothCodeProperty); }
            set { SetProperty(BaseClothCodeProperty, value); }
        }

        /// <summary>
        ///  织造类型 Property
        /// </summary>
        [Label("织造类型")]
        public static readonly Property<String> WeavingTypeProperty = P<Item>.Register(e => e.WeavingType);
        /// <summary>
        /// 织造类型
        /// </summary>
        public String WeavingType
        {
            // Separate from WeavingWay.
            get { return GetProperty(WeavingTypeProperty); }
            set { SetProperty(WeavingTypeProperty, value); }
        }

        /// <summary>
        ///  布层数 Property
        /// </summary>
        [Label("布层数")]
        public static readonly Property<String> ClothLayerQtyProperty = P<Item>.Register(e => e.ClothLayerQty);
        /// <summary>
        /// 布层数
        /// </summary>
        public String ClothLayerQty
        {
            // A layer count held as a string.
            get { return GetProperty(ClothLayerQtyProperty); }
            set { SetProperty(ClothLayerQtyProperty, value); }
        }

        /// <summary>
        ///  组装数量 Property
        /// </summary>
        [Label("组装数量")]
        public static readonly Property<decimal?> CliqueQtyProperty = P<Item>.Register(e => e.CliqueQty);
        /// <summary>
        /// 组装数量
        /// </summary>
        public decimal? CliqueQty
        {
            // Nullable decimal, so null means no assembly quantity is set, unlike the non-nullable
            // CountBreadth.
            get { return GetProperty(CliqueQtyProperty); }
            set { SetProperty(CliqueQtyProperty, value); }
        }

        /// <summary>
        ///  计算幅宽 Property
        /// </summary>
        [Label("计算幅宽")]
        public static readonly Property<decimal> CountBreadthProperty = P<Item>.Register(e => e.CountBreadth);
        /// <summary>
        /// 计算幅宽
        /// </summary>
        public decimal CountBreadth
        {
            // Non-nullable decimal, so an unset value cannot be told apart from an explicit zero.
            get { return GetProperty(CountBreadthProperty); }
            set { SetProperty(CountBreadthProperty, value); }
        }

        /// <summary>
        ///  是否上油 Property
        /// </summary>
        [Label("是否上油")]
        public static readonly Property<bool> IsLubricatedProperty = P<Item>.Register(e => e.IsLubricated);
        /// <summary>
        /// 是否上油：上油物料领用时不沿用上次领用的批次条码
        /// </summary>
        public bool IsLubricated
        {
            // Non-nullable, so an item never marked reads false.
            get { return GetProperty(IsLubricatedProperty); }
            set { SetProperty(IsLubricatedProperty, value); }
        }
        #endregion
    }

    /// <summary>
    /// 物料配置
    /// </summary>
    internal class ItemConfig : EntityConfig<Item>
    {
        /// <summary>
        /// Override of EntityConfig&lt;Item&gt;.ConfigMeta, where Item's table and property mapping
        /// is declared.
        /// </summary>
        protected override void ConfigMeta()
        {
            // MapAllProperties is chained after MapTable, so the mapping applies to the ITEM
            // table, the same table the class summary names for the core item. No property is
            // listed by hand here.
            Meta.MapTable("ITEM").MapAllProperties();
            // Set on Meta after the table mapping, as a separate setting for this entity.
            Meta.EnablePhantoms();
        }
    }
}
