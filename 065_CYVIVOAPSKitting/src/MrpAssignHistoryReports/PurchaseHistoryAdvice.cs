/*
 * Describes one stored row of historical purchase advice. It records which item to buy and how
 * much, when to order it and when it should arrive, which sales or production order it serves, and
 * which report, project type, source and creation type it belongs to. Plain values are managed
 * properties held through GetProperty and SetProperty. Item and supplier are references, each
 * stored as an ID property plus an entity property registered against that ID. ItemName and
 * SupplierName are read-only view properties taken from the referenced entity's Name. The
 * ConditionQueryType attribute links the entity to PurchaseHistoryAdviceCriteria.
 */
using System;
using CYVIVO.APS.Common.MrpDatas;
using CYVIVO.APS.Kitting.MrpAssignProjects.Enums;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;


namespace CYVIVO.APS.Kitting.MrpAssignHistoryReports
{

    /// <summary>
    /// 采购建议(历史版本)
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(PurchaseHistoryAdviceCriteria))]
    [Label("采购建议(历史版本)")]
    public class PurchaseHistoryAdvice : DataEntity
    {
        /// <summary>
        ///  单据编号
        /// </summary>
        [Label("单据编号")]
        public static readonly Property<string> CodeProperty = P<PurchaseHistoryAdvice>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { this.SetProperty(CodeProperty, value); }
        }

        /// <summary>
        ///  扩展属性
        /// </summary>
        [Label("扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<PurchaseHistoryAdvice>.Register(e => e.ItemExtProp);
        /// <summary>
        /// ItemExtProp and ItemExtPropName are two separate strings, labelled as the extension
        /// property and its value. Nothing here checks that they belong together.
        /// </summary>
        public string ItemExtProp
        {
            get { return GetProperty(ItemExtPropProperty); }
            set { this.SetProperty(ItemExtPropProperty, value); }
        }

        /// <summary>
        ///  扩展属性值
        /// </summary>
        [Label("扩展属性值")]
        public static readonly Property<string> ItemExtPropNameProperty = P<PurchaseHistoryAdvice>.Register(e => e.ItemExtPropName);
        public string ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { this.SetProperty(ItemExtPropNameProperty, value); }
        }

        /// <summary>
        ///  需求数量
        /// </summary>
        [Label("需求数量")]
        public static readonly Property<decimal> DemandQtyProperty = P<PurchaseHistoryAdvice>.Register(e => e.DemandQty);
        /// <summary>
        /// A decimal, so fractional quantities are kept exactly. Its unit is the one named by
        /// UnitName, which is stored as text rather than as a reference.
        /// </summary>
        public decimal DemandQty
        {
            get { return GetProperty(DemandQtyProperty); }
            set { this.SetProperty(DemandQtyProperty, value); }
        }

        /// <summary>
        ///  计量单位
        /// </summary>
        [Label("计量单位")]
        public static readonly Property<string> UnitNameProperty = P<PurchaseHistoryAdvice>.Register(e => e.UnitName);
        public string UnitName
        {
            get { return GetProperty(UnitNameProperty); }
            set { this.SetProperty(UnitNameProperty, value); }
        }

        /// <summary>
        ///  采购提前期
        /// </summary>
        [Label("采购提前期")]
        public static readonly Property<int> PurchaseLeadTimeProperty = P<PurchaseHistoryAdvice>.Register(e => e.PurchaseLeadTime);
        /// <summary>
        /// A whole number. The code fixes no unit for it and does not tie it to the two proposed
        /// dates below.
        /// </summary>
        public int PurchaseLeadTime
        {
            get { return GetProperty(PurchaseLeadTimeProperty); }
            set { this.SetProperty(PurchaseLeadTimeProperty, value); }
        }

        /// <summary>
        ///  建议采购日期
        /// </summary>
        [Label("建议采购日期")]
        public static readonly Property<DateTime> ProposedPrchsDateProperty = P<PurchaseHistoryAdvice>.Register(e => e.ProposedPrchsDate);
        /// <summary>
        /// Non-nullable, so an unset value reads as DateTime's default rather than null.
        /// </summary>
        public DateTime ProposedPrchsDate
        {
            get { return GetProperty(ProposedPrchsDateProperty); }
            set { this.SetProperty(ProposedPrchsDateProperty, value); }
        }

        /// <summary>
        ///  建议到货日期
        /// </summary>
        [Label("建议到货日期")]
        public static readonly Property<DateTime> ProposedArrivalDateProperty = P<PurchaseHistoryAdvice>.Register(e => e.ProposedArrivalDate);
        /// <summary>
        /// Stored independently of ProposedPrchsDate and PurchaseLeadTime; nothing here derives one
        /// from the others.
        /// </summary>
        public DateTime ProposedArrivalDate
        {
            get { return GetProperty(ProposedArrivalDateProperty); }
            set { this.SetProperty(ProposedArrivalDateProperty, value); }
        }

        /// <summary>
        ///  销售订单
        /// </summary>
        [Label("销售订单")]
        public static readonly Property<string> SaleOrderProperty = P<PurchaseHistoryAdvice>.Register(e => e.SaleOrder);
        /// <summary>
        /// Kept as a plain string, unlike item and supplier, which are references.
        /// </summary>
        public string SaleOrder
        {
            get { return GetProperty(SaleOrderProperty); }
            set { this.SetProperty(SaleOrderProperty, value); }
        }

        /// <summary>
        ///  生产订单
        /// </summary>
        [Label("生产订单")]
        public static readonly Property<string> ProductOrderCodeProperty = P<PurchaseHistoryAdvice>.Register(e => e.ProductOrderCode);
        /// <summary>
        /// Also plain text, so no link to a production order entity is held.
        /// </summary>
        public string ProductOrderCode
        {
            get { return GetProperty(ProductOrderCodeProperty); }
            set { this.SetProperty(ProductOrderCodeProperty, value); }
        }

        /// <summary>
        ///  报告ID
        /// </summary>
        [Label("报告ID")]
        public static readonly Property<double> ReportIdProperty = P<PurchaseHistoryAdvice>.Register(e => e.ReportId);
        /// <summary>
        /// Ties the row to its history report. PurchaseHistoryAdviceConfig indexes this column, and
        /// the criteria class has a ReportId of the same type.
        /// </summary>
        public double ReportId
        {
            get { return GetProperty(ReportIdProperty); }
            set { this.SetProperty(ReportIdProperty, value); }
        }

        /// <summary>
        ///  方案类型
        /// </summary>
        [Label("方案类型")]
        public static readonly Property<ProjectType> ProjectTypeProperty = P<PurchaseHistoryAdvice>.Register(e => e.ProjectType);
        /// <summary>
        /// ProjectType, PurchaseSource and CreateType are non-nullable enums, so every row holds a
        /// value for each of them.
        /// </summary>
        public ProjectType ProjectType
        {
            get { return GetProperty(ProjectTypeProperty); }
            set { this.SetProperty(ProjectTypeProperty, value); }
        }

        /// <summary>
        ///  采购建议需求来源
        /// </summary>
        [Label("采购建议需求来源")]
        public static readonly Property<PurchaseSource> PurchaseSourceProperty = P<PurchaseHistoryAdvice>.Register(e => e.PurchaseSource);
        public PurchaseSource PurchaseSource
        {
            get { return GetProperty(PurchaseSourceProperty); }
            set { this.SetProperty(PurchaseSourceProperty, value); }
        }

        /// <summary>
        /// 订单区分
        /// </summary>
        [Label("订单区分")]
        public static readonly Property<CreateType> CreateTypeProperty = P<PurchaseHistoryAdvice>.Register(e => e.CreateType);
        public CreateType CreateType
        {
            get { return GetProperty(CreateTypeProperty); }
            set { this.SetProperty(CreateTypeProperty, value); }
        }
        /// <summary>
        /// 物料标识
        /// </summary>
        public static readonly IRefIdProperty ItemIdProperty = P<PurchaseHistoryAdvice>.RegisterRefId(e => e.ItemId, ReferenceType.Default);

        /// <summary>
        /// 物料标识
        /// </summary>
        public double ItemId
        {
            // Read as a non-nullable double, unlike SupplierId, so the item reference is treated
            // as required.
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        /// <summary>
        /// 物料对象属性
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<PurchaseHistoryAdvice>.RegisterRef(e => e.Item, ItemIdProperty);

        /// <summary>
        /// 物料对象属性
        /// </summary>
        public Item Item
        {
            // Reads or replaces the Item entity behind ItemIdProperty, the pairing registered
            // through RegisterRef above.
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<PurchaseHistoryAdvice>.RegisterView(e => e.ItemName, p => p.Item.Name);

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            // No setter: the value comes from p.Item.Name through RegisterView, so it follows the
            // referenced item and cannot be set on the advice itself.
            get { return GetProperty(ItemNameProperty); }
        }

        /// <summary>
        /// 供应商标识
        /// </summary>
        public static readonly IRefIdProperty SupplierIdProperty = P<PurchaseHistoryAdvice>.RegisterRefId(e => e.SupplierId, ReferenceType.Default);

        /// <summary>
        /// 供应商标识
        /// </summary>
        public double? SupplierId
        {
            // Read through GetRefNullableId, so an advice can exist with no supplier, and
            // SupplierId is then null.
            get { return (double?)GetRefNullableId(SupplierIdProperty); }
            set { SetRefNullableId(SupplierIdProperty, value); }
        }

        /// <summary>
        /// 供应商对象属性
        /// </summary>
        public static readonly RefEntityProperty<Supplier> SupplierProperty = P<PurchaseHistoryAdvice>.RegisterRef(e => e.Supplier, SupplierIdProperty);

        /// <summary>
        /// 供应商对象属性
        /// </summary>
        public Supplier Supplier
        {
            // Reads or replaces the Supplier entity linked through SupplierIdProperty.
            get { return GetRefEntity(SupplierProperty); }
            set { SetRefEntity(SupplierProperty, value); }
        }

        /// <summary>
        /// 供应商名称
        /// </summary>
        [Label("供应商名称")]
        public static readonly Property<string> SupplierNameProperty = P<PurchaseHistoryAdvice>.RegisterView(e => e.SupplierName, p => p.Supplier.Name);

        /// <summary>
        /// 供应商名称
        /// </summary>
        public string SupplierName
        {
            // Read-only view of Supplier.Name, built the same way ItemName mirrors the item.
            get { return GetProperty(SupplierNameProperty); }
        }
    }
}
