namespace CYVIVO.WMS.Shipment {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using CYVIVO.Domain;
    using CYVIVO.Domain.DataSourceProduction;
    using CYVIVO.Common;
    using CYVIVO.Core.Common.Dao;
    using System.Linq.Expressions;
    using CYVIVO.Inventory.Onhands;
    using CYVIVO.Inventory.Commom;
    using CYVIVO.Warehouses;

    /// <summary>
    /// ShippingOrderAssignDao.
    /// </summary>
    public class ShippingOrderAssignDao : BaseDao<ShippingOrderAssign> {
        /// <summary>
        /// Returns 0 when the order has no allocations.
        /// </summary>
        public virtual int GetMaxAssignId(double soId) {
            IList<string> assignList = Query().Where(p => p.ShippingOrderId == soId).Select(f => f.AssignId).ToList<string>();
            if(assignList.Count > 0) {
                // Each AssignId must be one leading character followed by an integer, or Parse
                // throws; "A7" and "A12" give 12. The comparison is numeric, so "A12" beats "A7"
                // even though it sorts lower as a string.
                return assignList.Max(c => int.Parse(c.Substring(1, c.Length - 1)));
            }
            return 0;
        }

        public virtual EntityList<ShippingOrderAssign> GetSoAssignsBySoNo(string soNo, EagerLoadOptions elo) {
            return Query().Where(p => p.ShippingOrder.No == soNo).ToList(elo: elo);
        }

        public virtual EntityList<ShippingOrderAssign> GetSoAssignSpecialFieldBySoNo(string soNo) {
            // Only the shipping order is an inner join. An allocation with no lot, on-hand record
            // or location still returns, with those columns empty.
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
        /// 获取出库单分配信息
        /// </summary>
        /// <param name="shippingAssignIdList"></param>
        /// <param name="elo"></param>
        /// <returns></returns>
        public virtual EntityList<ShippingOrderAssign> GetShippingOrderAssign(List<double> shippingAssignIdList, EagerLoadOptions elo = null) {
            return shippingAssignIdList.SplitContains(ids => {
                return Query().Where(p => ids.Contains(p.Id)).ToList(elo: new EagerLoadOptions().LoadWithViewProperty());
            });
        }

        public virtual EntityList<ShippingOrderAssign> GetPrintShippingOrderAssign(double shippingOrderId, List<double> shippingAssignIdList, EagerLoadOptions elo = null) {
            // A non-empty id list takes precedence and shippingOrderId is ignored. Only an empty
            // list falls back to the order's latest shipping round.
            if(shippingAssignIdList.Count() > 0) {
                return shippingAssignIdList.SplitContains(ids => {
                    return Query().Where(p => ids.Contains(p.Id)).ToList(elo: new EagerLoadOptions().LoadWithViewProperty());
                });
            }else {
                EntityList<ShippingOrderAssign> printList = new EntityList<ShippingOrderAssign>();
                EntityList<ShippingOrderAssign> assignList = Query().Where(p => p.ShippingOrderId == shippingOrderId).ToList(elo: new EagerLoadOptions().LoadWithViewProperty());
                if(assignList.Count() > 0) {
                    // A null ShippingTimes is grouped as round 0. Such allocations are printed
                    // only when the order has no numbered round; rounds 1, 2 and null print round
                    // 2 only.
                    Dictionary<int, EntityList<ShippingOrderAssign>> soaDic = assignList.GroupBy(p => p.ShippingTimes.GetValueOrDefault()).ToDictionary(p => p.Key, s => s.AsEntityList());
                    // Max cannot see an empty dictionary here, because assignList has at least one
                    // row.
                    int maxShippingTimes = soaDic.Max(p => p.Key);
                    printList.AddRange(soaDic[maxShippingTimes]);
                }
            return printList;
            }
        }

        public virtual EntityList<ShippingOrderAssign> GetShippingOrderAssignList(double shippingOrderId, double shippingOrderDetailId, PagingInfo pagingInfo = null) {
            return Query().Where(p => p.ShippingOrderId == shippingOrderId && p.ShippingOrderDetailId == shippingOrderDetailId).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
        public virtual EntityList<ShippingOrderAssign> GetShippingOrderAssignList(List<double> shippingOrderIdList, EagerLoadOptions elo) {
            // Duplicate order ids are removed before the ids go to SplitContains.
            return shippingOrderIdList.Distinct().SplitContains(soIds => {
                return Query().Where(p => soIds.Contains(p.ShippingOrderId)).ToList(elo: elo);
            });
        }

        public virtual EntityList<ShippingOrderAssign> GetShippingOrderAssigns(List<double> soDtlIds, EagerLoadOptions elo) {
            // Duplicate detail ids are removed before the ids go to SplitContains.
            return soDtlIds.Distinct().SplitContains(pSoDtlIds => {
                return Query().Where(p => pSoDtlIds.Contains(p.ShippingOrderDetailId)).ToList(elo: elo);
            });
        }

        public virtual EntityList<ShippingOrderAssign> GetShippingOrderAssignByIds(List<double> soAssignIds, EagerLoadOptions elo) {
            return soAssignIds.SplitContains(ids => {
                return Query().Where(p => ids.Contains(p.Id)).ToList(elo: elo);
            });
        }

        public virtual ShippingOrderAssign GetShippingOrderAssignByAssignId(double shippingOrderId, double shippingOrderDetailId, string assignId, EagerLoadOptions elo) {
            // Returns null when no allocation matches all three keys.
            return Query().Where(p => p.ShippingOrderId == shippingOrderId && p.ShippingOrderDetailId == shippingOrderDetailId && p.AssignId == assignId).FirstOrDefault(elo);
        }    

        /// <summary>
        /// 根据标签条码获取出库单信息
        /// </summary>
        /// <param name="reelId"></param>
        /// <returns></returns>
        public virtual EntityList<ShippingOrderAssign> GetShipAssignByReelId(string reelId) {
            // Matches the reel through ShippingOrderSn on AssignId and keeps only allocations that
            // already have a ShippingDate.
            return Query().Join<ShippingOrderSn>((x, y) => x.AssignId == y.AssignId && y.SN == reelId).Where(p =>p.ShippingDate !=null).ToList(elo: new EagerLoadOptions().LoadWithViewProperty());
        }  
        
        /// <summary>
        /// 根据目标LPN获取出库单信息
        /// </summary>
        /// <param name="lpn"></param>
        /// <param name="elo"></param>
        /// <returns></returns>
        public virtual EntityList<ShippingOrderAssign> GetShipAssignByTargetLpn(string lpn,EagerLoadOptions elo) {
            return Query().Where(p => p.TargetLpn == lpn).ToList(elo: elo);
        } 
    }
}
