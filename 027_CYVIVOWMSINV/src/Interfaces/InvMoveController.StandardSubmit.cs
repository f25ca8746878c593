/*
 * Handles a handheld "standard move". SubmitMoveData checks the target location, the target pile,
 * the quantity against the source lot/LPN onhand and, for location-tracked serial items, the
 * scanned barcodes. It then builds and saves a one-line move order through CreateInvMoveData
 * inside a WMS transaction, and audits and executes it only after that transaction has completed.
 * GetInventoryDatas returns a page of movable onhand rows, marked with each item's serial flags.
 * ValitationSn runs serial checks against a move detail that has already been built.
 */
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Piles;
using CYVIVO.WMS.INV.Move;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Api;
using CYVIVO.Core.Enums;
using CYVIVO.EventMessages.WMS.Inv;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.INV.Interfaces.Datas;
using CYVIVO.WMS.Labels;

namespace CYVIVO.WMS.INV.Interfaces
{
    /// <summary>
    /// 总库动态服务接口：标准机的内部移动
    /// </summary>
    public partial class InvMoveController : CYVIVO.DomainController, IInvMove
    {
        /// <summary>
        /// 标准移动：确认移动
        /// </summary>
        /// <param name="data"></param>
        [ApiService("标准移动：确认移动")]
        public virtual void SubmitMoveData(SubmitInvMoveData data)
        {
            if (data == null) throw new ValidationException("提交信息为空".L10N());
            //目标库位基础校验
            var warerHouseController = AppRuntime.Service.Resolve<CYVIVO.Warehouses.WarehouseController>();
            // Runs the basic checks on the target location code and target pile before any
            // database lookup, so an empty target fails early.
            warerHouseController.ValidateTargetLocationNotNull(data.TargetLocCode);
            var pileController = AppRuntime.Service.Resolve<PileController>();
            pileController.ValidatePileData(data.TargetLpn);
            #region 临时变量
            // Maps location codes to locations and is passed to CreateInvMoveData, which reads the
            // target location Id from it by TargetLocCode.
            Dictionary<string, CYVIVO.Warehouses.StorageLocation> locDic = new Dictionary<string, CYVIVO.Warehouses.StorageLocation>();
            #endregion
            #region 目标库位校验
            // locDic starts empty, so this lookup always runs here. A location that is missing,
            // frozen or disabled for the warehouse stops the move.
            if (!locDic.ContainsKey(data.TargetLocCode))
            {
                var targetLoc = warerHouseController.GetEffectiveLocation(data.WarehouseId, data.TargetLocCode, true);
                if (targetLoc == null) throw new ValidationException("目标库位:[{0}]不在当前登录仓库下、或已冻结、或已禁用".L10nFormat(data.TargetLocCode));
                locDic.Add(data.TargetLocCode, targetLoc);
            }
            #endregion
            //校验移动数量
            if (data.Qty <= 0) throw new ValidationException("移动数量必须大于0".L10N());
            //查询来源库存
            var lotLpnOnhand = Domain.RF.GetById<LotLpnOnhand>(data.LotLpnOnhandId,
                          new EagerLoadOptions().LoadWithViewProperty());
            // Only the available quantity counts, not the allotted quantity. For example, Qty 10
            // against AvailableQty 8 is rejected, and Qty 8 passes.
            if (data.Qty > lotLpnOnhand.AvailableQty) throw new ValidationException("移动数量:[{0}]大于移动库存的可用数:[{1}]".L10nFormat(data.Qty, lotLpnOnhand.AvailableQty));
            //获取底层的条码数据（条码的最上级是自己）
            List<LabelBaseData> lowLabels = AppRuntime.Service.Resolve<PackingLabelExService>().GetLabelBaseDatas(data.BarcodeList, false);
            //获取物料信息
            var itemStockData = AppRuntime.Service.Resolve<Common.ItemExtController>().GetItemStockData(lotLpnOnhand.ItemId, null);

            //如果是位置跟踪的序列号物料
            if (itemStockData != null && itemStockData.IsSerialNumber.HasValue && itemStockData.IsSerialNumber.Value && itemStockData.SerialModel == SerialModel.Location)
            {
                // Location-tracked serial items need both the lowest-level barcodes and the raw
                // scan numbers. If either list is empty, the move is rejected.
                if (!data.BarcodeList.Any() || !data.ScanNoList.Any())
                {
                    throw new ValidationException("位置跟踪序列号管理物料，必须有扫描记录");
                }
                if (!lowLabels.Any()) throw new ValidationException("最底层条码不存在或已作废".L10N());
                List<LabelSnBaseData> labelSnList = AppRuntime.Service.Resolve<PackingLabelSnService>().GetLabelSnBaseDatas(data.BarcodeList, null);
                if (!labelSnList.Any()) throw new ValidationException("位置跟踪序列号管理物料，最底层序列号不存在序列号状态表".L10N());
                // Every serial found must be in the stored state. A single serial in another state
                // blocks the whole move.
                if (labelSnList.Any(p => p.SNState != SNState.已入库)) throw new ValidationException("最底层序列号不是入库状态".L10N());
                // The label quantities must add up exactly to the move quantity. For example,
                // labels of 1, 1 and 2 allow Qty 4 and reject Qty 3.
                if (lowLabels.Sum(s => s.Qty) != data.Qty) throw new ValidationException("最下级条码的数量累加:[{0}]不等于移动数量:[{1}]".L10nFormat(lowLabels.Sum(s => s.Qty), data.Qty));
                int hasPackage = AppRuntime.Service.Resolve<PackingLabelExService>().CheckHasPackageNoCount(data.ScanNoList);
                // Any scanned number that still has a parent package blocks the move, so only
                // stand-alone labels can be moved.
                if (hasPackage > 0) throw new ValidationException("扫描的条码不能有上级条码".L10N());
                var lowestLabelBaseDataExtList = AppRuntime.Service.Resolve<PackingLabelExService>().GetLowestLabelBaseDataExts(data.ScanNoList);
                // The lowest labels found from the scan numbers must be the barcodes sent by the
                // handheld, as many and the same serials.
                if (lowestLabelBaseDataExtList.Count != data.BarcodeList.Count || !new HashSet<string>(data.BarcodeList).SetEquals(lowestLabelBaseDataExtList.Select(f => f.No))) throw new ValidationException("最下级条码清单不等于前端提交的最下级条码清单".L10N());
                //包装分配表：库存移动不能转入已关闭的箱条码（存在转入条码记录）
                var packLableAssigns = AppRuntime.Service.Resolve<Common.PackingLabelAssignController>().GetPackingLabelAssigns(data.ScanNoList, null);
                // A scanned number that appears in the packing-assignment table is rejected.
                if (packLableAssigns.Any()) throw new ValidationException("扫描记录存在包装分配表".L10N());
            }

            var invMoveIds = new List<double>();
            // The move order, its serial rows and the label state updates are all written inside
            // this scope. If Complete is not reached, none of them commit.
            using (var tran = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                var invmove = CreateInvMoveData(data, lotLpnOnhand, locDic, itemStockData, lowLabels);
                invMoveIds.Add(invmove.Id);
                tran.Complete();
            }
            // Audit and execution run only after the creation has committed, and they receive the
            // single new move Id.
            AppRuntime.Service.Resolve<Move.InventoryMoveController>().AuditInvMoves(invMoveIds);
            AppRuntime.Service.Resolve<Move.InventoryMoveController>().ExecuteInvMoves(invMoveIds);
        }

        /// <summary>
        /// Applies only to location-tracked serial items. With barcodes, it loads their location
        /// data, requires them to be in storage and checks them against the detail's onhand.
        /// Without barcodes, it throws.
        /// </summary>
        private void ValitationSn(InventoryMoveDetail invMoveDtl,WMS.Common.ItemStockData itemStockData, SubmitInvMoveData data)
        {
            var labelService=AppRuntime.Service.Resolve<PackingLabelSnService>();
            if (itemStockData != null && itemStockData.IsSerialNumber.HasValue && itemStockData.IsSerialNumber.Value && itemStockData.SerialModel == SerialModel.Location)
            {
                if (data.BarcodeList.Count > 0)
                {
                    var labelSnDataList=labelService.GetLabelSnLocationDatas(data.BarcodeList, null);
                    labelService.ValidateLabelSnInStorage(labelSnDataList);
                    AppRuntime.Service.Resolve<Move.InventoryMoveController>().ValitationSnOnhand(invMoveDtl, labelSnDataList);
                }
                else
                {
                    // The outer condition already requires Location mode, so an empty barcode list
                    // always throws here.
                    if (itemStockData.SerialModel == SerialModel.Location) throw new ValidationException("位置跟踪模式的序列号管理物料必须有扫描记录".L10N());
                }
            }
        }

        /// <summary>
        /// 获取库存数据（批次）
        /// </summary>
        /// <param name="warehouseId"></param>
        /// <param name="keyword"></param>
        /// <param name="pageNumber"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public virtual List<InvMoveAndAllocateData> GetInventoryDatas(double warehouseId, KeyWordData keyword, int pageNumber, int pageSize)
        {
            var onhandCtr = AppRuntime.Service.Resolve<CYVIVO.Inventory.Onhands.InvOnhandController>();
            var itemController = AppRuntime.Service.Resolve<Common.ItemExtController>();
            var resultDatas = new List<InvMoveAndAllocateData>();
            var lot = new List<string>();
            // Paging is done by the onhand query. An empty page is treated as an error, not as an
            // empty result.
            EntityList<LotLpnOnhand> datas = onhandCtr.GetLotLpnOnhandForMove(warehouseId, keyword, pageNumber, pageSize);
            if (datas.Count == 0)
                throw new ValidationException("没有查询到可用库存!".L10N());

            // Item stock data is fetched once for the distinct item Ids on the page and keyed by
            // ItemId for the lookups below.
            var itemStockDic = itemController.GetItemStockData(datas.Select(p => p.ItemId).Distinct().ToList(), null).ToDictionary(p => p.ItemId);
            datas.ForEach(p =>
            {
                InvMoveAndAllocateData resultData = new InvMoveAndAllocateData();
                resultData.LotLpnOnhandId = p.Id;
                resultData.LocationId = p.StorageLocationId;
                resultData.LocationCode = p.StorageLocationCode;
                resultData.Lpn = p.Lpn;
                resultData.StorerCode = p.StorerCode;
                resultData.ItemCode = p.ItemCode;
                resultData.ItemName = p.ItemName;
                resultData.ProjectNo = p.ProjectNo;
                resultData.ItemSpecificationModel = p.ItemSpecificationModel;
                resultData.ItemUnitName = p.UnitName;
                resultData.TaskNo = p.TaskNo;
                // lot gathers the distinct lot codes seen so far on this page. A row receives the
                // list only when its own lot code is new. For example, lots A, B, A give row 1
                // [A], row 2 [A, B] and row 3 nothing added.
                if (!lot.Contains(p.LotCode))
                {
                    lot.Add(p.LotCode);
                    resultData.Lot.AddRange(lot);
                }
                resultData.LotCode = p.LotCode;
                resultData.AvailableQty = p.AvailableQty;
                resultData.AllottedQty = p.AllottedQty;
                resultData.State = p.State.ToLabel();
                resultData.IsLocation = false;
                resultData.ExtensionProperty = p.ItemExtPropName;
                resultData.ItemExtProp = p.ItemExtProp;
                resultData.ItemExtPropName = p.ItemExtPropName;
                // IsLocation is set from SerialModel whenever the item has a serial flag, even
                // when that flag is false. Items without stock data or without a flag get
                // IsSerialNumber false.
                if (itemStockDic.ContainsKey(p.ItemId) && itemStockDic[p.ItemId].IsSerialNumber.HasValue)
                {
                    if (itemStockDic[p.ItemId].SerialModel == SerialModel.Location)
                    {
                        resultData.IsLocation = true;
                    }
                    resultData.IsSerialNumber = itemStockDic[p.ItemId].IsSerialNumber.Value;
                }
                else resultData.IsSerialNumber = false;
                resultDatas.Add(resultData);
            });
            return resultDatas;
        }

        /// <summary>
        /// 创建移动单
        /// </summary>
        /// <param name="data"></param>
        /// <param name="lotLpnOnhand"></param>
        /// <param name="locDic"></param>
        /// <returns></returns>
        private InventoryMove CreateInvMoveData(SubmitInvMoveData data, LotLpnOnhand lotLpnOnhand, Dictionary<string, CYVIVO.Warehouses.StorageLocation> locDic, Common.ItemStockData itemStockData, List<LabelBaseData> lowLabels)
        {
            var invMoveCtr = AppRuntime.Service.Resolve<Move.InventoryMoveController>();
            var labelSnCtr = AppRuntime.Service.Resolve<PackingLabelSnService>();

            // Builds the header with a generated Id, a new number, type 库存移动, pallet task level,
            // handheld source and Create state. The transaction is the first one for this order
            // type, or null if there is none.
            InventoryMove invmove = new InventoryMove();
            invmove.GenerateId();
            invmove.No = invMoveCtr.GetInventoryMoveNo();
            invmove.OrderType = OrderType.库存移动;
            invmove.TransDate = DateTime.Now;
            invmove.TaskLevel = CYVIVO.Inventory.Task.TaskLevel.托盘;
            invmove.SourceType = CYVIVO.Inventory.Task.SourceType.手持;
            invmove.WarehouseId = data.WarehouseId;
            invmove.InvState = InvState.Create;
            invmove.Transaction = AppRuntime.Service.Resolve<CYVIVO.Inventory.Transactions.TransactionController>().GetTransactions(invmove.OrderType).FirstOrDefault();

            // The move always has one detail, line "1". It copies the source onhand's item, lot,
            // location, LPN, owner, project, task, state and extended properties, plus a snapshot
            // of its available quantity.
            InventoryMoveDetail invMoveDtl = new InventoryMoveDetail();
            invMoveDtl.GenerateId();
            invMoveDtl.LineNo = "1";
            invMoveDtl.InvState = InvState.Create;
            invMoveDtl.ItemId = lotLpnOnhand.ItemId;
            invMoveDtl.Lot = lotLpnOnhand.Lot;
            invMoveDtl.SourceLocationId = lotLpnOnhand.StorageLocationId;
            invMoveDtl.SourceLpn = lotLpnOnhand.Lpn;
            invMoveDtl.AvailableQty = lotLpnOnhand.AvailableQty;
            invMoveDtl.StorerCode = lotLpnOnhand.StorerCode;
            invMoveDtl.ProjectNo = lotLpnOnhand.ProjectNo;
            invMoveDtl.TaskNo = lotLpnOnhand.TaskNo;
            invMoveDtl.OnhandState = lotLpnOnhand.State;
            invMoveDtl.ItemExtProp = lotLpnOnhand.ItemExtProp;
            invMoveDtl.ItemExtPropName = lotLpnOnhand.ItemExtPropName;
            invMoveDtl.LotLpnOnhandId = lotLpnOnhand.Id;
            invMoveDtl.Qty = data.Qty;
            // The target location is read from locDic by code. This relies on SubmitMoveData
            // having added that code.
            invMoveDtl.TargetLocationId = locDic[data.TargetLocCode].Id;
            invMoveDtl.TargetLpn = data.TargetLpn;
            invMoveDtl.InventoryMoveId = invmove.Id;
            invmove.InventoryMoveDetailList.Add(invMoveDtl);
            // Serial rows are written only when barcodes were sent and the item is
            // location-tracked, which is the same case the serial checks in SubmitMoveData
            // covered.
            if (data.BarcodeList.Count > 0 && itemStockData != null && itemStockData.IsSerialNumber.HasValue && itemStockData.IsSerialNumber.Value && itemStockData.SerialModel == SerialModel.Location)
            {
                // Makes one move-serial row per lowest label, linked to the header and the single
                // detail. p.ItemId.Value throws if a label has no item Id.
                var invMoveSnList = lowLabels.Select(p => new InventoryMoveSn 
                { 
                    LineNo = invMoveDtl.LineNo,
                   PackageNo= p.PackageNo,
                   SN = p.No, 
                   Qty = p.Qty, 
                   SourceType = CYVIVO.Inventory.Task.SourceType.手持, 
                   ItemId = p.ItemId.Value, 
                   InventoryMoveId = invmove.Id, 
                   InventoryMoveDetailId = invMoveDtl.Id 
                }).ToList();
                EntityList<InventoryMoveSn> entityList = new EntityList<InventoryMoveSn>();
                entityList.AddRange(invMoveSnList.Distinct().ToList());
                invmove.InventoryMoveSnList.AddRange(entityList);
                // Marks the lowest labels as being moved to the target location and LPN. This runs
                // in the same transaction as the save below.
                labelSnCtr.UpdatePackingLabelSns(lowLabels.Select(p => p.Id).ToList(), SNState.移动, null, locDic[data.TargetLocCode].Id, data.TargetLpn, true);
            }
            // One save writes the header together with its detail and serial lists.
            Domain.RepositoryFactory.Save(invmove);
            return invmove;
        }
    }
}
