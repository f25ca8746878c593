using System;
using CYVIVO.Core.Enums;

namespace CYVIVO.MES.SilkWorkOrders.Datas
{
    /// <summary>
    /// 提交ASN单据参数对象
    /// </summary>
    [Serializable]
    public class SubmitAsnData
    {
        /// <summary>
        /// 单据类型
        /// </summary>
        public OrderType OrderType { get; set; }

        /// <summary>
        /// TransactionCode
        /// </summary>
        public string TransactionCode { get; set; }
    }
}
