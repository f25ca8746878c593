/*
 * Describes one raw-material line of a proof task: a child entity under ProofTask that references
 * a ProofMaterial and records the cutting and sizing figures for that material. These include
 * knife thickness, head and tail allowances, material and product lengths, diameters, density,
 * allowed pass rate and pieces per kilogram. Each figure is a stored value that this class holds
 * and hands back; none is computed here. ItemName and ItemSpecificationModel are read-only views
 * that reach through Material.Item. The config maps the table MES_PROOF_TASK_ITEM and declares no
 * validation rule of its own, unlike the employee and equipment configs.
 */
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
namespace CYVIVO.MES.TaskManagement.Proofs
{
    /// <summary>
    /// 打样原材料表
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("打样原材料表")]
    public class ProofItem : DataEntity
    {

        #region 依赖属性定义
        /// <summary>
        /// 打样单
        /// </summary>
        [Label("打样单")]
        public static readonly IRefIdProperty ProofTaskIdProperty = P<ProofItem>.RegisterRefId(e => e.ProofTaskId, ReferenceType.Parent);

        /// <summary>
        /// 打样单
        /// </summary>
        public double ProofTaskId
        {
            // Parent link to the owning ProofTask (ReferenceType.Parent); the getter casts the
            // stored id to double, like the other ids in these proof child entities.
            get { return (double)GetRefId(ProofTaskIdProperty); }
            set { this.SetRefId(ProofTaskIdProperty, value); }
        }

        /// <summary>
        /// 打样单
        /// </summary>
        public static readonly RefEntityProperty<ProofTask> ProofTaskProperty = P<ProofItem>.RegisterRef(e => e.ProofTask, ProofTaskIdProperty);

        /// <summary>
        /// 打样单
        /// </summary>
        public ProofTask ProofTask
        {
            // Object side of the parent link, registered against ProofTaskIdProperty so that both
            // members describe one reference.
            get { return GetRefEntity(ProofTaskProperty); }
            set { this.SetRefEntity(ProofTaskProperty, value); }
        }

        /// <summary>
        /// 原材料
        /// </summary>
        [Label("原材料")]
        public static readonly IRefIdProperty MaterialIdProperty = P<ProofItem>.RegisterRefId(e => e.MaterialId, ReferenceType.Default);

        /// <summary>
        /// 原材料
        /// </summary>
        public double MaterialId
        {
            // Id of the ProofMaterial this line uses. It is a Default reference, so it names the
            // material without owning the row.
            get { return (double)GetRefId(MaterialIdProperty); }
            set { this.SetRefId(MaterialIdProperty, value); }
        }

        /// <summary>
        /// 原材料
        /// </summary>
        public static readonly RefEntityProperty<ProofMaterial> MaterialProperty = P<ProofItem>.RegisterRef(e => e.Material, MaterialIdProperty);

        /// <summary>
        /// 原材料
        /// </summary>
        public ProofMaterial Material
        {
            // ProofMaterial entity behind MaterialId; the ItemName and ItemSpecificationModel
            // views read its Item.
            get { return GetRefEntity(MaterialProperty); }
            set { this.SetRefEntity(MaterialProperty, value); }
        }
        /// <summary>
        /// 切断刀厚度
        /// </summary>
        [Label("切断刀厚度")]
        public static readonly Property<decimal> KnifeThickProperty = P<ProofItem>.Register(e => e.KnifeThick);

        /// <summary>
        /// 切断刀厚度
        /// </summary>
        public decimal KnifeThick
        {
            // Knife thickness is stored exactly as entered; its label gives no unit.
            get { return GetProperty(KnifeThickProperty); }
            set { this.SetProperty(KnifeThickProperty, value); }
        }

        /// <summary>
        /// 工艺头
        /// </summary>
        [Label("工艺头")]
        public static readonly Property<decimal> CraftHeadProperty = P<ProofItem>.Register(e => e.CraftHead);

        /// <summary>
        /// 工艺头
        /// </summary>
        public decimal CraftHead
        {
            // Craft head is a plain stored decimal with no unit in its label.
            get { return GetProperty(CraftHeadProperty); }
            set { this.SetProperty(CraftHeadProperty, value); }
        }

        /// <summary>
        /// 有无导套
        /// </summary>
        [Label("有无导套")]
        public static readonly Property<bool> HaveGuideProperty = P<ProofItem>.Register(e => e.HaveGuide);

        /// <summary>
        /// 有无导套
        /// </summary>
        public bool HaveGuide
        {
            // Boolean flag for whether a guide sleeve is present, going by its label; none of the
            // numeric fields depends on it.
            get { return GetProperty(HaveGuideProperty); }
            set { SetProperty(HaveGuideProperty, value); }
        }

        /// <summary>
        /// 料头
        /// </summary>
        [Label("料头")]
        public static readonly Property<decimal> ItemHeadProperty = P<ProofItem>.Register(e => e.ItemHead);

        /// <summary>
        /// 料头
        /// </summary>
        public decimal ItemHead
        {
            // Head and tail allowances are separate stored decimals; nothing in this class
            // combines them with MaterialLength or ProductLength.
            get { return GetProperty(ItemHeadProperty); }
            set { this.SetProperty(ItemHeadProperty, value); }
        }

        /// <summary>
        /// 料尾
        /// </summary>
        [Label("料尾")]
        public static readonly Property<decimal> ItemTailProperty = P<ProofItem>.Register(e => e.ItemTail);

        /// <summary>
        /// 料尾
        /// </summary>
        public decimal ItemTail
        {
            // Tail allowance of the stock, stored on its own like ItemHead.
            get { return GetProperty(ItemTailProperty); }
            set { this.SetProperty(ItemTailProperty, value); }
        }

        /// <summary>
        /// 基准端尺寸
        /// </summary>
        [Label("平面端尺寸")]
        public static readonly Property<decimal> DatumSizeProperty = P<ProofItem>.Register(e => e.DatumSize);

        /// <summary>
        /// 基准端尺寸
        /// </summary>
        public decimal DatumSize
        {
            // Callers bind to the name DatumSize, while the caption shown to users comes from the
            // Label attribute on the static field.
            get { return GetProperty(DatumSizeProperty); }
            set { this.SetProperty(DatumSizeProperty, value); }
        }


        /// <summary>
        /// 允许合格率
        /// </summary>
        [Label("理论允许合格率")]
        public static readonly Property<decimal> DefaultAllowRateProperty = P<ProofItem>.Register(e => e.DefaultAllowRate);


        /// <summary>
        /// 允许合格率
        /// </summary>
        public decimal DefaultAllowRate
        {
            // Allowed pass rate, labelled as the theoretical one. This class does not fix whether
            // the value is a fraction or a percentage.
            get { return GetProperty(DefaultAllowRateProperty); }
            set { this.SetProperty(DefaultAllowRateProperty, value); }
        }

        /// <summary>
        /// 材料长度
        /// </summary>
        [Label("材料长度（mm）")]
        public static readonly Property<decimal> MaterialLengthProperty = P<ProofItem>.Register(e => e.MaterialLength);

        /// <summary>
        /// 材料长度
        /// </summary>
        public decimal MaterialLength
        {
            // Material length; its label is the only one in this class that states a unit,
            // millimetres.
            get { return GetProperty(MaterialLengthProperty); }
            set { this.SetProperty(MaterialLengthProperty, value); }
        }

        /// <summary>
        /// 材料类型
        /// </summary>
        [Label("材料类型")]
        public static readonly Property<ProofMaterialType> MaterialTypeProperty = P<ProofItem>.Register(e => e.MaterialType);

        /// <summary>
        /// 材料类型
        /// </summary>
        public ProofMaterialType MaterialType
        {
            // Material type is stored on this row itself as a ProofMaterialType value; it is not
            // read through the Material reference.
            get { return GetProperty(MaterialTypeProperty); }
            set { this.SetProperty(MaterialTypeProperty, value); }
        }

        /// <summary>
        /// 材料直径
        /// </summary>
        [Label("材料直径")]
        public static readonly Property<decimal> MaterialDiameterProperty = P<ProofItem>.Register(e => e.MaterialDiameter);

        /// <summary>
        /// 材料直径
        /// </summary>
        public decimal MaterialDiameter
        {
            // Plain diameter as a non-nullable decimal, whereas the outer and inner diameters
            // below are nullable.
            get { return GetProperty(MaterialDiameterProperty); }
            set { this.SetProperty(MaterialDiameterProperty, value); }
        }

        /// <summary>
        /// 材料外径
        /// </summary>
        [Label("材料外径")]
        public static readonly Property<decimal?> MaterialOuterDiameterProperty = P<ProofItem>.Register(e => e.MaterialOuterDiameter);

        /// <summary>
        /// 材料外径
        /// </summary>
        public decimal? MaterialOuterDiameter
        {
            // Declared as decimal?, so an outer diameter that was not given stays null and is
            // distinct from 0.
            get { return GetProperty(MaterialOuterDiameterProperty); }
            set { this.SetProperty(MaterialOuterDiameterProperty, value); }
        }

        /// <summary>
        /// 材料内径
        /// </summary>
        [Label("材料内径")]
        public static readonly Property<decimal?> MaterailInsideDiameterProperty = P<ProofItem>.Register(e => e.MaterailInsideDiameter);

        /// <summary>
        /// 材料内径
        /// </summary>
        public decimal? MaterailInsideDiameter
        {
            // Inner diameter, nullable like the outer one. The property is spelled
            // MaterailInsideDiameter, and both the registration lambda and every caller use that
            // exact name.
            get { return GetProperty(MaterailInsideDiameterProperty); }
            set { this.SetProperty(MaterailInsideDiameterProperty, value); }
        }

        /// <summary>
        /// 成品长度
        /// </summary>
        [Label("成品长度")]
        public static readonly Property<decimal> ProductLengthProperty = P<ProofItem>.Register(e => e.ProductLength);

        /// <summary>
        /// 成品长度
        /// </summary>
        public decimal ProductLength
        {
            // Finished product length, stored as entered and not derived from the material length
            // or the allowances.
            get { return GetProperty(ProductLengthProperty); }
            set { this.SetProperty(ProductLengthProperty, value); }
        }

        /// <summary>
        /// 材料密度
        /// </summary>
        [Label("材料密度")]
        public static readonly Property<decimal> MaterialDensityProperty = P<ProofItem>.Register(e => e.MaterialDensity);

        /// <summary>
        /// 材料密度
        /// </summary>
        public decimal MaterialDensity
        {
            // Material density is a stored decimal; no calculation in this class reads it.
            get { return GetProperty(MaterialDensityProperty); }
            set { this.SetProperty(MaterialDensityProperty, value); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<ProofItem>.RegisterView(e => e.ItemName, p => p.Material.Item.Name);

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            // View that reads Material.Item.Name, two hops away. It has no setter, so it changes
            // only when MaterialId points at another material.
            get { return GetProperty(ItemNameProperty); }
        }

        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty = P<ProofItem>.RegisterView(e => e.ItemSpecificationModel, p => p.Material.Item.SpecificationModel);

        /// <summary>
        /// 规格型号
        /// </summary>
        public string ItemSpecificationModel
        {
            // Specification model of the material's item, taken through the same Material.Item
            // path as ItemName; read-only.
            get { return GetProperty(ItemSpecificationModelProperty); }
        }

        #endregion
        /// <summary>
        /// Theoretical number of pieces per kilogram. It is declared after the region closes but
        /// registered the same way as the fields above.
        /// </summary>
        [Label("理论每公斤加工件数")]
        /// <summary>
        /// 理论每公斤加工件数
        /// </summary>
        public static readonly Property<decimal> NumberPerKgProperty = P<ProofItem>.Register(e => e.NumberPerKg);
        /// <summary>
        /// 理论每公斤加工件数
        /// </summary>
        public decimal NumberPerKg
        {
            // The value is stored and returned as is; this class does not compute it from the
            // density or the lengths.
            get { return GetProperty(NumberPerKgProperty); }
            set { this.SetProperty(NumberPerKgProperty, value); }
        }

    }
    
    #region EntityConfig

    /// <summary>
    /// Entity configuration for ProofItem; it overrides only ConfigMeta.
    /// </summary>
    internal class ProofItemConfig : EntityConfig<ProofItem>
    {

        protected override void ConfigMeta()
        {
            // Persists the registered properties to the MES_PROOF_TASK_ITEM table.
            Meta.MapTable("MES_PROOF_TASK_ITEM")
                .MapAllProperties();

            #region 定义Phantom属性
            // Enables phantom support after the mapping, as the employee and equipment configs do.
            Meta.EnablePhantoms();
            #endregion
        }
    }
    #endregion
}
