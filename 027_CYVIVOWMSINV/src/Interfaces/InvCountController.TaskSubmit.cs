/*
 * Handles handheld stock counting by task: it lists count bills, gives the next counting task for
 * an item, reports live on-hand quantity for a bill line, and accepts a submitted count result.
 * GetCountTaskDataByItemCode picks one executing task for the item, loads its bill and bill line,
 * and builds a CountTaskData. The bill's first range decides which quantity the operator sees:
 * hidden for a blind count, live stock through GetQty for a dynamic count, otherwise the task
 * quantity. SubmitCountTasks checks the task state and any scanned serial numbers before passing
 * the entry to SubmitTask. The two private validators reject a scanned warehouse or location that
 * falls outside a bill's range.
 */
using CYVIVO.Api;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.Domain.Validation;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.WMS.INV;
using CYVIVO.WMS.INV.Count;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Common;
using CYVIVO.Recheck.Common;
using CYVIVO.Warehouses;
using CYVIVO.Items;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Resources;
using Newtonsoft.Json;
using CYVIVO.WMS.Interfaces;
using CYVIVO.WMS.INV.Interfaces.Datas;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Xml.Serialization;
using System.Data;
using CYVIVO.ShipPlan;

namespace CYVIVO.WMS.INV.Interfaces
{
    public partial class InvCountController : DomainController
    {
        /// <summary>
        /// 按任务盘点：获取动态盘点的现有量
        /// </summary>
        /// <param name="warehouseId">仓库Id</param>
        /// <param name="billDtlId">单据明细Id</param>
        /// <returns>返回现有量：Qty</returns>
        [ApiService("按任务盘点：获取动态盘点的现有量")]
        [return: ApiReturn("返回现有量：Qty")]
        public virtual string GetQty(
            [ApiParameter("仓库Id")]
                double warehouseId,
            [ApiParameter("单据明细Id")]
                double billDtlId)
        {
            // The bill line's area, location, item, lot, storer, LPN, project, task number and
            // on-hand state are passed as the filter for the on-hand lookup. The result is turned
            // into text, so GetCountTaskDataByItemCode can put it straight into StrQty.
            var invOnhandController = AppRuntime.Service.Resolve<InvOnhandController>();
            var billDtl = RF.GetById<StockCountDetail>(billDtlId);
            return invOnhandController.GetLotLpnOnhand(warehouseId,
                                                       billDtl.StorageAreaId,
                                                       billDtl.StorageLocationId,
                                                       billDtl.ItemId,
                                                       billDtl.LotId,
                                                       billDtl.StorerCode,
                                                       billDtl.Lpn,
                                                       billDtl.ProjectNo,
                                                       billDtl.TaskNo,
                                                       billDtl.OnhandState).ToString();
        }

        /// <summary>
        /// 按任务盘点：确认任务
        /// </summary>
        /// <param name="data">确认任务信息</param>
        [ApiService("按任务盘点：确认任务")]
        public virtual void SubmitCountTasks([ApiParameter("确认任务信息")] SubmitCountTaskData data)
        {
            // The single entry is wrapped in a list because SubmitTask takes a collection.
            var datas = new List<SubmitCountTaskData>() { data };

            if (datas.Count == 0)
            {
                throw new ValidationException("提交信息为空".L10N());
            }
            // Only a positive TaskId is checked. A task that cannot be found passes through, and
            // only a found task whose state is not Execute is rejected.
            if (data.TaskId > 0)
            {
                var task = RF.GetById<TaskManagement>(data.TaskId);
                if (task != null && task.State != TaskState.Execute)
                {
                    throw new ValidationException("任务:[{0}]状态不是执行中".L10nFormat(task.No));
                }
            }

            if (data.BarcodeList != null && data.BarcodeList.Count() > 0)
            {
                // Duplicate scans are collapsed so the count comparisons below work on distinct
                // labels. For example, scanning A, A, B gives a list of two, so CheckLabelExists
                // must return 2.
                var snList = data.BarcodeList.Select(p => p.Sn).Distinct().ToList();
                //判断是否有子包装（小于全包装数）
                var count = AppRuntime.Service.Resolve<PackingLabelExService>().CheckHasSonCount(snList);
                if (count > 0)
                {
                    throw new ValidationException("扫描的序列号存在下级包装".L10N());
                }

                //判断是否有报废状态
                var countScrap = AppRuntime.Service.Resolve<PackingLabelExService>().CheckLabelExists(snList);
                // Any shortfall between the count returned and the number of distinct serials is
                // reported as scrapped labels.
                if (countScrap != snList.Count)
                {
                    throw new ValidationException("扫描的序列号存在已报废状态数据".L10N());
                }

                //判断序列号状态是否有异常的（入库/分配/盘点）
                var listSn = AppRuntime.Service.Resolve<PackingLabelSnService>().GetLabelSnBaseDatas(snList);
                // Only InStock, PickUping and PickWaitPick are accepted. A single serial in any
                // other state rejects the whole submission.
                if (listSn.Any(p => p.SNState != SNState.InStock && p.SNState != SNState.PickUping && p.SNState != SNState.PickWaitPick))
                {
                    throw new ValidationException("扫描的序列号存在不是入库、分配、出库状态的数据".L10N());
                }

                // The bill is eager-loaded with view properties so its serial list can be read. A
                // serial already recorded on the bill stops the same label from being counted
                // twice.
                var bill = RF.GetById<StockCount>(data.BillId, new EagerLoadOptions().LoadWithViewProperty());
                if (bill.StockCountSnList.Any(p => snList.Contains(p.SN)))
                {
                    throw new ValidationException("扫描的序列号在盘点单:[{0}]的序列号页签中有重复".L10nFormat(bill.No));
                }
            }

            // Every check above throws on failure, so SubmitTask runs only when all of them have
            // passed.
            SubmitTask(datas);
        }

        /// <summary>
        /// 按任务盘点：获取盘点单数据
        /// </summary>
        /// <param name="warehouseId">仓库Id</param>
        /// <param name="keyword">查询关键字</param>
        /// <param name="queryDate">日期</param>
        /// <param name="pageNumber">页号</param>
        /// <param name="pageSize">页码</param>
        /// <returns>返回盘点单集合：List<InvCountData></returns>
        [ApiService("按任务盘点：获取盘点单数据")]
        [return: ApiReturn("返回盘点单集合：List<InvCountData>")]
        public virtual List<InvCountData> GetInvCountDatas(
            [ApiParameter("仓库Id")]
                double warehouseId,
            [ApiParameter("查询关键字")]
                string keyword,
            [ApiParameter("日期")]
                string queryDate,
            [ApiParameter("页号")]
                int pageNumber,
            [ApiParameter("页码")]
                int pageSize)
        {
            // The paging and filter values are forwarded unchanged, with false as the last
            // argument.
            return GetInvCounts(warehouseId, keyword, queryDate, pageNumber, pageSize, false);
        }

        /// <summary>
        /// 盘点扫描库位仓库的判断
        /// </summary>
        private void ValidateScanLocCountWarehouse(Warehouse warehouse,StockCount bill, StockCountRange range)
        {
            // A null or disabled warehouse fails first. After that, its code must appear in the
            // range's warehouse list, and an empty list here rejects every warehouse.
            if (warehouse == null || warehouse.State == Domain.State.Disabled)
            {
                throw new ValidationException("仓库不存在或已禁用!".L10N());
            }
            if (!range.Warehouses.Contains(warehouse.Code))
            {
                throw new ValidationException("仓库:[{0}]不包含在盘点单:[{1}]基本筛选仓库条件下".L10nFormat(warehouse.Code, bill.No));
            }
        }
        /// <summary>
        /// 盘点扫描库位库位的判断
        /// </summary>
        private void ValidateScanLocCountLocation(StorageLocation loc, StockCount bill, StockCountRange range)
        {
            if (loc == null || loc.State == Domain.State.Disabled)
            {
                throw new ValidationException("库位不存在或已禁用!".L10N());
            }
            // Each list of locations, areas and warehouses filters only when it is non-empty, and
            // an empty list admits any value. The checks run in the order location, area,
            // warehouse, so the first mismatch decides the message.
            if (range.Loacations.Any() && !(range.Loacations.Contains(loc.Code)))
            {
                throw new ValidationException("库位:[{0}]不包含在盘点单:[{1}]基本筛选库位条件下".L10nFormat(loc.Code, bill.No));
            }
            if (range.Areas.Any() && !(range.Areas.Contains(loc.AreaCode)))
            {
                throw new ValidationException("库位:[{0}]不包含在当前库区下".L10nFormat(loc.Code, bill.No));
            }
            if (range.Warehouses.Any() && !(range.Warehouses.Contains(loc.WarehouseCode)))
            {
                throw new ValidationException("库位:[{0}]不包含在当前仓库下！".L10nFormat(loc.Code, bill.No));
            }
        }

        /// <summary>
        /// 按任务盘点：获取盘点任务
        /// </summary>
        /// <param name="warehouseId">仓库Id</param>
        /// <param name="taskGroupId">任务组Id</param>
        /// <param name="itemCode">物料编码</param>
        /// <param name="isRecount">是否复盘</param>
        /// <returns>返回待盘点任务：CountTaskData</returns>
        [ApiService("按任务盘点：获取盘点任务")]
        [return: ApiReturn("返回待盘点任务：CountTaskData")]
        public virtual CountTaskData GetCountTaskDataByItemCode(
            [ApiParameter("仓库Id")]
                double warehouseId,
            [ApiParameter("任务组Id")]
                double taskGroupId,
            [ApiParameter("物料编码")]
                string itemCode,
            [ApiParameter("是否复盘")]
                bool isRecount)
        {
            var taskCtl = AppRuntime.Service.Resolve<TaskController>();
            var itemCtl = AppRuntime.Service.Resolve<ItemExtController>();
            // The filter keeps only tasks for this item in the Executing state. On a first count,
            // a task must have no ActualQty yet. With isRecount, tasks that already hold a counted
            // quantity qualify too.
            var taskList = taskCtl.GetTaskManagementData(OperationType.Count, warehouseId, taskGroupId, null,
            false, p => p.Where(data => data.ItemCode == itemCode && data.State == TaskState.Executing &&
                                                 (isRecount || data.ActualQty == null) ));
            if (taskList.Count == 0)
            {
                throw new ValidationException("查询不到任务数据,请检查输入的数据!".L10N());
            }

            // Taking the lowest Id makes repeated calls return the same task until its state or
            // actual quantity changes.
            var task = taskList.OrderBy(p => p.Id).FirstOrDefault();

            var bill = RF.GetById<StockCount>(task.BillId, new EagerLoadOptions().LoadWithViewProperty());
            var billDtl = RF.GetById<StockCountDetail>(task.BillDtlId, new EagerLoadOptions().LoadWithViewProperty());
            var stockItem = itemCtl.GetItemStockData(task.ItemId.Value);

            var result = new CountTaskData();
            result.TaskId = task.Id;
            result.TaskNo = task.No;
            result.ItemId = task.ItemId ?? 0;
            result.ItemCode = task.ItemCode;
            result.ItemName = task.ItemName;
            result.SpecificationModel = task.ItemSpecificationModel;
            result.UnitCode = task.ItemUnitName;
            result.Qty = task.Qty;
            result.Lot = task.SuggestLotCode;
            result.FromAreaCode = task.FromAreaCode;
            result.FromLocCode = task.SuggestFromLocCode;
            result.FromLpn = task.SuggestFromLpn;
            result.ProjectNo = task.ProjectNo;
            result.StorerCode = task.StorerCode;
            result.Task_No = task.TaskNo;
            result.BillId = task.BillId;
            result.BillDtlId = task.BillDtlId;
            result.ActualCountQty = task.ActualQty;
            // Only the first range of the bill drives the flags. With no range, every range-based
            // flag is false and StrQty is empty.
            var range = bill.StockCountRangeList.FirstOrDefault();
            //选择动态盘点时，直接去读取查询的结果集（STOCK_COUNT_RANGE.IS_DYNAMIC_ONHAND = “是”）
            result.IsDynamicOnhand = range != null && range.IsDynamicOnhand;
            result.IsBlindCount = range != null && range.IsBlindCount;
            if (range != null)
            {
                // Blind count is checked before dynamic on-hand. A range with both set shows
                // "***", and GetQty is never called.
                if (range.IsBlindCount)//如果盲盘，不显示账面数量
                {
                    result.StrQty = "***";
                }
                else
                {
                    if (range.IsDynamicOnhand)
                    {
                        // For a dynamic count this reads current stock for the bill line rather
                        // than the quantity stored on the task.
                        result.StrQty = GetQty(warehouseId, task.BillDtlId);
                    }
                    else
                    {
                        result.StrQty = task.Qty.ToString();
                    }
                }
            }
            else
            {
                result.StrQty = string.Empty;
            }

            result.IsForceScan = range != null && range.IsForceScan;
            result.IsConfirmQty = range != null && range.IsConfirmQty;
            result.IsLocation = false;
            // The serial-number and location flags come from the item stock data loaded for the
            // task's item.
            result.IsSerialNumber = itemCtl.CheckIsSerialNumber(stockItem);
            result.IsLocation = itemCtl.CheckIsLocation(stockItem);
            // A missing on-hand state is sent as 0, and its label comes from the same nullable
            // value.
            result.OnhandState = billDtl.OnhandState.HasValue ? (int)billDtl.OnhandState : 0;
            result.OnhandStateShow = billDtl.OnhandState.ToLabel();
            result.ItemExtProp = task.ItemExtProp;
            result.ItemExtPropName = task.ItemExtPropName;
            // CountTaskNo comes from the bill line's task number, while Task_No above comes from
            // the task record.
            result.CountTaskNo = billDtl.TaskNo;
            return result;

        }
    }
}
