/*
 * Imports rows that pair a move-bill line number with a serial number, checks them, and saves new
 * serial records for the bill. CreaetColumnValid registers VaildLineNo and VaildSn as per-cell
 * callbacks. VaildLineNo fills the shared detail and item caches, and VaildSn reads them and
 * records each serial it accepts in dicPackingLabel. ProcessBusinessDataHandle then runs the batch
 * packaging and allocation checks in VaildData. If no row carries a message, it saves the serial
 * records, sets serial state and updates package assignments in one transaction. Errors are
 * collected as text in each row's message column, so the validators always return true.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CYVIVO.Common.ImportHelper;
using CYVIVO.CSM;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.Items;
using CYVIVO.Rbac;
using CYVIVO.WMS;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Linq;

namespace CYVIVO.WMS.INV.Move.ImportHandles
{
    /// <summary>
    /// 移库序列号单导入
    /// </summary>
    [CYVIVO.Services.Service(FallbackType = typeof(MoveSnImportHandle), ServiceLifeStyle = CYVIVO.Services.ServiceLifeStyle.Transient)]
    public class MoveSnImportHandle : IDisposable, IBusinessImport
    {
        /// <summary>
        /// Item stock data cached by item id, filled by VaildLineNo; a null lookup result is cached
        /// too, so a missing item is queried only once.
        /// </summary>
        public Dictionary<double, ItemStockData> dicItemStock { get; set; }
        /// <summary>
        /// Package hierarchy rows for the accepted serials, loaded by VaildData only when some
        /// serial has a package number.
        /// </summary>
        public List<PackingLabelRoot> labelRoots { get; set; }
        /// <summary>
        /// 移动库存明细行
        /// </summary>
        Dictionary<string, InventoryMoveDetail> dicBillDtl = null;
        /// <summary>
        /// 序列号
        /// </summary>
        Dictionary<string, PackingLabelEx> dicPackingLabel = null;
        /// <summary>
        /// Column positions follow the order of ColumnNameList; rows are also read by these
        /// positions (dr[lineNo_Index], Field&lt;string&gt;(sn_Index)), so the template column
        /// order matters.
        /// </summary>
        public const int lineNo_Index = 0;
        public const int sn_Index = 1;
        public List<string> ColumnNameList { get; set; } = new List<string>() { "行号", "序列号" };//模板列名
        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }//待验证字段集合
        /// <summary>
        /// Registers one validator per template column name and returns this so the call can be
        /// chained.
        /// </summary>
        public IBusinessImport CreaetColumnValid()
        {
            ColumnValidList = new Dictionary<string, ValidColumn>();
            ColumnValidList.Add(ColumnNameList[lineNo_Index], new ValidColumn(ImportDataType.非负整数型, true, new Validation(VaildLineNo), true));
            ColumnValidList.Add(ColumnNameList[sn_Index], new ValidColumn(ImportDataType.文本, true, new Validation(VaildSn), true));
            return this;
        }
        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // Clears and drops every cache so a reused handler starts empty; the validators
            // recreate the dictionaries lazily.
            if (dicBillDtl != null) { dicBillDtl.Clear(); dicBillDtl = null; }
            if (dicPackingLabel != null) { dicPackingLabel.Clear(); dicPackingLabel = null; }
            if (dicItemStock != null) { dicItemStock.Clear(); dicItemStock = null; }
            if (labelRoots != null) { labelRoots.Clear(); labelRoots = null; }
        }
        /// <summary>
        /// 校验行号
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="messageTip"></param>
        /// <param name="dr"></param>
        /// <returns></returns>
        private bool VaildLineNo(object obj, out string messageTip, DataRow dr)
        {
            // Failures never return false; they are appended to the row's message column so every
            // row's problems are collected in one pass.
            messageTip = string.Empty;
            //初始化数据集合
            if (dicBillDtl == null) { dicBillDtl = new Dictionary<string, InventoryMoveDetail>(); }
            if (dicItemStock == null) { dicItemStock = new Dictionary<double, ItemStockData>(); }
            // Each line number is looked up once and cached only if it passes; a line that failed
            // is not cached, so every later row with the same number queries again and gets its
            // own message.
            var lineNo = obj.ToString();
            if (!dicBillDtl.ContainsKey(lineNo))
            {
                double mainMergeID = 0;
                // The parent id column holds the move bill id; an unparsable value leaves
                // mainMergeID at 0 for the lookup.
                var strMainMergeID = dr[ImportDataHandle.ParentId].ToString().Trim();
                double.TryParse(strMainMergeID, out mainMergeID);
                var dtl = AppRuntime.Service.Resolve<InventoryMoveController>().GetInventoryMoveDetail(mainMergeID, lineNo);
                if (dtl != null)
                {
                    ItemStockData itemStock;
                    if (dicItemStock.ContainsKey(dtl.ItemId)) { itemStock = dicItemStock[dtl.ItemId]; }
                    else
                    {
                        itemStock = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(dtl.ItemId);
                        dicItemStock.Add(dtl.ItemId, itemStock);
                    }
                    // Only serial-managed items in position-tracking mode are accepted, so every
                    // cached line belongs to such an item.
                    if (itemStock != null && itemStock.IsSerialNumber == true)
                    {
                        if (itemStock.SerialModel == SerialModel.PositionTracking)
                        {
                            dicBillDtl.Add(lineNo, dtl);
                        }
                        else
                        {
                            messageTip = "对应明细物料序列号管理模式不是位置跟踪模式;".L10N();
                            AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                        }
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
            // The state check runs for every row, cached or not. Example: three rows for line "10"
            // whose detail is neither Audit nor Executing each get this message.
            if (dicBillDtl.ContainsKey(lineNo))
            {
                if (dicBillDtl[lineNo].InvState != InvState.Audit && dicBillDtl[lineNo].InvState != InvState.Executing)
                {
                    messageTip = "对应的明细行状态不是审批或者执行中，不能再导入序列数据;".L10N();
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                }
            }
            return true;
        }

        /// <summary>
        /// Overridable check that the serial's stock position and attributes match the detail line
        /// in all seven listed fields; a mismatch only appends a message.
        /// </summary>
        public virtual bool VaildSnOnhand(InventoryMoveDetail dtl, LabelSnLocationData snLabel, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;
            if (dtl.ItemExtProp != snLabel.ItemExtProp
                 || dtl.OnhandState != snLabel.OnhandState
                 || dtl.StorerCode != snLabel.StorerCode
                 || dtl.ProjectNo != snLabel.ProjectNo
                 || dtl.TaskNo != snLabel.TaskNo
                 || dtl.SourceLocationId != snLabel.StorageLocationId
                 || dtl.SourceLpn != snLabel.Lpn)
            {
                messageTip = "序列号与明细行的物料扩展属性、库存状态、货主、项目号、任务号、库位、LPN不一致;".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
            }
            return true;
        }
        /// <summary>
        /// Overridable hook called from VaildData with the top-level package roots of
        /// position-tracked serials; by default it accepts everything.
        /// </summary>
        public virtual bool VaildLabel(List<PackingLabelRoot> highestLabels, DataRow[] drs)
        {
            return true;
        }
        /// <summary>
        /// Overridable hook called when no serial has a package number, with the bare serial
        /// numbers of position-tracked items; accepts everything by default.
        /// </summary>
        public virtual bool VaildLabel(List<string> labelNos, DataRow[] drs)
        {
            return true;
        }

        /// <summary>
        /// 校验序列号
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="messageTip"></param>
        /// <param name="dr"></param>
        /// <returns></returns>
        private bool VaildSn(object obj, out string messageTip, DataRow dr)
        {
            if (dicPackingLabel == null) { dicPackingLabel = new Dictionary<string, PackingLabelEx>(); }
            messageTip = string.Empty;
            var sn = obj.ToString();
            // The line number is read by column position, not by name.
            var lineNo = dr[lineNo_Index].ToString();
            // Rows whose line number was not accepted get no serial checks; their message comes
            // from the line check.
            if (dicBillDtl == null || dicBillDtl.Count == 0 || !dicBillDtl.ContainsKey(lineNo)) { return true; }
            // Only serials that passed the checks below are added to dicPackingLabel, so a repeat
            // of a rejected serial is checked again rather than flagged as a duplicate.
            if (dicPackingLabel.ContainsKey(sn))
            {
                messageTip = "序列号不能重复;".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;
            }
            var label = AppRuntime.Service.Resolve<PackingLabelExService>().GetPackingLabel(sn);
            //序列号标签不存在
            if (label == null)
            {
                messageTip = "序列号标签不存在".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;
            }
            //包装标签作废
            if (label.IsScrapped)
            {
                messageTip = "序列号已作废;".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;
            }
            var snLabel = AppRuntime.Service.Resolve<PackingLabelSnService>().GetLabelSnLocationDataByLabelId(label.Id);

            if (snLabel == null)
            {
                messageTip = "序列号状态不存在;".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;
            }
            // Only serials whose state is Putaway can be moved.
            if (snLabel.SNState != SNState.Putaway)
            {
                messageTip = "序列号的序列状态不是入库状态;".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;
            }
            //校验Sn
            if (label.ItemId != dicBillDtl[lineNo].ItemId || label.Lot != dicBillDtl[lineNo].Lot?.Code)
            {
                messageTip = "序列号与明细行的物料或批次不一致;".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;
            }
            // A mismatch here appends a message but the serial is still recorded;
            // ProcessBusinessDataHandle then refuses to save because that row has a message.
            VaildSnOnhand(dicBillDtl[lineNo], snLabel, out messageTip, dr);
            dicPackingLabel.Add(sn, label);

            return true;
        }

        //批量校验序列号
        private void VaildData(DataRow[] drs)
        {
            // Batch checks over all accepted serials. The packaged branch checks top-level package
            // assignments and whole-package completeness. The unpackaged branch checks the
            // assignments of the serials themselves.
            var result = new List<string>();
            var packExtSerice = AppRuntime.Service.Resolve<PackingLabelExController>();
            var service = AppRuntime.Service.Resolve<PackingLabelExService>();

            var sns = dicPackingLabel.Select(p => p.Key).ToList();
            if (labelRoots == null) labelRoots = new List<PackingLabelRoot>();
            // If even one accepted serial has a package number, the whole batch takes the packaged
            // branch.
            var packageNos = dicPackingLabel.Where(p => p.Value.PackageNo.IsNotEmpty()).Select(p => p.Value.PackageNo).Distinct().ToList();
            if (packageNos.Any())
            {
                // labelRoots is loaded only in this branch; in the other branch it stays empty.
                labelRoots = service.GetPackingLabelRoots(sns);

                // Item ids cached in position-tracking mode; null cache entries are skipped.
                var locationItemIds = dicItemStock.Where(p => p.Value != null && p.Value.SerialModel == SerialModel.PositionTracking).Select(p => p.Key).Distinct().ToList();
                if (locationItemIds.Any())
                {
                    var locationLabels = dicPackingLabel.Where(p => locationItemIds.Contains(p.Value.ItemId.Value)).Select(p => p.Key).Distinct().ToList();
                    // Keeps the hierarchy rows whose lowest number is one of these serials; their
                    // No is the topmost package.
                    var tempLabelRoot = labelRoots.Where(p => locationLabels.Contains(p.LowestNo)).Distinct().ToList();
                    var highestNos = tempLabelRoot.Select(p => p.No).Distinct().ToList();//找到所有的顶级包装编码
                    var packageAssigns = AppRuntime.Service.Resolve<PackingLabelAssignController>().GetPackingLabelAssigns(highestNos);
                    var billNos = dicBillDtl.Select(p => p.Value.InventoryMoveNo).Distinct().ToList();
                    // An assignment to an order outside this import's bills is a conflict.
                    // Example: top package P1 is assigned to bill M2 while the imported lines
                    // belong to M1, so every row whose serial sits under P1 is marked.
                    if (packageAssigns.Any(p => !billNos.Contains(p.OrderNo)))
                    {
                        var tempHighestNos = packageAssigns.Where(p => !billNos.Contains(p.OrderNo)).Select(p => p.PackageNo).Distinct().ToList();
                        var tempNos = tempLabelRoot.Where(p => tempHighestNos.Contains(p.No)).Select(p => p.LowestNo).Distinct().ToList();
                        // Column index 1 is the serial column; rows are matched by serial number.
                        drs.Where(q => tempNos.Contains(q[1].ToString())).ForEach(d => { AppendErrorMsg(d, ImportDataHandle.MessageColumnName, "最上级包装已经分配;".L10N()); });//标记
                    }
                    if (tempLabelRoot.Any())
                    {
                        VaildLabel(tempLabelRoot, drs);
                    }
                }

                // CheckWholePackage returns the serials that break the whole-package rule; the
                // matching rows are marked.
                result = packExtSerice.CheckWholePackage(sns);
                if (result.Any())
                {
                    drs.Where(q => result.Contains(q[1].ToString())).ForEach(d => { AppendErrorMsg(d, ImportDataHandle.MessageColumnName, "序列号必须整包装导入;".L10N()); });//标记
                }
            }
            else
            {
                // Without packages, assignments are looked up by serial number, and an
                // assignment's PackageNo is compared with the row's serial cell.
                var packageAssigns = AppRuntime.Service.Resolve<PackingLabelAssignController>().GetPackingLabelAssigns(sns);
                var billNos = dicBillDtl.Select(p => p.Value.InventoryMoveNo).Distinct().ToList();
                if (packageAssigns.Any(p => !billNos.Contains(p.OrderNo)))
                {
                    var tempHighestNos = packageAssigns.Where(p => !billNos.Contains(p.OrderNo)).Select(p => p.PackageNo).Distinct().ToList();
                    drs.Where(q => tempHighestNos.Contains(q[1].ToString())).ForEach(d => { AppendErrorMsg(d, ImportDataHandle.MessageColumnName, "序列号已经分配;".L10N()); });//标记
                }


                var locationItemIds = dicItemStock.Where(p => p.Value != null && p.Value.SerialModel == SerialModel.PositionTracking).Select(p => p.Key).Distinct().ToList();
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
        /// 校验数据
        /// </summary>
        /// <param name="drs"></param>
        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            // An empty batch does nothing.
            if (drs.Any())
            {
                VaildData(drs);
                // Any message from the cell validators or VaildData aborts the whole batch, so
                // nothing is saved in part.
                if (drs.Any(p => !string.IsNullOrEmpty(p[ImportDataHandle.MessageColumnName].ToString()))) return;

                var excelData = from g in drs
                                select new { mainDataItem = new { LineNo = g.Field<string>(lineNo_Index), SN = g.Field<string>(sn_Index) }, data = g };

                var labelNos = dicPackingLabel.Select(p => p.Value.No).ToList();
                var finalData = new EntityList<InventoryMoveSn>();
                // The bill is taken from the first cached detail line. This relies on dicBillDtl
                // being non-empty, which holds once every row has passed the checks.
                var bill = dicBillDtl.FirstOrDefault().Value.InventoryMove;
                // Serials already recorded on the bill are fetched so that rows for them are
                // skipped below and a repeated import adds no duplicates.
                var hostSns = AppRuntime.Service.Resolve<InventoryMoveController>().GetInventoryMoveBillSns(bill.Id, labelNos);
                foreach (var item in excelData)
                {
                    // Matches by the label number, the value stored as SN on saved records.
                    var hostSn = hostSns.FirstOrDefault(p => p.SN == dicPackingLabel[item.mainDataItem.SN].No);
                    if (hostSn == null)
                    {
                        var moveDtl = dicBillDtl[item.mainDataItem.LineNo];
                        var label = dicPackingLabel[item.mainDataItem.SN];
                        var sn = new InventoryMoveSn();
                        sn.LineNo = moveDtl.LineNo;
                        sn.PackageNo = label.PackageNo;
                        sn.SN = label.No;
                        sn.Qty = label.Qty;
                        sn.SourceType = CYVIVO.Inventory.Task.SourceType.None;
                        sn.ItemId = moveDtl.ItemId;
                        sn.InventoryMoveId = moveDtl.InventoryMoveId;
                        sn.InventoryMoveDetailId = moveDtl.Id;
                        finalData.Add(sn);
                    }
                }

                var service = AppRuntime.Service.Resolve<PackingLabelAssignController>();
                // Saving records, changing serial state and updating package assignments happen in
                // one transaction that commits only when Complete is reached.
                using (var tran = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
                {
                    RepositoryFactory.Save(finalData);
                    //更新序列状态
                    AppRuntime.Service.Resolve<PackingLabelSnService>().UpdatePackingLabelSnState(labelNos, SNState.Alloc);

                    var serialItems = dicItemStock.Where(p => p.Value.SerialModel == SerialModel.PositionTracking).Select(p => p.Value.ItemId).ToList();
                    var locationLabels = dicPackingLabel.Where(p => serialItems.Contains(p.Value.ItemId.Value)).Select(p => p.Value).ToList();
                    if (locationLabels.Any())
                    {
                        var locationLabelNos = locationLabels.Select(p => p.No).Distinct().ToList();
                        // Top-level packages, and serials without a package, are assigned to this
                        // bill number and type so that other orders see them as allocated in the check above.
                        service.UpdateHigestLabelAssigns(locationLabelNos, bill.No, typeof(InventoryMove).FullName);
                    }
                    tran.Complete();
                }
            }
        }

        /// <summary>
        /// 添加行错误信息
        /// </summary>
        /// <param name="row"></param>
        /// <param name="columnName"></param>
        /// <param name="errorMsg"></param>
        public void AppendErrorMsg(DataRow row, string columnName, string errorMsg)
        {
            // Messages are concatenated, so one row can carry several failures in sequence.
            row[columnName] = row[columnName] + errorMsg;
        }
    }
}
