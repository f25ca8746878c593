/*
 * Registers a module config for WorkOrder, with WorkOrderOverAndonConfigValue as its value type
 * and a new empty instance as its default.
 */
using System.ComponentModel;
using System.Linq.Expressions;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.MES.WorkOrders;
using CYVIVO.ObjectModel;

namespace CYVIVO.Andon.Andons.Configs
{
    [DisplayName("订单能耗超标预警")]
    [Description("订单能耗超标预警")]
    [ConfigForEntity(typeof(WorkOrder))]
    public partial class WorkOrderOverAndonConfig : ModuleConfig<WorkOrderOverAndonConfigValue>
    {

        /// <summary>
        /// Created once per config object; every DefaultValue read returns it with IsOpen and the
        /// Andon reference unset.
        /// </summary>
        private readonly WorkOrderOverAndonConfigValue defaultValue = new WorkOrderOverAndonConfigValue();
        public override WorkOrderOverAndonConfigValue DefaultValue
        {
            get { return this.defaultValue; }
        }
    }
}
