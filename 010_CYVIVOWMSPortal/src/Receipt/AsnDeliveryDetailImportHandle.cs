/*
 * Imports delivery-detail rows from a DataTable into an existing ASN whose id sits in each row's
 * ParentId column. CreaetColumnValid registers a validator per column. Each validator writes its
 * errors into the row's message column and fills the shared caches ItemDic, PtAsnDic, PoDic and
 * PoDetailDic. ProcessBusinessDataHandle runs afterwards and reads PoDetailDic, so the validators
 * must run first. It stops if any row carries a message; otherwise it resolves items, pack rules
 * and extension properties, numbers the new lines after the existing ones, and saves them in one
 * call only if every row converted.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Common.ImportHelper;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Core.Enums;
using CYVIVO.Packages;
using CYVIVO.Items.ProductBoms.Models;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Receipt;
using CYVIVO.Services;
using CYVIVO.EventMessages;
using CYVIVO.Items;
using CYVIVO.PO.PurchaseOrders;
using State = CYVIVO.PO.PurchaseOrders.State;

namespace CYVIVO.WMS.Portal.Receipt
{
    [Service(FallbackType = typeof(AsnDeliveryDetailImportHandle), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class AsnDeliveryDetailImportHandle : IDisposable, IBusinessImport
    {
        /// <summary>
        /// Header texts in the column order the code expects: the validators read cells by position
        /// (dr[0] to dr[4]), and ColIndex maps a header to its position in this list, so reordering
        /// the list changes which cell each validator sees.
        /// </summary>
        private List<string> columnNameList = new List<string>() { "预期数量(主)", "物料编码", "物料扩展属性", "采购单号", "采购单行号", "包装产品数(主)" };

        public List<String> ColumnNameList
        {
            get
            { return columnNameList; }
            set
            { columnNameList = value; }
        }

        /// <summary>
        /// Filled by CreaetColumnValid; keys are the first five headers, so the pack-quantity
        /// column has no validator.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, ValidColumn> ColumnValidList
        {
            get;
            set;
        }

        /// <summary>
        /// Keys of rows already seen, used by VaildItemCode to detect duplicates; only the keys
        /// matter, the values are empty strings.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, string> ItemDic { get; set; }
        /// <summary>
        /// Purchase orders cached by order number by VaildPo, and read by VaildPoDetail.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, PurchaseOrder> PoDic { get; set; }
        /// <summary>
        /// Purchase order details cached under order number plus line number concatenated with no
        /// separator, for example "PO1" and "10" give "PO110"; ProcessBusinessDataHandle reads them
        /// under the same key.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, PurchaseOrderDetail> PoDetailDic { get; set; }
        /// <summary>
        /// ASN headers cached by parsed id; a null result is stored too, so a missing ASN is looked
        /// up only once.
        /// </summary>
        public System.Collections.Generic.Dictionary<double, PtAsn> PtAsnDic { get; set; }
        /// <summary>
        /// ValidImportData writes its converted extension-property strings into these two fields,
        /// because its string parameters are passed by value; the caller reads them right after
        /// each call.
        /// </summary>
        private string validItemExtPropName = string.Empty;
        private string validItemExtProp = string.Empty;
        #region  导入主体处理
        /// <summary>
        /// 创建列的验证规则
        /// </summary>
        public IBusinessImport CreaetColumnValid()
        {
            // A fresh dictionary replaces any earlier one, so calling this again drops the
            // previous rules.
            ColumnValidList = new Dictionary<string, ValidColumn>();
            ColumnValidList.Add(columnNameList[0], new ValidColumn(ImportDataType.String, true, VaildQty,true));
            ColumnValidList.Add(columnNameList[1], new ValidColumn(ImportDataType.String, true, VaildItemCode,true));
            ColumnValidList.Add(columnNameList[2], new ValidColumn(ImportDataType.String, false, VaildItemExtPropName,true));
            ColumnValidList.Add(columnNameList[3], new ValidColumn(ImportDataType.String, false, VaildPo, true));
            ColumnValidList.Add(columnNameList[4], new ValidColumn(ImportDataType.String, false, VaildPoDetail, true));
            return this;
        }
        /// <summary>
        /// 验证导入行是否重复
        /// </summary>
        private bool VaildItemCode(object obj, out string messageTip, DataRow dr)
        {
            //整体验证
            messageTip = string.Empty;
            //重复性验证
            string strKey = dr[1] + ";" + dr[2] + ";" + dr[3] + ";" + dr[4]; ;
            if (ItemDic == null)
            {
                ItemDic = new Dictionary<string, string>();
            }
            // The first row with a key is kept; each later row with the same key gets the
            // duplicate message appended.
            if (ItemDic.ContainsKey(strKey))
            {
                messageTip = "导入的数据重复".L10nFormat(obj.ToString());
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
            }
            else
            {
                ItemDic.Add(strKey, "");
            }
            // Always returns true; the outcome is reported only through the message column.
            return true;

        }
        private bool VaildItemExtPropName(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;
            bool IsError = false;
            // Each semicolon-separated part must split into exactly two pieces on ':'.
            // "Color:Red;Height:1m" passes, while "Color:Red;" fails on its empty trailing part
            // and "a:b:c" fails with three pieces.
            if (obj != null && obj.ToString().IsNotEmpty())
            {
                obj.ToString().Split(';').ForEach(p =>
                {
                    if (!IsError&& p.Split(':').Length != 2)
                    {
                        IsError=true;
                    }
                });

            }
            if (IsError)
            {
                messageTip = "物料扩展属性格式不正确;正确格式如[颜色:红色;高度:1米]".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
            }

            return true;

        }
        private bool VaildQty(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;
            // A null cell is skipped; "0", "-5" and "abc" each get the quantity message.
            if (obj != null)
            {
                decimal qty = 0;
                if (!decimal.TryParse(obj.ToString(), out qty) || qty <= 0)
                {
                    messageTip = "数量必须大于0;".L10N();
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                }
            }

            return true;
        }
        private bool VaildPo(object obj, out string messageTip, DataRow dr)
        {
            PtAsnDic = PtAsnDic ?? new Dictionary<double, PtAsn>();
            //根据到货ID 拿到 ASN单，再根具ASN单的ORDERTYPE 来验证
            // 获取ASN 主表数据
            string strasnID = dr[ImportDataHandle.ParentId].ToString().Trim();
            double AsnId = 0;
            double.TryParse(strasnID, out AsnId);
            if (!PtAsnDic.ContainsKey(AsnId))
            {
                var asn = RF.GetById<PtAsn>(AsnId, new EagerLoadOptions().LoadWithViewProperty());
                PtAsnDic.Add(AsnId, asn);
            }
            messageTip = string.Empty;
            string strPO = obj.ToString();
            #region 采购单验证处理
            PoDic = PoDic ?? new Dictionary<string, PurchaseOrder>();
            // The null check is needed because a null lookup result is cached like any other.
            if (PtAsnDic[AsnId] == null)
            {
                messageTip = "ASN单不存在;".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return false;
            }
            //1:当订单类型为采购入库,采购单号不能为空
            if (PtAsnDic[AsnId].OrderType == OrderType.PurchasedReceipt)
            {
                if (strPO.IsNullOrEmpty())
                {
                    messageTip = "当订单类型为采购入库,采购单号不能为空;".L10N();
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    return false;
                }
                else
                {
                    // Each order number is fetched and checked only once; later rows with the same
                    // number reuse the cached order and skip the state check.
                    if (!PoDic.ContainsKey(strPO))
                    {
                        var ctrl = AppRuntime.Service.Resolve<PurchaseOrderController>();
                        PurchaseOrder po = ctrl.GetPurchaseOrderData(strPO);
                        if (po == null)
                        {
                            messageTip = "采购单号不存在采购订单表中;".L10N();
                            AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                            return false;
                        }
                        // Rejects an order whose state is Saved, Canceled, Received or Account;
                        // any other state is accepted and cached.
                        if (!(po.State != State.Saved && po.State != State.Canceled && po.State != State.Received) || po.State == State.Account)
                        {
                            messageTip += "采购订单的状态不能为[保存、取消、已收货、已结算];".L10N();
                            AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                            return false;
                        }
                        PoDic.Add(strPO, po);
                    }
                }
            }
            //2:当订单类型为VMI入库,采购单号必须为空
            if (PtAsnDic[AsnId].OrderType == OrderType.VMIReceive && strPO.IsNotEmpty())
            {
                messageTip = "当订单类型为VMI入库,采购单号必须为空;".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return false;
            }

            #endregion

            return true;
        }
        private bool VaildPoDetail(object obj, out string messageTip, DataRow dr)
        {
            PtAsnDic = PtAsnDic ?? new Dictionary<double, PtAsn>();
            //根据到货ID 拿到 ASN单，再根具ASN单的ORDERTYPE 来验证
            // 获取ASN 主表数据
            string strasnID = dr[ImportDataHandle.ParentId].ToString().Trim();
            double AsnId = 0;
            double.TryParse(strasnID, out AsnId);
            if (!PtAsnDic.ContainsKey(AsnId))
            {
                var asn = RF.GetById<PtAsn>(AsnId, new CYVIVO.Domain.EagerLoadOptions().LoadWithViewProperty());
                PtAsnDic.Add(AsnId, asn);
            }

            messageTip = string.Empty;
            string strPodtllineNo = obj.ToString().Trim();
            // The order number, expected quantity, item code and extension property are read from
            // the same row by position, matching columnNameList.
            string strPO = dr[3].ToString().Trim();
            decimal expQty;
            // If the quantity does not parse, expQty stays 0 and the shortage check below cannot
            // fire; VaildQty reports the bad quantity separately.
            decimal.TryParse(dr[0].ToString().Trim(), out expQty);
            string strItemcode = dr[1].ToString().Trim();
            string strItemExtPropValues = dr[2].ToString().Trim();
            string strkey = strPO + strPodtllineNo;

            #region 采购单验证处理
            PoDetailDic = PoDetailDic ?? new Dictionary<string, PurchaseOrderDetail>();
            if (PtAsnDic[AsnId] == null)
            {
                messageTip = "ASN单不存在;".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return false;
            }
            //1:当订单类型为采购入库,采购订单行号不能为空
            if (PtAsnDic[AsnId].OrderType == OrderType.PurchasedReceipt)
            {
                if (strPodtllineNo.IsNullOrEmpty())
                {
                    messageTip = "当订单类型为采购入库,采购订单行号不能为空;".L10N();
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    return false;
                }
                else
                {
                   
                    // Reads PoDic, which VaildPo fills for this order number, so this lookup
                    // depends on the order having been cached there.
                    if (!PoDetailDic.ContainsKey(strkey) && PoDic[strPO] != null)
                    {
                    
                        var ctrl = AppRuntime.Service.Resolve<PurchaseOrderController>();
                        PurchaseOrderDetail po = ctrl.GetPurchaseOrderDetailData(strPO, strPodtllineNo);

                        if (po == null)
                        {
                            messageTip = "采购订单行号不存在采购订单明细表中;".L10N();
                            AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                            return false;
                        }
                        // The item-code and quantity checks append messages but do not return, so
                        // the detail is still cached and several messages can pile up on one row.
                        if (po.ItemCode != strItemcode)
                        {
                            messageTip += "采购明细的物料编码和导入数据维护的物料编码不一致;".L10N();
                            AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                            
                        }
                        // Example: 80 undelivered against an expected 100 appends the shortage
                        // message.
                        if (po.UnDeliveredQty < expQty)
                        {
                            messageTip += "采购明细的未建单未收数需要大于等于导入数据的预期数量;".L10N();
                            AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                        }
                        // An extension property set on the detail must equal the row's text
                        // exactly. An empty one on the detail accepts anything.
                        if (po.ItemExtPropName.IsNotEmpty() && po.ItemExtPropName != strItemExtPropValues)
                        {
                            messageTip += "如果采购明细的物料扩展属性有值，则，其值必须和导入数据的物料扩展属性的值一致;".L10N();
                            AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                            // Returns before caching, so another row with the same key fetches the
                            // detail again and repeats these checks.
                            return true;
                        }
                        // From here on, rows with the same key reuse this detail and skip the
                        // checks above.
                        PoDetailDic.Add(strkey, po);
                    }
                }
            }
            //2:当订单类型为VMI入库,采购订单行号必须为空
            if (PtAsnDic[AsnId].OrderType == OrderType.VMIReceive && strPodtllineNo.IsNotEmpty())
            {
                messageTip = "当订单类型为VMI入库,采购订单行号必须为空;".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return false;
            }

            #endregion
            return true;
        }

        /// <summary>
        /// 处理业务数据
        /// </summary>
        /// <param name="drs">被处理的所有数据行</param>
        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            // All-or-nothing: a single row with any validator message stops the whole import, and
            // nothing is saved.
            if (drs.Length == 0 ||
                drs.Any(p => !string.IsNullOrEmpty(p[ImportDataHandle.MessageColumnName].ToString())))
            {
                return;
            }

            #region 将要被处理的数据(以唯一键为分组统计数量)


            // A projection with one entry per row rather than a grouping; it is a deferred query
            // that is enumerated again by each later use.
            var groupDatas = from g in drs
                             select new
                             {
                                 // Cells are read as strings by their header's position, so each
                                 // column must hold string values for Field<string> to succeed.
                                 Qty = g.Field<string>(ColIndex("预期数量(主)")),
                                 ItemCode = g.Field<string>(ColIndex("物料编码")),
                                 ItemExtPropName = g.Field<string>(ColIndex("物料扩展属性")),
                                 PoNo = g.Field<string>(ColIndex("采购单号")),
                                 PoLineNo=g.Field<string>(ColIndex("采购单行号")),
                                 PackQty=g.Field<string>(ColIndex("包装产品数(主)")),
                                 DetailInfo = g
                             };
            #endregion

            #region 相关信息的收集
            //获取采购到货主表数据
            string strasnid = drs[0][ImportDataHandle.ParentId].ToString().Trim();
            double AsnId = 0;
            double.TryParse(strasnid, out AsnId);
            //相应物料
            var itemCodes = groupDatas.Select(p => p.ItemCode).ToList();
            var items = AppRuntime.Service.Resolve<ItemController>().GetItems(itemCodes);

            //物料包装规则
            var itemPackRuleDtldics = AppRuntime.Service.Resolve<PackageController>().GetItemsMasterUnit(items.Select(a => a.Id).ToList()); 

            //相关物料的扩展属性
            var itemExtProps = AppRuntime.Service.Resolve<ItemController>().GetPropertyValueListByItemId(items.Where(a => a.EnableExtendProperty).Select(a=>a.Id).ToList());


            //收集当前到货主表下已经存在的明细表数据
            var asnDetails = AppRuntime.Service.Resolve<AsnService>().GetAsnDeliveryDetailsNoBill(AsnId);

            // New line numbers continue after the largest existing one. If the existing lines are
            // "1", "2" and "5", the new rows get "6", "7" and so on. With no existing lines,
            // numbering starts at "1". Existing LineNo values must parse as int.
            int maxlineNo = 0;
            if (asnDetails.Any())
            {
                maxlineNo = asnDetails.Max(a => int.Parse(a.LineNo));
            }
            #endregion

            #region 数据的验证处理,新行的构造处理

            var newAsnDetails = new EntityList<AsnDeliveryDetail>();
           
            bool isUpdateSuccess = true;
            foreach (var mainDataItem in groupDatas)
            {
                try
                {
                    //验证物料信息
                    var itemExtPropName = mainDataItem.ItemExtPropName;
                   
                    // Starts empty, so the id string built by ValidImportData begins from nothing
                    // for each row.
                    string itemExtProp = string.Empty;
                    var item = items.FirstOrDefault(p => p.Code == mainDataItem.ItemCode);
                    //验证正确性
                    ValidImportData(item, itemExtProps, mainDataItem.ItemCode, itemExtProp, itemExtPropName, itemPackRuleDtldics);
                    // Copy the converted values from the fields ValidImportData just set; reading
                    // them later would pick up the next row's values.
                    itemExtPropName = validItemExtPropName;
                    itemExtProp = validItemExtProp;
                    //相应的包装规则
                    var itemPackRuleDtldic = itemPackRuleDtldics.FirstOrDefault(a => a.Key == item.Id).Value;
                    AsnDeliveryDetail asnDeliveryDetail = new AsnDeliveryDetail()
                    {
                        ItemId = item.Id,
                        ExpectQty = decimal.Parse(mainDataItem.Qty),
                        AsnId = (double)AsnId,
                        ItemExtPropName = itemExtPropName,
                        ItemExtProp = itemExtProp,
                        PurchaseOrderDetailId = (mainDataItem.PoNo.IsNotEmpty() && mainDataItem.PoLineNo.IsNotEmpty()) ? PoDetailDic[mainDataItem.PoNo + mainDataItem.PoLineNo]?.Id : null,
                       ItemPackQty=mainDataItem.PackQty.IsNotEmpty()? decimal.Parse(mainDataItem.PackQty) : itemPackRuleDtldic.Qty,
                        ItemPackageRuleId = itemPackRuleDtldic.ItemPackageRuleId,
                        ItemPackageRuleDetailId = itemPackRuleDtldic.Id,
                        LineNo = (maxlineNo + 1).ToString()
                    };
                    newAsnDetails.Add(asnDeliveryDetail);
                    // Bumped only after a row succeeds, so a failed row does not use up a line
                    // number.
                    maxlineNo += 1;
                }
                catch (Exception ex)
                {
                    // One failed row cancels the save of every row, but the loop keeps going so
                    // that every failing row gets its own message.
                    isUpdateSuccess = false;
                    string errMsg = string.Empty;
                    var vEx = ex.GetBaseException();
                    // Only ValidationException text is shown to the user; any other exception gets
                    // the fixed message instead.
                    if (vEx is ValidationException)
                        errMsg = (vEx as ValidationException).Message;
                    else
                        errMsg = "导入需要较长时间，请稍后查询结果！".L10N();
                    AppendErrorMsg(mainDataItem.DetailInfo, ImportDataHandle.MessageColumnName, errMsg);
                }
            }

            if (isUpdateSuccess && newAsnDetails.Count > 0)
            {
                RepositoryFactory.Save(newAsnDetails);
            }
            #endregion
        }

        /// <summary>
        /// 验证明细
        /// </summary>
        private void ValidImportData(Item item,List<ItemPropertyInfo> itemExtProps, string itemCode, string itemExtProp, string itemExtPropName, Dictionary<double, ItemPackageRuleDetail> itemPackRuleDtldics)
        {
            // Each check below throws ValidationException, which the caller's catch writes into
            // the row's message column.
            if (item == null)
            {
                var msg = "物料在物料表中不存在[Code={0}]".L10nFormat(itemCode);
                throw new ValidationException(msg);
            }
            //物料扩展属性录入验证

            if (item.EnableExtendProperty && itemExtPropName.IsNullOrEmpty())
            {
                var msg = "物料{0}需要录入物料扩展属性".L10nFormat(itemCode);
                throw new ValidationException(msg);
            }

            if (item.EnableExtendProperty)
            {
                #region 转转物料扩展属性
                // Rebuilds the text in definition order, whatever order the user typed. For input
                // "Height:1m;Color:Red" with definitions Color (id 3) and Height (id 7), the name
                // becomes "Color:Red;Height:1m" and the id form becomes "3:Red;7:1m". Input parts
                // that match no definition are ignored.
                var itemProps = itemExtProps.Where(a => a.RelationId == item.Id).ToList();
                var propParts = itemExtPropName.Split(';');
                itemExtPropName = string.Empty;
                itemProps.OrderBy(a=>a.DefinitionId).GroupBy(a => a.DefinitionName).ForEach(p =>
                {
                    // Substring match on "Name:", so each definition must appear in exactly one
                    // part; zero or several matches throw.
                    var matchedParts = propParts.Where(a => a.IndexOf(p.Key+":")>=0).ToList();
                    if (matchedParts.Count == 0)
                    {
                        var msg = "物料扩展属性[{1}]没有录入或格式不正确，正确格式如[颜色:红色;高度:1米]；".L10nFormat(itemCode, p.Key);
                        throw new ValidationException(msg);
                    }
                    if (matchedParts.Count>1)
                    {
                        var msg = "物料扩展属性[{1}]重复录入；".L10nFormat(itemCode, p.Key);
                        throw new ValidationException(msg);
                    }
                    var values = matchedParts.First().Split(':')[1];
                    // The typed value must equal one of the allowed values recorded for that
                    // definition.
                    var prop = p.FirstOrDefault(a => a.Value == values);
                    if (prop == null)
                    {
                        var msg = "物料扩展属性[{1}]没有值[{2}]或格式不正确，正确格式如[颜色:红色;高度:1米]；".L10nFormat(itemCode, p.Key, values);
                        throw new ValidationException(msg);
                    }
                    itemExtPropName = itemExtPropName + p.Key + ":" + values + ";";
                    itemExtProp = itemExtProp + prop.DefinitionId + ":" + values + ";";
                });
                if (itemExtPropName.IsNotEmpty())
                {
                    // Drops the trailing ';' that the loop adds after every entry.
                    itemExtPropName = itemExtPropName.Remove(itemExtPropName.Length - 1, 1);
                    itemExtProp = itemExtProp.Remove(itemExtProp.Length - 1, 1);
                }

                #endregion
            }
            else
            {
                // Items without extension properties store an empty name even if the row supplied
                // one; the id string keeps its incoming value.
                itemExtPropName = string.Empty;
            }
            validItemExtPropName = itemExtPropName;
            validItemExtProp = itemExtProp;

            //验证物料包装规则
            if (!itemPackRuleDtldics.ContainsKey(item.Id))
            {
                var msg = "物料{0}没有配置物料包装规则".L10nFormat(itemCode);
                throw new ValidationException(msg);
            }
        }




        #endregion

        #region 共用方法
        /// <summary>
        /// 获取列名对应的序号
        /// </summary>
        private int ColIndex(string columnName)
        {
            // Returns -1 when the header is not in columnNameList.
            return columnNameList.IndexOf(columnName);
        }

        /// <summary>
        /// 添加错误提示信息
        /// </summary>
        private void AppendErrorMsg(DataRow row, string columnName, string errorMsg)
        {
            // Appends instead of overwriting, so several messages build up on one row; most
            // messages end in ';' to keep them apart.
            row[columnName] = row[columnName] + errorMsg;
        }


        #endregion

        #region IDisposable 成员

        /// <summary>
        /// Clears only ItemDic; the ASN, order and order-detail caches keep their entries.
        /// </summary>
        public void Dispose()
        {
            if (ItemDic != null)
            {
                ItemDic.Clear();
            }

        }

        #endregion
    }
}
