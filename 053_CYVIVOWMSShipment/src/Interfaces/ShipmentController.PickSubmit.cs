/*
 * Implements the standard picking API on the shipment controller. It covers submitting a pick
 * against a task in execution, listing the lots at a pick location, checking whether serial
 * numbers were imported for a task, and looking up a top-level package label. A pick submission
 * first validates the task, the target location and the picked onhand. It then validates serial
 * numbers, either from scanned package labels through ValidateSubmitPickSnData or, for
 * serial-managed items with nothing scanned, from the serial list imported against the shipping
 * order assignment. The checked data is packed into an AppPickData for PickDataHandle, whose
 * result goes to ShippingOrderController.PickingToShip after scanned child labels that still sit
 * inside a package are unbound.
 */
namespace CYVIVO.WMS.Shipment.Interfaces {
    using CYVIVO.Inventory.Onhands;
    using CYVIVO.Inventory.Piles;
    using CYVIVO.Inventory.Task;
    using CYVIVO.WMS.Common;
    using CYVIVO.WMS.Labels;
    using CYVIVO.WMS.Shipment.Interfaces.Data;
    using CYVIVO.WMS.Shipment.Models;
    using CYVIVO.Warehouses;
    using CYVIVO.Items;
    using CYVIVO.Domain;
    using CYVIVO.Domain.Validation;
    using CYVIVO.Packages.ItemLabels;
    using CYVIVO.EventMessages.WMS.Shipment;
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using CYVIVO.Api;

    /// <summary>
    /// 对外提供接口
    /// </summary>
    public partial class ShipmentController : DomainController, IShipmentService {
        /// <summary>
        /// 拣货记录
        /// </summary>
        /// <param name="pickSubmitData">拣货提交数据</param>
        /// <returns>返回true</returns>
        [ApiService("标准拣货：拣货提交数据")]
        [return: ApiReturn("返回true")]
        public virtual string PickSummitData([ApiParameter("拣货提交数据")] PickSubmitData pickSubmitData) {
            // Resolved up front but only used to validate the target LPN after the task, location
            // and onhand checks have passed.
            PileController pileController = this.Resolve<PileController>();
            // Same object as the parameter, not a copy, so writing TargetLocationId below also
            // changes the caller's PickSubmitData.
            var subPickSubmitData = pickSubmitData;
            // The nullable onhand id must be present because it is read with .Value when loading
            // the onhand.
            if (subPickSubmitData.PickLotLpnOnhandId == null)
                throw new ValidationException("拣货库存Id没有值".L10N());

            TaskManagement task = RF.GetById<TaskManagement>(subPickSubmitData.TaskId, new EagerLoadOptions().LoadWithViewProperty());
            if (task == null)
                throw new ValidationException("任务不存在[Id={0}]".L10nFormat(subPickSubmitData.TaskId));

            //库位业务数据处理
            StorageLocation targetLocation = this.Resolve<WarehouseController>().GetEffectiveLocation(subPickSubmitData.WarehouseId, subPickSubmitData.TargetLocationCode, true);
            // A null from GetEffectiveLocation means the scanned location code is not usable in
            // this warehouse.
            if (targetLocation == null)
                throw new ValidationException(@"库位[{0}]不存在".L10nFormat(subPickSubmitData.TargetLocationCode));

            // Only locations whose zone allows manual putaway are accepted as pick targets.
            if (!targetLocation.IsAllowManualGrounding)
                throw new ValidationException(@"库位:[{0}]所在的库区不允许人工上架，此模块只允许扫描可允许人工上架的库位，请输入有效库位".L10nFormat(subPickSubmitData.TargetLocationCode));

            // The resolved id is written back so that it flows into AppPickData.TargetLocationId.
            subPickSubmitData.TargetLocationId = targetLocation.Id;
            // May be null; it is only checked for null when it differs from the onhand reserved by
            // the assignment.
            LotLpnOnhand pickOnhand = RF.GetById<LotLpnOnhand>(subPickSubmitData.PickLotLpnOnhandId.Value, new EagerLoadOptions().LoadWithViewProperty());
            // The task's TaskSourceId is the id of the shipping order assignment it was created
            // from.
            ShippingOrderAssign assign = RF.GetById<ShippingOrderAssign>(task.TaskSourceId, new EagerLoadOptions().LoadWithViewProperty());
            if (assign == null)
                throw new ValidationException("没有找到任务对应的发运单分配信息[分配id{0}]".L10nFormat(task.TaskSourceId));

            // Both conditions are required: the task must be in Execution and its GetById must
            // equal the current AppRuntime.IdentityId.
            if ((task.State != TaskState.Execution) || (task.GetById != AppRuntime.IdentityId))
                throw new ValidationException("任务状态不是执行中或执行人不是当前登录用户！".L10N());

            // Picking from an onhand other than the assigned one requires it to exist, have
            // nonzero available stock, not be NotInspected and cover PickQty; e.g. assigned onhand
            // 101, scanned 102 with AvailableQty 5 and PickQty 8 is rejected.
            if (assign.LotLpnOnhandId != (double)subPickSubmitData.PickLotLpnOnhandId) {
                if (pickOnhand == null || pickOnhand.AvailableQty == 0 || pickOnhand.State == OnhandState.NotInspected)
                    throw new ValidationException("找不到库存[可用数>0,状态不是未质检]".L10N());

                if (pickOnhand.AvailableQty < subPickSubmitData.PickQty)
                    throw new ValidationException("拣货库存少于拣货数量".L10N());
            }

            pileController.ValidatePileData(pickSubmitData.TargetLpn);
            //物料序列号状态处理
            ItemStockDataHandle itemStockDataHandle = new ItemStockDataHandle(task.ItemId.Value);
            // Filled only by the scanned-label path; it is passed on as AppPickData.SnLabels.
            List<LabelSnLocationData> snLabels = new List<LabelSnLocationData>();
            decimal scanSnQty = 0;
            // Scanned labels take precedence; the imported serial list is used only for
            // serial-managed items with no scans, and a non-serial item with no scans goes
            // straight on with an empty snLabels.
            if (subPickSubmitData.Sns.Count > 0)
                snLabels.AddRange(this.ValidateSubmitPickSnData(subPickSubmitData, task, assign, itemStockDataHandle, scanSnQty));
            else if (itemStockDataHandle.CheckIsSerialNumber()) {
                IList<SoSnBaseData> sos = this.Resolve<ShippingOrderService>().GetSoSnBaseDatas(task.BillId, assign.AssignId);
                scanSnQty = sos.Sum(f => f.Qty);
                // Imported quantities must add up exactly; e.g. rows of 3 and 2 give 5, which
                // passes for PickQty 5 and fails for 6.
                if (scanSnQty != subPickSubmitData.PickQty)
                    throw new ValidationException("拣货数量与导入的标签的数量不一致".L10N());

                // Keyed by SN for fast membership tests; a duplicate SN in the imported list makes
                // ToDictionary throw an ArgumentException.
                Dictionary<string, string> snDic = sos.Select(f => f.SN).ToDictionary(f => f);
                var labels = this.Resolve<PackingLabelExService>().GetLowestLabelBaseDataExts(snDic.Keys.ToList());
                // A returned label that belongs to a package but is not itself among the imported
                // SNs means only part of that package was imported, so its package number is
                // reported.
                var packNos = labels.Where(f => !string.IsNullOrEmpty(f.PackageNo) && !snDic.ContainsKey(f.No)).Select(f => f.PackageNo).ToList();
                if (packNos.Count > 0)
                    throw new ValidationException("导入的标签不是整包导入[外包装标签{0}]".L10nFormat(string.Join(",", packNos)));

                // Passes null for the state list, whereas the scanned path restricts the lookup to
                // InStorage.
                List<LabelSnLocationData> iserialNumbers = this.Resolve<PackingLabelSnService>().GetLabelSnLocationDatas(snDic.Keys.ToList(), null);
                // Every imported serial must match the pick onhand on task number, project,
                // storer, warehouse, onhand state and lot.
                if (iserialNumbers.Any(f => f.TaskNo != pickOnhand.TaskNo || f.ProjectNo != pickOnhand.ProjectNo || f.StorerCode != pickOnhand.StorerCode || f.WarehouseId != pickOnhand.WarehouseId ||
                    f.OnhandState != pickOnhand.State || f.Lot != pickOnhand.LotCode))
                    throw new ValidationException("导入的标签序列号表信息跟拣货库存的信息不一致");
                // Location-managed items must also match the onhand's LPN and storage location.
                if (itemStockDataHandle.CheckIsLocation() && iserialNumbers.Any(f => f.Lpn != pickOnhand.Lpn || f.StorageLocationId != pickOnhand.StorageLocationId))
                    throw new ValidationException("导入的标签序列号表信息跟拣货库存的LPN、库位不一致");
            }
            AppPickData pickData = new AppPickData() {
                ContainerCode = subPickSubmitData.ContainerCode,
                PickLotLpnOnhandId = subPickSubmitData.PickLotLpnOnhandId,
                PickQty = subPickSubmitData.PickQty,
                Sns = subPickSubmitData.Sns,
                TargetLocationCode = subPickSubmitData.TargetLocationCode,
                TargetLocationId = subPickSubmitData.TargetLocationId,
                TargetLpn = subPickSubmitData.TargetLpn,
                TaskId = subPickSubmitData.TaskId,
                WarehouseId = subPickSubmitData.WarehouseId,
                SnLabels = snLabels
            };

            var ret = PickDataHandle(subPickSubmitData.PickQty, task, pickOnhand, assign, pickData);

            // Flattens the child serial numbers of all scanned labels; the list is empty when
            // nothing was scanned.
            List<string> scanNo = subPickSubmitData.Sns.SelectMany(t => t.SonSn).ToList();
            List<LabelBaseData> labels1 = this.Resolve<PackingLabelExService>().GetLabelBaseDatas(scanNo, false);
            // Only scanned labels that still have a parent package are collected, and they are
            // then unbound from their packages.
            List<string> packageNos = labels1.Where(t => !t.PackageNo.IsNullOrEmpty()).Select(t => t.No).ToList();
            if (packageNos.Any()) {
                this.Resolve<PackingLabelExService>().UnBindingPackingLabels(packageNos,  null,  true, true);
            }

            return this.Resolve<ShippingOrderController>().PickingToShip(ret);
        }

        /// <summary>
        /// Validates each scanned parent label and its children, collects their serial location
        /// rows for serial-managed items, and finally checks the shipping order detail against the
        /// scanned labels plus the detail's other labels. The scanSnQty argument only seeds a local
        /// running total.
        /// </summary>
        private List<LabelSnLocationData> ValidateSubmitPickSnData(PickSubmitData pickSubmitData, TaskManagement task, ShippingOrderAssign assign, ItemStockDataHandle itemStockDataHandle, decimal scanSnQty) {
            List<LabelSnLocationData> snLabels = new List<LabelSnLocationData>();
            EntityList<PackingLabelEx> packLabels = new EntityList<PackingLabelEx>();
            EntityList<PackingLabelAssign> packingLabelAssigns = new EntityList<PackingLabelAssign>();
            // The shipping order supplies IsPickByPackage and the order No used to load package
            // assignments.
            var so = RF.GetById<ShippingOrder>(task.BillId, null);
            // For location-managed items, the order's PreAssign package assignments are loaded;
            // package-picked orders must have at least one.
            if (itemStockDataHandle.CheckIsLocation()) {
                packingLabelAssigns = this.Resolve<PackingLabelAssignController>().GetPackingLabelAssignByBillNo(new List<string>() {
                    so.No
                    }, typeof(ShippingOrder).FullName, PackageState.PreAssign);
                if (so.IsPickByPackage && !packingLabelAssigns.Any())
                    throw new ValidationException("当前发运单在包装库存分配表没有状态是预分配的数据".L10N());
            }
            pickSubmitData.Sns.ForEach(f => {
                PackingLabelEx packingLabel = this.Resolve<PackingLabelExService>().GetPackingLabel(f.ParentSn, false, new EagerLoadOptions().LoadWithViewProperty());
                packLabels.Add(packingLabel);
                if (packingLabel == null)
                    throw new ValidationException("标签不存在或已作废".L10N());
                // A label without an ItemId is rejected as a mixed-item label.
                if (packingLabel.ItemId == null)
                    throw new ValidationException("不能扫描混包标签".L10N());

                if (itemStockDataHandle.CheckIsSerialNumber()) {
                    List<LabelSnLocationData> iserialNumbers = this.Resolve<PackingLabelSnService>().GetLabelSnLocationDatas(f.SonSn, new List<SNState>() {
                        SNState.InStorage
                    });
                    // Every child SN must exist with InStorage state; e.g. 10 children with only 9
                    // in storage fails.
                    if (iserialNumbers.Count != f.SonSn.Count)
                        throw new ValidationException("扫描标签:[{0}]的最下级包装在序列号状态表不存在或不是入库状态".L10nFormat(f.ParentSn));
                    // Children must be lowest-level labels, with no labels beneath them.
                    if (this.Resolve<PackingLabelExService>().CheckHasSonCount(f.SonSn) > 0)
                        throw new ValidationException("存在不是最底层的标签".L10N());
                    // Whole-package rule: the parent label's Qty must equal the sum of its
                    // children's quantities.
                    if (packingLabel.Qty != iserialNumbers.Sum(a => a.Qty))
                        throw new ValidationException("请整包扫描[扫描标签数量不等于里面标签的总数]".L10N());
                    scanSnQty += packingLabel.Qty;
                    if (itemStockDataHandle.CheckIsLocation()) {
                        // Package-picked orders require each scanned package to be pre-assigned,
                        // and other orders require it not to be pre-assigned.
                        if (so.IsPickByPackage && !packingLabelAssigns.Any(a => a.PackageNo == f.ParentSn))
                            throw new ValidationException("包装[{0}]在包装库存分配表不存在".L10nFormat(f.ParentSn));
                        if (!so.IsPickByPackage && packingLabelAssigns.Any(a => a.PackageNo == f.ParentSn))
                            throw new ValidationException("不是包装分配的发运单，包装[{0}]不能在包装库存分配表存在".L10nFormat(f.ParentSn));
                    }
                    snLabels.AddRange(iserialNumbers);
                }
            });
            // Only checked when serial labels were counted; e.g. two parents of 6 and 4 require
            // PickQty 10, and non-serial scans skip this check.
            if (scanSnQty > 0 && scanSnQty != pickSubmitData.PickQty) {
                throw new ValidationException("拣货数量与最下级标签的数量不一致".L10N());
            }
            List<string> scanNos = pickSubmitData.Sns.Select(t => t.ParentSn).Distinct().ToList();
            // Labels already linked to the shipping order detail but not scanned now are added, so
            // ValidateSoDtl sees the full label set.
            EntityList<PackingLabelEx> allLabels = this.Resolve<ShippingOrderController>().GetSnLabelsBySoDtlId(assign.ShippingOrderDetailId);
            if (allLabels.Any(t => !scanNos.Contains(t.No))) {
                var otherLabels = allLabels.Where(t => !scanNos.Contains(t.No)).ToList();
                packLabels.AddRange(otherLabels);
            }
            this.ValidateSoDtl(assign.ShippingOrderDetail, packLabels);
            return snLabels;
        }

        /// <summary>
        /// 根据物料编码,仓库,拣货库位,拣货LPN带库存带批次数据
        /// 物料ID，查询物料的批次信息
        /// </summary>
        /// <param name="wareHouseId">仓库Id</param>
        /// <param name="itemId">物料Id</param>
        /// <param name="locationCode">拣货库位</param>
        /// <param name="lpn">拣货Lpn</param>
        /// <returns>返回拣货批次信息集合：List&lt;LotData&gt;</returns>
        [ApiService("标准拣货：获取拣货批次信息")]
        [return: ApiReturn("返回拣货批次信息集合：List<LotData>")]
        public virtual List<LotData> GetPickingLot([ApiParameter("仓库Id")] double wareHouseId,[ApiParameter("物料Id")] double itemId,
            [ApiParameter("拣货库位")] string locationCode,
            [ApiParameter("拣货Lpn")] string lpn) {
            List<LotData> results = new List<LotData>();
            // One LotData is produced per lot returned for this warehouse, item, location and LPN.
            EntityList<CYVIVO.Inventory.Commom.Lot> LotVals = this.Resolve<CYVIVO.Inventory.Commom.LotController>().GetLots(wareHouseId,itemId, locationCode, lpn);

            EntityList<ItemBatchProgramDetail> ItemBatchProgramDetailList = this.Resolve<ItemBatchProgramController>().GetItemBatchProgramDetail(itemId);
            // Twelve DisplayText entries, one for each LotAtt01 to LotAtt12 field, used for the
            // default lot.
            List<InputType> defaultVisibleLotList = new List<InputType>() {
                InputType.DisplayText,
                InputType.DisplayText,
                InputType.DisplayText,
                InputType.DisplayText,
                InputType.DisplayText,
                InputType.DisplayText,
                InputType.DisplayText,
                InputType.DisplayText,
                InputType.DisplayText,
                InputType.DisplayText,
                InputType.DisplayText,
                InputType.DisplayText
            };
            List<InputType> isVisibleLotList = new List<InputType>();
            List<string> lotTextList = new List<string>();
            // Builds one visibility flag and one caption per batch-program detail, in order; any
            // input type other than DisplayText becomes Input.
            ItemBatchProgramDetailList.ForEach(p => {
                if (p.InputType != InputType.DisplayText)
                    isVisibleLotList.Add(InputType.Input);
                else
                    isVisibleLotList.Add(InputType.DisplayText);
                lotTextList.Add(p.Name);
            });
            LotVals.ForEach(p => {
                LotData lotData = new LotData();
                // A lot with the code "LotDefault" shows every attribute as display text, ignoring
                // the item's batch program.
                if (p.Code == "LotDefault")
                {
                    lotData.IsVisibleLotList = defaultVisibleLotList;
                }
                else
                {
                    // The same list instances are shared by every non-default LotData, as is
                    // lotTextList.
                    lotData.IsVisibleLotList = isVisibleLotList;
                }
                lotData.LotTextList = lotTextList;
                lotData.LotCode = p.Code;
                lotData.LotAtt01 = p.LotAtt01;
                lotData.LotAtt02 = p.LotAtt02;
                lotData.LotAtt03 = p.LotAtt03;
                lotData.LotAtt04 = p.LotAtt04;
                lotData.LotAtt05 = p.LotAtt05;
                lotData.LotAtt06 = p.LotAtt06;
                lotData.LotAtt07 = p.LotAtt07;
                lotData.LotAtt08 = p.LotAtt08;
                lotData.LotAtt09 = p.LotAtt09;
                lotData.LotAtt10 = p.LotAtt10;
                lotData.LotAtt11 = p.LotAtt11;
                lotData.LotAtt12 = p.LotAtt12;
                results.Add(lotData);
            });
            return results;
        }

        /// <summary>
        /// 根据任务ID查找当前是否存在导入的序列号
        /// </summary>
        /// <param name="taskId">任务Id</param>
        /// <returns>存在导入的序列号，false,否则true</returns>
        [ApiService("标准拣货：检查序列号是否有导入数据")]
        public virtual bool CheckShippingOrderSnData([ApiParameter("任务Id")] double taskId) {
            // A missing task gives null, for which the overload below returns true.
            TaskManagement task = RF.GetById<TaskManagement>(taskId, null);
            return CheckShippingOrderSnData(task);
        }
        /// <summary>
        /// Returns false only when the task, its shipping order detail, a serial-managed item
        /// (IsSerialNumber true) and the assignment all exist and at least one serial row is
        /// imported; any missing link yields true.
        /// </summary>
        private bool CheckShippingOrderSnData(TaskManagement taskData) {
            if (taskData != null) {
                ShippingOrderDetail shippingOrderDetail = RF.GetById<ShippingOrderDetail>(taskData.BillDtlId,null);
                if (shippingOrderDetail != null) {
                    ItemStockData itemStockData = this.Resolve<ItemExtController>().GetItemStockData(shippingOrderDetail.ItemId, null);
                    if (itemStockData != null && itemStockData.IsSerialNumber.HasValue && itemStockData.IsSerialNumber.Value) {
                        ShippingOrderAssign assign = RF.GetById<ShippingOrderAssign>(taskData.TaskSourceId, null);
                        if (assign != null) {
                           // Imported serials are counted per shipping order and assignment,
                           // matching the lookup used when picking.
                           int shippingOrderSnListCount= this.Resolve<ShippingOrderService>().GetShippingOrderSnListCount(shippingOrderDetail.ShippingOrderId,assign.AssignId);
                            if (shippingOrderSnListCount > 0)
                                return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 根据编码和标签号获取标签信息
        /// </summary>
        /// <param name="itemId">物料Id</param>
        /// <param name="no">标签号</param>
        /// <returns>返回标签信息。参数类型：PackageLabelData</returns>
        [ApiService("标准拣货：根据物料、标签号获取标签信息")]
        [return: ApiReturn("返回标签信息。参数类型：PackageLabelData")]
        public virtual PackageLabelData GetPackageLabelData([ApiParameter("物料Id")] double itemId,[ApiParameter("标签号")] string no) {
            PackageLabelData data = new PackageLabelData();
            PackingLabelEx packingLabel = this.Resolve<PackingLabelExService>().GetPackingLabel(no, true, new EagerLoadOptions().LoadWithViewProperty());
            if (packingLabel == null) {
                throw new ValidationException(@"系统找不到对应的标签【{0}】！".L10nFormat(no));
            }
            // Scrapped labels are rejected before the item check.
            if (packingLabel.IsScrapped) {
                throw new ValidationException(@"标签【{0}】已经报废！".L10nFormat(packingLabel.No));
            }
            // The label must belong to the requested item, and the error reports the item it does
            // belong to.
            if (packingLabel.ItemId != itemId) {
                throw new ValidationException(@"标签【{0}】对应物料【{1}】".L10nFormat(no, packingLabel.ItemCode));
            }
            // Only top-level labels are returned; a label that is inside a package is rejected.
            if(!packingLabel.PackageNo.IsNullOrEmpty())
                throw new ValidationException(@"标签【{0}】有上级条码【{1}】不能操作!".L10nFormat(packingLabel.No,packingLabel.PackageNo));
            // Loaded by the label's ItemId, which the check above has proved equal to itemId.
            Item item = RF.GetById<Item>(packingLabel.ItemId, new EagerLoadOptions().LoadWithViewProperty());
            data.Id = packingLabel.Id;
            data.Code = packingLabel.No;
            data.ItemCode = item.Code;
            data.Unit = item.UnitName;
            data.ItemPackageRuleId = (double)packingLabel.ItemPackageRuleId;
            data.Lot = packingLabel.Lot;
            data.PackageUnitName = packingLabel.PackingTypeName;
            data.Qty = packingLabel.Qty;
            return data;
        }
    }
}
