/*
 * Serializable payload for submitting a repacking: the header view model and its scanned serial
 * lines, both null unless the caller sets them.
 */
using CYVIVO.WMS.Shipment.Packings.ViewModels;
using System;
using System.Collections.Generic;

namespace CYVIVO.WMS.Shipment.Packings.Datas
{
    [Serializable]
    public class SubmitRePackingData
    {
        public RePackingViewModel Model { get; set; }

        public List<RePackingSnViewModel> Details { get; set; }
    }
}
