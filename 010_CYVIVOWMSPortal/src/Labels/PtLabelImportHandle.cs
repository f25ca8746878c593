/*
 * Imports rows that bind a child label (column 1) to a parent label (column 0) and, once every row
 * passes, writes the parent number into each child's PackageNo. CreaetColumnValid registers
 * VaildNo as the per-row validator for the child column. As VaildNo runs over the rows it fills
 * the dicNo and dicPackageNo caches and the list of checked ASN detail ids, so one instance should
 * serve the whole import. ProcessBusinessDataHandle then runs set-level checks over all rows in
 * VaildData and VaildNoLabelListData: quantity totals per parent and, for serial-managed items,
 * serial state and location consistency. Each check reports by appending text to the row's message
 * column rather than by returning false. The update runs only when no row carries any message.
 */
using CYVIVO.Common.ImportHelper;
using CYVIVO.Domain;
using CYVIVO.Packages;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Resources;
using CYVIVO.Services;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Receipt;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System;

namespace CYVIVO.WMS.Portal.Labels
{
    /// <summary>
    /// The attribute sets a transient lifestyle and names this class as the fallback type for the
    /// service.
    /// </summary>
    [Service(FallbackType = typeof(PtLabelImportHandle),
    ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class PtLabelImportHandle : IDisposable, IBusinessImport
    {
        //上级条码与条码组合的缓存集合，用于判断重复行
        Dictionary<string, string> dicNo;
        //父条码对象的缓存集合
        Dictionary<string, PackingLabelEx> dicPackageNo;

        /// <summary>
        /// 列名的集合
        /// </summary>
        List<string> columnNameList = new List<string>() {
            "上级条码",
            "条码"
        };

        /// <summary>
        /// 列名的集合
        /// </summary>
        public List<string> ColumnNameList { get => columnNameList; set => columnNameList = value; }

        /// <summary>
        /// ASN明细ID的集合
        /// </summary>
        private List<double> AsnDtlId { get; } = new List<double>() { };

        /// <summary>
        /// 条码验证的集合
        /// </summary>
        public System.Collections.Generic.Dictionary<string, ValidColumn> ColumnValidList
        { get; set; }
        /// <summary>
        /// 创建条码验证的接口
        /// </summary>
        /// <returns></returns>
        public IBusinessImport CreaetColumnValid()
        {
            // The dictionary is rebuilt on every call, so calling this again replaces earlier
            // rules rather than adding duplicate keys. The keys come from columnNameList, so they
            // follow the list if ColumnNameList is reassigned first.
            ColumnValidList = new Dictionary<string, ValidColumn>();
            // Plain required string rule for the parent column. Only the child column gets the
            // custom VaildNo check, which also reads the parent value from the same row.
            ColumnValidList.Add(columnNameList[0],
                new ValidColumn(ImportDataType.StringType, true, true));
            //新增 VaildNo验证
            ColumnValidList.Add(columnNameList[1],
                new ValidColumn(ImportDataType.RegexType, true, VaildNo, true));
            // Returns itself so the caller can chain the configured handler.
            return this;
        }


        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // Both caches are rebuilt lazily in VaildNo, so a disposed instance can still
            // validate. AsnDtlId is not cleared here.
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
        /// 验证导入的数据
        /// </summary>
        /// <returns></returns>
        private bool VaildNo(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;
            // Lazy creation lets VaildNo work whether or not CreaetColumnValid or Dispose ran
            // before it.
            if (dicNo == null)
            {
                dicNo = new Dictionary<string, string>();
            }

            if (dicPackageNo == null)
            {
                dicPackageNo = new System.Collections.Generic.Dictionary<string, PackingLabelEx>();
            }

            // 1 条码为空不做验证
            // 自定义验证超类无返回值，重写了新的自定义验证
            var packageNo = dr[ColIndex(columnNameList[0])].ToString();
            // The parent value is read from the row by the index of its name in columnNameList.
            // This relies on the DataRow columns being in the same order as that list.
            var no = obj.ToString();
            // The duplicate key is the trimmed parent and child numbers joined, for example "P01"
            // and "C07" give "P01C07".
            var packageNoandNo = packageNo.Trim() + no.Trim();
            // A row missing either value passes this check with no message; the required-field
            // rules registered in CreaetColumnValid are meant to report it.
            if (packageNo.IsNullOrEmpty() || no.IsNullOrEmpty())
            {
                return true;
            }

            // 没有重复的数据
            if (dicNo.ContainsKey(packageNoandNo))
            {
                // Only rows that passed every check are in dicNo (see the end of this method), so
                // a duplicate is flagged only when it follows an accepted row.
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, "不能存在完全重复的两行为:{0}，{1}数据;".L10nFormat(
                    packageNo, no
                    ));
                // Like every branch here it returns true; failure is shown only through the
                // appended message.
                return true;
            }

            // The service is resolved once per row and used for the child, parent and child-count
            // lookups below.
            var db = AppRuntime.Service.Resolve<PackingLabelExService>();
            //条码不能为报废的标签 
            var label = db.GetPackingLabel(no, false);
            // The false argument is passed to both label lookups here. A null result is reported
            // as missing or scrapped.
            if (label == null)
            {
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, "条码[{0}]不存在或已报废;".L10nFormat(no));
                return true;
            }

            // 条码是混合标签不能绑定入上级条码中;
            if (!label.ItemId.HasValue)
            {
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, "条码[{0}]是混包标签不能导入;".L10nFormat(no));
                return true;
            }

            // Each ASN detail is loaded at most once per instance. Its id is recorded only after
            // it is found in New state, so a detail that failed is loaded again for every row that
            // refers to it.
            if (label.AsnNo.IsNotEmpty() && label.SourceId > 0 && !AsnDtlId.Contains(label.SourceId.Value))
            {
                //是否存在ASN明细，如果有，明细是否为保存状态;
                var asnDtl = RF.GetById<AsnDetail>(label.SourceId.Value);
                // The label's SourceId is used as the AsnDetail id; any state other than New
                // blocks the binding.
                if (asnDtl.AsnState != AsnState.New)
                {
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, "标签有ASN明细，但明细不是保存状态！".L10N());
                    return true;
                }
                AsnDtlId.Add(label.SourceId.Value);
            }

            // 上级条码数据是否存在
            if (!dicPackageNo.ContainsKey(packageNo))
            {
                // Each distinct parent is queried until it passes. A parent that fails is not
                // cached, so it is looked up and reported again on every row that names it.
                var labelPackageNo = db.GetPackingLabel(packageNo, false);
                if (labelPackageNo == null)
                {
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, "上级条码:{0}存在报废的条码;".L10nFormat(packageNo));
                    return true;
                }

                // 上级条码是混合标签不能绑定入上级条码中;
                if (!labelPackageNo.ItemId.HasValue)
                {
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, "条码[{0}]是混包标签不能导入;".L10nFormat(packageNo));
                    return true;
                }

                //  该条码需要维护子条码的明细（指定外箱时验证子条码） 
                ValidPcbDtls(label, labelPackageNo, messageTip, dr);

                // The parent is cached only after the lookup, mixed-label and hook checks. The
                // hook returns nothing and messageTip is passed by value, so the hook can only
                // report through AppendErrorMsg.
                dicPackageNo.Add(packageNo, labelPackageNo);
            }

            //上级条码是否有序列号子条码
            if (dicPackageNo.Count > 0 && label != null && dicPackageNo.ContainsKey(packageNo))
            {
                // 是序列号的标签不能作为上级条码
                if (dicPackageNo[packageNo].IsSequence)
                {
                    // Once the block above has run, the parent is always in the cache, so the
                    // parent-level and match checks below run for every row that reaches this
                    // point.
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, ":{0}标记为序列号的标签不能作为上级条码;".L10nFormat(packageNo));
                    return true;
                }

                // 物料扩展属性和上级条码不一致
                if (dicPackageNo[packageNo].ItemId != label.ItemId || dicPackageNo[packageNo].Lot != label.Lot || dicPackageNo[packageNo].ItemExtProp != label.ItemExtProp)
                {
                    // Item, lot and extended property must match the parent exactly; a null and an
                    // empty lot count as different.
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, "物料、批次或物料扩展属性与上级条码不一致;".L10N());
                    return true;
                }

                // 12个批次属性单号与当前不一致
                if (((dicPackageNo[packageNo].Lot == "" && dicPackageNo[packageNo].ProductionDate != label.ProductionDate) ||
                      dicPackageNo[packageNo].InvalidDate != label.InvalidDate ||
                      dicPackageNo[packageNo].CollectTime != label.CollectTime ||
                      dicPackageNo[packageNo].ProductBatch != label.ProductBatch ||
                      dicPackageNo[packageNo].LotAtt05 != label.LotAtt05 ||
                      dicPackageNo[packageNo].LotAtt06 != label.LotAtt06 ||
                      dicPackageNo[packageNo].LotAtt07 != label.LotAtt07 ||
                      dicPackageNo[packageNo].LotAtt08 != label.LotAtt08 ||
                      dicPackageNo[packageNo].LotAtt09 != label.LotAtt09 ||
                      dicPackageNo[packageNo].LotAtt10 != label.LotAtt10 ||
                      dicPackageNo[packageNo].LotAtt11 != label.LotAtt11 || dicPackageNo[packageNo].LotAtt12 != label.LotAtt12))
                {
                    // ProductionDate is compared only when the parent's lot is the empty string.
                    // The other eleven attributes are always compared.
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, "12个批次属性的值与上级条码不完全一致;".L10N());
                    return true;
                }

                // 上级条码存在，验证上级条码是否有子条码
                var sonNo = db.CheckHasSonCount(packageNo);
                // This check appends its message but does not return, so the later checks still
                // run and the row can still be added to dicNo.
                if (sonNo > 0)
                {
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, "上级条码:{0}存在下级条码;".L10nFormat(packageNo));
                }

                //条码已经绑定上级条码
                if (!label.PackageNo.IsNullOrEmpty())
                {
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, ":{0}存在上级条码;".L10nFormat(no));
                    return true;
                }

                //父条码和子条码的明细是否相同
                if (label.ItemPackageRuleId != dicPackageNo[packageNo].ItemPackageRuleId)
                {
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, "和上级条码的物料包装规则必须相同;".L10nFormat(packageNo, no));
                    return true;
                }

                // 该条码无明细（条码等级不同）
                var packageController = AppRuntime.Service.Resolve<PackageController>();
                // Both labels need ItemPackageRuleId and PackingTypeId here, because .Value on a
                // null nullable throws InvalidOperationException.
                var sonItem = packageController.GetItemPackageRuleDetailData(label.ItemPackageRuleId.Value, label.PackingTypeId.Value);
                var parItem = packageController.GetItemPackageRuleDetail(dicPackageNo[packageNo].ItemPackageRuleId.Value, dicPackageNo[packageNo].PackingTypeId.Value);
                // The two services return different lookups. Matching ids mean the child's packing
                // type sits one level below the parent's in the same package rule.
                if (sonItem.Id != parItem.Id)
                {
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, ":{0}和上级条码:{1}不是相邻的两个包装层级;".L10nFormat(no, packageNo));
                    return true;
                }

                // Only now is the pair recorded, so later rows with the same parent and child are
                // flagged as duplicates.
                dicNo.Add(packageNoandNo, no);
            }

            return true;
        }

        /// <summary>
        /// overrides
        /// </summary>
        public virtual void ValidPcbDtls(PackingLabelEx packingLabel, PackingLabelEx packageNoLabel, string messageTip, DataRow dr)
        {
        }

        /// <summary>
        /// 导入的时候验证导入的数据
        /// </summary>
        /// <param name="drs"></param>
        /// <returns></returns>
        private DataRow[] VaildData(DataRow[] drs)
        {
            var packingLabelService = AppRuntime.Service.Resolve<PackingLabelExService>();
            var packingLabelSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();

            // 2.验证汇总数量
            var packageList = drs.Select(p => p[1].ToString()).Distinct().ToList();
            // Column 0 holds the parent numbers and column 1 the children, so despite the variable
            // names packageDbList holds the parent labels and noDbList the child labels.
            var noList = drs.Select(p => p[0].ToString()).Distinct().ToList();
            var packageDbList = packingLabelService.GetLabelBaseDatas(noList, false);
            var noDbList = packingLabelService.GetLabelBaseDatas(packageList, false);
            Dictionary<double, ItemStockData> dicItemStock = new Dictionary<double, ItemStockData>();
            // Runs once per distinct parent; tNoList holds the children listed under that parent
            // in this import.
            foreach (var item in noList)
            {
                var tNoList = drs.Where(q => q[0].ToString() == item).Select(q => q[1].ToString()).ToList();
                // A parent's quantity must equal the total of its listed children. Example: parent
                // 10 with children 4 and 6 passes; children 4 and 5 give 9, and every row of that
                // parent is flagged.
                if (packageDbList.Where(c => c.No == item).Sum(s => s.Qty) != noDbList.Where(n => tNoList.Contains(n.No)).Sum(s => s.Qty))
                {
                    drs.Where(q => q[0].ToString() == item).ForEach(d =>
                    {
                        AppendErrorMsg(d, ImportDataHandle.MessageColumnName, "上级条码汇总的数量与对应的条码汇总的数量不相等;".L10N());
                    });
                }

                //序列号验证只验证序列号，非序列号和序列号不能混放
                var label = packingLabelService.GetPackingLabel(item, false);
                // Parents with no label or no item skip the serial checks but keep any quantity
                // error already appended.
                if (label == null || !label.ItemId.HasValue)
                {
                    continue;
                }

                var itemExt = AppRuntime.Service.Resolve<WMS.Common.ItemExtController>();
                var itemStock = itemExt.GetItemStockData(label.ItemId.Value);
                // The stock settings are fetched on every pass but stored only the first time for
                // each item, so the dictionary can be passed on to VaildNoLabelListData.
                if (!dicItemStock.ContainsKey(label.ItemId.Value) && itemStock != null)
                {
                    dicItemStock.Add(label.ItemId.Value, itemStock);
                }

                // The serial checks apply only to items that are serial-managed with the
                // OuterNumber model.
                if (dicItemStock.Count > 0 && dicItemStock[label.ItemId.Value] != null && dicItemStock[label.ItemId.Value].IsSerialNumber == true && dicItemStock[label.ItemId.Value].SerialModel == SerialModel.OuterNumber)
                {
                    // The first child listed under this parent is the reference; any listed child
                    // whose IsSequence differs from it flags all rows of the parent.
                    var tNo = drs.Where(q => q[0].ToString() == item).Select(q => q[1].ToString()).FirstOrDefault();
                    var tlabel = packingLabelService.GetPackingLabel(tNo, false);
                    if (tlabel != null)
                    {
                        if (noDbList.Where(n => tNoList.Contains(n.No)).Any(c => c.IsSequence != tlabel.IsSequence))
                        {
                            drs.Where(q => q[0].ToString() == item).ForEach(d =>
                            {
                                AppendErrorMsg(d, ImportDataHandle.MessageColumnName, "非序列号和序列号不能混放;".L10N());
                            });
                        }
                    }

                    // Each continue below skips only the remaining serial checks for this parent;
                    // the loop goes on with the next parent.
                    var labelSnList = packingLabelSnService.GetLabelSnLocationDatas(tNoList, null);
                    if (!labelSnList.Any())
                    {
                        continue;
                    }

                    // The first serial in Inbound or Distribute state is the reference. If none
                    // are in those states, no state or location error is raised.
                    var labelSn = labelSnList.FirstOrDefault(s => s.SNState == SNState.Inbound || s.SNState == SNState.Distribute);
                    if (labelSn == null)
                    {
                        continue;
                    }

                    // Any serial outside Inbound or Distribute flags all rows of this parent.
                    if (labelSnList.Any(c => c.SNState != SNState.Inbound && c.SNState != SNState.Distribute))
                    {
                        drs.Where(q => q[0].ToString() == item).ForEach(d =>
                        {
                            AppendErrorMsg(d, ImportDataHandle.MessageColumnName, "序列号状态不是入库或分配;".L10N());
                        });
                    }

                    // Every serial must share the reference's warehouse, storage location and LPN.
                    if (labelSnList.Any(c => c.WarehouseId != labelSn.WarehouseId || c.StorageLocationId != labelSn.StorageLocationId || c.Lpn != labelSn.Lpn))
                    {
                        drs.Where(q => q[0].ToString() == item).ForEach(d =>
                        {
                            AppendErrorMsg(d, ImportDataHandle.MessageColumnName, "序列号的仓库或库位或LPN不一致;".L10N());
                        });
                    }
                }
            }

            // The child labels and the item cache filled above are passed on for the lowest-level
            // serial checks.
            VaildNoLabelListData(noDbList, dicItemStock, drs);
            return drs;
        }

        /// <summary>
        /// 验证条码下最底层标签的序列号
        /// </summary>
        /// <param name="noLabelList">条码的集合</param>
        /// <param name="dicItemStock">物料库存属性的缓存字典</param>
        /// <param name="drs"></param>
        private void VaildNoLabelListData(List<LabelBaseData> noLabelList, Dictionary<double, ItemStockData> dicItemStock, DataRow[] drs)
        {
            var packingLabelSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();
            var packingLabelService = AppRuntime.Service.Resolve<PackingLabelExService>();
            // Runs once per child label found in the database, so a child listed under several
            // parents is checked once.
            foreach (var item in noLabelList)
            {
                if (!item.ItemId.HasValue)
                {
                    continue;
                }

                var itemExt = AppRuntime.Service.Resolve<WMS.Common.ItemExtController>();
                var itemStock = itemExt.GetItemStockData(item.ItemId.Value);
                if (!dicItemStock.ContainsKey(item.ItemId.Value) && itemStock != null)
                {
                    dicItemStock.Add(item.ItemId.Value, itemStock);
                }

                if (dicItemStock.Count > 0 && dicItemStock[item.ItemId.Value] != null && dicItemStock[item.ItemId.Value].IsSerialNumber == true && dicItemStock[item.ItemId.Value].SerialModel == SerialModel.OuterNumber)
                {
                    // The lowest-level labels under this child are collected by number, then
                    // loaded both as label data and as serial location data.
                    var snNoLabelList = packingLabelService.GetLowestLabelBaseDataExts(item.No).Select(c => c.No).Distinct().ToList();
                    var snLabelList = packingLabelService.GetLabelBaseDataExts(snNoLabelList.Distinct().ToList(), false);
                    var labelSnList = packingLabelSnService.GetLabelSnLocationDatas(snNoLabelList.Distinct().ToList(), null);
                    if (!labelSnList.Any())
                    {
                        continue;
                    }

                    var labelSn = labelSnList.FirstOrDefault(s => s.SNState == SNState.Inbound || s.SNState == SNState.Distribute);
                    if (labelSn == null)
                    {
                        continue;
                    }

                    // The reference serial's own label sets which packing type the IsSequence
                    // comparison uses.
                    var snlabel = snLabelList.FirstOrDefault(s => s.Id == labelSn.PackingLabelId);
                    if (snlabel == null)
                    {
                        continue;
                    }

                    // Only lowest-level labels of the reference's packing type are compared, so
                    // labels of other packing types do not raise the mixing error.
                    if (snLabelList.Where(c => c.PackingTypeId == snlabel.PackingTypeId).Any(c => c.IsSequence != snlabel.IsSequence))
                    {
                        drs.Where(q => q[0].ToString() == item.No).ForEach(d =>
                        {
                            AppendErrorMsg(d, ImportDataHandle.MessageColumnName, "非序列号和序列号不能混放;".L10N());
                        });
                    }

                    // Same state and location rules as in VaildData, applied to the serials under
                    // the child rather than to the listed children.
                    if (labelSnList.Any(c => c.SNState != SNState.Inbound && c.SNState != SNState.Distribute))
                    {
                        drs.Where(q => q[0].ToString() == item.No).ForEach(d =>
                              {
                                  AppendErrorMsg(d, ImportDataHandle.MessageColumnName, "序列号状态不是入库或分配;".L10N());
                              });
                    }

                    if (labelSnList.Any(c => c.WarehouseId != labelSn.WarehouseId || c.StorageLocationId != labelSn.StorageLocationId || c.Lpn != labelSn.Lpn))
                    {
                        drs.Where(q => q[0].ToString() == item.No).ForEach(d =>
                        {
                            AppendErrorMsg(d, ImportDataHandle.MessageColumnName, "序列号的仓库或库位或LPN不一致;".L10N());
                        });
                    }
                }
            }
        }

        /// <summary>
        /// 导入后处理数据
        /// </summary>
        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            // The same array is returned with messages appended to its rows.
            drs = VaildData(drs);
            // The update runs only for a fully clean import: one message on any row, from VaildNo
            // or from the set checks, stops every binding.
            if (drs.Any(p => !string.IsNullOrEmpty(p[ImportDataHandle.MessageColumnName].ToString())))
            {
                return;
            }

            // The column names are looked up in columnNameList, so these two literals must stay in
            // that list or ColIndex returns -1. Field<string> yields null for a DBNull cell.
            var dicPackageNoandNo = drs.Select(g => new
            {
                PackageNo = g.Field<string>(ColIndex("上级条码")),
                No = g.Field<string>(ColIndex("条码")),
                Row = g,
            });

            // One bulk update runs per distinct parent, covering all children listed under it.
            dicPackageNoandNo.GroupBy(p => p.PackageNo).ForEach(p =>
            {
                var noList = p.Select(a => a.No).ToList();
                var packingLabelService = AppRuntime.Service.Resolve<PackingLabelExService>();
                packingLabelService.UpdatePackingLabels(noList, e =>
                {
                    // The group key is the parent number from the row, so each child's PackageNo
                    // becomes that parent.
                    e.Set(a => a.PackageNo, p.Key);
                });
            });
        }

        private int ColIndex(string columnName)
        {
            // Returns -1 for a name not in columnNameList. The result is used directly as a
            // DataRow column position.
            return columnNameList.IndexOf(columnName);
        }

        /// <summary>
        /// 自定义追加错误
        /// </summary>
        /// <param name="row">导入数据行</param>
        /// <param name="columnName">列名</param>
        /// <param name="errorMsg">错误信息</param>
        public void AppendErrorMsg(DataRow row, string columnName, string errorMsg)
        {
            // Messages accumulate rather than overwrite. Each message ends with ";", so a row that
            // fails two checks shows both in order. A DBNull cell converts to the empty string, so
            // the first message stands alone.
            row[columnName] = row[columnName]?.ToString() + errorMsg;
        }
    }
}
