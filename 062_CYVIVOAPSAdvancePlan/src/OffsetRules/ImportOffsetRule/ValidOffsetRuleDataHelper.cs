/*
 * Checks imported factory and customer names against the system and caches each found id by name
 * in a dictionary that the caller owns and passes by ref. Both methods create the dictionary on
 * first use. A name already cached is reported valid without a lookup; any other name is resolved
 * by querying a controller obtained through AppRuntime.Service.
 */
using System.Collections.Generic;
using CYVIVO.APS.ProcessTechRoutes;
using CYVIVO.CSM.Customers;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Services;

namespace CYVIVO.APS.AdvancePlan.OffsetRules.ImportOffsetRule
{
    /// <summary>
    /// 补偿规则导入数据校验
    /// </summary>
    public class ValidOffsetRuleDataHelper
    {
        /// <summary>
        /// Protected constructor; callers use the class through its static methods.
        /// </summary>
        protected ValidOffsetRuleDataHelper()
        {
        }

        /// <summary>
        /// 验证工厂是否存在，存在则缓存其Id
        /// </summary>
        internal static bool ValidFactory(ref Dictionary<string, double> factoryDic, string context, out string messageTip)
        {
            bool isValid = true;
            messageTip = string.Empty;
            if (factoryDic == null)
            {
                factoryDic = new Dictionary<string, double>();
            }
            // Only names that are found get cached. A name that fails is looked up again each time
            // it appears and each time returns false with the localized not-found message.
            if (!factoryDic.ContainsKey(context))
            {
                // Searches only enterprises of type Factory for this name.
                Enterprise factory = AppRuntime.Service.Resolve<EnterpriseController>().GetEnterprisesImport(EnterpriseType.Factory, context);
                if (factory != null)
                {
                    factoryDic.Add(context, factory.Id);
                }
                else
                {
                    messageTip = "不存在于系统".L10N();
                    isValid = false;
                }
            }
            return isValid;
        }

        /// <summary>
        /// 验证客户是否存在，存在则缓存其Id
        /// </summary>
        internal static bool ValidCustomer(ref Dictionary<string, double> customerDic, string context, out string messageTip)
        {
            bool isValid = true;
            messageTip = string.Empty;
            if (customerDic == null)
            {
                customerDic = new Dictionary<string, double>();
            }
            if (!customerDic.ContainsKey(context))
            {
                // Customers are looked up by the same text, with no type filter.
                Customer customer = AppRuntime.Service.Resolve<CustomerController>().GetCustomer(context);
                if (customer != null)
                {
                    customerDic.Add(context, customer.Id);
                }
                else
                {
                    messageTip = "不存在于系统".L10N();
                    isValid = false;
                }
            }
            return isValid;
        }
    }
}
