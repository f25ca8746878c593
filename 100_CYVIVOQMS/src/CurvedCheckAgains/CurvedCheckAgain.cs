/*
 * Defines a persisted inspection record entity and its table mapping. Every value is declared as a
 * static property key registered through P<CurvedCheckAgain>, and each instance property reads and
 * writes through that key via GetProperty and SetProperty instead of a backing field. Two
 * references, product and inspector, are each stored as a nullable double id paired with an entity
 * property registered on that id. Three read-only view properties project the code, name or
 * person's name through those references. The internal config class maps the entity to the
 * QMS_Curved_CheckAgain table, overrides three column lengths, enables phantoms and adds no
 * validation rules of its own.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Common.Configs.CommonConfigs;

using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Common.Employees;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Items;

namespace CYVIVO.QMS.CurvedCheckAgains {
    /// <summary>
    /// 曲丝复检单
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("曲丝复检")]
    [CYVIVO.Common.Configs.EntityWithConfig(typeof(NoConfig), "曲丝复检单号配置项", "曲丝复检单号配置规则")]
    [ConditionQueryType(typeof(CurvedCheckAgainCriteria))]
    public class CurvedCheckAgain : DataEntity {

        /// <summary>
        /// 检验时间
        /// </summary>
        [Label("检验时间")]
        public static readonly Property<System.DateTime> CheckTimeProperty = P<CurvedCheckAgain>.Register(e => e.CheckTime);
        /// <summary>
        /// 检验时间
        /// </summary>
        public DateTime CheckTime {
            // The value is held by the DataEntity base under CheckTimeProperty, so code that
            // bypasses this key, such as reflection on fields, will not find it.
            get { return GetProperty(CheckTimeProperty); }
            // CheckTime is a non-nullable DateTime, so this record cannot use null to mean that no
            // inspection time has been set.
            set { SetProperty(CheckTimeProperty, value); }
        }

        /// <summary>
        /// 检验单号
        /// </summary>
        [Label("检验单号")]
        [Required]
        public static readonly Property<System.String> CheckNoProperty = P<CurvedCheckAgain>.Register(e => e.CheckNo);
        /// <summary>
        /// 检验单号
        /// </summary>
        public String CheckNo {
            // The Required attribute sits on CheckNoProperty, the static key, not on this
            // accessor, so the rule belongs to the registered metadata.
            get { return GetProperty(CheckNoProperty); }
            // Writes go through the same key the Required rule is declared on.
            set { SetProperty(CheckNoProperty, value); }
        }

        /// <summary>
        /// 产品
        /// </summary>
        [Label("产品")]
        public static readonly IRefIdProperty ItemIdProperty = P<CurvedCheckAgain>.RegisterRefId(e => e.ItemId);
        /// <summary>
        /// 产品
        /// </summary>
        public double? ItemId {
            // ItemId is a nullable double, so null means no product is linked; it reads the raw
            // key stored under ItemIdProperty.
            get { return GetRefNullableId(ItemIdProperty); }
            // SetRefNullableId is used instead of SetProperty because ItemIdProperty was
            // registered with RegisterRefId as a reference key.
            set { SetRefNullableId(ItemIdProperty, value); }
        }

        /// <summary>
        /// ItemProperty is registered against ItemIdProperty, so Item and ItemId describe a single
        /// link, and the ProductCode and ProductName views below read through this reference.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<CurvedCheckAgain>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 产品
        /// </summary>
        public CYVIVO.Items.Item Item {
            // GetRefEntity returns the Item reached through the paired ItemIdProperty key, not a
            // separately stored object.
            get { return GetRefEntity(ItemProperty); }
            // Assignment goes through SetRefEntity on the reference property that shares
            // ItemIdProperty with ItemId.
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 草丝型号
        /// </summary>
        [Label("草丝型号")]
        [Required]
        public static readonly Property<System.String> SilkModelProperty = P<CurvedCheckAgain>.Register(e => e.SilkModel);
        /// <summary>
        /// 草丝型号
        /// </summary>
        public String SilkModel {
            // SilkModel is plain text and has no link to the Item reference, so it can differ from
            // the linked product's data.
            get { return GetProperty(SilkModelProperty); }
            set { SetProperty(SilkModelProperty, value); }
        }

        /// <summary>
        /// 数量
        /// </summary>
        [Label("数量")]
        [Required]
        public static readonly Property<System.String> QtyProperty = P<CurvedCheckAgain>.Register(e => e.Qty);
        /// <summary>
        /// 数量
        /// </summary>
        public String Qty {
            // Qty is a string, not a number, so totals or comparisons need the caller to parse it
            // first.
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// 生产批次
        /// </summary>
        [Label("生产批次")]
        [Required]
        public static readonly Property<System.String> LotNoProperty = P<CurvedCheckAgain>.Register(e => e.LotNo);
        /// <summary>
        /// 生产批次
        /// </summary>
        public String LotNo {
            // LotNo is required, free text, and not a reference to any batch entity.
            get { return GetProperty(LotNoProperty); }
            set { SetProperty(LotNoProperty, value); }
        }

        /// <summary>
        /// 客户名称
        /// </summary>
        [Label("客户名称")]
        [Required]
        public static readonly Property<System.String> CustomerNameProperty = P<CurvedCheckAgain>.Register(e => e.CustomerName);
        /// <summary>
        /// 客户名称
        /// </summary>
        public String CustomerName {
            // CustomerName is stored as text, not as a customer reference.
            get { return GetProperty(CustomerNameProperty); }
            set { SetProperty(CustomerNameProperty, value); }
        }

        /// <summary>
        /// 回缩率
        /// </summary>
        [Label("回缩率")]
        [Required]
        public static readonly Property<System.String> ShrinkageRateProperty = P<CurvedCheckAgain>.Register(e => e.ShrinkageRate);
        /// <summary>
        /// 回缩率
        /// </summary>
        public String ShrinkageRate {
            // ShrinkageRate is a string, so a rate such as 3.5 and any unit or percent sign are
            // stored exactly as entered.
            get { return GetProperty(ShrinkageRateProperty); }
            set { SetProperty(ShrinkageRateProperty, value); }
        }

        /// <summary>
        /// 单位
        /// </summary>
        [Label("单位")]
        [Required]
        public static readonly Property<System.String> UnitProperty = P<CurvedCheckAgain>.Register(e => e.Unit);
        /// <summary>
        /// 单位
        /// </summary>
        public String Unit {
            // Unit is required text that describes Qty and is not validated against any list.
            get { return GetProperty(UnitProperty); }
            set { SetProperty(UnitProperty, value); }
        }

        /// <summary>
        /// 检验员
        /// </summary>
        [Label("检验员")]
        public static readonly IRefIdProperty InspectorIdProperty = P<CurvedCheckAgain>.RegisterRefId(e => e.InspectorId);
        /// <summary>
        /// 检验员
        /// </summary>
        public double? InspectorId {
            // InspectorId is the nullable double key behind the Inspector reference. It has no
            // Required attribute of its own.
            get { return GetRefNullableId(InspectorIdProperty); }
            set { SetRefNullableId(InspectorIdProperty, value); }
        }

        /// <summary>
        /// Required is placed on this reference property, not on InspectorIdProperty. The product
        /// link has Required on neither of its two properties.
        /// </summary>
        [Label("检验员")]
        [Required]
        public static readonly RefEntityProperty<CYVIVO.Common.Employees.Employee> InspectorProperty = P<CurvedCheckAgain>.RegisterRef(e => e.Inspector, InspectorIdProperty);
        /// <summary>
        /// 检验员
        /// </summary>
        public CYVIVO.Common.Employees.Employee Inspector {
            // GetRefEntity returns the Employee reached through InspectorIdProperty. InspectorName
            // projects Name from this reference.
            get { return GetRefEntity(InspectorProperty); }
            // Setting the employee goes through the reference property paired with
            // InspectorIdProperty.
            set { SetRefEntity(InspectorProperty, value); }
        }

        /// <summary>
        /// 检验状态
        /// </summary>
        [Label("检验状态")]
        [Required]
        public static readonly Property<InspectionStatusEnum?> InspectionStatusProperty = P<CurvedCheckAgain>.Register(e => e.InspectionStatus);
        /// <summary>
        /// 检验状态
        /// </summary>
        public InspectionStatusEnum? InspectionStatus {
            // The type allows null, but the key carries Required, so the declared rule treats a
            // missing status as invalid.
            get { return GetProperty(InspectionStatusProperty); }
            // Stored under InspectionStatusProperty as a nullable enum value.
            set { SetProperty(InspectionStatusProperty, value); }
        }

        /// <summary>
        /// 使用方案
        /// </summary>
        [Label("使用方案")]
        public static readonly Property<UsageScenariosEnum?> UsageScenariosProperty = P<CurvedCheckAgain>.Register(e => e.UsageScenarios);
        /// <summary>
        /// 使用方案
        /// </summary>
        public UsageScenariosEnum? UsageScenarios {
            // UsageScenarios is nullable and not Required, so it may stay empty while the status
            // is set.
            get { return GetProperty(UsageScenariosProperty); }
            set { SetProperty(UsageScenariosProperty, value); }
        }

        /// <summary>
        /// 确认时间
        /// </summary>
        [Label("确认时间")]
        public static readonly Property<System.DateTime> ComfirmTimeProperty = P<CurvedCheckAgain>.Register(e => e.ComfirmTime);
        /// <summary>
        /// 确认时间
        /// </summary>
        public DateTime ComfirmTime {
            // ComfirmTime is non-nullable, unlike the enum fields, so whether a record has been
            // confirmed cannot be read from a null here.
            get { return GetProperty(ComfirmTimeProperty); }
            set { SetProperty(ComfirmTimeProperty, value); }
        }

        /// <summary>
        /// 确认人
        /// </summary>
        [Label("确认人")]
        public static readonly Property<System.String> ComfirmterProperty = P<CurvedCheckAgain>.Register(e => e.Comfirmter);
        /// <summary>
        /// 确认人
        /// </summary>
        public String Comfirmter {
            // Comfirmter is free text, unlike Inspector, which is an Employee reference.
            get { return GetProperty(ComfirmterProperty); }
            set { SetProperty(ComfirmterProperty, value); }
        }

        /// <summary>
        /// 工厂
        /// </summary>
        [Label("工厂")]
        [Required]
        public static readonly Property<System.String> FactoryProperty = P<CurvedCheckAgain>.Register(e => e.Factory);
        /// <summary>
        /// 工厂
        /// </summary>
        public String Factory {
            // Factory is required text.
            get { return GetProperty(FactoryProperty); }
            set { SetProperty(FactoryProperty, value); }
        }

        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        public static readonly Property<System.String> RemarkProperty = P<CurvedCheckAgain>.Register(e => e.Remark);
        /// <summary>
        /// 备注
        /// </summary>
        public String Remark {
            // The config caps the Remark column at 500 characters.
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }

        /// <summary>
        /// 生产通知单号
        /// </summary>
        [Label("生产通知单号")]
        public static readonly Property<System.String> ProductionNoteNoProperty = P<CurvedCheckAgain>.Register(e => e.ProductionNoteNo);
        /// <summary>
        /// 生产通知单号
        /// </summary>
        public String ProductionNoteNo {
            // ProductionNoteNo holds another document's number as text, with no reference key.
            get { return GetProperty(ProductionNoteNoProperty); }
            set { SetProperty(ProductionNoteNoProperty, value); }
        }

        /// <summary>
        /// 标签
        /// </summary>
        [Label("标签")]
        public static readonly Property<System.String> LabelsProperty = P<CurvedCheckAgain>.Register(e => e.Labels);
        /// <summary>
        /// 标签
        /// </summary>
        public String Labels {
            // The config maps Labels to a 4000-character column, the widest set in this file.
            get { return GetProperty(LabelsProperty); }
            set { SetProperty(LabelsProperty, value); }
        }

        /// <summary>
        /// 转移单号
        /// </summary>
        [Label("转移单号")]
        public static readonly Property<System.String> OnhandMoveNoProperty = P<CurvedCheckAgain>.Register(e => e.OnhandMoveNo);
        /// <summary>
        /// 转移单号
        /// </summary>
        public String OnhandMoveNo {
            // OnhandMoveNo and the line number below it are plain strings, so the source row is
            // located by value, not by a reference.
            get { return GetProperty(OnhandMoveNoProperty); }
            set { SetProperty(OnhandMoveNoProperty, value); }
        }

        /// <summary>
        /// 转移单明细行号
        /// </summary>
        [Label("转移单明细行号")]
        public static readonly Property<System.String> OnhandMoveLineNoProperty = P<CurvedCheckAgain>.Register(e => e.OnhandMoveLineNo);
        /// <summary>
        /// 转移单明细行号
        /// </summary>
        public String OnhandMoveLineNo {
            // The line number is a string, so "10" sorts before "2" in text order.
            get { return GetProperty(OnhandMoveLineNoProperty); }
            set { SetProperty(OnhandMoveLineNoProperty, value); }
        }

        /// <summary>
        /// 合同号
        /// </summary>
        [Label("合同号")]
        public static readonly Property<System.String> ContractNoProperty = P<CurvedCheckAgain>.Register(e => e.ContractNo);
        /// <summary>
        /// 合同号
        /// </summary>
        public String ContractNo {
            // ContractNo is optional text.
            get { return GetProperty(ContractNoProperty); }
            set { SetProperty(ContractNoProperty, value); }
        }

        /// <summary>
        /// 产品编码
        /// </summary>
        [Label("产品编码")]
        public static readonly Property<string> ProductCodeProperty = P<CurvedCheckAgain>.RegisterView(e => e.ProductCode, p => p.Item.Code);
        /// <summary>
        /// 产品编码
        /// </summary>
        public string ProductCode
        {
            // Registered with RegisterView over p.Item.Code, so this getter-only value comes from
            // the linked Item and has no setter on this entity.
            get { return GetProperty(ProductCodeProperty); }
        }
        /// <summary>
        /// 产品名称
        /// </summary>
        [Label("产品名称")]
        public static readonly Property<string> ProductNameProperty = P<CurvedCheckAgain>.RegisterView(e => e.ProductName, p => p.Item.Name);
        /// <summary>
        /// 产品名称
        /// </summary>
        public string ProductName
        {
            // Like ProductCode, this view is projected from the Item reference, here its Name.
            get { return GetProperty(ProductNameProperty); }
        }
        /// <summary>
        /// 检验员姓名
        /// </summary>
        [Label("检验员姓名")]
        public static readonly Property<string> InspectorNameProperty = P<CurvedCheckAgain>.RegisterView(e => e.InspectorName, p => p.Inspector.Name);
        /// <summary>
        /// 检验员姓名
        /// </summary>
        public string InspectorName
        {
            // Projected from Inspector.Name through the Employee reference, so it follows
            // whichever employee InspectorId points to.
            get { return GetProperty(InspectorNameProperty); }
        }

        /// <summary>
        /// 测量值1
        /// </summary>
        [Label("测量值1")]
        public static readonly Property<System.Decimal?> TestValue1Property = P<CurvedCheckAgain>.Register(e => e.TestValue1);
        /// <summary>
        /// 测量值1
        /// </summary>
        public Decimal? TestValue1 {
            // TestValue1 is the first of ten nullable decimal slots. Each has its own key, so any
            // slot can stay null while the others hold readings.
            get { return GetProperty(TestValue1Property); }
            // Decimal keeps entered readings such as 0.1 exact, where a binary floating type would
            // round them.
            set { SetProperty(TestValue1Property, value); }
        }

        /// <summary>
        /// 测量值2
        /// </summary>
        [Label("测量值2")]
        public static readonly Property<System.Decimal?> TestValue2Property = P<CurvedCheckAgain>.Register(e => e.TestValue2);
        /// <summary>
        /// 测量值2
        /// </summary>
        public Decimal? TestValue2 {
            // The same pattern as TestValue1, stored under its own key.
            get { return GetProperty(TestValue2Property); }
            set { SetProperty(TestValue2Property, value); }
        }

        /// <summary>
        /// 测量值3
        /// </summary>
        [Label("测量值3")]
        public static readonly Property<System.Decimal?> TestValue3Property = P<CurvedCheckAgain>.Register(e => e.TestValue3);
        /// <summary>
        /// 测量值3
        /// </summary>
        public Decimal? TestValue3 {
            get { return GetProperty(TestValue3Property); }
            set { SetProperty(TestValue3Property, value); }
        }

        /// <summary>
        /// 测量值4
        /// </summary>
        [Label("测量值4")]
        public static readonly Property<System.Decimal?> TestValue4Property = P<CurvedCheckAgain>.Register(e => e.TestValue4);
        /// <summary>
        /// 测量值4
        /// </summary>
        public Decimal? TestValue4 {
            get { return GetProperty(TestValue4Property); }
            set { SetProperty(TestValue4Property, value); }
        }

        /// <summary>
        /// 测量值5
        /// </summary>
        [Label("测量值5")]
        public static readonly Property<System.Decimal?> TestValue5Property = P<CurvedCheckAgain>.Register(e => e.TestValue5);
        /// <summary>
        /// 测量值5
        /// </summary>
        public Decimal? TestValue5 {
            // Slots are independent, so code that averages readings has to skip the null slots
            // itself.
            get { return GetProperty(TestValue5Property); }
            set { SetProperty(TestValue5Property, value); }
        }

        /// <summary>
        /// 测量值6
        /// </summary>
        [Label("测量值6")]
        public static readonly Property<System.Decimal?> TestValue6Property = P<CurvedCheckAgain>.Register(e => e.TestValue6);
        /// <summary>
        /// 测量值6
        /// </summary>
        public Decimal? TestValue6 {
            get { return GetProperty(TestValue6Property); }
            set { SetProperty(TestValue6Property, value); }
        }

        /// <summary>
        /// 测量值7
        /// </summary>
        [Label("测量值7")]
        public static readonly Property<System.Decimal?> TestValue7Property = P<CurvedCheckAgain>.Register(e => e.TestValue7);
        /// <summary>
        /// 测量值7
        /// </summary>
        public Decimal? TestValue7 {
            get { return GetProperty(TestValue7Property); }
            set { SetProperty(TestValue7Property, value); }
        }

        /// <summary>
        /// 测量值8
        /// </summary>
        [Label("测量值8")]
        public static readonly Property<System.Decimal?> TestValue8Property = P<CurvedCheckAgain>.Register(e => e.TestValue8);
        /// <summary>
        /// 测量值8
        /// </summary>
        public Decimal? TestValue8 {
            get { return GetProperty(TestValue8Property); }
            set { SetProperty(TestValue8Property, value); }
        }

        /// <summary>
        /// 测量值9
        /// </summary>
        [Label("测量值9")]
        public static readonly Property<System.Decimal?> TestValue9Property = P<CurvedCheckAgain>.Register(e => e.TestValue9);
        /// <summary>
        /// 测量值9
        /// </summary>
        public Decimal? TestValue9 {
            get { return GetProperty(TestValue9Property); }
            set { SetProperty(TestValue9Property, value); }
        }

        /// <summary>
        /// 测量值10
        /// </summary>
        [Label("测量值10")]
        public static readonly Property<System.Decimal?> TestValue10Property = P<CurvedCheckAgain>.Register(e => e.TestValue10);
        /// <summary>
        /// 测量值10
        /// </summary>
        public Decimal? TestValue10 {
            // TestValue10 is the last slot. Adding an eleventh reading needs a new registered key
            // and property, because there is no collection.
            get { return GetProperty(TestValue10Property); }
            set { SetProperty(TestValue10Property, value); }
        }
        /// <summary>
        /// 草坪型号
        /// </summary>
        [Label("草坪型号")]
        public static readonly Property<string> LawnModelProperty = P<CurvedCheckAgain>.Register(e => e.LawnModel);
        /// <summary>
        /// 草坪型号
        /// </summary>
        public string LawnModel
        {
            // LawnModel is optional and separate from the required SilkModel.
            get { return GetProperty(LawnModelProperty); }
            set { SetProperty(LawnModelProperty, value); }
        }
        /// <summary>
        /// 针距
        /// </summary>
        [Label("针距")]
        public static readonly Property<string> StitchProperty = P<CurvedCheckAgain>.Register(e => e.Stitch);
        /// <summary>
        /// 针距
        /// </summary>
        public string Stitch
        {
            // Stitch is stored as text, so any spacing value keeps the units written in it.
            get { return GetProperty(StitchProperty); }
            set { SetProperty(StitchProperty, value); }
        }
        /// <summary>
        /// 草丝颜色
        /// </summary>
        [Label("草丝颜色")]
        public static readonly Property<string> ItemColorProperty = P<CurvedCheckAgain>.Register(e => e.ItemColor);
        /// <summary>
        /// 草丝颜色
        /// </summary>
        public string ItemColor
        {
            // ItemColor is text held on this record, independent of the Item reference.
            get { return GetProperty(ItemColorProperty); }
            set { SetProperty(ItemColorProperty, value); }
        }
        /// <summary>
        /// 色母号
        /// </summary>
        [Label("色母号")]
        public static readonly Property<System.String> ColorMasterBatchProperty = P<CurvedCheckAgain>.Register(e => e.ColorMasterBatch);
        /// <summary>
        /// 色母号
        /// </summary>
        public String ColorMasterBatch {
            // ColorMasterBatch is widened to 4000 characters in the config.
            get { return GetProperty(ColorMasterBatchProperty); }
            set { SetProperty(ColorMasterBatchProperty, value); }
        }
    }

    /// <summary>
    /// EntityConfig&lt;CurvedCheckAgain&gt; ties this mapping to the entity. The class is internal,
    /// so it is used only inside this assembly.
    /// </summary>
    internal class CurvedCheckAgainConfig : EntityConfig<CurvedCheckAgain> {

        /// <summary>
        /// ConfigMeta declares the storage mapping. Column overrides are applied to the same Meta
        /// after the table is mapped.
        /// </summary>
        protected override void ConfigMeta() {
            // MapAllProperties maps every registered property. View properties such as ProductCode
            // read through references rather than being set on this entity.
            Meta.MapTable("QMS_Curved_CheckAgain").MapAllProperties();
            // Re-addresses RemarkProperty after the bulk mapping so that its column length is 500.
            Meta.Property(CurvedCheckAgain.RemarkProperty).MapColumn().HasLength(500);
            // Labels gets a 4000-character column.
            Meta.Property(CurvedCheckAgain.LabelsProperty).MapColumn().HasLength(4000);
            // ColorMasterBatch also gets 4000, matching Labels.
            Meta.Property(CurvedCheckAgain.ColorMasterBatchProperty).MapColumn().HasLength(4000);


            // EnablePhantoms is set last in ConfigMeta, after the table and column mapping.
            Meta.EnablePhantoms();
        }

        /// <summary>
        /// The empty override declares no extra rules, so validation comes only from attributes
        /// such as Required on the property keys.
        /// </summary>
        protected override void AddValidations(IValidationDeclarer rules) { }
    }
}
