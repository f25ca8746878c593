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
    /// 周期检项目不合格时连续检验批次
    /// </summary>
    [Description("设置后当周期检项目出现不合格，系统将按设置连续在后续批次中加载此项目")]
    [DisplayName("周期检项目不合格时连续检验批次")]
    public class RecurInspFailedItemInspectionBatchConfig : ModuleConfig<RecurInspFailedItemInspectionBatchConfigValue>
    {
        /// <summary>
        /// 默认配置参数模型
        /// </summary>
        private readonly RecurInspFailedItemInspectionBatchConfigValue defaultValue = new RecurInspFailedItemInspectionBatchConfigValue()
        {
            FailedBatch = 3
        };

        /// <summary>
        /// 默认配置参数模型
        /// </summary>
        public override RecurInspFailedItemInspectionBatchConfigValue DefaultValue => defaultValue;

    }
}
