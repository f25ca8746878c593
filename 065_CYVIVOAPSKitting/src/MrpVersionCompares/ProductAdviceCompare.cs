/*
 * Defines the stored detail row that records one production advice line of an MRP version
 * comparison, together with the query criteria used to fetch such rows. ProductAdviceCompare is a
 * child entity whose MrpVersionCompareId is registered as a Parent reference, so each row belongs
 * to one MrpVersionCompare. Its Item reference backs the read-only ItemName and ItemType view
 * properties. ProductAdviceCompareConfig maps the entity to the APS_PRODUCT_ADVICE_COMPARE table
 * and indexes the parent id. ProductAdviceCompareCriteria, which the entity's ConditionQueryType
 * attribute names, carries the filter values and passes itself to
 * MrpVersionCompareService.GetProductAdviceCompares when fetched.
 */
using System;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.Items;
using CYVIVO.APS.Common.MrpDatas;
using CYVIVO.APS.Kitting.MrpAssignProjects.Enums;
using CYVIVO.APS.Kitting.MrpAssignReports;

namespace CYVIVO.APS.Kitting.MrpVersionCompares
{
    /// <summary>
    /// 生产建议对比明细
    /// </summary>
    [Serializable]
    [ChildEntity]
    [ConditionQueryType(typeof(ProductAdviceCompareCriteria))]
    [Label("生产建议对比明细")]
    public class ProductAdviceCompare : DataEntity
    {
        /// <summary>
        /// 编号
        /// </summary>
        [Label("编号"), MaxLength(400)]
        public static readonly Property<string> CodeProperty = P<ProductAdviceCompare>.Register(e => e.Code);
        /// <summary>
        /// 编号
        /// </summary>
        public string Code
        {
            // The entity has no backing fields: each property reads and writes the framework's
            // property store through its static Property registration, here CodeProperty.
            get { return this.GetProperty(CodeProperty); }
            // The 400 limit in MaxLength on CodeProperty matches the column length set in the
            // config, so changing one without the other makes the two disagree.
            set { this.SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// MRP分配方案
        /// </summary>
        [Label("MRP分配方案"), MaxLength(400)]
        public static readonly Property<string> MrpAssignProjectProperty = P<ProductAdviceCompare>.Register(e => e.MrpAssignProject);
        /// <summary>
        /// MRP分配方案
        /// </summary>
        public string MrpAssignProject
        {
            get { return this.GetProperty(MrpAssignProjectProperty); }
            set { this.SetProperty(MrpAssignProjectProperty, value); }
        }

        /// <summary>
        /// 销售订单
        /// </summary>
        [Label("销售订单"), MaxLength(800)]
        public static readonly Property<string> SaleOrderProperty = P<ProductAdviceCompare>.Register(e => e.SaleOrder);
        /// <summary>
        /// 销售订单
        /// </summary>
        public string SaleOrder
        {
            get { return this.GetProperty(SaleOrderProperty); }
            // SaleOrder allows 800 characters, twice the other text fields, both in its attribute
            // and in the column length in the config.
            set { this.SetProperty(SaleOrderProperty, value); }
        }

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        [Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<ProductAdviceCompare>.Register(e => e.ItemExtProp);
        /// <summary>
        /// 物料扩展属性
        /// </summary>
        public string ItemExtProp
        {
            get { return this.GetProperty(ItemExtPropProperty); }
            set { this.SetProperty(ItemExtPropProperty, value); }
        }
        
        /// <summary>
        /// 物料扩展属性名称
        /// </summary>
        [Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropNameProperty = P<ProductAdviceCompare>.Register(e => e.ItemExtPropName);
        /// <summary>
        /// 物料扩展属性名称
        /// </summary>
        public string ItemExtPropName
        {
            get { return this.GetProperty(ItemExtPropNameProperty); }
            set { this.SetProperty(ItemExtPropNameProperty, value); }
        }
        
        /// <summary>
        /// 需求数量
        /// </summary>
        [Label("需求数量")]
        public static readonly Property<string> DemandQtyProperty = P<ProductAdviceCompare>.Register(e => e.DemandQty);
        /// <summary>
        /// 需求数量
        /// </summary>
        public string DemandQty
        {
            // Quantities are registered as Property<string>, not as numbers, so a caller that sums
            // or compares them has to parse the text first.
            get { return this.GetProperty(DemandQtyProperty); }
            set { this.SetProperty(DemandQtyProperty, value); }
        }

        /// <summary>
        /// 库存分配量
        /// </summary>
        [Label("库存分配量")]
        public static readonly Property<string> StockAssignQtyProperty = P<ProductAdviceCompare>.Register(e => e.StockAssignQty);
        /// <summary>
        /// 库存分配量
        /// </summary>
        public string StockAssignQty
        {
            // Stored as text like DemandQty, with the same need to parse before arithmetic.
            get { return this.GetProperty(StockAssignQtyProperty); }
            set { this.SetProperty(StockAssignQtyProperty, value); }
        }
        
        /// <summary>
        /// 在途分配量
        /// </summary>
        [Label("在途分配量")]
        public static readonly Property<string> OnWayAssignQtyProperty = P<ProductAdviceCompare>.Register(e => e.OnWayAssignQty);
        /// <summary>
        /// 在途分配量
        /// </summary>
        public string OnWayAssignQty
        {
            // Stored as text like DemandQty.
            get { return this.GetProperty(OnWayAssignQtyProperty); }
            set { this.SetProperty(OnWayAssignQtyProperty, value); }
        }

        /// <summary>
        /// 在制分配量
        /// </summary>
        [Label("在制分配量")]
        public static readonly Property<string> InProcessAssignQtyProperty = P<ProductAdviceCompare>.Register(e => e.InProcessAssignQty);
        /// <summary>
        /// 在制分配量
        /// </summary>
        public string InProcessAssignQty
        {
            // Stored as text like DemandQty.
            get { return this.GetProperty(InProcessAssignQtyProperty); }
            set { this.SetProperty(InProcessAssignQtyProperty, value); }
        }

        /// <summary>
        /// 需求来源类型
        /// </summary>
        [Label("需求来源类型")]
        public static readonly Property<DemandSourceType> DemandSourceTypeProperty = P<ProductAdviceCompare>.Register(e => e.DemandSourceType);
        /// <summary>
        /// 需求来源类型
        /// </summary>
        public DemandSourceType DemandSourceType
        {
            get { return this.GetProperty(DemandSourceTypeProperty); }
            set { this.SetProperty(DemandSourceTypeProperty, value); }
        }

        /// <summary>
        /// 方案类型
        /// </summary>
        [Label("方案类型")]
        public static readonly Property<ProjectType> ProjectTypeProperty = P<ProductAdviceCompare>.Register(e => e.ProjectType);
        /// <summary>
        /// 方案类型
        /// </summary>
        public ProjectType ProjectType
        {
            get { return this.GetProperty(ProjectTypeProperty); }
            set { this.SetProperty(ProjectTypeProperty, value); }
        }

        /// <summary>
        /// 订单区分
        /// </summary>
        [Label("订单区分")]
        public static readonly Property<CreateType> CreateTypeProperty = P<ProductAdviceCompare>.Register(e => e.CreateType);
        /// <summary>
        /// 订单区分
        /// </summary>
        public CreateType CreateType
        {
            // Unlike the quantities, CreateType, ProjectType and DemandSourceType are typed enums,
            // so only their defined values can be assigned in code.
            get { return this.GetProperty(CreateTypeProperty); }
            set { this.SetProperty(CreateTypeProperty, value); }
        }

        /// <summary>
        /// 物料
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<ProductAdviceCompare>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        /// <summary>
        /// 物料
        /// </summary>
        public double ItemId
        {
            // Item keys are handled as double in this model, so the boxed key returned by GetRefId
            // is unboxed with a cast.
            get { return (double)this.GetRefId(ItemIdProperty); }
            // ItemProperty is registered on ItemIdProperty, so changing the id changes which Item
            // that reference resolves to.
            set { this.SetRefId(ItemIdProperty, value); }
        }
        /// <summary>
        /// 物料
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<ProductAdviceCompare>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 物料
        /// </summary>
        public Item Item
        {
            // ItemName and ItemType further down read their values through this same reference.
            get { return this.GetRefEntity(ItemProperty); }
            set { this.SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 对比类型
        /// </summary>
        [Label("对比类型")]
        public static readonly Property<CompareType> CompareTypeProperty = P<ProductAdviceCompare>.Register(e => e.CompareType);
        /// <summary>
        /// 对比类型
        /// </summary>
        public CompareType CompareType
        {
            // The criteria keeps a nullable CompareType of its own, while this field on the entity
            // always holds a value.
            get { return this.GetProperty(CompareTypeProperty); }
            set { this.SetProperty(CompareTypeProperty, value); }
        }

        /// <summary>
        /// 版本对比Id
        /// </summary>
        [Label("版本对比Id")]
        public static readonly IRefIdProperty MrpVersionCompareIdProperty = P<ProductAdviceCompare>.RegisterRefId(e => e.MrpVersionCompareId, ReferenceType.Parent);
        /// <summary>
        /// 版本对比Id
        /// </summary>
        public double MrpVersionCompareId
        {
            // ReferenceType.Parent makes this the owning link to MrpVersionCompare, matching the
            // ChildEntity attribute on the class; the config indexes the column so lookups of one
            // comparison's rows by this id can use the index.
            get { return (double)this.GetRefId(MrpVersionCompareIdProperty); }
            set { this.SetRefId(MrpVersionCompareIdProperty, value); }
        }
        /// <summary>
        /// 版本对比
        /// </summary>
        public static readonly RefEntityProperty<MrpVersionCompare> MrpVersionCompareProperty = P<ProductAdviceCompare>.RegisterRef(e => e.MrpVersionCompare, MrpVersionCompareIdProperty);
        /// <summary>
        /// 版本对比
        /// </summary>
        public MrpVersionCompare MrpVersionCompare
        {
            // Resolved from MrpVersionCompareId, the parent reference registered just above.
            get { return this.GetRefEntity(MrpVersionCompareProperty); }
            set { this.SetRefEntity(MrpVersionCompareProperty, value); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<ProductAdviceCompare>.RegisterView(e => e.ItemName, p => p.Item.Name);
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            // A view property built from p.Item.Name. It has no setter and changes only when
            // ItemId points to another item.
            get { return this.GetProperty(ItemNameProperty); }
        }

        /// <summary>
        /// 物料类型
        /// </summary>
        [Label("物料类型")]
        public static readonly Property<ItemType> ItemTypeProperty = P<ProductAdviceCompare>.RegisterView(e => e.ItemType, p => p.Item.Type);
        /// <summary>
        /// 物料类型
        /// </summary>
        public ItemType ItemType
        {
            // A view property built from p.Item.Type. Like ItemName it is read-only and follows
            // the referenced item.
            get { return this.GetProperty(ItemTypeProperty); }
        }
    }

    /// <summary>
    /// Holds the table mapping for ProductAdviceCompare. The framework applies it through the
    /// EntityConfig base type, and ConfigMeta contains every mapping step.
    /// </summary>
    internal class ProductAdviceCompareConfig : EntityConfig<ProductAdviceCompare>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every registered property to a column. The lines after it
            // adjust single columns of that mapping.
            this.Meta.MapTable("APS_PRODUCT_ADVICE_COMPARE").MapAllProperties();
            // Indexes the parent id column used to gather all detail rows of one version
            // comparison.
            this.Meta.Property(ProductAdviceCompare.MrpVersionCompareIdProperty).ColumnMeta.HasIndex();
            // The column lengths set here (400, 400, 800) repeat the MaxLength values on the
            // entity's properties.
            this.Meta.Property(ProductAdviceCompare.CodeProperty).ColumnMeta.HasLength(400);
            this.Meta.Property(ProductAdviceCompare.MrpAssignProjectProperty).ColumnMeta.HasLength(400);
            this.Meta.Property(ProductAdviceCompare.SaleOrderProperty).ColumnMeta.HasLength(800);
            // These two framework switches turn data sync and phantom handling off for this
            // entity's table.
            this.Meta.DisableDataSync();
            this.Meta.DisablePhantoms();
        }
    }
    
    /// <summary>
    /// 生产建议对比明细查询条件
    /// </summary>
    [Serializable, QueryEntity]
    [Label("生产建议对比明细查询")]
    public class ProductAdviceCompareCriteria : Criteria
    {
        #region Property

        /// <summary>
        /// 属性：销售订单编号
        /// </summary>
        [Label("销售订单编号")]
        public static readonly Property<string> SaleOrderCodeProperty = P<ProductAdviceCompareCriteria>.Register(e => e.SaleOrderCode);
        /// <summary>
        /// 销售订单编号
        /// </summary>
        public string SaleOrderCode
        {
            // Holds only the filter value; how it is matched against rows is decided by the
            // service that receives the criteria.
            get { return this.GetProperty(SaleOrderCodeProperty); }
            set { this.SetProperty(SaleOrderCodeProperty, value); }
        }
        
        /// <summary>
        /// 属性：物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<ProductAdviceCompareCriteria>.Register(e => e.ItemCode);
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            // Filters by item code. The entity itself keeps only ItemId and the view properties,
            // so matching by code is left to the service.
            get { return this.GetProperty(ItemCodeProperty); }
            set { this.SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 属性：物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<ProductAdviceCompareCriteria>.Register(e => e.ItemName);
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            // Filters by item name, which the entity exposes only as the read-only ItemName view
            // property.
            get { return this.GetProperty(ItemNameProperty); }
            set { this.SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// 属性：对比类型
        /// </summary>
        [Label("对比类型")]
        public static readonly Property<CompareType?> CompareTypeProperty = P<ProductAdviceCompareCriteria>.Register(e => e.CompareType);
        /// <summary>
        /// 对比类型
        /// </summary>
        public CompareType? CompareType
        {
            // Nullable, so a criteria object can leave the compare type unset, unlike the entity's
            // non-nullable CompareType.
            get { return this.GetProperty(CompareTypeProperty); }
            set { this.SetProperty(CompareTypeProperty, value); }
        }

        /// <summary>
        /// 属性：版本对比ID（不显示）
        /// </summary>
        [Label("版本对比ID（不显示）")]
        public static readonly Property<double> MrpVersionCompareIdProperty = P<ProductAdviceCompareCriteria>.Register(e => e.MrpVersionCompareId);
        /// <summary>
        /// 版本对比ID（不显示）
        /// </summary>
        public double MrpVersionCompareId
        {
            // Unlike CompareType this is not nullable, so it has no unset state apart from its
            // numeric value. It holds the id of the MrpVersionCompare whose rows are wanted.
            get { return this.GetProperty(MrpVersionCompareIdProperty); }
            set { this.SetProperty(MrpVersionCompareIdProperty, value); }
        }
        
        #endregion

        /// <summary>
        /// The framework calls this when the criteria is queried. All filtering is done by the
        /// service, which receives the whole criteria object.
        /// </summary>
        protected override EntityList Fetch()
        {
            // The service is resolved from the runtime container on each fetch instead of being
            // kept in a field.
            var service = AppRuntime.Service.Resolve<MrpVersionCompareService>();
            // Returns the list the service builds as it is, with no further filtering or paging
            // here.
            return service.GetProductAdviceCompares(this);
        }
    }
}
