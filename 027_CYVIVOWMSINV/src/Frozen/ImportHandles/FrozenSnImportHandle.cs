/*
 * Validates imported rows of line number and serial number, then stores them as serial records on
 * an inventory frozen bill. CreaetColumnValid attaches VaildLineNo and VaildSn as column
 * validators. VaildLineNo caches each usable bill detail by line number and records the bill type,
 * and VaildSn acts only on rows whose line is already cached, checking each serial against its
 * label record and caching that label. ProcessBusinessDataHandle builds entities from these caches
 * once no row carries an error. It checks quantity totals per detail, then saves the serials and
 * marks them frozen inside one transaction. PreBusinessDataHandle blocks the import when the
 * frozen-serial setting is off, and Dispose empties the caches.
 */
using CYVIVO.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using CYVIVO.Domain;
using CYVIVO.WMS.Common;

using CYVIVO.Services;
using CYVIVO.Domain.Query;
using CYVIVO.Common.ImportHelper;
using CYVIVO.WMS.Labels;

namespace CYVIVO.WMS.INV.Frozen.ImportHandles
{
    [Service(FallbackType = typeof(FrozenSnImportHandle), ServiceLifeStyle = ServiceLifeStyle.PerResolve)]
    public class FrozenSnImportHandle : IDisposable, IBusinessImportExt
    {
        /// <summary>
        /// The order of this list matters: ColIndex returns a name's position here, and that
        /// position is used as the DataRow column index. Index 0 is the line number and index 1 is
        /// the serial.
        /// </summary>
        public List<string> ColumnNameList { get; set; } = new List<string>() { "行号", "序列号" };

        /// <summary>
        /// Holds bill details keyed by line number. VaildLineNo adds only details that are in
        /// Create state and whose item has a serial packaging rule detail.
        /// </summary>
        Dictionary<string, InventoryFrozenDetail> dicDetail = new Dictionary<string, InventoryFrozenDetail>();
        /// <summary>
        /// Holds serials accepted so far in this import, keyed by serial. It also serves to reject
        /// a serial that repeats within the same file.
        /// </summary>
        Dictionary<string, PackingLabelSn> dicPackingLabelSn = new Dictionary<string, PackingLabelSn>();
        /// <summary>
        /// Holds serials already stored on the bill, mapped to their detail id. It is loaded once,
        /// from the bill of the first cached detail that VaildSn meets, and reused for every later
        /// row.
        /// </summary>
        private Dictionary<string, double> dicFrozenHasSn { get; set; }
        /// <summary>
        /// Caches stock data by item id, so GetItemStockData runs once per item.
        /// </summary>
        public Dictionary<double, ItemStockData> dicItemStock { get; set; }
        public List<PackingLabelRoot> labelRoots { get; set; }
        /// <summary>
        /// Stays null until the first uncached line number is validated. It then holds true when
        /// the bill's OrderType is the freezing type and false otherwise, and CheckSn uses it to
        /// choose the serial state it requires.
        /// </summary>
        public bool? _IsFrozenBill { get; set; }
        /// <summary>
        /// Holds item ids already confirmed to have a serial packaging rule detail, so that lookup
        /// runs once per item.
        /// </summary>
        public List<double> PackItemIds { get; set; } = new List<double>();
        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }
        /// <summary>
        /// Returns this so the caller can keep using the same handle with its validators set up.
        /// </summary>
        public IBusinessImport CreaetColumnValid()
        {
            ColumnValidList = new Dictionary<string, ValidColumn>();

            ColumnValidList.Add(ColumnNameList[0], new ValidColumn(ImportDataType.DATA_STRING, true, new Validation(VaildLineNo), true));
            ColumnValidList.Add(ColumnNameList[1], new ValidColumn(ImportDataType.DATA_STRING, true, new Validation(VaildSn), true));

            return this;
        }

        /// <summary>
        /// The validators recreate dicDetail, dicPackingLabelSn and dicItemStock when they are
        /// null, and dicFrozenHasSn is reloaded on first use.
        /// </summary>
        public void Dispose()
        {
            if (dicDetail != null)
            {
                dicDetail.Clear();
                dicDetail = null;
            }

            if (dicPackingLabelSn != null)
            {
                dicPackingLabelSn.Clear();
                dicPackingLabelSn = null;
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
            if (dicFrozenHasSn != null)
            {
                dicFrozenHasSn.Clear();
                dicFrozenHasSn = null;
            }
        }

        /// <summary>
        /// Always returns true. A failure is reported by appending text to the row's message
        /// column, and a line number already in the cache skips every check below.
        /// </summary>
        private bool VaildLineNo(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;
            if (dicDetail == null)
            {
                dicDetail = new Dictionary<string, InventoryFrozenDetail>();
            }
            string lineNo = obj.ToString();

            if (!dicDetail.ContainsKey(lineNo))
            {
                string parentId = dr[ImportDataHandle.ParentId].ToString().Trim();
                double id = 0;
                // If the parent id is not numeric, id stays 0 and the detail lookup below runs
                // with 0.
                double.TryParse(parentId, out id);
                // The bill type is read from the parent of the first new line number only, and
                // reused for all later rows.
                if (!_IsFrozenBill.HasValue)
                {
                    InventoryFrozen model = RF.GetById<InventoryFrozen>(parentId);
                    _IsFrozenBill = model.OrderType == CYVIVO.Core.Enums.OrderType.库存冻结;
                }

                var detail = Service.Resolve<InventoryFrozenController>().GetInventoryFrozenDetail(id, lineNo);
                if (detail != null)
                {
                    // Serials can be added only to details still in Create state.
                    if (detail.State != FrozenState.Create)
                    {
                        messageTip = "明细行{0}状态不是创建;".L10nFormat(lineNo);
                        AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                        return true;
                    }

                    // The packaging rule lookup runs only for items not yet in PackItemIds. An
                    // item that fails the lookup is not added, so it is looked up again on its
                    // next line.
                    if (!PackItemIds.Contains(detail.ItemId))
                    {
                        CYVIVO.Packages.ItemPackageRuleDetail pkgDtl = Service.Resolve<CYVIVO.Packages.PackageController>().GetSeqItemPackageRuleDetail(detail.ItemId);
                        if (pkgDtl == null)
                        {
                            messageTip = "物料{0}没有序列的包装规则明细;".L10nFormat(detail.Item.Code);
                            AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                            return true;
                        }
                        else
                        {
                            dicDetail.Add(lineNo, detail);
                            PackItemIds.Add(detail.ItemId);
                            return true;
                        }
                    }
                    else
                    {
                        dicDetail.Add(lineNo, detail);
                        return true;
                    }
                }
                else
                {
                    messageTip = "行号不存在于系统;".L10N();
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    return true;
                }
            }

            return true;
        }

        public virtual bool VaildLabel(List<PackingLabelRoot> highestLabels, DataRow[] drs)
        {
            return true;
        }

        public virtual bool VaildLabel(List<string> labelNos, DataRow[] drs)
        {
            return true;
        }

        /// <summary>
        /// Always returns true and reports failures through the message column. A row whose line
        /// number is not cached is skipped here, since VaildLineNo has either reported it or never
        /// cached it.
        /// </summary>
        private bool VaildSn(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;

            if (dicPackingLabelSn == null)
            {
                dicPackingLabelSn = new Dictionary<string, PackingLabelSn>();
            }
            if (dicItemStock == null)
            {
                dicItemStock = new Dictionary<double, ItemStockData>();
            }
            string sn = obj.ToString();
            // Reads this row's line number from the column at the position of the first column
            // name.
            string lineNo = dr[this.ColIndex(ColumnNameList[0])].ToString();

            if (dicDetail != null && dicDetail.Count != 0)
            {
                if (dicDetail.ContainsKey(lineNo))
                {
                    InventoryFrozenDetail froDtl = dicDetail[lineNo];
                    if (dicFrozenHasSn == null)
                    {
                        dicFrozenHasSn = Service.Resolve<InventoryFrozenController>().GetInventoryFrozenSns(froDtl.InventoryFrozenId).ToDictionary(p=>p.SN,p=>p.InventoryFrozenDetailId);
                    }

                    // This check rejects a serial already accepted in this file or already stored
                    // on the bill. For example, if serial X passes on row 3 and appears again on
                    // row 7, row 7 fails here.
                    if (dicPackingLabelSn.ContainsKey(sn) || dicFrozenHasSn.ContainsKey(sn))
                    {
                        messageTip = "序列号已经存在，不能再导入;".L10N();
                        AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                        return true;
                    }

                    ItemStockData itemStockData;

                    if (dicItemStock.ContainsKey(froDtl.ItemId))
                    {
                        itemStockData = dicItemStock[froDtl.ItemId];
                    }
                    else
                    {
                        itemStockData = Service.Resolve<ItemExtController>().GetItemStockData(froDtl.ItemId);
                        dicItemStock.Add(froDtl.ItemId, itemStockData);
                    }

                    // The item must be serial-managed; null stock data or a null flag counts as
                    // not.
                    if (itemStockData != null && itemStockData.IsSerialNumber.HasValue && itemStockData.IsSerialNumber.Value)
                    {
                        var snLabel = Service.Resolve<CYVIVO.WMS.Labels.PackingLabelSnService>().GetPackingLabelSn(sn);
                        if (snLabel != null)
                        {
                            string errMsg = CheckSn(snLabel, froDtl, itemStockData);
                            if (errMsg.IsNotEmpty())
                            {
                                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, errMsg);
                            }
                            else
                            {
                                if (!dicPackingLabelSn.ContainsKey(sn))
                                {
                                    dicPackingLabelSn.Add(sn, snLabel);
                                }
                            }
                        }
                        else
                        {
                            messageTip = "序列号不存在序列号状态表中;".L10N();
                            AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                        }
                    }
                    else
                    {
                        messageTip = "物料必须是序列号管理;".L10N();
                        AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    }

                    return true;

                }
            }

            return true;
        }

        /// <summary>
        /// Returns the first mismatch message, or an empty string when all checks pass, so a serial
        /// gets at most one error. A freezing bill needs the serial in in-stock state, and any
        /// other known bill type needs it frozen. When _IsFrozenBill is null, neither state check
        /// applies. Location and LPN are compared only when the item's SerialModel is that one
        /// value.
        /// </summary>
        private string CheckSn(PackingLabelSn snLabel, InventoryFrozenDetail froDtl, ItemStockData itemStockData)
        {
            string messageTip = string.Empty;

            if (snLabel.SNState != SNState.仓内库存 && _IsFrozenBill.GetValueOrDefault())
            {
                messageTip = "序列号状态不是入库;".L10N();
            }
            else if (snLabel.SNState != SNState.冻结 && _IsFrozenBill == false)
            {
                messageTip = "序列号状态不是冻结;".L10N();
            }
            else if (froDtl.ItemId != snLabel.ItemId)
            {
                messageTip = "物料与明细的物料不一致;".L10N();
            }
            else if (froDtl.ItemExtPropName != snLabel.ItemExtPropName)
            {
                messageTip = "物料与明细的物料扩展实现不一致;".L10N();
            }
            else if (froDtl.InventoryFrozenWarehouseId != snLabel.WarehouseId)
            {
                messageTip = "物料与明细的仓库不一致;".L10N();
            }
            else if (froDtl.StorageLocationId != snLabel.StorageLocationId && itemStockData.SerialModel == SerialModel.原物料型 )
            {
                messageTip = "物料与明细的库位不一致;".L10N();
            }
            else if (froDtl.Lpn != snLabel.Lpn && itemStockData.SerialModel == SerialModel.原物料型)
            {
                messageTip = "物料与明细的LPN不一致;".L10N();
            }
            else if (froDtl.LotCode != snLabel.Lot)
            {
                messageTip = "物料与明细的批次不一致;".L10N();
            }
            else if (froDtl.ProjectNo != snLabel.ProjectNo)
            {
                messageTip = "物料与明细的项目号不一致;".L10N();
            }
            else if (froDtl.StorerCode != snLabel.StorerCode)
            {
                messageTip = "物料与明细的货主不一致;".L10N();
            }
            else if (froDtl.TaskNo != snLabel.TaskNo)
            {
                messageTip = "物料与明细的任务号不一致;".L10N();
            }
            else if (froDtl.OnhandState != snLabel.OnhandState)
            {
                messageTip = "物料与明细的库存状态不一致;".L10N();
            }

            return messageTip;
        }

        /// <summary>
        /// Does nothing if any row already carries a message, so a single bad row stops the whole
        /// batch from saving. Every row reaching the loop has both of its keys cached, because a
        /// row that failed validation would carry a message.
        /// </summary>
        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            if (drs.Length == 0) return;
            if (drs.Any(p => !string.IsNullOrEmpty(p[ImportDataHandle.MessageColumnName].ToString())))
                return;
            var rows = drs.Select(g => new
                        {
                            LineNo = g.Field<string>(ColIndex("行号")),
                            SN = g.Field<string>(ColIndex("序列号")),
                            Row = g
                        });

            EntityList<InventoryFrozenSn> ens = new EntityList<InventoryFrozenSn>();
            foreach (var item in rows)
            {
                InventoryFrozenSn psm = new InventoryFrozenSn();
                psm.InventoryFrozenDetailId = dicDetail[item.LineNo].Id;
                psm.PackageNo = dicPackingLabelSn[item.SN].PackingLabelPackageNo;
                psm.SN = item.SN;
                psm.Qty = dicPackingLabelSn[item.SN].Qty;
                psm.ItemId = dicPackingLabelSn[item.SN].ItemId;
                psm.InventoryFrozenId = dicDetail[item.LineNo].InventoryFrozenId;
                psm.LineNo = item.LineNo;
                ens.Add(psm);
            }
            // Existing serials are loaded for the bill of the first new entity, and all groups are
            // checked against that list.
            EntityList<InventoryFrozenSn> allSns = Service.Resolve<CYVIVO.WMS.INV.Frozen.InventoryFrozenController>().GetInventoryFrozenSns(ens.First().InventoryFrozenId);
            bool isPass = true;
            ens.GroupBy(p => p.InventoryFrozenDetailId).ForEach(
                p =>
                {
                    // This sum adds the new quantities to the quantities already stored for the
                    // same detail. Example: with OperationQty 10, stored 6 and imported 5, the
                    // total is 11 > 10, so the batch fails. A null OperationQty counts as 0, so
                    // any positive total fails.
                    var inQty = p.Sum(a => a.Qty) + allSns.Where(f => f.InventoryFrozenDetailId == p.Key).Sum(a => a.Qty);
                    var dtl = dicDetail[p.First().LineNo];
                    if (inQty > dtl.OperationQty.GetValueOrDefault())
                    {
                        // The error goes on the first row whose line-number cell matches the
                        // detail's LineNo.
                        AppendErrorMsg(drs.First(f => f["行号"].ToString() == dtl.LineNo), ImportDataHandle.MessageColumnName, "导入的数量汇总超过明细需操作数".L10N());
                        isPass = false;
                    }
                }
            );
            // Save and state update share one scope, and Complete is called only after both have
            // returned.
            if (isPass)
            {
                using (var tran = CYVIVO.Data.DbAccesserFactory.TransactionScope("WMS"))
                {
                    RepositoryFactory.Save(ens);
                    var lsts = ens.Select(f => f.SN).ToList();
                    Service.Resolve<CYVIVO.WMS.Labels.PackingLabelSnService>().UpdatePackingLabelSnState(lsts, SNState.冻结);
                    tran.Complete();
                }
            }
        }

        /// <summary>
        /// Returns -1 when the name is not in ColumnNameList.
        /// </summary>
        int ColIndex(string columnName)
        {
            return ColumnNameList.IndexOf(columnName);
        }

        public void AppendErrorMsg(DataRow row, string columnName, string errorMsg)
        {
            // Appends to any existing text, so several errors on one row are joined; a null cell
            // counts as empty.
            row[columnName] = (row[columnName]?.ToString()) + errorMsg;
        }

        /// <summary>
        /// Throws before any row is handled when GetIsFrozenSn returns false.
        /// </summary>
        public void PreBusinessDataHandle(DataTable dt)
        {
            if (!Service.Resolve<InventoryFrozenController>().GetIsFrozenSn()) throw new Domain.Validation.ValidationException("请先在配置项打开冻结序列号模式".L10N());
        }
    }
}
