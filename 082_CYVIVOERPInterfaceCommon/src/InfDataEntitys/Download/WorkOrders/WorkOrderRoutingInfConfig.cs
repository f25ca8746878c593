/*
 * Maps WorkOrderRoutingInf to the INF_WORK_ORDER_ROUTING table, with all its registered properties
 * as columns, and enables phantoms.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.ERPInterface.Common.InfDataEntitys.Download.WorkOrders
{
    /******************************
     * WMS 8 C#/实体定义/插件扩展域划分	*
     * --------------------------	*
     * 类型名：WorkOrderRoutingInfConfig			*
     * 父类型：EntityConfig		*
     ******************************/
    /// <summary>
    /// WorkOrderRouting配置类
    /// </summary>
    class WorkOrderRoutingInfConfig : EntityConfig<WorkOrderRoutingInf>
    {
        /// <summary>
        /// 配置MetaData
        /// </summary>
        protected override void ConfigMeta()
        {
            // Adding a registered property to WorkOrderRoutingInf adds its column through this
            // call, with no change needed here.
            this.Meta.MapTable("INF_WORK_ORDER_ROUTING").MapAllProperties();

            // Phantoms are enabled after mapping, as in every other interface-table config here.
            base.Meta.EnablePhantoms();
        }
    }
}
