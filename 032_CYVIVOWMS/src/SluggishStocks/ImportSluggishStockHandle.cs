/*
 * Imports sluggish-stock rows from a sheet whose columns follow ColumnNameList and saves one
 * SluggishStock for each distinct row. CreaetColumnValid registers per-column checks. The item,
 * warehouse and reason checks look codes up through their controllers and cache the entities they
 * find in the three dictionaries. ProcessBusinessDataHandle then reads those caches, so the checks
 * must have run on the same instance first. For each group it finds the matching packing label,
 * rejects labels already recorded as sluggish, fills the entity from the row strings and saves it
 * in its own WMS transaction, writing any failure message back onto the group's rows.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CYVIVO.Common;
using CYVIVO.Common.ImportHelper;
using CYVIVO.CSM;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Items;
using CYVIVO.Packages;
using CYVIVO.Services;
using CYVIVO.Tech;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Common.Enums;
using CYVIVO.Warehouses;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CYVIVO.WMS.SluggishStocks
{
    [Service(FallbackType = typeof(ImportSluggishStockHandle), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class ImportSluggishStockHandle : IBusinessImport
    {
        /// <summary>
        /// 数据库中的数据
        /// </summary>
        Dictionary<string, Items.Item> itemCodeDic = new Dictionary<string, Items.Item>();
        /// <summary>
        /// Keyed by the warehouse cell text and filled only by ValidWarehouse;
        /// ProcessBusinessDataHandle indexes it directly with the same text.
        /// </summary>
        Dictionary<string, Warehouse> warehouseCodeDic = new Dictionary<string, Warehouse>();
        /// <summary>
        /// Keyed by the 呆滞原因 cell text. ProcessBusinessDataHandle attaches a reason only when that
        /// exact text was cached here during validation.
        /// </summary>
        Dictionary<string, SluggishReason> sluggishReasonNameDic = new Dictionary<string, SluggishReason>();
        /// <summary>
        /// 物料验证
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="messageTip"></param>
        /// <param name="dr"></param>
        /// <returns></returns>
        private bool ValidItem(object obj, out string messageTip, DataRow dr)
        {
            string val = obj.ToString();
            var result = true;
            messageTip = string.Empty;
            if (itemCodeDic == null)
            {
                itemCodeDic = new Dictionary<string, Items.Item>();
            }
            // A code that is already cached returns true with no lookup, so a code repeated across
            // many rows queries the controller only once.
            if (!itemCodeDic.ContainsKey(val))
            {
                var item = AppRuntime.Service.Resolve<ItemController>().GetItemFromCode(val);
                if (item != null)
                {
                    itemCodeDic.Add(val, item);
                }
                else
                {
                    // Unknown codes are not cached, so each row with the same unknown code
                    // triggers a fresh lookup and gets its own message.
                    messageTip = "物料{0}不存在于系统".L10nFormat(val);
                    result = false;
                }
            }
            return result;
        }
        /// <summary>
        /// 仓库验证
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="messageTip"></param>
        /// <param name="dr"></param>
        /// <returns></returns>
        private bool ValidWarehouse(object obj, out string messageTip, DataRow dr)
        {
            var val = obj.ToString();
            var result = true;
            messageTip = string.Empty;
            if (warehouseCodeDic == null)
            {
                warehouseCodeDic = new Dictionary<string, Warehouse>();
            }
            // Same cache-on-success pattern as ValidItem: a hit skips the controller, and a miss
            // that the controller also cannot find is reported and left uncached.
            if (!warehouseCodeDic.ContainsKey(val))
            {
                var warehouse = AppRuntime.Service.Resolve<WarehouseController>().GetWarehouseByCode(val);
                if (warehouse != null)
                {
                    warehouseCodeDic.Add(val, warehouse);
                }
                else
                {
                    messageTip = "仓库{0}不存在于系统".L10nFormat(val);
                    result = false;
                }
            }
            return result;
        }
        /// <summary>
        /// 呆滞时间验证
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="messageTip"></param>
        /// <param name="dr"></param>
        /// <returns></returns>
        private bool ValidSluggishDate(object obj, out string messageTip, DataRow dr)
        {
            var val = obj.ToString();
            var result = true;
            messageTip = string.Empty;
            var format = "yyyy/MM/dd HH:mm:ss";
            // Parsing uses the current culture, so the '/' and ':' in the format stand for that
            // culture's date and time separators. The parsed value is discarded here, and
            // ProcessBusinessDataHandle parses the cell again with the same format and culture.
            var isExactTime = DateTime.TryParseExact(val, format, System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.None, out DateTime t1);
            if (!isExactTime)
            {
                messageTip = "呆滞时间{0}格式不符合yyyy/MM/dd HH:mm:ss".L10nFormat(val);
                result = false;
            }

            return result;
        }
        /// <summary>
        /// 呆滞原因验证
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="messageTip"></param>
        /// <param name="dr"></param>
        /// <returns></returns>
        private bool ValidSluggishReason(object obj, out string messageTip, DataRow dr)
        {
            var val = obj.ToString();
            var result = true;
            messageTip = string.Empty;
            if (sluggishReasonNameDic == null)
            {
                sluggishReasonNameDic = new Dictionary<string, SluggishReason>();
            }
            // Same cache-on-success pattern as ValidItem, keyed by the raw cell text.
            if (!sluggishReasonNameDic.ContainsKey(val))
            {
                var sl = AppRuntime.Service.Resolve<SluggishStockController>().GetSluggishReason(val);
                if (sl != null)
                {
                    sluggishReasonNameDic.Add(val, sl);
                }
                else
                {
                    messageTip = "呆滞原因{0}不存在于系统".L10nFormat(val);
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// A name's position in this list is the column index that ColIndex hands to DataRow.Field,
        /// so the order must match the sheet's column order.
        /// </summary>
        public List<string> ColumnNameList { get; set; } = new List<string>() { "物料编码", "WMS批次", "数量", "仓库", "呆滞时间", "呆滞库龄", "呆滞客户", "初始价格", "销售价格", "呆滞奖励", "呆滞原因", "备注" };//列名字段

        public Dictionary<string, ValidColumn> ColumnValidList { get; set; } //列验证方法

        public IBusinessImport CreaetColumnValid()
        {
            // Only six of the twelve columns get entries. The rest are read as raw text and
            // converted in ProcessBusinessDataHandle.
            ColumnValidList = new Dictionary<string, ValidColumn> { };//列验证方法
            ColumnValidList.Add("物料编码", new ValidColumn(ImportDataType.NText, true, ValidItem));
            ColumnValidList.Add("WMS批次", new ValidColumn(ImportDataType.NText, true));
            // 数量 has no custom check, so a non-numeric quantity only fails at Convert.ToDecimal
            // during processing and is reported there.
            ColumnValidList.Add("数量", new ValidColumn(ImportDataType.NText, true));
            ColumnValidList.Add("仓库", new ValidColumn(ImportDataType.NText, true, ValidWarehouse));
            ColumnValidList.Add("呆滞时间", new ValidColumn(ImportDataType.NText, false, ValidSluggishDate));
            ColumnValidList.Add("呆滞原因", new ValidColumn(ImportDataType.NText, false, ValidSluggishReason));
            // Returns this so creation and use can be chained.
            return this;
        }
        /// <summary>
        /// 得到索引
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        private int ColIndex(string columnName)
        {
            // Returns -1 for a name that is not in ColumnNameList; every name this class passes is
            // present.
            return ColumnNameList.IndexOf(columnName);
        }

        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            // Rows are grouped on all twelve cell values, so fully identical rows yield one entity
            // and share one result message, while rows that differ in any cell, even Remark,
            // become separate entities. For example, three identical rows give one save attempt,
            // and any message is appended to all three.
            var query = from g in drs
                        group g by new
                        {
                            ItemCode = g.Field<string>(ColIndex("物料编码")),
                            WmsLot = g.Field<string>(ColIndex("WMS批次")),
                            Qty = g.Field<string>(ColIndex("数量")),
                            warehouseCode = g.Field<string>(ColIndex("仓库")),
                            SluggishDate = g.Field<string>(ColIndex("呆滞时间")),
                            SluggishDays = g.Field<string>(ColIndex("呆滞库龄")),
                            SluggishCustom = g.Field<string>(ColIndex("呆滞客户")),
                            PriceInit = g.Field<string>(ColIndex("初始价格")),
                            PriceSale = g.Field<string>(ColIndex("销售价格")),
                            SluggishReWard = g.Field<string>(ColIndex("呆滞奖励")),
                            SluggishReason = g.Field<string>(ColIndex("呆滞原因")),
                            Remark = g.Field<string>(ColIndex("备注"))
                        } into inst
                        select new
                        {
                            inst.Key.ItemCode,
                            inst.Key.WmsLot,
                            inst.Key.Qty,
                            inst.Key.warehouseCode,
                            inst.Key.SluggishDate,
                            inst.Key.SluggishDays,
                            inst.Key.SluggishCustom,
                            inst.Key.PriceInit,
                            inst.Key.PriceSale,
                            inst.Key.SluggishReWard,
                            inst.Key.SluggishReason,
                            inst.Key.Remark,
                            DetailInfo = inst
                        };

            // Resolved once and reused for every group.
            var packController = AppRuntime.Service.Resolve<PackingLabelSnController>();

            foreach (var item in query)
            {
                var entity = new SluggishStock();
                // These indexers assume that ValidItem and ValidWarehouse already cached the item
                // and warehouse codes of every row passed in.
                var item1 = itemCodeDic[item.ItemCode];
                var item2 = warehouseCodeDic[item.warehouseCode];

                try
                {
                    // The label is matched on item Id, warehouse Id, quantity and WMS lot.
                    // Convert.ToDecimal uses the current culture and throws on non-numeric text,
                    // which the catch below reports on the rows.
                    var packingLabel = packController.GetPackingLabelSn(item1.Id, item2.Id, Convert.ToDecimal(item.Qty), item.WmsLot);

                    if (packingLabel != null)
                    {
                        // A label already linked to a sluggish-stock record is rejected, so
                        // importing the same row again reports a duplicate instead of saving a
                        // second record.
                        var sluggStockLabel = AppRuntime.Service.Resolve<SluggishStockController>().GetSluggishStockByLabenSnId(packingLabel.Id);
                        if (sluggStockLabel != null)
                        {
                            throw new ValidationException("系统中已存在该呆滞品！".L10nFormat());
                        }

                        entity.GenerateId();
                        entity.PackingLabelSnId = packingLabel.Id;

                        // Onhand states other than Normal and Bad leave QualityState at its
                        // default.
                        if (packingLabel.OnhandState == OnhandState.Normal) entity.QualityState = QualityState.Ok;
                        else if (packingLabel.OnhandState == OnhandState.Bad) entity.QualityState = QualityState.Ng;

                        if (!string.IsNullOrEmpty(item.SluggishDays)) entity.SluggishDays = Convert.ToInt32(item.SluggishDays);
                        // The ContainsKey check covers a reason cell that was never validated or
                        // failed validation; in that case SluggishReasonId stays unset.
                        if (!string.IsNullOrEmpty(item.SluggishReason) && sluggishReasonNameDic.ContainsKey(item.SluggishReason))
                        {
                            var reason = sluggishReasonNameDic[item.SluggishReason];
                            if (reason != null) entity.SluggishReasonId = reason.Id;
                        }
                        entity.SluggishCustom = item.SluggishCustom;

                        var format = "yyyy/MM/dd HH:mm:ss";
                        // An empty or malformed date cell simply leaves SluggishDate unset instead
                        // of failing the row.
                        var isExactTime = DateTime.TryParseExact(item.SluggishDate, format, System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.None, out DateTime t1);
                        if (isExactTime) entity.SluggishDate = t1;

                        if (!string.IsNullOrEmpty(item.PriceInit)) entity.PriceInit = Convert.ToDecimal(item.PriceInit);
                        if (!string.IsNullOrEmpty(item.PriceSale)) entity.PriceSale = Convert.ToDecimal(item.PriceSale);
                        // Only the exact text 是 sets the flag; an empty cell, a null or any other
                        // value gives false.
                        entity.SluggishReWard = item.SluggishReWard == "是" ? true : false;
                        entity.Remark = item.Remark;
                    }
                    else
                    {
                        // When no label matches, the group gets a message and nothing is saved for
                        // it.
                        throw new ValidationException("不存在于序列号状态表！".L10nFormat());
                    }

                    // Each group commits separately, so a failure in a later group does not undo
                    // groups already saved.
                    using (var ts = DbAccesserFactory.TransactionScope("WMS"))
                    {
                        RepositoryFactory.Save(entity);
                        ts.Complete();
                    }
                }
                catch (Exception ex)
                {
                    string msg;
                    // The inner exception's message is used when present; otherwise the outer
                    // message is used.
                    if (ex.InnerException != null)
                        msg = ex.InnerException.Message;
                    else
                        msg = ex.Message;
                    // The message goes into the message column of every row in the group, and the
                    // loop then moves on to the next group.
                    item.DetailInfo.ToList().BatchAppendText(ImportDataHandle.MessageColumnName, msg);
                }
            }
        }
    }
}
