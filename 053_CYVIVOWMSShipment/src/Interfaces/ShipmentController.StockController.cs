/*
 * Builds spare-part picking data for a shipping order and validates and submits manual picks
 * against it. GetSparePartsStockDtlExtData adds one row per order detail to result.Details, with
 * the remaining quantity, serial and location flags from the item stock data, and a suggested
 * location and quantity. That suggestion comes from a confirmed, unpicked assignment, or failing
 * that from GetAssignOnhand. GetSparePartStockAssignExtData adds the already picked assignments,
 * each with a count of its serial records. ValidateBeforePick checks submitted data up front, and
 * SubmitSparePartsPick then runs, under a per-order lock, the location, lot, onhand and serial
 * validations, the pick handling, optional label unbinding and the move toward shipping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.WMS.Shipment.Interfaces.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Warehouses;
using CYVIVO.Inventory.Piles;
using CYVIVO.Core;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Commom;
using CYVIVO.Items;
using CYVIVO.EventMessages.WMS.Labels;

namespace CYVIVO.WMS.Shipment.Interfaces
{
     public partial class ShipmentController 
     {

        #region 备件库存
        public virtual void GetSparePartsStockDtlExtData(ShippingOrder so, CYVIVO.Domain.EntityList<ShippingOrderDetail> detailList, CYVIVO.Domain.EntityList<ItemStockData> itemStockDataList, ref CYVIVO.WMS.Shipment.Interfaces.Data.SparePartsStockModel result)
        {         
            //获取明细
            var newDetails = new List<SaleOrderDtlModel>();
            var sourceAssigns = so.ShippingOrderAssignList;
            foreach (ShippingOrderDetail soDetail in detailList)
            {
                var soDtlMode = new SaleOrderDtlModel();
                soDtlMode.ShippingOrderId = soDetail.ShippingOrderId;
                soDtlMode.ShippingOrderDetailId = soDetail.Id;
                soDtlMode.ItemId = soDetail.ItemId;
                soDtlMode.ItemCode = soDetail.Item.Code;
                soDtlMode.ItemName = soDetail.Item.Name;
                soDtlMode.ExpectQty = soDetail.ExpectQty;
                // PickingQty here holds what is still to pick: ExpectQty 10 with 4 already picked
                // gives 6.
                soDtlMode.PickingQty = soDetail.ExpectQty - soDetail.PickingQty;
                soDtlMode.IsLocation = false;
                soDtlMode.ItemExtProp = soDetail.ItemExtProp;
                soDtlMode.ItemExtPropName = soDetail.ItemExtPropName;
                soDtlMode.IsIgnoreItemExtProp = soDetail.IsIgnoreItemExtProp;
                // An empty shipper code is replaced by the "*" placeholder.
                soDtlMode.StorerCode = soDetail.ShipperCode.IsNotEmpty() ? soDetail.ShipperCode : "*";
                soDtlMode.ProjectNo = soDetail.AppointProject;
                soDtlMode.TaskNo = soDetail.AppointTaskNo;
                // Only the first stock record for the item is used; with none, the row keeps its
                // default serial flag and IsLocation stays false.
                var gItemStockData = itemStockDataList.FirstOrDefault(q => q.ItemId == soDetail.ItemId);
                if (gItemStockData != null)
                {
                    // The location flag is read only for serial-numbered items, so non-serial
                    // items always report IsLocation false.
                    if(gItemStockData.CheckIsSerialNumber())
                    {
                        soDtlMode.IsSerialNumber = true;
                        soDtlMode.IsLocation = gItemStockData.CheckIsLocation();
                    }
                }
                 
                // The suggestion comes from an existing assignment only when one is confirmed and
                // not yet picked for this detail.
                if (sourceAssigns.Any(a => a.ShippingOrderDetailId == soDetail.Id && a.IsConfirm && !a.IsPicking))
                {
                    var one = sourceAssigns.FirstOrDefault(a => a.ShippingOrderDetailId == soDetail.Id && !a.IsPicking);
                    // The location code is null when the assignment has no picking storage
                    // location loaded.
                    soDtlMode.AssignLocCode = one.PickingStorageLocation?.Code;
                    // Remaining assigned quantity: AssignQty 8 with PickingQty 3 gives 5.
                    soDtlMode.AssignQty = soDetail.AssignQty - soDetail.PickingQty;
                }
                else
                {
                    // Without a usable assignment, an onhand record is looked up instead; a null
                    // result leaves AssignLocCode and AssignQty unset.
                    var lpnOnhand = GetAssignOnhand(so, soDetail, false);
                    if (lpnOnhand != null)
                    {
                        var needQty = soDetail.ExpectQty - soDetail.AssignQty;
                        soDtlMode.AssignLocCode = lpnOnhand.StorageLocationCode;
                        // The suggestion is capped at the unassigned need. With ExpectQty 10 and
                        // AssignQty 6 the need is 4, so 7 available gives 4 and 3 available gives
                        // 3.
                        soDtlMode.AssignQty = lpnOnhand.AvailableQty > needQty ? needQty : lpnOnhand.AvailableQty;
                    }
                }
                
                newDetails.Add(soDtlMode);
            }
            if (newDetails.Any())
            {
                result.Details.AddRange(newDetails);
            }
        }
        public virtual void GetSparePartStockAssignExtData(ShippingOrder so, CYVIVO.Domain.EntityList<ShippingOrderDetail> detailList, ref CYVIVO.WMS.Shipment.Interfaces.Data.SparePartsStockModel result)
        {
            // Assignments for the distinct detail ids are loaded with view properties, which
            // supply the item code, name, specification and unit copied below.
            var assigns = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderAssigns(detailList.Select(p => p.Id).Distinct().ToList(),
                new CYVIVO.Domain.EagerLoadOptions().LoadWithViewProperty());
            // Serial records for the whole order are fetched once and then counted per assignment
            // in the loop.
            var pickingSns = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderSns(so.Id, null);
            // Only assignments already marked as picked are reported.
            foreach (var assign in assigns.Where(p => p.IsPicking))
            {
                var assignModel = new SaleOrderAssignModel();
                assignModel.Id = assign.Id;
                assignModel.ShippingOrderId = assign.ShippingOrderId;
                assignModel.ShippingOrderDetailId = assign.ShippingOrderDetailId;
                assignModel.AssignId = assign.AssignId;
                assignModel.ItemId = assign.ItemId;
                assignModel.ItemCode = assign.ItemCode;
                assignModel.ItemName = assign.ItemName;
                assignModel.ItemSpecificationModel = assign.ItemSpecificationModel;
                assignModel.ItemManagerName = assign.ItemManagerName;
                assignModel.ItemUnitName = assign.ItemUnitName;
                assignModel.PickingQty = assign.PickingQty;
                assignModel.ItemUnitName = assign.ItemUnitName;
                // RidCount is the number of the order's serial records sharing this assignment's
                // AssignId.
                assignModel.RidCount = pickingSns.Count(p => p.AssignId == assign.AssignId);
                result.Assigns.Add(assignModel);
            }
        }
        public virtual void ValidateBeforePick(List<SparePartModelPickModel> datas)
        {
            // Any non-positive detail id rejects the whole submission.
            if(datas.Any(p=>p.SoDtlId<=0))
                throw new ValidationException("提交数据异常,单据ID为空".L10N());
            if (datas.Any(p => p.SoDtlId <= 0))
                throw new ValidationException("提交数据异常,单据明细ID为空".L10N());
            //判断需要打包的库位、集货库位
            var needHandOnhandData = datas.SelectMany(p => p.Onhands).Where(p=>string.IsNullOrEmpty(p.SourceLocCode)||string.IsNullOrEmpty(p.TargetLocCode));
            if (needHandOnhandData.Any())
            {
                throw new ValidationException("拣货库位或集货库位不可为空！".L10N());
            }
            // Label numbers are de-duplicated across all submitted items before the shipped-state
            // lookup.
            var snList = datas.SelectMany(p => p.SubmitLabels).Select(w => w.LabelNo).Distinct().ToList();
            // Any submitted label with a serial record already in the Shipped state blocks the submit.
            // All such label numbers are reported together.
            var exlabels = this.Query<PackingLabelSn>().Join<PackingLabelEx>((x, y) => x.PackingLabelId == y.Id && snList.Contains(y.No) && x.SNState == SNState.Shipped).ToList(eagerLoadOptions: new EagerLoadOptions().LoadWithViewProperty());
            //标签没有进行入库或是已经发运了
            if (exlabels.Count > 0)
            {
                // Every offending label number goes into one message, comma-joined, e.g. "L1,L2".
                var labelGN = exlabels.Select(p => p.PackingLabelNo).ToList();
                var noLackStrings = string.Join(",",labelGN);
                throw new ValidationException("标签条码【{0}】为非入库状态，不允许提交！".L10nFormat(noLackStrings));
            }
            //检查发货的标签是否被锁定
            var pileController = AppRuntime.Service.Resolve<PileController>();
            // Target LPNs that are empty or the "*" placeholder are skipped; de-duplication
            // happens within each item, not across items.
            var pileCodes = datas.SelectMany(p => p.Onhands
            .Where(q=>q.TargetLpn.IsNotEmpty()&&q.TargetLpn!="*")
            .Select(q=>q.TargetLpn).Distinct().ToList()).ToList();
            // The collected pile codes are passed to the pile controller for batch validation,
            // which can stop the submit before any pick is handled.
            pileController.ValidateBatchPileData(pileCodes);
        }
        /// <summary>
        /// 提交备件拣货发运
        /// </summary>
        /// <param name="datas"></param>
        /// <param name="isAutoUnBind"></param>
        public virtual void SubmitSparePartsPick(List<SparePartModelPickModel> datas, bool isAutoUnBind)
        {
            // The lock key uses the first item's order id, so concurrent submits for the same
            // order run one at a time; datas must be non-empty because First throws on an empty
            // list.
            this.ConcurrenceChecker.ExecuteWithLock($"SubmitSparePartsPick>{datas.First().SoId}", () =>
            {
                var soController = AppRuntime.Service.Resolve<ShippingOrderController>();
                // The whole submission is treated as belonging to the first item's order.
                var soId = datas.FirstOrDefault().SoId;
                var soDtlIds = datas.SelectMany(p => p.Onhands).Select(p => p.SoDtlId).Distinct().ToList();
                var so = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrder(soId, new EagerLoadOptions().LoadWithViewProperty());
                // Detail ids that do not belong to this order are dropped here and take no part in
                // the validations below.
                var soDetails = so.ShippingOrderDetailList.Where(p => soDtlIds.Contains(p.Id)).ToList();
                var onhands = datas.SelectMany(p => p.Onhands).ToList();
                var shippingWareHouseId = so.ShippingWareHouseId;
                // A pending cancel request on the order is checked before any location, lot or
                // onhand validation runs.
                soController.CheckSoIsReqCancel(new EntityList<ShippingOrder>() { so }, "人工拣货".L10N());
                //验证库位是否存在、验证库位ID是否正确
                var locations = this.ValidateLoc(shippingWareHouseId, soDetails, onhands);
                //验证批属性是否存在、验证批正确
                var lots = this.ValidateLot(soDetails, onhands);
                // The warehouse extension settings are read here; their IsSameOnhand flag controls
                // the serial validation below.
                var wsExtData = AppRuntime.Service.Resolve<WareHouseExtController>().GetWareHouseExt(shippingWareHouseId);
                // The validated onhand list, not the raw submitted lines, is what the serial
                // checks and pick handling consume.
                var onhandList = this.ValidateOnhand(so, soDetails, onhands);
                //验证SN是否被拣货、SN是否确实拣货
                var labelnos = datas.SelectMany(f => f.SubmitLabels).Select(w => w.LabelNo).Distinct().ToList();
                // Base label data is loaded for the distinct submitted label numbers and compared
                // with the order's details and onhand in ValidateSns.
                var baseLabels = AppRuntime.Service.Resolve<PackingLabelExService>().GetLabelBaseDatas(labelnos, false);
                var soSns = this.ValidateSns(soDetails, onhandList, datas, baseLabels, wsExtData.IsSameOnhand);
                //处理拣货数据
                this.SubmitSparePartPickHandle(so, soDetails, soSns, onhandList, locations, lots, datas, wsExtData);
                // Unbinding runs only after pick handling, and only when the caller asks for it.
                if (isAutoUnBind)//解绑
                {
                    var sns = datas.SelectMany(p => p.SubmitLabels).ToList();
                    List<string> snNos = sns.Select(q => q.LabelNo).ToList();
                    // Only labels that carry a package number and a positive packing type are
                    // unbound.
                    var labelExs = this.Query<PackingLabelEx>().Where(w => snNos.Contains(w.No) && w.PackageNo != "" && w.PackageNo != null && w.PackingTypeId > 0).ToList(eagerLoadOptions: null);
                    // Label ids are grouped by template id so that each template gets a single
                    // unbinding call.
                    Dictionary<double, List<double>> labelExDic = new Dictionary<double, List<double>>();
                    labelExs.ForEach(p =>
                    {
                        if (labelExDic.ContainsKey(p.LabelTemplateId) == false)
                        {
                            labelExDic.Add(p.LabelTemplateId, new List<double>() { p.Id });
                        }
                        else
                        {
                            labelExDic[p.LabelTemplateId].Add(p.Id);
                        }
                    });
                    foreach (var item in labelExDic.Keys)
                    {
                        // Each group is passed to LabelUnBinding with false as its second
                        // argument.
                        AppRuntime.Service.Resolve<ILabel>().LabelUnBinding(labelExDic[item], false);
                    }
                }
                //检验拣货数量是否等于出库单明细数量，如全部拣货完成则发运单状态为拣货完成
                soController.PickingToShip(new List<double>() { so.Id }, soDtlIds);
            });
        }

        #endregion
     }
}
