/*
 * Imports serial numbers against inventory inspection detail lines from a two-column table of line
 * number and serial number. CreaetColumnValid registers VaildLineNo and VaildSn as column
 * validators, each taking one cell and its row. VaildLineNo caches the inspection detail for each
 * line number, and VaildSn checks each serial against that detail and caches the label, its
 * serial-state record and the item's stock settings. VaildSn relies on the detail already cached
 * for its row's line number, so line validation must run first, and both must run before
 * ProcessBusinessDataHandle. That method runs the batch checks in VaildData and saves only if no
 * row carries an error. Errors go into each row's message column, and the validators still return
 * true.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Common.ImportHelper;
using CYVIVO.Services;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.INV;

namespace CYVIVO.WMS.INV.Inspection.ImportHandles
{
    /// <summary>
    /// 业务实体对应 导入帮助基类
    /// </summary>
    [Service(FallbackType = typeof(InvInspSnImportHandle), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class InvInspSnImportHandle : IDisposable, IBusinessImport
    {
        #region 列配置
        /// <summary>
        /// Column order matters: ColIndex turns these names into positional DataRow indexes, and
        /// VaildData reads the serial directly as column 1.
        /// </summary>
        public List<string> ColumnNameList { get; set; } = new List<string>{"行号","序列号"};

        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }

        /// <summary>
        /// 返回字段验证配置
        /// </summary>
        /// <returns></returns>
        public IBusinessImport CreaetColumnValid()
        {
            ColumnValidList = new Dictionary<string, ValidColumn>();
            // The row's line number is validated before its serial, because VaildSn only checks
            // rows whose line number VaildLineNo has already cached.
            ColumnValidList.Add(ColumnNameList[0], new ValidColumn(ImportDataType.Int, true, VaildLineNo, true));
            ColumnValidList.Add(ColumnNameList[1], new ValidColumn(ImportDataType.String, true, VaildSn, true));
            return this;
        }
        #endregion
        #region Dispose
        /// <summary>
        /// Clears and drops every cache. VaildLineNo and VaildSn recreate dicDetail,
        /// dicPackingLabel and dicItemStock on demand.
        /// </summary>
        public void Dispose()
        {
            if (this.dicDetail != null)
            {
                this.dicDetail.Clear();
                this.dicDetail = null;
            }
            if (this.dicPackingLabel != null)
            {
                this.dicPackingLabel.Clear();
                this.dicPackingLabel = null;
            }
            if (this.dicPackingLabelSn != null)
            {
                this.dicPackingLabelSn.Clear();
                this.dicPackingLabelSn = null;
            }
            if(this.dicItemStock !=null)
            {
                this.dicItemStock.Clear();
                this.dicItemStock = null;
            }
            if(this.labelRoots !=null)
            {
                this.labelRoots.Clear();
                this.labelRoots = null;
            }
         }
        #endregion
        #region 行号效验
        /// <summary>
        /// Looks up each distinct line number once under the inspection whose id comes from the
        /// row's ParentId column; an unparsable id leaves the lookup at 0. For example, with rows
        /// ("10", A) and ("10", B), only the first row queries; the second hits the cache. A failed
        /// lookup is not cached, so every row with that line number queries again and gets the
        /// message.
        /// </summary>
        private bool VaildLineNo(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;
            if (dicDetail == null)
            {
                dicDetail = new Dictionary<string, InventoryInspectionDetail>();
            }
            string lineNo = obj.ToString();
            if (!dicDetail.ContainsKey(lineNo))
            {
                string parentId = dr[ImportDataHandle.ParentId].ToString().Trim();
                double id = 0;
                double.TryParse(parentId, out id);
                var detail = AppRuntime.Service.Resolve<InspectionController>().GetInventoryInspectionDetails(id, lineNo);
    
                if (detail != null)
                {
                    dicDetail.Add(lineNo, detail);
                }
                else
                {
                    messageTip = "行号不存在于系统;".L10N();
                    this.AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                }
            }
            // Always returns true; the row is rejected only through the text appended to its
            // message column.
            return true;
            
        }
        /// <summary>
        /// 验证序列号是否能导入（用于子项目模块重写）
        /// </summary>
        /// <param name="highestLabels"></param>
        /// <returns></returns>
        public virtual bool VaildLabel(List<PackingLabelRoot> highestLabels, DataRow[] drs)
        {
            return true;
        }
        /// <summary>
        /// 验证序列号是否能导入（用于子项目模块重写）
        /// </summary>
        /// <param name="labelNos"></param>
        /// <returns></returns>
        public virtual bool VaildLabel(List<string> labelNos, DataRow[] drs)
        {
            return true;
        }
        #endregion

        #region 序列号

        /// <summary>
        /// Inspection detail keyed by line number text, filled by VaildLineNo.
        /// </summary>
        private Dictionary<string, InventoryInspectionDetail> dicDetail = new Dictionary<string, InventoryInspectionDetail>();
        /// <summary>
        /// Labels that passed every serial check, keyed by serial. Membership here marks a serial
        /// as accepted, and the save step relies on it.
        /// </summary>
        private Dictionary<string, PackingLabelEx> dicPackingLabel = new Dictionary<string, PackingLabelEx>();
        /// <summary>
        /// Serial-state record for each accepted serial, added together with its dicPackingLabel
        /// entry.
        /// </summary>
        private Dictionary<string, LabelSnBaseData> dicPackingLabelSn = new Dictionary<string, LabelSnBaseData>();

        /// <summary>
        /// Item stock settings keyed by item id. A null lookup result is cached too, so each item
        /// is queried at most once.
        /// </summary>
        public Dictionary<double, ItemStockData> dicItemStock { get; set; }

        /// <summary>
        /// 箱号关联包装数据
        /// </summary>
        public List<PackingLabelRoot> labelRoots { get; set; }
        /// <summary>
        /// Rows whose line number was not cached are skipped, since VaildLineNo has already flagged
        /// them. Checks then run in order and stop at the first failure: duplicate serial in this
        /// import, label missing or not a sequence label, item, extension property or original lot
        /// differing from the detail line, item not serial-managed, and serial state not Stock.
        /// </summary>
        private bool VaildSn(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;

            if(dicPackingLabel == null)
            {
                dicPackingLabel = new Dictionary<string, PackingLabelEx>();
            }
            if(dicItemStock == null)
            {
                dicItemStock = new Dictionary<double, ItemStockData>();
            }
            string sn = obj.ToString();
            string lineNo = dr[ColIndex(ColumnNameList[0])].ToString();

            if (this.dicDetail == null || this.dicDetail.Count == 0 || !this.dicDetail.ContainsKey(lineNo))
            {
                return true;
            }

            // Only accepted serials are in the cache. A repeat of an accepted serial is reported
            // as a duplicate, while a repeat of a rejected serial fails its own checks again.
            if (dicPackingLabel.ContainsKey(sn))
            {
                messageTip = "序列号已经存在，不能再导入;".L10N();
                this.AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);

                return true;
            }

            #region 验证序列号

            //得到系统中序列号
            var label = AppRuntime.Service.Resolve<PackingLabelExService>().GetPackingLabel(sn);

            if (label == null || !label.IsSequence)
            {
                messageTip = "序列号不存在或已作废或非序列号标签;".L10N();
                this.AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);

                return true;
            }

            //行物料和序列号物料一至
            double itemId = this.dicDetail[lineNo].ItemId;

            if (itemId != label.ItemId)
            {
                messageTip = "物料与发运明细的物料不一致;".L10N();
                this.AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;
            }
            if (this.dicDetail[lineNo].ItemExtProp != label.ItemExtProp)
            {
                messageTip = "序列号代表的物料扩展属性和行号明细物料的物料扩展属性不一致".L10N();
                this.AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;
            }
            if (this.dicDetail[lineNo].OldLotCode != label.Lot)
            {
                messageTip = "序列号代表的物料批次号和行号明细物料的物料原批次号不一致".L10N();
                this.AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;
            }

            //序列号管理
            ItemStockData item;
            if (this.dicItemStock.ContainsKey(label.ItemId.Value))
            {
                item = this.dicItemStock[label.ItemId.Value];
            }
            else
            {
                item = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(label.ItemId.Value);
                this.dicItemStock.Add(label.ItemId.Value, item);
            }
            // An item whose settings are null, or whose IsSerialNumber is unset, counts as not
            // serial-managed.
            if (item != null && item.IsSerialNumber.HasValue && item.IsSerialNumber.Value)
            {
                var labelSn = AppRuntime.Service.Resolve<PackingLabelSnService>().GetLabelSnBaseDataByLabelId(label.Id);
                if (labelSn != null && labelSn.SNState == SNState.Stock)
                {
                    if (!this.dicPackingLabel.ContainsKey(sn))
                    {
                        this.dicPackingLabel.Add(sn, label);
                        this.dicPackingLabelSn.Add(sn, labelSn);
                    }
                }
                else
                {
                    messageTip = "序列号不存在序列号状态表中或序列状态不是入库;".L10N();
                    this.AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                }
            }
            else
            {
                messageTip = "物料必须是序列号管理;".L10N();
                this.AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
            }
            #endregion

            return true;
        }

        /// <summary>
        /// Batch checks over the accepted serials. If any of them has a package number, the check
        /// works through the package hierarchy and also requires whole packages. Otherwise it looks
        /// at assignments of the serials themselves. An assignment counts as a conflict when its
        /// order number is not one of the inspection numbers in dicDetail.
        /// </summary>
        private void VaildData(DataRow[] drs)
        {
            var packingLabelExController = AppRuntime.Service.Resolve<PackingLabelExController>();
            var packingLabelExSvc = AppRuntime.Service.Resolve<PackingLabelExService>();
            var labelNos = dicPackingLabel.Select(p => p.Key).ToList();
            if (labelRoots == null) labelRoots = new List<PackingLabelRoot>();
            var packageNos = dicPackingLabel.Where(p => p.Value.PackageNo.IsNotEmpty()).Select(p => p.Value.PackageNo).Distinct().ToList();
            if (packageNos.Any())
            {
                // labelRoots keeps the package roots of all accepted labels; LowestNo is the
                // serial, and No is the package it links to.
                labelRoots = packingLabelExSvc.GetPackingLabelRoots(labelNos);

                var locationItemIds = dicItemStock.Where(p => p.Value != null && p.Value.SerialModel == SerialModel.InLocation).Select(p => p.Key).Distinct().ToList();
                if (locationItemIds.Any())
                {
                    var locationLabels = dicPackingLabel.Where(p => locationItemIds.Contains(p.Value.ItemId.Value)).Select(p => p.Key).Distinct().ToList();
                    // For example, serial A of a location-managed item may link to root P1. If P1
                    // is assigned to an order that is not this inspection, every row whose serial
                    // lies under P1 gets the top-package message.
                    var tempLabelRoots = labelRoots.Where(p => locationLabels.Contains(p.LowestNo)).Distinct().ToList();
                    var totals = tempLabelRoots.Select(p => p.No).Distinct().ToList();
                    var totalPackingLabelAssign = AppRuntime.Service.Resolve<PackingLabelAssignController>().GetPackingLabelAssigns(totals);
                    var billNos = dicDetail.Select(p => p.Value.InventoryInspNo).Distinct().ToList();
                    if (totalPackingLabelAssign.Any(p => !billNos.Contains(p.OrderNo)))
                    {
                        var tempHighestNos = totalPackingLabelAssign.Where(p => !billNos.Contains(p.OrderNo)).Select(p => p.PackageNo).Distinct().ToList();
                        var tempNos = tempLabelRoots.Where(p => tempHighestNos.Contains(p.No)).Select(p => p.LowestNo).Distinct().ToList();
                        drs.Where(q => tempNos.Contains(q[1].ToString())).ForEach(d =>
                        {
                            this.AppendErrorMsg(d, ImportDataHandle.MessageColumnName, "最上级包装已经分配;".L10N());
                        });
                    }
                    if (tempLabelRoots.Any())
                    {
                        VaildLabel(tempLabelRoots, drs);
                    }

                }

                // Whatever CheckWholePackage returns is matched against the serial column, and
                // each matching row is flagged as not importing a full package.
                var result = packingLabelExController.CheckWholePackage(labelNos);
                if (result.Any())
                {
                    drs.Where(q => result.Contains(q[1].ToString())).ForEach(d =>
                    {
                        this.AppendErrorMsg(d, ImportDataHandle.MessageColumnName, "序列号必须整包装导入;".L10N());
                    });
                }
            }
            else
            {
                // With no packages, assignments are looked up by the serials directly. A
                // conflicting assignment's PackageNo is then matched against the serial column.
                var totalPackingLabelAssign = AppRuntime.Service.Resolve<PackingLabelAssignController>().GetPackingLabelAssigns(labelNos);
                var billNos = dicDetail.Select(p => p.Value.InventoryInspNo).Distinct().ToList();
                if (totalPackingLabelAssign.Any(p => !billNos.Contains(p.OrderNo)))
                {
                    var tempHighestNos = totalPackingLabelAssign.Where(p => !billNos.Contains(p.OrderNo)).Select(p => p.PackageNo).Distinct().ToList();

                    drs.Where(q => tempHighestNos.Contains(q[1].ToString())).ForEach(d =>
                    {
                        this.AppendErrorMsg(d, ImportDataHandle.MessageColumnName, "序列号已经分配;".L10N());
                    });
                }

                // Only serials whose item's SerialModel is InLocation are passed to the hook.
                var locationItemIds = dicItemStock.Where(p => p.Value != null && p.Value.SerialModel == SerialModel.InLocation).Select(p => p.Key).Distinct().ToList();

                if (locationItemIds.Any())
                {
                    var locationLabels = this.dicPackingLabel.Where(p => locationItemIds.Contains(p.Value.ItemId.Value)).Select(p => p.Key).Distinct().ToList();
                    if (locationLabels.Any())
                    {
                        VaildLabel(locationLabels, drs);
                    }

                }
            }
        }
        #endregion

        /// <summary>
        /// 处理业务数据逻辑
        /// </summary>
        /// <param name="drs"></param>
        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            if (drs.Length == 0) return;
            VaildData(drs);
            // All or nothing: one flagged row, including flags from the validators, stops the
            // whole batch before any write.
            if (drs.Any(p => !string.IsNullOrEmpty(p[ImportDataHandle.MessageColumnName].ToString())))
                return;
            var rowDatas = from g in drs
                           select new
                           {
                               LineNo = g.Field<string>(ColIndex("行号")),
                               SN = g.Field<string>(ColIndex("序列号")),
                               Row = g,
                           };
            var labelSnSvc = AppRuntime.Service.Resolve<PackingLabelSnService>();
            var insp = new EntityList<InventoryInspectionSn>();
            // Every row is assumed to belong to the same inspection, and the header is taken from
            // the first cached detail.
            var inventoryInspection = dicDetail.FirstOrDefault().Value.InventoryInspection;
            // Existing serial records of the inspection let a re-imported serial be skipped
            // instead of being inserted twice. Its state is still moved to Out below.
            var exists = AppRuntime.Service.Resolve<InspectionController>().GetInvInspectionSnDatas(inventoryInspection.Id);
            var snIds = new List<double>();
            var packingLabelAssignController = AppRuntime.Service.Resolve<PackingLabelAssignController>();
            foreach (var mainDataItem in rowDatas)
            {
                // The indexers assume every row's serial and line number were cached, which the
                // empty-message check above ensures for rows that passed validation.
                var data = exists.FirstOrDefault(p => p.SN == this.dicPackingLabel[mainDataItem.SN].No);
                if (data == null)
                {
                    var prackingLabelSn = new InventoryInspectionSn()
                    {
                        LotCode = this.dicDetail[mainDataItem.LineNo].OldLotCode,
                        InventoryInspectionDetailId = this.dicDetail[mainDataItem.LineNo].Id,
                        PackageNo = this.dicPackingLabel[mainDataItem.SN].PackageNo,
                        SN = mainDataItem.SN,
                        Qty = this.dicPackingLabel[mainDataItem.SN].Qty,
                        ItemId = this.dicPackingLabel[mainDataItem.SN].ItemId.Value,
                        InventoryInspectionId = this.dicDetail[mainDataItem.LineNo].InventoryInspectionId,
                        LineNo = mainDataItem.LineNo,
                    };
                    insp.Add(prackingLabelSn);
                }
                LabelSnBaseData labelSn;
                this.dicPackingLabelSn.TryGetValue(mainDataItem.SN, out labelSn);
                // The in-memory state is flipped to Out as well, so a serial already handled in
                // this loop is not collected twice.
                if (labelSn != null && labelSn.SNState == SNState.Stock)
                {
                    labelSn.SNState = SNState.Out;
                    snIds.Add(labelSn.Id);
                }
            }

            // The insert, the state update and the label assignment share one "WMS" transaction.
            // Complete is reached only after all three succeed.
            using (SingleTransactionScope tc = DbAccesserFactory.TransactionScope("WMS"))
            {
                RepositoryFactory.Save(insp);

                if (snIds.Any())//更新
                {
                    labelSnSvc.UpdatePackingLabelSns(snIds, query =>
                    {
                        query.Set(p => p.SNState, SNState.Out);
                    });
                }

                // Only labels of InLocation items get their top-level label assigned to this
                // inspection's number, using the inspection type name as the order type.
                var serialItems = this.dicItemStock.Where(p => p.Value.SerialModel == SerialModel.InLocation).Select(p => p.Value.ItemId).ToList();

                var labels = this.dicPackingLabel.Where(p => serialItems.Contains(p.Value.ItemId.Value)).Select(p => p.Value).ToList();
                if (labels.Any())
                {
                    var locationLabels = labels.Select(p => p.No).Distinct().ToList();
                    // The top-level label of each serial is assigned; a serial without a package is
                    // its own top level.
                    packingLabelAssignController.UpdateHigestLabelAssigns(locationLabels, inventoryInspection.No, typeof(InventoryInspection).FullName);
                }

                tc.Complete();
            }

        }

    

        #region 公共方法
        /// <summary>
        /// Position of the column in ColumnNameList, or -1 if the name is not there. It is used as
        /// the DataRow column index.
        /// </summary>
        private int ColIndex(string columnName)
        {
            return ColumnNameList.IndexOf(columnName);
        }

        /// <summary>
        /// Appends rather than replaces, so several failures on one row add up in its message
        /// column.
        /// </summary>
        public void AppendErrorMsg(DataRow row, string columnName, string errorMsg)
        {
            row[columnName] = row[columnName]?.ToString() + errorMsg;
        }
        #endregion
    }
}
