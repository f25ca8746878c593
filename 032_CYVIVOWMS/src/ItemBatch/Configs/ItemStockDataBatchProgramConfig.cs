/*
 * Module configuration for ItemStockDataBatchConfigValue, whose default sets ItemBatchProgram to
 * null and does not assign EnableItemBatchProgram.
 */
namespace CYVIVO.WMS.ItemBatch.configs
{
    using System.ComponentModel;
    using CYVIVO.Common.Configs;
    using CYVIVO.Localization;

    [DisplayName("物料批次方案配置")]
    [Description("用于配置物料的批次方案")]
    public class ItemStockDataBatchProgramConfig : ModuleConfig<ItemStockDataBatchConfigValue>
    {
        /// <summary>
        /// A single instance is held, and every DefaultValue read returns this same object.
        /// </summary>
        private readonly ItemStockDataBatchConfigValue defaultValue = new ItemStockDataBatchConfigValue()
        {
            ItemBatchProgram = null,
        };

        public override ItemStockDataBatchConfigValue DefaultValue
        {
            get { return this.defaultValue; }
        }
    }
}
