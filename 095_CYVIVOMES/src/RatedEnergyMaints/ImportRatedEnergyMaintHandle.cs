/*
 * Validates and imports spreadsheet rows of rated energy consumption settings, creating or
 * updating RatedEnergyMaint records. CreaetColumnValid maps each column name to a validator. The
 * validators check enum labels and resolve process names and product, machine and unit codes to
 * ids, caching them in per-instance dictionaries. ProcessBusinessDataHandle groups the rows and
 * rejects the whole batch on duplicate keys or misplaced product codes. It then reads ids and enum
 * values back from those caches, so the validators must have run over the same values first. Each
 * record is saved in its own transaction, and save failures are written back onto the source rows.
 */
using EnergyTypeEnum = CYVIVO.MES.Instruments.Enum.EnergyType;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Resources.WipResources;
using CYVIVO.Tech.Processs;
using CYVIVO.Items;
using CYVIVO.Services;
using CYVIVO.Common.ImportHelper;
using CYVIVO.Data;
using System.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.MES.ProductFeedRecords;

namespace CYVIVO.MES.RatedEnergyMaints
{
    /// <summary>
    /// 额定能耗维护导入处理类
    /// </summary>
    [Service(FallbackType = typeof(ImportRatedEnergyMaintHandle), ServiceLifeStyle = ServiceLifeStyle.PerOperationContext)]
    public class ImportRatedEnergyMaintHandle : IBusinessImport
    {
        #region 变量
        //导入列的名称
        public List<string> ColumnNameList { get; set; } = new List<string>() {
            "业务分类",
            "工序",
            "机台",
            "产品编码",
            "能源类型",
            "额定能耗",
            "额定能耗单位",
            "是否启用"
        };

        /// <summary>
        /// Label-to-value map for BusinessTypeEnum. It is empty until ValidBusinessType first calls
        /// ValidEnum, and ProcessBusinessDataHandle indexes it directly, so it must be filled by
        /// then.
        /// </summary>
        private Dictionary<string, Enum> dicBusinessType { get; set; } = new Dictionary<string, Enum>();
        //存储唯一的带出基础数据的的工序名称为键的Dictionary对象
        private Dictionary<string, double> processNameDic = new Dictionary<string, double>();
        //存储唯一的带出基础数据的的能源类别为键的Dictionary对象
        private Dictionary<string, Enum> dicEnergyType { get; set; } = new Dictionary<string, Enum>();
        //存储唯一的带出基础数据的的是否启用为键的Dictionary对象
        private Dictionary<string, Enum> dicYesNo{ get; set; } = new Dictionary<string, Enum>();

        //存储唯一的带出基础数据的产品编码为键的Dictionary对象
        private Dictionary<string, double> productCodeDic = new Dictionary<string, double>();

        //存储唯一的带出基础数据的机台代码为键的Dictionary对象
        private Dictionary<string, double> ResourceCodeDic = new Dictionary<string, double>();

        //存储唯一的带出基础数据的单位编码为键的Dictionary对象
        private Dictionary<string, double> UnitCodeDic = new Dictionary<string, double>();

        /// <summary>
        /// Single-placeholder message used by the validators. They pass the literal "obj" rather
        /// than a column name, so the resulting text does not say which column was empty.
        /// </summary>
        const string EMPTY_FORMAT = "{0}为空";
        #endregion


        #region 验证枚举是否有效
        /// <summary>
        /// 验证枚举是否有效
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="checkTagRange"></param>
        /// <param name="context"></param>
        /// <param name="messageTip"></param>
        /// <returns></returns>
        public static bool ValidEnum<T>(Dictionary<string, Enum> checkTagRange, string context, out string messageTip)
        {
            bool valid = true;

            // Fills the shared dictionary once from the enum's labels, mapping label text to enum
            // value. Later calls reuse it, so the first T used with a given dictionary decides its
            // content.
            if (!checkTagRange.Any())
            {

                Dictionary<string, Enum> diclabel = typeof(T).GetEnumLabel();
                if (diclabel.Any())
                {
                    diclabel.ForEach(item =>
                    {
                        checkTagRange.Add(item.Key, item.Value);
                    });
                }
            }
            valid = true;
            messageTip = string.Empty;
            // Reached only when T yields no labels at all, which is treated as a setup error that
            // throws rather than as an invalid cell.
            if (checkTagRange.Count == 0)
            {
                throw new System.ComponentModel.DataAnnotations.ValidationException("验证枚举是否有效时，{0}为空".L10nFormat("checkTagRange"));
            }

            // Matching uses the dictionary's default comparer, so it is exact and case-sensitive.
            // For example, with labels A and B, the cell "C" returns false with the tip 只能选择
            // followed by "A、B".
            if (!checkTagRange.ContainsKey(context))
            {
                messageTip = "只能选择".L10N() + string.Join("、", checkTagRange.Keys);
                valid = false;
            }
            return valid;
        }
        #endregion 验证枚举是否有效
        #region 非空验证
        /// <summary>
        /// 是否为空
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="messageTip"></param>
        /// <param name="dr"></param>
        /// <returns></returns>
        public bool ValidRequire(Object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;
            // Either throws on a null or empty value or returns true. It never returns false, so a
            // missing value aborts the import instead of producing a row message.
            if (obj == null || obj.ToString().IsNullOrEmpty())
            {
                throw new System.ComponentModel.DataAnnotations.ValidationException(EMPTY_FORMAT.L10nFormat("obj"));
            }
            return true;
        }
        #endregion

        #region 业务分类验证
        /// <summary>
        /// 业务分类验证
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="messageTip"></param>
        /// <param name="dr"></param>
        /// <returns></returns>
        public bool ValidBusinessType(Object obj, out string messageTip, DataRow dr)
        {
            // Only null is rejected here. An empty string goes on to ValidEnum and fails the label
            // lookup unless an empty label exists.
            if (obj == null)
            {
                throw new System.ComponentModel.DataAnnotations.ValidationException(EMPTY_FORMAT.L10nFormat("obj"));
            }
            return ValidEnum<BusinessTypeEnum>(dicBusinessType, obj.ToString(), out messageTip);
        }
        #endregion

        #region 工序验证
        public bool ValidProcess(Object obj, out string messageTip, DataRow dr)
        {
            bool valid = true;
            messageTip = string.Empty;
            // Process is optional: an empty cell passes without a lookup. GetProcess later yields
            // 0 for it, so ProcessId is left unassigned.
            if (obj == null || obj.ToString().IsNullOrEmpty())
            {
                return valid;
            }
            string processName = obj.ToString();
            // Each distinct name is looked up once and its Id cached for the save pass. Names that
            // are not found are not cached, so they are looked up again on every occurrence.
            if (!processNameDic.ContainsKey(processName))
            {
                var process = AppRuntime.Service.Resolve<ProcessController>().GetProcessByName(processName);
                if (process != null)
                {
                    processNameDic.Add(processName, process.Id);
                }
                else
                {
                    messageTip = "工序[{0}]不存在于系统".L10nFormat(processName);
                    valid = false;
                }
            }
            return valid;
        }
        #endregion

        #region 能源类型验证
        /// <summary>
        /// 能源类型验证
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="messageTip"></param>
        /// <param name="dr"></param>
        /// <returns></returns>
        public bool ValidEnergyType(Object obj, out string messageTip, DataRow dr)
        {
            // As with business type, only null throws; the text must then match an EnergyTypeEnum
            // label exactly.
            if (obj == null)
            {
                throw new System.ComponentModel.DataAnnotations.ValidationException(EMPTY_FORMAT.L10nFormat("obj"));
            }
            return ValidEnum<EnergyTypeEnum>(dicEnergyType, obj.ToString(), out messageTip);
        }
        #endregion

        #region 是否验证
        /// <summary>
        /// 是否启用验证
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="messageTip"></param>
        /// <param name="dr"></param>
        /// <returns></returns>
        public bool ValidYesNo(Object obj, out string messageTip, DataRow dr)
        {
            // Checks the enable flag against the YesNo labels, filling dicYesNo, which
            // ProcessBusinessDataHandle later indexes.
            if (obj == null)
            {
                throw new System.ComponentModel.DataAnnotations.ValidationException(EMPTY_FORMAT.L10nFormat("obj"));
            }
            return ValidEnum<YesNo>(dicYesNo, obj.ToString(), out messageTip);
        }
        #endregion

        #region 额定能耗验证
        /// <summary>
        /// 额定能耗验证
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="messageTip"></param>
        /// <param name="dr"></param>
        /// <returns></returns>
        public bool ValidEnergyQty(Object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;
            if (obj == null || obj.ToString().IsNullOrEmpty())
            {
                throw new System.ComponentModel.DataAnnotations.ValidationException(EMPTY_FORMAT.L10nFormat("obj"));
            }
            decimal val = default(decimal);
            // The parsed value is discarded. ProcessBusinessDataHandle converts the same text
            // again with Convert.ToDecimal, and both calls use the current culture.
            if(!decimal.TryParse(obj.ToString(),out val))
            {
                throw new System.ComponentModel.DataAnnotations.ValidationException("{0}非法数字".L10nFormat("obj"));
            }
            return true;
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// 根据列名获取列索引
        /// </summary>
        /// <param name="columnName">列名</param>
        /// <returns>列索引</returns>
        private int ColIndex(string columnName)
        {
            // Position in ColumnNameList is used as the DataRow column index, so incoming rows
            // must have their columns in exactly this order. A name not in the list gives -1.
            return ColumnNameList.IndexOf(columnName);
        }
        #endregion

        #region 是否验证表可用
        /// <summary>
        /// 列验证内容
        /// </summary>
        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }

        /// <summary>
        /// 产品验证
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="messageTip"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        private bool ValidProduct(object obj, out string messageTip, DataRow row)
        {
            bool valid = true;
            messageTip = string.Empty;
            // Convert.ToString turns null into an empty string, so both null and empty cells skip
            // the lookup. Whether a product is required is decided per business type in
            // ProcessBusinessDataHandle.
            if (Convert.ToString(obj)=="")
            {
                return valid;
            }
            if (productCodeDic == null)
            {
                productCodeDic = new Dictionary<string, double>();
            }
            // A cache hit skips the ItemController call. A code that is not found is not cached,
            // and its message does not include the code.
            if (!productCodeDic.ContainsKey(obj.ToString()))
            {
                var item = AppRuntime.Service.Resolve<ItemController>().GetItemFromCode(obj.ToString());
                if (item != null)
                {
                    productCodeDic.Add(obj.ToString(), item.Id);
                }
                else
                {
                    messageTip = "不存在于系统".L10N();
                    valid = false;
                }
            }
            return valid;
        }

        /// <summary>
        /// 机台验证
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="messageTip"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        private bool ValidResource(object obj, out string messageTip, DataRow row)
        {
            bool valid = true;
            messageTip = string.Empty;
            // Unlike ValidProduct, there is no empty-value shortcut: every value, including an
            // empty one, goes through the cache and the lookup by machine code.
            if (ResourceCodeDic == null)
            {
                ResourceCodeDic = new Dictionary<string, double>();
            }
            if (!ResourceCodeDic.ContainsKey(obj.ToString()))
            {
                var item = AppRuntime.Service.Resolve<WipResourceController>().GetWipResourceByCode(obj.ToString());
                if (item != null)
                {
                    ResourceCodeDic.Add(obj.ToString(), item.Id);
                }
                else
                {
                    messageTip = "不存在于系统".L10N();
                    valid = false;
                }
            }
            return valid;
        }

        /// <summary>
        /// 单位验证
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="messageTip"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        private bool ValidUnit(object obj, out string messageTip, DataRow row)
        {
            bool valid = true;
            messageTip = string.Empty;
            if (UnitCodeDic == null)
            {
                UnitCodeDic = new Dictionary<string, double>();
            }
            // Units are resolved through RatedEnergyMaintController.GetUnitFromCode, using the
            // same cache-on-success pattern as products and machines.
            if (!UnitCodeDic.ContainsKey(obj.ToString()))
            {
                var item = AppRuntime.Service.Resolve<RatedEnergyMaintController>().GetUnitFromCode(obj.ToString());
                if (item != null)
                {
                    UnitCodeDic.Add(obj.ToString(), item.Id);
                }
                else
                {
                    messageTip = "不存在于系统".L10N();
                    valid = false;
                }
            }
            return valid;
        }
        #endregion
        #region 创建验证规则
        /// <summary>
        /// 创建列验证内容
        /// </summary>
        public IBusinessImport CreaetColumnValid()
        {
            // Rebuilds the map on every call. Keys are the ColumnNameList names, and each entry
            // pairs the Text data type and two flags with that column's validator.
            ColumnValidList = new Dictionary<string, ValidColumn>();
            ColumnValidList.Add("业务分类", new ValidColumn(ImportDataType.Text, true, ValidBusinessType, true));
            ColumnValidList.Add("工序", new ValidColumn(ImportDataType.Text, false, ValidProcess, true));
            ColumnValidList.Add("机台", new ValidColumn(ImportDataType.Text, false, ValidResource, true));
            ColumnValidList.Add("产品编码", new ValidColumn(ImportDataType.Text, false, ValidProduct, true));
            ColumnValidList.Add("能源类型", new ValidColumn(ImportDataType.Text, true, ValidEnergyType, true));
            ColumnValidList.Add("额定能耗", new ValidColumn(ImportDataType.Text, true, ValidEnergyQty, true));
            ColumnValidList.Add("额定能耗单位", new ValidColumn(ImportDataType.Text, true, ValidUnit, true));
            ColumnValidList.Add("是否启用", new ValidColumn(ImportDataType.Text, true, ValidYesNo, true));

            // Returns the same instance, whose caches the registered validators fill for the later
            // data pass.
            return this;
        }
        #endregion

        #region 释放资源
        public void Dispose()
        {
            // Clears the product, machine and unit id caches; processNameDic and the three enum
            // label maps keep their contents.
            productCodeDic.Clear();
            ResourceCodeDic.Clear();
            UnitCodeDic.Clear();
        }

        #endregion
        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            //整理数据成分组格式
            var query = from g in drs
                        group g by new
                        {
                            // Grouping on all eight cell values merges rows that are identical in
                            // every column into one item. DetailInfo keeps those rows so that save
                            // errors can be written back to each of them.
                            BusinessType = g.Field<string>(ColIndex("业务分类")),
                            Process = g.Field<string>(ColIndex("工序")),
                            ResourceCode = g.Field<string>(ColIndex("机台")),
                            ProductCode = g.Field<string>(ColIndex("产品编码")),
                            EnergyType = g.Field<string>(ColIndex("能源类型")),
                            EnergyQty = g.Field<string>(ColIndex("额定能耗")),
                            UnitCode= g.Field<string>(ColIndex("额定能耗单位")),
                            YesNo = g.Field<string>(ColIndex("是否启用"))
                        } into inst
                        select new
                        {
                            inst.Key.BusinessType,
                            inst.Key.Process,
                            inst.Key.ResourceCode,
                            inst.Key.ProductCode,
                            inst.Key.EnergyType,
                            inst.Key.EnergyQty,
                            inst.Key.UnitCode,
                            inst.Key.YesNo,
                            DetailInfo = inst
                        };
            // Resolved once and reused for every lookup in the save pass.
            RatedEnergyMaintController ratedEnergyController = AppRuntime.Service.Resolve<RatedEnergyMaintController>();
            #region
            Dictionary<string, string> dicBusinessData = new Dictionary<string, string>();
            Dictionary<string, string> dicProductData = new Dictionary<string, string>();
            // i starts at 2 and advances only for groups of the two handled business types, so it
            // counts distinct groups, not sheet rows. Merged identical rows and other business
            // types do not move it.
            var i = 2;
            // This first pass checks the whole batch before anything is saved, so any exception
            // here aborts with nothing written. Because query is a deferred LINQ expression, this
            // loop and the save loop each regroup drs.
            foreach (var item in query)
            {
                //订单性质
                if (item.BusinessType == BusinessTypeEnum.OrderType.ToLabel())
                {
                    if (Convert.ToString(item.ProductCode) == "")
                    {
                        throw new System.ComponentModel.DataAnnotations.ValidationException("导入失败，第" + i + "行订单类型【产品编码】不可为空".L10nFormat());
                    }
                    // Process, quantity, unit and enable flag are not part of the key, so rows
                    // differing only in those count as duplicates. For example, rows with the same
                    // type, machine M1, product P1 and energy type but quantities 5 and 6 form two
                    // groups with one key, and the second throws.
                    string businessData = item.BusinessType + ";" + item.ResourceCode + ";" + item.ProductCode + ";" + item.EnergyType;
                    if (dicBusinessData.ContainsKey(businessData))
                    {
                        throw new System.ComponentModel.DataAnnotations.ValidationException("导入失败，第" + i + "行【业务分类】+【机台】+【产品编码】+【能源类型】重复".L10nFormat());
                    }
                    dicBusinessData.Add(businessData, businessData);
                    i++;
                }
                //产线性质
                else if (item.BusinessType == BusinessTypeEnum.ProductType.ToLabel())
                {
                    // A product-line row must leave the product code empty. Its key drops the
                    // product, so one machine can have only one such row per energy type.
                    if (Convert.ToString(item.ProductCode) != "")
                    {
                        throw new System.ComponentModel.DataAnnotations.ValidationException("导入失败，第" + i + "行产线类型【产品编码】必须为空".L10nFormat());
                    }
                    string productData = item.BusinessType + ";" + item.ResourceCode  + ";" + item.EnergyType;
                    if (dicProductData.ContainsKey(productData))
                    {
                        throw new System.ComponentModel.DataAnnotations.ValidationException("导入失败，第" + i + "行【业务分类】+【机台】+【能源类型】重复".L10nFormat());
                    }
                    dicProductData.Add(productData, productData);
                    i++;
                }
            }
            #endregion



            // Second pass saves each group. Ids come from the validator caches and are 0 when a
            // code was empty or never cached.
            foreach (var item in query)
            {
                double resourceId = GetResourceCode(item.ResourceCode);
                double productId = GetProductCode(item.ProductCode);
                double unit = GetUnitCode(item.UnitCode);
                double process = GetProcess(item.Process);
                // Direct indexing throws KeyNotFoundException unless the label is already in the
                // map filled during validation.
                BusinessTypeEnum businessType = (BusinessTypeEnum)dicBusinessType[item.BusinessType];
                EnergyTypeEnum energyType = (EnergyTypeEnum)dicEnergyType[item.EnergyType];
                YesNo yesNo = (YesNo)dicYesNo[item.YesNo];
                // Existing records are matched on machine, product id (0 when none), business type
                // and energy type. A miss creates a new entity and gives it a fresh id.
                var ratedEnergyMaint = ratedEnergyController.GetRatedEnergyMaint(resourceId, productId, businessType, energyType);
                if (ratedEnergyMaint == null)
                {
                    ratedEnergyMaint = new RatedEnergyMaint();

                    ratedEnergyMaint.GenerateId();
                }
                ratedEnergyMaint.BusinessType = businessType;
                // Product id is copied only when businessType is the enum's zero value and a
                // product was resolved. Otherwise an existing record keeps its ProductId.
                if (businessType==0 && productId != 0.0D)
                {
                    ratedEnergyMaint.ProductId = productId;
                }
                // An empty or unknown process leaves ProcessId as it was, so re-importing a row
                // without a process does not change it.
                if(process!=0.0D)
                {
                    ratedEnergyMaint.ProcessId = process;
                }
                // Machine and unit ids are assigned even when their lookup gave 0.
                ratedEnergyMaint.WipResourceId = resourceId;
                ratedEnergyMaint.EnergyType = energyType;
                ratedEnergyMaint.UnitId = unit;
                ratedEnergyMaint.EnergyQty = Convert.ToDecimal(item.EnergyQty);
                ratedEnergyMaint.YesNo = yesNo;
                try
                {
                    // Each record commits in its own transaction on the MES connection, so records
                    // saved before a later failure stay saved.
                    using (var transactionScope = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
                    {
                        RepositoryFactory.Save(ratedEnergyMaint);
                        transactionScope.Complete();
                    }
                }
                catch (Exception ex)
                {
                    // Uses the inner exception's message when present. The message is appended to
                    // the message column of every source row in the group, and the loop moves on
                    // to the next group.
                    var message = ex.InnerException != null ? ex.InnerException.Message : ex.Message;
                    item.DetailInfo.ToList().BatchAppendText(ImportDataHandle.MessageColumnName, message);
                }
            }
        }

        /// <summary>
        /// These helpers read the caches filled by the validators and return 0.0 for any key never
        /// cached.
        /// </summary>
        private double GetProductCode(string key)
        {
            if (productCodeDic.ContainsKey(key)) return productCodeDic[key];
            return 0.0;
        }
        private double GetProcess(string key)
        {
            if (processNameDic.ContainsKey(key)) return processNameDic[key];
            return 0.0;
        }
        private double GetResourceCode(string key)
        {
            if (ResourceCodeDic.ContainsKey(key)) return ResourceCodeDic[key];
            return 0.0;
        }

        private double GetUnitCode(string key)
        {
            if (UnitCodeDic.ContainsKey(key)) return UnitCodeDic[key];
            return 0.0;
        }

    }
}
