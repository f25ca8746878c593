/*
 * Supports building ASN receipts from purchase orders. One method reads outsourced requisition
 * rows from the ERP for a purchase order number. A second method checks a purchase order line
 * against those rows and throws a ValidationException when too little material has been picked. A
 * private helper appends a new ASN detail, built from a purchase order line, to an Asn. The list
 * returned by GetSubReqOrderParams has the type the kitting check takes as erpList, and the helper
 * only changes the Asn's detail list in memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using static System.StringExtension;
using Newtonsoft.Json;
using CYVIVO.Core.Enums;
using CYVIVO.CSM.Customers;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Items;
using CYVIVO.PO.PurchaseOrders;
using CYVIVO.Resources.Enterprises;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Configs;
using CYVIVO.WMS.Shipment;
using CYVIVO.Warehouses;
using System.Data;
using CYVIVO.Rbac;
using CYVIVO.Common.Configs;
using CYVIVO.EventMessages.ErpUpdaLoad;
using System.Data.SqlClient;
using CYVIVO.Core;

namespace CYVIVO.WMS.Receipt
{
    public partial class AsnController
    {





        /// <summary>
        /// 委外齐套逻辑获取领料单
        /// </summary>
        /// <param name="poNo"></param>
        /// <returns></returns>
        public virtual List<EventMessages.ErpUpdaLoad.Data.ShippingOrderParams.SubReqOrderParam> GetSubReqOrderParams(string poNo)
        {
            EventMessages.ErpUpdaLoad.Data.ShippingOrderParams.SubReqOrderParam erpParams = new EventMessages.ErpUpdaLoad.Data.ShippingOrderParams.SubReqOrderParam();
            // The purchase order number is put into a quoted filter clause for the SUB_SUBREQORDER
            // source, with each apostrophe doubled so that it stays inside the literal. The empty
            // erpParams instance is passed along as the parameter template.
            return AppRuntime.Service.Resolve<IErpUpload>().GetErpParamList<EventMessages.ErpUpdaLoad.Data.ShippingOrderParams.SubReqOrderParam>("SUB_SUBREQORDER", L10nFormat("and FPurOrderNo = '{0}'", poNo?.Replace("'", "''")), erpParams);
        }

        /// <summary>
        /// 委外齐套逻辑判断
        /// </summary>
        /// <param name="poDtl"></param>
        /// <param name="erpList"></param>
        /// <param name="qty"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        public virtual void ValidationPoDtlKitting(CYVIVO.PO.PurchaseOrders.PurchaseOrderDetail poDtl, List<EventMessages.ErpUpdaLoad.Data.ShippingOrderParams.SubReqOrderParam> erpList,
            decimal qty, OperationNode node)
        {
            // The available quantity starts as RejectedQty minus DeliveredQty minus ReceiveQty, so
            // it can start below zero before any ERP picks are added.
            decimal pick = poDtl.RejectedQty - poDtl.DeliveredQty - poDtl.ReceiveQty;
            if (erpList != null && erpList.Count > 0)
            {
                var items = erpList.Where(p => p.FMaterialId__FNumber == poDtl.Item.Code && p.FPurOrderEntrySeq == poDtl.LineNo).ToList();
                foreach (var item in items)
                {
                    decimal d;
                    // TryParse leaves d at 0 when FPickMtlQty is null or not a number, so such a
                    // row adds nothing to pick.
                    decimal.TryParse(item.FPickMtlQty, out d);
                    pick += d;
                }
            }

            // Example: with Rejected 0, Delivered 10 and Receive 0, pick starts at -10. ERP picks
            // of 30 and "abc" raise it to 20. Creating an ASN for 25 then throws, but any other
            // node passes because pick is not below zero.
            if (node == OperationNode.CreatePurAsn)
            {
                if (pick < qty)
                {
                    throw new ValidationException(L10nFormat("当前物料{0}委外领料不齐套({1})不允许{2}，请联系采购员！",
                poDtl.Item.Code, pick, node.ToLabel()));
                }
            }
            else
            {
                // For nodes other than CreatePurAsn, the requested qty is not compared; only a
                // negative balance is rejected.
                if (pick < 0)
                {
                    throw new ValidationException(L10nFormat("当前物料{0}委外领料不齐套({1})不允许{2}，请联系采购员！",
                poDtl.Item.Code, pick, node.ToLabel()));
                }
            }
        }



        /// <summary>
        /// Po创建Asn单明细数据
        /// </summary>
        /// <param name="poDtl"></param>
        /// <param name="poCreateAsnData"></param>       
        private void PoCreateAsnDetail(Asn asn, PurchaseOrderDetail poDtl, CreateAsnDataDetail poCreateAsnData, double locId, decimal qty, bool isIqc)
        {
            decimal? AllowMoreQty = 0;
            // AllowMoreQty records only the amount above the undelivered quantity and stays 0
            // otherwise. For example, qty 120 against 100 undelivered gives 20.
            if (qty > poDtl.UnDeliveredQty)
            {
                AllowMoreQty = qty - poDtl.UnDeliveredQty;
            }
            // The new line number is the largest existing LineNo plus one, or "1" when the list is
            // empty. int.Parse throws if any existing LineNo is not an integer. PurchaseExpectQty
            // converts the quantity to purchase units, for example 12 / 1000 = 0.012, rounded to 5
            // decimals. A ConvertFigre of zero throws on division.
            var asnDtl = new AsnDetail()
            {

                ItemId = poDtl.ItemId,
                ItemExtProp = poCreateAsnData.ItemExtProp,
                ItemExtPropName = poCreateAsnData.ItemExtPropName,
                PurchaseOrderDetailId = poDtl.Id,
                ConvertFigre = poDtl.ConvertFigre,
                Numerator = poDtl.Numerator,
                Denominator = poDtl.Denominator,
                PurchaseOrderId = poDtl.PurchaseOrderId,
                ExpectQty = qty,

                CollectDate = poCreateAsnData.CollectDate,

                //批次
                LotAtt01 = poCreateAsnData.ProductDate,//produceDate
                LotAtt02 = poCreateAsnData.InvDate,//invDate
                LotAtt04 = poCreateAsnData.ProductBatch,//产品批次号
                LotAtt05 = poCreateAsnData.LotAtt05,//质量等级
                LotAtt06 = poCreateAsnData.LotAtt06,
                LotAtt07 = poCreateAsnData.LotAtt07,
                LotAtt08 = poCreateAsnData.LotAtt08,
                LotAtt09 = poCreateAsnData.LotAtt09,
                LotAtt10 = poCreateAsnData.LotAtt10,
                LotAtt11 = poCreateAsnData.LotAtt11,
                LotAtt12 = poCreateAsnData.LotAtt12,

                ReceiveStorageLocationId = locId,


                Lot = "Lot",
                Lpn = "*",
                AsnState = AsnState.Save,
                IsNeedIqc = isIqc,
                ItemPackageRuleId = poCreateAsnData.ItemPackageRuleId,
                ItemPackageRuleDetailId = poCreateAsnData.ItemPackageRuleDetailId,
                ItemPackQty = (decimal)poCreateAsnData.ItemPackQty,
                //行号
                LineNo = asn.AsnDetailList.Any() ? (asn.AsnDetailList.Max(p => int.Parse(p.LineNo)) + 1).ToString() : "1",
                //采购单位数量
                PurchaseExpectQty = Math.Round(qty / poDtl.ConvertFigre, 5),
                OrderNo = poDtl.PurchaseOrderNo,
                OrderLineNo = poDtl.LineNo,
                AllowMoreQty = AllowMoreQty,
            };
            // The detail is only added to the in-memory list, and the line-number calculation
            // reads this same list. Adding several details in a row therefore gives them
            // consecutive numbers.
            asn.AsnDetailList.Add(asnDtl);
        }
    }
}
