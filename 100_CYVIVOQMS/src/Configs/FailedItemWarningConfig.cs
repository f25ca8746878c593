using System.ComponentModel;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.Common.Configs;
using System.ComponentModel.DataAnnotations;
using CYVIVO.Domain.Validation;
using CYVIVO.Common.Prints;

namespace CYVIVO.QMS.Configs
{
    /// <summary>
    /// 不合格项目提醒批次
    /// </summary>
    [Description("检验项目出现不合格时需对后续批次提醒批次次数")]
    [DisplayName("不合格项目提醒批次")]
    public class FailedItemWarningConfig : ModuleConfig<FailedItemWarningConfigValue>
    {
        /// <summary>
        /// 默认配置参数模型
        /// </summary>
        private readonly FailedItemWarningConfigValue defaultValue = new FailedItemWarningConfigValue()
        {
            WarningQty = 3
        };

        /// <summary>
        /// 默认配置参数模型
        /// </summary>
        public override FailedItemWarningConfigValue DefaultValue => defaultValue;

    }
}
