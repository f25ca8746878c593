/*
 * Supports manual picking of shipping orders. It checks a picking submission against the order
 * line, the on-hand stock and the target LPN, builds pick task records from confirmed assignments,
 * and assembles the line and assignment rows shown on the manual picking screen. When a line has
 * no usable assignment, GetPickingOrderDtlExtData calls GetAssignOnhand to suggest a location, and
 * both leave out the locations returned by GetNotPickingLocationList. The label methods check a
 * scanned packing label, its lowest-level labels and their serial-number records. The validation
 * methods change no state and throw ValidationException with a localized message at the first rule
 * that fails.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;
using CYVIVO;
using CYVIVO.Services;

using CYVIVO.Rbac;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Core;
using CYVIVO.Core.Enums;
using CYVIVO.Common.Configs;

using CYVIVO.Warehouses;
using CYVIVO.Packages;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;


using CYVIVO.WMS.Shipment;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    public partial class ShipmentController
    {
        #region 逻辑验证

        /// <summary>
        /// Checks run in a fixed order and the first failure throws, so line state and remaining
        /// quantity are checked before the on-hand record is looked at. The remaining quantity is
        /// ExpectQty minus PickingQty: with 10 expected and 4 picked, a pick of 7 fails and a pick
        /// of 6 passes.
        /// </summary>
        private void ValiateManualPicking(SubmitPickingOrderData submitData, ShippingOrder so,
            ShippingOrderDetail soDetail, LotLpnOnhand lotLpnOnhand, EntityList<LotLpnOnhand> lotLpnOnhandList, StorageLocation targetLocation)
        {

            if (soDetail == null) throw new ValidationException("发运单明细行为空".L10N());
            // Only lines in Audited or PartPicking state can be picked manually, and every other
            // state is rejected.
            if (soDetail.OrderState != ShippingOrderState.Audited && soDetail.OrderState != ShippingOrderState.PartPicking) throw new ValidationException("发运单明细行号:{0}状态不是审核,不能进行人工拣货操作".L10nFormat(soDetail.LineNo));
            // When the line names an LPN, the source LPN must be exactly that LPN. An empty
            // appointment accepts any source.
            if (!soDetail.AppointLpn.IsNullOrEmpty() && soDetail.AppointLpn != submitData.SourceLpn) throw new ValidationException("确认源LPN:{0}不存在指定LPN:{1}下".L10nFormat(submitData.SourceLpn, soDetail.AppointLpn));
            if ((soDetail.ExpectQty - soDetail.PickingQty) < submitData.PickingQty) throw new ValidationException("拣货数量:[{0}]超过了待拣数:[{1}]".L10nFormat(submitData.PickingQty, soDetail.ExpectQty - soDetail.PickingQty));
            if (lotLpnOnhand == null) throw new ValidationException("当前拣货位置没有库存".L10N());
            if (lotLpnOnhand.AvailableQty < submitData.PickingQty) throw new ValidationException("当前拣货位置库存可用数为:{0}".L10nFormat(lotLpnOnhand.AvailableQty));
            // The stock owner must equal the order's shipper code exactly, with no wildcard
            // applied.
            if (lotLpnOnhand.StorerCode != so.ShipperCode) throw new ValidationException("当前拣货位置库存货主:[{0}]与单据货主:[{1}]不一致".L10nFormat(lotLpnOnhand.StorerCode, so.ShipperCode));
            // Project and task number are only enforced when the line names them.
            if (soDetail.AppointProject.IsNotEmpty() && lotLpnOnhand.ProjectNo != soDetail.AppointProject)
                throw new ValidationException("当前拣货位置库存项目:[{0}]与指定项目:[{1}]不一致".L10nFormat(lotLpnOnhand.ProjectNo, soDetail.AppointProject));
            if (soDetail.AppointTaskNo.IsNotEmpty() && lotLpnOnhand.TaskNo != soDetail.AppointTaskNo)
                throw new ValidationException("当前拣货位置库存任务号:[{0}]与指定任务号:[{1}]不一致".L10nFormat(lotLpnOnhand.TaskNo, soDetail.AppointTaskNo));
            // 校验是否整托
            if (submitData.TargetLpn != "*")
            {
                // A target LPN of "*" skips the pallet checks. Otherwise the target LPN is looked
                // up in the supplied on-hand list and may be absent. A target LPN that differs
                // from the source fails only if it already sits in a location other than
                // targetLocation.
                var targetLpn = lotLpnOnhandList.FirstOrDefault(p => p.Lpn == submitData.TargetLpn);
                if (submitData.SourceLpn == submitData.TargetLpn)
                {
                    // Picking onto the source LPN itself moves the whole pallet, so the quantity
                    // must equal that LPN's on-hand Qty: an LPN holding 20 accepts only a pick of
                    // 20. The list is expected to contain the source LPN in this branch.
                    if (targetLpn.Qty != submitData.PickingQty)
                        throw new ValidationException("LPN【{0}】只能整托移动！".L10nFormat(submitData.TargetLpn));
                }
                else if (submitData.SourceLpn != submitData.TargetLpn && targetLpn != null && targetLpn.StorageLocationId != targetLocation.Id)
                    throw new ValidationException("LPN【{0}】已经存在于库位【{1}】".L10nFormat(submitData.TargetLpn, targetLpn.StorageLocation.Code));
            }
        }

        #endregion

        /// <summary>
        /// Walks the orders, then each order's lines whose Id is in shippingOrderDetailList, then
        /// each line's confirmed assignments whose Id is in assignIdList, and emits one Pick task
        /// per assignment. Unconfirmed or unselected assignments produce nothing, so empty id lists
        /// give an empty result. Every task shares the same employeeNo and the same empList
        /// instance.
        /// </summary>
        private List<TaskCollectData> CreateTaskData(List<ShippingOrder> shippingOrderList, List<double> shippingOrderDetailList, List<double> assignIdList
            , string employeeNo, List<double> empList)
        {
            List<TaskCollectData> taskList = new List<TaskCollectData>();
            shippingOrderList.ForEach(p =>
            {
                p.ShippingOrderDetailList.Where(q => shippingOrderDetailList.Contains(q.Id)).ForEach(q =>
                {

                    p.ShippingOrderAssignList.Where(a => a.ShippingOrderDetailId == q.Id && assignIdList.Contains(a.Id) && a.IsConfirm ).ForEach(a =>
                    {
                        TaskCollectData taskData = new TaskCollectData();
                        taskData.operationType = OperationType.Pick;
                        taskData.SecondLineNo = a.AssignId;
                        taskData.Item = a.Item;
                        taskData.Lot = a.Lot;
                        CYVIVO.Inventory.Transactions.StockTrans stockTrans = new CYVIVO.Inventory.Transactions.StockTrans();
                        stockTrans.FromLpn = a.Lpn;
                        stockTrans.FromLocationId = a.SourceStorageLocationId;

                        // The destination uses the explicit target location and LPN when
                        // TargetStorageLocationId is set. Otherwise it falls back to the picking
                        // location and picking LPN, and PickingStorageLocationId must then have a
                        // value or .Value throws.
                        stockTrans.ToLpn = a.TargetStorageLocationId.HasValue ? a.TargetLpn : a.PickingLpn;
                        stockTrans.ToLocationId = a.TargetStorageLocationId.HasValue ? a.TargetStorageLocationId.Value : a.PickingStorageLocationId.Value;
                        stockTrans.Qty = a.AssignQty;
                        // The stock movement is keyed by the assignment Id, giving one entry per
                        // task.
                        taskData.StockTransList.Add(a.Id, stockTrans);
                        //事务数据
                        var data = new CYVIVO.Inventory.TransactionProcessing.BaseTransactionData();
                        // StorerCode is set from the order's shipper here but is overwritten below
                        // by the owner of the assigned on-hand record. The transaction therefore
                        // carries the on-hand owner.
                        data.StorerCode = p.ShipperCode;
                        data.BillNo = p.No;
                        data.BillId = p.Id;
                        data.BillDetailId = q.Id;
                        data.BillDetailNo = q.LineNo;
                        data.EmployeeNo = employeeNo;
                        data.Remark = p.Remark;
                        data.SourceBillId = p.SourceKey;
                        data.SourceBillDtlId = q.SourceKey;
                        data.OrderType = p.OrderType; data.TransactionId = p.TransactionId;
                        // Each task is recorded as a sale-out pick at shipping-order task level,
                        // whatever OrderType was copied from the order above.
                        data.TransactionType = CYVIVO.Inventory.Transactions.TransactionType.SaleOutPick;
                        data.TaskLevel = CYVIVO.Inventory.Task.TaskLevel.ShippingOrder;
                        data.StorerCode = a.PickingLotLpnOnhandStorerCode;
                        data.ProjectNo = a.PickingLotLpnOnhandProjectNo;
                        data.TaskNo = a.PickingLotLpnOnhandTaskNo;
                        data.OnhandState = a.PickingLotLpnOnhandState;
                        taskData.BaseTransactionData = data;
                        taskData.EmployeeIdList = empList;//Hack 人员Id
                        taskList.Add(taskData);
                    });
                });
            });

            return taskList;
        }


        #region 人工拣货查询

        /// <summary>
        /// 获取分配库存
        /// </summary>
        /// <returns></returns>
        public virtual LotLpnOnhand GetAssignOnhand(ShippingOrder so, ShippingOrderDetail soDetail, bool isExceptErpNotLocation = false)
        {
            // Builds a single assignment request from the order header and the line. The requested
            // Qty is the full ExpectQty, not the quantity still to pick. A project or task number
            // the line does not name is sent as "*".
            var paramList = new List<AssignParam>();
            paramList.Add(new AssignParam()
            {
                ItemId = soDetail.ItemId,
                WarehouseId = so.ShippingWareHouseId,
                AppointLotId = soDetail.AppointLotId,
                AppointLpn = soDetail.AppointLpn,
                AppointStorageLocationId = soDetail.AppointStorageLocationId,
                AppointStorageAreaId = soDetail.AppointStorageAreaId,
                TransactionId = so.TransactionId,
                OrderType = so.OrderType,
                AssignRuleId = soDetail.AssignRuleId,
                TurnOverRuleId = soDetail.TurnOverRuleId,
                CustomerId = so.CustomerId,
                DepartmentId = so.EnterpriseId,
                Qty = soDetail.ExpectQty,
                InvItemExtProp = soDetail.ItemExtProp,
                StorerCode = so.ShipperCode,
                ProjectNo = soDetail.AppointProject.IsNotEmpty() ? soDetail.AppointProject : "*",
                TaskNo = soDetail.AppointTaskNo.IsNotEmpty() ? soDetail.AppointTaskNo : "*",

                LotAtt01 = soDetail.LotAtt01,
                LotAtt02 = soDetail.LotAtt02,
                LotAtt03 = soDetail.LotAtt03,
                LotAtt04 = soDetail.LotAtt04,
                LotAtt05 = soDetail.LotAtt05,
                LotAtt06 = soDetail.LotAtt06,
                LotAtt07 = soDetail.LotAtt07,
                LotAtt08 = soDetail.LotAtt08,
                LotAtt09 = soDetail.LotAtt09,
                LotAtt10 = soDetail.LotAtt10,
                LotAtt11 = soDetail.LotAtt11,
                LotAtt12 = soDetail.LotAtt12,
            });
            // The returned candidates are narrowed by the filters below, and the first one that
            // remains is the result.
            var assignList = AppRuntime.Service.Resolve<Strategy.AssignStrategyController>().GetAssignOnhands(paramList, new Dictionary<double, decimal>(), null, true);
            if (isExceptErpNotLocation)
            {
                //人工拣货界面根据后台配置剔除WCS库存
                var exceptLocationList = GetNotPickingLocationList(false);
                var exceptLocationIds = exceptLocationList.Select(p => p.Id).Distinct().ToList();
                // Drops candidates in locations listed by GetNotPickingLocationList(false). The
                // manual picking screen asks for this through isExceptErpNotLocation.
                assignList = assignList.Where(p => !exceptLocationIds.Contains(p.StorageLocationId)).ToList();
            }

            // 序列号问题 当订单detail 的批次属性为空 且 库存的序列号属性一样 都不会进入分配列表 而不指定序列号的订单是需要可以分配出去
            if (soDetail.LotAtt09.IsNullOrEmpty() && so.ShippingWareHouse?.Code == "CP"  ) assignList = assignList.Where(p => p.LotAtt09 == null || p.LotAtt09 == "").ToList();

            // For warehouse code CP and a line with no LotAtt09, only candidates with a null or
            // empty LotAtt09 are left at this point. When no candidate remains, the method returns
            // null rather than throwing.
            if (assignList.Any()) return assignList.FirstOrDefault();
            else return null;
        }

        /// <summary>
        /// Builds one display row per line in detailList and appends the rows to result.Details.
        /// Per-item serial, location and partition flags come from itemStockDataList, matched by
        /// ItemId.
        /// </summary>
        public virtual void GetPickingOrderDtlExtData(ShippingOrder so, EntityList<ShippingOrderDetail> detailList, EntityList<ItemStockData> itemStockDataList, ref MunualPickOrderData result)
        {
            List<MunualPickOrderDtlData> resultDtls = new List<MunualPickOrderDtlData>();
            var assignList = so.ShippingOrderAssignList;
            // The sale-out rule config is read once for all lines. Its SaleOutEnum defaults to
            // Record when unset.
            var saleOutSretConfig = CYVIVO.Common.Configs.ConfigService.GetConfig<CYVIVO.WMS.Shipment.Shipment.Configs.SaleOutSORuleValue>(new CYVIVO.WMS.Shipment.Shipment.Configs.SaleOutSORuleConfig());
            foreach (var soDetail in detailList)
            {
                var m = new MunualPickOrderDtlData();
                m.LineNo = soDetail.LineNo;
                m.ShippingOrderId = soDetail.ShippingOrderId;
                m.ShippingOrderDetailId = soDetail.Id;
                m.ItemId = soDetail.ItemId;
                m.ItemCode = soDetail.Item.Code;
                m.ItemName = soDetail.Item.Name;
                m.ItemSpecificationModel = soDetail.Item.SpecificationModel;
                m.ItemManagerName = soDetail.ItemManagerName;
                m.ItemUnitName = soDetail.ItemUnitName;
                m.ExpectQty = soDetail.ExpectQty;
                // The PickingQty shown is the quantity still to pick: 10 expected with 4 picked
                // gives 6.
                m.PickingQty = soDetail.ExpectQty - soDetail.PickingQty;
                m.IsLocation = false;
                m.ItemExtProp = soDetail.ItemExtProp;
                m.ItemExtPropName = soDetail.ItemExtPropName;
                m.IsIgnoreItemExtProp = soDetail.IsIgnoreItemExtProp;
                // An empty shipper code is shown as the wildcard "*".
                m.StorerCode = soDetail.ShipperCode.IsNotEmpty() ? soDetail.ShipperCode : "*";
                m.ProjectNo = soDetail.AppointProject;
                m.TaskNo = soDetail.AppointTaskNo;
                var itemStockData = itemStockDataList.FirstOrDefault(q => q.ItemId == soDetail.ItemId);
                if (itemStockData != null)
                {
                    // MinPartition defaults to 0. IsLocation is only taken from the stock data
                    // when the item is serial-numbered and otherwise stays false.
                    m.MinPartition = itemStockData.MinPartition ?? 0;
                    if (itemStockData.CheckIsSerialNumber())
                    {
                        m.IsSerialNumber = true;
                        m.IsLocation = itemStockData.CheckIsLocation();
                    }
                }

                // 按订单发货,默认序列号发货
                if (so.OrderType == OrderType.SaleOut)
                {
                    // When IsCheckSn is true, the line ships by order (number 1). When it is false
                    // or null, the line ships from stock (number 0).
                    m.ShippingType = soDetail.IsCheckSn == true ? "按订单发货" : "库存发货";
                    m.ShippingTypeNum = soDetail.IsCheckSn == true ? 1 : 0;
                    m.SaleOrderNo = soDetail.SaleOrderNo;
                    m.LotAtt08 = soDetail.LotAtt08;
                    m.SaleOutEnum = (int)(saleOutSretConfig.SaleOutEnum == null ? CYVIVO.WMS.Shipment.Shipment.SaleOutEnum.Record : saleOutSretConfig.SaleOutEnum);
                    if (itemStockData != null)
                      if(itemStockData.IsBomControl) m.IsBomControl = true;
                }


                // A line that has a confirmed, unpicked assignment shows that assignment's picking
                // location. Otherwise a fresh on-hand suggestion is computed.
                if (assignList.Any(a => a.ShippingOrderDetailId == soDetail.Id && a.IsConfirm && a.IsPicking == false))
                {
                    // The first unpicked assignment of the line is the one displayed.
                    var existAssign = assignList.FirstOrDefault(a => a.ShippingOrderDetailId == soDetail.Id && a.IsPicking == false);
                    //人工拣货界面根据后台配置剔除WCS库存
                    var exceptLocationList = GetNotPickingLocationList(false);
                    var exceptLocationIds = exceptLocationList.Select(p => p.Id).Distinct().ToList();
                    // When the assignment has no picking location, or its location is excluded, no
                    // location or quantity is suggested. Otherwise the suggestion is assigned
                    // minus picked: 8 assigned and 5 picked shows 3.
                    if (existAssign.PickingStorageLocationId.HasValue && !exceptLocationIds.Contains(existAssign.PickingStorageLocationId.Value))
                    {
                        m.AssignLocCode = existAssign.PickingStorageLocation?.Code;
                        m.AssignQty = soDetail.AssignQty - soDetail.PickingQty;
                    }
                }
                else
                {
                    // Asks GetAssignOnhand for the first on-hand record outside the excluded
                    // locations.
                    var assignOnhand = this.GetAssignOnhand(so, soDetail, true);
                    if (assignOnhand != null)
                    {
                        var ueseQty = soDetail.ExpectQty - soDetail.AssignQty;

                        m.AssignLocCode = assignOnhand.StorageLocationCode;
                        // The suggestion is capped at the unassigned quantity. With 10 expected
                        // and 3 assigned, 7 remain, so 5 available shows 5 and 9 available shows
                        // 7.
                        m.AssignQty = assignOnhand.AvailableQty > ueseQty ? ueseQty : assignOnhand.AvailableQty;
                    }
                }

                resultDtls.Add(m);
            }
            // Rows are only appended when at least one was built, so an empty detailList leaves
            // result.Details unchanged.
            if (resultDtls.Any())
            {
                result.Details.AddRange(resultDtls);
            }
        }

        /// <summary>
        /// 获取分配明细
        /// </summary>
        /// <returns></returns>
        public virtual void GetPickingOrderAssignExtData(ShippingOrder so, EntityList<ShippingOrderDetail> detailList, ref MunualPickOrderData result)
        {
            ShippingOrderService shippingOrderService = AppRuntime.Service.Resolve<ShippingOrderService>();

            // Assignments are reloaded for the given lines with view properties, which supply the
            // item code and name. Serial records are loaded for the whole order.
            var assignList = shippingOrderService.GetShippingOrderAssigns(detailList.Select(p => p.Id).Distinct().ToList(), new EagerLoadOptions().LoadWithViewProperty());
            var snList = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderSns(so.Id);

            // Only assignments that are already picked are listed in result.Assigneds.
            foreach (var assign in assignList.Where(p => p.IsPicking))
            {
                MunualPickAssignData item = new MunualPickAssignData();
                item.Id = assign.Id;
                item.ShippingOrderId = assign.ShippingOrderId;
                item.ShippingOrderDetailId = assign.ShippingOrderDetailId;
                item.AssignId = assign.AssignId;
                item.ItemId = assign.ItemId;
                item.ItemCode = assign.ItemCode;
                item.ItemName = assign.ItemName;
                item.ItemSpecificationModel = assign.ItemSpecificationModel;
                item.ItemManagerName = assign.ItemManagerName;
                item.ItemUnitName = assign.ItemUnitName;
                item.PickingQty = assign.PickingQty;
                item.ItemUnitName = assign.ItemUnitName;
                // RidCount counts the order's serial records whose AssignId matches this
                // assignment's AssignId, not its Id.
                item.RidCount = snList.Count(p => p.AssignId == assign.AssignId);

                result.Assigneds.Add(item);
            }



        }
        #endregion


        #region 标签
        /// <summary>
        /// 验证标签与条码
        /// </summary>
        /// <param name="labelSns"></param>
        public virtual void ValidatePackingLabelSns(List<LabelSnLocationData> labelSns, List<string> nos, double warehouseId, string no, bool isSameOnhand)
        {
            // Each lowest-level barcode in nos needs a serial-status record, so an empty record
            // list, or a record count different from the nos count, fails. The comparison is by
            // count only.
            if (labelSns.Count == 0 || nos.Count != labelSns.Count) throw new ValidationException("标签[{0}]的最下级条码在序列号状态表不存在".L10nFormat(no));
            // The in-stock state is only required when isSameOnhand is true, while the warehouse
            // check below applies to every record.
            if (labelSns.Any(p => p.SNState != SNState.Storageed) && isSameOnhand) throw new ValidationException("标签[{0}]的最下级条码状态不是入库".L10nFormat(no));
            if (labelSns.Any(p => p.WarehouseId != warehouseId)) throw new ValidationException("标签[{0}]所在仓库不是当前登录的仓库！".L10nFormat(no));
        }

        /// <summary>
        /// Checks the scanned label first and then its lowest-level labels, throwing at the first
        /// rule that fails. Failures in the lowest-level checks report every offending label
        /// number, de-duplicated and joined with commas.
        /// </summary>
        public virtual void VailidateLable(PackingLabelEx label, EntityList<PackingLabelEx> lowestLabels, bool isSameOnhand, bool isAutoUnBind)
        {
            var itemExtController = AppRuntime.Service.Resolve<CYVIVO.WMS.Common.ItemExtController>();
            if (label.IsScrapped) throw new ValidationException("标签已报废".L10N());
            // A label that sits inside a parent package is only accepted when auto-unbinding is
            // enabled.
            if (!label.PackageNo.IsNullOrEmpty() && !isAutoUnBind) throw new ValidationException("未启用自动解绑，标签不能存在上级条码".L10N());
            // A label with no InvalidDate never expires. Otherwise it is rejected once that date
            // is earlier than the current local time.
            if (label.InvalidDate != null && label.InvalidDate < DateTime.Now) throw new ValidationException("标签已失效".L10N());
            if (label.ItemId != null && isSameOnhand)
            {
                //Hack 批次为换线标签的则对上级标签进行分配操作，就会有导致序列号子件虽然无法分配却在库存里面
                var itemStockData = itemExtController.GetItemStockData(label.ItemId.Value);
                // For location-controlled items picked from the same on-hand, a label that already
                // has packing assignments cannot be picked manually. A count of zero passes.
                if (itemExtController.CheckIsLocation(itemStockData))
                {
                    var labelAssignCount = AppRuntime.Service.Resolve<CYVIVO.WMS.Common.PackingLabelAssignController>().GetPackingAssignCount(label.No);
                    if (labelAssignCount > 0) throw new ValidationException("标签已经分配，无法人工拣货".L10N());
                }
            }

            //所有最下级条码是否存在报废的
            if (lowestLabels.Any(p => p.IsScrapped))
            {
                var nos = lowestLabels.Where(p => p.IsScrapped).Select(p => p.No).Distinct().ToList();
                throw new ValidationException("标签[{0}]已报废".FormatArgs(string.Join(",", nos)));
            }
            // An item id of zero or below counts as missing, the same as null.
            if (lowestLabels.Any(p => p.ItemId == null || p.ItemId <= 0))
            {
                var nos = lowestLabels.Where(p => p.ItemId == null || p.ItemId <= 0).Select(p => p.No).Distinct().ToList();
                throw new ValidationException("标签[{0}]物料为空".FormatArgs(string.Join(",", nos)));
            }
            if (lowestLabels.Any(p => p.Lot.IsNullOrEmpty()))
            {
                var nos = lowestLabels.Where(p => p.Lot.IsNullOrEmpty()).Select(p => p.No).Distinct().ToList();
                throw new ValidationException("标签[{0}]批次为空".FormatArgs(string.Join(",", nos)));
            }
        }
        #endregion

    }

}
