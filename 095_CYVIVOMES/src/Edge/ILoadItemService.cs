/*
 * Contract that returns material information lists from edge-collected data.
 */
using System.Collections.Generic;
using CYVIVO.MES.Edge.Models;
using CYVIVO.EMS.WMS.ApiModels;

namespace CYVIVO.MES.Edge
{
    public interface ILoadItemService
    {
        /// <summary>
        /// Produces material information from collected data for loading items.
        /// </summary>
        List<MaterialInfo> LoadItem(EdgeCollectData data);


        /// <summary>
        /// Produces material information looked up by barcode from collected data.
        /// </summary>
        List<MaterialInfo> GetBarcodeInfo(EdgeCollectData data);
    }
}
