/*
 * Adds ASN detail lines for receiving without a source bill, and provides the queries that feed
 * this and related screens. NoBillCreateAsnDetail checks that the ASN is still saved and that any
 * given LPN matches its on-hand location. It then numbers and appends the new lines and pushes
 * each line's receive location onto its pending disks. For material-pick orders it caps each
 * line's expected quantity by the work order BOM, using GetBomUsedItemQty, before saving the ASN.
 * The other methods read delivery details by source key, packing labels, adjustable ASNs,
 * consuming BOM items and material-pick quantities, or reject a line whose state is neither Save
 * nor Audit.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.WMS.Receipt
{
    using MES.WorkOrders;
    using Core.Enums;
    using CSM;
    using Common;
    using Domain;
    using Domain.Validation;
    using EventMessages;
    using Inventory;
    using CYVIVO.Inventory.Onhands;
    using CYVIVO.Inventory.Transactions;
    using Items;
    using Rbac.Query;
    using Resources;
    using Rbac;
    using Packages.ItemLabels;
    using WMS.Common;
    using Warehouses;
    using Services;
    using CYVIVO.Common;

    public partial class AsnController : DomainController
    {
        /// <summary>
        /// 无单收货批量创建明细行
        /// </summary>
        /// <param name="asnId">ASNId</param>
        /// <param name="models">List<NoBillAsnDetailViewModel></param>
        public virtual void NoBillCreateAsnDetail(double asnId, List<NoBillAsnDetailViewModel> models)
        {
            var asn = RF.GetById<Asn>(asnId);

            // Only ASNs still in Save state accept new lines, and any other state stops the call
            // before anything is changed.
            if (asn.AsnState != AsnState.Save) throw new ValidationException("ASN状态不是保存".L10N());

            // "*" marks a line without an LPN, so only real LPNs are checked, each once.
            var lpnList = models.Where(p => p.Lpn != "*" && p.Lpn.IsNotEmpty()).Select(p => p.Lpn).Distinct().ToList();
            EntityList<LotLpnOnhand> onhands = BatchCreateAsnDetailCheckLpn(lpnList);
            if (onhands.Count > 0)
            {
                // A model whose LPN already has on-hand stock must be received into that same
                // storage location; LPNs with no on-hand row pass.
                models.Where(p => p.Lpn != "*" && p.Lpn.IsNotEmpty()).ForEach(p =>
                {
                    var onh = onhands.FirstOrDefault(a => a.Lpn == p.Lpn);
                    if (onh != null && onh.StorageLocationId != p.ReceiveStorageLocationId)
                    {
                        throw new ValidationException("LPN[{0}]在库存中的库位{1}跟输入的库位不一致".L10NFormat(p.Lpn, onh.StorageLocationCode));
                    }
                });
            }
            // The next line number is the largest existing numeric LineNo plus one, e.g. lines "1"
            // and "3" give 4, and an ASN with no lines starts at 1; every LineNo must parse as an
            // integer or Convert.ToInt32 throws.
            var lineNo = asn.AsnDetailList.Select(p => Convert.ToInt32(p.LineNo)).DefaultIfEmpty(0).Max() + 1;
            // The transaction function found for the order type decides IsNeedIqc; when none is
            // found, the new lines need no inspection.
            var fun = AppRuntime.Service.Resolve<TransactionController>().GetFunctionByType(asn.OrderType);
            var newDetails = new List<AsnDetail>();
            models.ForEach(p =>
            {
                // Each model becomes a Save-state line; ExpectQty must be set because .Value
                // throws on null, and an empty LPN is stored as "*".
                AsnDetail detail = new AsnDetail
                {
                    ItemId = p.ItemId,
                    ItemExtProp = p.ItemExtProp,
                    ItemExtPropName = p.ItemExtPropName,
                    SourceLotId = p.SourceLotId,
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
                    IsNeedIqc = fun == null ? false : fun.IsQc,
                    ItemPackageRuleId = p.ItemPackageRuleId,
                    ItemPackageRuleDetailId = p.ItemPackageRuleDetailId,
                    ItemPackQty = p.ItemPackQty,
                    LineNo = lineNo.ToString(),
                };
                asn.AsnDetailList.Add(detail);
                // newDetails keeps the lines of this call, which are not saved until the end and
                // so are not counted by the database quantity query below.
                newDetails.Add(detail);
                lineNo++;
            });
            if (asn.AsnDetailList.Count > 0)
            {
                // Runs over every line of the ASN, old and new, so existing lines also get their
                // disks updated and their BOM cap rechecked.
                asn.AsnDetailList.ForEach(asnDtl =>
                {                    
                    var disks = AppRuntime.Service.Resolve<AsnService>().GetAsnDiskListData(asnDtl.Id, asnDtl.IsEncodingDisk);
                    if (disks.Count > 0)
                    {                        
                        // Only disks not yet received or put away take the line's receive location
                        // as their advised location; finished disks keep theirs.
                        disks.Where(p => p.IsReceive == false && p.IsGrounding == false).ForEach(p =>
                        {
                            p.AdviseStorageLocationId = asnDtl.ReceiveStorageLocationId;
                            p.AdviseStorageLocation = asnDtl.ReceiveStorageLocation;
                        });
                        RepositoryFactory.Save(disks);
                    }

                    // Material-pick lines are capped by the work order BOM; a missing work order
                    // or a missing consuming BOM row for the item fails the whole call.
                    if (asn.OrderType == OrderType.MaterialPick)
                    {
                        var workOrder = RF.GetById<WorkOrder>(asn.WorkOrderId);
                        if (workOrder == null) throw new ValidationException("生产订单不能为空！");

                        var bom = workOrder.BomList.Where(p => p.ItemId == asnDtl.ItemId && p.FmaterialType == FMaterialTypeEnum.Consumpting).FirstOrDefault();

                        if (bom == null) throw new ValidationException("该单据所选生产订单不存在物料[{0}]的工单Bom!".L10NFormat(asnDtl.Item.Code));

                        decimal usedQty = AppRuntime.Service.Resolve<AsnController>().GetBomUsedItemQty(workOrder.Id, asnDtl.ItemId, asnDtl.Id);
                        // Other unsaved lines of this batch with the same item count as used too,
                        // so a batch cannot split one item to pass the cap.
                        usedQty += newDetails.Where(d => d != asnDtl && d.ItemId == asnDtl.ItemId).Sum(d => d.ExpectQty);



                        // The zero or missing denominator check guards the division below.
                        if (bom.FDenominator == null || bom.FDenominator== decimal.Zero) throw new ValidationException("物料[{0}]Bom的单机定额分母为0，请检查异常数据!".L10NFormat(asnDtl.Item.Code));
                        //工单bom用量：工单bom.单机定额分子*生产订单计划数量/工单bom单机定额分母-该物料的其他订单类型为领料ASN明细的Sigma（预期数量）
                        var peplacementQty = bom.FNumerator.GetValueOrDefault() * workOrder.PlanQty / bom.FDenominator - usedQty;
                        if (asnDtl.ExpectQty > peplacementQty) throw new ValidationException("物料[{0}]对应明细行的预期数量不能超过工单BOM单机定额分子*生产订单计划数量÷工单BOM单机定额分母-生产订单该物料的其他收货明细的预期数量之和[{1}]".L10NFormat(bom.Item.Code, peplacementQty));
                        // The line is linked to its BOM row through the BOM's ERP key.
                        asnDtl.SourceKey = bom.ErpKey;
                    }
                });
               
            }

            // Saving the ASN persists the new lines with the other changes; an exception thrown
            // earlier leaves the ASN unsaved.
            RepositoryFactory.Save(asn);
        }


        public virtual EntityList<AsnDeliveryDetail> GetAsnDeliveryDetailDataSourceKeys(List<string> SourceKeyList)
        {
            return SourceKeyList.SplitContains(nos =>
            {
                // Each chunk yields only the delivery details whose source key is in that chunk.
                var list = Query<AsnDeliveryDetail>().Where(p => nos.Contains(p.SourceKey)).ToList(elo: new EagerLoadOptions().LoadWithViewProperty());
                return list;
            });
        }

        public virtual EntityList<PackingLabelEx> GetPackingLabelsByAsnId(double asnId)
        {
            // Labels are matched to the ASN by number rather than id, and IsScrapped != true keeps
            // labels whose flag is false or unset.
            var entries = Query<PackingLabelEx>().Join<Asn>((x, y) => y.Id == asnId && x.AsnNo == y.No && x.IsScrapped != true)
                .ToList(elo: new EagerLoadOptions().LoadWithViewProperty());
            return entries;
        }

        /// <summary>
        /// 获取需要调整的ASN集合
        /// </summary>
        /// <returns>ASN</returns>
        public virtual EntityList<Asn> GetAdjustAsns()
        {
            // Returns at most the first 10 ASNs flagged for adjustment on each call.
            var asns = Query<Asn>().Where(s => s.IsAdjust).ToList(new PagingInfo(1, 10), elo: null);
            return asns;
        }


        /// <summary>
        /// 获取BOM退料的Item
        /// </summary>
        /// <param name="asn"></param>
        /// <param name="info"></param>
        /// <param name="keyword"></param>
        /// <returns></returns>
        public virtual EntityList<Item> GetBomReturnItemData(Asn asn, PagingInfo info, string keyword)
        {
            var workOrder = RF.GetById<WorkOrder>(asn.WorkOrderId);
            if (workOrder != null)
            {                
                // Items come only from consuming BOM rows, and an item on several rows appears
                // several times.
                var items = workOrder.BomList.Where(p => p.FmaterialType == FMaterialTypeEnum.Consumpting).Select(p => p.Item).ToList();
                if (items.Any())
                {
                    if (!keyword.IsNullOrEmpty())
                    {
                        // The keyword matches code or name as a case-sensitive substring.
                        items = items.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword)).ToList();
                    }
                    // Paging is done in memory, e.g. page 2 with size 20 skips 20 items and takes
                    // the next 20.
                    return items.Skip((info.PageNumber - 1) * info.PageSize).Take(info.PageSize).AsEntityList();
                }
            }
            // A missing work order or no consuming items yields an empty list.
            return new EntityList<Item>();
        }

        /// <summary>
        /// 根据工单和物料查询
        /// </summary>
        /// <param name="workOrderId"></param>
        /// <param name="itemId"></param>
        /// <returns></returns>
        public virtual decimal GetBomUsedItemQty(double workOrderId, double itemId, double asnDtlId)
        {
            // Covers the item's lines on non-cancelled material-pick ASNs of the work order,
            // excluding the given detail id so a line is not counted against itself.
            var asnDtls = Query<AsnDetail>().Join<Asn>((x, y) => x.AsnId == y.Id && y.WorkOrderId == workOrderId && x.ItemId == itemId && x.Id != asnDtlId
                              && y.AsnState != AsnState.Cancel && y.OrderType == OrderType.MaterialPick).ToList();
            if (!asnDtls.Any()) return decimal.Zero;
            decimal result = asnDtls.Sum(p => p.ExpectQty);
            return result;
        }

        /// <summary>
        /// 根据工单和物料查询
        /// </summary>
        /// <param name="workOrderId"></param>
        /// <param name="itemIdList"></param>
        /// <returns></returns>
        public virtual EntityList<AsnDetail> GetBomUsedAsnDetails(double workOrderId, List<double> itemIdList)
        {
            // Uses the same filters as GetBomUsedItemQty but for several items and without
            // excluding a line, returning the rows instead of a sum.
            return Query<AsnDetail>().Join<Asn>((x, y) => x.AsnId == y.Id && y.WorkOrderId == workOrderId && itemIdList.Contains(x.ItemId)
                              && y.AsnState != AsnState.Cancel && y.OrderType == OrderType.MaterialPick).ToList();
        }

        public virtual void IsSaveOrAudit(string asnNo, string lineNo)
        {
            // The ASN is looked up by number, and none found is an error.
            var asn = Query<Asn>().Where(p => p.No == asnNo).ToList(elo:new EagerLoadOptions().LoadWithViewProperty()).FirstOrDefault();
            if (asn == null) throw new ValidationException("该ASN单不存在!".L10N());

            if (asn.IsEnableDelivery)
            {
                var delivery = asn.AsnDeliveryDetailList.Where(p => p.LineNo == lineNo).FirstOrDefault();
            }
            else
            {
                // For ASNs without delivery, the line must be in Save or Audit state or label
                // generation is refused; the method returns normally when allowed.
                var detail = asn.AsnDetailList.Where(p => p.LineNo == lineNo).FirstOrDefault();
                if (detail.AsnState != AsnState.Save && detail.AsnState != AsnState.Audit)
                    throw new ValidationException("该ASN单该行收货明细不是保存或审核状态，不允许再生成标签！".L10N());
            }
        }
    }
}
