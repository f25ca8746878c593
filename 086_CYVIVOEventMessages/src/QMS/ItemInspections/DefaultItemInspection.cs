/*
 * The Service attribute registers this as the fallback for IItemInspection, and every query gets
 * an empty result.
 */
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Core.Interfases.Datas;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.QMS.ItemInspections
{
    internal class DefaultItemInspection : IItemInspection
    {
        public List<InspectionStandardDetailInfo> GetItemInspections(ItemInspectionEvent itemInspectionEvent)
        {
            return new List<InspectionStandardDetailInfo>();
        }
        /// <summary>
        /// Explicit implementation, callable only through IItemInspection; every property of the
        /// new instance is null.
        /// </summary>
        InspectionStandardDetailInfo IItemInspection.GetItemInspection(ItemInspectionEvent itemInspectionEvent)
        {
            return new InspectionStandardDetailInfo();
        }
    }
}
