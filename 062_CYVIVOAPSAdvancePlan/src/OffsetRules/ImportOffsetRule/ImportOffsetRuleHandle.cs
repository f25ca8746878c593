/*
 * Imports offset rules from spreadsheet rows. CreaetColumnValid declares the five expected columns
 * and attaches ValidFactory and ValidCustomer to the factory and customer columns. Those
 * validators resolve names through ValidOffsetRuleDataHelper and cache the found ids in two
 * per-instance dictionaries. ProcessBusinessDataHandle then builds and saves one OffsetRule per
 * row, each in its own autonomous transaction, reading the factory and customer ids back from
 * those caches. Validation has to run before processing, because otherwise GetFactory falls back
 * to 0 and GetCustomer to null. Dispose clears both caches.
 */
using System;
using System.Collections.Generic;
using System.Data;
using CYVIVO.APS.ProcessTechRoutes;
using CYVIVO.Common.ImportHelper;
using CYVIVO.CSM.Customers;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Services;

namespace CYVIVO.APS.AdvancePlan.OffsetRules.ImportOffsetRule
{
    /// <summary>
    /// Registered as transient, so each resolved handler gets its own factory and customer caches.
    /// </summary>
    [Service(FallbackType = typeof(ImportOffsetRuleHandle), ServiceLifeStyle = ServiceLifeStyle.Transient)]//AddTransient
    /// <summary>
    /// 补偿规则导入
    /// </summary>
    public sealed class ImportOffsetRuleHandle : IDisposable, IBusinessImport
    {
        public Dictionary<string, CYVIVO.Common.ImportHelper.ValidColumn> ColumnValidList { get; set; }

        /// <summary>
        /// Column names in the order InitOffsetRule expects. ColIndex uses each name's position
        /// here as the DataRow column index, so rows must have their columns in this same order.
        /// </summary>
        public List<string> ColumnNameList { get; set; } = new List<string>() { "工厂", "客户", "属地", "补偿天数", "备注" };
        private Dictionary<string, double> factoryDic;
        private Dictionary<string, double> customerDic;

        /// <summary>
        /// Replaces ColumnValidList with the five column rules and returns this so the call can be
        /// chained; the ValidFactory and ValidCustomer delegates are bound to this instance and its
        /// caches.
        /// </summary>
        public IBusinessImport CreaetColumnValid()
        {
            ColumnValidList = new Dictionary<string, ValidColumn>()
                      {
                          { "工厂",new ValidColumn(ImportDataType.String,true,ValidFactory,true)},
                          { "客户",new ValidColumn(ImportDataType.String,false,ValidCustomer,true)},
                          { "属地",new ValidColumn(ImportDataType.String,true,true)},
                          { "补偿天数",new ValidColumn(ImportDataType.Integer,true,true)},
                          { "备注",new ValidColumn(ImportDataType.String,false,false)},
                      };
            return this;
        }
        /// 验证工厂是否有效
        private bool ValidFactory(object obj, out string MessageTip, DataRow dr)
        {
            // Passes the field by ref so the helper can create the dictionary on first use and the
            // handler keeps it.
            return ValidOffsetRuleDataHelper.ValidFactory(ref factoryDic, obj.ToString(), out MessageTip);
        }
        private bool ValidCustomer(object obj, out string MessageTip, DataRow dr)
        {
            return ValidOffsetRuleDataHelper.ValidCustomer(ref customerDic, obj.ToString(), out MessageTip);
        }
        /// <summary>
        /// Empties and releases both caches; a later validation call would create them again.
        /// </summary>
        public void Dispose()
        {
            if (factoryDic != null)
            {
                factoryDic.Clear();
                factoryDic = null;
            }
            if (customerDic != null)
            {
                customerDic.Clear();
                customerDic = null;
            }
        }
        /// 批量导入补偿规则
        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            // Each row commits or fails on its own; a failed row does not undo rows saved before
            // it.
            foreach (DataRow dataItem in drs)
            {
                using (var scope = DbAccesserFactory.AutonomousTransactionScope(ApsCoreEntityDataProvider.ConnectionStringName))
                {
                    try
                    {
                        var offsetRule = InitOffsetRule(dataItem);
                        RepositoryFactory.Save(offsetRule);
                    }
                    catch (Exception e)
                    {
                        // Picks the message to report: e.Message when connected directly to the
                        // data, otherwise the inner exception's message if there is one.
                        string msg = AppRuntime.Location.ConnectDataDirectly ? e.Message : (e.InnerException ?? e).Message;
                        dataItem[ImportDataHandle.MessageColumnName] += msg;
                        // Skips scope.Complete, so this row's scope is disposed uncompleted and
                        // the error text stays appended in the row's message column.
                        continue;
                    }
                    scope.Complete();
                }
            }
        }
        private OffsetRule InitOffsetRule(DataRow dataItem)
        {
            // All five cells are read as strings by position.
            string Factory = dataItem.Field<string>(ColIndex("工厂"));
            string Customer = dataItem.Field<string>(ColIndex("客户"));
            string Area = dataItem.Field<string>(ColIndex("属地"));
            string OffsetDays = dataItem.Field<string>(ColIndex("补偿天数"));
            string Remark = dataItem.Field<string>(ColIndex("备注"));
            // The factory id is taken from the cache filled during validation; a name missing from
            // it yields 0.
            double factory = GetFactory(Factory);
            double? customer = GetCustomer(Customer);
            OffsetRule offset = new OffsetRule();
            offset.FactoryId = factory;
            offset.CustomerId = customer;
            if (Area.IsNullOrEmpty())
            {
                throw new ValidationException("属地不能为空".L10N());
            }
            if (OffsetDays.IsNullOrEmpty())
            {
                throw new ValidationException("补偿天数不能为空".L10N());
            }
            bool isName;
            int offsetDay;
            // Worked cases: "3" gives 3 and passes; "0" parses but fails the check below; "2.5"
            // and "abc" fail TryParse.
            isName = int.TryParse(OffsetDays, out offsetDay);
            if (!isName)
            {
                throw new ValidationException("补偿天数不是有效的整数".L10N());
            }
            if (offsetDay < 1)
            {
                throw new ValidationException("补偿天数需要为大于等于1的整数".L10N());
            }
            offset.Area = Area;
            offset.OffsetDays = offsetDay;
            offset.Remark = Remark;
            return offset;
        }
        private double GetFactory(string key)
        {
            if (factoryDic != null && factoryDic.ContainsKey(key))
            {
                return factoryDic[key];
            }
            return 0;
        }
        private double? GetCustomer(string key)
        {
            // A null customer cell, or a name not in the cache, gives a null CustomerId.
            if (key != null && customerDic != null && customerDic.ContainsKey(key))
            {
                return customerDic[key];
            }
            return null;
        }
        ///列索引
        private int ColIndex(string columnName)
        {
            // Returns -1 for a name that is not in ColumnNameList.
            return ColumnNameList.IndexOf(columnName);
        }


    }
}
