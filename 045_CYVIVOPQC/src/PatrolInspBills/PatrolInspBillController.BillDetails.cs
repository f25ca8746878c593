/*
 * Maintains the details of a patrol inspection bill: the processes linked to it, the inspection
 * item rows built from item or category standards, the numbered value rows under each item, and
 * the display text for defect codes. SaveProcessInPatrolInspBill and SavePatrolInspBill together
 * keep the bill's process links in step with a comma-separated id string. BuildPatrolBillDetails
 * and ChangeStandardVersion both discard the current detail rows and rebuild them, then add a
 * configured number of value rows to each item that is not qualitative. ComputeValueIndex
 * renumbers value rows added in an edit. The remaining queries and event handlers read details and
 * values, or record audit results, for the bill.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Core.Inspections;
using CYVIVO.Defects.InspectionItems;

using CYVIVO.Domain;

using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.WorkFlows.QMS.UnqualifiedAudit;
using CYVIVO.PQC.Common;
using CYVIVO.QMS.ApiInterface;
using CYVIVO.QMS.AuditFailedList;
using CYVIVO.QMS.Common;
using CYVIVO.Services;
using CYVIVO.WorkFlow;
using CYVIVO.PQC.Configs;
using CYVIVO.QMS.Standards;
using CYVIVO.Items;
using CYVIVO.Defects;
namespace CYVIVO.PQC.PatrolInspBills
{
    public partial class PatrolInspBillController : BillController, IInspBillInterface
    {

        /// <summary>
        /// 巡检单保存执行工序
        /// </summary>
        /// <param name="process">工序字符串，逗号隔开</param>
        public virtual void SaveProcessInPatrolInspBill(string process, double billId)
        {
            // An empty string changes nothing here, so existing links stay; SavePatrolInspBill
            // handles clearing them.
            if (process.IsNotEmpty())
            {
                List<double> idList = new List<double>();  //待保存的list
                string[] arr = process.Split(',');

                foreach (var a in arr)
                {
                    idList.Add(Convert.ToDouble(a));
                }

                // The stored links are loaded once and compared with the requested ids, so only
                // the difference is written. For example, stored {1,2} and input "2,3" delete 1,
                // add 3 and leave 2 untouched.
                var list = Query<ProcessInPatrolInspBill>().Where(p => p.PatrolInspBillId == billId).ToList();
                double[] arr1 = list.Select(p => p.ProcessId).ToArray();

                // First pass: any stored link whose process id is no longer requested is marked
                // Deleted and saved.
                foreach (double id in arr1)
                {
                    if (!idList.Contains(id))
                    {
                        ProcessInPatrolInspBill process2 = list.FirstOrDefault(p => p.ProcessId == id);
                        if (process2 != null)
                        {
                            process2.PersistenceStatus = PersistenceStatus.Deleted;
                            RepositoryFactory.Save(process2);
                        }

                    }
                }

                // Second pass: any requested id with no stored link gets a new link row with a
                // fresh id and this bill's id.
                foreach (double id in idList)
                {
                    if (!arr1.Contains(id))
                    {
                        ProcessInPatrolInspBill process2 = new ProcessInPatrolInspBill();
                        process2.GenerateId();
                        process2.PatrolInspBillId = billId;
                        process2.ProcessId = id;
                        RepositoryFactory.Save(process2);
                    }
                }
            }
        }

        public virtual void SavePatrolInspBill(PatrolInspBill bill)
        {
            // This runs only when the bill has no process string. The process child list is then
            // emptied and the bill is saved as Modified. A non-empty string leaves the bill
            // untouched.
            if (!bill.Process.IsNotEmpty())
            {
                bill.ProcessList.Clear();
                bill.PersistenceStatus = PersistenceStatus.Modified;
                RepositoryFactory.Save(bill);
            }
        }

        public virtual PatrolInspBill ComputeValueIndex(PatrolInspBill entity)
        {
            // The stored bill, with its details eager-loaded, supplies the value counts already
            // persisted. If the bill is not stored yet, the incoming entity is returned unchanged.
            PatrolInspBill dbBill = RF.GetById<PatrolInspBill>(entity.Id, new EagerLoadOptions().LoadWith(PatrolInspBill.DetailListProperty));
            if (dbBill == null)
                return entity;
            foreach (PatrolInspBillDetail billDetail in entity.DetailList)
            {
                // Only details whose CheckTag is 0 are renumbered. Within them, only value rows in
                // Added state are touched, taken in their current Index order.
                if (billDetail.CheckTag == 0)
                {
                    List<PatrolInspVal> NewIndexs = billDetail.ValueList.Where(p => p.PersistenceStatus == PersistenceStatus.Added).OrderBy(p => p.Index).ToList();
                    if (NewIndexs.Count > 0)
                    {
                        // A detail that has no stored counterpart keeps the indexes it came with.
                        PatrolInspBillDetail db = dbBill.DetailList.FirstOrDefault(p => p.Id == billDetail.Id);
                        if (db != null)
                        {
                            // Counts the stored values that are not in this request's deleted
                            // list, so new rows continue after the survivors. For example, 5
                            // stored, 1 deleted and 2 added leaves 4 survivors, and the new rows
                            // get 5 and 6.
                            var db1 = db.ValueList.Where(p => billDetail.ValueList.DeletedList.All(k => Convert.ToDouble(k.GetId()) != p.Id));
                            int max = db1.Count();
                            max = max + 1;
                            for (int i = 0; i < NewIndexs.Count; i++)
                            {
                                NewIndexs[i].Index = max + i;
                            }
                        }
                    }
                }
            }
            return entity;
        }

        public virtual PatrolInspBill ChangeStandardVersion(PatrolInspBill patrolBill)
        {
            var dbBill = RF.GetById<PatrolInspBill>(patrolBill.Id);
            // A bill whose stored status is already Committed cannot have its standards changed.
            if (dbBill?.InspectionStatus == InspectionStatus.Committed)
            {
                throw new ValidationException("该单据已被提交，请退出");
            }
            var categoryRelation = this.Service.Resolve<ItemController>().GetQualityCategory(patrolBill.ItemId,
                 Items.Items.CategoryType.Quality);
            // Standards are only looked up when the item has a quality category. Otherwise the
            // else branch runs.
            if (categoryRelation != null && categoryRelation.ItemCategory != null)
            {
                var standardsController = this.Service.Resolve<StandardsController>();
                // The first item standard and the first category standard matching the chosen
                // versions become the bill's standards. When nothing matches, the id becomes null
                // through the null-conditional chain.
                patrolBill.ItemStandardId = standardsController.GetItemInspStandards(InspectionType.PatrolInspection,
                    patrolBill.ItemId, patrolBill.ProductStandardVer)?.FirstOrDefault()?.Id;
                patrolBill.CategoryStandardId = standardsController.GetCategoryInspStandards(categoryRelation.ItemCategoryId.Value,
                    InspectionType.PatrolInspection, patrolBill.CategoryStandardVer)?.FirstOrDefault()?.Id;
                // The existing detail rows are cleared before the rebuild. The rebuilt rows are
                // added only if the list is still empty afterwards.
                patrolBill.DetailList.Clear();
                List<PatrolInspBillDetail> details = BuildDetails(patrolBill, patrolBill.Process);
                if (patrolBill.DetailList.Count == 0)
                    patrolBill.DetailList.AddRange(details);
                // The configured Qty is the number of blank value rows given to each item that is
                // not qualitative. It is cast to int, so any fraction is dropped.
                var NewValue = ConfigService.GetConfig<PatrolInspValueConfigValue>(new PatrolInspValueConfig(), typeof(PatrolInspBill));
                foreach (PatrolInspBillDetail detail in patrolBill.BillDetails)
                {
                    // Numbering restarts at 1 for each detail.
                    int index = 1;
                    // IsEnable always mirrors IsSuitable.
                    if (detail.IsSuitable)
                        ((PatrolInspBillDetail)detail).IsEnable = true;
                    if (!detail.IsSuitable)
                        ((PatrolInspBillDetail)detail).IsEnable = false;
                    // Qualitative items get no value rows.
                    if (((PatrolInspBillDetail)detail).CheckTag == CheckTag.Qualitative)
                    {

                    }
                    else
                    {
                        detail.ValueList.AddRange(BuildPqcValues((int)NewValue.Qty));
                        // Every row in ValueList is renumbered 1..n in list order, including rows
                        // already present.
                        detail.ValueList.ForEach(a => a.Index = index++);
                    }
                }
                RepositoryFactory.Save(patrolBill);
                return patrolBill;
            }
            else
            {
                // With no quality category, the method throws only if the item is loaded.
                // Otherwise it returns null without saving anything.
                if (patrolBill.Item != null)
                {
                    throw new ValidationException("产品{0}[{1}]尚未维护质量分类".L10nFormat(patrolBill.Item.Code, patrolBill.Item.Name));
                }
            }
            return null;
        }

        /// <summary>
        /// 创建巡检单明细
        /// </summary>
        /// <param name="patrolBill"></param>
        /// <param name="process"></param>
        /// <returns></returns>
        public virtual PatrolInspBill BuildPatrolBillDetails(PatrolInspBill patrolBill, string process)
        {
            // The current details are discarded first, so every call rebuilds the bill from its
            // standards.
            patrolBill.DetailList.Clear();
            var standardDetails = this.GetStandardDetails(patrolBill);
            if (patrolBill.Item != null)
            {
                // Having no standard rows at all is an error only when the bill has an item.
                // Without an item, building continues with an empty set.
                if (standardDetails.Count < 1)
                {
                    throw new ValidationException("{0}单据{1}产品未找到检验项目，请检查".L10N().FormatArgs(patrolBill.No, patrolBill.Item.Name));
                }
            }

            List<PatrolInspBillDetail> details = new List<PatrolInspBillDetail>();
            var NewValue = ConfigService.GetConfig<PatrolInspValueConfigValue>(new PatrolInspValueConfig(), typeof(PatrolInspBill));
            foreach (InspectionStandardDetailBase standardDetail in standardDetails)
            {
                // Stays -1 for standard rows of types other than the two checked below.
                double processid = -1;
                // The type test is an exact GetType comparison, so subclasses of these standard
                // types fall through with process id -1.
                if (standardDetail.GetType() == typeof(ItemInspectionStandardDetail))
                {
                    
                    ItemInspectionStandardDetail itemInspectionStandardDetail = standardDetail as ItemInspectionStandardDetail;
                    // Item standard rows without a process are never copied to a patrol bill.
                    if (!itemInspectionStandardDetail.ProcessId.HasValue)
                    {
                        continue;

                    }
                    processid = itemInspectionStandardDetail.ProcessId.Value;
                    // A blank process argument means no filtering. Otherwise the row is kept only
                    // if the text of its process id occurs in the raw process string; this is a
                    // substring test, not a split into ids.
                    if (!process.IsNullOrEmpty() && !process.IsNullOrWhiteSpace() && !process.Contains(itemInspectionStandardDetail.ProcessId.ToString()))
                    {
                        continue;
                    }
                }
                // Category standard rows follow the same process rules as item standard rows.
                if (standardDetail.GetType() == typeof(CategoryInspectionDetail))
                {
                    CategoryInspectionDetail categoryInspectionDetail = standardDetail as CategoryInspectionDetail;
                    if (!categoryInspectionDetail.ProcessId.HasValue)
                    {
                        continue;

                    }
                    processid = categoryInspectionDetail.ProcessId.Value;
                    if (!process.IsNullOrEmpty() && !process.IsNullOrWhiteSpace() && !process.Contains(categoryInspectionDetail.ProcessId.ToString()))
                    {
                        continue;
                    }
                }
                // The row is created through the repository for the bill's detail entity type,
                // attached to this bill, and given its own id before the fields are copied.
                PatrolInspBillDetail itemDetail = RepositoryFactory.Find(patrolBill.BillDetails.EntityType).New() as PatrolInspBillDetail;
                itemDetail.SetParentEntity(patrolBill);
                itemDetail.GenerateId();
                itemDetail.InspectItemClasses = standardDetail.Category;
                itemDetail.InspectItemName = standardDetail.Name;
                itemDetail.TestTool = standardDetail.TestTool;
                itemDetail.CheckTag = standardDetail.CheckTag;
                itemDetail.InspectionBasis = standardDetail.InspectionBasis;
                itemDetail.DefectGrade = standardDetail.DefectGrade;
                itemDetail.TechnicalRequirements = standardDetail.TechnicalRequirements;
                itemDetail.IsSuitable = standardDetail.IsSuitable;
                itemDetail.LimitLowCompare = standardDetail.LimitLowCompare;
                itemDetail.LimitMaxCompare = standardDetail.LimitMaxCompare;
                itemDetail.LimitLow = standardDetail.LimitLow;
                itemDetail.LimitMax = standardDetail.LimitMax;
                itemDetail.Unit = standardDetail.Unit;
                itemDetail.StandardInspectItemId = standardDetail.Id;
                itemDetail.ProcessId = processid;
                itemDetail.SamplingStepId = standardDetail.SamplingStepId;
                // The acceptance and rejection numbers are read from the standard's sampling step.
                itemDetail.Ac = standardDetail.SamplingStep.Ac;
                itemDetail.Re = standardDetail.SamplingStep.Re;
                itemDetail.Accuracy = standardDetail.Accuracy;
                itemDetail.SortIndex = standardDetail.SortIndex;
                details.Add(itemDetail);
            }
            // When nothing survived the filters, the first matching case picks the message. A
            // process on the bill is checked first, shown by its display names when they are
            // available. Next comes the process argument, then the inspection mode, then the item
            // alone. With no item, nothing is thrown and the bill is saved with no details.
            if (details.Count < 1)
            {
                if (!patrolBill.Process.IsNullOrEmpty() && !patrolBill.Process.IsNullOrWhiteSpace())
                {
                    if (!patrolBill.JoinDisplayProcessName.IsNullOrEmpty())
                        process = patrolBill.JoinDisplayProcessName;
                    throw new ValidationException("{0}单据 {1}产品 {2}工序未找到检验项目，请检查".L10N().FormatArgs(patrolBill.No, patrolBill.Item.Name, process));
                }
                if (!process.IsNullOrEmpty() && !process.IsNullOrWhiteSpace())
                    throw new ValidationException("{0}单据 {1}产品 {2}工序未找到检验项目，请检查".L10N().FormatArgs(patrolBill.No, patrolBill.Item.Name, process));
                if (patrolBill.Item != null&&patrolBill.InspectionMode!=null)
                    throw new ValidationException("{0}单据 {1}产品 {2}检验方式未找到检验项目，请检查".L10N().FormatArgs(patrolBill.No, patrolBill.Item.Name,patrolBill.InspectionMode.Name));
                if (patrolBill.Item != null)
                    throw new ValidationException("{0}单据{1}产品未找到检验项目，请检查".L10N().FormatArgs(patrolBill.No, patrolBill.Item.Name));
            }
            // DetailList was cleared at the start, so the new rows are added unless the list was
            // refilled in between.
            if (patrolBill.DetailList.Count == 0)
                patrolBill.DetailList.AddRange(details);
            foreach (PatrolInspBillDetail detail in patrolBill.BillDetails)
            {
                // Value rows are handled the same way as in ChangeStandardVersion: IsEnable
                // follows IsSuitable, qualitative items are skipped, and the other items get Qty
                // rows numbered from 1.
                int index = 1;
                if (detail.IsSuitable)
                    ((PatrolInspBillDetail)detail).IsEnable = true;
                if (!detail.IsSuitable)
                    ((PatrolInspBillDetail)detail).IsEnable = false;
                if (((PatrolInspBillDetail)detail).CheckTag == CheckTag.Qualitative)
                {

                }
                else
                {
                    detail.ValueList.AddRange(BuildPqcValues((int)NewValue.Qty));
                    detail.ValueList.ForEach(a => a.Index = index++);
                }
            }
            // The bill is saved together with its rebuilt details and value rows.
            RepositoryFactory.Save(patrolBill);
            return patrolBill;
        }

        /// <summary>
        /// 获取检验记录
        /// </summary>
        /// <param name="billId"></param>
        /// <returns></returns>
        public virtual EntityList<PatrolInspVal> GetPatrolInspValueList(double billId)
        {
            // Joins values to their detail and the detail to this bill. It returns only values
            // under details whose CheckTag is 0.
            EntityList<PatrolInspVal> list = Query<PatrolInspVal>().Join<PatrolInspBillDetail>((v, d) => v.PatrolInspBillDetailId == d.Id).Join<PatrolInspBillDetail, PatrolInspBill>((d, b) => d.PatrolInspBillId == b.Id
                                                                      && b.Id == billId).Where<PatrolInspBillDetail>((v, d) => (int)d.CheckTag == 0).ToList<PatrolInspVal>();
            return list;
        }

        /// <summary>
        /// 获取最大值
        /// </summary>
        /// <param name="billId"></param>
        /// <returns></returns>
        public virtual int GetDetailList(double billId)
        {
            // Loads this bill's CheckTag 0 details with their values eager-loaded, and returns the
            // largest value count. For example, details with 3 and 5 values give 5. With no such
            // details the result is 0.
            EntityList<PatrolInspBillDetail> list = Query<PatrolInspBillDetail>().Where(p => (int)p.CheckTag == 0 && p.PatrolInspBillId == billId).ToList(new EagerLoadOptions().LoadWith(PatrolInspBillDetail.ValueListProperty));
            if (list.Count > 0)
                return list.Max(p => p.ValueList.Count);
            else
                return 0;
        }
        public virtual EntityList<PatrolInspBillDetail> GetDetailList(IList<PatrolInspBillDetail> list)
        {
            EntityList<PatrolInspBillDetail> details = new EntityList<PatrolInspBillDetail>();
            // Defect ids from all details are collected first, so the defects are fetched in a
            // single call rather than once per detail.
            List<double> defectIds = GetDefectIds(list);
            EntityList<Defect> defects = Service.Resolve<DefectController>().GetDefectList(defectIds);
            foreach (var detail in list)
            {
                if (!detail.DefectCodes.IsNullOrEmpty())
                {

                    var array = new List<string>();
                    array.AddRange(detail.DefectCodes.Split(','));
                    // Each id in the detail's DefectCodes is matched against the fetched defects
                    // by comparing the id's string form. Ids with no match are dropped, and the
                    // codes and descriptions keep the detail's own order.
                    var code = array.Select(p => defects.FirstOrDefault(k => k.Id.ToString() == p)).Where(p => p != null);
                    detail.JoinDefectCodes = string.Join(",", code.Select(p => p.Code));
                    detail.JoinDefectCodeDescriptions = string.Join(",", code.Select(p => p.Description));
                    // On committed bills only, the check values that MatchInspectValueResult
                    // rejects are listed in JoinCheckValues. This only happens for details that
                    // also have defect codes.
                    if (detail.PatrolInspBill.InspectionStatus == InspectionStatus.Committed)
                    {
                        var JoinCheckValues = detail.ValueList.Where(p => p.CheckValue != null && !MatchInspectValueResult(p.CheckValue, detail)).Select(p => p.CheckValue).ToList();
                        if (JoinCheckValues.Count > 0)
                            detail.JoinCheckValues = string.Join(",", JoinCheckValues);
                    }
                }
                // Every detail is returned, whether or not it had defect codes to expand.
                details.Add(detail);
            }
            return details;
        }

        public virtual EntityList<PatrolInspBillDetail> GetFailDetailList(double billId)
        {
            // Returns the bill's details whose result is InspectFailed, with their value rows
            // eager-loaded.
            var list = Query<PatrolInspBillDetail>().Where(p => p.PatrolInspBillId == billId
                         && (p.InspectionResult == InspectionResult.InspectFailed)).ToList(new EagerLoadOptions().LoadWith(PatrolInspBillDetail.ValueListProperty));
            return list;
        }
        /// <summary>
        /// 获取报告详情
        /// </summary>
        /// <param name="billId"></param>
        /// <returns></returns>
        public virtual EntityList<PatrolInspBillDetail> GetWritingReportDetails(List<PatrolInspBillDetail> list)
        {
            var entity = GetDetailList(list);
            // The total count is set to the number of rows returned.
            entity.SetTotalCount(entity.Count);
            return entity;
        }
        /// <summary>
        /// 获取不良代码
        /// </summary>
        /// <param name="details"></param>
        /// <returns></returns>
        private List<double> GetDefectIds(IList<PatrolInspBillDetail> details)
        {
            List<string> list = new List<string>();
            if (details != null && details.Count > 0)
            {
                foreach (var item in details)
                {
                    if (item == null || item.DefectCodes.IsNullOrEmpty())
                        continue;
                    var defectCodes = item.DefectCodes.Split(',');
                    // Union removes repeats across details. For example, "3,5" and "5,7" give 3, 5
                    // and 7.
                    list = list.Union(defectCodes).ToList();
                }
            }
            var result = list.ConvertAll(p => Convert.ToDouble(p));
            return result;
        }

        public virtual EntityList<PatrolInspBillDetail> GetViewInspBillDetails(PatrolInspBill bill)
        {
            // Relies on the bill's DetailList being available. The details are then enriched
            // through GetDetailList.
            var details = bill.DetailList.ToList();
            var entity = GetDetailList(details);
            return entity;
        }
        #region IQMSInspBill接口方法
        /// <summary>
        /// 生成不良品评审清单
        /// </summary>
        /// <param name="audit"></param>
        /// <param name="bill"></param>
        public virtual void SumbitPatrolInspFailedAudit(FailedListAudit audit, PatrolInspBill bill)
        {
            // Only the audit record is saved; the bill is not modified here.
            RepositoryFactory.Save(audit);
        }
        #endregion

        #region IQMSInspBill接口方法

        /// <summary>
        /// 不合格审批完成处理
        /// </summary>
        /// <param name="e"></param>
        public virtual void ProcessingOpinionDoneHandle(ProcessingOpinionDoneEvent e)
        {
            // Events for other inspection types, and events whose bill is not found, are ignored.
            // Otherwise the event is passed to SaveAuditOpinion.
            if (e.InspectionType == InspectionType.PatrolInspection)
            {
                var bill = RF.GetById<PatrolInspBill>(e.BillId);
                if (bill != null)
                {
                    this.SaveAuditOpinion(e, bill);
                }
            }
        }
        /// <summary>
        /// 评审完成处理
        /// </summary>
        /// <param name="e"></param>
        public virtual void FinishAuditDoneHandle(FinishAuditDoneEvent e)
        {
            if (e.InspectionType == InspectionType.PatrolInspection)
            {
                var bill = RF.GetById<PatrolInspBill>(e.BillId);
                if (bill != null)
                {
                    // Marks the bill's failed-list audit as Finished and saves only that audit
                    // record.
                    bill.FailedListAudit.AudittingState = AudittingState.Finished;
                    RepositoryFactory.Save(bill.FailedListAudit);
                }
            }
        }
        #endregion
    }
}
