/*
 * Holds one imported row's lot data as raw text, so every field is a string, including dates such
 * as InvalidDate and ProductDate and values like LotAtt05 that the delivery-detail model types as
 * a nullable decimal. Conversion is needed before any of them is used as a date or number.
 */
using System;

namespace CYVIVO.WMS.Receipt.ImportHandles
{
    /// <summary>
    /// 导入行的批次数据（Excel 原文）
    /// </summary>
    [Serializable]
    public class ImportLotData
    {
        /// <summary>失效日期</summary>
        public string InvalidDate { get; set; }
        /// <summary>生产日期</summary>
        public string ProductDate { get; set; }
        /// <summary>物料编码</summary>
        public string ItemCode { get; set; }
        /// <summary>生产批次</summary>
        public string LotAtt04 { get; set; }
        public string LotAtt05 { get; set; }
        public string LotAtt06 { get; set; }
        public string LotAtt07 { get; set; }
        public string LotAtt08 { get; set; }
        public string LotAtt09 { get; set; }
        public string LotAtt10 { get; set; }
        public string LotAtt11 { get; set; }
        public string LotAtt12 { get; set; }
        /// <summary>物料批次号</summary>
        public string LocCode { get; set; }
    }
}
