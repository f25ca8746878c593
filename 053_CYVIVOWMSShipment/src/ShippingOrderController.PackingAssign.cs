/*
 * Checks and records picking against shipping orders, and builds a delivered shipping order
 * straight from a list of serial numbers. The validators compare scanned codes with
 * package-assignment rows, serial-number state and label hierarchy, throwing a ValidationException
 * on the first mismatch. The update helpers then copy pick data onto an assignment, batch-save
 * shipping-order serial rows, and create or update package assignments to the Outbound state.
 * CreateShippingOrderData saves a header and then loads labels, serial locations and lots for the
 * submitted serials. It builds one detail per label group, checks onhand availability, and hands
 * off to CreateShippingOrderAssignData and CreateShippingOrderSnData.
 */
using CYVIVO.CSM.Customers;
using CYVIVO.CSM.Suppliers;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Core.Common.Controllers;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Strategy;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.LogEvent;
using CYVIVO.Resources.Enterprises;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Common.Datas;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Shipment.Interfaces;
using CYVIVO.WMS.Shipment.Interfaces.Data;
using OnhandData = CYVIVO.Inventory.Onhands.OnhandData;
using CYVIVO.Rbac;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Shipment.Models;

namespace CYVIVO.WMS.Shipment
{
    public partial class ShippingOrderController : DomainController
    {       
        private void ValidatePackingAssign(List<string> scanNos, EntityList<PackingLabelAssign> pkgAssigns, bool isPickByPackage, ItemStockData itemStock)
        {
            // Checks run only when itemStock is non-null and CheckIsLocation returns true; in
            // every other case the method returns without validating.
            var itemExtController = base.Resolve<ItemExtController>();
            if (itemStock == null)
            {  }
            else if (itemExtController.CheckIsLocation(itemStock))
            {
                if (isPickByPackage == true)
                {
                    // Picking by package needs an assignment list to compare against, so a null
                    // list is rejected before any scanned code is looked at.
                    if (pkgAssigns == null) throw new ValidationException("包装分配不存在".L10N());
                    scanNos.ForEach(f =>
                    {
                        // Each scanned number must equal some PackageNo in pkgAssigns. For
                        // example, with scanNos ["P1","P2"] and an assignment only for P1, the
                        // loop passes P1 and throws on P2; the exception stops ForEach, so only
                        // the first missing code is reported.
                        if (!pkgAssigns.Any(af => af.PackageNo == f))
                        {
                            throw new ValidationException("包装[{0}]在包装分配表不存在或不是关联当前发运单或状态不是预分配".L10nFormat(f));
                        }
                    });
                }
                else
                {
                    // When not picking by package, the scanned codes must have no assignment rows
                    // at all; even one matching row gives a count above zero and rejects the whole
                    // scan.
                    if (base.Resolve<PackingLabelAssignController>().GetPackingAssignCount(scanNos) > 0)
                        throw new ValidationException("发运单不是按包装分配，扫描条码在包装分配表不能存在".L10N());
                }
            }
        }
        /// <summary>
        /// 验证包装条码和包装分配表
        /// </summary>
        /// <param name="allSonSns"></param>
        /// <param name="assignSns"></param>
        /// <param name="pickQty"></param>
        /// <param name="itemStock"></param>
        /// <returns></returns>
        private List<LabelSnBaseData> ValidatePackingLabels(List<string> allSonSns, List<SubmitSn> assignSns, decimal pickQty, ItemStockData itemStock)
        {
            var packingLabelSnService = base.Resolve<PackingLabelSnService>();
            var itemExtController = base.Resolve<ItemExtController>();
            // Only serial-number items are checked; other items get an empty list back and skip
            // every check below.
            if (itemExtController.CheckIsSerialNumber(itemStock))
            {
                // Flattens the SonSn lists of all submitted entries into one list of lowest-level
                // codes.
                var bottomSns = assignSns.SelectMany(f => f.SonSn).ToList();
                //序列号状态表
                var assignSnLabels = packingLabelSnService.GetLabelSnBaseDatas(bottomSns, new List<SNState>() { SNState.InStocked });
                //序列号状态表数量与提交序列号数量
                if (assignSnLabels.Count != bottomSns.Count) throw new ValidationException("最下级条码在序列号状态表不是入库".L10N());
                //判断finder返回的qty和shippingDetail的qty
                var assignQty = assignSnLabels.Sum(f => f.Qty); 
                // The summed label quantity must equal the pick quantity exactly. Labels of 5 and
                // 3 pass a pickQty of 8 and fail a pickQty of 10.
                if (assignQty != pickQty) throw new ValidationException("最下级条码数量{0}跟拣货数量{1}不一致".L10nFormat(assignQty, pickQty));
                //提交的最下级条码的父条码最上级条码查询
                var sns = assignSns.Select(f => f.ParentSn).Distinct().ToList();
                // A submitted parent code that is already bound to a package number gives a count
                // above zero and is rejected.
                if (base.Resolve<PackingLabelExService>().CheckHasPackageNoCount(sns) > 0) throw new ValidationException("扫描的标签已绑定父条码，请重新扫描提交".L10N());
                var checkSns = base.Resolve<PackingLabelExService>().GetLowestLabelBaseDataExts(sns);
                //提交的序列号跟查询出来的序列号验证，提交的序列号是不是属于校验的序列号列表
                if (checkSns.Any(p => !allSonSns.Contains(p.No)))
                {
                    throw new ValidationException("提交的最下级条码跟实际不一致".L10N());
                }
                return assignSnLabels;
            }
            else
                return new List<LabelSnBaseData>();
        }
        /// <summary>
        /// 获取分配锁库的库位ID
        /// </summary>
        /// <param name="assign"></param>
        /// <returns></returns>
        private List<double> GetAssignLockLocIds(ShippingOrderAssign assign)
        {
            var locIds = new List<double>();
            // Equal source and picking locations yield a single id. Otherwise both ids are
            // returned, and a null picking location becomes 0. Source 10 with picking 12 gives
            // [10, 12]; source 10 with no picking location gives [10, 0].
            if (assign.SourceStorageLocationId == assign.PickingStorageLocationId)
            {
                locIds.Add(assign.SourceStorageLocationId);
            }
            else
            {
                locIds.Add(assign.SourceStorageLocationId);
                locIds.Add(assign.PickingStorageLocationId ?? 0);
            }
            return locIds;
        }

        /// <summary>
        /// 更新SO拣货数据
        /// </summary>
        /// <param name="assign"></param>
        /// <param name="pickOnhand"></param>
        /// <param name="targetLoc"></param>
        /// <param name="targetLpn"></param>
        /// <param name="pickQty"></param>
        private void UpdateSoAssignData(ShippingOrderAssign assign, LotLpnOnhand pickOnhand, StorageLocation targetLoc, string targetLpn, decimal pickQty)
        {
            // Only sets fields on the passed assignment in memory; nothing is saved here. The
            // picker is the current identity, and the pick time is the local clock.
            assign.PickingQty = pickQty;
            assign.PickingLotId = pickOnhand.LotId;
            assign.PickingLotLpnOnhandId = pickOnhand.Id;
            assign.PickingStorageLocationId = pickOnhand.StorageLocationId;
            assign.PickingLpn = pickOnhand.Lpn;
            assign.TargetStorageLocation = targetLoc;
            assign.TargetLpn = targetLpn;
            assign.PickerId = AppRuntime.IdentityId;
            assign.PickingDate = DateTime.Now;
            assign.IsPicking = true;
        }

        /// <summary>
        /// 创建SO序列号数据
        /// </summary>
        /// <param name="assign"></param>
        /// <param name="assignSnLabels"></param>
        /// <param name="allSoSnDic"></param>
        /// <param name="itemStockData"></param>
        private void CreateShippingOrderSns(ShippingOrderAssign assign, List<LabelSnBaseData> assignSnLabels, Dictionary<string, ShippingOrderSn> allSoSnDic, ItemStockData itemStockData)
        {
            var itemExtController = base.Resolve<ItemExtController>();
            // Non-serial items create nothing. Serial items must bring at least one label.
            if (!itemExtController.CheckIsSerialNumber(itemStockData))
            {  }
            else
            {
                var soSnEntityList = new EntityList<ShippingOrderSn>();
                // Line numbers start at 1 on each call and advance only when a row is actually
                // added, so skipped serials leave no gaps.
                int lineno = 1;
                if (assignSnLabels.Count == 0) throw new ValidationException("序列号管理物料需要扫描标签".L10N());
                assignSnLabels.ForEach(f =>
                {
                    // A zero-quantity label throws before the batch save, so nothing from this
                    // call is stored. Serials already added to allSoSnDic earlier in the loop stay
                    // in the dictionary.
                    if (f.Qty == 0) throw new ValidationException("标签{0}数量不能为0".L10nFormat(f.Sn));
                    // allSoSnDic is shared by the caller across assignments. A serial already
                    // recorded, whether in an earlier call or earlier in this list, is skipped
                    // rather than duplicated.
                    if (!allSoSnDic.ContainsKey(f.Sn))
                    {
                        var soSn = new ShippingOrderSn()
                        {
                            LineNo = lineno.ToString(),
                            AssignId = assign.AssignId,
                            ItemId = f.ItemId,
                            Qty = f.Qty,
                            SN = f.Sn,
                            ShippingOrderDetailId = assign.ShippingOrderDetailId,
                            ShippingOrderId = assign.ShippingOrderId,
                            SourceType = SourceType.Onhand
                        };
                        soSnEntityList.Add(soSn);
                        allSoSnDic.Add(f.Sn, soSn);
                        lineno += 1;
                    }
                });
                // All new rows from this call are written in one batch after the loop.
                base.Resolve<CommonController>().BatchSave(soSnEntityList);
            }
        
        }

        /// <summary>
        /// 创建或更新包装分配
        /// </summary>
        private void CreateUpdatePickPackingAssign(string soNo, List<string> soSns, EntityList<PackingLabelAssign> soPackAssigns = null)
        {
            // With no serials there is nothing to resolve, so the method returns before any
            // lookup.
            if (!soSns.Any())
            { return; }
            var packingLabelAssignController = base.Resolve<PackingLabelAssignController>();
            //当前需要取出的条码相关箱条码
            var highLables = base.Resolve<PackingLabelExService>().GetHighestLabelBaseDatas(soSns);
            var newPackNos = highLables.Select(p => p.No).Distinct().ToList();
            var updateAssignPkgNos = new List<string>();
            var packAssignDatas = new List<PackAssignData>();
            if (soPackAssigns == null)
            {
                // When the caller passes no assignments, they are loaded by this order number and
                // the ShippingOrder type name.
                soPackAssigns = packingLabelAssignController.GetPackingLabelAssignByBillNo(new List<string>() { soNo }, typeof(ShippingOrder).FullName, null);
            }
            newPackNos.ForEach(f =>
            {
                // A package with no assignment gets a new record that is Outbound from the start.
                // An existing assignment is moved to Outbound only if it is still PreAssign;
                // assignments in any other state are left as they are.
                if (!soPackAssigns.Any(a => a.PackageNo == f))
                {
                    packAssignDatas.Add(new PackAssignData()
                    {
                        EntityType = typeof(ShippingOrder).FullName,
                        LastState = PackageState.Outbound,
                        OrderNo = soNo,
                        PackageNo = f,
                        State = PackageState.Outbound
                    });
                }
                else
                {
                    var packAssign = soPackAssigns.FirstOrDefault(a => a.PackageNo == f);
                    if (packAssign.PackageState == PackageState.PreAssign) updateAssignPkgNos.Add(f);
                }
            });
            // New records are created before updates run, and each call is skipped when its list
            // is empty.
            if (packAssignDatas.Count > 0) packingLabelAssignController.CreatePackingAssign(packAssignDatas, TransType.PackingLabelAssignPicked);
            if (updateAssignPkgNos.Any()) packingLabelAssignController.UpdatePackingAssigns(updateAssignPkgNos, PackageState.Outbound, TransType.PackingLabelAssignPickedUpdate);            
        }

        /// <summary>
        /// 创建发运单
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public virtual string CreateShippingOrderData(SOParameData data, Dictionary<string, Supplier> supplierDict, Dictionary<string, Customer> customerDict, Dictionary<string, Enterprise> enterpriseDict, double? toErpLocId = null)
        {
            var so = new ShippingOrder();
            so.GenerateId();
            //赋值给单头
            so.OrderType = (OrderType)data.OrderType;
            // The number is generated by order type, so OrderType must be set first.
            so.No = base.Resolve<ShippingOrderService>().GetShippingOrderNoByOrderType(so.OrderType);

            // 单据的交易类型选分配时的选择
            so.TransactionId = data.TransactionId;
            so.DeliveryDate = DateTime.Now;
            so.Remark = data.Remark;
            so.RequireNo = data.RequireNo;
            so.SourceNo = data.RequireNo;
            so.IsPartShipping = false;
            if (!data.SupplierCode.IsNullOrEmpty() && supplierDict.ContainsKey(data.SupplierCode))
                so.SupplierId = supplierDict[data.SupplierCode].Id;
            if (!data.CustomerCode.IsNullOrEmpty() && customerDict.ContainsKey(data.CustomerCode))
                so.CustomerId = customerDict[data.CustomerCode]?.Id;
            // This state is overwritten below; the header is saved with
            // ShippingOrderState.Delivery.
            so.OrderState = ShippingOrderState.Audited;
            so.ShippingWareHouseId = data.WarehouseId;
            so.PriorityType = PriorityType.RetrievalDate;
            if (!data.EnterpriseCode.IsNullOrEmpty() && enterpriseDict.ContainsKey(data.EnterpriseCode))
                so.EnterpriseId = enterpriseDict[data.EnterpriseCode]?.Id;
            //直接发货
            so.IsRelease = true;
            so.ReleaseDate = DateTime.Now;
            so.ReleaserId = AppRuntime.IdentityId;
            so.OrderState = ShippingOrderState.Delivery;
            so.ProcessSegment = data.ProcessSegment;
            // An enterprise found by code takes precedence; otherwise data.EnterpriseId is used.
            so.EnterpriseId = so.EnterpriseId ?? data.EnterpriseId;
            so.SourceType = SourceType.Onhand;
            // The header is saved here and saved again after assignment data is created.
            Save(so);
            //标签条码数据{relationNo,LabelBaseDataExt}
            Dictionary<string, LabelBaseDataExt> labelDict = new Dictionary<string, LabelBaseDataExt>();
            var packingLabelExService = base.Resolve<PackingLabelExService>();
            // Labels are keyed by their No. ToDictionary throws if two returned labels share a No,
            // and an empty result rejects the request.
            var labelList = packingLabelExService.GetLabelBaseDataExts(data.RIDList, false);
            if (labelList.Count > 0)
            {
                labelDict = labelList.ToDictionary(p => p.No, p => p);

            }
            else
            {
                throw new ValidationException("传递过来的序列号不存在标签查询表".L10N());
            }
            //序列号状态表{sn,LabelSnLocationData}
            Dictionary<string, LabelSnLocationData> snDict = new Dictionary<string, LabelSnLocationData>();
            var packingLabelSnService = base.Resolve<PackingLabelSnService>();
            // Serial location rows are keyed by Sn, with the same duplicate and empty-result
            // behaviour as the labels.
            var snList = packingLabelSnService.GetLabelSnLocationDatas(data.RIDList);
            if (snList.Count > 0)
            {
                snDict = snList.ToDictionary(p => p.Sn, p => p);
            }
            else
            {
                throw new ValidationException("传递过来的序列号不存在序列号状态表".L10N());
            }
            //批次数据
            var lotCodes = labelList.Select(p => p.Lot).Distinct().ToList();
            var lots = base.Resolve<LotController>().GetLot(lotCodes);
            var lotDict = lots.ToDictionary(p => p.Code, p => p);


            //发运单详细数据{ItemId,ShippingOrderDetail}
            var soDetaiDict = CreatShippingOrderDetailData(toErpLocId, so, data, labelDict);
            //调用分配同仓库库存查询方法
            var onhandParamDataList = new List<OnhandData>();
            // Every submitted serial must have a state row. labelDict[p] also assumes a label
            // exists for every serial, so a serial with a state row but no label throws
            // KeyNotFoundException. Each request asks for Inspected stock at the serial's
            // location, LPN, storer, project, task and extended property.
            data.RIDList.ForEach(p =>
            {
                LabelSnLocationData onhand;
                if (!snDict.TryGetValue(p, out onhand))
                {
                    throw new ValidationException("序列号:[{0}]不存在序列号状态表中".L10nFormat(p));
                };
                onhandParamDataList.Add(new OnhandData()
                {
                    ItemId = labelDict[p].ItemId.Value,
                    LocationId = onhand.StorageLocationId.Value,
                    LotCode = labelDict[p].Lot,
                    Param = new InvOptionalParam()
                    {
                        Lpn = onhand.Lpn,
                        StorerCode = onhand.StorerCode,
                        ProjectNo = onhand.ProjectNo,
                        TaskNo = onhand.TaskNo,
                        State = OnhandState.Inspected,
                        ItemExtProp = onhand.ItemExtProp                        
                    }
                });
            });
            var onhands = base.Resolve<InvOnhandController>().GetLotLpnOnhandByRID(so.ShippingWareHouseId, onhandParamDataList);
            // The check compares totals only. For example, labels of 4 and 6 need 10, so onhands
            // with 7 available in total are rejected even if one row alone could cover a single
            // label.
            if (onhands.Sum(p => p.AvailableQty) < labelDict.Sum(p => p.Value.Qty))
                throw new ValidationException("查询库存可用数不足!".L10N());
            //发运单头调用分配方法
            CreateShippingOrderAssignData(so, data, onhands, snDict, soDetaiDict, lotDict);
            Save(so);
            //发运单Sn创建
            CreateShippingOrderSnData(so, data, soDetaiDict, labelDict);
            return so.No;
        }

        private Dictionary<double, ShippingOrderDetail> CreatShippingOrderDetailData(double? toErpLocId, ShippingOrder so, SOParameData data, Dictionary<string, LabelBaseDataExt> labelDict)
        {
            //发运单详细数据{ItemId,ShippingOrderDetail}
            var soDetaiDict = new Dictionary<double, ShippingOrderDetail>();
            if (labelDict.Count > 0)
            {
                // Labels are grouped by item, extended property, extended property name and
                // LotAtt08, and each group becomes one detail with the summed label quantity. For
                // example, labels for item 7 with quantities 2 and 3 and the same attributes give
                // one detail of 5.
                var shippingOrderDatas = labelDict.GroupBy(p => new
                {
                    ItemId = p.Value.ItemId,
                    ItemExtProp = p.Value.ItemExtProp,
                    ItemExtPropName = p.Value.ItemExtPropName,
                    LotAtt08 = p.Value.LotAtt08
                }).Select(p => new
                {
                    ItemId = p.Key.ItemId,
                    ItemExtProp = p.Key.ItemExtProp,
                    ItemExtPropName = p.Key.ItemExtPropName,
                    LotAtt08 = p.Key.LotAtt08,
                    Qty = p.Sum(q => q.Value.Qty),
                    Labels = p.ToList()

                }).Distinct().ToList();
                shippingOrderDatas.ForEach(p =>
                {
                    var soDetaiEntity = new ShippingOrderDetail();
                    soDetaiEntity.GenerateId();
                    // Every detail gets LineNo "1".
                    soDetaiEntity.LineNo = (1).ToString();
                    // Assign, expect, picking and shipping quantities are all set to the group
                    // total, because the order is created as already delivered.
                    soDetaiEntity.AssignQty = p.Qty;
                    soDetaiEntity.ExpectQty = p.Qty;
                    soDetaiEntity.ToErpWarehouseId = toErpLocId;
                    soDetaiEntity.ItemId = p.ItemId.Value;
                    soDetaiEntity.OrderState = ShippingOrderState.Delivery;
                    soDetaiEntity.PickingQty = p.Qty;
                    soDetaiEntity.ShippingOrderId = so.Id;
                    soDetaiEntity.ShippingQty = p.Qty;
                    soDetaiEntity.LotAtt08 = p.LotAtt08;
                    soDetaiEntity.ItemExtProp = p.ItemExtProp;
                    soDetaiEntity.ItemExtPropName = p.ItemExtPropName;
                    soDetaiEntity.ItemManagerName = soDetaiEntity.Item?.ItemManager?.Name;
                    soDetaiEntity.OrderNo = data.WorkOrderNo;
                    soDetaiEntity.ShippingDate = DateTime.Now;
                    soDetaiEntity.ShipperId = AppRuntime.IdentityId;
                    //分配默认规则
                    var assignRuleData = base.Resolve<StrategyCommonController>().GetEnabelAssignRuleData(soDetaiEntity.ItemId, so.ShippingWareHouseId, so.OrderType, so.CustomerId);
                    if (assignRuleData == null) throw new ValidationException("未配置默认分配规则".L10N());
                    soDetaiEntity.AssignRuleId = assignRuleData.Id;
                    //周转
                    var turnOverRuleData = base.Resolve<StrategyCommonController>().GetEnabelTurnOverRuleData(soDetaiEntity.ItemId, so.ShippingWareHouseId, so.OrderType, so.CustomerId);
                    if (turnOverRuleData == null) throw new ValidationException("未配置默认周转规则".L10N());
                    soDetaiEntity.TurnOverRuleId = turnOverRuleData.Id;
                    SetSoDetailWoQty(soDetaiEntity, data.WoQty);
                    // The dictionary is keyed by item id only. When one item splits into several
                    // groups (different extended property or LotAtt08), only the first detail is
                    // kept in the dictionary, although every detail is added to the header list
                    // and saved.
                    if (!soDetaiDict.ContainsKey(p.ItemId.Value))
                        soDetaiDict.Add(p.ItemId.Value, soDetaiEntity);
                    so.ShippingOrderDetailList.Add(soDetaiEntity);
                    Save(soDetaiEntity);
                });
            }
            return soDetaiDict;
        }

        /// <summary>
        /// Called once for each new detail with the request's WoQty. The body is empty, so nothing
        /// changes unless a derived controller overrides it.
        /// </summary>
        public virtual void SetSoDetailWoQty(ShippingOrderDetail shippingOrderDetail,decimal woQty)
        {

        }
    }
}
