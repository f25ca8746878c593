/*
 * Validates and applies an import that nests existing packing labels under a parent label, one
 * (parent barcode, barcode) pair per row. Per-row validation through the VaildNo column callback
 * and CheckNo looks up labels and fills instance caches with parent labels, per-parent item stock
 * data and serial-number data. ProcessBusinessDataHandle then runs the batch checks in VaildData
 * and CheckSn, which read those caches, so row validation must run first on the same instance.
 * Errors are appended to each row's message column instead of being thrown, and any message on any
 * row stops all writes. Otherwise, in one WMS transaction, children are linked to their parent and
 * their assignment records move to the parent.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Transactions;
using CYVIVO.Common.ImportHelper;
using CYVIVO.Domain;
using CYVIVO.Inventory.Piles;
using CYVIVO.Packages;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Rbac;
using CYVIVO.Services;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Common.Datas;
using CYVIVO.WMS.Interfaces;
using CYVIVO.Data;
using CYVIVO.WMS.Labels;
using System.Collections.Generic;
using CYVIVO.Packages.Packages.Datas;

namespace CYVIVO.WMS.Receipt.Labels.ImportHandles
{
    /// <summary>
    /// Registered as transient. The instance keeps per-import state in its dictionaries, so reusing
    /// one instance for a second import would carry those caches over unless Dispose runs in
    /// between.
    /// </summary>
    [CYVIVO.Services.Service(FallbackType = typeof(CYVIVO.WMS.Receipt.Labels.ImportHandles.MixLabelImportHandle), ServiceLifeStyle = CYVIVO.Services.ServiceLifeStyle.Transient)]
    public class MixLabelImportHandle : IDisposable, IBusinessImport
    {
        #region constant

        /// <summary>
        /// Order matters: ColIndex looks names up by position, and VaildData and CheckSn read the
        /// parent barcode at index 0 and the barcode at index 1 directly. The two constants below
        /// match these positions.
        /// </summary>
        private List<string> columnNameList = new List<string>() { "上级条码", "条码" };

        public const Int32 packageNo_index = 0;
        public const Int32 no_index = 1;

        /// <summary>
        /// Keys are the trimmed parent barcode followed by the trimmed barcode, used to catch
        /// repeated pairs. A key is added only when CheckNo accepts the pair.
        /// </summary>
        Dictionary<string, string> dicNo;

        /// <summary>
        /// Parent labels cached by the untrimmed parent barcode. CheckNo reads their package rule,
        /// and ProcessBusinessDataHandle reads their Id.
        /// </summary>
        Dictionary<string, PackingLabelEx> dicPackageNo;
        /// <summary>
        /// For each parent, the assignment records of its children, kept only when every child is
        /// assigned and all share one order number and state. ProcessBusinessDataHandle turns each
        /// entry into one parent assignment.
        /// </summary>
        Dictionary<string, List<PackingLabelAssign>> dicAssign;
        /// <summary>
        /// Child labels loaded in VaildData. They are used for the mixed-item check and to get the
        /// ids that get updated.
        /// </summary>
        EntityList<PackingLabelEx> noLabelList;
        /// <summary>
        /// For each parent, the item stock data of the lowest labels under all its accepted
        /// children, merged without duplicate Ids.
        /// </summary>
        Dictionary<string, List<ItemStockData>> dicPkgItem;
        /// <summary>
        /// For each parent, serial location data gathered from children whose serials are all on
        /// hand or assigned.
        /// </summary>
        Dictionary<string, List<LabelSnLocationData>> dicPkgLabelSn;
        #endregion

        #region Properties

        /// <summary>
        /// Replacing this list changes what ColIndex returns and so which cells VaildNo and
        /// ProcessBusinessDataHandle read.
        /// </summary>
        public List<string> ColumnNameList
        {
            get { return columnNameList; }
            set { columnNameList = value; }
        }

        public Dictionary<string, CYVIVO.Common.ImportHelper.ValidColumn> ColumnValidList
        {
            get;
            set;
        }
        #endregion
        #region 创建校验字典

        /// <summary>
        /// Builds the validator map for the import helper: the parent column is nullable, and the
        /// barcode column is a string checked row by row through VaildNo. Returns this so calls can
        /// be chained.
        /// </summary>
        public IBusinessImport CreaetColumnValid()
        {
            ColumnValidList = new Dictionary<string, CYVIVO.Common.ImportHelper.ValidColumn>();
            ColumnValidList.Add(columnNameList[0], new CYVIVO.Common.ImportHelper.ValidColumn(CYVIVO.Common.ImportHelper.ImportDataType.Nullable, true, true));
            ColumnValidList.Add(columnNameList[1], new CYVIVO.Common.ImportHelper.ValidColumn(CYVIVO.Common.ImportHelper.ImportDataType.String, true, VaildNo, true));
            return this;
        }

        /// <summary>
        /// Drops the four caches filled during row validation. After this, VaildData and
        /// ProcessBusinessDataHandle have no cached data to read.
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
            if (dicPkgItem != null)
            {
                dicPkgItem.Clear();
                dicPkgItem = null;
            }
            if (dicPkgLabelSn != null)
            {
                dicPkgLabelSn.Clear();
                dicPkgLabelSn = null;
            }
        }

        #endregion

        #region 校验
        /// <summary>
        /// Runs once per row and always returns true, so it never rejects a row by itself. Each
        /// failure is written to the row's message column and also returned in messageTip. The
        /// checks run in order: blank values, parent equals child, repeated pair, child exists,
        /// parent exists, parent is not serial-type, parent has no children yet, child has no
        /// parent yet, then CheckNo. The caches are created on first use.
        /// </summary>
        private bool VaildNo(object obj, out string messageTip, System.Data.DataRow dr)
        {
            messageTip = String.Empty;
            if (dicNo == null)
            {
                dicNo = new Dictionary<string, string>();
            }

            if (dicPackageNo == null)
                dicPackageNo = new Dictionary<string, PackingLabelEx>();
            if (dicPkgItem == null)
                dicPkgItem = new Dictionary<string, List<ItemStockData>>();
            if (dicPkgLabelSn == null)
                dicPkgLabelSn = new Dictionary<string, List<LabelSnLocationData>>();
            // The parent barcode is read from the same row by its column position, while the
            // barcode itself arrives as obj.
            var packageNo = dr[ColIndex(columnNameList[0])].ToString(); //外箱
            var no = obj.ToString(); //条码
            // Example: parent " P1 " and barcode "C1" give the key "P1C1".
            var key = packageNo.Trim() + no.Trim();

            //1 不填
            if (StringExtension.IsNullOrEmpty(packageNo) || StringExtension.IsNullOrEmpty(no))
                return true;
            //2 上级条码与条码不能一样
            if (no == packageNo)
            {
                messageTip = StringExtension.L10N("条码与上级条码不能一样");
                this.AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;

            }
            //3 存在一样的条码A，B，C对应上级；
            if (dicNo.ContainsKey(key))
            {
                messageTip = StringExtension.L10nFormat("不能存在完全重复的两行为:{0}，{1}数据;", packageNo, no);
                this.AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;
            }
            // A null result ends the row with an error, and nothing is cached for it.
            var label = PackingLabelExService.Instance.GetPackingLabel(no, false);
            //条码是否ALL存在
            if (label == null)
            {
                messageTip = StringExtension.L10nFormat("条码[{0}]不存在或已报废;", no);
                this.AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;
            }
            // Each parent is fetched once and then cached, so later rows with the same parent skip
            // the lookup. A failed lookup is not cached, so every row naming that parent repeats
            // the lookup and gets the error.
            if (!dicPackageNo.ContainsKey(packageNo))
            {
                var parLabel = PackingLabelExService.Instance.GetPackingLabel(packageNo, false);
                if (parLabel == null)
                {
                    messageTip = StringExtension.L10nFormat("上级条码:{0}存在报废的条码;", packageNo);
                    this.AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    return true;
                }
                dicPackageNo.Add(packageNo, parLabel);
            }

            if (dicPackageNo != null && dicPackageNo.Count > 0)
            {
                if (label != null && dicPackageNo.ContainsKey(packageNo))
                {
                    //6 非序列号包装
                    if (dicPackageNo[packageNo].IsSequence)
                    {
                        messageTip = StringExtension.L10nFormat(":{0}标记为序列号的标签不能作为上级条码;", packageNo);
                        this.AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                        return true;
                    }
                    // Counts children already stored for the parent. Rows in this import are not
                    // written before commit, so they do not count here. Any existing child rejects
                    // the row.
                    var count = PackingLabelExService.Instance.CheckHasSonCount(packageNo);
                    //7 没有其他子码存在；
                    if (count > 0)
                    {
                        messageTip = StringExtension.L10nFormat("上级条码:{0}存在下级条码;", packageNo);
                        this.AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                        return true;
                    }
                    // A barcode that already has a parent cannot be moved under another one here.
                    if (!label.PackageNo.IsNullOrEmpty())
                    {
                        messageTip = StringExtension.L10nFormat(":{0}存在上级条码;", no);
                        this.AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                        return true;
                    }
                    //7 单独的条码氛围情况二：条码上下级有关系A或为空时，判断数据中是否真实的层级关系

                    messageTip = CheckNo(label, packageNo, dr);
                    // CheckNo has already appended its message to the row, so only the return is
                    // left.
                    if (StringExtension.IsNotEmpty(messageTip))
                    {
                        return true;
                    }
                }

            }
            return true;
        }
        /// <summary>
        /// Checks one pair for package levels, items and serial numbers, and adds the pair key to
        /// dicNo on each accepting path. Accepted pairs also add item and serial data to the
        /// parent's cache entries, and VaildData later checks them across all children.
        /// </summary>
        private string CheckNo(PackingLabel packingLabel, string packageNo, DataRow dr)
        {
            EntityList<ItemStockData> itemStockItemIds;
            string messageTip = String.Empty;
            var no = packingLabel.No;
            var key = packageNo.Trim() + no.Trim();

            #region 判断不是包装层级

            // Runs only when both labels use the same item package rule. The child's rule detail
            // and the parent's rule detail must have the same Id, or the pair is reported as not
            // being adjacent package levels. A child with no rule, or with a different rule, skips
            // this check.
            if (packingLabel.ItemPackageRuleId.HasValue && packingLabel.ItemPackageRuleId == dicPackageNo[packageNo].ItemPackageRuleId)
            {
                var detailId = PackageController.Instance.GetItemPackageRuleDetailData(packingLabel.ItemPackageRuleId.Value, packingLabel.PackingTypeId.Value);
                var parDetailId = PackageController.Instance.GetItemPackageRuleDetail(dicPackageNo[packageNo].ItemPackageRuleId.Value, dicPackageNo[packageNo].PackingTypeId.Value);
                if (detailId.Id != parDetailId.Id)
                {
                    messageTip = StringExtension.L10nFormat(":{0}和上级条码:{1}不是相邻的两个包装层级;", no, packageNo);
                    this.AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    return messageTip;
                }
            }
            #endregion
            #region 上级码包含物料：和最下级子码物料不同时，报错

            // With no lowest labels under the child, the pair is accepted with no item or serial
            // data recorded.
            var lowestLables = PackingLabelExService.Instance.GetLowestLabelBaseDataExts(no);
            if (lowestLables.Count <= 0)
            {
                dicNo.Add(key, no);
                return messageTip;
            }

            // Item ids are cast to Double for the lookup and made distinct first.
            itemStockItemIds = ItemExtController.Instance.GetItemStockData(lowestLables.Select(f => (Double)f.ItemId.Value).Distinct().ToList());
            // Merges by Id. Example: child one gives items {A,B} and child two gives {B,C}, so the
            // parent holds {A,B,C}.
            if (!dicPkgItem.ContainsKey(packageNo))
            {
                dicPkgItem.Add(packageNo, itemStockItemIds.ToList());
            }
            else
            {
                itemStockItemIds.ForEach(t =>
                {
                    if (!dicPkgItem[packageNo].Any(tt => tt.Id == t.Id))
                    {
                        dicPkgItem[packageNo].Add(t);
                    }
                });
            }
            #endregion

            var lableNos = lowestLables.Select(f => f.No).ToList();
            var snList = PackingLabelSnService.Instance.GetLabelSnLocationDatas(lableNos);
            // Serial checks run only when at least one serial is Assigned or OnHand. An empty
            // list, or one where every serial is in another state, is accepted at the else branch
            // below without recording serials.
            if (snList.Count > 0 && snList.Any(p => p.SNState == SNState.Assigned || p.SNState == SNState.OnHand))
            {
                // Serials in Assigned or OnHand may not be mixed with serials in any other state.
                if (snList.Any(p => p.SNState != SNState.Assigned && p.SNState != SNState.OnHand))
                {
                    messageTip = StringExtension.L10nFormat(":{0}存在不是[入库、分配]的序列号;", no);
                    this.AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    return messageTip;
                }
                else
                {
                    // Keeps only serials whose item uses the SpecificSn model. The warehouse,
                    // location and LPN checks below look at these serials only, while the project
                    // check looks at all of them.
                    var lowestSn = snList.Where(p => itemStockItemIds.Where(f => f.SerialModel == SerialModel.SpecificSn).Select(f => f.ItemId).Contains(p.ItemId)).ToList();
                    // "*" and empty project numbers are ignored. Example: {"*","X","Y"} gives two
                    // distinct values, so this is an error. The else-if chain reports only the
                    // first difference found, and each failure skips dicNo, so the pair is not
                    // accepted.
                    if (snList.Select(f => f.ProjectNo).Where(f => f != "*" && !string.IsNullOrEmpty(f)).Distinct().Count() > 1)
                    {
                        messageTip = StringExtension.L10nFormat(":{0}最下级序列号存在不同的项目号;", no);
                        this.AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    }
                    else if (lowestSn.Where(f => f.WarehouseId > 0).Select(f => f.WarehouseId).Distinct().Count() > 1)
                    {
                        messageTip = StringExtension.L10nFormat(":{0}最下级序列号存在不同的仓库;", no);
                        this.AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    }
                    else if (lowestSn.Where(f => f.StorageLocationId > 0).Select(f => f.StorageLocationId).Distinct().Count() > 1)
                    {
                        messageTip = StringExtension.L10nFormat(":{0}最下级序列号存在不同的库位;", no);
                        this.AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    }
                    else if (lowestSn.Where(f => f.Lpn != "*" && !string.IsNullOrEmpty(f.Lpn)).Select(f => f.Lpn).Distinct().Count() > 1)
                    {
                        messageTip = StringExtension.L10nFormat(":{0}最下级序列号存在不同的Lpn;", no);
                        this.AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    }
                    else
                    {
                        // Only this branch records serials for the parent, so VaildData later
                        // compares serials across all of the parent's accepted children.
                        dicNo.Add(key, no);
                        if (dicPkgLabelSn.ContainsKey(packageNo))
                        {
                            dicPkgLabelSn[packageNo].AddRange(snList);
                        }
                        else
                        {
                            dicPkgLabelSn.Add(packageNo, snList);
                        }
                    }
                }
            }
            else
            {
                dicNo.Add(key, no);
            }

            return messageTip;
        }

        /// <summary>
        /// Empty virtual hook, called last in CheckSn with the loaded child labels and all rows, so
        /// a derived class can add its own checks.
        /// </summary>
        public virtual void VaildLabels(EntityList<PackingLabelEx> labels, DataRow[] drs)
        {

        }

        /// <summary>
        /// Batch checks that need all rows of a parent at once, applied per distinct parent
        /// barcode. Each failure is appended to every row of that parent. Labels, assignments and
        /// the mix setting are loaded once for the whole batch.
        /// </summary>
        private DataRow[] VaildData(DataRow[] drs)
        {
            var srv = AppRuntime.Service.Resolve<CYVIVO.WMS.Labels.PackingLabelExService>();
            var assignController = AppRuntime.Service.Resolve<PackingLabelAssignController>();
            var barcodeNoList = drs.Select(p => p[1].ToString()).Distinct().ToList();
            var packageNoList = drs.Select(p => p[0].ToString()).Distinct().ToList();
            noLabelList = srv.GetPackingLabels(barcodeNoList);
            if (dicAssign == null)
                dicAssign = new Dictionary<string, List<PackingLabelAssign>>();
            // One assignment query covers both children and parents. CheckSn uses the child
            // records, and the parent check below uses the parent records.
            var listNos = barcodeNoList.Union(packageNoList).ToList();
            var assigns = assignController.GetPackingLabelAssigns(listNos);
            var isEnableMix = AppRuntime.Service.Resolve<IFPackingLabelController>().GetMixConfig();
            packageNoList.ForEach(p =>
            {
                #region 序列号相同
                // Serials gathered from different children of one parent must share one storage
                // location (ids above zero) and one LPN ("*" and empty ignored). CheckNo sees only
                // one child at a time and cannot catch this. Here the location check covers all
                // serials, not only SpecificSn ones.
                if (dicPkgLabelSn.ContainsKey(p))
                {
                    var snList = dicPkgLabelSn[p].ToList();
                    if (snList.Where(t => t.StorageLocationId > 0).Select(t => (Double)t.StorageLocationId.Value).Distinct().Count() > 1)
                    {
                        drs.Where(q => q[0].ToString() == p).ForEach(d =>
                        {
                            AppendErrorMsg(d, ImportDataHandle.MessageColumnName, StringExtension.L10N("最下级序列号存在不同的库位;"));
                        });
                    }
                    else if (snList.Where(t => t.Lpn != "*" && !string.IsNullOrEmpty(t.Lpn)).Select(t => t.Lpn).Distinct().Count() > 1)
                    {
                        drs.Where(q => q[0].ToString() == p).ForEach(d =>
                        {
                            AppendErrorMsg(d, ImportDataHandle.MessageColumnName, StringExtension.L10N("最下级序列号存在不同的Lpn;"));
                        });
                    }
                }




                // Filtering by key yields at most one cache entry, which is the parent's merged
                // item list.
                var itemIds = dicPkgItem.Where(q => q.Key == p).SelectMany(q => q.Value).ToList().Distinct().ToList();
                // Taken as a whole, the condition flags rows when the parent's items differ in
                // IsSerialNumber or in SerialModel.
                if (itemIds.Count > 1 && itemIds.Select(f => f.IsSerialNumber).Distinct().Count() > 1 || itemIds.Select(f => f.SerialModel).Distinct().Count() > 1)
                {
                    drs.Where(q => q[0].ToString() == p).ForEach(d =>
                    {
                        AppendErrorMsg(d, ImportDataHandle.MessageColumnName, StringExtension.L10nFormat("混包物料的序列号管理模式要一致", p));
                    });
                }
                #endregion
                #region 混物料配置控制
                // With mixing disabled, a parent fails if any child label is already a mixed pack
                // or the children carry more than one item. Its serials must also share one
                // project number, and here "*" and empty values count as values too.
                if (!isEnableMix)
                {
                    var lables = drs.Where(q => q[0].ToString() == p).Select(q => q[1].ToString()).ToList();
                    var labels = noLabelList.Where(t => lables.Contains(t.No)).ToList();
                    if (labels.Any(q => q.IsMixPacking))
                    {
                        drs.Where(q => q[0].ToString() == p).ForEach(d =>
                        {
                            AppendErrorMsg(d, ImportDataHandle.MessageColumnName, StringExtension.L10N("不允许混物料包装;"));
                        });
                    }
                    else
                    {
                        // Anonymous types compare by value in Distinct, so this counts distinct
                        // ItemIds. Example: children with items 10 and 20 give 2, which is an
                        // error.
                        var groups = labels.Select(t => new { ItemId = t.ItemId }).Distinct().Count();
                        if (groups > 1)
                        {
                            drs.Where(q => q[0].ToString() == p).ForEach(d =>
                            {
                                AppendErrorMsg(d, ImportDataHandle.MessageColumnName, StringExtension.L10N("不允许混物料包装;"));
                            });
                        }

                        if (dicPkgLabelSn.ContainsKey(p))
                        {
                            var snList = dicPkgLabelSn[p].ToList();
                            if (snList.Select(t => t.ProjectNo).Distinct().Count() > 1)
                            {
                                drs.Where(q => q[0].ToString() == p).ForEach(d =>
                                {
                                    AppendErrorMsg(d, ImportDataHandle.MessageColumnName, StringExtension.L10N("最下级序列号存在不同的项目号;"));
                                });
                            }
                        }
                    }
                }
                #endregion
                #region 分配状态一致
                // A parent that already has an assignment record of its own cannot take new
                // children in this import.
                if (assigns.Any(a => a.PackageNo == p))
                {
                    drs.Where(q => q[0].ToString() == p).ForEach(d =>
                    {
                        AppendErrorMsg(d, ImportDataHandle.MessageColumnName, StringExtension.L10nFormat("上级条码[{0}]已分配;", p));
                    });
                }
                #endregion
            });

            //子码通过All获取已经存在的分配信息
            CheckSn(drs, assigns, barcodeNoList, packageNoList);
            return drs;
        }

        /// <summary>
        /// Checks that children of one parent agree on assignment, then flags barcodes already
        /// bound to LPNs in the pile table, and finally calls the VaildLabels hook.
        /// </summary>
        private void CheckSn(DataRow[] drs, EntityList<PackingLabelAssign> assigns, List<string> noList, List<string> packageNolist)
        {
            // An assignment's PackageNo holds the label number, so this lists the barcodes that
            // are already assigned.
            var assignNos = assigns.Where(p => noList.Contains(p.PackageNo)).Select(p => p.PackageNo).ToList();

            if (assignNos.Any())
            {
                // Parents with at least one assigned child among the rows.
                var packageNo = drs.Where(p => assignNos.Contains(p[1])).Select(p => (string)p[0]).Distinct().ToList();
                //相同的下级码 上级码不能不同
                packageNo.ForEach(pkgNo =>
                {
                    var allNos = drs.Where(p => p[0].ToString() == pkgNo).Select(p => (string)p[1]).ToList();
                    // Example: parent P with C1 assigned and C2 not assigned flags both rows. A
                    // parent is accepted only when all of its children are assigned.
                    var result = allNos.Where(p => !assignNos.Contains(p));
                    if (result.Any())
                    {
                        drs.Where(q => allNos.Contains(q[1].ToString())).ForEach(d =>
                        {
                            AppendErrorMsg(d, ImportDataHandle.MessageColumnName, StringExtension.L10N("同一个包装下分配状态不一致;"));
                        });
                    }
                    else
                    {
                        // All children are assigned. Their records must form exactly one (OrderNo,
                        // PackageState) group before they are stored for the parent. Example: C1
                        // on order O1 and C2 on order O2 give two groups, which is an error.
                        if (!dicAssign.ContainsKey(pkgNo))
                        {
                            var groups = assigns.Where(p => allNos.Contains(p.PackageNo)).GroupBy(p => new { OrderNo = p.OrderNo, PackageState = p.PackageState }).Count();

                            if (groups == 1)
                            {
                                dicAssign.Add(pkgNo, assigns.Where(p => allNos.Contains(p.PackageNo)).ToList());
                            }
                            else
                            {
                                drs.Where(q => q[0].ToString() == pkgNo).ForEach(d =>
                                {
                                    AppendErrorMsg(d, ImportDataHandle.MessageColumnName, StringExtension.L10N("同一包装下分配状态、发运单号需一致;"));
                                });
                            }
                        }
                    }
                });


            }
            // Matches pile-table serials against both children and parents. A row whose two values
            // both match gets two messages.
            var pileSns = AppRuntime.Service.Resolve<PileController>().GetPileDtlSnsBySn(noList.Union(packageNolist).ToList());
            if (pileSns.Any())
            {
                drs.Where(q => pileSns.Contains(q[1].ToString())).ForEach(d =>
                {
                    AppendErrorMsg(d, ImportDataHandle.MessageColumnName, StringExtension.L10nFormat("[{0}]在垛表中已绑定LPN;", d[1].ToString()));
                });
                drs.Where(q => pileSns.Contains(q[0].ToString())).ForEach(d =>
                {
                    AppendErrorMsg(d, ImportDataHandle.MessageColumnName, StringExtension.L10nFormat("[{0}]在垛表中已绑定LPN;", d[0].ToString()));
                });
            }


            VaildLabels(noLabelList, drs);
        }
        #endregion

        #region 业务
        /// <summary>
        /// Entry point after row validation. It runs the batch checks, writes nothing if any row
        /// has a message, and otherwise applies all parents in one transaction.
        /// </summary>
        public void ProcessBusinessDataHandle(System.Data.DataRow[] drs)
        {
            drs = VaildData(drs);
            // This also stops on messages appended earlier by VaildNo and CheckNo, not only those
            // added by VaildData.
            if (drs.Any(p => !string.IsNullOrEmpty(p[ImportDataHandle.MessageColumnName].ToString()))) return;
            var dataRows = drs.Select(g => new
            {
                PackageNo = g.Field<string>(ColIndex("上级条码")),
                No = g.Field<string>(ColIndex("条码")),
                Row = g
            });

            var srv = AppRuntime.Service.Resolve<CYVIVO.WMS.Labels.PackingLabelExService>();
            var assignController = AppRuntime.Service.Resolve<PackingLabelAssignController>();

            // Every update below shares this scope. If a step throws before Complete, the scope is
            // disposed without being completed.
            using (CYVIVO.Data.Transaction.SingleTransactionScope scope = CYVIVO.Data.DbAccesserFactory.TransactionScope("WMS"))
            {
                var parNos = new List<string>();
                dataRows.GroupBy(p => p.PackageNo).ForEach(p =>
                {
                    // The parent label cached by VaildNo supplies the Id used below as the
                    // children's root.
                    dicPackageNo.TryGetValue(p.Key, out var parentLabel);
                    var labelNos = p.Select(a => a.No).ToList();

                    // Ids come from the child labels VaildData loaded, matched by barcode.
                    var ids = noLabelList.Where(a => labelNos.Contains(a.No)).Select(a => a.Id).ToList();
                    // Sets each child's PackageNo to the parent barcode under
                    // OperateType.AddPackage, then passes the parent's Id as the root for the same
                    // children.
                    srv.UpdatePackingLabels(ids, e => { e.Set(a => a.PackageNo, p.Key); }, OperateType.AddPackage);
                    srv.UpdatePackingLabelByRootId(ids, parentLabel.Id);
                    parNos.Add(p.Key);
                });


                // Runs once all parents are linked, with the list of parent barcodes.
                CYVIVO.WMS.Labels.UpdateMixLabelService.Instance.UpdatePackMix(parNos);

                // Each parent takes OrderNo, EntityType, PackageState and LastState from its first
                // child record. CheckSn made sure all of them share OrderNo and PackageState. The
                // parent records are created, then every child record stored in dicAssign is
                // deleted.
                if (dicAssign.Any())
                {
                    var datas = new List<PackAssignData>();
                    dicAssign.ForEach(p =>
                    {
                        var obj = p.Value.FirstOrDefault();

                        var assignData = new PackAssignData();
                        assignData.PackageNo = p.Key;
                        assignData.OrderNo = obj.OrderNo;
                        assignData.EntityType = obj.EntityType;
                        assignData.State = obj.PackageState;
                        assignData.LastState = obj.LastState;
                        datas.Add(assignData);
                    });
                    assignController.CreatePackingAssign(datas, TransType.BindingCreated);
                    //删除下级码的分配信息
                    assignController.DeletePackingAssign(dicAssign.SelectMany(p => p.Value).ToList(), TransType.BindingDelete);
                }

                // Commits the label updates and the assignment changes together.
                scope.Complete();
            }
        }

        #endregion

        #region private

        /// <summary>
        /// Returns the position in columnNameList, or -1 for a name that is not in it.
        /// </summary>
        private int ColIndex(string columnName)
        {
            return columnNameList.IndexOf(columnName);
        }

        /// <summary>
        /// Concatenates onto any existing message, so one row collects every error it hits. Most
        /// messages end with ";" to keep them apart.
        /// </summary>
        public void AppendErrorMsg(DataRow row, string columnName, string errorMsg)
        {
            row[columnName] = row[columnName]?.ToString() + errorMsg;
        }
        #endregion

    }
}
