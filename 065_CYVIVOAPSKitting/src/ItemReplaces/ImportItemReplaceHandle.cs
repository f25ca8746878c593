/*
 * Imports item replacement rows from a sheet into ItemReplace headers and ItemReplaceDetail rows.
 * GetRelevantData first loads the items, factories and customers the batch needs into lookup
 * dictionaries. ProcessBusinessDataHandle then groups rows by their header columns, resolves and
 * validates each group, finds or saves one header per group, and hands the group's rows to
 * ProcessDetailData, which saves one detail per row. Errors are appended to the rows' message
 * column rather than stopping the batch: a header failure marks every row of its group, a detail
 * failure marks only that row. The Get* lookups read dictionaries that GetRelevantData fills, so
 * ProcessBusinessDataHandle must be the entry point.
 */
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.Items.ProductBoms;
using CYVIVO.Resources.Enterprises;
using System;
using System.Collections.Generic;
using CYVIVO.APS.Common;
using CYVIVO;
using System.Linq;
using System.Data;
using CYVIVO.Services;
using Validation = CYVIVO.Domain.Validation;
using CYVIVO.Common.ImportHelper;

namespace CYVIVO.APS.Kitting.ItemReplaces
{
    [Service(FallbackType = typeof(ImportItemReplaceHandle), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class ImportItemReplaceHandle : IDisposable, IBusinessImport
    {
        /// <summary>
        /// Column order of the sheet. ColIndex returns a header's position in this list, so
        /// renaming or reordering an entry changes which DataRow column every field is read from.
        /// </summary>
        private List<string> columnNameList = new List<string> { "工厂编码", "客户编码", "产品编码", "物料编码", "替代方式", "替代款数", "替代物料", "替代优先级", "替代系数", "是否销库存" };

        /// <summary>
        /// Lookup caches for one batch, filled by GetRelevantData and emptied by Dispose. Code
        /// dictionaries keep the first match per code, while name dictionaries hold only names that
        /// are unique. The factory and customer dictionaries map to Ids.
        /// </summary>
        protected Dictionary<string, Item> dicItemCode;
        protected Dictionary<string, Item> dicItemName;
        protected Dictionary<string, double> dicFactoryCode;
        protected Dictionary<string, double> dicFactoryName;
        protected Dictionary<string, double> dicCustomerName;
        protected Dictionary<string, double> dicCustomerCode;

        public List<string> ColumnNameList
        {
            get { return columnNameList; }
            set { columnNameList = value; }
        }
        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }

        /// <summary>
        /// Builds a new ColumnValidList keyed by the same headers as columnNameList, giving each
        /// column its expected data type. It returns this so the call can be chained.
        /// </summary>
        public IBusinessImport CreaetColumnValid()
        {
            ColumnValidList = new Dictionary<string, ValidColumn>();
            ColumnValidList.Add("工厂编码", new ValidColumn(ImportDataType.String, false, true));
            ColumnValidList.Add("客户编码", new ValidColumn(ImportDataType.String, false, true));
            ColumnValidList.Add("产品编码", new ValidColumn(ImportDataType.String, false, true));
            ColumnValidList.Add("物料编码", new ValidColumn(ImportDataType.String, true, true));
            ColumnValidList.Add("替代方式", new ValidColumn(ImportDataType.String, true, true));
            ColumnValidList.Add("替代款数", new ValidColumn(ImportDataType.Int, false, true));
            ColumnValidList.Add("替代物料", new ValidColumn(ImportDataType.String, true, true));
            ColumnValidList.Add("替代优先级", new ValidColumn(ImportDataType.Int, true, true));
            ColumnValidList.Add("替代系数", new ValidColumn(ImportDataType.Decimal, true, true));
            ColumnValidList.Add("是否销库存", new ValidColumn(ImportDataType.Bool, false, true));
            return this;
        }

        /// <summary>
        /// 资源清理
        /// </summary>
        public void Dispose()
        {
            // After Dispose every cache is null, so any Get* lookup would throw
            // NullReferenceException until GetRelevantData runs again.
            if (dicItemCode != null)
            {
                dicItemCode.Clear();
                dicItemCode = null;
            }

            if (dicItemName != null)
            {
                dicItemName.Clear();
                dicItemName = null;
            }

            if (dicFactoryCode != null)
            {
                dicFactoryCode.Clear();
                dicFactoryCode = null;
            }

            if (dicFactoryName != null)
            {
                dicFactoryName.Clear();
                dicFactoryName = null;
            }

            if (dicCustomerName != null)
            {
                dicCustomerName.Clear();
                dicCustomerName = null;
            }

            if (dicCustomerCode != null)
            {
                dicCustomerCode.Clear();
                dicCustomerCode = null;
            }
        }

        /// <summary>
        /// 处理批量业务数据
        /// </summary>
        /// <param name="drs">要处理的DataRow列表</param>
        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            // Must come first, because every Get* call in the loop reads the dictionaries this
            // fills.
            GetRelevantData(drs);

            // Rows that share all seven header values form one group. Example: two rows with the
            // same plant, customer, product, item, mode, count and flag but different 替代物料 become
            // one group with two detail rows. Rows that differ only in 替代方式, 替代款数 or 是否销库存 form
            // separate groups, yet they can still reach the same stored header, because
            // GetItemReplace matches on only four keys.
            var temps =
                from g in drs
                group g by new
                {
                    Plant = g.Field<string>(ColIndex("工厂编码")),
                    Cus = g.Field<string>(ColIndex("客户编码")),
                    Product = g.Field<string>(ColIndex("产品编码")),
                    MainItem = g.Field<string>(ColIndex("物料编码")),
                    ReplaceMode = g.Field<string>(ColIndex("替代方式")),
                    MaxItemCount = g.Field<string>(ColIndex("替代款数")),
                    IsMinItemCount = g.Field<string>(ColIndex("是否销库存")),
                }
                    into TempItemReplace
                select new
                {
                    TempItemReplace.Key.Plant,
                    TempItemReplace.Key.Cus,
                    TempItemReplace.Key.Product,
                    TempItemReplace.Key.MainItem,
                    TempItemReplace.Key.ReplaceMode,
                    TempItemReplace.Key.MaxItemCount,
                    TempItemReplace.Key.IsMinItemCount,
                    DetailInfo = TempItemReplace
                };
            // Resolved once and shared by every group in the batch.
            var itemRep = AppRuntime.Service.Resolve<ItemReplaceService>();
       
            foreach (var tempItemReplace in temps)
            {
                try
                {
                    // An empty plant or customer cell gives a null id and no error. A non-empty
                    // value that is not found throws, and the exception lands in the catch below.
                    var plantId = GetFactoryId(tempItemReplace.Plant);
                    var customerId = GetCustomerId(tempItemReplace.Cus);
                    var product = GetItem(tempItemReplace.Product);
                    // The product is optional: an empty cell gives null, which skips both this
                    // type check and the BOM check below. A product that is given must be of type
                    // Product or Semi.
                    if (product != null && product.Type != ItemType.Product && product.Type != ItemType.Semi)
                    {
                        throw new Validation.ValidationException("产品[{0}]的物料类型必须为成品或者半成品".L10nFormat(tempItemReplace.Product));
                    }
                    var mainItem = GetItem(tempItemReplace.MainItem);
                    if (mainItem != null && mainItem.Type != ItemType.Semi && mainItem.Type != ItemType.Material)
                    {
                        throw new Validation.ValidationException("物料[{0}]的物料类型必须为半成品或者原材料".L10nFormat(tempItemReplace.MainItem));
                    }
                    var replaceMode = GetReplaceMode(tempItemReplace.ReplaceMode);

                    //验证产品BOM中是否存在该物料
                    if (product != null)
                    {
                        // Reads the product's child BOM entries of type Semi or Material, then
                        // collects their ChildItemId values, skipping entries without one. The
                        // main item must be among those ids.
                        var boms = AppRuntime.Service.Resolve<ProductBomRelationController>().GetChildProductBomList(new List<double> { product.Id },
                            new List<ItemType> { ItemType.Semi, ItemType.Material });
                        var childrenItemIds = new List<double>();
                        boms.ForEach(p => { if (p.ChildItemId.HasValue)childrenItemIds.Add(p.ChildItemId.Value); });
                        if (!childrenItemIds.Contains(mainItem.Id))
                        {
                            throw new Validation.ValidationException("物料[{0}]不是产品[{1}]的产品BOM清单中的物料".L10nFormat(tempItemReplace.MainItem, tempItemReplace.Product));
                        }
                    }

                    // An empty 替代款数 leaves MaxItemCount null. Text that is not an integer makes
                    // Convert.ToInt32 throw, and the catch reports it on every row of the group.
                    int? maxItemCount = null;
                    if (tempItemReplace.MaxItemCount.IsNotEmpty())
                    {
                        maxItemCount = Convert.ToInt32(tempItemReplace.MaxItemCount);
                    }
                    // Only a cell equal to the localized "是" label counts as true. Anything else,
                    // empty included, gives false.
                    bool isMinItemCount = tempItemReplace.IsMinItemCount.IsNotEmpty() && tempItemReplace.IsMinItemCount == "是".L10N();

                    // When a header already exists for these four keys, its ReplaceMode,
                    // MaxItemCount and IsMinItemCount are not updated from the sheet, and the
                    // group's rows are added under it as further details.
                    var itemReplace = itemRep.GetItemReplace(plantId, customerId, product?.Id, mainItem.Id);
                    if (itemReplace == null)
                    {
                        itemReplace = new ItemReplace
                        {
                            PlantId = plantId,
                            CustomerId = customerId,
                            ProductId = product?.Id,
                            ItemId = mainItem.Id,
                            ReplaceMode = replaceMode,
                            MaxItemCount = maxItemCount,
                            IsMinItemCount = isMinItemCount
                        };
                        // The header is saved before its details so that itemReplace.Id exists
                        // when the details set ItemReplaceId.
                        itemReplace.Save();//插入表头
                    }
                
                    // ProcessDetailData catches its own errors, so a failing detail row never
                    // reaches the catch below.
                    ProcessDetailData(itemReplace, tempItemReplace.DetailInfo.ToList());
                }
                catch (Exception ex)
                {
                    // The outer message is used when ConnectDataDirectly is set or there is no
                    // inner exception; otherwise the inner exception's message is used.
                    // BatchAppendText writes it to every row of the group.
                    var msg = AppRuntime.Location.ConnectDataDirectly || ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                    tempItemReplace.DetailInfo.ToList().BatchAppendText(ImportDataHandle.MessageColumnName, msg);
                }
            }
        }

        /// <summary>
        /// 批量新增详情数据
        /// </summary>
        /// <param name="itemReplace"></param>
        /// <param name="detailRows"></param>
        private void ProcessDetailData(ItemReplace itemReplace, List<DataRow> detailRows)
        {
            // Each row is saved on its own, so a failure on one row does not stop the rows after
            // it.
            foreach (var row in detailRows)
            {
                try
                {
                    var detail = new ItemReplaceDetail();
                    detail.ItemReplaceId = itemReplace.Id;

                    var item = row[ColIndex("替代物料")].ToString();
                    // The replacement item is resolved from the dictionaries filled in
                    // GetRelevantData. It must be Semi or Material, the same rule that applies to
                    // the main item.
                    var item2 = GetItem(item);

                    if (item2 != null && item2.Type != ItemType.Semi && item2.Type != ItemType.Material)
                    {
                        throw new Validation.ValidationException("替代物料[{0}]的物料类型必须为半成品或者原材料".L10nFormat(item));
                    }
                    detail.ItemId = item2.Id;
                    // The priority and rate cells are converted from the raw cell value. A value
                    // that cannot be converted throws and is reported on this row only.
                    detail.Prority = Convert.ToInt32(row[ColIndex("替代优先级")]);
                    detail.ReplaceRate = Convert.ToDecimal(row[ColIndex("替代系数")]);

                    detail.Save();
                }
                catch (Exception ex)
                {
                    // GetBaseException gives the innermost exception. Its message is appended to
                    // any text the message column already holds, and nothing is overwritten.
                    var message = ex.GetBaseException()?.Message;
                    row[ImportDataHandle.MessageColumnName] = row[ImportDataHandle.MessageColumnName]?.ToString() + message;
                }
            }
        }

        /// <summary>
        /// 批量查找数据(加载工厂、客户、物料)
        /// </summary>
        /// <param name="drs"></param>
        protected virtual void GetRelevantData(DataRow[] drs)
        {
            // Each column's values are de-duplicated. Product, main item and replacement values
            // are then merged so that every item is fetched in a single GetItemsByCodeOrName call.
            List<string> cuss = drs.Select(p => p.Field<string>(ColIndex("客户编码"))).Distinct().ToList();
            List<string> products = drs.Select(p => p.Field<string>(ColIndex("产品编码"))).Distinct().ToList();
            List<string> items = drs.Select(p => p.Field<string>(ColIndex("物料编码"))).Distinct().ToList();
            List<string> replaces = drs.Select(p => p.Field<string>(ColIndex("替代物料"))).Distinct().ToList();

            List<string> itemCodes = new List<string>(products);
            itemCodes.AddRange(items);
            itemCodes.AddRange(replaces);

            var ItemList = AppRuntime.Service.Resolve<ItemController>().GetItemsByCodeOrName(itemCodes);
            // When several items among the results share a code, the first one found is kept for
            // that code. A name shared by several items (or factories, customers) is left out, so a
            // cell holding it is reported as not found instead of picking one of them.
            dicItemCode = ItemList.GroupBy(p => p.Code).ToDictionary(g => g.Key, g => g.First());
            dicItemName = ItemList.GroupBy(p => p.Name).Where(g => g.Count() == 1).ToDictionary(g => g.Key, g => g.First());

            // Factories are loaded by type only, not filtered by the batch's values as items and
            // customers are.
            var factoryList = AppRuntime.Service.Resolve<EnterpriseController>().GetEnterprises(EnterpriseType.Factory);
            dicFactoryCode = factoryList.GroupBy(p => p.Code).ToDictionary(g => g.Key, g => g.First().Id);
            dicFactoryName = factoryList.GroupBy(p => p.Name).Where(g => g.Count() == 1).ToDictionary(g => g.Key, g => g.First().Id);

            var customers = AppRuntime.Service.Resolve<CustomerController>().GetCustomersbyCodeOrName(cuss);
            dicCustomerCode = customers.GroupBy(p => p.Code).ToDictionary(g => g.Key, g => g.First().Id);
            dicCustomerName = customers.GroupBy(p => p.Name).Where(g => g.Count() == 1).ToDictionary(g => g.Key, g => g.First().Id);
        }

        /// <summary>
        /// A code match takes precedence over a name match. Example: if "A1" is the code of one
        /// factory and the name of another, the factory with code "A1" is returned. Unlike the
        /// customer and item lookups, a miss here throws NoNullAllowedException.
        /// </summary>
        protected virtual double? GetFactoryId(string plant)
        {
            double? id = null;
            if (plant.IsNullOrEmpty()) return id;
            if (dicFactoryCode.TryGetValue(plant, out double _id))
            {
                id = _id;
            }
            else if (dicFactoryName.TryGetValue(plant, out _id))
            {
                id = _id;
            }

            if (!id.HasValue) throw new NoNullAllowedException("系统不存于工厂[{0}]".L10nFormat(plant));
            return id;

        }
        protected virtual double? GetCustomerId(string customerCode)
        {
            double? id = null;
            if (customerCode.IsNullOrEmpty()) return id;

            if (dicCustomerCode.TryGetValue(customerCode, out double _id))
            {
                id = _id;
            }
            else if (dicCustomerName.TryGetValue(customerCode, out _id))
            {
                id = _id;
            }

            if (!id.HasValue) throw new Validation.ValidationException("系统不存于客户[{0}]".L10nFormat(customerCode));

            return id;
        }
        /// <summary>
        /// Same precedence as the factory lookup: code first, then a unique name. An empty value
        /// returns null and a miss throws ValidationException.
        /// </summary>
        protected virtual Item GetItem(string itemCode)
        {
            Item item = null;
            if (itemCode.IsNullOrEmpty()) return item;

            if (dicItemCode.TryGetValue(itemCode, out item))
            {
                return item;
            }
            else if (dicItemName.TryGetValue(itemCode, out item))
            {
                return item;
            }
            else
            {
                if (item == null) throw new Validation.ValidationException("系统不存于物料[{0}]".L10nFormat(itemCode));


                return item;
            }
        }

        /// <summary>
        /// The cell must equal the ToLabel text of RoutineReplace or StockRatioReplace. Any other
        /// text, empty included, throws a message that lists both labels.
        /// </summary>
        protected virtual ReplaceMode GetReplaceMode(string replaceMode)
        {
            if (replaceMode == ReplaceMode.RoutineReplace.ToLabel())
                return ReplaceMode.RoutineReplace;
            else if (replaceMode == ReplaceMode.StockRatioReplace.ToLabel())
                return ReplaceMode.StockRatioReplace;
            else
                throw new Validation.ValidationException("替代方式只能录入:{0}、{1}".L10nFormat(ReplaceMode.RoutineReplace.ToLabel(), ReplaceMode.StockRatioReplace.ToLabel()));
        }

        /// <summary>
        /// Returns -1 when the header is not in columnNameList.
        /// </summary>
        private int ColIndex(string columnName)
        {
            return columnNameList.IndexOf(columnName);
        }
    }
}
