/*
 * Confirms an allocation-out task from a handheld-style request through two API entry points: one
 * takes a single source onhand record, the other takes scanned numbers spread over several onhand
 * records. Each entry point checks the input, opens a transaction and loads the task, bill detail
 * and bill. It then resolves the target location, checks requested quantities against available
 * stock and validates serial numbers when the item needs them. It then calls the task-handling
 * helper and ExecuteAllocateDetail. When isAutoUnBind is set, it unbinds the scanned labels'
 * packing labels, grouped by packing type, before completing the transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core;
using CYVIVO.Data;
using CYVIVO.Warehouses;
using CYVIVO.Api;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Onhands;

using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.WMS.INV.Interfaces.Datas;
using CYVIVO.WMS.INV.Allocate;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Receipt.Labels;
using CYVIVO.Core.Enums;
using CYVIVO.Inventory;
using Newtonsoft.Json;
using CYVIVO.Inventory.Piles;
using CYVIVO.Packages;
using CYVIVO.Rbac;
using CYVIVO.EventMessages;
using System.Transactions;
using CYVIVO.WMS.Receipt;
using CYVIVO.Common;
using CYVIVO.EventMessages.WMS.Labels;


namespace CYVIVO.WMS.INV.Interfaces
{
    public partial class InvAllocateController : DomainController
    {
        /// <summary>
        /// 按任务调拨(出库)：确认任务
        /// </summary>
        /// <param name="data"></param>
        /// <param name="isAutoUnBind">自动解绑</param>
        [ApiService("按任务调拨(出库)：确认任务")]
        public virtual void SubmitAllocateOutTask([ApiParameter("确认任务信息")]SubmitAllocateTaskData data, [ApiParameter("自动解绑")]bool isAutoUnBind)
        {
            // Controllers are resolved from the service container on every call; none of them are
            // kept between requests.
            var taskCtrl = AppRuntime.Service.Resolve<TaskController>();
            var allocateCtrl = AppRuntime.Service.Resolve<InventoryAllocateController>();
            var whCtroller = AppRuntime.Service.Resolve<WarehouseController>();
            var pCtlPile = AppRuntime.Service.Resolve<PileController>();


            // The null check and the two validations below run before the transaction opens, so
            // bad input fails without touching the database.
            if (data == null) { throw new ArgumentNullException("data"); }

            whCtroller.ValidateTargetLocationNotNull(data.ToLocCode);

            //验证输入对象合法性
            pCtlPile.ValidatePileData(data.ToLpn);

            //暂存可以生效的目标库位
            var effectiveLodCodes = new Dictionary<string, StorageLocation>();

            // Every database step up to b.Complete() runs inside this scope, and Complete is the
            // last statement, so any exception thrown above skips it.
            using (var b = DbAccesserFactory.TransactionScope())
            {
                // An update with no assignments, run first inside the transaction; per its note it
                // only refreshes the modification timestamp. It keys on data.BillDtlId, while the
                // detail actually loaded below comes from task.BillDtlId.
                DB.Update<InventoryAllocateDetail>().Where(l => l.Id == data.BillDtlId).Execute();//更新修改时间戳
                var task = RF.GetById<TaskManagement>(data.TaskId, new EagerLoadOptions().LoadWithViewProperty());



                //1.验证任务
                taskCtrl.ValidateTask(task);
                // Detail and bill are found through the loaded task's ids, not through ids in the
                // request.
                var dtl = RF.GetById<InventoryAllocateDetail>(task.BillDtlId, new EagerLoadOptions().LoadWithViewProperty());
                var app = RF.GetById<InventoryAllocate>(task.BillId, new EagerLoadOptions().LoadWithViewProperty());
                // The warehouse used to resolve the location depends on the bill type. An
                // InventoryAllocateOut bill uses SourceWHId, and any other type uses TargetWHId.
                double sourceWarehouseId = app.OrderType == OrderType.InventoryAllocateOut ? app.SourceWHId : app.TargetWHId;
                //2.验证目标库位合法性
                //2.1.判断是否当前目标库位存储已验证过
                if (!effectiveLodCodes.ContainsKey(data.ToLocCode))
                {
                    var slocEffective = whCtroller.GetEffectiveLocation(sourceWarehouseId, data.ToLocCode, true);
                    // Throws if the code did not resolve to a usable location in that warehouse.
                    whCtroller.ValidateTargetLocationNotNull(slocEffective, data.ToLocCode);
                    effectiveLodCodes.Add(data.ToLocCode, slocEffective);
                }

                //3.查找库存
                var lotlpnOnHand = RF.GetById<LotLpnOnhand>(data.LotLpnOnhandId, new EagerLoadOptions().LoadWithViewProperty());
                // A missing source record stops the whole confirmation with a validation error.
                if (lotlpnOnHand == null)
                {
                    throw new ValidationException("来源库存不存在".L10N());
                }

                #region 验证序列号
                // task.ItemId.Value throws if the task has no item id. Serial checks run only when
                // stock data exists and IsSerialNumber is true.
                ItemStockData itemStock = AppRuntime.Service.Resolve<CYVIVO.WMS.Common.ItemExtController>().GetItemStockData(task.ItemId.Value);
                if (itemStock != null && itemStock.IsSerialNumber == true)
                {
                    this.ValidateSerialNumberDatas(app, dtl, lotlpnOnHand, data, itemStock, isAutoUnBind);
                }
                #endregion

                // When the source is the detail's own onhand record, only the amount above the
                // task quantity must fit in available stock. Example: task.Qty 10, AvailableQty 5:
                // Qty 14 gives 4, which passes, and Qty 16 gives 6, which throws.
                if (data.LotLpnOnhandId == dtl.LotLpnOnhandId)
                {
                    if ((data.Qty - task.Qty) > lotlpnOnHand.AvailableQty)
                    {
                        throw new ValidationException("调拨数量 - 任务数:[{0}]大于来源库存的可用数:[{1}]".L10nFormat(data.Qty - task.Qty, lotlpnOnHand.AvailableQty));
                    }
                }
                else
                {
                    // Any other source record must cover the whole quantity. Example: Qty 14
                    // against AvailableQty 5 throws.
                    if (data.Qty > (lotlpnOnHand.AvailableQty))
                    {
                        throw new ValidationException("调拨数量:[{0}]大于来源库存的可用数:[{1}]".L10nFormat(data.Qty, lotlpnOnHand.AvailableQty));
                    }
                }

                //4.出库作业
                this.HandleAllotTaskData(data, task, app, dtl, lotlpnOnHand, itemStock, effectiveLodCodes[data.ToLocCode].Id);
                // Runs after the task data has been handled, with a one-element list holding this
                // detail's id.
                allocateCtrl.ExecuteAllocateDetail(new List<double>() { dtl.Id }, app, isAutoUnBind);

                // Unbinding works on the request's BarcodeList, not on the task.
                if (isAutoUnBind)
                {
                    List<string> snNos = data.BarcodeList;
                    // Only labels with a non-empty PackageNo and a positive PackingTypeId are
                    // selected.
                    EntityList<PackingLabelEx> packingLabelExList = this.Query<PackingLabelEx>().Where(w => snNos.Contains(w.No) && w.PackageNo != string.Empty && w.PackageNo != null && w.PackingTypeId > 0).ToList();//这里加PackingTypeId > 0是排除只绑定序列号的容器，因为解绑容器序列号发生在编辑/取消容器时。
                    // Label ids are grouped by packing type. Labels A and B of type 3 and C of
                    // type 7 give {3:[A,B], 7:[C]}.
                    Dictionary<double, List<double>> labelExDic = new Dictionary<double, List<double>>();
                    packingLabelExList.ForEach(labelEx =>
                    {
                        if (labelExDic.ContainsKey(labelEx.PackingTypeId.Value))
                        {
                            labelExDic[labelEx.PackingTypeId.Value].Add(labelEx.Id);
                        }
                        else
                        {
                            labelExDic.Add(labelEx.PackingTypeId.Value, new List<double>() { labelEx.Id });
                        }
                    });
                    foreach (var packTypeId in labelExDic.Keys)
                    {
                        // LabelUnBinding is called once for each packing type with that type's
                        // label ids, always with false as the second argument.
                        AppRuntime.Service.Resolve<ILabel>().LabelUnBinding(labelExDic[packTypeId], false); 
                    }
                }
                // Reached only when every check and step above succeeded.
                b.Complete();
            }
        }
        /// <summary>
        /// 按任务调拨(出库)：确认任务(新)
        /// </summary>
        /// <param name="data"></param>
        /// <param name="isAutoUnBind"></param>
        [ApiService("按任务调拨(出库)：确认任务(新)")]
        public virtual void NewSubmitAllocateOutTask([ApiParameter("确认任务信息")]SubmitAllocateTaskData_New data, [ApiParameter("自动解绑")]bool isAutoUnBind)
        {
            // The steps up to the location lookup match SubmitAllocateOutTask; the difference is
            // that stock comes from many scanned onhand records.
            var taskCtrl = AppRuntime.Service.Resolve<TaskController>();
            var allocateCtrl = AppRuntime.Service.Resolve<InventoryAllocateController>();
            var whCtroller = AppRuntime.Service.Resolve<WarehouseController>();
            var pCtlPile = AppRuntime.Service.Resolve<PileController>();


            if (data == null) { throw new ArgumentNullException("data"); }

            whCtroller.ValidateTargetLocationNotNull(data.ToLocCode);

            //验证输入对象合法性
            pCtlPile.ValidatePileData(data.ToLpn);

            //暂存可以生效的目标库位
            var effectiveLodCodes = new Dictionary<string, StorageLocation>();

            using (var b = DbAccesserFactory.TransactionScope())
            {
                DB.Update<InventoryAllocateDetail>().Where(l => l.Id == data.BillDtlId).Execute();//更新修改时间戳
                var task = RF.GetById<TaskManagement>(data.TaskId, new EagerLoadOptions().LoadWithViewProperty());



                //1.验证任务
                taskCtrl.ValidateTask(task);
                var dtl = RF.GetById<InventoryAllocateDetail>(task.BillDtlId, new EagerLoadOptions().LoadWithViewProperty());
                var app = RF.GetById<InventoryAllocate>(task.BillId, new EagerLoadOptions().LoadWithViewProperty());
                double sourceWarehouseId = app.OrderType == OrderType.InventoryAllocateOut ? app.SourceWHId : app.TargetWHId;
                //2.验证目标库位合法性
                //2.1.判断是否当前目标库位存储已验证过
                if (!effectiveLodCodes.ContainsKey(data.ToLocCode))
                {
                    var slocEffective = whCtroller.GetEffectiveLocation(sourceWarehouseId, data.ToLocCode, true);
                    whCtroller.ValidateTargetLocationNotNull(slocEffective, data.ToLocCode);
                    effectiveLodCodes.Add(data.ToLocCode, slocEffective);
                }

                //3.查找库存
                List<double> onHandIds = data.ScanNoOnhandIdDatas.Select(p => p.OnhandId).Distinct().ToList();
                EntityList<CYVIVO.Inventory.Onhands.LotLpnOnhand> lotlpnOnHandList = AppRuntime.Service.Resolve<CYVIVO.Inventory.Onhands.InvOnhandController>().GetOnhandsByIds(onHandIds);
                // Scan numbers are not deduplicated, unlike the onhand ids.
                List<string> SNs = data.ScanNoOnhandIdDatas.Select(p => p.ScanNo).ToList();
                EntityList<PackingLabelSn> labelSns = AppRuntime.Service.Resolve<LabelController>().GetPackingLabelSns(SNs, new EagerLoadOptions().LoadWithViewProperty());
                // An empty result and a partial result get different messages. With ids {1,2} and
                // only record 1 found, the count check below throws.
                if (lotlpnOnHandList.Count == 0)
                {
                    throw new ValidationException("来源库存不存在".L10N());
                }
                if (lotlpnOnHandList.Count != onHandIds.Count)
                {
                    throw new ValidationException("来源库位存在缺失".L10N());
                }
                // Every scan number must have a matching label serial record, by count.
                if (labelSns.Count != SNs.Count)
                {
                    throw new ValidationException("标签序列号存在缺失".L10N());
                }

                #region 验证序列号
                ItemStockData itemStock = AppRuntime.Service.Resolve<CYVIVO.WMS.Common.ItemExtController>().GetItemStockData(task.ItemId.Value);
                if (itemStock != null && itemStock.IsSerialNumber == true)
                {
                    // The new-style serial validation receives the whole onhand list rather than
                    // one record.
                    this.ValidateSerialNumberDatas_New(app, dtl, lotlpnOnHandList, data, itemStock, isAutoUnBind);
                }
                #endregion

                // Labels are matched to an onhand record by warehouse, location and lot, not by
                // onhand id. Two onhand records sharing those three values therefore sum the same
                // labels.
                lotlpnOnHandList.ForEach(onhand =>
                {
                    List<PackingLabelSn> labels = labelSns.Where(p => p.WarehouseId == onhand.WarehouseId && p.StorageLocationId == onhand.StorageLocationId && p.Lot == onhand.LotCode).ToList();
                    // SnQty is the total label quantity that the record must cover.
                    decimal SnQty = labels.Sum(p => p.Qty);
                    // The detail's own onhand record may cover available plus task quantity.
                    // Example: AvailableQty 3, task.Qty 5: SnQty 7 passes here, but the same 7 on
                    // any other record exceeds 3 and throws below.
                    if (onhand.Id == dtl.LotLpnOnhandId && SnQty > (onhand.AvailableQty + task.Qty))
                        throw new ValidationException("扫描标签【{0}】累计数量【{1}】不能大于其对应库存的可用量【{2}】与任务数【{3}】之和".L10nFormat(String.Join("、", labelSns), SnQty, onhand.AvailableQty, task.Qty));
                    if (onhand.Id != dtl.LotLpnOnhandId && SnQty > (onhand.AvailableQty))
                        throw new ValidationException("扫描标签【{0}】累计数量【{1}】不能大于其对应库存的可用量【{2}】".L10nFormat(String.Join("、", labelSns), SnQty, onhand.AvailableQty));
                });
                //4.出库作业
                List<InventoryAllocateDetail> dtlList = this.HandleAllotTaskData_New(data, task, app, dtl, lotlpnOnHandList, labelSns, itemStock, effectiveLodCodes[data.ToLocCode].Id);
                // The helper returns the details it produced. All their ids are executed together
                // in one call.
                List<double> dtlIds = dtlList.Select(w => w.Id).ToList();
                allocateCtrl.ExecuteAllocateDetail(dtlIds, app, isAutoUnBind);
                // Same unbinding step as SubmitAllocateOutTask, grouped by packing type.
                if (isAutoUnBind)
                {
                    List<string> snNos = data.BarcodeList;
                    EntityList<PackingLabelEx> packingLabelExList = this.Query<PackingLabelEx>().Where(w => snNos.Contains(w.No) && w.PackageNo != string.Empty && w.PackageNo != null && w.PackingTypeId > 0).ToList();//这里加PackingTypeId > 0是排除只绑定序列号的容器，因为解绑容器序列号发生在编辑/取消容器时。
                    Dictionary<double, List<double>> labelExDic = new Dictionary<double, List<double>>();
                    packingLabelExList.ForEach(labelEx =>
                    {
                        if (labelExDic.ContainsKey(labelEx.PackingTypeId.Value))
                        {
                            labelExDic[labelEx.PackingTypeId.Value].Add(labelEx.Id);
                        }
                        else
                        {
                            labelExDic.Add(labelEx.PackingTypeId.Value, new List<double>() { labelEx.Id });
                        }
                    });
                    foreach (var packTypeId in labelExDic.Keys)
                    {
                        AppRuntime.Service.Resolve<ILabel>().LabelUnBinding(labelExDic[packTypeId], false);
                    }
                }
                // Completes only after all onhand checks, the execution and any unbinding have
                // succeeded.
                b.Complete();
            }
        }
    }
}
