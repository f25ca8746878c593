using System;
using System.Collections.Generic;

namespace CYVIVO.WMS
{
    /// <summary>
    /// Shared serial line data; Qty is the quantity held under this serial.
    /// </summary>
    [Serializable]
    public class SnDataBase
    {
        public string Sn { get; set; }

        public decimal Qty { get; set; }

        public string ItemName { get; set; }

        public string ItemCode { get; set; }

        public string UnitName { get; set; }

        public string ItemExtPropName { get; set; }

        public string ItemExtProp { get; set; }

        public bool IsLocation { get; set; }

        public bool IsSerialNumber { get; set; }

        public bool IsBatch { get; set; }

        public double? SourceId { get; set; }

        public string ItemSpecificationModel { get; set; }

        public string ItemManager { get; set; }
    }

    [Serializable]
    public class SnData
    {
        public string ScanSn { get; set; }

        /// <summary>
        /// Initialised to an empty list so callers can add to it without a null check.
        /// </summary>
        public List<SnDataBase> SnList { get; set; } = new List<SnDataBase>();
    }

    [Serializable]
    public class PackinglabelSnData
    {
        public string ScanSn { get; set; }

        /// <summary>
        /// Same shape as SnData, but its entries are SnDataBaseContainsPro.
        /// </summary>
        public List<SnDataBaseContainsPro> SnList { get; set; } = new List<SnDataBaseContainsPro>();
    }
}
