/*
 * Builds purchase-type receipt notices (ASN) from purchase order data. SetAsnData creates the
 * header from the request and the first PO detail. PoCreateAsnDetail is then called once per line:
 * it appends an AsnDetail to asn.AsnDetailList and, when batch tracking applies, saves a
 * supplier-lot relation. Line numbers are derived from lines already in the list, so calls build
 * on one another. Two public helpers reset shipper placeholders and read the ERP warehouse name
 * linked to a finance ASN detail.
 */
using IdentityModel;
using IronPython.Modules;
using Microsoft.Extensions.Configuration;
using CYVIVO.Commom.Entities;
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.EventMessages.WMS;
using CYVIVO.EventMessages.WMS.Receipt;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Piles;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Items;
using CYVIVO.Logging;
using CYVIVO.MES.TaskManagement;
using CYVIVO.PO.PurchaseOrders;
using CYVIVO.Rbac;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Shipment;
using CYVIVO.Warehouses;
using CYVIVO.Instances;
using CYVIVO.Domain.Validation;
using CYVIVO.ShipPlan;
using CYVIVO.Equipments;
using Newtonsoft.Json;
using CYVIVO.QMS;
using CYVIVO.Util;
using CYVIVO.Resources;
using CYVIVO.ProductIntfc;
using CYVIVO.LES;
using CYVIVO.Core.Lib.Extent;
using OrderType = CYVIVO.Core.Enums.OrderType;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 收货通知单的功能类
    /// </summary>
    public partial class AsnController : DomainController, IAsnService
    {
        #region 服务(PC端) 私有方法
        /// <summary>
        /// 设置Asn单的数据
        /// </summary>
        /// <returns></returns>
        private Asn SetAsnData(CreateAsnData createAsnData, PurchaseOrderDetail poDtlFirst)
        {
            var asn = new Asn
            {
                IsEnableDelivery = createAsnData.IsEnableDelivery   //送货起用后判断是否单据维度下发
            };
            asn.OrderType = OrderType.Purchase;
            // The number is generated per order type, so OrderType must be assigned before this
            // call.
            asn.No = Service.Resolve<AsnService>().GetAsnNo(asn.OrderType);
            asn.AsnState = AsnState.Save;
            asn.SupplierId = createAsnData.SupplierId;
            // "*" is the default shipper; the consignment branch below overwrites it with the
            // linked customer.
            asn.ShipperCode = "*";
            asn.ShipperName = "*";
            asn.TransactionId = createAsnData.TransactionId;
            asn.WarehouseId = createAsnData.WarehouseId;
            asn.EquipAccountId = createAsnData.EquipAccountId;
            // The shipper is decided by the first PO detail's PsType only. For consignment, the
            // supplier must be linked to a Shipper-type customer, or a ValidationException stops
            // the creation.
            if (poDtlFirst.PsType == PsType.Consignment)
            {
                var customer = Service.Resolve<CustomerController>().GetCustomerData(CustomerType.Shipper, createAsnData.SupplierId);
                if (customer == null)
                {
                    throw new ValidationException("寄售类型的明细，供应商必须关联有货主".L10N());
                }
                asn.ShipperId = customer.Id;
                asn.ShipperCode = customer.Code;
                asn.ShipperName = customer.Name;
            }
            else
            {
                // Task and project numbers get the "*" placeholder only in this non-consignment
                // branch.
                asn.ShipperCode = "*";
                asn.ShipperName = "*";
                asn.TaskNo = "*";
                asn.ProjectNo = "*";
            }
            // Requests flagged IsPt are sourced as Spc; all others are sourced as Pc.
            asn.AsnSource = createAsnData.IsPt ? AsnSource.Spc : AsnSource.Pc;
            asn.DeliveryDate = DateTime.Now;
            asn.PriorityType = PriorityType.Normal;
            asn.PrepareState = GoodsPrepareState.Save;

            return asn;
        }
        /// <summary>
        /// 创建Asn明细
        /// </summary>
        private void PoCreateAsnDetail(Asn asn, PurchaseOrderDetail poDtl, CreateAsnDataDetail poCreateAsnData, double locId, decimal qty, bool isIqc, CreateAsnData createAsnData, bool enableSupplierBatch)
        {
            //如果数量大于剩余量则补收
            decimal allowMoreQty = 0.ToDecimal();
            // The excess over the undelivered quantity becomes AllowMoreQty. For example, qty 120
            // against 100 undelivered gives 20; qty at or below 100 leaves 0.
            if (qty > poDtl.UnDeliveredQty)
            {
                allowMoreQty = qty - poDtl.UnDeliveredQty;
            }
            // LineNo is the largest existing LineNo plus one, so lines "1" and "3" lead to "4".
            // This needs every existing LineNo to be numeric, or int.Parse throws.
            // PurchaseExpectQty converts back to purchase units, rounded to five decimals; for
            // example, 10 / 3 gives 3.33333.
            var asnDetail = new AsnDetail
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
                LotAtt01 = poCreateAsnData.ProductDate,
                LotAtt02 = poCreateAsnData.InvDate,
                LotAtt04 = poCreateAsnData.ProductBatch,
                LotAtt05 = poCreateAsnData.LotAtt05,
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
                ItemPackQty = poCreateAsnData.ItemPackQty,
                LineNo = asn.AsnDetailList.Any() ? (asn.AsnDetailList.Max(p => int.Parse(p.LineNo)) + 1).ToString() : "1",
                PurchaseExpectQty = Math.Round((qty / poDtl.ConvertFigre), 5),
                OrderNo = poDtl.PurchaseOrderNo,
                OrderLineNo = poDtl.LineNo,
                AllowMoreQty = allowMoreQty,
                FileVersion = poDtl.FileVersion
            };
            // Supplier batch data is kept when the switch is on or the item is registered.
            // SupplierProdTime must then have a value, because .Value throws on null.
            if (enableSupplierBatch || poDtl.Item.IsRegister)
            {
                asnDetail.SupplierProdBatch = poCreateAsnData.SupplierProdBatch;
                asnDetail.SupplierProdTime = poCreateAsnData.SupplierProdTime;
                // The lot is looked up by the literal code "Lot" assigned above. When no lot
                // matches, LotId falls back to 0.
                var lot = this.Query<Lot>().Where(t => t.Code == asnDetail.Lot).Select(t => new { t.Id }).FirstOrDefault();
                var supplierLotRelation = new SupplierLotRelation()
                {
                    LotId = lot?.Id ?? 0,
                    AsnNo = asn.No,
                    AsnDeliveryId = 0,
                    AsnDeliveryLineNo = "",
                    ItemId = asnDetail.ItemId,
                    SupplierProdBatch = asnDetail.SupplierProdBatch,
                    SupplierProdTime = asnDetail.SupplierProdTime.Value,
                    Udi = poCreateAsnData.Udi,
                    IsRegister = poDtl.Item.IsRegister,
                    FEvtatroZczh1 = poDtl.Item.FEvtatroZczh1,
                    FEvtatroZczyxqx = poDtl.Item.FEvtatroZczyxqx,
                    FEvtatroYxqx = poDtl.Item.FEvtatroYxqx
                };
                // The relation is saved here at once, on its own, before the ASN itself is stored;
                // it is keyed by the ASN number.
                supplierLotRelation.Save();
            }
            // Appending here lets the next call's LineNo calculation see this line.
            asn.AsnDetailList.Add(asnDetail);
        }

        #endregion

        #region 服务(PC端)
        public virtual void SetShipperData(Asn asn, bool isPsType)
        {
            // Only a non-PsType ASN is reset to "*" placeholders; otherwise the existing shipper
            // values stay.
            if (!isPsType)
            {
                asn.ShipperCode = "*";
                asn.ShipperName = "*";
            }
        }

        /// <summary>
        /// 获取ASN详细的功能类型
        /// </summary>
        /// <param name="asnDtlId"></param>
        /// <returns></returns>
        public virtual string GetAsnDtlFun(double asnDtlId)
        {
            // Joins the ERP warehouse to the finance ASN detail through ToErpWarehouseId and takes
            // the first match. A match must exist, because the next line reads wh.Name.
            var wh = DB.Query<ErpWarehouse>().Join<FinAsnDetail>((wa, asnDtl) => asnDtl.ToErpWarehouseId == wa.Id && asnDtl.Id == asnDtlId).FirstOrDefault();
            var funCode = wh.Name;

            // The warehouse name itself is returned as the function code.
            return funCode;
        }

        #endregion
    }
}
