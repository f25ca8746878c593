/*
 * Builds candidate rows for an ASN's delivery lines from purchase-order lines or shipping-order
 * lines, and saves chosen shipping-order lines as ASN delivery detail lines. On the shipping-order
 * path, GetAsnDeliverySelectSoViewModels validates the criteria and queries shipping-order details
 * through GetSoDetailDatas. SetSelectSoDetailModelData then joins those details with existing
 * delivery lines and ASN details, works out the quantity still open per line and fills in package
 * rules. SaveDeliveryDetailBySoDetail redoes the same open-quantity sum at save time, so a
 * quantity chosen on stale data is rejected before anything is written. Both paths read through
 * the shared _asnDeliveryDetailDao and _asnDetailDao fields and resolve PackageController for
 * default package rules.
 */
using CYVIVO.Domain;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.PO.PurchaseOrders;
using CYVIVO.Core.Common.Service;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Transactions;
using CYVIVO.WMS.Receipt;
using CYVIVO.WMS.Shipment;
using IronPython.Runtime.Operations;
using System.Linq.Expressions;
using Newtonsoft.Json;
using System.Data;
using CYVIVO.EventMessages.Shipment;
using CYVIVO.Items;
using CYVIVO.Rbac;
using CYVIVO.Packages;
using CYVIVO.Data.Transaction;
using CYVIVO.Data;
using CYVIVO.CSM.Customers;
using CYVIVO.MES.TaskManagement;
using System.ComponentModel.DataAnnotations;
using ValidationException = CYVIVO.Domain.Validation.ValidationException;
using CYVIVO.QMS.Standards;

namespace CYVIVO.WMS.Receipt
{
    public partial class AsnService : DomainService
    {
        /// <summary>
        /// 根据采购单明细设置相关公共属性
        /// </summary>
        /// <param name="list"></param>
        /// <param name="rst"></param>
        /// <param name="isEdit"></param>
        private void SetSelectModelData(double asnId, EntityList<PurchaseOrderDetail> list, EntityList<AsnDeliverySelectViewModel> rst, bool isEdit = false)
        {
            // Loaded in both modes, but only the edit branch reads it, matching each purchase line
            // to this ASN's line by PurchaseOrderDetailId.
            EntityList<AsnDeliveryDetail> delivery = _asnDeliveryDetailDao.GetAsnDeliveryDetailsByExpectQty(asnId, new EagerLoadOptions().LoadWithViewProperty());
            //物料 包装规则Map
            Dictionary<double, ItemPackageRule> packDic = new Dictionary<double, ItemPackageRule>();
            // Stays empty in edit mode, because package fields then come from the existing
            // delivery line instead of the defaults.
            EntityList<ItemPackageRuleDetail> masterDtls = new EntityList<ItemPackageRuleDetail>();
            if (!isEdit)
            {
                var itemIdList = list.Select(f => f.ItemId).ToList();
                // ToDictionary needs at most one default rule per item; a repeated ItemId in the
                // result makes it throw.
                packDic = AppRuntime.Service.Resolve<PackageController>().GetDefaultItemPackageRuleByItemId(itemIdList).ToDictionary(p => p.ItemId, p => p);
                var packIdList = packDic.Select(a => a.Value.Id).Distinct().ToList();
                // Holds the master-unit detail of each default rule; below, the first detail whose
                // rule id matches supplies the pack quantity and unit name.
                masterDtls = AppRuntime.Service.Resolve<PackageController>().GetMasterUnitItemPackageRuleDetails(packIdList);
            }

            // Adds one view model per purchase line to the caller's rst list, in input order;
            // nothing is filtered out here.
            list.ForEach(p =>
            {
                AsnDeliverySelectViewModel model = new AsnDeliverySelectViewModel();
                model.PoNos = p.PurchaseOrderNo;
                model.ItemId = p.ItemId;
                model.ItemCode = p.ItemCode;
                model.ItemName = p.ItemName;
                model.ItemSpec = p.ItemSpecificationModel;
                model.UnitName = p.ItemUnitName;
                model.ItemExtProp = p.ItemExtProp;
                model.ItemExtPropName = p.ItemExtPropName;
                model.SourceItemExtPropName = p.ItemExtPropName;
                model.EnableItemExtProp = p.ItemEnableExtendProperty;
                model.PsType = p.PsType;
                //ASN下详情
                if (isEdit)
                {
                    // Finds this ASN's existing delivery line for the purchase line, so that
                    // editing shows the quantities saved before.
                    AsnDeliveryDetail oldModel = delivery.FirstOrDefault(f => f.PurchaseOrderDetailId == p.Id);
                    model.DeliveryId = oldModel == null ? 0 : oldModel.Id;
                    model.ExpectQty = oldModel?.ExpectQty;
                    model.LineNo = oldModel?.LineNo;
                    model.ItemPackageRuleId = oldModel.ItemPackageRuleId;
                    model.PackageUnitName = oldModel.PackageUnitName;
                    model.ItemPackageRuleName = oldModel.ItemPackRuleName;
                    model.ItemPackageRuleDetailId = oldModel.ItemPackageRuleDetailId;
                    model.ItemPackQty = oldModel.ItemPackQty;
                    model.CancelQty = oldModel?.CancelQty;
                    model.ReceiveQty = oldModel?.ReceiveQty;
                    model.PassQty = oldModel?.PassQty;
                    model.FailQty = oldModel?.FailQty;
                    model.ReturnQty = oldModel?.ReturnQty;
                    model.GroupQty = oldModel?.GroupQty;
                    model.OrderNo = oldModel?.OrderNo;
                    model.OrderLineNo = oldModel?.OrderLineNo;
                    // Defaults to false when no matching delivery line exists.
                    model.IsIqc = oldModel?.IsNeedIqc ?? false;
                    model.Remark = oldModel?.Remark;
                }
                else
                {
                    // Items without a default package rule keep empty package fields; a rule
                    // without a master-unit detail gives id 0, quantity 0 and no unit name.
                    if (packDic.ContainsKey(p.ItemId))
                    {
                        model.ItemPackageRuleId = packDic[p.ItemId].Id;
                        model.ItemPackageRuleName = packDic[p.ItemId].Name;
                        ItemPackageRuleDetail detail = masterDtls.FirstOrDefault(a => a.ItemPackageRuleId == model.ItemPackageRuleId);
                        model.ItemPackageRuleDetailId = detail != null ? detail.Id : 0d;
                        model.ItemPackQty = detail != null ? detail.Qty : 0m;
                        model.PackageUnitName = detail?.PackageUnitName;
                    }
                }
                //带出采购单数量字段
                model.PoDetailId = p.Id;
                model.PoLineNo = p.LineNo;
                model.Quantity = p.Quantity;
                model.UnDeliveredQty = p.UnDeliveredQty;//未发货数量
                // Converts base-unit quantities into purchase units only for a positive rate,
                // which also avoids dividing by zero; otherwise PurchaseUnDeliveredQty and
                // PurchaseExpectQty keep their defaults.
                if (p.ConvertFigre > 0) //采购单位的未发货数量
                {
                    // Example: 100 undelivered in base units at rate 12 gives 8.33333, rounded to
                    // five decimals.
                    model.PurchaseUnDeliveredQty = Math.Round(p.UnDeliveredQty / p.ConvertFigre, 5);
                    // A null ExpectQty compares as false, so this only runs in edit mode when an
                    // earlier line carried a positive quantity.
                    if (model.ExpectQty > 0)
                    {
                        model.PurchaseExpectQty = Math.Round((decimal)model.ExpectQty / p.ConvertFigre, 5);
                    }
                }
                model.NotReceiveQty = p.NotReceiveQty;//未收货
                // The lifted subtraction is null whenever ExpectQty is null, and the fallback
                // makes that 0. Example: not received 100, undelivered 60, expected 25 gives 15
                // delivered on other notices.
                model.OtherDeliveredQty = ((p.NotReceiveQty - p.UnDeliveredQty) - model.ExpectQty) ?? 0;//其他发货数量
                model.DeliveryDate = p.DeliveryDate;
                model.ItemExtProp = p.ItemExtProp;
                //采购单带属性
                model.ItemExtPropName = p.ItemExtPropName;
                //带出公共信息
                model.CreateByName = p.CreateByName;
                model.CreateDate = p.CreateDate;
                model.UpdateByName = p.UpdateByName;
                model.UpdateDate = p.UpdateDate;
                model.PurchaseQty = p.PurchaseQty; //采购数量
                model.PurchaseUnit = p.PurchaseUnit; //采购单位
                model.ConvertFigre = p.ConvertFigre; //换算率
                model.Numerator = p.Numerator; //分子
                model.Denominator = p.Denominator; //分母
                model.PurchaseNotReceiveQty = p.PurchaseNotReceiveQty;
                // The caller owns rst; rows are appended, so entries already in it stay.
                rst.Add(model);
            });
        }

        /// <summary>
        /// 根据需求明细ID获取数据
        /// </summary>
        /// <param name="soDetailIds"></param>
        /// <returns></returns>
        public virtual EntityList<AsnDeliverySelectSoViewModel> GetAsnDeliverySelectSoViewModelDatas(double asnId, string soDetailIds)
        {
            EntityList<AsnDeliverySelectSoViewModel> rList = new EntityList<AsnDeliverySelectSoViewModel>();
            var model = new GetSoDetailParams();
            model.SoDtlIds = soDetailIds;
            // Only the detail ids are set in the query here, so no item or number filter applies.
            var listDtl = AppRuntime.Service.Resolve<IShippingOrder>().GetShippingOrderDetailDatas(model);
            //根据需求明细ID补充相关字段
            rList.AddRange(SetSelectSoDetailModelData(asnId, listDtl, true));
            return rList;
        }

        /// <summary>
        /// 根据发送通知单明细数据组成DTO
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<AsnDeliverySelectSoViewModel> GetAsnDeliverySelectSoViewModels(AsnDeliverySelectSoViewModelCriteria criteria)
        {

            EntityList<AsnDeliverySelectSoViewModel> list = new EntityList<AsnDeliverySelectSoViewModel>();
            var listDtl = GetSoDetailDatas(criteria);
            // Returns early so the package-rule and ASN lookups are skipped when nothing matched.
            if (!listDtl.Any())
                return list;
            return SetSelectSoDetailModelData(criteria.AsnId, listDtl, criteria.IsEdit);
        }


        /// <summary>
        /// 根据发送通知单明细数据组成DTO
        /// </summary>
        /// <returns></returns>
        public virtual List<SoDetailData> GetSoDetailDatas(AsnDeliverySelectSoViewModelCriteria criteria)
        {
            //条件控制
            if (!criteria.IsEdit && criteria.ItemCode.IsNullOrEmpty() && criteria.ItemName.IsNullOrEmpty() && criteria.SoNo.IsNullOrEmpty() && criteria.OrderNo.IsNullOrEmpty())
                throw new ValidationException("物料、发运订单号、相关单号至少一个有值".L10N());
            //查询条件
            var model = new GetSoDetailParams();
            model.SoNo = criteria.SoNo;
            model.OrderNo = criteria.OrderNo;
            model.ShippingDate = criteria.DeliveryDate;
            model.SoDtlIds = criteria.SoDetailIds;
            model.ItemCode = criteria.ItemCode;
            model.ItemName = criteria.ItemName;
            // Date and detail ids go into the query too, but the check above does not accept them
            // alone when not editing.
            var listDtl = AppRuntime.Service.Resolve<IShippingOrder>().GetShippingOrderDetailDatas(model);
            return listDtl;
        }

        /// <summary>
        /// 给详情对象赋值相关属性
        /// </summary>
        /// <param name="soDtlList"></param>
        /// <param name="isEdit"></param>
        /// <returns></returns>
        private EntityList<AsnDeliverySelectSoViewModel> SetSelectSoDetailModelData(double asnId, List<SoDetailData> soDtlList, bool isEdit, bool isRead = false)
        {
            EntityList<AsnDeliverySelectSoViewModel> rst = new EntityList<AsnDeliverySelectSoViewModel>();
            // These ids and the shipping numbers below decide the bulk lookups, so each loop pass
            // reads from memory rather than querying again.
            var viewIds = soDtlList.Select(a => a.SoDetailId).Distinct().ToList();
            //单据ID对应的非作废的ASN下已发运数量
            EntityList<AsnDeliveryDetail> sodeliverys = _asnDeliveryDetailDao.GetAsnDeliverySoDatas(viewIds);
            //收获返回：所有退货数量
            var soNos = soDtlList.Select(a => a.ShippingOrderNo).Distinct().ToList();
            // All ASN details for these shipping numbers, in every state; the loop sorts them into
            // open and received buckets by state.
            EntityList<AsnDetail> asnDtls = _asnDetailDao.GetAsnDetailsBySoNo(soNos);
            //根据物料做发运单位分类
            var itemIds = soDtlList.Select(f => f.ItemId).Distinct().ToList();
            // At most one default rule per item is allowed here; a repeated ItemId makes
            // ToDictionary throw.
            Dictionary<double, ItemPackageRule> packDic = AppRuntime.Service.Resolve<PackageController>().GetDefaultItemPackageRuleByItemId(itemIds).ToDictionary(p => p.ItemId, p => p);
            var packIds = packDic.Select(a => a.Value.Id).Distinct().ToList();
            var masterDtls = AppRuntime.Service.Resolve<PackageController>().GetMasterUnitItemPackageRuleDetails(packIds);
            foreach (var dtl in soDtlList)
            {
                //明细ID相同就是已经选过的
                var model = sodeliverys.FirstOrDefault(f => f.SoDetailId == dtl.SoDetailId && f.AsnId == asnId);
                // Rows are built for every detail, but in non-read mode a row with no open
                // quantity is dropped before it is added.
                AsnDeliverySelectSoViewModel soDetailModel = new AsnDeliverySelectSoViewModel();
                soDetailModel.DeliveryId = model == null ? 0 : model.Id;
                soDetailModel.SoNos = dtl.ShippingOrderNo;
                soDetailModel.ItemId = dtl.ItemId;
                soDetailModel.ItemCode = dtl.ItemCode;
                soDetailModel.ItemName = dtl.ItemName;
                soDetailModel.ItemSpec = dtl.ItemSpec;
                soDetailModel.UnitName = dtl.ItemUnitName;
                //预期数量，修改状态需要默认带出历史之前的
                soDetailModel.ExpectQty = model?.ExpectQty;
                soDetailModel.CancelQty = model?.CancelQty;
                soDetailModel.ReceiveQty = model?.ReceiveQty;
                soDetailModel.SoDetailId = dtl.SoDetailId;
                soDetailModel.SoLineNo = dtl.SoDetailLineNo;
                // Replaces the value set a few lines above: outside edit mode, or without an
                // existing line, the expected quantity starts empty.
                soDetailModel.ExpectQty = model != null && isEdit ? model?.ExpectQty : null;
                soDetailModel.DeliveryDate = dtl.ShippingDate;
                soDetailModel.ShippingQty = dtl.ShippingQty;
                soDetailModel.ItemExtProp = dtl.ItemExtProp;
                soDetailModel.ItemExtPropName = dtl.ItemExtPropName;
                soDetailModel.EnableItemExtProp = dtl.ItemEnableExtendProperty;
                soDetailModel.SourceItemExtPropName = dtl.ItemExtPropName;
                soDetailModel.CreateByName = dtl.CreateByName;
                soDetailModel.CreateDate = dtl.CreateDate;
                soDetailModel.UpdateByName = dtl.UpdateByName;
                soDetailModel.UpdateDate = dtl.UpdateDate;
                soDetailModel.IsEdit = isEdit;
                // Keeps the earlier saved quantity even when ExpectQty was cleared for non-edit
                // mode.
                soDetailModel.SourceQty = model?.ExpectQty;
                soDetailModel.OrderNo = dtl.OrderNo;
                soDetailModel.LineNo = model?.LineNo;
                soDetailModel.Remark = model?.Remark;
                if (!isRead)
                {
                    // Sums expected minus cancelled over delivery lines of every ASN for this
                    // shipping detail, this ASN included. Example: lines of 40 with 10 cancelled
                    // and 20 with none give 50.
                    decimal amendQty = sodeliverys.Where(a => a.SoDetailId == dtl.SoDetailId).Sum(a => a.ExpectQty - a.CancelQty);//发运通知
                    // ASN details still open (saved, audited or partly received) are matched by
                    // shipping number and line number, not by detail id.
                    decimal unfinishQty = asnDtls
                        .Where(b => (b.AsnState == AsnState.Save || b.AsnState == AsnState.Audit || b.AsnState == AsnState.PartCollect)
                                    && b.SoNo == dtl.ShippingOrderNo && b.SoDtlLineNo == dtl.SoDetailLineNo)
                        .Sum(b => b.ExpectQty); //保存、审核、部分收货
                    // ASN details already in receipt, inspection or putaway states count as used
                    // too; any state not listed here adds to neither bucket.
                    decimal receivedQty = asnDtls
                    .Where(b => (b.AsnState == AsnState.Collect || b.AsnState == AsnState.Inspection || b.AsnState == AsnState.PartQuaInspection || b.AsnState == AsnState.QuaInspection || b.AsnState == AsnState.PartGrounding || b.AsnState == AsnState.Grounding)
                                && b.SoNo == dtl.ShippingOrderNo && b.SoDtlLineNo == dtl.SoDetailLineNo)
                    .Sum(b => b.ExpectQty); //收货、检验、部分检验、检验完毕、部分上架、上架完成(增加上架完成判断)
                    // Example: shipped 100, notices 50, open 10, received 20 leaves 20 that can
                    // still be returned.
                    soDetailModel.CanReturnQty = dtl.ShippingQty - (amendQty + unfinishQty + receivedQty);
                    // In edit mode this ASN's own expected quantity is already inside the delivery
                    // sum, so it is added back so the line is not counted against itself. This
                    // applies only when this ASN has a matching delivery line.
                    if (isEdit && model != null) soDetailModel.CanReturnQty += model.ExpectQty;
                    // This also drops lines fully used by other documents, so the result can be
                    // shorter than the input. In read mode no row is dropped and CanReturnQty
                    // keeps its default.
                    if (soDetailModel.CanReturnQty <= 0) continue; //等于0出现作废的情况要跳过
                }
                // A package choice saved on this ASN's line wins over the item's default rule,
                // whatever the mode.
                if (model != null)  //编辑态从已经选着的取值
                {
                    soDetailModel.ItemPackageRuleId = model.ItemPackageRuleId;
                    soDetailModel.ItemPackageRuleDetailId = model.ItemPackageRuleDetailId;
                    soDetailModel.ItemPackQty = model.ItemPackQty;
                    soDetailModel.PackageUnitName = model.PackageUnitName;
                    soDetailModel.ItemPackageRuleName = model.ItemPackRuleName;
                }
                else //默认
                {
                    // Same defaults as on the purchase path: no default rule leaves the package
                    // fields empty, and no master-unit detail gives id 0 and quantity 0.
                    if (packDic.ContainsKey(dtl.ItemId))
                    {
                        soDetailModel.ItemPackageRuleId = packDic[dtl.ItemId].Id;
                        var detail = masterDtls.FirstOrDefault(a => a.ItemPackageRuleId == soDetailModel.ItemPackageRuleId);
                        soDetailModel.ItemPackageRuleDetailId = detail != null ? detail.Id : 0d;
                        soDetailModel.ItemPackQty = detail != null ? detail.Qty : 0m;
                        soDetailModel.ItemPackageRuleName = packDic[dtl.ItemId].Name;
                        soDetailModel.PackageUnitName = detail?.PackageUnitName;
                    }
                }
                // The list is returned in input order, minus the lines skipped above.
                rst.Add(soDetailModel);
            }

            return rst;
        }

        /// <summary>
        /// 根据发送通知单X明细对象转换成本地asn明细保存
        /// </summary>
        /// <param name="asnId">asnid</param>
        /// <param name="models">发送通知单明细DTO</param>
        public virtual void SaveDeliveryDetailBySoDetail(double asnId, List<AsnDeliverySelectSoViewModel> models, bool isEdit, string editLineNo)
        {

            // A missing ASN or one past the saved state stops the save before any quantity is
            // checked.
            Asn currentAsn = RF.GetById<Asn>(asnId);
            if (currentAsn == null) throw new ValidationException(AsnIdNotExistMsg.L10nFormat(asnId));
            if (currentAsn.AsnState != AsnState.Save) throw new ValidationException("ASN状态必须是保存!");

            // The function type for the ASN's order type decides IsNeedIqc on new lines; if none
            // is found, lines default to not needing inspection.
            var funcType = AppRuntime.Service.Resolve<TransactionController>().GetFunctionByType(currentAsn.OrderType);
            //单据ID对应的非作废的ASN下已发运数量
            var viewIds = models.Select(a => a.SoDetailId).Distinct().ToList();
            EntityList<AsnDeliveryDetail> allDeliverys = _asnDeliveryDetailDao.GetAsnDeliverySoDatas(viewIds);
            // Only this ASN's lines give the starting line number and the lines that can be
            // edited; allDeliverys still feeds the totals across all ASNs.
            List<AsnDeliveryDetail> deliveryCollection = allDeliverys.Where(f => f.AsnId == asnId).ToList();
            //收获返回：所有退货数量
            var soNos = models.Select(a => a.SoNos).Distinct().ToList();
            // The quantities are looked up again at save time, so the check below sees lines saved
            // by others since the rows were built.
            EntityList<AsnDetail> asnDtls = _asnDetailDao.GetAsnDetailsBySoNo(soNos);

            // New line numbers carry on from the highest existing line on this ASN, compared as
            // numbers. With no lines yet the highest is 0, so the first line is numbered 1.
            int lineNo = deliveryCollection.Select(a => Convert.ToInt32(a.LineNo)).DefaultIfEmpty(0).Max();
            //插入或者更新明细值
            EntityList<AsnDeliveryDetail> asnDeliveryDetails = new EntityList<AsnDeliveryDetail>();
            // Saving happens only after the loop, so a throw for any model means none of the lines
            // are saved by this call.
            using (var scope = DbAccesserFactory.TransactionScope("WMS"))
            {
                models.ForEach(p =>
                {
                    // Models with no positive expected quantity are ignored and get no line
                    // number.
                    if (p.ExpectQty == null || p.ExpectQty <= 0) return; //跳过
                    // In edit mode a line must match both editLineNo and the shipping detail id on
                    // this ASN.
                    var editDetail = isEdit ? deliveryCollection.FirstOrDefault(w => w.LineNo == editLineNo && w.SoDetailId == p.SoDetailId) : null;
                    if (isEdit && editDetail == null) return;
                    // Same open-quantity sum as SetSelectSoDetailModelData, so the check agrees
                    // with the CanReturnQty shown to the user.
                    decimal send = allDeliverys.Where(a => a.SoDetailId == p.SoDetailId).Sum(a => a.ExpectQty - a.CancelQty);//发运通知总数
                    decimal asnNoQty = asnDtls.Where(b => (b.AsnState == AsnState.Save || b.AsnState == AsnState.Audit || b.AsnState == AsnState.PartCollect) && b.SoNo == p.SoNos && b.SoDtlLineNo == p.SoLineNo).Sum(b => b.ExpectQty);//保存、审核、部分收货
                    decimal asnQty = asnDtls.Where(b => (b.AsnState == AsnState.Collect || b.AsnState == AsnState.Inspection || b.AsnState == AsnState.PartQuaInspection || b.AsnState == AsnState.QuaInspection || b.AsnState == AsnState.PartGrounding || b.AsnState == AsnState.Grounding) && b.SoNo == p.SoNos && b.SoDtlLineNo == p.SoLineNo).Sum(b => b.ExpectQty);//收货、检验、部分检验、检验完毕、部分上架、上架完成(增加上架完成判断)
                    // Adds the edited line's own quantity back. Example: shipped 100, notices 50
                    // (including this line's 30), open 10, received 20 gives 20, or 50 when
                    // editing that line; an expected 60 then throws.
                    var canMax = p.ShippingQty - (send + asnNoQty + asnQty) + (editDetail?.ExpectQty ?? 0);
                    // One model over its limit rejects the whole batch with a message naming the
                    // shipping order, line and current limit.
                    if (p.ExpectQty > canMax) throw new ValidationException("发运单{0}行号{1}可退数已更新，预期数不能大于可退数[{2}]".L10nFormat(p.SoNos, p.SoLineNo, canMax));
                    var asnDetail = new AsnDeliveryDetail();
                    lineNo = lineNo + 1;
                    if (isEdit)
                    {
                        // In edit mode only the line matching editLineNo and this shipping detail
                        // on this ASN is changed; models without such a line are skipped above.
                        asnDetail = editDetail;
                        asnDetail.ExpectQty = p.ExpectQty.Value;
                    }
                    else
                    {
                        asnDetail = new AsnDeliveryDetail()
                        {
                            AsnId = currentAsn.Id,
                            ExpectQty = p.ExpectQty.Value,
                            ItemId = p.ItemId,
                            ItemExtPropName = p.ItemExtPropName,
                            ItemExtProp = p.ItemExtProp,
                            SoDetailId = p.SoDetailId,
                            SoDetailLineNo = p.SoLineNo,
                            ShippingOrderNo = p.SoNos,
                            IsNeedIqc = funcType?.IsQc ?? false,
                            LineNo = lineNo.ToString(),
                            Remark = p.Remark
                        };
                    }
                    // Package fields are taken from the submitted row in both modes, so an edit
                    // can change the package rule as well.
                    asnDetail.ItemPackageRuleId = p.ItemPackageRuleId;
                    asnDetail.ItemPackageRuleDetailId = p.ItemPackageRuleDetailId;
                    asnDetail.ItemPackQty = p.ItemPackQty;
                    asnDeliveryDetails.Add(asnDetail);
                });
                if (asnDeliveryDetails.Any())
                {
                    // New and edited lines are saved together in one call.
                    RepositoryFactory.Save(asnDeliveryDetails);
                }
                // Without this, the scope is disposed uncompleted and the saved lines are not
                // committed.
                scope.Complete();
            }
        }
    }

}
