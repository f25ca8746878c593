/*
 * Defines the purchase advice entity: a suggested purchase of an item, with quantity, optional
 * supplier, proposed dates and the sales or production order it relates to. It also defines the
 * table mapping that stores the entity. Each field is a registered managed property and is read or
 * written only through GetProperty/SetProperty or the reference helpers. Item and Supplier are
 * stored as ids, and the referenced entities are reached through those ids. Several read-only view
 * properties follow those references to names and codes. ConditionQueryType names
 * PurchaseAdviceCriteria as the query type, and EntityWithConfig ties the entity to the numbering
 * configuration.
 */
using CYVIVO.Items;
using CYVIVO.CSM.Suppliers;
using CYVIVO.APS.Kitting.MrpAssignProjects.Enums;
using CYVIVO.APS.Common.MrpDatas;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.APS.Kitting.PurchaseAdvices {
    /// <summary>
    /// 采购建议
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(PurchaseAdviceCriteria))]
    [CYVIVO.Common.Configs.EntityWithConfig(typeof(APS.Kitting.PurhcaseAdvices.Configs.PurhcaseAdviceNoConfig))]
    [Label("采购建议")]
    public class PurchaseAdvice : DataEntity {
        public PurchaseAdvice()
        {
            // ReportId starts at 0, and PurchaseAdviceDao treats that value as no report, because
            // its report filters only match ids above 0.
            ReportId = 0;
        }
        /// <summary>
        /// 方案类型
        /// </summary>
        [Label("方案类型")]
        public static readonly Property<ProjectType> ProjectTypeProperty = P<PurchaseAdvice>.Register(e => e.ProjectType);
        public ProjectType ProjectType
        {
            get { return GetProperty(ProjectTypeProperty); }
            set { SetProperty(ProjectTypeProperty, value); }
        }
        
        /// <summary>
        /// 编号
        /// </summary>
        [Required]
        [NotDuplicate]
        [Label("单据编号")]
        public static readonly Property<string> CodeProperty = P<PurchaseAdvice>.Register(e => e.Code);
        /// <summary>
        /// Code carries Required and NotDuplicate. PurchaseAdviceService.GetAdviceNos draws advice
        /// numbers from the rule in PurchaseAdviceNoConfigValue.
        /// </summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }
        /// <summary>
        /// 需求来源类型
        /// </summary>
        [Label("需求来源类型")]
        public static readonly Property<PurchaseSource> PurchaseSourceProperty = P<PurchaseAdvice>.Register(e => e.PurchaseSource);
        /// <summary>
        /// The value is stored as the enum itself. The criteria's nullable PurchaseSource filters
        /// on it by its numeric value.
        /// </summary>
        public PurchaseSource PurchaseSource
        {
            get { return GetProperty(PurchaseSourceProperty); }
            set { SetProperty(PurchaseSourceProperty, value); }
        }

        /// <summary>
        /// 订单区分
        /// </summary>
        [Label("订单区分")]
        public static readonly Property<CreateType> CreateTypeProperty = P<PurchaseAdvice>.Register(e => e.CreateType);
        public CreateType CreateType
        {
            get { return GetProperty(CreateTypeProperty); }
            set { SetProperty(CreateTypeProperty, value); }
        }
        

        /// <summary>
        /// 物料ID
        /// </summary>
        public static readonly IRefIdProperty ItemIdProperty = P<PurchaseAdvice>.RegisterRefId(e => e.ItemId);
        /// <summary>
        /// ItemId is read as a plain double with GetRefId, whereas SupplierId is nullable, so only
        /// the supplier reference is declared optional.
        /// </summary>
        public double ItemId
        {
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        
        /// <summary>
        /// 物料
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<PurchaseAdvice>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// ItemProperty is registered on ItemIdProperty, so Item and ItemId describe the same
        /// reference; ItemName, UnitName and ItemCode are all read through it.
        /// </summary>
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<PurchaseAdvice>.RegisterView(e => e.ItemName, p => p.Item.Name);
        /// <summary>
        /// This is a view property with no setter. Its value follows the path Item.Name, so it
        /// changes only when the advice points at another item.
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }
        /// <summary>
        /// 扩展属性
        /// </summary>
        [Label("扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<PurchaseAdvice>.Register(e => e.ItemExtProp);
        /// <summary>
        /// ItemExtProp and ItemExtPropName are free strings kept on the advice itself and are not
        /// read from Item.
        /// </summary>
        public string ItemExtProp
        {
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }

        /// <summary>
        /// 扩展属性值
        /// </summary>
        [Label("扩展属性值")]
        public static readonly Property<string> ItemExtPropNameProperty = P<PurchaseAdvice>.Register(e => e.ItemExtPropName);
        public string ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }

        /// <summary>
        /// 需求数
        /// </summary>
        [Required]
        [Label("需求数量")]
        public static readonly Property<decimal> DemandQtyProperty = P<PurchaseAdvice>.Register(e => e.DemandQty);
        /// <summary>
        /// DemandQty is a Required decimal, and nothing in this class bounds its range.
        /// </summary>
        public decimal DemandQty
        {
            get { return GetProperty(DemandQtyProperty); }
            set { SetProperty(DemandQtyProperty, value); }
        }

        /// <summary>
        /// 单位名称
        /// </summary>
        [Label("计量单位")]
        public static readonly Property<string> UnitNameProperty = P<PurchaseAdvice>.RegisterView(e => e.UnitName, p => p.Item.Unit.Name);
        /// <summary>
        /// The value follows two references, Item and then its Unit, so the unit name comes from
        /// the item and not from the advice.
        /// </summary>
        public string UnitName
        {
            get { return GetProperty(UnitNameProperty); }
        }

        /// <summary>
        /// 供应商ID
        /// </summary>
        public static readonly IRefIdProperty SupplierIdProperty = P<PurchaseAdvice>.RegisterRefId(e => e.SupplierId);
        /// <summary>
        /// The id is nullable, so an advice may have no supplier, and then SupplierName and
        /// SupplierCode have no referenced supplier to read from.
        /// </summary>
        public double? SupplierId
        {
            get { return (double?)GetRefNullableId(SupplierIdProperty); }
            set { SetRefNullableId(SupplierIdProperty, value); }
        }

        /// <summary>
        /// 供应商
        /// </summary>
        public static readonly RefEntityProperty<Supplier> SupplierProperty = P<PurchaseAdvice>.RegisterRef(e => e.Supplier, SupplierIdProperty);
        public Supplier Supplier
        {
            get { return GetRefEntity(SupplierProperty); }
            set { SetRefEntity(SupplierProperty, value); }
        }

        /// <summary>
        /// 供应商名称
        /// </summary>
        [Label("供应商名称")]
        public static readonly Property<string> SupplierNameProperty = P<PurchaseAdvice>.RegisterView(e => e.SupplierName, p => p.Supplier.Name);
        public string SupplierName
        {
            get { return GetProperty(SupplierNameProperty); }
        }

        /// <summary>
        /// 采购提前期
        /// </summary>
        [Label("采购提前期")]
        public static readonly Property<int> PurchaseLeadTimeProperty = P<PurchaseAdvice>.Register(e => e.PurchaseLeadTime);
        /// <summary>
        /// PurchaseLeadTime is a plain int, and nothing in this class checks its range or derives
        /// either proposed date from it.
        /// </summary>
        public int PurchaseLeadTime
        {
            get { return GetProperty(PurchaseLeadTimeProperty); }
            set { SetProperty(PurchaseLeadTimeProperty, value); }
        }
        /// <summary>
        /// 建议采购日期
        /// </summary>
        [Required]
        [Label("建议采购日期")]
        public static readonly Property<DateTime> ProposedPrchsDateProperty = P<PurchaseAdvice>.Register(e => e.ProposedPrchsDate);
        /// <summary>
        /// Both proposed dates are Required, but only ProposedArrivalDate can be filtered through
        /// PurchaseAdviceCriteria.
        /// </summary>
        public DateTime ProposedPrchsDate
        {
            get { return GetProperty(ProposedPrchsDateProperty); }
            set { SetProperty(ProposedPrchsDateProperty, value); }
        }

        /// <summary>
        /// 建议到货日期
        /// </summary>
        [Required]
        [Label("建议到货日期")]
        public static readonly Property<DateTime> ProposedArrivalDateProperty = P<PurchaseAdvice>.Register(e => e.ProposedArrivalDate);
        public DateTime ProposedArrivalDate
        {
            get { return GetProperty(ProposedArrivalDateProperty); }
            set { SetProperty(ProposedArrivalDateProperty, value); }
        }

        /// <summary>
        /// 销售订单
        /// </summary>
        [Label("销售订单")]
        public static readonly Property<string> SaleOrderProperty = P<PurchaseAdvice>.Register(e => e.SaleOrder);
        /// <summary>
        /// SaleOrder and ProductOrderCode are plain strings, not references, and only SaleOrder has
        /// a text search in the criteria.
        /// </summary>
        public string SaleOrder
        {
            get { return GetProperty(SaleOrderProperty); }
            set { SetProperty(SaleOrderProperty, value); }
        }

        /// <summary>
        /// 生产订单
        /// </summary>
        [Label("生产订单")]
        public static readonly Property<string> ProductOrderCodeProperty = P<PurchaseAdvice>.Register(e => e.ProductOrderCode);
        public string ProductOrderCode
        {
            get { return GetProperty(ProductOrderCodeProperty); }
            set { SetProperty(ProductOrderCodeProperty, value); }
        }

        /// <summary>
        /// 报告ID
        /// </summary>
        [Label("报告ID（不显示）")]
        public static readonly Property<double> ReportIdProperty = P<PurchaseAdvice>.Register(e => e.ReportId);
        /// <summary>
        /// ReportId links advices to a report id. PurchaseAdviceDao filters on it from the criteria
        /// and from a list of ids, and the mapping below indexes its column.
        /// </summary>
        public double ReportId
        {
            get { return GetProperty(ReportIdProperty); }
            set { SetProperty(ReportIdProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<PurchaseAdvice>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        /// <summary>
        /// ItemCode and SupplierCode are view properties over Item.Code and Supplier.Code. The
        /// DAO's item code search uses Item.Code directly instead of this property.
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
        }
        /// <summary>
        /// 供应商编码
        /// </summary>
        [Label("供应商编码")] 
        public static readonly Property<string> SupplierCodeProperty=P<PurchaseAdvice>.RegisterView(e=>e.SupplierCode,p=>p.Supplier.Code);
        public string SupplierCode
        {
            get { return GetProperty(SupplierCodeProperty); }
        }
        
    }

    /// <summary>
    /// Maps the entity to the table APS_PURCHASE_ADVICE, with every registered property as a
    /// column.
    /// </summary>
    internal class PurchaseAdviceConfig : EntityConfig<PurchaseAdvice>{
        protected override void ConfigMeta(){
            var table = Meta.MapTable("APS_PURCHASE_ADVICE");
            table.MapAllProperties();
            // This index serves the ReportId filters in PurchaseAdviceDao.
            Meta.Property(PurchaseAdvice.ReportIdProperty).ColumnMeta.HasIndex();
            Meta.DisablePhantoms();
        }
    }
}
