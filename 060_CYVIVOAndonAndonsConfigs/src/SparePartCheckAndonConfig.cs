/*
 * Registers a module config for the SparePartCheck entity, with SparePartCheckAndonConfigValue as
 * its value type and a new empty instance as its default.
 */
using System.ComponentModel;
using System.Linq.Expressions;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Receipt.SparePartChecks;

namespace CYVIVO.Andon.Andons.Configs
{
    [DisplayName("备件验收消息推送-安灯维护项")]
    [Description("备件验收消息推送-安灯维护项")]
    [ConfigForEntity(typeof(SparePartCheck))]
    public partial class SparePartCheckAndonConfig : ModuleConfig<SparePartCheckAndonConfigValue>
    {

        /// <summary>
        /// One instance per config object, returned unchanged by every DefaultValue read.
        /// </summary>
        private readonly SparePartCheckAndonConfigValue defaultValue = new SparePartCheckAndonConfigValue();
        public override SparePartCheckAndonConfigValue DefaultValue
        {
            get { return this.defaultValue; }
        }
    }
}
