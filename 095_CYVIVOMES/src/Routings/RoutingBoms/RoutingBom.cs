/*
 * Defines a routing BOM and its detail lines with their table mappings. A RoutingBom names a
 * product, a RoutingVersion and an optional segment id, and holds a lazy DetailList of
 * RoutingBomDetail children. Each detail points back to its parent through a Parent reference and
 * names a material, an optional main material, an optional work step, a plain routing-process id
 * and a decimal amount. Both configs map to named tables and enable phantoms, and the detail
 * config indexes the parent id column.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Tech.Processs;
using CYVIVO.Tech.Routings;

namespace CYVIVO.MES.Routings.RoutingBoms
{
    /// <summary>
    /// 工序BOM：产品在某工艺路线版本（及工段）下各工序的用料
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("工序BOM")]
    public class RoutingBom : DataEntity
    {
        /// <summary>
        /// The product is a non-nullable Item reference.
        /// </summary>
        [Label("产品")]
        public static readonly IRefIdProperty ProductIdProperty = P<RoutingBom>.RegisterRefId(e => e.ProductId, ReferenceType.Normal);
        public double ProductId
        {
            get { return (double)GetRefId(ProductIdProperty); }
            set { SetRefId(ProductIdProperty, value); }
        }
        public static readonly RefEntityProperty<Item> ProductProperty = P<RoutingBom>.RegisterRef(e => e.Product, ProductIdProperty);
        public Item Product
        {
            get { return GetRefEntity(ProductProperty); }
            set { SetRefEntity(ProductProperty, value); }
        }

        /// <summary>
        /// This refers to RoutingVersion, the same entity that AutoRoutingVersions returns, so a
        /// version picked there can be matched to BOMs by this id.
        /// </summary>
        [Label("工艺路线版本")]
        public static readonly IRefIdProperty VersionIdProperty = P<RoutingBom>.RegisterRefId(e => e.VersionId, ReferenceType.Normal);
        public double VersionId
        {
            get { return (double)GetRefId(VersionIdProperty); }
            set { SetRefId(VersionIdProperty, value); }
        }
        public static readonly RefEntityProperty<RoutingVersion> VersionProperty = P<RoutingBom>.RegisterRef(e => e.Version, VersionIdProperty);
        public RoutingVersion Version
        {
            get { return GetRefEntity(VersionProperty); }
            set { SetRefEntity(VersionProperty, value); }
        }

        /// <summary>
        /// Unlike ProductRouting's segment, this is a plain nullable value, so there is no
        /// ProcessSegment navigation, and null is allowed.
        /// </summary>
        [Label("工段")]
        public static readonly Property<double?> ProcessSegmentIdProperty = P<RoutingBom>.Register(e => e.ProcessSegmentId);
        public double? ProcessSegmentId
        {
            get { return GetProperty(ProcessSegmentIdProperty); }
            set { SetProperty(ProcessSegmentIdProperty, value); }
        }

        /// <summary>
        /// Only a getter is exposed. Callers add and remove details through the returned list. It
        /// is loaded through GetLazyList on access.
        /// </summary>
        [Label("明细")]
        public static readonly ListProperty<EntityList<RoutingBomDetail>> DetailListProperty = P<RoutingBom>.RegisterList(e => e.DetailList);
        public EntityList<RoutingBomDetail> DetailList
        {
            get { return this.GetLazyList(DetailListProperty); }
        }
    }

    /// <summary>
    /// 工序BOM明细：某工序（工步）的物料及单元用量
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("工序BOM明细")]
    public class RoutingBomDetail : DataEntity
    {
        /// <summary>
        /// This Parent reference is the link that the lazy DetailList relates to. The config
        /// indexes its column.
        /// </summary>
        [Label("工序BOM")]
        public static readonly IRefIdProperty RoutingBomIdProperty = P<RoutingBomDetail>.RegisterRefId(e => e.RoutingBomId, ReferenceType.Parent);
        public double RoutingBomId
        {
            get { return (double)GetRefId(RoutingBomIdProperty); }
            set { SetRefId(RoutingBomIdProperty, value); }
        }
        /// <summary>
        /// This resolves the parent RoutingBom from RoutingBomIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<RoutingBom> RoutingBomProperty = P<RoutingBomDetail>.RegisterRef(e => e.RoutingBom, RoutingBomIdProperty);
        public RoutingBom RoutingBom
        {
            get { return GetRefEntity(RoutingBomProperty); }
            set { SetRefEntity(RoutingBomProperty, value); }
        }

        /// <summary>
        /// This is a plain nullable id with no reference registration, so it has no navigation
        /// property.
        /// </summary>
        [Label("工艺路线工序")]
        public static readonly Property<double?> RoutingProcessIdProperty = P<RoutingBomDetail>.Register(e => e.RoutingProcessId);
        public double? RoutingProcessId
        {
            get { return GetProperty(RoutingProcessIdProperty); }
            set { SetProperty(RoutingProcessIdProperty, value); }
        }

        /// <summary>
        /// The material is required. It is a non-nullable Item reference.
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty MaterialIdProperty = P<RoutingBomDetail>.RegisterRefId(e => e.MaterialId, ReferenceType.Normal);
        public double MaterialId
        {
            get { return (double)GetRefId(MaterialIdProperty); }
            set { SetRefId(MaterialIdProperty, value); }
        }
        public static readonly RefEntityProperty<Item> MaterialProperty = P<RoutingBomDetail>.RegisterRef(e => e.Material, MaterialIdProperty);
        public Item Material
        {
            get { return GetRefEntity(MaterialProperty); }
            set { SetRefEntity(MaterialProperty, value); }
        }

        /// <summary>
        /// The main material is optional. It is a second Item reference that may be null.
        /// </summary>
        [Label("主料")]
        public static readonly IRefIdProperty MainMaterialIdProperty = P<RoutingBomDetail>.RegisterRefId(e => e.MainMaterialId, ReferenceType.Normal);
        public double? MainMaterialId
        {
            get { return (double?)GetRefNullableId(MainMaterialIdProperty); }
            set { SetRefNullableId(MainMaterialIdProperty, value); }
        }
        public static readonly RefEntityProperty<Item> MainMaterialProperty = P<RoutingBomDetail>.RegisterRef(e => e.MainMaterial, MainMaterialIdProperty);
        public Item MainMaterial
        {
            get { return GetRefEntity(MainMaterialProperty); }
            set { SetRefEntity(MainMaterialProperty, value); }
        }

        /// <summary>
        /// The work step is optional. It is read through GetRefNullableId.
        /// </summary>
        [Label("工步")]
        public static readonly IRefIdProperty WorkStepIdProperty = P<RoutingBomDetail>.RegisterRefId(e => e.WorkStepId, ReferenceType.Normal);
        public double? WorkStepId
        {
            get { return (double?)GetRefNullableId(WorkStepIdProperty); }
            set { SetRefNullableId(WorkStepIdProperty, value); }
        }
        public static readonly RefEntityProperty<WorkStep> WorkStepProperty = P<RoutingBomDetail>.RegisterRef(e => e.WorkStep, WorkStepIdProperty);
        public WorkStep WorkStep
        {
            get { return GetRefEntity(WorkStepProperty); }
            set { SetRefEntity(WorkStepProperty, value); }
        }

        /// <summary>
        /// This is stored as a decimal per unit. No range or sign check is made here.
        /// </summary>
        [Label("单元用量")]
        public static readonly Property<decimal> AmountProperty = P<RoutingBomDetail>.Register(e => e.Amount);
        public decimal Amount
        {
            get { return GetProperty(AmountProperty); }
            set { SetProperty(AmountProperty, value); }
        }
    }

    /// <summary>
    /// This maps to the table named TECH_ROUTING_BOM instead of a name from MapTable's default.
    /// </summary>
    internal class RoutingBomConfig : EntityConfig<RoutingBom>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("TECH_ROUTING_BOM").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }

    /// <summary>
    /// This maps the detail entity to the table named TECH_ROUTING_BOM_DTL.
    /// </summary>
    internal class RoutingBomDetailConfig : EntityConfig<RoutingBomDetail>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("TECH_ROUTING_BOM_DTL").MapAllProperties();
            Meta.EnablePhantoms();
            // This indexes the column that ties each detail to its RoutingBom.
            Meta.Property(RoutingBomDetail.RoutingBomIdProperty).ColumnMeta.HasIndex();
        }
    }
}
