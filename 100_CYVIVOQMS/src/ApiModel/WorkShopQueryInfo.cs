/*
 * Query for workshops by inspection type and keyword, with a nullable page number and page size.
 */
namespace CYVIVO.QMS.ApiModel
{
    using CYVIVO.Core.Inspections;
    using System;

    [Serializable]
    public class WorkShopQueryInfo
    {
        public InspectionType InspType { get; set; }

        public int? PageNumber { get; set; }

        public int? PageSize { get; set; }

        public string Keyword { get; set; }
    }
}
