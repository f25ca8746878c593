/*
 * Imports rows of a data table as detail lines of an existing ASN (advance shipping notice), with
 * errors written into each row's message column instead of stopping the import.
 * PreBusinessDataHandle first caches the items named in the first column of every row. The
 * per-column validators from CreaetColumnValid then check each cell, and the item-code validator
 * also caches the parent ASN by id. ProcessBusinessDataHandle then takes one group of rows for a
 * single ASN and bulk-loads stock strategies, property values, batch programs, package rules and
 * existing lots. It builds one AsnDetail per accepted row through SetValue, SetAsnDetail,
 * CheckItemPackRule and SetLotData, and saves the ASN once at the end.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Common.ImportHelper;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.Items.ProductBoms.Models;
using CYVIVO.Packages;
using CYVIVO.WMS.Common;
using CYVIVO.Services;
using CYVIVO.Warehouses;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Commom;

using CYVIVO.WMS.Inspections;


namespace CYVIVO.WMS.Receipt.ImportHandles
{
    /// <summary>
    /// Registered as transient, so each import gets its own instance. The two dictionary caches
    /// live only as long as that instance, and Dispose empties them.
    /// </summary>
    [Service(FallbackType = typeof (AsnDetailImportHandle), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class AsnDetailImportHandle : IDisposable, IBusinessImportExt
    {
        /// <summary>
        /// 物料信息缓存
        /// </summary>
        private Dictionary<string, Item> dicItem;

        /// <summary>
        /// ASN单信息缓存
        /// </summary>
        private Dictionary<double, Asn> dicAsn;

        /// <summary>
        /// Column order matters. PreBusinessDataHandle reads the item code from position 0,
        /// ColIndex maps names to positions for the projection in ProcessBusinessDataHandle, and
        /// CheckLotAttr reads batch attributes at position 5 + i. With i starting at 1, the first
        /// batch rule checks position 6, which is "生产日期".
        /// </summary>
        private List<string> columnNameList = new List<string>() { "物料编码", "物料扩展属性", "预期数量(主)", "实到数量(主)", "相关订单号", "物料批次号", "生产日期", "失效日期",
        "生产批次","批次属性05","批次属性06","批次属性07","批次属性08","批次属性09","批次属性10","批次属性11","批次属性12"};
        /// <summary>
        /// 列字段信息
        /// </summary>
        public List<string> ColumnNameList
        {
            get
            {
                return columnNameList;
            }
            set
            {
                // Replacing the list changes the keys CreaetColumnValid registers and the indexes
                // ColIndex returns. SetValue, SetAsnDetail and CheckLotAttr still read rows by
                // fixed names or positions.
                columnNameList = value;
            }
        }

        /// <summary>
        /// 列有效验证信息，用户初始化验证信息，以及验证委托
        /// </summary>
        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }
        /// <summary>
        /// 创建列验证规则
        /// </summary>
        /// <returns></returns>
        public IBusinessImport CreaetColumnValid()
        {
            // Rebuilt on every call. Keys are taken by position, so the list needs at least 17
            // distinct names, because Dictionary.Add throws on a duplicate key.
            ColumnValidList = new Dictionary<string, ValidColumn>();
            // The item-code column is the only required string column, and its validator also
            // fills the ASN cache that ProcessBusinessDataHandle reads later.
            ColumnValidList.Add(columnNameList[0], new ValidColumn(ImportDataType.VString, true, VaildItem));
            ColumnValidList.Add(columnNameList[1], new ValidColumn(ImportDataType.VString, false, VaildItemExtPropName));
            // Expected and actual quantity share the same numeric check. Only the expected
            // quantity is flagged as required.
            ColumnValidList.Add(columnNameList[2], new ValidColumn(ImportDataType.VDecimal, true, VaildQty));
            ColumnValidList.Add(columnNameList[3], new ValidColumn(ImportDataType.VDecimal, false, VaildQty));
            ColumnValidList.Add(columnNameList[4], new ValidColumn(ImportDataType.VString, false));
            ColumnValidList.Add(columnNameList[5], new ValidColumn(ImportDataType.VString, false));
            ColumnValidList.Add(columnNameList[6], new ValidColumn(ImportDataType.VDateTime, false, VaildProductDate));
            ColumnValidList.Add(columnNameList[7], new ValidColumn(ImportDataType.VDateTime, false, VaildDiseffectDate));
            ColumnValidList.Add(columnNameList[8], new ValidColumn(ImportDataType.VText, false));
            ColumnValidList.Add(columnNameList[9], new ValidColumn(ImportDataType.VDecimal, false));
            ColumnValidList.Add(columnNameList[10], new ValidColumn(ImportDataType.VDecimal, false));
            ColumnValidList.Add(columnNameList[11], new ValidColumn(ImportDataType.VText, false));
            ColumnValidList.Add(columnNameList[12], new ValidColumn(ImportDataType.VText, false));
            ColumnValidList.Add(columnNameList[13], new ValidColumn(ImportDataType.VText, false));
            ColumnValidList.Add(columnNameList[14], new ValidColumn(ImportDataType.VText, false));
            // Batch attributes 11 and 12 are validated as dates. SetLotData later converts only
            // attribute 12 to a DateTime and copies attribute 11 as text.
            ColumnValidList.Add(columnNameList[15], new ValidColumn(ImportDataType.VDateTime, false, VaildLotAtt11));
            ColumnValidList.Add(columnNameList[16], new ValidColumn(ImportDataType.VDateTime, false, VaildLotAtt12));

            // Returns the handler itself so the caller can chain the call.
            return this;
        }

        public void Dispose()
        {
            // Both caches are cleared and set to null. A later VaildItem call recreates them
            // empty, and ProcessBusinessDataHandle then falls back to loading the ASN directly.
            if (dicItem != null)
            {
                dicItem.Clear();
                dicItem = null;
            }

            if (dicAsn != null)
            {
                dicAsn.Clear();
                dicAsn = null;
            }
        }

        /// <summary>
        /// 验证物料扩展属性
        /// </summary>
        private bool VaildItemExtPropName(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;
            // Here true means a malformed segment was found, not that the value is valid.
            bool isvalid = false;

            if (obj != null && obj.ToString().IsNotEmpty())
            {
                // Each ';'-separated segment must split on ':' into exactly two parts. For
                // example, "颜色:红色;高度:1米" passes, while "颜色红色" yields one part and sets the flag. A
                // trailing ';' also leaves an empty segment of one part, which sets the flag too.
                obj.ToString().Split(';').ForEach(p =>
                {
                    string[] extist = p.Split(':');
                    if (!isvalid && extist.Length != 2)
                    {
                        isvalid = true;
                    }
                });
            }
            if (isvalid)
            {
                messageTip = "物料扩展属性格式不正确;正确格式如[颜色:红色;高度:1米]".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
            }
            // The result is true even after a format message is written, so a bad format shows up
            // only in the row's message column.
            return true;
        }

        /// <summary>
        /// 验证数量
        /// </summary>
        private bool VaildQty(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;
            // An empty cell passes. Otherwise the text must parse as a decimal, so "12.5" passes
            // and "abc" fails. Unlike the other validators, this one returns its message without
            // appending it to the row.
            string number = obj.ToString();
            if (number != "")
            {
                decimal d;
                var isNumber = decimal.TryParse(number, out d);
                if (isNumber == false)
                {
                    messageTip = "请输入正确的数字".L10N();
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 验证物料是否存在
        /// </summary>
        private bool VaildItem(object obj, out string messageTip, DataRow dr)
        {
            // Both caches are created lazily here. If PreBusinessDataHandle has not filled
            // dicItem, it starts empty and every item code is reported as missing.
            if (dicItem == null)
                dicItem = new Dictionary<string, Item>();
            if (dicAsn == null)
                dicAsn = new Dictionary<double, Asn>();
            string strAsnId = dr[ImportDataHandle.ParentId].ToString().Trim();
            double asnId = 0;
            // An unparsable parent id leaves asnId at 0, and that id is still looked up and
            // cached.
            double.TryParse(strAsnId, out asnId);
            if (!dicAsn.ContainsKey(asnId))
            {
                // Each ASN is fetched at most once per handler, with view properties eagerly
                // loaded, however many rows share it.
                Asn asn = RF.GetById<Asn>(asnId, new CYVIVO.Domain.EagerLoadOptions().LoadWithViewProperty());
                dicAsn.Add(asnId, asn);
            }

            messageTip = string.Empty;
            var code = obj.ToString();
            if (!code.IsNullOrEmpty())
            {
                // Existence is checked only against the items cached by PreBusinessDataHandle, not
                // against a fresh query.
                if (!dicItem.ContainsKey(code))
                {
                    messageTip = "物料编码:[{0}]不存在物料表中,请维护物料基础资料!".L10nFormat(code);
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    return false;
                }
            }
            else
            {
                messageTip = "物料编码不能为空!".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return false;
            }
            return true;
        }

        private bool VaildProductDate(object obj, out string messageTip, DataRow dr)
        {
            // Delegates to VaildDataFormat, which also appends the message to the row when the
            // value does not parse.
            messageTip = VaildDataFormat(obj, dr, "生产日期");
            if (messageTip.IsNotEmpty())
                return false;
            return true;
        }

        private bool VaildDiseffectDate(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;
            // An empty expiry date skips both the format check and the date-order check.
            if (obj.ToString().IsNotEmpty())
            {
                DateTime endDate;
                if (!DateTime.TryParse(obj.ToString(), out endDate))
                {
                    messageTip = "失效日期时间格式错误,格式要求(yyyy-MM-dd)!当前值[" + obj + "]。".L10N();
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                }
                DateTime startDate;
                // The order check runs only when the row's production date also parses. A
                // production date later than the expiry date adds a second message to the row.
                if (DateTime.TryParse(dr["生产日期"].ToString(), out startDate))
                {
                    if (startDate > endDate)
                    {
                        messageTip = "失效日期:[{0}]不能比生产日期:[{1}]小".L10N();
                        AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    }
                }
            }
            // Fails if either the format check or the order check produced a message.
            if (messageTip.IsNotEmpty())
                return false;
            return true;
        }

        private bool VaildLotAtt11(object obj, out string messageTip, DataRow dr)
        {
            messageTip = VaildDataFormat(obj, dr, "批次属性11");
            if (messageTip.IsNotEmpty())
                return false;
            return true;
        }

        private bool VaildLotAtt12(object obj, out string messageTip, DataRow dr)
        {
            messageTip = VaildDataFormat(obj, dr, "批次属性12");
            if (messageTip.IsNotEmpty())
                return false;
            return true;
        }

        private string VaildDataFormat(object obj, DataRow dr, string title)
        {
            DateTime sateDt;
            string result = string.Empty;
            // The value must parse as a DateTime. On success the result stays empty, which is how
            // the callers tell success from failure.
            if (!DateTime.TryParse(obj.ToString(), out sateDt))
            {
                result = title + "时间格式错误,格式要求(yyyy-MM-dd)!当前值[" + obj + "]。".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, result);
            }

            return result;
        }

        /// <summary>
        /// 业务数据按物料相关信息分组后的处理
        /// </summary>
        /// <param name="drs"></param>
        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            // Every row in drs is assumed to belong to the same ASN. The ASN id is taken from the
            // first row only.
            if (drs.Length == 0)
                return;
            //分组信息数据
            var detailInfos = drs.Select(g => new
            {
                ItemCode = g.Field<string>(ColIndex("物料编码")),
                ItemExtProp = g.Field<string>(ColIndex("物料扩展属性")),
                ExpectQty = g.Field<string>(ColIndex("预期数量(主)")),
                ActualQty = g.Field<string>(ColIndex("实到数量(主)")),
                LotCode = g.Field<string>(ColIndex("物料批次号")),
                OrderNo = g.Field<string>(ColIndex("相关订单号")),
                ProductDate = g.Field<string>(ColIndex("生产日期")),
                InvalidDate = g.Field<string>(ColIndex("失效日期")),
                LotAtt04 = g.Field<string>(ColIndex("生产批次")),
                LotAtt05 = g.Field<string>(ColIndex("批次属性05")),
                LotAtt06 = g.Field<string>(ColIndex("批次属性06")),
                LotAtt07 = g.Field<string>(ColIndex("批次属性07")),
                LotAtt08 = g.Field<string>(ColIndex("批次属性08")),
                LotAtt09 = g.Field<string>(ColIndex("批次属性09")),
                LotAtt10 = g.Field<string>(ColIndex("批次属性10")),
                LotAtt11 = g.Field<string>(ColIndex("批次属性11")),
                LotAtt12 = g.Field<string>(ColIndex("批次属性12")),
                DetailInfo = g
            });
            var strAsnId = drs[0][ImportDataHandle.ParentId].ToString().Trim();
            double asnId = 0;
            double.TryParse(strAsnId, out asnId);

            Asn asn = null;
            // With no cache, which happens when VaildItem never ran or after Dispose, the ASN is
            // loaded without the view-property options VaildItem uses.
            if (dicAsn == null)
            {
                asn = RF.GetById<Asn>(asnId);
            }
            else
            {
                dicAsn.TryGetValue(asnId, out asn);
            }

            // The staging location of the ASN's warehouse becomes the receiving location of every
            // detail created below.
            StorageLocation stageLoc = AppRuntime.Service.Resolve<WarehouseController>().GetStageStorageLocation(asn.WarehouseId);

            List<double> itemIds = new List<double>();
            // dicItem must already be filled by PreBusinessDataHandle, or this line throws. The
            // ids cover every item in the whole table, not just this group.
            if (dicItem.Any())
            {
                itemIds = dicItem.Select(p => p.Value.Id).Distinct().ToList();
            }

            //组件属性
            var itemPropInfos = AppRuntime.Service.Resolve<ItemController>().GetPropertyValueListByItemId(dicItem.Where(a => a.Value.EnableExtendProperty).Select(a => a.Value.Id).ToList());

            //物料库存策略
            var itemStockDatas = AppRuntime.Service.Resolve<ItemExtController>().GetSerialItemStockDatas(itemIds, new CYVIVO.Domain.EagerLoadOptions().LoadWithViewProperty());

            //物料批次规则
            var itemBtcPgrDetails = AppRuntime.Service.Resolve<ItemBatchProgramController>().GetItemBatchProgramDetailByProgramId(
                itemStockDatas.Where(a => a.ItemBatchProgramId != null && a.ItemBatchProgramId > 0)
                    .Select(a => a.ItemBatchProgramId.Value)
                    .Distinct().ToList());

            //物料包装规则
            var itemPkgRuleList = AppRuntime.Service.Resolve<PackageController>().GetDefaultItemPackageRuleByItemId(itemIds);

            var itemPkgRuleListIds = itemPkgRuleList.Select(q => q.Id).Distinct().ToList();//物料包装规则

            // Only master-unit details of the default rules are loaded in bulk. CheckItemPackRule
            // loads details itself for any rule it finds through its fallback query.
            var itemPkgRuleDetails = AppRuntime.Service.Resolve<PackageController>().GetMasterUnitItemPackageRuleDetails(itemPkgRuleListIds);//物料包装规则明细

            //批次
            //如果批次号相同批次属性需相同
            List<string> lotCodes = detailInfos.Where(d => d.LotCode.IsNotEmpty()).Select(a => a.LotCode).Distinct().ToList();
            // Existing lots are loaded once for every distinct, non-empty batch code in the group.
            var lots = AppRuntime.Service.Resolve<LotController>().GetLots(lotCodes);

            // Rows rejected inside SetValue are skipped without an exception. A thrown exception,
            // such as a ValidationException from CheckItemPackRule, stops the remaining rows and
            // the save.
            try
            {
                foreach (var mainDataItem in detailInfos)
                {
                    SetValue(asn, mainDataItem.DetailInfo, itemStockDatas, itemPropInfos, lots, itemBtcPgrDetails, itemPkgRuleList, itemPkgRuleDetails, stageLoc.Id);
                }
                // Details are only added to the ASN in memory during the loop. One save persists
                // them all.
                RepositoryFactory.Save(asn);
            }
            catch (Exception ex)
            {
                // With a direct data connection the outer message is shown. Otherwise the inner
                // exception's message is used when there is one. Either way it is written to the
                // first row of the group.
                string strerror = AppRuntime.Location.ConnectDataDirectly ? ex.Message : (ex.InnerException ?? ex).Message;
                AppendErrorMsg(drs[0], ImportDataHandle.MessageColumnName, strerror);
            }
        }
        /// <summary>
        /// 设置到货通知单
        /// </summary>
        private void SetValue(Asn asn, DataRow dr,
                                                EntityList<ItemStockData> stocks,
                                                List<ItemPropertyInfo> itemExtProps,
                                                EntityList<CYVIVO.Inventory.Commom.Lot> lots,
                                                EntityList<ItemBatchProgramDetail> programDtls,
                                                EntityList<ItemPackageRule> itemPkgRules,
                                                EntityList<ItemPackageRuleDetail> itemPkgRuleDtls, double stageId)
        {
            bool isValid = true;
            // The dictionary indexer throws if the row's code is not cached. This row-level check
            // is what VaildItem guards.
            Item item = dicItem[dr["物料编码"].ToString()];
            double itemId = item.Id;
            var itemStockData = stocks.FirstOrDefault(a => a.ItemId == itemId);
            string itemExtPropName = string.Empty;
            string itemExtProp = string.Empty;
            //物料扩展属性
            if (item.EnableExtendProperty)
            {
                //第一步处理扩展属性
                var itemPropInfos = itemExtProps.Where(a => a.RelationId == item.Id).ToList();
                //分组排序后的属性
                itemPropInfos.OrderBy(a => a.DefinitionId).GroupBy(a => a.DefinitionName).ForEach(p =>
                {
                    //获取当前属性的值
                    var strItemExtProps = dr["物料扩展属性"].ToString().Split(';');
                    // Segments are found by substring position, so the key can match anywhere in a
                    // segment.
                    var pitems = strItemExtProps.Where(a => a.IndexOf(p.Key + ":") >= 0).ToList();
                    if (pitems.Count == 0)
                    {
                        isValid = false;
                        var msg = "物料扩展属性[{1}]没有录入；".L10nFormat(item.Code, p.Key);
                        AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, msg);
                    }
                    else if (pitems.Count > 1)
                    {
                        isValid = false;
                        var msg = "物料扩展属性[{1}]重复录入；".L10nFormat(item.Code, p.Key);
                        AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, msg);
                    }
                    else
                    {
                        var values = pitems.First().Split(':')[1];
                        //查找属性值
                        var propInfo = p.FirstOrDefault(a => a.Value == values);
                        if (propInfo == null)
                        {
                            isValid = false;
                            var msg = "物料扩展属性[{1}]没有值[{2}]；".L10nFormat(item.Code, p.Key, values);
                            AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, msg);
                        }
                        else
                        {
                            // Two strings are built in parallel: one keyed by property name for
                            // display, and one keyed by definition id. For example, "颜色:红;" is
                            // paired with "<definition id>:红;".
                            itemExtPropName = itemExtPropName + p.Key + ":" + values + ";";
                            itemExtProp = itemExtProp + propInfo.DefinitionId.ToString() + ":" + values + ";";
                        }
                    }
                });

                if (isValid && itemExtPropName.IsNotEmpty())
                {
                    // Drops the trailing ';' from both strings. This happens only when every
                    // property was accepted.
                    itemExtPropName = itemExtPropName.Remove(itemExtPropName.Length - 1, 1);
                    itemExtProp = itemExtProp.Remove(itemExtProp.Length - 1, 1);
                }
            }
            else
            {
                itemExtPropName = string.Empty;
            }

            // A bad extended property stops the row before any batch or package checks run.
            if (!isValid)
                return;

            //第二步处理批次信息
            CYVIVO.Inventory.Commom.Lot lot = null;
            // Batch checks apply only when the item has a stock strategy whose IsBatch is true. A
            // missing strategy counts as not batch-managed.
            if ((itemStockData?.IsBatch).GetValueOrDefault())
            {
                string lotCode = dr["物料批次号"].ToString();
                if (lotCode.IsNotEmpty())
                {
                    lot = lots.FirstOrDefault(a => a.Code == lotCode);
                    //显式判断扩展属性一致
                    if (lot != null && lot.ItemExtPropName != itemExtPropName)
                    {
                        isValid = false;
                        var lotmsg = "批次号{0}已存在；".L10nFormat(lotCode);
                        AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, lotmsg);
                    }
                }

                //检查批次
                if (isValid)
                {
                    var i = 1;
                    // The batch rules are numbered 1, 2, 3… in OrderIndex order, and each number
                    // selects the row position CheckLotAttr reads. Every rule is checked, so all
                    // messages are collected before the row is rejected.
                    programDtls.OrderBy(f => f.OrderIndex).ForEach(p =>
                    {
                        if (!CheckLotAttr(dr, i, p))
                            isValid = false;
                        i++;
                    });
                }
            }
            // Only rows that passed every check reach SetAsnDetail, so rejected rows add nothing
            // to the ASN.
            if (!isValid)
                return;

            //赋值
            SetAsnDetail(dr, asn, item, itemExtProp, itemExtPropName, stageId, itemStockData, lot, itemPkgRules, itemPkgRuleDtls);
        }
        /// <summary>
        /// 设置
        /// </summary>
        private void SetAsnDetail(DataRow dr,
             Asn asn,
             Item item,
             string itemExtProp,
             string itemExtPropName,
             double stageId,
             ItemStockData stock,
             CYVIVO.Inventory.Commom.Lot lot,
             EntityList<ItemPackageRule> itemPkgRules,
            EntityList<ItemPackageRuleDetail> itemPkgRuleDtls
            )
        {
            AsnDetail asnDtl = new AsnDetail();
            asnDtl.ItemId = item.Id;
            asnDtl.AsnId = asn.Id;
            asnDtl.IsEncodingDisk = false;
            asnDtl.ItemExtProp = itemExtProp;
            asnDtl.ItemExtPropName = itemExtPropName;
            asnDtl.QuaInspectionState = QuaInspectionState.NoNeed;
            // The next line number is one more than the highest existing numeric LineNo. For
            // example, lines "1" and "3" give "4", and an empty list gives "1". Each new detail is
            // added at the end of SetAsnDetail, so the next row of the same import continues the
            // count.
            var lineNo = asn.AsnDetailList.Count == 0 ? 0 : (asn.AsnDetailList.Max(p => int.Parse(p.LineNo)));
            asnDtl.LineNo = (lineNo + 1).ToString();
            asnDtl.AsnState = AsnState.Save;
            asnDtl.OrderNo = dr["相关订单号"].ToString();
            asnDtl.ReceiveStorageLocationId = stageId;//收货库位
            asnDtl.Lpn = "*";
            // ExpectQty must be set before CheckItemPackRule, because that method derives volume
            // and weight from it.
            asnDtl.ExpectQty = Convert.ToDecimal(dr["预期数量(主)"].ToString());
            // An empty actual quantity leaves ActualQty unset.
            if (dr["实到数量(主)"].ToString() != "")
                asnDtl.ActualQty = Convert.ToDecimal(dr["实到数量(主)"].ToString());

            // Batch fields are copied as raw text. SetLotData decides which ones to convert and
            // keep.
            var mainDataItem = new ImportLotData
            {
                InvalidDate = dr["失效日期"].ToString(),
                ProductDate = dr["生产日期"].ToString(),
                ItemCode = item.Code,
                LotAtt04 = dr["生产批次"].ToString(),
                LotAtt05 = dr["批次属性05"].ToString(),
                LotAtt06 = dr["批次属性06"].ToString(),
                LotAtt07 = dr["批次属性07"].ToString(),
                LotAtt08 = dr["批次属性08"].ToString(),
                LotAtt09 = dr["批次属性09"].ToString(),
                LotAtt10 = dr["批次属性10"].ToString(),
                LotAtt11 = dr["批次属性11"].ToString(),
                LotAtt12 = dr["批次属性12"].ToString(),
                LocCode = dr["物料批次号"].ToString()//物料批次号
            };

            //包装规则
            CheckItemPackRule(asnDtl, item.Code, itemPkgRules, itemPkgRuleDtls);
            //批次
            SetLotData(asnDtl, stock, mainDataItem, lot);
            asn.AsnDetailList.Add(asnDtl);
        }

        private bool CheckLotAttr(DataRow detailInfo, int i, ItemBatchProgramDetail p)
        {
            var isValid = true;
            // The value sits at position 5 + i of the row. For example, i = 3 reads position 8,
            // "生产批次". IQC rules require a value, Auto and System rules forbid one, and any other
            // input type always passes.
            if (p.InputType == InputType.IQC && detailInfo[5 + i].ToString().IsNullOrEmpty())
            {
                isValid = false;
                //{0}必填
                var msg = (p.Name + "必填").L10N();
                AppendErrorMsg(detailInfo, ImportDataHandle.MessageColumnName, msg);
            }
            else if ((p.InputType == InputType.Auto || p.InputType == InputType.System) && detailInfo[5 + i].ToString().IsNotEmpty())
            {
                var msg = (p.Name + "不需要填写").L10N();
                AppendErrorMsg(detailInfo, ImportDataHandle.MessageColumnName, msg);
                isValid = false;
            }

            return isValid;
        }
        /// <summary>
        /// 检验包装规则
        /// </summary>
        /// <param name="asnDtl"></param>
        /// <param name="itemCode"></param>
        /// <param name="itemPkgRules"></param>
        /// <param name="itemPkgRuleDtls"></param>
        private void CheckItemPackRule(AsnDetail asnDtl, string itemCode, EntityList<ItemPackageRule> itemPkgRules, EntityList<ItemPackageRuleDetail> itemPkgRuleDtls)
        {
            // The ItemId is overwritten from the cache. An unknown code throws instead of
            // appending a message, and ProcessBusinessDataHandle catches that exception.
            if (dicItem != null && dicItem.ContainsKey(itemCode))
            {
                asnDtl.ItemId = dicItem[itemCode].Id;
            }
            else
            {
                throw new ValidationException("物料【{0}】不存在".L10nFormat(itemCode));
            }

            ItemPackageRule itemPackageRule = null;
            //最先的单个物料规则
            itemPackageRule = itemPkgRules.FirstOrDefault(p => p.ItemId == asnDtl.ItemId);
            if (itemPackageRule == null)
            {
                //最早的多个物料规则
                EntityList<ItemPackageRule> itemPackageRuleList = AppRuntime.Service.Resolve<PackageController>().GetItemPackageRuleByItemId(asnDtl.ItemId);
                if (itemPackageRuleList.Count == 0)
                    throw new ValidationException("物料【{0}】需要配置包装规则".L10nFormat(itemCode));

                // The first rule from the fallback query is used, and the detail list is replaced
                // by the master-unit details of that rule alone.
                itemPackageRule = itemPackageRuleList.FirstOrDefault();
                itemPkgRuleDtls = AppRuntime.Service.Resolve<PackageController>().GetMasterUnitItemPackageRuleDetails(new List<double> { itemPackageRule.Id });
            }

            //明细规则
            ItemPackageRuleDetail itemPackageRuleDetail = null;
            // The detail comes from the master-unit details loaded in bulk, or, for a rule found
            // by the fallback query, from the master-unit details loaded for that rule.
            itemPackageRuleDetail = itemPkgRuleDtls.FirstOrDefault(p => p.ItemPackageRuleId == itemPackageRule.Id);
            // A rule with no master-unit detail aborts the import through the exception.
            if (itemPackageRuleDetail == null)
                throw new ValidationException("物料【{0}】需要配置包装规则明细".L10nFormat(itemCode));

            //赋值规则
            asnDtl.ItemPackageRuleId = itemPackageRule.Id;
            asnDtl.ItemPackageRuleDetailId = itemPackageRuleDetail.Id;
            asnDtl.ItemPackQty = itemPackageRuleDetail.Qty;
            // Volume and weight scale with the expected quantity. For example, 10 units at a
            // volume of 0.5 give 5, and a missing item volume gives 0.
            asnDtl.Volume = asnDtl.ExpectQty * dicItem[itemCode].Volume.GetValueOrDefault();
            asnDtl.Weight = asnDtl.ExpectQty * dicItem[itemCode].Weight.GetValueOrDefault();

        }

        /// <summary>
        /// 物料批次
        /// </summary>
        /// <param name="asnDtl">到货通知单明细表</param>
        /// <param name="itemStockData">物料库存策略</param>
        /// <param name="mainDataItem">数据明细</param>
        /// <param name="lot">批次号信息</param>
        private void SetLotData(AsnDetail asnDtl, ItemStockData itemStockData, ImportLotData mainDataItem, CYVIVO.Inventory.Commom.Lot lot)
        {
            if (itemStockData == null)
            {
                // Items with no stock strategy, or whose strategy is not batch-managed, go into
                // the "LotDefault" lot without any batch attributes.
                asnDtl.Lot = "LotDefault";
            }
            else if (itemStockData.IsBatch.HasValue && itemStockData.IsBatch.Value)
            {
                // A row with a batch code takes every attribute from the existing lot, so
                // attributes entered in the row are ignored. A batch code that matches no stored
                // lot is kept as a new batch, with the attributes entered in the row.
                if (mainDataItem.LocCode.IsNotEmpty() && lot != null)
                {
                    asnDtl.Lot = mainDataItem.LocCode;
                    //返回源批次信息
                    asnDtl.IsReturnSourceLot = true;
                    asnDtl.SourceLotId = lot.Id;

                    asnDtl.LotAtt01 = lot.LotAtt01;
                    asnDtl.LotAtt02 = lot.LotAtt02;
                    asnDtl.LotAtt04 = lot.LotAtt04;
                    asnDtl.LotAtt05 = lot.LotAtt05;
                    asnDtl.LotAtt06 = lot.LotAtt06;
                    asnDtl.LotAtt07 = lot.LotAtt07;
                    asnDtl.LotAtt08 = lot.LotAtt08;
                    asnDtl.LotAtt09 = lot.LotAtt09;
                    asnDtl.LotAtt10 = lot.LotAtt10;
                    asnDtl.LotAtt11 = lot.LotAtt11;
                    asnDtl.LotAtt12 = lot.LotAtt12;
                }
                else
                {
                    // With no batch code, the lot name falls back to the name of AsnDetail's Lot
                    // property.
                    asnDtl.Lot = mainDataItem.LocCode.IsNotEmpty() ? mainDataItem.LocCode : AsnDetail.LotProperty.Name;
                    if (mainDataItem.ProductDate.IsNullOrEmpty())
                    {
                        // Without a production date, only the expiry date is stored, from the
                        // row's expiry text.
                        asnDtl.LotAtt02 = Convert.ToDateTime(mainDataItem.InvalidDate);
                    }
                    else
                    {
                        //生产日期
                        asnDtl.LotAtt01 = Convert.ToDateTime(mainDataItem.ProductDate);
                        //失效日期
                        if (mainDataItem.InvalidDate.IsNullOrEmpty() && itemStockData.ShelfLife != null)
                        {

                            // A missing expiry date is computed from the production date and the
                            // item's shelf-life settings. With no shelf life, the expiry date
                            // equals the production date.
                            asnDtl.LotAtt02 = AppRuntime.Service.Resolve<ItemExtController>().ComputeEndDate(itemStockData, asnDtl.LotAtt01.Value);
                        }
                        else if (mainDataItem.InvalidDate.IsNullOrEmpty() && itemStockData.ShelfLife == null)
                        {
                            asnDtl.LotAtt02 = asnDtl.LotAtt01;
                        }
                        else
                        {
                            asnDtl.LotAtt02 = Convert.ToDateTime(mainDataItem.InvalidDate);
                        }
                    }

                    asnDtl.LotAtt04 = mainDataItem.LotAtt04;
                    // An empty attribute 05 is stored as null. Otherwise it is converted to a
                    // decimal. Attribute 12 is handled the same way as a date.
                    if (mainDataItem.LotAtt05.IsNullOrEmpty())
                        asnDtl.LotAtt05 = default(decimal?);
                    else
                        asnDtl.LotAtt05 = Convert.ToDecimal(mainDataItem.LotAtt05);
                    asnDtl.LotAtt06 = mainDataItem.LotAtt06;
                    asnDtl.LotAtt07 = mainDataItem.LotAtt07;
                    asnDtl.LotAtt08 = mainDataItem.LotAtt08;
                    asnDtl.LotAtt09 = mainDataItem.LotAtt09;
                    asnDtl.LotAtt10 = mainDataItem.LotAtt10;
                    asnDtl.LotAtt11 = mainDataItem.LotAtt11;
                    if (mainDataItem.LotAtt12.IsNullOrEmpty())
                        asnDtl.LotAtt12 = default(DateTime?);
                    else
                        asnDtl.LotAtt12 = Convert.ToDateTime(mainDataItem.LotAtt12);
                }
            }
            else
            {
                asnDtl.Lot = "LotDefault";
            }

        }

        /// <summary>
        /// 业务数据录入前预处理(如数据初始化等)
        /// </summary>
        /// <param name="dt"></param>
        public void PreBusinessDataHandle(DataTable dt)
        {
            // The item code is read from position 0 of each row, which matches the first entry of
            // ColumnNameList.
            List<string> listItem = new List<string>();
            foreach (DataRow dr in dt.Rows)
            {
                listItem.Add(dr[0].ToString());
            }
            EntityList<Item> items = AppRuntime.Service.Resolve<ItemController>().GetItems(listItem.Distinct().ToList());
            // Replaces any earlier cache, keyed by item code. VaildItem, SetValue and
            // CheckItemPackRule all look items up here.
            dicItem = items.ToDictionary(p => p.Code, p => p);
        }
        /// <summary>
        /// 获取相应列的索引值
        /// </summary>
        /// <param name="columnName">列名</param>
        /// <returns></returns>
        private int ColIndex(string columnName)
        {
            // Returns -1 when the name is not in ColumnNameList.
            return ColumnNameList.IndexOf(columnName);
        }

        /// <summary>
        ///  追加错误信息
        /// </summary>
        /// <param name="row">数据行</param>
        /// <param name="columnName">列名</param>
        /// <param name="errorMsg">错误信息</param>
        private void AppendErrorMsg(DataRow row, string columnName, string errorMsg)
        {
            // The message is appended to whatever the cell already holds. An empty DBNull cell
            // becomes just the message, and repeated messages run together, separated only by
            // their own trailing punctuation.
            row[columnName] += errorMsg;
        }
    }
}
