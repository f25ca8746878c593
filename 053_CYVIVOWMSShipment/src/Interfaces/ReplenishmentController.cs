/*
 * Serves the replenishment API: it lists replenishment tasks, identifies scanned codes, confirms a
 * claimed task against chosen stock, and runs a manual replenishment flow. Task confirmation
 * (SubmitTask) checks the task, the quantities, the target LPN, the container and the serial
 * numbers. It then records the actual stock and quantity on the task's ReplenishPlanAssign and
 * hands it to ReplenishPlanController, all inside one "WMS" transaction scope. Manual
 * replenishment runs in steps: ManualReplenishmentQuery computes suggested lines from ItemIOLimit
 * settings, and GetOnHand proposes stock for one line. Then either CreateReplensh creates and
 * releases plans, or SubmitReplenishment creates an already-executing plan, an auto-finished task
 * and the inventory transaction in one scope. CreateBill is the plan builder shared by both
 * creation paths, and no state is kept on the controller between calls.
 */
namespace CYVIVO.WMS.Shipment.Interfaces
{
    #region 系统引用
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using CYVIVO.Api;
    using CYVIVO.Core.Enums;
    using CYVIVO.Items;
    using CYVIVO.Data;
    using CYVIVO.Data.Transaction;
    using CYVIVO.Domain;
    using CYVIVO.Domain.Validation;
    using CYVIVO.Inventory.Onhands;
    using CYVIVO.Inventory.Strategy;
    using CYVIVO.Inventory.Task;
    using CYVIVO.Inventory.Transactions;
    using CYVIVO.Inventory.TransactionProcessing;
    using CYVIVO.Resources.Employees;
    using CYVIVO.Warehouses;
    using CYVIVO.WMS.Common;
    using CYVIVO.WMS.Containers;
    using CYVIVO.WMS.Labels;
    using CYVIVO.WMS.Interfaces.Datas;
    using CYVIVO.WMS.Strategy;
    using LocationState = CYVIVO.Domain.State;
    using LocationData = CYVIVO.WMS.Receipt.Interfaces.LocationData;
    #endregion

    /// <summary>
    /// 上架补货明细
    /// </summary>
    public class ReplenishmentController : DomainController
    {
        #region 获取补货任务
        /// <summary>
        /// 按任务补货：获取补货任务
        /// </summary>
        /// <param name="warehouseId">仓库Id</param>
        /// <param name="keyword">查询关键字</param>
        /// <param name="queryDate">日期</param>
        /// <param name="pageNumber">页号</param>
        /// <param name="pageSize">页码</param>
        /// <returns>返回待补货任务集合：List<ReplenishmentTaskData></returns>
        [ApiService("按任务补货：获取补货任务")]
        [return: ApiReturn("返回待补货任务集合：List<ReplenishmentTaskData>")]
        public virtual List<ReplenishmentTaskData> GetReplenishmentTasks([ApiParameter("仓库Id")] double warehouseId, [ApiParameter("查询关键字")] string keyword, [ApiParameter("日期")] string queryDate, [ApiParameter("页号")]int pageNumber, [ApiParameter("页码")]int pageSize)
        {
            var taskController = this.Resolve<TaskController>();
            var itemController = this.Resolve<ItemExtController>();
            // The normalised keyword is what the substring filters below match against, and the
            // empty check also runs on the normalised value.
            keyword = ToolController.ConvertKeyword(keyword);
            List<ReplenishmentTaskData> datas = new List<ReplenishmentTaskData>();
            // Paged query over ReplenishOnShel task managements. The lambda adds a join and
            // filters, and the final true is passed on to TaskController unchanged.
            var tasks = taskController.GetTaskManagements(OperationType.ReplenishOnShel, null,
                               e =>
                               {
                                   // The warehouse side depends on the plan's order type. For 移仓补货
                                   // and 仓间补货 the task's FromWarehouseId must equal warehouseId,
                                   // and for 发货补货 its ToWarehouseId must. Tasks whose plan has any
                                   // other order type drop out of the join, and only tasks of
                                   // TransactionType 拣货 are kept.
                                   e.Join<ReplenishPlan>((p, i) => (p.BillId == i.Id) &&
                                                   (((i.OrderType == OrderType.移仓补货||i.OrderType == OrderType.仓间补货) && p.FromWarehouseId == warehouseId) || (i.OrderType == OrderType.发货补货 && p.ToWarehouseId == warehouseId)))
                                                   .Where(p=>p.TransactionType == TransactionType.拣货);
                                   // One keyword matches by substring against the task number, the
                                   // bill number or the item code, so a short keyword can match
                                   // many tasks.
                                   if (!keyword.IsNullOrEmpty()) e.Where(p=>p.No.Contains(keyword) || p.BillNo.Contains(keyword) || p.Item.Code.Contains(keyword));
                                   if (!queryDate.IsNullOrEmpty())
                                   {
                                       DateTime date;
                                       // A date that cannot be parsed fails the whole call with a
                                       // ValidationException instead of being ignored.
                                       if (!DateTime.TryParse(queryDate, out date)) throw new ValidationException("日期[{0}]格式不正确".L10nFormat(queryDate));
                                       // Half-open range from midnight of the parsed day to
                                       // midnight of the next. Any time part in queryDate is
                                       // dropped by date.Date, so every task released that day
                                       // matches.
                                       e.Where(p=> p.ReleaseDate >= date.Date && p.ReleaseDate < date.Date.AddDays(1));
                                   }
                               },
                               new PagingInfo(pageNumber, pageSize),
                               true
                               );
            EntityList<ReplenishPlan> ReplenishPlans = null;
            EntityList<ReplenishPlanDetail> replenishPlanDetails = null;
            Dictionary<double, ReplenishPlanAssign> replenishPlanAssigns = null;
            // The three lookups are loaded only when the page holds tasks. When it is empty they
            // stay null, and HandleReplenishmentTask iterates nothing, so the nulls are never
            // read.
            if (tasks.Count > 0)
            {
                 // Plans, plan details and assignments are fetched in three batched calls over
                 // distinct ids, rather than once per task.
                 ReplenishPlans = this.Resolve<ReplenishPlanController>().GetReplenishPlans(tasks.Select(p=>p.BillId).Distinct().ToList());
                 replenishPlanDetails = this.Resolve<ReplenishPlanController>().GetReplenishPlanDetails(tasks.Select(p=>p.BillDtlId).Distinct().ToList());
                 // Assignments are keyed by their own Id, which is what each task's TaskSourceId
                 // refers to.
                 replenishPlanAssigns = this.Resolve<ReplenishPlanController>().GetReplenishPlanAssignList(tasks.Select(p=>p.TaskSourceId).Distinct().ToList()).ToDictionary(p=>p.Id);
            }
            // Stock data is keyed by ItemId so that the serial-number flags can be looked up per
            // task. This call runs even when the task list is empty.
            var itemStockDic = itemController.GetItemStockData(tasks.Select(p=>p.Item.Id).Distinct().ToList()).ToDictionary(p=>p.ItemId);
            datas.AddRange(HandleReplenishmentTask(tasks, ReplenishPlans, replenishPlanDetails, replenishPlanAssigns, itemStockDic));
            return datas;
        }
        /// <summary>
        /// Maps each task to a ReplenishmentTaskData in task order. Where the source and target
        /// locations come from depends on the plan's order type, and serial flags come from the
        /// item stock data.
        /// </summary>
        private List<ReplenishmentTaskData> HandleReplenishmentTask(EntityList<TaskManagement> tasks, EntityList<ReplenishPlan> replenishments, EntityList<ReplenishPlanDetail> replenishPlanDetails, Dictionary<double, ReplenishPlanAssign> dictReAssig, Dictionary<double, ItemStockData> itemStockDic)
        {
            List<ReplenishmentTaskData> results = new List<ReplenishmentTaskData>();
            tasks.ForEach(e =>
            {
                ReplenishmentTaskData data = new ReplenishmentTaskData();
                data.TaskId = e.Id;
                data.TaskNo = e.No;
                data.BillId = e.BillId;
                data.BillDtlId = e.BillDtlId;
                data.BillNo = e.BillNo;
                // ReleaseDate is read through .Value, so every task reaching here must carry a
                // release date.
                data.ReleaseDate = e.ReleaseDate.Value.ToString(CYVIVO.Core.DateTimeFormat.MMddHHmm);
                data.ItemId = e.ItemId.Value;
                data.ItemCode = e.Item.Code;
                data.ItemName = e.Item.Name;
                data.SpecificationModel = e.Item.SpecificationModel;
                data.UnitCode = e.Item.Unit.Name;
                data.Qty = e.Qty;
                data.Lot = e.SuggestLot.Code;
                data.Level = (int)e.Level;
                // Starts as false and is set to true only for items whose SerialModel is 自定义序列号.
                data.IsLocation = false;
                var replenish = replenishments.FirstOrDefault(p => p.Id == e.BillId);
                ReplenishPlanAssign planAssign = null;
                // When the dictionary is null or holds no entry for TaskSourceId, planAssign stays
                // null, and the null-conditional reads below then give null codes and LPNs.
                if (dictReAssig != null)
                {
                    dictReAssig.TryGetValue(e.TaskSourceId, out planAssign);
                }
                // For 移仓补货 both ends come from the task's own suggestions, and the warehouse shown
                // is the plan's StayWarehouseId.
                if(replenish.OrderType == OrderType.移仓补货)
                {
                    data.WarehouseId = replenish.StayWarehouseId;
                    data.FromLocCode = e.SuggestFromLoc?.Code;
                    data.FromLpn = e.SuggestFromLpn;
                    data.ToLocCode = e.SuggestToLoc?.Code;
                    data.ToLpn = e.SuggestToLpn; 
                }
                // For 仓间补货 the source comes from the task, while the destination is the
                // assignment's pick-to location and LPN.
                if (replenish.OrderType == OrderType.仓间补货)
                {
                    data.WarehouseId = replenish.StayWarehouseId;
                    data.FromLocCode = e.SuggestFromLoc?.Code;
                    data.FromLpn = e.SuggestFromLpn;
                    data.ToLocCode = planAssign?.PickToLocation?.Code;
                    data.ToLpn = planAssign?.PickToLpn; 
                }
                // For 发货补货 the warehouse is SourceWarehouseId, the source is the assignment's
                // pick-to location, and the destination is the task's suggested target. An order
                // type matching none of the three branches leaves the warehouse and locations at
                // their defaults.
                if (replenish.OrderType == OrderType.发货补货)
                {
                    data.WarehouseId = replenish.SourceWarehouseId;
                    data.FromLocCode = planAssign?.PickToLocation?.Code;
                    data.FromLpn = planAssign?.PickToLpn;
                    data.ToLocCode = e.SuggestToLoc?.Code;
                    data.ToLpn = e.SuggestToLpn;
                }
                // Extension properties come from the plan detail matching BillDtlId, and stay null
                // when no detail is found.
                var detail = replenishPlanDetails.FirstOrDefault(q=>q.Id == e.BillDtlId);
                data.ItemExtProp = detail?.ItemExtProp;
                data.ItemExtPropName = detail?.ItemExtPropName;
                // The warehouse is loaded once per task; when the id is unknown, WarehouseCode is
                // left unset.
                var warehouse = Domain.RF.GetById<Warehouse>(data.WarehouseId);
                if (warehouse != null) data.WarehouseCode = warehouse.Code;              
                data.OrderType = replenish.OrderType.ToLabel();
                // Items with no stock data, or whose IsSerialNumber is null, are reported as not
                // serialised.
                if (itemStockDic.ContainsKey(e.ItemId.Value) && itemStockDic[e.ItemId.Value].IsSerialNumber != null)
                {
                    if (itemStockDic[e.ItemId.Value].SerialModel== SerialModel.自定义序列号)
                    {
                        data.IsLocation = true;
                    }
                    data.IsSerialNumber = (bool)itemStockDic[e.ItemId.Value].IsSerialNumber;
                    // Overrides the stock flag: when the plan's source and stay warehouse are the
                    // same and the item's model is 无序列号管理, IsSerialNumber is false. For example, a
                    // plan with the same warehouse on both sides and an item flagged
                    // IsSerialNumber true under 无序列号管理 is shown as false.
                    if(replenish.SourceWarehouseId == replenish.StayWarehouseId && itemStockDic[e.ItemId.Value].SerialModel == SerialModel.无序列号管理)
                    {
                        data.IsSerialNumber = false;
                    }
                }
                else data.IsSerialNumber = false;

                results.Add(data);
            });
            return results;
        }
        #endregion

        #region 补货任务确认
        /// <summary>
        /// 补货任务确认:扫描识别
        /// </summary>
        /// <param name="warehouseId">仓库Id</param>
        /// <param name="keyWord">扫描识别</param>
        /// <returns>返回扫描识别信息：ReplenishmentAutoData</returns>
        [ApiService("补货任务确认:扫描识别")]
        [return: ApiReturn("返回扫描识别信息：ReplenishmentAutoData")]
        public virtual ReplenishmentAutoData GetAutoScanForReplenishment([ApiParameter("仓库Id")] double warehouseId, [ApiParameter("扫描识别")] string keyWord)
        {
            // Tries the scanned text as a location, then an LPN, then a lot code, then a packing
            // label, and stops at the first match. Type is 0, 1, 2 or 3 in that order, so text
            // that is both a location code and an LPN reports as a location.
            var invOnHandController = this.Resolve<InvOnhandController>();
            ReplenishmentAutoData results = new ReplenishmentAutoData();
            //库位
            if (invOnHandController.GetLotOnhandForAutoScan(warehouseId, e => e.Join<StorageLocation>((x, y) => x.StorageLocationId == y.Id && y.Code == keyWord && y.State == LocationState.Enabled)).Count > 0)
            {
                results.Code = keyWord;
                results.Type = 0;
                return results;
            }

            //Lpn
            if (invOnHandController.GetLotOnhandForAutoScan(warehouseId, e => e.Where(p => p.Lpn == keyWord)).Count > 0)
            {
                results.Code = keyWord;
                results.Type = 1;
                return results;
            }

            //批次
            if (invOnHandController.GetLotOnhandForAutoScan(warehouseId, e => e.Where(p => p.LotCode == keyWord)).Count > 0)
            {
                results.Code = keyWord;
                results.Type = 2;
                return results;
            }
            //序列号
            var package = Resolve<PackingLabelExService>().GetPackingLabel(keyWord);
            if (package != null)
            {
                results.Code = package.Lot;
                results.Type = 3;
                return results;
            }
            // Reached only when all four lookups found nothing.
            throw new ValidationException("扫描的内容有误!");
        }

        /// <summary>
        /// 补货任务确认:提交任务
        /// </summary>
        /// <param name="taskData">任务数据</param>
        [ApiService("补货任务确认:提交任务")]
        public virtual void SubmitReplenishmentTask([ApiParameter("任务数据")]SubmitReplenishmentTaskData taskData)
        {
            // Thin API entry; all checks and writes happen in SubmitTask.
            SubmitTask(taskData);
        }

        /// <summary>
        /// Confirms one claimed task. It checks the task, stock, quantities, LPN, container and
        /// serials, then writes the actual execution onto the assignment, lets
        /// ReplenishPlanController process it, and saves. trans.Complete is reached only after the
        /// last save, so any exception thrown on the way ends the scope without completing it.
        /// </summary>
        private void SubmitTask(SubmitReplenishmentTaskData taskData)
        {
            using (var trans = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                //检查
                var task = Domain.RF.GetById<TaskManagement>(taskData.TaskId);
                // The task must exist, be in state 执行中, and have its GetById value equal to the
                // current AppRuntime.IdentityId.
                if (task == null) throw new ValidationException("任务数据不存在!".L10N());
                if (task.State != TaskState.执行中) throw new ValidationException("任务:{0}状态不是执行中!".L10nFormat(task.No));
                if (task.GetById != AppRuntime.IdentityId) throw new ValidationException("任务:{0}领取人不是当前操作用户!".L10nFormat(task.No));
                // A task's TaskSourceId must resolve to a ReplenishPlanAssign, and that assignment
                // is what gets updated below.
                var assign = Domain.RF.GetById<ReplenishPlanAssign>(task.TaskSourceId);
                if (assign == null) throw new ValidationException("任务:{0}的来源不是补货分配分配数据".L10nFormat(task.No));
                var confirmOnhand = Domain.RF.GetById<CYVIVO.Inventory.Onhands.LotLpnOnhand>(taskData.ConfirmLotLpnOnhandId);
                if (confirmOnhand == null) throw new ValidationException("补货库存不存在,请检查提交的任务:{0}数据!".L10nFormat(task.No));
                // When the confirmed on-hand is the one the assignment already points at, the task
                // quantity is added to its available quantity. For example, with task Qty 10 and
                // AvailableQty 5, up to 15 may be confirmed.
                if (assign.LotLpnOnhandId == taskData.ConfirmLotLpnOnhandId)  //判断当前所选确认库存为任务所分配的库存
                {
                    if (taskData.ConfirmReplenishQty > task.Qty + confirmOnhand.AvailableQty) throw new ValidationException("确认补货数数:{0}需要小于等于“任务的数量+确认库存ID的可用数”".L10nFormat(taskData.ConfirmReplenishQty));
                }
                else   //判断当前所选确认库存不为任务所分配的库存
                {
                    // Any other on-hand only offers its available quantity. With AvailableQty 5,
                    // confirming 14 fails here even if the task asks for 10.
                    if (taskData.ConfirmReplenishQty > confirmOnhand.AvailableQty) throw new ValidationException("确认补货数:{0}需要小于等于确认库存ID的可用数:{1}".L10nFormat(taskData.ConfirmReplenishQty, confirmOnhand.AvailableQty));
                }
                // Confirming more than the task quantity is further bounded by the plan detail and
                // the item's over-issue limits. Amounts up to the task quantity skip these checks.
                if (taskData.ConfirmReplenishQty > task.Qty)
                {
                    var replenishPlanDtl = Domain.RF.GetById<ReplenishPlanDetail>(taskData.BillDtlId);
                    // The IO limit is looked up by item and the submitted WarehouseId, and a
                    // missing limit fails the submit.
                    var itemIOLimit = this.Resolve<ItemExtController>().GetItemIOLimitData(task.ItemId.Value, taskData?.WarehouseId);
                    if (itemIOLimit == null) throw new ValidationException("任务:{0}的单据明细不是补货明细数据".L10nFormat(task.No));
                    // Ratio limit: UnFinishQty + ConfirmQty × OutUpLimitMultiple, where a null
                    // multiple counts as 0. With UnFinishQty 10, ConfirmQty 10 and multiple 0.2,
                    // the ceiling is 12.
                    if (taskData.ConfirmReplenishQty > replenishPlanDtl.UnFinishQty + replenishPlanDtl.ConfirmQty * (itemIOLimit.OutUpLimitMultiple == null ? 0 : itemIOLimit.OutUpLimitMultiple.Value)) throw new ValidationException("确认补货数数:{0}不能大于补货明细的“未完工数+确认补货数*超发比例上限”".L10nFormat(taskData.ConfirmReplenishQty));
                    // Absolute limit: UnFinishQty + MaxOutUpLimit, where null counts as 0. With
                    // UnFinishQty 10 and MaxOutUpLimit 3 the ceiling is 13, so confirming 12
                    // passes both checks while 13 fails the ratio check.
                    if (taskData.ConfirmReplenishQty > replenishPlanDtl.UnFinishQty + (itemIOLimit.MaxOutUpLimit == null ? 0 : itemIOLimit.MaxOutUpLimit.Value)) throw new ValidationException("确认补货数数:{0}不能大于“未完工数+超发数量上限”".L10nFormat(taskData.ConfirmReplenishQty));
                }
                var replenish = Domain.RF.GetById<ReplenishPlan>(task.BillId);
                if (replenish == null) throw new ValidationException("任务:{0}的单据不是补货数据".L10nFormat(task.No));
                // This prefix only shapes the error text below. It is "目标" for 移仓补货 and 发货补货, "在途"
                // for 收货补货, and empty for other types.
                string destination = "";
                if (replenish.OrderType == OrderType.移仓补货 || replenish.OrderType == OrderType.发货补货) destination = "目标";
                if (replenish.OrderType == OrderType.收货补货) destination = "在途";
                // An empty ToLpn or "*" means no target LPN, and the uniqueness check is skipped.
                if (!taskData.ToLpn.IsNullOrEmpty() && taskData.ToLpn != "*")
                {
                    // Looks for other on-hand rows in the warehouse with the same LPN at a
                    // location code other than ToLocCode, excluding the confirmed row. Any hit
                    // fails, so one LPN can hold stock at only one location.
                    var badOns = this.Resolve<InvOnhandController>().GetLotLpnOnhands(taskData.WarehouseId, e => e.Join<StorageLocation>((a, b) => a.StorageLocationId == b.Id && a.Lpn == taskData.ToLpn && b.Code != taskData.ToLocCode && a.Id != confirmOnhand.Id), true);
                    if (badOns.Count > 0) throw new ValidationException((destination + "LPN{0}只能在" + destination + "库位{1}有库存").L10nFormat(taskData.ToLpn, taskData.ToLocCode) + "");
                }
                // "*" or empty means no container. Otherwise the container must exist and be 闲置 or
                // 使用中.
                if (!taskData.ContainerCode.IsNullOrEmpty() && taskData.ContainerCode != "*")
                {
                    var serverController = this.Resolve<CYVIVO.WMS.Containers.ContainerController>();
                    var c = serverController.GetContainer(taskData.ContainerCode);
                    if (c == null) throw new ValidationException("容器:{0}不存在".L10nFormat(taskData.ContainerCode));
                    if (!(c.State == ContainerState.闲置 || c.State == ContainerState.使用中)) throw new ValidationException("容器:{0}不是闲置、使用中状态".L10nFormat(taskData.ContainerCode));
                }
                // Serial checks run before the assignment is changed, so a serial mismatch leaves
                // the assignment untouched.
                ValidateSubmitReplenishSn(taskData, assign);

                // Records what was actually done: the stock used, the quantity, the executor and
                // the time.
                assign.ActualLotLpnOnhandId = confirmOnhand.Id;
                assign.ActualQty = taskData.ConfirmReplenishQty;
                assign.IsExecute = true;
                assign.ExecutorId = AppRuntime.IdentityId;
                assign.ExecuteDateTime = DateTime.Now;
                // For 移仓补货 and 发货补货 the destination is a location in the stay warehouse and goes
                // into the Target fields. For 仓间补货 it is looked up in the source warehouse and
                // goes into the PickTo fields.
                if (replenish.OrderType == OrderType.移仓补货 || replenish.OrderType == OrderType.发货补货)
                {
                    var toLoc = this.Resolve<WarehouseController>().GetStorageLocation(replenish.StayWarehouseId, taskData.ToLocCode);
                    if (toLoc == null) throw new ValidationException("库位:[{0}]不存在".L10nFormat(taskData.ToLocCode));
                    assign.TargetLocationId = toLoc.Id;
                    assign.TargetLpn = taskData.ToLpn;
                }
                if (replenish.OrderType == OrderType.仓间补货)
                {
                    var toLoc = this.Resolve<WarehouseController>().GetStorageLocation(replenish.SourceWarehouseId, taskData.ToLocCode);
                    if (toLoc == null) throw new ValidationException("库位:[{0}]不存在".L10nFormat(taskData.ToLocCode));
                    assign.PickToLocationId = toLoc.Id;
                    assign.PickToLpn = taskData.ToLpn;
                }

                // The assignment is saved before SubmitTaskByReplenishPlanAssign runs, and the
                // plan is saved after it, so the plan keeps whatever that call changed.
                RepositoryFactory.Save(assign);
                this.Resolve<ReplenishPlanController>().SubmitTaskByReplenishPlanAssign(replenish, assign);
                RepositoryFactory.Save(replenish);
                trans.Complete();
            }
        }

        /// <summary>
        /// Checks the submitted serial numbers against packing labels and their quantities. For
        /// serialised items it then points the label serial records at the confirmed target. An
        /// empty or null SNList skips everything.
        /// </summary>
        private void ValidateSubmitReplenishSn(SubmitReplenishmentTaskData taskData, ReplenishPlanAssign assign)
        {
            var labelSnService = this.Resolve<PackingLabelSnService>();
            var service = this.Resolve<ItemExtController>();
            // The plan comes from the submitted BillId, and its order type decides which fields
            // the update sets.
            var replenish = Domain.RF.GetById<ReplenishPlan>(taskData.BillId);
            var itemStock = service.GetItemStockData(assign.ItemId);
            if (taskData.SNList != null && taskData.SNList.Count > 0)
            {
                var snList = taskData.SNList.Select(q => q.Sn).ToList();
                var packingLabels = this.Resolve<PackingLabelExService>().GetLabelBaseDatas(snList);
                // Each submitted serial must resolve to a packing label, so the two counts must
                // agree.
                if (snList.Count != packingLabels.Count) throw new ValidationException("序列号不存在或已作废!".L10N());
                var snbaseDatas = this.Resolve<PackingLabelSnService>().GetLabelSnBaseDatas(snList, null);
                // Every serial record must be in state 入库.
                if (snbaseDatas.Any(c => c.SNState != SNState.入库)) throw new ValidationException("序列号的状态不是入库状态".L10N());
                // Label quantities must add up to the confirmed quantity. For example, three
                // labels of 4 each allow only a confirmation of 12.
                if (packingLabels.Sum(s => s.Qty) != taskData.ConfirmReplenishQty) throw new ValidationException("序列号汇总的数量:{0}不等于确认补货数量:{1}".L10nFormat(packingLabels.Sum(s => s.Qty), taskData.ConfirmReplenishQty));
                // 自定义序列号，需更新序列号对应库存信息
                if (!service.CheckIsSerialNumber(itemStock))
                {
                    return;
                }
                // The target location is looked up by code alone, without a warehouse.
                var loc = this.Resolve<WarehouseController>().GetStorageLocation(taskData.ToLocCode);
                taskData.SNList.ForEach(q =>
                {
                    // Both values stay null for order types other than those handled below.
                    double? stayWarehouseId = null;
                    SNState? sNState = null;

                    //移仓上架
                    if (replenish.OrderType == OrderType.移仓补货 || replenish.OrderType == OrderType.发货补货)
                    {
                        // For 移仓补货 and 发货补货 the serials are given the plan's stay warehouse.
                        stayWarehouseId = replenish.StayWarehouseId;
                    }
                    //补货执行
                    if (replenish.OrderType == OrderType.仓间补货)
                    {
                        // For 仓间补货 the serials are given state 拣货中, with no warehouse.
                        sNState = SNState.拣货中;
                    }
                    labelSnService.UpdatePackingLabelSns(snList, stayWarehouseId, loc.Id, taskData.ToLpn, sNState);
                });
            }
        }
        #endregion

        #region 人工补货
        /// <summary>
        /// 人工补货-查询:扫描识别
        /// </summary>
        /// <param name="warehouseId">仓库Id</param>
        /// <param name="keyWord">扫描识别</param>
        /// <returns>返回扫描识别信息：ReplenishmentAutoData</returns>
        [ApiService("人工补货-查询:扫描识别")]
        [return: ApiReturn("返回扫描识别信息：ReplenishmentAutoData")]
        public virtual ReplenishmentAutoData GetAutoScanForManualReplenishment([ApiParameter("仓库Id")] double warehouseId, [ApiParameter("扫描识别")] string keyWord)
        {
            //包装标签
            ReplenishmentAutoData results = new ReplenishmentAutoData();
            // Tries the text as a packing label (Type 0), an enabled item (1), a location (2), a
            // storage area (3) and a work area (4), and the first match wins. View properties are
            // loaded so the label's ItemCode is readable.
            var package = Resolve<PackingLabelExService>().GetPackingLabel(keyWord, elo: new EagerLoadOptions().LoadWithViewProperty());
            if (package != null)
            {
                // For a label the returned Code is the label's ItemCode, not the scanned text.
                results.Code = package.ItemCode;
                results.Type = 0;
                return results;
            }
            //产品
            var item =this.Resolve<ItemExtController>().GetItemFromCodeEnable(keyWord);

            if (item != null)
            {
                results.Code = keyWord;
                results.Type = 1;
                return results;
            }
            //有效库位
            var storageLocation = this.Resolve<WarehouseController>().GetEffectiveLocationsForReplensh(warehouseId, keyWord);
            if (storageLocation != null)
            {
                results.Code = keyWord;
                results.Type = 2;
                return results;
            }
            //有效库区
            var storageArea = this.Resolve<WarehouseController>().GetEffectiveAreaForReplensh(warehouseId, keyWord);
            if (storageArea != null)
            {
                results.Code = keyWord;
                results.Type = 3;
                return results;
            }
            //有效工作区
            var workArea = this.Resolve<WarehouseController>().GetEffectiveWorkAreaForReplensh(warehouseId, keyWord);
            if (workArea != null)
            {
                results.Code = keyWord;
                results.Type = 4;
                return results;
            }
            throw new ValidationException("扫描的内容有误!");
        }
        /// <summary>
        /// 人工补货:产品验证
        /// </summary>
        /// <param name="warehouseId">仓库Id</param>
        /// <param name="itemCode">产品编码</param>
        [ApiService("人工补货:产品验证")]
        public virtual void CheckItemCode([ApiParameter("仓库Id")] double warehouseId, [ApiParameter("产品编码")] string itemCode)
        {
            // The item must be found by the enabled-item lookup and have at least one
            // replenishment IO limit for this warehouse.
            var item = this.Resolve<ItemExtController>().GetItemFromCodeEnable(itemCode);
            if (item == null) throw new ValidationException("产品[{0}]不存在物料表中!".L10N().FormatArgs( itemCode));
            var itemIOLimits = this.Resolve<ItemExtController>().GetItemIOLimitDataReplenish(item.Id,warehouseId);
            if (itemIOLimits.Count == 0) throw new ValidationException("产品[{0}]在收发控制页签的登录仓库下不存在".L10N().FormatArgs(itemCode));
        }

        /// <summary>
        /// 人工补货:库位验证
        /// </summary>
        /// <param name="warehouseId">仓库Id</param>
        /// <param name="locCode">库位编码</param>
        [ApiService("人工补货:库位验证")]
        public virtual void CheckLoc([ApiParameter("仓库Id")] double warehouseId, [ApiParameter("库位编码")] string locCode)
        {
            // The location must be an effective replenishment location of the warehouse, and its
            // area must have IsAllowManualGrounding set.
            var data = this.Resolve<WarehouseController>().GetEffectiveLocationsForReplensh(warehouseId, locCode);
            if (data == null)
            {
                throw new ValidationException("[{0}]不是该仓库有效库位".L10nFormat(locCode));
            }
            if (!data.Area.IsAllowManualGrounding)
            {
                throw new ValidationException("[{0}]该库位不允许人工上架".L10nFormat(locCode));
            }
        }

        /// <summary>
        /// 人工补货:库区验证
        /// </summary>
        /// <param name="warehouseId">仓库Id</param>
        /// <param name="areaCode">库区编码</param>
        [ApiService("人工补货:库区验证")]
        public virtual void CheckArea([ApiParameter("仓库Id")] double warehouseId, [ApiParameter("库区编码")] string areaCode)
        {
            // The area must be an effective replenishment area of the warehouse.
            var data = this.Resolve<WarehouseController>().GetEffectiveAreaForReplensh(warehouseId, areaCode);
            if (data == null)
            {
                throw new ValidationException("[{0}]不是该仓库有效库区".L10nFormat(areaCode));
            }
        }

        /// <summary>
        /// 人工补货:获取库区
        /// </summary>
        /// <param name="warehouseId">仓库Id</param>
        [ApiService("人工补货:获取库区")]
        public virtual List<LocationData> GetAreas([ApiParameter("仓库Id")] double warehouseId)
        {
            // Lists every storage area of the warehouse, since the filter string is empty, as Id,
            // Code and Name.
            var results = new List<LocationData>();
            var area = this.Resolve<WarehouseController>().GetStorageAreas(warehouseId,string.Empty);
            area.ForEach(e =>
            {
                LocationData data = new LocationData();
                data.Id = e.Id;
                data.Code = e.Code;
                data.Name = e.Name;

                results.Add(data);
            });
            return results;
        }

        /// <summary>
        /// 人工补货:工作区验证
        /// </summary>
        /// <param name="warehouseId">仓库Id</param>
        /// <param name="workAreaCode">工作区编码</param>
        [ApiService("人工补货:工作区验证")]
        public virtual void CheckWorkAreas([ApiParameter("仓库Id")] double warehouseId, [ApiParameter("工作区编码")] string workAreaCode)
        {
            // The work area must be an effective replenishment work area of the warehouse.
            var data = this.Resolve<WarehouseController>().GetEffectiveWorkAreaForReplensh(warehouseId, workAreaCode);
            if (data == null)
            {
                throw new ValidationException("[{0}]不是该仓库有效工作区".L10nFormat(workAreaCode));
            }
        }

        /// <summary>
        /// 人工补货:获取工作区
        /// </summary>
        /// <param name="warehouseId">仓库Id</param>
        [ApiService("人工补货:获取工作区")]
        public virtual List<LocationData> GetWorkAreas([ApiParameter("仓库Id")] double warehouseId)
        {
            // Lists the warehouse's replenishment work areas, with an empty filter, as Id, Code
            // and Name.
            var results = new List<LocationData>();
            var workArea = this.Resolve<WarehouseController>().GetWorkAreasForReplenish(warehouseId, string.Empty);
            workArea.ForEach(e =>
            {
                LocationData data = new LocationData();
                data.Id = e.Id;
                data.Code = e.Code;
                data.Name = e.Name;

                results.Add(data);
            });
            return results;
        }

        /// <summary>
        /// 人工补货:查询
        /// </summary>
        /// <param name="warehouseId">仓库Id</param>
        /// <param name="submitData">查询条件</param>
        /// <param name="pageNumber">页号</param>
        /// <param name="pageSize">页码</param>
        [ApiService("人工补货:查询")]
        public virtual List<ReplenishmentDtlData> ManualReplenishmentQuery([ApiParameter("仓库Id")] double warehouseId, [ApiParameter("查询条件")] ReplenishmentQueryData submitData, [ApiParameter("页号")] int pageNumber, [ApiParameter("页码")] int pageSize)
        {
            // Builds suggested manual replenishment lines. It selects this warehouse's
            // replenishment-enabled IO limits with optional filters, runs the replenishment rule
            // for each, and keeps only items the rule says need a positive quantity.
            var results = new List<ReplenishmentDtlData>();
            var query = this.Query<ItemIOLimit>();
            query.Where(p => p.WarehouseId == warehouseId && p.IsReplenish);
            // A left join, so limits without a fixed picking location still appear unless a
            // location, area or work-area filter requires one.
            query.LeftJoin<StorageLocation>((p, l) => p.FiexdPickingLocationId == l.Id && l.Code != string.Empty);
            if (!submitData.ItemCode.IsNullOrEmpty()) query.Join<Item>((p, i) => p.ItemId == i.Id && i.Code == submitData.ItemCode);
            if (!submitData.LocCode.IsNullOrEmpty())
            {
                query.Where<StorageLocation>((p, l) => p.FiexdPickingLocationId == l.Id && l.Code != string.Empty && l.Code == submitData.LocCode);
            }
            // The area filter joins the picking location to its StorageArea by code.
            if (!submitData.AreaCode.IsNullOrEmpty()) query.Join<StorageLocation, StorageArea>((l, a) => l.AreaId == a.Id && a.Code == submitData.AreaCode);
            // The work-area filter goes from location to WorkAreaLocation to WorkArea and matches
            // on the work area's code.
            if (!submitData.WorkAreaCode.IsNullOrEmpty()) query.Join<StorageLocation, WorkAreaLocation>((l, q) => l.Id == q.StorageLocationId).Join<WorkAreaLocation, WorkArea>((q, w) => q.WorkAreaId == w.Id && w.Code == submitData.WorkAreaCode);
            // The else pairs with the inner if. "库内补货" keeps limits with IsEnableReplenByWarehouse
            // false, and any other non-empty value keeps those with it true.
            if (!submitData.ReplenishSource.IsNullOrEmpty())
                if (submitData.ReplenishSource == "库内补货")  //在登录仓补货
                    query.Where(p => p.IsEnableReplenByWarehouse == false);
                else   //跨仓补货
                    query.Where(p => p.IsEnableReplenByWarehouse == true);
            PagingInfo pageInfo = new PagingInfo();
            pageInfo.PageNumber = pageNumber;
            pageInfo.PageSize = pageSize;
            // Paging applies to the IO limit rows before the rule runs, so a page can yield fewer
            // lines than pageSize once items needing nothing are dropped.
            var itemIOLimits = query.ToList(pageInfo);
            // An empty page raises an error rather than returning an empty list.
            if (itemIOLimits.Count == 0) throw new ValidationException("当前不需要补货！");
            //补货的库存限制
            var enableStorageLocations = this.Resolve<WarehouseController>().GetEnableNotPickStorageLocations(warehouseId);
            //补货的拣配库位及规则Map,保存动态补货生成的规则
            Dictionary<PickProcessType, EntityList<StorageLocation>> toNewRulePickLocsMap = new Dictionary<PickProcessType, EntityList<StorageLocation>>();
            var replenishPlanDetails = this.Resolve<ReplenishPlanController>().GetReplenishPlanDetailsForRuleRun(warehouseId);

            foreach(var itemIOLimit in itemIOLimits)
            {
                ReplenishmentDtlData data = new ReplenishmentDtlData();
                // When the limit has no plan detail, the warehouse falls back to warehouseId and
                // the extension property to an empty string.
                var replenishPlanDetail = this.Resolve<ReplenishPlanController>().GetReplenishDtlsByItemIOLimit(itemIOLimit.Id);
                var planWarehouseId = replenishPlanDetail == null? warehouseId : replenishPlanDetail.ReplenishPlan.StayWarehouseId;
                var pickToLoc = this.Resolve<WarehouseController>().GetPickToStorageLocation(planWarehouseId);
                ReplenishRunData runData = new ReplenishRunData();
                runData.WarehouseId = warehouseId;
                runData.ItemId = itemIOLimit.ItemId;  
                runData.ItemExtProp = replenishPlanDetail == null? string.Empty: replenishPlanDetail.ItemExtProp;
                runData.PickLocType = itemIOLimit.PickLocType;
                runData.PickProcessType = itemIOLimit.PickProcessType;
                runData.FixTargetLocationId = itemIOLimit.FiexdPickingLocationId;
                runData.IsAlotInvInOperation = itemIOLimit.IsAlotInvInOperation;
                runData.ReplenishBasis = itemIOLimit.ReplenishBasis;
                runData.PickLocQtyUpLimit = itemIOLimit.PickLocPkgQtyUpLimit;
                runData.AllotOrderType = itemIOLimit.OrderType;
                // The lower limit is kept in packages and is converted to a quantity. For example,
                // 5 packages × 12 per package gives 60, and a null limit gives 0.
                runData.PickLocQtyLowLimit = itemIOLimit.PickLocPkgQtyLowLimit == null ? 0 : itemIOLimit.PickLocPkgQtyLowLimit * itemIOLimit.ItemPackageRuleDetail.Qty;
                // A null minimum replenishment quantity becomes 0.
                runData.MinReplenishQty = itemIOLimit.MinReplenishQty == null ? 0 : itemIOLimit.MinReplenishQty.Value;
                runData.IsEnableReplenByWarehouse = itemIOLimit.IsEnableReplenByWarehouse;
                var msg = string.Empty;
                var result = this.Resolve<ReplenishRuleController>().ReplenishRuleRunItem(runData, replenishPlanDetails, enableStorageLocations, toNewRulePickLocsMap, false, out msg);
                // Item1 of the result is the target location and Item2 the quantity. A null result
                // or a zero quantity means the item needs nothing.
                if (result == null || result.Item2 == 0)
                {
                    continue;
                }
                data.ItemIOId = itemIOLimit.Id;
                // Cross-warehouse limits report the replenishing warehouse and the limit's own
                // order type. Otherwise the line uses the limit's warehouse and 移仓补货.
                data.WarehouseId = itemIOLimit.IsEnableReplenByWarehouse ? itemIOLimit.ReplenishWarehouseId.Value : itemIOLimit.WarehouseId.Value;
                data.WarehouseCode = itemIOLimit.IsEnableReplenByWarehouse ? itemIOLimit.ReplenishWarehouse.Code : itemIOLimit.Warehouse.Code;
                data.OrderTypeToLabel = itemIOLimit.IsEnableReplenByWarehouse ? itemIOLimit.OrderType.ToLabel() : OrderType.移仓补货.ToLabel();
                data.OrderType = itemIOLimit.IsEnableReplenByWarehouse ? itemIOLimit.OrderType : OrderType.移仓补货;
                data.ItemCode = itemIOLimit.Item?.Code;
                data.ItemName = itemIOLimit.Item?.Name;
                data.UnitCode = itemIOLimit.Item?.Unit?.Name;
                data.ReplenishBasis = itemIOLimit.ReplenishBasis.ToLabel();
                data.ToLocCode = result.Item1.Code;
                data.PickToLoc = pickToLoc?.Code;
                data.Qty = result.Item2;
                // New lines start wholly unfinished, so UnFinishQty equals Qty and FinishQty is 0.
                data.UnFinishQty = data.Qty;
                data.FinishQty = data.Qty - data.UnFinishQty;
                data.ItemExtProp = replenishPlanDetail == null ? string.Empty : replenishPlanDetail.ItemExtProp;

                results.Add(data);
            }
            // Also raised when every page row was skipped by the rule.
            if(results.Count == 0) throw new ValidationException("当前不需要补货！");
            return results;
        }

        /// <summary>
        /// 人工补货:创建补货单
        /// </summary>
        /// <param name="warehouseId">登录仓库(待补货仓库)</param>
        /// <param name="detailList">明细信息</param>
        [ApiService("人工补货:创建补货单")]
        public virtual void CreateReplensh([ApiParameter("登录仓库(待补货仓库)")] double warehouseId, [ApiParameter("明细信息")] List<ReplenishmentDtlData> detailList)
        {
            // Creates one plan per line through CreateBill, with no assignment, so each starts as
            // 未下发. The plans are saved, then run and released together by id.
            var replenishPlans = new EntityList<ReplenishPlan>();
            detailList.ForEach(p=>
            {
                var plan = CreateBill(warehouseId, p, null, null);
                replenishPlans.Add(plan);
            });
            RepositoryFactory.Save(replenishPlans);
            var ids = replenishPlans.Select(p => p.Id).ToList();
            try
            {
                this.Resolve<ReplenishPlanController>().RunReplenishPlanData(ids);
                this.Resolve<ReplenishPlanController>().ReleaseReplenishPlan(ids);
            }
            catch(Exception ex)
            {
                // Any failure from running or releasing is rethrown as a ValidationException
                // carrying only the original message.
                throw new ValidationException(ex.Message);
            }
        }

        /// <summary>
        /// Builds and saves a plan with one detail, line "1". Without assignData the plan and
        /// detail are 未下发 with the whole quantity unfinished. With it they are 执行中, one assignment
        /// "R1" is added from the assigned and confirmed on-hand, and serial rows are attached.
        /// </summary>
        public virtual ReplenishPlan CreateBill(double warehouseId, ReplenishmentDtlData detail, AssignData assignData, List<PackingLabelSnData> sNList)
        {
            var item = this.Resolve<CYVIVO.Items.ItemController>().GetItemFromCode(detail.ItemCode);
            var itemPackageRule = this.Resolve<CYVIVO.Packages.PackageController>().GetDefaultItemPackageRuleByItemId(item.Id);
            var itemIOLimit = this.Resolve<ItemExtController>().GetItemIOLimitData(item.Id, detail.WarehouseId);
            var toLoc = this.Resolve<WarehouseController>().GetStorageLocation(warehouseId, detail.ToLocCode);
            var pickToLoc = this.Resolve<WarehouseController>().GetStorageLocation(detail.WarehouseId, detail.PickToLoc);
            // The "默认标准规则" rules are the fallback when the IO limit is missing or gives no rule
            // id.
            var assignRule = this.Resolve<RuleController>().GetAssignRuleData("默认标准规则", true);
            var turnOverRule = this.Resolve<RuleController>().GetTurnOverRuleData("默认标准规则", true);
            var replenishPlan = new ReplenishPlan();
            replenishPlan.GenerateId();
            replenishPlan.Code = this.Resolve<ReplenishPlanController>().GetReplenishPlanCode();
            // The state follows whether an assignment is supplied: manual submits pass one, while
            // CreateReplensh passes null.
            replenishPlan.ReplenishState = assignData == null ? ReplenishState.未下发 : ReplenishState.执行中;
            replenishPlan.StayWarehouseId = warehouseId;
            replenishPlan.SourceWarehouseId = detail.WarehouseId;
            replenishPlan.OrderType = detail.OrderType;
            replenishPlan.IsRelease = false;
            replenishPlan.TaskLevel = TaskLevel.常规;
            replenishPlan.ReplenishSource = ReplenishSource.ManualCreated;
            // The plan uses the first transaction defined for the order type.
            replenishPlan.TransactionId = this.Resolve<TransactionController>().GetTransactions(detail.OrderType).FirstOrDefault().Id;
            // The plan, the detail and the assignment are each saved as soon as they are built.
            RepositoryFactory.Save(replenishPlan);

            var replenishPlanDetail = new ReplenishPlanDetail();
            replenishPlanDetail.GenerateId();
            replenishPlanDetail.LineNo = "1";
            replenishPlanDetail.ReplenishState = assignData == null ? ReplenishState.未下发 : ReplenishState.执行中;
            replenishPlanDetail.ItemId = item.Id;
            replenishPlanDetail.StorageLocationId = toLoc.Id;
            replenishPlanDetail.Qty = detail.Qty;
            // ConfirmQty takes the line's unfinished quantity, which the over-issue ratio check in
            // SubmitTask later multiplies.
            replenishPlanDetail.ConfirmQty = detail.UnFinishQty;
            replenishPlanDetail.ItemPackageRuleId = itemPackageRule.Id;
            // The first detail of the item's default package rule is used.
            replenishPlanDetail.ItemPackageRuleDetailId = itemPackageRule.ItemPackageRuleDetailList.FirstOrDefault().Id;
            replenishPlanDetail.ItemPackageRuleDetail = itemPackageRule.ItemPackageRuleDetailList.FirstOrDefault();
            // Rule precedence: the IO limit's rule id, else the default rule.
            replenishPlanDetail.TurnOverRuleId = itemIOLimit == null ? turnOverRule.Id : (itemIOLimit.TurnOverRuleId == null ? turnOverRule.Id : itemIOLimit.TurnOverRuleId.Value);
            replenishPlanDetail.AssignRuleId = itemIOLimit == null ? assignRule.Id : (itemIOLimit.AssignRuleId == null ? assignRule.Id : itemIOLimit.AssignRuleId.Value);
            if (itemIOLimit != null) replenishPlanDetail.ItemIOLimitId = itemIOLimit.Id;
            // With an assignment the detail is closed out at the confirmed quantity. For example,
            // UnFinishQty 10 confirmed as 12 gives AssignQty 12, FinishQty 12 and UnFinishQty 0,
            // while Qty keeps detail.Qty.
            replenishPlanDetail.AssignQty = assignData == null ? 0 : assignData.ComfirmQty;
            replenishPlanDetail.FinishQty = assignData == null ? 0 : assignData.ComfirmQty;
            replenishPlanDetail.UnFinishQty = assignData == null ? detail.UnFinishQty : 0;
            replenishPlanDetail.CloseQty = 0;
            replenishPlanDetail.ReplenishPlanId = replenishPlan.Id;
            replenishPlanDetail.ItemExtProp = detail.ItemExtProp;
            replenishPlan.ReplenishPlanDetailList.Add(replenishPlanDetail);
            RepositoryFactory.Save(replenishPlanDetail);
            if (assignData != null)
            {

                // badOnhand is the on-hand the allocation proposed and confirmOnhand the one
                // actually used. Source location, LPN and lot come from the first, and the actual
                // lot from the second.
                var badOnhand = Domain.RF.GetById<LotLpnOnhand>(assignData.assignOnhandId);
                var confirmOnhand = Domain.RF.GetById<LotLpnOnhand>(assignData.ComfirmOnhandId);
                var container = this.Resolve<ContainerController>().GetContainer(assignData.ContainerCode);
                var replenishAssign = new ReplenishPlanAssign();
                // Builds "R1", the same id HandleReplenishPlanSnData puts on every serial row.
                replenishAssign.AssignId = ("R" + 1);
                replenishAssign.ActualQty = assignData.ComfirmQty;
                replenishAssign.ActualLotLpnOnhandId = confirmOnhand.Id;
                replenishAssign.ActualLotId = confirmOnhand.LotId;
                replenishAssign.ItemId = item.Id;
                replenishAssign.ItemPackageRuleId = itemPackageRule.Id;
                replenishAssign.LotLpnOnhandId = badOnhand.Id;
                replenishAssign.SourceStorageLocationId = badOnhand.StorageLocationId;
                replenishAssign.Lpn = badOnhand.Lpn;
                replenishAssign.LotId = badOnhand.LotId;
                replenishAssign.ActualStorageLocationId = badOnhand.StorageLocationId;
                replenishAssign.AssignQty = detail.Qty;
                replenishAssign.ContainerId = container?.Id;
                replenishAssign.ItemPackageRuleId = replenishPlanDetail.ItemPackageRuleId;
                replenishAssign.ItemPackageRuleDetailId = replenishPlanDetail.ItemPackageRuleDetailId;
                replenishAssign.ItemPackageDetailQty = replenishPlanDetail.ItemPackageRuleDetail.Qty;
                // For 移仓补货 the target is the destination location in the stay warehouse, and the
                // pick-to location is the source warehouse's pick-to location.
                if (detail.OrderType == OrderType.移仓补货)
                {
                    replenishAssign.TargetLocationId = toLoc.Id;
                    replenishAssign.TargetLpn = assignData.ToLpn;
                    var pickToLocation = this.Resolve<WarehouseController>().GetPickToStorageLocation(replenishPlan.SourceWarehouseId);
                    replenishAssign.PickToLocationId = pickToLocation.Id;
                }

                // For 仓间补货 the pick-to location is the line's PickToLoc in the source warehouse,
                // and the target is the destination location.
                if (detail.OrderType == OrderType.仓间补货)
                {
                    replenishAssign.PickToLocationId = pickToLoc.Id;
                    replenishAssign.PickToLpn = assignData.PickToLpn;
                    replenishAssign.TargetLocationId = toLoc.Id;
                    replenishAssign.TargetLpn = assignData.ToLpn;
                }
                // Marked as run but not yet executed or closed.
                replenishAssign.IsManual = false;
                replenishAssign.IsRun = true;
                replenishAssign.OperatorId = AppRuntime.IdentityId;
                replenishAssign.RunDateTime = DateTime.Now;
                replenishAssign.IsExecute = false;
                replenishAssign.IsClose = false;
                replenishAssign.ReplenishPlanDetailId = replenishPlanDetail.Id;
                replenishAssign.ReplenishPlanId = replenishPlan.Id;

                replenishPlan.ReplenishPlanAssignList.Add(replenishAssign);
                RepositoryFactory.Save(replenishAssign);

                // Serial rows are built only when an assignment exists and serials were submitted.
                if (sNList != null && sNList.Count > 0)
                {
                    HandleReplenishPlanSnData(sNList, item, replenishPlan, replenishPlanDetail);
                }
            }
            return replenishPlan;
        }

        /// <summary>
        /// Adds one ReplenishSn per submitted serial to the plan's list, on line "1" and assignment
        /// "R1". The package number is taken from the first label whose parent number is the
        /// serial, and the rows are saved with the plan.
        /// </summary>
        private void HandleReplenishPlanSnData(List<PackingLabelSnData> sNList, Item item, ReplenishPlan replenishPlan, ReplenishPlanDetail planDetail)
        {
            sNList.ForEach(p =>
            {
                ReplenishSn sn = new ReplenishSn();
                sn.LineNo = "1";
                sn.ItemId = item.Id;
                var packLabel = this.Resolve<PackingLabelExService>().GetLabelBaseDatasByParentNo(p.Sn).FirstOrDefault();
                sn.PackageNo = packLabel.No;
                sn.SN = p.Sn;
                sn.Qty = p.Qty;
                sn.AssignId = "R1" ;
                sn.ReplenishPlanDetailId = planDetail.Id;
                sn.ReplenishPlanId = replenishPlan.Id;
                replenishPlan.ReplenishSnList.Add(sn);
            });
        }
        #endregion

        #region 自动分配
        /// <summary>
        /// 人工补货:获取分配库存
        /// </summary>
        /// <param name="detail">明细信息</param>
        [ApiService("人工补货:获取分配库存")]
        public virtual List<ReplenishmentOnHandData> GetOnHand([ApiParameter("明细信息")] ReplenishmentDtlData detail)
        {
            // Passed to both GetAssignOnhands and AssignOnhand, so both calls share one
            // dictionary.
            Dictionary<double, decimal> dict = new Dictionary<double, decimal>();
            List<AssignParam> assignParams = new List<AssignParam>();
            var item = this.Resolve<CYVIVO.Items.ItemController>().GetItemFromCode(detail.ItemCode);
            var itemIOLimit = this.Resolve<ItemExtController>().GetItemIOLimitData(item.Id,detail.StayWarehouseId);
            var defaultAssignRule = this.Resolve<RuleController>().GetAssignRuleData(string.Empty, true);
            // Default allocation and turnover rules must exist and have details, even when the IO
            // limit names its own rules.
            if (defaultAssignRule == null) throw new ValidationException("未维护默认分配规则,请进行初始化操作进行维护!".L10N());
            if (defaultAssignRule.AssignRuleDetailList.Count == 0) throw new ValidationException("默认分配规则明细不能为空".L10nFormat(defaultAssignRule.Code));
            var defaultTurnOverRule = this.Resolve<RuleController>().GetTurnOverRuleData(string.Empty, true);
            if (defaultTurnOverRule == null) throw new ValidationException("未维护默认周转规则,请进行初始化操作进行维护!".L10N());
            if (defaultTurnOverRule.DetailList.Count == 0) throw new ValidationException("默认周转规则明细不能为空".L10nFormat(defaultTurnOverRule.Code));
            //当前业务类型对应的交易类型
            var transaction = this.Resolve<TransactionController>().GetTransactions(detail.OrderType).FirstOrDefault();
            // Builds a single allocation request for the line's unfinished quantity in its source
            // warehouse, with the IO limit's rules taking precedence over the defaults.
            assignParams.Add(new AssignParam {
                ItemId = item.Id,
                WarehouseId = detail.WarehouseId,
                TransactionId = transaction.Id,
                OrderType = detail.OrderType,
                AssignRuleId = itemIOLimit == null ? defaultAssignRule.Id : (itemIOLimit.AssignRuleId == null ? defaultAssignRule.Id : itemIOLimit.AssignRuleId),
                TurnOverRuleId = itemIOLimit == null ? defaultTurnOverRule.Id : (itemIOLimit.TurnOverRuleId == null ? defaultTurnOverRule.Id : itemIOLimit.TurnOverRuleId),
                Qty = detail.UnFinishQty,  
                InvItemExtProp = detail.ItemExtProp== null? string.Empty: detail.ItemExtProp
            });
            var assigns = this.Resolve<AssignStrategyController>().GetAssignOnhands(assignParams, dict, true);
            bool isPack = false;
            //包材分配
            if (assignParams.FirstOrDefault().OnhandUseData.Any(f => f.IsPack == true)) isPack = true;

            var results = new List<ReplenishmentOnHandData>();
            // A zero or negative unfinished quantity returns an empty list.
            if (detail.UnFinishQty > 0)
            {
                // Template passed to AssignOnhand with only the item and IsManual set.
                ReplenishPlanAssign replenish = new ReplenishPlanAssign();
                replenish.ItemId = item.Id;
                replenish.IsManual = true;
                List<ReplenishPlanAssign> replenishAssigns = new List<ReplenishPlanAssign>();
                replenishAssigns = this.Resolve<InvOnhandController>().AssignOnhand<ReplenishPlanAssign>(replenishAssigns, replenish, assigns, detail.UnFinishQty, dict, isPack: isPack);
                var itemStockDic = this.Resolve<ItemExtController>().GetItemStockData(replenishAssigns.Select(p => p.Item.Id).Distinct().ToList()).ToDictionary(p => p.ItemId);
                // Lines are numbered 1, 2, 3 as strings in allocation order.
                decimal lineNo = 1;
                replenishAssigns.ForEach(e =>
                {
                    ReplenishmentOnHandData data = new ReplenishmentOnHandData();
                    data.LineNo = lineNo++.ToString();
                    data.ItemCode = e.Item.Code;
                    data.ItemId = e.ItemId;
                    data.ItemName = e.Item.Name;
                    data.SpecificationModel = e.Item.SpecificationModel;
                    data.UnitCode = e.Item.Unit.Name;
                    data.Qty = e.AssignQty;
                    data.Lot = e.Lot.Code;
                    data.FromLocCode = e.SourceStorageLocation.Code;
                    // An empty LPN is shown as "*", the same placeholder the submit checks treat
                    // as no LPN.
                    data.FromLpn = e.Lpn.IsNullOrEmpty() ? "*" : e.Lpn;
                    data.ToLocCode = detail.ToLocCode;
                    data.PickToLoc = detail.PickToLoc;
                    data.UnFinishQty = detail.UnFinishQty;
                    data.ToLpn = e.TargetLpn.IsNullOrEmpty() ? "*" : e.TargetLpn;
                    data.AssignLotLpnOnhandId = e.LotLpnOnhandId;
                    // Serial flags follow HandleReplenishmentTask, but without its same-warehouse
                    // override.
                    if (itemStockDic.ContainsKey(e.ItemId) && itemStockDic[e.ItemId].IsSerialNumber != null)
                    {
                        //自定义序列号
                        if (itemStockDic[e.ItemId].SerialModel == SerialModel.自定义序列号)
                        {
                            data.IsLocation = true;
                        }
                        data.IsSerialNumber = (bool)itemStockDic[e.ItemId].IsSerialNumber;
                    }
                    else data.IsSerialNumber = false;
                    results.Add(data);
                });
            }
            return results;
        }
        #endregion

        #region 提交人工补货
        /// <summary>
        /// 人工补货:提交
        /// </summary>
        /// <param name="submitData">提交数据</param>
        [ApiService("人工补货:提交")]
        public virtual void SubmitReplenishment([ApiParameter("提交数据")]SubmitManualReplenishmentData submitData)
        {
            // Thin API entry; all checks and writes happen in SubmitManualReplenishment.
            SubmitManualReplenishment(submitData);
        }

        /// <summary>
        /// Executes a manual line in one scope, in this order: validate; create the plan with its
        /// assignment and serials; save; create an auto-finished task; post the picking inventory
        /// transaction; for 仓间补货 create follow-up tasks; update serials; save again; complete.
        /// </summary>
        private void SubmitManualReplenishment(SubmitManualReplenishmentData submitData)
        {
            using (var trans = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                var confirmOnhand = Domain.RF.GetById<LotLpnOnhand>(submitData.ConfirmLotLpnOnhandId);
                if (confirmOnhand == null) throw new ValidationException("库存不存在");
                // No task allocation exists here, so the available quantity alone must cover the
                // confirmed amount. For example, available 5 with confirm 6 fails.
                if(confirmOnhand.AvailableQty < submitData.ConfirmReplenishQty) throw new ValidationException("确认库存的可用数{0}必须大于等于确认补货数{1}".L10nFormat(confirmOnhand.AvailableQty, submitData.ConfirmReplenishQty));
                var itemIOLimit = this.Resolve<ItemExtController>().GetItemIOLimitData(confirmOnhand.ItemId, submitData?.WarehouseId);
                if (itemIOLimit == null) throw new ValidationException("收发控制不存在");
                // The same ratio and absolute ceilings as in SubmitTask, but taken from the
                // submitted UnFinishQty and DtlQty. With UnFinishQty 10, DtlQty 10, multiple 0.2
                // and MaxOutUpLimit 3, at most 12 passes.
                if (submitData.ConfirmReplenishQty > submitData.UnFinishQty + submitData.DtlQty * (itemIOLimit.OutUpLimitMultiple == null ? 0 : itemIOLimit.OutUpLimitMultiple.Value)) throw new ValidationException("确认补货数数:{0}不能大于补货明细的“未完工数+确认补货数*超发比例上限”".L10nFormat(submitData.ConfirmReplenishQty));
                if (submitData.ConfirmReplenishQty > submitData.UnFinishQty + (itemIOLimit.MaxOutUpLimit == null ? 0 : itemIOLimit.MaxOutUpLimit.Value)) throw new ValidationException("确认补货数数:{0}不能大于“未完工数+超发数量上限”".L10nFormat(submitData.ConfirmReplenishQty));
                string destination = "";
                // Only 移仓补货 and 收货补货 get a prefix in the LPN error text here.
                if (submitData.OrderType == OrderType.移仓补货) destination = "目标";
                if (submitData.OrderType == OrderType.收货补货) destination = "在途";
                if (!submitData.ToLpn.IsNullOrEmpty() && submitData.ToLpn != "*")
                {
                    var badOns = this.Resolve<InvOnhandController>().GetLotLpnOnhands(submitData.WarehouseId, e => e.Join<StorageLocation>((a, b) => a.StorageLocationId == b.Id && a.Lpn == submitData.ToLpn && b.Code != submitData.ToLocCode && a.Id != confirmOnhand.Id), true);
                    if (badOns.Count > 0) throw new ValidationException((destination + "LPN{0}只能在" + destination + "库位{1}有库存").L10nFormat(submitData.ToLpn, submitData.ToLocCode) + "");
                }
                if (!submitData.ContainerCode.IsNullOrEmpty() && submitData.ContainerCode != "*")
                {
                    var serverController = this.Resolve<CYVIVO.WMS.Containers.ContainerController>();
                    var c = serverController.GetContainer(submitData.ContainerCode);
                    if (c == null) throw new ValidationException("容器:{0}不存在".L10nFormat(submitData.ContainerCode));
                    if (!(c.State == ContainerState.闲置 || c.State == ContainerState.使用中)) throw new ValidationException("容器:{0}不是闲置、使用中状态".L10nFormat(submitData.ContainerCode));
                }

                //验证序列号
                ValidateSubmitReplenishSn(submitData);

                // The line's WarehouseId is the source warehouse, while the plan's stay warehouse
                // is the submitted WarehouseId.
                var replenish = CreateBill(submitData.WarehouseId, new ReplenishmentDtlData {
                    ItemCode = confirmOnhand.Item.Code,
                    OrderType = submitData.OrderType,
                    WarehouseId = submitData.SourceWarehouseId,
                    UnFinishQty = submitData.UnFinishQty,
                    ToLocCode = submitData.ToLocCode,
                    PickToLoc = submitData.PickToLoc,
                    Qty = submitData.Qty,
                    ItemExtProp = confirmOnhand.ItemExtProp
                }, new AssignData {
                    assignOnhandId = submitData.AssignLotLpnOnhandId,
                    ComfirmOnhandId = submitData.ConfirmLotLpnOnhandId,
                    ComfirmQty = submitData.ConfirmReplenishQty,
                    ContainerCode = submitData.ContainerCode,
                    ToLocCode = submitData.ToLocCode,
                    ToLpn = submitData.ToLpn,
                    PickToLoc = submitData.PickToLoc,
                    PickToLpn = submitData.PickToLpn
                },submitData.SNList);

                RepositoryFactory.Save(replenish);
                //自动创建任务
                var datas = CreateTaskData(replenish.ReplenishPlanDetailList.FirstOrDefault());
                this.Resolve<TaskController>().CreateAutoFinishTask(datas);
                //库存操作
                var invTransactionController=this.Resolve<InvTransactionController>();
                // The operator's employee code is passed into the inventory transaction data.
                var empCode=this.Resolve<EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
                var infoCollects = new List<InvCollectData>();
                //源
                var tempAssign = replenish.ReplenishPlanAssignList.FirstOrDefault();
                // Picking transaction data for the single assignment, posted together with the
                // rest of the list on the next line.
                infoCollects.Add(this.Resolve<ReplenishPlanController>().ReplenishPlanAssignPickingInvTransaction(replenish, tempAssign.ReplenishPlanDetail, tempAssign, empCode, true));


                invTransactionController.InvTransaction(infoCollects);

                // Checks the state as left by the preceding calls; follow-up tasks are made only
                // for a Finished 仓间补货 plan.
                if (replenish.ReplenishState == ReplenishState.Finished && submitData.OrderType== OrderType.仓间补货)
                {
                    //创建一步上架、发货预检验
                    this.Resolve<ReplenishPlanController>().CreateBillTaskForTwoSubmit(replenish, new EntityList<ReplenishPlanAssign>() { replenish.ReplenishPlanAssignList.FirstOrDefault() });
                }

                //更新序列号及对应库存
                UpdateReplenishSn(submitData, replenish);
                // The plan is saved again so changes made after the first save are stored before
                // completion.
                RepositoryFactory.Save(replenish);
                trans.Complete();
            }
        }

        /// <summary>
        /// Same serial checks as the task variant: every serial has a label, all are in state 入库,
        /// and the label quantities add up to the confirmed quantity. Nothing is updated here.
        /// </summary>
        private void ValidateSubmitReplenishSn(SubmitManualReplenishmentData submitData)
        {
            if (submitData.SNList != null && submitData.SNList.Count > 0)
            {
                var snList = submitData.SNList.Select(q => q.Sn).ToList();
                var packingLabels = this.Resolve<PackingLabelExService>().GetLabelBaseDatas(snList);
                if (snList.Count != packingLabels.Count) throw new ValidationException("序列号不存在或已作废!".L10N());
                var snbaseDatas = this.Resolve<PackingLabelSnService>().GetLabelSnBaseDatas(snList, null);
                if (snbaseDatas.Any(c => c.SNState != SNState.入库)) throw new ValidationException("序列号的状态不是入库状态".L10N());
                if (packingLabels.Sum(q => q.Qty) != submitData.ConfirmReplenishQty) throw new ValidationException("序列号汇总的数量:{0}不等于确认补货数量:{1}".L10nFormat(packingLabels.Sum(q => q.Qty), submitData.ConfirmReplenishQty));
            }
        }

        /// <summary>
        /// For serialised items only, points the submitted serials at the target location and LPN.
        /// 移仓补货 also sets the stay warehouse and state 入库, while other order types pass null for
        /// both.
        /// </summary>
        private void UpdateReplenishSn(SubmitManualReplenishmentData submitData, ReplenishPlan replenish)
        {
            var itemExService = this.Resolve<ItemExtController>();
            var labelSnService = this.Resolve<PackingLabelSnService>();
            var onhand = Domain.RF.GetById<LotLpnOnhand>(submitData.ConfirmLotLpnOnhandId);
            // The target location is looked up by code alone, without a warehouse.
            var loc = this.Resolve<WarehouseController>().GetStorageLocation(submitData.ToLocCode);
            var itemStock = itemExService.GetItemStockData(onhand.ItemId);
            if (submitData.SNList != null && submitData.SNList.Count > 0)
            {
                var snList = submitData.SNList.Select(q => q.Sn).ToList();
                // 自定义序列号，需更新序列号对应库存信息
                if (itemExService.CheckIsSerialNumber(itemStock))
                {
                    double? stayWarehouseId = null;
                    SNState? sNState = null;

                    //移仓上架
                    if (replenish.OrderType == OrderType.移仓补货)
                    {
                        stayWarehouseId = replenish.StayWarehouseId;
                        sNState = SNState.入库;
                    }
                    labelSnService.UpdatePackingLabelSns(snList, stayWarehouseId, loc.Id, submitData.ToLpn, sNState);

                }
            }
        }

        /// <summary>
        /// Builds one auto-finish task for the plan's assignment on the given detail, moving its
        /// LPN to the assignment's target location and LPN in the stay warehouse.
        /// </summary>
        private List<TaskCollectData> CreateTaskData(ReplenishPlanDetail detail)
        {
            List<TaskCollectData> datas = new List<TaskCollectData>();
            //公共数据
            var info = new BaseTransactionData();
            var replenish = Domain.RF.GetById<ReplenishPlan>(detail.ReplenishPlanId);
            var assign = replenish.ReplenishPlanAssignList.FirstOrDefault(p => p.ReplenishPlanDetailId == detail.Id);
            info.BillNo = replenish.Code;
            info.BillId = replenish.Id;
            info.BillDetailId = detail.Id;
            info.BillDetailNo = detail.LineNo;
            // The task's source bill id is the assignment's Id as text.
            info.SourceBillId = assign.Id.ToString();
            info.OrderType = replenish.OrderType;
            info.TransactionId = replenish.TransactionId;
            info.TransactionType = TransactionType.验收;
            info.TaskLevel = replenish.TaskLevel;
            // TransactionType is 拣货 when the data is handed on.
            info.TransactionType = TransactionType.拣货;

            //创建任务
            TaskCollectData taskData = new TaskCollectData();
            taskData.operationType = OperationType.ReceiptOnShelf;
            taskData.Item = assign.Item;
            taskData.Lot = assign.Lot;
            //数据创建
            StockTrans trans = new StockTrans();
            trans.FromLpn = assign.Lpn;
            trans.ToLpn = assign.TargetLpn;
            trans.ToLocationId = assign.TargetLocationId;
            // The stock movement is keyed by the plan Id.
            taskData.StockTransList.Add(replenish.Id, trans);
            taskData.ToWarehouseId = replenish.StayWarehouseId;
            taskData.BaseTransactionData = info;
            datas.Add(taskData);
            return datas;
        }

        #endregion
    }
}
