using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CYVIVO.Common;
using CYVIVO.Common.Attributes;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Extensions;
using CYVIVO.Core.Enums;
using CYVIVO.Core.Enums.WMS;
using CYVIVO.Data;
using CYVIVO.Data.Sql;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Attributes;
using CYVIVO.Domain.Cacheable;
using CYVIVO.Domain.Conversions;
using CYVIVO.Domain.DomainApiGenerator;
using CYVIVO.Domain.RF;
using CYVIVO.Domain.Sql;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.Common;
using CYVIVO.EventMessages.Dock;
using CYVIVO.EventMessages.Enums;
using CYVIVO.EventMessages.Inventory;
using CYVIVO.EventMessages.Resource;
using CYVIVO.EventMessages.SearchForms;
using CYVIVO.EventMessages.Shipment;
using CYVIVO.EventMessages.WMS;
using CYVIVO.Exceptions;
using CYVIVO.LES.ShippingOrders;
using CYVIVO.Packages.Print;
using CYVIVO.Packages.SearchForm;
using CYVIVO.PhyInv;
using CYVIVO.PO.PurchaseOrders;
using CYVIVO.PO.Suppliers;
using CYVIVO.RBAC;
using CYVIVO.Services;
using CYVIVO.SO.Customers;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Configs;
using CYVIVO.WMS.Receipt.Configs;
using CYVIVO.WMS.Shipment;
using CYVIVO.WMS.TO;
using CYVIVO.WMS.TO.Configs;
using CYVIVO.WMS.TO.Specs;
using CYVIVO.WMS.Warehouses;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CYVIVO.WMS.Receipt
{
    public partial class AsnController : DomainController
    {
        private const string ItemNeedPackingRuleMsg ="物料【{0}】需要配置包装规则";
        /// <summary>
        /// Returns every finished line of the receipt. IsCreateSn is set to true only when at least
        /// one AsnSn row points at the line, and the total count is the number of lines loaded.
        /// </summary>
        public virtual EntityList<FinAsnDetail> GetFinAsnDetails(double asnId, PagingInfo pagingInfo)
        {
            EntityList<FinAsnDetail> rst = new EntityList<FinAsnDetail>();
            EntityList<FinAsnDetail> details = Query<FinAsnDetail>()
                .Where(p => asnId == p.AsnId)
                .ToList(eagerLoadOptions: new EagerLoadOptions().LoadWithViewProperty());
            EntityList<AsnSn> asnSns = Query<AsnSn>()
                .Where(p => p.AsnId == asnId)
                .ToList();

            // Groups the serial numbers by detail id so each line needs one dictionary lookup
            // instead of a scan of all serial rows.
            Dictionary<double, List<AsnSn>> asnSnDic = asnSns
                .GroupBy(p => p.AsnDetailId)
                .ToDictionary(p => p.Key, s => s.ToList());
            List<AsnSn> sns = new List<AsnSn>();
            details.ForEach(p =>
            {
                if (asnSnDic.TryGetValue(p.Id, out sns))
                    p.IsCreateSn = true;
                rst.Add(p);
            });
            rst.SetTotalCount(rst.Count());
            return rst;
        }

        public virtual PurAsnSchedule GetPurAsnSchedule(double asnId)
        {
            return Query<PurAsnSchedule>().Where(p => p.AsnId == asnId)
                .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }
        /// <summary>
        /// 根据采购通知单查询通知单数量+采购通知单总数是否大于采购订单
        /// </summary>
        /// <param name="asn"></param>
        public virtual void ValidatePurchaseOrderAmountByPurAsn(PurAsn asn)
        {
            

            // Reloads the stored rows for these same detail ids. Their quantities are already
            // counted against the purchase order, so they are added back below before the new
            // quantities are subtracted.
            var asnDtl = Service.Resolve<AsnService>().GetAsnDetailList(asn.AsnDetailList.Select(p => p.Id).ToList());


            var poDtlSum = (from p in asnDtl
                            where p.PurchaseOrderDetailId.HasValue
                            group p by p.PurchaseOrderDetailId into o
                            select new { Id = o.Key, ExpectAmount = o.Sum(a => a.ExpectQty) }).ToDictionary(x => x.Id, x => x.ExpectAmount);

            var poDtlAmount = (from p in asn.AsnDetailList
                               where p.PurchaseOrderDetailId.HasValue
                               group p by p.PurchaseOrderDetailId into o
                               select new { Id = o.Key, ExpectAmount = o.Sum(a => a.ExpectQty) }).ToDictionary(x => x.Id, x => x.ExpectAmount);

            var itemIdList = asn.AsnDetailList.Select(p => p.ItemId).Distinct().ToList();
            // Returns before any purchase order query when no line refers to a purchase order
            // line.
            if (poDtlAmount.Count == 0)
                return;

            var opts = new EagerLoadOptions();
            opts.LoadWith(PurchaseOrderDetail.PurchaseOrderProperty);
            opts.LoadWithViewProperty();
            var detailIds = poDtlAmount.Select(p => p.Key).ToList();
            var poDtlList = Query<PurchaseOrderDetail>().Where(p => detailIds.Contains(p.Id)).ToList(eagerLoadOptions: opts);

            var itemIOLimitList = Query<ItemIOLimit>().Where(p => itemIdList.Contains(p.ItemId)).ToList();
            // When the config has IsUpExpectQty set, CalculateRemainQty is asked to allow
            // receiving above the expected quantity.
            var config = ConfigService.GetConfig<AsnIsEnabelConfigValue>(new AsnIsEnabelConfig(), typeof(Asn));


            // For each purchase order line, the check is remaining + stored quantity of these
            // lines - new quantity >= 0. For example, with 10 remaining, 4 stored and 6 new, the
            // result is 8 and passes. With 15 new instead, the result is -1 and the line is
            // rejected.
            poDtlList.ForEach(p =>
            {
                // The limit is matched on item and on the receipt's warehouse. It may be null when
                // no limit exists.
                var itemIoLimit = itemIOLimitList.FirstOrDefault(a => a.ItemId == p.ItemId && a.WarehouseId == asn.WarehouseId);

                var remainAmount = Service.Resolve<CommonCollectServcie>().CalculateRemainQty(p, itemIoLimit,
                                                                                    config != null && config.IsUpExpectQty);
                var amoune = remainAmount;
                if (poDtlSum.ContainsKey(p.Id))
                {
                    //做+的理由为 poDtlSum已经冻结的采购订单的数量
                    amoune = amoune + poDtlSum[p.Id];
                }
                if (poDtlAmount.ContainsKey(p.Id))
                {
                    amoune = amoune - poDtlAmount[p.Id];
                }

                if (amoune < 0)
                    throw new ValidationException("采购订单[{0}]中物料[{1}]超过了采购预期数量[{2}]！".L10nFormat(p.PurchaseOrderNo, p.ItemCode, remainAmount));

            });
        }

        /// <summary>
        /// Builds the return data for receipts that use delivery details. Each receipt line's
        /// unqualified quantity is spread over the delivery details that share its delivery line
        /// number, in list order, and each detail's ReturnQty is raised by the share it takes.
        /// </summary>
        private void GetDeliveryReturnSoParam(Asn asn, EntityList<AsnDetail> asnDtlList, EntityList<AsnDisk> asnDisks, ReturnSoParam returnSoParam)
        {
            decimal curReturnQty;
            List<double> asnDeliveryDetailIds = asn.AsnDeliveryDetailList.Select(p => p.Id).Distinct().ToList();
            List<double> POIds = asn.AsnDeliveryDetailList.Where(p => p.PurchaseOrderDetailId.HasValue).Select(p => p.PurchaseOrderDetailId.Value).Distinct().ToList();
            var poDtlList = Service.Resolve<PurchaseOrderController>().GetPurchaseOrderDetailList(POIds);
            EntityList<AsnDeliveryDetail> deliveryDetails = Service.Resolve<AsnService>().GetAsnDeliveryDetails(asnDeliveryDetailIds);
            asnDtlList.ForEach(dtl =>
            {
                var deliveryDtlList = deliveryDetails.Where(p => p.LineNo == dtl.DeliveryLineNo).ToList();
                // The quantity still to place. For example, 7 unqualified over two details with 5
                // and 4 unreturned gives 5 to the first detail and 2 to the second.
                decimal remainQty = (dtl.UnQualifiedQty ?? 0);
                for (int i = 0; i < deliveryDtlList.Count; i++)
                {
                    AsnDeliveryDetail asnDeliveryDtl = deliveryDtlList[i];
                    decimal unReturnQty =
                        (asnDeliveryDtl.FailQty ?? 0) -
                        asnDeliveryDtl.ReturnQty;
                    // Skips details that are already fully returned or have no failed quantity.
                    if (unReturnQty <= 0)
                        continue;
                    if (remainQty <= 0)
                        break;
                    //验证采购订单是否存在未建单的退货数量
                    var poDtl = poDtlList.FirstOrDefault(p => p.Id == asnDeliveryDtl.PurchaseOrderDetailId);
                    // Compares the detail's whole unreturned quantity with the purchase order
                    // limit, not only the share taken here, so this can reject a line even when
                    // the share would fit.
                    if (poDtl != null && unReturnQty > poDtl.UnCreateReturnQty)
                        throw new ValidationException("送货明细最大退货数:[{0}]大于采购订单:[{1}]明细:[{2}]的未建单可退货数:[{3}],不能退货".L10nFormat(unReturnQty, poDtl.PurchaseOrderNo, poDtl.LineNo, poDtl.UnCreateReturnQty));
                    if (unReturnQty >= remainQty)
                    {
                        asnDeliveryDtl.ReturnQty += remainQty;
                        curReturnQty = remainQty;
                        remainQty = 0;
                    }
                    else
                    {
                        asnDeliveryDtl.ReturnQty += unReturnQty;
                        curReturnQty = unReturnQty;
                        remainQty -= unReturnQty;
                    }
                    // Each detail is saved as soon as it is updated. This relies on the caller's
                    // transaction to undo it if a later line throws.
                    asnDeliveryDtl.Save();
                    
                    // One request row per delivery detail touched. The purchase order id is null
                    // when the purchase order line is not found.
                    returnSoParam.ReqDtlDatas.Add(new ReturnSoReqDtlData()
                    {
                        AsnDeliveryDetailId = asnDeliveryDtl.Id,
                        ItemId = asnDeliveryDtl.ItemId,
                        PoDtlId = asnDeliveryDtl.PurchaseOrderDetailId,
                        PoId = poDtl?.PurchaseOrderId,
                        ReturnQty = curReturnQty,
                        ItemExtProp = dtl.ItemExtProp,
                        ItemExtPropName = dtl.ItemExtPropName,
                        AsnDtlId = dtl.Id
                    });
                }

                var retDtlData = new ReturnSoDtlData();
                retDtlData.AsnDtlId = dtl.Id;
                retDtlData.LineNo = dtl.LineNo;
                retDtlData.ItemId = dtl.ItemId;
                retDtlData.LotCode = dtl.Lot;
                retDtlData.OrderNo = asn.No;
                retDtlData.ProjectNo = asn.ProjectNo;
                retDtlData.TaskNo = asn.TaskNo;
                // The return line carries the full unqualified quantity, whatever amount was
                // placed on delivery details.
                retDtlData.ReturnQty = (dtl.UnQualifiedQty ?? 0);
                retDtlData.ItemExtProp = dtl.ItemExtProp;
                retDtlData.ItemExtPropName = dtl.ItemExtPropName;
                retDtlData.ItemPackageRuleId = dtl.ItemPackageRuleId;
                retDtlData.ItemPackageRuleDetailId = dtl.ItemPackageRuleDetailId;
                retDtlData.SampleDestructQty = dtl.SampleDestructQty;
                retDtlData.SourceKey = dtl.SourceKey;
                //LPN
                if (dtl.IsEncodingDisk)
                {
                    // Only pallets that actually received goods are returned. A missing advised
                    // location becomes 0.
                    asnDisks.Where(t => t.AsnDetailId == dtl.Id && (t.ReceiveQty ?? 0) > 0)
                       .ForEach(p =>
                       {
                           retDtlData.Lpns.Add(new ReturnLpnData()
                           {
                               Lpn = p.Lpn,
                               RecQty = p.ReceiveQty ?? 0,
                               LocId = p.AdviseStorageLocationId ?? 0
                           });
                       });
                }
                else
                {
                    // Lines without their own LPN use "*".
                    var lpn = "*";
                    if (dtl.Lpn.IsNotEmpty())
                        lpn = dtl.Lpn;
                    retDtlData.Lpns.Add(new ReturnLpnData()
                    {
                        Lpn = lpn,
                        RecQty = (dtl.UnQualifiedQty ?? 0),
                        LocId = dtl.ReceiveStorageLocationId
                    });
                }

                // Only the first request row for this receipt line supplies the purchase order and
                // delivery links. When no delivery detail took a share, these links stay unset.
                var reqDtlData = returnSoParam.ReqDtlDatas.FirstOrDefault(p => p.AsnDtlId == dtl.Id);
                if (reqDtlData != null)
                {
                    retDtlData.PoDtlId = reqDtlData.PoDtlId;
                    retDtlData.PoId = reqDtlData.PoId;
                    retDtlData.AsnDeliveryDetailId = reqDtlData.AsnDeliveryDetailId;
                }
                returnSoParam.ReturnSoDtlDatas.Add(retDtlData);
            });
        }

        /// <summary>
        /// Builds the return data straight from the receipt lines when delivery details are not
        /// used. The purchase order links come from each line itself.
        /// </summary>
        private void GetDtlReturnSoParam(Asn asn, EntityList<AsnDetail> asnDtlList, EntityList<AsnDisk> asnDisks, ReturnSoParam returnSoParam)
        {
            var POIds = asnDtlList.Where(p => p.PurchaseOrderDetailId.HasValue).Select(p => p.PurchaseOrderDetailId.Value).Distinct().ToList();
            var poDtlList = Service.Resolve<PurchaseOrderController>().GetPurchaseOrderDetailList(POIds);
            asnDtlList.ForEach(dtl =>
            {
                //验证采购订单是否存在未建单的退货数量
                var poDtl = poDtlList.FirstOrDefault(p => p.Id == dtl.PurchaseOrderDetailId);
                // A line with no matching purchase order line skips this limit check.
                if (poDtl != null && (dtl.UnQualifiedQty.GetValueOrDefault()) > poDtl.UnCreateReturnQty)
                    throw new ValidationException("不合格数:[{0}]超过采购订单明细的未建单可退货数:[{1}]，请手动退货".L10nFormat(dtl.UnQualifiedQty, poDtl.UnCreateReturnQty));

                var retDtlData = new ReturnSoDtlData();
                retDtlData.AsnDtlId = dtl.Id;
                retDtlData.LineNo = dtl.LineNo;
                retDtlData.ItemId = dtl.ItemId;
                retDtlData.LotCode = dtl.Lot;
                retDtlData.OrderNo = asn.No;
                retDtlData.ProjectNo = asn.ProjectNo;
                retDtlData.TaskNo = asn.TaskNo;
                retDtlData.ReturnQty = (dtl.UnQualifiedQty ?? 0);
                retDtlData.PoDtlId = dtl.PurchaseOrderDetailId;
                retDtlData.PoId = dtl.PurchaseOrderId;
                retDtlData.ItemExtProp = dtl.ItemExtProp;
                retDtlData.ItemExtPropName = dtl.ItemExtPropName;
                retDtlData.ItemPackageRuleId = dtl.ItemPackageRuleId;
                retDtlData.ItemPackageRuleDetailId = dtl.ItemPackageRuleDetailId;
                retDtlData.SampleDestructQty = dtl.SampleDestructQty;
                retDtlData.SourceKey = dtl.SourceKey;
                //LPN
                if (dtl.IsEncodingDisk)
                {
                    asnDisks.Where(t => t.AsnDetailId == dtl.Id && (t.ReceiveQty ?? 0) > 0)
                       .ForEach(p =>
                       {
                           retDtlData.Lpns.Add(new ReturnLpnData()
                           {
                               Lpn = p.Lpn,
                               RecQty = p.ReceiveQty ?? 0,
                               LocId = p.AdviseStorageLocationId ?? 0
                           });
                       });
                }
                else
                {
                    var lpn = "*";
                    if (dtl.Lpn.IsNotEmpty())
                        lpn = dtl.Lpn;
                    retDtlData.Lpns.Add(new ReturnLpnData()
                    {
                        Lpn = lpn,
                        RecQty = (dtl.UnQualifiedQty ?? 0),
                        LocId = dtl.ReceiveStorageLocationId
                    });
                }

                returnSoParam.ReturnSoDtlDatas.Add(retDtlData);
            });
        }

        /// <summary>
        /// 入库单明细退货
        /// </summary>
        /// <param name="asnId"></param>
        /// <param name="asnDetailIdList"></param>
        /// <param name="reasonId"></param>
        public virtual void ReturnAsnDetail(double asnId, List<double> asnDetailIdList, double reasonId)
        {
            var asn = RF.GetById<Asn>(asnId);
            // Only purchase, consignment and VMI receipts can be returned to a supplier.
            if (asn.OrderType != OrderType.PurAsn && asn.OrderType != OrderType.ConsignAsn && asn.OrderType != OrderType.VMIAsn)
                throw new ValidationException("单据类型不是采购入库，客供入库，VMI入库的，不能进行退货操作".L10N());

            var asnDetailList = Service.Resolve<AsnService>().GetAsnDetailList(asnDetailIdList);

            // A purchase receipt must be returned whole: the number of selected lines must equal
            // the number of lines with an unqualified quantity above 0.
            if (asn.OrderType == OrderType.PurAsn
                && asn.AsnDetailList.Where(p => p.UnQualifiedQty > 0).Count() != asnDetailList.Count())
            {
                throw new ValidationException("单据类型为采购入库，必须进行整单退货操作".L10N());
            }


            var noList = new List<string> { asn.No };
            var lineNoList = asnDetailList.Select(p => p.LineNo).Distinct().ToList();
            // Blocks a second return when a supplier return order already exists for this receipt
            // number and any of these line numbers.
            var isHasOrderNoData = Service.Resolve<IShippingOrder>().GetIsHasOrderNoData(noList, lineNoList);
            if (isHasOrderNoData)
                throw new ValidationException("已存在供应商退货单，禁止重复退货".L10N());

            
            var returnSoParam = new ReturnSoParam();

            returnSoParam.WarehouseId = asn.WarehouseId;
            returnSoParam.StorerCode = asn.ShipperCode;
            returnSoParam.SupplierId = asn.SupplierId;
            returnSoParam.CustomerId = asn.CustomerId;
            returnSoParam.ReasonId = reasonId;
            List<double> retSoIds = new List<double>();
            // The delivery detail updates and the return order creation either all commit or all
            // roll back together.
            using (var scope = DbAccesserFactory.TransactionScope("WMS",
                                                               System.Data.IsolationLevel.Unspecified))
            {
                DB.Update<AsnDetail>().Where(p => asnDetailIdList.Contains(p.Id)).Execute();
                var dr = (Service.Resolve<AsnService>().GetAsnDisk(asnDetailIdList, null));
                // The choice of builder depends on whether the receipt tracks delivery details.
                if (asn.IsEnableDelivery)
                {
                    GetDeliveryReturnSoParam(asn, asnDetailList, dr, returnSoParam);
                }
                else
                {
                    GetDtlReturnSoParam(asn, asnDetailList, dr, returnSoParam);
                }

                retSoIds.AddRange(Service.Resolve<IShippingOrder>().CreateReturnSoByAsn(returnSoParam));
                scope.Complete();
            }

            // Runs only after the scope has completed, so confirmation happens outside the
            // transaction and only for orders whose creation committed.
            Service.Resolve<IShippingOrder>().ConfirmAssignShippingOrderDetail(retSoIds);

        }
    }



}
