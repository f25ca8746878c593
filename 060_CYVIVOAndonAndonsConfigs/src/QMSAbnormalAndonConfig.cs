/*
 * Declares the quality exception list andon setting. Two ConfigForEntity attributes attach it to
 * both the lawn and the grass silk quality exception entities.
 */
using System.ComponentModel;
using CYVIVO.Andon.Andons;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;

namespace CYVIVO.Andon.Andons.Configs
{
    /// <summary>
    ///	质量异常清单-安灯维护项
    /// </summary>
    [Description("质量异常清单-安灯维护项")]
    [DisplayName("质量异常清单-安灯维护项")]
    [ConfigForEntity(typeof(QMS.QualityExceptions.Lawns.Lawn))]
    [ConfigForEntity(typeof(QMS.QualityExceptions.GrassSilks.GrassSilk))]
    public class QMSAbnormalAndonConfig : ModuleConfig<QMSAbnormalAndonConfigValue>
    {
        /// <summary>
        /// There is one default instance for each config object, returned whichever of the two
        /// entities the setting is used with.
        /// </summary>
        public override QMSAbnormalAndonConfigValue DefaultValue { get { return defaultValue; } }
        readonly QMSAbnormalAndonConfigValue defaultValue = new QMSAbnormalAndonConfigValue();
    }
}
