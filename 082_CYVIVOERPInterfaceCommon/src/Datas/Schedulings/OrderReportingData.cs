/*
 * Small serializable shapes for order reporting. Two carry an order number with its state, and one
 * of them also carries qualified and unqualified quantities. Others hold a lookup key: an order
 * number, an item code, or an order number with a process code. Classes prefixed In hold only a
 * key, while those prefixed Return repeat the key and add result values.
 */
using System;

namespace CYVIVO.ERPInterface.Common.Datas.Schedulings
{
    /// <summary>
    /// Qualified and unqualified counts are separate decimals, and nothing here adds or checks
    /// them.
    /// </summary>
    [Serializable]
    public class OrderReportingData
    {
        /// <summary>
        /// 单据状态
        /// </summary>
        public string OrderState { get; set; }

        /// <summary>
        /// 编号/单号
        /// </summary>
        public string OrderNo { get; set; }

        /// <summary>
        /// 合格数量
        /// </summary>
        public decimal QualifiedQty { get; set; }

        /// <summary>
        /// 不合格数量
        /// </summary>
        public decimal UnqualifiedQty { get; set; }
    }

    /// <summary>
    /// Identifies a report by order number and process code together.
    /// </summary>
    [Serializable]
    public class OrderReporting
    {
        /// <summary>
        /// 单号/编号
        /// </summary>
        public string OrderNo { get; set; }

        /// <summary>
        /// 工序
        /// </summary>
        public string ProcessCode { get; set; }
    }

    [Serializable]
    public class OrderNoData
    {
        public string OrderNo { get; set; }
    }

    [Serializable]
    public class InOnhandsData
    {
        public string ItemCode { get; set; }
    }

    [Serializable]
    public class InCQReportQtyData
    {
        public string OrderNo { get; set; }
    }

    /// <summary>
    /// The order number and string state from OrderReportingData, without the quantities.
    /// </summary>
    [Serializable]
    public class OrderStateData
    {
        /// <summary>
        /// 状态（0编辑，1保存，2完成）
        /// </summary>
        public string OrderState { get; set; }

        public string OrderNo { get; set; }
    }
    /// <summary>
    /// ReturnData is a single string, so the caller must encode any set of available quantities
    /// into it.
    /// </summary>
    [Serializable]
    public class ReturnOnhandsData
    {
        public string ItemCode { get; set; }
        public string OrgCode { get; set; }
        /// <summary>
        /// 仓库编码
        /// </summary>
        public string WarehouseCode { get; set; }
        /// <summary>
        /// 可用量集合
        /// </summary>
        public string ReturnData { get; set; }
    }
    /// <summary>
    /// Adds a decimal Qty to the OrderNo key that InCQReportQtyData carries on its own.
    /// </summary>
    [Serializable]
    public class ReturnCQReportQtyData
    {
        public string OrderNo { get; set; }
        /// <summary>
        /// cq数量
        /// </summary>
        public decimal Qty { get; set; }
    }
}
