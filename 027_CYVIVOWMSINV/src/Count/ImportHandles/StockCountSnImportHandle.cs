/*
 * Imports serial numbers counted against stock-count detail lines, one row per serial with line
 * number, serial and confirm quantity. VaildLineNo accepts a line only when the detail and its
 * bill are in a countable state and the item is serial-managed with location tracking, and it
 * caches accepted details. VaildSn checks only rows whose line was accepted. It rejects repeated
 * serials and any serial whose label or location record differs from the detail's item, extended
 * property, lot, location or LPN. ProcessBusinessDataHandle runs only when no row carries a
 * message; it passes each row's cached detail, label and location record to AddStockCountSn.
 */
using CYVIVO.Common.ImportHelper;
using CYVIVO.Domain;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.Resources;
using CYVIVO.Inventory;

namespace CYVIVO.WMS.INV.Count.ImportHandles
{
    [Service(FallbackType = typeof(StockCountSnImportHandle), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class StockCountSnImportHandle : IBusinessImport
    {
        /// <summary>
        /// These indexes must match the order of ColumnNameList; VaildSn and
        /// ProcessBusinessDataHandle read row values by position with them.
        /// </summary>
        public const int lineNo_Index = 0;
        public const int sn_Index = 1;
        public const int confrimQty_Index = 2;

        /// <summary>
        /// 已验证的行
        /// </summary>
        private Dictionary<string, StockCountDetail> dicBillDtl;
        /// <summary>
        /// Both dictionaries are keyed by serial and get an entry together only when a serial
        /// passes every check; ProcessBusinessDataHandle looks up each row's serial in both.
        /// </summary>
        private Dictionary<string, PackingLabel> dicPackingLabel;
        private Dictionary<string, LabelSnLocationData> dicSnLabel;

        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }

        public IBusinessImport CreaetColumnValid()
        {
            ColumnValidList = new Dictionary<string, ValidColumn>();
            // VaildSn depends on this validator having already cached the row's detail in
            // dicBillDtl.
            ColumnValidList.Add(ColumnNameList[lineNo_Index], new ValidColumn(ImportDataType.Text, true, VaildLineNo, true));
            ColumnValidList.Add(ColumnNameList[sn_Index], new ValidColumn(ImportDataType.NumberOrLetter, true, VaildSn, true));
            ColumnValidList.Add(ColumnNameList[confrimQty_Index], new ValidColumn(ImportDataType.Float, true, VaildConfirmQty, true));
            return this;
        }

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

            if (dicSnLabel != null)
            {
                dicSnLabel.Clear();
                dicSnLabel = null;
            }
        }

        /// <summary>
        /// 验证行号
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
                dicBillDtl = new Dictionary<string, StockCountDetail>();
            }
            var lineNo = obj.ToString();
            // A line already accepted is not checked again, because many serial rows usually share
            // one line. Rejected lines are never cached, so every row that uses one is checked and
            // reported again.
            if (dicBillDtl.ContainsKey(lineNo))
            {
                return true;
            }
            else
            {
                double tempParentId = 0;

                string strPId = dr[ImportDataHandle.ParentId].ToString().Trim();
                // A parent id that fails to parse leaves 0.
                double.TryParse(strPId, out tempParentId);
                var model = AppRuntime.Service.Resolve<StockCountController>().GetStockCountDetailByLineNo(tempParentId, lineNo);

                if (model == null)
                {
                    messageTip = "行号不存在盘点明细中或是新增盘点明细;".L10N();
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    return true;
                }
                else if (model.State != CountState.Audit && model.State != CountState.FinishCount)
                {
                    // The detail itself must be audited or finished counting.
                    messageTip = "明细的状态不是审核、已盘点;".L10N();
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    return true;
                }

                // The bill is loaded again for each new line number; only accepted details are
                // cached.
                var stockCount = tempParentId.GetById<StockCount>();

                // The bill may also be partly counted, which the detail check does not allow.
                if (stockCount.State != CountState.Audit && stockCount.State != CountState.PartCount && stockCount.State != CountState.FinishCount)
                {
                    messageTip = "单据的状态不是审核、部分盘点、已盘点;".L10N();
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    return true;
                }

                var itemStockData = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(model.ItemId);
                // IsSerialNumber != true rejects both false and null.
                if (itemStockData == null || itemStockData.IsSerialNumber != true)
                {
                    messageTip = "明细物料不是序列号管理物料;".L10N();
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    return true;
                }
                else if (itemStockData.SerialModel != SerialModel.Location)
                {
                    messageTip = "明细的序列号管理模式不是位置跟踪模式物料;".L10N();
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    return true;
                }

               
                // Only a detail that passes every check is cached here.
                dicBillDtl.Add(lineNo,model);
                return true;
            }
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
                dicPackingLabel = new Dictionary<string, PackingLabel>();
            }
            if (dicSnLabel == null)
            {
                dicSnLabel = new Dictionary<string, LabelSnLocationData>();
            }

            messageTip = string.Empty;
            var sn = obj.ToString();
            var lineNo = dr[lineNo_Index].ToString();

            // A row whose line failed gets no second message here, because its line-number message
            // already blocks the import.
            if (dicBillDtl == null || dicBillDtl.Count() == 0 || !dicBillDtl.ContainsKey(lineNo))
            {
                return true;
            }
            else if (dicPackingLabel.ContainsKey(sn) || dicSnLabel.ContainsKey(sn))
            {
                // Catches a serial repeated within the file, whichever dictionary holds it.
                messageTip = "序列号不能重复;".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;
            }
            else
            {
                var packingLabel = AppRuntime.Service.Resolve<PackingLabelExService>().GetPackingLabel(sn, true);
                if (packingLabel == null)
                {
                    messageTip = "序列号标签不存在".L10N();
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    return true;
                }
                else if (packingLabel.IsScrapped)
                {
                    messageTip = "序列号已作废;".L10N();
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    return true;
                }

                var labelSnLocation = AppRuntime.Service.Resolve<PackingLabelSnService>().GetLabelSnLocationDataByLabelId(packingLabel.Id);
                if (labelSnLocation == null)
                {
                    messageTip = "不存在序列号状态表中;".L10N();
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    return true;
                }
                else if (labelSnLocation.SNState != SNState.Inbounded && labelSnLocation.SNState != SNState.Distribute && labelSnLocation.SNState != SNState.Outbound)
                {
                    // Accepted serial states are inbounded, distributed and outbound.
                    messageTip = "序列号的序列状态不是入库、分配、出库状态;".L10N();
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    return true;
                }

                // The lot is compared by code through ?., so a detail with no lot matches only a
                // label whose Lot is null.
                if (packingLabel.ItemId == dicBillDtl[lineNo].ItemId
                    && packingLabel.ItemExtProp == dicBillDtl[lineNo].ItemExtProp
                    && packingLabel.Lot == dicBillDtl[lineNo].Lot?.Code
                    && labelSnLocation.StorageLocationId == dicBillDtl[lineNo].StorageLocationId
                    && labelSnLocation.Lpn == dicBillDtl[lineNo].Lpn)
                {
                    // Caching happens only on a full match. A mismatched serial is not stored, so
                    // if it appears again it is checked again instead of being reported as a
                    // duplicate.
                    dicPackingLabel.Add(sn, packingLabel);
                    dicSnLabel.Add(sn, labelSnLocation);
                }
                else
                {
                    messageTip = "序列号与明细行的物料或批次或物料扩展属性或库位或LPN不一致;".L10N();
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                }
                return true;
            }
        }

        /// <summary>
        /// 验证确认数量
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="messageTip"></param>
        /// <param name="dr"></param>
        /// <returns></returns>
        private bool VaildConfirmQty(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;
            var confirmQty = obj.ToString();
            decimal qty;
            if (!decimal.TryParse(confirmQty, out qty))
            {
                messageTip = "确认数量格式不正确;".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
            }
            // Always true; a bad format is reported only through the message column.
            return true;
        }

        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            // An empty row array does nothing.
            if (drs.Any())
            {
                if (drs.Any(p => !string.IsNullOrEmpty(p[ImportDataHandle.MessageColumnName].ToString())))
                {
                    return;
                }
                var mainData = drs.Select(g => new
                {
                    LineNo = g.Field<string>(lineNo_Index),
                    SN = g.Field<string>(sn_Index),
                    ConfirmQty = g.Field<string>(confrimQty_Index),
                    DetailInfo = g
                });

                foreach (var item in mainData)
                {
                    try
                    {
                        decimal confirmQty;
                        // The format was checked during validation; if parsing fails here, the
                        // quantity stays 0.
                        decimal.TryParse(item.ConfirmQty, out confirmQty);
                        // Each row is passed separately. An exception is written to that row's
                        // message and the loop goes on to the next row.
                        AppRuntime.Service.Resolve<StockCountController>().AddStockCountSn(dicBillDtl[item.LineNo], dicPackingLabel[item.SN], dicSnLabel[item.SN], confirmQty);
                    }
                    catch (Exception ex)
                    {
                        // With ConnectDataDirectly the outer message is shown; otherwise the inner
                        // exception's message is shown, or the outer one if there is none.
                        var msg = AppRuntime.Location.ConnectDataDirectly ? ex.Message : (ex.InnerException ?? ex).Message;
                        AppendErrorMsg(item.DetailInfo, ImportDataHandle.MessageColumnName, msg);
                    }
                }
            }
        }

        /// <summary>
        /// 添加错误信息
        /// </summary>
        /// <param name="row"></param>
        /// <param name="columnName"></param>
        /// <param name="errorMsg"></param>
        private void AppendErrorMsg(DataRow row, string columnName, string errorMsg)
        {
            // Appends, so messages from several checks build up on one row.
            row[columnName] = row[columnName]?.ToString() + errorMsg;
        }

        /// <summary>
        /// Header texts for line number, serial and confirm quantity; their order defines the index
        /// constants above.
        /// </summary>
        public List<string> ColumnNameList { get; set; } = new List<string>()
        {
            "行号","序列号","确认数量"
        };
    }
}
