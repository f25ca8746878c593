/*
 * Gathers and checks the data used when receipt goods are scanned. It builds one collect row per
 * qualifying ASN detail, and it validates a scanned packing label and the lowest-level labels
 * beneath it before returning their totals and per-label data. Packing labels are also mapped into
 * collect or blind-scan rows. ASN details and serial numbers are checked before a scan that
 * follows receiving. ValidateLabelData relies on both SetLabelData overloads, and
 * FirstScanCheckAfterCollect runs AfterCollectCheckAsnDtl in its prefixed mode. No state is kept
 * between calls; results go back through the passed list or the returned objects.
 */
using Newtonsoft.Json;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.WMS.Labels;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Services;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Shipment.Interfaces;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Packages;

namespace CYVIVO.WMS.Receipt.Interfaces
{
    public partial class ReceiptController : DomainController
    {
        /// <summary>
        /// Appends one CollectDetailData per ASN detail to the caller's list and leaves the list
        /// unchanged when no detail is found.
        /// </summary>
        private void GetAsnCollectData(Asn asn, List<CollectDetailData> results)
        {
            EagerLoadOptions eagerLoadOptions = new EagerLoadOptions();
            eagerLoadOptions.LoadWithViewProperty();
            // Save, Audit and Cancel are passed as the states this lookup is named to leave out,
            // so details still in those states should yield no row.
            var asnDtls = AppRuntime.Service.Resolve<AsnService>().GetAsnDetailsByNotState(asn.Id, new List<AsnState>
            {
                  AsnState.Save,
                  AsnState.Audit,
                  AsnState.Cancel,
            }, eagerLoadOptions);
            if (asnDtls.Count > 0)
            {
                // The label serial rows are fetched once for the whole ASN and then counted per
                // detail in memory, instead of querying once per detail.
                List<AsnSnData> packLabels = AppRuntime.Service.Resolve<AsnService>().GetLabelSnBaseDatasByAsnId(asn.Id);
                asnDtls.ForEach(p =>
                {
                    CollectDetailData item = new CollectDetailData
                    {
                        BillDtlId = p.Id,
                        BillNo = p.AsnNo,
                        ExpectQty = p.ExpectQty,
                        BillId = p.AsnId,
                        IsDelivery = asn.IsDelivery,
                        ItemCode = p.ItemCode,
                        ItemName = p.ItemName,
                        ItemSpecificationModel = p.ItemSpecificationModel,
                        ItemManagerName = p.ItemManagerName,
                        ItemUnitName = p.ItemUnitName,
                        LineNo = p.LineNo,
                        ItemId = p.ItemId,
                        LotCode = p.Lot,
                        SupplierName = p.AsnSupplierName,
                        UnReceiveQty = p.ExpectQty - (p.ActualQty > decimal.Zero ? p.ActualQty.Value : decimal.Zero),
                        ReceiveQty = p.ActualQty > decimal.Zero ? p.ActualQty.Value : decimal.Zero,
                        TobeRIDCount = packLabels.Count(f => f.AsnDetailId == p.Id),
                        BillType = asn.OrderType.ToLabel(),
                    };
                    results.Add(item);
                });
            }
        }

        public virtual BillCollectData ValidateIsMpnData(string scanNo, string asnNo, double warehouseId)
        {
            BillCollectData rst = new BillCollectData();
            return rst;
        }

        /// <summary>
        /// Checks run in a fixed order and the first failure throws: label exists, ASN number
        /// matches, no parent package, lowest labels carry items, and serial-level rules hold. Only
        /// then is the result built.
        /// </summary>
        public virtual BillCollectData ValidateLabelData(string scanNo, double warehouseId, string asnNo)
        {
            // Compared with the integer value of each serial row's SNState below; the meaning of
            // the value is not shown here.
            int outStorage = 30;
            var packingLabel = AppRuntime.Service.Resolve<PackingLabelExService>().GetPackingLabel(scanNo, false, new EagerLoadOptions().LoadWithViewProperty());
            if (packingLabel == null)
            {
                throw new ValidationException("扫描标签:[{0}]不存在或已作废!".L10nFormat(scanNo));
            }
            // True when at least one serial row of this label has the state held in outStorage.
            bool isMixSn = Query<PackingLabelSn>().Where(p => p.PackingLabelId == packingLabel.Id && (int)p.SNState == outStorage).Count() > 0;
            bool isSnManager = Query<ItemStockData>().Where(p => p.ItemId == packingLabel.ItemId && p.IsSnManage == true).Count() > 0;
            // Both flags are handed to ValidateAsnNo together with the scanned and stored ASN
            // numbers.
            AppRuntime.Service.Resolve<ILabel>().ValidateAsnNo(asnNo, packingLabel.AsnNo, isMixSn, isSnManager);
            // Only a top-level label is accepted, so any label with a PackageNo is refused.
            if (!packingLabel.PackageNo.IsNullOrEmpty())
            {
                throw new ValidationException("扫描标签:[{0}]不能存在上级条码:[{1}]".L10nFormat(scanNo, packingLabel.PackageNo));
            }
            var lowLabels = AppRuntime.Service.Resolve<PackingLabelExService>().GetLowestPackingLabelEx(scanNo, new EagerLoadOptions().LoadWithViewProperty());
            // Mixed-packing labels may lack an item; any other lowest label with no ItemId is
            // rejected.
            if (lowLabels.Any(f => f.ItemId == null && f.IsMixPacking == false))
            {
                throw new ValidationException("最下级标签存在空标签".L10N());
            }
            var labelIds = lowLabels.Select(p => p.Id).Distinct().ToList();
            // FirstOrDefault returns null when no lowest labels come back; that case and a first
            // label without an item are refused here. The item of the first label is taken to
            // stand for the whole scan.
            var firstLabel = lowLabels.FirstOrDefault();
            if (firstLabel?.ItemId == null)
            {
                throw new ValidationException("扫描标签:[{0}]的最下级标签没有物料".L10nFormat(scanNo));
            }
            var item = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(firstLabel.ItemId.Value);

            var isSn = AppRuntime.Service.Resolve<ItemExtController>().CheckIsSerialNumber(item);
            // The serial-number checks run only when the item check on the first label's stock
            // data returns true.
            if (isSn)
            {
                if (firstLabel.ItemPackageRuleId == null)
                {
                    throw new ValidationException("最下级条码没有包装规则{0}".L10nFormat(firstLabel.No));
                }
                var rule = Domain.RF.GetById<Packages.ItemPackageRule>(firstLabel.ItemPackageRuleId.Value);
                // Takes the first rule detail flagged IsSequence as the serial-number level of the
                // package rule.
                var detail = rule.ItemPackageRuleDetailList.FirstOrDefault(p => p.IsSequence == true);
                if (detail == null)
                {
                    throw new ValidationException("物料编码:{0}未维护物料包装规则明细的是否序列数据".L10nFormat(firstLabel.ItemCode));
                }
                // Every lowest label, not just the first, must use that detail's package unit as
                // its packing type.
                if (lowLabels.Any(p => p.PackingTypeId != detail.PackageUnitId))
                {
                    throw new ValidationException("扫描标签:[{0}]的最下级包装在其物料包装规则中不是序列号层级的包装".L10nFormat(scanNo));
                }
                // The serial state count is checked only when the first label has a lot. Any
                // positive count from the lowest label ids rejects the scan.
                if (firstLabel.Lot.IsNotEmpty())
                {
                    var lotBatchCount = AppRuntime.Service.Resolve<PackingLabelSnService>().GetLabelSnCountNotOutStorage(labelIds);
                    if (lotBatchCount > 0)
                    {
                        throw new ValidationException("扫描标签:[{0}]的最下级包装在序列号状态表存在并且不是出库".L10nFormat(scanNo));
                    }
                }
            }
            // Totals cover the lowest labels. For example, three labels of Qty 5, 5 and 2 give
            // SummaryQty 12 and SummaryRids 3.
            var rst = new BillCollectData()
            {
                SummaryQty = lowLabels.Sum(f => f.Qty),
                SummaryRids = lowLabels.Count(),
            };
            SetLabelData(packingLabel, rst);
            // A null ItemId fails this lifted comparison, so the lot lists stay empty. Otherwise
            // SetLabelData has copied the same ItemId into rst, so ItemId.Value below has a value.
            if (packingLabel.ItemId > 0)
            {
                var controller = AppRuntime.Service.Resolve<ItemBatchProgramController>();
                var batchDetails = controller.GetItemBatchProgramDetail(rst.ItemId.Value);
                // The three lists receive one entry per batch program detail in the same order, so
                // index i refers to the same detail in each list.
                batchDetails.ForEach(p =>
                {
                    rst.IsVisibleLotList.Add(p.InputType);
                    rst.LotTextList.Add(p.Name);
                    rst.DataTypeList.Add((int)p.Type);
                });
            }
            if (lowLabels.Count > 0)
            {
                // Adds one entry to SnListData for each lowest label, in the order the labels were
                // returned.
                lowLabels.ForEach(p =>
                {
                    rst.SnListData.Add(SetLabelData(p));
                });
            }
            return rst;
        }

        /// <summary>
        /// Fills an existing BillCollectData in place. LotAtt01 to LotAtt04 come from the
        /// production date, invalid date, collect time and product batch fields, and LotAtt05 to
        /// LotAtt12 are copied one to one.
        /// </summary>
        public virtual void SetLabelData(PackingLabelEx label, BillCollectData billCollectData)
        {
            billCollectData.No = label.No;
            billCollectData.AsnNo = label.AsnNo;
            // The label's SourceId is used as the ASN detail id and its SourceData as the line
            // number, as in the other mappings here.
            billCollectData.AsnDetailId = label.SourceId;
            billCollectData.ItemCode = label.ItemCode;
            billCollectData.ItemUnitName = label.ItemUnitName;
            billCollectData.ItemPackRuleId = label.ItemPackageRuleId;
            billCollectData.ItemExtPropName = label.ItemExtPropName;
            billCollectData.ItemId = label.ItemId;
            billCollectData.ItemName = label.ItemName;
            billCollectData.LineNo = label.SourceData;
            billCollectData.LotAtt01 = label.ProductionDate;
            billCollectData.LotAtt02 = label.InvalidDate;
            billCollectData.LotAtt03 = label.CollectTime;
            billCollectData.LotAtt04 = label.ProductBatch;
            billCollectData.LotAtt05 = label.LotAtt05;
            billCollectData.LotAtt06 = label.LotAtt06;
            billCollectData.LotAtt07 = label.LotAtt07;
            billCollectData.LotAtt08 = label.LotAtt08;
            billCollectData.LotAtt09 = label.LotAtt09;
            billCollectData.LotAtt10 = label.LotAtt10;
            billCollectData.LotAtt11 = label.LotAtt11;
            billCollectData.LotAtt12 = label.LotAtt12;
            billCollectData.LotCode = label.Lot;
            billCollectData.Qty = label.Qty;
        }

        /// <summary>
        /// Produces a new CollectDataBase with the same field mapping as the overload above. A
        /// change to one mapping should be made to the other as well.
        /// </summary>
        public virtual CollectDataBase SetLabelData(PackingLabelEx p)
        {
            CollectDataBase data = new CollectDataBase
            {
                No = p.No,
                AsnDetailId = p.SourceId,
                AsnNo = p.AsnNo,
                ItemCode = p.ItemCode,
                ItemExtPropName = p.ItemExtPropName,
                ItemId = p.ItemId,
                ItemName = p.ItemName,
                LineNo = p.SourceData,
                LotAtt01 = p.ProductionDate,
                LotAtt02 = p.InvalidDate,
                LotAtt03 = p.CollectTime,
                LotAtt04 = p.ProductBatch,
                LotAtt05 = p.LotAtt05,
                LotAtt06 = p.LotAtt06,
                LotAtt07 = p.LotAtt07,
                LotAtt08 = p.LotAtt08,
                LotAtt09 = p.LotAtt09,
                LotAtt10 = p.LotAtt10,
                LotAtt11 = p.LotAtt11,
                LotAtt12 = p.LotAtt12,
                LotCode = p.Lot,
                ItemUnitName = p.ItemUnitName,
                ItemPackRuleId = p.ItemPackageRuleId,
                Qty = p.Qty
            };
            return data;
        }

        /// <summary>
        /// Builds one blind-scan row per label. The batch-program fields are read once, from the
        /// first label's item, and copied onto every row.
        /// </summary>
        public virtual List<BlindScanNoDetail> BlindSetLabelData(EntityList<PackingLabelEx> lowLabels)
        {
            // Needs a non-empty list whose first label has an ItemId, because FirstOrDefault on an
            // empty list yields null and Value throws on a null ItemId.
            var itemId = lowLabels.FirstOrDefault().ItemId.Value;
            var controller = AppRuntime.Service.Resolve<ItemBatchProgramController>();
            var itemBatchProgramDetailList = controller.GetItemBatchProgramDetail(itemId);
            List<BlindScanNoDetail> rst = new List<BlindScanNoDetail>();
            // Returns set quantities keyed by label id, each key holding a list of decimals.
            var pcbQty = AppRuntime.Service.Resolve<PackingLabelExController>().PcbGetSetQty(lowLabels);
            lowLabels.ForEach(p =>
            {
                decimal oneSetQtys = 0;
                // Only the first quantity in the list is used. A label with no entry gets QtySet
                // 0.
                if (pcbQty.TryGetValue(p.Id, out List<decimal> oneSetQtyss))
                {
                    oneSetQtys = oneSetQtyss[0];
                }
                var item = new BlindScanNoDetail()
                {
                    ItemCode = p.ItemCode,
                    ItemName = p.ItemName,
                    ItemExtProp = p.ItemExtProp,
                    ItemExtPropName = p.ItemExtPropName,
                    LotCode = p.Lot,
                    TaskNo = p.InitTaskNo == "" ? "*" : p.InitTaskNo,
                    ProjectNo = p.InitProjectNo == "" ? "*" : p.InitProjectNo,
                    Sn = p.No,
                    Qty = p.Qty,
                    UnitName = p.ItemUnitName,
                    ItemId = p.ItemId.Value,
                    PackUnitId = p.PackingTypeId.Value,
                    ItemPackageRuleId = p.ItemPackageRuleId.Value,
                    OrderNo = p.OrderNo,
                    LotAtt01 = p.ProductionDate,
                    LotAtt02 = p.InvalidDate,
                    LotAtt03 = p.CollectTime,
                    LotAtt04 = p.ProductBatch,
                    LotAtt05 = p.LotAtt05,
                    LotAtt06 = p.LotAtt06,
                    LotAtt07 = p.LotAtt07,
                    LotAtt08 = p.LotAtt08,
                    LotAtt09 = p.LotAtt09,
                    LotAtt10 = p.LotAtt10,
                    LotAtt11 = p.LotAtt11,
                    LotAtt12 = p.LotAtt12,
                    QtySet = oneSetQtys,
                    AsnNo = p.AsnNo,
                };
                itemBatchProgramDetailList.ForEach(a =>
                {
                    item.IsVisibleLotList.Add(a.InputType);
                    item.LotTextList.Add(a.Name);
                    item.DataTypeList.Add((int)a.Type);
                });
                rst.Add(item);
            });
            return rst;
        }

        /// <summary>
        /// Uses the same field mapping as SetLabelData and also records the given top package
        /// number on the row.
        /// </summary>
        private CollectDataBase SetData(PackingLabelEx p, string topPack)
        {
            var data = new CollectDataBase
            {
                No = p.No,
                AsnNo = p.AsnNo,
                AsnDetailId = p.SourceId,
                LineNo = p.SourceData,
                ItemId = p.ItemId,
                ItemCode = p.ItemCode,
                ItemName = p.ItemName,
                ItemExtPropName = p.ItemExtPropName,
                ItemUnitName = p.ItemUnitName,
                LotCode = p.Lot,
                LotAtt01 = p.ProductionDate,
                LotAtt02 = p.InvalidDate,
                LotAtt03 = p.CollectTime,
                LotAtt04 = p.ProductBatch,
                LotAtt05 = p.LotAtt05,
                LotAtt06 = p.LotAtt06,
                LotAtt07 = p.LotAtt07,
                LotAtt08 = p.LotAtt08,
                LotAtt09 = p.LotAtt09,
                LotAtt10 = p.LotAtt10,
                LotAtt11 = p.LotAtt11,
                LotAtt12 = p.LotAtt12,
                Qty = p.Qty,
                TopPackage = topPack
            };
            return data;
        }

        /// <summary>
        /// Items whose IsSerialNumber is null are treated as not serial-managed and skip the check.
        /// </summary>
        private void CheckPackUnit(PackingLabelEx sn, string scanNo)
        {
            var itemStockData = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(sn.ItemId.Value);
            if (itemStockData.IsSerialNumber.GetValueOrDefault())
            {
                // The rule detail is looked up by the label's package rule and packing type. A
                // missing detail, or one not flagged IsSequence, rejects the label.
                var detail = AppRuntime.Service.Resolve<PackageController>().GetItemPackageRuleDetail(sn.ItemPackageRuleId.Value, sn.PackingTypeId.Value);
                if (detail is null || !detail.IsSequence)
                    throw new ValidationException("标签[{0}]最下级标签的包装层级不是序列号层级".L10nFormat(scanNo));
            }
        }

        /// <summary>
        /// Checks run in order and the first failing one throws. With isCheckScan set, each message
        /// is prefixed with the scan-condition text; otherwise the prefix is empty.
        /// </summary>
        private void AfterCollectCheckAsnDtl(EntityList<AsnDetail> asnDtls, Boolean isCheckScan = false)
        {
            var rst = string.Empty;
            List<double> asnDtlIds = asnDtls.Select(p => p.Id).ToList();
            if (isCheckScan)
                rst = "不符合码盘理货的条件。".L10N();
            // A detail LPN is accepted only when it equals the Star default value or is empty.
            if (asnDtls.Any(f => f.Lpn != Common.DefValues.Star && f.Lpn.IsNotEmpty()))
                throw new ValidationException(rst + "收货明细LPN不是*或空白".L10N());
            if (asnDtls.Any(f => f.QuaInspectionState == Inspections.QuaInspectionState.PartInspect))
                throw new ValidationException(rst + "收货明细不能是部分质检".L10N());
            if (asnDtls.Any(f => f.AsnState != AsnState.Collect && f.AsnState != AsnState.QuaInspection && f.AsnState != AsnState.Inspection && f.AsnState != AsnState.PartGrounding))
                throw new ValidationException(rst + "明细的状态需要是“已收货、已报检、已质检、部分上架”之一".L10N());
            if (asnDtls.Any(f => f.QuaInspectionProcess.GetValueOrDefault() == ProcessMode.CheckPick))
                throw new ValidationException(rst + "收货明细质检处理不能是挑选".L10N());
            var asnDisks = AppRuntime.Service.Resolve<AsnService>().GetAsnDisk(asnDtlIds);
            // Passes when no disk rows exist. For example, rows with LPNs "A" and "B" throw, while
            // a single row holding the Star value lets the check pass.
            if (asnDisks.Count > 0 && asnDisks.All(f => f.Lpn != Common.DefValues.Star))
                throw new ValidationException(rst + "收货明细没有关联*号码盘明细".L10N());
        }
        /// <summary>
        /// The warehouse is checked first, then the ASN details, and the serial rows only when some
        /// were supplied.
        /// </summary>
        private void FirstScanCheckAfterCollect(List<LabelSnLocationData> labelSns, double warehouseId, List<double> asnDtlIds)
        {
            if (labelSns.Any(f => f.WarehouseId != warehouseId))
                throw new ValidationException("序列号所在的仓库不是当前登录的仓库".L10N());
            // The details are reloaded by id rather than taken from the caller, so the checks see
            // stored state.
            var asnDtls = AppRuntime.Service.Resolve<AsnService>().GetAsnDetailList(asnDtlIds);
            AfterCollectCheckAsnDtl(asnDtls, true);
            if (labelSns.Count > 0)
            {
                var asnSns = AppRuntime.Service.Resolve<AsnService>().GetAsnSnGroudingDatas(labelSns.Select(f => f.Sn).Distinct().ToList());
                // The lookup is made with distinct SNs but compared with the full list count. For
                // example, three scanned SNs must return exactly three grounding rows.
                if (!(asnSns.Count == labelSns.Count))
                    throw new ValidationException("最下级条码没有在ASN的序列号页签中".L10N());
                // Any serial row already confirmed as grounded rejects the scan.
                if (asnSns.Any(f => f.GroudingConfirm))
                    throw new ValidationException("最下级条码在序列号页签已确认上架".L10N());
                if (asnSns.Any(f => f.Lpn != Common.DefValues.Star && f.Lpn.IsNotEmpty()))
                    throw new ValidationException("序列号LPN要是空或*".L10N());
            }
        }
    }
}
