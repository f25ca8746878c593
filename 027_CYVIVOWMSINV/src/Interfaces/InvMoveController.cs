/*
 * Builds inventory-move bills and serves the warehouse API for moving stock by task. Private
 * helpers create a finished bill header and detail lines from onhand records. For items with
 * serial numbers under Model1, they also check that the serial labels at the source add up to both
 * the detail quantity and the onhand quantity. Only then are serial rows attached to the bill's
 * InventoryMoveSnList and the labels moved to the target LPN and location. The public methods
 * return inventory reason codes, page the move-up tasks the current user may work, and refuse
 * scanning when serial rows already exist for a task's detail. GetInvAndTaskDatas turns one task
 * into a stock transfer and appends it to two lists owned by the caller.
 */
using Newtonsoft.Json;
using CYVIVO.Api;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Core;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.WMS;
using CYVIVO.EventMessages.WMS.Inv;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Resources;
using CYVIVO.ShipPlan;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.INV.Interfaces.Datas;
using CYVIVO.WMS.INV.Move;
using CYVIVO.WMS.INV.Move.Configs;
using CYVIVO.WMS.Labels;
using CYVIVO.Warehouses;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using SourceType = CYVIVO.Inventory.Task.SourceType;

namespace CYVIVO.WMS.INV.Interfaces
{
    #region 库存移动单

    public partial class InvMoveController : DomainController, IInvMove
    {
        /// <summary>
        /// Stamps the header as Finish, at Order level and source, at the current time, with a new
        /// number. Transaction is the first one configured for the InventoryMove order type, or
        /// null if none is configured.
        /// </summary>
        private InventoryMove CreateBill(double warehouseId)
        {
            var billService = AppRuntime.Service.Resolve<InventoryMoveController>();
            var bill = new InventoryMove
            {
                No = billService.GetInventoryMoveNo(),
                OrderType = OrderType.InventoryMove,
                TransDate = DateTime.Now,
                TaskLevel = TaskLevel.Order,
                SourceType = SourceType.Order,
                WarehouseId = warehouseId,
                InvState = InvState.Finish,
                Transaction = AppRuntime.Service.Resolve<TransactionController>().GetTransactions(OrderType.InventoryMove).FirstOrDefault()
            };
            // The id is generated here so CreateSn can use bill.Id as the foreign key of each
            // serial row it builds.
            bill.GenerateId();
            return bill;
        }

        /// <summary>
        /// Source location and LPN come from the onhand record, while the target is supplied by the
        /// caller. Qty copies the onhand's full Qty, not AvailableQty, so the line moves the whole
        /// onhand record.
        /// </summary>
        private InventoryMoveDetail CreateBillDtl(LotLpnOnhand onhand, double targetLocationId, string targetLpn)
        {
            var moveDtl = new InventoryMoveDetail
            {
                InvState = InvState.Finish,
                ItemId = onhand.ItemId,
                LotId = onhand.LotId,
                Lot = onhand.Lot,
                SourceLocationId = onhand.StorageLocationId,
                SourceLpn = onhand.Lpn,
                AvailableQty = onhand.AvailableQty,
                StorerCode = onhand.StorerCode,
                ProjectNo = onhand.ProjectNo,
                TaskNo = onhand.TaskNo,
                OnhandState = onhand.State,
                ItemExtProp = onhand.ItemExtProp,
                ItemExtPropName = onhand.ItemExtPropName,
                LotLpnOnhandId = onhand.Id,
                Qty = onhand.Qty,
                TargetLocationId = targetLocationId,
                TargetLpn = targetLpn
            };
            // The id is generated here so that CreateSn can use dtl.Id as InventoryMoveDetailId.
            moveDtl.GenerateId();
            return moveDtl;
        }

        /// <summary>
        /// Builds one serial row per label found for the barcodes, tied to the bill and detail, and
        /// appends them to the bill. It returns the label data, not the serial rows. ItemId.Value
        /// throws if a label has no item.
        /// </summary>
        private List<LabelBaseDataExt> CreateSn(List<string> barcodeList, InventoryMove bill, InventoryMoveDetail dtl)
        {
            var labelBaseDataExts = AppRuntime.Service.Resolve<PackingLabelExService>().GetLabelBaseDataExts(barcodeList);
            var billSnList = labelBaseDataExts
                .Select(p => new InventoryMoveSn
                {
                    LineNo = dtl.LineNo,
                    PackageNo = p.PackageNo,
                    SN = p.No,
                    Qty = p.Qty,
                    SourceType = SourceType.Order,
                    ItemId = p.ItemId.Value,
                    InventoryMoveId = bill.Id,
                    InventoryMoveDetailId = dtl.Id
                })
                .ToList();
            var sns = new EntityList<InventoryMoveSn>();
            // Distinct compares InventoryMoveSn instances by that type's own equality, so rows are
            // merged only as far as that equality allows.
            sns.AddRange(billSnList.Distinct().ToList());
            bill.InventoryMoveSnList.AddRange(sns);
            return labelBaseDataExts;
        }

        /// <summary>
        /// Does nothing unless the item is serial-tracked under Model1. Labels are found by LPN and
        /// kept only if they sit at the detail's source location. All checks run before any label
        /// is updated, so a failure leaves the labels unchanged.
        /// </summary>
        private void ValitationSnByLpn(ItemStockData itemStockData, string lpn, InventoryMove bill, InventoryMoveDetail dtl, LotLpnOnhand onhand)
        {
            var standardLabelExService = AppRuntime.Service.Resolve<PackingLabelExService>();
            var packingLabelSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();
            if (itemStockData != null && itemStockData.IsSerialNumber == true && itemStockData.SerialModel == SerialModel.Model1)
            {
                var labelSnLocationDatas = packingLabelSnService.GetLabelSnLocationDatasByLpn(lpn);
                var packingLabelIdSnIds = labelSnLocationDatas
                                            .Where(p => p.StorageLocationId == dtl.SourceLocationId)
                                            .Select(p => p.PackingLabelId)
                                            .ToList();
                var labelBaseDatas = standardLabelExService.GetLabelBaseDatas(packingLabelIdSnIds);
                // This check runs after the label lookup, so an empty id list still reaches
                // GetLabelBaseDatas before the method throws.
                if (!(packingLabelIdSnIds.Count > 0)) throw new ValidationException("没有找到库存对应序列号");
                if (labelBaseDatas.Any(p => p.IsScrapped))
                {
                    var errorSnDatas = labelBaseDatas.Where(p => p.IsScrapped).Select(p => p.No).ToList();
                    // Every scrapped barcode under the LPN is named in one message rather than
                    // only the first.
                    throw new ValidationException("【{0}】下存在已报废序列号条码:{1}".L10nFormat(lpn, string.Join(",", errorSnDatas)));
                }
                // Validates every label found for the LPN, including labels at other locations
                // that the filter above dropped.
                packingLabelSnService.ValidateLabelSnInStorage(labelSnLocationDatas);
                var labelSns = AppRuntime.Service.Resolve<InventoryMoveController>().GetSnLabelByInvDtl(labelSnLocationDatas, dtl);
                var snCount = labelSns.Sum(p => p.Qty);
                // Both totals must match. If the labels sum to 9 while dtl.Qty is 10, this line
                // throws. Because CreateBillDtl copies onhand.Qty into dtl.Qty, the second check
                // only fails for a detail whose quantity was changed afterwards.
                if (snCount != dtl.Qty) throw new ValidationException("序列号汇总数量:{0}不等于库存明细数量:{1}".L10nFormat(snCount, dtl.Qty));
                if (snCount != onhand.Qty) throw new ValidationException("序列号汇总数量:{0}不等于库存现有量:{1}".L10nFormat(snCount, onhand.Qty));
                CreateSn(labelSns.Select(p => p.Sn).ToList(), bill, dtl);
                //更新序列号状态
                packingLabelSnService.UpdatePackingLabelSns(
                    labelSns.Select(p => p.PackingLabelId).Distinct().ToList(),
                    toLpn: dtl.TargetLpn,
                    toLocationId: dtl.TargetLocationId,
                    IsNeedUpdateLabelState: true);
            }
        }
        /// <summary>
        /// Same flow as ValitationSnByLpn, but labels are fetched by location in InStorage state.
        /// At least one must belong to the detail's source LPN. There is no scrapped-label check
        /// here.
        /// </summary>
        private void ValitationLocationSn(ItemStockData itemStockData, double locationId, InventoryMove bill, InventoryMoveDetail dtl, LotLpnOnhand onhand)
        {
            var packingLabelSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();
            if (itemStockData != null && itemStockData.IsSerialNumber == true && itemStockData.SerialModel == SerialModel.Model1)
            {
                //拿到库位下在库的条码
                var labelSnLocationDatas = packingLabelSnService.GetLabelSnLocationDatasByLocId(locationId, SNState.InStorage);
                //判断是否存在库位的对应的LPN下数据，不存在则报错
                if (!labelSnLocationDatas.Any(p => p.Lpn == dtl.SourceLpn)) throw new ValidationException("没有找到LPN[{0}]库位库存可用的入库状态序列号".L10nFormat(dtl.SourceLpn));
                packingLabelSnService.ValidateLabelSnInStorage(labelSnLocationDatas);
                //根据当前库位下库存条码判断条码Sku等于当前库存行的行明细Sku的条码并核对库存行数量
                var labelSns = AppRuntime.Service.Resolve<InventoryMoveController>().GetSnLabelByInvDtl(labelSnLocationDatas, dtl);
                var snCount = labelSns.Sum(p => p.Qty);
                if (snCount != dtl.Qty) throw new ValidationException("序列号汇总数量:{0}不等于库存明细数量:{1}".L10nFormat(snCount, dtl.Qty));
                if (snCount != onhand.Qty) throw new ValidationException("序列号汇总数量:{0}不等于库存现有量:{1}".L10nFormat(snCount, onhand.Qty));
                CreateSn(labelSns.Select(p => p.Sn).ToList(), bill, dtl);
                // Packing label ids are passed as listed, without Distinct.
                packingLabelSnService.UpdatePackingLabelSns(
                    labelSns.Select(p => p.PackingLabelId).ToList(),
                    toLpn: dtl.TargetLpn,
                    toLocationId: dtl.TargetLocationId,
                    IsNeedUpdateLabelState: true);
            }
        }
        /// <summary>
        /// Returns false when no setting is stored or when its IsSameErp flag is off.
        /// </summary>
        public virtual bool GetInvMoveIsSameErp()
        {
            var sameErpSetting = ConfigService.GetConfig<InventoryMoveSameErpConfigValue>(new InventoryMoveSameErpConfig(), typeof(InventoryMove));
            if (sameErpSetting == null || !sameErpSetting.IsSameErp) return false;
            return true;
        }

    }

    #endregion

    #region 1.库存移动-按任务移动

    public partial class InvMoveController
    {
        /// <summary>
        /// 按任务移动：获取任务异常原因
        /// </summary>
        [ApiService("按任务移动：获取任务异常原因")]
        [ApiReturn("返回异常原因集合：List<ReasonData>")]
        public virtual List<ReasonData> GetReasonDatas()
        {
            // Only reasons of type WmsInv are returned.
            return AppRuntime.Service.Resolve<ReasonController>().GetReasonDatas(ReasonType.WmsInv);
        }

        /// <summary>
        /// 按任务移动：获取移动任务
        /// </summary>
        /// <param name="warehouseId">仓库Id</param>
        /// <param name="keyword">查询关键字</param>
        /// <param name="queryDate">日期</param>
        /// <param name="pageNumber">页号</param>
        /// <param name="pageSize">页码</param>
        [ApiService("按任务移动：获取移动任务")]
        [ApiReturn("返回待移动任务集合：List<MoveTaskData>")]
        public virtual List<MoveTaskData> GetInvMoveTasks(
            [ApiParameter("仓库Id")] double warehouseId,
            [ApiParameter("查询关键字")] string keyword,
            [ApiParameter("日期")] string queryDate,
            [ApiParameter("页号")] int pageNumber,
            [ApiParameter("页码")] int pageSize
            )
        {
            var svc = AppRuntime.Service.Resolve<TaskController>();
            var itemExtController = AppRuntime.Service.Resolve<ItemExtController>();
            // The keyword is normalised before it is used in the bill-number match.
            keyword = ToolController.ConvertKeyword(keyword);
            // Parsing the date first means only a normalised date string, or an empty string, is
            // formatted into the raw SQL below.
            var queryDateLiteral = ToSqlDateLiteral(queryDate);
            var results = new List<MoveTaskData>();
            // Pages MoveUp tasks for the warehouse that are order-level, not finished, and whose
            // bill number contains the keyword.
            EntityList<TaskManagement> tasks = svc.GetTaskManagements(OperationType.MoveUp, warehouseId,
                cond =>
                {
                    cond
                        .And(m => m.Level == TaskLevel.Order)
                        .And(m => m.State != TaskState.Finished)
                        .AndContains(m => m.BillNo, keyword);
                    // Keeps tasks whose suggested date falls before query date minus one day or
                    // after the query date. With a midnight query date D, a task dated between D
                    // minus one day and D is excluded.
                    cond.RawSql.AppendFormat(" AND( (SuggestFromDate < DATEADD(Day,-1,'{0}')) Or (SuggestFromDate > '{0}')) ", queryDateLiteral);
                },
                new PagingInfo(pageNumber, pageSize),
                true
            );
            //获取单据
            List<InventoryMove> invMoves = null;
            var taskList = new List<TaskManagement>();
            // With no tasks, invMoves stays null. taskList is then empty, so the ForEach below
            // never reads it.
            if (tasks.Count > 0)
            {
                // Non-entrusted tasks are always kept. Entrusted tasks are kept only if the
                // current identity is among their operators. They are appended after the others,
                // so the result order can differ from the page order.
                taskList.AddRange(tasks.Where(p => p.State != TaskState.Entrusted).ToList());
                var dataTaskList = tasks.Where(p => p.State == TaskState.Entrusted).Select(p => p.Id).ToList();
                if (dataTaskList.Count > 0)
                {
                    var taskOperatorList = AppRuntime.Service.Resolve<TaskController>().GetOperators(dataTaskList, AppRuntime.IdentityId);
                    if (taskOperatorList.Count > 0)
                    {
                        var effectTaskIds = taskOperatorList.Select(p => p.TaskManagementId).ToList();
                        taskList.AddRange(tasks.Where(p => effectTaskIds.Contains(p.Id)).ToList());
                    }
                }
                var billIds = taskList.Select(p => p.BillId).Distinct().ToList();
                invMoves = AppRuntime.Service.Resolve<InventoryMoveController>().GetInventoryMoves(billIds);
            }
            // Distinct ids are passed in, but ToDictionary still throws if the returned data
            // repeats an ItemId.
            var itemStockDic = itemExtController.GetItemStockData(taskList.Select(p => p.Item.Id).Distinct().ToList())
                .ToDictionary(p => p.ItemId);
            taskList.ForEach(tsk =>
            {
                // First throws if a task's bill or detail is not among the loaded bills.
                var moveDtl = invMoves.First(p => p.Id == tsk.BillId).InventoryMoveDetailList.First(p => p.Id == tsk.BillDtlId);
                results.Add(new MoveTaskData
                {
                    TaskId = tsk.Id,
                    BillNo = tsk.BillNo,
                    ItemCode = tsk.Item.Code,
                    ItemName = tsk.Item.Name,
                    IsSerialNumber = itemStockDic.ContainsKey(tsk.Item.Id) && itemStockDic[tsk.Item.Id].IsSerialNumber == true,
                    AllottedQty = moveDtl.AllottedQty,
                    FromLocation = tsk.SuggestFromLocName,
                    FromLpn = tsk.SuggestFromLpn,
                    SourceStorerCode = tsk.StorerCode,
                    SourceProjectNo = tsk.ProjectNo,
                    Lot = tsk.SuggestLotCode,
                    Qty = tsk.Qty,
                    State = tsk.State,
                    OperatorSource = tsk.State == TaskState.Entrusted ? "2" : "1",
                    OnHandState = moveDtl.OnhandState,
                    OnhandStateName = moveDtl.OnhandStateName,
                    ItemExtProp = moveDtl.ItemExtProp,
                    ItemExtPropName = moveDtl.ItemExtPropName,
                });
            });
            return results;
        }

        /// <summary>
        /// A blank input yields an empty string, and an unparsable one throws a
        /// ValidationException. A valid value is rewritten in invariant culture as date, T, then
        /// time to the second, with any fraction of a second dropped.
        /// </summary>
        private static string ToSqlDateLiteral(string queryDate)
        {
            if (string.IsNullOrWhiteSpace(queryDate)) return string.Empty;
            DateTime date;
            if (!DateTime.TryParse(queryDate.Trim(), CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                throw new ValidationException("日期格式不正确:{0}".L10nFormat(queryDate));
            return date.ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture);
        }
    }

    #endregion

    #region 2.按任务移动单

    public partial class InvMoveController
    {
        /// <summary>
        /// 按任务移动：检查序列号是否有导入数据
        /// </summary>
        /// <param name="taskId">任务Id</param>
        [ApiService("按任务移动：检查序列号是否有导入数据")]
        public virtual void CheckInventoryMoveSnData([ApiParameter("任务Id")] double taskId)
        {
            // Returns silently when the task or its detail cannot be found. It throws only when
            // serial rows already exist for the detail.
            var task = taskId.GetById<TaskManagement>();
            if (task != null)
            {
                var dtl = task.BillDtlId.GetById<InventoryMoveDetail>();
                if (dtl != null)
                {
                    EntityList<InventoryMoveSn> snData = AppRuntime.Service.Resolve<InventoryMoveController>().GetInventoryMoveDtlSns(dtl.Id);
                    if (snData.Count > 0) throw new ValidationException("已导入数据，不需要扫描!".L10N());
                }
            }
        }

        /// <summary>
        /// 获取库存处理对象列表
        /// </summary>
        private void GetInvAndTaskDatas(TaskManagement task, InventoryMoveDetail dtl, SubmitMoveTaskData data, double toLocId, List<InvCollectData> invCollectDatas, List<TaskFinishData> taskFinishDataList)
        {
            // A single StockTrans instance is shared by the task-finish record and the inventory
            // record. It moves the detail's full Qty from the task's suggested location and LPN to
            // the submitted LPN and toLocId, keeping the onhand state unchanged.
            // SuggestFromLocId.Value throws if the task has no suggested location.
            var svc = AppRuntime.Service.Resolve<InventoryMoveController>();
            var stockTrans = new StockTrans
            {
                FromLpn = task.SuggestFromLpn,
                FromLocationId = task.SuggestFromLocId.Value,
                FromOnhandState = dtl.OnhandState,
                ToLpn = data.ToLpn,
                ToLocationId = toLocId,
                ToOnhandState = dtl.OnhandState,
                Qty = dtl.Qty
            };
            // Transaction data is derived from the detail's own bill.
            var baseTransactionData = svc.GetTransData(dtl.InventoryMove, dtl);
            taskFinishDataList.Add(new TaskFinishData()
            {
                OrderType = dtl.InventoryMoveOrderType,
                EmployeeIdList = new List<double>() { AppRuntime.IdentityId },
                BillDtlId = dtl.Id,
                TaskSourceId = dtl.Id,
                LotId = dtl.LotId,
                StockTrans = stockTrans,
            });
            // Marks the source quantity as allotted and the target as not allotted, and turns off
            // the state check.
            invCollectDatas.Add(new InvCollectData()
            {
                baseTransactionData = baseTransactionData,
                stockTrans = stockTrans,
                item = dtl.Item,
                lot = dtl.Lot,
                isFromAllottedQty = true,
                isToAllottedQty = false,
                isValidateState = false,
                ItemExtProp = dtl.ItemExtProp,
                ItemExtPropName = dtl.ItemExtPropName
            });
        }



    }
    #endregion
}
