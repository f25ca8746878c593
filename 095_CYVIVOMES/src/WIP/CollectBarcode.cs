/*
 * Carries one scanned barcode, its type and a free-form context dictionary through a collection
 * request.
 */
using System;
using System.Collections.Generic;
using CYVIVO.Core.Barcodes;

namespace CYVIVO.MES.WIP
{
    /// <summary>
    /// 采集条码：扫描的条码与其类型
    /// </summary>
    [Serializable]
    public class CollectBarcode
    {
        public CollectBarcode()
        {
        }

        public CollectBarcode(string code, BarcodeType type)
        {
            this.Code = code;
            this.Type = type;
        }

        /// <summary>
        /// 条码
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 条码类型
        /// </summary>
        public BarcodeType Type { get; set; }

        private Dictionary<string, object> _context;
        /// <summary>
        /// 上下文：采集界面随条码传入的附加数据
        /// </summary>
        public Dictionary<string, object> Context
        {
            // Context is created on first read, so callers can add entries without a null check.
            // Setting it to null makes the next read create a fresh empty dictionary.
            get { return _context ?? (_context = new Dictionary<string, object>()); }
            set { _context = value; }
        }

        /// <summary>
        /// Returns only Code, so formatting or logging a CollectBarcode shows the bare barcode
        /// text.
        /// </summary>
        public override string ToString()
        {
            return this.Code;
        }
    }
}
