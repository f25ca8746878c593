/*
 * Query for customers by inspection type and keyword; page number and page size are nullable, so
 * either may be left out.
 */
using CYVIVO.Core.Inspections;
using System;

namespace CYVIVO.QMS.ApiModel
{
    [Serializable]
    public class CustomerQueryInfo
    {
        public InspectionType InspType { get; set; }

        public int? PageNumber { get; set; }

        public int? PageSize { get; set; }

        public string Keyword { get; set; }
    }
}
