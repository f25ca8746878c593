/*
 * Converts labelled stock from one item code to another inside one WMS database transaction scope.
 * The input labels are first untraced and unbound. They are then issued on an outbound shipping
 * order, one detail per input label, which is audited, assigned, given serial rows, picked and
 * shipped. Next, a receipt (ASN) for the new item is built with one detail per input label. New
 * labels are generated from it, and the ASN is audited, collected and grounded. After the scope, a
 * conversion history is on record, the new label numbers are pushed, and their label records are
 * returned as models.
 */
using Newtonsoft.Json;
using CYVIVO.Api;
using CYVIVO.Common;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Strategy;
using CYVIVO.Inventory.Task;
using CYVIVO.Packages;
using CYVIVO.Packages.Packages;
using CYVIVO.Threading;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Inspections;
using CYVIVO.WMS.Receipt.Interfaces.ApiModels;
using CYVIVO.WMS.Receipt.Labels;
using CYVIVO.WMS.Shipment;
using CYVIVO.WMS.Shipment.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using SourceType = CYVIVO.Inventory.Task.SourceType;

namespace CYVIVO.WMS.Receipt.Interfaces
{
    public partial class ReceiptController
    {
        /// <summary>
        /// Fails with a validation error before any write if the transaction subtype named below is
        /// missing, if enterpriseName is empty, or if no enterprise has that name.
        /// </summary>
        [ApiService("物料代码转换：确定(生成出入库单)")]
        [return: ApiReturn("新标签号")]
        public virtual List<ItemLnModel> ConfirmItems([ApiParameter("仓库Id")] double warehouseId, [ApiParameter("转化的物料Id")] double newItemId, [ApiParameter("物料标签信息")] List<ItemLnModel> itemLnModels, 
[ApiParameter("生产部门名称")] string enterpriseName)
        {
            // Declared outside the transaction block so the new label numbers gathered inside it
            // are still available for the push and the final lookup.
            List<string> ids = new List<string>();
            using (var transactionScope = CYVIVO.Data.DbAccesserFactory.TransactionScope("WMS"))
            {
                #region 前置条件

                // The same transaction subtype is stamped on both the outbound shipping order and
                // the inbound ASN.
                var tran = this.Query<CYVIVO.Inventory.Transactions.Transaction>().Where(p => p.Name == "其它领退料").FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                if (tran == null) throw new ValidationException(StringExtension.L10N("不存在名称为其它领退料的单据小类"));
                if(enterpriseName.IsNullOrEmpty()) throw new ValidationException(StringExtension.L10N("生产部门名称不能为空！"));
                var enterprise = this.Query<CYVIVO.Resources.Enterprises.Enterprise>().Where(p => p.Name == enterpriseName).FirstOrDefault();
                if(enterprise ==  null) throw new ValidationException(StringExtension.L10nFormat("不存在生产部门【{0}】", enterpriseName));
               //1、转换的出库
               //批量追踪状态(ET_ALL_TRACE)用LabelNo批量忽略追踪
                var labelNos = itemLnModels.Select(p => p.LabelNo).ToList();
                var labelSns = AppRuntime.Service.Resolve<LabelController>().GetLabelSnsByCode(labelNos, new EagerLoadOptions().LoadWithViewProperty());
                var packingNoOnhandIds = new Dictionary<string, double>();
                var unbindIds = new List<double>();
                // Keeps only the first label seen for each PackAndOnhandNo, so a shared
                // packing/onhand pair is untraced once and its packing id is unbound once.
                labelSns.ForEach(item =>
                {
                    if (!packingNoOnhandIds.ContainsKey(item.PackAndOnhandNo))
                    {
                        packingNoOnhandIds[item.PackAndOnhandNo] = item.LotOnhandId;
                        unbindIds.Add(item.PackingId);
                    }
                });
                // Labels are marked untraced before their packings are unbound.
                packingNoOnhandIds.ForEach(w => MarkLabelTraceIdAndOnhandId(w.Key, w.Value, PacingLabelTS.UNTRACE));
                if (unbindIds.Count > 0) AppRuntime.Service.Resolve<LabelController>().LabelUnBinding(unbindIds, false);

                var shippingOrder = new ShippingOrder();
                shippingOrder.GenerateId();
                shippingOrder.OrderType = OrderType.OtherPickingType;
                shippingOrder.No = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderNoByOrderType(shippingOrder.OrderType);
                shippingOrder.OrderState = ShippingOrderState.Save;
                shippingOrder.TransactionId = tran.Id;
                shippingOrder.IsRelease = false;
                shippingOrder.PriorityType = PriorityType.Common;
                shippingOrder.ShippingWareHouseId = warehouseId;
                shippingOrder.DeliveryDate = DateTime.Now;
                shippingOrder.SourceType = SourceType.SYSTEM;
                shippingOrder.PickerId = AppRuntime.IdentityId;
                shippingOrder.EnterpriseId = enterprise?.Id;

                var itemCodes = itemLnModels.Select(p => p.ItemCode).Distinct().ToList();
                //批量获取出入明细
                var itemIds = itemLnModels.Select(p => p.ItemId).Distinct().ToList();

                var addSoAssignVms = new List<BatchAddSoAssignViewModel>();
                // All onhand rows for the input are loaded in one query; the lookup in the loop
                // throws if a model's OnhandId is not among them.
                var onhandIds = itemLnModels.Select(p => p.OnhandId).Distinct().ToList();
                var lotLpnOnhands = this.Query<LotLpnOnhand>()
                    .Where(p => onhandIds.Contains(p.Id))
                    .ToList(eagerLoadOptions: new EagerLoadOptions().LoadWithViewProperty());

                var rows = new EntityList<ShippingOrderSn>();
                // The counter is incremented before use, so the first outbound detail gets line
                // "2", the second "3", and so on.
                int lineno = 1;
                foreach (var model in itemLnModels)
                {
                    lineno = lineno + 1;
                    var detail = new ShippingOrderDetail();
                    detail.GenerateId();
                    detail.ShippingOrderId = shippingOrder.Id;
                    detail.LineNo = lineno.ToString();
                    detail.ItemId = model.ItemId;
                    detail.ItemManagerName = model.ItemManager;
                    detail.SourceErpWarehouseId = model.ErpWarehouseId;
                    detail.OrderState = ShippingOrderState.Save;
                    detail.ExpectQty = model.Qty;
                    // Both default rules are looked up again for every model; if either is
                    // missing, the whole conversion stops with a validation error.
                    var turnOverRule = this.Query<TurnOverRule>().Where(p => p.Name == "默认标准周转规则").FirstOrDefault();
                    if (turnOverRule == null) throw new ValidationException(StringExtension.L10N("未维护默认标准周转规则"));
                    detail.TurnOverRuleId = turnOverRule.Id;
                    var assignRule = this.Query<AssignRule>().Where(p => p.Name == "默认标准分配规则").FirstOrDefault();
                    if (assignRule == null) throw new ValidationException(StringExtension.L10N("未维护默认标准分配规则"));
                    detail.AssignRuleId = assignRule.Id;
                    // Pinning the detail to the label's location steers assignment to stock at
                    // that location.
                    detail.AppointStorageLocationId = model.LocationId;//添加指定库位
                    shippingOrder.ShippingOrderDetailList.Add(detail);

                    var onhand = lotLpnOnhands.First(w => w.Id == model.OnhandId);
                    // Each assignment view model is built from the label's onhand row and carries
                    // the model's quantity, so it matches the detail's ExpectQty.
                    var currVm = GenerateAssignVm(onhand, detail.Id);
                    currVm.ExpectQty = model.Qty;
                    addSoAssignVms.Add(currVm);
                }
                // The order and its details must be saved before the audit and assignment calls
                // below, which take only its id.
                RepositoryFactory.Save(shippingOrder);

                #region 标签回冲库存
                var warehouse = this.Query<WareHouseExt>().Where(p => p.WarehouseId == warehouseId).FirstOrDefault();
                // A missing warehouse extension record and one without IsRelease both give the
                // same error.
                if (warehouse == null || !warehouse.IsRelease) throw new ValidationException(StringExtension.L10N("仓库其他信息未维护自动释放，请维护!"));
                var function = this.Query<CYVIVO.Inventory.Transactions.Function>().Where(p => p.Name == "其他出库" && p.State == State.Enable).FirstOrDefault();
                if (function == null) throw new ValidationException(StringExtension.L10N("【其他出库】单据大类不存在或被禁用!"));
                var stocks = this.Query<ItemStockData>().Where(p => itemIds.Contains(p.ItemId)).ToList();
                // Stops if any stock record for these items lacks serial-number management; an
                // item with no stock record at all does not trigger this check.
                if (stocks.Any(w => w.IsSerialNumber == null || w.IsSerialNumber == false)) throw new ValidationException(StringExtension.L10N("存在物料未维护库存资料-序列号管理，请维护"));
                var soDetailIds = shippingOrder.ShippingOrderDetailList.Select(p => p.Id).ToList();
                // The order is audited first, then the prepared assignment data is added, then
                // assignment is confirmed; the serial rows below read the assignments this
                // produces.
                AppRuntime.Service.Resolve<ShippingOrderService>().JustAuditSO(new List<double> { shippingOrder.Id });
                BatchAddSoAssignDatas(shippingOrder, addSoAssignVms);
                AppRuntime.Service.Resolve<ShippingOrderController>().ConfirmAssignShippingOrder(new List<double> { shippingOrder.Id }, null);

                // Assignments are ordered by Id and paired by position with the input models: the
                // n-th assignment gets the n-th input label as its SN.
                var assigns = this.Query<ShippingOrderAssign>().Where(p =>p.ShippingOrderId == shippingOrder.Id).OrderBy(p => p.Id).ToList(eagerLoadOptions: new EagerLoadOptions().LoadWithViewProperty());
                // The counter is reused here as a zero-based index into itemLnModels.
                lineno = 0;
                foreach (var assign in assigns)
                {
                    var sn = new ShippingOrderSn();
                    sn.GenerateId();
                    sn.LineNo = assign.ShippingOrderDetail.LineNo;
                    sn.AssignId = assign.AssignId;
                    sn.SN = itemLnModels[lineno].LabelNo;
                    sn.Qty = assign.AssignQty;
                    sn.ItemId = assign.ItemId;
                    sn.ShippingOrderId = shippingOrder.Id;
                    sn.ShippingOrderDetailId = assign.ShippingOrderDetailId;
                    rows.Add(sn);
                    lineno++;
                }
                SaveSOSns(rows, shippingOrder.No);
                // Picking runs only after the serial rows have been saved, so each assignment has
                // its label attached.
                AppRuntime.Service.Resolve<ShippingOrderController>().PickingShippingOrder(new List<double> { shippingOrder.Id },true);
                
                #endregion

                // Completes the outbound side for the item-code change after picking.
                AppRuntime.Service.Resolve<ShippingOrderController>().PickingToShipForItemCodeChange(new List<double> { shippingOrder.Id },null);

                

                #endregion
                //2、入库
                #region   自动入库
                var asn = new Asn();
                asn.GenerateId();
                asn.OrderType = OrderType.ASN;
                asn.No = AppRuntime.Service.Resolve<AsnService>().GetAsnNo(asn.OrderType);
                asn.AsnState = AsnState.Save;
                asn.PrepareState = GoodsPrepareState.Save;
                asn.TransactionId = tran.Id;
                asn.IsRelease = false;
                asn.PriorityType = PriorityType.Common;
                asn.WarehouseId = warehouseId;
                asn.DeliveryDate = DateTime.Now;
                asn.AsnSource = AsnSource.APP;
                asn.TaskNo = "*";
                asn.ProjectNo = "*";
                asn.ShipperCode = "*";
                asn.EnterpriseId = enterprise?.Id;

                // The package rule and batch program are looked up for the new item, not for the
                // items being issued.
                var packageRule = this.Query<ItemPackageRule>().Where(p => p.ItemId == newItemId).FirstOrDefault(eagerLoadOptions: new EagerLoadOptions().LoadWithViewProperty());
                if (packageRule == null) throw new ValidationException(StringExtension.L10N("转换的物料未维护物料包装规则"));
                var batchPrograms = AppRuntime.Service.Resolve<ItemBatchProgramController>().GetItemBatchProgramDetail(newItemId);

                // The base-unit rule detail supplies the pack quantity and rule detail id for
                // every ASN line and for label generation.
                var ruleDetail = packageRule.ItemPackageRuleDetailList.FirstOrDefault(w => w.PackageUnitType == PackageUnitType.Base);
                if(ruleDetail == null) throw new ValidationException(StringExtension.L10N("转换的物料未维护主单位物料包装规则明细"));
                // Every ASN line is received into this warehouse's STAGE location, then planned
                // and grounded to the original label location.
                var locstages = this.Query<StorageLocation>().Where(p => p.WarehouseId == warehouseId && p.Name == "STAGE").FirstOrDefault();
                if (locstages == null) throw new ValidationException(StringExtension.L10N("该仓库下未维护库位[STAGE]"));

                var dic = new Dictionary<double, string>();
                var rowsABVm = new EntityList<AsnSn>();
                lineno = 0;
                foreach (var model in itemLnModels)
                {
                    var detail = new AsnDetail();
                    detail.GenerateId();
                    // Pre-increment from zero gives ASN lines "1", "2", "3", in input order.
                    detail.LineNo = (++lineno).ToString();
                    detail.AsnState = AsnState.Save;
                    detail.ToErpWarehouseId = model.ErpWarehouseId;
                    detail.ItemId = newItemId;
                    detail.ItemPackageRuleId = packageRule.Id;
                    detail.ItemPackageRuleDetailId = ruleDetail.Id;
                    detail.ItemPackQty = ruleDetail.Qty;
                    // Lot is set to the name of the lot property itself, not to a value from the
                    // model.
                    detail.Lot = BaseAsnDetail.LotProperty.Name;
                    detail.ExpectQty = model.Qty;
                    detail.ActualQty = model.Qty;
                    detail.ReceiveStorageLocationId = locstages.Id;
                    detail.PlanStorageLocationId = model.LocationId;
                    detail.GroudingStorageLocationId = model.LocationId;
                    detail.QuaInspectionState = QuaInspectionState.UnInspection;
                    
                    detail.LotAtt01 = model.ProductionDate;
                    detail.LotAtt02 = model.ExpirationDate;
                    detail.Remark = "转标[" + model.ItemCode + "]其出，单号：[" + shippingOrder.No + "]";
                    
                    //批号属性是否显示 ---查看是否有批号规则
                    var batchProgram = batchPrograms.FirstOrDefault(TempN => TempN.Code == "LotAtt04");
                    // With no LotAtt04 batch program, the field is left unset. With an Immutable
                    // one, the production batch is copied. With any other input type, it is
                    // blanked.
                    if (batchProgram != null)
                    {
                        if (batchProgram.InputType == InputType.Immutable)
                        {
                            detail.LotAtt04 = model.ProductionBatch;
                        }
                        else
                        {
                            detail.LotAtt04 = "";
                        }
                    }

                    
                    detail.AsnId = asn.Id;
                    asn.AsnDetailList.Add(detail);
                    // Maps each ASN detail id to the old label number; label generation and the
                    // serial rows below both read it.
                    dic.Add(detail.Id, model.LabelNo);
                }
                RepositoryFactory.Save(asn);
                //生成标签
                var newLabels = new EntityList<PackingLabelEx>();
                // SavePackingLabelHistory adds the generated labels for each detail to newLabels.
                asn.AsnDetailList.ForEach(a =>
                {
                    SavePackingLabelHistory(a, asn.No, dic, ruleDetail, newLabels);
                });

                // Every generated label number is collected, not only the "-1" ones used for the
                // serial rows.
                ids = newLabels.Select(p => p.No).ToList();
                foreach (var ad in asn.AsnDetailList)
                {
                    var oldSn = dic[ad.Id];
                    // Each detail expects a generated label numbered as the old label plus "-1";
                    // First throws if none exists.
                    var label = newLabels.First(p => p.No == oldSn + "-1");
                    var sn = new AsnSn();
                    sn.GenerateId();
                    sn.LineNo = ad.LineNo;
                    sn.SN = oldSn + "-1";
                    sn.PackageNo = label.PackageNo;
                    sn.Qty = label.Qty;
                    sn.ItemId = ad.ItemId;
                    sn.AsnId = asn.Id;
                    sn.AsnDetailId = ad.Id;
                    sn.AsnDetail = ad;
                    rowsABVm.Add(sn);
                }
                // Serial rows are saved together with the new labels and the ASN before audit,
                // collection and grounding.
                SaveAsnSns(rowsABVm, newLabels, asn);


                //物料代码转换历史
                RepositoryFactory.Save(itemLnModels.Select(p => p.ToItemChangeHistory(shippingOrder, asn, newItemId)).AsEntityList());
                // Audit, collect, then ground the ASN details, in that order, so the new stock is
                // put away at the planned locations.
                AppRuntime.Service.Resolve<AsnService>().AuditAsn(new List<double>() { asn.Id });
                AppRuntime.Service.Resolve<AsnController>().CollectAsn(new List<double>() { asn.Id }, true);
                var detailIds = asn.AsnDetailList.Select(p => p.Id).ToList();
                AppRuntime.Service.Resolve<AsnController>().GroundingAsnDetail(detailIds);
                #endregion
                // Completion is reached only if every step above succeeded; an exception leaves
                // the scope without it.
                transactionScope.Complete();
            }

            // Runs only after the transaction block has been left, passing the new label numbers.
            AsyncHelper.InvokeSafe(()=> AppRuntime.Service.Resolve<ReceiptController>().PushWarehouseItemCodeChange(ids));

            var lnModels = new List<ItemLnModel>();
            // The result is rebuilt by reading the new labels back, so quantities and lot
            // attributes come from the stored label records.
            var newLabelSns = AppRuntime.Service.Resolve<LabelController>().GetLabelSnsByCode(ids, new EagerLoadOptions().LoadWithViewProperty());
            newLabelSns.ForEach(item =>
            {
                lnModels.Add(new ItemLnModel
                {
                    LabelNo = item.No,
                    Qty = item.Qty,
                    ProductionDate = item.LotAtt01 ,
                    ExpirationDate =item.LotAtt02,
                    OnhandId = item.LotOnhandId,
                    ShipperCode = "XXX",
                    ItemCode = item.Item.Code,
                    ItemManager = item.Item.ItemManagerName,
                    ProductionBatch = item.LotAtt04,
                });
            });
            return lnModels;
        }
    }
}
