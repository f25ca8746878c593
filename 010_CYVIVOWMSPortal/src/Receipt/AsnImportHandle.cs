/*
 * Validates the rows of an imported sheet against suppliers, warehouses, items and purchase
 * orders, then builds one PtAsn with one detail per row and saves it. CreaetColumnValid returns
 * per-column validators. These only append text to each row's message column and always return
 * true, while filling private dictionaries that act as caches. The validators must have run on the
 * rows before ProcessBusinessDataHandle, which reads the supplier, warehouse and item caches.
 * ProcessBusinessDataHandle runs cross-row purchase-order checks and stops if any row carries a
 * message. Otherwise it builds the header from the first row and a detail per row, and saves only
 * when no row threw. Dispose clears every cache.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.CSM.Suppliers;
using CYVIVO.CSM.Customers;
using CYVIVO.Core.Enums;
using CYVIVO.Warehouses;
using CYVIVO.PO.PurchaseOrders;
using CYVIVO.Items;
using CYVIVO.Packages;
using CYVIVO.WMS.Receipt.Configs;
using CYVIVO.WMS.Inspections;
using CYVIVO.Common.Configs;
using CYVIVO.Common.ImportHelper;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Receipt;

namespace CYVIVO.WMS.Portal.Receipt
{
    /// <summary>
    /// ASN出货单导入
    /// </summary>
    [Service(FallbackType = typeof(AsnImportHandle), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class AsnImportHandle : IDisposable, IBusinessImport
    {
        /// <summary>
        /// 导入的列名称顺序非常重要,要与导入模板一致
        /// </summary>
        private List<string> columnNameList = new List<string>
            {
                "供应商编码",
                "订单类型",
                "收货仓库名称",
                "交货时间",
                "采购订单号",
                "采购订单行号",
                "物料编码",
                "本次送货数量",
                "生产日期",
                "失效日期",
                "生产批次",
                "LotAtt05",
                "LotAtt06",
                "LotAtt07",
                "LotAtt08",
                "LotAtt09",
                "LotAtt10",
                "LotAtt11",
                "LotAtt12",
            };

        /// <summary>
        /// 获取或设置字段名称集合
        /// </summary>
        /// <returns></returns>
        public List<string> ColumnNameList
        {
            // This same list is what CreaetColumnValid indexes by position and ColIndex searches
            // by name.
            get { return columnNameList; }
            // A replacement list must keep at least 19 entries for the positional indexing in
            // CreaetColumnValid, and keep the original names, or ColIndex returns -1 for them.
            set { columnNameList = value; }
        }

        /// <summary>
        /// 获取或设置字段验证集合
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }

        /// <summary>
        /// 创建字段验证集合
        /// </summary>
        /// <returns></returns>
        public IBusinessImport CreaetColumnValid()
        {
            // Each call builds a new dictionary, so earlier validators are discarded; Add throws
            // ArgumentException if the list holds a duplicate column name.
            ColumnValidList = new Dictionary<string, ValidColumn>();
            // Each ValidColumn takes the expected data type, a required flag and an optional
            // validator delegate with the signature (object, out string, DataRow).
            ColumnValidList.Add(columnNameList[0], new ValidColumn(ImportDataType.String, true, VaildSupplierCode));
            // The order-type validator compares the cell text with the display labels of the
            // OrderType members.
            ColumnValidList.Add(columnNameList[1], new ValidColumn(ImportDataType.Int, true, VaildOrderType));
            ColumnValidList.Add(columnNameList[2], new ValidColumn(ImportDataType.String, true, VaildWarehouse));
            ColumnValidList.Add(columnNameList[3], new ValidColumn(ImportDataType.Date, true, VaildDeliveryDate));
            // Purchase order number and line number get no per-cell validator; they are checked
            // across rows in VaildData and ValidPoData.
            ColumnValidList.Add(columnNameList[4], new ValidColumn(ImportDataType.String, false));
            ColumnValidList.Add(columnNameList[5], new ValidColumn(ImportDataType.String, false));
            // The item validator also reads the supplier and order-type cells of the same row and
            // the supplier cache.
            ColumnValidList.Add(columnNameList[6], new ValidColumn(ImportDataType.String, true, VaildItem));
            // Quantity is required; VaildData and ProcessBusinessDataHandle later parse its text
            // with decimal.Parse and Convert.ToDecimal.
            ColumnValidList.Add(columnNameList[7], new ValidColumn(ImportDataType.Decimal, true));
            // Production and expiry dates are optional and only format-checked here, through
            // VaildDataFormat.
            ColumnValidList.Add(columnNameList[8], new ValidColumn(ImportDataType.Date, false, VaildProductDate));
            ColumnValidList.Add(columnNameList[9], new ValidColumn(ImportDataType.Date, false, VaildDiseffectDate));
            // Lot and the text lot attributes have no validator here; HandleAsnDtlLotData checks
            // them against the item's batch program.
            ColumnValidList.Add(columnNameList[10], new ValidColumn(ImportDataType.Text, false));
            // LotAtt05 is declared decimal because HandleAsnDtlLotData converts it with
            // Convert.ToDecimal.
            ColumnValidList.Add(columnNameList[11], new ValidColumn(ImportDataType.Decimal, false));
            ColumnValidList.Add(columnNameList[12], new ValidColumn(ImportDataType.Decimal, false));
            ColumnValidList.Add(columnNameList[13], new ValidColumn(ImportDataType.Text, false));
            ColumnValidList.Add(columnNameList[14], new ValidColumn(ImportDataType.Text, false));
            ColumnValidList.Add(columnNameList[15], new ValidColumn(ImportDataType.Text, false));
            ColumnValidList.Add(columnNameList[16], new ValidColumn(ImportDataType.Text, false));
            // LotAtt11 and LotAtt12 are format-checked as dates through VaildDataFormat.
            ColumnValidList.Add(columnNameList[17], new ValidColumn(ImportDataType.Date, false, VaildLotAtt11));
            ColumnValidList.Add(columnNameList[18], new ValidColumn(ImportDataType.Date, false, VaildLotAtt12));

            // Returning this lets the caller chain the call.
            return this;
        }

        #region 各种字段验证

        //供应商
        private Dictionary<string, Supplier> dicSupplier;

        /// <summary>
        /// 供应商验证
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="messageTip"></param>
        /// <returns></returns>
        private bool VaildSupplierCode(object obj, out string messageTip, DataRow dr)
        {
            double supplierId;
            messageTip = string.Empty;
            // Only the first call does any work: once dicSupplier exists every later row returns
            // at once, so only the first validated row's supplier is looked up and cached.
            if (dicSupplier != null)
                return true;
            // The dictionary has just been created, so the ContainsKey test that follows is false
            // on this path.
            dicSupplier = new Dictionary<string, Supplier>();
            string code = obj.ToString();
            if (dicSupplier.ContainsKey(code))
                return true;
            // The supplier is looked up by the code text; ImportAsnData and VaildItem later read
            // it back from dicSupplier with the same text.
            var supplier = AppRuntime.Service.Resolve<SupplierController>().GetSupplier(code);
            if (supplier == null)
            {
                // The message is appended to the row's message column and the method still returns
                // true, because failure is reported only through that column.
                messageTip = "供应商不存在;".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;
            }
            else
                supplierId = supplier.Id;
            // The link list is fetched for the current user id, and each entry carries a
            // SupplierId to compare with the supplier found.
            var supplierUsers = AppRuntime.Service.Resolve<SupplierController>().GetUsersBySupplier(AppRuntime.Identity.UserId);
            // The supplier is cached only when this list is non-empty and contains its Id; with an
            // empty list neither a cache entry nor a message is written.
            if (supplierUsers.Count <= 0)
                return true;
            if (supplierUsers.Where(p => p.SupplierId == supplierId).ToList().Count > 0)
            {
                dicSupplier.Add(code, supplier);
            }
            else
            {
                // This message is written when the user has links but none point to this supplier.
                messageTip = "供应商编码不是有效关联供应商;".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
            }
            return true;
        }
        //订单类型
        private Dictionary<int, string> dicOrderType;

        /// <summary>
        /// 订单类型验证
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="messageTip"></param>
        /// <returns></returns>
        private bool VaildOrderType(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;
            // Like the supplier check, only the first call validates; later rows skip because
            // dicOrderType is no longer null.
            if (dicOrderType == null)
            {
                dicOrderType = new Dictionary<int, string>();
                if (!obj.ToString().IsNullOrEmpty())
                {
                    // Only the exact display labels of the two OrderType members pass, by plain
                    // string equality.
                    if (obj.ToString() != OrderType.采购入库.ToLabel() && obj.ToString() != OrderType.VMI入库.ToLabel())
                    {
                        messageTip = "订单类型只能是采购入库或VMI入库!".L10N();
                        AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    }
                    else
                    {
                        // The accepted label is mapped back to its enum value and stored with the
                        // label as the value.
                        int orderType = 0;
                        if (obj.ToString() == OrderType.采购入库.ToLabel())
                            orderType = (int)OrderType.采购入库;
                        if (obj.ToString() == OrderType.VMI入库.ToLabel())
                            orderType = (int)OrderType.VMI入库;
                        dicOrderType.Add(orderType, obj.ToString());
                    }
                }
                else
                {
                    // An empty cell gets its own message instead of the label message.
                    messageTip = "订单类型不能为空!".L10N();
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                }
            }
            return true;
        }

        //仓库
        private Dictionary<string, Warehouse> dicWarehouse;

        /// <summary>
        /// 收货仓库验证
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private bool VaildWarehouse(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;
            // Only the first row's warehouse is looked up; ImportAsnData later reads dicWarehouse
            // with the first row's warehouse text, so the key must match that cell.
            if (dicWarehouse == null)
            {
                dicWarehouse = new Dictionary<string, Warehouse>();
                var code = obj.ToString();
                if (!dicWarehouse.ContainsKey(code))
                {
                    // The warehouse is found by the cell text through GetWarehousedatas and cached
                    // under that same text.
                    var warehouse = AppRuntime.Service.Resolve<WarehouseController>().GetWarehousedatas(code);
                    if (warehouse != null)
                    {
                        dicWarehouse.Add(code, warehouse);
                    }
                    else
                    {
                        // The not-found message goes to the first validated row, and no later row
                        // is checked.
                        messageTip = "仓库不存在;".L10nFormat(code);
                        AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    }
                }
            }
            return true;
        }

        //交货日期
        private Dictionary<string, DateTime> dicDeliveryDate;
        /// <summary>
        /// 交货日期验证
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private bool VaildDeliveryDate(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;
            // Only the first call checks the delivery date; later rows return at once.
            if (dicDeliveryDate == null)
            {
                dicDeliveryDate = new Dictionary<string, DateTime>();
                if (obj != null)
                {
                    DateTime date;
                    // DateTime.TryParse uses the current culture, so any format that culture
                    // accepts passes, not only the one named in the message.
                    if (DateTime.TryParse(obj.ToString(), out date))
                    {
                        // The compare is against midnight today, so a delivery date of today
                        // passes and only earlier days are rejected.
                        if (date < DateTime.Now.Date)
                        {
                            messageTip = "交货时间必须大于当天时间!".L10N();
                            AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                        }
                        else
                        {
                            // The parsed date is cached under its original text.
                            dicDeliveryDate.Add(obj.ToString(), date);
                        }

                    }
                    else
                    {
                        messageTip = "交货时间格式错误,格式要求(yyyy-MM-dd)!".L10N();
                        AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    }
                }
                else
                {
                    messageTip = "交货时间不能为空!".L10N();
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                }
            }
            return true;
        }
        /// <summary>
        /// 生产日期验证
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private bool VaildProductDate(object obj, out string messageTip, DataRow dr)
        {
            // This is only a format check and returns true whatever the outcome; any message is
            // already appended by VaildDataFormat.
            messageTip = VaildDataFormat(obj, dr, "生产日期");
            return true;
        }
        /// <summary>
        /// 失效日期验证
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private bool VaildDiseffectDate(object obj, out string messageTip, DataRow dr)
        {
            messageTip = VaildDataFormat(obj, dr, "失效日期");
            return true;
        }
        /// <summary>
        /// 批次属性11验证
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private bool VaildLotAtt11(object obj, out string messageTip, DataRow dr)
        {
            messageTip = VaildDataFormat(obj, dr, "批次属性11");
            return true;
        }
        /// <summary>
        /// 批次属性12验证
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private bool VaildLotAtt12(object obj, out string messageTip, DataRow dr)
        {
            messageTip = VaildDataFormat(obj, dr, "批次属性12");
            return true;
        }

        /// <summary>
        /// 通用日期验证
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private string VaildDataFormat(object obj, DataRow dr, string title)
        {
            // Returns an empty string when the text parses as a date, otherwise a message that
            // names the column title and the offending value.
            DateTime date;
            string messageTip = string.Empty;
            if (!DateTime.TryParse(obj.ToString(), out date))
            {
                messageTip = title + "时间格式错误,格式要求(yyyy-MM-dd)!当前值[" + (obj != null ? obj.ToString() : null) + "]。".L10N();
                // The message is appended to the row here, so callers only pass it on through
                // their out parameter.
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
            }
            return messageTip;
        }

        //物料
        private Dictionary<string, double> dicItem;
        /// <summary>
        /// 物料主索引验证
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private bool VaildItem(object obj, out string messageTip, DataRow dr)
        {
            // VaildItem also creates dicPoDtl because VaildData and ProcessBusinessDataHandle read
            // it.
            if (dicItem == null)
            {
                dicItem = new Dictionary<string, double>();
            }
            if (dicPoDtl == null)
            {
                dicPoDtl = new Dictionary<string, double>();
            }
            messageTip = string.Empty;
            string code = obj.ToString();
            // An empty item code is reported on every row where it appears.
            if (!code.IsNullOrEmpty())
            {
                // Each distinct code is looked up once; later rows with the same code skip this
                // block, so any item message lands only on the first row with that code.
                if (!dicItem.ContainsKey(code))
                {
                    var item = AppRuntime.Service.Resolve<ItemController>().GetItem(code);
                    if (item != null)
                    {
                        // Column 1 is the order type by position; VMI rows need an extra
                        // supplier–item check.
                        if (dr[1].ToString() == OrderType.VMI入库.ToLabel())
                        {
                            // The supplier Id comes from dicSupplier under the row's supplier
                            // code, so the supplier validator must have cached that code before
                            // this runs.
                            var vmiItem = AppRuntime.Service.Resolve<SupplierController>().GetVMIItem(dicSupplier[dr[0].ToString()].Id, null);
                            // The item must appear among the supplier's VMI items, matched by item
                            // Id.
                            var vmiSupplier = vmiItem.FirstOrDefault(p => p.Id == item.Id);
                            if (vmiSupplier == null)
                            {
                                messageTip = "物料编码:{0}不存在供应商与物料关系表中或不是VMI采购供应模式!".L10nFormat(code);
                                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                            }
                        }
                        // The item is cached even when the VMI check fails, because its Id is
                        // needed later for PO matching and the detail's ItemId.
                        dicItem.Add(code, item.Id);
                    }
                    else
                    {
                        // The item code is not in the item master, so nothing is cached and later
                        // rows with this code are looked up again.
                        messageTip = "物料编码:[{0}]不存在物料表中,请维护物料基础资料!".L10nFormat(code);
                        AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    }
                }

            }
            else
            {
                messageTip = "物料编码不能为空!".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
            }

            return true;

        }

        #endregion

        #region 通用数据验证

        /// <summary>
        /// 数据验证
        /// </summary>
        /// <param name="drs"></param>
        /// <returns></returns>
        private DataRow[] VaildData(DataRow[] drs)
        {
            // The PO caches are created lazily here because ValidPoData and the checks below read
            // them.
            if (dicPurchaseOrder == null)
            {
                dicPurchaseOrder = new Dictionary<string, PurchaseOrder>();
            }
            if (dicPurchaseOrderDetail == null)
            {
                dicPurchaseOrderDetail = new Dictionary<string, PurchaseOrderDetail>();
            }

            if (dicPoDtl == null)
            {
                dicPoDtl = new Dictionary<string, double>();
            }
            // The first pass checks each row on its own and fills the PO caches.
            drs.ForEach(p =>
            {
                var poNo = p[4].ToString();
                var poLineNo = p[5].ToString();
                var itemCode = p[6].ToString();
                var itemDtlCode = string.Empty;
                // decimal.Parse throws FormatException on non-numeric text, so it relies on the
                // earlier Decimal column check.
                var Qty = decimal.Parse(p[7].ToString());
                // ValidPoData must run before the checks below, since they read the PO and PO-line
                // caches it fills.
                ValidPoData(p, dicPurchaseOrder, dicPurchaseOrderDetail);
                // The PO line's item code is fetched only for the mismatch message.
                if (!poLineNo.IsNullOrEmpty() && dicPurchaseOrderDetail.ContainsKey(poLineNo))
                {
                    itemDtlCode = dicPurchaseOrderDetail[poLineNo].Item.Code;
                }
                // When a line number is given, the PO line's ItemId must equal the cached Id of
                // the row's item code; the test is skipped when the item was not cached.
                if (!poLineNo.IsNullOrEmpty() && dicPurchaseOrderDetail.ContainsKey(poLineNo) && dicItem.ContainsKey(itemCode) && !itemCode.IsNullOrEmpty() && dicPurchaseOrderDetail[poLineNo].ItemId != dicItem[itemCode])
                {
                    AppendErrorMsg(p, ImportDataHandle.MessageColumnName, "物料编码:[{0}]必须与采购订单明细中的物料编码[{1}]一致!".L10nFormat(itemCode, itemDtlCode));
                }
                // With no line number, the PO line is found by item; rows whose item code is
                // already in dicPoDtl skip this, so only the first such row per item is resolved
                // and checked.
                if (poLineNo.IsNullOrEmpty() && !poNo.IsNullOrEmpty() && dicPurchaseOrder.ContainsKey(poNo) && !itemCode.IsNullOrEmpty() && !dicPoDtl.ContainsKey(itemCode))
                {
                    var poDtls = dicPurchaseOrder[poNo].PurchaseOrderDetailList.Where(c => c.ItemId == dicItem[itemCode]).ToList();
                    // The match must be unique: zero lines or several lines with the same item
                    // both give the same message.
                    if (poDtls.Count == 1)
                    {
                        var poDtl = dicPurchaseOrder[poNo].PurchaseOrderDetailList.FirstOrDefault(c => c.ItemId == dicItem[itemCode]);
                        // The row's own quantity is checked against the single matching line.
                        var tip = ValidPoDtl(poDtl, poDtl.LineNo, Qty);
                        if (!tip.IsNullOrEmpty())
                        {
                            AppendErrorMsg(p, ImportDataHandle.MessageColumnName, tip);
                        }
                        else
                        {
                            // The item code is mapped to the line Id so ProcessBusinessDataHandle
                            // can set PurchaseOrderDetailId for rows without a line number.
                            dicPoDtl.Add(itemCode, poDtls.FirstOrDefault().Id);
                        }

                    }
                    else
                    {
                        AppendErrorMsg(p, ImportDataHandle.MessageColumnName, "物料编码:[{0}]不存在采购单明细中或者存在多个相同物料!".L10nFormat(itemCode));
                    }
                }
            });
            // The totals check runs only when the per-row pass left no message on any row.
            if (!drs.Any(p => !string.IsNullOrEmpty(p[ImportDataHandle.MessageColumnName].ToString())))
            {
                // Rows are grouped by PO number, line number and item code so that totals can be
                // checked against a PO line.
                var results = drs.GroupBy(p => new { poNo = p[4].ToString(), poLineNo = p[5].ToString(), itemCode = p[6].ToString() })
                    .Select(t => new { poNo = t.Key.poNo, poLineNo = t.Key.poLineNo, itemCode = t.Key.itemCode, dtls = t.ToList() }).ToList();

                results.ForEach(p =>
                {
                    decimal sumQty = 0;
                    // The group total is summed by filtering drs again on the same three keys; for
                    // example, rows of 30 and 40 against an un-received 60 each pass alone, but
                    // the total of 70 fails.
                    drs.Where(t => t[4].ToString() == p.poNo && t[5].ToString() == p.poLineNo && t[6].ToString() == p.itemCode).ForEach(t =>
                    {
                        decimal qty = decimal.Parse(t[7].ToString());
                        sumQty += qty;

                    });
                    if (!p.poNo.IsNullOrEmpty() && dicPurchaseOrder.ContainsKey(p.poNo) && !p.itemCode.IsNullOrEmpty())
                    {
                        // The PO line is the first one with the same ItemCode, whatever line
                        // number the group carries.
                        var poDtl = dicPurchaseOrder[p.poNo].PurchaseOrderDetailList.FirstOrDefault(x => x.ItemCode == p.itemCode);
                        var tip = ValidPoDtl(poDtl, poDtl.LineNo, sumQty);
                        // The totals message is attached to the batch's first row, not to a row of
                        // the offending group.
                        if (!tip.IsNullOrEmpty()) AppendErrorMsg(drs[0], ImportDataHandle.MessageColumnName, tip);
                    }
                });

            }
            // The same array is returned; its rows now hold any appended messages.
            return drs;
        }
        /// <summary>
        /// POs keyed by PO number text, filled by ValidPoData and read when checking rows and
        /// building details.
        /// </summary>
        private Dictionary<string, PurchaseOrder> dicPurchaseOrder;

        /// <summary>
        /// PO lines keyed by the line-number text alone; a line is added only after its first row
        /// passes the quantity check.
        /// </summary>
        private Dictionary<string, PurchaseOrderDetail> dicPurchaseOrderDetail;

        /// <summary>
        /// Item code to PO line Id, for rows that give a PO number but no line number.
        /// </summary>
        private Dictionary<string, double> dicPoDtl;

        /// <summary>
        /// 采购订单数据验证
        /// </summary>
        /// <param name="p"></param>
        /// <param name="dicPurchaseOrder"></param>
        /// <param name="dicPurchaseOrderDetail"></param>
        private void ValidPoData(DataRow p, Dictionary<string, PurchaseOrder> dicPurchaseOrder, Dictionary<string, PurchaseOrderDetail> dicPurchaseOrderDetail)
        {
            var orderType = p[1].ToString();
            var poNo = p[4].ToString();
            var poLineNo = p[5].ToString();
            decimal Qty = decimal.Parse(p[7].ToString());
            // The PO number is mandatory only for the purchase order type; VMI rows may leave it
            // blank.
            if (poNo.IsNullOrEmpty() && orderType == OrderType.采购入库.ToLabel())
            {
                AppendErrorMsg(p, ImportDataHandle.MessageColumnName, "当订单类型为采购入库时,采购订单号不能为空;".L10N());
            }
            // Each PO number is fetched once per batch; an unknown number gets a message on every
            // row that uses it.
            if (!poNo.IsNullOrEmpty() && !dicPurchaseOrder.ContainsKey(poNo))
            {
                var po = AppRuntime.Service.Resolve<PurchaseOrderController>().GetPurchaseOrderData(poNo);
                if (po != null)
                {
                    dicPurchaseOrder.Add(poNo, po);
                }
                else
                {
                    AppendErrorMsg(p, ImportDataHandle.MessageColumnName, "采购订单号:[{0}]不存在!".L10nFormat(poNo));
                }
            }
            // A line number without a PO number is reported, and no line lookup follows.
            if (!poLineNo.IsNullOrEmpty() && poNo.IsNullOrEmpty())
            {
                AppendErrorMsg(p, ImportDataHandle.MessageColumnName, "当采购订单行号不为空时,采购订单号不能为空!".L10N());
            }
            if (!poLineNo.IsNullOrEmpty() && !poNo.IsNullOrEmpty() && dicPurchaseOrder.ContainsKey(poNo))
            {
                // The line is looked up by the cached PO's Id and the line-number text, and the
                // first match is taken.
                var detail = AppRuntime.Service.Resolve<PurchaseOrderController>().GetPurchaseOrderDetail(dicPurchaseOrder[poNo].Id, poLineNo, null).FirstOrDefault();
                if (detail != null)
                {
                    PurchaseOrderDetail existDetail;
                    // Only the first row per line number checks its own quantity; later rows skip
                    // and are covered by the totals check in VaildData. A line that fails is not
                    // cached, so later rows with it are fetched and checked again.
                    if (!dicPurchaseOrderDetail.TryGetValue(poLineNo, out existDetail))
                    {
                        var poDtlTip = ValidPoDtl(detail, poLineNo, Qty);
                        if (!poDtlTip.IsNullOrEmpty())
                        {
                            AppendErrorMsg(p, ImportDataHandle.MessageColumnName, poDtlTip);
                        }
                        else
                            dicPurchaseOrderDetail.Add(poLineNo, detail);
                    }
                }
                else
                {
                    // The line number does not exist on that PO.
                    AppendErrorMsg(p, ImportDataHandle.MessageColumnName, "采购订单行号:[{0}]不存在!".L10nFormat(poLineNo));
                }
            }
        }
        /// <summary>
        /// 信采购订单行验证
        /// </summary>
        /// <param name="poDtl"></param>
        /// <param name="poLineNo"></param>
        /// <param name="qty"></param>
        /// <returns></returns>
        private string ValidPoDtl(PurchaseOrderDetail poDtl, string poLineNo, decimal qty)
        {
            string messgae = string.Empty;
            // The config is read on every call, so a change applies to the next check.
            var asnConfig = ConfigService.GetConfig(new AsnIsEnabelConfig(), typeof(Asn)) as AsnIsEnabelConfigValue;
            // With IsUpExpectQty set, the limit is the quantity not yet ordered or received;
            // otherwise, also when the config is missing, it is the quantity not yet received. For
            // example, an un-received 50 rejects 60 and accepts exactly 50, since the test is
            // strictly greater.
            if (asnConfig != null && asnConfig.IsUpExpectQty)
            {
                if (qty > poDtl.UnDeliveredQty)
                {
                    messgae = "采购订单行号:[{0}]的送货数量[{1}]大于采购订单未建单未收数[{2}]!".L10nFormat(poLineNo, qty, poDtl.UnDeliveredQty);
                }
            }
            else
            {
                if (qty > poDtl.NotReceiveQty)
                {
                    messgae = "采购订单行号:[{0}]的送货数量[{1}]大于采购订单未收数[{2}]!".L10nFormat(poLineNo, qty, poDtl.NotReceiveQty);
                }
            }
            // An empty string means the quantity is within the limit.
            return messgae;
        }

        #endregion

        #region 数据处理

        /// <summary>
        /// 处理业务 逻辑
        /// </summary>
        public void ProcessBusinessDataHandle(DataRow[] drs)
        {

            // VaildData adds cross-row PO messages to the ones the column validators already
            // wrote.
            drs = VaildData(drs);
            // Any message on any row aborts before anything is built or saved.
            if (drs.Any(p => !string.IsNullOrEmpty(p[ImportDataHandle.MessageColumnName].ToString())))
            {//数据错误不操作 
                return;
            }
            // The projection is lazy and runs once in the foreach below; Field<string> needs
            // string-typed columns, and ColIndex maps each name to its position in columnNameList.
            IEnumerable<AsnImportDataViewModel> asnImportViewModel = drs.Select(g => new AsnImportDataViewModel
            {
                SupplierCode = g.Field<string>(ColIndex("供应商编码")),
                OrderType = g.Field<string>(ColIndex("订单类型")),
                WarehouseName = g.Field<string>(ColIndex("收货仓库名称")),
                DeliveryDate = g.Field<string>(ColIndex("交货时间")),
                PONo = g.Field<string>(ColIndex("采购订单号")),
                PODetailLineNo = g.Field<string>(ColIndex("采购订单行号")),
                ItemCode = g.Field<string>(ColIndex("物料编码")),
                Qty = g.Field<string>(ColIndex("本次送货数量")),
                ProductDate = g.Field<string>(ColIndex("生产日期")),
                InvalidDate = g.Field<string>(ColIndex("失效日期")),
                Lot = g.Field<string>(ColIndex("生产批次")),
                LotAtt05 = g.Field<string>(ColIndex("LotAtt05")),
                LotAtt06 = g.Field<string>(ColIndex("LotAtt06")),
                LotAtt07 = g.Field<string>(ColIndex("LotAtt07")),
                LotAtt08 = g.Field<string>(ColIndex("LotAtt08")),
                LotAtt09 = g.Field<string>(ColIndex("LotAtt09")),
                LotAtt10 = g.Field<string>(ColIndex("LotAtt10")),
                LotAtt11 = g.Field<string>(ColIndex("LotAtt11")),
                LotAtt12 = g.Field<string>(ColIndex("LotAtt12")),
                DetailInfo = g
            });

            // lineNo counts completed details; it drives header creation and the 1-based detail
            // numbers.
            int lineNo = 0;
            double asnMainId = 0;
            string msg = string.Empty;
            StorageLocation stageStorageLocation = null;
            // All rows go into this single ASN.
            PtAsn newAsn = new PtAsn();
            //获取所有物料的ID
            List<double> allItemId = dicItem.Select(a => a.Value).Distinct().ToList();
            //获取默认包装规则
            var defaultPkgRules = AppRuntime.Service.Resolve<PackageController>().GetDefaultItemPackageRuleByItemId(allItemId);
            //获取包装规则明细
            var itemRuleDtls = AppRuntime.Service.Resolve<PackageController>().GetMasterUnitItemPackageRuleDetails(defaultPkgRules.Select(q => q.Id).Distinct().ToList());

            // Each row becomes one detail; an exception in a row is caught and written to that row
            // instead of stopping the loop.
            foreach (AsnImportDataViewModel mainDataItem in asnImportViewModel)
            {
                try
                {
                    // The header is set up while lineNo is 0. Because lineNo rises only after a
                    // row completes, a failing first row makes the next row repeat the header
                    // setup.
                    if (lineNo == 0)
                    {
                        // The Id is generated before any detail so each detail's AsnId can point
                        // to it.
                        newAsn.GenerateId();
                        asnMainId = newAsn.Id;
                        // The header takes supplier, order type, warehouse and delivery date from
                        // this first row only.
                        ImportAsnData(newAsn, mainDataItem, dicSupplier);
                        // The stage location of the header warehouse becomes the receive location
                        // of every detail.
                        stageStorageLocation = AppRuntime.Service.Resolve<WarehouseController>().GetStageStorageLocation(newAsn.WarehouseId);
                    }
                    PtAsnDetail newAsnDtl = new PtAsnDetail();
                    newAsnDtl.AsnId = asnMainId;
                    // Detail numbers are 1-based text, so the first completed row gets "1".
                    newAsnDtl.LineNo = (lineNo + 1).ToString(); //明细行号
                    newAsnDtl.AsnState = AsnState.INIT;
                    if (!mainDataItem.PONo.IsNullOrEmpty())
                    {
                        // The PO Id comes from the cache that ValidPoData filled under this PO
                        // number.
                        newAsnDtl.PurchaseOrderId = dicPurchaseOrder[mainDataItem.PONo].Id;
                        newAsnDtl.OrderNo = mainDataItem.PONo;
                    }
                    if (!mainDataItem.PODetailLineNo.IsNullOrEmpty())
                    {
                        newAsnDtl.PurchaseOrderDetailId = dicPurchaseOrderDetail[mainDataItem.PODetailLineNo].Id;
                        newAsnDtl.PurchaseExpectQty = Math.Round(newAsnDtl.ExpectQty / newAsnDtl.ConvertFigre, 5);
                        // Purchase unit and conversion ratio are copied from the cached PO line.
                        newAsnDtl.PurchaseUnit = dicPurchaseOrderDetail[mainDataItem.PODetailLineNo].PurchaseUnit;
                        newAsnDtl.Numerator = dicPurchaseOrderDetail[mainDataItem.PODetailLineNo].Numerator;
                        newAsnDtl.Denominator = dicPurchaseOrderDetail[mainDataItem.PODetailLineNo].Denominator;

                    }

                    // Without a line number the PO line comes from the item-code map built in
                    // VaildData, but only when that map holds entries.
                    if (mainDataItem.PODetailLineNo.IsNullOrEmpty() && dicPoDtl.Count > 0)
                    {
                        newAsnDtl.PurchaseOrderDetailId = dicPoDtl[mainDataItem.ItemCode];
                    }

                    newAsnDtl.ItemId = dicItem[mainDataItem.ItemCode];
                    // ExpectQty must be set before HandleAsnDtlItemPkgRuleData, which multiplies
                    // it for volume and weight.
                    newAsnDtl.ExpectQty = Convert.ToDecimal(mainDataItem.Qty);
                    // The full item is loaded for its code, volume, weight and stock data.
                    var item = Domain.RF.GetById<Item>(newAsnDtl.ItemId);
                    //处理包装规则
                    HandleAsnDtlItemPkgRuleData(newAsnDtl, item, mainDataItem.ItemCode);
                    //到货储位
                    if (stageStorageLocation != null)
                    {
                        // Both the Id and the entity are set for the receive location.
                        newAsnDtl.ReceiveStorageLocationId = stageStorageLocation.Id;
                        newAsnDtl.ReceiveStorageLocation = stageStorageLocation;
                    }
                    //处理批次信息
                    HandleAsnDtlLotData(newAsnDtl, item, mainDataItem);

                    newAsnDtl.IsEncodingDisk = false;
                    newAsnDtl.QuaInspectionState = QuaInspectionState.Duty;//需检验状态
                    //处理包件数明细包装规则和货物数量等信息
                    HandleItemPackData(newAsnDtl, defaultPkgRules, itemRuleDtls, mainDataItem.ItemCode);

                    // The detail is added only after every step above succeeded.
                    newAsn.AsnDetailList.Add(newAsnDtl);
                    lineNo++;
                }
                catch (Exception ex)
                {
                    // When the data is not reached directly and an inner exception exists, its
                    // message is shown; msg is never reset, so one failed row blocks the save.
                    msg = !AppRuntime.Location.ConnectDataDirectly && ex.InnerException != null ? ex.InnerException.Message : ex.Message;
                    AppendErrorMsg(mainDataItem.DetailInfo, ImportDataHandle.MessageColumnName, msg);
                }
            }
            // The ASN is saved only when no row threw.
            if (msg.IsNullOrEmpty())
            {
                // The ASN and its details are saved in one call.
                RepositoryFactory.Save(newAsn);
            }
        }
        /// <summary>
        /// 处理批次信息
        /// </summary>
        /// <param name="asnDtl"></param>
        /// <param name="item"></param>
        /// <param name="mainDataItem"></param>
        private void HandleAsnDtlLotData(PtAsnDetail asnDtl, Item item, AsnImportDataViewModel mainDataItem)
        {
            var itemExtData = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(item.Id);
            // Without stock data or a batch flag, the default lot name is used.
            if (itemExtData == null || itemExtData.IsBatch == null)
            {
                asnDtl.Lot = "LotDefault";
            }
            var asnService = AppRuntime.Service.Resolve<AsnController>();
            // With the batch flag true, lot attributes are validated and copied; with it false,
            // neither branch runs and Lot is left unchanged.
            if (itemExtData != null && itemExtData.IsBatch == true)
            {
                //如果打开批次管理为正式批次
                asnDtl.Lot = BaseAsnDetail.LotProperty.Name;
                //获取批次方案明细
                EntityList<ItemBatchProgramDetail> iblds = AppRuntime.Service.Resolve<ItemBatchProgramController>().GetItemBatchProgramDetail(asnDtl.ItemId);
                // A batch-managed item with no batch program throws, and the loop records the
                // error on the row.
                if (iblds.Count == 0)
                {
                    throw new Domain.Validation.ValidationException("物料编号[{0}]有设置批次管理属性,未维护批次方案!".L10nFormat(item.Code));
                }
                // Each value is checked against the program detail named by the attribute; the
                // production date maps to LotAtt01 and the lot to LotAtt04.
                asnService.ValidateLotAttribute(mainDataItem.ProductDate, item.Code, iblds, "LotAtt01");
                asnService.ValidateLotAttribute(mainDataItem.Lot, item.Code, iblds, "LotAtt04");
                asnService.ValidateLotAttribute(mainDataItem.LotAtt05, item.Code, iblds, "LotAtt05");
                asnService.ValidateLotAttribute(mainDataItem.LotAtt06, item.Code, iblds, "LotAtt06");
                asnService.ValidateLotAttribute(mainDataItem.LotAtt07, item.Code, iblds, "LotAtt07");
                asnService.ValidateLotAttribute(mainDataItem.LotAtt08, item.Code, iblds, "LotAtt08");
                asnService.ValidateLotAttribute(mainDataItem.LotAtt09, item.Code, iblds, "LotAtt09");
                asnService.ValidateLotAttribute(mainDataItem.LotAtt10, item.Code, iblds, "LotAtt10");
                asnService.ValidateLotAttribute(mainDataItem.LotAtt11, item.Code, iblds, "LotAtt11");
                asnService.ValidateLotAttribute(mainDataItem.LotAtt12, item.Code, iblds, "LotAtt12");

                // Without a production date, the expiry date alone fills LotAtt02 and LotAtt01
                // stays unset.
                if (mainDataItem.ProductDate.IsNullOrEmpty())
                {
                    asnService.ValidateLotAttribute(mainDataItem.InvalidDate, item.Code, iblds, "LotAtt02");
                    asnDtl.LotAtt02 = Convert.ToDateTime(mainDataItem.InvalidDate);
                }
                else
                {

                    // With a production date present, LotAtt01 is set and the expiry is given or
                    // derived.
                    asnDtl.LotAtt01 = Convert.ToDateTime(mainDataItem.ProductDate);
                    if (mainDataItem.InvalidDate.IsNullOrEmpty())
                    {
                        // A missing expiry is computed from the shelf life by ComputeEndDate;
                        // without a shelf life it equals the production date.
                        if (itemExtData.ShelfLife != null)
                        {
                            asnDtl.LotAtt02 = AppRuntime.Service.Resolve<ItemExtController>().ComputeEndDate(itemExtData, asnDtl.LotAtt01.Value);
                        }
                        else
                        {
                            asnDtl.LotAtt02 = asnDtl.LotAtt01;
                        }
                    }
                    else
                    {
                        asnDtl.LotAtt02 = Convert.ToDateTime(mainDataItem.InvalidDate);
                    }

                    // Production after expiry throws; equal dates pass.
                    if (asnDtl.LotAtt01 > asnDtl.LotAtt02)
                    {
                        throw new Domain.Validation.ValidationException("失效日期:[{0}]不能比生产日期:[{1}]小".L10nFormat(asnDtl.LotAtt02, asnDtl.LotAtt01));
                    }
                }
                asnDtl.LotAtt04 = mainDataItem.Lot;
                // A blank LotAtt05 is stored as null, otherwise as a decimal.
                if (mainDataItem.LotAtt05.IsNullOrEmpty()) asnDtl.LotAtt05 = null;
                else asnDtl.LotAtt05 = Convert.ToDecimal(mainDataItem.LotAtt05);
                asnDtl.LotAtt06 = mainDataItem.LotAtt06;
                asnDtl.LotAtt07 = mainDataItem.LotAtt07;
                asnDtl.LotAtt08 = mainDataItem.LotAtt08;
                asnDtl.LotAtt09 = mainDataItem.LotAtt09;
                asnDtl.LotAtt10 = mainDataItem.LotAtt10;
                asnDtl.LotAtt11 = mainDataItem.LotAtt11;
                // A blank LotAtt12 is stored as null, otherwise as a date.
                if (mainDataItem.LotAtt12.IsNullOrEmpty()) asnDtl.LotAtt12 = null;
                else asnDtl.LotAtt12 = Convert.ToDateTime(mainDataItem.LotAtt12);
            }
        }


        /// <summary>
        /// 处理包装规则数据
        /// </summary>
        /// <param name="asnDtl"></param>
        /// <param name="item"></param>
        private void HandleAsnDtlItemPkgRuleData(PtAsnDetail asnDtl, Item item, string itemCode)
        {
            ItemPackageRule itemPkgRule = null;

            // The item's default package rule is tried first, with one lookup per detail.
            itemPkgRule = AppRuntime.Service.Resolve<PackageController>().GetDefaultItemPackageRuleByItemId(asnDtl.ItemId);
            if (itemPkgRule == null)
            {
                //物料自身没有默认规则使用拥有的第一个规则
                var itemPkgRules = AppRuntime.Service.Resolve<PackageController>().GetItemPackageRuleByItemId(asnDtl.ItemId);
                // With no default rule the item's first rule is used; an item with no rules
                // throws.
                if (itemPkgRules.Count == 0) throw new Domain.Validation.ValidationException("物料【{0}】需要配置包装规则".L10nFormat(itemCode));
                itemPkgRule = itemPkgRules.FirstOrDefault();
            }
            ItemPackageRuleDetail itemPkgRuleDtl = null;
            // The chosen rule must have a master detail, otherwise this throws.
            itemPkgRuleDtl = AppRuntime.Service.Resolve<PackageController>().GetMasterItemPackageRuleDetail(itemPkgRule.Id);
            if (itemPkgRuleDtl == null)
            {
                throw new Domain.Validation.ValidationException("物料【{0}】需要配置包装规则明细".L10nFormat(itemCode));
            }
            asnDtl.ItemPackageRuleId = itemPkgRule.Id;
            asnDtl.ItemPackageRule = itemPkgRule;
            asnDtl.ItemPackageRuleDetailId = itemPkgRuleDtl.Id;
            asnDtl.ItemPackageRuleDetail = itemPkgRuleDtl;
            // Volume and weight scale with the expected quantity, with a missing value counting as
            // 0; for example, 12 units of volume 0.5 give 6.
            asnDtl.Volume = asnDtl.ExpectQty * (item.Volume ?? 0);
            asnDtl.Weight = asnDtl.ExpectQty * (item.Weight ?? 0);
        }




        /// <summary>
        /// 处理包装数明细包装规则和货物数量等信息
        /// </summary>
        /// <param name="asnDtl"></param>
        /// <param name="itemPkgRules"></param>
        /// <param name="itemPkgRuleDtls"></param>
        /// <param name="itemCode"></param>
        private void HandleItemPackData(PtAsnDetail asnDtl, EntityList<ItemPackageRule> itemPkgRules, EntityList<ItemPackageRuleDetail> itemPkgRuleDtls, string itemCode)
        {

            // The rule comes from the list fetched in bulk before the loop, with the same fallback
            // to the item's first rule.
            var itemPackageRule = itemPkgRules.FirstOrDefault(p => p.ItemId == asnDtl.ItemId);
            if (itemPackageRule == null)
            {
                //物料自身没有默认规则使用拥有的第一个规则
                var pkgRules = AppRuntime.Service.Resolve<PackageController>().GetItemPackageRuleByItemId(asnDtl.ItemId);
                if (pkgRules.Count == 0)
                    throw new Domain.Validation.ValidationException("物料【{0}】需要配置包装规则".L10nFormat(itemCode));
                itemPackageRule = pkgRules.FirstOrDefault();
            }
            ItemPackageRuleDetail itemRuleDtl = null;
            // The detail is taken from the bulk list by rule Id; none found throws.
            itemRuleDtl = itemPkgRuleDtls.FirstOrDefault(p => p.ItemPackageRuleId == itemPackageRule.Id);
            if (itemRuleDtl == null)
            {
                throw new Domain.Validation.ValidationException("物料【{0}】需要配置包装规则明细".L10nFormat(itemCode));
            }
            // These assignments replace the rule and detail set earlier by
            // HandleAsnDtlItemPkgRuleData, since this runs later in the loop.
            asnDtl.ItemPackageRuleId = itemPackageRule.Id;
            asnDtl.ItemPackageRule = itemPackageRule;
            asnDtl.ItemPackageRuleDetailId = itemRuleDtl.Id;
            asnDtl.ItemPackageRuleDetail = itemRuleDtl;
            // ItemPackQty takes the quantity stored on the chosen rule detail.
            asnDtl.ItemPackQty = itemRuleDtl.Qty;
        }


        /// <summary>
        /// 导入ASN数据
        /// </summary>
        /// <param name="asn"></param>
        /// <param name="mainDataItem"></param>
        /// <param name="dicSupplier"></param>
        private void ImportAsnData(PtAsn asn, AsnImportDataViewModel mainDataItem, Dictionary<string, Supplier> dicSupplier)
        {
            var asnService = AppRuntime.Service.Resolve<AsnService>();
            asn.AsnState = AsnState.INIT;
            // The supplier Id is read from dicSupplier by the row's code; a missing key throws
            // KeyNotFoundException, which the loop records on the row.
            asn.SupplierId = dicSupplier[mainDataItem.SupplierCode].Id;
            if (mainDataItem.OrderType == OrderType.采购入库.ToLabel())
            {
                asn.OrderType = OrderType.采购入库;
                // Purchase-order ASNs get "*" as shipper code and name.
                asn.ShipperCode = "*";
                asn.ShipperName = "*";
            }
            if (mainDataItem.OrderType == OrderType.VMI入库.ToLabel())
            {
                asn.OrderType = OrderType.VMI入库;
                if (asn.SupplierId.HasValue)
                {
                    // For VMI, the shipper is the customer of type VMI supplier linked to this
                    // supplier; none found throws.
                    var vmiCustomer = AppRuntime.Service.Resolve<CustomerController>().GetCustomerData(CustomerType.VMI供应商, asn.SupplierId.Value);
                    if (vmiCustomer == null)
                    {
                        throw new Domain.Validation.ValidationException("未找到供应商【{0}】对应的VMI货主!".L10nFormat(dicSupplier[mainDataItem.SupplierCode].Code));
                    }
                    else
                    {
                        asn.ShipperId = vmiCustomer.Id;
                        asn.Shipper = vmiCustomer;
                        asn.ShipperCode = vmiCustomer.Code;
                        asn.ShipperName = vmiCustomer.Name;
                    }
                }
            }
            // The ASN number is requested only after OrderType is set, because GetAsnNo takes it.
            asn.No = asnService.GetAsnNo(asn.OrderType);
            // The warehouse Id is read from dicWarehouse under the row's warehouse text, as cached
            // by VaildWarehouse.
            asn.WarehouseId = dicWarehouse[mainDataItem.WarehouseName].Id;
            // The delivery date text is converted again here, since the validator only cached the
            // first row's value.
            asn.DeliveryDate = Convert.ToDateTime(mainDataItem.DeliveryDate);
            asn.PrepareState = GoodsPrepareState.理货完成;
            asn.AsnSource = AsnSource.导入创建;
        }
        #endregion

        /// <summary>
        /// 取得目标列的索引从0开始
        /// </summary>
        /// <param name="columnName">目标列名</param>
        /// <returns>从0开始目标列索引</returns>
        private int ColIndex(string columnName)
        {
            // IndexOf returns -1 for an unknown name, and DataRow.Field with -1 throws.
            return columnNameList.IndexOf(columnName);
        }

        /// <summary>
        /// 追加错误消息
        /// </summary>
        /// <param name="row">目标行</param>
        /// <param name="columnName">消息列名</param>
        /// <param name="errorMsg">错误消息</param>
        private void AppendErrorMsg(DataRow row, string columnName, string errorMsg)
        {
            // The indexer returns object, so += concatenates strings, turning DBNull into an empty
            // string; messages pile up in the order they are appended.
            row[columnName] += errorMsg;
        }

        /// <summary>
        /// Clearing and nulling the caches means a reused instance starts fresh, since the
        /// first-call validators test for null.
        /// </summary>
        public void Dispose()
        {
            if (dicSupplier != null)
            {
                dicSupplier.Clear();
                dicSupplier = null;
            }
            if (dicOrderType != null)
            {
                dicOrderType.Clear();
                dicOrderType = null;
            }
            if (dicWarehouse != null)
            {
                dicWarehouse.Clear();
                dicWarehouse = null;
            }
            if (dicDeliveryDate != null)
            {
                dicDeliveryDate.Clear();
                dicDeliveryDate = null;
            }


            if (dicPurchaseOrder != null)
            {
                dicPurchaseOrder.Clear();
                dicPurchaseOrder = null;
            }
            if (dicPurchaseOrderDetail != null)
            {
                dicPurchaseOrderDetail.Clear();
                dicPurchaseOrderDetail = null;
            }
            if (dicItem != null)
            {
                dicItem.Clear();
                dicItem = null;
            }
            if (dicPoDtl != null)
            {
                dicPoDtl.Clear();
                dicPoDtl = null;
            }
        }
    }
}
