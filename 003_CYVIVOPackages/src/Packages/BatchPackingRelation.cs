/*
 * Declares three packaging types. The first is a batch packing relation that adds nothing to
 * PackingRelation and is mapped onto the same PACKING_RELATION table. The second is a logistic
 * state enum whose only value is Produce (0). The third is a preprinted barcode entity that keeps
 * a code and a used flag in PACKING_BARCODE. Each of the two entity classes is paired with an
 * internal EntityConfig class whose ConfigMeta sets its table mapping.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Packages
{
    /// <summary>
    /// 批量包装关系：按包装号扫描的内层包装（与装箱关系同一张表）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("批量包装关系")]
    public class BatchPackingRelation : PackingRelation
    {
    }

    /// <summary>
    /// 与装箱关系共用 PACKING_RELATION 表
    /// </summary>
    internal class BatchPackingRelationConfig : EntityConfig<BatchPackingRelation>
    {
        protected override void ConfigMeta()
        {
            // The class body is empty, so every mapped column comes from inherited properties.
            Meta.MapTable("PACKING_RELATION").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }

    /// <summary>
    /// 包装的物流状态
    /// </summary>
    public enum LogisticState
    {
        /// <summary>
        /// 生产中（产线包装）
        /// </summary>
        [Label("生产")]
        Produce = 0,
    }

    /// <summary>
    /// 预打印的包装条码：提前打印模式下满箱时取用
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("包装条码")]
    public class PackingBarcode : DataEntity
    {
        [Label("条码")]
        public static readonly Property<string> CodeProperty = P<PackingBarcode>.Register(e => e.Code);
        public string Code { get => GetProperty(CodeProperty); set => SetProperty(CodeProperty, value); }

        [Label("已使用")]
        public static readonly Property<bool> IsUseProperty = P<PackingBarcode>.Register(e => e.IsUse);
        public bool IsUse { get => GetProperty(IsUseProperty); set => SetProperty(IsUseProperty, value); }
    }

    internal class PackingBarcodeConfig : EntityConfig<PackingBarcode>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("PACKING_BARCODE").MapAllProperties();
            // Adds an index on the Code column only; no uniqueness is declared here.
            Meta.Property(PackingBarcode.CodeProperty).ColumnMeta.HasIndex();
        }
    }
}
