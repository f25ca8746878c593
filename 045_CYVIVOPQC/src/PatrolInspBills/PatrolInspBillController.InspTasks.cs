/*
 * Turns patrol inspection bills into the inspection interface's list and detail models and builds
 * the filtered bill queries behind the patrol task counters and the paged bill list.
 * GetPatrolInspBillQueryer applies the shared filters: open and unmerged bills, plus optional
 * item, workshop, date, keyword and group filters. The counting methods narrow that query further.
 * GetInspectionTasks calls them in turn for one group. A bill's WorkOrderNo holds comma-separated
 * work order ids, so SetWorkOrders and SetWorkOrder look up the matching work order numbers and
 * write them into JoinDisplayWorkOrder, which the list model then shows in place of the raw ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Core.Common;
using CYVIVO.Core.Inspections;
using CYVIVO.Defects;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.Items;
using CYVIVO.PQC.Common;
using CYVIVO.QMS.ApiInterface;
using CYVIVO.QMS.ApiModel;
using CYVIVO.QMS.ApiModel.Enum;
using CYVIVO.QMS.ApiModel.Process;
using CYVIVO.QMS.AuditFailedList;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.InspectionGroups;
using CYVIVO.QMS.Processes;
using CYVIVO.QMS.StdInspectionTimeSettings;
using CYVIVO.QMS.WorkOrders;
using CYVIVO.Services;
using CYVIVO.DataAuth;


namespace CYVIVO.PQC.PatrolInspBills
{
    /// <summary>
    /// 巡检单Bill类型控制器
    /// </summary>
    public partial class PatrolInspBillController : BillController, IInspBillInterface
    {
        #region （IInspBillInterface）数据转换

        /// <summary>
        /// 构造巡检单列表
        /// </summary>
        /// <param name="bill">巡检单</param>
        /// <returns></returns>
        private InspBillInfo NewInspBillInfo(PatrolInspBill bill)
        {
            var info = new InspBillInfo();
            info.Id = bill.Id;
            info.InspBillType = InspectionType.Patrol;
            info.TaskType = BillTaskType.InspectionBill;
            info.No = bill.No;
            // The lookup runs only when the bill has work order ids and no display string yet, so
            // a bill already filled by SetWorkOrders costs no second query.
            if (!string.IsNullOrEmpty(bill.WorkOrderNo)&&string.IsNullOrEmpty(bill.JoinDisplayWorkOrder))
            {
                 SetWorkOrder(bill);
            }
            // When the bill has no ids, or the lookup returns no names, this copies whatever
            // JoinDisplayWorkOrder already holds.
            info.WorkOrderNo = bill.JoinDisplayWorkOrder;
            info.ItemId = bill.ItemId;
            info.ItemCode = bill.ItemCode;
            info.ItemName = bill.ItemName;
            // Qty is nullable on the bill; when it is null, info.Qty keeps the default the model
            // gives it.
            if (bill.Qty != null) info.Qty = (decimal)bill.Qty;
            info.InspectionStatus = bill.InspectionStatus;
            info.CreateDate = bill.CreateDate;
            info.ItemStandardId = bill.ItemStandardId;
            info.ProductStandardVer = bill.ProductStandardVer;
            info.CategoryStandardId = bill.CategoryStandardId;
            info.CategoryStandardVer = bill.CategoryStandardVer;
            info.LineName = bill.LineName;
            return info;
        }
        /// <summary>
        /// 将巡检单构造为巡检界面的信息（详细信息）
        /// </summary>
        /// <param name="bill">巡检单</param>
        /// <returns></returns>
        private InspBillInfo PatrolInspBillToInspBillWithDetail(PatrolInspBill bill)
        {
            // The process and detail lists below are added on top of the summary model this call
            // returns.
            InspBillInfo inspBillInfo = this.PatrolInspBillToInspBill(bill);
            //工序
            inspBillInfo.ProcessList = new List<ProcessInfo>();
            // The bill's own process links take priority; the work order lookup below is only a
            // fallback for bills without any.
            if (bill.ProcessList?.Count > 0)
            {
                foreach (var process in bill.ProcessList)
                {
                    var processInfo = new ProcessInfo() { Id = process.ProcessId, Name = process?.Process.Name };
                    inspBillInfo.ProcessList.Add(processInfo);
                }
            }
            else
            {
                //如果巡检单的工序为空，则 获取工单下的工序列表
                var filter = new ProcessCriteria()
                {
                    WorkOrders = bill.WorkOrderNo
                };
                // The filter passes the bill's raw WorkOrderNo string, which may hold several
                // comma-separated ids, to the process query.
                var processList = Service.Resolve<ProcessController>().GetProcessData(filter);
                foreach (var process in processList)
                {
                    var processInfo = new ProcessInfo() { Id = process.Id, Name = process?.Name};
                    inspBillInfo.ProcessList.Add(processInfo);
                }
            }
            // With no details on the bill, DetailList is left as the model created it rather than
            // set to an empty list.
            if (bill.DetailList?.Count > 0)
            {
                inspBillInfo.DetailList = new List<InspBillDetailInfo>();
                foreach (var detail in bill.DetailList)
                {
                    var inspDetail = new InspBillDetailInfo();
                    inspDetail.Id = detail.Id;
                    inspDetail.IsEnable = detail.IsSuitable;
                    inspDetail.InspectItemName = detail.InspectItemName;
                    inspDetail.TechnicalRequirements = detail.TechnicalRequirements;
                    inspDetail.SamplingQty = detail.SamplingQty;
                    inspDetail.DefectQty = detail.DefectQty;
                    // Stringency and the two limit comparisons are enums and are sent as display
                    // labels, not raw values.
                    inspDetail.Stringency = detail.Stringency.ToLabel();
                    inspDetail.Aql = detail.Aql;
                    inspDetail.Ac = detail.Ac;
                    inspDetail.Re = detail.Re;
                    inspDetail.LimitMaxCompare = detail.LimitMaxCompare.ToLabel();
                    inspDetail.LimitMax = detail.LimitMax;
                    inspDetail.LimitLowCompare = detail.LimitLowCompare.ToLabel();
                    inspDetail.LimitLow = detail.LimitLow;
                    inspDetail.CheckTag = detail.CheckTag;
                    inspDetail.InspectionResult = detail.InspectionResult;
                    inspDetail.InspectionBasis = detail.InspectionBasis;
                    inspDetail.ProcessId = detail.ProcessId;
                    inspDetail.ProcessName = detail.Process.Name;
                    if (!string.IsNullOrEmpty(detail.DefectCodes))
                    {
                        inspDetail.DefectIdList = new List<double>();
                        detail.DefectCodes.Split(',').ForEach(p => inspDetail.DefectIdList.Add(Convert.ToDouble(p)));
                    }

                    if (detail.ValueList?.Count > 0)
                    {
                        inspDetail.ValueList = new List < CheckValueInfo >();
                        foreach (var value in detail.ValueList)
                        {
                            var valueInfo = new CheckValueInfo();
                            valueInfo.Id = value.Id;
                            valueInfo.Index = value.Index;
                            valueInfo.CheckValue = value.CheckValue;
                            inspDetail.ValueList.Add(valueInfo);
                        }

                        // The check values are sorted by Index so samples appear in recording
                        // order, whatever order they were loaded in.
                        if (inspDetail.ValueList.Count > 0)
                            inspDetail.ValueList = inspDetail.ValueList.OrderBy(p => p.Index).ToList();
                    }
                    // The recorded sample count is the number of check values, and 0 when the
                    // detail has none. For example, 4 values against a SamplingQty of 5 gives 4.
                    inspDetail.RecordedSamplQty = inspDetail.ValueList == null ? 0 : inspDetail.ValueList.Count;
                    inspBillInfo.DetailList.Add(inspDetail);
                }
            }
            return inspBillInfo;
        }
        #endregion
        #region 任务查询接口
        /// <summary>
        /// 获取查询条件为 巡检单的Queryer
        /// </summary>
        /// <param name="queryInfo">查询条件封装对象（条码使用）</param>
        /// <returns>查询条件为 巡检单的Queryer</returns>
        private IEntityQueryer<PatrolInspBill> GetPatrolInspBillQueryer(InspBillQueryInfo queryInfo)
        {
            // Every later filter reads queryInfo, so a null argument is rejected up front.
            if (queryInfo == null) throw new ArgumentNullException(nameof(queryInfo));

            // 1. 状态过滤
            var query = this.Query<PatrolInspBill>();
            // Only not-started and in-progress bills are task candidates. An InspStatus filter
            // below can only narrow this set, so asking for any other status gives an empty
            // result.
            query.Where(p => p.InspectionStatus == InspectionStatus.NotStarted ||
                             p.InspectionStatus == InspectionStatus.InProgress);
            // 单据是否被合并
            query.Where(p => p.MergeState != MergeState.HaveMerged);

            // 2. 只按检验状态过滤
            if (queryInfo.InspStatus.HasValue)
            {
                query.Where(p => p.InspectionStatus == queryInfo.InspStatus);
            }
            if (queryInfo.ItemIds?.Count > 0)
            {
                // The contains expression is built over the ItemId property under the parameter
                // name "x", so a bill matches when its item is any of the given ids.
                query.Where(ExpressionEx.CreateContainsExpression<PatrolInspBill>(queryInfo.ItemIds, "x", nameof(PatrolInspBill.ItemId)));
            }

            // 4. 只按车间过滤
            if (queryInfo.WorkShopIds?.Count > 0)
            {
                var ids = new List<double>();
                // Workshop ids are copied into a List<double> before the contains expression over
                // WorkShopId is built.
                queryInfo.WorkShopIds.ForEach(id => { ids.Add((double)id); });
                query.Where(ExpressionEx.CreateContainsExpression<PatrolInspBill>(ids, "x",
                    nameof(PatrolInspBill.WorkShopId)));
            }

            // 5. 根据创建时间查询
            if (queryInfo.QueryDateType != null)
            {
                // The helper turns the preset date type into a start and end time, and both ends
                // are included in the filter.
                QmsCommonHelper.GetBetweenTime(queryInfo.QueryDateType.Value, out var startTime, out var endTime);
                query.Where(p => p.CreateDate >= startTime && p.CreateDate <= endTime);
            }
            // 6. 按单号查询
            if (!queryInfo.Keyword.IsEmpty())
            {
                // One keyword matches either the bill number or the stored work order id string.
                query.Where(bill => bill.No.Contains("%" + queryInfo.Keyword + "%") ||
                                    bill.WorkOrderNo.Contains("%" + queryInfo.Keyword + "%"));
            }
            //7. 根据检验组查询
            if (queryInfo.InspGroupId != null)
            {
                // ReSharper disable once TooWideLocalVariableScope
                var group = Service.Resolve<InspectionGroupController>().GetInspectionGroupById(queryInfo.InspGroupId);
                // The group filter is applied only for an existing patrol group; an unknown group
                // or one of another type is ignored, and the query stays unfiltered by group.
                if (group != null && group.InspectionType == InspectionType.Patrol)
                {
                    QueryByInspectionGroup(ref query, (double)queryInfo.InspGroupId);
                }
            }
            // The query is returned unexecuted so callers can add more conditions before counting
            // or listing.
            return query;
        }
        /// <summary>
        /// 按检验组查询
        /// </summary>
        /// <param name="query">实体查询器</param>
        /// <param name="groupId">检验组Id</param>
        private void QueryByInspectionGroup(ref IEntityQueryer<PatrolInspBill> query, double groupId)
        {
            // The join chain goes bill to item, item to category link, category, group-category
            // link and group. A bill matches when any category of its item belongs to the given
            // group, and the ItemCategoryRelation joined here is the one GetOtTaskCount reuses.
            query.Join<Item>((bill, it) => bill.ItemId == it.Id).Join<Item, ItemCategoryRelation>((it, icRelation) => it.Id == icRelation.ItemId)
                .Join<ItemCategoryRelation, ItemCategory>((icRelation, category) => icRelation.ItemCategoryId == category.Id)
                .Join<ItemCategory, InspectGroupItemCategory>((category, groupItemRelation) => category.Id == groupItemRelation.ItemCategoryId)
                .Join<InspectGroupItemCategory, InspectionGroup>((groupItemRelation, group) => groupItemRelation.InspectionGroupId == group.Id)
                .Where<InspectionGroup>((bill, group) => group.Id == groupId);
        }
        /// <summary>
        /// 保存缺陷图片与缺陷的关联关系
        /// </summary>
        /// <param name="attachmentList">待上传附件</param>
        /// <param name="list">已上传附件</param>
        /// <returns></returns>
        protected virtual EntityList<PatrolInspDefectPic> SaveDefectPicRelation(AttachmentInfoList attachmentList, EntityList<PatrolInspBillAttachment> list)
        {
            // Creates one defect-picture link per saved attachment and saves them in one batch.
            EntityList<PatrolInspDefectPic> entityList = new EntityList<PatrolInspDefectPic>();
            EntityRepository repository = RepositoryFactory.Find<PatrolInspDefectPic>();
            // The two lists are paired by position: entry i of attachmentList supplies the defect
            // and detail ids for the saved attachment list[i]. attachmentList must therefore have
            // at least as many entries as list.
            for (int i = 0; i < list.Count(); i++)
            {
                AttachmentInfo attachmentInfo = attachmentList.AttachmentList[i];
                PatrolInspBillAttachment billAttachment = list[i];
                PatrolInspDefectPic defectPic = repository.New() as PatrolInspDefectPic;
                defectPic.DefectId = attachmentInfo.DefectId;
                defectPic.PictureId = billAttachment.Id;
                defectPic.DetailId = attachmentInfo.DetailId;
                entityList.Add(defectPic);
            }


            // Nothing is saved when there are no attachments, and the empty list is still
            // returned.
            if (entityList != null && entityList.Count() > 0)
                RepositoryFactory.Save(entityList);
            return entityList;
        }

        /// <summary>
        /// 获取待办加急巡检单数量（只在二维版中实现）
        /// </summary>
        /// <param name="group">巡检组</param>
        /// <param name="dateStart">开始时间</param>
        /// <param name="dateEnd">结束时间</param>
        /// <returns>紧急数量</returns>
        public virtual int GetUrgentBillCount(InspectionGroup group, DateTime? dateStart, DateTime? dateEnd)
        {
            // Returns 0 here; the method is virtual so that an override can supply a real urgent
            // count.
            return 0;
        }

        /// <summary>
        /// 1. 获取待检任务数量（巡检单状态为未开检的数量 + 审核失败列表中被退回的数量）
        /// </summary>
        /// <param name="group">巡检组</param>
        /// <param name="dateStart">开始时间</param>
        /// <param name="dateEnd">结束时间</param>
        /// <returns>待检数量</returns>
        public virtual int GetWaitingCount(InspectionGroup group, DateTime? dateStart, DateTime? dateEnd)
        {
            int waitingCount = 0;
            // group.Id is read at once, so group must not be null. A new or deleted group falls
            // back to counting across all groups.
            var queryInfo = new InspBillQueryInfo { InspGroupId = group.Id };
            //判断巡检组：为新增或不存在时，不按巡检组过滤
            if (group.IsNew || RF.GetById<InspectionGroup>(group.Id) == null)
                queryInfo.InspGroupId = null;
            var patrolQuery = this.GetPatrolInspBillQueryer(queryInfo);
            // Narrows the shared open-bill filter to not-started bills only. The date window is
            // half-open, including the start and excluding the end.
            patrolQuery.Where(p => p.InspectionStatus == InspectionStatus.NotStarted);
            if (dateStart != null)
                patrolQuery.Where(p => p.CreateDate >= dateStart.Value);
            if (dateEnd != null)
                patrolQuery.Where(p => p.CreateDate < dateEnd.Value);
            waitingCount = patrolQuery.Count();

            // Failed audit tasks are added as one total that is not limited by the group or the
            // date window.
            int failedListCount = Service.Resolve<FailedListAuditController>().GetFailedListAuditTaskCount();
            waitingCount += failedListCount;
            return waitingCount;
        }

        /// <summary>
        /// 获取超时巡检单数量
        /// </summary>
        /// <param name="group">巡检组</param>
        /// <param name="dateStart">开始时间</param>
        /// <param name="dateEnd">结束时间</param>
        /// <returns>超时数量</returns>
        public virtual int GetOtTaskCount(InspectionGroup group, DateTime? dateStart, DateTime? dateEnd)
        {
            int otCount = 0;
            var queryInfo = new InspBillQueryInfo { InspGroupId = group.Id };
            //判断巡检组：为新增或不存在时，不按巡检组过滤
            if (group.IsNew || RF.GetById<InspectionGroup>(group.Id) == null)
                queryInfo.InspGroupId = null;
            var patrolQuery = this.GetPatrolInspBillQueryer(queryInfo);
            patrolQuery.Where(p => p.InspectionStatus == InspectionStatus.NotStarted);
            var repository = group.GetRepository() as EntityRepository;
            // The current time comes from the database, so overdue checks use the same clock as
            // the stored CreateDate values.
            DateTime nowTime = repository.GetDbTime();
            // Without a group filter, QueryByInspectionGroup never ran, so the Item and
            // ItemCategoryRelation joins needed by the next join are added here.
            if (!queryInfo.InspGroupId.HasValue)
            {
                patrolQuery.Join<Item>((bill, item) => bill.ItemId == item.Id)
                    .Join<Item, ItemCategoryRelation>((item, itemRelation) => item.Id == itemRelation.ItemId);
            }
            // This join reuses the ItemCategoryRelation joined either by QueryByInspectionGroup or
            // by the branch above, so one of the two must already be in the query. A bill whose
            // item has several categories with times yields one row per match but is counted
            // only once, as rows are reduced to distinct bills when counting.
            patrolQuery.Join<ItemCategoryRelation, StandardInspectionTime>(
                (itemRelation, inspTime) => itemRelation.ItemCategoryId == inspTime.QualityCategoryId);
            if (dateStart != null)
                patrolQuery.Where(p => p.CreateDate >= dateStart.Value);
            if (dateEnd != null)
                patrolQuery.Where(p => p.CreateDate < dateEnd.Value);
            // Projects one row per bill and matching standard-time pair, carrying the bill id, its
            // creation time and the configured inspection hours.
            var bills = patrolQuery.Select<StandardInspectionTime>((bill, inspTime) => new { BillId = bill.Id, CreateTime = bill.CreateDate, InspStdTime = inspTime.ConfigInspetionTime }).ToList<BillInspTimeModel>(null);
            // A row is overdue when creation time plus standard hours is earlier than now. For
            // example, created at 08:00 with 2 hours gives 10:00, which is overdue at 10:30. A
            // missing standard time counts as 0 hours, so such a row is overdue as soon as now
            // passes its creation time.
            var waterItem = bills.Where(p => p.CreateTime.AddHours((double)p.InspStdTime.GetValueOrDefault()) < nowTime);
            otCount = waterItem.Select(p => p.BillId).Distinct().Count();
            return otCount;
        }
        /// <summary>
        /// 获取巡检任务接口
        /// </summary>
        /// <param name="queryInfo">巡检任务查询参数</param>
        /// <returns></returns>
        public InspTaskInfo GetInspectionTasks(InspTaskQueryInfo queryInfo)
        {
            // An unknown group id yields a new placeholder patrol group. Its IsNew flag makes
            // every counter run without a group filter.
            var group = RF.GetById<InspectionGroup>(queryInfo.InspGroupId);
            if (group == null)
                group = new InspectionGroup() { InspectionType = InspectionType.Patrol };
            // Only patrol groups get counts; a group of another inspection type gets null.
            if (group.InspectionType == InspectionType.Patrol)
            {
                var inspTaskInfo = new InspTaskInfo();
                // Both dates stay null, so none of the counters applies a date window.
                DateTime? dateStart = null;
                DateTime? dateEnd = null;
                inspTaskInfo.UrgentTaskCount = GetUrgentBillCount(group, dateStart, dateEnd);
                inspTaskInfo.OtTaskCount = GetOtTaskCount(group, dateStart, dateEnd);
                inspTaskInfo.WaitingTaskCount = GetWaitingCount(group, dateStart, dateEnd);
                return inspTaskInfo;
            }
            else
                return null;
        }
        #endregion
        /// <summary>
        /// Returns a page of patrol bills matching the criteria, limited to the current user's
        /// inspection groups when the user has any. Work order numbers are resolved for display
        /// before the list is returned.
        /// </summary>
        public virtual EntityList<PatrolInspBill> GetPatrolInspBills(PatrolInspBillCriteria criteria, PagingInfo info)
        {
            if (criteria == null)
                throw new ArgumentNullException("criteria", "查询实体参数不能为空".L10N());
            var query = Query<PatrolInspBill>();
            if (criteria.No.IsNotEmpty())
                query.Where(p => p.No.Contains(criteria.No));
            if (criteria.WorkOrderId != null)
                query.Join<WoNoInPatrolInspBill>((x, y) => x.Id == y.PatrolInspBillId && y.WorkOrderId == criteria.WorkOrderId);
            if (criteria.EnterpriseId != null)
                query.Where(p => p.WorkShopId == criteria.EnterpriseId);
            if (criteria.ResourceId != null)
                query.Where(p => p.LineId == criteria.ResourceId);
            if (criteria.ItemId != null)
                query.Where(p => p.ItemId == criteria.ItemId);
            if (criteria.InspectionStatus != null)//根据巡检状态查询
                query.Where(p => p.InspectionStatus == criteria.InspectionStatus);
            if (criteria.InspectionResult != null)//根据巡检结果查询
                query.Where(p => p.InspectionResult == criteria.InspectionResult);
            if (criteria.CreateDate.BeginValue != null)//创建日期开始时间
                query.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue);
            if (criteria.CreateDate.EndValue != null)//创建日期结束时间
                query.Where(p => p.CreateDate <= criteria.CreateDate.EndValue);
            if (criteria.InspectorId != null)//根据巡检员
                query.Where(p => p.InspectorId == criteria.InspectorId);
            //根据当前登录用户查询所在巡检组
            EntityList <InspectGroupUser> inspectionGroups = Service.Resolve<InspectionGroupController>().GetInspectionGroups(AppRuntime.IdentityId);
            if (inspectionGroups?.Count() > 0)
            {
                QueryByInspectionGroup(ref query, inspectionGroups ,InspectionType.Patrol);
            }

            if (criteria.OrderInfoList != null && criteria.OrderInfoList.Count > 0)
                query.OrderBy(criteria.OrderInfoList);
            // Loading with view properties fills the display fields on each bill in the same query
            // as the page.
            var patrolInspBills = query.ToList(info, new EagerLoadOptions().LoadWithViewProperty());
            // This must run after loading, since it reads the loaded WorkOrderNo values and writes
            // JoinDisplayWorkOrder on each bill.
            SetWorkOrders(patrolInspBills);
            SetProcessName(patrolInspBills);
            return patrolInspBills;
        }

        /// <summary>
        /// All distinct ids across the list are resolved with one lookup. Each bill then takes the
        /// numbers whose key, turned into a string, appears among its own ids. For example, "12,15"
        /// with a lookup of {12: "WO-A", 15: "WO-B"} gives "WO-A,WO-B". Names follow the lookup's
        /// order, not the order of the bill's ids.
        /// </summary>
        private void SetWorkOrders(EntityList<PatrolInspBill> list)
        {
            var validBills = list.Where(p => p.WorkOrderNo.IsNotEmpty());
            if (!validBills.Any()) return;
            var workOrdersList = validBills.SelectMany(p => p.WorkOrderNo.Split(',')).Distinct();
            List<string> distinctWorkOrders = workOrdersList?.ToList();
            if (distinctWorkOrders?.Count > 0)
            {
                List<double> workOders = distinctWorkOrders.ConvertAll(p => Convert.ToDouble(p));
                var localWoNames = Service.Resolve<WorkOrderController>().GetWorkOrderNosByIds(workOders);
                // When the lookup returns nothing, the bills keep whatever JoinDisplayWorkOrder
                // they already had.
                if (localWoNames?.Count > 0)
                {
                    foreach(PatrolInspBill bill in validBills)
                    {
                        if (bill.WorkOrderNo.IsNullOrEmpty()) continue;
                        var tempIds = bill.WorkOrderNo.Split(',');
                        if (tempIds.IsNullOrEmpty()) continue;
                        bill.JoinDisplayWorkOrder = string.Join(",", localWoNames.Where(item => tempIds.Contains(item.Key.ToString())).Select(p => p.Value));

                    };
                }
            }
        }

        /// <summary>
        /// This is the single-bill version used by NewInspBillInfo. It needs no per-bill matching,
        /// because every number returned belongs to this bill, so all of them are joined with
        /// commas.
        /// </summary>
        private void SetWorkOrder(PatrolInspBill bill)
        {
            if (bill.WorkOrderNo.IsNullOrEmpty()) return;
            List<string> workOrders = bill.WorkOrderNo.Split(',').ToList();
            if (workOrders?.Count > 0)
            {
                List<double> workOders = workOrders.ConvertAll(p => Convert.ToDouble(p));
                var localWoNames = Service.Resolve<WorkOrderController>().GetWorkOrderNosByIds(workOders);
                if (localWoNames?.Count > 0)
                {
                        bill.JoinDisplayWorkOrder = string.Join(",",localWoNames.Values);
                }
            }

        }


    }
}
