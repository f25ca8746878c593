/*
 * Closes out an incoming-inspection bill from the workbench buttons. Each public method stamps the
 * bill with database-clock inspection times, the current identity as inspector and the
 * InspectionEnd status, saves it, and then marks the linked task done if one is given. The three
 * entry points differ only in how the result is chosen: forced pass, forced fail, or derived from
 * the detail lines. The task update reads the dates just written to the bill, so it must run after
 * them.
 */
using System;
using System.Linq;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using System.Data;
using CYVIVO.Common;
using CYVIVO.Data.Transaction;
using CYVIVO.WorkBenchCommon.Workbench.Tasks;
using TaskStatus = CYVIVO.WorkBenchCommon.Workbench.Tasks.TaskStatus;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.WorkBench;
using CYVIVO.QMS.Common;
using CYVIVO.IQC.IqcBills;

namespace CYVIVO.QMS.WorkBench.Common
{
    public class BusinessButtonController : DomainController
    {
        public virtual void ConfirmPassUpdateInfo(IqcBill bill, TaskInfo taskInfo)
        {
            // Complete is reached only after both the bill save and the optional task save, so an
            // exception in either one leaves the scope uncompleted.
            using (var locTran = DbAccesserFactory.TransactionScope(QmsWorkBenchDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                EntityRepository er = bill.GetRepository() as EntityRepository;
                // Only this path sets IsConfirmPass; the reject and detail-based paths leave it as
                // it was.
                bill.IsConfirmPass = true;
                // GetDbTime is called twice, so InspectDateEnd is read after InspectDateBegin and
                // can be slightly later; both come from the database clock rather than the local
                // machine.
                bill.InspectDateBegin = er.GetDbTime();
                bill.InspectionStatus = InspectionStatus.InspectionEnd;
                bill.InspectionResult = CYVIVO.Common.InspectionResult.Pass;
                bill.InspectDateEnd = er.GetDbTime();
                bill.InspectorId = AppRuntime.IdentityId;
                RepositoryFactory.Save(bill);
                if (taskInfo != null)
                    UpdateTaskInfo(taskInfo, bill);
                locTran.Complete();
            }
        }

        public virtual void RejectUpdateInfo(IqcBill bill, TaskInfo taskInfo)
        {
            using (var locTran = DbAccesserFactory.TransactionScope(QmsWorkBenchDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                EntityRepository er = bill.GetRepository() as EntityRepository;
                bill.InspectDateBegin = er.GetDbTime();
                bill.InspectionStatus = InspectionStatus.InspectionEnd;
                bill.InspectionResult = CYVIVO.Common.InspectionResult.Fail;
                bill.InspectDateEnd = er.GetDbTime();
                bill.InspectorId = AppRuntime.IdentityId;
                RepositoryFactory.Save(bill);
                if (taskInfo != null)
                    UpdateTaskInfo(taskInfo, bill);
                locTran.Complete();
            }
        }

        /// <summary>
        /// Precondition: Content must not be null, since Contains is called on it. Only one marker
        /// is swapped: content holding both "待检" and "检验中" gets only "待检" changed to "已检", and
        /// Replace changes every occurrence of that marker.
        /// </summary>
        private static void UpdateTaskInfo(TaskInfo taskInfo, IqcBill bill)
        {
            string strContent = taskInfo.Content;
            if (strContent.Contains("待检"))
                strContent = strContent.Replace("待检", "已检");
            else if (strContent.Contains("检验中"))
                strContent = strContent.Replace("检验中", "已检");
            taskInfo.Content = strContent;
            taskInfo.Status = TaskStatus.Done;
            // Copies the times just stamped on the bill, so this must follow the bill updates in
            // the caller.
            taskInfo.ActualStart = bill.InspectDateBegin;
            taskInfo.ActualEnd = bill.InspectDateEnd;
            RepositoryFactory.Save(taskInfo);
        }

        public virtual void UpdateIqcBill(IqcBill bill, TaskInfo taskInfo)
        {
            using (var locTran = DbAccesserFactory.TransactionScope(QmsWorkBenchDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                EntityRepository er = bill.GetRepository() as EntityRepository;
                bill.InspectDateBegin = er.GetDbTime();
                bill.InspectionStatus = InspectionStatus.InspectionEnd;
                bill.InspectDateEnd = er.GetDbTime();
                bill.InspectorId = AppRuntime.IdentityId;
                // The bill fails if any detail line failed; an empty DetailList gives Pass. For
                // example, three lines Pass, Pass, Fail yield Fail.
                if (bill.DetailList.Any(p => p.InspectionResult == CYVIVO.Common.InspectionResult.Fail))
                    bill.InspectionResult = CYVIVO.Common.InspectionResult.Fail;
                else
                    bill.InspectionResult = CYVIVO.Common.InspectionResult.Pass;
                RepositoryFactory.Save(bill);
                if (taskInfo != null)
                    UpdateTaskInfo(taskInfo, bill);
                locTran.Complete();
            }
        }
    }
}
