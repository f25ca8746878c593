/*
 * Imports opening-stock rows from a DataTable and saves them as InventoryInit records.
 * CreaetColumnValid registers a rule for each column, and several rules point at private
 * validators. These validators look up items, warehouses, locations, lots, customers and serial
 * numbers, and cache what they find in dictionaries keyed by the code text. PreBusinessDataHandle
 * first loads the existing label numbers and init serials for the table's SN column, and VaildSn
 * checks against them. ProcessBusinessDataHandle then reads the cached entities back by code to
 * build and batch-save the records, so it depends on the validators having run and passed for
 * those rows.
 */
using CYVIVO.CSM;
using CYVIVO.Inventory.Commom;
using CYVIVO.CSM.Customers;
using CYVIVO.Items;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Resources;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.WMS.Receipt.InvOnhandInit;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Common;
using CYVIVO.Common.ImportHelper;
using CYVIVO.Core.Common.Controllers;
using CYVIVO.Domain;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Domain.Validation;

namespace CYVIVO.WMS.Receipt.InvOnhandInit.ImportHandles
{
    /// <summary>
    /// Registered as transient, so each resolution gets its own lookup caches and serial lists for
    /// a single import.
    /// </summary>
    [Service(FallbackType = typeof(InventoryInitImportHandle), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class InventoryInitImportHandle : IBusinessImportExt, IDisposable
    {
        /// <summary>
        /// Positions of the columns in each DataRow; entry i of ColumnNameList must name the column
        /// at index i.
        /// </summary>
        public const int item_Index = 0;

        public const int wh_Index = 1;

        public const int loc_Index = 2;

        public const int qty_Index = 3;

        public const int lot_Index = 4;

        public const int packageNo_Index = 5;

        public const int sn_Index = 6;

        public const int productBatch_Index = 7;

        public const int itemExtProp_Index = 8;

        public const int lpn_Index = 9;

        public const int storerCode_Index = 10;

        public const int projectNo_Index = 11;

        public const int taskNo_Index = 12;

        public const int onhandState_Index = 13;

        /// <summary>
        /// Maps each column header to its ValidColumn rule; it is filled by CreaetColumnValid.
        /// </summary>
        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }

        /// <summary>
        /// Header text in column order. CreaetColumnValid uses these strings as the keys of
        /// ColumnValidList.
        /// </summary>
        public List<string> ColumnNameList { get; set; } = new List<string> { "物料编码", "仓库编码", "库位", "数量", "批次", "上级条码", "条码", "生产批次", "物料扩展属性", "LPN","货主","项目","任务号","库存状态" };

        /// <summary>
        /// Keyed by the code text from the row. The validators fill this and the caches below, and
        /// ProcessBusinessDataHandle reads them without doing another lookup.
        /// </summary>
        private Dictionary<string, Item> dicItem;

        private Dictionary<string, Warehouse> dicWh;

        private Dictionary<string, StorageLocation> dicLoc;

        private Dictionary<string, Lot> dicLot;

        private Dictionary<string, PackingLabel> dicPackingLabel;

        /// <summary>
        /// Serial numbers already seen in this import. It is used as a set, so key and value are
        /// the same.
        /// </summary>
        private Dictionary<string, string> dicSn;

        /// <summary>
        /// Stock data per item code; an item whose stock data comes back null gets no entry.
        /// </summary>
        private Dictionary<string, ItemStockData> dicStockData;
        /// <summary>
        /// For each item code, its extended properties in both forms: DefinitionId:Value to store
        /// and DefinitionName:Value as typed in the import.
        /// </summary>
        private Dictionary<string, List<ItemExtendPropData>> dicItemExtProp;
        /// <summary>
        /// For each item code, only the DefinitionName:Value strings, used to check the
        /// extended-property column.
        /// </summary>
        private Dictionary<string, List<string>> dicItemExtPropName;
        /// <summary>
        /// Label numbers that already exist, loaded by PreBusinessDataHandle. The list stays empty
        /// until that method runs, so VaildSn's label check then passes.
        /// </summary>
        private List<string> listSn = new List<string>();
        /// <summary>
        /// Serial numbers that already appear in inventory-init records, also loaded by
        /// PreBusinessDataHandle.
        /// </summary>
        private List<string> initSns = new List<string>();
        /// <summary>
        /// Lot codes already looked up in this import, used as a set.
        /// </summary>
        private Dictionary<string, string> lotdic = new Dictionary<string, string>();

        /// <summary>
        /// Builds a new rule dictionary on each call and returns this handler so the call can be
        /// chained. Dictionary.Add would throw if two entries shared a header.
        /// </summary>
        public IBusinessImport CreaetColumnValid()
        {
            ColumnValidList = new Dictionary<string, ValidColumn>();
            ColumnValidList.Add(ColumnNameList[item_Index], new ValidColumn(ImportDataType.String, true, VaildItem, true));
            ColumnValidList.Add(ColumnNameList[wh_Index], new ValidColumn(ImportDataType.String, true, VaildWarehouse, true));
            ColumnValidList.Add(ColumnNameList[loc_Index], new ValidColumn(ImportDataType.String, true, VaildLocation, true));
            ColumnValidList.Add(ColumnNameList[qty_Index], new ValidColumn(ImportDataType.Decimal, true, true));
            ColumnValidList.Add(ColumnNameList[lot_Index], new ValidColumn(ImportDataType.String, true, VaildLot, true));
            ColumnValidList.Add(ColumnNameList[packageNo_Index], new ValidColumn(ImportDataType.None, false, false));
            ColumnValidList.Add(ColumnNameList[sn_Index], new ValidColumn(ImportDataType.String, false, VaildSn, true));
            ColumnValidList.Add(ColumnNameList[productBatch_Index], new ValidColumn(ImportDataType.None, false, false));
            ColumnValidList.Add(ColumnNameList[itemExtProp_Index], new ValidColumn(ImportDataType.None, false, ValidItemExtProp, true));
            ColumnValidList.Add(ColumnNameList[lpn_Index], new ValidColumn(ImportDataType.None, false, false));
            ColumnValidList.Add(ColumnNameList[storerCode_Index], new ValidColumn(ImportDataType.None, false, ValidStorerCode, true));
            ColumnValidList.Add(ColumnNameList[projectNo_Index], new ValidColumn(ImportDataType.None, false, false));
            ColumnValidList.Add(ColumnNameList[taskNo_Index], new ValidColumn(ImportDataType.None, false, false));
            ColumnValidList.Add(ColumnNameList[onhandState_Index], new ValidColumn(ImportDataType.String, true, ValidState, true));
            return this;
        }

        /// <summary>
        /// Clears and drops the validator caches. The validators create them again lazily, so the
        /// handler can still validate after this.
        /// </summary>
        public void Dispose()
        {
            if (dicItem != null)
            {
                dicItem.Clear();
                dicItem = null;
            }
            if (dicWh != null)
            {
                dicWh.Clear();
                dicWh = null;
            }
            if (dicLoc != null)
            {
                dicLoc.Clear();
                dicLoc = null;
            }
            if (dicLot != null)
            {
                dicLot.Clear();
                dicLot = null;
            }
            if (dicPackingLabel != null)
            {
                dicPackingLabel.Clear();
                dicPackingLabel = null;
            }
            if (dicSn != null)
            {
                dicSn.Clear();
                dicSn = null;
            }
            if (dicStockData != null)
            {
                dicStockData.Clear();
                dicStockData = null;
            }
            if (dicItemExtProp != null)
            {
                dicItemExtProp.Clear();
                dicItemExtProp = null;
            }
        }

        /// <summary>
        /// Looks up each item code once and caches the item, its stock data and, for items with
        /// extended properties, its property list. A missing or disabled item fails the row. A row
        /// whose code is already cached returns true at once.
        /// </summary>
        private bool VaildItem(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;
            var itemCode = obj.ToString();
            // Created lazily so the validator still works after Dispose has set the caches to
            // null.
            if (dicItem == null)
            {
                dicItem = new Dictionary<string, Item>();
            }
            if (dicStockData == null)
            {
                dicStockData = new Dictionary<string, ItemStockData>();
            }
            if (dicItemExtProp == null)
            {
                dicItemExtProp = new Dictionary<string, List<ItemExtendPropData>>();
            }
            if (dicItemExtPropName == null)
            {
                dicItemExtPropName = new Dictionary<string, List<string>>();
            }

            if (!dicItem.ContainsKey(itemCode))
            {
                var ic = AppRuntime.Service.Resolve<ItemController>();
                var item = ic.GetItem(itemCode);
                if (item == null)
                {
                    messageTip = "[{0}]不存在".L10nFormat(itemCode);
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    return false;
                }
                if (item.State == CYVIVO.Domain.State.Disabled)
                {
                    messageTip = "[{0}]已禁用".L10nFormat(itemCode);
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    return false;
                }
                var ec = AppRuntime.Service.Resolve<ItemExtController>();
                var stockData = ec.GetItemStockData(itemCode);
                if (!dicStockData.ContainsKey(itemCode) && stockData != null)
                {
                    dicStockData.Add(itemCode, stockData);
                }
                if (item.EnableExtendProperty)
                {
                    // Reads the extended-property column of the same row by index. When this check
                    // fails the item is not cached, so a later row with the same code repeats the
                    // lookup.
                    if (string.IsNullOrEmpty(dr[itemExtProp_Index].ToString()))
                    {
                        messageTip = ":[{0}]启用了扩展属性,物料扩展属性不能为空".L10nFormat(itemCode);
                        return false;
                    }
                    var itemExtPropList = new List<ItemExtendPropData>();
                    var itemExtPropNameList = new List<string>();
                    var itemProList = ic.GetItemPropertys(item.Id);
                    itemProList.ForEach(f =>
                    {
                        // Example: definition Color with value Red gives the name form Color:Red
                        // and, if its definition id is 5, the id form 5:Red.
                        var ItemExtPropName = f.DefinitionName + ":" + f.Value;
                        var ItemExtProp = f.DefinitionId + ":" + f.Value;
                        itemExtPropList.Add(new ItemExtendPropData
                        {
                            ItemId = item.Id,
                            ItemExtProp = ItemExtProp,
                            ItemExtPropName = ItemExtPropName,
                        });
                        itemExtPropNameList.Add(ItemExtPropName);
                    });
                    // An item that has extended properties enabled but no property values gets no
                    // entry in either dictionary.
                    if (!dicItemExtProp.ContainsKey(itemCode) && itemExtPropList.Any())
                    {
                        dicItemExtProp.Add(itemCode, itemExtPropList);
                    }
                    if (!dicItemExtPropName.ContainsKey(itemCode) && itemExtPropNameList.Any())
                    {
                        dicItemExtPropName.Add(itemCode, itemExtPropNameList);
                    }
                }
                // The item is cached only after every check above has passed.
                dicItem.Add(itemCode, item);
            }
            return true;
        }

        /// <summary>
        /// Caches each warehouse by code. GetWarehouseByCode returning null fails the row, and the
        /// message reports the warehouse as missing or disabled.
        /// </summary>
        private bool VaildWarehouse(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;
            var wCode = obj.ToString();
            if (dicWh == null) dicWh = new Dictionary<string, Warehouse>();
            if (!dicWh.ContainsKey(wCode))
            {
                var wc = AppRuntime.Service.Resolve<WarehouseController>();
                var item = wc.GetWarehouseByCode(wCode);
                if (item == null)
                {
                    messageTip = "[{0}]不存在或已禁用".L10nFormat(wCode);
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    return false;
                }
                dicWh.Add(wCode, item);
            }
            return true;
        }

        private bool VaildLocation(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;
            var locCode = obj.ToString();
            // Resolves this row's warehouse code through dicWh, so that code must already have
            // been validated and cached by VaildWarehouse.
            var wCode = dr[wh_Index].ToString();
            if (dicLoc == null) dicLoc = new Dictionary<string, StorageLocation>();
            if (!dicLoc.ContainsKey(locCode))
            {
                var wc = AppRuntime.Service.Resolve<WarehouseController>();
                var item = wc.GetEffectiveLocation(dicWh[wCode].Id, locCode, true);
                if (item == null)
                {
                    messageTip = "[{0}]不存在或已禁用或已冻结".L10nFormat(locCode);
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    return false;
                }
                dicLoc.Add(locCode, item);
            }
            return true;
        }

        /// <summary>
        /// Blank codes and LotDefault pass without a lookup. Any other code must not already exist
        /// in the lot table. The code is recorded before the lookup, so later rows with the same
        /// code pass without a second query.
        /// </summary>
        private bool VaildLot(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;
            var lCode = obj.ToString();
            if (lotdic == null)
                lotdic = new Dictionary<string, string>();
            if (lCode.IsNotEmpty() && lCode != "LotDefault" && !lotdic.ContainsKey(lCode))
            {
                lotdic.Add(lCode, lCode);

                var lc = AppRuntime.Service.Resolve<LotController>();
                var item = lc.GetLot(lCode);

                if (item != null)
                {
                    messageTip = "[{0}]已存在批次表".L10nFormat(lCode);
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Checks the SN column against the other rows of the import, against existing labels and
        /// against existing init records, and enforces a serial number for serial-managed items.
        /// </summary>
        private bool VaildSn(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;

            if (dicSn == null)
            {
                dicSn = new Dictionary<string, string>();
            }

            var itemCode = dr[item_Index].ToString();
            if (dicItem[itemCode] == null)
            {
                return true;
            }

            var ic = AppRuntime.Service.Resolve<ItemExtController>();

            var sn = obj.ToString();
            // A filled SN must be new in this import, absent from listSn and absent from initSns,
            // checked in that order.
            if (sn.IsNotEmpty())
            {
                if (!dicSn.ContainsKey(sn))
                {
                    if (listSn.Contains(sn))
                    {
                        messageTip = ":[{0}]已存在标签表".L10nFormat(sn);
                        AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                        return false;
                    }
                    if (initSns.Contains(sn))
                    {
                        messageTip = ":[{0}]已存在".L10nFormat(sn);
                        AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                        return false;
                    }
                    dicSn.Add(sn, sn);
                }
                else
                {
                    messageTip = ":[{0}]已重复".L10nFormat(sn);
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    return false;
                }
            }
            else
            {
                // A blank SN fails only when CheckIsSerialNumber reports the item's stock data as
                // serial-number managed.
                if (ic.CheckIsSerialNumber(dicStockData[itemCode]))
                {
                    messageTip = ":[{0}]不能为空,是因为物料是序列号管理".L10nFormat(sn);
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Requires a value only for items with extended properties enabled, and rejects a value
        /// for items without them. Each ;-separated part must match one of the item's cached
        /// DefinitionName:Value strings.
        /// </summary>
        private bool ValidItemExtProp(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;
            var itemCode = dr[item_Index].ToString();
            if (dicItem[itemCode] == null || dicItemExtProp[itemCode] == null)
            {
                return true;
            }
            var itemExtProp = obj.ToString();
            if (dicItem[itemCode].EnableExtendProperty && string.IsNullOrEmpty(itemExtProp))
            {
                messageTip = "不能为空,因为物料是启用扩展属性的".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return false;
            }
            else if (!dicItem[itemCode].EnableExtendProperty && !string.IsNullOrEmpty(itemExtProp))
            {
                messageTip = "无需填写,因为物料不是启用扩展属性的,".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return false;
            }
            else
            {
                var itemExtPropNames = dicItemExtPropName[itemCode];
                // Example: "Color:Red;Size:L" passes only if both Color:Red and Size:L are cached
                // for the item. An empty part, such as one left by a trailing ';', matches
                // nothing.
                var itemExtStrList = itemExtProp.Split(';').ToList();
                if (!itemExtStrList.All(t => itemExtPropNames.Any(b => b == t)))
                {
                    messageTip = "维护错误,与物料维护的扩展属性不一致".L10N();
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// A blank storer passes and later becomes "*"; a filled code must resolve to an enabled
        /// customer.
        /// </summary>
        private bool ValidStorerCode(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;
            var StorerCode = obj.ToString();
            if (StorerCode.IsNotEmpty())
            {
                var cc = AppRuntime.Service.Resolve<CustomerController>();
                var customer = cc.GetEnableCustomer(StorerCode);
                if (customer == null)
                {
                    messageTip = "维护错误;".L10N();
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Accepts NG or OK in any letter case. The value is upper-cased but not trimmed here, and
        /// a blank value fails.
        /// </summary>
        private bool ValidState(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;
            var state = obj.ToString();
            if (state.IsNotEmpty())
            {
                if (state.ToUpper() != "NG" && state.ToUpper() != "OK")
                {
                    messageTip = "库存状态不正确;".L10N();
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    return false;
                }
            }
            else
            {
                messageTip = "库存状态不能为空;".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Turns the validated rows into InventoryInit entities and saves them in one batch. Every
        /// column is read as a string and the caches are indexed directly, so each row must have
        /// had its item, warehouse and location cached by the validators.
        /// </summary>
        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            if (drs.Length == 0)
                return;
            if (drs.Any())
            {
                var query = drs.Select(g => new
                {
                    ItemCode = g.Field<string>(item_Index),
                    WhCode = g.Field<string>(wh_Index),
                    LocCode = g.Field<string>(loc_Index),
                    Qty = g.Field<string>(qty_Index),
                    LotCode = g.Field<string>(lot_Index),
                    PackageNo = g.Field<string>(packageNo_Index),
                    Sn = g.Field<string>(sn_Index),
                    ProductBatch = g.Field<string>(productBatch_Index),
                    ItemExtPropName = g.Field<string>(itemExtProp_Index),
                    Lpn = g.Field<string>(lpn_Index),
                    StorerCode=g.Field<string>(storerCode_Index),
                    ProjectNo=g.Field<string>(projectNo_Index),
                    TaskNo=g.Field<string>(taskNo_Index),
                    OnhandState=g.Field<string>(onhandState_Index),
                    MessageColumn = g
                });

                // The records are collected first and saved only after every row is built, so an
                // exception on any row saves none of them.
                var initList = new EntityList<InventoryInit>();

                var ic = AppRuntime.Service.Resolve<ItemExtController>();
                try
                { 
                    //检查，一个lpn只能在一个库位中
                    var lpnCheck = query.Where(p=>p.Lpn.IsNotEmpty() && p.Lpn!="*").Select(p => p.Lpn + p.LocCode).ToList();
                    if (lpnCheck.Count > 1)
                    {
                        throw new ValidationException("LPN只能存在一个库位中!".L10N());
                    }
                    foreach (var q in query)
                    {
                        var id = new InventoryInit();
                        id.ItemId = dicItem[q.ItemCode].Id;
                        // Every new record starts with IsInit set to false.
                        id.IsInit = false;
                        id.WarehouseId = dicWh[q.WhCode].Id;
                        id.StorageLocationId = dicLoc[q.LocCode].Id;
                        // The quantity text is converted with the current culture's number format.
                        id.Qty = Convert.ToDecimal(q.Qty);
                        id.LotCode = q.LotCode;
                        id.Sn = q.Sn;
                        id.PackageNo = q.PackageNo;
                        id.ProductBatch = q.ProductBatch;
                        id.ItemExtPropName = q.ItemExtPropName;
                        // Maps typed DefinitionName:Value names to stored DefinitionId:Value
                        // strings. Example: Color:Red, with Color's id 5, becomes 5:Red. Several
                        // matches are joined with ';' in the item's property order, not the typed
                        // order.
                        if (dicItemExtProp.ContainsKey(q.ItemCode))
                        {
                            if (dicItemExtProp[q.ItemCode] != null && dicItemExtProp[q.ItemCode].Any() && q.ItemExtPropName.IsNotEmpty())
                            {
                                var itemExtProps = dicItemExtProp[q.ItemCode];
                                var itemExtPropNames = q.ItemExtPropName.Split(';').ToList();
                                var itemExtPropStr = itemExtProps.Where(t => itemExtPropNames.Contains(t.ItemExtPropName)).Select(t => t.ItemExtProp).ToList();
                                id.ItemExtProp = string.Join(";", itemExtPropStr);
                            }
                        }
                        // itemstockdata stays null when the item had no stock data, and that null
                        // is passed to CheckIsSerialNumber.
                        dicStockData.TryGetValue(q.ItemCode, out ItemStockData itemstockdata);
                        id.IsSerialNumber = ic.CheckIsSerialNumber(itemstockdata);
                        id.Lpn = q.Lpn;
                        // A blank storer, project or task falls back to "*".
                        id.StorerCode = q.StorerCode.IsNotEmpty()?q.StorerCode:"*";
                        id.ProjectNo = q.ProjectNo.IsNotEmpty() ? q.ProjectNo : "*";
                        id.TaskNo = q.TaskNo.IsNotEmpty() ? q.TaskNo : "*";
                        // The state text is trimmed and upper-cased, then compared with the
                        // upper-cased enum names; any other value aborts the whole batch.
                        if (q.OnhandState.Trim().ToUpper() == OnhandState.NG.ToString().ToUpper())
                        {
                            id.OnhandState = OnhandState.NG;
                        }
                        else if (q.OnhandState.Trim().ToUpper() == OnhandState.OK.ToString().ToUpper())
                        {
                            id.OnhandState = OnhandState.OK;
                        }
                        else if (q.OnhandState.Trim().ToUpper() == OnhandState.Ssl.ToString().ToUpper())
                        {
                            id.OnhandState = OnhandState.Ssl;
                        }
                        else
                        {
                            throw new ValidationException("库存状态输入错误!".L10N());
                        }
                        initList.Add(id);
                    }
                    AppRuntime.Service.Resolve<CommonController>().BatchInsertSave(initList, true);
                }
                catch (Exception ex)
                {
                    // With a direct data connection the outer exception's message is used;
                    // otherwise the inner exception's message is used when there is one. The
                    // message is added to the first row only, not to the row that failed.
                    var errorMsg = AppRuntime.Location.ConnectDataDirectly ? ex.Message : (ex.InnerException?.Message ?? ex.Message);

                    AppendErrorMsg(drs[0], ImportDataHandle.MessageColumnName, errorMsg);
                }
            }
        }

        /// <summary>
        /// Concatenates onto any text already in the column, so several failures on one row
        /// accumulate. Only the messages that end in ';' carry a separator.
        /// </summary>
        public void AppendErrorMsg(DataRow row, string columnName, string errorMsg)
        {
            row[columnName] += errorMsg;
        }

        /// <summary>
        /// Runs over the whole table before the rows are validated. It gathers every row's SN text,
        /// blanks included, and loads the existing label numbers and init serials that VaildSn
        /// rejects.
        /// </summary>
        public void PreBusinessDataHandle(DataTable dt)
        {
            var sns = new List<string>();

            foreach (DataRow dr in dt.Rows)
            {
                sns.Add(dr[sn_Index].ToString());
            }
            var controller = AppRuntime.Service.Resolve<PackingLabelExService>();
            var listValiBaselDatas = controller.GetLabelBaseDatas(sns, false);
            listSn = listValiBaselDatas.Select(a => a.No).ToList();
            initSns = AppRuntime.Service.Resolve<InventoryInitController>().GetInventoryInitBySns(sns);
        }
    }
}
