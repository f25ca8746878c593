using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel;

namespace CYVIVO.ProductIntfc.Configs
{
    /// <summary>
    /// 模块配置：成品入库
    /// </summary>
    [DisplayName("成品入库配置")]
    [Description("成品入库上传ERP时使用的生产批次")]
    public class ProductStorageConfig : ModuleConfig<ProductStorageConfigValue>
    {
        public override ProductStorageConfigValue DefaultValue { get; } = new ProductStorageConfigValue();
    }

    [Serializable]
    [Label("成品入库配置")]
    [RootEntity]
    public class ProductStorageConfigValue : ConfigValue
    {
        /// <summary>
        /// 生产批次
        /// </summary>
        [Label("生产批次")]
        public static readonly Property<string> ProductBatchProperty = P<ProductStorageConfigValue>.Register(e => e.ProductBatch);
        public string ProductBatch { get => GetProperty(ProductBatchProperty); set => this.SetProperty(ProductBatchProperty, value); }

        /// <summary>
        /// 工单入库仓库（在制数量记在此仓）
        /// </summary>
        [Label("工单入库仓库")]
        public static readonly Property<double?> WarehouseIdProperty = P<ProductStorageConfigValue>.Register(e => e.WarehouseId);
        public double? WarehouseId { get => GetProperty(WarehouseIdProperty); set => this.SetProperty(WarehouseIdProperty, value); }

        public override string Display()
        {
            return ProductBatch ?? string.Empty;
        }
    }
}
