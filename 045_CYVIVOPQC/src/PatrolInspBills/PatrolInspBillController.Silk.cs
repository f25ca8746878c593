/*
 * Creates a silk patrol-inspection bill from a production note. The note's first silk work-order
 * link supplies the work order, whose product, plan quantity, factory and workshop fill the bill
 * alongside the note's machine and process. The bill, its work-order and process link rows and its
 * inspection details are written in one transaction.
 */
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.PQC.PatrolInspBills.Base;
using CYVIVO.QMS.Common;
using CYVIVO.Resources.Employees;

namespace CYVIVO.PQC.PatrolInspBills
{
    public partial class PatrolInspBillController
    {
        /// <summary>
        /// 草丝巡检：按生产通知单的工单、机台、工序与产品生成一张待检验的草丝巡检单（色母号变更记入备注），
        /// 保存后按工序生成检验明细
        /// </summary>
        public virtual PatrolInspBill GenerateSilkPatrolInspBill(double productionNoteId, string colorMotherChanged)
        {
            var note = RF.GetById<ProductionNote>(productionNoteId);
            if (note == null) throw new ValidationException("找不到对应的生产通知单".L10N());
            // Only the first link is used; a note without any link, or whose linked work order is
            // not found, fails the next check.
            var silk = Query<SilkWOProdNote>().Where(p => p.ProductionNoteId == productionNoteId).FirstOrDefault();
            var workOrder = silk == null ? null : RF.GetById<SilkWorkOrder>(silk.WorkOrderId);
            if (workOrder == null) throw new ValidationException("生产通知单[{0}]找不到对应的工单".L10nFormat(note.No));

            // WorkOrderNo stores the work order's id as text, and the inspection mode falls back
            // to 0 when no mode named 正常 exists.
            var bill = new PatrolInspBill
            {
                No = GetPatrolInspBillNo(),
                BillType = PatrolBillType.Silk,
                ProductionNoteId = note.Id,
                WorkOrderNo = workOrder.Id.ToString(),
                Process = note.ProcessId?.ToString(),
                LineId = note.MachineId,
                ItemId = workOrder.ProductId,
                Qty = workOrder.PlanQty,
                FactoryId = workOrder.FactoryId,
                WorkShopId = workOrder.WorkShopId,
                WorkGroupId = RF.GetById<Employee>(AppRuntime.IdentityId)?.WorkGroupId,
                InspectionModeId = GetInspectionMode("正常")?.Id ?? 0,
                InspectionStatus = InspectionStatus.待检验,
                Memo = colorMotherChanged
            };
            // Saving first gives the bill its Id, which the link rows and details need; Complete
            // is reached only after the details are built, so an exception there leaves nothing
            // committed.
            using (var tran = CYVIVO.Data.DbAccesserFactory.TransactionScope(PqcEntityDataProvider.ConnectionStringName))
            {
                RepositoryFactory.Save(bill);
                SaveWoNoInPatrolInspBill(bill.WorkOrderNo, bill.Id);
                SaveProcessInPatrolInspBill(bill.Process, bill.Id);
                var result = GetPatrolInspBillDetails(bill);
                tran.Complete();
                return result;
            }
        }
    }
}
