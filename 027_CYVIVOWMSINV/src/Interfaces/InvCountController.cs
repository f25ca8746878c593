/*
 * Lists the task groups that a warehouse user can still count by task. The method collects the
 * effective tasks, then pages through task groups whose count bill is still open. Those groups are
 * narrowed by keyword, release day and membership in the effective tasks' groups. It then loads
 * the page's tasks and count bills, computes total and uncounted task numbers per group, and keeps
 * only groups with uncounted tasks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain.Validation;
using CYVIVO.WMS.INV.Interfaces.Datas;
using CYVIVO.Services;
using CYVIVO.Api;
using CYVIVO.WMS.INV.Count;
using CYVIVO.Domain;
using CYVIVO.WMS.Common;
using CYVIVO.Packages;
using CYVIVO.Warehouses;
using CYVIVO.Inventory;
using CYVIVO.Items;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.CSM;
using CYVIVO.Rbac;
using CYVIVO.Common;
using CYVIVO.Inventory.Task;
using CYVIVO.WMS.Labels;
using CYVIVO.Services;
using CYVIVO.Core.Common;
using System.Net.Http;
using CYVIVO.Core;
using CYVIVO.Resources;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Commom;
using CYVIVO.Recheck.Common;
namespace CYVIVO.WMS.INV.Interfaces
{
    public partial class InvCountController: DomainController
    { 
        private const string NoExistUniqueTaskMsg = "匹配不到唯一的盘点任务！";

        [ApiService("按任务盘点：获取任务组数据")]
        [return: ApiReturn("返回任务组集合：List<TaskGroupData>")]
        public virtual List<TaskGroupData> GetTaskGroupDatas([ApiParameter("仓库Id")] double warehouseId, [ApiParameter("查询关键字")] string keyword, [ApiParameter("日期")] string queryDate, [ApiParameter("页号")] int pageNumber, [ApiParameter("页码")] int pageSize)
        {
            TaskGroupController taskGroupController = AppRuntime.Service.Resolve<TaskGroupController>();
            TaskController taskController = AppRuntime.Service.Resolve<TaskController>();
            StockCountController stockCountController = AppRuntime.Service.Resolve<StockCountController>();
            keyword = ToolController.ConvertKeyword(keyword);
            List<TaskGroupData> results = new List<TaskGroupData>();
            List<TaskManagement> effectTasks = new List<TaskManagement>();
            // effectTasks is passed in empty and read afterwards; when it is still empty the
            // method returns an empty list without querying task groups.
            GetEffectTaskManagers(warehouseId, effectTasks);
            if (effectTasks.Count == 0)
                return results;
            // Tasks with a null or non-positive TaskGroupId are dropped, since a lifted null > 0
            // comparison is false.
            List<double> effectTaskGroupids = effectTasks.Where(p => p.TaskGroupId > 0).Select(p => p.TaskGroupId.Value).Distinct().ToList();
            // Builds an Id-in-list predicate over TaskGroup so the paged query only returns groups
            // that own at least one effective task.
            System.Linq.Expressions.Expression<Func<TaskGroup, bool>> effectTaskGroupIdexp = ExpressionEx.CreateContainsExpression<TaskGroup>(effectTaskGroupids, "x", "Id");
            EntityList<TaskGroup> taskGroups = taskGroupController.GetTaskGroupDatas(warehouseId, (p) =>
            {
                // The join matches the count bill on both Id and number, and excludes bills that
                // are Finished or Close.
                p.LeftJoin<StockCount>((x, y) => x.BillId == y.Id && x.BillNo == y.No).Where<StockCount>((x, y) => y.State != CountState.Finished && y.State != CountState.Close);
                if (!keyword.IsNullOrEmpty())
                {
                    p.Where(p2 =>
                        p2.No.Contains(keyword)
                        || p2.BillNo.Contains(keyword)
                        || p2.StorageArea.Code.Contains(keyword)
                        || p2.StorageArea.Name.Contains(keyword)
                        || p2.StorageLocation.Code.Contains(keyword)
                        || p2.StorageLocation.Name.Contains(keyword)
                    );
                }
                if (!queryDate.IsNullOrEmpty())
                {
                    DateTime date;
                    if (!DateTime.TryParse(queryDate, out date))
                    {
                        // An unparsable date raises a validation error from inside the query
                        // callback rather than being ignored.
                        throw new ValidationException("日期[{0}]格式不正确".L10nFormat(queryDate));
                    }
                    // Covers one whole day: a query parsing to day D selects releases from D at
                    // midnight up to, but not including, midnight of D+1.
                    p.Where(p2 => p2.ReleaseDate >= date.Date && p2.ReleaseDate < date.Date.AddDays(1));
                }

                p.Where(effectTaskGroupIdexp);
            }, new PagingInfo(pageNumber, pageSize));
            // Tasks and count bills are loaded only for groups on the current page.
            List<double> taskGroupIds = taskGroups.Select(p => p.Id).Distinct().ToList();
            EntityList<TaskManagement> tasks = taskController.GetTaskByGroupIds(warehouseId, taskGroupIds);
            List<string> billNos = taskGroups.Select(p => p.BillNo).Distinct().ToList();
            // ToDictionary throws if two loaded count bills share a number.
            var countDataDict = stockCountController.GetStockCounts(billNos).ToDictionary(p => p.No);

            taskGroups.ForEach(data =>
            {
                TaskGroupData item = new TaskGroupData();
                item.TaskGroupId = data.Id;
                item.No = data.No;
                item.BillNo = data.BillNo;
                // ReleaseDate.Value throws when a group has no release date.
                item.ReleasDate = data.ReleaseDate.Value.ToString(DateTimeFormat.MMddHHmm);
                item.CountTypeValue = data.OrderType;
                item.CountType = data.OrderType.ToLabel();
                item.CountDimensionValue = data.CountDimension;
                item.CountDimension = data.CountDimension.ToLabel();
                item.AreaId = data.StorageAreaId;
                item.AreaCode = data.StorageAreaId.HasValue ? data.StorageAreaCode : string.Empty;
                item.LocCode = data.StorageLocationId.HasValue ? data.StorageLocationCode : string.Empty;
                // Example: a group with 5 tasks, of which 2 are Finished and 1 is Close, gets
                // CountQty 5 and NoCountQty 2.
                item.CountQty = tasks.Where(p => p.BillNo == data.BillNo && p.TaskGroupId == data.Id).ToList().Count();
                var finishTasks = tasks.Where(p => p.BillNo == data.BillNo && p.TaskGroupId == data.Id && (p.State == TaskState.Finished || p.State == TaskState.Close)).ToList();
                item.NoCountQty = item.CountQty - finishTasks.Count();

                StockCount countData;
                countDataDict.TryGetValue(data.BillNo, out countData);
                // A group whose bill number is absent from the loaded counts aborts the whole
                // call.
                if (countData == null) throw new ValidationException("盘点单[{0}]不存在".L10nFormat(data.BillNo));
                // Groups are dropped after paging, so a page can hold fewer than pageSize items.
                if (countData.State != CountState.Finished && countData.State != CountState.Close &&  item.NoCountQty > 0)
                    results.Add(item);
            });

            return results;
        }
    }
}
