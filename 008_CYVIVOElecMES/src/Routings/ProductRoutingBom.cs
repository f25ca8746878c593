/*
 * Models one process BOM line: the material, optional main material, process and optional work
 * step used under a product routing version, plus a unit amount, a position and several barcode
 * flags. Each reference pairs an id property with an entity property registered against that id.
 * The version reference is registered as the parent, matching the ChildEntity attribute, while the
 * other references are normal. The configuration maps every registered property to table
 * TECH_PRODUCT_RT_BOM and turns on phantoms.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Tech.Processs;

namespace CYVIVO.Elec.MES.Routings
{
    /// <summary>
    /// 工序BOM明细：产品工艺路线版本下，某工序（工步）所用物料、单位用量与点位
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("工序BOM")]
    public class ProductRoutingBom : DataEntity
    {
        /// <summary>
        /// Registered with ReferenceType.Parent, so this id ties the line to its owning version
        /// rather than being a plain lookup.
        /// </summary>
        [Label("工序bom维护主表")]
        public static readonly IRefIdProperty ProductRoutingVersionIdProperty = P<ProductRoutingBom>.RegisterRefId(e => e.ProductRoutingVersionId, ReferenceType.Parent);
        /// <summary>
        /// Ids in this model are doubles; the getter casts the stored reference id straight to
        /// double.
        /// </summary>
        public double ProductRoutingVersionId
        {
            get { return (double)GetRefId(ProductRoutingVersionIdProperty); }
            set { SetRefId(ProductRoutingVersionIdProperty, value); }
        }
        public static readonly RefEntityProperty<ProductRoutingVersion> ProductRoutingVersionProperty = P<ProductRoutingBom>.RegisterRef(e => e.ProductRoutingVersion, ProductRoutingVersionIdProperty);
        /// <summary>
        /// Navigation to the parent version, resolved through ProductRoutingVersionIdProperty.
        /// </summary>
        public ProductRoutingVersion ProductRoutingVersion
        {
            get { return GetRefEntity(ProductRoutingVersionProperty); }
            set { SetRefEntity(ProductRoutingVersionProperty, value); }
        }

        /// <summary>
        /// Required material reference; unlike MainMaterialId, its getter is not nullable.
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty MaterialIdProperty = P<ProductRoutingBom>.RegisterRefId(e => e.MaterialId, ReferenceType.Normal);
        public double MaterialId
        {
            get { return (double)GetRefId(MaterialIdProperty); }
            set { SetRefId(MaterialIdProperty, value); }
        }
        public static readonly RefEntityProperty<Item> MaterialProperty = P<ProductRoutingBom>.RegisterRef(e => e.Material, MaterialIdProperty);
        public Item Material
        {
            get { return GetRefEntity(MaterialProperty); }
            set { SetRefEntity(MaterialProperty, value); }
        }

        /// <summary>
        /// Optional main material, read and written through the nullable id accessors, so null
        /// means no main material is set.
        /// </summary>
        [Label("主料")]
        public static readonly IRefIdProperty MainMaterialIdProperty = P<ProductRoutingBom>.RegisterRefId(e => e.MainMaterialId, ReferenceType.Normal);
        public double? MainMaterialId
        {
            // GetRefNullableId's result is cast to double?, so an unset reference reads as null
            // instead of a number.
            get { return (double?)GetRefNullableId(MainMaterialIdProperty); }
            set { SetRefNullableId(MainMaterialIdProperty, value); }
        }
        public static readonly RefEntityProperty<Item> MainMaterialProperty = P<ProductRoutingBom>.RegisterRef(e => e.MainMaterial, MainMaterialIdProperty);
        public Item MainMaterial
        {
            get { return GetRefEntity(MainMaterialProperty); }
            set { SetRefEntity(MainMaterialProperty, value); }
        }

        /// <summary>
        /// Process the material is used in; WorkStepId narrows it further when the process has
        /// steps.
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<ProductRoutingBom>.RegisterRefId(e => e.ProcessId, ReferenceType.Normal);
        public double ProcessId
        {
            get { return (double)GetRefId(ProcessIdProperty); }
            set { SetRefId(ProcessIdProperty, value); }
        }
        public static readonly RefEntityProperty<Process> ProcessProperty = P<ProductRoutingBom>.RegisterRef(e => e.Process, ProcessIdProperty);
        public Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }

        /// <summary>
        /// 工步（工序没有工步时为空）
        /// </summary>
        [Label("工步")]
        public static readonly Property<double?> WorkStepIdProperty = P<ProductRoutingBom>.Register(e => e.WorkStepId);
        /// <summary>
        /// Plain nullable value, not a reference: no navigation property is registered, so any work
        /// step entity must be loaded separately.
        /// </summary>
        public double? WorkStepId
        {
            get { return GetProperty(WorkStepIdProperty); }
            set { SetProperty(WorkStepIdProperty, value); }
        }

        /// <summary>
        /// Decimal quantity of the material per unit of product, so fractional amounts keep exact
        /// values.
        /// </summary>
        [Label("单位用量")]
        public static readonly Property<decimal> AmountProperty = P<ProductRoutingBom>.Register(e => e.Amount);
        public decimal Amount
        {
            get { return GetProperty(AmountProperty); }
            set { SetProperty(AmountProperty, value); }
        }

        /// <summary>
        /// Free-text position designator, stored as a string with no format checked here.
        /// </summary>
        [Label("点位")]
        public static readonly Property<string> PositionProperty = P<ProductRoutingBom>.Register(e => e.Position);
        public string Position
        {
            get { return GetProperty(PositionProperty); }
            set { SetProperty(PositionProperty, value); }
        }

        /// <summary>
        /// Each bool flag from here on is a plain stored value with no rule in this class linking
        /// it to the others.
        /// </summary>
        [Label("是否附件")]
        public static readonly Property<bool> IsAttachmentProperty = P<ProductRoutingBom>.Register(e => e.IsAttachment);
        public bool IsAttachment
        {
            get { return GetProperty(IsAttachmentProperty); }
            set { SetProperty(IsAttachmentProperty, value); }
        }

        [Label("系统外条码")]
        public static readonly Property<bool> IsExternalProperty = P<ProductRoutingBom>.Register(e => e.IsExternal);
        public bool IsExternal
        {
            get { return GetProperty(IsExternalProperty); }
            set { SetProperty(IsExternalProperty, value); }
        }

        [Label("单体条码")]
        public static readonly Property<bool> IsSingleLabelProperty = P<ProductRoutingBom>.Register(e => e.IsSingleLabel);
        public bool IsSingleLabel
        {
            get { return GetProperty(IsSingleLabelProperty); }
            set { SetProperty(IsSingleLabelProperty, value); }
        }

        [Label("是否可重复")]
        public static readonly Property<bool> IsRepeatProperty = P<ProductRoutingBom>.Register(e => e.IsRepeat);
        public bool IsRepeat
        {
            get { return GetProperty(IsRepeatProperty); }
            set { SetProperty(IsRepeatProperty, value); }
        }

        [Label("条码解析")]
        public static readonly Property<bool> HasBarcodeRuleProperty = P<ProductRoutingBom>.Register(e => e.HasBarcodeRule);
        public bool HasBarcodeRule
        {
            get { return GetProperty(HasBarcodeRuleProperty); }
            set { SetProperty(HasBarcodeRuleProperty, value); }
        }

        [Label("备注")]
        public static readonly Property<string> DescriptionProperty = P<ProductRoutingBom>.Register(e => e.Description);
        public string Description
        {
            get { return GetProperty(DescriptionProperty); }
            set { SetProperty(DescriptionProperty, value); }
        }

        /// <summary>
        /// Stored as a plain double rather than a reference, so no attachment entity is loaded
        /// through this property.
        /// </summary>
        [Label("导入附件")]
        public static readonly Property<double> AttachmentIdProperty = P<ProductRoutingBom>.Register(e => e.AttachmentId);
        public double AttachmentId
        {
            get { return GetProperty(AttachmentIdProperty); }
            set { SetProperty(AttachmentIdProperty, value); }
        }
    }

    internal class ProductRoutingBomConfig : EntityConfig<ProductRoutingBom>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every property registered above, so a new property needs a
            // matching column in TECH_PRODUCT_RT_BOM.
            Meta.MapTable("TECH_PRODUCT_RT_BOM").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
