/*
 * Declares the work-order setting that chooses the process BOM source type, with RoutingProcessBom
 * as its default.
 */
using System.ComponentModel;
using CYVIVO.Common.Configs;

namespace CYVIVO.MES.WorkOrders.Configs
{
    [DisplayName("工单工序BOM类型配置项")]
    [Description("工单工序BOM类型配置项")]
    [ConfigForEntity(typeof(WorkOrder))]
    public class WorkOrderProcessBomSourceConfig : ModuleConfig<WorkOrderProcessBomSourceConfigValue>
    {
        public override WorkOrderProcessBomSourceConfigValue DefaultValue
        {
            get { return defaultValue; }
        }

        /// <summary>
        /// Built once per config object and returned as-is by DefaultValue.
        /// </summary>
        private readonly WorkOrderProcessBomSourceConfigValue defaultValue = new WorkOrderProcessBomSourceConfigValue()
        {
            ProcessBomType = WorkOrderBomSourceType.RoutingProcessBom
        };
    }
}
