using CYVIVO.Common.InvOrg;
using CYVIVO.ObjectModel;

namespace CYVIVO.Core.Logs
{
    /// <summary>
    /// 单据类型
    /// </summary>
    public enum BillType
    {

        /// <summary>
        /// 其他
        /// </summary>
        [Label("其他")]
        Other =0,

        /// <summary>
        /// 发运单
        /// </summary>
        [Label("发运单")]
        ShippingOrder = 1,

        /// <summary>
        /// ASN单
        /// </summary>
        [Label("ASN单")]
        ASN = 2,
        /// <summary>
        /// 调拨单
        /// </summary>
        [Label("调拨单")]
        Allocate = 3,
        /// <summary>
        /// 库存调整
        /// </summary>
        [Label("库存调整")]
        Adjust = 4,
        /// <summary>
        /// 库存对比
        /// </summary>
        [Label("库存对比")]
        InventoryContrast = 5,
        /// <summary>
        /// 工单
        /// </summary>
        [Label("工单")]
        WorkOrder = 6,
        /// <summary>
        /// 检验单
        /// </summary>
        [Label("检验单")]
        Checklist = 7,
        /// <summary>
        /// 生产通知单
        /// </summary>
        [Label("生产通知单")]
        ProductionNote = 8,
        /// <summary>
        /// 设备
        /// </summary>
        [Label("设备")]
        Device = 9,
        /// <summary>
        /// 冲销
        /// </summary>
        [Label("冲销")]
        Reversal = 10,
        /// <summary>
        /// 地磅
        /// </summary>
        [Label("地磅")]
        Weighbridge = 11,
        /// <summary>
        /// 交货单
        /// </summary>
        [Label("交货单")]
        DeliveryNote = 12,
        /// <summary>
        /// 销售退货单
        /// </summary>
        [Label("销售退货单")]
        SaleRetAsn = 13,
        /// <summary>
        /// 智能灯
        /// </summary>
        [Label("智能灯")]
        SmartLight = 14,
        /// <summary>
        /// 外贸软件
        /// </summary>
        [Label("外贸软件")]
        WmSoft = 15
    }
}
