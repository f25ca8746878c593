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
using CYVIVO.PO.FclCont;
using CYVIVO.PO.PurchaseOrders;
using CYVIVO.Resources.Enterprises;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Configs;
using CYVIVO.WMS.Shipment;
using CYVIVO.WMS.Shipment.Waves;
using CYVIVO.WMS.TkInv.Lots;
using CYVIVO.Warehouses;
using System.Data;
using CYVIVO.Rbac.Authorization.IDAuthorization;
using CYVIVO.Rbac;
using CYVIVO.Common.BF;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Data;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.Inventory.TkInv;
using CYVIVO.MES.Planning;
using System.Data.SqlClient;
using CYVIVO.WMS.TakingOrder;
using CYVIVO.Core;

namespace CYVIVO.WMS.Receipt
{
    public partial class AsnController
    {
        /// <summary>
        /// 更新PO明细采购数量
        /// </summary>
        /// <param name="purchaseOrderDetailIdList">采购订单明细ID列表</param>
        /// <param name="delAsnDetailIdList">作废的明细ID列表</param>
        /// <param name="type"> 0：默认按照采购数量减去提交中数量，1：按照执行中数量算</param>
        public virtual void UpdatePurchaseOrderState(List<double> purchaseOrderDetailIdList, List<double> delAsnDetailIdList = null, int? type = null, double? asnDtlId = null)
        {
            var asnService = AppRuntime.Service.Resolve<AsnService>();
            // When a notice line id is given and the service reports it as already sent to ERP,
            // the order state is left unchanged.
            if (asnDtlId != null)
            {
                //如果是通知过ERP了就算了
                if (asnService.CheckDiskNotReceive("", asnDtlId.Value))
                {
                    return;
                }
            }

            // The order lines are loaded together with each order because the state update reads
            // every line of the order, not only the ones passed in.
            EagerLoadOptions eagerLoadOptions = new EagerLoadOptions();
            eagerLoadOptions.LoadWith(PurchaseOrder.PurchaseOrderDetailListProperty);
            var purchaseOrders = AppRuntime.Service.Resolve<PurchaseOrderController>().GetPurchaseOrderByDetailId(purchaseOrderDetailIdList, eagerLoadOptions);
            asnService.UpdatePurchaseOrderState(purchaseOrders, delAsnDetailIdList, type);
        }



        /// <summary>
        /// 获取厂商,根据平台功能【ASN厂商】配置获取
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<Enterprise> GetDepartment(PagingInfo pagingInfo, string keyword)
        {
            var departmentConfigValue = ConfigService.GetConfig(new DepartmentConfig(), typeof(Asn));
            // Without a configured enterprise type an empty list is returned instead of every
            // enterprise.
            if (departmentConfigValue != null && departmentConfigValue.EnterpriseType != null)
            {
                return AppRuntime.Service.Resolve<EnterpriseController>().GetEnterprises(departmentConfigValue.EnterpriseType.Value, pagingInfo, keyword);
            }
            return new EntityList<Enterprise>();
        }


        /// <summary>
        /// 获取厂商,根据平台功能【ASN厂商】配置获取
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<Enterprise> GetDepartmentWh(PagingInfo pagingInfo, string keyword)
        {
            // Same as GetDepartment, but read from the virtual-warehouse notice configuration.
            var departmentConfigValue = ConfigService.GetConfig(new DepartmentConfig(), typeof(VirtualWhAsn));
            if (departmentConfigValue != null && departmentConfigValue.EnterpriseType != null)
            {
                return AppRuntime.Service.Resolve<EnterpriseController>().GetEnterprises(departmentConfigValue.EnterpriseType.Value, pagingInfo, keyword);
            }
            return new EntityList<Enterprise>();
        }

        /// <summary>
        /// 委外判断是否齐套逻辑
        /// </summary>
        /// <param name="createAsnData"></param>
        /// <returns></returns>
        public virtual bool ValidationPOKitting(CreateAsnData createAsnData)
        {
            var poDtls = AppRuntime.Service.Resolve<PurchaseOrderController>().GetPurchaseOrderDetailList(createAsnData.Details.Select(a => a.PoDtlId).ToList(),
                new EagerLoadOptions().LoadWithViewProperty());
            ValidatePoDtls(poDtls, createAsnData.Details, createAsnData.WarehouseId);

            // ValidatePoDtls has already run, so the first line's order stands for every line in
            // the request; only that order's transaction type decides whether the outsourcing
            // check applies.
            var po = poDtls.First().PurchaseOrder;
            var poTransaction = ConfigService.GetConfig(new PoTransactionConfig(), typeof(PurchaseOrder));
            // The outsourcing transaction must be configured even when the order is not an
            // outsourcing order, otherwise the whole request is rejected.
            if (poTransaction == null || poTransaction.WwTransaction == null)
            {
                throw new ValidationException(L10N("未找到标准委外配置项,请检查配置项[采购订单单据小类配置]"));
            }

            // Only orders whose transaction is the configured outsourcing transaction are checked
            // against ERP issue records; other orders pass straight through.
            if (po.TransactionId != null && po.TransactionId == poTransaction.WwTransactionId)
            {
                var erpList = GetSubReqOrderParams(po.No);
                foreach (var item in createAsnData.Details)
                {
                    var poDtl = poDtls.FirstOrDefault(p => p.Id == item.PoDtlId);
                    if (poDtl == null)
                    {
                        continue;
                    }
                    ValidationPoDtlKitting(poDtl, erpList, item.Qty, OperationNode.CreatePurAsn);
                }
            }
            return true;
        }


        /// <summary>
        /// 委外齐套逻辑获取领料单
        /// </summary>
        /// <param name="poNo"></param>
        /// <returns></returns>
        public virtual List<EventMessages.ErpUpdaLoad.Data.ShippingOrderParams.SubReqOrderParam> GetSubReqOrderParams(string poNo)
        {
            EventMessages.ErpUpdaLoad.Data.ShippingOrderParams.SubReqOrderParam erpParams = new EventMessages.ErpUpdaLoad.Data.ShippingOrderParams.SubReqOrderParam();
            // Single quotes in the order number are doubled because it is placed inside a quoted
            // literal in the ERP filter text.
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
            // Starts from rejected minus delivered minus received, so quantities already sent or
            // received count against the issued material; e.g. rejected 0, delivered 10, received
            // 5 gives -15 before ERP pick quantities are added.
            decimal pick = poDtl.RejectedQty - poDtl.DeliveredQty - poDtl.ReceiveQty;
            if (erpList != null && erpList.Count > 0)
            {
                // Issue records are matched to this order line by both item code and order line
                // sequence; rows for other lines of the same order are ignored.
                var items = erpList.Where(p => p.FMaterialId__FNumber == poDtl.Item.Code && p.FPurOrderEntrySeq == poDtl.LineNo).ToList();
                foreach (var item in items)
                {
                    decimal d;
                    // An unparsable picked quantity leaves d at zero, so that row adds nothing to
                    // the issued total instead of failing the check.
                    decimal.TryParse(item.FPickMtlQty, out d);
                    pick += d;
                }
            }

            // When creating a notice, the issued material must cover the quantity being requested
            // now; at any other node it only has to stay non-negative.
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
                if (pick < 0)
                {
                    throw new ValidationException(L10nFormat("当前物料{0}委外领料不齐套({1})不允许{2}，请联系采购员！",
                poDtl.Item.Code, pick, node.ToLabel()));
                }
            }
        }

        /// <summary>
        /// Po创建Asn单
        /// </summary>
        /// <param name="createAsnData"></param>
        public virtual string PoCreateAsn(CreateAsnData createAsnData)
        {
            // The kitting check runs before the lines are loaded again below, so a request that
            // fails it changes nothing.
            var asnConfig = ConfigService.GetConfig(new POKittingConfig(), typeof(PurchaseOrder));
            if (asnConfig != null && asnConfig.IsKitting)
            {
                ValidationPOKitting(createAsnData);
            }
            var poDtls = AppRuntime.Service.Resolve<PurchaseOrderController>().GetPurchaseOrderDetailList(createAsnData.Details.Select(a => a.PoDtlId).ToList(),
                new EagerLoadOptions().LoadWithViewProperty());
            ValidatePoDtls(poDtls, createAsnData.Details, createAsnData.WarehouseId);

            var poDtlFirst = poDtls.FirstOrDefault();

            Asn asn;
            // Without an existing notice id a new header is built from the first line; with one,
            // the new lines are appended to that notice.
            if (createAsnData.AsnId == null)
            {
                asn = SetAsnData(createAsnData, poDtlFirst);
            }
            else
            {
                asn = RF.GetById<Asn>(createAsnData.AsnId.Value);
            }
            // Notices that use delivery lines may not target a virtual warehouse, and this check
            // also applies when adding to an existing notice.
            if (asn.IsEnableDelivery)
            {
                var warehouse = RF.GetById<Warehouse>(asn.WarehouseId);
                if (warehouse != null && warehouse.LibraryType == LibraryType.VirtualWarehouse)
                { throw new ValidationException(L10N("ASN启用送货明细,不能创建虚拟仓库的ASN单")); }
            }
            var loc = AppRuntime.Service.Resolve<WarehouseController>().GetStageStorageLocation(asn.WarehouseId);
            var fun = AppRuntime.Service.Resolve<TransactionController>().GetFunctionByType(asn.OrderType);

            var asnDeliverys = asn.AsnDeliveryDetailList;
            createAsnData.Details.ForEach(p =>
            {
                var poDtl = poDtls.FirstOrDefault(a => a.Id == p.PoDtlId);

                var qty = p.Qty;

                if (asn.IsEnableDelivery)
                {
                    decimal? AllowMoreQty = 0;
                    // Any quantity above what is still undelivered on the order line is recorded
                    // as over-delivery; e.g. undelivered 8 and requested 10 gives 2.
                    if (poDtl.UnDeliveredQty < qty)
                    {
                        AllowMoreQty = qty - poDtl.UnDeliveredQty;
                    }
                    // A second request for the same order line is merged into its existing
                    // delivery line, adding to both expected and over-delivery quantities.
                    var asdtl = asnDeliverys.FirstOrDefault(f => f.PurchaseOrderDetailId == poDtl.Id);
                    if (asdtl != null)
                    {
                        asdtl.ExpectQty += qty;
                        asdtl.AllowMoreQty += AllowMoreQty;
                    }
                    else
                    {
                        // The next line number is one above the highest numeric line number;
                        // non-numeric numbers are skipped and an empty list starts at 1.
                        int LineNo = asnDeliverys.Where(str => str.LineNo != null).Select(str =>
                         {
                             if (int.TryParse(str.LineNo, out int result))
                                 return (int?)result;
                             else
                             {
                                 return null;
                             }
                         }).Max() ?? 0;
                        LineNo += 1;
                        asn.AsnDeliveryDetailList.Add(new AsnDeliveryDetail()
                        {
                            ItemId = poDtl.ItemId,
                            ExpectQty = qty,
                            PurchaseOrderDetailId = poDtl.Id,
                            ConvertFigre = poDtl.ConvertFigre,
                            Numerator = poDtl.Numerator,
                            Denominator = poDtl.Denominator,
                            ItemExtPropName = p.ItemExtPropName,
                            ItemExtProp = p.ItemExtProp,
                            ItemPackageRuleId = p.ItemPackageRuleId,
                            ItemPackageRuleDetailId = p.ItemPackageRuleDetailId,
                            ItemPackQty = (decimal)p.ItemPackQty,
                            IsNeedIqc = fun.IsQc, //质检
                            ToErpWarehouseId = poDtl.Item.ItemErpWarehouseId,
                            LineNo = LineNo.ToString(),
                            OrderNo = poDtl.PurchaseOrderNo,
                            OrderLineNo = poDtl.LineNo,
                            AllowMoreQty = AllowMoreQty,
                            IsGift = poDtl.IsGift,
                        });
                    }
                }
                else
                {
                    PoCreateAsnDetail(asn, poDtl, p, loc.Id, qty, fun.IsQc);
                }
                //更新PO详情待交数量和交货数量
                poDtl.UnDeliveredQty -= qty;
                poDtl.DeliveredQty += qty;
            });
            //更新PO和ASN
            using (var t = DbAccesserFactory.TransactionScope())
            {
                RepositoryFactory.Save(asn); //保存asn        
                RepositoryFactory.Save(poDtls);//保存po
                // Runs after the order lines are saved so the state update works from the new
                // delivered quantities.
                UpdatePurchaseOrderState(poDtls.Select(f => f.Id).ToList());
                t.Complete();
            }

            //7.返回ASN号
            return asn.No;
        }
        /// <summary>
        /// 保存单头
        /// </summary>
        /// <param name="createAsnData"></param>
        /// <param name="poDtlFirst"></param>
        /// <returns></returns>
        private Asn SetAsnData(CreateAsnData createAsnData, PurchaseOrderDetail poDtlFirst)
        {
            var asn = new Asn() { IsEnableDelivery = createAsnData.IsEnableDelivery };
            asn.OrderType = 0; //收货
            asn.No = AppRuntime.Service.Resolve<AsnService>().GetAsnNo(asn.OrderType);
            asn.AsnState = AsnState.Save;
            asn.SupplierId = createAsnData.SupplierId;
            asn.ShipperCode = "*";
            asn.ShipperName = "*";
            asn.TransactionId = createAsnData.TransactionId;
            asn.WarehouseId = createAsnData.WarehouseId;
            // Consignment lines need the owner linked to the supplier; without one, stock received
            // under this notice could not be found by owner later.
            if (poDtlFirst.PsType == PsType.Consignment) //寄售供应商要获取货主，否者查询库存时会查不出来
            {
                var customer = AppRuntime.Service.Resolve<CustomerController>().GetCustomerData(CustomerType.ShipperCode, createAsnData.SupplierId);
                if (customer == null)
                {
                    throw new ValidationException(L10N("寄售类型的明细，供应商必须关联有货主"));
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
            // The IsPt flag alone decides whether the notice counts as coming from ERP or from
            // JIT.
            asn.AsnSource = createAsnData.IsPt ? AsnSource.Erp : AsnSource.Jit;
            asn.DeliveryDate = DateTime.Now;
            asn.PriorityType = PriorityType.Normal;
            asn.PrepareState = GoodsPrepareState.Save;

            return asn;
        }


        /// <summary>
        /// Po创建Asn单明细数据
        /// </summary>
        /// <param name="poDtl"></param>
        /// <param name="poCreateAsnData"></param>       
        private void PoCreateAsnDetail(Asn asn, PurchaseOrderDetail poDtl, CreateAsnDataDetail poCreateAsnData, double locId, decimal qty, bool isIqc)
        {
            decimal? AllowMoreQty = 0;
            // Only the part of the requested quantity above the open quantity counts as
            // over-delivery; at or below it the value stays zero.
            if (qty > poDtl.UnDeliveredQty)
            {
                AllowMoreQty = qty - poDtl.UnDeliveredQty;
            }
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
            asn.AsnDetailList.Add(asnDtl);
        }
    }
}
