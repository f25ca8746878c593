/*
 * Imports rows that pair a parent barcode with a child barcode and, once every row passes,
 * attaches each child packing label to its parent. Validation runs in two passes. First, VaildNo
 * is registered by CreaetColumnValid as the check for the child column; it runs per row, loads
 * every label named in the table on its first call, and fills the shared dictionaries of children,
 * parents and parent rule details. Then ProcessBusinessDataHandle calls VaildData for batch checks
 * on quantities, assignments, serial numbers and pile bindings. Errors are appended to each row's
 * message column rather than thrown, and the write step runs only when none of the given rows
 * carries a message. The writes set each child's PackageNo and root, and replace child assignments
 * with one assignment on the parent, all inside a single WMS transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using CYVIVO.Common.ImportHelper;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Piles;
using CYVIVO.Packages;
using CYVIVO.Services;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Common.Datas;
using CYVIVO.WMS.Labels;

namespace CYVIVO.WMS.Receipt.Labels.ImportHandles
{
    /// <summary>
    /// 标签Excel导入类
    /// </summary>
    [Service(FallbackType = typeof(LabelImportHandle), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class LabelImportHandle : IDisposable, IBusinessImport
    {
        /// <summary>
        /// Header texts of the two import columns. Their order must match packageNo_index and
        /// no_index, because rows are read both by name through ColIndex and by these fixed
        /// positions.
        /// </summary>
        private List<string> columnNameList = new List<string>()
        {
            "上级条码",
            "条码"
        };
        /// <summary>
        /// Position of the parent-barcode column, used both in columnNameList and directly as a
        /// DataRow index; no_index below plays the same role for the child column.
        /// </summary>
        public const Int32 packageNo_index = 0;
        public const Int32 no_index = 1;
        /// <summary>
        /// Child labels found by VaildNo, keyed by barcode. Once a barcode is added here, any later
        /// row with the same barcode is reported as a duplicate.
        /// </summary>
        private Dictionary<string, PackingLabelEx> dicNoLabel = null;
        //上级条码
        private Dictionary<string, PackingLabelEx> dicPackageNoLabel = null;
        //上级条码
        private Dictionary<string, ItemPackageRuleDetail> dicPackageNoRuleDtl = null;
        //分配
        private Dictionary<string, List<PackingLabelAssign>> dicAssign = null;
        //条码
        private List<PackingLabelEx> noLabelList = null;
        //所有数据
        private Dictionary<string, PackingLabelEx> allLabels = null;
        /// <summary>
        /// Cache of rule detail ids per packing rule and packing type, so each combination is
        /// fetched only once across all rows.
        /// </summary>
        private List<LabelRuleData> LabelRules = null;
        public List<string> ColumnNameList
        {
            get { return columnNameList; }
            set { columnNameList = value; }
        }

        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }
        /// <summary>
        /// Registers the checks for both columns in ColumnValidList. The child column gets VaildNo
        /// as its custom validation, which is where the per-row state is collected. Returns this so
        /// the call can be chained.
        /// </summary>
        public IBusinessImport CreaetColumnValid()
        {
            ColumnValidList = new Dictionary<string, ValidColumn>();
            ColumnValidList.Add(columnNameList[packageNo_index],
                new ValidColumn(ImportDataType.StringKIID, true, true));
            ColumnValidList.Add(columnNameList[no_index],
                new ValidColumn(ImportDataType.String, true, new Validation(VaildNo), true));
            return this;
        }


        /// <summary>
        /// Clears the validation caches and sets them to null so their contents can be released
        /// after the import.
        /// </summary>
        public void Dispose()
        {
            if (dicNoLabel != null)
            {
                dicNoLabel.Clear();
                dicNoLabel = null;
            }
            if (dicPackageNoLabel != null)
            {
                dicPackageNoLabel.Clear();
                dicPackageNoLabel = null;
            }
            if (dicPackageNoRuleDtl != null)
            {
                dicPackageNoRuleDtl.Clear();
                dicPackageNoRuleDtl = null;
            }
            if (noLabelList != null)
            {
                noLabelList.Clear();
                noLabelList = null;
            }
            if (dicAssign != null)
            {
                dicAssign.Clear();
                dicAssign = null;
            }
        }

        /// <summary>
        /// 校验批次标签的属性是否一致
        /// </summary>
        /// <param name="packageNoLabel"></param>
        /// <param name="packingLabel"></param>
        /// <returns></returns>
        private Boolean VailLot(PackingLabelEx packageNoLabel, PackingLabelEx packingLabel)
        {
            // Production date is compared only when the parent's Lot is empty. Expiry date,
            // collect time, product batch and LotAtt05 through LotAtt12 must always match.
            // Example: parent Lot empty and production dates differing gives false; parent Lot set
            // with the same differing dates, but all other fields equal, gives true.
            if ((packageNoLabel.Lot == ""
                && (packageNoLabel.ProductionDate != packingLabel.ProductionDate))
                || ((packageNoLabel.InvalidDate != packingLabel.InvalidDate)
                || (packageNoLabel.CollectTime != packingLabel.CollectTime)
                || (packageNoLabel.ProductBatch != packingLabel.ProductBatch)
                || (packageNoLabel.LotAtt05 != packingLabel.LotAtt05)
                || (packageNoLabel.LotAtt06 != packingLabel.LotAtt06)
                || (packageNoLabel.LotAtt07 != packingLabel.LotAtt07)
                || (packageNoLabel.LotAtt08 != packingLabel.LotAtt08)
                || (packageNoLabel.LotAtt09 != packingLabel.LotAtt09)
                || (packageNoLabel.LotAtt10 != packingLabel.LotAtt10)
                || (packageNoLabel.LotAtt11 != packingLabel.LotAtt11)
                || (packageNoLabel.LotAtt12 != packingLabel.LotAtt12)))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 验证上级条码
        /// </summary>
        /// <param name="dr"></param>
        /// <param name="packageNoLabel"></param>
        /// <returns></returns>
        private Boolean VailPackageNo(DataRow dr, PackingLabelEx packageNoLabel)
        {
            // Checks run in order and the first failure writes one message and returns false: a
            // missing label, then a mixed label without ItemId, then a serial label, then a parent
            // that already has children.
            if (packageNoLabel == null)
            {
                //上级条码不存在
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, "上级条码不存在或不可用;".L10N());
                return false;
            }
            if (!packageNoLabel.ItemId.HasValue)
            {
                //条码是混包标签不能导入
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, "上级条码是混包标签不能导入;".L10N());
                return false;
            }    
            if (packageNoLabel.IsSequence)
            {
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, "上级条码为序列号;".L10N());
                return false;
            }
            // A parent is rejected when CheckHasSonCount reports a positive count for its number.
            Int32 count = AppRuntime.Service.Resolve<PackingLabelExService>().CheckHasSonCount(packageNoLabel.No);
            if (count > 0)
            {
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, "上级条码存在下级条码;".L10N());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Per-row check for the child column, called with the cell value as obj. Rejections are
        /// appended to the row's message column and the method still returns true. It returns false
        /// only when the parent's packing rule detail cannot be found. Checks stop at the first
        /// failure, so a row gets at most one message from here.
        /// </summary>
        private bool VaildNo(Object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;

            // The caches are created on the first call and then reused for every following row.
            if (dicNoLabel == null) dicNoLabel = new Dictionary<string, PackingLabelEx>();
            if (dicPackageNoLabel == null) dicPackageNoLabel = new Dictionary<string, PackingLabelEx>();
            if (dicPackageNoRuleDtl == null) dicPackageNoRuleDtl = new Dictionary<string, ItemPackageRuleDetail>();
            if (LabelRules == null) LabelRules = new List<LabelRuleData>();

            // On the first row, reads every row of the table and fetches all child and parent
            // labels in one service call. Later rows look labels up in allLabels instead of
            // querying again.
            if (allLabels == null)
            {
                List<String> packageNos = new List<string>();
                List<String> nos = new List<string>();
                foreach (DataRow dataRow in dr.Table.Rows)
                {
                    var pno = dataRow[packageNo_index].ToString();
                    // Parent numbers are de-duplicated because many rows share one parent. Child
                    // numbers are kept as read, duplicates included.
                    if (!packageNos.Contains(pno)) packageNos.Add(dataRow[packageNo_index].ToString());
                    nos.Add(dataRow[no_index].ToString());
                }
                nos.AddRange(packageNos);
                //获取所有标签
                allLabels = AppRuntime.Service.Resolve<PackingLabelExService>()
                    .GetPackingLabels(nos).ToDictionary(p => p.No);
            }
            // Reads the parent cell by its header position, which with the default column list is
            // index 0.
            var packageNo = dr[ColIndex(columnNameList[packageNo_index])].ToString();
            var no = obj.ToString();
            // A row with either barcode empty gets no message from this method.
            if (packageNo.IsNullOrEmpty() || no.IsNullOrEmpty())
            {
                return true;
            }
            if (dicNoLabel.ContainsKey(no))
            {
                //条码不能重复导入;
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, "条码不能重复导入;".L10N());
                return true;
            }
            if (no == packageNo)
            {
                //条码与上级条码不能一样
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, "条码与上级条码不能一样".L10N());
                return true;
            }
            // A label absent from the bulk fetch is reported as not existing or unusable.
            var packingLabel = allLabels.GetValue(no);
            if (packingLabel == null)
            {
                //条码 "不存在或不可用"
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, "条码不存在或不可用;".L10N());
                return true;
            }
            //添加到单据的条码数据中
            dicNoLabel.Add(no, packingLabel);
            // The child was registered in dicNoLabel just above, before the mixed-label and
            // existing-parent checks, so it still counts for duplicate detection even if it fails
            // them.
            if (!packingLabel.ItemId.HasValue)
            {
                //条码是混包标签不能导入
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, "条码是混包标签不能导入;".L10N());
                return true;
            }
            //条码的没有父条码
            if (!String.IsNullOrEmpty(packingLabel.PackageNo))
            {
                //条码存在上级条码
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, "条码存在上级条码;".L10N());
                return true;
            }
            // A parent is validated, and its rule detail fetched, only on the first row that names
            // it; later rows reuse the cached label. A parent that fails is not cached, so every
            // row naming it is checked again and gets its own message.
            PackingLabelEx packageNoLabel = null;
            //上级条码是否重复
            if (!dicPackageNoLabel.ContainsKey(packageNo))
            {
                packageNoLabel = allLabels.GetValue(packageNo);
                if (!VailPackageNo(dr, packageNoLabel))
                {
                    return true;
                }
                // The parent's rule detail for its own packing type. It is stored in
                // dicPackageNoRuleDtl for the adjacency check below.
                var packageRuleDtl = AppRuntime.Service.Resolve<PackageController>()
                                             .GetItemPackageRuleDetail(packageNoLabel.ItemPackageRuleId.Value, packageNoLabel.PackingTypeId.Value);
                if (packageRuleDtl == null)
                {
                    //上级条码包装单位不存在
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, "上级条码包装单位不存在;".L10N());
                    return false;
                }
                //添加到单据的上级条码中
                dicPackageNoLabel.Add(packageNo, packageNoLabel);
                dicPackageNoRuleDtl.Add(packageNo, packageRuleDtl);
            }
            else
            {
                packageNoLabel = dicPackageNoLabel[packageNo];
            }
            //判断物料和批次是否一致
            if ((packageNoLabel.ItemId != packingLabel.ItemId)
                || (packageNoLabel.Lot != packingLabel.Lot)
                || (packageNoLabel.ItemExtProp != packingLabel.ItemExtProp))
            {
                //物料和批次不一致
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, "物料、批次或物料扩展属性与上级条码不一致;".L10N());
                return true;
            }
            //上下级条码的物料包装规则需要相同
            if (packingLabel.ItemPackageRuleId != packageNoLabel.ItemPackageRuleId)
            {
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, "和上级条码的物料包装规则必须相同;".L10nFormat(packageNo, packingLabel.No));
                return true;
            }
            //判断批次属性是否一致
            if (!VailLot(packageNoLabel, packingLabel))
            {
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, "12个批次属性的值与上级条码不完全一致;".L10N());
                return true;
            }
            //添加规则
            var rule = LabelRules.FirstOrDefault(f => f.PackingTypeId == packingLabel.PackingTypeId.Value
                                                      && f.PackRuleId == packingLabel.ItemPackageRuleId.Value);
            // Looks up the cached rule detail id for the child's rule and packing type. On a miss
            // it fetches the id and caches it for later rows.
            if (rule == null)
            {
                var ruleDtl = AppRuntime.Service.Resolve<PackageController>()
                                     .GetItemPackageRuleDetailData(packingLabel.ItemPackageRuleId.Value, packingLabel.PackingTypeId.Value);
                rule = new LabelRuleData()
                {
                    PackRuleId = packingLabel.ItemPackageRuleId.Value,
                    PackRuleDtlId = ruleDtl.Id,
                    PackingTypeId = packingLabel.PackingTypeId.Value
                };
                LabelRules.Add(rule);
            }
            //验证是否相邻;
            ItemPackageRuleDetail packageNoRuleDtl;
            // The entry exists at this point because it was added when this parent was first
            // validated.
            dicPackageNoRuleDtl.TryGetValue(packageNo, out packageNoRuleDtl);
            // Adjacency is decided by id: the detail found for the child's packing type under the
            // shared rule must be the same detail stored for the parent. Any other id is reported
            // as non-adjacent levels.
            if (rule.PackRuleDtlId != packageNoRuleDtl.Id)
            {
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, "{0}和上级条码:{1}不是相邻的两个包装层级;".L10nFormat(packingLabel.No, packageNo));

                return true;
            }
            // Reached both after a row that passes every check and after the non-adjacent message;
            // the outcome lives in the message column, not in the return value.
            return true;
        }

        /// <summary>
        /// Empty virtual hook, called at the end of ValidLabelData with the cached child labels of
        /// the current rows and the rows themselves. A subclass can add checks by appending
        /// messages to the rows.
        /// </summary>
        public virtual void VaildLabels(List<WMS.Common.PackingLabelEx> labels, DataRow[] drs)
        {
        }

        /// <summary>
        /// 数据校验
        /// </summary>
        /// <param name="drs"></param>
        /// <returns></returns>
        private DataRow[] VaildData(DataRow[] drs)
        {
            //分配检验
            PackingLabelAssignController controller = AppRuntime.Service.Resolve<PackingLabelAssignController>();
            //数据
            var noDic = drs.Select(p => p[no_index].ToString()).Distinct().ToDictionary(p => p);
            // Distinct child and parent numbers of the given rows. Only cached labels that appear
            // in these rows take part in the checks below.
            var packageNoDic = drs.Select(p => p[packageNo_index].ToString()).Distinct().ToDictionary(p => p);
            // Parents that VaildNo cached and that appear in these rows.
            var packageLabelList = dicPackageNoLabel.Where(p => packageNoDic.ContainsKey(p.Key)).Select(p => p.Value).ToList();
            //条码的List
            noLabelList = dicNoLabel.Where(p => noDic.ContainsKey(p.Key)).Select(p => p.Value).ToList();
            //库存对应物料的Dictionary
            var dicItemStock = new Dictionary<double, ItemStockData>();
            // Created here and filled by ValidLabelData; ProcessBusinessDataHandle later reads it
            // to move the assignments.
            if (dicAssign == null) dicAssign = new Dictionary<string, List<PackingLabelAssign>>();
            List<string> noList = noDic.Keys.Union(packageNoDic.Keys).ToList();
            // One call fetches assignments for child and parent numbers together. The result feeds
            // both the parent check below and ValidLabelData.
            var assigns = controller.GetPackingLabelAssigns(noList);
            //验证上级条码
            packageNoDic.Keys.ForEach(p =>
            {
                //验证上级条码是否已分配
                if (assigns.Any(a => a.PackageNo == p))
                {
                    //上级条码已分配
                    drs.Where(q => q[packageNo_index].ToString() == p).ForEach(d =>
                                                                {
                                                                    // An assignment whose PackageNo is the parent marks
                                                                    // every row of that parent.
                                                                    AppendErrorMsg(d, ImportDataHandle.MessageColumnName,
                                                                                   "上级条码[{0}]已分配;".L10nFormat(p));

                                                                });

                }
                // Children listed under this parent in the given rows.
                var tNoList = drs.Where(q => q[packageNo_index].ToString() == p).Select(q => q[no_index].ToString()).ToList();
                var upQty = packageLabelList.Where(c => c.No == p).Sum(s=>s.Qty);
                var downQty = noLabelList.Where(n => tNoList.Contains(n.No)).Sum(s => s.Qty);
                // The parent's quantity must equal the sum of its listed children. Example: a
                // parent with Qty 10 and children 4 and 6 passes; children 4 and 5 sum to 9, and
                // every row of that parent is marked. A parent missing from the cache contributes
                // 0.
                if (upQty != downQty)
                {
                    drs.Where(q => q[packageNo_index].ToString() == p).ForEach(d =>
                    {
                        AppendErrorMsg(d, ImportDataHandle.MessageColumnName,
                                       "上级条码汇总的数量与对应的条码汇总的数量不相等;".L10N());
                    });
                }
                var packageLabel = packageLabelList.FirstOrDefault(l => l.No == p);
                if (packageLabel != null && packageLabel.ItemId.HasValue)
                {
                    // Stock data is fetched once per item and shared with ValidLabelData through
                    // dicItemStock. A null result is not stored, so it is fetched again for the
                    // next label of that item.
                    if (!dicItemStock.ContainsKey(packageLabel.ItemId.Value))
                    {
                        var itemStock =
                            AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(packageLabel.ItemId.Value);
                        if (itemStock != null) dicItemStock.Add(packageLabel.ItemId.Value, itemStock);
                    }
                    CheckItemStockData(drs, dicItemStock, packageLabel, tNoList, p);
                }
            });
            // Runs the child-level checks with the same assignments and stock cache.
            ValidLabelData(drs, assigns, noDic.Keys.ToList(), dicItemStock, packageNoDic.Keys.ToList());
            // Returns the same array it was given; the findings exist only in the message column.
            return drs;
        }

        /// <summary>
        /// Serial-number checks for one parent's children, applied only when the parent's item has
        /// IsSerialNumber true and SerialModel.Single. First it compares the children's IsSequence
        /// flags with a freshly loaded first child. Then, if at least one child serial is Received
        /// or Allocated, the first such serial is the reference: any serial in another state, or in
        /// a different warehouse, location or LPN, marks every row of the parent.
        /// </summary>
        private void CheckItemStockData(DataRow[] drs, Dictionary<double, ItemStockData> dicItemStock, PackingLabelEx packageLabel, List<string> tNoList, string p)
        {
            var labelSvice = AppRuntime.Service.Resolve<PackingLabelSnService>();
            if (dicItemStock.ContainsKey(packageLabel.ItemId.Value) && dicItemStock[packageLabel.ItemId.Value] != null && 
                dicItemStock[packageLabel.ItemId.Value].IsSerialNumber != null && dicItemStock[packageLabel.ItemId.Value].IsSerialNumber.Value &&
                dicItemStock[packageLabel.ItemId.Value].SerialModel == SerialModel.Single)
            {
                // The first child row of this parent, reloaded through GetPackingLabel, is the
                // reference for the IsSequence comparison.
                var dsn = drs.Where(q => q[packageNo_index].ToString() == p).Select(q => q[no_index].ToString()).FirstOrDefault();
                var label = AppRuntime.Service.Resolve<PackingLabelExService>().GetPackingLabel(dsn, false);
                if (label != null && noLabelList.Where(n => tNoList.Contains(n.No)).Any(c => c.IsSequence != label.IsSequence))
                {
                    drs.Where(q => q[packageNo_index].ToString() == p).ForEach(d =>
                    {
                        AppendErrorMsg(d, ImportDataHandle.MessageColumnName,
                                       "非序列号和序列号不能混放;".L10N());
                    });
                }

                var labelSns = labelSvice.GetLabelSnLocationDatas(tNoList);
                if (labelSns.Any())
                {
                    var snSn = labelSns.FirstOrDefault(s => s.SNState == SNState.Received || s.SNState == SNState.Allocated);
                    // With no Received or Allocated serial there is no reference, and no state or
                    // location message is written.
                    if (snSn != null)
                    {
                        if (labelSns.Any(c => c.SNState != SNState.Received && c.SNState != SNState.Allocated))
                        {
                            drs.Where(q => q[packageNo_index].ToString() == p).ForEach(d =>
                            {
                                AppendErrorMsg(d, ImportDataHandle.MessageColumnName,
                                               "序列号状态不是入库或分配;".L10N());
                            });
                        }
                        if (labelSns.Any(c => c.WarehouseId != snSn.WarehouseId || c.StorageLocationId != snSn.StorageLocationId ||
                                              c.Lpn != snSn.Lpn))
                        {
                            drs.Where(q => q[packageNo_index].ToString() == p).ForEach(d =>
                            {
                                AppendErrorMsg(d, ImportDataHandle.MessageColumnName,
                                               "序列号的仓库或库位或LPN不一致;".L10N());
                            });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Child-level checks: assignment consistency per parent, serial-number consistency below
        /// each child, and pile bindings, followed by the VaildLabels hook. It also fills dicAssign
        /// with child assignments grouped by parent; the write step turns each group into one
        /// parent assignment.
        /// </summary>
        private void ValidLabelData(DataRow[] drs, EntityList<PackingLabelAssign> assigns, List<string> noList,
            Dictionary<double, ItemStockData> dicItemStock, List<string> packageNolist)
        {
            // Child numbers that have an assignment of their own.
            var assignNos = assigns.Where(p => noList.Contains(p.PackageNo)).Select(p => p.PackageNo).ToList();
            //下层条码是否分配
            if (assignNos.Any())
            {
                // Parents with at least one assigned child.
                var allNos = drs.Where(p => assignNos.Contains(p[no_index]))
                    .Select(p => (String)p[packageNo_index]).Distinct().ToList();
                allNos.ForEach(pkgNo =>
                {
                    var noFroNo = drs.Where(p => p[packageNo_index].ToString() == pkgNo).Select(p => (String)p[no_index]).ToList();
                    // Within such a parent, either all children are assigned or each unassigned
                    // one is marked. Example: children A, B and C with only A assigned marks B and
                    // C.
                    var nos = noFroNo.Where(p => !assignNos.Contains(p));
                    //条码没有分配
                    if (nos.Any())
                    {
                        nos.ForEach(p =>
                                    {
                                        drs.Where(q => q[no_index].ToString() == p).ForEach(d =>
                                        {
                                            AppendErrorMsg(d, ImportDataHandle.MessageColumnName,
                                                           "条码[{0}]不是分配状态;".L10nFormat(p));
                                        });
                                    });
                    }
                    else
                    {
                        // All assignments of the children must share one OrderNo and PackageState
                        // pair. Two different pairs give a count of 2 and mark the rows of each
                        // assigned child.
                        var count = assigns.Where(p => noFroNo.Contains(p.PackageNo)).Select(p => new { OrderNo = p.OrderNo, PackageState = p.PackageState }).Distinct().Count();
                        if (count > 1)
                        {
                            assigns.Where(p => noFroNo.Contains(p.PackageNo)).Select(p => p.PackageNo).ForEach(p =>
                            {
                                drs.Where(q => q[no_index].ToString() == p).ForEach(d =>
                                {
                                    AppendErrorMsg(d, ImportDataHandle.MessageColumnName, "条码[{0}]分配状态或单据号不一致;".L10nFormat(p));
                                });
                            });
                        }
                        // Only parents whose children are all assigned are recorded, and the list
                        // holds every child assignment of that parent.
                        if (!dicAssign.ContainsKey(pkgNo))
                            dicAssign.Add(pkgNo, assigns.Where(p => noFroNo.Contains(p.PackageNo)).ToList());
                    }
                });
            }

            //验证条码
            noLabelList.ForEach(t =>
            {
                // For serial-numbered Single items, loads the lowest-level labels under each child
                // and their serial numbers, and runs CheckLabel when any serial exists.
                if (t.ItemId.HasValue)
                {
                    if (!dicItemStock.ContainsKey(t.ItemId.Value))
                    {
                        var itemStock =
                            AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(t.ItemId.Value);
                        if (itemStock != null) dicItemStock.Add(t.ItemId.Value, itemStock);
                    }
                    if (dicItemStock.ContainsKey(t.ItemId.Value) && dicItemStock[t.ItemId.Value] != null &&
                        dicItemStock[t.ItemId.Value].IsSerialNumber != null && dicItemStock[t.ItemId.Value].IsSerialNumber.Value &&
                        dicItemStock[t.ItemId.Value].SerialModel == SerialModel.Single)
                    {
                        var lowestLabels = AppRuntime.Service.Resolve<PackingLabelExService>()
                            .GetLowestLabelBaseDataExts(t.No);
                        var lowestLabelNos = lowestLabels.Select(c => c.No).Distinct().ToList();
                        var labels = AppRuntime.Service.Resolve<PackingLabelSnService>().GetPackingLabelSns(lowestLabelNos.Distinct().ToList());
                        if (labels.Count > 0)
                        {
                            CheckLabel(drs, labels, lowestLabels, t);
                        }
                    }
                }
            });
            // Child and parent numbers are checked against pile details in one call. A match in
            // either column marks the row with the matched number.
            var pileSns = AppRuntime.Service.Resolve<PileController>().GetPileDtlSnsBySn(noList.Union(packageNolist).ToList());
            if (pileSns.Any())
            {
                drs.Where(q => pileSns.Contains(q[no_index].ToString())).ForEach(d =>
                {
                    AppendErrorMsg(d, ImportDataHandle.MessageColumnName,
                                   "[{0}]在垛表中已绑定LPN;".L10nFormat(d[no_index].ToString()));
                });
                drs.Where(q => pileSns.Contains(q[packageNo_index].ToString())).ForEach(d =>
                {
                    AppendErrorMsg(d, ImportDataHandle.MessageColumnName,
                                   "[{0}]在垛表中已绑定LPN;".L10nFormat(d[packageNo_index].ToString()));
                });
            }
            // The hook runs after all built-in checks, with every cached child label of these
            // rows.
            VaildLabels(noLabelList, drs);
        }

        /// <summary>
        /// Checks the serial numbers under one child label t. The first Received or Allocated
        /// serial is the reference. Its lowest label gives a packing type whose labels must all
        /// share one IsSequence value. Every serial must also be Received or Allocated and sit in
        /// the reference's warehouse, location and LPN. Each failure marks the rows of t, and with
        /// no Received or Allocated serial nothing is checked.
        /// </summary>
        private void CheckLabel(DataRow[] drs, EntityList<PackingLabelSn> labels, List<LabelBaseDataExt> packingLabels, WMS.Common.PackingLabelEx t)
        {
            var labelSn =
                labels.FirstOrDefault(s => s.SNState == SNState.Received || s.SNState == SNState.Allocated);
            if (labelSn != null)
            {
                var snlabel = packingLabels.FirstOrDefault(s => s.Id == labelSn.PackingLabelId);
                if (packingLabels.Where(c => c.PackingTypeId == snlabel.PackingTypeId)
                    .Any(c => c.IsSequence != snlabel.IsSequence))
                {
                    drs.Where(q => q[no_index].ToString() == t.No).ForEach(d =>
                    {
                        AppendErrorMsg(d, ImportDataHandle.MessageColumnName,
                                       "非序列号和序列号不能混放;".L10N());
                    });
                }
                if (labels.Any(c => c.SNState != SNState.Received && c.SNState != SNState.Allocated))
                {
                    drs.Where(q => q[no_index].ToString() == t.No).ForEach(d =>
                    {
                        AppendErrorMsg(d, ImportDataHandle.MessageColumnName,
                                       "序列号状态不是入库或分配;".L10N());
                    });
                }
                if (labels.Any(c => c.WarehouseId != labelSn.WarehouseId || c.StorageLocationId != labelSn.StorageLocationId ||
                                    c.Lpn != labelSn.Lpn))
                {
                    drs.Where(q => q[no_index].ToString() == t.No).ForEach(d =>
                    {
                        AppendErrorMsg(d, ImportDataHandle.MessageColumnName,
                                       "序列号的仓库或库位或LPN不一致;".L10N());
                    });
                }
            }
        }

        #region IBusinessImport 成员

        /// <summary>
        /// 数据处理
        /// </summary>
        /// <param name="drs"></param>
        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            // VaildData adds the batch-level messages to the row-level ones written earlier by
            // VaildNo.
            drs = VaildData(drs);
            // A message on any row stops the whole batch before a transaction is opened, so no
            // label is changed.
            if (drs.Any(p => !string.IsNullOrEmpty(p[ImportDataHandle.MessageColumnName].ToString()))) return;

            // Reads both barcodes by header position again.
            var labels = drs.Select(g => new
            {
                PackageNo = g.Field<String>(ColIndex("上级条码")),
                No = g.Field<String>(ColIndex("条码")),
                Destroyer = g
            });
            PackingLabelExService service = AppRuntime.Service.Resolve<PackingLabelExService>();
            PackingLabelAssignController controller = AppRuntime.Service.Resolve<PackingLabelAssignController>();
            // All label and assignment writes share one WMS transaction. Complete is called only
            // after every write has returned, so an exception leaves it uncompleted.
            using (SingleTransactionScope tran = DbAccesserFactory.TransactionScope(SystemCategory.WMS))
            {
                var packaceNos = labels.Select(p => p.PackageNo).Distinct().ToList();
                foreach (var packageNo in packaceNos)
                {
                    PackingLabelEx packageLabel;
                    // The parent is found here because VaildNo cached it for the rows that passed.
                    dicPackageNoLabel.TryGetValue(packageNo, out packageLabel);
                    var noDic = labels.Where(p => p.PackageNo == packageNo).Select(p => p.No).Distinct()
                                                                        .ToDictionary(p => p);
                    var packageLabelList = dicNoLabel.Where(p => noDic.ContainsKey(p.Key)).Select(p => p.Value);
                    var idList = packageLabelList.Select(p => p.Id).ToList();
                    // Sets PackageNo on every child of this parent in one update marked as a
                    // receive operation, then gives those children the parent's RootId.
                    service.UpdatePackingLabels(idList, query =>
                    {
                        query.Set(p => p.PackageNo, packageNo);
                    }, OperateType.Receive);

                    service.UpdatePackingLabelByRootId(idList, packageLabel.RootId);
                }
                // For each parent with assigned children, one new assignment copies the order
                // number, entity type and states of the first child assignment; ValidLabelData has
                // already required the children to agree on OrderNo and PackageState. The child
                // assignments are then deleted as an unassign.
                if (dicAssign.Any())
                {
                    List<PackAssignData> datas = new List<PackAssignData>();
                    dicAssign.ForEach(p =>
                    {
                        PackingLabelAssign assign = p.Value.FirstOrDefault();
                        PackAssignData data = new PackAssignData();
                        data.PackageNo = p.Key;
                        data.OrderNo = assign.OrderNo;
                        data.EntityType = assign.EntityType;
                        data.State = assign.PackageState;
                        data.LastState = assign.LastState;
                        datas.Add(data);
                    });
                    controller.CreatePackingAssign(datas, TransType.PackAssign);
                    controller.DeletePackingAssign(dicAssign.SelectMany(p => p.Value).ToList(), TransType.PackUnassign);
                }
                tran.Complete();
            }
        }

        #endregion

        /// <summary>
        /// Position of a header in columnNameList, or -1 when it is absent. Rows are indexed by
        /// this value, so the table's columns must follow the list's order.
        /// </summary>
        private Int32 ColIndex(string columnName)
        {
            return columnNameList.IndexOf(columnName);
        }

        /// <summary>
        /// Appends rather than replaces, so several checks can leave messages in the same cell. The
        /// batch step treats any non-empty cell as a failure.
        /// </summary>
        public void AppendErrorMsg(DataRow row, string columnName, string errorMsg)
        {
            row[columnName] += errorMsg;
        }

        /// <summary>
        /// Entry in LabelRules: the rule detail id found for a given packing rule and packing type
        /// pair.
        /// </summary>
        public class LabelRuleData
        {
            public double PackRuleId { get; set; }
            public double PackingTypeId { get; set; }
            public double PackRuleDtlId { get; set; }
        }
    }
}
