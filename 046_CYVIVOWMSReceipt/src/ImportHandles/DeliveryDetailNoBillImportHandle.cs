/*
 * Imports delivery-detail rows for an ASN from a DataTable in two passes: per-cell validators
 * registered by CreaetColumnValid, then ProcessBusinessDataHandle, which turns the rows into
 * AsnDeliveryDetail entities. Row problems are reported by appending text to each row's message
 * column, and a non-empty message blocks saving. Processing loads the existing no-bill delivery
 * details, the items, their master-unit package rules and their extended property values once.
 * SetValue then builds one detail per row. The batch is saved only when every row passes, and
 * ItemDic keeps duplicate-check keys across validator calls until Dispose clears it.
 */
using CYVIVO.Common.ImportHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.Packages;
using CYVIVO.WMS.Receipt;


namespace CYVIVO.WMS.Receipt.ImportHandles
{
    [CYVIVO.Services.Service(FallbackType = typeof(DeliveryDetailNoBillImportHandle), ServiceLifeStyle = CYVIVO.Services.ServiceLifeStyle.Transient)]
    public class DeliveryDetailNoBillImportHandle : IDisposable, IBusinessImport
    {
        /// <summary>
        /// Column order matters: VaildItemCode reads cells by position 1–4 and ColIndex maps names
        /// to positions in this list, so the DataRow columns are expected in this same order.
        /// </summary>
        List<string> columnNameList = new List<string> { "预期数量(主)", "物料编码", "物料扩展属性","相关单号","相关单行号" };
        public List<string> ColumnNameList
        {
            // Replacing the list changes what ColIndex returns and which keys CreaetColumnValid
            // registers.
            set { columnNameList = value; }
            get { return columnNameList; }
        }

        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }
        public Dictionary<string, string> ItemDic { get; set; }

        /// <summary>
        /// Registers validators only for the first three columns (quantity, item code, extended
        /// property), and the order-number columns get none. Returns this so the call can be
        /// chained.
        /// </summary>
        public IBusinessImport CreaetColumnValid()
        {
            ColumnValidList = new Dictionary<string, ValidColumn>();
            ColumnValidList.Add(columnNameList[0], new ValidColumn(ImportDataType.double数值型, true, VaildQty));
            ColumnValidList.Add(columnNameList[1], new ValidColumn(ImportDataType.double数值型, true, VaildItemCode));
            ColumnValidList.Add(columnNameList[2], new ValidColumn(ImportDataType.double数值型, false, VaildItemExtPropName));
            return this;
        }

        /// <summary>
        /// Flags a row whose item code, extended property, order number and order line number
        /// repeat those of an earlier row. The key joins cells 1–4 with ';', e.g.
        /// "A001;Color:Red;PO1;10". The first occurrence is stored and later ones get the message.
        /// Always returns true, so failure shows only in the message column.
        /// </summary>
        bool VaildItemCode(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;
            var item= dr[1].ToString()+";"+dr[2].ToString()+";"+dr[3].ToString()+";"+dr[4].ToString();
            // Created lazily so the key set persists across every row this instance validates.
            if (ItemDic == null) 
            {
                ItemDic = new Dictionary<string, string>();
            }
               
            if (ItemDic.ContainsKey(item))
            {
                messageTip = "导入的数据重复".L10nFormat(obj.ToString());
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
            }
            else
            {
               
                ItemDic.Add(item,"");
            }
            return true;
        }

        /// <summary>
        /// 验证物料扩展属性
        /// </summary>
        bool VaildItemExtPropName(object obj, out string messageTip, DataRow dr)
        {
            // Checks format only: each ';'-separated segment must split on ':' into exactly two
            // parts. "Color:Red;Height:1m" passes. "Color:Red;" fails because the trailing ';'
            // yields an empty segment, and "a:b:c" fails with three parts. Names and values are
            // matched against the item later in SetValue.
            messageTip = string.Empty;

            bool isError = false;
            if (obj != null && obj.ToString().IsNotEmpty())
            {
                // 取出物料扩展属性
                obj.ToString().Split(';').ForEach(p =>
                {
                    // After the first bad segment is found, the remaining segments are not
                    // checked.
                    if (!isError && p.Split(':').Length != 2)
                    {
                        isError = true;
                    }
                });
                
            }
            if (isError)
            {
                messageTip = "物料扩展属性格式不正确;正确格式如[颜色:红色;高度:1米]".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
            }
            return true;
        }

        /// <summary>
        /// 验证数量
        /// </summary>
        bool VaildQty(object obj, out string messageTip, DataRow dr)
        {
            //取出需要做规则验证的信息
            messageTip = string.Empty;
            // Null cells are not checked. Text that fails decimal parsing or parses to zero or
            // less is flagged, e.g. "abc", "0" or "-1", while "2.5" passes.
            if (obj != null)
            {
                decimal dec = default(decimal);
                if (!decimal.TryParse(obj.ToString(), out dec) || dec <= 0)
                {
                    messageTip = "数量必须大于0;".L10N();
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                }
            }
            return true;
        }

        /// <summary>
        /// Stops at once if any row already carries a message from the validators, so a single
        /// invalid row prevents the whole batch from being processed.
        /// </summary>
        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
           
            if (drs.Length == 0) return;
            // 只要有一行数据前台做规则验证不通过，当前导入数据都不导入保存
            if (drs.Any(p => !string.IsNullOrEmpty(p[ImportDataHandle.MessageColumnName].ToString()))) return;
            // 封装导入的信息
            var datas = drs.Select(g => new
            {
                ExpectQty = g.Field<string>(ColIndex("预期数量(主)")),
                ItemCode = g.Field<string>(ColIndex("物料编码")),
                ItemExtPropName = g.Field<string>(ColIndex("物料扩展属性")),
                OrderNo = g.Field<string>(ColIndex("相关单号")),
                OrderLineNo = g.Field<string>(ColIndex("相关单行号")),
                DetailInfo = g
            }).AsEnumerable();

            // 取出父ID
            string asnIdStr = drs[0][ImportDataHandle.ParentId].ToString().Trim();
            // If ParentId fails to parse, asnId is 0 and the lookups below run with that id.
            double asnId = 0;
            double.TryParse(asnIdStr, out asnId);

            // 取出原来的送货明细
            var originDeliveryDetails = AppRuntime.Service.Resolve<AsnService>().GetAsnDeliveryDetailsNoBill(asnId);

            // 当原来送货明细不为空 且 原来的送货明品里 发运订单号不为空 代表原来送货明细是发运订单带过来的
            if (originDeliveryDetails.Count > 0 && originDeliveryDetails.Any(f => f.ShippingOrderNo.IsNotEmpty()))
            {
                // 查找ASN里原来ASN头单据，当生产退料、销售退货关联发运订单进行提示
                var defaultAsn = RF.GetById<Asn>(asnId);
                // This throw is outside the per-row try, so it aborts the whole import instead of
                // marking a row.
                if (defaultAsn.OrderType == OrderType.生产退料 || defaultAsn.OrderType == OrderType.销售退货)
                {
                    throw new ValidationException("当订单类型为“生产退料、销售退货”之一时，已有的送货明细不能是关联发运订单".L10N());
                }
            }

            // 取出物料编码信息
            var itemCodes = datas.Select(p => p.ItemCode).ToList();
            // 根据物料编码取出物料
            var items = AppRuntime.Service.Resolve<ItemController>().GetItems(itemCodes);

            // Keyed by item id. SetValue rejects rows whose item has no entry here.
            var itemPackRuleDtldics =
                AppRuntime.Service.Resolve<PackageController>().GetItemsMasterUnit(items.Select(a => a.Id).ToList());

            // 查询有扩展属性的物料
            var itemExtProps = AppRuntime.Service.Resolve<ItemController>().GetPropertyValueListByItemId(items.Where(a => a.EnableExtendProperty).Select(a => a.Id).ToList());

            // 循环所有的送货明细
            var rstDeliverys = new EntityList<AsnDeliveryDetail>();
            // 1 means no row has failed so far and 2 means at least one has. It never goes back to
            // 1.
            byte isError = 1;
            foreach (var mainDataItem in datas)
            {
                try
                {
                    var item = items.FirstOrDefault(p => p.Code == mainDataItem.ItemCode);
                    if (item == null)
                    {
                        isError = 2;
                        var errorInfo = "物料在物料表中不存在[Code={0}]".L10nFormat(mainDataItem.ItemCode);
                        AppendErrorMsg(mainDataItem.DetailInfo, ImportDataHandle.MessageColumnName, errorInfo);
                    }
                    else
                    {
                        // The continue skips SetValue, so no detail is built for this row.
                        if (item.EnableExtendProperty && mainDataItem.ItemExtPropName.IsNullOrEmpty())
                        {
                            isError = 2;
                            var errInfo = "物料{0}需要录入物料扩展属性".L10nFormat(mainDataItem.ItemCode);
                            AppendErrorMsg(mainDataItem.DetailInfo, ImportDataHandle.MessageColumnName, errInfo);
                            continue;
                        }
                        SetValue(mainDataItem.DetailInfo, item, itemExtProps, itemPackRuleDtldics, originDeliveryDetails, asnId, rstDeliverys);
                        // SetValue reports problems by appending to the row instead of throwing,
                        // so the message column is checked afterwards.
                        if (!string.IsNullOrEmpty(mainDataItem.DetailInfo[ImportDataHandle.MessageColumnName].ToString()))
                            isError = 2;
                    }
                }
                catch (Exception ex)
                {
                    isError = 2;
                    var errorSetValue = string.Empty;
                    // Only a ValidationException's own message reaches the row, and every other
                    // exception is recorded with a fixed localized text.
                    var e = ex.GetBaseException();
                    if (e is ValidationException)
                        errorSetValue = (e as ValidationException).Message;
                    else
                        errorSetValue = "导入需要较长时间，请稍后查询结果！".L10N();
                    AppendErrorMsg(mainDataItem.DetailInfo, ImportDataHandle.MessageColumnName, errorSetValue);
                    continue;
                }
            }
            // All-or-nothing: rows that built correctly are still not saved if any other row
            // failed.
            if (isError == 1 && rstDeliverys.Count > 0)
                RepositoryFactory.Save(rstDeliverys);
        }

        /// <summary>
        /// Resolves the row's extended properties against the item's defined values, then adds a
        /// new detail to rst unless the item lacks a package rule or an identical detail already
        /// exists. Problems are appended to dataRow.
        /// </summary>
        void SetValue(DataRow dataRow, Item item, List<Items.ProductBoms.Models.ItemPropertyInfo> itemExtProps, Dictionary<double, ItemPackageRuleDetail> itemPackRuleDtldics, EntityList<AsnDeliveryDetail> deliverys, double asnId, EntityList<AsnDeliveryDetail> rst)
        {
            bool isValid = true;
            var itemExtPropName = string.Empty;
            var itemExtProp = string.Empty;
            var orderLineNo = dataRow["相关单行号"].ToString();
            var orderNo = dataRow["相关单号"].ToString();
            if (item.EnableExtendProperty)//获取物料扩展属性
            {
                var prop = itemExtProps.Where(a => a.RelationId == item.Id).ToList();
                // Ordering by DefinitionId before grouping by name makes the built strings follow
                // definition order, not input order. With Color (id 3) and Height (id 5), input
                // "Height:1m;Color:Red" yields "Color:Red;Height:1m" and "3:Red;5:1m". Input
                // segments matching no definition are ignored.
                prop.OrderBy(a => a.DefinitionId).GroupBy(a => a.DefinitionName).ForEach(p =>
                {
                    var strArr = dataRow["物料扩展属性"].ToString().Split(';');//取出物料扩展属性
                    // Substring match: a segment counts if it contains "Name:" anywhere, not only
                    // at its start.
                    var arr = strArr.Where(a => a.IndexOf(p.Key + ":") >= 0).ToList();//取出与当前物料扩展属性相同的值
                    if (arr.Count == 0)
                    {
                        isValid = false;
                        var errorInfo = "物料扩展属性[{1}]没有录入或格式不正确，正确格式如[颜色:红色;高度:1米]；".L10nFormat(item.Code, p.Key);
                        AppendErrorMsg(dataRow, ImportDataHandle.MessageColumnName, errorInfo);
                        // The return leaves only this group's lambda. Remaining definitions are
                        // still checked, so one row can collect several messages.
                        return;
                    }
                    else if (arr.Count > 1)
                    {
                        isValid = false;
                        var errorInfo1 = "物料扩展属性[{1}]重复录入；".L10nFormat(item.Code, p.Key);
                        AppendErrorMsg(dataRow, ImportDataHandle.MessageColumnName, errorInfo1);
                        return;
                    }
                    //取出扩展属性的值
                    var value = arr.First().Split(':')[1];
                    // The value must equal one of the values defined for this property on the
                    // item.
                    var itemPropertys = p.FirstOrDefault(a => a.Value == value);
                    if (itemPropertys == null)
                    {
                        isValid = false;
                        var errorInfo2 = "物料扩展属性[{1}]没有值[{2}]或格式不正确，正确格式如[颜色:红色;高度:1米]；".L10nFormat(item.Code, p.Key, value);
                        AppendErrorMsg(dataRow, ImportDataHandle.MessageColumnName, errorInfo2);
                        return;
                    }
                    itemExtPropName += p.Key + ":" + value + ";";
                    itemExtProp += itemPropertys.DefinitionId + ":" + value + ";";
                });
                if (isValid && itemExtPropName.IsNotEmpty())
                {
                    // Drops the trailing ';' left by the loop.
                    itemExtPropName = itemExtPropName.Remove(itemExtPropName.Length - 1, 1);
                    itemExtProp = itemExtProp.Remove(itemExtProp.Length - 1, 1);
                }
            }
            else
            {
                itemExtPropName = string.Empty;
            }

            //根据物料ID获取包装规则维护明细ID
            if (isValid)
            {
                // Nothing is added for an item without a master-unit package rule.
                if (!itemPackRuleDtldics.ContainsKey(item.Id))
                {
                    var errorInfo2 = "物料{0}没有配置物料包装规则".L10nFormat(item.Code);
                    AppendErrorMsg(dataRow, ImportDataHandle.MessageColumnName, errorInfo2);
                    return;
                }

                // 去重处理，判断是否存在相同物料、相同物料扩展属性、相同相关单号和相关单行号的送货明细
                var delivery = deliverys.FirstOrDefault(p => p.ItemId == item.Id && p.ItemExtPropName == itemExtPropName && p.OrderNo == orderNo && p.OrderLineNo == orderLineNo);

                // Only details that existed before this import are compared here. Repeats among
                // the imported rows are caught by VaildItemCode.
                if (delivery == null)
                {
                    //默认情况下使用主单位对应的包装规则维护明细里的包装数量  E.g:5*100
                    var packRuleDtldics = itemPackRuleDtldics.FirstOrDefault(a => a.Key == item.Id).Value;
                    // ExpectQty uses decimal.Parse on the raw cell. It relies on VaildQty having
                    // flagged unparsable values, which stops processing before this point.
                    var asnDlvDetail =
                        new AsnDeliveryDetail
                        {
                            ItemId = item.Id,
                            ExpectQty = decimal.Parse(dataRow["预期数量(主)"].ToString()),
                            AsnId = asnId,
                            ItemExtPropName = itemExtPropName,
                            ItemExtProp = itemExtProp,
                            OrderLineNo = orderLineNo,
                            OrderNo = orderNo,
                            ItemPackQty = packRuleDtldics.Qty,
                            ItemPackageRuleId = packRuleDtldics.ItemPackageRuleId,
                            ItemPackageRuleDetailId = packRuleDtldics.Id
                        };
                    rst.Add(asnDlvDetail);
                }
                else
                {
                    var errorInfo3 = "物料在当前送货明细已存在。物料编码为:{0}扩展属性:{1}相关单号{2},相关单行号{3}".L10nFormat(item.Code, itemExtPropName, orderNo, orderLineNo);
                    AppendErrorMsg(dataRow, ImportDataHandle.MessageColumnName, errorInfo3);
                }
            }
        }

        /// <summary>
        /// Returns -1 when the name is not in the list.
        /// </summary>
        int ColIndex(string columnName)
        {
            return columnNameList.IndexOf(columnName);
        }
        /// <summary>
        /// Uses += so messages from several checks accumulate in the same cell.
        /// </summary>
        void AppendErrorMsg(DataRow row, string columnName, string errorMsg)
        {
            row[columnName] += errorMsg;
        }



        /// <summary>
        /// Clears the duplicate-check keys collected by VaildItemCode.
        /// </summary>
        public void Dispose()
        {
            if (ItemDic != null)
                ItemDic.Clear();
        }
    }
}
