/*
 * Builds the filters and the per-group summary rows for two task-group lists on stock counts:
 * location groups whose count range is force-scanned, and groups on one bill that are waiting for
 * a second count. Each query class holds its parameters in fields. FilterTaskGroups and
 * FilterTasks add joins and conditions to an entity queryer that they are given. AddTaskGroupData
 * is then called once per TaskGroup and reads the loaded tasks and countDataDict, so both must be
 * filled before it is called. It appends qualifying rows to results. TaskKeywordFilter narrows
 * task queries by keyword, and CountScanRangeContext copies one flag from a scanned range onto
 * return rows.
 */
using Newtonsoft.Json;
using CYVIVO.Core;
using CYVIVO.Core.Common;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.Recheck.Common;
using CYVIVO.Resources;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.INV.Count;
using CYVIVO.WMS.INV.Interfaces.Datas;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CYVIVO.WMS.INV.Interfaces
{
    /// <summary>
    /// 盘点领任务控制器
    /// </summary>
    public partial class InvCountController : DomainController
    {
        private sealed partial class ForceScanTaskGroupQuery
        {
            internal void FilterTaskGroups(IEntityQueryer<TaskGroup> e)
            {
                // A group is kept only if its bill matches a stock count on both Id and No, and
                // that count has a force-scan range. Counts that are Finished or Close are
                // excluded at query time.
                e.Join<StockCount>((x, y) => x.BillId == y.Id && x.BillNo == y.No)
                    .Join<StockCountRange>((x, y) => x.BillId == y.StockCountId && y.IsForceScan)
                    .Where<StockCount>((x, y) => y.State != CountState.Finished && y.State != CountState.Close);
                e.Where(p => p.CountDimension == CountDimension.Location);
                // Every non-empty keyword becomes one OR of substring matches across group number,
                // bill number, area code or name, and location code or name.
                if (!keyword.IsNullOrEmpty())
                {
                    e.Where(p => p.No.Contains(keyword) || p.BillNo.Contains(keyword)
                        || p.StorageArea.Code.Contains(keyword) || p.StorageArea.Name.Contains(keyword)
                        || p.StorageLocation.Code.Contains(keyword) || p.StorageLocation.Name.Contains(keyword));
                }
                if (!queryDate.IsNullOrEmpty())
                {
                    // An unparseable date fails the request with a ValidationException instead of
                    // being ignored. A parsed date keeps the whole calendar day: a value at 14:30
                    // still gives the range from that midnight up to, but not including, the next
                    // midnight.
                    if (!DateTime.TryParse(queryDate, out DateTime date))
                        throw new ValidationException("日期[{0}]格式不正确".L10nFormat(queryDate));
                    e.Where(p => p.ReleaseDate >= date.Date && p.ReleaseDate < date.Date.AddDays(1));
                }
                // Restricts the result to group Ids found in effectTaskGroupIds. The helper builds
                // the lambda parameter "p" over the "Id" property.
                Expression<Func<TaskGroup, bool>> containsExpression = ExpressionEx.CreateContainsExpression<TaskGroup>(effectTaskGroupIds, "p", "Id");
                e.Where(containsExpression);
            }

            internal void FilterTasks(IEntityQueryer<TaskManagement> query)
            {
                // Only tasks that leave this warehouse and belong to a group are loaded, and only
                // from the groups listed in taskGroupIds.
                query.Where(p => p.FromWarehouseId == warehouseId && p.TaskGroupId != null);
                query.Join<TaskGroup>((x, y) => x.TaskGroupId == y.Id)
                    .Where<TaskGroup>((x, y) => taskGroupIds.Contains(y.Id));
            }

            internal void AddTaskGroupData(TaskGroup data)
            {
                var groupData = new TaskGroupData();
                groupData.TaskGroupId = data.Id;
                groupData.No = data.No;
                groupData.BillNo = data.BillNo;
                // ReleaseDate.Value throws if the group has no release date.
                groupData.ReleasDate = data.ReleaseDate.Value.ToString(DateTimeFormat.MMddHHmm);
                groupData.CountTypeValue = data.OrderType;
                groupData.CountType = data.OrderType.ToLabel();
                groupData.CountDimensionValue = data.CountDimension;
                groupData.CountDimension = data.CountDimension.ToLabel();
                groupData.AreaId = data.StorageAreaId;
                // Area and location codes are blanked unless their Id is set, so a leftover code
                // is not shown for an unset area or location.
                groupData.AreaCode = data.StorageAreaId.HasValue ? data.StorageAreaCode : string.Empty;
                groupData.LocCode = data.StorageLocationId.HasValue ? data.StorageLocationCode : string.Empty;
                // CountQty counts every loaded task of this bill and group. NoCountQty subtracts
                // the Closed or Completed ones: with 5 tasks, of which 2 are Completed and 1 is
                // Closed, NoCountQty is 2.
                groupData.CountQty = tasks.Where(p => p.BillNo == data.BillNo && p.TaskGroupId == data.Id).ToList().Count;
                var countedTasks = tasks.Where(p => p.BillNo == data.BillNo && p.TaskGroupId == data.Id
                    && (p.State == TaskState.Closed || p.State == TaskState.Completed)).ToList();
                groupData.NoCountQty = groupData.CountQty - countedTasks.Count;

                // A group whose bill is missing from countDataDict stops the whole listing with a
                // ValidationException.
                countDataDict.TryGetValue(data.BillNo, out StockCount stockCount);
                if (stockCount == null)
                    throw new ValidationException("盘点单[{0}]不存在".L10nFormat(data.BillNo));
                // The row is listed only while the count is still open and at least one task
                // remains uncounted.
                if (stockCount.State != CountState.Finished && stockCount.State != CountState.Close && groupData.NoCountQty > 0)
                    results.Add(groupData);
            }
        }

        /// <summary>
        /// Carries one scanned range and label serial. range must be set before SetConfirmQty runs,
        /// because that method reads range directly.
        /// </summary>
        private sealed class CountScanRangeContext
        {
            public StockCountRange range;
            public PackingLabelSn sn;

            internal void SetConfirmQty(CountScanReturnData p) => p.IsConfirmQty = range.IsConfirmQty;
        }

        private sealed class TaskKeywordFilter
        {
            public int type;
            public Keywords keywords;

            /// <summary>
            /// Always joins to the count detail of dimension type. Each non-empty keyword then adds
            /// its own AND condition, so a task must match every keyword that is supplied.
            /// </summary>
            internal void ApplyKeywords(IEntityQueryer<TaskManagement> e)
            {
                e.Join<StockCountDetail>((x, y) => x.BillDtlId == y.Id && (int)y.CountDimension == type);
                if (!string.IsNullOrEmpty(keywords.LocationCode))
                    e.Where(p => p.SuggestFromLoc.Code.Contains(keywords.LocationCode) || p.SuggestFromLoc.Name.Contains(keywords.LocationCode));
                if (!string.IsNullOrEmpty(keywords.LpnCode))
                    e.Where(p => p.SuggestFromLpn.Contains(keywords.LpnCode));
                if (!string.IsNullOrEmpty(keywords.StorerCode))
                    e.Where(p => p.StorerCode.Contains(keywords.StorerCode));
                if (!string.IsNullOrEmpty(keywords.ProjectNo))
                    e.Where(p => p.ProjectNo.Contains(keywords.ProjectNo));
                if (!string.IsNullOrEmpty(keywords.ItemCode))
                    e.Where(p => p.Item.Code.Contains(keywords.ItemCode) || p.Item.Name.Contains(keywords.ItemCode));
                // The on-hand state is matched on the joined count detail, not on the task, by
                // comparing the enum's integer value.
                if (keywords.OnhandState.HasValue)
                    e.Where<StockCountDetail>((x, y) => x.BillDtlId == y.Id && (int)y.OnhandState == keywords.OnhandState.Value);
                if (!string.IsNullOrEmpty(keywords.LotCode))
                    e.Where(p => p.SuggestLot.Code.Contains(keywords.LotCode));
                if (!string.IsNullOrEmpty(keywords.AreaCode))
                    e.Where(p => p.FromArea.Code.Contains(keywords.AreaCode) || p.FromArea.Name.Contains(keywords.AreaCode));
            }
        }

        private sealed class SecondCountTaskGroupQuery
        {
            public string billNo;
            public string keyword;
            public string queryDate;
            public double warehouseId;
            public List<double> taskGroupIds;
            public EntityList<TaskManagement> tasks;
            public List<double> unSecondDtlIds;
            public Dictionary<string, StockCount> countDataDict;
            public List<TaskGroupData> results;

            /// <summary>
            /// Keeps groups on billNo whose count is PartCount or FinishCount and that have at
            /// least one Completed task. The keyword and date rules are the same as for the
            /// force-scan list.
            /// </summary>
            internal void FilterTaskGroups(IEntityQueryer<TaskGroup> e)
            {
                e.Join<StockCount>((x, y) => x.BillId == y.Id && x.BillNo == y.No)
                    .Where<StockCount>((x, y) => y.State == CountState.PartCount || y.State == CountState.FinishCount);
                e.Join<TaskManagement>((x, y) => x.Id == y.TaskGroupId)
                    .Where<TaskManagement>((x, y) => y.State == TaskState.Completed);
                e.Where(f => f.BillNo == billNo);
                if (!keyword.IsNullOrEmpty())
                {
                    e.Where(p => p.No.Contains(keyword) || p.BillNo.Contains(keyword)
                        || p.StorageArea.Code.Contains(keyword) || p.StorageArea.Name.Contains(keyword)
                        || p.StorageLocation.Code.Contains(keyword) || p.StorageLocation.Name.Contains(keyword));
                }
                if (!queryDate.IsNullOrEmpty())
                {
                    if (!DateTime.TryParse(queryDate, out DateTime date))
                        throw new ValidationException("日期[{0}]格式不正确".L10nFormat(queryDate));
                    e.Where(p => p.ReleaseDate >= date.Date && p.ReleaseDate < date.Date.AddDays(1));
                }
            }

            internal void FilterTasks(IEntityQueryer<TaskManagement> query)
            {
                query.Where(p => p.FromWarehouseId == warehouseId && p.TaskGroupId != null);
                // Only Completed tasks of the listed groups are loaded.
                query.Join<TaskGroup>((x, y) => x.TaskGroupId == y.Id)
                    .Where<TaskGroup>((x, y) => taskGroupIds.Contains(y.Id) && x.State == TaskState.Completed);
            }

            internal void AddTaskGroupData(TaskGroup data)
            {
                var groupData = new TaskGroupData();
                groupData.TaskGroupId = data.Id;
                groupData.No = data.No;
                groupData.BillNo = data.BillNo;
                groupData.ReleasDate = data.ReleaseDate.Value.ToString(DateTimeFormat.MMddHHmm);
                groupData.CountTypeValue = data.OrderType;
                groupData.CountType = data.OrderType.ToLabel();
                groupData.CountDimensionValue = data.CountDimension;
                groupData.CountDimension = data.CountDimension.ToLabel();
                groupData.AreaCode = data.StorageAreaId.HasValue ? data.StorageAreaCode : string.Empty;
                groupData.LocCode = data.StorageLocationId.HasValue ? data.StorageLocationCode : string.Empty;
                // Tasks are tied to the bill by BillId and to unSecondDtlIds by their detail line.
                // The other counts below match tasks by BillNo instead.
                int unSecondCount = tasks.Count(p => p.BillId == data.BillId && unSecondDtlIds.Contains(p.BillDtlId) && p.TaskGroupId == data.Id);
                groupData.UnSecondCountQty = unSecondCount;
                groupData.CountQty = tasks.Where(p => p.BillNo == data.BillNo && p.TaskGroupId == data.Id).ToList().Count;
                var countedTasks = tasks.Where(p => p.BillNo == data.BillNo && p.TaskGroupId == data.Id
                    && (p.State == TaskState.Closed || p.State == TaskState.Completed)).ToList();
                groupData.NoCountQty = groupData.CountQty - countedTasks.Count;

                // This check runs over the whole tasks list, not only this group's tasks. Any
                // single task that is neither Completed nor Closed leaves the second-count fields
                // unset, and the row is not added.
                if (tasks.Any(p => p.State == TaskState.Completed)
                    && tasks.All(p => p.State == TaskState.Completed || p.State == TaskState.Closed))
                {
                    var secondTasks = tasks.Where(p => p.BillNo == data.BillNo && p.TaskGroupId == data.Id
                        && p.State == TaskState.Completed).ToList();
                    groupData.SecondCountQty = secondTasks.Count;
                    // HasSecondCountQty is the number of Completed tasks whose detail is not in
                    // unSecondDtlIds: 6 Completed tasks with 4 still awaiting a second count gives
                    // 2.
                    groupData.HasSecondCountQty = groupData.SecondCountQty - groupData.UnSecondCountQty;
                    groupData.TaskActualQty = secondTasks.Sum(a => a.ActualQty);

                    // The count is looked up only inside this branch, so a missing bill throws
                    // only when the branch is entered.
                    countDataDict.TryGetValue(data.BillNo, out StockCount stockCount);
                    if (stockCount == null)
                        throw new ValidationException("盘点单[{0}]不存在".L10nFormat(data.BillNo));
                    // The row is listed only when the count is PartCount or FinishCount and the
                    // group has Completed tasks, at least one of which still awaits its second
                    // count.
                    if ((stockCount.State == CountState.PartCount || stockCount.State == CountState.FinishCount)
                        && groupData.SecondCountQty > 0 && unSecondCount > 0)
                    {
                        results.Add(groupData);
                    }
                }
            }
        }
    }
}
