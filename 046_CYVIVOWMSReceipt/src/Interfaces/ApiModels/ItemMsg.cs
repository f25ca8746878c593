/*
 * Serializable item message with id, code, serial numbers, total quantity and target onhand id.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.WMS.Receipt.Interfaces.ApiModels
{
    [Serializable]
    public class ItemMsg
    {
        public double ItemId { get; set; }

        public string ItemCode { get; set; }

        /// <summary>
        /// Starts empty, not null, so serials can be added directly.
        /// </summary>
        public List<string> Sns { get; set; } = new List<string>();

        /// <summary>
        /// 总数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 转的库存ID
        /// </summary>
        public double OnhandId { get; set; }
    }
}
