using IdentityModel;
using IronPython.Modules;
using Microsoft.Extensions.Configuration;
using CYVIVO.Commom.Entities;
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.Dock;
using CYVIVO.EventMessages.WMS;
using CYVIVO.EventMessages.WMS.Receipt;
using CYVIVO.ERPInterface.Request.iqc;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Inspection;
using CYVIVO.Inventory.Inspection.InventoryCorrection;
using CYVIVO.Inventory.Inspection.IQCInspection;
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
using CYVIVO.WMS.Shipment.Requests;
using CYVIVO.Warehouses;
using CYVIVO.Instances;
using CYVIVO.Domain.Validation;
using CYVIVO.ShipPlan;
using CYVIVO.Equipments;
using Newtonsoft.Json;
using CYVIVO.QMS;
using CYVIVO.Inventory.Inspection.QcSchemes;
using CYVIVO.Util;
using CYVIVO.Resources;
using CYVIVO.ProductIntfc;
using CYVIVO.ERPInterface.Request.QCInspection;
using CYVIVO.LES;
using CYVIVO.DataSync.Contracts.Entities;
using CYVIVO.Inventory.BusinessServices;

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
            // The header takes its type, supplier and shipper from the request and the first
            // purchase detail. The number is drawn from the Purchase order type before any other
            // field is set.
            var asn = new Asn
            {
                IsEnableDelivery = createAsnData.IsEnableDelivery   //送货起用后判断是否单据维度下发
            };
            asn.OrderType = OrderType.Purchase;
            asn.No = Service.Resolve<AsnService>().GetAsnNo(asn.OrderType);
            asn.AsnState = AsnState.Save;
            asn.SupplierId = createAsnData.SupplierId;
            asn.ShipperCode = "*";
            asn.ShipperName = "*";
            asn.TransactionId = createAsnData.TransactionId;
            asn.WarehouseId = createAsnData.WarehouseId;
            asn.EquipAccountId = createAsnData.EquipAccountId;
            // Consignment lines take their shipper from the customer linked to the supplier, and
            // fail if none is linked. Other lines keep the "*" placeholders.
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
                asn.ShipperCode = "*";
                asn.ShipperName = "*";
                asn.TaskNo = "*";
                asn.ProjectNo = "*";
            }
            // IsPt marks the notice as coming from the Spc source instead of Pc.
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
            // Any quantity above what is still open is recorded as over-receipt. For example, qty
            // 120 against UnDeliveredQty 100 gives AllowMoreQty 20. When qty is at or below the
            // open quantity, the value stays 0.
            if (qty > poDtl.UnDeliveredQty)
            {
                allowMoreQty = qty - poDtl.UnDeliveredQty;
            }
            // LineNo continues one past the highest numeric line already on the notice, or starts
            // at "1" when the list is empty. PurchaseExpectQty converts to the purchase unit and
            // rounds to 5 places, so qty 10 with ConvertFigre 3 gives 3.33333.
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
            // Supplier batch data is kept for registered items even when supplier batches are not
            // enabled. SupplierProdTime must be set here, because .Value throws
            // InvalidOperationException when it is null. The relation is saved at this point,
            // before the detail is added to the notice.
            if (enableSupplierBatch || poDtl.Item.IsRegister)
            {
                asnDetail.SupplierProdBatch = poCreateAsnData.SupplierProdBatch;
                asnDetail.SupplierProdTime = poCreateAsnData.SupplierProdTime;
                // The lookup uses the fixed lot code "Lot" that was assigned above. LotId falls
                // back to 0 when no such lot exists.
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
                supplierLotRelation.Save();
            }
            asn.AsnDetailList.Add(asnDetail);
        }
        /// <summary>
        /// 验证采购明细是否符合要求
        /// </summary>
        private void ValidatePoDtls(EntityList<PurchaseOrderDetail> poDtls, List<CreateAsnDataDetail> details, double whid)
        {
            if (poDtls.Count == 0)
                throw new ValidationException("采购明细不存在".L10N());
            var poDtlFirst = poDtls.FirstOrDefault();
            // The header is built from the first detail only, so every selected detail must share
            // its PsType.
            if (poDtls.Any(f => f.PsType != poDtlFirst.PsType))
                throw new ValidationException("选中的明细项目类型不一致".L10N());
            //分类标记必填
            if (poDtls.Any(p => !p.ClassifySign.HasValue))
            {
                var sds = poDtls.Where(p => !p.ClassifySign.HasValue).ToList();
                var lineNos = sds.Select(p => "[行号" + p.LineNo + "物料" + p.ItemCode + "]");
                throw new ValidationException("请先维护{0}对应的分类标记！".L10nFormat(string.Join(",", lineNos)));
            }

            if (poDtls.Any(f => f.ClassifySign != poDtlFirst.ClassifySign))
                throw new ValidationException("请选择相同分类标记的物料！".L10N());

            var wh = Warehouse.Get(whid);
            //分类标记是成品的，只能放在成品仓
            if (poDtlFirst.ClassifySign == ClassifySign.Manufacture && wh.Name != "成品仓")
                throw new ValidationException("请选择仓库为成品仓！".L10N());
            if (poDtlFirst.ClassifySign == ClassifySign.Materials && wh.Name != "原材料仓")
                throw new ValidationException("请选择仓库为原材料仓！".L10N());
            if (poDtlFirst.ClassifySign == ClassifySign.LineSide && wh.Name != "线边仓")
                throw new ValidationException("请选择仓库为线边仓！".L10N());

            var allowOutQtyDatas = new List<AllowOutQtyData>();
            // Every purchase detail must have a matching requested line. The loop below checks the
            // reverse, so each side must cover the other.
            foreach (var item in poDtls)
            {
                var dtl = details.FirstOrDefault(x => x.PoDtlId == item.Id);
                if (dtl == null)
                {
                    throw new ValidationException("采购明细与所选明细不一致".L10N());
                }
                allowOutQtyDatas.Add(new AllowOutQtyData
                {
                    SourceId = item.Id,
                    Qty = item.Quantity,
                    ItemId = item.ItemId
                });
            }
            var IsCanOver = Service.Resolve<PurchaseOrderController>().GetIsControlCount();
            details.ForEach(p =>
            {
                var dtl = poDtls.FirstOrDefault(a => a.Id == p.PoDtlId);
                var allowOutQty = allowOutQtyDatas.FirstOrDefault(a => a.SourceId == p.PoDtlId);
                if (dtl == null)
                {
                    throw new ValidationException("采购明细与所选明细不一致".L10N());
                }
                // A line with nothing left open is rejected whether or not over-receipt is
                // allowed.
                if (dtl.UnDeliveredQty == 0)
                {
                    throw new ValidationException("采购明细未建单未收数为0，无法创建ASN单据".L10N());
                }
                // With quantity control on, the ceiling is open quantity plus the allowed
                // over-receipt. For example, UnDeliveredQty 100 and FDeliveryMaxQty 10 accept up
                // to 110 and reject 111. With control off, the ceiling is UnDeliveredQty itself.
                if (IsCanOver && dtl.UnDeliveredQty + dtl.FDeliveryMaxQty < p.Qty)
                {
                    throw new ValidationException("送货数量大于采购明细的未建单未收数+允许超收数".L10N());
                }
                if (!IsCanOver && dtl.UnDeliveredQty < p.Qty)
                {
                    throw new ValidationException("不允许超收，送货数量大于采购明细的未建单未收数".L10N());
                }
            });
        }

        /// <summary>
        /// 验证采购子订单
        /// </summary>
        private void ValidateSubOrder(EntityList<PurchaseOrderDetail> poDtls, List<CreateAsnDataDetail> details, double whid)
        {
        }
        #endregion

        #region 服务(PC端)
        /// <summary>
        /// 采购管理单据检验创建asndtl对象
        /// </summary>
        /// <returns></returns>
        public virtual bool ValidSgcPoDtlData(EntityList<PurchaseOrderDetail> poDtls, PurchaseOrder po)
        {
            return false;
        }
        /// <summary>
        /// The placeholders are written only for non-consignment notices. For consignment, the
        /// shipper fields are left as they are.
        /// </summary>
        public virtual void SetShipperData(Asn asn, bool isPsType)
        {
            if (!isPsType)
            {
                asn.ShipperCode = "*";
                asn.ShipperName = "*";
            }
        }

        /// <summary>
        /// 检验lpn信息
        /// </summary>
        /// <param name="lpns"></param>
        /// <returns></returns>
        private EntityList<LotLpnOnhand> BatchCreateAsnDetailCheckLpn(List<string> lpns)
        {
            // Every LPN must exist as a pile. A pile is accepted when it is Idle, or Onhand with
            // ItemState Normal. The return value holds the stock records for those LPNs.
            var piles = Service.Resolve<PileController>().GetPiles(lpns);

            var errorLpns = lpns.Where(a => !piles.Select(p => p.Code).ToList().Contains(a)).ToList();
            if (errorLpns.Count > 0)
                throw new ValidationException("LPN在垛表不存在[{0}]".L10nFormat(string.Join(",", errorLpns)));
            var erorrsLpns1 = piles.Where(p => !(p.PileState == BoxState.Idle || p.PileState == BoxState.Onhand) || (p.PileState == BoxState.Onhand && p.ItemState != ItemState.Normal)).Select(a => a.Code).ToList();
            if (erorrsLpns1.Count > 0)
                throw new ValidationException("LPN在垛表状态必需是闲置，使用中且在库[{0}]".L10nFormat(string.Join(",", erorrsLpns1)));
            var onhands = Service.Resolve<InvOnhandController>().GetLotLpnOnHands(lpns);
            return onhands;
        }

        /// <summary>
        /// 获取ASN详细的功能类型
        /// </summary>
        /// <param name="asnDtlId"></param>
        /// <returns></returns>
        public virtual string GetAsnDtlFun(double asnDtlId)
        {
            // The function code is the name of the ERP warehouse linked through ToErpWarehouseId.
            // The detail is expected to have such a link, because wh is dereferenced without a
            // check.
            var wh = DB.Query<ErpWarehouse>().Join<FinAsnDetail>((wa, asnDtl) => asnDtl.ToErpWarehouseId == wa.Id && asnDtl.Id == asnDtlId).FirstOrDefault();
            var funCode = wh.Name;

            return funCode;
        }

        /// <summary>
        /// This adds purchase lines to a notice that is still in Save state. All checks run before
        /// any line is added.
        /// </summary>
        public virtual void PoCreateAsnDetail(double asnId, List<PoAsnDetailViewModel> models)
        {
            var asn = Asn.Get(asnId);
            if (asn.AsnState != AsnState.Save)
                throw new ValidationException("ASN状态不是保存".L10N());

            // "*" and empty LPNs mean no pallet and skip the pile checks. Duplicates are removed
            // so each pallet is checked once.
            var lpns = models.Where(p => p.Lpn != "*" && p.Lpn.IsNotEmpty())
                .Select(p => p.Lpn).Distinct().ToList();
            var onhands = BatchCreateAsnDetailCheckLpn(lpns);
            // Only pallets that already hold stock are compared by location. An idle pallet with
            // no stock record may go to any location.
            if (onhands.Count > 0)
            {
                models.Where(p => p.Lpn != "*" && p.Lpn.IsNotEmpty())
                    .ForEach(p =>
                    {
                        var onhand = onhands.FirstOrDefault(a => a.Lpn == p.Lpn);
                        if (onhand != null && onhand.StorageLocationId != p.ReceiveStorageLocationId)
                        {
                            throw new ValidationException("LPN[{0}]在库存中的库位{1}跟输入的库位不一致".L10nFormat(p.Lpn, onhand.StorageLocationCode));

                        }
                    });

            }
            // Purchase details are read once for all distinct ids. Every model must match one of
            // them, because poDtl is used without a null check.
            var poDtls = Service.Resolve<PurchaseOrderController>().GetPurchaseOrderDetailList(models.Select(a => a.PoDetailId).Distinct().ToList());

            int lineNo = asn.AsnDetailList.Select(p => Convert.ToInt32(p.LineNo)).DefaultIfEmpty(0).Max() + 1;
            // IsNeedIqc follows the transaction function for the notice's order type. It is false
            // when no function is found.
            var fun = Service.Resolve<TransactionController>().GetFunctionByType(asn.OrderType);

            models.ForEach(p =>
            {
                var poDtl = poDtls.FirstOrDefault(a => a.Id == p.PoDetailId);
                var asnDetail = new AsnDetail
                {
                    ItemId = p.ItemId,
                    ItemExtProp = p.ItemExtProp,
                    ItemExtPropName = p.ItemExtPropName,
                    PurchaseOrderDetailId = poDtl.Id,
                    PurchaseOrderId = poDtl.PurchaseOrderId,
                    ConvertFigre = poDtl.ConvertFigre,
                    Numerator = poDtl.Numerator,
                    Denominator = poDtl.Denominator,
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
                    Lot = p.IsBatch ? AsnDetail.LotProperty.Name : "LotDefault",
                    Lpn = p.Lpn.IsNullOrEmpty() ? "*" : p.Lpn,
                    AsnState = AsnState.Save,
                    IsNeedIqc = fun?.IsQc ?? false,
                    ItemPackageRuleId = p.ItemPackageRuleId,
                    ItemPackageRuleDetailId = p.ItemPackageRuleDetailId,
                    ItemPackQty = p.ItemPackQty,
                    LineNo = lineNo.ToString(),
                    PurchaseExpectQty = Math.Round((p.ExpectQty.Value / poDtl.ConvertFigre), 5)
                };
                asn.AsnDetailList.Add(asnDetail);
                lineNo++;
            });

            // New lines reach storage only through this save. An exception thrown earlier leaves
            // the notice unchanged.
            asn.Save();
        }

        /// <summary>
        /// This is the sales-return counterpart of the purchase version. It applies the same state
        /// and LPN checks, copies sales order references instead of purchase ones, and sets no
        /// PurchaseExpectQty.
        /// </summary>
        public virtual void SoCreateAsnDetail(double asnId, List<SoAsnDetailViewModel> models)
        {
            var asn = Asn.Get(asnId);
            if (asn.AsnState != AsnState.Save)
                throw new ValidationException("ASN状态不是保存".L10N());

            var lpns = models.Where(p => p.Lpn != "*" && p.Lpn.IsNotEmpty())
                .Select(p => p.Lpn).Distinct().ToList();
            var onhands = BatchCreateAsnDetailCheckLpn(lpns);
            if (onhands.Count > 0)
            {
                models.Where(p => p.Lpn != "*" && p.Lpn.IsNotEmpty())
                    .ForEach(p =>
                    {
                        var onhand = onhands.FirstOrDefault(a => a.Lpn == p.Lpn);
                        if (onhand != null && onhand.StorageLocationId != p.ReceiveStorageLocationId)
                        {
                            throw new ValidationException("LPN[{0}]在库存中的库位{1}跟输入的库位不一致".L10nFormat(p.Lpn, onhand.StorageLocationCode));

                        }
                    });
            }
            // Line numbering follows the same rule as for purchase lines.
            int lineNo = asn.AsnDetailList.Select(p => Convert.ToInt32(p.LineNo)).DefaultIfEmpty(0).Max() + 1;
            var fun = Service.Resolve<TransactionController>().GetFunctionByType(asn.OrderType);

            models.ForEach(p =>
            {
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
                    Lot = p.IsBatch ? AsnDetail.LotProperty.Name : "LotDefault",
                    Lpn = p.Lpn.IsNullOrEmpty() ? "*" : p.Lpn,
                    AsnState = AsnState.Save,
                    IsNeedIqc = fun?.IsQc ?? false,
                    ItemPackageRuleId = p.ItemPackageRuleId,
                    ItemPackageRuleDetailId = p.ItemPackageRuleDetailId,
                    ItemPackQty = p.ItemPackQty,
                    LineNo = lineNo.ToString(),
                };
                asn.AsnDetailList.Add(asnDetail);
                lineNo++;
            });

            asn.Save();
        }
        #endregion
    }
}
