/*
 * Handles incoming-inspection bills: switching them to the latest standard versions, numbering
 * check values, raising rejection audit records, merging bills, and preparing detail rows for
 * display. ChangeStandardVersion picks the newest valid item and category standards, rebuilds the
 * details through GetBillDetail, seeds sample value rows and saves. MergeBill checks and clones
 * the selected bills into a new main bill with summed quantity and joined reference numbers, then
 * MergeMethod marks the sources as slave bills inside the same transaction. GetDetailList turns
 * comma-separated defect ids into codes and descriptions for the view and report methods.
 * GetStandardDetails combines item and category standard details in effect today, letting item
 * details win on name and check-tag clashes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Common.Configs;
using CYVIVO.Core.Common;
using CYVIVO.Core.Inspections;
using CYVIVO.Core.Items;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Defects;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.IQC.Common;
using CYVIVO.Items;
using CYVIVO.Items.Items;
using CYVIVO.QMS;
using CYVIVO.QMS.ApiInterface;
using CYVIVO.QMS.AuditFailedList;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.Configs;
using CYVIVO.QMS.Standards;
using RF = CYVIVO.Domain.RF;

namespace CYVIVO.IQC.IqcBills
{
    public partial class IqcBillController : BillController, IInspBillInterface
    {
        public virtual IqcBill ChangeStandardVersion(IqcBill iqcBill) {
            // With no quality category, a bill whose Item is not loaded yields null; otherwise
            // validation fails, naming the item code and name.
            var itemCtride = AppRuntime.Service.Resolve<ItemController>()
                .GetQualityCategory(iqcBill.ItemId, CategoryType.Quality);
            if (itemCtride == null || itemCtride.ItemCategory == null) {
                if (iqcBill.Item == null)
                    return null;
                throw new ValidationException(
                    "产品{0}[{1}]尚未维护质量分类".L10nFormat(iqcBill.Item.Code,
                        iqcBill.Item.Name));
            }

            // The stored copy is checked, not the passed entity, so a bill already submitted in
            // storage is refused even if the in-memory status differs.
            var tempEntity = RF.GetById<IqcBill>(iqcBill.Id);
            if (tempEntity?.InspectionStatus == InspectionStatus.Submitted) {
                throw new ValidationException("该单据已被提交，请退出");
            }
            var controller = AppRuntime.Service.Resolve<StandardsController>();
            // Of the valid standards for the requested product version, the one with the highest
            // Version wins; with none, the id becomes null.
            iqcBill.ItemStandardId = controller.GetItemInspStandards(InspectionType.Iqc,
                    iqcBill.ItemId, iqcBill.ProductStandardVer).Where(p => p.State == State.Valid)
                .OrderByDescending(p => p.Version).FirstOrDefault()
                ?.Id;

            iqcBill.CategoryStandardId = controller.GetCategoryInspStandards(itemCtride.ItemCategoryId.Value,
                    InspectionType.Iqc, iqcBill.CategoryStandardVer).Where(p => p.State == State.Valid)
                .OrderByDescending(p => p.Version).FirstOrDefault()
                ?.Id;

            // Details are cleared so they are rebuilt from the newly chosen standards; after
            // clearing, the Count check lets the rebuilt details in.
            iqcBill.DetailList?.Clear();
            var billDetails = GetBillDetail(iqcBill).BillDetails.OfType<IqcBillDetail>();
            if (iqcBill.DetailList.Count == 0) iqcBill.DetailList.AddRange(billDetails);

            var config = ConfigService.GetConfig<ValueConfigValue>(new ValueConfig(), typeof(IqcBill));
            foreach (IqcBillDetail billDetail in iqcBill.BillDetails) {
                // The counter is reset inside the loop, so each detail's values are numbered from
                // 1.
                var index = 1;
                // IsEnable always ends up equal to IsSuitable.
                if (billDetail.IsSuitable)
                    billDetail.IsEnable = true;
                if (!billDetail.IsSuitable)
                    billDetail.IsEnable = false;
                // Details tagged In get no value rows; only the rest receive sample entries.
                if (billDetail.CheckTag == CheckTag.In) {
                    continue;

                }
                // The row count is the smaller of the sampling quantity and the configured Qty,
                // both truncated to int; for example, SamplingQty 50 with Qty 10 gives 10 rows,
                // and SamplingQty 3 gives 3.
                billDetail.ValueList
                    .AddRange(BuildIqcValues(Math.Min((int)billDetail.SamplingQty, (int)config.Qty)));
                billDetail.ValueList.ForEach(a => a.Index = index++);
            }

            // Key-inspection flags are applied to the details before the bill is saved.
            if (iqcBill.HasKeyInspItems)
                iqcBill = UpdateDetailsIsKeyInspItems(iqcBill);
            RepositoryFactory.Save(iqcBill);
            return iqcBill;
        }

        /// <summary>
        /// 计算检测值序号
        /// </summary>
        public virtual IqcBill ComputeValueIndex(IqcBill entity) {
            // Details are loaded eagerly from storage so already persisted values can be counted
            // per detail.
            var iqcBill = RF.GetById<IqcBill>(entity.Id, new EagerLoadOptions()
                .LoadWith(IqcBill.DetailListProperty));
            // A bill not yet stored has nothing to continue from, so the entity is returned
            // unchanged.
            if (iqcBill == null)
                return entity;
            foreach (var billDetail in entity.DetailList) {
                if (billDetail.CheckTag != CheckTag.Out)
                    continue;

                // Only values not yet persisted are renumbered, keeping their current relative
                // order.
                var temList = billDetail.ValueList.Where(p => p.PersistenceStatus == PersistenceStatus.New)
                    .OrderBy(p => p.Index).ToList();
                if (temList.Count <= 0)
                    continue;

                var detail =
                    iqcBill.DetailList.FirstOrDefault(p => p.Id == billDetail.Id);
                if (detail == null)
                    continue;

                // Stored values count only if the incoming detail has not deleted them; deleted
                // ids are converted to double to compare with Id.
                var valueList = detail.ValueList.Where(p =>
                    billDetail.ValueList.DeletedList.All(k => Convert.ToDouble(k.GetId()) != p.Id));
                var valueCount = valueList.Count();
                // For example, 5 stored values with 1 deleted gives a count of 4, so the new
                // values get 5, 6 and so on.
                var start = valueCount + 1;

                for (var i = 0; i < temList.Count; i++) {
                    temList[i].Index = start + i;
                }
            }

            return entity;
        }

        public virtual void AddRejectFailedListAuditRecord(IqcBill bill) {
            // Ids are generated before saving so the auditor row and the bill can point at the
            // audit's id right away.
            var failedListAudit = RepositoryFactory.Find<FailedListAudit>().New() as FailedListAudit;
            failedListAudit.GenerateId();

            failedListAudit.BillId = bill.Id;
            failedListAudit.InspNo = bill.No;
            failedListAudit.Qty = bill.Qty;
            failedListAudit.BatchNo = bill.BatchNo;
            failedListAudit.AudittingState = AudittingState.Pending;
            failedListAudit.ItemId = bill.ItemId;

            failedListAudit.InspectionType = bill.InspectionType;
            failedListAudit.InspectionModeName = bill.InspectionMode.Name;

            // The audit carries process mode Pass with the bill's rejection reason as its memo;
            // the bill's creator is its only auditor.
            failedListAudit.ProcessMode = EventMessages.ProcessMode.Pass;
            failedListAudit.Memo = bill.RejectedReason;
            failedListAudit.WarehouseId = bill.WarehouseId;

            var auditor = new FailedListAuditEmployee();
            auditor.GenerateId();
            auditor.FailedListAuditId = failedListAudit.Id;
            auditor.AuditorId = bill.CreateBy;
            failedListAudit.AuditorList.Add(auditor);

            bill.FailedListAuditId = failedListAudit.Id;

            // The bill is saved after submission so its FailedListAuditId link persists.
            SubmitFailedAuditList(bill, failedListAudit);

            RepositoryFactory.Save(bill);
        }

        public virtual IqcBill MergeBill(List<double> ids) {
            var result =
                Query<IqcBill>().Where(ids.CreateContainsExpression<IqcBill>("x", "Id")).ToList();
            // A single bill with any cycle inspection detail stops the whole merge.
            result.ForEach(p => {
                if (p.DetailList.Any(k => k.InspectionCategory == InspectionCategory.Cycle))
                    throw new ValidationException(
                        "单据{0}包含周期检项目，不支持合并单据。".L10nFormat(p.No));
            });
            // Validation and the merged values use the bills ordered by creation date, while the
            // clone copies the first bill in query order.
            var billList = result.OrderBy(p => p.CreateDate).ToList();
            MergeValidate(billList);
            var newConsignmentBill = new IqcBill();
            newConsignmentBill.Clone(result.FirstOrDefault());
            newConsignmentBill.GenerateId();
            newConsignmentBill.No = GetIqcBillNo();
            // Quantities add up: bills of 100 and 50 give a main bill of 150.
            newConsignmentBill.Qty = billList.Sum(p => p.Qty);
            // Empty batch numbers are skipped and duplicates removed: "A", "", "A", "B" join to
            // "A,B"; Lot, PoNo and AsnNo follow the same rule.
            newConsignmentBill.BatchNo = string.Join(",",
                billList.Where(p => p.BatchNo.IsNotEmpty()).Select(p => p.BatchNo).Distinct());
            newConsignmentBill.Lot = string.Join(",",
                billList.Where(p => p.Lot.IsNotEmpty()).Select(p => p.Lot).Distinct());
            // Single-source references (PO, ASN, ASN detail ids) are cleared because the main bill
            // stands for several source bills.
            newConsignmentBill.PoId = null;
            newConsignmentBill.PoNo = string.Join(",",
                billList.Where(p => p.PoNo.IsNotEmpty()).Select(p => p.PoNo).Distinct());
            newConsignmentBill.AsnId = null;
            newConsignmentBill.AsnNo = string.Join(",",
                billList.Where(p => p.AsnNo.IsNotEmpty()).Select(p => p.AsnNo).Distinct());
            newConsignmentBill.AsnDetailId = null;
            newConsignmentBill.IsUrgent = billList.Any(p => p.IsUrgent);
            // Standard ids and versions are cleared on the main bill rather than copied from the
            // clone source.
            newConsignmentBill.ItemStandardId = null;
            newConsignmentBill.ProductStandardVer = null;

            newConsignmentBill.CategoryStandardId = null;
            newConsignmentBill.CategoryStandardVer = null;
            newConsignmentBill.MergeState = MergeState.MainBill;
            newConsignmentBill.InspectionStatus = InspectionStatus.Created;
            newConsignmentBill.MergeState = MergeState.MainBill;

            newConsignmentBill.PersistenceStatus = PersistenceStatus.New;
            // Saving the main bill and marking the sources share one scope; Complete is reached
            // only if both steps finish without throwing.
            using (var scope = DbAccesserFactory.TransactionScope(IqcEntityDataProvider.ConnectionStringName,
                IsolationLevel.Unspecified)) {
                RepositoryFactory.Save(newConsignmentBill);
                MergeMethod(billList, newConsignmentBill);
                scope.Complete();
            }

            return newConsignmentBill;
        }

        /// <summary>
        /// 处理合并单据逻辑
        /// </summary>
        public virtual void MergeMethod(List<IqcBill> data, IqcBill tempEntity) {
            using (var scope = DbAccesserFactory.TransactionScope(IqcEntityDataProvider.ConnectionStringName,
                IsolationLevel.Unspecified)) {
                // Each source bill points to the main bill through MasterBillId and is flagged as
                // a merged slave.
                foreach (var iqcBill in data) {
                    iqcBill.MasterBillId = tempEntity.Id;
                    iqcBill.IsMerge = true;
                    iqcBill.MergeState = MergeState.SlaveBill;
                    RepositoryFactory.Save(iqcBill);
                }

                scope.Complete();
            }
        }

        public virtual EntityList<IqcValue> GetIqcValueList(double billId) {
            // Values are joined through their detail to the bill, keeping only those whose detail
            // is tagged Out.
            return Query<IqcValue>().Join<IqcBillDetail>((v, d) => v.IqcBillDetailId == d.Id)
                .Join<IqcBillDetail, IqcBill>((d, b) => d.IqcBillId == b.Id && b.Id == billId)
                .Where<IqcBillDetail>((v, d) => d.CheckTag == CheckTag.Out)
                .ToList();
        }

        public virtual EntityList<IqcBillDetail> GetDetailList(IList<IqcBillDetail> list)
        {
            var iqcBillDetails = new EntityList<IqcBillDetail>();

            // 获取明细相关不良集
            var ids = GetDefectIds(list);
            var defects = AppRuntime.Service.Resolve<DefectController>().GetDefectList(ids);
            foreach (var detail in list)
            {
                if (!detail.DefectCodes.IsNullOrEmpty())
                {
                    var codes = new List<string>();
                    codes.AddRange(detail.DefectCodes.Split(','));
                    // Each id is matched against the defect Id as a string, and ids with no defect
                    // are dropped: "12,15" with only 12 found yields just 12's code.
                    var newDetails = codes?.Select(p => defects.FirstOrDefault(k => k.Id.ToString() == p))
                        .Where(p => p != null);
                    // Codes and descriptions are joined in the same order, so positions
                    // correspond.
                    detail.JoinDefectCodes = string.Join(",", newDetails?.Select(p => p.Code));
                    detail.JoinDefectCodeDescriptions = string.Join(",", newDetails?.Select(p => p.Description));
                    // For submitted bills, check values that fail MatchInspectValueResult are
                    // listed; if there are none, JoinCheckValues is left as it was.
                    if (detail.IqcBill.InspectionStatus == InspectionStatus.Submitted)
                    {
                        var test = detail.ValueList
                            .Where(p => p.CheckValue.HasValue
                                        && !MatchInspectValueResult(p.CheckValue, detail)).Select(p => p.CheckValue)
                            .ToList();
                        if (test.Count > 0)
                            detail.JoinCheckValues = string.Join(",", test);
                    }
                }

                // Every detail is returned, including those without defect codes, which stay
                // unchanged.
                iqcBillDetails.Add(detail);
            }
            return iqcBillDetails;
        }

        private List<double> GetDefectIds(IList<IqcBillDetail> details)
        {
            List<string> result = new List<string>();
            if (details != null && details.Count > 0)
            {
                foreach (var detail in details)
                {
                    if (detail == null || detail.DefectCodes.IsNullOrEmpty())
                        continue;
                    var spearArray = detail.DefectCodes.Split(',');
                    // Union drops repeats across details: "3,4" and "4,5" give 3, 4 and 5.
                    result = result.Union(spearArray).ToList();
                }
            }

            List<double> convertResult = result.ConvertAll(p => Convert.ToDouble(p));
            return convertResult;
        }

        /// <summary>
        ///     获取点检详细
        /// </summary>
        public virtual EntityList<IqcBillDetail> GetViewInspBillDetails(IqcBill bill) {
            // The details are copied into a plain list before enrichment.
            var newDetails = bill.DetailList.ToList();

            var iqcBillDetails = GetDetailList(newDetails);

            return iqcBillDetails;
        }

        public virtual EntityList<IqcBillDetail> GetWritingReportDetails(
            List<IqcBillDetail> list) {
            var result = GetDetailList(list);
            // The total count is set to the full result size because the list is not paged.
            result.SetTotalCount(result.Count);
            return result;
        }

        protected override IList<InspectionStandardDetailBase> GetStandardDetails(BillBase bill) {
            var standardDetailList = new List<InspectionStandardRecurDetailBase>();

            var iqcBill = bill as IqcBill;
            // Assertion fails for any bill that is not an IqcBill.
            Check.AssertNotNull(iqcBill, "单据不是来料检验单据类型。" );
            if (iqcBill.ItemStandardId.HasValue) {
                // A detail applies if it starts no later than the last millisecond of today and
                // ends today or later, or has no end.
                var detail = Query<ItemInspectionStandardDetail>()
                    .Where(
                        a => a.ItemInspectionId == iqcBill.ItemStandardId && a.InspectionModeId == iqcBill.InspectionModeId
                                                                          && a.EffectiveStartTime <=
                                                                          DateTime.Today.AddDays(1).AddMilliseconds(-1)
                                                                          && (a.EffectiveEndTime >= DateTime.Today ||
                                                                              a.EffectiveEndTime == null)).ToList();
                standardDetailList.AddRange(detail);
            }

            if (iqcBill.CategoryStandardId.HasValue) {
                var categoryDetails = Query<CategoryInspectionDetail>()
                    .Where(
                        a => a.CategoryInspectionId == iqcBill.CategoryStandardId &&
                             a.InspectionModeId == iqcBill.InspectionModeId
                             && a.EffectiveStartTime <=
                             DateTime.Today.AddDays(1).AddMilliseconds(-1)
                             && (a.EffectiveEndTime >= DateTime.Today ||
                                 a.EffectiveEndTime == null)).ToList();
                // Category details are skipped when an item detail has the same Name and CheckTag,
                // so item standards take precedence.
                standardDetailList.AddRange(categoryDetails.Where(cate => !standardDetailList.Any(stand =>
                    stand.Name == cate.Name && stand.CheckTag == cate.CheckTag)));
            }
            // Cycle items are filtered only when at least one is present.
            if (standardDetailList.Any(p => p.InspectionCategory == InspectionCategory.Cycle)) 
                SetRecurDetails(standardDetailList, iqcBill);
            return standardDetailList.ToList<InspectionStandardDetailBase>();
        }

        private void SetRecurDetails(List<InspectionStandardRecurDetailBase> standardDetailList, IqcBill bill) {
            // Iterating backward lets RemoveAt run without shifting the indices still to be
            // visited.
            for (var i = standardDetailList.Count - 1; i >= 0; i--) {
                var detail = standardDetailList[i];
                if (detail.InspectionCategory == InspectionCategory.Cycle && !IsLoadRecurDetail(detail, bill)) {
                    standardDetailList.RemoveAt(i);
                }
            }
        }
    }
}
