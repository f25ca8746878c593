/*
 * Models one row of the INF_ITEM material intermediate table as a serializable, criteria-queryable
 * root entity derived from DownloadBaseEntity. Every field is a string: a static Property<string>
 * is registered through P<ItemInf>.Register with a lambda naming the instance property, and that
 * property's getter and setter hand the registered key to GetProperty and SetProperty. Values
 * therefore live in the base entity's property storage rather than in backing fields.
 * ItemInfConfig maps the table and all registered properties, sets a 2000 column length for Name
 * and SpecificationModel only, and enables phantoms.
 */
using System;
using System.Linq.Expressions;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.MetaModel;

using CYVIVO.ObjectModel;
using CYVIVO.Resources;

namespace CYVIVO.ERPInterface.Common.InfDataEntitys.Download
{
    /// <summary>
    /// 物料中间表
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [LabelAttribute("物料中间表")]
    public class ItemInf : DownloadBaseEntity
    {
        /// <summary>
        /// Code的属性
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<ItemInf>.Register(e => e.Code);
        /// <summary>
        /// 编码
        /// </summary>
        public string Code
        {
            // Reads the value kept under CodeProperty. Every property below repeats this pattern,
            // so adding a column means registering a new static Property<string> and writing a
            // matching get/set pair that passes that same key.
            get { return GetProperty(CodeProperty); }
            // Writes through SetProperty with the registered key rather than assigning a field, so
            // the value goes through the base entity's property handling.
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// Name的属性
        /// </summary>
        [Label("名称")]
        [MaxLength(1000)]
        public static readonly Property<string> NameProperty = P<ItemInf>.Register(e => e.Name);
        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            // The property metadata caps Name at 1000 through MaxLength, while ItemInfConfig
            // separately sets the column length to 2000, so changing one of these settings leaves
            // the other as it is.
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// SpecificationModel的属性
        /// </summary>
        [Label("规格型号")]
        [MaxLength(1000)]
        public static readonly Property<string> SpecificationModelProperty = P<ItemInf>.Register(e => e.SpecificationModel);
        /// <summary>
        /// 规格型号
        /// </summary>
        public string SpecificationModel
        {
            // As with Name, the MaxLength(1000) on the property and the 2000 column length set in
            // ItemInfConfig are configured independently of each other.
            get { return GetProperty(SpecificationModelProperty); }
            set { SetProperty(SpecificationModelProperty, value); }
        }

        /// <summary>
        /// Unit的属性
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> UnitProperty = P<ItemInf>.Register(e => e.Unit);
        /// <summary>
        /// 单位
        /// </summary>
        public string Unit
        {
            // Unit has no MaxLength and no override in ItemInfConfig, so its column comes only
            // from MapAllProperties.
            get { return GetProperty(UnitProperty); }
            set { SetProperty(UnitProperty, value); }
        }

        /// <summary>
        /// ItemType的属性
        /// </summary>
        [Label("物料类型")]
        public static readonly Property<string> ItemTypeProperty = P<ItemInf>.Register(e => e.ItemType);
        /// <summary>
        /// 物料类型
        /// </summary>
        public string ItemType
        {
            get { return GetProperty(ItemTypeProperty); }
            set { SetProperty(ItemTypeProperty, value); }
        }

        /// <summary>
        /// 物料来源
        /// </summary>
        [Label("物料来源")]
        public static readonly Property<string> FMaterialSRCProperty = P<ItemInf>.Register(e => e.FMaterialSRC);
        /// <summary>
        /// 物料来源
        /// </summary>
        public string FMaterialSRC
        {
            // Kept as the raw text received; no mapping to an enum or code list happens in this
            // class.
            get { return GetProperty(FMaterialSRCProperty); }
            set { SetProperty(FMaterialSRCProperty, value); }
        }

        /// <summary>
        /// 发料方式
        /// </summary>
        [Label("发料方式")]
        public static readonly Property<string> FIssueTypeProperty = P<ItemInf>.Register(e => e.FIssueType);
        /// <summary>
        /// 发料方式
        /// </summary>
        public string FIssueType
        {
            // The issue type is stored as text with no validation, so any value written here is
            // kept unchanged.
            get { return GetProperty(FIssueTypeProperty); }
            set { SetProperty(FIssueTypeProperty, value); }
        }

        /// <summary>
        /// 启用批号管理
        /// </summary>
        [Label("启用批号管理")]
        public static readonly Property<string> FIsBatchManageProperty = P<ItemInf>.Register(e => e.FIsBatchManage);
        /// <summary>
        /// 启用批号管理
        /// </summary>
        public string FIsBatchManage
        {
            // This flag is held as a string, not a bool, so callers must compare or parse the text
            // themselves; nothing here normalises values such as case or whitespace.
            get { return GetProperty(FIsBatchManageProperty); }
            set { SetProperty(FIsBatchManageProperty, value); }
        }

        /// <summary>
        /// 启用SN码管理
        /// </summary>
        [Label("库存管理")]
        public static readonly Property<string> FIsSNManageProperty = P<ItemInf>.Register(e => e.FIsSNManage);
        /// <summary>
        /// 启用SN码管理
        /// </summary>
        public string FIsSNManage
        {
            // Another flag stored as text, with the same parsing burden on callers as
            // FIsBatchManage.
            get { return GetProperty(FIsSNManageProperty); }
            set { SetProperty(FIsSNManageProperty, value); }
        }

        /// <summary>
        /// K3内码， 也就是PRIMARYKEYVALUE
        /// </summary>
        [Label("内码")]
        public static readonly Property<string> FMaterialIDProperty = P<ItemInf>.Register(e => e.FMaterialID);
        /// <summary>
        /// K3内码， 也就是PRIMARYKEYVALUE
        /// </summary>
        public string FMaterialID
        {
            // The ERP identifier is a string, so lookups against it are string comparisons rather
            // than numeric ones; for example "10" and "010" do not match.
            get { return GetProperty(FMaterialIDProperty); }
            set { SetProperty(FMaterialIDProperty, value); }
        }

        /// <summary>
        /// 使用组织
        /// </summary>
        [Label("使用组织")]
        public static readonly Property<string> FUseOrgIdProperty = P<ItemInf>.Register(e => e.FUseOrgId);
        /// <summary>
        /// 使用组织
        /// </summary>
        public string FUseOrgId
        {
            // A plain string rather than a reference property, so no related organisation entity
            // is loaded or checked through this value.
            get { return GetProperty(FUseOrgIdProperty); }
            set { SetProperty(FUseOrgIdProperty, value); }
        }

        /// <summary>
        /// 存货类别
        /// </summary>
        [Label("存货类别")]
        public static readonly Property<string> FCategoryIDProperty = P<ItemInf>.Register(e => e.FCategoryID);
        /// <summary>
        /// 存货类别
        /// </summary>
        public string FCategoryID
        {
            // The category identifier is kept as text only; it is not linked to a category entity
            // in this class.
            get { return GetProperty(FCategoryIDProperty); }
            set { SetProperty(FCategoryIDProperty, value); }
        }


        /// <summary>
        /// 存货类别
        /// </summary>
        [Label("存货类别")]
        public static readonly Property<string> FErpClsIDProperty = P<ItemInf>.Register(e => e.FErpClsID);
        /// <summary>
        /// 存货类别
        /// </summary>
        public string FErpClsID
        {
            // FCategoryID and FErpClsID carry the same Label text, so the label alone does not
            // tell them apart and code must go by the property names.
            get { return GetProperty(FErpClsIDProperty); }
            set { SetProperty(FErpClsIDProperty, value); }
        }

        /// <summary>
        /// 禁用状态
        /// </summary>
        [Label("禁用状态")]
        public static readonly Property<string> FForbidStatusProperty = P<ItemInf>.Register(e => e.FForbidStatus);
        /// <summary>
        /// 禁用状态
        /// </summary>
        public string FForbidStatus
        {
            // The status is kept as text, so a check for a given status is a string comparison
            // against whatever value was downloaded.
            get { return GetProperty(FForbidStatusProperty); }
            set { SetProperty(FForbidStatusProperty, value); }
        }

        /// <summary>
        /// 超收上限比例
        /// </summary>
        [Label("超收上限比例")]
        public static readonly Property<string> FFinishReceiptOverRateProperty = P<ItemInf>.Register(e => e.FFinishReceiptOverRate);
        /// <summary>
        /// 超收上限比例
        /// </summary>
        public string FFinishReceiptOverRate
        {
            // A ratio stored as text: a value such as "10" is kept exactly as received, and any
            // arithmetic must parse it first, ideally with a fixed culture so decimal separators
            // are read the same everywhere.
            get { return GetProperty(FFinishReceiptOverRateProperty); }
            set { SetProperty(FFinishReceiptOverRateProperty, value); }
        }

        /// <summary>
        /// 物料负责人名称
        /// </summary>
        [Label("物料负责人名称")]
        public static readonly Property<string> FEvtatroWlfzrRProperty = P<ItemInf>.Register(e => e.FEvtatroWlfzrR);
        /// <summary>
        /// 物料负责人名称
        /// </summary>
        public string FEvtatroWlfzrR
        {
            // Holds a name as text; like every field here, it has no MaxLength, so it relies on
            // the column created by MapAllProperties.
            get { return GetProperty(FEvtatroWlfzrRProperty); }
            set { SetProperty(FEvtatroWlfzrRProperty, value); }
        }

        /// <summary>
        /// 库存等级
        /// </summary>
        [Label("库存等级")]
        public static readonly Property<string> FEvtatroKcdjProperty = P<ItemInf>.Register(e => e.FEvtatroKcdj);
        /// <summary>
        /// 库存等级
        /// </summary>
        public string FEvtatroKcdj
        {
            // The level is stored as a string, so ordering by it sorts as text: "10" sorts before
            // "9".
            get { return GetProperty(FEvtatroKcdjProperty); }
            set { SetProperty(FEvtatroKcdjProperty, value); }
        }

        /// <summary>
        /// 注册证号
        /// </summary>
        [Label(" 注册证号")]
        public static readonly Property<string> FEvtatroZczh1Property = P<ItemInf>.Register(e => e.FEvtatroZczh1);
        /// <summary>
        /// 注册证号
        /// </summary>
        public string FEvtatroZczh1
        {
            // The Label on FEvtatroZczh1Property has a leading space; the value itself is an
            // unvalidated string.
            get { return GetProperty(FEvtatroZczh1Property); }
            set { SetProperty(FEvtatroZczh1Property, value); }
        }

        /// <summary>
        /// 有效期限
        /// </summary>
        [Label("有效期限")]
        public static readonly Property<string> FEvtatroYxqxProperty = P<ItemInf>.Register(e => e.FEvtatroYxqx);
        /// <summary>
        /// 有效期限
        /// </summary>
        public string FEvtatroYxqx
        {
            // The validity period is text, so it cannot be ordered or compared as a date or
            // duration without parsing first.
            get { return GetProperty(FEvtatroYxqxProperty); }
            set { SetProperty(FEvtatroYxqxProperty, value); }
        }

        /// <summary>
        /// 来料检验
        /// </summary>
        [Label("来料检验")]
        public static readonly Property<string> FCheckIncomingProperty = P<ItemInf>.Register(e => e.FCheckIncoming);
        /// <summary>
        /// 来料检验
        /// </summary>
        public string FCheckIncoming
        {
            // Yet another string-typed flag; whatever value arrives is kept as is.
            get { return GetProperty(FCheckIncomingProperty); }
            set { SetProperty(FCheckIncomingProperty, value); }
        }

        /// <summary>
        /// 保质期单位
        /// </summary>
        [Label("保质期单位")]
        [MaxLength(1000)]
        public static readonly Property<string> FExpUnitProperty = P<ItemInf>.Register(e => e.FExpUnit);
        /// <summary>
        /// 保质期单位
        /// </summary>
        public string FExpUnit
        {
            // FExpUnit only gives meaning to FExpPeriod; both carry MaxLength(1000) and no column
            // override.
            get { return GetProperty(FExpUnitProperty); }
            set { SetProperty(FExpUnitProperty, value); }
        }

        /// <summary>
        /// 保质期
        /// </summary>
        [Label("保质期")]
        [MaxLength(1000)]
        public static readonly Property<string> FExpPeriodProperty = P<ItemInf>.Register(e => e.FExpPeriod);
        /// <summary>
        /// 保质期
        /// </summary>
        public string FExpPeriod
        {
            // Read together with FExpUnit: a period of "12" is ambiguous until the unit value is
            // known, and both must be parsed by the caller.
            get { return GetProperty(FExpPeriodProperty); }
            set { SetProperty(FExpPeriodProperty, value); }
        }

        /// <summary>
        /// 仓库
        /// </summary>
        [Label("仓库")]
        [MaxLength(1000)]
        public static readonly Property<string> FStockIdProperty = P<ItemInf>.Register(e => e.FStockId);
        /// <summary>
        /// 仓库
        /// </summary>
        public string FStockId
        {
            // The warehouse is held as a string identifier with MaxLength(1000); no warehouse
            // entity is resolved from it here.
            get { return GetProperty(FStockIdProperty); }
            set { SetProperty(FStockIdProperty, value); }
        }

        /// <summary>
        /// 拉式/推式
        /// </summary>
        [Label(" 拉式/推式")]
        [MaxLength(1000)]
        public static readonly Property<string> MaterialTypeProperty = P<ItemInf>.Register(e => e.MaterialType);
        /// <summary>
        /// 拉式/推式
        /// </summary>
        public string MaterialType
        {
            // Stores the pull/push choice as free text, so no fixed set of allowed values is
            // enforced.
            get { return GetProperty(MaterialTypeProperty); }
            set { SetProperty(MaterialTypeProperty, value); }
        }

        /// <summary>
        /// 细分型号
        /// </summary>
        [Label("细分型号")]
        [MaxLength(1000)]
        public static readonly Property<string> FEvtatroXfxhProperty = P<ItemInf>.Register(e => e.FEvtatroXfxh);
        /// <summary>
        /// 细分型号
        /// </summary>
        public string FEvtatroXfxh
        {
            // The sub-model text carries MaxLength(1000) but no explicit column length in
            // ItemInfConfig.
            get { return GetProperty(FEvtatroXfxhProperty); }
            set { SetProperty(FEvtatroXfxhProperty, value); }
        }

        /// <summary>
        /// 检验负责人
        /// </summary>
        [Label("检验负责人")]
        public static readonly Property<string> FEvtatroBasejyProperty = P<ItemInf>.Register(e => e.FEvtatroBasejy);
        /// <summary>
        /// 检验负责人
        /// </summary>
        public string FEvtatroBasejy
        {
            // The responsible person is kept as a text value, not as a reference to another
            // entity.
            get { return GetProperty(FEvtatroBasejyProperty); }
            set { SetProperty(FEvtatroBasejyProperty, value); }
        }

        /// <summary>
        /// 采购执行
        /// </summary>
        [Label("采购执行")]
        public static readonly Property<string> FEvtatroBasecgzxProperty = P<ItemInf>.Register(e => e.FEvtatroBasecgzx);
        /// <summary>
        /// 采购执行
        /// </summary>
        public string FEvtatroBasecgzx
        {
            // Also a plain text value with no reference or validation behind it.
            get { return GetProperty(FEvtatroBasecgzxProperty); }
            set { SetProperty(FEvtatroBasecgzxProperty, value); }
        }

        /// <summary>
        /// 英文名称
        /// </summary>
        [Label("英文名称")]
        public static readonly Property<string> FNameEnProperty = P<ItemInf>.Register(e => e.FNameEn);
        /// <summary>
        /// 英文名称
        /// </summary>
        public string FNameEn
        {
            // Unlike Name, the English name has no MaxLength and no widened column, so it depends
            // on the default mapping alone.
            get { return GetProperty(FNameEnProperty); }
            set { SetProperty(FNameEnProperty, value); }
        }

        /// <summary>
        /// 英文规格型号
        /// </summary>
        [Label("英文规格型号")]
        public static readonly Property<string> FSpecificationEnProperty = P<ItemInf>.Register(e => e.FSpecificationEn);
        /// <summary>
        /// 英文规格型号
        /// </summary>
        public string FSpecificationEn
        {
            // Same as FNameEn: no MaxLength and no column override, unlike the Chinese
            // SpecificationModel.
            get { return GetProperty(FSpecificationEnProperty); }
            set { SetProperty(FSpecificationEnProperty, value); }
        }

        /// <summary>
        /// 适用机型
        /// </summary>
        [Label("适用机型")]
        public static readonly Property<string> FSuitModelProperty = P<ItemInf>.Register(e => e.FSuitModel);
        /// <summary>
        /// 适用机型
        /// </summary>
        public string FSuitModel
        {
            // The applicable-model list is stored as one string, so any splitting into separate
            // models is left to callers.
            get { return GetProperty(FSuitModelProperty); }
            set { SetProperty(FSuitModelProperty, value); }
        }

        /// <summary>
        /// 长
        /// </summary>
        [Label("长")]
        public static readonly Property<string> FLengthProperty = P<ItemInf>.Register(e => e.FLength);
        /// <summary>
        /// 长
        /// </summary>
        public string FLength
        {
            // FLength, FWidth and FHeight are three separate strings with no unit field of their
            // own; computing a volume means parsing all three, e.g. "2", "3" and "4" give 24 once
            // converted.
            get { return GetProperty(FLengthProperty); }
            set { SetProperty(FLengthProperty, value); }
        }

        /// <summary>
        /// 宽
        /// </summary>
        [Label("宽")]
        public static readonly Property<string> FWidthProperty = P<ItemInf>.Register(e => e.FWidth);
        /// <summary>
        /// 宽
        /// </summary>
        public string FWidth
        {
            // Parsed together with FLength and FHeight when a numeric size is needed; an empty or
            // non-numeric string must be handled by the caller.
            get { return GetProperty(FWidthProperty); }
            set { SetProperty(FWidthProperty, value); }
        }

        /// <summary>
        /// 高
        /// </summary>
        [Label("高")]
        public static readonly Property<string> FHeightProperty = P<ItemInf>.Register(e => e.FHeight);
        /// <summary>
        /// 高
        /// </summary>
        public string FHeight
        {
            // Completes the three dimensions; none of them is converted or checked in this class.
            get { return GetProperty(FHeightProperty); }
            set { SetProperty(FHeightProperty, value); }
        }

        /// <summary>
        /// 净重
        /// </summary>
        [Label("净重")]
        public static readonly Property<string> FNetweightProperty = P<ItemInf>.Register(e => e.FNetweight);
        /// <summary>
        /// 净重
        /// </summary>
        public string FNetweight
        {
            // The net weight is text; arithmetic on it requires parsing, and no unit accompanies
            // it here.
            get { return GetProperty(FNetweightProperty); }
            set { SetProperty(FNetweightProperty, value); }
        }

        /// <summary>
        /// 最小包装量
        /// </summary>
        [Label("最小包装量")]
        public static readonly Property<string> FIncreaseQtyProperty = P<ItemInf>.Register(e => e.FIncreaseQty);
        /// <summary>
        /// 最小包装量
        /// </summary>
        public string FIncreaseQty
        {
            // The minimum package quantity is a string, so it must be parsed, e.g. "50" to 50,
            // before it can be used as a multiple.
            get { return GetProperty(FIncreaseQtyProperty); }
            set { SetProperty(FIncreaseQtyProperty, value); }
        }

        /// <summary>
        /// 是否启用BOM版本
        /// </summary>
        [Label("是否启用BOM版本")]
        public static readonly Property<string> FIsEnableProperty = P<ItemInf>.Register(e => e.FIsEnable);
        /// <summary>
        /// 是否启用BOM版本
        /// </summary>
        public string FIsEnable
        {
            // Stored as a text flag, with the same caller-side parsing as the other flags.
            get { return GetProperty(FIsEnableProperty); }
            set { SetProperty(FIsEnableProperty, value); }
        }

        /// <summary>
        /// 英文描述
        /// </summary>
        [Label("英文描述")]
        public static readonly Property<string> EnglishDescProperty = P<ItemInf>.Register(e => e.EnglishDesc);
        /// <summary>
        /// 英文描述
        /// </summary>
        public string EnglishDesc
        {
            // A free-text description with no length limit declared on the property.
            get { return GetProperty(EnglishDescProperty); }
            set { SetProperty(EnglishDescProperty, value); }
        }

        /// <summary>
        /// ERP产品分类
        /// </summary>
        [Label("产品分类")]
        public static readonly Property<string> FEvtatroAssistantCpflProperty = P<ItemInf>.Register(e => e.FEvtatroAssistantCpfl);
        /// <summary>
        /// ERP产品分类
        /// </summary>
        public string FEvtatroAssistantCpfl
        {
            // The classification is kept as text, not as a link to a classification entity.
            get { return GetProperty(FEvtatroAssistantCpflProperty); }
            set { SetProperty(FEvtatroAssistantCpflProperty, value); }
        }

        /// <summary>
        /// ERP财务分类
        /// </summary>
        [Label("财务分类")]
        public static readonly Property<string> FEvtatroAssisCwflProperty = P<ItemInf>.Register(e => e.FEvtatroAssisCwfl);
        /// <summary>
        /// ERP财务分类
        /// </summary>
        public string FEvtatroAssisCwfl
        {
            // Like FEvtatroAssistantCpfl, this classification is kept as an unlinked string.
            get { return GetProperty(FEvtatroAssisCwflProperty); }
            set { SetProperty(FEvtatroAssisCwflProperty, value); }
        }

        /// <summary>
        /// 销售区域
        /// </summary>
        [Label("销售区域")]
        public static readonly Property<string> FEvtatroXsqyProperty = P<ItemInf>.Register(e => e.FEvtatroXsqy);
        /// <summary>
        /// 销售区域
        /// </summary>
        public string FEvtatroXsqy
        {
            // The sales region is stored as a plain string without validation.
            get { return GetProperty(FEvtatroXsqyProperty); }
            set { SetProperty(FEvtatroXsqyProperty, value); }
        }

        /// <summary>
        /// 产品机型
        /// </summary>
        [Label("产品机型")]
        public static readonly Property<string> FEvtatroCpjxProperty = P<ItemInf>.Register(e => e.FEvtatroCpjx);
        /// <summary>
        /// 产品机型
        /// </summary>
        public string FEvtatroCpjx
        {
            // The product model is free text; it has no tie to FSuitModel beyond both being
            // strings.
            get { return GetProperty(FEvtatroCpjxProperty); }
            set { SetProperty(FEvtatroCpjxProperty, value); }
        }

        /// <summary>
        /// 是否含电
        /// </summary>
        [Label("是否含电")]
        public static readonly Property<string> FEvtatroSfhdProperty = P<ItemInf>.Register(e => e.FEvtatroSfhd);
        /// <summary>
        /// 是否含电
        /// </summary>
        public string FEvtatroSfhd
        {
            // The last field is another text flag; like the rest, it is mapped by MapAllProperties
            // in ItemInfConfig.
            get { return GetProperty(FEvtatroSfhdProperty); }
            set { SetProperty(FEvtatroSfhdProperty, value); }
        }
    }

    /// <summary>
    /// Holds the persistence metadata for ItemInf; ConfigMeta is protected, so it is invoked
    /// through the EntityConfig&lt;ItemInf&gt; base rather than by callers.
    /// </summary>
    internal class ItemInfConfig : CYVIVO.MetaModel.EntityConfig<ItemInf>
    {
        protected override void ConfigMeta()
        {
            // Maps to INF_ITEM and then maps every registered property, which is why each new
            // Property<string> above gets a column without a separate entry here.
            Meta.MapTable("INF_ITEM").MapAllProperties();

            // After the blanket mapping, only Name's column length is changed to 2000; the
            // property-level MaxLength(1000) stays as declared.
            Meta.Property(e => e.Name).ColumnMeta.HasLength(2000);
            // The same 2000 column length for SpecificationModel; no other column in this entity
            // gets an explicit length.
            Meta.Property(e => e.SpecificationModel).ColumnMeta.HasLength(2000);
            // Enables phantoms for this entity, the same call ProductFamilyInfConfig makes for its
            // table.
            Meta.EnablePhantoms();
        }
    }
}
