/*
 * Module setting for how many inspection value samples sampling inspection bills generate. It
 * reuses the shared sample-count value type and adds no fields of its own.
 */
using System;
using System.ComponentModel;
using CYVIVO.ObjectModel;
using CYVIVO.Common.Configs;
using CYVIVO.QMS.Configs;
using CYVIVO.Domain;

namespace CYVIVO.PQC.Configs
{
    /// <summary>
    /// 抽检单项目值配置
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("检验值样本数量配置值")]
    public class SamplingInspValueConfigValue : ValueConfigValue
    {

    }

    /// <summary>
    /// 抽检单项目值
    /// </summary>
    [DisplayName("配置抽检单生成检验值样本数量")]
    [Description("当检验项目明细中的检验标识为定量时生成检验值样本数量")]
    public class SamplingInspValueConfig : ModuleConfig<SamplingInspValueConfigValue>
    {
        /// <summary>
        /// The default sets the sample count to 5, unlike the first and patrol inspection defaults,
        /// which set 1.
        /// </summary>
        private readonly SamplingInspValueConfigValue defaultValue = new SamplingInspValueConfigValue { Qty = 5 };

        public override SamplingInspValueConfigValue DefaultValue => defaultValue;
    }
}
