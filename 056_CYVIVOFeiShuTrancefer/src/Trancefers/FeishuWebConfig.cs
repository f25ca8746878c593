/*
 * Registers the FeiShu sync configuration entry, whose value is a FeishuWebPdaConfigValue.
 * getConfig in SmomFeiShuController asks ConfigService for it by passing a new instance of this
 * class.
 */
using CYVIVO.Common.Configs;
using System.ComponentModel;

namespace CYVIVO.FeiShu.Trancefer.Trancefers
{
    /// <summary>
    /// 飞书同步配置模型
    /// </summary>
    [DisplayName("配置名称")]
    [Description("根据选中的配置名称回传飞书多维表格")]
    public class FeishuWebConfig : ModuleConfig<FeishuWebPdaConfigValue>
    {
        /// <summary>
        /// 配置项默认值
        /// </summary>
        public override FeishuWebPdaConfigValue DefaultValue
        {
            // Hands back the instance held in the field, so repeated reads on one config object
            // return the same default object.
            get => FeishuWebPdaConfigValue;
        }

        /// <summary>
        /// 飞书同步配置值实例
        /// </summary>
        FeishuWebPdaConfigValue FeishuWebPdaConfigValue = new FeishuWebPdaConfigValue();
    }
}
