/*
 * Holds one detail row of a purchase-advice comparison that belongs to a parent MrpVersionCompare
 * record, linked through MrpVersionCompareId as a Parent reference. Each field is a managed
 * property: a static Property registered through P<PurchaseAdviceCompare>, which the instance
 * accessor reads and writes with GetProperty/SetProperty, so no value sits in a backing field.
 * Quantities are kept as strings, the comparison, order, project and demand-source kinds as enums,
 * and the item as an id plus a reference entity. PurchaseAdviceCompareConfig maps these properties
 * to a table, and PurchaseAdviceCompareCriteria is the declared query type for lists of them.
 */
using System;
using CYVIVO.APS.Common.MrpDatas;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.APS.Kitting.MrpAssignProjects.Enums;

namespace CYVIVO.APS.Kitting.MrpVersionCompares
{
    /// <summary>
    /// 采购建议对比明细
    /// </summary>
    [Serializable]
    [ChildEntity]
    [ConditionQueryType(typeof(PurchaseAdviceCompareCriteria))]
    [Label("采购建议对比明细")]
    public class PurchaseAdviceCompare : DataEntity
    {
        #region 属性
        /// <summary>
        /// 属性
        /// 对比编码
        /// </summary>
        [MaxLength(400)]
        [Label("编号")]
        public static readonly Property<string> CodeProperty = P<PurchaseAdviceCompare>.Register(e => e.Code);
        /// <summary>
        /// The 400 limit here and the HasLength(400) in PurchaseAdviceCompareConfig are declared
        /// separately, so a change to one must be made in the other as well.
        /// </summary>
        public string Code
        {
            get
            { return GetProperty(CodeProperty); }
            set
            { SetProperty(CodeProperty, value); }
        }


        /// <summary>
        /// 属性
        /// MRP分配方案
        /// </summary>
        [MaxLength(400)]
        [Label("MRP分配方案")]
        public static readonly Property<string> MrpAssignProjectProperty = P<PurchaseAdviceCompare>.Register(e => e.MrpAssignProject);
        /// <summary>
        /// The assignment scheme is stored as plain text of up to 400 characters, not as a
        /// reference to another entity.
        /// </summary>
        public string MrpAssignProject
        {
            get
            { return GetProperty(MrpAssignProjectProperty); }
            set
            { SetProperty(MrpAssignProjectProperty, value); }
        }


        /// <summary>
        /// 属性
        /// 销售订单
        /// </summary>
        [MaxLength(800)]
        [Label("销售订单")]
        public static readonly Property<string> SaleOrderProperty = P<PurchaseAdviceCompare>.Register(e => e.SaleOrder);
        /// <summary>
        /// SaleOrder allows 800 characters, twice the other limited text fields, and the config
        /// gives its column the same 800 length.
        /// </summary>
        public string SaleOrder
        {
            get
            { return GetProperty(SaleOrderProperty); }
            set
            { SetProperty(SaleOrderProperty, value); }
        }


        /// <summary>
        /// 属性
        /// 物料扩展属性
        /// </summary>
        [Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<PurchaseAdviceCompare>.Register(e => e.ItemExtProp);
        /// <summary>
        /// ItemExtProp and ItemExtPropName carry no MaxLength, and the config gives them no
        /// HasLength, so their column size is whatever MapAllProperties assigns.
        /// </summary>
        public string ItemExtProp
        {
            get
            { return GetProperty(ItemExtPropProperty); }
            set
            { SetProperty(ItemExtPropProperty, value); }
        }


        /// <summary>
        /// 属性
        /// 物料扩展属性值
        /// </summary>
        [Label("物料扩展属性值")]
        public static readonly Property<string> ItemExtPropNameProperty = P<PurchaseAdviceCompare>.Register(e => e.ItemExtPropName);
        public string ItemExtPropName
        {
            get
            { return GetProperty(ItemExtPropNameProperty); }
            set
            { SetProperty(ItemExtPropNameProperty, value); }
        }
        /// <summary>
        /// 属性
        /// 需求数量
        /// </summary>
        [Label("需求数量")]
        public static readonly Property<string> DemandQtyProperty = P<PurchaseAdviceCompare>.Register(e => e.DemandQty);
        /// <summary>
        /// DemandQty is stored as a string, as are StockAssignQty, OnWayAssignQty and
        /// InProcessAssignQty. Any sum or difference therefore needs the text parsed to a number
        /// first, and the reader must handle empty or non-numeric values.
        /// </summary>
        public string DemandQty
        {
            get
            { return GetProperty(DemandQtyProperty); }
            set
            { SetProperty(DemandQtyProperty, value); }
        }
        /// <summary>
        /// 属性
        /// 供应物料编码
        /// </summary>
        [MaxLength(400)]
        [Label("供应物料编码")]
        public static readonly Property<string> SupplyItemCodeProperty = P<PurchaseAdviceCompare>.Register(e => e.SupplyItemCode);
        /// <summary>
        /// The supply item is described by four separate 400-character text fields rather than an
        /// Item reference, so unlike ItemId it is not tied to an Item record.
        /// </summary>
        public string SupplyItemCode
        {
            get
            { return GetProperty(SupplyItemCodeProperty); }
            set
            { SetProperty(SupplyItemCodeProperty, value); }
        }


        /// <summary>
        /// 属性
        /// 供应物料名称
        /// </summary>
        [MaxLength(400)]
        [Label("供应物料名称")]
        public static readonly Property<string> SupplyItemNameProperty = P<PurchaseAdviceCompare>.Register(e => e.SupplyItemName);
        public string SupplyItemName
        {
            get
            { return GetProperty(SupplyItemNameProperty); }
            set
            { SetProperty(SupplyItemNameProperty, value); }
        }


        /// <summary>
        /// 属性
        /// 供应物料扩展属性
        /// </summary>
        [MaxLength(400)]
        [Label("供应物料扩展属性")]
        public static readonly Property<string> SupplyItemExtPropProperty = P<PurchaseAdviceCompare>.Register(e => e.SupplyItemExtProp);
        public string SupplyItemExtProp
        {
            get
            { return GetProperty(SupplyItemExtPropProperty); }
            set
            { SetProperty(SupplyItemExtPropProperty, value); }
        }


        /// <summary>
        /// 属性
        /// 供应物料扩展属性值
        /// </summary>
        [MaxLength(400)]
        [Label("供应物料扩展属性值")]
        public static readonly Property<string> SupplyItemExtPropNameProperty = P<PurchaseAdviceCompare>.Register(e => e.SupplyItemExtPropName);
        public string SupplyItemExtPropName
        {
            get
            { return GetProperty(SupplyItemExtPropNameProperty); }
            set
            { SetProperty(SupplyItemExtPropNameProperty, value); }
        }
        /// <summary>
        /// 属性
        /// 库存分配量
        /// </summary>
        [Label("库存分配量")]
        public static readonly Property<string> StockAssignQtyProperty = P<PurchaseAdviceCompare>.Register(e => e.StockAssignQty);
        public string StockAssignQty
        {
            get
            { return GetProperty(StockAssignQtyProperty); }
            set
            { SetProperty(StockAssignQtyProperty, value); }
        }
        /// <summary>
        /// 属性
        /// 在途分配量
        /// </summary>
        [Label("在途分配量")]
        public static readonly Property<string> OnWayAssignQtyProperty = P<PurchaseAdviceCompare>.Register(e => e.OnWayAssignQty);
        public string OnWayAssignQty
        {
            get
            { return GetProperty(OnWayAssignQtyProperty); }
            set
            { SetProperty(OnWayAssignQtyProperty, value); }
        }
        /// <summary>
        /// 属性
        /// 对比类型
        /// </summary>
        [Label("对比类型")]
        public static readonly Property<CompareType> CompareTypeProperty = P<PurchaseAdviceCompare>.Register(e => e.CompareType);
        /// <summary>
        /// The enum is non-nullable here, so every row holds some comparison kind; only the
        /// criteria's CompareType can be left unset.
        /// </summary>
        public CompareType CompareType
        {
            get
            { return GetProperty(CompareTypeProperty); }
            set
            { SetProperty(CompareTypeProperty, value); }
        }

        /// <summary>
        /// 属性
        /// 在制分配量
        /// </summary>
        [Label("在制分配量")]
        public static readonly Property<string> InProcessAssignQtyProperty = P<PurchaseAdviceCompare>.Register(e => e.InProcessAssignQty);
        public string InProcessAssignQty
        {
            get
            { return GetProperty(InProcessAssignQtyProperty); }
            set
            { SetProperty(InProcessAssignQtyProperty, value); }
        }
        /// <summary>
        /// 属性
        /// 物料ID
        /// </summary>
        public static readonly IRefIdProperty ItemIdProperty = P<PurchaseAdviceCompare>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        /// <summary>
        /// ItemId is the stored key of the Normal reference to Item, and the getter casts the
        /// framework's ref id to double.
        /// </summary>
        public double ItemId
        {
            get
            { return (double)GetRefId(ItemIdProperty); }
            set
            { SetRefId(ItemIdProperty, value); }
        }

        /// <summary>
        /// 属性
        /// 物料
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<PurchaseAdviceCompare>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// ItemProperty is registered on ItemIdProperty, so Item and ItemId describe one and the
        /// same reference rather than two independent values.
        /// </summary>
        public CYVIVO.Items.Item Item
        {
            get
            { return GetRefEntity(ItemProperty); }
            set
            { SetRefEntity(ItemProperty, value); }
        }
        /// <summary>
        /// 属性
        /// 订单区分
        /// </summary>
        [Label("订单区分")]
        public static readonly Property<CreateType> CreateTypeProperty = P<PurchaseAdviceCompare>.Register(e => e.CreateType);
        /// <summary>
        /// The order kind, project kind and demand-source kind that follow are single enum values
        /// stored per row.
        /// </summary>
        public CreateType CreateType
        {
            get
            { return GetProperty(CreateTypeProperty); }
            set
            { SetProperty(CreateTypeProperty, value); }
        }
        /// <summary>
        /// 属性
        /// 方案类型
        /// </summary>
        [Label("方案类型")]
        public static readonly Property<ProjectType> ProjectTypeProperty = P<PurchaseAdviceCompare>.Register(e => e.ProjectType);
        public ProjectType ProjectType
        {
            get
            { return GetProperty(ProjectTypeProperty); }
            set
            { SetProperty(ProjectTypeProperty, value); }
        }
        /// <summary>
        /// 属性
        /// 需求来源类型
        /// </summary>
        [Label("需求来源类型")]
        public static readonly Property<DemandSourceType> DemandSourceTypeProperty = P<PurchaseAdviceCompare>.Register(e => e.DemandSourceType);
        public DemandSourceType DemandSourceType
        {
            get
            { return GetProperty(DemandSourceTypeProperty); }
            set
            { SetProperty(DemandSourceTypeProperty, value); }
        }
        /// <summary>
        /// 属性
        /// 对比分析ID
        /// </summary>
        public static readonly IRefIdProperty MrpVersionCompareIdProperty = P<PurchaseAdviceCompare>.RegisterRefId(e => e.MrpVersionCompareId, ReferenceType.Parent);
        /// <summary>
        /// ReferenceType.Parent makes this the link to the owning MrpVersionCompare, matching the
        /// ChildEntity attribute on the class. The config indexes this column, so lookups of
        /// details by comparison id can use an index.
        /// </summary>
        public double MrpVersionCompareId
        {
            get
            { return (double)GetRefId(MrpVersionCompareIdProperty); }
            set
            { SetRefId(MrpVersionCompareIdProperty, value); }
        }

        /// <summary>
        /// 属性
        /// 对比分析
        /// </summary>
        public static readonly RefEntityProperty<MrpVersionCompare> MrpVersionCompareProperty = P<PurchaseAdviceCompare>.RegisterRef(e => e.MrpVersionCompare, MrpVersionCompareIdProperty);
        /// <summary>
        /// The parent entity is resolved from MrpVersionCompareId, so the entity and the id name
        /// the same record.
        /// </summary>
        public MrpVersionCompare MrpVersionCompare
        {
            get
            { return GetRefEntity(MrpVersionCompareProperty); }
            set
            { SetRefEntity(MrpVersionCompareProperty, value); }
        }
        /// <summary>
        /// 属性
        /// 物料名称(非业务字段物料/代表物料的名称,如果物料被引用)
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<PurchaseAdviceCompare>.RegisterView(e => e.ItemName, p => p.Item.Name);
        /// <summary>
        /// ItemName is a view property with no setter, and its value is taken from Item.Name
        /// through the referenced Item.
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }

        #endregion
    }
}
