/*
 * Serializable carriers for serial-number scan results. SnDataBase describes one serial: its
 * quantity, item details, tracking flags, source id and location code, and SerialNumber reads and
 * writes the same value as Sn. SnData and PackinglabelSnData each pair the scanned code with a
 * list of such records. PackinglabelSnData also carries ApiSnData groups.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.WMS
{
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

        /// <summary>
        /// 库位编码
        /// </summary>
        public string LocationCode { get; set; }

        /// <summary>
        /// 序列号（即 Sn）
        /// </summary>
        public string SerialNumber { get => Sn; set => Sn = value; }
    }

    [Serializable]
    public class SnData
    {
        public string ScanSn { get; set; }

        /// <summary>
        /// Initialised to an empty list, so a freshly built instance can be enumerated or appended
        /// to without a null check.
        /// </summary>
        public List<SnDataBase> SnList { get; set; } = new List<SnDataBase>();
    }

    [Serializable]
    public class PackinglabelSnData
    {
        public string ScanSn { get; set; }

        /// <summary>
        /// Also starts empty; SnDatas below is initialised the same way.
        /// </summary>
        public List<SnDataBaseContainsPro> SnList { get; set; } = new List<SnDataBaseContainsPro>();

        /// <summary>
        /// 按最下级标签分组的序列号（报检扫描返回）
        /// </summary>
        public List<CYVIVO.WMS.INV.Inspection.ApiSnData> SnDatas { get; set; } = new List<CYVIVO.WMS.INV.Inspection.ApiSnData>();
    }
}
