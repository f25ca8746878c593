/*
 * Serves the count endpoints that list task groups still to be counted, page count tasks by detail
 * filters, and list groups ready for a second count. Both group listings follow one path. They
 * query task groups filtered by bill state, keyword and date, load this warehouse's tasks for
 * those groups, and load the count bills those tasks reference into a dictionary keyed by bill
 * number. They then build one TaskGroupData per group and keep it only if its quantities and bill
 * state pass. The methods share no state, and each listing is wrapped in a PageList whose total
 * equals the number of rows returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using CYVIVO.Core;
using CYVIVO.Core.Common;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Containers;
using CYVIVO.WMS.INV.Count;
using CYVIVO.WMS.INV.Interfaces.Datas;
using CYVIVO.WMS.Receipt.Interfaces.Datas;

namespace CYVIVO.WMS.INV.Interfaces
{
    public partial class InvCountController : DomainController
    {
        /// <summary>
        /// 待盘点单据列表
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<ActionResult> GetTaskGroups([FromBody] GetTaskGroupQueryData data)
        {
            var keyword = data.Keyword;
            var queryDate = data.QueryDate;
            var warehouseId = data.WarehouseId;
            //查询有效的并已下发的盘点单
            var effectTaskGroupIds = ConvertElementType<double>(data.EffectTaskGroupIds);

            // Groups are kept only on detail-level bills that have a force-scan range and are
            // neither finished nor closed.
            var taskGroups = await QueryAllAsync<TaskGroup>(e =>
            {
                //明细级别数据，卡控重复扫描
                //消除：bin重复，批次重复，sku重复
                //效果： 只出一条bin，批次，sku不一样的数据
                e.Join<StockCount>((x, y) => x.BillId == y.Id && x.BillNo == y.No)
                .Join<StockCountRange>((x,y)=>x.BillId == y.StockCountId && y.IsForceScan)
                .Where<StockCount>((x, y) =>  y.State != CountState.Finished && y.State != CountState.Close);

                e.Where(p => p.CountDimension == CountDimension.Detail);//明细级
                if (!string.IsNullOrEmpty(keyword))
                {
                    e.Where(p => p.No.Contains(keyword) || p.BillNo.Contains(keyword) || p.StorageArea.Code.Contains(keyword)
                    || p.StorageArea.Name.Contains(keyword) || p.StorageLocation.Code.Contains(keyword)
                    || p.StorageLocation.Name.Contains(keyword));
                }
                if (!string.IsNullOrEmpty(queryDate))
                {
                    // An unparsable date aborts the request with a validation error instead of
                    // being ignored.
                    if (!DateTime.TryParse(queryDate, out var date))
                    {
                        throw new ValidationException("日期[{0}]格式不正确".L10nFormat(queryDate));
                    }
                    // A parsed date matches the whole calendar day: from midnight of that day up
                    // to, but not including, midnight of the next.
                    e.Where(p => p.ReleaseDate >= date.Date && p.ReleaseDate < date.Date.AddDays(1));
                }
                // Groups are further limited to the ids the client sent, whose elements were
                // converted to double above.
                var where = effectTaskGroupIds.CreateContainsExpression<TaskGroup>("p", "Id");
                e.Where(where);
            });

            var taskGroupIds = taskGroups.Select(p => p.Id).ToList();
            //获取根据单号获取任务单
            var tasks = await QueryAllAsync<TaskManagement>(query =>
            {
                // Tasks are limited to the request's warehouse, so a group can pass the first
                // query yet have no tasks here.
                query.Where(p => p.FromWarehouseId == warehouseId && p.TaskGroupId != null);
                query.Join<TaskGroup>((x, y) => x.TaskGroupId == y.Id).Where<TaskGroup>((x, y) => taskGroupIds.Contains(y.Id));
            });

            var billNos = tasks.Select(p => p.BillNo).Distinct().ToList();

            var countDataDict = (await QueryAllAsync<StockCount>(e =>
            {
                // ToDictionary throws if two returned bills share a number.
                e.Where(f => billNos.Contains(f.No));
            })).ToDictionary(p => p.No);
            var results = new List<TaskGroupData>();
            // Inside this lambda, data is the current task group, not the request body.
            taskGroups.ForEach(data =>
            {
                var res = new TaskGroupData
                {
                    TaskGroupId = data.Id,
                    No = data.No,
                    BillNo = data.BillNo,
                    ReleasDate = data.ReleaseDate.Value.ToString(DateTimeFormat.MMddHHmm),
                    CountTypeValue = data.OrderType,
                    CountType = data.OrderType.ToLabel(),
                    CountDimensionValue = data.CountDimension,
                    CountDimension = data.CountDimension.ToLabel(),
                    AreaId = data.StorageAreaId,
                    AreaCode = data.StorageAreaId.HasValue ? data.StorageAreaCode : string.Empty,
                    LocCode = data.StorageLocationId.HasValue ? data.StorageLocationCode : string.Empty,
                    CountQty = tasks.Where(p => p.BillNo == data.BillNo && p.TaskGroupId == data.Id).ToList().Count(),
                };
                // Closed and canceled tasks both count as done. For example, a group with 5 tasks,
                // 3 closed and 1 canceled, gets NoCountQty 1.
                var countQtyTasks = tasks.Where(p => p.BillNo == data.BillNo && p.TaskGroupId == data.Id && (p.State == TaskState.Closed || p.State == TaskState.Canceled)).ToList();
                res.NoCountQty = res.CountQty - countQtyTasks.Count();//未盘点数 = 总数 - 已盘点数
                // The dictionary only holds bills reached through tasks in this warehouse. A group
                // whose bill has no such task has no entry here, so that group is skipped.
                countDataDict.TryGetValue(data.BillNo, out var countData);
                if (countData == null)
                    return;

                //取出已经完结的或者已盘点数为0的数据
                if (countData.State != CountState.Finished
                        && countData.State != CountState.Close
                            && res.NoCountQty > 0)//已盘点数为0、已完结的 
                {
                    // A group is returned only while its bill is still open and at least one of
                    // its tasks is neither closed nor canceled.
                    results.Add(res);
                }
            });
            // No paging is applied: every matching row is returned and the total is the row count.
            PageList<TaskGroupData> response = new PageList<TaskGroupData>(results, results.Count);
            return Ok(response);
        }

        #region 盘点单明细查询

        /// <summary>
        /// 盘点单明细查询
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [HttpPost]
        public async Task<ActionResult> GetCountList([FromBody] KeywordData data)
        {
            var keywords = data.Keyword;
            // The requested dimension is cast to int so it can be compared with the detail's
            // dimension inside the join.
            var type = (int)keywords.CountDimension;
            var items = await QueryPageAsync<TaskManagement>(e =>
            {
                // The inner join drops tasks that have no matching detail of the requested
                // dimension.
                e.Join<StockCountDetail>((x, y) => x.BillDtlId == y.Id && (int)y.CountDimension == type);
                // Each filter below applies only when its field is set, and all combine as AND.
                // Text filters match on substring, and location, item and area match on either
                // code or name.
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
                // The on-hand state filter repeats the detail join condition and compares the
                // detail's state with the requested value.
                if (keywords.OnhandState.HasValue)
                    e.Where<StockCountDetail>((x, y) => x.BillDtlId == y.Id && (int)y.OnhandState == keywords.OnhandState.Value);
                if (!string.IsNullOrEmpty(keywords.LotCode))
                    e.Where(p => p.SuggestLot.Code.Contains(keywords.LotCode));
                if (!string.IsNullOrEmpty(keywords.AreaCode))
                    e.Where(p => p.FromArea.Code.Contains(keywords.AreaCode) || p.FromArea.Name.Contains(keywords.AreaCode));
            }, data.Index, data.Size);

            // The page built from data.Index and data.Size is returned without further shaping.
            return Ok(items);
        }
        #endregion

        /// <summary>
        /// 获取未完成二次复盘的单据
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [HttpPost]
        public async Task<ActionResult> GetSecondCountList([FromBody] GetTaskGroupQueryData data)
        {
            var keyword = data.Keyword;
            var queryDate = data.QueryDate;
            var warehouseId = data.WarehouseId;
            var billNo = data.BillNo;

            var taskGroups = await QueryAllAsync<TaskGroup>(e =>
            {
                e.Join<StockCount>((x, y) => x.BillId == y.Id && x.BillNo == y.No).Where<StockCount>((x, y) => y.State == CountState.PartCount || y.State == CountState.FinishCount);
                // This join keeps only groups that have at least one closed task.
                e.Join<TaskManagement>((x, y) => x.Id == y.TaskGroupId).Where<TaskManagement>((x, y) => y.State == TaskState.Closed);

                // The bill-number filter is always applied, even when BillNo is empty.
                e.Where(f => f.BillNo == billNo);

                if (!string.IsNullOrEmpty(keyword))
                {
                    e.Where(p => p.No.Contains(keyword) || p.BillNo.Contains(keyword) || p.StorageArea.Code.Contains(keyword)
                    || p.StorageArea.Name.Contains(keyword) || p.StorageLocation.Code.Contains(keyword)
                    || p.StorageLocation.Name.Contains(keyword));
                }
                if (!string.IsNullOrEmpty(queryDate))
                {
                    if (!DateTime.TryParse(queryDate, out var date))
                    {
                        throw new ValidationException("日期[{0}]格式不正确".L10nFormat(queryDate));
                    }
                    e.Where(p => p.ReleaseDate >= date.Date && p.ReleaseDate < date.Date.AddDays(1));
                }
            });
            var taskGroupIds = taskGroups.Select(p => p.Id).ToList();
            var tasks = await QueryAllAsync<TaskManagement>(query =>
            {
                query.Where(p => p.FromWarehouseId == warehouseId && p.TaskGroupId != null);
                // Only closed tasks are loaded, so the canceled branch of the later checks finds
                // nothing here.
                query.Join<TaskGroup>((x, y) => x.TaskGroupId == y.Id).Where<TaskGroup>((x, y) => taskGroupIds.Contains(y.Id) && x.State == TaskState.Closed);
            });

            //不扫描时间的明细
            var unSecondDtlIds = tasks.Where(p => !data.UnSecondDtls.Contains(p.BillDtlId))
                .Select(p => p.BillDtlId).ToList();

            //盘点未完成的单据
            var billNos = tasks.Select(p => p.BillNo).Distinct().ToList();
            // unSecondDtlIds, built above across all groups at once, holds the detail ids of
            // loaded tasks that are not listed in the request's UnSecondDtls.
            var countDataDict = (await QueryAllAsync<StockCount>(e =>
            {
                e.Where(f => billNos.Contains(f.No));
            })).ToDictionary(p => p.No);

            List<TaskGroupData> results = new List<TaskGroupData>();
            // As in GetTaskGroups, data inside this lambda is the current task group.
            taskGroups.ForEach(data =>
            {
                TaskGroupData res = new TaskGroupData
                {
                    TaskGroupId = data.Id,
                    No = data.No,
                    BillNo = data.BillNo,
                    ReleasDate = data.ReleaseDate.Value.ToString(DateTimeFormat.MMddHHmm),
                    CountTypeValue = data.OrderType,
                    CountType = data.OrderType.ToLabel(),
                    CountDimensionValue = data.CountDimension,
                    CountDimension = data.CountDimension.ToLabel(),
                    AreaCode = data.StorageAreaId.HasValue ? data.StorageAreaCode : string.Empty,
                    LocCode = data.StorageLocationId.HasValue ? data.StorageLocationCode : string.Empty,
                };

                // n counts this group's tasks whose detail is not in UnSecondDtls. It matches on
                // bill id, while the counts below match on bill number.
                int n = tasks.Count(p => p.BillId == data.BillId 
                                    && unSecondDtlIds.Contains(p.BillDtlId)
                                    && p.TaskGroupId == data.Id);
                res.UnSecondCountQty = n;


                //一次盘点总数: 所有数据
                res.CountQty = tasks.Where(p => p.BillNo == data.BillNo && p.TaskGroupId == data.Id).ToList().Count();
                var countQtyTasks = tasks.Where(p => p.BillNo == data.BillNo && p.TaskGroupId == data.Id
                                            && (p.State == TaskState.Closed || p.State == TaskState.Canceled)).ToList();
                // Because only closed tasks are loaded, every task counts as done and NoCountQty
                // comes out 0.
                res.NoCountQty = res.CountQty - countQtyTasks.Count();//未盘点数 = 总数 - 已盘点数
                // Both checks run over the whole task list rather than this group's tasks. Since
                // every loaded task is closed, the condition holds whenever any task was found.
                if (tasks.Any(p => p.State == TaskState.Closed) && tasks.All(p => p.State == TaskState.Closed || p.State == TaskState.Canceled))
                {
                    //只含有任务类型为关闭的数据 , 且二次复盘总数 >0   
                    //二次复盘总盘数
                    var secondCountTasks = tasks.Where(p => p.BillNo == data.BillNo && p.TaskGroupId == data.Id
                                            && p.State == TaskState.Closed).ToList();
                    // For example, a group with 4 closed tasks, one of whose details is listed in
                    // UnSecondDtls, gets n = 3, SecondCountQty 4 and HasSecondCountQty 1.
                    res.SecondCountQty = secondCountTasks.Count();
                    //二次复盘已盘点数 = 二次盘点总数(已关闭的) - 未盘点数
                    res.HasSecondCountQty = res.SecondCountQty - res.UnSecondCountQty;
                    // TaskActualQty sums ActualQty over the group's closed tasks.
                    res.TaskActualQty = secondCountTasks.Sum(a => a.ActualQty);

                    countDataDict.TryGetValue(data.BillNo, out var countData);
                    if (countData == null)
                    {
                        // Unlike GetTaskGroups, a group whose bill was not loaded fails the whole
                        // request instead of being skipped.
                        throw new ValidationException("盘点单[{0}]不存在".L10nFormat(data.BillNo));
                    }
                    //二次数量>0 && 不扫描时间的明细大于0 
                    if ((countData.State == CountState.PartCount || countData.State == CountState.FinishCount) 
                        && res.SecondCountQty > 0 
                        && n>0)//二次复盘+未盘点数
                    {
                        // A group is kept only if its bill is partly or fully counted and it has
                        // closed tasks with at least one detail not listed in UnSecondDtls.
                        results.Add(res);
                    }
                }
            });
            // As in GetTaskGroups, the full list is returned unpaged, with its length as the
            // total.
            return Ok(new PageList<TaskGroupData>(results, results.Count));
        }
    }
}
