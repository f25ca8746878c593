/*
 * Reads shipping order assignments through the inherited query builder without changing any data.
 * One query finds the assignments of a shipping order by its number and flattens selected fields
 * from the order, lot, LPN onhand row and storage location into each result. The other finds
 * assignments by target LPN and lets the caller choose eager loading.
 */
namespace CYVIVO.WMS.Shipment {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using CYVIVO.Domain;
    using CYVIVO.Common;
    using CYVIVO.Core.Common.Dao;
    using System.Linq.Expressions;
    using CYVIVO.Inventory.Onhands;
    using CYVIVO.Inventory.Commom;
    using CYVIVO.Warehouses;

    /// <summary>
    /// ShippingOrderAssignDao.
    /// </summary>
    public partial class ShippingOrderAssignDao : BaseDao<ShippingOrderAssign> {

        /// <summary>
        /// The inner join on the shipping order drops assignments whose order does not exist or
        /// whose number differs from soNo.
        /// </summary>
        public virtual EntityList<ShippingOrderAssign> GetSoAssignSpecialFieldBySoNo(string soNo) {
            // Left joins keep assignments that lack a lot or onhand row. The location is reached
            // only through the onhand row, so an assignment without one also gets no location
            // code.
            return Query().Join<ShippingOrder>((a, so) => a.ShippingOrderId == so.Id).LeftJoin<Lot>((a, l) => a.LotId == l.Id).LeftJoin<LotLpnOnhand>((a, o) => a.LotLpnOnhandId == o.Id).LeftJoin<LotLpnOnhand, StorageLocation>((o, loc) => o.StorageLocationId == loc.Id).Where<ShippingOrder>((a, so) => so.No == soNo).Select<ShippingOrder, Lot, LotLpnOnhand, StorageLocation>((a, so, l, o, loc) => new {
                Id = a.Id,
                Is_Confirm = a.IsConfirm,
                Is_Picking = a.IsPicking,
                Item_Id = a.ItemId,
                Item_Ext_Prop = a.ItemExtProp,
                Item_Ext_Prop_Name = a.ItemExtPropName,
                Lot_Code = l.Code,
                Shipper_Code = so.ShipperCode,
                Lot_Lpn_Onhand_Storage_Location_Id = o.StorageLocationId,
                Lpn = a.Lpn,
                Lot_Lpn_Onhand_State = o.State,
                Project_No = a.ProjectNo,
                Task_No = a.TaskNo,
                Lot_Lpn_Onhand_Id = a.LotLpnOnhandId,
                Assign_Qty = a.AssignQty,
                Lot_Lpn_Onhand_Storage_Location_Code = loc.Code,
                Onhand_State = a.OnhandState,
                Storer_Code = a.StorerCode
            }).ToList();
        }

        
        /// <summary>
        /// 根据目标LPN获取出库单信息
        /// </summary>
        /// <param name="lpn"></param>
        /// <param name="elo"></param>
        /// <returns></returns>
        public virtual EntityList<ShippingOrderAssign> GetShipAssignByTargetLpn(string lpn,EagerLoadOptions elo) {
            // The match on TargetLpn is exact equality. The elo argument decides which related
            // entities load with each assignment.
            return Query().Where(p => p.TargetLpn == lpn).ToList(elo: elo);
        } 
    }
}
