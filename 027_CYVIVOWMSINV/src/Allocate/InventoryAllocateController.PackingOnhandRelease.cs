/*
 * Builds the stock and lookup data for allocation packing. ICInventoryRelease reverses the
 * quantity already assigned to a detail by adding a negative outbound-allocate transaction to a
 * list supplied by the caller. It then zeroes and saves the detail. GetPackingOnhandViewModel
 * lists either the stock assigned to a bill or the free stock for its open demand, and both paths
 * map rows through ToPackingOnhandViewModel. The other helpers convert units through package rules
 * and find delivery plans from combined keys.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Packages;
using CYVIVO.Resources.Employees;
using CYVIVO.Inventory.Onhands;
using CYVIVO.WMS.INV.Allocate.ViewModels;

namespace CYVIVO.WMS.INV.Allocate
{
    public partial class InventoryAllocateController
    {
        /// <summary>
        /// 释放调拨明细已分配的库存：按明细分配数生成反向的出库分配事务，明细分配数清零
        /// </summary>
        /// <param name="bill">调拨单</param>
        /// <param name="dtl">调拨明细</param>
        /// <param name="invCollectDataList">输出：待提交事务数据</param>
        private void ICInventoryRelease(InventoryAllocate bill, InventoryAllocateDetail dtl, List<InvCollectData> invCollectDataList)
        {
            // With nothing assigned, no transaction is added and the detail is not saved.
            if (dtl.AssignQty == 0) return;
            var employeeCode = Resolve<EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
            var data = AddAllotInvCollectData(bill, dtl, 1, employeeCode);
            data.baseTransactionData.TransactionType = TransactionType.OutboundAllocate;
            // The assigned quantity is negated to reverse the earlier allocation, so AssignQty 5
            // posts Qty -5. It must be read before AssignQty is cleared below, or the transaction
            // would carry zero.
            data.stockTrans.Qty = -dtl.AssignQty;
            invCollectDataList.Add(data);
            dtl.AssignQty = 0;
            RepositoryFactory.Save(dtl);
        }

        /// <summary>
        /// 按Id获取调拨需求
        /// </summary>
        private Requirement GetRequirement(double? requirementId)
        {
            if (!requirementId.HasValue) return null;
            var id = requirementId.Value;
            return Query<Requirement>().Where(p => p.Id == id).FirstOrDefault();
        }

        /// <summary>
        /// 按物料默认包装规则换算数量：单位相同或为空时不换算，否则 数量 × 来源单位含量 ÷ 目标单位含量
        /// </summary>
        /// <param name="itemId">物料Id</param>
        /// <param name="qty">数量</param>
        /// <param name="fromUnit">来源单位（编码或名称）</param>
        /// <param name="toUnit">目标单位（编码或名称）</param>
        private decimal ConvertUnit(double itemId, decimal qty, string fromUnit, string toUnit)
        {
            // A zero quantity returns before any package rules are loaded.
            if (string.IsNullOrEmpty(fromUnit) || string.IsNullOrEmpty(toUnit) || fromUnit == toUnit || qty == 0) return qty;
            var details = Resolve<PackageController>().GetItemPackageRuleDetailsByItemId(itemId, eagerLoad: new EagerLoadOptions().LoadWithViewProperty());
            // A unit matches by either its code or its name. When several rule lines match, the
            // first one is used.
            var from = details.FirstOrDefault(p => p.PackageUnitCode == fromUnit || p.PackageUnitName == fromUnit);
            var to = details.FirstOrDefault(p => p.PackageUnitCode == toUnit || p.PackageUnitName == toUnit);
            // A zero target content would cause a division by zero, so it raises the same
            // validation error as a missing unit.
            if (from == null || to == null || to.Qty == 0)
            {
                throw new ValidationException("物料默认包装规则中没有单位[{0}]到[{1}]的换算".L10nFormat(fromUnit, toUnit));
            }
            // For example, 2 of a unit with content 12 converted to a unit with content 1 gives
            // 24. Decimal division keeps fractions, so 5 converted to a unit with content 12 gives
            // about 0.4167.
            return qty * from.Qty / to.Qty;
        }

        /// <summary>
        /// 分配包装查询：未取消时返回调拨单未分配完的需求物料在来源仓的可用库存（冻结除外），取消时返回已分配给该单的库存
        /// </summary>
        /// <param name="criteria">分配包装查询条件</param>
        public virtual EntityList<PackingOnhandViewModel> GetPackingOnhandViewModel(PackingOnhandCritreia criteria)
        {
            var models = new EntityList<PackingOnhandViewModel>();
            if (string.IsNullOrEmpty(criteria.BillNo)) return models;
            var bill = Query<InventoryAllocate>().Where(p => p.No == criteria.BillNo).FirstOrDefault();
            if (bill == null) return models;
            var elo = new EagerLoadOptions().LoadWithViewProperty();
            // A null IsCancelQuery takes the non-cancel path.
            if (criteria.IsCancelQuery == true)
            {
                var assigns = bill.InventoryAllocateDetailList.Where(p => p.AssignQty > 0).ToList();
                // Several details can point at the same onhand, so the ids are made distinct here.
                // The assigned quantities are then summed per onhand, so lines of 3 and 4 on one
                // onhand give a single row of 7.
                var ids = assigns.Select(p => p.LotLpnOnhandId).Distinct().ToList();
                if (!ids.Any()) return models;
                // Assigned onhands that the query no longer finds produce no row.
                var onhands = Query<LotLpnOnhand>().Where(p => ids.Contains(p.Id)).ToList(null, elo);
                foreach (var onhand in onhands)
                {
                    models.Add(ToPackingOnhandViewModel(onhand, assigns.Where(p => p.LotLpnOnhandId == onhand.Id).Sum(p => p.AssignQty)));
                }
                return models;
            }
            // 未分配完的需求
            var itemIds = bill.RequirementList.Where(p => p.RequireQty > p.AllottedQty + p.CancelQty).Select(p => p.ItemId).Distinct().ToList();
            // For example, a requirement of 10 with 6 allotted and 2 cancelled stays open, since
            // 10 > 8. With 4 cancelled it would be excluded.
            if (!itemIds.Any()) return models;
            var whId = bill.SourceWHId;
            var list = Query<LotLpnOnhand>().Where(p => p.WarehouseId == whId && itemIds.Contains(p.ItemId) && p.AvailableQty > 0
                && p.State != OnhandState.Frozen && p.State != OnhandState.QualityFrozen).ToList(null, elo);
            foreach (var onhand in list)
            {
                // Each row carries the full available quantity, which is not capped at the open
                // demand.
                models.Add(ToPackingOnhandViewModel(onhand, onhand.AvailableQty));
            }
            return models;
        }

        /// <summary>
        /// 按“计划单号+行号”取出货计划：键尾部的数字为行号，其前为单号
        /// </summary>
        private EntityList<CYVIVO.ShipPlan.DeliveryPlan> GetDeliveryPlanByNoAndLineNo(List<string> noLineNos)
        {
            var keys = noLineNos.Where(k => !string.IsNullOrEmpty(k)).Distinct().ToList();
            // 单号本身可能以数字结尾，故取每个“尾部为数字”的拆分作为候选单号
            var nos = new List<string>();
            foreach (var key in keys)
            {
                // The loop stops at the first non-digit or at index 0, so every candidate keeps at
                // least one leading character. For "DP0012" the candidates are "DP001", "DP00",
                // "DP0" and "DP". A key with no trailing digit adds nothing.
                for (int i = key.Length - 1; i > 0 && char.IsDigit(key[i]); i--)
                {
                    nos.Add(key.Substring(0, i));
                }
            }
            nos = nos.Distinct().ToList();
            var result = new EntityList<CYVIVO.ShipPlan.DeliveryPlan>();
            if (nos.Count == 0) return result;
            var plans = Query<CYVIVO.ShipPlan.DeliveryPlan>().Where(p => nos.Contains(p.No)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            result.AddRange(plans.Where(p => keys.Contains(p.No + p.LineNo)));
            return result;
        }

        /// <summary>
        /// The caller chooses the quantity: the summed assigned quantity for cancel queries, or the
        /// available quantity otherwise.
        /// </summary>
        private static PackingOnhandViewModel ToPackingOnhandViewModel(LotLpnOnhand onhand, decimal qty)
        {
            return new PackingOnhandViewModel
            {
                LotLpnOnhandId = onhand.Id,
                ItemId = onhand.ItemId,
                ItemCode = onhand.ItemCode,
                ItemName = onhand.ItemName,
                StorageLocationId = onhand.StorageLocationId,
                StorageLocationCode = onhand.StorageLocationCode,
                LotCode = onhand.LotCode,
                Lpn = onhand.Lpn,
                ProjectNo = onhand.ProjectNo,
                Qty = qty
            };
        }
    }
}
