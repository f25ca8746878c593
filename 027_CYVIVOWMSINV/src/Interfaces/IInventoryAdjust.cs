/*
 * Builds per-line label/value rows for an existing inventory adjustment and posts finished
 * adjustments that move labelled stock from one dimension value (project number, storer code or
 * onhand state) to another. The three public submit methods share SubmitTransferAdjust and differ
 * only in the reason text and in a lambda that sets the new dimension on the increase line.
 * SubmitTransferAdjust resolves the enabled order-type function, its transaction and an adjust
 * reason, then builds one adjustment with two detail lines per label. It collects allotment and
 * inventory transaction data, and saves and posts everything in one WMS transaction scope.
 * NewAdjustDetail, StarIfEmpty and ToOnhandState normalize dimensions, storing "*" for empty text
 * and Normal for state 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Resources.Employees;
using CYVIVO.Warehouses;
using SourceType = CYVIVO.Inventory.Task.SourceType;
using OnhandState = CYVIVO.Inventory.Onhands.OnhandState;
using CYVIVO.Core;
using CYVIVO.EventMessages.WMS.Inv;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Services;
using CYVIVO.Common;
using CYVIVO.Inventory.Onhands;
using CYVIVO.WMS.INV.Adjust;
using CYVIVO.Core.Enums;
using CYVIVO.WorkFlow;
using CYVIVO.Packages;
using CYVIVO.Items;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.Domain.Validation;
using Newtonsoft.Json.Linq;

namespace CYVIVO.WMS.INV.Interfaces
{
    public class IInventoryAdjust : DomainController, IProcessOrderDetail
    {
        /// <summary>
        /// 根据库存调整单号返回详细信息
        /// </summary>
        public List<List<ProcessLableData>> GetOrderDetailByAdjust(string OrderNo)
        {
            List<List<ProcessLableData>> resultData = new List<List<ProcessLableData>>();

            var invAdjustController = AppRuntime.Service.Resolve<InventoryAdjustController>();
            var invAdjust = invAdjustController.GetInventoryAdjustByNo(OrderNo);
            // A missing adjustment number raises a validation error instead of returning an empty
            // result.
            if (invAdjust == null)
                throw new ValidationException("库存调整单不存在！".L10N());

            // Each detail yields one inner list of five label/value pairs in a fixed order:
            // location, LPN, item code, item name, adjust quantity.
            foreach (var detail in invAdjust.InventoryAdjustDetailList)
            {
                List<ProcessLableData> lables = new List<ProcessLableData>();
                ProcessLableData lable1 = setLabelData("库位", detail.StorageLocationCode);
                ProcessLableData lable2 = setLabelData("LPN", detail.Lpn);
                ProcessLableData lable3 = setLabelData("物料编码", detail.ItemCode);
                ProcessLableData lable4 = setLabelData("物料名称", detail.ItemName);
                ProcessLableData lable5 = setLabelData("调整数量", detail.AdjustQty.ToString());


                lables.Add(lable1);
                lables.Add(lable2);
                lables.Add(lable3);
                lables.Add(lable4);
                lables.Add(lable5);
                resultData.Add(lables);
            }

            return resultData;
        }


        /// <summary>
        /// 提交项目号调整：按标签把库存从原项目号转到新项目号
        /// </summary>
        public void SubmitInvAdjust(InvAdjustParam param)
        {
            // The lambda is applied only to the increase line, so the decrease line keeps the
            // label's original project number.
            SubmitTransferAdjust(param, "项目号调整", (d, p) => d.ProjectNo = StarIfEmpty(p.NewProjectNo));
        }

        /// <summary>
        /// 提交货主调整：按标签把库存从原货主转到新货主
        /// </summary>
        public void SubmitInvAdjustStorerCode(InvAdjustParam param)
        {
            SubmitTransferAdjust(param, "货主调整", (d, p) => d.StorerCode = StarIfEmpty(p.NewStorerCode));
        }

        /// <summary>
        /// 提交库存状态调整：按标签把库存从原库存状态转到新库存状态
        /// </summary>
        public void SubmitInvAdjustOnhandState(InvAdjustParam param)
        {
            SubmitTransferAdjust(param, "库存状态调整", (d, p) => d.OnhandState = ToOnhandState(p.NewOnhandState));
        }

        /// <summary>
        /// 生成已完成的库存调整单：每个标签一行减原维度、一行加新维度，并过账库存事务
        /// </summary>
        private void SubmitTransferAdjust(InvAdjustParam param, string reasonDesc, Action<InventoryAdjustDetail, InvAdjustParamDtl> setNew)
        {
            // Null or empty input returns silently and saves nothing.
            if (param == null || param.LabelList == null || param.LabelList.Count == 0) return;

            var orderTypeList = new List<string> { Core.Enums.OrderType.InventoryAdjust.ToString() };
            // Uses the first enabled function for the InventoryAdjust order type and fails before
            // anything is built if none is enabled.
            var function = AppRuntime.Service.Resolve<TransactionController>().GetEnabelFuncions(orderTypeList).FirstOrDefault();
            if (function == null) throw new ValidationException("单据大类未启用,请检查单据大类是否初始化数据".L10N());
            var transaction = AppRuntime.Service.Resolve<TransactionController>().GetTransactions(function.Code.ConvertTo<OrderType>()).FirstOrDefault();
            // Takes the first reason of type AdjustReason, whichever of the three adjustments is
            // being submitted.
            var reason = AppRuntime.Service.Resolve<ReasonController>().GetReasonTypeData(new List<int> { (int)ReasonType.AdjustReason }).FirstOrDefault();
            if (reason == null) throw new ValidationException("不存在类型为[调整原因]的原因，请先维护".L10N());

            // A positive WarehouseId from the caller wins; otherwise the warehouse comes from the
            // storage location, which must then exist.
            var warehouseId = param.WarehouseId > 0 ? param.WarehouseId : RF.GetById<StorageLocation>(param.StorageLocationId).WarehouseId;
            var lotCodes = param.LabelList.Select(p => p.Lot).Distinct().ToList();
            // All referenced lots are loaded in one query and keyed by code, so each label's lot
            // is looked up without further queries.
            var lotDict = Query<Lot>().Where(p => lotCodes.Contains(p.Code)).ToList().ToDictionary(p => p.Code);

            // One timestamp is shared by the header's TransDate and AuditDate and by every line's
            // ExecutDate.
            var nowDate = DateTime.Now;
            var invAdjustController = AppRuntime.Service.Resolve<InventoryAdjustController>();
            // The header is created already Finish and audited by the current identity. If no
            // transaction was found, TransactionId is 0. ReasonDesc example: "货主调整" with Remark
            // "x" becomes "货主调整:x".
            var inventoryAdjust = new InventoryAdjust()
            {
                No = invAdjustController.GetInventoryAdjustNo(),
                OrderType = function.Code.ConvertTo<OrderType>(),
                SourceType = SourceType.Manual,
                ReasonDesc = param.Remark.IsNullOrEmpty() ? reasonDesc : reasonDesc + ":" + param.Remark,
                ReasonId = reason.Id,
                TransDate = nowDate,
                AdjustState = AdjustState.Finish,
                TransactionId = transaction?.Id ?? 0,
                WarehouseId = warehouseId,
                AuditById = AppRuntime.IdentityId,
                AuditDate = nowDate
            };
            var allotLst = new List<InvCollectData>();
            var invLst = new List<InvCollectData>();
            string employeeCode = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
            int lineNo = 1;
            foreach (var dtl in param.LabelList)
            {
                // An unknown lot code aborts the whole submission before anything is saved.
                if (!lotDict.TryGetValue(dtl.Lot, out var lot))
                    throw new ValidationException("批次[{0}]不存在".L10nFormat(dtl.Lot));
                // 原维度减少
                var fromDtl = NewAdjustDetail(dtl, lot.Id, param.StorageLocationId, nowDate, lineNo++);
                fromDtl.Qty = dtl.Qty;
                fromDtl.ActualQty = 0;
                fromDtl.AdjustQty = -dtl.Qty;
                // 新维度增加
                var toDtl = NewAdjustDetail(dtl, lot.Id, param.StorageLocationId, nowDate, lineNo++);
                toDtl.Qty = 0;
                toDtl.ActualQty = dtl.Qty;
                toDtl.AdjustQty = dtl.Qty;
                setNew(toDtl, dtl);
                inventoryAdjust.InventoryAdjustDetailList.Add(fromDtl);
                inventoryAdjust.InventoryAdjustDetailList.Add(toDtl);
                // Allotment data is collected from the decrease line only. Inventory transaction
                // data is collected for both lines, so the old dimension goes down and the new one
                // goes up.
                invAdjustController.AddAllotInvCollectData(inventoryAdjust, fromDtl, allotLst, 0, employeeCode);
                invAdjustController.AddInvCollectData(inventoryAdjust, fromDtl, invLst, employeeCode);
                invAdjustController.AddInvCollectData(inventoryAdjust, toDtl, invLst, employeeCode);
            }

            // scope.Complete is reached only after the save and both postings return; if any of
            // them throws, it is skipped.
            using (var scope = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                RepositoryFactory.Save(inventoryAdjust);
                AppRuntime.Service.Resolve<InvTransactionController>().AllotInvTransaction(allotLst);
                AppRuntime.Service.Resolve<InvTransactionController>().InvTransaction(invLst);
                scope.Complete();
            }
        }

        /// <summary>
        /// Lines always carry Lpn "*". Project, storer and task fall back to "*" and state falls
        /// back to Normal, so empty inputs match the stored wildcard form.
        /// </summary>
        private static InventoryAdjustDetail NewAdjustDetail(InvAdjustParamDtl dtl, double lotId, double storageLocationId, DateTime nowDate, int lineNo)
        {
            return new InventoryAdjustDetail
            {
                AdjustState = AdjustState.Finish,
                ExecutDate = nowDate,
                ExecutorById = AppRuntime.IdentityId,
                ItemId = dtl.ItemId,
                LineNo = lineNo.ToString(),
                LotId = lotId,
                Lpn = "*",
                OnhandState = ToOnhandState(dtl.OnhandState),
                ProjectNo = StarIfEmpty(dtl.ProjectNo),
                StorageLocationId = storageLocationId,
                StorerCode = StarIfEmpty(dtl.StorerCode),
                TaskNo = StarIfEmpty(dtl.TaskNo),
            };
        }

        // 未设置的维度按 "*" 存
        private static string StarIfEmpty(string value) => value.IsNullOrEmpty() ? "*" : value;

        // 未传库存状态（0）按正常
        private static OnhandState ToOnhandState(int value) => value == 0 ? OnhandState.Normal : (OnhandState)value;

        /// <summary>
        /// Wraps one label/value pair for display rows.
        /// </summary>
        private ProcessLableData setLabelData(string key, string value)
        {
            ProcessLableData processLableData = new ProcessLableData()
            {
                Label = key,
                Value = value
            };

            return processLableData;
        }
    }
}
