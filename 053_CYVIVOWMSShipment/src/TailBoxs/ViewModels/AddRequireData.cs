/*
 * Serializable transfer object carrying two lists of numeric ids, IdList and DetailId, with no
 * logic of its own.
 */
using System;
using System.Collections.Generic;
namespace CYVIVO.WMS.Shipment.TailBoxs.ViewModels
{
    [Serializable]
    public class AddRequireData
    {
        public List<double> IdList
        {
            get;set;
        }

        public List<double> DetailId
        {
            get; set;
        }

    }
}
