using CYVIVO.ObjectModel;

namespace CYVIVO.APS.ProductionOrders.ProductOrderHandle
{
    /// <summary>
    /// Each label is a message heading that ends in a line break, so offending entries can be
    /// appended after it line by line. Implicit values run 0 to 4 in declaration order.
    /// </summary>
    public enum ErrorType
    {
        /// <summary>
        /// 【物料】在物料制程路线未找到默认制程路线
        /// </summary>
        [Label("以下【物料】在物料制程路线未找到默认制程路线信息：\r\n")]
        DefaultProTechRouteForItem,
        /// <summary>
        /// 【物料 + 扩展属性】在计划资料未找到默认制程路线
        /// </summary>
        [Label("以下【物料 + 扩展属性】在计划资料未找到默认制程路线信息：\r\n")]
        DefaultProTechRouteForItemProperty,

        /// <summary>
        /// 【订单 + 其上层订单】中的上层订单没有维护制程工艺路线
        /// </summary>
        [Label("以下【订单 + 其上层订单】中的上层订单没有维护制程工艺路线：\r\n")]
        NoProTechRoute,

        /// <summary>
        ///【订单 + 其上层订单】中的上层订单的制程工艺路线无节点
        /// </summary>
        [Label("以下【订单 + 其上层订单】中的上层订单的制程工艺路线无节点：\r\n")]
        NoProTechRouteNode,

        /// <summary>
        /// 【订单 + 其上层订单】中 上层订单的制程工艺路线发生循环
        /// </summary>
        [Label("以下【订单 + 其上层订单】中的上层订单的制程工艺路线发生循环：\r\n")]
        ProTechRouteLoop


    }
}
