/*
 * Holds the work order and item found while validating a collection, plus a context dictionary for
 * extra data.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.MES.WIP
{
    /// <summary>
    /// 采集验证得到的产品信息：工单、物料及验证过程中附带的上下文
    /// </summary>
    [Serializable]
    public class ProductInfo
    {
        /// <summary>
        /// 工单Id
        /// </summary>
        public double WorkOrderId { get; set; }

        /// <summary>
        /// 物料Id
        /// </summary>
        public double ItemId { get; set; }

        private Dictionary<string, object> _context;
        /// <summary>
        /// 上下文
        /// </summary>
        public Dictionary<string, object> Context
        {
            // The context is created on first read, so entries can be added directly. Assigning
            // null just makes the next read create an empty one.
            get { return _context ?? (_context = new Dictionary<string, object>()); }
            set { _context = value; }
        }
    }
}
