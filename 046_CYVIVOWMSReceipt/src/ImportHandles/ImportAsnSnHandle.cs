/*
 * Imports serial numbers for the lines of one ASN from spreadsheet rows, checks them, then saves
 * ASN serial records and creates or updates their packing labels. CreaetColumnValid registers
 * per-row validators that look up the ASN detail, item, package rule and stock data and keep them
 * in the private dictionaries. Those validators return true and report problems by appending text
 * to the row's message column. ProcessBusinessDataHandle then stops if any row has a message, runs
 * VaildSnData over all rows to fill the serial and label caches, and inside one transaction
 * inserts the AsnSn rows and calls ImportAsnSnLabelData. Dispose empties and drops all caches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using CYVIVO.Core.Common.Controllers;
using CYVIVO.Core.Enums;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Common.ImportHelper;
using CYVIVO.Services;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.Items;
using CYVIVO.Packages;

namespace CYVIVO.WMS.Receipt.ImportHandles
{
    /// <summary>
    /// Asn序列号导入实现
    /// </summary>
    [Service(FallbackType = typeof(ImportAsnSnHandle), ServiceLifeStyle = ServiceLifeStyle.Self)]
    public class ImportAsnSnHandle : IDisposable, IBusinessImport
    {
        /// <summary>
        /// The order of this list matters: ColIndex returns a position in it, and that position is
        /// used as the DataRow column index, so sheet columns must come in this order. VaildSnData
        /// also reads positions 0, 1, 2 and 4 directly as line number, parent barcode, serial
        /// number and quantity.
        /// </summary>
        public List<string> ColumnNameList { get; set; } = new List<string> { "行号", "上级条码", "序列号", "物料编码", "数量", "LPN" };

        // Row 里的数据  key为行号 , 校验缓存用
        private Dictionary<string, AsnDetail> dicAsnDetail;

        // Row 里的数据  key为Sn , 校验缓存用
        private Dictionary<string, LabelSnLocationData> dicSn;

        // Row 里的数据  key为Sn , 校验缓存用
        private Dictionary<string, PackingLabelEx> dicSnLabel;

        // Row 里的数据  key为PackageNo , 校验缓存用
        private List<string> dicPackageNoLabel = new List<string>();

        // Row 里的数据  key为包装规则Id , 校验缓存用
        private Dictionary<double, ItemPackageRule> dicItemPackageRule;

        // Row 里的数据  key为物料Id , 校验缓存用
        private Dictionary<double, ItemPackageRuleDetail> dicItemPackageRuleDetail;

        // Row 里的数据  key为物料编码 , 校验缓存用
        private Dictionary<string, Item> dicItem;

        // Row 里的数据    校验缓存用
        private Dictionary<double, ItemStockData> dicItemStockData;

        /// <summary>
        /// 标签动态业务数据结构体
        /// </summary>
        public class LabelSnData
        {
            public string Sn { get; set; }

            public string ParentNo { get; set; }

            public decimal Qty { get; set; }

            public DataRow Dr { get; set; }
        }

        /// <summary>
        /// Filled by CreaetColumnValid, keyed by the column names from ColumnNameList.
        /// </summary>
        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }

        /// <summary>
        /// Line number, parent barcode, item and quantity each get a callback that runs per row.
        /// The LPN and serial columns get none: the LPN is checked inside VaildLineNo, and serial
        /// numbers are checked across all rows at once in VaildSnData. Returns this so the call can
        /// be chained.
        /// </summary>
        public IBusinessImport CreaetColumnValid()
        {
            ColumnValidList = new Dictionary<string, ValidColumn>();

            ColumnValidList.Add(ColumnNameList[0], new ValidColumn(ImportDataType.String, true, VaildLineNo, allowReplace: true));

            ColumnValidList.Add(ColumnNameList[1], new ValidColumn(ImportDataType.String, false, VaildPackageNo, allowReplace: true));

            ColumnValidList.Add(ColumnNameList[3], new ValidColumn(ImportDataType.String, true, VaildItem, allowReplace: true));

            ColumnValidList.Add(ColumnNameList[4], new ValidColumn(ImportDataType.String, true, VaildQty, allowReplace: true));

            ColumnValidList.Add(ColumnNameList[5], new ValidColumn(ImportDataType.String, false,
                 allowReplace: true));

            // The serial column alone uses StringWithWorkSheet as its data type.
            ColumnValidList.Add(ColumnNameList[2], new ValidColumn(ImportDataType.StringWithWorkSheet, true, allowReplace: true));

            return this;
        }

        /// <summary>
        /// 实现IDisposable接口
        /// </summary>
        public void Dispose()
        {
            if (dicAsnDetail != null)
            {
                dicAsnDetail.Clear();
                dicAsnDetail = null;
            }

            if (dicSn != null)
            {
                dicSn.Clear();
                dicSn = null;
            }

            if (dicSnLabel != null)
            {
                dicSnLabel.Clear();
                dicSnLabel = null;
            }

            if (dicPackageNoLabel != null)
            {
                dicPackageNoLabel.Clear();
                dicPackageNoLabel = null;
            }

            if (dicItemPackageRule != null)
            {
                dicItemPackageRule.Clear();
                dicItemPackageRule = null;
            }

            if (dicItemPackageRuleDetail != null)
            {
                dicItemPackageRuleDetail.Clear();
                dicItemPackageRuleDetail = null;
            }

            if (dicItem != null)
            {
                dicItem.Clear();
                dicItem = null;
            }

            if (dicItemStockData != null)
            {
                dicItemStockData.Clear();
                dicItemStockData = null;
            }
        }

        /// <summary>
        /// Resolves the ASN detail from the ASN id in the row's ParentId column and the line
        /// number, checks its state, the row's LPN and its package rule, and caches the detail by
        /// line number. The detail is cached only when every check passes, so a failing line number
        /// is looked up again on each later row that uses it. Always returns true.
        /// </summary>
        private bool VaildLineNo(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;

            if (dicAsnDetail == null)
                dicAsnDetail = new Dictionary<string, AsnDetail>();

            if (dicItemPackageRule == null)
                dicItemPackageRule = new Dictionary<double, ItemPackageRule>();

            var value = obj.ToString();

            // The LPN is read by position, using the same position rule as every other column
            // lookup.
            var lpn = dr[ColIndex(ColumnNameList[5])].ToString();

            // Once a line number is cached, later rows with the same line number return here
            // after only their own LPN is checked.
            if (dicAsnDetail.ContainsKey(value))
            {
                messageTip = ValidLpn(dicAsnDetail[value], lpn);
                if (!StringExtension.IsNullOrEmpty(messageTip))
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;
            }

            var parentId = dr[ImportDataHandle.ParentId].ToString().Trim();
            double asnId;
            // If the parent id does not parse, asnId stays 0 and the lookup is made with 0.
            double.TryParse(parentId, out asnId);

            var asnDetail = AppRuntime.Service.Resolve<AsnService>().GetAsnDetailId(asnId, value);

            if (asnDetail == null)
            {
                messageTip = "行号不存在于系统;".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;
            }

            // Only New, Audit and PartCollect details accept serial data; any other state records
            // a message.
            if (asnDetail.AsnState != AsnState.New && asnDetail.AsnState != AsnState.Audit && asnDetail.AsnState != AsnState.PartCollect)
            {
                messageTip = "对应的ASN明细已经收货，不能再导入序列数据;".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;
            }

            messageTip = ValidLpn(asnDetail, lpn);
            if (!StringExtension.IsNullOrEmpty(messageTip))
            {
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;
            }

            // The rule is loaded only when it is not cached yet. When it is cached this stays
            // null, and the check at 208 then keeps the cached rule instead of overwriting it with
            // null.
            ItemPackageRule itemPackageRule = null;
            if (!dicItemPackageRule.ContainsKey(asnDetail.ItemPackageRuleId))
            {
                itemPackageRule = RF.GetById<ItemPackageRule>(asnDetail.ItemPackageRuleId);

                if (itemPackageRule == null)
                {
                    messageTip = "ASN明细包装规则不存在;".L10N();
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    return true;
                }
            }

            // This is the cache entry VaildItem, VaildSnData, ImportAsnSnLabelData and
            // ProcessBusinessDataHandle later read by line number.
            dicAsnDetail.Add(value, asnDetail);

            if (!dicItemPackageRule.ContainsKey(asnDetail.ItemPackageRuleId))
            {
                dicItemPackageRule.Add(asnDetail.ItemPackageRuleId, itemPackageRule);
            }
            return true;
        }

        /// <summary>
        /// Checks that the parent barcode is not already a label number. Barcodes that passed are
        /// kept in dicPackageNoLabel, so a package shared by many serial rows is checked against
        /// the label table once. Always returns true.
        /// </summary>
        private bool VaildPackageNo(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;

            if (dr[ColIndex(ColumnNameList[1])] == null)
            {
                return true;
            }

            var packageNo = dr[ColIndex(ColumnNameList[1])].ToString();

            if (dicPackageNoLabel == null)
                dicPackageNoLabel = new List<string>();

            // A barcode already accepted for an earlier row is accepted again without a query.
            if (dicPackageNoLabel.Contains(packageNo)) return true;

            var count = AppRuntime.Service.Resolve<PackingLabelExService>().CheckLabelExists(packageNo);
            if (count > 0)
            {
                messageTip = "上级条码重复,已存在标签表;".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;
            }

            dicPackageNoLabel.Add(packageNo);
            return true;
        }

        /// <summary>
        /// Returns an empty string when the LPN fits the detail, otherwise the message text. A
        /// detail with IsEncodingDisk needs a non-empty LPN that CheckDiskNotReceive accepts for
        /// that detail id; any other detail must have an empty LPN.
        /// </summary>
        private string ValidLpn(AsnDetail asnDetail, string lpn)
        {
            var msg = string.Empty;
            if (asnDetail.IsEncodingDisk)
            {
                if (lpn.IsNullOrEmpty())
                {
                    msg = "ASN明细行有码盘,LPN(托盘号)不能为空;".L10N();
                }
                else
                {
                    var result = AppRuntime.Service.Resolve<AsnService>().CheckDiskNotReceive(lpn, asnDetail.Id);
                    if (!result)
                    {
                        msg = "LPN(托盘号)未存在当前ASN明细下的码盘明细中;".L10N();
                    }
                }
            }
            else
            {
                if (!lpn.IsNullOrEmpty())
                {
                    msg = "ASN明细行未码盘,LPN(托盘号)不能维护;".L10N();
                }
            }
            return msg;
        }

        /// <summary>
        /// Checks that the row's item code matches its cached ASN detail, that the item is
        /// serial-managed, and that the detail's package rule has a serial level. On success it
        /// caches the item by code and that serial-level rule detail by item id. Rows whose line
        /// number was not cached by VaildLineNo are skipped. Always returns true.
        /// </summary>
        private bool VaildItem(object obj, out string messageTip, DataRow dr)
        {
            if (dicItem == null) dicItem = new Dictionary<string, Item>();
            if (dicItemStockData == null) dicItemStockData = new Dictionary<double, ItemStockData>();
            if (dicItemPackageRuleDetail == null) dicItemPackageRuleDetail = new Dictionary<double, ItemPackageRuleDetail>();

            messageTip = string.Empty;
            var value = obj.ToString();

            var lineNo = dr[ColIndex(ColumnNameList[0])].ToString();
            if (dicAsnDetail == null || dicAsnDetail.Count == 0 || !dicAsnDetail.ContainsKey(lineNo)) return true;
            var asnDetail = dicAsnDetail[lineNo];

            Item item = null;
            if (dicItem.ContainsKey(value))
            {
                item = dicItem[value];
            }
            else
            {
                // A code that is not in the cache is looked up on each row until it passes. If the
                // lookup finds nothing, item is null and the comparison below reports a mismatch.
                item = AppRuntime.Service.Resolve<ItemController>().GetItemFromCode(value);
            }

            if (asnDetail.ItemId != item?.Id)
            {
                messageTip = "行号与ASN明细的物料信息不一致;".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;
            }

            // Once a code is cached, later rows with that code stop here, so the remaining checks
            // run once per item code.
            if (dicItem.ContainsKey(value))
            {
                return true;
            }

            var itemExtController = AppRuntime.Service.Resolve<ItemExtController>();
            ItemStockData itemStockData;
            if (dicItemStockData.ContainsKey(item.Id))
            {
                itemStockData = dicItemStockData[item.Id];
            }
            else
            {
                // Fetched by the detail's ItemId, which equals item.Id after the check at 294.
                // Cached per item id.
                itemStockData = itemExtController.GetItemStockData(dicAsnDetail[lineNo].ItemId);
                dicItemStockData.Add(item.Id, itemStockData);
            }

            if (!itemExtController.CheckIsSerialNumber(itemStockData))
            {
                messageTip = "物料不是序列号管理物料;".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;
            }
            ItemPackageRule itemPackageRule;
            // The rule is present only if VaildLineNo cached it for some line.
            if (!dicItemPackageRule.TryGetValue(asnDetail.ItemPackageRuleId, out itemPackageRule))
            {
                messageTip = "ASN明细包装规则不存在;".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;
            }
            // The serial level is the first rule detail marked IsSequence.
            var itemPackageRuleDetail = itemPackageRule.ItemPackageRuleDetailList.FirstOrDefault(p => p.IsSequence);
            if (itemPackageRuleDetail != null)
            {
                // A parent barcode is refused when the serial level has the largest Qty among the
                // rule's details. Example: with levels 1 (IsSequence), 10 and 100, a parent is
                // allowed. If the IsSequence level were 100, the highest, the row is rejected.
                if (!string.IsNullOrEmpty(dr[ColIndex(ColumnNameList[1])]?.ToString()) && itemPackageRuleDetail.Qty == itemPackageRule.ItemPackageRuleDetailList.Max(q => q.Qty))
                {
                    messageTip = "序列号为最高包装层级,不能有上级包装;".L10N();
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    return true;
                }
            }
            else
            {
                messageTip = "包装规则明细中未找到是否序列数据;".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;
            }

            dicItem.Add(value, item);
            // Only the first serial-level detail seen for an item id is kept. ImportAsnSnLabelData
            // and VaildSnData read it by item id.
            if(!dicItemPackageRuleDetail.ContainsKey(dicAsnDetail[lineNo].ItemId)) dicItemPackageRuleDetail.Add(dicAsnDetail[lineNo].ItemId, itemPackageRuleDetail);
            return true;
        }

        /// <summary>
        /// Checks all rows' serial numbers together against existing labels and serial locations,
        /// and returns false if any row failed. For each distinct serial it records the existing
        /// label, or null, in dicSnLabel and the existing serial location data, or null, in dicSn.
        /// ImportAsnSnLabelData uses these pairs to decide between creating and updating.
        /// </summary>
        private bool VaildSnData(DataRow[] drs)
        {
            if (dicSn == null)
                dicSn = new Dictionary<string, LabelSnLocationData>();

            if (dicSnLabel == null)
                dicSnLabel = new Dictionary<string, PackingLabelEx>();

            // Position 2 is the serial column.
            var sns = drs.Select(f => f[2].ToString()).ToList();

            // Any existing label whose parent is one of the imported serials means that serial is
            // already a package. This returns before the caches are filled.
            var labelBaseDataByParentNos = AppRuntime.Service.Resolve<PackingLabelExService>().GetLabelBaseDatasByParentNos(sns);
            if (labelBaseDataByParentNos.Any())
            {
                // PackageNo on these child labels holds the parent numbers, which here are the
                // imported serials.
                var hasSon = labelBaseDataByParentNos.Select(f => f.PackageNo).Distinct().ToList();
                drs.Where(f => hasSon.Contains(f[2].ToString())).ForEach(dr =>
                {
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, "序列号不能有下级条码;".L10N());
                });

                return false;
            }

            //标签正常的包装维护判断
            var labelDic = AppRuntime.Service.Resolve<PackingLabelExService>().GetPackingLabels(sns).ToDictionary(p => p.No);

            // Serial location rows belonging to those labels, keyed by serial.
            var snLabelDic =
                AppRuntime.Service.Resolve<PackingLabelSnService>()
                    .GetLabelSnLocationDatasByLabelIds(labelDic.Values.Select(f => f.Id).ToList())
                    .ToDictionary(p => p.Sn);


            var flagIsSuccess = true;
            labelDic.Values.ForEach(p =>
            {
                LabelSnLocationData sn;
                snLabelDic.TryGetValue(p.No, out sn);
                // The first sheet row carrying this serial receives any message.
                var dr = drs.FirstOrDefault(a => a[2].ToString() == p.No);
                // The same serial appearing on more than one sheet row is rejected before the
                // other checks.
                if (sns.Count(a => a == p.No) > 1)
                {
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, "序列号不能重复;".L10N());
                    flagIsSuccess = false;
                }
                else if (dr[2].ToString() == dr[1].ToString())
                {
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, "序列号与上级条码不能重复;".L10N());
                    flagIsSuccess = false;
                }
                else
                {
                    var lineNo = dr[0].ToString();
                    var asnDetail = dicAsnDetail[lineNo];
                    ItemPackageRuleDetail itemPackageRuleDetail;
                    dicItemPackageRuleDetail.TryGetValue(asnDetail.ItemId, out itemPackageRuleDetail);
                    // A serial that already has a label must come without a parent barcode in this
                    // import.
                    if (dr[1].ToString() != "")
                    {
                        AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, "序列号存在上级条码时，不能存在于标签表;".L10N());
                        flagIsSuccess = false;
                    }
                    else if (p.IsScrapped)
                    {
                        AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, "序列号已作废;".L10N());
                        flagIsSuccess = false;
                    }
                    else if (p.Qty != decimal.Parse(dr[4].ToString()))
                    {
                        AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, "序列号导入数量与标签表数量不一致;".L10N());
                        flagIsSuccess = false;
                    }
                    else if (p.PackingTypeId != itemPackageRuleDetail.PackageUnitId)
                    {
                        AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, "物料包装规则明细维护是否序列包装层级与标签表中的包装层级不一致;".L10N());
                        flagIsSuccess = false;
                    }
                    else if (p.ItemId != asnDetail.ItemId || p.Lot != asnDetail.Lot)
                    {
                        AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, "在标签表的物料编码、批次与导入的物料编码、批次不一致;".L10N());
                        flagIsSuccess = false;
                    }
                    else
                    {
                        // A label with no serial location row passes here, and
                        // ImportAsnSnLabelData then creates the serial record.
                        if (sn != null)
                        {
                            if (sn.SNState != SNState.OnStock)
                            {
                                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, "序列状态不是出库状态;".L10N());
                                flagIsSuccess = false;
                            }
                        }
                    }
                }

                // labelDic has one entry per serial number, so each number is added once.
                dicSn.Add(p.No, sn);

                dicSnLabel.Add(p.No, p);
            });

            // Serials with no existing label get only the duplicate and same-as-parent checks.
            // Distinct keeps each one to a single cache entry.
            sns.Where(p => !labelDic.ContainsKey(p)).Distinct().ForEach(p =>
            {
                var dr = drs.FirstOrDefault(a => a[2].ToString() == p);
                if (sns.Count(a => a == p) > 1)
                {
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, "序列号不能重复;".L10N());
                    flagIsSuccess = false;
                }
                else if (dr[2].ToString() == dr[1].ToString())
                {
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, "序列号与上级条码不能重复;".L10N());
                    flagIsSuccess = false;
                }
                
                // A null in both caches marks the serial for a new label and a new serial record.
                dicSn.Add(p, null);

                dicSnLabel.Add(p, null);
            });

            return flagIsSuccess;
        }

        /// <summary>
        /// 校验是否被使用
        /// </summary>
        /// <param name="dtl"></param>
        /// <param name="snLabel"></param>
        /// <param name="messageTip"></param>
        /// <param name="dr"></param>
        /// <returns></returns>
        public virtual bool VaildSnOnhand(AsnDetail dtl, PackingLabelSn snLabel, string messageTip, DataRow dr)
        {
            return true;
        }

        /// <summary>
        /// Overridable hook; this version accepts every input.
        /// </summary>
        public virtual bool ValidateCombimeLabel(double itemId, string sn, bool isHasSn, string messageTip, DataRow dr)
        {
            return true;
        }

        /// <summary>
        /// Records a message only when the value is present but does not parse as a decimal; a null
        /// value passes. Always returns true.
        /// </summary>
        private bool VaildQty(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;

            if (obj != null)
            {
                decimal outVal;
                if (!decimal.TryParse(obj.ToString(), out outVal))
                {
                    messageTip = "数量不正确;".L10N();
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                }
            }

            return true;
        }

        /// <summary>
        /// 更新原数据
        /// </summary>
        /// <param name="asn"></param>
        /// <param name="newAsnSns"></param>
        public virtual void ImportAsnSnLabelData(Asn asn, EntityList<AsnSn> newAsnSns)
        {
            if (!newAsnSns.Any()) return;

            var snService = AppRuntime.Service.Resolve<PackingLabelSnService>();
            var labelService = AppRuntime.Service.Resolve<PackingLabelExService>();

            var newLabels = new EntityList<PackingLabelEx>();
            var newLabelSns = new EntityList<PackingLabelSn>();

            var updateLabelIdDic = new Dictionary<double, List<double>>();
            var updateLabelSnIds = new List<double>();

            var packageNoLabelDic = new Dictionary<string, PackingLabelEx>();//包装条码对应的标签

            // dicSnLabel and dicSn must already be filled by VaildSnData, and dicAsnDetail by
            // VaildLineNo.
            dicAsnDetail.Values.ForEach(asnDtl =>
            {
                var dtlAsnSns = newAsnSns.Where(p => p.AsnDetailId == asnDtl.Id).ToList();
                // Label update groups are built and applied per detail. updateLabelSnIds keeps
                // growing across all details.
                updateLabelIdDic.Clear();

                ItemStockData itemStockData;
                dicItemStockData.TryGetValue(asnDtl.ItemId, out itemStockData);

                ItemPackageRuleDetail itemPackageRuleDetail;
                dicItemPackageRuleDetail.TryGetValue(asnDtl.ItemId, out itemPackageRuleDetail);


                var packageNos = dtlAsnSns.Where(p => p.PackageNo.IsNotEmpty()).Select(p => p.PackageNo).Distinct().ToList();
                // Passes the unit of the serial level as the unit for the package labels.
                // packageNoLabelDic is shared across details, so a barcode gets its label from the
                // first detail that uses it.
                CreateUpperPackageNoLabel(packageNos, packageNoLabelDic, asn, asnDtl, dtlAsnSns, itemPackageRuleDetail.PackageUnitId);


                dtlAsnSns.ForEach(dtlSn =>
                {
                    PackingLabelEx upperPackageNoLabel = null;
                    if (dtlSn.PackageNo.IsNotEmpty() && packageNoLabelDic.ContainsKey(dtlSn.PackageNo))
                    {
                        upperPackageNoLabel = packageNoLabelDic[dtlSn.PackageNo];
                    }

                    // Both lookups expect the serial to be a key, which VaildSnData guarantees for
                    // every imported serial.
                    var packingLabel = dicSnLabel[dtlSn.SN];
                    var sn = dicSn[dtlSn.SN];

                    //新建Import Label
                    if (packingLabel == null && sn == null)
                    {
                        var label = CreateImportLabel(asn, asnDtl, dtlSn.SN, dtlSn.PackageNo, dtlSn.Qty, itemPackageRuleDetail);
                        // A serial inside a package takes the package label's id as RootId.
                        // Otherwise it keeps its own id, already set by CreateImportLabel.
                        label.RootId = upperPackageNoLabel != null ? upperPackageNoLabel.Id : label.Id;//包装条码的版本RootId为本身,序列的版本等于包装的id

                        newLabels.Add(label);

                        // Overwrites the null cache entry with the new label. packingLabel keeps
                        // the value read before, so the two branches below do not run for this
                        // serial.
                        dicSnLabel[label.No] = label;

                        // Also stores the new serial location data in dicSn, which UpdatePackMix
                        // receives at the end.
                        var labelsn = CreateImportLabelSn(asn, label, itemStockData, dicSn);
                        newLabelSns.Add(labelsn);
                    }

                    PackingLabelEx labelData = null;

                    if (packingLabel != null && sn == null)
                    {
                        labelData = packingLabel;
                        var labelsn = CreateImportLabelSn(asn, packingLabel, itemStockData, dicSn);
                        newLabelSns.Add(labelsn);
                    }

                    if (packingLabel != null && sn != null)
                    {
                        labelData = packingLabel;
                        updateLabelSnIds.Add(sn.Id);
                    }

                    if (labelData != null)
                    {
                        // Groups existing labels by their package label id, or by their own id
                        // when they have no package. Example: existing serials A, B and C under
                        // package P give P.Id → [A, B, C]; an unpackaged existing label D gives
                        // D.Id → [D].
                        var key = upperPackageNoLabel != null ? upperPackageNoLabel.Id : labelData.Id;
                        if (updateLabelIdDic.ContainsKey(key))
                        {
                            updateLabelIdDic[key].Add(labelData.Id);
                        }
                        else
                        {
                            updateLabelIdDic.Add(key, new List<double> { labelData.Id });
                        }
                    }
                });

                // Single-member groups update the key label: the label itself when it has no
                // package, or the package label when only one existing serial sits under it.
                var noPackageLabelIds = updateLabelIdDic.Where(p => p.Value.Count == 1).Select(p => p.Key).ToList();
                if (noPackageLabelIds.Any())
                {
                    UpdateImportLabels(asn, asnDtl, noPackageLabelIds);
                }

                // Multi-member groups update each member and set its RootId to the group key, the
                // package label's id.
                updateLabelIdDic.Where(p => p.Value.Count > 1).ForEach(p =>
                {
                    UpdateImportLabels(asn, asnDtl, p.Value, null, p.Key);
                });
            });

            // 批量插入新的Import PackingLabelEx
            labelService.InsertPackingLabels(newLabels);

            // 批量插入新的Import PackingLabelSn
            snService.InsertPackingLabelSns(newLabelSns);

            // Serial records that existed before the import are moved to InStock.
            snService.UpdatePackingLabelSnState(updateLabelSnIds, SNState.InStock);

            if (packageNoLabelDic.Any())
            {
                // Runs only when at least one parent barcode label was created. It receives their
                // numbers and the serial data in dicSn, including the entries added during this
                // import.
                AppRuntime.Service.Resolve<UpdateMixLabelService>().UpdatePackMix(packageNoLabelDic.Keys.ToList(), null, dicSn, null);
            }
        }

        /// <summary>
        /// Creates one label per parent barcode of this detail that does not have one yet, with a
        /// quantity equal to the sum of the detail's serial quantities in that package, and inserts
        /// them at once. Example: serials with Qty 1, 1 and 2 under package P give a label for P
        /// with Qty 4. The label's number is the barcode and its own PackageNo is null.
        /// </summary>
        private void CreateUpperPackageNoLabel(List<string> packageNos, Dictionary<string, PackingLabelEx> packageNoLabelDic, Asn asn, AsnDetail asnDtl, List<AsnSn> dtlAsnSns, double packageUnitId)
        {
            if (!packageNos.Any()) return;
            var packageController = AppRuntime.Service.Resolve<PackageController>();
            var labelService = AppRuntime.Service.Resolve<PackingLabelExService>();

            ItemPackageRuleDetail itemPackageRuleDetail = null;
            // Fetches the rule detail for this rule and the given unit; CreateImportLabel takes
            // its PackageUnitId as the label's packing type.
            itemPackageRuleDetail = packageController.GetItemPackageRuleDetailData(asnDtl.ItemPackageRuleId, packageUnitId);

            var newLabels = new EntityList<PackingLabelEx>();

            // This flag is passed to CreateImportLabel as isSequence, so package labels are marked
            // as serial only when the order type is not Asn.
            var isStackControl = asn.OrderType != OrderType.Asn;
            foreach (var packageNo in packageNos)
            {
                if (packageNoLabelDic.ContainsKey(packageNo))
                    continue;

                var packageNoAsnSns = dtlAsnSns.Where(p => p.PackageNo == packageNo);
                var qty = packageNoAsnSns.Sum(p => p.Qty);
                var label = this.CreateImportLabel(asn, asnDtl, packageNo, null, qty, itemPackageRuleDetail, isStackControl);
                newLabels.Add(label);
                packageNoLabelDic.Add(packageNo, label);
            }

            labelService.InsertPackingLabels(newLabels);
        }


        /// <summary>
        /// 新建导入标签
        /// </summary>
        /// <param name="asn"></param>
        /// <param name="asnDtl"></param>
        /// <param name="no"></param>
        /// <param name="packageNo"></param>
        /// <param name="qty"></param>
        /// <param name="itemPackageRuleDetail"></param>
        /// <param name="isSequence"></param>
        /// <returns></returns>
        private PackingLabelEx CreateImportLabel(Asn asn, AsnDetail asnDtl, string no, string packageNo, decimal qty, ItemPackageRuleDetail itemPackageRuleDetail, bool isSequence = true)
        {
            //新建
            var label = new PackingLabelEx();
            // The id is assigned here, before insertion, so callers can use it at once as RootId,
            // as a serial record's PackingLabelId and as an update group key.
            label.GenerateId();
            label.RootId = label.Id;
            label.AsnCreateTime = asn.CreateDate;
            label.AsnNo = asn.No;
            label.CollectTime = asnDtl.CollectDate;
            label.CustomerId = asn.CustomerId;
            label.GenerateDate = DateTime.Now;
            label.InvalidDate = asnDtl.LotAtt02;
            label.IsScrapped = false;


            label.IsSequence = isSequence;
            label.ItemId = asnDtl.ItemId;
            label.ItemExtProp = asnDtl.ItemExtProp;
            label.ItemExtPropName = asnDtl.ItemExtPropName;
            label.ItemPackageRuleId = asnDtl.ItemPackageRuleId;
            label.Lot = asnDtl.Lot;

            label.No = no;
            label.PackageNo = packageNo;
            label.PackingTypeId = itemPackageRuleDetail.PackageUnitId;
            label.ProductBatch = asnDtl.LotAtt04;
            label.ProductionDate = asnDtl.LotAtt01;
            label.Qty = qty;
            label.SourceData = asnDtl.LineNo;
            label.SourceId = asnDtl.Id;
            label.SourceType = "ASN序列号导入".L10N();
            label.SupplierId = asn.SupplierId;
            // Purchase quantity is set only for details linked to a purchase order line with a
            // positive conversion factor. Example: Qty 10 with ConvertFigre 3 gives 10 / 3 rounded
            // to 5 places, 3.33333.
            if (asnDtl.PurchaseOrderDetailId.HasValue && asnDtl.ConvertFigre > 0)
            {
                label.PurchaseUnit = asnDtl.PurchaseUnit;
                label.PurchaseQty = Math.Round(label.Qty / (decimal)asnDtl.ConvertFigre, 5);
            }

            return label;
        }


        /// <summary>
        /// 新建导入标签
        /// </summary>
        /// <param name="asn"></param>
        /// <param name="packingLabel"></param>
        /// <param name="itemStockData"></param>
        /// <returns></returns>
        private PackingLabelSn CreateImportLabelSn(Asn asn,
            PackingLabelEx packingLabel,
            ItemStockData itemStockData,
            Dictionary<string, LabelSnLocationData> labelSnDic)
        {
            var sn = new LabelSnLocationData();
            var labelSn = new PackingLabelSn
            {
                PackingLabelId = sn.PackingLabelId = packingLabel.Id,
                Sn = sn.Sn = packingLabel.No,
                ItemId = sn.ItemId = packingLabel.ItemId.Value,
                SNState = sn.SNState = SNState.New,
                OnhandState = sn.OnhandState = OnhandState.Frozen,
                ProjectNo = sn.ProjectNo = asn.ProjectNo,
                TaskNo = sn.TaskNo = asn.TaskNo,
                StorerCode = sn.StorerCode = asn.ShipperCode,
                ItemExtProp = sn.ItemExtProp = packingLabel.ItemExtProp,
                ItemExtPropName = sn.ItemExtPropName = packingLabel.ItemExtPropName
            };

            // For the Ovo serial model both objects get the LPN "*"; for other models the LPN is
            // left unset.
            if (itemStockData != null && itemStockData.SerialModel == SerialModel.Ovo)
            {
                labelSn.Lpn = sn.Lpn = "*";
            }

            // Qty and lot are set on the location object only.
            sn.Qty = packingLabel.Qty;
            sn.Lot = packingLabel.Lot;

            labelSnDic[labelSn.Sn] = sn;

            return labelSn;
        }

        /// <summary>
        /// 更新对应的ASNDetail标签
        /// </summary>
        /// <param name="asn"></param>
        /// <param name="asnDtl"></param>
        /// <param name="updateLabelIds"></param>
        /// <param name="qty">数量</param>
        /// <param name="rootId"></param>
        private void UpdateImportLabels(
           Asn asn,
           AsnDetail asnDtl,
           List<double> updateLabelIds,
           decimal? qty = null,
           double? rootId = null)
        {
            var labelService = AppRuntime.Service.Resolve<PackingLabelExService>();

            labelService.UpdatePackingLabels(updateLabelIds, query =>
            {
                query.Set(p => p.AsnNo, asn.No);
                query.Set(p => p.SourceData, asnDtl.LineNo);
                query.Set(p => p.SourceId, asnDtl.Id);
                query.Set(p => p.ItemExtProp, asnDtl.ItemExtProp);
                query.Set(p => p.ItemExtPropName, asnDtl.ItemExtPropName);

                query.Set(p => p.CollectTime, asnDtl.CollectDate);
                query.Set(p => p.ProductBatch, asnDtl.LotAtt04);
                query.Set(p => p.ProductionDate, asnDtl.LotAtt01);
                query.Set(p => p.InvalidDate, asnDtl.LotAtt02);
                if (qty != null)
                {
                    query.Set(p => p.Qty, qty.Value);
                }
                if (rootId != null)
                {
                    query.Set(p => p.RootId, rootId.Value);
                }
                if (asnDtl.PurchaseOrderDetailId.HasValue && asnDtl.ConvertFigre > 0)
                {
                    query.Set(p => p.PurchaseUnit, asnDtl.PurchaseUnit);
                }
            });
        }

        /// <summary>
        /// Runs after the per-row validators. An empty batch, or any row carrying a message, stops
        /// the whole import, so nothing is saved unless every row passed. The serial checks run
        /// before the transaction is opened.
        /// </summary>
        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            if (drs.Length == 0) return;

            if (drs.Any(p => !string.IsNullOrEmpty(p[ImportDataHandle.MessageColumnName].ToString()))) return;

            // This projection is lazy and is enumerated in the loop at 827. Cells are read by the
            // positions of the listed names.
            var result = drs.Select(g => new
            {
                LineNo = g.Field<string>(ColIndex("行号")),
                PackageNo = g.Field<string>(ColIndex("上级条码")),
                SN = g.Field<string>(ColIndex("序列号")),
                ItemCode = g.Field<string>(ColIndex("物料编码")),
                Qty = g.Field<string>(ColIndex("数量")),
                Lpn = g.Field<string>(ColIndex("LPN")),
                Row = g
            });

            //验证标签表
            var flagIsSuccess = VaildSnData(drs);
            if (!flagIsSuccess)
            {
                return;
            }

            using (var txScope = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                // The ASN id is taken from the first row only.
                var parentId = drs[0][ImportDataHandle.ParentId].ToString().Trim();
                double asnId = 0;
                double.TryParse(parentId, out asnId);

                var asnSns = new EntityList<AsnSn>();

                var asn = RF.GetById<Asn>(asnId);

                // Serials that already have an unfinished grounding record get no new AsnSn row.
                var dicAsnSnGrouding = AppRuntime.Service.Resolve<AsnService>().GetAsnSnGroudingDatasNoFinish(dicSn.Keys.ToList())
                    .ToDictionary(p => p.Sn);

                #region set import AsnSn 

                foreach (var data in result)
                {
                    var asnDetail = dicAsnDetail[data.LineNo];
                    //过滤完成
                    if (!dicAsnSnGrouding.ContainsKey(data.SN))
                    {
                        var asnSn = new AsnSn();
                        asnSn.LineNo = data.LineNo;
                        asnSn.PackageNo = data.PackageNo;
                        asnSn.SN = data.SN;
                        // Convert.ToDecimal throws on text that is not a number; VaildQty has
                        // already reported such values.
                        asnSn.Qty = Convert.ToDecimal(data.Qty);
                        asnSn.ItemId = asnDetail.ItemId;
                        asnSn.AsnId = asnId;
                        asnSn.AsnDetailId = asnDetail.Id;
                        asnSn.Lpn = data.Lpn;
                        if (asnDetail.PurchaseOrderDetailId.HasValue && asnDetail.ConvertFigre > 0)
                        {
                            // Same purchase quantity rule and rounding as in CreateImportLabel,
                            // here applied to the serial quantity.
                            asnSn.PurchaseQty = Math.Round(asnSn.Qty / (decimal)asnDetail.ConvertFigre, 5);
                            asnSn.PurchaseUnit = asnDetail.PurchaseUnit;
                        }

                        asnSns.Add(asnSn);
                    }
                }

                AppRuntime.Service.Resolve<CommonController>().BatchInsertSave(asnSns, true);

                #endregion

                // Receives only the new AsnSn rows, so serials skipped at 831 get no label work.
                ImportAsnSnLabelData(asn, asnSns);

                // Complete is reached only after the AsnSn insert and all label inserts and
                // updates have run.
                txScope.Complete();
            }
        }

        /// <summary>
        /// Returns -1 for a name not in ColumnNameList; using -1 as a DataRow index throws.
        /// </summary>
        public virtual int ColIndex(string columnName)
        {
            return this.ColumnNameList.IndexOf(columnName);
        }

        public virtual void AppendErrorMsg(DataRow row, string columnName, string errorMsg)
        {
            // Appends to any text already there. Every message ends with a semicolon, so several
            // messages on one row stay separated.
            row[columnName] = row[columnName]?.ToString() + errorMsg;
        }
    }
}
