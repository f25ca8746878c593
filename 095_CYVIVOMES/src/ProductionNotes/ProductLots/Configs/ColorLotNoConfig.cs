/*
 * Module setting that chooses the numbering rule for color lot serial numbers; its default value
 * has no rule selected, so ColorLotNoConfigValue.Display reports "NIL" until one is configured.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.Common;
using System.ComponentModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Common.NumberRules;

namespace CYVIVO.MES.ProductionNotes.ProductLots.Configs
{
    /// <summary>
    /// 颜色批次流水生成规则
    /// </summary>
    [DisplayName("颜色批次流水生成规则")]
    [Description("用于选择 颜色批次流水生成的具体规则,具体规则详细请在条码规则进行配置")]
    public class ColorLotNoConfig : ModuleConfig<ColorLotNoConfigValue>
    {
        #region 覆盖属性

        /// <summary>
        /// 默认值
        /// </summary>
        public override ColorLotNoConfigValue DefaultValue
        {
            // Returns the single instance built by the field initializer below, with BacodeRule
            // left null.
            get { return defaultValue; }
        }

        #endregion
        #region 构造函数
        /// <summary>
        /// 配置档默认值
        /// </summary>
        private readonly ColorLotNoConfigValue defaultValue = new ColorLotNoConfigValue
        {
            BacodeRule = null
        };

        #endregion
    }
}
