/*
 * Tracks finished barcodes from work order completion into storage. A completed barcode is saved
 * as a ToStorageBarcode with a null InStorageBillId. Storing it creates an InStorageBill, links
 * the barcode to that bill and adds its Qty to the work order's InStorageQty. ToStorageByBarcodes
 * then either publishes a ProductToAsnEvent so WMS builds a receipt, or points existing receipts
 * at the new bill. UpdateFromWMSAsn writes the receipt number back onto the bill. Whether
 * InStorageBillId is null or set is the only marker that separates waiting barcodes from stored
 * ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common.Configs;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.Inspection;
using CYVIVO.EventMessages.MES.ProductStorage;
using CYVIVO.EventMessages.Receipt;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.ProductIntfc.Configs;
using CYVIVO.Utils;
using CYVIVO.WMS.Receipt;

namespace CYVIVO.ProductIntfc.ProductStorages
{
    /// <summary>
    /// 成品入库控制器：工单完工的条码记为待入库，上架时记入成品入库单（按入库单向 WMS 建收货单），WMS 收货后回写收货单号
    /// </summary>
    public class ProductStorageController : DomainController, IToStorageBarcode, IProductStorage
    {
        /// <summary>
        /// 获取工单的待入库条码
        /// </summary>
        /// <param name="woId">工单Id</param>
        /// <param name="isStored">true: 已入库的条码；false: 尚未入库的条码</param>
        public virtual EntityList<ToStorageBarcode> GetToStoreBarcode(double woId, bool isStored = false)
        {
            // isStored picks one of two disjoint sets by whether InStorageBillId is set; the
            // default, false, returns barcodes still waiting.
            var query = Query<ToStorageBarcode>().Where(p => p.StorageWorkOrderId == woId);
            if (isStored)
            {
                query = query.Where(p => p.InStorageBillId != null);
            }
            else
            {
                query = query.Where(p => p.InStorageBillId == null);
            }
            return query.ToList();
        }

        /// <summary>
        /// 工单的完工（待入库或已入库）条码，没有时返回 null
        /// </summary>
        public virtual ToStorageBarcode GetStorageBarcode(double workOrderId, string sn)
        {
            // Matches on work order and barcode together, stored or not; if several rows match,
            // the first one returned is used.
            return Query<ToStorageBarcode>().Where(p => p.StorageWorkOrderId == workOrderId && p.Barcode == sn).FirstOrDefault();
        }

        /// <summary>
        /// 条码是否已入库（isStored 为 true）或是否为尚未入库的完工条码（false）
        /// </summary>
        public virtual bool ValidateBarcodeIsStored(string barcode, bool isStored)
        {
            var query = Query<ToStorageBarcode>().Where(p => p.Barcode == barcode);
            query = isStored ? query.Where(p => p.InStorageBillId != null) : query.Where(p => p.InStorageBillId == null);
            // Matches on barcode alone, across all work orders.
            return query.Count() > 0;
        }

        /// <summary>
        /// 单条码入库：记为工单的待入库条码（及其完工数量）
        /// </summary>
        public virtual void ToStorageBarcode(ToStorageBarcodeEvent evt)
        {
            // Saves a waiting barcode row and a detail row with its finish quantity. Each call
            // saves a new pair; existing rows for the same barcode are not looked up here.
            RF.Save(new ToStorageBarcode { Barcode = evt.Barcode, Qty = evt.Qty, StorageWorkOrderId = evt.WorkOrderId });
            RF.Save(new ToStorageBarcodeDetail { Barcode = evt.Barcode, FinishQty = evt.Qty });
        }

        /// <summary>
        /// 按父标签下的条码列表入库：条码按工单记入成品入库单，连同检验结果、处理方案记入库条码明细；
        /// IsCreateAsn 时按入库单向 WMS 建收货单（收货仓库、库位取自消息），否则把条码所在的原收货单关联到入库单
        /// </summary>
        public virtual void ToStorageByBarcodes(ToStorageBarcodeInfoEvent evt)
        {
            // Labels are loaded by label text. Barcodes without a label drop out quietly, and the
            // call fails only when none of them match.
            var labels = Query<ItemLabel>().Where(p => evt.BarcodeList.Contains(p.Label)).ToList();
            if (labels.Count == 0) throw new ValidationException("标签号:[{0}]没有找到物料标签".L10nFormat(string.Join(",", evt.BarcodeList)));
            // The scheme arrives as a display label and is converted once, then reused for every
            // detail row in this call.
            var handleScheme = (ZENNOTIAProcessMode?)EnumViewModel.LabelToEnum(evt.HandleScheme, typeof(ZENNOTIAProcessMode));
            // One bill per work order: labels from two work orders in one call give two bills and,
            // when IsCreateAsn is set, two receipt events.
            foreach (var group in labels.GroupBy(p => p.WorkOrderId))
            {
                // Labels without a work order are grouped under null and looked up as id 0.
                var wo = GetWorkOrder(group.Key ?? 0);
                var bill = CreateInStorageBill(wo);
                foreach (var label in group)
                {
                    // StoreBarcode throws for a barcode that is already stored; rows this method
                    // saved before the throw are not undone here.
                    StoreBarcode(wo, label.Label, bill);
                    RF.Save(new InStorageBarcodeDetail { Barcode = label.Label, InspectionResult = evt.InspectionResult, HandleScheme = handleScheme });
                }
                if (!evt.IsCreateAsn)
                {
                    // When no new receipt is wanted, existing receipts holding any of these serial
                    // numbers are pointed at the new bill through RequireId and RequireNo, and the
                    // loop moves on.
                    var snList = group.Select(p => p.Label).ToList();
                    var asnIds = Query<AsnSn>().Where(p => snList.Contains(p.SN)).ToList().Select(p => p.AsnId).Distinct().ToList();
                    // A bulk update by id; an empty asnIds list updates no rows.
                    DB.Update<Asn>().Set(p => p.RequireId, bill.Id).Set(p => p.RequireNo, bill.No).Where(p => asnIds.Contains(p.Id)).Execute();
                    continue;
                }
                // ReceiveQty sums the label quantities of the group, so labels of 10, 10 and 5
                // give 25. Each label becomes one receipt line with its own quantity, lot and
                // dates under the parent label. IsReceiveNg is true only for a Fail inspection
                // result.
                var asnEvent = new RemoteAsnEvent
                {
                    OrderType = (int)OrderType.ProductIn,
                    DeliveryDate = DateTime.Now,
                    RequireId = bill.Id,
                    RequireNo = bill.No,
                    EnterpriseId = wo.WorkShopId,
                    WarehouseId = evt.WarehouseId,
                    StorageLocationId = evt.StorageLocationId,
                    WorkOrderId = wo.Id,
                    ReceiveQty = group.Sum(p => p.Qty),
                    IsAddAsnSn = true,
                    AutotCollectAsn = evt.AutotCollectAsn,
                    IsReceiveNg = evt.InspectionResult == CYVIVO.Common.InspectionResult.Fail,
                    DetailList = group.Select(p => new RemoteAsnDTLEvent
                    {
                        WorkNo = wo.No,
                        ItemId = p.ItemId,
                        ExpectQty = p.Qty,
                        SN = p.Label,
                        PackageNo = evt.ParentLabel,
                        Lot = p.Lot,
                        LotAtt01 = p.ProductionDate,
                        LotAtt04 = p.ProductBatch,
                    }).ToList()
                };
                // One event per work order group, each wrapping a single receipt request.
                AppRuntime.EventBus.Publish(new ProductToAsnEvent { RemoteAsnEventList = new List<RemoteAsnEvent> { asnEvent } });
            }
        }

        /// <summary>
        /// 工单入库仓库标识（成品入库配置中的工单入库仓库；未配置时为 0）
        /// </summary>
        public virtual double GetWoWarehouse()
        {
            // Reads the storage config registered for InStorageBill; a missing config yields 0.
            return ConfigService.GetConfig(new ProductStorageConfig(), typeof(InStorageBill))?.WarehouseId ?? 0;
        }

        /// <summary>
        /// 工单条码上架（不创建ASN）：条码记入新的成品入库单，返回入库单（需求单）与条码信息，调用方据此建收货单
        /// </summary>
        public virtual UpdateMesSnInfo ToStorageIn(double workOrderId, string barcode)
        {
            // Unlike ToStorageByBarcodes, this publishes nothing. The caller uses the returned
            // RequireId and RequireNo to build the receipt, and Qty is the stored barcode's
            // quantity.
            var wo = GetWorkOrder(workOrderId);
            var bill = CreateInStorageBill(wo);
            var stored = StoreBarcode(wo, barcode, bill);
            return new UpdateMesSnInfo { RequireId = bill.Id, RequireNo = bill.No, Sn = barcode, ItemId = wo.ProductId, Qty = stored.Qty };
        }

        /// <summary>
        /// 按WMS收货单回写入库单：需求Id为入库单的，记下其收货单号
        /// </summary>
        public virtual void UpdateFromWMSAsn(RemoteAsnNo remoteAsnNo)
        {
            foreach (var asn in remoteAsnNo.AsnNoList)
            {
                // One update per returned receipt; a RequireId that matches no InStorageBill
                // updates no row.
                DB.Update<InStorageBill>().Set(p => p.AsnNo, asn.AsnNo).Where(p => p.Id == asn.RequireId).Execute();
            }
        }

        private WorkOrder GetWorkOrder(double workOrderId)
        {
            // The product is loaded eagerly because CreateInStorageBill copies its code, name and
            // model; an unknown id throws a validation error.
            return Query<WorkOrder>().Where(p => p.Id == workOrderId).FirstOrDefault(new EagerLoadOptions().LoadWith(WorkOrder.ProductProperty))
                ?? throw new ValidationException("工单Id{0}不存在".L10nFormat(workOrderId));
        }

        /// <summary>
        /// 工单的成品入库单，单号为工单号加序号
        /// </summary>
        private InStorageBill CreateInStorageBill(WorkOrder wo)
        {
            // The sequence is the number of existing bills for this work order number plus one, so
            // two existing bills give WO001-003.
            var count = Query<InStorageBill>().Where(p => p.WorkOrderNo == wo.No).Count();
            var bill = new InStorageBill
            {
                No = "{0}-{1:000}".FormatArgs(wo.No, count + 1),
                WorkOrderNo = wo.No,
                ItemCode = wo.Product?.Code,
                ItemName = wo.Product?.Name,
                SpecificationModel = wo.Product?.SpecificationModel,
            };
            RF.Save(bill);
            return bill;
        }

        /// <summary>
        /// 条码记入入库单（尚未记为待入库的按其物料标签的数量记下），工单入库数量随之增加；已入库的条码不能再入库
        /// </summary>
        private ToStorageBarcode StoreBarcode(WorkOrder wo, string barcode, InStorageBill bill)
        {
            // Finds the row for this work order and barcode. If there is none, it is created on
            // the spot with the label's Qty, or 0 when no label exists, then read back so later
            // steps use the saved row.
            var stored = Query<ToStorageBarcode>().Where(p => p.StorageWorkOrderId == wo.Id && p.Barcode == barcode).FirstOrDefault();
            if (stored == null)
            {
                var label = Query<ItemLabel>().Where(p => p.Label == barcode).FirstOrDefault();
                ToStorageBarcode(new ToStorageBarcodeEvent { WorkOrderId = wo.Id, Barcode = barcode, Qty = label?.Qty ?? 0, CollectionDate = DateTime.Now });
                stored = Query<ToStorageBarcode>().Where(p => p.StorageWorkOrderId == wo.Id && p.Barcode == barcode).FirstOrDefault();
            }
            // A barcode already linked to a bill cannot be stored again.
            if (stored.InStorageBillId != null) throw new ValidationException("条码[{0}]已入库".L10nFormat(barcode));
            stored.InStorageBillId = bill.Id;
            RF.Save(stored);
            var qty = stored.Qty;
            // InStorageQty is raised by this barcode's Qty in a single database update expression,
            // so 40 plus 10 becomes 50 without reloading the work order.
            DB.Update<WorkOrder>().Set(p => p.InStorageQty, p => p.InStorageQty + qty).Where(p => p.Id == wo.Id).Execute();
            return stored;
        }
    }
}
