/*
 * Defines the module setting for the check details filled into patrol inspection reports. Its
 * default value has both IsQualitativeCheckValues and IsMergeTag set to false.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;

namespace CYVIVO.PQC.Configs
{
    /// <summary>
    /// 巡检单填写报告检验明细配置
    /// </summary>
    [DisplayName("巡检单填写报告检验明细配置")]
    [Description("巡检单填写报告检验明细配置")]
    public class PatrolInspCheckValueConfig : ModuleConfig<PatrolInspCheckValueConfigValue>
    {
        public override PatrolInspCheckValueConfigValue DefaultValue
        {
            get { return defaultValue; }
        }
        /// <summary>
        /// Both flags start off until the setting is changed.
        /// </summary>
        private readonly PatrolInspCheckValueConfigValue defaultValue = new PatrolInspCheckValueConfigValue
        {
            IsQualitativeCheckValues = false,
            IsMergeTag = false
        };
    }
}
