/*
 * One page of carton pack specification data plus the total record count.
 */
using System.Collections.Generic;

namespace CYVIVO.WMS.Shipment.Packings.Datas
{
    public class ApiCartonPageData
    {
        public List<CartonPackSpecificationData> Data { get; set; }

        public int TotalCount { get; set; }
    }

    
}
