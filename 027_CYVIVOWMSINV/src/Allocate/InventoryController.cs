/*
 * Reports quantities already assigned by confirmed inventory allocations as on-hand analysis data
 * for the given items and target warehouses. GetAllocateAnalysOnhandDatas builds an item filter,
 * queries allocation detail rows joined to their allocation headers, then groups matching rows by
 * stock position and sums their assigned quantity into one AnalysOnhandData each. An empty list is
 * returned when a filter cannot be built or no row matches.
 */
using CYVIVO.Domain;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Common;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Onhands;
using CYVIVO.EventMessages;
namespace CYVIVO.WMS.INV.Allocate
{
    public class InventoryController : DomainController, IInventory
    {
        
        #region implement IInventory
         
        public List<AnalysOnhandData> GetAllocateAnalysOnhandDatas(List<double> itemIds,List<double> warehouseIds)
        {
            // If no contains filter can be built for the item ids, the method returns an empty
            // list instead of querying.
            var dicExpression = ExpressionEx.CreateContainsExpression<InventoryAllocateDetail>(itemIds.Distinct().ToList(), "x", "ItemId");
            if (null == dicExpression)
                return new List<AnalysOnhandData>();
            var itemExpression = ExpressionEx.CreateContainsExpression<Requirement>(itemIds.Distinct().ToList(), "x", "ItemId");
            if (null == itemExpression)
                return new List<AnalysOnhandData>();

            // Keeps only detail rows with positive AssignQty whose header targets a listed
            // warehouse and is a confirmed ADJ or MIN order.
            var rstDatas = Query<InventoryAllocateDetail>().Join<InventoryAllocate>((x, y) => x.InventoryAllocateId == y.Id).Where(dicExpression).Where(p=>p.AssignQty>0).Where<InventoryAllocate>((x, y) => 
                        warehouseIds.Contains(y.TargetWHId) && (y.OrderType == SIOrderTypeEnum.ADJ && y.AllocateState == AllocateState.Confirm || (y.OrderType == SIOrderTypeEnum.MIN && y.AllocateState == AllocateState.Confirm))
                    ).ToList(null,new EagerLoadOptions().LoadWithViewProperty());

            var rst = new List<AnalysOnhandData>();
            if(rstDatas.Count > 0)
            {
                // Rows that share item, target warehouse, extended property, lot, location, LPN
                // and area become one record, so AssignQty values of 3 and 5 give AvailableQty 8.
                rstDatas.GroupBy(p => new { p.ItemId, p.TargetWarehouseId, p.ItemExtPropName, p.LotCode, p.TargetLocationId, p.TargetLpn, p.TargetAreaId }).ForEach(a =>
                {
                    var qty = a.Sum(p => p.AssignQty);
                    // LotCodeDesc reuses the lot code, and QtyFrom marks the quantity as Other.
                    var content = new AnalysOnhandData()
                    {
                        AvailableQty = qty,
                        ItemExtPropName = a.Key.ItemExtPropName,
                        ItemId = a.Key.ItemId,
                        QtyFrom = (int)QtyFromType.Other,
                        WarehouseId = a.Key.TargetWarehouseId,
                        Lpn = a.Key.TargetLpn,
                        AreaId = a.Key.TargetAreaId,
                        LotCode = a.Key.LotCode,
                        LotCodeDesc = a.Key.LotCode,
                        LocationId = a.Key.TargetLocationId
                    };
                    rst.Add(content);
                });
            }
            return rst;
        }
        #endregion
    }
}
