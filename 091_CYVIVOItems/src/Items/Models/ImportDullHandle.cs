/*
 * Imports stock-age (dull) thresholds per item from spreadsheet rows. Each row gives an item code
 * and three day counts: maximum, medium and light. ProcessBusinessDataHandle reads cells by their
 * position in ColumnNameList and resolves the codes to item ids through ItemController. It
 * converts the day cells to nullable decimals and sends all results in a single call to
 * IItemStockData.SetDullTimeInfo. CreaetColumnValid fills ColumnValidList and returns the instance
 * so calls can be chained.
 */
using CYVIVO.Common.ImportHelper;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.WMS.Inventory;
using CYVIVO.Items.Items;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CYVIVO.Items.Items.Models
{
    /// <summary>
    /// Transient lifestyle gives each resolve a new instance, so ColumnValidList is not shared
    /// between imports.
    /// </summary>
    [Service(FallbackType = typeof(ImportDullHandle), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class ImportDullHandle : IDisposable, IBusinessImport
    {
        /// <summary>
        /// The order matters: ColIndex uses a name's position in this list as the DataRow column
        /// index. Column 0 must be the item code, then the maximum, medium and light day columns.
        /// </summary>
        public List<string> ColumnNameList { get; set; } = new List<string>() { "物料编码", "最大库龄(天)", "中度呆滞库龄(天)", "轻微呆滞库龄(天)" };
        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }

        /// <summary>
        /// 验证列类型
        /// </summary>
        public IBusinessImport CreaetColumnValid()
        {
            // The item code column at index 0 gets no entry here. The three day columns are
            // checked as strings and parsed into numbers later by ToDays.
            ColumnValidList = new Dictionary<string, ValidColumn>() {
                    {ColumnNameList[1],new ValidColumn(ImportDataType.String,false,true) },
                    {ColumnNameList[2],new ValidColumn(ImportDataType.String,false,true) },
                    {ColumnNameList[3], new ValidColumn(ImportDataType.String,false,true)}
                };
            return this;
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Returns -1 for a name that is not in ColumnNameList.
        /// </summary>
        private int ColIndex(string columnName)
        {
            return ColumnNameList.IndexOf(columnName);
        }

        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            var paramList = drs.Select(row => new
            {
                ItemCode = row.Field<string>(ColIndex("物料编码")),
                MaxDullTime = row.Field<string>(ColIndex("最大库龄(天)")),
                MediumDullTime = row.Field<string>(ColIndex("中度呆滞库龄(天)")),
                LightDullTime = row.Field<string>(ColIndex("轻微呆滞库龄(天)")),
            }).ToList();
            // Distinct ensures each code is looked up only once, even if it appears on several
            // rows.
            var itemCodeList = paramList.Select(t => t.ItemCode).Distinct().ToList();
            var items = AppRuntime.Service.Resolve<ItemController>().GetItemsIdByCode(itemCodeList);
            List<SetDullTimeInfoData> setList = new List<SetDullTimeInfoData>();
            foreach (var item in items)
            {
                // Codes that GetItemsIdByCode does not return add no entry. For a code repeated on
                // several rows, only the first matching row is used.
                var setItem = paramList.Where(t => t.ItemCode == item.Code).FirstOrDefault();
                if (setItem != null)
                {
                    // A blank cell leaves that level unset (null); non-numeric text stops the
                    // import before anything is sent.
                    decimal? ToDays(string cell)
                    {
                        if (string.IsNullOrWhiteSpace(cell)) return null;
                        // For example, "30" gives 30, a blank cell gives null, and "abc" throws a
                        // ValidationException naming the item code. Because SetDullTimeInfo runs
                        // only after the loop, one bad cell means nothing is sent.
                        if (!decimal.TryParse(cell, out decimal days))
                            throw new CYVIVO.Domain.Validation.ValidationException("物料编码[{0}]的库龄(天)不是有效数字".L10nFormat(item.Code));
                        return days;
                    }
                    setList.Add(new SetDullTimeInfoData()
                    {
                        ItemId = item.Id,
                        MaxDullTime = ToDays(setItem.MaxDullTime),
                        MediumDullTime = ToDays(setItem.MediumDullTime),
                        LightDullTime = ToDays(setItem.LightDullTime)
                    });
                }

            }
            // The whole list is sent in one call. It can be empty if none of the codes matched an
            // item.
            AppRuntime.Service.Resolve<IItemStockData>().SetDullTimeInfo(setList);
        }
    }
}
