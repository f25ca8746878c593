/*
 * Handles the after-pick palletizing step of shipping: checking a delivery submission against the
 * order's assign lines, resolving a scanned LPN, and resolving a scanned label.
 * ValidateDeliveryData checks whole-order inspection state, each assign line's remaining quantity,
 * detail inspection and serial-number membership, then hands the per-line serial rows to
 * ValidateShippingOrderSns. GetScanLpnDataAfterDisk treats the scanned code as a pile first and
 * otherwise as a turnover box, returning pile or box model data. GetScanDataAfterDisk expands a
 * label into its lowest labels, checks them against picked assign lines, and returns one serial
 * row per lowest label with its assign and pick location.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CYVIVO.Api;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.WMS.Shipment;
using CYVIVO.Inventory.Piles;
using CYVIVO.Inventory.Piles.Configs;
using CYVIVO.Items;
using CYVIVO.Packages;
using CYVIVO.Packages.Boxs;
using CYVIVO.Packages.Packages;
using CYVIVO.Rbac;
using CYVIVO.WMS.Labels;
using CYVIVO.Common.Configs;
using CYVIVO.LogEvent;
using CYVIVO.WMS.Inspections;
using CYVIVO.WMS.Shipment.Configs;
using CYVIVO.Inventory.Interfaces;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    /// <summary>
    /// 拣货打包发运模块-接口
    /// </summary>
    public partial class ShipmentController : DomainController, IShipmentService
    {
        /// <summary>
        /// 发运数据校验
        /// </summary>
        /// <param name="so"></param>
        /// <param name="soAssignList"></param>
        /// <param name="soSnList"></param>
        /// <param name="labelSnDatas"></param>
        /// <param name="submitDeliveryData"></param>
        private void ValidateDeliveryData(ShippingOrder so, EntityList<ShippingOrderAssign> soAssignList, EntityList<ShippingOrderSn> soSnList, List<LabelSnData> labelSnDatas, List<SubmitDeliveryAssignData> submitDeliveryData)
        {
            // The whole-order check only applies while the order is in Picking. Because && binds
            // tighter than ||, a detail passes when it has no inspection state, or when it is both
            // Completed and OK.
            if (!so.IsPartShipping)
            {
                //整单下发货必须确认当前发运单所有明细质检都合格
                if (so.OrderState.Equals(ShippingOrderState.Picking) && !so.ShippingOrderDetailList.All(p => !p.QuaInspectionState.HasValue || p.QuaInspectionState.GetValueOrDefault().Equals(QuaInspectionState.Completed) && p.InspectionResult.GetValueOrDefault().Equals(CYVIVO.Common.InspectionResult.OK)))
                    throw new ValidationException("发运单号:[{0}]不是部分发货时,所有明细行必须为空或已质检且检验合格".L10nFormat(so.No));
            }

            // An empty assign list is rejected here, so the per-line loop below always has at
            // least one line to check.
            if (!soAssignList.Any()) throw new ValidationException("未找到提交的订单分配明细数据".L10N());

            #region 行

            // Each assign line is checked on its own. The first failure throws and stops the whole
            // validation, and nothing is written in this method.
            soAssignList.ForEach(p =>
            {
                // Every submitted entry for this assign line counts; entries that repeat the line
                // are summed, as the submit posts their total.
                var tmpQty = submitDeliveryData.Where(q => q.SoAssignId.Equals(p.Id)).Sum(q => q.Qty);
                // The remaining shippable quantity is PickingQty minus ShippingQty. For example,
                // picked 10 and shipped 4 leaves 6, so a submitted 7 is rejected. If either side
                // is null, it counts as 0.
                if (p.PickingQty.GetValueOrDefault() - p.ShippingQty.GetValueOrDefault() < tmpQty) throw new ValidationException("订单分配明细的拣货数:[{0}] - 发货数:[{1}]小于前端提交的发货数量:[{2}]".L10nFormat(p.PickingQty, p.ShippingQty, tmpQty));

                // A detail that is not found in the order is skipped. Unlike the check above, this
                // rule applies whatever the partial-shipping flag and order state are.
                var orderDetail = so.ShippingOrderDetailList.FirstOrDefault(q => q.Id.Equals(p.ShippingOrderDetailId));
                if (orderDetail is not null && orderDetail.QuaInspectionState.HasValue && (!orderDetail.QuaInspectionState.GetValueOrDefault().Equals(QuaInspectionState.Completed) || !orderDetail.InspectionResult.GetValueOrDefault().Equals(CYVIVO.Common.InspectionResult.OK)))
                    throw new ValidationException("发运单号:[{0}]的明细行必须为空或已质检且检验合格".L10nFormat(so.No));

                // The dictionary is keyed by the serial number itself. ToDictionary throws if the
                // same SN appears twice for this assign, or if an SN is null.
                var soSnDic = soSnList.Where(q => q.AssignId.Equals(p.AssignId)).Select(q => q.SN).ToDictionary(s => s);
                // Scanned label SNs for the same assign follow the same keying. A duplicate
                // scanned SN throws before any membership check runs.
                var labelSnDic = labelSnDatas.Where(q => q.AssignId.Equals(p.AssignId)).Select(q => q.Sn).ToDictionary(s => s);
                // Uses the same filter as soSnDic, but keeps the full rows for the per-SN
                // validation below.
                var tempSoSnData = soSnList.Where(q => q.AssignId.Equals(p.AssignId)).ToList();
                //最下级标签序列化信息不存在于发运单中
                if (labelSnDic.Keys.Any(q => !soSnDic.ContainsKey(q))) throw new ValidationException("最下级条码有不存在发运单号:[{0}]的序列号页签的数据".L10nFormat(p.ShippingOrderNo));

                // Runs only after every scanned SN has been found among this assign's order SNs.
                ValidateShippingOrderSns(tempSoSnData, labelSnDic, so.No);
            });

            #endregion

        }

        #region 拣货后码盘

        /// <summary>
        /// 拣货后码盘-扫描LPN
        /// </summary>
        /// <param name="lpn">扫描LPN</param>
        /// <param name="billId">发运订单ID</param>
        /// <param name="locCode">LPN所在的库位</param>
        /// <param name="type">码盘还是换托</param>
        /// <returns>返回标签信息和订单分配信息：PickingLpnData</returns>
        [ApiService("拣货后码盘：扫描LPN")]
        [return: ApiReturn("返回标签信息和订单分配信息：PickingLpnData")]
        public virtual PickingLpnData GetScanLpnDataAfterDisk([ApiParameter("扫描LPN")] string lpn, [ApiParameter("发运订单ID")] double billId, [ApiParameter("LPN所在的库位")] string locCode, [ApiParameter("type")] int type)
        {
            // A pile lookup comes first. Only when no pile matches is the code handled as a box.
            var pileController = AppRuntime.Service.Resolve<PileController>();
            //扫描条码是托盘标签
            var pile = pileController.GetPile(lpn);
            var pickingLpnData = new PickingLpnData();
            if (pile is not null)
            {
                //验证托盘
                pileController.ValidatePileState(pile);
                // Only newly generated piles need a picked assign line. A pile in any other state
                // that passes ValidatePileState returns its pile data with no ToLocCode.
                if (pile.PileState == BoxState.Newly) //生成：必须已经分配了拣货单
                {
                    //根据扫描的单据来进行操作
                    var so = RF.GetById<ShippingOrder>(billId, new EagerLoadOptions().LoadWithViewProperty());
                    // Takes the first picked line targeting this LPN that still has quantity left.
                    // For example, picked 5 and shipped 5 leaves 0, so that line is excluded.
                    var soAssign = so.ShippingOrderAssignList.FirstOrDefault(p =>
                            p.TargetLpn == lpn && p.IsPicking && p.PickingQty.GetValueOrDefault() - p.ShippingQty.GetValueOrDefault() > 0);

                    if (soAssign is null)
                        throw new ValidationException("LPN:[{0}]不存在已拣货没有全部发货完成的订单分配行".L10nFormat(lpn));
                    //换托时库位必须与源LPN库位一致
                    if (type == 1 && soAssign.TargetStorageLocation?.Code != locCode) throw new ValidationException("LPN:[{0}]与源LPN库位不一致".L10nFormat(lpn));

                    // Stays null when the matched assign has no target storage location.
                    pickingLpnData.ToLocCode = soAssign.TargetStorageLocation?.Code;
                }

                // Reached in every pile branch, so a pile scan returns exactly one PileData.
                pickingLpnData.PileDatas.Add(new PileData()
                {
                    Code = pile.Code,
                    Model = pile.Model,
                });
            }
            else
            {
                //扫描条码是箱子标签或者 @ @* 不管是不是箱子标签 也当成箱子处理  未知箱标签*@UWxxxxxx
                var pileRuleConfigValue = ConfigService.GetConfig(new LpnRuleConfig(), typeof(Pile));
                // The LPN must pass the configured LPN rule before any box lookup. The rejection
                // message comes from the rule itself.
                if (!pileRuleConfigValue.lpnCheck(lpn, out var errMsg)) throw new ValidationException(errMsg); 
                
                //通过Box类型查询      
                var turnBox = AppRuntime.Service.Resolve<BoxController>().GetTurnoverBox(lpn);
                // A known turnover box is accepted only while it is Idle.
                if (turnBox is not null)
                    //验证料箱状态
                    if (!turnBox.State.GetValueOrDefault().Equals(BoxState.Idle))
                        throw new ValidationException("LPN:[{0}]不是闲置状态".L10nFormat(lpn));
                
                // A known box returns its own code with its model code.
                if (turnBox is not null)
                {
                    pickingLpnData.PileDatas.Add(new PileData()
                    {
                        Code = turnBox.Code,
                        Model = turnBox.TurnoverBoxModelCode,
                    });
                }
                else
                {
                    //返回所有的箱子型号code
                    var turnoverBoxModels = RF.GetAll<TurnoverBoxModel>();
                    // An unknown code returns every turnover box model, with Code and Model both
                    // set to the model code.
                    turnoverBoxModels.ForEach(p =>
                    {
                        pickingLpnData.PileDatas.Add(new PileData()
                        {
                            Code = p.Code,
                            Model = p.Code,
                        });
                    });
                }
            }

            // The result always holds one or more PileData entries when no exception was thrown,
            // unless no box models exist.
            return pickingLpnData;
        }

        /// <summary>
        /// 拣货后码盘-扫描标签
        /// </summary>
        /// <param name="warehouseId">仓库Id</param>
        /// <param name="scanNo">扫描的标签条码</param>
        /// <param name="locCode">库位编码</param>
        /// <param name="billId">发运订单ID</param>
        /// <param name="isAllowMixItem">是否允许混物料码盘</param>
        /// <param name="isAllowMixLot">是否允许混批次码盘</param>
        /// <param name="isCheckFullDisk">是否进行满托验证</param>
        /// <param name="type">码盘还是换托</param>
        /// <param name="lpn">源LPN</param>
        /// <returns>返回标签信息和订单分配行信息：ScanDataOnAfterDisk</returns>
        [ApiService("拣货后码盘：扫描标签")]
        [return: ApiReturn("返回标签信息和订单分配行信息：ScanDataOnAfterDisk")]
        public virtual ScanDataOnAfterDisk GetScanDataAfterDisk([ApiParameter("仓库Id")] double warehouseId, [ApiParameter("扫描的标签条码")] string scanNo, [ApiParameter("库位编码")] string locCode, [ApiParameter("发运订单ID")] double billId, [ApiParameter("是否允许混物料码盘")] bool isAllowMixItem, [ApiParameter("是否允许混批次码盘")] bool isAllowMixLot, [ApiParameter("是否进行满托验证")] bool isCheckFullDisk, [ApiParameter("码盘还是换托")] int type, [ApiParameter("源LPN")] string lpn)
        {
            var data = new ScanDataOnAfterDisk();
            var labelBaseData = AppRuntime.Service.Resolve<PackingLabelExService>().GetLabelBaseData(scanNo, false);
            // Expands the scanned label to its lowest-level labels and applies the mix-item and
            // mix-lot flags.
            var lowLabels = ValidataPickLpnScanNoData(scanNo, labelBaseData, isAllowMixItem, isAllowMixLot);
            decimal? palletQty = 0;
            var firstLabel = lowLabels.FirstOrDefault();

            //不允许混物料且需要满托验证时，取包装规则中托的数量
            if (!isAllowMixItem && isCheckFullDisk && firstLabel.ItemPackageRuleId > 0)
            {
                var packageController = AppRuntime.Service.Resolve<PackageController>();
                var ruleDetails = packageController.GetItemPackageRuleDetails(firstLabel.ItemPackageRuleId.Value, null);
                palletQty = ruleDetails.FirstOrDefault(f => f.PackageUnitType.GetValueOrDefault() == PackageUnitType.Pallet)?.Qty;
            }

            // The order, its assign lines and its SN rows are loaded once. They are then shared by
            // both validation paths and the row building below.
            var so = RF.GetById<ShippingOrder>(billId, new EagerLoadOptions().LoadWithViewProperty());
            var soAssignList = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderAssignList(new List<double> { so.Id }, new EagerLoadOptions().LoadWithViewProperty());
            var soSnList = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderSns(billId, null, null);

            // All returns true on an empty list, so no labels take the serial path. Any non-serial
            // label sends the whole scan down the grouped path.
            if (lowLabels.All(p => p.IsSequence))
            {
                //全部为序列号标签
                var snList = lowLabels.Select(p => p.No).ToList();
                ValidateScanLpnIsSequenceData(snList, soSnList, soAssignList, so.No, locCode, data, palletQty.GetValueOrDefault(), type, lpn);
            }
            else
            {
                //按物料、批次、扩展属性分组校验
                var labelGroups = lowLabels.GroupBy(p => new { ItemId = p.ItemId.Value, p.Lot, p.ItemExtPropName }).ToList();
                // Each item, lot and extended-property group is validated against the assign lines
                // that match it.
                labelGroups.ForEach(l =>
                {
                    // Recomputes the group's total from lowLabels. For example, two labels of the
                    // same item and lot with 3 and 4 give 7.
                    var groupQty = lowLabels.Where(t => t.ItemId == l.Key.ItemId && t.Lot == l.Key.Lot && t.ItemExtPropName == l.Key.ItemExtPropName).Sum(t => t.Qty);
                    if (locCode.IsNotEmpty())
                    {
                        // Type 1 matches lines on the source LPN and the given location. Other
                        // types match TargetLpn "*" at that location. A null PickingQty makes the
                        // remaining-quantity test false, so such lines are excluded.
                        if (type == 1)
                        {
                            var assigns = soAssignList.Where(p => p.ItemId == l.Key.ItemId && p.PickingLotCode == l.Key.Lot && p.ItemExtPropName == l.Key.ItemExtPropName && p.IsPicking && p.TargetLpn == lpn
                                && p.PickingQty - p.ShippingQty.GetValueOrDefault() > 0 && p.TargetLocCode == locCode).ToList();
                            ValidateScanLpnNoIsSequenceData(assigns, groupQty, data, palletQty.GetValueOrDefault(), type);
                        }
                        else
                        {
                            var assigns = soAssignList.Where(p => p.ItemId == l.Key.ItemId && p.PickingLotCode == l.Key.Lot && p.ItemExtPropName == l.Key.ItemExtPropName && p.IsPicking && p.TargetLpn == "*"
                                && p.PickingQty - p.ShippingQty.GetValueOrDefault() > 0 && p.TargetLocCode == locCode).ToList();
                            ValidateScanLpnNoIsSequenceData(assigns, groupQty, data, palletQty.GetValueOrDefault(), type);
                        }
                    }
                    else
                    {
                        // Without a location code, only "*" lines are matched, and the location is
                        // not filtered.
                        var assigns = soAssignList.Where(p => p.ItemId == l.Key.ItemId && p.PickingLotCode == l.Key.Lot && p.ItemExtPropName == l.Key.ItemExtPropName && p.IsPicking && p.TargetLpn == "*"
                            && p.PickingQty - p.ShippingQty.GetValueOrDefault() > 0).ToList();
                        ValidateScanLpnNoIsSequenceData(assigns, groupQty, data, palletQty.GetValueOrDefault(), type);
                    }
                });
            }

            // Only labels with a positive ItemId are looked up, so one item query serves every
            // label row.
            var itemIds = lowLabels.Where(a => a.ItemId > 0).Select(a => a.ItemId.Value).Distinct().ToList();
            var itemDic = AppRuntime.Service.Resolve<ItemController>().GetItemList(itemIds, null).ToDictionary(p => p.Id, p => p);
            // The top-level unit name comes from the first lowest label's item and is null if that
            // item is not found.
            var firstItem = itemDic.GetValue<Item>(firstLabel.ItemId, null);
            data.SnDatas.TopSn = scanNo;
            data.SnDatas.ItemUnitName = firstItem?.UnitName;

            // Each lowest label becomes one LabelSnData row, whichever validation path ran above.
            lowLabels.ForEach(p =>
            {
                var labelItem = itemDic.GetValue<Item>(p.ItemId, null);
                var snData = new LabelSnData
                {
                    Sn = p.No,
                    ItemId = p.ItemId.GetValueOrDefault(),
                    ItemCode = labelItem?.Code,
                    ItemName = labelItem?.Name,
                    ItemExtProp = p.ItemExtPropName,
                    LotCode = p.Lot,
                    Qty = p.Qty,
                    IsSerial = p.IsSequence,
                    ItemUnitName = labelItem?.UnitName,
                };

                //码盘取源LPN，换托取未知LPN
                var targetLpn = type == 1 ? lpn : "*";
                // Serial labels take their AssignId from the order's SN row. The pick location
                // comes from a picked, not fully shipped line with that assign and the target LPN.
                if (soSnList.Any() && p.IsSequence)
                {
                    var soSnData = soSnList.FirstOrDefault(q => q.SN == p.No);
                    snData.AssignId = soSnData.AssignId;
                    var soAssign = soAssignList.FirstOrDefault(t => t.AssignId == soSnData.AssignId && t.TargetLpn == targetLpn && t.IsPicking
                        && t.ShippingQty.GetValueOrDefault() < t.PickingQty);
                    snData.PickLocCode = soAssign?.PickingLocCode;
                }
                else
                {
                    // Non-serial labels get an empty AssignId. Their pick location is matched by
                    // item, extended property, lot and target LPN instead.
                    snData.AssignId = string.Empty;
                    var soAssign = soAssignList.FirstOrDefault(t => t.ItemId == p.ItemId && t.ItemExtPropName == p.ItemExtPropName && t.PickingLotCode == p.Lot && t.TargetLpn == targetLpn && t.IsPicking
                        && t.ShippingQty.GetValueOrDefault() < t.PickingQty);
                    snData.PickLocCode = soAssign?.PickingLocCode;
                }

                // Rows are added in the order of lowLabels.
                data.SnDatas.LabelSnDatas.Add(snData);
            });

            return data;
        }
        #endregion
    }
}
