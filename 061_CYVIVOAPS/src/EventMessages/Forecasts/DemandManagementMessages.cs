/*
 * Declares the contract through which forecasting code fetches brief demand records by id, and the
 * serializable record it returns with order code, line number, customer, item, quantity and
 * required delivery date.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.APS.Forecasts
{
    /// <summary>
    /// 需求管理查询（供预测使用）
    /// </summary>
    public interface IDemandManagement
    {
        Dictionary<double, DemandManegementInfo> GetDemandManagementIdAndInfoDic(List<double> ids);
    }

    /// <summary>
    /// 需求管理的简要信息
    /// </summary>
    [Serializable]
    public class DemandManegementInfo
    {
        public double Id { get; set; }

        /// <summary>
        /// 订单编号
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 行号
        /// </summary>
        public string LineNo { get; set; }

        /// <summary>
        /// 订单编号与行号：有行号时为“编号_行号”
        /// </summary>
        public string CodeAndLineNo
        {
            // Example: Code "SO01" with LineNo "3" gives "SO01_3"; a null or empty LineNo returns
            // Code alone.
            get { return string.IsNullOrEmpty(LineNo) ? Code : Code + "_" + LineNo; }
        }

        public string CustomerCode { get; set; }

        public string CustomerName { get; set; }

        public double ItemId { get; set; }

        public decimal Qty { get; set; }

        public DateTime RequireDelivery { get; set; }
    }
}
