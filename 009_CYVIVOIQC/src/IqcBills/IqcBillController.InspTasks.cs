/*
 * Builds the pending-task queries and counts for incoming inspection bills, lists bills for the
 * current identity's IQC inspection groups, and records decisions on failed audits.
 * GetIqcBillQueryer produces the shared base query of pending, unmerged bills. The urgent, waiting
 * and overtime counters each start from it, and GetInspectionTasks calls all three with no date
 * bounds. QueryIqcBills applies criteria filters and limits results to items linked to the
 * identity's IQC groups. SubmitFailedAuditList saves the audit decision and may fire an audit
 * event and create a pick bill, all inside one transaction.
 */
using CYVIVO.Common;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.IQC.Common;
using CYVIVO.IQC.IqcEvents;
using CYVIVO.IQC.IqcPickBills;
using CYVIVO.QMS.ApiInterface;
using CYVIVO.QMS.ApiModel;
using CYVIVO.QMS.AuditFailedList;
using CYVIVO.QMS.Common;
using CYVIVO.Resources.Employees;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using CYVIVO.Core.Common;
using CYVIVO.CSM;
using CYVIVO.EventMessages;
using CYVIVO.Items;
using CYVIVO.QMS.StdInspectionTimeSettings.ViewModels;
using CYVIVO.QMS.InspectionGroups;
using CYVIVO.QMS.StdInspectionTimeSettings;
using CYVIVO.IQC.Reports;
using CYVIVO.Resources.Reports;
using CYVIVO.Warehouses;

namespace CYVIVO.IQC.IqcBills
{
    public partial class IqcBillController : BillController,IInspBillInterface
    {
        /// <summary>
        /// The Where results are never reassigned, so each call appends a condition to the same
        /// queryer, and the conditions combine with AND. Filters whose query-info value is null or
        /// empty are skipped.
        /// </summary>
        protected virtual IEntityQueryer<IqcBill> GetIqcBillQueryer(InspBillQueryInfo queryInfo)
        {
            if (queryInfo == null) throw new ArgumentNullException("queryInfo");

            // In the pending filter below, && binds tighter than ||. A bill passes if it is
            // NotInspect, or if it is InspectOff and not yet confirmed as passed.
            var query = this.Query<IqcBill>();
            //待校验状态
            query.Where(p => p.InspectionStatus == InspectionStatus.NotInspect || p.InspectionStatus == InspectionStatus.InspectOff && !p.IsConfirmPass);
            //如果是已合并的单据，点击页面的待检验的任务不显示
            query.Where(p => p.MergeState != MergeState.merged);
            if (queryInfo.InspStatus.HasValue)
            {
                // This is ANDed with the pending filter, so asking for any status other than
                // NotInspect or InspectOff returns no rows.
                query.Where(p => p.InspectionStatus == (InspectionStatus)queryInfo.InspStatus);
            }
            if (queryInfo.IsUrgent.HasValue)
                query.Where(p => p.IsUrgent == queryInfo.IsUrgent);

            // With a null list, ?. yields null and the comparison is false, so a null or empty
            // supplier list adds no filter. The contains expression is built by property name, so
            // "SupplierId" must match the entity property exactly.
            if (queryInfo.SupplierIds?.Count() > 0)
            {
                var suppExp = ExpressionEx.CreateContainsExpression<IqcBill>(
                    queryInfo.SupplierIds, "x", "SupplierId");
                query.Where(suppExp);
            }

            if (queryInfo.ItemIds?.Count() > 0)
            {
                var itemExp = ExpressionEx.CreateContainsExpression<IqcBill>(
                    queryInfo.ItemIds, "x", "ItemId");
                query.Where(itemExp);
            }

            if (queryInfo.QueryDateType.HasValue)
            {
                DateTime startTime;
                DateTime endTime;
                // The helper turns the date-type enum into a start and end time, and both bounds
                // are inclusive here.
                QmsCommonHelper.GetBetweenTime(queryInfo.QueryDateType.Value,
                    out startTime, out endTime);
                query.Where(p => p.CreateDate >= startTime && p.CreateDate <= endTime);
            }

            if (queryInfo.Keyword.IsNotEmpty())
            {
                //单号关键字查询(送货单号/单号)
                query.Where(p => p.AsnNo.Contains("%" + queryInfo.Keyword + "%") || p.No.Contains("%" + queryInfo.Keyword + "%"));
            }
            if (queryInfo.InspGroupId.HasValue)
            {
                // The join chain is added to this same queryer. GetOtTaskCount relies on the
                // ItemCategoryRelation join already being present when a group id is set.
                QueryByInspectionGroup(ref query, queryInfo.InspGroupId.Value);
            }
            return query;
        }

        /// <summary>
        /// Walks from the bill to its item, then to the item's category relations, the categories,
        /// the group-to-category links and the group, and keeps rows whose group matches groupId.
        /// Join mutates the queryer, so callers see the joins after this returns.
        /// </summary>
        protected virtual void QueryByInspectionGroup(ref IEntityQueryer<IqcBill> query, double groupId)
        {
            query.Join<Item>((bill, it) => bill.ItemId == it.Id)
                .Join<Item, ItemCategoryRelation>((it, icRelation) => it.Id == icRelation.ItemId)
                .Join<ItemCategoryRelation, ItemCategory>((icRelation, category) => icRelation.ItemCategoryId == category.Id)
                .Join<ItemCategory, InspectGroupItemCategory>((category, groupItemRelation) => category.Id == groupItemRelation.ItemCategoryId)
                .Join<InspectGroupItemCategory, InspectionGroup>((groupItemRelation, group) => groupItemRelation.InspectionGroupId == group.Id)
                .Where<InspectionGroup>((bill, group) => group.Id == groupId);
        }

        //图片保存
        public virtual EntityList<IqcBillDefectPic> SaveDefectPicRelation(AttachmentInfoList attachmentList, EntityList<IqcAttachment> list)
        {
            EntityList<IqcBillDefectPic> defectPicList = new EntityList<IqcBillDefectPic>();
            EntityRepository repo = RepositoryFactory.Find<IqcBillDefectPic>();
            // Pairs the i-th attachment info with the i-th saved attachment by position. The loop
            // runs over list, so AttachmentList must hold at least as many entries or indexing
            // throws. An empty list saves nothing and returns an empty result.
            for (int i = 0; i < list.Count(); i++)
            {
                var attachInfo = attachmentList.AttachmentList[i];
                var attachm = list[i];
                IqcBillDefectPic model = repo.New() as IqcBillDefectPic;
                model.DefectId = attachInfo.DefectId;
                model.PictureId = attachm.Id;
                model.DetailId = attachInfo.DetailId;
                defectPicList.Add(model);
            }
            if (defectPicList != null && defectPicList.Count() > 0)
                RepositoryFactory.Save(defectPicList);
            return defectPicList;
        }

        private decimal PercentRound(decimal percent)
        {
            // Converts a fraction to a percent with one decimal, rounding midpoints away from
            // zero. For example, 0.12345 becomes 12.345 and rounds to 12.3, while 0.1235 becomes
            // 12.35 and rounds to 12.4.
            return Math.Round(percent * (decimal)100, 1, MidpointRounding.AwayFromZero);
        }

        private IEntityQueryer<PrepareDataForIqcBillReport> QueryForBillReport()
        {
            return this.Query<PrepareDataForIqcBillReport>();
        }
   
        /// <summary>
        /// Every branch reassigns the result, so it is true only when a standard time matches the
        /// category id, that entry has configured hours, and currentTime is strictly after
        /// createDate plus those hours. A missing id, no match, or no configured hours all give
        /// false. Example: created at 08:00 with 4 hours configured gives false at exactly 12:00
        /// and true at 12:30. With duplicate category entries, only the first is used.
        /// </summary>
        public virtual bool IsInspTimeOut(double? id, DateTime currentTime, DateTime createDate, EntityList<StdInspectionTimeViewModel> stdInspTimeList)
        {
            bool isTimeOut = true;
            if (!id.HasValue)
                return false;
            var stdInspTime = stdInspTimeList.FirstOrDefault(p => p.QualityCategoryId == id.Value);
            if (stdInspTime != null)
            {
                if (stdInspTime.ConfigInspetionTime.HasValue)
                {
                    if (currentTime > createDate.AddHours(Convert.ToDouble(stdInspTime.ConfigInspetionTime.Value)))
                    {
                        isTimeOut = true;
                    }
                    else
                    {
                        isTimeOut = false;                      
                    }
                }
                else
                {
                    isTimeOut = false;
                }
            }
            else
            {
                isTimeOut = false;
            }
               
            return isTimeOut;
        }

        /// <summary>
        /// Counts urgent pending bills. When dateStart is given it is inclusive, and when dateEnd
        /// is given it is exclusive.
        /// </summary>
        public virtual int GetUrgentBillCount(InspectionGroup group,
            DateTime? dateStart,
            DateTime? dateEnd)
        {
            var count = 0;

            InspBillQueryInfo queryInfo = new InspBillQueryInfo
            {
                InspGroupId = group.Id,
                IsUrgent = true,
            };

            // An unsaved group, or one whose id no longer exists, drops the group filter, so the
            // count then spans bills of every group.
            if (group.IsNew ||
                RF.GetById<InspectionGroup>(group.Id) == null)
                queryInfo.InspGroupId = null;

            var query = this.GetIqcBillQueryer(queryInfo);
            if (dateStart.HasValue)
                query.Where(p => p.CreateDate >= dateStart.Value);
            if (dateEnd.HasValue)
                query.Where(p => p.CreateDate < dateEnd.Value);

            count = query.Count();

            return count;
        }

        /// <summary>
        /// The NotInspect filter below narrows the base query, so InspectOff bills are left out of
        /// this count.
        /// </summary>
        public virtual int GetWaitingCount(InspectionGroup group,
            DateTime? dateStart,
            DateTime? dateEnd)
        {
            var count = 0;
            InspBillQueryInfo queryInfo = new InspBillQueryInfo
            {
                InspGroupId = group.Id,
            };

            if (group.IsNew ||
                RF.GetById<InspectionGroup>(group.Id) == null)
                queryInfo.InspGroupId = null;

            var query = this.GetIqcBillQueryer(queryInfo)
                     .Where(p => p.InspectionStatus == InspectionStatus.NotInspect);
            if (dateStart.HasValue)
                query.Where(p => p.CreateDate >= dateStart.Value);
            if (dateEnd.HasValue)
                query.Where(p => p.CreateDate < dateEnd.Value);

            count = query.Count();
            //新增待检验的审核退回任务数量 
            var failedListAuditController =
                AppRuntime.Service.Resolve<FailedListAuditController>();
            // The audit-returned task count is fetched with no arguments, so neither the group nor
            // the date bounds restrict it, and it is added on top of the bill count.
            var failedListAuditCount = failedListAuditController.GetFailedListAuditTaskCount();
            count += failedListAuditCount;
            return count;
        }

        /// <summary>
        /// Counts pending NotInspect bills whose standard inspection time has elapsed, using the
        /// database clock read through the group's repository.
        /// </summary>
        public virtual int GetOtTaskCount(InspectionGroup group,
            DateTime? dateStart,
            DateTime? dateEnd)
        {
            var count = 0;
            InspBillQueryInfo queryInfo = new InspBillQueryInfo
            {
                InspGroupId = group.Id,
            };
            if (group.IsNew ||
                RF.GetById<InspectionGroup>(group.Id) == null)
                queryInfo.InspGroupId = null;

            var query = this.GetIqcBillQueryer(queryInfo)
                     .Where(p => p.InspectionStatus == InspectionStatus.NotInspect);
            var helper = group.GetRepository() as EntityRepository;
            var nowTime = helper.GetDbTime();
            // Without a group id, the base query has no Item or ItemCategoryRelation joins, so
            // they are added here before joining the standard times that the next step needs.
            if (queryInfo.InspGroupId == null)
            {
                query.Join<Item>((bill, item) => bill.ItemId == item.Id)
                    .Join<Item, ItemCategoryRelation>((item, itemRelation) =>
                    item.Id == itemRelation.ItemId);
            }
            query.Join<ItemCategoryRelation, StandardInspectionTime>(
                (itemRelation, inspTime) =>
                    itemRelation.ItemCategoryId == inspTime.QualityCategoryId);
            if (dateStart.HasValue)
                query.Where(p => p.CreateDate >= dateStart.Value);
            if (dateEnd.HasValue)
                query.Where(p => p.CreateDate < dateEnd.Value);
            // The join keeps only bills whose item category has a StandardInspectionTime row. The
            // projection carries the bill id, creation time and configured hours into memory for
            // the overdue check.
            var list = query.Select<StandardInspectionTime>(
                (bill, inspTime) => new
                {
                    BillId = bill.Id,
                    CreateTime = bill.CreateDate,
                    InspStdTime = inspTime.ConfigInspetionTime
                }).ToList<BillInspTimeModel>();
            // A bill is overdue when creation time plus its hours is earlier than the database
            // time, and null hours count as 0. Example: created at 09:00 with 8 hours, checked at
            // 18:00, gives 17:00 < 18:00, so it is counted. The result counts rows of this list.
            var otTaskList = list.Where(p => p.CreateTime.AddHours(
                (double)(p.InspStdTime ?? 0)) < nowTime);
            count = otTaskList.Count();
            return count;

        }

        public InspTaskInfo GetInspectionTasks(InspTaskQueryInfo queryInfo)
        {
            // An unknown group id falls back to a new, unsaved IQC group. Because the group is
            // new, the count methods drop the group filter and count across all groups. A group of
            // any other inspection type returns null.
            var group = RF.GetById<InspectionGroup>(queryInfo.InspGroupId);
            if (group == null)
                group = new InspectionGroup() { InspectionType = Core.Inspections.InspectionType.IQC };


            if (group.InspectionType == Core.Inspections.InspectionType.IQC)
            {
                InspTaskInfo result = new InspTaskInfo();
                DateTime? start = null;
                DateTime? end = null;
                result.UrgentTaskCount = this.GetUrgentBillCount(group, start, end);
                result.OtTaskCount = this.GetOtTaskCount(group, start, end);
                result.WaitingTaskCount = this.GetWaitingCount(group, start, end);
                return result;
            }
            return null;
        }


        /// <summary>
        /// The filters are ANDed together. ItemId and SupplierId filters apply only to values above
        /// 0, because a null nullable compares as false.
        /// </summary>
        public virtual EntityList<IqcBill> QueryIqcBills(IqcBillCriteria criteria, double userId)
        {
            if (criteria == null) throw new ArgumentNullException("criteria");

            var query = this.Query<IqcBill>();

            List<double> itemIds = new List<double>();

            if (criteria.No.IsNotEmpty())
                query.Where(p => p.No.Contains(criteria.No));

            if (criteria.AsnNo.IsNotEmpty())
                query.Where(p => p.AsnNo.Contains(criteria.AsnNo));

            if (criteria.ItemId > 0)
            {
                query.Where(p => p.ItemId == criteria.ItemId);
                // The criteria item is also added to the id list, so the later group item filter
                // cannot exclude it on its own. The combined result is still limited to this item
                // by the equality filter above.
                itemIds.Add(criteria.ItemId.Value);
            }

            if (criteria.SupplierId > 0)
                query.Where(p => p.SupplierId == criteria.SupplierId);
            if (criteria.InspectionStatus != null)
                query.Where(p => p.InspectionStatus == criteria.InspectionStatus);
            if (criteria.Result != null)
                query.Where(p => p.InspectionResult == criteria.Result);
            if (criteria.InspCharacteristics != null)
                query.Where(p => p.InspectionCharacteristics == criteria.InspCharacteristics);
            if (criteria.CreateDate.BeginValue.HasValue)
                query.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue);
            if (criteria.CreateDate.EndValue.HasValue)
                query.Where(p => p.CreateDate <= criteria.CreateDate.EndValue);
            if (criteria.IsAdditionalReport.HasValue)
                query.Where(p => p.IsAdditionalReport == criteria.IsAdditionalReport);
            if (criteria.IsUrgent.HasValue)
                query.Where(p => p.IsUrgent == criteria.IsUrgent);
            // Only none and Parent are handled. Parent maps to bills in the merged state, and any
            // other value adds no merge filter here.
            if (criteria.MergeState != null)
            {
                if (criteria.MergeState == MergeState.none)
                    query.Where(p => p.MergeState == MergeState.none);
                if (criteria.MergeState == MergeState.Parent)
                    query.Where(p => p.MergeState == MergeState.merged);
            }
            //如果单号为空且合并审核状态不是显示已合并审核，就去掉子单，只显示父单。
            if (criteria.No.IsNullOrEmpty() && criteria.MergeState != MergeState.Parent)
                query.Where(p => p.IsMerge == false);
            var groupService = AppRuntime.Service.Resolve<InspectionGroupController>();
            // The groups come from AppRuntime.IdentityId and are reduced to IQC groups. If none
            // remain, no item restriction is applied at all.
            var groupList = groupService.GetInspectionGroups(AppRuntime.IdentityId);
            groupList = groupList.Where(p => p.InspectionGroup.InspectionType == Core.Inspections.InspectionType.IQC).AsEntityList();
            if (groupList != null && groupList.Count() > 0)
            {
                var itemIdList = groupService.GetGroupLinkItemIds(groupList);
                itemIds.AddRange(itemIdList);
                if (itemIds.Count > 0)
                {
                    var itemIdExpressionByContains = ExpressionEx.CreateContainsExpression<IqcBill>(
                        itemIds, "x", "ItemId");
                    query.Where(itemIdExpressionByContains);
                }
            }

            if (criteria.OrderInfoList != null && criteria.OrderInfoList.Count > 0)
                query.OrderBy(criteria.OrderInfoList);
            // Ordering is applied only when order info is supplied. Paging comes from the
            // criteria, and view properties are loaded eagerly with the page.
            var bills = query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());

            return bills;
        }

        public virtual IqcBill SubmitFailedAuditList(IqcBill bill, FailedListAudit failedAudit)
        {
            //校验仓库长官权限
            AppRuntime.Service.Resolve<EmployeeAuthController>().CheckEmployeeAuth(AppRuntime.IdentityId, bill.WarehouseId, null);

            using (var stx = DbAccesserFactory.TransactionScope(IqcEntityDataProvider.ConnectionStringName))
            {
                // Existing audits are set to Modified so the save below writes the new decision
                // fields, while new audits keep New.
                if (failedAudit.PersistenceStatus != PersistenceStatus.New)
                    failedAudit.PersistenceStatus = PersistenceStatus.Modified;
                failedAudit.AudittingState = AudittingState.Completed;
                // The decision date comes from the database time rather than the local clock.
                failedAudit.DecisionDate = ((EntityRepository)failedAudit.GetRepository()).GetDbTime(); ;
                failedAudit.DecisionPenson = RF.GetById<Employee>(AppRuntime.IdentityId);
                RepositoryFactory.Save(failedAudit);

                // Because && binds tighter than ||, the audit event fires when the bill itself has
                // a receive record, or when any child bill has one.
                if (bill.ReceiveRecordId != null || bill.IqcChildBillList.Count > 0 &&
                    bill.IqcChildBillList.Any(p => p.ReceiveRecordId != null))
                {
                    AppRuntime.Service.Resolve<IqcBillEventsController>().SubmitAuditMethod(bill);
                }

                if (failedAudit.ProcessMode != null && failedAudit.ProcessMode == ProcessMode.ByInstruction)
                {
                    // Handling by instruction creates a pick bill for the whole bill quantity,
                    // saved in the same transaction.
                    var iqcPickBill = this.CreateIqcPickBill(bill);
                    RepositoryFactory.Save(iqcPickBill);
                }


                // Complete is the last step, so it is reached only after every save and the event
                // call above succeed.
                stx.Complete();
            }
            return bill;
        }
        /// <summary>
        /// Builds an unsaved pick bill copied from the IQC bill, and the caller saves it. A null
        /// Qty becomes 0 for both Qty and ToPickQty, the lot becomes the batch number, and the
        /// picked, pass and fail counters start at 0 with the status ToPick.
        /// </summary>
        private IqcPickBill CreateIqcPickBill(IqcBill bill)
        {
            string pickBillNo = AppRuntime.Service.Resolve<IqcPickBillController>().GenerateNo();
            IqcPickBill pickBill = new IqcPickBill
            {
                No = pickBillNo,
                SourceIqcBillNo = bill.No,
                Qty = bill.Qty ?? 0,
                AsnNo = bill.AsnNo,
                BatchNo = bill.Lot,
                PickedQty = 0,
                ToPickQty = bill.Qty ?? 0,
                PassQty = 0,
                FailQty = 0,
                TotalPickHours = null,
                ItemId = bill.ItemId,           
                PickStatus = IqcPickBills.PickStatus.ToPick,
                WarehouseId = bill.WarehouseId,
                SupplierId = bill.SupplierId
            };
            return pickBill;
        }
    }
}
