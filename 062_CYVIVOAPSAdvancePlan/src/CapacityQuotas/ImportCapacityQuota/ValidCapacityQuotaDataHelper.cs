/*
 * Checks imported capacity-quota text values (factory, resource group, process tech, item,
 * customer) against the system and records the Id of each match. Each method takes a caller-owned
 * dictionary by ref and creates it when null. A value already in the dictionary passes without a
 * lookup. A miss calls the matching controller and caches the found Id. A value that is not found
 * is never cached, so every repeat of it triggers a new lookup.
 */
using CYVIVO.APS.Common.ResourceGroups;
using CYVIVO.CSM.Customers;
using CYVIVO.Items;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.Services;
using System.Collections.Generic;

namespace CYVIVO.APS.AdvancePlan.CapacityQuotas.ImportCapacityQuota
{
    public class ValidCapacityQuotaDataHelper
    {
        /// <summary>
        /// The constructor is protected, so the class can only be created through a derived class;
        /// all of its other members are static.
        /// </summary>
        protected ValidCapacityQuotaDataHelper() { }

        /// <summary>
        /// This message is shared by every check and localized on each failure; it names no field,
        /// so callers must add which column failed.
        /// </summary>
        private const string MESSAGE = "不存在于系统";
        internal static bool ValidFactory(ref Dictionary<string, double> factoryDic, string context, out string messageTip)
        {
            bool result = true;
            messageTip = string.Empty;
            // The dictionary is passed by ref so the new instance reaches the caller and later
            // calls reuse the same cache.
            if (null == factoryDic)
                factoryDic = new Dictionary<string, double>();
            // Keys use the default string comparer, so a value differing only in case or spacing
            // is looked up again as a new key.
            if (!factoryDic.ContainsKey(context))
            {//不存在于工厂表
                // Only enterprises of type Facility are searched, so a code that belongs to
                // another enterprise type fails this check.
                var factory = AppRuntime.Service.Resolve<EnterpriseController>().GetEnterprisesImport(EnterpriseType.Facility, context);
                if (null != factory)
                    factoryDic.Add(context, factory.Id);
                else
                {
                    messageTip = MESSAGE.L10N();
                    result = false;
                }
            }
            return result;
        }
        internal static bool ValidResourceGroup(ref Dictionary<string, double> resourceGroupDic, string context, out string messageTip)
        {
            bool result = true;
            messageTip = string.Empty;
            if (null == resourceGroupDic)
                resourceGroupDic = new Dictionary<string, double>();
            if (!resourceGroupDic.ContainsKey(context))
            {
                // The resource group is looked up by the raw text; an empty messageTip together
                // with true means the Id is now in the dictionary.
                var resourceGroup = AppRuntime.Service.Resolve<ResourceGroupController>().GetResourceGroup(context);
                if (null != resourceGroup)
                    resourceGroupDic.Add(context, resourceGroup.Id);
                else
                {
                    messageTip = MESSAGE.L10N();
                    result = false;
                }
            }
            return result;
        }
        internal static bool ValidProcessTech(ref Dictionary<string, double> processTechDic, string context, out string messageTip)
        {
            bool result = true;
            messageTip = string.Empty;
            if (null == processTechDic)
                processTechDic = new Dictionary<string, double>();
            if (!processTechDic.ContainsKey(context))
            {
                // As with the other checks, a failed lookup leaves the dictionary unchanged and
                // returns false with the message set.
                var processTech = AppRuntime.Service.Resolve<ProcessTechBaseController>().GetProcessTech(context);
                if (null != processTech)
                    processTechDic.Add(context, processTech.Id);
                else
                {
                    messageTip = MESSAGE.L10N();
                    result = false;
                }

            }
            return result;
        }
        internal static bool ValidItem(ref Dictionary<string, double> itemDic, string context, out string messageTip)
        {
            bool result = true;
            messageTip = string.Empty;
            if (null == itemDic)
                itemDic = new Dictionary<string, double>();
            if (!itemDic.ContainsKey(context))
            {
                // Items are matched by their code through GetItemFromCode.
                var item = AppRuntime.Service.Resolve<ItemController>().GetItemFromCode(context);
                if (null != item)
                    itemDic.Add(context, item.Id);
                else
                {
                    messageTip = MESSAGE.L10N();
                    result = false;
                }
            }
            return result;
        }

        internal static bool ValidCustomer(ref Dictionary<string, double> customerDic, string context, out string messageTip)
        {
            bool result = true;
            messageTip = string.Empty;
            if (null == customerDic)
                customerDic = new Dictionary<string, double>();
            if (!customerDic.ContainsKey(context))
            {
                // On a match the customer's Id is cached under the text as given, so later rows
                // with the same text skip the controller call.
                var customer = AppRuntime.Service.Resolve<CustomerController>().GetCustomer(context);
                if (null != customer)
                    customerDic.Add(context, customer.Id);
                else
                {
                    messageTip = MESSAGE.L10N();
                    result = false;
                }
            }
            return result;
        }
    }
}
