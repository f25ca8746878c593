/*
 * Edits the delivery lines of an ASN: it adds lines that have no purchase order, adds gift lines,
 * deletes lines while rolling back PO delivered quantities, and closes lines by cancelling
 * whatever has not been received. Each of these four write methods loads the ASN by id, validates,
 * builds or changes entities, and saves them in one DbAccesserFactory transaction scope that is
 * completed only after every save. A second group builds view models for picking outsourced return
 * bills, either from one saved delivery line when editing or from a filtered bill query. The last
 * method hands work to AsyncHelper and, depending on ASN state and order type, uploads
 * transactions, queues an ERP task or allocates adjustment lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO;
using CYVIVO.Common;
using CYVIVO.Core.Common.Service;
using CYVIVO.Core.Enums;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Transactions;
using CYVIVO.MES.OutSourceReturnBills;
using CYVIVO.PO.PurchaseOrders;
using CYVIVO.Threading;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Receipt.Interfaces;
using CYVIVO.WMS.Receipt.Receipt.Service;

namespace CYVIVO.WMS.Receipt
{
    public partial class AsnService : DomainService
    {
        /// <summary>
        /// 无订单 不是来自PO的送货行
        /// </summary>
        /// <param name="asnId"></param>
        /// <param name="models"></param>
        [Command(CommandFlags.Modify)]
        public virtual void SaveDeliveryDetailNoBill(double asnId, List<AsnDeliveryDetailNoBillViewModel> models)
        {
            //1.判断送货行是否已有发运单信息
            var deliveryDetails = AppRuntime.Service.Resolve<AsnService>().GetAsnDeliveryDetailsNoBill(asnId);
            // If any line returned by GetAsnDeliveryDetailsNoBill already carries a shipping order
            // number, the whole batch is refused before anything is read or written.
            if (deliveryDetails.Any(a => a.ShippingOrderNo.IsNotEmpty()))
            {
                throw new ValidationException("已有送货明细有发运单信息，不能进行无订单添加".L10N());
            }

            var asn = RF.GetById<Asn>(asnId);
            if (asn == null)
            {
                throw new ValidationException("ASN不存在".L10N());
            }

            //2.行号
            var deliveryList = AppRuntime.Service.Resolve<AsnService>().GetAsnDeliveryDetails(asnId, null);
            // Max over int? skips nulls, so non-numeric LineNo values are ignored. With no numeric
            // lines, Max yields null and Convert.ToInt32 turns it into 0, so numbering starts at
            // 1. Example: lines "1", "2" and "A3" give 2, so new lines become 3, 4 and so on.
            int lineNo = Convert.ToInt32(deliveryList.Max(a => int.TryParse(a.LineNo, out int no) ? no : (int?)null));

            //3.检查ERP子库
            if (asn.OrderType == OrderType.TransferToAdj)
            {
                //调整出库
                if (!models.Any(p => p.SourceErpWarehouseId.HasValue))
                {
                    // For adjustment transfers this passes as soon as at least one model has a
                    // source ERP warehouse id.
                    throw new ValidationException("请选择调出ERP子库！".L10N());
                }
            }

            // itemIds is a deferred sequence over models. It is enumerated twice: once by the item
            // query and once by ToList for the stock lookup.
            var itemIds = models.Select(t => t.ItemId);

            // Loads all requested items in one query and keeps only the id, code and ERP warehouse
            // id, so the loop below does not hit the database once per model.
            var allItems = DB.Query<CYVIVO.Items.Item>().Where(t => itemIds.Contains(t.Id))
                 .Select(t => new
                 {
                     t.Id,
                     t.Code,
                     Item_Erp_Warehouse_Id = t.ItemErpWarehouseId
                 }).ToList();

            // The function looked up for the order type may be null. In that case IsNeedIqc falls
            // back to false on every new line.
            var function = AppRuntime.Service.Resolve<TransactionController>().GetFunctionByType(asn.OrderType);

            //获取物料库存信息
            var stocks = AppRuntime.Service.Resolve<ItemExtController>().GetSerialItemStockDatas(itemIds.ToList());

            // Every line is saved inside this scope. If a model throws, for example because
            // ExpectQty is null and .Value fails, the scope is never completed and no line is
            // kept.
            using (var tran = DbAccesserFactory.TransactionScope())
            {
                models.ForEach(p =>
                {
                    // The counter goes up before it is used, so the first new line gets the
                    // previous maximum plus one.
                    lineNo++;
                    var item = allItems.FirstOrDefault(t => t.Id == p.ItemId);
                    var deliverDetail = new AsnDeliveryDetail
                    {
                        AsnId = asnId,
                        ExpectQty = p.ExpectQty.Value,
                        ItemId = p.ItemId,
                        ItemExtProp = p.ItemExtProp,
                        ItemExtPropName = p.ItemExtPropName,
                        OrderNo = p.OrderNo,
                        OrderLineNo = p.OrderLineNo,
                        ItemPackageRuleId = p.ItemPackageRuleId,
                        ItemPackageRuleDetailId = p.ItemPackageRuleDetailId,
                        ItemPackQty = p.ItemPackQty,
                        IsNeedIqc = function?.IsQc ?? false,
                        LineNo = lineNo + "",
                        ToErpWarehouse = p.ToErpWarehouse,
                        SourceErpWarehouse = p.SourceErpWarehouse,
                        Item = item,
                        ToErpWarehouseId = item?.ItemErpWarehouseId,
                    };

                    //设置送货行关联数据
                    SetDeliveryData(stocks, deliverDetail, p);
                    // SetDeliveryData runs first so that the stock-related fields are on the
                    // entity when it is saved.
                    RepositoryFactory.Save(deliverDetail);
                });

                tran.Complete();
            }
        }

        /// <summary>
        /// 新增赠品送货行
        /// </summary>
        /// <param name="asnId"></param>
        /// <param name="models"></param>
        [Command(CommandFlags.Modify)]
        public virtual void SaveDeliveryDetailGift(double asnId, List<AsnDeliveryDetailNoBillViewModel> models)
        {
            //1.判断送货行是否已有发运单信息
            var deliveryDetails = AppRuntime.Service.Resolve<AsnService>().GetAsnDeliveryDetailsNoBill(asnId);
            // Same shipping-order guard as the no-bill path. Gift lines are refused under the same
            // condition.
            if (deliveryDetails.Any(a => a.ShippingOrderNo.IsNotEmpty()))
            {
                throw new ValidationException("已有送货明细有发运单信息，不能进行无订单添加".L10N());
            }

            var asn = RF.GetById<Asn>(asnId);
            if (asn == null)
            {
                throw new ValidationException("ASN不存在".L10N());
            }

            //2.行号
            var consigneeItem = asn.AsnDeliveryDetailList.Where(p => p.PurchaseOrderDetail != null)
                .FirstOrDefault();

            // consigneeItem is the first existing line linked to a PO detail. Its PO number
            // becomes the OrderNo of every gift line, or null when no line has a PO detail.
            var deliveryList = AppRuntime.Service.Resolve<AsnService>().GetAsnDeliveryDetails(asnId, null);
            // Null LineNo values are filtered out and non-numeric ones become null, so only
            // numeric numbers count. Example: "1", "5" and null give 5, and the gifts are numbered
            // 6, 7 and so on. An empty list gives 0.
            int lineNo = Convert.ToInt32(deliveryList.Where(str => str.LineNo != null).Max(str =>
            {
                if (!int.TryParse(str.LineNo, out int KeyId))
                {
                    return (int?)null;
                }

                return KeyId;
            }));

            //3.获取单据类型
            var function = AppRuntime.Service.Resolve<TransactionController>().GetFunctionByType(asn.OrderType);

            // Maps each item that already has a gift line on this ASN to true. Count() > 0 is true
            // for every group, so having the key is what signals an existing gift.
            var deliveryDic = asn.AsnDeliveryDetailList.Where(p => p.IsGift).GroupBy(p => p.ItemId).ToDictionary(p => p.Key, s => s.Count() > 0);

            using (var tran = DbAccesserFactory.TransactionScope())
            {
                //4.检验不可重复的物料
                var itemDic = models.GroupBy(p => p.ItemId).ToDictionary(p => p.Key, s => s.Count() > 1);
                // An item id that appears more than once in the request marks its entry true, and
                // the whole request is rejected before any line is saved.
                if (itemDic.Any(p => p.Value))
                {
                    throw new ValidationException("不可添加重复的物料赠品行".L10N());
                }

                models.ForEach(p =>
                {
                    // Each item is loaded on its own to get its ERP warehouse id and its code for
                    // the error message below.
                    var item = RF.GetById<CYVIVO.Items.Item>(p.ItemId);
                    var ItemErpWarehouseId = item.ItemErpWarehouseId;

                    // An existing gift line for the item aborts the request. Lines saved earlier
                    // in this loop are discarded because the scope is not completed.
                    if (deliveryDic.TryGetValue(p.ItemId, out bool haveGift))
                    {
                        if (haveGift)
                        {
                            throw new ValidationException("已存在物料{0}的赠品行".L10nFormat(item.Code));
                        }
                    }

                    //5.明细新增到ASN单
                    lineNo++;
                    // Unlike the no-bill path, gift lines set IsGift, copy Remark, take OrderNo
                    // from the PO-linked line and skip SetDeliveryData.
                    var deliverDetail = new AsnDeliveryDetail
                    {
                        AsnId = asnId,
                        ExpectQty = p.ExpectQty.Value,
                        ItemId = p.ItemId,
                        ItemExtProp = p.ItemExtProp,
                        ItemExtPropName = p.ItemExtPropName,
                        OrderLineNo = p.OrderLineNo,
                        ItemPackageRuleId = p.ItemPackageRuleId,
                        ItemPackageRuleDetailId = p.ItemPackageRuleDetailId,
                        ItemPackQty = p.ItemPackQty,
                        IsNeedIqc = function?.IsQc ?? false,
                        LineNo = lineNo + "",
                        ToErpWarehouse = p.ToErpWarehouse,
                        SourceErpWarehouse = p.SourceErpWarehouse,
                        IsGift = true,
                        ToErpWarehouseId = ItemErpWarehouseId,
                        Remark = p.Remark,
                        OrderNo = consigneeItem?.PurchaseOrderDetail.PurchaseOrder.No,
                    };

                    RepositoryFactory.Save(deliverDetail);
                });

                tran.Complete();
            }
        }

        /// <summary>
        /// 删除送货行明细
        /// </summary>
        /// <param name="asnId"></param>
        /// <param name="models"></param>
        [Command(CommandFlags.Modify)]
        public virtual void DeleteDeliveryDetail(double asnId, List<AsnDeliveryDetailViewModel> models)
        {
            var asn = RF.GetById<Asn>(asnId);
            if (asn == null)
                throw new ValidationException(AsnIdNotExistMsg.L10nFormat(asnId));

            // Lines can only be deleted while the ASN is still in the Save state.
            if (asn.AsnState != AsnState.Save)
                throw new ValidationException("ASN状态必须是保存!");

            var deliveryIds = new List<double>();
            // Each model's DeliveryIds is a comma-separated id string, and all of them are merged
            // into one list. Example: "12,15" and "20" give 12, 15 and 20. An empty segment such
            // as in "12," makes double.Parse throw.
            models.Select(p => p.DeliveryIds).ForEach(p =>
            {
                p.Split(',').ForEach(f =>
                {
                    deliveryIds.Add(double.Parse(f));
                });
            });

            //删除送货行并修改Po对应行已送数量=已送数量-删除明细数量
            var deliveryList = AppRuntime.Service.Resolve<AsnService>().GetAsnDeliveryDetails(deliveryIds);

            // The PO quantity update and the deletion share one scope, so PO delivered quantities
            // never drift from the lines that were actually removed.
            using (var tran = DbAccesserFactory.TransactionScope())
            {
                //更新PO明细已送数量
                UpdatePoDetailData(deliveryList, asn.PrepareState);
                // 删除送货行
                deliveryList.ForEach(p => p.PersistenceStatus = PersistenceStatus.Deleted);
                // Lines marked Deleted and then saved are removed by the repository.
                RepositoryFactory.Save(deliveryList);

                tran.Complete();
            }
        }

        /// <summary>
        /// 解指令
        /// </summary>
        [Command(CommandFlags.Modify)]
        public virtual AsnState FinishDeliveryDetail(double asnId, List<AsnDeliveryDetailViewModel> models)
        {
            var asn = RF.GetById<Asn>(asnId);

            if (asn == null)
                throw new ValidationException(AsnIdNotExistMsg.L10nFormat(asnId));

            var poDetailIds = new List<double>();
            var deliveryIds = new List<double>();
            var details = new EntityList<AsnDetail>();

            // Fills the two lists passed in. They are used below as the PO detail filter and the
            // delivery line filter.
            DeliverySetListDouble(models, poDetailIds, deliveryIds);

            var poDtlList = new EntityList<PurchaseOrderDetail>();
            // PO details are fetched only when PO ids exist. Otherwise the empty list leaves every
            // PO update skipped.
            if (poDetailIds.Count > 0)
                poDtlList = AppRuntime.Service.Resolve<PurchaseOrderController>().GetPurchaseOrderDetailList(poDetailIds);
            // Only lines belonging to this ASN whose ids were requested are changed. Ids from
            // another ASN are ignored.
            var willUpdateDeliveryList = asn.AsnDeliveryDetailList.Where(p => deliveryIds.Contains(p.Id));

            var detailList = asn.AsnDetailList;
            // Example: ExpectQty 10, ReceiveQty 4, CancelQty 1 give notDoneQty 5. The PO
            // DeliveredQty drops by 5 and CancelQty becomes 6. With ReceiveQty 0, CancelQty equals
            // ExpectQty and the line's ASN details are deleted.
            willUpdateDeliveryList.ForEach(p =>
            {
                //计算普通行未交数量
                var notDoneQty = p.ExpectQty - p.ReceiveQty - p.CancelQty;

                if (poDetailIds.Count > 0)
                {
                    //更新普通行对应的PO未交数量
                    var poDetail = poDtlList.FirstOrDefault(f => f.Id == p.PurchaseOrderDetailId);
                    if (poDetail != null)
                    {
                        // UnDeliveredQty is recomputed from the reduced DeliveredQty, so both stay
                        // consistent with NotReceiveQty.
                        poDetail.DeliveredQty -= notDoneQty;
                        poDetail.UnDeliveredQty = poDetail.NotReceiveQty - poDetail.DeliveredQty;
                    }
                }

                //更新普通行现取消数=预计数量-已收数量
                p.CancelQty = p.ExpectQty - p.ReceiveQty;

                //如果采购或收货未进行 预计数量=现取消数量, 送货行取消(删除)
                if (p.CancelQty == p.ExpectQty)
                {
                    // ASN details are tied to a delivery line only by matching DeliveryLineNo to
                    // the line's LineNo string.
                    var detailsList = detailList.Where(s => s.DeliveryLineNo == p.LineNo);
                    detailsList.ForEach(e => { e.PersistenceStatus = PersistenceStatus.Deleted; });
                    // Deleted details are gathered so they can be saved in one call inside the
                    // transaction below.
                    details.AddRange(detailsList);
                }
            });

            // The new CancelQty values are not saved on their own; they sit on the ASN's delivery
            // list, and the ASN is saved below.
            using (var tran = DbAccesserFactory.TransactionScope())
            {
                //更新PurchaseOrderDetail
                if (poDtlList.Count > 0)
                    RepositoryFactory.Save(poDtlList);

                //更新AsnDetail状态为删除
                if (details.Count > 0)
                    RepositoryFactory.Save(details);

                // The state is recalculated after the in-memory changes and before the ASN is
                // saved, so the stored and returned state match.
                UpdateAsnState(asn);

                RepositoryFactory.Save(asn);
                tran.Complete();
            }

            // Returns the recalculated state so the caller can see whether the ASN moved on.
            return asn.AsnState;
        }

        #region 选择退货原料

        public virtual EntityList<AsnDeliverySelectReturnViewModel> GetAsnDeliverySelectReturnViewModels(AsnDeliverySelectReturnViewModelCriteria criteria)
        {
            // In edit mode a single model built from the saved delivery line is returned.
            // Otherwise bills are queried, and an empty list is returned when none match.
            var result = new EntityList<AsnDeliverySelectReturnViewModel>();
            //如果是编辑，获取送货详情的所有数据，直接返回
            if (criteria.IsEdit)
            {
                var deliverList = SetDeliveryReturnDetailModelData(criteria.AsnId, criteria.DeliveryId);
                return deliverList;
            }
            else
            {
                var bills = GetOutSourceReturnBills(criteria);

                if (!bills.Any())
                {
                    return result;
                }

                var returnBills = SetSelectReturnDetailModelData(criteria.AsnId, bills);

                return returnBills;
            }
        }

        public virtual EntityList<OutSourceReturnBill> GetOutSourceReturnBills(
            AsnDeliverySelectReturnViewModelCriteria criteria)
        {
            // Copies every filter field from the selection criteria onto the bill criteria.
            var criteria1 = new OutSourceReturnBillCriteria()
            {
                OutSourceItemBillNo = criteria.OutSourceItemBillNo,
                ItemCode = criteria.ItemCode,
                ItemName = criteria.ItemName,
                BillFullNo = criteria.BillFullNo,
                PoFullNo = criteria.PoFullNo,
                OutItemCode = criteria.OutItemCode,
                OutItemName = criteria.OutItemName,
                ProductBatch = criteria.ProductBatch,
                OutItemState = criteria.OutItemState,
                CreateById = criteria.CreateById,
                CreateDate = criteria.CreateDate,
                IsSpecial = true //加工类型等于采购类型的数据
            };

            var bills = AppRuntime.Service.Resolve<OutSourceReturnBillController>().GetOutSourceReturnBills(criteria1);

            return bills;
        }

        /// <summary>
        /// 设置选择退货的送货行Model数据
        /// </summary>
        /// <param name="asnId"></param>
        /// <param name="bills"></param>
        /// <returns></returns>
        private EntityList<AsnDeliverySelectReturnViewModel> SetSelectReturnDetailModelData(double asnId,
            EntityList<OutSourceReturnBill> bills)
        {
            var result = new EntityList<AsnDeliverySelectReturnViewModel>();

            var asnIds = new List<double>() { asnId };
            var deliveryList = _asnDeliveryDetailDao.GetAsnDeliveryDetailByAsnIds(asnIds);

            //真正的可退数大于0才能选中
            var canAddDtlIds = new List<double>();
            // Only bills with CanReturnQty above zero can be selected. Example: bills with 5, 0
            // and -1 keep only the first.
            foreach (var bill in bills)
            {
                if (bill.CanReturnQty>0)
                {
                    canAddDtlIds.Add(bill.Id);
                }
            }

            // Rebuilds the bill list from the kept ids, so the model loop and the total count both
            // see only selectable bills.
            bills = bills.Where(p => canAddDtlIds.Contains(p.Id)).AsEntityList();

            foreach (var bill in bills)
            {
                var model = new AsnDeliverySelectReturnViewModel
                {
                    //准备新增送货行数据
                    IsEdit = false,
                    OutSourceReturnBillId = bill.Id,
                    OutSourceItemBillId = bill.OutSourceItemBillId,
                    OutSourceItemBillDtlId = bill.OutSourceItemBillDtlId,
                    ItemId = bill.ItemId,
                    ShippingQty = bill.ShippingQty,
                    ReturnQty = bill.ReturnQty,
                    RemainQty = bill.RemainQty,
                    CanReturnQty = bill.CanReturnQty,
                    ProductBatch = bill.ProductBatch,
                    OutItemState = bill.OutItemState,
                    SourceKey = bill.SourceKey,
                    BillFullNo = bill.BillFullNo,
                    OutSourceItemBillNo = bill.OutSourceItemBillNo,
                    ItemCode = bill.ItemCode,
                    ItemName = bill.ItemName,
                    SpecificationModel = bill.SpecificationModel,
                    PoFullNo = bill.PoFullNo,
                    OutItemCode = bill.OutItemCode,
                    OutItemName = bill.OutItemName,
                    OutSpecificationModel = bill.OutSpecificationModel,
                    Quantity = bill.Quantity,
                    UnDeliveredQty = bill.UnDeliveredQty,
                    SingleQty = bill.SingleQty
                };

                //单个成品的投料量=（投料套数-未送货套数）*投料单上投料物料的数量   
                model.NotReturnQty = (model.Quantity - model.UnDeliveredQty) * model.SingleQty;

                result.Add(model);
            }

            // The total count is the number of bills kept after filtering, not the number returned
            // by the query.
            result.SetTotalCount(bills.Count);

            return result;
        }

        /// <summary>
        /// Needs a deliveryId. deliveryId.Value throws when it is null, and so does a delivery line
        /// without OutSourceReturnBillId.
        /// </summary>
        private EntityList<AsnDeliverySelectReturnViewModel> SetDeliveryReturnDetailModelData(double asnId, double? deliveryId)
        {
            var result = new EntityList<AsnDeliverySelectReturnViewModel>();

            var asnIds = new List<double>() { asnId };

            //理论上的业务，退货送货行和退货关系是1:1的，异常的数据，直接报错
                //依据送货行的Id找到退货清单的数据
                var delivery = _asnDeliveryDetailDao.GetAsnDeliveryDetail(deliveryId.Value, new EagerLoadOptions().LoadWithViewProperty());

                //依据退货清单的Id，获取对应的退货实体
                var outSourceReturnBill = AppRuntime.Service.Resolve<OutSourceReturnBillController>()
                    .GetOutSourceReturnBillById(delivery.OutSourceReturnBillId.Value, new EagerLoadOptions().LoadWithViewProperty());

                //获取当前退货行当前后续单据退货总数
                var nextReturnOrderTotalCount = AppRuntime.Service.Resolve<OutSourceReturnBillController>().GetOutSourceReturnBillItemReturnQty(outSourceReturnBill);

                // In edit mode CanReturnQty comes from the return quantity of later documents
                // rather than the bill's own field, and ExceptQty carries the line's saved
                // ExpectQty.
                var model = new AsnDeliverySelectReturnViewModel()
                {
                    //准备新增送货行数据
                    IsEdit = true,     //是否编辑
                    OutSourceReturnBillId = outSourceReturnBill.Id,
                    OutSourceItemBillId = outSourceReturnBill.OutSourceItemBillId,
                    OutSourceItemBillDtlId = outSourceReturnBill.OutSourceItemBillDtlId,
                    ItemId = outSourceReturnBill.ItemId,
                    ShippingQty = outSourceReturnBill.ShippingQty,
                    ReturnQty = outSourceReturnBill.ReturnQty,
                    RemainQty = outSourceReturnBill.RemainQty,
                    CanReturnQty = nextReturnOrderTotalCount,
                    ProductBatch = outSourceReturnBill.ProductBatch,
                    OutItemState = outSourceReturnBill.OutItemState,
                    SourceKey = outSourceReturnBill.SourceKey,
                    BillFullNo = outSourceReturnBill.BillFullNo,
                    OutSourceItemBillNo = outSourceReturnBill.OutSourceItemBillNo,
                    ItemCode = outSourceReturnBill.ItemCode,
                    ItemName = outSourceReturnBill.ItemName,
                    SpecificationModel = outSourceReturnBill.SpecificationModel,
                    PoFullNo = outSourceReturnBill.PoFullNo,
                    OutItemCode = outSourceReturnBill.OutItemCode,
                    OutItemName = outSourceReturnBill.OutItemName,
                    OutSpecificationModel = outSourceReturnBill.OutSpecificationModel,
                    Quantity = outSourceReturnBill.Quantity,
                    UnDeliveredQty = outSourceReturnBill.UnDeliveredQty,
                    SingleQty = outSourceReturnBill.SingleQty,
                    DeliveryId = delivery.Id,
                    ExceptQty = delivery.ExpectQty
                };

                //单个成品的投料量=（投料套数-未送货套数）*投料单上投料物料的数量   
                model.NotReturnQty = (model.Quantity - model.UnDeliveredQty) * model.SingleQty;

                result.Add(model);
            // Edit mode always reports a total of one row.
            result.SetTotalCount(1);

            return result;
        }

        #endregion 选择退货原料

        public virtual void UploadAsnToErpByAsnId(double asnId, List<double> deliveryIds)
        {
            // All the work runs through AsyncHelper.InvokeSafe, so the ASN is reloaded by id
            // inside rather than passed in.
            AsyncHelper.InvokeSafe(() =>
            {
                // The negated test simplifies to: the state is Inspection, PartQuaInspection,
                // QuaInspection or Collect. Only then are transactions uploaded to the interface.
                var asn = RF.GetById<Asn>(asnId);
                //检验、质检、部分质检或汇总状态时上传事务到接口
                if (!(asn.AsnState != AsnState.Inspection
                    && asn.AsnState != AsnState.PartQuaInspection
                    && asn.AsnState != AsnState.QuaInspection)
                    || asn.AsnState == AsnState.Collect)
                {
                    var asns = new List<Asn> { asn };
                    // Purchase ASNs pass 1 as the last upload argument and every other order type
                    // passes 2.
                    if (asn.OrderType == OrderType.Purchase)
                    {
                        AppRuntime.Service.Resolve<AsnServiceUploadController>().UploadTransactionsToInf(asns, asn.OrderType, 1);
                    }
                    else
                    {
                        AppRuntime.Service.Resolve<AsnServiceUploadController>().UploadTransactionsToInf(asns, asn.OrderType, 2);
                    }
                }

                #region 收货 单据审核回传方式只有仓库收货单才回传,委外送货同步移除

                // A grounded ASN that is not a purchase queues an ERP upload task keyed by the ASN
                // id.
                if (asn.AsnState == AsnState.Grounding && asn.OrderType != OrderType.Purchase)
                {
                    var taskData = new ScanSubmitTaskData();
                    taskData.BillId = asn.Id;
                    AppRuntime.Service.Resolve<ReceiptController>().ScanUploadErpTask(taskData);
                }

                #endregion

                //调整入审核即分配
                if (asn.OrderType == OrderType.TransferToAdj && deliveryIds.Count() > 0)
                {
                    // Only this ASN's delivery lines whose ids were passed in are allocated. The
                    // three blocks are independent, so one ASN can trigger several of them in
                    // order.
                    var deliveryListAdj = asn.AsnDeliveryDetailList.Where(p => deliveryIds.Contains(p.Id)).ToList();
                    AppRuntime.Service.Resolve<AsnUploadController>().AllocateInTermination(asn, deliveryListAdj);
                }
            });
        }
    }
}
