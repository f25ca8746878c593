/*
 * Imports item-to-category assignments from a two-column sheet of item codes and category codes.
 * CreaetColumnValid registers a per-cell validator for each column. The validators look items and
 * categories up through ItemController and cache the hits by code. ProcessBusinessDataHandle then
 * walks the rows, resolves both codes from those caches or ItemController, and saves a
 * Quality-type ItemCategoryRelation for each row. A row's failure is written into that row's
 * message column, and the loop goes on with the next row.
 */
using CYVIVO.Common.ImportHelper;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CYVIVO.Items.Items
{
    /// <summary>
    /// The per-resolve lifestyle gives each resolved handler its own instance, so the code caches
    /// last only as long as that instance.
    /// </summary>
    [Service(FallbackType = typeof(ItemCategoryRelationhandle), ServiceLifeStyle = ServiceLifeStyle.PerResolve)]
    public class ItemCategoryRelationhandle : IBusinessImport
    {
        private const string EMPTY_FORMAT = "{0}为空";

        /// <summary>
        /// 导入sheet列名
        /// </summary>
        public List<string> ColumnNameList { get; set; } = new List<string> {
            "物料编码"
            , "分类编码"
        }; 

        /// <summary>
        /// 键值对缓存
        /// </summary>
        private Dictionary<string, Item> _itemCodeDic = new Dictionary<string, Item>();
        /// <summary>
        /// Category cache keyed by trimmed code. Codes that are not found are never stored, so they
        /// are looked up again each time they appear.
        /// </summary>
        private Dictionary<string, ItemCategory> _itemCategoryDic = new Dictionary<string, ItemCategory>();

        /// <summary>
        /// 列验证器集合
        /// </summary>
        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }

        /// <summary>
        /// 创建列验证器
        /// </summary>
        public IBusinessImport CreaetColumnValid()
        {
            // Each call builds a new dictionary, which replaces any earlier validators, and
            // returning this allows chaining.
            ColumnValidList = new Dictionary<string, ValidColumn>();

            ColumnValidList.Add("物料编码", new ValidColumn(ImportDataType.File, false, ValidItemCode, true));
            ColumnValidList.Add("分类编码", new ValidColumn(ImportDataType.File, false, ValidCategory, true));

            return this;
        }

        /// <summary>
        /// 验证物料编码
        /// </summary>
        public bool ValidItemCode(object obj, out string messageTip, DataRow dr)
        {
            bool result = true;
            messageTip = string.Empty;
            //必填校验
            var code = obj?.ToString()?.Trim();
            // The code is trimmed first, so a cell holding only spaces counts as empty.
            if (code.IsNullOrEmpty() )
            {
                messageTip = "物料编码不能为空".L10N();
                result = false;
                return result;
            }

            // A cached code skips the lookup. A found item is cached so ProcessBusinessDataHandle
            // can reuse it without calling ItemController again.
            if (!_itemCodeDic.ContainsKey(code))
            {
                var item = AppRuntime.Service.Resolve<ItemController>().GetItemFromCode(code);
                if (item != null)
                {
                    _itemCodeDic.Add(code, item);
                }
                else
                {
                    messageTip = "物料[{0}]不存在于系统".L10nFormat(code);
                    result = false;
                }
            }

            return true;
        }

        //验证分类
        public bool ValidCategory(object obj, out string messageTip, DataRow dr)
        {
            bool result = true;
            messageTip = string.Empty;

            // An empty or null category cell gets no message here, and ProcessBusinessDataHandle
            // reports the blank category for such a row.
            if (obj == null || obj.ToString().IsNullOrEmpty())
            {
                return result;
            }
            //必填校验
            var code = obj?.ToString()?.Trim();
            // Reached only when the raw text is not empty but blank after trimming, for example "
            // " becomes "".
            if (code.IsNullOrEmpty())
            {
                messageTip = "物料分类编码不能为空".L10N();
                result = false;
                return result;
            }

            // Same caching as the item lookup: categories that are found are stored under the
            // trimmed code.
            if (!_itemCategoryDic.ContainsKey(code))
            {
                var item = AppRuntime.Service.Resolve<ItemController>().GetItemCategoryByCode(code);
                if (item != null)
                {
                    _itemCategoryDic.Add(code, item);
                }
                else
                {
                    messageTip = "物料分类[{0}]不存在于系统".L10nFormat(code);
                    result = false;
                }
            }

            return true;
        }

        /// <summary>
        /// 全部通过验证后，自动调用
        /// </summary>
        /// <param name="drs">全部数据行</param>
        public void  ProcessBusinessDataHandle(DataRow[] drs)
        {
            // A null or empty array means there is nothing to import.
            if (drs == null || drs.Any() == false) return;
            
            // Rows come from the table that the first given row belongs to, so every row in that
            // table is processed. i indexes that full array for SetRowError.
            var dt = drs[0].Table;
            var rows = dt.AsEnumerable().ToArray();

            for (int i = 0; i < rows.Length; i++)
            {
                try
                {
                    //明细行数据
                    var dr = rows[i];

                    // Columns are read by position from ColumnNameList, so the sheet's columns
                    // must follow that order.
                    var code = dr.Field<string>(ColIndex("物料编码"))?.Trim();
                    if (code.IsNullOrEmpty()) throw new ValidationException("物料编码不能为空".L10N());

                    Item item = null;
                    if (_itemCodeDic.ContainsKey(code))
                    {
                        item = _itemCodeDic[code];
                    }
                    else
                    {
                        item = AppRuntime.Service.Resolve<ItemController>().GetItemFromCode(code);
                        if (item != null)
                        {
                            _itemCodeDic.Add(code, item);
                        }
                    }
                    
                    if (item == null) throw new ValidationException("物料[{0}]不存在于系统".L10nFormat(code));

                    var itemCategoryCode = dr.Field<string>(ColIndex("分类编码"))?.Trim();

                    if (itemCategoryCode.IsNullOrEmpty()) throw new ValidationException("分类编码不能为空".L10N());

                    ItemCategory itemCategory = null;
                    if (_itemCategoryDic.ContainsKey(itemCategoryCode))
                    {
                        itemCategory = _itemCategoryDic[itemCategoryCode];
                    }
                    else
                    {
                        itemCategory = AppRuntime.Service.Resolve<ItemController>().GetItemCategoryByCode(itemCategoryCode);
                        if (itemCategory != null)
                        {
                            _itemCategoryDic.Add(itemCategoryCode, itemCategory);
                        }
                    }

                    if (itemCategory == null) throw new ValidationException("物料分类编码[{0}]不存在于系统".L10nFormat(itemCategoryCode));

                    // If a relation is returned for this item and the Quality type, it is reused
                    // and overwritten; otherwise a new one is created. Each row is saved on its
                    // own.
                    var relation = AppRuntime.Service.Resolve<ItemController>().GetItemCategoryByItemId(item.Id, CategoryType.Quality);
                    if (relation == null)
                    {
                        relation = new ItemCategoryRelation();
                    }
                    relation.ItemId = item.Id;
                    relation.ItemCategoryId = itemCategory.Id;
                    relation.Type = CategoryType.Quality;
                    RepositoryFactory.Save(relation);
                }
                catch (Exception err)
                {
                    //异常信息
                    SetRowError(rows, i, err);
                }
            }
        }

        /// <summary>
        /// 设置行异常信息
        /// </summary>
        /// <param name="rows">全部数据行</param>
        /// <param name="rowNum">异常数据行</param>
        /// <param name="exc">异常对象</param>
        private void SetRowError(DataRow[] rows, int rowNum, Exception exc)
        {
            // The innermost exception decides the case. A ValidationException adds its own
            // message, and any other failure adds the outer exception's message. The text is
            // appended to the cell's current value with no separator, so errors "A" then "B" read
            // "AB".
            var baseExc = exc.GetBaseException();
            //验证错误，把错误信息提示到单元格中
            if (baseExc is ValidationException)
                rows[rowNum][ImportDataHandle.MessageColumnName] = rows[rowNum][ImportDataHandle.MessageColumnName]
                    ?.ToString() + (baseExc as ValidationException).Message;
            else
                rows[rowNum][ImportDataHandle.MessageColumnName] = rows[rowNum][ImportDataHandle.MessageColumnName]?.ToString() + exc.Message;
        }

        #region 工具方法 

        //根据列名获取列索引
        private int ColIndex(string columnName)
        {
            // Returns 0 for "物料编码", 1 for "分类编码" and -1 for any name not in the list.
            return ColumnNameList.IndexOf(columnName);
        }

        //追加错误信息
        private void AppendErrorMsg(DataRow row, string columnName, string errorMsg)
        {
            row[columnName] += errorMsg;
        }
        #endregion

    }
}
