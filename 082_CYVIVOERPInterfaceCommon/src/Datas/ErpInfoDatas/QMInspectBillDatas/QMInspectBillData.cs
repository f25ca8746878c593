/*
 * Holds an inspection bill record on top of ErpInfoData: source bill references as strings, plus a
 * result, a usage policy and quantities typed as nullable values.
 */
using CYVIVO.Common;
using CYVIVO.EventMessages;


#nullable disable

namespace CYVIVO.ERPInterface.Common.Datas.ErpInfoDatas.QMInspectBillDatas
{
    public partial class QMInspectBillData : ErpInfoData
    {
        public string FID { get; set; }
        public string FSrcBillNo { get; set; }
        public string FSrcEntrySeq { get; set; }
        public InspectionResult? FInspectResult { get; set; }
        /// <summary>
        /// Null means the value was not supplied, which stays distinct from a zero quantity.
        /// </summary>
        public decimal? FQualifiedQty { get; set; }
        public decimal? FUnqualifiedQty { get; set; }
        public ProcessMode? FUsePolicy { get; set; }
        public string FSampleDamageBearer { get; set; }
        public decimal? FSampleDamageQty { get; set; }
        public string FSrcEntryId { get; set; }
        public string FSrcInterId { get; set; }

    }
}
