/*
 * Serves the handheld count-by-task screens. The first endpoint pages the task groups of a count
 * bill and gives each one its counted and uncounted task totals plus a code that depends on the
 * group's dimension. The second endpoint lists the tasks of one group, narrowed by a scanned item
 * or label, by recount mode and by the current operator. SetCountTaskData turns each of those
 * tasks into a row. The third endpoint resolves a scanned label into its lowest-level labels for
 * surplus entry or scan-based counting. The first count range of the bill decides how planned
 * quantities are shown: hidden as "***", left empty, or given as a number.
 */
using CYVIVO.Inventory.Task;
using CYVIVO.WMS.INV.Interfaces.Datas;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.INV.Count;
using CYVIVO.WMS.Labels;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO;
using CYVIVO.Api;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Commom;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Recheck;
using CYVIVO.Common;
using CYVIVO.Core;
using CYVIVO.Warehouses;
using CYVIVO.Items;

namespace CYVIVO.WMS.INV.Interfaces
{
    /// <summary>
    /// 盘点接口
    /// </summary>
    public partial class InvCountController : DomainController
    {
        #region Datas

        /// <summary>
        /// 获取盘点任务组数据
        /// </summary>
        /// <param name="billId">单据Id</param>
        /// <param name="warehouseId">仓库Id</param>
        /// <param name="keyword">查询关键字</param>
        /// <param name="queryDate">日期</param>
        /// <param name="pageNumber">页号</param>
        /// <param name="pageSize">页码</param>
        /// <returns>返回任务组数据：List<TaskGroupInfo></returns>
        [ApiService("按任务盘点：获取任务组数据")]
        [ApiReturn("返回任务组数据：List<TaskGroupInfo>")]
        public virtual List<TaskGroupInfo> GetCountTaskGroupInfo(
            [ApiParameter("单据Id")]double billId,
            [ApiParameter("仓库Id")]double warehouseId,
            [ApiParameter("查询关键字")] string keyword,
            [ApiParameter("日期")] string queryDate,
            [ApiParameter("页号")]Int32 pageNumber,
            [ApiParameter("页码")]Int32 pageSize)
        {
            var datas = new List<TaskGroupInfo>();
            var taskGroupCtrl = this.Resolve<CYVIVO.Inventory.Task.TaskGroupController>();

            // The keyword is normalised before the empty check, so that check and the Contains
            // filters both use the converted value.
            keyword = keyword.ConvertKeyword();
            // The lambda only adds Where conditions to the query builder. Paging is passed
            // separately, so the list holds one page of groups, not all groups of the bill.
            var taskGroups = taskGroupCtrl.GetTaskGroupDatas(warehouseId, p =>
            {
                p.Where(a => a.BillId == billId);
                if (!keyword.IsNullOrEmpty())
                {
                    p.Where(a => a.No.Contains(keyword) || a.StorageLocation.Code.Contains(keyword) || a.StorageLocation.Name.Contains(keyword));
                }
                if (!queryDate.IsNullOrEmpty())
                {
                    DateTime tempdate;
                    // A date that cannot be parsed stops the call with a ValidationException. It
                    // is not ignored.
                    if (!DateTime.TryParse(queryDate, out tempdate))
                    {
                        throw new ValidationException("日期[{0}]格式不正确".L10nFormat(queryDate));
                    }
                    // This is a half-open range over the whole calendar day. A value with a time
                    // of 15:30 still matches everything from midnight up to, but not including,
                    // the next midnight.
                    p.Where(a => a.ReleaseDate >= tempdate.Date && a.ReleaseDate < tempdate.Date.AddDays(1));
                }
            },
            new PagingInfo(pageNumber, pageSize));

            // The distinct group ids of this page let all their tasks be fetched in one call
            // instead of one call per group.
            var taskGroupIds = taskGroups.Select(p => p.Id).Distinct().ToList();
            var tasks = this.Resolve<CYVIVO.Inventory.Task.TaskController>().GetTaskByGroupIds(warehouseId, taskGroupIds);
            taskGroups.ForEach(data =>
            {
                var datum = new TaskGroupInfo();
                datum.TaskGroupId = data.Id;
                datum.TaskGroupNo = data.No;
                // Counted tasks are those in WaitReview or Finished, and the next line counts the
                // rest, matched on the same group and bill number. For example, a group with 5
                // tasks, 2 in WaitReview and 1 Finished, gives CountQty 3 and NoCountQty 2.
                datum.CountQty = tasks.Where(p => p.BillNo == data.BillNo && p.TaskGroupId == data.Id && (p.State == TaskState.WaitReview || p.State == TaskState.Finished)).ToList().Count;
                datum.NoCountQty = tasks.Where(p => p.BillNo == data.BillNo && p.TaskGroupId == data.Id && p.State != TaskState.WaitReview && p.State != TaskState.Finished).ToList().Count;

                // The CountDimension text field holds a code chosen by the dimension: the area
                // code, the warehouse code, or the storage location code.
                if (data.CountDimension == CountDimension.Area)
                {
                    datum.CountDimension = data.StorageAreaCode;
                    // For an area group, the first enabled area with that code is found and the
                    // code of its first enabled storage location becomes LocCode. If no enabled
                    // area or location is found, LocCode stays null.
                    var stocktareas = this.Resolve<WarehouseController>().GetAreaList(new List<string>() { data.StorageAreaCode });
                    if (stocktareas.Any())
                    {
                        var stockta = stocktareas.FirstOrDefault(t => t.State == CYVIVO.Domain.State.Enabled);
                        if (stockta != null)
                        {
                            var stockLocs = this.Resolve<WarehouseController>().GetEnableAreaStorageLocations(stockta.Id, string.Empty);
                            datum.LocCode = stockLocs.FirstOrDefault()?.Code;
                        }
                    }
                }
                else if (data.CountDimension == CountDimension.Whole || data.CountDimension == CountDimension.Shelves)
                {
                    datum.CountDimension = data.WarehouseCode;
                }
                else
                {
                    // Every dimension other than Area, Whole and Shelves falls back to the storage
                    // location code.
                    datum.CountDimension = data.StorageLocationCode;
                }
                datas.Add(datum);
            });
            return datas;
        }

        /// <summary>
        /// 获取盘点任务列表数据
        /// </summary>
        /// <param name="taskGroupId">任务组Id</param>
        /// <param name="scanNo">扫描标签</param>
        /// <param name="isReCount">是否复盘</param>
        /// <returns>返回任务组数据：List<InvCountDtlInfo></returns>
        [ApiService("按任务盘点：获取任务列表数据")]
        [ApiReturn("返回任务组数据：List<InvCountDtlInfo>")]
        public virtual List<InvCountDtlInfo> GetInvCountDtlInfo(
            [ApiParameter("任务组Id")]double taskGroupId,
            [ApiParameter("扫描标签")]string scanNo,
            [ApiParameter("是否复盘")]bool isReCount = false)
        {

            var datas = new List<InvCountDtlInfo>();
            var taskGroup = CYVIVO.Domain.RF.GetById<TaskGroup>(taskGroupId) ;
            if (taskGroup == null)
            {
                throw new ValidationException("任务组数据不存在".L10N());
            }


            var itemIds = new List<double>();
            // The scan is first tried as an item code. If no item matches, it is treated as a
            // label, and the distinct item ids of its lowest-level labels are used.
            if (scanNo.IsNotEmpty())
            {
                var item = this.Resolve<CYVIVO.Items.ItemController>().GetItem(scanNo);
                if (item != null)
                {
                    itemIds.Add(item.Id);
                }
                else
                {
                    var lowlabels = this.Resolve<PackingLabelExService>().GetLowestLabelBaseDataExts(scanNo);
                    itemIds = lowlabels.Select(p => p.ItemId.Value).Distinct().ToList();
                }
                // A scan that matches no item returns an empty list, so the task query never runs
                // without the item filter when a scan was given.
                if (!itemIds.Any())
                {
                    return datas;
                }
            }

            // The bill is loaded with view properties because its count ranges and count details
            // are read below.
            var bill = CYVIVO.Domain.RF.GetById<StockCount>(taskGroup.BillId, new EagerLoadOptions().LoadWithViewProperty());
            var tasks = this.Resolve<CYVIVO.Inventory.Task.TaskController>().GetBillTaskManagements(bill.OrderType, taskGroup.BillId, p =>
            {
                p.Where(a => a.TaskGroupId == taskGroupId);
                if (itemIds.Any())
                {
                    p.Where(a => itemIds.Contains(a.ItemId.Value));
                }
                // Recount shows only tasks waiting for review. A first count shows Assigned and
                // Doing tasks, plus WaitReview tasks whose GetById equals the current identity.
                if (isReCount)
                {
                    p.Where(a => a.State == TaskState.WaitReview);
                }
                else
                {
                    p.Where(a => a.State == TaskState.Assigned
                    || a.State == TaskState.Doing
                    || (a.State == TaskState.WaitReview && a.GetById == AppRuntime.IdentityId));
                }
            });

            // Only the first count range of the bill is used for the quantity display rules.
            var countRange = bill.StockCountRangeList.FirstOrDefault();
            var invCountDtls = bill.StockCountDetailList.ToList();

            foreach (var data in tasks)
            {
                // Each task must sit in the group's own scope: the warehouse for Whole or Shelves,
                // the area for Area, and otherwise the suggested source location. Tasks outside
                // that scope are skipped.
                if (taskGroup.CountDimension == CountDimension.Whole || taskGroup.CountDimension == CountDimension.Shelves)
                {
                    if (data.FromWarehouseId != taskGroup.WarehouseId) continue;
                }
                else if (taskGroup.CountDimension == CountDimension.Area)
                {
                    if (data.FromAreaId != taskGroup.StorageAreaId) continue;
                }
                else
                {
                    if (data.SuggestFromLocId != taskGroup.StorageLocationId) continue;
                }
                // A task in Doing is shown only to an employee on its operator list. Assigned and
                // WaitReview tasks are not checked this way.
                if (data.State == TaskState.Doing)
                {
                    if (!data.OperatorList.Any(t => t.EmployeeId == AppRuntime.IdentityId))
                    {
                        continue;
                    }
                }
                var datum = new InvCountDtlInfo();
                SetCountTaskData(datum, data, bill, countRange, isReCount, taskGroup,invCountDtls);
                datas.Add(datum);
            }


            return datas;
        }

        /// <summary>
        /// Fills one list row. The row's Qty text follows the bill's first count range, and IsCount
        /// depends on whether this is a recount.
        /// </summary>
        private void SetCountTaskData(InvCountDtlInfo data, TaskManagement task, StockCount  bill,StockCountRange range,bool isReCount, TaskGroup taskGroup, List<StockCountDetail> invCountDtls) 
        {
            data.BillNo = bill.No;
            data.LineNo = task.BillDtlNo;
            data.TaskNo = task.No;
            data.LotCode = task.SuggestLotCode;
            // With no range, Qty is empty. A blind count hides it as "***". A dynamic on-hand
            // range asks GetQty with the group's warehouse and the bill detail id. Otherwise it
            // shows the task's planned quantity.
            if (range != null)
            {
                if (range.IsBlindCount)
                {
                    data.Qty = "***";
                }
                else
                {
                    if (range.IsDynamicOnhand)
                    {
                        data.Qty = GetQty(taskGroup.WarehouseId, task.BillDtlId);
                    }
                    else
                    {
                        data.Qty = task.Qty.ToString();
                    }
                }
            }
            else
            {
                data.Qty = string.Empty;
            }
            // A task with no recorded actual quantity shows 0.
            data.ActQty = task.ActualQty ?? 0;
            if (isReCount)
            {
                // In a recount, a row counts as done only when the bill detail linked to the task
                // already has a SecondCountQty. A detail that is not found counts as not done.
                var countDtl = invCountDtls.FirstOrDefault(t => t.Id == task.BillDtlId);
                if (countDtl == null)
                {
                    data.IsCount = false;
                }
                else
                {
                    data.IsCount = countDtl.SecondCountQty == null ? false : true;
                }
            }
            else
            {
                // In a first count, a row counts as done once its task has reached WaitReview.
                data.IsCount = task.State== TaskState.WaitReview;
            }
            data.ItemCode = task.ItemCode;
            data.ItemName = task.ItemName;
        }

        /// <summary>
        /// 获取扫描标签最底层数据
        /// </summary>
        /// <param name="scanNo">扫描标签</param>
        /// <param name="isNewAdd">是否新增盘盈</param>
        /// <param name="isScanQty"> 扫描点数</param>
        /// <returns>返回扫描标签最底层数据：List<CountScanReturnData></returns>
        [ApiService("按任务盘点：获取扫描标签最底层数据")]
        [ApiReturn("返回扫描标签最底层数据：List<CountScanReturnData>")]
        public virtual List<CountScanReturnData> GetCountScanLabelData(
            [ApiParameter("扫描标签")]string scanNo,
            [ApiParameter("是否新增盘盈")]bool isNewAdd,
            [ApiParameter("扫码点数")] bool isScanQty = false)
        {
            // An empty scan is rejected before any label lookup.
            if (!scanNo.IsNotEmpty())
            {
                throw new ValidationException("扫描标签不能为空".L10N());
            }

            // The scanned label itself must resolve, even though only its lowest-level labels give
            // the returned data.
            var baseLabel = this.Resolve<PackingLabelExService>().GetLabelBaseData(scanNo);

            if (baseLabel == null)
            {
                throw new ValidationException("扫描标签:[{0}]不存在或已作废".L10nFormat(scanNo));
            }
            var result = new List<CountScanReturnData>();
            var lowLabels = this.Resolve<PackingLabelExService>().GetLowestPackingLabelEx(scanNo, new EagerLoadOptions().LoadWithViewProperty());
            // The flags select one of three modes. New surplus without scan quantity returns a
            // single row built from the first lowest label. New surplus with scan quantity rejects
            // a mixed-packing scanned label. Scan quantity without new surplus uses only
            // non-scrapped lowest labels. When both flags are false, an empty list is returned.
            if (isNewAdd && !isScanQty)
            {
                var lowLabel = lowLabels.FirstOrDefault();
                // The row copies the scanned number together with the lowest label's number, item,
                // extended property, unit, lot and quantity. A null ItemId becomes 0.
                result.Add(new CountScanReturnData
                {
                    ScanNo = scanNo,
                    Sn = lowLabel.No,
                    ItemId = lowLabel.ItemId ?? 0,
                    ItemCode = lowLabel.ItemCode,
                    ItemName = lowLabel.ItemName,
                    ItemExtProp = lowLabel.ItemExtProp,
                    ItemExtPropName = lowLabel.ItemExtPropName,
                    ItemUnit = lowLabel.ItemUnitName,
                    LotCode = lowLabel.Lot,
                    Qty = lowLabel.Qty
                });
            }
            if (isNewAdd && isScanQty)
            {
                if (baseLabel.IsMixPacking)
                {
                    throw new ValidationException("扫描标签:[{0}]不能是混包".L10nFormat(scanNo));
                }
                // In this mode every lowest label is passed to SetCountScanReturnData, including
                // scrapped ones. Only the scanned label's own mixed flag is checked.
                SetCountScanReturnData(lowLabels, scanNo, result);
            }
            if (!isNewAdd && isScanQty)
            {
                // Scrapped lowest labels are dropped first. If none remain, the scan is rejected.
                var lowLabelsSn = lowLabels.Where(p => !p.IsScrapped).AsEntityList();
                if (!lowLabelsSn.Any(p => !p.IsScrapped))
                {
                    throw new ValidationException("扫描标签:[{0}]的最下级条码都已作废".L10nFormat(scanNo));
                }
                // A single mixed-packing lowest label, or one with no item id or an item id of
                // zero or less, rejects the whole scan.
                if (lowLabelsSn.Any(p => p.IsMixPacking || p.ItemId == null || p.ItemId <= 0))
                {
                    throw new ValidationException("扫描标签:[{0}]的最下级条码不能是混包，并且要有物料".L10nFormat(scanNo));
                }
                SetCountScanReturnData(lowLabelsSn, scanNo, result);
            }
            return result;
        }

        /// <summary>
        /// Copies a task's item, lot, location, owner and bill references into a CountTaskData. It
        /// also loads the task's bill and bill detail to read the first count range and the
        /// detail's on-hand state and task number.
        /// </summary>
        private void SetScanCountTaskData(CountTaskData data, TaskManagement task)
        {
            var itemExtCtrl = this.Resolve<ItemExtController>();
            var bill = CYVIVO.Domain.RF.GetById<StockCount>(task.BillId, new EagerLoadOptions().LoadWithViewProperty());
            var dtl = CYVIVO.Domain.RF.GetById<StockCountDetail>(task.BillDtlId, new EagerLoadOptions().LoadWithViewProperty());
            // Item stock data is read once here and reused below for the serial-number and
            // location checks.
            var itemStockData = itemExtCtrl.GetItemStockData(task.ItemId.Value);
            data.TaskId = task.Id;
            data.TaskNo = task.No;
            data.ItemId = task.ItemId ?? 0;
            data.ItemCode = task.ItemCode;
            data.ItemName = task.ItemName;
            data.SpecificationModel = task.ItemSpecificationModel;
            data.UnitCode = task.ItemUnitName;
            data.Qty = task.Qty;
            data.Lot = task.SuggestLotCode;
            data.FromAreaCode = task.FromAreaCode;
            data.FromLocCode = task.SuggestFromLocCode;
            data.FromLpn = task.SuggestFromLpn;
            data.ProjectNo = task.ProjectNo;
            data.StorerCode = task.StorerCode;

            data.Task_No = task.TaskNo;
            data.BillId = task.BillId;
            data.BillDtlId = task.BillDtlId;
            data.ActualCountQty = task.ActualQty;

            //盘点范围
            var countRange = bill.StockCountRangeList.FirstOrDefault();
            // When the bill has no count range, every range flag defaults to false.
            data.IsDynamicOnhand = countRange == null ? false : countRange.IsDynamicOnhand;
            data.IsBlindCount = countRange == null ? false : countRange.IsBlindCount;
            if (countRange != null)
            {
                if (countRange.IsBlindCount)
                {
                    data.StrQty = "***";
                }
                else
                {
                    // Unlike SetCountTaskData, a dynamic on-hand range leaves StrQty empty here
                    // and does not compute a quantity. The numeric Qty still holds the task's
                    // planned quantity.
                    if (countRange.IsDynamicOnhand)
                    {
                        data.StrQty = string.Empty;
                    }
                    else
                    {
                        data.StrQty = task.Qty.ToString();
                    }
                }
            }
            else
            {
                data.StrQty = string.Empty;
            }
            data.IsForceScan = countRange == null ? false : countRange.IsForceScan;
            data.IsConfirmQty = countRange == null ? false : countRange.IsConfirmQty;
            data.IsSerialNumber = itemExtCtrl.CheckIsSerialNumber(itemStockData);
            data.IsLocation = itemExtCtrl.CheckIsLocation(itemStockData);
            // A null on-hand state becomes 0; otherwise its enum value is stored as an integer,
            // with ToLabel giving the display text.
            data.OnhandState = dtl.OnhandState == null ? 0 : (Int32)dtl.OnhandState;
            data.OnhandStateShow = dtl.OnhandState.ToLabel();
            data.ItemExtProp = task.ItemExtProp;
            data.ItemExtPropName = task.ItemExtPropName;
            data.CountTaskNo = dtl.TaskNo;
        }

        #endregion
    }
}
