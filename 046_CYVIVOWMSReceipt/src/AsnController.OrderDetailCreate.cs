/*
 * Builds ASN detail lines for a saved ASN from purchase-order or sales-order input, and checks
 * purchase-order details before an ASN is created from them. PoCreateAsnDetail and
 * SoCreateAsnDetail follow one path: load the ASN and require the Save state, check the real LPNs
 * through BatchCreateAsnDetailCheckLpn against pile and on-hand data, then append new AsnDetail
 * rows numbered after the current highest line number and save the ASN once. ValidatePoDtls checks
 * that the selected purchase-order details agree in type and classify sign, suit the chosen
 * warehouse, match the requested details both ways and leave enough undelivered quantity.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.Services;
using CYVIVO.Common;
using CYVIVO.Domain.Validation;

using CYVIVO.Resources;
using CYVIVO.Warehouses;
using CYVIVO.EventMessages;
using CYVIVO.CSM;
using CYVIVO.DataSync;
using CYVIVO.Items;
using Function = CYVIVO.Inventory.Transactions.Function;
using Item = CYVIVO.Items.Item;
using CYVIVO.Packages.Boxs;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Packages;
using CYVIVO.Inventory.Piles;
using AppRuntime = CYVIVO.AppRuntime;
using CYVIVO.QMS;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Rbac;
using CYVIVO.PO.PurchaseOrders;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// Asn领域服务
    /// </summary>
    public partial class AsnController : DomainController
    {

        /// <summary>
        /// 验证采购明细数据
        /// </summary>
        /// <param name="poDtls"></param>
        /// <param name="details"></param>
        private void ValidatePoDtls(EntityList<PurchaseOrderDetail> poDtls, List<CreateAsnDataDetail> details, double whid)
        {
            // An empty list is rejected first, so poDtlFirst below is never null.
            if (poDtls.Count == 0) throw new ValidationException("采购明细不存在".L10N());

            var poDtlFirst = poDtls.FirstOrDefault();
            // Every row's PsType is compared with the first row's, so a single differing row
            // rejects the whole selection.
            if (poDtls.Any(f => f.PsType != poDtlFirst.PsType)) throw new ValidationException("选中的明细项目类型不一致".L10N());

            if (poDtls.Any(p => p.ClassifySign == null))
            {
                // All rows without a classify sign are collected, so the message names each
                // offending line number and item code at once.
                var partcodes = poDtls.Where(p => p.ClassifySign == null).ToList();
                var codes = partcodes.Select(p => "[行号" + p.LineNo + "物料" + p.ItemCode + "]");
                throw new ValidationException("请先维护{0}对应的分类标记！".L10nFormat(string.Join(",", codes)));
            }

            // Nulls are already ruled out here, so this only rejects a mix of different signs.
            if (poDtls.Any(f => f.ClassifySign != poDtlFirst.ClassifySign))
                throw new ValidationException("请选择相同分类标记的物料！".L10N());

            // The warehouse name is compared as an exact literal for each of the three signs; any
            // other sign skips the warehouse check.
            var warehouse = RF.GetById<Warehouse>(whid);

            //仓库、分类标记校验

            if (poDtlFirst.ClassifySign == ClassifySign.成品件)
            {
                if (warehouse.Name != "成品仓")
                    throw new ValidationException("请选择仓库为成品仓！".L10N());
            }
            else if (poDtlFirst.ClassifySign == ClassifySign.原材料)
            {
                if (warehouse.Name != "原材料仓")
                    throw new ValidationException("请选择仓库为原材料仓！".L10N());
            }
            else if (poDtlFirst.ClassifySign == ClassifySign.线边仓)
            {
                if (warehouse.Name != "线边仓")
                    throw new ValidationException("请选择仓库为线边仓！".L10N());
            }


            var allowOutQtyDatas = new List<AllowOutQtyData>();

            // Each purchase-order detail must have at least one requested detail with the same
            // PoDtlId, otherwise the selection is rejected.
            foreach (var item in poDtls)
            {
                PurchaseOrderDetail item1 = item;
                var detail = details.FirstOrDefault(x => x.PoDtlId == item1.Id);
                if (detail == null)
                {
                    throw new ValidationException("采购明细与所选明细不一致".L10N());
                }
                allowOutQtyDatas.Add(new AllowOutQtyData()
                {
                    SourceId = item.Id,
                    Qty = item.Quantity,
                    ItemId = item.ItemId,
                });
            }


            var purchaseOrderController = AppRuntime.Service.Resolve<PurchaseOrderController>();
            // The flag chooses which quantity limit applies in the loop below: undelivered plus
            // allowed over-receipt when true, undelivered alone when false.
            bool IsCanOver = purchaseOrderController.GetIsControlCount();

            // This loop checks the other direction, so every requested detail must also point at a
            // loaded purchase-order detail.
            details.ForEach(p =>
            {


                var detail = poDtls.FirstOrDefault(a => a.Id == p.PoDtlId);
                var allowOutQty = allowOutQtyDatas.FirstOrDefault(a => a.SourceId == p.PoDtlId);
                if (detail == null)
                {
                    throw new ValidationException("采购明细与所选明细不一致".L10N());
                }
                // A detail with nothing left undelivered is rejected whatever the flag says.
                if (detail.UnDeliveredQty == 0)
                {
                    throw new ValidationException("采购明细未建单未收数为0，无法创建ASN单据".L10N());
                }
                // Example: with UnDeliveredQty 100 and FDeliveryMaxQty 10, a Qty of 108 passes and
                // 111 fails; when the flag is false, 108 fails because it exceeds 100.
                if (IsCanOver && (detail.UnDeliveredQty + detail.FDeliveryMaxQty) < p.Qty)
                {
                    throw new ValidationException("送货数量大于采购明细的未建单未收数+允许超收数".L10N());
                }
                if (!IsCanOver && detail.UnDeliveredQty < p.Qty)
                {
                    throw new ValidationException("不允许超收，送货数量大于采购明细的未建单未收数".L10N());
                }
            });
        }

        /// <summary>
        /// 验证生产收货明细数据
        /// </summary>
        /// <param name="poDtls"></param>
        /// <param name="details"></param>
        private void ValidateSubOrder(EntityList<PurchaseOrderDetail> poDtls, List<CreateAsnDataDetail> details, double whid)
        {

        }

        /// <summary>
        /// 验证生产收货明细数据
        /// </summary>
        /// <param name="poDtls"></param>
        /// <param name="po"></param>
        /// <returns></returns>
        public virtual bool ValidSgcPoDtlData(
            EntityList<PurchaseOrderDetail> poDtls, PurchaseOrder po)
        {
            return false;
        }

        /// <summary>
        /// 批量创建Asn明细校验lpn
        /// </summary>
        /// <param name="lpns"></param>
        /// <returns></returns>
        private EntityList<LotLpnOnhand> BatchCreateAsnDetailCheckLpn(List<string> lpns)
        {
            // Piles are looked up by the given LPN codes, and the missing codes are reported
            // together in one message.
            var piles = AppRuntime.Service.Resolve<PileController>().GetPiles(lpns);
            var pileCodes = piles.Select(p => p.Code).ToList();

            if (lpns.Where(a => !pileCodes.Contains(a)).ToList().Count > 0)
                throw new ValidationException("LPN在垛表不存在[{0}]".L10nFormat(string.Join(",", lpns.Where(a => !pileCodes.Contains(a)).ToList())));
            // A pile passes only when it is New, or when it is Instock with a Usable item state;
            // every other combination is listed and rejected.
            var codes = piles.Where(p => (p.PileState != BoxState.New && p.PileState != BoxState.Instock) || (p.PileState == BoxState.Instock && p.ItemState != ItemState.Usable)).Select(a => a.Code).ToList();
            if (codes.Count > 0)
                throw new ValidationException("LPN在垛表状态必需是闲置，使用中且在库[{0}]".L10nFormat(string.Join(",", codes)));
            // The on-hand rows returned here let the callers compare each LPN's stored location
            // with the requested receiving location.
            var intOnhands = AppRuntime.Service.Resolve<InvOnhandController>().GetLotLpnOnHands(lpns);
            return intOnhands;
        }

        /// <summary>
        /// 采购建明细
        /// </summary>
        /// <param name="models"></param>
        public virtual void PoCreateAsnDetail(double asnId, List<PoAsnDetailViewModel> models)
        {
            // Details may only be added while the ASN is still in the Save state.
            var asn = RF.GetById<Asn>(asnId);
            if (asn.AsnState != AsnState.Save)
                throw new ValidationException("ASN状态不是保存".L10N());


            // "*" and empty LPNs mean no LPN, so they skip the pile and location checks;
            // duplicates are removed before the lookup.
            var lpns = models.Where(p => p.Lpn != "*" && p.Lpn.IsNotEmpty()).Select(p => p.Lpn).Distinct().ToList();
            var onhands = BatchCreateAsnDetailCheckLpn(lpns);
            if (onhands.Count > 0)
            {
                //和原系统保持一致，如果lpn已经收过，入库必须要找到相应的库位
                models.Where(p => p.Lpn != "*" && p.Lpn.IsNotEmpty()).
                    ForEach(p =>
                    {
                        // An LPN that already has on-hand stock must be received into the same
                        // storage location where that stock sits.
                        var onhand = onhands.FirstOrDefault(a => a.Lpn == p.Lpn);
                        if (onhand != null && onhand.StorageLocationId != p.ReceiveStorageLocationId)
                        {
                            throw new ValidationException("LPN[{0}]在库存中的库位{1}跟输入的库位不一致".L10nFormat(p.Lpn, onhand.StorageLocationCode));
                        }
                    });
            }

            // Purchase-order details are fetched once for all distinct ids; each model then finds
            // its own detail in this list.
            var poDtls = AppRuntime.Service.Resolve<PurchaseOrderController>().GetPurchaseOrderDetailList(models.Select(a => a.PoDetailId).Distinct().ToList());
            // Existing line numbers are parsed as integers and the next number follows the
            // highest, e.g. existing "1" and "3" give 4, then 5; an empty list starts at 1; a
            // non-numeric LineNo makes Convert.ToInt32 throw.
            int lineNo = asn.AsnDetailList.Select(p => Convert.ToInt32(p.LineNo)).DefaultIfEmpty(0).Max() + 1;
            //创建ASN明细
            var fun = AppRuntime.Service.Resolve<TransactionController>().GetFunctionByType(asn.OrderType);

            models.ForEach(p =>
            {
                var detail = poDtls.FirstOrDefault(a => a.Id == p.PoDetailId);
                // Lot takes the lot property name for batch items and "LotDefault" otherwise, an
                // empty LPN is stored as "*", and PurchaseExpectQty converts the expected quantity
                // back into purchase units, e.g. 12 with ConvertFigre 3 gives 4, rounded to five
                // decimals.
                var asnDetail = new AsnDetail
                {
                    ItemId = p.ItemId,
                    ItemExtProp = p.ItemExtProp,
                    ItemExtPropName = p.ItemExtPropName,
                    PurchaseOrderDetailId = detail.Id,
                    PurchaseOrderId = detail.PurchaseOrderId,
                    ConvertFigre = detail.ConvertFigre,
                    Numerator = detail.Numerator,
                    Denominator = detail.Denominator,
                    ExpectQty = p.ExpectQty.Value,
                    CollectDate = p.CollectDate,
                    LotAtt01 = p.ProductDate,
                    LotAtt02 = p.InvDate,
                    LotAtt04 = p.ProductBatch,
                    LotAtt05 = p.LotAtt05,
                    LotAtt06 = p.LotAtt06,
                    LotAtt07 = p.LotAtt07,
                    LotAtt08 = p.LotAtt08,
                    LotAtt09 = p.LotAtt09,
                    LotAtt10 = p.LotAtt10,
                    LotAtt11 = p.LotAtt11,
                    LotAtt12 = p.LotAtt12,
                    ReceiveStorageLocationId = p.ReceiveStorageLocationId,
                    Lot = p.IsBatch ? BaseAsnDetail.LotProperty.Name : "LotDefault",
                    Lpn = p.Lpn.IsNullOrEmpty() ? "*" : p.Lpn,
                    AsnState = AsnState.Save,
                    IsNeedIqc = fun?.IsQc ?? false,
                    ItemPackageRuleId = p.ItemPackageRuleId,
                    ItemPackageRuleDetailId = p.ItemPackageRuleDetailId,
                    ItemPackQty = p.ItemPackQty,
                    LineNo = lineNo.ToString(),
                    PurchaseExpectQty = Math.Round(p.ExpectQty.Value / detail.ConvertFigre, 5)
                };
                // Rows are appended in input order, and lineNo advances once per model so the
                // numbers stay consecutive.
                asn.AsnDetailList.Add(asnDetail);
                lineNo++;
            });
            // The ASN and its new details are saved in one call only after every model is built,
            // so an exception earlier in the method means Save is never reached.
            RepositoryFactory.Save(asn);
        }

        /// <summary>
        /// Follows the same state, LPN and line-number steps as PoCreateAsnDetail, but fills
        /// sales-order and source-lot fields instead of purchase-order links and sets no
        /// purchase-unit quantity.
        /// </summary>
        public virtual void SoCreateAsnDetail(double asnId, List<SoAsnDetailViewModel> models)
        {
            var asn = RF.GetById<Asn>(asnId);
            if (asn.AsnState != AsnState.Save)
                throw new ValidationException("ASN状态不是保存".L10N());


            //check lpn
            var lpns = models.Where(p => p.Lpn != "*" && p.Lpn.IsNotEmpty()).Select(p => p.Lpn).Distinct().ToList();
            // This uses the same pile checks as the purchase path, so the same pile states are
            // accepted for sales-order receipts.
            var onhands = BatchCreateAsnDetailCheckLpn(lpns);
            if (onhands.Count > 0)
            {
                //和原系统保持一致，如果lpn已经收过，入库必须要找到相应的库位
                models.Where(p => p.Lpn != "*" && p.Lpn.IsNotEmpty()).
                    ForEach(p =>
                    {
                        var onhand = onhands.FirstOrDefault(a => a.Lpn == p.Lpn);
                        if (onhand != null && onhand.StorageLocationId != p.ReceiveStorageLocationId)
                        {
                            throw new ValidationException("LPN[{0}]在库存中的库位{1}跟输入的库位不一致".L10nFormat(p.Lpn, onhand.StorageLocationCode));
                        }
                    });
            }

            // Numbering continues from the highest existing line, so the new rows follow any
            // details that were added earlier.
            int lineNo = asn.AsnDetailList.Select(p => Convert.ToInt32(p.LineNo)).DefaultIfEmpty(0).Max() + 1;
            //创建ASN明细
            var fun = AppRuntime.Service.Resolve<TransactionController>().GetFunctionByType(asn.OrderType);

            models.ForEach(p =>
            {
                // ExpectQty.Value requires each model to carry an expected quantity; a null value
                // throws before the ASN is saved.
                var asnDetail = new AsnDetail
                {
                    ItemId = p.ItemId,
                    ItemExtProp = p.ItemExtProp,
                    ItemExtPropName = p.ItemExtPropName,
                    SourceLotId = p.SourceLotId,
                    SoNo = p.SoNos,
                    SoDtlLineNo = p.SoLineNo,
                    IsReturnSourceLot = p.IsReturnSourceLot,
                    SourceLot = p.SourceLot,
                    ExpectQty = p.ExpectQty.Value,
                    CollectDate = p.CollectDate,
                    LotAtt01 = p.ProductDate,
                    LotAtt02 = p.InvDate,
                    LotAtt04 = p.ProductBatch,
                    LotAtt05 = p.LotAtt05,
                    LotAtt06 = p.LotAtt06,
                    LotAtt07 = p.LotAtt07,
                    LotAtt08 = p.LotAtt08,
                    LotAtt09 = p.LotAtt09,
                    LotAtt10 = p.LotAtt10,
                    LotAtt11 = p.LotAtt11,
                    LotAtt12 = p.LotAtt12,
                    ReceiveStorageLocationId = p.ReceiveStorageLocationId,
                    Lot = p.IsBatch ? BaseAsnDetail.LotProperty.Name : "LotDefault",
                    Lpn = p.Lpn.IsNullOrEmpty() ? "*" : p.Lpn,
                    AsnState = AsnState.Save,
                    IsNeedIqc = fun?.IsQc ?? false,
                    ItemPackageRuleId = p.ItemPackageRuleId,
                    ItemPackageRuleDetailId = p.ItemPackageRuleDetailId,
                    ItemPackQty = p.ItemPackQty,
                    LineNo = lineNo.ToString()
                };
                asn.AsnDetailList.Add(asnDetail);
                lineNo++;
            });
            // One save persists every appended row together with the ASN.
            RepositoryFactory.Save(asn);
        }
    }
}
