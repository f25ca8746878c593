/*
 * Supports moving already-picked shipping stock onto another LPN at the same target location, and
 * the handheld lookups around that step and around picking by LPN. Assign rows on a shipping order
 * are cloned under a new "D"-numbered id, and an inventory collect record is built that moves
 * quantity between LPNs while keeping it allotted. Submitted LPNs and scanned lowest-level labels
 * are checked against pile, box, serial-number and assign-row state before anything is posted. The
 * public methods resolve controllers and services per call and build response objects from the
 * shipping order, its assign rows, on-hand rows, package rules and pick tasks.
 */
using CYVIVO.Api;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Core.Enums;
using CYVIVO.EventMessages.WMS.Shipment;
using CYVIVO.Log;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Piles;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Packages.Boxs;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Shipment.Interfaces.Data;
using CYVIVO.WMS.Shipment.Interfaces;
using CYVIVO.WMS.Labels;
using Newtonsoft.Json;
using CYVIVO.Packages.Packages;
using CYVIVO.Packages;
using CYVIVO.Domain;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    /// <summary>
    /// 发货服务
    /// </summary>
    public partial class ShipmentController : DomainController, IShipmentService
    {
        /// <summary>
        /// Fills newAssign from assign so the copy points at the same item, lot, locations, pick
        /// data and shipping order detail. TargetLpn, quantities and Remark are not set here and
        /// are left to the caller.
        /// </summary>
        private void SetPickAfterDiskNewAssignData(ShippingOrder so, ShippingOrderAssign assign, ShippingOrderAssign newAssign)
        {
            newAssign.GenerateId();
            // Takes the digits after the first character of every existing AssignId and keeps the
            // largest, so every id must be one letter followed by digits. For example, existing
            // "D3" and "A7" give 7, and the new id becomes "D8". An order with no assign rows
            // yields "D1".
            var maxAssignId = so.ShippingOrderAssignList.Count > 0 ? so.ShippingOrderAssignList.Max(c => int.Parse(c.AssignId.Substring(1, c.AssignId.Length - 1))) : 0;
            newAssign.AssignId = "D" + (++maxAssignId).ToString().Trim();
            newAssign.AssignDate = assign.AssignDate;
            newAssign.AssignerId = assign.AssignerId;
            newAssign.IsConfirm = assign.IsConfirm;
            newAssign.IsManual = assign.IsManual;
            newAssign.IsPicking = assign.IsPicking;
            newAssign.ItemId = assign.ItemId;
            newAssign.LotId = assign.LotId;
            newAssign.SourceStorageLocationId = assign.SourceStorageLocationId;
            newAssign.Lpn = assign.Lpn;
            newAssign.LotLpnOnhandId = assign.LotLpnOnhandId;
            newAssign.PickerId = assign.PickerId;
            newAssign.PickingDate = assign.PickingDate;
            newAssign.PickingLotId = assign.PickingLotId;
            newAssign.PickingLotLpnOnhandId = assign.PickingLotLpnOnhandId;
            newAssign.PickingLpn = assign.PickingLpn;
            newAssign.PickingStorageLocationId = assign.PickingStorageLocationId;
            newAssign.ShipperId = assign.ShipperId;
            newAssign.ShippingDate = assign.ShippingDate;
            newAssign.TargetStorageLocationId = assign.TargetStorageLocationId;
            newAssign.ShippingOrderDetailId = assign.ShippingOrderDetailId;
            // The order id comes from so rather than from assign, which binds the copy to the
            // order being saved.
            newAssign.ShippingOrderId = so.Id;
            newAssign.ItemExtPropName = assign.ItemExtPropName;
            newAssign.ItemExtProp = assign.ItemExtProp;
            newAssign.FEvtatroYxqx = assign.FEvtatroYxqx;
            newAssign.FEvtatroZczh1 = assign.FEvtatroZczh1;
        }
        /// <summary>
        /// Only builds the InvCollectData request and does not post it. The caller passes it on to
        /// inventory processing.
        /// </summary>
        private InvCollectData PickingAfterDiskInvTransaction(ShippingOrder shippingOrder, ShippingOrderDetail shippingOrderDetail, ShippingOrderAssign shippingOrderAssign, string employeeNo, string lpn, decimal qty)
        {
            var curStockTrans = new StockTrans();
            // Source and target location are both the assign's TargetStorageLocationId, so only
            // the LPN changes, from TargetLpn to the lpn argument. TargetStorageLocationId must
            // have a value, and PickingLotLpnOnhand must be loaded, or these reads throw.
            curStockTrans.FromLocationId = shippingOrderAssign.TargetStorageLocationId.Value;
            curStockTrans.FromLpn = shippingOrderAssign.TargetLpn;
            curStockTrans.FromOnhandState = shippingOrderAssign.PickingLotLpnOnhand.State;
            curStockTrans.ToLocationId = shippingOrderAssign.TargetStorageLocationId.Value;
            curStockTrans.ToLpn = lpn;
            curStockTrans.Qty = qty;



            InvTransactionData invTransactionData = new InvTransactionData();
            invTransactionData.BillNo = shippingOrder.No;
            invTransactionData.BillId = shippingOrder.Id;
            invTransactionData.BillDetailNo = shippingOrderDetail.LineNo;
            invTransactionData.BillDetailId = shippingOrderDetail.Id;
            invTransactionData.EmployeeNo = employeeNo;
            invTransactionData.Remark = shippingOrderAssign.Remark;
            invTransactionData.SourceBillId = shippingOrder.SourceKey;
            invTransactionData.SourceBillDtlId = shippingOrderDetail.SourceKey;
            invTransactionData.OrderType = shippingOrder.OrderType;
            // Recorded as an on-hand update rather than a shipment, because stock stays in the
            // warehouse and only changes LPN.
            invTransactionData.TransactionType = TransactionType.UpdateOnhand;
            invTransactionData.TransactionId = shippingOrder.TransactionId;
            invTransactionData.SupplierId = shippingOrder.SupplierId;
            invTransactionData.CustomerId = shippingOrder.CustomerId;
            invTransactionData.EnterpriseId = shippingOrder.EnterpriseId;
            // Storer, project and task numbers follow the picked on-hand row, so the moved stock
            // keeps those attributes.
            invTransactionData.StorerCode = shippingOrderAssign.PickingLotLpnOnhand.StorerCode;
            invTransactionData.ProjectNo = shippingOrderAssign.PickingLotLpnOnhand.ProjectNo;
            invTransactionData.TaskNo = shippingOrderAssign.PickingLotLpnOnhand.TaskNo;
            invTransactionData.OrderNo = shippingOrderDetail.OrderNo;
            invTransactionData.SpecialTransMark = SpecialTransMark.Confirmed;
            // Purchase quantity and unit are copied only for purchase orders. ConvertFigre falls
            // back to 0 when the detail has no linked purchase order detail.
            if (shippingOrder.OrderType == OrderType.PurchaseOrder)//目前仅采购单需要转换
            {
                invTransactionData.PurchaseQty = shippingOrderDetail.PurchaseShippingQty;
                invTransactionData.PurchaseUnit = shippingOrderDetail.PurchaseUnit;
                invTransactionData.ConvertFigre = shippingOrderDetail.PurchaseOrderDetailId.HasValue ? shippingOrderDetail.PurchaseOrderDetail.ConvertFigre : 0M;
            }


            // Both allotted flags are true, so the quantity is taken from allotted stock and lands
            // as allotted stock, staying reserved for the order. isValidateState false turns off
            // the on-hand state check for this move.
            var curInvCollectData = new InvCollectData()
            {
                item = shippingOrderAssign.Item,
                lot = shippingOrderAssign.PickingLot,
                stockTrans = curStockTrans,
                baseTransactionData = invTransactionData,
                isFromAllottedQty = true,
                isToAllottedQty = true,
                isValidateState = false,
                BusinessType = BusinessType.ShippingOrderDetail,
                ItemExtProp = shippingOrderDetail.ItemExtProp,
                ItemExtPropName = shippingOrderDetail.ItemExtPropName,
                IsIgnoreItemExtProp = shippingOrderDetail.IsIgnoreItemExtProp
            };

            return curInvCollectData;
        }

        /// <summary>
        /// Runs one of two checks. An existing pile is validated by PileController, and if it is
        /// Occupied the order must still hold picked but unshipped quantity on that LPN. Without a
        /// pile, the LPN is looked up as a turnover box, which must be Idle if found. An LPN that
        /// is neither a pile nor a box passes.
        /// </summary>
        private void ValidateSubmitLpnData(Pile pile, string lpn, ShippingOrder so)
        {
            var pileService = this.Resolve<PileController>();
            if (pile != null)
            {
                pileService.ValidatePileState(pile);
                if (pile.PileState == BoxState.Occupied)
                {
                    // A row qualifies only if it is picked, targets this LPN and has PickingQty
                    // minus ShippingQty above zero, with nulls counted as 0.
                    var curAssign = so.ShippingOrderAssignList.FirstOrDefault(p => p.TargetLpn == lpn && p.IsPicking
                                    && p.PickingQty.GetValueOrDefault() - p.ShippingQty.GetValueOrDefault() > 0M);
                    if (curAssign == null)
                    {
                        throw new ValidationException("LPN:[{0}]不存在已拣货没有全部发货完成的订单分配行".L10nFormat(lpn));
                    }
                }
            }
            else
            {
                var curBox = this.Resolve<BoxController>().GetTurnoverBox(lpn);
                if (curBox != null && curBox.State != BoxState.Idle)
                {
                    throw new ValidationException("LPN:[{0}]不是闲置状态".L10nFormat(lpn));
                }
            }
        }

        /// <summary>
        /// Returns the label data for the scanned lowest-level labels after checking items, serial
        /// numbers, assign rows, the target location and the quantity. Empty or null input returns
        /// an empty list before any lookup.
        /// </summary>
        private List<LabelBaseDataExt> ValidateSubmitLowLabelData(List<PickingLpnSnData> snDatas, ShippingOrder so, List<double> assingIds,
                                    EntityList<ShippingOrderSn> soSnList)
        {
            if (snDatas == null || !snDatas.Any())
            {
                return new List<LabelBaseDataExt>();
            }
            // Distinct removes repeated scans, because ToDictionary throws on duplicate keys.
            var lowLabels = snDatas.Select(p => p.Sn).Distinct().ToDictionary(p => p, p => p);
            var labelDatas = this.Resolve<PackingLabelExService>().GetLabelBaseDataExts(lowLabels.Keys.ToList(), false);
            if (!labelDatas.Any())
            {
                throw new ValidationException("最下级条码不存在或已作废".L10N());
            }

            // Every returned label must carry an item.
            if (labelDatas.Any(f => !f.ItemId.HasValue))
            {
                throw new ValidationException("最下级条码不能是空标签");
            }

            // Only scans flagged IsSerialNumber are compared against the order's serial list
            // below.
            var snDatasSn = snDatas.Where(p => p.IsSerialNumber).Select(p => p.Sn).Distinct().ToList();
            var itemIds = labelDatas.Select(p => p.ItemId.Value).Distinct().ToList();
            EntityList<ItemStockData> itemDatas = this.Resolve<ItemExtController>().GetItemStockData(itemIds);
            // The serial check runs only when at least one scanned item is serial-managed. Then
            // each flagged scan must appear in soSnList before ValidateShippingOrderSns checks the
            // labels further.
            if (itemDatas.Count > 0 && itemDatas.Any(f => f.IsSerialNumber.GetValueOrDefault()))
            {
                var soSns = soSnList.Select(p => p.SN).Distinct().ToList();
                if (snDatasSn.Any(p => !soSns.Contains(p)))
                {
                    throw new ValidationException("最下级条码有不存在发运单号:[{0}]的序列号页签的数据".L10nFormat(so.No));
                }
                ValidateShippingOrderSns(soSnList.ToList(), lowLabels, so.No);
            }

            // The assign rows are reloaded by id, so quantities come from storage rather than from
            // the order object passed in.
            var assList = this.Resolve<ShippingOrderService>().GetShippingOrderAssignByIds(assingIds);
            if (!assList.Any())
            {
                throw new ValidationException("发运单号:[{0}]的订单分配行不存在".L10nFormat(so.No));
            }

            // Rows without a target location are ignored. Two or more distinct target locations
            // are rejected because the labels can go to only one place.
            var locIds = assList.Where(p => p.TargetStorageLocationId.HasValue).Select(p => p.TargetStorageLocationId.Value).Distinct().ToList();
            if (locIds.Count > 1)
            {
                throw new ValidationException("发运单号:[{0}]的订单分配行存在多个目标库位".L10nFormat(so.No));
            }

            // Scanned quantity may not exceed what is picked but not yet shipped. For example,
            // labels 5 + 3 = 8 against rows (10 − 4) + (2 − 2) = 6 throws, since 8 > 6.
            var labelsQty = labelDatas.Sum(p => p.Qty);
            var assQty = assList.Sum(t => t.PickingQty.GetValueOrDefault() - t.ShippingQty.GetValueOrDefault());
            if (labelsQty > assQty)
            {
                throw new ValidationException("本此扫描的数量:[{0}]大于订单分配行(拣货数-发货数):[{1}]".L10nFormat(labelsQty, assQty));
            }
            return labelDatas.ToList();
        }

        /// <summary>
        /// 拣货后码盘：获取单据数据
        /// </summary>
        /// <param name="lpn">扫描的lpn</param>
        /// <returns>返回符合要求的订单分配行数据：LpnAndSoData</returns>
        [ApiService("拣货后码盘：获取单据数据")]
        [return: ApiReturn("返回符合要求的订单分配行数据：LpnAndSoData")]
        public virtual LpnAndSoData GetSoOrderDataByLpn(
            [ApiParameter("扫描的lpn")] string lpn,
            [ApiParameter("发运订单号")] string OrderNo)
        {
            LpnAndSoData LpnAndSoData = new LpnAndSoData();
            var Pile = this.Resolve<PileController>().GetPile(lpn);
            if (Pile == null)
            {
                throw new ValidationException("LPN[{0}]不存在或者无库存".L10nFormat(lpn));
            }
            // The LPN needs on-hand rows with allotted quantity. The first row's
            // StorageLocationCode is taken as the LPN's location.
            EntityList<LotLpnOnhand> curLotLpnOnHands = this.Resolve<InvOnhandController>().GetLotLpnOnHandsByAllottedQty(new List<string>() { lpn });
            if(curLotLpnOnHands.Count==0)
            {
                throw new ValidationException("LPN不存在或者无库存".L10nFormat(OrderNo,lpn));
            }
            LotLpnOnhand LpnHandDatas = curLotLpnOnHands.FirstOrDefault();
            var so = this.Resolve<ShippingOrderService>().GetSoAssignsBySoNo(OrderNo, new EagerLoadOptions().LoadWithViewProperty());
            // Keeps the order's assign rows that are picked onto this LPN and still have unshipped
            // quantity.
            var pickList = so.Where(p => p.TargetLpn == lpn && p.IsPicking && p.PickingQty.GetValueOrDefault() - p.ShippingQty.GetValueOrDefault() > 0M).ToList();
            if (pickList.Count == 0)
            {
                throw new ValidationException("发运订单[{0}]不存在目标LPN为[{1}]且已拣货未发货的分配明细".L10nFormat(OrderNo, lpn));
            }
            // Passes if at least one kept row targets the LPN's current location. All kept rows
            // are returned, including any at other locations.
            if (pickList.All(p => p.TargetLocCode != LpnHandDatas.StorageLocationCode))
            {
                throw new ValidationException("发运订单[{0}]不存在LPN为[{1}]所在库位的分配明细".L10nFormat(OrderNo, lpn));
            }
            LpnAndSoData.Lpn = Pile.Code;
            LpnAndSoData.Model = Pile.Model;
            LpnAndSoData.locationCode = LpnHandDatas.StorageLocationCode;
            pickList.ForEach(p => {
               // Looks up package rules per row. PalletQty is the Qty of the first Pallet-unit
               // rule, or 0 when there is none.
               var Configs= this.Resolve<PackageController>().GetItemPackageRuleDetailsByItemId(p.ItemId);
                var palletCount= Configs.FirstOrDefault(f => f.PackageUnitType == PackageUnitType.Pallet)?.Qty;
                DeliverySoAssignData data = new DeliverySoAssignData()
                {
                    ItemId = p.ItemId,
                    ItemName = p.ItemName,
                    ItemCode = p.ItemCode,
                    ItemExtProp = p.ItemExtPropName,
                    ItemUnitName = p.ItemUnitName,
                    AssignId = p.AssignId,
                    SoAssignId=p.Id,
                    PickingQty = p.PickingQty.GetValueOrDefault(),
                    ShippingQty = p.ShippingQty.GetValueOrDefault(),
                    LotCode=p.LotCode,
                    PalletQty= palletCount.GetValueOrDefault()
                };
                LpnAndSoData.DeliverySoAssignDatas.Add(data);
            });
            return LpnAndSoData;
        }

        /// <summary>
        /// 校验是否为标签
        /// </summary>
        /// <param name="keyWord">扫描识别</param>
        /// <returns>返回是否为标签</returns>
        [ApiService("校验是否为标签")]
        [return: ApiReturn("返回是否为标签")]
        public virtual bool CheckLabelForPickUp(
            [ApiParameter("仓库Id")] double warehouseId,
            [ApiParameter("扫描识别")] string keyWord)
        {
            // Any positive count from CheckLabelExists counts as a label, and zero or less does
            // not.
            var isLabel = this.Resolve<PackingLabelExService>().CheckLabelExists( keyWord);
            if (isLabel > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        
        }
        /// <summary>
        /// 立库拣货：扫描LPN
        /// </summary>
        [ApiService("立库拣货：扫描LPN")]
        public virtual WholeBillPickData GetPickUpDataByLpnOnShip(
            [ApiParameter("仓库ID")] double warehouseId,
            [ApiParameter("lpn")] string lpn)
        {
            var data = new WholeBillPickData();
            // Selects pick tasks in the warehouse whose suggested source LPN matches. Waiting
            // tasks match for anyone, but executing or paused tasks match only when held by the
            // current identity.
            var task = this.Resolve<TaskController>().GetTaskManagements(OperationType.Pick, warehouseId, q => 
            { 
                q.Where(p=>p.SuggestFromLpn == lpn); 
                q.Where(p => p.State == TaskState.WaitExecute ||
                            (p.State == TaskState.Execute && p.GetById == AppRuntime.IdentityId)||
                            (p.State == TaskState.Pause && p.GetById == AppRuntime.IdentityId));
            });
            if (task.Count == 0)
            {
                throw new ValidationException("Lpn:[{0}]没有对应的拣货任务".L10nFormat(lpn));
            }
            // Only the first task's BillNo decides which shipping order is loaded for the header
            // fields.
            var curTask = task.FirstOrDefault();
            var so = this.Resolve<ShippingOrderService>().GetShippingOrder(curTask.BillNo, new EagerLoadOptions().LoadWithViewProperty());
            if (so == null)
            {
                throw new ValidationException("发运单不存在".L10N());
            }
            // Customer orders show the customer name, and every other order type shows the
            // enterprise name.
            if (so.OrderType == OrderType.Customer)
            {
                data.CusInfo = so.CustomerName;
            }
            else if (so.OrderType == OrderType.StockTransferOrder || so.OrderType == OrderType.PurchaseOrder)
            {
                data.CusInfo = so.EnterpriseName;
            }
            else
            {
                data.CusInfo = so.EnterpriseName;
            }
            data.IsPickByPackage = so.IsPickByPackage;
            data.OrderNo = so.No;
            // If any matched task's order line already has imported serial numbers, the whole scan
            // is rejected.
            task.ForEach(p =>
            {
                var snCount = this.Resolve<ShippingOrderService>().GetShippingOrderSnListCount(p.BillId, p.SecondBillDtlNo);
                if (snCount > 0)
                {
                    throw new ValidationException("发运单已导入序列号".L10N());
                }
            });
            var Eload = new EagerLoadOptions();
            Eload.LoadWithViewProperty();
            if(data.IsPickByPackage)
            {
                // Package-level on-hand rows for this LPN and bill are listed only when the order
                // is picked by package. Each row needs Item and StorageLocation loaded.
                var curPackOnials = this.Resolve<PackingLabelExController>().GetPackingOnhandRptsByLpnAndNo(lpn, curTask.BillNo);
                curPackOnials.ForEach(p =>
                {
                    PackOnhandData packdata = new PackOnhandData()
                    {
                        ItemId = p.ItemId,
                        ItemCode = p.Item.Code,
                        ItemName = p.Item.Name,
                        ItemSpecificationModel = p.Item.SpecificationModel,
                        ItemManagerName = p.Item.ItemManagerName,
                        Qty = p.Qty,
                        PackageNo = p.PackageNo,
                        ItemUnitName = p.Item.UnitName,
                        LocCode=p.StorageLocation.Code
                    };
                    data.PackOnhandDatas.Add(packdata);
                });
            }
            if (task.Count <= 0)
            {
                return data;
            }
            // The matched tasks and the partly filled data go to SetWholePickTaskData to complete
            // the result.
            SetWholePickTaskData(warehouseId, task, data);
            return data;
        }
    }
}
