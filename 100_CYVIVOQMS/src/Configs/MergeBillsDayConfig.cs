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
    /// 合并单据跨越天数配置
    /// </summary>
    [Description("合并单据可跨越天数")]
    [DisplayName("合并单据跨越天数配置")]
    public class MergeBillsDayConfig : ModuleConfig<MergeBillsDayConfigValue>
    {
        /// <summary>
        /// 默认配置参数模型
        /// </summary>
        private readonly MergeBillsDayConfigValue defaultValue = new MergeBillsDayConfigValue()
        {
            Days = 0
        };

        /// <summary>
        /// 默认配置参数模型
        /// </summary>
        public override MergeBillsDayConfigValue DefaultValue => defaultValue;

    }
}
