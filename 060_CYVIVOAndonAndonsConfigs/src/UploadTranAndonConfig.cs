/*
 * Registers a module config for UploadTransaction, with UploadTranAndonConfigValue as its value
 * type and a new empty instance as its default.
 */
using System.ComponentModel;
using System.Linq.Expressions;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ERPInterface.Common.Logs;
using CYVIVO.ObjectModel;

namespace CYVIVO.Andon.Andons.Configs
{
    [DisplayName("SAP接口上传预警-安灯维护项")]
    [Description("SAP接口上传预警-安灯维护项")]
    [ConfigForEntity(typeof(UploadTransaction))]
    public partial class UploadTranAndonConfig : ModuleConfig<UploadTranAndonConfigValue>
    {

        /// <summary>
        /// One instance per config object, returned by every DefaultValue read.
        /// </summary>
        private readonly UploadTranAndonConfigValue defaultValue = new UploadTranAndonConfigValue();
        public override UploadTranAndonConfigValue DefaultValue
        {
            get { return this.defaultValue; }
        }
    }
}
