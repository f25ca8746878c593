/*
 * Serves ASN detail lists and state changes for receiving. Most methods hand their arguments
 * unchanged to _asnDetailDao. The rest build screen view models from shipping orders or purchase
 * order details, and enrich the purchase-order rows with default package rules, stock data and
 * batch program settings fetched up front. Services and controllers are resolved from
 * AppRuntime.Service at each call. State methods only set AsnState in memory from receive flags,
 * inspection state and quantities, while deletion validates first and then persists through
 * RepositoryFactory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.Shipment;
using CYVIVO.Packages;
using CYVIVO.PO.PurchaseOrders;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Inspections;
using CYVIVO.Inventory.Commom;
using CYVIVO.WMS.Receipt.ViewModels;
using CYVIVO.WMS.Shipment;
using CYVIVO.MES;
using CYVIVO.Warehouses;
using CYVIVO.WMS;
using CYVIVO.Core.Common.Service;

namespace CYVIVO.WMS.Receipt
{
    public partial class AsnService : DomainService
    {
        /// <summary>
        /// 获取某个ASN的相关明细列表
        /// </summary>
        /// <param name="asnId"></param>
        /// <param name="asnStates">明细状态</param>
        /// <returns></returns>
        public virtual EntityList<AsnDetail> GetAsnDetailsByNotState(double asnId, List<AsnState> asnStates, EagerLoadOptions elo = null)
        {
            // Pure pass-through: the states list and eager-load options go to the DAO as given,
            // and the filtering is done there.
            return _asnDetailDao.GetAsnDetailsByNotState(asnId, asnStates, elo);
        }

        /// <summary>
        /// 根据id获取ASN单明细
        /// </summary>
        /// <param name="asnDetailIdList"></param>
        /// <param name="elo"></param>
        /// <returns></returns>
        public virtual EntityList<AsnDetail> GetAsnDetailList(List<double> asnDetailIdList, EagerLoadOptions elo = null)
        {
            // Overload that selects details by explicit ids; the overload further down takes a
            // query callback instead.
            return _asnDetailDao.GetAsnDetailList(asnDetailIdList, elo);
        }

        /// <summary>
        /// 通过ASN单明细ID列表获取配送单明细
        /// </summary>
        /// <param name="asnDetailIdList"></param>
        /// <param name="elo"></param>
        /// <returns></returns>
        public virtual EntityList<AsnDeliveryDetail> GetAsnDeliveryDetailList(List<double> asnDetailIdList,
         EagerLoadOptions elo = null)
        {
            return _asnDetailDao.GetAsnDeliveryDetailList(asnDetailIdList, elo);
        }

        /// <summary>
        /// 得到送货单明细
        /// </summary>
        /// <param name="queryAction"></param>
        /// <param name="elo"></param>
        /// <returns></returns>
        public virtual EntityList<AsnDetail> GetAsnDetailList(Action<IEntityQueryer<AsnDetail>> queryAction, EagerLoadOptions elo = null)
        {
            // The callback shapes the DAO's entity query, so the caller controls the filter and
            // the DAO only runs it.
            return _asnDetailDao.GetAsnDetailList(queryAction, elo);
        }

        /// <summary>
        /// 获取待收货的Asn明细
        /// </summary>
        /// <param name="warehouseId">仓库Id</param>
        /// <param name="keyword">供应商代码/名称/送货日期关键字查询</param>
        /// <param name="deliveryDate">送货日期明细</param>
        /// <returns>Asn明细</returns>
        public virtual EntityList<AsnDetail> GetReceivingAsnDetails(double warehouseId, string keyword, string deliveryDate, bool isDisk)
        {
            return _asnDetailDao.GetReceivingAsnDetails(warehouseId, keyword, deliveryDate, isDisk);
        }

        /// <summary>
        /// 获取Asn未检验的数据
        /// </summary>
        public virtual EntityList<AsnDetail> GetNotInspectionData(double warehouseId, string keyword, string deliveryDate, int pageNumber, int pageSize, EagerLoadOptions elo = null)
        {
            // Page number and size are not checked here; any paging rules are the DAO's.
            return _asnDetailDao.GetNotInspectionData(warehouseId, keyword, deliveryDate, pageNumber, pageSize, elo);
        }

        /// <summary>
        /// 获取近期的收货单数据
        /// </summary>
        /// <param name="pagingInfo"></param>
        /// <returns></returns>
        public virtual EntityList<AsnDetail> GetAsnDetailsLast3Month(PagingInfo pagingInfo, string keyword)
        {
            return _asnDetailDao.GetAsnDetailsLast3Month(pagingInfo, keyword);
        }

        /// <summary>
        /// Same arguments as the method above, but served by a separate DAO query.
        /// </summary>
        public virtual EntityList<AsnDetail> GetPtAsnDetailsLast3Month(PagingInfo pagingInfo, string keyword)
        {
            return _asnDetailDao.GetPtAsnDetailsLast3Month(pagingInfo, keyword);
        }

        /// <summary>
        /// 根据采集日期查询ASN明细
        /// </summary>
        /// <param name="wareHouseId">仓库ID</param>
        /// <param name="dtFrom">起始日期</param>
        /// <param name="dtTo">截至日期</param>
        /// <returns></returns>
        public virtual EntityList<AsnDetail> GetAsnDetailByCollectDate(double wareHouseId, DateTime? dtFrom = null, DateTime? dtTo = null)
        {
            // Null dates are passed on as null, so how an open range is handled is decided by the
            // DAO.
            return _asnDetailDao.GetAsnDetailByCollectDate(wareHouseId, dtFrom, dtTo);
        }

        public virtual EntityList<AsnDetail> GetAsnDtlListForIqc(double asnId, string keyword, PagingInfo pagingInfo)
        {
            return _asnDetailDao.GetAsnDtlListForIqc(asnId, keyword, pagingInfo);
        }

        /// <summary>
        /// The ids arrive as one string, and the DAO turns it into the list of item ids.
        /// </summary>
        public virtual List<double> GetAsnDetailItemIds(string dtlIds)
        {
            return _asnDetailDao.GetAsnDetailItemIds(dtlIds);
        }

        /// <summary>
        /// 取得ASN明细
        /// </summary>
        /// <param name="AsnId"></param>
        /// <param name="ItemId"></param>
        /// <returns></returns>
        public virtual AsnDetail GetAsnDetailItemIds(double AsnId, double ItemId)
        {
            // Although it shares the name with the string overload, this returns a single detail
            // matched on ASN id and item id.
            return _asnDetailDao.GetAsnDetailForItemId(AsnId, ItemId);
        }

        /// <summary>
        /// 根据ASNID,物料编码,批次获取明细
        /// </summary>
        /// <param name="AsnId"></param>
        /// <param name="ItemId"></param>
        public virtual AsnDetail GetAsnDetailForLotAtt04(double AsnId, double ItemId, string lotAtt04)
        {
            return _asnDetailDao.GetAsnDetailForLotAtt04(AsnId, ItemId, lotAtt04);
        }

        /// <summary>
        /// Writes the frozen flag and reason by detail id straight through the DAO, without loading
        /// or saving an AsnDetail entity here.
        /// </summary>
        public virtual void UpdateAsnDetailFrozenData(double asnDtlId, bool isFrozen, string frozenReason)
        {
            _asnDetailDao.UpdateAsnDetailFrozenData(asnDtlId, isFrozen, frozenReason);
        }

        /// <summary>
        /// ASN收货选择出货单界面数据获取
        /// </summary>
        /// <param name="keywork"></param>
        /// <param name="pagingInfo"></param>
        /// <returns></returns>
        public virtual EntityList<AsnDetailSelectSoViewModel> GetAsnDetailSelectSoViewModels(string keywork,
            PagingInfo pagingInfo, int type)
        {
            var asnDtlSelectSoData = new EntityList<AsnDetailSelectSoViewModel>();
            // Shipping order data comes from the IShippingOrder service, with keyword, paging and
            // type passed through unchanged.
            var shippingOrderDatas=AppRuntime.Service.Resolve<IShippingOrder>().GetShippingOrderDatas(keywork, pagingInfo, type);
            shippingOrderDatas.ForEach(p =>
            {
                // Only six display fields are copied per shipping order; order and count follow
                // what the service returned.
                asnDtlSelectSoData.Add(new AsnDetailSelectSoViewModel()
                {
                    ShippingOrderNo = p.ShippingOrderNo,
                    OrderState = p.OrderState,
                    ShippingWarehouseName = p.ShippingWarehouseName,
                    ShippingDate = p.ShippingDate,
                    CustName = p.CustName,
                    ProdDeptName = p.ProdDeptName
                });
            });
            return asnDtlSelectSoData;
        }

        /// <summary>
        /// ASN收货选择出货单明细界面数据获取
        /// </summary>
        /// <param name="soNo"></param>
        /// <returns></returns>
        public virtual EntityList<AsnDetailSelectSoDetailViewModel> GetAsnDetailSelectSoDetailViewModels(string soNo)
        {
            var asnDtlSelectSoDetailData = new EntityList<AsnDetailSelectSoDetailViewModel>();
            var getSoDetailParams = new GetSoDetailParams { SoNo = soNo };
            var shippingOrderDetailDatas=AppRuntime.Service.Resolve<IShippingOrder>().GetShippingOrderDetailDatas(getSoDetailParams);
            foreach (var o in shippingOrderDetailDatas)
            {
                // Each shipping line is offered only for its remaining returnable quantity, which
                // is the shipped quantity minus what earlier ASNs already returned.
                decimal? canReturnQty = null;
                // GetAsnReturnQty is called once per shipping line, keyed by SO number and SO line
                // number.
                var passReturnQty = GetAsnReturnQty(soNo, o.SoDetailLineNo);
                canReturnQty = o.ShippingQty - passReturnQty;
                // For example, shipped 10 with 10 returned gives 0 and the line is skipped, while
                // shipped 10 with 4 returned gives 6. If the subtraction yields null, the
                // comparison is false and the line is kept with a null CanReturnQty.
                if (canReturnQty <= 0) continue;
                 asnDtlSelectSoDetailData.Add(new AsnDetailSelectSoDetailViewModel()
                {
                    SoDetailLineNo = o.SoDetailLineNo,
                    ItemId = o.ItemId,
                    ItemCode = o.ItemCode,
                    ItemName = o.ItemName,
                    ItemExtProp = o.ItemExtProp,
                    ItemExtPropName = o.ItemExtPropName,
                    CanReturnQty = canReturnQty,
                    ShippingQty = o.ShippingQty,
                    ShippingDate = o.ShippingDate,
                    ItemEnableExtendProperty = o.ItemEnableExtendProperty,
                    ItemUnitName = o.ItemUnitName,
                    ItemSpecificationModel = o.ItemSpec
                });
            }
            return asnDtlSelectSoDetailData;
        }

        /// <summary>
        /// 状态应统一更新, 不能画蛇添足.
        /// </summary>
        /// <param name="asnDtl"></param>
        /// <param name="asnDetilDisks"></param>
        public virtual void UpdateAsnDetailState(AsnDetail asnDtl, List<AsnDisk> asnDetilDisks)
        {
            // First stage: if any disk is received the detail is PartCollect, otherwise Audit. An
            // empty disk list gives Audit here.
            var isPartQueryReceiveQty = asnDetilDisks.Any(p => p.IsReceive);
            if (!isPartQueryReceiveQty)
            {
                asnDtl.AsnState= AsnState.Audit;
            }
            else
            {
                asnDtl.AsnState = AsnState.PartCollect;
            }

            // All() is true for an empty list, so a detail with no disks still goes on to the
            // inspection-based rules below.
            var isQueryReceiveQty =
                asnDetilDisks.All(p=>p.IsReceive);
            if (!isQueryReceiveQty)
            {
                // Not every disk is received, so the PartCollect or Audit value set above stays.
                return;
            }

            // From here the inspection state picks the final value. If it matches none of the four
            // cases, the detail stays PartCollect.
            if (asnDtl.QuaInspectionState == QuaInspectionState.Not)
            {
                asnDtl.AsnState = AsnState.Collect;
            }

            if (asnDtl.QuaInspectionState == QuaInspectionState.PartCheck)
            {
                asnDtl.AsnState = AsnState.Inspection;
            }

            if (asnDtl.QuaInspectionState == QuaInspectionState.All)
            {
                // The inner check repeats the outer one, so only GroundingQty decides: 0 gives
                // PartQuaInspection and any positive amount gives PartGrounding.
                if (asnDtl.QuaInspectionState == QuaInspectionState.All && asnDtl.GroundingQty == 0)
                {
                    asnDtl.AsnState = AsnState.PartQuaInspection;
                }

                if (asnDtl.QuaInspectionState == QuaInspectionState.All && asnDtl.GroundingQty > 0)
                {
                    asnDtl.AsnState = AsnState.PartGrounding;
                }
            }

            if (asnDtl.QuaInspectionState == QuaInspectionState.Yes)
            {
                // Example with QualifiedQty 10: GroundingQty 0 gives QuaInspection, 4 gives
                // PartGrounding and 10 gives Grounding. With QualifiedQty 0 and GroundingQty 0 the
                // first test fails and the equality test below sets Grounding.
                if (asnDtl.GroundingQty == 0 && asnDtl.GroundingQty < asnDtl.QualifiedQty)
                {
                    asnDtl.AsnState = AsnState.QuaInspection;
                }

                if (asnDtl.GroundingQty > 0 && asnDtl.GroundingQty < asnDtl.QualifiedQty)
                {
                    asnDtl.AsnState = AsnState.PartGrounding;
                }

                if (asnDtl.GroundingQty == asnDtl.QualifiedQty)
                {
                    asnDtl.AsnState = AsnState.Grounding;
                }
            }
        }

        public virtual void UpdateAsnDetailState(AsnDetail asnDetail)
        {
            // Inspected quantity is qualified plus unqualified, with nulls counted as 0. The rules
            // below run in order and a later match overwrites an earlier one. If none matches,
            // AsnState is left unchanged.
            var qty = (asnDetail.QualifiedQty ?? 0) + (asnDetail.UnQualifiedQty ?? 0);
            // Example: ActualQty 10, Qualified 8, UnQualified 2 and UnGroundingQty 0 give qty 10,
            // which equals ActualQty, so the state is Grounding.
            if (qty == (asnDetail.ActualQty ?? 0) && asnDetail.UnGroundingQty == 0)
                asnDetail.AsnState = AsnState.Grounding; ; //21不合格上架完成
            // With the same 8 and 2 but UnGroundingQty 8, all received stock is inspected and
            // exactly the qualified amount is still unshelved, which gives QuaInspection.
            if (qty == (asnDetail.ActualQty ?? 0) && (asnDetail.UnGroundingQty > 0 && asnDetail.UnGroundingQty == (asnDetail.QualifiedQty ?? 0)))
                asnDetail.AsnState = AsnState.QuaInspection; //2.实收全部质检部分或全部合格上架
            // Applies only when IsEncodingDisk is set. With UnGroundingQty 2 equal to
            // UnQualifiedQty 2, the state becomes Grounding, and this overrides nothing since the
            // earlier rules did not match that case.
            if (asnDetail.IsEncodingDisk && (qty == (asnDetail.ActualQty ?? 0) && asnDetail.UnGroundingQty > 0 && asnDetail.UnGroundingQty == (asnDetail.UnQualifiedQty ?? 0)))
                asnDetail.AsnState = AsnState.Grounding; //21不合格上架完成
            // With UnGroundingQty 5, which is less than Qualified 8, part of the qualified stock
            // is shelved, which gives PartGrounding.
            if (qty == (asnDetail.ActualQty ?? 0) && asnDetail.UnGroundingQty > 0 && asnDetail.UnGroundingQty < (asnDetail.QualifiedQty ?? 0))
                asnDetail.AsnState = AsnState.PartGrounding; //1.实收全部质检全部上架
            // These two rules cover inspection still short of ActualQty. For example, Actual 10,
            // Qualified 5, UnQualified 0 and UnGroundingQty 5 give PartQuaInspection. A qty above
            // ActualQty matches no rule.
            if (qty < (asnDetail.ActualQty ?? 0) && asnDetail.UnGroundingQty > 0 && asnDetail.UnGroundingQty == (asnDetail.QualifiedQty ?? 0))
                asnDetail.AsnState = AsnState.PartQuaInspection; //2.实收全部质检部分或全部合格上架
            if (qty < (asnDetail.ActualQty ?? 0) && asnDetail.UnGroundingQty > 0 && asnDetail.UnGroundingQty < (asnDetail.QualifiedQty ?? 0))
                asnDetail.AsnState = AsnState.PartGrounding; //1.实收全部质检全部上架
        }

        public virtual void DeleteAsnDetailList(List<double> asnDetailIdList)
        {
            // Expects a non-empty list of ids that all load. The ASN is read from the first detail
            // only, so every id is checked against that one ASN's IsDelivery flag.
            var asnDetails = GetAsnDetailList(asnDetailIdList);
            var asn = asnDetails.FirstOrDefault().Asn;

            //验证状态不正确，不能删除
            if (!asn.IsDelivery && asnDetails.Any(p => p.AsnState != AsnState.Save))
                throw new ValidationException("ASN单状态不是保存状态不能删除!".L10N());

            //验证是否有码盘明细
            bool result = AppRuntime.Service.Resolve<AsnService>().CheckHasAsnDisk(asnDetailIdList);
            if (result)
                throw new ValidationException("有码盘明细,需要先取消码盘才能删除ASN单据".L10N());

            // Nothing is deleted until every check above has passed. Marking all details Deleted
            // and then saving them in one call removes them together.
            asnDetails.ForEach(p => p.PersistenceStatus = PersistenceStatus.Deleted);

            RepositoryFactory.Save(asnDetails);

        }

        /// <summary>
        /// 检查ASN生产批次
        /// </summary>
        /// <param name="dtls"></param>
        /// <param name="entity"></param>
        public virtual void CheckLotItem(double asnId, List<BaseAsnDetail> dtls, BaseAsnDetail entity)
        {
            // Two paths: a lot unknown to LotController must not clash with other ASN detail rows,
            // while an existing lot must belong to the same item and extended property.
            Lot lot = AppRuntime.Service.Resolve<LotController>().GetLot(entity.Lot);
            //lot不存在
            if (lot == null)
            {
                // The rows the caller passed in take precedence. Database rows whose ids appear in
                // dtls are dropped, so edited in-memory values are checked instead of stale stored
                // ones.
                var allDtls = GetAsnDetails(asnId);
                var existIds = dtls.Select(p => p.Id).Distinct().ToList();
                var otherDtls = allDtls.Where(p => !existIds.Contains(p.Id)).ToList();
                //汇合两边临时Entity和DB查询Entity
                var all = dtls.Union(otherDtls).ToList();
                // Example: the entity has lot L1 on item A, and another row (different Id) also
                // has L1 but on item B, so the check throws. The same lot on the same item and
                // extended property is allowed.
                if (all.Any(p => p.Id != entity.Id && p.Lot == entity.Lot && (p.ItemId != entity.ItemId || p.ItemExtProp != entity.ItemExtProp)))
                {
                    throw new ValidationException("物料生产批次[{0}]已经被其他明细行(物料+物料扩展属性)占用！".L10nFormat(entity.Lot));
                }
            }
            else
            {
                // Both item id and extended property must equal the stored lot's values, otherwise
                // the lot is treated as taken.
                if (lot.ItemId != entity.ItemId || lot.ItemExtProp != entity.ItemExtProp)
                    throw new ValidationException("物料生产批次[{0}]已经被其他物料+物料扩展属性占用！".L10nFormat(entity.Lot));
            }
        }

        /// <summary>
        /// PO受入
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<PoAsnDetailViewModel> GetPoAsnDetailViewModels(AsnDeliverySelectViewModelCriteria criteria)
        {
            var rst = new EntityList<PoAsnDetailViewModel>();
            var list = GetPurchaseOrderDetails(criteria);

            // No purchase order details means an empty list is returned and no package, stock or
            // warehouse lookups run.
            if (list.Count == 0) return rst;
            SetPoAsnDetailViewModel(criteria.WarehouseId, list, rst);

            return rst;
        }

        private void SetPoAsnDetailViewModel(double warehouseId, EntityList<PurchaseOrderDetail> list,
            EntityList<PoAsnDetailViewModel> rst)
        {
            // Both initial values are replaced below. Every lookup is batched for all distinct
            // items before the per-row loop.
            var packDic = new Dictionary<double, ItemPackageRule>();
            var masterDtls = new EntityList<ItemPackageRuleDetail>();
            var itemIds = list.Select(f => f.ItemId).Distinct().ToList(); //汇总料号

            // ToDictionary expects one default rule per item id, because a repeated ItemId from
            // the controller would make it throw.
            packDic = AppRuntime.Service.Resolve<PackageController>()
                .GetDefaultItemPackageRuleByItemId(itemIds)
                .ToDictionary(p => p.ItemId, p => p);

            // Master-unit rule details are fetched once for all default rules and matched to rows
            // later by ItemPackageRuleId.
            var packRuleId = packDic.Select(a=>a.Value.Id).Distinct().ToList();
            masterDtls = AppRuntime.Service.Resolve<PackageController>()
                .GetMasterUnitItemPackageRuleDetails(packRuleId);

            var items = AppRuntime.Service.Resolve<ItemExtController>()
                .GetItemStockData(itemIds, new EagerLoadOptions().LoadWithViewProperty());

            // Only items with a positive batch program id contribute program details.
            var programIds = items.Where(a => a.ItemBatchProgramId > 0).Select(a=>a.ItemBatchProgramId.Value).Distinct().ToList();
            var programDtls = AppRuntime.Service.Resolve<ItemBatchProgramController>()
               .GetItemBatchProgramDetailByProgramId(programIds);

            //收货库
            var stage = AppRuntime.Service.Resolve<WarehouseController>()
                .GetStageStorageLocation(warehouseId);

            list.ForEach(p =>
            {
                var item = new PoAsnDetailViewModel();
                item.PoNos = p.PurchaseOrderNo;
                item.ItemId = p.ItemId;
                item.ItemCode = p.ItemCode;
                item.ItemName = p.ItemName;
                item.ItemSpec = p.ItemSpecificationModel;
                item.UnitName = p.ItemUnitName;
                item.ItemExtProp = p.ItemExtProp;
                item.ItemExtPropName = p.ItemExtPropName;
                item.SourceItemExtPropName = p.ItemExtPropName;
                item.EnableItemExtProp = p.ItemEnableExtendProperty;
                item.PsType = p.PsType;
                item.ReceiveStorageLocation = stage;
                item.WarehouseId = warehouseId;
                // The expected receive quantity starts as the PO line's undelivered quantity.
                item.ExpectQty = p.UnDeliveredQty;
                item.PoDetailId = p.Id;
                item.PoLineNo = p.LineNo;
                item.Quantity = p.Quantity;
                item.UnDeliveredQty = p.UnDeliveredQty;
                item.NotReceiveQty = p.NotReceiveQty;
                item.DeliveryDate = p.DeliveryDate;
                item.ItemExtProp = p.ItemExtProp;
                item.ItemExtPropName = p.ItemExtPropName;
                item.CreateByName = p.CreateByName;
                item.CreateDate = p.CreateDate;
                item.UpdateByName = p.UpdateByName;
                item.UpdateDate = p.UpdateDate;
                item.PurchaseQty = p.PurchaseQty;
                item.PurchaseUnit = p.PurchaseUnit;
                item.ConvertFigre = p.ConvertFigre;
                item.Numerator = p.Numerator;
                item.Denominator = p.Denominator;
                // A ConvertFigre of 0 is treated as 1 so the division cannot fail. For example,
                // ExpectQty 120 with ConvertFigre 12 gives 10, and with 0 it stays 120.
                item.PurchaseExpectQty = item.ExpectQty / (item.ConvertFigre == 0 ? 1 : item.ConvertFigre);
                item.PurchaseNotReceiveQty = p.PurchaseNotReceiveQty;

                // Fills package and batch fields from the prefetched collections, so no per-row
                // queries run in this loop.
                SetLotAttr(packDic, masterDtls, items, item, programDtls);

                rst.Add(item);
            });
        }

        /// <summary>
        /// 设置包装规则及批次属性
        /// </summary>
        /// <param name="packDic"></param>
        /// <param name="masterDtls"></param>
        /// <param name="stocks"></param>
        /// <param name="item"></param>
        /// <param name="programDtls"></param>
        private void SetLotAttr(Dictionary<double, ItemPackageRule> packDic, EntityList<ItemPackageRuleDetail> masterDtls,
            EntityList<ItemStockData> stocks, AsnDetailViewModelBase item, EntityList<ItemBatchProgramDetail> programDtls)
        {
            // Items without a default package rule keep their package fields at their defaults.
            if (packDic.ContainsKey(item.ItemId))
            {
                item.ItemPackageRuleId = packDic[item.ItemId].Id;
                item.ItemPackageRuleName = packDic[item.ItemId].Name;
                // The first master detail for the rule is used. If none is found, the id and pack
                // quantity become 0 and the unit name null.
                var masterDtl = masterDtls.FirstOrDefault(a => a.ItemPackageRuleId == item.ItemPackageRuleId);
                item.ItemPackageRuleDetailId = masterDtl != null ? masterDtl.Id : 0;
                item.ItemPackQty = masterDtl != null ? masterDtl.Qty : 0;
                item.PackageUnitName = masterDtl?.PackageUnitName;
            }

            var stock = stocks.FirstOrDefault(a => a.ItemId == item.ItemId);
            // Batch-managed items start with LotAttrIsOk false and non-batch items with true. Only
            // batch items get the program settings below.
            if (stock != null && stock.IsBatch == true)
            {
                item.IsBatch = true;
                item.LotAttrIsOk = false;
                // Batch items are expected to carry a program id, because .Value is read without a
                // null check.
                item.BatchProgramId = stock.ItemBatchProgramId.Value;
                item.ShelfLife = stock.ShelfLife;
                item.ShelfLifeUnit = stock.ShelfLifeUnit;

                var details = programDtls.Where(f => f.ItemBatchProgramId == stock.ItemBatchProgramId.Value).ToList();
                var inputTypeDic = new Dictionary<string, InputType>();
                // Each attribute code may appear only once per program, since Dictionary.Add
                // throws on a duplicate key.
                for (int i = 0; i < details.Count; i++)
                {
                    inputTypeDic.Add(details[i].Code, details[i].InputType);
                }

                // All twelve codes LotAtt01 to LotAtt12 must be defined in the item's program,
                // because a missing code makes the indexer throw KeyNotFoundException.
                item.IsProductDate = inputTypeDic["LotAtt01"];
                item.IsInvalidDate = inputTypeDic["LotAtt02"];
                item.IsCollectDate = inputTypeDic["LotAtt03"];
                item.IsProductBatch = inputTypeDic["LotAtt04"];
                item.IsBatchArr05 = inputTypeDic["LotAtt05"];
                item.IsBatchArr06 = inputTypeDic["LotAtt06"];
                item.IsBatchArr07 = inputTypeDic["LotAtt07"];
                item.IsBatchArr08 = inputTypeDic["LotAtt08"];
                item.IsBatchArr09 = inputTypeDic["LotAtt09"];
                item.IsBatchArr10 = inputTypeDic["LotAtt10"];
                item.IsBatchArr11 = inputTypeDic["LotAtt11"];
                item.IsBatchArr12 = inputTypeDic["LotAtt12"];
            }
            else
            {
                item.LotAttrIsOk = true;
            }
        }

        /// <summary>
        /// SO受入
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<SoAsnDetailViewModel> GetSoAsnDetailViewModels(AsnDeliverySelectSoViewModelCriteria criteria)
        {
            var rst = new EntityList<SoAsnDetailViewModel>();
            var shipPlanDetailList = GetSoDetailDatas(criteria);
            // An empty SO detail query returns the new empty list. Otherwise the rows come from
            // SetSoAsnDetailViewModel for the criteria's warehouse.
            if (!shipPlanDetailList.Any()) return rst;
            return SetSoAsnDetailViewModel(criteria.WarehouseId, shipPlanDetailList);
        }

    }
}
