/*
 * Helper classes nested in ReceiptController, each holding captured values together with the
 * predicate, projection or action that uses them. They cover filtering labels, mapping ASN detail
 * labels to lot and location, grouping packing labels by type, changing an item on labels,
 * relabelling, matching onhand rows and finding a split label. Callers must set the public fields
 * before calling the methods. The methods read them without null checks, so an unset field throws
 * NullReferenceException.
 */
using Newtonsoft.Json;
using CYVIVO.Common;
using CYVIVO.Common.NumberRules;
using CYVIVO.Common.Utils;
using CYVIVO.Core.Common;
using CYVIVO.Core.Common.Models;
using CYVIVO.Data;
using CYVIVO.Dock;
using CYVIVO.Domain;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Transactions;
using CYVIVO.LES;
using CYVIVO.MES;
using CYVIVO.ObjectModel;
using CYVIVO.Packages;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.PO.PurchaseOrders;
using CYVIVO.QMS;
using CYVIVO.Rbac;
using CYVIVO.Rbac.Users;
using CYVIVO.Resources;
using CYVIVO.WMS;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Configs;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Receipt.Configs;
using CYVIVO.WMS.Receipt.Interfaces.ApiModels;
using CYVIVO.WMS.Receipt.Interfaces.Datas;
using CYVIVO.WMS.Receipt.Labels;
using CYVIVO.WMS.Receipt.Receipt;
using CYVIVO.WMS.Receipt.Receipt.Service;
using CYVIVO.WMS.Shipment;
using CYVIVO.WMS.Warehouses;
using System;
using System.Collections.Generic;
using System.Linq;
using SourceType = CYVIVO.Inventory.Task.SourceType;


namespace CYVIVO.WMS.Receipt.Interfaces
{
    public partial class ReceiptController : DomainController
    {
        private sealed partial class LabelFilterContext
        {
            /// <summary>
            /// Reference label that IsOtherLabel compares every other label against.
            /// </summary>
            public LabelEagerData lowLabel;

            public double warehouseId;

            /// <summary>
            /// True when p has a different ASN number from lowLabel, or the same ASN number but a
            /// different SourceId. For example, if both are on the same ASN and p.SourceId is 5
            /// while lowLabel.SourceId is null, the values compare as 5 against 0, so the result is
            /// true.
            /// </summary>
            internal bool IsOtherLabel(LabelEagerData p)
            {
                bool c;
                if (p.AsnNo == lowLabel.AsnNo)
                {
                    global::System.Nullable<double> labelSourceId = p.SourceId;
                    global::System.Nullable<double> lowLabelSourceId = lowLabel.SourceId;
                    // Comparing values and HasValue together counts two null SourceIds as equal
                    // but null and 0 as different.
                    c = !(labelSourceId.GetValueOrDefault() == lowLabelSourceId.GetValueOrDefault() & labelSourceId.HasValue == lowLabelSourceId.HasValue);
                }
                else
                {
                    c = true;
                }
                return c;
            }

            /// <summary>
            /// True unless f.WarehouseId has a value equal to warehouseId. A null WarehouseId
            /// always counts as another warehouse, even when warehouseId is 0.
            /// </summary>
            internal bool IsOtherWarehouse(PackingLabelSn f)
            {
                global::System.Nullable<double> warehouseId = f.WarehouseId;
                double labelWarehouseIdValue = warehouseId.GetValueOrDefault();
                global::System.Nullable<double> labelWarehouseId = warehouseId;
                double contextWarehouseId = this.warehouseId;
                return !(labelWarehouseIdValue == contextWarehouseId & labelWarehouseId.HasValue);
            }
        }

        private sealed class AsnDetailLabelContext
        {
            public AsnDetail detail;

            public List<LabelBaseData> parNosLabels;

            public EntityList<AsnSn> asnSns;

            public AsnDetailLabelContext()
            {
            }

            /// <summary>
            /// Matches only labels whose storage location is set and equals the detail's receive
            /// location; a null location never matches.
            /// </summary>
            internal bool IsReceiveLocation(LabelSnLocationData p)
            {
                global::System.Nullable<double> storageLocationId = p.StorageLocationId;
                double storageLocationIdValue = storageLocationId.GetValueOrDefault();
                return storageLocationId.HasValue & storageLocationIdValue == this.detail.ReceiveStorageLocationId;
            }

            /// <summary>
            /// Replaces p.Lot with the PackageNo of the first parNosLabels entry whose No equals
            /// p.PackageNo. When no entry matches, Lot becomes null.
            /// </summary>
            internal void FillLot(LabelBaseDataExt p)
            {
                p.Lot = this.parNosLabels.FirstOrDefault((LabelBaseData f) => f.No == p.PackageNo)?.PackageNo;
            }

            /// <summary>
            /// Builds a tuple of lot key, grounding location and quantity. The lot key is Lot when
            /// it is not empty, otherwise PackageNo, otherwise the label No. For example, Lot "",
            /// PackageNo "P1" and No "S1" give ("P1", location of AsnSn "S1", Qty). The location is
            /// null when no AsnSn has that SN.
            /// </summary>
            internal Tuple<string, string, decimal> ToLotLocationQty(LabelBaseDataExt p) => new Tuple<string, string, decimal>((p.Lot.IsNotEmpty() ? p.Lot : (!p.PackageNo.IsNullOrEmpty() ? p.PackageNo : p.No)), this.asnSns.FirstOrDefault((AsnSn e) => e.SN == p.No)?.GroudingStorageLocationCode, p.Qty);
        }

        private sealed class PackingLabelGroupContext
        {
            public List<string> snNos;

            public List<string> scanNos;

            public Dictionary<double, List<double>> labelExDic;

            public PackingLabelGroupContext()
            {
            }

            /// <summary>
            /// Groups label ids by packing type, creating the list the first time a type appears.
            /// Ids 1 and 2 of type 7 give {7: [1, 2]}. A null PackingTypeId throws
            /// InvalidOperationException, and adding the same label twice records its id twice.
            /// </summary>
            internal void AddToPackingTypeGroup(PackingLabelEx w)
            {
                if (this.labelExDic.ContainsKey(w.PackingTypeId.Value))
                {
                    this.labelExDic[w.PackingTypeId.Value].Add(w.Id);
                }
                else
                {
                    this.labelExDic.Add(w.PackingTypeId.Value, new List<double>
                    {
                        w.Id
                    });
                }
            }
        }

        /// <summary>
        /// State shared while labels are moved to a new item, linking the ASN, the shipping order
        /// and the new item id.
        /// </summary>
        private sealed class ItemChangeContext
        {
            public string enterpriseName;

            public ReceiptController controller;

            public List<ItemLnModel> itemLnModels;

            public double warehouseId;

            public ShippingOrder shippingOrder;

            public double newItemId;

            public Asn asn;

            public List<ItemLnModel> lnModels;

            public ItemChangeContext()
            {
            }

            /// <summary>
            /// Removes the first line model whose LabelNo equals the pair's key and ignores the
            /// value. First throws InvalidOperationException when no model matches.
            /// </summary>
            internal void RemoveModel(KeyValuePair<string, double> m)
            {
                ItemLnModel itemLnModel = this.itemLnModels.First((ItemLnModel w) => w.LabelNo == m.Key);
                this.itemLnModels.Remove(itemLnModel);
            }

            /// <summary>
            /// Writes one history row per line model. The old item goes out and newItemId comes in,
            /// both with t.Qty. asn and shippingOrder must be set.
            /// </summary>
            internal ItemChangeHistory ToChangeHistory(ItemLnModel t) => new ItemChangeHistory
            {
                AsnId = this.asn.Id,
                ShippingOrderId = this.shippingOrder.Id,
                InItemId = this.newItemId,
                InQty = t.Qty,
                OutItemId = t.ItemId,
                OutQty = t.Qty
            };

            /// <summary>
            /// Replaces both fields with freshly fetched entities, so the uploads and any later use
            /// of this context see the stored records. The shipping order is uploaded first, then
            /// the ASN, both as item-change transactions.
            /// </summary>
            internal void UploadTransactions()
            {
                this.shippingOrder = RF.GetById<ShippingOrder>(this.shippingOrder.Id);
                this.asn = RF.GetById<Asn>(this.asn.Id);
                (AppRuntime.Service.Resolve<ShippingOrderUploadController>()).ShippingSaveInvTransactionsToInf(new List<ShippingOrder>
                {
                    this.shippingOrder
                }, this.shippingOrder.OrderType, 0, SourceType.ItemChange);
                (AppRuntime.Service.Resolve<AsnServiceUploadController>()).UploadTransactionsToInf(new List<Asn>
                {
                    this.asn
                }, this.asn.OrderType, 0, TransactionType.ItemChange, default(global::System.Nullable<bool>), default(global::System.Nullable<bool>));
            }

            /// <summary>
            /// Maps a label to an ItemLnModel and appends it to lnModels, not itemLnModels. A null
            /// location or warehouse id becomes 0, and a missing StorageLocation leaves the ERP
            /// warehouse fields null.
            /// </summary>
            internal void AddLnModel(PackingLabelSn w)
            {
                ItemLnModel itemLnModel = new ItemLnModel
                {
                    LabelNo = w.Sn,
                    Location = w.StorageLocationCode,
                    LocationId = (w.StorageLocationId.GetValueOrDefault()),
                    Qty = w.Qty,
                    UnitName = w.ItemUnitName,
                    ItemId = w.ItemId,
                    ItemCode = w.ItemCode,
                    ItemName = w.ItemName,
                    ItemManager = w.ItemManagerName,
                    ItemSpecificationModel = w.ItemSpecificationModel,
                    WarehouseId = (w.WarehouseId.GetValueOrDefault()),
                    WarehouseCode = w.WarehouseCode,
                    ErpWarehouseId = w.StorageLocation?.ErpWarehouseId,
                    ErpWarehouseCode = w.StorageLocation?.ErpWarehouse?.Code,
                    ItemLot = w.Lot,
                    ProductionDate = w.ProductionDate,
                    ExpirationDate = w.InvalidDate,
                    ProductionBatch = w.ProductBatch
                };
                this.lnModels.Add(itemLnModel);
            }
        }

        /// <summary>
        /// State for relabelling ASN details after an item change; it reaches the controller
        /// through itemChangeContext.
        /// </summary>
        private sealed class RelabelContext
        {
            public List<string> labelNos;

            public Dictionary<string, double> packingNoOnhandIds;

            public List<double> unbindIds;

            public List<double> onhandIds;

            public List<double> itemIds;

            public Dictionary<double, string> dic;

            public ItemPackageRuleDetail ruleDetail;

            public EntityList<PackingLabelEx> newLabels;

            public ItemChangeContext itemChangeContext;

            public RelabelContext()
            {
            }

            /// <summary>
            /// Looks up the detail's old serial in dic by detail id, which throws
            /// KeyNotFoundException when absent. It takes a new lot flag from the controller on
            /// each call, so each detail gets its own, and appends the generated labels to
            /// newLabels.
            /// </summary>
            internal void GenerateNewLabels(AsnDetail dtl)
            {
                string oldSn = this.dic[dtl.Id];
                string lotNumberFlag = this.itemChangeContext.controller.GenerateLotFlag();
                EntityList<PackingLabelEx> collection = AppRuntime.Service.Resolve<LabelController>().GenerationLabelByOldSn(dtl, this.ruleDetail, oldSn, null, lotNumberFlag);
                this.newLabels.AddRange(collection);
            }
        }

        private sealed class OnhandMatchContext
        {
            public ItemLnModel model;

            public OnhandMatchContext()
            {
            }

            /// <summary>
            /// Matches the onhand row whose id equals the model's OnhandId.
            /// </summary>
            internal bool IsModelOnhand(LotLpnOnhand w) => w.Id == this.model.OnhandId;
        }

        private sealed class OldSnContext
        {
            public string oldSn;

            public OldSnContext()
            {
            }

            /// <summary>
            /// Finds the first split of the old label: for oldSn "A100" only "A100-1" matches.
            /// </summary>
            internal bool IsFirstSplitLabel(PackingLabelEx p) => p.No == this.oldSn + "-1";
        }
    }
}
