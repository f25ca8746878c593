/*
 * Submits shipping inspection bills and lists them for query screens. SumbitBill runs one
 * transaction. It reloads and checks the stored bill, then merges stored details and values into
 * the incoming copy with GetAllBillInfo. It then stamps times, inspector and status, saves, and
 * feeds child bills, report counters and defect rows. Pass results go to IProductInsp, while
 * NotPass results raise a PDCA report inside the transaction and start the failed-audit workflow
 * after commit. The listing query adds optional criteria filters, and for users in inspection
 * groups it joins through item categories so that only bills in their groups' categories appear.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.InspectionGroups;
using CYVIVO.Items;
using CYVIVO.Items.Items;
using CYVIVO.Common;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Core.Inspections;
using CYVIVO.QMS.ApiInterface;
using CYVIVO.QMS.Reports;
using CYVIVO.Services;
using CYVIVO.Warehouses;
using CYVIVO.OQC.Reports;
using CYVIVO.Defects;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.EventMessages.Inspection;
using CYVIVO.EventMessages.PDCA;
using CYVIVO.Core;
using CYVIVO.Utils;

namespace CYVIVO.OQC.ShippingInspBills
{
    public partial class ShippingInspBillController : BillBaseController, IInspBillInterface
    {
        #region 查询
        /// <summary>
        /// Builds one filter per criteria field that is set, so an empty criteria object returns
        /// all bills, subject to the merge and group rules below; text fields match by substring
        /// and date ranges are inclusive at both ends.
        /// </summary>
        public virtual EntityList<ShippingInspBill> GetShippingInspBills(ShippingInspBillCriteria criteria, PagingInfo info)
        {
            if (criteria == null)
                throw new ArgumentNullException("criteria", "查询实体参数不能为空".L10N());
            IEntityQueryer<ShippingInspBill> query = Query<ShippingInspBill>();
            if (criteria.No.IsNotEmpty())
                query.Where(p => p.No.Contains(criteria.No));
            if (criteria.ReceiveRecordNo.IsNotEmpty())
                query.Where(p => p.ReceiveRecordNo.Contains(criteria.ReceiveRecordNo));
            if (criteria.WorkOrderId != null)
                query.Where(p => p.WorkOrderId == criteria.WorkOrderId);
            if (criteria.CustomerId != null)
                query.Where(p => p.CustomerId == criteria.CustomerId);
            if (criteria.EnterpriseId != null)
                query.Where(p => p.EnterpriseId == criteria.EnterpriseId);
            if (criteria.ResourceId != null)
                query.Where(p => p.ResourceId == criteria.ResourceId);
            if (criteria.ItemId != null)
                query.Where(p => p.ItemId == criteria.ItemId);
            if (criteria.BatchNo.IsNotEmpty())
                query.Where(p => p.BatchNo.Contains(criteria.BatchNo));
            if (criteria.ProductDate.BeginValue != null)
                query.Where(p => p.ProductDate >= criteria.ProductDate.BeginValue);
            if (criteria.ProductDate.EndValue != null)
                query.Where(p => p.ProductDate <= criteria.ProductDate.EndValue);
            if (criteria.InspectionStatus != null)
                query.Where(p => p.InspectionStatus == criteria.InspectionStatus);
            if (criteria.InspectionResult != null)
                query.Where(p => p.InspectionResult == criteria.InspectionResult);
            if (criteria.CreateDate.BeginValue != null)
                query.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue);
            if (criteria.CreateDate.EndValue != null)
                query.Where(p => p.CreateDate <= criteria.CreateDate.EndValue);

            // A criteria value of Merged selects rows whose stored MergeState is InMerging, not
            // Merged; any other value adds no MergeState filter here.
            if (criteria.MergeState != null)
            {
                if (criteria.MergeState == MergeState.NotMerged)
                {
                    query.Where(p => (int)p.MergeState == (int)MergeState.NotMerged);
                }
                if (criteria.MergeState == MergeState.Merged)
                {
                    query.Where(p => (int)p.MergeState == (int)MergeState.InMerging);
                }
            }
            //如果没有输入单号，且合并状态选择的已合并，则忽略合并单查询条件
            if ((criteria.No.IsNullOrEmpty()) && criteria.MergeState != MergeState.Merged)
            {
                query.Where(p => p.IsMerge == false);
            }
            if (criteria.InspectorId != null)
                query.Where(p => p.InspectorId == criteria.InspectorId);
            // The group restriction applies only when the current user belongs to at least one
            // inspection group; a user with no group rows gets no group filter.
            var userGroup = AppRuntime.Service.Resolve<InspectionGroupController>().GetInspectionGroups(AppRuntime.IdentityId);
            if (userGroup != null && userGroup.Count() > 0)
            {
                QueryByInspectionGroup(ref query, userGroup, InspectionType.Ship);
            }
            if (criteria.OrderInfoList != null && criteria.OrderInfoList.Count > 0)
                query.OrderBy(criteria.OrderInfoList);
            // Paging comes from info, and view properties are eager-loaded for display.
            return query.ToList(info, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 根据物料Id或客户Id获取出货检验单据
        /// </summary>
        /// <param name="id"></param>
        /// <param name="isItem"></param>
        /// <returns></returns>
        public virtual EntityList<ShippingInspBill> GetShippingInspBills(double id, Boolean isItem = true)
        {
            // When isItem is true, id is compared with ItemId, otherwise with CustomerId; no
            // paging or ordering is applied.
            IEntityQueryer<ShippingInspBill> query = Query<ShippingInspBill>();
            if (isItem)
                query.Where(p => p.ItemId == id);
            else
                query.Where(p => p.CustomerId == id);
            return query.ToList();
        }

        private void QueryByInspectionGroup(ref IEntityQueryer<ShippingInspBill> query, EntityList<InspectGroupUser> groupUsers, InspectionType inspType)
        {
            // Fails fast when none of the user's groups has the requested inspection type, because
            // the join below would then match no bills.
            var groups = groupUsers.Select(f => f.InspectionGroup).Where(g => g.InspectionType == inspType);
            if (groups != null && groups.Count() == 0)
                throw new ValidationException("未找到与当前用户关联的检验类型为[{0}]的检验组".L10nFormat(inspType.ToLabel()));
            // Walks bill to item, item to category relation, to category, to group-category link,
            // to group, to group user, and keeps bills whose item category belongs to a group of
            // this type that the current user is in.
            query.Join<Item>((bill, it) => bill.ItemId == it.Id)
                .Join<Item, ItemCategoryRelation>((it, icRelation) => it.Id == icRelation.ItemId)
                .Join<ItemCategoryRelation, ItemCategory>((icRelation, category) => icRelation.ItemCategoryId == category.Id)
                .Join<ItemCategory, InspectGroupItemCategory>((category, groupItemRelation) => category.Id == groupItemRelation.ItemCategoryId)
                .Join<InspectGroupItemCategory, InspectionGroup>((groupItemRelation, group) => groupItemRelation.InspectionGroupId == group.Id)
                .Join<InspectionGroup, InspectGroupUser>((group, groupUser) => group.Id == groupUser.InspectionGroupId)
                .Where<InspectGroupUser, InspectionGroup>((bill, groupUser, group) => groupUser.UsersId == AppRuntime.IdentityId && group.InspectionType == inspType);
        }

        #endregion

        #region 过账
        public virtual ShippingInspBill SumbitBill(ShippingInspBill bill)
        {
            // Saving the bill, child bills, report counters, defect rows and the PDCA report all
            // share this transaction, so a failure in any step rolls back the whole submit.
            using (var tran = DbAccesserFactory.TransactionScope(OqcEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                // The stored copy is read only for VerifyBill; the incoming bill is what gets
                // saved.
                var srcBill = RF.GetById<ShippingInspBill>(bill.Id, null);
                VerifyBill(srcBill);
                var repo = bill.GetRepository() as EntityRepository;
                MatchBillResult(bill);
                // Must run before the detail loop and the save, so that details and values present
                // only in the database are renumbered and kept rather than lost.
                bill = GetAllBillInfo(bill);
                // A start time already recorded is kept; only a missing one is filled, using the
                // database clock so it matches InspectDateEnd.
                if (bill.InspectDateBegin == null)
                    bill.InspectDateBegin = repo.GetDbTime();
                bill.InspectionStatus = InspectionStatus.Complete;
                bill.InspectDateEnd = repo.GetDbTime();
                bill.InspectorId = AppRuntime.IdentityId;
                RecordRuleStage(bill);
                // Runs before the null-result default below, so a bill with no result is treated
                // as passed and never gets a failed-list audit.
                if (bill.InspectionResult == InspectionResult.NotPass)
                {
                    KeyInspItemWarning(bill);
                    bill.FailedListAuditId = AddFailedListAudit(bill, null,bill.FactoryId);
                }
                //更新样本信息
                foreach (ShippingInspBillDetail detail in bill.DetailList)
                {
                    // Clearing the description when DefectQty is 0 stops text from being saved for
                    // a detail with no defects.
                    if (detail.DefectQty == 0)
                        detail.DefectDescription = null;
                    if (!detail.IsEnable)
                        continue;
                    // Existing values are forced to Modified so the save writes them back even if
                    // they were merged in unchanged from the stored copy.
                    foreach (ShippingInspVal val in detail.ValueList)
                    {
                        if (val.PersistenceStatus != PersistenceStatus.New)
                        {
                            val.PersistenceStatus = PersistenceStatus.Modified;
                        }
                    }
                }
                if (bill.InspectionResult == null)
                    bill.InspectionResult = InspectionResult.Pass;

                RepositoryFactory.Save(bill);
                // The child bills returned here decide which records BillInspSumitted reports.
                var childBills = SubmitChildBillsValue(bill);
                PrepareDataForReport(bill);
                if (bill.InspectionResult == InspectionResult.Pass)
                    BillInspSumitted(bill,childBills);
                UpdateRecurInspDetail(bill);
                // Must come after the save and before BillInspSubmitted, because the PDCA event
                // reads these DefectsInShipBillDtls rows back by bill Id.
                RecordDefectsToDetails(bill);
                if (bill.InspectionResult == InspectionResult.NotPass)
                {
                    BillInspSubmitted(bill);
                }
                tran.Complete();
            }
            // The workflow starts only after the transaction commits, so it sees the saved
            // failed-list audit; it does not run if the transaction throws.
            if (bill.InspectionResult == InspectionResult.NotPass)
            {
                StartFailedAuditWorkFlow(bill);
            }
            return bill;
        }

        private void VerifyBill(ShippingInspBill srcBill)
        {
            if (srcBill == null)
                throw new ValidationException("找不到该单据".L10N());
            // A bill that was merged into another bill can no longer be submitted on its own.
            if (srcBill?.MergeState == MergeState.Merged)
                throw new ValidationException("该单据已被合并,不可操作。".L10N());
        }

        /// <summary>
        /// 单据的检验数据
        /// </summary>
        /// <param name="bill">单据</param>
        /// 
        public virtual ShippingInspBill GetAllBillInfo(ShippingInspBill bill)
        {
            // Reloads the bill with its details and their values so that the stored state can be
            // merged into the caller's copy; if it is not found, the caller's copy is returned
            // unchanged.
            var srcBill = RF.GetById<ShippingInspBill>(bill.Id, new EagerLoadOptions().LoadWith(ShippingInspBill.DetailListProperty).LoadWith(ShippingInspBillDetail.ValueListProperty));
            if (srcBill == null)
                return bill;
            foreach (var billDetail in bill.DetailList)
            {
                // Only individual-check details get stored values merged in and their values
                // renumbered.
                if (billDetail.CheckTag != CheckTag.IndividualCheck)
                    continue;
                var srcBillDetail = srcBill.DetailList.FirstOrDefault(p => p.Id == billDetail.Id);
                if (srcBillDetail != null)
                {
                    // A stored value is added only if the incoming detail neither holds it nor
                    // lists it as deleted, so deletions made by the client still apply.
                    foreach (var srcValue in srcBillDetail.ValueList)
                        if (billDetail.ValueList.All(p => p.Id != srcValue.Id)
                            && billDetail.ValueList.DeletedList.All(p => Convert.ToDouble(p.GetId()) != srcValue.Id))
                            billDetail.ValueList.Add(srcValue);
                }
                // Renumbers values densely by their current order; for example, indexes 3, 5 and 9
                // become 1, 2 and 3.
                var sortedValueList = billDetail.ValueList.ToList();
                sortedValueList.Sort((x, y) => x.Index.CompareTo(y.Index));
                for (int i = 0; i < sortedValueList.Count; i++)
                {
                    sortedValueList[i].Index = i + 1;
                }
            }
            // Stored details missing from the incoming bill are added back unless the client
            // deleted them, using the same rule as for values.
            foreach (var srcBillDetail in srcBill.DetailList)
            {
                if (bill.DetailList.All(x => x.Id != srcBillDetail.Id)
                    && bill.DetailList.DeletedList.All(x => Convert.ToDouble(x.GetId()) != srcBillDetail.Id))
                    bill.DetailList.Add(srcBillDetail);
            }
            return bill;
        }

        #region 将单据缺陷记录到缺陷明细
        private void RecordDefectsToDetails(ShippingInspBill bill)
        {
            foreach (ShippingInspBillDetail detail in bill.DetailList)
            {
                if (detail.DefectCodes.IsNotEmpty())
                {
                    // InspectDateEnd is set by SumbitBill before this runs, so Value is present;
                    // every defect row of the bill shares its date parts.
                    int year = bill.InspectDateEnd.Value.Year;
                    int month = bill.InspectDateEnd.Value.Month;
                    int day = bill.InspectDateEnd.Value.Day;
                    int week = GetWeekOfYear(bill.InspectDateEnd.Value);
                    DateTime inspDate = bill.InspectDateEnd.Value.Date;
                    string[] strList = detail.DefectCodes.Split(new char[] { ',' });
                    foreach (string str in strList)
                    {
                        double defectId = Convert.ToDouble(str);
                        DefectsInShipBillDtls defect = new DefectsInShipBillDtls();
                        defect.GenerateId();
                        defect.Year = year;
                        defect.Month = month;
                        defect.Day = day;
                        defect.Week = week;
                        defect.InspectionDate = inspDate;
                        defect.BillId = bill.Id;
                        defect.ItemId = bill.ItemId;
                        defect.CustomerId = bill.CustomerId;
                        defect.WorkShopId = bill.EnterpriseId;
                        defect.BillDetailId = detail.Id;
                        defect.DefectId = defectId;
                        RepositoryFactory.Save(defect);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// 不合格单据生成PDCA报告
        /// </summary>
        /// <param name="bill"></param>
        private void BillInspSubmitted(ShippingInspBill bill)
        {
            var pdcaEvent = CreatePdcaReportSubmittedEvent(bill);
            AppRuntime.Service.Resolve<ICreatePdcaReportEvent>().GeneratePdcaReport(pdcaEvent);
        }

        private CreatePdcaReportEvent CreatePdcaReportSubmittedEvent(ShippingInspBill bill)
        {
            // Distinct keeps one Defect per Id even when several details of the bill recorded the
            // same defect.
            var defects = Query<Defect>()
                .Join<Defect, DefectsInShipBillDtls>((it, p) => it.Id == p.DefectId && p.BillId == bill.Id)
                .Distinct()
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            // Location fields are copied onto the event after the shared builder runs, so these
            // values are the ones it carries.
            var pdcaEvent = CreatePdcaEventInfo(bill, defects);
            pdcaEvent.CustomerId = bill.CustomerId;
            pdcaEvent.FactoryId = bill.FactoryId;
            pdcaEvent.WorkShopId = bill.EnterpriseId;
            pdcaEvent.LineId = bill.ResourceId;
            pdcaEvent.WorkGroupId = bill.WorkGroupId;
            return pdcaEvent;
        }

        public virtual void BillInspSumitted(ShippingInspBill bill,EntityList<ShippingInspBill> childBill)
        {
            List<ShippingBillSubmittedEvent> events=new List<ShippingBillSubmittedEvent>();
            // With no child bills the bill reports for itself, and only if it has an InspLogId;
            // otherwise each child with an InspLogId reports and the parent is skipped.
            if (childBill.Count == 0)
            {
                if (bill.InspLogId == null)
                    return;
                events.Add(CreateBillInspSubmittedEvent(bill));
            }
            else
            {
                childBill.ForEach(e =>
                {
                    if (e.InspLogId == null)
                        return;
                    events.Add(CreateBillInspSubmittedEvent(e));
                });
            }
            // Reached even when every child lacks an InspLogId, in which case the list passed is
            // empty.
            AppRuntime.Service.Resolve<IProductInsp>().UpdateInspResult(events);
        }

        private ShippingBillSubmittedEvent CreateBillInspSubmittedEvent(ShippingInspBill bill)
        {
            // The casts need InspectDateEnd, InspLogId and InspectionResult to be set; the caller
            // checks InspLogId first, and SumbitBill sets the others on the main bill.
            var evt = new ShippingBillSubmittedEvent()
            {
                InspectDate = (DateTime)bill.InspectDateEnd,
                InspLogId = (double)bill.InspLogId,
                Result = (InspectionResult)bill.InspectionResult,
                CheckNo = bill.No,
                ProcessMode = bill.FailedListAudit == null ? null : EnumViewModel.EnumToLabel(bill.FailedListAudit.ProcessMode),
                Remark = bill.FailedListAudit?.Memo,
                InspectorId = bill.InspectorId ?? AppRuntime.IdentityId,
                SampleList = new List<ProductSample>(),
                DefectIds = GetDefectIds(bill.DetailList.ToList())
            };
            return evt;
        }

        /// <summary>
        /// 统计检验报表，记录检验批次数
        /// </summary>
        /// <param name="bill"></param>
        private void PrepareDataForReport(ShippingInspBill bill)
        {
            //查询单据物料所属的质量类别
            ItemCategoryRelation cateRelation = AppRuntime.Service.Resolve<ItemController>().GetQualityCategory(bill.ItemId, CategoryType.Quality);
            // The counter record is keyed by bill, quality category, today's date and customer;
            // the code needs the item to have a quality category and the bill a ResourceId,
            // because both are read through Value.
            PrepareDataForShipBillReport report = AppRuntime.Service.Resolve<OqcBillReportController>().GetReportRecord(bill, cateRelation.ItemCategoryId.Value, DateTime.Today, bill.CustomerId);
            // When no record exists for this key one is created and saved before WriteReportData
            // fills it; otherwise the existing record is updated in place.
            if (report == null)
            {
                PrepareDataForShipBillReport record = new PrepareDataForShipBillReport();
                record.ItemId = bill.ItemId;
                record.ItemCategoryId = cateRelation.ItemCategoryId.Value;
                record.LineId = bill.ResourceId.Value;
                record.CustomerId = bill.CustomerId;
                RepositoryFactory.Save(record);
                WriteReportData(bill, record);
            }
            else
                UpdateReportData(bill, report);

        }
        #endregion
    }
}
