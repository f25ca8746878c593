/*
 * Exposes API services for the putaway stage that follows receipt: looking up and checking LPN
 * labels, listing a warehouse's putaway tasks with keyword filtering and paging, finding tasks
 * from a scanned value, confirming putaway, and loading one task with its serial records. Listing
 * and scanning both turn TaskManagement records into GroundingTaskData and then add batch, serial
 * number and location flags from item stock data. Scanning first matches tasks by second-level
 * detail number. When none match, it falls back to the labels found for the scan and reaches tasks
 * through their ASN number and source data. Confirmation checks the target location and pile of
 * the first entry and then passes the whole list to SubmitTask.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Inventory.Transactions;
using OrderType = CYVIVO.Core.Enums.OrderType;
using WarehouseController = CYVIVO.Warehouses.WarehouseController;
namespace CYVIVO.WMS.Receipt.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Core.Common;
    using Common;
    using Domain;
    using Domain.Validation;
    using Inventory;
    using CYVIVO.Inventory.Piles;
    using CYVIVO.Inventory.Piles.Configs;
    using CYVIVO.Inventory.Task;
    using CYVIVO.Inventory.TransactionProcessing;
    using Services;
    using Api;
    using CYVIVO.WMS.Labels;
    using CYVIVO.Core.Labels;
    using CYVIVO.Packages.ItemLabels;
    using Warehouses;

    /// <summary>
    /// 收货控制器
    /// </summary>
    public partial class ReceiptController : DomainController
    {
        #region LPN检查
        /// <summary>
        /// 获取LPN信息
        /// </summary>
        /// <param name="lpn">LPN号</param>
        /// <returns>LpnData</returns>
        [ApiService("获取LPN信息")]
        [return: ApiReturn("返回LPN信息")]
        public virtual LpnData CheckLpn([ApiParameter("LPN号")]string lpn)
        {
            // A missing label and a scrapped label both raise ValidationException before any field
            // is copied, so a returned LpnData always comes from a live label.
            var result = new LpnData();
            var packingLabelService = this.Service.Resolve<CYVIVO.WMS.Labels.PackingLabelExService>();
            var label = packingLabelService.GetPackingLabel(lpn, true, new EagerLoadOptions().LoadWithViewProperty());
            if (label == null)
            {
                throw new ValidationException(string.Format("标签[{0}]不存在".L10N(), lpn));
            }
            if (label.IsScrapped) throw new ValidationException("标签已作废".L10N());
            result.Id = label.Id;
            result.No = label.No;
            result.Lot = label.Lot;
            result.Qty = label.Qty;
            // ItemId is unwrapped with .Value, so this expects the label to carry an item.
            result.ItemId = label.ItemId.Value;
            result.ItemCode = label.ItemCode;
            result.ItemName = label.ItemName;
            result.ItemUnit = label.ItemUnitName;
            result.SpecificationModel = label.ItemSpecificationModel;
            result.AsnNo = label.AsnNo;
            return result;
        }

        /// <summary>
        /// 检查LPN新
        /// </summary>
        /// <param name="lpn">LPN号</param>
        [ApiService("检查LPN规范")]
        [return: ApiReturn("检查LPN规范")]
        public virtual void CheckLpnNew([ApiParameter("LPN号")]string lpn)
        {
            // The LPN rule configuration is read for the Pile type. When lpnCheck rejects the
            // number, the message it fills in becomes the validation error; when it accepts the
            // number, the method returns nothing.
            var config = ConfigService.GetConfig<LpnRuleConfigValue>(new LpnRuleConfig(), typeof(Pile));
            string message;
            if (!config.lpnCheck(lpn, out message))
            {
                throw new ValidationException(message);
            }
        }

        #endregion

        #region 标准上架
        /// <summary>
        /// 获取待上架任务
        /// </summary>
        /// <param name="warehouseId">仓库Id</param>
        /// <param name="keyword">查询关键字</param>
        /// <param name="queryDate">日期</param>
        /// <param name="pageNumber">页号</param>
        /// <param name="pageSize">页码</param>
        /// <param name="ScanType">上架类型</param>
        /// <param name="isEnableItemManager">按物料管理员查看</param>
        /// <returns>待上架任务集合</returns>
        [ApiService("标准上架：获取上架任务")]
        [return: ApiReturn("返回待上架任务集合：List<GroundingTaskData>")]
        public virtual List<GroundingTaskData> GetGroundingTask([ApiParameter("仓库Id")] double warehouseId, [ApiParameter("查询关键字")] string keyword, [ApiParameter("日期")] string queryDate, [ApiParameter("页号")] int pageNumber, [ApiParameter("页码")] int pageSize, [ApiParameter("上架类型")] int ScanType = 0, [ApiParameter("按物料管理员查看")] bool isEnableItemManager = true)
        {
            var result = new List<GroundingTaskData>();
            var taskCtl = this.Service.Resolve<TaskController>();
            var itemCtl = this.Service.Resolve<CYVIVO.WMS.Common.ItemExtController>();

            PackingLabelExService labelService = this.Service.Resolve<PackingLabelExService>();
            // The label is looked up with the keyword as scanned, before ConvertKeyword rewrites
            // it, so label-based matching uses the raw input while field matching uses the
            // converted keyword.
            var label = (null as PackingLabelEx);
            if (keyword.IsNotEmpty())
            {
                label = labelService.GetPackingLabel(keyword, true, new EagerLoadOptions().LoadWithViewProperty());
            }
            keyword = ToolController.ConvertKeyword(keyword);
            // The filter is only added for a non-empty keyword. Because && binds tighter than ||,
            // the state restriction applies only to the name group. For example, a keyword equal
            // to a task No matches in any state, but a keyword equal to an ItemManagerName matches
            // only Assigned, Pending, Processing or Done tasks. When a label was found, tasks also
            // match on its item, its bill detail or its assignable data.
            var taskData = taskCtl.GetTaskManagements2(OperationType.Putaway, warehouseId, keyword.IsNullOrEmpty(), e =>
            {
                if (keyword.IsNotEmpty())
                {
                    e.Where(p => p.FromLpn == keyword || p.SuggestToLpn == keyword || p.SuggestToLocCode == keyword || p.No == keyword || p.SecondBillDtlNo == keyword || p.ItemCode == keyword || (label != null && (p.ItemId == label.ItemId || p.BillDtlId == label.BillDtlId || (CYVIVO.WMS.Common.ToolController.ConvertKeyword(label.AssignableData) != null && p.ItemExtProp == label.AssignableData))) || (p.ItemExtPropName == keyword || p.AsnUserName == keyword || p.OrderUserName == keyword || p.ItemManagerName == keyword) && (p.State == TaskState.Assigned || p.State == TaskState.Pending || p.State == TaskState.Processing || p.State == TaskState.Done));
                }
            }, new PagingInfo(pageNumber, pageSize));

            // Tasks that are not Done are kept directly. Done tasks are kept only when
            // GetOperators returns a row for them with the current identity. Example: the page
            // holds A (Pending), B (Done) and C (Done), and operator rows come back only for C, so
            // the kept list is A, C.
            var effectTasks = new List<TaskManagement>();
            effectTasks.AddRange(taskData.Where(p => p.State != TaskState.Done).ToList());

            var effectTaskIds = taskData.Where(p => p.State == TaskState.Done).Select(p => p.Id).ToList();
            if (effectTaskIds.Count > 0)
            {
                var operatorData = taskCtl.GetOperators(effectTaskIds, AppRuntime.IdentityId);
                if (operatorData.Count > 0)
                {
                    var effectTaskIds2 = operatorData.Select(p => p.TaskManagementId).ToList();
                    effectTasks.AddRange(taskData.Where(p => effectTaskIds2.Contains(p.Id)).ToList());
                }
            }
            // Tasks without an item are skipped here, and the loop below allows
            // for a null ItemId.
            var itemIds = effectTasks.Where(p => p.ItemId.HasValue).Select(p => p.ItemId.Value).Distinct().ToList();
            var items = itemCtl.GetItemStockData(itemIds).ToDictionary(p => p.ItemId);
            // ASN receive transactions are limited to those whose target location's ERP warehouse
            // has IsJoinPicking set. The item ids are handed to SplitContains together with a
            // lambda that filters a given id list by ItemId.
            var tranQuery = Query<InvTransaction>().Where(t => t.OrderType == OrderType.Asn).Where(t => t.TransactionType == TransactionType.AsnReceive).Where(t => t.ToLocation.ErpWarehouse.IsJoinPicking);
            var tranList = tranQuery.SplitContains(itemIds, ids => tranQuery.Where(t => ids.Contains(t.ItemId)).ToList());
            var asnIds = tranList.Select(p => p.BillId).Distinct().ToList();
            var orders = new List<Asn>();
            // ASN headers are loaded through GetAsnForTask for the distinct bill ids of those
            // transactions, with the id list handed to SplitDataExecute.
            DataProcessEx.SplitDataExecute(asnIds, (items2) =>
            {
                var orders2 = new AsnService().GetAsnForTask(items2);
                orders.AddRange(orders2);
            });
            // Only the first transaction per item is kept, and its target location becomes the
            // suggested ToLocCode. Example: item 5 received to L1 and then to L2 in list order
            // gives L1 for every task of item 5.
            var transactionOrder = tranList.GroupBy(p => p.ItemId).ToDictionary(p => p.Key, p => p.First());
            // Sorting by Level, then State, then No (all descending) decides which row survives
            // the duplicate check further down, because the first row added for a key wins.
            foreach (var task in effectTasks.OrderByDescending(p => p.Level).ThenByDescending(p => p.State).ThenByDescending(p => p.No))
            {
                // Tasks with zero or negative quantity never appear in the list.
                if (task.Qty <= 0) continue;
                var order = orders.Where(t => t.Id == task.BillId).FirstOrDefault();
                var data = new GroundingTaskData
                {
                    AsnNo = task.BillNo,
                    TaskId = task.Id,
                    TaskNo = task.No,
                    BillId = task.BillId,
                    BillDtlId = task.BillDtlId,
                    BillNo = task.BillNo,

                    ItemId = task.ItemId,
                    ItemCode = task.ItemCode,
                    ItemName = task.ItemName,
                    SpecificationModel = task.ItemSpecificationModel,
                    ItemExtPropName = task.ItemExtPropName,
                    ItemManagerName = task.ItemManagerName,
                    UnitCode = task.ItemUnitName,
                    Qty = task.Qty,
                    ToLocCode = task.ItemId.HasValue && transactionOrder.TryGetValue(task.ItemId.Value, out var transaction) ? transaction.ToLocation?.Code : null,
                    Level = (int)task.Level,
                    LevelLabel = task.Level.ToLabel(),
                    SecondBillDtlNo = task.SecondBillDtlNo,
                    BillDtlLineNo = task.BillDtlNo,
                    Lot = task.SuggestLot?.Code,
                    FromLpn = task.SuggestFromLpn,
                    FromLocCode = task.SuggestFromLocCode,
                    ToLpn = task.SuggestToLpn
                };
                if (task.ItemId.HasValue)
                {
                    var item = (null as ItemStockData);
                    // When the item has no stock data, TryGetValue leaves item null, and that null
                    // is what the CheckIs calls receive.
                    items.TryGetValue(task.ItemId.Value, out item);
                    data.IsBatch = itemCtl.CheckIsBatch(item);
                    data.IsSerialNumber = itemCtl.CheckIsSerialNumber(item);
                    data.IsLocation = itemCtl.CheckIsLocation(item);
                }
                // Rows are unique by ASN number, detail line number and item. A later task with
                // the same three values is dropped, even if its quantity or target differs.
                if (result.Any(p => p.AsnNo == data.AsnNo && p.BillDtlLineNo == data.BillDtlLineNo && p.ItemId == data.ItemId))
                {
                    continue;
                }
                else
                {
                    result.Add(data);
                }

            }
            // OrderByDescending is stable, so rows with the same ItemManagerName keep the level,
            // state and number order built above.
            result = result.OrderByDescending(p => p.ItemManagerName).ToList();
            return result;
        }

        /// <summary>
        /// 扫描上架：扫描栏位
        /// </summary>
        /// <param name="warehouseId">仓库Id</param>
        /// <param name="scanField">扫描栏位</param>
        /// <returns>返回：GroundingTaskData</returns>
        [ApiService("标准上架：扫描栏位")]
        [return: ApiReturn("返回待上架任务：GroundingTaskData")]
        public virtual List<GroundingTaskData> GetScanGroundingTask([ApiParameter("仓库Id")] double warehouseId, [ApiParameter("扫描栏位")] string scanField)
        {
            var datas = new List<GroundingTaskData>();
            var taskCtl = this.Service.Resolve<TaskController>();
            var itemExtCtl = this.Service.Resolve<CYVIVO.WMS.Common.ItemExtController>();
            // The task must be Assigned or Pending, or Processing and held by the current
            // identity. When scanField is empty, the detail-number filter is skipped, and every
            // task in those states is returned.
            var taskAary = taskCtl.GetTaskManagements(OperationType.Putaway, warehouseId, e =>
            {
                if (!scanField.IsNullOrEmpty())
                {
                    e.Where(p => p.SecondBillDtlNo.Contains(scanField));
                }
                //进程中的必须是本人，领取未分配上架的任务
                e.Where(p => p.State == TaskState.Assigned || p.State == TaskState.Pending || (p.State == TaskState.Processing && p.GetById == AppRuntime.IdentityId));
            }, null);
            // When any task matches by second-level detail number, the method returns these at
            // once and never falls back to labels. Stock data is fetched with one call per task.
            if (taskAary.Any())
            {
                taskAary.ForEach(taskData =>
                {
                    var data = SetGroundingData(taskData);

                    if (taskData.ItemId.HasValue)
                    {
                        var item = itemExtCtl.GetItemStockData(taskData.ItemId.Value);
                        data.IsBatch = itemExtCtl.CheckIsBatch(item);
                        data.IsSerialNumber = itemExtCtl.CheckIsSerialNumber(item);
                        data.IsLocation = itemExtCtl.CheckIsLocation(item);
                    }
                    datas.Add(data);
                });
                return datas;
            }
            //数量为0的任务，没有LPN的时候，使用扫码SN带出数据
            else
            {
                // Fallback path: the scan must resolve to an existing label, otherwise a "task not
                // found" error is raised. An existing label that still yields no task gives a
                // different error about the second-level detail number.
                var labelService = this.Service.Resolve<PackingLabelExService>();
                var lpnList = new List<string>() { scanField };
                var countLabel = labelService.CheckLabelExists(lpnList);
                if (countLabel == 0)
                {
                    throw new ValidationException("未找到任务[当前识别不是LPN或标签、或LPN找不到有效任务]".L10N());
                }
                GetScanGroundingTaskSetDatas(scanField, datas, warehouseId);
                if (datas.Count == 0)
                {
                    throw new ValidationException("找不到上架任务[请确认任务二级明细号是空或*]".L10N());
                }
                return datas;
            }
        }

        /// <summary>
        /// Appends to the caller's list in place. Labels without an ASN number are ignored.
        /// Distinct on the anonymous (AsnNo, SourceData) pair uses value equality, so two labels
        /// from the same ASN and source trigger only one task lookup.
        /// </summary>
        private void GetScanGroundingTaskSetDatas(string no, List<GroundingTaskData> datas, double warehouseId)
        {
            var itemExtCtl = this.Service.Resolve<CYVIVO.WMS.Common.ItemExtController>();
            var labelService = this.Service.Resolve<PackingLabelExService>();
            var labelDatas = labelService.GetPackingLabelDatasTree(new List<string>() { no });
            labelDatas.Where(p => p.AsnNo.IsNotEmpty()).Select(p => new { p.AsnNo, p.SourceData }).Distinct().ForEach(p =>
            {
                var taskCtl = this.Service.Resolve<TaskController>();
                var taskAry = taskCtl.GetTaskManagements(p.AsnNo, p.SourceData);
                if (taskAry != null && taskAry.Count > 0)
                {
                    // The warehouse check runs on every task found, before the state filter. One
                    // task belonging to another warehouse, even a finished one, aborts the whole
                    // scan, including rows already added for earlier pairs.
                    if (taskAry.Any(f => f.FromWarehouseId != warehouseId))
                    {
                        throw new ValidationException("任务不属于当前仓库".L10N());
                    }
                    taskAry.Where(taskData =>
                    {
                        // Only tasks whose second-level detail number is "*" or empty qualify.
                        // These are the tasks the detail-number match in GetScanGroundingTask is
                        // not meant to reach.
                        return (taskData.State == TaskState.Assigned || taskData.State == TaskState.Pending || (taskData.State == TaskState.Processing && taskData.GetById == AppRuntime.IdentityId))
                             && (taskData.SecondBillDtlNo == "*" || taskData.SecondBillDtlNo.IsNullOrEmpty())
                             ;
                    }).ForEach(taskData =>
                    {
                        var data = SetGroundingData(taskData);
                        if (taskData.ItemId.HasValue)
                        {
                            var item = itemExtCtl.GetItemStockData(taskData.ItemId.Value);
                            data.IsBatch = itemExtCtl.CheckIsBatch(item);
                            data.IsSerialNumber = itemExtCtl.CheckIsSerialNumber(item);
                            data.IsLocation = itemExtCtl.CheckIsLocation(item);
                        }
                        datas.Add(data);
                    });
                }
            });
        }

        /// <summary>
        /// Maps the task fields shared by the scan paths. The target location and LPN are the
        /// task's own suggestions. Specification, lot and source LPN fields are not filled, and the
        /// batch, serial and location flags are left for the callers to set.
        /// </summary>
        private GroundingTaskData SetGroundingData(TaskManagement taskData)
        {
            var data = new GroundingTaskData
            {
                AsnNo = taskData.BillNo,
                TaskId = taskData.Id,
                TaskNo = taskData.No,
                BillId = taskData.BillId,
                BillDtlId = taskData.BillDtlId,
                BillNo = taskData.BillNo,

                ItemId = taskData.ItemId,
                ItemCode = taskData.ItemCode,
                ItemName = taskData.ItemName,
                Qty = taskData.Qty,
                ToLocCode = taskData.SuggestToLocCode,
                ToLpn = taskData.SuggestToLpn,
                Level = (int)taskData.Level,
                LevelLabel = taskData.Level.ToLabel(),
                SecondBillDtlNo = taskData.SecondBillDtlNo,
                BillDtlLineNo = taskData.BillDtlNo,
                UnitCode = taskData.ItemUnitName
            };
            return data;
        }

        /// <summary>
        /// 标准上架：确认上架
        /// </summary>
        /// <param name="datas">上架信息</param>
        [ApiService("标准上架：确认上架")]
        public virtual void SubmitGroundingTask([ApiParameter("上架信息")] List<GroundingData> datas)
        {
            var pileController = this.Service.Resolve<PileController>();
            var warehouseCtl = this.Service.Resolve<CYVIVO.Warehouses.WarehouseController>(); ;
            // An empty list is rejected first, so First() below always has an element.
            if (datas.Count == 0)
            {
                throw new ValidationException("提交信息为空".L10N());
            }
            if (datas.Any(p => p.ToLocCode.IsNullOrEmpty()))
            {
                throw new ValidationException("目标库位不能为空".L10N());
            }
            // Only the first entry's warehouse, target location and target LPN are checked. Every
            // entry is only required to have a non-empty target location.
            var data = datas.First();
            var storage = Service.Resolve<WarehouseController>().GetEffectiveLocation((double)data.WarehouseId, data.ToLocCode);
            //检查目标库位
            warehouseCtl.ValidateTargetLocationNotNull(storage, data.ToLocCode);

            // The location must exist before this is read, which is why
            // ValidateTargetLocationNotNull runs first.
            if (!storage.IsAllowManualGrounding)
            {
                throw new ValidationException("目标库位所在的库区设置了禁止人工上架".L10N());
            }
            //检查托盘是否能混放
            pileController.ValidatePileData(data.ToLpn);
            // The full list reaches SubmitTask only after the location and pile checks pass. Any
            // failure throws before SubmitTask runs.
            SubmitTask(datas);
        }
        #endregion 标准上架

        #region 扫描上架

        /// <summary>
        /// 扫描上架：上架任务数据
        /// </summary>
        /// <param name="taskId">任务</param>
        /// <param name="isGetRid">是否需要RID</param>
        /// <returns>返回：GroundingTaskData</returns>
        [ApiService("扫描上架：上架任务数据")]
        [return: ApiReturn("返回：GroundingTaskData")]
        public virtual GroundingTaskData GetGroundingTaskData([ApiParameter("任务")]double taskId, [ApiParameter("是否需要RID")]bool isGetRid)
        {
            var data = new GroundingTaskData();
            // RF.GetById loads the task by id, and a null result is reported as a missing putaway
            // task.
            var item = RF.GetById<TaskManagement>(taskId);
            if (item == null)
                throw new ValidationException("上架任务不存在".L10N());

            // 获取收货物料RID数据
            var asnSnList = new EntityList<AsnSn>();
            if (isGetRid)
                asnSnList = this.Service.Resolve<AsnService>().GetAsnSn(item.BillDtlId, false, new EagerLoadOptions().LoadWithViewProperty());

            data.AsnNo = item.BillNo;
            data.TaskId = item.Id;
            data.TaskNo = item.No;
            data.BillId = item.BillId;
            data.BillDtlId = item.BillDtlId;
            data.BillNo = item.BillNo;

            data.ItemId = item.ItemId;
            data.ItemCode = item.ItemCode;
            data.ItemName = item.ItemName;
            data.Qty = item.Qty;
            data.ToLocCode = item.SuggestToLocCode;
            data.ToLpn = item.SuggestToLpn;

            data.Level = (int)item.Level;
            data.LevelLabel = item.Level.ToLabel();

            //批次、SN管理、库位管理
            if (item.ItemId.HasValue)
            {
                var itemCtl = this.Service.Resolve<CYVIVO.WMS.Common.ItemExtController>();
                var itemStockData = itemCtl.GetItemStockData(item.ItemId.Value);
                if (itemStockData != null)
                {
                    // The flags are derived directly here instead of through the CheckIs helpers.
                    // A null IsBatch or IsSerialNumber counts as false. IsLocation is set only for
                    // serial-managed items whose SerialModel is FromWMS. Example: IsSerialNumber
                    // true with another serial model sets IsSerialNumber and leaves IsLocation
                    // unset.
                    data.IsBatch = itemStockData.IsBatch.HasValue && itemStockData.IsBatch.Value;
                    if (itemStockData.IsSerialNumber.HasValue && itemStockData.IsSerialNumber.Value)
                    {
                        data.IsSerialNumber = true;
                        if (itemStockData.SerialModel == Common.SerialModel.FromWMS)
                        {
                            data.IsLocation = true;
                        }
                    }
                }
            }

            if (asnSnList.Any())
            {
                // Each ASN serial record becomes one GroundingSnData with its SN, quantity and
                // unit name, in the order GetAsnSn returned them.
                data.GroundingSnList = new List<GroundingSnData>();
                asnSnList.ForEach(p =>
                {
                    data.GroundingSnList.Add(new GroundingSnData() { Sn = p.SN, Qty = p.Qty, Unit = p.ItemUnitName });
                });
            }
            return data;
        }
        #endregion
    }
}
