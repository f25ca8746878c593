/*
 * Builds packing-label entities for an ASN line, either from MES packing relations or from remote
 * ASN detail events, saves the new ones and records their serial numbers. UpdatePcbPackingLabel
 * works top-down: it labels root packages first and records their Ids in a number-to-Id map. It
 * then labels nested packages, and finally item labels through HandleItemLabel, each looking up
 * the Id of its topmost package as RootId. Labels already in the collected data are written back
 * through UpdateLabelFromMes, and only labels whose PersistenceStatus is New are inserted.
 * InsertPackingLabel makes one self-rooted label per detail event, and InsertAsnSn turns a label
 * list into AsnSn rows and packing-label SN records.
 */
using CYVIVO.Commom.Entities;
using CYVIVO.Common;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.Receipt;
using CYVIVO.EventMessages.WMS.Receipt;
using CYVIVO.Items;
using CYVIVO.MES;
using CYVIVO.MES.TaskManagement;
using CYVIVO.Packages;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.PO;
using CYVIVO.QMS;
using CYVIVO.Rbac;
using CYVIVO.Resources;
using CYVIVO.ShipPlan;
using CYVIVO.Util;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.WMS.Receipt
{
    public partial class AsnController : DomainController, IAsnService
    {
        /// <summary>
        /// Returns the labels built from packingRelations and itemLabels. A duplicate No in
        /// labelDatas makes ToDictionary throw, and a duplicate root PackageNo makes dicPar.Add
        /// throw.
        /// </summary>
        public virtual EntityList<PackingLabelEx> UpdatePcbPackingLabel(AsnDetail asnDtl, IList<LabelCollectData> labelDatas, List<PackingRelation> packingRelations, List<ItemLabel> itemLabels)
        {
            var packingLabels = new EntityList<PackingLabelEx>();

            // Maps each root package number to the Id given to its label. Nested and item labels
            // look up their RootId here, so it must be filled before the second loop starts.
            Dictionary<string, double> dicPar = new Dictionary<string, double>();

            var asn = asnDtl.Asn;
            var labelDatasDic = labelDatas.ToDictionary(p => p.No);
            foreach (var rel in packingRelations.Where(f => f.ParentNo.IsNullOrEmpty()))
            {
                var packingLabel = new PackingLabelEx();
                var labelDataExit = labelDatasDic.ContainsKey(rel.PackageNo);
                // An Id is generated only for labels not collected yet. A collected label keeps its
                // stored Id, is written back through UpdateLabelFromMes and is not added to the
                // returned list.
                if (!labelDataExit) { packingLabel.GenerateId(); } else { packingLabel.Id = labelDatasDic[rel.PackageNo].Id; }
                // A root package is its own root.
                packingLabel.RootId = packingLabel.Id;

                packingLabel.AsnCreateTime = asnDtl.CreateDate;
                packingLabel.Remarks = asnDtl.Remark;
                packingLabel.CustomerId = asn.CustomerId;
                packingLabel.SupplierId = asn.SupplierId;
                packingLabel.GenerateDate = DateTime.Now;
                packingLabel.IsScrapped = false;
                packingLabel.ItemId = asnDtl.ItemId;
                packingLabel.ItemExtProp = asnDtl.ItemExtProp;
                packingLabel.ItemExtPropName = asnDtl.ItemExtPropName;
                packingLabel.ItemPackageRuleId = asnDtl.ItemPackageRuleId;
                packingLabel.No = rel.PackageNo;
                packingLabel.PackageNo = rel.ParentNo;
                packingLabel.PackingTypeId = rel.PackageUnitId;
                packingLabel.Qty = rel.ItemQty;
                packingLabel.SourceType = "MES包装导入".L10N();
                packingLabel.SourceData = asnDtl.LineNo;
                packingLabel.SourceId = asnDtl.Id;
                packingLabel.AsnNo = asnDtl.Asn.No;
                packingLabel.Lot = asnDtl.Lot;
                packingLabel.IsSample = asnDtl.IsSample;
                dicPar.Add(packingLabel.No, packingLabel.Id);
                // Lot attributes are copied only when the detail carries a real lot; when Lot
                // equals "LotDefault" they stay unset.
                if (packingLabel.Lot != "LotDefault")
                {
                    SetLotData(packingLabel, asnDtl);
                }
                if (labelDataExit) { UpdateLabelFromMes(packingLabel); } else { packingLabels.Add(packingLabel); }
            }
            // Nested packages are not added to dicPar, because RootId is resolved from the topmost
            // package only.
            foreach (var rel in packingRelations.Where(f => f.ParentNo.IsNotEmpty()))
            {
                var packingLabel = new PackingLabelEx();
                var labelDataExit = labelDatasDic.ContainsKey(rel.PackageNo);
                if (!labelDataExit) { packingLabel.GenerateId(); } else { packingLabel.Id = labelDatasDic[rel.PackageNo].Id; }

                string topNo = string.Empty;
                // topNo is filled by reference from the relation list, starting the walk from this
                // package's parent number.
                GetTopPackNos(packingRelations, rel.ParentNo, ref topNo);

                // The label's own Id is passed to GetValue as the default for a topNo missing from
                // dicPar. For example, package P2 under root P1 looks up P1 and takes the Id that
                // the first loop gave P1's label.
                packingLabel.RootId = dicPar.GetValue<double>(topNo, packingLabel.Id);
                packingLabel.AsnCreateTime = asnDtl.CreateDate;
                packingLabel.Remarks = asnDtl.Remark;
                packingLabel.CustomerId = asn.CustomerId;
                packingLabel.SupplierId = asn.SupplierId;
                packingLabel.GenerateDate = DateTime.Now;
                packingLabel.IsScrapped = false;
                packingLabel.ItemId = asnDtl.ItemId;
                packingLabel.ItemExtProp = asnDtl.ItemExtProp;
                packingLabel.ItemExtPropName = asnDtl.ItemExtPropName;
                packingLabel.ItemPackageRuleId = asnDtl.ItemPackageRuleId;
                packingLabel.No = rel.PackageNo;
                packingLabel.PackageNo = rel.ParentNo;
                packingLabel.PackingTypeId = rel.PackageUnitId;
                packingLabel.Qty = rel.ItemQty;
                packingLabel.SourceType = "MES包装导入".L10N();
                packingLabel.SourceData = asnDtl.LineNo;
                packingLabel.SourceId = asnDtl.Id;
                packingLabel.AsnNo = asnDtl.Asn.No;
                packingLabel.Lot = asnDtl.Lot;
                if (packingLabel.Lot != "LotDefault")
                {
                    SetLotData(packingLabel, asnDtl);
                }
                if (labelDataExit) { UpdateLabelFromMes(packingLabel); } else { packingLabels.Add(packingLabel); }
            }

            // This runs after both loops, so dicPar holds every root and packingLabels holds every
            // new package label; HandleItemLabel appends to that list and checks it for
            // duplicates.
            HandleItemLabel(asnDtl, labelDatas, packingRelations, itemLabels, packingLabels, dicPar);

            // The list can also hold collected item labels appended by HandleItemLabel. The New
            // filter limits the insert to unsaved entities, and the call is skipped when there are
            // none.
            if (packingLabels.Any(f => f.PersistenceStatus == Domain.PersistenceStatus.New))
            {
                AppRuntime.Service.Resolve<PackingLabelExService>().InsertPackingLabels(packingLabels.Where(f => f.PersistenceStatus == Domain.PersistenceStatus.New).AsEntityList(), OperateType.Create);
            }

            // The returned list includes the item labels appended by HandleItemLabel.
            return packingLabels;
        }

        /// <summary>
        /// Appends one label per item barcode to newLabels. Each label is typed with the package
        /// unit of the master package rule detail for the ASN line.
        /// </summary>
        private void HandleItemLabel(AsnDetail asnDtl, IList<LabelCollectData> labelDatas, List<PackingRelation> packingRelations, List<ItemLabel> itemLabels, EntityList<PackingLabelEx> newLabels, Dictionary<string, double> dicPar)
        {
            var asn = asnDtl.Asn;
            var packageUnitId = AppRuntime.Service.Resolve<PackageController>().GetMasterItemPackageRuleDetail(asnDtl.ItemPackageRuleId).PackageUnitId;

            foreach (var itemLabel in itemLabels)
            {
                // Relation may be null, which leaves parentNo null and skips the duplicate check
                // below.
                var parentNo = itemLabel.Relation?.PackageNo;
                //避免相同的包和条码存多条 
                if (parentNo.IsNotEmpty())
                {
                    var parent = newLabels.FirstOrDefault(a => a.No == parentNo);
                    // An item is skipped when its parent label in this batch already has the
                    // master package unit, so the parent and the barcode would be the same
                    // package. Item labels added below also carry packageUnitId, so a later item
                    // whose parent is an earlier item label is skipped too. Parents collected
                    // earlier are not in newLabels and never cause a skip.
                    if (parent is not null && parent.PackingTypeId == packageUnitId)
                    {
                        continue;
                    }
                }
                var newLabel = new PackingLabelEx();
                var labelDataExit = labelDatas.Any(p => p.No == itemLabel.Label);
                // Only barcodes that are absent from labelDatas get a generated Id.
                if (!labelDataExit)
                {
                    newLabel = new PackingLabelEx();
                    newLabel.GenerateId();
                }
                newLabel.CustomerId = asn.CustomerId;
                newLabel.SupplierId = itemLabel.SupplierId;
                newLabel.GenerateDate = DateTime.Now;
                newLabel.IsScrapped = false;
                newLabel.ItemId = itemLabel.ItemId;
                newLabel.ItemExtProp = asnDtl.ItemExtProp;
                newLabel.ItemExtPropName = asnDtl.ItemExtPropName;
                newLabel.ItemPackageRuleId = asnDtl.ItemPackageRuleId;
                newLabel.No = itemLabel.Label;
                newLabel.PackageNo = parentNo;
                newLabel.PackingTypeId = packageUnitId; //获取对应的包装ID
                newLabel.Qty = itemLabel.Qty;
                newLabel.SourceType = "MES包装导入".L10N();
                newLabel.SourceData = asnDtl.LineNo;
                newLabel.SourceId = asnDtl.Id;
                newLabel.AsnNo = asnDtl.Asn.No;
                newLabel.Lot = asnDtl.Lot;
                var topNo = string.Empty;
                GetTopPackNos(packingRelations, newLabel.PackageNo, ref topNo);

                // RootId comes from the topmost package in dicPar, with the label's own Id passed
                // as the default.
                newLabel.RootId = dicPar.GetValue<double>(topNo, newLabel.Id);
                if (newLabel.Lot != "LotDefault")
                {
                    SetLotData(newLabel, asnDtl);
                }
                // Unlike in the package loops, a collected item label is both added to the list
                // and written back; the caller only inserts labels whose status is New.
                newLabels.Add(newLabel);
                if (labelDataExit) { UpdateLabelFromMes(newLabel); }
            }
        }

        /// <summary>
        /// Creates one label per remote ASN detail event, all typed with the master package unit of
        /// the detail's package rule, and inserts the whole list in a single call.
        /// </summary>
        public virtual EntityList<PackingLabelEx> InsertPackingLabel(Asn asn, AsnDetail asnDetail, List<PackingRelation> packingRelations, List<EventMessages.Receipt.RemoteAsnDTLEvent> detailList)
        {
            var newLabels = new EntityList<PackingLabelEx>();
            var packageUnitId = AppRuntime.Service.Resolve<PackageController>().GetMasterItemPackageRuleDetail(asnDetail.ItemPackageRuleId).PackageUnitId;
            detailList.ForEach(p =>
            {
                // SN becomes the label number and ExpectQty its quantity, while PackageNo, UDI and
                // LotAtt08/09 come from the event instead of the ASN detail.
                AddPackingLabelList(p.SN, p.UDI, p.ExpectQty, asnDetail, asn, newLabels, packageUnitId, p.PackageNo, p.LotAtt08, p.LotAtt09);
            });
            AppRuntime.Service.Resolve<PackingLabelExService>().InsertPackingLabels(newLabels, OperateType.Create);
            return newLabels;
        }

        /// <summary>
        /// 生成ASN序列号
        /// </summary>
        /// <param name="packingLabels"></param>
        /// <param name="asnDtl"></param>
        public virtual void InsertAsnSn(Asn asn, AsnDetail asnDtl, EntityList<PackingLabelEx> packingLabels,Dictionary<double,WMS.Common.ItemStockData> itemStockDataDic) 
        {
            // This list stays empty unless the order type is Receipt, and it is still passed to
            // SavePackingLabelSns.
            var packingLabelSns = new EntityList<PackingLabelSn>();
            if (asn.OrderType == OrderType.Receipt)
            {
                // Existing ASN serials are kept. A null list is replaced by an empty one before
                // the new rows are appended and set back on the asn.
                var asnSns = asn.GetAsnSn();
                if (asnSns == null)
                {
                    asnSns = new EntityList<AsnSn>();
                }
                asnSns.AddRange(CreateAsnSn(packingLabels, asnDtl, asn));
                asn.SetAsnSn(asnSns);

                // Shared by every CreatePackLabelSn call in this loop.
                var locationDics = new Dictionary<string, WMS.Labels.LabelSnLocationData>();
                foreach (var packLabel in packingLabels)
                {
                    // A label whose item has no entry in itemStockDataDic gets no SN record, and a
                    // null ItemId looks up key 0.
                    if (itemStockDataDic.TryGetValue(packLabel.ItemId.GetValueOrDefault(), out var itemStockData))
                    {
                        // Each record is created in the Received state from the label's number and
                        // Id.
                        var packingLabelSn = AppRuntime.Service.Resolve<CommonCollectServcie>().CreatePackLabelSn(packLabel.No, packLabel.Id, asn, asnDtl, null, itemStockData, locationDics, false, SNState.Received);
                        packingLabelSns.Add(packingLabelSn);
                    }
                }
            }
            AppRuntime.Service.Resolve<PackingLabelSnService>().SavePackingLabelSns(packingLabelSns);
        }
        /// <summary>
        /// Builds one unprinted, sequence-tracked label from an ASN detail and appends it. Each
        /// label gets a fresh Id and is its own root, even when packageNo names a parent.
        /// </summary>
        private void AddPackingLabelList(string no, string udi, decimal qty, AsnDetail asnDetail, Asn asn, EntityList<PackingLabelEx> packingLabelList, double packageUnitId, string packageNo, string lotAtt08, string lotAtt09)
        {
            var packLable = new PackingLabelEx();
            packLable.GenerateId();
            packLable.RootId = packLable.Id;
            packLable.No = no;
            packLable.Qty = qty;
            packLable.UDI = udi;
            packLable.PackageNo = packageNo;
            packLable.Lot = asnDetail.Lot;
            // Only lot attributes 01, 02, 04 and 06 come from the detail here, with no
            // "LotDefault" check of the kind that guards SetLotData; 08 and 09 come from the
            // caller.
            packLable.ProductionDate = asnDetail.LotAtt01;
            packLable.InvalidDate = asnDetail.LotAtt02;
            packLable.ProductBatch = asnDetail.LotAtt04;
            packLable.LotAtt06 = asnDetail.LotAtt06;
            packLable.AsnNo = asn.No;
            packLable.OrderNo = asnDetail.OrderNo;
            packLable.GenerateDate = DateTime.Now;
            packLable.IsPrinted = false;
            packLable.PrintTimes = 0;
            packLable.IsScrapped = false;
            packLable.PrintDate = null;
            packLable.SourceType = "ASN";
            packLable.SourceData = asnDetail.LineNo;
            packLable.SourceId = asnDetail.Id;
            packLable.CollectTime = asnDetail.CollectDate;
            packLable.Remarks = asnDetail.Remark;
            packLable.ItemId = asnDetail.ItemId;
            packLable.ItemExtProp = asnDetail.ItemExtProp;
            packLable.ItemExtPropName = asnDetail.ItemExtPropName;
            packLable.SupplierId = asn.SupplierId;
            packLable.CustomerId = asn.CustomerId;
            packLable.ItemPackageRuleId = asnDetail.ItemPackageRuleId;
            packLable.PackingTypeId = packageUnitId;
            packLable.LotAtt08 = lotAtt08;
            packLable.LotAtt09 = lotAtt09;
            packLable.FSerialNote = asnDetail.SnRemark;
            packLable.IsSequence = true;
            packLable.IsSample = asnDetail.IsSample;
            packingLabelList.Add(packLable);
        }

        /// <summary>
        /// Maps each label to one AsnSn row for the ASN line, using the label number as SN and
        /// leaving PackageNo empty; nothing is saved here.
        /// </summary>
        private EntityList<AsnSn> CreateAsnSn(EntityList<PackingLabelEx> packingLabelList, AsnDetail asnDetail, Asn asn)
        {
            // 赋值
            var asnSns = new EntityList<AsnSn>();
            foreach (var packingLabel in packingLabelList)
            {
                var asnSn = new AsnSn();
                asnSn.LineNo = asnDetail.LineNo;
                asnSn.PackageNo = string.Empty;
                asnSn.SN = packingLabel.No;
                asnSn.Qty = packingLabel.Qty;
                asnSn.Item = packingLabel.Item;
                asnSn.SourceType = CYVIVO.Inventory.Task.SourceType.MESASN;
                asnSn.AsnId = asn.Id;
                asnSn.AsnDetailId = asnDetail.Id;
                asnSn.FSerialNote = asnDetail.SnRemark;
                asnSns.Add(asnSn);
            }
            return asnSns;
        }

        /// <summary>
        /// Copies lot attributes from the ASN detail onto a label. Attributes 01, 02 and 04 go to
        /// the production date, invalid date and batch fields, 05 to 12 are copied by name, and 03
        /// is not copied.
        /// </summary>
        private void SetLotData(PackingLabelEx packingLabel, AsnDetail asnDtl)
        {
            packingLabel.ProductionDate = asnDtl.LotAtt01;
            packingLabel.InvalidDate = asnDtl.LotAtt02;
            packingLabel.ProductBatch = asnDtl.LotAtt04;
            packingLabel.LotAtt05 = asnDtl.LotAtt05;
            packingLabel.LotAtt06 = asnDtl.LotAtt06;
            packingLabel.LotAtt07 = asnDtl.LotAtt07;
            packingLabel.LotAtt08 = asnDtl.LotAtt08;
            packingLabel.LotAtt09 = asnDtl.LotAtt09;
            packingLabel.LotAtt10 = asnDtl.LotAtt10;
            packingLabel.LotAtt11 = asnDtl.LotAtt11;
            packingLabel.LotAtt12 = asnDtl.LotAtt12;
        }
    }
}
