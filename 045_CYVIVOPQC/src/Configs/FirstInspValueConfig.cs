/*
 * Module setting for how many inspection value samples first inspection bills generate. It reuses
 * the shared sample-count value type and adds no fields of its own.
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
    /// 首检单项目值配置
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("检验值样本数量配置值")]
    public class FirstInspValueConfigValue : ValueConfigValue
    {

    }

    /// <summary>
    /// 首检单项目值
    /// </summary>
    [DisplayName("配置首检单生成检验值样本数量")]
    [Description("当检验项目明细中的检验标识为定量时生成检验值样本数量")]
    public class FirstInspValueConfig : ModuleConfig<FirstInspValueConfigValue>
    {
        /// <summary>
        /// The default sets the sample count to 1, and this one instance is returned on every
        /// access of DefaultValue.
        /// </summary>
        private readonly FirstInspValueConfigValue defaultValue = new FirstInspValueConfigValue { Qty = 1 };

        public override FirstInspValueConfigValue DefaultValue => defaultValue;
    }
}
