using System;
using CYVIVO.APS.Common.Expressions;

namespace CYVIVO.APS.Common.MrpDatas
{
    /// <summary>
    /// 基础类
    /// </summary>
    public class BaseData
    {
        /// <summary>
        /// 订单ID
        /// </summary>
        public double OrderId { get; set; }

        /// <summary>
        /// 订单单号
        /// </summary>
        [Expression("订单编号", 1, ExpressionConfig.Sort | ExpressionConfig.Where)]
        public string OrderCode { get; set; }

        /// <summary>
        /// 行号
        /// </summary>
        [Expression("行号", 2, ExpressionConfig.Sort | ExpressionConfig.Where)]
        public string LineNo { get; set; }

        /// <summary>
        /// 物料ID
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Expression("物料编号", 3, ExpressionConfig.Sort | ExpressionConfig.Where)]
        public string ItemCode { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        [Expression("数量", 4, ExpressionConfig.Sort | ExpressionConfig.Where)]
        public decimal Qty { get; set; }

        /// <summary>
        /// 已分配量
        /// </summary>
        public decimal AssignQty { get; set; }

        /// <summary>
        /// 需求优先级
        /// </summary>
        [Expression("优先级", 5, ExpressionConfig.Sort | ExpressionConfig.Where)]
        public decimal Priority { get; set; }

        /// <summary>
        /// 交付日期
        /// </summary>
        [Expression("交期", 6, ExpressionConfig.Sort | ExpressionConfig.Where)]
        public DateTime Delivery { get; set; }
    }
}
