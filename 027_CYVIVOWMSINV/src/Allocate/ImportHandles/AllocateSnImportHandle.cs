/*
 * Imports rows that pair an allocation detail line number with a serial number, validates them,
 * and records the serials against the allocation. The validators registered in CreaetColumnValid
 * check one cell at a time and share state through caches. VaildLineNo fills dicBillDtl (line
 * number to detail) and dicItemStock (item id to stock settings). VaildSn reads those caches and
 * fills dicPackingLabel (serial to label), so for each row the line-number check must run before
 * the serial check. ProcessBusinessDataHandle then runs the cross-row checks in VaildData, saves
 * nothing if any row carries message text, and otherwise writes serial records, serial states and
 * label assignments in one transaction.
 */
using CYVIVO.Common;
using CYVIVO.Common.ImportHelper;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Receipt;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CYVIVO.WMS.INV.Allocate.ImportHandles
{
    /// <summary>
    /// 分配单明细序列号数据导入
    /// </summary>
    [Service(FallbackType = typeof(AllocateSnImportHandle), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class AllocateSnImportHandle : IDisposable, IBusinessImport
    {
        /// <summary>
        /// 行序号列索引
        /// </summary>
        public const int lineNo_Index = 0;
        /// <summary>
        /// 序列号列
        /// </summary>
        public const int sn_Index = 1;

        /// <summary>
        /// Keyed by the line-number text from the row. Only details that exist and whose item is
        /// serial-managed are added; VaildLineNo creates and fills it.
        /// </summary>
        Dictionary<string, InventoryAllocateDetail> dicBillDtl;

        /// <summary>
        /// 物料序列号数据字典
        /// </summary>
        public Dictionary<double, ItemStockData> dicItemStock { get; set; }

        /// <summary>
        /// 最上级标签数據集合
        /// </summary>
        public List<PackingLabelRoot> labelRoots { get; set; }

        /// <summary>
        /// Keyed by serial text. VaildSn adds a serial only after every one of its checks has run,
        /// and later rows use it to detect repeats.
        /// </summary>
        Dictionary<string, PackingLabelEx> dicPackingLabel;


        /// <summary>
        /// 列头数据合法性验证
        /// </summary>
        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }
        /// <summary>
        /// Validators are keyed by ColumnNameList entries, so that list must hold its final names
        /// before this runs. Index 0 is the numeric line number and index 1 is the serial text.
        /// Returns this so the call can be chained.
        /// </summary>
        public IBusinessImport CreaetColumnValid()
        {
            ColumnValidList = new Dictionary<string, ValidColumn>();
            ColumnValidList.Add(ColumnNameList[0], new ValidColumn(ImportDataType.Numeric, true, VaildLineNo, true));
            ColumnValidList.Add(ColumnNameList[1], new ValidColumn(ImportDataType.Text, true, VaildSn, true));
            return this;
        }

        /// <summary>
        /// 列
        /// </summary>
        public List<String> ColumnNameList { get; set; } = new List<String>() { "行号", "序列号" };

        /// <summary>
        /// Clears and nulls all four caches so a reused instance starts empty. The validators
        /// recreate the lazily built dictionaries on their next call.
        /// </summary>
        public void Dispose()
        {
            if (dicBillDtl != null)
            {
                dicBillDtl.Clear();
                dicBillDtl = null;
            }

            if (dicPackingLabel != null)
            {
                dicPackingLabel.Clear();
                dicPackingLabel = null;
            }

            if (dicItemStock != null)
            {
                dicItemStock.Clear();
                dicItemStock = null;
            }
            if (labelRoots != null)
            {
                labelRoots.Clear();
                labelRoots = null;
            }
        }

        /// <summary>
        /// Always returns true; a failure is reported only by appending text to the row's message
        /// column, and ProcessBusinessDataHandle later reads that column. Each distinct line number
        /// is looked up once, by allocation id and line number. A line number that is missing or
        /// not serial-managed is never cached, so every row that carries it is looked up again and
        /// gets the message again.
        /// </summary>
        private bool VaildLineNo(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;

            if (dicBillDtl == null)
            {
                dicBillDtl = new Dictionary<string, InventoryAllocateDetail>();
            }
            if (dicItemStock == null)
            {
                dicItemStock = new Dictionary<double, ItemStockData>();
            }

            string columnStr = obj.ToString();
            if (!dicBillDtl.ContainsKey(columnStr))
            {
                double id = 0;
                string parentId = dr[ImportDataHandle.ParentId].ToString().Trim();
                // If ParentId does not parse, id stays 0 and the detail lookup runs with 0.
                double.TryParse(parentId, out id);
                InventoryAllocateDetail detail = AppRuntime.Service.Resolve<InventoryAllocateController>().GetInvDetailId(id, columnStr);
                if (detail != null)
                {
                    ItemStockData itemStock;
                    if (dicItemStock.ContainsKey(detail.ItemId))
                    {
                        itemStock = dicItemStock[detail.ItemId];
                    }
                    else
                    {
                        itemStock = AppRuntime.Service.Resolve<CYVIVO.WMS.Common.ItemExtController>().GetItemStockData(detail.ItemId);
                        // A null result is cached as well, so a missing item is queried once but
                        // still fails the check below on every row.
                        dicItemStock.Add(detail.ItemId, itemStock);
                    }
                    if (itemStock != null && itemStock.IsSerialNumber.HasValue && itemStock.IsSerialNumber.Value)
                    {
                        dicBillDtl.Add(columnStr, detail);
                    }
                    else
                    {
                        messageTip = "对应明细物料不是序列号管理物料;".L10N();
                        AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    }
                }
                else
                {
                    messageTip = "行号不存在于系统;".L10N();
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                }
            }

            // Runs for every row, cached or not, so each row of a line whose state is neither
            // Confirm nor Executing gets the message. Example: two rows for line "10" in any other
            // state both get flagged.
            if (dicBillDtl.ContainsKey(columnStr) && dicBillDtl[columnStr].AllocateState != AllocateState.Confirm && dicBillDtl[columnStr].AllocateState != AllocateState.Executing)
            {
                messageTip = "对应的明细行状态不是分配或者执行中，不能再导入序列数据;".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
            }
            return true;
        }


        /// <summary>
        /// 序列号库存验证
        /// </summary>
        /// <param name="dtl"></param>
        /// <param name="snLabel"></param>
        /// <returns></returns>
        public virtual bool VaildSnOnhand(InventoryAllocateDetail dtl, LabelSnLocationData snLabel, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;
            // Storer, project and task are compared as a group, and onhand state separately; any
            // mismatch appends the message and returns false.
            if (!(snLabel.StorerCode == dtl.StorerCode && snLabel.ProjectNo == dtl.ProjectNo && snLabel.TaskNo == dtl.TaskNo) || snLabel.OnhandState != dtl.OnhandState)
            {
                messageTip = "序列号货主、项目号、任务号、库存状态与明细行的货主、项目号、任务号、库存状态不一致;".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return false;
            }
            return true;
        }
        /// <summary>
        /// 标签数据合法性验证
        /// </summary>
        /// <param name="highestLabels"></param>
        /// <param name="drs"></param>
        /// <returns></returns>
        public virtual bool VaildLabel(List<PackingLabelRoot> highestLabels, System.Data.DataRow[] drs)
        {
            // The base version adds no checks. VaildData calls it with the label roots of
            // Custom-model serials when the imported serials have packages.
            return true;
        }
        public virtual bool VaildLabel(List<string> labelNos, System.Data.DataRow[] drs)
        {
            // VaildData calls this with the serial texts of Custom-model items when no serial has
            // a package; the base version accepts them all.
            return true;
        }
        /// <summary>
        /// Always returns true. A row whose line number is not cached is skipped here because
        /// VaildLineNo has already written its message. Checks run in order: repeat, label exists,
        /// not scrapped, location data exists, location and LPN for Custom items, in-stock state,
        /// item/extension/lot, then stock parameters. The first failure stops the rest.
        /// </summary>
        private bool VaildSn(object obj, out string messageTip, DataRow dr)
        {

            if (dicPackingLabel == null)
            {
                dicPackingLabel = new Dictionary<string, PackingLabelEx>();
            }

            messageTip = string.Empty;
            string sn = obj.ToString();
            // Column 0 is the line-number column, and its text is the same key VaildLineNo stored.
            string lineNo = dr[0].ToString();
            if (dicBillDtl is null || dicBillDtl.Count == 0 || !dicBillDtl.ContainsKey(lineNo))
            {
                return true;
            }
            // A repeat is caught only if its first occurrence reached the end of this method,
            // because only then is the serial cached.
            if (dicPackingLabel.ContainsKey(sn))
            {
                messageTip = "序列号不能重复;".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;
            }

            var scanResult = AppRuntime.Service.Resolve<PackingLabelExService>().GetPackingLabel(sn, false);
            if (scanResult is null)
            {
                messageTip = "序列号标签不存在".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;
            }
            if (scanResult.IsScrapped)
            {
                messageTip = "序列号已作废;".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;
            }

            var labelSn = AppRuntime.Service.Resolve<PackingLabelSnService>().GetLabelSnLocationDataByLabelId(scanResult.Id);

            if (labelSn is null)
            {
                messageTip = "序列号状态不存在;".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;
            }

            // Runs only when labelSn.ItemId is cached, that is, when some detail in this import
            // has that item, and only when the item is serial-managed with the Custom model.
            if (dicItemStock.ContainsKey(labelSn.ItemId) && dicItemStock[labelSn.ItemId].IsSerialNumber.GetValueOrDefault() && dicItemStock[labelSn.ItemId].SerialModel == SerialModel.Custom)
            {
                if (!(labelSn.StorageLocationId == dicBillDtl[lineNo].SourceStorageLocationId && labelSn.Lpn == dicBillDtl[lineNo].Lpn))
                {
                    messageTip = "库位、LPN和分配明细的库存参数不一致;".L10N();
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    return true;
                }
            }
            if (labelSn.SNState != SNState.Instock)
            {
                messageTip = "序列号的序列状态不是入库状态;".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;
            }
            // The label's lot code must equal the detail's lot code; a detail with no lot is
            // compared as having no lot code.
            if (scanResult.ItemId != dicBillDtl[lineNo].ItemId || scanResult.ItemExtProp != dicBillDtl[lineNo].ItemExtProp || scanResult.Lot != dicBillDtl[lineNo].Lot?.Code)
            {
                messageTip = "序列号与明细行的物料、物料扩展属性或批次不一致;".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;
            }

            // The result is ignored. A stock-parameter mismatch shows only in the row message, and
            // the serial is still cached so that later repeats are flagged.
            VaildSnOnhand(dicBillDtl[lineNo], labelSn, out messageTip, dr);
            dicPackingLabel.Add(sn, scanResult);

            return true;
        }
        /// <summary>
        /// Cross-row checks that run after every cell has been validated. They read
        /// dicPackingLabel, dicItemStock and dicBillDtl as the validators left them. When any
        /// cached label has a package number, assignments are checked per top-level package and
        /// whole packages are required; otherwise assignments are checked per serial.
        /// </summary>
        private void VaildData(System.Data.DataRow[] drs)
        {

            List<string> notWhole = new List<string>();
            var labelEStoreSrv = AppRuntime.Service.Resolve<PackingLabelExController>();
            var labelStoreSrv = AppRuntime.Service.Resolve<PackingLabelExService>();

            var sns = dicPackingLabel.Select(p => p.Key).ToList();
            if (labelRoots is null)
                labelRoots = new List<PackingLabelRoot>();
            // The distinct package numbers are used only to choose the branch.
            var hightLables = dicPackingLabel.Where(p => p.Value.PackageNo.IsNotEmpty()).Select(p => p.Value.PackageNo).Distinct().ToList();
            if (hightLables.Any())
            {
                // Each root links a lowest label (LowestNo) to its top-level label (No), and is
                // fetched for every imported serial.
                labelRoots = labelStoreSrv.GetPackingLabelRoots(sns);

                List<double> locationItemIds = dicItemStock.Where(p => p.Value != null && p.Value.SerialModel == SerialModel.Custom).Select(p => p.Key).Distinct().ToList();
                if (locationItemIds.Any())
                {
                    // These are the serials of Custom-model items, which are the only ones whose
                    // top-level packages are checked for prior assignment.
                    List<string> locationLabels = dicPackingLabel.Where(p => locationItemIds.Contains(p.Value.ItemId.Value)).Select(p => p.Key).Distinct().ToList();
                    var locationLabelRoots = labelRoots.Where(p => locationLabels.Contains(p.LowestNo)).Distinct().ToList();

                    List<string> labels = locationLabelRoots.Select(p => p.No).Distinct().ToList();
                    var enterLabels = AppRuntime.Service.Resolve<PackingLabelAssignController>().GetHigestLabelAssigns(labels);

                    List<string> billNos = dicBillDtl.Select(p => p.Value.InventoryAllocateNo).Distinct().ToList();
                    // An assignment whose OrderNo is not one of the bills in this import means the
                    // package is held elsewhere. Example: serial S1 sits under top label P, and P
                    // is assigned to order X, which is not in billNos; the row whose column 1 is
                    // S1 gets the message.
                    if (enterLabels.Any(p => !billNos.Contains(p.OrderNo)))
                    {
                        List<string> tempHighestNos = enterLabels.Where(p => !billNos.Contains(p.OrderNo)).Select(p => p.PackageNo).Distinct().ToList();
                        List<string> tempNos = locationLabelRoots.Where(p => tempHighestNos.Contains(p.No)).Select(p => p.LowestNo).Distinct().ToList();
                        drs.Where(q => tempNos.Contains(q[1].ToString())).ForEach(d => AppendErrorMsg(d, ImportDataHandle.MessageColumnName, "最上级包装已经分配;".L10N()));
                    }

                    if (locationLabelRoots.Any())
                    {
                        VaildLabel(locationLabelRoots, drs);
                    }
                }

                // The strings returned are matched against column 1 (the serial) to find the rows
                // to flag.
                notWhole = labelEStoreSrv.CheckWholePackage(sns);
                if (notWhole.Any())
                {
                    drs.Where(q => notWhole.Contains(q[1].ToString())).ForEach(d => AppendErrorMsg(d, ImportDataHandle.MessageColumnName, "序列号必须整包装导入;".L10N()));
                }
            }
            else
            {
                // Assignments are looked up by serial directly, and rows are flagged when their
                // serial text equals the PackageNo of an assignment from another order.
                var enterLabels = AppRuntime.Service.Resolve<PackingLabelAssignController>().GetPackingLabelAssigns(sns);
                List<string> billNos = dicBillDtl.Select(p => p.Value.InventoryAllocateNo).Distinct().ToList();
                if (enterLabels.Any(p => !billNos.Contains(p.OrderNo)))
                {
                    List<string> tempHighestNos = enterLabels.Where(p => !billNos.Contains(p.OrderNo)).Select(p => p.PackageNo).Distinct().ToList();
                    drs.Where(q => tempHighestNos.Contains(q[1].ToString())).ForEach(d => AppendErrorMsg(d, ImportDataHandle.MessageColumnName, "序列号已经分配;".L10N()));
                }

                List<double> locationItemIds = dicItemStock.Where(p => p.Value != null && p.Value.SerialModel == SerialModel.Custom).Select(p => p.Key).Distinct().ToList();
                if (locationItemIds.Any())
                {
                    var locationLabels = dicPackingLabel.Where(p => locationItemIds.Contains(p.Value.ItemId.Value)).Select(p => p.Key).Distinct().ToList();
                    if (locationLabels.Any())
                    {
                        VaildLabel(locationLabels, drs);
                    }
                }
            }

        }

        /// <summary>
        /// Stops without saving if any row has message text, whether from the cell validators or
        /// from VaildData. Otherwise it builds one InventoryAllocateSn for each row whose label is
        /// not already recorded on the bill.
        /// </summary>
        public void ProcessBusinessDataHandle(System.Data.DataRow[] drs)
        {
            if (drs.Any())
            {
                VaildData(drs);
                // An empty message means the row passed; any appended text blocks the whole batch.
                if (drs.Any(p => !string.IsNullOrEmpty(p[ImportDataHandle.MessageColumnName].ToString())))
                {
                    return;
                }

                // Each tuple holds the line number (column 0), the serial (column 1) and the row
                // itself.
                IEnumerable<(string, string, DataRow)> dRowNew = drs.Select(g => (g.Field<string>(0), g.Field<string>(1), g));
                EntityList<InventoryAllocateSn> savedata = new EntityList<InventoryAllocateSn>();

                List<string> labels = dicPackingLabel.Select(p => p.Value.No).ToList();
                // The bill is taken from the first cached detail, and existing serials are fetched
                // only for that bill.
                var bill = dicBillDtl.FirstOrDefault().Value.InventoryAllocate;
                var alloSns = AppRuntime.Service.Resolve<InventoryAllocateController>().GetInventoryAllocateSns(bill.Id);
                foreach (var mainDataItem in dRowNew)
                {
                    // Every row here has an empty message, so both its line number and its serial
                    // were cached, and the dictionary lookups find them.
                    var alloSn = alloSns.FirstOrDefault(p => p.SN == dicPackingLabel[mainDataItem.Item2].No);
                    // A serial already recorded on the bill is skipped, so importing it again adds
                    // no duplicate.
                    if (alloSn is null)
                    {
                        var dtl = dicBillDtl[mainDataItem.Item1];
                        var pack = dicPackingLabel[mainDataItem.Item2];

                        InventoryAllocateSn sn = new InventoryAllocateSn();
                        sn.LineNo = dtl.LineNo;
                        sn.PackageNo = pack.PackageNo;
                        sn.SN = pack.No;
                        // The label quantity becomes the serial record's quantity.
                        sn.Qty = (decimal)pack.Qty;
                        sn.SourceType = CYVIVO.Inventory.Task.SourceType.Allocate;
                        sn.ItemId = dtl.ItemId;
                        sn.InventoryAllocateId = dtl.InventoryAllocateId;
                        sn.InventoryAllocateDetailId = dtl.Id;
                        savedata.Add(sn);

                    }

                }

                var assignService = AppRuntime.Service.Resolve<PackingLabelAssignController>();

                // The save, the state change and the assignment update are committed together only
                // when Complete runs.
                using (var tran = Data.DbAccesserFactory.TransactionScope("WMS"))
                {
                    RepositoryFactory.Save(savedata);

                    // The state is set for every imported label, including labels already recorded
                    // on the bill and skipped by the save.
                    AppRuntime.Service.Resolve<PackingLabelSnService>().UpdatePackingLabelSnState(labels, SNState.Queue);
                    // Only labels of Custom-model items get a label assignment, recorded under
                    // this bill's number and the InventoryAllocate type name.
                    List<double> prent = dicItemStock.Where(p => p.Value.SerialModel == SerialModel.Custom).Select(p => p.Value.ItemId).ToList();
                    var serialPacks = dicPackingLabel.Where(p => prent.Contains(p.Value.ItemId.Value)).Select(p => p.Value).ToList();
                    if (serialPacks.Any())
                    {
                        List<string> locationLabels = serialPacks.Select(p => p.No).Distinct().ToList();
                        // The top-level label of each serial is assigned; a serial without a
                        // package is its own top level.
                        assignService.UpdateHigestLabelAssigns(locationLabels, bill.No, typeof(InventoryAllocate).FullName);
                    }

                    tran.Complete();
                }
            }
        }

        /// <summary>
        /// Appends to any existing text rather than replacing it, so several failures on one row
        /// accumulate; most messages end with ';' as a separator.
        /// </summary>
        public void AppendErrorMsg(DataRow row, string columnName, string errorMsg)
        {
            row[columnName] = (row[columnName]?.ToString() + errorMsg);
        }

    }
}
