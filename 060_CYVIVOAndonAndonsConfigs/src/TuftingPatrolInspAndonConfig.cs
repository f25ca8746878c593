/*
 * Registers a module config for TuftingPatrolInspBillViewModel, with
 * TuftingPatrolInspAndonConfigValue as its value type and a new empty instance as its default.
 */
using System.ComponentModel;
using System.Linq.Expressions;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.PQC.PatrolInspBills.ViewModels;

namespace CYVIVO.Andon.Andons.Configs
{
    [DisplayName("簇绒巡检确认安灯维护项")]
    [Description("簇绒巡检确认安灯维护项")]
    [ConfigForEntity(typeof(TuftingPatrolInspBillViewModel))]
    public partial class TuftingPatrolInspAndonConfig : ModuleConfig<TuftingPatrolInspAndonConfigValue>
    {

        /// <summary>
        /// Built once per config object and returned by every DefaultValue read.
        /// </summary>
        private readonly TuftingPatrolInspAndonConfigValue defaultValue = new TuftingPatrolInspAndonConfigValue();

        public override TuftingPatrolInspAndonConfigValue DefaultValue => defaultValue;
    }
}
