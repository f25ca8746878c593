/*
 * Imports monthly forecast rows. Each row holds an item code, a year and twelve month quantities;
 * the rows are checked column by column and then turned into ForecastViewModel objects, which are
 * saved through ForecastService. CreaetColumnValid registers a validator for each column. The item
 * validator fills a code-to-id cache, and ProcessBusinessDataHandle reads ids only from that
 * cache, so item validation must run on the same instance before processing. Column positions come
 * from the name list built in the constructor. ValidForecastDataHelper holds the item lookup that
 * the weekly handle also uses.
 */
using CYVIVO.Common.ImportHelper;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using CYVIVO.APS.Kitting.Forecasts.ViewModels;
using CYVIVO.APS.Kitting.Forecasts.Services;
using CYVIVO.Services;

namespace CYVIVO.APS.Kitting.Forecasts.ImportForecast
{
    [Service(FallbackType = typeof(MonthImportForecastHandle), ServiceLifeStyle = CYVIVO.Services.ServiceLifeStyle.Transient)]
    /// <summary>
    /// 月预测导入handle
    /// </summary>
    public class MonthImportForecastHandle : IDisposable, IBusinessImport
    {
        /// <summary>
        /// The order of this list sets the DataRow index used for each field: item, year, then
        /// months 1 to 12 at indexes 2 to 13.
        /// </summary>
        List<string> columnNameList = new List<string>();

        public List<string> ColumnNameList
        {
            get { return columnNameList; }
            set { columnNameList = value; }
        }
        /// <summary>
        /// Filled by CreaetColumnValid, keyed by the same localized column names as ColumnNameList.
        /// </summary>
        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }

        /// <summary>
        /// Maps item code to item id. ValidItem fills it during validation and GetItemCode reads it
        /// during processing, so it holds only codes that passed validation.
        /// </summary>
        Dictionary<string, double> itemCodeDic = new Dictionary<string, double>();

        /// <summary>
        /// Column names are fixed at construction; the validators are set up separately by
        /// CreaetColumnValid.
        /// </summary>
        public MonthImportForecastHandle()
        {
            SetColumnName();
        }

        /// <summary>
        /// 创建列验证规则
        /// </summary>
        /// <returns></returns>
        public IBusinessImport CreaetColumnValid()
        {
            ColumnValidList = new Dictionary<string, ValidColumn>();
            // ValidItem checks item cells and also caches the item id that processing needs later.
            // The year reuses the quantity check, so it only has to be a non-negative number.
            ColumnValidList.Add("物料", new ValidColumn(ImportDataType.文本类型, false, ValidItem, true));
            ColumnValidList.Add("年", new ValidColumn(ImportDataType.数字类型, false, ValidQty, true));
            // Month headers use the same L10nFormat pattern as SetColumnName, so the validator
            // keys match the names used for index lookup.
            for (int i = 1; i <= 12; i++)
            {
                ColumnValidList.Add(("{0}月".L10nFormat(i)), new ValidColumn(ImportDataType.数字类型, true, ValidQty, true));
            }
            // Returns the same instance so the call can be chained.
            return this;
        }

        /// <summary>
        /// Clears and drops the item cache. After this the instance holds no item ids, so another
        /// import needs a new handle.
        /// </summary>
        public void Dispose()
        {
            if (itemCodeDic != null)
            {
                itemCodeDic.Clear();
                itemCodeDic = null;
            }
        }

        void SetColumnName()
        {
            columnNameList.Add("物料");
            columnNameList.Add("年");
            for (int i = 1; i <= 12; i++)
            {
                columnNameList.Add(("{0}月".L10nFormat(i)));
            }
        }

        /// <summary>
        /// Builds one view model per row and saves all of them in a single call. Nothing is saved
        /// until every row is built, so any failure, including an unknown item, stops the whole
        /// batch. The error is rethrown as a ValidationException with the original message
        /// appended.
        /// </summary>
        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            try
            {
                EntityList<ForecastViewModel> resultSet = new EntityList<ForecastViewModel>();
                Type classType = typeof(ForecastViewModel);

                foreach (DataRow dr in drs)
                {
                    object obj = Activator.CreateInstance(classType);
                    string colName = string.Empty;
                    string propName = string.Empty;
                    for (int i = 1; i <= 12; i++)
                    {
                        // A month cell that is empty or not a number leaves qty at 0, because
                        // TryParse sets it to zero on failure, so blank months import as zero.
                        decimal qty = 0;
                        // Example: i = 3 gives the third-month header. It sits at list index 4,
                        // after item and year, and its value goes to property Month3.
                        colName = "{0}月".L10nFormat(i);
                        decimal.TryParse(dr.Field<string>(ColIndex(colName)), out qty);
                        propName = "Month{0}".FormatArgs(i);
                        // Properties are matched by exact name, and a month with no matching
                        // property is skipped. The value is set as a decimal, so the property type
                        // has to accept one.
                        PropertyInfo propInfo = classType.GetProperties().FirstOrDefault(p => p.Name.Equals(propName));
                        if (propInfo != null)
                        {
                            propInfo.SetValue(obj, qty);
                        }
                    }
                    var entity = obj as ForecastViewModel;
                    string itemCode = dr.Field<string>(ColIndex("物料"));
                    string year = dr.Field<string>(ColIndex("年"));
                    // Only codes cached by ValidItem resolve here; any other code throws.
                    var itemId = GetItemCode(itemCode);
                    if (!itemId.HasValue)
                    {
                        throw new ValidationException("物料【{0}】不存在".L10nFormat(itemCode));
                    }
                    entity.ItemId = itemId.Value;
                    // int.Parse needs a whole number, so a year such as 2024.5 passes the
                    // non-negative check but fails here and is reported through the catch below.
                    entity.Year = int.Parse(year);
                    // The original item and year start out equal to the imported values.
                    entity.OriginalItemId = entity.ItemId;
                    entity.OriginalYear = entity.Year;
                    resultSet.Add(entity);
                }
                // With no rows nothing is saved; otherwise every row goes to SaveForecast in one
                // call.
                if (resultSet.Count > 0)
                {
                    AppRuntime.Service.Resolve<ForecastService>().SaveForecast(resultSet, "月");
                }

            }
            catch (Exception e)
            {
                throw new ValidationException("导入出错，{0}".L10nFormat(e.Message));
            }
        }

        /// <summary>
        /// Returns the cached id or null. It never queries, so it depends on ValidItem having seen
        /// the code.
        /// </summary>
        double? GetItemCode(string key)
        {
            if (itemCodeDic.ContainsKey(key))
            {
                return itemCodeDic[key];
            }
            return null;
        }

        /// <summary>
        /// Fails when the text is not a decimal or is below zero, and zero passes. Example: "-1"
        /// fails, while "0" and "12.5" pass.
        /// </summary>
        private bool ValidQty(object obj, out string messageTip, DataRow dr)
        {
            var creceiptQty = obj.ToString();
            bool result = true;
            messageTip = string.Empty;
            decimal payableQty;
            if (!(decimal.TryParse(creceiptQty, out payableQty)))
            {
                messageTip = "必须为正数".L10N();
                return false;
            }
            if (payableQty < 0)
            {
                messageTip = "必须为正数".L10N();
                return false;
            }
            return result;
        }

        private bool ValidItem(object obj, out string messageTip, DataRow dr)
        {
            var itemCode = obj.ToString();
            // The cache is passed by ref, so a dictionary created inside the helper is stored back
            // in this field.
            bool result = ValidForecastDataHelper.ValidItem(ref itemCodeDic, itemCode, out messageTip);
            return result;
        }

        /// <summary>
        /// Returns the position of the name in ColumnNameList, or -1 when it is absent. The same
        /// index is used on the DataRow, so row columns must follow this order.
        /// </summary>
        int ColIndex(string columnName)
        {
            return ColumnNameList.IndexOf(columnName);
        }
    }

    /// <summary>
    /// 预测导入验证辅助工具
    /// </summary>
    public class ValidForecastDataHelper
    {
        /// <summary>
        /// The protected constructor keeps callers on the static method.
        /// </summary>
        protected ValidForecastDataHelper()
        {

        }
        /// <summary>
        /// Returns true when the code is already cached, or when ItemController finds it, in which
        /// case its Id is cached. Otherwise it returns false with a message. Each distinct code is
        /// looked up at most once per cache, so a code repeated on many rows costs one query.
        /// Passing the cache by ref lets a null cache be replaced with a new dictionary that the
        /// caller keeps.
        /// </summary>
        public static bool ValidItem(ref Dictionary<string, double> itemCodeDic, string context, out string messageTip)
        {
            bool result = true;
            messageTip = string.Empty;
            if (itemCodeDic == null)
            {
                itemCodeDic = new Dictionary<string, double>();
            }
            if (!itemCodeDic.ContainsKey(context))
            {
                var item = AppRuntime.Service.Resolve<ItemController>().GetItemFromCode(context);
                if (item != null)
                {
                    itemCodeDic.Add(context, item.Id);
                }
                else
                {
                    messageTip = "不存在于系统".L10N();
                    result = false;
                }
            }
            return result;
        }
    }
}
