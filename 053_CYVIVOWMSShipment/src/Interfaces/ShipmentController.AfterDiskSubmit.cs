/*
 * Checks labels scanned during after-picking palletizing for a shipping order and commits the
 * submission. The scan-time helpers check a top-level label's lowest child labels against the
 * mixing rules and serial packaging. They then match serial numbers or quantities to picked
 * allocation lines and fill ScanDataOnAfterDisk with the matched rows. SubmitAfterDisk checks the
 * target pallet and the child labels, then works inside one transaction. There it splits each
 * selected allocation line into a new line aimed at the pallet, re-points serial rows and posts
 * inventory transactions. It also binds location-mode serials to the pallet, creates the pallet if
 * it is absent and refreshes the pallets involved.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Api;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Log;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Shipment.Trans;
using CYVIVO.WMS.Enums;
using CYVIVO.Resources.Employees;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Piles;
using CYVIVO.Inventory.Piles.Configs;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Packages;
using CYVIVO.Packages.Boxs;
using CYVIVO.WMS.Shipment;
using CYVIVO.Common.Configs;
using CYVIVO.Resources;
using CYVIVO.WMS.Common.Configs;
using CYVIVO.WMS.Common.Enums;
using CYVIVO.WMS.Shipment.Models;
namespace CYVIVO.WMS.Shipment.Interfaces
{
    public partial class ShipmentController : DomainController, global::CYVIVO.EventMessages.WMS.Shipment.IShipmentService
    {
        /// <summary>
        /// Returns the lowest-level labels under a scanned top-level label. A label that has a
        /// PackageNo sits under a parent and is rejected. With isAllowMixLot false, lowest labels
        /// for item 5 in lots A and B form two groups and are rejected.
        /// </summary>
        private List<LabelBaseDataExt> ValidataPickLpnScanNoData(string scanNo, LabelBaseData label, bool isAllowMixItem, bool isAllowMixLot)
        {
            if (label == null)
            {
                throw new ValidationException("扫描标签:[{0}]不存在或已作废".L10nFormat(scanNo));
            }
            if (label.PackageNo.IsNotEmpty())
            {
                throw new ValidationException("扫描标签:[{0}]不是最上级条码".L10nFormat(scanNo));
            }

            // The emptiness checks below apply to this child list, not to the scanned label
            // itself.
            var lowestLabelBaseDatas = Service.Resolve<PackingLabelExService>().GetLowestLabelBaseDataExts(label.No);
            if (!lowestLabelBaseDatas.Any())
            {
                throw new ValidationException("扫描标签:[{0}]不能是空标签".L10nFormat(scanNo));
            }

            // A lowest label without ItemId also counts as empty, and this check keeps the
            // ItemId.Value reads below from throwing.
            if (lowestLabelBaseDatas.Any(f => f.ItemId.HasValue == false))
            {
                throw new ValidationException("扫描标签:[{0}]不能是空标签".L10nFormat(scanNo));
            }

            // first is never null here because the list was proven non-empty, and only its item
            // decides the serial-number check.
            var first = lowestLabelBaseDatas.FirstOrDefault();

            var item = Service.Resolve<ItemExtController>().GetItemStockData(first.ItemId.Value);
            //是否序列号物料
            if (item != null && item.IsSerialNumber == true)
            {
                // For serial items, the first label must carry ItemPackageRuleId and
                // PackingTypeId, since both are read with .Value.
                var itemPackageRuleDetail =
                    Service.Resolve<PackageController>().GetItemPackageRuleDetail(first.ItemPackageRuleId.Value, first.PackingTypeId.Value);
                if (itemPackageRuleDetail == null || !itemPackageRuleDetail.IsSequence)
                    throw new ValidationException("标签[{0}]最下级标签的包装层级不是序列号层级".L10nFormat(scanNo));
            }

            // For example, lowest labels for items 5, 5 and 7 give two distinct ids, which is
            // rejected when isAllowMixItem is false.
            var itemIds = lowestLabelBaseDatas.Select(p => p.ItemId.Value).Distinct().ToList();
            if (!isAllowMixItem && itemIds.Count > 1)
            {
                throw new ValidationException("当前仓库配置不允许混物料码盘".L10N());
            }

            // Grouping by item plus lot means lot A under item 5 and lot A under item 7 are two
            // groups.
            var lots = lowestLabelBaseDatas.GroupBy(p => new { ItemId = p.ItemId.Value, p.Lot }).ToList();
            if (!isAllowMixLot && lots.Count > 1)
            {
                throw new ValidationException("当前仓库配置不允许混批次码盘".L10N());
            }
            return lowestLabelBaseDatas;
        }

        /// <summary>
        /// Serial-number path: noList holds scanned lowest label numbers, type 1 requires the
        /// line's TargetLpn to equal lpn, and matched lines are appended to data.
        /// </summary>
        private void ValidateScanLpnIsSequenceData(List<string> noList, EntityList<ShippingOrderSn> soSnList,
            EntityList<ShippingOrderAssign> soAssignList,string soNo, string locCode, ScanDataOnAfterDisk data,
            decimal palletQty, int type,string lpn)
        {
            // SNs are made distinct before ToDictionary, while noList is not, so noList must hold
            // no repeated number or ToDictionary throws.
            var soSnDic = soSnList.Select(p => p.SN).Distinct().ToDictionary(p => p, p => p);
            var lpnDic = noList.ToDictionary(p => p, p => p);
            if (noList.Any(p=>!soSnDic.ContainsKey(p)))
            {
                throw new ValidationException("最下级条码有不存在发运单号:[{0}]的序列号页签的数据".L10nFormat(soNo));
            }

            ValidateShippingOrderSns(soSnList.ToList(), lpnDic, soNo);
            // The AssignId on each matching serial row links the scanned numbers to allocation
            // lines.
            var assignIds = soSnList.Where(t => noList.Contains(t.SN)).Select(p => p.AssignId).Distinct()
                .ToList();
            List<ShippingOrderAssign> soAssign = new List<ShippingOrderAssign>();
            // With a location code, only lines at that location are taken, and type chooses lpn or
            // the literal "*" as target LPN; without one, "*" lines at any location qualify.
            if (locCode.IsNotEmpty())
            {
                if (type == 1)
                {
                    soAssign.AddRange(soAssignList.Where(p => assignIds.Contains(p.AssignId) && p.IsPicking  && p.TargetLpn==lpn && p.TargetLocCode==locCode).ToList());
                }
                else
                {
                    soAssign.AddRange(soAssignList.Where(p => assignIds.Contains(p.AssignId) && p.IsPicking && p.TargetLpn=="*" && p.TargetLocCode == locCode).ToList());
                }
                    
            }
            else
                soAssign.AddRange(soAssignList.Where(p => assignIds.Contains(p.AssignId) && p.IsPicking && p.TargetLpn == "*").ToList());

            if (!soAssign.Any())
            {
                throw new ValidationException("发运单号:[{0}]的订单分配明细不匹配最下级条码".L10nFormat(soNo));
            }

            if (locCode.IsNotEmpty() && soAssign.Any(p => p.TargetLocCode != locCode))
            {
                throw new ValidationException("发运单号:[{0}]的订单分配行的目标库位需要与库位栏位:[{1}]的值一致".L10nFormat(soNo, locCode));
            }

            // Each matched line becomes one display row, and every row gets the same palletQty.
            soAssign.ForEach(a =>
            {
                data.DeliverySoAssignDatas.Add(new DeliverySoAssignData()
                {
                    SoAssignId = a.Id,
                    AssignId = a.AssignId,
                    ItemId = a.ItemId,
                    ItemCode = a.ItemCode,
                    ItemName = a.ItemName,
                    ItemExtProp = a.ItemExtPropName,
                    ItemUnitName = a.ItemUnitName,
                    LotCode = a.PickingLotCode,
                    PickingQty = a.PickingQty.GetValueOrDefault(),
                    ShippingQty = a.ShippingQty.GetValueOrDefault(),
                    PalletQty = palletQty,
                    TargetLoc = a.TargetLocCode
                });
            });
        }

        /// <summary>
        /// Quantity path for non-serial labels. With lines picked 10/shipped 4 and picked 5/shipped
        /// 0, diff is 11, so a sumLabelQty of 12 throws.
        /// </summary>
        private void ValidateScanLpnNoIsSequenceData(List<ShippingOrderAssign> soAssign, decimal sumLabelQty, ScanDataOnAfterDisk data,
            decimal palletQty, int type)
        {
            if (!soAssign.Any())
                throw new ValidationException("订单分配明细行与标签的最下级条码不匹配".L10N());
            // 判断sumLabelQty标签中最下级条码的物料数量是否大于订单分配行的（拣货数-发货数）
            var diff = soAssign.Sum(t => t.PickingQty - t.ShippingQty.GetValueOrDefault());
            if (sumLabelQty > diff)
            {
                throw new ValidationException(
                    "标签的最下级条码的物料数量:[{0}]大于订单分配行的（拣货数-发货数:[{1}])".L10nFormat(sumLabelQty,diff));
            }

            var locIds = soAssign.Where(t => t.TargetStorageLocationId.HasValue).Select(p=>p.TargetStorageLocationId).Distinct().ToList();
            // More than one distinct target location is reported only when type is 0; for each
            // one, data.IsMoreLocation is set and the location is listed.
            if (locIds.Count > 1 && type == 0)
            {
                data.IsMoreLocation = true;
                locIds.ForEach(loc =>
                {
                    // The location details come from the first line's TargetStorageLocation for
                    // that id, so that navigation must be loaded.
                    var loclists = soAssign.Where(t=>t.TargetStorageLocationId==loc).Select(p=>p.TargetStorageLocation).ToList();
                    var targetLoc = loclists.FirstOrDefault();
                    data.LocationCodes.Add(new DiskLocationData()
                    {
                        LocationId = targetLoc.Id,
                        LocationCode = targetLoc.Code,
                        LocationName = targetLoc.Name
                    });
                });
            }
            soAssign.ForEach(a =>
            {
                data.DeliverySoAssignDatas.Add(new DeliverySoAssignData()
                {
                    SoAssignId = a.Id,
                    AssignId = a.AssignId,
                    ItemId = a.ItemId,
                    ItemCode = a.ItemCode,
                    ItemName = a.ItemName,
                    ItemExtProp = a.ItemExtPropName,
                    ItemUnitName = a.ItemUnitName,
                    LotCode = a.PickingLotCode,
                    PickingQty = a.PickingQty.GetValueOrDefault(),
                    ShippingQty = a.ShippingQty.GetValueOrDefault(),
                    PalletQty = palletQty,
                    TargetLoc = a.TargetLocCode
                });
            });
        }


        /// <summary>
        /// 拣货后码盘：提交数据
        /// </summary>
        /// <param name="submitAfterDiskData"></param>
        [ApiService("拣货后码盘：提交数据")]
        public virtual void SubmitAfterDisk([ApiParameter("提交")] SubmitAfterDiskData submitAfterDiskData)
        {
            #region 参数验证
            // A null submission returns without error and without writing anything.
            if (submitAfterDiskData == null)
            {
                return;
            }
            var pls = Service.Resolve<PackingLabelSnService>();

            var pileController = Service.Resolve<PileController>();
            // pile may be null here; it is created later inside the transaction.
            var pile = pileController.GetPile(submitAfterDiskData.Lpn);

            var so = RF.GetById<ShippingOrder>(submitAfterDiskData.BillId,new EagerLoadOptions().LoadWithViewProperty());

            var invTranController = Service.Resolve<ShippmentTransactionController>();
            // Validation runs before any write, so a rejected pallet or order changes nothing.
            ValidateSubmitLpnData(pile, submitAfterDiskData.Lpn, so);
            var soSnList = Service.Resolve<ShippingOrderService>().GetShippingOrderSns(so.Id);
            // SoAssignId values match allocation lines by Id, not by AssignId.
            var assingIds = submitAfterDiskData.SoAssignDataAfterDisk.Select(p => p.SoAssignId).Distinct().ToList();

            // 验证提交的子级标签数据
            var lowLabels = ValidateSubmitLowLabelData(submitAfterDiskData.SnDatas, so, assingIds, soSnList);

            // 获取所有标签对应的序列号
            var labelNos = lowLabels.Select(p => p.No).Distinct().ToList();
            // When these labels carry no serials, HandleSubmitPickingAfterDiskData uses label
            // quantities instead.
            var labelSns = pls.GetLabelSnBaseDatas(labelNos);

            #endregion
            var invList = new List<InvCollectData>();
            // All writes up to tran.Complete() share one scope, so an exception thrown inside,
            // such as a failed LPN rule, leaves the scope uncompleted.
            using (var tran = DbAccesserFactory.TransactionScope())
            {
                // 处理页面值至拣货明细，并返回库存事务数据集
                invList.AddRange(HandleSubmitPickingAfterDiskData(so, submitAfterDiskData.Lpn, assingIds, soSnList, lowLabels, labelSns));
                // 修改发运单头\明细 
                RepositoryFactory.Save(so);
                if (soSnList.Any())
                {
                    RepositoryFactory.Save(soSnList);
                }
                // 库存事务
                if (invList.Any())
                {
                    // Inventory is posted only when at least one line moved a positive quantity.
                    invTranController.InvTransaction(invList);
                }

                var itemIds = soSnList.Select(p => p.ItemId).Distinct().ToList();
                var itemss = Service.Resolve<ItemExtController>().GetItemStockData(itemIds).ToDictionary(p => p.ItemId);
                // Only serial items whose SerialModel is Location have their serials bound to the
                // pallet.
                var locationItems = itemss.Where(p => p.Value != null && p.Value.IsSerialNumber.HasValue && p.Value.IsSerialNumber.Value
                && p.Value.SerialModel == SerialModel.Location).Select(p => p.Key).ToList();
                // Despite its name, labelids holds serial numbers taken from labelSns.
                var labelids = labelSns.Where(p => locationItems.Contains(p.ItemId)).Select(p => p.Sn).Distinct().ToList();

                //把序列号与目标托盘关联
                pls.UpdatePackingLabelSns(labelids, null, null, submitAfterDiskData.Lpn);

                //目标托盘不存在则创建
                if (pile == null)
                {
                    // The LPN rule is checked only when a new pallet must be created.
                    LpnRuleConfigValue rlp = ConfigService.GetConfig<LpnRuleConfigValue>(new LpnRuleConfig(), typeof(Pile));
                    if (!rlp.lpnCheck(submitAfterDiskData.Lpn, out string message))
                    {
                        throw new ValidationException(message);
                    }

                    pileController.CreatePile(submitAfterDiskData.Lpn, submitAfterDiskData.LpnModel,
                        so.No, BoxState.Arrived);
                }

                //更新涉及的托盘
                var lpn = new List<string>() { submitAfterDiskData.Lpn, submitAfterDiskData.SourceLpn };
                // The original lines' source LPNs are added, and duplicates or empty values in the
                // list are passed on as they are.
                lpn.AddRange(so.ShippingOrderAssignList.Where(p=>assingIds.Contains(p.Id)).Select(p=>p.Lpn).ToList());
                pileController.UpdatePiles(lpn, so.No);

                // Nothing is committed until this call.
                tran.Complete();
            }
        }

        /// <summary>
        /// 处理页面值码盘提交数据
        /// </summary>
        /// <returns></returns>
        private List<InvCollectData> HandleSubmitPickingAfterDiskData(ShippingOrder so, string lpn, List<double> assingIds,
            EntityList<ShippingOrderSn> soSnList, List<LabelBaseDataExt> lowLabels, List<LabelSnBaseData> labelSns)
        {
            // The current employee code is stamped on each inventory record built below.
            var curUser = Service.Resolve<EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);

            // diskQty is reassigned on every pass of the loop, so each allocation line gets only
            // its own quantity; usedLabelQty carries over what earlier lines took of each label group.
            decimal diskQty = 0;
            var usedLabelQty = new Dictionary<string, decimal>();
            // Any serial number among the labels switches every line to the serial path.
            var snNos = labelSns.Select(p => p.Sn).Distinct().ToList();
            var invList=new List<InvCollectData>();
            //发运单明细
            var soAssignList = so.ShippingOrderAssignList.Where(p => assingIds.Contains(p.Id)).ToList();
            foreach (var assign in soAssignList)
            {
                // When the submitted labels carry serial numbers, the quantity is the sum of the
                // shipping order serial rows that match this line's item, detail and AssignId.
                // Otherwise it is the part of the matching lowest labels (same item, picked lot and
                // extended property) not yet taken by earlier lines, up to what this line still holds.
                if (snNos.Any())
                {
                    diskQty = soSnList.Where(t => snNos.Contains(t.SN) &&
                                                  t.ItemId == assign.ItemId &&
                                                  t.ShippingOrderDetailId == assign.ShippingOrderDetailId &&t.AssignId==assign.AssignId)
                        .Sum(t => t.Qty);
                }
                else
                {
                    // The key needs PickingLot to be non-null. Lines sharing item, lot and
                    // extended property draw on the same label pool.
                    var labelKey = assign.ItemId + "|" + assign.PickingLot.Code + "|" + assign.ItemExtPropName;
                    decimal usedQty;
                    usedLabelQty.TryGetValue(labelKey, out usedQty);
                    var restLabelQty = lowLabels.Where(t =>
                            t.ItemId == assign.ItemId && t.Lot == assign.PickingLot.Code &&
                            t.ItemExtPropName == assign.ItemExtPropName)
                        .Sum(t => t.Qty) - usedQty;
                    diskQty = Math.Min(restLabelQty,
                        assign.PickingQty.GetValueOrDefault() - assign.ShippingQty.GetValueOrDefault());
                    if (diskQty > 0)
                    {
                        usedLabelQty[labelKey] = usedQty + diskQty;
                    }
                }

                // A line that gets nothing is left untouched and gets no inventory record.
                if (diskQty <= 0) continue;
                //修改订单拣货行数量
                assign.AssignQty = assign.AssignQty - diskQty;
                assign.PickingQty = assign.PickingQty  - diskQty;
                var newAssign = new ShippingOrderAssign()
                {
                    AssignQty = diskQty,
                    PickingQty = diskQty,
                    TargetLpn = lpn
                };
                // The new line is completed here and then added to the order, so
                // RepositoryFactory.Save(so) persists it.
                SetPickAfterDiskNewAssignData(so, assign, newAssign);
                so.ShippingOrderAssignList.Add(newAssign);

                //分配数与拣货数都为0时，原分配行不再保留
                if (assign.AssignQty == 0 && assign.PickingQty == 0)
                {
                    // A line emptied by the move is marked Discarded rather than removed from the
                    // list.
                    assign.PersistenceStatus = PersistenceStatus.Discarded;
                }

                //修改序列号页签
                if (soSnList.Any() && snNos.Any())
                {
                    // This uses the same filter as the serial-path quantity, so exactly the serial
                    // rows that were counted move to the new line's AssignId.
                    soSnList.Where(t => snNos.Contains(t.SN) &&
                                        t.ShippingOrderDetailId == assign.ShippingOrderDetailId &&
                                        t.AssignId == assign.AssignId &&
                                        t.ItemId == assign.ItemId)
                        .ForEach(t =>
                        {
                            t.AssignId = newAssign.AssignId;
                        });
                }

                // There is one inventory record per moved line, for the moved quantity, and the
                // caller posts them all together.
                invList.Add(PickingAfterDiskInvTransaction(so, assign.ShippingOrderDetail, assign, curUser, lpn, diskQty)); //拣货暂存
                // Each original line, including a Discarded one, is saved here as it is processed.
                RepositoryFactory.Save(assign);
            }

            return invList;
        }
    }
}
