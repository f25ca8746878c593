/*
 * Checks imported rows of line number and serial number against the input details of an inventory
 * processing order and the stored packing labels, then records the accepted serials against that
 * order. The two column validators run per row and fill shared caches of details, item stock data,
 * labels and root labels. Problems are appended to the row's message column while the validators
 * still return true. ProcessBusinessDataHandle reads those caches and runs only when no row
 * carries a message. VaildSn relies on dicBillDtl already holding the row's line, which only
 * VaildLineNo fills.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Common.ImportHelper;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Services;
using CYVIVO.Recheck.Common;
using CYVIVO.Core.Labels;
using CYVIVO.WMS.INV.Process;
using SNState = CYVIVO.WMS.Common.SNState;

namespace CYVIVO.WMS.INV.Process.ImportHandles
{
    /// <summary>
    /// 库存加工单序列号导入处理
    /// </summary>
    [Service(FallbackType = typeof(InvProcessInputSnImportHandle), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class InvProcessInputSnImportHandle : IDisposable, IBusinessImport
    {
        /// <summary>
        /// Details keyed by line number text; a detail is added only when it exists and its item is
        /// serial-managed.
        /// </summary>
        private Dictionary<string, InputDetail> dicBillDtl;
        /// <summary>
        /// Item stock data per item id, filled by VaildLineNo and read again by VaildSn.
        /// </summary>
        public Dictionary<double, ItemStockData> dicItemStock { get; set; }
        /// <summary>
        /// Accepted labels keyed by the serial text as imported; also used to detect a serial
        /// repeated within the import.
        /// </summary>
        private Dictionary<string, PackingLabelEx> dicPackingLabel;
        /// <summary>
        /// Root labels keyed by id, collected only for item-status serials; their numbers are
        /// reassigned to the order when the batch is saved.
        /// </summary>
        private Dictionary<double, PackingLabelEx> rootLabels { get; set; }
        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }
        /// <summary>
        /// Position matters: VaildSn reads dr[0] as the line number, and ProcessBusinessDataHandle
        /// reads fields 0 and 1 by position.
        /// </summary>
        public List<string> ColumnNameList { get; set; } = new List<string>()
        {
            "行号" ,
            "序列号" ,
        };
        public IBusinessImport CreaetColumnValid()
        {
            ColumnValidList = new Dictionary<string, ValidColumn>();
            ColumnValidList.Add(ColumnNameList[0], new ValidColumn(ImportDataType.Double, true, new Validation(VaildLineNo), true));
            ColumnValidList.Add(ColumnNameList[1], new ValidColumn(ImportDataType.String, true, new Validation(VaildSn), true));
            // Returns this so registration can be chained.
            return this;
        }

        public void Dispose()
        {
            // Nulling the caches makes the validators rebuild them empty on their next call.
            if (dicBillDtl != null) { dicBillDtl.Clear(); dicBillDtl = null; }
            if (dicPackingLabel != null) { dicPackingLabel.Clear(); dicPackingLabel = null; }
            if (dicItemStock != null) { dicItemStock.Clear(); dicItemStock = null; }
            if (rootLabels != null) { rootLabels.Clear(); rootLabels = null; }
        }



        /// <summary>
        /// 验证加工单行号
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="messageTip"></param>
        /// <param name="dr"></param>
        /// <returns></returns>
        private bool VaildLineNo(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;
            if (dicBillDtl == null)
            {
                this.dicBillDtl = new Dictionary<string, InputDetail>();
            }
            if (this.dicItemStock == null)
            {
                this.dicItemStock = new Dictionary<double, ItemStockData>();
            }
            // Each distinct line number is looked up once; later rows with the same line reuse the
            // cached detail.
            string lineNo = obj.ToString();
            if (!dicBillDtl.ContainsKey(lineNo))
            {
                double id;
                var parentId = dr[ImportDataHandle.ParentId].ToString().Trim();
                // If the parent id does not parse, id stays 0 and the lookup uses 0.
                double.TryParse(parentId, out id);
                InputDetail Dtl = this.Resolve<InvProcessController>().GetInventoryProcessInputDetail(id, lineNo);
                // A missing or non-serial detail is not cached, so every later row with that line
                // repeats the lookup and gets the message again.
                if (Dtl != null)
                {
                    ItemStockData itemStock;
                    if (dicItemStock.ContainsKey(Dtl.ItemId)) { itemStock = dicItemStock[Dtl.ItemId]; }
                    else
                    {
                        itemStock = this.Resolve<ItemExtController>().GetItemStockData(Dtl.ItemId);
                        dicItemStock.Add(Dtl.ItemId, itemStock);
                    }
                    // A null stock record counts as not serial-managed.
                    if (itemStock?.IsSerialNumber == true)
                    {
                        dicBillDtl.Add(lineNo, Dtl);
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
            // Runs for cached lines as well, so each row of a finished line is flagged; the detail
            // stays cached, so its serial is still checked.
            if (dicBillDtl.ContainsKey(lineNo) && dicBillDtl[lineNo].ProcessFinish)
            {
                messageTip = "对应的明细行的已加工完，不能再导入序列数据;".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
            }
            // Always true; failure is signalled only by a non-empty message column.
            return true;
        }

        /// <summary>
        /// Reports a mismatch when any of the six attributes differs, or when the task number
        /// differs; nothing is checked if either argument is null.
        /// </summary>
        public virtual bool VaildSnOnhand(InputDetail dtl, PackingLabelSn snLabel, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;
            if (dtl != null
                && snLabel != null
                && (!(dtl.ItemId == snLabel.ItemId
                    && dtl.ItemExtPropName == snLabel.ItemExtPropName
                    && dtl.OnhandState == snLabel.OnhandState
                    && dtl.StorerCode == snLabel.StorerCode
                    && dtl.ProjectNo == snLabel.ProjectNo
                    && dtl.LotCode == snLabel.Lot)
                    || dtl.TaskNo != snLabel.TaskNo)
                )
            {
                messageTip = "序列号与明细行的物料、物料扩展属性、库存状态、货主、项目号、任务号、批次不一致;".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
            }
            return true;
        }
        /// <summary>
        /// Default accepts everything; derived classes may override.
        /// </summary>
        public virtual bool VaildLabel(List<PackingLabelRoot> highestLabels, DataRow[] drs)
        {
            return true;
        }


        /// <summary>
        /// Default accepts everything; derived classes may override.
        /// </summary>
        public virtual bool VaildLabel(List<string> labelNos, DataRow[] drs)
        {
            return true;
        }
        /// <summary>
        /// 验证序列号
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="messageTip"></param>
        /// <param name="dr"></param>
        /// <returns></returns>
        private bool VaildSn(object obj, out string messageTip, DataRow dr)
        {
            if (dicPackingLabel == null)
            {
                dicPackingLabel = new Dictionary<string, PackingLabelEx>();
            }
            if (rootLabels == null)
            {
                rootLabels = new Dictionary<double, PackingLabelEx>();
            }
            messageTip = string.Empty;
            string labelNo = obj.ToString();
            string lineNo = dr[0].ToString();
            // Rows whose line was rejected or never cached are skipped, so their serial is neither
            // checked nor cached.
            if (!(dicBillDtl != null && dicBillDtl.Count != 0) || !dicBillDtl.ContainsKey(lineNo))
            {
                return true;
            }
            // The first occurrence of a serial is cached at the end of this method, so a second
            // row with the same serial is flagged here.
            if (dicPackingLabel.ContainsKey(labelNo))
            {
                messageTip = "序列号不能重复;".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;
            }
            // The early returns below leave the label uncached, so a repeated invalid serial
            // reports its original error rather than a duplicate.
            var dbObj = this.Resolve<PackingLabelExService>().GetPackingLabel(labelNo);
            if (dbObj == null)
            {
                messageTip = "序列号标签不存在".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;
            }
            else
            {
                if (dbObj.IsScrapped)
                {
                    messageTip = "序列号已作废;".L10N();
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    return true;
                }
                PackingLabelSn snInfo = this.Resolve<PackingLabelSnService>().GetPackingLabelSn(dbObj.No, new EagerLoadOptions().LoadWithViewProperty());
                if (snInfo == null)
                {
                    messageTip = "序列号状态不存在;".L10N();
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    return true;
                }
                if (snInfo.SNState != SNState.Onhanded)
                {
                    messageTip = "序列号的序列状态不是入库状态;".L10N();
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    return true;
                }
                // Looked up by the serial's item id, so it is found only if a validated line had
                // that item.
                var itemStock = dicItemStock.GetValue(snInfo.ItemId);
                // Location, LPN and packing assignment checks apply only to serial-managed items
                // using the item-status serial model.
                if (itemStock?.IsSerialNumber == true && itemStock?.SerialModel == SerialModel.ItemStatus)
                {
                    // A mismatch is reported but validation continues.
                    if (dicBillDtl[lineNo].StorageLocationCode != snInfo.StorageLocationCode || dicBillDtl[lineNo].Lpn != snInfo.Lpn)
                    {
                        messageTip = "序列号与明细行的库位、LPN不一致;".L10N();
                        AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    }
                    // The assignment check runs once per root, so only the first serial under a
                    // shared root triggers it.
                    if (!rootLabels.ContainsKey(dbObj.RootId))
                    {
                        var rootLabel = dbObj.RootId.GetById<PackingLabelEx>();
                        rootLabels.Add(rootLabel.Id, rootLabel);
                        var assign = this.Resolve<PackingLabelAssignController>().GetPackingAssign(rootLabel.No);
                        // A conflict is an assignment that names a different order number or a
                        // different entity type.
                        if (assign != null && (assign.OrderNo != dicBillDtl[lineNo].InventoryProcessNo || assign.EntityType != typeof(InventoryProcess).FullName))
                        {
                            messageTip = "最上级包装条码{0}已经在包装分配表存在,并且单据不是当前单据".L10nFormat(rootLabel.No);
                            AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                        }
                    }
                }
                // Overwrites messageTip; earlier messages are already in the row.
                VaildSnOnhand(dicBillDtl[lineNo], snInfo, out messageTip, dr);
            }
            // The label is cached even when a mismatch message was appended; the batch then aborts
            // on that message.
            dicPackingLabel.Add(labelNo, dbObj);
            return true;
        }
        /// <summary>
        /// 批量处理入库操作
        /// </summary>
        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            if (drs.Any())
            {
                // One message on any row aborts the whole batch, so nothing is saved.
                if (drs.Any(p => !string.IsNullOrEmpty(p[ImportDataHandle.MessageColumnName].ToString())))
                {
                    return;
                }
                var mainDataItems = drs.Select(g => new { LineNo = g.Field<string>(0), Sn = g.Field<string>(1), context = g }).ToList();
                // Uses every cached label, not only those in drs.
                var packingLabelsNo = dicPackingLabel.Select(p => p.Value.No).ToList();
                var inputSns = new EntityList<InputSn>();
                // The order is taken from the first cached detail.
                var process = dicBillDtl.FirstOrDefault().Value.InventoryProcess;
                // Existing input serials for this order and these labels are fetched once, before
                // the loop.
                var dbObjs = this.Resolve<InvProcessController>().GetInventoryProcessInputSns(process.Id, packingLabelsNo);
                foreach (var mainDataItem in mainDataItems)
                {
                    // Serials already recorded are skipped; for example, if serial S is saved,
                    // reimporting S adds nothing new.
                    var dbObj = dbObjs.FirstOrDefault(p => p.Sn == dicPackingLabel[mainDataItem.Sn].No);
                    if (dbObj == null)
                    {
                        var detail = dicBillDtl[mainDataItem.LineNo];
                        var snLabel = dicPackingLabel[mainDataItem.Sn];
                        var snEntity = new InputSn();
                        // Order, line and item come from the detail; package number, serial number
                        // and quantity come from the label.
                        snEntity.LineNo = detail.LineNo;
                        snEntity.PackageNo = snLabel.PackageNo;
                        snEntity.Sn = snLabel.No;
                        snEntity.Qty = snLabel.Qty;
                        snEntity.InventoryProcessId = detail.InventoryProcessId;
                        snEntity.InputDetailId = detail.Id;
                        snEntity.ItemId = detail.ItemId;
                        inputSns.Add(snEntity);
                    }
                }
                var packDomain = this.Resolve<PackingLabelAssignController>();
                // All writes share one transaction; without Complete they are rolled back.
                using (var ts = DbAccesserFactory.TransactionScope("WMS"))
                {
                    inputSns.Save();
                    // Also sets the state of serials that were skipped as already recorded.
                    this.Resolve<PackingLabelSnService>().UpdatePackingLabelSnState(packingLabelsNo, SNState.InvProcessed);
                    if (rootLabels.Any())
					{
                        List<string> rootNos = rootLabels.Select(f => f.Value.No).ToList();
                        // Points the assignments of all collected roots at this order number and
                        // entity type.
                        packDomain.UpdateHigestLabelAssignsByRoots(rootNos, process.No, typeof(InventoryProcess).FullName);
					}
                    // Labels that carry a package number are unbound, identified by their imported
                    // serial text.
                    var unBindObject = dicPackingLabel.Where(f => f.Value.PackageNo.IsNotEmpty()).Select(f => f.Key).ToList();
                    if (unBindObject.Count > 0)
                    {
                        this.Resolve<PackingLabelExService>().UnBindingPackingLabels(unBindObject);
                    }
                    ts.Complete();
                }
            }
        }

        public virtual void AppendErrorMsg(DataRow row, string columnName, string errorMsg)
        {
            if (row != null)
            {
                // Messages are concatenated, so "A;" followed by "B;" gives "A;B;"; a null row is
                // ignored.
                row[columnName] = row[columnName]?.ToString() + errorMsg;
            }
        }
    }
}
