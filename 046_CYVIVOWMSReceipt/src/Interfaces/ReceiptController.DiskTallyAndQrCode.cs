/*
 * Supports the disk tally and QR-code receipt steps of receiving. DiskTallyScanSn checks a scanned
 * packing label, its lowest-level child barcodes, their warehouse and state, and optionally an
 * ASN. It returns the data that DiskTallySubmmit later gets back as ScanSns to create or update
 * the pile for an LPN inside one WMS transaction. RemoveDiskByScan marks Crated pile details as
 * deleted and empties the pile when none remain. QrCodeCollectScan maps a parsed QR code onto a
 * purchase order line; its PoDtlId comes back in QrCodeCollectSubmmit, which checks the line again
 * and creates an ASN.
 */
using CYVIVO.Api;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Piles;
using CYVIVO.Inventory.Piles.Configs;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Packages;
using CYVIVO.Packages.Boxs;
using CYVIVO.Packages.Packages;
using CYVIVO.Packages.QrCodeParseRules;
using CYVIVO.PO.PurchaseOrders;
using State = CYVIVO.PO.PurchaseOrders.State;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Containers;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Receipt.Interfaces;
using CYVIVO.WMS.Shipment.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.WMS.Receipt.Interfaces
{
    public partial class ReceiptController : DomainController
    {
        /// <summary>
        /// 码盘理货扫描条码
        /// </summary>
        /// <param name="warehouseId"></param>
        /// <param name="no"></param>
        /// <param name="asnNo"></param>
        /// <returns></returns>
        [ApiService("码盘理货:扫描码盘理货标签")]
        public virtual DiskScanCollectData DiskTallyScanSn([ApiParameter("仓库")] double warehouseId, [ApiParameter("条码")] string no, [ApiParameter("ASN单号")] string asnNo)
        {
            PackingLabelSnService plSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();
            PackingLabelExService plExService = AppRuntime.Service.Resolve<PackingLabelExService>();
            //1.获取标签信息
            var packingLabelEx = plExService.GetPackingLabel(no, true, new EagerLoadOptions().LoadWithViewProperty());
            ValidatePackageNoNull(packingLabelEx);
            //2.获取标签下明细
            EntityList<PackingLabelEx> plexList = AppRuntime.Service.Resolve<PackingLabelExService>().GetLowestPackingLabelEx(packingLabelEx.No, new EagerLoadOptions().LoadWithViewProperty());
            //3.检查仓库
            WareHouseExt whext = CheckLowerSns(plexList, warehouseId);
            //4.获取最下级条码
            List<string> subSnNos = plexList.Select(p => p.No).ToList();
            //5.查询标签的基础信息
            List<LabelSnBaseData> baseDatas = plSnService.GetLabelSnBaseDatas(subSnNos, null);
            //6.判断最下级条码状态
            if (string.IsNullOrEmpty(asnNo))
            {
                // Without an ASN every lowest-level barcode must be in Shipded state; an empty
                // base-data list passes this check.
                if (baseDatas.Count > 0 && baseDatas.Any(p => p.SNState != SNState.Shipded))
                {
                    throw new ValidationException("标签[{0}]最下级条码状态不是“出库”".L10nFormat(packingLabelEx.No));
                }
            }
            else
            {
                //验证asn单
                var pile = plexList.Any(f => f.AsnNo != asnNo);
                // Every lowest-level child must carry the given ASN number; a single mismatch
                // rejects the whole label.
                if (pile)
                {
                    throw new ValidationException("最下级条码的ASN单号不是{0}".L10nFormat(asnNo));
                }
                // With an ASN the children must all be Collected instead of Shipded, so the same
                // label cannot pass both modes.
                if (baseDatas.Count > 0 && baseDatas.Any(p => p.SNState != SNState.Collected))
                {
                    throw new ValidationException("标签[{0}]最下级条码状态不是“入库”".L10nFormat(packingLabelEx.No));
                }
                //7.理货收货检查asn明细表的收货数量是否大于等于订单数量
                var asnDtlIds = plexList.Select(f => f.SourceId.Value).Distinct().ToList();
                var asnData = AppRuntime.Service.Resolve<AsnService>().GetAsnDetailByAsnNo(asnNo, null);
                // Only the ASN details that the scanned children point to are passed to the check,
                // not every line of the ASN.
                AfterCollectCheckAsnDtl(asnData.Where(f => asnDtlIds.Contains(f.Id)).AsEntityList(), true);
            }
            //7.检查是否已经在垛明细中存在
            EntityList<PileDetail> details = AppRuntime.Service.Resolve<PileController>().GetPileDetailsBySn(no, ItemState.Crated);
            // The scanned label is rejected if it already sits on a pile detail whose state is
            // Crated.
            if (details != null && details.Count > 0)
            {
                throw new ValidationException("标签在垛表中不能绑定物料状态为创建的垛".L10N());
            }
            //8.获取扫描条码的SnQty QP
            decimal? qty = 0;
            // The quantity is only looked up when the warehouse checks full disks and the label
            // has a package rule id above zero; otherwise it stays 0.
            if (whext.IsCheckFullDisk && packingLabelEx.ItemPackageRuleId > 0)
            {
                var domain = AppRuntime.Service.Resolve<PackageController>();
                var detail = domain.GetItemPackageRuleDetails(packingLabelEx.ItemPackageRuleId.Value, null).ToList();
                if (detail.Count > 0)
                    qty = detail.FirstOrDefault(f => f.PackageUnitType == PackageUnitType.QPWare)?.Qty;
            }
            return SetReturnData(packingLabelEx, !qty.HasValue ? 0 : qty.Value, plexList);
        }

        /// <summary>
        /// 码盘理货确认
        /// </summary>
        /// <returns></returns>
        [ApiService("码盘理货:提交扫描的数据")]
        public virtual List<DiskAsnDetailData> DiskTallySubmmit([ApiParameter("提交数据")] DiskSubmmitBase submmitData)
        {
            var resultData = new List<DiskAsnDetailData>();
            //1.获取主表对象
            var domain = AppRuntime.Service.Resolve<PileController>();
            //2.获取子表对象
            var sns = submmitData.ScanSns.SelectMany(f => f.SnList.Select(a => a.Sn)).Distinct().ToList();
            //3.获取扫描条码下明细
            var plexService = AppRuntime.Service.Resolve<PackingLabelExService>();
            var packingLabels = plexService.GetLabelBaseDataExts(sns, false);
            //4.判断是否有作废
            if (packingLabels.Any(f => f.IsScrapped))
            {
                throw new ValidationException("存在作废的最下级条码".L10N());
            }
            //5.检查扫描组装的条码是否已经存在于PileDetail
            var scansn = submmitData.ScanSns.Select(f => f.ScanSn).ToList();
            // Here the outer scanned labels (ScanSn) are checked against pile details, while the
            // scrap check above used their child barcodes.
            var detail = domain.GetPileDetailsBySn(scansn);
            if (detail.Any(f => f.ItemState == ItemState.Crated))
                throw new ValidationException("扫描的包装在垛表明细中已存在并且物料状态是创建".L10N());
            // Pile creation or update and the branch work share one transaction; Complete is only
            // reached after both branches succeed, so any exception leaves it uncompleted.
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                //6.新增或更新pile数据
                bool isAfterCollect = string.IsNullOrEmpty(submmitData.AsnNo) == false;
                // No ASN gives state Crated and no business type; an ASN number switches to
                // Created with business type 指定ASN收货.
                ItemState itemState = ItemState.Crated;
                BusinessType? businessType = null;
                if (isAfterCollect)
                {
                    businessType = BusinessType.指定ASN收货;
                    itemState = ItemState.Created;
                }
                var pile = domain.GetPile(submmitData.Lpn);
                if (pile == null)
                {
                    // Only a new LPN is validated against the configured LPN rule; an existing
                    // pile skips the rule and goes through CheckPileData instead.
                    LpnRuleConfigValue lpnRuleConfig = ConfigService.GetConfig<LpnRuleConfigValue>(new LpnRuleConfig(), typeof(Pile));
                    if (lpnRuleConfig.lpnCheck(submmitData.Lpn, out string msg) == false)
                    {
                        throw new ValidationException(msg);
                    }
                    pile = domain.CreatePile(submmitData.Lpn, submmitData.LpnModel, submmitData.AsnNo, BoxState.Full, itemState, businessType);
                }
                else
                {
                    CheckPileData(pile);
                    // An existing pile is updated in place with the ASN number, business type,
                    // full state and item state chosen above.
                    domain.UpdatePiles(new EntityList<Pile>() { pile }, submmitData.AsnNo, businessType, BoxState.Full, itemState);
                }
                //7.是否码盘理货或有无asn单
                //无asn单的
                if (isAfterCollect == false)
                {
                    DiskSubmmitBeforeCollect(submmitData, pile);
                }
                else
                {
                    // Only this branch fills resultData, so a submit without an ASN returns an
                    // empty list.
                    DiskSubmmitAfterCollect(submmitData, packingLabels, sns, resultData);
                }
                scope.Complete();
                return resultData;
            }
        }

        /// <summary>
        /// 拆盘移除:扫描条码
        /// </summary>
        /// <param name="warehouseId"></param>
        /// <param name="no"></param>
        /// <returns></returns>
        [ApiService("拆盘移除:扫描码盘理货标签")]
        public virtual List<RemoveDiskData> RemoveDiskByScan([ApiParameter("仓库")] double warehouseId, [ApiParameter("条码")] string no, [ApiParameter("类型")] int type)
        {
            List<RemoveDiskData> data = new List<RemoveDiskData>();
            List<PileDetail> details = new List<PileDetail>();
            var domain = AppRuntime.Service.Resolve<PileController>();
            // A fresh Pile is the default; type 1 replaces it with the lookup result, which may be
            // null, while any other type keeps it if no detail is found, leaving the rejection to
            // the later checks.
            var pile = new Pile();
            //1.扫描垛
            if (type == 1)
            {
                // Type 1 treats no as a pile code; any other type treats it as a label barcode.
                pile = domain.GetPile(no);
                if (pile != null)
                {
                    // Only Crated details of the pile are collected, so a pile whose details are
                    // all in other states fails the empty-details check below.
                    details = domain.GetPileDetailsByPileId(pile.Id, ItemState.Crated).ToList();
                }
            }
            else
            {
                details = domain.GetPileDetailsBySn(no, ItemState.Crated).ToList();
                if (details.Count > 0)
                {
                    PileDetail pileDetail = details.FirstOrDefault();
                    pile = pileDetail.Pile;
                }
            }
            //2.垛不存在
            if (pile == null)
            {
                throw new ValidationException("该垛不存在".L10N());
            }
            //3.判断垛是否创建状态
            if (pile.ItemState != ItemState.Crated)
            {
                throw new ValidationException("垛物料状态不是创建状态".L10N());
            }
            //4.判断垛明细是否创建状态
            if (details.Count == 0)
            {
                throw new ValidationException("该垛下没有物料明细或者物料状态为创建的物料明细".L10N());
            }
            //5.检查垛批次下条码明细信息是否在当前WMS下
            var checkDdetail = details.Any(p => p.WarehouseId != warehouseId);
            if (checkDdetail)
            {
                throw new ValidationException("垛下的标签条码所在仓库不是当前仓库".L10N());
            }
            //6.是否进行拆盘理货
            if (type == 1)
            {
                //6.将垛明细物料状态为创建的垛明细状态切换成已删除
                pile.PileDetailList.Where(p => p.ItemState == ItemState.Crated).ForEach(p =>
                {
                    p.PersistenceStatus = PersistenceStatus.Deleted;
                });
            }
            else
            {
                // Other types mark only the details whose Sn equals the scanned barcode.
                pile.PileDetailList.Where(p => p.Sn == no).ForEach(p =>
                {
                    p.PersistenceStatus = PersistenceStatus.Deleted;
                });
            }
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                //7.若已经全部物料被移除才更新垛状态,否则不更新
                if (type == 1 || !pile.PileDetailList.Any(p => p.PersistenceStatus != PersistenceStatus.Deleted))
                {
                    pile.ItemState = null;
                    pile.PileState = BoxState.Empty;
                }
                // Saving the pile also persists the detail deletions marked above, inside the same
                // transaction as the log.
                RepositoryFactory.Save(pile);
                //8.创建垛日志
                domain.CreatePileLog(pile, PileOpType.Remove, pileDetail: true, itemState: null);
                scope.Complete();
            }
            // The response lists the details found before removal, built after the transaction,
            // each tagged with the pile code.
            details.ForEach(p =>
            {
                data.Add(new RemoveDiskData
                {
                    Lpn = pile.Code,
                    ItemCode = p.ItemCode,
                    ItemName = p.ItemName,
                    ItemUnitName = p.ItemUnitName,
                    Qty = p.Qty,
                    No = p.Sn
                });
            });
            return data;
        }
        /// <summary>
        /// 二维码扫描数据
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        [ApiService("二维码收货扫描")]
        [return: ApiReturn("PcbQrCodeReceiptData")]
        public virtual QrCodeReceiptData QrCodeCollectScan([ApiParameter("二维码")] string code)
        {
            var service = AppRuntime.Service.Resolve<QrCodeParseRuleController>();
            // The code is parsed with an empty second argument, and each needed field is then
            // picked by its ParseField.
            var result = service.GetQrCodeParseData(code, string.Empty);
            var poNoPrase = result.FirstOrDefault(p => p.ParseField == ParseField.PONO)?.QrCodeValue;
            if (poNoPrase.IsNullOrEmpty()) throw new ValidationException("二维码数据没有采购单号".L10N());
            var lineNoPrase = result.FirstOrDefault(p => p.ParseField == ParseField.POLineNo)?.QrCodeValue;
            var po = AppRuntime.Service.Resolve<PurchaseOrderController>().GetPurchaseOrder(poNoPrase);
            if (po == null) throw new ValidationException("解析二维码数据采购单为{0},该采购订单不存在".L10nFormat(poNoPrase));
            // Received is accepted together with ConfirmedReceiving and PartReceipted, so fully
            // received orders still pass this check.
            if (po.State != State.ConfirmedReceiving && po.State != State.PartReceipted && po.State != State.Received) throw new ValidationException("解析二维码数据采购单为{0},该采购订单不是审核收货中、部分收货状态之一".L10nFormat(poNoPrase));
            var lineNoP = 0;
            // A missing or non-numeric line number fails TryParse and is rejected here.
            if (int.TryParse(lineNoPrase, out lineNoP) == false) throw new ValidationException("解析二维码数据采购单为{0},行号为{1}错误".L10nFormat(poNoPrase, lineNoPrase));
            // The parsed number is compared as text after ToString, so a QR value of 010 becomes
            // 10 and only matches a detail whose LineNo is 10.
            var poDetail = Query<PurchaseOrderDetail>().Where(p => p.PurchaseOrderId == po.Id && p.LineNo == lineNoP.ToString()).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            if (poDetail == null) throw new ValidationException("解析二维码数据采购单为{0},行号为{1}行号不存在".L10nFormat(poNoPrase, lineNoPrase));
            // The line must still have undelivered quantity; zero or negative is rejected.
            if (poDetail.UnDeliveredQty <= 0) throw new ValidationException("解析二维码数据采购单为{0},行号为{1}未建单未收数<=0".L10nFormat(poNoPrase, lineNoPrase));
            var deliveryQty = 0M;
            var deliveryQtyP = result.FirstOrDefault(p => p.ParseField == ParseField.DeliveryQty);
            // The delivery quantity is optional: a missing field leaves 0, but a field that is
            // present and not a decimal is rejected.
            if (deliveryQtyP != null && decimal.TryParse(deliveryQtyP.QrCodeValue, out deliveryQty) == false)
            {
                throw new ValidationException("解析二维码送货数量不正确{0}".L10nFormat(deliveryQtyP.QrCodeValue));
            }
            // For example, a delivery of 60 against 50 undelivered is rejected, while 50 passes.
            if (deliveryQty > poDetail.UnDeliveredQty) throw new ValidationException("本次送货数量{0}不能大于采购明细未见单未收数{1}".L10nFormat(deliveryQty, poDetail.UnDeliveredQty));
            DateTime? prodDate = null;
            var prodDateP = result.FirstOrDefault(p => p.ParseField == ParseField.ProdDate);
            if (prodDateP != null)
            {
                var pstr = prodDateP.QrCodeValue;
                DateTime pdate;
                // Dates must be exactly yyyyMMdd, parsed with the current culture; the field
                // itself may be absent, leaving the date null.
                if (DateTime.TryParseExact(pstr, "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out pdate) == false) throw new ValidationException("解析二维码生产日期错误{0}".L10nFormat(pstr));
                prodDate = pdate;
            }
            DateTime? expirDate = null;
            var expirP = result.FirstOrDefault(p => p.ParseField == ParseField.ExpirDate);
            if (expirP != null)
            {
                var pstr = expirP.QrCodeValue;
                DateTime pdate;
                if (DateTime.TryParseExact(pstr, "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out pdate) == false) throw new ValidationException("解析二维码失效日期错误{0}".L10nFormat(pstr));
                expirDate = pdate;
            }
            // Delivery number, batch and weight are copied as raw strings and are null when the QR
            // code lacks them.
            var qrcode = new QrCodeReceiptData()
            {
                PoNo = poNoPrase,
                LineNo = lineNoP.ToString(),
                ItemCode = poDetail.ItemCode,
                ItemName = poDetail.ItemName,
                BillQty = poDetail.Quantity,
                SupplierName = po.SupplierName,
                DeliveryQty = deliveryQty,
                UnDeliveredQty = poDetail.UnDeliveredQty,
                DeliveryBillNo = result.FirstOrDefault(p => p.ParseField == ParseField.DeliveryNo)?.QrCodeValue,
                SupplierLot = result.FirstOrDefault(p => p.ParseField == ParseField.Batch)?.QrCodeValue,
                Weight = result.FirstOrDefault(p => p.ParseField == ParseField.NW)?.QrCodeValue,
                ProductDate = prodDate,
                InvDate = expirDate,
                PoDtlId = poDetail.Id
            };
            return qrcode;
        }

        /// <summary>
        /// 二维码收货提交
        /// </summary>
        /// <param name="submmitData">提交数据</param>
        [ApiService("二维码收货提交")]
        public virtual void QrCodeCollectSubmmit([ApiParameter("提交数据")] QrCodeSubmmitData submmitData)
        {
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                // The detail is loaded again by id, so the quantity is checked against the stored
                // undelivered quantity at submit time rather than the value shown when the code
                // was scanned.
                var poDtl = RepositoryFactory.GetById<PurchaseOrderDetail>(submmitData.PoDtlId, new EagerLoadOptions().LoadWithViewProperty());
                if (poDtl == null) throw new ValidationException("采购明细不存在[Id={0}]".L10nFormat(submmitData.PoDtlId));
                if (submmitData.Qty > poDtl.UnDeliveredQty) throw new ValidationException("本次收货数量不能大于未建单未收数".L10N());
                // Extended properties are only required when delivery is enabled and the item uses
                // extended properties.
                if (submmitData.IsDelivery && poDtl.ItemEnableExtendProperty && (poDtl.ItemExtProp.IsNullOrWhiteSpace() || poDtl.ItemExtPropName.IsNullOrWhiteSpace())) throw new ValidationException("采购订单明细没有物料扩展属性".L10N());
                // The first Inbound transaction type is used; if none is configured, the submit is
                // rejected.
                var transaction = AppRuntime.Service.Resolve<TransactionController>().GetTransactions(Core.Enums.OrderType.Inbound).FirstOrDefault()?.Id;
                if (transaction == null) throw new ValidationException("没有维护采购入库的单据小类".L10N());
                // The item's master unit supplies both the package rule id and the rule detail id
                // used on the ASN line.
                var itemMasetUnit = AppRuntime.Service.Resolve<PackageController>().GetItemMasterUnit(poDtl.ItemId);
                if (itemMasetUnit == null) throw new ValidationException("物料没有包装规则".L10N());
                var asnData = new CreateAsnData() { IsEnableDelivery = submmitData.IsDelivery, WarehouseId = submmitData.WarehouseId, SupplierId = poDtl.PurchaseOrder.SupplierId, TransactionId = transaction.Value };
                // The ASN gets exactly one detail for this purchase line, stamped with the current
                // time as its collect date.
                asnData.Details.Add(new CreateAsnDataDetail { Qty = submmitData.Qty, ItemExtProp = poDtl.ItemExtProp, ItemExtPropName = poDtl.ItemExtPropName, ProductDate = submmitData.ProductDate, InvDate = submmitData.InvDate, CollectDate = DateTime.Now, PoDtlId = poDtl.Id, PsType = poDtl.PsType, ItemPackageRuleId = itemMasetUnit.ItemPackageRuleId, ItemPackageRuleDetailId = itemMasetUnit.Id });
                // The ASN is created inside the same transaction, so a failure there leaves
                // Complete uncalled.
                AppRuntime.Service.Resolve<AsnController>().PoCreateAsn(asnData);
                scope.Complete();
            }
        }
    }
}
