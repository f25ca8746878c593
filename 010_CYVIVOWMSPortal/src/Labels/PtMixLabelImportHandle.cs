/*
 * Validates the rows of a two-column import that puts labels under a parent label, then writes the
 * parent links in a single transaction. CreaetColumnValid attaches VaildNo to the second column.
 * For each row, VaildNo runs the quick checks and hands the rest to VaildPackageNo. Both methods
 * always return true and report a failure only by appending text to the row's message column. Two
 * dictionaries on the instance carry state from row to row: parent labels already fetched, and the
 * keys of rows that passed every check. ProcessBusinessDataHandle writes nothing unless every
 * row's message is empty.
 */
using System;
using System.Collections.Generic;
using System.Data;
using CYVIVO.Common;
using CYVIVO.Common.ImportHelper;
using CYVIVO.Packages.Packages.Datas;
using CYVIVO.Resources;
using CYVIVO.Services;
using CYVIVO.WMS.Interfaces;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Common;
using System.Linq;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Packages;


namespace CYVIVO.WMS.Portal.Labels
{
    /// <summary>
    /// 混包装处理
    /// </summary> 
    [Service(FallbackType = typeof(PtMixLabelImportHandle), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class PtMixLabelImportHandle : IDisposable, IBusinessImport
    {
        /// <summary>
        /// Order matters: index 0 is the parent column and index 1 the child column, and
        /// CreaetColumnValid and VaildNo read them by position.
        /// </summary>
        private List<string> columnNameList = new List<string>() { "上级条码", "条码" };

        /// <summary>
        /// 导入数据对应的表头数组
        /// </summary>
        public List<String> ColumnNameList
        {
            get
            {
                return columnNameList;
            }
            // ProcessBusinessDataHandle looks up columns by these two literal names, so a
            // replacement list must keep both names or IndexOf returns -1 there.
            set
            {
                columnNameList = value;
            }
        }

        /// <summary>
        /// 导入数据表头对应的属性值集合
        /// </summary>
        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }

        /// <summary>
        /// Only the child column gets the VaildNo callback, because that callback reads the parent
        /// value from the same row itself. The method returns this so the call can be chained.
        /// </summary>
        public IBusinessImport CreaetColumnValid()
        {
            ColumnValidList = new Dictionary<string, ValidColumn>();
            
            ColumnValidList.Add(
                   columnNameList[0],
                   new ValidColumn(ImportDataType.String, true, true));
            ColumnValidList.Add(
                columnNameList[1],
                new ValidColumn(ImportDataType.String, true, new Validation(VaildNo), true));
            return this;

        }
        /// <summary>
        /// The cell value is concatenated with the new text, so messages pile up in one cell and a
        /// single row can carry several.
        /// </summary>
        private void AppendErrorMsg(DataRow row, string columnName, string errorMsg)
        {
            row[columnName] +=errorMsg;
        }

        private int ColIndex(string columnName)
        {
            return columnNameList.IndexOf(columnName);
        }
        //Dictionary<strNo,no>
        private Dictionary<string, string> dicNo;
        //dicPackageNo packageNo对应的包装信息 packageNo不允许重复
        private Dictionary<string, PackingLabel> dicPackageNo;

        /// <summary>
        /// Dropping both maps ends the memory shared across rows; VaildNo recreates them empty if
        /// it runs again.
        /// </summary>
        public void Dispose()
        {
            if (dicNo != null)
            {
                dicNo.Clear();
                dicNo = null;
            }
            if (dicPackageNo != null)
            {
                dicPackageNo.Clear();
                dicPackageNo = null;
            }
        }
        /// <summary>
        /// 条码的校验
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="messageTip"></param>
        /// <param name="dr"></param>
        /// <returns></returns>
        private bool VaildNo(object obj, out string messageTip,DataRow dr)
        {
            messageTip = string.Empty;
            // Created on first use, so validation needs no separate setup call.
            if(dicNo==null)
            {
                dicNo = new Dictionary<string, string>();
            }
            if (dicPackageNo == null)
            {
                dicPackageNo = new Dictionary<string, PackingLabel>();
            }
            string packageNo = dr[ColIndex(columnNameList[0])].ToString();
            string no = obj.ToString();
            string strNo = packageNo.Trim() + no.Trim();
            // Read before the empty check, so the mix config is fetched for every row, even rows
            // that return early.
            var isEnableMix = AppRuntime.Service.Resolve<IFPackingLabelController>().GetMixConfig();
            // A row missing either value passes with no message from this method.
            if (packageNo.IsNullOrEmpty() || no.IsNullOrEmpty())
            {
                return true;
            }
            // Compares the raw values, while the duplicate key uses the trimmed ones.
            if (no == packageNo)
            {
                messageTip = "条码与上级条码不能一样".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;
            }
            else if (dicNo.ContainsKey(strNo))
            {
                // Only pairs that passed every check are in dicNo, so a repeat of a rejected row
                // is not reported as a duplicate.
                messageTip = "不能存在完全重复的两行为:{0}，{1}数据;".L10nFormat(packageNo, no);
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;
            }
            // The child label must exist; a null result ends the row before any parent lookup.
            var packingLabel = AppRuntime.Service.Resolve<PackingLabelExService>().GetPackingLabel(no);
            if (packingLabel == null)
            {
                messageTip = "条码[{0}]不存在或已报废;".L10nFormat(no);
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;
            }
            // The result is ignored because VaildPackageNo reports only through the message
            // column.
            VaildPackageNo(dicPackageNo, dicNo, no, packageNo, strNo, isEnableMix, packingLabel,dr);
            return true;
        }
        /// <summary>
        /// Runs the checks in order and stops at the first failure, except for the mix check. The
        /// pair is added to dicNo only on the three accepting paths: no lowest labels, no serial
        /// numbers, or all consistency checks clean.
        /// </summary>
        private bool VaildPackageNo(Dictionary<string, PackingLabel> dicPackageNo, Dictionary<string, string> dicNo,
            string no, string packageNo, string strNo, bool isEnableMix, PackingLabel packingLabel,DataRow dr)
        {
            string errorMsg = string.Empty;
            // Each parent is fetched once per import; later rows for that parent reuse the cached
            // label, and every row is compared with it under the mix config.
            PackingLabel curPackingLabel;
            if (!dicPackageNo.TryGetValue(packageNo, out curPackingLabel))
            {
                curPackingLabel =
                    AppRuntime.Service.Resolve<PackingLabelExService>().GetPackingLabel(packageNo);
                if (curPackingLabel == null)
                {
                    errorMsg = "上级条码:{0}存在报废的条码;".L10nFormat(packageNo);
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, errorMsg);
                    return true;
                }
                dicPackageNo.Add(packageNo, curPackingLabel);
            }
            // With mixing disabled, item, extended property, package rule and lot must all
            // equal the parent's; the row still goes on to the later checks.
            if (!isEnableMix && packingLabel != null)
            {
                if (packingLabel.ItemId != curPackingLabel.ItemId ||
                    packingLabel.ItemExtPropName != curPackingLabel.ItemExtPropName
                    || packingLabel.ItemPackageRuleId != curPackingLabel.ItemPackageRuleId ||
                    packingLabel.Lot != curPackingLabel.Lot)
                {
                    errorMsg = "当前配置不允许混包：条码{0}".L10nFormat(no);
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, errorMsg);
                }
            }
            if (dicPackageNo.Count > 0 && packingLabel != null)
            {
                if (dicPackageNo.ContainsKey(packageNo))
                {
                    // A serial-number label cannot act as a parent; this is checked on the cached
                    // parent label.
                    if (dicPackageNo[packageNo].IsSequence)
                    {
                        errorMsg = ":{0}标记为序列号的标签不能作为上级条码;".L10nFormat(packageNo);
                        AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, errorMsg);
                        return true;
                    }

                    // Any positive count rejects the parent. This holds even for a second row of
                    // the same parent in this file, since nothing is written before
                    // ProcessBusinessDataHandle runs.
                    var sonCount =
                    AppRuntime.Service.Resolve<PackingLabelExService>().CheckHasSonCount(
                        packageNo
                        );
                    if (sonCount > 0)
                    {
                        errorMsg = "上级条码:{0}存在下级条码;".L10nFormat(
                            packageNo);
                        AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, errorMsg);
                        return true;
                    }
                    // A child that already has a parent value cannot be moved under another parent
                    // by this import.
                    if (!string.IsNullOrEmpty(packingLabel.PackageNo))
                    {
                        errorMsg = ":{0}存在上级条码;".L10nFormat(no);
                        AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, errorMsg);
                        return true;
                    }
                    // Both labels need ItemPackageRuleId and PackingTypeId to have values, because
                    // .Value throws InvalidOperationException on null.
                    var packageRuleDetail =
                        AppRuntime.Service.Resolve<PackageController>().GetItemPackageRuleDetailData(
                                packingLabel.ItemPackageRuleId.Value, packingLabel.PackingTypeId.Value);
                    var parpackageRuleDetail =
                        AppRuntime.Service.Resolve<PackageController>().GetItemPackageRuleDetail(
                                dicPackageNo[packageNo].ItemPackageRuleId.Value,
                                dicPackageNo[packageNo].PackingTypeId.Value);
                    // Applies only when child and parent share a package rule. Then the two
                    // lookups must return the same detail Id, or the levels are reported as not
                    // adjacent. Labels with different rules skip this test.
                    if (packingLabel.ItemPackageRuleId ==
                        dicPackageNo[packageNo].ItemPackageRuleId &&
                        packageRuleDetail.Id != parpackageRuleDetail.Id
                        )
                    {
                        errorMsg = ":{0}和上级条码:{1}不是相邻的两个包装层级;".L10nFormat(no,
                            packageNo);
                        AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, errorMsg);
                        return true;
                    }
                    // A child with no lowest-level labels, or no serial numbers under them, is
                    // accepted at once with no further checks.
                    var lowestLabels = AppRuntime.Service.Resolve<PackingLabelExService>()
                        .GetLowestLabelBaseDataExts(no);
                    if (!lowestLabels.Any())
                    {
                        dicNo.Add(strNo, no);
                        return true;
                    }
                    var lowestPackageNos = lowestLabels.Select(f => f.No).ToList();
                    var sn = AppRuntime.Service.Resolve<PackingLabelSnService>()
                        .GetLabelSnLocationDatas(lowestPackageNos, null);
                    if (!sn.Any())
                    {
                        dicNo.Add(strNo, no);
                        return true;
                    }
                    // Only the In and Allocate states pass; a single serial in any other state
                    // rejects the row.
                    if (sn.Any(p => p.SNState != SNState.In && p.SNState != SNState.Allocate))
                    {
                        errorMsg = ":{0}存在不是[入库、分配]的序列号;".L10nFormat(no);
                        AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, errorMsg);
                        return true;
                    }
                    //混包物料是否存在不同的管理模式
                    var itemStockItemIds = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(sn.Select(f => f.ItemId).Distinct().ToList());
                    // && binds before ||, so this reads as (more than one item and mixed
                    // IsSerialNumber) or mixed SerialModel. Example: two items that both have
                    // IsSerialNumber true but different SerialModel values still fail on the
                    // second part.
                    if (itemStockItemIds.Count > 1 && itemStockItemIds.Select(f => f.IsSerialNumber).Distinct().Count() > 1 || itemStockItemIds.Select(f => f.SerialModel).Distinct().Count() > 1)
                    {
                        errorMsg = ":{0}混包物料的序列号管理模式要一致;".L10nFormat(no);
                        AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, errorMsg);
                        return true;
                    }

                    // Keeps only serials whose item has SerialModel.Classified. The warehouse,
                    // location and Lpn checks below use this subset, while the project check uses
                    // all serials.
                    var notserialSN = sn.Where(p => itemStockItemIds.Where(f => f.SerialModel == SerialModel.Classified).Select(f => f.ItemId).Contains(p.ItemId)).ToList();
                    //项目号
                    if (sn.Where(f => f.ProjectNo != "*" && !string.IsNullOrEmpty(f.ProjectNo)).Select(f => f.ProjectNo).Distinct().Count() > 1)
                    {
                         errorMsg = ":{0}最下级序列号存在不同的项目号;".L10nFormat(no);
                        AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, errorMsg);
                     }
                    //仓库Id
                    else if (notserialSN.Where(f => f.WarehouseId > 0).Select(f => f.WarehouseId).Distinct().Count() > 1)
                    {
                         errorMsg = ":{0}最下级序列号存在不同的仓库;".L10nFormat(no);
                        AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, errorMsg);
                     }
                    //库位Id
                    else if (notserialSN.Where(f => f.StorageLocationId > 0).Select(f => f.StorageLocationId).Distinct().Count() > 1)
                    {
                         errorMsg = ":{0}最下级序列号存在不同的库位;".L10nFormat(no);
                        AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, errorMsg);
                     }
                    //Lpn
                    else if (notserialSN.Where(f => f.Lpn != "*" && !string.IsNullOrEmpty(f.Lpn)).Select(f => f.Lpn).Distinct().Count() > 1)
                    {
                       errorMsg    = ":{0}最下级序列号存在不同的Lpn;".L10nFormat(no);
                        AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, errorMsg);
                       }
                    else
                    {
                        // Reached only when every consistency check passes; any failure here
                        // leaves the pair out of dicNo.
                        dicNo.Add(strNo, no);
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// 更新上级条码
        /// </summary>
        /// <param name="drs"></param>
        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            // One message anywhere blocks the whole batch, so no partial set of links is written.
            if (drs.Any(p => !string.IsNullOrEmpty(p[ImportDataHandle.MessageColumnName].ToString())))
            {
                return;
            }
            // A lazy query that is evaluated again by each use below; columns are found through
            // name-based indexes.
            var packageList = drs.Select(
                    g => new
                    {
                        PackageNo = g.Field<string>(ColIndex("上级条码")),
                        No = g.Field<string>(ColIndex("条码")),
                        dr = g
                    }
                    );
            // All parent updates and the mix-state refresh share one WMS transaction. Complete is
            // reached only if every step finishes without throwing.
            using (var ts = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                List<string> parNos = new List<string>();
                var noList =
                        packageList.Select(f => f.No).Distinct().ToList();
                // Fetched once for all distinct children, so each group filters in memory.
                var labels =
                        AppRuntime.Service.Resolve<PackingLabelExService>().GetLabelBaseDatas(noList,false);
                // Example: rows (P1,A), (P1,B), (P2,C) give two updates. A and B get PackageNo P1,
                // C gets P2, and parNos becomes [P1, P2].
                packageList.GroupBy(p => p.PackageNo).ForEach(p =>
                {
                    var curNos = p.Select(a => a.No).ToList();
                    // A child with no returned label contributes no id to its group's update.
                    var labelIds =
                        labels.Where(f => curNos.Contains(f.No)).Select(a => a.Id).ToList();
                    AppRuntime.Service.Resolve<PackingLabelExService>().UpdatePackingLabels(labelIds,
                        e => e.Set(a => a.PackageNo, p.Key), OperateType.Modfiy);
                    parNos.Add(p.Key);
                }
                );
                //更新混包装状态
                AppRuntime.Service.Resolve<UpdateMixLabelService>().UpdatePackMix(parNos);
                ts.Complete();
            }
        }
    }
}
