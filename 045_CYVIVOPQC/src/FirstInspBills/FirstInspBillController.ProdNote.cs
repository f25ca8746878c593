/*
 * Looks up the decision of the newest first-inspection bill that matches a production note's work
 * order, and its machine and process when the note has them.
 */
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.SilkWorkOrders;

namespace CYVIVO.PQC.FirstInspBills
{
    public partial class FirstInspBillController
    {
        /// <summary>
        /// 生产通知单的首检结果：通知单的工单、机台、工序最近一张首检单的判定结果；没有首检单或未判定时为 null
        /// </summary>
        public virtual InspectionResult? GetFirstInspBillResult(double productionNoteId)
        {
            var note = RF.GetById<ProductionNote>(productionNoteId);
            var silk = Query<SilkWOProdNote>().Where(p => p.ProductionNoteId == productionNoteId).FirstOrDefault();
            // A missing note, or no silk work-order row linked to it, gives null before any bill
            // is queried.
            if (note == null || silk == null) return null;
            var query = Query<FirstInspBill>().Where(p => p.WorkOrderId == silk.WorkOrderId);
            if (note.MachineId != null) query = query.Where(p => p.LineId == note.MachineId);
            var processId = note.ProcessId?.ToString();
            // Bills are read newest Id first and then matched in memory. Any bill matches when the
            // note has no process or the bill's ProcessIds is empty. Otherwise the comma-separated
            // ProcessIds must contain the id text, so "12,15" matches process 15.
            var bill = query.OrderByDescending(p => p.Id).ToList()
                .FirstOrDefault(b => processId == null || string.IsNullOrEmpty(b.ProcessIds) || b.ProcessIds.Split(',').Contains(processId));
            return bill?.DecisionResult;
        }
    }
}
