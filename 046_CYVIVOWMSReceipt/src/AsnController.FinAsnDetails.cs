/*
 * Lists a receipt's finished detail lines and flags those that already have serial records. It
 * also returns selected receipt detail lines to the supplier by creating return shipping orders.
 * GetFinAsnDetails loads the receipt's details and serial rows, groups the serials by detail id
 * and marks the matching lines. ReturnAsnDetail checks the order type, the whole-order rule for
 * purchase receipts and whether a return order already exists. Inside a WMS transaction it fills
 * the return parameter and creates the return orders, then confirms their assignment after commit.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Core.Enums;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.Common;
using CYVIVO.EventMessages.Shipment;
using CYVIVO.EventMessages.WMS;
using CYVIVO.PO.PurchaseOrders;
using CYVIVO.RBAC;
using CYVIVO.Services;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Configs;
using CYVIVO.WMS.Receipt.Configs;
using CYVIVO.WMS.Shipment;
using CYVIVO.WMS.Warehouses;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CYVIVO.WMS.Receipt
{
    public partial class AsnController : DomainController
    {
        /// <summary>
        /// Returns all detail lines of the receipt. IsCreateSn is set only on lines whose Id
        /// appears as an AsnDetailId among the receipt's serial rows.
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

            // Grouping gives one lookup entry per detail id, so marking a line is a dictionary
            // probe. For example, serial rows with detail ids 5, 5 and 7 yield the keys 5 and 7.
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
            // The total count equals the number of lines returned, because the whole list is
            // loaded at once.
            rst.SetTotalCount(rst.Count());
            return rst;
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
            // Only the PurAsn, ConsignAsn and VMIAsn order types pass this check.
            if (asn.OrderType != OrderType.PurAsn && asn.OrderType != OrderType.ConsignAsn && asn.OrderType != OrderType.VMIAsn)
                throw new ValidationException("单据类型不是采购入库，客供入库，VMI入库的，不能进行退货操作".L10N());

            var asnDetailList = Service.Resolve<AsnService>().GetAsnDetailList(asnDetailIdList);

            // For PurAsn the selection must match the receipt lines with UnQualifiedQty above
            // zero. For example, three such lines with two selected throws.
            if (asn.OrderType == OrderType.PurAsn
                && asn.AsnDetailList.Where(p => p.UnQualifiedQty > 0).Count() != asnDetailList.Count())
            {
                throw new ValidationException("单据类型为采购入库，必须进行整单退货操作".L10N());
            }


            var noList = new List<string> { asn.No };
            var lineNoList = asnDetailList.Select(p => p.LineNo).Distinct().ToList();
            // Looks up the receipt number and the distinct selected line numbers so that lines
            // already covered by a return order cannot be returned again.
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
            // The steps inside this scope commit together. If any of them throws, scope.Complete
            // is skipped and the transaction is not committed.
            using (var scope = DbAccesserFactory.TransactionScope("WMS",
                                                               System.Data.IsolationLevel.Unspecified))
            {
                DB.Update<AsnDetail>().Where(p => asnDetailIdList.Contains(p.Id)).Execute();
                var dr = (Service.Resolve<AsnService>().GetAsnDisk(asnDetailIdList, null));
                // Delivery-enabled receipts fill returnSoParam through GetDeliveryReturnSoParam,
                // and others through GetDtlReturnSoParam. Both paths receive the same dr result.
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

            // Assignment confirmation runs outside the transaction, after the return orders have
            // been committed.
            Service.Resolve<IShippingOrder>().ConfirmAssignShippingOrderDetail(retSoIds);

        }
    }



}
