/*
 * Builds and checks the inspection rows of a patrol inspection bill and works out defect data from
 * measured values. ChangeInspectionMode and ChangeProcess rebuild the bill's rows through
 * BuildDetails, set each row's IsEnable from IsSuitable and give measured rows value entries
 * numbered from 1; ChangeProcess also narrows the rows to the bill's process names. CreateDetail
 * turns inspection-standard rows into bill rows filtered by process id, and CheckDetail throws a
 * ValidationException when the resulting rows cannot serve the bill. JoinDefectDescription and
 * CalDefectQty test each value against its row's lower and upper limits, where the compare types
 * decide whether a value equal to a limit counts as out of range.
 */
namespace CYVIVO.PQC.PatrolInspBills
{
    using System;
    using System.Collections.Generic;
    using CYVIVO.Core;
    using CYVIVO.Core.Items;
    using CYVIVO.Domain;
    using CYVIVO.Domain.Validation;
    using CYVIVO.EventMessages;
    using CYVIVO.EventMessages.PatrolInspBills;
    using CYVIVO.PQC.Common;
    using CYVIVO.PQC.Configs;
    using CYVIVO.Services;
    using CYVIVO.Tech.Processs;
    using CYVIVO.QMS.ApiInterface;
    using CYVIVO.Common.Configs;
    using CYVIVO.QMS.Standards;
    using CYVIVO.Defects.InspectionItems;
    using CYVIVO.QMS.Common;
    using CYVIVO.Resources;
    using CYVIVO.WorkFlow.Base;
    using System.Linq;
    using System.Text;
    using CYVIVO.DataSync;

    public partial class PatrolInspBillController : BillController, IInspBillInterface
    {

        #region 本地私有方法
        /// <summary>
        /// Sets DefectQty to how many values fall outside the limits, read from each value's own
        /// parent row. Only the four pairs of a 小于/小于等于 lower type with a 大于/大于等于 upper type are
        /// handled; any other pair, including a null type, leaves DefectQty unchanged. A missing
        /// limit never counts against a value. Example: low 10 and max 20 with values 10, 15, 21
        /// give 1 under 小于/大于 but 2 under 小于等于/大于等于.
        /// </summary>
        private void CalDefectQty(PatrolInspBillDetail detail, CompareType? limitLowCompareValue, CompareType? limitMaxCompareValue)
        {
            if (limitLowCompareValue == CompareType.小于 && limitMaxCompareValue == CompareType.大于)
                detail.DefectQty = detail.ValueList.Count(f => (f.PatrolInspBillDetail.LimitLow.HasValue && f.CheckValue < f.PatrolInspBillDetail.LimitLow) || (f.PatrolInspBillDetail.LimitMax.HasValue && f.CheckValue > f.PatrolInspBillDetail.LimitMax));
            else if (limitLowCompareValue == CompareType.小于等于 && limitMaxCompareValue == CompareType.大于等于)
                detail.DefectQty = detail.ValueList.Count(f => (f.PatrolInspBillDetail.LimitLow.HasValue && f.CheckValue <= f.PatrolInspBillDetail.LimitLow) || (f.PatrolInspBillDetail.LimitMax.HasValue && f.CheckValue >= f.PatrolInspBillDetail.LimitMax));
            else if (limitLowCompareValue == CompareType.小于等于 && limitMaxCompareValue == CompareType.大于)
                detail.DefectQty = detail.ValueList.Count(f => (f.PatrolInspBillDetail.LimitLow.HasValue && f.CheckValue <= f.PatrolInspBillDetail.LimitLow) || (f.PatrolInspBillDetail.LimitMax.HasValue && f.CheckValue > f.PatrolInspBillDetail.LimitMax));
            else if (limitLowCompareValue == CompareType.小于 && limitMaxCompareValue == CompareType.大于等于)
                detail.DefectQty = detail.ValueList.Count(f => (f.PatrolInspBillDetail.LimitLow.HasValue && f.CheckValue < f.PatrolInspBillDetail.LimitLow) || (f.PatrolInspBillDetail.LimitMax.HasValue && f.CheckValue >= f.PatrolInspBillDetail.LimitMax));
        }

        /// <summary>
        /// 拼接明细的不良描述
        /// </summary>
        /// <param name="detail">detail</param>
        [IgnoreProxy]
        public virtual void JoinDefectDescription(PatrolInspBillDetail detail)
        {
            if (detail == null) throw new ArgumentNullException("detail");
            // Attribute (属性) rows are skipped and keep their current description.
            if (detail.CheckTag == CheckTag.属性) return;

            var low = detail.LimitLow.HasValue;
            var lowValue = detail.LimitLowCompare;
            var max = detail.LimitMax.HasValue;
            var maxValue = detail.LimitMaxCompare;
            string[] ss = null;
            // The overload is chosen by which limits are set: both, only the lower one, or only
            // the upper one through JoinDescription; with neither limit, ss stays null.
            if (low && max)
                ss = JoinDefectDescription(detail, lowValue, maxValue);
            else if (low && !max)
                ss = JoinDefectDescription(detail, lowValue);
            else if (!low && max)
                ss = JoinDescription(detail, maxValue);
            // A null result, from no limits or from an unhandled compare type, leaves
            // DefectDescription untouched, while an empty array still overwrites it with an empty
            // string.
            if (ss == null) return;
            // Example: limits 10 (小于) and 20 (大于) with values 5 "A", 15 "B" and 25 "C" give "A;C".
            detail.DefectDescription = string.Join(";", ss);
        }

        /// <summary>
        /// Collects, in ValueList order, the descriptions of values at or above (大于等于) or strictly
        /// above (大于) the upper limit; any other compare type returns null.
        /// </summary>
        private string[] JoinDescription(PatrolInspBillDetail detail, CompareType? limitMaxCompareValue)
        {
            string[] ss = null;
            if (limitMaxCompareValue == CompareType.大于等于)
                ss = (from f in detail.ValueList
                      where f.PatrolInspBillDetail.LimitMax != null && (f.CheckValue >= f.PatrolInspBillDetail.LimitMax)
                      select f.DefectDescription).ToArray();
            else if (limitMaxCompareValue == CompareType.大于)
                ss = (from f in detail.ValueList
                      where f.PatrolInspBillDetail.LimitMax != null && (f.CheckValue > f.PatrolInspBillDetail.LimitMax)
                      select f.DefectDescription).ToArray();
            return ss;
        }

        /// <summary>
        /// Lower-limit counterpart: 小于等于 includes a value equal to the limit, 小于 does not, and any
        /// other compare type returns null.
        /// </summary>
        private string[] JoinDefectDescription(PatrolInspBillDetail detail, CompareType? limitLowCompareValue)
        {
            string[] ss = null;
            if (limitLowCompareValue == CompareType.小于等于)
                ss = (from f in detail.ValueList
                      where f.PatrolInspBillDetail.LimitLow != null && (f.CheckValue <= f.PatrolInspBillDetail.LimitLow)
                      select f.DefectDescription).ToArray();
            else if (limitLowCompareValue == CompareType.小于)
                ss = (from f in detail.ValueList
                      where f.PatrolInspBillDetail.LimitLow != null && (f.CheckValue < f.PatrolInspBillDetail.LimitLow)
                      select f.DefectDescription).ToArray();
            return ss;
        }

        /// <summary>
        /// A value is out of range when it breaks either limit, with each handled type pair
        /// choosing strict or inclusive comparison per side; other pairs return null.
        /// </summary>
        private string[] JoinDefectDescription(PatrolInspBillDetail detail, CompareType? limitLowCompareValue, CompareType? limitMaxCompareValue)
        {
            string[] ss = null;
            if (limitLowCompareValue == CompareType.小于 && limitMaxCompareValue == CompareType.大于)
            {
                ss = (from f in detail.ValueList
                      where (f.PatrolInspBillDetail.LimitLow != null && (f.CheckValue < f.PatrolInspBillDetail.LimitLow))
                      || (f.PatrolInspBillDetail.LimitMax != null && (f.CheckValue > f.PatrolInspBillDetail.LimitMax))
                      select f.DefectDescription).ToArray();
            }
            else if (limitLowCompareValue == CompareType.小于等于 && limitMaxCompareValue == CompareType.大于等于)
            {
                ss = (from f in detail.ValueList
                      where (f.PatrolInspBillDetail.LimitLow != null && (f.CheckValue <= f.PatrolInspBillDetail.LimitLow))
                      || (f.PatrolInspBillDetail.LimitMax != null && (f.CheckValue >= f.PatrolInspBillDetail.LimitMax))
                      select f.DefectDescription).ToArray();
            }
            else if (limitLowCompareValue == CompareType.小于等于 && limitMaxCompareValue == CompareType.大于)
            {
                ss = (from f in detail.ValueList
                      where (f.PatrolInspBillDetail.LimitLow != null && (f.CheckValue <= f.PatrolInspBillDetail.LimitLow))
                      || (f.PatrolInspBillDetail.LimitMax != null && (f.CheckValue > f.PatrolInspBillDetail.LimitMax))
                      select f.DefectDescription).ToArray();
            }
            else if (limitLowCompareValue == CompareType.小于 && limitMaxCompareValue == CompareType.大于等于)
            {
                ss = (from f in detail.ValueList
                      where (f.PatrolInspBillDetail.LimitLow != null && (f.CheckValue < f.PatrolInspBillDetail.LimitLow))
                      || (f.PatrolInspBillDetail.LimitMax != null && (f.CheckValue >= f.PatrolInspBillDetail.LimitMax))
                      select f.DefectDescription).ToArray();
            }
            return ss;
        }

        #endregion
        #region API
        /// <summary>
        /// 根据工单获取巡检单
        /// </summary>
        /// <param name="workorderNo"></param>
        /// <returns></returns>
        public virtual EntityList<PatrolInspBill> PatrolInspBillHasWO(string workorderNo)
        {
            // Exact match on the work order number text.
            return this.Query<PatrolInspBill>().Where(p => p.WorkOrderNo == workorderNo).ToList();
        }

        /// <summary>
        /// 根据工序获取巡检单
        /// </summary>
        /// <param name="process"></param>
        /// <returns></returns>
        public virtual EntityList<PatrolInspBill> PatrolInspBillHasProcess(string process)
        {
            // Substring match on the bill's Process text, so searching "P1" also returns bills
            // whose Process contains "P10".
            return this.Query<PatrolInspBill>().Where(p => p.Process.Contains(process)).ToList();
        }

        /// <summary>
        /// 根据产品获取巡检单
        /// </summary>
        /// <param name="itemId"></param>
        /// <returns></returns>
        public virtual EntityList<PatrolInspBill> PatrolInspBillHasItem(double itemId)
        {
            return this.Query<PatrolInspBill>().Where(p => p.ItemId == itemId).ToList();
        }

        /// <summary>
        /// 根据检验方式判断是否存在巡检单
        /// </summary>
        /// <param name="modeId"></param>
        /// <returns></returns>
        public virtual bool PatrolInspBillHasInspectionMode(double modeId)
        {
            var count = this.Query<PatrolInspBill>();
            count.Where(p => p.InspectionModeId == modeId);
            return count.Count() > 0;
        }

        /// <summary>
        /// 改变检验方式
        /// </summary>
        /// <returns></returns>
        [IgnoreProxy]
        public virtual PatrolInspBill ChangeInspectionMode(PatrolInspBill patrolBill)
        {
            // Existing rows are discarded before rebuilding, so values entered on them are lost.
            patrolBill.DetailList.Clear();
            var details = BuildDetails(patrolBill, patrolBill.Process);
            patrolBill.DetailList.AddRange(details);
            var cvv = ConfigService.GetConfig<PatrolInspValueConfigValue>(new PatrolInspValueConfig(), typeof(PatrolInspBill));
            // IsEnable mirrors IsSuitable on every row, attribute rows included; only measured
            // rows then get cvv.Qty.Value new value entries appended to whatever BuildDetails put
            // in ValueList.
            foreach (PatrolInspBillDetail detail in patrolBill.BillDetails)
            {
                // Numbering restarts at 1 for each row; example: Qty 5 on an empty list gives
                // indexes 1 to 5.
                int index = 1;
                if (detail.IsSuitable) detail.IsEnable = true;
                if (!detail.IsSuitable) detail.IsEnable = false;
                if (detail.CheckTag == CheckTag.属性) continue;
                detail.ValueList.AddRange(this.BuildPqcValues(cvv.Qty.Value));
                detail.ValueList.ForEach(a => a.Index = index++);
            }
            return patrolBill;
        }

        /// <summary>
        /// 更改巡检单工序
        /// </summary>
        /// <param name="bill"></param>
        /// <returns></returns>
        [IgnoreProxy]
        public virtual PatrolInspBill ChangeProcess(PatrolInspBill bill)
        {
            var details = BuildDetails(bill, bill.Process);
            // Rows are replaced only when BuildDetails yields some; an empty result keeps the
            // bill's current rows.
            if (details.Count > 0)
            {
                bill.DetailList.Clear();
                bill.DetailList.AddRange(details);
            }
            // Rows without a process id are dropped by both narrowing branches below; when Process
            // is blank no narrowing happens and they stay.
            var allDetailList = bill.DetailList.Where(p => p.ProcessId != null).ToList();

            if (!bill.Process.IsNullOrEmpty() && bill.Process.Contains(','))
            {
                bill.DetailList.Clear();
                // Example: Process "Weld,Paint" keeps rows whose process name is Weld or Paint;
                // empty pieces from doubled commas are ignored.
                var processes = bill.Process.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                var sDetials = allDetailList.Where(p => processes.Contains(p.Process.Name)).ToList();
                bill.DetailList.AddRange(sDetials);
            }
            else if (!bill.Process.IsNullOrEmpty() && !bill.Process.IsNullOrWhiteSpace() && !bill.Process.Contains(','))
            {
                bill.DetailList.Clear();
                // A single process name must match a row's process name exactly; whitespace-only
                // Process text skips this branch.
                var eutails = allDetailList.Where(p => p.Process.Name == bill.Process).ToList();
                bill.DetailList.AddRange(eutails);
            }

            var cvv = ConfigService.GetConfig<PatrolInspValueConfigValue>(new PatrolInspValueConfig(), typeof(PatrolInspBill));
            foreach (PatrolInspBillDetail detail in bill.BillDetails)
            {
                int index = 1;
                if (detail.IsSuitable) detail.IsEnable = true;
                if (!detail.IsSuitable) detail.IsEnable = false;
                if (detail.CheckTag == CheckTag.属性) continue;
                // Unlike ChangeInspectionMode, value entries are created only for rows that have
                // none, so values already on kept rows survive and are only renumbered.
                if (detail.ValueList.Count == 0) detail.ValueList.AddRange(this.BuildPqcValues(cvv.Qty.Value));
                detail.ValueList.ForEach(a => a.Index = index++);
            }
            return bill;
        }

        private List<PatrolInspBillDetail> CreateDetail(IList<InspectionStandardDetailBase> itemDetails, List<double> processIdList, PatrolInspBill patrolBill)
        {
            // An empty id list turns the process filter off, so every standard row with a process
            // id is taken.
            bool noProcessFilter = processIdList.Count < 1;
            var details = new List<PatrolInspBillDetail>();
            foreach (var detail in itemDetails)
            {
                double id = -1;
                // GetType comparison matches only these exact types, not subclasses; both must
                // carry a process id, while other standard row types pass through with ProcessId
                // -1.
                if (detail.GetType() == typeof(ItemInspectionStandardDetail))
                {
                    var t = detail as ItemInspectionStandardDetail;
                    if (!t.ProcessId.HasValue)
                    {
                        continue;
                    }
                    else
                    {
                        id = t.ProcessId.Value;
                        // Example: with processIdList [3], a row for process 5 is skipped and a
                        // row for process 3 is kept with ProcessId 3.
                        if (!noProcessFilter && !processIdList.Contains(t.ProcessId.Value))
                        {
                            continue;
                        }
                    }
                }
                if (detail.GetType() == typeof(CategoryInspectionDetail))
                {
                    var t = detail as CategoryInspectionDetail;
                    if (!t.ProcessId.HasValue)
                    {
                        continue;
                    }
                    else
                    {
                        id = t.ProcessId.Value;
                        if (!noProcessFilter && !processIdList.Contains(t.ProcessId.Value))
                        {
                            continue;
                        }
                    }
                }
                var squareBillDetail = GeneralPatrolInspBillDetail(patrolBill, detail);
                // The process id found above overrides whatever GeneralPatrolInspBillDetail set.
                squareBillDetail.ProcessId = id;
                details.Add(squareBillDetail);
            }
            return details;
        }
        /// <summary>
        /// Validates the built rows and throws a ValidationException with a localized message;
        /// returning normally means the rows are accepted.
        /// </summary>
        private void CheckDetail(List<PatrolInspBillDetail> detailList, string processName, PatrolInspBill patrolBill)
        {
            string processNames = processName;
            //待检项目
            if (detailList.Count < 1)
            {
                // With no rows the message is chosen in order: the bill's own process
                // (JoinDisplayProcessName when set, else processName), the passed processName, the
                // inspection mode, then the item alone; if Item is null in the last two tests,
                // nothing is thrown.
                if (!patrolBill.Process.IsNullOrWhiteSpace())
                {
                    if (!patrolBill.JoinDisplayProcessName.IsNullOrEmpty())
                        processNames = patrolBill.JoinDisplayProcessName;
                    throw new ValidationException(StringExtension.L10N("{0}单据 {1}产品 工序:{2} 均未找到检验项目，至少要维护一个工序的检验项目，请检查").FormatArgs(patrolBill.No, patrolBill.Item.Name, processNames));
                }
                else if (!processNames.IsNullOrWhiteSpace())
                    throw new ValidationException(StringExtension.L10N("{0}单据 {1}产品 工序:{2} 均未找到检验项目，至少要维护一个工序的检验项目，请检查").FormatArgs(patrolBill.No, patrolBill.Item.Name, processNames));
                else if (patrolBill.Item != null && patrolBill.InspectionMode != null)
                    throw new ValidationException(StringExtension.L10N("{0}单据 {1}产品 {2}检验方式未找到检验项目，请检查").FormatArgs(patrolBill.No, patrolBill.Item.Name, patrolBill.InspectionMode.Name));
                else if (patrolBill.Item != null)
                    throw new ValidationException(StringExtension.L10N("{0}单据 {1}产品未找到检验项目，请检查").FormatArgs(patrolBill.No, patrolBill.Item.Name));
            }
            //工序未取到，再从工单取一次
            else if (detailList.Count > 0 && (processNames.IsNullOrEmpty() || processNames.IsNullOrWhiteSpace()))
            {
                var orderNoList = new List<double>();
                var workOrderNos = patrolBill.WorkOrderNo.Split(new[] { ',' });
                foreach (var workOrderNo in workOrderNos)
                    orderNoList.Add(Convert.ToDouble(workOrderNo));
                // Process ids of those work orders come from the IPatrolInspBillEvent service, and
                // ProcessController then supplies their names for the message.
                var processIds = AppRuntime.Service.Resolve<IPatrolInspBillEvent>().GetProcessList(orderNoList);
                if (processIds.Count > 0)
                {
                    var processList = AppRuntime.Service.Resolve<ProcessController>().GetProcessByIds(processIds);
                    if (processList.Count > 0)
                    {
                        StringBuilder sb = new StringBuilder();
                        foreach (var item in processList)
                            sb.Append(item.Name + ",");
                        // Names are joined with commas and the trailing comma trimmed, e.g.
                        // "Weld,Paint".
                        var workOrderProcessNames = string.IsNullOrEmpty(sb.ToString()) ? "" : sb.ToString().Trim(',');
                        // Throws only when no row belongs to any work-order process; example:
                        // process ids 3 and 4 with rows for processes 5 and 6 throw, while one row
                        // for process 4 passes.
                        var noItemInProcesses = detailList.All(p => !processIds.Contains(p.ProcessId.Value));
                        if (noItemInProcesses)
                            throw new ValidationException(StringExtension.L10N("{0}单据 {1}产品 工单:{2} 工序:{3} 均未找到检验项目，至少要维护一个工序的检验项目，请检查").FormatArgs(patrolBill.No, patrolBill.Item.Name, patrolBill.JoinDisplayWorkOrder, workOrderProcessNames));
                    }
                }
            }
        }
        #endregion
    }
}
