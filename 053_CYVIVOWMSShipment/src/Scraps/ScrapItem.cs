/*
 * Defines the scrap record entity: each field is a static registered property plus a CLR property
 * reading and writing it through GetProperty and SetProperty, or through the ref-id and ref-entity
 * accessors for Item, ErpWarehouse and Enterprise. Each of those three references appears twice,
 * as a nullable double id and as an entity property registered with that id property.
 * ScrapItemConfig maps every property to table SCRAP_ITEM_REC, sets column lengths of 1000 and
 * 2000 on the reason and remark, and enables phantoms.
 */
using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Shipment.Interfaces.Data;
using System;
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Shipment.Scraps
{
    /// <summary>
    /// 报废记录
    /// </summary>
    [Serializable]
    [Label("报废物料记录"), RootEntity]
    public class ScrapItem : DataEntity
    {
        /// <summary>
        /// 物料
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<ScrapItem>.RegisterRefId(e => e.ItemId, ReferenceType.Strong);
        /// <summary>
        /// 物料Id
        /// </summary>
        [Label("物料")]
        public double? ItemId
        {
            // Stored as a nullable double, so null means no item is linked; ItemProperty below is
            // registered with this id property.
            get { return GetRefNullableId(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, value); }
        }
        /// <summary>
        /// 物料
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<ScrapItem>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 物料
        /// </summary>
        public Item Item
        {
            // ItemProperty takes ItemIdProperty as its id property, tying this entity view to
            // ItemId rather than to a separate field.
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }


        /// <summary>
        /// 物料代码
        /// </summary>
        [Label("物料代码")]
        public static readonly Property<string> ItemCodeProperty = P<ScrapItem>.Register(e => e.ItemCode);
        /// <summary>
        /// 物料代码
        /// </summary>
        [Label("物料代码")]
        public string ItemCode
        {
            // Code, name and specification are their own stored strings; nothing in this class
            // fills them from Item, so they hold whatever is written to them.
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }


        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<ScrapItem>.Register(e => e.ItemName);
        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public string ItemName
        {
            // Like ItemCode, a standalone string with no link to Item kept by this class.
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<ScrapItem>.Register(e => e.SpecificationModel);
        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public string SpecificationModel
        {
            // The specification is free text; no format is checked here.
            get { return GetProperty(SpecificationModelProperty); }
            set { SetProperty(SpecificationModelProperty, value); }
        }


        /// <summary>
        /// ERP子库
        /// </summary>
        [Label("ERP子库")]
        public static readonly IRefIdProperty ErpWarehouseIdProperty = P<ScrapItem>.RegisterRefId(e => e.ErpWarehouseId, ReferenceType.Strong);
        /// <summary>
        /// ERP子库Id
        /// </summary>
        [Label("ERP子库")]
        public double? ErpWarehouseId
        {
            // Nullable id of the ErpWarehouse reference; null leaves the record without one, and
            // ErpWarehouseProperty is registered with this id property.
            get { return GetRefNullableId(ErpWarehouseIdProperty); }
            set { SetRefNullableId(ErpWarehouseIdProperty, value); }
        }
        /// <summary>
        /// ERP子库
        /// </summary>
        public static readonly RefEntityProperty<ErpWarehouse> ErpWarehouseProperty = P<ScrapItem>.RegisterRef(e => e.ErpWarehouse, ErpWarehouseIdProperty);
        /// <summary>
        /// ERP子库
        /// </summary>
        public ErpWarehouse ErpWarehouse
        {
            // Entity view of ErpWarehouseId through ErpWarehouseProperty, the same pairing as Item
            // and ItemId.
            get { return GetRefEntity(ErpWarehouseProperty); }
            set { SetRefEntity(ErpWarehouseProperty, value); }
        }

        /// <summary>
        /// 单位
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> UnitProperty = P<ScrapItem>.Register(e => e.Unit);
        /// <summary>
        /// 单位
        /// </summary>
        [Label("单位")]
        public string Unit
        {
            // Unit is free text with no validation in this class.
            get { return GetProperty(UnitProperty); }
            set { SetProperty(UnitProperty, value); }
        }


        /// <summary>
        /// 总用量
        /// </summary>
        [Label("总用量")]
        public static readonly Property<decimal?> TotalQtyProperty = P<ScrapItem>.Register(e => e.TotalQty);
        /// <summary>
        /// 总用量
        /// </summary>
        [Label("总用量")]
        public decimal? TotalQty
        {
            // TotalQty is nullable, so a record can lack a total, while ScrapQty is a plain
            // decimal that cannot be null.
            get { return GetProperty(TotalQtyProperty); }
            set { SetProperty(TotalQtyProperty, value); }
        }

        /// <summary>
        /// 报废数
        /// </summary>
        [Label("报废数")]
        public static readonly Property<decimal> ScrapQtyProperty = P<ScrapItem>.Register(e => e.ScrapQty);
        /// <summary>
        /// 报废数
        /// </summary>
        [Label("报废数")]
        public decimal ScrapQty
        {
            // No ratio to TotalQty is computed here; ScrapRatio is stored on its own.
            get { return GetProperty(ScrapQtyProperty); }
            set { SetProperty(ScrapQtyProperty, value); }
        }


        /// <summary>
        /// 报废比例
        /// </summary>
        [Label("报废比例")]
        public static readonly Property<string> ScrapRatioProperty = P<ScrapItem>.Register(e => e.ScrapRatio);
        /// <summary>
        /// 报废比例
        /// </summary>
        [Label("报废比例")]
        public string ScrapRatio
        {
            // ScrapRatio is text, not a number, so any arithmetic on it must parse it first and
            // cope with values that do not parse.
            get { return GetProperty(ScrapRatioProperty); }
            set { SetProperty(ScrapRatioProperty, value); }
        }

        /// <summary>
        /// 不含税金额
        /// </summary>
        [Label("不含税金额")]
        public static readonly Property<string> NonTaxAmountProperty = P<ScrapItem>.Register(e => e.NonTaxAmount);
        /// <summary>
        /// 不含税金额
        /// </summary>
        [Label("不含税金额")]
        public string NonTaxAmount
        {
            // NonTaxAmount is likewise a string; summing it over records needs parsing, and null
            // or blank values must be handled by whoever reads it.
            get { return GetProperty(NonTaxAmountProperty); }
            set { SetProperty(NonTaxAmountProperty, value); }
        }

        /// <summary>
        /// 责任部门Id
        /// </summary>
        [Label("责任部门")]
        public static readonly IRefIdProperty EnterpriseIdProperty = P<ScrapItem>.RegisterRefId(e => e.EnterpriseId, ReferenceType.Strong);
        /// <summary>
        /// 责任部门Id
        /// </summary>
        [Label("责任部门")]
        public double? EnterpriseId
        {
            // Nullable id of the Enterprise reference; EnterpriseProperty is registered with this
            // id property, and EnterpriseName is stored apart from it.
            get { return GetRefNullableId(EnterpriseIdProperty); }
            set { SetRefNullableId(EnterpriseIdProperty, value); }
        }
        /// <summary>
        /// 责任部门
        /// </summary>
        public static readonly RefEntityProperty<Enterprise> EnterpriseProperty = P<ScrapItem>.RegisterRef(e => e.Enterprise, EnterpriseIdProperty);
        /// <summary>
        /// 责任部门
        /// </summary>
        public Enterprise Enterprise
        {
            // Entity view of EnterpriseId through EnterpriseProperty, registered like the other
            // two references.
            get { return GetRefEntity(EnterpriseProperty); }
            set { SetRefEntity(EnterpriseProperty, value); }
        }
        /// <summary>
        /// 部门名称
        /// </summary>
        [Label("部门名称")]
        public static readonly Property<string> EnterpriseNameProperty = P<ScrapItem>.Register(e => e.EnterpriseName);
        /// <summary>
        /// 部门名称
        /// </summary>
        [Label("部门名称")]
        public string EnterpriseName
        {
            // EnterpriseName is a separate stored string, so it can differ from the linked
            // Enterprise unless whoever writes the record keeps them aligned.
            get { return GetProperty(EnterpriseNameProperty); }
            set { SetProperty(EnterpriseNameProperty, value); }
        }

        /// <summary>
        /// 问题归类
        /// </summary>
        [Label("问题归类")]
        public static readonly Property<string> ProblemProperty = P<ScrapItem>.Register(e => e.Problem);
        /// <summary>
        /// 问题归类
        /// </summary>
        [Label("问题归类")]
        public string Problem
        {
            // Problem holds free text; no set of allowed categories is enforced in this class.
            get { return GetProperty(ProblemProperty); }
            set { SetProperty(ProblemProperty, value); }
        }

        /// <summary>
        /// 申请报废原因
        /// </summary>
        [Label("申请报废原因")]
        public static readonly Property<string> ScrapReasonProperty = P<ScrapItem>.Register(e => e.ScrapReason);
        /// <summary>
        /// 申请报废原因
        /// </summary>
        [Label("申请报废原因")]
        public string ScrapReason
        {
            // The column length for ScrapReason is set to 1000 in ScrapItemConfig.
            get { return GetProperty(ScrapReasonProperty); }
            set { SetProperty(ScrapReasonProperty, value); }
        }

        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<ScrapItem>.Register(e => e.Remark);
        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        public string Remark
        {
            // The column length for Remark is set to 2000 in ScrapItemConfig, the largest length
            // set there.
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }

        /// <summary>
        /// 来源Key
        /// </summary>
        [Label("来源Id")]
        public static readonly Property<string> SourceKeyProperty = P<ScrapItem>.Register(e => e.SourceKey);
        /// <summary>
        /// 来源Key
        /// </summary>
        [Label("来源Id")]
        public string SourceKey
        {
            // SourceKey is a string, not a reference, so nothing here checks that what it names
            // exists or is unique.
            get { return GetProperty(SourceKeyProperty); }
            set { SetProperty(SourceKeyProperty, value); }
        }

        /// <summary>
        /// 业务类型
        /// </summary>
        [Label("业务类型")]
        public static readonly Property<ScrapType> ScrapTypeProperty = P<ScrapItem>.Register(e => e.ScrapType);
        /// <summary>
        /// 业务类型
        /// </summary>
        [Label("业务类型")]
        public ScrapType ScrapType
        {
            // ScrapType is non-nullable, so every record carries some ScrapType value.
            get { return GetProperty(ScrapTypeProperty); }
            set { SetProperty(ScrapTypeProperty, value); }
        }

        /// <summary>
        /// 责任人
        /// </summary>
        [Label("责任人")]
        public static readonly Property<string> ProsecutionProperty = P<ScrapItem>.Register(e => e.Prosecution);
        /// <summary>
        /// 责任人
        /// </summary>
        [Label("责任人")]
        public string Prosecution
        {
            // Prosecution is a plain string, not a reference like Enterprise, so it is stored as
            // given.
            get { return GetProperty(ProsecutionProperty); }
            set { SetProperty(ProsecutionProperty, value); }
        }

        /// <summary>
        /// 流程名称
        /// </summary>
        [Label("流程名称")]
        public static readonly Property<string> FlowNameProperty = P<ScrapItem>.Register(e => e.FlowName);
        /// <summary>
        /// 流程名称
        /// </summary>
        [Label("流程名称")]
        public string FlowName
        {
            // FlowName is free text, mapped like the rest through MapAllProperties.
            get { return GetProperty(FlowNameProperty); }
            set { SetProperty(FlowNameProperty, value); }
        }
    }


    /// <summary>
    /// Meta configuration for ScrapItem, declared through EntityConfig&lt;ScrapItem&gt;.
    /// </summary>
    internal class ScrapItemConfig : EntityConfig<ScrapItem>
    {
        protected override void ConfigMeta()
        {
            // Only ScrapReason and Remark get explicit lengths below; every other mapped column
            // keeps whatever length this mapping gives it.
            Meta.MapTable("SCRAP_ITEM_REC").MapAllProperties();
            Meta.Property(ScrapItem.ScrapReasonProperty).ColumnMeta.HasLength("1000");
            Meta.Property(ScrapItem.RemarkProperty).ColumnMeta.HasLength("2000");

            Meta.EnablePhantoms();
        }
    }
}
