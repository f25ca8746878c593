/*
 * Handles standard picking: it turns a scanned barcode into serial-number rows, checks a target
 * container against the items to be placed in it, and submits picking tasks.
 * GetPackingLabelSnDataList validates a top-level label, expands it to its lowest-level labels and
 * builds one PackingLabelSnData per label that has serial location data. The public PickingTask
 * wraps one task in a list for the private overload. That overload fills empty LPNs with "*" and
 * validates locations, LPNs and lots. Inside one "WMS" transaction it then loads the assign
 * records, writes the picked location, lot and LPN onto each one, and splits partial picks. It
 * saves everything, and the resulting model is passed to ShippingOrderController.PickingToShip.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CYVIVO.Api;
using CYVIVO.Core.Items;
using CYVIVO.Core.Labels;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.WMS.Shipment;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Items;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Resources;
using CYVIVO.Rbac.Users;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Containers;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Shipment.Interfaces;
using CYVIVO.WMS.Shipment.Models;
using CYVIVO.WMS.Interfaces.Datas;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Services;
using SNState = CYVIVO.WMS.Common.SNState;
using OnhandState = CYVIVO.Inventory.Onhands.OnhandState;
using Item = CYVIVO.Items.Item;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    public partial class ShipmentController : DomainController, IShipmentService
    {
        /// <summary>
        /// 返回标签表的序列号信息
        /// </summary>
        /// <returns></returns>
        [ApiService("标准拣货：逐件扫获取序列号数据")]
        [return: ApiReturn("返回序列号集合。参数类型：List<PackingLabelSnData>")]
        public virtual List<PackingLabelSnData> GetPackingLabelSnDataList([ApiParameter("条码")] string no, [ApiParameter("物料编码")] string itemCode, [ApiParameter("确认批次")] string lot)
        {
            // Result rows; the list is returned empty when no label has serial location data.
            List<PackingLabelSnData> datas = new List<PackingLabelSnData>();

            //标签表数据
            PackingLabelEx packageLabel = AppService.Resolve<PackingLabelExService>().GetPackingLabel(no, true, new EagerLoadOptions().LoadWithViewProperty());
            // An unknown barcode is rejected before any lookup of child labels.
            if (packageLabel == null)
            {
                throw new ValidationException("条码[{0}]不存在标签表中".L10nFormat(no));
            }
            // Only a top-level barcode can be scanned; a nested label is rejected, and the message
            // names its parent package.
            if (packageLabel.PackageNo.IsNotEmpty())
            {
                throw new ValidationException("条码[{0}]存在上级条码[{1}]".L10nFormat(no, packageLabel.PackageNo));
            }
            if (packageLabel.IsScrapped)
                throw new ValidationException("条码:{0}已经报废！".L10nFormat(packageLabel.No));
            // Item code and lot must both match the label exactly; with string inequality, a null
            // lot argument matches only a label whose lot is null.
            if (packageLabel.ItemCode != itemCode || packageLabel.Lot != lot)
                throw new ValidationException("条码:{0}的物料{1}或批次{2}与标签表的不一致!".L10nFormat(no, itemCode, lot));

            // The item is loaded only to supply the unit name for each row.
            var item = RF.GetById<Item>(packageLabel.ItemId, new EagerLoadOptions().LoadWithViewProperty());

            //根据外部条码找出内部对应下的条码
            List<string> lowestSNs = AppService.Resolve<PackingLabelExService>().GetLowestLabelBaseDataExts(packageLabel.No).Select(p => p.No).Distinct().ToList();
            EntityList<PackingLabelEx> sNs = AppService.Resolve<PackingLabelExService>().GetPackingLabels(lowestSNs);

            // If the barcode has no lowest-level children, or none of them resolve to labels, the
            // scanned label itself is treated as the serial. In this branch the row takes the lot
            // argument and the label's own quantity.
            if (lowestSNs.Count == 0 || sNs.Count == 0)
            {
                ValidateSequenceLabel(packageLabel);
                var snLableData = AppService.Resolve<PackingLabelSnService>().GetLabelSnLocationDataByLabelId(packageLabel.Id);
                // A label without serial location data adds no row; it does not raise an error.
                if (snLableData != null)
                {
                    // Calling .Value requires the label's package rule id and packing type id to
                    // be set; if either is null, an InvalidOperationException is thrown.
                    datas.Add(CreatedPackingLabeSnData(no, packageLabel.No, itemCode, item.UnitName, lot, packageLabel.ItemPackageRuleId.Value, packageLabel.PackingTypeId.Value,
                                                       packageLabel.PackingType.Name, packageLabel.Qty, true, snLableData.StorerCode, snLableData.ProjectNo, snLableData.TaskNo, snLableData.OnhandState));
                }
            }
            else
            {
                // Each lowest-level label is validated and must be in the 在库 state; this state
                // check is made only in this branch. Each row keeps the scanned barcode as No, so
                // rows can be grouped by it, and takes the child's own lot, quantity and packing
                // type.
                sNs.ForEach(p =>
                {
                    ValidateSequenceLabel(p);
                    var snLableData = AppService.Resolve<PackingLabelSnService>().GetLabelSnLocationDataByLabelId(p.Id);
                    if (snLableData != null)
                    {
                        snLableData.SNState.Is(SNState.在库).OrThrow("序列号:{0}的序列状态不是入库状态!".L10nFormat(p.No));
                        datas.Add(CreatedPackingLabeSnData(no, p.No, itemCode, item.Unit.Name, p.Lot, p.ItemPackageRuleId.Value, p.PackingTypeId.Value,
                                                       p.PackingType.Name, p.Qty, true, snLableData.StorerCode, snLableData.ProjectNo, snLableData.TaskNo, snLableData.OnhandState));
                    }
                });
            }
            return datas;
        }

        /// <summary>
        /// Builds a flat DTO from the given values. Both shown callers pass true for the label
        /// flag. Storer, project and task default to empty strings, and the on-hand state defaults
        /// to 待用.
        /// </summary>
        private PackingLabelSnData CreatedPackingLabeSnData(string no, string sn, string itemCode, string unitName, string lot, double itemPackageRuleId, double unitId, string packageUnitName, decimal qty, bool isHasLabelFlag, string storerCode = "", string projectNo = "", string taskNo = "", OnhandState onhandState = OnhandState.待用)
        {
            PackingLabelSnData packingLabelSnData = new PackingLabelSnData();
            packingLabelSnData.No = no;
            packingLabelSnData.Sn = sn;
            packingLabelSnData.ItemCode = itemCode;
            packingLabelSnData.Unit = unitName;
            packingLabelSnData.Lot = lot;
            packingLabelSnData.ItemPackageRuleId = itemPackageRuleId;
            packingLabelSnData.PackageUnitId = unitId;
            packingLabelSnData.PackageUnitName = packageUnitName;
            packingLabelSnData.Qty = qty;
            packingLabelSnData.IsLabelFlag = isHasLabelFlag;
            packingLabelSnData.StorerCode = storerCode;
            packingLabelSnData.ProjectNo = projectNo;
            packingLabelSnData.TaskNo = taskNo;
            // The enum is stored as its integer value.
            packingLabelSnData.OnhandState = (int)onhandState;
            return packingLabelSnData;
        }

        /// <summary>
        /// 检查目标容器
        /// </summary>
        /// <returns></returns>
        [ApiService("标准拣货：根据物料、目标容器编码检查目标容器是否存在")]
        public virtual double? CheckContainerCode([ApiParameter("目标容器编码")] string containerNo, [ApiParameter("物料Id")] double itemId)
        {
            return default;
        }

        [ApiService("标准拣货：根据物料、目标容器编码检查目标容器是否存在")]
        public virtual double? CheckContainerCodeByItems([ApiParameter("目标容器编码")] string containerNo, [ApiParameter("物料Id")] List<double> itemIds)
        {
            // A null or empty container code returns null (default of double?), which means no
            // container is checked.
            if (!containerNo.IsNullOrEmpty())
            {
                var container = AppService.Resolve<ContainerController>().GetContainerData(containerNo);
                if (container != null)
                {
                    // For a special-use container, every requested item id must appear among that
                    // container's ContainerItem rows. For example, with container items {1, 2} and
                    // requested ids {1, 3}, item 3 throws an error naming its item code.
                    if (container.IsSpecialUse)
                    {
                        var containerItem = this.Query<ContainerItem>().Where(f => f.ContainerId == container.Id).ToList();
                        var speItems = containerItem.Select(f => f.ItemId).ToList();
                        itemIds.ForEach(f =>
                        {
                            if (!speItems.Contains(f))
                            {
                                var item = RF.GetById<Item>(f);
                                throw new ValidationException("物料编码:{0}不存在目标容器:{1}的专用物料中".L10nFormat(item.Code, containerNo));
                            }
                        });
                    }
                    // The container id is returned whether or not the container is special-use.
                    return container.Id;
                }
                else
                {
                    // A non-empty code that resolves to no container data is rejected.
                    throw new ValidationException("目标容器:{0}不是闲置或使用中状态".L10nFormat(containerNo));
                }
            }
            return default;
        }

        /// <summary>
        /// 拣货任务
        /// </summary>
        /// <param name="submitData"></param>
        /// <returns></returns>
        [ApiService("标准拣货：提交拣货任务")]
        public virtual String PickingTask([ApiParameter("拣货任务数据")] SubmitPickingTaskData submitData)
        {
            // The single task goes through the list-based overload, and the model it builds is
            // handed on inside the same call; the returned string comes from PickingToShip.
            PickingToShipData model = PickingTask(new List<SubmitPickingTaskData>() { submitData });
            return AppService.Resolve<ShippingOrderController>().PickingToShip(model);
        }

        private PickingToShipData PickingTask(List<SubmitPickingTaskData> submitDataList)
        {
            //处理拣货信息
            submitDataList.Where(p => string.IsNullOrEmpty(p.PickingLpn)).ForEach(p => p.PickingLpn = "*");
            // Like PickingLpn above, empty confirm and target LPNs become "*" before validation.
            // Later lookups and assign fields therefore see the placeholder rather than null or
            // empty.
            submitDataList.Where(p => string.IsNullOrEmpty(p.ConfirmLpn)).ForEach(p => p.ConfirmLpn = "*");
            submitDataList.Where(p => string.IsNullOrEmpty(p.ToLpn)).ForEach(p => p.ToLpn = "*");
            //分配单ID集合
            List<double> shippingOrderAssignIdList = submitDataList.Select(p => p.TaskSourceId).ToList();
            //获取出货单控制实例
            ShippingOrderController shippingOrderController = AppService.Resolve<ShippingOrderController>();

            // The returned locations are searched later by code and warehouse, for both the
            // confirmed pick location and the target location.
            var storageLocationList = ValidatePickStorageLocation(submitDataList);

            //验证并获取拣货数据中的箱码
            ValidatePickingLpn(submitDataList);

            //验证并获取拣货数据中的批次
            EntityList<Lot> lotList = ValidatePickingLot(submitDataList);

            // Assigned inside the transaction scope and returned only after Complete has run.
            PickingToShipData model;
            //开启事务
            using (SingleTransactionScope tran = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                DB.Update<ShippingOrderAssign>().Where(p => shippingOrderAssignIdList.Contains(p.Id)).Execute();

                //通过分配单ID集合获取分配单集合
                EntityList<ShippingOrderAssign> shippingOrderAssignList = AppService.Resolve<ShippingOrderService>().GetShippingOrderAssign(shippingOrderAssignIdList);

                // On-hand validation runs inside the transaction, against the assign records just
                // loaded.
                ValidateLotLpnOnhand(shippingOrderAssignList, submitDataList);

                //出货单序列号
                EntityList<ShippingOrderSn> shippingOrderSns = PickValidateSubmitSOSn(submitDataList, shippingOrderAssignList);

                //通过分配单集合获取出货单详情ID集合
                List<double> shippingOrderDetailIds = shippingOrderAssignList.Select(p => p.ShippingOrderDetailId).Distinct().ToList();

                //通过出货单详情ID集合获取出货单详情数据
                List<ShippingOrderDetail> shippingOrderDetails = AppService.Resolve<ShippingOrderService>().GetShippingOrderDetailList(shippingOrderDetailIds).ToList();

                // The lot-count check sees details and assigns before any assign is modified by
                // the loop below.
                shippingOrderController.CheckPickingLotCount(shippingOrderDetails, shippingOrderAssignList.ToList());

                List<double> shippingOrderIds = shippingOrderAssignList.Select(p => p.ShippingOrderId).Distinct().ToList();
                // Orders are loaded together with their assign lists, so CreateNewAssignData gets
                // full order context when it splits an assign.
                EagerLoadOptions options = new EagerLoadOptions();
                options.LoadWith(ShippingOrder.ShippingOrderAssignListProperty);
                var shippingOrders = AppService.Resolve<ShippingOrderService>().GetShippingOrders(shippingOrderIds, options);

                //循环修改分配单
                foreach (var assign in shippingOrderAssignList)
                {
                    // A task is matched to its assign by TaskSourceId equal to the assign's Id; if
                    // ids repeat, the first task wins.
                    SubmitPickingTaskData currTask = submitDataList.FirstOrDefault(p => p.TaskSourceId == assign.Id);

                    // Both the pick location and the target location must belong to the task's
                    // warehouse.
                    var storagelocation = storageLocationList.FirstOrDefault(p => p.Code == currTask.ConfirmStorageLocation && p.WarehouseId == currTask.WarehouseId);
                    var toStorageLocation = storageLocationList.FirstOrDefault(p => p.Code == currTask.ToLocCode && p.WarehouseId == currTask.WarehouseId);

                    // The lot is matched by code only, within the lots returned by
                    // ValidatePickingLot.
                    var lot = lotList.FirstOrDefault(p => p.Code == currTask.ConfirmLot); //拣货批次

                    //判断分配任务是否在此次拣货中完成
                    ShippingOrderDetail ShippingOrderDetail = shippingOrderDetails.FirstOrDefault(t => t.Id == assign.ShippingOrderDetailId);
                    ShippingOrder order = shippingOrders.FirstOrDefault(t => t.Id == assign.ShippingOrderId);
                    // An over-pick throws before the commit, so the whole submission is discarded
                    // rather than only this assign.
                    if (currTask.PickingQty > assign.AssignQty)
                    {
                        throw new ValidationException("实际拣货数不能大于分配数".L10N());
                    }
                    // An exact pick overwrites the pick and target fields and leaves AssignQty
                    // unchanged.
                    if (currTask.PickingQty == assign.AssignQty)
                    {
                        assign.PickingStorageLocationId = storagelocation.Id;
                        assign.PickingLpn = currTask.ConfirmLpn;
                        assign.PickingLotId = lot.Id;
                        assign.TargetStorageLocationId = toStorageLocation.Id;
                        assign.PickingLotLpnOnhandId = currTask.LotLpnOnhandId;
                        assign.TargetLpn = currTask.ToLpn.IsNullOrEmpty() ? "*" : currTask.ToLpn;
                    }
                    else if (currTask.PickingQty < assign.AssignQty)
                    {
                        assign.PickingStorageLocationId = storagelocation.Id;
                        assign.PickingLpn = currTask.ConfirmLpn;
                        assign.PickingLotId = lot.Id;
                        assign.TargetStorageLocationId = toStorageLocation.Id;
                        assign.PickingLotLpnOnhandId = currTask.LotLpnOnhandId;
                        assign.TargetLpn = currTask.ToLpn.IsNullOrEmpty() ? "*" : currTask.ToLpn;
                        // The remainder goes to a new assign. For example, with AssignQty 10 and
                        // PickingQty 4, this assign drops to 4 and a new assign for 6 is created.
                        decimal assignQty = assign.AssignQty - currTask.PickingQty;
                        assign.AssignQty = currTask.PickingQty;
                        AppService.Resolve<ShippingOrderController>().CreateNewAssignData(order, ShippingOrderDetail, assign, assignQty);
                    }
                }

                // All assigns are saved together after the loop, followed by the serial rows
                // returned by PickValidateSubmitSOSn.
                RepositoryFactory.Save(shippingOrderAssignList);
                RepositoryFactory.Save(shippingOrderSns);

                //修改分配类型
                model = shippingOrderController.PickingShippingOrderAssign(shippingOrderAssignIdList, false);
                List<string> soSnList = shippingOrderSns.Select(p=>p.SN).ToList();
                // Serials are moved to 拣出 only when the submission carried any, and inside the
                // same transaction.
                if (soSnList.Count > 0) AppService.Resolve<PackingLabelSnService>().UpdatePackingLabelSnState(soSnList, SNState.拣出);
                //标记完成事务
                tran.Complete();
            }
            return model;

        }

        public virtual void ValidPickSoSnData(IList<LabelSnLocationData> snLables, LotLpnOnhand onhand)
        {

        }
    }
}
