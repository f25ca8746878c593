/*
 * AutoScanData extended with a list of collected serial entries, empty by default.
 */
using CYVIVO.WMS.Interfaces.Datas;
using System.Collections.Generic;

namespace CYVIVO.WMS.Receipt.Interfaces.Datas
{
    public class ScanDiskData : AutoScanData
    {
        public List<CollectDataBase> SnList { get; set; } = new List<CollectDataBase>();
    }
}
