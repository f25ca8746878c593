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
    /// 样本数量
    /// </summary>
    [Description("当检验项目明细中的检验标识为定量时生成检验值样本数量")]
    [DisplayName("配置生成检验值样本数量")]
    public class ValueConfig : ModuleConfig<ValueConfigValue>
    {
        /// <summary>
        /// 默认配置参数模型
        /// </summary>
        private readonly ValueConfigValue defaultValue = new ValueConfigValue()
        {
            Qty = 5
        };

        /// <summary>
        /// 默认配置参数模型
        /// </summary>
        public override ValueConfigValue DefaultValue => defaultValue;

    }
}
