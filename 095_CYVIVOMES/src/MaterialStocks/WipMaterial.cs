/*
 * Links a batch barcode on the line to the raw-material batch barcode used for it. It is a flat
 * root entity mapped to table MES_WIP_MATERIAL, and both fields are plain strings, so any link to
 * DeliveryDetail rows goes through matching values.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.MaterialStocks
{
    /// <summary>
    /// 在制物料：领到产线的物料批次条码及其所用的原料批次条码
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("在制物料")]
    public class WipMaterial : DataEntity
    {
        /// <summary>
        /// No uniqueness rule is set in this class, so one batch barcode may appear in several
        /// rows.
        /// </summary>
        [Label("批次条码")]
        public static readonly Property<string> BatchBarCodeProperty = P<WipMaterial>.Register(e => e.BatchBarCode);
        public string BatchBarCode { get => GetProperty(BatchBarCodeProperty); set => SetProperty(BatchBarCodeProperty, value); }

        [Label("原料批次条码")]
        public static readonly Property<string> MaterialBatchBarCodeProperty = P<WipMaterial>.Register(e => e.MaterialBatchBarCode);
        public string MaterialBatchBarCode { get => GetProperty(MaterialBatchBarCodeProperty); set => SetProperty(MaterialBatchBarCodeProperty, value); }
    }

    internal class WipMaterialConfig : EntityConfig<WipMaterial>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("MES_WIP_MATERIAL").MapAllProperties();
        }
    }
}
