using CYVIVO.Services;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.QMS.ItemInspections
{
    /// <summary>
    /// DefaultItemInspection is the fallback implementation.
    /// </summary>
    [Service(FallbackType = typeof(DefaultItemInspection))]
    public interface IItemInspection
    {
        /// <summary>
        /// Returns every matching standard detail; GetItemInspection returns only one.
        /// </summary>
        List<InspectionStandardDetailInfo> GetItemInspections(ItemInspectionEvent itemInspectionEvent);
        InspectionStandardDetailInfo GetItemInspection(ItemInspectionEvent itemInspectionEvent);
    }
}
