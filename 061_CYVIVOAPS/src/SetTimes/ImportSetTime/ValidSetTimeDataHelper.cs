/*
 * Checks single text values from a set time import against system data and caches what it finds,
 * so a value repeated across many rows is looked up once. Each method takes a cache dictionary by
 * ref, creates it if null, and returns false, usually with a message in messageTip, when the value
 * fails. Entity lookups call a controller for each unseen value and cache only successes, so a
 * failing value is queried again every time it appears. The catalog and enum checks instead fill
 * the whole dictionary on first use and never query again.
 */
using System;
using System.Collections.Generic;
using CYVIVO.APS.SetTimes.Enums;
using CYVIVO.APS.SubResources;
using CYVIVO.Common.Catalogs;
using CYVIVO.Items;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.WipResources;

namespace CYVIVO.APS.SetTimes.ImportSetTime
{
    /// <summary>
    /// All members are static; the protected constructor keeps the class from being created outside
    /// a subclass.
    /// </summary>
    public class ValidSetTimeDataHelper
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        protected ValidSetTimeDataHelper() { }

        /// <summary>
        /// 验证工厂是否存在
        /// </summary>
        internal static bool ValidFactory(ref Dictionary<string, Double> factoryDic, string context, out string messageTip)
        {
            bool result = true;
            messageTip = string.Empty;
            // The caller's dictionary may start null; because it is passed by ref, the new one is
            // handed back and reused on the next call.
            if (factoryDic == null)
            {
                factoryDic = new Dictionary<string, Double>();
            }
            // Only unseen names reach the enterprise controller; a cached name returns true at
            // once.
            if (!factoryDic.ContainsKey(context))
            {
                var factory = AppRuntime.Service.Resolve<EnterpriseController>().GetEnterprisesImport(
                    EnterpriseType.Factory, context);
                if (factory != null)
                {
                    // Caches the factory id under the given name, where the caller can read it
                    // afterwards.
                    factoryDic.Add(context, factory.Id);
                }
                else
                {
                    messageTip = "不存在于系统".L10nFormat(context);
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// 验证资源类型是否存在(系统枚举)
        /// </summary>
        public static bool ValidResourceType(ref Dictionary<string, string> resourceTypeCodeNameDic, string context,
            out string messageTip)
        {
            messageTip = string.Empty;
            // The list is loaded only when the dictionary is null. A caller passing a non-null
            // empty dictionary gets no codes loaded, and every value then fails.
            if (resourceTypeCodeNameDic == null)
            {
                resourceTypeCodeNameDic = new Dictionary<string, string>();
                var catalogList = AppRuntime.Service.Resolve<CatalogController>()
                    .GetCatalogList(WipResource.ResourceTypeString);
                foreach (var item in catalogList)
                {
                    // Keys are catalog codes, so the value must match a code, not a name. Add
                    // throws if two catalog items share a code.
                    resourceTypeCodeNameDic.Add(item.Code, item.Name);
                }
            }

            // On a miss this returns false with messageTip left empty.
            if (!resourceTypeCodeNameDic.ContainsKey(context))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 验证资源是否存在
        /// </summary>
        public static bool ValidResource(ref Dictionary<string, Double> resourceCodeDic, string context,
            out string messageTip)
        {
            bool result = true;
            messageTip = string.Empty;
            if (resourceCodeDic == null)
            {
                resourceCodeDic = new Dictionary<string, Double>();
            }
            if (!resourceCodeDic.ContainsKey(context))
            {
                var resource = AppRuntime.Service.Resolve<WipResourceController>().GetScheResourceByResCode(context);
                if (resource != null)
                {
                    // A found resource counts only when enabled. A disabled one is neither cached
                    // nor accepted, so it is fetched again each time it occurs.
                    if (resource.ResourceState == ResourceState.Enable)
                    {
                        resourceCodeDic.Add(context, resource.Id);
                    }
                    else
                    {
                        messageTip = "[{0}]未启用".L10nFormat(context);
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

        /// <summary>
        /// 验证设置时间类型
        /// </summary>
        public static bool ValidSetTimeType(ref Dictionary<string, int> setTimeTypeLabelDic, string context,
            out string messageTip)
        {
            bool result = true;
            messageTip = string.Empty;
            if (setTimeTypeLabelDic == null)
            {
                setTimeTypeLabelDic = new Dictionary<string, int>();
                // Keys are the enum labels and values their underlying ints, so the text must
                // match a label exactly. The lookup uses a default Dictionary, which makes it case
                // sensitive.
                var enumerable = Enum.GetValues(typeof(SetTimeType));
                foreach (int item in enumerable)
                {
                    // Add throws if two members share a label.
                    setTimeTypeLabelDic.Add(((SetTimeType)item).ToLabel(), item);
                }
            }

            if (!setTimeTypeLabelDic.ContainsKey(context))
            {
                messageTip = "枚举中不存在[{0}]的选项".L10nFormat(context);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// 验证设置时间环境
        /// </summary>
        public static bool ValidSetTimeEnvironment(ref Dictionary<string, int> setTimeEnvironmentLabelDic, string context,
            out string messageTip)
        {
            bool result = true;
            messageTip = string.Empty;
            if (setTimeEnvironmentLabelDic == null)
            {
                setTimeEnvironmentLabelDic = new Dictionary<string, int>();
                // Built the same way as the set time type map, from SetTimeEnvironment labels to
                // their numbers.
                var enumerable = Enum.GetValues(typeof(SetTimeEnvironment));
                foreach (int item in enumerable)
                {
                    setTimeEnvironmentLabelDic.Add(((SetTimeEnvironment)item).ToLabel(), item);
                }
            }

            if (!setTimeEnvironmentLabelDic.ContainsKey(context))
            {
                messageTip = "枚举中不存在[{0}]的选项".L10nFormat(context);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// 验证外部资源条码是否存在
        /// </summary>
        public static bool ValidSecondaryResource(ref Dictionary<string, SubResourceBar> subResourceDic,
            string context,
            out string messageTip)
        {
            bool result = true;
            messageTip = string.Empty;
            if (subResourceDic == null)
            {
                subResourceDic = new Dictionary<string, SubResourceBar>();
            }
            if (!subResourceDic.ContainsKey(context))
            {
                // Looks up by code or name, but the cache key is the text given, so one resource
                // reached by both its code and its name is cached twice.
                var resource = AppRuntime.Service.Resolve<SubResourceController>().GetSubResourceByCodeOrName(context);
                if (resource != null)
                {
                    // Only Normal state is accepted; any other state fails without caching.
                    if (resource.State == CYVIVO.Domain.State.Normal)
                    {
                        subResourceDic.Add(context, resource);
                    }
                    else
                    {
                        messageTip = "[{0}]条码未启用".L10nFormat(context);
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

        /// <summary>
        /// 验证物料是否存在
        /// </summary>
        public static bool ValidItem(ref Dictionary<string, Item> itemDic, string context, out string messageTip)
        {
            bool result = true;
            messageTip = string.Empty;
            if (itemDic == null)
            {
                itemDic = new Dictionary<string, Item>();
            }
            if (!itemDic.ContainsKey(context))
            {
                var item = AppRuntime.Service.Resolve<ItemController>().GetItemByImport(context);
                if (item != null)
                {
                    // As with sub resources, only items in Normal state are cached and accepted.
                    if (item.State == CYVIVO.Domain.State.Normal)
                    {
                        itemDic.Add(context, item);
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

        /// <summary>
        /// 验证工艺参数分类编码是否存在
        /// </summary>
        public static bool ValidTechParamCategory(ref Dictionary<string, string> techParamCategoryCodeNameDic, string context,
            out string messageTip)
        {
            messageTip = string.Empty;
            if (techParamCategoryCodeNameDic == null)
            {
                techParamCategoryCodeNameDic = new Dictionary<string, string>();
                // Uses the same load-once rule as resource types, taking codes from the tech
                // parameter category catalog while the dictionary is null.
                var catalogList = AppRuntime.Service.Resolve<CatalogController>()
                    .GetCatalogList(ProcessTechs.ProcessTechSam.TechParamCategoryString);
                foreach (var item in catalogList)
                {
                    techParamCategoryCodeNameDic.Add(item.Code, item.Name);
                }
            }

            if (!techParamCategoryCodeNameDic.ContainsKey(context))
            {
                messageTip = "工艺参数分类编码[{0}]不存在于系统".L10nFormat(context);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 验证扩展属性是否存在
        /// </summary>
        public static bool ValidExtProp(ref Dictionary<string, ItemPropertyValue> extPropNamePropIdDic, string context,
            out string messageTip)
        {
            bool result = true;
            messageTip = string.Empty;
            if (extPropNamePropIdDic == null)
            {
                extPropNamePropIdDic = new Dictionary<string, ItemPropertyValue>();
            }
            if (!extPropNamePropIdDic.ContainsKey(context))
            {
                // The returned ItemPropertyValue is cached whole under the given name; a null
                // result fails and is not cached.
                var extProp = AppRuntime.Service.Resolve<ItemController>().GetDicPropStringPropId(context);
                if (extProp != null)
                {
                    extPropNamePropIdDic.Add(context, extProp);
                }
                else
                {
                    messageTip = "找不到[{0}]扩展属性".L10nFormat(context);
                    result = false;
                }
            }

            return result;
        }
    }
}
