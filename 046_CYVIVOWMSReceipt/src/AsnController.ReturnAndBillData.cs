/*
 * Returns goods from a receipt notice (ASN) to the supplier, and fills in a new receipt header and
 * its lines for a transaction work receipt. ReturnAsn checks the order type and inspection
 * results, then keeps only the unqualified lines that the shipping service still accepts for
 * return. Inside one WMS transaction it builds a return request, choosing a builder by the
 * delivery flag, and creates return shipping orders. It confirms their assignment after the
 * transaction commits. CreateAsnData and SetAsnDetailData mark the header and lines as released,
 * inspected and already put away.
 */
using Newtonsoft.Json;
using CYVIVO.Common;
using CYVIVO.Core;
using CYVIVO.Core.Enums;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.Shipment;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Transactions;
using CYVIVO.ManagedProperty;
using CYVIVO.Packages;
using CYVIVO.PO;
using CYVIVO.Rbac;
using CYVIVO.WMS.Inspections;
using CYVIVO.WMS.Receipt.Models;
using CYVIVO.WMS.Receipt.Trans;
using CYVIVO.WMS.Shipment.Trans;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>Asn 控制器</summary>
    public partial class AsnController : DomainController
    {
        public virtual void ReturnAsn(double asnId, double reasonId)
        {
            var asn = RF.GetById<Asn>(asnId);

            // Only PO, OutsourcePO and VMI_Receipt orders can be returned; any other type throws
            // before anything is written.
            if (asn.OrderType != OrderType.PO && asn.OrderType != OrderType.OutsourcePO && asn.OrderType != OrderType.VMI_Receipt)
                throw new ValidationException("单据类型不是采购入库，客供入库，VMI入库的，不能进行退货操作".L10N());

            // This check applies only to PO orders. All() is true on an empty detail list, so a PO
            // ASN with no lines is also rejected.
            if (asn.OrderType == OrderType.PO && asn.AsnDetailList.All(p => p.InspectionResult.GetValueOrDefault() == InspectionResult.Qualify))
            { throw new ValidationException("当前收料通知单已全部合格上架，不存在来料不良！".L10N()); }

            // Candidate lines have an unqualified quantity above zero. A gift line is kept only
            // when it is linked to a purchase order detail.
            var asnDetails = asn.AsnDetailList.Where(p => p.UnQualifiedQty > 0 && (!p.IsGift || p.PurchaseOrderDetailId != null)).AsEntityList();

            var asnDetailIdList = asnDetails.Select(p => p.Id).ToList();
            var asnList = new List<string> { asn.No };
            var LineNoList = asnDetails.Select(p => p.LineNo).Distinct().ToList();
            // The shipping service returns the candidate line numbers it still allows. An empty
            // result is treated as a duplicate return and throws.
            var CanLineNos = AppRuntime.Service.Resolve<IShippingOrder>().GetCheckOrderNoData(asn.No, LineNoList);
            if (CanLineNos.Count <= 0)
            {
                throw new ValidationException("已存在供应商退货单，禁止重复退货".L10N());
            }
            asnDetails = asnDetails.Where(TempN => CanLineNos.Contains(TempN.LineNo)).AsEntityList();
            asnDetailIdList = asnDetails.Select(p => p.Id).ToList();
            var requestParam = new ReturnSoParam { WarehouseId = asn.WarehouseId, StorerCode = asn.ShipperCode, SupplierId = asn.SupplierId, CustomerId = asn.CustomerId, ReasonId = reasonId };
            var soIdList = new List<double>();
            // The detail update, disk lookup, request building and return order creation share one
            // transaction. If any step throws before Complete, disposing the scope discards them
            // all.
            using (var block = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                DB.Update<AsnDetail>()
                    .Where(p => asnDetailIdList.Contains(p.Id))
                    .Execute();
                var delAsnDisks = AppRuntime.Service.Resolve<AsnService>().GetAsnDisk(asnDetailIdList);
                //行上装箱时
                if (asn.IsEnableDelivery)
                {
                    // requestParam is never reassigned, so whichever builder runs must fill it in
                    // place before CreateReturnSoByAsn reads it.
                    GetDeliveryReturnSoParam(asn, asnDetails, delAsnDisks, requestParam);
                }
                else
                {
                    GetDtlReturnSoParam(asn, asnDetails, delAsnDisks, requestParam);
                }
                soIdList.AddRange(AppRuntime.Service.Resolve<IShippingOrder>().CreateReturnSoByAsn(requestParam));
                //提交事务
                block.Complete();
            }
            // Confirmation runs after the commit and outside the transaction, so a failure here
            // leaves the return orders already created.
            AppRuntime.Service.Resolve<IShippingOrder>().ConfirmAssignShippingOrderDetail(soIdList);
        }

        private void CreateAsnData(Asn asn, AsnCreateData p)
        {
            // The id is generated first because SetAsnDetailData links each line through asn.Id.
            asn.GenerateId();
            asn.AsnSource = p.AsnSource;
            asn.DeliveryDate = DateTime.Now;
            asn.EnterpriseId = p.EnterpriseId;
            asn.IsBlind = true;
            asn.IsRelease = true;
            asn.OrderType = OrderType.TransactionWorkReceipt;
            asn.PrepareState = GoodsPrepareState.Delivered;
            asn.PriorityType = Common.PriorityType.Normal;
            asn.ReleaseDate = DateTime.Now;
            asn.ReleaserId = AppRuntime.IdentityId;
            asn.ShipmentDate = DateTime.Now;
            asn.TransactionId = p.TransactionId;
            asn.WarehouseId = p.WarehouseId;
            asn.AsnState = AsnState.Grounding;
            asn.ShipperCode = "*";
            asn.ShipperName = "*";
            // The number is derived from OrderType, so OrderType must be assigned before this
            // call.
            asn.No = AppRuntime.Service.Resolve<AsnService>().GetAsnNo(asn.OrderType);
        }

        private void SetAsnDetailData(Asn asn, AsnDetail asnDtl, CreateAsnDataParam bill, AsnDtlDataParam p, ItemPackageRuleDetail itemPackDetail, Dictionary<String, Lot> lotDicts)
        {
            asnDtl.OrderNo = bill.No;
            asnDtl.ReceiveStorageLocationId = p.LocationId;
            asnDtl.ItemId = p.ItemId;
            asnDtl.ItemPackageRuleId = itemPackDetail.ItemPackageRuleId;
            asnDtl.ItemPackQty = itemPackDetail.Qty;
            asnDtl.ItemPackageRuleDetailId = itemPackDetail.Id;
            // Expected, actual, qualified and grounded quantities all equal p.Qty, with zero
            // unqualified and ungrounded. This makes the line count as fully received and put
            // away.
            asnDtl.ExpectQty = p.Qty;
            asnDtl.ActualQty = p.Qty;
            asnDtl.AsnState = AsnState.Grounding;
            asnDtl.Lpn = p.Lpn;
            asnDtl.ItemExtProp = p.ItemExtProp;
            asnDtl.ItemExtPropName = p.ItemExtPropName;
            asnDtl.AsnId = asn.Id;
            asnDtl.Asn = asn;

            //送货单相关信息
            asnDtl.QuaInspectionState = QuaInspectionState.NotRequired;
            asnDtl.InspectionResult = InspectionResult.Qualify;
            asnDtl.QualifiedQty = p.Qty;
            asnDtl.UnQualifiedQty = 0;
            asnDtl.GroundingQty = p.Qty;
            asnDtl.UnGroundingQty = 0;
            asnDtl.CollectById = AppRuntime.IdentityId;
            asnDtl.GroudingStorageLocationId = p.LocationId;

            //Lot信息
            asnDtl.Lot = p.SourceLotCode;
            Lot lot;
            // Lot attributes are copied only when the source lot code is found in lotDicts and is
            // not "LotDefault"; otherwise only the lot code is set. A null SourceLotCode makes the
            // Dictionary lookup throw.
            if (lotDicts.TryGetValue(p.SourceLotCode, out lot) && lot.Code != "LotDefault")
            {
                asnDtl.LotAtt01 = lot.LotAtt01;
                asnDtl.LotAtt02 = lot.LotAtt02;
                // LotAtt03 is stored in CollectDate, not in a LotAtt03 field.
                asnDtl.CollectDate = lot.LotAtt03;
                asnDtl.LotAtt04 = lot.LotAtt04;
                asnDtl.LotAtt05 = lot.LotAtt05;
                asnDtl.LotAtt06 = lot.LotAtt06;
                asnDtl.LotAtt06 = lot.LotAtt06;
                asnDtl.LotAtt07 = lot.LotAtt07;
                asnDtl.LotAtt08 = lot.LotAtt08;
                asnDtl.LotAtt09 = lot.LotAtt09;
                asnDtl.LotAtt10 = lot.LotAtt10;
                asnDtl.LotAtt11 = lot.LotAtt11;
                asnDtl.LotAtt12 = lot.LotAtt12;
            }
        }
    }
}
