/*
 * Wraps a single sales order code for serialized transfer.
 */
using System;

namespace CYVIVO.ERPInterface.Common.Datas.OA
{
    [Serializable]
    public class SaleOrderData
    {
        /// <summary>
        /// 销售订单编号
        /// </summary>
        public string Code { get; set; }
    }
}
