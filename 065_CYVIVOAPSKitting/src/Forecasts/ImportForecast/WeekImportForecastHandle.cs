/*
 * Imports weekly forecast rows the same way as the monthly handle, but with 53 week columns mapped
 * to Week1 to Week53, and saves the batch through ForecastService with the week marker. Item
 * validation fills the code-to-id cache through ValidForecastDataHelper, and processing reads ids
 * only from that cache, so validation must run on the same instance first. Column positions come
 * from the name list built in the constructor.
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
    [Service(FallbackType = typeof(WeekImportForecastHandle), ServiceLifeStyle = CYVIVO.Services.ServiceLifeStyle.Transient)]
    /// <summary>
    /// 周预测导入handle
    /// </summary>
    public class WeekImportForecastHandle : IDisposable, IBusinessImport
    {
        /// <summary>
        /// The order of this list sets the DataRow index for each field: item, year, then weeks 1
        /// to 53 at indexes 2 to 54.
        /// </summary>
        List<string> columnNameList = new List<string>();

        public List<string> ColumnNameList
        {
            get { return columnNameList; }
            set { columnNameList = value; }
        }
        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }

        /// <summary>
        /// Maps item code to item id; ValidItem fills it and GetItemCode reads it.
        /// </summary>
        Dictionary<string, double> itemCodeDic = new Dictionary<string, double>();

        public WeekImportForecastHandle()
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
            ColumnValidList.Add("物料", new ValidColumn(ImportDataType.文本类型, false, ValidItem, true));
            ColumnValidList.Add("年", new ValidColumn(ImportDataType.数字类型, false, ValidQty, true));
            // Headers 1 to 53 use the same L10nFormat pattern as SetColumnName, so the validator
            // keys match the lookup names.
            for (int i = 1; i <= 53; i++)
            {
                ColumnValidList.Add(("第{0}周".L10nFormat(i)), new ValidColumn(ImportDataType.数字类型, false, ValidQty, true));
            }
            return this;
        }

        public void Dispose()
        {
            // Clears and drops the item cache, so another import needs a new handle.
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
            for (int i = 1; i <= 53; i++)
            {
                columnNameList.Add(("第{0}周".L10nFormat(i)));
            }
        }

        /// <summary>
        /// Builds every row before a single SaveForecast call, so any failing row leaves nothing
        /// saved. Errors are wrapped in a ValidationException carrying the original message.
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
                    for (int i = 1; i <= 53; i++)
                    {
                        // Empty or non-numeric week cells become 0, because TryParse zeroes qty on
                        // failure.
                        decimal qty = 0;
                        // Example: i = 53 gives the last header at index 54, whose value goes to
                        // Week53 when that property exists.
                        colName = "第{0}周".L10nFormat(i);
                        decimal.TryParse(dr.Field<string>(ColIndex(colName)), out qty);
                        propName = "Week{0}".FormatArgs(i);
                        PropertyInfo propInfo = classType.GetProperties().FirstOrDefault(p => p.Name.Equals(propName));
                        if (propInfo != null)
                        {
                            propInfo.SetValue(obj, qty);
                        }
                    }
                    var entity = obj as ForecastViewModel;
                    string itemCode = dr.Field<string>(ColIndex("物料"));
                    string year = dr.Field<string>(ColIndex("年"));
                    // Codes absent from the validation cache throw here.
                    var itemId = GetItemCode(itemCode);
                    if (!itemId.HasValue)
                    {
                        throw new ValidationException("物料【{0}】不存在".L10nFormat(itemCode));
                    }
                    entity.ItemId = itemId.Value;
                    // The year must parse as an integer; a failure is reported through the catch.
                    entity.Year = int.Parse(year);
                    entity.OriginalItemId = entity.ItemId;
                    entity.OriginalYear = entity.Year;
                    resultSet.Add(entity);
                }
                if (resultSet.Count > 0)
                {
                    AppRuntime.Service.Resolve<ForecastService>().SaveForecast(resultSet, "周");
                }

            }
            catch (Exception e)
            {
                throw new ValidationException("导入出错，{0}".L10nFormat(e.Message));
            }
        }

        double? GetItemCode(string key)
        {
            if (itemCodeDic.ContainsKey(key))
            {
                return itemCodeDic[key];
            }
            return null;
        }

        /// <summary>
        /// Rejects non-numeric and negative text, and zero passes.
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
            // The cache is passed by ref so a dictionary created by the helper is kept.
            bool result = ValidForecastDataHelper.ValidItem(ref itemCodeDic, itemCode, out messageTip);
            return result;
        }

        int ColIndex(string columnName)
        {
            // Returns -1 when the name is absent from ColumnNameList.
            return ColumnNameList.IndexOf(columnName);
        }
    }
}
