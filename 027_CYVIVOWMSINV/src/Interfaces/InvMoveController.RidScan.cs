/*
 * Implements two warehouse-move operations of the inventory move controller. The first moves every
 * available lot/LPN on-hand record found in a source location to one target location. It validates
 * the stock, then inside one WMS transaction it builds a move bill with one detail line per
 * record, creates and finishes a labour task per line, posts the inventory transactions, saves the
 * bill and updates label and container (pile) locations. The second is the API behind scanning a
 * label for a move by RId. It checks the scanned packing label, expands it to its lowest-level
 * labels and hands them to a helper that shapes them into serial-number lines or lot lines for the
 * client.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq.Expressions;
using System.Linq;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.WMS.Inv;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Resources;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.INV.Adjust;
using CYVIVO.WMS.INV.Interfaces.Datas;
using CYVIVO.WMS.INV.Move;
using CYVIVO.WMS.WorkFlow;
using CYVIVO.WorkFlow.Base;
using CYVIVO.WMS.Interfaces;
using CYVIVO.WMS.Labels;

namespace CYVIVO.WMS.INV.Interfaces
{
    /// <summary>
    /// 仓库移动相关服务
    /// </summary>
    public partial class InvMoveController : DomainController, CYVIVO.EventMessages.WMS.Inv.IInvMove
    {
        #region 辅料按库位移动

        /// <summary>
        /// 辅料按库位移动
        /// </summary>
        /// <param name="data">SubmitLocMoveData</param>
        private void SubmitLocMoves(SubmitLocMoveData data)
        {
            var warehouseController = CYVIVO.AppRuntime.Service.Resolve<WarehouseController>();
            var invOnhandController = CYVIVO.AppRuntime.Service.Resolve<InvOnhandController>();
            var inventoryMoveController = CYVIVO.AppRuntime.Service.Resolve<InventoryMoveController>();
            var taskController = CYVIVO.AppRuntime.Service.Resolve<TaskController>();
            var invTransactionController = CYVIVO.AppRuntime.Service.Resolve<InvTransactionController>();
            var itemExtController = CYVIVO.AppRuntime.Service.Resolve<ItemExtController>();


            // Storage location and item are eager-loaded so they arrive together with each on-hand
            // record.
            var eagerOptions = new EagerLoadOptions();
            eagerOptions.LoadWith(BaseOnhand.StorageLocationProperty);
            eagerOptions.LoadWith(BaseOnhand.ItemProperty);
            
            //校验--合格+可用，库位不冻结且非物理
            var onhandList = invOnhandController.GetLotLpnOnhands(data.WarehouseId, q =>
            {
                // Only stock in locations that are in Normal state and not frozen is taken. The
                // source code is matched as a substring of the location code or name, so every
                // such location whose code or name contains the text contributes its stock.
                q.Join<StorageLocation>((a, b) => a.StorageLocationId == b.Id && b.State == StorageLocationState.Normal
                        && b.IsFrozen == false &&
                        (b.Code.Contains(data.SourceLocCode) || b.Name.Contains(data.SourceLocCode)));
            }, queryCount: true, eagerLoadOptions: eagerOptions);
            // If nothing usable matched, the move is refused before any transaction starts.
            if (onhandList.Count == 0)
            {
                throw new ValidationException("库位库存不存在或不可用".L10N());
            }

            // All of the location's stock must be free. A single record whose allotted plus
            // freezing quantity is above zero blocks the move of every record.
            if (onhandList.Any(p => p.AllottedQty + p.FreezingQty > 0))
            {
                throw new ValidationException("库位[{0}]库存已分配或冻结".L10nFormat(data.SourceLocCode));
            }
            
            // In the same way, one record still in UnChecked state rejects the whole move.
            var ns = onhandList.Any(p => p.State == OnhandState.UnChecked);
            if (ns)
                throw new ValidationException("库位[{0}]存在未质检库存".L10nFormat(data.SourceLocCode));

            // Unlike the on-hand query, these locations are matched by exact code against the
            // source and target codes.
            var Qstoraglocations = Query<StorageLocation>().Where(s => s.Code == data.SourceLocCode || s.Code == data.TargetLocCode).ToList();

            // When the same-ERP setting is on, the matched locations must share one ERP warehouse.
            // For example, ERP warehouse ids {5, 5} pass, while {5, 7} give a distinct count of 2
            // and throw.
            if (CYVIVO.AppRuntime.Service.Resolve<IInvMove>().GetInvMoveIsSameErp())
            {
                var newCount = Qstoraglocations.Select(p => p.ErpWarehouseId).Distinct().Count();
                if (newCount > 1)
                    throw new ValidationException("库存移动必须是同一仓库间不同库位移动".L10N());
            }

            //批量加载库存下的序列号
            var onholdIdList = onhandList.Select(p => p.Id).ToList();
            // Labels for all on-hand ids are loaded up front, with the id list split into chunks
            // for the Contains query. They are then grouped by on-hand id so each loop pass can
            // look up its own labels directly.
            var serialNumberList = onholdIdList.SplitContains(ids =>
            {
                return Query<ItemLabelOnhand>().Where(p => ids.Contains(p.LotLpnOnhandId)).ToList();
            });
            var serialNumberDic = serialNumberList
                .GroupBy(p => p.LotLpnOnhandId).ToDictionary(p => p.Key, s => s.ToList());

            // Caches the target location by code. It is resolved and validated on the first pass
            // of the loop and reused by every later line.
            var locDic = new Dictionary<string, StorageLocation>();
            
            // Every task finished below is credited to the current identity alone.
            var taskFinishUser = new List<double>() { CYVIVO.AppRuntime.IdentityId };

            // The bill, tasks, inventory transactions, label updates and pile updates all run
            // inside this scope. If anything throws before Complete, none of it is committed.
            using (var tr = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                // One bill covers all moved records. Its line numbers run 1, 2, 3 and so on, in
                // on-hand order.
                InventoryMove bill = CreateBill(data.WarehouseId);
                int lineNo = 1;

                //记录调整的BT集合
                var transList = new List<InvCollectData>();
                var taskFinishDatas = new List<TaskFinishData>();
                // Item stock data is fetched once for the distinct items and keyed by item id.
                // Items without an entry skip the location serial-number validation below.
                var erpItemExtItemDic = itemExtController.GetItemStockData(onhandList.Select(p => p.ItemId).Distinct().ToList()).ToDictionary(p => p.ItemId);
                foreach (var item in onhandList)
                {
                    // A fresh dictionary is created for each record, so each task receives only
                    // this line's stock transfer, keyed by the detail id.
                    var stockTransDic = new Dictionary<double, StockTrans>();

                    //为目标库位赋值
                    if (!locDic.ContainsKey(data.TargetLocCode))
                    {
                        StorageLocation targetLocation = warehouseController.GetEffectiveLocation(data.WarehouseId, data.TargetLocCode);
                        //校验库位是否存在
                        warehouseController.ValidateTargetLocationNotNull(targetLocation, data.TargetLocCode);
                        locDic.Add(data.TargetLocCode, targetLocation);
                    }

                    // Each detail keeps the record's LPN and points at the cached target location.
                    InventoryMoveDetail billDtl = CreateBillDtl(item, locDic[data.TargetLocCode].Id, item.Lpn);
                    billDtl.LineNo = lineNo.ToString();
                    lineNo++;
                    bill.InventoryMoveDetailList.Add(billDtl);

                    //如果原来是位置跟踪,只能移动到同一个库区，并且需要进行序列号校验
                    if (item.StorageLocationId > 0 && erpItemExtItemDic.ContainsKey(item.ItemId))
                    {
                        // Only records that have a source location and item stock data are
                        // validated against this bill and line.
                        ValitationLocationSn(erpItemExtItemDic[item.ItemId], item.StorageLocationId, bill, billDtl, item);
                    }

                    var transData = inventoryMoveController.GetTransData(bill, billDtl);

                    // The whole on-hand quantity moves, with LPN and on-hand state unchanged; only
                    // the location differs.
                    var stocktrans = new StockTrans
                    {
                        FromLpn = item.Lpn,
                        FromLocationId = item.StorageLocationId,
                        FromOnhandState = item.State,
                        ToLpn = item.Lpn,
                        ToLocationId = locDic[data.TargetLocCode].Id,
                        ToOnhandState = item.State,
                        Qty = item.Qty,
                    };
                    // These entries are collected here and posted together after the loop, with
                    // state validation switched off.
                    var invData = new InvCollectData
                    {
                        item = billDtl.Item,
                        lot = billDtl.Lot,
                        stockTrans = stocktrans,
                        baseTransactionData = transData,
                        isValidateState = false,
                        ItemExtProp = billDtl.ItemExtProp,
                        ItemExtPropName = billDtl.ItemExtPropName
                    };
                    transList.Add(invData);



                    //劳动统计
                    stockTransDic.Add(billDtl.Id, stocktrans);
                    // The task is created as a Move for this line and carries the same item, lot
                    // and extended properties as the detail.
                    var taskData = inventoryMoveController.CreateTransactionData(bill, billDtl);
                    taskData.operationType = OperationType.Move;
                    taskData.StockTransList = stockTransDic;

                    taskData.Item = billDtl.Item;
                    taskData.Lot = billDtl.Lot;
                    taskData.ItemExtProp = billDtl.ItemExtProp;
                    taskData.ItemExtPropName = billDtl.ItemExtPropName;
                    taskController.CreateTask(taskData);
                    // The finish data reuses the same StockTrans and uses the detail id as both
                    // bill line and task source, matching the task just created from this line.
                    taskFinishDatas.Add(new TaskFinishData()
                    {
                        OrderType = bill.OrderType,
                        EmployeeIdList = taskFinishUser,
                        BillDtlId = billDtl.Id,
                        TaskSourceId = billDtl.Id,
                        LotId = billDtl.LotId,
                        StockTrans = stocktrans
                    });

                    //更新标签中间表的库位信息
                    List<ItemLabelOnhand> labels;
                    // Only records that have labels get their label rows moved to the target
                    // location.
                    if (serialNumberDic.TryGetValue(item.Id, out labels))
                    {
                        List<string> noList = labels.Select(p => p.No).ToList();
                        UpdateItemLabelLocation(noList, locDic[data.TargetLocCode].Id);
                    }
                }
                // All tasks are finished in one call and all inventory transactions are posted in
                // one call, after which the bill and its details are saved.
                if (taskFinishDatas.Count > 0)
                    taskController.FinishTask(taskFinishDatas);
                invTransactionController.InvTransaction(transList);
                
                CYVIVO.Domain.RepositoryFactory.Save(bill);

                //更新已经移动的容器与表面库位的对应关系
                var containerNos = onhandList.Where(p => p.Lpn.IsNotEmpty()).Select(p => p.Lpn).Distinct().ToList();
                // The distinct non-empty LPNs of the moved records have their pile link updated
                // with the bill number.
                AppRuntime.Service.Resolve<CYVIVO.Inventory.Piles.PileController>().UpdatePiles(containerNos, bill.No);
                // Commits everything done in the scope.
                tr.Complete();
            }
        }

        #endregion
        #region Rid扫描

        /// <summary>
        /// Builds the scan result from the label and its lowest-level labels. The first label's
        /// item decides the mode. Serial-numbered items give SNLines grouped from the labels'
        /// serial-number location data. Other items give BasketLots grouped by item code, lot and
        /// extended properties, plus one BasketLotSns entry per label.
        /// </summary>
        private RidScanSnReturnData GetRidScanSnReturnData(PackingLabelEx packingLabel,List<LabelEagerData> lowestLabels,double warehouseId,string locCode)
        {
            var rst = new RidScanSnReturnData()
            {
                Sn = packingLabel.No,
            };
            rst.IsMix = packingLabel.IsMixPacking;
            var labelSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();
            var warehouseController = AppRuntime.Service.Resolve<WarehouseController>();
            var itemExtController = CYVIVO.AppRuntime.Service.Resolve<ItemExtController>();
            var items = AppRuntime.Service.Resolve<CYVIVO.Items.ItemController>();

            var labelSns = new List<LabelSnLocationData>();
            var locDic = new Dictionary<double, StorageLocation>();
            var isSer = false;
            var isLocation = false;
            var i = 1;
            //按照收货的逻辑来处理

            #region  收货逻辑
            var itemids = lowestLabels.Where(p => p.ItemId > 0).Select(p => p.ItemId.Value).ToList();
            var itemHDs = items.GetItemList(itemids).ToDictionary(p => p.Id);
            // RidMoveScan has already rejected labels without an item, so the first label's ItemId
            // has a value. The mode chosen for all labels follows this one item.
            var itemid = (double)lowestLabels.First().ItemId;
            var tOitem = itemExtController.GetItemStockData(itemid);
            if (itemExtController.CheckIsSerialNumber(tOitem))
            {
                isSer = true;
                // Serial-number location data is loaded for the numbers of all lowest labels and
                // must pass the in-storage validation.
                labelSns = labelSnService.GetLabelSnLocationDatas(lowestLabels.Select(f=>f.No).ToList());
                labelSnService.ValidateLabelSnInStorage(labelSns);
                // For any serial model other than OuterD, a source location code is required, and
                // the lines carry no location.
                if (tOitem.SerialModel != SerialModel.OuterD)
                {
                    if (locCode.IsNullOrEmpty()) throw new ValidationException("非位置跟踪模式来源库位不能空".L10N());
                    //一次性获取出所有的库位信息
                    labelSns.GroupBy(p => new { p.ItemId, p.Lot, p.ItemExtPropName, p.SNState, p.StorerCode, p.ProjectNo, p.TaskNo }).ForEach(p =>
                    {
                        // Only the first entry's location in each group is tested with Check
                        // against locCode. Groups that fail are skipped without error.
                        if (!Check(p.First().StorageLocationId.Value, locCode)) return;
                       
                        //检查序列号物质的序列号状态
                        InvValidateService.ValidateSnOperate(tOitem, p.Key.SNState,
                                WMSProductModule.InventoryMove,
                                InventoryFormatter.GetInventoryItemLot(items, itemHDs[p.Key.ItemId], p.Key.Lot, p.Key.ItemExtPropName),
                                () => p.Key.SnDisplayValue(), () => InvValidateService.GetInOutReson(p.ToList(), AdjustType.SecoundAdjust));

                        // A group that reaches this point has passed ValidateSnOperate for
                        // InventoryMove, with the item/lot text and the reason built lazily. It
                        // yields one line without location, owner, project or task.
                        var saveOut = new RidIteamInStockSN()
                        {
                            Lots = p.Key.Lot,
                            ExtPropName = p.Key.ItemExtPropName,
                            Items = p.Key.ItemId,
                            SNState = p.Key.SNState,
                        };
                        rst.SNLines.Add(saveOut);
                    });
                }
                else
                {
                    // In OuterD mode, locations come from the serial numbers themselves rather
                    // than from locCode.
                    isLocation = true;
                    //一次性获取出所有的库位信息
                    var locIds = labelSns.Where(p => p.StorageLocationId > 0).Select(p => p.StorageLocationId.Value).ToList();
                    if (locIds.Any())
                    {
                        var locDyn = new EagerLoadOptions().LoadWithViewProperty();
                        // The locations are loaded in one call. Any single one whose
                        // IsAllowManualGrounding is false rejects the whole scan.
                        locDic = warehouseController.GetStorageLocations(locIds, locDyn).ToDictionary(p => p.Id);
                        if (locDic.Values.Any(p => p.IsAllowManualGrounding == false))
                            throw new ValidationException("序列号所在库位的库区不允许人工上架".L10N());
                    }
                    // Grouping here also includes location and LPN, so the same lot held in two
                    // locations gives two lines. Each line carries its location, owner, project
                    // and task.
                    labelSns.GroupBy(p => new { p.ItemId, p.Lot, p.ItemExtPropName, p.SNState, p.StorageLocationId, p.StorerCode, p.ProjectNo, p.TaskNo, p.Lpn }).ForEach(p =>
                    {
                        //检查序列号物质的序列号状态
                        InvValidateService.ValidateSnOperate(tOitem, p.Key.SNState,
                            WMSProductModule.InventoryMove,
                            InventoryFormatter.GetInventoryItemLot(items, itemHDs[p.Key.ItemId], p.Key.Lot, p.Key.ItemExtPropName),
                            () => p.Key.SnDisplayValue(), () => InvValidateService.GetInOutReson(p.ToList(), AdjustType.SecoundAdjust));
                        
                        var saveOut = new RidIteamInStockSN()
                        {
                            Lots = p.Key.Lot,
                            ExtPropName = p.Key.ItemExtPropName,
                            Items = p.Key.ItemId,
                            SNState = p.Key.SNState,
                            Location = p.Key.StorageLocationId,
                            Owner = p.Key.StorerCode,
                            Project = p.Key.ProjectNo,
                            Task = p.Key.TaskNo,
                        };
                        rst.SNLines.Add(saveOut);
                    });
                }
                // The red-card check on the scanned label runs only for serial-numbered items.
                AppRuntime.Service.Resolve<IFPackingLabelController>().ValidRedCard(packingLabel);

                
            }
            else //批号，维度请见，此场景收货过滤掉零数量
            {
                // For non-serial items, one BasketLots entry is added per distinct item code, lot
                // and extended-property combination. For example, three labels of one item, two
                // with lot A and one with lot B, give two entries.
                lowestLabels.GroupBy(p => new { p.ItemCode, p.Lot, p.ItemExtProp, p.ItemExtPropName }).ForEach(p =>
                    {
                        var saveOut = new RidIteamLots()
                        {
                            ItemCode = p.Key.ItemCode,
                            BatchNumber = p.Key.Lot,
                            AttributeCode = p.Key.ItemExtProp,
                            AttrGroup = p.Key.ItemExtPropName
                        };
                        rst.BasketLots.Add(saveOut);
                    });
            }
            #endregion
            
            var isSameErp = AppRuntime.Service.Resolve<IInvMove>().GetInvMoveIsSameErp();

            lowestLabels.ForEach(p =>
        {
            var useQty = p.Qty;
            string showQty;
            if (isSameErp == false)
            {
                showQty = useQty.ToString("0.##");
            }
            else
            {
                showQty = p.Qty.ToString("0.######");
            }
            // Serial-numbered items add nothing per label here.
            if (isSer)
            {
                //序列号无需校验
            }
            else
            {
                // The quantity is formatted with up to six decimals and trailing zeros dropped;
                // for example, 2.5 becomes "2.5" and 3 becomes "3".
                rst.BasketLotSns.Add(new RidBasketLotSn
                {
                    Sn = p.No,
                    ItemCode = p.ItemCode,
                    BatchNumber = p.Lot,
                    AttributeCode = p.ItemExtProp,
                    AttrGroup = p.ItemExtPropName,
                    Qty = useQty.ToString("0.######")
                });
            }
            // For InnerD serial items both lists are emptied, so the result carries only the label
            // number and the mix flag.
            if (tOitem != null && isSer && tOitem.SerialModel == SerialModel.InnerD)
            {
                rst.BasketLotSns.Clear();
                rst.SNLines.Clear();
            }
        });

            return rst;
        }


        /// <summary>
        /// API entry point for scanning a label in a move by RId. It validates the label, expands
        /// it and returns the grouped lines built by GetRidScanSnReturnData.
        /// </summary>
        [Api.ApiService("按RId移动:扫描标签")]
        [return: Api.ApiReturn("按RId移动：扫描标签。参数类型：RidScanSnReturnData")]
        public virtual RidScanSnReturnData RidMoveScan([Api.ApiParameter("仓库")] double warehouseId, [Api.ApiParameter("扫描的标签")] string no, [Api.ApiParameter("来源库位")] string locCode, [Api.ApiParameter("自动解绑")] bool isAutoUnBind)
        {
            var packingLabelService = AppRuntime.Service.Resolve<PackingLabelExService>();
            // The label is loaded with its view properties. A missing label, a non-positive
            // quantity, or a parent package without auto-unbind each reject the scan.
            var packingLabel = packingLabelService.GetPackingLabel(no,false, new EagerLoadOptions().LoadWithViewProperty());
            if (packingLabel == null)
            {
                throw new ValidationException("标签不存在或已作废".L10N());
            }
            if (packingLabel.Qty <= 0)
            {
                throw new ValidationException("标签条码:[{0}]数量必须大于零".L10nFormat(no));
            }
            if (packingLabel.PackageNo.IsNotEmpty()&&isAutoUnBind==false)
            {
                throw new ValidationException("未启用自动解绑,标签条码不能有上级标签".L10N());
            }
            this.ValidationItemLabelQty(no, packingLabel.Qty);

            List<LabelEagerData> lowestLabels = packingLabelService.GetLowestLabelEagerDatas(no);
            // With auto-unbind on a label that has a parent, only the scanned label itself is kept
            // from its lowest-level labels. A nested label whose lowest levels are other labels
            // therefore leaves the list empty and fails the next check.
            if (isAutoUnBind && packingLabel.PackageNo.IsNotEmpty())
                lowestLabels = lowestLabels.Where(p => p.No == no).ToList();
            if (lowestLabels.Count == 0)
            {
                throw new ValidationException("最下级标签不存在".L10N());
            }

            // Every lowest label must name an item, because the helper reads the first label's
            // ItemId and groups by item.
            if (lowestLabels.Any(p => !p.ItemId.HasValue))
            {
                throw new ValidationException("最下级标签不能是空标签".L10N());
            }
            
            double? targetLocationId = null;
            // locCode is optional. When it is given, it must resolve to an effective location in
            // the warehouse; the resolved id is used only for this check.
            if (locCode.IsNotEmpty())
            {
                var warehouseController = AppRuntime.Service.Resolve<WarehouseController>();
                var curLocation = warehouseController.GetEffectiveLocation(warehouseId, locCode);
                targetLocationId = curLocation?.Id;
                if (targetLocationId == null) throw new ValidationException("{0}不是有效库位".L10nFormat(locCode));
            }
            
            // locCode is passed on to the helper, where serial items in any model other than
            // OuterD require it.
            var rst = GetRidScanSnReturnData(packingLabel, lowestLabels, warehouseId, locCode);
            return rst;
        }

        #endregion
    }

}
