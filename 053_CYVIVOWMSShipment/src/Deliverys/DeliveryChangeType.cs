/*
 * Lists the kinds of change to a delivery notice: creation (0) or an update (1).
 */
using CYVIVO;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel;

namespace CYVIVO.WMS.Shipment.Deliverys
{
    /// <summary>
    /// 发货通知单变化类型
    /// </summary>
    public enum DeliveryChangeType
    {
        [Label("新建")]
        [Description("新建")]
        Create = 0,
        [Label("更新")]
        [Description("更新")]
        Attribute = 1
    }
}
