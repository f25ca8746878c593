/*
 * Pairs one label record, created empty, with a list of LabelSnData entries that also starts
 * empty.
 */
using CYVIVO.Packages.ItemLabels;
using CYVIVO.WMS.Interfaces.Datas;
using System.Collections.Generic;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    public class ScanPickLabelData
    {
        public LabelData LabelData { get; set; }= new LabelData();

        public List<LabelSnData> LabelSnDatas { get; set; } = new List<LabelSnData>();
    }
}
