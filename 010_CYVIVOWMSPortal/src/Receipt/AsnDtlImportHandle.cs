/*
 * Imports spreadsheet rows as detail lines of an existing ASN, in two phases that share the
 * dictionary caches below. CreaetColumnValid binds each expected column heading to a data type, a
 * required flag and, for some columns, a per-cell validator. Those validators look up the parent
 * ASN, items, purchase orders and order lines, cache what they find, and write problems into the
 * row's message column instead of stopping. ProcessBusinessDataHandle then runs only when no row
 * carries a message, builds one AsnDetail per row from the cached entities, package rules and lot
 * attributes, and saves the ASN once. Dispose empties the caches.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using CYVIVO.Services;
using CYVIVO.WMS.Configs;
using CYVIVO.Domain.Validation;
using CYVIVO.Common.ImportHelper;
using System.Threading.Tasks;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.WMS.Receipt;
using CYVIVO.Warehouses;
using CYVIVO.Items;
using CYVIVO.PO.PurchaseOrders;
using CYVIVO.Packages;
using CYVIVO.WMS.Inspections;
using CYVIVO.WMS.Common;
using CYVIVO.Core.Enums;
using CYVIVO.WMS.Receipt.Configs;
using CYVIVO.Core;

namespace CYVIVO.WMS.Portal.Receipt
{
#pragma warning disable RECS0165 // Asynchronous methods should return a Task instead of void
#pragma warning disable IDE0060 // Remove unused parameter
#pragma warning disable RECS0164 // Name does not follow convention

    /// <summary>
    /// The handler keeps state: the lookup dictionaries are filled during validation and read again
    /// when rows are processed, so validation and processing must run on the same instance.
    /// </summary>
    [Service(FallbackType = typeof(AsnDtlImportHandle), ServiceLifeStyle = ServiceLifeStyle.PerLifetimeScope)]
    public class AsnDtlImportHandle : IDisposable, IBusinessImport
    {


        #region 列名

        /// <summary>
        /// Expected headings in fixed order. Position matters twice: CreaetColumnValid binds rules
        /// by index into this list, and ColIndex turns a heading back into a DataRow column index,
        /// so the imported table's columns must follow this same order.
        /// </summary>
        private List<string> columnNameList = new List<string>
                {
                    "物料编码",
                    "预期数量(主)",
                    "采购单号",
                    "采购订单行号",
                    "生产日期",
                    "失效日期",
                    "生产批次",
                    "批次属性05",
                    "批次属性06",
                    "批次属性07",
                    "批次属性08",
                    "批次属性09",
                    "批次属性10",
                    "批次属性11",
                    "批次属性12"
                };
        #endregion

        #region 导入字典
        /// <summary>
        /// Purchase orders keyed by order number, filled by ValidOrderNo only for orders that
        /// exist.
        /// </summary>
        private Dictionary<string, PurchaseOrder> dicPurchaseOrder;
        /// <summary>
        /// Purchase order lines keyed by line number alone, not by order number; a line enters only
        /// after it passes ValidPoDtl, so HandleAsnDtlData can take its Id and unit conversion from
        /// here.
        /// </summary>
        private Dictionary<string, PurchaseOrderDetail> dicPurchaseOrderDetail;
        /// <summary>
        /// Items keyed by code, filled by VaildItem; its values also supply the item ids used to
        /// preload package rules.
        /// </summary>
        private Dictionary<string, Item> dicItem;
        /// <summary>
        /// ASNs keyed by the row's parent id parsed as a double; an unparsable id becomes 0.
        /// </summary>
        private Dictionary<double, Asn> dicAsn;
        /// <summary>
        /// Maps an item code to the Id of the single purchase order line carrying that item.
        /// </summary>
        private Dictionary<string, double> dicPoDtl;
        #endregion

        /// <summary>
        /// Replacing the list changes which heading each rule in CreaetColumnValid is bound to,
        /// because binding is by position.
        /// </summary>
        public List<string> ColumnNameList
        {
            get { return columnNameList; }
            set { columnNameList = value; }
        }

        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }


        /// <summary>
        /// Builds the heading-to-rule map and returns this so the call can be chained. Index 0 is
        /// the item code, whose validator also loads the parent ASN that ValidOrderNo and
        /// ValidPoDtlLineNo read, and the line-number validator reads the cells of columns 0 to 2
        /// from the same row.
        /// </summary>
        public IBusinessImport CreaetColumnValid()
        {
            ColumnValidList = new Dictionary<string, ValidColumn>();
            ColumnValidList.Add(columnNameList[0], new ValidColumn(ImportDataType.String, required: true, validation: VaildItem));
            ColumnValidList.Add(columnNameList[1], new ValidColumn(ImportDataType.Int, required: true, validation: ValidExpectQty));
            ColumnValidList.Add(columnNameList[2], new ValidColumn(ImportDataType.String, required: false, validation: ValidOrderNo));
            ColumnValidList.Add(columnNameList[3], new ValidColumn(ImportDataType.String, required: false, validation: ValidPoDtlLineNo));
            ColumnValidList.Add(columnNameList[4], new ValidColumn(ImportDataType.DateTime, required: false, validation: VaildProductDate));
            ColumnValidList.Add(columnNameList[5], new ValidColumn(ImportDataType.DateTime, required: false, validation: VaildDiseffectDate));
            // Columns from here to index 12 get a type and a required flag but no validator.
            ColumnValidList.Add(columnNameList[6], new ValidColumn(ImportDataType.Decimal, required: false));
            ColumnValidList.Add(columnNameList[7], new ValidColumn(ImportDataType.Int, required: false));
            ColumnValidList.Add(columnNameList[8], new ValidColumn(ImportDataType.Int, required: false));
            ColumnValidList.Add(columnNameList[9], new ValidColumn(ImportDataType.Decimal, required: false));
            ColumnValidList.Add(columnNameList[10], new ValidColumn(ImportDataType.Decimal, required: false));
            ColumnValidList.Add(columnNameList[11], new ValidColumn(ImportDataType.Decimal, required: false));
            ColumnValidList.Add(columnNameList[12], new ValidColumn(ImportDataType.Decimal, required: false));
            ColumnValidList.Add(columnNameList[13], new ValidColumn(ImportDataType.DateTime, required: false, validation: VaildLotAtt11));
            ColumnValidList.Add(columnNameList[14], new ValidColumn(ImportDataType.DateTime, required: false, validation: VaildLotAtt12));

            return this;

        }
        /// <summary>
        /// Clears and drops every cache; the validators recreate dicAsn, dicItem, dicPurchaseOrder
        /// and dicPurchaseOrderDetail lazily if the instance is used again.
        /// </summary>
        public void Dispose()
        {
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
            if (dicAsn != null)
            {
                dicAsn.Clear();
                dicAsn = null;
            }
            if (dicPoDtl != null)
            {
                dicPoDtl.Clear();
                dicPoDtl = null;
            }
        }

        #region 验证
        /// <summary>
        /// Besides checking the item code, it creates the item and ASN caches and loads the row's
        /// parent ASN once per id, which the order-number and line-number validators then read from
        /// dicAsn. It always returns true; a missing or unknown item only appends a message to the
        /// row, which later blocks ProcessBusinessDataHandle.
        /// </summary>
        private bool VaildItem(object obj, out string messageTip, DataRow dr)//验证物料
        {
            if (dicItem == null)
                dicItem = new Dictionary<string, Item>();
            if (dicAsn == null)
                dicAsn = new Dictionary<double, Asn>();

            string identification = dr[ImportDataHandle.ParentId].ToString().Trim();
            double asnId = 0;
            // A failed parse leaves asnId at 0, so such rows share one cache entry under key 0.
            double.TryParse(identification, out asnId);

            if (!dicAsn.ContainsKey(asnId))
            {
                Asn purchaseOrderMain = RF.GetById<Asn>(asnId, new EagerLoadOptions().LoadWithViewProperty());
                dicAsn.Add(asnId, purchaseOrderMain);
            }

            messageTip = string.Empty;
            string code = obj.ToString();
            if (!code.IsNullOrEmpty())
            {
                // Each code is queried once; an unknown code is not cached, so every row carrying
                // it queries again and gets its own message.
                if (!dicItem.ContainsKey(code))
                {
                    Item item = AppRuntime.Service.Resolve<ItemController>().GetItem(code);
                    if(item != null)
                    {
                        dicItem.Add(code, item);
                    }
                    else
                    {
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

        /// <summary>
        /// Unlike most validators here, a non-numeric quantity returns false as well as writing the
        /// message. The value is parsed as decimal, so a value such as 12.5 passes this check even
        /// though the column is declared Int.
        /// </summary>
        private bool ValidExpectQty(object obj, out string messageTip, DataRow dr)//验证预期数量
        {
            messageTip = string.Empty;
            var qty = obj.ToString();
            decimal outValue;

            if(!decimal.TryParse(qty, out outValue))
            {
                messageTip = "预期数量输入有误!".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Enforces the order-type rule: a PoAsn needs an existing purchase order number and a
        /// VmiAsn must leave it empty; other order types accept anything. It reads the ASN cached
        /// by VaildItem for the same parent id and always returns true, reporting problems only
        /// through the message column.
        /// </summary>
        private bool ValidOrderNo(object obj, out string messageTip, DataRow dr)//验证采购单
        {
            messageTip = string.Empty;
            string identification = dr[ImportDataHandle.ParentId].ToString().Trim();
            double asnId = 0;
            double.TryParse(identification, out asnId);
            Asn para;
            dicAsn.TryGetValue(asnId, out para);

            var poNo = obj.ToString();
            if (para.OrderType == OrderType.PoAsn)
            {
                if (poNo.IsNullOrEmpty())
                {
                    messageTip = "订单类型为采购入库,采购订单不能为空!".L10N();
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                }
                else
                {
                    if (dicPurchaseOrder == null)
                        dicPurchaseOrder = new Dictionary<string, PurchaseOrder>();
                    // An order is fetched once per number and cached only if found, so a missing
                    // number is queried again on each row that carries it.
                    if (!dicPurchaseOrder.ContainsKey(poNo))
                    {
                        PurchaseOrder purchaseOrder = AppRuntime.Service.Resolve<PurchaseOrderController>().GetPurchaseOrderData(poNo);
                        if(purchaseOrder != null)
                        {
                            dicPurchaseOrder.Add(poNo, purchaseOrder);
                        }
                        else
                        {
                            AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, "采购订单号:[{0}]不存在!".L10nFormat(poNo));
                            return true;
                        }
                    }
                }
            }
            else if (para.OrderType == OrderType.VmiAsn && !poNo.IsNullOrEmpty())
            {
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, "订单类型为VMI入库,采购订单必须为空!".L10N());
            }
            return true;
        }
        /// <summary>
        /// For PoAsn rows the line number is required, must exist under the row's cached order,
        /// must cover the row's quantity through ValidPoDtl, and its item must match the row's
        /// item. The quantity, order-number and item-code cells are read directly from the row, the
        /// quantity with decimal.Parse, so that cell must already hold a number.
        /// </summary>
        private bool ValidPoDtlLineNo(object obj, out string messageTip, DataRow dr)//验证采购单明细行
        {
            messageTip = string.Empty;
            string identification = dr[ImportDataHandle.ParentId].ToString().Trim();
            double asnId = 0;
            double.TryParse(identification, out asnId);
            Asn para;
            dicAsn.TryGetValue(asnId, out para);

            if (dicPurchaseOrderDetail == null)
            {
                dicPurchaseOrderDetail = new Dictionary<string, PurchaseOrderDetail>();
            }

            var poLineNo = obj.ToString();
            var poNo = dr[columnNameList[2]].ToString();
            var qtyMsg = dr[columnNameList[1]].ToString();
            decimal qty = decimal.Parse(qtyMsg);
            var itemCode = dr[columnNameList[0]].ToString();
            string poDtltem = string.Empty;

            if (para != null && para.OrderType == OrderType.PoAsn)
            {
                // An empty line number is the only failure in this method that returns false.
                if (poLineNo.IsNullOrEmpty())
                {
                    messageTip = "订单类型为采购入库,采购订单行号不能为空!".L10N();
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    return false;
                }

                // Proceeds only when ValidOrderNo has cached the order; an unknown order was
                // already reported there, so no second message about the line is added.
                if (!poLineNo.IsNullOrEmpty() && poNo.IsNotEmpty() && dicPurchaseOrder.ContainsKey(poNo))
                {

                    var para1 = AppRuntime.Service.Resolve<PurchaseOrderController>().GetPurchaseOrderDetail(dicPurchaseOrder[poNo].Id, poLineNo).FirstOrDefault();
                    if (para1 != null)
                    {
                        PurchaseOrderDetail pddd;
                        // The quantity check runs only when the line number is first cached. A
                        // later row with the same line number skips ValidPoDtl: with 100 open, a
                        // first row of 60 is checked and passes, and a second row of 60 is not
                        // checked.
                        if (!dicPurchaseOrderDetail.TryGetValue(poLineNo, out pddd))
                        {
                            string mstatus = ValidPoDtl(para1, poLineNo, qty);
                            if (!mstatus.IsNullOrEmpty())
                            {
                                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, mstatus);
                            }
                            else
                            {
                                // A line that fails the check is not cached, so the next row with
                                // that line number fetches and checks it again.
                                dicPurchaseOrderDetail.Add(poLineNo, para1);
                            }
                        }
                    }
                    else
                    {
                        AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, "采购订单行号:[{0}]不存在!".L10nFormat(poLineNo));
                    }

                }
                if (!poLineNo.IsNullOrEmpty() && dicPurchaseOrderDetail.ContainsKey(poLineNo))
                {
                    poDtltem = dicPurchaseOrderDetail[poLineNo].Item.Code;
                }
                // Compares item ids, not codes; the message shows the line's item code read just
                // above.
                if (!poLineNo.IsNullOrEmpty() && dicPurchaseOrderDetail.ContainsKey(poLineNo) && dicItem.ContainsKey(itemCode) && !itemCode.IsNullOrEmpty() && dicPurchaseOrderDetail[poLineNo].ItemId != dicItem[itemCode].Id)
                {
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, "物料编码:[{0}]必须与采购订单明细中的物料编码[{1}]一致!".L10nFormat(itemCode, poDtltem));
                    return true;
                }

                #region 采购订单明细行号为空时处理
                if (poLineNo.IsNullOrEmpty() && poNo.IsNotEmpty() && dicPurchaseOrder.ContainsKey(poNo) && itemCode.IsNotEmpty())
                {

                    if (!dicPoDtl.ContainsKey(itemCode))
                    {
                        List<PurchaseOrderDetail> poDtl = dicPurchaseOrder[poNo].PurchaseOrderDetailList.Where(c => c.ItemId == dicItem[itemCode].Id).ToList();
                        if (poDtl.Count == 1)
                        {
                            var poDtlone = dicPurchaseOrder[poNo].PurchaseOrderDetailList.FirstOrDefault(c => c.ItemId == dicItem[itemCode].Id);
                            string mstatus = ValidPoDtl(poDtlone, poDtlone.LineNo, qty);
                            if (!mstatus.IsNullOrEmpty())
                            {
                                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, mstatus);
                            }
                            else
                            {
                                dicPoDtl.Add(itemCode, poDtl.FirstOrDefault().Id);
                            }
                        }
                        else
                        {
                            AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, "物料编码:[{0}]不存在采购单明细中或者存在多个相同物料!".L10nFormat(itemCode));
                            return true;
                        }
                    }
                }
                #endregion
            }
            else if (para != null && para.OrderType == OrderType.VmiAsn && !poLineNo.IsNullOrEmpty())
            {
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, "订单类型为VMI入库,采购订单行号必须为空!".L10N());
            }
            return true;
        }
        /// <summary>
        /// The four date validators share VaildDataFormat and always return true; a bad date only
        /// appends a message naming the column.
        /// </summary>
        private bool VaildProductDate(object obj, out string messageTip, DataRow dr)//验证生产日期
        {
            messageTip = VaildDataFormat(obj, dr, "生产日期");
            return true;
        }
        private bool VaildDiseffectDate(object obj, out string messageTip, DataRow dr)//验证失效日期
        {
            messageTip = VaildDataFormat(obj, dr, "失效日期");
            return true;
        }
        private bool VaildLotAtt11(object obj, out string messageTip, DataRow dr)//验证批次属性11
        {
            messageTip = VaildDataFormat(obj, dr, "批次属性11");
            return true;
        }
        private bool VaildLotAtt12(object obj, out string messageTip, DataRow dr)//验证批次属性12
        {
            messageTip = VaildDataFormat(obj, dr, "批次属性12");
            return true;
        }
        /// <summary>
        /// Parses with DateTime.TryParse under the current culture, so yyyy-MM-dd in the message is
        /// what is asked for, while any format that culture accepts passes.
        /// </summary>
        private string VaildDataFormat(object obj, DataRow dr, string title)
        {
            DateTime tiem;
            string messageTip = string.Empty;
            if (!DateTime.TryParse(obj.ToString(), out tiem))
            {
                messageTip = title + "时间格式错误,格式要求(yyyy-MM-dd)!当前值[" + obj + "]。".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
            }
            return messageTip;
        }
        /// <summary>
        /// Returns an empty string when the quantity fits, otherwise the message. The Asn config
        /// flag IsUpExpectQty picks the limit: with it on, the quantity is compared with
        /// UnDeliveredQty, otherwise with NotReceiveQty. A quantity of 120 against a limit of 100
        /// fails, while 100 passes because only a strictly greater quantity is refused.
        /// </summary>
        private string ValidPoDtl(PurchaseOrderDetail poDtl, string poLineNo, decimal qty)//验证采购单明细
        {
            string messageTip = string.Empty;
            AsnIsEnabelConfigValue value = CYVIVO.Common.Configs.ConfigService.GetConfig<AsnIsEnabelConfigValue>(new AsnIsEnabelConfig(), typeof(Asn));
            // A missing config is treated the same as the flag being off.
            if (value != null && value.IsUpExpectQty)
            {
                if (qty > poDtl.UnDeliveredQty)
                {
                    messageTip = "采购订单行号:[{0}]的送货数量[{1}]大于采购订单未建单未收数[{2}]!".L10nFormat(poLineNo, qty, poDtl.UnDeliveredQty);
                }
            }
            else
            {
                if (qty > poDtl.NotReceiveQty)
                {
                    messageTip = "采购订单行号:[{0}]的送货数量[{1}]大于采购订单未收数[{2}]!".L10nFormat(poLineNo, qty, poDtl.NotReceiveQty);
                }
            }
            return messageTip;
        }
        #endregion

        /// <summary>
        /// 处理业务数据
        /// </summary>
        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            // The parent id is read from the first row only, so every row in drs is added to that
            // one ASN; nothing is done when there are no rows.
            if (drs.Length == 0)
            {
                return;
            }
            // A message left by the validators on any row cancels the whole batch, so the ASN
            // never gets only part of these rows.
            if (drs.Any(p => !string.IsNullOrEmpty(p[ImportDataHandle.MessageColumnName].ToString())))
            {
                return;
            }
            // Cells are read by position through ColIndex with Field<string>, which needs the
            // columns to hold strings or nulls. The projection is lazy and runs inside the try
            // block below, where DetailInfo keeps the source row.
            var dataSource = drs.Select(g => new AsnDtlImportDataViewModel
            {
                ItemCode = g.Field<string>(ColIndex("物料编码")),
                ExpectQty = g.Field<string>(ColIndex("预期数量(主)")),
                OrderNo = g.Field<string>(ColIndex("采购单号")),
                PODetailLineNo = g.Field<string>(ColIndex("采购订单行号")),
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

            string identification = drs[0][ImportDataHandle.ParentId].ToString().Trim();
            double asnId = 0;
            double.TryParse(identification, out asnId);
            Asn para = null;

            // When the validators ran, the ASN comes from their cache; otherwise it is loaded here
            // without the eager-load options used in VaildItem.
            if (dicAsn == null)
            {
                para = RF.GetById<Asn>(asnId);
            }
            else
            {
                dicAsn.TryGetValue(asnId, out para);
            }


            List<double> listId = new List<double>();
            // Package rules are preloaded for every item seen during validation, not only for the
            // items in these rows.
            if (dicItem.Any())
            {
                listId = dicItem.Select(p => p.Value.Id).Distinct().ToList();
            }

            // The staging location of the ASN's warehouse; when there is none, lines are created
            // without a receive location.
            StorageLocation defaultstoreCode = AppRuntime.Service.Resolve<WarehouseController>().GetStageStorageLocation(para.WarehouseId);//获取暂存区库位

            EntityList<ItemPackageRule> itemPackageRules = AppRuntime.Service.Resolve<PackageController>().GetDefaultItemPackageRuleByItemId(listId);
            // Only master-unit details of those default rules are loaded; HandleAsnDtlData throws
            // if the chosen rule has none in this list.
            EntityList<ItemPackageRuleDetail> itemPackageRuleDetails = AppRuntime.Service.Resolve<PackageController>().GetMasterUnitItemPackageRuleDetails(itemPackageRules.Select(q => q.Id).Distinct().ToList());

            try
            {
                foreach (var dataItem in dataSource)
                {
                    AsnDetail asnDtl = new AsnDetail();
                    asnDtl.AsnId = para.Id;
                    int maxLineNo = para.AsnDetailList.Count == 0 ? 0 : para.AsnDetailList.Max(p => int.Parse(p.LineNo));
                    asnDtl.LineNo = (maxLineNo + 1).ToString();

                    HandleAsnDtlData(asnDtl, dataItem, dicItem, itemPackageRules, itemPackageRuleDetails);

                    if (defaultstoreCode != null)
                    {
                        asnDtl.ReceiveStorageLocationId = defaultstoreCode.Id;
                        asnDtl.ReceiveStorageLocation = defaultstoreCode;
                    }

                    // Looks up the item's stock settings by the id cached in VaildItem.
                    ItemStockData itemStockData = AppRuntime.Service.Resolve<Common.ItemExtController>().GetItemStockData(dicItem[dataItem.ItemCode].Id);
                    if (itemStockData == null || !itemStockData.IsBatch.HasValue)
                    {
                        // Items without a batch setting get the fixed lot LotDefault; batch items
                        // get their lot and attributes in HandleAsnDtlLotData, and items with
                        // IsBatch false keep the lot unset.
                        asnDtl.Lot = "LotDefault";
                    }
                    HandleAsnDtlLotData(asnDtl, itemStockData, dataItem);


                    asnDtl.IsEncodingDisk = false;
                    asnDtl.QuaInspectionState = QuaInspectionState.NoDeal;

                    para.AsnDetailList.Add(asnDtl);
                }

                // Saved once after every row is built, so an exception on any row leaves the ASN
                // unsaved.
                RepositoryFactory.Save(para);
            }
            catch (Exception ex)
            {
                #region 错误处理
                // With ConnectDataDirectly the exception's own message is shown, otherwise the
                // inner exception's message when there is one; it is written to the first row
                // only.
                string msg = AppRuntime.Location.ConnectDataDirectly ? ex.Message : (ex.InnerException ?? ex).Message;
                AppendErrorMsg(drs[0], ImportDataHandle.MessageColumnName, msg);
                #endregion
            }
        }

        /// <summary>
        /// 封装采购单明细实体
        /// </summary>
        /// <returns></returns>
        private void HandleAsnDtlData(
            AsnDetail asnDtl,
            AsnDtlImportDataViewModel mainDataItem,
            Dictionary<string, Item> dicItem,
            EntityList<ItemPackageRule> itemPkgRules,
            EntityList<ItemPackageRuleDetail> itemPkgRuleDtls)
        {
            // Fills order links, item, quantity, unit conversion, package rule, volume and weight
            // from the caches; a ValidationException thrown here reaches the catch in
            // ProcessBusinessDataHandle and stops the save. New lines start as NotCommit.
            asnDtl.AsnState = AsnState.NotCommit;
            if (!mainDataItem.OrderNo.IsNullOrEmpty() && dicPurchaseOrder != null)
            {
                // Indexes the cache directly, relying on ValidOrderNo having cached this order
                // number.
                asnDtl.PurchaseOrderId = dicPurchaseOrder[mainDataItem.OrderNo].Id;
            }

            if (!mainDataItem.PODetailLineNo.IsNullOrEmpty() && dicPurchaseOrderDetail != null)
            {
                asnDtl.PurchaseOrderDetailId = dicPurchaseOrderDetail[mainDataItem.PODetailLineNo].Id;
            }
            if (mainDataItem.PODetailLineNo.IsNullOrEmpty() && dicPoDtl != null && dicPoDtl.Count > 0)//导入时订单明细行号为空时 会根据物料和采购单号去找到对应采购订单明细
            {
                asnDtl.PurchaseOrderDetailId = dicPoDtl[mainDataItem.ItemCode];
            }
            if (dicItem != null && dicItem.ContainsKey(mainDataItem.ItemCode))
            {
                asnDtl.ItemId = dicItem[mainDataItem.ItemCode].Id;
            }
            else
            {
                throw new ValidationException("物料【{0}】不存在".L10nFormat(mainDataItem.ItemCode));
            }

            asnDtl.OrderNo = mainDataItem.OrderNo;
            // ExpectQty arrives as the cell's text and is converted here.
            asnDtl.ExpectQty = Convert.ToDecimal(mainDataItem.ExpectQty);

            #region 物料包装规则
            ItemPackageRule itemPackageRule = null;
            if (itemPackageRule == null)
                itemPackageRule = itemPkgRules.FirstOrDefault(p => p.ItemId == asnDtl.ItemId);

            if (itemPackageRule == null)
            {
                EntityList<ItemPackageRule> rules = AppRuntime.Service.Resolve<PackageController>().GetItemPackageRuleByItemId(asnDtl.ItemId);
                if (rules.Count == 0) throw new ValidationException("物料【{0}】需要配置包装规则".L10nFormat(mainDataItem.ItemCode));

                itemPackageRule = rules.FirstOrDefault();
            }

            // Purchase unit fields are copied only when the line has a positive conversion factor,
            // which also keeps the division below off zero. An expected 100 with a factor of 12
            // gives a purchase quantity of 8.33333 after rounding to five places.
            if (asnDtl.PurchaseOrderDetailId.HasValue && dicPurchaseOrderDetail != null
                && dicPurchaseOrderDetail[mainDataItem.PODetailLineNo].ConvertFigre > 0)
            {
                asnDtl.ConvertFigre = dicPurchaseOrderDetail[mainDataItem.PODetailLineNo].ConvertFigre;
                asnDtl.PurchaseExpectQty = Math.Round(asnDtl.ExpectQty / asnDtl.ConvertFigre, 5);
                asnDtl.PurchaseUnit = dicPurchaseOrderDetail[mainDataItem.PODetailLineNo].PurchaseUnit;
                asnDtl.Numerator = dicPurchaseOrderDetail[mainDataItem.PODetailLineNo].Numerator;
                asnDtl.Denominator = dicPurchaseOrderDetail[mainDataItem.PODetailLineNo].Denominator;

            }
            ItemPackageRuleDetail itemPackageRuleDetail = null;
            // The detail is taken from the master-unit list preloaded in
            // ProcessBusinessDataHandle, including for a rule found by the per-item fallback
            // above.
            itemPackageRuleDetail = itemPkgRuleDtls.FirstOrDefault(p => p.ItemPackageRuleId == itemPackageRule.Id);

            if (itemPackageRuleDetail == null)
            {
                throw new ValidationException("物料【{0}】需要配置包装规则明细".L10nFormat(mainDataItem.ItemCode));
            }

            asnDtl.ItemPackageRuleId = itemPackageRule.Id;
            asnDtl.ItemPackageRule = itemPackageRule;
            asnDtl.ItemPackageRuleDetailId = itemPackageRuleDetail.Id;
            asnDtl.ItemPackageRuleDetail = itemPackageRuleDetail;
            // ItemPackQty takes the master-unit detail's Qty.
            asnDtl.ItemPackQty = itemPackageRuleDetail.Qty;
            #endregion
            // Volume and weight scale the item's unit values by the expected quantity, with a
            // missing value counted as 0; 10 units of volume 0.5 give 5.
            asnDtl.Volume = asnDtl.ExpectQty * dicItem[mainDataItem.ItemCode].Volume.GetValueOrDefault();
            asnDtl.Weight = asnDtl.ExpectQty * dicItem[mainDataItem.ItemCode].Weight.GetValueOrDefault();
        }

        /// <summary>
        /// 封装批次属性
        /// </summary>
        /// <returns></returns>
        private void HandleAsnDtlLotData(AsnDetail asnDtl, ItemStockData itemStockData, AsnDtlImportDataViewModel mainDataItem)
        {
            // Only batch-managed items get lot data; other lines are left as they are. Each
            // attribute value is passed to ValidateLotAttribute with its LotAtt key and the item's
            // batch program details, and any exception from there or from the conversions goes to
            // the caller.
            AsnController controller = AppRuntime.Service.Resolve<AsnController>();
            if (itemStockData != null
                && itemStockData.IsBatch.HasValue
                && itemStockData.IsBatch.Value)
            {
                asnDtl.Lot = BaseAsnDetail.LotProperty.Name;

                EntityList<ItemBatchProgramDetail> batchDtl = AppRuntime.Service.Resolve<ItemBatchProgramController>().GetItemBatchProgramDetail(asnDtl.ItemId);
                // A batch item without batch program details is refused, since the attribute
                // checks below need them.
                if (batchDtl.Count == 0)
                {
                    throw new ValidationException("物料编号[{0}]有设置批次管理属性,未维护批次方案!".L10nFormat(mainDataItem.ItemCode));
                }
                controller.ValidateLotAttribute(mainDataItem.ProductDate, mainDataItem.ItemCode, batchDtl, "LotAtt01");//生产日期
                controller.ValidateLotAttribute(mainDataItem.LotAtt04, mainDataItem.ItemCode, batchDtl, "LotAtt04");//生产批次
                controller.ValidateLotAttribute(mainDataItem.LotAtt05, mainDataItem.ItemCode, batchDtl, "LotAtt05");//批次属性05
                controller.ValidateLotAttribute(mainDataItem.LotAtt06, mainDataItem.ItemCode, batchDtl, "LotAtt06");//批次属性06
                controller.ValidateLotAttribute(mainDataItem.LotAtt07, mainDataItem.ItemCode, batchDtl, "LotAtt07");//批次属性07
                controller.ValidateLotAttribute(mainDataItem.LotAtt08, mainDataItem.ItemCode, batchDtl, "LotAtt08");//批次属性08
                controller.ValidateLotAttribute(mainDataItem.LotAtt09, mainDataItem.ItemCode, batchDtl, "LotAtt09");//批次属性09
                controller.ValidateLotAttribute(mainDataItem.LotAtt10, mainDataItem.ItemCode, batchDtl, "LotAtt10");//批次属性10
                controller.ValidateLotAttribute(mainDataItem.LotAtt11, mainDataItem.ItemCode, batchDtl, "LotAtt11");//批次属性11
                controller.ValidateLotAttribute(mainDataItem.LotAtt12, mainDataItem.ItemCode, batchDtl, "LotAtt12");//批次属性12

                // Without a production date the expiry date is checked and used alone, and the two
                // dates are not compared.
                if (mainDataItem.ProductDate.IsNullOrEmpty())
                {
                    controller.ValidateLotAttribute(mainDataItem.InvalidDate, mainDataItem.ItemCode, batchDtl, "LotAtt02");//失效日期
                    asnDtl.LotAtt02 = Convert.ToDateTime(mainDataItem.InvalidDate);
                }
                else
                {
                    asnDtl.LotAtt01 = Convert.ToDateTime(mainDataItem.ProductDate);//生产日期
                    if (mainDataItem.InvalidDate.IsNullOrEmpty())
                    {
                        // Expiry is derived when not given: from the item's shelf life through
                        // ComputeEndDate, or else equal to the production date.
                        if (itemStockData.ShelfLife.HasValue)//直接取物料有效期
                        {
                            asnDtl.LotAtt02 = AppRuntime.Service.Resolve<Common.ItemExtController>().ComputeEndDate(itemStockData, asnDtl.LotAtt01.Value);
                        }
                        else//等于生产日期
                        {
                            asnDtl.LotAtt02 = asnDtl.LotAtt01;
                        }
                    }
                    else
                    {
                        asnDtl.LotAtt02 = Convert.ToDateTime(mainDataItem.InvalidDate);
                    }
                    // Equal dates pass; an expiry one day before the production date throws.
                    if (asnDtl.LotAtt01 > asnDtl.LotAtt02)
                    {
                        throw new ValidationException("失效日期:[{0}]不能比生产日期:[{1}]小".L10nFormat(asnDtl.LotAtt02, asnDtl.LotAtt01));
                    }
                }
                asnDtl.LotAtt04 = mainDataItem.LotAtt04;
                // LotAtt05 and LotAtt12 are typed, so an empty cell becomes null instead of a
                // converted value; the other attributes are copied as text.
                if (mainDataItem.LotAtt05.IsNullOrEmpty())
                {
                    asnDtl.LotAtt05 = null;
                }
                else
                {
                    asnDtl.LotAtt05 = Convert.ToDecimal(mainDataItem.LotAtt05);
                }
                asnDtl.LotAtt06 = mainDataItem.LotAtt06;
                asnDtl.LotAtt07 = mainDataItem.LotAtt07;
                asnDtl.LotAtt08 = mainDataItem.LotAtt08;
                asnDtl.LotAtt09 = mainDataItem.LotAtt09;
                asnDtl.LotAtt10 = mainDataItem.LotAtt10;
                asnDtl.LotAtt11 = mainDataItem.LotAtt11;
                if (mainDataItem.LotAtt12.IsNullOrEmpty())
                {
                    asnDtl.LotAtt12 = null;
                }
                else
                {
                    asnDtl.LotAtt12 = Convert.ToDateTime(mainDataItem.LotAtt12);
                }
            }
        }

        /// <summary>
        /// Returns -1 for a heading not in the list.
        /// </summary>
        private int ColIndex(string columnName)
        {
            return columnNameList.IndexOf(columnName);
        }

        /// <summary>
        /// Messages are joined with no separator, so two failures on one row appear run together in
        /// the message column.
        /// </summary>
        private void AppendErrorMsg(DataRow row, string columnName, string errorMsg)
        {
            row[columnName] = row[columnName]?.ToString() + errorMsg;
        }
    }
}
