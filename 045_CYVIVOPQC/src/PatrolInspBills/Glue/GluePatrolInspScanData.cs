/*
 * Carries one scanned glue patrol inspection record as nine settable string properties, with no
 * logic or validation; any value not assigned stays null.
 */
using CYVIVO.Domain;
namespace CYVIVO.PQC.PatrolInspBills.Glue
{
    public class GluePatrolInspScanData
    {
        public string Code { get; set; }
        public string ProductionNoteNo { get; set; }
        public string VolumeNoSortie { get; set; }
        public string Abnormal { get; set; }
        public string HandleScheme { get; set; }
        public string InspectionStatus { get; set; }
        public string ContractNo { get; set; }
        public string ProductType { get; set; }
        public string CustShortName { get; set; }
    }
}
