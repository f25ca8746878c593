/*
 * Defines the storage barcode detail entity, mapped to PI_IN_STORAGE_BARCODE_DTL. It keeps one row
 * per barcode stored through ToStorageByBarcodes, recording the event's inspection result and
 * optional handling scheme.
 */
using System;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.ProductIntfc.ProductStorages
{
    /// <summary>
    /// 入库条码明细
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("入库条码明细")]
    public class InStorageBarcodeDetail : DataEntity
    {
        /// <summary>
        /// 条码
        /// </summary>
        [Label("条码")]
        public static readonly Property<string> BarcodeProperty = P<InStorageBarcodeDetail>.Register(e => e.Barcode);
        public string Barcode
        {
            get { return this.GetProperty(BarcodeProperty); }
            set { this.SetProperty(BarcodeProperty, value); }
        }

        /// <summary>
        /// 检验结果
        /// </summary>
        [Label("检验结果")]
        public static readonly Property<InspectionResult> InspectionResultProperty = P<InStorageBarcodeDetail>.Register(e => e.InspectionResult);
        /// <summary>
        /// Non-nullable, so every row carries a result; ToStorageByBarcodes copies it from the
        /// incoming event.
        /// </summary>
        public InspectionResult InspectionResult
        {
            get { return this.GetProperty(InspectionResultProperty); }
            set { this.SetProperty(InspectionResultProperty, value); }
        }

        /// <summary>
        /// 处理方案
        /// </summary>
        [Label("处理方案")]
        public static readonly Property<ZENNOTIAProcessMode?> HandleSchemeProperty = P<InStorageBarcodeDetail>.Register(e => e.HandleScheme);
        /// <summary>
        /// Nullable; ToStorageByBarcodes fills it from the event's scheme label after converting
        /// that label with EnumViewModel.LabelToEnum.
        /// </summary>
        public ZENNOTIAProcessMode? HandleScheme
        {
            get { return this.GetProperty(HandleSchemeProperty); }
            set { this.SetProperty(HandleSchemeProperty, value); }
        }
    }

    /// <summary>
    /// 入库条码明细配置
    /// </summary>
    internal class InStorageBarcodeDetailConfig : EntityConfig<InStorageBarcodeDetail>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("PI_IN_STORAGE_BARCODE_DTL").MapAllProperties();
            // The barcode column is indexed because rows are found by barcode; the table holds no
            // bill id, and the index is not declared unique.
            Meta.Property(InStorageBarcodeDetail.BarcodeProperty).ColumnMeta.HasIndex();
        }
    }
}
