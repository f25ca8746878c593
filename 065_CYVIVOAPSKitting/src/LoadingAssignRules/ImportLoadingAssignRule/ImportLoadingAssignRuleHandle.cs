/*
 * Imports loading-assign rule rows from a tabular data source and saves each row as a
 * LoadingAssignRule. CreaetColumnValid wires each column to a validator. The factory, product
 * model, item code and process tech validators resolve codes to ids through
 * ValidLoadingAssignRuleDataHelper and cache them in four dictionaries on this instance.
 * ProcessBusinessDataHandle later builds each rule from those cached ids, so validation must run
 * on the same instance before processing. Otherwise the lookups fall back to 0 or null. The
 * service is per-scope, so the caches last for one scope until Dispose clears them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using CYVIVO.Common.ImportHelper;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.Services;

namespace CYVIVO.APS.Kitting.LoadingAssignRules.ImportLoadingAssignRule
{
    /// <summary>
    /// 工单提前量规则-导入(服务)
    /// String:列名, Validation:验证代理
    /// </summary>
    [Service(FallbackType = typeof(ImportLoadingAssignRuleHandle), ServiceLifeStyle = ServiceLifeStyle.PerScope)]
    public class ImportLoadingAssignRuleHandle : IDisposable, IBusinessImport
    {
        /// <summary>
        /// Maps a factory code to its id. It stays null until ValidFactory first creates it through
        /// the helper's ref parameter.
        /// </summary>
        private Dictionary<string, double> factoryDic;

        /// <summary>
        /// Maps a product model code to its id, filled lazily by ValidProductModel.
        /// </summary>
        private Dictionary<string, double> productModelDic;

        /// <summary>
        /// 物料备料PartNo
        /// </summary>
        private Dictionary<string, double> itemCodeDic;

        /// <summary>
        /// Maps a process tech code to its id, filled lazily by ValidProcessTech.
        /// </summary>
        private Dictionary<string, double> processTechDic;

        /// <summary>
        /// 导入要求的所有列
        /// </summary>
        private List<string> columnNameList = new List<string>()
        {"工厂", "产品机型", "物料编码", "制程", "开始数量", "结束数量", "周期(时)","备注"};

        /// <summary>
        /// ColIndex looks column names up by their position in this list. Replacing or reordering
        /// it changes which field InitLoadingAssignRule reads for each name.
        /// </summary>
        public List<String> ColumnNameList { get => columnNameList;
            set { columnNameList = value; }
        }

        /// <summary>
        /// 列验证
        /// </summary>
        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }

        /// <summary>
        /// 列验证生成
        /// </summary>
        /// <returns></returns>
        public IBusinessImport CreaetColumnValid()
        {
            // Each entry pairs a column name with its import data type, a flag and, for all but
            // the remark column, a validation delegate bound to this instance. Because of that
            // binding, validation fills this instance's caches.
            ColumnValidList = new Dictionary<string, ValidColumn>()
            {  {"工厂",new ValidColumn(ImportDataType.String,false,new Validation(this.ValidFactory))},
               {"产品机型",new ValidColumn(ImportDataType.String,false,new Validation(this.ValidProductModel))},
               {"物料编码",new ValidColumn(ImportDataType.String,false,new Validation(this.ValidItemCode))},
               {"制程",new ValidColumn(ImportDataType.String,true,new Validation(this.ValidProcessTech))},
               {"开始数量",new ValidColumn(ImportDataType.Decimal,true,new Validation(this.ValidOrderQtyLower))},
               {"结束数量",new ValidColumn(ImportDataType.Decimal,true,new Validation(this.ValidOrderQtyUpper))},
               {"周期(时)",new ValidColumn(ImportDataType.Decimal,true,new Validation(this.ValidCycle))},
               {"备注",new ValidColumn(ImportDataType.Text,false)},
            };
            // Returning the instance lets the caller chain straight on to the configured importer.
            return this;
        }

        #region 工厂、产品机型、物料编码、制程 代理验证
        /// <summary>
        /// 工厂代理验证
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="MessageTip"></param>
        /// <returns></returns>
        private bool ValidFactory(object obj, out string MessageTip, DataRow dr)
        {
            // obj.ToString() is called on the cell value, so obj must not be null. The helper may
            // replace factoryDic through the ref argument.
            return ValidLoadingAssignRuleDataHelper.ValidFactory(ref factoryDic, obj.ToString(), out MessageTip);
        }

        /// <summary>
        /// 产品机型代理验证
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="MessageTip"></param>
        /// <returns></returns>
        private bool ValidProductModel(object obj, out string MessageTip, DataRow dr)
        {
            return ValidLoadingAssignRuleDataHelper.ValidProductModel(ref productModelDic, obj.ToString(), out MessageTip);
        }

        /// <summary>
        /// 物料编码代理验证
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="MessageTip"></param>
        /// <returns></returns>
        private bool ValidItemCode(object obj, out string MessageTip, DataRow dr)
        {
            return ValidLoadingAssignRuleDataHelper.ValidItemCode(ref itemCodeDic, obj.ToString(), out MessageTip);
        }

        private bool ValidProcessTech(object obj, out string MessageTip, DataRow dr)
        {
            return ValidLoadingAssignRuleDataHelper.ValidProcessTech(ref processTechDic, obj.ToString(), out MessageTip);
        }
        #endregion

        #region  开始数量|结束数量 代理验证
        /// <summary>开始数量代理验证
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="MessageTip"></param>
        /// <param name="dr"></param>
        /// <returns></returns>
        private bool ValidOrderQtyLower(object obj, out string MessageTip, DataRow dr)
        {
            // The lower quantity accepts zero: "0" and "5.5" pass, while "-1" and "abc" fail with
            // the same message. TryParse follows the current culture's number format.
            string input = obj.ToString();
            bool isValid = true;
            MessageTip = string.Empty;
            if (!decimal.TryParse(input, out decimal val) || val<0)
            {
                MessageTip = "必须大于等于0".L10N();
                isValid = false;
            }

            return isValid;
        }

        /// <summary>结束数量代理验证
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="MessageTip"></param>
        /// <param name="dr"></param>
        /// <returns></returns>
        private bool ValidOrderQtyUpper(object obj, out string MessageTip, DataRow dr)
        {
            string input = obj.ToString();
            bool isValid = true;
            MessageTip = string.Empty;
            // Unlike the lower bound, zero is rejected here: "0" fails and "0.01" passes. The
            // value is not compared with the starting quantity.
            if (!decimal.TryParse(input, out decimal val) || val <= 0)
            {
                MessageTip = "必须大于0".L10N();
                isValid = false;
            }
            return isValid;
        }


        #endregion

        private bool ValidCycle(object obj, out string MessageTip, DataRow dr)
        {
            string input = obj.ToString();
            bool isValid = true;
            MessageTip = string.Empty;
            // The cycle in hours must also be positive, so "0" or a non-number fails.
            if (!decimal.TryParse(input, out decimal val) || val<=0)
            {
                MessageTip = "必须大于0".L10N();
                isValid = false;
            }

            return isValid;
        }
        
        public void Dispose()
        {
            // Each cache is cleared and released. After this, the Get methods return 0 or null
            // until validators run again.
            if (factoryDic != null)
            {
                factoryDic.Clear();
                factoryDic = null;
            }

            if (productModelDic != null)
            {
                productModelDic.Clear();
                productModelDic = null;
            }

            if (itemCodeDic != null)
            {
                itemCodeDic.Clear();
                itemCodeDic = null;
            }

            if (processTechDic != null)
            {
                processTechDic.Clear();
                processTechDic = null;
            }
        }

        /// <summary>业务处理 --导入业务处理
        /// </summary>
        /// <param name="drs"></param>
        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            // Each row gets its own transaction scope, so one failed row does not undo rows that
            // were already saved.
            foreach (DataRow dr in drs)
            {
                // The autonomous scope is opened on the connection named by
                // ApsCoreEntityDataProvider.ConnectionStringName.
                using (AutonomousTransactionScope transactionScope = DbAccesserFactory.AutonomousTransactionScope(ApsCoreEntityDataProvider.ConnectionStringName))
                {
                    try
                    {
                        var loadingAssignRule = InitLoadingAssignRule(dr);
                        RepositoryFactory.Save(loadingAssignRule);
                    }
                    catch (Exception ex)
                    {
                        // With a direct data connection the top-level message is used. Otherwise
                        // the inner exception's message is preferred, falling back to the outer
                        // one when there is no inner exception.
                        string msg = AppRuntime.Location.ConnectDataDirectly ? ex.Message : (ex.InnerException?.Message ?? ex.Message);
                        // The error is appended to any text already in the row's message column. A
                        // null cell is treated as empty.
                        dr[ImportDataHandle.MessageColumnName] = dr[ImportDataHandle.MessageColumnName]?.ToString() + msg;
                        // continue skips Complete, so the using block disposes this row's scope
                        // without completing it.
                        continue;
                    }
                    // This is reached only after the save succeeded.
                    transactionScope.Complete();
                }
            }
        }

        private LoadingAssignRule InitLoadingAssignRule(DataRow dataItem)
        {
            // Field is read by position from ColIndex. A name missing from columnNameList yields
            // index -1, which makes Field throw.
            string factoryCode = dataItem.Field<string>(ColIndex("工厂"));
            string productModelCode = dataItem.Field<string>(ColIndex("产品机型"));
            string itemCode = dataItem.Field<string>(ColIndex("物料编码"));
 
            string processTechCode = dataItem.Field<string>(ColIndex("制程"));

            // The quantities arrive as strings and are parsed with decimal.Parse in the
            // initializer below. A null or non-numeric value throws there, and
            // ProcessBusinessDataHandle records the error on the row.
            string orderQtyLower = dataItem.Field<string>(ColIndex("开始数量"));
            string orderQtyUpper = dataItem.Field<string>(ColIndex("结束数量"));
            string cycle = dataItem.Field<string>(ColIndex("周期(时)"));
            string remark = dataItem.Field<string>(ColIndex("备注"));

            // Codes not found in the caches become 0 for the factory and process tech, but null
            // for the product model and item. For example, if "F01" passed validation, its cached
            // id is used; otherwise FactoryId is 0.
            double factoryId = GetFactory(factoryCode); //工厂
            double? productModelId = GetProductModel(productModelCode); //产品机型
            double? itemId = GetItem(itemCode); //物料编码

            double processTechId = GetProcessTech(processTechCode); //制程

            LoadingAssignRule loadingAssignRule = new LoadingAssignRule
            {
                FactoryId = factoryId,
                ProductModelId = productModelId,
                ItemId = itemId,
                ProcessTechId = processTechId,
                OrderQtyLower = decimal.Parse(orderQtyLower),
                OrderQtyUpper = decimal.Parse(orderQtyUpper),
                Cycle = decimal.Parse(cycle),
                Remark = remark
            };

            return loadingAssignRule;
        }

        /// <summary>获取工厂
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private double GetFactory(string key)
        {
            // ContainsKey throws on a null key, so an empty factory cell fails here and is
            // reported through the catch in ProcessBusinessDataHandle.
            return factoryDic != null && factoryDic.ContainsKey(key) ? factoryDic[key] : 0;
        }

        /// <summary>
        /// 获取物料
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private double? GetItem(string key)
        {
            // The nullable result lets an unmatched item code leave ItemId empty instead of 0.
            return itemCodeDic != null && itemCodeDic.ContainsKey(key) ? itemCodeDic[key] : (double?)null;
        }

        /// <summary>
        /// 获取产品信息
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private double? GetProductModel(string key)
        {
            return productModelDic != null && productModelDic.ContainsKey(key) ? productModelDic[key] : (double?)null;
        }

        /// <summary>
        /// 获取制程
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private double GetProcessTech(string key)
        {
            return processTechDic != null && processTechDic.ContainsKey(key) ? processTechDic[key] : 0;
        }


        #region 列索引
        /// <summary>获取列的索引
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        int ColIndex(string columnName)
        {
            // IndexOf compares names exactly and returns -1 when the name is absent.
            return columnNameList.IndexOf(columnName);
        }
        #endregion

    }
}
