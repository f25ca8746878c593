/*
 * Saves ASN delivery detail rows from three inputs: outsourced-return selections, purchase order
 * lines, and edits of existing no-bill delivery rows. The return and purchase-order paths load the
 * ASN and require state 0. They check the selected quantities against the source documents and
 * throw ValidationException when a limit is broken. They then add rows numbered after the highest
 * numeric LineNo, or in edit mode overwrite the row whose LineNo equals editLineNo, and save
 * inside a "WMS" transaction scope. The purchase-order path also writes delivered and undelivered
 * quantities back to the order lines it drew from. The edit path checks BOM-version and batch
 * fields through SetDeliveryData before saving.
 */
using CYVIVO.Core.Common.Service;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Transactions;
using CYVIVO.MES.OutSourceItemBills;
using CYVIVO.MES.OutSourceReturnBills;
using CYVIVO.Packages;
using CYVIVO.PO.PurchaseOrders;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Receipt.Configs;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.WMS.Receipt
{

    /// <summary>
    /// ASN服务类
    /// </summary>
    public partial class AsnService : DomainService
    {
        /// <summary>
        /// Builds or updates ASN delivery rows from outsourced-return selections. Quantity limits
        /// are checked per directive line and, for Move ASNs, per item before anything is written.
        /// </summary>
        public virtual void SaveDeliveryDetailByReturn(double asnId, List<AsnDeliverySelectReturnViewModel> models, bool isEdit, string editLineNo)
        {
            //委外领退选择的指令行id集合
            var outSourceItemBillDtlIds = models.Select(p => p.OutSourceItemBillDtlId).Distinct().ToList();
            // 通过指令行获取委外工序转移单
            var outSourceReturnBills = GetService<OutSourceReturnBillController>().GetOutSourceReturnBillByOSIDtlIds(outSourceItemBillDtlIds, new EagerLoadOptions().LoadWithViewProperty());
            //委外领退按指令行分组
            var outSourceReturnBillGroup = outSourceReturnBills.GroupBy(p => p.OutSourceItemBillDtlId).ToDictionary(p => p.Key, s => s.ToList());
            // 前端一行是一个委外工序转移单，一行有单行退料数量，ASN一行是一个物料，无预期数量，退料单按物料分组维度计算
            // 所以如果两个退料物料相同的记录行，需要进行合并计算单行退料数量
            var modelGroup = models.GroupBy(p => p.OutSourceItemBillDtlId).ToDictionary(p => p.Key, s => s.ToList()); //按指令行次分组
            // Each selected directive line must have at least one return bill, or the whole save
            // is rejected before the ASN is even loaded.
            foreach (var item in modelGroup)
            {
                List<OutSourceReturnBill> group;
                if (!outSourceReturnBillGroup.TryGetValue(item.Key, out group))
                {
                    throw new ValidationException("委外领退数据表不存在!");
                }
                // GroupBy never yields an empty group, so First always finds a bill. Only that
                // bill's Quantity, UnDeliveredQty and SingleQty set the limit. Example: (10 - 4) *
                // 2 = 12.
                var firstGroup = group.First();
                // 可退数量为物料的单件转工序数*（数量-未转移数量）
                var totalCanReturnQty = (firstGroup.Quantity - firstGroup.UnDeliveredQty) * firstGroup.SingleQty;
                // 单行未转移ASN数量
                var totalUnTransferQty = group.Sum(s => s.RemainQty);
                // 指令行行次已关联单行的ASN数量
                var totalSaveQty = item.Value.Sum(s => s.ExceptQty);
                // 单行未转移ASN数量 - 指令行行次已关联单行的ASN数量
                decimal? totalReturnQty = totalUnTransferQty - totalSaveQty;
                // Example: RemainQty sums to 20 and the selected ExceptQty to 5, giving 15, which
                // is not below 12, so the check passes. With ExceptQty summing to 10 the result is
                // 10, which is below 12, so the save is rejected.
                if (totalReturnQty < totalCanReturnQty)
                    throw new ValidationException("退料数量超过订单的总可退数量!");
            }

            var asn = RF.GetById<Asn>(asnId);
            if (asn == null)
                throw new ValidationException(AsnIdNotExistMsg.L10nFormat(asnId));
            // State 0 is the saved state named in the message; any other state blocks edits.
            if ((int)asn.AsnState != 0) throw new ValidationException("ASN状态必须是保存!");

            if (asn.OutBusinessType == OutBusinessType.Move)
            {
                // For Move ASNs the required quantities come from the ASN's own outsourced item
                // bill. The .Value call throws if the ASN has no bill id.
                var dtls = GetService<OutSourceItemBillController>().GetOSItemBillDtlReturnQtyViewModels(asn.OutSourceItemBillId.Value);
                var dtlsgroup = dtls.GroupBy(p => p.ItemId).ToDictionary(p => p.Key, s => s.Sum(q => q.Qty));
                // Quantities are summed per item across all selected rows. Example: two rows for
                // one item with 5 and 4 against a requirement of 8 give 9 > 8 and are rejected.
                var modelgroup = models.GroupBy(p => p.ItemId).ToDictionary(p => p.Key, s => s.Sum(q => q.ExceptQty));
                foreach (var item in modelgroup)
                {
                    decimal d;
                    if (!dtlsgroup.TryGetValue(item.Key, out d))
                    {
                        throw new ValidationException("选择的物料不在目标订单的需领料物料中，请重新选择!");
                    }
                    // An item whose remaining requirement is zero or negative cannot be picked at
                    // all, even with a small quantity.
                    if (d <= 0)
                    {
                        throw new ValidationException("目标订单的该物料已领完成，无需再领料!");
                    }
                    if (item.Value > d)
                    {
                        throw new ValidationException("选择的物料预期数量[{0}]不能大于目标订单的需领料物料数量[{1}]!".L10nFormat(item.Value, d));
                    }
                }
            }

            //单据类型和ASN的类型要一致
            var transactionType = GetService<TransactionController>().GetFunctionByType(asn.OrderType);
            var ids = new List<double> { asnId };
            // The ASN id is wrapped in a list only to fit the DAO signature. The result is
            // filtered again by AsnId.
            var allDeliverys = _asnDeliveryDetailDao.GetAsnDeliveryDetailByAsnIds(ids, new EagerLoadOptions().LoadWithViewProperty());
            var asnDeliverys = allDeliverys.Where(f => f.AsnId == asnId).ToList();

            //包装
            Dictionary<double, ItemPackageRule> packDic = new Dictionary<double, ItemPackageRule>();
            EntityList<ItemPackageRuleDetail> masterDtls = new EntityList<ItemPackageRuleDetail>();
            // Default package rules and their master-unit details are looked up only for new rows;
            // edits keep the row's packaging as it is.
            if (!isEdit)
            {
                var itemIds = models.Select(s => s.ItemId).ToList();
                packDic = GetService<PackageController>().GetDefaultItemPackageRuleByItemId(itemIds).ToDictionary(p => p.ItemId, p => p);
                var ruleIds = packDic.Select(a => a.Value.Id).Distinct().ToList();
                masterDtls = GetService<PackageController>().GetMasterUnitItemPackageRuleDetails(ruleIds);
            }

            //Asn发货行次
            var lineNo = Convert.ToInt32(asnDeliverys.Where(a => a.LineNo != null).Select(a => int.TryParse(a.LineNo, out int r) ? r : (int?)null).Max());
            EntityList<AsnDeliveryDetail> asnDeliveryDetails = new EntityList<AsnDeliveryDetail>();

            using (var scope = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                models.ForEach(p =>
                {
                    // Rows with no quantity or a non-positive quantity are ignored, so no delivery
                    // row is written for them.
                    if (p.ExceptQty == null || p.ExceptQty <= 0) return;
                    var delivery = new AsnDeliveryDetail();
                    // The counter also advances in edit mode, although edited rows keep their
                    // existing LineNo.
                    lineNo++;
                    if (isEdit == true)
                    {
                        // In edit mode every remaining model writes its quantity to the same row
                        // matched by editLineNo, so the last positive quantity is the one saved.
                        delivery = allDeliverys.Where(w => w.LineNo == editLineNo).FirstOrDefault();
                        delivery.ExpectQty = p.ExceptQty.Value;
                    }
                    else
                    {
                        delivery = new AsnDeliveryDetail
                        {
                            AsnId = asn.Id,
                            ExpectQty = p.ExceptQty.Value,
                            ItemId = p.ItemId,
                            OutSourceReturnBillId = p.OutSourceReturnBillId,
                            IsNeedIqc = transactionType?.IsQc ?? false,
                            LineNo = lineNo.ToString(),
                            Remark = p.ProductBatch,
                            OrderNo = p.OutSourceItemBillNo
                        };
                    }

                    //包装
                    if (!isEdit && packDic.ContainsKey(p.ItemId))
                    {
                        delivery.ItemPackageRuleId = packDic[p.ItemId].Id;
                        var dtl = masterDtls.FirstOrDefault(a => a.ItemPackageRuleId == delivery.ItemPackageRuleId);
                        // If a rule has no master-unit detail, the detail id and pack quantity are
                        // stored as 0, not left unset.
                        delivery.ItemPackageRuleDetailId = dtl != null ? dtl.Id : 0;
                        delivery.ItemPackQty = dtl != null ? dtl.Qty : 0;
                    }

                    asnDeliveryDetails.Add(delivery);
                });
                if (asnDeliveryDetails.Any())
                    RepositoryFactory.Save(asnDeliveryDetails);
                // The scope is completed only after the save, so a throw anywhere inside leaves it
                // uncommitted.
                scope.Complete();
            }
        }

        /// <summary>
        /// 根据采购订单明细保存发货明细
        /// </summary>
        public virtual void SaveDeliveryDetail(double asnId, List<AsnDeliverySelectViewModel> models, bool isEditSave, string editLineNo)
        {
            var asn = RF.GetById<Asn>(asnId);
            if (asn == null)
                throw new ValidationException("ASN不存在".L10N());
            //只能在保存状态下操作
            if ((int)asn.AsnState != 0) throw new ValidationException("ASN状态必须是保存!");

            //获取配置,判断分配PoLists数据
            var config = CYVIVO.Common.Configs.ConfigService.GetConfig(new AsnPOAllotConfig(), typeof(Asn));
            // The allotment config is only checked for presence here; a missing config stops the
            // save.
            if (config == null)
                throw new ValidationException("没有配置采购订单分配顺序".L10N());

            //单据类型和ASN的类型要一致
            var transactionType = GetService<TransactionController>().GetFunctionByType(asn.OrderType);

            //为了性能，先取出发货明细
            var allDeliverys = GetService<AsnService>().GetAsnDeliveryDetails(asnId, null);
            //自增行次号
            var lineNo = Convert.ToInt32(allDeliverys.Where(str => str.LineNo != null).Select(str => { if (int.TryParse(str.LineNo, out int r)) { return r; } else { return new int?(); } }).Max());
            EntityList<AsnDeliveryDetail> asnDeliveryDetails = new EntityList<AsnDeliveryDetail>();

            //查询发货的PO数据
            var poDetails = GetService<PurchaseOrderController>().GetPurchaseOrderDetailListOrderBy(models.Select(a => a.PoDetailId).Distinct().ToList());

            using (var scope = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                models.ForEach(model =>
                {
                    var undeliverdQty = model.UnDeliveredQty;
                    var expectQty = model.ExpectQty.Value;
                    var lastDeliverys = allDeliverys.Where(a => a.PurchaseOrderDetailId == model.PoDetailId);
                    decimal toQty = 0;
                    var isGift = model.IsGift;
                    var poDtl = poDetails.FirstOrDefault(a => a.Id == model.PoDetailId);
                    // A zero quantity is skipped. A null ExpectQty has already thrown on the
                    // .Value call above.
                    if (expectQty == 0)
                    {
                        return;
                    }
                    //编辑时，发货未完成前，拣选数量加上之前编辑前的数量，PO明细的可发货数量视为加上原有的数量，发货已完成且无编辑状态之前的记录时，就不是累加操作
                    if (isEditSave && allDeliverys != null)
                    {
                        // In edit mode, the quantity already on this order line's delivery rows is
                        // released before re-allocating. Example: UnDelivered 2, Delivered 8 and
                        // prior rows 5 become 7 and 3.
                        poDtl.UnDeliveredQty += lastDeliverys.Sum(TempN => TempN.ExpectQty);
                        poDtl.DeliveredQty -= lastDeliverys.Sum(TempN => TempN.ExpectQty);

                    }

                    // The row gets the smaller of the requested and still-undelivered quantities.
                    // Example: 10 requested against 7 open gives 7.
                    if (poDtl.UnDeliveredQty >= expectQty)
                    {
                        toQty = expectQty;
                    }
                    else
                    {
                        toQty = poDtl.UnDeliveredQty;
                    }

                    lineNo++;
                    var delivery = new AsnDeliveryDetail();

                    if (isEditSave == true)
                    {
                        delivery = allDeliverys.Where(w => w.LineNo == editLineNo).FirstOrDefault();
                        delivery.ExpectQty = toQty;
                    }
                    else
                    {
                        delivery = new AsnDeliveryDetail
                        {
                            AsnId = asn.Id,
                            ExpectQty = toQty,
                            ItemId = poDtl.ItemId,
                            ItemExtPropName = model.ItemExtPropName,
                            ItemExtProp = model.ItemExtProp,
                            PurchaseOrderDetailId = poDtl.Id,
                            Numerator = poDtl.Numerator,
                            Denominator = poDtl.Denominator,
                            ConvertFigre = poDtl.ConvertFigre,
                            IsNeedIqc = transactionType?.IsQc ?? false,
                            LineNo = lineNo.ToString(),
                            IsGift = isGift,
                            ToErpWarehouseId = poDtl.Item.ItemErpWarehouseId,
                        };
                    }
                    // Packaging, remark and entry note come from the model in both new and edit
                    // modes.
                    delivery.ItemPackageRuleId = model.ItemPackageRuleId;
                    delivery.ItemPackageRuleDetailId = model.ItemPackageRuleDetailId;
                    delivery.ItemPackQty = model.ItemPackQty;

                    delivery.Remark = model.Remark;
                    delivery.FEntryNote = model.FEntryNote;

                    asnDeliveryDetails.Add(delivery);
                    poDtl.DeliveredQty += toQty;
                    // Undelivered is recomputed from NotReceiveQty rather than decremented.
                    // Example: NotReceiveQty 10 and Delivered 3 + 7 = 10 leave 0.
                    poDtl.UnDeliveredQty = poDtl.NotReceiveQty - poDtl.DeliveredQty;
                });
                if (asnDeliveryDetails.Count > 0)
                    RepositoryFactory.Save(asnDeliveryDetails);
                // Order lines are saved even when every model was skipped and no delivery row was
                // added.
                RepositoryFactory.Save(poDetails);
                scope.Complete();
            }
        }

        /// <summary>
        /// Applies edited quantities, packaging, warehouses and batch fields to existing delivery
        /// rows. Nothing is saved if any row fails validation.
        /// </summary>
        public virtual void SaveDeliveryDetailNoBillFromEdit(List<AsnDeliveryDetailNoBillViewModel> models)
        {
            // Only models with a positive DeliveryId are used. Those values are passed as ids to
            // the detail lookup, and the Item is eager-loaded for the error messages.
            var asnIds = models.Where(f => f.DeliveryId > 0).Select(a => a.DeliveryId.Value).ToList();
            var details = GetAsnDeliveryDetails(asnIds, new EagerLoadOptions().LoadWith(BaseAsnDeliveryDetail.ItemProperty));
            var itemIds = details.Select(t => t.ItemId).ToList();
            // Stock control data for the loaded items decides which batch fields each row may
            // carry.
            var stocks = GetService<ItemExtController>().GetSerialItemStockDatas(itemIds, null);

            details.ForEach(p =>
            {
                // Each loaded row is matched back to its model by DeliveryId equal to the row Id.
                var model = models.FirstOrDefault(a => a.DeliveryId == p.Id);
                p.ExpectQty = model.ExpectQty.Value;
                p.ItemPackageRuleId = model.ItemPackageRuleId;
                p.ItemPackageRuleDetailId = model.ItemPackageRuleDetailId;
                p.ItemPackQty = model.ItemPackQty;
                p.ToErpWarehouse = model.ToErpWarehouse;
                p.SourceErpWarehouse = model.SourceErpWarehouse;
                // Validation runs after the direct fields are copied. A throw here stops the loop
                // before the single save below.
                SetDeliveryData(stocks, p, model);
            });
            RepositoryFactory.Save(details);
        }

        /// <summary>
        /// 设置asndeliverydetail保存的值
        /// </summary>
        /// <param name="stocks"></param>
        /// <param name="p"></param>
        /// <param name="model"></param>
        private void SetDeliveryData(EntityList<ItemStockData> stocks, AsnDeliveryDetail p, AsnDeliveryDetailNoBillViewModel model)
        {
            // The first stock record for the item decides both the BOM and the ERP batch rules.
            var stockBatchControl = stocks.Where(t => t.ItemId == p.ItemId).FirstOrDefault();

            //如果启用BOM版本管理，BOM版本必须输入
            if (stockBatchControl.IsBomControl && model.LotAtt08.IsNullOrEmpty())
            {
                throw new ValidationException("物料【" + p.Item.Code + "】启用了BOM版本控制，BOM版本必填");
            }
            if (!stockBatchControl.IsBomControl && model.LotAtt08.IsNotEmpty())
            {
                throw new ValidationException("物料【" + p.Item.Code + "】没有启用BOM版本控制，字段BOM版本必须为空");
            }
            p.LotAtt08 = model.LotAtt08;

            // Remark holds the batch number here. It is required only when IsErpBatch is true, and
            // must be empty when IsErpBatch is false or null.
            if (stockBatchControl.IsErpBatch.HasValue && stockBatchControl.IsErpBatch.Value && model.Remark.IsNullOrEmpty())
            {
                throw new ValidationException("物料【" + p.Item.Code + "】启用了Erp批次管理，批号必填");
            }
            if (((stockBatchControl.IsErpBatch.HasValue && !stockBatchControl.IsErpBatch.Value) || !stockBatchControl.IsErpBatch.HasValue) && model.Remark.IsNotEmpty())
            {
                throw new ValidationException("物料【" + p.Item.Code + "】没有启用Erp批次管理，批号必须为空");
            }
            p.Remark = model.Remark;
        }
    }
}
