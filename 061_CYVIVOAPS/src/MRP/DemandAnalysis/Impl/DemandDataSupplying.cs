/*
 * Matches one demand against candidate supplies and records each allocation. It works out the
 * demand's open quantity and picks the allowed supply types from the material master of the
 * demand's root product. It then takes from the candidates in the given order and records each
 * allocation through the analyser's relation pool. Quantities are booked into tempAssignQuantity
 * on both sides, so later calls in the same run see less open demand and less remaining supply.
 */
using CYVIVO.APS.Common.MrpDatas;
using CYVIVO.APS.Kitting.DemandMaterials;
using CYVIVO.APS.MRP.DemandAnalysis.Rules;
using CYVIVO.APS.MRP.DemandAssignPrograms;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.MRP.DemandAnalysis.Impl
{

    [Service(FallbackType = typeof(DemandDataSupplying), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class DemandDataSupplying : IDataSupplying
    {
        public virtual List<BaseDataRelation> GetSuppliedData(
            DemandData demandData, List<SupplyData> supplyDataList, DemandAnalysiser analysiser)
        {
            var relations = new List<BaseDataRelation>();

            // Step 1: 計算缺口數量
            var requiredQty = demandData.Qty - demandData.AssignQty - demandData.tempAssignQuantity;
            // Example: Qty 100, AssignQty 30 and tempAssignQuantity 20 leave 50 open; zero or less
            // returns an empty list.
            if (requiredQty <= 0) return relations;

            // Step 2: 查詢供應類型與優先順序
            var typeList = new List<DemandSupplyType>();

            // 計算出實際的目標料號
            double itemId = analysiser.RelationPool.GetDemandProductId(demandData);

            // 取料號主檔
            DemandMaterial demandMaterial = analysiser.MaterialPool.GetDemandMaterial(
                demandData.DemandType, itemId, demandData.ItemId);

            // With a material rule, stock types are allowed only when IsConsiderStock is set and
            // WIP only when IsConsiderInProcess is set; if neither is set, no supply qualifies and
            // nothing is matched.
            if (demandMaterial != null)
            {
                // 料號有設定規則，依規則進行取得物料供應資料
                if (demandMaterial.IsConsiderStock)
                    typeList.AddRange(new List<DemandSupplyType>
                    {
                        DemandSupplyType.LineStockOtherOrder,
                        DemandSupplyType.LineStockSameOrder,
                        DemandSupplyType.StockInventory
                    });
                if (demandMaterial.IsConsiderInProcess)
                    typeList.Add(DemandSupplyType.Wip);
            }
            else
            {
                // 物料沒有設定規則，取物料所有供應資料
                typeList.AddRange(new List<DemandSupplyType>
                {
                    DemandSupplyType.LineStockOtherOrder,
                    DemandSupplyType.LineStockSameOrder,
                    DemandSupplyType.StockInventory,
                    DemandSupplyType.Wip
                });
            }

            // 取得符合指定型別的供應來源資料
            var supplies = supplyDataList
                .Where(p => typeList.Contains(p.SupplyType)).ToList();

            // Step 3: 自動比對
            for (int i = 0; i < supplies.Count; i++)
            {
                if (requiredQty <= 0) break;

                // Candidates are taken in the order supplyDataList gives them, and supplies
                // delivering on or after the demand's delivery date are skipped.
                var supply = supplies[i];

                // 若供應如果交期比需求早，則自動指派
                if (supply.Delivery < demandData.Delivery)
                {
                    // 判斷供應數量有餘裕，若沒有則換下一筆供應資料
                    var remainQty = supply.Qty - supply.AssignQty - supply.tempAssignQuantity;

                    // 數量有多少可用量，然後建立多少關聯
                    if (remainQty > 0)
                    {
                        // Takes the smaller of the open and remaining quantities: with 50 open and
                        // supplies of 30 then 40 remaining, the first gives 30 and the second
                        // gives 20.
                        var useQty = remainQty > requiredQty ? requiredQty : remainQty;

                        // 更新暫存量
                        supply.tempAssignQuantity += useQty;
                        demandData.tempAssignQuantity += useQty;

                        // 剩餘尚未滿足的需求
                        requiredQty -= useQty;

                        // The pool files the relation under the demand's DemandId with the
                        // supply's delivery as allocation date, and the same object is returned
                        // here.
                        var rel = analysiser.RelationPool.AddDataRelation(demandData, supply, useQty, supply.Delivery);
                        relations.Add(rel);
                    }
                }
            }

            return relations;
        }

    }
}
