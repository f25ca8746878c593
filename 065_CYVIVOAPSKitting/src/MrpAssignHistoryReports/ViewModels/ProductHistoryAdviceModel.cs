/*
 * Carries one product history advice row as plain auto-properties with no logic. It combines order
 * codes, the item id and extension properties, quantities and a date with enum values from the
 * assign-project, report and item namespaces. [Serializable] allows instances to be serialized.
 */
using CYVIVO.APS.Kitting.MrpAssignProjects.Enums;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.APS.Kitting.MrpAssignReports.ViewModels;
using CYVIVO.APS.Common.MrpDatas;
using System;

namespace CYVIVO.APS.Kitting.MrpAssignHistoryReports.ViewModels
{
    [Serializable]
    public class ProductHistoryAdviceModel
    {
        public string Code { get; set; }

        public DemandSourceType DemandSourceType { get; set; }

        public ProjectType ProjectType { get; set; }

        public string AssignName { get; set; }

        public string SaleOrder { get; set; }

        public string ProductOrderCode { get; set; }

        public string WoNo { get; set; }

        public CreateType CreateType { get; set; }

        /// <summary>
        /// This id is a double, matching the double item and report ids used by the entities in
        /// these reports.
        /// </summary>
        public double ItemId { get; set; }

        public string ItemExtProp { get; set; }

        public string ItemExtPropName { get; set; }

        public CYVIVO.Items.ItemType Type { get; set; }

        public decimal DemandQty { get; set; }

        public double ReportId { get; set; }

        public DateTime RequireDelivery { get; set; }

        public decimal StockAssignQty { get; set; }

        public decimal InProcessAssignQty { get; set; }

        public bool IsCompared { get; set; }
    }

}
