/*
 * Serializable result of the label lookup API, carrying a roll's main label, notice number, yarn
 * batch, contract, customer and product name.
 */
using System;

namespace CYVIVO.QMS.QualityExceptions.Lawns.Datas
{
    [Serializable]
    public class ZennotiaLawnDetailData
    {
        public string ParentLabel { get; set; }
        public string ProductionNoteNo { get; set; }
        public string VolumeNoSortie { get; set; }
        public string ContractNo { get; set; }
        public string CustomerName { get; set; }
        public string ProductName { get; set; }
    }
}
