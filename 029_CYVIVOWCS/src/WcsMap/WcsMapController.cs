/*
 * Serves the warehouse map screen in two ways. One query finds the locations on a layer that hold
 * stock matching a keyword. SubmmitMoveData turns the selected source location into an inventory
 * move: it loads and checks the location and its onhand rows, then builds one SubmitLpnMoveData
 * whose target code CheckTarget fills. Finally it creates and audits a move bill inside one
 * transaction on the WMS connection. Every check throws ValidationException before the transaction
 * opens, so a rejected request writes nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Onhands;
using CYVIVO.WCS.Move;
using CYVIVO.WMS.INV;
using CYVIVO.WMS.INV.Interfaces;
using CYVIVO.WMS.INV.Interfaces.Datas;
using CYVIVO.WMS.INV.Move;
using CYVIVO.Warehouses;
using CYVIVO.Warehouses.Stations;

namespace CYVIVO.WCS.WcsMap
{
    public partial class WcsMapController : DomainController
    {
        /// <summary>
        /// Wraps a non-empty keyword in % on both ends unless one is already there: "abc" becomes
        /// "abc%" and then "%abc%", while "%abc%" stays unchanged.
        /// </summary>
        public virtual List<double> GetStorageLocationByItem(double areaId, int layerNo, string keyword)
        {
            if (!string.IsNullOrEmpty(keyword) && !keyword.EndsWith("%"))  // 右模糊查询
            {
                keyword += "%";
            }
            if (!string.IsNullOrEmpty(keyword) && !keyword.StartsWith("%")) // 左模糊查询
            {
                keyword = "%" + keyword;
            }

            // Matches code, name or specification model on positive-quantity rows only; Distinct
            // turns several lots or pallets in one location into one id.
            var storageLocationIds = this.Query<LotLpnOnhand>()
                    .Where(p => p.StorageAreaId == areaId
                    && p.StorageLocation.LayerNo == layerNo
                    && p.Qty > 0
                    && (p.Item.Code.Contains(keyword) ||
                    p.Item.Name.Contains(keyword) ||
                    p.Item.SpecificationModel.Contains(keyword)
                    ))
                    .Select(p => p.StorageLocationId)
                    .Distinct().ToList();

            return storageLocationIds.ToList();
        }
        /// <summary>
        /// A null model returns an empty result; otherwise the call throws ValidationException or
        /// returns the target data that CheckTarget filled.
        /// </summary>
        public virtual ReturnStorageData SubmmitMoveData(TargetLocationViewModel model)
        {
            ReturnStorageData rst = new ReturnStorageData();
            if (model == null) return rst;
            var fromLoc = RF.GetById<StorageLocation>(model.FromLocationId);

            CheckFromLoc(fromLoc);

            // Every positive-quantity onhand row in the source location goes into the bill, so the
            // whole location content moves together.
            var lotLpnOnhands = this.Query<LotLpnOnhand>()
                    .Where(p => p.StorageLocationId == fromLoc.Id && p.Qty > 0).ToList();

            CheckFromOnhand(lotLpnOnhands);

            var data = new SubmitLpnMoveData()
            {
                SourceLpn = model.Lpn,
                TargetLpn = model.Lpn,
                WarehouseId = model.WarehouseId
            };

            // Runs before the transaction because it sets data.TargetLocCode and fills rst, and it
            // may throw.
            CheckTarget(model, data, rst);

            using (var trans = DbAccesserFactory.TransactionScope(WcsEntityDataProvider.ConnectionStringName))
            {

                var records = new List<SubmitLpnMoveData>();
                records.Add(data);
                // The bill is created from the single record plus the onhand rows and audited
                // right away; Complete is reached only if both calls return.
                var invForPendedToBlock = AppRuntime.Service.Resolve<InvMoveController>().CreateBillByOnhands(records, lotLpnOnhands, true);
                AppRuntime.Service.Resolve<InventoryMoveAutoController>().AuditInventoryMove(invForPendedToBlock);
                trans.Complete();
            }

            return rst;
        }


        /// <summary>
        /// Rejects a missing source first, then an outbound lock, a count lock and a freeze, in
        /// that order; the first failing check decides the message.
        /// </summary>
        private void CheckFromLoc(StorageLocation fromLoc)
        {
            if (fromLoc == null)
            {
                throw new ValidationException("来源库位不存在".L10N());
            }
            if (fromLoc.IsOutLock)
            {
                throw new ValidationException("来源库位出库锁已锁".L10N());
            }
            if (fromLoc.IsCountLock)
            {
                throw new ValidationException("来源库位盘点锁已锁".L10N());
            }
            if (fromLoc.IsFrozen)
            {
                throw new ValidationException("来源库位已冻结".L10N());
            }
        }

        /// <summary>
        /// Needs at least one row, each row fully available (Qty equal to AvailableQty), and none
        /// still waiting for quality inspection.
        /// </summary>
        private void CheckFromOnhand(EntityList<LotLpnOnhand> lotLpnOnhands)
        {
            if (!lotLpnOnhands.Any())
            {
                throw new ValidationException("来源库位没有库存".L10N());
            }

            // 检查现有量
            if (lotLpnOnhands.Any(f => f.Qty != f.AvailableQty))
            {
                throw new ValidationException("来源库位库存可用量≠现有量".L10N());
            }

            if (lotLpnOnhands.Any(f => f.State == OnhandState.待质检))
            {
                throw new ValidationException("存在未质检库存".L10N());
            }
        }

        /// <summary>
        /// Fills data and rst from whichever target was chosen, giving a target location priority
        /// over a station group.
        /// </summary>
        private void CheckTarget(TargetLocationViewModel model, SubmitLpnMoveData data, ReturnStorageData rst)
        {
            if (model.StorageLocationId > 0)
            {
                // Re-queries the chosen location by id; an empty result means it no longer
                // qualifies as a map move target.
                var targetLocs = this.GetStorageLocationsForMapMove(model, "", id: model.StorageLocationId);
                if (targetLocs == null || targetLocs.Count == 0)
                {
                    throw new ValidationException("目标库位信息已发生改变，请重新选择".L10N());
                }
                var storageLocation = targetLocs.FirstOrDefault();
                data.TargetLocCode = storageLocation.Code;
                rst.TargetAreaId = storageLocation.AreaId;
                rst.TargetLocId = storageLocation.Id;
                // The image name is "inLock1", or "inLock1b" when the target is a backup location.
                rst.TargetLocImgName = "inLock1" + (storageLocation.IsBackup ? "b" : "");



            }
            else if (model.StaionGroupId > 0)
            {
                var stationGroups = this.GetStationGroupsForMapMove(model, "", id: model.StaionGroupId);
                if (stationGroups == null || stationGroups.Count == 0)
                {
                    throw new ValidationException("目标站台组信息已发生改变，请重新选择".L10N());
                }
                // For a station group, the pallet's target code becomes the area's down-transit
                // location rather than a location of the group.
                var areaOperation = AppRuntime.Service.Resolve<WarehouseController>().GetStorageAreaOperationDetail(model.AreaId);

                if (areaOperation.DownTransitLocationId == null)
                {

                    throw new ValidationException("当前库区没有设置下架过渡库位".L10N());
                }
                data.TargetLocCode = areaOperation.DownTransitLocation.Code;

            }
            else
            {
                // Reached when neither id is above 0, including when both are null.
                throw new ValidationException("请选择目标库位或站台组".L10N());
            }
        }
    }
}
