/*
 * Partial controller for patrol inspection bills that builds detail lines from inspection
 * standards, saves submitted bills and answers queries over approved bills. BuildDetails resolves
 * process ids, either from the caller or from the bill's comma-separated WorkOrderNo, and hands
 * them with the standard details to CreateDetail and CheckDetail. Most query methods select
 * approved bills for one product, line and work group on the calendar day of createDate. The
 * results are then reduced to bill numbers, processes or grouped detail rows with joined defect
 * data. UpdateSampleValue and SaveWoNoInPatrolInspBill write changes back through the repository.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.DataAuth;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.PatrolInspBills;
using CYVIVO.Common;
using CYVIVO.Resources;
using CYVIVO.Core.Items;
using CYVIVO.MED.Core;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.SamplingPlans;
using Defect = CYVIVO.Defects.Defect;
using InspectionItemBase = CYVIVO.Defects.InspectionItems.InspectionItemBase;
using CheckTag = CYVIVO.Defects.InspectionItems.CheckTag;
using CYVIVO.CSM;
using CYVIVO.QMS.Standards;
using CYVIVO.WorkFlow.Base;

namespace CYVIVO.PQC.PatrolInspBills
{
    public partial class PatrolInspBillController : CYVIVO.PQC.Common.BillController, CYVIVO.QMS.ApiInterface.IInspBillInterface
    {
        /// <summary>
        /// 创建PQC单据明细
        /// 取得该产品的所有巡检标准并生成明细
        /// </summary>
        public virtual List<PatrolInspBillDetail> BuildDetails(PatrolInspBill patrolBill, string process)
        {
            //如果产品存在但没有查询到对应的明细说明该产品没有找到质检标准
            //直接抛异常
            var details = GetStandardDetails(patrolBill);
            // An empty standard list is an error only when the bill has a product. With no
            // product, an empty list flows on and CreateDetail receives no standard details.
            if (patrolBill.Item != null && details.Count < 1)
                throw new ValidationException("{0}单据{1}产品未找到检验项目，请检查".L10N().FormatArgs(patrolBill.No, patrolBill.Item.Name));

            //质检标准的工序ID
            List<double> processIds = new List<double>();
            List<PatrolInspBillDetail> patrolInspBillDetails;
            if (process.IsNullOrEmpty())//未传工序取数据源
            {
                var processNum =
                           patrolBill.WorkOrderNo.Split(',').Select(p => Convert.ToDouble(p)).ToList();
                // The work-order ids are passed to the patrol event service, which returns the
                // process ids; an empty result leaves processIds empty.
                var processList = AppRuntime.Service.Resolve<CYVIVO.EventMessages.PatrolInspBills.IPatrolInspBillEvent>().GetProcessList(processNum);
                if (processList.Count > 0)
                {
                    processIds.AddRange(processList);
                }
            }
            else
            {
                processIds.AddRange(Array.ConvertAll<string, double>(process.Split(','), p => Convert.ToDouble(p)));
            }
            // The details come from CreateDetail and are then passed to CheckDetail along with the
            // raw process string, so that check sees whether the caller supplied processes.
            patrolInspBillDetails = CreateDetail(details, processIds, patrolBill);
            CheckDetail(patrolInspBillDetails, process, patrolBill);

            // IsEnable is set to match IsSuitable for each detail, so an unsuitable item is
            // disabled whatever CreateDetail or CheckDetail set before.
            foreach (var patrolInspBillDetail in patrolInspBillDetails)
            {
                if (patrolInspBillDetail.IsSuitable)
                    patrolInspBillDetail.IsEnable = true;
                if (!patrolInspBillDetail.IsSuitable)
                    patrolInspBillDetail.IsEnable = false;
            }
            return patrolInspBillDetails;
        }
      

        /// <summary>
        /// 生成一条记录 并赋相关值
        /// </summary>
        /// <param name="patrolBill">父单</param>
        /// <param name="item">标准</param>
        /// <returns></returns>
        private PatrolInspBillDetail GeneralPatrolInspBillDetail(PatrolInspBill patrolBill, InspectionStandardDetailBase item)
        {
            // This is the gap between Ac and Re in the accept/refuse branch below: Re is always
            // one more than Ac.
            int singleBillpatrolNum = 1;
            // The detail is created through the repository of the bill's detail entity type, then
            // parented to the bill before its id is generated.
            var inspBillDetail = RepositoryFactory.Find(patrolBill.BillDetails.EntityType).New() as PatrolInspBillDetail;
            inspBillDetail.SetParentEntity(patrolBill);
            inspBillDetail.GenerateId();
            inspBillDetail.InspectItemClasses = item.Category;
            inspBillDetail.InspectItemName = item.Name;
            inspBillDetail.TestTool = item.TestTool;
            inspBillDetail.CheckTag = item.CheckTag;
            inspBillDetail.InspectionBasis = item.InspectionBasis;
            inspBillDetail.DefectGrade = item.DefectGrade;
            inspBillDetail.TechnicalRequirements = item.TechnicalRequirements;
            inspBillDetail.IsSuitable = item.IsSuitable;
            inspBillDetail.LimitLowCompare = item.LimitLowCompare;
            inspBillDetail.LimitMaxCompare = item.LimitMaxCompare;
            inspBillDetail.LimitLow = item.LimitLow;
            inspBillDetail.LimitMax = item.LimitMax;
            inspBillDetail.Unit = item.Unit;
            inspBillDetail.StandardInspectItemId = item.Id;
            inspBillDetail.SamplingStepId = item.SamplingStepId;
            inspBillDetail.Accuracy = item.Accuracy;
            inspBillDetail.SortIndex = item.SortIndex;
            // AcceptRefuse steps derive Ac and Re from the bill quantity, while any other sampling
            // method copies them straight from the step.
            if (item.SamplingStep.SamplingMethod == SamplingMethod.AcceptRefuse)
            {
                var stepBill = item.SamplingStep;
                // With no refuse scale, the whole bill quantity is acceptable, so Ac equals Qty
                // and Re is Qty + 1.
                if (!stepBill.RefuseInspFailScale.HasValue)
                {
                    inspBillDetail.Ac = patrolBill.Qty;
                    inspBillDetail.Re = inspBillDetail.Ac + singleBillpatrolNum;
                }
                else
                {
                    // The scale is a percentage and Re is rounded up, so with a scale of 5 and Qty
                    // 30, refuse is 0.05 and 0.05 × 30 = 1.5. That gives Re = 2 and Ac = 1. The ??
                    // applies to the product, so a null Qty gives Re = 0.
                    var refuse = stepBill.RefuseInspFailScale.Value * 0.01m;
                    inspBillDetail.Re = Math.Ceiling(refuse * patrolBill.Qty ?? 0);
                    inspBillDetail.Ac = inspBillDetail.Re - singleBillpatrolNum;
                }
            }
            else
            {
                inspBillDetail.Ac = item.SamplingStep.Ac;
                inspBillDetail.Re = item.SamplingStep.Re;
            }
            return inspBillDetail;
        }

        /// <summary>
        /// 创建PQC巡检值
        /// 每笔保存一个PQC巡检数据 即PatrolInspVal
        /// </summary>
        /// <param name="num">要创建的PQC巡检值数量</param>
        /// <returns></returns>
        public virtual EntityList<PatrolInspVal> BuildPqcValues(int num)
        {
            // One empty value object is added per requested count, so num of zero or less returns
            // an empty list.
            EntityList<PatrolInspVal> patrolVals = new EntityList<PatrolInspVal>();

            for (int i = 0; i < num; i++)
            {
                patrolVals.Add(new PatrolInspVal());
            }

            return patrolVals;
        }

        /// <summary>
        /// A bill that is newly added and has a product is saved as it is. Any other bill has its
        /// value indexes recomputed and is marked for update first.
        /// </summary>
        public virtual PatrolInspBill SubmitNewPatrolInspBill(PatrolInspBill bill)
        {
            //没有明细时直接抛异常 修改提交时传回来的bill需要重新计算值序号
            if (bill.DetailList.Count < 1)
                throw new ValidationException("未找到产品：{0} 对应的检验项目".L10nFormat(bill.Item.Name));
            // Both conditions are needed for the direct save: an added bill without a product
            // still goes through ComputeValueIndex.
            if (bill.PersistenceStatus == PersistenceStatus.Added && bill.Item != null) // PQC第一次提交的时候新增的单据不需要重新初始化
            {
                RepositoryFactory.Save(bill);
            }
            else
            {
                // ComputeValueIndex may return a different instance, and that returned bill is the
                // one marked, saved and returned.
                bill = ComputeValueIndex(bill);

                foreach (var item in bill.DetailList)
                {
                    // Existing details are forced to Modified so the save writes them back, while
                    // details still marked Added keep that status and are inserted.
                    if (item.PersistenceStatus != PersistenceStatus.Added)
                        item.PersistenceStatus = PersistenceStatus.Modified;
                }

                if (bill.PersistenceStatus != PersistenceStatus.Added)
                    bill.PersistenceStatus = PersistenceStatus.Modified;

                RepositoryFactory.Save(bill);
            }

            return bill;
        }

        public virtual EntityList<PatrolInspBill> GetBillsByConditions(double itemId, double? lineId, double? workGroupId, DateTime createDate)
        {
            EntityList<PatrolInspBill> entities = new EntityList<PatrolInspBill>();
            // Only product, line, work group and Approved status are filtered in the query. The
            // one-day restriction on createDate is applied afterwards in memory by the loop.
            var bills = Query<PatrolInspBill>().GroupBy(p => createDate)
                .Where(p => p.ItemId == itemId && p.LineId == lineId && p.WorkGroupId == workGroupId && p.InspectionStatus == InspectionStatus.Approved).ToList();
            foreach (var list in bills)
            {
                // Only the date part is compared, so a bill created at any time on createDate's
                // day is kept.
                if (list.CreateDate.Date != createDate.Date)
                    continue;
                entities.Add(list);
            }
            return entities;
        }
        public virtual EntityList<PatrolInspBill> GetBillsByConditions(double inspectionModeId, double itemId, double? lineId, double? workGroupId, DateTime createDate)
        {
            // The day range runs from midnight of createDate's day up to, but not including, the
            // next midnight, and it is filtered inside the query.
            DateTime beginDate = createDate.Date;
            DateTime endDate = beginDate.AddDays(1);

            // Unlike the four-argument overload, this one also filters by inspection mode.
            EntityList<PatrolInspBill> entities = Query<PatrolInspBill>()
                .Where(p => p.InspectionModeId == inspectionModeId && p.ItemId == itemId && p.LineId == lineId && p.WorkGroupId == workGroupId && p.InspectionStatus == InspectionStatus.Approved
                    && p.CreateDate >= beginDate && p.CreateDate < endDate).ToList();
            return entities;
        }

        public virtual string GetNos(double itemId, double? lineId, double? workGroupId, DateTime createDate)
        {
            EntityList<PatrolInspBill> entities = new EntityList<PatrolInspBill>();
            // This uses the same selection as the four-argument GetBillsByConditions: query
            // filters first, then the in-memory date check.
            var bills = Query<PatrolInspBill>().GroupBy(p => createDate).Where(p => p.ItemId == itemId && p.LineId == lineId && p.WorkGroupId == workGroupId && p.InspectionStatus == InspectionStatus.Approved).ToList();
            foreach (var list in bills)
            {
                if (list.CreateDate.Date != createDate.Date)
                    continue;
                entities.Add(list);
            }
            // The bill numbers are joined with "; "; when no bill matches, the result is an empty
            // string.
            var entityNos = entities.Select(p => p.No);
            var nos = string.Join("; ", entityNos);
            return nos;
        }

        /// <summary>
        /// 根据各工序产品巡检单上的创建时期和工序确定是否为合格
        /// </summary>
        /// <param name="itemId">产品ID</param>
        /// <param name="lineId">产线ID</param>
        /// <param name="workGroupId">生产组ID</param>
        /// <param name="createDate">创建日期</param>
        /// <returns>含有合格巡检项目的工序</returns>
        public virtual string GetProcess(double itemId, double? lineId, double? workGroupId, DateTime createDate)
        {

            EntityList<PatrolInspBill> entities = new EntityList<PatrolInspBill>();
            var bills = Query<PatrolInspBill>().GroupBy(p => createDate).Where(p => p.ItemId == itemId && p.LineId == lineId && p.WorkGroupId == workGroupId && p.InspectionStatus == InspectionStatus.Approved).ToList();
            foreach (var list in bills)
            {
                if (list.CreateDate.Date != createDate.Date)
                    continue;
                entities.Add(list);
            }
            // Bills that share a process contribute it only once before the processes are joined
            // with "; ".
            var entityProcess = IEnumerableExtension.DistinctBy(entities, p => p.Process).Select(p => p.Process);
            // Trim(';') removes semicolons only at the two ends of the joined text. For example,
            // processes "A" and "B;" join to "A; B;" and come out as "A; B".
            var process = string.Join("; ", entityProcess).Trim(';');
            return process;
        }

        /// <summary>
        /// 更新基本值
        /// </summary>
        /// <param name="id">父明细id</param>
        /// <param name="values">要更新的值集合</param>
        /// <param name="details">子明细列表</param>
        public virtual void UpdateSampleValue(double id, List<decimal> values, EntityList<PatrolInspBillDetail> details)
        {
            // All three writes run in one transaction scope that connects with the PQC connection
            // string.
            using (var scope = DbAccesserFactory.TransactionScope(PqcEntityDataProvider.ConnectionStringName))
            {
                // The parent bill is taken from the first detail, so details must not be empty.
                // That bill gets the current time as inspection start, the current identity as
                // inspector and the InProcess status.
                DB.Update<PatrolInspBill>().Set(p => p.InspectDateBegin, DateTime.Now).Set(p => p.InspectorId, AppRuntime.IdentityId).Set(p => p.InspectionStatus, InspectionStatus.InProcess).Where(p => p.Id == details.FirstOrDefault().PatrolInspBillId).Execute();
              
                // Only the first detail in the list is set to Qualified, not the detail identified
                // by id.
                DB.Update<PatrolInspBillDetail>().Set(p => p.InspectionResult, InspectionResult.Qualified).Where(p => p.Id == details.FirstOrDefault().Id).Execute();
                // The values of detail id are assigned position by position, so values needs at
                // least as many entries as there are stored values, or indexing throws. Extra
                // entries are ignored.
                var vals = Query<PatrolInspVal>().Where(p => p.PatrolInspBillDetailId == id).ToList();
                for (int i = 0; i < vals.Count; i++)
                {
                    vals[i].CheckValue = values[i];
                }
                RepositoryFactory.Save(vals);
                // Complete is reached only after the save, so an exception in any earlier step
                // leaves the scope uncompleted.
                scope.Complete();
            }
        }

        /// <summary>
        /// 根据条件查询产线Pqc检测单子单据明细
        /// </summary>
        public virtual EntityList<PatrolInspBillDetail> GetBillDetailsByConditions(double inspectionModeId, double itemId, double? lineId, double? workGroupId, DateTime createDate)
        {
            DateTime beginDate = createDate.Date;
            DateTime endDate = beginDate.AddDays(1);

            EntityList<PatrolInspBillDetail> details = new EntityList<PatrolInspBillDetail>();

            // The mode-aware overload already limits bills to the day, and the next step keeps the
            // same range on the loaded list.
            EntityList<PatrolInspBill> bills = GetBillsByConditions(inspectionModeId, itemId, lineId, workGroupId, createDate); //合格单据集合
            if (bills.Count < 1)
                return details;
            var validBills = bills.Where(p => p.CreateDate >= beginDate && p.CreateDate < endDate).ToList(); //保证单据是一天的
            if (validBills.Count < 1)
                return details;
            var ids = validBills.Select(p => p.Id).ToList(); //合格单据ID集合


            // Only details that already have an inspection result are loaded, and view properties
            // are eager-loaded with them.
            var inspDetails =
                Query<PatrolInspBillDetail>()
                    .Where(
                        p => p.InspectionResult != null && ids.Contains(p.PatrolInspBillId))
                    .ToList(null, new EagerLoadOptions().LoadWithViewProperty()); //合格单据下的检验项目

            if (inspDetails.Count < 1)
                return details;
            inspDetails.SetTotalCount(inspDetails.Count);

            // Details from several bills are grouped by standard item id together with item name.
            // Each group collapses into its first detail, which carries totals for the whole
            // group.
            var group =
                    (inspDetails).GroupBy(x => new { x.StandardInspectItemId, x.InspectItemName }).ToList();


            // All defect records for every loaded detail are fetched once, and each group then
            // picks its own from this list.
            var defectIds = GetDefectIds(inspDetails.ToList());
            var defects = AppRuntime.Service.Resolve<CYVIVO.Defects.DefectController>().GetDefectList(defectIds);
            #region  汇总 缺陷总数,缺陷描述,缺陷代号

            foreach (var item in group)
            {
                List<PatrolInspBillDetail> list = item.ToList();
                var firstDetail = list.FirstOrDefault();
                if (firstDetail == null)
                    continue;


                var defectIdList = GetDefects(list);
                // Defect ids are matched against the fetched defects by their string form.
                // Unmatched ids are dropped and repeated ids keep their repeats, so a code can
                // appear twice.
                var defectList = defectIdList.Select(defect => defects.FirstOrDefault(p => p.Id.ToString() == defect)).Where(p => p != null);

                // The total is summed over the whole group. For example, three details with
                // DefectQty 1, 0 and 2 give the first detail a DefectTotalQty of 3.
                firstDetail.DefectTotalQty = item.Sum(p => p.DefectQty);
                // Empty descriptions are skipped so the comma-joined text has no blank entries.
                firstDetail.JoinDefectDescriptions = string.Join(",", item.Where(p => !p.DefectDescription.IsNullOrEmpty()).Select(p => p.DefectDescription));
                firstDetail.JoinDefectCodes = string.Join(",", defectList.Select(p => p.Code));
                firstDetail.JoinDefectCodeDescriptions = string.Join(",", defectList.Select(p => p.Description));
                details.Add(firstDetail);
            }
            #endregion
            // The loaded list is reused as the return value by replacing its content with one
            // summary detail per group.
            inspDetails.Clear();
            inspDetails.AddRange(details);
            return inspDetails;
        }
        /// <summary>
        /// 根据条件查询产线Pqc检测单子单据明细
        /// </summary>
        public virtual EntityList<PatrolInspBillDetail> GetBillDetailsByConditions(double itemId, double? lineId, double? workGroupId, DateTime createDate)
        {
            EntityList<PatrolInspBillDetail> details = new EntityList<PatrolInspBillDetail>();

            // The bills returned here are already limited to createDate's day, so the date check
            // in the loop keeps all of them.
            EntityList<PatrolInspBill> bills = GetBillsByConditions(itemId, lineId, workGroupId, createDate); //合格单据集合
            foreach (var  item in bills)
            {
                if (item.CreateDate.Date != createDate.Date)
                    continue;
                // Details are read from each bill's DetailList, and only those with a result are
                // kept.
                var results =
                    item.DetailList.Where(p => p.InspectionResult != null).ToList(); //合格单据下的检验项目
                details.AddRange(results);
            }
            details.SetTotalCount(details.Count);
            // Rows are reduced to one per inspection item name, and no defect totals are computed
            // in this overload.
            var groups = IEnumerableExtension.DistinctBy((details), p => p.InspectItemName).ToList();
            details.Clear();
            details.AddRange(groups);
            return details;
        }
          

        private List<string> GetDefects(List<PatrolInspBillDetail> details)
        {
            List<string> defectIdList = new List<string>();
            // DefectCodes holds comma-separated defect ids. Details with empty codes are skipped,
            // and the split ids are concatenated without removing duplicates.
            var defectIds = details.Where(p => p.DefectCodes.IsNotEmpty()).Select(p => p.DefectCodes);
            defectIds.ForEach(defectId =>
            {
                defectIdList.AddRange(defectId.Split(','));
            });
            return defectIdList;
        }

        /// <summary>
        /// The array returned holds, in order, the distinct bill numbers, the distinct work-order
        /// display values and the total quantity.
        /// </summary>
        public virtual string[] SetDisplayValue(EntityList<PatrolInspBill> list)
        {
            string[] values = new string[3];

            var billNos = list.Select(p => p.No).ToArray();
            var billOrderNos = list.Select(p => p.JoinDisplayWorkOrder).ToArray();
            ArrayList arrList = new ArrayList();
            ArrayList arrList2 = new ArrayList();
            var no = new StringBuilder();
            var orderNo = new StringBuilder();

            // Each bill number may itself be comma-separated. Its parts are added in first-seen
            // order with duplicates removed, so "A,B" and "B,C" give "A,B,C".
            for (int i = 0; i < billNos.Length; i++)
            {
                string v = billNos[i];
                var eachNos = v.Split(',');

                foreach (var item in eachNos)
                {
                    if (!arrList.Contains(item))
                    {
                        arrList.Add(item);
                        no.Append(item + ",");
                    }
                }
            }

            // Work-order display values are split and de-duplicated in the same way, using a
            // separate seen-list.
            for (int i = 0; i < billOrderNos.Length; i++)
            {
                string v = billOrderNos[i];
                var eachOrderNos = v.Split(',');
                foreach (var item in eachOrderNos)
                {
                    if (!arrList2.Contains(item))
                    {
                        arrList2.Add(item);
                        orderNo.Append(item + ",");
                    }
                }
            }

            // The trailing comma left by the append loop is trimmed off. An empty bill list gives
            // two empty strings and a quantity of "0".
            values[0] = no.ToString().TrimEnd(',');
            values[1] = orderNo.ToString().TrimEnd(',');
            values[2] = list.Sum(p => p.Qty).ToString();
            return values;
        }

        public virtual IList<GenerateReportHelper> GetGenerateReportValueList(List<double> billIds)
        {
            // The query joins values to details to bills, keeps only bills whose id is in billIds
            // and only measured-value items. It returns one row per stored value, holding its bill
            // id, standard item id and check value.
            return Query<PatrolInspVal>().Join<PatrolInspBillDetail>(
                (v, d) => v.PatrolInspBillDetailId == d.Id)
                .Join<PatrolInspBillDetail, PatrolInspBill>(
                (d, b) => d.PatrolInspBillId == b.Id && billIds.Contains(b.Id))
                .Where<PatrolInspBillDetail>((v, d) => d.CheckTag == CheckTag.MeasuredValue)
                .Select<PatrolInspBillDetail>(
                (v, d) => new { BillId = d.PatrolInspBillId, StandardInspectItemId = d.StandardInspectItemId, Value = v.CheckValue })
                .ToList<GenerateReportHelper>(null);
        }

        public virtual void SaveWoNoInPatrolInspBill(string workOrderNo, double billId)
        {
            // An empty work-order string saves nothing.
            if (workOrderNo.IsNotEmpty())
            {
                foreach (var str in workOrderNo.Split(','))
                {
                    WoNoInPatrolInspBill woWoNo = new WoNoInPatrolInspBill();
                    woWoNo.GenerateId();
                    woWoNo.PatrolInspBillId = billId;
                    woWoNo.WorkOrderId = Convert.ToDouble(str);
                    RepositoryFactory.Save(woWoNo);
                }
            }
        }
    }

}
