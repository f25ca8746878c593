/*
 * Imports serial numbers against the lines of an on-hand adjustment bill. Each row carries a line
 * number and a serial, is checked cell by cell, and then all rows are checked together and saved.
 * VaildLineNo loads and caches the bill line and item stock data that VaildSn then reads, so a
 * row's line number must be validated before its serial. Validators never reject a row by their
 * return value; they append text to the row's message column, and ProcessBusinessDataHandle
 * refuses to save if any row has a message. Saving writes the new serial records, marks the
 * serials used and claims their top-level labels inside one transaction scope.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common.ImportHelper;
using CYVIVO.Domain;
using CYVIVO.Data.Transaction;
using CYVIVO.Services;
using System.Data;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.Core.Labels;
using CYVIVO.Packages.ItemLabels;
using SNState = CYVIVO.WMS.Common.SNState;

namespace CYVIVO.WMS.INV.Adjust.ImportHandles
{
    [Service(FallbackType = typeof(ImportOnhandAdjustSnHandle), ServiceLifeStyle = ServiceLifeStyle.PerResolve)]
    public class ImportOnhandAdjustSnHandle : IDisposable, IBusinessImport
    {
        /// <summary>
        /// Column order matters: lineNo_Index and sn_Index are positions in this list, and the same
        /// positions are used to read cells from each DataRow.
        /// </summary>
        public List<string> ColumnNameList { get; set; } = new List<string> { "行号", "序列号" };
        public const int lineNo_Index = 0;
        public const int sn_Index = 1;

        //单据明细信息键为行号，存放单据明细
        Dictionary<string, OnhandAdjustDetail> dicBillDtl;

        /// <summary>
        /// Item stock data keyed by item id; a null lookup result is stored too, so each item is
        /// fetched at most once per import.
        /// </summary>
        public Dictionary<double, ItemStockData> dicItemStock { get; set; }
        /// <summary>
        /// Serials that passed every per-cell check, keyed by serial text; a serial being present
        /// here is what makes a later row with the same serial a duplicate.
        /// </summary>
        Dictionary<string, PackingLabelEx> dicPackingLabel;
        Dictionary<string, PackingLabelSn> dicPackingLabelSn;
        Dictionary<string, double> dicItem;
        /// <summary>
        /// Root chains for the imported labels, filled in VaildData only when some label sits
        /// inside a package.
        /// </summary>
        public List<PackingLabelRoot> labelRoots { get; set; }

        #region  IBusinessImport 成员

        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }

        /// <summary>
        /// Registers the two validators by column name and returns itself so the call can be
        /// chained; ColumnValidList stays null until this runs.
        /// </summary>
        public IBusinessImport CreaetColumnValid()
        {
            ColumnValidList = new Dictionary<string, ValidColumn>();
            ColumnValidList.Add(ColumnNameList[lineNo_Index], new ValidColumn(ImportDataType.Text, true, new Validation(VaildLineNo), true));
            ColumnValidList.Add(ColumnNameList[sn_Index], new ValidColumn(ImportDataType.String, true, new Validation(VaildSn), true));
            return this;
        }

        #endregion

        /// <summary>
        /// Clears and drops every cache so the per-import dictionaries don't outlive the import.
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
            if (dicPackingLabelSn != null)
            {
                dicPackingLabelSn.Clear();
                dicPackingLabelSn = null;
            }
            if (dicItem != null)
            {
                dicItem.Clear();
                dicItem = null;
            }
            
            if(dicItemStock!=null)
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

        //行号校验
        bool VaildLineNo(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;
            // The caches are built on first use here, on the first validated row.
            if (dicBillDtl == null)
            {
                dicBillDtl = new Dictionary<string, OnhandAdjustDetail>();
            }
            
            if (dicItemStock == null)
            {
                dicItemStock = new Dictionary<double, ItemStockData>();
            }
            var lineNo = obj.ToString();
            // Only accepted lines are cached, so a repeated valid line costs no query, while a
            // rejected line is looked up again and gets its error again on every row that names
            // it.
            if (!dicBillDtl.ContainsKey(lineNo))
            {
                double billId = 0;
                string id = dr[ImportDataHandle.ParentId].ToString().Trim();
                // If the parent id isn't a number, billId stays 0 and the lookup is made with bill
                // id 0.
                double.TryParse(id, out billId);
                var dl = AppRuntime.Service.Resolve<OnhandAdjustController>().GetOnhandAdjustDetailData(billId, lineNo);
                if (dl != null)
                {
                    // Serials may be added only while the bill is still in the Create state.
                    if (dl.OnhandAdjust.State != OnhandAdjustState.Create)
                    {
                        messageTip ="单据状态不是创建，不能再导入序列数据;".L10N();
                        AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    }
                    else
                    {
                        ItemStockData item;
                        if (dicItemStock.ContainsKey(dl.ItemId))
                        {
                            item= dicItemStock[dl.ItemId];
                        }
                        else
                        {
                            item = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(dl.ItemId);
                            dicItemStock.Add(dl.ItemId,item);
                        }
                        // A null item, or one whose IsSerialNumber isn't true, is rejected and its
                        // line is not cached.
                        if (item != null && item.IsSerialNumber == true)
                        {
                            dicBillDtl.Add(lineNo, dl);

                        }
                        else
                        {
                            messageTip ="对应明细物料不是序列号管理物料;".L10N();
                            AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                        }
                    }
                }
                else
                {
                    messageTip ="行号不存在于系统;".L10N();
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                }
            }
            // Returns true in every case; a failure is reported only through messageTip and the
            // row's message column.
            return true;
        }

        /// <summary>
        /// Hook for subclasses; the base accepts everything, and VaildSn calls it for each in-stock
        /// serial just before caching it.
        /// </summary>
        public virtual bool VaildSnOnhand(OnhandAdjustDetail dtl, LabelSnLocationData snLabel,string messageTip,DataRow dr)
        {
            return true;
        }

        public virtual bool VaildLabel(PackingLabelEx label ,DataRow dr,string messageTip) 
        {
            return true;
        }

        //序列号校验
        bool VaildSn(object obj, out string messageTip, DataRow dr)
        {
            if (dicPackingLabel == null)
            {
                dicPackingLabel = new Dictionary<string, PackingLabelEx>();
            }
            messageTip = string.Empty;
            var sn = obj.ToString();
            // Reads the line number at position 0, matching lineNo_Index in ColumnNameList.
            var lineno = dr[lineNo_Index].ToString();
            // The serial is only checked against a line that VaildLineNo accepted; otherwise the
            // row gets no serial message here.
            if (dicBillDtl != null && dicBillDtl.Count > 0 && dicBillDtl.ContainsKey(lineno))
            {
                // A serial already cached means an earlier row passed with it, so this row is a
                // duplicate; a serial whose earlier row failed isn't cached and is checked again.
                if (!dicPackingLabel.ContainsKey(sn))
                {
                    var label = AppRuntime.Service.Resolve<PackingLabelExService>().GetPackingLabel(sn);
                    if (label != null)
                    {
                        if (!label.IsScrapped)
                        {
                            var snLabel = AppRuntime.Service.Resolve<PackingLabelSnService>().GetLabelSnLocationDataByLabelId(label.Id);
                            if (snLabel == null)
                            {
                                messageTip ="序列号状态不存在;".L10N();
                                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                            }
                            else
                            {
                                // Only serials in Stock state can be adjusted.
                                if (snLabel.SNState == SNState.Stock)
                                {
                                    #region 数据业务校验
                                    if (label.ItemId != dicBillDtl[lineno].ItemId || label.Lot != dicBillDtl[lineno].Lot.Code)
                                    {
                                        messageTip ="序列号与明细行的物料或批次不一致;".L10N();
                                        AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                                        return true;
                                    }

                                    VaildSnOnhand(dicBillDtl[lineno],snLabel, messageTip,dr);
                                    
                                    // Caching happens last, so only serials that passed every
                                    // check reach VaildData and the save.
                                    dicPackingLabel.Add(sn, label);
                                    #endregion
                                }
                                else
                                {
                                    messageTip = "序列号的序列状态不是入库状态;".L10N();
                                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                                }

                            }
                        }
                        else
                        {
                            messageTip = "序列号已作废;".L10N();
                            AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                        }
                    }
                    else
                    {
                        messageTip = "标签不存在".L10N();
                        AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    }
                }
                else
                {
                    messageTip ="序列号不能重复;".L10N();
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                }
            }
            return true;
        }

        /// <summary>
        /// Runs the cross-row checks that need all serials at once, marking failing rows through
        /// AppendErrorMsg. When any serial sits in a package, it checks top-level package
        /// assignments for location-model items and whole-package completeness; otherwise it checks
        /// the serials' own assignments.
        /// </summary>
        void VaildData(DataRow[] drs)
        {
            List<string> mess = new List<string>();
            var PackingLabelService = AppRuntime.Service.Resolve<PackingLabelExController>();
            var packingService = AppRuntime.Service.Resolve<PackingLabelExService>();
            var labels = dicPackingLabel.Select(p => p.Key).ToList();
            if (labelRoots == null) labelRoots = new List<PackingLabelRoot>();
            // Whether any cached label has a package number decides which branch runs.
            var nos = dicPackingLabel.Where(p=>p.Value.PackageNo.IsNotEmpty()).Select(p =>p.Value.PackageNo).Distinct().ToList();
            if (nos.Any())
            {
                labelRoots = packingService.GetPackingLabelRoots(labels);
                // Only items whose serial model is AllyByLocation have their top-level packages
                // checked for assignment.
                var locationItemIds = dicItemStock.Where(p => p.Value != null && p.Value.SerialModel == SerialModel.AllyByLocation).Select(p => p.Key).Distinct().ToList();
                if (locationItemIds.Any())
                {
                    var locationLabels = dicPackingLabel.Where(p => locationItemIds.Contains(p.Value.ItemId.Value)).Select(p => p.Key).Distinct().ToList();
                    // Each root links a lowest label (LowestNo, here a serial) to an upper package
                    // number No, so selecting roots by LowestNo maps serials to their upper
                    // packages.
                    var locationLabelRoots = labelRoots.Where(p => locationLabels.Contains(p.LowestNo)).Distinct().ToList();
                    var uppderNos = locationLabelRoots.Select(p => p.No).Distinct().ToList();
                    var labelAssigns = AppRuntime.Service.Resolve<PackingLabelAssignController>().GetPackingLabelAssigns(uppderNos);
                    var billNos = dicBillDtl.Select(p => p.Value.OnhandAdjustNo).Distinct().ToList();
                    // An assignment belonging to an order other than the bills being imported
                    // blocks the serials under that package. Example: serial S1 sits in package
                    // P1, P1 is assigned to order X, and X isn't among the bill numbers, so the
                    // row holding S1 gets the message.
                    if (labelAssigns.Any(p => !billNos.Contains(p.OrderNo)))
                    {
                        var tempHighestNos = labelAssigns.Where(p => !billNos.Contains(p.OrderNo)).Select(p => p.PackageNo).Distinct().ToList();
                        var tempNos = locationLabelRoots.Where(p => tempHighestNos.Contains(p.No)).Select(p => p.LowestNo).Distinct().ToList();
                        drs.Where(q => tempNos.Contains(q[sn_Index].ToString())).ForEach(d =>
                        {
                            AppendErrorMsg(d, ImportDataHandle.MessageColumnName, "最上级包装已经分配;".L10N());
                        });
                    }
                }

                // Rows whose serial appears in the list returned by CheckWholePackage are marked
                // as not imported by whole package.
                mess = PackingLabelService.CheckWholePackage(labels);
                if (mess.Any())
                {
                    drs.Where(q => mess.Contains(q[sn_Index].ToString())).ForEach(d =>
                    {
                        AppendErrorMsg(d, ImportDataHandle.MessageColumnName, "序列号必须整包装导入;".L10N());
                    });
                }
            }
            else
            {
                var labelAssigns = AppRuntime.Service.Resolve<PackingLabelAssignController>().GetPackingLabelAssigns(labels);
                var billNos = dicBillDtl.Select(p => p.Value.OnhandAdjustNo).Distinct().ToList();
                if (labelAssigns.Any(p => !billNos.Contains(p.OrderNo)))
                {
                    var tempHighestNos = labelAssigns.Where(p => !billNos.Contains(p.OrderNo)).Select(p => p.PackageNo).Distinct().ToList();
                    // In this branch rows are matched by comparing the serial cell with the
                    // assignment's PackageNo.
                    drs.Where(q => tempHighestNos.Contains(q[sn_Index].ToString())).ForEach(d =>
                    {
                        AppendErrorMsg(d, ImportDataHandle.MessageColumnName,"序列号已经分配;".L10N());
                    });
                }
            }
            
        }

        /// <summary>
        /// Entry point after per-cell validation: runs VaildData, stops without saving if any row
        /// carries a message, then builds and saves the new serial records.
        /// </summary>
        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            // An empty batch returns before any cache is read.
            if (drs.Length == 0) return;

            VaildData(drs);
            // A message on any row, from either per-cell or cross-row checks, cancels the whole
            // batch.
            if(drs.Any(p=>!string.IsNullOrEmpty(p[ImportDataHandle.MessageColumnName].ToString())))
            {
                return;
            }
            // Cells are read by position, and Field<string> expects both columns to hold strings.
            var mainData = drs.Select(g => new { LineNo = g.Field<string>(lineNo_Index), SN = g.Field<string>(sn_Index), row = g });
            EntityList<OnhandAdjustSn> onhandAdjustSns = new EntityList<OnhandAdjustSn>();

            // The bill header comes from the first cached line, so all rows are treated as
            // belonging to that one bill.
            var onhandAdjust = dicBillDtl.FirstOrDefault().Value.OnhandAdjust;
            EntityList<OnhandAdjustSn> dborhandAdjustSns = AppRuntime.Service.Resolve<OnhandAdjustController>().GetOnhandAdjustSns(onhandAdjust.Id);

            foreach (var mainDataItem in mainData)
            {
                // A serial already recorded on the bill with the same label number is skipped, so
                // re-importing the same serials adds no duplicate records.
                OnhandAdjustSn dborder = dborhandAdjustSns.FirstOrDefault(p => p.No == dicPackingLabel[mainDataItem.SN].No);
                if (dborder == null)
                {
                    var orderDtl = dicBillDtl[mainDataItem.LineNo];
                    var packingLabel = dicPackingLabel[mainDataItem.SN];
                    OnhandAdjustSn objData = new OnhandAdjustSn();
                    // Old and new storer, project, task and on-hand state are copied from the
                    // line, so each record carries both sides of the adjustment.
                    objData.LineNo = orderDtl.LineNo;
                    objData.PackageNo = packingLabel.PackageNo;
                    objData.No = packingLabel.No;
                    objData.Qty = packingLabel.Qty;
                    objData.ItemId = orderDtl.ItemId;
                    objData.OnhandAdjustId = orderDtl.OnhandAdjustId;
                    objData.OnhandAdjustDetailId = orderDtl.Id;
                    objData.StorerCode = orderDtl.StorerCode;
                    objData.ProjectNo = orderDtl.ProjectNo;
                    objData.TaskNo = orderDtl.TaskNo;
                    objData.OnhandState = orderDtl.OnhandState;
                    objData.ItemExtProp = orderDtl.ItemExtProp;
                    objData.ItemExtPropName = orderDtl.ItemExtPropName;
                    objData.NewStorerCode = orderDtl.NewStorerCode;
                    objData.NewProjectNo = orderDtl.NewProjectNo;
                    objData.NewTaskNo = orderDtl.NewTaskNo;
                    objData.NewOnhandState = orderDtl.NewOnhandState;
                    onhandAdjustSns.Add(objData);
                }
            }
            var labelAssignService = AppRuntime.Service.Resolve<PackingLabelAssignController>();
            // The save, the state change and the label claim run in one scope, and Complete is
            // called only after all three have run.
            using (SingleTransactionScope scope = CYVIVO.Data.DbAccesserFactory.TransactionScope("WMS")) //开启事务。
            {
                RepositoryFactory.Save(onhandAdjustSns);

                // Every validated serial is marked Used, including those skipped above as already
                // recorded.
                var currentNos = dicPackingLabel.Select(f => f.Value.No).Distinct().ToList();
                ((PackingLabelSnService)AppRuntime.Service.Resolve<CYVIVO.WMS.Labels.PackingLabelSnService>()).UpdatePackingLabelSnState(currentNos, SNState.Used);

                // Only labels of AllyByLocation items get their highest label claimed for this
                // bill.
                var serialItems = dicItemStock.Where(p=>p.Value.SerialModel==SerialModel.AllyByLocation).Select(p=>p.Value.ItemId).ToList();
                var snLabels = dicPackingLabel.Where(p => serialItems.Contains(p.Value.ItemId.Value)).Select(p=>p.Value).ToList();
                if(snLabels.Any())
                {
                    var snNos = snLabels.Select(p => p.No).Distinct().ToList();
                    // The top-level label of each serial is claimed; a serial without a package is
                    // its own top level.
                    labelAssignService.UpdateHigestLabelAssigns(snNos, onhandAdjust.No, typeof(CYVIVO.WMS.INV.Adjust.OnhandAdjust).FullName);

                }


                scope.Complete();
            }


        }

        /// <summary>
        /// Appends rather than overwrites, so one row can collect several messages; for example,
        /// 'A;' plus 'B;' gives 'A;B;'.
        /// </summary>
        public void AppendErrorMsg(DataRow row, string columnName, string errorMsg)
        {
            row[columnName] = (row[columnName]?.ToString() + errorMsg);
        }
    }
}
