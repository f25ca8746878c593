/*
 * Registers a module config for SilkPatrolInspBillViewModel whose value type is
 * SilkPatrolInspAndonConfigValue, and supplies a new empty instance of that value as its default.
 */
using System.ComponentModel;
using System.Linq.Expressions;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.PQC.PatrolInspBills.ViewModels;

namespace CYVIVO.Andon.Andons.Configs
{
    [DisplayName("草丝巡检确认安灯维护项")]
    [Description("草丝巡检确认安灯维护项")]
    [ConfigForEntity(typeof(SilkPatrolInspBillViewModel))]
    public partial class SilkPatrolInspAndonConfig : ModuleConfig<SilkPatrolInspAndonConfigValue>
    {

        /// <summary>
        /// Created once per config object; every DefaultValue read returns this same instance.
        /// </summary>
        private readonly SilkPatrolInspAndonConfigValue defaultValue = new SilkPatrolInspAndonConfigValue();
        public override SilkPatrolInspAndonConfigValue DefaultValue
        {
            get { return this.defaultValue; }
        }
    }
}
