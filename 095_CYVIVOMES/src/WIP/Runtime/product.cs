/*
 * Holds a runtime product: its Puid, which RuntimeController uses as the map key, its work order
 * and item ids, its barcodes by type, and its route.
 */
using System;
using System.Collections.Generic;
using CYVIVO.Core.Barcodes;

namespace CYVIVO.MES.WIP.Runtime
{
    /// <summary>
    /// 运行时产品：唯一号、工单、各类型条码与工艺路线
    /// </summary>
    [Serializable]
    public class product
    {
        /// <summary>
        /// 产品唯一号
        /// </summary>
        public string Puid { get; set; }

        /// <summary>
        /// 工单Id
        /// </summary>
        public double WorkOrderId { get; set; }

        /// <summary>
        /// 产品（物料）Id
        /// </summary>
        public double ItemId { get; set; }

        private Dictionary<BarcodeType, string> _barcodes;
        /// <summary>
        /// 条码（按条码类型）
        /// </summary>
        public Dictionary<BarcodeType, string> Barcodes
        {
            // Created on first read. Because it is a dictionary keyed by BarcodeType, a product
            // holds at most one barcode per type, and RuntimeController.FindProduct looks up that
            // single code.
            get { return _barcodes ?? (_barcodes = new Dictionary<BarcodeType, string>()); }
            set { _barcodes = value; }
        }

        private routing _routing;
        /// <summary>
        /// 工艺路线
        /// </summary>
        public routing Routing
        {
            // Also created on first read, so Routing is never null to readers.
            get { return _routing ?? (_routing = new routing()); }
            set { _routing = value; }
        }
    }
}
