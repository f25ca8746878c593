/*
 * Registers the supermarket grass label generation and print settings as a module config. Its
 * default is one SupermarketNoteLabelConfigValue instance, created together with the config object
 * and returned by DefaultValue on every call.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System.ComponentModel;
using System.Linq.Expressions;
namespace CYVIVO.MES.LawnWorkOrders.Configs
{
    /// <summary>
    /// 超市草标签生成打印配置项
    /// </summary>
    [DisplayName("超市草标签生成打印配置")]
    [Description("用于选择超市草标签生成打印配置")]
    public class SupermarketNoteLabelConfig : ModuleConfig<SupermarketNoteLabelConfigValue>
    {
        #region Field

        private readonly SupermarketNoteLabelConfigValue defaultValue = new SupermarketNoteLabelConfigValue();

        #endregion

        #region Property

        /// <summary>
        /// 默认配置值
        /// </summary>
        public override SupermarketNoteLabelConfigValue DefaultValue
        {
            get
            {
                return defaultValue;
            }
        }
        #endregion
    }
}
