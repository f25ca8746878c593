/*
 * Implements manual picking for a shipping order: query endpoints return pickable order details,
 * classify a scanned location or label, list onhand rows, and check FIFO days, while the submit
 * endpoint checks the request, rebalances onhand picking quantities to match scanned label
 * quantities, and then runs SubmitManualPick. SubmitManualPick loads the order, checks locations,
 * lots, onhand and serials, optionally unbinds scanned labels, runs the pick handling and moves
 * the picked details toward shipping. HandleManualPkgAssignData links the order's serial rows to
 * assign records, zeroes labels sitting in line-side warehouses, marks serials picked, creates
 * package assignments and relocates serial inventory. Submission order matters: ValidateSubmit,
 * then UnanimousOnhandQty, then SubmitManualPick.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Api;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Core.Common;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Utils;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Interfaces.Datas;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Shipment.Interfaces.Data;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common.Datas;
using CYVIVO.CSM;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.ShipPlan;
using CYVIVO.EventMessages.WMS.Shipment;
namespace CYVIVO.WMS.Shipment.Interfaces
{
    public partial class ShipmentController : DomainController,IShipmentService
    {
        /// <summary>
        /// Sets AssignId on the given soSns in place, and uses those AssignIds in its last step, so
        /// the matching loop must run before the relocation loop; onhands supplies the stock rows
        /// that label groups are matched against.
        /// </summary>
        private void HandleManualPkgAssignData(ShippingOrder so, EntityList<ShippingOrderAssign> shippingOrderAssignList, EntityList<ShippingOrderSn> soSns, EntityList<LotLpnOnhand> onhands)
        {
            var labelSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();
            var itemIds = shippingOrderAssignList.Select(p=>p.ItemId).Distinct().ToList();
            var itemStockDataHandle = new ItemStockDataHandle(itemIds);
            // Used as a lookup by item id; only assign rows whose item is a key here get their
            // serial inventory moved in the final loop.
            var locationItemIds = itemStockDataHandle.GetLocationItems();
            var locLabelList = new List<string>();
            var sns = soSns.Select(p=>p.SN).ToList();
            var snData = labelSnService.GetLabelSnLocationDatas(sns);
            var whs = AppRuntime.Service.Resolve<WarehouseController>().GetWarehouseByCategoryName(null, null, "线边仓");
            var linesideWhIds = whs.Select(p=>p.Id).ToList();
            // Labels whose location data has no warehouse id are never selected, even if they are
            // otherwise in scope.
            var unBindLabels = snData.Where(p =>p.WarehouseId.HasValue&& linesideWhIds.Contains(p.WarehouseId.Value)).Select(p => p.Sn).ToList();
            //处理线边仓的标签，解绑
            if (unBindLabels.Count() > 0)
                unBindLabels.SplitDataExecute(
                sons =>{
                    // Runs in batches of up to 1000 label numbers per update, setting the
                    // remaining quantity of those labels to zero.
                    DB.Update<ItemLabel>().Set(p => p.RemainQty, 0).Where(p => sons.Contains(p.Label)).Execute();
                }
                ,1000);
            //解绑扫码信息
            snData.GroupBy(a => new
            {
                Lot = a.Lot,
                TaskNo = a.TaskNo,
                ProjectNo = a.ProjectNo,
                StorerCode = a.StorerCode,
                OnhandState = a.OnhandState,
                StorageLocationId = a.StorageLocationId
            }).ForEach(p=> {
                //查询标签的库存
                var onhandDatas = onhands.Where(f => f.LotCode == p.Key.Lot
                && f.TaskNo == p.Key.TaskNo
                && f.ProjectNo == p.Key.ProjectNo
                && f.StorerCode == p.Key.StorerCode
                && f.State == p.Key.OnhandState
                && f.StorageLocationId == p.Key.StorageLocationId)
                .ToList();
                // For each label group, takes the order's serial rows whose SN is in the group and
                // regroups them by shipping order detail id.
                soSns.Where(f => p.Select(b=>b.Sn).Contains(f.SN)).GroupBy(f => f.ShippingOrderDetailId).ForEach(
                sns =>{
                    // An assign qualifies only if it belongs to that detail and points at one of
                    // the onhand rows matched for the group.
                    var assignList = shippingOrderAssignList.Where(a => a.ShippingOrderDetailId == sns.Key&& onhandDatas.Select(b=>b.Id).Contains(a.LotLpnOnhandId));

                    // When several assigns qualify, each one overwrites AssignId, so the last one
                    // wins, and each SN is added to locLabelList once per qualifying assign.
                    assignList.ForEach(a =>{
                        sns.ForEach(f =>{
                            f.AssignId = a.AssignId;
                            locLabelList.Add(f.SN);
                        });
                    });
                });
            });
            //修改序列号为已拣货
            if (sns.Count>0)
                labelSnService.UpdatePackingLabelSnState(sns,SNState.Pick);
            //创建包装分配关系，新包装
            var paController = AppRuntime.Service.Resolve<PackingLabelAssignController>();
            // Only serials that got an assign above lead to package assignments; if none matched,
            // no packages are created.
            if (locLabelList.Any())
            {
                var labels = AppRuntime.Service.Resolve<PackingLabelExService>().GetHighestLabelBaseDatas(locLabelList);
                var assignDatas = new List<PackAssignData>();
                // Distinct on the label number gives each top-level package one assignment record,
                // even when several picked serials sit in it.
                labels.Select(p => p.No).Distinct().ForEach(l =>{
                    var data = new PackAssignData();
                    data.PackageNo = l;
                    data.OrderNo = so.No;
                    data.EntityType = typeof(ShippingOrder).FullName;
                    data.State = PackageState.Pick;
                    data.LastState = PackageState.Pick;
                    assignDatas.Add(data);
                });
                paController.CreatePackingAssign(assignDatas, TransType.PackingLabelAssign);
            }
            //修改序列号库存的库位,标签
            shippingOrderAssignList.ForEach(s => {
                // Serials are selected by the AssignId written above, so serials left without an
                // assign are not relocated.
                if (locationItemIds.ContainsKey(s.ItemId)) {
                    var snList = soSns.Where(c => c.ShippingOrderId == so.Id && c.AssignId == s.AssignId).Select(c => c.SN).ToList();
                    //更新序列号库存的库位，解整母，状态为：良品
                    labelSnService.UpdatePackingLabelSns(snList, null, s.TargetStorageLocationId, s.TargetLpn, true, null,false);
                }
            });
        }
        /// <summary>
        ///  手工选择可发运，创建拣货任务
        /// </summary>
        private ManualPickRetData SubmitManualPick(List<SubmitMunualPickData> datas,bool isAutoUnBind)
        {
            // The order id comes from the first submitted entry alone; the rest of the method
            // treats all entries as belonging to that order.
            double soId = datas.FirstOrDefault().SoId;

            var soController = AppRuntime.Service.Resolve<ShippingOrderController>();
            //方案明细Id集合
            var soDtlIds = datas.SelectMany(p=>p.Onhands).Select(p=>p.SoDtlId).Distinct().ToList();

            // Loads the order's detail list and view properties with the order, since the detail
            // filter and validations below read them.
            var opt = new EagerLoadOptions();
            opt.LoadWith(ShippingOrder.ShippingOrderDetailListProperty);
            opt.LoadWithViewProperty();
            //处理原发运单的拣货数据
            var so = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrder(soId, opt);
            // Only the details referenced by submitted onhand rows take part; other details of the
            // order are untouched.
            var soDets = so.ShippingOrderDetailList.Where(p => soDtlIds.Contains(p.Id)).ToList();
            //处理查询到的拣货集合
            var onhandDatas =datas.SelectMany(p=>p.Onhands).ToList();
            //获取发运仓库
            var whId = so.ShippingWareHouseId;
            //是否存在请求取消
            soController.CheckSoIsReqCancel(new EntityList<ShippingOrder>() { so }, "人工拣货".L10N());
            //检查库位信息
            var tarLocs = ValidateLoc(whId, soDets, onhandDatas);
            //验证批次信息,批次号可以为空
            var lots = ValidateLot(soDets, onhandDatas);
            //仓库扩展属性
            var whExt = AppRuntime.Service.Resolve<WareHouseExtController>().GetWareHouseExt(whId);
            //检查库存信息
            var onhands = ValidateOnhand(so, soDets, onhandDatas);

            //获取所有的扫描标签
            var labelNos = datas.SelectMany(f => f.Sns)
                .Select(q => q.No).ToList();
            //获取所有的标签数据
            var labelDatas = AppRuntime.Service.Resolve<PackingLabelExService>().GetLabelBaseDatas(labelNos, false);

            //检查&转换数据
            var soSns = ValidateSn(soDets, onhands, datas, labelDatas, whExt.IsSameOnhand);

            //解绑序列号
            if (isAutoUnBind)
            {
                // Label numbers and scan numbers are built from the same scan list, so the two
                // lists stay index-aligned.
                var scanDatas = datas.SelectMany(p => p.Sns).ToList();
                var nos = scanDatas.Select(q => q.No).ToList();
                var scanNos = scanDatas.Select(q => q.ScanNo).ToList();
                UnbindLabels(nos, scanNos);
            }

            // The handler receives the validated locations, lots, onhand rows and serial rows from
            // the checks above.
            var retData= SubmitManualPickHandle(so, soDets, soSns, onhands, tarLocs, lots, datas, whExt);
            //更改发运单明细状态
            soController.PickingToShip(new List<double>() { so.Id },soDtlIds);
            // The detail state change runs before returning, so a failure there happens after the
            // pick handling has run.
            return retData;
        }
        /// <summary>
        /// 获取人工拣货数据
        /// </summary>
        /// <param name="warehouseId">仓库Id</param>
        /// <param name="soNo">发运单号</param>
        /// <returns></returns>
        [ApiService("人工拣货：获取指定发运单中可以人工拣货的明细")]
        [return: ApiReturn("返回发运单明细列表：MunualPickingOrderData")]
        public virtual MunualPickOrderData GetManualPickingOrderData([ApiParameter("仓库Id")] double warehouseId,[ApiParameter("发运单号")] string soNo)
        {
            // Delegates directly; warehouse id and order number pass through unchanged.
            return GetPickingOrderData(warehouseId, soNo);
        }
        /// <summary>
        /// 获取扫描识别信息
        /// </summary>
        /// <param name="warehouseId">仓库Id</param>
        /// <param name="keyWord">扫描内容</param>
        /// <param name="isAutoUnBind">自动解绑</param>
        /// <param name="soDtlIds">发运单明细Id列表</param>
        /// <returns></returns>
        [ApiService("通用扫描:库位/标签")]
        [return: ApiReturn("返回扫描识别信息：ScanData")]
        public virtual MunualPickScanData GetAutoScan([ApiParameter("仓库Id")] double warehouseId, [ApiParameter("扫描识别")] string keyWord, [ApiParameter("自动解绑")] bool isAutoUnBind, [ApiParameter("发运单明细Id列表")] List<double> soDtlIds)
        {
            // GetLoc and GetPackingLabel each fill the same result object; if neither recognizes
            // the keyword, ScanType stays at or below zero and the scan is rejected.
            var retData = new MunualPickScanData();
            //检查扫描识别
            GetLoc(warehouseId, keyWord, retData);
            //验证序列号是否存在
            GetPackingLabel(warehouseId, keyWord, retData, isAutoUnBind, soDtlIds, false);

            if (retData.ScanType <= 0) throw new ValidationException("扫描的序列号不存在或已作废".L10N());

            return retData;
        }
        /// <summary>
        /// Same flow as GetAutoScan, except that GetPackingLabel gets true as its last argument for
        /// supplier returns.
        /// </summary>
        [ApiService("供应商退货扫描识别:库位/标签")]
        [return: ApiReturn("返回扫描识别信息：ScanData")]
        public virtual MunualPickScanData GetAutoSupplierScan([ApiParameter("仓库Id")] double warehouseId, [ApiParameter("扫描识别")] string keyWord, [ApiParameter("自动解绑")] bool isAutoUnBind, [ApiParameter("发运单明细Id列表")] List<double> soDtlIds)
        {
            var retData = new MunualPickScanData();
            //检查扫描识别
            GetLoc(warehouseId, keyWord, retData);
            //验证序列号是否存在
            GetPackingLabel(warehouseId, keyWord, retData, isAutoUnBind, soDtlIds, true);

            if (retData.ScanType <= 0) throw new ValidationException("扫描的序列号不存在或已作废".L10N());

            return retData;
        }
        /// <summary>
        /// 获取指定发运单的库存信息
        /// </summary>
        /// <returns></returns>
        [ApiService("人工拣货：获取库存信息")]
        [return: ApiReturn("返回库存信息列表：List<LotLpnOnhandData>")]
        public virtual List<LotLpnOnhandData> GetManualPickOnhand([ApiParameter("库存查询参数")]List<OnhandParam> onhandParams,[ApiParameter("发运单号")]string no)
        {
            // The appoint flag is passed to the onhand query and also decides below whether
            // project and task numbers must match.
            var service = AppRuntime.Service.Resolve<InvOnhandController>();
            var appoint = AppRuntime.Service.Resolve<ShippingOrderController>().GetIsAllotAppoint();
            var results = service.GetLotLpnOnhandData(onhandParams, appoint);
            //检查仓库模式
            var whId = onhandParams.FirstOrDefault().WarehouseId;
            var whExt= AppRuntime.Service.Resolve<WareHouseExtController>().GetWareHouseExt(whId);
            var param = onhandParams.First();
            //如果是模拟库存模式，添加已分配的待拣货的库存
            if (!whExt.IsSameOnhand)
            {
                // With no state label given, the normal state is used for matching assign rows.
                var state = OnhandState.Nomarl;
                if (param.OnhandState != null)
                    state = (OnhandState)param.OnhandState.LabelToEnum(typeof(OnhandState));

                // Empty project, task and storer values become "*" before the comparison below, so
                // an assign row matches only if it holds "*" there.
                if (param.ProjectNo.IsNullOrEmpty()) param.ProjectNo = "*";
                if (param.TaskNo.IsNullOrEmpty()) param.TaskNo = "*";
                if (param.StorerCode.IsNullOrEmpty()) param.StorerCode = "*";

                var datas = AppRuntime.Service.Resolve<ShippingOrderService>().GetSoAssignsBySoNo(no, new EagerLoadOptions().LoadWithViewProperty());
                // Keeps confirmed assignments not yet picked that match every key; project and
                // task numbers are compared only when appoint is on.
                var physicalOnhandDatas = datas.Where(a => a.IsConfirm 
                && !a.IsPicking 
                && a.ItemId == param.ItemId
                && a.ItemExtProp == param.ItemExtProp
                && a.LotCode == param.Lot
                && a.StorerCode == param.StorerCode
                && a.LotLpnOnhandStorageLocationId == param.LocId
                && a.Lpn == param.Lpn
                && a.LotLpnOnhandState == state
                && (!appoint || (a.ProjectNo == param.ProjectNo && a.TaskNo == param.TaskNo)));
                if (physicalOnhandDatas.Any())
                {
                    physicalOnhandDatas.ForEach(a =>
                    {
                        // An onhand row already returned gets the assigned quantity added to its
                        // available quantity, e.g. available 5 plus assigned 3 gives 8; otherwise
                        // a new row is added whose quantity, available and allotted values all
                        // equal the assigned quantity.
                        var onhand = results.FirstOrDefault(b => b.Id == a.LotLpnOnhandId);
                        if (onhand != null)
                            onhand.AvailableQty += a.AssignQty;
                        else
                            results.Add(new LotLpnOnhandData()
                            {
                                Id = a.LotLpnOnhandId,
                                AvailableQty= a.AssignQty,
                                ItemExtProp=a.ItemExtProp,
                                ItemExtPropName=a.ItemExtPropName,
                                LocationId=a.LotLpnOnhandStorageLocationId,
                                LocationCode=a.LotLpnOnhandStorageLocationCode,
                                Lot=a.LotCode,
                                AllottedQty=a.AssignQty,
                                LPN =a.Lpn,
                                ProjectNo=a.ProjectNo,
                                TaskNo=a.TaskNo,
                                Qty=a.AssignQty,
                                OnhandState=a.OnhandState.ToLabel(),
                                StorerCode=a.StorerCode
                            });
                    });
                }
            }

            return results;
        }
        public virtual void VailiSalaOut(ShippingOrderDetail Detail, PackingLabelEx labelEx)
        {
            // Compares the detail's sales order number with the label's LotAtt09 and throws on any
            // difference, including when only one side is null.
            if (Detail.SaleOrderNo != labelEx.LotAtt09)
            {
                throw new ValidationException("销售出库单为按订单发货，扫描序列号的销售订单和销售出库的销售订单不一致！".L10N());
            }
        }
        /// <summary>
        /// 检查库存是否超过fifo
        /// </summary>
        /// <param name="lotlpnonhandIds"></param>
        [ApiService("人工拣货：检查FIFO天数")]
        public virtual void CheckManualPickOnhand([ApiParameter("库存ID集合")] List<double> lotlpnonhandIds)
        {
            // Passes the onhand id list unchanged to the FIFO check.
            CheckOnhandFifo(lotlpnonhandIds);
        }
        /// <summary>
        ///  人工拣货：提交
        /// </summary>
        /// <param name="datas">提交参数</param>
        /// <param name="isAutoUnBind">自动解绑</param>
        /// <returns></returns>
        [ApiService("人工拣货：提交")]
        public virtual ManualPickRetData SubmitManualPickData([ApiParameter("提交参数")]List<SubmitMunualPickData> datas,[ApiParameter("自动解绑")] bool isAutoUnBind)
        {
            // The request is checked first, then onhand quantities are aligned with scanned
            // quantities, and only then is the pick submitted.
            ValidateSubmit(datas);
            UnanimousOnhandQty(datas);
            return SubmitManualPick(datas, isAutoUnBind);
        }
        #region 人工拣货入口  
        /// <summary>
        /// 更新库存数量根据序列号数据为准
        /// </summary>
        /// <param name="datas"></param>
        public virtual void UnanimousOnhandQty(List<SubmitMunualPickData> datas)
        {
            foreach (var data in datas)
            {
                // Sums scanned quantity per location, detail, lot and LPN, e.g. two labels of 4
                // and 6 at one key give 10.
                var snPickingQty = data.Sns.GroupBy(p => new { p.LocCode, p.SoDtlId ,p.Lot,p.Lpn}).ToDictionary(p => p.Key, s => s.Sum(k => k.Qty));
                var result = new List<SubmitOnhandData>();
                foreach (var sn in snPickingQty)
                {
                    // Onhand rows for the same location, detail, lot and LPN share the scanned
                    // total.
                    var dataOnhands = data.Onhands.Where(p => p.SourceLocCode == sn.Key.LocCode && p.SoDtlId == sn.Key.SoDtlId && p.Lot == sn.Key.Lot && p.SourceLpn == sn.Key.Lpn).ToList();
                    if (dataOnhands.Any())
                    {
                        // The group's summed quantity is split between the matching onhand rows.
                        // Each row but the last keeps at most its own PickingQty, and the last
                        // row takes what remains; a row left with nothing is not picked.
                        var lastOnhand = dataOnhands.Last();
                        lastOnhand.PickingQty = sn.Value;
                        // Worked example: total 10 and rows with PickingQty 4, 8, 3: the last row
                        // is set to 10; the first keeps 4, leaving 6; the second is cut to 6,
                        // leaving 0; the last row is dropped, so 4 and 6 are picked.
                        dataOnhands.Take(dataOnhands.Count - 1).ForEach(e =>
                        {
                            if (e.PickingQty > lastOnhand.PickingQty) e.PickingQty = lastOnhand.PickingQty;
                            lastOnhand.PickingQty -= e.PickingQty;
                        });
                        result.AddRange(dataOnhands.Where(e => e.PickingQty > 0));
                    }
                    else
                    {
                        // A single scanned group with no matching onhand row rejects the whole
                        // submission.
                        throw new ValidationException("扫描标签的库存不在拣货库存记录中".L10N());
                    }
                }
                // Onhand rows not matched by any scanned group are dropped, so only rows backed by
                // scanned labels are submitted.
                data.Onhands = result;
            }
        }
        #endregion
    }
}
