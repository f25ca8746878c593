/*
 * Validates and imports a sheet of serial numbers against one ASN. Each row gives an ASN line
 * number, a serial number that must already exist as a packing label, and an optional LPN.
 * CreaetColumnValid wires VaildLineNo and VaildLabelNo to the first two columns. As rows are
 * validated, those checks fill instance caches (ASN details, item stock data, serial-level package
 * rule details, database labels, accepted serials) and write problems into the row's message
 * column instead of failing. ProcessBusinessDataHandle runs only if no row carries a message: it
 * rebuilds AsnSn records from those caches, checks each line's expected quantity and whole-package
 * completeness, and saves in one WMS transaction, where ImportAsnSnLabelData creates or updates
 * the matching labels and label serial records.
 */
using CYVIVO.Common.ImportHelper;
using CYVIVO.Core.Common.Controllers;
using CYVIVO.Core.Labels;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Items;
using CYVIVO.Localization;
using CYVIVO.Packages;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Packages.Packages.Datas;
using CYVIVO.Services;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.PO;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using SNState = CYVIVO.WMS.Common.SNState;
using OnhandState = CYVIVO.Inventory.Onhands.OnhandState;

namespace CYVIVO.WMS.Receipt.ImportHandles
{
    /// <summary>
    /// The transient lifestyle gives each resolve its own instance, so the caches below hold the
    /// state of a single import.
    /// </summary>
    [Service(FallbackType = typeof(AsnSnImportHandle), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class AsnSnImportHandle : IDisposable, IBusinessImport
    {
        /// <summary>
        /// Maps each serial to its validated packing label. VaildLabelNo fills it, and
        /// ProcessBusinessDataHandle and ImportAsnSnLabelData read it with the indexer, so every
        /// imported serial must be present.
        /// </summary>
        Dictionary<string, CYVIVO.WMS.Common.PackingLabelEx> dicSnLabel = new Dictionary<string, CYVIVO.WMS.Common.PackingLabelEx>();
        /// <summary>
        /// Labels for every distinct serial in the sheet, loaded by VaildLabelNo on its first call
        /// while the list is empty.
        /// </summary>
        List<PackingLabelEx> dbLabels = new List<PackingLabelEx>();
        /// <summary>
        /// Serial numbers already recorded on ASNs, as returned by ImportGetAsnSns; a serial found
        /// here is rejected.
        /// </summary>
        List<string> AsnSns = new List<string>();
        /// <summary>
        /// Item ids already confirmed as serial-managed, so GetItemStockData is queried once per
        /// item.
        /// </summary>
        private readonly List<double> stockItem = new List<double>();
        /// <summary>
        /// Serials accepted earlier in this import; a second row with the same serial is rejected.
        /// </summary>
        private List<string> dicLabelNo = new List<string>();
        /// <summary>
        /// Stock data for each item in stockItem, read by ImportAsnSnLabelData to decide the serial
        /// model.
        /// </summary>
        private Dictionary<double, ItemStockData> dicItemStockData = new Dictionary<double, ItemStockData>();
        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }
        /// <summary>
        /// Order matters: ColIndex maps a name to its position in this list, and VaildLabelNo and
        /// the expected-quantity check read the line number and serial by the fixed positions 0 and
        /// 1.
        /// </summary>
        public List<string> ColumnNameList { get; set; } = new List<string>() { "行号", "序列号" , "LPN"};

        /// <summary>
        /// ASN details keyed by the line-number text as entered; an entry exists only for lines
        /// that passed every check in VaildLineNo.
        /// </summary>
        private Dictionary<string, AsnDetail> dicAsnDetail;
        /// <summary>
        /// Maps each serial to location data for its label serial record. ImportAsnSnLabelData
        /// rebuilds it from the database, then adds the records it creates during the same run.
        /// </summary>
        private Dictionary<string, LabelSnLocationData> dicSn;
        /// <summary>
        /// Serial-level package rule detail per ASN detail line number; VaildLabelNo looks it up
        /// with the row's line-number text.
        /// </summary>
        private Dictionary<string, ItemPackageRuleDetail> dicItemPackageRuleDetail;
        private Dictionary<string, Item> dicItem;
        /// <summary>
        /// Builds the validator map. Line number is a required integer checked by VaildLineNo,
        /// serial is required text checked by VaildLabelNo, and LPN is an optional integer with no
        /// custom check. Returns this so the call can be chained.
        /// </summary>
        public IBusinessImport CreaetColumnValid()
        {
            ColumnValidList = new Dictionary<string, ValidColumn>();
            ColumnValidList.Add(ColumnNameList[0], new ValidColumn(ImportDataType.Integer, required: true, validation: VaildLineNo, isControlSubmit: true));
            ColumnValidList.Add(ColumnNameList[1],new ValidColumn(ImportDataType.Text, required: true, validation: VaildLabelNo, isControlSubmit: true));
            ColumnValidList.Add(ColumnNameList[2], new ValidColumn(ImportDataType.Integer, required: false,  isControlSubmit: true));
            return this;
        }

        /// <summary>
        /// Clears and releases the lookup caches; stockItem and dbLabels are left as they are.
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
            if (dicLabelNo != null)
            {
                dicLabelNo.Clear();
                dicLabelNo = null;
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
            if (AsnSns != null)
            {
                AsnSns.Clear();
                AsnSns = null;
            }
        }

        /// <summary>
        /// Checks the line-number cell and caches what the serial check and the import need. It
        /// always returns true: a failure is reported by appending messageTip to the row's message
        /// column, which later stops ProcessBusinessDataHandle from saving.
        /// </summary>
        private bool VaildLineNo(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;
            if (dicAsnDetail == null)
                dicAsnDetail = new Dictionary<string, AsnDetail>();

            if (dicItemPackageRuleDetail == null)
                dicItemPackageRuleDetail = new Dictionary<string, ItemPackageRuleDetail>();


            string asndtlno = obj.ToString();
            // The LPN cell is read here because whether it may be filled depends on the ASN
            // detail.
            string lpn = dr[ColIndex(ColumnNameList[2])].ToString();

            // A line seen before already passed the detail, state, item and rule checks, so only
            // this row's LPN needs checking.
            if (dicAsnDetail.ContainsKey(asndtlno))
            {
                messageTip = ValidLpn(dicAsnDetail[asndtlno], lpn);
                if (!messageTip.IsNullOrEmpty())
                {
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    return true;
                } else return true;
            }
            else
            {


                // The ASN id comes from the row's parent id column. If the text does not parse,
                // TryParse leaves asnId at 0 and the detail lookup runs with 0.
                string parentId = dr[ImportDataHandle.ParentId].ToString().Trim();
                double asnId;
                double.TryParse(parentId, out asnId);
                AsnDetail dtl = AppRuntime.Service.Resolve<AsnService>().GetAsnDetailId(asnId, asndtlno);
                if (dtl == null)
                {
                    messageTip = "行号不存在于系统;".L10N();

                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    return true;
                }
                // Only details in edit, audited or partly received state accept serials.
                if (dtl.AsnState != AsnState.Edit && dtl.AsnState != AsnState.Audit && dtl.AsnState != AsnState.PartCollect)
                {
                    messageTip = "对应的ASN明细不是保存、审核、部分收货，不能导入序列数据;".L10N();
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    return true;
                }
               
                // A failed item check is not cached, so the next row for that item queries
                // GetItemStockData again.
                if (!stockItem.Contains(dtl.ItemId))
                {
                    ItemStockData ts = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(dtl.ItemId);
                    if (ts.IsSerialNumber != true)
                    {
                        messageTip = "对应的ASN明细物料不是序列号管理，不能导入序列数据;".L10N();
                        AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                        return true;
                    }
                    stockItem.Add(dtl.ItemId);
                    dicItemStockData.Add(dtl.ItemId, ts);
                }

                messageTip = ValidLpn(dtl, lpn);
                if (!messageTip.IsNullOrEmpty())
                {
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    return true;
                }

                // This cache is keyed by the detail's own LineNo, while VaildLabelNo reads it with
                // the row's line-number text.
                if (!dicItemPackageRuleDetail.ContainsKey(dtl.LineNo))
                {
                    ItemPackageRuleDetail rd = AppRuntime.Service.Resolve<PackageController>().GetSeqItemPackageRuleDetailByRuleId(dtl.ItemPackageRuleId);
                    if (rd == null)
                    {                        
                        messageTip = "ASN明细包装规则不存在序列号层级的包装规则明细;".L10N();
                        AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                        return true;
                    }
                    dicItemPackageRuleDetail.Add(dtl.LineNo, rd);
                }

                // The detail is cached only after every check passed, so a line that failed is
                // validated from scratch on its next row.
                dicAsnDetail.Add(asndtlno, dtl);
                return true;
            }
        }

        /// <summary>
        /// Checks the serial cell against the labels table and the row's ASN line. It reads the
        /// caches VaildLineNo filled for the same line, so the line-number column has to be
        /// validated first. Like VaildLineNo, it always returns true and reports failures through
        /// the message column.
        /// </summary>
        private bool VaildLabelNo(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;

            string labelNo = obj.ToString();
            // Reads the line number by position 0, which matches the first entry of
            // ColumnNameList.
            string lineNo = dr[0].ToString();

            // On the first call, labels for all distinct serials in the whole table (column 1) are
            // loaded with one query rather than one per row.
            if (dbLabels.Count == 0)
            {
                List<string> sns = new List<string>();
                foreach (DataRow item in dr.Table.Rows)
                {
                    sns.Add(item[1].ToString());
                }
                dbLabels = AppRuntime.Service.Resolve<PackingLabelExService>().GetPackingLabels(sns.Distinct().ToList()).ToList();
            }
            if (AsnSns == null || AsnSns.Count == 0)
            {
               
                AsnSns =AppRuntime.Service.Resolve<AsnService>().ImportGetAsnSns();
            }
     
            if (dicLabelNo == null)
            {
                dicLabelNo = new List<string>();
            }
           
            // Rejects a serial that is repeated within this sheet or already on any ASN.
            if (dicLabelNo.Contains(labelNo) || AsnSns.Contains(labelNo))
            {
                messageTip = "其他ASN但或当前ASN已存在该序列号;".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;
            }
            if (!dbLabels.Any(f => f.No == labelNo))
            {
                messageTip = "序列号在标签表不存在或已作废;".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;
            }

            ItemPackageRuleDetail rd = null;
            // When no rule detail has been cached yet, the label-level checks below are skipped
            // and the serial is added to neither dicLabelNo nor dicSnLabel.
            if (dicItemPackageRuleDetail.Count > 0)
            {
                // A missing entry means this row's line did not pass the rule check in
                // VaildLineNo.
                dicItemPackageRuleDetail.TryGetValue(lineNo, out rd);
                if (rd == null)
                {
                    messageTip = "序列号在包装层级不是序列;".L10N();
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    return true;
                }

                var dtl = dicAsnDetail[lineNo];
                var label = dbLabels.FirstOrDefault(f => f.No == labelNo);

                // The label's packing type must equal the serial-level package unit from the rule
                // detail.
                if (rd.PackageUnitId != label.PackingTypeId )
                {
                    messageTip = "序列号在包装层级不是序列;".L10N();
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    return true;
                }
                // Item, extended property name and lot must all match the ASN detail.
                if (label.ItemId != dtl.ItemId || label.ItemExtPropName!= dtl.ItemExtPropName || label.Lot != dtl.Lot)
                {
                    messageTip = "标签的物料、物料扩展属性、批次跟明细的不一样;".L10N();
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    return true;
                }
                // Recorded only after every check passed, so later duplicates are counted only
                // against accepted serials.
                dicLabelNo.Add(labelNo);
                dicSnLabel.Add(labelNo, label);
            }
            return true;            
        }

        /// <summary>
        /// Returns an empty string when the LPN fits the detail, otherwise the error text. A detail
        /// with IsEncodingDisk needs an LPN that CheckDiskNotReceive accepts for that detail's id;
        /// any other detail must have an empty LPN. Example: a detail without IsEncodingDisk and a
        /// filled LPN gives the error.
        /// </summary>
        private string ValidLpn(AsnDetail asnDetail, string lpn)
        {
            string msg = string.Empty;
            if (asnDetail.IsEncodingDisk)
            {
                if (lpn.IsNullOrEmpty())
                {
                    msg = "ASN明细行有码盘,LPN(托盘号)不能为空;".L10N();
                }
                else
                {
                    bool isLpnOnOpenDisk=AppRuntime.Service.Resolve<AsnService>().CheckDiskNotReceive(lpn, asnDetail.Id);
                    if (!isLpnOnOpenDisk)
                    {
                        msg = "LPN(托盘号)未存在当前ASN明细下的码盘明细中并且未收货;".L10N();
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

        #region VirtualMethod 
        /// <summary>
        /// 库存交易同时验证
        /// </summary>
        /// <returns></returns>
        public virtual bool VaildSnOnhand(AsnDetail dtl, PackingLabelSn snLabel, string messageTip, DataRow dr)
        {       
            // Returns true in this class; a derived class can override it to add a check.
            return true;
        }

        /// <summary>
        /// 交易并单验证
        /// </summary>
        /// <param name="itemId"></param>
        /// <param name="sn"></param>
        /// <param name="isHasSn"></param>
        /// <param name="messageTip"></param>
        /// <param name="dr"></param>
        /// <returns></returns>
        public virtual bool ValidateCombimeLabel(double itemId, string sn,bool isHasSn, string messageTip, DataRow dr)
        {            
            // Returns true in this class; a derived class can override it to add a check.
            return true;
        }

        /// <summary>
        /// 序列标签入库
        /// </summary>
        /// <param name="asn"></param>
        /// <param name="newAsnSns"></param>
        public virtual void ImportAsnSnLabelData(Asn asn, EntityList<AsnSn> newAsnSns)
        {
            // Returns before any query when no serials were built.
            if (!newAsnSns.Any())
                return;
            PackingLabelSnService labelSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();
            PackingLabelExService labelService = AppRuntime.Service.Resolve<PackingLabelExService>();
            var newLabels = new EntityList<PackingLabelEx>();
            var newLabelSns = new EntityList<PackingLabelSn>();
            //需要强制更新的LabelId
            Dictionary<double, List<double>> updateLabelIdDic = new Dictionary<double, List<double>>();
            //强制更新的LableSnId
            List<double> updateLabelSnIds = new List<double>();
            var packageNoLabelDic = new Dictionary<string, PackingLabelEx>();
            //查询出所有导入的自制标签的序列号
            var labelSns = labelSnService.GetLabelSnLocationDatas(newAsnSns.Select(a => a.SN).ToList());
            // Existing label serial records, keyed by serial. CreateImportLabelSn adds new records
            // into this same dictionary, so a serial handled later in the run sees its record.
            dicSn = labelSns.ToDictionary(p => p.Sn, p => p);
            //处理导入的自制标签
            dicAsnDetail.Values.ForEach(asnDtl =>
            {
                // Labels to update are grouped per ASN detail, so the grouping is reset for each
                // detail.
                updateLabelIdDic.Clear();
                var dtlSns = newAsnSns.Where(p => p.AsnDetailId == asnDtl.Id).ToList();
                // Both lookups can leave null; CreateImportLabelSn then treats the item as not
                // using the single serial model.
                dicItemStockData.TryGetValue(asnDtl.ItemId, out ItemStockData itemStockData);
                dicItemPackageRuleDetail.TryGetValue(asnDtl.LineNo, out ItemPackageRuleDetail itemPackageRuleDetail);
                dtlSns.ForEach(dtlSn =>
                {

                    PackingLabelEx packageLabel = null;
                    // The package label comes from packageNoLabelDic when the serial's package
                    // number is registered there; otherwise the label is grouped under its own id.
                    if (dtlSn.PackageNo.IsNotEmpty() && packageNoLabelDic.ContainsKey(dtlSn.PackageNo))
                    {
                        packageLabel = packageNoLabelDic[dtlSn.PackageNo];
                    }
                    // Indexer lookup, so the serial must be in dicSnLabel, as
                    // ProcessBusinessDataHandle already requires.
                    var label = dicSnLabel[dtlSn.SN];
                    dicSn.TryGetValue(dtlSn.SN, out LabelSnLocationData labelSn);

                    //创建导入的标签
                    if (label == null && labelSn == null)
                    {
                        // With no label and no serial record, a new label and a new serial record
                        // in Created state are built and queued for insert.
                        PackingLabelEx newLabel = CreateImportLabel(asn, asnDtl, dtlSn.SN, dtlSn.PackageNo, dtlSn.Qty, itemPackageRuleDetail);
                        newLabel.RootId = packageLabel != null ? packageLabel.Id : newLabel.Id;
                        newLabels.Add(newLabel);
                        // Registers the new label under its number so later lookups in this run
                        // find it.
                        dicSnLabel[newLabel.No] = newLabel;
                        PackingLabelSn packageLabelSn = CreateImportLabelSn(asn, newLabel,  itemStockData, dicSn);
                        newLabelSns.Add(packageLabelSn);

                    }

                    //更新原有的未入库的标签
                    PackingLabelEx target = null;
                    // When a label exists but has no serial record, a serial record is created and
                    // the label is queued for update.
                    if (label != null && labelSn == null)
                    {
                        target = label;
                        PackingLabelSn newLabelSn = CreateImportLabelSn(asn, label,  itemStockData, dicSn);
                        newLabelSns.Add(newLabelSn);
                    }
                    //更新原有已入库的标签
                    if (label != null && labelSn != null)
                    {
                        // When both label and serial record exist, the record's id is queued for
                        // the InStock state update and the label is queued for update.
                        target = label;
                        updateLabelSnIds.Add(labelSn.Id);
                    }

                    // Queued labels are grouped by package label id, or by their own id when there
                    // is none. Example: labels 7 and 8 under package label 3 give {3: [7, 8]}, and
                    // a lone label 9 gives {9: [9]}.
                    if (target != null)
                    {
                        var packageLabelId = packageLabel != null ? packageLabel.Id : target.Id;
                        if (updateLabelIdDic.ContainsKey(packageLabelId))
                        {
                            updateLabelIdDic[packageLabelId].Add(target.Id);
                        }
                        else
                        {
                            updateLabelIdDic.Add(packageLabelId, new List<double>() { target.Id });
                        }
                    }
                });
                // A group of one normally holds a label on its own, whose key is its own id, so
                // these are updated by key without touching RootId.
                var noPackageLabelIds = updateLabelIdDic.Where(p =>p.Value.Count==1).Select(p => p.Key).ToList();
                if (noPackageLabelIds.Any())
                {
                    UpdateImportLabels(asn, asnDtl, noPackageLabelIds);
                }
                // For each group of more than one label, UpdateImportLabels is called with that
                // group's key as rootId.
                updateLabelIdDic.Where(p => p.Value.Count > 1).ForEach(p =>
                {
                    UpdateImportLabels(asn, asnDtl,noPackageLabelIds, rootId: p.Key);
                });
            });
            // The inserts and the state update run once after all details are processed, so labels
            // and serial records are written in bulk.
            labelService.InsertPackingLabels(newLabels);
            labelSnService.InsertPackingLabelSns(newLabelSns);

            //更新标签Sn状态
            labelSnService.UpdatePackingLabelSnState(updateLabelSnIds, SNState.InStock);

            // The mixed-package update runs only when some package number was registered.
            if (packageNoLabelDic.Any())
            {
                AppRuntime.Service.Resolve<UpdateMixLabelService>().UpdatePackMix(packageNoLabelDic.Keys.ToList(), null, dicSn, null, null, false);
            }
        }

        /// <summary>
        /// Same flow as the overload above, but the caller supplies the ASN details and the
        /// serial-to-label map, plus one stock data and one rule detail used for every detail,
        /// instead of the instance caches. New labels are added into labelDic, and dicSn on this
        /// instance is still replaced.
        /// </summary>
        public virtual void ImportAsnSnLabelData(Asn asn, EntityList<AsnSn> newAsnSns, Dictionary<string, AsnDetail> asnDtlDic, Dictionary<string,PackingLabelEx> labelDic, ItemStockData itemStockData, ItemPackageRuleDetail itemPackageRuleDetail)
        {
            if (!newAsnSns.Any())
                return;
            PackingLabelSnService labelSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();
            PackingLabelExService labelService = AppRuntime.Service.Resolve<PackingLabelExService>();
            var newLabels = new EntityList<PackingLabelEx>();
            var newLabelSns = new EntityList<PackingLabelSn>();
            //需要强制更新的LabelId
            Dictionary<double, List<double>> updateLabelIdDic = new Dictionary<double, List<double>>();
            //强制更新的LableSnId
            List<double> updateLabelSnIds = new List<double>();
            var packageNoLabelDic = new Dictionary<string, PackingLabelEx>();
            //查询出所有导入的自制标签的序列号
            var labelSns = labelSnService.GetLabelSnLocationDatas(newAsnSns.Select(a => a.SN).ToList());
            dicSn = labelSns.ToDictionary(p => p.Sn, p => p);
            //处理导入的自制标签
            asnDtlDic.Values.ForEach(asnDtl =>
            {
                updateLabelIdDic.Clear();
                var dtlSns = newAsnSns.Where(p => p.AsnDetailId == asnDtl.Id).ToList();
                dtlSns.ForEach(dtlSn =>
                {

                    PackingLabelEx packageLabel = null;
                    if (dtlSn.PackageNo.IsNotEmpty() && packageNoLabelDic.ContainsKey(dtlSn.PackageNo))
                    {
                        packageLabel = packageNoLabelDic[dtlSn.PackageNo];
                    }
                    // labelDic must contain every serial, because the indexer is used.
                    var label = labelDic[dtlSn.SN];
                    dicSn.TryGetValue(dtlSn.SN, out LabelSnLocationData labelSn);

                    //创建导入的标签
                    if (label == null && labelSn == null)
                    {
                        // The passed itemPackageRuleDetail supplies the packing type for every
                        // detail's new labels.
                        PackingLabelEx newLabel = CreateImportLabel(asn, asnDtl, dtlSn.SN, dtlSn.PackageNo, dtlSn.Qty, itemPackageRuleDetail);
                        newLabel.RootId = packageLabel != null ? packageLabel.Id : newLabel.Id;
                        newLabels.Add(newLabel);
                        labelDic[newLabel.No] = newLabel;
                        PackingLabelSn packageLabelSn = CreateImportLabelSn(asn, newLabel,  itemStockData, dicSn);
                        newLabelSns.Add(packageLabelSn);

                    }

                    //更新原有的未入库的标签
                    PackingLabelEx target = null;
                    if (label != null && labelSn == null)
                    {
                        target = label;
                        PackingLabelSn newLabelSn = CreateImportLabelSn(asn, label, itemStockData, dicSn);
                        newLabelSns.Add(newLabelSn);
                    }
                    //更新原有已入库的标签
                    if (label != null && labelSn != null)
                    {
                        target = label;
                        updateLabelSnIds.Add(labelSn.Id);
                    }

                    if (target != null)
                    {
                        var packageLabelId = packageLabel != null ? packageLabel.Id : target.Id;
                        if (updateLabelIdDic.ContainsKey(packageLabelId))
                        {
                            updateLabelIdDic[packageLabelId].Add(target.Id);
                        }
                        else
                        {
                            updateLabelIdDic.Add(packageLabelId, new List<double>() { target.Id });
                        }
                    }
                });
                var noPackageLabelIds = updateLabelIdDic.Where(p => p.Value.Count == 1).Select(p => p.Key).ToList();
                if (noPackageLabelIds.Any())
                {
                    UpdateImportLabels(asn, asnDtl, noPackageLabelIds);
                }
                updateLabelIdDic.Where(p => p.Value.Count > 1).ForEach(p =>
                {
                    UpdateImportLabels(asn, asnDtl, noPackageLabelIds, rootId: p.Key);
                });
            });
            labelService.InsertPackingLabels(newLabels);
            labelSnService.InsertPackingLabelSns(newLabelSns);

            //更新标签Sn状态
            labelSnService.UpdatePackingLabelSnState(updateLabelSnIds, SNState.InStock);

            if (packageNoLabelDic.Any())
            {
                AppRuntime.Service.Resolve<UpdateMixLabelService>().UpdatePackMix(packageNoLabelDic.Keys.ToList(), null, dicSn, null, null, false);
            }
        }
        /// <summary>
        /// Builds an unsaved label for one serial, with a fresh id that is also its RootId.
        /// Customer, supplier, creation date and ASN number come from the ASN; item, lot and lot
        /// attributes come from the detail (LotAtt01 becomes the production date, LotAtt02 the
        /// invalid date and LotAtt04 the product batch).
        /// </summary>
        private PackingLabelEx CreateImportLabel(Asn asn, AsnDetail asnDtl, string no, string packageNo, decimal qty,ItemPackageRuleDetail itemPackageRuleDetail)
        {
            PackingLabelEx label = new PackingLabelEx();
            label.GenerateId();
            label.RootId = label.Id;
            label.AsnCreateTime = asn.CreateDate;
            label.AsnNo = asn.No;
            label.CollectTime = asnDtl.CollectDate;
            label.CustomerId = asn.CustomerId;
            label.GenerateDate = DateTime.Now;
            label.InvalidDate = asnDtl.LotAtt02;
            label.IsScrapped = false;
            label.IsSequence = true;
            label.ItemId = asnDtl.ItemId;
            label.ItemExtProp = asnDtl.ItemExtProp;
            label.ItemExtPropName = asnDtl.ItemExtPropName;
            label.ItemPackageRuleId = asnDtl.ItemPackageRuleId;
            label.Lot = asnDtl.Lot;
            label.No = no;
            label.PackageNo = packageNo;
            // The packing type is the serial-level package unit, the same value VaildLabelNo
            // compares existing labels against.
            label.PackingTypeId = itemPackageRuleDetail.PackageUnitId;
            label.ProductBatch = asnDtl.LotAtt04;
            label.ProductionDate = asnDtl.LotAtt01;
            label.Qty = qty;
            // The source fields point back to the ASN detail line.
            label.SourceData = asnDtl.LineNo;
            label.SourceId = asnDtl.Id;
            label.SourceType = "ASN序列号导入".L10N();
            label.SupplierId = asn.SupplierId;
            
            // The purchase quantity is the base quantity divided by ConvertFigre and rounded to 5
            // decimals; for example, Qty 10 with ConvertFigre 3 gives 3.33333. It is skipped
            // without a purchase order detail or when ConvertFigre is 0 or less, which also avoids
            // dividing by zero.
            if (asnDtl.PurchaseOrderDetailId.HasValue && asnDtl.ConvertFigre > 0)
            {
                label.PurchaseUnit = asnDtl.PurchaseUnit;
                label.PurchaseQty = Math.Round(label.Qty / asnDtl.ConvertFigre, 5);
            }

           
            return label;
        }

        /// <summary>
        /// Builds the serial record to persist and a matching in-memory location entry with the
        /// same ids, state Created and onhand state Normal. The entry is then stored in labelSnDic
        /// under the serial, replacing any earlier one.
        /// </summary>
        private PackingLabelSn CreateImportLabelSn(Asn asn,PackingLabelEx packingLabel, ItemStockData itemStockData, Dictionary<string, LabelSnLocationData> labelSnDic)
        {
            var snLabel = new LabelSnLocationData();
            var labelSn = new PackingLabelSn();
            labelSn.PackingLabelId = snLabel.PackingLabelId = packingLabel.Id;
            labelSn.Sn = snLabel.Sn = packingLabel.No;
            labelSn.ItemId = snLabel.ItemId = packingLabel.ItemId.Value;
            labelSn.SNState = snLabel.SNState = SNState.Created;
            labelSn.OnhandState = snLabel.OnhandState = OnhandState.Normal;
            labelSn.ProjectNo = snLabel.ProjectNo = asn.ProjectNo;
            labelSn.TaskNo = snLabel.TaskNo = asn.TaskNo;
            labelSn.StorerCode = snLabel.StorerCode = asn.ShipperCode;
            labelSn.ItemExtProp = snLabel.ItemExtProp = packingLabel.ItemExtProp;
            labelSn.ItemExtPropName = snLabel.ItemExtPropName = packingLabel.ItemExtPropName;

            // Null stock data compares unequal to Single, so Lpn stays unset.
            if (itemStockData?.SerialModel == SerialModel.Single)
            {
                labelSn.Lpn = snLabel.Lpn = "*";
            }
            // Qty and Lot are set only on the in-memory entry.
            snLabel.Qty = packingLabel.Qty;
            snLabel.Lot = packingLabel.Lot;

            labelSnDic[labelSn.Sn] = snLabel;
            return labelSn;
        }

        /// <summary>
        /// Updates the given label ids in one call, pointing them at this ASN detail and copying
        /// its extended properties, collect date and lot attributes. Qty and RootId are set only
        /// when they are passed.
        /// </summary>
        private void UpdateImportLabels(Asn asn, AsnDetail asnDtl,List<double> updateLabelIds,decimal? qty = null, double? rootId = null)
        {
            PackingLabelExService labelService = AppRuntime.Service.Resolve<PackingLabelExService>();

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

                // Only the purchase unit is set here; unlike CreateImportLabel, no purchase
                // quantity is written.
                if (asnDtl.PurchaseOrderDetailId.HasValue && asnDtl.ConvertFigre > 0)
                {
                    query.Set(p => p.PurchaseUnit, asnDtl.PurchaseUnit);
                }
            }, OperateType.ChangeProperty);
        }
        #endregion

        /// <summary>
        /// Saves the import after validation. It depends on the caches the validators filled, so it
        /// must run after every row has passed through them.
        /// </summary>
        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            if (drs.Length == 0)
                return;
            // Any row with a message means some validation failed, and then nothing at all is
            // saved.
            if (drs.Any(p => !string.IsNullOrEmpty(p[ImportDataHandle.MessageColumnName].ToString())))
                return;
            // Field<string> reads the cells as strings, and each column's position comes from
            // ColumnNameList.
            var data = drs.Select(g => new { LineNo = g.Field<string>(ColIndex("行号")), SN = g.Field<string>(ColIndex("序列号")), Lpn = g.Field<string>(ColIndex("LPN")), g });
            // All reads and writes below share one transaction scope on the WMS connection.
            using (var scope = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                // The ASN id is taken from the first row only, so all rows are treated as
                // belonging to one ASN.
                string parentId = drs[0][ImportDataHandle.ParentId].ToString().Trim();
                double asnId=0;
                double.TryParse(parentId, out asnId);

                EntityList<AsnSn> newAsnSns = new EntityList<AsnSn>();
                var asn = asnId.GetById<Asn>();
                foreach (var item in data)
                {
                    var dtl = dicAsnDetail[item.LineNo];
                    var newAsnSn = new AsnSn();
                    newAsnSn.LineNo = item.LineNo;
                    // The package number and quantity come from the validated label rather than
                    // from the sheet.
                    newAsnSn.PackageNo = dicSnLabel[item.SN].PackageNo;
                    newAsnSn.SN = item.SN;                    
                    newAsnSn.Qty = System.Convert.ToDecimal(dicSnLabel[item.SN].Qty);
                    newAsnSn.ItemId = dtl.ItemId;
                    newAsnSn.AsnId = asnId;
                    newAsnSn.AsnDetailId = dtl.Id;
                    newAsnSn.Lpn = item.Lpn;
                    // Same conversion as in CreateImportLabel; for example, Qty 12 with
                    // ConvertFigre 4 gives a PurchaseQty of 3.
                    if (dtl.PurchaseOrderDetailId.HasValue && dtl.ConvertFigre > 0)
                    {
                        newAsnSn.PurchaseQty = Math.Round(newAsnSn.Qty / dtl.ConvertFigre, 5);
                        newAsnSn.PurchaseUnit = dtl.PurchaseUnit;
                    }
                    newAsnSns.Add(newAsnSn);
                }

                // Serials already stored on this ASN count toward each line's expected quantity.
                var dbSns = AppRuntime.Service.Resolve<AsnService>().GetAsnSn(asnId);

                bool allSuccess = true;
                newAsnSns.GroupBy(f => f.LineNo).ForEach(f =>
                {
                    var dtl = dicAsnDetail[f.Key];
                    var totalCurrent = f.Sum(a => a.Qty);
                    var totalDb= dbSns.Where(a => a.AsnDetailId == dtl.Id).Sum(a => a.Qty);
                    // Example: ExpectQty 10, with 6 already stored and 5 in this import, gives 11
                    // > 10, so every row of that line gets the message and nothing is saved.
                    if (totalDb + totalCurrent > dtl.ExpectQty)
                    {
                        // Rows are matched on column 0, the line-number text that is also the
                        // group key.
                        drs.Where(a => a[0].ToString() == f.Key).ForEach(p =>
                        {
                            string overExpectMsg = "本次导入的序列号合计数量超过明细的预期数[{0}];".L10nFormat(dtl.ExpectQty);

                            AppendErrorMsg(p, ImportDataHandle.MessageColumnName, overExpectMsg);
                            allSuccess = false;
                        });
                    }
                });
                if (allSuccess)
                {
                    var lowNos = newAsnSns.Select(a => a.SN).ToList();
                    // Whole-package check: all lowest-level labels under the imported serials'
                    // root labels must be among the imported serials. Example: a root holding
                    // serials A, B and C with only A and B imported throws.
                    List<PackingLabelRoot> roots = AppRuntime.Service.Resolve<PackingLabelExService>().GetPackingLabelRoots(lowNos);
                    var newList = AppRuntime.Service.Resolve<PackingLabelExService>().GetLowestLabelBaseDataExts(roots.Select(a => a.No).ToList());
                    if (newList.Any(f => !lowNos.Contains(f.No)))
                        throw new ValidationException("导入的标签不是整包导入");
                    // The AsnSn rows are saved first, then the labels and serial records, and
                    // finally the ASN's update time is set.
                    AppRuntime.Service.Resolve<CommonController>().BatchInsertSave(newAsnSns);
                    this.ImportAsnSnLabelData(asn, newAsnSns);
                    DB.Update<Asn>().Set(p => p.UpdateDate, DateTime.Now).Where(p => p.Id == asn.Id).Execute();
                }
                // Also reached when the quantity check failed; in that case this scope issued no
                // write.
                scope.Complete();
            }
        }

        /// <summary>
        /// Holder for a serial, its parent label number, its quantity and the source row.
        /// </summary>
        public class LabelSnData
        {
            public string Sn { get; set; }
            public string ParentNo { get; set; }
            public decimal Qty { get; set; }
            public DataRow Dr { get; set; }
        }
        /// <summary>
        /// Returns the position of the name in ColumnNameList, or -1 when the name is absent, on
        /// the premise that the table's columns follow the same order.
        /// </summary>
        public virtual int ColIndex(string columnName)
        {
            return ColumnNameList.IndexOf(columnName);
        }
        /// <summary>
        /// Appends to the existing cell, so a row collects all of its messages; a DBNull cell
        /// contributes empty text.
        /// </summary>
        public virtual void AppendErrorMsg(DataRow row, string columnName, string errorMsg)
        {
            row[columnName] += errorMsg;
        }
    }
}
