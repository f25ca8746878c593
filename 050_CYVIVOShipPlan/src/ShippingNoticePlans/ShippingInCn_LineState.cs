using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.ShipPlan.ShippingNoticePlans
{
    /// <summary>
    /// The state of one notice line. Values 5 to 7 were added after Cancel, so a numeric order does
    /// not follow the workflow order. Stored values must not be renumbered.
    /// </summary>
    [Serializable]
    public enum LineState
    {
        /// <summary>
        /// 未出库
        /// </summary>
        [Label("待出库")]
        OutVming = 0,

        /// <summary>
        /// 待发货
        /// </summary>
        [Label("待发货")]
        Shipping = 1,

        /// <summary>
        /// 部分发货
        /// </summary>
        [Label("部分发货")]
        PartShip = 2,

        /// <summary>
        /// 发货完成
        /// </summary>
        [Label("发货完成")]
        Shiped = 3,

        /// <summary>
        /// 取消
        /// </summary>
        [Label("取消")]
        Cancel = 4,
        /// <summary>
        /// 部分出库
        /// </summary>
        [Label("部分出库")]
        PartVmOut = 5,
        /// <summary>
        /// 部分拣货
        /// </summary>
        [Label("部分拣货")]
        PartPick = 6,
        /// <summary>
        /// 拣货
        /// </summary>
        [Label("拣货")]
        Picked = 7,
        [Label("已装箱")]
        已装箱 = 8,
        [Label("结案")]
        ClosingCase = 9,
        NotDelivery = OutVming,
        已发运 = Shiped, 取消 = Cancel, Canceled = Cancel,
        Complete = Shiped, PartShipment = PartShip, WaitForShipment = Shipping,
        PartialShipped = PartShip, Shipped = Shiped, Open = Shipping
    }


    /// <summary>
    /// The shipping state of a whole notice. Values 0 to 4 match the same names in LineState, but
    /// LineState also has partial and pick states that have no counterpart here.
    /// </summary>
    [Serializable]
    [Label("发货状态")]
    public enum ShippingState
    {
        /// <summary>
        /// 未出库
        /// </summary>
        [Label("待出库")]
        OutVming = 0,

        /// <summary>
        /// 待发货
        /// </summary>
        [Label("待发货")]
        Shipping = 1,

        /// <summary>
        /// 部分发货
        /// </summary>
        [Label("部分发货")]
        PartShip = 2,

        /// <summary>
        /// 发货完成
        /// </summary>
        [Label("发货完成")]
        Shiped = 3,

        /// <summary>
        /// 取消
        /// </summary>
        [Label("取消")]
        Cancel = 4,

        [Label("发货关闭")]
        DeliveryClose = 5,

        NotDelivery = OutVming, PartialShipment = PartShip, FullShipment = Shiped
    }

}
