using System;

namespace CYVIVO.WMS.Shipment.Packings
{
    /// <summary>
    /// 推送TMS的发货数据（按发货装箱单）
    /// </summary>
    [Serializable]
    public class PushPayloadData
    {
        /// <summary>
        /// 出运通知单号
        /// </summary>
        public string Xid { get; set; }

        /// <summary>
        /// 客户编码
        /// </summary>
        public string CustomerCode { get; set; }

        /// <summary>
        /// 客户名称
        /// </summary>
        public string CustomerName { get; set; }

        /// <summary>
        /// 销售订单号
        /// </summary>
        public string Attribute1 { get; set; }

        /// <summary>
        /// 销售部门
        /// </summary>
        public string Attribute2 { get; set; }

        /// <summary>
        /// 片区
        /// </summary>
        public string Attribute3 { get; set; }

        /// <summary>
        /// 业务员
        /// </summary>
        public string Attribute4 { get; set; }

        /// <summary>
        /// 车次
        /// </summary>
        public string Attribute5 { get; set; }

        /// <summary>
        /// 扩展数值
        /// </summary>
        public decimal Attribute25 { get; set; }

        /// <summary>
        /// 操作（ADD/UPDATE/DELETE）
        /// </summary>
        public string LineProcessCode { get; set; }

        /// <summary>
        /// 明细备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string MainRemark { get; set; }

        /// <summary>
        /// 发货地址
        /// </summary>
        public string OriginAddress { get; set; }

        /// <summary>
        /// 省
        /// </summary>
        public string Province { get; set; }

        /// <summary>
        /// 市
        /// </summary>
        public string Municipality { get; set; }

        /// <summary>
        /// 区
        /// </summary>
        public string District { get; set; }

        /// <summary>
        /// 收货地址
        /// </summary>
        public string RealAddress { get; set; }

        /// <summary>
        /// 收货人
        /// </summary>
        public string Consignee { get; set; }

        /// <summary>
        /// 收货人电话
        /// </summary>
        public string ConsignerPhone { get; set; }

        /// <summary>
        /// 业务单号
        /// </summary>
        public string BusinessNumber { get; set; }

        /// <summary>
        /// 提货重量
        /// </summary>
        public decimal PickupWeight { get; set; }

        /// <summary>
        /// 物资总重量
        /// </summary>
        public decimal TotalItemWeight { get; set; }

        /// <summary>
        /// 件数
        /// </summary>
        public decimal PickupCount { get; set; }

        /// <summary>
        /// 物资明细
        /// </summary>
        public Movementline[] MovementLine { get; set; }
    }

    /// <summary>
    /// 推送TMS的物资明细（按物资汇总）
    /// </summary>
    [Serializable]
    public class Movementline
    {
        /// <summary>
        /// 物资编码
        /// </summary>
        public string ItemXid { get; set; }

        /// <summary>
        /// 物资名称
        /// </summary>
        public string ItemName { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal ItemCount { get; set; }

        /// <summary>
        /// 重量
        /// </summary>
        public decimal Weight { get; set; }
    }

    /// <summary>
    /// TMS返回的处理结果
    /// </summary>
    [Serializable]
    public class ResponsePayloadData
    {
        /// <summary>
        /// 是否成功
        /// </summary>
        public bool Success { get; set; }

        /// <summary>
        /// 消息
        /// </summary>
        public string Message { get; set; }
    }

    /// <summary>
    /// 推送TMS的请求体：Payload 为序列化后的发货数据
    /// </summary>
    [Serializable]
    public class PushToTmsModel
    {
        /// <summary>
        /// 发货数据（JSON）
        /// </summary>
        public string Payload { get; set; }
    }

    /// <summary>
    /// TMS接口的响应：Payload 为序列化后的处理结果
    /// </summary>
    [Serializable]
    public class TmsResponse
    {
        /// <summary>
        /// 处理结果（JSON）
        /// </summary>
        public string Payload { get; set; }
    }
}
