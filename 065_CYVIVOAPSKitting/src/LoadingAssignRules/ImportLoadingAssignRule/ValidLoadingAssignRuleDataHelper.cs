/*
 * Validates codes from an import by looking them up through resolved controllers, caching each
 * found code's id in a caller-owned dictionary. Every method follows the same steps: create the
 * dictionary if it is null, skip the lookup when the code is already cached, and otherwise query
 * once. On success it stores the id; on failure it returns false with a localized message. The
 * dictionary is passed by ref so a newly created one reaches the caller's field. Failed codes are
 * never cached, so an invalid code repeated across rows is queried each time.
 */
using System.Collections.Generic;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.Items.ProductModels;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.Data;
using CYVIVO.Services;

namespace CYVIVO.APS.Kitting.LoadingAssignRules.ImportLoadingAssignRule
{
    /// <summary>
    /// 工单物料备料规则  帮助方法
    /// </summary>
    public class ValidLoadingAssignRuleDataHelper
    {
        /// <summary>
        /// The only constructor is protected, so callers use the static methods rather than
        /// instances.
        /// </summary>
        protected ValidLoadingAssignRuleDataHelper()
        {
        }

        /// <summary>工厂
        /// </summary>
        /// <param name="context"></param>
        /// <param name="messageTip"></param>
        /// <returns></returns>
        internal static bool ValidFactory(ref Dictionary<string, double> factoryDic, string context, out string messageTip)
        {
            bool isValid = true;
            messageTip = string.Empty;
            // Assigning through ref here is what makes the handler's field non-null after its
            // first validation.
            if (factoryDic == null)
            {
                factoryDic = new Dictionary<string, double>();
            }
            // The default string comparer is case-sensitive, so "F01" and "f01" are cached and
            // looked up separately. A second "F01" skips the query.
            if (!factoryDic.ContainsKey(context))
            {
                // The lookup passes EnterpriseType.Factory together with the code.
                var factory = AppRuntime.Service.Resolve<EnterpriseController>().GetEnterprisesImport(EnterpriseType.Factory, context);
                if (factory != null)
                {
                    // Only the entity's Id is kept, and InitLoadingAssignRule later reads it back
                    // by code.
                    factoryDic.Add(context, factory.Id);
                }
                else
                {
                    // The message names the missing code, and the method returns false without
                    // caching it.
                    messageTip = "工厂[{0}]不存在于系统".L10nFormat(context);
                    isValid = false;
                }
            }
            return isValid;
        }

        #region  产品机型|物料编码代理验证

        /// <summary>产品机型
        /// </summary>
        /// <param name="context"></param>
        /// <param name="messageTip"></param>
        /// <returns></returns>
        internal static bool ValidProductModel(ref Dictionary<string, double> productModelDic, string context, out string messageTip)
        {
            bool isValid = true;
            messageTip = string.Empty;
            if (productModelDic == null)
            {
                productModelDic = new Dictionary<string, double>();
            }
            if (!productModelDic.ContainsKey(context))
            {
                // A product model code not yet cached is queried through ProductModelController.
                var productModel = AppRuntime.Service.Resolve<ProductModelController>().GetProductModel(context);
                if (productModel != null)
                {
                    productModelDic.Add(context, productModel.Id);
                }
                else
                {
                    messageTip = "产品机型[{0}]不存在于系统".L10nFormat(context);
                    isValid = false;
                }
            }
            return isValid;
        }

        /// <summary>物料
        /// </summary>
        /// <param name="context"></param>
        /// <param name="messageTip"></param>
        /// <returns></returns>
        internal static bool ValidItemCode(ref Dictionary<string, double> itemCodeDic, string context, out string messageTip)
        {
            bool isValid = true;
            messageTip = string.Empty;
            if (itemCodeDic == null)
            {
                itemCodeDic = new Dictionary<string, double>();
            }
            if (!itemCodeDic.ContainsKey(context))
            {
                // An item code not yet cached is queried through ItemController, and the returned
                // Item's Id is cached.
                Item item = AppRuntime.Service.Resolve<ItemController>().GetItem(context);
                if (item != null)
                {
                    itemCodeDic.Add(context, item.Id);
                }
                else
                {
                    messageTip = "物料[{0}]不存在于系统".L10nFormat(context);
                    isValid = false;
                }
            }
            return isValid;
        }
        #endregion

        /// <summary>制程
        /// </summary>
        /// <param name="processTechDic"></param>
        /// <param name="context"></param>
        /// <param name="messageTip"></param>
        /// <returns></returns>
        internal static bool ValidProcessTech(ref Dictionary<string, double> processTechDic, string context, out string messageTip)
        {
            bool isValid = true;
            messageTip = string.Empty;
            if (processTechDic == null)
            {
                processTechDic = new Dictionary<string, double>();
            }

            if (!processTechDic.ContainsKey(context))
            {
                // A process tech code not yet cached is queried through ProcessTechBaseController.
                var processTech = AppRuntime.Service.Resolve<ProcessTechBaseController>().GetProcessTech(context);
                if (processTech != null)
                {
                    processTechDic.Add(context, processTech.Id);
                }
                else
                {
                    // A missing process tech is reported with its code and left out of the cache,
                    // like the other lookups.
                    messageTip = "制程[{0}]不存在于系统".L10nFormat(context);
                    isValid = false;
                }
            }
            return isValid;
        }
    }
}
