/*
 * Imports finished silk water-deduction standards from sheet rows into ProductSilkWater records.
 * CreaetColumnValid registers per-column checks, and the check on the category column loads the
 * label-to-enum map dicWaterType the first time it runs. ProcessBusinessDataHandle reads that same
 * map, so it depends on the category check having run first. The handler groups identical rows and
 * rejects the whole batch if a category plus series pair repeats. It then loads or creates each
 * record and saves it in its own transaction, writing any save error back onto that group's source
 * rows.
 */
using NPOI.HSSF.Util;
using NPOI.SS.Util;
using Newtonsoft.Json.Linq;
using CYVIVO.Common.ImportHelper;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CYVIVO.MES.ProductSilkWaters
{
    [Service(FallbackType = typeof(ImportProductSilkHandle), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class ImportProductSilkHandle : IBusinessImport
    {
        /// <summary>
        /// Maps each enum label to its WaterTypeEnum value. ValidEnum fills it, and processing uses
        /// it both for the lookup and to turn the category text into the enum.
        /// </summary>
        Dictionary<string, Enum> dicWaterType { get; set; } = new Dictionary<string, System.Enum>();

        const string EMPTY_FORMAT = "{0}为空";

        /// <summary>
        /// Column positions come from this list through ColIndex, so incoming DataRow columns must
        /// follow this order.
        /// </summary>
        public List<string> ColumnNameList { get; set; } = new List<string> { "分类", "草丝系列", "热季扣水", "冷季扣水", "热季开始日期", "热季结束日期", "备注" };

        /// <summary>
        /// 验证是否为空
        /// 如果目标列不想验证重复性，则在CreaetColumnValid设置对应列的AllowRepeat为true
        /// </summary>
        public bool ValidRequire(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;
            // A blank value throws a ValidationException, so this check never returns false and
            // leaves messageTip empty.
            if (obj == null || obj.ToString().IsNullOrEmpty())
            {
                throw new ValidationException(EMPTY_FORMAT.L10nFormat("obj"));
            }
            return true;
        }


        /// <summary>
        /// 验证枚举是否有效
        /// </summary>
        public bool ValidWaterType(object obj, out string messageTip, DataRow dr)
        {
            if (obj == null || obj.ToString().IsNullOrEmpty())
            {
                throw new ValidationException(EMPTY_FORMAT.L10nFormat("obj"));
            }
            // Once blanks are rejected, this delegates to ValidEnum with the shared dicWaterType,
            // which is what populates that map for later processing.
            return ValidEnum<WaterTypeEnum>(dicWaterType, obj.ToString(), out messageTip);
        }

        /// <summary>
        /// 验证枚举是否有效
        /// </summary>
        public static bool ValidEnum<T>(Dictionary<string, Enum> checkTagRange, string context, out string messageTip)
        {
            // Fills the map only while it is empty, so the enum labels are read once per map
            // instance and reused by later calls.
            if (!checkTagRange.Any())
            {
                var itemList = ImportExtension.GetEnumLabel(typeof(T), string.Empty);
                if (itemList.Any())
                {
                    // Dictionary.Add throws if two enum members yield the same label.
                    itemList.ForEach(item => { checkTagRange.Add(item.Key, item.Value); });
                }
            }

            var rs = true;
            messageTip = string.Empty;
            // An enum that yields no labels makes every call fail here rather than reject each
            // value one by one.
            if (checkTagRange.Count == 0)
            {
                throw new ValidationException("验证枚举是否有效时，{0}为空".L10nFormat("checkTagRange"));
            }
            //如果上下文不包含指定值，则提示
            if (!checkTagRange.ContainsKey(context))
            {
                // If the keys were X and Y, the tip becomes the localized prefix followed by
                // "X、Y", and the method returns false instead of throwing.
                messageTip = "只能选择".L10N() + string.Join("、", checkTagRange.Keys);
                rs = false;
            }
            return rs;
        }


        #region 验证列

        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }

        /// <summary>
        /// Only the category and series columns get validator delegates; the other five are
        /// registered with a type alone. The method returns this so calls can be chained.
        /// </summary>
        public IBusinessImport CreaetColumnValid()
        {
            ((IBusinessImport)this).ColumnValidList = new Dictionary<string, ValidColumn>();
            ((IBusinessImport)this).ColumnValidList.Add("分类", new ValidColumn(ImportDataType.Text, true, ValidWaterType, true));
            ((IBusinessImport)this).ColumnValidList.Add("草丝系列", new ValidColumn(ImportDataType.Text, true, ValidRequire, true));
            ((IBusinessImport)this).ColumnValidList.Add("热季扣水", new ValidColumn(ImportDataType.Text, false, true));
            ((IBusinessImport)this).ColumnValidList.Add("冷季扣水", new ValidColumn(ImportDataType.Text, false, true));
            ((IBusinessImport)this).ColumnValidList.Add("热季开始日期", new ValidColumn(ImportDataType.Text, false, true));
            ((IBusinessImport)this).ColumnValidList.Add("热季结束日期", new ValidColumn(ImportDataType.Text, false, true));
            ((IBusinessImport)this).ColumnValidList.Add("备注", new ValidColumn(ImportDataType.Text, false, true));
            return this;
        }
        private int ColIndex(string columnName)
        {
            // Returns -1 for a name that is not in ColumnNameList.
            return ColumnNameList.IndexOf(columnName);
        }
        #endregion

        /// <summary>
        /// 处理导入的数据方法
        /// </summary>        
        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            // Groups by all seven columns, so rows that match exactly collapse into one group and
            // are saved once. Rows that differ in any column stay separate, which is what the
            // duplicate check below catches.
            var detailInfo = from g in drs
                             group g by new
                             {
                                 WaterType = g.Field<string>(ColIndex("分类")),
                                 SilkSeries = g.Field<string>(ColIndex("草丝系列")),
                                 HotSeasonWater = g.Field<string>(ColIndex("热季扣水")),
                                 ColdSeasonWater = g.Field<string>(ColIndex("冷季扣水")),
                                 HotSeasonStartTime = g.Field<string>(ColIndex("热季开始日期")),
                                 HotSeasonEndTime = g.Field<string>(ColIndex("热季结束日期")),
                                 Remark = g.Field<string>(ColIndex("备注")),
                             } into g
                             select new
                             {
                                 g.Key.WaterType,
                                 g.Key.SilkSeries,
                                 g.Key.HotSeasonWater,
                                 g.Key.ColdSeasonWater,
                                 g.Key.HotSeasonStartTime,
                                 g.Key.HotSeasonEndTime,
                                 g.Key.Remark,
                                 DetailInfo = g
                             };

            // Resolved once and reused for every group's lookup.
            var productSilkControllerer = AppRuntime.Service.Resolve<ProductSilkWatercontroller>();
            #region 校验分类+草丝系列不能重复

            //校验分类+草丝系列不能重复
            var dic = new Dictionary<string, string>();
            // Counts groups rather than sheet rows and starts at 2. When identical rows have
            // collapsed, the reported number can differ from the row's position in the sheet.
            var row = 2;
            // detailInfo is a deferred LINQ query, so the grouping runs here and again in the save
            // loop.
            foreach (var g in detailInfo)
            {
                if (dic.ContainsKey(g.WaterType + ";" + g.SilkSeries))
                {
                    // Throws before any save has run, so a repeated pair means nothing is
                    // imported.
                    throw new ValidationException("导入失败，第" + row + "行【分类】+【草丝系列】重复".L10nFormat());
                }

                dic.Add(g.WaterType + ";" + g.SilkSeries, g.WaterType + ";" + g.SilkSeries);
                row++;
            }
            #endregion
            foreach (var item in detailInfo)
            {
                //查询数据
                var entity = productSilkControllerer.GetProductSilkWater(dicWaterType, item.WaterType, item.SilkSeries);
                //如果为新建
                if (entity == null)
                {
                    // A group with no existing record becomes a new entity with a generated id.
                    // The category is converted through dicWaterType, and only new entities get
                    // WaterType and SilkSeries set here.
                    entity = new ProductSilkWater();
                    entity.GenerateId();
                    entity.WaterType = (WaterTypeEnum)dicWaterType[item.WaterType];
                    entity.SilkSeries = item.SilkSeries;
                }

                // An empty optional column is stored as null; Convert.ToDecimal and
                // Convert.ToDateTime run only for a filled cell. Text that cannot be parsed
                // throws outside the try block and aborts the import.
                entity.HotSeasonWater = string.IsNullOrWhiteSpace(item.HotSeasonWater) ? (decimal?)null : Convert.ToDecimal(item.HotSeasonWater);
                entity.ColdSeasonWater = string.IsNullOrWhiteSpace(item.ColdSeasonWater) ? (decimal?)null : Convert.ToDecimal(item.ColdSeasonWater);
                entity.HotSeasonStartTime = string.IsNullOrWhiteSpace(item.HotSeasonStartTime) ? (DateTime?)null : Convert.ToDateTime(item.HotSeasonStartTime);
                entity.HotSeasonEndTime = string.IsNullOrWhiteSpace(item.HotSeasonEndTime) ? (DateTime?)null : Convert.ToDateTime(item.HotSeasonEndTime);

                // Overwrites the remark even when the cell is empty, so an existing remark can be
                // cleared.
                entity.Remark = item.Remark;
                try
                {
                    // One transaction per group, so a failed save affects only that group and
                    // records saved earlier stay committed.
                    using (SingleTransactionScope tran = DbAccesserFactory.TransactionScope("MES"))
                    {
                        RepositoryFactory.Save(entity);
                        // Reached only when Save returns without throwing.
                        tran.Complete();
                    }
                }
                catch (Exception ex)
                {
                    // The inner exception's message is preferred when there is one, because it is
                    // usually more specific than the wrapper's.
                    string errMsg = ex.InnerException != null ? ex.InnerException.Message : ex.Message;
                    // The message is appended to every source row in the group, since identical
                    // rows were merged into one save.
                    item.DetailInfo.ToList().BatchAppendText(ImportDataHandle.MessageColumnName, errMsg);
                }
            }

        }
    }
}
