/*
 * Item query with an optional inspection type, paging, keyword and inspection group id; it is the
 * only query shape here where the inspection type is nullable.
 */
using CYVIVO.Core.Inspections;
using System;

namespace CYVIVO.QMS.ApiModel
{
    [Serializable]
    public class ItemQueryInfo
    {
        public InspectionType? InspType { get; set; }

        public int? PageNumber { get; set; }

        public int? PageSize { get; set; }

        public string Keyword { get; set; }

        /// <summary>
        /// 质检班组Id
        /// </summary>
        public double? InspGroupId { get; set; }
    }
}
