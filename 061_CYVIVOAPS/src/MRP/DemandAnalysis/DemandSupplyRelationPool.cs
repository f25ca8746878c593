/*
 * Keeps the demand-to-supply allocations made during one analysis run, grouped by the demand's
 * DemandId. LoadData must run before the other members. It first pre-charges the WIP supplies held
 * in the supply pool with quantities already committed by demands that are not being recalculated,
 * then creates the empty relation store. AddDataRelation appends allocations and
 * GetBaseDataRelations flattens them. GetDemandProductId uses the stored relations to find the
 * root item that a split demand ships as.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Common.MrpDatas;
using CYVIVO.APS.DemandAnalysis;
using CYVIVO.APS.MRP.DemandAssignPrograms;
using CYVIVO.Services;
using CYVIVO.APS.MRP.DemandManagements;
using CYVIVO.APS.ProductionOrders;

namespace CYVIVO.APS.MRP.DemandAnalysis
{
    [Service(FallbackType = typeof(DemandSupplyRelationPool), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class DemandSupplyRelationPool
    {
        /// <summary>
        /// Key 為  DemandData 的 DemandId
        /// </summary>
        Dictionary<double, List<BaseDataRelation>> OrderBaseDataRelations { get; set; }

        /// <summary>
        /// 需要物料主檔，取得相關的資料。
        /// ex：是否先減去庫存、在制量。
        /// 組成用量
        /// </summary>
        public void LoadData(DemandDataPool demandPool, Rules.SupplyDataPool supplyPool)
        {
            // 需求扣除
            var reCalDemandIds = demandPool.DemandDataList.Select(p => p.DemandId).Distinct().ToList();
            // Only WIP supplies take part in the pre-charge; supplies of other types keep their
            // quantities untouched.
            var wipDatas = supplyPool.SupplyDataList.Where(p => p.SupplyType == DemandSupplyType.Wip).ToList();
            // ToDictionary throws if two WIP supplies share an OrderId; the map points at the same
            // objects held in the supply pool's list, so the updates below change them in place.
            var wipDicts = wipDatas.ToDictionary(p => p.OrderId);
            var wipIds = wipDatas.Select(p => p.OrderId).ToList();

            // 成品不要參與計算
            // 計算邏輯， 工單需放在考慮完需求之後，重新的移除製造的需求。ex：全部考慮， Wip 1000, FG finaloder:1000 ，Wp 扣除為 1000, 由於製造完成，所以扣除剩餘1000+
            var compositions = AppRuntime.Service.Resolve<DemandManagementController>().GetDemandCompositionInfo(wipIds);
            // 計算「考慮完需求」之後，需求減掉供給 

            // 重排需求工單，需要計的部分，要扣掉之前還沒算完的部分。
            // 因為需求的重新計算，會影響到在制的的用量。會導正確，不如先排除。
            // Why： 因為反稽核會影響那些待生工單。
            compositions = compositions.Where(p => !reCalDemandIds.Contains(p.DemandId)).ToList();

            // Each remaining composition adds its Qty to the tempAssignQuantity of the WIP supply
            // named by SourceOrderId; for example, compositions of 300 and 200 against one order
            // raise it by 500, which shrinks the remaining quantity that later matching sees. The
            // indexer needs every SourceOrderId to be one of the WIP order ids.
            foreach (var com in compositions)
            {
                wipDicts[com.SourceOrderId].tempAssignQuantity += com.Qty;
            }

            // This dictionary is created last, so relations from an earlier run on this instance
            // are discarded; AddDataRelation, GetBaseDataRelations and GetDemandProductId all need
            // this call to have run first.
            OrderBaseDataRelations = new Dictionary<double, List<BaseDataRelation>>();
        }

        /// <summary>
        /// 加入 需求與供給的關聯
        /// </summary>
        public virtual BaseDataRelation AddDataRelation(DemandData demand, SupplyData supply, decimal matchingQty, DateTime date)
        {
            // Null inputs or a negative quantity add nothing and return null; a zero quantity is
            // still recorded.
            if (demand == null || supply == null) return null;
            if (matchingQty < 0) return null;

            // Relations are filed per DemandId, and the list for a demand is created on its first
            // use.
            var key = demand.DemandId;
            if (!OrderBaseDataRelations.ContainsKey(key))
                OrderBaseDataRelations[key] = new List<BaseDataRelation>();

            var relation = new BaseDataRelation
            {
                DemandData = demand,
                SupplyData = supply,
                MatchingQty = matchingQty,
                AllocationDate = date
            };

            OrderBaseDataRelations[key].Add(relation);
            return relation;
        }

        /// <summary>
        /// 取得那些 供需 關聯
        /// </summary>
        public virtual List<BaseDataRelation> GetBaseDataRelations()
        {
            // Produces one new list, taking the groups in dictionary enumeration order and each
            // group's relations in insertion order.
            return OrderBaseDataRelations.SelectMany(x => x.Value).ToList();
        }

        /// <summary>
        /// 取得需求的要求出貨品項編號
        /// 由於有可能母件不為需求時出貨品項，所以要透過關係表找到母件，才是正確的出貨品項
        /// </summary>
        public virtual double GetDemandProductId(DemandData demandData)
        {
            // 如果判別是 「根階需求」且樹狀沒值； 代表就是 該需求的產品編號
            if (demandData.DemandId == demandData.OrderId &&
                demandData.TreePId.HasValue == false)
                return demandData.ItemId;

            // 反之回去找 樹狀的需求
            var oldNodes = default(List<BaseDataRelation>);
            // Only relations filed under this same DemandId are searched, so a root is found only
            // when one of them holds a root-level DemandData (DemandId equal to OrderId and no
            // TreePId); otherwise the demand's own ItemId is returned.
            if (OrderBaseDataRelations.TryGetValue(demandData.DemandId, out oldNodes))
            {
                // 有 可能拆分， 就會是有 樹狀後的記錄
                var rootNode = oldNodes.FirstOrDefault(p => p.DemandData.DemandId == p.DemandData.OrderId &&
                                                 p.DemandData.TreePId.HasValue == false);
                // 回傳根的需求產品編號
                if (rootNode != null) return rootNode.DemandData.ItemId;
            }
            // 沒有拆分，就會是沒有樹狀的記錄
            return demandData.ItemId;
        }

    }
}
