/*
 * Registers a module config for the StorageInspection entity, using
 * StorageInspectionAndonConfigValue as its value type and a new empty instance as its default.
 */
using System.ComponentModel;
using System.Linq.Expressions;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.StorageInspections;

namespace CYVIVO.Andon.Andons.Configs
{
    [DisplayName("装柜异常安灯维护项")]
    [Description("装柜异常安灯维护项")]
    [ConfigForEntity(typeof(StorageInspection))]
    public partial class StorageInspectionAndonConfig : ModuleConfig<StorageInspectionAndonConfigValue>
    {

        /// <summary>
        /// Built once per config object; every DefaultValue read returns this same instance.
        /// </summary>
        private readonly StorageInspectionAndonConfigValue defaultValue = new StorageInspectionAndonConfigValue();
        public override StorageInspectionAndonConfigValue DefaultValue
        {
            get { return this.defaultValue; }
        }
    }
}
