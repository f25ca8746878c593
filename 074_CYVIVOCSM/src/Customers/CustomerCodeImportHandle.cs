/*
 * Imports spreadsheet rows of customer material codes as new CustomerCode records.
 * CreaetColumnValid has to run first, because it attaches ValidateCustomer and ValidateItem to the
 * first two columns. Those validators look up the customer by name and the item by code and cache
 * the ids found in dicCustomer and dicItem. ProcessBusinessDataHandle then reads the ids back from
 * those caches by cell value and saves one entity per row. Any failure in a row becomes that row's
 * message, and the loop moves on. Dispose clears and nulls both caches, so processing after
 * Dispose fails on every row.
 */
using CYVIVO.Common.ImportHelper;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Data;

namespace CYVIVO.CSM.Customers
{
    /// <summary>
    /// 业务导入捯逻辑操作类-客户物料编码维护
    /// </summary>
    [Service(FallbackType = typeof(CustomerCodeImportHandle), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class CustomerCodeImportHandle : IDisposable, IBusinessImport
    {
        /// <summary>
        /// 导入EXCEL列名顺序集合
        /// </summary>
        public List<string> ColumnNameList { get; set; } = new List<string> { "客户名称", "物料编码", "客户物料编码", "客户物料名称", "客户物料规格" };
        /// <summary>
        /// 自定义列验证-可空、取值范围控制等验证规则
        /// </summary>
        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }

        /// <summary>
        /// 创建自定义列验证规则，无需则返回当前实例
        /// </summary>
        public IBusinessImport CreaetColumnValid()
        {
            ColumnValidList = new Dictionary<string, ValidColumn>();
            // Rules are keyed by position in ColumnNameList, so reordering that list moves each
            // rule to a different column. Only the first two columns get a validator.
            ColumnValidList.Add(ColumnNameList[0], new ValidColumn(ImportDataType.Text, true, ValidateCustomer, true));
            ColumnValidList.Add(ColumnNameList[1], new ValidColumn(ImportDataType.Text, true, ValidateItem, true));
            ColumnValidList.Add(ColumnNameList[2], new ValidColumn(ImportDataType.Text, false, true));
            ColumnValidList.Add(ColumnNameList[3], new ValidColumn(ImportDataType.Text, false, true));
            ColumnValidList.Add(ColumnNameList[4], new ValidColumn(ImportDataType.Text, false, true));
            return this;
        }

        /// <summary>
        /// 验证客户名称
        /// </summary>
        bool ValidateCustomer(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;

            string customerName = obj.ToString();
            // Only names not yet cached reach the controller, so a customer repeated across many
            // rows is looked up once. A name that was not found is not cached and is queried again
            // each time it appears.
            if (!dicCustomer.ContainsKey(customerName))
            {
                Customer customer = AppRuntime.Service.Resolve<CustomerController>().GetCustomerFromName(customerName);
                if (customer != null)
                {
                    dicCustomer.Add(customerName,customer.Id);
                }
                else
                {
                    messageTip = "[{0}]不存在".L10nFormat(customerName);
                }
            }
            if (messageTip.IsNotEmpty()) return false;
            return true;
        }

        /// <summary>
        /// 验证物料编码
        /// </summary>
        bool ValidateItem(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;

            string itemCode = obj.ToString();
            // Reads the customer column by its literal name rather than through ColumnNameList, so
            // renaming that list entry must also change this line.
            string customerName = dr["客户名称"].ToString();
            CustomerCode customerCode;

            if (!dicItem.ContainsKey(itemCode))
            {
                Item item = AppRuntime.Service.Resolve<ItemController>().GetItem(itemCode);
                if (item != null)
                    dicItem.Add(itemCode,item.Id);
                else
                {
                    messageTip = "[{0}]不存在".L10nFormat(itemCode);
                }
            }

            // The duplicate check runs even after the item lookup failed, and a match then
            // replaces the not-found message with the already-maintained one.
            customerCode = AppRuntime.Service.Resolve<CustomerController>().GetCustomerCode(customerName, itemCode);
            if (customerCode!=null)
            {
                messageTip = "[{0}]在客户名称为[{1}]下已维护".L10nFormat(itemCode, customerName);
            }

            if (messageTip.IsNotEmpty()) return false;
            return true;
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            if (dicCustomer != null)
            {
                dicCustomer.Clear();
                dicCustomer = null;
            }

            if (dicItem!=null)
            {
                dicItem.Clear();
                dicItem = null;
            }
        }

        private Dictionary<string, double> dicCustomer = new Dictionary<string, double>();

        private Dictionary<string, double> dicItem = new Dictionary<string, double>();
        /// <summary>
        /// 业务数据处理方法，错误信息写入每行的消息列
        /// </summary>
        /// <param name="drs">根据指定列分布的DataRow分布集合；比如一批物料编码的明细数据集</param>
        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            // An empty batch returns before any controller is resolved.
            if (drs.Length == 0) return;

            drs.ForEach(p =>
            {
                try
                {
                    // The indexer throws when validation did not cache this name, for example when
                    // the customer was not found. The catch below turns that into the row's
                    // message.
                    double customerId = dicCustomer[p[ColIndex(ColumnNameList[0])].ToString()];
                    double itemId = dicItem[p[ColIndex(ColumnNameList[1])].ToString()];

                    string code = p[ColIndex(ColumnNameList[2])].ToString();
                    string name = p[ColIndex(ColumnNameList[3])].ToString();
                    string specificationModel = p[ColIndex(ColumnNameList[4])].ToString();

                    // Repeats the existing-pair check from ValidateItem just before saving. A
                    // match throws, so the row gets the message and nothing is saved.
                    var model = AppRuntime.Service.Resolve<CustomerController>().GetCustomerCode(p[ColIndex(ColumnNameList[0])].ToString(), p[ColIndex(ColumnNameList[1])].ToString());
                    if (model!=null)
                    {
                        throw new ValidationException("物料编码[{0}]在客户名称为[{1}]下已维护".L10nFormat(p[ColIndex(ColumnNameList[1])].ToString(),p[ColIndex(ColumnNameList[0])].ToString()));
                    }

                    CustomerCode codeModel = new CustomerCode();
                    // The id is generated before the fields are set, so each row saves as a new
                    // record rather than updating an existing one.
                    codeModel.GenerateId();
                    codeModel.CustomerId = customerId;
                    codeModel.ItemId = itemId;
                    codeModel.Code = code;
                    codeModel.Name = name;
                    codeModel.SpecificationModel = specificationModel;
                    RepositoryFactory.Save(codeModel);
                }
                catch (Exception ex)
                {
                    // Errors stay with their row, and later rows are still processed.
                    p[ImportDataHandle.MessageColumnName] = ex.Message;
                }
            });

        }
        /// <summary>
        /// 通过导入Excel-Sheet列名获取当前列的索引，从0开始计数
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public virtual int ColIndex(string columnName)
        {
            // Returns -1 for a name that is not in the list. Using -1 as a DataRow index throws,
            // and in the processing loop that throw ends up in the row's message.
            return ColumnNameList.IndexOf(columnName);
        }

        /// <summary>
        /// 添加指定列错误提示信息-用于逻辑操作处理过程中判断出该列不正确
        /// </summary>
        /// <param name="row"></param>
        /// <param name="columnName"></param>
        /// <param name="errorMsg"></param>
        public virtual void AppendErrorMsg(DataRow row, string columnName, string errorMsg)
        {
            // The object-plus-string operation concatenates onto the cell's current text, so a
            // cell holding "abc" becomes "abcerr" for errorMsg "err". A DBNull cell contributes an
            // empty string. The message goes into the named column itself, not the message column.
            row[columnName] += errorMsg;
        }

    }

}
