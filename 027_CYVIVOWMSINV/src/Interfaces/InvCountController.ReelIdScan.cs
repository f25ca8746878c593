/*
 * Handles the handheld side of counting stock by task for items whose serial numbers are tracked
 * by location. GetReelIdTaskGroupDatas lists the current user's eligible count tasks, grouped and
 * paged by task group, with header data from the matching stock count bills. ScanCountReelId
 * resolves a scanned label to one or more serial records and checks them against a count bill.
 * SubmitCountTaskData then either records a new surplus line or writes the actual quantity of an
 * executing task. The submit path runs inside a single "WMS" transaction, so its checks and saves
 * succeed or fail together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.Api;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain.Validation;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Interfaces;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Onhands;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.INV.Count;
using CYVIVO.Inventory.Commom;
using CYVIVO.WMS.INV.Interfaces.Datas;
using System.Transactions;
using CYVIVO.Inventory.Piles;
using CYVIVO.Items;

namespace CYVIVO.WMS.INV.Interfaces
{
    public partial class InvCountController : DomainController
    {
        /// <summary>
        /// Two modes share one entry point: when IsNewAdd is set it adds a new surplus detail line
        /// to the bill, otherwise it confirms the counted quantity of the task the current user is
        /// executing.
        /// </summary>
        [ApiService("按任务盘点：确认任务")]
        public virtual void SubmitCountTaskData([ApiParameter("确认任务信息")]CYVIVO.WMS.INV.Interfaces.Datas.SubmitCountTaskData data)
        {
            // Both lookups happen before the transaction opens; itemStockData may be null, and
            // each later use of it tolerates that.
            var pileController = AppRuntime.Service.Resolve<PileController>();
            var itemStockData = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(data.ItemCode);
            // Complete is reached only when every check and save inside succeeded; any
            // ValidationException thrown earlier skips it.
            using (SingleTransactionScope transaction = DbAccesserFactory.TransactionScope("WMS"))
            {
                //如果是盘盈:新建 
                if (data.IsNewAdd)
                {
                    // The bill is loaded with its view properties so that its range and detail
                    // lists can be read below.
                    StockCount stockCount = RF.GetById<StockCount>(data.BillId, new EagerLoadOptions().LoadWithViewProperty());
                    // A surplus line can only be added while the bill is audited, partly counted
                    // or counted; any other state is rejected.
                    if (stockCount.State != CountState.Audit && stockCount.State != CountState.PartCount && stockCount.State != CountState.FinishCount)
                            throw new ValidationException("盘点单:[{0}]的状态需要为审核、部分盘点、已盘点".L10nFormat(stockCount.No));
                    // Only the first range row of the bill is handed to the dimension check, so a
                    // bill with several ranges is checked against that one.
                    var countRange=stockCount.StockCountRangeList.FirstOrDefault();
                    ValidateCountDimension(stockCount, countRange,data);
                    
                     // The duplicate check compares every stock dimension but only against rows
                     // already flagged IsNewInventory, so an ordinary count row with the same
                     // dimensions does not block a new surplus line.
                     var stockCountDtl = stockCount.StockCountDetailList.FirstOrDefault(p => p.ItemId == data.ItemId && p.ItemExtProp == data.ItemExtProp  && p.WarehouseId == data.WarehouseId &&
                         p.StorageAreaCode == data.AreaCode && p.StorageLocationCode == data.LocationCode && p.LotCode == data.LotCode && p.Lpn == data.Lpn&&p.StorerCode==data.StorerCode
                        && p.ProjectNo == data.ProjectNo && p.TaskNo == data.TaskNo && (int)p.OnhandState.Value == data.OnhandState && p.IsNewInventory == true);

                    // A second identical surplus line is refused rather than merged.
                    if (stockCountDtl != null)
                        throw new ValidationException("已经存在的新增盘盈数据的库存参数完全重复".L10N());
                    //批号判断
                    if (itemStockData == null || itemStockData.IsBatch == null || itemStockData.IsBatch == false)
                    {
                        // For items without batch management the lot is normalised: an empty lot
                        // becomes "LotDefault", "LotDefault" stays, and any real lot such as
                        // "L001" is rejected.
                        if (data.LotCode.IsNullOrEmpty() || data.LotCode == "LotDefault")
                            data.LotCode = "LotDefault";
                        else
                            throw new ValidationException("不是批次管理批次号只能为空或LotDefault");
                    }
                    else
                    {
                        // Batch-managed items need a real lot, which must exist and belong to the
                        // same item and extension property name as the submitted data.
                        if (data.LotCode.IsNullOrEmpty() || data.LotCode == "LotDefault")
                            throw new ValidationException("批次管理物料必须有批次号且不是LotDefault");
                        var lotInf = AppRuntime.Service.Resolve<LotController>().GetLot(data.LotCode);
                        if (lotInf == null)
                            throw new ValidationException("批号不存在!".L10N());
                        if (lotInf.ItemId != data.ItemId || lotInf.ItemExtPropName != data.ItemExtPropName)
                            throw new ValidationException("批次[{0}]的物料跟扩展属性跟新增盘盈的不一致".L10nFormat(data.LotCode));
                    }
                    // The pallet number is checked before any detail row is created.
                    pileController.ValidatePileData(data.Lpn);//校验托盘的合法性
                    
                    // The created detail row is passed on so that serial data, when the item is
                    // serial managed, is tied to it.
                    var stcountdtl = CreateCountDtlData(data); 
                    //如果是序列号管理需要创建序列号数据
                    if (itemStockData?.IsSerialNumber == true)
                        CreateStockCountSnData(data, stcountdtl, itemStockData, false);
                        
                }
                else//按任务盘点确认
                {
                    // The task checks run in order: it must exist, be executing, be held by the
                    // current identity and point to the submitted detail.
                    TaskManagement task = RF.GetById<TaskManagement>(data.TaskId);
                    if (task == null)
                        throw new ValidationException("提交的任务不存在".L10N());
                    if (task.State != TaskState.Executing)
                        throw new ValidationException("盘点任务的状态不是执行中");
                    if (task.GetById != AppRuntime.IdentityId)
                        throw new ValidationException("盘点任务的任务领取人不是当前操作用户");
                    if (task.BillDtlId != data.BillDtlId)
                        throw new ValidationException("提交的盘点明细与盘点任务不一致".L10N());
                    // Bill and detail are loaded separately; both must exist and the detail id
                    // must be in the bill's own detail list.
                    StockCount stockCount = RF.GetById<StockCount>(data.BillId, new EagerLoadOptions().LoadWithViewProperty());
                    StockCountDetail stockCountDetail = RF.GetById<StockCountDetail>(data.BillDtlId, new EagerLoadOptions().LoadWithViewProperty());
                    if (stockCount == null || stockCountDetail == null || !stockCount.StockCountDetailList.Any(p => p.Id == data.BillDtlId))
                        throw new ValidationException("提交的盘点明细不属于该盘点单".L10N());
                    // The counted quantity is required on this path, since Value is read directly.
                    stockCountDetail.ActualCountQty = data.ActualCountQty.Value;
                    // The same quantity is written into the bill's in-memory detail list so that
                    // it agrees with the separately loaded detail before both are saved.
                    stockCount.StockCountDetailList.Where(p => p.Id == data.BillDtlId).ForEach(p => p.ActualCountQty = data.ActualCountQty.Value);
                    //保存
                    RepositoryFactory.Save(stockCountDetail);
                    // The detail is saved first, then the whole bill through its controller.
                    AppRuntime.Service.Resolve<StockCountController>().SaveStockCount(stockCount);
                    //如果是序列号管理重新创建序列号数据
                    if (itemStockData?.IsSerialNumber == true)
                        CreateStockCountSnData(data, stockCountDetail, itemStockData, false);
                }

                transaction.Complete();
            }

        }

        #region 扫描托盘条码获取支持盘点的数据
        /// <summary>
        /// 取有效的任务数据
        /// </summary>
        /// <param name="warehouseId">仓库ID</param>
        private List<TaskManagement> GetEffectTaskManagers(double warehouseId)
        {
            // The two-argument overload fills this list with the warehouse's candidate tasks.
            List<TaskManagement> taskManagements = new List<TaskManagement>();
            GetEffectTaskManagers(warehouseId, taskManagements);
            //序列号管理需要重新过滤任务
            var itemids = taskManagements.Where(p => p.ItemId.HasValue).Select(p => p.ItemId.Value).ToList();
            // Stock settings are fetched in one call for all task item ids rather than per task.
            var itemStockDatas = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(itemids);
            //位置跟踪序列号管理的物料ID
            var snItemIds = itemStockDatas.Where(p => p.IsSerialNumber.GetValueOrDefault() && p.SerialModel == SerialModel.Location).Select(p => p.ItemId).Distinct().ToList();
            // Tasks with no ItemId are never matched here, because snItemIds only holds item ids.
            // Such tasks are dropped before p.ItemId.Value is read.
            return taskManagements.Where(p => p.ItemId.HasValue && snItemIds.Contains(p.ItemId.Value)).ToList();
        }

        /// <summary>
        /// 获取按ReedId数据进行任务盘点执行的任务跟组对应的数据
        /// </summary>
        [ApiService("按任务盘点：获取任务组数据")]
        [ApiReturn("返回任务组集合：List<TaskGroupData>")]
        public virtual List<TaskGroupData> GetReelIdTaskGroupDatas([ApiParameter("仓库Id")]double warehouseId, [ApiParameter("查询关键字")]string keyword,
            [ApiParameter("日期")]string queryDate, [ApiParameter("页号")]int pageNumber, [ApiParameter("页码")]int pageSize)
        {
            // An empty list is the result whenever no eligible task or no matching group is found.
            List<TaskGroupData> results = new List<TaskGroupData>();
            var taskGroupController = AppRuntime.Service.Resolve<TaskGroupController>();
            var taskcontroller = AppRuntime.Service.Resolve<TaskController>();
            var stockCountController = AppRuntime.Service.Resolve<StockCountController>();


            // The keyword is converted once and reused for both the group query and the task
            // query.
            keyword = ToolController.ConvertKeyword(keyword);

            //先取相关任务
            var effectTasks = GetEffectTaskManagers(warehouseId);
            // Without eligible tasks there is no group to query, so the method returns early.
            if (effectTasks.Count == 0)
                return results;
            //有效的TG
            var effectTaskGroupIds = effectTasks.Where(p => p.TaskGroupId > 0).Where(p => p.TaskGroupId.HasValue)
                    .Select(p => p.TaskGroupId.Value).ToList();
            //当前满足条件的TG。有可能刚生成
            var taskGroups = taskGroupController.GetTaskGroupDatas(warehouseId,query=> {
                // Count task groups (027's only task groups, which keep no state of their own) of
                // this warehouse are listed when they own one of the user's eligible tasks, as
                // GetTaskGroupDatas lists them.
                query.Where(w => w.WarehouseId == warehouseId)
                          .Where(w => w.Id.IsIn(effectTaskGroupIds));
                // The group keyword matches bill number, location name or code, or creator name.
                if (!keyword.IsNullOrEmpty())
                    query.Where(w => w.BillNo.Contains(keyword) || w.LocationName.Contains(keyword)
                            || w.LocationCode.Contains(keyword) || w.CreateByName.Contains(keyword));
                // The date filter keeps only rows created strictly before the parsed date.
                if (!queryDate.IsNullOrEmpty())
                    query.Where(w => w.CreateOn < queryDate.ToDateTimeOrMax());
                // Groups are ordered by creator, bill, location and area; the same order is
                // applied again in memory below.
                query.OrderBy(o => o.CreateBy).ThenBy(t => t.BillNo).ThenBy(t => t.StorageLocationId).ThenBy(t => t.StorageAreaId);
                        }, new PagingInfo(pageNumber, pageSize));
            
            var taskGroupIds = taskGroups.Select(p => p.Id).Distinct().ToList();
            //过滤任务数据
            EagerLoadOptions eo = new EagerLoadOptions();
            eo.LoadWithViewProperty();
            // Tasks are selected by group id alone, so tasks in these groups that were not in the
            // eligible list are included too.
            var tasks = taskcontroller.GetTasks(query =>
            {
                // The task keyword is matched against task number, label number and serial number,
                // independently of the group keyword; a group found by its bill number whose tasks
                // do not match the keyword ends up with no tasks and is dropped below.
                if (!keyword.IsNullOrEmpty())
                    query.Where(p=>p.No.Contains(keyword)||p.LabelNo.Contains(keyword) || p.Sn.Contains(keyword));
                query.Where(p => p.TaskGroupId.IsIn(taskGroupIds));
                if (!queryDate.IsNullOrEmpty())
                    query.Where(p => p.CreateOn < queryDate.ToDateTimeOrMax());
            }, eo);

            //取盘点单数据
            var stockNos = taskGroups.Select(p => p.BillNo).Distinct().ToList();
            // ToDictionary throws if two returned bills share the same No; bills missing from the
            // dictionary leave BillId and StockBillNo unset.
            Dictionary<string, StockCount> countDataDict = stockCountController.GetStockCounts(stockNos).ToDictionary(p => p.No);

            //拼接任务数据
            taskGroups.OrderBy(p => p.CreateBy).ThenBy(p => p.BillNo).ThenBy(p => p.StorageLocationId).ThenBy(p => p.StorageAreaId).ForEach(p =>
            {
                // Tasks are matched to their group in memory; groups with no remaining tasks
                // produce no entry.
                var tasks1 = tasks.Where(x => x.TaskGroupId == p.Id).ToList();
                if (tasks1.Count > 0)
                {
                    TaskGroupData taskGroupData = new TaskGroupData();
                    taskGroupData.StorageLocationId = p.StorageLocationId;
                    taskGroupData.TaskGroupByLocations = p.LocationCode;

                    // Group ids, bill id and creator ids are cast from their stored types to long
                    // for the returned data.
                    taskGroupData.TaskGroupId = (long)p.Id;
                    taskGroupData.TaskBillNo = p.BillNo;
                    //取盘点头数据
                    if (countDataDict.ContainsKey(p.BillNo))
                    {
                        taskGroupData.BillId = (long)countDataDict[p.BillNo].Id;
                        taskGroupData.StockBillNo = countDataDict[p.BillNo].No;
                    }
                    // Count is the number of tasks shown for the group after keyword and date
                    // filtering, not the group's full task count.
                    taskGroupData.Count = tasks1.Count;
                    taskGroupData.ClaimByName = p.CreateByName;
                    taskGroupData.ClaimBy = (long)p.CreateBy;

                    taskGroupData.Tasks = new List<TaskData>();
                    //任务状态取任务数据中最低的任务状态（TaskState中数值越小状态进度越靠前）
                    taskGroupData.State = tasks1.Select(q => q.State).OrderBy(x => x).FirstOrDefault();

                    // The status text is chosen by priority: any executing task wins, then any
                    // being assigned, then any pending, otherwise the group shows as finished; a
                    // group with one pending and one executing task shows 执行中.
                    if (tasks1.Any(x => x.State == TaskState.Executing))
                        taskGroupData.Status = "执行中";
                    else if (tasks1.Any(x => x.State == TaskState.Assignment))
                        taskGroupData.Status = "分配中";
                    else if (tasks1.Any(x => x.State == TaskState.Pending))
                        taskGroupData.Status = "待执行";
                    else
                        taskGroupData.Status = "已完工";

                    // Each task is copied field by field, and most optional values are set only
                    // when present, leaving the TaskData defaults otherwise.
                    tasks1.ForEach(p1 =>
                    {
                        TaskData taskData = new TaskData();
                        taskData.TaskId = (long)p1.Id;
                        taskData.TaskBillNo = p1.No;
                        if (p.ItemId != null)
                            taskData.BillDtlId = (long)p1.BillDtlId;
                        if (p.Lot != null)
                            taskData.LotCode = p1.Lot;
                        if (p1.ItemCode != null)
                            taskData.ItemCode = p1.ItemCode;
                        if (p1.ItemName != null)
                            taskData.ItemName = p1.ItemName;
                        if (p1.ItemId != null)
                            taskData.ItemId = (long)p1.ItemId;
                        if (p1.Specification != null)
                            taskData.Specification = p1.Specification;
                        if (p1.ItemUnitName != null)
                            taskData.ItemUnitName = p1.ItemUnitName;
                        if (p1.ItemUnitId != null)
                            taskData.ItemUnitId = (long)p1.ItemUnitId;
                        if (p1.StorageAreaId != null)
                            taskData.StorageAreaId = (long)p1.StorageAreaId;
                        if (p1.StorageAreaCode != null)
                            taskData.StorageAreaCode = p1.StorageAreaCode;
                        if (p1.StorageLocationId != null)
                            taskData.StorageLocationId = (long)p1.StorageLocationId;
                        if (p1.StorageLocationCode != null)
                            taskData.StorageLocationCode = p1.StorageLocationCode;
                        if (p1.SuggestQty != null)
                            taskData.SuggestQty = Convert.ToDecimal(p1.TaskQty);
                        if (p1.TaskQty != null)
                            taskData.TaskQty = Convert.ToDecimal(p1.TaskQty);
                        if (p1.Lpn != null)
                            taskData.Lpn = p1.Lpn;
                        if (p1.State != null)
                            taskData.State = p1.State;
                        if (p1.State != null)
                            taskData.StateText = p1.State.ToDescription();
                        if (p1.Sn != null)
                            taskData.Sn = p1.Sn;
                        if (p1.ItemQcState != null)
                        {
                            // The quality state is stored as its integer value; 0 and 1 have their
                            // own texts and every other value gets the third text.
                            taskData.ItemQcState =(long) ((int)p1.ItemQcState);
                            taskData.ItemQcStateText = taskData.ItemQcState == 0 ? "合格品" : taskData.ItemQcState == 1 ? "不合格品" : "报废品";
                        } 
                        taskData.ItemStateName = p1.ItemStateName;
                        if (p1.AllocationStrategy != null)
                            taskData.AllocationStrategy = p1.AllocationStrategy;
                        if (p1.CreateBy != null)
                            taskData.CreateBy = (long)p1.CreateBy;
                        if (p1.CreateByName != null)
                            taskData.CreateByName = p1.CreateByName;
                        if (p1.CreateOn != null)
                            taskData.CreateOn = p1.CreateOn;
                        if (p1.CreateOn != null)
                            taskData.CreateOnText = p1.CreateOn.Value.ToString(TimeFormat.Datetime);
                        if (p1.Qty != null)
                            taskData.Qty = (long)p1.Qty;
                        if (p1.QtyUnit != null)
                            taskData.QtyUnit = p1.QtyUnit;
                        taskData.ProjectNo = p1.ProjectNo;
                        // A missing stock state is reported as usable stock, while the state name
                        // is taken from the raw nullable value.
                        taskData.OnhandState = p1.OnhandState ?? OnhandState.UseableStock;
                        taskData.OnhandStateName = p1.OnhandState.ToDescription();

                        if (p1.StorageLocationType != null)
                            taskData.StorageLocationType = p1.StorageLocationType;
                        taskData.CountResultType = p1.CountResultType;
                        // A task without a count result type shows "-" as its text.
                        taskData.CountResultTypeText = p1.CountResultType.HasValue ? p1.CountResultType.ToDescription() : "-";
                        taskData.NewInventoryItemExtProp = p1.NewInventoryItemExtProp;
                        taskData.NewInventoryItemExtPropName = p1.NewInventoryItemExtPropName;
                        taskData.NewInventoryLocationCode = p1.NewInventoryLocationCode;
                        taskData.WarehouseWorkingModeText = p1.WarehouseWorkingModeName;
                        // A missing warehouse id is returned as 0.
                        taskData.WarehouseId = p1.WarehouseId ?? 0;
                        taskData.LabelNo = p1.LabelNo;
                        taskGroupData.Tasks.Add(taskData);

                    });
                    // The group's task quantity is the sum over its listed tasks.
                    taskGroupData.TaskQty = taskGroupData.Tasks.Sum(x => x.TaskQty);

                    results.Add(taskGroupData);
                }
            });
            return results;
        }

        /// <summary>
        /// 扫描ReedId识别
        /// </summary>
        [ApiService("扫描ReedId：扫描识别")]
        [ApiReturn("返回数据：CountScanReturnData")]
        public virtual List<CountScanReturnData> ScanCountReelId(CountScanData data)
        {
            // Returns one row per serial number found under the scanned label, after checking the
            // label, its serial states, the warehouse and the count bill.
            var packingLabelSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();
            List<CountScanReturnData> rst = new List<CountScanReturnData>();
            //校验条码**
            var packstart = AppRuntime.Service.Resolve<PackingLabelExService>().GetPackingLabel(data.RID);
            // A label that the lookup does not return is rejected before anything else is read.
            if (packstart == null)
                throw new ValidationException("标签不存在或已作废！".L10N());

            // The label's item must be serial managed with location tracking; ItemId is read
            // directly, so it is expected to be set on the label.
            var item = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(packstart.ItemId.Value);
            if (item == null || item.SerialModel != SerialModel.Location)
                throw new ValidationException("标签关联物料不是位置跟踪序列号管理物料！".L10N());

            //判断该Reel ID之下有无下一级条码
            //获取下一级标签Reel ID清单（不包含作废的标签）
            var subBarCodes = AppRuntime.Service.Resolve<PackingLabelExService>().GetLowestLabelBaseDataExts(data.RID);
            PackingLabelSn packingLabelSn;
            if (subBarCodes.Count == 0)
            {
                // A label without children must have its own serial record.
                packingLabelSn = AppRuntime.Service.Resolve<PackingLabelSnService>().GetPackingLabelSn(data.RID, new EagerLoadOptions().LoadWithViewProperty());
                if (packingLabelSn == null)
                {
                    throw new ValidationException("标签[{0}]没有下级条码而且在序列号状态表不存在!".L10nFormat(data.RID));
                }
                // Only serials in storage, distributed or shipped state can be counted.
                if (packingLabelSn.SNState != SNState.Storage && packingLabelSn.SNState != SNState.Distributed && packingLabelSn.SNState != SNState.Shipped)
                    throw new ValidationException("标签[{0}]状态不是“入库、分配、出库”之一".L10nFormat(data.RID));
                rst.Add(new CountScanReturnData
                {
                    ItemCode = packingLabelSn.ItemCode,
                    Sn = data.RID,
                    ItemId = packingLabelSn.ItemId,
                    ItemName = packingLabelSn.ItemName,
                    ItemUnit = packingLabelSn.ItemUnitName,
                    Qty = packingLabelSn.Qty,
                    LotCode = packingLabelSn.Lot,
                    ItemExtProp = packstart.ItemExtProp,
                    ItemExtPropName = packstart.ItemExtPropName
                });
            }
            else
            {
                // Scrapped child labels are left out before serial records are fetched.
                var reelIds = subBarCodes.Where(p => p.IsScrapped == false).Select(p => p.No).ToList();
                //取序列号状态
                EagerLoadOptions eo = new EagerLoadOptions();
                eo.LoadWith(PackingLabelSn.ItemProperty);
                eo.LoadWith(Item.UnitProperty);
                var packingLabelSns = packingLabelSnService.GetPackingLabelSns(reelIds);
                // If none of the children has a serial record, the scanned label is reported as
                // missing.
                if (packingLabelSns.Count == 0)
                    throw new ValidationException("ReelID:[{0}]不存在".L10nFormat(data.RID));

                // A single child in a disallowed state rejects the whole scan, not just that
                // child.
                if (packingLabelSns.Any(p => p.SNState != SNState.Storage && p.SNState != SNState.Distributed && p.SNState != SNState.Shipped))
                {
                    throw new ValidationException("标签[{0}]最下级条码状态不是“入库、分配、出库”之一".L10nFormat(data.RID));
                }
                // The first serial record stands for the whole scan in the warehouse, range and
                // lot checks that follow.
                packingLabelSn = packingLabelSns.FirstOrDefault();
                packingLabelSns.ForEach(p =>
                {
                    rst.Add(new CountScanReturnData
                    {
                        ItemCode = p.Item.Code,
                        Sn = p.Sn,
                        ItemId = p.ItemId,
                        ItemName = p.Item.Name,
                        ItemUnit = p.Item.Unit.Name,
                        Qty = p.Qty,
                        LotCode = p.Lot,
                        ItemExtProp = p.ItemExtProp,
                        ItemExtPropName = p.ItemExtPropName
                    });
                });
            }
            //校验:盘点单状态、以及扫描的标签仓库、库存状态、物料是否在盘点单中以及初盘、复盘
            if (packingLabelSn == null)
                return rst;
            // Rows are built before these checks, so any failure below discards them and returns
            // only the error.
            if (packingLabelSn.WarehouseId != data.WarehouseId)
                throw new ValidationException("最下级条码在序列号状态表关联的仓库不是当前登录的仓库！".L10N());
            // The bill is looked up by the number sent with the scan; a finished or closed bill
            // refuses further scans.
            var stockCount = AppRuntime.Service.Resolve<StockCountController>().GetStockCount(data.BillNo);
            if (stockCount == null)
                throw new ValidationException("盘点单[{0}]不存在！".L10nFormat(data.BillNo));
            if (stockCount.State == CountState.Finished || stockCount.State == CountState.Close)
                throw new ValidationException("盘点单[{0}]状态已完工或已关闭！".L10nFormat(data.BillNo));

            // The range check receives the scanned rows as well as the representative serial.
            ValidationCountRange(data, stockCount, packingLabelSn, rst);

            // lotId stays null when the serial has no lot or when the lot lookup finds nothing.
            double? lotId = null;
            if (packingLabelSn.Lot.IsNotEmpty())
                lotId = AppRuntime.Service.Resolve<LotController>().GetLot(packingLabelSn.Lot)?.Id;
            // The task check runs last, after range validation, with the bill, the representative
            // serial and the resolved lot id.
            ValidReelIdForTaskData(data, stockCount, packingLabelSn, lotId);
            // On success the rows hold one entry per serial, or one entry for a label that is
            // itself a serial.
            return rst;
        }
        #endregion
    }
}
