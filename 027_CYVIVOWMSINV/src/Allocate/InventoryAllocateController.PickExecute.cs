/*
 * Queries requirement rows for allocations and runs the execute step that closes confirmed pick
 * lines. ExecuteAllocateDetail opens one transaction, reloads the chosen lines in Confirm state
 * and validates them. It then passes item stock data to HandleInvDetailExecuteData. That method
 * marks lines finished through UpdateDetailAndSn, which fills a shared InvCollectData list. That
 * list must be complete before InvTransaction posts the stock movement. Task, requirement-state,
 * delivery or ERP-warehouse, event, location-lock and pile updates then follow in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Data;
using Newtonsoft.Json;
using CYVIVO;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.Common;
using CYVIVO.Inventory;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Commom;
using CYVIVO.Items;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Piles;
using CYVIVO.WMS;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.INV.Trans;
using CYVIVO.Packages;
using CYVIVO.EventMessages;
using CYVIVO.Resources.Employees;
using CYVIVO.WMS.Interfaces;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Receipt;
using CYVIVO.WMS.Shipment;
using CYVIVO.Warehouses;
using CYVIVO.WCS.Commom.Datas;
using CYVIVO.Core.Enums;
namespace CYVIVO.WMS.INV.Allocate
{
    public  partial class InventoryAllocateController : DomainController
    {


        #region 库存分配
        /// <summary>
        /// 根据供需表id获取供需表list
        /// </summary>
        /// <param name="idlist"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        public virtual EntityList<Requirement> GetRequirementList(List<double> idlist, AllocateState? state = null)
        {
            // Matches requirement rows by their own Id; the optional state adds a second filter on
            // AllocateState.
            var queryer = Query<Requirement>().Where(p => idlist.Contains(p.Id));
            if (state.HasValue)
            {
                queryer.Where(p => p.AllocateState == state.Value);
            }
            return queryer.ToList(elo: new EagerLoadOptions().LoadWithViewProperty());
        }
        /// <summary>
        /// 根据分配单id获取供需表list
        /// </summary>
        /// <param name="idlist"></param>
        /// <returns></returns>
        public virtual EntityList<Requirement> GetRequirementListByAllocateId(List<double> idlist)
        {
            // Here the ids are allocation ids, so every requirement under each given allocation is
            // returned.
            var queryer = Query<Requirement>().Where(p => idlist.Contains(p.InventoryAllocateId));
            return queryer.ToList(elo: new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 根据拆分采购单据号和采购行关键字查询供需数据
        /// </summary>
        /// <param name="sourceKeyList">采购行关键字</param>
        /// <param name="sourceNos">采购单据号</param>
        /// <returns></returns>
        public virtual EntityList<Requirement> GetRequirementListBySourceKeyList(List<string> sourceKeyList, List<string> sourceNos, EagerLoadOptions elo = null)
        {
            // The join keeps only requirements whose parent allocation's SourceNo is in sourceNos;
            // the next filter further narrows by the line's SourceKey.
            var queryer = Query<Requirement>().Join<InventoryAllocate>((a, b) => ((
                a.InventoryAllocateId == b.Id) && sourceNos.Contains(b.SourceNo)));
            queryer.Where(p => sourceKeyList.Contains(p.SourceKey));

            return queryer.ToList(elo: elo);
        }


        /// <summary>
        /// 根据仓库ID和分配单单号获取供需表列表
        /// </summary>
        /// <param name="warehouseId"></param>
        /// <param name="billNo"></param>
        /// <returns></returns>
        public virtual EntityList<Requirement> GetManualRequirement(double warehouseId, string billNo)
        {
            var elo = new EagerLoadOptions();
            elo.LoadWith(Requirement.InventoryAllocateProperty);
            elo.LoadWith(Requirement.ItemProperty);
            elo.LoadWithViewProperty();
            var qurey = Query<Requirement>().Join<InventoryAllocate>((a, b) => a.InventoryAllocateId == b.Id);
            // A row qualifies only if it still has open quantity (RequireQty greater than
            // AllottedQty) and its AllocateState has the numeric value 1, 2 or 6, on an allocation
            // matching both the source warehouse and the bill number.
            qurey.Where<InventoryAllocate>((c, d) => d.SourceWHId == warehouseId && d.No == billNo && c.RequireQty > c.AllottedQty && ((int)c.AllocateState == 1 || (int)c.AllocateState == 2 || (int)c.AllocateState == 6));
            return qurey.ToList(elo: elo);
        }
        #region 拣选分配及确认
        /// <summary>
        /// 更新明细分配单单据明细和扫描序列号数据
        /// </summary>
        /// <param name="invallocate"></param>
        /// <param name="invDtls"></param>
        /// <param name="allcoteSnList"></param>
        /// <param name="lables"></param>
        /// <param name="itemStockDataDic"></param>
        /// <param name="datas"></param>
        public virtual void UpdateDetailAndSn(InventoryAllocate invallocate, List<InventoryAllocateDetail> invDtls, EntityList<InventoryAllocateSn> allcoteSnList, List<LabelBaseData> lables, Dictionary<double, ItemStockData> itemStockDataDic, List<InvCollectData> datas)
        {
            // A null list is a no-op, so no employee lookup or validation happens.
            if (invDtls == null) return;
            var employeeCode = this.Service.Resolve<EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
            invDtls.ForEach(invdtl =>
            {
                // Items missing from the stock dictionary get null, and ValitationSn receives that
                // null as the stock data.
                var itemStockData = itemStockDataDic.ContainsKey(invdtl.ItemId) ? itemStockDataDic[invdtl.ItemId] : null;//物品库存数据
                var inventoryAllocateSnList = allcoteSnList.Where(p => p.InventoryAllocateDetailId == invdtl.Id).ToList();
                //影响物流单号相关分配明细的序列号扫描记录
                var dtlSnNoDic = inventoryAllocateSnList.ToDictionary(p => p.SN, p => p.SN);
                // Only labels whose No matches an SN scanned for this detail are passed on for
                // matching.
                var collectSnList = lables.Where(p => dtlSnNoDic.ContainsKey(p.No)).ToList();
                // 验证序列号数据是否匹配(拣货专用)
                ValitationSn(invallocate, invdtl, itemStockData, inventoryAllocateSnList, collectSnList);

                // Validation runs first, so a mismatch throws before any line in the batch is
                // marked Finish.
                invdtl.AllocateState = AllocateState.Finish;
                invdtl.FinishById = AppRuntime.IdentityId;
                invdtl.FinishDate = DateTime.Now;
                // For inbound allocations the source ERP warehouse is left as it was; every other
                // order type copies it from the source storage location.
                if (invallocate.OrderType != OrderType.InAllocate)
                    invdtl.SourceErpWarehouseId = invdtl.SourceStorageLocation.ErpWarehouseId;
                invdtl.ToErpWarehouseId = invdtl.TargetLocation?.ErpWarehouseId;
                //加入执行盘点数据
                AddInvCollectData(invallocate, invdtl, datas, employeeCode);
            });
        }
        /// <summary>
        /// 拣选执行业务处理(包含库存转移)
        /// </summary>
        /// <param name="idlist">出库分配明细 id集合</param>
        /// <param name="invallocate">出库分配记录</param>
        /// <param name="isAutoUnBind">是否自动解绑</param>
        public virtual void ExecuteAllocateDetail(List<double> idlist, InventoryAllocate invallocate, bool isAutoUnBind = false)
        {
            //先判断是否已分配确认,再确认状态设为已执行
            var itemStcokCtl = this.Service.Resolve<ItemExtController>();
            // Complete is reached only if every step inside succeeds.
            using (var accessor = DbAccesserFactory.TransactionScope())
            {
                //更新已分配确认,未保持分配确认的状态分配明细为“待分配确认”状态
                Domain.DB.Update<InventoryAllocateDetail>().Where(p => idlist.Contains(p.Id))
                    .Execute();
                // Only lines in Confirm state are reloaded; ids in any other state are silently
                // dropped, and none left means an exception.
                EntityList<InventoryAllocateDetail> invDtls = GetInventoryAllocateDetailList(idlist, AllocateState.Confirm);
                if (invDtls.Count <= 0)
                {
                    throw new ValidationException("明细行没有分配的数据可以执行操作!".L10N());
                }
                //合法性验证
                ValidateExecuteInvDtls(invallocate, invDtls.ToList());
                var itemIds = invDtls.Select(p => p.ItemId).Distinct().ToList();
                var itemStockDataList = itemStcokCtl.GetItemStockData(itemIds);
                // Keyed by ItemId; the ids were made distinct above.
                var itemStockDataDic = itemStockDataList.ToDictionary(p => p.ItemId);
                HandleInvDetailExecuteData(invallocate, idlist, itemStockDataDic, isAutoUnBind);
                accessor.Complete();
            }
        }
        /// <summary>
        /// 处理分配明细执行操作过程中包含的业务
        /// </summary>
        /// <param name="invallocate"></param>
        /// <param name="invdtlIds"></param>
        /// <param name="itemStockDataDic"></param>
        /// <param name="isAutoUnBind"></param>
        public virtual void HandleInvDetailExecuteData(InventoryAllocate invallocate, List<double> invdtlIds, Dictionary<double, ItemStockData> itemStockDataDic, bool isAutoUnBind = false)
        {
            var taskControlller = this.Service.Resolve<TaskController>();
            List<CYVIVO.Inventory.TransactionProcessing.InvCollectData> datas = new List<CYVIVO.Inventory.TransactionProcessing.InvCollectData>();//盘点数据
            if (invallocate == null)
            {
                throw new ValidationException("单据不能为空".L10N());
            }
            //根据出库分配单获取 出库分配扫描序列号记录
            EntityList<InventoryAllocateSn> inventoryAllocateSns = this.GetInventoryAllocateSns(invallocate.Id);
            //根据序列号标签表中唯一码获取标签记录
            var labels = this.Service.Resolve<PackingLabelExService>().GetLabelBaseDatas(inventoryAllocateSns.Select(p => p.SN).Distinct().ToList(), false);
            // The occupancy check on scanned SNs is skipped when isAutoUnBind is true or no labels
            // were found.
            if (labels.Any() && !isAutoUnBind)
            {
                //该物流单关联的箱号SN列表且被其他物流单占用,请检查序列号使用情况
                this.Service.Resolve<PackingLabelExService>().CheckCollectSns(labels.Select(p => p.No).Distinct().ToList());
            }

            // Turns the id list into a lookup set; duplicate ids in invdtlIds would make
            // ToDictionary throw.
            var invDtlIdDic = invdtlIds.ToDictionary(p => p, p => p);
            var invDtls = invallocate.InventoryAllocateDetailList.Where(p => invDtlIdDic.ContainsKey(p.Id)).ToList();
            // Lines flagged IsUnconfirmAssigning are left out of finishing, stock posting and task
            // updates. They are still passed to the state update, event, lock and pile steps
            // below.
            var invDtlWithOutTask = invDtls.Where(p => p.IsUnconfirmAssigning == false).ToList();
            //调用更新出库单明细和扫描序列(箱号)的方法
            UpdateDetailAndSn(invallocate, invDtlWithOutTask, inventoryAllocateSns, labels, itemStockDataDic, datas);
            //执行库存转移
            this.InvallocateCtl.InvTransaction(datas);
            //执行任务管理
            InvAllocateUpdateTask(invDtlWithOutTask);
            //供需表分配状态改变
            UpdateAllocateState(invallocate, invdtlIds);
            // Delivery runs only for outbound allocations whose header has reached Finish after
            // UpdateAllocateState; partly executed outbound orders skip it.
            if (invallocate.OrderType == OrderType.OutAllocate && invallocate.AllocateState == AllocateState.Finish)
            {
                //执行出库分配逻辑
                DeliveryInvAllocates(new List<double>() { invallocate.Id });
            }
            else if (invallocate.OrderType == OrderType.InAllocate)
            {
                // For inbound allocations the related allocation is found through SourceNo. Its
                // lines with matching LineNo take the ToErpWarehouseId just set here, as do their
                // requirements, and each line is saved.
                InventoryAllocate Targetinvallocate = GetInventoryAllocateByNo(invallocate.SourceNo);
                var ss = Targetinvallocate.InventoryAllocateDetailList;
                ss.Where(p => invDtls.Select(d => d.LineNo).Contains(p.LineNo)).ForEach(sourceDtl =>
                {
                    var targetdtl = invDtls.FirstOrDefault(p => p.LineNo == sourceDtl.LineNo);
                    sourceDtl.ToErpWarehouseId = targetdtl?.ToErpWarehouseId;
                    if (sourceDtl.Requirement != null) sourceDtl.Requirement.ToErpWarehouseId = targetdtl?.ToErpWarehouseId;
                    RepositoryFactory.Save(sourceDtl);
                });
            }
            //发送库存分配完成事件
            FinishAllocateEvent(invallocate, invDtls, inventoryAllocateSns);
            //获取这些明细行对应的任务
            var invDtlIds = invDtls.Select(p => p.Id).ToList();
            // Tasks are reloaded after the updates above so that location locking and pile updates
            // see their current actual LPNs.
            var tasks = taskControlller.GetTaskManagements(invallocate.OrderType, invDtlIds, null);
            //库位加锁待盘点
            UpdateSourceLocationLock(invDtls, tasks);
            //更新对应LPN堆垛数据
            UpdateInvAllocateLpnPileData(invDtls, invallocate, tasks);
        }

        /// <summary>
        /// Collects the LPNs touched by the executed lines and refreshes their pile data. Sources
        /// are task-side source LPNs that actually changed, for example ActualFromLpn A with
        /// ActualToLpn B adds A, plus each detail's TargetLpn.
        /// </summary>
        private void UpdateInvAllocateLpnPileData(List<InventoryAllocateDetail> invDtls, InventoryAllocate invallocate, EntityList<TaskManagement> tasks)
        {
            // No lines or no allocation means there is nothing to refresh.
            if (!invDtls.Any() || invallocate == null)
            {
                return;
            }

            var updateLpnList = new List<string>();

            // A task whose source and target LPN are equal moved no stock between LPNs, so its
            // source LPN is not refreshed.
            var fromLpnList = tasks.Where(p => p.ActualFromLpn.IsNotEmpty() && p.ActualToLpn != p.ActualFromLpn).Select(p => p.ActualFromLpn).Distinct().ToList();
            if (fromLpnList.Any())
            {
                updateLpnList.AddRange(fromLpnList);
            }

            // The two lists are concatenated without removing LPNs that appear in both.
            updateLpnList.AddRange(invDtls.Where(p => p.TargetLpn.IsNotEmpty()).Select(p => p.TargetLpn).Distinct().ToList());

            //出库存，更新堆垛
            this.Service.Resolve<PileController>().UpdatePiles(updateLpnList, invallocate.No, BusinessType.OutAllocate);
        }

        /// <summary>
        /// 验证分配执行明细
        /// </summary>
        /// <param name="invdtlList"></param>
        private void ValidateExecuteInvDtls(InventoryAllocate invAllocate, List<InventoryAllocateDetail> invdtlList)
        {
            var taskController = this.Service.Resolve<TaskController>();
            var instructService = this.Service.Resolve<CYVIVO.WMS.Interfaces.IInstruct>();
            var warehouseController = this.Service.Resolve<WarehouseController>();
            var pileController = this.Service.Resolve<PileController>();
            // Every line must have a target location; the message lists the LineNo of each failing
            // line.
            if (invdtlList.Any(p => p.TargetLocationId == null))
            {
                throw new ValidationException("操作类型不是两次调拨时,明细行号:[{0}]中的目标库位不能为空!".L10nFormat(string.Join(",", invdtlList.Where(p => p.TargetLocationId == null).Select(p => p.LineNo).ToList())));
            }
            // ExecuteAllocateDetail calls this before any line is finished, so one flagged line
            // rejects the whole batch.
            if (invdtlList.Any(p => p.IsUnconfirmAssigning))
            {
                throw new ValidationException("所有分配明细必须都是正在关闭任务=False".L10N());
            }
            //收集对应关联任务
            var taskIds = invdtlList.Select(p => p.Id).ToList();
            //获取这些明细行对应的任务
            var tasks = taskController.GetTaskManagements(invAllocate.OrderType, taskIds, null);
            //只验证当前任务状态不等于(任务已取消、任务已关闭、库存事务未执行)的任务
            var validationTaskIds = tasks.Where(t => t.State != TaskState.Canceled && t.State != TaskState.Finish && !(t.State == TaskState.TransationNotExecuted)).Select(p => p.Id).ToList();
            if (validationTaskIds.Any())
            {
                var tasksInstructs = instructService.GetTaskInstruct(validationTaskIds);
                // Any remaining task that still has an instruction in Undispatched or Dispatch WMS
                // status blocks execution of the whole batch.
                if (tasksInstructs.Any(p => p.WmsStatus == (int)WMSStatus.Instructions_Undispatched || p.WmsStatus == (int)WMSStatus.Instructions_Dispatch))
                {
                    throw new ValidationException("明细关联的任务下不能有WMS指令状态为创建、下发的指令".L10N());
                }
            }

            //货位不能是禁止人工上架的实体库位
            var ids = invdtlList.Select(p => p.SourceStorageLocationId).Distinct().ToList();
            // Source location ids are deduplicated before loading.
            var storageLocations=warehouseController.GetStorageLocations(ids, new EagerLoadOptions().LoadWithViewProperty());
            // A source location fails this check only when it is a physical position and also
            // forbids manual grounding.
            if (storageLocations.Any(p => p.LibraryType == LibraryType.PhysicalPosition && p.IsAllowManualGrounding == false))
            {
                throw new ValidationException("来源库位不能是禁止人工上架的实体库位".L10N());
            }

            // The literal "*" target LPN and empty values are excluded from pile validation;
            // ValidateBatchPileData receives the remaining distinct LPNs.
            var targetLpnLst = invdtlList.Where(p => p.TargetLpn.IsNotEmpty() && p.TargetLpn != "*").Select(p => p.TargetLpn).Distinct().ToList();
            pileController.ValidateBatchPileData(targetLpnLst);
        }
        #endregion 拣货分配及确认


        #endregion

    }
}
