/*
 * Imports capacity freeze validity settings from spreadsheet rows in two phases. CreaetColumnValid
 * registers one validator per column. The order type, customer and item validators resolve cell
 * text through ValidCapacityFreezeValidityDataHelper and cache the results in this handler's
 * dictionaries. ProcessBusinessDataHandle then reads each row by column position, turns the text
 * into ids from those caches, and saves a new CapacityFreezeValidity in a separate transaction
 * scope per row. A failing row gets its error appended to the message column, and the loop moves
 * on to the next row. Processing depends on the caches that validation filled, and Dispose clears
 * them.
 */
using CYVIVO.Common.ImportHelper;
using CYVIVO.CSM.Customers;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Data;
using CYVIVO.APS.Kitting.CapacityFreezeValiditys.Enums;

namespace CYVIVO.APS.Kitting.CapacityFreezeValiditys.ImportCapacityFreezeValidity
{
    [Service(FallbackType = typeof(ImportCapacityFreezeValidityHandle), ServiceLifeStyle = ServiceLifeStyle.Singleton)]
    public class ImportCapacityFreezeValidityHandle : IDisposable, IBusinessImport
    {
        /// <summary>
        /// Maps customer names to ids. ValidCustomer fills it during validation and GetCustomerId
        /// reads it.
        /// </summary>
        private Dictionary<string, double> customerDic;

        /// <summary>
        /// Maps item text to item ids. Only available items are added, by ValidItem, and GetItemId
        /// reads it.
        /// </summary>
        private Dictionary<string, double> itemDic;

        /// <summary>
        /// Maps each order-type label to its enum value. It is built in full on the first
        /// ValidOrderType call that gets non-empty text.
        /// </summary>
        private Dictionary<string, FrozenOrderType> orderTypeDic;

        /// <summary>
        /// The order of this list is the column layout. ColIndex reads cells by position in it, and
        /// ValidTermOfValidity reads dr[3] as the freeze-day cell.
        /// </summary>
        private List<string> columnNameList = new List<string> { "订单类型", "客户名称", "物料", "冻结天数", "失效时间(H)" };

        public List<string> ColumnNameList { get => columnNameList; set => columnNameList = value; }

        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }

        public IBusinessImport CreaetColumnValid()
        {
            // Pairs each column header with its import data type and validator, then returns this
            // handler so the call can be chained.
            ColumnValidList = new Dictionary<string, ValidColumn>
            {
                { "订单类型", new ValidColumn(ImportDataType.String, false, ValidOrderType, true) },
                { "客户名称", new ValidColumn(ImportDataType.String, false, ValidCustomer, true) },
                { "物料", new ValidColumn(ImportDataType.String, false, ValidItem, true) },
                { "冻结天数", new ValidColumn(ImportDataType.Integer, false, ValidFreezeDay, true) },
                { "失效时间(H)", new ValidColumn(ImportDataType.Decimal, false, ValidTermOfValidity, true) }
            };

            return this;
        }

        private bool ValidOrderType(object obj, out string messageTip, DataRow dr)
        {
            // The helper takes the dictionary by ref so it can create this field on first use.
            return ValidCapacityFreezeValidityDataHelper.ValidOrderType(ref orderTypeDic, obj.ToString(), out messageTip);
        }

        private bool ValidCustomer(object obj, out string messageTip, DataRow dr)
        {
            return ValidCapacityFreezeValidityDataHelper.ValidCustomer(ref customerDic, obj.ToString(), out messageTip);
        }

        private bool ValidItem(object obj, out string messageTip, DataRow dr)
        {
            return ValidCapacityFreezeValidityDataHelper.ValidItem(ref itemDic, obj.ToString(), out messageTip);
        }

        private bool ValidFreezeDay(object obj, out string MessageTip, DataRow dr)
        {
            // Text that is not an integer fails here. For example, "2.5" fails the parse, "-1"
            // parses but fails the check below, and "0" passes.
            if (!int.TryParse(obj.ToString(), out var result))
            {
                MessageTip = "【冻结天数】请输入数字".L10N();
                return false;
            }

            if (result < 0)
            {
                MessageTip = "【冻结天数】不可为负数".L10N();
                return false;
            }

            MessageTip = string.Empty;
            return true;
        }

        private bool ValidTermOfValidity(object obj, out string MessageTip, DataRow dr)
        {
            // This check fails only when both this cell and the freeze-day cell at index 3 are
            // empty.
            if (obj.ToString().IsNullOrEmpty() && dr[3].ToString().IsNullOrEmpty())
            {
                MessageTip = "【冻结天数】或【失效时间(H)】必须选填一项".L10N();
                return false;
            }

            // Decimals are allowed here. For example, "12.5" passes, "abc" fails the parse, and
            // "-1" fails the sign check.
            if (!decimal.TryParse(obj.ToString(), out var result))
            {
                MessageTip = "【失效时间(H)】请输入数字".L10N();
                return false;
            }

            if (result < 0)
            {
                MessageTip = "【失效时间(H)】不可为负数".L10N();
                return false;
            }

            MessageTip = string.Empty;
            return true;
        }

        public void Dispose()
        {
            // Clearing and nulling the caches makes the next validation pass rebuild them through
            // the controllers.
            if (customerDic != null) { customerDic.Clear(); customerDic = null; }
            if (itemDic != null) { itemDic.Clear(); itemDic = null; }
            if (orderTypeDic != null) { orderTypeDic.Clear(); orderTypeDic = null; }
        }

        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            foreach (DataRow dr in drs)
            {
                // Each row gets its own scope, and the scope is completed only when that row was
                // saved. A failing row therefore does not touch rows handled before it.
                using (var ts = DbAccesserFactory.AutonomousTransactionScope(ApsCoreEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
                {
                    try
                    {
                        string orderType = dr.Field<string>(ColIndex("订单类型"));
                        string customer = dr.Field<string>(ColIndex("客户名称"));
                        string item = dr.Field<string>(ColIndex("物料"));
                        string freezeDay = dr.Field<string>(ColIndex("冻结天数"));
                        string termOfValidity = dr.Field<string>(ColIndex("失效时间(H)"));

                        // Order-type text that is missing from the cache throws. The catch below
                        // turns that into the row's message.
                        if (!orderTypeDic.TryGetValue(orderType, out FrozenOrderType orderParentType))
                        {
                            throw new ValidationException("找不到订单类型【{0}】".L10nFormat(orderType));
                        }

                        // An empty customer or item cell gives a null id, so the saved setting has
                        // no customer or item.
                        double? customerId = GetCustomerId(customer);
                        double? itemId = GetItemId(item);
                        int? freezeDayQty = null;
                        // An empty freeze-day cell leaves the value null. Non-empty text is parsed
                        // again here and throws if it is not an integer.
                        if (freezeDay.IsNotEmpty())
                        {
                            var parsedFreezeDays = 0;
                            if (!int.TryParse(freezeDay, out parsedFreezeDays))
                            {
                                throw new ValidationException("冻结天数需为整数");
                            }
                            freezeDayQty = parsedFreezeDays;
                        }

                        decimal? termOfValidityQty = null;
                        // An empty term cell leaves the value null. For example, "4.5" becomes
                        // 4.5.
                        if (termOfValidity.IsNotEmpty())
                        {
                            decimal tov = 0;
                            if (!decimal.TryParse(termOfValidity, out tov))
                            {
                                throw new ValidationException("失效时间需为数字");
                            }
                            termOfValidityQty=tov;
                        }

                        CapacityFreezeValidity freezeValidity = new CapacityFreezeValidity()
                        {
                            OrderType = orderParentType,
                            CustomerId = customerId,
                            ItemId = itemId,
                            FreezeDay = freezeDayQty,
                            TermOfValidity = termOfValidityQty
                        };
                        RepositoryFactory.Save(freezeValidity);
                    }
                    catch (Exception ex)
                    {
                        // The outer message is used when connecting to data directly. Otherwise
                        // the inner exception's message is used, falling back to the outer one
                        // when there is no inner exception.
                        string errMessage = (AppRuntime.Location.ConnectDataDirectly ? ex.Message : (ex.InnerException?.Message ?? ex.Message));
                        // The error is appended to any text already in the message column. Then
                        // continue leaves the scope without calling ts.Complete.
                        dr[ImportDataHandle.MessageColumnName] = dr[ImportDataHandle.MessageColumnName]?.ToString() + errMessage;
                        continue;
                    }

                    ts.Complete();
                }
            }
        }

        private int ColIndex(string columnName)
        {
            // A header that is not in columnNameList gives -1.
            return columnNameList.IndexOf(columnName);
        }

        private double? GetCustomerId(string key)
        {
            double? customerId = null;
            if (key.IsNotEmpty())
            {
                double id = 0;
                // A non-empty name throws unless validation cached it, for example a name that
                // ValidCustomer rejected.
                if (!customerDic.TryGetValue(key, out id))
                {
                    throw new ValidationException("找不到客户【{0}】".L10nFormat(key));
                }
                customerId = id;
            }

            return customerId;
        }

        private double? GetItemId(string key)
        {
            double? itemId = null;
            if (key.IsNotEmpty())
            {
                double id = 0;
                // Only item text that passed ValidItem is in the cache, so any other non-empty
                // text throws here.
                if (!itemDic.TryGetValue(key, out id))
                {
                    throw new ValidationException("找不到物料【{0}】".L10nFormat(key));
                }
                itemId = id;
            }

            return itemId;
        }
    }

    public class ValidCapacityFreezeValidityDataHelper
    {
        /// <summary>
        /// The constructor is protected because the helper is used only through its static methods.
        /// </summary>
        protected ValidCapacityFreezeValidityDataHelper() { }

        public static bool ValidCustomer(ref Dictionary<string, double> customerDic, string context, out string messageTip)
        {
            bool result = true;
            messageTip = string.Empty;

            // The dictionary is created on first call, and because it is passed by ref, the
            // caller's field now holds it.
            if (customerDic == null) customerDic = new Dictionary<string, double>();
            // Only found customers are cached. An unknown name is looked up again each time it
            // appears.
            if (!customerDic.ContainsKey(context))
            {
                var customer = AppRuntime.Service.Resolve<CustomerController>().GetCustomerFromName(context);
                if (customer != null)
                {
                    customerDic.Add(context, customer.Id);
                }
                else
                {
                    messageTip = "不存在于系统".L10N();
                    result = false;
                }

            }
            return result;
        }

        public static bool ValidItem(ref Dictionary<string, double> itemDic, string context, out string messageTip)
        {
            bool result = true;
            messageTip = string.Empty;

            if (itemDic == null) itemDic = new Dictionary<string, double>();
            if (!itemDic.ContainsKey(context))
            {
                var item = AppRuntime.Service.Resolve<ItemController>().GetItemByImport(context);
                if (item != null)
                {
                    // An existing item that is not Available is rejected with its text in the
                    // message and is not cached.
                    if (item.State == State.Available)
                    {
                        itemDic.Add(context, item.Id);
                    }
                    else
                    {
                        messageTip = "[{0}]物料状态不可用".L10nFormat(context);
                        result = false;
                    }
                }
                else
                {
                    messageTip = "不存在于系统".L10N();
                    result = false;
                }
            }
            return result;
        }

        public static bool ValidOrderType(ref Dictionary<string, FrozenOrderType> orderTypeDic, string context, out string messageTip)
        {
            bool result = true;
            messageTip = string.Empty;

            // Empty order-type text passes without any lookup.
            if (context.IsNullOrEmpty()) return result;

            if (orderTypeDic == null)
            {
                orderTypeDic = new Dictionary<string, FrozenOrderType>();
                // Every enum value is added under its label. When two values share a label, the
                // first one is kept.
                foreach (FrozenOrderType sort in Enum.GetValues(typeof(FrozenOrderType)))
                {
                    if (orderTypeDic.ContainsKey(sort.ToLabel())) continue;
                    orderTypeDic.Add(sort.ToLabel(), sort);
                }
            }
            // Text must match a label exactly. Otherwise the message names the text that was
            // given.
            if (!orderTypeDic.TryGetValue(context, out var type))
            {
                messageTip = "[{0}]不是有效的订单类型".L10nFormat(context);
                result = false;
            }

            return result;
        }
    }
}
