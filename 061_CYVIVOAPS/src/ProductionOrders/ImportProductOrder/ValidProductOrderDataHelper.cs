/*
 * Validation helpers for imported production-order cells that look up an item, customer or product
 * BOM once and remember it. Each method takes the caller's cache by ref, creates the cache when it
 * is null, and consults it before calling the matching controller. On a miss, only found entities
 * are added, so a missing value is looked up again every time it appears. A failure returns false
 * with a localized not-found message, and a cache hit succeeds with an empty message.
 */
using CYVIVO.CSM.Customers;
using CYVIVO.Items;
using CYVIVO.APS.ProcessTechRoutes;
using CYVIVO.APS.ProductionOrders;
using System;
using System.Collections.Generic;
using CYVIVO;

namespace CYVIVO.APS.ProductionOrders.ImportProductOrder
{
    /// <summary>
    /// 生产订单数据校验辅助工具类
    /// </summary>
    public class ValidProductOrderDataHelper
    {
        /// <summary>
        /// The protected constructor keeps the class from being created directly; all of its
        /// members are static.
        /// </summary>
        protected ValidProductOrderDataHelper()
        {

        }

        /// <summary>
        /// 校验物料编码
        /// </summary>
        /// <param name="itemCodeDic">物料编码字典集合</param>
        /// <param name="context">输入项</param>
        /// <param name="messageTip">消息结果</param>
        /// <returns></returns>
        public static bool ValidItem(ref Dictionary<string, Item> itemCodeDic, string context, out string messageTip)
        {
            var val = true;
            messageTip = string.Empty;
            if (itemCodeDic == null)
            {
                itemCodeDic = new Dictionary<string, Item>();
            }
            // The cell text is used as the key exactly as given. Codes that differ only in case or
            // spacing are therefore cached and looked up separately.
            if (!itemCodeDic.ContainsKey(context))
            {
                //根据物料编码获取物料
                var item = AppRuntime.Service.Resolve<ItemController>().GetItemFromCode(context);
                if (item != null)
                {
                    itemCodeDic.Add(context, item);
                }
                else
                {
                    messageTip = "不存在于系统".L10N();
                    val = false;
                }
            }
            return val;
        }
        /// <summary>
        /// 校验客户
        /// </summary>
        /// <param name="customerCodeDic">客户集合</param>
        /// <param name="context">输入项</param>
        /// <param name="messageTip">消息结果</param>
        /// <returns></returns>
        public static bool ValidCustomer(ref Dictionary<string, Customer> customerCodeDic, string context, out string messageTip)
        {
            bool val = true;
            messageTip = string.Empty;
            if (customerCodeDic == null)
            {
                customerCodeDic = new Dictionary<string, Customer>();
            }
            if (!customerCodeDic.ContainsKey(context))
            {
                // Customers are matched by name, not by code, and the name is the cache key.
                var customer = AppRuntime.Service.Resolve<CustomerController>().GetCustomerFromName(context);
                if (customer != null)
                {
                    customerCodeDic.Add(context, customer);
                }
                else
                {
                    messageTip = "不存在于系统".L10N();
                    val = false;
                }
            }
            return val;
        }
        /// <summary>
        /// 校验产品BOM
        /// </summary>
        /// <param name="productBomCodeDic">产品BOM集合</param>
        /// <param name="context">输入项</param>
        /// <param name="messageTip">消息结果</param>
        /// <returns></returns>
        public static Tuple<bool, string> ValidProductBom(ref Dictionary<string, ProductBom> productBomCodeDic, string context, out string messageTip)
        {
            var val = true;
            var productItemCode = string.Empty;
            messageTip = string.Empty;
            if (productBomCodeDic == null)
            {
                productBomCodeDic = new Dictionary<string, ProductBom>();
            }
            if (!productBomCodeDic.ContainsKey(context))
            {
                // Item1 is the BOM and Item2 its product item code. Only the BOM is cached, so on
                // later hits for the same BOM code the item code is read from the cached BOM.
                var productBom = AppRuntime.Service.Resolve<CYVIVO.Items.ProductBoms.ProductBomController>().FindProductBomByCode(context);
                if (productBom.Item1 != null)
                {
                    productBomCodeDic.Add(context, productBom.Item1);
                    productItemCode = productBom.Item2;
                }
                else
                {
                    messageTip = "不存在于系统".L10N();
                    val = false;
                }
            }
            else
            {
                // A null ProductCode becomes an empty string, so a cache hit never returns null as
                // the item code.
                productItemCode = productBomCodeDic[context].ProductCode ?? string.Empty;
            }
            // Item1 is the verdict and Item2 the product item code, which stays empty whenever the
            // BOM was not found.
            return new Tuple<bool, string>(val, productItemCode);
        }
    }
}
