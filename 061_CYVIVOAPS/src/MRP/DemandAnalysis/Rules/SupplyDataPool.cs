/*
 * Holds every supply record for one analysis run and hands out filtered and sorted subsets of it.
 * LoadData must run first: it fills SupplyDataList from on-way, line-side, warehouse and WIP
 * sources and resolves the filter and sorter that the other methods use. Callers change the
 * records' tempAssignQuantity during matching, and GetFilteredSupplyData reads it to drop supplies
 * that are used up. CreateSupplyDataByDemand builds an extra WIP record from a demand.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Common.MrpDatas;
using CYVIVO.APS.Kitting.RealtimeInventorys;
using CYVIVO.APS.Kitting.SupplyOnways;
using CYVIVO.APS.MRP.DemandAnalysis.Base;
using CYVIVO.APS.MRP.DemandAnalysis.Impl;
using CYVIVO.APS.MRP.DemandAssignPrograms;
using CYVIVO.Services;
using CYVIVO.APS.ProductionOrders;

namespace CYVIVO.APS.MRP.DemandAnalysis.Rules
{
    /// <summary>
    /// 供給池
    /// </summary>
    [Service(FallbackType = typeof(SupplyDataPool), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class SupplyDataPool
    {
        /// <summary>
        /// 供給資料過濾器
        /// </summary>
        public ISupplyDataFiltering DataFilter { get; set; }

        /// <summary>
        /// 供給資料排序器
        /// </summary>
        public IDataSorting DataSorter { get; set; }

        /// <summary>
        /// 供應資料列表(DemandData, InventoryData, TransportationData, ReceivedData, OrderingData)
        /// </summary>
        public List<SupplyData> SupplyDataList { get; set; }

        /// <summary>
        /// 依Id清單建立供應來源資料
        /// </summary>
        public virtual void LoadData(List<double> itemIds)
        {
            // 取得所有的供應資料
            SupplyDataList = new List<SupplyData>();

            // 供應：已發工單-未完工量
            var onWaySupply = AppRuntime.Service.Resolve<SupplyOnwayService>().GetOnWaySupplyData(itemIds);
            // 供應：線邊庫馬上可用-工單未完工量
            var onLineSupply = AppRuntime.Service.Resolve<RealtimeInventoryService>().GetOnLineSupplyData(itemIds);
            // 供應：倉庫的可用量
            var invSupply = AppRuntime.Service.Resolve<RealtimeInventoryService>().GetInvSupplyData(itemIds);
            // 供應：在制 
            var wipData = AppRuntime.Service.Resolve<ProductOrderController>().GetWipSupplyData();

            // The list keeps this source order. Only the first three sources are asked for the
            // given itemIds, while WIP data is fetched without them.
            SupplyDataList.AddRange(onWaySupply);
            SupplyDataList.AddRange(onLineSupply);
            SupplyDataList.AddRange(invSupply);
            SupplyDataList.AddRange(wipData);

            // 初始化過濾器與排序器
            DataFilter = (ISupplyDataFiltering)AppRuntime.Service.Resolve(typeof(SupplyDataFiltering));
            DataSorter = (IDataSorting)AppRuntime.Service.Resolve(typeof(SupplyDataSorting));
        }

        /// <summary>
        /// 取得來源資料
        /// 沙率庫存與時間內的資料(在製工單與供應鏈候補)
        /// </summary>
        public virtual List<SupplyData> GetSupplyDatas(DemandAssignDetail assignDetail)
        {
            var dataList = new List<BaseData>();
            dataList.AddRange(SupplyDataList);

            var orderingWhereList = new List<AssignWhere>();
            orderingWhereList.AddRange(assignDetail.SupplyAssignWhereList.ToList());

            var sortList = new List<AssignSort>();
            sortList.AddRange(assignDetail.SupplyAssignSortList.ToList());

            return dataList.OfType<SupplyData>().ToList();
        }

        /// <summary>
        /// Collects the supplies whose ItemId equals itemId exactly, in load order, into a new
        /// list; no match gives an empty list.
        /// </summary>
        public List<SupplyData> GetSupplyDatas(double itemId)
        {
            var dataList = new List<BaseData>();

            foreach (var sData in SupplyDataList)
            {
                if (sData.ItemId == itemId)
                {
                    dataList.Add(sData);
                }
            }

            return dataList.OfType<SupplyData>().ToList();
        }

        /// <summary>
        /// 取得符合條件之供應來源
        /// </summary>
        public virtual List<SupplyData> GetFilteredSupplyData(DemandAssignDetail assignDetail)
        {
            var dataList = new List<SupplyData>();
            var needFilterData = new List<BaseData>();
            needFilterData.AddRange(this.SupplyDataList);

            var whereList = new List<AssignWhere>();
            whereList.AddRange(assignDetail.SupplyAssignWhereList);
            // The where conditions are applied first, then the warehouse and workshop
            // restrictions, each using its ids once.
            var filteredData = this.DataFilter.GetFilteredData(needFilterData, whereList);
            filteredData = this.DataFilter.GetWareHouseFilteredData(filteredData, assignDetail.SupplyWareHouseList.Select(p => p.WarehouseId).Distinct().ToList());
            filteredData = this.DataFilter.GetWorkShopFilteredData(filteredData, assignDetail.SupplyWorkShopList.Select(p => p.EnterpriseId).Distinct().ToList());
            // 避免配置過多配置或者異常狀況，過濾已料安排完成的數量。
            dataList.AddRange(filteredData.OfType<SupplyData>().Where(p => p.Qty > p.AssignQty + p.tempAssignQuantity).ToList());

            // Holds only supplies whose Qty exceeds AssignQty plus tempAssignQuantity; for
            // example, Qty 10 with AssignQty 6 and tempAssignQuantity 4 is excluded, while the
            // same supply with tempAssignQuantity 3 stays.
            return dataList;
        }

        /// <summary>
        /// 取得符合排序條件之供應來源
        /// </summary>
        public virtual List<SupplyData> GetSortedSupplyData(List<SupplyData> sourceData, DemandAssignDetail assignDetail)
        {
            var dataList = new List<SupplyData>();
            var needSortData = new List<BaseData>();
            needSortData.AddRange(sourceData);
            var sortList = new List<AssignSort>();
            sortList.AddRange(assignDetail.SupplyAssignSortList);
            // Uses the sorter resolved in LoadData, and the result is cast back to SupplyData in
            // sorted order.
            var sortedData = this.DataSorter.GetSortedData(needSortData, sortList);
            dataList.AddRange(sortedData.OfType<SupplyData>().ToList());
            return dataList;
        }

        /// <summary>
        /// 建立假的供應來源
        /// </summary>
        public SupplyData CreateSupplyDataByDemand(DemandData demand, decimal qty)
        {
            // The record takes the demand's item, order, line, priority and delivery, together
            // with the given qty, zero assigned quantity, WIP type and CreateType
            // AssignQtyNotEnough. It is returned without being added to SupplyDataList.
            return new SupplyData
            {
                AssignQty = 0,
                Delivery = demand.Delivery,
                ItemCode = demand.ItemCode,
                ItemId = demand.ItemId,
                LineNo = demand.LineNo,
                OrderCode = demand.OrderCode,
                OrderId = demand.OrderId,
                Priority = demand.Priority,
                Qty = qty,
                SupplyType = DemandSupplyType.Wip,
                CreateType = CreateType.AssignQtyNotEnough
            };
        }
    }
}
