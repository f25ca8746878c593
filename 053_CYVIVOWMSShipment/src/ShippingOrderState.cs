using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment
{
	/// <summary>
	/// 发运单状态
	/// </summary>
	public enum ShippingOrderState
	{
        /// <summary>
		/// 创建
		/// </summary>
		[Label("创建")]
        New = 0,
        /// <summary>
		/// 审核
		/// </summary>
		[Label("审核")]
        Audited = 10,
        /// <summary>
		/// 取消
		/// </summary>
		[Label("取消")]
        Cancel = 20,
        /// <summary>
		/// 部分分配
		/// </summary>
		[Label("部分分配")]
        PartAssign = 30,
        /// <summary>
		/// 分配
		/// </summary>
		[Label("分配")]
        Assign = 40,
        /// <summary>
		/// 部分拣货
		/// </summary>
		[Label("部分拣货")]
        PartPicking = 50,
        /// <summary>
		/// 拣货
		/// </summary>
		[Label("拣货")]
        Picking = 60,
        /// <summary>
		/// 部分发货
		/// </summary>
		[Label("部分发货")]
        PartDelivery = 70,
        /// <summary>
		/// 已完成
		/// </summary>
		[Label("已完成")]
        Delivery = 80,
        /// <summary>
		/// 波次中
		/// </summary>
		[Label("波次中")]
        Waving = 90,
        /// <summary>
		/// 部分波次中
		/// </summary>
		[Label("部分波次中")]
        PartWaving = 100,
        [Label("已关闭")]
        Closed = 110,
        [Label("提货中")]
        TakingDelivery = 120,
        [Label("部分关闭")]
        HalfClosed = 130,
        [Label("已备货")]
        Already = 140,
        [Label("库存拣货中")]
        InvePicking = 150,
        [Label("已出库")]
        OutStock = 160,
        [Label("待发货")]
        PreDelivered = 170,
        Open = New, Released = Audited,
        // 明细分配状态的别名
        AppointPart = PartAssign, AppointExistPart = PartAssign, ReqAnoPart = PartAssign,
        Close = Closed, PickingOrderFinish = Picking, pickOver = Picking, WaitingDelivery = PreDelivered,
        // 同义的写法
        Created = New, Create = New, 创建 = New, Draft = New, Save = New,
        PartialShipped = PartDelivery,
        Shipped = Delivery, DeliveryFinish = Delivery, Finished = Delivery, Completed = Delivery, 已出运 = Delivery, 登记 = New,
        已生成 = New, 已审核 = Audited, 配货中 = Picking,
        // 未过账（未上传ERP的新建明细）
        Unpost = New
    }
}
