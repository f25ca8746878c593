/*
 * Imports order area assignment rules from spreadsheet rows. CreaetColumnValid registers a
 * validator for each column. The validators resolve customer, product model, factory and level
 * text to ids through ValidOrderAreaAssignRuleDataHelper and cache them in this handler's
 * dictionaries. ProcessBusinessDataHandle reads those caches to build and save each row's entity,
 * so validation must run first. A row that fails gets its error appended to its own message column
 * instead of stopping the batch.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using CYVIVO.APS.AdvancePlan;
using CYVIVO.Common.ImportHelper;
using CYVIVO.CSM.Customers;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Services;

namespace CYVIVO.APS.AdvancePlan.OrderAreaAssignRules.ImportOrderAreaAssignRule
{
	[Service(FallbackType = typeof(ImportOrderAreaAssignRuleHandle), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class ImportOrderAreaAssignRuleHandle : IDisposable, IBusinessImport
	{
		/// <summary>
		/// The order of this list sets the field positions that ColIndex returns, so incoming
		/// DataRow columns must follow the same order.
		/// </summary>
		private List<string> columnNameList = new List<string>() { "客户", "产品机型", "级别", "属地", "指定工厂", "优先级" };

        /// <summary>
        /// Caches that map cell text to an id; the validators create and fill each one on first
        /// use, and they stay null until then.
        /// </summary>
        private Dictionary<string, Double> factoryDic;

        private Dictionary<string, Double> productModelDic;

        private Dictionary<string, Double> customerDic;

        /// <summary>
        /// Starts empty rather than null because ValidAssignLevel reads Count before it loads the
        /// enum labels.
        /// </summary>
        private Dictionary<string, Enum> assignLevelDic = new Dictionary<string, Enum>();

        public List<string> ColumnNameList
        {
            get { return columnNameList; }
            set { columnNameList = value; }
        }

        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }

        /// <summary>
        /// 创建导入列和验证
        /// </summary>
        /// <returns></returns>
        public IBusinessImport CreaetColumnValid()
        {
            // Every column except 属地 gets a validator; each key matches a name in columnNameList.
            ColumnValidList = new Dictionary<string, ValidColumn>()
            {
                { "客户", new ValidColumn(ImportDataType.String,false ,new Validation(this.ValidCustomer), true)},
                { "产品机型", new ValidColumn(ImportDataType.String,false,new Validation(this.ValidProductModel), true)},
                { "级别", new ValidColumn(ImportDataType.Enum,false,new Validation(this.ValidAssignLevel),true)},
                { "属地", new ValidColumn(ImportDataType.String,false, true)},
                { "指定工厂", new ValidColumn(ImportDataType.String,false, new Validation(this.ValidFactory), true)},
                { "优先级", new ValidColumn(ImportDataType.Double, true, new Validation(this.ValidPriority), true)}
            };
			return this;
        }
        
		

        private Boolean ValidCustomer(object obj, out string MessageTip, DataRow dr)
        {
            return ValidOrderAreaAssignRuleDataHelper.ValidCustomer(ref customerDic, obj.ToString(), out MessageTip);
        }

        private Boolean ValidProductModel(object obj, out string MessageTip, DataRow dr)
        {
            return ValidOrderAreaAssignRuleDataHelper.ValidProductModel(ref productModelDic, obj.ToString(), out MessageTip);
        }

        private Boolean ValidFactory(object obj, out string MessageTip, DataRow dr)
        {
            return ValidOrderAreaAssignRuleDataHelper.ValidFactory(ref factoryDic, obj.ToString(), out MessageTip);
        }

        private Boolean ValidAssignLevel(object obj, out string MessageTip, DataRow dr)
        {
            return ValidOrderAreaAssignRuleDataHelper.ValidAssignLevel(ref assignLevelDic, obj.ToString(), out MessageTip);
        }

        private Boolean ValidPriority(object obj, out string MessageTip, DataRow dr)
        {
            // An empty cell passes, and InitOrderAreaAssignRule later defaults it to 100.
            var value = obj.ToString();
            var result = true;
            MessageTip = string.Empty;
            if (!string.IsNullOrEmpty(value))
            {
                // Accepts 1 through 100 with no leading zeros: "7", "42" and "100" match, while
                // "0", "05" and "101" fail.
                Regex regex = new Regex(@"^(1|([1-9]\d{0,1})|100)$");
                var b = regex.IsMatch(value);
                if (!b)
                {
                    MessageTip = "只能为1-100的正整数".L10N();
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Clears and releases the lookup caches built up during validation.
        /// </summary>
        public void Dispose()
        {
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

            if (customerDic != null)
            {
                customerDic.Clear();
                customerDic = null;
            }

            if (assignLevelDic != null)
            {
                assignLevelDic.Clear();
                assignLevelDic = null;
            }
        }

        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            // All rows run inside one autonomous transaction scope on the APS connection string.
            using (var ts = DbAccesserFactory.AutonomousTransactionScope(ApsCoreEntityDataProvider.ConnectionStringName))
            {
                foreach (var item in drs)
                {
                    // A failed row appends its message to its own message column and is skipped,
                    // so the rows that follow are still processed.
                    try
                    {
                        var master = InitOrderAreaAssignRule(item);                       
                        RepositoryFactory.Save(master);
                    }
                    catch (Exception ex)
                    {
                        // With a direct database connection the exception's own message is used;
                        // otherwise the inner exception's message is used when one exists.
                        var message = AppRuntime.Location.ConnectDataDirectly ? ex.Message : (ex.InnerException ?? ex).Message;
                        item[ImportDataHandle.MessageColumnName] += message;
                        continue;
                    }
                    // Complete is called only after a row saves successfully; a failed row skips
                    // it through continue.
                    ts.Complete();
                }
            }
        }

        private OrderAreaAssignRule InitOrderAreaAssignRule(DataRow dataItem)
        {
            // Fields are read by position, and ColIndex maps each name to its place in
            // columnNameList.
            var customer = dataItem.Field<string>(ColIndex("客户"));
            var productModel = dataItem.Field<string>(ColIndex("产品机型"));
            var assignLevel = dataItem.Field<string>(ColIndex("级别"));
            var deliverArea = dataItem.Field<string>(ColIndex("属地"));
            var factory = dataItem.Field<string>(ColIndex("指定工厂"));
            var priority = dataItem.Field<string>(ColIndex("优先级"));
            // Ids come from the caches that validation filled: an unknown factory gives 0, and a
            // blank or unknown product model or customer gives null.
            var factoryDby = GetFactory(factory);
            var productModelDby = GetProductModel(productModel);
            var customerDby = GetCustomer(customer);

            // At least one of customer, product model or area must be present, otherwise the row
            // fails with this message.
            if (customer.IsNullOrEmpty() && productModel.IsNullOrEmpty() && deliverArea.IsNullOrEmpty())
            {
                throw new ValidationException("客户、产品机型、属地必填一个".L10N());
            }

            var orderAreaAssign = new OrderAreaAssignRule();
            orderAreaAssign.FactoryId = factoryDby;
            orderAreaAssign.ProductModelId = productModelDby;
            orderAreaAssign.CustomerId = customerDby;
            // A blank level defaults to Appoint; otherwise the label is looked up in
            // assignLevelDic, which the level validator loaded.
            orderAreaAssign.AssignLevel = assignLevel.IsNullOrEmpty() ? AssignLevel.Appoint : (AssignLevel)assignLevelDic[assignLevel];
            orderAreaAssign.DeliverArea = deliverArea;
            // A blank priority defaults to 100; otherwise the text is parsed, and ValidPriority
            // has already limited it to 1–100.
            orderAreaAssign.Priority = priority.IsNullOrEmpty() ? 100 : int.Parse(priority);
            return orderAreaAssign;
        }

        /// <summary>
        /// Returns -1 for a name that is not in the list.
        /// </summary>
        private int ColIndex(string columnName)
        {
            return columnNameList.IndexOf(columnName);
        }

        /// <summary>
        /// Reads factoryDic without a null check, so ValidFactory must already have created it.
        /// </summary>
        private Double GetFactory(string key)
        {
            if (factoryDic.ContainsKey(key)) return factoryDic[key];
            return 0;
        }

        private Double? GetProductModel(string key)
        {
            // A blank key returns null before the dictionary is read, so a product model cache
            // that was never created is not touched for empty cells.
            if (!key.IsNullOrEmpty() && productModelDic.ContainsKey(key)) return productModelDic[key];
            return null;
        }

        private Double? GetCustomer(string key)
        {
            // A blank key returns null without reading customerDic.
            if(!key.IsNullOrEmpty() && customerDic.ContainsKey(key)) return customerDic[key];
            return null;
        }
	}
}
