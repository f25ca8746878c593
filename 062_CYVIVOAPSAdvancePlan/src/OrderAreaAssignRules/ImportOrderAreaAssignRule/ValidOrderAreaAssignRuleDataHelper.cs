/*
 * Static helpers that check import cell text and cache the resolved ids. Each helper takes a cache
 * by ref and creates it when null. It queries the matching controller only on a cache miss and
 * adds the id it finds, so a repeated name costs one lookup. A name that is not found returns
 * false with a not-in-system message and is not cached, so the next row with that name is looked
 * up again. The level helper instead checks the text against the AssignLevel labels, which it
 * loads into the cache once.
 */
using System;
using System.Collections.Generic;
using CYVIVO.Common.ImportHelper;
using CYVIVO.CSM.Customers;
using CYVIVO.Items.ProductModels;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Services;

namespace CYVIVO.APS.AdvancePlan.OrderAreaAssignRules.ImportOrderAreaAssignRule
{
    public class ValidOrderAreaAssignRuleDataHelper
    {
        /// <summary>
        /// The protected constructor prevents instantiation from outside the class and its
        /// subclasses; every member is static.
        /// </summary>
        protected ValidOrderAreaAssignRuleDataHelper() { }

        public static bool ValidCustomer(ref Dictionary<string, double> customerCodeDic, string context, out string messageTip)
        {
            var isValid = true;
            messageTip = string.Empty;
            if (customerCodeDic == null)
            {
                customerCodeDic = new Dictionary<string, double>();
            }

            // A cache hit returns true without a query.
            if (!customerCodeDic.ContainsKey(context))
            {
                var customer = AppRuntime.Service.Resolve<CustomerController>().GetCustomer(context);
                if (customer != null)
                {
                    customerCodeDic.Add(context, customer.Id);
                }
                else
                {
                    messageTip = "不存在于系统".L10N();
                    isValid = false;
                }
            }
            return isValid;
        }

        internal static bool ValidProductModel(ref Dictionary<string, double> productModelDic, string context, out string messageTip)
        {
            var isValid = true;
            messageTip = string.Empty;
            if (productModelDic == null)
            {
                productModelDic = new Dictionary<string, double>();
            }

            if (!productModelDic.ContainsKey(context))
            {
                var productModel = AppRuntime.Service.Resolve<ProductModelController>().GetProductModel(context);
                if (productModel != null)
                {
                    productModelDic.Add(context, productModel.Id);
                }
                else
                {
                    messageTip = "不存在于系统".L10N();
                    isValid = false;
                }
            }
            return isValid;
        }

        internal static bool ValidFactory(ref Dictionary<string, double> factoryDic, string context, out string messageTip)
        {
            var isValid = true;
            messageTip = string.Empty;
            if (factoryDic == null)
            {
                factoryDic = new Dictionary<string, double>();
            }

            if (!factoryDic.ContainsKey(context))
            {
                // Only enterprises of the factory type are searched for the given text.
                var Enterprise = AppRuntime.Service.Resolve<EnterpriseController>().GetEnterprisesImport(EnterpriseType.Factory, context);
                if (Enterprise != null)
                {
                    factoryDic.Add(context, Enterprise.Id);
                }
                else
                {
                    messageTip = "不存在于系统".L10N();
                    isValid = false;
                }
            }
            return isValid;
        }

        internal static bool ValidAssignLevel(ref Dictionary<string, Enum> assignLevelDic, string context, out string messageTip)
        {
            var isValid = true;
            messageTip = string.Empty;
            // An empty dictionary is replaced through ref with the AssignLevel label-to-value map;
            // a null dictionary would throw here.
            if (assignLevelDic.Count == 0)
            {
                assignLevelDic = ImportExtension.GetEnumLabel(typeof(AssignLevel), string.Empty);
            }
            if (!assignLevelDic.ContainsKey(context))
            {
                // The error message lists every valid label, joined with "、".
                messageTip = "只能选择".L10N() + string.Join("、", assignLevelDic.Keys);
                isValid = false;
            }
            return isValid;
        }
    }
}
