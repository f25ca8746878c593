/*
 * Finds which of the given storage locations hold no stock, and reserves or releases stock of an
 * item and lot at one location. AllotOnhand applies the same signed quantity to three levels: the
 * lot-LPN row, then the lot row, then the location row. Only the lot-LPN level must exist; the
 * other two are updated when they are found. A positive qty reserves stock and a negative qty
 * releases it.
 */
using System.Collections.Generic;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Items;
using CYVIVO.Warehouses;

namespace CYVIVO.Inventory.Onhands
{
    /// <summary>
    /// 库存现有量控制器：分配量
    /// </summary>
    public partial class InvOnhandController
    {
        /// <summary>
        /// 传入库位中没有库存的库位（库位实体）
        /// </summary>
        public virtual EntityList<StorageLocation> CheckAndReturnEmptyLocs(List<double> locationIds)
        {
            var emptyIds = GetLocNotOnhands(locationIds);
            return emptyIds.SplitContains(ids => Query<StorageLocation>().Where(p => ids.Contains(p.Id)).ToList());
        }

        /// <summary>
        /// 分配（qty 为负时释放）库位上某物料某批次的库存：批次LPN、批次、库位三级库存的分配量同步增减，并重算可用量
        /// </summary>
        public virtual void AllotOnhand(StorageLocation location, Item item, Lot lot, decimal qty, InvOptionalParam optional)
        {
            // A missing location or item, or a zero quantity, returns before any lookup, so
            // nothing is read or saved.
            if (location == null || item == null || qty == 0) return;
            var lotCode = lot?.Code;
            var lotLpn = GetLotLpnOnhand(location.Id, item.Id, lotCode, optional)
                ?? throw new ValidationException("库位[{0}]物料[{1}]批次[{2}]没有库存".L10nFormat(location.Code, item.Code, lotCode));
            // A release larger than the current allotment is rejected before anything is saved.
            // For example, allotted 5 with qty -8 gives -3, which throws.
            if (lotLpn.AllottedQty + qty < 0)
                throw new ValidationException("库位[{0}]物料[{1}]批次[{2}]的分配量不足以释放{3}".L10nFormat(location.Code, item.Code, lotCode, -qty));

            lotLpn.AllottedQty += qty;
            lotLpn.CalcAvailableQty();
            RF.Save(lotLpn);

            // A missing lot-level or location-level row is skipped without error, while a missing
            // lot-LPN row throws above.
            var lotOnhand = GetLotOnhand(location.Id, item.Id, lotCode, optional);
            if (lotOnhand != null)
            {
                lotOnhand.AllottedQty += qty;
                // Available is on-hand minus allotted minus frozen. For example, Qty 100, allotted
                // 30 and frozen 10 gives 60.
                lotOnhand.AvailableQty = lotOnhand.Qty - lotOnhand.AllottedQty - lotOnhand.FreezingQty;
                RF.Save(lotOnhand);
            }

            var locOnhand = GetLocationOnhand(location.Id, item.Id, optional);
            if (locOnhand != null)
            {
                locOnhand.AllottedQty += qty;
                locOnhand.AvailableQty = locOnhand.Qty - locOnhand.AllottedQty - locOnhand.FreezingQty;
                RF.Save(locOnhand);
            }
        }
    }
}
