/*
 * Bundles one scan: an integer scan type, a scanned location and a list of scanned labels.
 */
using System.Collections.Generic;
using CYVIVO.WMS.Receipt.Interfaces;

namespace CYVIVO.WMS.Interfaces.Datas
{
    public class MunualPickScanData
    {
        public int ScanType { get; set; }
        public ScanLocData LocData { get; set; }
        public List<ScanLabelData> LabelDatas { get; set; }
    }
}
