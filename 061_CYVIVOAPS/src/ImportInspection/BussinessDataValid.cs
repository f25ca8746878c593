/*
 * Checks single cell values of an imported row against database records and enum labels, returning
 * false with a localized message when a value is not accepted. Each check takes a caller-held
 * dictionary by ref: the item, customer and employee checks add each record they find, so a
 * repeated code or name costs one lookup, while the category and enum checks fill the dictionary
 * with every allowed value on first use. Passing null starts a new dictionary that comes back
 * through the ref parameter, so the caller must keep that instance for later rows.
 */
using CYVIVO.APS.Common.MrpDatas;
using CYVIVO.Common.Catalogs;
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace CYVIVO.APS.ImportInspection
{
    /// <summary>
    /// 导入时的业务数据校验（数据从数据库中获取）。
    /// 调用方在各行之间保留字典并按 ref 传入；字典为 null 时首次使用会创建；
    /// 校验失败时返回 false 并给出提示信息。
    /// </summary>
    public static class BussinessDataValid
    {
        /// <summary>
        /// Shared message for item, customer and employee values that the lookup did not find.
        /// </summary>
        private const string messageTip_NotExistInTheSystem = "不存在于系统";

        /// <summary>
        /// 按编码校验物料，找到的物料缓存到字典中。
        /// </summary>
        public static bool ValidItem(ref Dictionary<string, Item> itemCodeDic, string context, out string messageTip)
        {
            bool result = true;
            messageTip = string.Empty;
            // The new dictionary is assigned to the ref parameter, which is why callers pass it by
            // ref and get it back.
            if (itemCodeDic == null)
            {
                itemCodeDic = new Dictionary<string, Item>();
            }
            // Unlike the customer and employee checks, an empty code is not skipped here, and a
            // null context makes ContainsKey throw ArgumentNullException.
            if (!itemCodeDic.ContainsKey(context))
            {
                var item = AppRuntime.Service.Resolve<ItemController>().GetItemFromCode(context);
                if (item != null)
                {
                    // Only found items are cached; a code that was not found is looked up again
                    // each time it reappears.
                    itemCodeDic.Add(context, item);
                }
                else
                {
                    messageTip = messageTip_NotExistInTheSystem.L10N();
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// 按名称校验客户，找到的客户缓存到字典中。空值视为有效。
        /// </summary>
        public static bool ValidCustomer(ref Dictionary<string, Customer> customerNameDic, string context, out string messageTip)
        {
            bool result = true;
            messageTip = string.Empty;
            if (customerNameDic == null)
            {
                customerNameDic = new Dictionary<string, Customer>();
            }
            // An empty name returns true before any cache or database lookup, so the customer
            // column may be left blank.
            if (string.IsNullOrEmpty(context)) return result;
            if (!customerNameDic.ContainsKey(context))
            {
                var customer = AppRuntime.Service.Resolve<CustomerController>().GetCustomerFromName(context);
                if (customer != null)
                {
                    customerNameDic.Add(context, customer);
                }
                else
                {
                    messageTip = messageTip_NotExistInTheSystem.L10N();
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// 按姓名校验员工，找到的员工缓存到字典中。空值视为有效。
        /// </summary>
        public static bool ValidEmployee(ref Dictionary<string, Employee> employeeNameDic, string context, out string messageTip)
        {
            bool result = true;
            messageTip = string.Empty;
            if (employeeNameDic == null)
            {
                employeeNameDic = new Dictionary<string, Employee>();
            }
            if (string.IsNullOrEmpty(context)) return result;
            if (!employeeNameDic.ContainsKey(context))
            {
                // Matches on full name, so rows with the same name share one cached Employee.
                var employee = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeByFullName(context);
                if (employee != null)
                {
                    employeeNameDic.Add(context, employee);
                }
                else
                {
                    messageTip = messageTip_NotExistInTheSystem.L10N();
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// 校验非负整数；空值视为有效。
        /// </summary>
        public static bool ValidInt(string qty, out string messageTip)
        {
            bool isSuccess = true;
            messageTip = string.Empty;
            if (!string.IsNullOrEmpty(qty))
            {
                // The pattern accepts only ASCII digits, so "0" and "007" pass while "-1", "1.5"
                // and " 12" fail; length is not limited, so a value beyond int range still passes.
                Regex reg = new Regex("^[0-9]\\d*$");
                if (!reg.IsMatch(qty))
                {
                    messageTip = "必须是正整数".L10N();
                    isSuccess = false;
                }
            }
            return isSuccess;
        }

        /// <summary>
        /// 校验类别值：字典键为类别名称，值为类别编码。
        /// </summary>
        public static bool ValidCategory(ref Dictionary<string, string> categoryRange, string context, out string messageTip, string categoryType)
        {
            bool isSuccess = true;
            messageTip = string.Empty;
            // The catalog list for categoryType is loaded only when the dictionary is null, so one
            // dictionary serves one categoryType; reusing it for another type keeps the first
            // type's names.
            if (categoryRange == null)
            {
                categoryRange = new Dictionary<string, string>();
                EntityList<Catalog> list = AppRuntime.Service.Resolve<CatalogController>().GetCatalogList(categoryType);
                foreach (Catalog catalog in list)
                {
                    // When two catalogs share a name, the first one's code is kept.
                    if (!categoryRange.ContainsKey(catalog.Name))
                        categoryRange.Add(catalog.Name, catalog.Code);
                }
            }
            // The empty check comes after loading, so the range is built even when the first value
            // is empty.
            if (string.IsNullOrEmpty(context)) return isSuccess;
            if (!categoryRange.ContainsKey(context))
            {
                // Example: with names A and B the message is the localized prefix followed by
                // "A或B", listing every allowed name.
                messageTip = "只能选择".L10N() + string.Join("或", categoryRange.Keys);
                isSuccess = false;
            }
            return isSuccess;
        }

        /// <summary>
        /// 校验需求类型（按显示名匹配）。
        /// </summary>
        public static bool ValidDemandType(ref Dictionary<string, Enum> demandTypeDic, string context, out string messageTip)
        {
            // Accepted text is the enum's display labels, not its member names.
            return ValidEnum(ref demandTypeDic, typeof(DemandType), context, out messageTip);
        }

        /// <summary>
        /// 校验净需求状态（按显示名匹配）。
        /// </summary>
        public static bool ValidDemandState(ref Dictionary<string, Enum> demandStateDic, string context, out string messageTip)
        {
            return ValidEnum(ref demandStateDic, typeof(DemandState), context, out messageTip);
        }

        private static bool ValidEnum(ref Dictionary<string, Enum> range, Type enumType, string context, out string messageTip)
        {
            bool result = true;
            messageTip = string.Empty;
            if (range == null)
            {
                range = new Dictionary<string, Enum>();
                // Labels come from ToLabel; when two members share a label, the one GetValues
                // returns first wins.
                foreach (Enum value in Enum.GetValues(enumType))
                {
                    var label = value.ToLabel();
                    if (!range.ContainsKey(label))
                        range.Add(label, value);
                }
            }
            // Unlike the category check, null fails here, and an empty value fails like any text
            // that is not a label, so these columns must be filled.
            if (context == null || !range.ContainsKey(context))
            {
                messageTip = "只能选择".L10N() + string.Join(",", range.Keys);
                result = false;
            }
            return result;
        }
    }
}
