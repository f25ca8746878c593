/*
 * Module setting for how many inspection value samples patrol inspection bills generate. It reuses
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
    /// 巡检单项目值配置
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("检验值样本数量配置值")]
    public class PatrolInspValueConfigValue : ValueConfigValue
    {

    }

    /// <summary>
    /// 巡检单项目值
    /// </summary>
    [DisplayName("配置巡检单生成检验值样本数量")]
    [Description("当检验项目明细中的检验标识为定量时生成检验值样本数量")]
    public class PatrolInspValueConfig : ModuleConfig<PatrolInspValueConfigValue>
    {
        /// <summary>
        /// The default sets the sample count to 1, the same as for first inspection bills.
        /// </summary>
        private readonly PatrolInspValueConfigValue defaultValue = new PatrolInspValueConfigValue() { Qty = 1 };

        public override PatrolInspValueConfigValue DefaultValue => defaultValue;
    }
}
