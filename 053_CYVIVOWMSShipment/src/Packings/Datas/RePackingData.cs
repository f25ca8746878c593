/*
 * Serializable state of one repacking scan: the scanned serial as a view model, the raw barcode,
 * the box number and a note.
 */
using CYVIVO.WMS.Shipment.Packings.ViewModels;
using System;

namespace CYVIVO.WMS.Shipment.Packings.Datas
{
    [Serializable]
    public class RePackingData
    {
        /// <summary>
        /// Starts as an empty view model, so it is not null unless a caller replaces it.
        /// </summary>
        public RePackingSnViewModel ScannedSn { get; set; } = new RePackingSnViewModel();

        public string Barcode { get; set; }

        public string BoxNo { get; set; }
        
        /// <summary>
        /// 备注
        /// </summary>
        public string Tips { get; set; }
    }
}
